using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;

namespace Caltavex.Common.Agent.Plugins
{
    /// <summary>
    /// Signals when an ini entry no longer matches a pattern.
    /// </summary>
    public class IniFileMonitor : BaseOSMonitor
    {
        private readonly string path_;
        private readonly string section_;
        private readonly string key_;
        private readonly Regex pattern_;

        /// <summary>
        /// Creates the monitor of the entry <paramref name="key"/> of the section
        /// <paramref name="section"/> of the ini file <paramref name="path"/>, whose value must
        /// match the regular expression <paramref name="pattern"/> (ignoring case).
        /// </summary>
        public IniFileMonitor(Tracer tracer, string applicationName, string path, string section, string key, string pattern)
            : base(tracer, applicationName)
        {
            path_ = path;
            section_ = section;
            key_ = key;
            pattern_ = new Regex(pattern, RegexOptions.IgnoreCase);
        }

        /// <inheritdoc/>
        protected override bool IsIntact_()
        {
            if (!File.Exists(path_))
            {
                return false;
            }
            Dictionary<string, string> section = IniFileUtils.GetSection(path_, section_);
            string value;
            return section != null && section.TryGetValue(key_, out value) && value != null && pattern_.IsMatch(value);
        }
    }
}
