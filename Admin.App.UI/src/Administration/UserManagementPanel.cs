/*
 * Edits the user management settings: a simple mode bound to one Windows group, or an advanced
 * mode with per-user permissions and optional compartmentalization into domain partitions. The
 * constructor localizes the controls, Init copies the stored configuration values into them, and
 * the Login setter decides whether the compartmentalization checkbox may stay enabled. User
 * actions set Dirty, and CommitChanges writes the mode and checkbox back to configuration_. The
 * group chosen in the change-group dialog is written to configuration_ at once, not in
 * CommitChanges. The rights checks pass tracer_, which only Init assigns.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Syncfusion.Windows.Forms.Tools;
using GridBagLayout = Syncfusion.Windows.Forms.Tools.GridBagLayout;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    public partial class UserManagementPanel : UserControl, IAdministrationPanel
    {
        /// <summary>
        /// Result of the update-rights check on "domianPartitions" made when Login is set; it stays
        /// false until then.
        /// </summary>
        private bool compartmentalizationAllowed_;
        private Tracer tracer_ = null;
        private ILogin login_ = null;
        /// <summary>
        /// Set only while Init runs, so the checkbox handler does not report an edit while stored
        /// values are loaded.
        /// </summary>
        private bool isInitInProgress_;

        private readonly ResourceManager resourceManager_;

        public UserManagementPanel()
        {
            InitializeComponent();
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            Localize_();

            // Assigning Font raises OnFontChanged, which passes the font on to the group box.
            Font = LocalizationUtils.NormalFont;          
        }


        #region IAdministrationPanel Members

        /// <summary>
        /// Set by the edit handlers and by dialogs reporting changes; Init clears it after loading
        /// values.
        /// </summary>
        public bool Dirty
        {
            get;
            private set;
        }

        /// <summary>
        /// Writes only the mode and the compartmentalization flag, inside the modification lock;
        /// the Windows group was already stored by btnChangeUserGroup_Click.
        /// </summary>
        public void CommitChanges()
        {
            configuration_.AcquireModificationLock();
            configuration_["useSingleUserRole"] = radioSimpleManagement.Checked;
            configuration_["useCompartmentalizationBoolean"] =
                chkCompartmentalization.Checked;
            configuration_.ReleaseModificationLock();
        }

        /// <summary>
        /// No setting on this panel asks for a restart.
        /// </summary>
        public void PostCommitChanges(out bool restartNeeded)
        {
            restartNeeded = false;
        }

        public AdministrationSettingsPages PageId
        {
            get
            {
                return AdministrationSettingsPages.UserManagement;
            }
        }

        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public ILogin Login
        {
            get
            {
                return login_;
            }
            set
            {
                login_ = value;
                // Reads the principal from the new login, so value must not be null.
                compartmentalizationAllowed_ = LoginUtils.ValidateAccessRights(tracer_,
                                                                               login_.GetLoggedInPrincipal() as
                                                                               PrivilegedPrincipal,
                                                                               "domianPartitions",
                                                                               AccessRights.Rights.Update, false);
                // Only narrows an enabled checkbox; a checkbox that UpdateControlsState_ already
                // disabled, such as in simple mode, is left disabled here.
                if (chkCompartmentalization.Enabled)
                {
                    chkCompartmentalization.Enabled = compartmentalizationAllowed_;
                }
            }
        }

        /// <summary>
        /// Every input passes; the error list is returned empty.
        /// </summary>
        public bool Validate(out bool showErrors, out ICollection<string> validationErrorStrings)
        {
            showErrors = true;
            validationErrorStrings = new List<string>();

            return true;
        }

        ISettingsManager settingsManager_ = null;
        IConfiguration configuration_ = null;
        IDomainManager domainManager_ = null;
        DomainTreeLogic treeLogic_ = null;
        private bool hdEncryptionEnabled_;

        public void Init(ISettingsManager settingMgr, IConfiguration configuration, IDomainManager domainManager, DomainTreeLogic treeLogic, bool hdEncryptionEnabled, Tracer tracer)
        {
            if (settingMgr == null)
            {
                throw new ArgumentNullException("settingMgr");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // The radio handlers still set Dirty while this is true, which is why Dirty is cleared
            // again at the end of Init.
            isInitInProgress_ = true;
            treeLogic_ = treeLogic;
            domainManager_ = domainManager;

            settingsManager_ = settingMgr;
            configuration_ = configuration;
            
            hdEncryptionEnabled_ = hdEncryptionEnabled;

            tracer_ = tracer;

            // The casts assume the keys hold a string and bools; a bool key holding another type
            // makes the cast throw.
            lblUserGroupText.Text = (string)configuration_["singleUserRoleWindowsGroup"];
       
                radioSimpleManagement.Checked = (bool) configuration_["useSingleUserRole"];
                // Set as the inverse so exactly one mode is checked, matching the single stored
                // flag.
                radioAdvancedManagement.Checked = !radioSimpleManagement.Checked;
            chkCompartmentalization.Checked = (bool)configuration_["useCompartmentalizationBoolean"];

            // Runs after both flags are loaded, since the enabled states depend on the mode and on
            // the checkbox.
            UpdateControlsState_();

            Dirty = false;

            isInitInProgress_ = false;
        }

        public string HelpTopic
        {
            get { return Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.UserManagementsPanel; }
        }

        /// <summary>
        /// Looks up each caption by key from the "Admin.App.UI.Strings" resource.
        /// </summary>
        private void Localize_()
        {
            lblChooseManagementMode.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHOOSE_MANAGEMENT_MODE);
            lblUserGroup.Text = LocalizationUtils.GetString(resourceManager_, Strings.USER_GROUP);
            gbUserManagement.Text = LocalizationUtils.GetString(resourceManager_, Strings.USER_MANAGEMENT);
            btnChangeUserGroup.Text = LocalizationUtils.GetString(resourceManager_, Strings.CHANGE_USER_GROUP);
            btnDefinePermissions.Text = LocalizationUtils.GetString(resourceManager_, Strings.DEFINE_PERMISSIONS);
            btnDefineDomainPartitions.Text = LocalizationUtils.GetString(resourceManager_, Strings.DEFINE_DOMAIN_PARTITIONS);
            chkCompartmentalization.Text = LocalizationUtils.GetString(resourceManager_, Strings.COMPARTMENTALIZATION);
            // Runs after both button captions are set, so the shared width fits the longer of the
            // two texts.
            LayoutXPButton.SetButtonsWidthToMax(btnDefinePermissions, btnDefineDomainPartitions);
            radioAdvancedManagement.Text = LocalizationUtils.GetString(resourceManager_, Strings.ADVANCED_MANAGEMENT);
            radioSimpleManagement.Text = LocalizationUtils.GetString(resourceManager_, Strings.SIMPLE_MANAGEMENT);
        }
        #endregion

        /// <summary>
        /// Resource keys used for captions and for the partition warning.
        /// </summary>
        private static class Strings
        {
            public const string CHOOSE_MANAGEMENT_MODE = "UserManagementPanel_lblChooseManagementMode";
            public const string USER_GROUP = "UserManagementPanel_lblUserGroup";
            public const string CHANGE_USER_GROUP = "UserManagementPanel_btnChangeUserGroup";
            public const string DEFINE_PERMISSIONS = "UserManagementPanel_btnDefinePermissions";
            public const string DEFINE_DOMAIN_PARTITIONS = "UserManagementPanel_btnDefineDomainPartitions";
            public const string COMPARTMENTALIZATION = "UserManagementPanel_chkCompartmentalization";
            public const string ADVANCED_MANAGEMENT = "UserManagementPanel_radioAdvancedManagement";
            public const string SIMPLE_MANAGEMENT = "UserManagementPanel_radioSimpleManagement";
            public const string NO_PERMISSIONS_FOR_PARTITIONS = "UserManagementPanel_NoPermissionsForPartitions";
            public const string NO_PERMISSIONS_FOR_PARTITIONS_TITLE = "UserManagementPanel_NoPermissionsForPartitionsTitle";
            public const string USER_MANAGEMENT = "UserManagementPanel_gbUserManagement";
        }

        /// <summary>
        /// The dialog result is stored only on OK; on cancel the configuration, label and Dirty are
        /// left as they were.
        /// </summary>
        private void btnChangeUserGroup_Click(object sender, EventArgs e)
        {
            using (ChangeGroupDialog dlg = new ChangeGroupDialog(settingsManager_, configuration_,
                                                                 false, true))
            {
                dlg.BackColor = BackColor;
                dlg.Font = Font;
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // The lock brackets the single write of the chosen group.
                configuration_.AcquireModificationLock();
                configuration_["singleUserRoleWindowsGroup"] = dlg.SelectedGroup;
                configuration_.ReleaseModificationLock();
            }

            // Read back from configuration_ so the label shows what was stored.
            lblUserGroupText.Text = (string)configuration_["singleUserRoleWindowsGroup"];

            Dirty = true;
        }

        /// <summary>
        /// Simple mode enables only the group row and disables permissions, partitions and the
        /// checkbox. Advanced mode does the reverse, enabling partitions only when the checkbox is
        /// ticked and the checkbox only when compartmentalizationAllowed_ is true. For example,
        /// advanced, ticked and not allowed gives an enabled partitions button beside a disabled
        /// checkbox.
        /// </summary>
        private void UpdateControlsState_()
        {
            if (radioSimpleManagement.Checked)
            {
                lblUserGroup.Enabled = true;
                lblUserGroupText.Enabled = true;
                btnChangeUserGroup.Enabled = true;
                btnDefinePermissions.Enabled = false;
                btnDefineDomainPartitions.Enabled = false;
                chkCompartmentalization.Enabled = false;
            }
            else
            {
                lblUserGroup.Enabled = false;
                lblUserGroupText.Enabled = false;
                btnChangeUserGroup.Enabled = false;
                btnDefinePermissions.Enabled = true;
                btnDefineDomainPartitions.Enabled = chkCompartmentalization.Checked;
                chkCompartmentalization.Enabled = compartmentalizationAllowed_;
            }
        }

        /// <summary>
        /// Both radios share this logic; a switch raises the event on each radio, and each call
        /// recomputes the same state.
        /// </summary>
        private void radioSimpleManagement_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlsState_();
            Dirty = true;
        }

        private void radioAdvancedManagement_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlsState_();
            Dirty = true;
        }

        /// <summary>
        /// Passes the checkbox's current, possibly uncommitted, state rather than the stored value.
        /// </summary>
        private void btnDefinePermissions_Click(object sender, EventArgs e)
        {
            using (DefinePermissionsDialog dlg = new DefinePermissionsDialog(settingsManager_, configuration_,
                                                                             chkCompartmentalization.Checked,
                                                                             domainManager_, treeLogic_, hdEncryptionEnabled_, login_))
            {
                dlg.BackColor = BackColor;
                dlg.Font = Font;
                // Dirty is raised only when the user confirms and the dialog reports its own
                // changes.
                if (dlg.ShowDialog(this) == DialogResult.OK && dlg.Dirty)
                {
                    Dirty = true;
                }
            }
        }

        /// <summary>
        /// Only the group box receives the font directly.
        /// </summary>
        private void SetControlsFont_()
        {
            gbUserManagement.Font = Font;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            SetControlsFont_();
        }

        /// <summary>
        /// Keeps the partitions button as wide as the permissions button whenever the latter
        /// resizes, for example after a caption change.
        /// </summary>
        private void btnDefinePermissions_Resize(object sender, EventArgs e)
        {
            btnDefineDomainPartitions.Width = btnDefinePermissions.Width;
        }

        /// <summary>
        /// The button follows the checkbox even during Init; only the Dirty flag is skipped while
        /// loading.
        /// </summary>
        private void chkCompartmentalization_CheckedChanged(object sender, EventArgs e)
        {
            btnDefineDomainPartitions.Enabled = chkCompartmentalization.Checked;
            if(!isInitInProgress_)
                { Dirty = true; }
        }

        private void btnDefineDomainPartitions_Click(object sender, EventArgs e)
        {
            // Rights are checked again at click time against the current principal, since the
            // button is enabled by the checkbox and not by the rights check.
            if (!LoginUtils.ValidateAccessRights(tracer_,
                                                 login_.GetLoggedInPrincipal() as PrivilegedPrincipal,
                                                 "domianPartitions",
                                                 AccessRights.Rights.Update, false))
            {
                // Shows a localized warning and returns without opening the dialog.
                string warnMsg = LocalizationUtils.GetString(resourceManager_, Strings.NO_PERMISSIONS_FOR_PARTITIONS);
                string title = LocalizationUtils.GetString(resourceManager_,
                                                           Strings.NO_PERMISSIONS_FOR_PARTITIONS_TITLE);
                MessageBoxUtils.ShowWarning(warnMsg, title);
                return;
            }
            using (DefineDomainPartitionsDialog dlg = new DefineDomainPartitionsDialog(settingsManager_, configuration_, 
                domainManager_, treeLogic_))
            {
                dlg.BackColor = BackColor;
                dlg.Font = Font;
                // Same rule as for permissions: Dirty only on OK with reported changes.
                if (dlg.ShowDialog(this) == DialogResult.OK && dlg.Dirty)
                {
                    Dirty = true;
                }
            }
        }
    }
}
