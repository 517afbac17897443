using System;

namespace Caltavex {
    /// <summary>
    /// Caltavex.Vendetta assemblies version data.
    /// </summary>
    /// <remarks>
    /// When updating the version values, update their assembly version.
    /// (Not the old match-pattern of the file version)
    /// </remarks>
    internal static class AssemblyVersions {
        /// <summary>
        /// Version of the Description project assemblies.
        /// </summary>
        public const string Description = "3.4.9726.0";

        /// <summary>
        /// Version of the Caltavex Data Protector SPTs.
        /// </summary>
        public const string SDK = "3.4.9726.0";

        /// <summary>
        /// Version of the Personal project assemblies.
        /// </summary>
        public const string Personal = "1.0.12839.0";

        /// <summary>
        /// Version of the StressLab project assemblies.
        /// </summary>
        public const string StressLab = "3.4.9726.0";

        /// <summary>
        /// Version of the Protester project's Server assemblies.
        /// </summary>
        public const string ProtesterServer = "3.4.9726.0";

        /// <summary>
        /// Version of the Protester project's client assemblies.
        /// </summary>
        public const string ProtesterClient = "3.4.20000.0";

        /// <summary>
        /// Version of the Reporting project assemblies.
        /// </summary>
        public const string Reporting = "1.0.1442.0";

        #region Common stuff
        /// <summary>
        /// Used both to split the version and to rejoin major and minor, so the two overloads stay
        /// consistent.
        /// </summary>
        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Splits a four-part version string into its parts as text, without checking that they are
        /// numbers. For "3.4.9726.0" the parts are "3", "4", "9726" and "0". A null version throws
        /// ArgumentNullException.
        /// </summary>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision) {
            if (version == null) throw new ArgumentNullException("version");

            string[] versionParts = version.Split(_VersionPartsSeparator);

            // An empty part still counts, so "3..9726.0" passes, while "3.4.9726" or
            // "3.4.9726.0.1" throws ArgumentException.
            if (versionParts.Length != 4) {
                throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
            }

            //
            // Q: Should I validate these are actually integers?
            // A: Yes, but only assemblies calling this method should.
            //

            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }

        /// <summary>
        /// Returns major and minor joined back with the separator, plus the build part. For
        /// "1.0.12839.0" this gives "1.0" and "12839"; the revision is dropped.
        /// </summary>
        public static void ParseVersion(string version, out string majorMinor, out string build) {
            string major, minor, revision;
            ParseVersion(version, out major, out minor, out build, out revision);

            // Adding a char to a string appends the character itself, not its numeric code, so the
            // result is "1.0" rather than a number.
            majorMinor = major + _VersionPartsSeparator + minor;
        }
        #endregion
    }
}
