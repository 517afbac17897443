using System;
using System.IO;
using System.Xml;
using System.Security.Cryptography;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Resources;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;
using Caltavex.Utils.DB;

using Caltavex.Common.Secrets;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Domain;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
	/// <summary>
	/// Used to upgrade from 345 to 3350. It creates the scheme is not exists, updates the server configuration,
	/// reads the configuration files and inserts the data into the database.
	/// </summary>
	public class Handler_3350 : BaseVersionHandler
	{
		#region Handler for version 3350

		protected const int VERSION = 3350;

		public Handler_3350() : base(VERSION)
		{}

		public override bool GetBackupFileVersion(out int version)
		{
			version = VERSION;
			return true;
		}

		public override bool CreateSchema(ServiceTypes runningServices, bool validateConcurrency, bool fillRestoredItems)
		{
			tracer_.Info("{0} Create schema.", version_);

			if (validateConcurrency)
			{
				CheckConcurrency_(ServiceTypes.DBMaintenanceTool, runningServices);
			}

			VersionHandlerUtils.CreateNewSchema(dbInfo_, tracer_, GetEmbeddedScriptsName_(false), 
				GetPostBuildEmbeddedScriptsName_(), myAssembly_);

			// update server config with default values
			UpdateServerConfig_();

			IConfiguration adminConfig = GetDBConfig_(Configuration.Administration);
			try
			{
				// update Admin config..
				tracer_.Info("Read adminconfigdbtable.xml");
				IConfiguration defAdminConfig = GetXmlConfiguration_(Configuration.Administration);
				try
				{
					VersionHandlerUtils.UpdateAdminConfig(tracer_, adminConfig, defAdminConfig);
				}
				finally
				{
					if (defAdminConfig != null)
					{
						defAdminConfig.Dispose();
					}
				}
			}
			finally
			{
				if (adminConfig != null)
				{
					adminConfig.Dispose();
				}
			}

			IConfiguration policiesConfig = GetDBConfig_(Configuration.Policy);
			try
			{
				// update Policy config..
				tracer_.Info("Read policyconfigdbtable.xml");
				IConfiguration defPolicyConfig = GetXmlConfiguration_(Configuration.Policy);
				try
				{
					VersionHandlerUtils.UpdatePolicyConfig(tracer_, policiesConfig, defPolicyConfig);
				}
				finally
				{
					if (defPolicyConfig != null)
					{
						defPolicyConfig.Dispose();
					}
				}
			}
			finally
			{
				if (policiesConfig != null)
				{
					policiesConfig.Dispose();
				}
			}
			
			// fall restored items in the database
			if (fillRestoredItems)
			{
				fillRestoredItems_();
			}
			return true;
		}

		public override bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
		{
			try
			{
				tracer_.Info("{0} UpgradeSchema.", version_);

				if (validateConcurrency)
				{
					CheckConcurrency_(ServiceTypes.Server, runningServices);
				}

				UpgradeSchema_();

				UpgradeServerXmlConfigFile_();

				TurnOnBackwardCompatibilityFlag_();
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SOperationAbortedException(ex, Errors.Upgrade);
			}
			
			return true;
		}

		public override bool BackupKeys(ServiceTypes runningServices, bool validateConcurrency, string fileName,
			string password)
		{
			try
			{
				tracer_.Info("{0} Backup Keys. file path: {1}", version_.ToString(), fileName);

				if (validateConcurrency)
				{
					CheckConcurrency_(ServiceTypes.Server, runningServices);
				}

				fileName = WinEnvUtils.GetUncOfMappedDrivePath(fileName);
				if (fileName.StartsWith(@"\\"))
				{
					tracer_.Info("Network path. using impersonation. file path- {0}", fileName);
					WindowsUserImpersonator impersonator = GetDomainUserImpersonator_();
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
			catch (Exception ex)
			{
				if (ex.GetType().Equals(typeof(SOperationAbortedException)))
				{
					throw;
				}
	
				throw new SOperationAbortedException(ex, Errors.BackupKeys, fileName);
			}

			return true;
		}

		public override bool RestoreKeys(ServiceTypes runningServices, bool validateConcurrency, string fileName, string password)
		{
			try
			{
				tracer_.Info("{0} Restore Keys.", version_.ToString());

				if (validateConcurrency)
				{
					CheckConcurrency_(ServiceTypes.Console, runningServices);
				}

				SecretKeys keys = new SecretKeys(BasicCryptoUtils.PasswordDecrypt(File.ReadAllBytes(fileName), password));
				
				string storageEncryptionKey = keys["storageSymKey"];
				string storageEncryptionKey256 = keys["storageSymKey256"];
				string storageEncryptionIV;

				// if old backup version (before 3.1) we need to generate a random key 
				// to encrypt the activity data
				if (storageEncryptionKey != null)
				{
					storageEncryptionIV = keys["storageSymIV"];
				}
				else
				{
					tracer_.Info("Secret file version < 3.1, create storage encryption key (128)");
					VersionHandlerUtils.GenerateStorageEncryptionKey(out storageEncryptionKey, out storageEncryptionIV);
				}

				if (storageEncryptionKey256 == null)
				{
					tracer_.Info("Secret file version < 3.2, create storage encryption key (256)");
					VersionHandlerUtils.GenerateStorageEncryption256Key(out storageEncryptionKey256);
				}

				IConfiguration serverConfig = GetDBConfig_(Configuration.Server);
			
				try
				{
					serverConfig.AcquireModificationLock();

					serverConfig["policySymKey"] = keys["policySym"];
					serverConfig["policyRsaConfig"] = keys["policyRsa"];
					serverConfig["eventsRsaConfig"] = keys["eventsRsa"];
					
					serverConfig["storageSymKey"] = storageEncryptionKey;
					serverConfig["storageInitVector"] = storageEncryptionIV;

					serverConfig["storageSymKey256"] = storageEncryptionKey256;
					serverConfig["storageInitVector256"] = storageEncryptionIV;

					serverConfig.ReleaseModificationLock();
				}
				finally
				{
					if (serverConfig != null)
						serverConfig.Dispose();
				}
			}
			catch (Exception ex)
			{
				if (ex.GetType().Equals(typeof(SOperationAbortedException)))
				{
					throw;
				}
	
				throw new SOperationAbortedException(ex, Errors.RestoreKeys, fileName);
			}

			return true;
		}

		public override bool RestoreConfiguration(ServiceTypes runningServices, bool validateConcurrency, string fileName, string filePassword)
		{
			tracer_.Info("{0} Restore configuration. file path: {1}", version_.ToString(), fileName);
			
			if (validateConcurrency)
			{
				CheckConcurrency_(ServiceTypes.Server, runningServices);
			}

			BaseBackupHandler restoreHandler = new BackupHandler_3350(dbInfo_, tracer_);

			return (restoreHandler.Restore(version_, fileName, filePassword));
		}

		public override bool BackupConfiguration(ServiceTypes runningServices, bool validateConcurrency, string fileName, string filePassword)
		{
			tracer_.Info("{0} Backup configuration. file path: {1}", version_, fileName);

			if (validateConcurrency)
			{
				CheckConcurrency_(ServiceTypes.Scheduler, runningServices);
			}

			BaseBackupHandler backupHandler = new BackupHandler_3350(dbInfo_, tracer_);

			return (backupHandler.Backup(version_, fileName, filePassword));
		}

		#endregion


		#region Private section

		private void fillRestoredItems_()
		{
			// insert the "My Company" group.
			using (IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance (DBProviderFactory.GetDBProvider (tracer_, dbInfo_)))
			{
				DBDomainManagerDataSource ds = new DBDomainManagerDataSource(tracer_, dbManagerFactory);
				ds.UpdateContainer(1u, 
					LocalizationUtils.GetString(resourceManager_, "MyCompanyContainerName"),
					string.Empty);
				ds.UpdateContainer(2u,
					LocalizationUtils.GetString(resourceManager_, "NotInDomainContainerName"),
					LocalizationUtils.GetString(resourceManager_, "NotInDomainContainerName"));
				ds.Dispose();
			}

			VersionHandlerUtils.AddBuiltinQueries(tracer_, dbInfo_);

			VersionHandlerUtils.AddBuiltinReports(tracer_, dbInfo_);
		}

		/// <summary>
		/// Turns on the backwards compatibility flag. This is done since upgrade to 35x is the same as upgrade 
		/// to 33x except for the xml update, so we need to use the old code and the old clients in mixed domains.
		/// </summary>
		private void TurnOnBackwardCompatibilityFlag_()
		{
			using (IConfiguration config = GetDBConfig_(Configuration.Server))
			{
				VersionHandlerUtils.TurnOnBackwardCompatibility(config, tracer_);
			}
		}

		private void UpgradeSchema_()
		{
			tracer_.Info("Update tables to version {0}", version_);

			DBManager sdbManager = GetDBManager_();
			sdbManager.Connect();
			try
			{
				VersionHandlerUtils.UpgradeSchema(sdbManager, dbInfo_, GetEmbeddedScriptsName_(true), tracer_, myAssembly_);
			}
			finally
			{
				sdbManager.Dispose();
			}
		}

		/// <summary>
		/// Upates the server configuration. reads the serverconfigdbtable.xml file and inserts the data
		/// into the database.
		/// </summary>
		private void UpdateServerConfig_()
		{
			try
			{
				tracer_.Info("Update server configuration");
				using (IConfiguration cfg = GetDBConfig_(Configuration.Server))
				{
					cfg.AcquireModificationLock();

					try
					{
						tracer_.Info("Read serverconfigdbtable.xml");
						using (IConfiguration sqlCfg = GetXmlConfiguration_(Configuration.Server))
						{
							cfg.AddAllItems(sqlCfg);
						}

						// localize role group names.
						VersionHandlerUtils.LocalizeRoleGroupNames(cfg, resourceManager_);

						// localize partition group names.
						VersionHandlerUtils.LocalizePartitionGroupNames(cfg, resourceManager_);

						// generate encryption keys
						VersionHandlerUtils.UpdateCryptoKeys(tracer_, cfg);

						// update IIS configuration
						VersionHandlerUtils.UpdateIISConfig(tracer_, cfg);

						// save the default server culture.
						tracer_.Info("Update initial server culture- {0}", LocalizationUtils.CultureInfo.Name);
						cfg["cultureName"] = LocalizationUtils.CultureInfo.Name;

						// save the install time
						tracer_.Info("Update installation time");
						cfg["installDateTime"] = DateTime.Now;

						// save the db password hash
						tracer_.Info("Save db password hash");
						VersionHandlerUtils.InsertHashedPassword(cfg, dbInfo_);

						tracer_.Info("Insert xml policies to server config table");
						VersionHandlerUtils.InsertPoliciesToDatabase(tracer_, cfg);
					}
					finally
					{
						cfg.ReleaseModificationLock();
					}
				}
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new SOperationAbortedException(ex, Errors.UpdateServerConfig);
			}
		}

		/// <summary>
		/// This function updates the server configuration xml file so that it will contain the new fields
		/// that was added to the configuration in the new Enhancements version.
		/// Note that I copy the file to .bac and works on that structure. I save the file after each change and 
		/// then at the end I copy it back into serverconfig.xml
		/// This is done to have a more fail proof algorithm.
		/// </summary>
		private void UpgradeServerXmlConfigFile_()
		{
			tracer_.Info(">> UpgradeServerXmlConfigFile");
			
			// create a file that will hold the upgrade changes..
			string serverConfigFile = ManagementServerConstants.ServerConfigurationFile + ".bac";
			File.Copy(ManagementServerConstants.ServerConfigurationFile, serverConfigFile, true);
	
			// build an xml document to read the upgrade changes..
			XmlDocument destDoc = new XmlDocument();
			destDoc.XmlResolver = null;
			destDoc.Load(serverConfigFile);	
			try
			{
				// get the xml file as a xml doc..
				XmlDocument srcDoc = GetXmlDocConfiguration_(Configuration.ServerXml);

				tracer_.Info("Add <{0}> to authenticationWebService configuration", "certRevocationFlag");
				ConfigurationXmlUtils.ImportNodeFromConfiguration(srcDoc, 
					string.Format("/serverconfig/configuration[@name='{0}']/item[@name='{1}']", "authenticationWebService", "certRevocationFlag"),
					destDoc, 
					string.Format("/serverconfig/configuration[@name='{0}']", "authenticationWebService"));

				tracer_.Info("Add <{0}> to authenticationWebService configuration", "certRevocationMode");
				ConfigurationXmlUtils.ImportNodeFromConfiguration(srcDoc, 
					string.Format("/serverconfig/configuration[@name='{0}']/item[@name='{1}']", "authenticationWebService", "certRevocationMode"),
					destDoc, 
					string.Format("/serverconfig/configuration[@name='{0}']", "authenticationWebService"));

				tracer_.Info("Add <{0}> to authenticationWebService configuration", "certVerificationFlags");
				ConfigurationXmlUtils.ImportNodeFromConfiguration(srcDoc, 
					string.Format("/serverconfig/configuration[@name='{0}']/item[@name='{1}']", "authenticationWebService", "certVerificationFlags"),
					destDoc, 
					string.Format("/serverconfig/configuration[@name='{0}']", "authenticationWebService"));

				destDoc.Save(serverConfigFile);

				File.Copy(serverConfigFile, ManagementServerConstants.ServerConfigurationFile, true);

				// refresh the new server configuration
				ServerConfigurationUtils.Refresh();		
			}
			catch (SOperationAbortedException)
			{
				throw;
			}
			catch (Exception ex)
			{
				tracer_.Error(ex);

				// for some unknown yeason, we can get an exception, using a new 
				// serverconfig and saving the old one as serverconfig.xml.old
				tracer_.Info("Failed to replace serverconfig.xml. using new config file, old file will be saved as serverconfig.xml.old");
				File.Copy(ManagementServerConstants.ServerConfigurationFile, ManagementServerConstants.ServerConfigurationFile + ".old", true);
				XmlDocument srcDoc = GetXmlDocConfiguration_(Configuration.ServerXml);	
				srcDoc.Save(ManagementServerConstants.ServerConfigurationFile);
			}

			tracer_.Info("<< UpgradeServerXmlConfigFile");
		}

		/// <summary>
		/// Reads the various keys from the database, and puts them in to a secret file
		/// </summary>
		/// <param name="fileName">the file name</param>
		/// <param name="password">the password to encrypt the file</param>
		private void CreateSecretsFile_(string fileName, string password)
		{
			string dir = Path.GetDirectoryName(fileName);
			if (!Directory.Exists(dir))
			{
				tracer_.Info("Create Directory- {0}", dir);
				Directory.CreateDirectory(dir);
			}

			SecretKeys keys = new SecretKeys();
			keys["dbInfo"] = XmlUtils.ToString(dbInfo_.LegacyToXml(true).DocumentElement, true);

			DBManager sdbManager = GetDBManager_();
			try
			{
				IConfiguration sqlCfg = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, sdbManager, null).Unwrap();
				try
				{
					keys["policySym"] = (string)sqlCfg["policySymKey"];
					keys["policyRsa"] = (string)sqlCfg["policyRsaConfig"];
					keys["eventsRsa"] = (string)sqlCfg["eventsRsaConfig"];
					keys["storageSymKey"] = (string)sqlCfg["storageSymKey"];
					keys["storageSymIV"] = (string)sqlCfg["storageInitVector"];
					keys["storageSymKey256"] = (string)sqlCfg["storageSymKey256"];
				}
				finally
				{
					if (sqlCfg != null)
						sqlCfg.Dispose();
				}

				File.WriteAllBytes(fileName, BasicCryptoUtils.PasswordEncrypt(keys.GetBytes(), password, AlgorithmId.Aes128_Sha256));
			}
			finally
			{
				if (sdbManager != null)
					sdbManager.Dispose();
			}
		}

		#endregion
	}
}
