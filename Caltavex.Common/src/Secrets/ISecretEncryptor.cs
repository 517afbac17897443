namespace Caltavex.Common.Secrets
{
    /// <summary>
    /// Encrypts the values of secrets before they are stored.
    /// </summary>
    public interface ISecretEncryptor
    {
        /// <summary>Returns the secret with its value encrypted.</summary>
        Secret Encrypt(Secret secret);

        /// <summary>Returns the secret with its value decrypted.</summary>
        Secret Decrypt(Secret encryptedSecret);
    }
}
