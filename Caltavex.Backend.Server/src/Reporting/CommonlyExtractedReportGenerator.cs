/*
 * Builds the Commonly Extracted report: one row per primary classification, with the count of
 * distinct users and of distinct incident IDs from the data events view, limited by the filter's
 * containers and time frame. GenerateReportDocument parses the filter XML, builds the
 * classification lookup table and the sidebar, runs the query, filters and trims the rows, then
 * hands a caption dictionary and the DataSet to the report layout. GenerateHtmlReport calls it and
 * then writes three HTML files: a two-frame shell, the layout output with drill-down links
 * supplied through the HtmlLayoutItemCreated_ callback, and a controls frame holding the sidebar.
 * The sidebar builder, the over-limit flag and the result DataSet are fields set during generation
 * and read by later steps and by Dispose.
 */
namespace Caltavex.Backend.Server.Reporting
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Resources;
    using System.Text;
    using System.Xml;
    using Caltavex.Common.Policy.Inspector;
    using Caltavex.Common.Reporting;
    using Caltavex.Utils.DB;
    using Caltavex.Utils.DependencyInjection;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.Services;
    using Caltavex.Utils.Trace;
    using Caltavex.Utils.Xml;
    using Caltavex.Backend.Server.Policy;

    /// <summary>
    /// CommonlyExtractedReportGenerator is the report generator class
    /// of the Commonly Extracted Report.
    /// </summary>
    public class CommonlyExtractedReportGenerator : AbstractReportGenerator
    {
        /// <summary>
        /// Generator IDs used as drill-down targets; HtmlLayoutItemCreated_ embeds UsersExtracted
        /// in the link data so a click opens that report.
        /// </summary>
        private abstract class GeneratorsID
        {
            public const string CommonlyExtracted = "CommonlyExtracted";
            public const string UsersExtracted = "UsersExtracted";
        }

        private abstract class GeneratorsIDCommonControls
        {
            public const ReportCommonControls SecurityIncidentsTypesFile =
                ReportCommonControls.SecurityIncidentsTypesFile;    
        }

        /// <summary>
        /// Resource keys resolved through LocalizationUtils against resourceManager_, not display
        /// text; the value of CommonlyExtractedReport_SpecificFrameTitle is the
        /// SecurityIncidentsCausersReport_SpecificFrameTitle key, so the controls frame title comes
        /// from that resource entry.
        /// </summary>
        private abstract class Strings
        {
            public const string CommonlyExtractedReport_DefaultDescription = "CommonlyExtractedReport_DefaultDescription";
            public const string SecurityIncidentsCausersReport_OrgObject = "SecurityIncidentsCausersReport_OrgObject";
            public const string SecurityIncidentsCausersReport_Other = "SecurityIncidentsCausersReport_Other";
            public const string CommonlyExtractedReport_ClassificationNameLabel = "CommonlyExtractedReport_ClassificationNameLabel";
            public const string CommonlyExtractedReport_MaxRowsReached = "CommonlyExtractedReport_MaxRowsReached";
            public const string CommonlyExtractedReport_TotalFilesSize = "CommonlyExtractedReport_TotalFilesSize";
            public const string CommonlyExtractedReport_Name = "CommonlyExtractedReport_Name";
            public const string CommonlyExtractedReport_IncidentsNumLabel = "CommonlyExtractedReport_IncidentsNumLabel";
            public const string CommonlyExtractedReport_UsersNumLabel = "CommonlyExtractedReport_UsersNumLabel";
            public const string CommonlyExtractedReport_SpecificFrameTitle = "SecurityIncidentsCausersReport_SpecificFrameTitle";
            public const string CommonlyExtractedReport_SpecificFrameDescription = "CommonlyExtractedReport_SpecificFrameDescription";
        }

        /// <summary>
        /// Member names double as XML attribute names on the config element: InitGenerator reads
        /// attributes literally named "maxRows" and "maxRowsExport" through ToString().
        /// </summary>
        private enum ConfigItems
        {
            maxRows,
            maxRowsExport
        }

        /// <summary>
        /// Name given to the filtered result table; GenerateReportDocument reaches this table as
        /// Tables[0] of the DataSet.
        /// </summary>
        private const string ExpectedTableName = "CommonlyExtracted";
        private const string ExpectedDataSetName = "CommonlyExtractedReportDS";
        private const string DataEventsViewTableName = "dataeventsview";
        /// <summary>
        /// Fallback row limit for both the on-screen and the export limit when the config element
        /// lacks the attribute.
        /// </summary>
        private const int DefaultMaxRows = 1000;

        /// <summary>
        /// Member names are turned into SQL column names with ToString(), so each must match a
        /// column of dataeventsview exactly, including case where the database is case sensitive.
        /// </summary>
        private enum DataEventsViewTableColumns
        {
            Id,
            EventId,
            User,
            EventType,
            EventTimeGMT,
            TotalFileSize,
            PrimaryClassificationID
        }

        private enum DataSetReportColumns
        {
            User,
            IncidentsNum,
            UsersNum,
            TotalFilesSize
        }

        private enum UsersIncidentsDataTableColumns
        {
            Name,
            TotalCount,
            TotalFileSize,
            ComputersCount
        }

        private enum OUsIncidentsDataTableColumns
        {
            DN,
            Name,
            TotalCount,
            TotalFileSize,
            ComputersCount,
            UsersCount
        }

        private enum OUsChartDataTableColumns
        {
            Name,
            Type1Count,
            Type2Count,
            Type3Count,
            Type4Count,
            Type5Count
        }

        private enum RadioButtonsStates
        {
            AllSelected,
            BlockedSelected,
            AllowedSelected
        }

        private enum RadioButtonsOrderStates
        {
            NumberSelected,
            SizeSelected,
        }

        private enum Operations
        {
            Read,
            Write
        }

        /// <summary>
        /// Values are powers of 1024: KB is 2^10, MB is 2^20 and GB is 2^30 bytes.
        /// </summary>
        private enum FileSizeUnits
        {
            B = 1,
            KB = 1024,
            MB = 1048576,
            GB = 1073741824
        }

        private enum TablesStates
        {
            BothMinimized,
            OUsMaximized,
            UsersMaximized
        }

        private abstract class SpecificControlsIds
        {
            public static readonly string RadioButtonAllActionsId = ProtectorReport.SpecificControlPrefix + "RbAllActions";
            public static readonly string RadioButtonBlockedActionsId = ProtectorReport.SpecificControlPrefix + "RbBlockedActions";
            public static readonly string RadioButtonAllowedActionsId = ProtectorReport.SpecificControlPrefix + "RbAllowedActions";
            public static readonly string RadioButtonOrderNumberId = ProtectorReport.SpecificControlPrefix + "RbOrderNumber";
            public static readonly string RadioButtonOrderSizeId = ProtectorReport.SpecificControlPrefix + "RbOrderSize";
            
            public const string RadioButtonsActionsGroupName = "actions";
            public const string RadioButtonsOrderGroupName = "Orders";
        }

        /// <summary>
        /// HTML template for the controls frame; GenerateHtmlReport replaces only the title,
        /// description and sidebar placeholders, which are the only three that appear in
        /// SpecificFrameBody.
        /// </summary>
        private abstract class SpecificFrame
        {
            public const string TitlePlaceHolder = "#TITLE#";
            public const string DescriptionPlaceHolder = "#DESCRIPTION#";
            public const string RBTitlePlaceHolder = "#ACTIONS_TITLE#";
            public const string RBOrderTitlePlaceHolder = "#ORDER_TITLE#";
            public const string OrderRadioGroupNamePlaceHolder = "#RB_ORDER_GROUP#";
            public const string RbNumberIdPlaceHolder = "#RB_NUMBER_ID#";
            public const string RbSizeIdPlaceHolder = "#RB_SIZE_ID#";
            public const string RbNumberCheckedPlaceHolder = "#RB_NUMBER_CHECKED#";
            public const string RbSizeCheckedPlaceHolder = "#RB_SIZE_CHECKED#";
            public const string RbNumberTextPlaceHolder = "#RB_NUMBER_TEXT";
            public const string RbSizeTextPlaceHolder = "#RB_SIZE_TEXT";
            public const string SidebarPlaceHolder = "#SIDE_BAR_SEGMENT#";

            public static readonly string SpecificFrameBody =
                "<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
                "<font face='Verdana' size='2px'>" +
                    "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>" +
                        " <tr bgcolor = GrayText>" +
                        "  <td nowrap align='left' height='20px'>" +
                            "   <p><font COLOR='White'><b>" + TitlePlaceHolder + "&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
                        "  </td>" +
                        " </tr>" + 
                        " <tr bgcolor = White>" +
                        "  <td align='left' style='padding-left:2px'>" +
                            "   <p><font size='1px'>" + DescriptionPlaceHolder + "</font></p>" +
                        "  </td>" +
                        " </tr>" + 
                    "</table>"+
                    SidebarPlaceHolder +
                "</font></body>";
        }

        /// <summary>
        /// Section and subsection IDs must match the id attributes in sidebarXmlFragment_, because
        /// GetSidebarPredicate_ looks up the predicate by this pair.
        /// </summary>
        private abstract class SectionId
        {
            public const string NumberSection = "NumberSection";
        }

        private abstract class SubSectionId
        {
            public const string NumberPred = "NumberPred";
        }

        // specific controls are created with ids in format: 
        // [PrefixConstant][Separator][SidebarControlID][Separator][“ClassificationLevel”][Separator]
        // [“SecurityLevelPred”][Separator][“[ClassificationRuleID]”]
        private const string SidebarID = "incidentssb";

        /// <summary>
        /// Sidebar definition with a single checked text box whose predicate compares the UsersNum
        /// column with GT, defaulting to unchecked with the value 1; the column name has to match
        /// the UsersNum alias produced by SelectCommonlyExtracted_, since the resulting predicate
        /// is applied as a DataView filter on that result table.
        /// </summary>
        private const string sidebarXmlFragment_ =
        "<sideBarBuilder id=\"" + SidebarID + "\">" +
        "<!--Avoid spaces in hide-->" +
        "  <section id=\"" + SectionId.NumberSection + "\" titleKey=\"\" type=\"\">" +
        "      <subsection id=\"" + SubSectionId.NumberPred + "\"" +
        " text=\"MoreThan\" text2=\"Users\"" +
        " predType=\"Caltavex.Backend.Server.Reporting.TextBasedPredicator\" predAssembly=\"Backend.Server\" " +
        "          control=\"CheckedTextBox\" column=\"" +
        "UsersNum" + "\"" +
        " binOp=\"GT\" default=\"false\" default2=\"1\"/>" +
        "  </section>" +
        "</sideBarBuilder>";

        private const string ExpectedUsersIncidentsDataTableName = "UsersIncidents";

        /// <summary>
        /// Classification ID-to-name table rebuilt on each GenerateReportDocument call; when
        /// results exist it is added to dsResults_ and disposed with it.
        /// </summary>
        private DataTable dtClassifications_;
        private Dictionary<string, IList> subTreesDict_;
        private DBPolicyDataSource policyDataSource_;
        /// <summary>
        /// Set only when SelectCommonlyExtracted_ trims rows; GenerateCaptionsList_ reads it to
        /// decide whether to show the max-rows warning, so captions must be built after the query.
        /// </summary>
        private bool isOverMaxRows_;
        /// <summary>
        /// Created in GenerateReportDocument and used afterwards by GetSidebarPredicate_ and by
        /// GenerateHtmlReport for the sidebar HTML, so both depend on GenerateReportDocument having
        /// run first.
        /// </summary>
        private PredicateSideBarBuilder sidebarBuilder_;
        /// <summary>
        /// Result DataSet passed to the layout; null when no row passed the filters, and disposed
        /// in Dispose.
        /// </summary>
        private DataSet dsResults_;
        private const string TablesStatesXmlTag = "tablesstates";

        private const string TempSizeColumn = "TempSizeColumn";

        /// <summary>
        /// Row limit for the limited (HTML) format; maxRowsExport_ is used when
        /// GenerateReportDocument is called with limitedFormat false.
        /// </summary>
        private int maxRows_;
        private int maxRowsExport_;

        /// <summary>
        /// Runs the base initialization first so config_ is populated, then resolves the policy
        /// data source used for classification names and reads both row limits; a non-numeric
        /// attribute value makes Convert.ToInt32 throw here.
        /// </summary>
        public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
        {
            base.InitGenerator(tracer, layout, description, config);
            IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            this.policyDataSource_ = serviceRegistry.GetService<DBPolicyDataSource>("PolicyDataSource");

            maxRows_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRows.ToString(),
                DefaultMaxRows.ToString(), false));
            maxRowsExport_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRowsExport.ToString(),
                DefaultMaxRows.ToString(), false));
        }

        #region Report generation interface implementation

        /// <summary>
        /// Writes the frame shell to filePath, the report layout HTML and the controls frame HTML
        /// beside it in the same directory; any failure is traced and rethrown wrapped as
        /// SOperationAbortedException with GeneralError.
        /// </summary>
        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
            try
            {
                StringBuilder strBldr = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
                // Both frames share 100 percent of the width: with controlsFrameWidth_ at 25 the
                // report frame gets 75.
                int htmlReportFrameWidth = 100 - controlsFrameWidth_;

                strBldr.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
                strBldr.Replace("#REPORT_SIZE#", htmlReportFrameWidth.ToString());
                strBldr.Replace("#BORDER_SIZE#", "5");

                // Create HTML containing two frames for the report layout & the controls HTML.
                File.WriteAllText(filePath, strBldr.ToString(), Encoding.UTF8);

                string reportLayoutFilePath = Path.Combine(Path.GetDirectoryName(filePath),
                    ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

                // Must run before the layout HTML and the sidebar HTML are produced: it sets the
                // layout's data source and captions and creates sidebarBuilder_; limitedFormat
                // true selects maxRows_ as the row limit.
                GenerateReportDocument(filter, true, dbMng);

                // Generate HTML in such a way that we can get the clickable HTML strings from the generator
                reportLayout_.HtmlLayoutItemCreated += HtmlLayoutItemCreated_;
                reportLayout_.GenerateHtml(reportLayoutFilePath);
                reportLayout_.HtmlLayoutItemCreated -= HtmlLayoutItemCreated_;

                ReportingUtils.PlantInReportHtmlHead(reportLayoutFilePath, filter, null);
                ReportingUtils.AlignHtmlToCenter(reportLayoutFilePath);

                string controlsFilePath = Path.Combine(Path.GetDirectoryName(filePath),
                    ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

                StringBuilder specificBuilder = new StringBuilder(SpecificFrame.SpecificFrameBody);
                specificBuilder.Replace(SpecificFrame.TitlePlaceHolder, LocalizationUtils.GetString(resourceManager_,
                    Strings.CommonlyExtractedReport_SpecificFrameTitle));
                specificBuilder.Replace(SpecificFrame.DescriptionPlaceHolder, LocalizationUtils.GetString(resourceManager_,
                    Strings.CommonlyExtractedReport_SpecificFrameDescription));

                // The sidebar HTML reflects the state taken from the filter's specific node when
                // the builder was created in GenerateReportDocument.
                specificBuilder.Replace(SpecificFrame.SidebarPlaceHolder, sidebarBuilder_.ToHtml());

                StringBuilder controlsFrameHtmlFile = new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);
                controlsFrameHtmlFile.Replace("#BODY#", specificBuilder.ToString());
                File.WriteAllText(controlsFilePath, controlsFrameHtmlFile.ToString(), Encoding.UTF8);
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "GenerateHtmlReport failed");
                throw SOperationAbortedException.FromException(exc, Caltavex.Utils.Exceptions.Errors.GeneralError);
            }
        }

        /// <summary>
        /// Returns false when no row survives the query and sidebar filter, but the captions and
        /// the null data source are still passed to the layout first so it can show the no-results
        /// text.
        /// </summary>
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                // get the node containing the relevant data of this report - the OUs list
                XmlDocument xmlFilter = XmlUtils.LoadXml(filter, true);
                XmlElement rootNode = xmlFilter.DocumentElement;
                // The common and specific nodes are requested with the flag set to true, unlike
                // settings, which is requested with false.
                XmlElement commonNode = (XmlElement) XmlUtils.GetNode(rootNode, "common", true);

                XmlElement specificNode =
                    (XmlElement) XmlUtils.GetNode(rootNode, "specific", true);
                XmlElement settingsNode = (XmlElement) XmlUtils.GetNode(rootNode,
                    "settings", false);

                string sidebarXml = sidebarXmlFragment_;
                XmlDocument sidebarXmlDoc = XmlUtils.LoadXml(sidebarXml, true);

               
                // Fetches the Classifications rules lists
                dtClassifications_ = PrepareClassificationRuleList_();

                sidebarBuilder_ = new PredicateSideBarBuilder(
                    sidebarXmlDoc, dbMng.QueryBuilder, specificNode, tracer_, resourceManager_);
          
                XmlNode containersNode = commonNode.SelectSingleNode("containers");
                XmlNode timeFrameNode = commonNode.SelectSingleNode("timeFrame");

                //Step 2. Fetching the report data.
                dsResults_ = SelectCommonlyExtracted_(containersNode, timeFrameNode, dbMng, limitedFormat ? maxRows_ : maxRowsExport_);
                
                if (dsResults_ != null)
                {
                    dsResults_.Tables.Add(dtClassifications_);
                    // The relation links the ClassificationID column to the results'
                    // PrimaryClassificationID without creating constraints, so result rows whose
                    // ID has no matching classification do not cause an exception.
                    dsResults_.Relations.Add("ClassificationNameFromID",
                        dtClassifications_.Columns[0],
                        dsResults_.Tables[0].Columns["PrimaryClassificationID"], false);
                    // Computed column that looks up the parent row's ClassificationText through
                    // the relation, giving each result row its classification name.
                    dsResults_.Tables[0].Columns.Add("ClassificationName", typeof(string),
                        "parent(ClassificationNameFromID)." + "ClassificationText");
                }

                //for choosing specific subtree report.
                subTreesDict_ = new Dictionary<string, IList>();
                // Each non-empty subtree is keyed by its first element; two subtrees starting with
                // the same element would make Dictionary.Add throw.
                List<IList> subtrees = ReportingUtils.GetSubTrees(containersNode.InnerText);
                string headerGuidStr = null;
                foreach (IList subtree in subtrees)
                {
                    if (subtree.Count > 0)
                    {
                        headerGuidStr = Convert.ToString(subtree[0]);
                        subTreesDict_.Add(headerGuidStr, subtree);
                    }
                }

                //step 3. fetching the localized captions from the layout.
                IDictionary captionsList =
                    GenerateCaptionsList_(containersNode.InnerText, timeFrameNode, dbMng);

                // Step 4. send the localized captions and the whole dataset to the report layout.
                reportLayout_.SetLocalizedCaptions(captionsList);
                reportLayout_.SetReportDatasource(dsResults_);

                if (dsResults_ == null)
                {
                    return false;
                }

                return true;
            }
            catch (SOperationAbortedException)
            {
                // Already wrapped exceptions are rethrown unchanged so they are not wrapped a
                // second time by the general handler below.
                throw;
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(exc, Caltavex.Utils.Exceptions.Errors.GeneralError);
            }
        }

        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            return null;
        }

        #endregion

        #region Report generation

        /// <summary>
        /// Builds a two-column table of classification policy items (ID and name) from the policy
        /// data source; ClassificationID must stay the first column because GenerateReportDocument
        /// uses Columns[0] as the relation's parent column.
        /// </summary>
        private DataTable PrepareClassificationRuleList_()
        {
            bool isManaged;
            uint out64 = 0;

            DataTable dataTable = new DataTable("Classifications");
            dataTable.Columns.Add("ClassificationID", typeof(string));
            dataTable.Columns.Add("ClassificationText", typeof(string));

            IList<DefItem> detailsList = policyDataSource_.GetAllDefItems(ReservedDefinitions.RESERVED_DEFINITION_CLASSIFICATION_POLICY,
                1000UL, 0U, null, false, true, false, null, out isManaged,
                out out64);

            foreach (DefItem item in detailsList)
            {
                dataTable.Rows.Add(new object[] { item.Id, item.Name });
            }

            // Marks the added rows as unchanged so the table holds committed data only.
            dataTable.AcceptChanges();
            return dataTable;
        }

        /// <summary>
        /// Layout callback invoked for each clickable item during GenerateHtml; it returns the
        /// drill-down data string and sets the hidden control ID and main link through the ref
        /// parameters.
        /// </summary>
        private string HtmlLayoutItemCreated_(string content, long identifier, ref string hiddenControlID,
            ref string mainControlLink)
        {
            // Both ref outputs are cleared first, so for any identifier other than 0 the item gets
            // empty strings and the method returns an empty string.
            mainControlLink = string.Empty;
            hiddenControlID = string.Empty;

            // Builds the sidebar control ID from the prefix, the separator, the sidebar ID, the
            // two fixed segments and the item content, in the format described by the comment
            // above SidebarID.
            string specificControlID = ProtectorReport.SpecificControlPrefix + ProtectorReport.SidebarControlsIdSeparator +
                                       SidebarID + ProtectorReport.SidebarControlsIdSeparator + "ClassificationLevel" +
                                       ProtectorReport.SidebarControlsIdSeparator + "SecurityLevelPred" +
                                       ProtectorReport.SidebarControlsIdSeparator + content;

            string drillDownData = string.Empty;

            // An XML-like node named specific plus the separator and control ID, with value True,
            // carried in the drill-down data to mark that control as selected.
            string content2 = "<specific" + ProtectorReport.DrillDownNodesSeperator +
                               specificControlID + ">True</specific" + ProtectorReport.DrillDownNodesSeperator +
                               specificControlID + ">";

            string mainControlLinkTemplate = ProtectorReport.DrillDownDataSeperator + "{0}" +
                                             ProtectorReport.DrillDownDataSeperator + "{1}" +
                                             ProtectorReport.DrillDownDataSeperator + "{2}";

            string content1;

            switch (identifier)
            {
                    // it is an USER chart, and a clickable "hidden" control
                case 0:
                    // With content "42" the hidden control ID becomes "SIN$42" and the main link
                    // becomes the separator followed by "SIN$42".
                    hiddenControlID = "SIN$" + content;

                    content1 = content2;
                    mainControlLink = ProtectorReport.DrillDownDataSeperator + hiddenControlID;

                    // should show the "Extractions" report
                    drillDownData = string.Format(mainControlLinkTemplate, content1,
                        CommonlyExtractedReportGenerator.GeneratorsID.UsersExtracted,
                        "3");

                    break;
            }

            return drillDownData;
        }

        /// <summary>
        /// Assembles the localized caption dictionary the layout uses for titles, column headers,
        /// the no-results text and the max-rows warning.
        /// </summary>
        private IDictionary GenerateCaptionsList_(string containersXmlFragment, XmlNode timeFrameNode,
            DBManager dbMng)
        {
            string reportName = LocalizationUtils.GetString(this.resourceManager_, cultureInfo_,
                Strings.CommonlyExtractedReport_Name);

            string containersSegment = ReportingUtils.GetStandardSubtitleContainersEntry(
                this.resourceManager_, containersXmlFragment, dbMng);

            string timeFrame = ReportingUtils.GetStandardSubtitleTimeEntry(
                timeFrameNode, this.resourceManager_, cultureInfo_);

            string noResults = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            // A missing description is replaced by the localized default and kept in description_,
            // so later calls reuse that value.
            if (description_ == null)
            {
                description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                    Strings.CommonlyExtractedReport_DefaultDescription);
            }

            // Hashtable.Add throws on a duplicate key, so each caption key may be added only once.
            IDictionary captionsList = new Hashtable();

            captionsList.Add(ReportCaptionKeys.ReportName, reportName);
            captionsList.Add(ReportCaptionKeys.ReportScopes, containersSegment);
            captionsList.Add(ReportCaptionKeys.ReportTimeInterval, timeFrame);
            captionsList.Add(ReportCaptionKeys.Description, description_);

            captionsList.Add(ReportCaptionKeys.NoResults, noResults);

            captionsList.Add(ReportCaptionKeys.ClassificationRuleName, LocalizationUtils.GetString(resourceManager_,
                Strings.CommonlyExtractedReport_ClassificationNameLabel));

            captionsList.Add(ReportCaptionKeys.NumberOfIncidents, LocalizationUtils.GetString(resourceManager_,
                Strings.CommonlyExtractedReport_IncidentsNumLabel));

            captionsList.Add(ReportCaptionKeys.NumberOfUsersExtracted, LocalizationUtils.GetString(resourceManager_,
                Strings.CommonlyExtractedReport_UsersNumLabel));

            captionsList.Add(ReportCaptionKeys.OrganizationalObjectColumn, LocalizationUtils.GetString(this.resourceManager_,
                Strings.SecurityIncidentsCausersReport_OrgObject));

            // The warning key is always present, empty when no rows were trimmed.
            if (isOverMaxRows_)
            {
                captionsList.Add(ReportCaptionKeys.MaxRowsWarning,
                    LocalizationUtils.GetString(resourceManager_, Strings.CommonlyExtractedReport_MaxRowsReached));
            }
            else
            {
                captionsList.Add(ReportCaptionKeys.MaxRowsWarning, string.Empty);
            }

            return captionsList;
        }

        /// <summary>
        /// Queries dataeventsview grouped by PrimaryClassificationID, counting distinct users as
        /// UsersNum and distinct IDs as IncidentsNum, then applies the sidebar filter in memory and
        /// cuts the result to maxRows; returns null when nothing is left.
        /// </summary>
        private DataSet SelectCommonlyExtracted_( XmlNode containersListFilter,
                                                  XmlNode timeFilter, DBManager dbManager,
                                                  int maxRows)
        {            
            try
            {
                IQueryBuilder builder = dbManager.QueryBuilder;

                IList columns = new IExpression[]{
                    builder.ColumnName(DataEventsViewTableColumns.PrimaryClassificationID.ToString()),
                    builder.ColumnExpression(builder.FuncCount(
                        builder.FuncDistinct(builder.ColumnName(
                            DataEventsViewTableColumns.User.ToString()))), 
                             "UsersNum"),                       
                    builder.ColumnExpression(builder.FuncCount(
                            builder.FuncDistinct(builder.ColumnName(DataEventsViewTableColumns.Id.ToString()))), 
                                     "IncidentsNum")
                      };


                IList fromTables = new IFromClause[] { builder.FromClause(DataEventsViewTableName) };

                string[] orgList = containersListFilter.OuterXml.Split(new char[] { ',' });
                IList containers = new ArrayList();

                foreach (string containerGuidString in orgList)
                {
                    containers.Add(builder.Value(containerGuidString));
                }

                IPredicate wherePred = null;
              
                // constructing the where predicate using the supplied XML node
                IPredicate pred1 = ReportingUtils.GetCommonWherePredicateForClientEvents(
                    containersListFilter, timeFilter, builder);

                 // adding the sidebar predicate
                IPredicate sidebarPredicate = GetSidebarPredicate_(builder);

                // constructing the where predicate
                if (pred1 != null)
                {
                    wherePred = pred1;
                }

                IList groupByClause = new IExpression[]{
                    builder.ColumnName(DataEventsViewTableColumns.PrimaryClassificationID.ToString())};

                IPredicate unaryPred;

                // Wrapping the IS NOT NULL test in parentheses keeps it a single operand when it
                // is combined with AND below.
                unaryPred = builder.UnaryPred(UnOperators.IsNotNull, builder.ColumnName(DataEventsViewTableColumns.PrimaryClassificationID.ToString()));
                unaryPred = builder.UnaryPred(UnOperators.Paren, unaryPred);

                if(wherePred == null)
                {
                    wherePred = unaryPred;
                }
                else
                {
                    wherePred = builder.BinaryPred(BinOperators.LogicOperatorAnd, wherePred, unaryPred);
                }

                ISelect stmt = builder.Select(
                    columns,
                    fromTables,
                    wherePred,
                    null,
                    groupByClause);

                // Only the container and time predicates and the non-null classification test go
                // into the SQL; the sidebar condition is applied afterwards on the returned table.
                DataTable tableAllData = ReportingUtils.SafeRunDbSelect(dbManager, stmt, tracer_);

                // filtering the records using the sidebar filter

                string sidebarFilterString = string.Empty;
                
                if (sidebarPredicate != null)
                {
                    // The predicate's string form is used as a DataView RowFilter expression on
                    // the result columns, such as UsersNum; an empty filter string keeps every
                    // row.
                    sidebarFilterString = sidebarPredicate.ToString();
                }

                DataView dataView = new DataView(tableAllData,
                    sidebarFilterString, string.Empty, DataViewRowState.CurrentRows);

                // No rows after filtering yields null, which GenerateReportDocument turns into a
                // false return.
                if (dataView.Count == 0)
                {
                    return null;
                }

                // ToTable copies the visible rows into a new table, so the query table and the
                // view can be disposed right after.
                DataTable tableResult = dataView.ToTable(ExpectedTableName);
                dataView.Dispose();
                tableAllData.Dispose();

                // The statement has no ORDER BY, so the rows kept are the first ones in the order
                // the database returned; with maxRows 0 every row is removed and an empty table is
                // still returned.
                if (tableResult.Rows.Count > maxRows)
                {
                    // if there are more than the allowed number of records - delete the ones that will not fit in.
                    isOverMaxRows_ = true;

                    // Removes rows from the end until the count equals maxRows: with 1005 rows and
                    // a limit of 1000 it removes indices 1004 down to 1000, five rows.
                    for (int i = tableResult.Rows.Count; i > maxRows; tableResult.Rows.RemoveAt(--i))
                    {
                        ;
                    }
                }

                // returning the DataSet back to the caller
                DataSet resultDS = new DataSet(ExpectedDataSetName);
                // The filtered table is the DataSet's only table here, which is why
                // GenerateReportDocument can address it as Tables[0].
                resultDS.Tables.Add(tableResult);

                return resultDS;
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "_SelectCommonlyExtracted failed");
                throw SOperationAbortedException.FromException(exc, Caltavex.Utils.Exceptions.Errors.GeneralError);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Returns the sidebar's NumberPred predicate combined with AND, or null when the sidebar
        /// yields none, in which case no row filter is applied.
        /// </summary>
        private IPredicate GetSidebarPredicate_(IQueryBuilder builder)
        {
            // getting the additional columns
            List<IPredicate> additionalColumnsPreds = new List<IPredicate>();

            IPredicate basePred = sidebarBuilder_.GetPredicate(
                SectionId.NumberSection, SubSectionId.NumberPred);

            if (basePred != null)
            {
                additionalColumnsPreds.Add(basePred);
            }
            
            if (additionalColumnsPreds.Count == 0)
            {
                return null;
            }

            return PredicateUtils.CombinePredicates(builder, additionalColumnsPreds, BinOperators.LogicOperatorAnd);
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Disposes each table from the last to the first, including the classifications table when
        /// it was added, then the DataSet itself, then the base generator.
        /// </summary>
        public override void Dispose()
        {
            if (dsResults_ != null)
            {
                int tablesCount = dsResults_.Tables.Count;

                while (tablesCount > 0)
                {
                    dsResults_.Tables[--tablesCount].Dispose();
                }

                dsResults_.Dispose();
            }

            base.Dispose();
        }

        #endregion
    }
}
