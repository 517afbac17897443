using System.Security.Cryptography;

namespace Caltavex.Utils.Crypto
{
    /// <summary>
    /// Gives the AES implementation of the platform.
    /// </summary>
    public static class AesCryptoServiceFactory
    {
        /// <summary>
        /// A new AES algorithm object (256-bit key, CBC, PKCS7 padding).
        /// </summary>
        public static SymmetricAlgorithm GetAesImplementation()
        {
            SymmetricAlgorithm aes = Aes.Create();
            aes.KeySize = 256;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }
    }
}
