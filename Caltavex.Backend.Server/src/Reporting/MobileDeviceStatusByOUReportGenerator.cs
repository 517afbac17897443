/*
 * Builds a mobile device authentication status report for a chosen set of organizational units.
 * The report has a count-per-status chart table and a per-device details table.
 * GenerateReportDocument parses the filter XML and builds the status sidebar from its "specific"
 * part. It sets localized captions on the layout and queries the mobiledevices table twice, once
 * for each table, using the same combined predicate. GenerateHtmlReport writes the main frame, the
 * layout's report frame and a controls frame holding the sidebar HTML. It must call
 * GenerateReportDocument first, because that call creates the sidebar builder the controls frame
 * reads. Query failures are logged and rethrown as SOperationAbortedException with a reporting or
 * SQL error code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Backend.Server.Domain;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Report generator whose only state beyond the base class is the sidebar builder, replaced on
    /// every GenerateReportDocument call.
    /// </summary>
    public class MobileDeviceStatusByOUReportGenerator : AbstractReportGenerator
    {
        #region Constants

        /// <summary>
        /// Markup templates for the specific-controls frame, whose status sidebar lets the user
        /// filter devices by authentication status.
        /// </summary>
        private static class SpecificFrame_
        {
            /// <summary>
            /// Must match the literal token inside BodyHtml, since GenerateHtmlReport replaces that
            /// token with the sidebar HTML.
            /// </summary>
            public const string SidebarPlaceHolder = "#SIDE_BAR_SEGMENT#";
            public const string SidebarID = "policydistsb";
            /// <summary>
            /// The section and subsection ids must equal the id attributes in SidebarXMLFragment,
            /// because GetReportDataSet_ looks the status predicate up by these two ids.
            /// </summary>
            public const string SidebarMobileStatusSectionId = "MobileStatusSection";
            public const string SidebarMobileStatusSubsectionId = "MobileStatusSubsection";

            /// <summary>
            /// Fragment of xml that defines the MobileStatusSubsection.
            /// </summary>
            public const string SidebarXMLFragment =
            "<sideBarBuilder id=\"policydistsb\">" +
                "  <section id=\"MobileStatusSection\" titleKey=\"MobileDeviceStatusByOUReport_MobileStatusTitle\" type=\"\" localizationPrefix=\"\">" +
                    "      <subsection id=\"MobileStatusSubsection\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedPredicator\" predAssembly=\"Backend.Server\" " +
                          "          enumType=\"Caltavex.Common.Policy.AuthenticationStatus\" enumAssembly=\"Common\" hide=\"\" control=\"Checkbox\" column=\"AuthenticationStatus\" binOp=\"EQ\" default=\"{0}\" localizationPrefix=\"AuthenticationStatus\" />" +
                "  </section>" +
            "</sideBarBuilder>";

            /// <summary>
            /// The embedded "#SIDE_BAR_SEGMENT#" is the token replaced with the sidebar HTML.
            /// </summary>
            public static readonly string BodyHtml =
            "<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
                "<font face='Verdana' size='2px'>" +
                "#SIDE_BAR_SEGMENT#" +
                "</font>" +
            "</body>";
        }

        /// <summary>
        /// Resource keys looked up through LocalizationUtils for the title, the default description
        /// and the details table column captions.
        /// </summary>
        private static class LocalizationKeys_
        {
            public const string ReportName = "MobileDeviceStatusByOUReport_Name";
            public const string UserNameLabel = "MobileDeviceStatusByOUReport_UserNameLabel";
            public const string DefaultDescription = "MobileDeviceStatusByOUReport_DefaultDescription";
            public const string DeviceStatusLabel = "MobileDeviceStatusByOUReport_DeviceStatusLabel";
            public const string DeviceNameLabel = "MobileDeviceStatusByOUReport_DeviceNameLabel";
            public const string TotalDeviceCountLabel = "MobileDeviceStatusByOUReport_TotalDeviceCountLabel";
        }

        #endregion

        #region Private types

        /// <summary>
        /// Member names are used through ToString as the real column names of the mobiledevices
        /// table, so renaming a member changes the SQL that is generated.
        /// </summary>
        private enum MobileDevicesTableColumns_
        {
            Name,
            UserName,
            AuthenticationStatus,
        }

        /// <summary>
        /// Member names become the column aliases of the generated tables, which the chart rows and
        /// the layout read by name.
        /// </summary>
        private enum DataTablesColumns_
        {
            DeviceName,
            Status,
            User,
            Count
        }

        #endregion

        #region Constants

        private const string MobileDevicesTableName_ = "mobiledevices";
        private const string DataSetReportGraphTableName_ = "StatusChart";
        private const string DataSetReportDetailsTableName_ = "StatusTable";
        private const string DataSetReportName_ = "MobileDeviceStatusByOUReportDS";

        /// <summary>
        /// Joined with an AuthenticationStatus member name to form a resource key for that status's
        /// localized label, e.g. "AuthenticationStatus_Denied".
        /// </summary>
        private const string StatusPrefix_ = "AuthenticationStatus_";
        #endregion

        #region Private data

        /// <summary>
        /// Report side bar builder.
        /// </summary>
        private PredicateSideBarBuilder sidebarBuilder_;

        #endregion

        #region Overriden methods

        /// <summary>
        /// Adds nothing to the base initialization. The sidebar builder is created later, per
        /// report, in GenerateReportDocument.
        /// </summary>
        public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
        {
            base.InitGenerator(tracer, layout, description, config);
        }

        #endregion

        #region Public methods
        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
            try
            {
                // Fills the frame placeholders with percentages. For example, with
                // controlsFrameWidth_ = 25 the controls frame gets 25, the report frame gets 75
                // and the border is 5.
                StringBuilder mainFrameBuffer = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
                int specificControlWidth = 100 - controlsFrameWidth_;
                mainFrameBuffer.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
                mainFrameBuffer.Replace("#REPORT_SIZE#", specificControlWidth.ToString());
                mainFrameBuffer.Replace("#BORDER_SIZE#", "5");
                File.WriteAllText(filePath, mainFrameBuffer.ToString(), Encoding.UTF8);

                // The report and controls frames are written beside the main file, in the same
                // directory, under fixed frame names.
                string reportFilePath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

                // Must run before the sidebar HTML is read below, because it is what assigns
                // sidebarBuilder_ and registers the data set with the layout.
                GenerateReportDocument(filter, true, dbMng);
                reportLayout_.GenerateHtml(reportFilePath);

                // The filter is planted into the generated report page's head so that later
                // requests can carry it.
                ReportingUtils.PlantInReportHtmlHead(reportFilePath, filter, null);
                ReportingUtils.AlignHtmlToCenter(reportFilePath);

                string specificHtmlFile = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);
                // The sidebar markup reflects the checkbox state parsed from the current filter.
                string specificControlBody = SpecificFrame_.BodyHtml.Replace(SpecificFrame_.SidebarPlaceHolder, sidebarBuilder_.ToHtml());

                string specificControlFile = ReportingUtils.ReportHtml.SpecificHtml.Replace("#BODY#", specificControlBody);

                File.WriteAllText(specificHtmlFile, specificControlFile, Encoding.UTF8);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GenerateHtmlReport failed");
                // Every failure, including one already wrapped by GenerateReportDocument, is
                // rethrown as an aborted operation with the reporting error code.
                throw SOperationAbortedException.FromException(ex, Errors.SERV_E_REPORTING);
            }
        }

        /// <summary>
        /// Receives the filter (contains containers list and additional filters definitions) and
        /// passes reporting data to the layout (storing for later).
        /// </summary>
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                // The filter root must hold "common" and "specific" elements. The container list
                // is taken from the text of the "containers" element under "common".
                XmlDocument filterAsXml = XmlUtils.LoadXml(filter, true);
                XmlElement filterAsXmlElement = filterAsXml.DocumentElement;
                XmlElement commonParams = (XmlElement)XmlUtils.GetNode(filterAsXmlElement, "common", true);
                XmlElement specificParams = (XmlElement)XmlUtils.GetNode(filterAsXmlElement, "specific", true);
                XmlNode containers = commonParams.SelectSingleNode("containers");

                // True only when the "specific" element has no child nodes. For example, an empty
                // specific element gives default="True" in the sidebar XML, and one with predicate
                // children gives default="False".
                bool firstPredicateAlreadyParsed = specificParams.HasChildNodes == false;
                string sideBarBuilderData = String.Format(SpecificFrame_.SidebarXMLFragment,
                                                            firstPredicateAlreadyParsed.ToString());

                XmlDocument sideBarXml = XmlUtils.LoadXml(sideBarBuilderData, true);
                // The builder reads the existing predicate choices from specificParams, so the
                // sidebar and the status predicate both follow the user's earlier selection.
                sidebarBuilder_ = new PredicateSideBarBuilder(sideBarXml, dbMng.QueryBuilder, specificParams, tracer_, resourceManager_);

                // Captions are set before the data source, and the layout gets them even when the
                // query yields no rows.
                IDictionary captions = GenerateCaptionsList_(containers.InnerText, dbMng);
                reportLayout_.SetLocalizedCaptions(captions);

                // Generate dataset and register it with the report layout. The layout will
                // be generating output (html or pdf) on demand (from the layout's GenerateHtml,
                // GeneratePdf methods).
                DataSet reportDS = GetReportDataSet_(containers.InnerText, dbMng);

                // The data source is registered even when it is null, so the layout is never left
                // holding the data of an earlier run.
                reportLayout_.SetReportDatasource(reportDS);

                // A null data set means one of the two tables came back empty, and the method
                // reports this by returning false.
                if (reportDS == null)
                {
                    // No data was returned.
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (SOperationAbortedException)
            {
                // Already-wrapped errors from the query helpers pass through unchanged, so their
                // SQL error code is not replaced by the generic reporting code.
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(ex, Errors.SERV_E_REPORTING);
            }
        }
        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            // This report declares no dependencies and returns null for any filter.
            return null;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Builds the caption table the layout uses for the title, the subtitle listing the
        /// selected containers, the description, the empty-result text and the column headers.
        /// </summary>
        private IDictionary GenerateCaptionsList_(string containersXmlFragment, DBManager dbMng)
        {
            // Fetch localized report title.
            string reportTitle = ReportingUtils.GetStandardTitleString(resourceManager_, LocalizationKeys_.ReportName);

            // Generate localized text for containers.
            string containersSubtitle = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, containersXmlFragment, dbMng);

            string subTitle = ReportingUtils.GetStandardSubtitleString(containersSubtitle);
            string noResults = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            // description_ is only filled when it is null, and the default text is kept in the
            // field. Later reports from this instance therefore reuse it.
            if (null == description_)
            {
                // If a customer-provided description exists in the configuration file (<config.xml>), then
                // use it. Otherwise - use the default description.
                description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, LocalizationKeys_.DefaultDescription);
            }

            // Initialize our filter's captions
            IDictionary captions = new Hashtable();
            // Hashtable.Add throws on a duplicate key, so each caption key may be added only once.
            captions.Add(ReportCaptionKeys.Title, reportTitle);
            captions.Add(ReportCaptionKeys.SubTitle, subTitle);
            captions.Add(ReportCaptionKeys.Description, description_);
            captions.Add(ReportCaptionKeys.TextNoResultEntries, noResults);

            // Fill in the columns titles.
            captions.Add(ReportCaptionKeys.DetailsTableColumn1, LocalizationUtils.GetString(resourceManager_, cultureInfo_, LocalizationKeys_.DeviceNameLabel));
            // Columns 1 to 3 follow the details query order: the DeviceName, Status and User
            // aliases.
            captions.Add(ReportCaptionKeys.DetailsTableColumn2, LocalizationUtils.GetString(resourceManager_, cultureInfo_, LocalizationKeys_.DeviceStatusLabel));
            captions.Add(ReportCaptionKeys.DetailsTableColumn3, LocalizationUtils.GetString(resourceManager_, cultureInfo_, LocalizationKeys_.UserNameLabel));
            captions.Add(ReportCaptionKeys.DetailsTableColumn4, LocalizationUtils.GetString(resourceManager_, cultureInfo_, LocalizationKeys_.TotalDeviceCountLabel));

            return captions;
        }

        /// <summary>
        /// Returns a data set with the chart table first and the details table second, or null if
        /// either one has no rows. Both tables are filtered by the same predicate.
        /// </summary>
        private DataSet GetReportDataSet_(string containersListFilter, DBManager dbManager)
        {
            // Generate the predicate definition for the container (OUs list) part of the query.
            IPredicate usersPred = GetUsersPred_(dbManager.QueryBuilder, containersListFilter);
            // Comes from the sidebar selection, so only the checked statuses are kept.
            IPredicate statusPred = sidebarBuilder_.GetPredicate(SpecificFrame_.SidebarMobileStatusSectionId, SpecificFrame_.SidebarMobileStatusSubsectionId);
            // The two predicates are joined with AND. usersPred is null when no container list was
            // given.
            IPredicate combinedPred = PredicateUtils.CombinePredicates(dbManager.QueryBuilder,
                BinOperators.And,
                new IPredicate[] { usersPred, statusPred });

            // Generate report datasource table.
            DataSet dataSet = new DataSet(DataSetReportName_);

            // Table order matters, because the emptiness check below reads the tables by index 0
            // and 1.
            dataSet.Tables.Add(GetDataSetReportGraphTable_(combinedPred, dbManager));
            dataSet.Tables.Add(GetDataSetReportDetailsTable_(combinedPred, dbManager));

            // The chart table always receives one row per listed status, so in practice the
            // details table decides whether the result is treated as empty.
            if (0 == dataSet.Tables[0].Rows.Count || 0 == dataSet.Tables[1].Rows.Count)
            {
                // Dataset is empty - return null to Backend.Console, which will take care of displaying 'No Results'.
                return null;
            }

            return dataSet;
        }


        /// <summary>
        /// Limits devices to those whose UserName appears in a subselect of the users in the
        /// selected containers, after ReportingUtils unifies the container tree.
        /// </summary>
        private static IPredicate GetUsersPred_(IQueryBuilder builder, string containersListFilter)
        {
            // A null or empty container list means the whole tree, and no user restriction is
            // applied.
            if (containersListFilter != null && containersListFilter.Length > 0)
            {
                // Create list of containers.
                IList containersList = ReportingUtils.GetUnifiedTree(containersListFilter);

                // Create Users' list.
                return PredicateUtils.CreateInSetPredicate(builder, MobileDevicesTableColumns_.UserName.ToString(),
                    // Create select statement that will retrieve all the users in the containers list.
                                                                  DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, containersList)
                                                                  );
            }
            else
            {
                // Full tree - no need for any Users predicate.
                return null;
            }
        }

        /// <summary>
        /// Counts devices per stored authentication status and then spreads those counts over a
        /// fixed six-row chart table.
        /// </summary>
        private DataTable GetDataSetReportGraphTable_(IPredicate where, DBManager dbManager)
        {
            try
            {
                IQueryBuilder builder = dbManager.QueryBuilder;
                // Equivalent to SELECT AuthenticationStatus AS Status, COUNT(UserName) AS Count
                // FROM mobiledevices WHERE ... GROUP BY AuthenticationStatus. As standard SQL
                // COUNT works, rows with a null UserName are not counted.
                ISelect select = builder.Select(
                                            new IExpression[]
                                            {
                                                builder.ColumnName(MobileDevicesTableColumns_.AuthenticationStatus.ToString(), DataTablesColumns_.Status.ToString()),
                                                builder.ColumnExpression(builder.FuncCount(builder.ColumnName(MobileDevicesTableColumns_.UserName.ToString())), DataTablesColumns_.Count.ToString())
                                            },
                                            new IFromClause[] 
                                            {
                                                builder.FromClause(MobileDevicesTableName_)
                                            },
                                            where,
                                            null,
                                            new IExpression [] 
                                            {
                                                builder.ColumnName(MobileDevicesTableColumns_.AuthenticationStatus.ToString())
                                            });

                // Get the filtered mobile devices data.
                DataTable tempTable = ReportingUtils.SafeRunDbSelect(dbManager, select, tracer_);


                // The chart table's Status column holds the localized label, not the numeric value
                // that the query returns.
                DataTable chartTable = new DataTable(DataSetReportGraphTableName_);
                chartTable.Columns.Add(new DataColumn(DataTablesColumns_.Status.ToString(), typeof(string)));
                chartTable.Columns.Add(new DataColumn(DataTablesColumns_.Count.ToString(), typeof(long)));
                // The chart always gets these six statuses in this fixed order. Statuses the query
                // did not return get a count of 0, and stored values outside these six are left
                // out.
                AddChartTableRow_(chartTable, tempTable, AuthenticationStatus.Denied);
                AddChartTableRow_(chartTable, tempTable, AuthenticationStatus.NotSupported);
                AddChartTableRow_(chartTable, tempTable, AuthenticationStatus.NotAcknowledged);
                AddChartTableRow_(chartTable, tempTable, AuthenticationStatus.PasswordChangeRequired);
                AddChartTableRow_(chartTable, tempTable, AuthenticationStatus.MaxRetriesExceeded);
                AddChartTableRow_(chartTable, tempTable, AuthenticationStatus.Ok);
                return chartTable;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "_GetDataSetReportGraphTable failed");
                throw SOperationAbortedException.FromException(ex, Errors.SERV_E_SQLQUERY);
            }
        }


        /// <summary>
        /// Finds the query row whose numeric status equals the enum value and appends a row of that
        /// status's localized label and count. For example, query rows (Ok, 12) and (Denied, 3)
        /// give Denied a count of 3 and NotAcknowledged a count of 0.
        /// </summary>
        private void AddChartTableRow_(DataTable chartTable, DataTable tempTable, AuthenticationStatus status)
        {
            long count = 0; //initialize to 0 in case no devices with this status were found.
            foreach (DataRow row in tempTable.Rows)
            {
                // The status column is compared as an int and the count read as a long, which fits
                // the Count column's long type.
                if (Convert.ToInt32(row[DataTablesColumns_.Status.ToString()]) == (int)status)
                {
                    // The query groups by status, so at most one row should match. If several
                    // matched, the last one would win.
                    count = Convert.ToInt64(row[DataTablesColumns_.Count.ToString()]);
                }
            }

            // This lookup uses the overload without cultureInfo_, unlike the caption lookups.
            chartTable.Rows.Add(new object[] 
            { 
                LocalizationUtils.GetString(resourceManager_, StatusPrefix_ + status.ToString()), 
                count
            });
        }

        /// <summary>
        /// Returns one row per matching device with its name, a localized status label and its
        /// user, and renames the table so the layout can find it as StatusTable.
        /// </summary>
        private DataTable GetDataSetReportDetailsTable_(IPredicate where, DBManager dbManager)
        {
            try
            {
                IQueryBuilder builder = dbManager.QueryBuilder;
                // The nested IF expressions test Ok, NotAcknowledged, Denied, MaxRetriesExceeded
                // and PasswordChangeRequired in turn. Any other stored value, including
                // NotSupported, falls through to the NotSupported label. The labels are resolved
                // in C# and sent to the database as literal values.
                IList selectList = new IExpression[]
                {
                        builder.ColumnName(MobileDevicesTableColumns_.Name.ToString(), DataTablesColumns_.DeviceName.ToString()),
                        builder.ColumnExpression(GetAuthenticationStatusIfStatement_(builder, AuthenticationStatus.Ok,
                                                                                     GetAuthenticationStatusIfStatement_(builder, AuthenticationStatus.NotAcknowledged,
                                                                                                                         GetAuthenticationStatusIfStatement_(builder, AuthenticationStatus.Denied,
                                                                                                                                                             GetAuthenticationStatusIfStatement_(builder, AuthenticationStatus.MaxRetriesExceeded,
                                                                                                                                                                                                 GetAuthenticationStatusIfStatement_(builder, AuthenticationStatus.PasswordChangeRequired,
                                                                                                                                                                                                                                     builder.Value(LocalizationUtils.GetString(resourceManager_, StatusPrefix_ + AuthenticationStatus.NotSupported))
                                                                                                                                                                                                 ))))), DataTablesColumns_.Status.ToString()),
                        builder.ColumnName(MobileDevicesTableColumns_.UserName.ToString(), DataTablesColumns_.User.ToString())
                };

                // Built from the same table and predicate as the chart query, with the raw
                // AuthenticationStatus column passed in the argument slot that the chart query
                // leaves null.
                ISelect select = builder.Select(selectList,
                                            new IFromClause[]
                                            {
                                                builder.FromClause(MobileDevicesTableName_)
                                            },
                                            where,
                                            new IExpression[] { builder.ColumnName(MobileDevicesTableColumns_.AuthenticationStatus.ToString()) },
                                            null);

                // Get the filtered mobile devices data.
                DataTable dataTable = ReportingUtils.SafeRunDbSelect(dbManager, select, tracer_);
                // The table returned by the select helper gets the name the data set and layout
                // expect.
                dataTable.TableName = DataSetReportDetailsTableName_;
                return dataTable;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "_GetDataSetReportDetailsTable failed");
                throw SOperationAbortedException.FromException(ex, Errors.SERV_E_SQLQUERY);
            }
        }

        /// <summary>
        /// Produces IF(AuthenticationStatus = (int)status, localized label of status,
        /// elseStatement), the building block of the nested status chain in the details query.
        /// </summary>
        private IExpression GetAuthenticationStatusIfStatement_(IQueryBuilder builder, AuthenticationStatus status, IExpression elseStatement)
        {
            return builder.FuncIf(
                builder.BinaryPred(BinOperators.EQ, builder.ColumnName(MobileDevicesTableColumns_.AuthenticationStatus.ToString()), builder.Value(Convert.ToInt32(status))),
                builder.Value(LocalizationUtils.GetString(resourceManager_, StatusPrefix_ + status.ToString())),
                elseStatement
            );
        }
        #endregion
    }
}
