using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Security.AccessControl;
using System.Xml;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Common.Reporting;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// A management server install for the tests of the web side: caltavex_test emptied and given
    /// the current schema (by the database maintenance) and this machine as its cluster node; a folder with
    /// serverconfig.xml (free ports), datasourceconfig.xml and a bin holding dbinfo.xml and the
    /// resource assembly; an AppDomain whose configuration points ExternalBinPath there and holds
    /// the web services' appSettings, with a local service on the localService port that hands out
    /// an unlicensed licence and the message broadcaster. Code runs there through <see cref="Run"/>.
    /// </summary>
    internal sealed class ManagementServerHost : IDisposable
    {
        private readonly string folder_ = Path.Combine(Path.GetTempPath(), "ManagementServerHost." + Guid.NewGuid().ToString("N"));
        private readonly AppDomain domain_;

        public ManagementServerHost()
        {
            Directory.CreateDirectory(Path.Combine(folder_, "bin"));
            using (IDBManagerFactory factory = ServerDB.Open())
            {
                DBManager db = factory.AcquireConnectedDBManager();
                db.DBInfo.ToXml(false).Save(Path.Combine(folder_, "bin", "dbinfo.xml"));
                factory.ReleaseDBManager(db);
            }
            File.Copy(ManagementServerConstants.DatasourceConfigurationFile, Path.Combine(folder_, "datasourceconfig.xml"));
            File.Copy(Path.Combine(ManagementServerConstants.BinDirectory, "Caltavex.Backend.Server.dll"), Path.Combine(folder_, "bin", "Caltavex.Backend.Server.dll"));
            XmlDocument serverConfig = new XmlDocument();
            serverConfig.Load(ManagementServerConstants.ServerConfigurationFile);
            int localServicePort = FreePort_();
            int callbackPort = FreePort_();
            foreach (XmlElement item in serverConfig.SelectNodes("//configuration[@name='localService']/item[@name='port'] | //item[@name='callbackPort']"))
            {
                item.InnerText = (item.GetAttribute("name") == "port" ? localServicePort : callbackPort).ToString();
            }
            serverConfig.Save(Path.Combine(folder_, "serverconfig.xml"));

            XmlDocument webConfig = new XmlDocument();
            webConfig.Load(Path.Combine(Path.GetDirectoryName(ManagementServerConstants.ServerConfigurationFile), "web", "CaltavexClient", "web.config"));
            XmlElement externalBinPath = webConfig.CreateElement("add");
            externalBinPath.SetAttribute("key", ManagementServerConstants.ConfigItems.ExternalBinPath);
            externalBinPath.SetAttribute("value", Path.Combine(folder_, "bin"));
            webConfig.SelectSingleNode("/configuration/appSettings").AppendChild(externalBinPath);
            webConfig.Save(Path.Combine(folder_, "web.config"));

            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = Path.Combine(folder_, "web.config");
            domain_ = AppDomain.CreateDomain("ManagementServerHost", null, setup);
            domain_.SetData("localServicePort", localServicePort);
            Run(CreateSchema_);
            Run(LocalService_.Start);
        }

        /// <summary>Runs the action (no captured variables) in the server's AppDomain.</summary>
        public void Run(CrossAppDomainDelegate action)
        {
            domain_.DoCallBack(action);
        }

        /// <summary>A value the server's AppDomain kept with SetData.</summary>
        public object this[string name]
        {
            get { return domain_.GetData(name); }
        }

        public void Dispose()
        {
            AppDomain.Unload(domain_);
            Directory.Delete(folder_, true);
        }

        /// <summary>Empties caltavex_test and creates the current schema, with this machine as its node.</summary>
        private static void CreateSchema_()
        {
            Tracer tracer = new Tracer(new NullTraceWriter());
            using (IDBManagerFactory factory = ServerDB.Open())
            using (ClusterNodeDataSource nodes = new ClusterNodeDataSource(tracer, factory, 5))
            {
                DBManager db = factory.AcquireConnectedDBManager();
                foreach (DataRow row in db.Execute("SELECT TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = DATABASE()").Rows)
                {
                    db.ExecuteNonQuery(((string)row[1] == "VIEW" ? "DROP VIEW `" : "DROP TABLE `") + row[0] + "`");
                }
                DBMaintenanceManagerFactory.GetDBMaintenanceManager(tracer, new DBMaintenanceTasksDataSource(tracer, "dbmaintenancetasks", nodes, factory, db.DBInfo))
                    .CreateSchema(typeof(DBMaintenanceManager).Assembly.GetName().Version, false);
                nodes.InsertNode(ClusterUtils.ServerName, ClusterNodeRole.Management, new ClusterNodeInfo(1, 443, 80, 443, 80, ClusterUtils.ServerName, "", "", "", "CaltavexConsole", "CaltavexClient", "127.0.0.1"));
                factory.ReleaseDBManager(db);
            }
        }

        private static int FreePort_()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The local service the server's web side reaches on its port: its start time, the
        /// utilizer (unlicensed; console and client events are taken, the consoles' activation
        /// ignored, the web site is 1 on port 443, the rest unsupported) and the message broadcaster.
        /// </summary>
        private class LocalService_ : MarshalByRefObject, ILocalServicePublisher, ILocalServiceUtilizer
        {
            private readonly DateTime startTime_ = DateTime.Now;
            private readonly MessageBroadcasterServer broadcaster_;

            private LocalService_()
            {
                Tracer tracer = new Tracer(new NullTraceWriter());
                broadcaster_ = new MessageBroadcasterServer(tracer, new ImmortalitySponsor(tracer), 1, 1);
            }

            public static void Start()
            {
                ChannelServices.RegisterChannel(new TcpChannel((int)AppDomain.CurrentDomain.GetData("localServicePort")), false);
                RemotingServices.Marshal(new LocalService_(), "LocalServicePublisher.rem");
            }

            public override object InitializeLifetimeService() => null;

            public DateTime StartTime => startTime_;
            public SecuredObject Utilizer => new SecuredObject(this, false, true);
            public SecuredObject MessageBroadcaster => new SecuredObject(broadcaster_, false, true);
            public string CultureName => "en-US";

            public ILicensingInfo LicensingInfo => new LicensingInfo();
            public void SubmitConsoleEvent(Event.Scopes eventScope, Event.Ids eventId, string userName, string consoleHost, string details) { }
            public void ActivateConsoles(string[] hashedIds) { }
            public void SubmitClientEvent(string clientId, string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType, Event.Ids eventId, Event.Scopes eventScope, string userName, string details, bool useGlobalPolicy) { }

            public void WriteFile(string fileName, string data) => throw new NotSupportedException();
            public void ReadFile(string fileName, out string data) => throw new NotSupportedException();
            public bool DeleteFile(string fileName) => throw new NotSupportedException();
            public bool CopyFile(string srcFileName, string dstFileName) => throw new NotSupportedException();
            public int RunExe(string exeFileName, TimeSpan timeout, params string[] args) => throw new NotSupportedException();
            public bool TestFileAccess(string file, FileAccessType accessType) => throw new NotSupportedException();
            public bool TestDirectoryAccess(string directory, DirectoryAccessType accessType) => throw new NotSupportedException();
            public void SetDirectoryAccess(string directory, string userSid, FileSystemRights rights, AccessControlType controlType) => throw new NotSupportedException();
            public ulong GetDirectorySize(string path) => throw new NotSupportedException();
            public ulong GetDiskFreeSpace(string path) => throw new NotSupportedException();
            public IAsyncOperation BeginTestEventActionDispatching(EventAction eventAction) => throw new NotSupportedException();
            public void SubmitServerEvent(Event.Scopes eventScope, Event.Ids eventId, string details) => throw new NotSupportedException();
            public void SubmitClientEvent(string clientId, string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType, Event.Ids eventId, Event.Scopes eventScope, string userName, string details) => throw new NotSupportedException();
            public void SubmitClientEvent(string clientId, string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType, IDictionary<string, string> eventAttributes) => throw new NotSupportedException();
            public void RunEventExe(string exePath, string eventBody) => throw new NotSupportedException();
            public EventActions GetClientEventAction(ClientEvents clientEvent) => throw new NotSupportedException();
            public ILicensingInfo ValidateLicenseKey(string key, string userName, string email) => throw new NotSupportedException();
            public ILicensingInfo InstallLicenseKey(string key, string userName, string email) => throw new NotSupportedException();
            public void ToggleLicensedFeature(ApplicationFeatures feature, bool enable) => throw new NotSupportedException();
            public string MachineFingerprint => throw new NotSupportedException();
            public void CreateLocalDomainUserAccount(string name, string password) => throw new NotSupportedException();
            public void CreateLocalWindowsGroup(string groupName) => throw new NotSupportedException();
            public string GetWebSiteId(bool clientSite) => "1";
            public void GetWebSiteInfo(string webSiteId, out int port, out string certificate, out string certificateThumbPrint) { port = 443; certificate = certificateThumbPrint = ""; }
            public void BackupLogs(string backupFileName) => throw new NotSupportedException();
            public void BackupKeys(string fileName, string password) => throw new NotSupportedException();
            public void BackupServerSystemConfiguration(string backupPath, string filePassword, bool deleteExistingBackup) => throw new NotSupportedException();
            public void RunAutomaticMaintenance(IDictionary<LogTables, int> tablesDepth, string databaseDataPath, int databaseFreeSpaceLimit, IConfiguration dbAdminConfig, out bool emergencyPurgePerformed) => throw new NotSupportedException();
            public IDictionary GetActiveConsoles() => throw new NotSupportedException();
            public void RunScheduledReport(ReportSchedule reportSchedule) => throw new NotSupportedException();
            public void ValidateERASIntegrationConfig(string configXML) => throw new NotSupportedException();
            public void RunERASSync() => throw new NotSupportedException();
            public void ValidateDirectoryProvider(string directoryProviderConfigXml) => throw new NotSupportedException();
            public void ExecuteDomainSync(bool incremental) => throw new NotSupportedException();
            public string ServerDomainLdap => throw new NotSupportedException();
            public void CreateClientInstallFolder(string installFolderPath, string policyRsaConfig, byte[] policySymKey, CultureInfo cultureInfo, string authorName, string sccPolicyName, Products product) => throw new NotSupportedException();
            public object RunUpdateInternalIdProcessor(object[] args) => throw new NotSupportedException();
            public bool AuthenticateUser(string userId, string password, out string username) => throw new NotSupportedException();
            public string GetMachineGuid(string machineName) => throw new NotSupportedException();
            public string GetUsername(string userId) => throw new NotSupportedException();
        }
    }
}
