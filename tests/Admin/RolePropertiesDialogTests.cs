using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using System.Windows.Forms;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex;
using Caltavex.Protector.Admin.App.UI.Administration;
using Caltavex.Utils.Config;
using Xunit;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// The role properties dialog opens on a role and, once shown, splits its permissions grid
    /// between the Permission and Allow columns.
    /// </summary>
    public class RolePropertiesDialogTests
    {
        [Fact]
        public void EditedRoleOpensWithGridColumnsSized()
        {
            IConfiguration configuration = new ReadWriteMemoryConfiguration();
            configuration.AcquireModificationLock();
            configuration["domainPartitionsManager"] = new DomainPartitionsManager(null);
            configuration.ReleaseModificationLock();
            AccessRights rights = new AccessRights();
            rights.AddRights("policies", AccessRights.Rights.Read);
            PrivilegedPrincipal admin = new PrivilegedPrincipal(new GenericIdentity("admin"), rights, new List<uint>(), new List<uint>(), "Admin");

            using (RolePropertiesDialog dialog = new RolePropertiesDialog((ISettingsManager)new Null_().GetTransparentProxy(),
                configuration, rights, false, false, null, null, false, new Login_(admin)))
            {
                dialog.Show();
                Xceed.Grid.GridControl grid = (Xceed.Grid.GridControl)dialog.Controls.Find("gridPermissions", true)[0];
                Assert.True(grid.ClientSize.Width > 0);
                Assert.Equal(grid.ClientSize.Width / 2, grid.Columns[1].Width);
                dialog.Close();
            }
        }

        [Fact]
        public void UncheckingAdministrationReadRemovesThePartitionsWriteRight()
        {
            IConfiguration configuration = new ReadWriteMemoryConfiguration();
            configuration.AcquireModificationLock();
            configuration["domainPartitionsManager"] = new DomainPartitionsManager(null);
            configuration.ReleaseModificationLock();
            AccessRights rights = new AccessRights();
            rights.AddRights("administration", AccessRights.Rights.Read | AccessRights.Rights.Write);
            rights.AddRights("domianPartitions", AccessRights.Rights.Read | AccessRights.Rights.Write);
            PrivilegedPrincipal admin = new PrivilegedPrincipal(new GenericIdentity("admin"), rights, new List<uint>(), new List<uint>(), "Admin");

            using (RolePropertiesDialog dialog = new RolePropertiesDialog((ISettingsManager)new Null_().GetTransparentProxy(),
                configuration, rights, false, false, null, null, false, new Login_(admin)))
            {
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                Xceed.Grid.GridControl grid = (Xceed.Grid.GridControl)dialog.Controls.Find("gridPermissions", true)[0];
                grid.CurrentCell = (Xceed.Grid.Cell)typeof(RolePropertiesDialog).GetField("cellAdministrationRead_", flags).GetValue(dialog);
                Xceed.Editors.WinCheckBox box = (Xceed.Editors.WinCheckBox)grid.Columns[1].CellEditorManager.TemplateControl;
                box.Checked = true;
                box.Checked = false;

                AccessRights copy = (AccessRights)typeof(RolePropertiesDialog).GetField("accessRightsCopy_", flags).GetValue(dialog);
                Assert.False(copy.HasRights("domianPartitions", AccessRights.Rights.Write));
            }
        }

        private class Login_ : ILogin
        {
            private readonly IPrincipal principal_;
            public Login_(IPrincipal principal) { principal_ = principal; }
            public void Login(string userDomain, string userName, string password) { }
            public IPrincipal GetLoggedInPrincipal() { return principal_; }
            public bool IsInRole(string roleName) { return false; }
        }

        /// <summary>A settings manager the dialog holds but does not call here.</summary>
        private class Null_ : RealProxy
        {
            public Null_() : base(typeof(ISettingsManager)) { }
            public override IMessage Invoke(IMessage msg) { return new ReturnMessage(null, null, 0, null, (IMethodCallMessage)msg); }
        }
    }
}
