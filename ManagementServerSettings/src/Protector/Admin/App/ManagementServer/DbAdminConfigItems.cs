/*
 * Defines string keys for database-administration settings. They cover quota control, system and
 * log backup switches and configurations, and for each log category a maximum-days limit, creation
 * time and actual-days figure. They also cover database size, truncation flags, and required
 * versus actual depths per log table. Both classes are abstract and hold only constants, so they
 * act as name holders rather than objects. DbAdminConfigItemsV30 reuses three constant names from
 * DbAdminConfigItems with different strings, so the class a caller references decides which stored
 * key it reads.
 */
namespace Caltavex.Protector.Admin.App.ManagementServer
{
	/// <summary>
	/// Each value is a C# const, so it is copied into every caller at build time. Changing a string
	/// means rebuilding those callers, and it also changes the key under which the setting is
	/// stored.
	/// </summary>
	public abstract class DbAdminConfigItems 
	{
		public const string AutomaticQuotaManagementBool = "automaticQuotaManagement";
		public const string DatabaseQuotaLimitInt32 = "databaseQuotaLimit";
		public const string EnableSystemBackupBool = "enableSystemBackup";
		public const string EnableLogsBackupBool   = "enableLogsBackup";
		public const string SystemBackupConfigString = "systemBackupConfig";
		public const string LogsBackupConfigString = "logsBackupConfig";
		public const string DataLogsMaxDaysInt32 = "dataLogsMaxDays";
		public const string DataLogsCreationTime = "dataLogsCreationTime";
		public const string DeviceLogsMaxDaysInt32 = "deviceLogsMaxDays";
		public const string DeviceLogsCreationTime = "deviceLogsCreationTime";
		public const string HDELogsMaxDaysInt32 = "hDELogsMaxDays";
		public const string HDELogsCreationTime = "hDELogsCreationTime";
		public const string AdminLogsMaxDaysInt32 = "adminLogsMaxDays";
		public const string AdminLogsCreationTime = "adminLogsCreationTime";
		public const string ServerLogsMaxDaysInt32 = "serverLogsMaxDays";
		public const string ServerLogsCreationTime = "serverLogsCreationTime";
		public const string UserClassificationLogsMaxDaysInt32 = "userClassificationLogsMaxDays";
		public const string UserClassificationLogsCreationTime = "userClassificationLogsCreationTime";
		/// <summary>
		/// Unlike the MaxDays keys, these ActualDays strings keep the Int32 suffix inside the key
		/// itself, so dropping it would point at a different stored entry.
		/// </summary>
		public const string DataLogsActualDaysInt32 = "dataLogsActualDaysInt32";
		public const string DeviceLogsActualDaysInt32 = "deviceLogsActualDaysInt32";
		public const string HDELogsActualDaysInt32 = "hDELogsActualDaysInt32";
		public const string AdminLogsActualDaysInt32 = "adminLogsActualDaysInt32";
		public const string ServerLogsActualDaysInt32 = "serverLogsActualDaysInt32";
		public const string UserClassificationLogsActualDaysInt32 = "userClassificationLogsActualDaysInt32";
		public const string ShadowsActualDaysInt32 = "shadowsActualDaysInt32";
		public const string CurrentDbSizeInt32 = "currentDbSize";
		public const string DatabaseTruncatedBool = "databaseTruncated";
		public const string ShadowTruncatedBool = "shadowTruncated";
		public const string RequiredClientDbDepthInt32 = "requiredClientDbDepth";
		public const string RequiredFileDbDepthInt32 = "requiredFileDbDepth";
		public const string RequiredServerDbDepthInt32 = "requiredServerDbDepth";
		public const string RequiredShadowDepthInt32 = "requiredShadowDepth";
		/// <summary>
		/// These three keys end in TableCreation with no type word, even though their constant
		/// names end in DateTime.
		/// </summary>
		public const string ClientLogsTableCreationDateTime = "clientLogsTableCreation"; 
		public const string FileLogsTableCreationDateTime = "fileLogsTableCreation"; 
		public const string ServerLogsTableCreationDateTime = "serverLogsTableCreation"; 
		public const string ActualClientDbDepthInt32 = "actualClientDbDepth";
		public const string ActualFileDbDepthInt32 = "actualFileDbDepth";
		public const string ActualServerDbDepthInt32 = "actualServerDbDepth";
		public const string ActualShadowDepthInt32 = "actualShadowDepth";
	}
    public abstract class DbAdminConfigItemsV30
    {
        /// <summary>
        /// Same constant names as the table-creation keys in DbAdminConfigItems but different
        /// strings, so the two classes are not interchangeable.
        /// </summary>
        public const string ClientLogsTableCreationDateTime = "LastClientLogTableCreated";
        public const string FileLogsTableCreationDateTime = "LastFileLogTableCreated";
        public const string ServerLogsTableCreationDateTime = "LastServerLogTableCreated";
    }
}
