/*
 * Backs up and restores a solution's configuration and directory data through a zipped folder of
 * files. Backup writes a version file, a password-encrypted secrets file, XML dumps of the server,
 * admin and scheduled-reports configuration tables, and XML dumps of several database tables into
 * a temporary folder, then zips that folder with the given password. Restore has
 * VersionHandlerUtils validate and extract the archive, then applies the secrets first, the
 * configuration tables next and the data tables last. Each step is a virtual method, so a derived
 * handler can replace one piece. Most steps wrap their failure in an SOperationAbortedException
 * that carries a step-specific error code.
 */
using System;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils;
using System.IO;
using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server;
using Caltavex.Common.Secrets;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common.Domain;
using Caltavex.Common;
using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Policy;

namespace Caltavex
{
	/// <summary>
	/// Code reuse for Backup/Restore handlers.
    /// Provides methods to read server/admin/secrets configuration files and/or DB Tables and write them to an XML file (which can be later used to restore the backup)
	/// </summary>
	public abstract class BaseBackupHandler
	{
		/// <summary>
		/// Connection details for the target database. Every GetDBManager_ call builds a new
		/// provider from it. CreateSecretsFile_ also serializes it into the secrets file.
		/// </summary>
		protected DBInfo dbInfo_;
		/// <summary>
		/// Shared trace sink. Data sources get named clones of it, so their output can be told
		/// apart.
		/// </summary>
		protected Tracer tracer_;
		/// <summary>
		/// Passed unchanged to every filter provider that the computer, container, user and group
		/// backups build.
		/// </summary>
		protected IColumnFilterVisitor columnFilterVisitor_;

        /// <summary>
        /// Stores the three collaborators only and opens no connection. Database access starts with
        /// the first Backup or Restore call.
        /// </summary>
        public BaseBackupHandler(DBInfo dbInfo, Tracer tracer, IColumnFilterVisitor columnFilterVisitor)
		{
			this.dbInfo_ = dbInfo;
			this.tracer_ = tracer;
			this.columnFilterVisitor_ = columnFilterVisitor;
		}

        /// <summary>
        /// Returns true on success; on any failure the exception is logged and rethrown, so callers
        /// never see false from this implementation.
        /// </summary>
        public virtual bool Backup(int version, string fileName, string filePassword)
        {
            try
            {
                // The pooled factory lives for the whole backup and is disposed after the zip is
                // written. It is handed to the steps that need data sources: computers,
                // containers, groups, users and policies.
                using (IDBManagerFactory dbMgrFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
                {
                    // Create temp directory to hold configuration files prior to compression
                    string tempConfigFolder = DBUtils.GetTempFolder();
                    // Works even if the folder already exists, since CreateDirectory does nothing
                    // for an existing directory.
                    Directory.CreateDirectory(tempConfigFolder);
                    tracer_.Info("Temp folder: {0}", tempConfigFolder);

                    try
                    {
                        // Fills the folder with one file per backup step. An exception here skips
                        // the zip, but the finally block below still removes the folder.
                        Backup_(version, filePassword, dbMgrFactory, tempConfigFolder);

                        //compress, password protected if password defined
                        CompressionUtils.CreateZip64(fileName, tempConfigFolder, true, "*.*", filePassword);
                    }
                    finally
                    {
                        // Try to delete temp folder, no need to fail the entire operation if we don't delete all files
                        try
                        {
                            // Recursive delete removes the collected files, including the plain
                            // XML dumps, once they are zipped or the backup has failed.
                            Directory.Delete(tempConfigFolder, true);
                            tracer_.Info("Deleted temp folder: {0}", tempConfigFolder);
                        }
                        catch (Exception ex) { tracer_.Warning(ex, "Failed deleting temp folder: {0}", tempConfigFolder); }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged here and rethrown unchanged, so step exceptions reach the caller with
                // their original type.
                tracer_.Error(ex);
                throw;
            }

            // Reached only when every step and the compression completed without throwing.
            return true;
        }

		/// <summary>
		/// Selects which configuration table GetDBConfig_ opens. Server, Administration and
		/// ScheduledReports are the ones backed up and restored in this class. Policy maps to its
		/// own table, and ServerXml has no table mapping in GetDBConfig_.
		/// </summary>
		protected enum Configuration
		{
			Server		= 0,
			ServerXml	= 1,
			Administration	= 2,
			Policy	    = 3,
            ScheduledReports = 4
		}
		
		/// <summary>
		/// Restore configuration settings from a backup file.
		/// </summary>
		/// <param name="fileName">Full path to the backup file</param>
        public bool Restore(int version, string fileName, string filePassword)
		{
			// Starts empty so the finally block can tell whether extraction produced a folder to
			// clean up.
			string tempSettingsFolderPath = string.Empty;
            try
            {
                bool IsLegacyBackupFile;
                string fileVersion = "";
                try
                {
                    // Checks the archive against the running version and password, extracts it and
                    // reports whether the file is in a recognized format and which version it
                    // holds. The returned path is used both as the extracted folder and, for one
                    // package type, as the secrets file itself.
                    tempSettingsFolderPath = VersionHandlerUtils.ValidateConfigurationBackupFile(fileName, version.ToString(), filePassword, out IsLegacyBackupFile, out fileVersion);

                    // A file that is not recognized is rejected before anything is written to the
                    // database.
                    if (!IsLegacyBackupFile)
                    {
                        tracer_.Error("Configuration backup version {0} is not supported", fileVersion);
                        throw new SOperationAbortedException(Errors.ApplyPolicyContentError, "Configuration backup version {0} is not supported", fileVersion);
                    }

                    // For this package type only the secrets are restored, read straight from the
                    // returned path. No configuration or table restore follows.
                    if (fileVersion == VersionHandlerUtils.LegacyCaltavexPackageExtensionKey)
                    {
                        // Returning here still runs the finally block below, which deletes the
                        // returned path if it is a directory.
                        RestoreSecretsFromFile_(tempSettingsFolderPath, filePassword);
                        return true;
                    }

                    // Restore to solution database
                    Restore_(filePassword, tempSettingsFolderPath);
                }
                catch (Exception ex)
                {
                    // Logged once at this level, then rethrown with its original type.
                    tracer_.Error(ex);
                    throw;
                }
            }
            finally
            {
                // Cleanup
                if (Directory.Exists(tempSettingsFolderPath))
                {
                    // Cleanup failures are swallowed so they cannot replace the restore's own
                    // exception or its result.
                    try { Directory.Delete(tempSettingsFolderPath, true); }
                    catch { }
                }
            }

            // Reached only after a full restore through Restore_ has finished without throwing.
            return true;
		}

        /// <summary>
        /// The order sets the file layout that Restore_ expects: every file name comes from
        /// DBConstants, and Restore_ combines the same constants with the extracted folder.
        /// Renaming a constant or skipping a step leaves Restore_ looking for a file that is not
        /// there.
        /// </summary>
        protected virtual void Backup_(int version, string filePassword, IDBManagerFactory dbMgrFactory, string tempConfigFolder)
        {
            //create Version File with current version (sql admin tool only support backup self version, so no version conversion needed)
            //if in the future conversion needed this file will be used to determine the backup configuration version.
            string versionFilePath = Path.Combine(tempConfigFolder, DBConstants.VersionFileName);
            // Writes the version as plain text, so an archive made with version 5 holds a version
            // file containing "5".
            File.WriteAllText(versionFilePath, version.ToString());

            string secretsFilePath = Path.Combine(tempConfigFolder, DBConstants.SecretsFileName);
            // Written before the server configuration, which leaves out exactly these keys. The
            // secret values therefore travel only in this password-encrypted file.
            CreateSecretsFile_(secretsFilePath, filePassword);

            string serverConfigFilePath = Path.Combine(tempConfigFolder, DBConstants.ServerConfigFileName);
            BackupServerConfig_(serverConfigFilePath);

            string adminConfigFilePath = Path.Combine(tempConfigFolder, DBConstants.DBAdminConfigFileName);
            BackupAdminConfig_(adminConfigFilePath);

            string reandSConfigFilePath = Path.Combine(tempConfigFolder, DBConstants.ScheduledReportsConfigFileName);
            BackupScheduledReportsConfig_(reandSConfigFilePath);

            string secretExchangeFilePath = Path.Combine(tempConfigFolder, DBConstants.SecretExchangeFileName);
            BackupSecretExchange_(secretExchangeFilePath);

            string policiesFilePath = Path.Combine(tempConfigFolder, DBConstants.PoliciesFileName);
            BackupPolicies_(policiesFilePath, dbMgrFactory);

            string policyAssociationsFilePath = Path.Combine(tempConfigFolder, DBConstants.PolicyAssociationsFileName);
            BackupPolicyAssociations_(policyAssociationsFilePath);

            string queriesFilePath = Path.Combine(tempConfigFolder, DBConstants.QueriesFileName);
            BackupQueries_(queriesFilePath);

            string reportsFilePath = Path.Combine(tempConfigFolder, DBConstants.ReportsFileName);
            BackupReports_(reportsFilePath);

            string computersFilePath = Path.Combine(tempConfigFolder, DBConstants.ComputersFileName);
            BackupComputers_(computersFilePath, dbMgrFactory);

            string containersFilePath = Path.Combine(tempConfigFolder, DBConstants.ContainersFileName);
            BackupContainers_(containersFilePath, dbMgrFactory);

            string groupsFilePath = Path.Combine(tempConfigFolder, DBConstants.GroupsFileName);
            BackupGroups_(groupsFilePath, dbMgrFactory);

            string usersFilePath = Path.Combine(tempConfigFolder, DBConstants.UsersFileName);
            BackupUsers_(usersFilePath, dbMgrFactory);
        }

        /// <summary>
        /// Dumps the computers table through four select filters tied to the computer object type,
        /// plus one offline filter. Any failure becomes an SOperationAbortedException with
        /// BackupError, with the original as inner exception.
        /// </summary>
        protected virtual void BackupComputers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup computers");
            try
            {
                // Each object backup builds its own data sources over the shared pooled factory.
                // Nothing is cached between steps.
                IPolicyServerDataSource policyDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);
                IReportDataSource      reportsDataSource = new DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);
                
                // The select filters go to DBUtils.WriteXml as the query-side filter list for this
                // table.
                ISelectFilterProvider[] reqFilterProviders = 
                    new ISelectFilterProvider[]{
                        new PolicyAssociationsFilterProvider(policyDataSource, DirectoryObject.ObjectType.Computer, dbMgrFactory, columnFilterVisitor_),
                        new ReportsAssociationsFilterProvider(reportsDataSource, DirectoryObject.ObjectType.Computer, dbMgrFactory, columnFilterVisitor_),
                        new ServedClientsFilterProvider(dbMgrFactory, columnFilterVisitor_),
                        new SecretExchangeFilterProvider(DirectoryObject.ObjectType.Computer, dbMgrFactory, columnFilterVisitor_)
                    };

                // Offline filters are the second list that DBUtils.WriteXml receives. All four
                // object backups pass the same single AllRowsFilterProvider.
                IOfflineFilterProvider[] filterProviders =
                    new IOfflineFilterProvider[]{
                        new AllRowsFilterProvider()
                    };

                TableToXmlFile_("computers", filePath, reqFilterProviders, filterProviders);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup containers");
                throw new SOperationAbortedException(ex, Errors.BackupError);
            }
        }

        /// <summary>
        /// Same pattern as BackupComputers_, for the containers table. Its third filter also needs
        /// a domain-manager data source and a nested RegisteredUsersFilterProvider.
        /// </summary>
        protected virtual void BackupContainers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup containers");
            try
            {
                IPolicyServerDataSource policyDataSource  = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);
                IReportDataSource      reportsDataSource  = new DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);
                DBDomainManagerDataSource domainManagerDataSource = new DBDomainManagerDataSource(tracer_.Clone("DBDomainManagerDataSource"), dbMgrFactory);

                // The parents filter takes the domain, policy and report data sources plus its own
                // registered-users filter, so it is built after all three sources exist.
                ISelectFilterProvider[] reqFilterProviders = 
                    new ISelectFilterProvider[]{
                        new PolicyAssociationsFilterProvider(policyDataSource, DirectoryObject.ObjectType.Container, dbMgrFactory, columnFilterVisitor_),
                        new ReportsAssociationsFilterProvider(reportsDataSource, DirectoryObject.ObjectType.Container, dbMgrFactory, columnFilterVisitor_),
                        new ObjectParentsFilterProvider(domainManagerDataSource, policyDataSource, reportsDataSource, dbMgrFactory, new RegisteredUsersFilterProvider(dbMgrFactory, columnFilterVisitor_), columnFilterVisitor_),
                        new SecretExchangeFilterProvider(DirectoryObject.ObjectType.Container, dbMgrFactory, columnFilterVisitor_)
                    };

                IOfflineFilterProvider[] filterProviders =
                    new IOfflineFilterProvider[]{
                        new AllRowsFilterProvider()
                    };

                TableToXmlFile_("containers", filePath, reqFilterProviders, filterProviders);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup containers");
                throw new SOperationAbortedException(ex, Errors.BackupError);
            }
        }

        /// <summary>
        /// Same pattern for the users table. Users get a RegisteredUsersFilterProvider in place of
        /// the computer-specific served-clients filter.
        /// </summary>
        protected virtual void BackupUsers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup users");
            try
            {
                IPolicyServerDataSource policyDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);
                IReportDataSource      reportsDataSource = new DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);

                ISelectFilterProvider[] reqFilterProviders = 
                    new ISelectFilterProvider[]{
                        new PolicyAssociationsFilterProvider(policyDataSource, DirectoryObject.ObjectType.User, dbMgrFactory, columnFilterVisitor_),
                        new ReportsAssociationsFilterProvider(reportsDataSource, DirectoryObject.ObjectType.User, dbMgrFactory, columnFilterVisitor_),
                        new RegisteredUsersFilterProvider(dbMgrFactory, columnFilterVisitor_),
                        new SecretExchangeFilterProvider(DirectoryObject.ObjectType.User, dbMgrFactory, columnFilterVisitor_)
                    };

                IOfflineFilterProvider[] filterProviders =
                    new IOfflineFilterProvider[]{
                        new AllRowsFilterProvider()
                    };

                TableToXmlFile_("users", filePath, reqFilterProviders, filterProviders);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup users");
                throw new SOperationAbortedException(ex, Errors.BackupError);
            }
        }

        /// <summary>
        /// Same pattern for the groups table, with three select filters: policy associations,
        /// report associations and secret exchange.
        /// </summary>
        protected virtual void BackupGroups_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup groups");
            try
            {
                IPolicyServerDataSource policyDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);
                IReportDataSource      reportsDataSource = new DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);

                ISelectFilterProvider[] reqFilterProviders =
                    new ISelectFilterProvider[]{
                        new PolicyAssociationsFilterProvider(policyDataSource, DirectoryObject.ObjectType.Group, dbMgrFactory, columnFilterVisitor_),
                        new ReportsAssociationsFilterProvider(reportsDataSource, DirectoryObject.ObjectType.Group, dbMgrFactory, columnFilterVisitor_),
                        new SecretExchangeFilterProvider(DirectoryObject.ObjectType.Group, dbMgrFactory, columnFilterVisitor_)
                };
                IOfflineFilterProvider[] filterProviders =
                    new IOfflineFilterProvider[]{
                        new AllRowsFilterProvider()
                };

                TableToXmlFile_("groups", filePath, reqFilterProviders, filterProviders);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup users");
                throw new SOperationAbortedException(ex, Errors.BackupError);
            }
        }

        /// <summary>
        /// The whole-table backups below pass no filter providers, so the table name is the only
        /// input that varies.
        /// </summary>
        protected virtual void BackupPolicyAssociations_(string filePath)
        {
            BackupTable_("policyassociations", filePath);
        }

        protected virtual void BackupReports_(string filePath)
        {
            BackupTable_("reports", filePath);
        }

        protected virtual void BackupQueries_(string filePath)
        {
            BackupTable_("Queries", filePath);
        }

        /// <summary>
        /// The factory parameter is accepted so derived handlers can use it. This implementation
        /// dumps the table through BackupTable_, which opens its own DBManager.
        /// </summary>
        protected virtual void BackupPolicies_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            BackupTable_("policies", filePath);
        }

        /// <summary>
        /// The "secrets" table goes to the secret-exchange file. It is a plain XML dump, separate
        /// from the encrypted secrets file written by CreateSecretsFile_.
        /// </summary>
        protected virtual void BackupSecretExchange_(string filePath)
        {
            BackupTable_("secrets", filePath);
        }

        /// <summary>
        /// Configuration-table steps go through BackupConfigTable_, which copies every item with no
        /// exclusions.
        /// </summary>
        protected virtual void BackupAdminConfig_(string filePath)
        {
            BackupConfigTable_(Configuration.Administration, filePath);
        }

        protected virtual void BackupScheduledReportsConfig_(string filePath)
        {
            BackupConfigTable_(Configuration.ScheduledReports, filePath);
        }

        /// <summary>
        /// Writes the server configuration without the key material that CreateSecretsFile_ stores
        /// encrypted, and without a few install- and authentication-specific values that are not
        /// written anywhere else here.
        /// </summary>
        protected virtual void BackupServerConfig_(string filePath)
        {
            tracer_.Info("backup server configuration (not including secrets)");
            try
            {
                using (IConfiguration orig = GetDBConfig_(Configuration.Server))
                using (IConfiguration copy = new ReadWriteMemoryConfiguration())
                {
                    // Names are matched exactly with List.Contains, so the comparison is
                    // case-sensitive. A differently cased item name would still be copied.
                    System.Collections.Generic.List<string> excluded = new System.Collections.Generic.List <string>(
                        new string[] {"domainUserPassword",
                                      "eventsRsaConfig",
                                      "policyRsaConfig",
                                      "policySymKey",
                                      "storageInitVector",
                                      "storageSymKey",
                                      "storageInitVector256",
                                      "storageSymKey256",
                                      "AuthenticationMachineMasterKey",
                                      "AuthenticationUserMasterKey",
                                      "AuthenticationSymKey",
                                      "secretsExchangeSymKey",
                                      "installDateTime",
                                      "UseLocalServiceForMachineAuthentication",
                                      "UseLocalServiceForUserAuthentication",
                                      "licensingSignatureAlgorithm"
                        });
                    // The in-memory copy is locked while items are added, then released before it
                    // is serialized.
                    copy.AcquireModificationLock();

                    foreach (string item in orig.ItemNames)
                    {
                        if (!excluded.Contains(item))
                        {
                            // Copies the value by item name. An excluded item is simply missing
                            // from the saved XML, so restoring that file does not supply it.
                            copy[item] = orig[item];
                        }

                    }
                    copy.ReleaseModificationLock();

                    // ConfigurationUtils.ToXml produces the format that RestoreConfigTable_ reads
                    // back through ReadOnlyXmlFileBasedConfiguration.
                    ConfigurationUtils.ToXml(copy).Save(filePath);
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup server config");
                throw new SOperationAbortedException(ex, Errors.FailedToBackupConfiguration);
            }
        }

        /// <summary>
        /// Builds a SecretKeys set from the connection info and the server configuration's key
        /// values, encrypts its bytes with the backup password, and writes the ciphertext to
        /// fileName.
        /// </summary>
        protected virtual void CreateSecretsFile_(string fileName, string password)
        {
            string dir = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(dir))
            {
                tracer_.Info("Create Directory- {0}", dir);
                Directory.CreateDirectory(dir);
            }

            SecretKeys secretKeys = new SecretKeys();

            // The connection details are stored as an XML string under "dbInfo".
            // RestoreSecretsFromFile_ does not read that entry.
            secretKeys["dbInfo"] = Caltavex.Utils.Xml.XmlUtils.ToString(this.dbInfo_.LegacyToXml(true).DocumentElement, true);

            using (DBManager dbMgr = GetDBManager_())
            using (IConfiguration config = (IConfiguration)Caltavex.ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbMgr, null).Unwrap())
            {
                // Some secret names differ from the config item names: policySymKey becomes
                // "policySym", and storageInitVector becomes "storageSymIV".
                // RestoreSecretsFromFile_ reads these exact names, so both sides must change
                // together.
                secretKeys["policySym"] = (string) config["policySymKey"];
                secretKeys["policyRsa"] = (string) config["policyRsaConfig"];
                secretKeys["eventsRsa"] = (string) config["eventsRsaConfig"];

                secretKeys["storageSymKey"] = (string) config["storageSymKey"];
                secretKeys["storageSymIV"]  = (string) config["storageInitVector"];

                secretKeys["storageSymKey256"] = (string) config["storageSymKey256"];

                secretKeys["AuthenticationMachineMasterKey"] = (string) config["AuthenticationMachineMasterKey"];
                secretKeys["AuthenticationUserMasterKey"]    = (string) config["AuthenticationUserMasterKey"];
                secretKeys["AuthenticationSymKey"]           = (string) config["AuthenticationSymKey"];

                secretKeys["secretsExchangeSymKey"]          = (string) config["secretsExchangeSymKey"];
            }
            
            // The backup password is the only key for this file. Restore must be given the same
            // password to decrypt it.
            byte[] encryptedSecrets = BasicCryptoUtils.PasswordEncrypt(secretKeys.GetBytes(), password, AlgorithmId.Aes128_Sha256);

            File.WriteAllBytes(fileName, encryptedSecrets);
        }

        /// <summary>
        /// Applies the extracted files in dependency order: secrets, then the three configuration
        /// tables, then secret exchange, policies, associations, reports and queries, and finally
        /// the directory object tables. The object tables are restored as containers, groups,
        /// users, computers, which differs from their backup order.
        /// </summary>
        protected virtual void Restore_(string filePassword, string tempConfigFolder)
		{
            tracer_.Info("Temp Folder: {0}", tempConfigFolder);

            // Restore secrets first to enable decryption of rest of configuration files
            string secretsFile = Path.Combine(tempConfigFolder, DBConstants.SecretsFileName);
            RestoreSecretsFromFile_(secretsFile, filePassword);

            string serverConfigFile   = Path.Combine(tempConfigFolder, DBConstants.ServerConfigFileName);
            // Runs after the secrets are written, so the restored server settings sit next to keys
            // that are already in place.
            RestoreServerConfig_(serverConfigFile);

            string adminConfigFile    = Path.Combine(tempConfigFolder, DBConstants.DBAdminConfigFileName);
            RestoreAdminConfig_(adminConfigFile);

            string reandSConfigFile   = Path.Combine(tempConfigFolder, DBConstants.ScheduledReportsConfigFileName);
            RestoreScheduledReportsConfig_(reandSConfigFile);

            string secretExchangeFile = Path.Combine(tempConfigFolder, DBConstants.SecretExchangeFileName);
            // From here on each step calls RestoreTable_, which loads a whole table from its XML
            // file.
            RestoreSecretExchange_(secretExchangeFile);

            string policiesFile       = Path.Combine(tempConfigFolder, DBConstants.PoliciesFileName);
            RestorePolicies_(policiesFile);

            string policyAssociationsFile = Path.Combine(tempConfigFolder, DBConstants.PolicyAssociationsFileName);
            RestorePolicyAssociations_(policyAssociationsFile);

            string reportsFile = Path.Combine(tempConfigFolder, DBConstants.ReportsFileName);
            RestoreReports_(reportsFile);

            string queriesFile        = Path.Combine(tempConfigFolder, DBConstants.QueriesFileName);
            RestoreQueries_(queriesFile);

            string containersFile     = Path.Combine(tempConfigFolder, DBConstants.ContainersFileName);
            // Containers are restored before the groups, users and computers tables.
            RestoreContainers_(containersFile);

            string groupsFile         = Path.Combine(tempConfigFolder, DBConstants.GroupsFileName);
            RestoreGroups_(groupsFile);

            string usersFile          = Path.Combine(tempConfigFolder, DBConstants.UsersFileName);
            RestoreUsers_(usersFile);

            string computersFile      = Path.Combine(tempConfigFolder, DBConstants.ComputersFileName);
            RestoreComputers_(computersFile);
		}

        protected virtual void RestoreSecretExchange_(string filePath)
        {
            RestoreTable_("secrets", filePath);
        }

        protected virtual void RestorePolicies_(string filePath)
        {
            RestoreTable_("policies", filePath);
        }

        protected virtual void RestorePolicyAssociations_(string filePath)
        {
            RestoreTable_("policyassociations", filePath);
        }

        protected virtual void RestoreReports_(string filePath)
        {
            RestoreTable_("reports", filePath);
        }

        protected virtual void RestoreQueries_(string filePath)
        {
            RestoreTable_("Queries", filePath);
        }

        protected virtual void RestoreUsers_(string filePath)
        {
            RestoreTable_("users", filePath);
        }

        protected virtual void RestoreComputers_(string filePath)
        {
            RestoreTable_("computers", filePath);
        }

        protected virtual void RestoreContainers_(string filePath)
        {
            RestoreTable_("containers", filePath);
        }

        protected virtual void RestoreGroups_(string filePath)
        {
            RestoreTable_("groups", filePath);
        }

        /// <summary>
        /// Decrypts the secrets file with the password and writes its keys into the server
        /// configuration. Any key missing from an older file is generated fresh, so the
        /// configuration never gets an empty value for these slots.
        /// </summary>
        protected virtual void RestoreSecretsFromFile_(string fileName, string password)
        {
            byte[] encryptedData = File.ReadAllBytes(fileName);

            // The decrypted bytes rebuild the same name-to-value set that CreateSecretsFile_
            // encrypted. A missing name reads as null, and the checks below rely on that.
            SecretKeys secretKeys = new SecretKeys(BasicCryptoUtils.PasswordDecrypt(encryptedData, password));
            string storageKey = secretKeys["storageSymKey"];
            string storageKey256 = secretKeys["storageSymKey256"];
            string authenMachineKey = secretKeys["AuthenticationMachineMasterKey"];
            string authenUserKey = secretKeys["AuthenticationUserMasterKey"];
            string authenSymKey = secretKeys["AuthenticationSymKey"];
            string secretExchangeSymKey = secretKeys["secretsExchangeSymKey"];

            // Comes from the file when the 128-bit key is present; otherwise it is generated
            // together with a new 128-bit key.
            string storageIV;
            // Older secret files lack some keys, generate the missing ones
            if (storageKey == null)
            {
                tracer_.Info("Secret file version < 3.1, create storage encryption key (128)");
                VersionHandlerUtils.GenerateStorageEncryptionKey(out storageKey, out storageIV);
            }
            else
            {
                storageIV = secretKeys["storageSymIV"];
            }

            // The 256-bit key is checked independently, so an older file can keep its 128-bit key
            // and still receive a new 256-bit key.
            if (storageKey256 == null)
            {
                tracer_.Info("Secret file version < 3.2, create storage encryption key (256)");
                VersionHandlerUtils.GenerateStorageEncryption256Key(out storageKey256);
            }

            // Only the machine key is tested. When it is missing, all three authentication keys
            // are replaced together.
            if (authenMachineKey == null)
            {
                tracer_.Info("Secret file version < 3.4, create authentication encryption keys");
                GenerateAuthenticationEncryptionKeys_(out authenMachineKey, out authenUserKey, out authenSymKey);
            }

            if (secretExchangeSymKey == null)
            {
                tracer_.Info("Secret file version < 3.4, create secrets exchange symmetric key");
                VersionHandlerUtils.GenerateSecretsExchangeEncryptionKey(out secretExchangeSymKey);
            }

            //restore secrets
            using (IConfiguration config = GetDBConfig_(Configuration.Server))
            {
                // All secret items are written under one modification lock on the server
                // configuration.
                config.AcquireModificationLock();
                config["policySymKey"]    = secretKeys["policySym"];
                config["policyRsaConfig"] = secretKeys["policyRsa"];
                config["eventsRsaConfig"] = secretKeys["eventsRsa"];

                config["storageSymKey"]        = storageKey;
                config["storageInitVector"]    = storageIV;
                config["storageSymKey256"]     = storageKey256;
                // Both storage IV slots receive the same value, either the one read from
                // "storageSymIV" or the one generated with the 128-bit key.
                config["storageInitVector256"] = storageIV;

                config["AuthenticationMachineMasterKey"] = authenMachineKey;
                config["AuthenticationUserMasterKey"]    = authenUserKey;
                config["AuthenticationSymKey"]           = authenSymKey;
                config["secretsExchangeSymKey"]          = secretExchangeSymKey;

                config.ReleaseModificationLock();
            }
        }

        /// <summary>
        /// Restores the scheduled-reports configuration from XML under the table's modification
        /// lock. Any failure is wrapped with the scheduled-reports restore error code.
        /// </summary>
        protected virtual void RestoreScheduledReportsConfig_(string filePath)
        {
            tracer_.Info("Restore Scheduled Reports configuration");
            try
            {
                using (IConfiguration config = GetDBConfig_(Configuration.ScheduledReports))
                {
                    // The lock is released in finally, so a failed merge does not leave the
                    // configuration locked.
                    config.AcquireModificationLock();
                    try
                    {
                        RestoreConfigTable_(config, Configuration.ScheduledReports, filePath);
                    }
                    finally
                    {
                        config.ReleaseModificationLock();
                    }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to restore Scheduled Reports config");
                throw new SOperationAbortedException(ex, Errors.FailedToRestoreConfigurationOfScheduledReports);
            }
        }

        /// <summary>
        /// Merges the saved server settings into the live server configuration under its lock.
        /// Because the saved file leaves out the secrets, the keys written by
        /// RestoreSecretsFromFile_ are not overwritten here.
        /// </summary>
        protected virtual void RestoreServerConfig_(string filePath)
        {
            tracer_.Info("Restore server configuration (not including secrets)");
            try
            {
                using (IConfiguration config = GetDBConfig_(Configuration.Server))
                {
                    config.AcquireModificationLock();
                    try
                    {
                        RestoreConfigTable_(config, Configuration.Server, filePath);
                        // Replaces any restored identifier with a new GUID in "N" format: 32 hex
                        // digits without hyphens. The restored server therefore never keeps the
                        // identifier it was backed up with.
                        config["clusterIdentifier"] = Guid.NewGuid().ToString("N");
                    }
                    finally
                    {
                        config.ReleaseModificationLock();
                    }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to restore server config");
                throw new SOperationAbortedException(ex, Errors.FailedToRestoreConfiguration);
            }
        }

        /// <summary>
        /// Merges the saved DB admin settings under the table's lock, then stamps the log-table
        /// creation times.
        /// </summary>
        protected virtual void RestoreAdminConfig_(string filePath)
        {
            tracer_.Info("Restore DB Admin configuration");
            try
            {
                using (IConfiguration config = GetDBConfig_(Configuration.Administration))
                {
                    config.AcquireModificationLock();
                    try
                    {
                        RestoreConfigTable_(config, Configuration.Administration, filePath);
                        // All three timestamps use the local time of the restore and override the
                        // values from the backup.
                        config["clientLogsTableCreation"] = DateTime.Now;
                        config["fileLogsTableCreation"] = DateTime.Now;
                        config["serverLogsTableCreation"] = DateTime.Now;
                    }
                    finally
                    {
                        config.ReleaseModificationLock();
                    }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to restore admin config");
                throw new SOperationAbortedException(ex, Errors.FailedToBackupConfigurationOfDBAdmin);
            }
        }

        /// <summary>
        /// Generates three independent symmetric keys from the same authentication algorithm
        /// provider and returns each as a Base64 string, matching how the other keys are stored.
        /// </summary>
        private void GenerateAuthenticationEncryptionKeys_(out string authenMachineKey, out string authenUserKey, out string authenSymKey)
        {
            System.Security.Cryptography.SymmetricAlgorithm symmetricAlgorithmProvider = CryptoUtils.GetAuthenticationSymmetricAlgorithmProvider();
            authenMachineKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(symmetricAlgorithmProvider));
            authenUserKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(symmetricAlgorithmProvider));
            authenSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(symmetricAlgorithmProvider));
        }

        /// <summary>
        /// Streams one table to an XML file through DBUtils.WriteXml with a fresh DBManager. Both
        /// filter lists are passed on unchanged, including the nulls from BackupTable_.
        /// </summary>
        protected void TableToXmlFile_(string tableName, string fileName, ISelectFilterProvider[] filterProviders, IOfflineFilterProvider[] offlineFilterProviders)
        {
            tracer_.Info("Save table {0} to file {1}", tableName, fileName);
            // StreamWriter creates or overwrites the file, so a rerun in the same folder replaces
            // earlier output.
            using (StreamWriter textWriter = new StreamWriter(fileName))
            {
                DBUtils.WriteXml(this.GetDBManager_(), tableName, filterProviders, offlineFilterProviders, textWriter, this.tracer_);
            }
        }

		/// <summary>
		/// Loads one table from an XML file with its own DBManager. For external databases,
		/// identity insert is switched on around the import and off again afterwards.
		/// </summary>
		protected void XmlFileToTable_(string tableName, string fileName)
		{
			// Get Data manager
			DBManager dbMgr = GetDBManager_();

			// Identity insert must be enabled before reading so rows can be inserted with the
			// identity values stored in the file.
			try
			{
				// Allow identity column insert
				AllowIdentityInsert_(dbMgr, tableName);

				//import table data from xml file
				tracer_.Info("Extract file {0} to table {1}", fileName, tableName);
          		// XmlReader.Create opens the file, and disposing the reader closes it before the
          		// finally block runs.
          		using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(fileName))
                {
                    DBExportImportUtils.ReadXml(dbMgr, tableName, reader);
                }
			}
			finally
			{
                // Runs even when the import fails, so the session's identity insert is turned off
                // before the manager is disposed.
                RemoveIdentityInsert_(dbMgr, tableName);
                dbMgr.Dispose();
			}
		}

        /// <summary>
        /// Merges every item from the saved XML file into the live configuration through
        /// AddAllItems. The caller must already hold the configuration's modification lock.
        /// </summary>
        protected void RestoreConfigTable_(IConfiguration dbConfig, Configuration configurationType, string filePath)
        {
            using (IConfiguration savedConfig = new ReadOnlyXmlFileBasedConfiguration(filePath))
            {
                // The file-based configuration is read-only and is disposed right after the merge.
                dbConfig.AddAllItems(savedConfig);
            }
        }

        /// <summary>
        /// Copies a whole configuration table into memory and saves it as XML, with no item
        /// exclusions. Failures are wrapped with the scheduled-reports backup error code whichever
        /// table was requested.
        /// </summary>
        protected void BackupConfigTable_(Configuration configurationType, string filePath)
        {
            tracer_.Info("Backing up config table {0}", configurationType);
            try
            {
                // Taking a snapshot copy means the saved file reflects the items as read at this
                // moment.
                using (IConfiguration orig = GetDBConfig_(configurationType))
                using (IConfiguration copy = new ReadWriteMemoryConfiguration(orig))
                {
                    ConfigurationUtils.ToXml(copy).Save(filePath);
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup DB Scheduled Reports config");
                throw new SOperationAbortedException(ex, Errors.FailedToBackupConfigurationOfScheduledReports);
            }
        }

        /// <summary>
        /// Whole-table backup with no filters. Any error is logged with the table name and wrapped
        /// as BackupError.
        /// </summary>
        protected void BackupTable_(string table, string filePath)
        {
            try
            {
                TableToXmlFile_(table, filePath, null, null);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup: {0}", table);
                throw new SOperationAbortedException(ex, Errors.BackupError);
            }
        }

        /// <summary>
        /// Whole-table restore. Any error is logged with the table name and wrapped as
        /// RestoreError, with the original kept as inner exception.
        /// </summary>
        protected void RestoreTable_(string table, string filePath)
        {
            tracer_.Info("Restore {0}", table);
            try
            {
                XmlFileToTable_(table, filePath);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to Restore {0}", table);
                throw new SOperationAbortedException(ex, Errors.RestoreError);
            }
        }

        /// <summary>
        /// Builds a new provider and manager on every call. The caller owns the returned manager
        /// and is responsible for disposing it.
        /// </summary>
        protected DBManager GetDBManager_()
        {
            IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer_, dbInfo_);
            // The manager shares the handler's tracer instead of a cloned one.
            return new DBManager(dbProvider, tracer_);
        }

        /// <summary>
        /// The public overload always requests the non-3.0 format.
        /// </summary>
        protected IConfiguration GetDBConfig_(Configuration config)
        {
            return GetDBConfig_(config, false);
        }

        /// <summary>
        /// Opens a configuration table through ServerConfigurationUtils. When the result wraps an
        /// encrypting layer, the wrapper is returned so reads and writes pass through it, while the
        /// format flag is set on the inner database configuration.
        /// </summary>
        private IConfiguration GetDBConfig_(Configuration config, bool useVer30Format)
        {
            using (DBManager dbMgr = GetDBManager_())
            {
                string tableName = "";
                // Maps the enum to a table name: for example, Configuration.Administration opens
                // "dbadmin" and Configuration.Server opens "serverconfig".
                switch (config)
                {
                    case Configuration.Server:
                        tableName = "serverconfig";
                        break;
                    case Configuration.Administration:
                        tableName = "dbadmin";
                        break;
                    case Configuration.Policy:
                        tableName = "policyconfig";
                        break;
                    case Configuration.ScheduledReports:
                        tableName = "scheduledreports";
                        break;
                }
                // The result comes back wrapped and is unwrapped before its concrete type is
                // checked.
                object dbConfig = Caltavex.ServerConfigurationUtils.GetDBConfiguration(tracer_, dbMgr, tableName, null).Unwrap();
                ReadWriteDBConfiguration rwDbConfig = dbConfig as ReadWriteDBConfiguration;
                IConfiguration tempConfig = rwDbConfig;

                // When the table is encrypted, the caller gets the encrypting wrapper, and the
                // inner ReadWriteDBConfiguration is kept only to set the format flag.
                EncryptingConfiguration encConfig = dbConfig as EncryptingConfiguration;
                if (encConfig != null)
                {
                    rwDbConfig = (ReadWriteDBConfiguration)encConfig.Config;
                    tempConfig = encConfig;
                }

                // Set on the inner database configuration in both cases, because the encrypting
                // wrapper does not carry this flag itself.
                rwDbConfig.UseVer30Format = useVer30Format;

                return tempConfig;
            }
        }

        /// <summary>
        /// Turns identity insert off for an external database. Errors are only logged, so cleanup
        /// never replaces an import exception.
        /// </summary>
        private void RemoveIdentityInsert_(DBManager dbMgr, string tableName)
        {
            try
            {
                if (dbInfo_.External == true)
                {
                    // Square-bracket quoting with doubled closing brackets, so a table named a]b
                    // becomes [a]]b].
                    dbMgr.ExecuteNonQuery(string.Format("SET IDENTITY_INSERT [{0}] OFF", tableName.Replace("]", "]]")));
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }
        }

        /// <summary>
        /// Turns identity insert on for an external database only. Errors are logged and swallowed,
        /// and the import then runs without it.
        /// </summary>
        private void AllowIdentityInsert_(DBManager dbMgr, string tableName)
        {
            try
            {
                tracer_.Info("_AllowIdentityInsert - External = " + dbInfo_.External.ToString());
                if (dbInfo_.External == true)
                {
                    // Uses the same bracket escaping as RemoveIdentityInsert_, so both statements
                    // name the same table.
                    dbMgr.ExecuteNonQuery(string.Format("SET IDENTITY_INSERT [{0}] ON", tableName.Replace("]", "]]")));
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }
        }
	}
}
