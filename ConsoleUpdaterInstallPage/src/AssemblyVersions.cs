/*
 * Holds version strings as compile-time constants and splits a four-part dotted version into its
 * pieces; the two-piece overload reuses the four-piece parse and rejoins major and minor.
 */
using System;

namespace Caltavex
{
    // holds all assemblies versions
    internal static class AssemblyVersions
    {
        public const string Description  = "3.4.9726.0";
        public const string SDK            = "3.4.9726.0";
        public const string Personal = "1.0.12839.0";
        /// <summary>
        /// StressLab and ProtesterServer reuse Description, so editing Description changes all
        /// three.
        /// </summary>
        public const string StressLab = Description;
        public const string ProtesterServer = Description;
        public const string ProtesterClient = "3.4.20000.0";
        public const string Reporting = "1.0.1442.0";


        private const char _VersionPartsSeparator = '.';

        public static void ParseVersion(string version, out String major, out String minor, out String build, out String revision)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Parts are not checked to be numeric or non-empty: "1..2.3" still splits into four
            // pieces, the second one empty, and passes.
            string[] versionItems = version.Split(_VersionPartsSeparator);
            if (versionItems.Length != 4)
            {
                throw new ArgumentException(String.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version),
                    "version");
            }

            major = versionItems[0];
            minor = versionItems[1];
            build = versionItems[2];
            revision = versionItems[3];
        }

        public static void ParseVersion(string version, out String majorMinor, out String build)
        {
            String major;
            String minor;
            String revision;
            ParseVersion(version, out major, out minor, out build, out revision);
            // E.g. "3.4.9726.0" gives majorMinor "3.4" and build "9726"; the revision is parsed
            // and dropped.
            majorMinor = major + _VersionPartsSeparator + minor;
        }
    }
}
