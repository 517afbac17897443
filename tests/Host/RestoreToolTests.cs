using System;
using System.Diagnostics;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Caltavex.Tests.Host
{
    public class RestoreToolTests
    {
        private static int Run_(out string error, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RestoreTool.exe") + "\" " + string.Join(" ", args));
            info.UseShellExecute = false;
            info.RedirectStandardError = info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                process.StandardOutput.ReadToEnd();
                error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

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
                string error;
                Assert.Equal(1, Run_(out error, "restore", "-backupFile", notZip, "-silent"));
                Assert.Contains("Failed extracting files from backup file", error);
                Assert.Equal(1, Run_(out error, "restore", "-backupFile", noDump, "-silent"));
                Assert.Contains("Invalid or corrupted backup file", error);
            }
            finally
            {
                File.Delete(notZip);
                File.Delete(noDump);
            }
        }
    }
}
