using System.IO;
using Caltavex.Utils;

namespace Caltavex.Common.Agent.Plugins
{
    /// <summary>
    /// Installs the agent's Outlook add-in by registering its COM servers, which register the
    /// add-in with Outlook.
    /// </summary>
    public static class OutlookPluginInstaller
    {
        private static readonly string[] DLLS_ = { "OutlookSDPPlugin.dll", "OutlookSDPPlugin64.dll" };

        /// <summary>
        /// Registers the add-in servers found in the agent folder (and its 32-bit location).
        /// </summary>
        public static InstallResults Install()
        {
            return Register_(string.Empty) ? InstallResults.Success : InstallResults.Failed;
        }

        /// <summary>
        /// Unregisters the add-in servers.
        /// </summary>
        public static void Uninstall()
        {
            Register_("/u ");
        }

        private static bool Register_(string option)
        {
            bool found = false;
            bool ok = true;
            string folder = PluginsUtils.AgentFolder;
            foreach (string dir in new[] { folder, PluginsUtils.ChangeToX86Location(folder) })
            {
                foreach (string dll in DLLS_)
                {
                    string path = Path.Combine(dir, dll);
                    if (!File.Exists(path))
                    {
                        continue;
                    }
                    found = true;
                    ok &= ExecUtils.ExecuteFile("regsvr32.exe", true, string.Format("{0}/s \"{1}\"", option, path)) == 0;
                }
            }
            return found && ok;
        }
    }
}
