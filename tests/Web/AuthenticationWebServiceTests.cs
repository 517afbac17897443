using System;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Tests.Server;
using Caltavex.Utils.DB;
using Xunit;

namespace Caltavex.Tests.Web
{
    /// <summary>An agent's machine registration through the web service of CaltavexClient and its configuration.</summary>
    public class AuthenticationWebServiceTests
    {
        [Fact]
        public void RegistersAMachineOnce()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    AuthenticationWebService service = new AuthenticationWebService();
                    string token, key;
                    AppDomain.CurrentDomain.SetData("first", service.RegisterMachine(1, "LAPTOP-7", (int)AgentTypes.Machine, out token, out key));
                    AppDomain.CurrentDomain.SetData("token", token);
                    AppDomain.CurrentDomain.SetData("second", service.RegisterMachine(1, "LAPTOP-7", (int)AgentTypes.Machine, out token, out key));
                });
                Assert.Equal((int)WebServiceStatus.Success, host["first"]);
                Assert.False(string.IsNullOrEmpty((string)host["token"]));
                // The second registration of the name is refused (and blocks the machine).
                Assert.Equal((int)WebServiceStatus.GeneralError, host["second"]);
                using (IDBManagerFactory factory = ServerDB.Open())
                {
                    DBManager db = factory.AcquireConnectedDBManager();
                    Assert.Equal(1L, Convert.ToInt64(db.Execute("SELECT COUNT(*) FROM computers WHERE ClientId = 'LAPTOP-7'").Rows[0][0]));
                    factory.ReleaseDBManager(db);
                }
            }
        }
    }
}
