using System;
using System.Data;
using System.IO;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Tests.Host;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The server database made and kept by the database maintenance, on MariaDB: each test empties
    /// caltavex_test and creates the current schema in it, with bin/dbinfo.xml pointing at it as
    /// the installer left it (the file found there before is put back).
    /// </summary>
    public class DBMaintenanceManagerTests : IDisposable
    {
        private static readonly Version Current = typeof(DBMaintenanceManager).Assembly.GetName().Version;
        private readonly InstalledServerDB server_ = new InstalledServerDB();
        private readonly Tracer tracer_ = new Tracer(new NullTraceWriter());

        public void Dispose()
        {
            server_.Dispose();
        }

        [Fact]
        public void CreateSchemaMakesTheTablesTheServerReads()
        {
            DBManager db = server_.Factory.AcquireConnectedDBManager();
            DirectoryObject ou = new DBDomainManagerDataSource(tracer_, server_.Factory).CreateVirtualOU("Laptops");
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
            server_.Factory.ReleaseDBManager(db);
        }

        [Fact]
        public void ASystemConfigurationBackupRestores()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bak");
            DBManager db = server_.Factory.AcquireConnectedDBManager();
            try
            {
                server_.Maintenance.BackupSystemConfiguration(file, "secret");
                db.ExecuteNonQuery("DELETE FROM policies");
                db.ExecuteNonQuery("UPDATE serverconfig SET value = 'other' WHERE name = 'serverVersion'");

                server_.Maintenance.RestoreConfiguration(file, Current, "secret");
                Assert.Equal("Allow All and Log", db.Execute("SELECT Name FROM policies").Rows[0][0]);
                Assert.Equal("3.4.9726.0", db.Execute("SELECT value FROM serverconfig WHERE name = 'serverVersion'").Rows[0][0]);
            }
            finally
            {
                server_.Factory.ReleaseDBManager(db);
                File.Delete(file);
            }
        }

        [Fact]
        public void AKeysBackupOfTheOldestHandlerIsSealedWithASaltedKeyAndReadsBack()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".key");
            Handler_3350 handler = new Handler_3350();
            handler.Init(tracer_);
            try
            {
                Assert.True(handler.BackupKeys(ServiceTypes.None, false, file, "secret"));
                Assert.Equal((byte)AlgorithmId.Aes128_Sha256, File.ReadAllBytes(file)[0]);
                Assert.True(handler.RestoreKeys(ServiceTypes.None, false, file, "secret"));
            }
            finally
            {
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
