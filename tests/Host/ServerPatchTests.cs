using System;
using System.Data;
using System.IO;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Tests.Server;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Host
{
    /// <summary>
    /// The server patch's version handler on the installed server's database (the version the
    /// patch applies to, made by 015's CreateSchema on MariaDB), with bin/dbinfo.xml pointing at it
    /// and the installer's built-in items folders (temp/ beside bin/) present.
    /// </summary>
    public class ServerPatchTests : IDisposable
    {
        private readonly Tracer tracer_ = new Tracer(new NullTraceWriter());
        private readonly string savedDBInfo_ = File.Exists(ManagementServerConstants.DBInfoFile) ? File.ReadAllText(ManagementServerConstants.DBInfoFile) : null;
        private readonly string temp_ = ManagementServerConstants.TempDirectory;
        private readonly bool madeTemp_;
        private readonly IDBManagerFactory factory_ = ServerDB.Open();

        public ServerPatchTests()
        {
            DBManager db = factory_.AcquireConnectedDBManager();
            foreach (DataRow row in db.Execute("SELECT TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = DATABASE()").Rows)
            {
                db.ExecuteNonQuery(((string)row[1] == "VIEW" ? "DROP VIEW `" : "DROP TABLE `") + row[0] + "`");
            }
            db.DBInfo.ToXml(false).Save(ManagementServerConstants.DBInfoFile);
            using (ClusterNodeDataSource nodes = new ClusterNodeDataSource(tracer_, ServerDB.Open(), 5))
            {
                DBMaintenanceManagerFactory.GetDBMaintenanceManager(tracer_,
                    new DBMaintenanceTasksDataSource(tracer_, "dbmaintenancetasks", nodes, factory_, db.DBInfo))
                    .CreateSchema(typeof(DBMaintenanceManager).Assembly.GetName().Version, false);
            }
            factory_.ReleaseDBManager(db);
            madeTemp_ = !Directory.Exists(temp_);
            foreach (string folder in new[] { "definitions", "dlppolicies", "queries", "reports" })
            {
                Directory.CreateDirectory(Path.Combine(temp_, folder));
            }
        }

        public void Dispose()
        {
            factory_.Dispose();
            if (madeTemp_)
            {
                Directory.Delete(temp_, true);
            }
            if (savedDBInfo_ == null)
            {
                File.Delete(ManagementServerConstants.DBInfoFile);
            }
            else
            {
                File.WriteAllText(ManagementServerConstants.DBInfoFile, savedDBInfo_);
            }
        }

        [Fact]
        public void TheUpdaterHandlerReadsTheServerConfigurationAndRefreshesTheBuiltinItems()
        {
            DBManager db = factory_.AcquireConnectedDBManager();
            db.ExecuteNonQuery("UPDATE containers SET Name = 'Renamed' WHERE PK = 1");
            UpdaterVersionHandler handler = new UpdaterVersionHandler();
            handler.Init(tracer_);
            using (IConfiguration config = handler.GetDBConfig())
            {
                Assert.Equal("3.4.9726.0", config["serverVersion"]);
            }
            handler.FillRestoredItems();
            DataTable company = db.Execute("SELECT Name FROM containers WHERE PK = 1");
            factory_.ReleaseDBManager(db);
            Assert.Equal("My Company", company.Rows[0][0]);
        }
    }
}
