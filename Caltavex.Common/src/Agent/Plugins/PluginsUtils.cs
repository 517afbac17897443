using System;
using System.IO;
using System.Reflection;

namespace Caltavex.Common.Agent.Plugins
{
    /// <summary>
    /// Paths of the agent's application plug-ins.
    /// </summary>
    public static class PluginsUtils
    {
        /// <summary>
        /// Returns <paramref name="path"/> moved from the program files folder into the 32-bit
        /// program files folder; other paths are returned as they are.
        /// </summary>
        public static string ChangeToX86Location(string path)
        {
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            if (string.IsNullOrEmpty(programFiles) || string.IsNullOrEmpty(programFilesX86) ||
                !path.StartsWith(programFiles, StringComparison.OrdinalIgnoreCase) ||
                path.StartsWith(programFilesX86, StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }
            return programFilesX86 + path.Substring(programFiles.Length);
        }

        /// <summary>
        /// The folder the agent and its plug-ins are installed in.
        /// </summary>
        internal static string AgentFolder
        {
            get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); }
        }
    }
}
