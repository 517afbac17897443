using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Caltavex.Tests.Host
{
    public class ServerPatchTests
    {
        /// <summary>
        /// The patch run as the README gives it, on the install folder the build makes (bin/'s
        /// parent, with ConsoleUpdater/ and temp/): the Uninstall entry of a registry of its own
        /// (which names no service to stop) leads it there, bin/dbinfo.xml to the installed
        /// server's database. What it changes in the build's folder is put back.
        /// </summary>
        [Fact]
        public void ThePatchUpdatesTheServerInTheInstallFolderTheBuildMakes()
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            string updater = Path.Combine(root, "ConsoleUpdater");
            string log = Path.Combine(root, "bin", "ServerPatch.log");
            string registry = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string entry = Path.Combine(registry, "LocalMachine", "software", "microsoft", "windows", "currentversion", "uninstall", "caltavex.managementserver");
            Directory.CreateDirectory(entry);
            new XElement("values",
                new XElement("value", new XAttribute("name", "DisplayName"), new XAttribute("type", "string"), "Caltavex Data Protection Management Server"),
                new XElement("value", new XAttribute("name", "InstallLocation"), new XAttribute("type", "string"), root)).Save(Path.Combine(entry, "values.xml"));
            string[] before = Directory.GetFiles(updater).Concat(Directory.GetDirectories(root, "bin_*")).ToArray();
            string manifestId = ManifestId_(updater);
            long logLength = File.Exists(log) ? new FileInfo(log).Length : 0;
            try
            {
                using (InstalledServerDB server = new InstalledServerDB())
                {
                    server.Execute("UPDATE containers SET Name = 'Renamed' WHERE PK = 1");
                    ProcessStartInfo info = new ProcessStartInfo("mono", "bin/ServerPatch.exe") { WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true };
                    info.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
                    info.EnvironmentVariables["MONO_IOMAP"] = "all";
                    using (Process patch = Process.Start(info))
                    {
                        patch.StandardOutput.ReadToEnd();
                        patch.WaitForExit();
                    }
                    Assert.Equal("My Company", server.Execute("SELECT Name FROM containers WHERE PK = 1").Rows[0][0]);
                }
                using (FileStream file = File.OpenRead(log))
                {
                    file.Position = logLength;
                    string written = new StreamReader(file).ReadToEnd();
                    Assert.DoesNotContain("Failed", written);
                    Assert.Contains("Server update was finished successfully", written);
                }
                using (Stream patchZip = typeof(UpdaterVersionHandler).Assembly.GetManifestResourceStream("Caltavex.Resources.console.zip"))
                {
                    Assert.Equal(new BinaryReader(patchZip).ReadBytes((int)patchZip.Length), File.ReadAllBytes(Path.Combine(updater, "console.zip")));
                }
                using (ZipFile console = new ZipFile(Path.Combine(updater, "console.zip")))
                {
                    Assert.NotEqual(-1, console.FindEntry("ManagementConsole.exe", true));
                }
                Assert.NotEqual(manifestId, ManifestId_(updater));
                Assert.Equal(2, Directory.GetFiles(updater).Except(before).Count());
            }
            finally
            {
                foreach (string backup in Directory.GetFiles(updater).Except(before))
                {
                    File.Copy(backup, Path.Combine(updater, Path.GetFileName(backup).Split('_')[0] + Path.GetExtension(backup)), true);
                    File.Delete(backup);
                }
                foreach (string binBackup in Directory.GetDirectories(root, "bin_*").Except(before))
                {
                    Directory.Delete(binBackup, true);
                }
                Directory.Delete(registry, true);
            }
        }

        private static string ManifestId_(string updater)
        {
            XmlDocument manifests = new XmlDocument();
            manifests.Load(Path.Combine(updater, "manifests.xml"));
            return manifests.DocumentElement.GetAttribute("manifestId");
        }
    }
}
