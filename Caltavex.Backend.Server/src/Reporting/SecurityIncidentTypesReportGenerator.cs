/*
 * Builds a security-incidents report from device events, grouped by port and by builtin device
 * group, and writes the HTML frames that show it. GenerateReportDocument parses the XML filter,
 * sets rbState_ and sidebarBuilder_, builds the captions, and calls SelectReportDataSet_.
 * SelectReportDataSet_ composes one where predicate and runs three pairs of port and builtin
 * queries, each pair joined by a union, to fill three related tables. convertToLayoutTable_ and
 * convertType_ localize the group values and fill controlsNameArray_, while generateDeviceLists_
 * fills logsQueryList_ with one log query per row. GenerateHtmlReport must run the document step
 * first, because the layout callback htmlLayoutItemCreated_ reads those arrays to build drill-down
 * and view-logs links. The instance fields carry state between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using System.Xml.XPath;

using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Reporting
{

    /// <summary>
    /// Report generator that reads the inherited fields config_, reportLayout_, resourceManager_,
    /// cultureInfo_, tracer_, description_ and controlsFrameWidth_. State written during
    /// GenerateReportDocument (rbState_, sidebarBuilder_, controlsNameArray_, logsQueryList_) is
    /// read later by the HTML callbacks, so a run on one instance has to finish before another run
    /// begins on it.
    /// </summary>
    internal class SecurityIncidentTypesReportGenerator : AbstractReportGenerator
    {
        /// <summary>
        /// Every select in this class reads from this view, and the max event-id bound in
        /// SelectReportDataSet_ is computed against the same name.
        /// </summary>
        private const string DeviceEventsTableName = "deviceeventsview";
        /// <summary>
        /// Chart bar cap used when the config has no maxBars attribute. It is passed to the config
        /// lookup as a string default and then parsed back to a number.
        /// </summary>
        private const int DefaultMaxBars = 6;
        /// <summary>
        /// This id names the sidebar in sidebarXmlFragment_ and is also the first component of each
        /// drill-down control path built in convertType_. Both uses read this constant, so they
        /// stay in step.
        /// </summary>
        private const string SidebarID = "incidentssb";

        /// <summary>
        /// Sidebar definition with four checkbox sections that filter on the Port or BuiltinGroup
        /// column. {0} is filled by String.Format with enableAllData, so a literal brace added here
        /// would break the Format call. The hide and include lists must stay free of spaces, as the
        /// inline note says.
        /// </summary>
        private const string sidebarXmlFragment_ =
            "<sideBarBuilder id=\"" + SidebarID + "\">" +
                "<!--Avoid spaces in hide-->" +
                "  <section id=\"" + SectionId.Ports + "\" titleKey=\"PortsTitle\" type=\"Collapsable, Checkbox\">" +
                "  	<subsection id=\"" + SubSectionId.PortsPred +
                           "\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\" " +
                            "control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawPorts\" enumAssembly=\"Common\"" +
                            " hide=\"None,EXTERNAL_HARD_DRIVES,FLOPPY_PORT,DVD_CDROM_DRIVES_PORT,TAPE_DRIVES_PORT,SMART_DISKS_PORT,DISK_ON_KEYS,INTERNAL_STORAGE,HARD_DISK_ENCRYPTION,APPLICATION_CONTROL_FILE_TYPE_WHITELIST,APPLICATION_CONTROL_PROCESS_WHITELIST,REDIRECTED_STORAGE,CloudStorageExecutables,CloudStorageRepositories\" column=\"Port\" logScope=\"Port\" default=\"{0}\" " +
                            " scopeColumn =\"EventScope\" scopeEnumType = \"Caltavex.Common.Events.Event+Scopes\" scopeEnumAssembly =\"Common\" localizationPrefix=\"Port\" />" +
                "  </section>" +
                "  <section id=\"" + SectionId.Devices + "\" titleKey=\"DevicesTitle\" type=\"Collapsable, Checkbox\">" +
                "  	<subsection id=\"" + SubSectionId.DevicesPred +
                           "\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\" " +
                            "control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinDeviceGroups\" enumAssembly=\"Common\"" +
                            " hide=\"None,WiFiPeerToPeer,WiFiAccessPoints,RemovableStorage,RedirectedStorage,InternalStorage,ExternalStorage,CdDvdDrives,CdDvdWriters,Floppy,TapeDrives,FileReadOperation,FileWriteOperation,CloudStorageRepositories,CloudStorageExecutables,WhitelistedExecutables\" column=\"BuiltinGroup\" logScope=\"Device\" default=\"{0}\" " +
                            " scopeColumn =\"EventScope\" scopeEnumType = \"Caltavex.Common.Events.Event+Scopes\" scopeEnumAssembly =\"Common\" localizationPrefix=\"RawBuiltinDeviceGroups\" />" +
                "  </section>" +
                "  <section id=\"" + SectionId.StorageDevices + "\" titleKey=\"StorageDevicesTitle\" type=\"Collapsable, Checkbox\">" +
                "  	<subsection id=\"" + SubSectionId.StorageDevicesPred +
                           "\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\" " +
                            "control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinDeviceGroups\" enumAssembly=\"Common\"" +
                            " include=\"RemovableStorage,RedirectedStorage,InternalStorage,ExternalStorage,CdDvdDrives,CdDvdWriters,Floppy,TapeDrives\" column=\"BuiltinGroup\" logScope=\"Storage\" default=\"{0}\" " +
                            " scopeColumn =\"EventScope\" scopeEnumType = \"Caltavex.Common.Events.Event+Scopes\" scopeEnumAssembly =\"Common\" localizationPrefix=\"RawBuiltinDeviceGroups\" />" +
                "  </section>" +
                "  <section id=\"" + SectionId.WirelessConnections + "\" titleKey=\"WirelessConnectionsTitle\" type=\"Collapsable, Checkbox\">" +
                "  	<subsection id=\"" + SubSectionId.WirelessConnectionsPred +
                           "\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\" " +
                            "control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinDeviceGroups\" enumAssembly=\"Common\"" +
                            " include=\"WiFiPeerToPeer,WiFiAccessPoints\" column=\"BuiltinGroup\" logScope=\"WiFi\" default=\"{0}\" " +
                            " scopeColumn =\"EventScope\" scopeEnumType = \"Caltavex.Common.Events.Event+Scopes\" scopeEnumAssembly =\"Common\" localizationPrefix=\"RawBuiltinDeviceGroups\" />" +
                "  </section>" +
            "</sideBarBuilder>";

        /// <summary>
        /// Names given to the three result tables and to the data set. The relation name in
        /// SelectReportDataSet_ joins the first two table names with an underscore, giving
        /// "AllSecurityData_AllSecurityTypes".
        /// </summary>
        private const string ExpectedAllSecurityDataTableName = "AllSecurityData";
        private const string ExpectedAllSecurityTypesTableName = "AllSecurityTypes";
        private const string ExpectedTopSecurityTypesTableName = "TopSecurityTypes";
        private const string ExpectedDataSetName = "SecurityIncidentTypesReportDS";

        /// <summary>
        /// Replaced on every GenerateReportDocument call. All the selection builders and
        /// GenerateHtmlReport read it, so it is null until a document has been generated once.
        /// </summary>
        private PredicateSideBarBuilder sidebarBuilder_;
        /// <summary>
        /// Starts as BlockedSelected and is overwritten from the specific filter on each document
        /// run. Captions, the where predicate, the metadata link and the radio markup all follow
        /// it.
        /// </summary>
        private RadioButtonsStates rbState_ = RadioButtonsStates.BlockedSelected;
        /// <summary>
        /// One drill-down filter string for each row of the security-data table, stored at position
        /// Index minus one. htmlLayoutItemCreated_ reads it for identifier 0.
        /// </summary>
        private string[] controlsNameArray_;
        /// <summary>
        /// One serialized client-logs query for each security-data row. It is filled only while
        /// runFromGenerateHtml_ is true and is read for identifier 1 in htmlLayoutItemCreated_.
        /// </summary>
        private string[] logsQueryList_;
        /// <summary>
        /// Set to true only for the GenerateReportDocument call made inside GenerateHtmlReport. A
        /// direct document run leaves logsQueryList_ unchanged.
        /// </summary>
        private bool runFromGenerateHtml_;
        /// <summary>
        /// Maximum number of chart rows kept before the remaining ones fold into an others row. It
        /// is set once in InitGenerator.
        /// </summary>
        private int maxBars_;

        /// <summary>
        /// These hold query value expressions, not raw ids. InitLists_ fills them with the first
        /// builder it sees, and later runs reuse those same expressions.
        /// </summary>
        private IList allowedActionList_ = new ArrayList();
        private IList blockedActionList_ = new ArrayList();

        /// <summary>
        /// Three-part drill-down reference, each part preceded by DrillDownDataSeperator: {0} is
        /// the specific-filter link, {1} the target generator id and {2} the numeric common-control
        /// value. For example, the parts "L", "SecurityIncidentsCausers" and a number N yield sep L
        /// sep SecurityIncidentsCausers sep N.
        /// </summary>
        private readonly string TemplateURL = ProtectorReport.DrillDownDataSeperator + "{0}" + ProtectorReport.DrillDownDataSeperator + "{1}"
                                              + ProtectorReport.DrillDownDataSeperator + "{2}";

        /// <summary>
        /// The three mutually exclusive action views picked by the radio buttons. Exactly one is
        /// held in rbState_ at any time.
        /// </summary>
        private enum RadioButtonsStates
        {
            AllSelected,
            BlockedSelected,
            AllowedSelected
        }

        /// <summary>
        /// Member names double as config attribute names through ToString, so maxBars is read from
        /// the attribute called "maxBars".
        /// </summary>
        private enum ConfigItems
        {
            maxBars
        }

        /// <summary>
        /// Columns of the AllSecurityData table. Users, Machines, Total and ViewLogs are aliases
        /// produced by the data selects, while Type and Index are added later by
        /// convertToLayoutTable_.
        /// </summary>
        private enum SecurityDataTableColumns
        {
            Index,
            Type,
            Total,
            Users,
            Machines,
            ViewLogs
        }

        /// <summary>
        /// Columns of the AllSecurityTypes table. Count is a select alias, Type and Action are
        /// added during conversion, and Type is the child column of the data relation.
        /// </summary>
        private enum SecurityTypesTableColumns
        {
            Type,
            Action,
            Count
        }
        
        /// <summary>
        /// Allowed, Blocked, ReadOnly and Encrypted match the aliases of the outer level of the
        /// top-types selects. Type is added during conversion and is the column
        /// DecreaseTableRowToOthers groups by.
        /// </summary>
        private enum SecurityTopTypesTableColumns
        {
            Type,
            Allowed,
            Blocked,
            ReadOnly,
            Encrypted
        }            

        /// <summary>
        /// Target generator id for the drill-down, substituted as {1} of TemplateURL.
        /// </summary>
        private abstract class GeneratorsID
        {
            public const string SecurityIncidentsCausers = "SecurityIncidentsCausers";
        }

        /// <summary>
        /// Numeric form of the same target, substituted as {2} of TemplateURL after a cast to int.
        /// </summary>
        private abstract class GeneratorsIDCommonControls
        {
            public const ReportCommonControls SecurityIncidentsCausers = ReportCommonControls.SecurityIncidentsCausers;
        }

        /// <summary>
        /// Resource key names for the localized texts of this report. Each constant's value equals
        /// its own name.
        /// </summary>
        private abstract class Strings
        {
            public const string SecurityIncidentsTypeReport_Title = "SecurityIncidentsTypeReport_Title";
            public const string SecurityIncidentsTypeReport_BlockTitle = "SecurityIncidentsTypeReport_BlockTitle";
            public const string SecurityIncidentsTypeReport_DefaultDescription = "SecurityIncidentsTypeReport_DefaultDescription";
            public const string SecurityIncidentsTypeReport_SpecificFrameTitle = "SecurityIncidentsTypeReport_SpecificFrameTitle";
            public const string SecurityIncidentsTypeReport_SpecificFrameDescription = "SecurityIncidentsTypeReport_SpecificFrameDescription";
            public const string SecurityIncidentsTypeReport_ProtectorSecurityAction = "SecurityIncidentsTypeReport_ProtectorSecurityAction";
            public const string SecurityIncidentsTypeReport_RbAllText = "SecurityIncidentsTypeReport_RbAllText";
            public const string SecurityIncidentsTypeReport_RbBlockedText = "SecurityIncidentsTypeReport_RbBlockedText";
            public const string SecurityIncidentsTypeReport_RbAllowedText = "SecurityIncidentsTypeReport_RbAllowedText";
            public const string SecurityIncidentsTypeReport_RelatedReportsTitle = "SecurityIncidentsTypeReport_RelatedReportsTitle";
            public const string SecurityIncidentsTypeReport_RelatedReportName = "SecurityIncidentsTypeReport_RelatedReportName";
            public const string SecurityIncidentsTypeReport_IncidentsTypeCaption = "SecurityIncidentsTypeReport_IncidentsTypeCaption";
            public const string SecurityIncidentsTypeReport_IncidentsNumberCaption = "SecurityIncidentsTypeReport_IncidentsNumberCaption";
            public const string SecurityIncidentsTypeReport_IncidentsUsersNumberCaption = "SecurityIncidentsTypeReport_IncidentsUsersNumberCaption";
            public const string SecurityIncidentsTypeReport_IncidentsComputersNumberCaption = "SecurityIncidentsTypeReport_IncidentsComputersNumberCaption";
            public const string SecurityIncidentsTypeReport_ViewLogsCaption = "SecurityIncidentsTypeReport_ViewLogsCaption";
            public const string SecurityIncidentsTypeReport_ViewLogs = "SecurityIncidentsTypeReport_ViewLogs";
            public const string SecurityIncidentsTypeReport_Total = "SecurityIncidentsTypeReport_Total";
            public const string SecurityIncidentsTypeReport_BlockedLegend = "SecurityIncidentsTypeReport_BlockedLegend";
            public const string SecurityIncidentsTypeReport_AllowdLegend = "SecurityIncidentsTypeReport_AllowdLegend";
            public const string SecurityIncidentsTypeReport_ReadOnlyLegend = "SecurityIncidentsTypeReport_ReadOnlyLegend";
            public const string SecurityIncidentsTypeReport_EncryptLegend = "SecurityIncidentsTypeReport_EncryptLegend";
        }

        /// <summary>
        /// Alias that both the Port column and the BuiltinGroup column take in the selects, so port
        /// rows and builtin rows share one column under a union. convertType_ and
        /// createLogQueryDevice_ read it, and convertToLayoutTable_ removes it.
        /// </summary>
        private abstract class tmpColumn
        {
            public const string Group = "Group";
        }

        /// <summary>
        /// These strings serve as the radio input ids in the controls frame and also as the element
        /// names looked up with SelectSingleNode in the specific filter. The two sides must use the
        /// same text.
        /// </summary>
        private abstract class SpecificControlsIds
        {
            public static readonly string RadioButtonAllActionsId = ProtectorReport.SpecificControlPrefix + "RbAllActions";
            public static readonly string RadioButtonBlockedActionsId = ProtectorReport.SpecificControlPrefix + "RbBlockedActions";
            public static readonly string RadioButtonAllowedActionsId = ProtectorReport.SpecificControlPrefix + "RbAllowedActions";

            /// <summary>
            /// Shared HTML name of the three radio inputs, which makes the browser allow only one
            /// of them to be checked.
            /// </summary>
            public const string RadioButtonsActionsGroupName = "actions";
        }

        /// <summary>
        /// Tokens in the frame templates, each replaced through StringBuilder.Replace in
        /// GenerateHtmlReport or PrepareAndPlantReportHtmlHead_. Replace changes every occurrence,
        /// so a token that appears several times is filled everywhere.
        /// </summary>
        private abstract class SpecificFrame
        {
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
            public const string RbAllTextPlaceHolder = "#RB_ALL_TEXT";
            public const string RbBlockedTextPlaceHolder = "#RB_BLOCKED_TEXT";
            public const string RbAllowedTextPlaceHolder = "#RB_ALLOWED_TEXT";
                        
            public const string RelatedTitlePlaceHolder = "#RELATED_TITLE#";
            public const string SidebarPlaceHolder = "#SIDE_BAR_SEGMENT#";

            public const string LinkHiddenInputNamePlaceHolder = "#HIDDEN_INPUT_NAME#";
            public const string LinkTitlePlaceHolder = "#LINK_TITLE#";
            public const string LinkReferencePlaceHolder = "#LINK_REFERENCE#";

            /// <summary>
            /// Hidden input planted into the report frame. Its id becomes "RelatedLink1" and its
            /// value becomes the formatted TemplateURL for the related report.
            /// </summary>
            public static readonly string RelatedListHiddenInput =
                "   <input type='hidden' id='" + LinkHiddenInputNamePlaceHolder + "' value = '" + LinkReferencePlaceHolder + "'/>";
                
            /// <summary>
            /// Body of the controls frame, laid out top to bottom: a title bar, a description,
            /// three action radio rows, the sidebar HTML spliced in at SidebarPlaceHolder, and a
            /// related-reports table with a single link.
            /// </summary>
            public static readonly string SpecificFrameBody =
                "<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
                "<font face='verdana' size='2px'>" +
                "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>" +
                " <tr bgcolor='GrayText'>" +
                "  <td nowrap align='left' height='20px'>" +
                "   <p><font COLOR='White'><b>" + TitlePlaceHolder + "&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
                "  </td>" +
                " </tr>" +
                " <tr bgcolor = White>" +
                "  <td align='left' ><font size='1px'>" + DescriptionPlaceHolder + "</font></td>" +
                " </tr>" +
                " <tr bgcolor = #E0E1E3>" +
                "  <td nowrap align='left' height='20px' style='padding-left:2px' >" + RBTitlePlaceHolder + "&nbsp;&nbsp;&nbsp;&nbsp;</td>" +
                " </tr>" +
                " <tr>" +
                "  <td nowrap align ='left'>" +
                "   <input type = 'radio' name='" + ActionsRadioGroupNamePlaceHolder + "' id = '" + 
                                        RbAllIdPlaceHolder + "' " + RbAllCheckedPlaceHolder + " >" + RbAllTextPlaceHolder +
                "  </td>" +
                " </tr>" +
                " </tr>" +
                " <tr>" +
                "  <td nowrap align ='left'>" +
                "   <input type = 'radio' name='" + ActionsRadioGroupNamePlaceHolder + "' id = '" + 
                                    RbBlockedIdPlaceHolder + "' " + RbBlockedCheckedPlaceHolder + " >" + RbBlockedTextPlaceHolder +
                "  </td>" +
                " </tr>" +
                " </tr>" +
                " <tr>" +
                "  <td nowrap align ='left'>" +
                "   <input type = 'radio' name='" + ActionsRadioGroupNamePlaceHolder + "' id = '" + 
                                    RbAllowedIdPlaceHolder + "' " + RbAllowedCheckedPlaceHolder + " >" + RbAllowedTextPlaceHolder +
                "  </td>" +
                " </tr>" +
                 " <tr>" +
                "  <td nowrap height='2px' style='font-size:1px'>&nbsp;</td>" +
                " </tr>" +

                "</table>" +
                SidebarPlaceHolder +
                "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>" +
                " <tr bgcolor = GrayText>" +
                "  <td nowrap align='left' height='20px'>" +
                "   <p><font COLOR='White'><b>" + RelatedTitlePlaceHolder + "&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
                "  </td>" +
                " </tr>" +
                " <tr bgcolor = White>" +
                "  <td align='left' >" +
                "   <a href='"+ LinkHiddenInputNamePlaceHolder+ "'>" + LinkTitlePlaceHolder + "</a>" +
                "  </td>" +
                " </tr>" +
                "</table>" +
                "</font>" +
                "</body>";

        }

        /// <summary>
        /// Section ids shared by the sidebar XML, the GetPredicate lookups and the drill-down
        /// control paths. All three read these constants, so a change here reaches every use.
        /// </summary>
        private abstract class SectionId
        {
            public const string Ports = "Ports";
            public const string Devices = "Devices";
            public const string StorageDevices = "StorageDevices";
            public const string WirelessConnections = "WirelessConnections";
        }

        /// <summary>
        /// Subsection ids are formed by appending "Pred" to the section id, so Ports becomes
        /// "PortsPred".
        /// </summary>
        private abstract class SubSectionId
        {
            public const string PortsPred = SectionId.Ports + "Pred";
            public const string DevicesPred = SectionId.Devices + "Pred";
            public const string StorageDevicesPred = SectionId.StorageDevices + "Pred";
            public const string WirelessConnectionsPred = SectionId.WirelessConnections + "Pred";
        }

         /// <summary>
         /// Runs the base initialization first, then reads maxBars from config_ into maxBars_,
         /// which later limits the chart rows in SelectReportDataSet_.
         /// </summary>
         public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
         {
             base.InitGenerator(tracer, layout, description, config);

             // A missing maxBars attribute falls back to 6. A non-numeric value makes
             // Convert.ToInt32 throw here.
             maxBars_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxBars.ToString(),
                                                      DefaultMaxBars.ToString(), false));
         }

         /// <summary>
         /// Writes the main frameset, the report frame and the controls frame next to filePath. The
         /// report document must be generated first so that sidebarBuilder_, the row arrays and
         /// rbState_ are set before the HTML is produced.
         /// </summary>
         public override void GenerateHtmlReport(string filter, DBManager dbMng,
                                                        string filePath)
         {
             // Any failure below is traced and rethrown as SOperationAbortedException. Files
             // written before the failure stay on disk.
             try
             {
                 // Outer frameset page that splits the window between the controls frame and the
                 // report frame by percentage.
                 StringBuilder frameset = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);

                 // The report frame takes the rest of the width. For example, a controls width of
                 // 25 leaves 75 for the report frame.
                 int frame2Width = 100 - controlsFrameWidth_;

                 frameset.Replace("#CONTROLS_SIZE#",
                                  controlsFrameWidth_.ToString());
                 frameset.Replace("#REPORT_SIZE#",
                                  frame2Width.ToString());
                 // The frame border size is fixed at 5 and is not configurable.
                 frameset.Replace("#BORDER_SIZE#", "5");

                 // The frameset is written to filePath itself, and the two frame files go next to
                 // it in the same directory.
                 System.IO.File.WriteAllText(filePath, frameset.ToString(), Encoding.UTF8);

                 // Path of the report frame: the same directory as filePath, with ReportsFrameName
                 // plus the HTML extension as the file name.
                 String specificFramePath = System.IO.Path.Combine
                     (System.IO.Path.GetDirectoryName(filePath), ProtectorReport.ReportsFrameName +
                      HTML_EXTENSION_);

                 // The flag makes SelectReportDataSet_ build the per-row log queries, which only
                 // the HTML output needs.
                 runFromGenerateHtml_ = true;
                 // The boolean result is ignored here. When the run returns false, the layout has
                 // already received a null data source and still renders.
                 GenerateReportDocument(filter, true, dbMng);
                 runFromGenerateHtml_ = false;
                 // The handler is attached only for this GenerateHtml call, so link generation
                 // runs only while this report writes its own frame.
                 reportLayout_.HtmlLayoutItemCreated += htmlLayoutItemCreated_;
                 // The layout writes the report frame to specificFramePath and raises
                 // HtmlLayoutItemCreated for linked cells while it writes.
                 reportLayout_.GenerateHtml(specificFramePath);
                 reportLayout_.HtmlLayoutItemCreated -= htmlLayoutItemCreated_;

                 // Centering has to happen before the head planting, because that step reads the
                 // file back and appends to it.
                 ReportingUtils.AlignHtmlToCenter(specificFramePath);

                 // This step needs the report frame file that GenerateHtml has just written, since
                 // it reads the file and rewrites it.
                 PrepareAndPlantReportHtmlHead_(specificFramePath, filter);

                 // Path of the controls frame, written next to the other two files under
                 // SpecificControlsFrameName.
                 string specificControlsFrameFilePath =
                     System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filePath),
                                            ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

                 // The controls frame is produced purely by token replacement on the body
                 // template, which is then wrapped in SpecificHtml.
                 StringBuilder specific = new StringBuilder(SpecificFrame.SpecificFrameBody);

                 specific.Replace(SpecificFrame.TitlePlaceHolder,
                                  LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsTypeReport_SpecificFrameTitle", new object[0]));
                 specific.Replace(SpecificFrame.DescriptionPlaceHolder,
                                  LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsTypeReport_SpecificFrameDescription", new object[0]));

                 specific.Replace(SpecificFrame.RBTitlePlaceHolder,
                                  LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsTypeReport_ProtectorSecurityAction", new object[0]));
                 // The group-name token appears three times in the template, and Replace fills all
                 // three radio inputs at once.
                 specific.Replace(SpecificFrame.ActionsRadioGroupNamePlaceHolder,
                                  SpecificControlsIds.RadioButtonsActionsGroupName);

                 // The ids written here are the same strings GenerateReportDocument looks up in
                 // the specific filter, so a radio choice sent back can be read on the next run.
                 specific.Replace(SpecificFrame.RbAllIdPlaceHolder,
                                  SpecificControlsIds.RadioButtonAllActionsId);
                 specific.Replace(SpecificFrame.RbBlockedIdPlaceHolder,
                                  SpecificControlsIds.RadioButtonBlockedActionsId);
                 specific.Replace(SpecificFrame.RbAllowedIdPlaceHolder,
                                  SpecificControlsIds.RadioButtonAllowedActionsId);

                 // Only one of the three comparisons can be true, so exactly one radio button is
                 // rendered checked. The Blocked view is checked when no radio node was sent.
                 specific.Replace(SpecificFrame.RbAllCheckedPlaceHolder,
                                  rbState_ == RadioButtonsStates.AllSelected ? "checked" : String.Empty);
                 specific.Replace(SpecificFrame.RbBlockedCheckedPlaceHolder,
                                  rbState_ == RadioButtonsStates.BlockedSelected ? "checked" : String.Empty);
                 specific.Replace(SpecificFrame.RbAllowedCheckedPlaceHolder,
                                  rbState_ == RadioButtonsStates.AllowedSelected ? "checked" : String.Empty);

                 // Radio labels come from the resource manager without an explicit culture, unlike
                 // the captions, which pass cultureInfo_.
                 specific.Replace(SpecificFrame.RbAllTextPlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsTypeReport_RbAllText", new object[0]));
                 specific.Replace(SpecificFrame.RbBlockedTextPlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsTypeReport_RbBlockedText", new object[0]));
                 specific.Replace(SpecificFrame.RbAllowedTextPlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsTypeReport_RbAllowedText", new object[0]));

                 // sidebarBuilder_ here is the instance created during GenerateReportDocument
                 // above, and it carries the current selections.
                 specific.Replace(SpecificFrame.SidebarPlaceHolder,
                                  sidebarBuilder_.ToHtml());
                 // Heading of the related-reports table at the bottom of the controls frame.
                 specific.Replace(SpecificFrame.RelatedTitlePlaceHolder,
                                  LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsTypeReport_RelatedReportsTitle", new object[0]));

                 // The link's href becomes the drill-down separator plus "RelatedLink1", which is
                 // the id PrepareAndPlantReportHtmlHead_ gives the hidden input in the report
                 // frame.
                 specific.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder,
                                  ProtectorReport.DrillDownDataSeperator + "RelatedLink1");
                 // Visible text of the single related-report link.
                 specific.Replace(SpecificFrame.LinkTitlePlaceHolder,
                                  LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsTypeReport_RelatedReportName", new object[0]));

                 // Frame page template whose #BODY# token receives the filled controls body.
                 StringBuilder specificFrameSet = new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);

                 specificFrameSet.Replace("#BODY#", specific.ToString());

                 // The controls frame is written last, after both the frameset and the report
                 // frame.
                 System.IO.File.WriteAllText(specificControlsFrameFilePath, specificFrameSet.ToString(), Encoding.UTF8);

             }
             catch (Exception ex)
             {
                 // The original exception is traced before it is wrapped, so the trace keeps the
                 // inner details.
                 tracer_.Error(ex, "GenerateHtmlReport failed");
                 throw SOperationAbortedException.FromException(ex);
             }
         }


        /// <summary>
        /// Parses the filter, resolves the radio view, rebuilds the sidebar and captions, then
        /// queries the data and hands it to the layout. Returns true only when a data set was
        /// produced. limitedFormat is not read by this method.
        /// </summary>
        public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
        {
            try
            {
                // The filter is parsed from the raw string on every call, so nothing from an
                // earlier run's document carries over.
                XmlDocument xmlDoc = XmlUtils.LoadXml(filter, true);
                XmlElement reportXmlFilters = xmlDoc.DocumentElement;
                // The common part carries the containers and timeFrame nodes used for captions and
                // for the base predicate.
                XmlElement commonFilter =
                    (XmlElement)XmlUtils.GetNode(reportXmlFilters, "common",
                                                      true);
                // The specific part carries the radio nodes and the sidebar checkbox values from
                // the previous page.
                XmlElement specificFilter =
                    (XmlElement)XmlUtils.GetNode(reportXmlFilters, "specific",
                                                      true);

                // When the specific filter has no child nodes, every sidebar checkbox defaults to
                // checked, so the first run covers all types.
                bool enableAllData = !specificFilter.HasChildNodes;

                // String.Format turns the bool into "True" or "False" for every default attribute.
                string sidebarXml = String.Format(sidebarXmlFragment_, enableAllData);

                // The formatted fragment is parsed into its own document, which the sidebar
                // builder reads its section definitions from.
                XmlDocument sidebarXmlDoc = XmlUtils.LoadXml(sidebarXml, true);

                // The builder combines the sidebar definition with the posted specific filter, so
                // its predicates and its HTML reflect the current checkbox states.
                sidebarBuilder_ = new PredicateSideBarBuilder(sidebarXmlDoc,
                                                              dbMng.QueryBuilder,
                                                              specificFilter,
                                                              tracer_, resourceManager_);

                // If the containers node is missing, SelectSingleNode returns null and the later
                // InnerText read throws. The catch below then wraps that exception.
                XmlNode containersFilter = commonFilter.SelectSingleNode("containers");

                // The timeFrame node may be null and is passed on unchanged to the caption and
                // predicate helpers.
                XmlNode timeFilter = commonFilter.SelectSingleNode("timeFrame");
                
                // The radio state is resolved with All taking precedence over Allowed. Blocked is
                // used whenever neither of those is "true", including when none of the nodes is
                // present.
                XmlNode rbAllActions = specificFilter.SelectSingleNode
                    (SpecificControlsIds.RadioButtonAllActionsId);

                // The comparison lowercases the text first, so "True" and "TRUE" select the view,
                // while any other text, including an empty one, does not.
                if (rbAllActions != null
                    && rbAllActions.InnerText.ToLower() == "true")
                {
                    rbState_ = RadioButtonsStates.AllSelected;
                }
                else
                {
                    // The same variable is reused for the Allowed node; the Blocked node itself is
                    // never read here.
                    rbAllActions = specificFilter.SelectSingleNode
                        (SpecificControlsIds.RadioButtonAllowedActionsId);

                    if (rbAllActions != null
                    && rbAllActions.InnerText.ToLower() == "true")
                    {
                        rbState_ = RadioButtonsStates.AllowedSelected;
                    }
                    else
                    {
                        rbState_ = RadioButtonsStates.BlockedSelected;
                    }
                }

                // The caption subtitle uses the cascaded container fragment, while the data query
                // gets the raw containersFilter node.
                string containersXmlFragment = 
                    Console.Reporting.ReportingContainerUtils.ConvertContainersCascade(containersFilter.InnerText);

                // Captions are built after rbState_ is set because the title and legend texts
                // depend on it.
                IDictionary captionsList = GenerateCaptionsList_(containersXmlFragment,
                                                                 timeFilter, dbMng);

                // The captions are set before the data source, and they are set even when no data
                // is found, so the no-results text is available.
                reportLayout_.SetLocalizedCaptions(captionsList);

                // A null data set means the sidebar selected nothing or the top-types query
                // returned no rows. The layout still gets null before this method returns false.
                DataSet reportDataSet =
                    SelectReportDataSet_(containersFilter, timeFilter, dbMng);
                // This runs before the null check, so a run with no data clears any data source
                // left from an earlier run.
                reportLayout_.SetReportDatasource(reportDataSet);

                if (reportDataSet == null)
                {
                    return false;
                }

                return true;
            }
            catch (SOperationAbortedException)
            {
                // Exceptions that are already wrapped pass through unchanged, so they are not
                // wrapped a second time by the general catch.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure, from XML parsing to the queries, is traced and converted into
                // SOperationAbortedException.
                tracer_.Error(ex, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(ex);
            }
        }

        /// <summary>
        /// This report declares no dependencies and returns null for every filter.
        /// </summary>
        public override IDictionary<string, Object> ParseReportDependencies(string filter, Caltavex.Utils.DB.DBManager dbMng)
        {
            return null;
        }

        /// <summary>
        /// Builds the caption table the layout reads: the title, three subtitles, the no-results
        /// text, the column headings, and the legend texts that match the radio view.
        /// </summary>
        private IDictionary GenerateCaptionsList_(string containersXmlFragment,
                                                  XmlNode timeFrameNode, DBManager dbMng)
        {
            // Only the blocked-only view gets its own title. The All and Allowed views share the
            // general title.
            string localizedTitleString =
                rbState_ == RadioButtonsStates.BlockedSelected
                    ? LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_BlockTitle", new object[0])
                    : LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_Title", new object[0]);

            // The standard title builder receives a flag that is true whenever the time frame type
            // is anything other than Any.
            string fullTitle = ReportingUtils.GetStandardTitleStringByReportName(resourceManager_,
                                                                                 localizedTitleString,
                                                                                 ReportingUtils.GetTimeFrameType(timeFrameNode) != ProtectorReport.TimeFrameTypes.Any);

            // The subtitle is built from the cascaded containers fragment, and the database
            // manager is passed in for that step.
            string containers =
                ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_,
                                                                  containersXmlFragment, dbMng);

            // The time subtitle is formatted with cultureInfo_ from the same node that the where
            // predicate uses.
            string timeFrameEntry = ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode,
                                                                                resourceManager_, cultureInfo_);

            string noResults = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            // The default text is stored in description_, so later runs on this instance reuse it
            // instead of looking it up again.
            if (description_ == null)
            {
                description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_DefaultDescription", new object[0]);
            }

            // A Hashtable keyed by caption key. Add throws on a duplicate key, so each key is
            // added exactly once below.
            IDictionary captionList = new Hashtable();

            // Subtitle1 holds the containers text, Subtitle2 the time frame and Subtitle3 the
            // description.
            captionList.Add(ReportCaptionKeys.Title, fullTitle);
            captionList.Add(ReportCaptionKeys.Subtitle1, containers);
            captionList.Add(ReportCaptionKeys.Subtitle2, timeFrameEntry);
            captionList.Add(ReportCaptionKeys.Subtitle3, description_);

            captionList.Add(ReportCaptionKeys.NoResults, noResults);

            // ExtraCaption1 to 6 hold the table headings: type, incident count, users, computers,
            // view logs and total. Keys 7 to 12 are not set here.
            captionList.Add(ReportCaptionKeys.ExtraCaption1, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_IncidentsTypeCaption", new object[0]));
            captionList.Add(ReportCaptionKeys.ExtraCaption2, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_IncidentsNumberCaption", new object[0]));
            captionList.Add(ReportCaptionKeys.ExtraCaption3, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_IncidentsUsersNumberCaption", new object[0]));
            captionList.Add(ReportCaptionKeys.ExtraCaption4, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_IncidentsComputersNumberCaption", new object[0]));
            captionList.Add(ReportCaptionKeys.ExtraCaption5, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_ViewLogsCaption", new object[0]));
            captionList.Add(ReportCaptionKeys.ExtraCaption6, LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_Total", new object[0]));
            
            // Legend captions for actions outside the selected view stay empty strings. For
            // example, in the Blocked view only ExtraCaption13 has text.
            string blocked = String.Empty, readOnly = String.Empty, encrypt = String.Empty, allow = String.Empty;

            // The All view falls into both branches, so it fills all four legend texts.
            if (rbState_ == RadioButtonsStates.AllowedSelected ||
               rbState_ == RadioButtonsStates.AllSelected)
            {
                readOnly = LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_ReadOnlyLegend", new object[0]);

                encrypt = LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_EncryptLegend", new object[0]);

                allow = LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_AllowdLegend", new object[0]);
            }

            // Only the Blocked and All views get the blocked legend text.
            if (rbState_ == RadioButtonsStates.BlockedSelected ||
               rbState_ == RadioButtonsStates.AllSelected)
            {
                blocked = LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_BlockedLegend", new object[0]);
            }
            
            // Keys 13 to 16 are always added, some possibly with empty strings, so the layout
            // always finds all four legend keys.
            captionList.Add(ReportCaptionKeys.ExtraCaption13, blocked);
            captionList.Add(ReportCaptionKeys.ExtraCaption14, readOnly);
            captionList.Add(ReportCaptionKeys.ExtraCaption15, encrypt);
            captionList.Add(ReportCaptionKeys.ExtraCaption16, allow);

            // The layout receives this table through SetLocalizedCaptions in
            // GenerateReportDocument.
            return captionList;
        }

        /// <summary>
        /// Runs three queries into a named data set: top types for the chart, per-type totals, and
        /// per-type counts by event id. It then relates the last two on Type. Null is returned when
        /// the filter is empty or no top-type rows exist.
        /// </summary>
        private DataSet SelectReportDataSet_(XmlNode containersFilter, XmlNode timeFilter, DBManager dbMng)
        {
            // As in GenerateReportDocument, wrapped exceptions are rethrown unchanged and any
            // other exception is traced and wrapped.
            try
            {
                // The data set name and the three table names are fixed, and the relation below
                // refers to two of the tables by name.
                DataSet reportDataSet = new DataSet(ExpectedDataSetName);

                IQueryBuilder builder = dbMng.QueryBuilder;
                // The base predicate holds the action filter plus the container and time filter.
                // The sidebar section predicates are added separately inside each selection
                // builder.
                IPredicate where = CreateWherePredicate_(containersFilter, timeFilter, builder);

                // A null predicate comes from CreateWherePredicate_ when the sidebar yields no
                // predicate at all. The report then has no data.
                if (where == null)
                {
                    return null;
                }
                
                where = builder.BinaryPred(BinOperators.And, where,
                        ReportingUtils.GetMaxEventIdPredicate(DeviceEventsTableName,
                                         ClientEventsProperties.Id.ToString(), dbMng, tracer_));

                #region All security types data

                // Generating the report

                ISelect portSecurityTypesSelection = getPortTopSecurityTypesSelection_(where,
                                                                                    builder);

                // Both top-types builders get the same where, which also includes the max event-id
                // bound AND-ed in just above, so the port and builtin halves cover the same
                // events.
                ISelect builtinSecurityTypesSelection = getBuiltinTopSecurityTypesSelection_(where,
                                                                                          builder);

                // This variable is reused for all three query pairs in this method.
                ISelect securityTypesSelection;

                if (portSecurityTypesSelection != null &&
                    builtinSecurityTypesSelection != null)
                {
                    // The two selects put their columns in the same order (EventScope, Group,
                    // Allowed, Encrypted, ReadOnly, Blocked, totali), which is what lets UNION ALL
                    // line them up.
                    securityTypesSelection = builder.UnionAll(portSecurityTypesSelection,
                                                             builtinSecurityTypesSelection);
                }
                else
                {
                    // When one of the branches has no selected checkboxes, its builder returns
                    // null and the other branch is used alone. If both return null, the selection
                    // passed on is null.
                    securityTypesSelection = portSecurityTypesSelection ?? builtinSecurityTypesSelection;
                }

                // Port and builtin rows come back in one table and are told apart only by their
                // EventScope value.
                DataTable typesTable = ReportingUtils.SafeRunDbSelect(dbMng,
                                                          securityTypesSelection, tracer_);

                // Sorting is done on the "totali" alias produced by the top-types selects, before
                // the type conversion.
                typesTable.DefaultView.Sort = "totali desc";

                // ToTable copies the rows in view order into a new table, so the sort becomes the
                // physical row order before the source table is disposed.
                DataTable currTable = typesTable.DefaultView.ToTable();
                typesTable.Dispose();

                // The chart table is converted with short text and has no Index or Action columns.
                convertToLayoutTable_(ref currTable, false, false, true);
                // The table is renamed after conversion because ToTable returns a copy without the
                // expected name.
                currTable.TableName = ExpectedTopSecurityTypesTableName;

                // Localized label for the merged row made from the rows beyond the bar limit.
                string others = LocalizationUtils.GetString(resourceManager_, cultureInfo_, ReportingUtils.StandardLocalizationKeys.Reports_StandardOthersText, new object[0]);

                // Rows beyond maxBars_ are folded into a single "others" row by type. With the
                // default of 6, a table of 10 types shows the top ones plus an "others" bar.
                ReportingUtils.DecreaseTableRowToOthers(ref currTable, maxBars_, others, SecurityTopTypesTableColumns.Type.ToString());
                
                // The other two tables are not built when the chart has no rows, and the caller
                // treats that as no results.
                if (currTable.Rows.Count == 0)
                {
                    return null;
                }

                // The chart table is added only after the empty check, so a data set that is
                // returned always contains it.
                reportDataSet.Tables.Add(currTable);
                #endregion


                #region Security data by port

                // Generating the report

                ISelect portSecurityDataSelection = getPortSecurityDataSelection_(where,
                                                                                  builder);

                // The builtin data select returns the same columns in the same order as the port
                // one: EventScope, Group, Users, Machines, Total and ViewLogs.
                ISelect builtinSecurityDataSelection = getBuiltinSecurityDataSelection_(where,
                                                                                        builder);

                if (portSecurityDataSelection != null &&
                    builtinSecurityDataSelection != null)
                {
                    // Here the union merges per-type totals, one row per group and scope from each
                    // half.
                    securityTypesSelection = builder.UnionAll(portSecurityDataSelection,
                                                             builtinSecurityDataSelection);
                }
                else
                {
                    securityTypesSelection = portSecurityDataSelection ?? builtinSecurityDataSelection;
                }

                // At this point the rows still hold the raw EventScope and Group values that the
                // log query builder needs.
                DataTable securityTable = ReportingUtils.SafeRunDbSelect(dbMng,
                                                                         securityTypesSelection,
                                                                         tracer_);

                // The log queries are built here, before conversion and sorting, because
                // createLogQueryDevice_ reads the EventScope and Group columns.
                // convertToLayoutTable_ removes those columns afterwards.
                if (runFromGenerateHtml_)
                {
                    generateDeviceLists_(securityTable);
                }

                // This sets Index to one-based row positions and fills controlsNameArray_ in the
                // same order before the sort by Total below. After sorting, each row's Index still
                // points at its own controlsNameArray_ entry.
                convertToLayoutTable_(ref securityTable, true, false, false);
                // Rows are ordered by total incident count, highest first, for display.
                securityTable.DefaultView.Sort = SecurityDataTableColumns.Total + " DESC";
                currTable = securityTable.DefaultView.ToTable();
                securityTable.Dispose();
                // The copied table gets the parent-table name used by the relation.
                currTable.TableName = ExpectedAllSecurityDataTableName;
                
                // This table carries the Index column that the identifier-0 link resolves against
                // controlsNameArray_.
                reportDataSet.Tables.Add(currTable);
                #endregion

                #region All security types

                // Generating the report

               portSecurityDataSelection = getPortSecurityTypesSelection_(where,
                                                                        builder);

                // These per-event-id selects reuse the same where and the same sidebar predicates
                // as the two pairs above.
                builtinSecurityDataSelection = getBuiltinSecurityTypesSelection_(where,
                                                                                builder);

                // When only one half has a predicate, that half runs alone, just as in the two
                // earlier pairs.
                if (portSecurityDataSelection != null &&
                    builtinSecurityDataSelection != null)
                {
                    // The columns line up as EventScope, Group, Count, EventId in both halves.
                    securityTypesSelection = builder.UnionAll(portSecurityDataSelection,
                                                             builtinSecurityDataSelection);
                }
                else
                {
                    securityTypesSelection = portSecurityDataSelection ?? builtinSecurityDataSelection;
                }

                // One row per group, scope and event id. For example, a port with 5 blocked and 2
                // allowed events gives two rows, with counts 5 and 2.
                DataTable tempTable = ReportingUtils.SafeRunDbSelect(dbMng,
                                                          securityTypesSelection,
                                                          tracer_);

                // Unlike the data table, this one is sorted by Count before conversion, so the
                // conversion runs in display order.
                tempTable.DefaultView.Sort = SecurityTypesTableColumns.Count + " DESC";
                currTable = tempTable.DefaultView.ToTable();
                // The source table is disposed once its sorted copy exists.
                tempTable.Dispose();

                // Converted with long text and the Action column, so each row shows the localized
                // event name.
                convertToLayoutTable_(ref currTable, false, true, false);
                // The child table takes the name the relation refers to.
                currTable.TableName = ExpectedAllSecurityTypesTableName;
                
                // All three tables are now in the data set. The relation is added last because it
                // needs both tables present.
                reportDataSet.Tables.Add(currTable);
                #endregion

                // The relation links each type row to its per-action rows through the localized
                // Type text. Two different groups that localize to the same text would share child
                // rows.
                DataRelation securityTablesRelation = new DataRelation(ExpectedAllSecurityDataTableName +
                    "_" + ExpectedAllSecurityTypesTableName,
                    reportDataSet.Tables[ExpectedAllSecurityDataTableName].Columns[SecurityDataTableColumns.Type.ToString()],
                    reportDataSet.Tables[ExpectedAllSecurityTypesTableName].Columns[SecurityTypesTableColumns.Type.ToString()]);
                
                // By default a DataRelation also creates a unique constraint on the parent Type
                // column and a foreign key on the child. Duplicate parent texts, or child texts
                // without a parent, make Add throw, and the catch below wraps that exception.
                reportDataSet.Relations.Add(securityTablesRelation);

                // The layout receives this set through SetReportDatasource in
                // GenerateReportDocument.
                return reportDataSet;
            }
            catch (SOperationAbortedException)
            {
                // Wrapped exceptions pass through, so the caller sees a single
                // SOperationAbortedException layer.
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "_selectReportDataSet failed");
                throw SOperationAbortedException.FromException(ex);
            }
        }


        /// <summary>
        /// Adds the localized Type column and optional Index/Action columns, then drops the
        /// EventScope and Group source columns. Callers must pass a table that still has both of
        /// those columns, or Remove will throw.
        /// </summary>
        private void convertToLayoutTable_(ref DataTable currTable, bool fixDrillDown, bool fixAction, bool shortText)
        {
            // Type is added as an untyped string column and then filled per row by convertType_.
            currTable.Columns.Add(SecurityDataTableColumns.Type.ToString());

            if (fixDrillDown)
            {
                // The array is resized to the current row count on every drill-down conversion.
                // Only the security-data table calls this with fixDrillDown set, so the array
                // lines up with that table's rows.
                controlsNameArray_ = new String[currTable.Rows.Count];
                // Index is added only on the drill-down table and holds one-based row numbers as
                // strings.
                currTable.Columns.Add(SecurityDataTableColumns.Index.ToString());
            }

            if (fixAction)
            {
                currTable.Columns.Add(SecurityTypesTableColumns.Action.ToString());
            }

            // A single pass per row fills Index, Type and Action, and passes the row position so
            // convertType_ writes controlsNameArray_ at that same slot.
            for (int j = 0; j < currTable.Rows.Count; ++j)
            {
                if (fixDrillDown)
                {
                    // Row 0 gets "1", row 1 gets "2", and so on, so htmlLayoutItemCreated_
                    // subtracts one to get back the array slot.
                    currTable.Rows[j][SecurityDataTableColumns.Index.ToString()] = (j + 1).ToString();
                }
                // j is the array slot written when fixDrillDown is set. For the other tables, the
                // slot argument goes unused.
                convertType_(currTable.Rows[j], j, fixDrillDown, shortText);
                if (fixAction)
                {
                    // Action is localized from this row's EventId. Only the types table asks for
                    // it.
                    convertAction_(currTable.Rows[j]);
                }
            }

            // These columns are removed only after every row has been converted, because
            // convertType_ and convertAction_ read them per row.
            currTable.Columns.Remove(ClientEventsProperties.EventScope.ToString());
            // The Group alias is removed here, so later code cannot read raw group values from a
            // converted table.
            currTable.Columns.Remove(tmpColumn.Group);
        }

        /// <summary>
        /// Fills Action with the localized text for the row's event id. The resource key is
        /// ReportTextPrefix plus the Event.Ids member name.
        /// </summary>
        private void convertAction_(DataRow row)
        {
            // The id is parsed as a long and cast to the enum. A value with no named member prints
            // as its digits, so the key then ends in that number.
            Event.Ids logId = (Event.Ids)Convert.ToInt64(row[ClientEventsProperties.EventId.ToString()]);
            // The key is built without the scope part that convertType_ inserts.
            row[SecurityTypesTableColumns.Action.ToString()] =
                LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                            ProtectorReport.ReportTextPrefix +
                                            logId.ToString(), new object[0]);
        }

        /// <summary>
        /// Fills the localized Type text from the row's scope and group value, and builds the
        /// sidebar control path used for drill-down. The localization key is the prefix plus the
        /// scope name, an underscore and the enum member name.
        /// </summary>
        private void convertType_(DataRow row, int i, bool fixDrillDown, bool shortText)
        {
            // Same element shape as genereateReportFilterLink_: the control path is the element
            // name and the value is the element text.
            string subReportLink = "<specific" + ProtectorReport.DrillDownNodesSeperator + "{0}>{1}</specific" +
                                   ProtectorReport.DrillDownNodesSeperator + "{0}>";

            // The control path is prefix, sidebar id, section id, subsection id and the enum's
            // numeric value, joined by the sidebar separator. That path must match the ids in
            // sidebarXmlFragment_.
            string filterNodesTemplate = ProtectorReport.SpecificControlPrefix + ProtectorReport.SidebarControlsIdSeparator + "{0}" +
                                         ProtectorReport.SidebarControlsIdSeparator + "{1}" + ProtectorReport.SidebarControlsIdSeparator + "{2}" +
                                         ProtectorReport.SidebarControlsIdSeparator + "{3}";

            // The link stays empty for any scope that the switch does not handle.
            string link = String.Empty;

            // The scope is read through its text form and parsed as a long, so the column may come
            // back as any numeric type.
            Event.Scopes scope =
                (Event.Scopes)Convert.ToInt64(row[ClientEventsProperties.EventScope.ToString()].ToString());

            // shortText switches to the short-form resource prefix. Only the top-types chart table
            // uses it.
            string localizationPrefix = (shortText ? ProtectorReport.ShortFormPrefix : ProtectorReport.ReportTextPrefix) + scope.ToString() + '_';

            // Each handled scope casts Group to its own enum, localizes it with the prefix plus
            // scope key, and points the link at the matching sidebar section.
            switch (scope)
            {
                // In TPEP rows, Group holds a Port value, cast to RawPorts.
                case Event.Scopes.TPEP:
                    {
                        // The member name becomes the last part of the key. For example, with long
                        // text, a port member P in scope TPEP is looked up as ReportTextPrefix +
                        // "TPEP_P".
                        RawPorts port = (RawPorts)Convert.ToInt64(row[tmpColumn.Group].ToString());
                        row[SecurityDataTableColumns.Type.ToString()] =
                            LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                        localizationPrefix +
                                                        port.ToString(), new object[0]);

                        // The path ends with the numeric port value. For example, a port value of
                        // 7 gives a path ending in the separator followed by "7".
                        link = String.Format(filterNodesTemplate,
                                             SidebarID, SectionId.Ports,
                                             SubSectionId.PortsPred,
                                             Convert.ToInt64(port));


                        break;
                    }

                // BDEP rows link to the Devices section and use RawBuiltinDeviceGroups names.
                case Event.Scopes.BDEP:
                    {
                        RawBuiltinDeviceGroups device =
                            (RawBuiltinDeviceGroups)Convert.ToInt64(row[tmpColumn.Group].ToString());

                        row[SecurityDataTableColumns.Type.ToString()] =
                            LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                        localizationPrefix +
                                                        device.ToString(), new object[0]);

                        link = String.Format(filterNodesTemplate,
                                             SidebarID, SectionId.Devices,
                                             SubSectionId.DevicesPred,
                                             Convert.ToInt64(device));
                        break;
                    }

                // SDEP rows cast Group to BuiltinStorageDeviceGroups for the name and put its
                // numeric value into the StorageDevices path.
                case Event.Scopes.SDEP:
                    {
                        BuiltinStorageDeviceGroups storageDevice =
                            (BuiltinStorageDeviceGroups)Convert.ToInt64(row[tmpColumn.Group].ToString());

                        row[SecurityDataTableColumns.Type.ToString()] =
                            LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                        localizationPrefix +
                                                        storageDevice.ToString(), new object[0]);

                        link = String.Format(filterNodesTemplate,
                                             SidebarID, SectionId.StorageDevices,
                                             SubSectionId.StorageDevicesPred,
                                             Convert.ToInt64(storageDevice));

                        break;
                    }

                // WDEP rows cast Group to BuiltinWifiLinks and link to the WirelessConnections
                // section.
                case Event.Scopes.WDEP:
                    {
                        BuiltinWifiLinks wifiConnection =
                            (BuiltinWifiLinks)Convert.ToInt64(row[tmpColumn.Group].ToString());

                        row[SecurityDataTableColumns.Type.ToString()] =
                            LocalizationUtils.GetString(resourceManager_, cultureInfo_,
                                                        localizationPrefix +
                                                        wifiConnection.ToString(), new object[0]);

                        link = String.Format(filterNodesTemplate,
                                             SidebarID,
                                             SectionId.WirelessConnections,
                                             SubSectionId.WirelessConnectionsPred,
                                             Convert.ToInt64(wifiConnection));
                        break;
                    }

                // ENGINE rows, and any scope not listed, keep Type unset and leave link empty. The
                // drill-down entry for such a row then wraps an empty control path.
                case Event.Scopes.ENGINE:
                    {
                        break;
                    }
            }

            // Only the drill-down table writes controlsNameArray_, at the same slot whose Index
            // was set to i plus one.
            if (fixDrillDown)
            {
                // Each entry becomes <specific{sep}path>True</specific{sep}path>, so the
                // drill-down report receives the row's sidebar checkbox as checked.
                controlsNameArray_[i] = String.Format(subReportLink, link, true.ToString());
            }
        }

        /// <summary>
        /// Per-port totals with distinct users and machines, grouped by port and scope. Returns
        /// null when the Ports sidebar section has no predicate, which makes the union step use the
        /// builtin query alone.
        /// </summary>
        private ISelect getPortSecurityDataSelection_(IPredicate subWhere, IQueryBuilder builder)
        {
            // The caption is emitted as a constant column, so each result row carries the same
            // localized view-logs text.
            string viewLogsCaption = LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_ViewLogs", new object[0]);

            // This column order must match getBuiltinSecurityDataSelection_ exactly, because the
            // two selects are joined by UNION ALL.
            IList columns = new IExpression[]
            {
                builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                builder.ColumnName(ClientEventsProperties.Port.ToString(), tmpColumn.Group),
                builder.ColumnExpression
                    (
                        builder.FuncCount
                            (
                                builder.FuncDistinct
                                    (
                                        builder.ColumnName(
                                            ClientEventsProperties.
                                                UserName.ToString()))),
                        SecurityDataTableColumns.Users.ToString()
                    ),
                builder.ColumnExpression
                    (
                        builder.FuncCount
                            (
                                builder.FuncDistinct
                                    (
                                        builder.ColumnName(ClientEventsProperties.
                                                               MachineGuid.ToString()))),
                        SecurityDataTableColumns.Machines.ToString()
                    ),
                builder.ColumnExpression
                    (
                        builder.FuncCount
                            (
                                builder.ColumnName("*")),
                        SecurityDataTableColumns.Total.ToString()
                    ),
                builder.ColumnExpression
                    (
                        builder.Value(viewLogsCaption),
                        SecurityDataTableColumns.ViewLogs.ToString()
                    )
            };

            // Reads the same device events view as every other select.
            IList from = new IFromClause[]
            {
                builder.FromClause(DeviceEventsTableName)
            };

            // With no Ports checkbox selected, the method returns null and the union step falls
            // back to the builtin half.
            IPredicate portPred = sidebarBuilder_.GetPredicate(SectionId.Ports,
                                                               SubSectionId.PortsPred);
            if (portPred == null)
            {
                return null;
            }

            // The where is the base predicate AND the Ports section predicate, or the section
            // predicate alone when no base is given.
            IPredicate reportPred = null;

            if (subWhere != null)
            {
                reportPred = builder.BinaryPred
                    (
                        BinOperators.And,
                        subWhere,
                        portPred
                    );
            }
            else
            {
                reportPred = portPred;
            }

            // Grouping by port and scope gives one row per port type. Users and Machines count
            // distinct values inside each group.
            IList groupBy = new IColumnName[]
            {
                builder.ColumnName(ClientEventsProperties.Port.ToString()),
                builder.ColumnName(ClientEventsProperties.EventScope.ToString())
            };

            // No ordering is requested. The caller sorts the result by Total after conversion.
            ISelect select = builder.Select(columns, from, reportPred, null, groupBy);

            return select;
        }

        /// <summary>
        /// Builtin-group counterpart of the port data query. It ORs the device, storage and
        /// wireless sidebar predicates, so a row matches if any of the three selects its group.
        /// </summary>
        private ISelect getBuiltinSecurityDataSelection_(IPredicate subWhere, IQueryBuilder builder)
        {
            // The ViewLogs caption is computed the same way as in the port query, so both halves
            // show identical link text.
            string viewLogsCaption = LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_ViewLogs", new object[0]);

            // Same column order as the port data query, with BuiltinGroup aliased to Group in
            // place of Port.
            IList columns = new IExpression[]
            {
                builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString(), tmpColumn.Group),
                builder.ColumnExpression
                    (
                        builder.FuncCount
                            (
                                builder.FuncDistinct
                                    (
                                        builder.ColumnName(
                                            ClientEventsProperties.
                                                UserName.ToString()))),
                        SecurityDataTableColumns.Users.ToString()
                    ),
                builder.ColumnExpression
                    (
                        builder.FuncCount
                            (
                                builder.FuncDistinct
                                    (
                                        builder.ColumnName(ClientEventsProperties.
                                                               MachineGuid.ToString()))),
                        SecurityDataTableColumns.Machines.ToString()
                    ),
                builder.ColumnExpression
                    (
                        builder.FuncCount
                            (
                                builder.ColumnName("*")),
                        SecurityDataTableColumns.Total.ToString()
                    ),
                builder.ColumnExpression
                    (
                        builder.Value(viewLogsCaption),
                        SecurityDataTableColumns.ViewLogs.ToString()
                    )
            };

            // Single source view, shared with the port query.
            IList from = new IFromClause[]
            {
                builder.FromClause(DeviceEventsTableName)
            };

            // BuiltinDevices, BuiltinStorage, BuiltinWiFi 
            List<IPredicate> preds = new List<IPredicate>();

            // Each GetPredicate may return null for a section with no selection. The three results
            // go into one list either way.
            preds.Add(sidebarBuilder_.GetPredicate(SectionId.Devices,
                                                   SubSectionId.DevicesPred));
            preds.Add(sidebarBuilder_.GetPredicate(SectionId.StorageDevices,
                                                   SubSectionId.StorageDevicesPred));
            preds.Add(sidebarBuilder_.GetPredicate(SectionId.WirelessConnections,
                                                   SubSectionId.WirelessConnectionsPred));
            

            // A null combined predicate makes the method return null, and SelectReportDataSet_
            // then uses the port half alone.
            IPredicate builtinPred =
                PredicateUtils.CombinePredicates(builder, preds, BinOperators.Or);

            IPredicate reportPred = null;

            // This null check comes after the combine, so it covers the case where no usable
            // section predicate exists.
            if (builtinPred == null)
            {
                return null;
            }

            // A non-null subWhere is AND-ed with the OR of the three sections.
            if (subWhere != null)
            {
                reportPred = builder.BinaryPred
                    (
                        BinOperators.And,
                        subWhere,
                        builtinPred
                    );
            }
            else
            {
                reportPred = builtinPred;
            }

            // One row per builtin group and scope. Storage and Wi-Fi groups carry their own scope
            // values and so form separate rows.
            IList groupBy = new IColumnName[]
            {
                builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString()),
                builder.ColumnName(ClientEventsProperties.EventScope.ToString())
            };

            // The result feeds the union that builds AllSecurityData.
            ISelect select = builder.Select(columns, from, reportPred, null, groupBy);
            return select;
        }


        /// <summary>
        /// Counts events per port, scope and event id. Its rows become the child rows of the type
        /// relation, with Action localized from EventId.
        /// </summary>
        private ISelect getPortSecurityTypesSelection_(IPredicate subWhere, IQueryBuilder builder)
        {
            // The column order EventScope, Group, Count, EventId must match the builtin types
            // query for the union.
            IList columns = new IExpression[]
            {
                builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                builder.ColumnName(ClientEventsProperties.Port.ToString(), tmpColumn.Group),
                builder.ColumnExpression
                    (
                        builder.FuncCount
                            (
                                builder.ColumnName("*")),
                        SecurityTypesTableColumns.Count.ToString()
                    ),
                builder.ColumnName(ClientEventsProperties.EventId.ToString())
                
            };

            // Same view as the other selects.
            IList from = new IFromClause[]
            {
                builder.FromClause(DeviceEventsTableName)
            };

            // Returns null when the Ports section has no predicate, just like the port data query.
            IPredicate portPred = sidebarBuilder_.GetPredicate(SectionId.Ports,
                                                               SubSectionId.PortsPred);
            if (portPred == null)
            {
                return null;
            }

            // Same combining rule as the other builders, written as a conditional expression.
            IPredicate reportPred = subWhere != null ? builder.BinaryPred(
                        BinOperators.And,
                        subWhere,
                        portPred
                    ) : portPred;

            // Adding EventId to the grouping splits each port into one row per event id, which
            // gives the child rows of the relation.
            IList groupBy = new IExpression[]
            {
                builder.ColumnName(ClientEventsProperties.Port.ToString()),
                builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                builder.ColumnName(ClientEventsProperties.EventId.ToString())
            };

            ISelect select = builder.Select(columns, from, reportPred, null, groupBy);

            return select;
        }

        /// <summary>
        /// Builtin-group version of the per-event-id counts, filtered by the OR of the device,
        /// storage and wireless sidebar predicates. Returns null when that OR is null.
        /// </summary>
        private ISelect getBuiltinSecurityTypesSelection_(IPredicate subWhere, IQueryBuilder builder)
        {
            // Same column order as the port types query, with BuiltinGroup aliased to Group.
            IList columns = new IExpression[]
            {
                builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString(), tmpColumn.Group),
                builder.ColumnExpression
                    (
                        builder.FuncCount
                            (
                                builder.ColumnName("*")),
                        SecurityTypesTableColumns.Count.ToString()
                    ),
                 builder.ColumnName(ClientEventsProperties.EventId.ToString())
            };

            // The same device events view.
            IList from = new IFromClause[]
            {
                builder.FromClause(DeviceEventsTableName)
            };

            // BuiltinDevices, BuiltinStorage, BuiltinWiFi 
            List<IPredicate> preds = new List<IPredicate>();

            // The three section predicates are gathered in the same order used in the builtin data
            // query.
            preds.Add(sidebarBuilder_.GetPredicate(SectionId.Devices,
                                                   SubSectionId.DevicesPred));
            preds.Add(sidebarBuilder_.GetPredicate(SectionId.StorageDevices,
                                                   SubSectionId.StorageDevicesPred));
            preds.Add(sidebarBuilder_.GetPredicate(SectionId.WirelessConnections,
                                                   SubSectionId.WirelessConnectionsPred));

            // OR-ing the sections means a row matches when any of the three sections selects its
            // group.
            IPredicate builtinPred =
                PredicateUtils.CombinePredicates(builder, preds, BinOperators.Or);

            IPredicate reportPred = null;

            // With no builtin predicate, the port types query is used alone.
            if (builtinPred == null)
            {
                return null;
            }

            // A non-null base is AND-ed with the builtin OR.
            if (subWhere != null)
            {
                reportPred = builder.BinaryPred
                    (
                        BinOperators.And,
                        subWhere,
                        builtinPred
                    );
            }
            else
            {
                reportPred = builtinPred;
            }

            // One row per builtin group, scope and event id.
            IList groupBy = new IExpression[]
            {
                builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString()),
                builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                builder.ColumnName(ClientEventsProperties.EventId.ToString())
            };

            // This select feeds the union that builds AllSecurityTypes.
            ISelect select = builder.Select(columns, from, reportPred, null, groupBy);
            return select;
        }

        /// <summary>
        /// Three-level aggregation for the chart. Level one counts events per scope, port and event
        /// id. Level two spreads each count into one of four action columns, with null elsewhere.
        /// Level three sums them per port. For example, a port with 5 blocked and 2 allowed events
        /// yields Blocked=5, Allowed=2 and totali=7.
        /// </summary>
        private ISelect getPortTopSecurityTypesSelection_(IPredicate subWhere, IQueryBuilder builder)
        {
            // Firstly aggregate each security type for each port
            IList tmpColumns = new IExpression[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.Port.ToString()),
                    builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                    builder.ColumnExpression
                        (
                            builder.FuncCount
                                (
                                    builder.ColumnName("*")),
                            "count"
                        )
                };

            // The innermost level reads the events view directly; the two outer levels read
            // derived tables.
            IFromClause[] tmpFrom = new IFromClause[]
                {
                    builder.FromClause(DeviceEventsTableName)
                };

            // Grouping level one by scope, port and event id gives one count per action kind per
            // port.
            IExpression[] tmpGroupByExpressions = new IExpression[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.Port.ToString()),
                    builder.ColumnName(ClientEventsProperties.EventId.ToString())
                };

            // The Ports section predicate is applied only at level one, since the outer levels
            // read already-filtered rows.
            IPredicate tmpPortsPred = sidebarBuilder_.GetPredicate(SectionId.Ports,
                                                                   SubSectionId.PortsPred);
            if (tmpPortsPred == null)
            {
                return null;
            }

            // The innermost where combines the base predicate with the Ports section predicate, so
            // all filtering happens before any aggregation.
            IPredicate tmpWhere = null;

            if (subWhere != null)
            {
                tmpWhere = builder.BinaryPred
                    (
                        BinOperators.And,
                        subWhere,
                        tmpPortsPred
                    );
            }
            else
            {
                tmpWhere = tmpPortsPred;
            }
            // This inner select is used as the derived table "s1" by the next level.
            ISelect tmpSelection = builder.Select(tmpColumns, tmpFrom, tmpWhere, null,
                                                  tmpGroupByExpressions);

            // Second aggregate allowed, encrypted, blocked, readonly count
            // for each port in previous selection
            tmpColumns = new IExpression[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.Port.ToString()),
                    builder.ColumnExpression
                        (
                            builder.FuncIf
                                (
                                    builder.BinaryPred
                                        (
                                            BinOperators.Eq, builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                                            builder.Value((long)Event.Ids.EtpToTp)
                                        ),
                                    builder.ColumnName("count"),
                                    builder.Value(null)
                                ),
                            "allow"
                        ),
                     builder.ColumnExpression
                        (
                            builder.FuncIf
                                (
                                    builder.BinaryPred
                                        (
                                            BinOperators.Eq, builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                                            builder.Value((long)Event.Ids.DiskEncrypted)
                                        ),
                                    builder.ColumnName("count"),
                                    builder.Value(null)
                                ),
                            "encrypted"
                        ),
                        builder.ColumnExpression
                        (
                            builder.FuncIf
                                (
                                    builder.BinaryPred
                                        (
                                             BinOperators.Eq, builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                                            builder.Value((long)Event.Ids.EtpBlocked)
                                        ),
                                    builder.ColumnName("count"),
                                    builder.Value(null)
                                ),
                            "block"
                        ),
                     builder.ColumnExpression
                        (
                            builder.FuncIf
                                (
                                    builder.BinaryPred
                                        (
                                            BinOperators.Eq, builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                                            builder.Value((long)Event.Ids.TpToEtpReadOnly)
                                        ),
                                    builder.ColumnName("count"),
                                    builder.Value(null)
                                ),
                            "readonly"
                        ),
                     builder.ColumnName("count", "total")
                };

            // Level two reads the per-event-id counts and leaves non-matching action columns null,
            // so SUM at level three counts each event id only in its own column.
            tmpFrom = new IFromClause[]
                {
                    builder.FromClause(tmpSelection, "s1")
                };


            // There is no grouping here. Level two keeps one row per scope, port and event id from
            // s1.
            tmpSelection = builder.Select(tmpColumns, tmpFrom, null, null, null);

            // Final aggregation by port
            tmpColumns = new IExpression[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.Port.ToString(), tmpColumn.Group),
                    builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("allow")),
                            SecurityTopTypesTableColumns.Allowed.ToString()
                        ),
                    builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("encrypted")),
                            SecurityTopTypesTableColumns.Encrypted.ToString()
                        ),
                    builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("readonly")),
                            SecurityTopTypesTableColumns.ReadOnly.ToString()
                        ),
                    builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("block")),
                            SecurityTopTypesTableColumns.Blocked.ToString()
                        ),
                     builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("total")),
                            "totali"
                        )
                };

            // Level three reads level two as the derived table "s2".
            tmpFrom = new IFromClause[]
                {
                    builder.FromClause(tmpSelection, "s2")
                };


            // Grouping the outer level by scope and port merges the per-event-id rows back into
            // one chart row per port. The base where admits only the four event ids mapped above,
            // so totali equals the sum of the four action columns.
            IList groupBy = new IColumnName[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.Port.ToString())
                };

            // The column order is EventScope, Group, Allowed, Encrypted, ReadOnly, Blocked,
            // totali, matching the builtin version for the union.
            ISelect selection = builder.Select(tmpColumns, tmpFrom, null,
                                               null, groupBy);
            return selection;
        }

        /// <summary>
        /// Builtin-group version of the three-level chart aggregation, filtered by the OR of the
        /// three builtin sidebar sections.
        /// </summary>
        private ISelect getBuiltinTopSecurityTypesSelection_(IPredicate subWhere, IQueryBuilder builder)
        {
            // Firstly aggregate each security type for each builtin
            IList tmpColumns = new IExpression[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString()),
                    builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                    builder.ColumnExpression
                        (
                            builder.FuncCount
                                (
                                    builder.ColumnName("*")),
                            "count"
                        )
                };

            // The innermost level reads the events view directly.
            IFromClause[] tmpFrom = new IFromClause[]
                {
                    builder.FromClause(DeviceEventsTableName)
                };

            // One count per scope, builtin group and event id.
            IExpression[] tmpGroupByExpressions = new IExpression[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString()),
                    builder.ColumnName(ClientEventsProperties.EventId.ToString())
                };

            // BuiltinDevices, BuiltinStorage, BuiltinWiFi 
            List<IPredicate> preds = new List<IPredicate>();

            // The device, storage and wireless section predicates are collected in the same order
            // as in the other builtin queries.
            preds.Add(sidebarBuilder_.GetPredicate(SectionId.Devices,
                                                   SubSectionId.DevicesPred));
            preds.Add(sidebarBuilder_.GetPredicate(SectionId.StorageDevices,
                                                   SubSectionId.StorageDevicesPred));
            preds.Add(sidebarBuilder_.GetPredicate(SectionId.WirelessConnections,
                                                   SubSectionId.WirelessConnectionsPred));

            // The builtin filter is the OR of the three sections, applied at level one only.
            IPredicate builtinPred =
                PredicateUtils.CombinePredicates(builder, preds, BinOperators.Or);

            IPredicate tmpWhere = null;

            // A null filter means no builtin checkbox is selected, and the port chart query is
            // then used alone.
            if (builtinPred == null)
            {
                return null;
            }

            if (subWhere != null)
            {
                tmpWhere = builder.BinaryPred
                    (
                        BinOperators.And,
                        subWhere,
                        builtinPred
                    );
            }
            else
            {
                tmpWhere = builtinPred;
            }
            
            // Level one of the builtin chart. It becomes the derived table "s1" below.
            ISelect tmpSelection = builder.Select(tmpColumns, tmpFrom, tmpWhere,
                                                  null, tmpGroupByExpressions);

            // Second aggregate allowed, encrypted, blocked, readonly count
            // for each builtin in previous selection
            tmpColumns = new IExpression[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString()),
                    builder.ColumnExpression
                        (
                            builder.FuncIf
                                (
                                    builder.BinaryPred
                                        (
                                            BinOperators.Eq, builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                                            builder.Value((long)Event.Ids.EtpToTp)
                                        ),
                                    builder.ColumnName("count"),
                                    builder.Value(null)
                                ),
                            "allow"
                        ),
                     builder.ColumnExpression
                        (
                            builder.FuncIf
                                (
                                    builder.BinaryPred
                                        (
                                            BinOperators.Eq, builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                                            builder.Value((long)Event.Ids.DiskEncrypted)
                                        ),
                                    builder.ColumnName("count"),
                                    builder.Value(null)
                                ),
                            "encrypted"
                        ),
                        builder.ColumnExpression
                        (
                            builder.FuncIf
                                (
                                    builder.BinaryPred
                                        (
                                             BinOperators.Eq, builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                                            builder.Value((long)Event.Ids.EtpBlocked)
                                        ),
                                    builder.ColumnName("count"),
                                    builder.Value(null)
                                ),
                            "block"
                        ),
                     builder.ColumnExpression
                        (
                            builder.FuncIf
                                (
                                    builder.BinaryPred
                                        (
                                            BinOperators.Eq, builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                                            builder.Value((long)Event.Ids.TpToEtpReadOnly)
                                        ),
                                    builder.ColumnName("count"),
                                    builder.Value(null)
                                ),
                            "readonly"
                        ),
                     builder.ColumnName("count", "total")
                };

            // Level two reads level one as "s1" and spreads each count into its action column.
            tmpFrom = new IFromClause[]
                {
                    builder.FromClause(tmpSelection, "s1")
                };


            // No grouping or where at level two, so it keeps one row per scope, group and event
            // id.
            tmpSelection = builder.Select(tmpColumns, tmpFrom, null, null,
                                          null);

            // Final aggregation by builtin
            tmpColumns = new IExpression[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString(), tmpColumn.Group),
                    builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("allow")),
                            SecurityTopTypesTableColumns.Allowed.ToString()
                        ),
                    builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("encrypted")),
                            SecurityTopTypesTableColumns.Encrypted.ToString()
                        ),
                    builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("readonly")),
                            SecurityTopTypesTableColumns.ReadOnly.ToString()
                        ),
                    builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("block")),
                            SecurityTopTypesTableColumns.Blocked.ToString()
                        ),
                     builder.ColumnExpression
                        (
                            builder.FuncSum(builder.ColumnName("total")),
                            "totali"
                        )
                };

            // Level three reads level two as "s2".
            tmpFrom = new IFromClause[]
                {
                    builder.FromClause(tmpSelection, "s2")
                };

            // The final grouping gives one chart row per builtin group and scope.
            IList groupBy = new IColumnName[]
                {
                    builder.ColumnName(ClientEventsProperties.EventScope.ToString()),
                    builder.ColumnName(ClientEventsProperties.BuiltinGroup.ToString())
                };

            // The column order matches the port chart query, which the UNION ALL in
            // SelectReportDataSet_ relies on.
            ISelect selection = builder.Select(tmpColumns, tmpFrom, null,
                                               null, groupBy);

            return selection;
        }

        /// <summary>
        /// Builds the base filter from the selected action set plus the common container and time
        /// predicate. It returns null when the sidebar yields no predicate, so the whole report is
        /// empty.
        /// </summary>
        private IPredicate CreateWherePredicate_(XmlNode containersFilter,
                                                 XmlNode timeFilter,
                                                 IQueryBuilder builder)
        {
            // The predicates are collected first and AND-ed at the end.
            List<IPredicate> predicates = new List<IPredicate>();

            // The value lists must exist before the action predicate uses them. InitLists_ fills
            // them only once per generator instance.
            InitLists_(builder);

            // Sidebar
            if (sidebarBuilder_.GetPredicate(BinOperators.And) == null)
            {
                // The combined sidebar predicate is only tested for null here and is not added to
                // the list. Each selection builder adds its own section predicates.
                return null;
            }

            // The Allowed view keeps EtpToTp, DiskEncrypted and TpToEtpReadOnly through a
            // set-membership test.
            if (rbState_ == RadioButtonsStates.AllowedSelected)
            {
                predicates.Add(builder.BinaryPred
                    (
                        BinOperators.Contained,
                        builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                        builder.Set(allowedActionList_)
                    ));
            }
            else if (rbState_ == RadioButtonsStates.BlockedSelected)
            {
                // The Blocked view matches EtpBlocked alone, while Allowed matches three event
                // ids. The All view matches the union of both lists.
                predicates.Add(builder.BinaryPred
                   (
                       BinOperators.Eq,
                       builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                       builder.Value((long)Event.Ids.EtpBlocked)
                   ));
            }
            else
            {
                // A new list is built so the two field lists stay unchanged across runs.
                ArrayList tmpList = new ArrayList();

                tmpList.AddRange(allowedActionList_);
                tmpList.AddRange(blockedActionList_);

                predicates.Add(builder.BinaryPred
                    (
                        BinOperators.Contained,
                        builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                        builder.Set(tmpList)
                    ));
            }
            
            // The container and time restriction is added after the action predicate, from the raw
            // containers node rather than the cascaded fragment.
            predicates.Add(ReportingUtils.GetCommonWherePredicateForClientEvents(
                                                containersFilter, timeFilter, builder));

            // The action and common predicates are AND-ed into the base where that every select
            // builds on.
            IPredicate where = Caltavex.Utils.DB.PredicateUtils.CombinePredicates(builder, predicates,
                                                                   BinOperators.And);

            return where;
        }

        /// <summary>
        /// Builds one client-logs query per row, in the table's current row order, for the
        /// view-logs links.
        /// </summary>
        private void generateDeviceLists_(DataTable typesTable)
        {
            // The array is sized to the rows of the table passed in, and each call replaces the
            // previous array.
            logsQueryList_ = new string[typesTable.Rows.Count];

            for (int i = 0; i < typesTable.Rows.Count; ++i)
            {
                // Each entry is a serialized configuration string, stored at the row's position in
                // the query result.
                string listOperation = createLogQueryDevice_(typesTable.Rows[i]);

                logsQueryList_[i] = listOperation;
            }
        }

        /// <summary>
        /// Serializes a client-logs query configuration that filters on the row's scope and its
        /// port or builtin group. ENGINE rows produce a configuration with no filters. Edits to the
        /// configuration must stay between acquiring and releasing the modification lock.
        /// </summary>
        private string createLogQueryDevice_(DataRow deviceRow)
        {
            // The query object is only handed to InitilizeEnumerationFilter. The returned string
            // serializes the configuration alone.
            Query list =
                Query.Create(DataSource.Types.ClientLogs, -2L);

            // A fresh in-memory configuration per row, so the filters of different rows never mix.
            IConfiguration configuration =
                new ReadWriteMemoryConfiguration();

            // Every filter assignment below happens inside this lock and before the release.
            configuration.AcquireModificationLock();

            // The scope is parsed from text, the same way convertType_ reads it.
            Event.Scopes scope =
                (Event.Scopes)Convert.ToInt64(deviceRow[ClientEventsProperties.EventScope.ToString()].ToString());

            switch (scope)
            {
                case Event.Scopes.TPEP:
                    {
                        // The scope filter holds the single TPEP value.
                        configuration[ClientEventsProperties.EventScope.ToString()] =
                            ReportingUtils.InitilizeEnumerationFilter(list,
                                        ClientEventsProperties.EventScope.ToString(),
                                        new long[] 
                                        { (long)Event.Scopes.TPEP }, true);

                        // The Port filter holds the row's Group value, which in TPEP rows is a
                        // port number.
                        configuration[ClientEventsProperties.Port.ToString()] =
                            ReportingUtils.InitilizeEnumerationFilter(list,
                                        ClientEventsProperties.Port.ToString(),
                                        new long[] 
                                        { Convert.ToInt64
                                              (deviceRow[tmpColumn.Group].ToString()) }, 
                                        true);
                        break;
                    }

                case Event.Scopes.BDEP:
                    {
                        // BDEP rows filter on scope BDEP and on BuiltinGroup.
                        configuration[ClientEventsProperties.EventScope.ToString()] =
                            ReportingUtils.InitilizeEnumerationFilter(list,
                                        ClientEventsProperties.EventScope.ToString(),
                                        new long[] 
                                        { (long)Event.Scopes.BDEP }, true); 

                        configuration[ClientEventsProperties.BuiltinGroup.ToString()] =
                            ReportingUtils.InitilizeEnumerationFilter(list,
                                        ClientEventsProperties.BuiltinGroup.ToString(),
                                        new long[] 
                                        { Convert.ToInt64
                                              (deviceRow[tmpColumn.Group].ToString()) }, 
                                        true);
                        break;
                    }

                // SDEP rows use the same BuiltinGroup column, with the SDEP scope.
                case Event.Scopes.SDEP:
                    {
                        configuration[ClientEventsProperties.EventScope.ToString()] =
                           ReportingUtils.InitilizeEnumerationFilter(list,
                                       ClientEventsProperties.EventScope.ToString(),
                                       new long[] 
                                        { (long)Event.Scopes.SDEP }, true);
                        configuration[ClientEventsProperties.BuiltinGroup.ToString()] =
                            ReportingUtils.InitilizeEnumerationFilter(list,
                                        ClientEventsProperties.BuiltinGroup.ToString(),
                                        new long[] 
                                        { Convert.ToInt64
                                              (deviceRow[tmpColumn.Group].ToString()) }, 
                                        true);
                        break;
                    }

                // WDEP rows filter on scope WDEP and on BuiltinGroup.
                case Event.Scopes.WDEP:
                    {
                        configuration[ClientEventsProperties.EventScope.ToString()] =
                            ReportingUtils.InitilizeEnumerationFilter(list,
                                        ClientEventsProperties.EventScope.ToString(),
                                        new long[] 
                                        { (long)Event.Scopes.WDEP }, true); 

                        configuration[ClientEventsProperties.BuiltinGroup.ToString()] =
                            ReportingUtils.InitilizeEnumerationFilter(list,
                                        ClientEventsProperties.BuiltinGroup.ToString(),
                                        new long[] 
                                        { Convert.ToInt64
                                              (deviceRow[tmpColumn.Group].ToString()) }, 
                                        true);
                        break;
                    }

                case Event.Scopes.ENGINE:
                    { //N/A
                        break;
                    }
            }

            // The lock is released before serialization, so ToXml sees a finished configuration.
            configuration.ReleaseModificationLock();

            // The document element is turned into a string and stored in logsQueryList_ by the
            // caller.
            return XmlUtils.ToString(ConfigurationUtils.ToXml(configuration).DocumentElement, true);
        }

        /// <summary>
        /// Builds the shared log-link metadata under key "1", filtering event ids to match the
        /// selected radio view. The "1" matches the metadata control id suffix in
        /// htmlLayoutItemCreated_.
        /// </summary>
        private IDictionary createMetaDataQueryLinkList_()
        {
            // A single entry is built. Its key "1" is appended to the metadata control id in the
            // view-logs URL template.
            IDictionary metaDataQueryLinkTable = new Hashtable();

            Query list =
                Query.Create(DataSource.Types.ClientLogs, -2L);

            IConfiguration configuration =
                new ReadWriteMemoryConfiguration();

            configuration.AcquireModificationLock();

            // These event ids match the sets used in CreateWherePredicate_ for each view, so the
            // logs link shows the same kinds of events as the report.
            long[] queryListFilter;
            
            // Allowed covers three event ids.
            if (rbState_ == RadioButtonsStates.AllowedSelected)
            {
                queryListFilter = new long[]
                    {(long)Event.Ids.EtpToTp, (long)Event.Ids.DiskEncrypted, (long)Event.Ids.TpToEtpReadOnly};
            }
            else if (rbState_ == RadioButtonsStates.BlockedSelected)
            {
                // Blocked covers EtpBlocked alone.
                queryListFilter = new long[]
                    { (long)Event.Ids.EtpBlocked };
            }
            else
            {
                // The All view lists all four ids.
                queryListFilter = new long[]
                    {(long) Event.Ids.EtpToTp, (long) Event.Ids.DiskEncrypted,
                    (long) Event.Ids.TpToEtpReadOnly, (long) Event.Ids.EtpBlocked};
            }

            // Only the EventId filter is set here; the per-row scope and group filters come from
            // logsQueryList_.
            configuration[ClientEventsProperties.EventId.ToString()] =
                ReportingUtils.InitilizeEnumerationFilter(list,
                                                          ClientEventsProperties.EventId.ToString(),
                                                          queryListFilter,
                                                          true);

            configuration.ReleaseModificationLock();

            // The configuration is serialized once and planted into the report head for the
            // client-logs links.
            metaDataQueryLinkTable.Add("1", XmlUtils.ToString(ConfigurationUtils.
                                                                  ToXml(configuration).DocumentElement, true));

            return metaDataQueryLinkTable;
        }

        /// <summary>
        /// The check is on the allowed list only. Both lists are filled together, so a non-empty
        /// allowed list means the blocked list is ready too.
        /// </summary>
        private void InitLists_(IQueryBuilder builder)
        {
            if (allowedActionList_.Count == 0)
            {
                // Values are created through the builder so they can go straight into builder.Set
                // in CreateWherePredicate_.
                allowedActionList_.Add(builder.Value((long)Event.Ids.EtpToTp));
                allowedActionList_.Add(builder.Value((long)Event.Ids.DiskEncrypted));
                allowedActionList_.Add(builder.Value((long)Event.Ids.TpToEtpReadOnly));
                // The blocked list holds EtpBlocked alone and is read only in the All view.
                blockedActionList_.Add(builder.Value((long)Event.Ids.EtpBlocked));
            }
        }

        /// <summary>
        /// Plants the related-report hidden input and the filter metadata into the report page. The
        /// related link carries the full specific filter, while the planted filter keeps only the
        /// radio-button nodes.
        /// </summary>
        private void PrepareAndPlantReportHtmlHead_(string reportPath, string filter)
        {
            // The raw filter string is parsed again, independent of the document that
            // GenerateReportDocument used.
            XmlDocument xmlDoc =
                XmlUtils.LoadXml(filter, true);

            XmlElement reportXmlFilters = xmlDoc.DocumentElement;

            XmlElement specificFilter =
                (XmlElement)XmlUtils.GetNode(reportXmlFilters, "specific",
                                                  true);

            // The link is built before the filter is trimmed, so the related report receives the
            // sidebar selections too.
            string subReportLink = genereateReportFilterLink_(specificFilter);

            StringBuilder hiddenInput =
                            new StringBuilder(SpecificFrame.RelatedListHiddenInput);

            // This id matches the href that GenerateHtmlReport puts in the controls frame link.
            hiddenInput.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder, "RelatedLink1");

            // The value is the full TemplateURL: the flattened specific filter, then the target
            // generator id, then its numeric control value.
            hiddenInput.Replace(SpecificFrame.LinkReferencePlaceHolder,
                String.Format(TemplateURL, subReportLink,
                GeneratorsID.SecurityIncidentsCausers,
                (int)GeneratorsIDCommonControls.SecurityIncidentsCausers));

            // The whole report frame is loaded into memory for the insertion.
            StringBuilder headContent =
                new StringBuilder(System.IO.File.ReadAllText(reportPath));

            // Every "</table>" in the file gets a copy of the hidden input, not just the first
            // one.
            headContent.Replace("</table>", hiddenInput + "</table>");

            // The file is rewritten before the head planting below, which works on the same path.
            System.IO.File.WriteAllText(reportPath, headContent.ToString(), Encoding.UTF8);
            
            // deal with specific filter
            XmlNode rbAllActions = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonAllActionsId);
            // The radio nodes are held in variables before RemoveAll so they can be re-appended
            // afterwards.
            XmlNode rbAllowedActions = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonAllowedActionsId);
            XmlNode rbBlockedActions = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonBlockedActionsId);

            // Only the three radio nodes are re-added. The sidebar selections are dropped from the
            // filter written into the page head.
            specificFilter.RemoveAll();

            // XmlElement.RemoveAll above also removed the element's attributes. The radio nodes
            // are appended back in the fixed order All, Allowed, Blocked, whatever their original
            // order was.
            if(rbAllActions != null)
            {
                specificFilter.AppendChild(rbAllActions);    
            }

            if (rbAllowedActions != null)
            {
                specificFilter.AppendChild(rbAllowedActions);
            }

            if (rbBlockedActions != null)
            {
                specificFilter.AppendChild(rbBlockedActions);
            }

            // The metadata reflects rbState_, which the preceding GenerateReportDocument call set.
            IDictionary metaDataQueryLinkTable = createMetaDataQueryLinkList_();

            // The whole filter document, common part included, is planted alongside the metadata
            // table.
            ReportingUtils.PlantInReportHtmlHead(reportPath,
                                                 xmlDoc.InnerXml,
                                                 metaDataQueryLinkTable);
        }


        /// <summary>
        /// Flattens each child of the specific filter into a
        /// &lt;specific{sep}name&gt;value&lt;/specific{sep}name&gt; pair for the drill-down URL.
        /// </summary>
        private static string genereateReportFilterLink_(XmlElement specific)
        {
            // Uses the same element shape as the drill-down entries in convertType_.
            string hideEmptyControl = "<specific" + ProtectorReport.DrillDownNodesSeperator + "{0}>{1}</specific" +
                                      ProtectorReport.DrillDownNodesSeperator + "{0}>";

            StringBuilder subReportLink = new StringBuilder();

            // For example, a child <X>True</X> yields <specific{sep}X>True</specific{sep}X>, and
            // the pairs are concatenated in child order.
            foreach (XmlNode node in specific.ChildNodes)
            {
                subReportLink.Append(String.Format(hideEmptyControl, node.Name,
                                                   node.InnerText));
            }
            return subReportLink.ToString();
        }

        /// <summary>
        /// Resolves a layout item's link by identifier: 0 builds the drill-down link for a row's
        /// type cell, 1 builds the view-logs link for that row. Any other identifier gets empty
        /// strings for the link and both ref outputs.
        /// </summary>
        private string htmlLayoutItemCreated_(String content, Int64 identifier,
            ref string hiddenControlID, ref string mainControlLink)
        {
            // All outputs start empty, so an unhandled identifier returns empty values.
            string linkURI = String.Empty;
            hiddenControlID = String.Empty;
            mainControlLink = String.Empty;

            // The view-logs URL: separator, the hidden control id, separator, then the metadata
            // control id followed by "1", the key created in createMetaDataQueryLinkList_.
            string metaDataQueryURLTemplate =
                             ProtectorReport.ClientLogsLinkDataSeperator + "{0}" + ProtectorReport.ClientLogsLinkDataSeperator +
                             ProtectorReport.QueryBodyMetadataControlId + "1";

            // The identifier is chosen by the layout for each linked cell. Only 0 and 1 are
            // handled.
            switch (identifier)
            {

                case 0:
                    {
                        // A content of "0" gets no link. Any other content is read as the
                        // one-based row index that was written into the Index column.
                        if (content == "0")
                        {
                            return string.Empty;
                        }

                        // The index into controlsNameArray_ is content minus one. For example,
                        // content "3" reads controlsNameArray_[2], which was filled for the third
                        // row of the sorted security-data table.
                        linkURI = String.Format(TemplateURL,
                                                controlsNameArray_[Convert.ToInt32(content) - 1],
                                                GeneratorsID.SecurityIncidentsCausers,
                                                (int)GeneratorsIDCommonControls.SecurityIncidentsCausers);

                        // The hidden control id joins a fixed prefix with the row number. For
                        // example, content "3" gives "SIN$3".
                        hiddenControlID = "SIN$" + content;

                        // The main link points at that hidden control through the drill-down
                        // separator.
                        mainControlLink =
                            ProtectorReport.DrillDownDataSeperator + hiddenControlID;
                        break;
                    }

                case 1:
                    {
                        if (content == "0")
                        {
                            return string.Empty;
                        }

                        // This converts the one-based row number to a zero-based index. For
                        // content "1", the index is 0 and the hidden control id is "SVL$0".
                        int index = Convert.ToInt32(content) - 1;

                        // The hidden id uses the zero-based index, unlike the drill-down branch,
                        // which uses the one-based content.
                        hiddenControlID = "SVL$" + index.ToString();

                        // For content "1", the main link becomes the logs template filled with
                        // "SVL$0".
                        mainControlLink =
                             String.Format(metaDataQueryURLTemplate, hiddenControlID);

                        // logsQueryList_ is indexed by rows of the table before
                        // convertToLayoutTable_ sorts it by Total. Its entries are built in query
                        // order, not display order, and it is only filled when the report is run
                        // from GenerateHtmlReport.
                        linkURI = logsQueryList_[index];

                        break;
                    }

            }

            // Returns the drill-down reference or the serialized logs query, or an empty string
            // for other identifiers.
            return linkURI;
        }
    }
}
