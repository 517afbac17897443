/*
 * Holds fixed four-part version strings and splits such strings into their parts. The parts come
 * back as text, with no check that they are numbers.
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

        private const char _VersionPartsSeparator = '.';

        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null) throw new ArgumentNullException("version");

            // Only '.' separates parts, so "3.4.9726.0" yields four items and "3.4.9726" throws.
            // An empty part, as in "3..1.0", still counts as one of the four.
            string[] items = version.Split(_VersionPartsSeparator);
            if (items.Length != 4)
            {
                throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
            }

            major = items[0];
            minor = items[1];
            build = items[2];
            revision = items[3];
        }

        /// <summary>
        /// Joins major and minor back with '.', so "3.4.9726.0" gives majorMinor "3.4" and build
        /// "9726", and the revision is dropped.
        /// </summary>
        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major, minor, revision;
            ParseVersion(version, out major, out minor, out build, out revision);
            majorMinor = major + _VersionPartsSeparator + minor;
        }
    }
}
