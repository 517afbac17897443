using System;
using System.IO;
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

        [Fact]
        public void RestoreBringsBackTheServersLogBackupOfTheProductVersionOnly()
        {
            string backup = Path.GetTempFileName();
            string olderBackup = Path.GetTempFileName();
            try
            {
                using (InstalledServerDB server = new InstalledServerDB())
                using (InstalledTool tool = new InstalledTool("RestoreTool.exe"))
                {
                    server.Execute("INSERT INTO serverevents (EventId, Details) VALUES (7, 'backed up event')");
                    server.Maintenance.BackupLogs(backup);
                    server.Execute("UPDATE serverconfig SET value = '3.4.6298.0' WHERE name = 'serverVersion'");
                    server.Maintenance.BackupLogs(olderBackup);
                    server.Execute("DELETE FROM serverevents");

                    string output;
                    Assert.Equal(1, tool.Run(out output, "restore", "-backupFile", olderBackup, "-silent"));
                    Assert.Contains("Invalid backup file version: 3.4.6298.0 (assembly version: 3.4.9726.0)", output);
                    Assert.Equal(0, tool.Run(out output, "restore", "-backupFile", backup, "-silent"));
                    Assert.Equal("backed up event", server.Execute("SELECT Details FROM servereventsview").Rows[0][0]);
                    Assert.Equal(1, server.Execute("SELECT value FROM dbadmin WHERE name = 'serverLogsCreationTime'").Rows.Count);
                }
            }
            finally
            {
                File.Delete(backup);
                File.Delete(olderBackup);
            }
        }
    }
}
