using System;

namespace Caltavex
{
	internal static class AssemblyVersions
	{
		// ATTENTION when updating versions:
		//
		// It is *Descriptions*.
		// DO NOT add formal version numbers to fields unless a genuine need
		// arises to increment the major and minor versions.

		public	const string Description		= "3.4.9726.0";
		public	const string SDK				= "3.4.9726.0";
		public	const string Personal			= "1.0.12839.0";
		public	const string StressLab			= "3.4.9726.0";
		public	const string ProtesterServer	= "3.4.9726.0";
		public	const string ProtesterClient	= "3.4.20000.0";
		public	const string Reporting			= "1.0.1442.0";

		/// <summary>
		/// Used both to split a version and to rebuild majorMinor, so the two overloads stay
		/// consistent.
		/// </summary>
		private const char	_VersionPartsSeparator	= '.';

		/// <summary>
		/// Breakdown of a version number in "major.minor.build.revision" format into its components.
		/// </summary>
		/// <remarks>
		/// Throws ArgumentException if the input is malformed.
		/// </remarks>
		public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
		{
			if (version == null)
				throw new ArgumentNullException("version");

			string[] parts = version.Split(_VersionPartsSeparator);
			// Requires exactly four parts, so "3.4.9726" and "3.4.9726.0.1" are both rejected.
			// Parts are not trimmed or checked as numbers, and empty parts pass, as in "1..2.3".
			if (parts.Length != 4)
				throw new ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");

			major		= parts[0];
			minor		= parts[1];
			build		= parts[2];
			revision	= parts[3];
		}

		/// <summary>
		/// Breakdown of a version number in "major.minor.build.revision" format into a major-minor number and build.
		/// </summary>
		/// <remarks>
		/// Throws ArgumentException if the input is malformed.
		/// </remarks>
		public static void ParseVersion(string version, out string majorMinor, out string build)
		{
			string	minor;
			string	revision;

			ParseVersion(version, out majorMinor, out minor, out build, out revision);
			// Rejoins the first two parts with the same separator, so "3.4.9726.0" yields
			// majorMinor "3.4" and build "9726"; minor and revision are dropped.
			majorMinor = majorMinor + _VersionPartsSeparator + minor;
		}
	} //AssemblyVersions
}
