namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The authentication and approval state of a client, user or device as the server records it.
    /// </summary>
    public enum AuthenticationStatus
    {
        Unspecified = 0,
        New = 1,
        Pending = 2,
        Waiting4Approval = 3,
        Approved = 4,
        Authenticated = 5,
        NotAuthorized = 6,
        Denied = 7,
        Blocked = 8,
        Locked = 9,
        LockedDown = 10,
        WhiteListed = 11,
        Registered = 12,
        NotRegistered = 13,
        Activated = 14,
        NotActivated = 15,
        Served = 16,
        NotServed = 17,
        NotAcknowledged = 18,
        NotSupported = 19,
        PasswordChangeRequired = 20,
        MaxRetriesExceeded = 21,
        Ok = 22
    }
}
