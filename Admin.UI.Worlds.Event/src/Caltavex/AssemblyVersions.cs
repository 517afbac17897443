using System;

namespace Caltavex
{
	/// <summary>
	/// given all of the projects' versions.  used to set the file versions in the setup projects.
	/// 
	/// each project besides Description and SDK have its own prefix because it is their .net assembly version, and if
	/// it is different from another .net assembly you are using - it must have a different name
	/// </summary>
	internal static class AssemblyVersions
	{
		public const string Description				= "3.4.9726.0";
		public const string SDK					= "3.4.9726.0";
		public const string Personal				= "1.0.12839.0";
		/// <summary>
		/// These share Description's value, so changing Description changes them too.
		/// </summary>
		public const string StressLab				= Description;
		public const string ProtesterServer		= Description;


		public const string ProtesterClient		= "3.4.20000.0";

		public const string Reporting				= "1.0.1442.0";

		#region ParseVersion

		const char	_VersionPartsSeparator = '.';

		/// <summary>
		/// given string of the format(@"^(\d+)\.(\d+)\.(\d+)\.(\d+)") it extracts each part
		/// </summary>
		public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
		{
			if (version == null)
				throw new ArgumentNullException("version");

			string[] versionNumbers = version.Split(_VersionPartsSeparator);

			// Parts are not checked for digits, and empty parts are kept, so "3..1.0" passes with
			// an empty minor, while "3.4.9726" throws.
			if (versionNumbers.Length != 4)
				throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
			
			major		= versionNumbers[0];
			minor		= versionNumbers[1];
			build		= versionNumbers[2];
			revision	= versionNumbers[3];
		}

		/// <param name="version">must be of the format "major.minor.build.revision"</param>
		public static void ParseVersion(string version, out string majorMinor, out string build)
		{
			string major, minor, revision;
			
			// The revision is parsed only to validate the format and is then dropped.
			ParseVersion(version, out major, out minor, out build, out revision);
		
			// e.g. "3.4.9726.0" gives majorMinor "3.4" and build "9726". The char separator is
			// appended as text, not added as a number, because the left operand is a string.
			majorMinor = major + _VersionPartsSeparator + minor;
		}


		#endregion
	}
}
