using System;

namespace Caltavex {
    ///<summary>
    ///Caltavex SDS2 AssemblyVersions
    ///</summary>
    internal static class AssemblyVersions {
        ///<summary>
        ///Description AssemblyVersions
        ///</summary>
        public const string Description = "3.4.9726.0";

        ///<summary>
        ///SDK AssemblyVersions
        ///</summary>
        public const string SDK = "3.4.9726.0";

        ///<summary>
        ///Personal AssemblyVersions
        ///</summary>
        public const string Personal = "1.0.12839.0";

        ///<summary>
        ///StressLab AssemblyVersions
        ///</summary>
        public const string StressLab = "3.4.9726.0";
		

		///<summary>
        ///ProtesterServer AssemblyVersions
        ///</summary>
        public const string ProtesterServer = "3.4.9726.0";

		///<summary>
        ///ProtesterClient AssemblyVersions
        ///</summary>
        public const string ProtesterClient = "3.4.20000.0";
        
        ///<summary>
        ///Reporting AssemblyVersions
        ///</summary>
        public const string Reporting = "1.0.1442.0";

        ///<summary>
        ///This define control the parts Seperator of the Version 
        ///</summary>
        //It is a char and not a string beacuse Split function get char [] and we wish to avoid creation of 
        //new objects everytime we split a version
        private const char _VersionPartsSeparator = '.';
        /// <summary>
        /// This method receives a version string and returns its version parts.
        /// </summary>
        /// <param name="version">the version string (e.g. 3.4.3455.0 ) to parse
        /// The version string format is Major.Minor.Build.Revision
        /// </param>
        /// <param name="major">the version major</param>
        /// <param name="minor">the version minor</param>
        /// <param name="build">the version build</param>
        /// <param name="revision">the version revision</param>
        /// <exception cref="ArgumentNullException">raised when the version param is NULL</exception>
        /// <exception cref="ArgumentException">raised when the version param is not in a correct format </exception>
        public static void ParseVersion(string version, out string major,
            out string minor, out string build, out string revision) {
            if (version == null) {
                throw new ArgumentNullException("version");
            }
            // Split keeps empty parts, so "3..4.0" yields four parts with an empty minor and
            // passes the length check; no part is checked to be numeric.
            string[] versionParts = version.Split(_VersionPartsSeparator);
            //the version has to be in a 4 point format. e.g. 3.4.3455.0
            if (versionParts.Length != 4) {
                throw new ArgumentException(String.Format(
                    "input version ({0}) is not of the format 'major.minor.build.revision'",
                    version), "version");
            }

            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }

        /// <summary>
        /// Joins major and minor with the same separator, e.g. "3.4.9726.0" gives majorMinor "3.4"
        /// and build "9726"; the revision is dropped.
        /// </summary>
        public static void ParseVersion(string version, out string majorMinor,
            out string build) {
            string major, minor, revision;
            // A null or badly formed version throws here with the same exceptions as the four-part
            // overload.
            ParseVersion(version, out major, out minor, out build, out revision);
            majorMinor = major + _VersionPartsSeparator + minor;
        }
    }
}
