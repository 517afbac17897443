/*
 * Holds fixed four-part version strings for several components and splits such strings into their
 * parts. The five-output overload checks for null and splits on dots, while the two-output
 * overload reuses it, rejoins major and minor, and drops the revision.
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
            if (version == null)
            {
                throw (new ArgumentNullException("version"));
            }

            var parts = version.Split(_VersionPartsSeparator);
            // Exactly four parts are required, so "3.4.9726" or "3.4.9726.0.1" throws; empty parts
            // are kept, so "3.4..0" passes with an empty build.
            if (parts.Length != 4)
            {
                throw (new ArgumentException("input version (" + version + ") is not of the format \'major.minor.build.revision\'", "version"));
            }

            major = parts[0];
            minor = parts[1];
            build = parts[2];
            revision = parts[3];
        }

        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major;
            string minor;
            string revision;
            ParseVersion(version, out major, out minor, out build, out revision);
            // For "3.4.9726.0" this gives majorMinor "3.4" and build "9726", discarding the
            // revision "0".
            majorMinor = major + _VersionPartsSeparator + minor;
        }
    }
}
