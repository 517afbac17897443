/*
 * Handles schema version 3440, with the same create path as the other version handlers. The
 * upgrade runs the SQL scripts and changes the event tables: it retypes policytype in four event
 * table families and adds DestinationDisplayName to the Events tables. It then adds built-in
 * queries and merges trace-level and certificate items from the template into the server XML file.
 * After that it updates channel, app control and plug-in settings in the server configuration
 * table. Finally it renames the legacy PDA application group and re-saves every scheduled report
 * with its start time converted to UTC.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Resources;
using System.Xml;

using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Reporting;
using Caltavex.Common.Policy;
using Caltavex.Backend.Server.DB;
using Caltavex.Utils;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Scheduler;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Backend.Server.Policy;
using Caltavex.Protector.Admin.App.ManagementServer;


namespace Caltavex
{
    public class Handler_3440 : BaseVersionHandler
    {
        #region Constants

        /// <summary>
        /// Passed to the base constructor as version_, which is the version this handler builds or
        /// upgrades to.
        /// </summary>
        private const int Handler_Version = 3440;

        /// <summary>
        /// These are the item names looked up under each configuration element of the server XML
        /// file.
        /// </summary>
        private const string SYNC_TRACE_LEVEL = "synchedTraceLevel";
        private const string TRACE_LEVEL = "traceLevel";
        /// <summary>
        /// The first two strings are resource keys looked up through the resource named by
        /// LocalizerResourceName. They are not display names.
        /// </summary>
        public abstract class Strings3440
        {
            public const string LegacyPDAApplicationGroupName = "Legacy_PDA_Application_Group_Name";
            public const string PDAApplicationGroupName = "PDA_Application_Group_Name";
            public const string LocalizerResourceName = "Caltavex.Common.Policy.PolicyEntitiesLocalizer.Strings"; // not safe when changing resource file
        }

        #endregion

        //////////////////////////////////////////////////////////////////////////
        #region Ctors

        //------------------------------------------------------------------------
        /// <summary>
        /// Ctor.
        /// </summary>
        public Handler_3440()
            : base(Handler_Version)
        {
        }

        #endregion

        #region BaseVersionHandler Members

        //------------------------------------------------------------------------
        /// <summary>
        /// Retrieves the previous version that should be backup up during the backup process
        /// </summary>
        /// <returns></returns>
        public override bool GetBackupFileVersion(out int version)
        {
            // Returning false with -1 means no earlier version is offered for backup.
            version = -1;

            // not supporting backup version lower then 3140
            return false;
        }

        //------------------------------------------------------------------------
        public override bool CreateSchema(Caltavex.Backend.Server.DB.ServiceTypes runningServices,
                                          bool validateConcurrency,
                                          bool fillRestoredItems)
        {
            tracer_.Info("Create schema of {0}", version_);

            if (validateConcurrency)
            {
                CheckConcurrency_(Caltavex.Backend.Server.DB.ServiceTypes.CentralService, runningServices);
            }

            VersionHandlerUtils.CreateNewSchema(dbInfo_,
                                                tracer_,
                                                GetEmbeddedScriptsName_(false),
                                                GetPostBuildEmbeddedScriptsName_(),
                                                myAssembly_);

            UpdateServerConfigTable_(fillRestoredItems);
            UpdateAdminConfig_();
            UpdatePolicyConfig_();

            // Restored items are filled only when the caller asks for them.
            if (fillRestoredItems)
            {
                FillRestoredItems_();
            }

            return true;
        }

        //------------------------------------------------------------------------
        public override bool UpgradeSchema(Caltavex.Backend.Server.DB.ServiceTypes runningServices, bool validateConcurrency)
        {
            // Any exception that is not exactly SOperationAbortedException is wrapped in one with
            // GeneralFailure_DB.
            try
            {
                tracer_.Info("{0} UpgradeSchema.", version_.ToString());

                if (validateConcurrency)
                {
                    CheckConcurrency_(Caltavex.Backend.Server.DB.ServiceTypes.Updater, runningServices);
                }

                ExecuteUpgradeScripts_();
                ModifyEventsTables_();
                VersionHandlerUtils.AddBuiltinQueries(tracer_, dbInfo_);
                UpgradeServerXmlConfigFile_();
                // UpgradeServerConfigTable_ must run before RenamePDAAppGroupItem_. The rename
                // builds its policy data source from the exportImportPlugIns value that this step
                // writes.
                UpgradeServerConfigTable_();
                RenamePDAAppGroupItem_();
                UpgradeReportSchedules_();
            }
            catch (Exception ex)
            {
                if (ex.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    throw;
                }
                else
                {
                    throw new SOperationAbortedException(ex, Errors.GeneralFailure_DB);
                }
            }

            return true;
        }

        //------------------------------------------------------------------------
        private void UpgradeServerXmlConfigFile_()
        {
            tracer_.Info(">> UpgradeServerXmlConfigFile");

            // The live file is copied to ".bac", and that copy is edited and saved before it
            // replaces the live file. The Load call is outside the try, so a parse error there
            // skips the fallback below.
            string fileName = ManagementServerConstants.ServerConfigurationFile;
            string backupFileName = fileName + ".bac";
            File.Copy(fileName, backupFileName, true);
            XmlDocument currentConfigDoc = new XmlDocument();
            currentConfigDoc.Load(backupFileName);
            try
            {
                // first try to get items from template
                XmlDocument templateConfigDoc = GetXmlDocConfiguration_(BaseVersionHandler.Configuration.ServerXml);
                // import trace debug item

                string[] configurationsWithSychedItem = new string[]
				{
					"eventSinkWebService",
					"eventSinkDataTunnel",
					"definitionsDispatcherDataTunnel",
					"otpWebService",
					"authenticationWebService",
					"secretWebService",
					"policyWebService"
				};

                // Each of these configurations gets the synchedTraceLevel item imported from the
                // template and its traceLevel value copied from the template. The second list
                // below only gets the import.
                foreach (string configName in configurationsWithSychedItem)
                {
                    ConfigurationXmlUtils.ImportItemUnderConfiguration(tracer_, templateConfigDoc, currentConfigDoc, configName, SYNC_TRACE_LEVEL);

                    // For example, "eventSinkWebService" produces
                    // "/serverconfig/configuration[@name='eventSinkWebService']/item[@name='traceLevel']".
                    string traceLevelPath = String.Format("/serverconfig/configuration[@name='{0}']/item[@name='{1}']", configName, TRACE_LEVEL);
                    ConfigurationXmlUtils.CopyValueFromNodeConfiguration(templateConfigDoc, currentConfigDoc, traceLevelPath);
                }

                string[] configurationssWithoutSychedItem = new string[]
				{
					"localService",
					"managementServer",
					"consoleUpdaterSite",
					"consoleUpdaterManifestsGenerator"
				};

                foreach (string configName in configurationssWithoutSychedItem)
                {
                    ConfigurationXmlUtils.ImportItemUnderConfiguration(tracer_, templateConfigDoc, currentConfigDoc, configName, SYNC_TRACE_LEVEL);
                }

                // Import missing item
                string authWSConfigName = "authenticationWebService";
                // The certRevocationMode item is taken from the template's
                // authenticationWebService configuration and imported under the same configuration
                // in the current document.
                string certRevocationModePath = String.Format("/serverconfig/configuration[@name='{0}']/item[@name='{1}']", authWSConfigName, "certRevocationMode");
                ConfigurationXmlUtils.ImportNodeFromConfiguration(templateConfigDoc, certRevocationModePath, currentConfigDoc, String.Format("/serverconfig/configuration[@name='{0}']", authWSConfigName));
                currentConfigDoc.Save(backupFileName);
                File.Copy(backupFileName, ManagementServerConstants.ServerConfigurationFile, true);

            }
            catch (Exception e)
            {
                // Fallback
                if (e.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    // An SOperationAbortedException passes through unchanged. Any other failure
                    // saves the current file as ".old" and replaces it with the full template.
                    throw;
                }
                else
                {
                    tracer_.Error(e);

                    tracer_.Info("Failed to replace serverconfig.xml. using new config file, old file will be saved as serverconfig.xml.old");
                    try
                    {
                        // A ".old" file that is already there is overwritten.
                        File.Copy(ManagementServerConstants.ServerConfigurationFile, ManagementServerConstants.ServerConfigurationFile + ".old", true);
                        XmlDocument xmlServerTemplateConfig = GetXmlDocConfiguration_(BaseVersionHandler.Configuration.ServerXml);
                        xmlServerTemplateConfig.Save(ManagementServerConstants.ServerConfigurationFile);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            finally
            {
                // This runs on both the success and the fallback path, so the ".bac" working copy
                // is removed either way.
                if (File.Exists(backupFileName))
                {
                    File.Delete(backupFileName);
                }
            }

            tracer_.Info("<< UpgradeServerXmlConfigFile");
        }

        //------------------------------------------------------------------------
        private void UpgradeServerConfigTable_()
        {
            tracer_.Info(">> UpgradeServerConfigTable");

            using (IConfiguration dbConfiguration = GetDBConfig_(BaseVersionHandler.Configuration.Server))
            using (IConfiguration templateXmlConfiguration = GetXmlConfiguration_(BaseVersionHandler.Configuration.Server))
            {
                // The lock is released in finally, so it is freed even if one of the copies
                // throws.
                dbConfiguration.AcquireModificationLock();
                try
                {
                    // Channels Configurations
                    dbConfiguration["channelsConfig"] = templateXmlConfiguration["channelsConfig"];

                    // App Control configurations
                    dbConfiguration["AppControlConfig_3_4_3"] = dbConfiguration["AppControlConfig"];
                    // The previous AppControlConfig is first saved as AppControlConfig_3_4_3.
                    // Swapping the two assignments would lose the old value.
                    dbConfiguration["AppControlConfig"] = templateXmlConfiguration["AppControlConfig"];

                    dbConfiguration["exportImportPlugIns"] = templateXmlConfiguration["exportImportPlugIns"];
                }
                finally
                {
                    dbConfiguration.ReleaseModificationLock();
                }
            }
        }

        //------------------------------------------------------------------------
        private void UpgradeReportSchedules_()
        {
            try
            {
                tracer_.Info("Upgrade Schedules Report");
                using (DBManager dbManager = GetDBManager_())
                {
                    // These are reused across reports. GetTaskConfig overwrites reportConfig and
                    // schedules through its out parameters, so the one-element array is only a
                    // starting value.
                    object reportConfig = null;
                    ReportSchedule schedule = null;
                    Schedule[] schedules = new Schedule[1];

                    // Null is passed so the DBManager raises no notifications while the schedules
                    // are rewritten.
                    Caltavex.Utils.Config.IConfiguration scheduledReports = ServerConfigurationUtils.GetScheduledReportsConfiguration(tracer_, dbManager, null /*Don't allow notifications from DBManager*/);
                    foreach (string scheduledReportName in scheduledReports.ItemNames)
                    {
                        // Each report has its own try, so a report that fails to parse or save is
                        // logged and the remaining reports are still processed.
                        try
                        {
                            ConfigBasedTasksScheduler.GetTaskConfig(scheduledReports, scheduledReportName, out reportConfig, out schedules);
                            schedule = ReportSchedule.GetSchedule(reportConfig as string);  // Re-serialize the schedule using the current schedule serialize
                            // The stored value is re-parsed and written back in the current
                            // serialization. ToUniversalTime treats Local and Unspecified times as
                            // local, so 10:00 on a UTC+2 host becomes 08:00, while a time already
                            // marked Utc stays the same.
                            schedule.Starting = schedule.Starting.ToUniversalTime();
                            ConfigBasedTasksScheduler.SetTaskConfig(scheduledReports, scheduledReportName, schedule.ToString(), schedules);
                        }
                        catch (Exception ex)
                        {
                            tracer_.Warning(ex, "Failed Upgrade scheduled report {0}", scheduledReportName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures outside the per-report loop are logged as warnings and do not abort the
                // upgrade.
                tracer_.Warning("Error in UpgradeReportSchedules_", e);
            }
        }

        //------------------------------------------------------------------------
        private void RenamePDAAppGroupItem_()
        {
            tracer_.Info("Rename PDA App Group");

            using (IConfiguration dbConfiguration = GetDBConfig_(BaseVersionHandler.Configuration.Server))
            using (IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
            using (DBPolicyDataSource dbPolicyDataSource = new DBPolicyDataSource(tracer_, dbManagerFactory, dbConfiguration["exportImportPlugIns"] as string))
            {

                PolicyDefinition updatedPolicyDefinition = null;
                IList<DefItem> appGroupPdaDefs = null;
                bool moreRecordsExist;
                uint maxNumberOfRecordsFound;
                try
                {
                    // Only one page is read: up to 100 application-group items starting at 0. The
                    // two out values are not used afterwards.
                    appGroupPdaDefs = dbPolicyDataSource.GetAllDefItems(ReservedDefinitions.ApplicationGroups,
                                                                        /*maxdefs*/100, /*begin*/0, /*Nullable<uint>*/null, /*inspectorData*/false,
                                                                        /*true because it is only using the data from collection*/true, /*automatically-created definition*/false,
                                                                        /*definition locked by deployment*/ (bool?)null, out moreRecordsExist, out maxNumberOfRecordsFound);
                }
                catch (SOperationAbortedException soae)
                {
                    // No App Groups case
                    if (soae.Error == Errors.MatchingDefinitionsNotFound)
                    {
                        return;
                    }
                    else
                    {
                        throw;
                    }
                }

                ResourceManager rm = LocalizationUtils.OpenResource(Strings3440.LocalizerResourceName);
                // The legacy name is resolved through the resource manager, so it matches only
                // items stored under that localized text.
                string matchName = LocalizationUtils.GetString(rm, Strings3440.LegacyPDAApplicationGroupName);

                // Every matching item is renamed. updatedPolicyDefinition keeps only the
                // Definition of the last match, and only that Definition is committed below.
                foreach (DefItem defItem in appGroupPdaDefs)
                {
                    if (defItem.Name != matchName)
                    {
                        continue;
                    }
                    defItem.Name = LocalizationUtils.GetString(rm, Strings3440.PDAApplicationGroupName);
                    updatedPolicyDefinition = defItem.Definition;
                }

                // If no item matched, nothing is committed.
                if (updatedPolicyDefinition != null)
                {
                    dbPolicyDataSource.CommitDef(updatedPolicyDefinition, true, true);
                }
            }
        }

        //------------------------------------------------------------------------
        private void ModifyEventsTables_()
        {
            // Add event's policy type column
            List<LogTables> tableTypesWithPolicyType = new List<LogTables>();
            tableTypesWithPolicyType.Add(Caltavex.Common.Events.LogTables.AdminEvents);
            tableTypesWithPolicyType.Add(Caltavex.Common.Events.LogTables.Events);
            tableTypesWithPolicyType.Add(Caltavex.Common.Events.LogTables.DeviceEvents);
            tableTypesWithPolicyType.Add(Caltavex.Common.Events.LogTables.HdeEvents);
            // Each table type is expanded by ShowTables into every matching table, and the
            // policytype statement runs on each of them.
            RunNonQueryOnMultipleLogTables_(tableTypesWithPolicyType, AlterPolicyType_);
            
            // Add data event's destination DisplayName column
            List<LogTables> tableTypesWithDestinationDisplayName = new List<LogTables>();
            tableTypesWithDestinationDisplayName.Add(Caltavex.Common.Events.LogTables.Events);
            RunNonQueryOnMultipleLogTables_(tableTypesWithDestinationDisplayName, AddDisplayNameToDataEvents_);
        }

        //------------------------------------------------------------------------
        private string AlterPolicyType_()
        {
            // The External flag picks the syntax: bracketed ALTER COLUMN when it is set,
            // backticked MODIFY otherwise. The {0} placeholder receives each table name.
            if (dbInfo_.External)
            {
                return "ALTER TABLE [{0}] ALTER COLUMN policytype int";
            }
            else
            {
                return "ALTER TABLE `{0}` MODIFY policytype int(10)";
            }
        }

        //------------------------------------------------------------------------
        private string AddDisplayNameToDataEvents_()
        {
            // This follows the same External switch. It adds an nvarchar(500) column with the
            // collation shown, or a MySQL text column that defaults to NULL.
            if (dbInfo_.External)
            {
                return "ALTER TABLE [{0}] ADD [DestinationDisplayName] [nvarchar] (500) COLLATE SQL_Latin1_General_CP1_CI_AS NULL";
            }
            else
            {
                return "ALTER TABLE `{0}` ADD `DestinationDisplayName` text default NULL";
            }
        }

        /// <summary>
        /// Returns a format string with a single {0} placeholder for the table name.
        /// </summary>
        private delegate string GetQueryToRunDelegate();
        //------------------------------------------------------------------------
        private void RunNonQueryOnMultipleLogTables_(IList<LogTables> tableTypes, GetQueryToRunDelegate getNonQuery)
        {
            using (DBManager dbManager = GetDBManager_())
            {
                // All table names are collected before any statement runs. The query text is
                // fetched once and formatted per table, and an empty list runs nothing.
                ArrayList events = new ArrayList();
                foreach (LogTables logTable in tableTypes)
                {
                    events.AddRange(dbManager.ShowTables(logTable.ToString(), false));
                }

                {
                    string query = getNonQuery();
                    foreach (string tableName in events)
                    {
                        ExecuteNonQuery_(dbManager, String.Format(query, tableName));
                    }
                }
            }
        }

        #endregion

    }
}
