using System;

namespace Caltavex
{
    /// <summary>
    /// Used for retrieving the product version: {Major}.{Minor}.{Build} 
    /// </summary>
    internal static class AssemblyVersions
    {
        /// <summary>
        /// All values follow "major.minor.build.revision", so each one must split into exactly four
        /// parts for ParseVersion.
        /// </summary>
        public const string Description     /**/ = "3.4.9726.0";
        public const string SDK             /**/ = "3.4.9726.0";
        public const string Personal        /**/ = "1.0.12839.0";
        public const string StressLab       /**/ = "3.4.9726.0";
        public const string ProtesterServer /**/ = "3.4.9726.0";
        public const string ProtesterClient /**/ = "3.4.20000.0";
        public const string Reporting       /**/ = "1.0.1442.0";
        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Breaks a version string into its version numbers
        /// </summary>
        /// <param name="version">Verion string of the format "major.minor.build.revision"</param>
        /// <param name="major">The extracted major from the version string</param>
        /// <param name="minor">The extracted minor number from the version string</param>
        /// <param name="build">The extracted build number from the version string</param>
        /// <param name="revision">The extracted revision number from the version string</param>
        /// <remarks>An ArgumentException is thrown if the given version is not of the format "major.minor.build.revision"</remarks>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
                throw new ArgumentNullException("version");

            // Parts are not checked as numbers; "3.4.x.0" passes and yields build "x". A trailing
            // dot gives an empty last part.
            string[] parts = version.Split(_VersionPartsSeparator);
            // "3.4.9726" (three parts) or "3.4.9726.0.1" (five parts) is rejected here.
            if (parts.Length != 4)
                throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");

            major = parts[0];
            minor = parts[1];
            build = parts[2];
            revision = parts[3];
        }

        /// <summary>
        /// Breaks a version string into major.minor and build numbers
        /// </summary>
        /// <param name="version">Verion string of the format "major.minor.build.revision"</param>
        /// <param name="majorMinor">The extracted major and minor from the version string separated by a '.'</param>
        /// <param name="build">The extracted build number from the version string</param>
        /// <remarks>An ArgumentException is thrown if the given version is not of the format "major.minor.build.revision"</remarks>
        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            // Null or badly formed input throws from the four-part overload before any out value
            // is used.
            string unused1, unused2, unused3;
            ParseVersion(version, out unused1, out unused2, out build, out unused3);
            // For "3.4.9726.0" this gives majorMinor "3.4" and build "9726"; the revision is
            // dropped.
            majorMinor = unused1 + '.' + unused2;
        }
    }
}
