namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The encryption algorithms of storage encryption, written by name to the global settings policy.
    /// </summary>
    public enum StorageEncryptionTypes
    {
        AES256
    }
}
