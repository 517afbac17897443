/*
 * Creates, upgrades, backs up and restores the database schema and configuration for one admin
 * version. The upgrade runs in a fixed order: SQL scripts, then a SensitivityLevel column on the
 * data-event tables, then rewrites of the server configuration table, a merge into the server XML
 * file, builtin reports, and finally new administration items. Any failure that is not already an
 * SOperationAbortedException is wrapped as an upgrade error. Configuration stores are changed only
 * while holding their modification lock, which is released in finally. The server XML file is
 * edited through a temporary copy, and if any edit fails the file is replaced by the document from
 * GetXmlDocConfiguration_.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Xml;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;
using Caltavex.Backend.Server.DB;
using Caltavex.Backup.FilterProviders;
using Caltavex.Utils.DB;
using Caltavex.Common.Cluster;
using Caltavex.Common;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy;
using Inspector = Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Events;
using Caltavex.Utils.Xml;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
    public class Handler_3470: BaseVersionHandler
    {
        public Handler_3470()
            : base(DBAdminVersions.V3470)
        {
        }

        /// <summary>
        /// Reports HANDLER_VERSION and true, so backups made by this handler carry this handler's
        /// own version number.
        /// </summary>
        public override bool GetBackupFileVersion(out int version)
        {
            version = HANDLER_VERSION;
            return true;
        }

        /// <summary>
        /// Concurrency is checked against Setup here, while upgrade and restore check against
        /// Console. Scripts run before the configuration tables are filled, and restored items are
        /// added last and only on request.
        /// </summary>
        public override bool CreateSchema(ServiceTypes runningServices, bool validateConcurrency, bool fillRestoredItems)
        {
            tracer_.Info("Create schema of {0}", version_);

			if (validateConcurrency)
			{
				CheckConcurrency_(ServiceTypes.Setup, runningServices);
			}
			
			VersionHandlerUtils.CreateNewSchema(dbInfo_, tracer_, GetEmbeddedScriptsName_(false), GetPostBuildEmbeddedScriptsName_(), myAssembly_);

			// The same fillRestoredItems flag also changes how the server configuration table is
			// filled.
			UpdateServerConfigTable_(fillRestoredItems);
			UpdateAdminConfig_();
			UpdatePolicyConfig_();

			if (fillRestoredItems)
			{
				FillRestoredItems_();
			}

            return true;
        }

        /// <summary>
        /// The step order is the upgrade order; each step works on the schema and configuration the
        /// earlier steps leave behind.
        /// </summary>
        public override bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
        {
			try
			{
				tracer_.Info("{0} UpgradeSchema.", version_.ToString());
				if (validateConcurrency)
				{
					CheckConcurrency_(ServiceTypes.Console, runningServices);
				}

				ExecuteUpgradeScripts_();
				ModifyDataEventsTables_();
				UpgradeServerConfigTable_();
				UpgradeServerXmlConfigFile_();
                UpgradeBuiltInComponents_();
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

        public override bool BackupConfiguration(
            ServiceTypes runningServices, 
            bool validateConcurrency,
            string fileName,
            string filePassword)
        {
            tracer_.Info("{0} Backup configuration. file path: {1}", version_, fileName);

			if (validateConcurrency)
			{
				CheckConcurrency_(ServiceTypes.Backup, runningServices);
			}

            // Backup and restore both go through BackupHandler_3470 with this handler's version_,
            // so the file format is tied to this version.
            BaseBackupHandler handler = new BackupHandler_3470(dbInfo_, tracer_);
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

            BaseBackupHandler handler = new BackupHandler_3470(dbInfo_, tracer_);
            return handler.Restore(version_, fileName, filePassword);
        }

		/// <summary>
		/// Copies into the database only the administration items that exist in the XML
		/// configuration but not in the database, so values already in the database are never
		/// overwritten.
		/// </summary>
		private void UpgradeAdminConfig_()
		{
			tracer_.Info("Upgrade DB Admin table");

            using (IConfiguration dbConfig = GetDBConfig_(BaseVersionHandler.Configuration.Administration))
            {
                using (IConfiguration xmlConfig = GetXmlConfiguration_(BaseVersionHandler.Configuration.Administration))
                {
                    // The lock is taken before the try, so finally releases it only after it was
                    // actually acquired.
                    dbConfig.AcquireModificationLock();
                    try
                    {
                        foreach (String name in xmlConfig.ItemNames)
                        {
                            if (!dbConfig.HasItem(name))
                            {
                                tracer_.Info("Add new item {0} to DBAdmin", name);
                                dbConfig[name] = xmlConfig[name];
                            }
                        }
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
		}

        /// <summary>
        /// Runs the base upgrade scripts, then this version's new table scripts, then the base
        /// post-upgrade scripts; the new tables are in place before the post-upgrade step runs.
        /// </summary>
        protected override void ExecuteUpgradeScripts_()
        {
            base.ExecuteUpgradeScripts_();

            ExecuteNewUpgradeScripts_(NEW_UPGRADE_TABLES_SCRIPTS);
            
            base.ExecutePostUpgradeScripts_();
        }

        private void UpgradeBuiltInComponents_()
        {
            tracer_.Info("Upgrade Builtin Reports");
            // The array is copied into an ArrayList, so the static list itself is not handed to
            // the insert.
            InsertNewBuiltinReports_(new ArrayList(NEW_UPGRADE_BUILTIN_REPORTS));
        }

        private void ModifyDataEventsTables_()
        {
            // External databases get bracket-quoted SQL Server syntax with nvarchar and an
            // explicit collation, and others get backtick-quoted syntax. In both cases the column
            // is nullable, so existing rows receive NULL.
            String sqlFormat = dbInfo_.External ?
                                    "ALTER TABLE [{0}] ADD [SensitivityLevel] [nvarchar] (255) COLLATE SQL_Latin1_General_CP1_CI_AS NULL"
                                    : "ALTER TABLE `{0}` ADD (`SensitivityLevel` varchar(255) default NULL)";
            using (DBManager dbManager = GetDBManager_())
            {
                // Every table name that ShowTables returns for DATA_EVENTS_TABLE gets the same
                // ALTER statement, one statement per table.
                IEnumerable dataEventTables = dbManager.ShowTables(DATA_EVENTS_TABLE, false);
                foreach (String table in dataEventTables)
                {
                    ExecuteNonQuery_(dbManager, String.Format(sqlFormat, table));
                }
            }
        }

        private void UpgradeServerXmlConfigFile_()
        {
            tracer_.Info(">> UpgradeServerXmlConfigFile");


            // All edits are made on this .bac copy. The real file is overwritten only after every
            // edit has succeeded, so a failure partway leaves the original untouched until the
            // catch block handles it.
            String backupFile = ManagementServerConstants.ServerConfigurationFile + ".bac";
            File.Copy(ManagementServerConstants.ServerConfigurationFile, backupFile, true);

            XmlDocument customerXmlDoc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities.
            customerXmlDoc.XmlResolver = null;
            customerXmlDoc.Load(backupFile);

            try
            {
                XmlDocument sourceXmlDoc = GetXmlDocConfiguration_(BaseVersionHandler.Configuration.ServerXml);
                // start maintenance controller offset at right time
                String xPath = String.Format("{0}/{1}", GetScheduledTaskXPath_("Cluster Nodes Maintenance"), "init");
                // Only attributes missing from the customer's init element are added, so values
                // the customer changed are kept. A missing node on either side throws, which sends
                // control to the fallback in the catch block.
                CopyMissingAttributes_(sourceXmlDoc.SelectSingleNode(xPath), (XmlElement)customerXmlDoc.SelectSingleNode(xPath), xPath);

                // start broadcaster service at right time
                xPath = String.Format("{0}/{1}", GetScheduledTaskXPath_("Cluster Broadcaster Service"), "init");
                CopyMissingAttributes_(sourceXmlDoc.SelectSingleNode(xPath), (XmlElement)customerXmlDoc.SelectSingleNode(xPath), xPath);

				// start domain syncronizer service at right time
				xPath = String.Format("{0}/{1}", GetScheduledTaskXPath_("Domain Synchronizer"), "init");
                CopyMissingAttributes_(sourceXmlDoc.SelectSingleNode(xPath), (XmlElement)customerXmlDoc.SelectSingleNode(xPath), xPath);

				// change cluster broadcaster service to new version
                XmlNode broadcasterTask = customerXmlDoc.SelectSingleNode(GetScheduledTaskXPath_("Cluster Broadcaster Service"));
                Type broadcasterType = typeof(ClusterBroadcastSamplerTask);
                // Repoints the existing broadcaster task at ClusterBroadcastSamplerTask, using the
                // simple assembly name and the full type name, while keeping the task's other
                // settings.
                broadcasterTask.Attributes["assembly"].Value = broadcasterType.Assembly.GetName().Name;
                broadcasterTask.Attributes["type"].Value = broadcasterType.FullName;

                // Add event processors
                CopyEventProcessor_(sourceXmlDoc, customerXmlDoc, "Mobile Event Processor");

				// The edited copy is saved first and then copied over the live file with
				// overwrite.
				customerXmlDoc.Save(backupFile);
				File.Copy(backupFile, ManagementServerConstants.ServerConfigurationFile, true);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                tracer_.Error(e);
				// Fallback path: the current file is kept as .old and the whole live file is
				// replaced by the source document, so any customer changes survive only in the
				// .old copy.
				tracer_.Info("Failed to replace serverconfig.xml. using new config file, old file will be saved as serverconfig.xml.old");
				File.Copy(ManagementServerConstants.ServerConfigurationFile, ManagementServerConstants.ServerConfigurationFile + ".old", true);
                XmlDocument sourceXmlDoc = GetXmlDocConfiguration_(BaseVersionHandler.Configuration.ServerXml);
                sourceXmlDoc.Save(ManagementServerConstants.ServerConfigurationFile);
			}
            finally
            {
                // The temporary .bac file is removed on success and on failure alike.
                if (File.Exists(backupFile))
                {
					File.Delete(backupFile);
                }
            }

			tracer_.Info("<< UpgradeServerXmlConfigFile");
        }

        private static string GetScheduledTaskXPath_(string taskName)
        {
            return String.Format("/serverconfig/configuration[@name='{0}']/{1}/{2}[@{3}='{4}']",
                "localService", "scheduledTasks", "task", "name", taskName);
        }

        /// <summary>
        /// Walks the source attributes and adds each one the target lacks. Attributes the target
        /// already has keep their current value, even if it differs from the source.
        /// </summary>
        private void CopyMissingAttributes_(XmlNode fromElem, XmlElement toElem, string targetXPath)
        {
            foreach (XmlAttribute attribute in fromElem.Attributes)
            {
                if (toElem.Attributes[attribute.Name] == null)
                {
                    tracer_.Info("Adding attribute {0} to element {1}", attribute.Name, targetXPath);
                    XmlUtils.SetAttributeValue(toElem, attribute.Name, attribute.Value, false);
                }
            }
        }

        /// <summary>
        /// Deep-copies the named processor from the source document into the target's
        /// eventProcessors element, inserting it right after that element's first child.
        /// </summary>
        private void CopyEventProcessor_(XmlNode sourceRoot, XmlNode targetRoot, string processorName)
        {
            string rootXPath = String.Format("/serverconfig/configuration[@name='{0}']/{1}", "eventSinkWebService", "eventProcessors");
            XmlNode rootElement = targetRoot.SelectSingleNode(rootXPath);
            string xPath = String.Format("{0}/{1}[@{2}='{3}']", rootXPath, "processor", "name", processorName);
            XmlNode sourceElement = sourceRoot.SelectSingleNode(xPath);

            // ImportNode is needed because a node from one XmlDocument cannot be inserted into
            // another. The deep copy brings along all child elements.
            XmlNode sourceElementImported = rootElement.OwnerDocument.ImportNode(sourceElement, true);
            tracer_.Info("Adding event processor named '{0}'", processorName);
            // If eventProcessors has no children, FirstChild is null and InsertAfter puts the node
            // at the start.
            rootElement.InsertAfter(sourceElementImported, rootElement.FirstChild);
        }

		/// <summary>
		/// There is no catch here, so failures reach UpgradeSchema and are wrapped there. The
		/// post-upgrade flag is set only after every rewrite before it has succeeded.
		/// </summary>
		private void UpgradeServerConfigTable_()
		{
			tracer_.Info(">> UpgradeServerConfigTable");

            using (IConfiguration dbConfig = GetDBConfig_(BaseVersionHandler.Configuration.Server))
            {
                dbConfig.AcquireModificationLock();
                try
                {
                    dbConfig["channelsConfig"] = UpgradeChannelsConfig_(dbConfig["channelsConfig"]);
                    String directoryProviderConfig = dbConfig["directoryProviderConfig"] as String;
                    dbConfig["directoryProviderConfig"] = UpgradeDirectoryProviderConfig_(directoryProviderConfig);
                    using (IConfiguration xmlConfig = GetXmlConfiguration_(BaseVersionHandler.Configuration.Server))
                    {
                        tracer_.Info("Update file shadowing configuration version to 4");
                        FileShadowingConfiguration fileShadowingConfiguration =
                            new FileShadowingConfiguration(dbConfig["fileShadowingConfigXml"].ToString());
                        dbConfig["fileShadowingConfigXml"] = fileShadowingConfiguration.ToString();

                        tracer_.Info("Adapt Export Import Plugins Configuration following changes of namespaces.");
                        // Unlike UpgradeAdminConfig_, these keys are overwritten outright with the
                        // XML values, so any database customization of them is replaced.
                        dbConfig["exportImportPlugIns"] = xmlConfig["exportImportPlugIns"];
                        dbConfig["gatewayInstallFilesFolder"] = xmlConfig["gatewayInstallFilesFolder"];
                        dbConfig["reverseProxyInstallFilesFolder"] = xmlConfig["reverseProxyInstallFilesFolder"];

                        tracer_.Info("Add MobileOSNames");
                        dbConfig["mobileOSNames"] = xmlConfig["mobileOSNames"];
                    }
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
        /// Both replacements act on every occurrence anywhere in the string, not only inside
        /// AdapterName.
        /// </summary>
        private static String UpgradeDirectoryProviderConfig_(String providerConfig)
        {
            // AdapterName="Caltavex.Backend.Server.Domain.ActiveDirectoryAdapter,Backend.Server" 
            // AdapterName="Caltavex.ActiveDirectoryAdapter,Common" 
            return providerConfig.Replace("Caltavex.Backend.Server.Domain.", "Caltavex.").Replace(",Backend.Server", ",Common");
        }

        private static string UpgradeChannelsConfig_(object channelsConfigObj)
        {
            XmlDocument channelsConfig = new XmlDocument();
            channelsConfig.XmlResolver = null;
            string inspectorXPath = String.Format("{0}[@{1}='{2}']/{3}[@{4}='{5}']/{6}",
                "Feature", "value", "$$$inspector",
                "channel", "name", Inspector.Channels.DataLabel.ToString(),
                "DataLabel");
            channelsConfig.LoadXml((String)channelsConfigObj);

            // Verify that DataLabel channel is not exist yet:
            XmlNode inspectorsDataLabelChannelNode = channelsConfig.DocumentElement.SelectSingleNode(inspectorXPath);
            if (inspectorsDataLabelChannelNode != null)
            {
                return channelsConfigObj.ToString();
            }

            // Add DataLabel channel node to all channels nodes
            string channelXpath = String.Format("{0}/{1}",
                "Feature", "channel");
            // Every Feature/channel under the root, for every feature, gets an empty DataLabel
            // child.
            XmlNodeList channelsList = channelsConfig.DocumentElement.SelectNodes(channelXpath);
            foreach (XmlNode channel in channelsList)
            {
                channel.AppendChild(channelsConfig.CreateElement("DataLabel"));
            }

            // The lookup is repeated because the DataLabel element it should find was only just
            // appended above.
            inspectorsDataLabelChannelNode = channelsConfig.DocumentElement.SelectSingleNode(inspectorXPath);
            // Fill DataLabel channels
            foreach (DataLabeling dataLabeling in Enum.GetValues(typeof(DataLabeling)))
            {
                // Each DataLabeling member named X becomes <DataLabel name="X"
                // value="ChannelDefinition_X"/>, added in enum order.
                string dataLableStr = dataLabeling.ToString();
                XmlElement dataLabelElement = channelsConfig.CreateElement("DataLabel");
                XmlUtils.SetAttributeValue(dataLabelElement, "name", dataLableStr,
                                           false);
                XmlUtils.SetAttributeValue(dataLabelElement, "value",
                                           String.Format(DATA_LABEL_LOC_FORMAT, dataLableStr), false);
                inspectorsDataLabelChannelNode.AppendChild(dataLabelElement);
            }
            return XmlUtils.ToString(channelsConfig.DocumentElement, true);
        }

        private const string DATA_EVENTS_TABLE = "dataevents";
        /// <summary>
        /// The {0} placeholder is filled in by ExecuteNewUpgradeScripts_.
        /// </summary>
        private static readonly string[] NEW_UPGRADE_TABLES_SCRIPTS = 
        {
            "CreateTranslationCacheTable.{0}.sql"
        };
        private static readonly string[] NEW_UPGRADE_BUILTIN_REPORTS =
        {
            "MobileDeviceStatusByOU"
        };
        private const int HANDLER_VERSION = DBAdminVersions.V3470;
        private const string DATA_LABEL_LOC_FORMAT = "ChannelDefinition_{0}";
    }
}
