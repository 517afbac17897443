/*
 * Produces a security-incident report on file events, as a chart plus two tables, and writes the
 * HTML frames that show it. GenerateReportDocument parses the filter XML: the common containers
 * and time frame, the specific radio-button and sidebar choices, and the settings table state. It
 * stores those choices in fields and runs several queries against the data events view. The
 * results are three tables in dsResults_: a per-container chart pivot, per-container incident
 * totals and per-user incident totals, plus a captions dictionary for the layout.
 * GenerateHtmlReport calls it before rendering, then builds a controls frame from the same stored
 * state. InitGenerator must run first, because it supplies the row and bar limits and the
 * storage-size formatter.
 */
using Caltavex.Common.Policy;
using Caltavex.Utils.Xml;
using Caltavex.Utils.DB;
using System.Xml;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using System.Collections;
using Caltavex.Common.Events;
using Caltavex.Common.Reporting;
using System.Collections.Generic;
using Caltavex.Utils.Resources;
using System.Text;
using System.IO;
using Caltavex.Utils.Exceptions;
using Caltavex.Common;
using System.Xml.XPath;
using System;
using System.Data;
using Caltavex.Backend.Server.Domain;
using TimeFrameTypes = Caltavex.Common.Reporting.ProtectorReport.TimeFrameTypes;

namespace Caltavex.Backend.Server.Reporting
{
	/// <summary>
	/// Report generator that depends on fields of AbstractReportGenerator: config_, cultureInfo_,
	/// resourceManager_, reportLayout_, tracer_, description_ and controlsFrameWidth_.
	/// </summary>
	public class SecurityIncidentsFilesUsersWatchReportGenerator : AbstractReportGenerator
	{
		#region Private's types

		/// <summary>
		/// Generator id of the related report. It is written into the drill-down links built by
		/// PlantRelatedLink_ and htmlLayoutItemCreated_.
		/// </summary>
		private abstract class GeneratorsID
		{
			protected GeneratorsID() {} // no instances except for subclasses

			/// <summary>
			/// Links carry the string value, not the constant's name, and the two differ in
			/// spelling.
			/// </summary>
			public const string SecurityIncidentsTypesFile = "SecurityIncidentTypesFile";
		}

		/// <summary>
		/// Holds the common-controls value that goes into the same drill-down links as
		/// GeneratorsID.
		/// </summary>
		private abstract class GeneratorsIDCommonControls
		{
			/// <summary>
			/// Common Controls for common generators
			/// </summary>
			protected GeneratorsIDCommonControls() { }

			/// <summary>
			/// Links carry this value as a number, through an int cast, next to the generator id.
			/// </summary>
			public const ReportCommonControls SecurityIncidentsTypesFile = (ReportCommonControls)3;
		}

		/// <summary>
		/// InitGenerator uses the member names, through ToString(), as the attribute names it reads
		/// from the config element. Renaming a member changes which attribute is read.
		/// </summary>
		private enum ConfigItems
		{
			// don't change the order.
			maxBars = 0,
			maxSubtypes = 1,
			maxRowsMinimized = 2,
			maxRowsMaximized = 3,
			maxRowsExport = 4,
		}

		/// <summary>
		/// Which event kinds the "actions" radio group selects. GetSidebarPredicate_ turns this
		/// into an event-id condition, and GenerateCaptionsList_ uses it to pick the report title.
		/// </summary>
		private enum RadioButtonsStates
		{
			AllSelected,
			BlockedSelected,
			AllowedSelected
		}

		/// <summary>
		/// Sort order for both tables. The field is not initialised, so it starts at
		/// NumberSelected, the zero value, until GenerateReportDocument sets it.
		/// </summary>
		private enum RadioButtonsOrderStates
		{
			NumberSelected,
			SizeSelected,
		}

		/// <summary>
		/// The numeric values travel as text: htmlLayoutItemCreated_ writes them into refresh
		/// links, and GenerateReportDocument casts them back from settings/tablesstates. The
		/// numbers must stay stable.
		/// </summary>
		private enum TablesStates
		{
			BothMinimized = 0,
			OUsMaximized = 1,
			UsersMaximized = 2,
		}

		#endregion
		
        /// <summary>
        /// Resource keys, resolved through LocalizationUtils against resourceManager_ into
        /// localised captions and frame text.
        /// </summary>
        private abstract class Strings 
		{
			public const string SecurityIncidentsUsersWatchReport_TitleFormat = "SecurityIncidentsUsersWatchReport_TitleFormat";
			public const string SecurityIncidentsUsersFileReport_DefaultDescription = "SecurityIncidentsUsersFileReport_DefaultDescription";
			
			public const string SecurityIncidentsCausersFileReport_AllAllowedTitle = "SecurityIncidentsCausersFileReport_AllAllowedTitle";
			public const string SecurityIncidentsCausersFileReport_BlockedTitle = "SecurityIncidentsCausersFileReport_BlockedTitle";
			
			public const string SecurityIncidentsCausersReport_OrgObject	= "SecurityIncidentsCausersReport_OrgObject";
			public const string SecurityIncidentsCausersReport_NumOfUsers = "SecurityIncidentsCausersReport_NumOfUsers";
			public const string SecurityIncidentsCausersReport_UserName = "SecurityIncidentsCausersReport_UserName";
			public const string SecurityIncidentsCausersReport_NumOfIncidents = "SecurityIncidentsCausersReport_NumOfIncidents";
			public const string SecurityIncidentsCausersReport_NumOfComputers = "SecurityIncidentsCausersReport_NumOfComputers";
			public const string SecurityIncidentsCausersReport_UsersTableTitle = "SecurityIncidentsCausersReport_UsersTableTitle";
			public const string SecurityIncidentsCausersReport_ClickToCollapse = "SecurityIncidentsCausersReport_ClickToCollapse";
			public const string SecurityIncidentsCausersReport_ClickToExpand = "SecurityIncidentsCausersReport_ClickToExpand";
			public const string SecurityIncidentsCausersReport_SpecificFrameTitle = "SecurityIncidentsCausersReport_SpecificFrameTitle";
			public const string SecurityIncidentsCausersReport_SpecificFrameDescription = "SecurityIncidentsCausersReport_SpecificFrameDescription";
			public const string SecurityIncidentsCausersReport_ProtectorSecurityAction = "SecurityIncidentsCausersReport_ProtectorSecurityAction";
			public const string SecurityIncidentsCausersReport_RbAllText = "SecurityIncidentsCausersReport_RbAllText";
			public const string SecurityIncidentsCausersReport_RbBlockedText = "SecurityIncidentsCausersReport_RbBlockedText";
			public const string SecurityIncidentsCausersReport_RbAllowedText = "SecurityIncidentsCausersReport_RbAllowedText";
			public const string SecurityIncidentsCausersReport_ProtectorSecurityOrderBy = "SecurityIncidentsCausersReport_ProtectorSecurityOrderBy";
			public const string SecurityIncidentsCausersReport_RbOrderNumberText = "SecurityIncidentsCausersReport_RbOrderNumberText";
			public const string SecurityIncidentsCausersReport_RbOrderSizeText = "SecurityIncidentsCausersReport_RbOrderSizeText";
			public const string SecurityIncidentsCausersReport_RelatedReportsTitle = "SecurityIncidentsCausersReport_RelatedReportsTitle";
			public const string SecurityIncidentsCausersFileReport_RelatedReportName = "SecurityIncidentsCausersFileReport_RelatedReportName";
			public const string SecurityIncidentsCausersReport_ReadFile = "SecurityIncidentsCausersReport_ReadFile";
			public const string SecurityIncidentsCausersReport_WriteFile = "SecurityIncidentsCausersReport_WriteFile";
			public const string SecurityIncidentsCausersReport_SubTypeFormat = "SecurityIncidentsCausersReport_SubTypeFormat";
			public const string SecurityIncidentsCausersReport_Other = "SecurityIncidentsCausersReport_Other";
			public const string SecurityIncidentsCausersFileReport_TotalFileSizeCaption = "SecurityIncidentsCausersFileReport_TotalFileSizeCaption";
			public const string SecurityIncidentsCausersFileReport_Total = "SecurityIncidentsCausersFileReport_Total";
			public const string SecurityIncidentsCausersFileReport_MaxRowsReached = "SecurityIncidentsCausersFileReport_MaxRowsReached";
        }

		/// <summary>
		/// Ids of the radio inputs in the controls frame. GenerateReportDocument also uses them as
		/// XPath names to read the specific filter, so they must remain valid element names.
		/// </summary>
		private abstract class SpecificControlsIds
		{
			public readonly static string RadioButtonAllActionsId =
				ProtectorReport.SpecificControlPrefix + "RbAllActions";

			public readonly static string RadioButtonBlockedActionsId =
				ProtectorReport.SpecificControlPrefix + "RbBlockedActions";

			public readonly static string RadioButtonAllowedActionsId =
				ProtectorReport.SpecificControlPrefix + "RbAllowedActions";
			
			public readonly static string RadioButtonOrderNumberId =
				ProtectorReport.SpecificControlPrefix + "RbOrderNumber";

			public readonly static string RadioButtonOrderSizeId =
				ProtectorReport.SpecificControlPrefix + "RbOrderSize";

			/// <summary>
			/// Shared name attribute that makes the three action radios mutually exclusive in the
			/// browser.
			/// </summary>
			public const string RadioButtonsActionsGroupName = "actions";
			public const string RadioButtonsOrderGroupName = "Orders";
		}

		private abstract class SpecificFrame
		{
			/// <summary>
			/// Hidden input that PlantRelatedLink_ inserts into the report frame. Its id matches
			/// the href that GenerateHtmlReport puts on the related-report link.
			/// </summary>
			public readonly static string RelatedListHiddenInput =
				"   <input type='hidden' id='#HIDDEN_INPUT_NAME#' value = '#LINK_REFERENCE#'/>";

			/// <summary>
			/// Template for the controls frame. GenerateHtmlReport fills each #…# token with
			/// StringBuilder.Replace, so every placeholder constant below must match its token
			/// exactly.
			/// </summary>
			public readonly static string SpecificFrameBody =
				"<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' " +
				"rightmargin='0px'>" + 
				"<font face='Verdana' size='2px'>" +
				"<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>" +
				" <tr bgcolor = GrayText>" +
				"  <td nowrap align='left' height='20px'>" +
				"   <p><font COLOR='White'><b>#TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
				"  </td>" +
				" </tr>" +
				" <tr bgcolor = White>" +
				"  <td align='left' style='padding-left:2px'>" +
				"   <p><font size='1px'>#DESCRIPTION#</font></p>" +
				"  </td>" +
				" </tr>" +
				" <tr bgcolor = #E0E1E3>" +
				"  <td nowrap align='left' height='20px' style='padding-left:2px'>#ACTIONS_TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</td>" +
				" </tr>" +
				" <tr>" +
				"  <td nowrap align ='left'>" +
				"   <input type = 'radio' name='#RB_GROUP#' id = '#RB_ALL_ID#' #RB_ALL_CHECKED# >#RB_ALL_TEXT" +
				"  </td>" +
				" </tr>" +
				" </tr>" +
				" <tr>" +
				"  <td nowrap align ='left'>" +
				"   <input type = 'radio' name='#RB_GROUP#' id = '#RB_BLOCKED_ID#' #RB_BLOCKED_CHECKED# >#RB_BLOCKED_TEXT" +
				"  </td>" +
				" </tr>" +
				" </tr>" +
				" <tr>" +
				"  <td nowrap align ='left'>" +
				"   <input type = 'radio' name='#RB_GROUP#' id = '#RB_ALLOWED_ID#' #RB_ALLOWED_CHECKED# >#RB_ALLOWED_TEXT" +
				"  </td>" +
				" </tr>" +
				" <tr>" +
				"  <td nowrap height='2px' style='font-size:1px'>&nbsp;</td>" +
				" </tr>" +
				"</table>" +
				"#SIDE_BAR_SEGMENT#" +
				"<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>" +
				" <tr bgcolor = #E0E1E3>" +
				"  <td nowrap align='left' height='20px' style='padding-left:2px'>#ORDER_TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</td>" +
				" </tr>" +
				" <tr>" +
				"  <td nowrap align ='left'>" +
				"   <input type = 'radio' name='#RB_ORDER_GROUP#' id = '#RB_NUMBER_ID#' #RB_NUMBER_CHECKED# >#RB_NUMBER_TEXT" +
				"  </td>" +
				" </tr>" +
				" </tr>" +
				" <tr>" +
				"  <td nowrap align ='left'>" +
				"   <input type = 'radio' name='#RB_ORDER_GROUP#' id = '#RB_SIZE_ID#' #RB_SIZE_CHECKED# >#RB_SIZE_TEXT" +
				"  </td>" +
				" </tr>" +
				" </tr>" +
				" <tr>" +
				"  <td nowrap height='2px' style='font-size:1px'>&nbsp;</td>" +
				" </tr>" +
				"</table>" +
				"<table nowrap border = '0' cellpadding = '1' cellspacing = '0' width = '100%'>" +
				" <tr bgcolor = GrayText>" +
				"  <td nowrap align='left' height='20px'>" +
				"   <p><font COLOR = 'White'><b>#RELATED_TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
				"  </td>" +
				" </tr>" +
				" <tr bgcolor = White>" +
				"  <td align='left' >" +
				"   <a href='#HIDDEN_INPUT_NAME#'>#LINK_TITLE#</a>" +
				"  </td>" +
				" </tr>" +
				"</table>" +
				"</font>" +
				"</body>";

			/// <summary>
			/// Placeholder tokens for SpecificFrameBody and RelatedListHiddenInput. Replace
			/// substitutes every occurrence, which matters for #RB_GROUP# and #RB_ORDER_GROUP#,
			/// each of which appears on several radios.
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
			/// The radio label tokens have no closing '#' in the template, and these constants
			/// match that form.
			/// </summary>
			public const string RbAllTextPlaceHolder = "#RB_ALL_TEXT";
			public const string RbBlockedTextPlaceHolder = "#RB_BLOCKED_TEXT";
			public const string RbAllowedTextPlaceHolder = "#RB_ALLOWED_TEXT";
			public const string RBOrderTitlePlaceHolder = "#ORDER_TITLE#";
			public const string OrderRadioGroupNamePlaceHolder = "#RB_ORDER_GROUP#";
			public const string RbNumberIdPlaceHolder = "#RB_NUMBER_ID#";
			public const string RbSizeIdPlaceHolder = "#RB_SIZE_ID#";
			public const string RbNumberCheckedPlaceHolder = "#RB_NUMBER_CHECKED#";
			public const string RbSizeCheckedPlaceHolder = "#RB_SIZE_CHECKED#";
			public const string RbNumberTextPlaceHolder = "#RB_NUMBER_TEXT";
			public const string RbSizeTextPlaceHolder = "#RB_SIZE_TEXT";
			public const string RelatedTitlePlaceHolder = "#RELATED_TITLE#";
			public const string SidebarPlaceHolder = "#SIDE_BAR_SEGMENT#";
			public const string LinkHiddenInputNamePlaceHolder = "#HIDDEN_INPUT_NAME#";
			public const string LinkTitlePlaceHolder = "#LINK_TITLE#";
			public const string LinkReferencePlaceHolder = "#LINK_REFERENCE#";
	    }

		/// <summary>
		/// Must match the section ids in sidebarXmlFragment_; PredicateSideBarBuilder.GetPredicate
		/// looks predicates up by these ids.
		/// </summary>
		private abstract class SectionId
		{
			public const string SizeSection = "SizeSection";
			public const string ThresholdSection = "ThresholdSection";
			public const string WriteSection = "WriteSection";
			public const string ReadSection = "ReadSection";
		}

		/// <summary>
		/// Must match the subsection ids in sidebarXmlFragment_, paired with the SectionId they sit
		/// under.
		/// </summary>
		private abstract class SubSectionId
		{
			public const string SizePred = "SizePred";
			public const string WritePred = "WritePred";
			public const string ReadPred = "ReadPred";
			public const string TotalSizePred = "TotalSizePred";
			public const string IncidentCountPred = "IncidentCountPred";
		}

		/// <summary>
		/// Byte multipliers, each 1024 times the previous one.
		/// </summary>
		private enum FileSizeUnits
		{
			B = 1,
			KB = 1024,
			MB = 1048576,
			GB = 1073741824
		}

		
		/// <summary>
		/// Only the member names are used, as DataTable and query column names; this code never
		/// uses the numbers as column ordinals. TotalFileSize is added last by FixFileSizeUnits_.
		/// </summary>
		private enum OUsIncidentsDataTableColumns
		{
			DN = 0,
			Name = 1,
			TotalCount = 2,
			TotalFileSize = 3,
			ComputersCount = 4,
			UsersCount = 5
		}

		/// <summary>
		/// Name plus TypeNCount columns. The names follow TypeCountColumnNameFormat, so Type1Count
		/// is the format applied to 1.
		/// </summary>
		private enum OUsChartDataTableColumns
		{
			Name = 0,
			Type1Count = 1,
			Type2Count = 2,
			Type3Count = 3,
			Type4Count = 4,
			Type5Count = 5
		}

		/// <summary>
		/// Column names of the per-user table. The select aliases its size sum as TempSizeColumn,
		/// and FixFileSizeUnits_ replaces it with TotalFileSize.
		/// </summary>
		private enum UsersIncidentsDataTableColumns
		{
			Name = 0,
			TotalCount = 1,
			TotalFileSize = 2,
			ComputersCount = 3
		}

		/// <summary>
		/// Codes the chart queries fold FileOperation into: Read is 0 and Write is 1.
		/// GenerateCaptionsList_ compares the operation part of a subtype against "0" to choose the
		/// read caption.
		/// </summary>
		private enum Operations 
		{
			Read,
			Write
		}

		/// <summary>
		/// View that every query in this class selects from.
		/// </summary>
		private const string DataEventsTableName = "dataeventsview";

		private const int DefaultMaxSubtypes = 5;
		private const int DefaultMaxBars = 10;
		/// <summary>
		/// Joins operation and file type into one subtype key in SQL. GenerateCaptionsList_ splits
		/// on it again.
		/// </summary>
		private const char SubTypeSeparator = '~';
		private const int DefaultMaxRowsMinimized = 40;
		private const int DefaultMaxRows = 1000;
		/// <summary>
		/// Element under the filter's settings node that carries the numeric TablesStates value.
		/// </summary>
		private const string TablesStatesXmlTag = "tablesstates";

		private const string SidebarID = "incidentssb";

		/// <summary>
		/// Alias for the raw byte sum in both table queries. The TotalSizePred subsection in
		/// sidebarXmlFragment_ names this column, so the threshold filter can act on the grouped
		/// result.
		/// </summary>
		private const string TempSizeColumn = "TempSizeColumn";

		// To comply with security incident reports html

		private const string ExpectedOUsIncidentsDataTableName = "OUsIncidents";
		/// <summary>
		/// The table names and the dataset name are the ones the layout expects to bind to.
		/// </summary>
		private const string ExpectedOUsChartDataTableName = "OUsChart";
		private const string ExpectedUsersIncidentsDataTableName = "UsersIncidents";
		private const string ExpectedDataSetName = "SecurityIncidentsCausersReportDS";
		private const string TypeCountColumnNameFormat = "Type{0}Count";
		
		#region Private's members

		/// <summary>
		/// Reset on every GenerateReportDocument call. The initial value only matters if HTML is
		/// built before a document is generated.
		/// </summary>
		private RadioButtonsStates rbState_ = RadioButtonsStates.BlockedSelected;
		private RadioButtonsOrderStates rbOrderState_;
		/// <summary>
		/// Created in GenerateReportDocument from the specific filter. Later steps ask it for
		/// predicates by section and subsection id and render it into the controls frame, so it
		/// must exist before those steps run.
		/// </summary>
		private PredicateSideBarBuilder sidebarBuilder_;

		/// <summary>
		/// Sidebar definition passed through string.Format. Both {0} slots receive the default
		/// state of the Read and Write checkboxes, so any other literal brace added here would have
		/// to be doubled.
		/// </summary>
		private const string sidebarXmlFragment_ = 
			"<sideBarBuilder id=\"incidentssb\">" +
			"<!--Avoid spaces in hide-->" +
			"  <section id=\"SizeSection\" titleKey=\"FilesSizeTitle\" type=\"\">" +
			"      <subsection id=\"SizePred\" text=\"RestrictionText\" text2=\"Unit\" predType=\"Caltavex.Backend.Server.Reporting.StorageSizeBasedPredicator\" predAssembly=\"Backend.Server\" " +
			"          control=\"CheckedTextBox\" column=\"FileSize\" baseUnit=\"MegaByte\" binOp=\"GT\" default=\"false\" default2=\"1\"/>" +
			"  </section>" +
			"  <section id=\"ThresholdSection\" titleKey=\"ThresholdTitle\" type=\"\">" +
			"      <subsection id=\"IncidentCountPred\" text=\"RestrictionText\" text2=\"Incidents\" predType=\"Caltavex.Backend.Server.Reporting.TextBasedPredicator\" predAssembly=\"Backend.Server\" " +
			"          control=\"CheckedTextBox\" column=\"TotalCount\" baseUnit=\"MegaByte\" binOp=\"GT\" default=\"false\" default2=\"5\"/>" +
			"      <subsection id=\"TotalSizePred\" text=\"RestrictionText\" text2=\"ThresholdUnits\" predType=\"Caltavex.Backend.Server.Reporting.StorageSizeBasedPredicator\" predAssembly=\"Backend.Server\" " +
			"          control=\"CheckedTextBox\" column=\"TempSizeColumn\" baseUnit=\"MegaByte\" binOp=\"GT\" default=\"false\" default2=\"10\"/>" +
			"  </section>" +
			"  <section id=\"WriteSection\" titleKey=\"WriteTitle\" type=\"Collapsable, Checkbox\">" +
			"      <subsection id=\"WritePred\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\"" +
			"          control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinFileTypeGroups\" enumAssembly=\"Common\" hide=\"Unspecified\" column=\"FileType\" logScope=\"Write,WriteEncrypted,WriteEncryptedRemote,Burning,BurningUnencrypted\" scopeColumn =\"FileOperation\" scopeEnumType = \"Caltavex.Common.Events.Event+FileOperations\" scopeEnumAssembly =\"Common\" default=\"{0}\"/>" +
			"  </section>" +
			"  <section id=\"ReadSection\" titleKey=\"ReadTitle\" type=\"Collapsable, Checkbox\">" +
			"      <subsection id=\"ReadPred\" text=\"\" predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\"" +
			"          control=\"Checkbox\" enumType=\"Caltavex.Common.Policy.RawBuiltinFileTypeGroups\" enumAssembly=\"Common\" hide=\"Unspecified\" column=\"FileType\" logScope=\"Read,ReadEncrypted,ReadEncryptedRemote\"  scopeColumn =\"FileOperation\" scopeEnumType = \"Caltavex.Common.Events.Event+FileOperations\" scopeEnumAssembly =\"Common\" default=\"{0}\"/>" +
			"  </section>" +
			"</sideBarBuilder>";
		
		#endregion Private's members

		#region Public's methods

		/// <summary>
		/// base.InitGenerator runs first; the reads below use the config_ and cultureInfo_ fields
		/// it holds. A missing attribute falls back to its default, but a non-numeric value makes
		/// Convert.ToInt32 throw.
		/// </summary>
		public override void InitGenerator(Tracer tracer, IReportLayout layout, string description, XmlElement config)
		{
			base.InitGenerator(tracer, layout, description, config);

            // Default 10: the chart keeps this many bars, and SummarizePivotTable folds the rest
            // into the "Other" label.
            maxBars_ = Convert.ToInt32(XmlUtils.GetAttributeValue(
				config_, ConfigItems.maxBars.ToString(), DefaultMaxBars.ToString(), false));

			maxSubtypes_ = Convert.ToInt32(XmlUtils.GetAttributeValue(
				config_, ConfigItems.maxSubtypes.ToString(), DefaultMaxSubtypes.ToString(), false));

			// Default 40: row cap for a table shown minimized. htmlLayoutItemCreated_ also uses it
			// as the minimum row count before offering expand.
			maxRowsMinimized_ = Convert.ToInt32(XmlUtils.GetAttributeValue(
				config_, ConfigItems.maxRowsMinimized.ToString(), DefaultMaxRowsMinimized.ToString(), false));

			// The maximized (HTML) and export caps both default to 1000. GenerateReportDocument
			// chooses between them from limitedFormat.
			maxRowsMaximized_ = Convert.ToInt32(XmlUtils.GetAttributeValue(
				config_, ConfigItems.maxRowsMaximized.ToString(), DefaultMaxRows.ToString(), false));

			maxRowsExport_ = Convert.ToInt32(XmlUtils.GetAttributeValue(
				config_, ConfigItems.maxRowsExport.ToString(), DefaultMaxRows.ToString(), false));

			// Used only by FixFileSizeUnits_ to format byte totals in the current culture.
			eventLocalizer_ = new EventLocalizer(cultureInfo_);
		}

		/// <summary>
		/// Writes three files to the folder of filePath: the main page, the report frame made by
		/// the layout, and the controls frame. The report frame is rendered before the controls
		/// frame because the controls frame embeds sidebarBuilder_, which GenerateReportDocument
		/// creates.
		/// </summary>
		public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
		{
			try
			{
				// main html content

				StringBuilder mainHtmlContent = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);

				// Frame widths are percentages. For example, controlsFrameWidth_ 25 gives a report
				// frame of 75.
				int reportFrameSize = 100 - controlsFrameWidth_;

				mainHtmlContent.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
				mainHtmlContent.Replace("#REPORT_SIZE#", reportFrameSize.ToString());
				mainHtmlContent.Replace("#BORDER_SIZE#", "5");

				// config content is write dynamically since there are parts which are depend on header html generators

				File.WriteAllText(filePath, mainHtmlContent.ToString(), System.Text.Encoding.UTF8);

				// report html
				//
				
				string reportsFramePath = Path.Combine(Path.GetDirectoryName(filePath), 
					ProtectorReport.ReportsFrameName + HTML_EXTENSION_);

				// HTML output always uses the maximized row cap. The boolean result is ignored, so
				// the layout still renders with its no-results caption when there is no data.
				GenerateReportDocument(filter, true, dbMng);

				// The handler is attached only while GenerateHtml runs, so each item link built
				// during rendering reads this run's dsResults_, subTreesDict_ and tablesState_.
				reportLayout_.HtmlLayoutItemCreated += htmlLayoutItemCreated_; 
				reportLayout_.GenerateHtml(reportsFramePath);
				reportLayout_.HtmlLayoutItemCreated -= htmlLayoutItemCreated_;

				ReportingUtils.PlantInReportHtmlHead(reportsFramePath, filter, null); // For resize table
				ReportingUtils.AlignHtmlToCenter(reportsFramePath); 

				// Must follow GenerateHtml and the head and centering edits, because it rewrites
				// the frame file they produced.
				PlantRelatedLink_(reportsFramePath);
				
				// specific html
				//

				string specificControlsFramePath = Path.Combine(Path.GetDirectoryName(filePath),
					ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);

				// Fills the controls frame from the state that GenerateReportDocument parsed, so
				// the radios show the choices this report was built with.
				StringBuilder specificFrameContent = new StringBuilder(SpecificFrame.SpecificFrameBody);

				specificFrameContent.Replace(SpecificFrame.TitlePlaceHolder, LocalizationUtils.GetString(resourceManager_, 
					Strings.SecurityIncidentsCausersReport_SpecificFrameTitle));

				specificFrameContent.Replace(SpecificFrame.DescriptionPlaceHolder, LocalizationUtils.GetString(resourceManager_, 
					Strings.SecurityIncidentsCausersReport_SpecificFrameDescription));

				specificFrameContent.Replace(SpecificFrame.RBTitlePlaceHolder, 
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ProtectorSecurityAction));

				specificFrameContent.Replace(SpecificFrame.ActionsRadioGroupNamePlaceHolder,
					SpecificControlsIds.RadioButtonsActionsGroupName);

				specificFrameContent.Replace(SpecificFrame.RbAllIdPlaceHolder, SpecificControlsIds.RadioButtonAllActionsId);
				specificFrameContent.Replace(SpecificFrame.RbBlockedIdPlaceHolder, SpecificControlsIds.RadioButtonBlockedActionsId);
				specificFrameContent.Replace(SpecificFrame.RbAllowedIdPlaceHolder, SpecificControlsIds.RadioButtonAllowedActionsId);

				// rbState_ holds one enum value, so exactly one action radio receives the checked
				// attribute. The other two get an empty string.
				specificFrameContent.Replace(SpecificFrame.RbAllCheckedPlaceHolder,
					rbState_ == RadioButtonsStates.AllSelected? "checked" : string.Empty);

				specificFrameContent.Replace(SpecificFrame.RbBlockedCheckedPlaceHolder,
					rbState_ == RadioButtonsStates.BlockedSelected? "checked" : string.Empty);

				specificFrameContent.Replace(SpecificFrame.RbAllowedCheckedPlaceHolder,
					rbState_ == RadioButtonsStates.AllowedSelected? "checked" : string.Empty);

				specificFrameContent.Replace(SpecificFrame.RbAllTextPlaceHolder,
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_RbAllText));
				specificFrameContent.Replace(SpecificFrame.RbBlockedTextPlaceHolder,
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_RbBlockedText));
				specificFrameContent.Replace(SpecificFrame.RbAllowedTextPlaceHolder,
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_RbAllowedText));

				// Order buttons
				specificFrameContent.Replace(SpecificFrame.RBOrderTitlePlaceHolder, 
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ProtectorSecurityOrderBy));

				specificFrameContent.Replace(SpecificFrame.OrderRadioGroupNamePlaceHolder,
					SpecificControlsIds.RadioButtonsOrderGroupName);

				specificFrameContent.Replace(SpecificFrame.RbNumberIdPlaceHolder, SpecificControlsIds.RadioButtonOrderNumberId);
				specificFrameContent.Replace(SpecificFrame.RbSizeIdPlaceHolder, SpecificControlsIds.RadioButtonOrderSizeId);

				// Same rule for the order group: NumberSelected and SizeSelected are mutually
				// exclusive.
				specificFrameContent.Replace(SpecificFrame.RbNumberCheckedPlaceHolder,
					rbOrderState_ == RadioButtonsOrderStates.NumberSelected ? "checked" : string.Empty);

				specificFrameContent.Replace(SpecificFrame.RbSizeCheckedPlaceHolder,
					rbOrderState_ == RadioButtonsOrderStates.SizeSelected? "checked" : string.Empty);

				specificFrameContent.Replace(SpecificFrame.RbNumberTextPlaceHolder,
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_RbOrderNumberText));
				specificFrameContent.Replace(SpecificFrame.RbSizeTextPlaceHolder,
					LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_RbOrderSizeText));

				// side bar
				specificFrameContent.Replace(SpecificFrame.SidebarPlaceHolder, sidebarBuilder_.ToHtml());
				
				// The related-report section links to the separator followed by "RelatedLink1".
				// That matches the id of the hidden input that PlantRelatedLink_ puts into the
				// report frame.
				specificFrameContent.Replace(SpecificFrame.RelatedTitlePlaceHolder, LocalizationUtils.GetString(resourceManager_, 
					Strings.SecurityIncidentsCausersReport_RelatedReportsTitle));

				specificFrameContent.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder, ProtectorReport.DrillDownDataSeperator + "RelatedLink1");
				specificFrameContent.Replace(SpecificFrame.LinkTitlePlaceHolder, LocalizationUtils.GetString(resourceManager_,
					Strings.SecurityIncidentsCausersFileReport_RelatedReportName));

				// Wraps the filled body in the shared SpecificHtml page through its #BODY# token.
				StringBuilder accessFileFramContent = new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);

				accessFileFramContent.Replace("#BODY#", specificFrameContent.ToString());

				File.WriteAllText(specificControlsFramePath, accessFileFramContent.ToString(), Encoding.UTF8);
			}

			catch (Exception ex)
			{
				// Any failure is logged and rethrown as SOperationAbortedException, which carries
				// the original exception.
				tracer_.Error(ex, "GenerateHtmlReport failed");
				throw SOperationAbortedException.FromException(ex);
			}
		}

		/// <summary>
		/// Parses the filter, stores the per-run state, runs the queries and hands captions and
		/// data to the layout. Returns false when no data was found. The layout still receives the
		/// captions and a null datasource in that case.
		/// </summary>
		public override bool GenerateReportDocument(string filter, bool limitedFormat, DBManager dbMng)
		{
			try
			{
				// The common and specific nodes are fetched with the flag set to true. Settings is
				// fetched with false and null-checked, so it may be absent.
				XmlDocument filterDocument = XmlUtils.LoadXml(filter, true);
				XmlElement filterRootElement = filterDocument.DocumentElement;
				XmlElement commonFilter = (XmlElement)XmlUtils.GetNode(filterRootElement, "common", true);
				XmlElement specificFilter = (XmlElement)XmlUtils.GetNode(filterRootElement, "specific", true);
				
				// Settings

				XmlElement settingsNode = (XmlElement)XmlUtils.GetNode(filterRootElement, "settings", false);

				// Per-run state is reset before settings are read, so a previous run's table state
				// or overflow flags cannot carry over.
				tablesState_ = TablesStates.BothMinimized;
				isOUsTableOverMax_ = false;
				isUsersTableOverMax_ = false;

				if (settingsNode != null && settingsNode.HasChildNodes)
				{
					// Tables states
					XmlElement tablesStatesNode = (XmlElement)XmlUtils.GetNode(settingsNode, TablesStatesXmlTag, false);

					if (tablesStatesNode != null)
					{
						try
						{
							// For example, "1" becomes OUsMaximized. A non-numeric value is only
							// traced, and the tables stay BothMinimized.
							tablesState_ = (TablesStates)Convert.ToInt32(tablesStatesNode.InnerText);
						}
						catch (Exception ex)
						{
							// Errorous integer value
							// Semi-fail, tables will be displayed by default settings
							tracer_.Warning(ex, "received bad value for TablesStates - tables will be displayed by default settings");
						}
					}
				}
				
				// When the specific filter is empty, the sidebar's {0} defaults become "True", so
				// on a first run the Read and Write checkboxes start checked.
				bool doc = !specificFilter.HasChildNodes;
				string sidebarXmlString = string.Format(sidebarXmlFragment_, doc.ToString());

				XmlDocument xmlDocument = XmlUtils.LoadXml(sidebarXmlString, true);

				// The builder reads the user's current sidebar values from specificFilter, and
				// predicates later come from it by section and subsection id.
				sidebarBuilder_ = new PredicateSideBarBuilder(xmlDocument, dbMng.QueryBuilder, specificFilter, tracer_,
					resourceManager_);

				XmlNode containersFilter = commonFilter.SelectSingleNode("containers");
				XmlNode timeFilter = commonFilter.SelectSingleNode("timeFrame");

				// security 

				XmlNode node = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonAllActionsId);
				
				if (node != null && node.InnerText.ToLower() == bool.TrueString.ToLower())
				{
					rbState_ = RadioButtonsStates.AllSelected;
				}
				else
				{
					node = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonAllowedActionsId);
					
					if (node != null && node.InnerText.ToLower() == bool.TrueString.ToLower())
					{
						rbState_ = RadioButtonsStates.AllowedSelected;
					}
					else
					{
						rbState_ = RadioButtonsStates.BlockedSelected;
					}
				}
				
				// Sorting is by size only when the size radio reads "true"; otherwise it is by
				// incident count.
				node = specificFilter.SelectSingleNode(SpecificControlsIds.RadioButtonOrderSizeId);

				if (node != null && node.InnerText.ToLower() == bool.TrueString.ToLower())
				{
					rbOrderState_ = RadioButtonsOrderStates.SizeSelected;
				}
				else
				{
					rbOrderState_ = RadioButtonsOrderStates.NumberSelected;
				}

				Dictionary<string, string> chartColumnsToTypes = null;
				IList<string> parentsNames = null;

				// HTML output (limitedFormat) uses maxRowsMaximized_ and exports use
				// maxRowsExport_. Both outs come back null when the result is null.
				dsResults_ = selectReportDataSet_(containersFilter, timeFilter, dbMng, out chartColumnsToTypes, out parentsNames, limitedFormat ? maxRowsMaximized_ : maxRowsExport_);
				
				if (dsResults_ != null)
				{
					// Add columns for chart 

					int startCounter = dsResults_.Tables[ExpectedOUsChartDataTableName].Columns.Count;
					while (dsResults_.Tables[ExpectedOUsChartDataTableName].Columns.Count < maxSubtypes_ + 1)
					{
						dsResults_.Tables[ExpectedOUsChartDataTableName].Columns.Add(
							new DataColumn(string.Format(TypeCountColumnNameFormat, startCounter++), typeof(int)));
					}

					// Maps each subtree's first entry to the whole subtree. htmlLayoutItemCreated_
					// uses it to build drill-down container lists. A repeated first entry makes
					// Dictionary.Add throw, and the catch below wraps that.
					subTreesDict_ = new Dictionary<string, IList>();
                    IList<IList> subTreesList = ReportingUtils.GetSubTrees(containersFilter.InnerText);

					string currDN = null;

					foreach (IList subTree in subTreesList)
					{
						currDN = Convert.ToString(subTree[0]);
						subTreesDict_.Add(currDN, subTree);
					}
				}

				// Captions are built even when dsResults_ is null, so chartColumnsToTypes and
				// parentsNames can be null here.
				IDictionary captionsObject = GenerateCaptionsList_(chartColumnsToTypes, parentsNames,
					containersFilter.InnerText, timeFilter, dbMng, limitedFormat ? maxRowsMaximized_ : maxRowsExport_);

				reportLayout_.SetLocalizedCaptions(captionsObject);
				reportLayout_.SetReportDatasource(dsResults_);

				if (dsResults_ == null)
				{
					return false;
				}
			}

			catch (SOperationAbortedException)
			{
				throw;
			}

			catch (Exception ex)
			{
				tracer_.Error(ex, "GenerateReportDocument failed");
				throw SOperationAbortedException.FromException(ex);
			}

			return true;
		}

		/// <summary>
		/// This generator reports no dependencies and returns null.
		/// </summary>
		public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
		{
			return null;
		}

		#endregion

		#region Private's methods

		/// <summary>
		/// Builds the shared event filter, then the three tables. It returns null, with both outs
		/// null, when the sidebar selects no read or write kind, or when the chart or the users
		/// table comes back empty. The per-container incidents table has no such check.
		/// </summary>
		private DataSet selectReportDataSet_(XmlNode containersFilter, XmlNode timeFilter, DBManager dbMng, out Dictionary<string, string> chartColumnsToTypes, 
			out IList<string> parentsNames, int maxRowsMaximized)
		{
			try
			{
				DataSet resDataSet = new DataSet(ExpectedDataSetName);

				IQueryBuilder qb = dbMng.QueryBuilder;

				// Covers the action radio, the size sidebar option and the read/write file-type
				// choices. Time and containers are added separately by each table builder.
				IPredicate sidebarPredicates = GetSidebarPredicate_(qb);

				if (sidebarPredicates == null)
				{
					chartColumnsToTypes = null;
					parentsNames = null;
					return null; // nothing to search for
				}

				// Combined with the sidebar conditions so that every table query shares one
				// event-id bound.
				IPredicate maxEventIdPredicate = ReportingUtils.GetMaxEventIdPredicate(DataEventsTableName, FileEventsProperties.Id.ToString(), dbMng,
					tracer_);

				IPredicate fileTypePredicate = qb.BinaryPred(BinOperators.And,
					sidebarPredicates,
					maxEventIdPredicate);

				// Only events with a file size above zero are counted, which keeps the size totals
				// meaningful.
				IPredicate counterPredicate = qb.BinaryPred(BinOperators.GT, qb.ColumnName(FileEventsProperties.FileSize.ToString()),
					qb.Value(0));

				fileTypePredicate = qb.BinaryPred(BinOperators.And, fileTypePredicate, counterPredicate);
                    
				// OUsChart
				DataTable expectedOUsChartDataTable = getExpectedOUsChartDataTable_(
							containersFilter, timeFilter, dbMng, out chartColumnsToTypes, fileTypePredicate);

				if (expectedOUsChartDataTable == null || expectedOUsChartDataTable.Rows.Count == 0)
				{
					chartColumnsToTypes = null;
					parentsNames = null;
					return null;
				}

				// UsersIncidents
				DataTable expectedUsersIncidentsDataTable = getExpectedUsersIncidentsDataTable_(
						containersFilter, timeFilter, dbMng, fileTypePredicate, maxRowsMaximized);

				if (expectedUsersIncidentsDataTable == null || expectedUsersIncidentsDataTable.Rows.Count == 0)
				{
					chartColumnsToTypes = null;
					parentsNames = null;
					return null;
				}

				// Chart, per-container incidents and users tables are added in that order under
				// the dataset name the layout expects.
				resDataSet.Tables.Add(expectedOUsChartDataTable);
				resDataSet.Tables.Add(getExpectedOUsIncidentsDataTable_(
					containersFilter, timeFilter, dbMng, out parentsNames, fileTypePredicate, maxRowsMaximized));
				resDataSet.Tables.Add(expectedUsersIncidentsDataTable);
				resDataSet.DataSetName = ExpectedDataSetName;

				return resDataSet;
			}

			catch (SOperationAbortedException)
			{
				throw;
			}

			catch (Exception ex)
			{
				tracer_.Error(ex, "_selectReportDataSet failed");
				throw SOperationAbortedException.FromException(ex);
			}
		}

		/// <summary>
		/// Two-level query. The inner select takes FileType (when useFileType is set) and a folded
		/// FileOperation from the view under the filter. The outer select evaluates the caller's
		/// columns over that result, grouped by operation and, optionally, type. The caller's
		/// columns can therefore only refer to FileOperation, FileType and aggregates.
		/// </summary>
		private ISelect getExpectedOUsChartDataTableBaseSelect_(IList columns, IPredicate wherePred, IList containers, IQueryBuilder builder, bool useFileType)
		{
			List<IExpression> selectColumns = new List<IExpression>();

			if (useFileType)
			{
				selectColumns.Add(builder.ColumnName(FileEventsProperties.FileType.ToString()));
			}

			// if FileOperation is Read move all the file operations that are in the calculated 
			// list to read (otherwise write)

			selectColumns.Add(builder.ColumnExpression(builder.FuncIf(builder.BinaryPred(BinOperators.In, builder.ColumnName(FileEventsProperties.FileOperation.ToString()),
				builder.Set(
				new[]
					{
						builder.Value(Convert.ToInt64(Event.FileOperations.Create)),
						builder.Value(Convert.ToInt64(Event.FileOperations.Read)),
						builder.Value(Convert.ToInt64(Event.FileOperations.ReadEncrypted)),
						builder.Value(Convert.ToInt64(Event.FileOperations.Rename))
					})),
				// if
					builder.Value(Convert.ToInt64(Operations.Read)),
				// else
					builder.Value(Convert.ToInt64(Operations.Write))),
				FileEventsProperties.FileOperation.ToString()));

			IFromClause[] sourceTables = new[] { builder.FromClause(DataEventsTableName) };

			IPredicate fullFilterPred;

			// An event belongs to the containers when its user is among their users or its client
			// is among their computers. With no containers, only wherePred applies.
			if (containers != null && containers.Count > 0)
			{
				IPredicate andCond = PredicateUtils.CombinePredicates(
					builder,
					PredicateUtils.CreateInSetPredicate(builder, FileEventsProperties.UserName.ToString(),
						DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, containers)),
					PredicateUtils.CreateInSetPredicate(builder, FileEventsProperties.ClientName.ToString(),
						DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, containers)),
					BinOperators.Or);

				// create full filter predicate
				fullFilterPred = PredicateUtils.CombinePredicates(
					builder,
					wherePred,
					andCond,
					BinOperators.And);
			}
			else
			{
				fullFilterPred = wherePred;
			}

			//* First, preform initial select of file operation, file type
			ISelect initialSelect = 
				builder.Select(selectColumns, sourceTables, fullFilterPred, null, null);

			// The inner select becomes derived table s1, so the fold result is grouped under the
			// FileOperation name.
			sourceTables = new[] {builder.FromClause(initialSelect, "s1")};
			List<IColumnName> groupByColumns = new List<IColumnName>();
			groupByColumns.Add(builder.ColumnName(FileEventsProperties.FileOperation.ToString()));

			if (useFileType)
			{
				groupByColumns.Add(builder.ColumnName(FileEventsProperties.FileType.ToString()));
			}

			return builder.Select(
				columns,
				sourceTables,
				null,
				null,
				groupByColumns);
		}

		/// <summary>
		/// First finds the distinct operation~type subtypes across all containers and maps each one
		/// to a TypeNCount column. Then, for each subtree, it counts events per subtype, moves each
		/// count into its column, and sums them by container name. The rows are gathered, reduced
		/// to maxBars_ with an "Other" row, and named OUsChart.
		/// </summary>
		private DataTable getExpectedOUsChartDataTable_(
			XmlNode containersFilter,
			XmlNode timeFilter,
			DBManager dbManager,
			out Dictionary<string, string> columnsToTypes,
			IPredicate andCond)
		{
			
			IQueryBuilder builder = dbManager.QueryBuilder;

			IPredicate timeFramePred = ReportingUtils.GetTimeFramePredicate(builder,
				FileEventsProperties.TimeStamp.ToString(),
				timeFilter as XmlElement);

			IPredicate fullFilterPred = PredicateUtils.CombinePredicates(builder,
				timeFramePred,
				andCond,
				BinOperators.And);

			IList containers = null;

			columnsToTypes = new Dictionary<string, string>();
			DataTable resTable = null;

			// Columns select list
			List<IExpression> columns = new List<IExpression>();

			// Builds the subtype key by concatenating operation, '~' and file type, with a space
			// standing in for a null part. For example, folded operation 0 with file type 3 gives
			// "0~3".
			columns.Add(
				builder.ColumnExpression(
				builder.FuncConcat(
					new IExpression[]
						{
							builder.FuncIf(
							builder.UnaryPred(UnOperators.IsNull, builder.ColumnName(FileEventsProperties.FileOperation.ToString())),
							builder.Value(" "),
							builder.ColumnName(FileEventsProperties.FileOperation.ToString())),

							builder.Value(SubTypeSeparator.ToString()),

							builder.FuncIf(
							builder.UnaryPred(UnOperators.IsNull, builder.ColumnName(FileEventsProperties.FileType.ToString())),
							builder.Value(" "),
							builder.ColumnName(FileEventsProperties.FileType.ToString()))
						}),
						"subtype"));

			//* containers, String to list parsing, select generation, etc
			if (containersFilter.InnerText != string.Empty)
			{
				// The first pass uses the unified tree of all containers. With empty container
				// text, containers stays null and no container restriction is applied.
				containers = ReportingUtils.GetUnifiedTree(containersFilter.InnerText);
			}

			ISelect initialSelect = 
				getExpectedOUsChartDataTableBaseSelect_(columns, fullFilterPred, containers, builder, true);

			DataTable initialTable = ReportingUtils.SafeRunDbSelect(dbManager, initialSelect, tracer_);

			// One row per distinct (operation, type) group. This count decides which column layout
			// follows.
			int subtypesCount = initialTable.Rows.Count;

			// now create the columns and the maps between the columns and the types
			// columns don't have to mach subtype, they have a name that is in the
			// format of Type"index" Count. We'll have to do the matching between
			// indexes and types manually
			ArrayList finalTableColumns = new ArrayList();
			finalTableColumns.Add(
				builder.ColumnName(OUsChartDataTableColumns.Name.ToString()));

			// asume (common) normal form - less than or equal to 5 rows
			if (subtypesCount <= maxSubtypes_)
			{
				// For example, rows "0~3" and "1~3" with maxSubtypes_ 5 map Type1Count to "0~3"
				// and Type2Count to "1~3". Each pivot column keeps count on a matching row and
				// null otherwise.
				for (int i = 0; i < subtypesCount; i++)
				{
					string subtype = initialTable.Rows[i][0].ToString();

					string currentColumn = string.Format(TypeCountColumnNameFormat, i + 1);

					columnsToTypes[currentColumn] = subtype;

					finalTableColumns.Add(
							 builder.ColumnExpression(
						builder.FuncIf(builder.BinaryPred(BinOperators.EQ, builder.ColumnName("subtype"),
							builder.Value(subtype)),
							builder.ColumnName("count"),
							builder.Value(null)), currentColumn));
				}
			}

			else // check if this is a special case with Read\Write without any subtype (low privilege) set
			{
				// With more subtypes than maxSubtypes_, the chart falls back to two columns keyed
				// "0" and "1", with no separator. GenerateCaptionsList_ recognises this by a split
				// length of 1.
				columnsToTypes[OUsChartDataTableColumns.Type1Count.ToString()] = Convert.ToInt64(Operations.Read).ToString();
				columnsToTypes[OUsChartDataTableColumns.Type2Count.ToString()] = Convert.ToInt64(Operations.Write).ToString();

				finalTableColumns.Add(
					builder.ColumnExpression(
						builder.FuncIf(builder.BinaryPred(BinOperators.EQ, builder.ColumnName("subtype"),
							builder.Value(Convert.ToInt64(Operations.Read))),
							builder.ColumnName("count"),
							builder.Value(null)), OUsChartDataTableColumns.Type1Count.ToString()));


				finalTableColumns.Add(
					builder.ColumnExpression(
						builder.FuncIf(builder.BinaryPred(BinOperators.EQ, builder.ColumnName("subtype"),
							builder.Value(Convert.ToInt64(Operations.Write))),
							builder.ColumnName("count"),
							builder.Value(null)), OUsChartDataTableColumns.Type2Count.ToString()));
			}

			// The outer select sums each mapped TypeNCount column under its own name, one entry
			// per key in columnsToTypes.
			ArrayList finalColumns = new ArrayList();

			finalColumns.Add(
				builder.ColumnName(OUsChartDataTableColumns.Name.ToString()));

			foreach (KeyValuePair<string, string> kvp in columnsToTypes)
			{
				finalColumns.Add(
					builder.ColumnExpression(builder.FuncSum(builder.ColumnName(kvp.Key)), kvp.Key));
			}

			// One query per subtree, so each top container yields its own chart row.
			IList<IList> subTreesList = ReportingUtils.GetSubTrees(containersFilter.InnerText);

			foreach (IList currContainers in subTreesList)
			{
				columns = new List<IExpression>();

				// Name comes from the subtree's first entry, converted to UInt32, so entries must
				// be numeric.
				columns.Add(
					DBDomainManagerDataSource.BuildContainerNameSelectExpression(builder, Convert.ToUInt32(currContainers[0]),
						OUsChartDataTableColumns.Name.ToString()));

				columns.Add(
					builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")),
						"count"));

				// select subteype from initial select (untion strings)
				if (subtypesCount <= maxSubtypes_)
				{
					columns.Add(
						builder.ColumnExpression(
						builder.FuncConcat(
							new IExpression[]
								{
									builder.FuncIf(
									builder.UnaryPred(UnOperators.IsNull, builder.ColumnName(FileEventsProperties.FileOperation.ToString())),
									builder.Value(" "),
									builder.ColumnName(FileEventsProperties.FileOperation.ToString())),
									builder.Value(SubTypeSeparator.ToString()),
									builder.FuncIf(
									builder.UnaryPred(UnOperators.IsNull, builder.ColumnName(FileEventsProperties.FileType.ToString())),
									builder.Value(" "),
									builder.ColumnName(FileEventsProperties.FileType.ToString()))
								}),
						"subtype"));
				}
				else // check if this is a special case with Read\Write without any subtype (low privilege) set
				{
					columns.Add(
						builder.ColumnName(FileEventsProperties.FileOperation.ToString(), "subtype"));
				}

				//* Second select
				//*		preform calculation of containers for each file type (instead of contatining container name)
				ISelect secondSelect = 
					getExpectedOUsChartDataTableBaseSelect_(columns, fullFilterPred, currContainers, builder, true);

				IFromClause[] sources = new[] { builder.FromClause(secondSelect, "s1") };

				//* Pivot select
				//*		place each count in the column of its type
				ISelect finalSelect = builder.Select(finalTableColumns, sources, null, null, null);

				sources = new[] { builder.FromClause(finalSelect, "s2") };
				IColumnName[] finalGroupByCols = new[]
					{
						builder.ColumnName(OUsChartDataTableColumns.Name.ToString()),
					};

				//* Final select
				//*		sum all types according to "types" found is the initial step (possibliy 5, or as the chart is situated)
				ISelect finalSelect2 = builder.Select(finalColumns, sources, null, null, finalGroupByCols);

				DataTable currentTable = ReportingUtils.SafeRunDbSelect(dbManager, finalSelect2, tracer_);
				
				// The first non-empty result supplies the table and its schema. Each later subtree
				// adds only its first row, and subtrees with no rows add nothing.
				if (currentTable.Rows.Count > 0)
				{
					if (resTable == null)
					{
						resTable = currentTable.Copy();
					}
					else
					{
						resTable.ImportRow(currentTable.Rows[0]);
					}
				}
				currentTable.Dispose();
			}

			// If no subtree produced rows, null is returned, and selectReportDataSet_ treats that
			// as no data.
			if (resTable != null)
			{
				ReportingUtils.SummarizePivotTable(ref resTable, columnsToTypes.Keys,
					OUsChartDataTableColumns.Name.ToString(), LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_Other),
					maxBars_);
				
				resTable.TableName = ExpectedOUsChartDataTableName;
			}

			initialTable.Dispose();
			return resTable;
		}
		
		/// <summary>
		/// Groups filtered events by user name, with incident count, byte sum in TempSizeColumn and
		/// distinct computer count. Sidebar thresholds apply, the table is trimmed to the row cap
		/// for the current state, sorted, and the byte sum is turned into TotalFileSize text.
		/// </summary>
		private DataTable getExpectedUsersIncidentsDataTable_(XmlNode containersFilter, XmlNode timeFilter, DBManager dbManager,
			IPredicate andCond, int maxRowsMaximized)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;

			IPredicate timeFramePred = ReportingUtils.GetTimeFramePredicate(builder, FileEventsProperties.TimeStamp.ToString(),
				timeFilter as XmlElement);

			IPredicate fullFilterPred = PredicateUtils.CombinePredicates(builder, timeFramePred, andCond, BinOperators.And);

			IPredicate andPred = null;

			// Unlike the chart and OU queries, users are drawn from the unified tree of all
			// containers, not per subtree.
			if (containersFilter.InnerText != string.Empty)
			{
				IList containers = ReportingUtils.GetUnifiedTree(containersFilter.InnerText);

				IPredicate containersPred = PredicateUtils.CombinePredicates(builder,
					PredicateUtils.CreateInSetPredicate(builder, FileEventsProperties.UserName.ToString(),
						DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, containers)),
					PredicateUtils.CreateInSetPredicate(builder, FileEventsProperties.ClientName.ToString(),
						DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, containers)),
					BinOperators.Or);

				andPred = PredicateUtils.CombinePredicates(builder, fullFilterPred, containersPred, BinOperators.And);
			}
			else
			{
				andPred = fullFilterPred;
			}

			ISelect initialSelect = builder.Select(
				new IExpression[]
					{
						builder.ColumnName(FileEventsProperties.UserName.ToString(),
							UsersIncidentsDataTableColumns.Name.ToString()),

						builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")),
							UsersIncidentsDataTableColumns.TotalCount.ToString()),

						builder.ColumnExpression(builder.FuncSum(builder.ColumnName(FileEventsProperties.FileSize.ToString())),
							TempSizeColumn),

						builder.ColumnExpression(
							builder.FuncCount(
							builder.FuncDistinct(
							builder.ColumnName(FileEventsProperties.ClientName.ToString()))),
							UsersIncidentsDataTableColumns.ComputersCount.ToString())
					},
				new IFromClause[] { builder.FromClause(DataEventsTableName) },
				andPred,
				null,
				new IColumnName[] { builder.ColumnName(FileEventsProperties.UserName.ToString()) });

			// The count and total-size thresholds refer to the TotalCount and TempSizeColumn
			// aliases. That is why, when present, they filter an outer select over the grouped
			// query t1.
			IPredicate fullIncidentsPredicate = 
				PredicatorUtils.CombinePredicates(builder, 
					sidebarBuilder_.GetPredicate(SectionId.ThresholdSection, SubSectionId.IncidentCountPred), 
					sidebarBuilder_.GetPredicate(SectionId.ThresholdSection, SubSectionId.TotalSizePred), BinOperators.And);
		
			ISelect secondSelect;

			DataTable summerizedDataTable;

			// When the combined threshold is null, the grouped query runs unfiltered.
			if (fullIncidentsPredicate != null)
			{
				secondSelect = builder.Select(builder.AllColumns, new[] { builder.FromClause(initialSelect, "t1") },
					fullIncidentsPredicate, null, null);

				summerizedDataTable = ReportingUtils.SafeRunDbSelect(dbManager, secondSelect, tracer_);
			}
			else
			{
				summerizedDataTable = ReportingUtils.SafeRunDbSelect(dbManager, initialSelect, tracer_);
			}

			// Summarizing Rows - "Others" is computed in client side, normal order is users having higher numbers of file incidents
			IList hideValuesPostSelectionCols = new[] { UsersIncidentsDataTableColumns.TotalCount.ToString()};

			int maxRowsToShow = 0;

			// The users table gets maxRowsMaximized unless the OU table is maximized, in which
			// case it gets maxRowsMinimized_. For example, 1200 users against a 1000 cap sets
			// isUsersTableOverMax_.
			switch (tablesState_)
			{
				case TablesStates.BothMinimized:
					maxRowsToShow = maxRowsMaximized;

					if (summerizedDataTable.Rows.Count > maxRowsMaximized)
					{
						isUsersTableOverMax_ = true;
					}
					break;
				case TablesStates.UsersMaximized:
					maxRowsToShow = maxRowsMaximized;

					if (summerizedDataTable.Rows.Count > maxRowsMaximized)
					{
						isUsersTableOverMax_ = true;
					}
					break;
				case TablesStates.OUsMaximized:
					maxRowsToShow = maxRowsMinimized_;
					break;
				default:
					break;
			}

			// Rows beyond maxRowsToShow are folded under the "Other" label, with TotalCount passed
			// as the summarised column.
			ReportingUtils.SummarizePivotTable(ref summerizedDataTable, hideValuesPostSelectionCols,
				UsersIncidentsDataTableColumns.Name.ToString(), LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_Other),
				maxRowsToShow);

			// Sort users list
			if (rbOrderState_ == RadioButtonsOrderStates.NumberSelected)
			{
				// Sorting uses the numeric columns. ToTable then rebuilds the table in sorted
				// order under the expected name.
				summerizedDataTable.DefaultView.Sort = UsersIncidentsDataTableColumns.TotalCount.ToString() + " DESC";
			}
			else
			{
				summerizedDataTable.DefaultView.Sort = TempSizeColumn + " DESC";
			}

			// Order the lsit according to sorted view
			summerizedDataTable = summerizedDataTable.DefaultView.ToTable(ExpectedUsersIncidentsDataTableName);

			// Must follow the sort, because size ordering needs TempSizeColumn, which
			// FixFileSizeUnits_ removes.
			FixFileSizeUnits_(ref summerizedDataTable, UsersIncidentsDataTableColumns.TotalFileSize.ToString());

			return summerizedDataTable;
		}

		/// <summary>
		/// Runs one ungrouped aggregate per subtree. Each query returns a single row: the DN
		/// literal, the container name, the count, the byte sum and the distinct user and computer
		/// counts. It also returns the container names in alphabetical order through parentsNames.
		/// </summary>
		private DataTable getExpectedOUsIncidentsDataTable_(XmlNode containersFilter, XmlNode timeFilter,
			DBManager dbManager, out IList<string> parentsNames, IPredicate andCond, int maxRowsMaximized)
		{
			IQueryBuilder builder = dbManager.QueryBuilder;

			IPredicate timeFramePred = ReportingUtils.GetTimeFramePredicate(builder,
				FileEventsProperties.TimeStamp.ToString(),
				timeFilter as XmlElement);

			IPredicate fullFilterPred = PredicateUtils.CombinePredicates(builder,
				timeFramePred,
				andCond,
				BinOperators.And);

			DataTable returnTable = null;
			IList<IList> subTreesList = ReportingUtils.GetSubTrees(containersFilter.InnerText);

			foreach (IList containers in subTreesList)
			{
				IList selectColumns = new IExpression[]
					{
						builder.ColumnExpression(
							builder.Value(containers[0]),
							OUsIncidentsDataTableColumns.DN.ToString()),
						
						DBDomainManagerDataSource.BuildContainerNameSelectExpression(builder, Convert.ToUInt32(containers[0]),
							OUsIncidentsDataTableColumns.Name.ToString()),

						builder.ColumnExpression(builder.FuncCount(builder.ColumnName("*")),
							OUsIncidentsDataTableColumns.TotalCount.ToString()),

						builder.ColumnExpression(builder.FuncSum(builder.ColumnName(FileEventsProperties.FileSize.ToString())),
							TempSizeColumn),

						builder.ColumnExpression(
							builder.FuncCount(
							builder.FuncDistinct(
							builder.ColumnName(FileEventsProperties.UserName.ToString()))),
							OUsIncidentsDataTableColumns.UsersCount.ToString()),

						builder.ColumnExpression(
							builder.FuncCount(
							builder.FuncDistinct(
							builder.ColumnName(FileEventsProperties.ClientName.ToString()))),
							OUsIncidentsDataTableColumns.ComputersCount.ToString())
					};

				IPredicate selectPred = null;

				// Here the subtree list itself limits users and clients, so each row covers only
				// its own subtree.
				if (containersFilter.InnerText != string.Empty)
				{
					IPredicate containersPred = PredicateUtils.CombinePredicates(builder,
						PredicateUtils.CreateInSetPredicate(builder, FileEventsProperties.UserName.ToString(),
							DBDomainManagerDataSource.BuildUserNamesSelectStatement(builder, containers)),
						PredicateUtils.CreateInSetPredicate(builder, FileEventsProperties.ClientName.ToString(),
							DBDomainManagerDataSource.BuildClientNamesSelectStatement(builder, containers)),
						BinOperators.Or);

					selectPred = PredicateUtils.CombinePredicates(builder, fullFilterPred, containersPred, BinOperators.And);
				}
				else
				{
					selectPred = fullFilterPred;
				}

				ISelect select = builder.Select(selectColumns, new IFromClause[] { builder.FromClause(DataEventsTableName) },
					selectPred, null, null);

				DataTable currTable = ReportingUtils.SafeRunDbSelect(dbManager, select, tracer_);

				if (currTable.Rows.Count > 0)
				{
					if (returnTable == null)
					{
						returnTable = currTable.Copy();
					}
					else
					{
						returnTable.ImportRow(currTable.Rows[0]);
					}
				}

				currTable.Dispose();
			}

			// Sorting a copy gives alphabetical names for the subtitle while leaving returnTable's
			// order untouched.
			DataTable clonedTable = returnTable.Copy(); // the rows inside returnTable must keep their order

			parentsNames = new List<string>(returnTable.Rows.Count);

			// Create parent's list
			clonedTable.DefaultView.Sort = OUsIncidentsDataTableColumns.Name.ToString() + " ASC";
			
			clonedTable = clonedTable.DefaultView.ToTable();

			foreach (DataRow row in clonedTable.Rows)
				parentsNames.Add(row[OUsIncidentsDataTableColumns.Name.ToString()].ToString());

			clonedTable.Dispose();

			IList hideValuesPostSelectionCols = new[] { OUsIncidentsDataTableColumns.TotalCount.ToString()};

      int maxRowsToShow = 0;

			// OUs get maxRowsMaximized only in OUsMaximized, where rows above it set
			// isOUsTableOverMax_. Otherwise the cap is maxRowsMinimized_, 40 by default.
			switch (tablesState_)
			{
				case TablesStates.BothMinimized:
					maxRowsToShow = maxRowsMinimized_;
					break;
				case TablesStates.OUsMaximized:
					maxRowsToShow = maxRowsMaximized;

					if (returnTable.Rows.Count > maxRowsMaximized)
					{
						isOUsTableOverMax_ = true;
					}
					break;
				case TablesStates.UsersMaximized:
					maxRowsToShow = maxRowsMinimized_;
					break;
				default:
					break;
			}

			ReportingUtils.SummarizePivotTable(ref returnTable, hideValuesPostSelectionCols,
				OUsIncidentsDataTableColumns.Name.ToString(), LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_Other),
				maxRowsToShow);
			
			// Same ordering rule as the users table, applied before TempSizeColumn is removed.
			if (rbOrderState_ == RadioButtonsOrderStates.NumberSelected)
			{
				returnTable.DefaultView.Sort = OUsIncidentsDataTableColumns.TotalCount.ToString() + " DESC";
			}
			else
			{
				returnTable.DefaultView.Sort = TempSizeColumn + " DESC";
			}

			returnTable = returnTable.DefaultView.ToTable(ExpectedOUsIncidentsDataTableName);

			FixFileSizeUnits_(ref returnTable, OUsIncidentsDataTableColumns.TotalFileSize.ToString());

			return returnTable;
		}

		/// <summary>
		/// Replaces the raw byte column with localised text in a new string column, then drops
		/// TempSizeColumn. A null, negative or non-numeric sum makes Convert.ToUInt64 throw, and
		/// that row is formatted as 0 bytes.
		/// </summary>
		private void FixFileSizeUnits_(ref DataTable currTable, string newName)
		{
			ulong bytesUnits = 0;
			currTable.Columns.Add(new DataColumn(newName, typeof(string)));

			foreach (DataRow row in currTable.Rows)
			{
				try
				{
					bytesUnits = Convert.ToUInt64(row[TempSizeColumn]);  
				}

				catch
				{
					bytesUnits = 0;
				}

				row[newName] = eventLocalizer_.FormatStorageSize(bytesUnits);
			}

			currTable.Columns.Remove(TempSizeColumn);
		}

		/// <summary>
		/// Builds every caption the layout reads: title, subtitles, description, column headers,
		/// expand and collapse labels, over-limit notes, and up to five chart subtype labels.
		/// </summary>
		private IDictionary GenerateCaptionsList_(Dictionary<string, string> chartColumnsToTypes, IList<string> parentsNames, string containersXmlFragment,
			XmlNode timeFrameNode, DBManager dbMng, int maxRowsMaximized)
		{
			string formatString = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsUsersWatchReport_TitleFormat);

			// Only Blocked has its own title. All and Allowed share the AllAllowed title.
			string reportTitle = string.Format(formatString,
											   rbState_ == RadioButtonsStates.BlockedSelected ? LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersFileReport_BlockedTitle)
																						: LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersFileReport_AllAllowedTitle));

			// The flag passed depends on whether the time frame is of the Date type.
			string headerCaption = ReportingUtils.GetStandardTitleStringByReportName(resourceManager_, reportTitle,
				ReportingUtils.GetTimeFrameType(timeFrameNode) == TimeFrameTypes.Date);

			string subtitleContainersEntryString = ReportingUtils.GetStandardSubtitleContainersEntry(resourceManager_, parentsNames, 
														containersXmlFragment, dbMng);
			string subtitleTimeEntryString = ReportingUtils.GetStandardSubtitleTimeEntry(timeFrameNode, resourceManager_, cultureInfo_);

			string noResultsCaption = ReportingUtils.GetStandardNoResultsString(resourceManager_);

			// The default description is stored in description_, so it persists for later runs on
			// this instance.
			if (description_ == null)
			{
				description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SecurityIncidentsUsersFileReport_DefaultDescription);
			}

			IDictionary captions = new Hashtable();
			captions.Add(ReportCaptionKeys.HeaderCaption, headerCaption);
			captions.Add(ReportCaptionKeys.SubtitleContainersEntry, subtitleContainersEntryString);
			captions.Add(ReportCaptionKeys.SubtitleTimeEntry, subtitleTimeEntryString);
			captions.Add(ReportCaptionKeys.DescriptionEntry, description_);
			captions.Add(ReportCaptionKeys.NoResultsEntry, noResultsCaption);

			// Col headers
			captions.Add(ReportCaptionKeys.SIRChartObjectColHeaderCaption, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_OrgObject));
			captions.Add(ReportCaptionKeys.SIRChartUsersColHeaderCaption, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfIncidents));
			captions.Add(ReportCaptionKeys.SIRChartIncidentsColHeaderCaption, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfUsers));
			captions.Add(ReportCaptionKeys.SIRChartComputersColHeaderCaption, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfComputers));
			captions.Add(ReportCaptionKeys.SIRProtFilChartUsersColHeaderCaption, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_UserName));
			captions.Add(ReportCaptionKeys.SIRProtFilChartIncidentsColHeaderCaption, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfIncidents));
			captions.Add(ReportCaptionKeys.SIRProtFilChartComputersColHeaderCaption, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_NumOfComputers));
			captions.Add(ReportCaptionKeys.SIRProtFilUsersTableCaption, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_UsersTableTitle));

        // The label offers collapse only when that table is currently maximized; otherwise it
        // offers expand.
        captions.Add(ReportCaptionKeys.SIRProtFilTableHideOU,
						 tablesState_ == TablesStates.OUsMaximized ? LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToCollapse) 
																   : LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToExpand));
			
			captions.Add(ReportCaptionKeys.SIRProtFilTableHideUsers,
						 tablesState_ == TablesStates.UsersMaximized ? LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToCollapse)
																	 : LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_ClickToExpand));
			captions.Add(ReportCaptionKeys.SIRProtFilTableFileSize, LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersFileReport_TotalFileSizeCaption));

			captions.Add(ReportCaptionKeys.SIRProtFilChartTotalCaption, LocalizationUtils.GetString(resourceManager_, 
				cultureInfo_, Strings.SecurityIncidentsCausersFileReport_Total));

			// The over-limit note is formatted with the cap used, for example 1000, and is empty
			// when the flag is not set.
			captions.Add(ReportCaptionKeys.SIRProtFilOtherIsOverMaxOU, isOUsTableOverMax_ ? 
				LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersFileReport_MaxRowsReached, maxRowsMaximized) : string.Empty);

			captions.Add(ReportCaptionKeys.SIRProtFilOtherIsOverMaxU, isUsersTableOverMax_ ? 
				LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersFileReport_MaxRowsReached, maxRowsMaximized) : string.Empty);

			// Subtype labels start empty, so chart columns without a mapping get no caption.
			string[] tempSplitResArr = null;
			string[] tempStrings = new string[maxSubtypes_];
			string formatSubtypeString = LocalizationUtils.GetString(resourceManager_, Strings.SecurityIncidentsCausersReport_SubTypeFormat);

			for (int i = 0; i < maxSubtypes_; i++)
			{
				tempStrings[i] = string.Empty;
			}
			
			if (chartColumnsToTypes != null)
			{
				for (int i = 0; i < maxSubtypes_; i++)
				{
					string currentColumn = string.Format("Type{0}Count", i + 1);

					if (chartColumnsToTypes.ContainsKey(currentColumn))
					{
						// A "0~3" key splits into operation "0" and type "3". That gives the
						// read-file text and the name of file-type group 3 through
						// ReportTextPrefix, combined with SubTypeFormat.
						tempSplitResArr = chartColumnsToTypes[currentColumn].Split(SubTypeSeparator);

						string subtypeString = LocalizationUtils.GetString(resourceManager_, 
							tempSplitResArr[0] == 0.ToString() ? Strings.SecurityIncidentsCausersReport_ReadFile : Strings.SecurityIncidentsCausersReport_WriteFile);

						if (tempSplitResArr.Length == 2)
						{
							string groupSubtypeString = 
								LocalizationUtils.GetString(resourceManager_, ProtectorReport.ReportTextPrefix + ((RawBuiltinFileTypeGroups)Convert.ToInt32(tempSplitResArr[1])).ToString());

							tempStrings[i] = string.Format(formatSubtypeString, groupSubtypeString, subtypeString);
						}
						else
						{
							// Fallback keys "0" and "1" get a caption only when the matching Read
							// or Write sidebar predicate exists.
							IPredicate tempPredicate;

							if (tempSplitResArr[0] == 0.ToString())
							{
								tempPredicate = sidebarBuilder_.GetPredicate(SectionId.ReadSection, SubSectionId.ReadPred);
							}
							else
							{
								tempPredicate = sidebarBuilder_.GetPredicate(SectionId.WriteSection, SubSectionId.WritePred);
							}

							tempStrings[i] = tempPredicate == null ? string.Empty : subtypeString;
						}
					}
				}
			}

			// The layout has five fixed subtype caption keys, filled from the first five entries.
			captions.Add(ReportCaptionKeys.SIRProtFilSubTypeCaption1, tempStrings[0]);
			captions.Add(ReportCaptionKeys.SIRProtFilSubTypeCaption2, tempStrings[1]);
			captions.Add(ReportCaptionKeys.SIRProtFilSubTypeCaption3, tempStrings[2]);
			captions.Add(ReportCaptionKeys.SIRProtFilSubTypeCaption4, tempStrings[3]);
			captions.Add(ReportCaptionKeys.SIRProtFilSubTypeCaption5, tempStrings[4]);

			return captions;
		}

		#endregion
		
		/// <summary>
		/// Disposes each table from the last index to the first, then the dataset, then the base
		/// resources.
		/// </summary>
		public override void Dispose()
		{
			if (dsResults_ != null)
			{
				for (int i = dsResults_.Tables.Count; i > 0; i--)
				{
					dsResults_.Tables[i - 1].Dispose();
				}

				dsResults_.Dispose();
			}

			base.Dispose();
		}

        /// <summary>
        /// Combines, with And, the event-id condition for the action radio, the size predicate and
        /// the read-or-write file-type predicate. Returns null when neither Read nor Write yields a
        /// predicate, and the caller treats that as nothing to search.
        /// </summary>
        private IPredicate GetSidebarPredicate_(IQueryBuilder builder)
		{
			List<IPredicate> sidebarPredicateList = new List<IPredicate>();

			// Allowed excludes FileSHADOW events, Blocked keeps only them, and All adds no
			// event-id condition.
			if (rbState_ == RadioButtonsStates.AllowedSelected)
			{
				sidebarPredicateList.Add(builder.BinaryPred(BinOperators.NE, 
					builder.ColumnName(FileEventsProperties.EventId.ToString()), 
					builder.Value(Convert.ToInt64(Event.Ids.FileSHADOW))));
			}
			else if (rbState_ == RadioButtonsStates.BlockedSelected)
			{
				sidebarPredicateList.Add(builder.BinaryPred(BinOperators.EQ, 
					builder.ColumnName(FileEventsProperties.EventId.ToString()),
					builder.Value(Convert.ToInt64(Event.Ids.FileSHADOW))));	
			}

			IPredicate sizePredicate = sidebarBuilder_.GetPredicate(SectionId.SizeSection, SubSectionId.SizePred);

			sidebarPredicateList.Add(sizePredicate);

			IPredicate readAccessPredicate = sidebarBuilder_.GetPredicate(SectionId.ReadSection, SubSectionId.ReadPred);
			IPredicate writeAccessPredicate = sidebarBuilder_.GetPredicate(SectionId.WriteSection, SubSectionId.WritePred);

			if (readAccessPredicate == null && writeAccessPredicate == null)
			{
				return null; // nothing to search for
			}

			// The Read and Write choices are joined with Or, so an event only has to match one of
			// them.
			IPredicate eventKindPredicate = PredicateUtils.CombinePredicates(builder, writeAccessPredicate, readAccessPredicate, BinOperators.Or);

			sidebarPredicateList.Add(eventKindPredicate); // chooses between write and read

			return PredicateUtils.CombinePredicates(builder, sidebarPredicateList, BinOperators.And);
		}

		/// <summary>
		/// Builds the related-report reference from two separators, the generator id, a separator
		/// and the control number. It then inserts the hidden input before every "&lt;/table&gt;"
		/// in the report file, because StringBuilder.Replace replaces all occurrences.
		/// </summary>
		private static void PlantRelatedLink_(string reportPath)
		{
			string relatedReportLinkFormat = ProtectorReport.DrillDownDataSeperator + ProtectorReport.DrillDownDataSeperator + "{0}" +
				ProtectorReport.DrillDownDataSeperator + "{1}";
			string relatedReportLink = string.Format(relatedReportLinkFormat, GeneratorsID.SecurityIncidentsTypesFile,
				(int)GeneratorsIDCommonControls.SecurityIncidentsTypesFile);

			StringBuilder reportsFrameContent = new StringBuilder(SpecificFrame.RelatedListHiddenInput);
			reportsFrameContent.Replace(SpecificFrame.LinkHiddenInputNamePlaceHolder, "RelatedLink1");
			reportsFrameContent.Replace(SpecificFrame.LinkReferencePlaceHolder, relatedReportLink);

			string reportOriginalHtmlContent = File.ReadAllText(reportPath);
			StringBuilder reportFrameContent = new StringBuilder(reportOriginalHtmlContent);

			reportFrameContent.Replace("</table>", reportsFrameContent + "</table>");

			File.WriteAllText(reportPath, reportFrameContent.ToString(), Encoding.UTF8);
		}

		/// <summary>
		/// Called by the layout for each linkable item while GenerateHtml runs. Identifier 0 is a
		/// container link, 1 is the OU table toggle and 2 is the users table toggle. Returns the
		/// link text, or an empty string for no link, and sets the hidden control id and main link
		/// through the refs.
		/// </summary>
		private string htmlLayoutItemCreated_(string content, long identifier,
											 ref string hiddenControlID, ref string mainControlLink)
		{
			if (content == null || content.Length == 0)
			{
				return string.Empty;
			}

			// nodeFormat yields a filter element whose name joins a parent and child name with the
			// nodes separator. For example, "common" and "containers" wrap a comma-separated DN
			// list.
			string nodeFormat = "<{0}" + ProtectorReport.DrillDownNodesSeperator + "{1}>{2}</{0}" + ProtectorReport.DrillDownNodesSeperator + "{1}>";
			string linkFormat =
				ProtectorReport.DrillDownDataSeperator + "{0}" + ProtectorReport.DrillDownDataSeperator + "{1}" + ProtectorReport.DrillDownDataSeperator + "{2}";
			string refreshLinkFormat = ProtectorReport.RefreshLinkDataSeperator + "{0}";
			string newLink = string.Empty;

			// The hidden control id is "SIN$" followed by the item content, for every identifier.
			hiddenControlID = "SIN$" + content;

			switch (identifier)
			{
				case 0:
					// user clicked a OU link

					mainControlLink = ProtectorReport.DrillDownDataSeperator + hiddenControlID;

					// mainControlLink is already set when an unknown container returns empty.
					if (!subTreesDict_.ContainsKey(content))
					{
						return string.Empty; // click without docuemnt generator (UPDATED ANYWAY)
					}

					IList currSubTree = subTreesDict_[content];

					StringBuilder newNodeContent = new StringBuilder();

					// Each subtree entry must be a string for this foreach cast. For example,
					// entries A and B give "A,B" once the trailing comma is removed.
					foreach (string currDn in currSubTree)
					{
						newNodeContent.Append(currDn);
						newNodeContent.Append(',');
					}

					if (newNodeContent.Length > 0) // remove last comma
					{
						newNodeContent.Remove(newNodeContent.Length - 1, 1);
					}

					string currContainerNode = string.Format(nodeFormat, "common",
						"containers", newNodeContent);

					newLink = string.Format(linkFormat, currContainerNode, GeneratorsID.SecurityIncidentsTypesFile,
						(int)GeneratorsIDCommonControls.SecurityIncidentsTypesFile);

					break;

				case 1:
					// the user clicked on OUs table expand

					mainControlLink = ProtectorReport.RefreshLinkDataSeperator + hiddenControlID;
					
					// Protect
					if (dsResults_.Tables[ExpectedOUsIncidentsDataTableName].Rows.Count < maxRowsMinimized_)
					{
						return string.Empty;
					}

					string newValue;

					// Toggles between OUsMaximized ("1") and BothMinimized ("0"). The refresh link
					// sends the value back as settings/tablesstates, which GenerateReportDocument
					// reads on the next run.
					if (tablesState_ != TablesStates.OUsMaximized)
					{
						newValue = ((int)TablesStates.OUsMaximized).ToString();
					}

					else
					{
						newValue = ((int)TablesStates.BothMinimized).ToString();
					}
				
					string currTablesStatesNode = string.Format(nodeFormat,
						"settings", TablesStatesXmlTag, newValue);

					newLink = string.Format(refreshLinkFormat, currTablesStatesNode);
					break;

				case 2:
					// the user clicked on users table expand
					mainControlLink = ProtectorReport.RefreshLinkDataSeperator + hiddenControlID;

					// Protect
					if (dsResults_.Tables[ExpectedUsersIncidentsDataTableName].Rows.Count < maxRowsMinimized_)
					{
						return string.Empty;
					}

					if (tablesState_ != TablesStates.UsersMaximized)
					{
						newValue = ((int)TablesStates.UsersMaximized).ToString();
					}

					else
					{
						newValue = ((int)TablesStates.BothMinimized).ToString();
					}

					currTablesStatesNode = string.Format(nodeFormat,
						"settings", TablesStatesXmlTag, newValue);

					newLink = string.Format(refreshLinkFormat, currTablesStatesNode);
					break;
				default:
					break;
			}

			return newLink;
		}

		// the data set for the report

		//
		// Other private memebers
		//
		private DataSet dsResults_;
		
		/// <summary>
		/// Filled in GenerateReportDocument only when data exists. htmlLayoutItemCreated_ reads it
		/// for container drill-down.
		/// </summary>
		private Dictionary<string, IList> subTreesDict_;

		/// <summary>
		/// Limits read from config in InitGenerator. They are used by the table builders, the chart
		/// padding and the toggle checks.
		/// </summary>
		private int maxBars_;
		private int maxSubtypes_;
		private int maxRowsMinimized_;
		private int maxRowsMaximized_;
		private int maxRowsExport_;

		/// <summary>
		/// tablesState_ comes from the filter settings. The table builders set the two flags, and
		/// GenerateCaptionsList_ reads them afterwards, so the tables must be built before the
		/// captions.
		/// </summary>
		private TablesStates tablesState_;
		private bool isOUsTableOverMax_;
		private bool isUsersTableOverMax_;

		/// <summary>
		/// Created in InitGenerator from cultureInfo_, and used to format byte totals.
		/// </summary>
		private EventLocalizer eventLocalizer_;
	}
}
