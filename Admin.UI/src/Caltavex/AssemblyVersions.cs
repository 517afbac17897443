using System;
namespace Caltavex
{
	/// <summary>
	/// A whole bunch of things for versioning that need to be XML friendly...
	/// </summary>
	internal static class AssemblyVersions {
		//use this for your version, so it will be looked like this
		//1.0.536.0
		//and not like this
		//1.0.1030.26583-cws_launcher-synchro_user_lang_family
		///<example>
		///<code>
		///public const string WindowsDriver = "1.0.536.0";
		///</code>
		///</example>
		public const string Description = "3.4.9726.0";

		public const string SDK = "3.4.9726.0";

		public const string Personal = "1.0.12839.0";

		public const string StressLab = "3.4.9726.0";

		public const string ProtesterServer = "3.4.9726.0";

		public const string ProtesterClient = "3.4.20000.0";

		public const string Reporting = "1.0.1442.0";

		private const char _VersionPartsSeparator = '.';

		/// <summary>
		/// Parses a fully qualified version to a major, minor, build and revision parts.
		/// The parts are splitted by '.'
		/// </summary>
		/// <param name="version">The version to split</param>
		/// <param name="major">The major version</param>
		/// <param name="minor">The minor version</param>
		/// <param name="build">The build version</param>
		/// <param name="revision">The revision version</param>
		/// <exception cref="System.ArgumentNullException">Thrown when version is null</exception>
		/// <exception cref="System.ArgumentException">Thrown when version is not of the format 'major.minor.build.revision'</exception>
		public static void ParseVersion(string version, 
			out string major, 
			out string minor, 
			out string build, 
			out string revision){

			// Only null is rejected here; an empty string splits into one part and fails the
			// four-part check below.
			if (version == null) {
				throw new ArgumentNullException("version");
			}
			string[] versionParts = version.Split(_VersionPartsSeparator);
			// Exactly four parts are required. "3.4.9726.0" gives major "3", minor "4", build
			// "9726", revision "0". The parts are not checked to be numeric, so "1..2.3" passes
			// with an empty minor.
			if (versionParts.Length != 4) {
				throw new ArgumentException(
					String.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version),
					"version");
			}
			
			major = versionParts[0];
			minor = versionParts[1];
			build = versionParts[2];
			revision = versionParts[3];
		}

		/// <summary>
		/// Parses a fully qualified version to a major.minor, build parts.
		/// The parts are splitted by '.'
		/// </summary>
		/// <param name="version">The version to split</param>
		/// <param name="majorMinor">The major.minor version</param>
		/// <param name="build">The build version</param>
		/// <exception cref="System.ArgumentNullException">Thrown when version is null</exception>
		/// <exception cref="System.ArgumentException">Thrown when version is not of the format 'major.minor.build.revision'</exception>
		public static void ParseVersion(string version, 
			out string majorMinor, 
			out string build) {

			string major;
			string minor;
			string revision;
			// The revision is parsed only so the format is checked, then dropped.
			ParseVersion(version, out major, out minor, out build, out revision);
			// Rejoins with the same separator, so "3.4.9726.0" gives majorMinor "3.4" and build
			// "9726".
			majorMinor = String.Concat(major, AssemblyVersions._VersionPartsSeparator, minor);
		}
	}
}
