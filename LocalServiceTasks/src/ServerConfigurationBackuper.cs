/*
 * Runs as a scheduled task that backs up the server system configuration into the folder named by
 * the admin configuration's "systemBackupConfig" entry. The constructor requires all four
 * dependencies, and Init only records the friendly name used by Name and trace messages. Execute
 * builds a timestamped file name and hands it, with the configured file password, to the local
 * service utilizer. It then submits a success event, or submits a failure event and rethrows.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Events;

namespace Caltavex {
    public class ServerConfigurationBackuper : IInitializableScheduledTask {
        /// <summary>
        /// The timestamp has one-second resolution, so two runs within the same second produce the
        /// same file name.
        /// </summary>
        private const string DATE_FORMAT_ = "ddMMMyyyy_HH_mm_ss";
        private const string BACKUP_FILE_NAME_PREFIX_ = "ConfigBackup";
        private const string BACKUP_FILE_NAME_EXT_ = "syb";


        private IConfiguration dbAdminConfig_;
        private IConfiguration dbConfig_;
        private ILocalServiceUtilizer localServiceUtilizer_;
        private Tracer tracer_;
        /// <summary>
        /// Stays null until Init runs, so Name and trace messages show no task name before then.
        /// </summary>
        private string taskName_;

        #region IScheduledTask Members

        public string Name {
            get {
                return taskName_;
            }
        }

        public ServerConfigurationBackuper(IConfiguration dbConfig, IConfiguration dbAdminConfig, ILocalServiceUtilizer localServiceUtilizer, Tracer tracer) {
			if (dbConfig == null) 
				throw new ArgumentNullException("dbConfig");
			if (dbAdminConfig == null) 
				throw new ArgumentNullException("dbAdminConfig");
			if (tracer == null) 
				throw new ArgumentNullException("tracer");
			if (localServiceUtilizer == null) 
				throw new ArgumentNullException("localServiceUtilizer");    

			dbConfig_ = dbConfig;
			dbAdminConfig_ = dbAdminConfig;
			tracer_ = tracer;
			localServiceUtilizer_ = localServiceUtilizer;
		}

		/// <summary>
		/// Unlike the logs backup, no impersonation is done and the folder is neither created nor
		/// trimmed, so a network or missing folder depends on the service account and on the folder
		/// already existing.
		/// </summary>
		public void Execute(bool scheduled, object oldState, out object newState) {
			newState = oldState;
            // Reading and parsing the backup configuration happens outside the try block, so an
            // error here, such as InvalidCastException for a non-string entry, propagates without
            // a failure event.
            ScheduledBackupConfiguration backupConfig = new ScheduledBackupConfiguration((string)dbAdminConfig_["systemBackupConfig"]);
            string backupFolder = backupConfig.BackupPath;
            string backupPassword =  backupConfig.FilePassword;

			try {
                // The name is built as folder\ConfigBackup_<timestamp>.syb; the backup password
                // from the configuration is passed along with it.
                string fileName = string.Format(@"{0}\{1}_{2}.{3}", backupFolder, BACKUP_FILE_NAME_PREFIX_, DateTime.Now.ToString(DATE_FORMAT_),BACKUP_FILE_NAME_EXT_);
                localServiceUtilizer_.BackupServerSystemConfiguration(fileName, backupPassword, true);
                tracer_.Info("{0}: backup file '{1}' was successfully created", taskName_, fileName);
				localServiceUtilizer_.SubmitServerEvent(Event.Scopes._admin, Event.Ids.BackupSystemConfigurationCreated, fileName);
			}
			catch (Exception exception) {
				// The event carries only the exception message; the rethrow hands the original
				// exception and stack to the caller.
				localServiceUtilizer_.SubmitServerEvent(Event.Scopes._admin, Event.Ids.BackupSystemConfigurationCreatationFailed,
                    ExceptionUtils.GetMessage(exception));
				throw;
			}
		}

        public void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config) {
			this.taskName_ = friendlyName;           
        }
        #endregion
    }
}
