namespace Caltavex
{
	/// <summary>
	/// Version strings for the build. Their values are replaced during the build process.
	/// </summary>
	internal static class AssemblyVersions
	{
        /// <summary>
        /// This is the description of the build.
        /// Currently it is "Internal Build"
        /// </summary>
        public const string Description = "Internal Build";

		/// <summary>
		/// This constant is replaced in the build process with the SDK version
		/// ("ApplicationVersion" setting in the build config, in the form of
		/// x.y.z.w).
		/// </summary>
		public const string SDK = "3.4.6514.17616";

		/// <summary>
		/// This constant is replaced in the build process with the "Personal"
		/// product's version ("PersonalApplicationVersion" setting in the build
		/// config, in the form of x.y.z.w).
		/// </summary>
		public const string Personal = "1.0.12839.0";
		
		/// <summary>
		/// This constant is replaced in the build process with the StressLab
		/// version (the SDK version + "." + personal version).
		/// </summary>
		public const string StressLab = "3.4.6514.17616";

		/// <summary>
		/// This constant is replaced in the build process with the Protector 
		/// server version (SDK version).
		/// </summary>
		public const string ProtesterServer = "3.4.6514.17616";
		
		/// <summary>
		/// This constant is replaced in the build process with the Protector 
		/// client version ("ClientApplicationVersion" setting in the build 
		/// config).
		/// </summary>
		public const string ProtesterClient = "3.4.20000.0";

		/// <summary>
		/// This constant is replaced in the build process with the Reporting/
		/// Logregator version ("ReportingVersion" setting in the build config,
		/// in the form of x.y.z.w).
		/// </summary>
		public const string Reporting = "1.0.195.0";

		/// <summary>
		/// The separator is used both to split version strings and to rejoin major and minor, so
		/// "3.4.6514.17616" yields "3.4" and "6514".
		/// </summary>
		private const char _VersionPartsSeparator = '.';

		/// <summary>
		/// Parses a version string in the form of major.minor.build.revision
		/// into the four given strings.
		/// </summary>
		public static void ParseVersion(string version, out string major, out string minor, out string build, out string revision)
		{
			if (version == null)
			{
				throw new System.ArgumentNullException("version");
			}

			// The string must have exactly four parts. Empty parts such as in "1..2.3" are
			// accepted and come back as empty strings.
			string[] parts = version.Split(_VersionPartsSeparator);
			if (parts.Length != 4)
			{
				throw new System.ArgumentException(string.Format("input version ({0}) is not of the format 'major.minor.build.revision'", version), "version");
			}

			major = parts[0];
			minor = parts[1];
			build = parts[2];
			revision = parts[3];
		}

		/// <summary>
		/// Parses a version string in the form of major.minor.build.revision
		/// into the two given strings in the forms major.minor and build.
		/// </summary>
		public static void ParseVersion(string version, out string majorMinor, out string build)
		{
			// The revision is parsed only to validate the format and is then discarded.
			string major;
			string minor;
			string revision;
			ParseVersion( version, out major, out minor, out build, out revision);
			// The char separator is converted by string concatenation, for example "3" + '.' + "4"
			// gives "3.4".
			majorMinor = major + _VersionPartsSeparator + minor;
		}
	}
}
