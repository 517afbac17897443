/*
 * Holds fixed version strings for the product's assemblies and splits such strings into their
 * dot-separated parts. The four-part ParseVersion does all splitting and checking. The two-part
 * overload calls it and rejoins major and minor with the same separator.
 */
using System;
using System.Reflection;

namespace Caltavex
{
	/// <summary>
	/// Use this class to override assembly version of related assemblies
	/// This will cause all assemblies that are marked with the
	/// AssemblyVersionAttribute to have this version.
	/// By having all assemblies with a fixed version, ensures correct versioning
	/// between assemblies when one calls another.
	/// </summary>
	internal static class AssemblyVersions
	{
		/* DPP Description */
		///<summary>Description package build</summary>
		public const string Description = "3.4.9726.0";

		/* SDK */
		///<summary>SDK related builds (should be set according to SDK versions)</summary>
		public const string SDK                = "3.4.9726.0";

		/* Caltavex Personal */
		/// <summary>
		/// Personal build
		/// </summary>
		public const string Personal = "1.0.12839.0";

		/* Caltavex StressLab */
		///<summary>
		/// StressLab build
		///</summary>
		public const string StressLab          = "3.4.9726.0";

		/* Caltavex Protester */
		///<summary>Protester Server</summary>
		public const string ProtesterServer    = "3.4.9726.0";

		///<summary>Protester Client</summary>
		public const string ProtesterClient    = "3.4.20000.0";

		/* Caltavex Reporting */
		///<summary>
		/// Reporting build
		///</summary>
		public const string Reporting          = "1.0.1442.0";

		#region Helpers

		/// <summary>
		/// This one character both splits versions and rejoins major and minor, so the two
		/// overloads always agree on the format.
		/// </summary>
		private const char _VersionPartsSeparator = '.';

		/// <summary>
		/// Splits assembly version into all its parts.
		/// The version must be of the format 'major.minor.build.revision'.
		/// Example of valid input: '3.4.1650.9639'
		/// </summary>
		/// <param name="version">The assembly version</param>
		/// <param name="major">output major version</param>
		/// <param name="minor">output minor version</param>
		/// <param name="build">output build version</param>
		/// <param name="revision">output revision version</param>
		public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
		{
			if (version == null) {
				throw new ArgumentNullException("version");
			}

			// Split keeps empty parts, so '3.4..0' passes with an empty build. '3.4.1650' (three
			// parts) or '1.2.3.4.5' (five parts) throws. The parts are not checked to be numeric.
			var parts = version.Split(_VersionPartsSeparator);
			if (parts.Length != 4) {
				throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
			}

			// The out parameters are assigned only after both checks pass, so a caller that
			// catches the exception gets no parts.
			major = parts[0];
			minor = parts[1];
			build = parts[2];
			revision = parts[3];
		}

		/// <summary>
		/// Splits the assembly version into major-minor part and build part.
		/// The version must be of the format 'major.minor.build.revision'.
		/// Example of valid input: '3.4.1650.9639'
		/// </summary>
		/// <param name="version">The assembly version.</param>
		/// <param name="majorMinor">The part dedicated to major-minor.</param>
		/// <param name="build">The part dedicated to build.</param>
		public static void ParseVersion(string version, out string majorMinor, out string build)
		{
			string major;
			string minor;
			string revision;
			// The null and format checks come from the four-part overload, and the revision it
			// returns is discarded.
			ParseVersion(version, out major, out minor, out build, out revision);

			// Example: '3.4.1650.9639' gives majorMinor '3.4' and build '1650'. Adding a char to a
			// string appends the character itself, not its numeric code.
			majorMinor = major + _VersionPartsSeparator + minor;
		}
		#endregion //Helpers
	}
}
