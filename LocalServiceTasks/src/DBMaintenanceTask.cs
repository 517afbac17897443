/*
 * Runs automatic database maintenance through an ILocalServiceUtilizer and raises an admin server
 * event when maintenance reports that tables reached their minimum row count. Init must run before
 * Execute: it reads dictionary keys from attributes of the init XML element, takes the tracer,
 * utilizer and admin configuration from the shared config dictionary, and gives every LogTables
 * value the same depth. Execute passes that depth map, the database data path and the
 * free-disk-space limit to the utilizer.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.Config;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Common.Events;


namespace Caltavex {
	/// <summary>
	/// Task for the automatic maintenance that uses the DBMaintenanceTask mechanism
	/// </summary>
	public class DBMaintenanceTask : IInitializableScheduledTask {
		private Tracer tracer_;
		private ILocalServiceUtilizer localServiceUtilizer_;
		private string friendlyName_;
		private IConfiguration dbAdminConfig_;
		private IDictionary<LogTables, int> tableDepths_;

		#region IScheduledTask Members

		public string Name {
			get {
				return friendlyName_;
			}
		}

		/// <summary>
		/// newState is always null, so nothing carries from one run to the next; exceptions from
		/// the maintenance call are not caught here and reach the caller.
		/// </summary>
		public void Execute(bool scheduled, object oldState, out object newState) {
			newState = null;
			bool tablesReachedMinRowNumber = false;
			//call automatic maintenance
			localServiceUtilizer_.RunAutomaticMaintenance(tableDepths_,
				ServerConfigurationUtils.GetDatabaseDataPath(),
				ServerConfigurationUtils.GetDBFreeDiskSpaceLimit(),
				dbAdminConfig_, out tablesReachedMinRowNumber);

			//Alert SA if tables reached their min rows config
			if (tablesReachedMinRowNumber) {
				//Tables reached min rows number
				localServiceUtilizer_.SubmitServerEvent(Event.Scopes._admin,
					Event.Ids.DBTablesReachedMinRows, "");
			}
		}

		#endregion

		#region IInitializableScheduledTask Members

		public enum InitAttributes {
            tracerKey, serverVersionKey, localServiceUtilizerKey, dbAdminConfigurationKey, tablesDepthKey,
        }

		public void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config) {
			#region Config preperation

			string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.tracerKey.ToString(), true);
			XmlUtils.GetAttributeValue(initElement, InitAttributes.serverVersionKey.ToString(), true);
			string localServiceUtilizerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.localServiceUtilizerKey.ToString(), true);
			string dbAdminConfigurationKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.dbAdminConfigurationKey.ToString(), true);
			string tablesDepthKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.tablesDepthKey.ToString(), true);
            #endregion

			this.friendlyName_ = friendlyName;
			// A key missing from the dictionary makes the indexer throw KeyNotFoundException, and
			// a value of the wrong type throws InvalidCastException; a stored null passes the cast
			// and is caught by the checks below.
			this.tracer_ = (Tracer)config[tracerKey];
			this.localServiceUtilizer_ = (ILocalServiceUtilizer)config[localServiceUtilizerKey];
			this.dbAdminConfig_ = (IConfiguration)config[dbAdminConfigurationKey];

			if (this.tracer_ == null) {
				throw new ArgumentNullException(tracerKey);
			}
			if (this.localServiceUtilizer_ == null) {
				throw new ArgumentNullException(localServiceUtilizerKey);
			}
			if (this.dbAdminConfig_ == null) {
				throw new ArgumentNullException(dbAdminConfigurationKey);
			}

			if (tablesDepthKey == null) {
				throw new ArgumentNullException(tablesDepthKey);
			}

			// This attribute holds the depth itself rather than a dictionary key: "30" gives every
			// table a depth of 30, and non-numeric text makes Convert.ToInt32 throw
			// FormatException.
			int defaultValue = Convert.ToInt32(tablesDepthKey);
			// The map is rebuilt on each Init, so a second Init replaces the old depths instead of
			// hitting duplicate keys in Add.
			tableDepths_ = new Dictionary<LogTables, int>();
			foreach(LogTables tableName in Enum.GetValues(typeof(LogTables))) {
				tableDepths_.Add(tableName, defaultValue);
			}
		}

		#endregion
	}
    
}
