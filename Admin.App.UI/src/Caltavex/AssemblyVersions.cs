/*
 * Holds fixed version strings for several components and splits four-part dotted versions into
 * pieces; the two-output overload reuses the four-output one and rejoins major and minor.
 */
using System;

namespace Caltavex
{
    internal static class AssemblyVersions
    {
        /// <summary>
        /// Every constant here has four dot-separated parts, so ParseVersion accepts each one.
        /// </summary>
        public const string Description = "3.4.9726.0";
        public const string SDK = "3.4.9726.0";
        public const string Personal = "1.0.12839.0";
        public const string StressLab = "3.4.9726.0";
        public const string ProtesterServer = "3.4.9726.0";
        public const string ProtesterClient = "3.4.20000.0";
        public const string Reporting = "1.0.1442.0";

        #region Parse version methods

        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Parts stay strings and are not checked as numbers, so "3.4.9726.0" gives "3", "4",
        /// "9726", "0".
        /// </summary>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }
            string[] parts = version.Split(_VersionPartsSeparator);
            // An empty string yields one part, and "1.2.3" yields three; both are rejected here.
            if (parts.Length != 4)
            {
                throw new ArgumentException(String.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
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
            // For "3.4.9726.0" this gives "3.4" with build "9726"; the revision is dropped.
            majorMinor = major + _VersionPartsSeparator + minor;
        }
        #endregion
    }
}
