/*
 * Brings the repository info rows kept in a database table into line with what the file repository
 * manager reports for each repository. Init must run first to resolve the tracer, table name, DB
 * manager factory and repository manager from the config dictionary. Execute borrows a connected
 * DBManager, wraps it in a RepositoryInfoManager for the configured table, and for each repository
 * loads the stored info or starts a new record, lets the repository manager fill it in, and writes
 * it back. The DBManager is returned to the factory even when the loop throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Backend.Server.Events;
using Caltavex.Common.Events;
using Caltavex.Utils.DB;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex {
    /// <summary>
    /// Task that synchronizes the repositories info in the DB with
    /// the actual repository contents. This task should be scheduled
    /// to run when server is idle. 
    /// </summary>
    public class FileShadowingRepositoryInfoSynchronizer : IInitializableScheduledTask {
        public enum InitAttributes { 
            tracerKey,
            repositoryInfoTableNameKey,
            dbManagerFactoryKey,
            fileRepositoryManagerKey
        }

		private Tracer tracer_;
		private string friendlyName_;
		private string repositoryInfoTableName_;
		private IDBManagerFactory dbManagerFactory_;
		private FileShadowingRepositoryManager fileRepositoryManager_;
		
		#region IScheduledTask Members

		public string Name {
			get {
				return friendlyName_;
			}
		}

		public void Execute(bool scheduled, object oldState, out object newState) {
            newState = oldState;
            // Acquired before the try, so if acquisition itself fails there is no manager to
            // release in the finally block.
            DBManager dbManager = dbManagerFactory_.AcquireConnectedDBManager();
            try {
                RepositoryInfoManager infoManager = new RepositoryInfoManager(repositoryInfoTableName_, dbManager);
                RepositoryInfo repInfo = null;
                foreach (IFileShadowingRepository repository in fileRepositoryManager_.GetRepositories()) {
                    // The per-repository try means one repository's failure does not stop the
                    // others; its exception is discarded and the loop continues with the next
                    // repository.
                    try {
                        repInfo = infoManager.GetInfo(repository.Id);
                        // A repository with no stored row gets a new record keyed by its Id, which
                        // SetInfo then stores.
                        if (repInfo == null) {
                            repInfo = new RepositoryInfo(repository.Id);
                        }
                        fileRepositoryManager_.UpdateRepositoryInfo(repInfo);
                        infoManager.SetInfo(repInfo);
                    }
                    catch {}
                }
            }
            finally {
                dbManagerFactory_.ReleaseDBManager(dbManager);
            }
        }

		#endregion

		#region IInitializableScheduledTask Members

        public void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config) {
			#region Config preperation

			string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.tracerKey.ToString(), true);
			string repositoryInfoTableNameKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.repositoryInfoTableNameKey.ToString(), true);
			string dbManagerFactoryKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.dbManagerFactoryKey.ToString(), true);
			string fileRepositoryManagerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.fileRepositoryManagerKey.ToString(), true);
			#endregion

			friendlyName_ = friendlyName;
			// Using "as" turns a value of the wrong type into null, so the null checks below cover
			// both a stored null and a mismatched type.
			tracer_ = config[tracerKey] as Tracer;
			// Convert.ToString turns a null object into an empty string, so a null value is
			// rejected by the length check below.
			repositoryInfoTableName_ = Convert.ToString(config[repositoryInfoTableNameKey]);
			dbManagerFactory_ = config[dbManagerFactoryKey] as IDBManagerFactory;
			fileRepositoryManager_ = config[fileRepositoryManagerKey] as FileShadowingRepositoryManager;

			if (tracer_ == null) {
				throw new ArgumentNullException(tracerKey);
			}
			if (repositoryInfoTableName_ == null || repositoryInfoTableName_.Length == 0) {
				throw new ArgumentException(repositoryInfoTableNameKey);
			}
			if (dbManagerFactory_ == null) {
				throw new ArgumentNullException(dbManagerFactoryKey);
			}
			if (fileRepositoryManager_ == null) {
				throw new ArgumentNullException(fileRepositoryManagerKey);
			}
		}

		#endregion
	}
}
