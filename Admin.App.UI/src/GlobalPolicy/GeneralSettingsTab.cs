using System;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Resources;
using HelpTopics = Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.HelpTopics;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
    /// <summary>
    /// The General tab of the settings policy: how visible the client is, how often it asks for
    /// policy updates and sends its logs, the size of its file shadowing cache and its passwords.
    /// Each setting sits in a global/specific section, as on the other tabs.
    /// </summary>
    public class GeneralSettingsTab : BaseClientSettingsTab
    {
        private static class Strings
        {
            public const string TAB_NAME = "SettingPolicyEditorForm_Tabs_GeneralTabName";
            public const string VISIBILITY = "SettingPolicyEditorForm_Tabs_GeneralTab_ClientVisibilityCaption";
            public const string POLICY_REFRESH = "SettingPolicyEditorForm_Tabs_GeneralTab_PolicyRefreshIntervalCaption";
            public const string LOG_TRANSFER = "SettingPolicyEditorForm_Tabs_GeneralTab_LogTransferIntervalCaption";
            public const string SHADOW_CACHE = "SettingPolicyEditorForm_Tabs_GeneralTab_FileShadowCacheSizeCaption";
            public const string PASSWORDS = "SettingPolicyEditorForm_Tabs_GeneralTab_ClientPasswordsCaption";
            public const string NEW_PASSWORD = "SettingPolicyEditorForm_Tabs_GeneralTab_NewPasswordTitle";
        }

        private static readonly string VisibilityKey_ = typeof(SettingsPolicyProperties.TrayIconVisibility).Name;
        private static readonly string CheckIntervalKey_ = SettingsPolicyProperties.PolicyProperties.CheckInterval.ToString();
        private static readonly string ImmediateLogsKey_ = SettingsPolicyProperties.LoggingProperties.ImmediateLogsSend.ToString();
        private static readonly string LogIntervalKey_ = SettingsPolicyProperties.LoggingProperties.LogUploadIntervalInTicks.ToString();
        private static readonly string CacheSizeKey_ = SettingsPolicyProperties.FileShadowingProperties.FileShadowingMaxCacheSizeInMB.ToString();
        private static readonly string AdminPasswordKey_ = SettingsPolicyProperties.Password.UseAdministrationPassword.ToString();
        private static readonly string UninstallPasswordKey_ = SettingsPolicyProperties.Password.Current.ToString();

        private readonly ISettingsManager settingsManager_;
        private readonly FlowLayoutPanel contents_ = new FlowLayoutPanel();
        private readonly ClientVisibilityControl visibility_ = new ClientVisibilityControl();
        private readonly PolicyRefreshIntervalControl policyRefresh_ = new PolicyRefreshIntervalControl();
        private readonly LogTransferIntervalControl logTransfer_ = new LogTransferIntervalControl();
        private readonly FileShadowCacheSizeControl shadowCache_ = new FileShadowCacheSizeControl();
        private readonly ClientPasswordControl passwords_ = new ClientPasswordControl();
        private GlobalSpecificSettingsControl visibilityBox_;
        private GlobalSpecificSettingsControl policyRefreshBox_;
        private GlobalSpecificSettingsControl logTransferBox_;
        private GlobalSpecificSettingsControl shadowCacheBox_;
        private GlobalSpecificSettingsControl passwordsBox_;

        public GeneralSettingsTab(ISettingsManager settingsManager)
        {
            settingsManager_ = settingsManager;
            contents_.Dock = DockStyle.Fill;
            contents_.FlowDirection = FlowDirection.TopDown;
            contents_.WrapContents = false;
            contents_.AutoScroll = true;
            Controls.Add(contents_);
        }

        public override void Initialize()
        {
            base.Initialize();
            tabName_ = LocalizationUtils.GetString(resourceManager_, Strings.TAB_NAME);
            visibilityBox_ = AddSection_(Strings.VISIBILITY, visibility_,
                ClientVisibilityControl.GetLocalizedGlobalDescription(resourceManager_, Visibility_(globalSettingsPolicyBody_[VisibilityKey_])));
            policyRefreshBox_ = AddSection_(Strings.POLICY_REFRESH, policyRefresh_,
                PolicyRefreshIntervalControl.GetLocalizedGlobalDescription(resourceManager_, new TimeSpan(Convert.ToInt64(globalSettingsPolicyBody_[CheckIntervalKey_]))));
            logTransferBox_ = AddSection_(Strings.LOG_TRANSFER, logTransfer_,
                LogTransferIntervalControl.GetLocalizedGlobalDescription(resourceManager_, Convert.ToBoolean(globalSettingsPolicyBody_[ImmediateLogsKey_]),
                    new TimeSpan(Convert.ToInt64(globalSettingsPolicyBody_[LogIntervalKey_]))));
            shadowCacheBox_ = AddSection_(Strings.SHADOW_CACHE, shadowCache_,
                FileShadowCacheSizeControl.GetLocalizedGlobalDescription(resourceManager_, Convert.ToInt64(globalSettingsPolicyBody_[CacheSizeKey_])));
            passwordsBox_ = AddSection_(Strings.PASSWORDS, passwords_, string.Empty);
            visibility_.Localize(resourceManager_);
            policyRefresh_.Localize(resourceManager_);
            logTransfer_.Localize(resourceManager_);
            shadowCache_.Localize(resourceManager_);
            passwords_.Localize(resourceManager_);
        }

        /// <summary>
        /// Shows the values in effect (the specific policy's where it holds them), then listens
        /// for changes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            visibility_.ClientVisibility = Visibility_(GetSetting_(VisibilityKey_, visibilityBox_));
            policyRefresh_.PolicyRefreshInterval = new TimeSpan(Convert.ToInt64(GetSetting_(CheckIntervalKey_, policyRefreshBox_)));
            logTransfer_.SendLogsImmediately = Convert.ToBoolean(GetSetting_(ImmediateLogsKey_, logTransferBox_));
            logTransfer_.LogTransferInterval = new TimeSpan(Convert.ToInt64(GetSetting_(LogIntervalKey_, logTransferBox_)));
            shadowCache_.MaxCacheSize = Convert.ToInt64(GetSetting_(CacheSizeKey_, shadowCacheBox_));
            passwords_.UseOnlyAdminPassword = Convert.ToBoolean(GetSetting_(AdminPasswordKey_, passwordsBox_));

            EventHandler visibilityChanged = delegate { SetSetting_(VisibilityKey_, visibility_.ClientVisibility, visibilityBox_.State); };
            EventHandler policyRefreshChanged = delegate { SetSetting_(CheckIntervalKey_, policyRefresh_.PolicyRefreshInterval.Ticks, policyRefreshBox_.State); };
            EventHandler logTransferChanged = delegate
            {
                SetSetting_(ImmediateLogsKey_, logTransfer_.SendLogsImmediately, logTransferBox_.State);
                SetSetting_(LogIntervalKey_, logTransfer_.LogTransferInterval.Ticks, logTransferBox_.State);
            };
            EventHandler shadowCacheChanged = delegate { SetSetting_(CacheSizeKey_, shadowCache_.MaxCacheSize, shadowCacheBox_.State); };
            EventHandler passwordsChanged = delegate { SetSetting_(AdminPasswordKey_, passwords_.UseOnlyAdminPassword, passwordsBox_.State); };
            visibility_.CheckedChanged += visibilityChanged;
            visibilityBox_.StateChanged += visibilityChanged;
            policyRefresh_.PolicyRefreshIntervalChanged += policyRefreshChanged;
            policyRefreshBox_.StateChanged += policyRefreshChanged;
            logTransfer_.CheckedChanged += logTransferChanged;
            logTransfer_.IntervalChanged += logTransferChanged;
            logTransferBox_.StateChanged += logTransferChanged;
            shadowCache_.OnValueChanged += shadowCacheChanged;
            shadowCacheBox_.StateChanged += shadowCacheChanged;
            passwords_.ChangeUninstallPasswordCheckedChanged += passwordsChanged;
            passwordsBox_.StateChanged += passwordsChanged;
            passwords_.ChangeUninstallPassword += delegate { ChangeUninstallPassword_(); };
        }

        public override string HelpTopic
        {
            get { return HelpTopics.PolicyWorld.SettingsPolicy.GeneralTab; }
        }

        public override bool Editable
        {
            set { contents_.Enabled = value; }
        }

        /// <summary>
        /// Asks for the new uninstall password (twice, checked against the server's password
        /// rules) and keeps its digest.
        /// </summary>
        private void ChangeUninstallPassword_()
        {
            using (Form form = new Form())
            {
                PasswordConfirmationControl password = new PasswordConfirmationControl();
                password.Dock = DockStyle.Fill;
                password.ShowButtons = true;
                password.PasswordCheckerObject = settingsManager_.GetServerPasswordChecker();
                password.OK_Clicked += delegate
                {
                    if (password.ValidatePassword())
                    {
                        form.DialogResult = DialogResult.OK;
                    }
                };
                password.Cancel_Clicked += delegate { form.DialogResult = DialogResult.Cancel; };
                form.Text = LocalizationUtils.GetString(resourceManager_, Strings.NEW_PASSWORD);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new System.Drawing.Size(360, 200);
                form.Controls.Add(password);
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    SetSetting_(UninstallPasswordKey_, password.PasswordHash, passwordsBox_.State);
                }
            }
        }

        private GlobalSpecificSettingsControl AddSection_(string titleKey, Control control, string globalDescription)
        {
            GlobalSpecificSettingsControl section = new GlobalSpecificSettingsControl();
            section.Title = LocalizationUtils.GetString(resourceManager_, titleKey);
            section.GlobalDescription = globalDescription;
            section.GlobalRadioButtonText = LocalizationUtils.GetString(resourceManager_, BaseStrings.GlobalSettingsLabel);
            section.SpecificRadioButtonText = LocalizationUtils.GetString(resourceManager_, BaseStrings.SpecificSettingsLabel);
            section.RadioButtons = SpecificPolicyAvailable_;
            if (!SpecificPolicyAvailable_)
            {
                section.State = GlobalSpecificSettingsControl.SettingsState.UseSpecific;
            }
            section.Width = 520;
            section.Controls.Add(control);
            section.Height = control.Height + 80;
            contents_.Controls.Add(section);
            return section;
        }

        private static SettingsPolicyProperties.TrayIconVisibility Visibility_(object value)
        {
            return value == null
                ? SettingsPolicyProperties.TrayIconVisibility.Visible
                : (SettingsPolicyProperties.TrayIconVisibility)Enum.Parse(typeof(SettingsPolicyProperties.TrayIconVisibility), Convert.ToString(value));
        }
    }
}
