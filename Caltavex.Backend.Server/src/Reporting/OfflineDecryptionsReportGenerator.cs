/*
 * Builds a report of offline decryptions per user. For each user it counts distinct DecryptOffline
 * events and sums their file sizes, within the chosen containers and time frame.
 * GenerateReportDocument parses the filter XML, rebuilds the sidebar builder and runs
 * SelectOfflineDecryptions_. That method aggregates in SQL, then applies the sidebar thresholds to
 * the aggregated rows in memory, sorts them and cuts them to the row limit, and sets
 * isOverMaxRows_ before the captions are built. GenerateHtmlReport writes three HTML frames and
 * needs GenerateReportDocument to have run first, because the controls frame renders
 * sidebarBuilder_. InitGenerator must run before either, because it sets the row limits and
 * eventLocalizer_.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Queries = Caltavex.Common.Queries;
using FileEvent = Caltavex.Common.Events.Event;
using Caltavex.Backend.Server.Domain;

namespace Caltavex.Backend.Server.Reporting
{
    public class OfflineDecryptionsReportGenerator : AbstractReportGenerator
    {

        /// <summary>
        /// The result DataTable produced by DataView.ToTable gets this name, and the DataSet that
        /// wraps it gets the name below.
        /// </summary>
        private const string ExpectedTableName = "OfflineDecryptions";
        private const string ExpectedDataSetName = "OfflineDecryptionsReportDS";
        private const string ExpectedUsersIncidentsDataTableName = "UsersIncidents";


        /// <summary>
        /// The view queried by SelectOfflineDecryptions_. The table queried by
        /// GetExpectedOUsChartDataTableBaseSelect_ is the one after it.
        /// </summary>
        private const string DataEventsViewTableName = "dataeventsview";
        private const string FileEventsTableName = "fileeventsview";

        private const int DefaultMaxSubtypes = 5;
        private const int DefaultMaxBars = 10;
        private const char SubTypeSeparator = '~';

        /// <summary>
        /// The default for both the HTML row limit and the export row limit when the config element
        /// lacks the attribute.
        /// </summary>
        private const int DefaultMaxRows = 1000;

        /// <summary>
        /// Set to true by SelectOfflineDecryptions_ when rows are cut off. GenerateCaptionsList_
        /// reads it to choose the MaxRowsExceeded caption, so the select must run before the
        /// captions are built.
        /// </summary>
        private bool isOverMaxRows_ = false;

        /// <summary>
        /// The member names are used through ToString as the attribute names read from the config
        /// element, so renaming a member changes which attribute is read.
        /// </summary>
        private enum ConfigItems
        {
            maxRows,
            maxRowsExport
        }

        #region Constants
        private abstract class GeneratorsID
        {
            public const string SecurityIncidentsTypesFile = "OfflineDecryptions";
        }
        private abstract class GeneratorsIDCommonControls
        {
            public const ReportCommonControls SecurityIncidentsTypesFile = ReportCommonControls.Type3;
        }
        /// <summary>
        /// Each value is a resource key passed to LocalizationUtils.GetString. The constant name
        /// and the key text do not always match, so go by the value when tracing a resource.
        /// </summary>
        private abstract class Strings
        {
            public const string OfflineDecryptionsReportReport_DefaultDescription = "OfflineDecryptionsReportReport_DefaultDescription";
            public const string SecurityIncidentsCausersReport_OrgObject = "SecurityIncidentsCausersReport_OrgObject";
            public const string SecurityIncidentsCausersReport_Other = "SecurityIncidentsCausersReport_Other";
            public const string OfflineDecryptionsReport_UserNameLabel = "OfflineDecryptionsReport_UserNameLabel";          
            public const string OfflineDecryptionsReport_MaxRowsReached = "OfflineDecryptionsReport_MaxRowsReached";          
            public const string OfflineDecryptionsReport_TotalFilesSize = "OfflineDecryptionsReport_TotalFilesSize";
            public const string OfflineDecryptionsReport_Name = "OfflineDecryptionsReportReport_Name";
            public const string OfflineDecryptionsReport_DefaultDescription = "OfflineDecryptionsReport_DefaultDescription";
            public const string OfflineDecryptionsReport_IncidentsNumLabel = "OfflineDecryptionsReport_IncidentsNumLabel";
            public const string OfflineDecryptionsReport_SpecificFrameTitle = "SecurityIncidentsCausersReport_SpecificFrameTitle";
            public const string OfflineDecryptionsReport_SpecificFrameDescription = "OfflineDecryptionsReport_SpecificFrameDescription";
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
            SizeSelected
        }

        private abstract class SpecificControlsIds
        {
            public static readonly string RadioButtonAllActionsId = ProtectorReport.SpecificControlPrefix + "RbAllActions";
            public static readonly string RadioButtonBlockedActionsId = ProtectorReport.SpecificControlPrefix + "RbBlockedActions";
            public static readonly string RadioButtonAllowedActionsId = ProtectorReport.SpecificControlPrefix + "RbAllowedActions";
            public const string RadioButtonsActionsGroupName = "actions";
            public static readonly string RadioButtonOrderNumberId = ProtectorReport.SpecificControlPrefix + "RbOrderNumber";
            public static readonly string RadioButtonOrderSizeId = ProtectorReport.SpecificControlPrefix + "RbOrderSize";
            public const string RadioButtonsOrderGroupName = "Orders";
        }


        private enum TablesStates
        {
            BothMinimized,
            OUsMaximized,
            UsersMaximized
        }


        private abstract class SpecificFrame
        {
            /// <summary>
            /// An HTML template for the report-specific controls frame. GenerateHtmlReport replaces
            /// the title, description and sidebar placeholders in it. The resize handlers are named
            /// in the body's onload and onresize attributes.
            /// </summary>
            public static readonly String SpecificFrameBody = @"<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'><font face='Verdana' size='2px'><table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'> <tr bgcolor = GrayText>  <td nowrap align='left' height='20px'>   <p><font COLOR='White'><b>" + TitlePlaceHolder + @"&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>  </td> </tr> <tr bgcolor = White>  <td align='left' style='padding-left:2px'>   <p><font size='1px'>" + DescriptionPlaceHolder + @"</font></p>  </td> </tr></table>" + SidebarPlaceHolder + @"</font></body>";

            public const String TitlePlaceHolder = "#TITLE#";
            public const String DescriptionPlaceHolder = "#DESCRIPTION#";
            public const String RBTitlePlaceHolder = "#ACTIONS_TITLE#";

            public const String RBOrderTitlePlaceHolder = "#ORDER_TITLE#";
            public const String OrderRadioGroupNamePlaceHolder = "#RB_ORDER_GROUP#";
            public const String RbNumberIdPlaceHolder = "#RB_NUMBER_ID#";
            public const String RbSizeIdPlaceHolder = "#RB_SIZE_ID#";
            public const String RbNumberCheckedPlaceHolder = "#RB_NUMBER_CHECKED#";
            public const String RbSizeCheckedPlaceHolder = "#RB_SIZE_CHECKED#";
            public const String RbNumberTextPlaceHolder = "#RB_NUMBER_TEXT";
            public const String RbSizeTextPlaceHolder = "#RB_SIZE_TEXT";
            public const String SidebarPlaceHolder = "#SIDE_BAR_SEGMENT#";
        }

        const string TablesStatesXmlTag = "tablesstates";

        
        private enum UsersIncidentsDataTableColumns
        {
            Name,
            TotalCount,
            TotalFileSize,
            ComputersCount,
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

        private enum OUsIncidentsDataTableColumns
        {
            DN,
            Name,
            TotalCount,
            TotalFileSize,
            ComputersCount,
            UsersCount
        }

        /// <summary>
        /// These ids must equal the section ids in sidebarXmlFragment_, or GetSidebarPredicate_
        /// gets no predicate for that section.
        /// </summary>
        private abstract class SectionId
        {
            public const string SizeSection = "SizeSection";
            public const string NumberSection = "NumberSection";
        }

        /// <summary>
        /// These must equal the subsection ids in sidebarXmlFragment_.
        /// </summary>
        private abstract class SubSectionId
        {
            public const string SizePred = "SizePred";
            public const string NumberPred = "NumberPred";
        }

        /// <summary>
        /// The member names are turned into SQL column names through ToString in
        /// SelectOfflineDecryptions_, so each name must match a column of the queried view.
        /// </summary>
        private enum FileEventsViewTableColumns
        {
            Id, EventId, User, EventType, EventTimeGMT, FileSize, FileOperation
        }

        /// <summary>
        /// The names are the result table's column names, used in the sort expression. The numeric
        /// values are compared with the layout identifier in HtmlLayoutItemCreated_, where User (0)
        /// is the only case handled.
        /// </summary>
        private enum DataSetReportColumns
        {
            User, IncidentsNum, TotalFilesSize
        }

        private enum FileSizeUnits
        {//BIG sizes not supported
            B = 1,
            KB = 1024,
            MB = 1024 * 1024,
            GB = 1024 * 1024 * 1024
        }

        #endregion
        /// <summary>
        /// The alias of the summed file size column. It stays numeric so the sidebar size
        /// predicate, whose column attribute names it, can filter on it after TotalFilesSize has
        /// been formatted as text.
        /// </summary>
        const string TempSizeColumn = "TempSizeColumn";
         /// <summary>
         /// The two values that GetExpectedOUsChartDataTableBaseSelect_ folds every file operation
         /// into.
         /// </summary>
         private enum Operations
        {
            Read = 0,
            Write = 1
        }
       

        /// <summary>
        /// Runs the base initialisation first, because config_ and cultureInfo_ are read from it
        /// afterwards. A non-numeric attribute makes Convert.ToInt32 throw a FormatException.
        /// </summary>
        public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
        {
            base.InitGenerator(tracer, layout, description, config);
            maxRows_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRows.ToString(),
                DefaultMaxRows.ToString(), false));
            maxRowsExport_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxRowsExport.ToString(),
                DefaultMaxRows.ToString(), false));
            eventLocalizer_ = new EventLocalizer(cultureInfo_);
        }

        #region Sidebar xml

        private const string SidebarID = "incidentssb";

        /// <summary>
        /// Rebuilt on every GenerateReportDocument call. GetSidebarPredicate_ and
        /// GenerateHtmlReport both use it.
        /// </summary>
        private PredicateSideBarBuilder sidebarBuilder_;

        /// <summary>
        /// Defines two checkbox and textbox filters. One keeps users whose IncidentsNum is greater
        /// than the entered count, and the other keeps users whose TempSizeColumn total is greater
        /// than the entered size, in megabytes by default. Both start unchecked with the value 1.
        /// The column attributes must name columns of the aggregated table.
        /// </summary>
        const string sidebarXmlFragment_ =
            @"<sideBarBuilder id=""incidentssb""><!--Avoid spaces in hide-->  <section id=""NumberSection"" titleKey="""" type="""">      <subsection id=""NumberPred"" text=""RestrictionText"" text2=""Files"" predType=""Caltavex.Backend.Server.Reporting.TextBasedPredicator"" predAssembly=""Backend.Server""           control=""CheckedTextBox"" column=""IncidentsNum"" binOp=""GT"" default=""false"" default2=""1""/>  </section>  <section id=""SizeSection"" titleKey="""" type="""">      <subsection id=""SizePred"" text=""RestrictionText"" text2=""UnitTotal"" predType=""Caltavex.Backend.Server.Reporting.StorageSizeBasedPredicator"" predAssembly=""Backend.Server""           control=""CheckedTextBox"" column=""TempSizeColumn"" baseUnit=""MegaByte"" binOp=""GT"" default=""false"" default2=""1""/>  </section></sideBarBuilder>";
        #endregion

        /// <summary>
        /// Writes the outer frameset page to filePath. It writes the report frame and the
        /// specific-controls frame next to that page, in the same directory. Any failure is logged
        /// and rethrown as SOperationAbortedException with UnknownErr.
        /// </summary>
        public override void GenerateHtmlReport(
            string filter,
            DBManager dbMng, string filePath)
        {
            try
            {
                StringBuilder mainHtml = new StringBuilder(
                    ReportingUtils.ReportHtml.MainHtmlBody);
                // The two frames split the width as percentages. For example, a controls width of
                // 25 leaves 75 for the report frame.
                int ReportsFrameSize = 100 - controlsFrameWidth_;

                mainHtml.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
                mainHtml.Replace("#REPORT_SIZE#", ReportsFrameSize.ToString());
                mainHtml.Replace("#BORDER_SIZE#", "5");

                File.WriteAllText(filePath, mainHtml.ToString(), Encoding.UTF8);

                string subReportFileName =
                    Path.Combine(Path.GetDirectoryName(filePath),
                    ProtectorReport.ReportsFrameName +
                    HTML_EXTENSION_);

                // Always runs with limitedFormat true, so the HTML page is capped at maxRows_
                // rather than maxRowsExport_. This call also creates sidebarBuilder_, which is
                // rendered further down.
                GenerateReportDocument(filter, true, dbMng);
                // The handler is attached only while this HTML is generated, so only this output
                // gets the per-user log links. Removing a new delegate instance works because
                // delegates compare equal by target and method.
                reportLayout_.HtmlLayoutItemCreated +=
                    new LayoutHtmlEventHandler(
                    HtmlLayoutItemCreated_);

                reportLayout_.GenerateHtml(subReportFileName);

                reportLayout_.HtmlLayoutItemCreated -=
                    new LayoutHtmlEventHandler(
                    HtmlLayoutItemCreated_);

                ReportingUtils.PlantInReportHtmlHead(subReportFileName, filter, null);
                ReportingUtils.AlignHtmlToCenter(subReportFileName);

                string specificControlsFrameName =
                    Path.Combine(Path.GetDirectoryName(filePath),
                    ProtectorReport.SpecificControlsFrameName +
                    HTML_EXTENSION_);

                StringBuilder specificFrameHtml =
                    new StringBuilder(SpecificFrame.SpecificFrameBody);

                specificFrameHtml.Replace(
                    SpecificFrame.TitlePlaceHolder,
                    LocalizationUtils.GetString(
                    resourceManager_,
                    Strings.OfflineDecryptionsReport_SpecificFrameTitle));

                specificFrameHtml.Replace(
                    SpecificFrame.DescriptionPlaceHolder,
                    LocalizationUtils.GetString(
                    resourceManager_,
                    Strings.OfflineDecryptionsReport_SpecificFrameDescription));

                // Relies on GenerateReportDocument having just rebuilt sidebarBuilder_ from the
                // current filter, so the controls show the values the user submitted.
                specificFrameHtml.Replace(
                    SpecificFrame.SidebarPlaceHolder,
                    sidebarBuilder_.ToHtml());

                StringBuilder SpecificControlsFrameHtml =
                    new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);

                SpecificControlsFrameHtml.Replace(
                    "#BODY#",
                    specificFrameHtml.ToString());

                File.WriteAllText(
                    specificControlsFrameName,
                    SpecificControlsFrameHtml.ToString(),
                    Encoding.UTF8);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GenerateHtmlReport failed");
                throw SOperationAbortedException.FromException(e, Errors.UnknownErr);
            }
        }

        /// <summary>
        /// Kept so Dispose can release the tables. It is null when the filtered result had no rows.
        /// </summary>
        DataSet dsResults_ = null;

        int maxRows_;

        int maxRowsExport_;

        /// <summary>
        /// The filter must contain "common" and "specific" elements, and the "common" element is
        /// expected to have a containers child. It returns false when no rows remain after sidebar
        /// filtering. The layout still receives the captions and the null data source in that case.
        /// </summary>
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                XmlDocument xmldoc = XmlUtils.LoadXml(filter, true);
                XmlElement rootElement = xmldoc.DocumentElement;
                XmlElement common = (XmlElement)XmlUtils.GetNode(rootElement, "common", true);
                XmlElement specific = (XmlElement)XmlUtils.GetNode(rootElement, "specific", true);
                XmlElement settings = (XmlElement)XmlUtils.GetNode(rootElement, "settings", false);


                string sidebarDefinition =
                    sidebarXmlFragment_;

                // The sidebar is parsed from the constant XML each time, and the user's current
                // choices come from the "specific" element passed to the builder.
                XmlDocument sidebarDoc = XmlUtils.LoadXml(sidebarDefinition, true);

                sidebarBuilder_ =
                    new PredicateSideBarBuilder(
                    sidebarDoc,
                     dbMng.QueryBuilder,
                    specific,
                    tracer_,
                    resourceManager_);

                XmlNode containersListFilter = common.SelectSingleNode("containers");
                XmlNode timeFilter = common.SelectSingleNode("timeFrame");

                // The select must run before GenerateCaptionsList_, because it sets
                // isOverMaxRows_.
                dsResults_ = SelectOfflineDecryptions_(containersListFilter,
                    timeFilter, dbMng, limitedFormat ? maxRows_ : maxRowsExport_);

                IDictionary captions =
                    GenerateCaptionsList_(containersListFilter.InnerText, timeFilter, dbMng);
                reportLayout_.SetLocalizedCaptions(captions);
                reportLayout_.SetReportDatasource(dsResults_);
                if (dsResults_ == null)
                {
                    return false;
                }
                return true;
            }
            catch (global::Caltavex.Utils.Exceptions.SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(e, Errors.UnknownErr);
            }
        }
        /// <summary>
        /// This report declares no dependencies and always returns null.
        /// </summary>
        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng) { return null; }

        /// <summary>
        /// Called by the layout for each generated HTML item. For a User cell it fills the two ref
        /// outputs with a hidden control id and a link, and returns the serialized file-log query
        /// for that user. Every other identifier leaves the outputs empty and returns an empty
        /// string.
        /// </summary>
        private string HtmlLayoutItemCreated_(
           string content, long identifier,
            ref string hiddenControlID, ref string mainControlLink)
        {

            string controlPartialQuery = string.Empty;
            mainControlLink = string.Empty;
            hiddenControlID = string.Empty;

            switch ((OfflineDecryptionsReportGenerator.DataSetReportColumns)identifier)
            {
                case OfflineDecryptionsReportGenerator.DataSetReportColumns.User:
                    {
                        // A content of "0" gets no link. Both ref outputs have already been
                        // cleared above.
                        if (content == "0")
                        {
                            return string.Empty;
                        }
                        // For example, user "jdoe" gives hiddenControlID "SIN$jdoe", and
                        // mainControlLink is that id prefixed with the file-logs separator.
                        hiddenControlID = "SIN$" + content;
                        mainControlLink = ProtectorReport.FileLogsLinkDataSeperator + hiddenControlID;
                        controlPartialQuery = this.createRowLogQuery_(content);
                        break;
                    }
            }

            return controlPartialQuery;
        }

        /// <summary>
        /// Builds predicate settings for a files-log query limited to one user and the
        /// DecryptOffline operation, and returns them as an XML string so the link can open the
        /// matching log entries.
        /// </summary>
        private string createRowLogQuery_(string userName)
        {
            Query query = Query.Create(DataSource.Types.FilesLog, -2L);
            IConfiguration predicatesConfig = new ReadWriteMemoryConfiguration();
            // The configuration is written only between acquiring and releasing the modification
            // lock.
            predicatesConfig.AcquireModificationLock();
            predicatesConfig["User"] =
                    ReportingUtils.InitilizeTextFilter(query, "User", userName);
            predicatesConfig["FileOperation"] =
                ReportingUtils.InitilizeEnumerationFilter(query, "FileOperation", new long[] { Convert.ToInt64(Event.FileOperations.DecryptOffline) }, true);
            predicatesConfig.ReleaseModificationLock();
            return XmlUtils.ToString(ConfigurationUtils.ToXml(predicatesConfig).DocumentElement, true);
        }


        /// <summary>
        /// Builds a two-level select on fileeventsview. The inner select emits an optional FileType
        /// column and a FileOperation value folded to Read (0) or Write (1). The outer select
        /// applies the caller's columns, grouped by those same columns.
        /// </summary>
        private ISelect GetExpectedOUsChartDataTableBaseSelect_(
            IList columns,
            IPredicate wherePred, IList containers,
            IQueryBuilder builder, bool useFileType)
        {
            List<IExpression> expList = new List<IExpression>();

            if (useFileType)
            {
                expList.Add(builder.ColumnName(FileEventsProperties.FileType.ToString()));
            }

            // Read, Write and DecryptOffline map to Operations.Read, and any other operation maps
            // to Operations.Write. So a DecryptOffline row is counted with reads.
            expList.Add(builder.ColumnExpression(
                builder.FuncIf(
                 builder.BinaryPred(BinOperators.In, builder.ColumnName(FileEventsProperties.FileOperation.ToString()),
                 builder.Set(new IExpression[3]{builder.Value(FileEvent.FileOperations.Read),
                                                          builder.Value(FileEvent.FileOperations.Write),
                                                          builder.Value(FileEvent.FileOperations.DecryptOffline)})),
                    builder.Value(Operations.Read), builder.Value(Operations.Write)), FileEventsProperties.FileOperation.ToString()));
 
            IFromClause[] fromClause = new IFromClause[]{
                builder.FromClause(FileEventsTableName)
            };

            IPredicate correctContainersPred;

            // With containers given, a row matches when its user belongs to a container or its
            // client name does, and this is ANDed with wherePred. With a null or empty list, only
            // wherePred applies.
            if (containers != null && containers.Count > 0)
            {
                IPredicate orUOUPred = PredicateUtils.CombinePredicates(builder,
                    PredicateUtils.CreateInSetPredicate(builder,
                    FileEventsProperties.User.ToString(),
                    DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, containers)),
                    PredicateUtils.CreateInSetPredicate(builder,
                    FileEventsProperties.ClientName.ToString(),
                    DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, containers)),
                    BinOperators.Or);
                correctContainersPred = PredicateUtils.CombinePredicates(builder, wherePred,
                    orUOUPred, BinOperators.And);

            }
            else
            {
                correctContainersPred = wherePred;
            }

            ISelect innerSelect = builder.Select(expList, fromClause, correctContainersPred, null, null);

            fromClause = new IFromClause[]{
                builder.FromClause(innerSelect, "s1")
            };

            // FileOperation is always grouped, and FileType is grouped only when useFileType also
            // put it into the inner select, so the outer select's group-by columns match the inner
            // select's columns.
            List<IColumnName> groupByColumns = new List<IColumnName>{
                builder.ColumnName(FileEventsProperties.FileOperation.ToString())};
            if (useFileType)
            {
                groupByColumns.Add(builder.ColumnName(FileEventsProperties.FileType.ToString()));
            }

            return builder.Select(columns, fromClause, null, null, groupByColumns);
        }


        /// <summary>
        /// Builds the captions the layout shows. It fills description_ from the default resource
        /// the first time it is null, and later calls reuse that value.
        /// </summary>
        private IDictionary GenerateCaptionsList_(
                        string containersXmlFragment,
                        XmlNode timeFrameNode, DBManager dbMng)
        {
            string reportTitle = LocalizationUtils.GetString(resourceManager_,
                cultureInfo_, Strings.OfflineDecryptionsReport_Name);
            string subTitle1 = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_,
                containersXmlFragment, dbMng);
            string subTitle2 = ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode,
                resourceManager_, cultureInfo_);
            string noResults = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            if (description_ == null)
            {
                description_ = LocalizationUtils.GetString(resourceManager_,
                    cultureInfo_, Strings.OfflineDecryptionsReportReport_DefaultDescription);
            }

            IDictionary captions = new Hashtable();
            captions.Add(ReportCaptionKeys.ReportTitle, reportTitle);
            captions.Add(ReportCaptionKeys.Subtitle1, subTitle1);
            captions.Add(ReportCaptionKeys.Subtitle2, subTitle2);
            captions.Add(ReportCaptionKeys.Description, description_);
            captions.Add(ReportCaptionKeys.NoResults, noResults);
            captions.Add(ReportCaptionKeys.UserNameLabel,
                LocalizationUtils.GetString(resourceManager_,
                Strings.OfflineDecryptionsReport_UserNameLabel));

            captions.Add(ReportCaptionKeys.ColumnTitle1,
                LocalizationUtils.GetString(resourceManager_,
                Strings.OfflineDecryptionsReport_IncidentsNumLabel));

            captions.Add(ReportCaptionKeys.ColumnTitle2,
              LocalizationUtils.GetString(resourceManager_,
              Strings.OfflineDecryptionsReport_TotalFilesSize));
            captions.Add(ReportCaptionKeys.ColumnTitle3,
                LocalizationUtils.GetString(resourceManager_,
                Strings.SecurityIncidentsCausersReport_OrgObject));

            // The MaxRowsExceeded key is always added, with an empty string when no rows were cut,
            // so the layout can find the key either way.
            if (isOverMaxRows_)
            {
                captions.Add(ReportCaptionKeys.MaxRowsExceeded,
                    LocalizationUtils.GetString(resourceManager_,
                    Strings.OfflineDecryptionsReport_MaxRowsReached));
            }
            else
            {
                captions.Add(ReportCaptionKeys.MaxRowsExceeded, String.Empty);
            }

            return captions;
        }


        /// <summary>
        /// Adds a text column holding each row's TempSizeColumn total formatted for display. The
        /// numeric column is kept so later filtering can still use it.
        /// </summary>
        private void FixFileSizeUnits_(ref DataTable currTable, string newName)
        {
            ulong size = 0;
            currTable.Columns.Add(new DataColumn(newName, typeof(string)));
            foreach (DataRow row in currTable.Rows)
            {
                try
                {
                    // A DBNull sum makes Convert.ToUInt64 throw. So does a negative or non-numeric
                    // value. Each of these is shown as size 0 instead of stopping the report.
                    size = Convert.ToUInt64(row[TempSizeColumn]);
                }
                catch
                {
                    size = 0;
                }
                row[newName] = eventLocalizer_.FormatStorageSize(size);
            }

        }


        /// <summary>
        /// Returns one table with one row per user: User, IncidentsNum, TempSizeColumn and
        /// TotalFilesSize. Rows are sorted by count descending, then user ascending, and cut to
        /// maxRows. It returns null when no row passes the sidebar filter.
        /// </summary>
        private DataSet SelectOfflineDecryptions_(
                    XmlNode containersListFilter,
                    XmlNode timeFilter,
                    DBManager dbManager, int maxRows)
        {
            try
            {

                IQueryBuilder builder = dbManager.QueryBuilder;

                // COUNT(DISTINCT Id) gives the number of events per user, so a duplicated event id
                // is counted once. SUM(FileSize) gives the raw byte total.
                IList columns = new IExpression[]{builder.ColumnName(FileEventsViewTableColumns.User.ToString()),
                builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(
                builder.ColumnName(FileEventsViewTableColumns.Id.ToString()))),"IncidentsNum"),
                builder.ColumnExpression(builder.FuncSum(builder.ColumnName(FileEventsViewTableColumns.FileSize.ToString())), TempSizeColumn)};

                IFromClause[] fromClause = new IFromClause[]{
                    builder.FromClause(DataEventsViewTableName)
                };

                string[] names = containersListFilter.OuterXml.Split(',');

                IList containers = new ArrayList();

                foreach (string name in names)
                {
                    containers.Add(builder.Value(name));
                }

                // Only DecryptOffline operations are kept. The container and time predicate is
                // ANDed on below when one is returned.
                IPredicate wherePred =
                    builder.BinaryPred(
                    BinOperators.Eq,
                        builder.ColumnName(FileEventsViewTableColumns.FileOperation.ToString()),
                        builder.Value((int)FileEvent.FileOperations.DecryptOffline));

                IPredicate commonPredicate =
                    ReportingUtils.GetCommonWherePredicateForClientEvents(containersListFilter,
                    timeFilter, builder);
                // The sidebar predicate is not added to the SQL. It is applied to the aggregated
                // rows below, because its columns, IncidentsNum and TempSizeColumn, exist only
                // after grouping.
                IPredicate sideBarPredicate = GetSidebarPredicate_(builder);



                if (commonPredicate != null)
                {
                    wherePred =
                        builder.BinaryPred(BinOperators.And, wherePred, commonPredicate);
                }

                IList groupBy = new IExpression[] {
                    builder.ColumnName(FileEventsViewTableColumns.User.ToString())
                };

                ISelect select = builder.Select(columns, fromClause, wherePred, null, groupBy);


                DataTable dt = ReportingUtils.SafeRunDbSelect(dbManager, select, tracer_);
                FixFileSizeUnits_(ref dt, "TotalFilesSize");

                string sidebarCriteria = string.Empty;
                if ((sideBarPredicate != null))
                {
                    sidebarCriteria = sideBarPredicate.ToString();
                }
                
                // The sidebar predicate text is used as the DataView RowFilter. With no predicate
                // the filter is an empty string, which keeps all current rows.
                var dv = new DataView(dt, sidebarCriteria, string.Empty, DataViewRowState.CurrentRows);

                if (dv.Count == 0)
                {
                    return null;
                }

                // The sort is set only after the emptiness check. ToTable then copies the rows in
                // this order, so truncation keeps the users with the most incidents.
                dv.Sort = DataSetReportColumns.IncidentsNum.ToString() + " DESC, " 
                    + DataSetReportColumns.User.ToString() + " ASC";

                // ToTable makes an independent copy, so the view and the source table can be
                // disposed right after.
                var resultTable = dv.ToTable(ExpectedTableName);

                dv.Dispose();
                dt.Dispose();

                // Rows are removed from the end. For example, with maxRows 1000 and 1003 rows, the
                // rows at indexes 1002, 1001 and 1000 go, leaving exactly 1000.
                if (resultTable.Rows.Count > maxRows)
                {
                    isOverMaxRows_ = true;
                    int numOfRows = resultTable.Rows.Count;

                    while (numOfRows > maxRows)
                    {
                        resultTable.Rows.RemoveAt(--numOfRows);
                    }
                }


                return new DataSet(ExpectedDataSetName)
                {
                    Tables = {resultTable}
                };
            }
            catch (Exception e)
            {
                tracer_.Error(e, "_selectOfflineDecryptions failed");
                throw SOperationAbortedException.FromException(e, Errors.UnknownErr);
            }
        }
        /// <summary>
        /// Combines the enabled sidebar filters with AND. A subsection left unchecked yields no
        /// predicate. The method returns null when neither is enabled, which the caller treats as
        /// no filter.
        /// </summary>
        private IPredicate GetSidebarPredicate_(IQueryBuilder builder)
        {
            IList<IPredicate> preds = new List<IPredicate>();
            IPredicate sizePred = sidebarBuilder_.GetPredicate(SectionId.SizeSection,
                SubSectionId.SizePred);
            IPredicate numPred = sidebarBuilder_.GetPredicate(SectionId.NumberSection,
                SubSectionId.NumberPred);
            if (sizePred != null)
            {
                preds.Add(sizePred);
            }
            if (numPred != null)
            {
                preds.Add(numPred);
            }

            if (preds.Count == 0)
            {
                return null;
            }
            return PredicateUtils.CombinePredicates(builder, preds, BinOperators.And);
        }

        public override void Dispose()
        {
            if (dsResults_ != null)
            {
                int i = dsResults_.Tables.Count;
                // Disposes the tables from last to first, then the data set itself, and finally
                // the base class.
                while (i > 0)
                {
                    dsResults_.Tables[--i].Dispose();
                }
                dsResults_.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// Created in InitGenerator for the report culture. It formats byte totals as readable
        /// storage sizes in FixFileSizeUnits_.
        /// </summary>
        private EventLocalizer eventLocalizer_;
    }
}
