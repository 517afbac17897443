/*
 * Holds fixed four-part version strings and splits such a string on '.' into its parts. The
 * two-output ParseVersion calls the four-output one and joins major and minor back together.
 */
#region Using Directives

using System;

#endregion

namespace Caltavex
{
	static class AssemblyVersions 
	{
		public const string Description     = "3.4.9726.0";
		public const string SDK	            = "3.4.9726.0";
		public const string Personal        = "1.0.12839.0";
        public const string StressLab       = "3.4.9726.0";
        public const string ProtesterServer = "3.4.9726.0";
        public const string ProtesterClient = "3.4.20000.0";
        public const string Reporting       = "1.0.1442.0";
        
        const char _VersionPartsSeparator   = '.';

        #region ParseVersion
        
        /// <summary>
        /// Parts are returned as text and are not checked for digits, so "a.b.c.d" is accepted.
        /// </summary>
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            string[] parts = version.Split(_VersionPartsSeparator);
		
            // Exactly four parts are required: "3.4" or "1.2.3.4.5" throws, while "1..3.4" passes
            // with an empty minor.
            if (4 != parts.Length)
            {
                throw new ArgumentException(
                    $"input version ({ version }) is not of the format 'major.minor.build.revision'",
                    "version");
            }

            major = parts[0];
            minor = parts[1];
            build = parts[2];
            revision = parts[3];
        }

        public static void ParseVersion(string version, out string majorMinor, out string build)
        {
            string major;
            string minor;
            string revision;
            ParseVersion(version, out major, out minor, out build, out revision);

            // For "3.4.9726.0" this gives majorMinor "3.4" and build "9726", and the revision is
            // dropped.
            majorMinor = major + _VersionPartsSeparator + minor;
        }
        #endregion

    }

}
