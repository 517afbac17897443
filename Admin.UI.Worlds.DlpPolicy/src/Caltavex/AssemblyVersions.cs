/*
 * Holds fixed version strings and splits a dotted version into its parts. The four-output
 * ParseVersion rejects null and any string that does not split into exactly four parts. The
 * two-output overload calls it and rejoins major and minor.
 */
using System;

namespace Caltavex
{
    internal static class AssemblyVersions
    {
        public const String Description = "3.4.9726.0"; 
        public const String SDK = "3.4.9726.0"; 
        public const String Personal = "1.0.12839.0"; 
        public const String StressLab = "3.4.9726.0"; 
        public const String ProtesterServer = "3.4.9726.0"; 
        public const String ProtesterClient = "3.4.20000.0"; 
        public const String Reporting = "1.0.1442.0"; 

        const Char _VersionPartsSeparator = '.';

        public static void ParseVersion(String version, out String major, out String minor, out String build, out String revision)
        {
            if (version == null)
                throw new ArgumentNullException("version");

            string[] versionParts = version.Split(_VersionPartsSeparator);
            // Parts are not checked to be numbers. "3.4" or "1.2.3.4.5" throws, while "..." passes
            // with four empty parts.
            if(versionParts.Length != 4)
                throw new ArgumentException(String.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");

            major = versionParts[0];
            minor = versionParts[1];
            build = versionParts[2];
            revision = versionParts[3];
        }
        public static void ParseVersion(String version, out String majorMinor, out String build)
        {
            string major, minor, revision;
            ParseVersion(version, out major, out minor, out build, out revision);
            // For "3.4.9726.0" this gives majorMinor "3.4" and build "9726". The revision is
            // parsed but dropped.
            majorMinor = String.Concat(major, _VersionPartsSeparator, minor);
        }
    }
}
