namespace Caltavex.Backend.Server.Policy
{
    /// <summary>
    /// The reserved policy ids of the configurations every principal is served, also a user or
    /// machine with no directory entry (user "", machine ":"): those held for the null group and
    /// the null user, which carry the encryption related configuration. They follow the reserved
    /// ids of <see cref="Caltavex.Common.Policy.ReservedPolicyIds"/>; no policy is stored under
    /// them unless one is created there.
    /// </summary>
    public enum PolicyContainerIds : uint
    {
        NullGroupId = 1000000011,
        NullUserId = 1000000012
    }
}
