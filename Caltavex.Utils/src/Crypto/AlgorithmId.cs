namespace Caltavex.Utils.Crypto
{
    /// <summary>
    /// Names a cryptographic algorithm: a hash (fingerprints and signatures), an RSA signature, or
    /// the cipher and key derivation of a password-encrypted block.
    /// </summary>
    public enum AlgorithmId
    {
        /// <summary>The current default: for password encryption, <see cref="Aes128_Sha256"/>.</summary>
        Default,
        /// <summary>MD5 (a password block: AES-128 keyed with the MD5 of the password).</summary>
        MD5,
        /// <summary>SHA-1.</summary>
        Sha1,
        /// <summary>SHA-256.</summary>
        Sha2,
        /// <summary>RSA signature over SHA-1.</summary>
        RSA_sha1,
        /// <summary>Rijndael with a 256-bit key derived from the password (PBKDF2, SHA-1).</summary>
        Rijndael256,
        /// <summary>AES-128 in CBC mode with a random IV, key derived from the password (PBKDF2, SHA-1).</summary>
        Aes128CbcIv,
        /// <summary>AES-128 in CBC mode with a random IV, key derived from the password (PBKDF2, SHA-256).</summary>
        Aes128_Sha256
    }
}
