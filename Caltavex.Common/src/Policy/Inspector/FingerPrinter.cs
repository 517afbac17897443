using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

using Caltavex.Utils;

namespace Caltavex.Common.Policy.Inspector
{
    /// <summary>
    /// Takes the fingerprints of texts: the text is cut into words (letters and digits, lower
    /// case), each run of <see cref="FingerPrintsConfig.WordsPerFingerprint"/> words is hashed
    /// (the first 8 bytes of its MD5), and the hashes divisible by
    /// <see cref="FingerPrintsConfig.SamplingRate"/> are reported. The same text gives the same
    /// fingerprints wherever it appears, so fingerprints of a document found in other data show
    /// the document's text there.
    /// </summary>
    public class FingerPrinter
    {
        private const int FINGERPRINT_BYTES = 8;

        private readonly FingerPrintsConfig config_;

        /// <summary>Creates a fingerprinter with the settings.</summary>
        public FingerPrinter(FingerPrintsConfig config)
        {
            ArgumentGuard.NotNull(config, "config");
            config_ = config;
        }

        /// <summary>Raised with each fingerprint found in an inspected text.</summary>
        public event EventHandler<byte[]> NewFingerprint;

        /// <summary>Takes the fingerprints of a text, raising <see cref="NewFingerprint"/> for each.</summary>
        public void InspectText(string text)
        {
            List<string> words = SplitWords_(text);
            int size = Math.Max(1, config_.WordsPerFingerprint);
            int sampling = Math.Max(1, config_.SamplingRate);
            using (MD5 md5 = MD5.Create())
            {
                for (int start = 0; start + size <= words.Count; start++)
                {
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(string.Join(" ", words.GetRange(start, size).ToArray())));
                    if (BitConverter.ToUInt64(hash, 0) % (ulong)sampling != 0)
                    {
                        continue;
                    }
                    byte[] fingerprint = new byte[FINGERPRINT_BYTES];
                    Array.Copy(hash, fingerprint, FINGERPRINT_BYTES);
                    EventHandler<byte[]> handler = NewFingerprint;
                    if (handler != null)
                    {
                        handler(this, fingerprint);
                    }
                }
            }
        }

        private static List<string> SplitWords_(string text)
        {
            List<string> words = new List<string>();
            StringBuilder word = new StringBuilder();
            foreach (char c in text + " ")
            {
                if (char.IsLetterOrDigit(c))
                {
                    word.Append(char.ToLowerInvariant(c));
                }
                else if (word.Length > 0)
                {
                    words.Add(word.ToString());
                    word.Length = 0;
                }
            }
            return words;
        }
    }
}
