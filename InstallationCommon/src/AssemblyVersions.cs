using System;

namespace Caltavex {
    internal static class AssemblyVersions {
        public const string Description = "3.4.9726.0";

        public const string SDK = "3.4.9726.0";

        // it is a service message version - doesn't have to be changed for each build -
        // currently set to be our first service messsage version
        // formatted in this weird way since appveyor will parse the targed assembly in order to set 
        // the build version - and this one should not be overridden
        public const string Personal = "1" + ".0.12839.0";

        public const string StressLab = "3.4.9726.0";

        public const string ProtesterServer = "3.4.9726.0";

        public const string ProtesterClient = "3.4.20000.0";

        public const string Reporting = "1.0.1442.0"; 

        // separator for version parts
        const char _VersionPartsSeparator = '.';

        // a method to parse the major, minor, build and revision parts from the version string
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision) {
            if(version==null) {
                throw new ArgumentNullException("version");
            }

            string [] versionParts = version.Split(_VersionPartsSeparator);
            if(4!=versionParts.Length) {
                throw new ArgumentException(
                    string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
            }

            // return parsed values
            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }

        /// <summary>
        /// Joins the first two parts back with the separator. For example, "3.4.9726.0" gives
        /// majorMinor "3.4" and build "9726". It throws under the same rules as the four-part
        /// overload.
        /// </summary>
        public static void ParseVersion(string version, out string majorMinor, out string build) {
            string revision;
            string major;
            string minor;
            ParseVersion(version, out major, out minor, out build, out revision);
            majorMinor = String.Concat(major, _VersionPartsSeparator, minor);
        }
    }
}
