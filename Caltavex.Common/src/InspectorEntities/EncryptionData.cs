using System;
using Caltavex.Utils;

namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// How stored shadow data is encrypted and compressed, and where in the stored bytes it
    /// starts. A new instance describes plain, uncompressed data starting at 0.
    /// </summary>
    [Serializable]
    public class EncryptionData
    {
        /// <summary>
        /// Describes plain, uncompressed data.
        /// </summary>
        public EncryptionData()
        {
            CryptoAlgorithm = EncryptionAlgorithms.Null;
            CompressionAlgorithm = CompressionUtils.CompressionType.None;
        }

        /// <summary>One of <see cref="EncryptionAlgorithms"/>, or the agent's algorithm id.</summary>
        public int CryptoAlgorithm { get; set; }

        /// <summary>The symmetric key; RSA wrapped until <see cref="CommonCryptoUtils.DecryptKey"/>.</summary>
        public byte[] Key { get; set; }

        /// <summary>The initialisation vector.</summary>
        public byte[] IV { get; set; }

        /// <summary>How the plain data is compressed.</summary>
        public CompressionUtils.CompressionType CompressionAlgorithm { get; set; }

        /// <summary>Offset of the data after the header.</summary>
        public long DataStart { get; set; }

        /// <summary>Length of the plain data.</summary>
        public long DataSize { get; set; }

        /// <summary>Header version; 0 for data with no header.</summary>
        public int Version { get; set; }
    }
}
