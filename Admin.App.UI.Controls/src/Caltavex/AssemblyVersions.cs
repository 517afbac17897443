using System;

namespace Caltavex
{
    /// <summary>
    /// Version constants plus helpers that split a four-part "major.minor.build.revision" string.
    /// </summary>
    static class AssemblyVersions
    {

        public const string Description = "3.4.9726.0";
        public const string SDK = "3.4.9726.0";
        public const string Personal = "1.0.12839.0";
        public const string StressLab = "3.4.9726.0";
        public const string ProtesterServer = "3.4.9726.0";
        public const string ProtesterClient = "3.4.20000.0";
        public const string Reporting = "1.0.1442.0";
        const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Parses a version string in the format "major.minor.build.revision"
        /// into its parts.
        /// </summary>
        /// <param name="version">Version string to parse.</param>
        /// <param name="major">Major version.</param>
        /// <param name="minor">Minor version.</param>
        /// <param name="build">Build number.</param>
        /// <param name="revision">Revision number.</param>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Parts are not checked for digits or emptiness, so "1..3.4" passes with an empty
            // minor.
            string[] parts = version.Split(_VersionPartsSeparator);

            // Three- or five-part strings such as "1.2.3" throw here instead of being padded or
            // truncated.
            if (parts.Length != 4)
            {
                throw new ArgumentException(
                    string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version),
                    "version");
            }
            major = parts[0];
            minor = parts[1];
            build = parts[2];
            revision = parts[3];
        }

        /// <summary>
        /// Parses a version string in the format "major.minor.build.revision"
        /// into its parts. It does it like Assembly.GetVersion() returns a version
        /// string.
        /// </summary>
        /// <param name="version">Version string to parse.  Assumed to be in the format "major.minor.build.revision".</param>
        /// <param name="majorMinor">Major and minor together (separated by a dot).</param>
        /// <param name="build">Build number.</param>
        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major, minor, revision;
            // A null version throws ArgumentNullException from the four-part overload.
            ParseVersion(version, out major, out minor, out build, out revision);
            // For "3.4.9726.0" this gives majorMinor "3.4" and build "9726"; the revision is
            // dropped.
            majorMinor = major + _VersionPartsSeparator + minor;
        }
    }
}
