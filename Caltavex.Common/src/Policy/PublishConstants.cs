namespace Caltavex.Common.Policy
{
    /// <summary>Where and how published policies are written for agents.</summary>
    public static class PublishConstants
    {
        /// <summary>The largest chunk of a policy payload stored in one registry value.</summary>
        public const int MaxPolicyChunkLengthInBytes = 16 * 1024;

        /// <summary>The registry keys of the agent policies.</summary>
        public static class RegistryKeys
        {
            /// <summary>The key under which agents keep their policies.</summary>
            public const string DlpPoliciesSubKeyName = @"SOFTWARE\Caltavex\DLP\Policies";
            /// <summary>The sub key of the machine policies.</summary>
            public const string MachinePoliciesSubKeyName = "Machine";
            /// <summary>The key agents write the policies they receive to.</summary>
            public const string AgentWritePoliciesSubKeyPath = DlpPoliciesSubKeyName + @"\Agent";
            /// <summary>The sub key (with its leading separator) of the latest published policies.</summary>
            public const string VerLatest = @"\VerLatest";
        }

        /// <summary>The registry keys of the policies published through the directory (per feature, machine and user).</summary>
        public static class DPSRegistryKeys
        {
            private const string Root_ = @"SOFTWARE\Policies\Caltavex\DLP\";

            /// <summary>Device control policies.</summary>
            public const string ProtectorKey = Root_ + "Protector";
            /// <summary>Device control machine policies.</summary>
            public const string ProtectorMachineKey = ProtectorKey + @"\Machine";
            /// <summary>Device control user policies.</summary>
            public const string ProtectorUserKey = ProtectorKey + @"\User";
            /// <summary>Agent protection policies.</summary>
            public const string ProtectorAgentKey = Root_ + "ProtectorAgent";
            /// <summary>Agent protection machine policies.</summary>
            public const string ProtectorAgentMachineKey = ProtectorAgentKey + @"\Machine";
            /// <summary>Encryption policies.</summary>
            public const string EncryptorKey = Root_ + "Encryptor";
            /// <summary>Encryption machine policies.</summary>
            public const string EncryptorMachineKey = EncryptorKey + @"\Machine";
            /// <summary>Settings policies.</summary>
            public const string SettingsKey = Root_ + "Settings";
            /// <summary>Settings machine policies.</summary>
            public const string SettingsMachineKey = SettingsKey + @"\Machine";
            /// <summary>Settings user policies.</summary>
            public const string SettingsUserKey = SettingsKey + @"\User";
        }
    }
}
