using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml;
using Caltavex.ErasIntegration;
using Caltavex.Tests.Host;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Xunit;

namespace Caltavex.Tests.ErasIntegration
{
    /// <summary>
    /// The ERAS integration against the ERAS server stand-in (stubs/ErasServer), reached as this
    /// machine's name through the stand-in as the HTTP proxy: the connection check of the
    /// settings, and the profile sync past the sync task's licence check, into the installed
    /// server's database.
    /// </summary>
    public class ErasSyncTests
    {
        private const int Port_ = 19391;

        private const string Inventory_ = "<eras>" +
            "<host name='pc1.corp.local' lastConnect='2026-12-01T08:00:00'><tpm enabled='true' activated='true' owned='true' owner='CORP\\alice' users=''/>" +
            "<disk id='\\\\.\\PHYSICALDRIVE0' model='ST500' serial='S1'><volume letter='C:' os='true' status='FullyEncrypted' method='AES128' " +
            "autoUnlock='false' capacity='500' free='100'/></disk></host>" +
            "<host name='pc2.corp.local' lastConnect='2026-12-02T08:00:00'><disk id='\\\\.\\PHYSICALDRIVE0' model='WD' serial='W2'>" +
            "<volume letter='C:' os='true' status='FullyDecrypted' method='NoEncryption' autoUnlock='false' capacity='250' free='50'/></disk></host></eras>";

        /// <summary>Runs <paramref name="action"/> with the stand-in serving the inventory.</summary>
        private static void WithErasServer_(Action<IConfiguration> action, string hosts = Inventory_)
        {
            string inventory = Path.GetTempFileName();
            File.WriteAllText(inventory, hosts);
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            try
            {
                using (ErasServer.ErasServer server = new ErasServer.ErasServer(Port_, inventory))
                {
                    server.Start();
                    WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Port_);
                    action(new ReadWriteMemoryConfiguration(new Hashtable { { "domainUserName", "erasadmin" },
                        { "domainUserPassword", "Eras1!" }, { "domainUserDomain", "CORP" } }));
                }
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                File.Delete(inventory);
            }
        }

        private static ErasIntegrationConfig Config_(string address)
        {
            ErasIntegrationConfig config = new ErasIntegrationConfig();
            config.Address = address;
            return config;
        }

        [Fact]
        public void TheConnectionCheckPassesOnlyForAnErasServer()
        {
            WithErasServer_(dbConfig =>
            {
                new ErasDataFetcher(dbConfig, Config_(Dns.GetHostName())).CheckConnection();
                Assert.Equal(Errors.ConnectToErasFailed, Assert.Throws<SOperationAbortedException>(
                    () => new ErasDataFetcher(dbConfig, Config_("eras.invalid")).CheckConnection()).Error);
            });
        }

        /// <summary>A computer's BIOS version and SMBIOS version are read each into its own field.</summary>
        [Fact]
        public void TheBiosVersionsAreReadIntoTheirOwnFields()
        {
            WithErasServer_(dbConfig =>
            {
                ErasBIOSData bios = new ErasDataFetcher(dbConfig, Config_(Dns.GetHostName())).GetErasDetails("pc1.corp.local").BIOSData;
                Assert.Equal("A05", bios.Version);
                Assert.Equal("2.7", bios.SMBiosVersion);
            }, "<eras><host name='pc1.corp.local' lastConnect='2026-12-01T08:00:00'><bios manufacturer='Dell' name='BIOS' version='A05' smVersion='2.7'/></host></eras>");
        }

        [Fact]
        public void SyncStoresTheProfilesOfTheEnrolledComputers()
        {
            using (InstalledServerDB db = new InstalledServerDB())
            {
                db.Execute("INSERT INTO computers (Name, AccessibleName) VALUES ('pc1', 'pc1.corp.local'), ('pc2', 'pc2.corp.local'), ('pc3', 'pc3.corp.local')");
                WithErasServer_(dbConfig =>
                {
                    dbConfig["erasIntegration"] = Config_(Dns.GetHostName()).ToString();
                    // ErasWebSyncTask runs this logic once its licence check passes.
                    Type logic = typeof(ErasWebSyncTask).Assembly.GetType("Caltavex.ErasIntegration.ErasWebSyncLogic");
                    object sync = Activator.CreateInstance(logic, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                        new object[] { new ErasDBWriter(db.Factory), db.Factory, new XmlDocument().CreateElement("ErasWebSync"), 5,
                        dbConfig, new ErasIntegrationConfig((string)dbConfig["erasIntegration"]) }, null);
                    logic.GetMethod("Execute").Invoke(sync, new object[] { true });
                    // The service's sync thread goes on with its database work outside any transaction.
                    Assert.Null(System.Transactions.Transaction.Current);

                    DataTable rows = db.Execute("SELECT FullHostName, LastAccessTime, BitLocker FROM ErasProfiles ORDER BY FullHostName");
                    Assert.Equal(new object[] { "pc1.corp.local", "pc2.corp.local" }, new[] { rows.Rows[0][0], rows.Rows[1][0] });
                    Assert.Equal(new DateTime(2026, 12, 1, 8, 0, 0), rows.Rows[0]["LastAccessTime"]);
                    Assert.True(Assert.Single(new ErasBitLockerData((string)rows.Rows[0]["BitLocker"]).GetDrives()).Encrypted);
                    Assert.False(Assert.Single(new ErasBitLockerData((string)rows.Rows[1]["BitLocker"]).GetDrives()).Encrypted);
                    Assert.True(new ErasIntegrationConfig((string)dbConfig["erasIntegration"]).LastHandshake > DateTime.Now.AddHours(-1));
                });
            }
        }
    }
}
