/*
 * Holds fixed four-part version strings for several components. It also splits a
 * 'major.minor.build.revision' string into its parts, returned either as four separate strings or
 * as a combined 'major.minor' plus the build.
 */
using System;


using Caltavex.Common;

namespace Caltavex
{
	internal static class AssemblyVersions
	{
        public const string Description = "3.4.9726.0"; 
        public const string SDK = "3.4.9726.0"; 
        public const string Personal = "1.0.12839.0";
        public const string StressLab = "3.4.9726.0"; 
        public const string ProtesterServer = "3.4.9726.0";  
        public const string ProtesterClient = "3.4.20000.0"; 
        public const string Reporting = "1.0.1442.0";
		
		
		private const Char _VersionPartsSeparator = '.';
		

		public static void ParseVersion(	String version,
											out String major,
											out String minor,
											out String build,
											out String revision)
		{
			if (null == version)
			{
				throw new ArgumentNullException("version");
			}

			String[] versionParts = version.Split(_VersionPartsSeparator);

			// Splitting on '.' must yield exactly four parts, so "3.4.9726" (three parts) throws,
			// while empty parts such as "3..9726.0" pass through as empty strings.
			if (4 != versionParts.Length)
			{
				throw new ArgumentException(String.Format("input version ({0}) is not of the format 'major.minor.build.revision'",version),"version");
			}

			major = versionParts[0];
			minor = versionParts[1];
			build = versionParts[2];
			revision = versionParts[3];
		}

		public static void ParseVersion(	String version,
											out String majorMinor,
											out String build)
		{
			String major, minor, revision;

			ParseVersion(version, out major, out minor, out build, out revision);

			// For "3.4.9726.0" this gives majorMinor "3.4" and build "9726", and the revision is
			// discarded.
			majorMinor = String.Concat(major,_VersionPartsSeparator,minor);
		}
	}
}
