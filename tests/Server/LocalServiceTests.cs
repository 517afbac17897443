using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Authentication;
using Caltavex.Common.Cluster;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The management server's local service (SPLocalService) starts on MariaDB: its start path, run in an
    /// application domain of its own whose bin folder (ExternalBinPath) holds the test's settings
    /// (the shipped serverconfig.xml on a port of the test's, caltavex_test emptied and made anew by
    /// the database maintenance), traces each step through the localServiceStarted broadcast and
    /// creates the scheduled tasks of serverconfig.xml; with another server version in the
    /// database it stops.
    /// </summary>
    public class LocalServiceTests
    {
        /// <summary>The local service's remoting port in these tests.</summary>
        private const int Port_ = 18150;

        [Fact]
        public void StartsWithTheScheduledTasksOfItsSettings()
        {
            string log = RunService_(null);

            Assert.Contains("Successfully created DB maintenance manager", log);
            Assert.Contains("*** Service successfully started ***", log);
            Assert.DoesNotContain("Failed to broadcast localServiceStarted message", log);
            XmlDocument settings = new XmlDocument();
            settings.Load(ShippedFile_("../serverconfig.xml"));
            XmlNodeList tasks = settings.SelectNodes("/serverconfig/configuration[@name='localService']/scheduledTasks/task");
            Assert.NotEqual(0, tasks.Count);
            foreach (XmlElement task in tasks)
            {
                Assert.Contains("Task " + task.GetAttribute("name") + " created", log);
            }
        }

        [Fact]
        public void StopsWhenTheDatabaseIsOfAnotherVersion()
        {
            string log = RunService_("3.4.6298.0");

            Assert.Contains("Detected version mismatch (3.4.9726.0 != 3.4.6298.0)", log);
            Assert.Contains("*** Aborting server due to version mismatch ***", log);
            Assert.DoesNotContain("Starting scheduled tasks", log);
        }

        [Fact]
        public void HandsAMergedInternalIdToEachDataSourceOfItsSettings()
        {
            XmlDocument settings = new XmlDocument();
            settings.Load(ShippedFile_("../serverconfig.xml"));
            List<UpdateInternalIdContext> updates = new List<UpdateInternalIdContext>();
            Dictionary<string, object> args = new Dictionary<string, object> { { "Tracer", new Tracer(new NullTraceWriter()) } };
            foreach (string key in new[] { "ReportDataSource", "PolicyDataSource", "SecretsDataSource" })
            {
                args[key] = new InternalIdsSeen_(updates);
            }
            InternalIdProcessor processor = new InternalIdProcessor(new Tracer(new NullTraceWriter()));
            Assert.True(processor.Load((XmlElement)settings.SelectSingleNode("//configuration[@name='localService']/internalIdProcessors"),
                args, ManagementServerConstants.InternalIdProcessingConfigDictionaryKeys.UpdateIdProcessor));

            UpdateInternalIdContext merged = new UpdateInternalIdContext("7", "3");
            processor.ProcessUpdateInternalId(merged);
            Assert.Equal(new[] { merged, merged, merged }, updates);
        }

        [Fact]
        public void ClusterNodesTaskKeepsThisNodeAndDropsTheSilentOnes()
        {
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS clusternodes",
                "CREATE TABLE clusternodes (ServerName VARCHAR(255), ServerID INT AUTO_INCREMENT PRIMARY KEY, " +
                "Timestamp DATETIME, BroadcastSequence BIGINT, Info TEXT)"))
            using (ClusterNodeDataSource nodes = new ClusterNodeDataSource(new Tracer(new NullTraceWriter()), factory, 5))
            {
                ClusterNodeInfo info = new ClusterNodeInfo(1, 443, 80, 8443, 8080, "alpha", "", "", "", "console", "client", "127.0.0.1");
                nodes.InsertNode("alpha", info);
                nodes.InsertNode("beta", info);
                DBManager db = factory.AcquireConnectedDBManager();
                db.ExecuteNonQuery("UPDATE clusternodes SET Timestamp = NOW() - INTERVAL 1 HOUR");
                factory.ReleaseDBManager(db);
                int restarts = 0, updates = 0;
                ClusterNodesTask task = new ClusterNodesTask();
                XmlDocument init = new XmlDocument();
                init.LoadXml("<init clusterNodesTracer='t' clusterNodesDataSource='n' serverName='s' serverRole='r' restartServerHandler='rs' nodesDataUpdatedHandler='u'/>");
                task.Init("Cluster Nodes Maintenance", init.DocumentElement, new Dictionary<string, object> {
                    { "t", new Tracer(new NullTraceWriter()) }, { "n", nodes }, { "s", "alpha" }, { "r", ClusterNodeRole.Management },
                    { "rs", new RestartServerHandler(() => restarts++) }, { "u", new NodesDataUpdatedHandler(() => updates++) } });

                object state;
                task.Execute(true, null, out state);
                Assert.Equal("alpha", state);
                Assert.Equal(1, updates);
                Assert.True(nodes.IsNodeActive("alpha"));

                nodes.DeleteNode("alpha");
                task.Execute(true, state, out state);
                Assert.Equal(1, restarts);
            }
        }

        /// <summary>
        /// Runs the start path in its own domain on a new database (of <paramref name="serverVersion"/>
        /// when given), hands the running service's host to <paramref name="whileRunning"/>, stops
        /// the service, unloads the domain and returns the trace.
        /// </summary>
        internal static string RunService_(string serverVersion, Action<LocalServiceHost> whileRunning = null)
        {
            string root = Path.Combine(Path.GetTempPath(), "caltavex-localservice-" + Guid.NewGuid().ToString("N"));
            string bin = Path.Combine(root, "bin");
            Directory.CreateDirectory(bin);
            AppDomain domain = null;
            try
            {
                WriteSettings_(root, bin);
                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationBase = BinDirectory_;
                setup.ConfigurationFile = Path.Combine(root, "service.config");
                domain = AppDomain.CreateDomain("LocalServiceTests", null, setup);
                LocalServiceHost host = (LocalServiceHost)domain.CreateInstanceAndUnwrap(typeof(LocalServiceHost).Assembly.FullName,
                    typeof(LocalServiceHost).FullName);
                host.CreateDatabase(serverVersion);
                bool started = host.Start();
                whileRunning?.Invoke(host);
                host.Stop();
                Assert.Equal(serverVersion == null, started);
                return File.ReadAllText(Path.Combine(root, "service.log"));
            }
            finally
            {
                if (domain != null)
                {
                    AppDomain.Unload(domain);
                }
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// The shipped serverconfig.xml on the test's port, tracing to service.log; the
        /// shipped data sources; the test database; ExternalBinPath naming the test's bin folder.
        /// </summary>
        private static void WriteSettings_(string root, string bin)
        {
            XmlDocument settings = new XmlDocument();
            settings.Load(ShippedFile_("../serverconfig.xml"));
            XmlElement tracer = (XmlElement)settings.SelectSingleNode("//tracer");
            tracer.SetAttribute("file", Path.Combine(root, "service.log"));
            settings.SelectSingleNode("/serverconfig/configuration[@name='localService']/item[@name='port']").InnerText = Port_.ToString();
            settings.Save(Path.Combine(root, "serverconfig.xml"));
            File.Copy(ShippedFile_("../datasourceconfig.xml"), Path.Combine(root, "datasourceconfig.xml"));
            File.WriteAllText(Path.Combine(bin, "dbinfo.xml"), "<DBInfo user='caltavex_test' password='caltavex_test' domain='' " +
                "host='127.0.0.1' name='caltavex_test' port='3306' maxQueryLength='1000000' provider='MySql' external='false' serviceName='' encrypted='false'/>");
            File.WriteAllText(Path.Combine(root, "service.config"), "<configuration><appSettings><add key='ExternalBinPath' value='" + bin +
                "'/></appSettings></configuration>");
        }

        private static string BinDirectory_
        {
            get { return Path.GetDirectoryName(typeof(LocalServiceTests).Assembly.Location); }
        }

        private static string ShippedFile_(string name)
        {
            return Path.GetFullPath(Path.Combine(BinDirectory_, name));
        }
    }

    /// <summary>A data source keeping client IDs: records the merges it is given.</summary>
    internal class InternalIdsSeen_ : IInternalIdUpdatable
    {
        private readonly List<UpdateInternalIdContext> updates_;

        public InternalIdsSeen_(List<UpdateInternalIdContext> updates)
        {
            updates_ = updates;
        }

        public bool UpdateInternalId(UpdateInternalIdContext context)
        {
            updates_.Add(context);
            return true;
        }
    }

    /// <summary>Runs the local service in the application domain the test made for it.</summary>
    public class LocalServiceHost : MarshalByRefObject
    {
        private LocalService service_;

        /// <summary>
        /// Empties the database of bin/dbinfo.xml and creates the current schema in it as the
        /// installer does; a given <paramref name="serverVersion"/> replaces the one it holds.
        /// </summary>
        public void CreateDatabase(string serverVersion)
        {
            Tracer tracer = new Tracer(new NullTraceWriter());
            DBInfo info = ServerConfigurationUtils.GetDBInfo();
            using (IDBManagerFactory factory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, info)))
            using (ClusterNodeDataSource nodes = new ClusterNodeDataSource(tracer, factory, 5))
            {
                DBManager db = factory.AcquireConnectedDBManager();
                ServerDB.DropAll(db);
                DBMaintenanceManagerFactory.GetDBMaintenanceManager(tracer, new DBMaintenanceTasksDataSource(tracer, "dbmaintenancetasks", nodes, factory, info))
                    .CreateSchema(typeof(DBMaintenanceManager).Assembly.GetName().Version, false);
                if (serverVersion != null)
                {
                    using (IConfiguration config = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer, db, null).Unwrap())
                    {
                        config.AcquireModificationLock();
                        config["serverVersion"] = serverVersion;
                        config.ReleaseModificationLock();
                    }
                }
                factory.ReleaseDBManager(db);
            }
        }

        /// <summary>Runs the start path as the service's start thread does; true when the service started.</summary>
        public bool Start()
        {
            service_ = new LocalService(ServerConfigurationUtils.GetServerConfig("localService"));
            Invoke_("LoadLocalService_", new object[] { new[] { LocalService.CMD_LINE_DEBUG } });
            return service_.IsNodeVersionValid;
        }

        /// <summary>
        /// Writes the first-run .scc of a machine's agent as the service does for the client
        /// installation folder (ServerUtils), on its database, from just behind its licence check:
        /// the licence given is an empty one.
        /// </summary>
        public bool WriteFirstRunScc(string path)
        {
            Tracer tracer = new Tracer(new NullTraceWriter());
            IDBManagerFactory factory = (IDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory(tracer).Unwrap();
            DBManager db = factory.AcquireConnectedDBManager();
            IConfiguration config = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer, db, null).Unwrap();
            factory.ReleaseDBManager(db);
            using (DBPolicyDataSource policies = new DBPolicyDataSource(tracer, factory, (string)config["exportImportPlugIns"]))
            {
                return SccCreators.CreateDlpAgentScc(path, config, policies, new CultureInfo("en-US"), new LicensingInfo(), "Initial Policy", tracer);
            }
        }

        /// <summary>Stops the service as the service control does and lets its channels go.</summary>
        public void Stop()
        {
            Invoke_("OnStop", null);
            service_.Dispose();
            TracerFactory.Shutdown();
        }

        private void Invoke_(string method, object[] args)
        {
            typeof(LocalService).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service_, args);
        }
    }
}
