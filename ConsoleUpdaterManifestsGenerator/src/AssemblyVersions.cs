using System;

using System.Linq;

namespace Caltavex
{
    /// <summary>
    /// Const values are compiled into callers, so changing one needs those callers rebuilt.
    /// </summary>
    static class AssemblyVersions
    {
        //When adding new agent version to Sentinel make sure current settings are set up correcty - already upgraded agents are address or not. PSA-2160

        public const string Description = "3.4.9726.0";

        /// <summary>
        /// Constants tied to Description change together when it changes; the others carry their
        /// own numbering.
        /// </summary>
        public const string SDK = Description;

        public const string Personal = "1.0.12839.0";

        public const string StressLab = Description;

        public const string ProtesterServer = Description;

        public const string ProtesterClient = "3.4.20000.0";

        public const string Reporting = "1.0.1442.0";

        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Parses a 4 part version string into its 4 parts
        /// </summary>
        /// <param name="version">version to parse</param>
        /// <param name="major">out parameter receiving sub version part 1 (usually marketing version)</param>
		/// <param name="minor">out parameter receiving sub version part 2 (usually product development phase)</param>
        /// <param name="build">out parameter receiving sub version part 3 (usually caltavex version)</param>
        /// <param name="revision">out parameter receiving sub version part 4 (usually OEM)</param>
        public static void ParseVersion(string version, out string major, out string minor, out string build,
            out string revision)
        {
            if (null == version)
            {
                throw new ArgumentNullException("version");
            }

            // Split keeps empty parts, so "3.4..0" still yields four parts, some empty; values are
            // returned as strings and never checked to be numeric.
            string[] versionParts = version.Split(_VersionPartsSeparator);
            // Exactly four parts are required: "3.4.9726" (three) and "3.4.9726.0.1" (five) both
            // throw.
            if (4 != versionParts.Length)
            {
                throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version ),
                        "version");
            }

            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];

        }

        /// <summary>
        /// Parses a 4-parts version, returning the 2 first parts as 'major.minor', and the 3rd
        /// part
        /// </summary>
        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major;
            string minor;
            string revision;

            AssemblyVersions.ParseVersion(version, out major, out minor, out build, out revision);

            // For "3.4.9726.0" this gives majorMinor "3.4" and build "9726"; the revision is
            // discarded.
            majorMinor = string.Concat(major, _VersionPartsSeparator, minor);
        }

        
    }
}
