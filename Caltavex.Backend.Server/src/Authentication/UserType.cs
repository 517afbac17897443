namespace Caltavex.Backend.Server.Authentication
{
    /// <summary>Where a registered user is known, as stored in the user's authentication row.</summary>
    public enum UserType
    {
        /// <summary>A user of the directory (the default).</summary>
        ActiveDirectory,
        /// <summary>A user local to the endpoint.</summary>
        LocalUser
    }
}
