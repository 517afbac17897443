namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The names of the items of the security agent configuration its clients read.
    /// </summary>
    public enum SecurityAgentConfigKeys
    {
        /// <summary>LastConfigUpdate.</summary>
        LastConfigUpdate,
        /// <summary>LastPolicyUpdate.</summary>
        LastPolicyUpdate,
        /// <summary>EffectivePolicies.</summary>
        EffectivePolicies,
        /// <summary>ServerHosts.</summary>
        ServerHosts,
        /// <summary>ComputerName.</summary>
        ComputerName,
        /// <summary>DirectoryProvider.</summary>
        DirectoryProvider,
        /// <summary>PolicyDistributionProvider.</summary>
        PolicyDistributionProvider,
        /// <summary>RelativeServerConsolePath.</summary>
        RelativeServerConsolePath,
        /// <summary>TrayIconVisibility.</summary>
        TrayIconVisibility,
        /// <summary>TrayIconProperties.</summary>
        TrayIconProperties,
        /// <summary>Status.</summary>
        Status,
        /// <summary>ProtectionStatus.</summary>
        ProtectionStatus,
        /// <summary>SuspensionLeft.</summary>
        SuspensionLeft,
        /// <summary>EncryptionStatus.</summary>
        EncryptionStatus,
        /// <summary>SavedEncryptionStatus.</summary>
        SavedEncryptionStatus,
        /// <summary>EncryptionProgress.</summary>
        EncryptionProgress,
    }
}
