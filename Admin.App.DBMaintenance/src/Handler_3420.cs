/*
 * Moves a database to schema version 3420, either by building the full schema for a new install or
 * by upgrading an existing one. CreateSchema runs the embedded create scripts and then fills the
 * server, admin and policy configuration. UpgradeSchema runs these steps in order: the SQL upgrade
 * scripts, the event table changes, the edit to the server XML configuration file, and the copy of
 * template values into the server configuration table. A font install follows as a best-effort
 * step. Any failure in these steps reaches the caller as an SOperationAbortedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Caltavex.Backend.Server.DB;
using Caltavex.Common;
using Caltavex.Common.Reporting;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.App.ManagementServer;


namespace Caltavex
{
    public class Handler_3420 : BaseVersionHandler
    {
        #region Constants
        /// <summary>
        /// Passed to the base constructor as version_, which the trace messages print and which
        /// marks the schema version this handler produces.
        /// </summary>
        private const int Handler_3420_Version = 3420;
        private const string NewMessageLayout = @"layout_Dana Messages.xml";


        #endregion

        /// <summary>
        /// The {0} placeholder is not filled here. The array is handed unchanged to
        /// ExecuteNewUpgradeScripts_ between the base upgrade and post-upgrade scripts.
        /// </summary>
        static readonly String[] NewUpgradeTablesScripts = new string[]
			{
				"PostBuild.CreateDevicesTable.{0}.sql"
			};



        #region Ctors
        //------------------------------------------------------------------------
        /// <summary>
        /// Ctor.
        /// </summary>
        public Handler_3420()
            : base(Handler_3420_Version)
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
            // Returning false with -1 means this handler offers no earlier version whose backup
            // file can be taken.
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

            // A new schema is checked against CentralService, while UpgradeSchema checks against
            // Updater.
            if (validateConcurrency)
            {
                CheckConcurrency_(Caltavex.Backend.Server.DB.ServiceTypes.CentralService, runningServices);
            }


            VersionHandlerUtils.CreateNewSchema(dbInfo_,
                                                tracer_,
                                                GetEmbeddedScriptsName_(false),
                                                GetPostBuildEmbeddedScriptsName_(),
                                                myAssembly_);

            // The configuration steps run only after CreateNewSchema has finished building the
            // schema.
            UpdateServerConfigTable_(fillRestoredItems);
            UpdateAdminConfig_();
            UpdatePolicyConfig_();

            // Restored items are filled only when the caller asks for them. The same flag is also
            // passed to UpdateServerConfigTable_.
            if (fillRestoredItems)
            {
                FillRestoredItems_();
            }

            return true;
        }


        //------------------------------------------------------------------------
        public override bool UpgradeSchema(Caltavex.Backend.Server.DB.ServiceTypes runningServices, bool validateConcurrency)
        {
            // Every upgrade step sits inside this try, so the caller sees a single exception type.
            // The check compares the exact type, so a subclass of SOperationAbortedException is
            // wrapped again rather than rethrown.
            try
            {
                tracer_.Info("{0} UpgradeSchema.", version_.ToString());

                if (validateConcurrency)
                {
                    CheckConcurrency_(Caltavex.Backend.Server.DB.ServiceTypes.Updater, runningServices);
                }


                ExecuteUpgradeScripts_();
                ModifyEventsTables_();
                UpgradeServerXmlConfigFile_();
                UpgradeServerConfigTable_();

                tracer_.Info("Install Fonts");
                // The font install has its own catch. A failure here is logged and the upgrade
                // still returns true.
                try
                {
                    InstallationUtils.InstallingFont("Arial Unicode MS", "ARIALUNI.TTF");
                }
                catch (Exception err)
                {
                    tracer_.Error(err, "Fonts installation was Failed");
                }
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
        private void UpgradeServerConfigTable_()
        {
            tracer_.Info(">> UpgradeServerConfigTable");

            // Both configurations are disposed when the using block ends. The modification lock is
            // released in finally, so it is freed even when a copy step throws.
            using (IConfiguration dbConfiguration = GetDBConfig_(BaseVersionHandler.Configuration.Server))
            using (IConfiguration xmlConfiguration = GetXmlConfiguration_(BaseVersionHandler.Configuration.Server))
            {
                dbConfiguration.AcquireModificationLock();

                try
                {
                    tracer_.Info("Update file shadowing configuration version to 3");
                    // Parsing the stored XML into FileShadowingConfiguration and writing back its
                    // ToString re-serializes the value in that class's current format. Per the
                    // trace message, that format is version 3.
                    string testConfigString = dbConfiguration["fileShadowingConfigXml"].ToString();

                    // check the file shadowing configuration
                    FileShadowingConfiguration fileShadowingConfig = new FileShadowingConfiguration(testConfigString);
                    dbConfiguration["fileShadowingConfigXml"] = fileShadowingConfig.ToString();
                    VersionHandlerUtils.SetPostUpgradeFlag(tracer_, dbConfiguration);

                    tracer_.Info("Add license keys");
                    // The license keys and report generators are taken from the XML template
                    // configuration. The installation time is stamped with the local DateTime.Now,
                    // not UTC.
                    dbConfiguration["licensingPublicKey"] = xmlConfiguration["licensingPublicKey"];
                    dbConfiguration["licensingLicenseKey"] = xmlConfiguration["licensingLicenseKey"];
                    dbConfiguration["licensingInstallation"] = DateTime.Now;

                    tracer_.Info("Copy Reports Generators");
                    dbConfiguration["reportGenerators"] = xmlConfiguration["reportGenerators"];
                }
                finally
                {
                    dbConfiguration.ReleaseModificationLock();
                }
            }

            tracer_.Info("<< UpgradeServerConfigTable");
        }


        //------------------------------------------------------------------------
        private void UpgradeServerXmlConfigFile_()
        {
            tracer_.Info(">> UpgradeServerXmlConfigFile");

            // The live file is copied to ".bac", and that copy is loaded and edited. The live file
            // is overwritten only after the edited copy has been saved. The Load call sits outside
            // the try, so a parse error there goes straight to UpgradeSchema and skips the
            // template fallback.
            string backupFile = ManagementServerConstants.ServerConfigurationFile + ".bac";
            File.Copy(ManagementServerConstants.ServerConfigurationFile, backupFile, true);
            XmlDocument currentConfigDoc = new XmlDocument();
            currentConfigDoc.Load(backupFile);
            try
            {
                XmlDocument templateConfigDoc = GetXmlDocConfiguration_(BaseVersionHandler.Configuration.ServerXml);

                // Add Device Updater event processor
                tracer_.Info("Add {0} event processor", "Device Updater");
                string sectionXPathFormat = string.Format("/serverconfig/configuration[@name='{0}']/eventProcessors", "eventSinkWebService");
                // For example, the second format produces
                // "/serverconfig/configuration[@name='eventSinkWebService']/eventProcessors/processor[@name='Device
                // Updater']".
                string subNodeXPath = string.Format(sectionXPathFormat + "/processor[@name='{0}']", "Device Updater");
                ConfigurationXmlUtils.AddNodeSection(templateConfigDoc, subNodeXPath, currentConfigDoc, sectionXPathFormat);

                currentConfigDoc.Save(backupFile);
                File.Copy(backupFile, ManagementServerConstants.ServerConfigurationFile, true);

            }
            catch (Exception e)
            {
                // Fallback
                if (e.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    // An SOperationAbortedException passes through unchanged. Any other failure
                    // falls back to replacing the whole file with the template, which drops the
                    // local settings.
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
                // does not outlive the method.
                if (File.Exists(backupFile))
                {
                    File.Delete(backupFile);
                }
            }

            tracer_.Info("<< UpgradeServerXmlConfigFile");
        }


        protected override void ExecuteUpgradeScripts_()
        {
            // The order is the base upgrade scripts, then the scripts added for 3420, then the
            // base post-upgrade scripts.
            base.ExecuteUpgradeScripts_();
            ExecuteNewUpgradeScripts_(NewUpgradeTablesScripts);
            base.ExecutePostUpgradeScripts_();
        }

        //------------------------------------------------------------------------
        private void ModifyEventsTables_()
        {
            // The provider picks the script dialect. Each call replaces %TABLE_NAME% with one
            // table name, so all four tables get an OSName int column that defaults to 0.
            string upgradeTablesScript = (dbInfo_.DBProvider == DBProviders.MySql) ? SqlConstants.MySqlUpgradeEventsTables : SqlConstants.MsSqlUpgradeEventsTables;

            RunReplaceableScripts_(upgradeTablesScript, "%TABLE_NAME%", "adminevents");
            RunReplaceableScripts_(upgradeTablesScript, "%TABLE_NAME%", "dataevents");
            RunReplaceableScripts_(upgradeTablesScript, "%TABLE_NAME%", "deviceevents");
            RunReplaceableScripts_(upgradeTablesScript, "%TABLE_NAME%", "hdeevents");

            // Only external databases take this path. Every table that ShowTables returns for the
            // Events name has its UserJustificationText column rebuilt as nvarchar(500) with the
            // collation shown. The steps are rename, add, copy and drop, and the copy must run
            // before the drop or the values are lost.
            if (dbInfo_.External)
            {
                using (DBManager dbManager = GetDBManager_())
                {
                    IList allEventsTables = dbManager.ShowTables(LogTables.Events.ToString(), false);

                    foreach (string eventsTableName in allEventsTables)
                    {
                        ExecuteNonQuery_(dbManager, String.Format("EXEC sp_rename '[{0}].[UserJustificationText]', 'UserJustificationText2', 'COLUMN'", eventsTableName));
                        ExecuteNonQuery_(dbManager, String.Format("ALTER TABLE [{0}] ADD UserJustificationText nvarchar(500) COLLATE SQL_Latin1_General_CP1_CI_AS NULL", eventsTableName));
                        ExecuteNonQuery_(dbManager, String.Format("Update [{0}] set UserJustificationText = UserJustificationText2", eventsTableName));
                        ExecuteNonQuery_(dbManager, String.Format("ALTER TABLE [{0}] DROP COLUMN UserJustificationText2", eventsTableName));
                    }
                }
            }
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// This class only holds the two script constants. Each constant is one ALTER statement
        /// with a %TABLE_NAME% placeholder.
        /// </summary>
        private abstract class SqlConstants
        {
            public const string MySqlUpgradeEventsTables = @"
                ALTER TABLE `%TABLE_NAME%` ADD COLUMN `OSName` int(4) NOT NULL default '0';";

            public const string MsSqlUpgradeEventsTables = @"
                ALTER TABLE [%TABLE_NAME%] ADD [OSName] int NOT NULL default(0);";
        }

        #endregion

    }
}
