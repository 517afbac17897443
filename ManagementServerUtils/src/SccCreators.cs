/*
 * Builds the SCC file that seeds a DLP agent's initial policy, plus a separate legacy-format SCC
 * for older protector agents. CreateDlpAgentScc recreates the target file as a SQLite database and
 * fills it through ExportPolicyToDb_. That step creates the schema from embedded .sql resources,
 * commits a published machine policy, saves reserved definitions and writes key/value rows into
 * the datastorage table. Unless FIPS compliance is forced, legacy policy text is then appended
 * after the database bytes. Both public entry points publish a policy by running a fixed sequence
 * of publish sinks over a copied configuration, and both report failure by returning false instead
 * of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Policy.Publishing;
using Caltavex.Common;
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

namespace Caltavex
{
	public static class SccCreators
	{
		#region Static Fields

		/// <summary>
		/// Names of the reserved definitions whose items are copied into the SCC; other reserved
		/// definitions are saved with no items added.
		/// </summary>
		private static readonly string[] DEFS_TO_EXPORT = new[]{	ReservedDefinitions._FloppyKey.ToString (),
																	ReservedDefinitions._ExternalStorageKey.ToString (), 
																	ReservedDefinitions._GlobalAdminMessagesDefinition.ToString ()														
																};

		#endregion Static Fields

		#region Private Fields

		/// <summary>
		/// Each template holds only {0}, so formatting returns the configuration value's string
		/// form, and an empty string when the value is null.
		/// </summary>
		private const string EVENT_DISPATCHER_RSA_CONFIG = "{0}";
		private const string POLICY_SYMETHRIC_KEY = "{0}";
		private const string POLICY_ENCRYPTION_KEY = "{0}";

		#endregion Private Fields

		#region Public Methods

		/// <summary>
		/// Returns true only if the whole export, and the optional legacy append, finish without an
		/// exception; any failure is traced and turned into false.
		/// </summary>
		public static bool CreateDlpAgentScc (string filePath, IConfiguration dbConfig,
											   IPolicyDataSource policyDataSource,
											   CultureInfo cultureInfo, ILicensingInfo licensingInfo, string initialPolicyName, Tracer tracer)
		{
			tracer.Info ("Going to create DLP agent SCC in path {0}", filePath);
			try
			{

				ExportPolicyToDb_ (filePath, policyDataSource, tracer, dbConfig, cultureInfo, licensingInfo, initialPolicyName);

				// Convert.ToBoolean treats a missing (null) setting as false, so the legacy
				// appendix is written unless the flag is explicitly true.
				if (Convert.ToBoolean (dbConfig["forceFIPSCompliance"]))
				{
					tracer.Warning ("FIPS compliance is enabled, legacy SCC appendix will not be generated.");
				}
				else
				{
					tracer.Info ("Appending non-sqlite legacy SCC text to the file to be read for upgrade.");
					// The ASCII text is appended after the SQLite data, so it must run after
					// ExportPolicyToDb_ has finished writing and released the database.
					File.AppendAllText (filePath, ServerUtils.GetLegacyUpgradeAgentPolicy (cultureInfo, dbConfig), Encoding.ASCII);
				}
			}
			catch (Exception ex)
			{
				tracer.Error (ex, "Failed to generate SCC file '{0}'", filePath);
				return false;
			}
			tracer.Info ("DLP agent SCC created successfully in {0}", filePath);
			return true;
		}

		#endregion Public Methods

		#region Private Methods

		private static void ExportPolicyToDb_ (string fileName, IPolicyDataSource policyDataSource, Tracer tracer, IConfiguration dbConfig, CultureInfo cultureInfo, ILicensingInfo licensingInfo, string initialPolicyName)
		{
			// Any existing file is removed first so the SQLite provider creates a fresh database
			// rather than adding rows to an old one.
			FileUtils.Delete (fileName);
			//create the db provider
			DBInfo dbInfo = new DBInfo (string.Empty, fileName, DBProviders.SQLite);
			dbInfo.External = true;
			IDBProvider dbProvider = new SQLiteDBProvider (tracer.Clone ("DBProvider"), dbInfo);

			//create the db manager
			PooledDBManagerFactory dispatcherMgrFactory =
				PooledDBManagerFactory.Instance (dbProvider);

			// This manager is held for the whole export and handed back in the finally block,
			// together with disposing the factory.
			DBManager dispatcherDBManager = dispatcherMgrFactory.AcquireConnectedDBManager ();

			//create the keys repository
			DBDefRepository repository = new DBDefRepository (tracer, dispatcherMgrFactory);

			try
			{
				//create machine agent policy and settings tsbles
				CreateDatabaseSchema_ (dispatcherDBManager);

				// The global settings policy is read once and used both as a policy to commit and
				// as the source of the settings body for every publish.
				DlpPolicy globalSettingsPolicy = policyDataSource.GetPolicy (ReservedPolicyIds.ReservedIds._GlobalSettingsPolicy, false, true);
				//get the internal agent policy
				DlpPolicy policy = policyDataSource.GetPolicy (ReservedPolicyIds.ReservedIds._AllGroupsPolicy, false, true);
				// The machine policy stored in the repository is the published form of the global
				// settings policy itself, because it is passed as both arguments.
				repository.CommitMachinePolicy (GetPublishedPolicy_ (policyDataSource, licensingInfo, dbConfig, cultureInfo, globalSettingsPolicy, globalSettingsPolicy, initialPolicyName, tracer));
				// The variable is replaced by its published form, which is the version written
				// later under defaultProtectorPolicy.
				policy = GetPublishedPolicy_ (policyDataSource, licensingInfo, dbConfig, cultureInfo, globalSettingsPolicy, policy, initialPolicyName, tracer);

				//retrieve and create definitions
				GetDefinitionsForScc_ (policyDataSource, repository);

				//add additional data	
				SetData_ ("eventDispatcherRsaConfig", CreateEventDispatcherString_ (dbConfig), dispatcherDBManager, dbProvider);
				// The symmetric key and RSA settings are copied from the database configuration as
				// strings, each into its own datastorage row.
				SetData_ ("policySymmetricKey", CreatePolicySymethricConfigString_ (dbConfig), dispatcherDBManager, dbProvider);
				SetData_ ("policyEncryptionKey", CreatePolicyEncryptionKeyConfigString_ (dbConfig), dispatcherDBManager, dbProvider);
				SetData_ ("defaultProtectorAgentPolicy", policyDataSource.GetPolicy (ReservedPolicyIds.ReservedIds._AgentProtectorPolicy, false, true).GetBody ("$$$agentprotector").ToString (), dispatcherDBManager, dbProvider);
				SetData_ ("defaultProtectorPolicy", policy.ToString (), dispatcherDBManager, dbProvider);
				// Storing the SCC format version lets the reader of the file know which layout it
				// holds.
				SetData_ ("version", DataRepositoryConsts.SccVersion.ToString (), dispatcherDBManager, dbProvider);
			}
			finally
			{
				dispatcherMgrFactory.ReleaseDBManager (dispatcherDBManager);
				dispatcherMgrFactory.Dispose ();
			}
		}

		private static void CreateDatabaseSchema_ (DBManager dbManager)
		{
			//create the db schema (and insert some data)
			var assembly = Assembly.GetExecutingAssembly ();
			// Every embedded resource ending in .sql runs as a separate non-query against the new
			// database.
			foreach (var resourceName in assembly.GetManifestResourceNames ())
			{
				if (resourceName.EndsWith (".sql"))
				{
					using (var stream = assembly.GetManifestResourceStream (resourceName))
					{
						using (var reader = new StreamReader (stream))
						{
							// The literal "machine" replaces {0} in the script, so any other
							// braces in the SQL text must be doubled or formatting throws.
							string queryString = string.Format (reader.ReadToEnd (), "machine");
							dbManager.ExecuteNonQuery (queryString);
							reader.Close ();
						}
					}
				}
			}
		}

		/// <summary>
		/// Only definitions whose names match a ReservedDefinitions member are saved; each is saved
		/// with Revision reset to 0, whether or not items were added to it.
		/// </summary>
		private static void GetDefinitionsForScc_ (IPolicyDataSource policyDataSource, DBDefRepository dbRep)
		{
			var defsMetaData = policyDataSource.GetDefsMetadata();
			foreach (PolicyDefinition definition in defsMetaData)
			{
				// Enum.IsDefined with a string checks member names exactly, so a name differing
				// only in case is skipped.
				if (Enum.IsDefined (typeof (ReservedDefinitions), definition.Name))
				{
					if (ToExportDefinition_ (definition.Name))
					{
						if (definition.Name == ReservedDefinitions._GlobalAdminMessagesDefinition.ToString ())
						{
							AddGlobalAdminMessages_ (policyDataSource, definition);
						}
						else
						{
							AddAllItemsToDef_ (policyDataSource, definition);
						}
					}
					definition.Revision = 0;
					dbRep.SaveDef (definition);
				}
			}
		}

		/// <summary>
		/// Pages through the definition's items 10000 at a time and keeps only layouts that are
		/// global and of DLP type.
		/// </summary>
		private static void AddGlobalAdminMessages_ (IPolicyDataSource policyDataSource, PolicyDefinition def)
		{
			bool continueReading;
			uint iteration = 0;
			do
			{
				uint totalAgents;
				// The page index starts at 0 and increases once per pass, so 25000 items are read
				// as pages 0, 1 and 2 while the data source keeps reporting continueReading.
				IList<DefItem> defItemsList = policyDataSource.GetAllDefItems (def.Id, 10000, iteration++, null, false, true, true, null, out continueReading, out totalAgents);
				foreach (DefItem defItem in defItemsList)
				{
					MessageCenterLayout messageCenterLayout = new MessageCenterLayout (defItem);
					if (messageCenterLayout.Global &&
						messageCenterLayout.LayoutType == MessageCenterLayoutTypes.DLP)
					{
						def.ModificationsDescriptor.AddItem (defItem);
					}
				}
			} while (continueReading);
		}

		/// <summary>
		/// Same paging loop as AddGlobalAdminMessages_ but adds every item without filtering.
		/// </summary>
		private static void AddAllItemsToDef_ (IPolicyDataSource policyDataSource, PolicyDefinition def)
		{
			bool continueReading;
			uint iteration = 0;
			do
			{
				uint totalAgents;
				IList<DefItem> defItemsList = policyDataSource.GetAllDefItems (def.Id, 10000, iteration++, null, false, true, true, null, out continueReading, out totalAgents);
				foreach (DefItem defItem in defItemsList)
				{
					def.ModificationsDescriptor.AddItem (defItem);
				}
			} while (continueReading);
		}

		/// <summary>
		/// Renames the policy, publishes it under the REG type and returns the REG entry's policy,
		/// which the sinks may have replaced.
		/// </summary>
		private static DlpPolicy GetPublishedPolicy_ (IPolicyDataSource dataSource, ILicensingInfo licensingInfo, IConfiguration dbConfig, CultureInfo cultureInfo, DlpPolicy globalSettingsPolicy, DlpPolicy policy, string initialPolicyName, Tracer tracer)
		{
			policy.Name = initialPolicyName;
			//Publish
			Dictionary<PolicyTypes, PublishedPolicy> publishedPolicies = new Dictionary<PolicyTypes, PublishedPolicy> ();
			publishedPolicies[PolicyTypes.REG] = new PublishedPolicy (policy);
			// The copy gets three overrides under a modification lock, so the caller's
			// configuration is left unchanged.
			IConfiguration publishConfig = new ReadWriteMemoryConfiguration(dbConfig);
			publishConfig.AcquireModificationLock ();
			publishConfig.AddAllItems (dbConfig);
			publishConfig["publishPolicyRegFiles"] = false;
			publishConfig["globalPolicyBody"] = globalSettingsPolicy.GetBody ("$$$settings").ToString ();
			publishConfig["publishSettings"] = true;
            publishConfig.ReleaseModificationLock ();

			//run all publish sinks
			IConfiguration publishOutputConfig = new ReadWriteMemoryConfiguration ();
			// The pre-publish and plain-text sinks share one output configuration, while the
			// configuration sink gets null; their order is kept as written because each works on
			// the same publishedPolicies dictionary.
			IPublishSink prePublishSink = new PrePublishSink (tracer.Clone (typeof (PrePublishSink).Name), licensingInfo, ServerConfigurationUtils.SupportedHostNamesPattern);
			prePublishSink.Publish (publishConfig, policy, publishedPolicies, cultureInfo, publishOutputConfig);
			IPublishSink xmlCreatorSink = new ConfigurationSink (dataSource);
			xmlCreatorSink.Publish (publishConfig, policy, publishedPolicies, cultureInfo, null);
			IPublishSink plainTextSink = new PlainTextSink (dataSource);
			plainTextSink.Publish (publishConfig, policy, publishedPolicies, cultureInfo, publishOutputConfig);
			return publishedPolicies[PolicyTypes.REG].Policy;
		}

		/// <summary>
		/// Inserts one Key/Data row into datastorage and throws if the insert reports any row count
		/// other than one.
		/// </summary>
		private static void SetData_ (string key, string value, DBManager dbMgr, IDBProvider provider)
		{
			List<IColumnName> cols = new List<IColumnName>();
			cols.Add (provider.ColumnName (DataRepositoryConsts.DataTableColumns.Key.ToString ()));
			cols.Add (provider.ColumnName (DataRepositoryConsts.DataTableColumns.Data.ToString ()));

			List<IValue> vals = new List<IValue> ();
			vals.Add (provider.Value (key));
			vals.Add (provider.Value (value));
			if (dbMgr.Insert (provider.InsertFromValues ("datastorage", cols, vals)) != 1)
			{
				throw new Exception ("Failed to insert settings into initial agent policy!");
			}
		}

		/// <summary>
		/// Uses String.Compare without options, a culture-aware and case-sensitive match against
		/// the three exported names.
		/// </summary>
		private static bool ToExportDefinition_ (string defName)
		{
			foreach (string definition in DEFS_TO_EXPORT)
			{
				if (String.Compare (defName, definition) == 0)
				{
					return true;
				}
			}

			return false;
		}

		private static string CreateEventDispatcherString_ (IConfiguration dbConfig)
		{
			string eventsRsaCfg = (string) dbConfig["eventsRsaConfig"];
			return String.Format (EVENT_DISPATCHER_RSA_CONFIG, eventsRsaCfg);
		}

		private static string CreatePolicySymethricConfigString_ (IConfiguration dbConfig)
		{
			return String.Format (POLICY_SYMETHRIC_KEY, dbConfig["policySymKey"]);
		}

        private static string CreatePolicyEncryptionKeyConfigString_(IConfiguration dbConfig)
		{
			return String.Format (POLICY_ENCRYPTION_KEY, dbConfig["policyRsaConfig"]);	
		}

		#endregion Private Methods

		#region Public Methods

		/// <summary>
		/// Generates a SCC file with the legacy agent pre-V6 protection
		/// </summary>
		/// <returns>true if successful</returns>
		public static bool CreateLegacyProtectorAgentScc (Tracer tracer, ILicensingInfo licensingInfo, IConfiguration dbConfig, IPolicyDataSource dataSource, string filePath, string policyRsaConfig, byte[] policySymKey, CultureInfo cultureInfo, string sccPolicyName)
		{
			// All steps, including the data-source reads and the file write, sit inside this try
			// so that any failure is traced and returned as false.
			try
			{
				string xmlV1Body;
				DlpPolicy policy = dataSource.GetPolicy (ReservedPolicyIds.ReservedIds._AllGroupsPolicy, false, true);
				policy.Name = sccPolicyName;
				Dictionary<PolicyTypes, PublishedPolicy> publishedPolicies = new Dictionary<PolicyTypes, PublishedPolicy> ();
				// The legacy flow publishes under the WIN type, unlike the REG type used for the
				// SQLite SCC.
				publishedPolicies[PolicyTypes.WIN] = new PublishedPolicy (policy);

				//run all publish sinks
				IConfiguration publishConfig = new ReadWriteMemoryConfiguration(dbConfig);

				publishConfig.AcquireModificationLock ();
				DlpPolicy globalSettingsPolicy = dataSource.GetPolicy (ReservedPolicyIds.ReservedIds._GlobalSettingsPolicy, false, true);
				SettingsPolicyBody settingsPolicyBody = (SettingsPolicyBody) globalSettingsPolicy.GetBody ("$$$settings");
				publishConfig["globalPolicyBody"] = settingsPolicyBody.ToString ();
				publishConfig["publishPolicyRegFiles"] = false;
				// Records in the publish configuration whether the backwards-compatibility
				// licensed feature is enabled, before the sinks read it.
				PrePublishSink.SetLicensedFeatureStatus (licensingInfo, publishConfig, ApplicationFeatures.AgentProtectorBackwardsCompatibilityWave1RevisionA);

				DlpPolicy baseAgentPolicy = dataSource.GetPolicy (ReservedPolicyIds.ReservedIds._AgentProtectorPolicy, false, true);
				publishConfig["baseAgentPolicyBody"] = baseAgentPolicy.GetBody ("$$$agentprotector").ToString();
				publishConfig.ReleaseModificationLock ();

				IConfiguration publishOutputConfig = new ReadWriteMemoryConfiguration ();

				IPublishSink prePublishSink = new PrePublishSink (tracer.Clone (typeof (PrePublishSink).Name), licensingInfo, ServerConfigurationUtils.SupportedHostNamesPattern);
				prePublishSink.Publish (publishConfig, policy, publishedPolicies, cultureInfo, publishOutputConfig);

				// The sinks run as pre-publish, downgrade, configuration and translation; the
				// plain text read below comes from the WIN entry after all four have run.
				IPublishSink downgradeSink = new DlpDowngradeSink (dataSource, null, false);
				downgradeSink.Publish (publishConfig, policy, publishedPolicies, cultureInfo, publishOutputConfig);

				IPublishSink xmlCreatorSink = new ConfigurationSink (dataSource);
				xmlCreatorSink.Publish (publishConfig, policy, publishedPolicies, cultureInfo, null);

				IPublishSink translationSink = new TranslationSink (false);
				translationSink.Publish(publishConfig, policy, publishedPolicies, cultureInfo, publishOutputConfig);

				xmlV1Body = publishedPolicies[PolicyTypes.WIN].PlainText;
				string baseSccText = ServerUtils.GetUpgradeAgentPolicy (dbConfig);

				// The same published body is passed for both policy text arguments, combined with
				// the base upgrade text and the given RSA config and symmetric key.
				SccUtils.GenerateLegacySccFile (cultureInfo, xmlV1Body, xmlV1Body, baseSccText, policyRsaConfig, policySymKey, filePath);

				return true;
			}
			catch (Exception ex)
			{
				tracer.Error (ex, "Failed to generate SCC file '{0}'", filePath);
				return false;
			}
		}

		#endregion Public Methods
	}
}
