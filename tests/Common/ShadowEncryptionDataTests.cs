using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Caltavex.Common.Agent;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.Crypto;
using Xunit;

namespace Caltavex.Tests.Common
{
    /// <summary>
    /// The server reads the header of a shadow the agent encrypted with embedded keys and
    /// decrypts its data with the server's RSA key, as the agent's shadow cryptor does.
    /// </summary>
    public class ShadowEncryptionDataTests
    {
        [Fact]
        public void HeaderOfAgentShadowGivesKeyAndDataThatDecrypt()
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            using (SymmetricAlgorithm aes = AesCryptoServiceFactory.GetAesImplementation())
            {
                aes.Padding = PaddingMode.Zeros;
                aes.GenerateKey();
                aes.IV = new byte[16];
                byte[] plain = Encoding.ASCII.GetBytes("shadowed file content");
                byte[] reversedKey = (byte[])aes.Key.Clone();
                Array.Reverse(reversedKey);
                byte[] wrappedKey = rsa.Encrypt(reversedKey, false);
                byte[] id = Encoding.Unicode.GetBytes("guid");

                // The layout the agent's security layer writes.
                MemoryStream file = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(file);
                writer.Write(Encoding.ASCII.GetBytes(EncryptedFileShadowHeader.FILE_SHADOW_SECURITY_LAYER_WATERMARK));
                writer.Write((byte)EncryptedFileShadowHeader.FILE_SHADOW_SECURITY_LAYER_VERSION);
                writer.Write((byte)id.Length);
                writer.Write(id);
                writer.Write(7);
                writer.Write(wrappedKey.Length);
                writer.Write(wrappedKey);
                writer.Write(aes.IV.Length);
                writer.Write(aes.IV);
                writer.Write((long)plain.Length);
                long dataStart = file.Position;
                writer.Write(BasicCryptoUtils.EncryptMessage(plain, aes));
                byte[] data = file.ToArray();

                EncryptionData encryptionData = CommonCryptoUtils.GetEncrptionData(data, data.Length);
                Assert.Equal(dataStart, encryptionData.DataStart);
                Assert.Equal(plain.Length, encryptionData.DataSize);
                Assert.Equal(7, encryptionData.CryptoAlgorithm);

                SymmetricAlgorithm fromHeader = CommonCryptoUtils.GetSymmetricAlgorithm(encryptionData, rsa);
                byte[] decrypted = BasicCryptoUtils.DecryptMessage(data, (int)dataStart, data.Length - (int)dataStart, fromHeader);
                Assert.Equal(plain, new ArraySegment<byte>(decrypted, 0, plain.Length));
                // The agent's own cryptor gives back the data of the same shadow.
                Assert.Equal(plain, Caltavex.Backend.Agent.Controller.Incident.ShadowFileCryptor.DecryptShadow(data, rsa, false));

                CommonCryptoUtils.DecryptKey(ref encryptionData, rsa);
                Assert.Equal(aes.Key, encryptionData.Key);
                CommonCryptoUtils.EncryptKey(ref encryptionData, rsa);
                CommonCryptoUtils.DecryptKey(ref encryptionData, rsa);
                Assert.Equal(aes.Key, encryptionData.Key);
            }
        }

        [Fact]
        public void DataWithoutHeaderIsPlain()
        {
            EncryptionData encryptionData = CommonCryptoUtils.GetEncrptionData(new byte[] { 1, 2, 3 }, 3);

            Assert.Equal(EncryptionAlgorithms.Null, encryptionData.CryptoAlgorithm);
            Assert.Equal(0, encryptionData.DataStart);
            Assert.Equal(3, encryptionData.DataSize);
        }
    }
}
