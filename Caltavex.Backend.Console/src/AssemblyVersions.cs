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

        /// <summary>
        /// Parses the given version and returns the version's parts.
        /// </summary>
        /// <param name="version">The version string to parse in the following format: "major.minor.build.revision".</param>
        /// <param name="major">Receives the version's major part.</param>
        /// <param name="minor">Receives the version's minor part.</param>
        /// <param name="build">Receives the version's build part.</param>
        /// <param name="revision">Receives the version's revision part.</param>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }
            // Parts are not trimmed or checked for digits. "3..9726.0" passes with an empty minor,
            // while "" or "3.4.9726" has the wrong part count and throws.
            string[] versionParts = version.Split(_VersionPartsSeparator);
            if (versionParts.Length != 4)
            {
                throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
            }

            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }

        /// <summary>
        /// Parses the given version and returns the version's parts.
        /// </summary>
        /// <param name="version">The version string to parse in the following format: "major.minor.build.revision".</param>
        /// <param name="majorMinor">Receives the version's major and minor parts in the form: "major.minor".</param>
        /// <param name="build">Receives the version's build part.</param>
        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major, minor, revision;
            // The null and format checks happen in this call, so both overloads fail the same way.
            ParseVersion(version, out major, out minor, out build, out revision);
            // For example, "3.4.9726.0" gives majorMinor "3.4" and build "9726". The revision is
            // dropped.
            majorMinor = major + '.' + minor;
        }
    }
}
