using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
using System.Text;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Common.Policy;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.IIS;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using System.Xml;
using Caltavex.Utils.WinOS;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Policy;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
	/// <summary>
	/// This class contains the necessary actions that need to be taken when updating between versions.
	/// </summary>
	public static partial class VersionHandlerUtils
	{
        public const uint MY_COMPANY_ID = 1;
        public const uint NOT_IN_DOMAIN_ID = 2;
        public const string MY_COMPANY_TEXT_KEY = "MyCompanyContainerName";
        public const string NOT_IN_DOMAIN_TEXT_KEY = "NotInDomainContainerName";

        #region Methods

		/// <summary>
		/// Create a new database with an up to date schema
		/// </summary>
		/// <param name="createSchemaScripts">the scripts for the schema creation</param>
		/// <param name="postBuildScripts">the scripts for the db creation</param>
		/// <param name="tracer">Tracer</param>
		public static void CreateNewSchema(DBInfo dbInfo, Tracer tracer,
		                                   ArrayList createSchemaScripts, ArrayList postBuildScripts,
		                                   Assembly executingAssembly)
		{
			try
			{
				tracer.Info("Create schema");

				IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo);
				using (DBManager dbMgr = new DBManager(dbProvider, tracer))
				{
					dbMgr.Connect();
					foreach (string resourceName in createSchemaScripts)
					{
						tracer.Info("Execute script - {0}", resourceName);
						try
						{
							dbMgr.ExecuteNonQuery(GetResource_(executingAssembly, resourceName));
						}
						catch (DBException e)
						{
							// Each failing script is reported by its resource name; the outer
							// catch keeps this error and does not rewrap it as a generic schema
							// failure.
							throw new SOperationAbortedException(e, Errors.MS_DBException,
							                                     resourceName);
						}
					}
					foreach (string resourceName in postBuildScripts)
					{
						tracer.Info("Execute script - {0}", resourceName);
						try
						{
							dbMgr.ExecuteNonQuery(GetResource_(executingAssembly, resourceName));
						}
						catch (DBException e)
						{
							throw new SOperationAbortedException(e, Errors.MS_DBException,
							                                     resourceName);
						}
					}
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.MS_DBCreateSchemaFailure);
			}
		}

        /// <summary>
        /// Update buildin containers, in case they already exist (to refresh names)
        /// </summary>
        /// <param name="tracer">The tracer</param>
        public static void UpdateBuiltinContainers(DBInfo dbInfo, Tracer tracer, ResourceManager resourceManager)
        {
            using (IDBManagerFactory managerFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, dbInfo)))
            {
                DBDomainManagerDataSource dbDomainManagerDataSource = new DBDomainManagerDataSource(tracer, managerFactory);
                // Names are refreshed from resources for the two reserved container ids; the
                // company container gets an empty second text.
                dbDomainManagerDataSource.UpdateContainer(MY_COMPANY_ID, LocalizationUtils.GetString(resourceManager, MY_COMPANY_TEXT_KEY), string.Empty);
                dbDomainManagerDataSource.UpdateContainer(NOT_IN_DOMAIN_ID, LocalizationUtils.GetString(resourceManager, NOT_IN_DOMAIN_TEXT_KEY), LocalizationUtils.GetString(resourceManager, NOT_IN_DOMAIN_TEXT_KEY));
                dbDomainManagerDataSource.Dispose();
            }
        }

		/// <summary>
		/// Updates the configuration with dummy cluster nodes parameters to the local machine 
		/// </summary>
		/// <param name="tracer">Tracer</param>
		internal static void UpdateClusterNode(Tracer tracer, DBInfo dbInfo)
		{
            UpdateClusterNode(tracer, dbInfo, ClusterUtils.ServerRole);
		}

        /// <summary>
        /// Updates the configuration with dummy cluster nodes parameters to the local machine 
        /// </summary>
        /// <param name="tracer"></param>
        /// <param name="serverRole">The role of the server</param>
        internal static void UpdateClusterNode(Tracer tracer, DBInfo dbInfo, ClusterNodeRole serverRole)
        {
            string serverName = ClusterUtils.ServerName;

            tracer.Info("Update dummy cluster node for server: {0}", serverName);

			ClusterNodeDataSource clusterNodeDataSource =
				new ClusterNodeDataSource(tracer.Clone(typeof(ClusterNodeDataSource).Name),
				                          PooledDBManagerFactory.Instance(
				                          	DBProviderFactory.GetDBProvider(tracer, dbInfo)), 0);

			// The node is written with fixed placeholder values and only the real server name,
			// role and local address.
			try
			{   
				ManagementClusterNode clusterNode =
                    new ManagementClusterNode(serverName, 0, 0, 0, 0, "certificate", "735ad571c189d7ba84464bf4a9f1d2280175b128",
                        "consoleInstallationURL", "consoleApplicationName", "clientApplicationName", ServerUtils.GetLocalIP(tracer, serverName));

                

				clusterNodeDataSource.InsertNode(serverName, serverRole,
				                                 clusterNode.GetInfo());
			}
			finally
			{
				if (clusterNodeDataSource != null)
				{
					clusterNodeDataSource.Dispose();
				}
			}
		}

		/// <summary>
		/// Writes the policy cfg from xml config to DB config
		/// </summary>
		/// <param name="tracer">Tracer</param>
		/// <param name="dbConfig">Configuration</param>
		/// <param name="xmlConfig">Configuration</param>
		internal static void UpdatePolicyConfig(Tracer tracer, IConfiguration dbConfig, IConfiguration xmlConfig)
		{
			// The lock is released in the finally block, so a failed copy of the items never
			// leaves the configuration locked.
			dbConfig.AcquireModificationLock();

			try
			{
				tracer.Info("Update policy configuration");

				dbConfig.AddAllItems(xmlConfig);
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.MS_UpdatePolicyConfigFailure);
			}
			finally
			{
				dbConfig.ReleaseModificationLock();
			}

		}

        /// <summary>
        /// Writes the admin cfg from xml config to DB config
        /// </summary>
        /// <param name="tracer">Tracer</param>
        /// <param name="dbConfig">Configuration</param>
        /// <param name="xmlConfig">Configuration</param>
        internal static void UpdateAdminConfig(Tracer tracer, IConfiguration dbConfig, IConfiguration xmlConfig)
        {
            dbConfig.AcquireModificationLock();

            try
            {
                tracer.Info("Update administration configuration");

                foreach (string itemName in xmlConfig.ItemNames)
                {
                    if (
                        itemName == "dataLogsCreationTime" ||
                        itemName == "deviceLogsCreationTime" ||
                        itemName == "hDELogsCreationTime" ||
                        itemName == "adminLogsCreationTime" ||
                        itemName == "serverLogsCreationTime"
                        )
                        dbConfig[itemName] = DateTime.Now;
                    else
                        dbConfig[itemName] = xmlConfig[itemName];
                }
                
                UpdateDefaultBackupInfo_(tracer, dbConfig);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SOperationAbortedException(e, Errors.MS_UpdatePolicyConfigFailure);
            }
            finally
            {
                dbConfig.ReleaseModificationLock();
            }
        }

        /// <summary>
        /// Initializes the server configuration role group names
        /// </summary>
        /// <param name="dbConfig">the db configuration</param>
        /// <param name="resourceManager">the resource manager</param>
        public static void LocalizeRoleGroupNames(IConfiguration dbConfig, ResourceManager resourceManager)
        {
            try
            {
                string userRoleManagerXml = (string)dbConfig["userRoleManagerXml"];
                string RoleGroupNameSA = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_RoleGroup_SuperAdmin");
                string RoleGroupNameCA = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_RoleGroup_ClientsAdmin");
                string RoleGroupNameLA = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_RoleGroup_LogReviewer");
                string RoleGroupNamePA = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_RoleGroup_PolicyAdmin");
                // The stored XML is a format string: placeholders 0 to 3 take, in order, the super
                // admin, policy admin, log reviewer and clients admin names. Any other brace in
                // the text makes the formatting throw.
                dbConfig["userRoleManagerXml"] =
                    string.Format(userRoleManagerXml, RoleGroupNameSA, RoleGroupNamePA, RoleGroupNameLA, RoleGroupNameCA);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SOperationAbortedException(e, Errors.MS_LocalizeRoleGroupNamesFailure);
            }
        }

        /// <summary>
        /// Initializes the policy configuration partition names
        /// </summary>
        /// <param name="dbConfig">the db configuration</param>
        /// <param name="resourceManager">the resource manager</param>
        public static void LocalizePartitionGroupNames(IConfiguration dbConfig, ResourceManager resourceManager)
        {
            try
            {
                string domainPartitionsManagerXml = (string)dbConfig["domainPartitionsManagerXml"];
                string partitionNameBuildin = LocalizationUtils.GetString(resourceManager, "BaseVersionHandler_Partition_Builtin");
                // Placeholder 0 in the stored partitions XML receives the localized built-in
                // partition name.
                dbConfig["domainPartitionsManagerXml"] =
                    string.Format(domainPartitionsManagerXml, partitionNameBuildin);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SOperationAbortedException(e, Errors.MS_LocalizeRoleGroupNamesFailure);
            }
        }


		/// <summary>
		/// Update crypto keys
		/// </summary>
		/// <param name="tracer">Tracer</param>
		/// <param name="dbConfig">Configuration</param>
		public static void UpdateCryptoKeys(Tracer tracer, IConfiguration dbConfig)
		{
			try
			{
				tracer.Info("Generate cryptographic keys");

				// policy symmetric key
				string policySymKey =
				Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(CryptoUtils.GetPolicySymmetricAlgorithmProvider()));

				// policy rsa keys
				string policyRsaKey;
				string policyRsaPublicKey;
				BasicCryptoUtils.GenerateRsaKeys(CryptoUtils.GetPolicyRsaCryptoProvider(), out policyRsaKey, out policyRsaPublicKey);

                // events rsa keys
                string eventsRsaKey;
                string eventsRsaPublicKey;
                BasicCryptoUtils.GenerateRsaKeys(CryptoUtils.GetClientEventsRsaCryptoProvider(), out eventsRsaKey, out eventsRsaPublicKey);

				//Storage key
				string storageSymKey;
				string storageSymIV;
				GenerateStorageEncryptionKey(out storageSymKey, out storageSymIV);
				
                //Storage 256 bits key
                string storageSym256Key;
                GenerateStorageEncryption256Key(out storageSym256Key);

                //Authentication encryption keys
                string authenMasterMachineKey;
                string authenMasterUserKey;
                string authenSymKey;
                // The private generator is used here because it clears the algorithm provider
                // after use, which the internal variant of the same name does not do.
                GenerateAuthenticationEncryptionKeys_(out authenMasterMachineKey, out authenMasterUserKey, out authenSymKey);

                //Secrets Exchange encryption key
                string secrServerToClientEncriptionSymKey;
                GenerateSecretsExchangeEncryptionKey_(out secrServerToClientEncriptionSymKey);


				// save to database
				dbConfig["policyRsaConfig"] = policyRsaKey;
				dbConfig["policySymKey"] = policySymKey;
				dbConfig["eventsRsaConfig"] = eventsRsaKey;
				dbConfig["storageSymKey"] = storageSymKey;
				dbConfig["storageInitVector"] = storageSymIV;
				dbConfig["storageSymKey256"] = storageSym256Key;
				// The 256-bit storage key is stored with the same init vector produced for the
				// 128-bit key; no separate vector is generated for it.
				dbConfig["storageInitVector256"] = storageSymIV;
				dbConfig["AuthenticationMachineMasterKey"] = authenMasterMachineKey;
				dbConfig["AuthenticationUserMasterKey"] = authenMasterUserKey;
				dbConfig["AuthenticationSymKey"] = authenSymKey;
				dbConfig["secretsExchangeSymKey"] = secrServerToClientEncriptionSymKey;
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.MS_UpdateCryptoKeysFailure);
			}
		}

		/// <summary>
		/// Update the global policy body - added after integration cache
		/// </summary>
		/// <param name="tracer">Tracer</param>
		/// <param name="dbConfig">Configuration</param>
		public static void UpdateGlobalPolicyBody(Tracer tracer, IConfiguration dbConfig)
		{
			try
			{   
				tracer.Info("Update global policy body");

                 //Add the global policy as an individual item
                string text = LocalizationUtils.GetText(ManagementServerConstants.DefaultPolicyFile, false);
                XmlDocument policyDocument = new XmlDocument();
                policyDocument.InnerXml = text;
                DlpPolicy policy1 = DlpPolicy.CreateOfflinePolicy(policyDocument, true);

                // The shipped default policy file is parsed, and its body is stored as a single
                // standalone item.
                dbConfig["globalPolicyBody"] = policy1.GetBody("$$$protector").ToString();
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.MS_UpdateGlobalPolicyFailure);
			}
		}

        /// <summary>
        /// Update 'UseLocalServiceFor...' if Server is installed on IIS 2003
        /// </summary>
        /// <param name="tracer">Tracer</param>
        /// <param name="dbConfig">Configuration</param>
        internal static void UpdateIISConfig(Tracer tracer, IConfiguration dbConfig)
        {
            IISProvider iisProvider = IISInfo.GetIISProviderForLocalhost();

            tracer.Info("Update 'UseLocalServiceForMachineAuthentication' and 'UseLocalServiceForUserAuthentication'");
            tracer.Info("IIS Version: " + iisProvider.GetIISVersion().ToString());
            // On IIS 6 or later both local-service flags are false; on older versions both are
            // true.
            if (iisProvider.GetIISVersion() >= IISVersion.Version6)
            {
                tracer.Info("Mark then both as FALSE");
                
                dbConfig["UseLocalServiceForMachineAuthentication"] = false;
                dbConfig["UseLocalServiceForUserAuthentication"] = false;
            }
            else
            {
                tracer.Info("Mark then both as TRUE");
                
                dbConfig["UseLocalServiceForMachineAuthentication"] = true;
                dbConfig["UseLocalServiceForUserAuthentication"] = true;
            }
        }

		/// <summary>
		/// Set the upgradrequired flag value in the dbconfig
		/// </summary>
		/// <param name="tracer">Tracer</param>
		/// <param name="dbConfig">Configuration</param>
		internal static void SetPostUpgradeFlag(Tracer tracer, IConfiguration dbConfig)
		{
			tracer.Info("Set policyUpgradeRequired entry in the serverconfig db table to true");

			dbConfig["policyUpgradeRequired"] = true;
		}
		
		/// <summary>
		/// Hashes the password with salt and inserts it into the db - added after integration of security and logging options (common)
		/// </summary>
		/// <param name="dbConfig">Configuration</param>
		internal static void InsertHashedPassword(IConfiguration dbConfig, DBInfo dbInfo)
		{
			dbConfig["cryptoPasswordHash"] = CryptoUtils.GetHashedValue(dbInfo.Password);
		}

        /// <summary>
        /// Inserts the policies to the database
        /// </summary>
        /// <param name="tracer">Tracer</param>
        /// <param name="dbConfig">Configuration</param>
        internal static void InsertPoliciesToDatabase(Tracer tracer, IConfiguration dbConfig)
        {
            InsertUpgardePoliciesToDatabase_(tracer, dbConfig, false);
            InsertPoliciesByNameToDatabase(tracer, dbConfig, "defaultagentpolicy_2_0.xml", false);
        }

        /// <summary>
        /// Configure Shadows Repository (used during upgrade)
        /// </summary>
        /// <param name="tracer">Tracer</param>
        /// <param name="dbConfig">Configuration</param>
        internal static void ConfigureShadowsRepository(Tracer tracer, IConfiguration dbConfig)
        {
            tracer.Info("Configure Shadows Repository");
            //Create shadow directory
            string commonDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            string companyName = BrandingUtils.GetText("COMPANY_NAME");
            string shadowPath = Path.Combine(Path.Combine(commonDataPath, companyName), ManagementServerConstants.FileShadowDirectoryName);

            tracer.Info("Create {0} directory", shadowPath);
            Directory.CreateDirectory(shadowPath);

            tracer.Info("Change DB Config Item: {0}", "fileShadowingConfigXml");
            // Replaces the "$$location$$" token with the shadow path created above; the directory
            // is created before the path is stored.
            string shadowRepositoryXml = dbConfig["fileShadowingConfigXml"].ToString().Replace(
                "$$location$$", shadowPath);
            dbConfig["fileShadowingConfigXml"] = shadowRepositoryXml;
        }

		/// <summary>
		/// Upgrade the schema 
		/// </summary>
		/// <param name="dbMgr">the db manager.</param>
		/// <param name="dbInfo">the db info</param>
		/// <param name="scriptNames">the scripts for the schema upgrade</param>
		/// <param name="tracer">Tracer</param>
		/// <param name="resAssembly">the assembly containing the sql scripts</param>
		public static void UpgradeSchema(DBManager dbMgr, DBInfo dbInfo, 
		                                 ArrayList scriptNames, Tracer tracer, Assembly resAssembly)
		{
			try
			{
				tracer.Info("Execute upgrade scripts");
				foreach (string resourceName in scriptNames)
				{
					tracer.Info("Execute script- {0}", resourceName);
					try
					{
						dbMgr.ExecuteNonQuery(GetResource_(resAssembly, resourceName));
					}
					catch (DBException e)
					{
						throw new SOperationAbortedException(e, Errors.MS_DBException, resourceName);
					}
				}

				tracer.Info("Drop view tables");
				// Each view is dropped only if present, and through the view form of DeleteTable,
				// so a rerun does not fail on a missing view.
				if (dbMgr.IsExistingTable("fileeventsview"))
					DeleteTable(tracer, dbMgr, dbInfo, "fileeventsview", true);
                if (dbMgr.IsExistingTable("clienteventsview"))
                    DeleteTable(tracer, dbMgr, dbInfo, "clienteventsview", true);
                if (dbMgr.IsExistingTable("servereventsview"))
                    DeleteTable(tracer, dbMgr, dbInfo, "servereventsview", true);
			}
			finally
			{
				// This method disposes the manager it was given, so the caller must not use it
				// afterwards.
				dbMgr.Dispose();
			}
		}

		/// <summary>
		/// Deletes a table using the dbmanager provided
		/// <para>The tracer will show whatever is relevant failure or success</para>
		/// The method will not delete tables that specified
		/// as 'views' in <c>Event.GetViews</c> method. Because deletion of these tables
		/// would not be permanent (due to refreshing)
		/// </summary>
		/// <param name="tracer"></param>
		/// <param name="dbInfo"></param>
		/// <param name="tableName"></param>
		internal static void DeleteTable(Tracer tracer, DBManager dbManager, DBInfo dbInfo, string tableName, bool isMergeTable)
		{
			if (dbManager == null)
			{
				throw new ArgumentNullException("dbManager");
			}
	
			string sqlCommand = null;
			tracer.Info("Deleting table '{0}'", tableName);
			// Identifiers are quoted per provider: backticks are doubled for MySQL and closing
			// brackets for MSSQL. For any other provider the command stays null.
			if (dbInfo.DBProvider == DBProviders.MySql)
			{
				sqlCommand = string.Format("Drop Table `{0}`", (tableName ?? string.Empty).Replace("`", "``"));
			}
			else if (dbInfo.DBProvider == DBProviders.MSSql)
			{
				sqlCommand = string.Format(isMergeTable? "Drop View [{0}]" : "Drop Table [{0}]",
				                           (tableName ?? string.Empty).Replace("]", "]]"));
			}
			dbManager.ExecuteNonQuery(sqlCommand);
		}

		/// <summary>
		/// Turn on backward compatibility in the admin<->server relationship
		/// </summary>
		/// <param name="serverConfig">server side configuration</param>
		internal static void TurnOnBackwardCompatibility(IConfiguration serverConfig, Tracer tracer)
		{
			serverConfig.AcquireModificationLock();

			try
			{
				tracer.Info("Set 'PublishLegacyPoliciesBoolean' to true");
				serverConfig["publishLegacyPolicies"] = true;
			}
			finally
			{
				serverConfig.ReleaseModificationLock();
			}
		}

		/// <summary>
		/// Drops all the views in the database
		/// </summary>
		/// <param name="tracer"></param>
		/// <param name="dbInfo"></param>
		public static void DropViews(Tracer tracer, DBInfo dbInfo)
		{
			tracer.Info("Drop all views");

			IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo);
			using (DBManager dbManager = new DBManager(dbProvider, tracer))
			{
				DropView_(tracer, dbManager, "admineventsview");
				DropView_(tracer, dbManager, "dataeventsview");
				DropView_(tracer, dbManager, "deviceeventsview");
				DropView_(tracer, dbManager, "hdeeventsview");
                DropView_(tracer, dbManager, "servereventsview");
                DropView_(tracer, dbManager, "fileeventsview");
                DropView_(tracer, dbManager, "userclassificationeventsview");

			}
		}

        /// <summary>
        /// Update available culture
        /// </summary>
        /// <param name="tracer">Tracer</param>
        /// <param name="availableCultures">New available cultures string</param>
        public static void UpdateAvailableCulture(Tracer tracer, string availableCultures)
        {
            tracer.Info(">> UpdateAvailableCulture");

            // Load the configuration xml in the bin folder
            string tempConfigFilePath = ManagementServerConstants.ServerConfigurationFile + ".bac";
            // The edit goes to a copy, which is then copied over the original only after a
            // successful save, so a failure leaves the original file untouched. Errors are traced,
            // not rethrown.
            File.Copy(ManagementServerConstants.ServerConfigurationFile, tempConfigFilePath, true);
            XmlDocument adminConfigXml = new XmlDocument();
            adminConfigXml.Load(tempConfigFilePath);

            try
            {
                tracer.Info("Set 'availableCultures' item to be {0}", availableCultures);
                ConfigurationXmlUtils.SetNodeData(adminConfigXml, "common", "availableCultures", availableCultures);

                adminConfigXml.Save(tempConfigFilePath);
                File.Copy(tempConfigFilePath, ManagementServerConstants.ServerConfigurationFile, true);
            }
            catch (Exception e)
            {
                tracer.Error(e, "Failed to change server available culture");
            }
            finally
            {
                // The temp copy is always removed, whether the update succeeded or not.
                if (File.Exists(tempConfigFilePath))
                    File.Delete(tempConfigFilePath);
            }
            tracer.Info("<< UpdateAvailableCulture");

        }

		#region DLP

		/// <summary>
		/// Add the builtin definitions, policies and reports
		/// </summary>
		/// <param name="tracer">Tracer</param>
		/// <param name="dbConfig">Config</param>
        /// <param name="dbInfo">DBInfo</param>
        public static void AddDLPPoliciesElements(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo)
        {
            string username = (string)dbConfig["domainUserName"];
            string domain = (string)dbConfig["domainUserDomain"];
            string password = (string)dbConfig["domainUserPassword"];      
            
            // One impersonator is shared by all three package imports, while plain definitions are
            // read without it.
            WindowsUserImpersonator impersonator = new WindowsUserImpersonator(username, domain, password);
            AddBuiltinDefinitions(tracer, dbConfig, dbInfo);
            AddBuiltinDefItems(tracer, dbConfig, dbInfo, impersonator);
            AddBuiltinClassifications(tracer, dbConfig, dbInfo, impersonator);
            AddBuiltinDlpPolicies(tracer, dbConfig, dbInfo, impersonator);
        }
        
		/// <summary>
		/// Adds built in policies
		/// </summary>
		/// <param name="tracer">the tracer</param>
		/// <param name="dbConfig">the configuration</param>
		/// <param name="dbInfo">the db info</param>
		internal static void AddBuiltinPolicies(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo)
		{
			try
			{
				tracer.Info("Add built in policies");

				using (IDBManagerFactory dbMgrFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, dbInfo)))
				{

					using (DBPolicyDataSource policyDS = new DBPolicyDataSource(tracer, dbMgrFactory, dbConfig["exportImportPlugIns"] as string))
					{
						if (!Directory.Exists(ManagementServerConstants.BuiltinPoliciesDirectory))
						{
							tracer.Warning("The folder {0} doesn't exist. Doesn't insert any built-in policy.", ManagementServerConstants.BuiltinPoliciesDirectory);
							// A missing folder is only a warning; no policy is inserted and no
							// error is raised.
							return;
						}

						// policies
						string[] policyRawFiles = Directory.GetFiles(ManagementServerConstants.BuiltinPoliciesDirectory);
						
						IList policyFiles = ExtractLocalizedXmlFilesFromList(policyRawFiles);

						//add every policy from policies folder
						foreach (string filePath in policyFiles)
						{
							try
							{
								tracer.Info("Adding {0}", filePath);

								XmlDocument doc = new XmlDocument();
								doc.InnerXml = BrandingUtils.BrandText(File.ReadAllText(filePath));

								DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(doc, true);
								policy.LastSavedBy = "";

                                // Existing policy names are skipped so the method can run again on
                                // a database that already holds them.
                                if (!policyDS.IsPolicyNameUsed(policy.Name))
                                {
                                    policyDS.CreatePolicy(policy, false);
                                }
                                else
                                {
                                    tracer.Info("Policy {0} already exist. Skip", policy.Name);
                                }
							}
							catch (SOperationAbortedException)
							{
								throw;
							}
							catch (Exception e)
							{
								throw new SOperationAbortedException(e,
								                                     Errors.MS_AddPolicyFailure,
								                                     filePath);
							}
						}
					}
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.MS_AddBuiltinPoliciesFailure);
			}
		}

		/// <summary>
		/// Add definitions built into the system (only for new installations)
		/// </summary>
		/// <param name="tracer">the tracer</param>
        /// <param name="dbConfig">the configuration</param>
		/// <param name="dbInfo">the db info</param>
        internal static void AddBuiltinDefinitions(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo)
        {
            string[] definitions = Directory.GetFiles(ManagementServerConstants.BuiltinDefinitionsDirectory, "*.xml");
            AddBuiltinDefinitions(tracer, dbConfig, dbInfo, definitions);
        }

         /// <summary>
        /// Add definitions built into the system (only for new installations)
        /// </summary>
        /// <param name="tracer">the tracer</param>
        /// <param name="dbConfig">the configuration</param>
        /// <param name="dbInfo">the db info</param>
        /// <param name="definitions">an array of xmls containing definitions</param>
        internal static void AddBuiltinDefinitions(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, string[] definitions)
        {
            try
            {
                tracer.Info("Add built in definitions");

                IList definitionFiles = ExtractLocalizedXmlFilesFromList(definitions);

                // add every definition from definitions folder
                foreach (string filePath in definitionFiles)
                {
                    try
                    {
                        tracer.Info("Adding {0}", filePath);

                        XmlDocument filedoc = new XmlDocument();
                        filedoc.InnerXml = BrandingUtils.BrandText(File.ReadAllText(filePath));
                        // A file can hold one definition, or many under a "definitions" root; in
                        // the second case each "definition" element is added on its own.
                        if (filedoc.DocumentElement.Name == "definitions")
                        {
                            foreach (XmlNode node in filedoc.DocumentElement.GetElementsByTagName("definition"))
                            {
                                AddDefinition_(tracer, dbInfo, node.OuterXml);
                            }
                        }
                        else
                        {
                            AddDefinition_(tracer, dbInfo, filedoc.InnerXml);
                        }
                    }
                    catch (Exception e)
                    {
                        throw new SOperationAbortedException(e, Errors.MS_AddBuiltinDefinitionsFailure, filePath);
                    }
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SOperationAbortedException(e, Errors.MS_AddBuiltinDefinitionsFailure);
            }
        }

        /// <summary>
        /// Add def items built into the system (only for new installations)
        /// </summary>
        /// <param name="tracer">the tracer</param>
        /// <param name="dbConfig">configuration</param>
        /// <param name="dbInfo">the db info</param>
        /// <param name="impersonator">impersonation for network access</param>
        internal static void AddBuiltinDefItems(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator)
        {
            string[] defItems = Directory.GetFiles(ManagementServerConstants.BuiltinDefItemsDirectory,
                                                   "*.sdi");
            AddBuiltinDefItems(tracer, dbConfig, dbInfo, impersonator, defItems);
        }

        /// <summary>
        ///  Add builtin def items from array
        /// </summary>
        /// <param name="tracer">Tracer</param>
        /// <param name="dbConfig">Server config</param>
        /// <param name="dbInfo">db nnfo</param>
        /// <param name="impersonator">impersonation for network access</param>
        /// <param name="defItems">def items list</param>
        internal static void AddBuiltinDefItems(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator, string[] defItems)
		{
			try
			{
				tracer.Info("Add built in def items");

				using (IDBManagerFactory dbMgrFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, dbInfo)))
				{
					using (DBPolicyDataSource policyDS = new DBPolicyDataSource(tracer, dbMgrFactory, dbConfig["exportImportPlugIns"] as string))
					{
						// definition items
						IList definitionFiles = ExtractLocalizedFilesFromList(defItems, "sdi");

						ImportSettingsMap importSettings = ImportSettingsMap.CreateImportSettingsMap(ImportSettingsMap.ImportMode.UseUISettings);
                        // A name collision on the reserved company-devices definition skips the
                        // import, keeping the existing entry. A value collision on the
                        // sysadmin-devices definition takes the package version.
                        importSettings.GeneralSettings.SetGeneralActionForItemNameCollision(ReservedDefinitions.MyCompanyDevicesDefinitionID,
                            ImportUIResults.NameResults.SkipImport);

                        importSettings.GeneralSettings.SetGeneralActionForItemValueCollision(ReservedDefinitions.SysadminDevicesDefinitionID,
                                ImportUIResults.RarityResults.UsePackageVersion);

                        PolicyEntitiesLocalizer localizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);

						// add every definition from definitions folder
						foreach (string definitonItemPath in definitionFiles)
						{
							try
							{
								tracer.Info("Adding {0}", definitonItemPath);

								string extractionPath = null;
								try
								{
									// The temp folder is removed in the finally block even when
									// the import fails; the path stays null if extraction throws,
									// and that null is passed to the delete call.
									extractionPath = PolicyExportImportUtils.ExtractZipToNewTempFolder(definitonItemPath, impersonator);

									policyDS.ImportDefItem(extractionPath, importSettings, localizer);
								}
								catch (SOperationAbortedException abortEx)
								{
									tracer.Error(abortEx, "AddBuiltinDefItems Failed");
									throw;
								}
								catch (Exception ex)
								{
									tracer.Error(ex, "AddBuiltinDefItems Failed");
									throw SOperationAbortedException.FromException(ex, Errors.MS_DataBaseError);
								}
								finally
								{
                                    PolicyExportImportUtils.DeleteDirectoryIfExists(extractionPath, impersonator);
								}
							}
							catch (Exception e)
							{
								tracer.Error(e, "_AddBuiltinDefItems Failed");
								throw new SOperationAbortedException(e,
																	 Errors.MS_AddPolicyDefinitionItemFailure,
																	 definitonItemPath);
							}
						}
					}
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.MS_AddBuiltinDefinitionsFailure);
			}
		}

		/// <summary>
		/// Add classifications built into the system
		/// </summary>
		/// <param name="tracer">the tracer</param>
        /// <param name="dbConfig">the configuration</param>
		/// <param name="dbInfo">the db info</param>
		/// <param name="impersonator">impersonation for network access</param>
		internal static void AddBuiltinClassifications(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator)
		{
            // The pattern "*scl" has no dot, so any name in the def-items folder that ends in
            // "scl" matches; ExtractLocalizedFilesFromList then rebuilds each name with the ".scl"
            // extension.
            string[] classifications = Directory.GetFiles(ManagementServerConstants.BuiltinDefItemsDirectory, "*scl");
            AddBuiltinClassifications(tracer, dbConfig, dbInfo, impersonator, classifications);
        }

        /// <summary>
        /// Add classifications built into the system
        /// </summary>
        /// <param name="tracer">the tracer</param>
        /// <param name="dbConfig">the configuration</param>
        /// <param name="dbInfo">the db info</param>
        /// <param name="impersonator">impersonation for network access</param>
        /// <param name="classifications">array of classifications paths</param>
        internal static void AddBuiltinClassifications(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator, string[] classifications)
		{
			try
			{
                ImportSettingsMap importSettings = ImportSettingsMap.CreateImportSettingsMap(ImportSettingsMap.ImportMode.UseUISettings);
				tracer.Info("Add built in Classifications");
				// build in classifications
				using (IDBManagerFactory dbMgrFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, dbInfo)))
				{ 
					using (DBPolicyDataSource policyDS = new DBPolicyDataSource(tracer, dbMgrFactory, dbConfig["exportImportPlugIns"] as string))
					{
                        IList classificationsFiles = ExtractLocalizedFilesFromList(classifications, "scl");
                        PolicyEntitiesLocalizer localizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
						foreach (string filePath in classificationsFiles)
						{
                            string extractionPath = null;
                            tracer.Info("Adding {0}", filePath);
                            try
                            {
                                extractionPath = PolicyExportImportUtils.ExtractZipToNewTempFolder(filePath, impersonator);

                                policyDS.ImportDefItem(extractionPath, importSettings, localizer);
                            }
                            catch (SOperationAbortedException)
                            {
                                throw;
                            }
                            catch (Exception e)
                            {
                                tracer.Error(e, "Import Classification Failed");
                                throw new SOperationAbortedException(e, Errors.MS_AddPolicyDefinitionItemFailure, filePath);
                            }
                            finally
                            {
                                PolicyExportImportUtils.DeleteDirectoryIfExists(extractionPath, impersonator);
                            }
                        }
					}
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
            catch (Exception e)
            {
                throw new SOperationAbortedException(e, Errors.MS_AddPolicyDefinitionItemFailure);
            }
        }

		/// <summary>
		/// Add polices built into the system using DLP controller.
		/// This method should be used instead of AddBuiltinPolicies
		/// </summary>
		/// <param name="tracer">the tracer</param>
		/// <param name="dbInfo">the db info</param>
		/// <param name="dbConfig">the configuration</param>
		/// <param name="impersonator">impersonation for network access</param>
		internal static void AddBuiltinDlpPolicies(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator)
		{
			string[] policies = Directory.GetFiles(ManagementServerConstants.BuiltinDlpPoliciesDirectory);
            AddBuiltinDlpPolicies(tracer, dbConfig, dbInfo, impersonator, policies);
        }

        /// <summary>
        /// Add polices built into the system using DLP controller.
        /// This method should be used instead of AddBuiltinPolicies
        /// </summary>
        /// <param name="tracer">the tracer</param>
        /// <param name="dbInfo">the db info</param>
        /// <param name="dbConfig">the configuration</param>
        /// <param name="impersonator">impersonation for network access</param>
        /// <param name="policies">array of policy paths, to be imported</param>
        internal static void AddBuiltinDlpPolicies(Tracer tracer, IConfiguration dbConfig, DBInfo dbInfo, WindowsUserImpersonator impersonator, string[] policies)
        {
            try
            {
                ImportSettingsMap importSettings = ImportSettingsMap.CreateImportSettingsMap(ImportSettingsMap.ImportMode.UseUISettings);
                importSettings.GeneralSettings.SetGeneralActionForItemNameCollision(ReservedDefinitions.MyCompanyDevicesDefinitionID,
                                                                                    ImportUIResults.NameResults.SkipImport);
                tracer.Info("Add built DLP policies");

                using (IDBManagerFactory dbMgrFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, dbInfo)))
                {
                    using (DBPolicyDataSource policyDS = new DBPolicyDataSource(tracer, dbMgrFactory, dbConfig["exportImportPlugIns"] as string))
                    {
                        IList policyFiles = ExtractLocalizedFilesFromList(policies, "spl");

                        PolicyEntitiesLocalizer localizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);

                        // add every policy from policies folder
                        foreach (string filePath in policyFiles)
                        {
                            string extractionPath = null;
                            tracer.Info("Adding {0}", filePath);

                            try
                            {
                                extractionPath = PolicyExportImportUtils.ExtractZipToNewTempFolder(filePath, impersonator);

                                //Brand responses
                                foreach (string fullPath in FileUtils.GetFileNames(extractionPath, "*.xml"))
                                {
                                    string text = File.ReadAllText(fullPath);
                                    text = BrandingUtils.BrandText(text, true);
                                    File.WriteAllText(fullPath, text, Encoding.UTF8);
                                }

                                // The checks are substring tests on the full path and run in this
                                // order: "Default Agent Policy" is tested before "Default Policy"
                                // because the second is a substring of the first. Only the global
                                // settings package is imported in caller import mode, so it can
                                // update an existing entry.
                                if (filePath.Contains("Global Policy Settings"))
                                {
                                    ImportSettingsMap importAndUpdateSettings = ImportSettingsMap.CreateImportSettingsMap(ImportSettingsMap.ImportMode.UseCallerImportMode);
                                    policyDS.ImportPolicy(extractionPath, importAndUpdateSettings, ReservedPolicyIds.ReservedIds.GlobalPolicySettings, localizer);
                                }
                                else if (filePath.Contains("Default Agent Policy"))
                                {
                                    policyDS.ImportPolicy(extractionPath, importSettings, ReservedPolicyIds.ReservedIds.DefaultAgentPolicySettings, localizer);
                                }
                                else if (filePath.Contains("Default Policy"))
                                {
                                    policyDS.ImportPolicy(extractionPath, importSettings, ReservedPolicyIds.ReservedIds.DefaultPolicySettings, localizer);
                                }
                                else
                                {
                                    policyDS.ImportPolicy(extractionPath, importSettings, null, localizer);
                                }
                            }
                            catch (SOperationAbortedException)
                            {
                                throw;
                            }
                            catch (Exception e)
                            {
                                tracer.Error(e, "ImportDlpPolicy Failed");
                                throw new SOperationAbortedException(e, Errors.MS_AddDlpPolicyFailure, filePath);
                            }
                            finally
                            {
                                PolicyExportImportUtils.DeleteDirectoryIfExists(extractionPath, impersonator);
                            }

                        }
                    }
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new SOperationAbortedException(e, Errors.MS_AddBuiltinDlpPoliciesFailure);
            }
        }

		/// <summary>
		/// Add the builtin reports
		/// </summary>
		/// <param name="tracer">Tracer</param>
		/// <param name="dbInfo">DBInfo</param>
		internal static void AddBuiltinReports(Tracer tracer, DBInfo dbInfo)
		{
			tracer.Info("Add built in reports");
			using (IDBManagerFactory dbMgrFactory =
				PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, dbInfo)))
			{
				using (DBReportDataSource reportDS = new DBReportDataSource(tracer, dbMgrFactory))
				{
					try
					{
						// read from xmls
						string[] reportRawFiles = Directory.GetFiles(ManagementServerConstants.BuiltinReportsDirectory, "*.xml");
						IList reportFiles = ExtractLocalizedXmlFilesFromList(reportRawFiles);
						
						foreach (string filePath in reportFiles)
						{
							tracer.Info("Load reports from xml file- {0}", filePath);

							XmlDocument doc = new XmlDocument();
							doc.Load(filePath);
							
							// each report
							foreach (XmlNode curNode in doc.DocumentElement.ChildNodes)
							{
								reportDS.InsertReport(ProtectorReport.CreateOfflineReport(curNode.OuterXml));
							}
						}
					}
					catch (SOperationAbortedException)
					{
						throw;
					}
					catch (Exception e)
					{
						throw new SOperationAbortedException(e, Errors.MS_AddReportsFailure);
					}
				}
			}
		}

		/// <summary>
		/// Add the builtin queries
		/// <param name="tracer"></param>
		/// <param name="dbInfo"></param>
		/// </summary>
		internal static void AddBuiltinQueries(Tracer tracer, DBInfo dbInfo)
		{
			try
			{
				tracer.Info("Add built in queries");

				DateTime now = DateTime.Now;
				DataSourceConfig dataSourceConfig = GetDatasourceConfig_();
				
				
				PolicyEntitiesLocalizer localizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
				
				using (IDBManagerFactory dbMgrFactory =
					PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, dbInfo)))
				{
					using (DBEventReaderDataSource eventsDS = new DBEventReaderDataSource(tracer, dbMgrFactory, dataSourceConfig))
					{
						string[] queryRawFiles = Directory.GetFiles(ManagementServerConstants.BuiltinQueriesDirectory);
						IList queryFiles = ExtractLocalizedXmlFilesFromList(queryRawFiles);
						// Set before any file is imported, since the parsed queries rely on the
						// shared data-source configuration.
						Query.DatasourceConfig = dataSourceConfig;
						foreach (string filePath in queryFiles)
						{
							try
							{
								tracer.Info("Reading {0}", filePath);

								foreach (Query query in QueryUtils.ImportQueries(filePath, localizer))
								{
									tracer.Info("Adding {0}", query.Name);

									query.LastModifiedDate = now;
									query.LastViewedDate = now;
									query.CreatedBy = "";

									try
									{
										eventsDS.CreateQuery(query, false);
									}
									catch (SOperationAbortedException ex)
									{
										// A query whose name already exists is skipped so that a
										// rerun does not fail; any other data-access error aborts
										// the whole import.
										if (ex.Error.Equals(Errors.DAL_QueryNameExist))
										{
											tracer.Info("Qurey {0} already exist. Skip", query.Name);
										}
										else
										{
											throw;
										}
									}
								}
							}
							catch (SOperationAbortedException)
							{
								throw;
							}
							catch (Exception e)
							{
								// Unlike the other import loops, this error carries an empty
								// string instead of the failing file path.
								throw new SOperationAbortedException(e,
								                                     Errors.MS_AddQueryFailure,
								                                     string.Empty);
							}
						}
					}
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.MS_AddBuiltinQueriesFailure);
			}
		}

        
        /// <summary>
        /// Reads the DataSourceConfig parameters from the BackendService config
        /// </summary>
        /// <returns>DataSourceConfig</returns>
        internal static DataSourceConfig GetDatasourceConfig_()
        {
            XmlDocument doc = XmlUtils.Load(
                Path.Combine(Path.Combine(ManagementServerConstants.BinDirectory,".."),ManagementServerConstants.DatasourceConfigurationFileName)
	                                        ,false);
            DataSourceConfig dsConfig = new DataSourceConfig(doc.DocumentElement);
            return dsConfig;
        }
		#endregion

		/// <summary>
		/// generates symmetric keys for storage encryption
		/// </summary>
		/// <param name="storageSymKey">symmetric key in Base 64</param>
		/// <param name="storageSymIV">initial vector in Base 64</param>
		internal static void GenerateStorageEncryptionKey(out string storageSymKey, out string storageSymIV)
		{   
            SymmetricAlgorithm storageProviderForEncryption = CryptoUtils.GetStorageSymmetricAlgorithmProvider128();

		    storageSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageProviderForEncryption));
            storageSymIV = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricIV(storageProviderForEncryption));
		}

		/// <summary>
		/// generates symmetric key for secrets exchange encryption
		/// </summary>
		/// <param name="encryptionSymKey">symmetric key in Base 64</param>
		internal static void GenerateSecretsExchangeEncryptionKey(out string encryptionSymKey)
		{   
			SymmetricAlgorithm secExchInEncryptionProvider = CryptoUtils.GetSecretsExchangeSymmetricAlgorithmProvider();

			encryptionSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(secExchInEncryptionProvider));
		}
		
		/// <summary>
		/// generates symmetric keys for storage encryption
		/// </summary>
		/// <param name="storage256SymKey">symmetric key in Base 64</param>
		internal static void GenerateStorageEncryption256Key(out string storage256SymKey)
		{   
			SymmetricAlgorithm storageProviderForEncryption = CryptoUtils.GetStorageSymmetricAlgorithmProvider256();

			storage256SymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(storageProviderForEncryption));
		}

		/// <summary>
		/// generates symmetric keys for authentication encryption
		/// </summary>
		/// <param name="authenMachineKey">Authentication machine and user key</param>
		/// <param name="authenSymKey">symmetric key</param>
		internal static void GenerateAuthenticationEncryptionKeys(out string authenMachineKey,out string authenUserKey, out string authenSymKey)
		{   
			SymmetricAlgorithm authenProviderForEncryption = CryptoUtils.GetAuthenticationSymmetricAlgorithmProvider();

			authenMachineKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(authenProviderForEncryption));
			authenUserKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(authenProviderForEncryption));
            authenSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(authenProviderForEncryption));
		}


		/// <summary>
		/// Returns a configuration interface to the selected configuration object in the server.
		/// </summary>
		/// <param name="tracer">tracer for DBConfiguration</param>
		/// <param name="dbInfo">DB information required for the server entry</param>
		/// <param name="config">the chosen configuration</param>
		/// <param name="useVer30Format">A temporary flag, indicating whether a version 3.0 format should be used when accessing lists</param>
		/// <returns>IConfiguration object for the chosen config object</returns>
		internal static IConfiguration GetDBConfig(Tracer tracer, DBInfo dbInfo, BaseVersionHandler.Configuration config, 
                                                    bool useVer30Format)
		{
			IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo);
			// This manager is handed to the configuration and is not disposed here.
			DBManager dbManager = new DBManager(dbProvider, tracer);

			string tableName = "";
			switch (config)
			{
				case BaseVersionHandler.Configuration.Server:
					tableName = "serverconfig";
					break;
                case BaseVersionHandler.Configuration.Administration:
                    tableName = "dbadmin";
                    break;
				case BaseVersionHandler.Configuration.Policy:
					tableName = "policyconfig";
					break;
                case BaseVersionHandler.Configuration.ScheduledReports:
                    tableName = "scheduledreports";
                    break;
			}

            // The returned configuration may wrap the native one for encryption. The version flag
            // is always set on the inner native object, while the wrapper is what gets returned,
            // so encrypted items are still decrypted. An enum value that matches no case leaves
            // the table name empty.
            IConfiguration dbConfig = (IConfiguration)ServerConfigurationUtils.GetDBConfiguration(tracer, dbManager, tableName, null).Unwrap();

            ReadWriteDBConfiguration nativeDBConfig = dbConfig as ReadWriteDBConfiguration;
            IConfiguration resultConfig = nativeDBConfig;

            EncryptingConfiguration encryptingDBConfig = dbConfig as EncryptingConfiguration;
            if (encryptingDBConfig != null)
            {
                nativeDBConfig = (ReadWriteDBConfiguration)encryptingDBConfig.Config;
                resultConfig = encryptingDBConfig;
            }

            nativeDBConfig.UseVer30Format = useVer30Format;

		    return resultConfig;
		}

		/// <summary>
		/// Saves the dbInfo element to disk.
		/// <para>The source of this information should be common info</para>
		/// </summary>
		/// <param name="tracer">Tracer</param>
		/// <param name="dbInfo">DBInfo</param>
		internal static void SaveDBInfoToDisk(Tracer tracer, DBInfo dbInfo)
		{
			tracer.Info("Save dbInfo to disk. Path- {0}", ManagementServerConstants.DBInfoFile);

			string xmlString = XmlUtils.ToString(dbInfo.ToXml(true).DocumentElement, true);
			File.WriteAllText(ManagementServerConstants.DBInfoFile,
			                  xmlString,
			                  Encoding.Unicode);
		}
		
        /// <summary>
        /// Get a string file name without an extension. 
        /// </summary>
        /// <param name="path">Path & File name with extension</param>
        /// <returns>FileName without extension</returns>
		private static string GetFileNameWithoutExtension_(string path)
		{
            string filename = FileUtils.GetFileName(path);
            if (filename == null)
                return null;

            // Cuts at the first dot, not the last, so every culture or flavor suffix is removed
            // together with the extension: "Policy.fr-FR.xml" gives "Policy".
            int index = filename.IndexOf(".");
            if (index < 0)
                return filename;

            return filename.Substring(0, index);
		}

		/// <summary>
		/// Extracts from array of files list of translated Xml files
		/// </summary>
		/// <param name="files">Files array</param>
		/// <returns>list of translated xml files</returns>
		internal static IList ExtractLocalizedXmlFilesFromList(string[] files)
		{
			return ExtractLocalizedFilesFromList(files, "xml");
		}

        /// <summary>
        /// Extracts translated files of specified extension from list
        /// </summary>
        /// <param name="files">vector of files</param>
        /// <param name="fileExtension">expected file extension</param>
        /// <returns>List of corresponding translated files</returns>
        internal static IList ExtractLocalizedFilesFromList(string[] files, string fileExtension)
        {
            // Both lists are sized to the input only as a capacity hint; the result can be shorter
            // because of dedupe and missing files, and an empty input gives an empty list.
            ArrayList result = new ArrayList(files.Length);
            ArrayList tmpArr = new ArrayList(files.Length);
            foreach (string file in files)
            {
                string directory = Path.GetDirectoryName(file);
                
                // The key is directory plus the name cut at its first dot, so "Report.de-DE.xml"
                // and "Report.xml" in one folder share the key "Report" and only the first file
                // met adds an entry for it; the entry is then chosen by the fallback below, not by
                // which file was met.
                string tmpName = Path.Combine(directory, GetFileNameWithoutExtension_(file));

                if (tmpArr.Contains(tmpName))
                    continue;

                tmpArr.Add(tmpName);

                // Lookup order: the current culture's file name, then "<name>.en-US.<ext>", then
                // the plain "<name>.<ext>"; if none exists the name is dropped from the result
                // without any error.
                string localizedName = LocalizationUtils.GetLocalizedFileName(string.Format("{0}.{1}", tmpName, fileExtension));

                if (!File.Exists(localizedName))
                {
                    localizedName = string.Format("{0}.en-US.{1}", tmpName, fileExtension);
                    if (!File.Exists(localizedName))
                    {
                        localizedName = string.Format("{0}.{1}", tmpName, fileExtension);
                        if (!File.Exists(localizedName))
                            localizedName = String.Empty;
                    }
                }

                if (!localizedName.Equals(String.Empty))
                    result.Add(localizedName);
            }

            return result;
        }

        /// <summary>
        /// Adds the built in policies to the database (util method)
        /// The default policy is backed up to a file first.
        /// </summary>
        /// <param name="dbConfig">the configuration</param>
        private static void InsertUpgardePoliciesToDatabase_(Tracer tracer, IConfiguration dbConfig, bool backup)
        {
            InsertPoliciesByNameToDatabase(tracer, dbConfig, "upgradeagentpolicy.xml", backup);
        }

        /// <summary>
        /// Adds the policies by fileName to the database (non-upgrade case)
        /// </summary>
        /// <param name="tracer">the tracer</param>
        /// <param name="dbConfig">the configuration</param>
        /// <param name="fileName">the policy file path</param>
        /// <param name="backup">backup flag</param>
        internal static void InsertPoliciesByNameToDatabase(Tracer tracer, IConfiguration dbConfig, string fileName, bool backup)
        {
            string systemConfigTableID = Path.GetFileNameWithoutExtension(fileName);

            // Matches every file in the bin folder that starts with the item id followed by a dot,
            // so each culture variant of the same policy is picked up in one pass.
            IList policyFiles = FileUtils.GetFileNames(ManagementServerConstants.BinDirectory, string.Format("{0}{1}", systemConfigTableID, ".*"));

            // default policy
            foreach (string filePath in policyFiles)
            {
                string fileShortName = Path.GetFileName(filePath);
                ArrayList splits = TextUtils.SplitByDelimiter(fileShortName, ".");

                // brand the policy
                string policyXml = File.ReadAllText(filePath);
                policyXml = BrandingUtils.BrandText(policyXml);

                // Three parts are "name.culture.xml", so the culture sits at index 1; five parts
                // are a name with a flavor and a culture, with the culture at index 3.
                if (splits.Count == 3)
                {
                    //  file name patern = Policy.culture.xml culture is unknown
                    tracer.Info("Add policy file- {0}", filePath);

                    ConfigurationUtils.SetLocalizedItem(dbConfig, systemConfigTableID, splits[1] as string, policyXml);

                    // Each file is deleted once stored, so a second run finds nothing to insert
                    // and leaves the stored items as they are.
                    File.Delete(filePath);
                }
                else if (splits.Count == 5)
                {
                    // file name patern = Policy.flavor.culture.xml culture is unknown
                    tracer.Info("Add policy file- {0}", filePath);

                    ConfigurationUtils.SetLocalizedItem(dbConfig, systemConfigTableID, splits[3] as string, policyXml);

                    File.Delete(filePath);
                }
                else if (splits.Count == 2 && ((string)splits[1]).ToLower().Equals("xml"))
                {
                    tracer.Info("Add policy file- {0}", filePath);

                    if (backup && dbConfig.HasItem(systemConfigTableID))
                    {
                        string policyPath = ManagementServerConstants.BackupDirectory;
                        string backuppath = Path.Combine(policyPath, string.Format("BackupPolicy_{0}.bak", systemConfigTableID));
                        // A failed backup is only traced, so the stored item is still overwritten
                        // below.
                        try
                        {
                            File.WriteAllText(backuppath, dbConfig[systemConfigTableID] as string);
                        }
                        catch (Exception e)
                        {
                            tracer.Error(e, "Failed to backup item- {0} to {1}", systemConfigTableID, backuppath);
                        }
                    }
                    
                    dbConfig[systemConfigTableID] = policyXml;
                    File.Delete(filePath);
                }
            }
        }

		/// <summary>
		/// Setu the default backup configuration into the reporting
		/// </summary>
		/// <param name="tracer">Tracer</param>
		/// <param name="dbConfig">Configuration</param>
		private static void UpdateDefaultBackupInfo_(Tracer tracer, IConfiguration dbConfig)
		{
			try
			{
				tracer.Info("Update default backup information");

				ScheduledBackupConfiguration cfg = new ScheduledBackupConfiguration("");
				cfg.BackupType = ScheduleType.Monthly;
				// Only the time of day matters here: monthly backups at 01:00. The date part is a
				// fixed placeholder.
				cfg.TimeOfDay = new DateTime(2000, 1, 1, 1, 0, 0, 0);
				cfg.BackupPath = Path.GetFullPath(ManagementServerConstants.BackupDirectory);

				dbConfig["systemBackupConfig"] = cfg.ToXml().OuterXml;
				dbConfig["logsBackupConfig"] = cfg.ToXml().OuterXml;
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new SOperationAbortedException(e, Errors.MS_UpdateBackupConfigFailure);
			}
		}
		
		/// <summary>
		/// generates symmetric key for secrets exchange encryption
		/// </summary>
		/// <param name="encryptionSymKey">symmetric key in Base 64</param>
		private static void GenerateSecretsExchangeEncryptionKey_(out string encryptionSymKey)
		{   
			SymmetricAlgorithm secExchInEncryptionProvider = CryptoUtils.GetSecretsExchangeSymmetricAlgorithmProvider();

			encryptionSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(secExchInEncryptionProvider));
			secExchInEncryptionProvider.Clear();
		}

		/// <summary>
		/// generates symmetric keys for authentication encryption
		/// </summary>
		/// <param name="authenMachineKey">Authentication machine and user key</param>
		/// <param name="authenSymKey">symmetric key</param>
		private static void GenerateAuthenticationEncryptionKeys_(out string authenMachineKey,out string authenUserKey, out string authenSymKey)
		{   
			SymmetricAlgorithm authenProviderForEncryption = CryptoUtils.GetAuthenticationSymmetricAlgorithmProvider();

			authenMachineKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(authenProviderForEncryption));
			authenUserKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(authenProviderForEncryption));
            authenSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(authenProviderForEncryption));
			authenProviderForEncryption.Clear();
		}

		
		/// <summary>
		/// Get the string resource of an assembly
		/// </summary>
		/// <param name="assembly">Assembly</param>
		/// <param name="resourceName">Resource name</param>
		/// <returns>Resource string</returns>
		private static string GetResource_(Assembly assembly, string resourceName)
		{
			Stream ms = assembly.GetManifestResourceStream(resourceName);

			// If the resource name is not found, the stream is null and the reader constructor
			// throws.
			using (StreamReader sr = new StreamReader(ms))
			{
				return sr.ReadToEnd();
			}
		}
		
		/// <summary>
		/// Adds a definition by executing a xml fragment
		/// </summary>
		/// <param name="xmlFragment">definition fragment</param>
		private static void AddDefinition_(Tracer tracer, DBInfo dbInfo, string xmlFragment)
		{
			XmlDocument  xDoc = new XmlDocument();
			xDoc.LoadXml(xmlFragment);
			
			AddDefinition_(tracer, dbInfo, xDoc);
		}
		
        /// <summary>
        /// Adds a definition
        /// </summary>
        /// <param name="tracer">the Tracer</param>
        /// <param name="dbInfo">the DBInfo</param>
        /// <param name="defXml">an xmlDocument containing the specific definition, it's items and classification</param>
        private static void AddDefinition_(Tracer tracer, DBInfo dbInfo, XmlDocument defXml)
        {
            PolicyDefinition definition = PolicyDefinition.CreateOfflineDefinition(defXml, true);

            // leave this part null to make the policy show as finished in the mmc
            // proper value will be set before using the stored procedures
            definition.LastSavedBy = string.Empty;

            // A new server configuration, pooled factory and data source are opened for each
            // definition, so a file holding many definitions opens them many times.
            using (IConfiguration dbConfig = GetDBConfig(tracer, dbInfo, BaseVersionHandler.Configuration.Server, false))
            {
                using (IDBManagerFactory dbMgrFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, dbInfo)))
                {
                    using (DBPolicyDataSource policyDS = new DBPolicyDataSource(tracer, dbMgrFactory, dbConfig["exportImportPlugIns"] as string))
                    {
                        if (!policyDS.IsDefNameUsed(definition.Name))
                        {
                            policyDS.CreateDef(definition, false);
                        }
                        else
                        {
                            tracer.Info("Definition {0} already exist. Skip", definition.Name);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Drops a view (if it exists)
		/// </summary>
		/// <param name="dbManager">DBManager</param>
		/// <param name="tableName">the view name</param>
		private static void DropView_(Tracer tracer, DBManager dbManager, string tableName)
		{
			if (dbManager == null)
			{
				throw new ArgumentNullException("dbManager");
			}
			IQueryBuilder builder = dbManager.QueryBuilder;

			if (dbManager.IsExistingTable(tableName))
			{
				tracer.Info("Drop View {0}", tableName);
				dbManager.ExecuteNonQuery(
					builder.DropView(builder.TableName(tableName)).ToString());
			}
		}

        #endregion
	}
}
