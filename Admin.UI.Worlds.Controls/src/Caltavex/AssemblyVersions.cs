namespace Caltavex
{
	#region Using Directives
	using System;
	#endregion Using Directives

	internal static class AssemblyVersions {
		// version 3.4.9726
		public const string Description = "3.4.9726.0";
		public const string SDK = "3.4.9726.0";
		public const string Personal = "1.0.12839.0";
		public const string StressLab = "3.4.9726.0";
		public const string ProtesterServer = "3.4.9726.0";
		public const string ProtesterClient = "3.4.20000.0";
		public const string Reporting = "1.0.1442.0";

		private const char _VersionPartsSeparator = '.';

		/// <summary>
		/// Parses the given version
		/// </summary>
		/// <param name="version">The version.</param>
		/// <param name="major">Output - the major version.</param>
		/// <param name="minor">Output - the minor version.</param>
		/// <param name="build">Output - the build version.</param>
		/// <param name="revision">Output - the revision version.</param>
		///
		/// <exception cref="T:System.ArgumentNullException">
		/// version is null</exception>
		/// <exception cref="T:System.ArgumentException">
		/// version is not of the format 'major.minor.build.revision'</exception>
		public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision) {
			// validate input
			if (version == null)
				throw new ArgumentNullException("version");
			// Split keeps empty entries and checks no digits, so "1..2.3" passes with an empty
			// minor part and "a.b.c.d" passes too.
			string[] versionParts = version.Split(_VersionPartsSeparator);
			// Exactly four parts are required, so "3.4.9726" (three) and "3.4.9726.0.1" (five) are
			// both rejected.
			if (versionParts.Length != 4)
				throw new ArgumentException(string.Format(
					"input version ({0}) is not of the format 'major.minor.build.revision'",
					version),
					"version");

			// extract parts
			major = versionParts[0];
			minor = versionParts[1];
			build = versionParts[2];
			revision = versionParts[3];
		}

		/// <summary>
		/// Parses the given version
		/// </summary>
		/// <param name="version">The version.</param>
		/// <param name="majorMinor">Output - the major and minor version</param>
		/// <param name="build">Output - the build and revision version.</param>
		/// <exception cref="T:System.ArgumentNullException">
		/// version is null</exception>
		/// <exception cref="T:System.ArgumentException">
		/// version is not of the format 'major.minor.build.revision'</exception>
		public static void ParseVersion(string version, out string majorMinor, out string build) {
			string major, minor, revision;

			// Validation happens here, so null or a wrong part count throws the same exceptions as
			// the four-part overload. The revision part is not returned.
			ParseVersion(version, out major, out minor, out build, out revision);

			// combine major and minor parts
			majorMinor = string.Concat(major, _VersionPartsSeparator, minor);
		}
	}
} // End of namespace  Caltavex
