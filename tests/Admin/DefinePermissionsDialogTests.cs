using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Protector.Admin.App.UI.Administration;
using Caltavex.Utils.Config;
using Xunit;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// Administration, permissions: a new role's user group, chosen by name, is stored as the
    /// group's SID, by which the server matches the groups of a user logging in.
    /// </summary>
    public class DefinePermissionsDialogTests
    {
        [Fact]
        public void NewRoleKeepsItsGroupBySid()
        {
            IConfiguration configuration = new ReadWriteMemoryConfiguration();
            configuration.AcquireModificationLock();
            configuration["userRoleManager"] = new RoleManager("<roles/>");
            configuration["domainPartitionsManager"] = new DomainPartitionsManager(null);
            configuration.ReleaseModificationLock();
            AccessRights rights = new AccessRights();
            rights.AddRights("administration", AccessRights.Rights.All);
            PrivilegedPrincipal admin = new PrivilegedPrincipal(new GenericIdentity("admin"), rights, new List<uint>(), new List<uint>(), "Admin");

            using (DefinePermissionsDialog dialog = new DefinePermissionsDialog((ISettingsManager)new Null_().GetTransparentProxy(),
                configuration, false, null, null, false, new Login_(admin)))
            using (Timer timer = new Timer { Interval = 300 })
            {
                // The role dialog New opens (modal) gets its name and group, then OK.
                timer.Tick += delegate
                {
                    RolePropertiesDialog role = Application.OpenForms.OfType<RolePropertiesDialog>().FirstOrDefault();
                    if (role != null && role.Visible)
                    {
                        timer.Stop();
                        role.RoleName = "Auditors";
                        role.UserGroup = @"BUILTIN\Users";
                        role.AcceptButton.PerformClick();
                    }
                };
                dialog.Show();
                timer.Start();
                dialog.Controls.OfType<Button>().First().PerformClick(); // New...
                dialog.DialogResult = DialogResult.OK;
                dialog.Close();
            }

            RoleManager roles = (RoleManager)configuration["userRoleManager"];
            Assert.Equal("S-1-5-32-545", roles.GetRoleProperty("Auditors", "sid"));
        }

        private class Login_ : ILogin
        {
            private readonly IPrincipal principal_;
            public Login_(IPrincipal principal) { principal_ = principal; }
            public void Login(string userDomain, string userName, string password) { }
            public IPrincipal GetLoggedInPrincipal() { return principal_; }
            public bool IsInRole(string roleName) { return false; }
        }

        /// <summary>A settings manager the dialogs hold but do not call here.</summary>
        private class Null_ : RealProxy
        {
            public Null_() : base(typeof(ISettingsManager)) { }
            public override IMessage Invoke(IMessage msg) { return new ReturnMessage(null, null, 0, null, (IMethodCallMessage)msg); }
        }
    }
}
