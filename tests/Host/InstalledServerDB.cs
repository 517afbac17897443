using System;
using System.Data;
using System.IO;
using System.Reflection;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Tests.Server;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Tests.Host
{
    /// <summary>
    /// The installed server's database: caltavex_test emptied and given the database maintenance's current schema, with
    /// bin/dbinfo.xml pointing at it (the file found there before is put back).
    /// </summary>
    internal sealed class InstalledServerDB : IDisposable
    {
        private readonly string savedDBInfo_ = File.Exists(ManagementServerConstants.DBInfoFile) ? File.ReadAllText(ManagementServerConstants.DBInfoFile) : null;
        private readonly ClusterNodeDataSource nodes_;

        /// <summary>The tracer the server's parts get.</summary>
        public readonly Tracer Tracer = new Tracer(new NullTraceWriter());

        /// <summary>A factory on the database.</summary>
        public readonly IDBManagerFactory Factory = ServerDB.Open();

        /// <summary>The database's maintenance, as the local service runs it.</summary>
        public readonly DBMaintenanceManager Maintenance;

        /// <summary>The schema of <paramref name="version"/>, the current one when null.</summary>
        public InstalledServerDB(Version version = null)
        {
            DBManager db = Factory.AcquireConnectedDBManager();
            ServerDB.DropAll(db);
            db.DBInfo.ToXml(false).Save(ManagementServerConstants.DBInfoFile);
            // The version handlers read that file through the server's cache, which an earlier test may have filled.
            typeof(ServerConfigurationUtils).GetField("dbInfo_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            nodes_ = new ClusterNodeDataSource(Tracer, ServerDB.Open(), 5);
            Maintenance = DBMaintenanceManagerFactory.GetDBMaintenanceManager(Tracer,
                new DBMaintenanceTasksDataSource(Tracer, "dbmaintenancetasks", nodes_, Factory, db.DBInfo));
            Factory.ReleaseDBManager(db);
            Maintenance.CreateSchema(version ?? typeof(DBMaintenanceManager).Assembly.GetName().Version, false);
        }

        /// <summary>Runs the statement and returns its rows.</summary>
        public DataTable Execute(string sql)
        {
            DBManager db = Factory.AcquireConnectedDBManager();
            try
            {
                return db.Execute(sql);
            }
            finally
            {
                Factory.ReleaseDBManager(db);
            }
        }

        public void Dispose()
        {
            nodes_.Dispose();
            Factory.Dispose();
            if (savedDBInfo_ == null)
            {
                File.Delete(ManagementServerConstants.DBInfoFile);
            }
            else
            {
                File.WriteAllText(ManagementServerConstants.DBInfoFile, savedDBInfo_);
            }
        }
    }
}
