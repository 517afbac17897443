using System;
using System.Collections.Generic;
using System.IO;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// Reads INI files ("[section]" headers, "name=value" lines, ';' comments).
    /// </summary>
    public static class IniFileUtils
    {
        /// <summary>
        /// The values of a section by name (names ignore case), or null when the file has no
        /// such section.
        /// </summary>
        public static Dictionary<string, string> GetSection(string fileName, string sectionName)
        {
            Dictionary<string, string> section = null;
            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(fileName))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line[0] == ';') continue;
                if (line[0] == '[' && line[line.Length - 1] == ']')
                {
                    inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), sectionName, StringComparison.OrdinalIgnoreCase);
                    if (inSection && section == null) section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    continue;
                }
                int separator = line.IndexOf('=');
                if (!inSection || separator <= 0) continue;
                section[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            return section;
        }
    }
}
