namespace Caltavex.Common.Protocol
{
    /// <summary>
    /// Whether a device has authenticated with the server; stored by value.
    /// </summary>
    public enum ECSAuthenticationStatus
    {
        /// <summary>The device has not authenticated.</summary>
        EAS_NOT_AUTHENTICATED = 0,
        /// <summary>The device has authenticated.</summary>
        EAS_AUTHENTICATED = 1,
    }
}
