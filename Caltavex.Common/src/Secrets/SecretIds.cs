namespace Caltavex.Common.Secrets
{
    /// <summary>
    /// The ids of the secrets the server keeps.
    /// </summary>
    public static class SecretIds
    {
        /// <summary>The hard-disk encryption key of a computer.</summary>
        public const string HDEncryptionMachineKey = "HDEncryptionMachineKey";
        /// <summary>A computer's hard-disk encryption key sent again after an upgrade.</summary>
        public const string HDEncryptionMachineKeyUpgrade = "HDEncryptionMachineKeyUpgrade";
        /// <summary>The key resetting a computer's hard-disk encryption password.</summary>
        public const string HDEncryptionResetKey = "HDEncryptionResetKey";
        /// <summary>The one-time access key of a computer's encrypted disk.</summary>
        public const string HDEncryptionOTA = "HDEncryptionOTA";
        /// <summary>The data recovery key of a computer's encrypted disk.</summary>
        public const string HDEncryptionDataRecovery = "HDEncryptionDataRecovery";
    }
}
