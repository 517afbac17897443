namespace Caltavex
{
    using System;

    /// <summary>
    /// Hold the product version in a single place.
    /// </summary>
    internal static class AssemblyVersions
    {
        /// <summary>
        /// The description
        /// </summary>
        public const string Description = "Internal Build";

        /// <summary>
        /// The SDK
        /// </summary>
        public const string SDK = "3.4.6298.17244";

        /// <summary>
        /// The Personal
        /// </summary>
        public const string Personal = "1.0.12839.0";

        /// <summary>
        /// The Stress lab
        /// </summary>
        public const string StressLab = "3.4.6298.17244";

        /// <summary>
        /// The Protester server
        /// </summary>
        public const string ProtesterServer = "3.4.6298.17244";

        /// <summary>
        /// The Protester client
        /// </summary>
        public const string ProtesterClient = "3.4.20000.0";

        /// <summary>
        /// The Caltavex Reporting module
        /// </summary>
        public const string Reporting = "1.0.1131.0";

        /// <summary>
        /// The _version parts separator
        /// </summary>
        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Parses the version.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="major">The major.</param>
        /// <param name="minor">The minor.</param>
        /// <param name="build">The build.</param>
        /// <param name="revision">The revision.</param>
        /// <exception cref="System.ArgumentException"> The version structure is not set correctly
        /// </exception>
        public static void ParseVersion(
            string version,
            out string major,
            out string minor,
            out string build,
            out string revision)
        {
            // Checked before Split so a null input reports ArgumentNullException instead of a
            // NullReferenceException.
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Split never returns an empty array here; an empty string yields one empty element
            // and fails the length check below.
            string[] versionElements = version.Split(_VersionPartsSeparator);

            if (versionElements.Length != 4)
            {
                // Rejects any count other than four, so "1.0.0" and "1.0.0.0.0" both fail. Empty
                // parts are kept by Split, so "1..2.3" passes with an empty minor.
                throw new ArgumentException(
                    string.Format(
                        "input version ({0}) is not of the format 'major.minor.build.revision'",
                        version),
                    "version");
            }

            // Parts are returned as text without numeric checks, so leading zeros and non-digits
            // pass through unchanged.
            major = versionElements[0];
            minor = versionElements[1];
            build = versionElements[2];
            revision = versionElements[3];
        }

        /// <summary>
        /// Parses the version to produce a MajorMinor + Build combination
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="majorMinor">The major minor.</param>
        /// <param name="build">The build.</param>
        public static void ParseVersion(
            string version,
            out string majorMinor,
            out string build)
        {
            string major;
            string minor;
            string revision;

            // Uses the four-part overload, so the same null and format exceptions apply here.
            ParseVersion(version, out major, out minor, out build, out revision);

            // Rejoins with the same separator, so "3.4.6298.17244" gives majorMinor "3.4" and
            // build "6298". The revision is dropped.
            majorMinor = major + _VersionPartsSeparator + minor;
        }
    }
}
