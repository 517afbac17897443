/*
 * Encrypts and decrypts the data of a Secret with a symmetric algorithm whose key and IV are
 * derived from a byte array given at construction. Encrypt turns the text into UTF-16 bytes,
 * encrypts them and stores the result as Base64 text; Decrypt reverses each step. Id, entity id
 * and entity type are copied unchanged. Each call gets a fresh provider from GetCryptoProvider_,
 * so the key and IV depend only on the stored secret text.
 */
using System;
using Caltavex.Common.Secrets;
using Caltavex.Utils.Crypto;
using Caltavex.Utils;
using System.Security.Cryptography;

namespace Caltavex.Backend.Server.Secrets
{
    /// <summary>
    /// Default ISecretEncryptor implementation
    /// </summary>
    public class DefaultSecretEncryptor : ISecretEncryptor, IDisposable
    {
        #region Private members

        private static readonly byte[] _SALT = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// Holds the constructor's bytes as Base64, used as the password text for key derivation.
        /// </summary>
        private string secretBase64Str_;

        #endregion

        #region Constructor

        /// <summary>
        /// DefaultSecretEncryptor Constructor
        /// </summary>
        /// <param name="encryptorSecret">encryptorSecret</param>
        public DefaultSecretEncryptor(byte[] encryptorSecret)
        {
            ArgumentGuard.NotNullOrEmpty(encryptorSecret, "encryptorSecret");
            this.secretBase64Str_ = Convert.ToBase64String(encryptorSecret);
        }

        #endregion

        #region ISecretEncryptor Members

        /// <summary>
        /// A null secret gives null. Otherwise the result is a new Secret whose data is the Base64
        /// of the encrypted UTF-16 bytes.
        /// </summary>
        public Secret Encrypt(Secret secret)
        {
            if (secret == null)
            {
                return null;
            }

            byte[] messageSource = System.Text.Encoding.Unicode.GetBytes(secret.SecretData);
            SymmetricAlgorithm cryptoProvider = GetCryptoProvider_();
            byte[] encryptedMessage = BasicCryptoUtils.EncryptMessage(messageSource, cryptoProvider);
            
            return Secret.EntityBoundSecret(secret.SecretId, Convert.ToBase64String(encryptedMessage), secret.EntityId, secret.EntityType);
        }

        public Secret Decrypt(Secret encryptedSecret)
        {
            if (encryptedSecret == null)
            {
                return null;
            }
            
            // Expects the Base64 produced by Encrypt; other text makes Convert.FromBase64String
            // throw a FormatException.
            byte[] messageSource = Convert.FromBase64String(encryptedSecret.SecretData);
            SymmetricAlgorithm cryptoProvider = GetCryptoProvider_();
            byte[] encryptedMessage = BasicCryptoUtils.DecryptMessage(messageSource, cryptoProvider);

            // The bytes are decoded as UTF-16 to match the encoding Encrypt used.
            return Secret.EntityBoundSecret(encryptedSecret.SecretId, System.Text.Encoding.Unicode.GetString(encryptedMessage),
                encryptedSecret.EntityId, encryptedSecret.EntityType);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region Private methods
        
        /// <summary>
        /// Key and IV are set only when the provider call reports true; otherwise the provider it
        /// returned is passed on untouched.
        /// </summary>
        private SymmetricAlgorithm GetCryptoProvider_()
        {
            SymmetricAlgorithm cryptoProvider;
            if (CryptoUtils.GetSecretSymmetricAlgorithmProviderFromTLS(out cryptoProvider))
            {
                PasswordDeriveBytes passwordDeriveBytes = new PasswordDeriveBytes(secretBase64Str_, _SALT);
                // The sizes come from the algorithm: a 256-bit key takes 32 bytes, and a 128-bit
                // block gives a 16-byte IV. The IV is read after the key from the same instance,
                // so swapping these two calls changes both values, and data encrypted before would
                // no longer decrypt.
                cryptoProvider.Key = passwordDeriveBytes.GetBytes(cryptoProvider.KeySize / 8);
                cryptoProvider.IV = passwordDeriveBytes.GetBytes(cryptoProvider.BlockSize / 8);
            }

            return cryptoProvider;
        }

        #endregion
    }
}
