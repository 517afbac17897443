using System;
using System.IO;
using System.Runtime.InteropServices;
using Caltavex.Utils.Trace;
using Microsoft.Win32;

namespace Caltavex.Utils
{
    /// <summary>
    /// Installation steps run on the server machine by the installer and the schema upgrades.
    /// </summary>
    public static class InstallationUtils
    {
        private const string FontsKey_ = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts";

        [DllImport("gdi32.dll", CharSet = CharSet.Unicode)]
        private static extern int AddFontResource(string fileName);

        /// <summary>
        /// Installs a TrueType font shipped beside the program: copies it to the system fonts
        /// folder, registers it under its name and loads it. A font already there is left as is.
        /// </summary>
        public static void InstallingFont(string fontName, string fileName)
        {
            string target = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), fileName);
            if (File.Exists(target))
            {
                return;
            }
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(InstallationUtils).Assembly.Location), fileName), target);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(FontsKey_))
            {
                key.SetValue(fontName + " (TrueType)", fileName);
            }
            AddFontResource(target);
        }

        /// <summary>
        /// Installs the BITS server extension of IIS with the Windows optional components manager,
        /// unattended by the given answer file.
        /// </summary>
        public static void InstallBITS(string bitsIniPath, Tracer tracer)
        {
            string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows);
            int exitCode = ExecUtils.ExecuteFile(Path.Combine(windows, @"system32\sysocmgr.exe"), true,
                string.Format("/i:\"{0}\" /u:\"{1}\" /q", Path.Combine(windows, @"inf\sysoc.inf"), bitsIniPath));
            tracer.Info("BITS server extension installation ended with code {0}", exitCode);
        }
    }
}
