/*
 * A WinForms control that edits one DataSecurityRule for a single channel: its security action,
 * monitoring action, monitoring level, optional data label and end-user message. The host calls
 * Localize first, which stores the resource manager and sets the captions. It then calls
 * Initialize, which fills each combo from ChannelsConfig for the rule's feature and channel and
 * selects the rule's current values. While the tab is open, the security-action handler and the
 * message dialog write Action and Message straight onto rule_ and keep the other combos
 * consistent. Save copies the combo selections plus rule_.Message into the rule it is given.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Common.Messaging;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.UI.Common.Features;
using Caltavex.Common;
using Caltavex.Utils.Licensing;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// One tab per channel: loads a rule's actions, monitoring and data label into combos, keeps
    /// them consistent as the security action changes, and writes them back on Save.
    /// </summary>
    public class DataControlChannelTab : UserControl, IDataControlPolicyTab
    {
        #region Privates

        /// <summary>
        /// Each member is passed to LocalizationUtils.GetString as a resource key, and every one of
        /// them is read in Localize.
        /// </summary>
        private enum Strings
        {
            SecurityActionLabel,
            MonitoringActionLabel,
            MonitoringLevelLabel,
            DataLabelLabel,
            EditLabelsButton,
            MessageLabel,
            TabName,
            BoxName,
            EditButton
        }

        /// <summary>
        /// Feature value that selects the mobile message layout and mobile defaults.
        /// </summary>
        private const string MobileFeature = "$$$mobile";

        /// <summary>
        /// Written only by Localize, so TabName returns null until Localize has run.
        /// </summary>
        private string tabName_;

        /// <summary>
        /// Supplies, per feature and channel, the dictionaries that fill every combo, each entry
        /// pairing a value with a resource key for its text.
        /// </summary>
        private readonly ChannelsConfig channelsConfig_;
        /// <summary>
        /// Selects the options ChannelsConfig returns, and is compared with MobileFeature to pick
        /// the mobile layout and defaults.
        /// </summary>
        private readonly string feature_;
        /// <summary>
        /// Derived from the rule in Initialize; HelpTopic and the message dialog both use it, so
        /// they need Initialize to have run.
        /// </summary>
        private Channels channel_;
        /// <summary>
        /// Consulted only to decide whether InterceptAndAllow appears in the security-action combo.
        /// </summary>
        private readonly ILicensingInfo licensingInfo_;

        /// <summary>
        /// Set by Localize; the dropdown fillers and the message dialog all read their texts
        /// through it.
        /// </summary>
        private ResourceManager resourceManager_;

        /// <summary>
        /// Supplies the message label text and a per-rule dictionary of messages keyed by action
        /// name, which both the handler and the Edit dialog read and write.
        /// </summary>
        private readonly EumMessageCache messagesCache_;
        /// <summary>
        /// Neither field is used here except to pass it on to the message editor dialog.
        /// </summary>
        private readonly IPolicyManager policyManager_;
        private readonly LayoutComponentsSynchronizer synchronizer_;

        /// <summary>
        /// Set by Initialize; the handlers write Action and Message onto it while the tab is open,
        /// and Save reads Message back from it.
        /// </summary>
        private DataSecurityRule rule_;
        /// <summary>
        /// True only when the channel offers at least one data label; it controls both the row's
        /// visibility and whether Save writes DataLabel.
        /// </summary>
        private bool visibleDataLabel_;

        /// <summary>
        /// Designer container; Dispose releases it together with the two GridBagLayouts created on
        /// it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbSettings_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblSettings_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblMessage_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblMonitoringLevel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblMonitoringAction_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblSecurityAction_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnEditMessage_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblGlobalSpecificMessage_;
        private System.Windows.Forms.ImageCombo cbSecurityAction_;
        private Caltavex.UI.Common.Controls.XP.XpComboBox cbMonitoringAction_;
        private Caltavex.UI.Common.Controls.XP.XpComboBox cbMonitoringLevel_;
        private Caltavex.UI.Common.Controls.XP.XpComboBox cbDataLabel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblDataLabel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnEditLabels_;

        #endregion

        #region Constructor
        /// <summary>
        /// The controls stay empty until Initialize fills them from the channel's configuration.
        /// </summary>
        public DataControlChannelTab(ChannelsConfig channelsConfig, string feature,ILicensingInfo licensingInfo, EumMessageCache messageCache, IPolicyManager policyManager, LayoutComponentsSynchronizer synchronizer)
        {
            channelsConfig_ = channelsConfig;
            feature_ = feature;
            licensingInfo_ = licensingInfo;
            messagesCache_ = messageCache;
            policyManager_ = policyManager;
            synchronizer_ = synchronizer;
            // The combos are still empty here, so no selection handler can fire during
            // construction.
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Each call appends items to the combos without clearing them first. The rule passed in
        /// becomes rule_ and is the object that later edits go to.
        /// </summary>
        public void Initialize(DataSecurityRule mainRule, List<DataSecurityRule> destinationGroups)
        {
            rule_ = mainRule;
            // Together with feature_, the channel decides which options each combo offers.
            channel_ = RulesUtils.GetRelatedChannel(rule_);

            // The dropdown texts come from resourceManager_, so Localize must run before
            // Initialize.
            SetSecurityActionDropdown_();
            SetMonitoringActionDropdown_();
            SetMonitoringLevelDropdown_();
            // A count of zero means no label items are added and the data label combo's selection
            // stays null.
            IDictionary<DataLabeling, string> dlDictionary = channelsConfig_.GetDataLabel(feature_, channel_);
            if (dlDictionary.Count > 0)
            {
                SetDataLabelDropdown_(dlDictionary);
            }
            // If the channel offers no data labels, the label row stays hidden and Save leaves the
            // rule's existing DataLabel untouched.
            visibleDataLabel_ = dlDictionary.Count > 0;

            // The monitoring values are applied before the security action because setting
            // SecurityAction_ raises the security-action handler when the selection moves, and
            // that handler may overwrite the monitoring action, the monitoring level and
            // rule_.Message to keep them consistent.
            MonitoringLevel_ = rule_.MonitoringLevel;
            MonitoringAction_ = rule_.EventAction;
            SecurityAction_ = rule_.Action;
            // The label is applied after the security action, so the rule's stored label replaces
            // any None the handler chose, provided that label matches an item; the assignment also
            // raises the data label handler.
            DataLabel_ = rule_.DataLabel;

            // The row is shown or hidden only after its value is set.
            InitializeVisibleDataLabel_(visibleDataLabel_);

            // The message label must be written before SetEditButtonStatus_, which may blank it
            // again for actions that show no message.
            SetMessageText_();
            SetEditButtonStatus_();
            SetEditLabelsButtonStatus_();
        }

        /// <summary>
        /// The captions can be set before Initialize, but the stored manager is also what every
        /// dropdown filler and the Edit dialog look up their texts with.
        /// </summary>
        public void Localize(ResourceManager manager)
        {
            tabName_ = LocalizationUtils.GetString(manager, Strings.TabName);
            this.gbSettings_.Text = LocalizationUtils.GetString(manager, Strings.BoxName);
            this.lblSecurityAction_.Text = LocalizationUtils.GetString(manager, Strings.SecurityActionLabel);
            this.lblMonitoringAction_.Text = LocalizationUtils.GetString(manager, Strings.MonitoringActionLabel);
            this.lblMonitoringLevel_.Text = LocalizationUtils.GetString(manager, Strings.MonitoringLevelLabel);
            this.lblDataLabel_.Text = LocalizationUtils.GetString(manager, Strings.DataLabelLabel);
            this.btnEditLabels_.Text = LocalizationUtils.GetString(manager, Strings.EditLabelsButton);
            this.lblMessage_.Text = LocalizationUtils.GetString(manager, Strings.MessageLabel);
            this.btnEditMessage_.Text = LocalizationUtils.GetString(manager, Strings.EditButton);
            // Initialize depends on this field being set, so its dropdown texts resolve.
            this.resourceManager_ = manager;
        }

        /// <summary>
        /// Every combination on this tab is accepted, since the handlers keep the values
        /// consistent.
        /// </summary>
        public bool CanSave()
        {
            return true;
        }

        /// <summary>
        /// Action, EventAction and MonitoringLevel are read from the combos rather than from rule_,
        /// so each of those combos must have a selection when Save runs.
        /// </summary>
        public void Save(DataSecurityRule mainRule, List<DataSecurityRule> destinationGroups)
        {
            mainRule.Action = SecurityAction_;
            mainRule.EventAction = MonitoringAction_;
            mainRule.MonitoringLevel = MonitoringLevel_;
            // The message has no control of its own: the edit dialog and the security-action
            // handler write it straight to rule_, so it is copied from there.
            mainRule.Message = rule_.Message;
            if (visibleDataLabel_)
            {
                mainRule.DataLabel = DataLabel_;
            }
        }

        #region IDataControlPolicyTab Members

        /// <summary>
        /// This tab always reports itself as the General tab and sorts first.
        /// </summary>
        public DataControlPolicyTabs TabType
        {
            get { return DataControlPolicyTabs.General; }
        }

        public string TabName
        {
            get { return tabName_; }
        }

        public string HelpTopic
        {
            // The topic is the prefix followed by the channel's enum name.
            get { return HelpTopics.PolicyWorld.InspectorPolicy.EditChannelPrefix + channel_; }
        }

        public int TabOrder
        {
            get { return 0; }
        }
        #endregion

        /// <summary>
        /// Maps between the enum and the combo item whose Tag holds it. A setter call that changes
        /// the selection raises cbSecurityAction__SelectedIndexChanged, which may in turn rewrite
        /// the other combos and rule_.
        /// </summary>
        private SecurityActions SecurityAction_
        {
            get
            {
                // Requires a selected item; the cast fails when the combo is empty or nothing is
                // selected.
                ImageComboItem item = (ImageComboItem) cbSecurityAction_.SelectedItem;
                return (SecurityActions)item.Tag;
            }
            set{
                // If no item carries the value, the selection is left as it was.
                foreach (ImageComboItem item in cbSecurityAction_.Items)
                {
                    // Every item is checked, so if two items carried the same value, the last one
                    // would end up selected.
                    if ((SecurityActions)item.Tag == value)
                    {
                        cbSecurityAction_.SelectedItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// Only cbSecurityAction_ and cbDataLabel_ have selection handlers, so setting this
        /// property or the monitoring level triggers no further logic. An unmatched value leaves
        /// the selection unchanged.
        /// </summary>
        private EventActions MonitoringAction_
        {
            get
            {
                // Requires a selected item, like SecurityAction_.
                return ((MonitoringActionItem)cbMonitoringAction_.SelectedItem).MonitoringAction;
            }
            set
            {
                foreach (MonitoringActionItem item in cbMonitoringAction_.Items)
                {
                    if (item.MonitoringAction == value)
                    {
                        cbMonitoringAction_.SelectedItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same pattern as MonitoringAction_: the getter needs a selected item, and an
        /// unmatched value in the setter changes nothing.
        /// </summary>
        private MonitoringLevels MonitoringLevel_
        {
            get
            {
                // Requires a selected item, like SecurityAction_.
                return ((MonitoringLevelItem)cbMonitoringLevel_.SelectedItem).MonitoringLevel;
            }
            set
            {
                foreach (MonitoringLevelItem item in cbMonitoringLevel_.Items)
                {
                    if (item.MonitoringLevel == value)
                    {
                        cbMonitoringLevel_.SelectedItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// Although the type is nullable, the getter never returns null, because an empty selection
        /// maps to DataLabeling.None.
        /// </summary>
        private DataLabeling? DataLabel_
        {
            get
            {
                // An empty selection reads as None, so a hidden or unfilled label combo behaves as
                // no label.
                return cbDataLabel_.SelectedItem == null ? DataLabeling.None : ((DataLabelItem)cbDataLabel_.SelectedItem).DataLabel;
            }
            set
            {
                // A null or unmatched value leaves the selection unchanged.
                foreach (DataLabelItem item in cbDataLabel_.Items)
                {
                    if (item.DataLabel == value)
                    {
                        // Changing the selection raises cbDataLabel__SelectedIndexChanged, which
                        // updates the Edit Labels button.
                        cbDataLabel_.SelectedItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the image list and the items side by side, one image per item, in the order the
        /// configuration dictionary enumerates.
        /// </summary>
        private void SetSecurityActionDropdown_()
        {
            // The licence check uses the name of the enum member as the feature key.
            bool isAdvancedDlpEnabled = licensingInfo_.IsFeatureEnabled(ApplicationFeatures.DataSecurity.ToString());

            IDictionary<SecurityActions, string> actions = channelsConfig_.GetSecurityActions(feature_, channel_);
            int count = 0;
            foreach (KeyValuePair<SecurityActions, string> action in actions)
            {
                // Without the ADVANCED_DLP licence this action is never offered, so a rule that
                // already holds it matches no item and keeps the default selection.
                if (action.Key == SecurityActions.InterceptAndAllow && !isAdvancedDlpEnabled) { continue; }

                Image img = SecurityActionCellViewer.GetImageForSecurityAction(action.Key, false);
                // action.Value is a resource key, so resourceManager_ must have been set by
                // Localize beforehand.
                string s = LocalizationUtils.GetString(resourceManager_, action.Value);
                cbSecurityAction_.Images.Add(img);
                // The image index is the running count of items added, not the dictionary
                // position, so skipped actions keep each item aligned with the image added just
                // before it.
                ImageComboItem item = new ImageComboItem(s, count++);
                // The Tag is what SecurityAction_ casts back to the enum, in both its getter and
                // its setter.
                item.Tag = action.Key;
                cbSecurityAction_.Items.Add(item);
            }
        }

        /// <summary>
        /// Adds one item per configured event action, in dictionary order, with its text resolved
        /// through resourceManager_.
        /// </summary>
        private void SetMonitoringActionDropdown_()
        {
            IDictionary<EventActions, string> eventActions = channelsConfig_.GetEventActions(feature_, channel_);

            foreach (KeyValuePair<EventActions, string> eventAction in eventActions)
            {
                MonitoringActionItem action = new MonitoringActionItem();
                action.MonitoringAction = eventAction.Key;
                // The combo displays this text through MonitoringActionItem.ToString.
                action.Text = LocalizationUtils.GetString(resourceManager_, eventAction.Value);
                cbMonitoringAction_.Items.Add(action);
            }
        }

        /// <summary>
        /// Uses the same pattern as SetMonitoringActionDropdown_, applied to the configured
        /// monitoring levels.
        /// </summary>
        private void SetMonitoringLevelDropdown_()
        {
            IDictionary<MonitoringLevels, string> monitoringLevels = channelsConfig_.GetMonitoringLevels(feature_, channel_);

            foreach (KeyValuePair<MonitoringLevels, string> monitoringLevel in monitoringLevels)
            {
                MonitoringLevelItem item = new MonitoringLevelItem();
                item.MonitoringLevel = monitoringLevel.Key;
                item.Text = LocalizationUtils.GetString(resourceManager_, monitoringLevel.Value);
                cbMonitoringLevel_.Items.Add(item);
            }
        }

        /// <summary>
        /// Initialize calls this only for a non-empty dictionary; each entry's value is a resource
        /// key for the shown text.
        /// </summary>
        private void SetDataLabelDropdown_(IEnumerable<KeyValuePair<DataLabeling, string>> dlDictionary)
        {
            foreach (KeyValuePair<DataLabeling, string> entry in dlDictionary)
            {
                DataLabelItem item = new DataLabelItem();
                item.DataLabel = entry.Key;
                item.Text = LocalizationUtils.GetString(resourceManager_, entry.Value);
                cbDataLabel_.Items.Add(item);
            }
        }

        /// <summary>
        /// The text is derived from rule_ as it stands at the moment of the call, so callers update
        /// rule_.Message before calling this.
        /// </summary>
        private void SetMessageText_()
        {
            lblGlobalSpecificMessage_.Text = messagesCache_.GetLocalizedString(rule_, false);
        }

        /// <summary>
        /// Opens the message editor on the rule's current message and action. A cancelled dialog
        /// leaves the label, rule_ and the cache untouched.
        /// </summary>
        private void btnEditMessage__Click(object sender, EventArgs e)
        {
            MessageCenterLayoutTypes layoutType = MessageCenterLayoutTypes.DataControl;
            // Mobile rules use their own message layout.
            if (feature_ == MobileFeature)
            {
                layoutType = MessageCenterLayoutTypes.MobileDataControl;
            }

            // The dialog receives the channel and action as their enum names; the using block
            // disposes it once the result has been applied.
            using (SpecificEndUserMessageEditorFrm frmMessage = new SpecificEndUserMessageEditorFrm(rule_.Message, layoutType, channel_.ToString(), rule_.Action.ToString(), policyManager_, synchronizer_))
            {
                // The action is passed in so the dialog can localize itself for it.
                frmMessage.Localize(resourceManager_, rule_.Action);
                if (frmMessage.ShowDialog() != DialogResult.OK) { return; }

                // The label is refreshed from the dialog's choice, because rule_.Message is only
                // assigned on the next line.
                lblGlobalSpecificMessage_.Text = messagesCache_.GetLocalizedString(!frmMessage.IsCustom, frmMessage.ShowMessage);
                // The custom message is kept when the dialog reports IsCustom; otherwise the
                // global message is kept.
                rule_.Message = frmMessage.IsCustom ? frmMessage.CustomMessageDefItem : frmMessage.GlobalMessageDefItem;

                Dictionary<string, DefItem> messages = messagesCache_.GetRuleCache(rule_);
                // The cache is keyed by the action name, so switching to another action and back
                // restores this message instead of the stored default.
                messages[rule_.Action.ToString()] = rule_.Message; //change the permanent cache
            }
        }

        /// <summary>
        /// Delegates to the shared features invoker; nothing on this tab is updated after it
        /// returns.
        /// </summary>
        private void btnEditLabels__Click(object sender, EventArgs e)
        {
            GeneralFeaturesInvoker invoker = new GeneralFeaturesInvoker();
            invoker.OpenDataLabeling();
        }

        /// <summary>
        /// Runs whenever the security selection changes, including the assignment made in
        /// Initialize, and rewrites rule_.Action, rule_.Message, the monitoring combos and the data
        /// label.
        /// </summary>
        private void cbSecurityAction__SelectedIndexChanged(object sender, EventArgs e)
        {
            // The message is reloaded per action: IgnoreActivity shows none, and any other action
            // takes the cached message for that action or null if none is cached.
            rule_.Action = SecurityAction_;
            if (SecurityAction_ == SecurityActions.IgnoreActivity)
            {
                rule_.Message = null;
            }
            else
            {
                // This is the same dictionary the Edit dialog writes to, so a message edited for
                // an action returns when that action is chosen again.
                Dictionary<string, DefItem> messages = messagesCache_.GetRuleCache(rule_);
                DefItem msg;
                rule_.Message = messages.TryGetValue(SecurityAction_.ToString(), out msg) ? msg : null;
            }
            // This must come before SetEditButtonStatus_, which blanks the message label for
            // IgnoreActivity and for ReportUsingPopup on mobile.
            SetMessageText_();    

            // IgnoreActivity forces reporting off; leaving IgnoreActivity while reporting or
            // monitoring is off turns both back on, with events only on mobile and full monitoring
            // otherwise.
            if (SecurityAction_ == SecurityActions.IgnoreActivity)
            {
                // If the channel offers no DoNotReport or NoMonitoring item, the setter leaves
                // that combo as it was.
                MonitoringAction_ = EventActions.DoNotReport;
                MonitoringLevel_ = MonitoringLevels.NoMonitoring;
            }
            else if (MonitoringAction_ == EventActions.DoNotReport || MonitoringLevel_ == MonitoringLevels.NoMonitoring)
            {
                // Example: going from IgnoreActivity, which holds DoNotReport and NoMonitoring, to
                // any other action gives ReportUsingPopup plus FullMonitoring, or plus OnlyEvents
                // on mobile. Moving between two other actions while ReportUsingPopup and
                // OnlyEvents are set leaves both unchanged.
                MonitoringAction_ = EventActions.ReportUsingPopup;
                MonitoringLevel_ = feature_ == MobileFeature ? MonitoringLevels.OnlyEvents : MonitoringLevels.FullMonitoring;
            }

            //Remove the data label when the selected action is Intercept (ADV-7103)
            if (SecurityAction_ == SecurityActions.Intercept)
            {
                // Intercept clears the label and disables its combo, so no label can be picked
                // until another action is selected.
                DataLabel_ = DataLabeling.None;
                cbDataLabel_.Enabled = false;
            }
            else
            {
                // IgnoreActivity also clears the label, but the combo stays as enabled as the
                // security combo.
                if (SecurityAction_ == SecurityActions.IgnoreActivity)
                {
                    DataLabel_ = DataLabeling.None;
                }
                // Outside Intercept, the label combo follows the security combo's enabled state.
                cbDataLabel_.Enabled = cbSecurityAction_.Enabled;
            }

            // This comes last so that it sees the final action and can blank the message label
            // that SetMessageText_ just wrote.
            SetEditButtonStatus_();
        }

        /// <summary>
        /// Wired in InitializeComponent and kept separate from the security-action handler, so any
        /// label change, whether made by the user or in code, updates the button.
        /// </summary>
        private void cbDataLabel__SelectedIndexChanged(object sender, EventArgs e)
        {
            // Also runs when the security-action handler resets the label to None, which disables
            // Edit Labels.
            SetEditLabelsButtonStatus_();
        }

        /// <summary>
        /// Hides or shows the whole data label row, the caption, combo and Edit Labels button
        /// together; it is called only from Initialize.
        /// </summary>
        private void InitializeVisibleDataLabel_(bool visible)
        {
            lblDataLabel_.Visible = visible;
            cbDataLabel_.Visible = visible;
            btnEditLabels_.Visible = visible;
        }

        /// <summary>
        /// Called from Initialize and from the security-action handler, each time after
        /// SetMessageText_.
        /// </summary>
        private void SetEditButtonStatus_()
        {
            //If Rules action is 'IgnoreActivity' or the action is 'ReportUsingPopup' in Mobile - Edit is disabled
            if (SecurityAction_ == SecurityActions.IgnoreActivity ||
                (feature_ == MobileFeature &&
                 SecurityAction_ == SecurityActions.ReportUsingPopup))
            {
                this.btnEditMessage_.Enabled = false;
                this.lblGlobalSpecificMessage_.Text = string.Empty;
            }
            else
            {
                // Enabling does not restore the label text; only SetMessageText_ writes it.
                this.btnEditMessage_.Enabled = true;
            }
        }

        private void SetEditLabelsButtonStatus_()
        {
            // Edit Labels is usable only while a real label is selected.
            btnEditLabels_.Enabled = (DataLabel_ != DataLabeling.None);
        }

        /// <summary>
        /// Releases the designer container, which owns the two GridBagLayouts, before the base
        /// control disposes its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// An outer GridBagLayout fills the tab with the group box, and an inner one arranges the
        /// rows: security action in row 0, monitoring action in row 1, monitoring level in row 2,
        /// the data label in row 3 and the message with its Edit button in row 4. Only the
        /// security-action and data label combos get SelectedIndexChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gbSettings_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.btnEditLabels_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.cbDataLabel_ = new Caltavex.UI.Common.Controls.XP.XpComboBox();
            this.lblDataLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.cbMonitoringLevel_ = new Caltavex.UI.Common.Controls.XP.XpComboBox();
            this.cbMonitoringAction_ = new Caltavex.UI.Common.Controls.XP.XpComboBox();
            this.cbSecurityAction_ = new System.Windows.Forms.ImageCombo();
            this.btnEditMessage_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.lblGlobalSpecificMessage_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblMessage_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblMonitoringLevel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblMonitoringAction_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblSecurityAction_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.gblSettings_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            this.gbSettings_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gblSettings_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            // 
            // gbSettings_
            // 
            this.gblMain_.SetConstraints(this.gbSettings_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 20), 0, 0, false));
            this.gbSettings_.Controls.Add(this.btnEditLabels_);
            this.gbSettings_.Controls.Add(this.cbDataLabel_);
            this.gbSettings_.Controls.Add(this.lblDataLabel_);
            this.gbSettings_.Controls.Add(this.cbMonitoringLevel_);
            this.gbSettings_.Controls.Add(this.cbMonitoringAction_);
            this.gbSettings_.Controls.Add(this.cbSecurityAction_);
            this.gbSettings_.Controls.Add(this.btnEditMessage_);
            this.gbSettings_.Controls.Add(this.lblGlobalSpecificMessage_);
            this.gbSettings_.Controls.Add(this.lblMessage_);
            this.gbSettings_.Controls.Add(this.lblMonitoringLevel_);
            this.gbSettings_.Controls.Add(this.lblMonitoringAction_);
            this.gbSettings_.Controls.Add(this.lblSecurityAction_);
            this.gbSettings_.Location = new System.Drawing.Point(10, 10);
            this.gblMain_.SetMinimumSize(this.gbSettings_, new System.Drawing.Size(500, 270));
            this.gbSettings_.Name = "gbSettings_";
            this.gbSettings_.PreferredSize = new System.Drawing.Size(500, 270);
            this.gblMain_.SetPreferredSize(this.gbSettings_, new System.Drawing.Size(500, 270));
            this.gbSettings_.Size = new System.Drawing.Size(500, 270);
            this.gbSettings_.TabIndex = 0;
            this.gbSettings_.TabStop = false;
            this.gbSettings_.Text = "gbSettings_";
            // 
            // btnEditLabels_
            // 
            this.btnEditLabels_.AutoSize = true;
            this.gblSettings_.SetConstraints(this.btnEditLabels_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.btnEditLabels_.HGap = 15;
            this.btnEditLabels_.Location = new System.Drawing.Point(379, 157);
            this.btnEditLabels_.Name = "btnEditLabels_";
            this.gblSettings_.SetPreferredSize(this.btnEditLabels_, new System.Drawing.Size(94, 19));
            this.btnEditLabels_.Size = new System.Drawing.Size(94, 19);
            this.btnEditLabels_.TabIndex = 14;
            this.btnEditLabels_.Text = "Edit Labels";
            this.btnEditLabels_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            this.btnEditLabels_.Click += new System.EventHandler(this.btnEditLabels__Click);
            // 
            // cbDataLabel_
            // 
            this.gblSettings_.SetConstraints(this.cbDataLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 2, 2, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.cbDataLabel_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataLabel_.FormattingEnabled = true;
            this.cbDataLabel_.Location = new System.Drawing.Point(159, 155);
            this.gblSettings_.SetMinimumSize(this.cbDataLabel_, new System.Drawing.Size(210, 21));
            this.cbDataLabel_.Name = "cbDataLabel_";
            this.gblSettings_.SetPreferredSize(this.cbDataLabel_, new System.Drawing.Size(210, 21));
            this.cbDataLabel_.Size = new System.Drawing.Size(210, 21);
            this.cbDataLabel_.TabIndex = 13;
            this.cbDataLabel_.SelectedIndexChanged += new System.EventHandler(this.cbDataLabel__SelectedIndexChanged);
            // 
            // lblDataLabel_
            // 
            this.lblDataLabel_.AutoSize = true;
            this.gblSettings_.SetConstraints(this.lblDataLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 0), 0, 0, false));
            this.lblDataLabel_.Location = new System.Drawing.Point(27, 163);
            this.lblDataLabel_.Name = "lblDataLabel_";
            this.lblDataLabel_.Size = new System.Drawing.Size(72, 13);
            this.lblDataLabel_.TabIndex = 12;
            this.lblDataLabel_.Text = "lblDataLabel_";
            // 
            // cbMonitoringLevel_
            // 
            this.gblSettings_.SetConstraints(this.cbMonitoringLevel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.cbMonitoringLevel_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMonitoringLevel_.FormattingEnabled = true;
            this.cbMonitoringLevel_.Location = new System.Drawing.Point(159, 126);
            this.gblSettings_.SetMinimumSize(this.cbMonitoringLevel_, new System.Drawing.Size(210, 21));
            this.cbMonitoringLevel_.Name = "cbMonitoringLevel_";
            this.gblSettings_.SetPreferredSize(this.cbMonitoringLevel_, new System.Drawing.Size(210, 21));
            this.cbMonitoringLevel_.Size = new System.Drawing.Size(210, 21);
            this.cbMonitoringLevel_.TabIndex = 11;
            // 
            // cbMonitoringAction_
            // 
            this.gblSettings_.SetConstraints(this.cbMonitoringAction_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.cbMonitoringAction_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMonitoringAction_.FormattingEnabled = true;
            this.cbMonitoringAction_.Location = new System.Drawing.Point(159, 95);
            this.gblSettings_.SetMinimumSize(this.cbMonitoringAction_, new System.Drawing.Size(210, 21));
            this.cbMonitoringAction_.Name = "cbMonitoringAction_";
            this.gblSettings_.SetPreferredSize(this.cbMonitoringAction_, new System.Drawing.Size(210, 21));
            this.cbMonitoringAction_.Size = new System.Drawing.Size(210, 21);
            this.cbMonitoringAction_.TabIndex = 10;
            // 
            // cbSecurityAction_
            // 
            this.gblSettings_.SetConstraints(this.cbSecurityAction_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.cbSecurityAction_.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.cbSecurityAction_.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSecurityAction_.FormattingEnabled = true;
            this.cbSecurityAction_.Location = new System.Drawing.Point(159, 64);
            this.gblSettings_.SetMinimumSize(this.cbSecurityAction_, new System.Drawing.Size(210, 21));
            this.cbSecurityAction_.Name = "cbSecurityAction_";
            this.gblSettings_.SetPreferredSize(this.cbSecurityAction_, new System.Drawing.Size(210, 21));
            this.cbSecurityAction_.Size = new System.Drawing.Size(210, 21);
            this.cbSecurityAction_.TabIndex = 9;
            this.cbSecurityAction_.SelectedIndexChanged += new System.EventHandler(this.cbSecurityAction__SelectedIndexChanged);
            // 
            // btnEditMessage_
            // 
            this.btnEditMessage_.AutoSize = true;
            this.gblSettings_.SetConstraints(this.btnEditMessage_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 10, 0, 0), 0, 0, false));
            this.btnEditMessage_.HGap = 15;
            this.btnEditMessage_.Location = new System.Drawing.Point(313, 186);
            this.btnEditMessage_.Name = "btnEditMessage_";
            this.gblSettings_.SetPreferredSize(this.btnEditMessage_, new System.Drawing.Size(56, 19));
            this.btnEditMessage_.Size = new System.Drawing.Size(56, 19);
            this.btnEditMessage_.TabIndex = 8;
            this.btnEditMessage_.Text = "Edit";
            this.btnEditMessage_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            this.btnEditMessage_.Click += new System.EventHandler(this.btnEditMessage__Click);
            // 
            // lblGlobalSpecificMessage_
            // 
            this.lblGlobalSpecificMessage_.AutoSize = true;
            this.gblSettings_.SetConstraints(this.lblGlobalSpecificMessage_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.lblGlobalSpecificMessage_.Location = new System.Drawing.Point(159, 189);
            this.lblGlobalSpecificMessage_.Name = "lblGlobalSpecificMessage_";
            this.lblGlobalSpecificMessage_.Size = new System.Drawing.Size(134, 13);
            this.lblGlobalSpecificMessage_.TabIndex = 7;
            this.lblGlobalSpecificMessage_.Text = "lblGlobalSpecificMessage_";
            // 
            // lblMessage_
            // 
            this.lblMessage_.AutoSize = true;
            this.gblSettings_.SetConstraints(this.lblMessage_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 30, 0), 0, 0, false));
            this.lblMessage_.Location = new System.Drawing.Point(27, 189);
            this.lblMessage_.Name = "lblMessage_";
            this.lblMessage_.Size = new System.Drawing.Size(66, 13);
            this.lblMessage_.TabIndex = 3;
            this.lblMessage_.Text = "lblMessage_";
            // 
            // lblMonitoringLevel_
            // 
            this.lblMonitoringLevel_.AutoSize = true;
            this.gblSettings_.SetConstraints(this.lblMonitoringLevel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 0), 0, 0, false));
            this.lblMonitoringLevel_.Location = new System.Drawing.Point(27, 135);
            this.lblMonitoringLevel_.Name = "lblMonitoringLevel_";
            this.lblMonitoringLevel_.Size = new System.Drawing.Size(98, 13);
            this.lblMonitoringLevel_.TabIndex = 2;
            this.lblMonitoringLevel_.Text = "lblMonitoringLevel_";
            // 
            // lblMonitoringAction_
            // 
            this.lblMonitoringAction_.AutoSize = true;
            this.gblSettings_.SetConstraints(this.lblMonitoringAction_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 0), 0, 0, false));
            this.lblMonitoringAction_.Location = new System.Drawing.Point(27, 104);
            this.lblMonitoringAction_.Name = "lblMonitoringAction_";
            this.lblMonitoringAction_.Size = new System.Drawing.Size(102, 13);
            this.lblMonitoringAction_.TabIndex = 1;
            this.lblMonitoringAction_.Text = "lblMonitoringAction_";
            // 
            // lblSecurityAction_
            // 
            this.lblSecurityAction_.AutoSize = true;
            this.gblSettings_.SetConstraints(this.lblSecurityAction_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 30, 0), 0, 0, false));
            this.lblSecurityAction_.Location = new System.Drawing.Point(27, 73);
            this.lblSecurityAction_.Name = "lblSecurityAction_";
            this.lblSecurityAction_.Size = new System.Drawing.Size(91, 13);
            this.lblSecurityAction_.TabIndex = 0;
            this.lblSecurityAction_.Text = "lblSecurityAction_";
            // 
            // gblSettings_
            // 
            this.gblSettings_.ContainerControl = this.gbSettings_;
            // 
            // DataControlChannelTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbSettings_);
            this.Name = "DataControlChannelTab";
            this.Size = new System.Drawing.Size(520, 300);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            this.gbSettings_.ResumeLayout(false);
            this.gbSettings_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gblSettings_)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Nested private classes
        /// <summary>
        /// The combo shows each item through ToString, so Text is what the user sees.
        /// </summary>
        private class MonitoringActionItem
        {
            /// <summary>
            /// Holds the value that MonitoringAction_ compares against and returns.
            /// </summary>
            public EventActions MonitoringAction;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Pairs a MonitoringLevels value with its localized text; the combo displays it through
        /// ToString.
        /// </summary>
        private class MonitoringLevelItem
        {
            public MonitoringLevels MonitoringLevel;
            public String Text;

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// The field is non-nullable, so a null DataLabel_ assignment can never match an item.
        /// </summary>
        private class DataLabelItem
        {
            public DataLabeling DataLabel;
            public String Text;

            public override string ToString()
            {
                return Text;
            }
        }
        #endregion

    }
}
