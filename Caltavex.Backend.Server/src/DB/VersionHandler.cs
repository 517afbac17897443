using System;
using System.Collections.Generic;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.DB
{
    #region IVersionHandler interface
    /// <summary>
    /// Service types
    /// </summary>
    [Flags]
    public enum ServiceTypes
    {
        /// <summary>
        /// Zero means no service is running; a Flags check against None is always true, so test it
        /// by equality.
        /// </summary>
        None                   = 0x0000,
        BackupKeys             = 0x0001,
        RestoreKeys            = 0x0002,
        BackupSystemConfiguration = 0x0004,
        RestoreSystemConfiguration = 0x0008,
        BackupLogs             = 0x0010,
        CreateSchema           = 0x0020,
        DeleteSchema           = 0x0040,
        UpgradeSchema          = 0x0080,
        PostUpgradeSchema      = 0x0100,
        /// <summary>
        /// 0x0200 is the bit reported while maintenance runs; operations called with
        /// validateConcurrency set use the runningServices mask to avoid clashing with it.
        /// </summary>
        RunAutomaticMaintenance= 0x0200,
        RecreateLogViews       = 0x0400,
        // The programs that ask for an operation: a handler names the one it serves when it
        // checks the running services, and none of them is a running task itself.
        /// <summary>Asked for by the management server.</summary>
        Server                 = 0x0800,
        /// <summary>Asked for by the management console.</summary>
        Console                = 0x1000,
        /// <summary>Asked for by the server's task scheduler.</summary>
        Scheduler              = 0x2000,
        /// <summary>Asked for by the database maintenance tool.</summary>
        DBMaintenanceTool      = 0x4000,
        /// <summary>Asked for by the server installer.</summary>
        Installer              = 0x8000,
        /// <summary>Asked for by the management (local) service.</summary>
        ManagementService      = 0x10000,
        /// <summary>Asked for by the scheduled database maintenance task.</summary>
        DBMaintenanceTask      = 0x20000,
        /// <summary>Asked for by the administration console.</summary>
        AdminConsole           = 0x40000,
        /// <summary>Asked for by the server updater (patch).</summary>
        Updater                = 0x80000,
        /// <summary>Asked for by the central service.</summary>
        CentralService         = 0x100000,
        /// <summary>Asked for by the administration settings.</summary>
        Administration         = 0x200000,
        /// <summary>Asked for by the backup tool.</summary>
        Backup                 = 0x400000,
        /// <summary>Asked for by the setup.</summary>
        Setup                  = 0x800000,
    }

    /// <summary>
    /// Interface for a DB version handler
    /// </summary>
    public interface IVersionHandler
    {
        /// <summary>
        /// The version
        /// </summary>
        int Version
        {
            // Schema version this handler works with.
            get;
        }

        /// <summary>
        /// Backup file version
        /// </summary>
        /// <param name="version">the version - output</param>
        /// <returns>true if found, false otherwise</returns>
        /// <remarks>can be called only after backup keys was performed!</remarks>
        bool GetBackupFileVersion(out int version);

        /// <summary>
        /// Initializes the handler
        /// </summary>
        /// <param name="tracer">the tracer</param>
        void Init(Tracer tracer);

        /// <summary>
        /// Backup keys
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        /// <param name="fileName">the file to which to write the key</param>
        /// <param name="password">optional password - null for none</param>
        bool BackupKeys(ServiceTypes runningServices, bool validateConcurrency, string fileName, string password);

        /// <summary>
        /// Restore keys
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        /// <param name="fileName">the file from which to read the key</param>
        /// <param name="password">optional password - null for none</param>
        bool RestoreKeys(ServiceTypes runningServices, bool validateConcurrency, string fileName, string password);

        /// <summary>
        /// Backup system configuration
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        /// <param name="fileName">the file to which to write the configuration</param>
        /// <param name="filePassword">the file password</param>
        bool BackupConfiguration(ServiceTypes runningServices, bool validateConcurrency, string fileName, string filePassword);

        /// <summary>
        /// Restore system configuration
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        /// <param name="fileName">the file from which to read the configuration</param>
        /// <param name="filePassword">the file password</param>
        bool RestoreConfiguration(ServiceTypes runningServices, bool validateConcurrency, string fileName, string filePassword);

        /// <summary>
        /// Backup logs
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        /// <param name="fileName">the file to which to write the logs</param>
        bool BackupLogs(ServiceTypes runningServices, bool validateConcurrency, string fileName);

        /// <summary>
        /// Create schema
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        /// <param name="fillRestoredItems">true to fill in the restored items (encryption keys, system configuration) that were restored from backup. False otherwise.</param>
        bool CreateSchema(ServiceTypes runningServices, bool validateConcurrency, bool fillRestoredItems);

        /// <summary>
        /// Delete schema
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        bool DeleteSchema(ServiceTypes runningServices, bool validateConcurrency);

        /// <summary>
        /// Upgrade schema
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency);

        /// <summary>
        /// Post Upgrade schema
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        bool PostUpgradeSchema(ServiceTypes runningServices, bool validateConcurrency);

        /// <summary>
        /// Recreates all Log Views
        /// This is an optimization so that the SQL engine will build a statistics based optimization plans 
        /// i.e. will either build a table or seek based on the data distribution in Log tables
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>
        /// <param name="validateConcurrency">set to true to avoid conflicts with running services</param>
        bool RecreateLogViews(ServiceTypes runningServices, bool validateConcurrency);


        /// <summary>
        /// Runs the automatic maintenance that cleans old logs from the DB
        /// This should be executed automatically by the Maintenance Service
        /// </summary>
        /// <param name="runningServices">the list of services which are running</param>   
        /// <param name="validateConcurrency">true to check for service conflicts - preventing from loading while importing backup</param>                       
        /// <param name="tablesDepth">maximum days to preserve logs, per log table</param>
        /// <param name="databaseDataPath">the database data path</param>
        /// <param name="databaseFreeSpaceLimit">free disk space limit in MB (prior to maintenance, should be faster than actual db size calc)</param>
        /// <param name="dbAdminConfig">the DbAdmin configuration section</param>
        /// <param name="emergencyPurgePerformed">return true if emergency purge was performed</param>
        bool RunAutomaticMaintenance(ServiceTypes runningServices, bool validateConcurrency, IDictionary<Caltavex.Common.Events.LogTables, int> tablesDepth, 
            string databaseDataPath, int databaseFreeSpaceLimit, IConfiguration dbAdminConfig, out bool emergencyPurgePerformed);
    }
    #endregion
}
