namespace Caltavex.Common.Domain
{
    /// <summary>
    /// The hard disk encryption status of a computer, as stored with the client's information
    /// (the first six are the statuses the console shows, in the order of its images).
    /// </summary>
    public enum EncryptionStatus
    {
        NotEncrypted = 0,
        Decrypting = 1,
        Encrypting = 2,
        Encrypted = 3,
        NotSupported = 4,
        PartiallyEncrypted = 5,
        InProgress = 6,
        Completed = 7,
        Suspended = 8,
        RemovalFailed = 9,
        EncryptionSuspended = 10,
        EncryptionStatusCached = 11,
        EncryptionStatusCurrent = 12
    }
}
