/*
 * Backs up the server logs into a folder read from the admin configuration, keeping older backups
 * in check. The constructor takes the configurations, utilizer and tracer; Init only records the
 * task name used in trace messages. Execute resolves the backup folder, impersonates a domain
 * account from the database configuration when the folder is not local, deletes the oldest
 * existing backup or creates the folder, then asks the utilizer to write a timestamped backup
 * file. Success and failure are each reported as admin server events.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Common.Events;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using System.IO;
using Caltavex.Utils.WinOS;


namespace Caltavex {
	/// <summary>
	/// Task that backs up the logs into the configured backup folder
	/// </summary>
	public class LogsBackuper : IInitializableScheduledTask {
		private const string DateFormat = "ddMMMyyyy_HH_mm_ss";
		private const string BakupFileNamePrefix = "LogsBackup";
		private const string BakupFileNameExt = "slb";
		private IConfiguration dbAdminConfig_;
		private IConfiguration dbConfig_;
		private ILocalServiceUtilizer localServiceUtilizer_;
		private Tracer tracer_;
		private string taskName_;

		public LogsBackuper(IConfiguration dbConfig, IConfiguration dbAdminConfig, ILocalServiceUtilizer localServiceUtilizer, Tracer tracer) {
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

		#region IScheduledTask Members
		public string Name {
			get {
				return taskName_;
			}
		}

		public void Execute(bool scheduled, object oldState, out object newState) {
			newState = oldState;
			// The "logsBackupConfig" entry is parsed into ScheduledBackupConfiguration on every
			// run, so changes to it apply on the next execution.
			ScheduledBackupConfiguration backupConfig = new ScheduledBackupConfiguration((string)dbAdminConfig_["logsBackupConfig"]);
			string backupFolder = backupConfig.BackupPath;

            WindowsUserImpersonator impersonator = null;
            string username;
            string domain;
            string password;
            string localDirPath;
            string fileName;
            
            //Resolve Enviroment Variables
            if (!WinEnvUtils.IsLocalPath(backupFolder, out localDirPath)) {
                tracer_.Info("{0}: backup folder '{1}' is network path, impersonating", taskName_, localDirPath);

                username = (string)dbConfig_["domainUserName"];
                domain = (string)dbConfig_["domainUserDomain"];
                password = (string)dbConfig_["domainUserPassword"];
                impersonator = new WindowsUserImpersonator(username, domain, password);
                impersonator.Impersonate();
            }
            // using accepts a null impersonator and simply skips Dispose, so the local-path case
            // needs no separate branch.
            using (impersonator) {
                if (Directory.Exists(localDirPath)) {
                    DeleteOldestBackupFile_(localDirPath);
                } else {
                    Directory.CreateDirectory(localDirPath);
                }
            }

			try {
				try {
					// The name is the folder, the prefix, the current local time as day,
					// abbreviated month, year, then hours, minutes and seconds (24-hour), and the
					// ".slb" extension that DeleteOldestBackupFile_ searches for.
					fileName = string.Format(@"{0}\{1}_{2}.{3}", localDirPath, BakupFileNamePrefix, DateTime.Now.ToString(DateFormat), BakupFileNameExt);
					localServiceUtilizer_.BackupLogs(fileName);
					tracer_.Info("{0}: backup file '{1}' was successfully created", taskName_, fileName);
					localServiceUtilizer_.SubmitServerEvent(Event.Scopes._admin, Event.Ids.BackupLogsCreated, fileName);
				}
				catch (Exception exception) {
					// The failure event carries the exception message, and the rethrow still
					// passes the exception to the caller of Execute.
					localServiceUtilizer_.SubmitServerEvent(Event.Scopes._admin, Event.Ids.BackupLogsCreatationFailed,
						ExceptionUtils.GetMessage(exception));
					throw;
				}
			}
			finally {
				// CloseHandles runs whether the backup succeeded or failed.
				if (impersonator != null) {
					impersonator.CloseHandles();
				}
			}
		}
	
		public void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config) {
			this.taskName_ = friendlyName;
		}

		private void DeleteOldestBackupFile_(string backupFolder) {
			string[] fileLists = Directory.GetFiles(backupFolder, string.Format("*.{0}", BakupFileNameExt));
			// With zero or one backup nothing is deleted. Since each run deletes one file and then
			// adds one, the folder settles at two backups: the third run finds two files, deletes
			// the older and writes a new one.
			if (fileLists == null || fileLists.GetLength(0) <= 1) {
				return;
			}

			string oldestFile = null;
			// Starting from the current time means only files created before now can be chosen;
			// the earliest creation time wins.
			DateTime oldestDateTime = DateTime.Now;
			DateTime tempDateTime = DateTime.Now;
			foreach (string iFilePath in fileLists) {
				tempDateTime = File.GetCreationTime(iFilePath);
				if (tempDateTime < oldestDateTime) {
					oldestFile = iFilePath;
					oldestDateTime = tempDateTime;
				}
			}

			if (oldestFile != null) {
				tracer_.Info("{0}: deleting old backup file '{1}'", taskName_, oldestFile);
				File.Delete(oldestFile);
			}
		}
		#endregion
	}
}
