using System;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Backend.Server.OTP;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Secrets;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Secrets;
using Caltavex.Tests.Server;
using Caltavex.Utils.DB;
using Xunit;

namespace Caltavex.Tests.Web
{
    /// <summary>
    /// An agent's machine registration through the web service of CaltavexClient and its configuration,
    /// and the registered machine's token, which the OTP, policy and secret web services ask for.
    /// </summary>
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

        [Fact]
        public void OTPAndPolicyServicesTakeOnlyTheRegisteredToken()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    string token, key;
                    new AuthenticationWebService().RegisterMachine(1, "LAPTOP-7", (int)AgentTypes.Machine, out token, out key);
                    OTPWebService otp = new OTPWebService();
                    byte[] p1, p2, p3, p4, p5;
                    int length, reInit;
                    AppDomain.CurrentDomain.SetData("otp", otp.InitOTPAuthenticated("LAPTOP-7", "", out p1, out p2, out p3, out p4, out p5, out length, out reInit));
                    AppDomain.CurrentDomain.SetData("otpRegistered", otp.InitOTPAuthenticated("LAPTOP-7", token, out p1, out p2, out p3, out p4, out p5, out length, out reInit));
                    PolicyWebService policy = new PolicyWebService();
                    string version = ((int)AgentVersion.Current).ToString(), publishConfig;
                    int snapshot;
                    byte[] signature, policies, cert;
                    AppDomain.CurrentDomain.SetData("machine", policy.GetDLPMachinePolicy((int)AgentTypes.Machine, version, "LAPTOP-7", "LAPTOP-7", "", "LAPTOP-7", "ann", "ann", 0, null,
                        out snapshot, out signature, out policies, out cert, out publishConfig));
                    AppDomain.CurrentDomain.SetData("user", policy.GetDLPUserPolicy((int)AgentTypes.Machine, version, "LAPTOP-7", "LAPTOP-7", "", "LAPTOP-7", "ann", "S-1-5-21-1", "", "ann", 0, null,
                        out snapshot, out signature, out policies, out cert, out publishConfig));
                    AppDomain.CurrentDomain.SetData("legacy", policy.GetMachinePolicyAuthenticated((int)AgentVersion.Version_3_3, "LAPTOP-7", "", (int)AgentTypes.Machine, "LAPTOP-7", "ann", 0, null,
                        out snapshot, out signature, out policies, out cert));
                    AppDomain.CurrentDomain.SetData("machineRegistered", policy.GetDLPMachinePolicy((int)AgentTypes.Machine, version, "LAPTOP-7", "LAPTOP-7", token, "LAPTOP-7", "ann", "ann", 0, null,
                        out snapshot, out signature, out policies, out cert, out publishConfig));
                    AppDomain.CurrentDomain.SetData("noCredentials", policy.GetDLPPolicies((int)PolicyTypes.eEndPointPolicy, (int)AgentTypes.Machine, version, "LAPTOP-7", "LAPTOP-7", "ann", "ann", null, 0, null,
                        out snapshot, out signature, out policies, out cert, out publishConfig));
                });
                Assert.Equal((int)WebServiceStatus.MachineAuthenticationFailed, host["otp"]);
                Assert.Equal((int)WebServiceStatus.OK, host["otpRegistered"]);
                Assert.Equal((int)WebServiceStatus.MachineAuthenticationFailed, host["machine"]);
                Assert.Equal((int)WebServiceStatus.MachineAuthenticationFailed, host["user"]);
                Assert.Equal((int)WebServiceStatus.MachineAuthenticationFailed, host["legacy"]);
                // The registered machine's request is served as far as the test server's licence goes.
                Assert.Equal((int)WebServiceStatus.Unlicensed, host["machineRegistered"]);
                // The request of agents that send no credentials is served as before.
                Assert.Equal((int)WebServiceStatus.Unlicensed, host["noCredentials"]);
            }
        }

        [Fact]
        public void SecretsOfAMachineWhoseNameIsTransformedGoToItsComputer()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                // The machine name transformer drops the domain suffix.
                ServerDB.Open("INSERT INTO serverconfig VALUES ('machineNameTransformerConfiguration', 'System.String', " +
                    "'<ruleGroups><group name=\"domain\" priority=\"1\"><rule search=\"^(.*)\\\\.corp$\" replace=\"$1\"/></group></ruleGroups>')").Dispose();
                host.Run(() =>
                {
                    string token, key, secrets;
                    new AuthenticationWebService().RegisterMachine(1, "LAPTOP-7.corp", (int)AgentTypes.Machine, out token, out key);
                    AppDomain.CurrentDomain.SetData("status", new SecretWebService().GetMachineSecrets((int)AgentTypes.Machine, (int)AgentVersion.Current,
                        token, "LAPTOP-7.corp", SecretIds.HDEncryptionOTA, true, out secrets));
                });
                Assert.Equal((int)WebServiceStatus.Succeeded, host["status"]);
                using (IDBManagerFactory factory = ServerDB.Open())
                {
                    DBManager db = factory.AcquireConnectedDBManager();
                    // The generated key is stored for the registered computer, where key recovery looks for it.
                    Assert.Equal(1L, Convert.ToInt64(db.Execute("SELECT COUNT(*) FROM secrets JOIN computers ON EntityId = PK WHERE ClientId = 'LAPTOP-7'").Rows[0][0]));
                    factory.ReleaseDBManager(db);
                }
            }
        }
    }
}
