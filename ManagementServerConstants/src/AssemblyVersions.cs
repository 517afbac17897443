/*
 * Splits dotted four-part version strings into their parts and holds constant version strings for
 * several components. The two-output overload calls the four-output one and rejoins major and
 * minor with the same separator.
 */
namespace Caltavex
{
    internal static class AssemblyVersions
    {
        public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
		{
			if (version == null)
			{
				throw new System.ArgumentNullException ("version");
			}
			
			// Empty entries are kept, so "3.4..0" yields four parts with an empty build and passes
			// the count check.
			string[] versionParts = version.Split (_VersionPartsSeparator);
			// Any other count is rejected, such as three parts from "3.4.9726".
			if (versionParts.Length != 4)
			{
				throw new System.ArgumentException(
					string.Format("input version ({0}) is not of the format 'major.minor.build.revision'",
					              version),
					"version");
			}
			
			major = versionParts [0];
			minor = versionParts [1];
			build = versionParts [2];
			revision = versionParts [3];
		} // ParseVersion
        
        public static void ParseVersion(string version, 
                                        out string majorMinor, 
                                        out string build)
        {
            string major, minor, revision;
            
            ParseVersion (version, out major, out minor, out build, out revision);
            
            // For "3.4.9726.0" this gives majorMinor "3.4" and build "9726"; revision is
            // discarded.
            majorMinor = string.Concat(major,
                                       _VersionPartsSeparator, 
                                       minor);
        } // ParseVersion
        
        public const string Description = "3.4.9726.0";
        
        public const string SDK = "3.4.9726.0";
        
        public const string Personal = "1.0.12839.0";
        
        public const string StressLab = "3.4.9726.0";
            
        public const string ProtesterServer = "3.4.9726.0";
            
        public const string ProtesterClient = "3.4.20000.0";
            
        public const string Reporting = "1.0.1442.0";
            
        /// <summary>
        /// Used both to split and to rejoin.
        /// </summary>
        const char _VersionPartsSeparator = '.';
        
    } // class AssemblyVersions
}
