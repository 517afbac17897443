/*
 * Compresses a file into a temporary GZip file in the same directory, then has the security layer
 * encrypt it into a shadow file that carries an embedded id. DecryptShadow does the reverse on an
 * in-memory buffer: it reads the encryption header, recovers the symmetric key through RSA,
 * decrypts the payload and can also decompress it. The events public key handle is opened on the
 * first EncryptShadow call and reused by later calls. Dispose or the finalizer closes that handle.
 */
#region Using Directives

using System;
using System.Security.Cryptography;
using Caltavex.Backend.Agent.Controller.SecurityLayer;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;
using Caltavex.Common;

#endregion

namespace Caltavex.Backend.Agent.Controller.Incident
{
    public class ShadowFileCryptor : IDisposable
    {
        /// <summary>
        /// Runs only when Dispose was not called. It passes false because GC.SuppressFinalize makes
        /// no sense from inside a finalizer.
        /// </summary>
        ~ShadowFileCryptor()
        {
            _Dispose(false);
        }

        public ShadowFileCryptor(Tracer tracer)
        {
            _tracer = tracer;
            _secureStorage = SecurityLayerFactory.GetInstance();
        }

        /// <summary>
        /// The header parsed from data gives DataStart, where the ciphertext begins, and DataSize,
        /// the plaintext length. The symmetric key comes from that header, unwrapped with
        /// rsaAlgorithm.
        /// </summary>
        public static byte[] DecryptShadow(byte[] data, RSACryptoServiceProvider rsaAlgorithm, bool uncompress)
        {
            EncryptionData encryptionData = CommonCryptoUtils.GetEncrptionData(data, data.Length);
            SymmetricAlgorithm symmetricAlgorithm = CommonCryptoUtils.GetSymmetricAlgorithm(encryptionData, rsaAlgorithm);
            // Prepare message data buffer for decryption
            byte[] encryptedMessageBin = new byte[data.Length - encryptionData.DataStart];
            // Copies everything after the header. For example, a 1000-byte buffer with DataStart
            // 64 yields 936 bytes of ciphertext.
            Array.Copy(data, encryptionData.DataStart, encryptedMessageBin, 0, encryptedMessageBin.Length);

            byte[] decryptedMessage = BasicCryptoUtils.DecryptMessage(encryptedMessageBin, symmetricAlgorithm);

            byte[] decryptedMessageData = new byte[encryptionData.DataSize];
            // Keeps only the first DataSize bytes of the decrypted output. If the output is
            // shorter than DataSize, Array.Copy throws.
            Array.Copy(decryptedMessage, 0, decryptedMessageData, 0, encryptionData.DataSize);

            if(uncompress)
            {
                return CompressionUtils.DecompressBytes(decryptedMessageData);
            }

            return decryptedMessageData;
        }

        /// <summary>
        /// Gets the shadow id which is stored inside the shadow file after decryption
        /// </summary>
        /// <param name="shadowFilePath">the encrypted shadow file</param>
        /// <returns>the shadow file's guid</returns>
        public static string GetShadowId(string shadowFilePath)
        {
            SecurityLayerWrapper securityLayer = new SecurityLayerWrapper();
            // Decodes the stored id as UTF-16 (Encoding.Unicode), the same encoding EncryptShadow
            // uses to write it.
            return System.Text.Encoding.Unicode.GetString(securityLayer.GetObjectIdFromFile(shadowFilePath));
        }

        /// <summary>
        /// Compress and encrypt fileToEncodePath to encodedShadowPath using the stored EventsPublicKey
        /// </summary>
        /// <param name="guid">The shadow file guid</param>
        public void EncodeShadow(string guid, string fileToEncodePath, string encodedShadowPath, ClientConstants.SSLEncryptionAlgorithms encryptionAlgorithm)
        {
            try
            {
                // Now encrypt the file
                string tmpGzFile = System.IO.Path.Combine(
                                                    System.IO.Path.GetDirectoryName(fileToEncodePath),
                                                    Guid.NewGuid().ToString());
                // The temporary name is a fresh GUID in the source file's directory, so parallel
                // calls do not collide.
                CompressionUtils.CreateGZip(fileToEncodePath, tmpGzFile);
                EncryptShadow(guid, tmpGzFile, encodedShadowPath, encryptionAlgorithm);
                // Delete the temporary compressed file
                try
                {
                    // A failed delete only logs a warning, and the encryption still counts as
                    // successful.
                    System.IO.File.Delete(tmpGzFile);
                }
                catch (Exception exception)
                {
                    _tracer.Warning(exception, "Failed to delete temp compressed file: '{0}'", tmpGzFile);
                }

                _tracer.Info("Successfully encrypted shadow file");
            }
            catch (Exception exception)
            {
                _tracer.Error(exception, "Failed to encrypt shadow file");
                // Any failure in compression or encryption is logged and rethrown. On this path
                // the temporary file is not deleted.
                throw;
            }
        }

        public void EncryptShadow(string guid, string inFilePath, string outFilePath, ClientConstants.SSLEncryptionAlgorithms encryptionAlgorithm)
        {
            // A handle of -1 means the key is not open yet. The first call opens it, and later
            // calls reuse it.
            if (_asymetricKeyHandle == -1)
            {
                _tracer.Debug("ShadowFileCryptor::EncryptShadow - Calling OpenKey in Secure Storage for EventsPublicKey");
                this._asymetricKeyHandle = this._secureStorage.OpenKey(EncryptionKeyIndexes.EventsPublicKey, ClientConstants.SSLEncryptionAlgorithms.Aes256);
                _tracer.Debug("ShadowFileCryptor::EncryptShadow - Called OpenKey in Secure Storage successfully");
            }
            // A standard 36-character GUID string encodes to 72 bytes.
            byte[] idBuffer = System.Text.Encoding.Unicode.GetBytes(guid);

            _tracer.Debug("ShadowFileCryptor::EncryptShadow - Calling EncryptFileWithEmbeddedKeys in Secure Storage");
            // Convert.ToByte throws OverflowException if the id exceeds 255 bytes, which is more
            // than 127 UTF-16 characters.
            this._secureStorage.EncryptFileWithEmbeddedKeys(
                    idBuffer,
                    Convert.ToByte(idBuffer.Length),
                    (int)encryptionAlgorithm,
                    this._asymetricKeyHandle,
                    inFilePath, outFilePath);
            _tracer.Debug("ShadowFileCryptor::EncryptShadow - Called EncryptFileWithEmbeddedKeys in Secure Storage successfully");
        }

        public void Dispose()
        {
            _Dispose(true);
        }
        private void _Dispose(bool supressFinalize)
        {
            // Exceptions from CloseKeyHandle are swallowed so that neither Dispose nor the
            // finalizer throws.
            if (this._asymetricKeyHandle != -1)
            {
                try
                {
                    _tracer.Debug("ShadowFileCryptor::_Dispose - Calling CloseKeyHandle in Secure Storage");
                    this._secureStorage.CloseKeyHandle(this._asymetricKeyHandle);
                    _tracer.Debug("ShadowFileCryptor::_Dispose - Called CloseKeyHandle in Secure Storage successfully");
                }
                catch {}
            }

            if (supressFinalize)
            {
                // Called only on the Dispose path, so the finalizer does not run a second time.
                GC.SuppressFinalize(this);
            }
        }

        private ISecurityLayer _secureStorage;
        private Tracer _tracer;

        /// <summary>
        /// -1 means no key handle is open. _Dispose checks this value.
        /// </summary>
        private int _asymetricKeyHandle = -1; // EventsPublicKey
 }
}
