using Caltavex.Backend.Server.DB;

namespace Caltavex
{
	public static partial class VersionHandlerUtils
	{
		/// <summary>
		/// The version DBUtils gives a backup file of the package format (.skb), which holds only
		/// the secrets.
		/// </summary>
		public const string LegacyCaltavexPackageExtensionKey = "skb";

		/// <summary>
		/// Checks a configuration backup file for the given version and extracts it; see
		/// DBUtils.ValidateConfigurationBackupFile.
		/// </summary>
		/// <returns>The folder of the extracted files, or the package file itself.</returns>
		public static string ValidateConfigurationBackupFile(string filePath, string validVersion, string filePassword,
			out bool valid, out string fileVersion)
		{
			return DBUtils.ValidateConfigurationBackupFile(filePath, validVersion, filePassword, out valid, out fileVersion);
		}
	}
}
