using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Caltavex.Utils.Crypto
{
    /// <summary>
    /// Basic cryptography: hashes, symmetric encryption, RSA keys and signatures, and
    /// password-encrypted blocks.
    /// </summary>
    public static class BasicCryptoUtils
    {
        private const int SALT_SIZE_ = 16;
        private const int ITERATIONS_ = 10000;
        private const string PASSWORD_CHARS_ = "abcdefghijkmnopqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        #region Hashes

        /// <summary>
        /// SHA-1 hash of the data.
        /// </summary>
        public static byte[] ComputeHash(byte[] data)
        {
            using (SHA1 sha = SHA1.Create()) return sha.ComputeHash(data);
        }

        /// <summary>
        /// SHA-1 hash of the UTF-8 text, as Base64.
        /// </summary>
        public static string ComputeHash64(string text)
        {
            return Convert.ToBase64String(ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// SHA-1 hash over the concatenation of the given hashes (null entries count as empty).
        /// </summary>
        public static byte[] ComputeCombinedHash(byte[][] hashes)
        {
            using (SHA1 sha = SHA1.Create())
            {
                foreach (byte[] hash in hashes)
                {
                    byte[] part = hash ?? new byte[0];
                    sha.TransformBlock(part, 0, part.Length, null, 0);
                }
                sha.TransformFinalBlock(new byte[0], 0, 0);
                return sha.Hash;
            }
        }

        /// <summary>
        /// SHA-256 hash of the UTF-8 text, as Base64.
        /// </summary>
        public static string ComputeSHA256Hash(string text)
        {
            using (SHA256 sha = SHA256.Create()) return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// MD5 hash of the UTF-8 text, as upper-case hex.
        /// </summary>
        public static string ComputeMD5Hash(string text)
        {
            using (MD5 md5 = MD5.Create()) return HexEncoding.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// The digest a password is compared by: SHA-256 of its UTF-8 text, as Base64.
        /// </summary>
        public static string GetPasswordHash64(string password)
        {
            return ComputeSHA256Hash(password);
        }

        #endregion

        #region Symmetric encryption

        /// <summary>
        /// Makes the algorithm generate a new key and returns it.
        /// </summary>
        public static byte[] GenerateSymmetricKey(SymmetricAlgorithm algorithm)
        {
            algorithm.GenerateKey();
            return algorithm.Key;
        }

        /// <summary>
        /// Makes the algorithm generate a new IV and returns it.
        /// </summary>
        public static byte[] GenerateSymmetricIV(SymmetricAlgorithm algorithm)
        {
            algorithm.GenerateIV();
            return algorithm.IV;
        }

        /// <summary>
        /// Encrypts with the algorithm's key and IV.
        /// </summary>
        public static byte[] EncryptMessage(byte[] message, SymmetricAlgorithm algorithm)
        {
            using (ICryptoTransform encryptor = algorithm.CreateEncryptor()) return Transform_(message, 0, message.Length, encryptor);
        }

        /// <summary>
        /// Decrypts with the algorithm's key and IV.
        /// </summary>
        public static byte[] DecryptMessage(byte[] message, SymmetricAlgorithm algorithm)
        {
            return DecryptMessage(message, 0, message.Length, algorithm);
        }

        /// <summary>
        /// Decrypts <paramref name="count"/> bytes of the buffer from <paramref name="offset"/>
        /// with the algorithm's key and IV.
        /// </summary>
        public static byte[] DecryptMessage(byte[] buffer, int offset, int count, SymmetricAlgorithm algorithm)
        {
            using (ICryptoTransform decryptor = algorithm.CreateDecryptor()) return Transform_(buffer, offset, count, decryptor);
        }

        /// <summary>
        /// A stream that encrypts what is written to it into <paramref name="output"/>.
        /// </summary>
        public static Stream GetEncryptionStream(Stream output, SymmetricAlgorithm algorithm)
        {
            return new CryptoStream(output, algorithm.CreateEncryptor(), CryptoStreamMode.Write);
        }

        /// <summary>
        /// A stream that decrypts what is written to it into <paramref name="output"/>.
        /// </summary>
        public static Stream GetDecryptionStream(Stream output, SymmetricAlgorithm algorithm)
        {
            return new CryptoStream(output, algorithm.CreateDecryptor(), CryptoStreamMode.Write);
        }

        /// <summary>
        /// Encrypts data with a key derived from the password by the default algorithm.
        /// </summary>
        public static byte[] PasswordEncrypt(byte[] data, string password)
        {
            return PasswordEncrypt(data, password, AlgorithmId.Default);
        }

        /// <summary>
        /// Encrypts data with a key derived from the password. The block starts with the algorithm,
        /// the salt and the IV, so <see cref="PasswordDecrypt"/> needs only the password.
        /// </summary>
        public static byte[] PasswordEncrypt(byte[] data, string password, AlgorithmId algorithmId)
        {
            if (algorithmId == AlgorithmId.Default) algorithmId = AlgorithmId.Aes128_Sha256;
            byte[] salt = new byte[SALT_SIZE_];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) random.GetBytes(salt);
            using (SymmetricAlgorithm algorithm = CreatePasswordAlgorithm_(algorithmId, password, salt))
            {
                algorithm.GenerateIV();
                using (MemoryStream block = new MemoryStream())
                {
                    block.WriteByte((byte)algorithmId);
                    block.Write(salt, 0, salt.Length);
                    block.Write(algorithm.IV, 0, algorithm.IV.Length);
                    byte[] encrypted = EncryptMessage(data, algorithm);
                    block.Write(encrypted, 0, encrypted.Length);
                    return block.ToArray();
                }
            }
        }

        /// <summary>
        /// Decrypts a block written by <see cref="PasswordEncrypt(byte[], string, AlgorithmId)"/>.
        /// </summary>
        /// <exception cref="CryptographicException">A wrong password or a damaged block.</exception>
        public static byte[] PasswordDecrypt(byte[] data, string password)
        {
            if (data == null || data.Length < 1 + SALT_SIZE_) throw new CryptographicException("The encrypted block is too short");
            AlgorithmId algorithmId = (AlgorithmId)data[0];
            byte[] salt = new byte[SALT_SIZE_];
            Array.Copy(data, 1, salt, 0, SALT_SIZE_);
            using (SymmetricAlgorithm algorithm = CreatePasswordAlgorithm_(algorithmId, password, salt))
            {
                int ivSize = algorithm.BlockSize / 8;
                int offset = 1 + SALT_SIZE_ + ivSize;
                if (data.Length < offset) throw new CryptographicException("The encrypted block is too short");
                byte[] iv = new byte[ivSize];
                Array.Copy(data, 1 + SALT_SIZE_, iv, 0, ivSize);
                algorithm.IV = iv;
                byte[] encrypted = new byte[data.Length - offset];
                Array.Copy(data, offset, encrypted, 0, encrypted.Length);
                return DecryptMessage(encrypted, algorithm);
            }
        }

        /// <summary>
        /// A random password of letters and digits (easily confused ones left out).
        /// </summary>
        public static string GenerateRandomPassword(int length)
        {
            byte[] random = new byte[length];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create()) generator.GetBytes(random);
            StringBuilder password = new StringBuilder(length);
            foreach (byte b in random) password.Append(PASSWORD_CHARS_[b % PASSWORD_CHARS_.Length]);
            return password.ToString();
        }

        #endregion

        #region RSA

        /// <summary>
        /// Makes the provider generate a new key pair and returns it as XML, private and public.
        /// </summary>
        public static void GenerateRsaKeys(RSACryptoServiceProvider provider, out string privateKeyXml, out string publicKeyXml)
        {
            // A provider whose key is never persisted gets a fresh pair on first export.
            provider.PersistKeyInCsp = false;
            privateKeyXml = provider.ToXmlString(true);
            publicKeyXml = provider.ToXmlString(false);
        }

        /// <summary>
        /// The public half, as XML, of an RSA key given as XML.
        /// </summary>
        public static string GetPublicRsaKey(string keyXml)
        {
            using (RSACryptoServiceProvider provider = CryptoUtils.CreateRsaProvider())
            {
                provider.FromXmlString(keyXml);
                return provider.ToXmlString(false);
            }
        }

        /// <summary>
        /// The public parameters of an RSA key given as XML.
        /// </summary>
        public static RSAParameters GetPublicRsaKeyParams(string keyXml)
        {
            using (RSACryptoServiceProvider provider = CryptoUtils.CreateRsaProvider())
            {
                provider.FromXmlString(keyXml);
                return provider.ExportParameters(false);
            }
        }

        /// <summary>
        /// RSA signature of the message over its SHA-1 hash.
        /// </summary>
        public static byte[] SignMessage(byte[] message, RSACryptoServiceProvider provider)
        {
            return provider.SignData(message, CryptoConfig.MapNameToOID("SHA1"));
        }

        /// <summary>
        /// RSA signature of the message over its MD5 hash.
        /// </summary>
        public static byte[] SignMessageMD5(byte[] message, RSACryptoServiceProvider provider)
        {
            return provider.SignData(message, CryptoConfig.MapNameToOID("MD5"));
        }

        /// <summary>
        /// True when the signature is the provider key's RSA signature of the data over SHA-1.
        /// </summary>
        public static bool IsValidSHA1Signature(RSACryptoServiceProvider provider, byte[] data, byte[] signature)
        {
            return signature != null && provider.VerifyData(data, CryptoConfig.MapNameToOID("SHA1"), signature);
        }

        /// <summary>
        /// Encrypts the UTF-8 text with the certificate's public RSA key; the result is Base64.
        /// </summary>
        public static string EncryptWithCert(string value, X509Certificate2 certificate)
        {
            RSA rsa = (RSA)certificate.PublicKey.Key;
            return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(value), RSAEncryptionPadding.Pkcs1));
        }

        #endregion

        private static byte[] Transform_(byte[] data, int offset, int count, ICryptoTransform transform)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (CryptoStream stream = new CryptoStream(output, transform, CryptoStreamMode.Write))
                {
                    stream.Write(data, offset, count);
                }
                return output.ToArray();
            }
        }

        private static SymmetricAlgorithm CreatePasswordAlgorithm_(AlgorithmId algorithmId, string password, byte[] salt)
        {
            SymmetricAlgorithm algorithm;
            switch (algorithmId)
            {
                case AlgorithmId.MD5:
                    algorithm = Aes.Create();
                    using (MD5 md5 = MD5.Create()) algorithm.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(password));
                    break;
                case AlgorithmId.Rijndael256:
                    algorithm = Rijndael.Create();
                    using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, salt, ITERATIONS_)) algorithm.Key = derive.GetBytes(32);
                    break;
                case AlgorithmId.Aes128CbcIv:
                    algorithm = Aes.Create();
                    using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, salt, ITERATIONS_)) algorithm.Key = derive.GetBytes(16);
                    break;
                case AlgorithmId.Aes128_Sha256:
                    algorithm = Aes.Create();
                    using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, salt, ITERATIONS_, HashAlgorithmName.SHA256)) algorithm.Key = derive.GetBytes(16);
                    break;
                default:
                    throw new CryptographicException(string.Format("'{0}' is not a password encryption algorithm", algorithmId));
            }
            algorithm.Mode = CipherMode.CBC;
            algorithm.Padding = PaddingMode.PKCS7;
            return algorithm;
        }
    }
}
