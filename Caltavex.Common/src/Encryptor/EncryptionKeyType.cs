namespace Caltavex.Common.Encryptor
{
    /// <summary>
    /// The keys the console hands out for encrypted computers.
    /// </summary>
    public enum EncryptionKeyType
    {
        /// <summary>A key recovering the data of an encrypted disk.</summary>
        RecoveryKey = 0,
        /// <summary>A key recovering the data of an encrypted disk.</summary>
        GeneralRecovery = RecoveryKey,
        /// <summary>A key opening an encrypted disk once.</summary>
        OTAKey = 1,
        /// <summary>A key opening an encrypted disk once.</summary>
        OneTimeAccess = OTAKey,
        /// <summary>A key opening an encrypted disk once.</summary>
        OneTimeAccessKey = OTAKey,
        /// <summary>A key resetting the password of an encrypted disk.</summary>
        ResetKey = 2,
        /// <summary>A key resetting the password of an encrypted disk.</summary>
        Reset = ResetKey,
    }
}
