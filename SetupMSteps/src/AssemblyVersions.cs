/*
 * Holds fixed four-part version strings for several products and splits a
 * "major.minor.build.revision" string into its parts, with the two-output overload reusing the
 * four-output one and rejoining major and minor with the same separator.
 */
using System;
namespace Caltavex
{
    internal static class AssemblyVersions
    {

        #region Const
        public const string Description = "3.4.9726.0";
        public const string SDK = "3.4.9726.0";
        public const string Personal = "1.0.12839.0";
        public const string StressLab = "3.4.9726.0";
        public const string ProtesterServer = "3.4.9726.0";
        public const string ProtesterClient = "3.4.20000.0";
        public const string Reporting = "1.0.1442.0";
        #endregion Const

        #region Methods

        #region public
        /// <summary>
        /// Throws ArgumentNullException for null input. Any string that does not split into exactly
        /// four parts throws ArgumentException.
        /// </summary>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }
            string[] versionParts = version.Split( _VersionPartsSeparator);

            // Split keeps empty parts, so "3.4..0" passes with an empty build, while "3.4.9726"
            // (three parts) or "1.2.3.4.5" (five) throws.
            if (versionParts.Length != 4)
            {
                throw new ArgumentException(String.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
            }

            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }

        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major, minor, rev;
            ParseVersion(version, out major, out minor, out build, out rev);
            // For "3.4.9726.0" this gives majorMinor "3.4" and build "9726"; the revision is read
            // but dropped.
            majorMinor = major +_VersionPartsSeparator + minor;
        }
        #endregion public
        #endregion Methods

        #region Fields
        private const char _VersionPartsSeparator = '.';
        #endregion Fields
    }
}
