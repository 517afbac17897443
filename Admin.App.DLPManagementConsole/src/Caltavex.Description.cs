/*
 * Holds version strings for several components and splits a dotted four-part version into its
 * pieces. The two-output overload runs the four-part parse and then rejoins major and minor with
 * the same separator.
 */
#pragma warning disable CS1591

namespace Caltavex
{
    /// <summary>
    /// Contains version numbers, written as a string.
    /// </summary>
    /// <remarks>
    /// The format of this string must be X.X.X.X where each X is a number without any white-spaces.
    /// </remarks>
    internal static class AssemblyVersions
    {
        public const string Description = "3.4.9726.0";

        public const string SDK = "3.4.9726.0";

        public const string Personal = "1.0.12839.0";

        public const string StressLab = "3.4.9726.0";

        public const string ProtesterServer = "3.4.9726.0";

        public const string ProtesterClient = "3.4.20000.0";

        public const string Reporting = "1.0.1442.0";

        private const char _VersionPartsSeparator = '.';

        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
                throw new System.ArgumentNullException("version");

            string[] versionParts = version.Split(_VersionPartsSeparator);

            // Exactly four parts are required, so "3.4.9726" throws. Parts are not checked for
            // digits or spaces, and an empty part, as in "3..9726.0", still passes.
            if (versionParts.Length != 4)
                throw new System.ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");

            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }

        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string minor;
            string revision;

            ParseVersion(version, out majorMinor, out minor, out build, out revision);
            // For "3.4.9726.0", majorMinor becomes "3.4" and build becomes "9726". The revision is
            // discarded.
            majorMinor = majorMinor + _VersionPartsSeparator + minor;
        }
    }
}

#pragma warning restore CS1591
