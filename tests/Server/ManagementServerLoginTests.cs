using System;
using Caltavex.Common.Login;
using Caltavex.Utils.Exceptions;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// A console's login to the management server, with the accounts of the Windows logon
    /// stand-in and the roles of a new server's configuration.
    /// </summary>
    public class ManagementServerLoginTests
    {
        [Fact]
        public void LogsInAnAdministratorWithHisPasswordOnly()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    IManagementServer server = new ManagementServer();
                    PrivilegedPrincipal principal = (PrivilegedPrincipal)server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1");
                    AppDomain.CurrentDomain.SetData("name", principal.Identity.Name);
                    AppDomain.CurrentDomain.SetData("canWritePolicies", principal.AccessRights.HasRights("policies", AccessRights.Rights.Write));
                    AppDomain.CurrentDomain.SetData("wrongPassword", LoginError_(server, "administrator", "caltavex1!"));
                    // reviewer is in no role's group (only BUILTIN\Users).
                    AppDomain.CurrentDomain.SetData("noRole", LoginError_(server, "reviewer", "Reviewer1!"));
                });
                Assert.Equal(Environment.MachineName + "\\administrator", host["name"]);
                Assert.True((bool)host["canWritePolicies"]);
                Assert.Equal(Errors.UserNotAuthenticated, host["wrongPassword"]);
                Assert.Equal(Errors.FILE_LOGIN_ACCESS_DENIED, host["noRole"]);
            }
        }

        private static Errors LoginError_(IManagementServer server, string user, string password)
        {
            SOperationAbortedException e = Assert.Throws<SOperationAbortedException>(
                () => server.Login(Environment.MachineName, user, password, "console", "en-US", "http://127.0.0.1"));
            return e.Error;
        }
    }
}
