using System.Data;
using System.IO;
using System.Security.Cryptography;
using Caltavex.Tests.Server;
using Caltavex.Utils.DB;
using Xunit;

namespace Caltavex.Tests.Host
{
    public class LegacyLogsMigratorTests
    {
        private const string LegacyServerEventsColumns_ =
            "(EventID BIGINT, UID VARCHAR(64), TimeStamp DATETIME, EventType INT, ServerIP VARCHAR(64), Severity INT, AdditionalInfo TEXT)";

        [Fact]
        public void MigrateDataMovesALegacyServerEventIntoTheServerEventsTable()
        {
            string key = new RSACryptoServiceProvider(1024).ToXmlString(false);
            IDBManagerFactory factory = ServerDB.Open("DROP VIEW IF EXISTS ServerEventsview",
                "DROP TABLE IF EXISTS serverconfig, oldserverevents, migrated_oldserverevents, ServerEvents",
                "CREATE TABLE serverconfig (name VARCHAR(255) NOT NULL PRIMARY KEY, type VARCHAR(255), value LONGTEXT)",
                "INSERT INTO serverconfig VALUES ('eventsRsaConfig', 'System.String', '" + key + "')",
                "CREATE TABLE oldserverevents " + LegacyServerEventsColumns_,
                "CREATE TABLE ServerEvents " + LegacyServerEventsColumns_,
                "INSERT INTO oldserverevents VALUES (7, 'u-1', '2009-05-01 10:00:00', 3, '127.0.0.1', 2, 'legacy event')");
            using (InstalledTool tool = new InstalledTool("LegacyLogsMigrator.exe"))
            {
                string output;
                Assert.Equal(0, tool.Run(out output, "-i", tool.DBInfoFile, "-migrateData"));
                Assert.Contains("Finished legacy logs migrater", output);
            }
            DBManager db = factory.AcquireConnectedDBManager();
            DataTable events = db.Execute("SELECT UID, AdditionalInfo FROM ServerEventsview");
            DataTable legacy = db.Execute("SELECT UID FROM migrated_oldserverevents");
            factory.ReleaseDBManager(db);
            Assert.Equal(1, events.Rows.Count);
            Assert.Equal("legacy event", events.Rows[0]["AdditionalInfo"]);
            Assert.Equal(1, legacy.Rows.Count);
        }

        [Fact]
        public void FixClientVersionRaisesOnlyTheRowsOfClientVersion11()
        {
            IDBManagerFactory factory = ServerDB.Open("DROP VIEW IF EXISTS InspectorEventsview",
                "DROP TABLE IF EXISTS InspectorEvents",
                "CREATE TABLE InspectorEvents (IncidentId BIGINT, ClientVersion VARCHAR(16))",
                "INSERT INTO InspectorEvents VALUES (1, '1.1'), (2, '3.2')");
            using (InstalledTool tool = new InstalledTool("LegacyLogsMigrator.exe"))
            {
                string output;
                Assert.Equal(0, tool.Run(out output, "-i", tool.DBInfoFile, "-fixClientVersion"));
                Assert.Contains("Finished legacy logs migrater", output);
            }
            DBManager db = factory.AcquireConnectedDBManager();
            DataTable events = db.Execute("SELECT ClientVersion FROM InspectorEvents ORDER BY IncidentId");
            factory.ReleaseDBManager(db);
            Assert.Equal("3.3", events.Rows[0]["ClientVersion"]);
            Assert.Equal("3.2", events.Rows[1]["ClientVersion"]);
        }

        [Fact]
        public void HelpShowsTheOptionsAndAMissingConfigFileIsReported()
        {
            using (InstalledTool tool = new InstalledTool("LegacyLogsMigrator.exe"))
            {
                string output;
                tool.Run(out output, "-help");
                Assert.Contains("-migrateData", output);
                tool.Run(out output, "-i", Path.Combine(tool.Root, "missing.xml"), "-migrateData");
                Assert.Contains("Error running legacy logs migrater", output);
                Assert.Contains("missing.xml", output);
            }
        }
    }
}
