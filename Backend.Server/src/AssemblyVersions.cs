/*
 * Holds fixed version strings for several components and splits a dotted version string into its
 * four parts, either separately or as a major.minor prefix plus build. Any string that does not
 * split into exactly four pieces is rejected.
 */
using System;

namespace Caltavex
{
    internal static class AssemblyVersions
    {
        public const string Description = "3.4.9726.0";
        public const string SDK = "3.4.9726.0";
        public const string Personal = "1.0.12839.0";
        public const string StressLab = "3.4.9726.0";
        public const string ProtesterServer = "3.4.9726.0";
        public const string ProtesterClient = "3.4.20000.0";
        public const string Reporting = "1.0.1442.0";

        // Internal:
        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Parses source assembly version and returns pieces components of version.
        /// </summary>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            string majorMinorBuildRevision = version;
            string[] versionParts = majorMinorBuildRevision.Split(_VersionPartsSeparator);
            // Parts are not checked to be numeric and may be empty. For example "3.4.9726.0" gives
            // 3, 4, 9726 and 0, while "3.4" or "1.2.3.4.5" throws.
            if (versionParts.Length != 4)
            {
                throw new ArgumentException(String.Format("input version ({0}) is not of the format 'major{1}minor{1}build{1}revision'", version, _VersionPartsSeparator), "version");
            }

            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }

        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major, minor, revision;
            ParseVersion(version, out major, out minor, out build, out revision);
            // Rebuilds the prefix with the same separator and drops the revision, so "3.4.9726.0"
            // yields majorMinor "3.4" and build "9726".
            majorMinor = string.Concat(major, _VersionPartsSeparator, minor);
        }
    }
}
