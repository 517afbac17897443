using System;
using System.Security.Cryptography;

namespace Caltavex.Utils.Crypto
{
    /// <summary>
    /// The RC4 stream cipher, which the client events' sessions are encrypted with (a 128-bit
    /// key). Each encryptor or decryptor starts the key stream anew. RC4 uses no IV; the
    /// 8-byte IV a session carries is kept as the "block" size only.
    /// </summary>
    public sealed class RC4 : SymmetricAlgorithm
    {
        /// <summary>Creates the algorithm with a 128-bit key size.</summary>
        public RC4()
        {
            LegalKeySizesValue = new[] { new KeySizes(8, 2048, 8) };
            LegalBlockSizesValue = new[] { new KeySizes(64, 64, 0) };
            KeySizeValue = 128;
            BlockSizeValue = 64;
            FeedbackSizeValue = 64;
        }

        /// <summary>An encryptor of the key.</summary>
        public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new Transform_(rgbKey);
        }

        /// <summary>A decryptor of the key (the same key stream).</summary>
        public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
        {
            return new Transform_(rgbKey);
        }

        /// <summary>Makes a random key.</summary>
        public override void GenerateKey()
        {
            KeyValue = new byte[KeySizeValue / 8];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) random.GetBytes(KeyValue);
        }

        /// <summary>Makes a random IV.</summary>
        public override void GenerateIV()
        {
            IVValue = new byte[BlockSizeValue / 8];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) random.GetBytes(IVValue);
        }

        private sealed class Transform_ : ICryptoTransform
        {
            private readonly byte[] s_ = new byte[256];
            private int i_;
            private int j_;

            public Transform_(byte[] key)
            {
                for (int i = 0; i < 256; i++) s_[i] = (byte)i;
                for (int i = 0, j = 0; i < 256; i++)
                {
                    j = (j + s_[i] + key[i % key.Length]) & 0xFF;
                    Swap_(i, j);
                }
            }

            public int InputBlockSize { get { return 1; } }
            public int OutputBlockSize { get { return 1; } }
            public bool CanTransformMultipleBlocks { get { return true; } }
            public bool CanReuseTransform { get { return false; } }

            public int TransformBlock(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
            {
                for (int k = 0; k < count; k++)
                {
                    i_ = (i_ + 1) & 0xFF;
                    j_ = (j_ + s_[i_]) & 0xFF;
                    Swap_(i_, j_);
                    output[outputOffset + k] = (byte)(input[inputOffset + k] ^ s_[(s_[i_] + s_[j_]) & 0xFF]);
                }
                return count;
            }

            public byte[] TransformFinalBlock(byte[] input, int inputOffset, int count)
            {
                byte[] output = new byte[count];
                TransformBlock(input, inputOffset, count, output, 0);
                return output;
            }

            public void Dispose()
            {
                Array.Clear(s_, 0, s_.Length);
            }

            private void Swap_(int a, int b)
            {
                byte t = s_[a];
                s_[a] = s_[b];
                s_[b] = t;
            }
        }
    }
}
