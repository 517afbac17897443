namespace Caltavex.Common.Agent
{
    /// <summary>
    /// The start of a shadow file the agent encrypts with embedded keys: the watermark, one
    /// version byte, the id length byte and id, the algorithm (int), the wrapped key length (int)
    /// and key, the IV length (int) and IV, the plain data length (long), then the data.
    /// </summary>
    public static class EncryptedFileShadowHeader
    {
        /// <summary>The ASCII watermark the file starts with.</summary>
        public const string FILE_SHADOW_SECURITY_LAYER_WATERMARK = "CVXSHDW";

        /// <summary>The header version written after the watermark.</summary>
        public const int FILE_SHADOW_SECURITY_LAYER_VERSION = 1;
    }
}
