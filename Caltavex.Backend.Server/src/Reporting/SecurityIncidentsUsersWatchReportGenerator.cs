using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using static Caltavex.Common.Queries.DataSource;
using Caltavex.Common.Reporting;
using Caltavex.Common.Policy;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Reporting
{
   /// <summary>
   /// This Class handles generating convinience indexation HTML , Excel and PDF file 
   /// for reports generated for Security Industry
   /// </summary>
   public class SecurityIncidentsUsersWatchReportGenerator : AbstractReportGenerator
   {
      #region Constants
      /// <summary>
      /// The name of the name of Security class that defined a class that sets for the report which control side bar view
      /// </summary>
      private abstract class GeneratorsID
      {
         public const string SecurityIncidentsTypes = "SecurityIncidentTypes";
      }

      /// <summary>
      /// The name of the name of Security class that defined a class that sets for the report which control side bar view
      /// </summary>
      private abstract class GeneratorsIDCommonControls
      {
         public const ReportCommonControls SecurityIncidentsTypes = ReportCommonControls.OUsDevicesUsersDateAlerts;
      }

      /// <summary>
      /// Configuration items
      /// </summary>
      private enum ConfigItems : int
      {
         maxBars = 0,
         maxSubtypes,
         maxRowsMinimized,
         maxRowsMaximized,
         maxRowsExport,
      }

      private const string DeviceEventsTableName = "deviceeventsview";

      private const int DefaultMaxSubtypes = 5;
      private const int DefaultMaxBars = 10;
      private const char SubTypeSeparator = '~';
      private const int DefaultMaxRowsMinimized = 40;
      private const int DefaultMaxRows = 1000;
      private const string TablesStatesXmlTag = "tablesstates";

      private const string ExpectedUsersIncidentsDataTableName = "UsersIncidents";
      private const string ExpectedDataSetName = "SecurityIncidentsUsersWatchDS";
      private const string TypeCountColumnNameFormat = "Type{0}Count";

      /// <summary>
      /// The sidebar xml skeleton, wrapped with a sideBarBuilder control fragment that defines all its sections and their related subsections.
      /// Each subsection needs to have a scopeEnumType.
      /// each section needs to have a collection of a typesEnum type.
      /// </summary>
      private const string SidebarID = "incidentssb";

      #region class-specific variables

      private PredicateSideBarBuilder sidebarBuilder_;
      private TablesStates tablesState_;

      /// <summary>
      /// The fragment is passed through string.Format, so "{0}" in each default attribute receives
      /// whether the report is blank; any literal brace added here must be doubled or the format
      /// call throws.
      /// </summary>
      private const string sidebarXmlFragment_ = @"<sideBarBuilder id=""" + SidebarID + @"""><!--Avoid spaces in hide-->  <section id=""Ports"" titleKey=""PortsTitle"" type=""Collapsable, Checkbox"">      <subsection id=""PortsPred"" text="""" predType=""Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator"" predAssembly=""Backend.Server""          control=""Checkbox"" enumType=""Caltavex.Common.Policy.RawPorts"" enumAssembly=""Common"" hide=""None,EXTERNAL_HARD_DRIVES,FLOPPY_PORT,DVD_CDROM_DRIVES_PORT,TAPE_DRIVES_PORT,SMART_DISKS_PORT,DISK_ON_KEYS,INTERNAL_STORAGE,HARD_DISK_ENCRYPTION,APPLICATION_CONTROL_FILE_TYPE_WHITELIST,APPLICATION_CONTROL_PROCESS_WHITELIST,REDIRECTED_STORAGE,CloudStorageExecutables,CloudStorageRepositories"" column=""Port"" logScope=""Port"" default=""{0}""          scopeColumn =""EventScope"" scopeEnumType = ""Caltavex.Common.Events.Event+Scopes"" scopeEnumAssembly =""Common"" localizationPrefix=""Port"" />  </section>  <section id=""Devices"" titleKey=""DevicesTitle"" type=""Collapsable, Checkbox"">      <subsection id=""DevicesPred"" text="""" predType=""Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator"" predAssembly=""Backend.Server""          control=""Checkbox"" enumType=""Caltavex.Common.Policy.RawBuiltinDeviceGroups"" enumAssembly=""Common"" hide=""None,WiFiPeerToPeer,WiFiAccessPoints,RemovableStorage,RedirectedStorage,InternalStorage,ExternalStorage,CdDvdDrives,CdDvdWriters,Floppy,TapeDrives,FileReadOperation,FileWriteOperation,CloudStorageRepositories,CloudStorageExecutables,WhitelistedExecutables"" column=""BuiltinGroup"" logScope=""Device"" default=""{0}""          scopeColumn =""EventScope"" scopeEnumType = ""Caltavex.Common.Events.Event+Scopes"" scopeEnumAssembly =""Common"" localizationPrefix=""RawBuiltinDeviceGroups"" />  </section>  <section id=""StorageDevices"" titleKey=""StorageDevicesTitle"" type=""Collapsable, Checkbox"">      <subsection id=""StorageDevicesPred"" text="""" predType=""Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator"" predAssembly=""Backend.Server""          control=""Checkbox"" enumType=""Caltavex.Common.Policy.RawBuiltinDeviceGroups"" enumAssembly=""Common"" include=""RemovableStorage,RedirectedStorage,InternalStorage,ExternalStorage,CdDvdDrives,CdDvdWriters,Floppy,TapeDrives"" column=""BuiltinGroup"" logScope=""Storage"" default=""{0}""          scopeColumn =""EventScope"" scopeEnumType = ""Caltavex.Common.Events.Event+Scopes"" scopeEnumAssembly =""Common"" localizationPrefix=""RawBuiltinDeviceGroups"" />  </section>  <section id=""WirelessConnections"" titleKey=""WirelessConnectionsTitle"" type=""Collapsable, Checkbox"">      <subsection id=""WirelessConnectionsPred"" text="""" predType=""Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator"" predAssembly=""Backend.Server""          control=""Checkbox"" enumType=""Caltavex.Common.Policy.RawBuiltinDeviceGroups"" enumAssembly=""Common"" include=""WiFiPeerToPeer,WiFiAccessPoints"" column=""BuiltinGroup"" logScope=""WiFi"" default=""{0}""          scopeColumn =""EventScope"" scopeEnumType = ""Caltavex.Common.Events.Event+Scopes"" scopeEnumAssembly =""Common"" localizationPrefix=""RawBuiltinDeviceGroups"" />  </section></sideBarBuilder>";

      #region Specific Controls IDs

      /// <summary>
      /// The class defined all report specific controls names that is used to read their values asynchronusly with javascript 
      /// </summary>
      private abstract class SpecificControlsIds
      {
         public const string RadioButtonsActionsGroupName = "actions";

         public static readonly string RadioButtonAllActionsId = ProtectorReport.SpecificControlPrefix + "RbAllActions";
         public static readonly string RadioButtonBlockedActionsId = ProtectorReport.SpecificControlPrefix + "RbBlockedActions";
         public static readonly string RadioButtonAllowedActionsId = ProtectorReport.SpecificControlPrefix + "RbAllowedActions";
      }
      #endregion

      #region Strings
      /// <summary>
      /// The class defined all localized strings that used in the code
      /// </summary>
      private abstract class Strings
      {
         public const string SecurityIncidentsUsersWatchReport_TitleFormat = "SecurityIncidentsUsersWatchReport_TitleFormat";
         public const string SecurityIncidentsUsersReport_DefaultDescription = "SecurityIncidentsUsersReport_DefaultDescription";
         public const string SecurityIncidentsCausersReport_AllAllowedTitle = "SecurityIncidentsCausersReport_AllAllowedTitle";
         public const string SecurityIncidentsCausersReport_BlockedTitle = "SecurityIncidentsCausersReport_BlockedTitle";
         public const string SecurityIncidentsCausersReport_OrgObject = "SecurityIncidentsCausersReport_OrgObject";
         public const string SecurityIncidentsCausersReport_NumOfUsers = "SecurityIncidentsCausersReport_NumOfUsers";
         public const string SecurityIncidentsCausersReport_UserName = "SecurityIncidentsCausersReport_UserName";
         public const string SecurityIncidentsCausersReport_NumOfIncidents = "SecurityIncidentsCausersReport_NumOfIncidents";
         public const string SecurityIncidentsCausersReport_NumOfComputers = "SecurityIncidentsCausersReport_NumOfComputers";
         public const string SecurityIncidentsCausersReport_UsersTableTitle = "SecurityIncidentsCausersReport_UsersTableTitle";
         public const string SecurityIncidentsCausersReport_ClickToCollapse = "SecurityIncidentsCausersReport_ClickToCollapse";
         public const string SecurityIncidentsCausersReport_MaxRowsReached = "SecurityIncidentsCausersReport_MaxRowsReached";
         public const string SecurityIncidentsCausersReport_ClickToExpand = "SecurityIncidentsCausersReport_ClickToExpand";
         public const string SecurityIncidentsCausersReport_ViewLogsCaption = "SecurityIncidentsTypeReport_ViewLogsCaption";
         public const string SecurityIncidentsCausersReport_Total = "SecurityIncidentsCausersReport_Total";
         public const string SecurityIncidentsCausersReport_ViewLogs = "SecurityIncidentsTypeReport_ViewLogs";
         public const string SecurityIncidentsCausersReport_SpecificFrameTitle = "SecurityIncidentsCausersReport_SpecificFrameTitle";
         public const string SecurityIncidentsCausersReport_SpecificFrameDescription = "SecurityIncidentsCausersReport_SpecificFrameDescription";
         public const string SecurityIncidentsCausersReport_ProtectorSecurityAction = "SecurityIncidentsCausersReport_ProtectorSecurityAction";
         public const string SecurityIncidentsCausersReport_RbAllText = "SecurityIncidentsCausersReport_RbAllText";
         public const string SecurityIncidentsCausersReport_RbBlockedText = "SecurityIncidentsCausersReport_RbBlockedText";
         public const string SecurityIncidentsCausersReport_RbAllowedText = "SecurityIncidentsCausersReport_RbAllowedText";
         public const string SecurityIncidentsCausersReport_RelatedReportsTitle = "SecurityIncidentsCausersReport_RelatedReportsTitle";
         public const string SecurityIncidentsCausersReport_RelatedReportName = "SecurityIncidentsCausersReport_RelatedReportName";
         public const string SecurityIncidentsCausersReport_Other = "SecurityIncidentsCausersReport_Other";

         public const string SecurityIncidentsCausersReport_PortDevice = "SecurityIncidentsCausersReport_PortDevice";
         public const string SecurityIncidentsCausersReport_Storage = "SecurityIncidentsCausersReport_Storage";
         public const string SecurityIncidentsCausersReport_WiFi = "SecurityIncidentsCausersReport_WiFi";
      }
      #endregion

      #region SectionIds
      /// <summary>
      /// The class defined all Report Side Bar Section Ids, represented by the sideBarBuilder control fragment, to access its configuration via program
      /// </summary>
      private abstract class SectionId
      {
         public const string Ports = "Ports";
         public const string Devices = "Devices";
         public const string StorageDevices = "StorageDevices";
         public const string WirelessConnections = "WirelessConnections";
      }
      #endregion

      #region SubSectionIdsIds
      /// <summary>
      /// The class defined all Report Side Bar Section Ids, represented by the sideBarBuilder control fragment, to access its configuration via program
      /// </summary>
      private abstract class SubSectionId
      {
         public const string PortsPred = "PortsPred";
         public const string DevicesPred = "DevicesPred";
         public const string StorageDevicesPred = "StorageDevicesPred";
         public const string WirelessConnectionsPred = "WirelessConnectionsPred";
      }
      #endregion

      #region Specific Frame
      /// <summary>
      /// The class defined all controls in specific Frame
      /// </summary>
      private abstract class SpecificFrame
      {
         public static readonly string RelatedListHiddenInput =
             "   <input type='hidden' id='#HIDDEN_INPUT_NAME#' value = '#LINK_REFERENCE#'/>";

         public static readonly string SpecificFrameBody =
             "<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
             "<font face='Verdana' size='2px'>" +

             #region Specific Filter Tables

           #region Action due

             "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>" +

              #region Blank title

              " <tr bgcolor = GrayText>" +
              "  <td nowrap align='left' height='20px'>" +
              "   <p><font COLOR='White'><b>#TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
              "  </td>" +
              " </tr>" +
             " <tr bgcolor = White>" +
             "  <td align='left' style='padding-left:2px'><font size='1px'>#DESCRIPTION#" +
             "  </font></td>" +
             " </tr>" +
             #endregion

              #region Actions

             " <tr bgcolor = #E0E1E3>" +
             "  <td nowrap align='left' style='padding-left:2px' height='20px'>#ACTIONS_TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</td>" +
             " </tr>" +

             " <tr>" +
             "  <td nowrap align ='left'>" +
             "   <input type = 'radio' name='#RB_GROUP#' id = '#RB_ALL_ID#' #RB_ALL_CHECKED# >#RB_ALL_TEXT" +
             "  </td>" +
             " </tr>" +

             " <tr>" +
             "  <td nowrap align ='left'>" +
             "   <input type = 'radio' name='#RB_GROUP#' id = '#RB_BLOCKED_ID#' #RB_BLOCKED_CHECKED# >#RB_BLOCKED_TEXT" +
             "  </td>" +
             " </tr>" +

             " <tr>" +
             "  <td nowrap align ='left'>" +
               "   <input type = 'radio' name='#RB_GROUP#' id = '#RB_ALLOWED_ID#' #RB_ALLOWED_CHECKED# >#RB_ALLOWED_TEXT" +
             "  </td>" +
             " </tr>" +

               #endregion

              " <tr>" +
              "  <td height='2px' style='font-size:1px'>&nbsp;</td>" +
              " </tr>" +

             "</table>" +

             #endregion

             #region SB Segment
             "#SIDE_BAR_SEGMENT#" +
             #endregion

             #region Related Links frame

             "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>" +

              #region Related Links title
              " <tr bgcolor = GrayText>" +
              "  <td nowrap align='left' height='20px'>" +
              "   <font COLOR='White'><b>#RELATED_TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font>" +
              "  </td>" +
              " </tr>" +
              #endregion

              #region Related Links

              " <tr bgcolor = White>" +
              "  <td align='left' >" +
              "   <a href='#HIDDEN_INPUT_NAME#'>#LINK_TITLE#</a>" +
              "  </td>" +
              " </tr>" +

              #endregion

             "</table>" +

             #endregion
         
             #endregion


             "</font>" +
             "</body>";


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

      }

      #endregion

      #region variables
      /// <summary>
      /// Holds the results DataSet used to perform the query, and generate the report using it
      /// </summary>
      private System.Data.DataSet dsResults_;

      /// <summary>
      /// The max number of bars in the chart (each filter can create bars)
      /// </summary>
      private int maxBars_;

      /// <summary>
      /// The max number of sub types of events.
      /// </summary>
      private int maxSubtypes_;

      /// <summary>
      /// The max number of rows allowed in a table, when minimized.
      /// </summary>
      private int maxRowsMinimized_;

      /// <summary>
      /// The max number of rows allowed in a maximized table in the client tab (large report). calculated according to window size.
      /// </summary>
      private int maxRowsMaximized_;

      /// <summary>
      /// The max number of events exported to the excel report.
      /// </summary>
      private int maxRowsExport_;

      /// <summary>
      /// Represents the state of the radio buttons incidents selector 
      /// </summary>
      private RadioButtonsStates rbState_ = RadioButtonsStates.BlockedSelected;

      /// <summary>
      /// contains the queries that appear in the links of the ID field of the tables in the html report
      /// </summary>
      private string[] logsQueryList_;

      /// <summary>
      /// states wither alert status lable is overMax or not
      /// </summary>
      bool isUsersTableOverMax_;
      #endregion

      /// <summary>
      /// Types of Jump Table events
      /// </summary>
      private enum UsersIncidentsDataTableColumns
      {
         Name,
         TotalCount,
         ComputersCount,
         ViewLogs,
         RowNum
      }


      /// <summary>
      /// users tables have the ability to expand and collapse tableas, data is dynamiclly collected when needed rather then 
      /// generating 3 diffrent reports.
      /// </summary>
      private enum TablesStates
      {
         /// <summary>
         /// The numeric values are sent by the client and parsed back with Convert.ToInt32, so
         /// reordering members changes the meaning of saved links.
         /// </summary>
         BothMinimized,
         OUsMaximized,
         UsersMaximized
      }

      #region Specific Filters controls Enum

      /// <summary>
      /// Radio Buttons States
      /// </summary>
      private enum RadioButtonsStates : int
      {
         AllSelected,
         BlockedSelected,
         AllowedSelected
      };

      #endregion

      #endregion

      #endregion

      /// <summary>
      /// Init function that's a part of the IReportGenerator interface
      /// all of the initialization that's not depended on the reports current usage is done here
      /// </summary>
      /// <param name="tracer">the current tracer that traces to the services log file</param>
      /// <param name="layout">an IReportLayout representing a XR layout dedicated for report generation</param>
      /// <param name="description">the report description from the machine.config file</param>
      /// <param name="config">a Xml element containing the configuration of that specific reportGenerator item</param>
      public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
      {
         base.InitGenerator(tracer, layout, description, config);

         #region retrieving properties of total event counts report from configFile
         this.maxBars_ = Convert.ToInt32(XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxBars.ToString(),
             DefaultMaxBars.ToString(), false));

         this.maxSubtypes_ = Convert.ToInt32(XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxSubtypes.ToString(),
             DefaultMaxSubtypes.ToString(), false));

         this.maxRowsMinimized_ = Convert.ToInt32(XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxRowsMinimized.ToString(),
             DefaultMaxRowsMinimized.ToString(), false));

         this.maxRowsMaximized_ = Convert.ToInt32(XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxRowsMaximized.ToString(),
             DefaultMaxRows.ToString(), false));

         this.maxRowsExport_ = Convert.ToInt32(XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxRowsExport.ToString(),
             DefaultMaxRows.ToString(), false));

         #endregion
      }

      /// <summary>
      /// generates a report into an html Report according to the attached filters to this report object.
      /// </summary>
      /// <param name="filter">string representing xml filter that was sent from client</param>
      /// <param name="dbMng">the database manager that the report handler created with username and password based on the service identity</param>
      /// <param name="filePath">the path of the report (only its controller, not the engine which is in the same folder)</param>
      public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
      {
         // Handle any exception occured during report generation
         try
         {
            StringBuilder sb =
                new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
            // The report frame takes the rest of the width: with a controls frame of 30, the
            // report gets 70.
            int specificControlsWidth = 100 - controlsFrameWidth_;
            sb.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
            sb.Replace("#REPORT_SIZE#", specificControlsWidth.ToString());
            sb.Replace("#BORDER_SIZE#", "5");
            File.WriteAllText(filePath, sb.ToString(), Encoding.UTF8);

            string ProtectorReportFilePath =
                Path.Combine(Path.GetDirectoryName(filePath),
                ProtectorReport.ReportsFrameName + HTML_EXTENSION_);
            GenerateReportDocument(filter, true, dbMng);
            // The handler is attached only for this GenerateHtml call and removed right after, so
            // other callers of the shared layout do not get these links.
            reportLayout_.HtmlLayoutItemCreated += new LayoutHtmlEventHandler(this.HtmlLayoutItemCreated_);
            reportLayout_.GenerateHtml(ProtectorReportFilePath);
            reportLayout_.HtmlLayoutItemCreated -= new LayoutHtmlEventHandler(this.HtmlLayoutItemCreated_);
            ReportingUtils.PlantInReportHtmlHead(ProtectorReportFilePath, filter, null);
            ReportingUtils.AlignHtmlToCenter(ProtectorReportFilePath);

            #region plant first Query Link in HTML document of the report to be built dynamically by the client JavaScript section

            // Runs after the layout has written the file because it plants the query link into
            // that file's head.
            this.CreateMetaDataQueryLinkList_(filter, ProtectorReportFilePath);

            #endregion

            this.PlantRelatedLink_(ProtectorReportFilePath);

            #region specific controls files build
            string specificControlsFilePath = Path.Combine(Path.GetDirectoryName(filePath),
            ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

            StringBuilder specificHtml = new StringBuilder(SpecificFrame.SpecificFrameBody);

            specificHtml.Replace(SpecificFrame.TitlePlaceHolder, LocalizationUtils.GetString(
                this.resourceManager_, Strings.SecurityIncidentsCausersReport_SpecificFrameTitle));
            specificHtml.Replace(SpecificFrame.DescriptionPlaceHolder, LocalizationUtils.GetString(
                this.resourceManager_, Strings.SecurityIncidentsCausersReport_SpecificFrameDescription));

            specificHtml.Replace(SpecificFrame.RBTitlePlaceHolder, LocalizationUtils.GetString(
                this.resourceManager_, Strings.SecurityIncidentsCausersReport_ProtectorSecurityAction));
            specificHtml.Replace(SpecificFrame.ActionsRadioGroupNamePlaceHolder,
                SpecificControlsIds.RadioButtonsActionsGroupName);
            specificHtml.Replace(SpecificFrame.RbAllIdPlaceHolder, SpecificControlsIds.RadioButtonAllActionsId);
            specificHtml.Replace(SpecificFrame.RbBlockedIdPlaceHolder, SpecificControlsIds.RadioButtonBlockedActionsId);
            specificHtml.Replace(SpecificFrame.RbAllowedIdPlaceHolder, SpecificControlsIds.RadioButtonAllowedActionsId);
            specificHtml.Replace(SpecificFrame.RbAllCheckedPlaceHolder, (rbState_ == RadioButtonsStates.AllSelected) ?
                "checked" : string.Empty);
            specificHtml.Replace(SpecificFrame.RbBlockedCheckedPlaceHolder, (rbState_ == RadioButtonsStates.BlockedSelected) ?
                "checked" : string.Empty);
            specificHtml.Replace(SpecificFrame.RbAllowedCheckedPlaceHolder, (rbState_ == RadioButtonsStates.AllowedSelected) ?
                "checked" : string.Empty);
            specificHtml.Replace(SpecificFrame.RbAllTextPlaceHolder, LocalizationUtils.GetString(
                resourceManager_, Strings.SecurityIncidentsCausersReport_RbAllText));
            specificHtml.Replace(SpecificFrame.RbBlockedTextPlaceHolder, LocalizationUtils.GetString(
                resourceManager_, Strings.SecurityIncidentsCausersReport_RbBlockedText));
            specificHtml.Replace(SpecificFrame.RbAllowedTextPlaceHolder, LocalizationUtils.GetString(
                resourceManager_, Strings.SecurityIncidentsCausersReport_RbAllowedText));

            specificHtml.Replace(SpecificFrame.SidebarPlaceHolder, this.sidebarBuilder_.ToHtml());

            specificHtml.Replace(SpecificFrame.RelatedTitlePlaceHolder, LocalizationUtils.GetString(
                resourceManager_, Strings.SecurityIncidentsCausersReport_RelatedReportsTitle));
            // The anchor href and the hidden input planted by PlantRelatedLink_ share the name
            // "RelatedLink1", which ties the related report link to its reference.
            specificHtml.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder, ProtectorReport.DrillDownDataSeperator + "RelatedLink1");
            specificHtml.Replace(SpecificFrame.LinkTitlePlaceHolder,
                LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_RelatedReportName));

            StringBuilder hostHtml = new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);
            hostHtml.Replace("#BODY#", specificHtml.ToString());

            File.WriteAllText(specificControlsFilePath, hostHtml.ToString(), Encoding.UTF8);
            #endregion

         }
         catch (Exception ex)
         {
            tracer_.Error(ex, "GenerateHtmlReport failed");
            throw SOperationAbortedException.FromException(ex, Errors.ErrorInternalError);
         }
      }

      /// <summary>
      /// This function generates a report document in whatever format the report returns. mainly this function is used to create
      /// data structure from the database and initialize the different report controls that are part of it.
      /// </summary>
      /// <param name="filter">the filter according to which the report must be generated. it is an Xml string</param>
      /// <param name="limitedFormat">A flag representing wether the requested document format should be limited.
      /// some report document formats have size limitations( html for example)</param>
      /// <param name="dbMng">the database manager that handles the connection with the database</param>
      /// <returns>false in the special case of an empty report</returns>
      public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
      {
         // Handle any exception occured during report generation
         try
         {
            XmlDocument doc = XmlUtils.LoadXml(filter, true);
            XmlElement root = doc.DocumentElement;
            XmlElement commonFilters = (XmlElement)XmlUtils.GetNode(root, "common", true);
            XmlElement specificFilters = (XmlElement)XmlUtils.GetNode(root, "specific", true);
            XmlElement settings = (XmlElement)XmlUtils.GetNode(root, "settings", false);
            tablesState_ = TablesStates.BothMinimized;
            isUsersTableOverMax_ = false;
            if (settings != null && settings.HasChildNodes)
            {
               XmlElement tableStatesNode = (XmlElement)XmlUtils.GetNode(settings, TablesStatesXmlTag, false);
               if (tableStatesNode != null)
               {
                  try
                  {
                     // An unparsable value keeps BothMinimized. A number outside the enum is still
                     // cast without error and then matches no case in the row limit switch.
                     tablesState_ = (TablesStates)Convert.ToInt32(tableStatesNode.InnerText);
                  }
                  catch (Exception ex)
                  {
                     tracer_.Warning(ex, "received bad value for TablesStates - tables will be displayed by default settings");
                  }
               }
            }
            bool isReportBlank = !specificFilters.HasChildNodes;
            // The sidebar checkboxes default to checked only when the specific filter has no
            // children, so a first, unfiltered run shows every port and device group selected.
            string xmlFragment = string.Format(sidebarXmlFragment_,
                isReportBlank.ToString());
            XmlDocument sideBarXml = XmlUtils.LoadXml(xmlFragment, true);
            sidebarBuilder_ = new PredicateSideBarBuilder(
                sideBarXml, dbMng.QueryBuilder, specificFilters, tracer_, resourceManager_);

            XmlNode containersFilter = commonFilters.SelectSingleNode("containers");
            XmlNode timeFilter = commonFilters.SelectSingleNode("timeFrame");

            #region set Actions radio button state by filter (or create the filter if doesn't exist yet)

            XmlNode specificActionsFilterNode =
                specificFilters.SelectSingleNode(SpecificControlsIds.RadioButtonAllActionsId);
            // All takes precedence over Allowed; when neither node is the text "true" in any case,
            // the state falls back to Blocked.
            if (specificActionsFilterNode != null &&
                specificActionsFilterNode.InnerText.ToLower() == Boolean.TrueString.ToLower())
            {
               rbState_ = RadioButtonsStates.AllSelected;
            }
            else
            {
               specificActionsFilterNode =
                   specificFilters.SelectSingleNode(SpecificControlsIds.RadioButtonAllowedActionsId);
               if (specificActionsFilterNode != null &&
                   specificActionsFilterNode.InnerText.ToLower() == Boolean.TrueString.ToLower())
               {
                  rbState_ = RadioButtonsStates.AllowedSelected;
               }
               else
               {
                  rbState_ = RadioButtonsStates.BlockedSelected;
               }
            }

            #endregion

            // HTML output is capped by the maximized row limit; export uses the separate export
            // limit.
            dsResults_ = SelectReportDataSet_(containersFilter, timeFilter, dbMng, (limitedFormat ? maxRowsMaximized_ : maxRowsExport_));

            // An empty result is turned into null so the layout gets no data source and the method
            // returns false for the empty report.
            if (dsResults_ != null && dsResults_.Tables[0].Rows.Count == 0)
            {
               dsResults_ = null;
            }

            // Captions are built after the data set because they read isUsersTableOverMax_, which
            // is set while the users table is filled.
            IDictionary captions = GenerateCaptionsList_(containersFilter.InnerText, timeFilter, dbMng, (limitedFormat ? maxRowsMaximized_ : maxRowsExport_));

            reportLayout_.SetLocalizedCaptions(captions);
            reportLayout_.SetReportDatasource(dsResults_);

            if (dsResults_ == null)
            {
               return false;
            }

            return true;
         }
         catch (SOperationAbortedException)
         {
            throw;
         }
         catch (Exception ex)
         {
            tracer_.Error(ex, "GenerateReportDocument failed");
            throw SOperationAbortedException.FromException(ex, Errors.ErrorInternalError);
         }
      }


      /// <summary>
      /// function that's a part of the IReportGenerator interface
      /// gets all of the information from the database , currently used mainly to figure out how to search data.
      /// </summary>
      /// <param name="filter">an xml representation of the client's filter</param>
      /// <param name="dbMng">the database manager that handles the connection with the database</param>
      /// <returns>a dictionary of all of the items required from the database in the following format
      /// {key in general format per table required}_{sub types}_{number of columns in table}->{dataType}
      /// ex: RiskBars_Port_1 -> int
      /// </returns>
      public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
      {
         return null;
      }

      #region Main DataSets functions
      /// <summary>
      /// Selects the DataSet that is used to get the Excel or PDF report. The Data is collected acording to the report filters.
      /// </summary>
      /// <param name="containersFilter">the containers filter of the report</param>
      /// <param name="timeFilter">a datetime filter for the report</param>
      /// <param name="dbMng">the database manager</param>
      /// <returns>A data set that is used to display or export the report acordingly</returns>
      /// <param name="maxRowsMaximized">the amount of rows the tables can display in an auto maximized mode</param>
      private System.Data.DataSet SelectReportDataSet_(XmlNode containersFilter,
          XmlNode timeFilter, DBManager dbMng, int maxRowsMaximized)
      {
         try
         {
            System.Data.DataSet ds = new DataSet("SecurityIncidentsUsersWatchDS");
            IQueryBuilder builder = dbMng.QueryBuilder;


            // Port and Devices tab Predicate
            IPredicate sideBarPredicate = this.GetSidebarPredicate_(builder);
            // With no port or device selection in the sidebar there is no data set; the caller
            // then treats the report as empty.
            if (sideBarPredicate == null)
            {
               return null;
            }

            // Actions tab Predicate
            IPredicate securityActionPredicate =
                GetSecurityActionPredicate_(builder);

            // Time Filter Predicate
            IPredicate tfPredicate =
                ReportingUtils.GetTimeFramePredicate(builder, ClientEventsProperties.Time.ToString(),
                                         timeFilter as XmlElement);

            #region Move criteria to one predicate ('device log' & securityActionPredicate & 'related alerts')
            IPredicate combinedPredicate =
                PredicateUtils.CombinePredicates(builder, securityActionPredicate, tfPredicate, BinOperators.And);

            IPredicate allLogsPredicate = PredicateUtils.CombinePredicates(builder,
                sideBarPredicate, combinedPredicate, BinOperators.And);

            // The event id upper bound from GetMaxEventIdPredicate keeps the users table and the
            // later log drill-down counting the same set of events.
            allLogsPredicate = builder.BinaryPred(BinOperators.And, allLogsPredicate,
                ReportingUtils.GetMaxEventIdPredicate(DeviceEventsTableName, ClientEventsProperties.Id.ToString(),
                dbMng, tracer_));
            #endregion

            ds.Tables.Add(GetExpectedUsersIncidentsDataTable_(containersFilter, dbMng, allLogsPredicate, maxRowsMaximized));

            ds.DataSetName = "SecurityIncidentsUsersWatchDS";

            return ds;
         }
         catch (SOperationAbortedException)
         {
            throw;
         }
         catch (Exception ex)
         {
            tracer_.Error(ex, "_selectReportDataSet failed");
            throw SOperationAbortedException.FromException(ex, Errors.ErrorInternalError);
         }
      }

      /// <summary>
      /// returns a DataTable that represents all Users Incidents, according to a given where predicate.
      /// per firt column all names in login history table will be selected, with the sum of how many times they 
      /// appear in device logs under subTypeXXXX column.
      /// there a chance of a large amount of distinct names to exist so the report data table is configured by a max Row
      /// variable, and the data table might not return all users, only the heaviest.
      /// the rest will accumelate under array in "other" entry of the table in alphabetical order.
      /// </summary>
      private DataTable GetExpectedUsersIncidentsDataTable_(XmlNode containersFilter, DBManager dbManager, IPredicate wherePred, int maxRowsMaximized)
      {
         IQueryBuilder builder = dbManager.QueryBuilder;

         IPredicate wherePredicate = wherePred;
         // An empty containers filter means no organisational restriction, so the user and
         // computer conditions are added only when it has text.
         if (containersFilter.InnerText != string.Empty)
             wherePredicate = GetWhereUsersAndComputers_(containersFilter, wherePred, builder);


         string viewLogString = LocalizationUtils.GetString(this.resourceManager_, this.cultureInfo_, Strings.SecurityIncidentsCausersReport_ViewLogs);
         IExpression[] selectList = new IExpression[]
         {
            builder.ColumnName(ClientEventsProperties.UserName.ToString(), UsersIncidentsDataTableColumns.Name.ToString()),
            builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")), UsersIncidentsDataTableColumns.TotalCount.ToString()),
            builder.ColumnExpression(builder.FuncCount(
                builder.FuncDistinct(
                    builder.ColumnName(ClientEventsProperties.ComputerName.ToString()))),
                    UsersIncidentsDataTableColumns.ComputersCount.ToString()),
                    builder.ColumnExpression(builder.Value(viewLogString), UsersIncidentsDataTableColumns.ViewLogs.ToString())
         };

         IFromClause[] from = new IFromClause[] { builder.FromClause(DeviceEventsTableName) };
         // Grouping by user name yields one row per user, with the total incidents and the number
         // of distinct computers.
         IList groupByList = new IExpression[] { builder.ColumnName(ClientEventsProperties.UserName.ToString()) };

         ISelect select = builder.Select(selectList, from, wherePredicate, null, groupByList);

         DataTable dataTable = ReportingUtils.SafeRunDbSelect(dbManager, select, tracer_);
         IList topColumnsOrders = new string[] { UsersIncidentsDataTableColumns.TotalCount.ToString() };

         //calculate Users Table max rows according to expanded/minimized state
         int relatedRows = 0;
         // Only BothMinimized and UsersMaximized set a limit; for OUsMaximized relatedRows stays 0
         // and is passed to SummarizePivotTable as is.
         switch (this.tablesState_)
         {
            case TablesStates.BothMinimized:
               relatedRows = this.maxRowsMinimized_;

               // In both states the over-max note compares against the maximized limit, not the
               // minimized one, so a minimized table of 50 rows with limits 40 and 1000 shows no
               // note.
               if (dataTable.Rows.Count > maxRowsMaximized)
               {
                  this.isUsersTableOverMax_ = true;
               }

               break;

            case TablesStates.UsersMaximized:
               relatedRows = maxRowsMaximized;

               if (dataTable.Rows.Count > maxRowsMaximized)
               {
                  this.isUsersTableOverMax_ = true;
               }

               break;
         }

         // Rows beyond relatedRows, ordered by TotalCount, are folded into one localized "Other"
         // row by SummarizePivotTable.
         ReportingUtils.SummarizePivotTable(ref dataTable, topColumnsOrders, UsersIncidentsDataTableColumns.Name.ToString(),
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_Other), relatedRows);

         // Must run after summarizing, so row numbers and logsQueryList_ line up with the rows
         // actually shown, including the "Other" row.
         this.GenerateLogLink_(ref dataTable);

         dataTable.TableName = ExpectedUsersIncidentsDataTableName;


         return dataTable;
      }

      private static IPredicate GetWhereUsersAndComputers_(XmlNode containersFilter, IPredicate wherePred, IQueryBuilder builder)
      {
         IList unifiedContainers = ReportingUtils.GetUnifiedTree(containersFilter.InnerText);

         //make sure log row has a user name
         IPredicate emptAlertNamePred = builder.BinaryPred(BinOperators.NE, builder.ColumnName(ClientEventsProperties.UserName.ToString()), builder.Value(string.Empty));

         IPredicate userNamesPred = PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.UserName.ToString(), Domain.DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, unifiedContainers));

         IPredicate clientNamesPred = PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.ComputerName.ToString(), Domain.DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, unifiedContainers));

         // A row qualifies if its user or its computer belongs to the selected containers, and in
         // either case the user name must not be empty.
         IPredicate combinedUsersAndClients = PredicateUtils.CombinePredicates(builder, PredicateUtils.CombinePredicates(builder, userNamesPred, clientNamesPred, BinOperators.Or), emptAlertNamePred, BinOperators.And);

         IPredicate finalUsersTablePred = PredicateUtils.CombinePredicates(builder, wherePred, combinedUsersAndClients, BinOperators.And);

         return finalUsersTablePred;
      }
      #endregion

      /// <summary>
      /// gets an xml fragment of containers to use as a predicate to filter those events.
      /// It is passed as a whole and not as a predicate so it can be used in left outer joins with other conditions
      /// it is used in the jump events data table and other data tables
      /// </summary>
      /// <param name="containersXmlFragment">CaltavexContainters XML</param>
      /// <param name="timeFrameNode">TimeFrame XML node</param>
      /// <param name="dbMng">The DbManager used to run DB queries</param>
      /// <param name="maxRowsMaximized">the amount of rows the tables can display in an auto maximized mode</param>
      /// <returns>a dictionary of string captions, mapped by ProtectorReport.ReportCaptionKeys enumeration values</returns>
      private IDictionary GenerateCaptionsList_(string containersXmlFragment, XmlNode timeFrameNode,
          DBManager dbMng, int maxRowsMaximized)
      {
         #region get captions data
         string titleFormat = LocalizationUtils.GetString(this.resourceManager_, this.cultureInfo_,
             Strings.SecurityIncidentsUsersWatchReport_TitleFormat);
         // Both the All and Allowed states use the allowed title; only Blocked has its own.
         string securityActionTitle = (this.rbState_ == RadioButtonsStates.BlockedSelected) ?
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_BlockedTitle) :
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_AllAllowedTitle);
         string specificTitle = string.Format(titleFormat, securityActionTitle);

         string mainTitle = ReportingUtils.GetStandardTitleStringByReportName(this.resourceManager_,
             specificTitle, (ReportingUtils.GetTimeFrameType(timeFrameNode) !=
             ProtectorReport.TimeFrameTypes.NoTimeFilter));
         string mainSubtitle = ReportingUtils.GetStandardSubtitleContainersEntry(this.resourceManager_,
             containersXmlFragment, dbMng);
         string timeSubtitle = ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode, this.resourceManager_,
              cultureInfo_);

         string noResults = ReportingUtils.GetStandardNoResultsString(resourceManager_);

         // The default description is stored in the field, so it is loaded once and kept for later
         // runs.
         if (this.description_ == null)
         {
            this.description_ = LocalizationUtils.GetString(this.resourceManager_, this.cultureInfo_,
                Strings.SecurityIncidentsUsersReport_DefaultDescription);
         }
         #endregion

         #region put data in dictionary
         IDictionary ret = new Hashtable();
         ret.Add(ReportCaptionKeys.TitleLabel, mainTitle);
         ret.Add(ReportCaptionKeys.SubtitleLabel, mainSubtitle);
         ret.Add(ReportCaptionKeys.TimeRangeLabel, timeSubtitle);
         ret.Add(ReportCaptionKeys.DescriptionLabel, this.description_);
         ret.Add(ReportCaptionKeys.NoResults, noResults);

         ret.Add(ReportCaptionKeys.UsUsersTableObjectColumn,
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_OrgObject));
         ret.Add(ReportCaptionKeys.UsUsersNumOfEvents,
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfIncidents));
         ret.Add(ReportCaptionKeys.UsUsersNumOfUsers,
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfUsers));
         ret.Add(ReportCaptionKeys.UsUsersNumOfComputers,
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfComputers));
         ret.Add(ReportCaptionKeys.UsUsersComputersTableObjectColumn,
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_UserName));
         ret.Add(ReportCaptionKeys.UsUsersComputersNumOfEvents,
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfIncidents));
         ret.Add(ReportCaptionKeys.UsUsersComputersNumOfUsers,
             LocalizationUtils.GetString(this.resourceManager_,
             Strings.SecurityIncidentsCausersReport_NumOfComputers));
         ret.Add(ReportCaptionKeys.UsUsersTableTitle,
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_UsersTableTitle));

         ret.Add(ReportCaptionKeys.UsUsersCollapseString, ((this.tablesState_ == TablesStates.OUsMaximized) ?
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToCollapse) :
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToExpand)));
         ret.Add(ReportCaptionKeys.UsUsersComputersCollapseString, ((this.tablesState_ == TablesStates.UsersMaximized) ?
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToCollapse) :
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToExpand)));

         // The note text is formatted with the row limit actually used, so HTML and export show
         // their own numbers.
         ret.Add(ReportCaptionKeys.UsMaxRowsReachedNote, (!this.isUsersTableOverMax_) ? string.Empty :
             LocalizationUtils.GetString(this.resourceManager_, Strings.SecurityIncidentsCausersReport_MaxRowsReached, maxRowsMaximized));

         // Without an overflow, and with the minimized table below its row limit (a table that
         // reaches it may have rows folded into "Other"), there is nothing more to expand, so the
         // users expand or collapse caption is cleared.
         if (!this.isUsersTableOverMax_ &&
             !(this.tablesState_ == TablesStates.BothMinimized && this.dsResults_ != null &&
               this.dsResults_.Tables[ExpectedUsersIncidentsDataTableName].Rows.Count >= this.maxRowsMinimized_))
         {
            ret[ReportCaptionKeys.UsUsersComputersCollapseString] = string.Empty;
         }

         ret.Add(ReportCaptionKeys.ViewLogsCaption, LocalizationUtils.GetString(this.resourceManager_, this.cultureInfo_,
             Strings.SecurityIncidentsCausersReport_ViewLogsCaption));

         ret.Add(ReportCaptionKeys.Total, LocalizationUtils.GetString(this.resourceManager_, this.cultureInfo_,
                 Strings.SecurityIncidentsCausersReport_Total));

         #endregion
         return ret;
      }

      #region Port and Device tab predicate
      /// <summary>
      /// Returns the current filter of the Port and Devices tab
      /// </summary>                                        
      /// <returns>An SQL predicate conatining the necessary conditions for the Port and Devices tab</returns>
      private IPredicate GetSidebarPredicate_(IQueryBuilder builder)
      {
         return this.sidebarBuilder_.GetPredicate(BinOperators.Or);
      }
      #endregion

      #region Actions tab Predicate
      /// <summary>
      /// Creates the predicates s.t. child will display logs restricted to all/blocked/allowed actions.
      /// </summary>
      /// <param name="builder">IQueryBuilder</param>
      /// <returns>IPredicate object</returns>
      private IPredicate GetSecurityActionPredicate_(IQueryBuilder builder)
      {
         IPredicate predicate = null;
         // Allowed covers three event ids; All adds Blocked to them, four in total.
         ArrayList allowedCollectionType = new ArrayList(3);
         ArrayList allCollectionType = new ArrayList(4);
         allowedCollectionType.Add(builder.Value(
             Convert.ToInt64(Event.Ids.Allowed)));
         allowedCollectionType.Add(builder.Value(
             Convert.ToInt64(Event.Ids.AllowedOffline)));
         allowedCollectionType.Add(builder.Value(
             Convert.ToInt64(Event.Ids.AllowedLocalLogonUntrustedRsaKey)));


         allCollectionType.AddRange(allowedCollectionType);
         allCollectionType.Add(builder.Value(
             Convert.ToInt64(Event.Ids.Blocked)));

         if (rbState_ == RadioButtonsStates.AllowedSelected)
         {
            predicate = builder.BinaryPred(BinOperators.InSet,
                    builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                    builder.Set(allowedCollectionType));
         }
         else
         {
            if (rbState_ == RadioButtonsStates.BlockedSelected)
            {
               predicate = builder.BinaryPred(BinOperators.EQ,
                   builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                   builder.Value(Convert.ToInt64(Event.Ids.Blocked)));
            }
            else
            {
               predicate = builder.BinaryPred(BinOperators.InSet,
                    builder.ColumnName(ClientEventsProperties.EventId.ToString()),
                    builder.Set(allCollectionType));
            }
         }

         return predicate;
      }
      #endregion

      /// <summary>
      /// Sums the numeric values of two table cells, treating empty or null cells as zero
      /// </summary>
      private int SumCellObjects_(object arg1, object arg2)
      {
         // Empty or null cells count as zero; a non-numeric text throws from int.Parse.
         int sum = 0;
         if (arg1 != null && arg1.ToString() != string.Empty)
         {
            sum += int.Parse(arg1.ToString());
         }
         if (arg2 != null && arg2.ToString() != string.Empty)
         {
            sum += int.Parse(arg2.ToString());
         }
         return sum;
      }

      #region Related Links Frame (control level)
      private void PlantRelatedLink_(string reportPath)
      {
         string linkPattern = ProtectorReport.DrillDownDataSeperator +
             ProtectorReport.DrillDownDataSeperator + "{0}" +
             ProtectorReport.DrillDownDataSeperator + "{1}";

         StringBuilder linksToAdd = new StringBuilder(SpecificFrame.RelatedListHiddenInput);
         linksToAdd.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder, "RelatedLink1");
         linksToAdd.Replace(SpecificFrame.LinkReferencePlaceHolder, String.Format(linkPattern,
             GeneratorsID.SecurityIncidentsTypes, ((int)GeneratorsIDCommonControls.SecurityIncidentsTypes)));

         StringBuilder html =
             new StringBuilder(System.IO.File.ReadAllText(reportPath));
         // The hidden input is inserted before every "</table>" in the report file, not only the
         // first.
         html.Replace("</table>", linksToAdd + "</table>");
         File.WriteAllText(reportPath, html.ToString(), Encoding.UTF8);
      }
      #endregion

      #region HTML Functions
      /// <summary>
      /// A function to generate a linking data field in the report head in the HTML file. The links are names and query
      /// string that are used to generate tables by the client after a request for an overlay dialog box
      /// example: <meta name="DrillDownReportLink1" content="MetaDataSSendEV~<CaltavexServiceTaskLogsQuery><filters name="causes"><string_filter><column>dataname_1</column><expectedValue>1~2~4~</expectedValue><operator>in</operator><conjunction>and</conjunction></string_filter><queryTimeFilter name="processingTime"><column>dataname_4</column><from></from><to>2007-09-03 08:51:47.000</to></queryTimeFilter><string_filter><column>dataname_10</column><expectedValue>2</expectedValue><operator>eq</operator><conjunction>and</conjunction></string_filter></filters></CaltavexServiceTaskLogsQuery>####CaptionAdd~######NoResults~>No Information To Display" />
      /// </summary>
      private void CreateMetaDataQueryLinkList_(string filter, string reportPath)
      {
         //sidebar predicator
         IConfiguration eventsConfigEntities = new ReadWriteMemoryConfiguration();
         IDictionary querlinelist = new Hashtable();

         XmlDocument doc = XmlUtils.LoadXml(filter, true);
         XmlElement specificFilters = (XmlElement)XmlUtils.GetNode(doc.DocumentElement, "specific", true);

         Query serQuery =
             Query.Create(DataSource.Types.MetaDataDeviceEV, (long)DeviceEvents.Columns.Comp);


         #region LINK #1 - DEVICE LOGS WITH ORG TREE (FROM OUS AND USERS TABS)

         long[] eventIdFilterValues;

         #region predicates

         // The configuration is locked for modification until every filter has been written and
         // released before it is serialised.
         eventsConfigEntities.AcquireModificationLock();

         // Set the decendents of the specific filter control
         foreach (XmlNode item in specificFilters.ChildNodes)
         {
            // A sidebar control name is expected as prefix, subsection id and enum value joined by
            // the separator; the value after the last separator becomes the filter value and the
            // part before it names the subsection.
            int endOfIdTagIndex = item.Name.LastIndexOf(ProtectorReport.SidebarControlsIdSeparator);
            if (endOfIdTagIndex > 1)
            {
               // Unlike the action filter, this comparison is case sensitive and matches only the
               // exact "True" text.
               if (item.InnerText == Boolean.TrueString)
               {
                  string filterValue = item.Name.Substring(endOfIdTagIndex + ProtectorReport.SidebarControlsIdSeparator.Length);
                  string tempString = item.Name.Remove(endOfIdTagIndex);
                  string lastFilterPredName = tempString.Substring(tempString.LastIndexOf(ProtectorReport.SidebarControlsIdSeparator) + ProtectorReport.SidebarControlsIdSeparator.Length);
                  // Each checked item adds its value to the same query's filter (existing values are
                  // kept), so the keys rewritten here hold every checked item so far.
                  switch (lastFilterPredName)
                  {
                     case SubSectionId.PortsPred:
                        eventsConfigEntities["EventScope"] =
                            ReportingUtils.InitilizeEnumerationFilter(
                            serQuery, "EventScope", new[] { Convert.ToInt64(Event.Scopes.Port) }, false);
                        // filterValue must be a number; a non-numeric name throws here and aborts
                        // the page.
                        eventsConfigEntities["Port"] = ReportingUtils.InitilizeEnumerationFilter(serQuery, "Port", new[] { Convert.ToInt64(filterValue) }, false);
                        break;
                     case SubSectionId.DevicesPred:
                        eventsConfigEntities["EventScope"] =
                            ReportingUtils.InitilizeEnumerationFilter(serQuery, "EventScope", new[] { Convert.ToInt64(Event.Scopes.Device) }, false);
                        eventsConfigEntities["BuiltinGroup"] =
                            ReportingUtils.InitilizeEnumerationFilter(serQuery, "BuiltinGroup", new[] { Convert.ToInt64(filterValue) }, false);
                        break;
                     case SubSectionId.StorageDevicesPred:
                        eventsConfigEntities["EventScope"] =
                            ReportingUtils.InitilizeEnumerationFilter(serQuery, "EventScope", new[] { Convert.ToInt64(Event.Scopes.Storage) }, false);
                        eventsConfigEntities["BuiltinGroup"] =
                            ReportingUtils.InitilizeEnumerationFilter(serQuery, "BuiltinGroup", new[] { Convert.ToInt64(filterValue) }, false);
                        break;
                     case SubSectionId.WirelessConnectionsPred:
                        eventsConfigEntities["EventScope"] =
                            ReportingUtils.InitilizeEnumerationFilter(serQuery, "EventScope", new[] { Convert.ToInt64(Event.Scopes.WiFi) }, false);
                        eventsConfigEntities["BuiltinGroup"] =
                            ReportingUtils.InitilizeEnumerationFilter(serQuery, "BuiltinGroup", new[] { Convert.ToInt64(filterValue) }, false);
                        break;
                  }
               }
            }
         }


         // The event id sets mirror GetSecurityActionPredicate_, so the drill-down logs show the
         // same actions the table counted. Change both together.
         switch (rbState_)
         {
            case RadioButtonsStates.AllowedSelected:
               eventIdFilterValues = new long[] { Convert.ToInt64(Event.Ids.Allowed),
               Convert.ToInt64(Event.Ids.AllowedOffline),
               Convert.ToInt64(Event.Ids.AllowedLocalLogonUntrustedRsaKey)};
               break;
            case RadioButtonsStates.BlockedSelected:
               eventIdFilterValues = new long[] { Convert.ToInt64(Event.Ids.Blocked)};
               break;
            default:
               eventIdFilterValues = new long[] { Convert.ToInt64(Event.Ids.Allowed), Convert.ToInt64(Event.Ids.AllowedOffline), Convert.ToInt64(Event.Ids.AllowedLocalLogonUntrustedRsaKey), Convert.ToInt64(Event.Ids.Blocked) } ;
               break;
         }

         eventsConfigEntities["EventId"] =
            ReportingUtils.InitilizeEnumerationFilter(serQuery, "EventId", eventIdFilterValues, true);

         #endregion

         eventsConfigEntities.ReleaseModificationLock();

         querlinelist.Add(1.ToString(), XmlUtils.ToString(
             ConfigurationUtils.ToXml(eventsConfigEntities).DocumentElement, true));
         #endregion


         ReportingUtils.PlantInReportHtmlHead(reportPath, doc.InnerXml, querlinelist);
      }
      #endregion

      /// <summary>
      /// this method adds data to currTable (dataTable of this class - dsResults_.Tables[0]):
      /// - sets RowNum per each row in table from 1 to table length
      /// - saves events count per UserNaem in logsQueryList_ array
      /// </summary>
      private void GenerateLogLink_(ref System.Data.DataTable currTable)
      {
         currTable.Columns.Add(UsersIncidentsDataTableColumns.RowNum.ToString(), Type.GetType("System.String"));
         // One entry per displayed row; a Logs link for row n reads entry n-1.
         this.logsQueryList_ = new string[currTable.Rows.Count];

         for (int i = 0; i < currTable.Rows.Count; i++)
         {
            currTable.Rows[i][UsersIncidentsDataTableColumns.RowNum.ToString()] = (i + 1).ToString();
            logsQueryList_[i] = currTable.Rows[i][UsersIncidentsDataTableColumns.Name.ToString()].ToString();
         }
      }

      private string HtmlLayoutItemCreated_(string contentFromReport, long identifier, ref string hiddenControlID, ref string mainControlLink)
      {
         if (contentFromReport == null || contentFromReport.Length == 0)
         {
            return string.Empty;
         }

         string assignPatern = "<{0}" + ProtectorReport.DrillDownNodesSeperator + "{1}>{2}</{0}" + ProtectorReport.DrillDownNodesSeperator + "{1}>";
         string settingsLinkSetValuesPattern = ProtectorReport.RefreshLinkDataSeperator + "{0}";
         string logsQueryLink = ProtectorReport.ClientLogsLinkDataSeperator + "{0}" + ProtectorReport.ClientLogsLinkDataSeperator + ProtectorReport.QueryBodyMetadataControlId + "1";
         string returnValue = string.Empty;

         // Users links carry the user name in the hidden control; Logs links replace it with the
         // row based id below.
         hiddenControlID = "SIN$" + contentFromReport;

         switch ((TablesLinksIdentifiers)identifier)
         {
            case TablesLinksIdentifiers.Users:
               mainControlLink = ProtectorReport.RefreshLinkDataSeperator + hiddenControlID;
               // Tables shorter than the minimized row limit get no expand or collapse link,
               // because expanding would show nothing more.
               if (this.dsResults_.Tables[ExpectedUsersIncidentsDataTableName].Rows.Count < this.maxRowsMinimized_)
               {
                  break;
               }

               // The link carries the state the table switches to: a maximized users table
               // collapses to BothMinimized (0), any other state expands to UsersMaximized (2).
               // These numbers must match the TablesStates order.
               string tableState = (this.tablesState_ == TablesStates.UsersMaximized) ? 0.ToString() : 2.ToString();
               string assignPart = string.Format(assignPatern, "settings", TablesStatesXmlTag, tableState);
               returnValue = string.Format(settingsLinkSetValuesPattern, assignPart);
               break;
            case TablesLinksIdentifiers.Logs:
               // A link value of "0" has no matching row, and subtracting one from it would index
               // logsQueryList_ at -1.
               if (contentFromReport == "0")
               {
                  break;
               }
               // The row number in the table is 1 based while logsQueryList_ is 0 based; row "3"
               // maps to index 2, the name written by GenerateLogLink_ for the third row.
               int relatedQueryNumber = Convert.ToInt32(contentFromReport) - 1; //DB comes in 1 based, client works at base 0
               hiddenControlID = ProtectorReport.ReportLinkByNameId + relatedQueryNumber.ToString();
               mainControlLink = string.Format(logsQueryLink, hiddenControlID);
               returnValue = this.logsQueryList_[relatedQueryNumber];
               break;
         }


         return returnValue;
      }

      public override void Dispose()
      {
         // Dispose the Excel and HTML data sets so that the client will be able to delete the report on the server
         if (this.dsResults_ != null)
         {
            Int32 tableNumber = this.dsResults_.Tables.Count;

            // Tables are disposed from the last index down before the data set itself, so the
            // report files on the server can be deleted.
            while (tableNumber > 0)
            {
               this.dsResults_.Tables[--tableNumber].Dispose();
            }

            this.dsResults_.Dispose();
         }

         base.Dispose();
      }
   }
}
