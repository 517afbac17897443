using System;
using System.Collections.Generic;
using Caltavex.Common.Events;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.DB
{
    /// <summary>
    /// Runs the database maintenance operations (schema creation and upgrade, backups, restore,
    /// automatic maintenance) through the version handlers added to it. An operation of a version
    /// goes to that version's handler, or to the newest older handler that performs it. While an
    /// operation runs, it is recorded as a task of this server in the maintenance tasks table, and
    /// the tasks the other servers run are handed to the handler to check against.
    /// </summary>
    public class DBMaintenanceManager
    {
        private delegate bool Operation_(IVersionHandler handler, ServiceTypes runningServices, bool validateConcurrency);

        private readonly Tracer tracer_;
        private readonly DBMaintenanceTasksDataSource tasksDataSource_;
        private readonly VersionManager versionManager_ = new VersionManager();

        /// <summary>
        /// A manager that records its operations in the given maintenance tasks data source.
        /// </summary>
        public DBMaintenanceManager(Tracer tracer, DBMaintenanceTasksDataSource dbMaintenanceTasksDataSource)
        {
            if (tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }
            tracer_ = tracer;
            tasksDataSource_ = dbMaintenanceTasksDataSource;
        }

        /// <summary>
        /// A manager without a tasks data source: its operations run without checking the tasks
        /// of other servers.
        /// </summary>
        public DBMaintenanceManager(Tracer tracer)
            : this(tracer, null)
        {
        }

        /// <summary>
        /// Adds the handler of one schema version and initializes it with the manager's tracer.
        /// </summary>
        public void AddVersionHandler(IVersionHandler handler)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            handler.Init(tracer_);
            versionManager_.Add(handler);
        }

        /// <summary>
        /// The version of the backup files the current version writes and reads.
        /// </summary>
        public int GetBackupFileVersion()
        {
            for (IVersionHandler handler = Handler_(null); handler != null; handler = versionManager_.GetPreviousVersionHandler(handler))
            {
                int version;
                if (handler.GetBackupFileVersion(out version))
                {
                    return version;
                }
            }
            throw new SOperationAbortedException(Errors.CfgBackupVersionInvalid);
        }

        #region External lock

        /// <summary>
        /// Takes the maintenance lock that keeps the other servers' maintenance tasks waiting,
        /// until <see cref="ReleaseExternalLock"/>.
        /// </summary>
        public void AcquireExternalLock()
        {
            TasksDataSource_().AcquireExternalLock();
        }

        /// <summary>
        /// Releases the lock <see cref="AcquireExternalLock"/> took.
        /// </summary>
        public void ReleaseExternalLock()
        {
            TasksDataSource_().ReleaseExternalLock();
        }

        /// <summary>
        /// Whether this manager holds the external lock.
        /// </summary>
        public bool HasExternalnLock
        {
            get { return tasksDataSource_ != null && tasksDataSource_.HasExternalnLock; }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Runs the automatic maintenance that removes old logs.
        /// </summary>
        public void RunAutomaticMaintenance(IDictionary<LogTables, int> tablesDepth, string databaseDataPath, int databaseFreeSpaceLimit,
                                            IConfiguration dbAdminConfig, out bool emergencyPurgePerformed)
        {
            bool purged = false;
            RunOnHandler_(ServiceTypes.RunAutomaticMaintenance, null, delegate(IVersionHandler handler, ServiceTypes running, bool validate)
            {
                return handler.RunAutomaticMaintenance(running, validate, tablesDepth, databaseDataPath, databaseFreeSpaceLimit, dbAdminConfig, out purged);
            });
            emergencyPurgePerformed = purged;
        }

        /// <summary>
        /// Backs up the encryption keys of the current version to a file.
        /// </summary>
        public void BackupKeys(string fileName, string password)
        {
            BackupKeys(fileName, password, null);
        }

        /// <summary>
        /// Backs up the encryption keys of a database of the given version to a file.
        /// </summary>
        public void BackupKeys(string fileName, string password, Version version)
        {
            RunOnHandler_(ServiceTypes.BackupKeys, version, delegate(IVersionHandler handler, ServiceTypes running, bool validate)
            {
                return handler.BackupKeys(running, validate, fileName, password);
            });
        }

        /// <summary>
        /// Backs up the log tables to a file.
        /// </summary>
        public void BackupLogs(string fileName)
        {
            RunOnHandler_(ServiceTypes.BackupLogs, null, delegate(IVersionHandler handler, ServiceTypes running, bool validate)
            {
                return handler.BackupLogs(running, validate, fileName);
            });
        }

        /// <summary>
        /// Backs up the system configuration of the current version to a password-protected file.
        /// </summary>
        public void BackupSystemConfiguration(string fileName, string password)
        {
            BackupSystemConfiguration(fileName, null, password);
        }

        /// <summary>
        /// Backs up the system configuration of a database of the given version to a
        /// password-protected file.
        /// </summary>
        public void BackupSystemConfiguration(string fileName, Version version, string password)
        {
            RunOnHandler_(ServiceTypes.BackupSystemConfiguration, version, delegate(IVersionHandler handler, ServiceTypes running, bool validate)
            {
                return handler.BackupConfiguration(running, validate, fileName, password);
            });
        }

        /// <summary>
        /// Restores a system configuration backup into a database of the given version.
        /// </summary>
        public void RestoreConfiguration(string fileName, Version version, string password)
        {
            RunOnHandler_(ServiceTypes.RestoreSystemConfiguration, version, delegate(IVersionHandler handler, ServiceTypes running, bool validate)
            {
                return handler.RestoreConfiguration(running, validate, fileName, password);
            });
        }

        /// <summary>
        /// Creates the schema of the given version in the (empty) database.
        /// </summary>
        /// <param name="version">the product version whose schema to create</param>
        /// <param name="fillRestoredItems">true to fill in the built-in items a restore doesn't bring</param>
        public void CreateSchema(Version version, bool fillRestoredItems)
        {
            RunOnHandler_(ServiceTypes.CreateSchema, version, delegate(IVersionHandler handler, ServiceTypes running, bool validate)
            {
                return handler.CreateSchema(running, validate, fillRestoredItems);
            });
        }

        /// <summary>
        /// Upgrades the schema of the given version through every newer version.
        /// </summary>
        public void UpgradeSchema(Version fromVersion)
        {
            RunOnNewerHandlers_(ServiceTypes.UpgradeSchema, fromVersion, delegate(IVersionHandler handler, ServiceTypes running, bool validate)
            {
                return handler.UpgradeSchema(running, validate);
            });
        }

        /// <summary>
        /// Runs the post-upgrade steps of every version newer than the given one.
        /// </summary>
        public void PostUpgradeSchema(Version fromVersion)
        {
            RunOnNewerHandlers_(ServiceTypes.PostUpgradeSchema, fromVersion, delegate(IVersionHandler handler, ServiceTypes running, bool validate)
            {
                return handler.PostUpgradeSchema(running, validate);
            });
        }

        #endregion

        #region Private methods

        private DBMaintenanceTasksDataSource TasksDataSource_()
        {
            if (tasksDataSource_ == null)
            {
                throw new InvalidOperationException("The DB maintenance manager has no maintenance tasks data source");
            }
            return tasksDataSource_;
        }

        /// <summary>
        /// The handler of the given version (null: the newest).
        /// </summary>
        private IVersionHandler Handler_(Version version)
        {
            IVersionHandler handler = versionManager_.GetLatestVersionHandler(version);
            if (handler == null)
            {
                throw new SOperationAbortedException(Errors.CouldNotUpgradeDB, version);
            }
            return handler;
        }

        /// <summary>
        /// Runs the operation on the version's handler, or on the newest older handler that
        /// performs it.
        /// </summary>
        private void RunOnHandler_(ServiceTypes task, Version version, Operation_ operation)
        {
            tracer_.Info("DB maintenance: {0} (version {1})", task, version == null ? "current" : version.ToString());
            IVersionHandler handler = Handler_(version);
            RunAsTask_(task, delegate(ServiceTypes running, bool validate)
            {
                for (; handler != null; handler = versionManager_.GetPreviousVersionHandler(handler))
                {
                    if (operation(handler, running, validate))
                    {
                        tracer_.Info("DB maintenance: {0} done by the handler of version {1}", task, handler.Version);
                        return;
                    }
                }
                throw new SOperationAbortedException(Errors.ERR_DB_OPERATION_FAILED, task);
            });
        }

        /// <summary>
        /// Runs the operation on the handler of every version newer than the given one, oldest
        /// first.
        /// </summary>
        private void RunOnNewerHandlers_(ServiceTypes task, Version fromVersion, Operation_ operation)
        {
            tracer_.Info("DB maintenance: {0} from version {1}", task, fromVersion);
            IVersionHandler from = Handler_(fromVersion);
            RunAsTask_(task, delegate(ServiceTypes running, bool validate)
            {
                for (IVersionHandler handler = versionManager_.GetNextVersionHandler(from); handler != null;
                     handler = versionManager_.GetNextVersionHandler(handler))
                {
                    tracer_.Info("DB maintenance: {0} to version {1}", task, handler.Version);
                    operation(handler, running, validate);
                }
            });
        }

        /// <summary>
        /// Records the task while the operation runs; the operation gets the tasks the active
        /// servers run besides it, and checks them when there is a tasks data source.
        /// </summary>
        private void RunAsTask_(ServiceTypes task, Action<ServiceTypes, bool> operation)
        {
            if (tasksDataSource_ == null)
            {
                operation(ServiceTypes.None, false);
                return;
            }
            ServiceTypes running = tasksDataSource_.AddTask(task);
            try
            {
                operation(running, true);
            }
            finally
            {
                tasksDataSource_.RemoveTask(task);
            }
        }

        #endregion
    }
}
