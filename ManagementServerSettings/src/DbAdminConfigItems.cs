using System;

namespace Caltavex
{
    //Name and default values for each entry in DbAdminConfigItems
    public abstract class DbAdminConfigItems
    {
        /// <summary>
        /// autoamticQuotaManagement|Boolean|True
        /// Restrains the all of the later logs from exceeding it's limit. if dbtruncated is false and autoquotta is on
        /// than shadow truncation is performed.
        /// </summary>
        public const string AutomaticQuotaManagementBool = "automaticQuotaManagement";
        /// <summary>
        /// databaseQuotaLimit|Int32|14336
        /// The desirable maximal database (in MB) allowed to use.
        /// </summary>
        public const string DatabaseQuotaLimitInt32 = "databaseQuotaLimit";
        /// <summary>
        /// enableSystemBackup|Boolean|False
        /// </summary>
        public const string EnableSystemBackupBool = "enableSystemBackup";
        /// <summary>
        /// enableLogsBackup|Boolean|True
        /// </summary>
        public const string EnableLogsBackupBool = "enableLogsBackup";
        /// <summary>
        /// systemBackupConfig|String
        /// </summary>
        public const string SystemBackupConfigString = "systemBackupConfig";
        /// <summary>
        /// logsBackupConfig|String
        /// </summary>
        public const string LogsBackupConfigString = "logsBackupConfig";
        /// <summary>
        /// dataLogsMaxDays|Int32|30
        /// Defines the Data logs period.
        /// </summary>
        public const string DataLogsMaxDaysInt32 = "dataLogsMaxDays";
        /// <summary>
        /// dataLogsCreationTime|DateTime
        /// The first data log creation time ever.
        /// </summary>
        public const string DataLogsCreationTime = "dataLogsCreationTime";
        /// <summary>
        /// deviceLogsMaxDays|Int32|180
        /// Defines the Device logs period.
        /// </summary>
        public const string DeviceLogsMaxDaysInt32 = "deviceLogsMaxDays";
        /// <summary>
        /// deviceLogsCreationTime|DateTime
        /// First data log creation time.
        /// </summary>
        public const string DeviceLogsCreationTime = "deviceLogsCreationTime";
        /// <summary>
        /// hdeLogsMaxDays|Int32|180
        /// Defines the HDE logs period.
        /// </summary>
        public const string HDELogsMaxDaysInt32 = "hDELogsMaxDays";
        /// <summary>
        /// hdeLogsCreationTime|DateTime
        /// First HDE log creation time.
        /// </summary>
        public const string HDELogsCreationTime = "hDELogsCreationTime";
        /// <summary>
        /// adminLogsMaxDays|Int32|720
        /// Defines the Admin logs period.
        /// </summary>
        public const string AdminLogsMaxDaysInt32 = "adminLogsMaxDays";
        /// <summary>
        /// adminLogsCreationTime|DateTime
        /// First Admin log creation time.
        /// </summary>
        public const string AdminLogsCreationTime = "adminLogsCreationTime";
        /// <summary>
        /// serverLogsMaxDays|Int32|30
        /// Defines the server logs period.
        /// </summary>
        public const string ServerLogsMaxDaysInt32 = "serverLogsMaxDays";
        /// <summary>
        /// serverLogsCreationTime|DateTime
        /// First server log creation time.
        /// </summary>
        public const string ServerLogsCreationTime = "serverLogsCreationTime";
        /// <summary>
        /// userClassificationLogsMaxDays|Int32|90
        /// Defines the User Classification logs period.
        /// </summary>
        public const string UserClassificationLogsMaxDaysInt32 = "userClassificationLogsMaxDays";
        /// <summary>
        /// userClassificationLogsCreationTime|DateTime
        /// First user classification log creation time.
        /// </summary>
        public const string UserClassificationLogsCreationTime = "userClassificationLogsCreationTime";
        /// <summary>
        /// dataLogsActualDaysInt32|Int32
        /// </summary>
        public const string DataLogsActualDaysInt32 = "dataLogsActualDaysInt32";
        /// <summary>
        /// deviceLogsActualDaysInt32|Int32
        /// </summary>
        public const string DeviceLogsActualDaysInt32 = "deviceLogsActualDaysInt32";
        /// <summary>
        /// hdeLogsActualDaysInt32|Int32
        /// </summary>
        public const string HDELogsActualDaysInt32 = "hDELogsActualDaysInt32";
        /// <summary>
        /// adminLogsActualDaysInt32|Int32
        /// </summary>
        public const string AdminLogsActualDaysInt32 = "adminLogsActualDaysInt32";
        /// <summary>
        /// serverLogsActualDaysInt32|Int32
        /// </summary>
        public const string ServerLogsActualDaysInt32 = "serverLogsActualDaysInt32";
        /// <summary>
        /// userClassificationLogsActualDaysInt32|Int32
        /// </summary>
        public const string UserClassificationLogsActualDaysInt32 = "userClassificationLogsActualDaysInt32";
        /// <summary>
        /// shadowsActualDaysInt32|Int32
        /// </summary>
        public const string ShadowsActualDaysInt32 = "shadowsActualDaysInt32";
        
        /// <summary>
        /// currentDbSize|Int32
        /// </summary>
        public const string CurrentDbSizeInt32 = "currentDbSize";
        /// <summary>
        /// databaseTruncated|Boolean
        /// </summary>
        public const string DatabaseTruncatedBool = "databaseTruncated";
        /// <summary>
        /// shadowTruncated|Boolean
        /// </summary>
        public const string ShadowTruncatedBool = "shadowTruncated";
        /// <summary>
        /// requiredClientDbDepth|Int32|-1
        /// The desirable(user defined) maximal depth till all logs will be kept.
        /// -1 indicates no defined value
        /// </summary>
        public const string RequiredClientDbDepthInt32 = "requiredClientDbDepth";
        /// <summary>
        /// requiredFileDbDepth|Int32|-1
        /// </summary>
        public const string RequiredFileDbDepthInt32 = "requiredFileDbDepth";
        /// <summary>
        /// requiredServerDbDepth|Int32|-1
        /// </summary>
        public const string RequiredServerDbDepthInt32 = "requiredServerDbDepth";
        /// <summary>
        /// requiredShadowDepth|Int32|-1
        /// </summary>
        public const string RequiredShadowDepthInt32 = "requiredShadowDepth";
        /// <summary>
        /// clientLogsTableCreationDateTime|DateTime
        /// </summary>
        public const string ClientLogsTableCreationDateTime = "clientLogsTableCreation";
        /// <summary>
        /// fileLogsTableCreationDateTime|DateTime
        /// </summary>
        public const string FileLogsTableCreationDateTime = "fileLogsTableCreation";
        /// <summary>
        /// serverLogsTableCreationDateTime|DateTime
        /// </summary>
        public  const string ServerLogsTableCreationDateTime= "serverLogsTableCreation";
        /// <summary>
        /// actualClientDbDepth|Int32
        /// Mandatory only for fixing.
        /// </summary>
        public  const string ActualClientDbDepthInt32 = "actualClientDbDepth";
        /// <summary>
        /// actualFileDbDepth|Int32
        /// </summary>
        public  const string ActualFileDbDepthInt32 = "actualFileDbDepth";
        /// <summary>
        /// actualServerDbDepth|Int32
        /// </summary>
        public  const string ActualServerDbDepthInt32 = "actualServerDbDepth";
        /// <summary>
        /// actualShadowDepth|Int32
        /// </summary>
        public  const string ActualShadowDepthInt32 = "actualShadowDepth";
         
       /// <summary>
       /// Protected constructor on an abstract class: the type exists only to hold the constant
       /// names.
       /// </summary>
       protected DbAdminConfigItems()
       {
       }

    }

}
