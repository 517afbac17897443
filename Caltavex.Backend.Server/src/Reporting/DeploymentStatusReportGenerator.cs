/*
 * Builds a deployment status report that shows how many synchronized computers run each software
 * version, plus a not-served count, as a graph table and a per-build details table.
 * GenerateHtmlReport writes the frame page, calls GenerateReportDocument to build the OS-name
 * sidebar, captions and DataSet, then renders the layout and writes the controls frame holding the
 * sidebar. The served and not-served SELECTs have matching column lists so they can be combined
 * with UNION ALL. The graph rows are then folded into an "others" slice, and the detail rows get
 * percentages. The localized not-served text is both a SQL literal and the marker that later steps
 * compare against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Fields set in InitGenerator, the constructor and GenerateReportDocument are read by later
    /// steps, so InitGenerator and GenerateReportDocument must run before the HTML and data steps
    /// that use them.
    /// </summary>
    public class DeploymentStatusReportGenerator : AbstractReportGenerator
    {
        /// <summary>
        /// Markup for the controls frame: a sidebar with a single OS-name checkbox section, and the
        /// body that hosts it.
        /// </summary>
        private static class SpecificFrame
        {
            public const string SIDEBAR_PLACE_HOLDER = "#SIDE_BAR_SEGMENT#";
            public const string SIDEBAR_OS_NAME_SECTION_ID = "OSNameSection";
            public const string SIDEBAR_OS_NAME_SUBSECTION_ID = "OSNameSubsection";

            /// <summary>
            /// Sidebar definition loaded into a PredicateSideBarBuilder; the subsection filters the
            /// OSName column with EQ against values of the OSNames enum, hiding the values listed
            /// in hide. The section and subsection ids must match the constants used when reading
            /// the selection back.
            /// </summary>
            public const string SIDEBAR_XML_FRAGMENT =
                "<sideBarBuilder id=\"policydistsb\">" +
                "  <section id=\"" + SIDEBAR_OS_NAME_SECTION_ID + 
                "\" titleKey=\"DeploymentStatusReport_OSNamesTitle\" type=\"\" localizationPrefix=\"\">" +
                "      <subsection id=\"" + SIDEBAR_OS_NAME_SUBSECTION_ID + "\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedPredicator\" predAssembly=\"Backend.Server\" " +
                "          enumType=\"Caltavex.Utils.OSNames\" enumAssembly=\"Utils\" hide=\"Unknown,Windows2000,MacTiger,Android,BlackBerry,PalmOS,Symbian,WindowsMobile,WindowsPhone,iOS,WebOS\" control=\"Checkbox\" column=\"" + 
                "OSName" + "\" binOp=\"EQ\" default=\"false\" localizationPrefix=\"OSNames\" />" +
                "  </section>" +
                "</sideBarBuilder>";
            
            /// <summary>
            /// The #SIDE_BAR_SEGMENT# token is replaced with the sidebar HTML in
            /// GenerateHtmlReport.
            /// </summary>
            public const string BODY_HTML =
                "<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' " +
                "bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
                "<font face='Verdana' size='2px'>#SIDE_BAR_SEGMENT#</font></body>";
        }

        private static class LocalizationKeys
        {
            public const string NAME = "DeploymentStatusReport_Name";
            public const string DEFAULT_DESCRIPTION = "DeploymentStatusReport_DefaultDescription";

            public const string SOFTWARE_VERSION = "ReportLabel_SoftwareVersion";
            public const string BUILD_NUMBER_LABEL = "DeploymentStatusReport_BuildNumberLabel";
            public const string NUMBER_LABEL = "DeploymentStatusReport_NumberLabel";
            public const string PERCENT_LABEL = "DeploymentStatusReport_PercentLabel";
            public const string NOT_SERVED_TEXT = "DeploymentStatusReport_NotServedText";
            public const string POLICIES_URL_TEXT = "DeploymentStatusReport_PoliciesUrlText";
            public const string TOTAL_LABEL = "DeploymentStatusReport_TotalLable";
        }

        private static class ConfigItems
        {
            /// <summary>
            /// Config attribute holding the smallest graph slice, in percent, that is kept as its
            /// own version.
            /// </summary>
            public const string MIN_SLICE_PERCENT = "minSlicePercent";
        }

        private static class GeneratorsID
        {
            public const string NOT_SERVED_MACHINES = "NotServedMachines";
            public const string POLICIES_DISTRIBUTION = "PoliciesDistribution";
        }

        /// <summary>
        /// Used when the minSlicePercent attribute is absent, so versions under 5% of the graph
        /// total are merged into "others".
        /// </summary>
        private const double DEFAULT_MIN_PERCENT = 5;

        private const string COMPUTERS_TABLE_NAME = "computers";
        /// <summary>
        /// Only the member names are used, through ToString(), as SQL column names; renaming a
        /// member changes the queried column.
        /// </summary>
        private enum ComputersTableColumns : int
        {
            PK,
            DN,
            SoftwareVersion,
            SoftwareBuildNumber,
            EndpointStatus,
            Synched
        }
        private const string REPORT_GRAPH_TABLE_NAME = "DeploymentData";
        private const string REPORT_DETAILS_TABLE_NAME = "DeploymentDataDetails";

        /// <summary>
        /// Column aliases of the result tables; the served and not-served selects must produce the
        /// same aliases in the same order for UNION ALL.
        /// </summary>
        private static class DSColumns
        {
            public const string VERSION = "Version";
            public const string COUNT = "Count";
            public const string PERCENT = "Percent";
            public const string BUILD = "Build";
            public const string SHOW_ONLY_TOTAL = "ShowOnlyTotal";
        }

        private const string REPORT_NAME = "DeploymentStatusReportDS";
        /// <summary>
        /// Localized text used as the Version value of the not-served row; any row whose Version
        /// text equals it is treated as the not-served row by the merge, percent and drill-down
        /// code.
        /// </summary>
        private readonly string notServedText_;

        /// <summary>
        /// Static counter shared by all instances; reset before each layout render and incremented
        /// once per rendered item to make hidden control ids unique.
        /// </summary>
        private static long itemNumber_;
        /// <summary>
        /// Slice threshold in percent, read in InitGenerator and applied in MergeSmallVersions_.
        /// </summary>
        private double minPercent_;
        /// <summary>
        /// Created per report in GenerateReportDocument; it supplies the OS predicate, the subtitle
        /// text and the controls frame HTML.
        /// </summary>
        private PredicateSideBarBuilder sidebarBuilder_;

        public override void InitGenerator(Tracer tracer, IReportLayout layout, string description,
            XmlElement config)
        {
            //call base
            base.InitGenerator(tracer, layout, description, config);

            //Get configuration items: Minimum percent
            minPercent_ = Convert.ToDouble(XmlUtils.GetAttributeValue(config_, ConfigItems.MIN_SLICE_PERCENT,
                                                                      DEFAULT_MIN_PERCENT.ToString(), false));
        }

        /// <summary>
        /// resourceManager_ and cultureInfo_ come from the base class, whose constructor runs
        /// before this body.
        /// </summary>
        public DeploymentStatusReportGenerator()
        {
            notServedText_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                         LocalizationKeys.NOT_SERVED_TEXT);
        }


        #region IReportGenerator

        /// <summary>
        /// Produces three files in the directory of filePath: the main frame page, the report page
        /// and the controls page. Any failure is logged and rethrown as an INTERNAL_ERROR abort.
        /// </summary>
        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
            try
            {
                StringBuilder reportText = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);

                // The two frames split the width in percent; for example a controls width of 20
                // leaves 80 for the report.
                int reportSizeValue = 100 - controlsFrameWidth_;

                reportText.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
                reportText.Replace("#REPORT_SIZE#", reportSizeValue.ToString());
                reportText.Replace("#BORDER_SIZE#", "5");

                File.WriteAllText(filePath, reportText.ToString(), Encoding.UTF8);

                // The report page sits next to the main page under the fixed frame name.
                string reportFilePath = Path.Combine(Path.GetDirectoryName(filePath),
                                                     ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

                // Must precede the sidebar rendering below, because it creates sidebarBuilder_ and
                // feeds the layout its captions and data.
                GenerateReportDocument(filter, true, dbMng);

                // The handler is attached only while rendering, so the drill-down links are added
                // only for this render; the counter is reset so ids start at SIN$1.
                reportLayout_.HtmlLayoutItemCreated += HtmlLayoutItemCreated_;
                itemNumber_ = 0;
                reportLayout_.GenerateHtml(reportFilePath);
                reportLayout_.HtmlLayoutItemCreated -= HtmlLayoutItemCreated_;

                ReportingUtils.PlantInReportHtmlHead(reportFilePath, filter, null);
                ReportingUtils.AlignHtmlToCenter(reportFilePath);

                string controlsFileFilePath = Path.Combine(Path.GetDirectoryName(filePath),
                                                           ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

                // The sidebar reflects the selections parsed from the filter's specific section.
                string bodyToken = SpecificFrame.BODY_HTML.Replace(SpecificFrame.SIDEBAR_PLACE_HOLDER,
                                                                   sidebarBuilder_.ToHtml());
                string replacedHtml = ReportingUtils.ReportHtml.SpecificHtml
                    .Replace("#BODY#", bodyToken);

                File.WriteAllText(controlsFileFilePath, replacedHtml, Encoding.UTF8);
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "GenerateHtmlReport failed");
                throw SOperationAbortedException.FromException(exc, Errors.INTERNAL_ERROR);
            }
        }

        /// <summary>
        /// The filter is XML with common and specific sections; the containers text of the common
        /// section limits the computers by DN, and the specific section holds the sidebar
        /// selections. Returns false when either table comes back empty.
        /// </summary>
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                XmlDocument doc = XmlUtils.LoadXml(filter, true);
                XmlElement root = doc.DocumentElement;
                XmlElement commonParams = (XmlElement) XmlUtils.GetNode(root, "common", true);
                XmlElement specificParams = (XmlElement) XmlUtils.GetNode(root, "specific", true);

                // SelectSingleNode returns null when there is no containers element, so the
                // InnerText reads below need it present.
                XmlNode container = commonParams.SelectSingleNode("containers");

                //Configure specific frame
                XmlDocument sidebarDoc = XmlUtils.LoadXml(SpecificFrame.SIDEBAR_XML_FRAGMENT, true);
                // Built before the captions and the DataSet, since both read the OS selection from
                // it.
                sidebarBuilder_ = new PredicateSideBarBuilder(sidebarDoc, dbMng.QueryBuilder,
                                                              specificParams, tracer_, resourceManager_);

                //Set common report captions
                IDictionary captions = GenerateCaptionsList_(container.InnerText, dbMng);
                reportLayout_.SetLocalizedCaptions(captions);

                //Set special report data
                DataSet reportDataset = GetReportDataSet_(container.InnerText, dbMng);
                reportLayout_.SetReportDatasource(reportDataset);

                // GetReportDataSet_ returns null when the graph or details table has no rows,
                // which is reported here as false.
                return (reportDataset != null);
            }
            catch (SOperationAbortedException)
            {
                // Aborts are passed through unchanged so an inner DB_ERROR is not rewrapped as
                // INTERNAL_ERROR.
                throw;
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(exc, Errors.INTERNAL_ERROR);
            }
        }

        public override IDictionary<string,object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            // This report declares no dependencies.
            return null;
        }

        #endregion

        /// <summary>
        /// Gathers the localized title, the subtitle built from the container and OS selections,
        /// the description and the column labels into a Hashtable keyed by ReportCaptionKeys.
        /// </summary>
        private IDictionary GenerateCaptionsList_(string containersXmlFragment, DBManager dbMng)
        {
            string reportTitle = ReportingUtils.GetStandardTitleString(resourceManager_,
                                                                       LocalizationKeys.NAME);

            string containersSubtitle = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_,
                                                                                          containersXmlFragment, dbMng);

            string osNameSubtitle = ReportingUtils.GetStandardSubtitleSelectionEntry(resourceManager_,
                                                                                     ReportingUtils.StandardLocalizationKeys.
                                                                                         Reports_StandradSubtitleOSEntryName,
                                                                                     sidebarBuilder_.
                                                                                         GetSelectedOptionsLocalizedText(
                                                                                             SpecificFrame.
                                                                                                 SIDEBAR_OS_NAME_SECTION_ID,
                                                                                             SpecificFrame.
                                                                                                 SIDEBAR_OS_NAME_SUBSECTION_ID));
            string reportSubtitle = ReportingUtils.GetStandardSubtitleString(new string[]
                                                                                 {
                                                                                     containersSubtitle,
                                                                                     osNameSubtitle
                                                                                 });

            string noResultText = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            // A missing description is replaced in the field itself, so the default text stays for
            // later calls on this instance.
            if (description_ == null)
            {
                description_ = LocalizationUtils.GetString(resourceManager_,
                                                                                     cultureInfo_,
                                                                                     LocalizationKeys.
                                                                                         DEFAULT_DESCRIPTION);
            }

            // Hashtable.Add throws on a duplicate key, so each caption key may be added only once.
            IDictionary captions = new Hashtable();
            captions.Add(ReportCaptionKeys.Title, reportTitle);
            captions.Add(ReportCaptionKeys.Subtitle, reportSubtitle);
            captions.Add(ReportCaptionKeys.Description, description_);
            captions.Add(ReportCaptionKeys.NoResults, noResultText);

            captions.Add(ReportCaptionKeys.SoftwareVersion,
                         LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                     LocalizationKeys.SOFTWARE_VERSION));
            captions.Add(ReportCaptionKeys.BuildNumberLabel,
                         LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                     LocalizationKeys.BUILD_NUMBER_LABEL));
            captions.Add(ReportCaptionKeys.NumberLabel,
                         LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                     LocalizationKeys.NUMBER_LABEL));
            captions.Add(ReportCaptionKeys.PercentLabel,
                         LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                     LocalizationKeys.PERCENT_LABEL));
            captions.Add(ReportCaptionKeys.PoliciesUrlText,
                         LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                     LocalizationKeys.POLICIES_URL_TEXT));
            captions.Add(ReportCaptionKeys.TotalLabel,
                         LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                     LocalizationKeys.TOTAL_LABEL));

            return captions;
        }

        /// <summary>
        /// Builds both tables from one WHERE predicate: containers AND selected OS names.
        /// </summary>
        private DataSet GetReportDataSet_(string containersListFilter, DBManager dbManager)
        {
            DataSet dataset = new DataSet(REPORT_NAME);
            
            IQueryBuilder builder = dbManager.QueryBuilder;

            IPredicate containersPred = GetContainersPred_(builder, containersListFilter);
            IPredicate osNamePred = sidebarBuilder_.GetPredicate(SpecificFrame.SIDEBAR_OS_NAME_SECTION_ID,
                                                                  SpecificFrame.SIDEBAR_OS_NAME_SUBSECTION_ID);
            IPredicate wherePred = PredicateUtils.CombinePredicates(builder, BinOperators.AND,
                                                                           containersPred,
                                                                           osNamePred);

            // The not-served row is added only when no OS-name predicate comes back from the
            // sidebar.
            bool showNotServed = (osNamePred == null);

            //Prepare tables for DataSet
            dataset.Tables.Add(GetDataSetReportGraphTable_(showNotServed, wherePred, dbManager));
            dataset.Tables.Add(GetDataSetReportDetailsTable_(showNotServed, wherePred, dbManager));

            // Tables[0] is the graph table and Tables[1] the details table, in the order they were
            // added.
            if (dataset.Tables[0].Rows.Count == 0 || dataset.Tables[1].Rows.Count == 0)
            {
                return null;
            }

            return dataset;
        }

        /// <summary>
        /// Turns the containers filter into DN IN (...) over the ids from the unified tree; an
        /// empty or null filter yields no predicate.
        /// </summary>
        private static IPredicate GetContainersPred_(IQueryBuilder builder, string containersListFilter)
        {
            if (String.IsNullOrEmpty(containersListFilter))
            {
                return null;
            }

            IList unifiedTree = ReportingUtils.GetUnifiedTree(containersListFilter);
            IList containersTree = new ArrayList();
            foreach (object o in unifiedTree)
            {
                containersTree.Add(builder.Value(o));
            }
            
            // Each tree entry is wrapped with builder.Value so it becomes a literal in the set.
            return builder.BinaryPred(BinOperators.IN,
                                      builder.ColumnName(ComputersTableColumns.DN.ToString()),
                                      builder.Set(containersTree));
        }

        /// <summary>
        /// Counts served, synchronized computers per version, or per version and build when
        /// addBuildCol is true. The build variant also emits a constant "False" ShowOnlyTotal
        /// column so its layout matches the not-served select.
        /// </summary>
        private static ISelect GetServedSelect_(IQueryBuilder builder, IPredicate where, bool addBuildCol)
        {
            //select clause
            IList selectClause;
            // Column order Version, Build, Count, ShowOnlyTotal must stay aligned with
            // GetNotServedSelect_ for UNION ALL.
            if (addBuildCol) //add col names to compare with NOT-SERVED select
            {
                selectClause = new IExpression[]
                                   {
                                       builder.ColumnName(ComputersTableColumns.SoftwareVersion.ToString(), DSColumns.VERSION),
                                       builder.ColumnName(ComputersTableColumns.SoftwareBuildNumber.ToString(), DSColumns.BUILD),
                                       builder.ColumnExpression(
                                           builder.FuncCount(
                                               builder.ColumnName(ComputersTableColumns.PK.ToString())),
                                           DSColumns.COUNT),
                                       builder.ColumnExpression(builder.Value(false.ToString()), DSColumns.SHOW_ONLY_TOTAL)
                                   };
            }
            else //without build column for usage in graph
            {
                selectClause = new IExpression[]
                                   {
                                       builder.ColumnName(ComputersTableColumns.SoftwareVersion.ToString(), DSColumns.VERSION),
                                       builder.ColumnExpression(
                                           builder.FuncCount(
                                               builder.ColumnName(ComputersTableColumns.PK.ToString())),
                                           DSColumns.COUNT)
                                   };
            }

            //from clause
            IList fromClause = new IFromTable[] {builder.FromClause(COMPUTERS_TABLE_NAME)};

            //where clause
            IPredicate wherePred = WhereServedPredicate_(builder, true, where);

            //group by clause
            IList groupClause;

            //order by clause
            IList orderClause;

            // The group-by must list every non-aggregated selected column, so Build is grouped
            // only in the build variant.
            if (addBuildCol) //add col names to compare with NOT-SERVED select
            {
                groupClause = new IColumnName[]
                                      {
                                          builder.ColumnName(ComputersTableColumns.SoftwareVersion.ToString()),
                                          builder.ColumnName(ComputersTableColumns.SoftwareBuildNumber.ToString())
                                      };
            }
            else
            {
                groupClause = new IColumnName[]
                                      {
                                          builder.ColumnName(ComputersTableColumns.SoftwareVersion.ToString())
                                      };
            }

            // No ORDER BY, so the row order is whatever the database returns.
            orderClause = null;
            
            ISelect currSelect = builder.Select(selectClause,
                                                fromClause,
                                                wherePred,
                                                orderClause,
                                                groupClause);

            return currSelect;
        }

        /// <summary>
        /// Counts synchronized computers whose EndpointStatus is false as a single row labelled
        /// with the not-served text. Without a GROUP BY, COUNT gives one row even when it is zero.
        /// </summary>
        private ISelect GetNotServedSelect_(IQueryBuilder builder, IPredicate where, bool addDummyBuildCol)
        {
            //select clause
            IList selectClause;
            // Build is an empty literal and ShowOnlyTotal is "True", matching the served columns
            // position by position.
            if (addDummyBuildCol) //add col names to compare with SERVED select
            {
                selectClause = new IExpression[]
                                   {
                                       builder.ColumnExpression(builder.Value(notServedText_), DSColumns.VERSION),
                                       builder.ColumnExpression(builder.Value(string.Empty), DSColumns.BUILD),
                                       builder.ColumnExpression(
                                           builder.FuncCount(
                                               builder.ColumnName(ComputersTableColumns.PK.ToString())),
                                           DSColumns.COUNT),
                                       builder.ColumnExpression(builder.Value(true.ToString()), DSColumns.SHOW_ONLY_TOTAL)
                                   };
            }
            else //without row build for usage in graph
            {
                selectClause = new IExpression[]
                                   {
                                       builder.ColumnExpression(builder.Value(notServedText_), DSColumns.VERSION),
                                       builder.ColumnExpression(
                                           builder.FuncCount(
                                               builder.ColumnName(ComputersTableColumns.PK.ToString())),
                                           DSColumns.COUNT)
                                   };
            }

            //from clause
            IList fromClause = new IFromTable[] { builder.FromClause(COMPUTERS_TABLE_NAME) };

            //where clause
            IPredicate wherePred = WhereServedPredicate_(builder, false, where);
            
            //Prepare select
            return builder.Select(selectClause,
                                  fromClause,
                                  wherePred,
                                  null,
                                  null);
        }

        /// <summary>
        /// The graph table holds Version and Count per version, with small versions folded into
        /// "others"; database errors are rethrown as DB_ERROR.
        /// </summary>
        private DataTable GetDataSetReportGraphTable_(bool showNotServed, IPredicate where, DBManager dbManager)
        {
            try
            {
                IQueryBuilder builder = dbManager.QueryBuilder;
                ISelect currSelect = GetServedSelect_(builder, where, false);

                if (showNotServed) //Generate Not served machines 
                {
                    ISelect notServedSelect = GetNotServedSelect_(builder, where, false);
                    
                    // The not-served select is the first operand of UNION ALL, ahead of the served
                    // rows.
                    currSelect = builder.UnionAll(notServedSelect, currSelect);
                }

                //Get db data from query
                DataTable dataTable = ReportingUtils.SafeRunDbSelect(dbManager, currSelect, tracer_);
                dataTable.TableName = REPORT_GRAPH_TABLE_NAME;

                // Runs after the query so the percentages behind the merge cover every returned
                // row, including the not-served one.
                MergeSmallVersions_(dataTable);

                return dataTable;
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "_GetDataSetReportGraphTable failed");
                throw SOperationAbortedException.FromException(exc, Errors.DB_ERROR);
            }
        }

        /// <summary>
        /// The details table holds Version, Build, Count and ShowOnlyTotal per version and build,
        /// plus a Percent column added after the query.
        /// </summary>
        private DataTable GetDataSetReportDetailsTable_(bool showNotServed, IPredicate where, DBManager dbManager)
        {
            try
            {
                IQueryBuilder builder = dbManager.QueryBuilder;

                ISelect currSelect = GetServedSelect_(builder, where, true);

                if (showNotServed) //Generate Not served machines 
                {
                    ISelect notServedSelect = GetNotServedSelect_(builder, where, true);
                    
                    currSelect = builder.UnionAll(notServedSelect, currSelect);
                }

                //Get db data from query
                DataTable dataTable = ReportingUtils.SafeRunDbSelect(dbManager, currSelect, tracer_);
                dataTable.TableName = REPORT_DETAILS_TABLE_NAME;

                //Calculate percent colume
                CalculatePercentColumn_(dataTable);

                return dataTable;
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "_GetDataSetReportDetailsTable failed");
                throw SOperationAbortedException.FromException(exc, Errors.DB_ERROR);
            }
        }

        /// <summary>
        /// Rebuilds the graph table as: not-served row first, then each version at or above
        /// minPercent_, then one "others" row that sums the rest. For example, with not-served 10,
        /// v1 60, v2 27 and v3 3 (total 100) at a 5% threshold, v3 becomes others 3, giving rows
        /// not-served 10, v1 60, v2 27, others 3.
        /// </summary>
        private void MergeSmallVersions_(DataTable currTable)
        {
            string othersText =
                LocalizationUtils.GetString(resourceManager_,
                                            ReportingUtils.StandardLocalizationKeys.Reports_StandardOthersText);

            //Calc the current to total factor
            DataTable mergedTable = currTable.Clone();

            // The total includes the not-served count, so the percentages compare each version
            // with all counted computers.
            double totalCount = 0;
            foreach (DataRow row in currTable.Rows)
            {
                totalCount += Convert.ToDouble(row[DSColumns.COUNT]);
            }

            // Multiplying a count by this factor gives its share in percent, e.g. a total of 200
            // gives 0.5, so a count of 8 is 4%.
            double currToTotalFactor = 100 / totalCount;

            //Create new computed table for none other agent versions
            DataRow noneRow = mergedTable.NewRow();
            // This row is always added, even when the query had no not-served row; its Count stays
            // DBNull unless a positive count is found below.
            noneRow[DSColumns.VERSION] = notServedText_;
            mergedTable.Rows.Add(noneRow);

            double ohersCountValue = 0;

            foreach (DataRow row in currTable.Rows)
            {
                // The not-served row is matched by its localized text and never folded into
                // others.
                if (row[DSColumns.VERSION].ToString() == notServedText_)
                {
                    object lastObj = row[DSColumns.COUNT];
                    // A zero count leaves the DBNull in place instead of copying 0.
                    if (lastObj != null
                        && lastObj != DBNull.Value
                        && Convert.ToDouble(lastObj) > 0)
                    {
                        noneRow[DSColumns.COUNT] = lastObj;
                    }

                    continue;
                }

                // Versions under the threshold only add to the others total and are not copied.
                if (Convert.ToDouble(row[DSColumns.COUNT])*currToTotalFactor < minPercent_)
                {
                    ohersCountValue += Convert.ToDouble(row[DSColumns.COUNT]);
                    continue;
                }

                // ItemArray copies the values because a DataRow cannot be added to a second table.
                mergedTable.Rows.Add(row.ItemArray);
            }

            //Replace curr table
            currTable.Clear();
            
            //Add
            foreach (DataRow row in mergedTable.Rows)
            {
                currTable.Rows.Add(row.ItemArray);
            }

            // The others row is appended after the copied rows, so it is last, and only when
            // something was merged.
            if (ohersCountValue > 0)
            {
                DataRow newRow = currTable.NewRow();
                newRow[DSColumns.VERSION] = othersText;
                newRow[DSColumns.COUNT] = ohersCountValue;
                currTable.Rows.Add(newRow);
            }

            //Clean up
            mergedTable.Dispose();
        }

        /// <summary>
        /// Adds a Decimal Percent column holding each row's share of the total Count. It then moves
        /// the not-served row to the end.
        /// </summary>
        private void CalculatePercentColumn_(DataTable currTable)
        {
            // An empty table returns without the Percent column.
            if (currTable.Rows.Count==0)
                 return;

            //Add percent column
            DataColumn currCol = new DataColumn(DSColumns.PERCENT, typeof (Decimal));
            currTable.Columns.Add(currCol);

            //Calc total value
            double totalCount = 0;
            foreach (DataRow row in currTable.Rows)
            {
                totalCount += Convert.ToDouble(row[DSColumns.COUNT]);
            }

            // With a zero total no percentage can be computed, so all rows are removed;
            // GetReportDataSet_ then sees an empty details table and returns null.
            if (totalCount == 0)
            {
                currTable.Rows.Clear(); //Remove undefinitive values
                return;
            }

            //set count to percentages
            foreach (DataRow row in currTable.Rows)
            {
                // Rounded to two decimals; for example counts 1 and 2 give 33.33 and 66.67.
                row[DSColumns.PERCENT] = Math.Round((Convert.ToDouble(row[DSColumns.COUNT])*100)/totalCount, 2);
            }


            // Nothing to move when the not-served row is already last.
            if (currTable.Rows[currTable.Rows.Count - 1][DSColumns.VERSION].ToString() == notServedText_ )
            {
                return;
            }

            //Not in last pos, replace
            foreach (DataRow row in currTable.Rows)
            {
                if (row[DSColumns.VERSION].ToString() == notServedText_ )
                {
                    //Move the row to the last position
                    object[] itemArray = row.ItemArray;
                    
                    // The values are copied before Remove because the row is detached afterwards.
                    // Re-adding them puts the not-served row after all version rows.
                    currTable.Rows.Remove(row);
                    currTable.Rows.Add(itemArray);
                    
                    // Stops after the first match, because changing Rows while the foreach is
                    // enumerating them would break the enumeration.
                    break;
                }
            }
        }

        #region Helper methods

        /// <summary>
        /// Called by the layout for each rendered item while GenerateHtmlReport is subscribed. It
        /// returns drill-down data and sets the hidden control id and link; unknown identifiers get
        /// empty strings in all three.
        /// </summary>
        private string HtmlLayoutItemCreated_(string content, long identifier, ref string hiddenControlID,
                                              ref string mainControlLink)
        {

            // Drill-down data has the form sep + "" + sep + generator id + sep + 1, where sep is
            // ProtectorReport.DrillDownDataSeperator.
            string outAttributes = ProtectorReport.DrillDownDataSeperator + "{0}" + ProtectorReport.DrillDownDataSeperator + "{1}" +
                                   ProtectorReport.DrillDownDataSeperator
                                   + "{2}";

            string outValue = string.Empty;
            hiddenControlID = string.Empty;

            mainControlLink = string.Empty;

            // Incremented for every item, including those without a link, so ids can skip numbers
            // but never repeat within one render.
            itemNumber_++;

            switch (identifier)
            {
                // In the graph, only the not-served slice links to the NotServedMachines sub
                // report.
                case 0: //version in graph, should check content
                    if (content != notServedText_) //no sub report to drill down
                    {
                        break;
                    }

                    hiddenControlID = "SIN$" + itemNumber_;
                    mainControlLink = ProtectorReport.DrillDownDataSeperator + hiddenControlID;
                    outValue = String.Format(outAttributes, String.Empty, GeneratorsID.NOT_SERVED_MACHINES, 1);
                    
                    break;

                // Each version row in the details links to the PoliciesDistribution sub report.
                case 1: //version in more info, always drill down
                    hiddenControlID = "SIN$" + itemNumber_;
                    mainControlLink = ProtectorReport.DrillDownDataSeperator + hiddenControlID;
                    outValue = String.Format(outAttributes, String.Empty, GeneratorsID.POLICIES_DISTRIBUTION, 1);
                    
                    break;
            }

            return outValue;
        }

        /// <summary>
        /// Builds EndpointStatus = served AND Synched = true AND the caller's predicate, so
        /// unsynchronized computers are left out of both the served and not-served counts.
        /// </summary>
        private static IPredicate WhereServedPredicate_(IQueryBuilder builder, bool served, IPredicate where)
        {
            IPredicate servedStatusPred = builder.BinaryPred(BinOperators.EQ,
                                                             builder.ColumnName(
                                                                 ComputersTableColumns.EndpointStatus.ToString()),
                                                             builder.Value(served));

            IPredicate syncedStatusPred = builder.BinaryPred(BinOperators.EQ,
                                                             builder.ColumnName(
                                                                 ComputersTableColumns.Synched.ToString()),
                                                             builder.Value(true));

            // The caller's containers and OS predicate is ANDed last, so the same filter limits
            // served and not-served rows.
            IPredicate wherePred = PredicateUtils.CombinePredicates(builder,
                                                                    new IPredicate[]
                                                                        {
                                                                            servedStatusPred, syncedStatusPred, where
                                                                        }
                                                                    , BinOperators.AND);
            return wherePred;
        }

        #endregion
    }
}
