using System;
using System.Data;
using System.IO;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The server database made and kept by part 015's maintenance, on MariaDB: each test empties
    /// caltavex_test and creates the current schema in it, with bin/dbinfo.xml pointing at it as
    /// the installer left it (the file found there before is put back).
    /// </summary>
    public class DBMaintenanceManagerTests : IDisposable
    {
        private static readonly Version Current = typeof(DBMaintenanceManager).Assembly.GetName().Version;
        private readonly Tracer tracer_ = new Tracer(new NullTraceWriter());
        private readonly string savedDBInfo_ = File.Exists(ManagementServerConstants.DBInfoFile) ? File.ReadAllText(ManagementServerConstants.DBInfoFile) : null;
        private readonly IDBManagerFactory factory_;
        private readonly ClusterNodeDataSource nodes_;
        private readonly DBMaintenanceManager maintenance_;

        public DBMaintenanceManagerTests()
        {
            factory_ = ServerDB.Open();
            DBManager db = factory_.AcquireConnectedDBManager();
            foreach (DataRow row in db.Execute("SELECT TABLE_NAME, TABLE_TYPE FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = DATABASE()").Rows)
            {
                db.ExecuteNonQuery(((string)row[1] == "VIEW" ? "DROP VIEW `" : "DROP TABLE `") + row[0] + "`");
            }
            db.DBInfo.ToXml(false).Save(ManagementServerConstants.DBInfoFile);
            nodes_ = new ClusterNodeDataSource(tracer_, factory_, 5);
            maintenance_ = DBMaintenanceManagerFactory.GetDBMaintenanceManager(tracer_,
                new DBMaintenanceTasksDataSource(tracer_, "dbmaintenancetasks", nodes_, factory_, db.DBInfo));
            factory_.ReleaseDBManager(db);
            maintenance_.CreateSchema(Current, false);
        }

        public void Dispose()
        {
            nodes_.Dispose();
            factory_.Dispose();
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
        public void CreateSchemaMakesTheTablesTheServerReads()
        {
            DBManager db = factory_.AcquireConnectedDBManager();
            DirectoryObject ou = new DBDomainManagerDataSource(tracer_, factory_).CreateVirtualOU("Laptops");
            Assert.Equal("Laptops", db.Execute("SELECT Name FROM containers WHERE PK = " + ou.Id).Rows[0][0]);
            using (IConfiguration config = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, db, null).Unwrap())
            using (DBPolicyDataSource policies = new DBPolicyDataSource(tracer_, ServerDB.Open(), (string)config["exportImportPlugIns"]))
            {
                Assert.Equal("3.4.9726.0", config["serverVersion"]);
                Assert.Equal(Convert.ToUInt64(config["defaultPolicyId"]), Convert.ToUInt64(policies.GetPolicy("Allow All and Log", false, false).Id));
                Assert.False(string.IsNullOrEmpty((string)config["policySymKey"]));
            }
            using (IConfiguration dbAdmin = new ReadWriteDBConfiguration(tracer_, db, "dbadmin"))
            {
                Assert.Equal(90, dbAdmin["serverLogsMaxDays"]);
            }
            factory_.ReleaseDBManager(db);
        }

        [Fact]
        public void ASystemConfigurationBackupRestores()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bak");
            DBManager db = factory_.AcquireConnectedDBManager();
            try
            {
                maintenance_.BackupSystemConfiguration(file, "secret");
                db.ExecuteNonQuery("DELETE FROM policies");
                db.ExecuteNonQuery("UPDATE serverconfig SET value = 'other' WHERE name = 'serverVersion'");

                maintenance_.RestoreConfiguration(file, Current, "secret");
                Assert.Equal("Allow All and Log", db.Execute("SELECT Name FROM policies").Rows[0][0]);
                Assert.Equal("3.4.9726.0", db.Execute("SELECT value FROM serverconfig WHERE name = 'serverVersion'").Rows[0][0]);
            }
            finally
            {
                factory_.ReleaseDBManager(db);
                File.Delete(file);
            }
        }
    }
}

namespace Caltavex.Tests.Server
{
    /// <summary>The backup format the setup's restore step checks a backup file against.</summary>
    public class DBMaintenanceBackupVersionTests
    {
        [Fact]
        public void TheBackupFormatIsThatOfTheNewestHandlerWithOne()
        {
            Assert.Equal(3480, DBMaintenanceManagerFactory.GetBackupFileVersion(new Tracer(new NullTraceWriter())));
        }
    }
}
