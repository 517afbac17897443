using System;

namespace Caltavex
{
	/// <summary>
	/// A static class containing static string versions of local assemblies.
	/// </summary>
	internal static class AssemblyVersions
	{
		/// <summary>
		/// Description assembly version.
		/// The version is of the format [major-version].[minor-version].[build].[revision].
		/// </summary>
		public const string Description = "3.4.9726.0";

		/// <summary>
		/// SDK assembly version.
		/// The version is of the format [major-version].[minor-version].[build].[revision].
		/// </summary>
		public const string SDK = "3.4.9726.0";

		/// <summary>
		/// Personal PC assembly version.
		/// The version is of the format [major-version].[minor-version].[build].[revision].
		/// </summary>
		public const string Personal = "1.0.12839.0";

		/// <summary>
		/// Stresslab assembly version.
		/// The version is of the format [major-version].[minor-version].[build].[revision].
		/// </summary>
		public const string StressLab = "3.4.9726.0";

		/// <summary>
		/// Protester Server assembly version.
		/// The version is of the format [major-version].[minor-version].[build].[revision].
		/// </summary>
		public const string ProtesterServer = "3.4.9726.0";

		/// <summary>
		/// Protester Client assembly version.
		/// The version is of the format [major-version].[minor-version].[build].[revision].
		/// </summary>
		public const string ProtesterClient = "3.4.20000.0";

		/// <summary>
		/// Reporting assembly version.
		/// The version is of the format [major-version].[minor-version].[build].[revision].
		/// </summary>
		public const string Reporting = "1.0.1442.0";

		/// <summary>
		/// Version number parts separator.
		/// </summary>
		private const char _VersionPartsSeparator = '.';

		/// <summary>
		/// Separates the version to its major, minor, build and revision parts.
		/// </summary>
		public static void ParseVersion( string version, out string major, out string minor, out string build, out string revision )
		{
			// Null is rejected before Split so the caller gets an ArgumentNullException naming
			// "version" instead of a NullReferenceException.
			if ( null == version )
			{
				throw new ArgumentNullException("version");
			}

			// Split keeps empty entries, so an empty string yields one part and a trailing dot
			// adds an empty part; both count toward the four.
			string[] oVersionParts = version.Split(_VersionPartsSeparator);

			// Only the count of parts is checked, so empty or non-numeric parts such as "3..x.0"
			// pass through unchanged.
			if (oVersionParts.Length != 4)
			{
				throw new ArgumentException (
					string.Format(
					    "input version ({0}) is not of the format 'major.minor.build.revision'",
						version),
					"version");
			}

			major = oVersionParts[0];
			minor = oVersionParts[1];
			build = oVersionParts[2];
			revision = oVersionParts[3];
		}

		/// <summary>
		/// Parses the given version to finstance [major].[minor] and build numbers only.
		/// </summary>
		/// <example>
		/// For version "3.4.1234.0" it will return [majorMinor] = "3.4" and [build] = "1234" only.
		/// </example>
		public static void ParseVersion(string version, out string majorMinor, out string build)
		{
			string major, minor, revision;

			// The revision part is parsed only to validate the format and is then discarded.
			ParseVersion(version, out major, out minor, out build, out revision);

			// The char separator is appended as text, so "3.4.9726.0" gives "3.4" rather than a
			// numeric sum; the four-part overload has already thrown on null or a part count other
			// than four.
			majorMinor = major + _VersionPartsSeparator + minor;
		}
	}
}
