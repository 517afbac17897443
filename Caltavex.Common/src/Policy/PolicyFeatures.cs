namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The feature names of the policy bodies: a policy holds at most one body per feature.
    /// </summary>
    public static class PolicyFeatures
    {
        /// <summary>Device control.</summary>
        public const string Protector = "$$$protector";
        /// <summary>The agent side of device control.</summary>
        public const string ProtectorAgent = "$$$agentprotector";
        /// <summary>Encryption.</summary>
        public const string Encryptor = "$$$encryptor";
        /// <summary>Data loss prevention (content inspection).</summary>
        public const string Inspector = "$$$inspector";
        /// <summary>Data discovery.</summary>
        public const string Discovery = "$$$discovery";
        /// <summary>Client settings.</summary>
        public const string Settings = "$$$settings";
        /// <summary>Mobile devices.</summary>
        public const string Mobile = "$$$mobile";
    }
}
