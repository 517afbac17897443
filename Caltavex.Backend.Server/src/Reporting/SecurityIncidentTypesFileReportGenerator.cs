/*
 * Builds a file security incident report that counts file events by file type and by operation,
 * with every operation folded into read or write, and splits the counts into allowed and blocked
 * actions. GenerateReportDocument parses the filter XML and stores the action, order and size
 * choices in fields. It then builds sidebar predicates and runs three grouped queries against
 * dataeventsview, collecting the results in one DataSet. GenerateHtmlReport writes the frame page
 * and calls GenerateReportDocument with runFromGenerateHtml_ set, so per-row log queries are
 * built. It renders the layout while htmlLayoutItemCreated_ supplies drill-down links, then plants
 * filter metadata into the report head and writes the options frame. Row arrays filled during the
 * queries are read back by the layout callback, so both must come from the same run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Error = Caltavex.Utils.Exceptions.Errors;
using SOperationAborted = Caltavex.Utils.Exceptions.SOperationAbortedException;
using Caltavex.Backend.Console.Reporting;
using Caltavex.Common.Queries;

namespace Caltavex.Backend.Server.Reporting
{
    /// <summary>
    /// Per-run choices, the sidebar builder and the row-indexed arrays are instance fields, so two
    /// overlapping runs on one instance would overwrite each other's state.
    /// </summary>
    public class SecurityIncidentTypesFileReportGenerator : AbstractReportGenerator
    {
        #region consts

        #region GeneratorsID

        /// <summary>
        /// Target generator id placed in the second field of every TemplateURL payload, both in the
        /// per-row Index links and in the related-report hidden input.
        /// </summary>
        private abstract class GeneratorsID
        {
            public const string SecurityIncidentsCausersFiles = "SecurityIncidentsCausersFiles";
        };
        #endregion

        #region GeneratorsIDCommonControls
        /// <summary>
        /// Cast to int to form the third TemplateURL field, always used together with
        /// GeneratorsID.SecurityIncidentsCausersFiles.
        /// </summary>
        private abstract class GeneratorsIDCommonControls
        {
            public const ReportCommonControls SecurityIncidentsCausersFiles = ReportCommonControls.FilesLogDetails;
        };
        #endregion

        /// <summary>
        /// The member name itself is the attribute name read from the config element in
        /// InitGenerator, so renaming it changes the config key.
        /// </summary>
        private enum ConfigItems
        {
            maxBars
        }

        /// <summary>
        /// View named in the FROM clause of all three SELECTs and passed to the max-event-id
        /// predicate, so every table reads the same rows.
        /// </summary>
        private const string DataEventsTableName = "dataeventsview";
        /// <summary>
        /// Used when the config element has no maxBars attribute; maxBars_ is then passed to
        /// DecreaseTableRowToOthers for the top-types table.
        /// </summary>
        private const int DefaultMaxBars = 5;

        #region SiderBarConsts
        /// <summary>
        /// Root id of the sidebar XML and also the first variable part of every ControlTemplate id,
        /// so filter element names change if it changes.
        /// </summary>
        private const string SidebarID = "incidentssb";

        #region SectionId
        /// <summary>
        /// These ids appear both in SidebarXmlFragment_ and in ControlTemplate lookups and
        /// GetPredicate calls, so every use must keep the same text.
        /// </summary>
        private abstract class SectionId
        {
            public const string SizeSection = "SizeSection";
            public const string WriteSection = "WriteSection";
            public const string ReadSection = "ReadSection";
        }
        #endregion
        #region SubSectionId
        /// <summary>
        /// Subsection ids pick predicates out of sidebarBuilder_ and form the third variable part
        /// of ControlTemplate ids, next to the matching SectionId.
        /// </summary>
        private abstract class SubSectionId
        {
            public const string SizePred = "SizePred";
            public const string WritePred = "WritePred";
            public const string ReadPred = "ReadPred";
        }
        #endregion

        /// <summary>
        /// Builds the element name of one sidebar control inside the filter's specific node: the
        /// control prefix, then sidebar id, section, subsection and a last part, all joined by
        /// SidebarControlsIdSeparator. The last part is an option name for the size box, such as
        /// Enabled or Value, or a numeric file type for the read and write checkboxes built in
        /// FixTypeColumn_.
        /// </summary>
        private readonly string ControlTemplate = ProtectorReport.SpecificControlPrefix + ProtectorReport.SidebarControlsIdSeparator + "{0}" +
                                                    ProtectorReport.SidebarControlsIdSeparator + "{1}" +
                                                    ProtectorReport.SidebarControlsIdSeparator + "{2}" +
                                                    ProtectorReport.SidebarControlsIdSeparator + "{3}";

        #region Sidebar

        /// <summary>
        /// Passed through string.Format, so both default="{0}" attributes get the same True or
        /// False text, and any literal brace added here would have to be doubled. It declares a
        /// size box on FileSize (GT, MegaByte base unit, unchecked, value 1) and read and write
        /// checkbox lists over RawBuiltinFileTypeGroups, each scoped by FileOperation values.
        /// </summary>
        private const string SidebarXmlFragment_ = "<sideBarBuilder id=\"" + SidebarID + "\">" + //SidebarID
                                                  "<!--Avoid spaces in hide-->" +
                                                  "  <section id=\"" + SectionId.SizeSection + "\" titleKey=\"FilesSizeTitle\" type=\"\">" + //Section
                                                  "      <subsection id=\"" + SubSectionId.SizePred + "\" text=\"RestrictionText\" text2=\"Unit\" " + //SubSection
                                                  "predType=\"Caltavex.Backend.Server.Reporting.StorageSizeBasedPredicator\" predAssembly=\"Backend.Server\" " + //PredType and assembly
                                                  "          control=\"CheckedTextBox\" column=\"FileSize\" " +
                                                  "baseUnit=\"MegaByte\" binOp=\"GT\" default=\"false\" default2=\"1\"/>" +
                                                  "  </section>" +
                                                  "  <section id=\"" + SectionId.WriteSection + "\" titleKey=\"WriteTitle\" type=\"Collapsable, Checkbox\">" + //Section
                                                  "      <subsection id=\"" + SubSectionId.WritePred + "\" text=\"\" " + //SubSection
                                                  "predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\"" +
                                                  "          control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinFileTypeGroups\" enumAssembly=\"Common\" hide=\"Unspecified\"" +
                                                  " column=\"FileType\" logScope=\"Write,WriteEncrypted,Burning,BurningUnencrypted\"" +
                                                  " scopeColumn =\"FileOperation\" scopeEnumType = \"Caltavex.Common.Events.Event+FileOperations" +
                                                  "\" scopeEnumAssembly =\"Common\" default=\"{0}\"/>" +
                                                  "  </section>" +
                                                  "  <section id=\"" + SectionId.ReadSection + "\" titleKey=\"ReadTitle\" type=\"Collapsable, Checkbox\">" + //Section
                                                  "      <subsection id=\"" + SubSectionId.ReadPred + "\" text=\"\" " + //SubSection
                                                  "predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\"" +
                                                  "          control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinFileTypeGroups\" enumAssembly=\"Common\" hide=\"Unspecified\"" +
                                                  " column=\"FileType\" logScope=\"Read,ReadEncrypted\" " +
                                                        " scopeColumn =\"FileOperation\" scopeEnumType = \"Caltavex.Common.Events.Event+FileOperations" +
                                                        "\" scopeEnumAssembly =\"Common\" default=\"{0}\"/>" +
                                                  "  </section></sideBarBuilder>";

        #endregion
        #endregion

        /// <summary>
        /// Alias for the summed FileSize before formatting. FixFileSizeUnits_ reads it to fill the
        /// display column, and AllSecurityData sorts on it when ordering by size.
        /// </summary>
        private const string OriginalSizeColumn = "OriginalSizeColumn";

        /// <summary>
        /// Dataset and table names that the layout receives through SetReportDatasource.
        /// SelectReportDataSet_ also looks up tables by these names when it builds the relation.
        /// </summary>
        private const string ExpectedAllSecurityDataTableName = "AllSecurityData";
        private const string ExpectedAllSecurityTypesTableName = "AllSecurityTypes";
        private const string ExpectedTopSecurityTypesTableName = "TopSecurityTypes";
        private const string ExpectedDataSetName = "SecurityIncidentTypesFileReportDS";

        /// <summary>
        /// Columns of AllSecurityTypes. Action and Count are query aliases, and Type is added
        /// afterwards by FixTypeColumn_ from FileType and Operation.
        /// </summary>
        private enum SecurityTypesTableColumns
        {
            Type,
            Action,
            Count
        }

        /// <summary>
        /// Columns of TopSecurityTypes. Allowed and Blocked are the SUM aliases of the pivot query,
        /// and Type is added later by FixTypeColumn_.
        /// </summary>
        private enum SecurityTopTypesTableColumns
        {
            Type,
            Allowed,
            Blocked
        };

        //index is the row number in the table
        private enum SecurityDataTableColumns
        {
            /// <summary>
            /// Index (0) and Type (1) are also the identifiers matched in htmlLayoutItemCreated_,
            /// so reordering these members changes which callback branch a column takes; the other
            /// names are aliases or added columns.
            /// </summary>
            Index,
            Type,
            Total,
            TotalFileSize,
            Users,
            Machines,
            ViewLogs
        }

        #region Strings
        /// <summary>
        /// Each constant's value is the resource key passed to LocalizationUtils.GetString, so it
        /// must equal the resource entry name character for character.
        /// </summary>
        private abstract class Strings
        {
            public const string SecurityIncidentsTypesFileReport_Title = "SecurityIncidentsTypesFileReport_Title";
            public const string SecurityIncidentsTypesFileReport_BlockTitle = "SecurityIncidentsTypesFileReport_BlockTitle";
            public const string SecurityIncidentsTypesFileReport_DefaultDescription = "SecurityIncidentsTypesFileReport_DefaultDescription";

            public const string SecurityIncidentsTypesFileReport_SpecificFrameTitle = "SecurityIncidentsTypesFileReport_SpecificFrameTitle";
            public const string SecurityIncidentsTypesFileReport_SpecificFrameDescription = "SecurityIncidentsTypesFileReport_SpecificFrameDescription";
            public const string SecurityIncidentsTypesFileReport_ProtectorSecurityAction = "SecurityIncidentsTypesFileReport_ProtectorSecurityAction";
            public const string SecurityIncidentsTypesFileReport_RbAllText = "SecurityIncidentsTypesFileReport_RbAllText";
            public const string SecurityIncidentsTypesFileReport_RbBlockedText = "SecurityIncidentsTypesFileReport_RbBlockedText";
            public const string SecurityIncidentsTypesFileReport_RbAllowedText = "SecurityIncidentsTypesFileReport_RbAllowedText";
            public const string SecurityIncidentsTypesFileReport_RelatedReportsTitle = "SecurityIncidentsTypesFileReport_RelatedReportsTitle";
            public const string SecurityIncidentsTypesFileReport_RelatedReportName = "SecurityIncidentsTypesFileReport_RelatedReportName";
            public const string SecurityIncidentsTypesFileReport_IncidentsTypeCaption = "SecurityIncidentsTypesFileReport_IncidentsTypeCaption";
            public const string SecurityIncidentsTypesFileReport_IncidentsNumberCaption = "SecurityIncidentsTypesFileReport_IncidentsNumberCaption";
            public const string SecurityIncidentsTypesFileReport_IncidentsUsersNumberCaption = "SecurityIncidentsTypesFileReport_IncidentsUsersNumberCaption";
            public const string SecurityIncidentsTypesFileReport_IncidentsComputersNumberCaption = "SecurityIncidentsTypesFileReport_IncidentsComputersNumberCaption";
            public const string SecurityIncidentsTypesFileReport_ViewLogsCaption = "SecurityIncidentsTypesFileReport_ViewLogsCaption";
            public const string SecurityIncidentsTypesFileReport_ViewLogs = "SecurityIncidentsTypesFileReport_ViewLogs";
            public const string SecurityIncidentsTypesFileReport_TotalFileSizeCaption = "SecurityIncidentsTypesFileReport_TotalFileSizeCaption";
            public const string SecurityIncidentsTypesFileReport_Total = "SecurityIncidentsTypesFileReport_Total";
            public const string SecurityIncidentsTypesFileReport_BlockedLegend = "SecurityIncidentsTypesFileReport_BlockedLegend";
            public const string SecurityIncidentsTypesFileReport_AllowdLegend = "SecurityIncidentsTypesFileReport_AllowdLegend";
            public const string SecurityIncidentsTypesFileReport_ProtectorSecurityOrderBy = "SecurityIncidentsTypesFileReport_ProtectorSecurityOrderBy";
            public const string SecurityIncidentsTypesFileReport_RbOrderNumberText = "SecurityIncidentsTypesFileReport_RbOrderNumberText";
            public const string SecurityIncidentsTypesFileReport_RbOrderSizeText = "SecurityIncidentsTypesFileReport_RbOrderSizeText";
        }
        #endregion

        #region SpecificFrame
        private abstract class SpecificFrame
        {
            /// <summary>
            /// Hidden input inserted into the report frame. The options-frame link reaches it by
            /// id, and its value carries the related-report drill-down payload.
            /// </summary>
            public static readonly string RelatedListHiddenInput = @"   <input type='hidden' id='#HIDDEN_INPUT_NAME#' value = '#LINK_REFERENCE#'/>";

            /// <summary>
            /// Options-frame body that GenerateHtmlReport fills with StringBuilder.Replace. Replace
            /// changes every occurrence, so one call fills #RB_GROUP# or #RB_ORDER_GROUP# on all
            /// radios of that group. The radio text tokens end without a closing '#', and their
            /// constants use the same spelling.
            /// </summary>
            public static readonly string SpecificFrameBody = @"<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
                                                               "<font face='verdana' size='2px'>" +
                                                               "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'> " +
                                                               " <tr bgcolor='GrayText'>" +
                                                               "  <td nowrap align='left' height='20px'>" +
                                                               "   <p><font COLOR='White'><b>#TITLE#" + @"&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
                                                               "  </td>" +
                                                               " </tr> " +
                                                               " <tr bgcolor='White'>" +
                                                               "  <td align='left' ><font size='1px'>#DESCRIPTION#</font></td>" +
                                                               " </tr> " +
                                                               " <tr bgcolor = #E0E1E3>" +
                                                               "  <td nowrap align='left' height='20px' style='padding-left:2px' >#ACTIONS_TITLE#" + @"&nbsp;&nbsp;&nbsp;&nbsp;</td>" +
                                                               " </tr> " +
                                                               " <tr>" +
                                                               "  <td nowrap align ='left'>" +
                                                               "   <input type = 'radio' name='#RB_GROUP#' id = '#RB_ALL_ID#' #RB_ALL_CHECKED# >#RB_ALL_TEXT" +
                                                               "  </td>" +
                                                               " </tr> " +
                                                               " </tr> " +
                                                               " <tr>" +
                                                               "  <td nowrap align ='left'>" +
                                                               "   <input type = 'radio' name='#RB_GROUP#' id = '#RB_BLOCKED_ID#' #RB_BLOCKED_CHECKED# >#RB_BLOCKED_TEXT" +
                                                               "  </td>" +
                                                               " </tr> " +
                                                               " </tr> " +
                                                               " <tr>" +
                                                               "  <td nowrap align ='left'>" +
                                                               "   <input type = 'radio' name='#RB_GROUP#' id = '#RB_ALLOWED_ID#' #RB_ALLOWED_CHECKED# >#RB_ALLOWED_TEXT" +
                                                               "  </td>" +
                                                               " </tr> " +
                                                               " <tr>" +
                                                               "  <td height='2px' style='font-size:1px'>" + @"&nbsp;</td>" +
                                                               " </tr>" +
                                                               "</table>" +
                                                               "#SIDE_BAR_SEGMENT#" +
                                                               "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'> " +
                                                               " <tr bgcolor = #E0E1E3>" +
                                                               "  <td nowrap align='left' height='20px' style='padding-left:2px'>#ORDER_TITLE#" + @"&nbsp;&nbsp;&nbsp;&nbsp;</td>" +
                                                               " </tr> " +
                                                               " <tr>" +
                                                               "  <td nowrap align ='left'>" +
                                                               "   <input type = 'radio' name='#RB_ORDER_GROUP#' id = '#RB_NUMBER_ID#' #RB_NUMBER_CHECKED# >#RB_NUMBER_TEXT" +
                                                               "  </td>" +
                                                               " </tr> " +
                                                               " </tr> " +
                                                               " <tr>" +
                                                               "  <td nowrap align ='left'>" +
                                                               "   <input type = 'radio' name='#RB_ORDER_GROUP#' id = '#RB_SIZE_ID#' #RB_SIZE_CHECKED# >#RB_SIZE_TEXT" +
                                                               "  </td>" +
                                                               " </tr> " +
                                                               " </tr> " +
                                                               " <tr>" +
                                                               "  <td nowrap height='2px' style='font-size:1px'>" + @"&nbsp;</td>" +
                                                               " </tr>" +
                                                               "</table>" +
                                                                "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'> " +
                                                                " <tr bgcolor = GrayText>" +
                                                                "  <td nowrap align='left' >" +
                                                                "   <p><font COLOR='White'><b>#RELATED_TITLE#" + @"&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
                                                                "  </td>" +
                                                                " </tr> " +
                                                                " <tr bgcolor = White>" +
                                                                "  <td align='left' >" +
                                                                "   <a href='#HIDDEN_INPUT_NAME#'>#LINK_TITLE#</a>" +
                                                                "  </td>" +
                                                                " </tr>" +
                                                                "</table>" +
                                                                "</font></body>";

            /// <summary>
            /// Each value must equal its token in SpecificFrameBody or RelatedListHiddenInput
            /// exactly. LinkHiddenInputNamePlaceHolder occurs in both templates, and
            /// LinkReferencePlaceHolder only in the hidden input. No token occurs inside another,
            /// so the order of the Replace calls does not matter.
            /// </summary>
            public const string TitlePlaceHolder = "#TITLE#";
            public const string DescriptionPlaceHolder = "#DESCRIPTION#";
            public const string RBTitlePlaceHolder = "#ACTIONS_TITLE#";
            public const string ActionsRadioGroupNamePlaceHolder = "#RB_GROUP#";
            public const string RbAllIdPlaceHolder = "#RB_ALL_ID#";
            public const string RbBlockedIdPlaceHolder = "#RB_BLOCKED_ID#";
            public const string RbAllowedIdPlaceHolder = "#RB_ALLOWED_ID#";
            public const string RbAllCheckedPlaceHolder = "#RB_ALL_CHECKED#";
            public const string RbBlockedCheckedPlaceHolder = "#RB_BLOCKED_CHECKED#";
            public const string RbAllowedCheckedPlaceHolder = "#RB_ALLOWED_CHECKED#";
            /// <summary>
            /// These three and the two order text tokens have no trailing '#', matching the
            /// template; adding one here alone would leave the token unreplaced.
            /// </summary>
            public const string RbAllTextPlaceHolder = "#RB_ALL_TEXT";
            public const string RbBlockedTextPlaceHolder = "#RB_BLOCKED_TEXT";
            public const string RbAllowedTextPlaceHolder = "#RB_ALLOWED_TEXT";
            public const string RelatedTitlePlaceHolder = "#RELATED_TITLE#";
            public const string SidebarPlaceHolder = "#SIDE_BAR_SEGMENT#";
            public const string LinkHiddenInputNamePlaceHolder = "#HIDDEN_INPUT_NAME#";
            public const string LinkTitlePlaceHolder = "#LINK_TITLE#";
            public const string LinkReferencePlaceHolder = "#LINK_REFERENCE#";

            public const string RBOrderTitlePlaceHolder = "#ORDER_TITLE#";
            public const string OrderRadioGroupNamePlaceHolder = "#RB_ORDER_GROUP#";
            public const string RbNumberIdPlaceHolder = "#RB_NUMBER_ID#";
            public const string RbSizeIdPlaceHolder = "#RB_SIZE_ID#";
            public const string RbNumberCheckedPlaceHolder = "#RB_NUMBER_CHECKED#";
            public const string RbSizeCheckedPlaceHolder = "#RB_SIZE_CHECKED#";
            public const string RbNumberTextPlaceHolder = "#RB_NUMBER_TEXT";
            public const string RbSizeTextPlaceHolder = "#RB_SIZE_TEXT";
        }
        #endregion

        #region SpecificControlsIds
        /// <summary>
        /// Ids of the options-frame radio inputs. The filter's specific node carries child elements
        /// with these names, which GenerateReportDocument and prepareAndPlantReportHtmlHead_ read
        /// with SelectSingleNode.
        /// </summary>
        private abstract class SpecificControlsIds
        {
            public readonly static string RadioButtonAllActionsId = ProtectorReport.SpecificControlPrefix + "RbAllActions";
            public readonly static string RadioButtonBlockedActionsId = ProtectorReport.SpecificControlPrefix + "RbBlockedActions";
            public readonly static string RadioButtonAllowedActionsId = ProtectorReport.SpecificControlPrefix + "RbAllowedActions";
            public const string RadioButtonsActionsGroupName = "actions";
            public readonly static string RadioButtonOrderNumberId = ProtectorReport.SpecificControlPrefix + "RbOrderNumber";
            public readonly static string RadioButtonOrderSizeId = ProtectorReport.SpecificControlPrefix + "RbOrderSize";
            public const string RadioButtonsOrderGroupName = "Orders";
        }
        #endregion

        /// <summary>
        /// Action filter chosen in the options frame. It drives the event-id predicate, the
        /// metadata entry 1 event list, the report title, the legends and which radio is rendered
        /// checked.
        /// </summary>
        private enum RadioButtonsStates
        {
            AllSelected,
            BlockedSelected,
            AllowedSelected
        }

        /// <summary>
        /// Row order of AllSecurityData: by incident Total or by summed file size, both descending.
        /// </summary>
        private enum RadioButtonsOrderStates
        {
            NumberSelected,
            SizeSelected
        }

        private enum FileSizeUnits
        {
            B = (int)StorageSizeUnits.B,
            KB = (int)StorageSizeUnits.KB,
            MB = (int)StorageSizeUnits.MB,
            GB = (int)StorageSizeUnits.GB
        }

        /// <summary>
        /// Positions in the second dimension of logsQueryList_.
        /// </summary>
        private enum logsQueryColumn
        {
            LogQuery,
            IdLink
        }
        #endregion

        /// <summary>
        /// Drill-down payload: filter fragment, target generator id and common-control number, each
        /// preceded by DrillDownDataSeperator.
        /// </summary>
        private readonly string TemplateURL = ProtectorReport.DrillDownDataSeperator + "{0}" + ProtectorReport.DrillDownDataSeperator +
                                               "{1}" + ProtectorReport.DrillDownDataSeperator + "{2}";

        /// <summary>
        /// Set on every GenerateReportDocument call. When neither the All nor the Allowed element
        /// holds "true", it falls through to BlockedSelected.
        /// </summary>
        private RadioButtonsStates rbState_;
        private RadioButtonsOrderStates rbOrderState_;
        /// <summary>
        /// Raw size text when the size checkbox is on, otherwise empty. A non-empty value adds a
        /// FileSize filter to metadata entry 1 through getQueryFileSize_.
        /// </summary>
        private string fileSizeValue_ = string.Empty;

        /// <summary>
        /// Created anew by each GenerateReportDocument call from the filter. GenerateHtmlReport
        /// calls ToHtml on it afterwards, so that call has to run first.
        /// </summary>
        private PredicateSideBarBuilder sidebarBuilder_;

        /// <summary>
        /// One filter fragment per AllSecurityData row, at the zero-based row position.
        /// FixTypeColumn_ fills it, and the Index branch of htmlLayoutItemCreated_ reads it.
        /// </summary>
        private string[] controlsNameArray_;
        /// <summary>
        /// Pairs of log query XML and link id for each AllSecurityData row, at the same positions
        /// as controlsNameArray_. They are filled only while runFromGenerateHtml_ is true.
        /// </summary>
        private string[,] logsQueryList_;

        /// <summary>
        /// True only while GenerateHtmlReport is inside its GenerateReportDocument call, so plain
        /// document generation skips building the log query list.
        /// </summary>
        private bool runFromGenerateHtml_;
        /// <summary>
        /// Row limit handed to DecreaseTableRowToOthers for the top-types table.
        /// </summary>
        private int maxBars_;
        /// <summary>
        /// Formats storage sizes and size unit captions in cultureInfo_.
        /// </summary>
        private EventLocalizer eventLocalizer_;

        /// <summary>
        /// config_ and cultureInfo_ are read only after the base call. A maxBars attribute that is
        /// not an integer makes Convert.ToInt32 throw here.
        /// </summary>
        public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
        {
            base.InitGenerator(tracer, layout, description, config);
            maxBars_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxBars.ToString(), DefaultMaxBars.ToString()));

            eventLocalizer_ = new EventLocalizer(cultureInfo_);
        }

        /// <summary>
        /// Writes the frame page, fills the data and report frame, edits that frame's HTML, then
        /// writes the options frame. The options frame depends on rbState_, rbOrderState_ and
        /// sidebarBuilder_ set by GenerateReportDocument earlier in the same call. Any failure is
        /// logged and rethrown as SOperationAborted.
        /// </summary>
        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
            try
            {
                StringBuilder mainHtml = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
                // Frame widths are percentages summing to 100. With controlsFrameWidth_ at 25 the
                // report frame gets 75.
                int reportFrameSize = 100 - controlsFrameWidth_;
                mainHtml.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
                mainHtml.Replace("#REPORT_SIZE#", reportFrameSize.ToString());
                mainHtml.Replace("#BORDER_SIZE#", "5");

                File.WriteAllText(filePath, mainHtml.ToString(), System.Text.Encoding.UTF8);

                // The report frame file sits next to filePath, named by ReportsFrameName plus the
                // HTML extension, and is later edited in place.
                string reportPath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

                // The flag makes getExpectedAllSecurityDataTable_ fill logsQueryList_, which the
                // layout callback needs during GenerateHtml below.
                runFromGenerateHtml_ = true;
                GenerateReportDocument(filter, true, dbMng);
                runFromGenerateHtml_ = false;

                // The handler is attached only for this render, so other uses of the shared layout
                // never call back into this generator.
                reportLayout_.HtmlLayoutItemCreated += htmlLayoutItemCreated_;
                reportLayout_.GenerateHtml(reportPath);
                reportLayout_.HtmlLayoutItemCreated -= htmlLayoutItemCreated_;
                ReportingUtils.AlignHtmlToCenter(reportPath);

                // Must follow GenerateHtml and AlignHtmlToCenter, because it reads and rewrites
                // the report file they produced.
                prepareAndPlantReportHtmlHead_(reportPath, filter);

                string specificControlsPath =
                    Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

                StringBuilder specificFrame = new StringBuilder(SpecificFrame.SpecificFrameBody);

                specificFrame.Replace(SpecificFrame.TitlePlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_SpecificFrameTitle));
                specificFrame.Replace(SpecificFrame.DescriptionPlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_SpecificFrameDescription));
                specificFrame.Replace(SpecificFrame.RBTitlePlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_ProtectorSecurityAction));
                specificFrame.Replace(SpecificFrame.ActionsRadioGroupNamePlaceHolder, SpecificControlsIds.RadioButtonsActionsGroupName);
                specificFrame.Replace(SpecificFrame.RbAllIdPlaceHolder, SpecificControlsIds.RadioButtonAllActionsId);
                specificFrame.Replace(SpecificFrame.RbBlockedIdPlaceHolder, SpecificControlsIds.RadioButtonBlockedActionsId);
                specificFrame.Replace(SpecificFrame.RbAllowedIdPlaceHolder, SpecificControlsIds.RadioButtonAllowedActionsId);
                // Exactly one action radio gets "checked", since rbState_ holds a single value;
                // the other two tokens become empty.
                specificFrame.Replace(SpecificFrame.RbAllCheckedPlaceHolder, (rbState_ == RadioButtonsStates.AllSelected) ? "checked" : string.Empty);
                specificFrame.Replace(SpecificFrame.RbBlockedCheckedPlaceHolder,
                    (rbState_ == RadioButtonsStates.BlockedSelected) ? "checked" : string.Empty);
                specificFrame.Replace(SpecificFrame.RbAllowedCheckedPlaceHolder,
                    (rbState_ == RadioButtonsStates.AllowedSelected) ? "checked" : string.Empty);
                specificFrame.Replace(SpecificFrame.RbAllTextPlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_RbAllText));
                specificFrame.Replace(SpecificFrame.RbBlockedTextPlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_RbBlockedText));
                specificFrame.Replace(SpecificFrame.RbAllowedTextPlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_RbAllowedText));

                specificFrame.Replace(SpecificFrame.RBOrderTitlePlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_ProtectorSecurityOrderBy));
                specificFrame.Replace(SpecificFrame.OrderRadioGroupNamePlaceHolder, SpecificControlsIds.RadioButtonsOrderGroupName);
                specificFrame.Replace(SpecificFrame.RbNumberIdPlaceHolder, SpecificControlsIds.RadioButtonOrderNumberId);
                specificFrame.Replace(SpecificFrame.RbSizeIdPlaceHolder, SpecificControlsIds.RadioButtonOrderSizeId);
                // Likewise exactly one order radio is checked, following rbOrderState_.
                specificFrame.Replace(SpecificFrame.RbNumberCheckedPlaceHolder, (rbOrderState_ == RadioButtonsOrderStates.NumberSelected) ? "checked" : string.Empty);
                specificFrame.Replace(SpecificFrame.RbSizeCheckedPlaceHolder, (rbOrderState_ == RadioButtonsOrderStates.SizeSelected) ? "checked" : string.Empty);
                specificFrame.Replace(SpecificFrame.RbNumberTextPlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_RbOrderNumberText));
                specificFrame.Replace(SpecificFrame.RbSizeTextPlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_RbOrderSizeText));

                // The sidebar HTML reflects the specific node of the filter passed to
                // GenerateReportDocument, including which read and write types are checked.
                specificFrame.Replace(SpecificFrame.SidebarPlaceHolder, sidebarBuilder_.ToHtml());
                specificFrame.Replace(SpecificFrame.RelatedTitlePlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_RelatedReportsTitle));
                // The link target is the separator plus "RelatedLink1", the same id that
                // prepareAndPlantReportHtmlHead_ gives the hidden input in the report frame.
                specificFrame.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder, ProtectorReport.DrillDownDataSeperator + "RelatedLink1");
                specificFrame.Replace(SpecificFrame.LinkTitlePlaceHolder,
                    LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsTypesFileReport_RelatedReportName));

                // The filled body goes into the shared specific-frame page template at its #BODY#
                // token.
                StringBuilder specificHtml = new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);
                specificHtml.Replace("#BODY#", specificFrame.ToString());

                File.WriteAllText(specificControlsPath, specificHtml.ToString(), System.Text.Encoding.UTF8);

            }
            catch (Exception ex)
            {
                // Covers every step, including file writes and a failing GenerateReportDocument,
                // which is already an SOperationAborted and gets wrapped again here.
                tracer_.Error(ex, "GenerateHtmlReport failed");
                throw SOperationAborted.FromException(ex, Error.ErrorGeneral);
            }
        }

        /// <summary>
        /// Row i of the array matches row i of the sorted AllSecurityData table, which
        /// FixTypeColumn_ later numbers i+1. It must run before FixTypeColumn_ removes the FileType
        /// and Operation columns that these helpers read.
        /// </summary>
        private void generateDeviceLists_(DataTable typesTable)
        {
            logsQueryList_ = new string[typesTable.Rows.Count, 2];
            for (int i = 0; i < typesTable.Rows.Count; i++)
            {
                string logQuery = createRowLogQuery_(typesTable.Rows[i]);
                logsQueryList_[i, (int)logsQueryColumn.LogQuery] = logQuery;

                string id = createDeviceQueryLinkId_(typesTable.Rows[i]);
                logsQueryList_[i, (int)logsQueryColumn.IdLink] = id;
            }
        }

        /// <summary>
        /// Builds a file-log query configuration that filters FileType to this row's value and
        /// returns it as XML text. The Query object only gives context to the filter helper, and
        /// the write is made while the configuration's modification lock is held.
        /// </summary>
        private string createRowLogQuery_(DataRow tableRow)
        {
            Query query = Query.Create(DataSource.Types.FileLog, (long)DataSource.SuperTypes.Generic);
            IConfiguration configuration = new ReadWriteMemoryConfiguration();
            configuration.AcquireModificationLock();
            // The cell is read through ToString and Convert.ToInt64. A null cell would give an
            // empty string, which Convert.ToInt64 rejects with a FormatException.
            configuration[FileEventsProperties.FileType.ToString()] = ReportingUtils.InitilizeEnumerationFilter(query, FileEventsProperties.FileType.ToString(), new long[] { Convert.ToInt64(tableRow[FileEventsProperties.FileType.ToString()].ToString()) });
            configuration.ReleaseModificationLock();
            return XmlUtils.ToString(ConfigurationUtils.ToXml(configuration).DocumentElement);
        }

        /// <summary>
        /// Returns the metadata key list for this row's link. Entry "1" (event ids and size) always
        /// comes first, then "2" for the read-like operations or "3" for the write-like ones,
        /// matching the keys created by createMetaDataQueryLinkList_.
        /// </summary>
        private string createDeviceQueryLinkId_(DataRow tableRow)
        {
            Caltavex.Common.Events.Event.FileOperations operation = (Caltavex.Common.Events.Event.FileOperations)Convert.ToInt64(tableRow["Operation"].ToString());
            string idLink = string.Empty;
            // Produces separator, control id plus "1", separator, control id plus the chosen key.
            // For a Read row the last part becomes the control id followed by "2".
            string templateIden = ProtectorReport.FileLogsLinkDataSeperator + ProtectorReport.QueryBodyMetadataControlId + "1" + ProtectorReport.FileLogsLinkDataSeperator + ProtectorReport.QueryBodyMetadataControlId + "{0}";
            // The query folds every operation to Read or Write, so only those cases arise from
            // this table. Any other value would leave the id empty.
            switch (operation)
            {
                case Caltavex.Common.Events.Event.FileOperations.Read:
                case Caltavex.Common.Events.Event.FileOperations.ReadEncrypted:
                case Caltavex.Common.Events.Event.FileOperations.Delete:
                    idLink = string.Format(templateIden, "2");
                    break;
                case Caltavex.Common.Events.Event.FileOperations.Write:
                case Caltavex.Common.Events.Event.FileOperations.WriteEncrypted:
                case Caltavex.Common.Events.Event.FileOperations.Burning:
                case Caltavex.Common.Events.Event.FileOperations.BurningUnencrypted:
                case Caltavex.Common.Events.Event.FileOperations.Rename:
                    idLink = string.Format(templateIden, "3");
                    break;
            }
            return idLink;
        }

        /// <summary>
        /// Returns three numbered filter configurations as XML, keyed "1", "2" and "3". Entry 1
        /// holds the event ids for the chosen action and the optional size limit, entry 2 holds
        /// read, read-encrypted and delete, and entry 3 holds the write-like operations. The row
        /// link ids from createDeviceQueryLinkId_ point at these keys.
        /// </summary>
        private IDictionary createMetaDataQueryLinkList_()
        {
            IDictionary metaDataLinkList = new Hashtable();

            long[] eventIdsFilter;
            Caltavex.Common.Queries.Query allowedLogQuery = Query.Create(DataSource.Types.FileLog, (long)DataSource.SuperTypes.Generic);
            IConfiguration configuration = new ReadWriteMemoryConfiguration();
            configuration.AcquireModificationLock();
            // Allowed adds write-allowed and temporarily-allowed ids, Blocked adds only
            // write-blocked, and All adds all three.
            if(rbState_ == RadioButtonsStates.AllowedSelected)
            {
                eventIdsFilter = new long[] { Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteAllowed), 
                                              Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileOperationTemporarilyAllowed)
                                            };
            }
            else if (rbState_ == RadioButtonsStates.BlockedSelected)
            {
                eventIdsFilter = new long[] { Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteBlocked) };
            }
            else
            {
                eventIdsFilter = new long[] { Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteAllowed), 
                                              Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileOperationTemporarilyAllowed),
                                              Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteBlocked)
                                            };
            }
            configuration[FileEventsProperties.EventId.ToString()] = ReportingUtils.InitilizeEnumerationFilter(allowedLogQuery, FileEventsProperties.EventId.ToString(), eventIdsFilter);
            // The size filter is added only when the size checkbox was on and a value was read.
            // getQueryFileSize_ returns the number together with its unit.
            if (fileSizeValue_ != string.Empty)
            {
                StorageSizeUnits fileUnit;
                long fileSize = getQueryFileSize_(out fileUnit);
                configuration[FileEventsProperties.FileSize.ToString()] = ReportingUtils.InitilizeStorageFilter(allowedLogQuery, FileEventsProperties.FileSize.ToString(), fileSize, fileUnit);
            }
            configuration.ReleaseModificationLock();
            metaDataLinkList.Add("1", XmlUtils.ToString(ConfigurationUtils.ToXml(configuration).DocumentElement));

            // Each entry uses a fresh configuration, so the operation lists in entries 2 and 3
            // carry neither the event ids nor the size of entry 1.
            configuration = new ReadWriteMemoryConfiguration();
            configuration.AcquireModificationLock();
            configuration[FileEventsProperties.FileOperation.ToString()] = ReportingUtils.InitilizeEnumerationFilter(allowedLogQuery, FileEventsProperties.FileOperation.ToString(), new long[] { Convert.ToInt64(Caltavex.Common.Events.Event.FileOperations.Read), 
                                                                                                                                                                                                Convert.ToInt64(Caltavex.Common.Events.Event.FileOperations.ReadEncrypted), 
                                                                                                                                                                                                Convert.ToInt64(Caltavex.Common.Events.Event.FileOperations.Delete) 
                                                                                                                                                                                              });
            configuration.ReleaseModificationLock();
            metaDataLinkList.Add("2", XmlUtils.ToString(ConfigurationUtils.ToXml(configuration).DocumentElement));

            configuration = new ReadWriteMemoryConfiguration();
            configuration.AcquireModificationLock();
            configuration[FileEventsProperties.FileOperation.ToString()] = ReportingUtils.InitilizeEnumerationFilter(allowedLogQuery, FileEventsProperties.FileOperation.ToString(), new long[] { Convert.ToInt64(Caltavex.Common.Events.Event.FileOperations.Write), 
                                                                                                                                                                                                Convert.ToInt64(Caltavex.Common.Events.Event.FileOperations.WriteEncrypted), 
                                                                                                                                                                                                Convert.ToInt64(Caltavex.Common.Events.Event.FileOperations.Burning),
                                                                                                                                                                                                Convert.ToInt64(Caltavex.Common.Events.Event.FileOperations.BurningUnencrypted),
                                                                                                                                                                                                Convert.ToInt64(Caltavex.Common.Events.Event.FileOperations.Rename) 
                                                                                                                                                                                              });
            configuration.ReleaseModificationLock();
            metaDataLinkList.Add("3", XmlUtils.ToString(ConfigurationUtils.ToXml(configuration).DocumentElement));

            return metaDataLinkList;
        }

        private long getQueryFileSize_(out StorageSizeUnits fileUnit)
        {
            long queryFileSize;
            if (long.TryParse(fileSizeValue_, out queryFileSize))
            {
                fileUnit = StorageSizeUnits.MB;
            }
            else
            {
                double doubleFileSize = Convert.ToDouble(fileSizeValue_) * (double)StorageSizeUnits.KB;
                string roundedFileSize = doubleFileSize.ToString();
                // A product with a fraction fails the integer parse and is rounded instead.
                // Math.Round defaults to rounding half to even, so 1536.5 becomes 1536 and 1537.5
                // becomes 1538.
                if (!long.TryParse(roundedFileSize, out queryFileSize))
                {
                    roundedFileSize = Math.Round(doubleFileSize).ToString();
                }

                queryFileSize = long.Parse(roundedFileSize);
                fileUnit = StorageSizeUnits.KB;
            }
            return queryFileSize;
        }

        /// <summary>
        /// Inserts the related-report hidden input into the report file. It then reduces the
        /// filter's specific node to the action radios and the size box elements, and plants that
        /// trimmed filter with the metadata entries into the report head.
        /// </summary>
        private void prepareAndPlantReportHtmlHead_(string reportPath, string filter)
        {
            XmlDocument filterDocument = XmlUtils.LoadXml(filter);
            XmlElement filterRoot = filterDocument.DocumentElement;
            XmlElement specific = (XmlElement)XmlUtils.GetNode(filterRoot, "specific");
            string sideBarControlID = string.Empty;

            // Built before the specific node is trimmed, so the related report receives every
            // selection, including the order radios and the read and write checkboxes.
            string reportFilterLink = genereateReportFilterLink_(specific);

            StringBuilder listXmlXslFrag = new StringBuilder(SpecificFrame.RelatedListHiddenInput);
            listXmlXslFrag.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder, "RelatedLink1");
            listXmlXslFrag.Replace(SpecificFrame.LinkReferencePlaceHolder, string.Format(TemplateURL, reportFilterLink, GeneratorsID.SecurityIncidentsCausersFiles,
                                                                                              (int)GeneratorsIDCommonControls.SecurityIncidentsCausersFiles));


            StringBuilder fileData = new StringBuilder(File.ReadAllText(reportPath));
            // Replace inserts the hidden input before every closing table tag in the file, not
            // just the first.
            fileData.Replace("</table>", listXmlXslFrag + "</table>");
            File.WriteAllText(reportPath, fileData.ToString(), System.Text.Encoding.UTF8);

            // The nodes are captured before RemoveAll and appended again afterwards. Any element
            // not captured here is dropped from the planted filter.
            XmlNode rbAll = specific.SelectSingleNode(SpecificControlsIds.RadioButtonAllActionsId);
            XmlNode rbAllowed = specific.SelectSingleNode(SpecificControlsIds.RadioButtonAllowedActionsId);
            XmlNode rbBlocked = specific.SelectSingleNode(SpecificControlsIds.RadioButtonBlockedActionsId);
            sideBarControlID = string.Format(ControlTemplate, SidebarID, SectionId.SizeSection, SubSectionId.SizePred, TextBasedPredicator.TextBasedPredicatorOptions.Enabled.ToString());
            XmlNode sizeEnableNode = specific.SelectSingleNode(sideBarControlID);
            sideBarControlID = string.Format(ControlTemplate, SidebarID, SectionId.SizeSection, SubSectionId.SizePred, TextBasedPredicator.TextBasedPredicatorOptions.Value.ToString());
            XmlNode sizeNode = specific.SelectSingleNode(sideBarControlID);
            // XmlElement.RemoveAll removes the attributes of specific as well as its children.
            specific.RemoveAll();

            // Only nodes that were present are appended back. The order is All, Allowed, Blocked,
            // then size enable and size value.
            if (rbAll != null)
            {
                specific.AppendChild(rbAll);
            }
            if (rbAllowed != null)
            {
                specific.AppendChild(rbAllowed);
            }
            if (rbBlocked != null)
            {
                specific.AppendChild(rbBlocked);
            }
            if (sizeEnableNode != null)
            {
                specific.AppendChild(sizeEnableNode);
            }
            if (sizeNode != null)
            {
                specific.AppendChild(sizeNode);
            }

            // Built after rbState_ and fileSizeValue_ were set by GenerateReportDocument, so the
            // log links match the data shown.
            IDictionary filesLinksMetaData = createMetaDataQueryLinkList_();

            ReportingUtils.PlantInReportHtmlHead(reportPath, filterDocument.InnerXml, filesLinksMetaData);
        }

        /// <summary>
        /// Wraps each child of specific in a tag named "specific", separator, child name. A child X
        /// with text True becomes "&lt;specific", separator, "X&gt;True&lt;/specific", separator,
        /// "X&gt;", and the pieces are joined with no delimiter.
        /// </summary>
        private string genereateReportFilterLink_(XmlElement specific)
        {
            string template = "<specific" + ProtectorReport.DrillDownNodesSeperator + "{0}>{1}</specific" +
                              ProtectorReport.DrillDownNodesSeperator + "{0}>";

            StringBuilder reportFilterLink = new StringBuilder();
            foreach (XmlNode node in specific.ChildNodes)
            {
                reportFilterLink.Append(string.Format(template, node.Name, node.InnerText));
            }

            return reportFilterLink.ToString();
        }

        /// <summary>
        /// Layout callback for each created HTML item. It clears both ref outputs first, fills them
        /// only for the Index and Type identifiers, and returns the drill-down content, or an empty
        /// string for other identifiers and for content "0".
        /// </summary>
        private string htmlLayoutItemCreated_(string content, long identifier,
                                               ref string hiddenControlID,
                                               ref string mainControlLink)
        {
            string returnedContent = string.Empty;
            mainControlLink = string.Empty;
            hiddenControlID = string.Empty;
            switch (identifier)
            {
                //New dropdown lines
                case (long)SecurityIncidentTypesFileReportGenerator.SecurityDataTableColumns.Index:
                    {
                        // Content "0" yields no link. Other content is treated as a one-based row
                        // number into controlsNameArray_.
                        if (content == "0")
                        {
                            return string.Empty;
                        }

                        // Content "3" gives hidden id "SIN$3" and reads controlsNameArray_[2], so
                        // the hidden id keeps the one-based number.
                        hiddenControlID = "SIN$" + content;
                        mainControlLink = ProtectorReport.DrillDownDataSeperator + hiddenControlID;
                        returnedContent = string.Format(TemplateURL, controlsNameArray_[Convert.ToInt32(content) - 1], GeneratorsID.SecurityIncidentsCausersFiles,
                                                        (int)GeneratorsIDCommonControls.SecurityIncidentsCausersFiles);
                    }
                    break;             

                //New Hyperlink  lines
                case (long)SecurityIncidentTypesFileReportGenerator.SecurityDataTableColumns.Type:
                    {
                        if (content == "0")
                        {
                            return string.Empty;
                        }

                        // Unlike the Index branch, the hidden id here uses the zero-based
                        // position: content "3" gives "SVL$2" and logsQueryList_ row 2. Row ids
                        // from createDeviceQueryLinkId_ are appended to the main link.
                        int generalContent = Convert.ToInt32(content) - 1;
                        hiddenControlID = "SVL$" + generalContent;
                        mainControlLink = ProtectorReport.FileLogsLinkDataSeperator + hiddenControlID + logsQueryList_[generalContent, (int)logsQueryColumn.IdLink];
                        returnedContent = logsQueryList_[generalContent, (int)logsQueryColumn.LogQuery];
                    }
                    break;
            }

            return returnedContent;
        }

        /// <summary>
        /// Parses the filter, stores the radio and size choices in fields, builds sidebarBuilder_,
        /// sets captions and hands the dataset to the layout. Returns false when no where predicate
        /// could be built or the types query found no rows. Aborts pass through unchanged, and
        /// other exceptions are logged and wrapped.
        /// </summary>
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                XmlDocument filterDocument = XmlUtils.LoadXml(filter);
                XmlElement filterRoot = filterDocument.DocumentElement;
                XmlElement common = (XmlElement)XmlUtils.GetNode(filterRoot, "common");
                XmlElement specific = (XmlElement)XmlUtils.GetNode(filterRoot, "specific");

                // An empty specific node makes every read and write type checkbox default to
                // checked through the {0} attributes. Once any specific element exists, the
                // defaults become False and the filter's own values decide.
                bool allTypesEnable = !specific.HasChildNodes;
                string sideBarXmlFragment = string.Format(SidebarXmlFragment_, allTypesEnable.ToString());
                XmlDocument sideDocument = XmlUtils.LoadXml(sideBarXmlFragment);
                sidebarBuilder_ = new PredicateSideBarBuilder(sideDocument, dbMng.QueryBuilder, specific, tracer_, resourceManager_);

                XmlNode containersNode = common.SelectSingleNode("containers");
                XmlNode timeFrame = common.SelectSingleNode("timeFrame");

                // Precedence is All, then Allowed, then Blocked. The Blocked element itself is
                // never read, so a filter with no "true" action radio selects Blocked.
                XmlNode rbAll = specific.SelectSingleNode(SpecificControlsIds.RadioButtonAllActionsId);
                if ((rbAll != null) && (rbAll.InnerText.ToLower() == "true"))
                {
                    rbState_ = RadioButtonsStates.AllSelected;
                }
                else
                {
                    rbAll = specific.SelectSingleNode(SpecificControlsIds.RadioButtonAllowedActionsId);
                    if ((rbAll != null) && (rbAll.InnerText.ToLower() == "true"))
                    {
                        rbState_ = RadioButtonsStates.AllowedSelected;
                    }
                    else
                    {
                        rbState_ = RadioButtonsStates.BlockedSelected;
                    }
                }

                // The size order wins only when its element reads "true"; anything else orders by
                // number.
                rbAll = specific.SelectSingleNode(SpecificControlsIds.RadioButtonOrderSizeId);
                if ((rbAll != null) && (rbAll.InnerText.ToLower() == "true"))
                {
                    rbOrderState_ = RadioButtonsOrderStates.SizeSelected;
                }
                else
                {
                    rbOrderState_ = RadioButtonsOrderStates.NumberSelected;
                }

                // The size value is read only when the Enabled element reads "true", so a value
                // left in a disabled box leaves fileSizeValue_ empty.
                string controlId = string.Format(ControlTemplate, SidebarID, SectionId.SizeSection, SubSectionId.SizePred, TextBasedPredicator.TextBasedPredicatorOptions.Enabled.ToString());
                XmlNode extraFilter = specific.SelectSingleNode(controlId);
                if ((extraFilter != null) && (extraFilter.InnerText.ToLower() == "true"))
                {
                    controlId = string.Format(ControlTemplate, SidebarID, SectionId.SizeSection, SubSectionId.SizePred, TextBasedPredicator.TextBasedPredicatorOptions.Value.ToString());
                    extraFilter = specific.SelectSingleNode(controlId);
                    if (extraFilter != null)
                    {
                        fileSizeValue_ = extraFilter.InnerText;
                    }
                    else
                    {
                        fileSizeValue_ = string.Empty;
                    }
                }
                else
                {
                    fileSizeValue_ = string.Empty;
                }

                // A filter without a containers element makes InnerText throw here, which the
                // general catch turns into SOperationAborted.
                string newDevicesFilter = ReportingContainerUtils.ConvertContainersCascade(containersNode.InnerText);

                IDictionary captions = GenerateCaptionsList_(newDevicesFilter, timeFrame, dbMng);
                reportLayout_.SetLocalizedCaptions(captions);

                DataSet dataSet = SelectReportDataSet_(containersNode, timeFrame, dbMng);

                // The layout is given the dataset even when it is null, clearing data left by an
                // earlier run before false is returned.
                reportLayout_.SetReportDatasource(dataSet);

                if (dataSet == null)
                {
                    return false;
                }

                return true;
            }
            catch (SOperationAborted)
            {
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "GenerateReportDocument failed");
                throw SOperationAborted.FromException(ex, Error.ErrorGeneral);
            }
        }

        /// <summary>
        /// Returns null for every filter and database; neither argument is read.
        /// </summary>
        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            return null;
        }

        /// <summary>
        /// Collects localized title, subtitles, description, column labels, size unit names and
        /// legends keyed by ReportCaptionKeys. Only the Blocked choice switches the title key; All
        /// and Allowed share the general title.
        /// </summary>
        private IDictionary GenerateCaptionsList_(string containersXmlFragment, XmlNode timeFrameNode, DBManager dbMng)
        {
            string reportName = (rbState_ == RadioButtonsStates.BlockedSelected)
                                    ? LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_BlockTitle)
                                    : LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_Title);
            string title = ReportingUtils.GetStandardTitleStringByReportName(resourceManager_, reportName,
                                                                            ReportingUtils.GetTimeFrameType(timeFrameNode) != ProtectorReport.TimeFrameTypes.NoTimeRestriction);
            string subTitleDevices = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, containersXmlFragment, dbMng);
            string subTitleTime = ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode, resourceManager_, cultureInfo_);
            string noResultString = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            // The default is stored in description_, so later runs on this instance keep it
            // instead of looking it up again.
            if (description_ == null)
            {
                description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_DefaultDescription);
            }

            IDictionary captions = new Hashtable();
            captions.Add(ReportCaptionKeys.Title, title);
            captions.Add(ReportCaptionKeys.SubTitleDevice, subTitleDevices);
            captions.Add(ReportCaptionKeys.SubTitleTime, subTitleTime);
            captions.Add(ReportCaptionKeys.Description, description_);
            captions.Add(ReportCaptionKeys.NoResults, noResultString);

            /* DataSet labels */
            captions.Add(ReportCaptionKeys.FirstColumnLabel, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_IncidentsTypeCaption));
            captions.Add(ReportCaptionKeys.SecondColumnLabel, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_IncidentsNumberCaption));
            captions.Add(ReportCaptionKeys.ThirdColumnLabel, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_IncidentsUsersNumberCaption));
            captions.Add(ReportCaptionKeys.FourthColumnLabel, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_IncidentsComputersNumberCaption));
            captions.Add(ReportCaptionKeys.FifthColumnLabel, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_ViewLogsCaption));
            captions.Add(ReportCaptionKeys.SixthColumnLabel, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_TotalFileSizeCaption));
            captions.Add(ReportCaptionKeys.SeventhColumnLabel, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_Total));

            captions.Add(ReportCaptionKeys.SizeUnitB, eventLocalizer_.ToString(StorageSizeUnits.B));
            captions.Add(ReportCaptionKeys.SizeUnitKb, eventLocalizer_.ToString(StorageSizeUnits.KB));
            captions.Add(ReportCaptionKeys.SizeUnitMb, eventLocalizer_.ToString(StorageSizeUnits.MB));
            captions.Add(ReportCaptionKeys.SizeUnitGb, eventLocalizer_.ToString(StorageSizeUnits.GB));

            string blockedLegend = string.Empty, allowedLegend = string.Empty;
            // All shows both legends, Allowed only the allowed one and Blocked only the blocked
            // one. The hidden legend is passed as an empty string, not omitted.
            if ((rbState_ == RadioButtonsStates.AllowedSelected) | (rbState_ == RadioButtonsStates.AllSelected))
            {
                allowedLegend = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_AllowdLegend);
            }

            if ((rbState_ == RadioButtonsStates.BlockedSelected) | (rbState_ == RadioButtonsStates.AllSelected))
            {
                blockedLegend = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_BlockedLegend);
            }

            captions.Add(ReportCaptionKeys.TopBarTrendBlockedLegend, blockedLegend);
            captions.Add(ReportCaptionKeys.TopBarTrendAllowedLegend, allowedLegend);

            IConfiguration current = new ReadWriteMemoryConfiguration();
            string str = XmlUtils.ToString(ConfigurationUtils.ToXml(current).DocumentElement, true);

            return captions;
        }

        /// <summary>
        /// Returns null when the sidebar yields no read or write predicate or when the types table
        /// is empty, so GenerateReportDocument reports no data. Otherwise it returns
        /// AllSecurityTypes, AllSecurityData and TopSecurityTypes, linked by their Type columns.
        /// </summary>
        private DataSet SelectReportDataSet_(XmlNode containersFilter, XmlNode timeFilter, DBManager dbMng)
        {
            try
            {
                DataSet ds = new DataSet(ExpectedDataSetName);

                IQueryBuilder builder = dbMng.QueryBuilder;

                IPredicate whereClause = CreateWherePredicate_(containersFilter, timeFilter, builder);

                if (whereClause == null)
                {
                    return null;
                }

                // All three tables share this combined predicate, so their counts cover the same
                // events.
                whereClause = builder.BinaryPred(BinOperators.And, whereClause, ReportingUtils.GetMaxEventIdPredicate(DataEventsTableName, FileEventsProperties.FileEventId.ToString(), dbMng, tracer_));

                //keep only rows that have a file size
                IPredicate singleOperationsPred = builder.BinaryPred(BinOperators.GreaterThan, builder.ColumnName(FileEventsProperties.FileSize.ToString()), builder.Value(0));
                // Because the FileSize condition is part of the shared predicate, file events with
                // size 0 are counted in none of the three tables.
                whereClause = builder.BinaryPred(BinOperators.And, whereClause, singleOperationsPred);

                //get all data from all tables
                ds.Tables.Add(getExpectedAllSecurityTypesTable_(whereClause, dbMng));
                // Only the types table is queried before this check; an empty result skips the
                // other two queries.
                if (ds.Tables[ExpectedAllSecurityTypesTableName].Rows.Count == 0)
                {
                    return null;
                }

                ds.Tables.Add(getExpectedAllSecurityDataTable_(whereClause, dbMng));
                ds.Tables.Add(getExpectedTopSecurityTypesTable_(whereClause, dbMng));
                // This DataRelation constructor creates constraints. Type values in
                // AllSecurityData must be unique, and every Type in AllSecurityTypes must appear
                // there, or Relations.Add throws and the catch wraps it.
                DataRelation tablesRelation = new DataRelation(
                    "AllSecurityData_AllSecurityTypes",
                    ds.Tables[ExpectedAllSecurityDataTableName].Columns[SecurityDataTableColumns.Type.ToString()],
                    ds.Tables[ExpectedAllSecurityTypesTableName].Columns[SecurityTypesTableColumns.Type.ToString()]);

                ds.Relations.Add(tablesRelation);


                return ds;
            }
            catch (SOperationAborted)
            {
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "_SelectReportDataSet failed");
                throw SOperationAborted.FromException(ex, Error.ErrorGeneral);
            }
        }

        /// <summary>
        /// Combines, with AND, the action condition, the file type and size condition from the
        /// sidebar, and the common container and time condition. Returns null when no read or write
        /// type is selected.
        /// </summary>
        private IPredicate CreateWherePredicate_(XmlNode containersFilter, XmlNode timeFilter, IQueryBuilder builder)
        {
            List<IPredicate> predicates = new List<IPredicate>();

            // Allowed keeps every event id except write-blocked, and Blocked keeps only
            // write-blocked. All adds no event condition.
            if (rbState_ == RadioButtonsStates.AllowedSelected)
            {
                predicates.Add(builder.BinaryPred(BinOperators.NotEqual, builder.ColumnName(FileEventsProperties.EventId.ToString()), builder.Value(Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteBlocked))));
            }
            else if (rbState_ == RadioButtonsStates.BlockedSelected)
            {
                predicates.Add(builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.EventId.ToString()), builder.Value(Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteBlocked))));
            }

            // A null result means the size box did not produce a predicate.
            IPredicate filePred = sidebarBuilder_.GetPredicate(SectionId.SizeSection, SubSectionId.SizePred);

            if (filePred == null)
            {
                // Without a size predicate, the sidebar's own OR over its sections gives the type
                // condition.
                IPredicate readWritePred = sidebarBuilder_.GetPredicate(BinOperators.Or);

                if (readWritePred == null)
                {
                    return null;
                }

                predicates.Add(readWritePred);
            }
            else
            {
                // With a size predicate the read and write sections are OR-ed here and the size
                // predicate is AND-ed onto them, so the size limit applies to both. If only one
                // section yields a predicate, that one is used alone.
                IPredicate readPred = sidebarBuilder_.GetPredicate(SectionId.ReadSection, SubSectionId.ReadPred);
                IPredicate writePred = sidebarBuilder_.GetPredicate(SectionId.WriteSection, SubSectionId.WritePred);

                IPredicate readWritePred;

                if ((readPred != null) && (writePred != null))
                {
                    readWritePred = builder.BinaryPred(BinOperators.Or, readPred, writePred);
                }
                else
                {
                    readWritePred = readPred ?? writePred;
                }

                if (readWritePred == null)
                {
                    return null;
                }

                predicates.Add(builder.BinaryPred(BinOperators.And, readWritePred, filePred));
            }

            // The container and time condition is always added, whatever the action and sidebar
            // choices.
            predicates.Add(ReportingUtils.GetCommonWherePredicateForClientEvents(containersFilter, timeFilter, builder));

            IPredicate wherePredicate = PredicateUtils.CombinePredicates(builder, predicates, BinOperators.And);

            return wherePredicate;
        }

        /// <summary>
        /// Runs three nested SELECTs and returns TopSecurityTypes with Allowed and Blocked counts
        /// per file type and folded operation. The table is sorted, labelled with short text,
        /// numbered, and passed to DecreaseTableRowToOthers.
        /// </summary>
        private DataTable getExpectedTopSecurityTypesTable_(IPredicate whereClause, DBManager dbManager)
        {
            IQueryBuilder builder = dbManager.QueryBuilder;

            // Inner query: Read, ReadEncrypted and Delete fold to Read and every other operation
            // to Write. Each event is tagged block or allow by whether its id is write-blocked,
            // then counted per group.
            IList columns = new IExpression[]
                                 {
                                     builder.ColumnName(FileEventsProperties.FileType.ToString()),
                                     builder.ColumnExpression(
                                                builder.FuncIf(
                                                    builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read)),
                                                    builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                    builder.FuncIf(
                                                        builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.ReadEncrypted)),
                                                        builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                        builder.FuncIf(
                                                            builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Delete)),
                                                            builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                            builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Write)))), "Operation"),
                                     builder.ColumnExpression(
                                         builder.FuncIf(builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.EventId.ToString()), builder.Value(Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteBlocked))), builder.Value("block"), builder.Value("allow")), "action"),
                                     builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")), "count")
                                 };

            IList fromClauses = new IFromClause[]
                                {builder.FromClause(DataEventsTableName)};

            IList groupByColumns = new IExpression[]
                           {
                               builder.ColumnName(FileEventsProperties.FileType.ToString()),
                               builder.FuncIf(
                                    builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read)),
                                    builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                    builder.FuncIf(
                                        builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.ReadEncrypted)),
                                        builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                        builder.FuncIf(
                                            builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Delete)),
                                            builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                            builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Write)))),
                               builder.FuncIf(builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.EventId.ToString()), builder.Value(Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteBlocked))), builder.Value("block"), builder.Value("allow"))
                           };

            // The grouping list repeats the folding and tagging expressions so each inner row is
            // one type, operation and action.
            ISelect selectUniqueOps = builder.Select(columns, fromClauses, whereClause, null, (IList)groupByColumns);

            // Middle query pivots each count into an allow or block column and leaves the other
            // null. For example, (X, Read, allow, 4) becomes (X, Read, 4, null).
            columns = new IExpression[]
                          {
                              builder.ColumnName(FileEventsProperties.FileType.ToString()),
                              builder.ColumnName("Operation"),
                              builder.ColumnExpression(
                                  builder.FuncIf(builder.BinaryPred(BinOperators.Equal, builder.ColumnName("action"), builder.Value("allow")),
                                                 builder.ColumnName("count"), builder.Value(null)), "allow"),
                              builder.ColumnExpression(
                                  builder.FuncIf(builder.BinaryPred(BinOperators.Equal, builder.ColumnName("action"), builder.Value("block")),
                                                 builder.ColumnName("count"), builder.Value(null)), "block")
                          };

            fromClauses = new IFromClause[]
                              {builder.FromClause(selectUniqueOps, "s1")};

            ISelect selectUniqueRows = builder.Select(columns, fromClauses, null, null, null);

            columns = new IExpression[]
                          {
                              builder.ColumnName(FileEventsProperties.FileType.ToString()),
                              builder.ColumnName("Operation"),
                              builder.ColumnExpression(builder.FuncSum(builder.ColumnName("allow")), SecurityTopTypesTableColumns.Allowed.ToString()),
                              builder.ColumnExpression(builder.FuncSum(builder.ColumnName("block")), SecurityTopTypesTableColumns.Blocked.ToString())
                          };

            fromClauses = new IFromClause[]
                              {builder.FromClause(selectUniqueRows, "s2")};


            groupByColumns = new IExpression[]
                          {
                              builder.ColumnName(FileEventsProperties.FileType.ToString()),
                              builder.ColumnName("Operation")
                          };

            // Outer query sums per type and operation; SQL SUM skips nulls. Rows (X, Read, 4,
            // null) and (X, Read, null, 2) become (X, Read, Allowed 4, Blocked 2), and a type with
            // no allowed events gets a null Allowed.
            ISelect finalResults = builder.Select(columns, fromClauses, null, null, (IList)groupByColumns);
            DataTable orderedSecurityTypeTable = ReportingUtils.SafeRunDbSelect(dbManager, finalResults, tracer_);

            // Sorting by Allowed first, then Blocked, decides which rows come first when the table
            // is handed on below. ToTable copies the rows in that order.
            orderedSecurityTypeTable.DefaultView.Sort = SecurityTopTypesTableColumns.Allowed.ToString() + " DESC, "
                                                            + SecurityTopTypesTableColumns.Blocked.ToString() + " DESC";

            DataTable expectedSecurityTypeTable = orderedSecurityTypeTable.DefaultView.ToTable(ExpectedTopSecurityTypesTableName);
            orderedSecurityTypeTable.Dispose();

            // Adds the short-form Type label and a one-based Index and removes FileType and
            // Operation. Link fragments are not built for this table.
            FixTypeColumn_(ref expectedSecurityTypeTable, true, false, true);

            string othersText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportingUtils.StandardLocalizationKeys.Reports_StandardOthersText);
            // Receives maxBars_ (default 5), the localized "others" text and the Type column name,
            // together with the table in the order set above.
            ReportingUtils.DecreaseTableRowToOthers(ref expectedSecurityTypeTable, maxBars_, othersText, SecurityTopTypesTableColumns.Type.ToString());

            return expectedSecurityTypeTable;
        }

        /// <summary>
        /// Returns one row per file type and folded operation with distinct user and machine
        /// counts, total events, summed size and a constant view-logs text. Rows are sorted by
        /// total or by size, given formatted sizes and labels, and in the HTML run also log
        /// queries.
        /// </summary>
        private DataTable getExpectedAllSecurityDataTable_(IPredicate whereClause, DBManager dbManager)
        {
            string viewLogsText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_ViewLogs);
            IQueryBuilder builder = dbManager.QueryBuilder;

            IList columns = new IExpression[]
                                {
                                    builder.ColumnName(FileEventsProperties.FileType.ToString()),
                                    builder.ColumnExpression(
                                              builder.FuncIf(
                                                    builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read)),
                                                    builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                     builder.FuncIf(
                                                            builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.ReadEncrypted)),
                                                            builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                            builder.FuncIf(
                                                                builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Delete)),
                                                                builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                                builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Write)))), "Operation"),
                                    builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(builder.ColumnName(FileEventsProperties.UserDir.ToString()))),
                                                             SecurityDataTableColumns.Users.ToString()),
                                    builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(builder.ColumnName(FileEventsProperties.MachineName.ToString()))),
                                                             SecurityDataTableColumns.Machines.ToString()),
                                    builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")),
                                                             SecurityDataTableColumns.Total.ToString()),
                                    builder.ColumnExpression(builder.FuncSum(builder.ColumnName(FileEventsProperties.FileSize.ToString())), OriginalSizeColumn),
                                    builder.ColumnExpression(builder.Value(viewLogsText), SecurityDataTableColumns.ViewLogs.ToString())
                                };

            IList fromClauses = new IFromClause[]
                                    {builder.FromClause(DataEventsTableName)};

            // Passed in the same argument position as the grouping list of the top-types query, so
            // each result row is one file type with one folded operation.
            IList orderByList = new IExpression[]
                                    {builder.ColumnName(FileEventsProperties.FileType.ToString()),
                                     builder.FuncIf(
                                                    builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read)),
                                                     builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                     builder.FuncIf(
                                                            builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.ReadEncrypted)),
                                                            builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                            builder.FuncIf(
                                                                builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Delete)),
                                                                builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                                builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Write))))};

            ISelect selectSecurityData = builder.Select(columns, fromClauses, whereClause, null, (IList)orderByList);
            DataTable orderedSecurityTable = ReportingUtils.SafeRunDbSelect(dbManager, selectSecurityData, tracer_);
            // Adding the enum to a string uses its name, giving "Total DESC".
            if (rbOrderState_ == RadioButtonsOrderStates.NumberSelected)
            {
                orderedSecurityTable.DefaultView.Sort = SecurityDataTableColumns.Total + " DESC";
            }
            else
            {
                orderedSecurityTable.DefaultView.Sort = OriginalSizeColumn + " DESC";
            }

            DataTable expectedSecurityTable = orderedSecurityTable.DefaultView.ToTable(ExpectedAllSecurityDataTableName);

            // Has to run here, on the sorted table and before FixTypeColumn_ drops FileType and
            // Operation, so array positions match the final row order.
            if (runFromGenerateHtml_)
            {
                generateDeviceLists_(expectedSecurityTable);
            }

            // The size column must be formatted before FixTypeColumn_ runs only because both work
            // on the same table; neither removes OriginalSizeColumn.
            FixFileSizeUnits_(ref expectedSecurityTable, OriginalSizeColumn);
            // Full-length labels, a one-based Index and controlsNameArray_ entries are built for
            // this table, which the Index callback reads.
            FixTypeColumn_(ref expectedSecurityTable, true, true, false);

            return expectedSecurityTable;
        }

        /// <summary>
        /// Returns one row per file type, folded operation and localized action with event count
        /// and summed size, sorted by count descending. Its Type labels are the child side of the
        /// relation built in SelectReportDataSet_.
        /// </summary>
        private DataTable getExpectedAllSecurityTypesTable_(IPredicate whereClause, DBManager dbManager)
        {
            string allowedText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_RbAllowedText);
            string blockedText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsTypesFileReport_RbBlockedText);
            IQueryBuilder builder = dbManager.QueryBuilder;

            // The Action column holds the localized allowed or blocked text, so grouping on it
            // splits each type and operation into at most two rows.
            IList columns = new IExpression[]
                                 {
                                     builder.ColumnName(FileEventsProperties.FileType.ToString()),
                                     builder.ColumnExpression(
                                                builder.FuncSum(builder.ColumnName(FileEventsProperties.FileSize.ToString())), OriginalSizeColumn),
                                     builder.ColumnExpression(
                                                builder.FuncIf(builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read)),
                                                    builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                    builder.FuncIf(
                                                        builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.ReadEncrypted)),
                                                        builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                        builder.FuncIf(
                                                            builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Delete)),
                                                            builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                            builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Write)))), "Operation"),
                                     builder.ColumnExpression(
                                            builder.FuncIf(builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.EventId.ToString()), builder.Value(Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteBlocked))), builder.Value(blockedText), builder.Value(allowedText)), SecurityTypesTableColumns.Action.ToString()),
                                     builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")),
                                                             SecurityTypesTableColumns.Count.ToString())
                                 };

            IList fromClauses = new IFromClause[]
                                    {builder.FromClause(DataEventsTableName)};

            IList orderByList = new IExpression[]
                                 {
                                     builder.ColumnName(FileEventsProperties.FileType.ToString()),
                                     builder.FuncIf(builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read)),
                                         builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                         builder.FuncIf(
                                             builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.ReadEncrypted)),
                                             builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                             builder.FuncIf(
                                                 builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.FileOperation.ToString()), builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Delete)),
                                                 builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Read),
                                                 builder.Value((long)Caltavex.Common.Events.Event.FileOperations.Write)))),
                                     builder.FuncIf(builder.BinaryPred(BinOperators.Equal, builder.ColumnName(FileEventsProperties.EventId.ToString()), builder.Value(Convert.ToInt64(Caltavex.Common.Events.Event.Ids.FileWriteBlocked))), builder.Value(blockedText), builder.Value(allowedText))
                                 };

            ISelect selectTypesData = builder.Select(columns, fromClauses, whereClause, null, (IList)orderByList);
            DataTable orderedSecurityTypeTable = ReportingUtils.SafeRunDbSelect(dbManager, selectTypesData, tracer_);

            orderedSecurityTypeTable.DefaultView.Sort = SecurityTypesTableColumns.Count + " DESC";
            DataTable expectedSecurityTypeTable = orderedSecurityTypeTable.DefaultView.ToTable(ExpectedAllSecurityTypesTableName);
            orderedSecurityTypeTable.Dispose();

            // No Index column and no link fragments are added here, so controlsNameArray_ keeps
            // the values built for AllSecurityData.
            FixTypeColumn_(ref expectedSecurityTypeTable, false, false, false);
            FixFileSizeUnits_(ref expectedSecurityTypeTable, OriginalSizeColumn);

            return expectedSecurityTypeTable;
        }

        /// <summary>
        /// Adds a TotalFileSize string column and fills it with eventLocalizer_'s formatted size of
        /// each row's raw size. A value that cannot become a ulong, such as a null SUM or a
        /// negative number, is shown as zero.
        /// </summary>
        private void FixFileSizeUnits_(ref DataTable currTable, string sizeColumnName)
        {
            ulong originalSize = 0;
            currTable.Columns.Add(new DataColumn(SecurityDataTableColumns.TotalFileSize.ToString(), typeof(string)));

            foreach (DataRow row in currTable.Rows)
            {
                try
                {
                    // Convert.ToUInt64 throws on DBNull, on negative values and on non-numeric
                    // text. The catch maps each of these to 0 rather than failing the report.
                    originalSize = Convert.ToUInt64(row[sizeColumnName]);
                }
                catch
                {
                    originalSize = 0;
                }

                row[SecurityDataTableColumns.TotalFileSize.ToString()] = eventLocalizer_.FormatStorageSize(originalSize);
            }
        }

        /// <summary>
        /// Adds a localized Type label "file type (operation)" to each row and can number rows from
        /// 1 and build a checkbox fragment per row. It then drops FileType and Operation, so any
        /// caller that needs those columns must read them first.
        /// </summary>
        private void FixTypeColumn_(ref DataTable currTable, bool addIndex, bool generateLinks, bool shortText)
        {
            // shortText picks the resource key prefix. The file type and operation names are
            // appended to it to form the keys.
            string baseTxt = shortText ? ProtectorReport.ShortFormPrefix : ProtectorReport.ReportTextPrefix;

            string generalPrefix = "{0} ({1})";
            string linkTemplate = "<specific" + ProtectorReport.DrillDownNodesSeperator + "{0}>{1}</specific" +
                                   ProtectorReport.DrillDownNodesSeperator + "{0}>";
            string linkStr = string.Empty;
            
            currTable.Columns.Add(SecurityDataTableColumns.Type.ToString());
            if (addIndex)
            {
                currTable.Columns.Add(SecurityDataTableColumns.Index.ToString());
            }

            if (generateLinks)
            {
                // Sized to the row count so the array position equals the row position, which the
                // Index callback reads as content minus one.
                controlsNameArray_ = new string[currTable.Rows.Count];
            }

            for (int i = 0; i < currTable.Rows.Count; i++)
            {
                if (addIndex)
                {
                    currTable.Rows[i][SecurityDataTableColumns.Index.ToString()] = (i + 1).ToString();
                }
                // After the query's folding, Operation holds only Read or Write, so one of the two
                // cases below handles every row.
                Caltavex.Common.Events.Event.FileOperations currOperation = (Caltavex.Common.Events.Event.FileOperations)Convert.ToInt64(currTable.Rows[i]["Operation"].ToString());
                RawBuiltinFileTypeGroups currType = (RawBuiltinFileTypeGroups)Convert.ToInt64(currTable.Rows[i][FileEventsProperties.FileType.ToString()].ToString());
                switch (currOperation)
                {
                    case Caltavex.Common.Events.Event.FileOperations.Read:
                    case Caltavex.Common.Events.Event.FileOperations.ReadEncrypted:
                    case Caltavex.Common.Events.Event.FileOperations.Delete:
                        // The label takes the localized file type name and, for every read-like
                        // operation, the localized Read name. A row of type X reading files shows
                        // as "X-label (Read-label)".
                        currTable.Rows[i][SecurityDataTableColumns.Type.ToString()] = string.Format(generalPrefix,LocalizationUtils.GetString(resourceManager_, cultureInfo_, baseTxt + currType),
                                                                                                    LocalizationUtils.GetString(resourceManager_,  cultureInfo_, baseTxt + Caltavex.Common.Events.Event.FileOperations.Read));
                        // Builds the id of the read checkbox for this file type number in the
                        // sidebar, so following the link checks that type in the read section.
                        linkStr = string.Format(ControlTemplate, SidebarID, SectionId.ReadSection, SubSectionId.ReadPred, Convert.ToInt64(currType));
                       break;
                    case Caltavex.Common.Events.Event.FileOperations.Write:
                    case Caltavex.Common.Events.Event.FileOperations.WriteEncrypted:
                    case Caltavex.Common.Events.Event.FileOperations.Burning:
                    case Caltavex.Common.Events.Event.FileOperations.BurningUnencrypted:
                    case Caltavex.Common.Events.Event.FileOperations.Rename:
                        currTable.Rows[i][SecurityDataTableColumns.Type.ToString()] = string.Format(generalPrefix, LocalizationUtils.GetString(resourceManager_,  cultureInfo_, baseTxt + currType),
                                                                                                    LocalizationUtils.GetString(resourceManager_, cultureInfo_, baseTxt + Caltavex.Common.Events.Event.FileOperations.Write));
                        linkStr = string.Format(ControlTemplate, SidebarID, SectionId.WriteSection, SubSectionId.WritePred, Convert.ToInt64(currType));
                        break;
                }
                if (generateLinks)
                {
                    // Wraps the checkbox id as <specific, separator, id>True</specific, separator,
                    // id>, the same shape genereateReportFilterLink_ produces, so it can ride in a
                    // TemplateURL payload.
                    controlsNameArray_[i] = string.Format(linkTemplate, linkStr, true.ToString());
                }
            }

            // Removing these columns makes the labelled Type column the only type information left
            // for the layout and for the dataset relation.
            currTable.Columns.Remove("Operation");
            currTable.Columns.Remove(FileEventsProperties.FileType.ToString());
        }


    }
}
