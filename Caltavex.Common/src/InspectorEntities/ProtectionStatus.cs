namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// The protection state of the agent as its clients show it.
    /// </summary>
    public enum ProtectionStatus
    {
        /// <summary>Every protection is on.</summary>
        Fully_Protected,
        /// <summary>Protection is on.</summary>
        Enabled,
        /// <summary>Protection is off.</summary>
        Disabled,
        /// <summary>Protection is suspended for a while.</summary>
        Suspended,
        /// <summary>Protection was resumed after a suspension.</summary>
        Resumed,
    }
}
