using System;

namespace Caltavex
{
    /// <summary>
    /// Package product type in release number.
    /// This is also the time for
    /// the internal versioning clean-up of each component, instead of
    /// having all components in DOTNET, Collector to match 2.5.0.0 for example
    /// </summary>
    /// <remarks>
    /// Every component must define its own version. 
    /// In each assembly class add the following attribute:
    /// [assembly: AssemblyVersion(AssemblyVersions.SDK)]
    /// </remarks>
    static class AssemblyVersions
    {
        #region Descriptions
        /// <summary>
        /// Components that share Description are versioned together; the others change on their
        /// own.
        /// </summary>
        public const string Description = "3.4.9726.0";
        public const string SDK = Description;
        public const string Personal = "1.0.12839.0";
        public const string StressLab = Description;
        public const string ProtesterServer = Description;
        public const string ProtesterClient = "3.4.20000.0";
        public const string Reporting = "1.0.1442.0";
        #endregion

        #region Parsing Methods
        const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Parses a four part version string in the form of major.minor.build.revision
        /// </summary>
        /// <param name="version">The version string</param>
        /// <param name="major">the first part of the version</param>
        /// <param name="minor">the second part of the version</param>
        /// <param name="build">the third part of the version</param>
        /// <param name="revision">the fourth part of the version</param>
        public static void ParseVersion(
            string version, 
            out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
                throw new ArgumentNullException("version");

            // Needs exactly four dot-separated parts; the parts are not checked to be numbers and
            // are returned as strings.
            string[] versionParts = version.Split(_VersionPartsSeparator);
            if (versionParts.Length != 4)
            {
                throw new ArgumentException(
                    string.Format("input version ({0}) is not of the format 'major.minor.build.revision'",
                    version), "version");
            }

            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }

        /// <summary>
        /// Joins the first two parts with a dot, for example "3.4.9726.0" gives majorMinor "3.4"
        /// and build "9726"; the revision is dropped.
        /// </summary>
        public static void ParseVersion(
            string version,
            out string majorMinor, out string build)
        {
            string minor, revision;
            ParseVersion(version, out majorMinor, out minor, out build, out revision);
            majorMinor += _VersionPartsSeparator + minor;
        }
        #endregion
    }
}
