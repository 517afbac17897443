/*
 * Builds the encryption status report: one grouped query counts active computers as encrypted or
 * not encrypted, the result gets a percent column and a copy with graph labels, and both tables go
 * into a data set for the report layout. GenerateReportDocument reads the filter XML, sets
 * captions and then the data source. GenerateHtmlReport calls it, then writes three HTML frame
 * files, hooking HtmlLayoutItemCreated_ only for the layout's HTML pass so that status cells
 * become drill-down links. The localized encrypted and not-encrypted texts loaded in the
 * constructor are both the values the SQL IF returns and the keys matched later, so every step
 * must see the same strings.
 */
using System;
using System.Data;
using System.Xml;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Common.Domain;
using Caltavex.Common.Reporting;

namespace Caltavex.Backend.Server.Reporting
{
    #region EncryptionStatusReportGenerator

    public class EncryptionStatusReportGenerator : AbstractReportGenerator
    {
        #region Constants

        /// <summary>
        /// Yields the separator followed by {0}, then the separator and {1}, then the separator and
        /// {2}, so a filled URL reads separator, XML fragment, separator, generator ID, separator,
        /// 1.
        /// </summary>
        private static readonly string TEMPLATE_URL
            = String.Format("{0}{{0}}{1}{{1}}{1}{{2}}",
                ProtectorReport.DrillDownDataSeperator, ProtectorReport.DrillDownDataSeperator);

        /// <summary>
        /// Yields &lt;{0}N{1}&gt;{2}&lt;/{0}N{1}&gt;, where N is the drill-down node separator;
        /// filled with settings, selectencrypted and false, the element text is False, since a bool
        /// formats as True or False.
        /// </summary>
        private static readonly string XPATH_TEMPLATE
            = String.Format("<{{0}}{0}{{1}}>{{2}}</{{0}}{0}{{1}}>", ProtectorReport.DrillDownNodesSeperator);

        /// <summary>
        /// Table named in the FROM clause of the details query.
        /// </summary>
        protected const string COMPUTERS_TABLE_NAME = "computers";
        /// <summary>
        /// Names set on the graph copy, the details table and the data set that holds both.
        /// </summary>
        protected const string DATA_SET_REPORT_GRAPH_TABLE_NAME = "EncryptionData";
        protected const string DATA_SET_REPORT_DETAILS_TABLE_NAME = "EncryptionDataDetails";
        protected const string DATA_SET_REPORT_NAME = "EncryptionStatusReportDS";

        #region , enums

        /// <summary>
        /// The member names, turned into strings with ToString, are the computers table column
        /// names used in the query; DN is matched against the container filter and
        /// LastLogSubmissionTime against the time frame.
        /// </summary>
        protected enum ComputersTableColumns
        {
            DN = 0,
            LastLogSubmissionTime = 1,
            EncryptionStatus = 2,
            EndpointStatus = 3,
            AccessibleName = 4
        }

        /// <summary>
        /// Member names are the result column names: Status and Count are aliases in the select,
        /// and Percent is added afterwards. Rows.Add in the details method passes values in Status,
        /// Count order.
        /// </summary>
        protected enum DataSetReportColumns
        {
            Status = 0,
            Count = 1,
            Percent = 2,
        }

        #endregion
        #region Resource keys

        /// <summary>
        /// Resource keys resolved through LocalizationUtils with the base class's resource manager
        /// and culture.
        /// </summary>
        private static class ReportKeys
        {
            public const string NOT_ENCRYPTED_TEXT = "EncryptionStatusReport_NotEncryptedText";
            public const string ENCRYPTED_TEXT = "EncryptionStatusReport_EncryptedText";
            public const string NOT_ENCRYPTED_GRAPH_TEXT = "EncryptionStatusReport_NotEncryptedGraphText";
            public const string ENCRYPTED_GRAPH_TEXT = "EncryptionStatusReport_EncryptedGraphText";
            public const string DEFAULT_DESCRIPTION = "EncryptionStatusReport_DefaultDescription";
            public const string NAME = "EncryptionStatusReport_Name";
            public const string STATUS_LABEL = "EncryptionStatusReport_StatusLabel";
            public const string NUMBER_LABEL = "EncryptionStatusReport_NumberLabel";
            public const string PERCENT_LABEL = "EncryptionStatusReport_PercentLabel";
            public const string TIME_FRAME_LABEL = "EncryptionStatusReport_TimeFrameLabel";
        }

        #region Generators ID

        /// <summary>
        /// Drill-down target placed in each link URL; the encrypted and the not-encrypted links
        /// both use NOT_ENCRYPTED_MACHINES and differ only in the selectencrypted value.
        /// </summary>
        private static class GeneratorsID
        {
            public const string NOT_ENCRYPTED_MACHINES = "NotEncryptedMachines";
        }

        #endregion

        #endregion
        #endregion
        #region Members

        /// <summary>
        /// Localized status labels; the details query emits these exact strings, and the link
        /// callback and the graph copy compare cell text against them.
        /// </summary>
        protected readonly string notEncryptedText_;
        protected readonly string encryptedText_;
        /// <summary>
        /// Labels that replace the status text in the graph table only.
        /// </summary>
        private readonly string notEncryptedGraphText_;
        private readonly string encryptedGraphText_;
        /// <summary>
        /// Static, so shared by all instances; GenerateHtmlReport resets it to zero and each layout
        /// callback raises it, giving hidden controls distinct numbers within one HTML pass.
        /// </summary>
        private static long itemNumber_;

        #endregion
        #region C'Tor

        /// <summary>
        /// Reads the four labels once; resourceManager_ and cultureInfo_ come from the base class,
        /// whose constructor has run before this body.
        /// </summary>
        public EncryptionStatusReportGenerator()
        {
            notEncryptedText_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                ReportKeys.NOT_ENCRYPTED_TEXT);
            encryptedText_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.ENCRYPTED_TEXT);
            notEncryptedGraphText_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                ReportKeys.NOT_ENCRYPTED_GRAPH_TEXT);
            encryptedGraphText_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                ReportKeys.ENCRYPTED_GRAPH_TEXT);
        }

        #endregion
        #region Methods

        #region AbstractReportGenerator Methods Implementations

        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
            try
            {
                // Main frame page: the size placeholders of the shared template are set to 0, 100
                // and 0 before it is written to filePath.
                StringBuilder mainReportSB = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
                mainReportSB.Replace("#CONTROLS_SIZE#", "0");
                mainReportSB.Replace("#REPORT_SIZE#", "100");
                mainReportSB.Replace("#BORDER_SIZE#", "0");
                System.IO.File.WriteAllText(filePath, mainReportSB.ToString());

                // The data frame goes in the same folder as the main page, named by the reports
                // frame name plus the HTML extension.
                string dataFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath),
                    ProtectorReport.ReportsFrameName + HTML_EXTENSION_);
                // Loads captions and data into reportLayout_ first; its return value is not used
                // here.
                GenerateReportDocument(filter, true, dbMng);
                // The handler is attached only around GenerateHtml and the counter reset just
                // before it, so numbering starts from 1 for each report.
                reportLayout_.HtmlLayoutItemCreated += HtmlLayoutItemCreated_;
                itemNumber_ = 0L;
                reportLayout_.GenerateHtml(dataFilePath);
                reportLayout_.HtmlLayoutItemCreated -= HtmlLayoutItemCreated_;
                // Post-processing of the written data frame: centering, then the filter is planted
                // in its head.
                ReportingUtils.AlignHtmlToCenter(dataFilePath);
                ReportingUtils.PlantInReportHtmlHead(dataFilePath, filter, null);

                string specificFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath),
                    ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);
                // Specific controls frame: the template body is emptied and the page written as
                // UTF-8.
                string specificFileHtml = ReportingUtils.ReportHtml.SpecificHtml;
                // No specific controls are required for the Encryption Report.
                specificFileHtml = specificFileHtml.Replace("#BODY#", String.Empty);
                System.IO.File.WriteAllText(specificFilePath, specificFileHtml, System.Text.Encoding.UTF8);
            }
            catch (Exception exception)
            {
                // Any failure is logged and rethrown as an aborted operation with the general
                // error code.
                tracer_.Error(exception, "GenerateHtmlReport failed");
                throw SOperationAbortedException.FromException(exception, Errors.SE_GENERAL_ERROR);
            }
        }

        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                // The filter root must hold a common element; its containers child must be present
                // too, since its InnerText is read directly.
                XmlDocument xmlDocument = Caltavex.Utils.Xml.XmlUtils.LoadXml(filter, true);
                XmlElement rootNode = xmlDocument.DocumentElement;
                XmlElement commonFilterNode = (XmlElement)Caltavex.Utils.Xml.XmlUtils.GetNode(rootNode, "common", true);
                XmlNode containersNode = commonFilterNode.SelectSingleNode("containers");
                XmlNode timeFrameNode = commonFilterNode.SelectSingleNode("timeFrame");

                // Set the settings controls.
                IDictionary captionsList = GenerateCaptionsList_(containersNode.InnerText, timeFrameNode, dbMng);
                reportLayout_.SetLocalizedCaptions(captionsList);

                // Data retrieval section.
                DataSet reportDataSet = GetReportDataSet_(dbMng, containersNode, timeFrameNode);
                reportLayout_.SetReportDatasource(reportDataSet);
                // False when no active computer matched, because GetReportDataSet_ then returns
                // null; that null is still handed to the layout first.
                return (reportDataSet != null);
            }
            catch (SOperationAbortedException)
            {
                // Already-wrapped errors, such as the database error from the details query, pass
                // through with their own code rather than being rewrapped as a general error.
                throw;
            }
            catch (Exception exception)
            {
                tracer_.Error(exception, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(exception, Errors.SE_GENERAL_ERROR);
            }
        }

        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            // Returns null for any filter and database.
            return null;
        }

        #endregion

        /// <summary>
        /// Collects the title, subtitles, description, no-results text and the three details column
        /// headers into a table keyed by ReportCaptionKeys for the layout.
        /// </summary>
        private IDictionary GenerateCaptionsList_(string containersXmlFragment, XmlNode timeFrameNode, DBManager dbMng)
        {
            // The bool passed says whether the time frame type is anything other than Specific.
            string title = ReportingUtils.GetStandardTitleString(resourceManager_, ReportKeys.NAME,
                ReportingUtils.GetTimeFrameType(timeFrameNode) != ProtectorReport.TimeFrameTypes.Specific);
            string subTitleContainers =
                ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, containersXmlFragment, dbMng);
            string subTitleTime = ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode, resourceManager_,
                cultureInfo_, ReportKeys.TIME_FRAME_LABEL);
            string noResults = ReportingUtils.GetStandardNoResultsString(resourceManager_);
            // description_ gets the default only when unset, and the value then stays on the
            // instance for later calls.
            if (description_ == null)
            {
                description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.DEFAULT_DESCRIPTION);
            }

            // Hashtable.Add throws on a duplicate key, so each caption key must be added once.
            IDictionary captions = new Hashtable();
            captions.Add(ReportCaptionKeys.Title_, title);
            captions.Add(ReportCaptionKeys.SubtitleContainers_, subTitleContainers);
            captions.Add(ReportCaptionKeys.Description_, description_);
            captions.Add(ReportCaptionKeys.SubtitleTime_, subTitleTime);
            captions.Add(ReportCaptionKeys.NoResults_, noResults);
            captions.Add(ReportCaptionKeys.EncryptionStatusTableHeaderCaption_,
                LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.STATUS_LABEL));
            captions.Add(ReportCaptionKeys.EncryptionNumberTableHeaderCaption_,
                LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.NUMBER_LABEL));
            captions.Add(ReportCaptionKeys.EncryptionPercentTableHeaderCaption_,
                LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportKeys.PERCENT_LABEL));
            return captions;
        }

        #region AbstractReportGenerator.GenerateHtmlReport Methods
        /// <summary>
        /// <remarks>Convert column to link.</remarks>
        /// </summary>
        /// <param name="content">content of an item in the report.</param>
        /// <param name="identifier">identify which part of the report is requested.</param>
        /// <returns>HTML content of an item in the html report.</returns>
        private string HtmlLayoutItemCreated_(string content, long identifier, ref string hiddenControlID, ref string mainControlLink)
        {
            // Link is on the first cell (i.e. TextColumn0).
            string templateUrl = String.Empty;
            // Clear the hidden control content
            hiddenControlID = String.Empty;
            // Both refs are cleared first, so any item that does not match leaves no hidden
            // control and no link.
            mainControlLink = String.Empty;
            // Raised on every call whatever the identifier, so the numbers also count other items;
            // if a status cell is the third item seen, its ID is TTF$3.
            itemNumber_++;
            // Only identifier 0 gets a link, and only when its text equals one of the two
            // localized labels; any other content returns an empty string.
            if (identifier == 0)
            {
                // Traced with counter 3: hiddenControlID is TTF$3, mainControlLink is the
                // separator plus TTF$3, and the URL carries selectencrypted False,
                // NotEncryptedMachines and 1.
                if (content == notEncryptedText_)
                {
                    // Set the hidden control ID
                    hiddenControlID = "TTF$" + itemNumber_;
                    mainControlLink = ProtectorReport.DrillDownDataSeperator + hiddenControlID;

                    // NO - SELECT THE REQUIRED SELECT ENCRYPTED PARAMETER.
                    string xmlFragment = String.Format(XPATH_TEMPLATE, "settings",
                        "selectencrypted", false);
                    templateUrl = String.Format(TEMPLATE_URL, xmlFragment,
                        GeneratorsID.NOT_ENCRYPTED_MACHINES, 1);
                }
                else if (content == encryptedText_)
                {
                    // Set the hidden control ID
                    hiddenControlID = "TTF$" + itemNumber_;
                    mainControlLink = ProtectorReport.DrillDownDataSeperator + hiddenControlID;

                    // Same link as above, but with selectencrypted True.
                    string xmlFragment = String.Format(XPATH_TEMPLATE, "settings",
                        "selectencrypted", true);
                    templateUrl = String.Format(TEMPLATE_URL, xmlFragment,
                        GeneratorsID.NOT_ENCRYPTED_MACHINES, 1);
                }
            }
            // Empty unless one of the two labels matched.
            return templateUrl;
        }

        #endregion
        #region GenerateReportDocument Methods

        /// <summary>
        /// Returns null rather than an empty data set when the details query gives no rows;
        /// otherwise the data set holds the details table and its graph copy.
        /// </summary>
        protected virtual DataSet GetReportDataSet_(DBManager dbManager, XmlNode containersFilter, XmlNode timeFilter)
        {
            // Create the data set.
            DataSet reportDataSet = new DataSet(DATA_SET_REPORT_NAME);

            // Retrieve table's details data.
            DataTable detailedTable = GetReportDetailsTable_(dbManager, containersFilter, timeFilter);
            if (detailedTable.Rows.Count == 0)
            {
                return null;
            }

            // Retrieve table's graph data.
            DataTable graphTable = GetReportGraphTable_(detailedTable);
            reportDataSet.Tables.Add(detailedTable);
            reportDataSet.Tables.Add(graphTable);
            return reportDataSet;
        }

        /// <summary>
        /// Static and protected so it can filter any table: DN IN the container set, and the time
        /// frame applied to timeColumn, joined with And by CombinePredicates. Each part stays null
        /// when its filter node is absent; the container part also stays null when its text is
        /// empty.
        /// </summary>
        protected static IPredicate CreateWherePredicate_(IQueryBuilder builder, XmlNode containersFilter,
            XmlNode timeFilter, string timeColumn)
        {
            IPredicate containersPredicate = null;
            if ((containersFilter != null) && (containersFilter.InnerText.Length > 0))
            {
                // GetUnifiedTree expands the containers text into distinguished names; each is
                // wrapped as a query value to form the IN set.
                IList distinguishedNames = ReportingUtils.GetUnifiedTree(containersFilter.InnerText);
                IList distinguishedNameValues = new ArrayList();
                foreach (object distinguishedName in distinguishedNames)
                {
                    distinguishedNameValues.Add(builder.Value(distinguishedName));
                }
                containersPredicate =
                    builder.BinaryPred(BinOperators.In,
                        builder.ColumnName(ComputersTableColumns.DN.ToString()),
                        builder.Set(distinguishedNameValues));
            }

            IPredicate timeFilterPredicate = null;
            if (timeFilter != null)
            {
                timeFilterPredicate = ReportingUtils.GetTimeFramePredicate(builder,
                    timeColumn, (XmlElement)timeFilter);
            }
            return PredicatorUtils.CombinePredicates(builder, containersPredicate, timeFilterPredicate, BinOperators.And);
        }

        /// <summary>
        /// Runs one grouped count over active computers, giving at most two rows, one per status
        /// label; pads them to two and adds percentages.
        /// </summary>
        private DataTable GetReportDetailsTable_(DBManager dbManager, XmlNode containersFilter, XmlNode timeFilter)
        {
            try
            {
                // Active means EndpointStatus is not equal to the string "0"; that test is And-ed
                // after the container and time filters, which CreateWherePredicate_ builds on
                // LastLogSubmissionTime.
                IQueryBuilder builder = dbManager.QueryBuilder;

                // Consider only active endpoints.
                IPredicate activeEndpointPredicate = builder.BinaryPred(BinOperators.NotEq,
                    builder.ColumnName(ComputersTableColumns.EndpointStatus.ToString()), builder.Value("0"));

                // Set the filters.
                IPredicate whereEncryptedStatusPredicate =
                    CreateWherePredicate_(dbManager.QueryBuilder, containersFilter, timeFilter,
                        ComputersTableColumns.LastLogSubmissionTime.ToString());

                // Consider the two selection options (Encrypted/Not encrypted).
                whereEncryptedStatusPredicate = builder.BinaryPred(BinOperators.And, whereEncryptedStatusPredicate,
                    activeEndpointPredicate);
                // A computer counts as encrypted when EncryptionStatus equals the cached or the
                // current enum value cast to int; any other value yields the not-encrypted label.
                IExpression conditionExpression = builder.FuncIf(builder.BinaryPred(BinOperators.Or,
                    builder.BinaryPred(BinOperators.Eq,
                        builder.ColumnName(ComputersTableColumns.EncryptionStatus.ToString()), builder.Value((int)EncryptionStatus.EncryptionStatusCached)),
                    builder.BinaryPred(BinOperators.Eq,
                        builder.ColumnName(ComputersTableColumns.EncryptionStatus.ToString()), builder.Value((int)EncryptionStatus.EncryptionStatusCurrent))),
                    builder.Value(encryptedText_), builder.Value(notEncryptedText_));

                // Create the select.
                ISelect reportSelect =
                    builder.Select(
                        new IColumnExpression[]
                            {
                                builder.ColumnExpression(conditionExpression,
                                                         DataSetReportColumns.Status.ToString()),
                                builder.ColumnExpression(
                                    builder.FuncCount(builder.ColumnName("*")),
                                    DataSetReportColumns.Count.ToString())
                            },
                        new IFromTable[]
                            {
                                builder.FromClause(COMPUTERS_TABLE_NAME),
                            },
                        whereEncryptedStatusPredicate,
                        new IOrderBy[]
                            {
                                builder.OrderBy(builder.ColumnIndex(1), SortTypes.Descending),
                            },
                        new IExpression[]
                            {
                                conditionExpression
                            }
                        );

                // The query selects the IF label as Status and COUNT(*) as Count from computers,
                // groups by the same IF expression and orders by column index 1 descending, so
                // there is one row per label present.
                DataTable detailedTable = ReportingUtils.SafeRunDbSelect(dbManager, reportSelect, tracer_);

                detailedTable.TableName = DATA_SET_REPORT_DETAILS_TABLE_NAME;

                // With only one label present, the other is added with count 0 so both are listed;
                // 7 encrypted and nothing else becomes Encrypted 7 and Not encrypted 0, later 100
                // and 0 percent.
                if (detailedTable.Rows.Count == 1)
                {
                    if (detailedTable.Rows[0][DataSetReportColumns.Status.ToString()].ToString() ==
                        encryptedText_)
                    {
                        detailedTable.Rows.Add(notEncryptedText_, 0);
                    }
                    else
                    {
                        detailedTable.Rows.Add(encryptedText_, 0);
                    }
                }

                // Percent is computed after padding, so the added row gets 0.
                CalculatePercentColumn_(ref detailedTable);

                return detailedTable;
            }
            catch (Exception exception)
            {
                // Failures are wrapped with the database error code; GenerateReportDocument lets
                // that pass unchanged.
                tracer_.Error(exception, "_GetDataSetReportDetailsTable failed");
                throw SOperationAbortedException.FromException(exception, Errors.SE_DATABASE_ERROR);
            }
        }

        /// <summary>
        /// Copy duplicates schema and rows, so relabeling here leaves the details table untouched.
        /// The Percent column must exist because Columns.Remove throws otherwise;
        /// CalculatePercentColumn_ adds it to any non-empty table.
        /// </summary>
        protected DataTable GetReportGraphTable_(DataTable detailedTable)
        {
            // Create the report graph table.
            DataTable graphReportTable = detailedTable.Copy();
            graphReportTable.TableName = DATA_SET_REPORT_GRAPH_TABLE_NAME;

            // Remove the percentage column.
            graphReportTable.Columns.Remove(DataSetReportColumns.Percent.ToString());

            // Replace each title with its graph text.
            foreach (DataRow row in graphReportTable.Rows)
            {
                // Rows whose text matches neither label keep it.
                if (row[DataSetReportColumns.Status.ToString()].ToString() == notEncryptedText_)
                {
                    row[DataSetReportColumns.Status.ToString()] = notEncryptedGraphText_;
                }
                else if (row[DataSetReportColumns.Status.ToString()].ToString() == encryptedText_)
                {
                    row[DataSetReportColumns.Status.ToString()] = encryptedGraphText_;
                }
            }
            return graphReportTable;
        }

        /// <summary>
        /// Adds a decimal Percent column if missing and fills it with each Count times 100 over the
        /// total, rounded to two places; counts 2 and 1 give 66.67 and 33.33. An empty table gets
        /// no column.
        /// </summary>
        protected static void CalculatePercentColumn_(ref DataTable currTable)
        {
            if (currTable.Rows.Count == 0)
            {
                return;
            }

            // Add a percentage column.
            if (!currTable.Columns.Contains(DataSetReportColumns.Percent.ToString()))
            {
                DataColumn currColumn = new DataColumn(DataSetReportColumns.Percent.ToString(), typeof(decimal));
                currTable.Columns.Add(currColumn);
            }

            // Collect the total number of events.
            double totalEvents = 0;
            foreach (DataRow row in currTable.Rows)
            {
                totalEvents += Convert.ToDouble(row[DataSetReportColumns.Count.ToString()]);
            }

            // With a zero total, no percentage is written and the first row is removed, so no
            // division by zero takes place.
            if (totalEvents == 0)
            {
                currTable.Rows.RemoveAt(0);
                return;
            }

            // Fill the percentage column.
            foreach (DataRow row in currTable.Rows)
            {
                row[DataSetReportColumns.Percent.ToString()] =
                    Math.Round(Convert.ToDouble(row[DataSetReportColumns.Count.ToString()]) * 100 / totalEvents, 2);
            }
        }

        #endregion

        #endregion
    }

    #endregion
}
