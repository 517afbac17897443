using System;
using Caltavex.Common.Login;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.Tests.Server;
using Caltavex.Utils.Remoting;
using Xunit;

namespace Caltavex.Tests.Admin
{
    /// <summary>
    /// Administration, Maintenance, Logs backup, Back Up Now: the backup file's name starts with
    /// the server's unique id (host name and organization id) from the console's server
    /// configuration.
    /// </summary>
    public class PanelMaintenanceTests
    {
        [Fact]
        public void LogsBackupFileIsNamedAfterTheServer()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    IManagementServer server = new ManagementServer();
                    PrivilegedPrincipal principal = (PrivilegedPrincipal)server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1", "");
                    KeepAliveSponsor sponsor;
                    ISettingsManager settings = (ISettingsManager)server.GetSettingsManager(principal.Identity, out sponsor).Unwrap();
                    AppDomain.CurrentDomain.SetData("name", SystemBackupForm.GetBackupFileName(settings, "slb"));
                });
                Assert.StartsWith(Environment.MachineName + " (", (string)host["name"]);
                Assert.EndsWith(".slb", (string)host["name"]);
            }
        }
    }
}
