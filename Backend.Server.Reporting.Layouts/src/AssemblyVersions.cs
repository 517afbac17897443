using System;
// ReSharper disable once CheckNamespace
namespace Caltavex
{
    /// <summary>
    /// constants given by the Build system (see Backend.Build\AssemblyVersions.bat).
    /// </summary>
    internal static class AssemblyVersions
    {
        
        public const String Description = "3.4.9726.0";
    
        public const String SDK = "3.4.9726.0";
    
        public const String Personal = "1.0.12839.0";
    
        public const String StressLab = "3.4.9726.0";
        
        public const String ProtesterServer = "3.4.9726.0";
        
        public const String ProtesterClient = "3.4.20000.0";
 
        public const String Reporting = "1.0.1442.0";

        /// <summary>
        /// the separator char used between version parts (for example in '1.3.569.0' '.' is the separator.
        /// </summary>
        private const Char _VersionPartsSeparator = '.';

        /// <summary>
        /// parses a 4-part version string (of the format "1.3.0.0") to 4 strings.
        /// </summary>
        /// <param name="version">input version string.</param>
        /// <param name="major">the major component.</param>
        /// <param name="minor">the minor component.</param>
        /// <param name="build">the build component.</param>
        /// <param name="revision">the revision component.</param>
        public static void ParseVersion(String version, out String major, out String minor, out String build, out String revision)
        {
            // Checked first so a null input gives ArgumentNullException instead of failing inside
            // Split.
            if (version == null)
                throw new ArgumentNullException("version");

            String[] versionComponents = version.Split(_VersionPartsSeparator);
            // Exactly four parts are required, so "1.3.0" and "1.3.0.0.1" both throw. Split keeps
            // empty entries, so "1..0.0" passes with an empty minor. Parts are never checked to be
            // numeric.
            if (versionComponents.Length != 4)
                throw new ArgumentException(String.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");

            major = versionComponents[0];
            minor = versionComponents[1];
            build = versionComponents[2];
            revision = versionComponents[3];
        }

        /// <summary>
        /// parses a 4-part version string (of the format "1.3.0.0") to 2 strings.
        /// </summary>
        /// <param name="version">input version string.</param>
        /// <param name="majorMinor">the major and minor version components joined by a '.'.</param>
        /// <param name="build">the build component.</param>
        public static void ParseVersion(String version, out String majorMinor, out String build)
        {
            String parsedMajor, parsedMinor, parsedRevision;
            ParseVersion(version, out parsedMajor, out parsedMinor, out build, out parsedRevision);
            // For "3.4.9726.0" this yields majorMinor "3.4" and build "9726". The revision is
            // parsed only so the format gets checked, then dropped.
            majorMinor = parsedMajor + _VersionPartsSeparator + parsedMinor;
        }
    }
}
