/*
 * Backs up the next schema generation, inheriting table backup and restore unchanged and
 * overriding only the secrets export and import. Both its secrets file and its restore leave out
 * the cloud storage key. Everything else follows BackupHandler_3470, including generating any
 * missing key group on restore.
 */
using System;
using System.IO;
using Caltavex.Common.Secrets;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;
using Caltavex.Backend.Server.DB;

namespace Caltavex.Backup.FilterProviders
{
	/// <summary>
	/// Description of Backup version 3480.
	/// </summary>
    public class BackupHandler_3480 : BackupHandler_3470
    {
        #region ctor
        /// <summary>
        /// Keeps the ColumnFilterVisitor_3470 column set, so table exports match the parent
        /// generation.
        /// </summary>
        public BackupHandler_3480( DBInfo dbInfo, Utils.Trace.Tracer tracer )
            : base( dbInfo, tracer, new ColumnFilterVisitor_3470() )
        {

        }
        public BackupHandler_3480( DBInfo dbInfo, Utils.Trace.Tracer tracer, IColumnFilterVisitor columnFilterVisitor )
            : base( dbInfo, tracer, columnFilterVisitor )
        { }
        #endregion

        /// <summary>
        /// Same export as the parent class except that no cloud storage key entry is written. The
        /// file holds the connection info plus the policy, events, storage, authentication and
        /// secrets exchange keys.
        /// </summary>
        protected override void CreateSecretsFile_(string fileName, string password)
        {
            // Create directories where needed
            string dirName = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(dirName))
            {
                tracer_.Info("Create Directory- {0}", dirName);
                Directory.CreateDirectory(dirName);
            }

            // POST 3.4 handling
            SecretKeys secretKeys = new SecretKeys();

            // Create server's dbInfo DPAPI encrypted
            secretKeys["dbInfo"] = XmlUtils.ToString(dbInfo_.ToXml(true).DocumentElement, true);

            // Create config file
            DBManager dbMgr = GetDBManager_();
            // The database manager is disposed in the finally block even when reading the
            // configuration fails.
            try
            {
                using (IConfiguration cfg = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbMgr, null).Unwrap())
                {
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

                    secretKeys["secretsExchangeSymKey"] = (string)cfg["secretsExchangeSymKey"];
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
        /// Decrypts the file with the password and writes its keys to the server configuration,
        /// generating any key group the file lacks. Unlike the parent, it neither reads nor writes
        /// the cloud storage key, so that configuration entry is not touched here.
        /// </summary>
        protected override void RestoreSecretsFromFile_(string fileName, string password)
        {
            SecretKeys secretKeys = new SecretKeys(BasicCryptoUtils.PasswordDecrypt(File.ReadAllBytes(fileName), password));

            // storage encryption key settings
            string storageSymKey = secretKeys["storageSymKey"];
            string storageSymKey256 = secretKeys["storageSymKey256"];

            string authenticationMachineMasterKey = secretKeys["AuthenticationMachineMasterKey"];
            string authenticationUserMasterKey = secretKeys["AuthenticationUserMasterKey"];
            string authenticationSymKey = secretKeys["AuthenticationSymKey"];
            string secretsExchangeSymKey = secretKeys["secretsExchangeSymKey"];

            string storageSymKeyIV;

            // With a stored 128-bit key, the IV comes from the file; without one, key and IV are
            // generated as a pair.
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
            // For example, a file holding a 128-bit key and IV but no 256-bit key keeps both,
            // gains a new 256-bit key, and has its IV written for both storage keys.
            if (storageSymKey256 == null)
            {
                // restore server with 3.1 version and below encryption keys, create the 256 bit key
                tracer_.Info("Secret file version < 3.2, create storage encryption key (256)");
                VersionHandlerUtils.GenerateStorageEncryption256Key(out storageSymKey256);
            }
            // Only the machine master key is checked. When it is missing, all three authentication
            // keys are regenerated together, replacing any user or symmetric key that was read.
            if (authenticationMachineMasterKey == null)
            {
                // restore server  3.4 version and below encryption keys, create the authentication keys
                tracer_.Info("Secret file version < 3.4, create authentication encryption keys");
                GenerateAuthenticationEncryptionKeys_(out authenticationMachineMasterKey, out authenticationUserMasterKey, out authenticationSymKey);
            }
            // Tested on its own, so only this key is generated when the file already has
            // authentication keys.
            if (secretsExchangeSymKey == null)
            {
                // restore server  3.4 version and below encryption keys, create the secerts exchange key
                tracer_.Info("Secret file version < 3.4, create secrets exchange symmetric key");
                VersionHandlerUtils.GenerateSecretsExchangeEncryptionKey(out secretsExchangeSymKey);
            }
            // All writes sit between the configuration's acquire and release of its modification
            // lock.
            using (IConfiguration cfg = GetDBConfig_(BaseBackupHandler.Configuration.Server))
            {
                cfg.AcquireModificationLock();
                cfg["policySymKey"] = secretKeys["policySym"];
                cfg["policyRsaConfig"] = secretKeys["policyRsa"];
                cfg["eventsRsaConfig"] = secretKeys["eventsRsa"];
                cfg["storageSymKey"] = storageSymKey;
                cfg["storageInitVector"] = storageSymKeyIV;
                cfg["storageSymKey256"] = storageSymKey256;
                cfg["storageInitVector256"] = storageSymKeyIV;  //the IV used for both keys is identical
                cfg["AuthenticationMachineMasterKey"] = authenticationMachineMasterKey;
                cfg["AuthenticationUserMasterKey"] = authenticationUserMasterKey;
                cfg["AuthenticationSymKey"] = authenticationSymKey;
                cfg["secretsExchangeSymKey"] = secretsExchangeSymKey;
                cfg.ReleaseModificationLock();
            }
        }

        /// <summary>
        /// The parent's helper of the same name is private and cannot be called from here. This one
        /// does the same work: three Base64-encoded keys from three GenerateSymmetricKey calls on
        /// one provider.
        /// </summary>
        private static void GenerateAuthenticationEncryptionKeys_(out string authenMachineKey, out string authenUserKey, out string authenSymKey)
        {
            System.Security.Cryptography.SymmetricAlgorithm encryptionProvider = CryptoUtils.GetAuthenticationSymmetricAlgorithmProvider();
            authenMachineKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(encryptionProvider));
            authenUserKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(encryptionProvider));
            authenSymKey = Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(encryptionProvider));
        }
    }
}
