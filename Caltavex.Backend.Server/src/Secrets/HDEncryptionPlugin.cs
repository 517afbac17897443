/*
 * Stores and serves machine-bound secrets for the HD encryption feature through a secret data
 * source. Reads look up secrets for the "machineID" parameter. When none exist and generation is
 * requested, a random key is created and inserted. Client inserts arrive RSA-encrypted and
 * Base64-encoded; they are decrypted with a provider borrowed from a pool that is built from
 * configuration in the constructor, and the plaintext is stored as Base64. Removal deletes one
 * secret id when "secretID" is given, otherwise every secret of the entity.
 */
using Caltavex.Common.Secrets;
using System.Collections.Generic;
using System.Security.Cryptography;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;
using System;

namespace Caltavex.Backend.Server.Secrets
{
    /// <summary>
    /// Secret Plugin for the HD Encryption feature.
    /// </summary>
    public class HDEncryptionPlugin : ISecretPlugin
    {
        /// <summary>
        /// Built once by InitializePool_ in the constructor; providers are borrowed and returned
        /// for each decryption.
        /// </summary>
        private RSACryptoServiceProviderPool rsaPool_ = null;
        private readonly RNGCryptoServiceProvider randomBytesGen_ = new RNGCryptoServiceProvider();
        private readonly Tracer tracer_;
        private readonly ISecretDS secretsDataSource_;

        /// <summary>
        /// Byte counts before Base64 encoding: 32 bytes become a 44-character string and 16 bytes
        /// become 24 characters.
        /// </summary>
        private const int MACHINE_KEY_SECRET_LENGTH = 32;
        private const int OTA_SECRET_LENGTH = 16;

        public static class ConfigItems
        {
            public const string Tracer = "tracer";
            public const string EventsRsaConfigString = "eventsRsaConfig";
            public const string RsaPoolSizeInt32 = "rsaPoolSize";
        }

        public HDEncryptionPlugin(ISecretDS secretsDataSource, IDictionary<string, object> config)
        {
            this.secretsDataSource_ = secretsDataSource;
            
            tracer_ = TracerFactory.GetTracer(typeof(HDEncryptionPlugin));
            this.InitializePool_(config);
        }

        public ICollection<Secret> GetSecrets(String secretId, bool generateAndGet, IDictionary<string, object> additionalParams)
        {
            int? machineId;
            BoundEntityType entityType;
            // The entity type is always MACHINE here, and the "machineID" key must be present or
            // the dictionary indexer throws.
            this.DecodeAdditionalParams_(additionalParams, out entityType, out machineId);
            
            ICollection<Secret> foundSecrets = this.secretsDataSource_.GetSecrets(secretId, machineId, entityType);

            if (foundSecrets.Count == 0)
            {
                if (generateAndGet)
                {
                    tracer_.Info("No secret found - generating new one instead (override existing == true)");
                    // This changes the caller's dictionary, because InsertSecretCore_ reads
                    // "overrideExisting" and casts it to bool.
                    additionalParams["overrideExisting"] = true;
                    // The generated secret is added to the collection returned by the data source,
                    // so the result holds that one secret. GenerateSecretBySecretId_ throws for
                    // ids other than OTA and machine key, so nothing is stored for them.
                    foundSecrets.Add(this.InsertSecretCore_(secretId, this.GenerateSecretBySecretId_(secretId), additionalParams));
                }
            }

            return foundSecrets;
        }

        public Secret InsertSecret(String secretId, String secretData, IDictionary<string, object> additionalParams)
        {
            String decryptedSecretData = this.DecryptSecretData_(secretData);
            return this.InsertSecretCore_(secretId, decryptedSecretData, additionalParams);
        }

        public int RemoveSecrets(int? entityId, BoundEntityType entityType, IDictionary<string, object> additionalParams)
        {
            // Uses the entity id and type passed as arguments, not "machineID" from the
            // dictionary.
            if (additionalParams.ContainsKey("secretID"))
            {
                String secretId = (string)additionalParams["secretID"];
                return this.secretsDataSource_.RemoveSecrets(secretId, entityId, entityType);
            }
            else
            {
                return this.secretsDataSource_.RemoveAllSecrets(entityId, entityType);
            }
        }

        #region Private methods

        private Secret InsertSecretCore_(String secretId, String decryptedSecretData, IDictionary<string, object> additionalParams)
        {
            // replace machine secret upgrade id by actual secret id
            if (string.Compare(SecretIds.HDEncryptionMachineKeyUpgrade, secretId, true) == 0)
            {
                secretId = SecretIds.HDEncryptionMachineKey;
            }

            int? machineId;
            BoundEntityType entityType;
            bool overrideExisting;
            // Needs both the "machineID" and "overrideExisting" keys; a missing key or a non-bool
            // value throws before anything is stored.
            this.DecodeAdditionalParams_(additionalParams, out entityType, out machineId, out overrideExisting);

            return this.secretsDataSource_.InsertSecret(secretId, decryptedSecretData, machineId, entityType, overrideExisting);
        }

        private String DecryptSecretData_(String secretDataBase64)
        {
            String decryptedSecretBase64 = String.Empty;
            RSACryptoServiceProvider rsaCryptoProvider = this.rsaPool_.GetProvider();
            if (rsaCryptoProvider == null)
            {
                tracer_.Warning("The crypto provider pool has reached its maximum capacity and cannot provide any RSA providers anymore.");
            }
            try
            {
                byte[] encryptedData = Convert.FromBase64String(secretDataBase64);
                // Passing false selects PKCS#1 v1.5 padding rather than OAEP. The plaintext bytes
                // are re-encoded as Base64, so stored data stays a Base64 string.
                byte[] decryptedData = rsaCryptoProvider.Decrypt(encryptedData, false);
                decryptedSecretBase64 = Convert.ToBase64String(decryptedData);
            }
            finally
            {
                if (rsaCryptoProvider != null)
                {
                    // Returned in finally so the provider goes back to the pool even when Base64
                    // parsing or decryption throws.
                    this.rsaPool_.ReturnProvider(rsaCryptoProvider);
                }
            }
            return decryptedSecretBase64;
        }
        private void InitializePool_(IDictionary<string, object> config)
        {
            // Both config entries are required and must hold an int and a string; otherwise
            // construction fails with a key or cast exception.
            int rsaPoolSize = (int)config[ConfigItems.RsaPoolSizeInt32];
            string eventsRsaConfig = (string)config[ConfigItems.EventsRsaConfigString];
            this.rsaPool_ = CryptoUtils.GetClientEventsRsaCryptoProviderPool(rsaPoolSize, eventsRsaConfig);
        }

        private String GenerateSecretBySecretId_(string secretId)
        {
            String generatedKey = String.Empty;

            tracer_.Info("Generating secret {0}...", secretId);
            // Ids are compared ignoring case; any other id throws before anything is generated or
            // stored.
            if (string.Compare(SecretIds.HDEncryptionOTA, secretId, true) == 0)
            {
                generatedKey = this.GenerateHDEKey_(HDEncryptionPlugin.OTA_SECRET_LENGTH);
            }
            else if (string.Compare(SecretIds.HDEncryptionMachineKey, secretId, true) == 0)
            {
                generatedKey = this.GenerateHDEKey_(HDEncryptionPlugin.MACHINE_KEY_SECRET_LENGTH);
            }
            else
            {
                tracer_.Warning("This secret generation is not implemented yet...");
                throw new ArgumentOutOfRangeException("secretId", String.Format("Unexpected secret id {0}", secretId));
            }

            return generatedKey;
        }

        private void DecodeAdditionalParams_(IDictionary<string, object> additionalParams, out BoundEntityType entityType, out int? entityID)
        {
            // Machine secrets are the sole secrets provided by the HD Encryption plugin.
            entityType = BoundEntityType.MACHINE;
            // Unboxes the stored value; a boxed int or null both work, and other types throw
            // InvalidCastException.
            entityID = (int?)additionalParams["machineID"];
        }

        private void DecodeAdditionalParams_(IDictionary<string, object> additionalParams, out BoundEntityType entityType, out int? entityID, out bool overrideExisting)
        {
            this.DecodeAdditionalParams_(additionalParams, out entityType, out entityID);
            overrideExisting = (bool)additionalParams["overrideExisting"];
        }

        private String GenerateHDEKey_(int keyLength)
        {
            byte[] key = new byte[keyLength];
            // Fills the buffer from the cryptographic random generator that this instance shares
            // across calls.
            this.randomBytesGen_.GetBytes(key);
            return Convert.ToBase64String(key);
        }

        #endregion

    }
}
