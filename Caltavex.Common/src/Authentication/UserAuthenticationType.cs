namespace Caltavex.Common.Authentication
{
    /// <summary>How a user registering with the server authenticates, as the prefix of its id tells.</summary>
    public enum UserAuthenticationType
    {
        /// <summary>A directory user, by password.</summary>
        Domain,
        /// <summary>A user local to the endpoint.</summary>
        Local,
        /// <summary>A user with a certificate.</summary>
        PKI
    }
}
