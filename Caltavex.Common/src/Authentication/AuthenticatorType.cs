namespace Caltavex.Common.Authentication
{
    /// <summary>
    /// What registers with the server: a machine (an agent) or a user. The authentication data
    /// source indexes its tables (computers, users) by the value.
    /// </summary>
    public enum AuthenticatorType
    {
        NONE = 0,
        Machine = 0,
        User = 1,
        Unknown = NONE,
        Agent = Machine,
        Client = Machine,
        Users = User,
        ACTIVE_DIRECTORY = User
    }
}
