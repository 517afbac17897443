using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.SecurityLayer;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Backend.Server.Events;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Tests.Server;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Files;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Web
{
    /// <summary>
    /// An agent's logged event, in the session its dispatcher writes with the server's events key,
    /// submitted to the event sink web service of CaltavexClient, lands in the server's log table and
    /// updates the client's record;
    /// data that is no session is refused as not worth resending.
    /// </summary>
    public class EventSinkWebServiceTests
    {
        [Fact]
        public void SubmittedLogReachesTheLogTable()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                ServerDB.Open("INSERT INTO computers (Name, DN, ClientId, AuthenticationStatus) VALUES ('LAPTOP-9', 2, 'LAPTOP-9', 4)").Dispose();
                host.Run(() =>
                {
                    EventSinkWebService service = new EventSinkWebService();
                    AppDomain.CurrentDomain.SetData("log", service.SubmitEvents("LAPTOP-9", 3490, AgentSession_(), 0));
                    AppDomain.CurrentDomain.SetData("garbage", service.SubmitEvents("LAPTOP-9", 3490, new byte[] { 1, 2, 3 }, 0));
                });
                Assert.Equal((int)WebServiceStatus.Success, host["log"]);
                Assert.Equal((int)WebServiceStatus.ManualRetryFailure, host["garbage"]);
                using (IDBManagerFactory factory = ServerDB.Open())
                {
                    DBManager db = factory.AcquireConnectedDBManager();
                    Assert.Equal(1L, Convert.ToInt64(db.Execute("SELECT COUNT(*) FROM adminevents WHERE User = 'alice' AND EventId = " + (int)Event.Ids.AdminUserLogon).Rows[0][0]));
                    // The client's record takes the session's version and OS (what the clients world shows).
                    DataRow client = db.Execute("SELECT SoftwareVersion, OSName FROM computers WHERE Name = 'LAPTOP-9'").Rows[0];
                    Assert.Equal("3.4", client["SoftwareVersion"]);
                    Assert.Equal((int)OSNames.Windows7, Convert.ToInt32(client["OSName"]));
                    factory.ReleaseDBManager(db);
                }
            }
        }

        [Fact]
        public void AuthenticatedSubmissionTakesOnlyTheRegisteredToken()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    string token, key;
                    new AuthenticationWebService().RegisterMachine(1, "LAPTOP-9", (int)AgentTypes.Machine, out token, out key);
                    EventSinkWebService service = new EventSinkWebService();
                    byte[] session = AgentSession_();
                    AppDomain.CurrentDomain.SetData("logs", service.SubmitLogsAuthenticated("LAPTOP-9", "", session));
                    AppDomain.CurrentDomain.SetData("alerts", service.SubmitAlertsAuthenticated("LAPTOP-9", "", session));
                    AppDomain.CurrentDomain.SetData("registered", service.SubmitLogsAuthenticated("LAPTOP-9", token, session));
                });
                Assert.Equal((int)WebServiceStatus.MachineAuthenticationFailed, host["logs"]);
                Assert.Equal((int)WebServiceStatus.MachineAuthenticationFailed, host["alerts"]);
                Assert.Equal((int)WebServiceStatus.Success, host["registered"]);
                using (IDBManagerFactory factory = ServerDB.Open())
                {
                    DBManager db = factory.AcquireConnectedDBManager();
                    Assert.Equal(1L, Convert.ToInt64(db.Execute("SELECT COUNT(*) FROM adminevents WHERE User = 'alice'").Rows[0][0]));
                    factory.ReleaseDBManager(db);
                }
            }
        }

        /// <summary>The session file the agent's dispatcher writes for one logged event, encrypted with the server's events key.</summary>
        private static byte[] AgentSession_()
        {
            string dir = Path.Combine(Path.GetTempPath(), "agent-session-" + Guid.NewGuid().ToString("N"));
            Tracer tracer = new Tracer(new NullTraceWriter());
            IConfiguration serverConfig;
            using (IDBManagerFactory factory = ServerDB.Open())
            {
                serverConfig = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer, factory.AcquireConnectedDBManager(), null).Unwrap();
            }
            ISecurityLayer ssl = SecurityLayerFactory.GetInstance();
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString((string)serverConfig["eventsRsaConfig"]);
                ssl.SetKey(rsa.ToXmlString(false), ClientConstants.SSLKeyTypes.RSA_PUB, EncryptionKeyIndexes.EventsPublicKey);
            }
            IConfiguration config = new ReadWriteMemoryConfiguration();
            config[SettingsPolicyProperties.LoggingProperties.ImmediateLogsSend.ToString()] = true;
            config[SettingsPolicyProperties.LoggingProperties.LoggingRestrictions.ToString()] = "";
            Directory.CreateDirectory(dir);
            string meta = Path.Combine(dir, "events.db");
            DBFSFileRepository.CreateSQLiteMetadataDB(meta, "");
            IFileRepository events = new DBFSFileRepository(tracer, Path.Combine(dir, "events"), "temp",
                new SQLiteDBProvider(tracer, new DBInfo("", meta, DBProviders.SQLite)), null, config);
            XmlDocument chain = new XmlDocument();
            chain.LoadXml(ModulesInitializer.EventDispatcherConsts.ProcessingChainXml);
            EventDispatcherInfo info = new EventDispatcherInfo();
            info.DefaultAction = EventActions.Report;
            info.EventsRepository = events;
            info.ShadowRepository = events;
            info.EffectivePolicies = "";
            info.ProcessingChainInitXml = chain["eventProcessors"];
            info.ProcessingChainConf = new Dictionary<string, object> { { "tracer", tracer } };
            info.SlgHeaderInfo = new Hashtable { { Event.Attributes.HeaderClientHost, "LAPTOP-9" }, { Event.Attributes.HeaderClientId, "LAPTOP-9" },
                { Event.Attributes.HeaderAgentType, "2" }, { Event.Attributes.HeaderClientVersion, "3.4" }, { Event.Attributes.HeaderClientBuildNumber, "9726" },
                { Event.Attributes.HeaderOSName, (int)OSNames.Windows7 }, { Event.Attributes.HeaderOSServicePack, 0 }, { Event.Attributes.HeaderHardwareType, 0 } };
            info.EventSessionEncryptor = new EventSessionEncryptor(
                ssl.OpenKey(EncryptionKeyIndexes.EventsPublicKey, ClientConstants.SSLEncryptionAlgorithms.SSL_EA_RSA2048), tracer);
            EventDispatcher dispatcher = new EventDispatcher(tracer, new DBDataRepository(new PooledDBManagerFactory(
                new SQLiteDBProvider(tracer, new DBInfo("", Path.Combine(dir, "datastorage.db"), DBProviders.SQLite))), tracer), config);
            dispatcher.StartOffline(info);
            dispatcher.InitOnlineMode(new FileSystemEventTransmitter(Path.Combine(dir, "out"), Path.Combine(dir, "shadows"), tracer));
            ManualResetEvent sent = new ManualResetEvent(false);
            dispatcher.LogsSentSuccessfully += () => sent.Set();
            dispatcher.Dispatch(new Event(Event.Ids.AdminUserLogon), null, EventActions.Log, "alice");
            for (int i = 0; i < 50 && !sent.WaitOne(200); i++)
            {
                dispatcher.SendEvents();
            }
            dispatcher.StopWait();
            byte[] session = File.ReadAllBytes(Directory.GetFiles(Path.Combine(dir, "out"), "*.slg")[0]);
            Directory.Delete(dir, true);
            return session;
        }
    }
}
