namespace Caltavex.Common.InspectorEntities
{
    /// <summary>
    /// Whether users authenticate to the agent before the operating system starts.
    /// </summary>
    public enum AgentAuthenticationStatus
    {
        /// <summary>Pre-boot authentication is off.</summary>
        Disabled,
        /// <summary>The disk is being encrypted; pre-boot authentication is not on yet.</summary>
        PreSystemEncrypted,
        /// <summary>Pre-boot authentication is on.</summary>
        Enabled,
    }
}
