using System;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.WinOS;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// Lists the console roles (the RoleManager of the configuration, "userRoleManager") and lets
    /// the user add, edit and delete them through RolePropertiesDialog. The edits are made on a
    /// copy of the roles' XML, which replaces the configured manager when the dialog closes with OK.
    /// A role keeps its Windows group in its "sid" attribute, its partition in "domainPartition"
    /// and one "rights" element per resource.
    /// </summary>
    public class DefinePermissionsDialog : Form
    {
        private readonly ISettingsManager settingsManager_;
        private readonly IConfiguration configuration_;
        private readonly bool useDomainPartitions_;
        private readonly IDomainManager domainManager_;
        private readonly DomainTreeLogic treeLogic_;
        private readonly bool hdEncryptionEnabled_;
        private readonly ILogin login_;
        private readonly ResourceManager resourceManager_;
        private readonly XmlDocument roles_ = new XmlDocument();
        private readonly ListBox rolesList_ = new ListBox();

        public DefinePermissionsDialog(ISettingsManager settingsManager, IConfiguration configuration, bool useDomainPartitions,
            IDomainManager domainManager, DomainTreeLogic treeLogic, bool hdEncryptionEnabled, ILogin login)
        {
            settingsManager_ = settingsManager;
            configuration_ = configuration;
            useDomainPartitions_ = useDomainPartitions;
            domainManager_ = domainManager;
            treeLogic_ = treeLogic;
            hdEncryptionEnabled_ = hdEncryptionEnabled;
            login_ = login;
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            roles_.LoadXml(((RoleManager)configuration_["userRoleManager"]).ToString());

            Text = GetString_("Title");
            Icon = ControlUtils.CompanyIcon;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 280);
            rolesList_.SetBounds(10, 10, 290, 225);
            rolesList_.DoubleClick += delegate { EditRole_(); };
            Controls.Add(rolesList_);
            AddButton_("New", 310, 10, DialogResult.None).Click += delegate { NewRole_(); };
            AddButton_("Edit", 310, 42, DialogResult.None).Click += delegate { EditRole_(); };
            AddButton_("Delete", 310, 74, DialogResult.None).Click += delegate { DeleteRole_(); };
            AcceptButton = AddButton_("OK", 230, 245, DialogResult.OK);
            CancelButton = AddButton_("Cancel", 310, 245, DialogResult.Cancel);
            FillList_();
        }

        /// <summary>Whether a role was changed and the configuration holds the new roles.</summary>
        public bool Dirty { get; private set; }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (DialogResult == DialogResult.OK && Dirty)
            {
                try
                {
                    configuration_.AcquireModificationLock();
                    configuration_["userRoleManager"] = new RoleManager(roles_.OuterXml);
                }
                finally
                {
                    configuration_.ReleaseModificationLock();
                }
            }
        }

        private void NewRole_()
        {
            AccessRights rights = new AccessRights();
            using (RolePropertiesDialog dialog = CreateRoleDialog_(rights, true))
            {
                dialog.UserGroup = string.Empty;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    XmlElement role = roles_.CreateElement("role");
                    roles_.DocumentElement.AppendChild(role);
                    WriteRole_(role, dialog, rights);
                }
            }
        }

        private void EditRole_()
        {
            XmlElement role = SelectedRole_();
            if (role == null)
            {
                return;
            }
            string name = role.GetAttribute("name");
            AccessRights rights = new RoleManager(roles_.OuterXml).GetAccessRights(name);
            using (RolePropertiesDialog dialog = CreateRoleDialog_(rights, false))
            {
                dialog.RoleName = name;
                string sid = role.GetAttribute("sid");
                dialog.UserGroup = sid.Length == 0 ? sid : Win32PrincipalUtils.GetUserOrGroupNameFromSid(sid);
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    WriteRole_(role, dialog, rights);
                }
            }
        }

        private void DeleteRole_()
        {
            XmlElement role = SelectedRole_();
            if (role != null &&
                MessageBoxUtils.ShowYesNoQuestion(GetString_("DeleteConfirm", role.GetAttribute("name")), Text) == DialogResult.Yes)
            {
                role.ParentNode.RemoveChild(role);
                Dirty = true;
                FillList_();
            }
        }

        private RolePropertiesDialog CreateRoleDialog_(AccessRights rights, bool newRole)
        {
            RolePropertiesDialog dialog = new RolePropertiesDialog(settingsManager_, configuration_, rights, newRole,
                useDomainPartitions_, domainManager_, treeLogic_, hdEncryptionEnabled_, login_);
            dialog.BackColor = BackColor;
            return dialog;
        }

        /// <summary>
        /// Writes the dialog's values to the role element; the user group (chosen by name) as its
        /// SID, by which the server matches a user's groups; the rights come as numbers of
        /// AccessRights.Rights.
        /// </summary>
        private void WriteRole_(XmlElement role, RolePropertiesDialog dialog, AccessRights rights)
        {
            string sid = string.Empty;
            if (!string.IsNullOrEmpty(dialog.UserGroup))
            {
                try
                {
                    sid = Win32PrincipalUtils.GetSidForUser(dialog.UserGroup, null);
                }
                catch (Exception e)
                {
                    MessageBoxUtils.ShowError(ExceptionUtils.GetMessage(e), Text);
                    return;
                }
            }
            role.SetAttribute("name", dialog.RoleName);
            role.SetAttribute("sid", sid);
            if (useDomainPartitions_)
            {
                role.SetAttribute("domainPartition", dialog.DomainPartition ?? string.Empty);
            }
            foreach (XmlNode old in role.SelectNodes("rights"))
            {
                role.RemoveChild(old);
            }
            foreach (string resource in rights.Resources)
            {
                XmlElement entry = roles_.CreateElement("rights");
                entry.SetAttribute("resource", resource);
                entry.SetAttribute("value", ((int)rights.GetRights(resource)).ToString(CultureInfo.InvariantCulture));
                role.AppendChild(entry);
            }
            Dirty = true;
            FillList_();
        }

        private XmlElement SelectedRole_()
        {
            return rolesList_.SelectedIndex < 0 ? null : (XmlElement)roles_.DocumentElement.SelectNodes("role")[rolesList_.SelectedIndex];
        }

        private void FillList_()
        {
            rolesList_.Items.Clear();
            foreach (XmlElement role in roles_.DocumentElement.SelectNodes("role"))
            {
                rolesList_.Items.Add(role.GetAttribute("name"));
            }
        }

        private Button AddButton_(string key, int x, int y, DialogResult result)
        {
            Button button = new Button();
            button.Text = GetString_(key);
            button.DialogResult = result;
            button.SetBounds(x, y, 80, 26);
            Controls.Add(button);
            return button;
        }

        private string GetString_(string key, params object[] args)
        {
            return LocalizationUtils.GetString(resourceManager_, "DefinePermissionsDialog_" + key, args);
        }
    }
}
