/*
 * Carries a database to handler version 3460 and performs backup and restore for that version.
 * CreateSchema builds a fresh database from embedded scripts and then seeds its configuration.
 * UpgradeSchema moves an older database forward: it runs the base and new-table scripts, adds
 * columns to event log tables, rewrites server and admin configuration, merges one value into the
 * server XML file and inserts two new built-in reports. Configuration backup and restore go
 * through BackupHandler_3460. BackupKeys writes the database info and stored keys into a
 * password-encrypted file, impersonating a domain user when the target is a network path.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

using Caltavex.Backend.Server.DB;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Secrets;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
    public class Handler_3460 : BaseVersionHandler
    {
        #region Constants

        private const int HANDLER_VERSION = 3460;

        /// <summary>
        /// Stored as the value attribute of each Classify security action that
        /// AddClassifySecurityAction_ adds.
        /// </summary>
        private const string CLASSIFY_LOCALIZATION_NAME = "ChannelDefinition_Classify";

        #endregion

        #region Members

        /// <summary>
        /// Run by ExecuteUpgradeScripts_ after the base scripts and before the post-upgrade
        /// scripts.
        /// </summary>
        private static readonly string[] NewUpgradeTablesScripts = new string[] 
                    { 
                        @"CreateUserClassificationEventsTable.{0}.sql",
                        @"CreateMobileDevicesTable.{0}.sql"
                    };

        /// <summary>
        /// Only these two report names are passed to InsertNewBuiltinReports_ during the upgrade.
        /// </summary>
        private static readonly string[] NewUpgradeBuiltinReports_ =
             new string[]{"ClassifyingUsersActivity",
                          "DataClassificationAccuracy"
		        };

        /// <summary>
        /// The eight channels that receive a Classify security action when channelsConfig is
        /// upgraded. Listed channels that are missing from the configuration are skipped.
        /// </summary>
        private static readonly Channels[] CLASSIFY_ENABLED_CHANNELS = { Channels.Clipboard, Channels.Fax, 
                                                                         Channels.Ftp, Channels.Http, 
                                                                         Channels.LocalPrinting, Channels.Applications, 
                                                                         Channels.RemovableDevices, Channels.Telephony };

        #endregion

        #region c'tor

        public Handler_3460()
            : base(HANDLER_VERSION)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reports 3460 as its backup file version and returns true to say that it has one.
        /// </summary>
        public override bool GetBackupFileVersion(out int version)
        {
            version = HANDLER_VERSION;
            return true;
        }

        public override bool CreateSchema(ServiceTypes runningServices, bool validateConcurrency, bool fillRestoredItems)
        {
            tracer_.Info("Create schema of {0}", version_);

            // Schema creation checks against ServiceTypes.Administration, while upgrade, restore
            // and key backup check against ServiceTypes.Server.
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.Administration, runningServices);
            }

            VersionHandlerUtils.CreateNewSchema(dbInfo_, tracer_, GetEmbeddedScriptsName_(false), GetPostBuildEmbeddedScriptsName_(), myAssembly_);

            UpdateServerConfigTable_(fillRestoredItems);

            UpdateAdminConfig_();

            UpdatePolicyConfig_();

            // fillRestoredItems is also passed to UpdateServerConfigTable_, and here it decides
            // whether FillRestoredItems_ runs as the last step.
            if (fillRestoredItems)
            {
                FillRestoredItems_();
            }

            return true;
        }

        public override bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
        {
            try
            {
                tracer_.Info("{0} UpgradeSchema.", version_.ToString());

                if (validateConcurrency)
                {
                    CheckConcurrency_(ServiceTypes.Server, runningServices);
                }

                // This call goes to the override below, so the two new tables are created before
                // the existing log tables are altered.
                ExecuteUpgradeScripts_();
                
                // Both ALTER steps add their columns unconditionally, so they require tables that
                // do not have those columns yet. A rerun over tables that were already altered
                // fails the ALTER and aborts the upgrade.
                ModifyDataEventsTables_();

                AddHardwareTypeColumnToEventsTables_();

                UpgradeServerConfigTable_();

                UpgradeAdminConfig_();

                UpgradeServerXmlConfigFile_();

                UpgradeBuiltInComponents_();

            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception exp)
            {
                // Reached only for exceptions that are neither SOperationAbortedException nor a
                // subclass of it, because the earlier catch takes those.
                throw new SOperationAbortedException(exp, Caltavex.Utils.Exceptions.Errors.DB_ManagerError_UnableToAlterSchema);
            }
            return true;
        }

        public override bool BackupConfiguration(ServiceTypes runningServices, bool validateConcurrency, string fileName, string filePassword)
        {
            tracer_.Info("{0} Backup configuration. file path: {1}", version_, fileName);

            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.Console, runningServices);
            }

            // Backup and restore both delegate to a BackupHandler_3460 built from the same dbInfo_
            // and tracer_, passing version_ along with the file name and password.
            BaseBackupHandler backupHandler = new BackupHandler_3460(dbInfo_, tracer_);
            return backupHandler.Backup(version_, fileName, filePassword);
        }

        public override bool RestoreConfiguration(ServiceTypes runningServices, bool validateConcurrency, string fileName, string filePassword)
        {
            tracer_.Info("{0} Restore configuration. file path: {1}", version_.ToString(), fileName);

            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.Server, runningServices);
            }

            BaseBackupHandler backupHandler = new BackupHandler_3460(dbInfo_, tracer_);
            return backupHandler.Restore(version_, fileName, filePassword);
        }

        public override bool BackupKeys(ServiceTypes runningServices, bool validateConcurrency, string fileName, string password)
        {
            try
            {
                tracer_.Info("{0} Backup Keys. file path: {1}", version_.ToString(), fileName);

                if (validateConcurrency)
                {
                    CheckConcurrency_(ServiceTypes.Server, runningServices);
                }

                // A path on a mapped drive is turned into its UNC form first, so the test below
                // also recognizes it as a network path.
                fileName = WinEnvUtils.GetUncOfMappedDrivePath(fileName);
                // Only paths that start with two backslashes count as network paths. Local and
                // relative paths are written under the current identity.
                if (fileName.StartsWith("\\\\")) // Network Path - impersonate.
                {
                    tracer_.Info("Network path. using impersonation. file path- {0}", fileName);
                    WindowsUserImpersonator impersonator = GetDomainUserImpersonator_();
                    // Impersonation starts before the using block, and the block disposes the
                    // impersonator once the file has been written.
                    impersonator.Impersonate();
                    using (impersonator)
                    {
                        CreateSecretsFile_(fileName, password);
                    }
                }
                else
                {
                    CreateSecretsFile_(fileName, password);
                }
            }
            catch (Exception exp)
            {
                if (exp.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    throw;
                }
                // The error carries fileName in its UNC form when it was converted above.
                throw new SOperationAbortedException(exp, Caltavex.Utils.Exceptions.Errors.Maintenance_UnableToBackupKeyFile, new object[] { fileName });
            }
            return true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds to the DB admin configuration each item from the XML admin configuration that the
        /// DB lacks, leaving existing DB values as they are. The one exception is
        /// userClassificationLogsCreationTime: when the XML lists it, the DB value is set to the
        /// current local time.
        /// </summary>
        private void UpgradeAdminConfig_()
        {
            tracer_.Info("Upgrade DB Admin table");

            using (IConfiguration dbAdminConfig = GetDBConfig_(Configuration.Administration))
            {
                using (IConfiguration xmlAdminConfig = GetXmlConfiguration_(Configuration.Administration))
                {
                    // All changes are made under the modification lock, which the finally block
                    // releases even when an item fails.
                    dbAdminConfig.AcquireModificationLock();
                    try
                    {
                        foreach (String itemName in xmlAdminConfig.ItemNames)
                        {
                            // existing entry will be updated.
                            if (itemName == "userClassificationLogsCreationTime")
                            {
                                dbAdminConfig[itemName] = DateTime.Now;
                                continue;
                            }

                            if (!dbAdminConfig.HasItem(itemName))
                            {
                                tracer_.Info("Add new item {0} to DBAdmin", itemName);
                                dbAdminConfig[itemName] = xmlAdminConfig[itemName];
                            }
                        }
                    }
                    catch (SOperationAbortedException)
                    {
                        throw;
                    }
                    catch (Exception exc)
                    {
                        // Other failures become an SOperationAbortedException with the
                        // unable-to-add-configuration error.
                        throw new SOperationAbortedException(exc, Caltavex.Utils.Exceptions.Errors.DB_ManagerError_UnableToAddConfiguration);
                    }
                    finally
                    {
                        dbAdminConfig.ReleaseModificationLock();
                    }
                }
            }
        }

        /// <summary>
        /// Copies the eventProcessors item value from the new template into the existing server
        /// config file and keeps all other settings. The merged document is saved into the .bac
        /// copy, which then overwrites the live file. On failure the live file is kept as .old and
        /// replaced by the bare template. The .bac copy is deleted in every case.
        /// </summary>
        private void UpgradeServerXmlConfigFile_()
        {
            tracer_.Info(">> UpgradeServerXmlConfigFile");

            String backupFileName = ManagementServerConstants.ServerConfigurationFile + ".bac";
            File.Copy(ManagementServerConstants.ServerConfigurationFile, backupFileName, true);

            XmlDocument oldConfigXmlDoc = new XmlDocument();
            oldConfigXmlDoc.Load(backupFileName);

            try
            {
                XmlDocument newConfigXmlDoc = GetXmlDocConfiguration_(Configuration.ServerXml);

                // Resolves to
                // /serverconfig/configuration[@name='eventSinkWebService']/item[@name='eventProcessors'].
                string xpath = string.Format("/serverconfig/configuration[@name='{0}']/item[@name='{1}']",
                    "eventSinkWebService", "eventProcessors");

                // copy the event processors value from the new config file
                ConfigurationXmlUtils.CopyValueFromNodeConfiguration(newConfigXmlDoc, oldConfigXmlDoc, xpath);


                // Only write backup file after everything was done.
                oldConfigXmlDoc.Save(backupFileName);
                System.IO.File.Copy(backupFileName, ManagementServerConstants.ServerConfigurationFile, true);
            }
            catch (Exception exc)
            {
                if (exc.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    throw;
                }
                tracer_.Error(exc);
                tracer_.Info("Failed to replace serverconfig.xml. using new config file, old file will be saved as serverconfig.xml.old");
                try
                {
                    File.Copy(ManagementServerConstants.ServerConfigurationFile, ManagementServerConstants.ServerConfigurationFile + ".old", true);
                    XmlDocument newConfigXmlDoc = GetXmlDocConfiguration_(Configuration.ServerXml);
                    newConfigXmlDoc.Save(ManagementServerConstants.ServerConfigurationFile);
                }
                catch
                {
                    throw;
                }
            }
            finally
            {
                if (File.Exists(backupFileName))
                {
                    File.Delete(backupFileName);
                }
            }
            tracer_.Info("<< UpgradeServerXmlConfigFile");
        }

        /// <summary>
        /// Under the modification lock of the server configuration, this stores a hashed password,
        /// turns forceFIPSCompliance off, restructures channelsConfig and sets the post-upgrade
        /// flag. There is no catch here, so any error releases the lock and reaches UpgradeSchema,
        /// which wraps it.
        /// </summary>
        private void UpgradeServerConfigTable_()
        {
            tracer_.Info(">> UpgradeServerConfigTable");

            using (IConfiguration dbConfig = GetDBConfig_(Configuration.Server))
            {
                dbConfig.AcquireModificationLock();
                try
                {
                    // create new values
                    VersionHandlerUtils.InsertHashedPassword(dbConfig, dbInfo_);
                    dbConfig["forceFIPSCompliance"] = false;
                    // The stored value must be an XML string. The restructured form is written
                    // back under the same key.
                    dbConfig["channelsConfig"] = UpgradeChannelsConfig_(dbConfig["channelsConfig"]);

                    VersionHandlerUtils.SetPostUpgradeFlag(tracer_, dbConfig);
                }
                finally
                {
                    dbConfig.ReleaseModificationLock();
                }
            }

            tracer_.Info("<< UpgradeServerConfigTable");
        }

        #region Upgrade Channels Configuration

        /// <summary>
        /// Wraps an old flat channels configuration into two Feature elements. Example:
        /// &lt;X&gt;&lt;channel name="Clipboard"/&gt;&lt;channel name="Http"/&gt;&lt;/X&gt; becomes
        /// &lt;ChannelsConfiguration&gt;, containing a Feature with value $$$inspector that holds
        /// both channels and a Feature with value $$$mobile that holds Clipboard only, minus its
        /// PullFile action. The inspector feature then gets Classify actions. The old root name is
        /// dropped.
        /// </summary>
        private static string UpgradeChannelsConfig_(object channelsConfigObj)
        {
            XmlDocument channelsConfigDoc = new XmlDocument();
            channelsConfigDoc.LoadXml((string)channelsConfigObj);
            
            // A first child named Feature marks a value that was already upgraded, and it is
            // returned unchanged, so a second run changes nothing. A root with no children makes
            // ChildNodes[0] null, and reading its Name throws.
            if (channelsConfigDoc.DocumentElement.ChildNodes[0].Name == "Feature")
            {
                //already updated
                return channelsConfigDoc.DocumentElement.OuterXml;
            }

            XmlDocument upgradedDoc = new XmlDocument();
            XmlElement newRootEle = upgradedDoc.CreateElement("ChannelsConfiguration");
            
            XmlElement inspectorFeature = upgradedDoc.CreateElement("Feature");
            XmlUtils.SetAttributeValue(inspectorFeature, "value", "$$$inspector", false);
            // Setting InnerXml re-parses the old children as markup inside upgradedDoc, so the
            // copies belong to the new document without an import.
            inspectorFeature.InnerXml = channelsConfigDoc.DocumentElement.InnerXml;
            newRootEle.AppendChild(inspectorFeature);
            
            XmlElement mobileFeature = upgradedDoc.CreateElement("Feature");
            XmlUtils.SetAttributeValue(mobileFeature, "value", "$$$mobile", false);
            // Requires a Clipboard channel in the old configuration. Without one, clipboardNode is
            // null and the next line throws.
            XmlNode clipboardNode = inspectorFeature.SelectSingleNode(string.Format("./{0}[@{1}='{2}']", "channel", "name", Channels.Clipboard.ToString()));
            // The mobile feature copies the clipboard channel before any Classify action is added,
            // so the mobile copy never gets one.
            mobileFeature.InnerXml = clipboardNode.OuterXml;
            
            // Update Mobile channels policy to remove the PullFile action from the clipboard channel
            XmlElement pullFileSecurityAction = (XmlElement)mobileFeature.SelectSingleNode(
                                                string.Format("./{0}[@{1}='{2}']/{3}/{4}[@{5}='{6}']",
                                                            "channel",
                                                            "name",
                                                            Channels.Clipboard.ToString(),
                                                            "SecurityActions",
                                                            "SecurityAction",
                                                            "name",
                                                            SecurityActions.PullFile));
            // Requires the copied clipboard channel to have a PullFile security action. Without
            // one, the selected node is null and this line throws.
            pullFileSecurityAction.ParentNode.RemoveChild(pullFileSecurityAction);

            newRootEle.AppendChild(mobileFeature);

            // add classify security action item
            AddClassifySecurityAction_(upgradedDoc, inspectorFeature);
            
            // newRootEle was never appended to upgradedDoc, but OuterXml still serializes it with
            // all its children.
            return newRootEle.OuterXml;
        }

        /// <summary>
        /// Adds a SecurityAction with name Classify and value ChannelDefinition_Classify to the
        /// SecurityActions element of each listed channel found under configNode. The new action is
        /// inserted before the last child, so it lands second to last. When SecurityActions is
        /// empty, LastChild is null and InsertBefore appends the action.
        /// </summary>
        private static void AddClassifySecurityAction_(XmlDocument doc, XmlNode configNode)
        {
            foreach (Channels channelName in CLASSIFY_ENABLED_CHANNELS)
            {
                XmlNode actionsNode = configNode.SelectSingleNode(string.Format("./{0}[@{1}='{2}']/{3}",
                                                                   "channel",
                                                                   "name",
                                                                   channelName,
                                                                   "SecurityActions"));
                if (actionsNode != null)
                {
                    XmlElement newActionEle = doc.CreateElement("SecurityAction");
                    XmlUtils.SetAttributeValue(newActionEle, "name", SecurityActions.Classify.ToString(), false);
                    XmlUtils.SetAttributeValue(newActionEle, "value", CLASSIFY_LOCALIZATION_NAME, false);
                    actionsNode.InsertBefore(newActionEle, actionsNode.LastChild);
                }
            }
        }

        #endregion


        private void UpgradeBuiltInComponents_()
        {
            tracer_.Info("Upgrade Builtin Reports");
            InsertNewBuiltinReports_(new ArrayList(NewUpgradeBuiltinReports_));
        }

        /// <summary>
        /// Runs the base scripts, then the two new-table scripts, then the base post-upgrade
        /// scripts, so the post-upgrade step runs after the new tables exist.
        /// </summary>
        protected override void ExecuteUpgradeScripts_()
        {
            base.ExecuteUpgradeScripts_();

            // Apply new tables scripts
            ExecuteNewUpgradeScripts_(NewUpgradeTablesScripts);

            base.ExecutePostUpgradeScripts_();
        }

        /// <summary>
        /// Adds DataSecurityRuleName and three nullable Classify text columns to every table that
        /// ShowTables returns for the Data log-table name. The _SQLServer script is used when
        /// dbInfo_.External is true and the _MySQL script otherwise. {0} receives each table name.
        /// </summary>
        private void ModifyDataEventsTables_()
        {
            // Add new security rule name field to data tables
            String modifyTablesScript_SQLServer =
                @"ALTER TABLE [{0}] ADD [DataSecurityRuleName] [nvarchar] (255) COLLATE SQL_Latin1_General_CP1_CI_AS NULL, [ClassifySuccesses] [ntext] COLLATE SQL_Latin1_General_CP1_CI_AS NULL, [ClassifyAdded] [ntext] COLLATE SQL_Latin1_General_CP1_CI_AS NULL, [ClassifyRemoved] [ntext] COLLATE SQL_Latin1_General_CP1_CI_AS NULL";

            String modifyTablesScript_MySQL =
                @"ALTER TABLE `{0}` ADD (`DataSecurityRuleName` varchar(255) default NULL, `ClassifySuccesses` text default NULL, `ClassifyAdded` text default NULL, `ClassifyRemoved` text default NULL)";

            using (DBManager dbMan = GetDBManager_())
            {
                IEnumerable dataTables = dbMan.ShowTables(LogTables.Data.ToString(), false);
                foreach (string dataTable in dataTables)
                {
                    ExecuteNonQuery_(dbMan,
                        string.Format(dbInfo_.External ? modifyTablesScript_SQLServer : modifyTablesScript_MySQL,
                                                                                      dataTable));
                }
            }
        }

        /// <summary>
        /// Adds a non-null HardwareType int column with default 0 to the tables of each LogTables
        /// value. The default lets existing rows satisfy NOT NULL.
        /// </summary>
        private void AddHardwareTypeColumnToEventsTables_()
        {
            String modifyTablesScript_SQLServer = @"ALTER TABLE [{0}] ADD  [HardwareType] [int] NOT NULL default(0)";

            String modifyTablesScript_MySQL = @"ALTER TABLE `{0}` ADD `HardwareType` int(4) NOT NULL default '0'";

            using (DBManager dbMan = GetDBManager_())
            {
                foreach (LogTables logTable in Enum.GetValues(typeof(LogTables)))
                {
                    switch (logTable)
                    {
                        // These two log table kinds are skipped and get no HardwareType column.
                        case LogTables.HardDisk:
                        case LogTables.MachineStartStop:
                            break;
                        default:
                            IEnumerable tables = dbMan.ShowTables(logTable.ToString(), false);
                            foreach (string table in tables)
                            {
                                ExecuteNonQuery_(dbMan,
                                    string.Format(dbInfo_.External ? modifyTablesScript_SQLServer : modifyTablesScript_MySQL,
                                                                                          table));
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the target directory if it is missing and collects the serialized dbInfo_ plus
        /// six values from the server DB configuration into a SecretKeys set. Its bytes are
        /// encrypted with the password using AlgorithmId.Rijndael256, and the result is written
        /// out, replacing any existing file.
        /// </summary>
        private void CreateSecretsFile_(String fileName, String password)
        {
            String directoryName = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(directoryName))
            {
                tracer_.Info("Create Directory- {0}", directoryName);
                Directory.CreateDirectory(directoryName);
            }

            SecretKeys keys = new SecretKeys();
            keys["dbInfo"] = XmlUtils.ToString(dbInfo_.ToXml(true).DocumentElement, true);

            using (DBManager dbMan = GetDBManager_())
            {
                // Each cast requires the stored value to be a string or null. Any other type
                // throws InvalidCastException, which BackupKeys wraps as an
                // SOperationAbortedException.
                using (IConfiguration dbConfig = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbMan).Unwrap())
                {
                    keys["policySym"] = (string)dbConfig["policySymKey"];
                    keys["policyRsa"] = (string)dbConfig["policyRsaConfig"];
                    keys["eventsRsa"] = (string)dbConfig["eventsRsaConfig"];

                    keys["storageSymKey"] = (string)dbConfig["storageSymKey"];
                    keys["storageSymIV"] = (string)dbConfig["storageInitVector"];
                    keys["storageSymKey256"] = (string)dbConfig["storageSymKey256"];
                }
            }

            File.WriteAllBytes(fileName, BasicCryptoUtils.PasswordEncrypt(keys.GetBytes(), password, AlgorithmId.Rijndael256));
        }

        #endregion
    }
}
