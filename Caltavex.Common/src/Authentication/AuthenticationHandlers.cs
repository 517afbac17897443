namespace Caltavex.Common.Authentication
{
    /// <summary>Tells that registered clients of the kind were removed.</summary>
    public delegate void ClientUnregisteredHandler(AuthenticatorType authenticatorType);

    /// <summary>Tells that two keys of one client were merged.</summary>
    public delegate void InternalIdChangedHandler(UpdateInternalIdContext context);

    /// <summary>Tells that the object (machine or user) failed to authenticate.</summary>
    public delegate void AuthenticationFailedHandler(string objectId);
}
