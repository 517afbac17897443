namespace Caltavex
{
	///<summary>Class for console execution environment and initialization constants.</summary>
	public abstract class ConsoleInitConstants
	{
		//ConnectionFileName originally contains the management server IP address
		/// <summary>Constant connection filename</summary>
		public const string ConnectionFileName = "managementserver.txt";

		///<summary>Constant lda string prefix</summary>
		public const string LdapPrefix = "LDAP://";

		/// <summary>Constant manifest URI cookie name</summary>
		public const string ManifestUriCookieName = "ManagementServerManifestUri";

		///<summary>Constant reports directory name</summary>
		public const string ReportsDirectoryName = "Reports";

		#region Config items

		/// <summary>
		/// Config items constants
		/// </summary>
		public abstract class ConfigItems
		{
			///<summary>Constant allow untrusted certificates flag</summary>
			public const string AllowUntrustedCertificatesBoolean = "allowUntrustedCertificates";

			///<summary>Constant resources directory string</summary>
			public const string ResourcesDirectoryString = "resourcesDirectory";

			///<summary>Constant management server Uri string</summary>
			public const string ManagementServerUriString = "managementServerUri";

			///<summary>Constant use binary formatter flag</summary>
			public const string UseBinaryFormatterBoolean = "useBinaryFormatter";

			/// <summary> Client side maximum size for downloading shadow files </summary>
			public const string MaxShadowFilesDownloadSize = "maxShadowFilesDownloadSize";
		}
		#endregion //ConfigItems

		#region Fonts config items

		///<summary>Constant font items class</summary>
		public abstract class FontItems
		{
			#region Tiny size
			///<summary>Constant font family string</summary>
			public const string TinyFontFamilyString            = "tinyFontFamily";

			///<summary>Constant font size string</summary>
			public const string TinyFontSizeFloat               = "tinyFontSize";

			///<summary>Constant bold flag string</summary>
			public const string TinyFontBoldBool                = "tinyFontBold";
			#endregion

			#region Small size
			///<summary>Constant font family string</summary>
			public const string SmallFontFamilyString           = "smallFontFamily";

			///<summary>Constant font size string</summary>
			public const string SmallFontSizeFloat              = "smallFontSize";

			///<summary>Constant bold flag string</summary>
			public const string SmallFontBoldBool               = "smallFontBold";

			#endregion

			#region Normal size
			///<summary>Constant font family string</summary>
			public const string NormalFontFamilyString          = "normalFontFamily";

			///<summary>Constant font size string</summary>
			public const string NormalFontSizeFloat             = "normalFontSize";

			///<summary>Constant bold flag string</summary>
			public const string NormalFontBoldBool              = "normalFontBold";

			#endregion

			#region Large size
			///<summary>Constant font family string</summary>
			public const string LargeFontFamilyString          = "largeFontFamily";

			///<summary>Constant font size string</summary>
			public const string LargeFontSizeFloat             = "largeFontSize";

			///<summary>Constant bold flag string</summary>
			public const string LargeFontBoldBool              = "largeFontBold";

			#endregion

			#region Huge size
			///<summary>Constant font family string</summary>
			public const string HugeFontFamilyString          = "hugeFontFamily";

			///<summary>Constant font size string</summary>
			public const string HugeFontSizeFloat             = "hugeFontSize";

			///<summary>Constant bold flag string</summary>
			public const string HugeFontBoldBool              = "hugeFontBold";
			#endregion
		}
		#endregion //FontItems

		/// <summary>Constant-strings of the custom connection attributes, sent to the Management Server.</summary>
		public abstract class CustomConnectionAttributes
		{
			/// <summary>Constant culture name string</summary>
			public const string CultureName    = "cultureName";

			/// <summary>Constant user name string</summary>
			public const string UserName       = "userName";

			/// <summary>Constant user domain string</summary>
			public const string UserDomain     = "userDomain";
		}
	}
}
