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

        /// <summary>The file event columns the migration copies as they are, besides DateTime, Event and AdditionalData.</summary>
        private const string FileEventColumns_ = "UserName Operation DestinationHost DestinationServer DestinationPort DeviceName " +
            "DeviceSerialNumber FileOperation FileName FileSize NamedFork FileUser FileComputer UserNameInEvent ApplicationName " +
            "OperationDuration ApplicationUserName SourceIP PolicyId ConnectionID UserDomain UserSID UserDomainToken SourceHostName " +
            "SourceServerName SourceServerPort DestinationHostName DestinationServerName DestinationServerPort DeviceGuid SubType " +
            "DeviceVendor DeviceProduct DeviceType FileExtension FileType ProcessName RepositoryFileId";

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

        /// <summary>
        /// A legacy file event with a shadow copy is copied into the events table, and the copy gets
        /// the incident data that names the shadowdata row made for it.
        /// </summary>
        [Fact]
        public void MigrateDataGivesAShadowedFileEventTheIncidentDataOfItsShadow()
        {
            string key = new RSACryptoServiceProvider(1024).ToXmlString(false);
            string columns = "DateTime DATETIME, Event INT, AdditionalData TEXT, " + string.Join(" VARCHAR(64), ", FileEventColumns_.Split(' ')) + " VARCHAR(64)";
            IDBManagerFactory factory = ServerDB.Open("DROP VIEW IF EXISTS Eventsview, fileeventsview, shadowdataview",
                "DROP TABLE IF EXISTS serverconfig, fileevents, migrated_fileevents, Events, shadowdata",
                "CREATE TABLE serverconfig (name VARCHAR(255) NOT NULL PRIMARY KEY, type VARCHAR(255), value LONGTEXT)",
                "INSERT INTO serverconfig VALUES ('eventsRsaConfig', 'System.String', '" + key + "')",
                "CREATE TABLE fileevents (" + columns + ", ShadowRepositoryId VARCHAR(64), ShadowKey TEXT, ShadowIV TEXT, ShadowFlags INT, " +
                "ShadowRepositoryFileName TEXT, ShadowRepositoryFilePath TEXT, ShadowSize BIGINT)",
                "CREATE TABLE Events (" + columns + ", EventType INT, IncidentId BIGINT)",
                "CREATE TABLE shadowdata (ShadowUID VARCHAR(64) NOT NULL PRIMARY KEY, RepositoryPath TEXT, RepositoryGuid VARCHAR(64), Name TEXT, " +
                "Status INT, EncryptionKey TEXT, EncryptionAlgorithm VARCHAR(255), CompressionAlgorithm VARCHAR(255), EncryptionIV TEXT, " +
                "DataStart BIGINT, DataSize BIGINT, TimeStamp DATETIME)",
                "CREATE VIEW shadowdataview AS SELECT * FROM shadowdata",
                "INSERT INTO fileevents (DateTime, Event, AdditionalData, UserName, RepositoryFileId, ShadowRepositoryId, ShadowFlags, " +
                "ShadowRepositoryFileName, ShadowRepositoryFilePath, ShadowSize) " +
                "VALUES ('2009-05-01 10:00:00', 1, 'report.doc', 'alice', 'f-1', 'r-1', 0, 'report.doc', 'shadows', 42)");
            using (InstalledTool tool = new InstalledTool("LegacyLogsMigrator.exe"))
            {
                string output;
                Assert.Equal(0, tool.Run(out output, "-i", tool.DBInfoFile, "-migrateData"));
                Assert.Contains("Finished legacy logs migrater", output);
            }
            DBManager db = factory.AcquireConnectedDBManager();
            DataTable events = db.Execute("SELECT UserName, AdditionalData FROM Events");
            DataTable shadows = db.Execute("SELECT ShadowUID FROM shadowdata");
            factory.ReleaseDBManager(db);
            Assert.Equal(1, events.Rows.Count);
            Assert.Equal(1, shadows.Rows.Count);
            Assert.Equal("alice", events.Rows[0]["UserName"]);
            Assert.Contains("&lt;shadowUid&gt;" + shadows.Rows[0]["ShadowUID"] + "&lt;/shadowUid&gt;", (string)events.Rows[0]["AdditionalData"]);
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
