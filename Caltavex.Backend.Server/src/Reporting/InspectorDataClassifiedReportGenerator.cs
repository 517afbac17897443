/*
 * Builds a data-classification report over inspector events as HTML: a frameset file, a report
 * frame drawn by the layout, and a control frame holding a predicate sidebar and a two-choice
 * radio group for justifications. GenerateReportDocument parses the filter XML, creates the
 * sidebar builder, reads which security actions and which display mode were picked, and queries
 * the events view into a DataSet of per-channel, total, graph and justification tables joined by
 * two relations. While each table's rows are filled, a serialized logs query is stored per row in
 * a matching string array. During layout rendering, an event handler maps every link item back to
 * its stored query by table and row index. InitGenerator must run before anything else, and
 * GenerateReportDocument must run before the sidebar, captions or link arrays are read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Resources;
using System.Text;
using System.Xml;
using Caltavex.Backend.Console.Reporting;
using Caltavex.Common.Events;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Reporting
{
    using System.Collections.Generic;
    using System;
    using Caltavex.Backend.Server.Policy;

    /// <summary>
    /// Report generator for data classification report, 
    /// containing lines for data classification and security 
    /// events: channel, event id, number of times this 
    /// action took place, number of different (unique) users 
    /// in which this event took place (this information is 
    /// taken from the events view in the dp database).
    /// </summary>
    internal class InspectorDataClassifiedReportGenerator : AbstractReportGenerator
    {
        #region Classes: Resource string keys

        /// <summary>
        /// Resources' strings keys 
        /// </summary>
        private static class Strings
        {
            /// <summary>
            /// Used alone as the report title when no classification rule is selected. When one is
            /// selected, its text becomes the first argument passed into the TITLE_FORMAT string.
            /// </summary>
            public const string TITLE = "InspectorDataClassifiedReport_Title";
            /// <summary>
            /// The localized format first goes through GetStandardTitleString and is then given two
            /// arguments, the plain title text and the selected classification name.
            /// </summary>
            public const string TITLE_FORMAT = "InspectorDataClassifiedReport_TitleFormat";
            /// <summary>
            /// Fills the #TITLE# placeholder of the control frame, not the report frame, which
            /// takes its title from the captions list.
            /// </summary>
            public const string SPECIFIC_FRAME_TITLE = "InspectorDataClassifiedReport_SpecificFrameTitle";
            /// <summary>
            /// Looked up only when no description was supplied at init. The result is then kept in
            /// description_ for later calls.
            /// </summary>
            public const string DEFAULT_DESCRIPTION = "InspectorDataClassifiedReport_DefaultDescription";
            /// <summary>
            /// Fills the #DESCRIPTION# placeholder in the control frame's header row.
            /// </summary>
            public const string SPECIFIC_FRAME_DESCRIPTION = "InspectorDataClassifiedReport_SpecificFrameDescription";
            /// <summary>
            /// This key and the eight legend keys after it are looked up only when the matching
            /// DisplaySecurityLegend flag is set. An unset flag leaves that legend caption as an
            /// empty string.
            /// </summary>
            public const string BLOCKED_TEXT = "InspectorDataClassifiedReport_BlockedText";
            public const string ASK_USER_ABORT_TEXT = "InspectorDataClassifiedReport_AskUserAbortText";
            public const string ASK_USER_PROCEED_TEXT = "InspectorDataClassifiedReport_AskUserProceedText";
            public const string ALLOW_TEXT = "InspectorDataClassifiedReport_AllowText";
            public const string ENC_MEDIA_TEXT = "InspectorDataClassifiedReport_EncryptMediaText";
            public const string ENC_PROCEED_TEXT = "InspectorDataClassifiedReport_EncryptFileProceedText";
            public const string ENC_ABORT_TEXT = "InspectorDataClassifiedReport_EncryptFileAbortText";
            public const string CLASSIFY_PROCEED_TEXT = "InspectorDataClassifiedReport_ClassifyProceedText";
            public const string CLASSIFY_ABORT_TEXT = "InspectorDataClassifiedReport_ClassifyAbortText";
            /// <summary>
            /// Title shown above the justification radio group in the control frame.
            /// </summary>
            public const string DISPLAY_OPTIONS_TITLE = "InspectorDataClassifiedReport_DisplayOptionsTitle";
            /// <summary>
            /// Label of the radio button whose checked state turns justification rows on.
            /// </summary>
            public const string DISPLAY_JUSTIFICATIONS = "InspectorDataClassifiedReport_DisplayJustifications";
            public const string DONT_DISPLAY_JUSTIFICATIONS = "InspectorDataClassifiedReport_DontDisplayJustifications";
            /// <summary>
            /// This key and the three after it become Caption1 to Caption4, the headings of the
            /// security action, total, users and view logs columns.
            /// </summary>
            public const string SECURITY_ACTION_CAPTION = "InspectorDataClassifiedReport_SecurityActionCaption";
            public const string TOTAL_CAPTION = "InspectorDataClassifiedReport_TotalCaption";
            public const string NUM_OF_USERS_CAPTION = "InspectorDataClassifiedReport_NumOfUsersCaption";
            public const string VIEW_LOGS_CAPTION = "InspectorDataClassifiedReport_ViewLogsCaption";
            /// <summary>
            /// The localized label is prefixed with JUSTIFICATION_INDENT before it goes into the
            /// captions list, so it lines up with the indented justification texts.
            /// </summary>
            public const string USER_JUSTIFICATION_LABEL = "InspectorDataClassifiedReport_UserJustificationLabel";
            /// <summary>
            /// Link text placed as a constant value in the ViewLogs column of every table row that
            /// carries a logs link.
            /// </summary>
            public const string VIEW_LOGS_TEXT = "InspectorDataClassifiedReport_ViewLogsText";
            /// <summary>
            /// Constant text written into the Channel column of both total tables, because their
            /// rows sum over all channels and have no channel id.
            /// </summary>
            public const string ALL_CHANNELS_TEXT = "InspectorDataClassifiedReport_AllChannelsText";
        }

        #endregion

        #region Classes: Specific report frame html

        /// <summary>
        /// Specific report controls frame
        /// </summary>
        private static class SpecificFrame
        {
            // Constant strings
            private const string CLASSIFICATION_SIDEBAR_XML = "  <section id=\"ClassificationLevel\" titleKey=\"DataClassificationTitle\" type=\"\">" +
                "      <subsection id=\"DataClassificationPred\"" +
                " text=\"\" predType=\"Caltavex.Backend.Server.Reporting.DictionaryBasedPredicator\" " +
                "predAssembly=\"Backend.Server\" control=\"ComboBox\" enumAssembly=\"Common\" " +
                "column=\"PrimaryClassificationId\"/>" +
                "  </section>";

            /// <summary>
            /// The checkbox list is limited by the include attribute to nine Event.Ids names,
            /// matching the nine ids read back in GenerateReportDocument and the nine legend flags.
            /// The {0} in the default attribute receives the noneFlags value through string.Format.
            /// </summary>
            private const string SECURITY_ACTION_SIDEBAR_XML = "  <section id=\"SecurityLevel\" titleKey=\"SecurityLevelActionTitle\" type=\"Collapsable, Checkbox\">" +
                "      <subsection id=\"SecurityLevelPred\" text=\"\" " +
                "predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" " +
                "predAssembly=\"Backend.Server\" control=\"Checkbox\" " +
                "enumType=\"Caltavex.Common.Events.Event+Ids\" enumAssembly=\"Common\" " +
                "include=\"ClientAllowed,ClientBlocked,ClientAskUserProceed,ClientAskUserAbort,ClientClassifyProceed," +
                "ClientClassifyAbort,ClientEncryptFileProceed,ClientEncryptFileAbort,ClientAllowedEncrypted\" " +
                "column=\"EventId\" default=\"{0}\"/>" +
                "  </section>";

            /// <summary>
            /// Checkboxes over Event.Types bound to the EventType column. GenerateReportDocument
            /// does not read this section; createMetaDataQueryLinkList_ reads two of its options to
            /// fill the EventType condition of the metadata logs link.
            /// </summary>
            private const string MONITORING_ACTION_SIDEBAR_XML = "  <section id=\"MonitoringLevel\" titleKey=\"MonitoringLevelActionTitle\" type=\"Collapsable, Checkbox\">" +
                "      <subsection id=\"MonitoringLevelPred\" text=\"\" " +
                "predType=\"Caltavex.Backend.Server.Reporting.EnumBasedLogsPredicator\" predAssembly=\"Backend.Server\" " +
                "control=\"Checkbox\" enumType=\"Caltavex.Common.Events.Event+Types\" enumAssembly=\"Common\" hide=\"\" column=\"EventType\" default=\"{0}\"/>" +
                "  </section>";
            // Display options radio buttons

            public const string RB_TITLE_PLACEHOLDER = "#ACTIONS_TITLE#";
            /// <summary>
            /// The same string is the id of the first radio input and the XPath passed to
            /// SelectSingleNode on the specific filter. The filter therefore has to carry a child
            /// element named with this exact id for the display choice to be read back.
            /// </summary>
            public static readonly string RB_DISPLAY_ID_PLACEHOLDER = ProtectorReport.SpecificControlPrefix + @"RbDisplayJustifications";
            /// <summary>
            /// Only the first radio's value is read back. This id exists so the second input can be
            /// told apart in the frame.
            /// </summary>
            private static readonly string RB_DONT_DISPLAY_ID_PLACEHOLDER = ProtectorReport.SpecificControlPrefix + @"RbDontDisplayJustifications";
            /// <summary>
            /// Both inputs share this name, so the browser treats them as one group and only one
            /// can be selected at a time.
            /// </summary>
            private const string JUSTIFICATIONS_RADIO_GROUP_NAME_PLACEHOLDER = "justifications";
            /// <summary>
            /// Replaced with "checked" or an empty string depending on rbState_, so the frame opens
            /// with the current choice selected.
            /// </summary>
            public const string RB_DISPLAY_CHECKED_PLACEHOLDER = "#RB_ALL_CHECKED#";
            /// <summary>
            /// Replaced by the localized label of the first radio. The second text placeholder
            /// below gets the label for hiding justifications.
            /// </summary>
            public const string RB_DISPLAY_TEXT_PLACEHOLDER = "#RB_ALL_TEXT";
            public const string RB_DONT_DISPLAY_CHECKED_PLACEHOLDER = "#RB_BLOCKED_CHECKED#";
            public const string RB_DONT_DISPLAY_TEXT_PLACEHOLDER = "#RB_BLOCKED_TEXT";
            /// <summary>
            /// Static readonly fields initialize in the order they are written. This field must
            /// stay below the two id fields it concatenates, and SPECIFIC_FRAME_BODY must stay
            /// below this one. Otherwise the concatenation would read null and insert nothing.
            /// </summary>
            private static readonly string DISPLAY_OPTION_FRAME_BODY =
                " <tr bgcolor = #E0E1E3>" +
                "  <td nowrap align='left' height='20px' style='padding-left:2px' >" + RB_TITLE_PLACEHOLDER + "&nbsp;&nbsp;&nbsp;&nbsp;</td>" +
                " </tr>" +

                " <tr>" +
                "  <td nowrap align ='left'>" +
                "   <input type = 'radio' name='" + JUSTIFICATIONS_RADIO_GROUP_NAME_PLACEHOLDER + "' id = '" + RB_DISPLAY_ID_PLACEHOLDER + "' "
                + RB_DISPLAY_CHECKED_PLACEHOLDER + " >" + RB_DISPLAY_TEXT_PLACEHOLDER +
                "  </td>" +
                " </tr>" +

                " </tr>" +

                " <tr>" +
                "  <td nowrap align ='left'>" +
                "   <input type = 'radio' name='" + JUSTIFICATIONS_RADIO_GROUP_NAME_PLACEHOLDER + "' id = '" + RB_DONT_DISPLAY_ID_PLACEHOLDER + "' "
                + RB_DONT_DISPLAY_CHECKED_PLACEHOLDER + " >" + RB_DONT_DISPLAY_TEXT_PLACEHOLDER +
                "  </td>" +
                " </tr>" +

                " </tr>";

            // Title and description placeholders
            public const string TITLE_PLACEHOLDER = "#TITLE#";
            /// <summary>
            /// SPECIFIC_FRAME_BODY spells out #TITLE# and #DESCRIPTION# literally, so these
            /// constants have to stay equal to those texts for Replace to find them.
            /// </summary>
            public const string DESCRIPTION_PLACEHOLDER = "#DESCRIPTION#";

            // HTML body
            public static readonly string SPECIFIC_FRAME_BODY =
              "<body onload='ResizeTablesWidth();' onresize='ResizeTablesWidth();' bgcolor='White' leftmargin='0px' topmargin='0px' rightmargin='0px'>" +
              "<font face='verdana' size='2px'>" +
                // Title line
              "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'> " +
              "<tr bgcolor='GrayText'>" +
               " <td nowrap align='left' height='20px'>" +
               "   <p><font COLOR='White'><b>#TITLE#&nbsp;&nbsp;&nbsp;&nbsp;</b></font></p>" +
              "  </td>" +
              " </tr> " +
               // Description line
              "<tr bgcolor = White>" +
              "  <td align='left' ><font size='1px'>#DESCRIPTION#</font></td>" +
              " </tr>" +
              "</table>" +
              // Controls, In the middle
              "#SIDEBAR_SEGMENT#" +
              "<table nowrap border = '0' cellpadding = '0' cellspacing = '0' width = '100%'>" + DISPLAY_OPTION_FRAME_BODY +
              // 2 extra pixels
              " <tr>" +
              "  <td nowrap height='2px' style='font-size:1px'>&nbsp;</td>" +
              " </tr>" +
              "</table>" +
              "</font>" +
              "</body>";

            // Sidebar consts
            public const string SIDEBAR_ID = "inspectorsb";
            /// <summary>
            /// Written literally inside SPECIFIC_FRAME_BODY and replaced by the HTML produced by
            /// sidebarBuilder_.ToHtml().
            /// </summary>
            public const string SIDEBAR_PLACEHOLDER = "#SIDEBAR_SEGMENT#";

            /// <summary>
            /// The id attribute matches SIDEBAR_ID, and the section and subsection ids inside match
            /// SectionId and SubSectionId, from which controlTemplate_ builds filter element names.
            /// The whole string is a string.Format template, so any brace pair other than {0} would
            /// make the call throw.
            /// </summary>
            public const string REPORT_SIDEBER_XML = @"<sideBarBuilder id=""inspectorsb"">" +
               CLASSIFICATION_SIDEBAR_XML +
               SECURITY_ACTION_SIDEBAR_XML +
               MONITORING_ACTION_SIDEBAR_XML +
            @"</sideBarBuilder>";
        }

        // Section and subsection Ids
        private static class SectionId
        {
            /// <summary>
            /// Each value must equal a section id attribute in REPORT_SIDEBER_XML, because these
            /// values are used to build XPath names and to query selected options.
            /// </summary>
            public const string DATA_CLASSIFICATION = "ClassificationLevel";
            public const string SECURITY_LEVEL = "SecurityLevel";
            public const string MONITORING_LEVEL = "MonitoringLevel";
        }

        private static class SubSectionId
        {
            /// <summary>
            /// DATA_CLASSIFICATION_PRED is also the key under which the classification rule
            /// dictionary is handed to the sidebar builder as its dynamic option list.
            /// </summary>
            public const string SECURITY_LEVEL_PRED = "SecurityLevelPred";
            public const string DATA_CLASSIFICATION_PRED = "DataClassificationPred";
            public const string MONITORING_LEVEL_PRED = "MonitoringLevelPred";
        }

        #endregion

        #region Classes: Report data set constants

        /// <summary>
        /// Data set parameters
        /// </summary>
        private enum ChannelsActionsTableColumns
        {
            /// <summary>
            /// Member names become DataTable column names through ToString. Renaming one renames a
            /// column that the relations and the layout look up by name. Index holds the row
            /// position as text, and that text is what the link handler later converts back to an
            /// int.
            /// </summary>
            Index,      // Numerical index for this row
            Channel,    // Channel
            Action,     // Security action
            Total,     // Number of times that this action happened
            Users,      // Number of distinct users that had this action
            ViewLogs,   // View Logs link
        }

        /// <summary>
        /// Member names are used as SQL aliases for the summed pivot columns, and Channel names the
        /// text column added after the query. The per-action values are counts and stay null where
        /// a channel had no event of that action.
        /// </summary>
        private enum ChannelsGraphTableColumns
        {
            Channel,    // Channel
            Allowed,    // Number of times this security action occured
            Blocked,
            AskUserProceed,
            AskUserAbort,
            ClassifyProceed,
            ClassifyAbort,
            FileEncryptProceed,
            FileEncryptAbort,
            MediaEncrypt,
        };

        /// <summary>
        /// Channel, Action, Total, Users and ViewLogs carry the same names as in
        /// ChannelsActionsTableColumns, so code can mix the two enums for one column. The relations
        /// depend on both tables having Channel and Action columns with those names.
        /// </summary>
        private enum ChannlesJustificationsTableColumns
        {
            JustificationIndex,     // Numerical index for this row
            Channel,                // Channel
            Action,                 // Security action
            Justification,          // Justification
            Total,                  // Number of justifications with this justification,security action and channel
            Users,                  // See above
            ViewLogs,               // View Logs link
        };

        /// <summary>
        /// Three spaces are placed before each justification and before the justification label.
        /// They count toward justificationMaxLen_.
        /// </summary>
        private const string JUSTIFICATION_INDENT = "   ";
        /// <summary>
        /// Applied when the config has no maxJustificationLength attribute.
        /// </summary>
        private const int DEFAULT_JUSTIFICATION_MAX_LEN = 40;
        /// <summary>
        /// Every query in this generator selects from this view.
        /// </summary>
        private const string INSPECTOR_EVENTS_TABLE = "dataeventsview";

        // Used for query translation
        private const string INT_CHANNEL = "intChannel";
        /// <summary>
        /// Aliases given to the raw channel and action id columns. Rows are read back by these
        /// names in the Enum.Parse calls and in GenerateLogLink_. The total tables have no
        /// intChannel column, which is why GenerateLogLink_ skips the channel when isTotal is set.
        /// </summary>
        private const string INT_SECURITY_ACTION = "intSecurityAction";

        /// <summary>
        /// Security action legends to display in the report.
        /// </summary>
        [Flags]
        public enum DisplaySecurityLegend
        {
            /// <summary>
            /// Each action has its own bit so that several can be combined. None means no action
            /// checkbox was ticked, and GenerateReportDocument then replaces it with All.
            /// </summary>
            None = 0x00,
            Allow = 0x01,
            Block = 0x02,
            AskUserProceed = 0x04,
            AskUserAbort = 0x08,
            ClassifyProceed = 0x10,
            ClassifyAbort = 0x20,
            EncryptFileProceed = 0x40,
            EncryptFileAbort = 0x80,
            EncryptMedia = 0x100,
            /// <summary>
            /// The OR of the nine single-action bits, 0x01 through 0x100, which is 0x1FF or 511.
            /// </summary>
            All = Allow | Block | AskUserAbort | AskUserProceed | ClassifyAbort | ClassifyProceed |
                                EncryptFileAbort | EncryptFileProceed | EncryptMedia,
        }
        #endregion

        #region Constants

        /// <summary>
        /// The data set, its tables and its relations are named with these constants.
        /// SelectReportDataSet_ finds tables by these names when it builds relations, so each
        /// getter must set TableName before its table is added.
        /// </summary>
        private const string EXPECTED_RELATIONS_NAME = "ChannelsActions_ChannelsJustifications";
        private const string EXPECTED_CHANNELS_ACTIONS_TABLE_NAME = "ChannelsActions";
        private const string EXPECTED_CHANNELS_JUSTIFICATIONS_TABLE_NAME = "ChannelsJustifications";
        private const string EXPECTED_CHANNELS_GRAPH_TABLE_NAME = "ChannelsGraph";
        private const string EXPECTED_DATA_SET_NAME = "InspectorDataClassifiedReportDS";

        // Total queries
        private const string EXPECTED_TOTAL_RELATIONS_NAME = "ChannelsActionsTotal_ChannelsJustificationsTotal";
        /// <summary>
        /// Names of the two tables that sum over all channels. They are joined by the relation
        /// named in EXPECTED_TOTAL_RELATIONS_NAME.
        /// </summary>
        private const string EXPECTED_CHANNELS_ACTIONS_TOTAL_TABLE_NAME = "ChannelsActionsTotal";
        private const string EXPECTED_CHANNELS_JUSTIFICATIONS_TOTAL_TABLE_NAME = "ChannelsJustificationsTotal";

        /// <summary>
        /// The two states of the justification radio group. The state is set on every
        /// GenerateReportDocument call and read by SelectReportDataSet_ and by the control frame
        /// markup.
        /// </summary>
        private enum RadioButtonsStates
        {
            DisplayJustifications,
            DontDisplayJustifications
        }

        /// <summary>
        /// Xml configuration tags and attributes
        /// </summary>
        private enum ConfigItems
        {
            /// <summary>
            /// The member name itself, through ToString, is the XML attribute read in
            /// InitGenerator. Renaming the member changes the attribute name expected in the
            /// configuration.
            /// </summary>
            maxJustificationLength
            
        }

        /// <summary>
        /// Sidebar control id template (sidebar, section, subsection, value)
        /// </summary>
        private readonly string controlTemplate_ = ProtectorReport.SpecificControlPrefix + ProtectorReport.SidebarControlsIdSeparator +
                                                    "{0}" + ProtectorReport.SidebarControlsIdSeparator +
                                                    "{1}" + ProtectorReport.SidebarControlsIdSeparator +
                                                    "{2}" + ProtectorReport.SidebarControlsIdSeparator +
                                                    "{3}";

        #endregion

        #region Variables

        /// <summary>
        /// Decides whether the justification queries run and which radio button is written as
        /// checked.
        /// </summary>
        private RadioButtonsStates rbState_;
        /// <summary>
        /// Stays null until GenerateReportDocument creates it. createWherePredicate_,
        /// GetClassificationName_ and the control frame all read it, so they must run after that
        /// call.
        /// </summary>
        private PredicateSideBarBuilder sidebarBuilder_ = null;
        /// <summary>
        /// Each ticked action checkbox ORs its flag into this field in GenerateReportDocument.
        /// GenerateCaptionsList_ then reads it to decide which legend captions get text.
        /// </summary>
        private DisplaySecurityLegend displaySecurityLegends_ = DisplaySecurityLegend.None;
        /// <summary>
        /// Set in InitGenerator and used only to load classification rules for the sidebar combo
        /// box.
        /// </summary>
        private DBPolicyDataSource policyDataSource_;

        /// <summary>
        /// Holds one serialized logs query per ChannelsActions row, with array index equal to the
        /// row's Index value. The link handler reads it for identifier 0.
        /// </summary>
        private string[] logsQueryList_;
        /// <summary>
        /// Same as above for the per-channel justification table, read for identifier 1.
        /// </summary>
        private string[] logsJustificationsQueryList_;
        /// <summary>
        /// Same as above for the action totals table, read for identifier 2.
        /// </summary>
        private string[] logsTotalQueryList_;
        /// <summary>
        /// Same as above for the justification totals table, read for identifier 3.
        /// </summary>
        private string[] logsJustificationsTotalQueryList_;

        /// <summary>
        /// Maximum shown length of a justification, indent included, taken from configuration in
        /// InitGenerator.
        /// </summary>
        private int justificationMaxLen_;

        #endregion

        #region Public methods

        /// <summary>
        /// Init generator
        /// </summary>
        /// <param name="tracer">tracer instance</param>
        /// <param name="layout">report layout</param>
        /// <param name="description">report description</param>
        /// <param name="config">configuration</param>
        public override void InitGenerator(Tracer tracer,
                                           IReportLayout layout,
                                           string description,
                                           XmlElement config)
        {
            // Runs first because the lines below read config_ rather than the config parameter.
            base.InitGenerator(tracer, layout, description, config);

            // Get policy data source from the common service registry.
            IServiceRegistry scr = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            // The policy data source is looked up by name from the registry component.
            // PrepareClassificationRuleList_ needs it when GenerateReportDocument builds the
            // sidebar.
            policyDataSource_ = scr.GetService<DBPolicyDataSource>("PolicyDataSource");

            // The max justification length comes from the maxJustificationLength config attribute
            // and defaults to 40. A non-numeric value makes Convert.ToInt32 throw.
            justificationMaxLen_ = Convert.ToInt32(XmlUtils.GetAttributeValue(config_, ConfigItems.maxJustificationLength.ToString(), DEFAULT_JUSTIFICATION_MAX_LEN.ToString(), false));
        }

        /// <summary>
        /// Generate Html report
        /// </summary>
        /// <param name="filter">report filter</param>
        /// <param name="dbMng">db manager</param>
        /// <param name="filePath">file path to which the generator will save the Html (either absolute or relative)</param>
        /// <exception cref="SOperationAbortedException">SOperationAbortedException</exception>
        public override void GenerateHtmlReport(string filter, DBManager dbMng, string filePath)
        {
            // Any failure in here, including an SOperationAbortedException raised by
            // GenerateReportDocument, is traced and then wrapped again with GENERAL_ERROR, since
            // this method has no separate rethrow branch.
            try
            {
                // Create start Html
                StringBuilder mainHtml = new StringBuilder(ReportingUtils.ReportHtml.MainHtmlBody);                

                // Calculate frame sizes
                int reportFrameWidth = 100 - controlsFrameWidth_;

                // The two frame widths are percentages that add up to 100. For example, a
                // controlsFrameWidth_ of 20 gives a report frame of 80.
                mainHtml.Replace("#CONTROLS_SIZE#", controlsFrameWidth_.ToString());
                mainHtml.Replace("#REPORT_SIZE#", reportFrameWidth.ToString());
                // The frameset border is fixed at 5 and does not depend on the filter.
                mainHtml.Replace("#BORDER_SIZE#", "5");
                // Create main frameset file
                File.WriteAllText(filePath, mainHtml.ToString(), Encoding.UTF8);

                // Create HTML file for report part
                string reportFilePath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.ReportsFrameName + HTML_EXTENSION_);
                // The data set and the four per-row query lists must exist before GenerateHtml
                // runs, because htmlLayoutItemCreated_ reads those lists. This call also creates
                // sidebarBuilder_, which the control frame below needs.
                GenerateReportDocument(filter, true, dbMng);
                // Attach Html Layout Item Created event
                reportLayout_.HtmlLayoutItemCreated += htmlLayoutItemCreated_;

                // The handler is attached only for this call, so link items raised here are
                // resolved against the query lists of this report.
                reportLayout_.GenerateHtml(reportFilePath);

                // Detach Html Layout Item Created event
                reportLayout_.HtmlLayoutItemCreated -= htmlLayoutItemCreated_;

                // Align to center
                ReportingUtils.AlignHtmlToCenter(reportFilePath);

                // Create head
                IDictionary queryLinkList = createMetaDataQueryLinkList_(filter);
                // Adds the filter and the one metadata query, stored under key "1", into the
                // report frame's head. The hidden control format in htmlLayoutItemCreated_ ends
                // with the metadata control id plus "1" to point at that same entry.
                ReportingUtils.PlantInReportHtmlHead(reportFilePath, filter, queryLinkList);




                // Create HTML Log file for controls part
                string specificCriteriaFrameFilePath = Path.Combine(Path.GetDirectoryName(filePath), ProtectorReport.SpecificControlsFrameName + HTML_EXTENSION_);
                // The control frame starts from the fixed template and has its placeholders
                // replaced one by one below. Its sidebar and radio state come from the report
                // document built earlier in this method.
                StringBuilder specificFrameHtml = new StringBuilder(SpecificFrame.SPECIFIC_FRAME_BODY);

                // Replace title
                specificFrameHtml.Replace(SpecificFrame.TITLE_PLACEHOLDER, LocalizationUtils.GetString(
                    resourceManager_,
                    Strings.SPECIFIC_FRAME_TITLE));
                // Replace description
                specificFrameHtml.Replace(SpecificFrame.DESCRIPTION_PLACEHOLDER, LocalizationUtils.GetString(
                    resourceManager_,
                    Strings.SPECIFIC_FRAME_DESCRIPTION));

                // The sidebar markup comes from the builder created in GenerateReportDocument, so
                // this line must stay after that call.
                specificFrameHtml.Replace(SpecificFrame.SIDEBAR_PLACEHOLDER, sidebarBuilder_.ToHtml());

                // Display Options radio buttons
                specificFrameHtml.Replace(SpecificFrame.RB_TITLE_PLACEHOLDER, LocalizationUtils.GetString(resourceManager_, Strings.DISPLAY_OPTIONS_TITLE));
                // Labels for the two radio buttons in the justification group.
                specificFrameHtml.Replace(SpecificFrame.RB_DISPLAY_TEXT_PLACEHOLDER, LocalizationUtils.GetString(resourceManager_, Strings.DISPLAY_JUSTIFICATIONS));
                specificFrameHtml.Replace(SpecificFrame.RB_DONT_DISPLAY_TEXT_PLACEHOLDER, LocalizationUtils.GetString(resourceManager_, Strings.DONT_DISPLAY_JUSTIFICATIONS));
                // rbState_ only ever holds one of its two values, so exactly one of these two
                // replacements writes "checked".
                specificFrameHtml.Replace(SpecificFrame.RB_DISPLAY_CHECKED_PLACEHOLDER, rbState_ == RadioButtonsStates.DisplayJustifications ? "checked" : string.Empty);
                specificFrameHtml.Replace(SpecificFrame.RB_DONT_DISPLAY_CHECKED_PLACEHOLDER, rbState_ == RadioButtonsStates.DontDisplayJustifications ? "checked" : string.Empty);


                // Generate HTML Log file
                StringBuilder specificBodyHtml =
                    new StringBuilder(ReportingUtils.ReportHtml.SpecificHtml);
                // Replace body
                specificBodyHtml.Replace("#BODY#", specificFrameHtml.ToString());
                // Save control file
                File.WriteAllText(specificCriteriaFrameFilePath, specificBodyHtml.ToString(), Encoding.UTF8);

            }
            catch (Exception e)
            {
                // The original exception is traced before it is converted to the report error
                // type.
                tracer_.Error(e, "GenerateHtmlReport failed");
                throw SOperationAbortedException.FromException(e, Errors.GENERAL_ERROR);
            }
        }

        /// <summary>
        /// Generate report document (used for layout report)
        /// </summary>
        /// <param name="filter">report filter</param>
        /// <param name="limitedFormat">whether layout format is limited or not
        /// if limited, don't print detailed logs list 
        /// </param>
        /// <param name="dbMng">db manager</param>
        /// <returns>if report document properly generated</returns>
        public override bool GenerateReportDocument(string filter,
                                                    bool limitedFormat,
                                                    DBManager dbMng)
        {
            // Parse filter
            try
            {
                // The filter root must contain a "common" element, which supplies containers and
                // the time frame, and a "specific" element, which holds the sidebar and radio
                // choices.
                XmlDocument fDoc = XmlUtils.LoadXml(filter, true);
                XmlElement docElement = fDoc.DocumentElement;

                // common filter
                XmlElement commonFilter = (XmlElement)XmlUtils.GetNode(docElement, "common", true);
                XmlElement specificFilter = (XmlElement)XmlUtils.GetNode(docElement, "specific", true);

                // Create flags
                bool noneFlags = !specificFilter.HasChildNodes;
                // The security and monitoring subsections carry default="{0}", so every option
                // starts checked only when the specific filter has no child nodes (a first run
                // with no sidebar choices). Only {0} may appear as a brace pair in the sidebar
                // XML, or string.Format throws.
                string sidebarXml = string.Format(SpecificFrame.REPORT_SIDEBER_XML,
                                      noneFlags.ToString()
                                     );
                // Load sidebar doc
                XmlDocument doc = XmlUtils.LoadXml(sidebarXml, true);

                // The classification combo box has no enumType in the sidebar XML. Its options
                // come from this map, keyed by subsection id, whose value is a rule id to rule
                // name dictionary.
                IDictionary dynamicEnumList = new Hashtable();
                dynamicEnumList.Add(SubSectionId.DATA_CLASSIFICATION_PRED, PrepareClassificationRuleList_());

                // Create sidebar builder
                sidebarBuilder_ = new PredicateSideBarBuilder(
                    doc,
                    dbMng.QueryBuilder,
                    specificFilter,
                    tracer_,
                    resourceManager_,
                    dynamicEnumList
                    );


                // Display type
                XmlNode displayRbCriterion = specificFilter.SelectSingleNode(
                                                   SpecificFrame.RB_DISPLAY_ID_PLACEHOLDER);
                // Justifications are shown only when the radio criterion's text is "true" in any
                // letter case. A missing node, or any other value, hides them.
                if (displayRbCriterion != null &&
                    displayRbCriterion.InnerText.ToLower() == "true")
                {
                    // Besides the radio state, this decides whether SelectReportDataSet_ queries
                    // justification rows or adds empty tables in their place.
                    rbState_ = RadioButtonsStates.DisplayJustifications;
                }
                else
                {
                    rbState_ = RadioButtonsStates.DontDisplayJustifications;
                }




                // Security criteria
                string xpath = string.Format(controlTemplate_,
                                              SpecificFrame.SIDEBAR_ID,
                                              SectionId.SECURITY_LEVEL,
                                              SubSectionId.SECURITY_LEVEL_PRED,
                                              ((ulong)Event.Ids.ClientAllowed).ToString()
                                             );
                // The XPath is the element name the sidebar uses for one checkbox: the control
                // prefix, then sidebar id, section id, subsection id and the numeric event id,
                // each joined by the separator. The checkbox counts as ticked only when that
                // element exists and its text is "true" in any letter case.
                XmlNode allowCriterion = specificFilter.SelectSingleNode(xpath);
                if (allowCriterion != null &&
                    (allowCriterion.InnerText.ToLower() == "true"))
                {
                    displaySecurityLegends_ = displaySecurityLegends_ | DisplaySecurityLegend.Allow;
                }

                xpath = string.Format(controlTemplate_,
                                               SpecificFrame.SIDEBAR_ID,
                                               SectionId.SECURITY_LEVEL,
                                               SubSectionId.SECURITY_LEVEL_PRED,
                                               ((ulong)Event.Ids.ClientBlocked).ToString()
                                              );
                // The same lookup is repeated below for each of the nine actions. Only the event
                // id argument and the flag that gets ORed in change.
                XmlNode blockCriterion = specificFilter.SelectSingleNode(xpath);
                if (blockCriterion != null &&
                    (blockCriterion.InnerText.ToLower() == "true"))
                {
                    displaySecurityLegends_ = displaySecurityLegends_ | DisplaySecurityLegend.Block;
                }

                xpath = string.Format(controlTemplate_,
                                               SpecificFrame.SIDEBAR_ID,
                                               SectionId.SECURITY_LEVEL,
                                               SubSectionId.SECURITY_LEVEL_PRED,
                                               ((ulong)Event.Ids.ClientAskUserProceed).ToString()
                                              );
                XmlNode askProceedCriterion = specificFilter.SelectSingleNode(xpath);
                if (askProceedCriterion != null &&
                    (askProceedCriterion.InnerText.ToLower() == "true"))
                {
                    displaySecurityLegends_ = displaySecurityLegends_ | DisplaySecurityLegend.AskUserProceed;
                }

                xpath = string.Format(controlTemplate_,
                                               SpecificFrame.SIDEBAR_ID,
                                               SectionId.SECURITY_LEVEL,
                                               SubSectionId.SECURITY_LEVEL_PRED,
                                               ((ulong)Event.Ids.ClientAskUserAbort).ToString()
                                              );
                XmlNode askAbortCriterion = specificFilter.SelectSingleNode(xpath);
                if (askAbortCriterion != null &&
                    askAbortCriterion.InnerText.ToLower() == "true")
                {
                    displaySecurityLegends_ = displaySecurityLegends_ | DisplaySecurityLegend.AskUserAbort;
                }

                xpath = string.Format(controlTemplate_,
                                               SpecificFrame.SIDEBAR_ID,
                                               SectionId.SECURITY_LEVEL,
                                               SubSectionId.SECURITY_LEVEL_PRED,
                                               ((ulong)Event.Ids.ClientClassifyProceed).ToString()
                                              );
                XmlNode classifyProceedCriterion = specificFilter.SelectSingleNode(xpath);
                if (classifyProceedCriterion != null &&
                    (classifyProceedCriterion.InnerText.ToLower() == "true"))
                {
                    displaySecurityLegends_ = displaySecurityLegends_ | DisplaySecurityLegend.ClassifyProceed;
                }

                xpath = string.Format(controlTemplate_,
                                               SpecificFrame.SIDEBAR_ID,
                                               SectionId.SECURITY_LEVEL,
                                               SubSectionId.SECURITY_LEVEL_PRED,
                                               ((ulong)Event.Ids.ClientClassifyAbort).ToString()
                                              );
                XmlNode classifyAbortCriterion = specificFilter.SelectSingleNode(xpath);
                if (classifyAbortCriterion != null &&
                    (classifyAbortCriterion.InnerText.ToLower() == "true"))
                {
                    displaySecurityLegends_ = displaySecurityLegends_ | DisplaySecurityLegend.ClassifyAbort;
                }

                xpath = string.Format(controlTemplate_,
                                               SpecificFrame.SIDEBAR_ID,
                                               SectionId.SECURITY_LEVEL,
                                               SubSectionId.SECURITY_LEVEL_PRED,
                                               ((ulong)Event.Ids.ClientEncryptFileProceed).ToString()
                                              );
                // ClientEncryptFileProceed is read into the EncryptFileProceed legend flag.
                XmlNode EncryptFileProceedCriterion = specificFilter.SelectSingleNode(xpath);
                if (EncryptFileProceedCriterion != null &&
                    (EncryptFileProceedCriterion.InnerText.ToLower() == "true"))
                {
                    displaySecurityLegends_ = displaySecurityLegends_ | DisplaySecurityLegend.EncryptFileProceed;
                }

                xpath = string.Format(controlTemplate_,
                                               SpecificFrame.SIDEBAR_ID,
                                               SectionId.SECURITY_LEVEL,
                                               SubSectionId.SECURITY_LEVEL_PRED,
                                               ((ulong)Event.Ids.ClientEncryptFileAbort).ToString()
                                              );
                XmlNode EncryptFileAbortCriterion = specificFilter.SelectSingleNode(xpath);
                if (EncryptFileAbortCriterion != null &&
                    (EncryptFileAbortCriterion.InnerText.ToLower() == "true"))
                {
                    displaySecurityLegends_ = displaySecurityLegends_ | DisplaySecurityLegend.EncryptFileAbort;
                }

                xpath = string.Format(controlTemplate_,
                                               SpecificFrame.SIDEBAR_ID,
                                               SectionId.SECURITY_LEVEL,
                                               SubSectionId.SECURITY_LEVEL_PRED,
                                               ((ulong)Event.Ids.ClientAllowedEncrypted).ToString()
                                              );
                // The event id ClientAllowedEncrypted maps to the EncryptMedia legend. The graph
                // query tags the same id as encmedia.
                XmlNode EncryptMediaCriterion = specificFilter.SelectSingleNode(xpath);
                if (EncryptMediaCriterion != null &&
                    (EncryptMediaCriterion.InnerText.ToLower() == "true"))
                {
                    displaySecurityLegends_ = displaySecurityLegends_ | DisplaySecurityLegend.EncryptMedia;
                }

                // If no security action was ticked, every legend is shown rather than none.
                if (displaySecurityLegends_ == DisplaySecurityLegend.None)
                    displaySecurityLegends_ = DisplaySecurityLegend.All;



                // Both nodes come from the common filter. timeFrameNode is passed on unchecked to
                // the caption, title and where-predicate helpers.
                XmlNode containersNode = commonFilter.SelectSingleNode("containers");
                XmlNode timeFrameNode = commonFilter.SelectSingleNode("timeFrame");
                // containersNode must exist in the common filter. A missing node throws and is
                // reported as a general error.
                string containersXmlFragment = ReportingContainerUtils.ConvertContainersCascade(containersNode.InnerText);

                // Captions are built before the data set and read the legend flags and sidebar
                // selection set above. This is why those steps come first.
                IDictionary captions = GenerateCaptionsList_(containersXmlFragment, timeFrameNode, dbMng);

                // The layout receives the captions and then the data source. When there are no
                // channel/action rows, the data source passed is null.
                reportLayout_.SetLocalizedCaptions(captions);
                DataSet reportDataSet = SelectReportDataSet_(containersNode,
                                                             timeFrameNode,
                                                             dbMng);
                reportLayout_.SetReportDatasource(reportDataSet);

                // True only when channel/action rows were found. The layout still gets its data
                // source either way.
                return (reportDataSet != null);
            }
            catch (SOperationAbortedException)
            {
                // Kept apart from the general catch so an aborted operation keeps its own error
                // code instead of being wrapped as a general error.
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "GenerateReportDocument failed");
                throw SOperationAbortedException.FromException(e, Errors.GENERAL_ERROR);
            }
        }

        /// <summary>
        /// This method returns a map between the report estimation id and the 
        /// calculated dependencies of the report filter, in case of a specific filter report. 
        /// if this report generator not support estimation, null will be returned.
        /// in case of dedicated XML node, Generator will parse this node and dedicated node
        /// of the report filter. Otherwise, Generator will parse the common filter node and
        /// return the calculated dependencies. returns null in base class
        /// </summary>
        /// <param name="filter">real report filter</param>
        /// <param name="dbMng">db manager</param>
        /// <returns>calculated dependencies, or null.</returns>
        public override IDictionary<string, object> ParseReportDependencies(string filter, DBManager dbMng)
        {
            // This generator does not support estimation, so it always returns null whatever the
            // filter.
            return null;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Generate captions list
        /// </summary>
        /// <param name="containersXmlFragment">containers XML fragment</param>
        /// <param name="timeFrameNode">time frame node</param>
        /// <param name="dbMng">db manager</param>
        /// <returns>captions list</returns>
        private IDictionary GenerateCaptionsList_(string containersXmlFragment, XmlNode timeFrameNode, DBManager dbMng)
        {
            string reportTitle;

            // An empty name means no rule is selected in the sidebar, and the title then has no
            // classification part.
            string classificationName = GetClassificationName_();
            if (!string.IsNullOrEmpty(classificationName))
            {
                // The last argument is true for every time frame type except MANUAL.
                string titleFormat = ReportingUtils.GetStandardTitleString(resourceManager_,
                    Strings.TITLE_FORMAT, !(ReportingUtils.GetTimeFrameType(timeFrameNode) == ProtectorReport.TimeFrameTypes.MANUAL));

                // For example, with title text T and rule name R, the format receives T as {0} and
                // R as {1}.
                reportTitle = string.Format(titleFormat,
                            LocalizationUtils.GetString(resourceManager_, Strings.TITLE),
                            classificationName);
            }
            else
            {
                reportTitle = ReportingUtils.GetStandardTitleString(resourceManager_,
                                                                Strings.TITLE, !(ReportingUtils.GetTimeFrameType(timeFrameNode) == ProtectorReport.TimeFrameTypes.MANUAL));
            }

            // The subtitle describes the selected containers, and the second subtitle describes
            // the time frame, formatted with cultureInfo_.
            string reportSubTitleFilter = ReportingUtils.GetStandardSubtitleContainersEntry(
                resourceManager_,
                containersXmlFragment,
                dbMng);
            string reportSecondSubTitle = ReportingUtils.GetStandardSubtitleTimeEntry(
                timeFrameNode,
                resourceManager_, cultureInfo_);
            string noResultString = ReportingUtils.GetStandardNoResultsString(resourceManager_);

            // A description given at init is kept. Otherwise the localized default is used and
            // stored for later calls.
            if (description_ == null)
            {
                description_ = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.DEFAULT_DESCRIPTION);
            }


            // Create captions list
            IDictionary captionsList = new System.Collections.Hashtable();

            // Every key below is always added, so a Hashtable.Add duplicate can only come from two
            // equal ReportCaptionKeys values.
            captionsList.Add(ReportCaptionKeys.Title, reportTitle);
            captionsList.Add(ReportCaptionKeys.SubTitle, reportSubTitleFilter);
            captionsList.Add(ReportCaptionKeys.SecondSubtitle, reportSecondSubTitle);
            captionsList.Add(ReportCaptionKeys.Description, description_);
            captionsList.Add(ReportCaptionKeys.NoResultsMessage, noResultString);
            // Caption1 to Caption4 label the security action, total, users and view logs columns,
            // in that order.
            captionsList.Add(ReportCaptionKeys.Caption1, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.SECURITY_ACTION_CAPTION));
            captionsList.Add(ReportCaptionKeys.Caption2, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.TOTAL_CAPTION));
            captionsList.Add(ReportCaptionKeys.Caption3, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.NUM_OF_USERS_CAPTION));
            captionsList.Add(ReportCaptionKeys.Caption4, LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.VIEW_LOGS_CAPTION));
            // The indent is joined to the localized label so the label aligns with the indented
            // justification rows.
            captionsList.Add(ReportCaptionKeys.UserJustificationLabel,  JUSTIFICATION_INDENT+ LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.USER_JUSTIFICATION_LABEL));
 
            // Security legend captions
            string blockedText = string.Empty;
            // All nine legend texts start empty. Each one is filled only when its flag is set in
            // displaySecurityLegends_, which becomes All when no action was ticked.
            string abortEncryptFileText = string.Empty;
            string proceedEncryptFileText = string.Empty;
            string encryptMediaText = string.Empty;
            string abortClassifyText = string.Empty;
            string proceedClassifyText = string.Empty;
            string abortAskUserText = string.Empty;
            string proceedAskUserText = string.Empty;
            string allowText = string.Empty;

            // Block
            if ((displaySecurityLegends_ & DisplaySecurityLegend.Block) != 0)
            {
                blockedText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.BLOCKED_TEXT);
            }
            // Encrypt file abort
            if ((displaySecurityLegends_ & DisplaySecurityLegend.EncryptFileAbort) != 0)
            {
                abortEncryptFileText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.ENC_ABORT_TEXT);
            }
            // Encrypt file process
            if ((displaySecurityLegends_ & DisplaySecurityLegend.EncryptFileProceed) != 0)
            {
                proceedEncryptFileText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.ENC_PROCEED_TEXT);
            }
            // Encrypt media
            if ((displaySecurityLegends_ & DisplaySecurityLegend.EncryptMedia) != 0)
            {
                encryptMediaText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.ENC_MEDIA_TEXT);
            }
            // Classify abort
            if ((displaySecurityLegends_ & DisplaySecurityLegend.ClassifyAbort) != 0)
            {
                abortClassifyText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.CLASSIFY_ABORT_TEXT);
            }
            // Classify proceed
            if ((displaySecurityLegends_ & DisplaySecurityLegend.ClassifyProceed) != 0)
            {
                proceedClassifyText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.CLASSIFY_PROCEED_TEXT);
            }
            // ask user abort
            if ((displaySecurityLegends_ & DisplaySecurityLegend.AskUserAbort) != 0)
            {
                abortAskUserText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.ASK_USER_ABORT_TEXT);
            }
            // ask user proceed
            if ((displaySecurityLegends_ & DisplaySecurityLegend.AskUserProceed) != 0)
            {
                proceedAskUserText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.ASK_USER_PROCEED_TEXT);
            }
            if ((displaySecurityLegends_ & DisplaySecurityLegend.Allow) != 0)
            {
                allowText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.ALLOW_TEXT);
            }

            // All nine legend keys are added even when empty, so the layout always finds every
            // key, with empty text for hidden legends.
            captionsList.Add(ReportCaptionKeys.BlockText, blockedText);
            captionsList.Add(ReportCaptionKeys.AbortEncryptFileText, abortEncryptFileText);
            captionsList.Add(ReportCaptionKeys.ProceedEncryptFileText, proceedEncryptFileText);
            captionsList.Add(ReportCaptionKeys.EncryptMediaText, encryptMediaText);
            captionsList.Add(ReportCaptionKeys.AbortClassifyText, abortClassifyText);
            captionsList.Add(ReportCaptionKeys.ProceedClassifyText, proceedClassifyText);
            captionsList.Add(ReportCaptionKeys.AbortAskUserText, abortAskUserText);
            captionsList.Add(ReportCaptionKeys.ProceedAskUserText, proceedAskUserText);
            captionsList.Add(ReportCaptionKeys.AllowText, allowText);

            return captionsList;
        }

        /// <summary>
        /// Execute report sql to build Report Data set
        /// </summary>
        /// <param name="containersFilter">containers filter</param>
        /// <param name="timeFilter">time filter</param>
        /// <param name="dbMng">db manager</param>
        /// <returns>report data set</returns>
        private DataSet SelectReportDataSet_(XmlNode containersFilter,
                                                      XmlNode timeFilter,
                                                      DBManager dbMng)
        {
            try
            {
                // One query builder and one where predicate are shared by every query below. Only
                // the justification queries add an extra condition on top.
                IQueryBuilder builder = dbMng.QueryBuilder;

                // The DataSet gets the expected name so the layout can bind to it.
                DataSet reportDataSet = new DataSet(EXPECTED_DATA_SET_NAME);

                // Built from the sidebar selection together with containers and time frame. It
                // must be built after sidebarBuilder_ exists.
                IPredicate where = createWherePredicate_(containersFilter, timeFilter, builder);
                // Besides the rows, this call fills logsQueryList_, one serialized logs query per
                // row.
                DataTable channelsActionsTable = GetChannelsActionsTable_(where, builder, dbMng);
                reportDataSet.Tables.Add(channelsActionsTable);
                // A report with no channel/action rows returns null, so GenerateReportDocument
                // returns false. In that case no totals, graph or justification queries run, and
                // no relations are built.
                if (channelsActionsTable.Rows.Count == 0)
                {
                    return null;
                }

                // Produce total tables
                channelsActionsTable = GetChannelsActionsTotalTable_(where, builder, dbMng);
                reportDataSet.Tables.Add(channelsActionsTable);

                // The graph table gives one row per channel with a count column per action. It is
                // added without any relation.
                DataTable channelsGraphTable = GetChannelsGraphTable_(where, builder, dbMng);
                reportDataSet.Tables.Add(channelsGraphTable);

                // When justifications are shown, both queries also fill their per-row link arrays.
                // When they are hidden, those arrays are not refilled by this call.
                DataTable channelsJustificationsTable;
                DataTable channlesJustificationsTotalTable;
                if (rbState_ == RadioButtonsStates.DisplayJustifications)
                {
                    channelsJustificationsTable = GetChannelsJustificationsTable_(where, builder, dbMng);
                    channlesJustificationsTotalTable = GetChannelsJustificationsTotalTable_(where, builder, dbMng);
                }
                else
                {
                    // Empty tables with the full justification schema stand in for the queried
                    // ones, so the relations below can still bind their Channel and Action
                    // columns.
                    channelsJustificationsTable = GetEmpayChannelsJustificationsTable_(false);
                    channlesJustificationsTotalTable = GetEmpayChannelsJustificationsTable_(true);
                }

                // Both justification tables are added in either branch, so the relation code below
                // always finds them by name.
                reportDataSet.Tables.Add(channelsJustificationsTable);
                reportDataSet.Tables.Add(channlesJustificationsTotalTable);

                // Create relations
                string relationsName = EXPECTED_RELATIONS_NAME;
                // The parent key is the localized Channel and Action text pair added after the
                // query. Two rows with the same pair would share children.
                DataColumn[] parentColumns = new DataColumn[2] 
                { 
                    reportDataSet.Tables[EXPECTED_CHANNELS_ACTIONS_TABLE_NAME].Columns[ChannelsActionsTableColumns.Channel.ToString()],
                    reportDataSet.Tables[EXPECTED_CHANNELS_ACTIONS_TABLE_NAME].Columns[ChannelsActionsTableColumns.Action.ToString()]
                };
                // The child columns are looked up by name in the justification table, whichever of
                // the two branches created it.
                DataColumn[] childColumns = new DataColumn[2]
                { 
                    reportDataSet.Tables[EXPECTED_CHANNELS_JUSTIFICATIONS_TABLE_NAME].Columns[ChannlesJustificationsTableColumns.Channel.ToString()],
                    reportDataSet.Tables[EXPECTED_CHANNELS_JUSTIFICATIONS_TABLE_NAME].Columns[ChannlesJustificationsTableColumns.Action.ToString()]
                };
                // Constraints are off (false), so justification rows without a matching parent row
                // are allowed. The match uses the localized Channel and Action texts, not the
                // numeric ids.
                DataRelation relation = new DataRelation(relationsName, parentColumns, childColumns, false);
                reportDataSet.Relations.Add(relation);

                // Total relation
                relationsName = EXPECTED_TOTAL_RELATIONS_NAME;
                // The same pairing as above, applied to the two total tables.
                DataColumn[] parentColumns2 = new DataColumn[2] 
                { 
                    reportDataSet.Tables[EXPECTED_CHANNELS_ACTIONS_TOTAL_TABLE_NAME].Columns[ChannelsActionsTableColumns.Channel.ToString()],
                    reportDataSet.Tables[EXPECTED_CHANNELS_ACTIONS_TOTAL_TABLE_NAME].Columns[ChannelsActionsTableColumns.Action.ToString()]
                };
                // In the total justification table the Channel column is the constant alias from
                // the query, not a column added afterwards.
                DataColumn[] childColumns2 = new DataColumn[2]
                { 
                    reportDataSet.Tables[EXPECTED_CHANNELS_JUSTIFICATIONS_TOTAL_TABLE_NAME].Columns[ChannlesJustificationsTableColumns.Channel.ToString()],
                    reportDataSet.Tables[EXPECTED_CHANNELS_JUSTIFICATIONS_TOTAL_TABLE_NAME].Columns[ChannlesJustificationsTableColumns.Action.ToString()]
                };
                // Both total tables carry the same constant "all channels" Channel text in every
                // row, so in effect this relation links rows by Action alone.
                relation = new DataRelation(relationsName, parentColumns2, childColumns2, false);
                reportDataSet.Relations.Add(relation);

                return reportDataSet;
            }
            catch (SOperationAbortedException)
            {
                // Rethrown unchanged to keep the original error code.
                throw;
            }
            catch (Exception e)
            {
                // Traced under its own message before being wrapped as a general error.
                tracer_.Error(e, "_selectReportDataSet failed");
                throw SOperationAbortedException.FromException(e, Errors.GENERAL_ERROR);
            }
        }

        /// <summary>
        /// Builds a per-channel pivot with three nested selects, counting events per channel and
        /// action, spreading each count into an action column, then summing per channel. Afterwards
        /// a localized Channel text column is added to every row.
        /// </summary>
        private DataTable GetChannelsGraphTable_(IPredicate where, IQueryBuilder builder, DBManager dbMng)
        {
            // Nine nested FuncIf calls, each taking a condition, a then-value and an else-value,
            // turn an action id into a short text tag. The first matching id wins, and the
            // innermost else gives the empty tag.
            IList columns = new List<IExpression>()
            {
                builder.ColumnName(InspectorEventsProperties.intChannel.ToString()),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ, 
                                           builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()), 
                                           builder.Value(Convert.ToInt64(Event.Ids.ClientAllowed))),
                        builder.Value("allow"),
                        builder.FuncIf(
                            builder.BinaryPred(BinOperators.EQ, 
                                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()), 
                                builder.Value(Convert.ToInt64(Event.Ids.ClientBlocked))),
                            builder.Value("block"),
                            builder.FuncIf(
                                builder.BinaryPred(BinOperators.EQ,
                                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()),
                                builder.Value(Convert.ToInt64(Event.Ids.ClientAskUserProceed))),
                                builder.Value("askproceed"),
                                builder.FuncIf(
                                    builder.BinaryPred(BinOperators.EQ,
                                    builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()),
                                    builder.Value(Convert.ToInt64(Event.Ids.ClientAskUserAbort))),
                                    builder.Value("askabort"),
                                    builder.FuncIf(
                                        builder.BinaryPred(BinOperators.EQ,
                                        builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()),
                                        builder.Value(Convert.ToInt64(Event.Ids.ClientEncryptFileProceed))),
                                        builder.Value("encproceed"),
                                        builder.FuncIf(
                                            builder.BinaryPred(BinOperators.EQ,
                                            builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()),
                                            builder.Value(Convert.ToInt64(Event.Ids.ClientAllowedEncrypted))),
                                            builder.Value("encmedia"),
                                            builder.FuncIf(
                                                builder.BinaryPred(BinOperators.EQ,
                                                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()),
                                                builder.Value(Convert.ToInt64(Event.Ids.ClientEncryptFileAbort))),
                                                builder.Value("encabort"),
                                                builder.FuncIf(
                                                    builder.BinaryPred(BinOperators.EQ,
                                                    builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()),
                                                    builder.Value(Convert.ToInt64(Event.Ids.ClientClassifyProceed))),
                                                    builder.Value("classifyproceed"),
                                                    builder.FuncIf(
                                                        builder.BinaryPred(BinOperators.EQ,
                                                        builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()),
                                                        builder.Value(Convert.ToInt64(Event.Ids.ClientClassifyAbort))),
                                                        builder.Value("classifyabort"),
                                                        builder.Value(string.Empty)))))))))),
                    "action"),
                builder.ColumnExpression(
                    builder.FuncCount(builder.ColumnName("*")), "count")
            };

            // The innermost select reads the events view filtered by the shared where predicate.
            IFromClause[] fromClause = new IFromClause[] { builder.FromClause(INSPECTOR_EVENTS_TABLE) };
            // Grouping on channel and action gives one count per pair for the pivot below.
            IList groupByCountList = new List<IColumnName>()
            {
                builder.ColumnName(InspectorEventsProperties.intChannel.ToString()),
                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString())
            };

            // Step 1 of 3 counts events per channel and security action and labels each group with
            // a short action tag. An action id not listed gets the empty tag, and none of the
            // pivot columns pick it up.
            var innerSelect = builder.Select(columns, fromClause, where, null, groupByCountList);

            // Each of the nine pivot columns holds the count when the row's tag matches that
            // column's tag and null otherwise. Each tag here must match a tag produced by the
            // first select.
            columns = new List<IExpression>()
            {
                builder.ColumnName(InspectorEventsProperties.intChannel.ToString()),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ,
                                           builder.ColumnName("action"), 
                                           builder.Value("allow")),
                        builder.ColumnName("count"),
                        builder.Value(null)),"allow"),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ,
                                           builder.ColumnName("action"), 
                                           builder.Value("block")),
                        builder.ColumnName("count"),
                        builder.Value(null)),"block"),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ,
                                           builder.ColumnName("action"), 
                                           builder.Value("askproceed")),
                        builder.ColumnName("count"),
                        builder.Value(null)),"askproceed"),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ,
                                           builder.ColumnName("action"), 
                                           builder.Value("askabort")),
                        builder.ColumnName("count"),
                        builder.Value(null)),"askabort"),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ,
                                           builder.ColumnName("action"), 
                                           builder.Value("classifyproceed")),
                        builder.ColumnName("count"),
                        builder.Value(null)),"classifyproceed"),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ,
                                           builder.ColumnName("action"), 
                                           builder.Value("classifyabort")),
                        builder.ColumnName("count"),
                        builder.Value(null)),"classifyabort"),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ,
                                           builder.ColumnName("action"), 
                                           builder.Value("encproceed")),
                        builder.ColumnName("count"),
                        builder.Value(null)),"encproceed"),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ,
                                           builder.ColumnName("action"), 
                                           builder.Value("encabort")),
                        builder.ColumnName("count"),
                        builder.Value(null)),"encabort"),
                builder.ColumnExpression(
                    builder.FuncIf(
                        builder.BinaryPred(BinOperators.EQ,
                                           builder.ColumnName("action"), 
                                           builder.Value("encmedia")),
                        builder.ColumnName("count"),
                        builder.Value(null)),"encmedia"),
            };

            // The first select becomes a derived table named s1 for the pivot step.
            fromClause = new IFromClause[] { builder.FromClause(innerSelect, "s1") };

            // Step 2 of 3 pivots each count into its own action column and sets null in the
            // others. For example, channel 2 with 5 allow and 3 block events yields two rows: (5,
            // null, …) and (null, 3, …).
            var innerInnerSelect = builder.Select(columns, fromClause, null, null, null);

            // The channel id is aliased to INT_CHANNEL so the row loop below can read it. Each
            // summed column is aliased with a ChannelsGraphTableColumns name.
            columns = new List<IExpression>()
            {
                builder.ColumnName(InspectorEventsProperties.intChannel.ToString(), INT_CHANNEL),
                builder.ColumnExpression(
                    builder.FuncSum(builder.ColumnName("allow")), 
                    ChannelsGraphTableColumns.Allowed.ToString()),
                builder.ColumnExpression(
                    builder.FuncSum(builder.ColumnName("block")), 
                    ChannelsGraphTableColumns.Blocked.ToString()),
                builder.ColumnExpression(
                    builder.FuncSum(builder.ColumnName("askproceed")), 
                    ChannelsGraphTableColumns.AskUserProceed.ToString()),
                 builder.ColumnExpression(
                    builder.FuncSum(builder.ColumnName("askabort")), 
                    ChannelsGraphTableColumns.AskUserAbort.ToString()),
                 builder.ColumnExpression(
                    builder.FuncSum(builder.ColumnName("classifyproceed")), 
                    ChannelsGraphTableColumns.ClassifyProceed.ToString()),
                 builder.ColumnExpression(
                    builder.FuncSum(builder.ColumnName("classifyabort")), 
                    ChannelsGraphTableColumns.ClassifyAbort.ToString()),
                 builder.ColumnExpression(
                    builder.FuncSum(builder.ColumnName("encproceed")), 
                    ChannelsGraphTableColumns.FileEncryptProceed.ToString()),
                 builder.ColumnExpression(
                    builder.FuncSum(builder.ColumnName("encabort")), 
                    ChannelsGraphTableColumns.FileEncryptAbort.ToString()),
                  builder.ColumnExpression(
                    builder.FuncSum(builder.ColumnName("encmedia")), 
                    ChannelsGraphTableColumns.MediaEncrypt.ToString())
            };

            // The pivot select becomes a derived table named s2 for the summing step.
            fromClause = new IFromClause[] { builder.FromClause(innerInnerSelect, "s2") };

            IList groupByList = new List<IExpression>()
            {
                builder.ColumnName(InspectorEventsProperties.intChannel.ToString())
            };

            // Step 3 of 3 sums the pivot columns per channel. SQL SUM skips nulls, so the example
            // gives one row (5, 3, …). An action with no events in a channel stays null.
            var summedSelect = builder.Select(columns, fromClause, null, null, groupByList);

            // Runs the final select through ReportingUtils.SafeRunDbSelect and returns its rows as
            // a DataTable.
            DataTable channelsGraphTable = ReportingUtils.SafeRunDbSelect(dbMng,
                                                  summedSelect, tracer_);

            // The name must be set so the table can be found in the data set by
            // EXPECTED_CHANNELS_GRAPH_TABLE_NAME.
            channelsGraphTable.TableName = EXPECTED_CHANNELS_GRAPH_TABLE_NAME;
            // Add channel column
            DataColumn channelColumn = new DataColumn(ChannelsGraphTableColumns.Channel.ToString(), typeof(string));
            // A text column for the localized channel name is added to the query result, because
            // the query returns only the numeric id.
            channelsGraphTable.Columns.Add(channelColumn);
            foreach (DataRow row in channelsGraphTable.Rows)
            {
                // Enum.Parse throws if the stored channel number is not a defined Channels value.
                Channels channel = (Channels)Enum.Parse(typeof(Channels), row[INT_CHANNEL].ToString());
                // The column added above is named "Channel", the same string as
                // ChannelsActionsTableColumns.Channel, so this index hits it.
                row[ChannelsActionsTableColumns.Channel.ToString()] = LocalizationUtils.GetString(
                    resourceManager_,
                    cultureInfo_,
                    ProtectorReport.ReportTextPrefix + channel.ToString());
            }
            // Rows come back in whatever order the database returns them, since this query has no
            // ORDER BY.
            return channelsGraphTable;
        }

        /// <summary>
        /// Counts events and distinct users per channel and action, then adds localized Channel and
        /// Action columns and a text Index column. It also fills logsQueryList_ so each row has a
        /// logs link query under the same index.
        /// </summary>
        private DataTable GetChannelsActionsTable_(IPredicate where, IQueryBuilder builder, DBManager dbMng)
        {
            // The localized link text is selected as a constant value, so every row carries the
            // same text in its ViewLogs cell.
            string viewLogs = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.VIEW_LOGS_TEXT);

            // Total counts every event in the group. Users counts distinct intUser values, so one
            // user with 5 events adds 5 to Total but only 1 to Users.
            IList columns = new List<IExpression>()
            {
                builder.ColumnName(InspectorEventsProperties.intChannel.ToString(), INT_CHANNEL),
                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString(), INT_SECURITY_ACTION),
                builder.ColumnExpression(
                    builder.FuncCount(builder.ColumnName("*")), ChannelsActionsTableColumns.Total.ToString()),
                builder.ColumnExpression(
                    builder.FuncCount(builder.FuncDistinct(builder.ColumnName(InspectorEventsProperties.intUser.ToString()))), ChannelsActionsTableColumns.Users.ToString()),
                builder.ColumnExpression(
                    builder.Value(viewLogs),
                    ChannelsActionsTableColumns.ViewLogs.ToString()),
            };
            // Reads from the same events view as the other queries.
            IList fromClause = new IFromClause[] { builder.FromClause(INSPECTOR_EVENTS_TABLE) };
            IList groupByList = new IColumnName[]
            {
                builder.ColumnName(InspectorEventsProperties.intChannel.ToString()),
                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString())
            };
            // Rows are sorted by channel id only, so the order of actions within one channel is
            // not fixed.
            IList orderByList = new IOrderBy[]
            {
                builder.OrderBy((IColumnRef)builder.ColumnName(InspectorEventsProperties.intChannel.ToString()),
                                SortTypes.ASC)
            };
            ISelect select = builder.Select(columns,
                                            fromClause,
                                            where,
                                            orderByList,
                                            groupByList);

            // Runs the select through ReportingUtils.SafeRunDbSelect.
            DataTable channelsActionsTable = ReportingUtils.SafeRunDbSelect(dbMng,
                                                  select, tracer_);
            // The name must be set before the table is added, because relations find the table by
            // this name.
            channelsActionsTable.TableName = EXPECTED_CHANNELS_ACTIONS_TABLE_NAME;

            // Add index column
            DataColumn indexColumn = new DataColumn(ChannelsActionsTableColumns.Index.ToString(), typeof(string));
            // The index is stored as a string and later comes back to htmlLayoutItemCreated_ as
            // item content.
            channelsActionsTable.Columns.Add(indexColumn);
            // Add channel column
            DataColumn channelColumn = new DataColumn(ChannelsActionsTableColumns.Channel.ToString(), typeof(string));
            channelsActionsTable.Columns.Add(channelColumn);

            // Add security action column
            DataColumn securityActionColumn = new DataColumn(ChannelsActionsTableColumns.Action.ToString(), typeof(string));
            // These added columns hold localized text, and the relation to justifications matches
            // on them.
            channelsActionsTable.Columns.Add(securityActionColumn);

            // Index counts rows in enumeration order from zero, so it matches the query array slot
            // for each row.
            int index = 0;
            // Sized to the row count, so indexes 0 to Count-1 are all valid.
            logsQueryList_ = new string[channelsActionsTable.Rows.Count];
            foreach (DataRow row in channelsActionsTable.Rows)
            {
                // Set channel string
                Channels channel = (Channels)Enum.Parse(typeof(Channels), row[INT_CHANNEL].ToString());
                row[ChannelsActionsTableColumns.Channel.ToString()] = LocalizationUtils.GetString(
                    resourceManager_,
                    cultureInfo_,
                    ProtectorReport.ReportTextPrefix + channel.ToString());

                // Set securityAction string
                Event.Ids securityAction = (Event.Ids)Enum.Parse(typeof(Event.Ids), row[INT_SECURITY_ACTION].ToString());
                // The action text comes from a resource key made of ReportTextPrefix and the
                // Event.Ids member name. Enum.Parse throws on an id that is not defined there.
                row[ChannelsActionsTableColumns.Action.ToString()] = LocalizationUtils.GetString(
                    resourceManager_,
                    cultureInfo_,
                    ProtectorReport.ReportTextPrefix + securityAction.ToString());

                // Set index
                row[ChannelsActionsTableColumns.Index.ToString()] = index.ToString();

                // Row i of this table maps to logsQueryList_[i]. The array is sized to the row
                // count before the loop.
                GenerateLogLink_(ref logsQueryList_, row, index, false, false);

                // The index is advanced after the link is stored, so the next row gets the next
                // slot.
                index++;
            }
            // The caller checks the row count, and an empty result makes the whole data set null.
            return channelsActionsTable;
        }

        /// <summary>
        /// Counts events and distinct users for each channel, action and justification text,
        /// skipping events without justification. It then adds localized columns, fills
        /// logsJustificationsQueryList_, and shortens each justification for display.
        /// </summary>
        private DataTable GetChannelsJustificationsTable_(IPredicate where, IQueryBuilder builder, DBManager dbMng)
        {
            // The same constant link text as in the per-channel action table.
            string viewLogs = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.VIEW_LOGS_TEXT);

            IList columns = new List<IExpression>()
            {
                builder.ColumnName(InspectorEventsProperties.intChannel.ToString(), INT_CHANNEL),
                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString(), INT_SECURITY_ACTION),
                builder.ColumnName(InspectorEventsProperties.txtJustification.ToString(), ChannlesJustificationsTableColumns.Justification.ToString()),
                builder.ColumnExpression(
                    builder.FuncCount(builder.ColumnName("*")), ChannlesJustificationsTableColumns.Total.ToString()),
                builder.ColumnExpression(
                    builder.FuncCount(builder.FuncDistinct(builder.ColumnName(InspectorEventsProperties.intUser.ToString()))), ChannlesJustificationsTableColumns.Users.ToString()),
                builder.ColumnExpression(
                    builder.Value(viewLogs),
                    ChannlesJustificationsTableColumns.ViewLogs.ToString()),
            };
            // Reads from the events view, with the shared where predicate narrowed below.
            IList fromClause = new IFromClause[] { builder.FromClause(INSPECTOR_EVENTS_TABLE)};
            // Events with a null justification are excluded, so only rows with actual user text
            // are grouped.
            IPredicate res = builder.UnaryPred(UnOperators.NOT, builder.UnaryPred(UnOperators.ISNULL, 
                builder.ColumnName(InspectorEventsProperties.txtJustification.ToString())));
            where = PredicateUtils.CombinePredicates(builder, where, res, BinOperators.AND);
                
            // Grouping on the exact justification text means two texts that differ in one
            // character give separate rows.
            IList groupByList = new IColumnName[]
            {
                builder.ColumnName(InspectorEventsProperties.intChannel.ToString()),
                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()),
                builder.ColumnName(InspectorEventsProperties.txtJustification.ToString())
            };
            // Sorted by channel only, as in the action table.
            IList orderByList = new IOrderBy[]
            {
                builder.OrderBy((IColumnRef)builder.ColumnName(InspectorEventsProperties.intChannel.ToString()),
                                SortTypes.ASC)
            };
            ISelect select = builder.Select(columns,
                                            fromClause,
                                            where,
                                            orderByList,
                                            groupByList);

            // Runs the select through ReportingUtils.SafeRunDbSelect.
            DataTable channelsJustificationsTable = ReportingUtils.SafeRunDbSelect(dbMng,
                                                  select, tracer_);
            channelsJustificationsTable.TableName = EXPECTED_CHANNELS_JUSTIFICATIONS_TABLE_NAME;

            // Add index column
            DataColumn indexColumn = new DataColumn(ChannlesJustificationsTableColumns.JustificationIndex.ToString(), typeof(string));
            // JustificationIndex is the row slot in logsJustificationsQueryList_ and is read back
            // through identifier 1.
            channelsJustificationsTable.Columns.Add(indexColumn);
            // Add channel column
            DataColumn channelColumn = new DataColumn(ChannlesJustificationsTableColumns.Channel.ToString(), typeof(string));
            // Localized channel and action text columns are added, and the parent relation matches
            // on them.
            channelsJustificationsTable.Columns.Add(channelColumn);

            // Add security action column
            DataColumn securityActionColumn = new DataColumn(ChannlesJustificationsTableColumns.Action.ToString(), typeof(string));
            channelsJustificationsTable.Columns.Add(securityActionColumn);

            // Index counts rows from zero in enumeration order, one per row.
            int index = 0;
            // Sized to the row count before the loop writes each slot.
            logsJustificationsQueryList_ = new string[channelsJustificationsTable.Rows.Count];
            foreach (DataRow row in channelsJustificationsTable.Rows)
            {
                // Set channel string
                Channels channel = (Channels)Enum.Parse(typeof(Channels), row[INT_CHANNEL].ToString());
                // The same resource key scheme as the action table, so parent and child rows get
                // identical text for the relation.
                row[ChannlesJustificationsTableColumns.Channel.ToString()] = LocalizationUtils.GetString(
                    resourceManager_,
                    cultureInfo_,
                    ProtectorReport.ReportTextPrefix + channel.ToString());

                // Set securityAction string
                Event.Ids securityAction = (Event.Ids)Enum.Parse(typeof(Event.Ids), row[INT_SECURITY_ACTION].ToString());
                // The action text is built the same way as in the parent table, so both sides of
                // the relation hold equal strings.
                row[ChannlesJustificationsTableColumns.Action.ToString()] = LocalizationUtils.GetString(
                    resourceManager_,
                    cultureInfo_,
                    ProtectorReport.ReportTextPrefix + securityAction.ToString());

                // Set index
                row[ChannlesJustificationsTableColumns.JustificationIndex.ToString()] = index.ToString();

                // The log link is built from the full justification text before truncation, so the
                // logs filter matches the stored value and not the shortened one.
                GenerateLogLink_(ref logsJustificationsQueryList_, row, index, true, false);

                // Now trunckate the justification
                string justification = row[ChannlesJustificationsTableColumns.Justification.ToString()].ToString();

                // The indent counts toward the limit. For example, with max 40 and an indent of 3,
                // a 50-char justification keeps its first 37 chars, giving 40 in all, while a
                // 30-char one becomes 33. Substring needs justificationMaxLen_ to be at least the
                // indent length.
                if (JUSTIFICATION_INDENT.Length + justification.Length > justificationMaxLen_)
                {
                    justification =
                    JUSTIFICATION_INDENT +
                    justification.Substring(0, justificationMaxLen_ - JUSTIFICATION_INDENT.Length);
                }
                else
                {
                    justification = JUSTIFICATION_INDENT + justification;
                }

                // The shortened, indented text replaces the original in the same column, while the
                // stored link query keeps the full text.
                row[ChannlesJustificationsTableColumns.Justification.ToString()] = justification;

                // The index moves to the next row's slot.
                index++;
            }
            // The table is returned even when empty. The parent relation tolerates having no child
            // rows.
            return channelsJustificationsTable;
        }

        /// <summary>
        /// Counts events and distinct users per security action across all channels, with a
        /// constant localized Channel value. It adds Index and Action columns and fills
        /// logsTotalQueryList_.
        /// </summary>
        private DataTable GetChannelsActionsTotalTable_(IPredicate where, IQueryBuilder builder, DBManager dbMng)
        {
            // The link text and the all-channels label are both selected as constant values on
            // every row.
            string viewLogs = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.VIEW_LOGS_TEXT);
            string allChannelsText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.ALL_CHANNELS_TEXT);

            // The Channel column comes from the query as a constant alias instead of being added
            // afterwards, so the relation can bind it like the per-channel table.
            IList columns = new List<IExpression>()
            {
                builder.ColumnExpression(
                    builder.Value(allChannelsText),ChannelsActionsTableColumns.Channel.ToString()),
                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString(), INT_SECURITY_ACTION),
                builder.ColumnExpression(
                    builder.FuncCount(builder.ColumnName("*")), ChannelsActionsTableColumns.Total.ToString()),
                builder.ColumnExpression(
                    builder.FuncCount(builder.FuncDistinct(builder.ColumnName(InspectorEventsProperties.intUser.ToString()))), ChannelsActionsTableColumns.Users.ToString()),
                builder.ColumnExpression(
                    builder.Value(viewLogs),
                    ChannelsActionsTableColumns.ViewLogs.ToString()),
            };
            // The same events view and the same where predicate as the per-channel query.
            IList fromClause = new IFromClause[] { builder.FromClause(INSPECTOR_EVENTS_TABLE) };

            // Grouping is by security action only, so each row sums over all channels.
            IList groupByList = new IColumnName[]
            {
                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString())
            };
            // No ORDER BY is given, so row order follows the database.
            ISelect select = builder.Select(columns,
                                            fromClause,
                                            where,
                                            null,
                                            groupByList);

            // Runs the select through ReportingUtils.SafeRunDbSelect.
            DataTable channelsActionsTable = ReportingUtils.SafeRunDbSelect(dbMng,
                                                  select, tracer_);
            // Named so the total relation can find it in the data set.
            channelsActionsTable.TableName = EXPECTED_CHANNELS_ACTIONS_TOTAL_TABLE_NAME;

            // Add index column
            DataColumn indexColumn = new DataColumn(ChannelsActionsTableColumns.Index.ToString(), typeof(string));
            // Only Index and Action are added, because Channel already came from the query.
            channelsActionsTable.Columns.Add(indexColumn);
         
            // Add security action column
            DataColumn securityActionColumn = new DataColumn(ChannelsActionsTableColumns.Action.ToString(), typeof(string));
            channelsActionsTable.Columns.Add(securityActionColumn);

           // Counts from zero so each row's Index equals its slot in logsTotalQueryList_.
           int index = 0;

            // Sized to the row count before the loop fills it.
            logsTotalQueryList_ = new string[channelsActionsTable.Rows.Count];
            foreach (DataRow row in channelsActionsTable.Rows)
            {
                // Set securityAction string
                Event.Ids securityAction = (Event.Ids)Enum.Parse(typeof(Event.Ids), row[INT_SECURITY_ACTION].ToString());
                // The action text is built the same way as in the per-channel table, and the total
                // relation matches on it.
                row[ChannelsActionsTableColumns.Action.ToString()] = LocalizationUtils.GetString(
                    resourceManager_,
                    cultureInfo_,
                    ProtectorReport.ReportTextPrefix + securityAction.ToString());

                // Set index
                row[ChannelsActionsTableColumns.Index.ToString()] = index.ToString();

                // Total links use isTotal so that no channel condition is read from the row.
                GenerateLogLink_(ref logsTotalQueryList_, row, index, false, true);

                // Moves to the next slot.
                index++;
            }
            // Returned to SelectReportDataSet_, which adds it under the total table name.
            return channelsActionsTable;
        }

        /// <summary>
        /// Counts events and distinct users per action and justification text across all channels,
        /// skipping rows with no justification. It then adds Index and Action columns, fills
        /// logsJustificationsTotalQueryList_, and shortens each text for display.
        /// </summary>
        private DataTable GetChannelsJustificationsTotalTable_(IPredicate where, IQueryBuilder builder, DBManager dbMng)
        {
            // The same constant texts as in the action totals query. The all-channels value gives
            // the Channel column that the total relation binds to.
            string viewLogs = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.VIEW_LOGS_TEXT);
            string allChannelsText = LocalizationUtils.GetString(resourceManager_, cultureInfo_, Strings.ALL_CHANNELS_TEXT);

            // Channel is aliased using the ChannelsActionsTableColumns name, which is the same
            // string as the justification enum's Channel.
            IList columns = new List<IExpression>()
            {
                builder.ColumnExpression(
                    builder.Value(allChannelsText),
                    ChannelsActionsTableColumns.Channel.ToString()),
                
                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString(), INT_SECURITY_ACTION),
                builder.ColumnName(InspectorEventsProperties.txtJustification.ToString(), ChannlesJustificationsTableColumns.Justification.ToString()),
                builder.ColumnExpression(
                    builder.FuncCount(builder.ColumnName("*")), ChannlesJustificationsTableColumns.Total.ToString()),
                builder.ColumnExpression(
                    builder.FuncCount(builder.FuncDistinct(builder.ColumnName(InspectorEventsProperties.intUser.ToString()))), ChannlesJustificationsTableColumns.Users.ToString()),
                builder.ColumnExpression(
                    builder.Value(viewLogs),
                    ChannlesJustificationsTableColumns.ViewLogs.ToString()),
            };
            // The same events view as every other query.
            IList fromClause = new IFromClause[] { builder.FromClause(INSPECTOR_EVENTS_TABLE) };

             // Only events that carry a justification are counted in the totals.
             IPredicate res = builder.UnaryPred(UnOperators.NOT, builder.UnaryPred(UnOperators.ISNULL, 
                builder.ColumnName(InspectorEventsProperties.txtJustification.ToString())));
            where = PredicateUtils.CombinePredicates(builder, where, res, BinOperators.AND);
                
            // Totals group by action and justification text across all channels.
            IList groupByList = new IColumnName[]
            {
                builder.ColumnName(InspectorEventsProperties.intSecurityAction.ToString()),
                builder.ColumnName(InspectorEventsProperties.txtJustification.ToString())
            };
      
            // No ORDER BY is given, so rows keep the database's order.
            ISelect select = builder.Select(columns,
                                            fromClause,
                                            where,
                                            null,
                                            groupByList);

            // Runs the select through ReportingUtils.SafeRunDbSelect.
            DataTable channlesJustificationsTotalTable = ReportingUtils.SafeRunDbSelect(dbMng,
                                                  select, tracer_);
            // Named so the total relation can find it as the child table.
            channlesJustificationsTotalTable.TableName = EXPECTED_CHANNELS_JUSTIFICATIONS_TOTAL_TABLE_NAME;

            // Add index column
            DataColumn indexColumn = new DataColumn(ChannlesJustificationsTableColumns.JustificationIndex.ToString(), typeof(string));
            // Index of the row's slot in logsJustificationsTotalQueryList_, read back through
            // identifier 3.
            channlesJustificationsTotalTable.Columns.Add(indexColumn);
         
            // Add security action column
            DataColumn securityActionColumn = new DataColumn(ChannlesJustificationsTableColumns.Action.ToString(), typeof(string));
            // Only Action is added, because Channel already came from the query.
            channlesJustificationsTotalTable.Columns.Add(securityActionColumn);

           // Counts rows from zero to match their query slots.
           int index = 0;

            // Sized to the row count before the loop fills each slot.
            logsJustificationsTotalQueryList_ = new string[channlesJustificationsTotalTable.Rows.Count];
            foreach (DataRow row in channlesJustificationsTotalTable.Rows)
            {
                // Set securityAction string
                Event.Ids securityAction = (Event.Ids)Enum.Parse(typeof(Event.Ids), row[INT_SECURITY_ACTION].ToString());
                // The localized action text matches the parent totals table, and the total
                // relation compares it.
                row[ChannlesJustificationsTableColumns.Action.ToString()] = LocalizationUtils.GetString(
                    resourceManager_,
                    cultureInfo_,
                    ProtectorReport.ReportTextPrefix + securityAction.ToString());

                // Set index
                row[ChannlesJustificationsTableColumns.JustificationIndex.ToString()] = index.ToString();

                // The link is generated from the untruncated justification for the same reason as
                // in the per-channel table.
                GenerateLogLink_(ref logsJustificationsTotalQueryList_, row, index, true, true);

                // Read after the link is stored, so truncation below cannot change the link query.
                string justification = row[ChannlesJustificationsTableColumns.Justification.ToString()].ToString();

                // Now trunckate the justification
                if (JUSTIFICATION_INDENT.Length + justification.Length > justificationMaxLen_)
                {
                    // The same length rule as the per-channel table: the indent counts toward
                    // justificationMaxLen_.
                    justification =
                    JUSTIFICATION_INDENT +
                    justification.Substring(0, justificationMaxLen_ - JUSTIFICATION_INDENT.Length);
                }
                else
                {
                    justification = JUSTIFICATION_INDENT + justification;
                }

                // The display text replaces the full text in the same column.
                row[ChannlesJustificationsTableColumns.Justification.ToString()] = justification;

                // Moves to the next slot.
                index++;
            }
            // Returned to SelectReportDataSet_, which adds it under the total justification table
            // name.
            return channlesJustificationsTotalTable;
        }


        /// <summary> 
        /// Create an empty Justification table - used when no justification are displayed
        /// </summary>
        /// <returns> dummy DataTable with the correct structure </returns>
        private static DataTable GetEmpayChannelsJustificationsTable_(bool isTotal)
        {
            // The column names and types must match the queried justification tables, because the
            // layout and the relations look them up by name.
            DataTable justificationTable = new DataTable();
            // The name depends on isTotal, so the relation code finds this table where it would
            // find the queried one.
            justificationTable.TableName = isTotal ? EXPECTED_CHANNELS_JUSTIFICATIONS_TOTAL_TABLE_NAME : EXPECTED_CHANNELS_JUSTIFICATIONS_TABLE_NAME;

            // Index, Channel and Action are strings, as in the queried tables after their columns
            // are added.
            DataColumn indexColumn = new DataColumn(ChannlesJustificationsTableColumns.JustificationIndex.ToString(), typeof(string));
            justificationTable.Columns.Add(indexColumn);
            DataColumn channelColumn = new DataColumn(ChannlesJustificationsTableColumns.Channel.ToString(), typeof(string));
            justificationTable.Columns.Add(channelColumn);
            DataColumn securityActionColumn = new DataColumn(ChannlesJustificationsTableColumns.Action.ToString(), typeof(string));
            justificationTable.Columns.Add(securityActionColumn);
            DataColumn justificationColumn = new DataColumn(ChannlesJustificationsTableColumns.Justification.ToString(), typeof(string));
            justificationTable.Columns.Add(justificationColumn);
            // Total and Users are typed Int64 to match the count columns of the queried tables.
            DataColumn totalColumn = new DataColumn(ChannlesJustificationsTableColumns.Total.ToString(), typeof(Int64));
            justificationTable.Columns.Add(totalColumn);
            DataColumn usersolumn = new DataColumn(ChannlesJustificationsTableColumns.Users.ToString(), typeof(Int64));
            justificationTable.Columns.Add(usersolumn);
            // ViewLogs is a string column like the constant link text in the queried tables.
            DataColumn viewLogSolumn = new DataColumn(ChannlesJustificationsTableColumns.ViewLogs.ToString(), typeof(string));
            justificationTable.Columns.Add(viewLogSolumn);

            // The table has no rows, so the layout shows no justification lines under any action.
            return justificationTable;
        }

       

        /// <summary>
        /// Create where predicate for sql
        /// </summary>
        /// <param name="containersFilter">containers filter</param>
        /// <param name="timeFilter">time filter</param>
        /// <param name="builder">query builder</param>
        /// <returns>where predivate for the report data sql</returns>
        private IPredicate createWherePredicate_(XmlNode containersFilter,
                                                XmlNode timeFilter,
                                                IQueryBuilder builder)
        {
            // Builds the shared condition for client events from the containers and time frame
            // nodes.
            IPredicate commonWhere = ReportingUtils.GetCommonWherePredicateForClientEvents(
                containersFilter,
                timeFilter,
                builder);

            // Every sidebar section's predicate is joined with AND, so one ticked action and one
            // selected rule must both hold for a row.
            IPredicate sideBarWhere = sidebarBuilder_.GetPredicate(BinOperators.AND);

            // The sidebar and common predicates are ANDed into one where clause that every report
            // query uses.
            IPredicate where = PredicateUtils.CombinePredicates(builder,
                                                                  sideBarWhere,
                                                                  commonWhere,
                                                                  BinOperators.AND);

            // Returned to SelectReportDataSet_, which passes it to every query.
            return where;
        }

        /// <summary>
        /// Prepare classification rule list for watermark dictionary
        /// </summary>
        /// <returns>dictionary of Data classification rules</returns>
        private IDictionary PrepareClassificationRuleList_()
        {
            // Receive the out values of GetAllDefItems, which nothing below reads.
            bool outIsMoreDefinitionsExist;
            uint outCURevision;

            // Maps rule id to rule name. This map becomes the combo box's option list under
            // DATA_CLASSIFICATION_PRED.
            IDictionary dict = new Hashtable();
            // Only the first 1000 classification rules (offset 0) are loaded into the combo list.
            // The out values are not used.
            IList<DefItem> rules = policyDataSource_.GetAllDefItems(ReservedDefinitions.DataClassificationRuleSystem, 1000, 0, null, false, true, false, null,
                                                                    out outIsMoreDefinitionsExist, out outCURevision);
            // Each returned rule adds one entry, and an empty list gives an empty combo box.
            foreach (DefItem defItem in rules)
            {
                // Hashtable.Add throws on a duplicate rule id.
                dict.Add(defItem.Id, defItem.Name);
            }

            // Returned to GenerateReportDocument, which adds it to the dynamic option list.
            return dict;
        }


        /// <summary>
        /// Generate a log link for a specific cell. Meta Data link item will be generated as well. The query body
        /// is stored in the link item and looked upon when the actual link if clicked.
        /// </summary>
        /// <param name="queryList">query list to fill</param>
        /// <param name="currRow">current data row</param>
        /// <param name="index">index in the query list</param>
        /// <param name="withJustification">whether to add a justification condition</param>
        /// <param name="isTotal">whether the row belongs to a total table</param>
        private static void GenerateLogLink_(ref string[] queryList, DataRow currRow, int index, bool withJustification, bool isTotal)
        {
            // The query is used only as a template passed to the filter initializers. The only
            // thing kept is the configuration serialized at the end.
            Query query = Query.Create(DataSource.Types.INSPECTOR_LOGS, -2L);
            // A fresh configuration per row, so conditions from one row never carry into another.
            IConfiguration underlyingConfiguration = new ReadWriteMemoryConfiguration();

            // All edits to the configuration happen between acquiring and releasing the
            // modification lock.
            underlyingConfiguration.AcquireModificationLock();
            // Channel condition
            if (!isTotal)             // total doesn't have a channel
            {
                // The channel id is read from the raw INT_CHANNEL column, not the localized text.
                underlyingConfiguration["Channel"] = ReportingUtils.InitilizeEnumerationFilter(query, "Channel", new long[] { Convert.ToInt64(currRow[INT_CHANNEL]) }, true);
            }
            // Event by id condition
            underlyingConfiguration["EventId"] = ReportingUtils.InitilizeEnumerationFilter(query, "EventId", new long[] { Convert.ToInt64(currRow[INT_SECURITY_ACTION]) }, true);
            // Justification condition
            if (withJustification)
            {
                // The Justification column is read here, and the callers run this method before
                // shortening it.
                string justification = currRow[ChannlesJustificationsTableColumns.Justification.ToString()].ToString();
                underlyingConfiguration["UserJustificationText"] = ReportingUtils.InitilizeTextFilter(query, "UserJustificationText", justification);
            }

            // Released once all conditions are written, before the configuration is serialized.
            underlyingConfiguration.ReleaseModificationLock();

            // The serialized query is stored at the row index, and that index is later used as the
            // item content and the lookup key.
            queryList[index] = XmlUtils.ToString(ConfigurationUtils.ToXml(underlyingConfiguration).DocumentElement, true);
        }



        /// <summary>
        /// Only the eventType is such, that it isn't saved in the inspector logs view. So it will not contribute to the logs view sql formula, but it will contribute for the escape link generation
        /// </summary>
        /// <param name="filter">The report regular filter</param>
        /// <returns>Hash table .each hash row is queryList which was generated.</returns>
        private IDictionary createMetaDataQueryLinkList_(string filter)
        {
            // One configuration holds the report-wide metadata conditions and is serialized once
            // into key "1".
            IConfiguration config = new ReadWriteMemoryConfiguration();
            config.AcquireModificationLock();

            // Holds a single entry keyed "1", which the hidden control format in
            // htmlLayoutItemCreated_ points at.
            IDictionary queryLinkList = new Hashtable();
            Query query = Query.Create(DataSource.Types.INSPECTOR_LOGS, -2L);
            // The EventType condition is taken from a fresh query's body, and ticked monitoring
            // types are appended to its values.
            EnumerationFilter eventTypeCondition = query.Body["EventType"] as EnumerationFilter;

            // Retrieve the eventtype values from the filter's sidebar
            XmlDocument doc = XmlUtils.LoadXml(filter, true);
            XmlElement docElement = doc.DocumentElement;
            // The filter is parsed again here, separately from GenerateReportDocument, to reach
            // the monitoring checkboxes in the specific part.
            XmlElement specificFilter = (XmlElement)XmlUtils.GetNode(docElement, "specific", true);

            // Monitoring criteria
            string xpath = string.Format(controlTemplate_,
                                          SpecificFrame.SIDEBAR_ID,
                                          SectionId.MONITORING_LEVEL,
                                          SubSectionId.MONITORING_LEVEL_PRED,
                                          Convert.ToInt64(Event.Types.eventInspectorStatus));
            // Uses the same element name scheme as the security checkboxes, with the monitoring
            // section, subsection and the numeric event type.
            XmlNode displayAlerts = specificFilter.SelectSingleNode(xpath);
            if (displayAlerts != null &&
                displayAlerts.InnerText.ToLower() == "true")
            {
                eventTypeCondition.Enabled = true;
                // Each ticked type enables the condition and adds its value. With both ticked, the
                // values list holds both types.
                eventTypeCondition.Values.Add(Convert.ToInt64(Event.Types.eventInspectorStatus));
            }

            xpath = string.Format(controlTemplate_,
                                          SpecificFrame.SIDEBAR_ID,
                                          SectionId.MONITORING_LEVEL,
                                          SubSectionId.MONITORING_LEVEL_PRED,
                                          Convert.ToInt64(Event.Types.event_inspector_runtime));
            // The second monitoring option is read the same way for event_inspector_runtime.
            XmlNode displayDeletion = specificFilter.SelectSingleNode(xpath);
            if (displayDeletion != null &&
                displayDeletion.InnerText.ToLower() == "true")
            {
                eventTypeCondition.Enabled = true;
                eventTypeCondition.Values.Add(Convert.ToInt64(Event.Types.event_inspector_runtime));
            }


            // EventType is written even when no monitoring option is ticked. In that case the
            // condition keeps whatever enabled state Query.Create gave it.
            config["EventType"] = eventTypeCondition.ToString();

            // Data classificastion
            string classificationName = GetClassificationName_();
            // A classification filter is added to the logs link only when one rule is selected in
            // the sidebar.
            if (classificationName != string.Empty)
            {
                // Uses the same name as the title, taken from the first selected sidebar option.
                config["ClassificationNames"] = ReportingUtils.InitilizeTextFilter(query, "ClassificationNames", classificationName);
            }

            // Released before serializing, as in GenerateLogLink_.
            config.ReleaseModificationLock();

            // Serialized without its XML declaration wrapper, only the document element, as in
            // GenerateLogLink_.
            queryLinkList.Add("1", XmlUtils.ToString(ConfigurationUtils.ToXml(config).DocumentElement, true));

            // Passed to PlantInReportHtmlHead together with the filter.
            return queryLinkList;
        }

        /// <summary>
        /// Get the selected datal classification rule
        /// </summary>
        /// <returns>Selected data classification rule as string, or an empty string if none is selected</returns>
        private string GetClassificationName_()
        {
            // Reads the options selected in the classification combo box, which requires
            // sidebarBuilder_ to have been created.
            IDictionary<string, Option> selectedClassificationList = sidebarBuilder_.GetSelectedOptions(
                SectionId.DATA_CLASSIFICATION,
                SubSectionId.DATA_CLASSIFICATION_PRED);

            // Stays empty when nothing is selected. Callers test for that to leave out the
            // classification part.
            string classificationName = string.Empty;
            // Should always contain one rule
            foreach (Option option in selectedClassificationList.Values)
            {
                // Only the first selected option is used. With more than one, which one comes
                // first depends on the dictionary's order.
                classificationName = option.DisplayTextKey;
                break;
            }

            // The option's DisplayTextKey serves both as the title argument and as the
            // ClassificationNames filter text.
            return classificationName;
        }

        /// <summary>
        /// This event will be called when the reports generator creates an Html Layout Item
        /// </summary>
        /// <param name="content">Item content</param>
        /// <param name="identifier">Item identifier</param>
        /// <param name="hiddenControlID">Hidden control ID</param>
        /// <param name="mainControlLink">Hidden control link</param>
        /// <returns>metadata query of the item</returns>
        private string htmlLayoutItemCreated_(string content, long identifier, ref string hiddenControlID, ref string mainControlLink)
        {
            // An empty query is returned unless the identifier matches one of the four cases
            // below.
            string metadataQuery = string.Empty;
            hiddenControlID = string.Empty;
            mainControlLink = string.Empty;
            // The hidden control link is a separator, the hidden id, another separator, and the
            // metadata control id followed by "1". For row 2 of the action table this gives
            // separator, "INR$2", separator, metadata id and "1".
            string hiddenControlFormat = ProtectorReport.InspectorLogsLinkDataSeperator + "{0}" +
                                                     ProtectorReport.InspectorLogsLinkDataSeperator +
                                                     ProtectorReport.QueryBodyMetadataControlId + "1";

            // The item content is the row index written into the Index/JustificationIndex column.
            int queryListIndex = Convert.ToInt32(content);
            // only this type of items will get into here, so no need for an 'if'
            switch (identifier)
            {

                // Identifiers 0 to 3 select which of the four query lists to read. Each has its
                // own prefix so hidden control ids from different tables never collide.
                case 0: // regular logs
                    // Each of the four cases pairs its own id prefix with the index, so a hidden
                    // id also names the table it came from.
                    hiddenControlID = "INR$" + queryListIndex.ToString();
                    // Reads the slot filled by GetChannelsActionsTable_, which is why the handler
                    // is attached only after GenerateReportDocument.
                    metadataQuery = logsQueryList_[queryListIndex];
                    break;
                case 1: // justifications logs
                    hiddenControlID = "JNR$" + queryListIndex.ToString();
                    // When justifications are hidden, this array is not filled by the current
                    // call.
                    metadataQuery = logsJustificationsQueryList_[queryListIndex];
                    break;
                case 2: // total regular logs
                    hiddenControlID = "ITNR$" + queryListIndex.ToString();
                    // Reads the slot filled by GetChannelsActionsTotalTable_.
                    metadataQuery = logsTotalQueryList_[queryListIndex];
                    break;
                case 3: // total justifications logs
                    hiddenControlID = "JTNR$" + queryListIndex.ToString();
                    // Reads the slot filled by GetChannelsJustificationsTotalTable_.
                    metadataQuery = logsJustificationsTotalQueryList_[queryListIndex];
                    break;
            }


            // Any other identifier leaves hiddenControlID empty, and the returned query is empty.
            mainControlLink = string.Format(hiddenControlFormat, hiddenControlID);

            // The layout uses the returned query as the item's metadata, and mainControlLink now
            // holds the link data built above.
            return metadataQuery;
        }

        #endregion
    }
}
