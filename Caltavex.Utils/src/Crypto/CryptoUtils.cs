using System;
using System.Security.Cryptography;
using System.Text;

namespace Caltavex.Utils.Crypto
{
    /// <summary>
    /// The algorithms each kind of product data is protected with: policies (AES-256 and RSA-2048
    /// signatures), client events (RC4 session keys under RSA-2048), storage (AES-128 and
    /// AES-256), authentication (Rijndael-256) and secrets exchange (AES-256). The providers come
    /// without keys; the caller sets them. The "FromTLS" variants hand out one provider per thread.
    /// </summary>
    public static class CryptoUtils
    {
        private const int RSA_KEY_SIZE_ = 2048;
        private const int OTP_SEED_SIZE_ = 20;

        [ThreadStatic] private static SymmetricAlgorithm policySymmetric_;
        [ThreadStatic] private static SymmetricAlgorithm authenticationSymmetric_;
        [ThreadStatic] private static SymmetricAlgorithm secretSymmetric_;
        [ThreadStatic] private static SymmetricAlgorithm clientEventsSymmetric_;

        /// <summary>An RSA-2048 provider for signing and checking policies.</summary>
        public static RSACryptoServiceProvider GetPolicyRsaCryptoProvider()
        {
            return CreateRsaProvider();
        }

        /// <summary>An RSA-2048 provider for the client events' session keys.</summary>
        public static RSACryptoServiceProvider GetClientEventsRsaCryptoProvider()
        {
            return CreateRsaProvider();
        }

        /// <summary>A pool of client-events RSA providers loaded with the key given as XML.</summary>
        public static RSACryptoServiceProviderPool GetClientEventsRsaCryptoProviderPool(int poolSize, string rsaKeyXml)
        {
            return new RSACryptoServiceProviderPool(poolSize, rsaKeyXml);
        }

        /// <summary>The AES-256 algorithm policies are encrypted with.</summary>
        public static SymmetricAlgorithm GetPolicySymmetricAlgorithmProvider()
        {
            return AesCryptoServiceFactory.GetAesImplementation();
        }

        /// <summary>The AES-128 algorithm of storage encryption.</summary>
        public static SymmetricAlgorithm GetStorageSymmetricAlgorithmProvider128()
        {
            SymmetricAlgorithm aes = AesCryptoServiceFactory.GetAesImplementation();
            aes.KeySize = 128;
            return aes;
        }

        /// <summary>The AES-256 algorithm of the additional storage encryption.</summary>
        public static SymmetricAlgorithm GetStorageSymmetricAlgorithmProvider256()
        {
            return AesCryptoServiceFactory.GetAesImplementation();
        }

        /// <summary>The Rijndael algorithm (256-bit key, 128-bit block) of authentication data.</summary>
        public static SymmetricAlgorithm GetAuthenticationSymmetricAlgorithmProvider()
        {
            SymmetricAlgorithm rijndael = Rijndael.Create();
            rijndael.KeySize = 256;
            rijndael.BlockSize = 128;
            rijndael.Mode = CipherMode.CBC;
            rijndael.Padding = PaddingMode.PKCS7;
            return rijndael;
        }

        /// <summary>The AES-256 algorithm secrets are exchanged with.</summary>
        public static SymmetricAlgorithm GetSecretsExchangeSymmetricAlgorithmProvider()
        {
            return AesCryptoServiceFactory.GetAesImplementation();
        }

        /// <summary>
        /// This thread's policy algorithm; true when it was just made (its key is still unset).
        /// </summary>
        public static bool GetPolicySymmetricAlgorithmProviderFromTLS(out SymmetricAlgorithm algorithm)
        {
            return FromTls_(ref policySymmetric_, GetPolicySymmetricAlgorithmProvider, out algorithm);
        }

        /// <summary>
        /// This thread's authentication algorithm; true when it was just made.
        /// </summary>
        public static bool GetAuthenticationSymmetricAlgorithmProviderFromTLS(out SymmetricAlgorithm algorithm)
        {
            return FromTls_(ref authenticationSymmetric_, GetAuthenticationSymmetricAlgorithmProvider, out algorithm);
        }

        /// <summary>
        /// This thread's algorithm for stored secrets (AES-256); true when it was just made.
        /// </summary>
        public static bool GetSecretSymmetricAlgorithmProviderFromTLS(out SymmetricAlgorithm algorithm)
        {
            return FromTls_(ref secretSymmetric_, AesCryptoServiceFactory.GetAesImplementation, out algorithm);
        }

        /// <summary>
        /// This thread's algorithm for client events' data (RC4, the agents' session cipher, whose
        /// sessions carry an 8-byte IV); true when it was just made.
        /// </summary>
        public static bool GetClientEventsSymmetricProviderFromTLS(out SymmetricAlgorithm algorithm)
        {
            return FromTls_(ref clientEventsSymmetric_, () => new RC4(), out algorithm);
        }

        /// <summary>
        /// Splits an encrypted policy payload, laid out as | IV | encrypted data |.
        /// </summary>
        public static void DecomposePolicyPayload(byte[] payload, out byte[] data, out byte[] iv)
        {
            Decompose_(payload, out data, out iv);
        }

        /// <summary>
        /// Splits an encrypted definition, laid out as | IV | encrypted data |.
        /// </summary>
        public static void DecomposeDefinition(byte[] definition, out byte[] data, out byte[] iv)
        {
            Decompose_(definition, out data, out iv);
        }

        /// <summary>
        /// SHA-256 of the UTF-8 text, as Base64 (how passwords are stored).
        /// </summary>
        public static string GetHashedValue(string value)
        {
            return BasicCryptoUtils.ComputeSHA256Hash(value);
        }

        /// <summary>
        /// MD5 of the UTF-8 text, as Base64 (how older versions stored passwords).
        /// </summary>
        public static string GetHashedMD5Value(string value)
        {
            using (MD5 md5 = MD5.Create()) return Convert.ToBase64String(md5.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }

        /// <summary>
        /// A random seed for a one-time-password sequence.
        /// </summary>
        public static byte[] GetRandomOTPSeed()
        {
            byte[] seed = new byte[OTP_SEED_SIZE_];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) random.GetBytes(seed);
            return seed;
        }

        /// <summary>
        /// The one-time password at a position of a hash chain: SHA-1 applied
        /// <paramref name="sequenceIndex"/> times to the seed, so each password is the hash of the
        /// next one in issue order.
        /// </summary>
        public static byte[] GetHashedOTP(byte[] seed, int sequenceIndex)
        {
            byte[] value = seed;
            using (SHA1 sha = SHA1.Create())
            {
                for (int i = 0; i < sequenceIndex; i++) value = sha.ComputeHash(value);
            }
            return value;
        }

        internal static RSACryptoServiceProvider CreateRsaProvider()
        {
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider(RSA_KEY_SIZE_);
            provider.PersistKeyInCsp = false;
            return provider;
        }

        private static bool FromTls_(ref SymmetricAlgorithm slot, Func<SymmetricAlgorithm> create, out SymmetricAlgorithm algorithm)
        {
            bool created = slot == null;
            if (created) slot = create();
            algorithm = slot;
            return created;
        }

        private static void Decompose_(byte[] payload, out byte[] data, out byte[] iv)
        {
            int ivSize;
            using (SymmetricAlgorithm aes = AesCryptoServiceFactory.GetAesImplementation()) ivSize = aes.BlockSize / 8;
            if (payload == null || payload.Length < ivSize) throw new CryptographicException("The encrypted payload is too short");
            iv = new byte[ivSize];
            data = new byte[payload.Length - ivSize];
            Array.Copy(payload, 0, iv, 0, ivSize);
            Array.Copy(payload, ivSize, data, 0, data.Length);
        }
    }
}
