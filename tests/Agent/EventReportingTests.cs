using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;

using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.SecurityLayer;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Files;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Agent
{
    /// <summary>
    /// The agent's event dispatcher writes a logged event into a session, hands the session to its
    /// transmitter (here the file share one), drops it from its repository once delivered and
    /// records the dispatch time.
    /// </summary>
    public class EventReportingTests
    {
        [Fact]
        public void LoggedEventSessionIsDeliveredToTheShare()
        {
            string dir = Path.Combine(Path.GetTempPath(), "agent-events-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Tracer tracer = new Tracer(new NullTraceWriter());
            ISecurityLayer ssl = SecurityLayerFactory.GetInstance();
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048))
            {
                ssl.SetKey(rsa.ToXmlString(false), ClientConstants.SSLKeyTypes.RSA_PUB, EncryptionKeyIndexes.EventsPublicKey);
            }
            IConfiguration config = new ReadWriteMemoryConfiguration();
            config[SettingsPolicyProperties.LoggingProperties.ImmediateLogsSend.ToString()] = true;
            config[SettingsPolicyProperties.LoggingProperties.LoggingRestrictions.ToString()] = "";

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
            info.SlgHeaderInfo = new Hashtable { { Event.Attributes.HeaderClientHost, "host1" } };
            info.EventSessionEncryptor = new EventSessionEncryptor(
                ssl.OpenKey(EncryptionKeyIndexes.EventsPublicKey, ClientConstants.SSLEncryptionAlgorithms.SSL_EA_RSA2048), tracer);

            string store = Path.Combine(dir, "datastorage.db");
            EventDispatcher dispatcher = new EventDispatcher(tracer, new DBDataRepository(new PooledDBManagerFactory(
                new SQLiteDBProvider(tracer, new DBInfo("", store, DBProviders.SQLite))), tracer), config);
            dispatcher.StartOffline(info);
            dispatcher.InitOnlineMode(new FileSystemEventTransmitter(Path.Combine(dir, "out"), Path.Combine(dir, "shadows"), tracer));
            ManualResetEvent sent = new ManualResetEvent(false);
            dispatcher.LogsSentSuccessfully += () => sent.Set();
            Assert.Equal(DispatchResult.Store, dispatcher.Dispatch(new Event(Event.Ids.AdminUserLogon), null, EventActions.Log, "user"));
            for (int i = 0; i < 50 && !sent.WaitOne(200); i++)
            {
                dispatcher.SendEvents();
            }
            dispatcher.StopWait();
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "out"), "log_*.slg"));
            Assert.Empty(events.GetFileIds());
            Assert.NotNull(dispatcher.LastEventsDispatch);
        }

        /// <summary>
        /// An alert the dispatcher can't keep in the repository goes into a memory-only session,
        /// which it opens, writes and closes before the transmitter reads the content back. The
        /// content outlives Close, while the closed session still refuses writes.
        /// </summary>
        [Fact]
        public void ClosedMemoryOnlySessionStillGivesItsContent()
        {
            string dir = Path.Combine(Path.GetTempPath(), "agent-events-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Tracer tracer = new Tracer(new NullTraceWriter());
            ISecurityLayer ssl = SecurityLayerFactory.GetInstance();
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048))
            {
                ssl.SetKey(rsa.ToXmlString(false), ClientConstants.SSLKeyTypes.RSA_PUB, EncryptionKeyIndexes.EventsPublicKey);
            }
            string meta = Path.Combine(dir, "events.db");
            DBFSFileRepository.CreateSQLiteMetadataDB(meta, "");
            IFileRepository events = new DBFSFileRepository(tracer, Path.Combine(dir, "events"), "temp",
                new SQLiteDBProvider(tracer, new DBInfo("", meta, DBProviders.SQLite)), null, new ReadWriteMemoryConfiguration());
            FSEventSessionRepository sessions = new FSEventSessionRepository(events, new EventSessionEncryptor(
                ssl.OpenKey(EncryptionKeyIndexes.EventsPublicKey, ClientConstants.SSLEncryptionAlgorithms.SSL_EA_RSA2048), tracer), 1 << 20, tracer);

            EventSession session = sessions.CreateNewEventSession(EventSessionStores.Memory, Event.Types.Alert);
            session.Open();
            session.Initialize("<H/>");
            session.Write(new Event(Event.Ids.Application));
            session.Close();

            byte[] content = session.GetContent();
            Assert.True(content.Length > 4);
            Assert.Equal(5, BitConverter.ToInt32(content, 0));
            Assert.Throws<Caltavex.Utils.Exceptions.SOperationAbortedException>(() => session.Write(new Event(Event.Ids.Application)));
        }
    }
}
