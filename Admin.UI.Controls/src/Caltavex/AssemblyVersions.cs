using System;

namespace Caltavex
{
	/// <summary>
	///  Utility class for modules (dlls) that need to read access to assembly version constants
	/// </summary>
	internal static class AssemblyVersions
	{
		/// <summary>
		/// version for .NET AssemblyInfo.cs public constant
		/// </summary>
		public const string Description = "3.4.9726.0";

		/// <summary>
		/// version for .NET AssemblyInfo.cs public constant
		/// </summary>
		public const string SDK = "3.4.9726.0";

		/// <summary>
		/// version for .NET AssemblyInfo.cs public constant
		/// </summary>
		public const string Personal = "1.0.12839.0";

		/// <summary>
		/// version for .NET AssemblyInfo.cs public constant
		/// </summary>
		public const string StressLab = "3.4.9726.0";

		/// <summary>
		/// version for .NET AssemblyInfo.cs public constant
		/// </summary>
		public const string ProtesterServer = "3.4.9726.0";

		/// <summary>
		/// version for .NET AssemblyInfo.cs public constant
		/// </summary>
		public const string ProtesterClient = "3.4.20000.0";

		/// <summary>
		/// version for .NET AssemblyInfo.cs public constant
		/// </summary>
		public const string Reporting = "1.0.1442.0";

		/// <summary>
		/// baseline marker for parsing version string parts
		/// </summary>
		const char _VersionPartsSeparator = '.';

		/// <summary>
		/// breaks a version string to its atomic parts (based on the regular "major.minor.build.revision" pattern)
		/// </summary>
		/// <exception cref="System.ArgumentNullException">version is a null reference</exception>
		/// <exception cref="System.ArgumentException">version is not structured as expected</exception>
		public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
		{
			if (version == null)
				throw new ArgumentNullException("version");

			// Empty parts are kept, so "3..9726.0" still passes as four parts with an empty minor.
			string[] parts = version.Split(_VersionPartsSeparator);

			// Exactly four parts are required; "3.4.9726" (three) or "3.4.9726.0.1" (five) throws.
			if (parts.Length != 4)
				throw new ArgumentException(
					String.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version),
					"version"
					);

			// Parts are returned as text without any numeric check, so "a.b.c.d" is accepted.
			major = parts[0];
			minor = parts[1];
			build = parts[2];
			revision = parts[3];
		}

		/// <summary>
		/// breaks a version string to its 2 logical parts : "major.minor" and "build.revision" (based on the regular "major.minor.build.revision" pattern)
		/// </summary>
		/// <exception cref="System.ArgumentNullException">version is a null reference</exception>
		/// <exception cref="System.ArgumentException">version is not structured as expected</exception>
		public static void ParseVersion(string version, out string majorMinor, out string build)
		{
			string revision, minor, major;
			// Only the build part is passed out; the revision is parsed but dropped, so
			// "3.4.9726.0" gives build "9726" and no trace of the trailing "0".
			ParseVersion(version, out major, out minor, out build, out revision);
			// The separator is a char, so adding it to a string concatenates its text, not its
			// numeric code: "3" + '.' + "4" gives "3.4".
			majorMinor = major + _VersionPartsSeparator + minor;
		}
	}
}
