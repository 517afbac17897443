/*
 * Drives the Preferences page of the administration settings: the system language, the default
 * policy and the options for publishing policies. The constructor builds the controls, localizes
 * them and resolves the policy and licensing services. Init must run before Validate or
 * CommitChanges, because it stores the settings manager and configuration that both of them read,
 * and it loads every control from that configuration. Validate checks the publish paths and may
 * ask the user about a local folder. CommitChanges writes everything back under the
 * configuration's modification lock, and the Dirty flag, raised by the event handlers, decides
 * whether the default policy is saved.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.WinOS;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Services;
using Xceed.Editors;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    public partial class PanelPreferences : UserControl, IAdministrationPanel
    {
        /// <summary>
        /// Separates culture entries in the "availableCultures" configuration string, as in
        /// "a:b;c:d".
        /// </summary>
        private const char CULTURES_SPLIT_CHAR = ';';
        /// <summary>
        /// Separates the culture code from its display name inside one entry, so "a:b" becomes the
        /// column values "a" and "b".
        /// </summary>
        private const char TOKENS_SPLIT_CHAR = ':';
        private ISettingsManager settingsManager_;
        /// <summary>
        /// Policies keyed by name, so their index order is alphabetical. Combo items are added in
        /// this same order, which lets UpdateDefaultPolicy_ map SelectedIndex straight back to a
        /// policy. SortedList.Add throws ArgumentException on a duplicate key, so two licensed
        /// policies with the same name make InitDefaultPolicy_ throw.
        /// </summary>
        private SortedList sortedPolicies_;
        private readonly ResourceManager resourceManager_;
        private IConfiguration configuration_;
        private readonly ILicensingInfo licensingInfo_;
        private readonly IPolicyManager policyManager_;

        /// <summary>
        /// Column order matches the token order produced by splitting an entry on
        /// TOKENS_SPLIT_CHAR: index 0 is the culture code and index 1 the display name.
        /// </summary>
        private enum LanguageComboBoxColumns
        {
            Culture = 0,
            Name
        }

        /// <summary>
        /// Keys passed to LocalizationUtils.GetString to look up text in the "Admin.App.UI.Strings"
        /// resource.
        /// </summary>
        private enum Strings
        {
            GbSystemLanguage,
            LblSystemLanguage,
            SystemLanguageChanged,
            SystemLanguageChangedCaption,
            DefaultPolicyGroupBox,
            DefaultPolicyCheckBox,
            PolicySavingOptionsTitle,
            CbxSavePolicyToFile,
            LblPathToStore,
            CbxRunExeAfterPublish,
            Browse,
            InvalidFolders,
            CreateInstallationCaption,
            ExeFileDescription,
            FindExeFileTitle,
            ServerPublishText,
            CbxServerPublish,
            HelpLinkPublish,
            BadRegPathCaption,
            BadRegPathBody,
            BadExePathCaption,
            BadExePathBody,
            LocalFolderWarningCaption,
            LocalFolderWarningBody
        }

        /// <summary>
        /// InitializeComponent must come first, because Localize_ and the column setup touch the
        /// controls it creates.
        /// </summary>
        public PanelPreferences()
        {
            InitializeComponent();
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            Localize_();
            Font = LocalizationUtils.NormalFont;
            // cultures
            cbLanguages_.Columns.Add(new ColumnInfo(LanguageComboBoxColumns.Culture.ToString(), typeof(string), 0));
            // The Culture column gets width 0, so only the Name column is visible, and
            // DisplayFormat "%Name%" shows just the name in the text area.
            cbLanguages_.Columns.Add(new ColumnInfo(LanguageComboBoxColumns.Name.ToString(), typeof(string), cbLanguages_.Width));
            cbLanguages_.DisplayFormat = String.Format("%{0}%", LanguageComboBoxColumns.Name.ToString());
            var serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            policyManager_ = serviceRegistry.GetService<IPolicyManager>("PolicyManager");
            licensingInfo_ = serviceRegistry.GetService<ILicensingInfo>();
            helpLinkPublishPolicy_.HelpTopic = HelpTopics.CommonAppControls.Administration.PublishPolicies;
        }

        #region Implementation of IAdministrationPanel

        /// <summary>
        /// Set by the change handlers and by Validate, and reset to false at the end of Init.
        /// </summary>
        public bool Dirty { get; private set; }

        /// <summary>
        /// Writes only when the modification lock is acquired; if it is not, nothing is saved and
        /// no error is raised. Expects cbLanguages_ to have a selected item.
        /// </summary>
        public void CommitChanges()
        {
            bool initiatedChanges = false;
            try
            {
                if (initiatedChanges = configuration_.AcquireModificationLock())
                {
                    // The culture code is written on every commit, whether or not the language was
                    // changed.
                    configuration_["cultureName"] = cbLanguages_.SelectedItem[LanguageComboBoxColumns.Culture.ToString()];
                    if (Dirty)
                    {
                        // The default policy is saved only when something marked the page dirty.
                        UpdateDefaultPolicy_();
                    }
                    // Admin GUI Server Publish option
                    configuration_["publishPolicyServer"] = cbxServerPublish_.Checked;
                    // Admin GUI Save Policy to File option
                    configuration_["publishPolicyRegFiles"] = cbxPublishToShare_.Checked;
                    // The publishing values are written even when their controls are disabled, so
                    // stored paths survive turning the option off.
                    configuration_["publishPolicyRegFilesExeEnabled"] = cbxRunExeAfterPublish_.Checked;
                    configuration_["publishPolicyRegFilesTargetFolder"] = textBoxStorePoliciesPath_.TextBoxArea.Text;
                    configuration_["publishPolicyRegFilesExePath"] = textBoxExePath_.TextBoxArea.Text;
                }
            }
            finally
            {
                // Releases only a lock this call acquired, including when a write above throws.
                if (initiatedChanges)
                {
                    configuration_.ReleaseModificationLock();
                }
            }
        }

        /// <summary>
        /// This page never asks for a restart.
        /// </summary>
        public void PostCommitChanges(out bool restartNeeded)
        {
            restartNeeded = false;
        }

        public AdministrationSettingsPages PageId { get { return AdministrationSettingsPages.Preferences; } }

        /// <summary>
        /// Each failure is both shown in a message box and added to validationErrorStrings, and
        /// only the first failure found is reported. When share publishing is off, nothing is
        /// checked at all.
        /// </summary>
        public bool Validate(out bool showErrors, out ICollection<string> validationErrorStrings)
        {
            showErrors = true;
            validationErrorStrings = new List<string>();

            if (!cbxPublishToShare_.Checked)
            {
                return true;
            }

            if (String.IsNullOrEmpty(textBoxStorePoliciesPath_.TextBoxArea.Text))
            {
                var message = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.BadRegPathBody);
                MessageBox.Show(this, message, LocalizationUtils.GetString<Strings>(resourceManager_, Strings.BadRegPathCaption), MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                validationErrorStrings.Add(message);
                return false;
            }
            // The executable path is required only when running it after publishing is checked.
            if (cbxRunExeAfterPublish_.Checked && String.IsNullOrEmpty(textBoxExePath_.TextBoxArea.Text))
            {
                var message = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.BadExePathBody);
                MessageBox.Show(this, message, LocalizationUtils.GetString<Strings>(resourceManager_, Strings.BadExePathCaption), MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                validationErrorStrings.Add(message);
                return false;
            }
            // Compares against the stored values, so editing a path and then restoring it does not
            // mark the page dirty.
            var oldTargetFolder = Convert.ToString(configuration_["publishPolicyRegFilesTargetFolder"]);
            var oldExePath = Convert.ToString(configuration_["publishPolicyRegFilesExePath"]);
            if (
                (textBoxStorePoliciesPath_.TextBoxArea.Text != oldTargetFolder) ||
                (textBoxExePath_.TextBoxArea.Text != oldExePath))
            {
                Dirty = true;
            }
            // Dirty can already be true from other changes, such as the language or a check box,
            // so the local-folder prompt may appear even when the paths are unchanged.
            if (!Dirty)
            {
                return true;
            }
            // check for Windows local file names
            string localDrive;
            // localDrive is filled by IsLocalPath and inserted into the warning text. Answering No
            // blocks the save.
            if (WinEnvUtils.IsLocalPath(textBoxStorePoliciesPath_.TextBoxArea.Text, out localDrive))
            {
                var result = MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LocalFolderWarningBody, localDrive), LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LocalFolderWarningCaption));
                if (result == DialogResult.No)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The load order matters. The two CheckedChanged handlers are called directly with null
        /// arguments to sync the enabled state of the dependent controls. Because those handlers
        /// set Dirty, it is cleared last.
        /// </summary>
        public void Init(ISettingsManager settinngsManager, IConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (settinngsManager == null)
            {
                throw new ArgumentNullException("settinngsManager");
            }

            settingsManager_ = settinngsManager;
            configuration_ = configuration;
            InitDefaultPolicy_();
            FillLanguagesComboBox_();
            FillPolicySavingOptions_();
            cbxPublishToShare__CheckedChanged(null, null);
            cbxRunExeAfterPublish__CheckedChanged(null, null);
            Dirty = false;
        }

        public string HelpTopic
        {
            get { return HelpTopics.CommonAppControls.Administration.PrefrencesPanel; }
        }
        #endregion

        /// <summary>
        /// Convert.ToBoolean returns false for a null value, and Convert.ToString returns an empty
        /// string, so missing keys show unchecked boxes and empty paths.
        /// </summary>
        private void FillPolicySavingOptions_()
        {
            cbxServerPublish_.Checked = Convert.ToBoolean(configuration_["publishPolicyServer"]);
            cbxPublishToShare_.Checked = Convert.ToBoolean(configuration_["publishPolicyRegFiles"]);
            cbxRunExeAfterPublish_.Checked = Convert.ToBoolean(configuration_["publishPolicyRegFilesExeEnabled"]);
            textBoxStorePoliciesPath_.TextBoxArea.Text = Convert.ToString(configuration_["publishPolicyRegFilesTargetFolder"]);
            textBoxExePath_.TextBoxArea.Text = Convert.ToString(configuration_["publishPolicyRegFilesExePath"]);
        }

        /// <summary>
        /// The handler is detached while the list is filled and the current culture selected, so
        /// loading does not show the language-changed message or set Dirty. It is reattached at the
        /// end.
        /// </summary>
        private void FillLanguagesComboBox_()
        {
            cbLanguages_.SelectedItemChanged -= cbLanguages_SelectedItemChanged;
            // Requires "availableCultures" to be a string, because Split is called on it.
            var cultureList = (string)configuration_["availableCultures"];
            var currentCulture = (string)configuration_["cultureName"];

            cbLanguages_.Items.Clear();
            var cultures = cultureList.Split(CULTURES_SPLIT_CHAR);

            int maxHeight = FillLanguagesDropDown_(cultures);

            cbLanguages_.AutosizeColumn = (int)LanguageComboBoxColumns.Name;
            cbLanguages_.PerformLayout();
            SelectCurrentCulture_(currentCulture);

            // int.MinValue is the sentinel for "nothing was measured".
            if (maxHeight != int.MinValue)
            {
                SetDropdownHeight_(maxHeight);
            }

            cbLanguages_.SelectedItemChanged += cbLanguages_SelectedItemChanged;
        }

        /// <summary>
        /// Keeps the layout's preferred width and sets the height to the tallest measured text plus
        /// 5. For example, a tallest entry of 13 pixels gives a height of 18. Minimum, preferred
        /// and actual size are all set before relaying out the group box.
        /// </summary>
        private void SetDropdownHeight_(int maxHeight)
        {
            var bestSize = new Size(gridBagLayoutSystemLanguage_.GetPreferredSize(cbLanguages_).Width, maxHeight + 5);
            gridBagLayoutSystemLanguage_.SetPreferredSize(cbLanguages_, bestSize);
            gridBagLayoutSystemLanguage_.SetMinimumSize(cbLanguages_, bestSize);
            cbLanguages_.Size = bestSize;
            gridBagLayoutSystemLanguage_.LayoutContainer();
        }

        /// <summary>
        /// If several items share the culture code, the last one wins. If none matches, the current
        /// selection stays unchanged.
        /// </summary>
        private void SelectCurrentCulture_(string currentCulture)
        {
            ComboBoxItem itemToSelect = null;
            foreach (ComboBoxItem item in cbLanguages_.Items)
            {
                if (item[LanguageComboBoxColumns.Culture.ToString()].Equals(currentCulture))
                {
                    itemToSelect = item;
                }
            }
            if (itemToSelect != null)
            {
                cbLanguages_.SelectedItem = itemToSelect;
            }
        }

        /// <summary>
        /// Measures the whole raw entry, code and separator included, and keeps the greatest
        /// height. Reading Handle creates the combo's window handle if it does not exist yet. An
        /// entry without ':' yields a single column value.
        /// </summary>
        private int FillLanguagesDropDown_(IEnumerable<string> cultureList)
        {
            int maxHeight = int.MinValue;
            foreach (var item in cultureList)
            {
                int itemHeight = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(cbLanguages_.Handle), item, cbLanguages_.Font).Height;
                if (itemHeight > maxHeight)
                    maxHeight = itemHeight;
                cbLanguages_.Items.Add((object[])item.Split(TOKENS_SPLIT_CHAR));
            }
            return maxHeight;
        }

        private void Localize_()
        {
            gbSystemLanguage_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.GbSystemLanguage);
            cbxServerPublish_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.CbxServerPublish);
            lblServerPublishText_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.ServerPublishText);
            lblSystemLanguage_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LblSystemLanguage);
            defaultPolicyGroupBox_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DefaultPolicyGroupBox);
            defaultPolicylbl_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DefaultPolicyCheckBox);

            
            gbPolicySavingOptions_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.PolicySavingOptionsTitle);
            cbxPublishToShare_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.CbxSavePolicyToFile);
            lblPathToStore_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LblPathToStore);
            cbxRunExeAfterPublish_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.CbxRunExeAfterPublish);
            btnBrowsePathToStore_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.Browse);
            btnBrowseExePath_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.Browse);
            helpLinkPublishPolicy_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.HelpLinkPublish);
        }

        /// <summary>
        /// Shows the informational message on each user change of language and marks the page
        /// dirty.
        /// </summary>
        private void cbLanguages_SelectedItemChanged(object sender, EventArgs e)
        {
            MessageBoxUtils.ShowInformation(LocalizationUtils.GetString<Strings>(resourceManager_, Strings.SystemLanguageChanged), LocalizationUtils.GetString<Strings>(resourceManager_, Strings.SystemLanguageChangedCaption));
            Dirty = true;
        }

        #region Layout

        /// <summary>
        /// Only the language group box follows the panel font.
        /// </summary>
        private void SetControlsFont_()
        {
            gbSystemLanguage_.Font = Font;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            SetControlsFont_();
        }
        #endregion

        /// <summary>
        /// Once Dirty is true it stays true, so passing false can never clear it.
        /// </summary>
        private void SetDirty_(bool dirty)
        {
            if (!Dirty)
            {
                Dirty = dirty;
            }
        }

        /// <summary>
        /// Tag holds the name of the configured default policy and is later compared against the
        /// selected text to decide dirtiness. Policies that fail the license check are left out of
        /// both the list and the combo.
        /// </summary>
        private void InitDefaultPolicy_()
        {
            // Requires "defaultPolicyId" to be non-null, because its GetType is called in the loop
            // below.
            var defaultPolicy = configuration_["defaultPolicyId"];
            policiesComboBox_.Tag = string.Empty;
            int comboIndex = -1;

            var policies = settingsManager_.GetAllPolicies("$$$protector");
            sortedPolicies_ = new SortedList(policies.Length);

            policiesComboBox_.Items.Clear();
            if (policies.Length > 0)
            {
                foreach (DlpPolicy policy in policies)
                {
                    if (DlpPolicyUtils.ValidatePolicyLicense(policy, PolicyCategory.DataLossPrevention, licensingInfo_, policyManager_))
                    {
                        sortedPolicies_.Add(policy.Name, policy);
                    }
                }

                foreach (DlpPolicy policy in sortedPolicies_.Values)
                {
                    // Converting each policy Id to the type of the stored value lets Equals
                    // compare values of the same type, for example a stored string "5" against an
                    // integer Id 5.
                    defaultPolicy = Convert.ChangeType(defaultPolicy, defaultPolicy.GetType());
                    var policyId = Convert.ChangeType(policy.Id, defaultPolicy.GetType());
                    if (policyId.Equals(defaultPolicy))
                    {
                        // The current item count is the index this policy is about to occupy.
                        comboIndex = policiesComboBox_.Items.Count;
                        policiesComboBox_.Tag = policy.Name;
                    }
                    var displayPolicyName = policy.Name;
                    // Names longer than 75 characters are cut. An 80-character name becomes its
                    // first 75 characters plus "...", 78 in all.
                    if (displayPolicyName.Length > 75)
                    {
                        displayPolicyName = String.Format("{0}...", displayPolicyName.Substring(0, 75));
                    }
                    policiesComboBox_.Items.Add(new ComboBoxItem(displayPolicyName));
                    
                }
                // If the configured default is not among the licensed policies, the first one
                // alphabetically is selected. If none passed the license check, nothing is
                // selected and the combo stays enabled.
                if(comboIndex != -1)
                {
                    policiesComboBox_.SelectedIndex = comboIndex;
                }
                else if(sortedPolicies_.Count > 0)
                {
                    policiesComboBox_.SelectedIndex = 0;
                }  
            }
            else
            {
                // The combo is disabled only when there are no policies at all.
                policiesComboBox_.Enabled = false;
            }
        }

        private void UpdateDefaultPolicy_()
        {
            if (policiesComboBox_.SelectedItem != null)
            {
               // This works because the combo items and sortedPolicies_ share the same order and
               // count.
               configuration_["defaultPolicyId"] = ((DlpPolicy)sortedPolicies_.GetByIndex(policiesComboBox_.SelectedIndex)).Id;
               policiesComboBox_.Tag = policiesComboBox_.SelectedItem[0];
            }
        }

        /// <summary>
        /// Uses SetDirty_, so reselecting the original policy does not clear an earlier dirty
        /// state.
        /// </summary>
        private void policiesComboBox_SelectedIndexChanged_(object sender, EventArgs e)
        {
            if (policiesComboBox_.SelectedItem != null)
            {
                if (policiesComboBox_.SelectedItem.ValueCount > 0)
                {
                    SetDirty_((string)policiesComboBox_.SelectedItem[0] != (string)policiesComboBox_.Tag);
                }
            }
        }

        /// <summary>
        /// Enables or disables the path controls and the run-executable option to follow the share
        /// check box. The executable path controls follow cbxRunExeAfterPublish_ instead.
        /// </summary>
        private void cbxPublishToShare__CheckedChanged(object sender, EventArgs e)
        {
            bool publishEnabled = cbxPublishToShare_.Checked;
            lblPathToStore_.Enabled = publishEnabled;
            textBoxStorePoliciesPath_.Enabled = publishEnabled;
            cbxRunExeAfterPublish_.Enabled = publishEnabled;
            btnBrowsePathToStore_.Enabled = publishEnabled;
            Dirty = true;
        }

        private void cbxRunExeAfterPublish__CheckedChanged(object sender, EventArgs e)
        {
            bool RunExeEnabled = cbxRunExeAfterPublish_.Checked;
            textBoxExePath_.Enabled = RunExeEnabled;
            btnBrowseExePath_.Enabled = RunExeEnabled;
            Dirty = true;
        }

        /// <summary>
        /// The dialog starts at the current text. Reading SelectedPath is done inside try so a
        /// failure shows the invalid-folder message and keeps the old text. A mapped drive path is
        /// stored in its UNC form.
        /// </summary>
        private void btnBrowsePathToStore__Click(object sender, EventArgs e)
        {
            folderBrowser_.SelectedPath = textBoxStorePoliciesPath_.TextBoxArea.Text;
            if (folderBrowser_.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    var _ = folderBrowser_.SelectedPath;
                }
                catch (Exception)
                {
                    //There is an option in windows that doesn't allow display My Document on a web drive so if you select it you will get an exception.
                    MessageBox.Show(this, LocalizationUtils.GetString<Strings>(resourceManager_, Strings.InvalidFolders), LocalizationUtils.GetString<Strings>(resourceManager_, Strings.CreateInstallationCaption), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                textBoxStorePoliciesPath_.TextBoxArea.Text = WinEnvUtils.GetUncOfMappedDrivePath(folderBrowser_.SelectedPath);
            }
        }

        private void btnBrowseExePath__Click(object sender, EventArgs e)
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                var description = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.ExeFileDescription);
                // The filter uses the "description|patterns" form and limits choices to .exe,
                // .com, .bat and .cmd files.
                fileDialog.Filter = description + " (*.exe;*.com;*.bat;*.cmd)|*.exe;*.com;*.bat;*.cmd";
                fileDialog.Title = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.FindExeFileTitle);
                fileDialog.Multiselect = false;
                if (fileDialog.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                textBoxExePath_.TextBoxArea.Text = fileDialog.FileName;
            }
        }

        /// <summary>
        /// Uses Click rather than CheckedChanged, so setting Checked in code does not mark the page
        /// dirty.
        /// </summary>
        private void cbxServerPublish__Click(object sender, EventArgs e)
        {
            Dirty = true;
        }
    }
}
