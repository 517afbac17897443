/*
 * Shows the client password settings: a description, a button to change the admin password, and a
 * checkbox that enables a second button for a separate uninstall password. Button clicks and
 * checkbox changes are passed on as this control's own events, with the control itself as sender,
 * so the hosting form does the actual password work. Localize replaces the designer texts with
 * strings looked up by key. Sizes come from the grid-bag layout, so an enclosing layout can ask
 * this control how big it needs to be.
 */
using Caltavex.UI.Common.Controls.Basic;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
    public partial class ClientPasswordControl : UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
    {
        public ClientPasswordControl()
        {
            InitializeComponent();
            // Handlers are attached after InitializeComponent so that the controls they reference
            // already exist.
            btnChangeAdminPassword_.Click += btnChangeAdminPassword_Click_;
            btnChangeUninstallPassword_.Click += btnChangeUninstallPassword_Click_;
            checkBoxChangeUninstallPassword_.CheckedChanged += checkBoxChangeUninstallPassword_CheckedChanged_;
        }
        public void Localize(ResourceManager resourceManager)
        {
            lblClientPasswordsDesc_.Text = LocalizationUtils.GetString(resourceManager, Strings.CLIENT_PASSWORDS_DESC);
            lblAdminPasswordDesc_.Text = LocalizationUtils.GetString(resourceManager, Strings.ADMIN_PASSWORD_DESC);
            btnChangeAdminPassword_.Text = LocalizationUtils.GetString(resourceManager, Strings.BTN_ADMIN_PASSWORD);
            btnChangeUninstallPassword_.Text = LocalizationUtils.GetString(resourceManager, Strings.BTN_UNINSTALL_PASSWORD);
            checkBoxChangeUninstallPassword_.Text = LocalizationUtils.GetString(resourceManager, Strings.CHK_UNINSTALL_PASSWORD);
        }

        /// <summary>
        /// This property and PreferredSize hide the base properties and report the grid-bag
        /// layout's computed sizes; code that holds a Control or UserControl reference still
        /// reaches the base values.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new Size MinimumSize
        {
            get { return gblMain_.MinimumLayoutSize(); }
        }
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new Size PreferredSize
        {
            get { return gblMain_.PreferredLayoutSize(); }
        }

        /// <summary>
        /// True when the checkbox is clear; setting true clears the box and disables the
        /// uninstall-password button, and setting false ticks the box and enables the button.
        /// </summary>
        public Boolean UseOnlyAdminPassword
        {
            get { return !checkBoxChangeUninstallPassword_.Checked; }
            set
            {
                checkBoxChangeUninstallPassword_.Checked = !value;
                // Enabled is set here as well, in case no change event follows because the box
                // already held that value; the designer leaves the button enabled while the box
                // starts unchecked.
                btnChangeUninstallPassword_.Enabled = checkBoxChangeUninstallPassword_.Checked;
            }
        }

        public event EventHandler ChangeUninstallPassword;
        public event EventHandler ChangeAdminPassword;
        public event EventHandler ChangeUninstallPasswordCheckedChanged;

        private void checkBoxChangeUninstallPassword_CheckedChanged_(object sender, EventArgs e)
        {
            // Keeps the uninstall button usable only while the box is ticked, and updates it
            // before listeners hear of the change.
            btnChangeUninstallPassword_.Enabled = checkBoxChangeUninstallPassword_.Checked;
            if (ChangeUninstallPasswordCheckedChanged != null)
            {
                ChangeUninstallPasswordCheckedChanged(this, e);
            }
        }

        void btnChangeUninstallPassword_Click_(object sender, EventArgs e)
        {
            if (ChangeUninstallPassword != null)
            {
                ChangeUninstallPassword(this, e);
            }
        }

        void btnChangeAdminPassword_Click_(object sender, EventArgs e)
        {
            if (ChangeAdminPassword != null)
            {
                ChangeAdminPassword(this, e);
            }
        }

        /// <summary>
        /// Resource keys read by Localize; the class only groups these constants.
        /// </summary>
        private abstract class Strings
        {
            public const String CLIENT_PASSWORDS_DESC = "SettingPolicyEditorForm_Tabs_GeneralTab_ClientPasswordsDescription";
            public const String ADMIN_PASSWORD_DESC = "SettingPolicyEditorForm_Tabs_GeneralTab_AdminPasswordDescription";
            public const String BTN_ADMIN_PASSWORD = "SettingPolicyEditorForm_Tabs_GeneralTab_btnAdminPasswordChange";
            public const String BTN_UNINSTALL_PASSWORD = "SettingPolicyEditorForm_Tabs_GeneralTab_btnUninstallPasswordChange";
            public const String CHK_UNINSTALL_PASSWORD = "SettingPolicyEditorForm_Tabs_GeneralTab_chkUninstallPassword";
        }
    }
}
