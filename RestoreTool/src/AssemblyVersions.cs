namespace Caltavex {

    using System;

    /// <summary>
    /// Version strings used for assembly attributes. Each value must keep the four-part
    /// major.minor.build.revision form, because ParseVersion rejects any other number of parts.
    /// </summary>
    internal static class AssemblyVersions {

        /// <summary>
        /// Used for resource description - matches SDK.
        /// </summary>
        public const string Description = "3.4.9726.0";

        /// <summary>
        /// Used for Framework and Common assemblies.
        /// </summary>
        public const string SDK = "3.4.9726.0";

        /// <summary>
        /// Used for Personal and PersonalLauncher assemblies.
        /// </summary>
        public const string Personal = "1.0.12839.0";

        /// <summary>
        /// Used for StressLab assemblies (e.g., Console.exe, GUI.exe).
        /// </summary>
        public const string StressLab = "3.4.9726.0";

        /// <summary>
        /// Used for ProtectServer assembly (e.g., ServerService.exe).
        /// </summary>
        public const string ProtesterServer = "3.4.9726.0";

        /// <summary>
        /// Used for Client assembly (e.g., Client.exe).
        /// </summary>
        public const string ProtesterClient = "3.4.20000.0";

        /// <summary>
        /// Used for Reporting and Utilities.
        /// </summary>
        public const string Reporting = "1.0.1442.0";

        #region version string manipulation

        private const char _VersionPartsSeparator = '.';

        /// <summary>
        /// Splits on '.' only and needs exactly four parts. For example, "1.2.3" throws, and so
        /// does "1.2.3.4.5". The parts are returned as text and are not checked to be numeric, so
        /// "a.b.c.d" passes.
        /// </summary>
        public static void ParseVersion(string version, out string major, out string minor,
            out string build, out string revision) {

            if(version == null) {
                throw new ArgumentNullException("version");
            }
            string[] versionParts = version.Split(_VersionPartsSeparator);
            if(versionParts.Length != 4) {
                throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
            }
            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }

        /// <summary>
        /// Joins the first two parts and drops the revision. For example, "3.4.9726.0" gives
        /// majorMinor "3.4" and build "9726".
        /// </summary>
        public static void ParseVersion(string version, out string majorMinor,
            out string build) {

            string minor;
            string dummy;
            ParseVersion(version, out majorMinor, out minor, out build, out dummy);
            majorMinor = majorMinor + _VersionPartsSeparator + minor;
        }

        #endregion
    }
}
