namespace Caltavex.Common.Authentication
{
    /// <summary>What registers with the server: a machine (an agent) or a user.</summary>
    public enum AuthenticatorType
    {
        NONE = 0,
        Machine = 1,
        User = 2,
        Unknown = NONE,
        Agent = Machine,
        Client = Machine,
        Users = User,
        ACTIVE_DIRECTORY = User
    }
}
