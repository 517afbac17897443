using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.DB.Schema;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.IIS;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Xml;

namespace Caltavex.Protector.Admin.App.DBMaintenance.VersionHandlers {
	/// <summary>
	/// Summary description for VersionHandlerUtils. This class is used for shared functionality for upgrade, downgrade and rollback.
	/// </summary>
	public static class VersionHandlerUtils {
		#region consts

		/// <summary>
		/// Fixed IDs of the two built-in containers. UpdateBuiltinContainers renames these rows, so
		/// the values must match the IDs the schema scripts create.
		/// </summary>
		public const uint MY_COMPANY_ID = 1;
		public const uint NOT_IN_DOMAIN_ID = 2;
		/// <summary>
		/// Resource keys for the localized container names. The same key is used for both the name
		/// and the second text of the "not in domain" container.
		/// </summary>
		public const string MY_COMPANY_TEXT_KEY = "MyCompanyContainerName";
		public const string NOT_IN_DOMAIN_TEXT_KEY = "NotInDomainContainerName";

		#endregion

		#region methods
		#region common

		/// <summary>
		/// This function creates a new schema.
		/// </summary>
		/// <param name="dbInfo">The DB Info with which to create the schema.</param>
		/// <param name="tracer">A Tracer</param>
		/// <param name="createSchemaScripts">The array of scripts to create schema.</param>
		/// <param name="postBuildScripts">The script to execute after database is built.</param>
		/// <param name="executingAssembly">Where to find the scripts.</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		public static void CreateNewSchema(DBInfo dbInfo, Tracer tracer, ArrayList createSchemaScripts, ArrayList postBuildScripts, Assembly executingAssembly) {
			try {
				tracer.Info("Create schema");
				try {
					// The connection is built with an empty database name so that it reaches the
					// server itself, not the database that is about to be created.
					DBInfo createSchemaDBInfo = new DBInfo(dbInfo.User, dbInfo.Password, dbInfo.Domain, dbInfo.DBHost, string.Empty, dbInfo.Port, dbInfo.MaxQueryLength, dbInfo.DBProvider, dbInfo.External, dbInfo.ServiceName);
					DBUtils.CreateEmptySchema(createSchemaDBInfo, tracer, dbInfo.DBName);
				}
				catch (DBExceptionDatabaseExist e) {
					string databaseName = dbInfo.DBName ?? string.Empty;
					throw new SOperationAbortedException(e, Errors.DBMaintenance_SchemaDatabaseExists, databaseName);
				}
				catch (DBExceptionInvalidCredentials e) {
					throw new SOperationAbortedException(e, Errors.DBMaintenance_WrongSQLCredential);
				}

				IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo);
				using (DBManager dbMgr = new DBManager(dbProvider, tracer)) {
					dbMgr.Connect();
					// The creation scripts run in list order and all of them run before the
					// post-build scripts. The first failing script aborts the run, and its name is
					// carried in the error.
					foreach (string script in createSchemaScripts) {
						tracer.Info("Execute script - {0}", script);
						try {
							dbMgr.ExecuteNonQuery(GetResource_(executingAssembly, script));
						}
						catch (DBException e) {
							throw new SOperationAbortedException(e, Errors.BaseVersionHandler_Upgrade_ExecutionFailure, script);
						}
					}

					foreach (string script in postBuildScripts) {
						tracer.Info("Execute script - {0}", script);
						try {
							dbMgr.ExecuteNonQuery(GetResource_(executingAssembly, script));
						}
						catch (DBException e) {
							throw new SOperationAbortedException(e, Errors.BaseVersionHandler_Upgrade_ExecutionFailure, script);
						}
					}
				}
			}
			catch (SOperationAbortedException) {
				throw;
			}
			catch (Exception e) {
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_CreationFailure);
			}
		}

		/// <summary>
		/// Internal utility method for <see cref="BaseVersionHandler.UpdateBuiltinContainers"/>
		/// </summary>
		/// <param name="dbInfo">The DB info with which to create the domain manager.</param>
		/// <param name="tracer">Thread specific Tracer</param>
		/// <param name="resourceManager">The container names resources manager</param>
		public static void UpdateBuiltinContainers(DBInfo dbInfo, Tracer tracer, ResourceManager resourceManager) {
			// The factory is disposed when the using block ends.
			using (IDBManagerFactory dbManagerFactory = new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer, dbInfo))) {
				DBDomainManagerDataSource domainManager = new DBDomainManagerDataSource(tracer.Clone(typeof(DBDomainManagerDataSource)), dbManagerFactory);
				domainManager.UpdateContainer(MY_COMPANY_ID, LocalizationUtils.GetString(resourceManager, MY_COMPANY_TEXT_KEY), string.Empty);
				domainManager.UpdateContainer(NOT_IN_DOMAIN_ID, LocalizationUtils.GetString(resourceManager, NOT_IN_DOMAIN_TEXT_KEY), LocalizationUtils.GetString(resourceManager, NOT_IN_DOMAIN_TEXT_KEY));
				domainManager.Dispose();
			}
		}

		/// <summary>
		/// Add new server node record to the Cluster Nodes table during schema upgrade/downgrade.
		/// </summary>
		internal static void UpdateClusterNode(Tracer tracer, DBInfo dbInfo){
            string serverName = ClusterUtils.ServerName;
			string localIP = ServerUtils.GetLocalIP(tracer, serverName);
			tracer.Info("Update dummy cluster node for server: {0}", serverName);

			// The node data source owns the pooled factory it is given, and the finally block
			// disposes it.
			ClusterNodeDataSource	nodeUpdater = new ClusterNodeDataSource(tracer.Clone(typeof(ClusterNodeDataSource).Name), new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer, dbInfo)), 0);
			try {
				// The node is stored in the working state, with fixed placeholder values for the
				// certificate and the URL fields.
				nodeUpdater.InsertNode(serverName, new ClusterNodeInfo((int)ClusterStates.Working, 0, 0, 0, 0, serverName, "certificate", "735ad571c189d7ba84464bf4a9f1d2280175b128", "consoleInsta   llationURL", "consoleApplicationName", "clientApplicationName", localIP));
			} finally {
				if(nodeUpdater != null) nodeUpdater.Dispose();
			}
		}

		/// <summary>
        /// This function updates the AutomaticDownLoad value for the client policies.
        /// </summary>
        /// <param name="tracer">A Tracer</param>
        /// <param name="dbConfig">The DB configuration</param>
        /// <param name="xmlConfig">The XML to update the policy from</param>
        /// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
        internal static void UpdatePolicyConfig(Tracer tracer, IConfiguration dbConfig, IConfiguration xmlConfig) {
			// The lock is always released in finally, whether AddAllItems succeeds or throws.
			dbConfig.AcquireModificationLock();

			try {
				tracer.Info("Update policy configuration");
				// Only SOperationAbortedException passes through unchanged. Every other exception
				// is reported as an internal failure.
				dbConfig.AddAllItems(xmlConfig);
			}
			catch (SOperationAbortedException) {
				throw;
			}
			catch (Exception e) {
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_InternalFailure);
			}
			finally {
				dbConfig.ReleaseModificationLock();
			}
		}

		/// <summary>
		/// This function updates the policy body of the client policies.
		/// </summary>
		/// <param name="tracer">A Tracer</param>
		/// <param name="dbConfig">The DB configuration</param>
		/// <param name="xmlConfig">The XML to update the policy from</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		internal static void UpdateAdminConfig(Tracer tracer, IConfiguration dbConfig, IConfiguration xmlConfig) {
			dbConfig.AcquireModificationLock();

			try {
				tracer.Info("Update administration configuration");
				IEnumerator itemNames = xmlConfig.ItemNames.GetEnumerator();
				while (itemNames.MoveNext())
				{
					String item = (String)itemNames.Current;
					// Log creation timestamps are set to the current time instead of being copied
					// from the XML. Every other item is copied as it stands.
					if(item == "dataLogsCreationTime" || item == "deviceLogsCreationTime" || item == "hDELogsCreationTime" || item == "adminLogsCreationTime" || item == "serverLogsCreationTime")
					{
						dbConfig[item] = DateTime.Now;
					}
					else
					{
						dbConfig[item] = xmlConfig[item];
					}
				}

				// The backup defaults are written while the modification lock is still held.
				UpdateDefaultBackupInfo_(tracer, dbConfig);
			}
			catch (SOperationAbortedException) {
				throw;
			}
			catch (Exception e) {
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_InternalFailure);
			}
			finally {
				dbConfig.ReleaseModificationLock();
			}
		}

		/// <summary>
		/// This function localize policy role names.
		/// </summary>
		/// <param name="dbConfig">The DB configuration</param>
		/// <param name="resourceManager">The policy role resources manager</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		public static void LocalizeRoleGroupNames(IConfiguration dbConfig, ResourceManager resourceManager) {
			try {
				string patternValue = (string)dbConfig["userRoleManagerXml"];

				string superAdminName = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_RoleGroup_SuperAdmin");
				string clientAdminName = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_RoleGroup_ClientsAdmin");
				string logReviewerName = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_RoleGroup_LogReviewer");
				string policyAdminName = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_RoleGroup_PolicyAdmin");

				// The stored XML acts as a format pattern: {0} is the super admin, {1} the policy
				// admin, {2} the log reviewer and {3} the clients admin. Any literal brace in it
				// must be doubled, or Format throws, and the error is reported as a role
				// localization failure.
				dbConfig["userRoleManagerXml"] = string.Format(patternValue, superAdminName, policyAdminName, logReviewerName, clientAdminName);
			}
			catch (SOperationAbortedException) {
				throw;
			}
			catch (Exception e) {
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_UpgradeFail_LocalizeRoles);
			}
		}

		/// <summary>
		/// This function localize policy partitions names.
		/// </summary>
		/// <param name="dbConfig">The DB configuration</param>
		/// <param name="resourceManager">The policy partitions resources manager</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		public static void LocalizePartitionGroupNames(IConfiguration dbConfig, ResourceManager resourceManager) {
			try {
				string patternValue = (string)dbConfig["domainPartitionsManagerXml"];

				string builtinName = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_Partition_Builtin");

				// The pattern takes only {0}, the built-in partition name. Literal braces must be
				// doubled here too.
				dbConfig["domainPartitionsManagerXml"] = string.Format(patternValue, builtinName);
			}
			catch (SOperationAbortedException) {
				throw;
			}
			catch (Exception e) {
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_UpgradeFail_LocalizeRoles);
			}
		}

		/// <summary>
		/// This function updates the cryptographic keys.
		/// </summary>
		/// <param name="tracer">A Tracer</param>
		/// <param name="dbConfig">The DB configuration</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		public static void UpdateCryptoKeys(Tracer tracer, IConfiguration dbConfig) {
			try {
				tracer.Info("Generate cryptographic keys");

				// Every key is generated before any of them is written, so a failed generation
				// leaves the stored keys unchanged.
				string policySymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(CryptoUtils.GetPolicySymmetricAlgorithmProvider()));
				string eventsRsaConfig;
				string policyRsaConfig;
				string unusedRsaConfig;
				// Only the first RSA output of each call is kept. The second output variable is
				// overwritten by the second call.
				BasicCryptoUtils.GenerateRsaKeys(CryptoUtils.GetPolicyRsaCryptoProvider(), out policyRsaConfig, out unusedRsaConfig);
				BasicCryptoUtils.GenerateRsaKeys(CryptoUtils.GetClientEventsRsaCryptoProvider(), out eventsRsaConfig, out unusedRsaConfig);

				string storageSymKey;
				string storageSymIV;
				VersionHandlerUtils.GenerateStorageEncryptionKey(out storageSymKey, out storageSymIV);

				string storage256SymKey;
				VersionHandlerUtils.GenerateStorageEncryption256Key(out storage256SymKey);

				string authenMachineKey;
				string authenUserKey;
				string authenSymKey;
				VersionHandlerUtils.GenerateAuthenticationEncryptionKeys_(out authenMachineKey, out authenUserKey, out authenSymKey);

				string encryptionSymKey;
				VersionHandlerUtils.GenerateSecretsExchangeEncryptionKey_(out encryptionSymKey);

				// Each run replaces all of these keys with new random values.
				dbConfig["policyRsaConfig"] = policyRsaConfig;
				dbConfig["policySymKey"] = policySymKey;
				dbConfig["eventsRsaConfig"] = eventsRsaConfig;
				dbConfig["storageSymKey"] = storageSymKey;
				dbConfig["storageInitVector"] = storageSymIV;
				dbConfig["storageSymKey256"] = storage256SymKey;
				// The 256-bit storage key is paired with the same IV string that the 128-bit key
				// uses.
				dbConfig["storageInitVector256"] = storageSymIV; // in new algorithms (256) there is no difference between the Initialization Vector and Block Size
				dbConfig["AuthenticationMachineMasterKey"] = authenMachineKey;
				dbConfig["AuthenticationUserMasterKey"] = authenUserKey;
				dbConfig["AuthenticationSymKey"] = authenSymKey;
				dbConfig["secretsExchangeSymKey"] = encryptionSymKey;
			}
			catch (SOperationAbortedException) {
				throw;
			}
			catch (Exception e) {
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_KeyGenerationFail);
			}
		}

		/// <summary>
		/// This function updates the global policy settings.
		/// </summary>
		/// <param name="tracer">A Tracer</param>
		/// <param name="dbConfig">The DB configuration</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		public static void UpdateGlobalPolicyBody(Tracer tracer, IConfiguration dbConfig) {
			try {
				tracer.Info("Update global policy body");

				String stringCaltavexPolicy = LocalizationUtils.GetText(ManagementServerConstants.DefaultPolicyFile, false);
				XmlDocument caltavexPolicy = new XmlDocument();
				caltavexPolicy.InnerXml = stringCaltavexPolicy;
				DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(caltavexPolicy, true);
				dbConfig["globalPolicyBody"] = policy.GetBody("$$$protector").ToString();
			}
			catch (SOperationAbortedException) {
				throw;
			}
			catch (Exception e) {
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_GeneratingGlobalPolicy);
			}
		}

		/// <summary>
		/// This utility class is for updating DB configuration using IIS version
		/// </summary>
		/// <param name="tracer">The server tracer.</param>
		/// <param name="dbConfig">The Data Base config.</param>
		internal static void UpdateIISConfig(Tracer tracer, IConfiguration dbConfig) {
			IISProvider iisProvider = IISInfo.GetIISProviderForLocalhost();
			tracer.Info("Update 'UseLocalServiceForMachineAuthentication' and 'UseLocalServiceForUserAuthentication'");
			tracer.Info("IIS Version: " + iisProvider.GetIISVersion().ToString());
			#region if (IIS verision supplied is 3.0 and newer)
			// IIS 3.0 and newer turns both local-service flags off. Older versions turn both on,
			// so the two flags always end up equal.
			if (iisProvider.GetIISVersion() >= IISVersion.IIS_30) {
				tracer.Info("Mark then both as FALSE");
				dbConfig["UseLocalServiceForMachineAuthentication"] = false;
				dbConfig["UseLocalServiceForUserAuthentication"] = false;
				return;
			}
			#endregion
			tracer.Info("Mark then both as TRUE");
			dbConfig["UseLocalServiceForMachineAuthentication"] = true;
			dbConfig["UseLocalServiceForUserAuthentication"] = true;
		}

		/// <summary>
		/// This function inserts to the DB configuration properties the post upgrade flag.
		/// </summary>
		/// <param name="tracer">A Tracer.</param>
		/// <param name="dbConfig">The DB configuration.</param>
		internal static void SetPostUpgradeFlag(Tracer tracer, IConfiguration dbConfig) {
			tracer.Info("Set policyUpgradeRequired entry in the serverconfig db table to true");
			// This flag marks that the policy upgrade still has to run.
			dbConfig["policyUpgradeRequired"] = true;
		}

		/// <summary>
		/// This function inserts to the DB configuration the hashed password.
		/// </summary>
		/// <param name="dbConfig">The DB configuration.</param>
		/// <param name="dbInfo">The DB info.</param>
		internal static void InsertHashedPassword(IConfiguration dbConfig, DBInfo dbInfo) {
			// Only the hash of the DB password is stored in the configuration.
			dbConfig["cryptoPasswordHash"] = CryptoUtils.GetHashedValue(dbInfo.Password);
		}


		#endregion // common

		#region schema relevant

		/// <summary>
		/// This function inserts all policies to database.
		/// </summary>
		/// <param name="tracer">A Tracer</param>
		/// <param name="dbConfig">The database configuration</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		internal static void InsertPoliciesToDatabase(Tracer tracer, IConfiguration dbConfig) {
			// The order matters: first the default policy, then the upgrade agent policy, then the
			// versioned default agent policy. Each call stores its files in its own item.
			InsertPoliciesByNameToDatabase(tracer, dbConfig, "defaultpolicy.xml", false);

			InsertUpgardePoliciesToDatabase_(tracer, dbConfig, false);

			InsertPoliciesByNameToDatabase(tracer, dbConfig, "defaultagentpolicy_2_0.xml", false);
		}

		/// <summary>
		/// This function configures the shadows repository directory.
		/// </summary>
		/// <param name="tracer">A Tracer.</param>
		/// <param name="dbConfig">The database configuration.</param>
		internal static void ConfigureShadowsRepository(Tracer tracer, IConfiguration dbConfig) {
			tracer.Info("Configure Shadows Repository");

			#region Create shadows repository directory
			// The repository lives under the common application data folder, in a folder named
			// after the brand. CreateDirectory does nothing if the directory is already there.
			string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			string companyName = BrandingUtils.GetText("COMPANY_NAME");
			string shadowsDirectoryPath = Path.Combine(Path.Combine(programFilesPath, companyName), ManagementServerConstants.FileShadowDirectoryName);

			tracer.Info("Create {0} directory", shadowsDirectoryPath);
			Directory.CreateDirectory(shadowsDirectoryPath);
			#endregion

			#region update FS configuration to contain the shadows repository path

			tracer.Info("Change DB Config Item: {0}", "fileShadowingConfigXml");
			// The "$$location$$" placeholder is replaced with the real path. Once it has been
			// replaced, a second run finds no placeholder and leaves the value as it is.
			dbConfig["fileShadowingConfigXml"] = dbConfig["fileShadowingConfigXml"].ToString().Replace("$$location$$", shadowsDirectoryPath);
			
			#endregion
		}

		/// <summary>
		/// This function updates the schema.
		/// </summary>
		/// <param name="dbMgr">the DB manager</param>
		/// <param name="dbInfo">The DB Info with which to create the schema.</param>
		/// <param name="scriptNames">The array of scripts to update schema.</param>
		/// <param name="tracer">A Tracer</param>
		/// <param name="resAssembly">Resource assembly</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		public static void UpgradeSchema(DBManager dbMgr, DBInfo dbInfo, ArrayList scriptNames, Tracer tracer, Assembly resAssembly) {
			try {
				tracer.Info("Execute upgrade scripts");
				// Scripts run in list order. The first DBException aborts the upgrade, and the
				// later scripts do not run.
				foreach (string script in scriptNames) {
					tracer.Info("Execute script- {0}", script);
					try {
						dbMgr.ExecuteNonQuery(GetResource_(resAssembly, script));
					}
					catch (DBException e) {
						throw new SOperationAbortedException(e, Errors.BaseVersionHandler_Upgrade_ExecutionFailure, script);
					}
				}

				//must drop views
				tracer.Info("Drop view tables");
				// Each view is dropped only when it exists, so running the upgrade again does not
				// fail here.
				if(dbMgr.IsExistingTable("fileeventsview"))
				{
					DeleteTable(tracer, dbMgr, dbInfo, "fileeventsview", true);
				}
				if(dbMgr.IsExistingTable("clienteventsview"))
				{
					DeleteTable(tracer, dbMgr, dbInfo, "clienteventsview", true);
				}
				if (dbMgr.IsExistingTable("servereventsview"))
				{
					DeleteTable(tracer, dbMgr, dbInfo, "servereventsview", true);
				}
			}
			finally {
				// This method disposes the DB manager it is given, even on failure. Callers must
				// not use dbMgr after this call.
				dbMgr.Dispose();
			}
		}

		/// <summary>
        /// This function deletes a table.
        /// </summary>
        /// <param name="dbManager">The database manager</param>
        /// <param name="tableName">The table name to delete</param>
        /// <param name="isMergeTable">Flag that indicates if the table to delete is a merge table</param>
        /// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
        internal static void DeleteTable(Tracer tracer, DBManager dbManager, DBInfo dbInfo, string tableName, bool isMergeTable)
        {
            if (dbManager == null)
            {
                throw new ArgumentNullException("dbManager");
            }
            string sqlDeleteTable = null;
            string quotedName = tableName ?? string.Empty;
            tracer.Info("Deleting table '{0}'", tableName);
			// Names are quoted for each provider, with any closing quote character doubled, so the
			// name cannot break out of its quotes.
			if (dbInfo.DBProvider.Equals(DBProviders.MySql))
			{
				sqlDeleteTable = string.Format("Drop Table `{0}`", quotedName.Replace("`", "``"));
			}
			else if (dbInfo.DBProvider.Equals(DBProviders.MSSql))
			{
				// On MSSql a merge table is dropped as a view; on MySql it is always dropped as a
				// table.
				if (isMergeTable)
				{
					sqlDeleteTable = string.Format("Drop View [{0}]", quotedName.Replace("]", "]]"));
				}
				else
				{
					sqlDeleteTable = string.Format("Drop Table [{0}]", quotedName.Replace("]", "]]"));
				}
			}
            dbManager.ExecuteNonQuery(sqlDeleteTable);
        }

		/// <summary>
		/// This function sets the trigger to true, then the server will set the flag in the administration to the correct values.
		/// </summary>
		/// <param name="serverConfig">The server configuration</param>
		/// <param name="tracer">A Tracer</param>
		internal static void TurnOnBackwardCompatibility(IConfiguration serverConfig, Tracer tracer) {
			serverConfig.AcquireModificationLock();
			try {
				tracer.Info("Set 'PublishLegacyPoliciesBoolean' to true");
				// The configuration lock is held only for this write.
				serverConfig["publishLegacyPolicies"] = true;
			}
			finally {
				serverConfig.ReleaseModificationLock();
			}
		}

		/// <summary>
		/// This function drop all Views.
		/// </summary>
		/// <param name="tracer">A Tracer</param>
		/// <param name="dbInfo">The DB info to connect to the DB</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		public static void DropViews(Tracer tracer, DBInfo dbInfo) {
			tracer.Info("Drop all views");
			IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo);
			using (DBManager dbMgr = new DBManager(dbProvider, tracer)) {
				// All event report views are dropped, including newer ones, so that they can be
				// rebuilt against the upgraded tables.
				DropView_(tracer, dbMgr, "admineventsview");
				DropView_(tracer, dbMgr, "dataeventsview");
				DropView_(tracer, dbMgr, "deviceeventsview");
				DropView_(tracer, dbMgr, "hdeeventsview");
				DropView_(tracer, dbMgr, "servereventsview");
				DropView_(tracer, dbMgr, "fileeventsview");

				//new views
				DropView_(tracer, dbMgr, "userclassificationeventsview");
			}
		}

		/// <summary>
		/// This function updates the available cultures in the Configuration file in case the WEB.config is already ready, server does not override it.
		/// </summary>
		/// <param name="tracer">A Tracer</param>
		/// <param name="availableCultures">The new avaialble cultures value</param>
		public static void UpdateAvailableCulture(Tracer tracer, string availableCultures) {
			tracer.Info(">> UpdateAvailableCulture");

			// The edit is made on a copy. The real file is replaced only after the copy has been
			// saved, so a failed edit leaves it untouched.
			string backupFileName = ManagementServerConstants.ServerConfigurationFile + ".bac";

			File.Copy(ManagementServerConstants.ServerConfigurationFile, backupFileName, true);

			XmlDocument document = new XmlDocument();
			document.Load(backupFileName);
			try {
				tracer.Info("Set 'availableCultures' item to be {0}", availableCultures);
				ConfigurationXmlUtils.SetNodeData(document, "common", "availableCultures", availableCultures);
				document.Save(backupFileName);					

				File.Copy(backupFileName, ManagementServerConstants.ServerConfigurationFile, true);
			}
			catch (Exception e) {
				tracer.Error(e, "Failed to change server available culture");
			}
			finally {
				if (File.Exists(backupFileName)) {
					File.Delete(backupFileName);
				}
			}			

			tracer.Info("<< UpdateAvailableCulture");
		}
		/// <summary>
		/// Add the elements of the DLP policies.
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbConfig">The configuration object</param>
		/// <param name="dbInfo">The db info</param>
		public static void AddDLPPoliciesElements(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo) {
			// The default policy is stored before the built-in items are imported.
			SetDefaultPolicy(tracer, dbConfig);

			string userName = (string)dbConfig["domainUserName"];
			string domain = (string)dbConfig["domainUserDomain"];
			string password = (string)dbConfig["domainUserPassword"];
			WindowsUserImpersonator impersonator = new WindowsUserImpersonator(userName, domain, password, tracer);

			// Definitions are added before items, classifications and DLP policies, which are
			// imported last.
			AddBuiltinDefinitions(tracer, dbConfig, dbInfo);
			AddBuiltinDefItems(tracer, dbConfig, dbInfo, impersonator);
			AddBuiltinClassifications(tracer, dbConfig, dbInfo, impersonator);
			AddBuiltinDlpPolicies(tracer, dbConfig, dbInfo, impersonator);
		}

		/// <summary>
		/// Update default policy and insert if missing.
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbConfig">The configuration object</param>
		internal static void SetDefaultPolicy(Tracer tracer, IConfiguration dbConfig) {
			dbConfig.AcquireModificationLock();
			try {
				InsertPoliciesByNameToDatabase(tracer, dbConfig, "defaultpolicy.xml", false);
			}
			finally {
				dbConfig.ReleaseModificationLock();
			}
		}

		/// <summary>
		/// Add the Built in policies.
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		internal static void AddBuiltinPolicies(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo) {
			try {
				tracer.Info("Add built in policies");
				XmlDocument policyAsXml = null;
				DlpPolicy policy = null;
				using (IDBManagerFactory dbManagerFactory = 
					new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer, dbInfo))) {
					using (DBPolicyDataSource policies = 
						new DBPolicyDataSource(tracer, dbManagerFactory, dbConfig["exportImportPlugIns"] as string)) {
						if (!Directory.Exists(ManagementServerConstants.BuiltinPoliciesDirectory)) {
							tracer.Warning("The folder {0} doesn't exist. Doesn't insert any built-in policy.", ManagementServerConstants.BuiltinPoliciesDirectory);
						}
						else {
							string[] policiesFiles = 
								Directory.GetFiles(ManagementServerConstants.BuiltinPoliciesDirectory);
							IList localizedFiles = ExtractLocalizedXmlFilesFromList(policiesFiles);
							foreach (string fileName in localizedFiles) {
								try {
									tracer.Info("Adding {0}", fileName);
									policyAsXml = new XmlDocument();
									policyAsXml.InnerXml = BrandingUtils.BrandText(File.ReadAllText(fileName));
									policy = DlpPolicy.CreateOfflinePolicy(policyAsXml, true);
									// Built-in items are stored with an empty author name.
									policy.LastSavedBy = "";
									// A policy whose name already exists is skipped, which keeps
									// changes made by users when this runs again.
									if (!policies.IsPolicyNameUsed(policy.Name)) {
										policies.CreatePolicy(policy, false/*publish*/);
									}
									else {
										tracer.Info("Policy {0} already exist. Skip", policy.Name);
									}
								}
								catch (SOperationAbortedException) {
									throw;
								}
								catch (Exception e) {
									throw new SOperationAbortedException(e, Errors.BaseVersionHandler_FailImportPolicy, fileName);
								}
							}
						}
					}
				}
			}
			catch (Exception e) {
				// Only an exception of exactly this type is passed through. Other errors,
				// including subclasses of it, are wrapped in the general error.
				if (e.GetType().Equals(typeof(SOperationAbortedException))) {
					throw;
				}
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_AddBuildInPoliciesError);
			}

		}

		/// <summary>
		/// Add the Built in definitions.
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbConfig">The configuration object</param>
		/// <param name="dbInfo">The db info</param>
		internal static void AddBuiltinDefinitions(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo) {
			string[] definitions = Directory.GetFiles(ManagementServerConstants.BuiltinDefinitionsDirectory, "*.xml");
			AddBuiltinDefinitions(tracer, dbConfig, dbInfo, definitions);
		}

		/// <summary>
		/// Add the built in definitions without reading from defintions directory
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbConfig">auxillary configuration object</param>
		/// <param name="dbInfo">with which to create a db provider.</param>
		/// <param name="definitions">Array of files to read from</param>
		internal static void AddBuiltinDefinitions(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, string[] definitions) {
			try {
				tracer.Info("Add built in definitions");
				XmlDocument defAsXml = null;
				IList localizedFiles = ExtractLocalizedXmlFilesFromList(definitions);
				foreach (string fileName in localizedFiles) {
					try {
						tracer.Info("Adding {0}", fileName);
						defAsXml = new XmlDocument();
						defAsXml.InnerXml = BrandingUtils.BrandText(File.ReadAllText(fileName));
						// A file with a "definitions" root holds several definitions and each one
						// is added. Any other root is taken as a single definition.
						if (defAsXml.DocumentElement.Name == "definitions") {
							foreach (XmlNode def in defAsXml.DocumentElement.GetElementsByTagName("definition")) {
								AddDefinition_(tracer, dbInfo, def.OuterXml);
							}
						}
						else {
							AddDefinition_(tracer, dbInfo, defAsXml.InnerXml);
						}
					}
					catch (Exception e) {
						throw new SOperationAbortedException(e, Errors.BaseVersionHandler_FailImportDefinition, fileName);
					}
				}
			}
			catch (Exception e) {
				if (e.GetType().Equals(typeof(SOperationAbortedException))) {
					throw;
				}
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_FailImportDefinition);
			}
		}


		/// <summary>
		/// Add the Built in defItems.
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbConfig">The configuration object</param>
		/// <param name="dbInfo">The db info</param>
		internal static void AddBuiltinDefItems(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator) {
			string[] defItems = Directory.GetFiles(ManagementServerConstants.BuiltinDefItemsDirectory, "*.sdi");
			AddBuiltinDefItems(tracer, dbConfig, dbInfo, impersonator, defItems);
		}

		/// <summary>
		/// Add the built in def items without reading from def Item directory
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbConfig">auxillary configuration object</param>
		/// <param name="dbInfo">with which to create a db provider.</param>
		/// <param name="defItems">Array of files to read from</param>
		internal static void AddBuiltinDefItems(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator, string[] defItems) {
			try {
				tracer.Info("Add built in def items");
				using (IDBManagerFactory dbManagerFactory = 
					new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer, dbInfo))) {
					using (DBPolicyDataSource policies = 
						new DBPolicyDataSource(tracer, dbManagerFactory, dbConfig["exportImportPlugIns"] as string)) {
						IList localizedFiles  = ExtractLocalizedFilesFromList(defItems, "sdi");
						// Collisions on the reserved credit-card name and on the file-path value
						// stop the import of that item and finish it, instead of following the
						// general rule.
						ImportSettingsMap importSettings = ImportSettingsMap.CreateImportSettingsMap(ImportUIResults.NoUIWantTheBigDogCoat);
						importSettings.GeneralSettings.SetGeneralActionForItemNameCollision(ReservedDefinitions.CreditCardsDefinition, ImportUIResults.StopAndImportFinish);
						importSettings.GeneralSettings.SetGeneralActionForItemValueCollision(ReservedDefinitions.FilePathNameDefinition, ImportUIResults.StopAndImportFinish);
						PolicyEntitiesLocalizer policyItemLocalizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
						foreach (string fileName in localizedFiles) {
							try {
								tracer.Info("Adding {0}", fileName);
								string tempLocation = null;
								try {
									// Each package is unpacked into a new temporary folder. The
									// finally block removes that folder whether the import
									// succeeds or fails.
									tempLocation = PolicyExportImportUtils.ExtractZipToNewTempFolder(fileName, impersonator);
									policies.ImportDefItem(tempLocation, importSettings, policyItemLocalizer);	
								}
								catch (SOperationAbortedException e) {
									tracer.Error(e, "AddBuiltinDefItems Failed");
									throw e;
								}					
								catch (Exception e) {
									tracer.Error(e, "AddBuiltinDefItems Failed");
									throw SOperationAbortedException.FromException(e);
								}
								finally {
									PolicyExportImportUtils.DeleteDirectoryIfExists(tempLocation, impersonator);
								}								
							}
							catch (Exception e) {
								tracer.Error(e, "_AddBuiltinDefItems Failed");
								throw new SOperationAbortedException(e, Errors.BaseVersionHandler_FailImportDefItem, fileName);
							}
						}
					}
				}
			}
			catch (Exception e) {
				if (e.GetType().Equals(typeof(SOperationAbortedException))) {
					throw;
				}
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_FailImportDefinition);
			}
		}

		/// <summary>
		/// Add the Built in classifications.
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbConfig">The configuration object</param>
		/// <param name="dbInfo">The db info</param>
		internal static void AddBuiltinClassifications(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator) {
			string[] sclFiles = Directory.GetFiles(ManagementServerConstants.BuiltinDefItemsDirectory, "*scl");
			AddBuiltinClassifications(tracer, dbConfig, dbInfo, impersonator, sclFiles);
		}

		/// <summary>
		/// Add the built in classifications withputh reading from classification directory
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbConfig">auxillary configuration object</param>
		/// <param name="dbInfo">with which to create a db provider.</param>
		/// <param name="classifications">Array of files to read from</param>
		internal static void AddBuiltinClassifications(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator, string[] classifications) {
			try {
				ImportSettingsMap importSettings = ImportSettingsMap.CreateImportSettingsMap(ImportUIResults.NoUIWantTheBigDogCoat);
				tracer.Info("Add built in Classifications");
				using (IDBManagerFactory dbManagerFactory = new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer, dbInfo))) {
					using (DBPolicyDataSource policies = new DBPolicyDataSource(tracer, dbManagerFactory, dbConfig["exportImportPlugIns"] as string)) {
						IList localizedFiles = ExtractLocalizedFilesFromList(classifications, "scl");
						PolicyEntitiesLocalizer policyItemLocalizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
						foreach (string fileName in localizedFiles) {
							string tempLocation = null;
							tracer.Info("Adding {0}", fileName);
							try {
								tempLocation = PolicyExportImportUtils.ExtractZipToNewTempFolder(fileName, impersonator);
								policies.ImportDefItem(tempLocation, importSettings, policyItemLocalizer);
							}
							catch (SOperationAbortedException) {
								throw;
							}
							catch (Exception e) {
								tracer.Error(e, "Import Classification Failed");
								throw new SOperationAbortedException(e, Errors.BaseVersionHandler_FailImportDefItem, fileName);
							}
							finally {
								PolicyExportImportUtils.DeleteDirectoryIfExists(tempLocation, impersonator);
							}
						}
					}
				}
			}
			catch (Exception e) {
				if (e.GetType().Equals(typeof(SOperationAbortedException))) {
					throw;
				}
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_FailImportDefItem);
			}        
		}

		/// <summary>
		/// Add the Built-in DLP policies
		/// </summary>
		/// <param name="tracer"> thread specific tracer</param>
		/// <param name="dbConfig">The configuration object</param>
		/// <param name="dbInfo">The db info</param>
		internal static void AddBuiltinDlpPolicies(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator) {
			string[] dlpPolicies = Directory.GetFiles(ManagementServerConstants.BuiltinDlpPoliciesDirectory);
			AddBuiltinDlpPolicies(tracer, dbConfig, dbInfo, impersonator, dlpPolicies);
		}

		internal static void AddBuiltinDlpPolicies(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator, string[] policies) {
			try {
				ImportSettingsMap importSettings = ImportSettingsMap.CreateImportSettingsMap(ImportUIResults.NoUIWantTheBigDogCoat);
				importSettings.GeneralSettings.SetGeneralActionForItemNameCollision(ReservedDefinitions.CreditCardsDefinition, ImportUIResults.StopAndImportFinish);
				tracer.Info("Add built DLP policies");
				using (IDBManagerFactory dbManagerFactory = new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer, dbInfo))) {
					using (DBPolicyDataSource policyDataSource = new DBPolicyDataSource(tracer, dbManagerFactory, dbConfig["exportImportPlugIns"] as string)) {
						IList localizedFiles = ExtractLocalizedFilesFromList(policies, "spl");
						PolicyEntitiesLocalizer policyItemLocalizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
						foreach (string fileName in localizedFiles) {
							string tempLocation = null;
							tracer.Info("Adding {0}", fileName);
							try {
								tempLocation = PolicyExportImportUtils.ExtractZipToNewTempFolder(fileName, impersonator);

								// Handle Branding for each XML file in the policies package
								foreach (string policyItemFile in FileUtils.GetFileNames(tempLocation, "*.xml")) {
									string text = File.ReadAllText(policyItemFile);
									text = BrandingUtils.BrandText(text, true);
									File.WriteAllText(policyItemFile, text, Encoding.UTF8);
								}

								// Special treatment for the Global, Default Policy, Default Agent Policy
								if(fileName.Contains("Global Policy Settings")){
									ImportSettingsMap globalImportSettings = ImportSettingsMap.CreateImportSettingsMap(ImportUIResults.StopAndImportFinish);
									policyDataSource.ImportPolicy(tempLocation, globalImportSettings, ReservedPolicyIds.ReservedIds.GlobalPolicy, policyItemLocalizer);
								}
								else if(fileName.Contains("Default Agent Policy"))
								{
									policyDataSource.ImportPolicy(tempLocation, importSettings, ReservedPolicyIds.ReservedIds.AgentDefaultPolicy, policyItemLocalizer);
								}
								else if(fileName.Contains("Default Policy"))
								{
									policyDataSource.ImportPolicy(tempLocation, importSettings, ReservedPolicyIds.ReservedIds.DefaultPolicy, policyItemLocalizer);
								}
								else{
									// A new policy will be created
									policyDataSource.ImportPolicy(tempLocation, importSettings, null, policyItemLocalizer);
								}
							}
							catch (SOperationAbortedException) {
								throw;
							}
							catch (Exception e) {
								tracer.Error(e, "ImportDlpPolicy Failed");
								throw new SOperationAbortedException(e, Errors.BaseVersionHandler_FailImportDlpPolicy, fileName);
							}
							finally {
								PolicyExportImportUtils.DeleteDirectoryIfExists(tempLocation, impersonator);
							}
						}
					}
				}
			}
			catch (Exception e) {
				if (e.GetType().Equals(typeof(SOperationAbortedException))) {
					throw;
				}
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_AddBuiltinDlpPolicyFailed);
			}
		}

		/// <summary>
		/// Add the built in reports.
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbInfo">The db info</param>
		internal static void AddBuiltinReports(Tracer tracer, DBInfo dbInfo) {
			tracer.Info("Add built in reports");
			using (IDBManagerFactory dbManagerFactory = new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer, dbInfo))) {
				using (DBReportDataSource reports =	new DBReportDataSource(tracer, dbManagerFactory)) {
					try {
						XmlDocument reportsAsXml = null;
						string[] reportsFiles = Directory.GetFiles(ManagementServerConstants.BuiltinReportsDirectory, "*.xml");
						IList localizedFiles = ExtractLocalizedXmlFilesFromList(reportsFiles);
						foreach (String fileName in localizedFiles) {
							tracer.Info("Load reports from xml file- {0}", fileName);
							reportsAsXml = new XmlDocument();
							reportsAsXml.Load(fileName);

							// Every child of the root element is inserted as its own report.
							foreach (XmlNode xmlReport in reportsAsXml.DocumentElement.ChildNodes) {
								reports.InsertReport(ProtectorReport.CreateOfflineReport(xmlReport.OuterXml));
							}
						}
					}
					catch (SOperationAbortedException) {
						throw;
					}
					catch (Exception e) {
						throw new SOperationAbortedException(e, Errors.BaseVersionHandler_InsertReportFailed);
					}
				}
			}
		}

		/// <summary>
		/// Add the built in Queries.
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbInfo">The db info</param>
		internal static void AddBuiltinQueries(Tracer tracer, DBInfo dbInfo) {
			try {
				tracer.Info("Add built in queries");
				Query[] queriesAsXml = null;
				DateTime dateNow = DateTime.Now;
				String displayName = "";
				using (IDBManagerFactory dbManagerFactory = new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer, dbInfo))) {
					DataSourceConfig dataSources = GetDatasourceConfig_();
					PolicyEntitiesLocalizer policyItemLocalizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
					using (DBEventReaderDataSource events = new DBEventReaderDataSource(tracer, dbManagerFactory, dataSources)) {
						string[] queryFiles = Directory.GetFiles(ManagementServerConstants.BuiltinQueriesDirectory);
						IList localizedFiles = ExtractLocalizedXmlFilesFromList(queryFiles);
						// Init DataSourceConfig Object
						Query.DatasourceConfig = dataSources;
						foreach (string fileName in localizedFiles) {
							try {
								tracer.Info("Reading {0}", fileName);
								queriesAsXml = QueryUtils.ImportQueries(fileName, policyItemLocalizer);

								foreach (Query query in queriesAsXml) {
									tracer.Info("Adding {0}", query.Name);
									// All queries in one run share the same timestamp and an empty
									// creator name.
									query.LastModifiedDate = dateNow;
									query.LastViewedDate = dateNow;
									query.CreatedBy = "";
									try {
										events.CreateQuery(query, false);
									}
									catch (SOperationAbortedException e) {
										// A query whose name already exists is logged and skipped.
										// Any other abort stops the whole import.
										if (e.Error.Equals(Errors.Query_QueryNameExists)) {
											tracer.Info("Qurey {0} already exist. Skip", query.Name);
										}
										else {
											throw;
										}
									}
								}
							}
							catch (SOperationAbortedException){
								throw;
							}
							catch (Exception e) {
								throw new SOperationAbortedException(e, Errors.BaseVersionHandler_FailImportQuery, displayName);
							}
						}
					}
				}
			}
			catch (SOperationAbortedException){
				throw;
			}
			catch (Exception e) {
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_AddBuildInQueriesError);
			}

		}

		/// <summary>
		/// This function returns the server data sources configuration.
		/// </summary>
		/// <returns>The server data sources configuration</returns>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		internal static DataSourceConfig GetDatasourceConfig_() {
			// The data source file is read from the parent of the bin directory.
			return new DataSourceConfig(XmlUtils.Load(Path.Combine(Path.Combine(ManagementServerConstants.BinDirectory, "..")/*<install dir>*/, ManagementServerConstants.DatasourceConfigurationFileName), false).DocumentElement);
		}

		/// <summary>
		/// This function generates the storage key for the storage encryption.
		/// </summary>
		/// <param name="storageSymKey">The storage key for encryption (out params)</param>
		/// <param name="storageSymIV">The storage IV key for encryption (out params)</param>
		internal static void GenerateStorageEncryptionKey(out string storageSymKey, out string storageSymIV) {
			SymmetricAlgorithm storageCryptoProvider = CryptoUtils.GetStorageSymmetricAlgorithmProvider128();
			storageSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));
			storageSymIV = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricIV(storageCryptoProvider));
		}
		internal static void GenerateSecretsExchangeEncryptionKey(out string encryptionSymKey) {
			SymmetricAlgorithm storageCryptoProvider = CryptoUtils.GetSecretsExchangeSymmetricAlgorithmProvider();
			encryptionSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));
		}

		/// <summary>
		/// This function generates the storage 256 bit key for the storage encryption.
		/// </summary>
		/// <param name="storage256SymKey">The 256 bit storage key for encryption (out params)</param>
		internal static void GenerateStorageEncryption256Key(out string storage256SymKey) {
			SymmetricAlgorithm storageCryptoProvider = CryptoUtils.GetStorageSymmetricAlgorithmProvider256();
			storage256SymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));
		}

		/// <summary>
		/// This function generates the authenticaion keys.
		/// </summary>
		/// <param name="authenMachineKey">The machine authenticaion key (out params)</param>
		/// <param name="authenUserKey">The user authenticaion key (out params)</param>
		/// <param name="authenSymKey">The symmetric authenticaion key (out params)</param>
		internal static void GenerateAuthenticationEncryptionKeys(out string authenMachineKey, out string authenUserKey, out string authenSymKey) {
			SymmetricAlgorithm storageCryptoProvider = CryptoUtils.GetAuthenticationSymmetricAlgorithmProvider();
			// The three keys come from separate GenerateSymmetricKey calls on the same provider.
			authenMachineKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));
			authenUserKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));
			authenSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));
		}


		#endregion // schema relevant

		#region non schema relevant

		/// <summary>
		/// This function obtains the database configuration.
		/// </summary>
		/// <param name="tracer">the tracer</param>
		/// <param name="dbInfo">thd DB info</param>
		/// <param name="config">The configuration name</param>
		/// <param name="useVer30Format">The format</param>
		/// <returns>The configuration</returns>
		internal static IConfiguration GetDBConfig(Tracer tracer, DBInfo dbInfo, BaseVersionHandler.Configuration config, bool useVer30Format) {
			IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo);
			DBManager dbMgr = new DBManager(dbProvider, tracer);
			string configName = "";
			// An unknown configuration kind leaves the name empty.
			switch (config) {
				case BaseVersionHandler.Configuration.Server:
					configName = "serverconfig"; 
					break;
				case BaseVersionHandler.Configuration.Administration:
					configName = "dbadmin";
					break;
				case BaseVersionHandler.Configuration.Policy:
					configName = "policyconfig";
					break;
				case BaseVersionHandler.Configuration.ScheduledReports:
					configName = "scheduledreports";
					break;
				default:
					break;
			}
			object configObject = ServerConfigurationUtils.GetDBConfiguration(tracer, dbMgr, configName, null).Unwrap();
			// The stored configuration may sit inside an encrypting wrapper. The format flag is
			// set on the inner DB configuration, but the wrapper is returned, so values keep being
			// encrypted and decrypted.
			ReadWriteDBConfiguration dbConfig = configObject as ReadWriteDBConfiguration;
			IConfiguration returnConfig = dbConfig;

			EncryptingConfiguration encryptConfig = configObject as EncryptingConfiguration;
			if (encryptConfig != null) {
				dbConfig = (ReadWriteDBConfiguration)encryptConfig.Config;
				returnConfig = encryptConfig;
			}
			dbConfig.UseVer30Format = useVer30Format;
			return returnConfig;
		}

		/// <summary>
		/// Save the database info to disk in case it is lost.
		/// </summary>
		/// <param name="tracer">the tracer</param>
		/// <param name="dbInfo">the db info</param>
		internal static void SaveDBInfoToDisk(Tracer tracer, DBInfo dbInfo) {
			tracer.Info("Save dbInfo to disk. Path- {0}", ManagementServerConstants.DBInfoFile);
			string wholeDBInfo = XmlUtils.ToString(dbInfo.ToXml(true).DocumentElement, true);
			// The DB info is written to disk as UTF-16 text and replaces any file already there.
			File.WriteAllText(ManagementServerConstants.DBInfoFile, wholeDBInfo, Encoding.Unicode);
		}

		#endregion

		#endregion // methods

		#region utils
		/// <summary>
		/// returns the name of file without its extension.  
		/// <para> Handle - C:\folder\foler\name.xml with the result being name</para>
		/// <para> Handle - d:\name.xml with the result being name</para>
		/// <para> Handle - name.xml with the result being name</para>
		/// On a path that is a file which cannot exist, a null value will be returned.
		/// </summary>
		/// <param name="path">path from which to extract file name</param>
		/// <returns>name of file without its extension</returns>
		private static string GetFileNameWithoutExtension_(string path) {
			string fileName = FileUtils.GetFileName(path);
			// A null file name passes null up to the caller. ExtractLocalizedFilesFromList then
			// calls Path.Combine with it.
			if (fileName == null) {
				return null;
			}
			// The name is cut at the first dot, not the last, so that culture tags are removed
			// along with the extension: "a.en-US.xml" gives "a".
			int i = fileName.IndexOf(".");
			if (i < 0) {
				return fileName;
			}
			return fileName.Substring(0, i);
		}
		/// <summary>
		/// This function given a array of xml files path, will return the correct xmls based on the current locale.
		/// </summary>
		/// <param name="files">The files path</param>
		/// <returns>The localized files</returns>
		internal static IList ExtractLocalizedXmlFilesFromList(string[] files) {
            return ExtractLocalizedFilesFromList(files, "xml");
		}
        /// <summary>
        /// This function given a array of files path and file extension, will return the correct files based on the current locale.
        /// </summary>
        /// <param name="files">The files path</param>
        /// <param name="fileExtension">file extension</param>
        /// <returns>The localized files</returns>
        internal static IList ExtractLocalizedFilesFromList(string[] files, string fileExtension)
        {
            // We cannot assume file integrity since the server may change the base names of files (files can be loaded more than once)
            ArrayList localizedFileList = new ArrayList(files.Length);
            ArrayList nonLocalizedFileList = new ArrayList(files.Length);
            String currentLocalizedFileName = "";
            foreach (String fileInList in files)
            {
                String directoryName = Path.GetDirectoryName(fileInList);
                // The key is the directory plus the name cut at its first dot. "Rules.fr-FR.xml",
                // "Rules.en-US.xml" and "Rules.xml" all map to "Rules", so each base name yields
                // at most one file.
                String nonLocalizedNoExtensionFileName = Path.Combine(directoryName, GetFileNameWithoutExtension_(fileInList));
                // Only the first file seen for a base does the lookup; later variants of the same
                // base are skipped by this check.
                if (!nonLocalizedFileList.Contains(nonLocalizedNoExtensionFileName))
                {
                    nonLocalizedFileList.Add(nonLocalizedNoExtensionFileName);
                    // Files are chosen in this order: the current locale's file, then
                    // "<base>.en-US.<ext>", then "<base>.<ext>". If none of them exists, the base
                    // is dropped from the result.
                    currentLocalizedFileName = LocalizationUtils.GetLocalizedFileName(string.Format("{0}.{1}", nonLocalizedNoExtensionFileName, fileExtension));
                    if (!File.Exists(currentLocalizedFileName))
                    {
                        currentLocalizedFileName = string.Format("{0}.en-US.{1}", nonLocalizedNoExtensionFileName, fileExtension);
                        if (!File.Exists(currentLocalizedFileName))
                        {
                            currentLocalizedFileName = string.Format("{0}.{1}", nonLocalizedNoExtensionFileName, fileExtension);
                            if (!File.Exists(currentLocalizedFileName))
                            {
                                currentLocalizedFileName = string.Empty;
                            }
                        }
                    }

                    if (!currentLocalizedFileName.Equals(string.Empty))
                    {
                        localizedFileList.Add(currentLocalizedFileName);
                    }
                }
            }
            return localizedFileList;
		}

		#endregion // utils

		#region internals

		private static void InsertUpgardePoliciesToDatabase_(Tracer tracer, IConfiguration dbConfig, bool backup) {
			InsertPoliciesByNameToDatabase(tracer, dbConfig, "upgradeagentpolicy.xml", backup);
		}

		/// <summary>
		/// This function inserts a policy XML to the DB.
		/// </summary>
		/// <param name="tracer">A Tracer</param>
		/// <param name="dbConfig">The DB configuration</param>
		/// <param name="fileName">The policy XML file name</param>
		/// <param name="backup">Boolean flag that indicates if to save the existing policy before doing the change</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		internal static void InsertPoliciesByNameToDatabase(Tracer tracer, IConfiguration dbConfig, string fileName, bool backup) {
			// The number of characters trimmed comes from the extension of the literal
			// "defaultpolicy.xml", not from fileName. Every name passed in must therefore have an
			// extension of the same length, or the base name is cut in the wrong place.
			string filePathWithFilenameBase = fileName.Substring(0, fileName.Length - (FileUtils.GetFileExtension("defaultpolicy.xml").Length - 1));
			// The DB item name is the trimmed base minus its final character. The base itself,
			// with that character kept, is the prefix used to find the files on disk.
			string dbItemName = filePathWithFilenameBase.Substring(0, filePathWithFilenameBase.Length - 1);
            // Every file in the bin directory that starts with the base is a candidate. This
            // covers the plain, the localized and the versioned variants of the same policy.
            IList localizedXmlFileList = FileUtils.GetFileNames(ManagementServerConstants.BinDirectory, string.Format("{0}{1}", filePathWithFilenameBase, "*"));

			foreach (string localizedXmlFilePath in localizedXmlFileList) {
				string policyFileName = Path.GetFileName(localizedXmlFilePath);
				// The number of dot-separated parts decides how the file is treated. Names with
				// any other part count are left on disk untouched.
				ArrayList splittedPolicyFileName = TextUtils.SplitByDelimiter(policyFileName, ".");
				string text = File.ReadAllText(localizedXmlFilePath);
				text = BrandingUtils.BrandText(text);

				// Example: "defaultpolicy.en-US.xml" splits into 3 parts, and part [1], "en-US",
				// becomes the culture of the localized item.
				if (splittedPolicyFileName.Count == 3  /* Like default policy <defaultpolicy.en-US.xml> */) {
					tracer.Info("Add policy file- {0}", localizedXmlFilePath);
					ConfigurationUtils.SetLocalizedItem(dbConfig, dbItemName, (string)splittedPolicyFileName[1], text);
					// Each file is deleted once it is stored, so a later run does not import the
					// same file again.
					File.Delete(localizedXmlFilePath);
				}
				else if(splittedPolicyFileName.Count == 5 /* Like default agent policy <defaultagentpolicy_2_<buildNum>.en-US.xml> */) {
					tracer.Info("Add policy file- {0}", localizedXmlFilePath);
					ConfigurationUtils.SetLocalizedItem(dbConfig, dbItemName, (string)splittedPolicyFileName[3], text);
					File.Delete(localizedXmlFilePath);
				}
				else if (splittedPolicyFileName.Count == 2 /* non localized non versioned policy file <defaultpolicy.xml> */ 
						&& ((string)splittedPolicyFileName[1]).ToLower().Equals("xml")) {
					tracer.Info("Add policy file- {0}", localizedXmlFilePath);
					// The old value is written to a backup file only when the caller asks for it
					// and the item already exists. If that write fails, the error is logged and
					// the overwrite still goes ahead.
					if (backup && dbConfig.HasItem(dbItemName)) {
						string bacFile = Path.Combine(ManagementServerConstants.BackupDirectory, string.Format("BackupPolicy_{0}.bak", dbItemName));
						try {
							File.WriteAllText(bacFile, dbConfig[dbItemName] as string);
						}
						catch (Exception e) {
							tracer.Error(e, "Failed to backup item- {0} to {1}", dbItemName, bacFile);
						}
					}
					dbConfig[dbItemName] = text;
					File.Delete(localizedXmlFilePath);
				}
			}
		}

		/// <summary>
		/// This function updates the backup local object's values to be the default backup information.
		/// </summary>
		/// <param name="tracer">A Tracer</param>
		/// <param name="dbConfig">The DB configuration</param>
		/// <exception cref="SOperationAbortedException">Thrown if an operation should abort. It contains reason and error.</exception>
		private static void UpdateDefaultBackupInfo_(Tracer tracer, IConfiguration dbConfig) {
			try {
				tracer.Info("Update default backup information");
				ScheduledBackupConfiguration backupConf = 
					new ScheduledBackupConfiguration(String.Empty/*No required email recipients*/);
				backupConf.BackupType = ScheduleType.Daily;
				// Only the 01:00 time of day is meant to matter here; the date part carries no
				// meaning.
				backupConf.TimeOfDay = new DateTime(2000, 1, 1, 1, 0, 0, 0);
				backupConf.BackupPath = Path.GetFullPath(ManagementServerConstants.BackupDirectory);
				// System and log backups start with the same daily schedule and path.
				dbConfig["systemBackupConfig"] = backupConf.ToXml().OuterXml;
				dbConfig["logsBackupConfig"] = backupConf.ToXml().OuterXml;
			}
			catch (SOperationAbortedException) {
				throw;
			}
			catch (Exception e) {
				throw new SOperationAbortedException(e, Errors.BaseVersionHandler_UpdateBackupInfoFailure);
			}
		}

		/// <summary>
		/// This static function generates the storage encryption key
		/// </summary>
		/// <param name="storageSymKey">The storage encryption key</param>
		/// <param name="storageSymIV">The storage encryption IV key</param>
		private static void GenerateStorageEncryptionKey_(out string storageSymKey, out string storageSymIV) {
			SymmetricAlgorithm storageCryptoProvider = CryptoUtils.GetStorageSymmetricAlgorithmProvider128();
			storageSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));
			storageSymIV = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricIV(storageCryptoProvider));

			// Clear releases the key material held by the provider object once the strings have
			// been produced.
			storageCryptoProvider.Clear();
		}

		private static void GenerateSecretsExchangeEncryptionKey_(out string encryptionSymKey) {
			SymmetricAlgorithm storageCryptoProvider = CryptoUtils.GetSecretsExchangeSymmetricAlgorithmProvider();
			encryptionSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));

			storageCryptoProvider.Clear();
		}

		/// <summary>
		/// This static function generates the 256 bit storage encryption key
		/// </summary>
		/// <param name="storage256SymKey">The 256 bit storage encryption key</param>
		private static void GenerateStorageEncryption256Key_(out string storage256SymKey) {
			SymmetricAlgorithm storageCryptoProvider = CryptoUtils.GetStorageSymmetricAlgorithmProvider256();
			storage256SymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));

			storageCryptoProvider.Clear();
		}

		/// <summary>
		/// This function generates the Authentication encryption keys
		/// </summary>
		/// <param name="authenMachineKey">The Authentication mechine encryption key</param>
		/// <param name="authenUserKey">The Authentication user encryption key</param>
		/// <param name="authenSymKey">The Authentication symmetric encryption key</param>
		private static void GenerateAuthenticationEncryptionKeys_(out string authenMachineKey, out string authenUserKey, out string authenSymKey) {
			SymmetricAlgorithm storageCryptoProvider = CryptoUtils.GetAuthenticationSymmetricAlgorithmProvider();
			authenMachineKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));
			authenUserKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));
			authenSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageCryptoProvider));

			storageCryptoProvider.Clear();
		}
		
		/// <summary>
		/// This function returns a embedded resource.
		/// </summary>
		/// <param name="assembly">The assembly where to look for the resource</param>
		/// <param name="resourceName">The resource name to look for</param>
		/// <returns>The textual representation of the resource</returns>
		private static string GetResource_(Assembly assembly, string resourceName) {
			// If the resource name is not embedded, the stream is null and the StreamReader
			// constructor throws. Callers report this as a failure.
			Stream stream = assembly.GetManifestResourceStream(resourceName);
			using (StreamReader reader = new StreamReader(stream)) {
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Adds a defintion to db.<para/>
		/// This function is an internal utility method for adding definitions.
		/// </summary>
		/// <param name="tracer">Thread specific tracer</param>
		/// <param name="dbInfo">with which to create a db provider with auxillary configuration object</param>
		/// <param name="xmlFragment">that has definition embedded within</param>
		private static void AddDefinition_(Tracer tracer, DBInfo dbInfo, string xmlFragment) {
			XmlDocument defAsXml = new XmlDocument();
			defAsXml.LoadXml(xmlFragment);
			AddDefinition_(tracer, dbInfo, defAsXml);
		}
		
		/// <summary>
		/// Internal utility method for adding definitions.
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="dbInfo">with which to create a db provider with auxillary configuration object</param>
		/// <param name="defXml">Xml definitions document</param>
		private static void AddDefinition_(Tracer tracer, DBInfo dbInfo, XmlDocument defXml) {
			PolicyDefinition def = PolicyDefinition.CreateOfflineDefinition(defXml, true);
			def.LastSavedBy = string.Empty;
			// The server configuration is opened once per definition so that the plug-in setting
			// can be read.
			using (IConfiguration dbConfig = GetDBConfig(tracer, dbInfo, BaseVersionHandler.Configuration.Server, false)) {
				using (IDBManagerFactory dbManagerFactory = new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer, dbInfo))) {
					using (DBPolicyDataSource policies = new DBPolicyDataSource(tracer, 
						dbManagerFactory,
						dbConfig["exportImportPlugIns"] as string)) {
						// A definition whose name is already in use is skipped rather than
						// replaced, so the import can run again.
						if (!policies.IsDefNameUsed(def.Name)) {
							policies.CreateDef(def, false/*publish*/);
						}
						else {
							tracer.Info("Definition {0} already exist. Skip", def.Name);
						}
					}
				}
			}
		}

		/// <summary>
		/// This function drops a view
		/// </summary>
		/// <param name="tracer">thread specific tracer</param>
		/// <param name="tableName">The view name</param>
		/// <exception cref="SOperationAbortedException">Thrown if the opearation should abort</exception>
		private static void DropView_(Tracer tracer, DBManager dbManager, string tableName) {
			// Views that do not exist are skipped, so DropViews can run again on a partly dropped
			// schema.
			if (dbManager == null) {
				throw new ArgumentNullException("dbManager");
			}
			IQueryBuilder builder = dbManager.QueryBuilder;
			if (dbManager.IsExistingTable(tableName)) {
				tracer.Info("Drop View {0}", tableName);
				dbManager.ExecuteNonQuery(builder.DropView(builder.TableName(tableName)).ToString());
			}
		}
		#endregion
	}
}
