/*
 * Holds build version constants and splits dotted four-part version strings into their parts.
 */
namespace Caltavex
{
    internal static class AssemblyVersions
    {
        public const string Description = "Internal Build";

        public const string SDK = "3.4.6514.17616";
        public const string Personal = "1.0.12839.0";
        public const string StressLab = "3.4.6514.17616";
        public const string ProtesterServer = "3.4.6514.17616";
        public const string ProtesterClient = "3.4.20000.0";
		public const string Reporting = "1.0.195.0";

        private const char _VersionPartsSeparator = '.';
        /// <summary>
        /// Example: "3.4.6514.17616" gives major "3", minor "4", build "6514" and revision "17616".
        /// A null version throws ArgumentNullException, and any part count other than four throws
        /// ArgumentException; the parts are not checked to be numeric.
        /// </summary>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
            {
                throw new System.ArgumentNullException("version");
            }
            string[] parts = version.Split(_VersionPartsSeparator);
            if (parts.Length != 4)
            {
                throw new System.ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
            }
            major = parts[0];
            minor = parts[1];
            build = parts[2];
            revision = parts[3];
        }
        /// <summary>
        /// Reuses the four-part parse, so the same exceptions apply; "3.4.6514.17616" gives
        /// majorMinor "3.4" and build "6514".
        /// </summary>
        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major, minor, revision;
            ParseVersion(version, out major, out minor, out build, out revision);
            majorMinor = major + _VersionPartsSeparator + minor;
        }
    }
}
