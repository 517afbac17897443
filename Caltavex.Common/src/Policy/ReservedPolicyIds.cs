namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The ids of the reserved (built-in, global) policies. Ordinary policies have ids below
    /// <see cref="ReservedIdsLowerLimit"/>; the reserved ones have ids from it upward.
    /// </summary>
    public static class ReservedPolicyIds
    {
        /// <summary>The lowest reserved policy id.</summary>
        public const ulong ReservedIdsLowerLimit = 1000000000;

        /// <summary>The id of the global policy.</summary>
        public const uint GLOBAL_POLICY_ID = (uint)ReservedIds.GlobalPolicy;

        /// <summary>
        /// The reserved policies. Names of the same policy from other releases have the same
        /// value.
        /// </summary>
        public enum ReservedIds : uint
        {
            Common = 1000000000,
            DeviceControl = 1000000001,
            DefaultPolicy = 1000000002,
            DefaultPolicySettings = DefaultPolicy,
            DefaultAgent = DefaultPolicy,
            AgentDefaultPolicy = DefaultPolicy,
            DefaultAgentPolicySettings = DefaultPolicy,
            DefaultMachine = 1000000003,
            DefaultUserAgent = 1000000004,
            DefaultProtectorAgent = 1000000005,
            _AgentProtectorPolicy = DefaultProtectorAgent,
            _AllGroupsPolicy = 1000000006,
            SystemInformation = 1000000007,
            IdFifoPort = 1000000008,
            BaseAgentConfigurationId = 1000000009,
            /// <summary>
            /// The server's global policy, the second of the two reserved global policies (the
            /// upgrade gives neither group associations): machines only, its visibility read by
            /// the policies that follow the global visibility.
            /// </summary>
            GlobalServerID_V3 = 1000000010,
            CaltavexServerGlobalPolicyId = GlobalServerID_V3,
            /// <summary>The global settings policy (the id the agent's settings connector and the server's broadcasts name).</summary>
            GlobalSettingsPolicy = 2147482647,
            _GlobalSettingsPolicy = GlobalSettingsPolicy,
            GlobalSettingsPolicyID = GlobalSettingsPolicy,
            GlobalSettings = GlobalSettingsPolicy,
            GlobalPolicySettings = GlobalSettingsPolicy,
            GlobalCSPID_V3 = GlobalSettingsPolicy,
            Settings = GlobalSettingsPolicy,
            SettingsPolicy = GlobalSettingsPolicy,
            SETTINGS_DEFAULT_ID = GlobalSettingsPolicy,
            MACHINE_SETTINGS = GlobalSettingsPolicy,
            ID_RESERVED_PDLP_SETTINGS_ID = GlobalSettingsPolicy,
            GlobalPolicy = GlobalSettingsPolicy,
            Global = GlobalSettingsPolicy,
            GlobalPolicyId = GlobalSettingsPolicy,
            MaxId = GlobalSettingsPolicy
        }
    }
}
