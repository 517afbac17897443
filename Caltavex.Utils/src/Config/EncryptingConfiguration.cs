using System;
using System.Linq;
using System.Security.Cryptography;

namespace Caltavex.Utils.Config
{
    /// <summary>
    /// Keeps some string items of a configuration encrypted: the items named in the key list are
    /// encrypted (AES-256-CBC, authenticated with HMAC-SHA256, keys derived from the secret) when
    /// written and decrypted when read. A stored value without the encryption mark was written
    /// before the item was listed and is read as it is. Reading an encrypted item with a wrong
    /// secret throws <see cref="CryptographicException"/>.
    /// </summary>
    public class EncryptingConfiguration : ConfigurationWrapper
    {
        private const string Mark_ = "$enc1$";
        private static readonly byte[] salt_ = { 0x43, 0x61, 0x6c, 0x74, 0x61, 0x76, 0x65, 0x78, 0x43, 0x6f, 0x6e, 0x66, 0x69, 0x67, 0x31, 0x00 };

        private readonly string[] secretItems_;
        private readonly byte[] encryptionKey_;
        private readonly byte[] macKey_;

        /// <summary>
        /// Wraps <paramref name="config"/>; <paramref name="secretItemKeys"/> lists the names of
        /// the encrypted items separated by '|'.
        /// </summary>
        public EncryptingConfiguration(IConfiguration config, byte[] secret, string secretItemKeys) : base(config)
        {
            secretItems_ = secretItemKeys.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(secret, salt_, 10000))
            {
                encryptionKey_ = derive.GetBytes(32);
                macKey_ = derive.GetBytes(32);
            }
        }

        /// <inheritdoc/>
        public override object this[string itemName]
        {
            get
            {
                object value = base[itemName];
                string text = value as string;
                if (text == null || !secretItems_.Contains(itemName) || !text.StartsWith(Mark_, StringComparison.Ordinal))
                {
                    return value;
                }
                return Decrypt_(Convert.FromBase64String(text.Substring(Mark_.Length)));
            }
            set
            {
                string text = value as string;
                base[itemName] = text != null && secretItems_.Contains(itemName) ? Mark_ + Convert.ToBase64String(Encrypt_(text)) : value;
            }
        }

        private byte[] Encrypt_(string text)
        {
            using (Aes aes = Aes.Create())
            using (HMACSHA256 mac = new HMACSHA256(macKey_))
            {
                aes.Key = encryptionKey_;
                aes.GenerateIV();
                byte[] plain = System.Text.Encoding.UTF8.GetBytes(text);
                byte[] cipher;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }
                byte[] data = aes.IV.Concat(cipher).ToArray();
                return data.Concat(mac.ComputeHash(data)).ToArray();
            }
        }

        private string Decrypt_(byte[] stored)
        {
            using (Aes aes = Aes.Create())
            using (HMACSHA256 mac = new HMACSHA256(macKey_))
            {
                int dataLength = stored.Length - 32;
                if (dataLength < 32 || !mac.ComputeHash(stored, 0, dataLength).SequenceEqual(stored.Skip(dataLength)))
                {
                    throw new CryptographicException("The configuration item can't be decrypted with this secret.");
                }
                aes.Key = encryptionKey_;
                aes.IV = stored.Take(16).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return System.Text.Encoding.UTF8.GetString(decryptor.TransformFinalBlock(stored, 16, dataLength - 16));
                }
            }
        }
    }
}
