namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The ciphers of storage encryption, named in the settings policy's encryption type item.
    /// </summary>
    public enum StorageEncryptionTypes
    {
        AES256
    }
}
