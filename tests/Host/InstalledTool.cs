using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace Caltavex.Tests.Host
{
    /// <summary>
    /// An admin tool run from a scratch install folder: bin/ holds the tool, its config pointing
    /// ExternalBinPath there and a dbinfo.xml on caltavex_test; ../serverconfig.xml the database
    /// pool sizes; ../database/bin the database client.
    /// The tool's assemblies load from the build's bin/ (MONO_PATH).
    /// </summary>
    internal sealed class InstalledTool : IDisposable
    {
        private static readonly string BuildBin_ = AppDomain.CurrentDomain.BaseDirectory;
        private readonly string exe_;

        /// <summary>The install folder (the parent of bin/).</summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "caltavex-tool-" + Guid.NewGuid().ToString("N"));

        /// <summary>The install's bin/ folder.</summary>
        public string Bin { get { return Path.Combine(Root, "bin"); } }

        public InstalledTool(string exeName)
        {
            Directory.CreateDirectory(Bin);
            Directory.CreateDirectory(Path.Combine(Root, "database", "bin"));
            exe_ = Path.Combine(Bin, exeName);
            File.Copy(Path.Combine(BuildBin_, exeName), exe_);
            File.Copy(Path.Combine(BuildBin_, "..", "database", "bin", "mysql.exe"), Path.Combine(Root, "database", "bin", "mysql.exe"));

            XmlDocument config = new XmlDocument();
            config.Load(Path.Combine(BuildBin_, exeName + ".config"));
            XmlElement setting = config.CreateElement("add");
            setting.SetAttribute("key", "ExternalBinPath");
            setting.SetAttribute("value", Bin);
            config.DocumentElement.AppendChild(config.CreateElement("appSettings")).AppendChild(setting);
            config.Save(exe_ + ".config");

            File.WriteAllText(DBInfoFile, "<dbinfo user=\"caltavex_test\" password=\"caltavex_test\" host=\"127.0.0.1\" " +
                                          "name=\"caltavex_test\" port=\"3306\" provider=\"MySql\" />");
            File.WriteAllText(Path.Combine(Root, "serverconfig.xml"), "<serverconfig><configuration name=\"common\">" +
                "<item name=\"dbConnectionPoolMinSize\" type=\"System.Int32\">1</item>" +
                "<item name=\"dbConnectionPoolMaxSize\" type=\"System.Int32\">5</item></configuration></serverconfig>");
        }

        /// <summary>The install's dbinfo.xml.</summary>
        public string DBInfoFile { get { return Path.Combine(Bin, "dbinfo.xml"); } }

        /// <summary>Runs the tool in the install folder; returns its exit code, <paramref name="output"/> its stdout and stderr.</summary>
        public int Run(out string output, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe_ + "\" " + string.Join(" ", args));
            info.UseShellExecute = false;
            info.WorkingDirectory = Root;
            info.EnvironmentVariables["MONO_PATH"] = BuildBin_;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.RedirectStandardInput = info.RedirectStandardError = info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                process.StandardInput.Close();
                string error = null;
                process.ErrorDataReceived += (s, e) => { if (e.Data != null) error += e.Data + "\n"; };
                process.BeginErrorReadLine();
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                output += error;
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
