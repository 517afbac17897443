using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Caltavex.Utils;

namespace Caltavex.Common.Agent.Plugins
{
    /// <summary>
    /// Installs the agent's Lotus Notes add-in by putting it first in the ExtMgr_AddIns entry of
    /// the [Notes] section of the client's notes.ini files.
    /// </summary>
    public static class LotusPluginInstaller
    {
        private const string SECTION_ = "[Notes]";
        private const string ENTRY_ = "ExtMgr_AddIns";
        private const string DLL_ = "LotusNotesSDPPlugin.dll";
        private const string INI_ = "notes.ini";

        /// <summary>
        /// Returns the client folder the Lotus Notes registration names, or null.
        /// </summary>
        public static string GetRegistryInstallPath()
        {
            foreach (string key in new[] { @"SOFTWARE\Lotus\Notes", @"SOFTWARE\Wow6432Node\Lotus\Notes" })
            {
                using (RegistryKey notes = Registry.LocalMachine.OpenSubKey(key, false))
                {
                    string path = notes == null ? null : notes.GetValue("Path") as string;
                    if (!string.IsNullOrEmpty(path))
                    {
                        return path;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the notes.ini files of the client folder <paramref name="installPath"/> and of
        /// its data folder.
        /// </summary>
        public static List<string> GetExistingIniPaths(string installPath)
        {
            List<string> paths = new List<string>();
            if (string.IsNullOrEmpty(installPath))
            {
                return paths;
            }
            foreach (string dir in new[] { installPath, Path.Combine(installPath, "Data") })
            {
                string ini = Path.Combine(dir, INI_);
                if (File.Exists(ini))
                {
                    paths.Add(ini);
                }
            }
            return paths;
        }

        /// <summary>
        /// Puts the add-in first in the ExtMgr_AddIns entry of each of <paramref name="iniPaths"/>.
        /// </summary>
        public static InstallResults Install(IEnumerable<string> iniPaths)
        {
            string dll = Path.Combine(FileUtils.GetShortPathName(PluginsUtils.AgentFolder), DLL_);
            bool any = false;
            foreach (string ini in iniPaths)
            {
                Update_(ini, dll, true);
                any = true;
            }
            return any ? InstallResults.Success : InstallResults.ApplicationNotFound;
        }

        /// <summary>
        /// Removes the add-in from the notes.ini files of <paramref name="installPath"/>.
        /// </summary>
        public static void Uninstall(string installPath)
        {
            foreach (string ini in GetExistingIniPaths(installPath))
            {
                Update_(ini, DLL_, false);
            }
        }

        private static void Update_(string iniPath, string dll, bool add)
        {
            List<string> lines = new List<string>(File.ReadAllLines(iniPath, Encoding.Default));
            int section = lines.FindIndex(l => l.Trim().Equals(SECTION_, StringComparison.OrdinalIgnoreCase));
            if (section < 0)
            {
                lines.Insert(0, SECTION_);
                section = 0;
            }
            int entry = -1;
            for (int i = section + 1; i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
            {
                if (lines[i].StartsWith(ENTRY_ + "=", StringComparison.OrdinalIgnoreCase))
                {
                    entry = i;
                    break;
                }
            }
            List<string> addIns = new List<string>();
            if (entry >= 0)
            {
                foreach (string addIn in lines[entry].Substring(ENTRY_.Length + 1).Split(','))
                {
                    if (addIn.Trim().Length > 0 && !addIn.Trim().EndsWith(DLL_, StringComparison.OrdinalIgnoreCase))
                    {
                        addIns.Add(addIn.Trim());
                    }
                }
            }
            if (add)
            {
                addIns.Insert(0, dll);
            }
            string value = ENTRY_ + "=" + string.Join(",", addIns.ToArray());
            if (entry >= 0)
            {
                if (addIns.Count == 0)
                {
                    lines.RemoveAt(entry);
                }
                else
                {
                    lines[entry] = value;
                }
            }
            else if (addIns.Count > 0)
            {
                lines.Insert(section + 1, value);
            }
            File.WriteAllLines(iniPath, lines.ToArray(), Encoding.Default);
        }
    }
}
