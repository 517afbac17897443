using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Caltavex.Common.Agent;
using Caltavex.Utils;
using Caltavex.Utils.Crypto;

namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// Reads and unwraps the encryption data of shadow files.
    /// </summary>
    public static class CommonCryptoUtils
    {
        /// <summary>
        /// Reads the <see cref="EncryptedFileShadowHeader"/> at the start of
        /// <paramref name="data"/>; data without the header is described as plain data of
        /// <paramref name="length"/> bytes. The agent compresses shadows before encrypting them.
        /// </summary>
        public static EncryptionData GetEncrptionData(byte[] data, int length)
        {
            EncryptionData result = new EncryptionData();
            result.DataSize = length;
            byte[] mark = Encoding.ASCII.GetBytes(EncryptedFileShadowHeader.FILE_SHADOW_SECURITY_LAYER_WATERMARK);
            if (data == null || length < mark.Length + 2 || Encoding.ASCII.GetString(data, 0, mark.Length) != EncryptedFileShadowHeader.FILE_SHADOW_SECURITY_LAYER_WATERMARK)
            {
                return result;
            }
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data, 0, length)))
            {
                reader.ReadBytes(mark.Length);
                result.Version = reader.ReadByte();
                reader.ReadBytes(reader.ReadByte());
                result.CryptoAlgorithm = reader.ReadInt32();
                result.Key = reader.ReadBytes(reader.ReadInt32());
                result.IV = reader.ReadBytes(reader.ReadInt32());
                result.DataSize = reader.ReadInt64();
                result.DataStart = reader.BaseStream.Position;
            }
            result.CompressionAlgorithm = CompressionUtils.CompressionType.GZip;
            return result;
        }

        /// <summary>
        /// Unwraps the key with the RSA private key; the agent wrote header keys byte-reversed.
        /// </summary>
        public static void DecryptKey(ref EncryptionData encryptionData, RSACryptoServiceProvider rsa)
        {
            encryptionData.Key = UnwrapKey_(encryptionData, rsa);
        }

        /// <summary>
        /// Wraps the plain key with the RSA key, as <see cref="DecryptKey"/> expects it.
        /// </summary>
        public static void EncryptKey(ref EncryptionData encryptionData, RSACryptoServiceProvider rsa)
        {
            byte[] key = (byte[])encryptionData.Key.Clone();
            if (encryptionData.Version > 0)
            {
                Array.Reverse(key);
            }
            encryptionData.Key = rsa.Encrypt(key, false);
        }

        /// <summary>
        /// Returns the AES algorithm of the plain key and IV of <paramref name="encryptionData"/>.
        /// </summary>
        public static SymmetricAlgorithm GetSymmetricAlgorithm(EncryptionData encryptionData)
        {
            SymmetricAlgorithm algorithm = AesCryptoServiceFactory.GetAesImplementation();
            algorithm.Key = encryptionData.Key;
            algorithm.IV = encryptionData.IV;
            return algorithm;
        }

        /// <summary>
        /// Returns the algorithm of data whose key is still RSA wrapped, leaving
        /// <paramref name="encryptionData"/> as it is. The agent pads its chunks with zeros.
        /// </summary>
        public static SymmetricAlgorithm GetSymmetricAlgorithm(EncryptionData encryptionData, RSACryptoServiceProvider rsa)
        {
            SymmetricAlgorithm algorithm = AesCryptoServiceFactory.GetAesImplementation();
            algorithm.Padding = PaddingMode.Zeros;
            algorithm.Key = UnwrapKey_(encryptionData, rsa);
            algorithm.IV = encryptionData.IV;
            return algorithm;
        }

        private static byte[] UnwrapKey_(EncryptionData encryptionData, RSACryptoServiceProvider rsa)
        {
            byte[] key = rsa.Decrypt(encryptionData.Key, false);
            if (encryptionData.Version > 0)
            {
                Array.Reverse(key);
            }
            return key;
        }
    }
}
