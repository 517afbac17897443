using System;
using System.IO;
using System.Data;
using Caltavex.Tests.Server;
using Caltavex.Utils.DB;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Caltavex.Tests.Host
{
    public class RestoreToolTests
    {
        [Fact]
        public void RestoreRefusesABackupThatIsNoZipOrLacksItsDump()
        {
            string notZip = Path.GetTempFileName();
            string noDump = Path.GetTempFileName();
            try
            {
                File.WriteAllText(notZip, "not a backup");
                using (ZipOutputStream zip = new ZipOutputStream(File.Create(noDump)))
                {
                    zip.PutNextEntry(new ZipEntry("readme.txt"));
                }
                using (InstalledTool tool = new InstalledTool("RestoreTool.exe"))
                {
                    string error;
                    Assert.Equal(1, tool.Run(out error, "restore", "-backupFile", notZip, "-silent"));
                    Assert.Contains("Failed extracting files from backup file", error);
                    Assert.Equal(1, tool.Run(out error, "restore", "-backupFile", noDump, "-silent"));
                    Assert.Contains("Invalid or corrupted backup file", error);
                }
            }
            finally
            {
                File.Delete(notZip);
                File.Delete(noDump);
            }
        }

        /// <summary>A log backup as the server writes it (version.xml: schema version, server version; dbdump.sql).</summary>
        private static string LogBackup_(string serverVersion)
        {
            string file = Path.GetTempFileName();
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(file)))
            {
                zip.PutNextEntry(new ZipEntry("version.xml"));
                byte[] text = System.Text.Encoding.UTF8.GetBytes("3480" + Environment.NewLine + serverVersion);
                zip.Write(text, 0, text.Length);
                zip.PutNextEntry(new ZipEntry("dbdump.sql"));
                text = System.Text.Encoding.UTF8.GetBytes("DROP TABLE IF EXISTS `ServerEvents`;\n" +
                    "CREATE TABLE `ServerEvents` (`Id` BIGINT PRIMARY KEY, `Details` TEXT);\n" +
                    "INSERT INTO `ServerEvents` VALUES (1, 'restored event');\n");
                zip.Write(text, 0, text.Length);
            }
            return file;
        }

        [Fact]
        public void RestoreReplacesTheLogTablesFromABackupOfTheProductVersionOnly()
        {
            IDBManagerFactory factory = ServerDB.Open("DROP VIEW IF EXISTS ServerEventsview", "DROP TABLE IF EXISTS ServerEvents, dbadmin",
                "CREATE TABLE dbadmin (name VARCHAR(255) NOT NULL PRIMARY KEY, type VARCHAR(255), value LONGTEXT)",
                "CREATE TABLE ServerEvents (Id BIGINT PRIMARY KEY, Details TEXT)", "INSERT INTO ServerEvents VALUES (2, 'current event')",
                "CREATE VIEW ServerEventsview AS SELECT * FROM ServerEvents");
            string backup = LogBackup_("3.4.9726.0");
            string olderBackup = LogBackup_("3.4.6298.0");
            try
            {
                using (InstalledTool tool = new InstalledTool("RestoreTool.exe"))
                {
                    string output;
                    Assert.Equal(1, tool.Run(out output, "restore", "-backupFile", olderBackup, "-silent"));
                    Assert.Contains("Invalid backup file version: 3.4.6298.0 (assembly version: 3.4.9726.0)", output);
                    Assert.Equal(0, tool.Run(out output, "restore", "-backupFile", backup, "-silent"));
                }
                DBManager db = factory.AcquireConnectedDBManager();
                DataTable events = db.Execute("SELECT Details FROM ServerEventsview");
                DataTable creationTime = db.Execute("SELECT value FROM dbadmin WHERE name = 'serverLogsCreationTime'");
                factory.ReleaseDBManager(db);
                Assert.Equal("restored event", events.Rows[0][0]);
                Assert.Equal(1, events.Rows.Count);
                Assert.Equal(1, creationTime.Rows.Count);
            }
            finally
            {
                File.Delete(backup);
                File.Delete(olderBackup);
            }
        }
    }
}
