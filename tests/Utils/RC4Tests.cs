using System.Text;
using Caltavex.Utils.Crypto;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// The server decrypts the agents' event sessions with the client-events algorithm, which must
    /// be RC4 itself (the published test vector: key "Key", text "Plaintext").
    /// </summary>
    public class RC4Tests
    {
        [Fact]
        public void ClientEventsAlgorithmIsRC4()
        {
            System.Security.Cryptography.SymmetricAlgorithm rc4;
            CryptoUtils.GetClientEventsSymmetricProviderFromTLS(out rc4);
            rc4.Key = Encoding.ASCII.GetBytes("Key");

            byte[] encrypted = BasicCryptoUtils.EncryptMessage(Encoding.ASCII.GetBytes("Plaintext"), rc4);

            Assert.Equal("BBF316E8D940AF0AD3", HexEncoding.ToString(encrypted));
            Assert.Equal("Plaintext", Encoding.ASCII.GetString(BasicCryptoUtils.DecryptMessage(encrypted, rc4)));
        }
    }
}
