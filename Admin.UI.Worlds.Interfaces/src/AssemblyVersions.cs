using System;

namespace Caltavex
{
    /// <summary>
    /// Assembly versions group.
    /// </summary>
    internal static class AssemblyVersions
    {
        /// <summary>
        /// Assembly version for anything describing a complete Caltavex Protector product
        /// </summary>
        public const string Description = "3.4.9726.0";

        /// <summary>
        /// Assembly version for SDK related projects
        /// </summary>
        public const string SDK            = "3.4.9726.0";

        // latest builds
        public const string Personal       = "1.0.12839.0";
        public const string StressLab      = "3.4.9726.0";
        public const string ProtesterServer= "3.4.9726.0";
        public const string ProtesterClient= "3.4.20000.0";
        public const string Reporting      = "1.0.1442.0";

        /// <summary>
        /// char used to separate between major/minor/build/revision.
        /// </summary>
        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Parse the given version string which is expected to be of the format 'major.minor.build.revision'
        /// </summary>
        public static void ParseVersion(string version,
                                        out string major,
                                        out string minor,
                                        out string build,
                                        out string revision)
        {
            // The string must have exactly four dot-separated parts; the parts are not checked to
            // be numeric, so "a.b.c.d" is accepted and "3.4" or "1.2.3.4.5" throws.
            if (version == null)
                throw new ArgumentNullException("version");

            string [] versionParts = version.Split(_VersionPartsSeparator);
            if (versionParts.Length != 4)
                throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");

            major    = versionParts[0];
            minor    = versionParts[1];
            build    = versionParts[2];
            revision = versionParts[3];
        }

        /// <summary>
        /// Parse the given version string which is expected to of the format 'major.minor.build.revision',
        /// and output 'major.minor' and 'build'
        /// </summary>
        public static void ParseVersion(string version,
                                        out string majorMinor,
                                        out string build)
        {
            string major, minor, revision;
            // Reuses the four-part parse so both overloads reject the same inputs; revision is
            // discarded.
            AssemblyVersions.ParseVersion(version, out major, out minor, out build, out revision);

            // Joining with the char separator forms a string, e.g. "3.4.9726.0" gives "3.4" and
            // build "9726".
            majorMinor = major + _VersionPartsSeparator + minor;
        }
    }
}
