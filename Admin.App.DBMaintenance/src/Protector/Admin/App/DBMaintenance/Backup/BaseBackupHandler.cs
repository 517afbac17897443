/*
 * Copies a database's configuration, secret keys and selected tables out to a password-protected
 * zip archive, and loads them back in from one. Backup creates a temporary folder and lets Backup_
 * write one file per area into it: a version text file, a password-encrypted secrets file,
 * configuration tables as XML, and tables as XML filtered by provider objects. It then zips the
 * folder with the same password and deletes the folder. Restore gets a temporary folder from
 * DBUtils.ValidateConfigurationBackupFile and either restores only the secrets or runs Restore_,
 * which applies secrets, then configurations, then tables. Every helper builds its own DBManager
 * or configuration object from the fields set by the constructor, and subclasses override the
 * virtual steps.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Security.Cryptography;

using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;

using Caltavex.Common.Secrets;
using static Caltavex.Common.Domain.DirectoryObject;

using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Backend.Console.Policy;

using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Protector.Admin.App.DBMaintenance.Backup.FilterProviders;
using Caltavex.Protector.Admin.App.DBMaintenance.VersionHandlers;

namespace Caltavex.Protector.Admin.App.DBMaintenance.Backup
{
    /// <summary>
    /// A class for backing up CaltavexDB into a compressed password protected file.
    /// </summary>
    public abstract class BaseBackupHandler
    {


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dbInfo"></param>
        /// <param name="tracer"></param>
        /// <param name="columnFilterVisitor"></param>
        public BaseBackupHandler(  DBInfo dbInfo, Tracer tracer, IColumnFilterVisitor columnFilterVisitor)
        {
            // The three dependencies are stored as given, with no null checks, and every backup
            // and restore helper reads these fields rather than taking its own connection info.
            this.dbInfo_ = dbInfo;
            this.tracer_ = tracer;
            this.columnFilterVisitor_ = columnFilterVisitor;
        }

        /// <summary>
        /// Backuo configuration to outside the DB
        /// </summary>
        /// <param name="version"></param>
        /// <param name="fileName"></param>
        /// <param name="filePassword"></param>
        /// <returns></returns>
        public virtual  bool Backup(int version, string fileName, string filePassword)
        {
            #region Parametrs
            #endregion

            // Any exception from the steps below is traced here and rethrown unchanged, so the
            // method either returns true or throws; it never returns false.
            try
            {
                // The pooled factory is passed only to the steps that take one (policies,
                // computers, containers, groups, users); the other helpers open separate DBManager
                // instances through GetDBManager_. The factory is disposed after the zip has been
                // written.
                using (IDBManagerFactory dbMgrFactory = new PooledDBManagerFactory(DBProviderFactory.GetDBProvider(tracer_, this.dbInfo_)))
                {
                    string tempConfigFolder;

                    // The path is taken before the inner try so that the finally block can find
                    // and delete the folder whatever step fails.
                    tempConfigFolder = DBUtils.GetTempFolder();
                    try
                    {
                        // CreateDirectory does nothing if the folder already exists, so a reused
                        // temp path is not an error here.
                        Directory.CreateDirectory(tempConfigFolder);
                        tracer_.Info("Temp Folder: {0}", tempConfigFolder);

                        // Backup_ must complete before zipping, because the archive is built from
                        // whatever files are in the folder at the moment CreateZip64 runs.
                        Backup_(version, filePassword, dbMgrFactory, tempConfigFolder);

                        // Every file matching "*.*" in the temp folder goes into fileName,
                        // protected with filePassword, which is the same password that encrypts
                        // the secrets file inside it.
                        CompressionUtils.CreateZip64(fileName, tempConfigFolder, true, "*.*", filePassword);
                    }
                    finally
                    {
                        // Cleanup runs on success and on failure. A failed delete is swallowed so
                        // it cannot replace an exception already in flight or turn a finished
                        // backup into an error.
                        if (Directory.Exists(tempConfigFolder))
                        {
                            try
                            {
                                Directory.Delete(tempConfigFolder, true);
                            }
                            catch (Exception){}
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
                throw;
            }
            // Reached only when every step and the zip succeeded.
            return true;
        }

        /// <summary>
        ///  Restore configuration from outside file.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="fileName"></param>
        /// <param name="filePassword"></param>
        /// <returns></returns>
        public bool Restore(int version, string fileName, string filePassword)
        {
            #region Parametrs
            #endregion

            // Starts as empty so that, if validation throws before a folder is assigned, the
            // finally block's Directory.Exists check is false and nothing is deleted.
            string tempConfigFolder = string.Empty;
            try
            {
                bool fileVersionSupported = false;
                string fileType = "";
                // The expected version is passed as decimal text. The call reports whether the
                // file's version is supported and what type the file is, and returns the temporary
                // folder that the restore steps read from.
                tempConfigFolder = DBUtils.ValidateConfigurationBackupFile(fileName, version.ToString(), filePassword, out fileVersionSupported, out fileType);

                if (!fileVersionSupported)
                {
                    tracer_.Error("Configuration backup version {0} is not supported", fileType);
                    // This exception is also caught by the catch below, so an unsupported version
                    // is traced twice before it reaches the caller.
                    throw new SOperationAbortedException(Errors.CfgBackupVersionInvalid, "Configuration backup version {0} is not supported", fileType);
                }

                // For type "skb" only the secret keys are written into the server configuration.
                // No configuration or data tables are touched, and the finally block still removes
                // the temp folder before true is returned.
                if (fileType == "skb")
                {
                    RestoreSecretsFromFile_(tempConfigFolder, filePassword);
                    return true;
                }
                else
                {
                    // Any other supported type gets the full restore, whose steps each throw
                    // SOperationAbortedException on failure.
                    Restore_(filePassword, tempConfigFolder);
                }
           
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
                throw;
            }
            finally
            {
                // Cleanup for every outcome, including the early return for "skb"; delete errors
                // are swallowed for the same reason as in Backup.
                if (Directory.Exists(tempConfigFolder))
                {
                    try
                    {
                        Directory.Delete(tempConfigFolder, true);
                    }
                    catch (Exception){}
                }
            }
            return true;
        }
        #region backup functions

        /// <summary>
        /// Backs up the configuration into the temp folder.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="filePassword"></param>
        /// <param name="dbMgrFactory"></param>
        /// <param name="tempConfigFolder"></param>
        protected virtual  void Backup_(int version, string filePassword, IDBManagerFactory dbMgrFactory, string tempConfigFolder)
        {
            #region Parametrs
            #endregion

            //save version to disk
            string fileVersion = Path.Combine(tempConfigFolder, DBConstants.VersionFileName);
            // The version is written as plain decimal text, so version 5 produces a file
            // containing just "5".
            File.WriteAllText(fileVersion, version.ToString());

            //save secrets to disk
            string fileSecrets = Path.Combine(tempConfigFolder, DBConstants.SecretsFileName);
            // The key values that BackupServerConfig_ strips from the server configuration XML are
            // carried in this encrypted file, under the same password as the archive.
            // storageInitVector256 and domainUserPassword are the exceptions: they are stripped
            // but not stored here.
            CreateSecretsFile_(fileSecrets, filePassword);

            //save serverconfig to disk
            string fileServerConfig = Path.Combine(tempConfigFolder, DBConstants.ServerConfigFileName);
            // Server configuration is written as XML without its key material and a few
            // machine-specific items; see the hideKeys list.
            BackupServerConfig_(fileServerConfig);

            //save adminconfig to disk
            string fileAdminConfig = Path.Combine(tempConfigFolder, DBConstants.DBAdminConfigFileName);
            // The administration and scheduled-reports configurations are copied whole through
            // BackupConfigTable_, with no items hidden.
            BackupAdminConfig_(fileAdminConfig);

            //save Scheduled Reports config to disk
            string fileScheduledReportsConfig = Path.Combine(tempConfigFolder, DBConstants.ScheduledReportsConfigFileName);
            BackupScheduledReportsConfig_(fileScheduledReportsConfig);

            //save secrets encryption key config to disk
            string fileSecretExchangeKey = Path.Combine(tempConfigFolder, DBConstants.SecretExchangeFileName);
            // This is the "secrets" table copied as a plain table, separate from the encrypted
            // secrets file written above.
            BackupSecretExchange_(fileSecretExchangeKey);
            
            //save policies to disk
            string filePolicies = Path.Combine(tempConfigFolder, DBConstants.PoliciesFileName);
            // Policies, policy associations, queries and reports go through BackupTable_ with no
            // filter providers.
            BackupPolicies_(filePolicies, dbMgrFactory);

            //save policyassociations to disk
            string filePolicyAssociations = Path.Combine(tempConfigFolder, DBConstants.PolicyAssociationsFileName);
            BackupPolicyAssociations_(filePolicyAssociations);
                     
            //save queries to disk
            string fileQueries = Path.Combine(tempConfigFolder, DBConstants.QueriesFileName);
            BackupQueries_(fileQueries);

            //save reports to disk
            string fileReports = Path.Combine(tempConfigFolder, DBConstants.ReportsFileName);
            BackupReports_(fileReports);

            //save computers to disk
            string fileComputers = Path.Combine(tempConfigFolder, DBConstants.ComputersFileName);
            // The four object tables (computers, containers, groups, users) are written with
            // filter providers that decide which rows and associations are exported.
            BackupComputers_(fileComputers, dbMgrFactory);

            //save containers to disk
            string fileContainers = Path.Combine(tempConfigFolder, DBConstants.ContainersFileName);
            BackupContainers_(fileContainers, dbMgrFactory);

            //save groups to disk
            string fileGroups = Path.Combine(tempConfigFolder, DBConstants.GroupsFileName);
            BackupGroups_(fileGroups, dbMgrFactory);

            //save users to disk
            string fileUsers = Path.Combine(tempConfigFolder, DBConstants.UsersFileName);
            BackupUsers_(fileUsers, dbMgrFactory);
        }

        /// <summary>
        /// backup all computers and their associations.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dbMgrFactory"></param>
        protected virtual void BackupComputers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            #region Parametrs
            #endregion

            tracer_.Info("backup computers");
            try
            {
                // Each data source gets a clone of the tracer under its own name, so their trace
                // lines can be told apart from this handler's.
                IPolicyServerDataSource policyDS = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);
                IReportDataSource reportDS = new DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);
                //set filter providers
                ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]{
                new PolicyAssociationsFilterProvider(policyDS, ObjectType.COMPUTER, dbMgrFactory, columnFilterVisitor_),
                new ReportsAssociationsFilterProvider(reportDS, ObjectType.COMPUTER, dbMgrFactory, columnFilterVisitor_),                
                new ServedClientsFilterProvider(dbMgrFactory, columnFilterVisitor_),
                new SecretExchangeFilterProvider(ObjectType.COMPUTER, dbMgrFactory, columnFilterVisitor_)
                };
                // The select providers and this offline provider array are both handed to
                // DBUtils.WriteXml through TableToXmlFile_; the offline array holds one
                // AllRowsFilterProvider in all four object backups.
                IOfflineFilterProvider[] offlineFilterProviders = new IOfflineFilterProvider[]
                {
                    new AllRowsFilterProvider()
                };
                //write to file with filter providers
                TableToXmlFile_("computers", filePath, selectFilterProviders, offlineFilterProviders);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup containers");
                // The original exception becomes the inner exception of an
                // SOperationAbortedException carrying CfgBackupFailed. Backup then traces it again
                // and rethrows it as is.
                throw new SOperationAbortedException(ex, Errors.CfgBackupFailed);
            }
        }

        /// <summary>
        /// backup containers and their associations.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dbMgrFactory"></param>
        protected virtual void BackupContainers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            #region Parametrs
            #endregion

            tracer_.Info("backup containers");
            try
            {
                IPolicyServerDataSource policyDS = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);
                IReportDataSource reportDS = new DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);
                IDomainManagerDataSource domainDS = new DBDomainManagerDataSource(tracer_.Clone("DBDomainManagerDataSource"), dbMgrFactory);
                // The array has four entries. The RegisteredUsersFilterProvider here is a
                // constructor argument of ObjectParentsFilterProvider, not a separate entry, and
                // containers are the only objects that also get a DBDomainManagerDataSource.
                ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]{
                        // Policies
                        new PolicyAssociationsFilterProvider(policyDS, ObjectType.CONTAINER, dbMgrFactory, columnFilterVisitor_),
                        new ReportsAssociationsFilterProvider(reportDS, ObjectType.CONTAINER, dbMgrFactory, columnFilterVisitor_),
                        new ObjectParentsFilterProvider(domainDS, policyDS,reportDS,dbMgrFactory, 
                        new RegisteredUsersFilterProvider(dbMgrFactory, columnFilterVisitor_),  columnFilterVisitor_),
                        // Secret Keys Exchange
                        new SecretExchangeFilterProvider(ObjectType.CONTAINER, dbMgrFactory, columnFilterVisitor_)
                };
                IOfflineFilterProvider[] offlineFilterProviders = new IOfflineFilterProvider[]
                {
                    new AllRowsFilterProvider()
                };
                //write to file with filter providers
                TableToXmlFile_("containers", filePath, selectFilterProviders, offlineFilterProviders);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup containers");
                throw new SOperationAbortedException(ex, Errors.CfgBackupFailed);
            }
        }

        /// <summary>
        /// backup users and their associations.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dbMgrFactory"></param>
        protected virtual void BackupUsers_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            #region Parametrs
            #endregion

            tracer_.Info("backup users");
            try
            {
                IPolicyServerDataSource policyDS = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);
                IReportDataSource reportDS = new DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);
            
                //set filter providers
                ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]{
                new PolicyAssociationsFilterProvider(policyDS, ObjectType.REGISTERED_USER, dbMgrFactory, columnFilterVisitor_),
                new ReportsAssociationsFilterProvider(reportDS, ObjectType.REGISTERED_USER, dbMgrFactory, columnFilterVisitor_),                
                new RegisteredUsersFilterProvider(dbMgrFactory, columnFilterVisitor_),            
                new SecretExchangeFilterProvider(ObjectType.REGISTERED_USER, dbMgrFactory, columnFilterVisitor_)
                };
                IOfflineFilterProvider[] offlineFilterProviders = new IOfflineFilterProvider[]
                {
                    new AllRowsFilterProvider()
                };
                //write to file with filter providers
                TableToXmlFile_("users", filePath, selectFilterProviders, offlineFilterProviders);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup users");
                throw new SOperationAbortedException(ex, Errors.CfgBackupFailed);
            }
        }

        /// <summary>
        /// backup groups and their associations.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dbMgrFactory"></param>
        protected virtual void BackupGroups_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            #region Parametrs
            #endregion

            tracer_.Info("backup groups");
            try
            {
                IPolicyServerDataSource policyDS = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);
                IReportDataSource reportDS = new DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);
                //set filter providers
                ISelectFilterProvider[] selectFilterProviders = new ISelectFilterProvider[]{
                new PolicyAssociationsFilterProvider(policyDS, ObjectType.REGISTERED_USER_GROUP, dbMgrFactory, columnFilterVisitor_),
                new ReportsAssociationsFilterProvider(reportDS, ObjectType.REGISTERED_USER_GROUP, dbMgrFactory, columnFilterVisitor_),                
                new SecretExchangeFilterProvider(ObjectType.REGISTERED_USER_GROUP, dbMgrFactory, columnFilterVisitor_)
                };
                IOfflineFilterProvider[] offlineFilterProviders = new IOfflineFilterProvider[]
                {
                    new AllRowsFilterProvider()
                };
                //write to file with filter providers
                TableToXmlFile_("groups", filePath, selectFilterProviders, offlineFilterProviders);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup users");
                throw new SOperationAbortedException(ex, Errors.CfgBackupFailed);
            }
        }

        /// <summary>
        /// backup policy assocations table in xml file
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void BackupPolicyAssociations_(string filePath)
        {
            #region Parametrs
            #endregion

            // BackupTable_ passes null for both filter arrays, so no filter providers are applied
            // to this table.
            BackupTable_("policyassociations", filePath);
        }

        /// <summary>
        /// backup reports table in xml file
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void BackupReports_(string filePath)
        {
            #region Parametrs
            #endregion

            // Same unfiltered table copy as policy associations, for the "reports" table.
            BackupTable_("reports", filePath);
        }

        /// <summary>
        /// backup queries table in xml file
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void BackupQueries_(string filePath)
        {
            #region Parametrs
            #endregion

            // Same unfiltered table copy, for the "queries" table.
            BackupTable_("queries", filePath);
        }

        /// <summary>
        /// backup policies table in xml file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dbMgrFactory"></param>
        protected virtual void BackupPolicies_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            #region Parametrs
            #endregion

            // The table name is fixed, and the dbMgrFactory argument is not passed on by this
            // implementation.
            BackupTable_("policies", filePath);
        }

        /// <summary>
        /// backup Secret exchange configuration
        /// </summary>
        /// <param name="filePath">Secret exchange configuration file path</param>
        protected virtual void BackupSecretExchange_(string filePath)
        {
            #region Parametrs
            #endregion

            // This copies the "secrets" table; the encrypted key file is produced separately by
            // CreateSecretsFile_.
            BackupTable_("secrets", filePath);
        }

        /// <summary>
        /// save DBAdmin config table to file
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void BackupAdminConfig_(string filePath)
        {
            // Unlike the server configuration, every item of the administration configuration is
            // written out.
            BackupConfigTable_(Configuration.Administration, filePath);
        }

        protected virtual void BackupScheduledReportsConfig_(string filePath)
        {
            // Scheduled-reports configuration is copied whole in the same way as the
            // administration configuration.
            BackupConfigTable_(Configuration.ScheduledReports, filePath);
        }
        /// <summary>
        /// save config table to file (without secrets)
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void BackupServerConfig_(string filePath)
        {
            #region Parametrs
            #endregion

            tracer_.Info("backup server configuration (not including secrets)");
            try
            {
                // GetDBConfig_ returns the EncryptingConfiguration wrapper when the stored object
                // is one, so the values copied below are read through that wrapper.
                using (IConfiguration dbConfig = GetDBConfig_(Configuration.Server))
                {
                    using (IConfiguration memConfig = new ReadWriteMemoryConfiguration())
                    {
                        // Items with these exact names are left out of the XML. Most are key
                        // material saved instead in the encrypted secrets file.
                        // domainUserPassword, storageInitVector256, installDateTime and the two
                        // UseLocalService flags are dropped from the backup entirely.
                        List<string> hideKeys = new List<string>
                        (new string[]{ 
                            "domainUserPassword",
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
                            "UseLocalServiceForUserAuthentication"
                        });
                        // The in-memory configuration is held under its modification lock while
                        // items are copied into it one by one.
                        memConfig.AcquireModificationLock();
                        foreach (string key in dbConfig.ItemNames)
                        {
                            // List.Contains uses ordinal string equality here, so a key that
                            // differs from a listed name only in letter case is copied.
                            if (!hideKeys.Contains(key))
                            {
                                memConfig[key] = dbConfig[key];
                            }
                        }
                        memConfig.ReleaseModificationLock();

                        // The filtered copy is serialized to XML and saved to filePath,
                        // overwriting any existing file.
                        ConfigurationUtils.ToXml(memConfig).Save(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup server config");
                throw new SOperationAbortedException(ex, Errors.CfgBackupServerCfgFailed);
            }
        }

        /// <summary>
        /// save secrets to a password encrypted file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="password"></param>
        protected virtual void CreateSecretsFile_(string fileName, string password)
        {
            #region Parametrs
            #endregion

            // In Backup_ this folder already exists; the check lets the method also write secrets
            // files to other paths.
            string directory = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(directory))
            {
                tracer_.Info("Create Directory- {0}", directory);
                Directory.CreateDirectory(directory);
            }

            SecretKeys secrets = new SecretKeys();

            // The connection info is stored as an XML string under "dbInfo".
            // RestoreSecretsFromFile_ does not read this entry back.
            secrets["dbInfo"] = XmlUtils.ToString(dbInfo_.ToXml(true).DocumentElement, true);

            // This reads the server configuration directly through ServerConfigurationUtils on a
            // new DBManager, not through GetDBConfig_. Both objects are disposed once the values
            // are copied.
            using (DBManager dbMgr = GetDBManager_())
            using (IConfiguration serverDBConfig_ = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbMgr, null).Unwrap())
            {
                // Several entries use names that differ from the configuration keys: policySymKey
                // becomes policySym, storageInitVector becomes storageSymIV, and so on.
                // RestoreSecretsFromFile_ maps them back, so the two lists must change together.
                secrets["policySym"] = (string)serverDBConfig_["policySymKey"];
                secrets["policyRsa"] = (string)serverDBConfig_["policyRsaConfig"];
                secrets["eventsRsa"] = (string)serverDBConfig_["eventsRsaConfig"];
                secrets["storageSymKey"] = (string)serverDBConfig_["storageSymKey"];
                secrets["storageSymIV"] = (string)serverDBConfig_["storageInitVector"];
                secrets["storageSymKey256"] = (string)serverDBConfig_["storageSymKey256"];
                secrets["AuthenticationMachineMasterKey"] = (string)serverDBConfig_["AuthenticationMachineMasterKey"];
                secrets["AuthenticationUserMasterKey"] = (string)serverDBConfig_["AuthenticationUserMasterKey"];
                secrets["AuthenticationSymKey"] = (string)serverDBConfig_["AuthenticationSymKey"];
                secrets["secretsExchangeSymKey"] = (string)serverDBConfig_["secretsExchangeSymKey"];
            }

            // The serialized key set is encrypted under the archive password and written as raw
            // bytes, replacing any existing file.
            byte[] encryptSecretKeys = BasicCryptoUtils.PasswordEncrypt(secrets.GetBytes(), password);
            File.WriteAllBytes(fileName, encryptSecretKeys);
        }
        #endregion Backup

        #region Restore functions

        protected virtual void Restore_(string filePassword, string tempConfigFolder)
        {
            // Each step throws SOperationAbortedException on failure and the rest are skipped, so
            // a failure part way leaves the earlier steps already applied. The object tables are
            // restored as containers, groups, users, computers, which is not the order Backup_
            // writes them in.
            tracer_.Info("Temp Folder: {0}", tempConfigFolder);

            string fileSecrets = Path.Combine(tempConfigFolder, DBConstants.SecretsFileName);
            // Secrets go first. The server configuration XML restored next was written without
            // these key items, so the key values in the database come from the secrets file only.
            RestoreSecretsFromFile_(fileSecrets, filePassword);

            string fileServerConfig = Path.Combine(tempConfigFolder, DBConstants.ServerConfigFileName);
            // The three configuration restores each take the target configuration's modification
            // lock and add the items read from the XML file.
            RestoreServerConfig_(fileServerConfig);

            string fileAdminConfig = Path.Combine(tempConfigFolder, DBConstants.DBAdminConfigFileName);
            RestoreAdminConfig_(fileAdminConfig);

            string fileScheduledReportsConfig = Path.Combine(tempConfigFolder, DBConstants.ScheduledReportsConfigFileName);
            RestoreScheduledReportsConfig_(fileScheduledReportsConfig);

            string fileSecretExchangeKey = Path.Combine(tempConfigFolder, DBConstants.SecretExchangeFileName);
            // The plain tables follow the configurations. Each goes through RestoreTable_, which
            // inserts the rows from the file.
            RestoreSecretExchange_(fileSecretExchangeKey);

            string filePolicies = Path.Combine(tempConfigFolder, DBConstants.PoliciesFileName);
            RestorePolicies_(filePolicies);

            string filePolicyAssociations = Path.Combine(tempConfigFolder, DBConstants.PolicyAssociationsFileName);
            RestorePolicyAssociations_(filePolicyAssociations);

            string fileReports = Path.Combine(tempConfigFolder, DBConstants.ReportsFileName);
            RestoreReports_(fileReports);
              
            string fileQueries = Path.Combine(tempConfigFolder, DBConstants.QueriesFileName);
            RestoreQueries_(fileQueries);
            
            string fileContainers = Path.Combine(tempConfigFolder, DBConstants.ContainersFileName);
            RestoreContainers_(fileContainers);

            string fileGroups = Path.Combine(tempConfigFolder, DBConstants.GroupsFileName);
            RestoreGroups_(fileGroups);

            string fileUsers = Path.Combine(tempConfigFolder, DBConstants.UsersFileName);
            RestoreUsers_(fileUsers);

            string fileComputers = Path.Combine(tempConfigFolder, DBConstants.ComputersFileName);
            RestoreComputers_(fileComputers);
        }

        /// <summary>
        /// restore secrets exchange configuration
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestoreSecretExchange_(string filePath)
        {
            // Restores the "secrets" table from its XML file, with identity insert enabled for an
            // external database.
            RestoreTable_("secrets", filePath);
        }

        /// <summary>
        /// restore policies from file.
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestorePolicies_(string filePath)
        {
            // Restores the "policies" table through the same RestoreTable_ path.
            RestoreTable_("policies", filePath);
        }

        /// <summary>
        /// restore policy associations.
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestorePolicyAssociations_(string filePath)
        {
            // Restores the "policyassociations" table through the same RestoreTable_ path.
            RestoreTable_("policyassociations", filePath);
        }

        /// <summary>
        /// restore reports.
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestoreReports_(string filePath)
        {
            // Restores the "reports" table through the same RestoreTable_ path.
            RestoreTable_("reports", filePath);
        }

        /// <summary>
        /// restore queries
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestoreQueries_(string filePath)
        {
            // Restores the "queries" table through the same RestoreTable_ path.
            RestoreTable_("queries", filePath);
        }

        /// <summary>
        /// restore users from file.
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestoreUsers_(string filePath)
        {
            // The object tables were exported with filters, but they are imported here unfiltered,
            // exactly as the XML holds them.
            RestoreTable_("users", filePath);
        }
        
        /// <summary>
        /// restore computers from file.
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestoreComputers_(string filePath)
        {
            // Restores the "computers" table, the last step of Restore_.
            RestoreTable_("computers", filePath);
        }
          
        /// <summary>
        /// restore containers from file.
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestoreContainers_(string filePath)
        {
            // Restores the "containers" table, the first of the object tables in Restore_.
            RestoreTable_("containers", filePath);
        }

        /// <summary>
        /// restore groups from file.
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestoreGroups_(string filePath)
        {
            // Restores the "groups" table through the same RestoreTable_ path.
            RestoreTable_("groups", filePath);
        }
            
        /// <summary>
        /// decrypts the secrets file and stores its keys in the server configuration
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="password"></param>
        protected virtual void RestoreSecretsFromFile_(string fileName, string password)
        {
            #region Parametrs
          
            #endregion

            // The file is decrypted with the given password and parsed back into the key set that
            // CreateSecretsFile_ serialized.
            byte[] encryptSecretKeys = File.ReadAllBytes(fileName);
            SecretKeys secrets = new SecretKeys(BasicCryptoUtils.PasswordDecrypt(encryptSecretKeys, password));

            // Entries absent from older files are tested for null below and replaced with newly
            // generated keys.
            string storageSymKey = secrets["storageSymKey"];
            string storageSymKeyIV = null;
    
            string storageSymKey256 = secrets["storageSymKey256"];
            string authenMachineKey = secrets["AuthenticationMachineMasterKey"];
            string authenUserKey = secrets["AuthenticationUserMasterKey"];
            string authenSymKey = secrets["AuthenticationSymKey"];

            string secretsExchangeSymKey = secrets["secretsExchangeSymKey"];


            // A file that has storageSymKey supplies its IV from storageSymIV. A file without it,
            // from before 3.1, gets a new 128-bit key and IV pair generated together, so key and
            // IV always match.
            if (storageSymKey != null)
            {
                storageSymKeyIV = secrets["storageSymIV"];
            }
            else // Version before 3.1
            {
                // add storage encryption key
                tracer_.Info("Secret file version < 3.1, create storage encryption key (128)");
                VersionHandlerUtils.GenerateStorageEncryptionKey(out storageSymKey, out storageSymKeyIV);

            }
            // A file from before 3.2 has no 256-bit storage key, so a fresh one is generated.
            if (storageSymKey256 == null)
            {
                tracer_.Info("Secret file version < 3.2, create storage encryption key (256)");
                VersionHandlerUtils.GenerateStorageEncryption256Key(out storageSymKey256);
            }
            // Only the machine key is tested. When it is missing, all three authentication keys
            // are generated, replacing any user or symmetric key values read from the file.
            if (authenMachineKey == null)
            {
                tracer_.Info("Secret file version < 3.4, create authentication encryption keys");
                GenerateAuthenticationEncryptionKeys_(out authenMachineKey, out authenUserKey, out authenSymKey);
            }
            // When the secrets exchange key is missing, a new symmetric key is generated on its
            // own.
            if (secretsExchangeSymKey == null)
            {
                tracer_.Info("Secret file version < 3.4, create secrets exchange symmetric key");
                VersionHandlerUtils.GenerateSecretsExchangeEncryptionKey(out secretsExchangeSymKey);
            }


            // The values are written into the live server configuration under its modification
            // lock. The policy and events entries are copied from the file with no null handling,
            // and storageInitVector256 is given the same value as storageInitVector.
            using (IConfiguration serverDBConfig = GetDBConfig_(Configuration.Server))
            {
                serverDBConfig.AcquireModificationLock();
                serverDBConfig["policySymKey"] = secrets["policySym"];
                serverDBConfig["policyRsaConfig"] = secrets["policyRsa"];
                serverDBConfig["eventsRsaConfig"] = secrets["eventsRsa"];
                serverDBConfig["storageSymKey"] = storageSymKey;
                serverDBConfig["storageInitVector"] = storageSymKeyIV;
                serverDBConfig["storageSymKey256"] = storageSymKey256;
                serverDBConfig["storageInitVector256"] = storageSymKeyIV;
                serverDBConfig["AuthenticationMachineMasterKey"] = authenMachineKey;
                serverDBConfig["AuthenticationUserMasterKey"] = authenUserKey;
                serverDBConfig["AuthenticationSymKey"] = authenSymKey;
                serverDBConfig["secretsExchangeSymKey"] = secretsExchangeSymKey;
                serverDBConfig.ReleaseModificationLock();

            }
        }

        /// <summary>
        /// Replaces the scheduled-reports configuration items with those in the XML file; any
        /// failure is reported as CfgRestoreScheduledReportsCfgFailed.
        /// </summary>
        protected virtual void RestoreScheduledReportsConfig_(string filePath)
        {
            #region Parametrs
            #endregion

            tracer_.Info("Restore Scheduled Reports configuration");
            try
            {
                using (IConfiguration dbConfig = GetDBConfig_(Configuration.ScheduledReports))
                {
                    // The lock is released in the finally block, so a failed restore does not
                    // leave the configuration locked.
                    dbConfig.AcquireModificationLock();
                    try
                    {
                        RestoreConfigTable_(dbConfig, Configuration.ScheduledReports, filePath);
                    }
                    finally { dbConfig.ReleaseModificationLock(); }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to restore Scheduled Reports config");
                throw new SOperationAbortedException(ex, Errors.CfgRestoreScheduledReportsCfgFailed);
            }
        }

        /// <summary>
        /// restore server config.
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestoreServerConfig_(string filePath)
        {
            #region Parametrs
            #endregion

            tracer_.Info("Restore server configuration (not including secrets)");
            try
            {
                using (IConfiguration dbConfig = GetDBConfig_(Configuration.Server))
                {
                    dbConfig.AcquireModificationLock();
                    try
                    {
                        // After the file's items are added, clusterIdentifier is overwritten with
                        // a fresh GUID in "N" format (32 hex digits, no hyphens), so the value
                        // from the backup is never kept.
                        RestoreConfigTable_(dbConfig, Configuration.Server, filePath);
                        // generate a new cluster id
                        dbConfig["clusterIdentifier"] = Guid.NewGuid().ToString("N");
                    }
                    finally { dbConfig.ReleaseModificationLock(); }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to restore server config");
                throw new SOperationAbortedException(ex, Errors.CfgRestoreServerCfgFailed);
            }
        }

        /// <summary>
        /// restore admin configuration.
        /// </summary>
        /// <param name="filePath"></param>
        protected virtual void RestoreAdminConfig_(string filePath)
        {
            #region Parametrs
            #endregion

            tracer_.Info("Restore DB Admin configuration");
            try
            {
                using (IConfiguration dbConfig = GetDBConfig_(Configuration.Administration))
                {
                    dbConfig.AcquireModificationLock();
                    try
                    {
                        RestoreConfigTable_(dbConfig, Configuration.Administration, filePath);
                        // The three table-creation timestamps are set to the local current time,
                        // replacing whatever the backup held.
                        dbConfig["clientLogsTableCreation"] = DateTime.Now;
                        dbConfig["fileLogsTableCreation"] = DateTime.Now;
                        dbConfig["serverLogsTableCreation"] = DateTime.Now;
                    }
                    finally { dbConfig.ReleaseModificationLock(); }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to restore admin config");
                throw new SOperationAbortedException(ex, Errors.CfgRestoreDBAdminCfgFailed);
            }
        }
        #endregion Restore

        /// <summary>
        /// A single authentication algorithm instance is used for three separate key-generation
        /// calls, and each key is stored as a Base64 string.
        /// </summary>
        private void GenerateAuthenticationEncryptionKeys_(out string authenMachineKey, out string authenUserKey, out string authenSymKey)
        {
            SymmetricAlgorithm sRijndaelCipher = CryptoUtils.GetAuthenticationSymmetricAlgorithmProvider();
            authenMachineKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(sRijndaelCipher));
            authenUserKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(sRijndaelCipher));
            authenSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(sRijndaelCipher));
        }

        /// <summary>
        /// export tableName to file fileName which include only valid compuster/container/registeredUser
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fileName"></param>
        protected void TableToXmlFile_(string tableName, string fileName, ISelectFilterProvider[] filterProviders, IOfflineFilterProvider[] offlineFilterProviders)
        {
            #region Parametrs
            #endregion

            // Writes the table as XML through DBUtils.WriteXml. The filter arrays are null when
            // the call comes from BackupTable_.
            tracer_.Info("Save table {0} to file {1}", tableName, fileName);
            // StreamWriter creates or overwrites fileName and is flushed and closed when the using
            // block ends.
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                DBUtils.WriteXml(GetDBManager_(), tableName, filterProviders, offlineFilterProviders, writer, tracer_);
            }
        }

        /// <summary>
        /// imports tableName from file fileName.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fileName"></param>
        protected void XmlFileToTable_(string tableName, string fileName)
        {
            #region Parametrs
            #endregion

            using (DBManager dbMgr = GetDBManager_())
            {
                try
                {
                    // For an external database, explicit identity values from the file can be
                    // inserted only while IDENTITY_INSERT is on. The finally block turns it off
                    // again even if reading fails.
                    AllowIdentityInsert_(dbMgr, tableName);
                    tracer_.Info("Extract file {0} to table {1}", fileName, tableName);
                    // The XML file is streamed to DBUtils.ReadXml for the same table name that was
                    // used when it was exported.
                    using (XmlReader reader = XmlReader.Create(fileName))
                    {
                        DBUtils.ReadXml(dbMgr, tableName, reader);
                    }
                }
                finally
                {
                    RemoveIdentityInsert_(dbMgr, tableName);
                }
            }
        }

        /// <summary>
        /// Reads the XML file as a read-only configuration and adds all of its items to dbConfig.
        /// Callers hold dbConfig's modification lock around this call.
        /// </summary>
        protected void RestoreConfigTable_(IConfiguration dbConfig, Configuration configurationType, string filePath)
        {
            #region Parametrs
            #endregion

            using (IConfiguration xmlConfig = new ReadOnlyXmlFileBasedConfiguration(filePath, null))
            {
                dbConfig.AddAllItems(xmlConfig);
            }
        }

        /// <summary>
        /// Any failure here is reported as CfgBackupScheduledReportsCfgFailed, whichever
        /// configuration type was asked for.
        /// </summary>
        protected void BackupConfigTable_(Configuration configurationType, string filePath)
        {
            #region Parametrs
            #endregion

            tracer_.Info("Backing up config table {0}", configurationType);
            try
            {
                using (IConfiguration dbConfig = GetDBConfig_(configurationType))
                using (IConfiguration memConfig = new ReadWriteMemoryConfiguration(dbConfig))
                {
                    ConfigurationUtils.ToXml(memConfig).Save(filePath);

                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup DB Scheduled Reports config");
                throw new SOperationAbortedException(ex, Errors.CfgBackupScheduledReportsCfgFailed);
            }
        }

        /// <summary>
        /// Shared by the unfiltered table backups. It traces the table name and wraps any failure
        /// as CfgBackupFailed.
        /// </summary>
        protected void BackupTable_(string table, string filePath)
        {
            #region Parametrs
            #endregion

            try
            {
                // No select or offline filter providers are passed for plain tables.
                TableToXmlFile_(table, filePath, null, null);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to backup: {0}", table);
                throw new SOperationAbortedException(ex, Errors.CfgBackupFailed);
            }
        }

        /// <summary>
        /// Shared by every table restore; any failure is traced with the table name and rethrown
        /// wrapped as CfgRestoreFailed.
        /// </summary>
        protected void RestoreTable_(string table, string filePath)
        {
            #region Parametrs
            #endregion

            tracer_.Info("Restore {0}", table);
            try
            {
                XmlFileToTable_(table, filePath);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to Restore {0}", table);
                throw new SOperationAbortedException(ex, Errors.CfgRestoreFailed);
            }
        }

        /// <summary>
        /// Each call builds a new provider and DBManager from dbInfo_, and the caller owns the
        /// result and disposes it.
        /// </summary>
        protected DBManager GetDBManager_()
        {
            IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer_, dbInfo_);
            return new DBManager(dbProvider, tracer_);
        }

        /// <summary>
        /// gets the configuration object of the specified configuration.
        /// </summary>
        protected IConfiguration GetDBConfig_(Configuration config)
        {
            // Every caller in this class gets the non-ver30 format.
            return GetDBConfig_(config, false);
        }

        /// <summary>
        /// Maps the enum to a configuration prefix, loads that configuration and returns either the
        /// EncryptingConfiguration wrapper or the plain ReadWriteDBConfiguration.
        /// </summary>
        private IConfiguration GetDBConfig_(Configuration config, bool useVer30Format)
        {
            #region Parametrs
            #endregion

            using (DBManager dbMgr = GetDBManager_())
            {
                string configurationPrefix = "";
                // ServerXml has no case in this switch.
                switch (config)
                {
                    case Configuration.Server: configurationPrefix = "serverconfig"; break;
                    case Configuration.Administration: configurationPrefix = "dbadmin"; break;
                    case Configuration.Policy: configurationPrefix = "policyconfig"; break;
                    case Configuration.ScheduledReports: configurationPrefix = "scheduledreports"; break;
                }
                Object configObj = ServerConfigurationUtils.GetDBConfiguration(tracer_, dbMgr, configurationPrefix, null).Unwrap();
                ReadWriteDBConfiguration rwConfig = configObj as ReadWriteDBConfiguration;
                IConfiguration config2 = rwConfig;
                // When the loaded object is an EncryptingConfiguration, the format flag is set on
                // its inner ReadWriteDBConfiguration, but the wrapper is what gets returned.
                EncryptingConfiguration enConfig = configObj as EncryptingConfiguration;
                if (enConfig != null)
                {
                    rwConfig = (ReadWriteDBConfiguration)enConfig.Config;
                    config2 = enConfig;
                }
                rwConfig.UseVer30Format = useVer30Format;
                return config2;
            }
        }

        private void RemoveIdentityInsert_(DBManager dbMgr, string tableName)
        {
            #region Parametrs
            #endregion

            try
            {
                // Runs only for an external database. Errors are traced and swallowed so that this
                // cleanup cannot replace an exception from the restore itself.
                if (dbInfo_.External) //only for External DB
                    dbMgr.ExecuteNonQuery(string.Format("SET IDENTITY_INSERT [{0}] OFF", tableName));
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }
        }

        private void AllowIdentityInsert_(DBManager dbMgr, string tableName)
        {
            #region Parametrs
            #endregion

            try
            {
                tracer_.Info("_AllowIdentityInsert - External = " + dbInfo_.External.ToString());
                // The table name is placed in square brackets in the SQL. A failure is only
                // traced, and the restore then goes on to read the XML anyway.
                if (dbInfo_.External) //only for External DB
                    dbMgr.ExecuteNonQuery(string.Format("SET IDENTITY_INSERT [{0}] ON", tableName));
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }
            
        }

        #region enums
        /// <summary>
        /// Selects which configuration GetDBConfig_ loads. Server, Administration and
        /// ScheduledReports are the values used by the backup and restore steps here.
        /// </summary>
        protected enum Configuration
        {
            Server,
            ServerXml,
            Administration,
            Policy,
            ScheduledReports
        }
        #endregion

        /// <summary>
        /// All three fields are set once by the constructor and are protected so subclasses can use
        /// the same connection info, tracer and column filter visitor.
        /// </summary>
        protected DBInfo dbInfo_;
        protected Tracer tracer_;
        protected IColumnFilterVisitor columnFilterVisitor_;

    }
}
