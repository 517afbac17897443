using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Resources;
using System.Data;
using System.IO;
using System.Text;

using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Resources;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;

using Caltavex.Common.Reporting;
using Caltavex.Common.Queries;
using QueryDataSource = Caltavex.Common.Queries.DataSource;

using Caltavex.Common.Policy;
using Caltavex.Common.Events;
using Caltavex.Common.Device;
using Caltavex.Backend.Server.Domain;


namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Builds the device inventory report: a per type summary table and, optionally, a per device
    /// table with copy and view logs links, plus a controls frame holding the sidebar.
    /// </summary>
    public class DeviceInventoryReportGenerator : AbstractReportGenerator
    {
        //The XML that builds the sidebar (predicates dropdowns).
        private const string sidebarXmlFragment_ = "<sideBarBuilder id=\"storagesb\">" +
                                                    "<!--Avoid spaces in hide-->" +

                                                  "  <section id=\"StorageDevices\" titleKey=\"DeviceInventoryReportSpecificsTitle\" type=\"\">" +
                                                      "      <subsection id=\"StorageDevicesPred\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\"          " +
                                                         "control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.BuiltinStorageDeviceGroups\" enumAssembly=\"Common\" hide=\"Internal,CdDvdBurning\" column=\"BuiltinGroup\" logScope=\"Storage\" scopeColumn =\"EventScope\" scopeEnumType = \"Caltavex.Common.Events.Event+Scopes\" scopeEnumAssembly =\"Common\" default=\"{0}\"/>" +
                                                  "  </section>" +
                                                "</sideBarBuilder>";

        // Database table names
        private const string DeviceEventsTableName = "deviceeventsview";
        private const string ExpectedDeviceTypeInventoryTableName = "DeviceTypeInventory";
        private const string ExpectedDevicesSubTableName = "DevicesSubTable";
        private const string ExpectedDataSetName = "DeviceInventoryReportDS";

        // Control Ids - must be unique in the entire report.

        private abstract class SpecificControlsIds
        {
            protected SpecificControlsIds() { }

            /// <summary>
            /// The prefix marks this as a report specific control; the same name is read back from
            /// the specific filter node.
            /// </summary>
            public static readonly string CheckBoxShowSpecificsName = Caltavex.Common.Reporting.ProtectorReport.SpecificControlPrefix + "CbShowSpecificDevices";
        }

        /// <summary>
        /// Column names of the summary table; DeviceType is also used as the readable column in the
        /// sub table.
        /// </summary>
        private enum DeviceTableReportColumns
        {
            DeviceType,
            NumOfDevices,
            UsedBy,
            UsedOn
        }
        private enum DeviceSubTableReportColumns
        {
            DeviceType,
            Info,
            Type,
            Vendor,
            Model,
            DistinctID,
            NumOfUsages,
            NumOfUsers,
            NumOfMachines,
            ViewLogs,
            RowNum,
            BuiltinGroup
        }
        private enum logsQueryColumn
        {
            LogQuery,
            IdLink
        }
        private bool isShowSpecificDeviceTable_;
        private bool isSpecificDeviceTableHasRows_;

        private PredicateSideBarBuilder sidebarBuilder_;
        private DataTable detailedTable_;
        private ArrayList xmlList_;
        /// <summary>
        /// Column 0 holds the logs query XML and column 1 the link id, indexed by logsQueryColumn;
        /// there is one row per detailedTable_ row.
        /// </summary>
        private string[,] logsQueryList_;
        /// <summary>
        /// Maps metadata id strings ("1", "2", ...) to filter XML; it is planted into the report
        /// head.
        /// </summary>
        private IDictionary metaDataIds_;


        #region Strings

        private abstract class Strings
        {
            // Captions and column names strings
            public const string DeviceInventoryReport_Name = "DeviceInventoryReport_Name";
            public const string DeviceInventoryReport_DefaultDescription = "DeviceInventoryReport_DefaultDescription";
            public const string DeviceInventoryReport_DeviceTypeCaption = "DeviceInventoryReport_DeviceTypeCaption";
            public const string DeviceInventoryReport_DeviceNumberCaption = "DeviceInventoryReport_DeviceNumberCaption";
            public const string DeviceInventoryReport_UsedByCaption = "DeviceInventoryReport_UsedByCaption";
            public const string DeviceInventoryReport_UsedOnCaption = "DeviceInventoryReport_UsedOnCaption";
            public const string DeviceInventoryReport_ShowSpecificsLabel = "DeviceInventoryReport_ShowSpecificsLabel";
            public const string DeviceInventoryReport_SpecificFrameTitle = "DeviceInventoryReport_SpecificFrameTitle"; 

            public const string DeviceInventorySubReport_Total = "DeviceInventorySubReport_Total";
            public const string DeviceInventorySubReport_DescriptionCaption = "DeviceInventorySubReport_DescriptionCaption";
            public const string DeviceInventorySubReport_InfoCaption = "DeviceInventorySubReport_InfoCaption";
            public const string DeviceInventorySubReport_TypeCaption = "DeviceInventorySubReport_TypeCaption";
            public const string DeviceInventorySubReport_VendorCaption = "DeviceInventorySubReport_VendorCaption";
            public const string DeviceInventorySubReport_ModelCaption = "DeviceInventorySubReport_ModelCaption";
            public const string DeviceInventorySubReport_DistinctIdCaption = "DeviceInventorySubReport_DistinctIdCaption";
            public const string DeviceInventorySubReport_UsagesCaption = "DeviceInventorySubReport_UsagesCaption";
            public const string DeviceInventorySubReport_UsedByCaption = "DeviceInventorySubReport_UsedByCaption";
            public const string DeviceInventorySubReport_UsedOnCaption = "DeviceInventorySubReport_UsedOnCaption";
            public const string DeviceInventorySubReport_ViewLogsCaption = "DeviceInventorySubReport_ViewLogsCaption";
            public const string DeviceInventorySubReport_ViewLogs = "DeviceInventorySubReport_ViewLogs";

            // Additional functionality strings
            public const string DeviceInventorySubReport_CopyButton = "DeviceInventorySubReport_CopyButton";
            public const string DeviceInventorySubReport_TableWidth = "DeviceInventorySubReport_TableWidth";
        }

        #endregion

        #region sidebarBuilding
        
        private abstract class SpecificFrame
        {
            public const string TitlePlaceHolder = "#TITLE#";
            public const string CbShowSpecificsDeviceId = "#CB_ID#";
            public const string CbShowSpecificsDeviceCheckedHolder = "#CB_CHECKED#";
            public const string CbShowSpecificsDeviceImgHolder = "#CB_IMG#";
            public const string CbShowSpecificsDeviceText = "#CB_TEXT#";

            public const string SidebarPlaceHolder = "#SIDE_BAR_SEGMENT#";

            protected SpecificFrame() { }
            /// <summary>
            /// The placeholders are replaced in GenerateHtmlReport; the checkbox image name is
            /// built from the tri state value.
            /// </summary>
            public static readonly string SpecificFrameBody = "<body " +
                            "onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
                            "<font face='Verdana' size='2px'>" +
                                          "<table nowrap border = \"0\" cellpadding = \"0\" cellspacing = \"0\" width = \"100%\">" +
                                              "  <tr bgcolor='GrayText'>" +
                                                  "      <td colspan='2' nowrap align=\"left\" height='20px'><p><font COLOR='White'><b>" + SpecificFrame.TitlePlaceHolder + "&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p></td>" +
                                              "  </tr>" +
                                              "  <tr><td colspan='2' height='2px' style='font-size:1px'>&nbsp;</td></tr>" +
                                              "  <tr>" +
                                                  "      <td nowrap align =\"left\" style='height:16px;padding-left:11px;width:16px;'><img onclick=\"HandleTriStateClick('" + SpecificFrame.CbShowSpecificsDeviceId + "');\" id = '" + SpecificFrame.CbShowSpecificsDeviceId + "' checkState='" + SpecificFrame.CbShowSpecificsDeviceCheckedHolder + "' src='..\\..\\TriState-" + SpecificFrame.CbShowSpecificsDeviceImgHolder + ".gif'></td>" +
                                                  "<td width='100%' style='padding-left:9px;'>&#32; " + SpecificFrame.CbShowSpecificsDeviceText + "<br/></td>" +
                                              "  </tr>" +
                                              "  <tr><td colspan='2' height='2px' style='font-size:1px'>&nbsp;</td></tr>" +
                                          "</table>" +
                            "</font>" +
                            SpecificFrame.SidebarPlaceHolder +
                        "</body>";
        }

        /* Javascript that extracts to the clipboard all displayed devices with their respective storage IDs, grouped by vendor:model.
         * The expected pattern is:		Test[Test.length] = "Vendor:Model\r\nPort\tSerialID\r\n [ LoopHere ] Port\tSerial\r\n";
         * The loop is substituted with:        hidden = window.document.getElementById(inputs[i].value);
		                                        Test[Test.length] = hidden.value + '\r\n';
		                                
		 * Total script:
		 
		    <script language="javascript">
		        function ClipBoard()
		        {
                    var Test = new Array();
                    var inputs = window.document.getElementsByTagName('input');
                    Test[Test.length] = "Vendor:Model\r\nPort\tSerial\r\n";
                    for(var i=0; i < inputs.length; i++){
                        if(inputs[i].type.toLowerCase() == 'checkbox'){
                            if(inputs[i].checked){
                                var hidden = window.document.getElementById(inputs[i].value);
                                Test[Test.length] = hidden.value + '\r\n';
                            }
                        }
                    }
                    window.clipboardData.setData("Text",Test.join(''));
                }
            </script>
        */
        private abstract class CopyDeviceScript
        {
            public const string InitialTextPlaceHolder = "#PREFIX#";
            public const string AddedTextPlaceHolder = "#APPEND#";
            public const string FinalTextPlaceHolder = "#SUFFIX#";
            public const string CopyButtonTextPlaceHolder = "BUTTON_TEST";

            protected CopyDeviceScript() { }
            /// <summary>
            /// Each checked checkbox's value names a hidden input whose value is appended; the
            /// placeholders are replaced elsewhere, since this class only defines them.
            /// </summary>
            public static readonly string CopyChecked = "<script language=\"javascript\">" +
		                                                    "function ClipBoard(){" +
                                                                "var Test = new Array();" +
                                                                "Test[Test.length] = \"" + InitialTextPlaceHolder + "\";" +
                                                                "var inputs = window.document.getElementsByTagName('input');" +
                                                                "for(var i=0; i < inputs.length; i++){" +
                                                                    "if(inputs[i].type.toLowerCase() == 'checkbox'){" +
                                                                        "if(inputs[i].checked){" +
                                                                            "var hidden = window.document.getElementById(inputs[i].value);" +
                                                                            "Test[Test.length] = " + AddedTextPlaceHolder + ";" +
                                                                        "}" +
                                                                    "}" +
                                                                "}" +
                                                                "Test[Test.length] = " + FinalTextPlaceHolder + ";" +
                                                                "window.clipboardData.setData(\"Text\", Test.join(''));" +
                                                            "}" +
                                                        "</script>";

            // Each script is a buffer for the specific text
            public static readonly string CopyButton = "<table>" +
                                                        "      <tr>" +
                                                            "         <td style=\"height:18px;\"></td>" +
                                                        "     </tr>" +
                                                        "     <tr valign=\"top\">" +
                                                            "         <td><button style=\"font-family:verdana; font-size:10pt;\" onclick=\"ClipBoard()\">" + CopyButtonTextPlaceHolder + "</button></td>" +
							                            "\t     </tr>" +
                                                    " </table>";
        }

        #endregion
        // Main report function, gets report XML and generates the html report.
        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
            try
            {
                // Main frame
                StringBuilder outerFrame = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
                // The controls frame and report frame split the page by percent, so the report
                // gets what remains of 100.
                int reportWidth = 100 - controlsFrameWidth_;
                outerFrame.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
                outerFrame.Replace("#REPORT_SIZE#", reportWidth.ToString());
                outerFrame.Replace("#BORDER_SIZE#", "5");
                File.WriteAllText(filePath, outerFrame.ToString(), Encoding.UTF8);

                // Reports frame
                string frameReportHtmlPath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

                GenerateReportDocument(filter, true, dbMng);
                // The handler is attached only around GenerateHtml and detached afterwards so it
                // does not stay on reportLayout_.
                reportLayout_.HtmlLayoutItemCreated += new LayoutHtmlEventHandler(htmlLayoutItemCreated_);
                // The device lists must be built before GenerateHtml, because the layout callback
                // reads xmlList_ and logsQueryList_ while it writes the HTML.
                if (isSpecificDeviceTableHasRows_)
                {
                    GenerateDeviceLists_();
                }
                reportLayout_.GenerateHtml(frameReportHtmlPath);
                if (isSpecificDeviceTableHasRows_)
                {
                    // Runs after the frame HTML exists, because it edits that file's head with
                    // metaDataIds_, which GenerateDeviceLists_ filled.
                    plantAbilities_(frameReportHtmlPath, filter);
                }
                reportLayout_.HtmlLayoutItemCreated -= new LayoutHtmlEventHandler(htmlLayoutItemCreated_);

                ReportingUtils.AlignHtmlToCenter(frameReportHtmlPath);

                // Controls frame
                string controlFrameHtmlPath = Path.Combine(System.IO.Path.GetDirectoryName(filePath), ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

                // Add controls data to their respective frame
                StringBuilder specificFrame = new StringBuilder(SpecificFrame.SpecificFrameBody);
                specificFrame.Replace(SpecificFrame.TitlePlaceHolder, LocalizationUtils.GetString(resourceManager_, Strings.DeviceInventoryReport_SpecificFrameTitle));
                specificFrame.Replace(SpecificFrame.CbShowSpecificsDeviceText, LocalizationUtils.GetString(resourceManager_, Strings.DeviceInventoryReport_ShowSpecificsLabel));
                specificFrame.Replace(SpecificFrame.CbShowSpecificsDeviceId, SpecificControlsIds.CheckBoxShowSpecificsName);
                specificFrame.Replace(SpecificFrame.CbShowSpecificsDeviceCheckedHolder, isShowSpecificDeviceTable_ ? "1" : "0");
                specificFrame.Replace(SpecificFrame.CbShowSpecificsDeviceImgHolder, isShowSpecificDeviceTable_ ? PredicateSideBarBuilder.eTriStateStates.Checked.ToString() : PredicateSideBarBuilder.eTriStateStates.Unchecked.ToString());

                // Replace the sidebar builder content.
                specificFrame.Replace(SpecificFrame.SidebarPlaceHolder, sidebarBuilder_.ToHtml("GrayText", "<font COLOR='White'><b>{0}</b></font>"));

                StringBuilder controlHtml = new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);
                controlHtml.Replace("#BODY#", specificFrame.ToString());

                File.WriteAllText(controlFrameHtmlPath, controlHtml.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GenerateHtmlReport failed");
                // Every failure is logged and rethrown as SOperationAbortedException with the
                // report execution error.
                throw SOperationAbortedException.FromException(ex, Caltavex.Utils.Exceptions.Errors.ErrorExecutingReport);
            }
        }

        // Starts to generate the XML that will decide the report structure (the report document itself is created in the ReportDocumentGenerator class)
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                //Get the given report XML and its children
                XmlDocument reportXml = XmlUtils.LoadXml(filter, true);

                XmlElement rootElement = reportXml.DocumentElement;
                XmlElement commonNode = (XmlElement)XmlUtils.GetNode(rootElement, "common", true);
                XmlElement specificNode = (XmlElement)XmlUtils.GetNode(rootElement, "specific", true);

                // Predicates are enabled by default only when the specific node is empty, meaning
                // no saved selection; the value fills the {0} default in the sidebar fragment.
                bool enablePredicates = !specificNode.HasChildNodes;
                string fragment = string.Format(sidebarXmlFragment_, enablePredicates.ToString());
                
                // create sidebar builder
                XmlDocument sidebarDoc = XmlUtils.LoadXml(fragment, true);
                sidebarBuilder_ = new PredicateSideBarBuilder(sidebarDoc, dbMng.QueryBuilder, specificNode, tracer_, resourceManager_);

                //Get filters
                XmlNode containersFilter = commonNode.SelectSingleNode("containers");
                XmlNode timeFilter = commonNode.SelectSingleNode("timeFrame");

                // Create specifics filters
                XmlNode cbShowSpecificsDevicesFilter = specificNode.SelectSingleNode(SpecificControlsIds.CheckBoxShowSpecificsName);
                // The checkbox counts as checked unless its text is "false" in any case; if the
                // node is absent, the specific table is off.
                isShowSpecificDeviceTable_ = (cbShowSpecificsDevicesFilter != null) && (cbShowSpecificsDevicesFilter.InnerText.ToLower() != "false");
                                
                //Generate localized captions list to pass to the report
                IDictionary captionsList = GenerateCaptionsList_(containersFilter.InnerText, timeFilter, dbMng);
                reportLayout_.SetLocalizedCaptions(captionsList);

                //Generate the data table that will be displayed at the middle row of the report
                DataSet reportDataSet = getReportDataSet_(containersFilter, timeFilter, dbMng);
                reportLayout_.SetReportDatasource(reportDataSet);

                // False means no data set: nothing checked, or no rows in the main table.
                return (null != reportDataSet);
            }
            catch (SOperationAbortedException)
            {
                // Rethrown as is, so an already wrapped error is not wrapped and logged twice.
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(ex, Caltavex.Utils.Exceptions.Errors.ErrorExecutingReport);
            }
        }

        // This report has no dependencies.
        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            return null;
        }

        // Main function that returns all captions (headers and titles) needed by the report
        // No need to add other cultures, the Frame will handle it.
        //
        // Needed by the report and captions:
        // reportName
        // reportDescription
        // timeTitle
        // containersTitle
        // noResults
        // DeviceType
        // DeviceNumber
        // UsedBy
        // UsedOn
        // (The following applies to sub report only)
        // Total
        // Info
        // Type
        // Vendor
        // Model
        // DistinctID
        // Usages
        // UsedBy
        // UsedOn
        // ViewLogs
        // TableWidth

        private IDictionary GenerateCaptionsList_(string containersXmlFragment, XmlNode timeFrameNode, DBManager dbMng)
        {
            bool isHistoricalTimeFrame = (((ProtectorReport.TimeFrameTypes)ReportingUtils.GetTimeFrameType(timeFrameNode))!=ProtectorReport.TimeFrameTypes.Current);
            string reportName = ReportingUtils.GetStandardTitleString(resourceManager_, Strings.DeviceInventoryReport_Name, isHistoricalTimeFrame);
            string containersStr = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, containersXmlFragment, dbMng);
            string timeEntry = ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode, resourceManager_, cultureInfo_);
            string noResultsStr = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            // A description that is already set is kept; the localized default is used only when
            // it is null.
            if (description_ == null) description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventoryReport_DefaultDescription);

            // Generate the captions list
            IDictionary captionsList = new Hashtable();
            captionsList.Add(ReportCaptionKeys.ReportName, reportName);
            captionsList.Add(ReportCaptionKeys.Containers, containersStr);
            captionsList.Add(ReportCaptionKeys.Time, timeEntry);
            captionsList.Add(ReportCaptionKeys.Description, description_);
            captionsList.Add(ReportCaptionKeys.NoResults, noResultsStr);
            //Main table strings
            captionsList.Add(ReportCaptionKeys.DeviceType, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventoryReport_DeviceTypeCaption));
            captionsList.Add(ReportCaptionKeys.DeviceNumber, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventoryReport_DeviceNumberCaption));
            captionsList.Add(ReportCaptionKeys.UsedBy, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventoryReport_UsedByCaption));
            captionsList.Add(ReportCaptionKeys.UsedOn, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventoryReport_UsedOnCaption));
            //Sub table strings
            captionsList.Add(ReportCaptionKeys.Total, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_Total));
            captionsList.Add(ReportCaptionKeys.Info, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_InfoCaption));
            captionsList.Add(ReportCaptionKeys.Type, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_TypeCaption));
            captionsList.Add(ReportCaptionKeys.Vendor, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_VendorCaption));
            captionsList.Add(ReportCaptionKeys.Model, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_ModelCaption));
            captionsList.Add(ReportCaptionKeys.DistinctID, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_DistinctIdCaption));
            captionsList.Add(ReportCaptionKeys.Usages, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_UsagesCaption));
            captionsList.Add(ReportCaptionKeys.SubUsedBy, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_UsedByCaption));
            captionsList.Add(ReportCaptionKeys.SubUsedOn, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_UsedOnCaption));
            captionsList.Add(ReportCaptionKeys.ViewLogs, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_ViewLogsCaption));
            //Additional functionality strings
            captionsList.Add(ReportCaptionKeys.CopyButton, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_CopyButton));

            return captionsList;
        }

        private DataSet getReportDataSet_(XmlNode containersFilter, XmlNode timeFilter, DBManager dbMng)
        {
            try
            {
                DataSet reportDataSet = new DataSet(ExpectedDataSetName);

                // predicates
                IQueryBuilder builder = dbMng.QueryBuilder;
                IPredicate wherePredicate = createWherePredicate_(containersFilter, timeFilter,builder);

                // Check if any predicates had been selected
                if (null == wherePredicate) return null;

                // The extra predicate bounds the query by the highest event id in
                // deviceeventsview, as supplied by ReportingUtils.
                wherePredicate = builder.BinaryPred(BinOperators.And, wherePredicate, ReportingUtils.GetMaxEventIdPredicate(DeviceEventsTableName, ClientEventsProperties.Id.ToString(), dbMng, tracer_));

                // first read main table
                DataTable mainTable = selectMainTable_(wherePredicate, dbMng);
                // An empty main table returns null, so GenerateReportDocument returns false and
                // the specific table flag stays false.
                if (mainTable.Rows.Count == 0)
                {
                    return null;    // no data available
                }

                // add main table
                reportDataSet.Tables.Add(mainTable);

                if (isShowSpecificDeviceTable_)
                {
                    // then read sub table
                    DataTable devicesSubTable = selectSubTable_(wherePredicate, dbMng);
                    reportDataSet.Tables.Add(devicesSubTable);

                    // If raw data doesn't return any records, do not show specific table.
                    if (devicesSubTable.Rows.Count > 0) isSpecificDeviceTableHasRows_ = true;
                }
                return reportDataSet;
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "_selectDevicesInventory failed");
                throw SOperationAbortedException.FromException(ex, Caltavex.Utils.Exceptions.Errors.ErrorExecutingReport);
            }
        }

        // Creates the main part of the selectstatement.
        private DataTable selectMainTable_(IPredicate innerWhere, DBManager dbMng)
        {
            IQueryBuilder builder = dbMng.QueryBuilder;
            IList columns;
            IList innerFromClause;
            ISelect innerSelect, outerSelect;
            IList fromClause = new IFromClause[] { builder.FromClause(DeviceEventsTableName) };

            //Outer select statement parts - counting for each device type the amount of inner rows
            IList outerColumns = new IExpression[] { builder.ColumnName("a." + ClientEventsProperties.BuiltinGroup.ToString()), builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")), "Cnt") };
            IList groupByClause = new IColumnName[] { builder.ColumnName("a." + ClientEventsProperties.BuiltinGroup.ToString()) };
            IList orderByClause = new IOrderBy[] { builder.OrderBy(builder.ColumnName("a." + ClientEventsProperties.BuiltinGroup.ToString()), SortTypes.Ascending) };

            // For each device type the amount of distinct devices.
            columns = new IExpression[] { builder.FuncDistinct(builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString())), builder.ColumnName(ClientEventsProperties.Vendor.ToString()), builder.ColumnName(ClientEventsProperties.Model.ToString()), builder.ColumnName(ClientEventsProperties.DistinctID.ToString()), builder.ColumnName(ClientEventsProperties.Info.ToString()), builder.ColumnName(ClientEventsProperties.ProcessingDevicePort.ToString()), builder.ColumnName(ClientEventsProperties.Port.ToString()) };
            innerSelect = builder.Select(columns, fromClause, innerWhere);
            innerFromClause = new IFromClause[] { builder.FromClause(innerSelect, "a") };
            outerSelect = builder.Select(outerColumns, innerFromClause, null, orderByClause, groupByClause);
            DataTable devicesCntTable = ReportingUtils.SafeRunDbSelect(dbMng, outerSelect, tracer_);

            // And for each device type the amount of users.
            columns = new IExpression[] { builder.FuncDistinct(builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString())), builder.ColumnName(ClientEventsProperties.User.ToString()) };
            innerSelect = builder.Select(columns, fromClause, innerWhere);
            innerFromClause = new IFromClause[] { builder.FromClause(innerSelect, "a") };
            outerSelect = builder.Select(outerColumns, innerFromClause, null, orderByClause, groupByClause);
            DataTable usersCntTable = ReportingUtils.SafeRunDbSelect(dbMng, outerSelect, tracer_);

            // And for each device type the amount of machines.
            columns = new IExpression[] { builder.FuncDistinct(builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString())), builder.ColumnName(ClientEventsProperties.Machine.ToString()) };
            innerSelect = builder.Select(columns, fromClause, innerWhere);
            innerFromClause = new IFromClause[] { builder.FromClause(innerSelect, "a") };
            outerSelect = builder.Select(outerColumns, innerFromClause, null, orderByClause, groupByClause);
            DataTable machinesCntTable = ReportingUtils.SafeRunDbSelect(dbMng, outerSelect, tracer_);

            // We have three result sets now - device type by count, by users, by machines. Merge them all
            // not generic function, not useable outside report (hardcoded names)
            DataTable mergedTable = mergeTables_(devicesCntTable, usersCntTable, machinesCntTable);

            // The three source tables are no longer needed once merged; mergedTable is a separate
            // copy.
            devicesCntTable.Dispose();
            usersCntTable.Dispose();
            machinesCntTable.Dispose();

            mergedTable.TableName = ExpectedDeviceTypeInventoryTableName;

            fixDevicesTypeNames_(ref mergedTable, ClientEventsProperties.BuiltinGroup.ToString());
            
            return mergedTable;
        }
        
        // Creates the sub part of the selectstatement.
        // The sub part columns:                                        Should be :
        //                                                              Device Type - got by human readable function from BuiltInGroup
        //                                                              BuiltInGroup(hended) - current type
        //                                                              Description - no need - info = description
        //                                                              Info - port table
        //                                                              Type - got by human readable function from vendorID & modelID
        //                                                              Vendor - port table
        //                                                              Model - port table
        //                                                              DistinctID - port table
        //                                                              NumOfUsers (GROUP_BY)
        //                                                              NumOfMachines (GROUP_BY)
        //                                                              NumOfUsages (Counter)
        //                                                              ViewLogs - constant
        private DataTable selectSubTable_(IPredicate where, DBManager dbMng)
        {
            string caption = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DeviceInventorySubReport_ViewLogs);
            IQueryBuilder builder = dbMng.QueryBuilder;

            //Set columns
            IList columnList = new IExpression[] { builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString(), DeviceSubTableReportColumns.BuiltinGroup.ToString()),
                                                   builder.ColumnName(ClientEventsProperties.Info.ToString(), DeviceSubTableReportColumns.Info.ToString()),
                                                   builder.ColumnName(ClientEventsProperties.Vendor.ToString(), DeviceSubTableReportColumns.Vendor.ToString()),
                                                   builder.ColumnName(ClientEventsProperties.Model.ToString(), DeviceSubTableReportColumns.Model.ToString()),
                                                   builder.ColumnName(ClientEventsProperties.DistinctID.ToString(), DeviceSubTableReportColumns.DistinctID.ToString()),
                                                   builder.ColumnName(ClientEventsProperties.ProcessingDevicePort.ToString()),
                                                   builder.ColumnName(ClientEventsProperties.Port.ToString()),
                                                   builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(builder.ColumnName(ClientEventsProperties.User.ToString()))),DeviceSubTableReportColumns.NumOfUsers.ToString()),
                                                   builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(builder.ColumnName(ClientEventsProperties.Machine.ToString()))),DeviceSubTableReportColumns.NumOfMachines.ToString()), 
                                                   builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")), DeviceSubTableReportColumns.NumOfUsages.ToString()),
                                                   builder.ColumnExpression(builder.Value(caption), DeviceSubTableReportColumns.ViewLogs.ToString()) };

            //Set from
            IList fromClause = new IFromClause[] { builder.FromClause(DeviceEventsTableName) };

            //Set group by
            IList groupByClause = new IColumnName[] { builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString()), builder.ColumnName(ClientEventsProperties.Vendor.ToString()), builder.ColumnName(ClientEventsProperties.Model.ToString()), builder.ColumnName(ClientEventsProperties.DistinctID.ToString()), builder.ColumnName(ClientEventsProperties.Info.ToString()), builder.ColumnName(ClientEventsProperties.ProcessingDevicePort.ToString()), builder.ColumnName(ClientEventsProperties.Port.ToString()) };

            //Set order by
            IList orderByClause = new IOrderBy[] { builder.OrderBy(builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString()), SortTypes.Ascending) };

            //Create whole statement
            ISelect ss = builder.Select(columnList, fromClause, where, orderByClause, groupByClause);

            //Get table
            DataTable devicesSubTable = ReportingUtils.SafeRunDbSelect(dbMng, ss, tracer_);

            // Correction for substable, fix the displayed Vendor:Model names and add row numbers
            correctionSubTable_(ref devicesSubTable);
            

            // Keep a full copy (with the Port columns) for the copy and view logs features.
            detailedTable_ = devicesSubTable.Copy();

            // We need to remove the processing device port column -  its not meant to be displayed.
            devicesSubTable.Columns.Remove(ClientEventsProperties.ProcessingDevicePort.ToString());
            
            // We need to remove the file port column -  its not meant to be displayed.
            devicesSubTable.Columns.Remove(ClientEventsProperties.Port.ToString());
            
            devicesSubTable.TableName = ExpectedDevicesSubTableName;

            // This adds a DeviceType text column from BuiltinGroup; Enum.Parse throws if a stored
            // value is not a BuiltinStorageDeviceGroups member.
            fixDevicesTypeNames_(ref devicesSubTable, ClientEventsProperties.BuiltinGroup.ToString());
            return devicesSubTable;
        }

        // Got 3 tables: each represents device group count info, and is confined by: Devices, Users and Machines.
        // All with the same first column - EventTypeName per user.
        // We unify these' info as: name of storage device type, devices, users and machines - per type.
        private DataTable mergeTables_(DataTable devicesCntTable, DataTable usersCntTable, DataTable machinesCntTable)
        {
            // Clones the base structure of devices, to save other structures calls
            DataTable mergedTable = devicesCntTable.Copy();
            
            // after clone, add another three columns
            mergedTable.Columns.Add(DeviceTableReportColumns.NumOfDevices.ToString(), System.Type.GetType("System.Int64"));
            mergedTable.Columns.Add(DeviceTableReportColumns.UsedBy.ToString(), System.Type.GetType("System.Int64"));
            mergedTable.Columns.Add(DeviceTableReportColumns.UsedOn.ToString(), System.Type.GetType("System.Int64"));
            
            string filterQuery;
            DataRow[] rows;

            // fill with values from other tables
            foreach (DataRow baseRow in mergedTable.Rows)
            {
                // The filter compares BuiltinGroup to the raw cell value with no quotes, so it
                // relies on the column holding a numeric group value; every device type present in
                // the devices table is looked up here in the users and machines tables.
                filterQuery = ClientEventsProperties.BuiltinGroup.ToString() + " = " + baseRow[ClientEventsProperties.BuiltinGroup.ToString()];
                rows = usersCntTable.Select(filterQuery);
                // If no users row matches the device type, rows[0] throws and the count falls back
                // to 0; the warning text mentions the Cnt column, but an empty match takes the
                // same path.
                try
                {
                    baseRow[DeviceTableReportColumns.UsedBy.ToString()] = rows[0]["Cnt"];
                }
                catch (Exception)
                {
                    baseRow[DeviceTableReportColumns.UsedBy.ToString()] = 0;
                    tracer_.Warning("Users DT doesn't have CNT column");
                }
                
                rows = machinesCntTable.Select(filterQuery);
                // Same fallback as the users lookup: a device type with no matching machines row
                // is shown as used on 0 machines.
                try
                {
                    baseRow[DeviceTableReportColumns.UsedOn.ToString()] = rows[0]["Cnt"];
                }
                catch (Exception)
                {
                    baseRow[DeviceTableReportColumns.UsedOn.ToString()] = 0;
                    tracer_.Warning("Machines DT doesn't have CNT column");
                }

                try
                {
                    // The devices count comes from the outer query's "Cnt" alias, copied into
                    // NumOfDevices before that column is dropped below.
                    baseRow[DeviceTableReportColumns.NumOfDevices.ToString()] = baseRow["Cnt"];
                }
                catch (Exception)
                {
                    baseRow[DeviceTableReportColumns.NumOfDevices.ToString()] = 0;
                    tracer_.Warning("Devices DT doesn't have CNT column");
                }            
            }

            try
            {
                // Cnt is removed only after every row has copied it into NumOfDevices, so this
                // must stay after the loop.
                mergedTable.Columns.Remove("Cnt");
            }
            catch (Exception)
            {
                tracer_.Warning("Devices DT doesn't have CNT column");
            }

            return mergedTable;
        }
        
        // Creates the query where predicate
        private IPredicate createWherePredicate_(XmlNode containersFilter, XmlNode timeFilter, IQueryBuilder builder)
        {
            List<IPredicate> allFilters = new List<IPredicate>();

            // Select the wished devices by their display name.
            IPredicate cbStatesPred = sidebarBuilder_.GetPredicate(BinOperators.Or);
            // A null predicate means no device type is checked.
            if( null == cbStatesPred) return null;
                
            allFilters.Add(cbStatesPred);

            // add time frame predicate
            allFilters.Add(ReportingUtils.GetTimeFramePredicate(builder, ClientEventsProperties.Time.ToString(), (XmlElement)timeFilter));
            
            // Add this report specific filters - relevant event ids only.
            IList idList = new ArrayList();
            // Only these four storage event ids are counted; the logs link metadata uses the same
            // four ids.
            idList.Add(builder.Value((long)Event.Ids.InsertStorage));
            idList.Add(builder.Value((long)Event.Ids.QueryRights));
            idList.Add(builder.Value((long)Event.Ids.GroupChangedToRo));
            idList.Add(builder.Value((long)Event.Ids.GroupChangedToRw));
            allFilters.Add(builder.BinaryPred(BinOperators.In, builder.ColumnName(ClientEventsProperties.EventId.ToString()), builder.Set(idList)));

            // Takes care of the 'All' case - in a containers filter, no list of values
            // xml value: <groups operator="or">All,</groups>
            if (containersFilter.InnerText != string.Empty)
            {
                IList Containerlist = TextUtils.SplitByDelimiter(containersFilter.InnerText, ",");

                List<IPredicate> allContainersFilters = new List<IPredicate>();
                allContainersFilters.Add(PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.User.ToString(), DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, Containerlist)));
                allContainersFilters.Add(PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.Machine.ToString(), DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, Containerlist)));
                // A row matches the containers when either its user or its machine is in the
                // selected containers.
                allFilters.Add(PredicateUtils.CombinePredicates(builder, allContainersFilters, BinOperators.Or));
            }

            IPredicate andPredicate = PredicateUtils.CombinePredicates(builder, allFilters, BinOperators.And);

            return andPredicate;
        }

        // the BuildInGroup column has storage device group name that is registered on the DB.
        // In order to show a human readable form we create a new column in the dataset.
        private void fixDevicesTypeNames_(ref DataTable currTable, string colName)
        {                        
            currTable.Columns.Add(DeviceTableReportColumns.DeviceType.ToString(),System.Type.GetType("System.String"));

            BuiltinStorageDeviceGroups currDevice;

            foreach (DataRow temp in currTable.Rows)
            {
                currDevice = (BuiltinStorageDeviceGroups)Enum.Parse(typeof(BuiltinStorageDeviceGroups) , temp[colName].ToString());
                // The resource key is the report text prefix, then "Storage_", then the enum name.
                temp[DeviceTableReportColumns.DeviceType.ToString()] = LocalizationUtils.GetString(resourceManager_, cultureInfo_, ProtectorReport.ReportTextPrefix + Event.Scopes.Storage.ToString() + '_' + currDevice.ToString());
            }
        }

        // We got both the user number and the machine number, both counters. We'll drop the machine number, displaying only the users -> and have the DrillDown log.
        // Also add a sequential row number.
        private void correctionSubTable_(ref DataTable currTable)
        {
            currTable.Columns.Add(DeviceSubTableReportColumns.RowNum.ToString(),System.Type.GetType("System.String"));
            
            for (int i = 0; i < currTable.Rows.Count; i++)
            {
                // Row numbers start at 1 and follow the query's BuiltinGroup order; the copy and
                // logs callbacks use them to find list positions.
                currTable.Rows[i][DeviceSubTableReportColumns.RowNum.ToString()] = (i + 1).ToString();
            }
        }

        // Create three kind of structure of data- all that will be needed to create copy and view logs
        // functionality.
        // 1) Creates a list of script XMLs  - for each script that needs to be copied.
        // 2) Creates the XML building blocks for the expected query.
        //      Got two parts - common, device spesific.
        // 3) Builds the ready to run query, to be used by the link.
        private void GenerateDeviceLists_()
        {
            // First structure, it stores the copy script (per device)
            xmlList_ = new ArrayList(detailedTable_.Rows.Count);
            // Second structure, stores the logs query and the link id (per device)
            logsQueryList_ = new string[detailedTable_.Rows.Count, 2];
            // The metadata Ids.
            IDictionary metaDataIdsFlat = createMetaDataQueryLinkList_();

            string paritalXmlBuffer, partialQueryBuffer, partialLinkIdBuffer;

            //For each device detail row
            for (int i = 0; i < detailedTable_.Rows.Count; i++)
            {
                // Copy - for the specific button
                paritalXmlBuffer = createCopyDeviceXml_(detailedTable_.Rows[i]);
                xmlList_.Add(paritalXmlBuffer);

                // Query for the specific link
                partialQueryBuffer = createLogQueryDevice_(detailedTable_.Rows[i]);
                logsQueryList_[i, (int)logsQueryColumn.LogQuery] = partialQueryBuffer;

                // Fetch the linkId
                partialLinkIdBuffer = createDeviceQueryLinkId_(detailedTable_.Rows[i], metaDataIdsFlat);
                logsQueryList_[i, (int)logsQueryColumn.IdLink] = partialLinkIdBuffer;
            }
        }

        // This method creates a collection between the real value and its metaDataValue(representing) id

        // 1) value | id (flat collection) for metadata used at the hypelink
	        // ,the key is: either device type type or general find
	        // the value is the id (which is same in common and eventid
	        // the hash has no use here.
	        //         Value,Id
        private IDictionary createMetaDataQueryLinkList_()
        {
            metaDataIds_ = new Hashtable();
            IDictionary queryFilters = new Hashtable();
            // -2 is passed as the query id as it stands; createLogQueryDevice_ uses the same
            // value.
            Query dataQuery = Query.Create(QueryDataSource.Types.DB, -2);
            
            // Metadata ids start at 1 for the common storage filter, then go 2, 3, ... for each
            // BuiltinStorageDeviceGroups value in enum order.
            long i = 1; // One base to start, 0 is always for the comman
            IConfiguration dataFiltersConf;
            string xmlConf;

            // Temporary to add the common filters. One filter type.
            dataFiltersConf = new ReadWriteMemoryConfiguration();
            dataFiltersConf.AcquireModificationLock();
                dataFiltersConf["EventScope"] = ReportingUtils.InitilizeEnumerationFilter(dataQuery, "EventScope", new long[] { Convert.ToInt64(Event.Scopes.Storage) }, true);
                dataFiltersConf["EventId"] = ReportingUtils.InitilizeEnumerationFilter(dataQuery, "EventId", new long[] { Convert.ToInt64(Event.Ids.InsertStorage), Convert.ToInt64(Event.Ids.QueryRights),Convert.ToInt64(Event.Ids.GroupChangedToRo),Convert.ToInt64(Event.Ids.GroupChangedToRw) }, true);
            dataFiltersConf.ReleaseModificationLock();            

            // The flat map keys are Event.Scopes.Storage and each BuiltinStorageDeviceGroups
            // value, so createDeviceQueryLinkId_ looks them up by enum, not by string.
            queryFilters.Add(Event.Scopes.Storage, i);

            xmlConf = Caltavex.Utils.Xml.XmlUtils.ToString(ConfigurationUtils.ToXml(dataFiltersConf).DocumentElement, false);

            metaDataIds_.Add(i.ToString(), xmlConf);

            //Iterate the storage information.
            i++; 

            // One configuration is reused for all device types; each pass overwrites
            // "BuiltinGroup", so each serialized XML holds only the current device's filter.
            dataFiltersConf = new ReadWriteMemoryConfiguration();
            dataFiltersConf.AcquireModificationLock();
            
            Array deviceTypes = Enum.GetValues(typeof(BuiltinStorageDeviceGroups));

            foreach (BuiltinStorageDeviceGroups device in deviceTypes)
            {            
                // Take care of AND/OR/LIKE
                dataFiltersConf["BuiltinGroup"] = ReportingUtils.InitilizeEnumerationFilter(dataQuery, "BuiltinGroup", new long[] { Convert.ToInt64(device) }, false);
                
                // With three groups the map would be Storage -> 1, group one -> 2, group two -> 3,
                // group three -> 4, and metaDataIds_ holds the same ids as strings keyed to their
                // XML.
                queryFilters.Add(device, i);
                
                xmlConf = Caltavex.Utils.Xml.XmlUtils.ToString(ConfigurationUtils.ToXml(dataFiltersConf).DocumentElement, false);

                metaDataIds_.Add(i.ToString(), xmlConf);
                i++;  
            }
            dataFiltersConf.ReleaseModificationLock();
            
            return queryFilters;
        }

        // Each device row, its properties and the IDs.
        // The link id is built from the storage scope metadata id and the device type metadata id.
        private string createDeviceQueryLinkId_(DataRow deviceRow, System.Collections.IDictionary valueToMetaDataIds)
        {
            string linkString = string.Empty;
            linkString =    ProtectorReport.ClientLogsLinkDataSeperator + 
                            ProtectorReport.QueryBodyMetadataControlId + valueToMetaDataIds[Event.Scopes.Storage] +
                            ProtectorReport.ClientLogsLinkDataSeperator +
                            ProtectorReport.QueryBodyMetadataControlId + valueToMetaDataIds[(BuiltinStorageDeviceGroups)Convert.ToInt64(deviceRow[ClientEventsProperties.BuiltinGroup.ToString()])];
            return linkString;
        }

        // Each device row, its properties and the IDs.
        // Will have the same predicate "column" values, different predicate "predicate" | "value"
        private string createLogQueryDevice_(DataRow deviceRow)
        {
            IConfiguration dataFiltersConf = new ReadWriteMemoryConfiguration();
            dataFiltersConf.AcquireModificationLock();
            Query dataQuery = Query.Create(QueryDataSource.Types.DB, -2);
            
            string infoColVal = deviceRow[DeviceSubTableReportColumns.Info.ToString()].ToString();
            string vendorColVal = deviceRow[DeviceSubTableReportColumns.Vendor.ToString()].ToString();
            string modelColVal = deviceRow[DeviceSubTableReportColumns.Model.ToString()].ToString();
            string distinctColVal = deviceRow[DeviceSubTableReportColumns.DistinctID.ToString()].ToString();

            // When a vendor is known, the logs query filters by vendor and optionally model and
            // distinct id; the info text is used only when the vendor is empty.
            if (vendorColVal.Length > 0)
            {
                dataFiltersConf["DeviceVendor"] = ReportingUtils.InitilizeTextFilter(dataQuery, "DeviceVendor",vendorColVal);
                if (modelColVal.Length > 0)
                {
                    dataFiltersConf["DeviceModel"] = ReportingUtils.InitilizeTextFilter(dataQuery, "DeviceModel", modelColVal);
                }
                if (distinctColVal.Length > 0)
                {
                    dataFiltersConf["DeviceDistinctId"] = ReportingUtils.InitilizeTextFilter(dataQuery, "DeviceDistinctId", distinctColVal);
                }
            }
            else
            {
                if (infoColVal.Length > 0)
                {
                    dataFiltersConf["DeviceInfo"] = ReportingUtils.InitilizeTextFilter(dataQuery, "DeviceInfo", infoColVal);
                }
            }        

            dataFiltersConf.ReleaseModificationLock();

            // The row's vendor, model, distinct id and info decide which text filters appear, so
            // two rows with the same values give the same query.
            return Caltavex.Utils.Xml.XmlUtils.ToString(ConfigurationUtils.ToXml(dataFiltersConf).DocumentElement, true);
        }
        
        // Function filters the passed DataRow content so will will be able to generate the device XML required for the scripted copy button.
        // The mandatory attributes are: 
        // BuiltinGroup | Port (both DB like storage device types), 
        // "vendor", "model", "deviceId", "serialNumber", "deviceInfo", "description", "IsStorage"
        private string createCopyDeviceXml_(DataRow deviceRow)
        {
            // We'll use an Event to filter this data.
            Event devicePropFilter = new Event(Event.Ids.None, Event.Scopes.Storage);
            
            // Fill the event with the relevant device attributes
            devicePropFilter[Event.Attributes.BuiltinGroup] = deviceRow[ClientEventsProperties.BuiltinGroup.ToString()].ToString();
            // The port columns are read from detailedTable_, which keeps them; the displayed sub
            // table drops them.
            devicePropFilter[Event.Attributes.ProcessingDevicePort] = deviceRow[ClientEventsProperties.ProcessingDevicePort.ToString()].ToString();
            devicePropFilter[Event.Attributes.Port] = deviceRow[ClientEventsProperties.Port.ToString()].ToString();
            devicePropFilter[Event.Attributes.ProcessingDeviceVendor] = deviceRow[DeviceSubTableReportColumns.Vendor.ToString()].ToString();
            devicePropFilter[Event.Attributes.ProcessingDeviceModel] = deviceRow[DeviceSubTableReportColumns.Model.ToString()].ToString();
            devicePropFilter[Event.Attributes.ProcessingDeviceDistinctId] = deviceRow[DeviceSubTableReportColumns.DistinctID.ToString()].ToString();

            // Check if such device can be copied. if the row contains an empty values, the device is not nominated for copy.
            if (!EventUtils.CanCopyDevice(devicePropFilter))
            {
                return string.Empty;
            }

            // Generate the device XML:
            // Vendor and Model will be used as the HardwareId:
            // FormatHardwareId(RestrictedPort port, string vendor, string model)
            PortId.RestrictedPort currPort = PortId.RestrictedPort.UsbBridge;
            
            try
            {
                currPort = (PortId.RestrictedPort)Enum.Parse(typeof(PortId.RestrictedPort), devicePropFilter[Event.Attributes.ProcessingDevicePort]);
            }
            catch (Exception internalException)
            {
                tracer_.Warning(internalException, "Unable to parse device port due to an error.");
                return string.Empty;
            }

            // Format the HARDWARE ID : the string itself
            string processedHardwareId = PortId.FormatHardwareId(currPort, devicePropFilter[Event.Attributes.ProcessingDeviceVendor], devicePropFilter[Event.Attributes.ProcessingDeviceModel]);

            // Format the members
            CustomGroup.Member devMemberConversion = new CustomGroup.Member();
            devMemberConversion.SetAttribute("IsStorage", true.ToString());
            devMemberConversion.SetAttribute("port", currPort.ToString());
            devMemberConversion.SetAttribute("description", deviceRow[DeviceSubTableReportColumns.Info.ToString()].ToString());
            devMemberConversion.SetAttribute("deviceInfo", deviceRow[DeviceSubTableReportColumns.Info.ToString()].ToString());
            devMemberConversion.SetAttribute("vendor", devicePropFilter[Event.Attributes.ProcessingDeviceVendor]);
            devMemberConversion.SetAttribute("model", devicePropFilter[Event.Attributes.ProcessingDeviceModel]);
            devMemberConversion.SetAttribute("serialNumber", devicePropFilter[Event.Attributes.ProcessingDeviceDistinctId]);
            devMemberConversion.SetAttribute("deviceId", processedHardwareId);
            // deviceInstanceId is set only when a distinct id exists.
            if (devicePropFilter[Event.Attributes.ProcessingDeviceDistinctId].Length>0)
            {
                devMemberConversion.SetAttribute("deviceInstanceId", processedHardwareId);
            }
            return XmlUtils.ToString(devMemberConversion.ToXml(new XmlDocument()), true);
        }

        // Called by the as String report Layout - whenever a key is bumbed, respond with an html (string) asnwer
        // Each key has its context: uses the ID to parse the data, does the neccesery bit, and returns the data string.
        private string htmlLayoutItemCreated_(string content, long identifier, ref string hiddenControlID, ref string mainControlLink)
        {
            string exportedData = string.Empty;
            mainControlLink = string.Empty;
            hiddenControlID = string.Empty;
        
            // An empty cell produces no control; both ref outputs were already cleared above, so
            // the layout gets nothing to link.
            if (content == string.Empty)
            {
                return string.Empty;
            }

            switch (identifier)
            {
                // Will return copy script per string
                case ((long)ReportLayoutString.Keys.Copy):
                    {
                        // RowNum is one based (set in correctionSubTable_), while xmlList_ is zero
                        // based, so row "3" maps to index 2.
                        int rowIndex = Convert.ToInt32(content) - 1;
                        hiddenControlID = "SCopyCB" + content;
                        mainControlLink = hiddenControlID;
                        // An empty entry here means the device could not be copied
                        // (createCopyDeviceXml_ returned string.Empty).
                        exportedData = xmlList_[rowIndex].ToString();
                        break;
                    }
                // Will return the sql query from the ROW NUM (each column is passed separatly).
                case ((long)ReportLayoutString.Keys.QueryGenerator):
                    {
                        // The same one based RowNum to zero based index shift applies to
                        // logsQueryList_, whose rows follow detailedTable_ order.
                        int rowIndex = Convert.ToInt32(content) - 1;
                        hiddenControlID = "SIN$" + rowIndex.ToString();
                        // The link is the separator, the hidden control id, then the scope and
                        // device type metadata ids from createDeviceQueryLinkId_.
                        mainControlLink = ProtectorReport.ClientLogsLinkDataSeperator + hiddenControlID + logsQueryList_[rowIndex, (int)logsQueryColumn.IdLink];
                        exportedData = logsQueryList_[rowIndex, (int)logsQueryColumn.LogQuery];
                        break;
                    }
            }

            return exportedData;
                
        }

        // The data tables are created, the meta data is created, and the ids are in place.
        // Integrate the created meta data xml into the main html.
        private void plantAbilities_(string htmlPath, string filter)
        {
            ReportingUtils.PlantInReportHtmlHead(htmlPath, filter,metaDataIds_);
        }     

        // When done - also dispose local assets - for detailed table and advanced features.
        public override void Dispose()
        {
            // detailedTable_ is null when the specific table was never requested or the report
            // returned early.
            if (null != detailedTable_)
            {
                detailedTable_.Dispose();    
            }
                   
            base.Dispose();
        }

    }
}
