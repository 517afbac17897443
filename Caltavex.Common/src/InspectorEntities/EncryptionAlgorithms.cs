namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// Values of <see cref="EncryptionData.CryptoAlgorithm"/>.
    /// </summary>
    public static class EncryptionAlgorithms
    {
        /// <summary>The data is not encrypted.</summary>
        public const int Null = -1;

        /// <summary>The data is AES encrypted.</summary>
        public const int Aes = 1;
    }
}
