/*
 * Wraps another secret store so that secret data is encrypted going in and decrypted coming out,
 * while ids, entity ids and entity types pass through unchanged. Inserts encrypt the data before
 * the inner store sees it and then decrypt the record it returns. Reads decrypt every record.
 * Removals go straight through, since they return only a count.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Secrets;

namespace Caltavex.Backend.Server.Secrets
{
    /// <summary>
    /// Decorates any secret DS and encrypts/decrypts data
    /// </summary>
    public class EncryptedSecretDS : ISecretDS, IDisposable
    {
        /// <summary>
        /// Holds and returns only encrypted data; every record read from it goes through
        /// _DecryptSecret before reaching the caller.
        /// </summary>
        private ISecretDS _innerDS;
        private ISecretEncryptor _encryptor;

        public EncryptedSecretDS(ISecretDS inner, ISecretEncryptor encryptor)
        {
            _innerDS = inner;
            _encryptor = encryptor;
        }

        #region ISecretDS Members

        public Secret InsertSecret(string secretId, string secretData, int? entityId, BoundEntityType entityType, bool removeOldSecrets)
        {
            Secret unencryptedSecret = Secret.EntityBoundSecret(secretId, secretData, entityId, entityType);
            // The encryptor gets the whole entity-bound secret, but only its SecretData is passed
            // on; the id and entity fields come from the method arguments.
            Secret encryptedSecret = _encryptor.Encrypt(unencryptedSecret);

            Secret insertedEncryptedSecret = _innerDS.InsertSecret(secretId, encryptedSecret.SecretData, entityId, entityType, removeOldSecrets);
            // Decrypting the inner store's result gives the caller plaintext back, just as
            // GetSecrets does.
            return _DecryptSecret(insertedEncryptedSecret);
        }

        public ICollection<Secret> GetSecrets(string secretId, int? entityId, BoundEntityType entityType)
        {
            ICollection<Secret> encryptedSecrets = _innerDS.GetSecrets(secretId, entityId, entityType);
            return _DecryptSecrets(encryptedSecrets);
        }

        public ICollection<Secret> GetSecrets(ICollection<string> secretIds, ICollection<int?> entityIds, ICollection<BoundEntityType> entityTypes)
        {
            ICollection<Secret> encryptedSecrets = _innerDS.GetSecrets(secretIds, entityIds, entityTypes);
            return _DecryptSecrets(encryptedSecrets);
        }

        public int RemoveSecrets(string secretId, int? entityId, BoundEntityType entityType)
        {
            return _innerDS.RemoveSecrets(secretId, entityId, entityType);
        }

        public int RemoveAllSecrets(int? entityId, BoundEntityType entityType)
        {
            return _innerDS.RemoveAllSecrets(entityId, entityType);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            ((IDisposable) _encryptor).Dispose();
            ((IDisposable) _innerDS).Dispose();
        }

        #endregion

        #region Private methods

        private ICollection<Secret> _DecryptSecrets(ICollection<Secret> secrets)
        {
            // A fresh list is built, so an empty input yields an empty list and the inner store's
            // collection is left as it was.
            List<Secret> decryptedSecrets = new List<Secret>();
            foreach (Secret encryptedSecret in secrets)
            {
                decryptedSecrets.Add(_DecryptSecret(encryptedSecret));
            }

            return decryptedSecrets;
        }

        private Secret _DecryptSecret(Secret secret)
        {
            // The record is rebuilt with the matching factory so a global secret stays global and
            // a bound one keeps its entity id and type; only SecretData is taken from the
            // decryptor's result.
            if (Secret.IsGlobalSecret(secret))
            {
                return Secret.GlobalSecret(secret.SecretId, _encryptor.Decrypt(secret).SecretData);
            }
            else
            {
                return Secret.EntityBoundSecret(secret.SecretId, _encryptor.Decrypt(secret).SecretData, secret.EntityId, secret.EntityType);
            }
        }

        #endregion
    }
}
