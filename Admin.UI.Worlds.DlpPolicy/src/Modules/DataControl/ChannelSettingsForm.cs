/*
 * Shows a modal dialog that edits one channel's security rule and its destination rules through a
 * set of tab controls. The constructor stores the rule, its channel and the shared services, then
 * builds one tab page for each requested flag. Localize must be called next, because it sets the
 * texts, keeps the resource manager and hands the rules to each tab. When the dialog closes with
 * OK, every tab is validated, then every tab saves into the same rule objects, and a warning can
 * still keep the dialog open. Callers read the edited rules back through MainRule and
 * DestinationRules.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using LocalizationUtils = Caltavex.Utils.Resources.LocalizationUtils;
using System.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public partial class ChannelSettingsForm : Form
    {
        /// <summary>
        /// Keys looked up in the resource manager; Title takes the policy name and the channel name
        /// as arguments, and Header takes the channel name.
        /// </summary>
        private enum Strings
        {
            Title,
            Header,
            OKButton,
            CancelButton,
            LegacyWarningCaption,
            LegacyWarningText
        }

        #region Public

        public ChannelSettingsForm(DataSecurityRule securityRule, List<DataSecurityRule> destinationRules,
            DataControlPolicyTabs tabs, IPolicyManager policyManager, ChannelsConfig channelsConfig,
            ILicensingInfo licensingInfo, EumMessageCache messageCache, string policyName, LayoutComponentsSynchronizer synchronizer,
            string feature)
        {
            // Must run first, because SetTabs_ below adds pages to tabControl_, which exists only
            // after the designer code has built it.
            InitializeComponent();

            policyName_ = policyName;

            mainRule_ = securityRule;
            channel_ = mainRule_.GetRelatedChannel();
            destinationRules_ = destinationRules;
            policyManager_ = policyManager;
            channelsConfig_ = channelsConfig;
            licensingInfo_ = licensingInfo;
            messageCache_ = messageCache;
            synchronizer_ = synchronizer;

            // Every field is assigned before SetTabs_ because the tab constructors receive these
            // values.
            feature_ = feature;
            SetTabs_(tabs);
        }

        /// <summary>
        /// Besides setting texts, this stores the resource manager for the closing warning and
        /// gives each tab the rules through Initialize_, so the form should not be shown before
        /// this call.
        /// </summary>
        public void Localize(ResourceManager resourceManager)
        {
            string channelName = GetLocalizedChannelName_(resourceManager);
            Text = LocalizationUtils.GetString(resourceManager, Strings.Title, policyName_, channelName);
            lblTitle_.Text = LocalizationUtils.GetString(resourceManager, Strings.Header, channelName);
            picTitle_.Image = GetChannelImage_(channel_);
            btnOK_.Text = LocalizationUtils.GetString(resourceManager, Strings.OKButton);
            btnCancel_.Text = LocalizationUtils.GetString(resourceManager, Strings.CancelButton);

            // Tabs are localized before their names are copied to the page captions below, because
            // TabName is read afterwards.
            foreach (IDataControlPolicyTab tab in tabs_)
            {
                tab.Localize(resourceManager);
            }
            foreach (QTabPage page in tabControl_.Controls)
            {
                // The as-cast with a null check skips any page whose Tag is not a policy tab.
                var tab = page.Tag as IDataControlPolicyTab;
                if (tab != null)
                {
                    page.Text = tab.TabName;
                }
            }
            resourceManager_ = resourceManager;
            Initialize_();
            Icon = ControlUtils.CompanyIcon;
        }

        #endregion

        #region Public Properties

        public DataSecurityRule MainRule
        {
            get { return mainRule_; }
        }

        public List<DataSecurityRule> DestinationRules
        {
            get { return destinationRules_; }
        }

        #endregion

        #region Private

        private readonly string policyName_;
        private readonly Channels channel_;
        private readonly DataSecurityRule mainRule_;
        private readonly List<DataSecurityRule> destinationRules_;
        private readonly IPolicyManager policyManager_;
        private readonly ChannelsConfig channelsConfig_;
        private readonly ILicensingInfo licensingInfo_;
        private readonly EumMessageCache messageCache_;
        private readonly LayoutComponentsSynchronizer synchronizer_;
        private readonly string feature_;

        private List<IDataControlPolicyTab> tabs_;
        private ResourceManager resourceManager_;
        
        /// <summary>
        /// Asks for the icon key of this channel, then decodes the branding bytes for that key into
        /// an Image.
        /// </summary>
        private static Image GetChannelImage_(Channels channel)
        {
            string imageString;
            imageString = EndUserMessageEditorUtils.GetImageString(MessageCenterLayoutTypes.Icon, channel.ToString(),
                                                                   true);
            return
                Image.FromStream
                    (new MemoryStream(BrandingUtils.GetImage(imageString)));
        }

        /// <summary>
        /// The Application channel has no fixed name; its caption comes from the application group
        /// that the rule points at.
        /// </summary>
        private string GetLocalizedChannelName_(ResourceManager resourceManager)
        {
            if (channel_ != Channels.Application)
                return LocalizationUtils.GetString(resourceManager, channel_);
            return GetApplicationGroupName_();
        }

        private string GetApplicationGroupName_()
        {
            PolicyDefinition policyDefinition;
            ReservedDefinitions reservedDefinition;
            string fullApplicationName;

            // The rule's related value is the application name; the reserved definition kind it
            // reports is not used here.
            fullApplicationName = mainRule_.GetRelatedValue(out reservedDefinition);

            // Looks up the application group definitions that match that one name and takes the
            // Name of the first result.
            IList<DefItem> returnedDefinitions = policyManager_.GetDefItems(ReservedDefinitions.ApplicationGroups, (IList<object>)new object[] { fullApplicationName }, null, false, out policyDefinition);

            return returnedDefinitions[0].Name;
        }

        /// <summary>
        /// Tabs are tested flag by flag, so tabs_ holds them in General, DestinationGroups,
        /// AdditionalSettings order whatever their on-screen order; for example, General |
        /// AdditionalSettings gives two tabs, with the email tab second.
        /// </summary>
        private void SetTabs_(DataControlPolicyTabs tabs)
        {
            tabs_ = new List<IDataControlPolicyTab>();

            if ((tabs & DataControlPolicyTabs.General) == DataControlPolicyTabs.General)
                AddTab_(new DataControlChannelTab(channelsConfig_, feature_, licensingInfo_, messageCache_, policyManager_, synchronizer_));
            if ((tabs & DataControlPolicyTabs.DestinationGroups) == DataControlPolicyTabs.DestinationGroups)
                AddTab_(new DestinationGroupsTab(licensingInfo_, policyName_, synchronizer_, policyManager_, channelsConfig_, feature_, messageCache_));
            if ((tabs & DataControlPolicyTabs.AdditionalSettings) == DataControlPolicyTabs.AdditionalSettings)
                AddTab_(new EmailSettingsTab(policyManager_, feature_));
        }

        /// <summary>
        /// Makes OK and Cancel the same width, then loads the current rules into each tab.
        /// </summary>
        private void Initialize_()
        {
            LayoutXPButton.SetButtonsWidthToMax(btnOK_, btnCancel_);
            foreach (IDataControlPolicyTab tab in tabs_)
            {
                tab.Initialize(mainRule_, destinationRules_);
            }
        }

        private void ChannelSettingsForm_Load(object sender, EventArgs e)
        {
            // Uses the help topic of the first tab in tabs_, which belongs to the first flag that
            // was set.
            AddHelpTopic_(tabs_[0]);
        }

        private void AddTab_(IDataControlPolicyTab tab)
        {
            QTabPage newPage = GenerateTab_();
            newPage.Tag = tab;
            newPage.Text = tab.TabName;
            
            // Replaces the default order of 1 set in GenerateTab_, so the tab's own TabOrder
            // decides where its button sits.
            newPage.ButtonOrder = tab.TabOrder;
            // Each activation sets the help button's topic to the topic of that tab.
            newPage.Activated += TabActivated_;

            SetNewTabLayout_(newPage, tab);
            tabs_.Add(tab);
        }

        private QTabPage GenerateTab_()
        {
            QTabPage newPage = new QTabPage();
            // The page is added to the tab control before it is styled and sized.
            tabControl_.Controls.Add(newPage);
            newPage.Appearance.BackgroundStyle = QColorStyle.Solid;
            newPage.Appearance.ShowBorders = true;
            newPage.Appearance.ShowBorderTop = false;
            newPage.ButtonOrder = 1;
            newPage.ColorScheme.TabPageBackground1.SetColor("LunaBlue", Color.White, false);
            newPage.ColorScheme.TabPageBackground2.SetColor("LunaBlue", Color.White, false);
            newPage.Size = new Size(554, 350);
            return newPage;
        }

        private void SetNewTabLayout_(QTabPage newPage, IDataControlPolicyTab tab)
        {
            // Created with the form's components container so it is disposed with the form; it
            // fills the page with the tab control, leaving 5 pixels at the top and bottom and 4 on
            // each side.
            var borderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(components);
            // 
            // borderLayout
            // 
            newPage.SuspendLayout();
            borderLayout.BeginInit();
            borderLayout.BottomMargin = 5;
            borderLayout.ContainerControl = newPage;
            borderLayout.HGap = 0;
            borderLayout.HorzFarMargin = 4;
            borderLayout.HorzNearMargin = 4;
            borderLayout.TopMargin = 5;
            borderLayout.VGap = 0;
            // Each tab object is also a Control, and the cast throws if it is not.
            var control = (Control)tab;
            newPage.Controls.Add(control);
            borderLayout.SetPosition(control, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            newPage.ResumeLayout(false);
            borderLayout.EndInit();
            ResumeLayout(false);
        }

        private void TabActivated_(object sender, EventArgs e)
        {
            AddHelpTopic_(((QTabPage)sender).Tag as IDataControlPolicyTab);
        }

        private void AddHelpTopic_(IDataControlPolicyTab tab)
        {
            if (tab != null)
                helpButton_.HelpTopic = tab.HelpTopic;
        }

        private void ChannelSettingsNew_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel closes the dialog without validating or saving.
            if (DialogResult == DialogResult.Cancel)
            {
                // closing with cancel so no need to save and check..
                return;
            }
            // All tabs are checked before any tab saves, so one failing tab keeps the dialog open
            // before any tab has written to the rules.
            foreach (IDataControlPolicyTab tab in tabs_)
            {
                if (!tab.CanSave())
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Tabs write their values into the same rule objects that the form exposes.
            foreach (IDataControlPolicyTab tab in tabs_)
            {
                tab.Save(mainRule_, destinationRules_);
            }

            // This check runs after saving, so if the user declines the warning the dialog stays
            // open with the rules already updated.
            if (!CheckIsPolicyDowngradable_())
            {
                e.Cancel = true;
            }
        }

        private bool CheckIsPolicyDowngradable_()
        {
            // Shows an OK/Cancel warning only when the lists fail the check; choosing OK lets the
            // dialog close anyway.
            if (!CheckDowngradableLists_())
            {
                var resultAddingRule =
                    MessageBoxUtils.ShowOkCancelWarning(
                        LocalizationUtils.GetString(resourceManager_, Strings.LegacyWarningText),
                        LocalizationUtils.GetString(resourceManager_, Strings.LegacyWarningCaption));
                return resultAddingRule == DialogResult.OK;

            }
            return true;
        }

        private bool CheckDowngradableLists_()
        {
            // With no destination rules there is nothing to compare, so the check passes.
            if (destinationRules_.Count == 0) return true;

            bool protectionOnly = mainRule_.Action == 0;
            // Every destination rule must have the same action as the first one.
            SecurityActions listsAction = destinationRules_[0].Action;
            foreach (DataSecurityRule destinationRule in destinationRules_)
            {
                if (destinationRule.Action != listsAction) return false;
                if (protectionOnly ^ ((destinationRule.Action == 0) == false))
                    return false;
            }
            return true;
        }
        #endregion
    }
}
