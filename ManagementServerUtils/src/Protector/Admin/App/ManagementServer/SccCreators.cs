/*
 * Builds agent SCC files from the server's stored policies. CreateDlpAgentScc writes a fresh
 * SQLite database at the target path. It creates tables from embedded .sql scripts, publishes the
 * default machine and protector policies, saves reserved definitions, and inserts key/value rows
 * into the "datastorage" table. Unless FIPS compliance is forced, it then appends legacy ASCII
 * text for upgrades. CreateLegacyProtectorAgentScc instead runs the protector agent policy through
 * a chain of publish sinks and hands the resulting plain text to SccUtils. Both methods trace any
 * exception and return false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Policy.Publishing;
using Caltavex.Common.Agent;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;
using PublishedPolicyCollection = System.Collections.Generic.Dictionary<Caltavex.Common.Policy.PolicyTypes, Caltavex.Common.Policy.Publishing.PublishedPolicy>;
namespace Caltavex.Protector.Admin.App.ManagementServer
{
    public static class SccCreators
    {
        /// <summary>
        /// Creates DLP agent SCC file
        /// </summary>
        /// <param name="filePath">File Path</param>
        /// <param name="dbConfig">Configuration</param>
        /// <param name="policyDataSource">Policy Data Source</param>
        /// <param name="cultureInfo">Culture Info</param>
        /// <param name="licensingInfo">Licensing Info</param>
        /// <param name="initialPolicyName">Initial Policy Name</param>
        /// <param name="tracer">Tracer</param>
        /// <returns>true on success</returns>
        public static bool CreateDlpAgentScc(string filePath, IConfiguration dbConfig, IPolicyDataSource policyDataSource,
                                             CultureInfo cultureInfo, ILicensingInfo licensingInfo, string initialPolicyName,
                                             Tracer tracer)
        {
            tracer.Info("Going to create initial DLP agent policy int path {0}", filePath);
            try
            {
                // The database is fully written and its connection released before the legacy text
                // is appended, so the file holds SQLite content followed by plain ASCII text.
                ExportPolicyToDb_(filePath, policyDataSource, tracer, dbConfig, cultureInfo, licensingInfo, initialPolicyName);

                // Convert.ToBoolean returns false for a missing (null) value, so the appendix is
                // written by default. A string that is neither "true" nor "false" throws and ends
                // in the catch below.
                if (Convert.ToBoolean(dbConfig["forceFIPSCompliance"]))
                {
                    tracer.Warning("FIPS compliance is enabled, legacy SCC appendix will not be generated.");
                }
                else
                {
                    tracer.Info("Appending non-sqlite legacy SCC text to the file to be read for upgrade.");
                    string legacyTxtToAdd = ServerUtils.GetLegacyUpgradeAgentPolicy(cultureInfo, dbConfig);
                    File.AppendAllText(filePath, legacyTxtToAdd, System.Text.Encoding.ASCII);
                }

            }
            catch (Exception e)
            {
                tracer.Error(e, "Failed building DLP agent policy");

                return false;
            }

            tracer.Info("Finish building DLPAgent Policy");

            return true;
        }

        /// <summary>
        /// Only these reserved definitions have their items copied into the SCC. Other reserved
        /// definitions are still saved, but without items added here.
        /// </summary>
        static readonly string[] defsToExport_ = new string[] { ReservedDefinitions.SummaryReportParameters.ToString(), ReservedDefinitions.DeviceInquiryParameters.ToString(), ReservedDefinitions.GlobalAdminMessages.ToString() };


        /// <summary>
        /// Single-placeholder formats applied to configuration values, so each result is just the
        /// value's text. A null value formats as an empty string.
        /// </summary>
        const string eventDispatcherRsaConfig_ = "{0}";
        const string policySymethricKey_ = "{0}";
        const string policyEncryptionKey_ = "{0}";

        static void ExportPolicyToDb_(string fileName, IPolicyDataSource policyDataSource, Tracer tracer, IConfiguration dbConfig,
                                      CultureInfo cultureInfo,
                                      ILicensingInfo licensingInfo, string initialPolicyName)
        {
            // Removing any previous file means the SQLite database starts empty and the schema
            // scripts run against no existing tables.
            if (File.Exists(fileName))
            {
                FileUtils.Delete(fileName);
            }

            var dbInfo_ = new DBInfo(string.Empty, fileName, DBProviders.SQLite);
            var provider = new SQLiteDBProvider(tracer.Clone("DBProvider"), dbInfo_);

            var factory = new PooledDBManagerFactory(provider);
            // One connection serves schema creation and every SetData_ insert. The definition
            // repository works through the same factory, and the connection is released in the
            // finally block.
            var dbManager = factory.AcquireConnectedDBManager();
            var def = new DBDefRepository(tracer, factory);
            try
            {
                CreateDatabaseSchema_(dbManager);

                // The machine policy is fetched once and used below both as a published policy and
                // as the settings source for both publications.
                var machinePolicy = policyDataSource.GetPolicy(ReservedPolicyIds.ReservedIds.DefaultMachine, false, true);

                var globalSettingsPolicy = policyDataSource.GetPolicy(ReservedPolicyIds.ReservedIds.DefaultProtectorAgent, false, true);

                // Here the machine policy is both the settings source and the published policy.
                // Its name is overwritten with initialPolicyName before it is committed.
                def.CommitMachinePolicy(GetPublishedPolicy_(policyDataSource, licensingInfo, dbConfig, cultureInfo, machinePolicy, machinePolicy, initialPolicyName, tracer));

                // The published result replaces the local variable and is stored as text under
                // "defaultProtectorPolicy" further down.
                globalSettingsPolicy = GetPublishedPolicy_(policyDataSource, licensingInfo, dbConfig, cultureInfo, machinePolicy, globalSettingsPolicy, initialPolicyName, tracer);

                GetDefinitionsForScc_(policyDataSource, def);

                // Each key becomes one row in "datastorage". A failed insert throws, which skips
                // the remaining keys and lands in the caller's catch after the finally block
                // releases the connection.
                SetData_("eventDispatcherRsaConfig", CreateEventDispatcherString_(dbConfig), dbManager, provider);

                SetData_("policySymmetricKey", CreatePolicySymethricConfigString_(dbConfig), dbManager, provider);

                SetData_("policyEncryptionKey", CreatePolicyEncryptionKeyConfigString_(dbConfig), dbManager, provider);

				// Stores only the "$$$agentprotector" body of the default user agent policy, as
				// text.
				SetData_("defaultProtectorAgentPolicy", policyDataSource.GetPolicy(ReservedPolicyIds.ReservedIds.DefaultUserAgent, false, true).GetBody("$$$agentprotector").ToString(), dbManager, provider);
                
				SetData_("defaultProtectorPolicy", globalSettingsPolicy.ToString(), dbManager, provider);
               
				SetData_("version", DataRepositoryConsts.SccVersion.ToString(), dbManager, provider);

                // The value is null when the configuration entry is missing or not a string.
                SetData_("scheduledTasksConfig", GetAgentScheduledTasksConfig_(dbConfig), dbManager, provider);

            }
            finally
            {
                // The manager goes back to the pool before the factory holding it is disposed.
                factory.ReleaseDBManager(dbManager);
                factory.Dispose();
            }
        }

        /// <summary>
        /// Each embedded resource whose name ends with ".sql" (case-sensitive) is read whole and
        /// run as one batch. Scripts run in the order GetManifestResourceNames returns them.
        /// </summary>
        static void CreateDatabaseSchema_(DBManager dbManager)
        {
            var asm = Assembly.GetExecutingAssembly();
            foreach (string strManifest in asm.GetManifestResourceNames())
            {
                if (strManifest.EndsWith(".sql") == false)
                {
                    continue;
                }

                using (Stream dataStream = asm.GetManifestResourceStream(strManifest))
                using (StreamReader reader = new StreamReader(dataStream))
                {
                    // Every {0} in a script becomes "machine", e.g. "CREATE TABLE {0}_defs"
                    // becomes "CREATE TABLE machine_defs". Literal braces in a script would
                    // therefore have to be doubled.
                    string commandsWithTables = string.Format(reader.ReadToEnd(), "machine");
                    int numberofCommands = dbManager.ExecuteNonQuery(commandsWithTables);
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Only definitions whose Name exactly matches a ReservedDefinitions member name are saved
        /// (Enum.IsDefined with a string is case-sensitive). All others are skipped entirely.
        /// </summary>
        static void GetDefinitionsForScc_(IPolicyDataSource policyDataSource, DBDefRepository dbRep)
        {
            IList<PolicyDefinition> defs = policyDataSource.GetDefsMetadata();
            foreach (PolicyDefinition worker in defs)
            {
                if (!Enum.IsDefined(typeof(ReservedDefinitions), worker.Name))
                {
                    continue;
                }

                if (ToExportDefinition_(worker.Name))
                {
                    if (worker.Name == ReservedDefinitions.GlobalAdminMessages.ToString())
                    {
                        // Global admin messages are filtered by layout, while the other exported
                        // definitions take every item.
                        AddGlobalAdminMessages_(policyDataSource, worker);
                    }
                    else
                    {
                        AddAllItemsToDef_(policyDataSource, worker);
                    }
                }

				// Every saved definition gets revision 0, whether or not items were added to it.
				worker.Revision = 0;

                dbRep.SaveDef(worker);
            }
        }

        /// <summary>
        /// Reads items in pages of 10000, starting at page 0 and advancing while the data source
        /// reports hasMore. Only items whose layout is both global and modal are added to the
        /// definition's modifications.
        /// </summary>
        private static void AddGlobalAdminMessages_(IPolicyDataSource policyDataSource, PolicyDefinition def)
        {
            bool hasMore = false;
            uint totalSize = 0;
            hasMore = false;
            uint pageNumber = 0;
            do
            {
                var result =
                    policyDataSource.GetAllDefItems(def.Id, 10000, pageNumber++, null, false, true, true, null, ref hasMore, ref totalSize);
                foreach (var item in result)
                {
                    MessageCenterLayout layout = new MessageCenterLayout(item);
                    if (layout.Global && layout.LayoutType == MessageCenterLayoutTypes.Modal)
                    {
                        def.ModificationsDescriptor.AddItem(item);
                    }
                }
            } while (hasMore == true);
        }

        /// <summary>
        /// Uses the same paging as AddGlobalAdminMessages_, but every returned item is added with
        /// no filter.
        /// </summary>
        private static void AddAllItemsToDef_(IPolicyDataSource policyDataSource, PolicyDefinition def)
        {
            bool hasMore = false;
            uint totalSize = 0;
            hasMore = false;
            uint pageNumber = 0;
            do
            {
                var result =
                    policyDataSource.GetAllDefItems(def.Id, 10000, pageNumber++, null, false, true, true, null, ref hasMore, ref totalSize);
                foreach (var item in result)
                {
                    def.ModificationsDescriptor.AddItem(item);
                }
            } while (hasMore == true);
        }
        
        /// <summary>
        /// Renames the policy and wraps it under the DefaultUserAgent key, whichever policy it is.
        /// It then runs the pre-publish, configuration and plain-text sinks in that order over a
        /// writable copy of the configuration. It returns the Policy held by the collection entry
        /// after the sinks ran, not the argument itself.
        /// </summary>
        private static DlpPolicy GetPublishedPolicy_(IPolicyDataSource dataSource, ILicensingInfo licensingInfo, IConfiguration dbConfig, CultureInfo cultureInfo, DlpPolicy globalSettingsPolicy,
                DlpPolicy policy, string initialPolicyName, Tracer tracer)
        {
            policy.Name = initialPolicyName;
            PublishedPolicyCollection policyCollection = new PublishedPolicyCollection();
            policyCollection[PolicyTypes.DefaultUserAgent] = new PublishedPolicy(policy);

            // The overrides are set after AddAllItems, inside the modification lock, so they win
            // over the copied dbConfig values.
            IConfiguration config = new ReadWriteMemoryConfiguration(dbConfig);
            config.AcquireModificationLock();
            config.AddAllItems(dbConfig);
            config["publishPolicyRegFiles"] = false;
            config["globalPolicyBody"] = globalSettingsPolicy.GetBody("$$$settings").ToString();
            config["publishSettings"] = true;
            config.ReleaseModificationLock();

            // The pre-publish and plain-text sinks share this registry configuration, while the
            // configuration sink is given null.
            IConfiguration regConfig = new ReadWriteMemoryConfiguration();

            IPublishSink preSink = new PrePublishSink(tracer.Clone(typeof(PrePublishSink).Name), licensingInfo, ServerConfigurationUtils.SupportedHostNamesPattern);
            preSink.Publish(config, policy, policyCollection, cultureInfo, regConfig);

            IPublishSink publishSink = new ConfigurationSink(dataSource);
            publishSink.Publish(config, policy, policyCollection, cultureInfo, null);

            IPublishSink txtSink = new PlainTextSink(dataSource);
            txtSink.Publish(config, policy, policyCollection, cultureInfo, regConfig);
            return policyCollection[PolicyTypes.DefaultUserAgent].Policy;
        }

        /// <summary>
        /// Inserts one (key, value) row into the "datastorage" table. It throws unless the insert
        /// reports exactly one affected row.
        /// </summary>
        private static void SetData_(string key, string value, DBManager dbMgr, IDBProvider provider)
        {
            List<IColumnName> attributes = new List<IColumnName>();
            attributes.Add(provider.ColumnName(DataRepositoryConsts.DataTableColumns.key.ToString()));
            attributes.Add(provider.ColumnName(DataRepositoryConsts.DataTableColumns.value.ToString()));

            List<IValue> components = new List<IValue>();
            components.Add(provider.Value(key));
            components.Add(provider.Value(value));

            if (dbMgr.Insert(provider.InsertFromValues("datastorage", attributes, components)) != 1)
            {
                throw new Exception("Failed to insert settings into initial agent policy!");
            }
        }

        private static bool ToExportDefinition_(string defName)
        {
            foreach (string curDef in defsToExport_)
            {
                // Uses a case-sensitive, culture-sensitive comparison, so "globaladminmessages"
                // would not match.
                if (string.Compare(defName, curDef, false) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private static string CreateEventDispatcherString_(IConfiguration dbConfig)
        {
            // The cast throws if the stored value is not a string, whereas
            // GetAgentScheduledTasksConfig_ uses "as" and yields null instead.
            string value = (string)dbConfig["eventsRsaConfig"];
            return string.Format(eventDispatcherRsaConfig_, value);
        }

        private static string CreatePolicySymethricConfigString_(IConfiguration dbConfig)
        {
            return string.Format(policySymethricKey_, dbConfig["policySymKey"]);
        }

        private static string CreatePolicyEncryptionKeyConfigString_(IConfiguration dbConfig)
        {
            return string.Format(policyEncryptionKey_, dbConfig["policyRsaConfig"]);
        }

        static string GetAgentScheduledTasksConfig_(IConfiguration config)
        {
            return config["SecurityAgentScheduledTasks"] as string;
        }

        /// <summary>
        /// Publishes the default protector agent policy under the LegacyProtectorAgent key.
        /// Settings come from the default machine policy and the base agent body from the default
        /// user agent policy. The pre-publish, downgrade, configuration and translation sinks then
        /// run in order. The translated plain text goes to SccUtils together with the upgrade
        /// policy, RSA configuration and symmetric key.
        /// </summary>
        public static bool CreateLegacyProtectorAgentScc(Tracer tracer, ILicensingInfo licensingInfo, IConfiguration dbConfig,
                                                         IPolicyDataSource dataSource, string filePath, string policyRsaConfig,
                                                         byte[] policySymKey, CultureInfo cultureInfo, string sccPolicyName)
        {
            try
            {
                DlpPolicy policy = dataSource.GetPolicy(ReservedPolicyIds.ReservedIds.DefaultProtectorAgent, false, true);
                policy.Name = sccPolicyName;

                PublishedPolicyCollection policyCollection = new PublishedPolicyCollection();
                policyCollection[PolicyTypes.LegacyProtectorAgent] = new PublishedPolicy(policy);

                IConfiguration config = new ReadWriteMemoryConfiguration(dbConfig);
                config.AcquireModificationLock();

                DlpPolicy globalPolicy = dataSource.GetPolicy(ReservedPolicyIds.ReservedIds.DefaultMachine, false, true);
                // The direct cast throws if the body is not a SettingsPolicyBody; that ends in the
                // catch and returns false.
                var body = (SettingsPolicyBody)globalPolicy.GetBody("$$$settings");
                   
				config["globalPolicyBody"] = body.ToString();
                config["publishPolicyRegFiles"] = false;
                // Runs while the modification lock is still held, between the settings overrides
                // and the base agent body.
                PrePublishSink.UpdateAntiVirusStatus(licensingInfo, config);

                var mybasepolicy = dataSource.GetPolicy(ReservedPolicyIds.ReservedIds.DefaultUserAgent, false, true);
                config["baseAgentPolicyBody"] = mybasepolicy.GetBody("$$$agentprotector").ToString();

                config.ReleaseModificationLock();

                IConfiguration regConfig = new ReadWriteMemoryConfiguration();

                IPublishSink preSink = new PrePublishSink(tracer.Clone(typeof(PrePublishSink).Name), licensingInfo, ServerConfigurationUtils.SupportedHostNamesPattern);
                preSink.Publish(config, policy, policyCollection, cultureInfo, regConfig);

                IPublishSink downgradeSink = new DlpDowngradeSink(dataSource, null, false);
                downgradeSink.Publish(config, policy, policyCollection, cultureInfo, regConfig);

                IPublishSink publishSink = new ConfigurationSink(dataSource);
                publishSink.Publish(config, policy, policyCollection, cultureInfo, null);

                IPublishSink translationSink = new TranslationSink(false);
                translationSink.Publish(config, policy, policyCollection, cultureInfo, regConfig);
                // PlainText is read only after the translation sink has run, and the same text is
                // passed as both script arguments.
                string script = policyCollection[PolicyTypes.LegacyProtectorAgent].PlainText;
                string upgradePolicy = ServerUtils.GetUpgradeAgentPolicy(dbConfig);
                SccUtils.GenerateLegacySccFile(cultureInfo, script, script, upgradePolicy, policyRsaConfig, policySymKey, filePath);
            }
            catch (Exception e)
            {
                tracer.Error(e, "Failed to generate SCC file '{0}'", filePath);
                return false;
            }

            return true;
        }
    }
}
