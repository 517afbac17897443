namespace Caltavex
{
	using System;

	/// <summary>
	/// Represents the versions of the assemblies in this assemblies set.
	/// </summary>
	internal static class AssemblyVersions
	{
		/// <summary>
		/// The Description version of API's assemblies in this <see cref="AssemblyVersions" /> class.
		/// </summary>
		public const string Description = "3.4.9726.0";

		/// <summary>
		/// The SDK version of API's assemblies in this <see cref="AssemblyVersions" /> class.
		/// </summary>
		public const string SDK = "3.4.9726.0";

		/// <summary>
		/// The Personal version of API's assemblies in this <see cref="AssemblyVersions" /> class.
		/// </summary>
		public const string Personal = "1.0.12839.0";

		/// <summary>
		/// The StressLab version of API's assemblies in this <see cref="AssemblyVersions" /> class.
		/// </summary>
		public const string StressLab = "3.4.9726.0";

		/// <summary>
		/// The ProtesterServer API version of API's assemblies in this <see cref="AssemblyVersions" /> class.
		/// </summary>
		public const string ProtesterServer = "3.4.9726.0";

		/// <summary>
		/// The ProtesterClient device protocol version compatibility of API's assemblies in this <see cref="AssemblyVersions" /> class.
		/// </summary>
		public const string ProtesterClient = "3.4.20000.0";

		/// <summary>
		/// The Reporting level of API's assemblies in this <see cref="AssemblyVersions" /> class.
		/// </summary>
		public const string Reporting = "1.0.1442.0";

		/// <summary>
		/// Separator of version build numbers used in version strings.
		/// </summary>
		private const char _VersionPartsSeparator = '.';

		/// <summary>
		/// Parses a string that represents the version of an assembly (of the form &quot;Major.Minor.Build.Revision&quot;) and returns the version parts.
		/// </summary>
		/// <param name="version">
		/// The version string to parse.
		/// </param>
		/// <param name="major">
		/// The major version part of the version string.
		/// </param>
		/// <param name="minor">
		/// The minor version part of the version string.
		/// </param>
		/// <param name="build">
		/// The build version part of the version string.
		/// </param>
		/// <param name="revision">
		/// The revision version part of the version string.
		/// </param>
		public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
		{
			// Checked first because Split on a null string would throw a NullReferenceException
			// instead of an argument error naming the parameter.
			if (version == null)
			{
				throw new ArgumentNullException("version");
			}

			// Split keeps empty entries, so "3..9726.0" still gives four parts and passes the
			// count check, yielding an empty minor. Parts are not checked to be numeric.
			string[] parts = version.Split(AssemblyVersions._VersionPartsSeparator);
			// Exactly four parts are required: "3.4.9726" (three) and "3.4.9726.0.1" (five) both
			// throw, and an empty string splits into one part and also throws.
			if (parts.Length != 4)
			{
				throw new ArgumentException(
					string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version),
					"version");
			}

			// Parts are returned as text, unchanged, so leading zeros or spaces survive.
			major = parts[0];
			minor = parts[1];
			build = parts[2];
			revision = parts[3];
		}


		/// <summary>
		/// Parses a string that represents the version of an assembly (of the form &quot;Major.Minor.Build.Revision&quot;) and returns the version majorMinor part and the build.
		/// </summary>
		/// <param name="version">
		/// The version string to parse.
		/// </param>
		/// <param name="majorMinor">
		/// The major-minor version part of the version string (separated by a '.').
		/// </param>
		/// <param name="build">
		/// The build version part of the version string (major.minor.build.revision).
		/// </param>
		public static void ParseVersion(string version, out string majorMinor, out string build)
		{
			string major, minor, revision;
			// Validation and errors come from the four-part overload; revision is read but
			// discarded.
			ParseVersion(version, out major, out minor, out build, out revision);

			// The separator is a char, so the + chain uses string concatenation of its character:
			// "3.4.9726.0" gives majorMinor "3.4" and build "9726".
			majorMinor = major + AssemblyVersions._VersionPartsSeparator + minor;
		}
	}
}
