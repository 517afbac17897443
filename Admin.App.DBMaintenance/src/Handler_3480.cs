/*
 * Brings a database to V3480 in two ways: UpgradeSchema changes an existing one, and CreateSchema
 * builds a fresh schema from embedded scripts and fills its configuration tables. UpgradeSchema
 * runs scripts, then table changes, then the server config table, the server XML file and the
 * admin table, in that order, turning any failure into an SOperationAbortedException. Each
 * configuration table edit takes that table's modification lock and releases it in a finally
 * block. The server XML file is edited in a ".bac" working copy that replaces the live file only
 * after a successful save. Backup and restore are passed to BackupHandler_3480.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;
using Caltavex.Common;
using Caltavex.Backend.Server.DB;
using Caltavex.Backup.FilterProviders;
using Caltavex.Common.Events;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
    /// <summary>
    /// Upgrade step for V3480: drops cloud events tables, adds a referrer column to data events,
    /// replaces channel and report settings, and moves logging to log4net.
    /// </summary>
    public class Handler_3480: BaseVersionHandler
    {
        public Handler_3480()
            : base(DBAdminVersions.V3480)
        {
        }

        public override bool GetBackupFileVersion(out int version)
        {
            // Stamps backups with V3480 and returns true, so restore can match a backup file to
            // this handler's format.
            version = HANDLER_VERSION;
            return true;
        }

		public override bool BackupConfiguration(
			ServiceTypes runningServices, 
			bool validateConcurrency,
			string fileName,
			string filePassword)
		{
			tracer_.Info("{0} Backup configuration. file path: {1}", version_, fileName);

			if (validateConcurrency)
			{
				// Backup checks concurrency against ServiceTypes.Backup, while restore and upgrade
				// check against ServiceTypes.Console.
				CheckConcurrency_(ServiceTypes.Backup, runningServices);
			}

			// A new BackupHandler_3480 is built per call from the shared dbInfo_ and tracer_; no
			// handler state is kept between calls.
			BaseBackupHandler handler = new BackupHandler_3480(dbInfo_, tracer_);
			return handler.Backup(version_, fileName, filePassword);
		}

		public override bool RestoreConfiguration(
			ServiceTypes runningServices, 
			bool validateConcurrency,
			string fileName,
			string filePassword)
		{
			tracer_.Info("{0} Restore configuration. file path: {1}", version_.ToString(), fileName);

			if (validateConcurrency)
			{
				CheckConcurrency_(ServiceTypes.Console, runningServices);
			}

			BaseBackupHandler handler = new BackupHandler_3480(dbInfo_, tracer_);
			return handler.Restore(version_, fileName, filePassword);
		}

        public override bool CreateSchema(ServiceTypes runningServices, bool validateConcurrency, bool fillRestoredItems)
        {
            tracer_.Info("Create schema of {0}", version_);

			if (validateConcurrency)
			{
				CheckConcurrency_(ServiceTypes.Setup, runningServices);
			}
			
			// The new schema comes from embedded scripts; the false argument to
			// GetEmbeddedScriptsName_ selects the creation set rather than an upgrade set.
			VersionHandlerUtils.CreateNewSchema(dbInfo_, tracer_, GetEmbeddedScriptsName_(false), GetPostBuildEmbeddedScriptsName_(), myAssembly_);

			// fillRestoredItems is also handed to the server table step, not only to
			// FillRestoredItems_ below.
			UpdateServerConfigTable_(fillRestoredItems);
			UpdateAdminConfig_();
			UpdatePolicyConfig_();

			if (fillRestoredItems)
			{
				FillRestoredItems_();
			}

			// The default protector policy template is set only after restored items are filled.
			SetDefaultProtectorPolicyTemplate_();
            return true;
        }

        public override bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
        {
            try
            {
                tracer_.Info("{0} UpgradeSchema.", version_.ToString());

                if (validateConcurrency)
                {
                    // The check runs inside the try, so a concurrency failure that is not already
                    // an SOperationAbortedException is wrapped with ERROR_UPGRADING_SCHEMA.
                    CheckConcurrency_(ServiceTypes.Console, runningServices);
                }

                ExecuteUpgradeScripts_();
                // Cloud events tables are dropped before other changes, so nothing later touches
                // them.
                DropCloudEventsTables_();
                ModifyDataEventsTables_();
                UpgradeServerConfigTable_();
                UpgradeServerXmlConfigFile_();
                UpgradeAdminConfig_();
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SOperationAbortedException(e, Errors.ERROR_UPGRADING_SCHEMA);
            }

            return true;
        }

        private void ModifyDataEventsTables_()
        {
            // Adds a nullable text column WebReferrerURL, as ntext with a fixed collation on
            // external databases and as text with a NULL default otherwise.
            String sqlFormat = dbInfo_.External ?
                                   "ALTER TABLE [{0}] ADD [WebReferrerURL] [ntext] COLLATE SQL_Latin1_General_CP1_CI_AS NULL"
                                   : "ALTER TABLE `{0}` ADD (`WebReferrerURL` text default NULL)";

            using (DBManager dbManager = GetDBManager_())
            {
                // Every table whose name matches "dataevents" is altered, one ALTER per table;
                // when nothing matches, no statement runs.
                IEnumerable dataEventTables = dbManager.ShowTables("dataevents", false);
                foreach (String table in dataEventTables)
                {
                    ExecuteNonQuery_(dbManager, String.Format(sqlFormat, table));
                }
            }
        }

        protected override void ExecuteUpgradeScripts_()
        {
            base.ExecuteUpgradeScripts_();

            // The new table scripts run after the base scripts and before the post upgrade
            // scripts.
            ExecuteNewUpgradeScripts_(NEW_UPGRADE_TABLES_SCRIPTS);
            
            base.ExecutePostUpgradeScripts_();
        }

        private void DropCloudEventsTables_()
        {
            using (DBManager dbManager = GetDBManager_())
            {
				// The formatter turns the "cloudevents" base name into its view name, so the view
				// dropped below matches the one built over those tables.
				TimeDepthTableNameFormatter tableFormatter = new TimeDepthTableNameFormatter();

                // The view is dropped before its tables, since it depends on them.
                DropView_(dbManager, tableFormatter.GetViewName("cloudevents"));

                IEnumerable tablesList = dbManager.ShowTables("cloudevents", false);
                foreach (String table in tablesList)
                {
                    // The name returned by ShowTables is appended as it is, with no bracket or
                    // backtick quoting.
                    ExecuteNonQuery_(dbManager, "DROP TABLE " + table);
                }
            }
        }

        private void UpgradeAdminConfig_()
        {
            tracer_.Info("Upgrade DB Admin table");

            using (IConfiguration dbConfig = GetDBConfig_(BaseVersionHandler.Configuration.Administration))
            {
                // The lock is held only around the two removals; the finally block releases it
                // even when a removal throws.
                dbConfig.AcquireModificationLock();
                try
                {
                    // Cloud storage log settings go away along with the dropped cloud events
                    // tables.
                    dbConfig.RemoveItem("cloudStorageLogsMaxDays");
                    dbConfig.RemoveItem("cloudStorageLogsCreationTime");
                }
                catch (SOperationAbortedException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    throw new SOperationAbortedException(e, Errors.ERROR_FAILED_UPDATING_DATABASE_ADMIN);
                }
                finally
                {
                    dbConfig.ReleaseModificationLock();
                }
            }
        }

        private void UpgradeServerXmlConfigFile_()
        {
            tracer_.Info(">> UpgradeServerXmlConfigFile");

            // The working copy sits next to the live file with a ".bac" suffix and is overwritten
            // if it is left over.
            String tempOutFile = ManagementServerConstants.ServerConfigurationFile + ".bac";
            try
            {
                // The copy is inside the try here, so a failed copy also leads to the fallback
                // that writes the shipped default.
                File.Copy(ManagementServerConstants.ServerConfigurationFile, tempOutFile, true);

                XmlDocument customerXmlDoc = new XmlDocument();
                customerXmlDoc.XmlResolver = null;
                customerXmlDoc.Load(tempOutFile);

                XmlDocument sourceXmlDoc = GetXmlDocConfiguration_(BaseVersionHandler.Configuration.ServerXml);
                XmlElement sourceRoot = sourceXmlDoc.DocumentElement;
                // Both documents are handled through their root elements, so the XPath used for
                // removal below is relative to the customer root.
                XmlElement customerRoot = customerXmlDoc.DocumentElement;

                // copy log4net configuration
                XmlElement logElement = XmlUtils.GetChildElement(sourceRoot,
                    "log4net", false);
                // The log4net section from the shipped file is appended, and the old trace items
                // below are removed since log4net replaces them.
                customerRoot.AppendChild(customerXmlDoc.ImportNode(logElement, true));
                
                // remove old log tags
                string removeXpath = String.Format("{0}/{1}[@{2}='{3}' or @{2}='{4}' or @{2}='{5}' or @{2}='{6}' or @{2}='{7}']",
                    "configuration", 
                    "item",
                    "name",
                    "traceFilePrefix",
                    "traceFileCount",
                    "traceFileMaxSize",
                    "traceLevel",
                    "synchedTraceLevel");
                // For example, the format expands to configuration/item[@name='traceFilePrefix' or
                // @name='traceFileCount' or ...], matching those items under every configuration
                // element of the root.
                foreach (XmlNode configElement in customerRoot.SelectNodes(removeXpath))
                {
                    configElement.ParentNode.RemoveChild(configElement);
                }

                // copy new scheduled task
                string newTaskXpath = String.Format("/serverconfig/configuration[@name='{0}']/{1}/{2}[@{3}='{4}']",
                    "localService", 
                    "scheduledTasks", 
                    "task",
                    "name",
                    "ERAS Synchronizer");

                // The task is read from the shipped file by its name attribute, "ERAS
                // Synchronizer", under localService/scheduledTasks.
                XmlNode newScheduleChooserTask = sourceXmlDoc.SelectSingleNode(newTaskXpath);
                string parentXpath = String.Format("/serverconfig/configuration[@name='{0}']/{1}", 
                    "localService", 
                    "scheduledTasks");
                XmlNode scheduledTasks = customerXmlDoc.SelectSingleNode(parentXpath);
                // ImportNode makes a deep copy owned by the customer document, since a node from
                // one XmlDocument cannot be appended to another.
                XmlNode newScheduleChooserTaskClone = customerXmlDoc.ImportNode(newScheduleChooserTask, true);
                // The scheduled task is appended from the shipped configuration.
                scheduledTasks.AppendChild(newScheduleChooserTaskClone);

                customerXmlDoc.Save(tempOutFile);
                // The live file is overwritten only after the edited copy has been saved in full.
                File.Copy(tempOutFile, ManagementServerConstants.ServerConfigurationFile, true);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e);
				tracer_.Info("Failed to replace serverconfig.xml. using new config file, old file will be saved as serverconfig.xml.old");
				// On failure the customer file is kept as ".old" and the shipped default is
				// written in its place.
				File.Copy(ManagementServerConstants.ServerConfigurationFile, ManagementServerConstants.ServerConfigurationFile + ".old", true);
                // The shipped configuration is loaded again here, because the copy read inside the
                // try is out of scope.
                XmlDocument sourceXmlDoc = GetXmlDocConfiguration_(BaseVersionHandler.Configuration.ServerXml);
                sourceXmlDoc.Save(ManagementServerConstants.ServerConfigurationFile);
            }
            finally
            {
                // The working copy is removed on success and on failure alike.
                if (File.Exists(tempOutFile))
                {
                    File.Delete(tempOutFile);
                }
            }

            tracer_.Info("<< UpgradeServerXmlConfigFile");
        }

        private void UpgradeServerConfigTable_()
        {
            tracer_.Info(">> UpgradeServerConfigTable");

            // Both configurations are disposed when the block ends, but only the database one is
            // locked.
            using (IConfiguration dbConfig = GetDBConfig_(BaseVersionHandler.Configuration.Server))
            using (IConfiguration xmlConfig = GetXmlConfiguration_(BaseVersionHandler.Configuration.Server))
            {
                dbConfig.AcquireModificationLock();
                try
                {
                    // copy new channels configuration
                    dbConfig["channelsConfig"] = xmlConfig["channelsConfig"];

                    tracer_.Info("Copy Reports Generators");
                    // Report generators are replaced by the shipped defaults, so stored values are
                    // lost.
                    dbConfig["reportGenerators"] = xmlConfig["reportGenerators"];

                    // remove custom default policy parameters
                    string[] removeList = new string[] {"useCustomDefaultPolicy", "customDefaultPolicyName"};
                    foreach (String item in removeList)
                    {
                        // Items are removed only when present, so a missing item is not an error.
                        if (dbConfig.HasItem(item))
                        {
                            dbConfig.RemoveItem(item);
                        }
                    }
					
					// The post upgrade flag is written while the lock is still held, as the last
					// change of this step.
					VersionHandlerUtils.SetPostUpgradeFlag(tracer_, dbConfig);
				}
                finally
                {
                    dbConfig.ReleaseModificationLock();
                }
            }

            tracer_.Info("<< UpgradeServerConfigTable");
        }

        /// <summary>
        /// Applies the default protector policy template only when no default policy id is stored.
        /// </summary>
        private void SetValidDefaultPolicy_()
        {
            tracer_.Info(">> SetValidDefaultPolicy_");

            using (IConfiguration dbConfig = GetDBConfig_(BaseVersionHandler.Configuration.Server))
            {
                dbConfig.AcquireModificationLock();
                try
                {
                    // Convert.ToUInt64 throws on text that is not a non-negative number, and the
                    // finally block still releases the lock.
                    ulong policyId = Convert.ToUInt64(dbConfig["defaultPolicyId"]);
                    // A positive id means a default policy is already set; otherwise the default
                    // template is applied after the lock is released.
                    if(policyId > 0)
                    {
                        // Returning here still runs the finally block, releasing the lock, and
                        // skips both the template step and the closing trace.
                        return;
                    }
                }
                finally
                {
                    dbConfig.ReleaseModificationLock();
                }
            }

            // Runs after the using block, once the lock is released and dbConfig is disposed.
            SetDefaultProtectorPolicyTemplate_();
            tracer_.Info("<< SetValidDefaultPolicy_");
        }

        /// <summary>
        /// The "{0}" placeholder in each script name is not filled here.
        /// </summary>
        private static readonly string[] NEW_UPGRADE_TABLES_SCRIPTS =
        {
            "CreateErasProfilesTable.{0}.sql"
        };

        /// <summary>
        /// Read by GetBackupFileVersion to stamp backup files.
        /// </summary>
        private const int HANDLER_VERSION = DBAdminVersions.V3480;
    }
}
