/*
 * Holds fixed version strings and splits dotted four-part versions into their parts, either
 * separately or as major.minor plus build.
 */
namespace Caltavex;

using System;

internal static class AssemblyVersions {
	public const string Description = "3.4.9726.0";
	public const string SDK = "3.4.9726.0";
	public const string Personal = "1.0.12839.0";
	public const string StressLab = "3.4.9726.0";
	public const string ProtesterServer = "3.4.9726.0";
	public const string ProtesterClient = "3.4.20000.0";
	public const string Reporting = "1.0.1442.0";

	private const char _VersionPartsSeparator = '.';

	/// <summary>
	/// Throws ArgumentNullException on null and ArgumentException unless there are exactly four
	/// dot-separated parts; the parts are not checked to be numbers.
	/// </summary>
	public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision) {
		if(version == null) {
			throw new ArgumentNullException("version");
		}
		else {
			string[] strArray = version.Split(_VersionPartsSeparator);
			if(strArray.Length != 4) {
				throw new ArgumentException(string.Format("input version ({0}) is not of the format \'major.minor.build.revision\'", version), "version");
			}
			major = strArray[0];
			minor = strArray[1];
			build = strArray[2];
			revision = strArray[3];
		}
	}

	/// <summary>
	/// Example: "3.4.9726.0" gives majorMinor "3.4" and build "9726"; the revision is discarded.
	/// </summary>
	public static void ParseVersion(string version, out string majorMinor, out string build) {
		ParseVersion(version, out string major, out string minor, out build, out string _);
		majorMinor = major + _VersionPartsSeparator + minor;
	}
}
