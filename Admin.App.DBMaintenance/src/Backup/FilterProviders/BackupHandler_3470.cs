/*
 * Backs up and restores one schema generation on top of an inherited handler. Secrets are exported
 * from the server configuration into a password-encrypted file and later imported back, with any
 * key the file lacks generated on import. The backup and restore passes run the base pass first.
 * They then handle the mobile device and license usage tables as extra files in the same temporary
 * folder. Table exports go through TableToXmlFile_ with filter providers that share the column
 * visitor given at construction, so that visitor decides which columns each directory object table
 * contributes.
 */
using System;
using System.IO;
using Caltavex.Common.Secrets;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server.Policy;

namespace Caltavex.Backup.FilterProviders
{
	/// <summary>
	/// Description of Backup version 3470.
	/// </summary>
    public class BackupHandler_3470 : BackupHandler_3460
    {
        #region ctor
        /// <summary>
        /// Uses the ColumnFilterVisitor_3470 column set, whose computer table lists EndpointStatus
        /// where older sets list the Served column.
        /// </summary>
        public BackupHandler_3470( DBInfo dbInfo, Utils.Trace.Tracer tracer )
            : base( dbInfo, tracer, new ColumnFilterVisitor_3470() )
        {

        }
        /// <summary>
        /// Lets a subclass supply its own column set while keeping this class's secrets and table
        /// handling; BackupHandler_3480 passes its visitor through here.
        /// </summary>
        public BackupHandler_3470( DBInfo dbInfo, Utils.Trace.Tracer tracer, IColumnFilterVisitor columnFilterVisitor )
            : base( dbInfo, tracer, columnFilterVisitor )
        { }
        #endregion
        

        /// <summary>
        /// Reads key material from the server configuration held in the database and writes it,
        /// with the serialized connection info, into one file encrypted with the given password.
        /// Entry names here must match those RestoreSecretsFromFile_ reads back; for example, the
        /// configuration value storageInitVector is stored under storageSymIV.
        /// </summary>
        protected override void CreateSecretsFile_(string fileName, string password)
        {
            // Create directories where needed
            string dirName = Path.GetDirectoryName(fileName);
            // Creating the folder first lets File.WriteAllBytes succeed for a path whose parent
            // does not exist yet.
            if (!Directory.Exists(dirName))
            {
                tracer_.Info("Create Directory- {0}", dirName);
                Directory.CreateDirectory(dirName);
            }

            // POST 3.4 handling
            SecretKeys secretKeys = new SecretKeys();
            
            // Create server's dbInfo DPAPI encrypted
            secretKeys["dbInfo"] = XmlUtils.ToString( dbInfo_.ToXml(true).DocumentElement, true );
            
            // Create config file
            DBManager dbMgr = GetDBManager_();
            try
            {
                // The database manager is only needed while the configuration is read; the finally
                // block disposes it whether or not reading succeeds.
                using (IConfiguration cfg = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbMgr, null).Unwrap())
                {
                    // Three names change between configuration and file: policySymKey becomes
                    // policySym, policyRsaConfig becomes policyRsa and eventsRsaConfig becomes
                    // eventsRsa. Each cast throws InvalidCastException if the stored value is not
                    // a string.
                    secretKeys["policySym"] = (string)cfg["policySymKey"];
                    secretKeys["policyRsa"] = (string)cfg["policyRsaConfig"];
                    secretKeys["eventsRsa"] = (string)cfg["eventsRsaConfig"];
                    // POST 3.1 handling
                    secretKeys["storageSymKey"] = (string)cfg["storageSymKey"];
                    secretKeys["storageSymIV"] = (string)cfg["storageInitVector"];
                    // POST 3.2 handling
                    secretKeys["storageSymKey256"] = (string)cfg["storageSymKey256"];
                    // POST 4.0 handling
                    secretKeys["AuthenticationMachineMasterKey"] = (string)cfg["AuthenticationMachineMasterKey"];
                    secretKeys["AuthenticationUserMasterKey"] = (string)cfg["AuthenticationUserMasterKey"];
                    secretKeys["AuthenticationSymKey"] = (string)cfg["AuthenticationSymKey"];

                    // This entry and the cloud storage key after it are the newest in the file.
                    // The cloud key's file name cloudStorageSym256Key differs in word order from
                    // its configuration name cloudStorage256SymKey.
                    secretKeys["secretsExchangeSymKey"] = (string)cfg["secretsExchangeSymKey"];

                    // POST 3.4.6 handling
                    secretKeys["cloudStorageSym256Key"] = (string)cfg["cloudStorage256SymKey"];
                }
            }
            finally
            {
                dbMgr.Dispose();
            }
            // Saving Secret file
            File.WriteAllBytes(fileName, BasicCryptoUtils.PasswordEncrypt(secretKeys.GetBytes(), password));
        }
        
        
        /// <summary>
        /// Decrypts the secrets file with the password and writes its keys into the server
        /// configuration. For each group of keys the file lacks, fresh keys are generated, so a
        /// file from an older server still yields a complete set. Nothing is written to the
        /// configuration until every key has been read or generated.
        /// </summary>
        protected override void RestoreSecretsFromFile_( string fileName, string password )
        {
            // Decryption and parsing of the whole file happen here, before any individual key is
            // looked up.
            SecretKeys secretKeys = new SecretKeys(BasicCryptoUtils.PasswordDecrypt(File.ReadAllBytes(fileName), password));

            // storage encryption key settings
            string storageSymKey = secretKeys["storageSymKey"];
            string storageSymKey256 = secretKeys["storageSymKey256"];
            string cloudStorageSym256Key = secretKeys["cloudStorageSym256Key"];
            string authenticationMachineMasterKey = secretKeys["AuthenticationMachineMasterKey"];
            string authenticationUserMasterKey = secretKeys["AuthenticationUserMasterKey"];
            string authenticationSymKey = secretKeys["AuthenticationSymKey"];
            string secretsExchangeSymKey = secretKeys["secretsExchangeSymKey"];
            // Assigned on both branches below, so it is always set before the configuration write.
            string storageSymKeyIV;
            
            // The IV is taken from the file only when the 128-bit key is present. Otherwise key
            // and IV are generated together, so a stored key is never paired with a fresh IV.
            if (storageSymKey != null)
            {
                // restore server with already existing encryption keys (3.1 version and above)
                storageSymKeyIV = secretKeys["storageSymIV"];
            }
            else
            {
                // restore to 3.0 server without encryption keys, create them
                tracer_.Info("Secret file version < 3.1, create storage encryption key (128)");
                VersionHandlerUtils.GenerateStorageEncryptionKey(out storageSymKey, out storageSymKeyIV);
            }
            // Checked independently of the 128-bit key. For example, a file with a 128-bit key and
            // IV but no 256-bit key keeps the first, gets a new second, and both are later written
            // with the same IV.
            if (storageSymKey256 == null)
            {
                // restore server with 3.1 version and below encryption keys, create the 256 bit key
                tracer_.Info("Secret file version < 3.2, create storage encryption key (256)");
                VersionHandlerUtils.GenerateStorageEncryption256Key(out storageSymKey256);
            }
            // Uses the same generator as the 256-bit storage key, but through a separate call into
            // its own variable.
            if (cloudStorageSym256Key == null)
            {
                // restore server with 3.4.7 version and below encryption keys, create the Cloud Storage 256 bit key
                tracer_.Info("Secret file version < 3.4.7, create cloud storage encryption key (256)");
                VersionHandlerUtils.GenerateStorageEncryption256Key(out cloudStorageSym256Key);
            }
            // Only the machine master key is tested. When it is missing, all three authentication
            // keys are regenerated together; when it is present, the user and symmetric keys are
            // kept exactly as read.
            if (authenticationMachineMasterKey == null)
            {
                // restore server  3.4 version and below encryption keys, create the authentication keys
                tracer_.Info("Secret file version < 3.4, create authentication encryption keys");
                GenerateAuthenticationEncryptionKeys_(out authenticationMachineMasterKey, out authenticationUserMasterKey, out authenticationSymKey);
            }
            // Tested on its own, so a file holding authentication keys but no exchange key gets
            // only this key generated.
            if (secretsExchangeSymKey == null)
            {
                // restore server  3.4 version and below encryption keys, create the secrets exchange key
                tracer_.Info("Secret file version < 3.4, create secrets exchange symmetric key");
                VersionHandlerUtils.GenerateSecretsExchangeEncryptionKey(out secretsExchangeSymKey);
            }
            // Every write to the server configuration happens between acquiring and releasing its
            // modification lock.
            using (IConfiguration cfg = GetDBConfig_(BaseBackupHandler.Configuration.Server))
            {
                cfg.AcquireModificationLock();
                // The policy and events entries are copied straight from the file with no
                // generation step, unlike the keys below them.
                cfg["policySymKey"] = secretKeys["policySym"];
                cfg["policyRsaConfig"] = secretKeys["policyRsa"];
                cfg["eventsRsaConfig"] = secretKeys["eventsRsa"];
                cfg["storageSymKey"] = storageSymKey;
                cfg["storageInitVector"] = storageSymKeyIV;
                cfg["storageSymKey256"] = storageSymKey256;
                // The cloud key goes under its configuration name cloudStorage256SymKey, reversing
                // the name mapping used by CreateSecretsFile_.
                cfg["cloudStorage256SymKey"] = cloudStorageSym256Key;
                cfg["storageInitVector256"] = storageSymKeyIV; //the IV used for both keys is identical
                cfg["AuthenticationMachineMasterKey"] = authenticationMachineMasterKey;
                cfg["AuthenticationUserMasterKey"] = authenticationUserMasterKey;
                cfg["AuthenticationSymKey"] = authenticationSymKey;
                cfg["secretsExchangeSymKey"] = secretsExchangeSymKey;
                cfg.ReleaseModificationLock();
            }
        }
		
        /// <summary>
        /// Produces three keys from three separate GenerateSymmetricKey calls on one algorithm
        /// provider. Each key is Base64 encoded so it can be stored as a configuration string.
        /// </summary>
        private static void GenerateAuthenticationEncryptionKeys_(out string authenMachineKey, out string authenUserKey, out string authenSymKey)
        {
            System.Security.Cryptography.SymmetricAlgorithm encryptionProvider = CryptoUtils.GetAuthenticationSymmetricAlgorithmProvider();
            authenMachineKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey( encryptionProvider ));
            authenUserKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey( encryptionProvider ));
            authenSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey( encryptionProvider ));
        }
        #region Backup

        /// <summary>
        /// Runs the inherited backup first, then writes the mobile device and license usage files
        /// into the same temporary folder. Restore_ reads them back from the same file names in the
        /// same order.
        /// </summary>
        protected override void Backup_( int version, string filePassword, IDBManagerFactory dbMgrFactory, string tempConfigFolder )
        {
            base.Backup_( version, filePassword, dbMgrFactory, tempConfigFolder );
            string mobileDeviceFilePath = Path.Combine(tempConfigFolder, DBConstants.MobileDevicesFileName);
            BackupMobileDevice_(mobileDeviceFilePath, dbMgrFactory);
            string licenseUsageFilePath = Path.Combine(tempConfigFolder, DBConstants.LicenseUsageFileName);
            BackupLicenseUsage_(licenseUsageFilePath, dbMgrFactory);
        }

        /// <summary>
        /// Exports only mobile device rows chosen by NonAuthenticatedDeviceFilterProvider. Any
        /// failure is logged and rethrown as SOperationAbortedException wrapping the original
        /// exception; that exception propagates out of Backup_ before the license usage file is
        /// written.
        /// </summary>
        protected virtual void BackupMobileDevice_( string filePath, IDBManagerFactory dbMgrFactory )
        {
            tracer_.Info("backup mobile device items");
            try
            {
                // Fetch file data
                ISelectFilterProvider[] mobilefilterProviders = new ISelectFilterProvider[]
                {
                    new Caltavex.Backup.FilterProviders.NonAuthenticatedDeviceFilterProvider(dbMgrFactory)
                };
                TableToXmlFile_( "mobiledevices", filePath, mobilefilterProviders, null );
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup mobile device items");
                throw new Utils.Exceptions.SOperationAbortedException(e,
                                                                        Caltavex.Utils.Exceptions.Errors.ERR_BACKUP_RESTORE_FAIL_BACKUP_MOBILE_DEVICES_FILE);
            }
        }

        /// <summary>
        /// No filter providers are passed here, unlike the other tables this class exports. Errors
        /// are logged and wrapped the same way as for mobile devices.
        /// </summary>
        protected virtual void BackupLicenseUsage_(string filePath, IDBManagerFactory dbMgrFactory)
        {
            tracer_.Info("backup license usage table");
            try
            {
                // Fetch file data
                TableToXmlFile_("licenseusage", filePath, null, null);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup license usage table");
                throw new Utils.Exceptions.SOperationAbortedException(e,
                                                                        Caltavex.Utils.Exceptions.Errors.ERR_BACKUP_RESTORE_FAIL_BACKUP_MOBILE_DEVICES_FILE);
            }
        }

        /// <summary>
        /// Replaces the inherited computer export with five filter providers over the computer
        /// table. All five are given the same column visitor, so they agree on the column set; how
        /// their results combine is decided inside TableToXmlFile_.
        /// </summary>
        protected override void BackupComputers_( string filePath, IDBManagerFactory dbMgrFactory )
        {
            tracer_.Info("backup computers");
            try
            {
                // Fetch file data
                IPolicyServerDataSource policyDataSource = new DBPolicyServerDataSource(tracer_.Clone("DBPolicyDataSource"), dbMgrFactory);
                Backend.Server.Reporting.IReportDataSource reportsDataSource = new Backend.Server.Reporting.DBReportDataSource(tracer_.Clone("DBReportDataSource"), dbMgrFactory);
                ISelectFilterProvider[] computerfilterProviders = new ISelectFilterProvider[]
                {
                    new PolicyAssociationsFilterProvider(
                        policyDataSource,
                        Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_COMPUTER,
                        dbMgrFactory, this.columnFilterVisitor_ ),
                    new ReportsAssociationsFilterProvider(
                        reportsDataSource,
                        Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_COMPUTER,
                        dbMgrFactory, this.columnFilterVisitor_ ),
                    new ServedClientsFilterProvider(dbMgrFactory, this.columnFilterVisitor_ ),
                    new SecretExchangeFilterProvider(Common.Domain.DirectoryObject.ObjectType.ET_DIRECTORY_OBJECT_COMPUTER, dbMgrFactory, this.columnFilterVisitor_),
                    new NotSynchedFilterProvider( dbMgrFactory, this.columnFilterVisitor_ )
                };
                TableToXmlFile_( "computers", filePath, computerfilterProviders, null );
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to backup computers");
                // Failures surface with the computer table error code and the original exception
                // as the inner exception.
                throw new Utils.Exceptions.SOperationAbortedException(e,
                                                                        Caltavex.Utils.Exceptions.Errors.ERR_BACKUP_RESTORE_FAIL_BACKUP_COMPUTER_TABLE);
            }
        }

        
        #endregion


        #region Restore
		
        /// <summary>
        /// Mirrors Backup_: the base restore runs first, then the mobile device and license usage
        /// tables are loaded from files of the same names in the temporary folder.
        /// </summary>
        protected override void Restore_(string filePassword, string tempConfigFolder)
        {
            base.Restore_(filePassword, tempConfigFolder);
            // MobileDevices
            string mobileDeviceFilePath = Path.Combine(tempConfigFolder, DBConstants.MobileDevicesFileName);
            RestoreMobileDevice_(mobileDeviceFilePath);
            // LicenseUsage
            string licenseUsageFilePath = Path.Combine(tempConfigFolder, DBConstants.LicenseUsageFileName);
            RestoreLicenseUsage_(licenseUsageFilePath);
        }

        /// <summary>
        /// Loads the mobiledevices table from the XML file written by BackupMobileDevice_.
        /// </summary>
        protected virtual void RestoreMobileDevice_(string filePath)
        {
            RestoreTable_("mobiledevices", filePath);
        }

        /// <summary>
        /// Counterpart of BackupLicenseUsage_, loading the licenseusage table from its file.
        /// </summary>
        protected virtual void RestoreLicenseUsage_(string filePath)
        {
            RestoreTable_("licenseusage", filePath);
        }
        #endregion
    }
}
