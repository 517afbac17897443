using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text.RegularExpressions;
using System.Xml;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Common.Cluster;
using Caltavex.Common.Events;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Tests.Host;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The local service's scheduled maintenance tasks, made from their entries in the shipped
    /// serverconfig.xml (or as the service adds the backups), against the calls they make of the
    /// local service and its message broadcaster; the cluster broadcast between two nodes of one
    /// database on MariaDB.
    /// </summary>
    public class ScheduledTasksTests
    {
        private static readonly Tracer tracer_ = new Tracer(new NullTraceWriter());

        /// <summary>Records the calls made through <typeparamref name="T"/>; Answer gives each its result.</summary>
        private class Calls_<T> : RealProxy
        {
            public readonly List<IMethodCallMessage> Made = new List<IMethodCallMessage>();
            public Func<string, object[], object> Answer = (method, args) => null;

            public Calls_() : base(typeof(T)) { }

            public T Object { get { return (T)GetTransparentProxy(); } }

            public object[] Args(string method) { return Made.Single(m => m.MethodName == method).Args; }

            public override IMessage Invoke(IMessage message)
            {
                IMethodCallMessage call = (IMethodCallMessage)message;
                Made.Add(call);
                try
                {
                    object[] args = call.Args;
                    object result = Answer(call.MethodName, args);
                    return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
                }
                catch (Exception e)
                {
                    return new ReturnMessage(e, call);
                }
            }
        }

        private static XmlElement Init_(string task)
        {
            XmlDocument settings = new XmlDocument();
            settings.Load(Path.Combine(Path.GetDirectoryName(typeof(ScheduledTasksTests).Assembly.Location), "../serverconfig.xml"));
            return (XmlElement)settings.SelectSingleNode("//scheduledTasks/task[@name='" + task + "']/init");
        }

        private static string BackupConfig_(string folder)
        {
            return "<BackupConfiguration><BackupType>Daily</BackupType><DayOfWeek>Sunday</DayOfWeek><DayOfMonth>1</DayOfMonth>" +
                "<TimeOfDay>2000/01/01 03:00:00</TimeOfDay><Path>" + folder + "</Path><FilePassword>Backup1!</FilePassword></BackupConfiguration>";
        }

        [Fact]
        public void DBMaintenanceRunsTheAutomaticMaintenanceAndReportsTablesAtTheirMinimum()
        {
            Calls_<ILocalServiceUtilizer> service = new Calls_<ILocalServiceUtilizer>();
            service.Answer = (method, args) => { if (method == "RunAutomaticMaintenance") args[4] = true; return null; };
            DBMaintenanceTask task = new DBMaintenanceTask();
            task.Init("DB Maintenance", Init_("DB Maintenance"), new Dictionary<string, object> { { "DBMaintenaceTaskTracer", tracer_ },
                { "LocalServiceUtilizer", service.Object }, { "DBAdminConfig", new ReadWriteMemoryConfiguration() } });

            object state;
            task.Execute(true, null, out state);
            IDictionary<LogTables, int> depths = (IDictionary<LogTables, int>)service.Args("RunAutomaticMaintenance")[0];
            Assert.Equal(Enum.GetValues(typeof(LogTables)).Length, depths.Count);
            Assert.All(depths.Values, depth => Assert.Equal(180, depth));
            Assert.Equal(Event.Ids.DBTablesReachedMinRows, service.Args("SubmitServerEvent")[1]);
        }

        [Fact]
        public void LogsBackupMakesItsFolderAndReportsTheBackup()
        {
            string folder = Path.Combine(Path.GetTempPath(), "caltavex-logsbackup-" + Guid.NewGuid().ToString("N"));
            try
            {
                Calls_<ILocalServiceUtilizer> service = new Calls_<ILocalServiceUtilizer>();
                IConfiguration dbAdmin = new ReadWriteMemoryConfiguration(new Hashtable { { "logsBackupConfig", BackupConfig_(folder) } });
                LogsBackuper task = new LogsBackuper(new ReadWriteMemoryConfiguration(), dbAdmin, service.Object, tracer_);

                object state;
                task.Execute(true, null, out state);
                Assert.True(Directory.Exists(folder));
                string file = (string)service.Args("BackupLogs")[0];
                Assert.StartsWith(folder, file);
                Assert.Equal(new object[] { Event.Scopes._admin, Event.Ids.BackupLogsCreated, file }, service.Args("SubmitServerEvent"));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AFailedConfigurationBackupIsReportedAndFails()
        {
            Calls_<ILocalServiceUtilizer> service = new Calls_<ILocalServiceUtilizer>();
            service.Answer = (method, args) =>
            {
                if (method == "BackupServerSystemConfiguration") throw new DirectoryNotFoundException("/no/such/folder");
                return null;
            };
            IConfiguration dbAdmin = new ReadWriteMemoryConfiguration(new Hashtable { { "systemBackupConfig", BackupConfig_("/no/such/folder") } });
            ServerConfigurationBackuper task = new ServerConfigurationBackuper(new ReadWriteMemoryConfiguration(), dbAdmin, service.Object, tracer_);

            object state;
            Assert.Throws<DirectoryNotFoundException>(() => task.Execute(true, null, out state));
            Assert.Equal("Backup1!", service.Args("BackupServerSystemConfiguration")[1]);
            Assert.Equal(Event.Ids.BackupSystemConfigurationCreatationFailed, service.Args("SubmitServerEvent")[1]);
        }

        [Fact]
        public void DefinitionsCacheMaintenanceAsksTheCachesToDropStaleDeltas()
        {
            Calls_<IMessageBroadcaster> broadcaster = new Calls_<IMessageBroadcaster>();
            broadcaster.Answer = (method, args) => true;
            DefinitionsCacheMaintenanceTask task = new DefinitionsCacheMaintenanceTask();
            task.Init("Definitions Cache Maintenance", Init_("Definitions Cache Maintenance"), new Dictionary<string, object> {
                { "Tracer", tracer_ }, { "StaleTimeSpan", "1.00:00:00" }, { "MessageBroadcaster", broadcaster.Object } });

            object state;
            task.Execute(true, null, out state);
            Assert.Equal(new object[] { "invalidateNonConsecutiveDeltas", TimeSpan.FromDays(1) }, broadcaster.Args("BroadcastMessage"));
        }

        [Fact]
        public void AClusterBroadcastReachesTheOtherNodeOnly()
        {
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS clusterbroadcast, clusternodes",
                "CREATE TABLE clusterbroadcast (SequenceID BIGINT AUTO_INCREMENT PRIMARY KEY, ServerNode VARCHAR(255), Message VARCHAR(255), Argument TEXT)",
                "CREATE TABLE clusternodes (ServerID INT AUTO_INCREMENT PRIMARY KEY, ServerName VARCHAR(255), Timestamp DATETIME, " +
                "BroadcastSequence BIGINT NOT NULL DEFAULT 0, Info TEXT)"))
            using (ClusterNodeDataSource nodes = new ClusterNodeDataSource(tracer_, factory, 5))
            {
                Dictionary<string, Calls_<IMessageBroadcaster>> received = new Dictionary<string, Calls_<IMessageBroadcaster>>();
                Dictionary<string, ClusterBroadcastSamplerTask> samplers = new Dictionary<string, ClusterBroadcastSamplerTask>();
                foreach (string node in new[] { "alpha", "beta" })
                {
                    nodes.InsertNode(node, new ClusterNodeInfo(1, 443, 80, 8443, 8080, node, "", "", "", "console", "client", "127.0.0.1"));
                    received[node] = new Calls_<IMessageBroadcaster> { Answer = (method, args) => true };
                    samplers[node] = new ClusterBroadcastSamplerTask();
                    samplers[node].Init("Cluster Broadcaster Service", Init_("Cluster Broadcaster Service"), new Hashtable {
                        { "clusterBroadcastTracer", tracer_ }, { "clusterBroadcastDataSource", new ClusterBroadcastDataSource(tracer_, factory, node) },
                        { "serverName", node }, { "clientBroadcaster", received[node].Object }, { "clusterNodesDataSource", nodes } });
                }

                ClusterBroadcastCleanerTask cleaner = new ClusterBroadcastCleanerTask();
                cleaner.Init("Cluster Broadcaster Cleaner", Init_("Cluster Broadcaster Cleaner"), new Dictionary<string, object> { { "clusterBroadcastTracer", tracer_ },
                    { "clusterBroadcastDataSource", new ClusterBroadcastDataSource(tracer_, factory, "alpha") }, { "clusterNodesDataSource", nodes } });
                Func<int> messages = () =>
                {
                    DBManager db = factory.AcquireConnectedDBManager();
                    try { return Convert.ToInt32(db.Execute("SELECT COUNT(*) FROM clusterbroadcast").Rows[0][0]); }
                    finally { factory.ReleaseDBManager(db); }
                };

                new ClusterBroadcastDataSource(tracer_, factory, "alpha").RegisterClusterBroadcast("dbConfigUpdated", "serverconfig");
                object state;
                samplers["alpha"].Execute(true, null, out state);
                cleaner.Execute(true, null, out state);
                Assert.Equal(1, messages());
                samplers["beta"].Execute(true, null, out state);
                Assert.Empty(received["alpha"].Made);
                Assert.Equal(new object[] { "dbConfigUpdated", "serverconfig" }, received["beta"].Args("BroadcastMessage"));
                // Once every node has seen it, the cleaner drops it.
                cleaner.Execute(true, null, out state);
                Assert.Equal(0, messages());

                // A message whose argument can't be read is passed over: the next one still reaches
                // the other node, once.
                DBManager unreadable = factory.AcquireConnectedDBManager();
                unreadable.ExecuteNonQuery("INSERT INTO clusterbroadcast (ServerNode, Message, Argument) VALUES ('alpha', 'dbConfigUpdated', 'AAAA')");
                factory.ReleaseDBManager(unreadable);
                new ClusterBroadcastDataSource(tracer_, factory, "alpha").RegisterClusterBroadcast("dbConfigUpdated", "policies");
                samplers["beta"].Execute(true, null, out state);
                samplers["beta"].Execute(true, null, out state);
                Assert.Equal(new object[] { "dbConfigUpdated", "policies" }, received["beta"].Made.Skip(1).Single().Args);
            }
        }

        [Fact]
        public void ShadowRepositoryTasksKeepTheDefaultDepthAndRecordTheRepository()
        {
            string shadow = Path.Combine(Path.GetTempPath(), "caltavex-shadow-" + Guid.NewGuid().ToString("N"));
            string old = Path.Combine(shadow, "2000", "01", "01");
            string recent = Path.Combine(new[] { shadow }.Concat(DateTime.UtcNow.AddDays(-10).ToString("yyyy-MM-dd").Split('-')).ToArray());
            Directory.CreateDirectory(old);
            Directory.CreateDirectory(recent);
            File.WriteAllText(Path.Combine(recent, "a.shd"), "12345");
            FileShadowingRepositoryManager manager = null;
            try
            {
                using (InstalledServerDB db = new InstalledServerDB())
                using (ClusterNodeDataSource nodes = new ClusterNodeDataSource(tracer_, db.Factory, 5))
                {
                    nodes.InsertNode(ClusterUtils.ServerName, new ClusterNodeInfo(1, 443, 80, 8443, 8080, "alpha", "", "", "", "console", "client", "127.0.0.1"));
                    // The installed default shadowing settings, the repository moved to the test's folder.
                    string settings = Regex.Replace((string)db.Execute("SELECT value FROM serverconfig WHERE name = 'fileShadowingConfigXml'").Rows[0][0],
                        "location=\"[^\"]*\"", "location=\"" + shadow + "\"");
                    manager = ServerConfigurationUtils.GetFileRepositoryManager(tracer_);
                    ServerConfigurationUtils.InitilizeRepositoryManager(tracer_, manager, new ReadWriteMemoryConfiguration(new Hashtable {
                        { "domainUserName", "" }, { "domainUserDomain", "" }, { "domainUserPassword", "" }, { "fileShadowingConfigXml", settings } }));
                    Dictionary<string, object> config = new Dictionary<string, object> { { "Tracer", tracer_ }, { "FileRepositoryManager", manager },
                        { "RepositoryInfoTableName", "repositoryinfo" }, { "DBManagerFactory", db.Factory } };
                    FileShadowingRepositoryDepthManager depth = new FileShadowingRepositoryDepthManager();
                    depth.Init("File Shadowing Repository Depth Manager", Init_("File Shadowing Repository Depth Manager"), config);
                    FileShadowingRepositoryInfoSynchronizer info = new FileShadowingRepositoryInfoSynchronizer();
                    info.Init("File Shadowing Repository Info Synchronizer", Init_("File Shadowing Repository Info Synchronizer"), config);

                    object state;
                    depth.Execute(true, null, out state);
                    info.Execute(true, null, out state);
                    Assert.False(Directory.Exists(old));
                    Assert.True(File.Exists(Path.Combine(recent, "a.shd")));
                    Assert.Equal(5L, Convert.ToInt64(db.Execute("SELECT Size FROM repositoryinfo WHERE IsReachable = 1").Rows[0][0]));
                }
            }
            finally
            {
                if (manager != null)
                {
                    manager.Dispose();
                }
                Directory.Delete(shadow, true);
            }
        }
    }
}
