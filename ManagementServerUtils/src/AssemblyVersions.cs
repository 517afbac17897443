using System;

namespace Caltavex
{
	internal static class AssemblyVersions
	{
		#region Public Constants

		public const string Description = "3.4.9726.0";
		public const string SDK = "3.4.9726.0";
		public const string Personal = "1.0.12839.0";
		public const string StressLab = "3.4.9726.0";
		public const string ProtesterServer = "3.4.9726.0";
		public const string ProtesterClient = "3.4.20000.0";
		public const string Reporting = "1.0.1442.0";

		#endregion Public Constants

		#region Private Fields

		private const char _VersionPartsSeparator = '.';

		#endregion Private Fields

		#region Public Methods

		/// <summary>
		/// Splits on '.' only and keeps each part as a string, so empty or non-numeric parts pass;
		/// "1..2.3" yields minor "". Exactly four parts are required, so "1.2.3" and "1.2.3.4.5"
		/// both throw.
		/// </summary>
		public static void ParseVersion (string version, out string major, out string minor, out string build, out string revision)
		{
			if (version == null)
			{
				throw new ArgumentNullException ("version");
			}
			string[] substrings = version.Split (_VersionPartsSeparator);
			if (substrings.Length != 4)
			{
				throw new ArgumentException (string.Format ("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
			}
			major = substrings[0];
			minor = substrings[1];
			build = substrings[2];
			revision = substrings[3];
		}

		/// <param name="majorMinor">The major and the minor parts of the version in string format 
		///													to be used by an assembly's 'AssemblyVersion' attribute</param>
		/// <param name="build"				>The build part of the version in string format 
		///													to be used by an assembly's 'AssemblyVersion' attribute</param>
		/// <param name="version">an assembly version in the format of 'major.minor.build.revision'. there are no
		///				further validations of the version's contents (e.g. range checking)</param>
		/// <exception cref="ArgumentNullException">when the version is null</exception>
		/// <exception cref="ArgumentException">when the version is not of the format 'major.minor.build.revision'</exception>
		public static void ParseVersion (string version, out string majorMinor, out string build)
		{
			string major, minor, revision;
			ParseVersion (version, out major, out minor, out build, out revision);
			// Rejoins with the same separator, so "3.4.9726.0" gives majorMinor "3.4" and build
			// "9726"; the revision is dropped.
			majorMinor = major + _VersionPartsSeparator + minor;
		}

		#endregion Public Methods
	}
}
