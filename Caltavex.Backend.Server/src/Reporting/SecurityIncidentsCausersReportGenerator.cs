/*
 * Builds a security-incidents report that groups events by organisational container and by user,
 * with a per-container chart split by event scope and subtype. InitGenerator reads the bar and row
 * limits from the generator config. GenerateReportDocument parses the filter XML and sets the
 * table state, the radio-button state and the sidebar builder. It then runs SelectReportDataSet_
 * to fill three DataTables and hands them, with localized captions, to reportLayout_.
 * GenerateHtmlReport calls GenerateReportDocument, writes the main, chart and controls frames, and
 * uses HtmlLayoutItemCreated_ during layout rendering to attach drill-down and refresh links.
 * sidebarBuilder_, dsResults_, subTreesDict_, tablesState_ and rbState_ are set by
 * GenerateReportDocument and read by every later step, so that call has to come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;

using Caltavex.Common.Events;
using Caltavex.Common.Reporting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Backend.Server.Domain;

namespace Caltavex.Backend.Server.Reporting
{
	/// <summary>
	/// Holds per-report state between the document step and the HTML step, so an instance is reused
	/// across both calls for one report.
	/// </summary>
	public class SecurityIncidentsCausersReportGenerator : AbstractReportGenerator
	{
		/// <summary>
		/// Generator identifier written into the related-report link built by PlantRelatedLink_ and
		/// into the chart drill-down links built by HtmlLayoutItemCreated_. In both links it is
		/// followed by the integer value of the matching common-controls constant below.
		/// </summary>
		private abstract class GeneratorsID
		{
			public const string SecurityIncidentsTypes = "SecurityIncidentTypes";
		}

		/// <summary>
		/// Cast to int and placed right after the generator identifier in the same links, so these
		/// two constants are always emitted as a pair.
		/// </summary>
		private abstract class GeneratorsIDCommonControls
		{
			public const ReportCommonControls SecurityIncidentsTypes = ReportCommonControls.SecurityIncidentsTypes;
		}

		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString. Each value must exist in
		/// resourceManager_, because the constant's value, not its name, is the lookup key.
		/// </summary>
		private abstract class Strings		
		{
			public const string SecurityIncidentsCausersReport_TitleFormat = "SecurityIncidentsCausersReport_TitleFormat";
			public const string SecurityIncidentsCausersReport_DefaultDescription = "SecurityIncidentsCausersReport_DefaultDescription";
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

		/// <summary>
		/// Element ids of the three action radio buttons. GenerateReportDocument looks up the
		/// selected button by these same strings as child elements of the filter's specific node.
		/// The HTML ids and the filter element names therefore have to stay identical.
		/// </summary>
		private abstract class SpecificControlsIds
		{
			public const string RadioButtonsActionsGroupName = "actions";
			public static readonly string RadioButtonAllActionsId = ProtectorReport.SpecificControlPrefix + "RbAllActions";
			public static readonly string RadioButtonBlockedActionsId = ProtectorReport.SpecificControlPrefix + "RbBlockedActions";
			public static readonly string RadioButtonAllowedActionsId = ProtectorReport.SpecificControlPrefix + "RbAllowedActions";
		}

		/// <summary>
		/// ToString of each member is used as the XML attribute name on the generator config in
		/// InitGenerator, so renaming a member changes which attribute is read.
		/// </summary>
		private enum ConfigItems
		{
			maxBars,
			maxSubtypes,
			maxRowsMinimized,
			maxRowsMaximized,
			maxRowsExport,
		}

		private abstract class SpecificFrame
		{
			/// <summary>
			/// Template for the controls frame. GenerateHtmlReport substitutes every token with the
			/// placeholder constants below. The three radio text tokens have no closing '#', and
			/// their constants match that spelling exactly. The Replace calls only hit while
			/// template and constant stay in step.
			/// </summary>
			public static readonly string SpecificFrameBody =
				  "<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>"
				+ "<font face='Verdana' size='2px'>"
				+ "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>"
				+ " <tr bgcolor = GrayText>"
				+ "  <td nowrap align='left' height='20px'>"
				+ "   <p><font COLOR='White'><b>#TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>"
				+ "  </td>"
				+ " </tr>"
				+ " <tr bgcolor = White>"
				+ "  <td align='left' style='padding-left:2px'><font size='1px'>#DESCRIPTION#"
				+ "  </font></td>"
				+ " </tr>"
				+ " <tr bgcolor = #E0E1E3>"
				+ "  <td nowrap align='left' style='padding-left:2px' height='20px'>#ACTIONS_TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</td>"
				+ " </tr>"
				+ " <tr>"
				+ "  <td nowrap align ='left'>"
				+ "   <input type = 'radio' name='#RB_GROUP#' id = '#RB_ALL_ID#' #RB_ALL_CHECKED# >#RB_ALL_TEXT"
				+ "  </td>"
				+ " </tr>"
				+ " <tr>"
				+ "  <td nowrap align ='left'>"
				+ "   <input type = 'radio' name='#RB_GROUP#' id = '#RB_BLOCKED_ID#' #RB_BLOCKED_CHECKED# >#RB_BLOCKED_TEXT"
				+ "  </td>"
				+ " </tr>"
				+ " <tr>"
				+ "  <td nowrap align ='left'>"
				+ "   <input type = 'radio' name='#RB_GROUP#' id = '#RB_ALLOWED_ID#' #RB_ALLOWED_CHECKED# >#RB_ALLOWED_TEXT"
				+ "  </td>"
				+ " </tr>"
				+ " <tr>"
				+ "  <td height='2px' style='font-size:1px'>&nbsp;</td>"
				+ " </tr>"
				+ "</table>"
				+ "#SIDE_BAR_SEGMENT#"
				+ "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>"
				+ " <tr bgcolor = GrayText>"
				+ "  <td nowrap align='left' height='20px'>"
				+ "   <font COLOR='White'><b>#RELATED_TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font>"
				+ "  </td>"
				+ " </tr>"
				+ " <tr bgcolor = White>"
				+ "  <td align='left' >"
				+ "   <a href='#HIDDEN_INPUT_NAME#'>#LINK_TITLE#</a>"
				+ "  </td>"
				+ " </tr>"
				+ "</table>"
				+ "</font></body>";

			/// <summary>
			/// Hidden input that PlantRelatedLink_ adds to the chart frame. Its id becomes
			/// "RelatedLink1", the same name the controls frame puts after DrillDownDataSeperator
			/// in its related-report href.
			/// </summary>
			public static readonly string RelatedListHiddenInput = "   <input type='hidden' id='#HIDDEN_INPUT_NAME#' value = '#LINK_REFERENCE#'/>";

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

		/// <summary>
		/// These section and subsection ids must equal the id attributes in sidebarXmlFragment_.
		/// GenerateCaptionsList_ fetches each sidebar predicate by these pairs.
		/// </summary>
		private abstract class SectionId
		{
			public const string Ports = "Ports";
			public const string Devices = "Devices";
			public const string StorageDevices = "StorageDevices";
			public const string WirelessConnections = "WirelessConnections";
		}

		private abstract class SubSectionId
		{
			public const string PortsPred = "PortsPred";
			public const string DevicesPred = "DevicesPred";
			public const string StorageDevicesPred = "StorageDevicesPred";
			public const string WirelessConnectionsPred = "WirelessConnectionsPred";
		}

		/// <summary>
		/// Selected security action. GetSecurityActionPredicate_ turns it into an EventId filter,
		/// GenerateCaptionsList_ picks the report title from it, and GenerateHtmlReport marks the
		/// matching radio button as checked.
		/// </summary>
		private enum RadioButtonsStates
		{
			AllSelected,
			BlockedSelected,
			AllowedSelected,
		}

		/// <summary>
		/// Which result table is expanded. A refresh link writes the member's integer value into
		/// the settings tablesstates element, and GenerateReportDocument casts it back. Member
		/// order is part of that exchange: BothMinimized 0, OUsMaximized 1, UsersMaximized 2.
		/// </summary>
		private enum TablesStates
		{
			BothMinimized,
			OUsMaximized,
			UsersMaximized
		}

		/// <summary>
		/// ToString of each member is the SQL alias, and so the DataTable column name, of the
		/// per-container incidents table.
		/// </summary>
		private enum OUsIncidentsDataTableColumns
		{
			DN,
			Name,
			TotalCount,
			ComputersCount,
			UsersCount
		}

		/// <summary>
		/// Aliases of the per-user table. ViewLogs holds the same localized text on every row,
		/// because it is projected as a constant.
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
		/// Chart table columns: Name plus up to five TypeNCount series. When the chart falls back
		/// to one column per scope, GenerateReportDocument adds Type4Count into Type1Count and then
		/// removes Type4Count.
		/// </summary>
		private enum OUsChartDataTableColumns
		{
			Name,
			Type1Count,
			Type2Count,
			Type3Count,
			Type4Count,
			Type5Count
		}

		private const string SidebarID = "incidentssb";

		/// <summary>
		/// Sidebar definition with four checkbox sections. Each section has one subsection that
		/// filters device events on an enum-valued column together with the event scope.
		/// String.Format fills every default="{0}" with the same Boolean text, "True" or "False",
		/// so any other brace added to this text would break that call.
		/// </summary>
		private const string sidebarXmlFragment_ =
				"<sideBarBuilder id=\"incidentssb\">"+
				"<!--Avoid spaces in hide-->" +
				"  <section id=\"Ports\" titleKey=\"PortsTitle\" type=\"Collapsable, Checkbox\">" +
				"      <subsection id=\"PortsPred\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\""+
				"          control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawPorts\" enumAssembly=\"Common\" hide=\""+
				"None,EXTERNAL_HARD_DRIVES,FLOPPY_PORT,DVD_CDROM_DRIVES_PORT,TAPE_DRIVES_PORT,SMART_DISKS_PORT,DISK_ON_KEYS,INTERNAL_STORAGE,HARD_DISK_ENCRYPTION,APPLICATION_CONTROL_FILE_TYPE_WHITELIST,APPLICATION_CONTROL_PROCESS_WHITELIST,REDIRECTED_STORAGE,CloudStorageExecutables,CloudStorageRepositories"+
				"\""+
				" column=\"Port\" logScope=\"Port\" default=\"{0}\""+
				"          scopeColumn =\"EventScope\" scopeEnumType = \"Caltavex.Common.Events.Event+Scopes\" scopeEnumAssembly =\"Common\" localizationPrefix=\"Port\"" +
				" />" +
				"  </section>" +
				"  <section id=\"Devices\" titleKey=\"DevicesTitle\" type=\"Collapsable, Checkbox\">" +
				"      <subsection id=\"DevicesPred\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\""+
				"          control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinDeviceGroups\" enumAssembly=\"Common\" hide=\"" +
				"None,WiFiPeerToPeer,WiFiAccessPoints,RemovableStorage,RedirectedStorage,InternalStorage,ExternalStorage,CdDvdDrives,CdDvdWriters,Floppy,TapeDrives,FileReadOperation,FileWriteOperation,CloudStorageRepositories,CloudStorageExecutables,WhitelistedExecutables" +
				 "\" " +
				 "column=\"BuiltinGroup\" logScope=\"Device\" default=\"{0}\""+
				"          scopeColumn =\"EventScope\" scopeEnumType = \"Caltavex.Common.Events.Event+Scopes\" scopeEnumAssembly =\"Common\" localizationPrefix=\"RawBuiltinDeviceGroups\"" +
				" />" +
				"  </section>"+
				"  <section id=\"StorageDevices\" titleKey=\"StorageDevicesTitle\" type=\"Collapsable, Checkbox\">" +
				"      <subsection id=\"StorageDevicesPred\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\""+
				"          control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinDeviceGroups\" enumAssembly=\"Common\" include=\"" +
				"RemovableStorage,RedirectedStorage,InternalStorage,ExternalStorage,CdDvdDrives,CdDvdWriters,Floppy,TapeDrives" +
				"\" column=\"BuiltinGroup\" logScope=\"Storage\" default=\"{0}\""+
				"          scopeColumn =\"EventScope\" scopeEnumType = \"Caltavex.Common.Events.Event+Scopes\" scopeEnumAssembly =\"Common\" localizationPrefix=\"RawBuiltinDeviceGroups\"" +
				" />" +
				"  </section>"+
				"  <section id=\"WirelessConnections\" titleKey=\"WirelessConnectionsTitle\" type=\"Collapsable, Checkbox\">" +
				"      <subsection id=\"WirelessConnectionsPred\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\""+
				"          control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinDeviceGroups\" enumAssembly=\"Common\" include=\"" +
				"WiFiPeerToPeer,WiFiAccessPoints" +
				"\" column=\"BuiltinGroup\" logScope=\"WiFi\" default=\"{0}\""+
				"          scopeColumn =\"EventScope\" scopeEnumType = \"Caltavex.Common.Events.Event+Scopes\" scopeEnumAssembly =\"Common\" localizationPrefix=\"RawBuiltinDeviceGroups\"" +
				" />" +
				"  </section>"+
				"</sideBarBuilder>";

		/// <summary>
		/// View read by every select in this class and named again when building the max-event-id
		/// predicate.
		/// </summary>
		private const string DeviceEventsTableName = "deviceeventsview";

		/// <summary>
		/// Names given to the result tables and data set. Each table's TableName is set to one of
		/// these, so dsResults_ can be indexed by these strings in GenerateReportDocument and
		/// HtmlLayoutItemCreated_.
		/// </summary>
		private const string ExpectedOUsIncidentsDataTableName = "OUsIncidents";
		private const string ExpectedOUsChartDataTableName = "OUsChart";
		private const string ExpectedUsersIncidentsDataTableName = "UsersIncidents";
		private const string ExpectedDataSetName = "SecurityIncidentsCausersReportDS";

		/// <summary>
		/// Fallbacks for config attributes that are missing in InitGenerator. DefaultMaxRows serves
		/// both the maximized limit and the export limit.
		/// </summary>
		private const int DefaultMaxSubtypes = 5;
		private const int DefaultMaxBars = 10;

		/// <summary>
		/// Yields Type1Count, Type2Count and so on. The padding loop and GenerateCaptionsList_
		/// rebuild column names with it, so it must produce the same spelling as
		/// OUsChartDataTableColumns.
		/// </summary>
		private const string TypeCountColumnNameFormat = "Type{0}Count";

		/// <summary>
		/// Joins scope and subtype into strings such as "3~12". GenerateCaptionsList_ splits on
		/// this character to recover both numbers.
		/// </summary>
		private const char SubTypeSeparator = '~';

		private const int DefaultMaxRowsMinimized = 40;
		private const int DefaultMaxRows = 1000;

		/// <summary>
		/// Element under settings that carries the TablesStates integer. GenerateReportDocument
		/// reads it, and refresh links in HtmlLayoutItemCreated_ write it.
		/// </summary>
		private const string TablesStatesXmlTag = "tablesstates";

		/// <summary>
		/// Created anew on each GenerateReportDocument call and null before it. It supplies both
		/// the sidebar predicates and the sidebar HTML.
		/// </summary>
		private PredicateSideBarBuilder sidebarBuilder_;
		private TablesStates tablesState_;

		private DataSet dsResults_;

		/// <summary>
		/// Maps each subtree's first entry, as a string, to the whole subtree list.
		/// HtmlLayoutItemCreated_ looks chart items up here to build their drill-down links.
		/// </summary>
		private Dictionary<string, IList> subTreesDict_;

		/// <summary>
		/// BlockedSelected is only the initial value. GenerateReportDocument overwrites it on every
		/// call from the filter.
		/// </summary>
		private RadioButtonsStates rbState_ = RadioButtonsStates.BlockedSelected;
		/// <summary>
		/// Limits read in InitGenerator. maxBars_ caps chart rows, maxSubtypes_ caps the
		/// per-subtype series, and the three row limits cap table rows in minimized, maximized-view
		/// and export use.
		/// </summary>
		private int maxBars_;
		private int maxSubtypes_;
		private int maxRowsMinimized_;
		private int maxRowsMaximized_;
		private int maxRowsExport_;

		/// <summary>
		/// Set when the expanded table has more raw rows than the maximized limit. Both flags are
		/// reset at the start of each GenerateReportDocument call and drive the max-rows-reached
		/// captions.
		/// </summary>
		private bool isOUsTableOverMax_;
		private bool isUsersTableOverMax_;

		/// <summary>
		/// Constructor
		/// </summary>
		public SecurityIncidentsCausersReportGenerator()
		{
		}

		/// <summary>
		/// Each limit is read as an attribute of config_ after the base initialisation, falling
		/// back to the matching Default constant. Values are parsed with the current culture's
		/// number format, so a non-numeric attribute makes Convert.ToInt32 throw here.
		/// </summary>
		public override void InitGenerator(Utils.Trace.Tracer tracer, IReportLayout layout, string description, XmlElement config)
		{
			base.InitGenerator(tracer, layout, description, config);

			maxBars_ = Convert.ToInt32(
				XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxBars.ToString(), DefaultMaxBars.ToString(), false), 
				System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
			maxSubtypes_ = Convert.ToInt32(
				XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxSubtypes.ToString(), DefaultMaxSubtypes.ToString(), false), 
				System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
			maxRowsMinimized_ = Convert.ToInt32(
				XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxRowsMinimized.ToString(), DefaultMaxRowsMinimized.ToString(), false), 
				System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
			maxRowsMaximized_ = Convert.ToInt32(
				XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxRowsMaximized.ToString(), DefaultMaxRows.ToString(), false), 
				System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
			maxRowsExport_ = Convert.ToInt32(
				XmlUtils.GetAttributeValue(this.config_, ConfigItems.maxRowsExport.ToString(), DefaultMaxRows.ToString(), false), 
				System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
		}

		/// <summary>
		/// Generates the html file used for report view.
		/// </summary>
		/// <param name="filter">Filter xml for this report type.</param>
		public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
		{
			try
			{
				StringBuilder htmlBody = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);
				// The main frame splits its width, in percent, between the controls frame and the
				// report frame. With controlsFrameWidth_ at 25, the report frame gets 75.
				int reportFrameSize = 100 - controlsFrameWidth_;
				htmlBody.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
				htmlBody.Replace("#REPORT_SIZE#", reportFrameSize.ToString());
				htmlBody.Replace("#BORDER_SIZE#", "5");

				File.WriteAllText(filePath, htmlBody.ToString(), Encoding.UTF8);

				// The chart frame and the controls frame are written next to the main file, in the
				// same directory as filePath.
				string chartHtmlFilePath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

				// This call must run before the layout renders and before sidebarBuilder_.ToHtml
				// below, because it fills dsResults_, subTreesDict_ and sidebarBuilder_. Passing
				// true for limitedFormat selects maxRowsMaximized_ rather than maxRowsExport_.
				GenerateReportDocument(filter, true, dbMng);
				// The handler is attached only around GenerateHtml, so links are added during this
				// render alone. Removing a new delegate built from the same method and instance
				// detaches the one added above.
				reportLayout_.HtmlLayoutItemCreated += new LayoutHtmlEventHandler(HtmlLayoutItemCreated_);
				reportLayout_.GenerateHtml(chartHtmlFilePath);
				reportLayout_.HtmlLayoutItemCreated -= new LayoutHtmlEventHandler(HtmlLayoutItemCreated_);

				// Each post-processing step below reads and rewrites the chart file in turn: the
				// head insertion first, then centering, then the related-report hidden input.
				ReportingUtils.PlantInReportHtmlHead(chartHtmlFilePath, filter, null);
				ReportingUtils.AlignHtmlToCenter(chartHtmlFilePath);

				PlantRelatedLink_(chartHtmlFilePath);

				string specificFilePath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

				// The checked attribute is set only on the radio button that matches rbState_, so
				// the page reopens with the action used for this report.
				StringBuilder specificFrameHtml = new StringBuilder(SpecificFrame.SpecificFrameBody);
				specificFrameHtml.Replace(SpecificFrame.TitlePlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_SpecificFrameTitle"));
				specificFrameHtml.Replace(SpecificFrame.DescriptionPlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_SpecificFrameDescription"));
				specificFrameHtml.Replace(SpecificFrame.RBTitlePlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_ProtectorSecurityAction"));
				specificFrameHtml.Replace(SpecificFrame.ActionsRadioGroupNamePlaceHolder, SpecificControlsIds.RadioButtonsActionsGroupName);
				specificFrameHtml.Replace(SpecificFrame.RbAllIdPlaceHolder, SpecificControlsIds.RadioButtonAllActionsId);
				specificFrameHtml.Replace(SpecificFrame.RbBlockedIdPlaceHolder, SpecificControlsIds.RadioButtonBlockedActionsId);
				specificFrameHtml.Replace(SpecificFrame.RbAllowedIdPlaceHolder, SpecificControlsIds.RadioButtonAllowedActionsId);
				specificFrameHtml.Replace(SpecificFrame.RbAllCheckedPlaceHolder, rbState_ == RadioButtonsStates.AllSelected ? "checked" : String.Empty);
				specificFrameHtml.Replace(SpecificFrame.RbBlockedCheckedPlaceHolder, rbState_ == RadioButtonsStates.BlockedSelected ? "checked" : String.Empty);
				specificFrameHtml.Replace(SpecificFrame.RbAllowedCheckedPlaceHolder, rbState_ == RadioButtonsStates.AllowedSelected ? "checked" : String.Empty);
				specificFrameHtml.Replace(SpecificFrame.RbAllTextPlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_RbAllText"));
				specificFrameHtml.Replace(SpecificFrame.RbBlockedTextPlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_RbBlockedText"));
				specificFrameHtml.Replace(SpecificFrame.RbAllowedTextPlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_RbAllowedText"));
				// Sidebar HTML built from the builder created in GenerateReportDocument, so it
				// reflects the selections of this filter.
				specificFrameHtml.Replace(SpecificFrame.SidebarPlaceHolder, sidebarBuilder_.ToHtml());
				specificFrameHtml.Replace(SpecificFrame.RelatedTitlePlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_RelatedReportsTitle"));
				// The href is DrillDownDataSeperator followed by "RelatedLink1", naming the hidden
				// input that PlantRelatedLink_ placed in the chart frame.
				specificFrameHtml.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder, ProtectorReport.DrillDownDataSeperator + "RelatedLink1");
				specificFrameHtml.Replace(SpecificFrame.LinkTitlePlaceHolder, LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_RelatedReportName"));		

				StringBuilder specificHtmlBody = new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);
				specificHtmlBody.Replace("#BODY#", specificFrameHtml.ToString());

				File.WriteAllText(specificFilePath, specificHtmlBody.ToString(), Encoding.UTF8);
			}
			catch (Exception e)
			{
				// Every exception from the steps above is logged and rethrown wrapped in
				// SOperationAbortedException. That includes one that is already of that type,
				// since there is no separate catch for it here.
				tracer_.Error(e, "GenerateHtmlReport failed");
				throw SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.CallStackLimitReached);
			}
		}

		public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
		{
			try
			{
				// The common and specific elements are fetched as required, while settings may be
				// absent.
				XmlDocument xNode = XmlUtils.LoadXml(filter, true);
				XmlElement reportItem = xNode.DocumentElement;

				XmlElement commonNode = (XmlElement) XmlUtils.GetNode(reportItem, "common", true);
				XmlElement specificNode = (XmlElement) XmlUtils.GetNode(reportItem, "specific", true);
				XmlElement settingsNode = (XmlElement) XmlUtils.GetNode(reportItem, "settings", false);

				// Reset per call so that a previous report's table state and over-limit flags do
				// not carry into this one.
				tablesState_ = TablesStates.BothMinimized;
				isOUsTableOverMax_ = false;
				isUsersTableOverMax_ = false;

				// For example, <settings><tablesstates>2</tablesstates></settings> selects
				// UsersMaximized. Text that Convert.ToInt32 rejects only logs a warning and keeps
				// BothMinimized.
				if (settingsNode != null && settingsNode.HasChildNodes)
				{
					XmlElement tablesStatesNode = (XmlElement) XmlUtils.GetNode(settingsNode, TablesStatesXmlTag, false);

					if (tablesStatesNode != null)
					{
						try
						{
							tablesState_ = (TablesStates) Convert.ToInt32(tablesStatesNode.InnerText, 
								System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
						}
						catch (Exception e)
						{
							tracer_.Warning(e, "received bad value for TablesStates - tables will be displayed by default settings");
						}
					}
				}

				// An empty specific element turns every sidebar default into "True". Once it has
				// children, the defaults become "False", and the builder takes the actual
				// selections from specificNode.
				bool sidebarCheck = !specificNode.HasChildNodes;
				string sidebarFragment = String.Format(System.Globalization.CultureInfo.InvariantCulture,
					sidebarXmlFragment_, sidebarCheck.ToString());

				XmlDocument sidebarXmlDoc = XmlUtils.LoadXml(sidebarFragment, true);
				sidebarBuilder_ = new PredicateSideBarBuilder(sidebarXmlDoc, dbMng.QueryBuilder, specificNode, tracer_, resourceManager_);

				XmlNode containers = commonNode.SelectSingleNode("containers");
				XmlNode timeFrame = commonNode.SelectSingleNode("timeFrame");
				XmlNode modelNode;

				// The all-actions button is checked first, then the allowed one. Anything else,
				// including a missing element, falls back to Blocked. The comparison lowercases
				// with the invariant culture, so "True" and "TRUE" both count.
				modelNode = specificNode.SelectSingleNode(SpecificControlsIds.RadioButtonAllActionsId);
				if (modelNode != null && modelNode.InnerText.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "true")
				{
					this.rbState_ = RadioButtonsStates.AllSelected;
				}
				else
				{
					modelNode = specificNode.SelectSingleNode(SpecificControlsIds.RadioButtonAllowedActionsId);
					if (modelNode != null && modelNode.InnerText.ToLower(System.Globalization.CultureInfo.InvariantCulture) == "true")
					{
						this.rbState_ = RadioButtonsStates.AllowedSelected;
					}
					else
					{
						this.rbState_ = RadioButtonsStates.BlockedSelected;
					}
				}

				Dictionary<string, string> chartColumnsToTypes = null;
				IList<string> parentsNames = null;
				bool useTypes = false;
				// useTypes starts false and is set true only by the chart query when there are
				// more distinct subtypes than maxSubtypes_. On a null result the out parameters
				// come back null.
				dsResults_ = SelectReportDataSet_(containers, timeFrame, dbMng, limitedFormat? maxRowsMaximized_ : maxRowsExport_, out chartColumnsToTypes, out parentsNames, ref useTypes);

				// merge the fourth type count into the first one and drop the fourth column
				if (useTypes)
				{
					// SumCellObjects_ treats DBNull as zero. For example, Type1Count 3 with
					// Type4Count DBNull becomes 3, and two DBNulls become 0.
					DataTable chartDataTable = dsResults_.Tables[ExpectedOUsChartDataTableName];
					for (int i=0;i < chartDataTable.Rows.Count; i++)
					{
						chartDataTable.Rows[i][OUsChartDataTableColumns.Type1Count.ToString()] = 
							SumCellObjects_(chartDataTable.Rows[i][OUsChartDataTableColumns.Type1Count.ToString()], 
											chartDataTable.Rows[i][OUsChartDataTableColumns.Type4Count.ToString()]);
					}

					// we get column we don't want and remove it
					chartDataTable.Columns.Remove(OUsChartDataTableColumns.Type4Count.ToString());
					// Keeps the column-to-type map in step with the table, so
					// GenerateCaptionsList_ does not see the dropped column.
					chartColumnsToTypes.Remove(OUsChartDataTableColumns.Type4Count.ToString());
				}

				// add missing type columns up to maxSubtypes columns
				if (dsResults_ != null)
				{
					// Pads the chart to Name plus maxSubtypes_ series. With maxSubtypes_ 5 and
					// columns Name, Type1Count, Type2Count and Type3Count, columnIndex starts at 4
					// and adds Type4Count and Type5Count. The loop stops at 6 columns.
					int columnIndex = dsResults_.Tables[ExpectedOUsChartDataTableName].Columns.Count;
					while (dsResults_.Tables[ExpectedOUsChartDataTableName].Columns.Count < maxSubtypes_ + 1)
					{
						dsResults_.Tables[ExpectedOUsChartDataTableName].Columns.Add(
							new DataColumn(String.Format(System.Globalization.CultureInfo.InvariantCulture, TypeCountColumnNameFormat, columnIndex++), typeof(Int32)));
					}

					// Rebuilt per call from the containers text. Dictionary.Add throws on a
					// repeated first entry, and the catch below wraps that error.
					subTreesDict_ = new Dictionary<string, IList>();

					IList<IList> subTrees;
					subTrees = ReportingUtils.GetSubTrees(containers.InnerText);
					string instName = null;
					foreach (IList instInfo in subTrees) 
					{
						instName = Convert.ToString(instInfo[0], CultureInfo.CurrentCulture.NumberFormat);
						subTreesDict_.Add(instName, instInfo);
					}
				}

				// Captions are built after the data, because they need parentsNames, useTypes and
				// the over-limit flags that the queries set.
				IDictionary captionsList = GenerateCaptionsList_(chartColumnsToTypes, parentsNames, useTypes, containers.InnerText, timeFrame, dbMng, limitedFormat ? maxRowsMaximized_ : maxRowsExport_);

				// Setting localized captions, report description to the report atuomation object
				reportLayout_.SetLocalizedCaptions(captionsList);

				// Setting result data set
				reportLayout_.SetReportDatasource(dsResults_);

				// Returns false when nothing was selected in the sidebar or the chart had no rows.
				// The layout still receives the captions and a null data source in that case.
				return dsResults_ != null;
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "GenerateReportDocument failed");
				throw SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.CallStackLimitReached);
			}
		}

		public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
		{
			// Returns null rather than an empty dictionary.
			return null;
		}

		/// <summary>
		/// Builds one WHERE predicate and runs the three queries with it. The order is chart, then
		/// per-container incidents, then per-user incidents. It returns null and nulls both out
		/// parameters when no sidebar predicate exists or the chart is empty, so the two table
		/// queries only run for a non-empty chart.
		/// </summary>
		private DataSet SelectReportDataSet_(XmlNode containersFilter, XmlNode timeFilter, DBManager dbMng, int maxRowsMaximized, out Dictionary<string, string> chartColumnsToTypes, out IList<string> parentsNames, ref bool useTypes)
		{
			try
			{
				DataSet dataSet = new DataSet(ExpectedDataSetName);

				IQueryBuilder builder = dbMng.QueryBuilder;

				IPredicate actionPred = GetSecurityActionPredicate_(builder);    // Gets the predicate of the radio buttons selections
				IPredicate sidebarPred = GetSidebarPredicate_(builder);    // Gets the predicate of the sidebar selections

				if (sidebarPred == null)
				{
					chartColumnsToTypes = null;
					parentsNames = null;
					return null;
				}

				// The final filter is the sidebar predicate AND the action predicate AND the time
				// frame on ReceivedTime, further ANDed with an upper bound on Id from
				// GetMaxEventIdPredicate.
				IPredicate timeFramePred = ReportingUtils.GetTimeFramePredicate(builder, ClientEventsProperties.ReceivedTime.ToString(), timeFilter as XmlElement);
				IPredicate predWithActions = PredicateUtils.CombinePredicates(builder, actionPred, timeFramePred, BinOperators.And);
				IPredicate predForStatement = PredicateUtils.CombinePredicates(builder, sidebarPred, predWithActions, BinOperators.And);

				predForStatement = builder.BinaryPred(BinOperators.And,
					predForStatement,
					ReportingUtils.GetMaxEventIdPredicate(DeviceEventsTableName, ClientEventsProperties.Id.ToString(), dbMng, tracer_));

				DataTable chartDataTable = GetExpectedOUsChartDataTable_(containersFilter, dbMng, out chartColumnsToTypes, predForStatement, ref useTypes);

				if (chartDataTable == null || chartDataTable.Rows.Count == 0)
				{
					chartColumnsToTypes = null;
					parentsNames = null;
					return null;
				}

				dataSet.Tables.Add(chartDataTable);
				// Besides its table, this call yields parentsNames, the container names later used
				// in the subtitle.
				dataSet.Tables.Add(GetExpectedOUsIncidentsDataTable_(containersFilter, dbMng, predForStatement, maxRowsMaximized, out parentsNames));
				dataSet.Tables.Add(GetExpectedUsersIncidentsDataTable_(containersFilter, dbMng, predForStatement, maxRowsMaximized));

				dataSet.DataSetName = ExpectedDataSetName;

				return dataSet;
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				tracer_.Error(e, "_selectReportDataSet failed");
				throw SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.CallStackLimitReached);
			}
		}

		/// <summary>
		/// Builds a two-level select. The inner select projects Scope and, with useSubTypes,
		/// "subtypeid" from deviceeventsview under the where and containers predicate. The outer
		/// select, aliased s1, applies the caller's columns grouped by Scope and subtypeid. Both
		/// callers in this class pass true.
		/// </summary>
		private ISelect GetExpectedOUsChartDataTableBaseSelect_(IList columns, IPredicate wherePred, IList containers, IQueryBuilder builder, bool useSubTypes)
		{
			ArrayList projection = new ArrayList();
			if (useSubTypes)
			{
				// For Port-scope events the subtype comes from EventWireless; for all other
				// scopes it comes from EventPerType. The result is aliased "subtypeid" so the
				// callers can concatenate it and group on it.
				projection.Add(builder.ColumnExpression(
					builder.FuncIf(builder.BinaryPred(BinOperators.Eq, builder.ColumnName(ClientEventsProperties.Scope.ToString()), builder.Value(Convert.ToInt64(Common.Events.Event.Scopes.Port, System.Globalization.CultureInfo.CurrentCulture.NumberFormat))),
					builder.ColumnName(ClientEventsProperties.EventWireless.ToString()),
					builder.ColumnName(ClientEventsProperties.EventPerType.ToString())), "subtypeid"));
			}
			projection.Add(builder.ColumnName(ClientEventsProperties.Scope.ToString()));

			IFromClause[] fromClauses = new IFromClause[]{builder.FromClause(DeviceEventsTableName)};

			IPredicate timeAndContainersPred;
			// A null or empty container list leaves only wherePred. Otherwise an event qualifies
			// when its user name or its client name belongs to the given containers.
			if (containers != null && containers.Count > 0)
			{
				IPredicate containersPred = PredicateUtils.CombinePredicates(builder,
					PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.UserName.ToString(), DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, containers)),    // Predicate for the wanted containers)
					PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.ClientName.ToString(), DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, containers)),    // Predicate for the wanted containers)
					BinOperators.Or);
				timeAndContainersPred = PredicateUtils.CombinePredicates(builder, wherePred, containersPred, BinOperators.And);
			}
			else
			{
				timeAndContainersPred = wherePred;
			}

			ArrayList groupBy = new ArrayList();

			groupBy.Add(builder.ColumnName(ClientEventsProperties.Scope.ToString()));
			if (useSubTypes)
			{
				groupBy.Add(builder.ColumnName("subtypeid"));	
			}
			
			// The inner select does no grouping. Grouping is done in the outer select, so
			// aggregates in the caller's columns, such as a count, come out per scope and subtype.
			ISelect innerSelect = builder.Select(projection, fromClauses, timeAndContainersPred, null, null);

			fromClauses = new IFromClause[]{builder.FromClause(innerSelect, "s1")};

			ISelect chartValuesStatement = builder.Select(columns, fromClauses, null, null, groupBy);

			return chartValuesStatement;
		}

		private DataTable GetExpectedOUsChartDataTable_(XmlNode containersFilter, DBManager dbManager, out Dictionary<string, string> columnsToTypes, IPredicate wherePred, ref bool useTypes)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;

			IList containers = null;

			columnsToTypes = new Dictionary<string,string>();
			DataTable sortedChartDataTable = null;

			ArrayList projection = new ArrayList();
			
			// name and subtype
			projection.Add(builder.ColumnExpression(
				builder.FuncConcat(new IExpression[]{
					builder.FuncIf (
					builder.UnaryPred(UnOperators.Not,
					builder.ColumnName(ClientEventsProperties.Scope.ToString())),
					builder.Value(" "),
					builder.ColumnName(ClientEventsProperties.Scope.ToString())),
					builder.Value(SubTypeSeparator.ToString()),
					builder.FuncIf(
					builder.UnaryPred(UnOperators.Not,
					builder.ColumnName("subtypeid")),
					builder.Value(" "),
					builder.ColumnName("subtypeid"))}), "subtype"));

			// Empty containers text leaves containers null, so the first query runs with no
			// container filter.
			if (containersFilter.InnerText != String.Empty)
			{
				containers = ReportingUtils.GetUnifiedTree(containersFilter.InnerText);
			}

			ISelect chartValuesByContainersStatement = GetExpectedOUsChartDataTableBaseSelect_(projection, wherePred, containers, builder, true);

			// Returns one row per distinct scope and subtype pair, with the concatenated string in
			// the first column. The row count decides between per-subtype columns and per-scope
			// columns.
			DataTable subTypeDataTable = ReportingUtils.SafeRunDbSelect(dbManager, chartValuesByContainersStatement, tracer_);

			int subTypeCount = subTypeDataTable.Rows.Count;

			// projection to aggregate select for each container separately
			ArrayList projectionForInnerSelect = new ArrayList();
			projectionForInnerSelect.Add(builder.ColumnName(OUsChartDataTableColumns.Name.ToString()));
			// With at most maxSubtypes_ distinct "scope~subtype" pairs, each pair gets its own
			// TypeNCount column. Otherwise the chart falls back to one column per scope, and
			// useTypes tells the caller to merge Port into Device.
			if (subTypeCount <= maxSubtypes_)
			{
				// For example, with maxSubtypes_ 5 and rows "3~12" and "4~2", Type1Count maps to
				// "3~12" and Type2Count to "4~2". Each pivot column takes count when the row's
				// subtype equals its string and null otherwise.
				for (int i = 0; i < subTypeCount; i++)
				{
					string subTypeValue = subTypeDataTable.Rows[i][0].ToString();
					string columnName = String.Format(System.Globalization.CultureInfo.InvariantCulture, TypeCountColumnNameFormat, i + 1);
					columnsToTypes[columnName] = subTypeValue;

					projectionForInnerSelect.Add(builder.ColumnExpression(
								builder.FuncIf(
							builder.BinaryPred(BinOperators.Eq, builder.ColumnName("subtype"), builder.Value(subTypeValue)),
							builder.ColumnName("count"),
							builder.Value(null)), columnName));
				}
			}
			else
			{
				// Tells GenerateReportDocument to merge Type4Count into Type1Count and tells
				// GenerateCaptionsList_ to use scope captions.
				useTypes = true;

				// Fixed scope-to-column order for the fallback: Type1 Device, Type2
				// Storage, Type3 WiFi, Type4 Port. The merge after
				// SelectReportDataSet_ depends on Type1 and Type4 holding exactly these scopes.
				columnsToTypes[OUsChartDataTableColumns.Type1Count.ToString()] = Convert.ToInt64(Common.Events.Event.Scopes.Device).ToString();
				// In this branch the map values are bare scope numbers, not "scope~subtype"
				// strings, and no subtype split is done on them.
				columnsToTypes[OUsChartDataTableColumns.Type2Count.ToString()] = Convert.ToInt64(Common.Events.Event.Scopes.Storage).ToString();
				columnsToTypes[OUsChartDataTableColumns.Type3Count.ToString()] = Convert.ToInt64(Common.Events.Event.Scopes.WiFi).ToString();
				columnsToTypes[OUsChartDataTableColumns.Type4Count.ToString()] = Convert.ToInt64(Common.Events.Event.Scopes.Port).ToString();

				projectionForInnerSelect.Add(builder.ColumnExpression(
					builder.FuncIf(
					builder.BinaryPred(BinOperators.Eq, builder.ColumnName("subtype"), builder.Value(Convert.ToInt64(Common.Events.Event.Scopes.Device))),
					builder.ColumnName("count"),
					builder.Value(null)), OUsChartDataTableColumns.Type1Count.ToString()));
				
				projectionForInnerSelect.Add(builder.ColumnExpression(
					builder.FuncIf(
					builder.BinaryPred(BinOperators.Eq, builder.ColumnName("subtype"), builder.Value(Convert.ToInt64(Common.Events.Event.Scopes.Storage))),
					builder.ColumnName("count"),
					builder.Value(null)), OUsChartDataTableColumns.Type2Count.ToString()));
				
				projectionForInnerSelect.Add(builder.ColumnExpression(
					builder.FuncIf(
					builder.BinaryPred(BinOperators.Eq, builder.ColumnName("subtype"), builder.Value(Convert.ToInt64(Common.Events.Event.Scopes.WiFi))),
					builder.ColumnName("count"),
					builder.Value(null)), OUsChartDataTableColumns.Type3Count.ToString()));
				
				projectionForInnerSelect.Add(builder.ColumnExpression(
					builder.FuncIf(
					builder.BinaryPred(BinOperators.Eq, builder.ColumnName("subtype"), builder.Value(Convert.ToInt64(Common.Events.Event.Scopes.Port))),
					builder.ColumnName("count"),
					builder.Value(null)), OUsChartDataTableColumns.Type4Count.ToString()));

			}
			
			// projection to aggregate select for whole units
			ArrayList projectionForOuterSelect = new ArrayList();
			// The outer select sums each TypeNCount per Name. This collapses the pivot rows, one
			// per subtype, into one row per container.
			projectionForOuterSelect.Add(builder.ColumnName(OUsChartDataTableColumns.Name.ToString()));
			foreach (KeyValuePair<string, string> entry in columnsToTypes)
			{
				projectionForOuterSelect.Add(builder.ColumnExpression(builder.FuncSum(builder.ColumnName(entry.Key)), entry.Key));
			}

			// Each subtree gets its own query, so each result row belongs to one subtree, whose
			// first entry supplies the container name.
			IList<IList> subTrees = ReportingUtils.GetSubTrees(containersFilter.InnerText);

			foreach (IList subTree in subTrees)
			{
				projection = new ArrayList();
			
				// name and subtype
				projection.Add(DBDomainManagerDataSource.BuildContainerNameSelectExpression(builder, Convert.ToUInt32(subTree[0]), OUsChartDataTableColumns.Name.ToString()));

				projection.Add(builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")), "count"));
				
				// The subtype expression must produce what projectionForInnerSelect compares
				// against. That is the concatenated "scope~subtype" string in the per-subtype case
				// and the bare Scope column in the fallback.
				if (subTypeCount <= maxSubtypes_)
				{
					projection.Add(builder.ColumnExpression(builder.FuncConcat(new IExpression[]{
							builder.FuncIf (
													builder.UnaryPred(UnOperators.Not,
													builder.ColumnName(ClientEventsProperties.Scope.ToString())),
													builder.Value(" "),
													builder.ColumnName(ClientEventsProperties.Scope.ToString())),
													builder.Value(SubTypeSeparator.ToString()),
													builder.FuncIf(
													builder.UnaryPred(UnOperators.Not,
													builder.ColumnName("subtypeid")),
													builder.Value(" "),
													builder.ColumnName("subtypeid"))}), "subtype"));
				}
				else
				{
					projection.Add(builder.ColumnName(ClientEventsProperties.Scope.ToString(), "subtype"));
				}

				// Nesting is base select (s1), then pivot select (s2), then a sum grouped by Name.
				// This turns per-subtype counts into one row of TypeNCount values.
				chartValuesByContainersStatement = GetExpectedOUsChartDataTableBaseSelect_(projection, wherePred, subTree, builder, true);
				IFromClause[] fromClause = new IFromClause[]{builder.FromClause(chartValuesByContainersStatement, "s1")};
				ISelect innerSelect = builder.Select(projectionForInnerSelect, fromClause, null, null, null);
				
				fromClause = new IFromClause[]{builder.FromClause(innerSelect, "s2")};
				IColumnName[] groupBy = new IColumnName[]{builder.ColumnName(OUsChartDataTableColumns.Name.ToString())};
				ISelect outerSelect = builder.Select(projectionForOuterSelect, fromClause, null, null, groupBy);
				DataTable outerSelectResultsDataTable = ReportingUtils.SafeRunDbSelect(dbManager, outerSelect, tracer_);

				// The first non-empty result is copied to carry its schema, and each later result
				// contributes only its first row. A subtree with no matching events adds nothing.
				if (outerSelectResultsDataTable.Rows.Count > 0)
				{
					if (sortedChartDataTable == null)
					{
						sortedChartDataTable = outerSelectResultsDataTable.Copy();
					}
					else
					{
						sortedChartDataTable.ImportRow(outerSelectResultsDataTable.Rows[0]);
					}
				}

				outerSelectResultsDataTable.Dispose();
			}

			if (sortedChartDataTable != null)
			{
				// Given columnsToTypes.Keys as the value columns, Name as the label column, the
				// localized "Other" label and maxBars_ as the limit. When no subtree returned
				// rows, null is returned and the caller reports no data.
				ReportingUtils.SummarizePivotTable(ref sortedChartDataTable, columnsToTypes.Keys, OUsChartDataTableColumns.Name.ToString(),
					LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_Other"), maxBars_);
				sortedChartDataTable.TableName = ExpectedOUsChartDataTableName;
			}

			subTypeDataTable.Dispose();

			return sortedChartDataTable;
		}

		/// <summary>
		/// Groups matching events by UserName with the event count, the count of distinct client
		/// names and a constant localized ViewLogs text. It then limits the rows according to
		/// tablesState_.
		/// </summary>
		private DataTable GetExpectedUsersIncidentsDataTable_(XmlNode containersFilter, DBManager dbManager, IPredicate wherePred, int maxRowsMaximized)
		{
			IPredicate whereWithContainersPred;
			IQueryBuilder builder = dbManager.QueryBuilder;

			string viewLogsString = LocalizationUtils.GetString(resourceManager_, cultureInfo_, "SecurityIncidentsTypeReport_ViewLogs");

			IList projection = new IExpression[]{builder.ColumnName(ClientEventsProperties.UserName.ToString(), UsersIncidentsDataTableColumns.Name.ToString()),
							   builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")), UsersIncidentsDataTableColumns.TotalCount.ToString()),
							   builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(builder.ColumnName(ClientEventsProperties.ClientName.ToString()))), UsersIncidentsDataTableColumns.ComputersCount.ToString()),
							   builder.ColumnExpression(builder.Value(viewLogsString), UsersIncidentsDataTableColumns.ViewLogs.ToString())};
			IFromClause[] fromClauses = new IFromClause[]{builder.FromClause(DeviceEventsTableName)};
			IList groupBy = new IExpression[]{builder.ColumnName(ClientEventsProperties.UserName.ToString())};

			IList treeContainers;
			IPredicate containersPred;
			if (containersFilter.InnerText != String.Empty)
			{
				// The whole containers text is merged into one tree, so this table covers every
				// selected container at once rather than one subtree at a time.
				treeContainers = ReportingUtils.GetUnifiedTree(containersFilter.InnerText);

				containersPred = PredicateUtils.CombinePredicates(builder,
					PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.UserName.ToString(), DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, treeContainers)),    // Predicate for the wanted containers)
					PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.ClientName.ToString(), DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, treeContainers)),    // Predicate for the wanted containers)
					BinOperators.Or);
				whereWithContainersPred = PredicateUtils.CombinePredicates(builder, wherePred, containersPred, BinOperators.And);
			}
			else
			{
				whereWithContainersPred = wherePred;
			}

			ISelect usersIncidentsStatement = builder.Select(projection, fromClauses, whereWithContainersPred, null, groupBy);
			DataTable incidentsByUserTable = ReportingUtils.SafeRunDbSelect(dbManager, usersIncidentsStatement, tracer_);

			// Only TotalCount is passed as a value column to summarize.
			IList otherSummarizeColumnNames = new string[]{UsersIncidentsDataTableColumns.TotalCount.ToString()};

			int rowsCount = 0;
			// Only UsersMaximized uses the maximized limit. The over-limit flag compares the raw
			// row count before summarizing, so with a limit of 1000, 1200 users set the flag.
			switch (tablesState_)
			{
				case TablesStates.BothMinimized:
					rowsCount = maxRowsMinimized_;
					break;
				case TablesStates.OUsMaximized:
					rowsCount = maxRowsMinimized_;
					break;
				case TablesStates.UsersMaximized:
					rowsCount = maxRowsMaximized;
					if (incidentsByUserTable.Rows.Count > maxRowsMaximized)
					{
						isUsersTableOverMax_ = true;
					}
					break;
			}

			ReportingUtils.SummarizePivotTable(ref incidentsByUserTable, otherSummarizeColumnNames, UsersIncidentsDataTableColumns.Name.ToString(),
				LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_Other"), rowsCount);
			incidentsByUserTable.TableName = ExpectedUsersIncidentsDataTableName;

			return incidentsByUserTable;
		}

		/// <summary>
		/// Runs one aggregate query per subtree: the subtree's first entry as DN, the container
		/// name, the total events, distinct users and distinct computers. It appends the first row
		/// of each non-empty result, fills parentsNames and limits rows according to tablesState_.
		/// </summary>
		private DataTable GetExpectedOUsIncidentsDataTable_(XmlNode containersFilter, DBManager dbManager, IPredicate wherePred, int maxRowsMaximized, out IList<string> parentsNames)
		{
			IPredicate whereWithContainersPred;
			IQueryBuilder builder = dbManager.QueryBuilder;
			DataTable allOUsIncidentsTable = null;

			IList<IList> subTrees;
			subTrees = ReportingUtils.GetSubTrees(containersFilter.InnerText);

			foreach (IList instInfo in subTrees) {

				// DN is projected as a literal of the subtree's first entry, so each row keeps the
				// identifier of the container it was computed for.
				IList incidentsProjection = new IExpression[]{builder.ColumnExpression(builder.Value(instInfo[0]), OUsIncidentsDataTableColumns.DN.ToString()), DBDomainManagerDataSource.BuildContainerNameSelectExpression(builder, Convert.ToUInt32(instInfo[0]), OUsIncidentsDataTableColumns.Name.ToString()),
							builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")), OUsIncidentsDataTableColumns.TotalCount.ToString()),
							builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(builder.ColumnName(ClientEventsProperties.UserName.ToString()))), OUsIncidentsDataTableColumns.UsersCount.ToString()),
							builder.ColumnExpression(builder.FuncCount(builder.FuncDistinct(builder.ColumnName(ClientEventsProperties.ClientName.ToString()))), OUsIncidentsDataTableColumns.ComputersCount.ToString())};

				IFromClause[] fromClauses = new IFromClause[]{builder.FromClause(DeviceEventsTableName)};

				if (containersFilter.InnerText != String.Empty)
				{
					// The container filter is built from this subtree's list only, so each row
					// counts events for that subtree.
					IPredicate containersPred = PredicateUtils.CombinePredicates(builder,
						PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.UserName.ToString(), DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, instInfo)),    // Predicate for the wanted containers)
						PredicateUtils.CreateInSetPredicate(builder, ClientEventsProperties.ClientName.ToString(), DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, instInfo)),    // Predicate for the wanted containers)
						BinOperators.Or);
					whereWithContainersPred = PredicateUtils.CombinePredicates(builder, wherePred, containersPred, BinOperators.And);
				}
				else
				{
					whereWithContainersPred = wherePred;
				}

				ISelect containerIncidentsStatement = builder.Select(incidentsProjection, fromClauses, whereWithContainersPred, null, null);
				DataTable incidentsByContainerTable = ReportingUtils.SafeRunDbSelect(dbManager, containerIncidentsStatement, tracer_);

				if (incidentsByContainerTable.Rows.Count > 0)
				{
					if (allOUsIncidentsTable == null)
					{
						allOUsIncidentsTable = incidentsByContainerTable.Copy();
					}
					else
					{
						allOUsIncidentsTable.ImportRow(incidentsByContainerTable.Rows[0]);
					}
				}
				incidentsByContainerTable.Dispose();
			}

			// parentsNames is taken from a name-sorted copy before summarizing, so it lists every
			// container that returned a row in ascending order.
			DataTable sortedAllOUsIncidentsTable = allOUsIncidentsTable.Copy();

			parentsNames = new List<string>(allOUsIncidentsTable.Rows.Count);

			sortedAllOUsIncidentsTable.DefaultView.Sort = OUsIncidentsDataTableColumns.Name.ToString() + " ASC";
			sortedAllOUsIncidentsTable = sortedAllOUsIncidentsTable.DefaultView.ToTable();
			foreach (DataRow instRow in sortedAllOUsIncidentsTable.Rows)
			{
				parentsNames.Add(instRow[OUsIncidentsDataTableColumns.Name.ToString()].ToString());				
			}
			sortedAllOUsIncidentsTable.Dispose();

			IList otherSummarizeColumnNames = new string[]{OUsIncidentsDataTableColumns.TotalCount.ToString()};

			int rowsCount = 0;
			switch (tablesState_)
			{
				// if both displayed first table will have MaxRowsMinimized as maximum
				case TablesStates.BothMinimized:
					rowsCount = maxRowsMinimized_;
					break;
				// first table has maxRowsMaximized as maximum
				case TablesStates.OUsMaximized:
					rowsCount = maxRowsMaximized;
					// The flag compares the raw row count with the maximized limit before
					// summarizing. For example, 1200 containers against a limit of 1000 set it.
					if (allOUsIncidentsTable.Rows.Count > maxRowsMaximized)
					{
						isOUsTableOverMax_ = true;
					}
					break;
				// first table has MaxRowsMinimized as maximum
				case TablesStates.UsersMaximized:
					rowsCount = maxRowsMinimized_;
					break;
			}

			// TotalCount is the only value column, and the row limit comes from the switch above.
			ReportingUtils.SummarizePivotTable(ref allOUsIncidentsTable, otherSummarizeColumnNames, OUsIncidentsDataTableColumns.Name.ToString(),
				LocalizationUtils.GetString(resourceManager_, "SecurityIncidentsCausersReport_Other"), rowsCount);
			allOUsIncidentsTable.TableName = ExpectedOUsIncidentsDataTableName;

			return allOUsIncidentsTable;
		}

		/// <summary>
		/// Collects every caption the layout shows into a Hashtable keyed by ReportCaptionKeys. It
		/// needs rbState_, tablesState_, the over-limit flags and sidebarBuilder_ already set.
		/// Chart series headers come from the sidebar predicates in the per-scope case, and from
		/// splitting each "scope~subtype" value otherwise.
		/// </summary>
		private IDictionary GenerateCaptionsList_(Dictionary<string, string> chartColumnsToTypes, IList<string> parentsNames, bool useTypes, string containersXmlFragment, XmlNode timeFrameNode, DBManager dbMng, int maxRowsMaximized)
		{
			string securityActionPlaceHolder = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsCausersReport_TitleFormat);
			// The blocked title is used only for BlockedSelected. The all and allowed selections
			// share AllAllowedTitle.
			string title = String.Format(System.Globalization.CultureInfo.CurrentCulture, securityActionPlaceHolder, rbState_ == RadioButtonsStates.BlockedSelected ?
				LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_BlockedTitle) :
				LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_AllAllowedTitle));
			// The title helper is told whether the time frame is bounded, by comparing its type
			// with Unlimited.
			string titleString = ReportingUtils.GetStandardTitleStringByReportName(resourceManager_, title, ReportingUtils.GetTimeFrameType(timeFrameNode) != ProtectorReport.TimeFrameTypes.Unlimited);
			string containersString = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, parentsNames, containersXmlFragment, dbMng);
			string timeString = ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode, resourceManager_, cultureInfo_);
			string noResultsString = ReportingUtils.GetStandardNoResultsString(resourceManager_);

			// The default description is stored in description_, so it stays set for later calls
			// on this instance.
			if (description_ == null)
			{
				description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsCausersReport_DefaultDescription);
			}

			IDictionary captionsList = new Hashtable();

			// Common captions
			captionsList.Add(ReportCaptionKeys.Title, titleString);
			captionsList.Add(ReportCaptionKeys.SubTitle, containersString);
			captionsList.Add(ReportCaptionKeys.SubSubTitle, timeString);
			captionsList.Add(ReportCaptionKeys.Description, description_);
			captionsList.Add(ReportCaptionKeys.ReportNoResults, noResultsString);

			// First table captions
			captionsList.Add(ReportCaptionKeys.ColumnA, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_OrgObject));
			captionsList.Add(ReportCaptionKeys.ColumnB, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfIncidents));
			captionsList.Add(ReportCaptionKeys.ColumnC, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfUsers));
			captionsList.Add(ReportCaptionKeys.ColumnD, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfComputers));

			// Second table captions
			captionsList.Add(ReportCaptionKeys.ColumnE, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_UserName));
			captionsList.Add(ReportCaptionKeys.ColumnF, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfIncidents));
			captionsList.Add(ReportCaptionKeys.ColumnG, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfComputers));

			captionsList.Add(ReportCaptionKeys.Chart1Title, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_UsersTableTitle));

			// The expanded table gets the collapse caption and the other gets the expand caption.
			// BothMinimized gives both the expand caption.
			captionsList.Add(ReportCaptionKeys.CollapseUnitsCaption, tablesState_ == TablesStates.OUsMaximized ? LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToCollapse) : LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToExpand));
			captionsList.Add(ReportCaptionKeys.CollapseUsersCaption, tablesState_ == TablesStates.UsersMaximized ? LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToCollapse) : LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToExpand));
			// The message is formatted with maxRowsMaximized, the same limit that set the flag in
			// the table queries.
			captionsList.Add(ReportCaptionKeys.MaxRowsReachedUnits, this.isOUsTableOverMax_ ? LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_MaxRowsReached, maxRowsMaximized) : String.Empty);
			captionsList.Add(ReportCaptionKeys.MaxRowsReachedUsers, this.isUsersTableOverMax_ ? LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_MaxRowsReached, maxRowsMaximized) : String.Empty);

			captionsList.Add(ReportCaptionKeys.Link, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsCausersReport_ViewLogsCaption));
			captionsList.Add(ReportCaptionKeys.GrandTotal, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsCausersReport_Total));
			// Per-scope fallback: a series header is empty when its sidebar predicate is null. The
			// first header covers ports and devices together, matching the merged Type1Count.
			if (useTypes)
			{
				IPredicate portsPredicate = sidebarBuilder_.GetPredicate(SectionId.Ports, SubSectionId.PortsPred);
				IPredicate devicesPredicate = sidebarBuilder_.GetPredicate(SectionId.Devices, SubSectionId.DevicesPred);

				IPredicate storagePredicate = sidebarBuilder_.GetPredicate(SectionId.StorageDevices, SubSectionId.StorageDevicesPred);

				IPredicate wifiPredicate = sidebarBuilder_.GetPredicate(SectionId.WirelessConnections, SubSectionId.WirelessConnectionsPred);

				// The merged columns: Type1 ports and devices, Type2 storage, Type3 wireless.
				captionsList.Add(ReportCaptionKeys.ColumnH, portsPredicate == null && devicesPredicate == null ? string.Empty : 
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_PortDevice));
				captionsList.Add(ReportCaptionKeys.ColumnI, storagePredicate == null ? string.Empty : 
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_Storage));
				captionsList.Add(ReportCaptionKeys.ColumnJ, wifiPredicate == null ? string.Empty : 
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_WiFi));
				captionsList.Add(ReportCaptionKeys.ColumnK, string.Empty);
				captionsList.Add(ReportCaptionKeys.ColumnL, string.Empty);
			}
			else
			{
				string[] keysSplitted = null;

				// Sized by maxSubtypes_ and pre-filled with empty strings, so a missing TypeNCount
				// key leaves a blank header. ColumnH to ColumnL read indices 0 to 4.
				string[] titles = new string[maxSubtypes_];

				// "zeroing" all columns
				for (int i = 0; i < maxSubtypes_; i++)
				{
					titles[i] = string.Empty;
				}

				if (chartColumnsToTypes != null)
				{
					for (int i = 0; i < maxSubtypes_; i++)
					{
						string key = String.Format(System.Globalization.CultureInfo.InvariantCulture, TypeCountColumnNameFormat, i + 1);
						if (chartColumnsToTypes.ContainsKey(key))
						{
							// For example, "3~12" splits into "3" and "12". The scope is parsed
							// first, then the subtype is cast to that scope's enum. The resource
							// key is ReportTextPrefix, the scope name, '_' and the enum member
							// name.
							keysSplitted = chartColumnsToTypes[key].Split(SubTypeSeparator);

							Common.Events.Event.Scopes selectedScope = (Common.Events.Event.Scopes) Convert.ToInt32(keysSplitted[0]);
							string resourcePefix = ProtectorReport.ReportTextPrefix + selectedScope + '_';

							switch (selectedScope)
							{
								case Common.Events.Event.Scopes.Port:
									Common.Policy.RawPorts port = (Common.Policy.RawPorts) Convert.ToInt32(keysSplitted[1]);
									titles[i] = LocalizationUtils.GetString(resourceManager_, resourcePefix + port.ToString());
									break;
								case Common.Events.Event.Scopes.Device:
									Common.Policy.RawBuiltinDeviceGroups builtinDeviceGroup = (Common.Policy.RawBuiltinDeviceGroups) Convert.ToInt32(keysSplitted[1]);
									titles[i] = LocalizationUtils.GetString(resourceManager_, resourcePefix + builtinDeviceGroup.ToString());
									break;
								case Common.Events.Event.Scopes.Storage:
									Common.Policy.BuiltinStorageDeviceGroups builtinStorageGroup = (Common.Policy.BuiltinStorageDeviceGroups) Convert.ToInt32(keysSplitted[1]);
									titles[i] = LocalizationUtils.GetString(resourceManager_, resourcePefix + builtinStorageGroup.ToString());
									break;
								case Common.Events.Event.Scopes.WiFi:
									Common.Policy.BuiltinWifiLinks builtinWiFi = (Common.Policy.BuiltinWifiLinks) Convert.ToInt32(keysSplitted[1]);
									titles[i] = LocalizationUtils.GetString(resourceManager_, resourcePefix + builtinWiFi.ToString());
									break;
								// A scope other than these four aborts the whole report instead of
								// leaving a blank header.
								default:
									throw new SOperationAbortedException(Utils.Exceptions.Errors.CallStackLimitReached, "Received bad value for Event.Scopes");
							}
						}
					}
				}

				captionsList.Add(ReportCaptionKeys.ColumnH, titles[0]);
				captionsList.Add(ReportCaptionKeys.ColumnI, titles[1]);
				captionsList.Add(ReportCaptionKeys.ColumnJ, titles[2]);
				captionsList.Add(ReportCaptionKeys.ColumnK, titles[3]);
				captionsList.Add(ReportCaptionKeys.ColumnL, titles[4]);
			}

			return captionsList;
		}

		/// <summary>
		/// The sections are combined with OR. SelectReportDataSet_ treats a null result as a report
		/// without data.
		/// </summary>
		private IPredicate GetSidebarPredicate_(IQueryBuilder builder)
		{
			return sidebarBuilder_.GetPredicate(BinOperators.Or);
		}

		/// <summary>
		/// Returns the predicate of the selected security action
		/// </summary>
		/// <param name="builder"></param>
		private IPredicate GetSecurityActionPredicate_(IQueryBuilder builder)
		{
			IPredicate actionPred = null;

			// The allowed list holds three event ids. The full list reuses those and adds
			// NotAllowedOnce, making four.
			ArrayList allowedEventIds = new ArrayList(3);

			ArrayList allEventIds = new ArrayList(4);

			allowedEventIds.Add(builder.Value(Convert.ToInt64(Common.Events.Event.Ids.AllowedOnce, System.Globalization.CultureInfo.CurrentCulture.NumberFormat)));
			allowedEventIds.Add(builder.Value(Convert.ToInt64(Common.Events.Event.Ids.MadeWritable, System.Globalization.CultureInfo.CurrentCulture.NumberFormat)));
			allowedEventIds.Add(builder.Value(Convert.ToInt64(Common.Events.Event.Ids.AllowedForTemplate, System.Globalization.CultureInfo.CurrentCulture.NumberFormat)));

			allEventIds.AddRange(allowedEventIds);
			allEventIds.Add(builder.Value(Convert.ToInt64(Common.Events.Event.Ids.NotAllowedOnce, System.Globalization.CultureInfo.CurrentCulture.NumberFormat)));

			// Allowed matches EventId in the three allowed ids, Blocked matches EventId equal to
			// NotAllowedOnce only, and All matches EventId in all four.
			if (rbState_ == RadioButtonsStates.AllowedSelected)
			{
				actionPred = builder.BinaryPred(BinOperators.SetIn, builder.ColumnName(ClientEventsProperties.EventId.ToString()), builder.Set(allowedEventIds));
			}
			else if (rbState_ == RadioButtonsStates.BlockedSelected)
			{
				actionPred = builder.BinaryPred(BinOperators.Eq, builder.ColumnName(ClientEventsProperties.EventId.ToString()), builder.Value(Convert.ToInt64(Common.Events.Event.Ids.NotAllowedOnce, System.Globalization.CultureInfo.CurrentCulture.NumberFormat)));
			}
			else
			{
				actionPred = builder.BinaryPred(BinOperators.SetIn, builder.ColumnName(ClientEventsProperties.EventId.ToString()), builder.Set(allEventIds));
			}

			return actionPred;
		}

		/// <summary>
		/// DBNull.ToString returns an empty string, so DBNull counts as zero. Other values are
		/// parsed as int with the current culture's number format, so non-integer text throws.
		/// </summary>
		private int SumCellObjects_(object arg1, object arg2)
		{
			int result = 0;

			if (arg1 != null && arg1.ToString() != string.Empty)
			{
				result += int.Parse(arg1.ToString(), System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
			}
			if (arg2 != null && arg2.ToString() != string.Empty)
			{
				result += int.Parse(arg2.ToString(), System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
			}
			return result;
		}

		/// <summary>
		/// Adds the related-report hidden input to the rendered chart file. Its value has an empty
		/// first field followed by the generator id and the control number.
		/// </summary>
		private void PlantRelatedLink_(string reportPath)
		{
			string linkReferenceFormat = ProtectorReport.DrillDownDataSeperator + ProtectorReport.DrillDownDataSeperator + "{0}" + ProtectorReport.DrillDownDataSeperator + "{1}";

			StringBuilder relatedFilterInput = new StringBuilder(SpecificFrame.RelatedListHiddenInput);
			relatedFilterInput.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder, "RelatedLink1");
			relatedFilterInput.Replace(SpecificFrame.LinkReferencePlaceHolder, String.Format(System.Globalization.CultureInfo.InvariantCulture, linkReferenceFormat,
					GeneratorsID.SecurityIncidentsTypes,
					(int)GeneratorsIDCommonControls.SecurityIncidentsTypes));

			StringBuilder chartHtmlFileContent = new StringBuilder(System.IO.File.ReadAllText(reportPath));
			// StringBuilder.Replace hits every "</table>", so the hidden input is placed before
			// each closing table tag in the chart file.
			chartHtmlFileContent.Replace("</table>", relatedFilterInput + "</table>");
			File.WriteAllText(reportPath, chartHtmlFileContent.ToString(), Encoding.UTF8);
		}

		/// <summary>
		/// Layout callback that returns a link for each rendered item. Identifier 0 is a chart
		/// item, and the link drills down into that container's subtree. Identifier 1 gets a
		/// refresh link that toggles the OUs table between expanded and both minimized. Any other
		/// identifier gets an empty string, though hiddenControlID is still set.
		/// </summary>
		string HtmlLayoutItemCreated_(string content, long identifier, ref string hiddenControlID, ref string mainControlLink)
		{
			if (content == null || content.Length == 0)
			{
				return String.Empty;
			}

			// tagFormat yields an element such as
			// <common{sep}containers>list</common{sep}containers>, with DrillDownNodesSeperator
			// between the element name and the child name.
			string tagFormat = "<{0}" + ProtectorReport.DrillDownNodesSeperator + "{1}>{2}</{0}" + ProtectorReport.DrillDownNodesSeperator + "{1}>";
			string linkReferenceFormat = ProtectorReport.DrillDownDataSeperator + "{0}" + ProtectorReport.DrillDownDataSeperator + "{1}" + ProtectorReport.DrillDownDataSeperator + "{2}";
			string refreshLinkReferenceFormat = ProtectorReport.RefreshLinkDataSeperator + "{0}";

			string generatedLink = String.Empty;

			hiddenControlID = "SIN$" + content;

			switch (identifier)
			{
				// this is related to the content under chart - means - OUsChart DataTable
				case 0:

					mainControlLink = ProtectorReport.DrillDownDataSeperator + hiddenControlID;

					// Content that is not a subtree key, such as the summarized "Other" row, gets
					// no link, although mainControlLink was already set.
					if (!subTreesDict_.ContainsKey(content))
					{
						return String.Empty;
					}

					IList instInfoData = subTreesDict_[content];

					StringBuilder instChilrenBuilder = new StringBuilder();

					// For example, a subtree list of "5", "7" and "9" becomes "5,7,9". The string
					// iteration variable casts each entry, so a non-string entry throws
					// InvalidCastException.
					foreach (string child in instInfoData)
					{
						instChilrenBuilder.Append(child);
						instChilrenBuilder.Append(',');
					}

					if (instChilrenBuilder.Length > 0)
					{
						instChilrenBuilder.Remove(instChilrenBuilder.Length - 1, 1);
					}

					string containersTag = String.Format(System.Globalization.CultureInfo.InvariantCulture, tagFormat, 
						"common", 
						"containers", 
						instChilrenBuilder);

					// Produces the separator, containers tag, generator id and control number,
					// each field preceded by DrillDownDataSeperator.
					generatedLink = string.Format(System.Globalization.CultureInfo.InvariantCulture, linkReferenceFormat,
						containersTag,
						GeneratorsID.SecurityIncidentsTypes,
						(int)GeneratorsIDCommonControls.SecurityIncidentsTypes);

					break;

				// this is related to the Name column in secod table
				case 1:
					// In order to check if tables are collapses only if first is maximized
					// we use OUsIncidents data table that is shown as the first table
					// and in change chould be made (also not denyingly) in the table displayed 
					// shoud be handled this way
					mainControlLink = ProtectorReport.RefreshLinkDataSeperator + hiddenControlID;

					// The OUs table's row count decides whether a toggle link appears. With
					// maxRowsMinimized_ 40, a table of 39 rows gets none.
					if (dsResults_.Tables[ExpectedOUsIncidentsDataTableName].Rows.Count < maxRowsMinimized_)
					{
						return String.Empty;
					}

					string refreshLinkString;
					// Toggles the state: when OUsMaximized is not active the link requests it (1),
					// otherwise it requests BothMinimized (0).
					refreshLinkString = tablesState_ != TablesStates.OUsMaximized ? ((int)TablesStates.OUsMaximized).ToString(CultureInfo.InvariantCulture.NumberFormat) : ((int)TablesStates.BothMinimized).ToString(CultureInfo.InvariantCulture.NumberFormat);
						
					string idContent = String.Format(System.Globalization.CultureInfo.InvariantCulture, tagFormat,
						"settings", 
						TablesStatesXmlTag,
						refreshLinkString);
					generatedLink = String.Format(System.Globalization.CultureInfo.InvariantCulture, refreshLinkReferenceFormat, idContent);
						
					break;
			}

			return generatedLink;
		}

		/// <summary>
		/// Disposes the result tables and the result data set.
		/// </summary>
		public override void Dispose()
		{
			// dsResults_ is null when no report was generated. Otherwise each table is disposed
			// from the last index down, then the data set, and finally the base resources.
			if (dsResults_ != null)
			{
				int i = dsResults_.Tables.Count;
				while (i > 0) 
				{
					dsResults_.Tables[--i].Dispose();
				}
				dsResults_.Dispose();
			}
			
			base.Dispose();
		}
	}
}
