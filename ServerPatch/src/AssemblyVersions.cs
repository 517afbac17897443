/*
 * Holds the version strings this patch targets, and splits a dotted version string into its parts.
 */
namespace Caltavex
{
	internal static class AssemblyVersions
	{
		public const string Description = "Patch #2301181702 (feef8e89ac89eb030e494e7dca181c6ea32c6b89)";

		public const string SDK = "3.4.9726.0";
		public const string Personal = "1.0.12839.0";
		public const string StressLab = "3.4.9726.0";
		public const string ProtesterServer = "3.4.9726.0";
		public const string ProtesterClient = "3.4.20000.0";
		public const string Reporting = "1.0.195.0";

        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Requires exactly four dot-separated parts and throws ArgumentException otherwise. Parts
        /// are not checked to be numeric, so '3..9726.0' yields an empty minor. '3.4.9726.0' gives
        /// '3', '4', '9726' and '0'.
        /// </summary>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
            {
                throw new System.ArgumentNullException("version");
            }
            string[] verParts = version.Split(_VersionPartsSeparator);
            if (verParts.Length != 4)
            {
                throw new System.ArgumentException(string.Format("input version ({0}) is not of the format 'major{1}minor{1}build{1}revision'",
                    version, _VersionPartsSeparator), "version");
            }
            major = verParts[0];
            minor = verParts[1];
            build = verParts[2];
            revision = verParts[3];
        }

        /// <summary>
        /// Rejoins major and minor with the separator and drops the revision, so '3.4.9726.0' gives
        /// '3.4' and '9726'.
        /// </summary>
        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major, minor, revision;
            AssemblyVersions.ParseVersion (version, out major, out minor, out build, out revision);
            majorMinor = major + _VersionPartsSeparator + minor;
        }
	}
}
