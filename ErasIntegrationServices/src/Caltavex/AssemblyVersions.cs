using System;

namespace Caltavex
{
	/// <summary>
	/// This class defines the assembly versions
	/// </summary>
    internal static class AssemblyVersions
    {
        /// <summary>
        /// Version strings are kept as "major.minor.build.revision" so ParseVersion can split them
        /// into exactly four parts.
        /// </summary>
        public const string Description = "3.4.9726.0";
        public const string SDK = "3.4.9726.0";
        public const string Personal = "1.0.12839.0";
        public const string StressLab = "3.4.9726.0";
        public const string ProtesterServer = "3.4.9726.0";
        public const string ProtesterClient = "3.4.20000.0";
        public const string Reporting = "1.0.1442.0";

        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Parses a version into its components: major, minor, build and revision - or throws exception if input string is not in the expected format.
        /// </summary>
        /// <param name="version">The input string to parse</param>
        /// <param name="major">Parsed major component</param>
        /// <param name="minor">Parsed minor component</param>
        /// <param name="build">Parsed build component</param>
        /// <param name="revision">Parsed revision component</param>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null) { throw new ArgumentNullException("version"); }

            // Only '.' separates the parts. Empty parts are kept, so "3..9726.0" still gives four
            // parts, one of them empty.
            string[] parts = version.Split(_VersionPartsSeparator);
            // Three parts or five both throw. For example "3.4.9726" is rejected, not padded.
            if (parts.Length != 4) { throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version"); }

            major = parts[0];
            minor = parts[1];
            build = parts[2];
            revision = parts[3];
        }

        /// <summary>
        /// Parses a version into its components (major & minor) and the build - or throws exception if input string is not in the expected format.
        /// </summary>
        /// <param name="version">The input string to parse</param>
        /// <param name="majorMinor">Parsed major.minor component</param>
        /// <param name="build">Parsed build component</param>
        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major, minor;
            string revision;
            // Any format error comes from the four-part overload, so both overloads accept the
            // same inputs.
            AssemblyVersions.ParseVersion(version, out major, out minor, out build, out revision);
            // For "3.4.9726.0" this gives majorMinor "3.4" and build "9726". The revision is
            // dropped.
            majorMinor = major + AssemblyVersions._VersionPartsSeparator + minor;
        }
	}
}
