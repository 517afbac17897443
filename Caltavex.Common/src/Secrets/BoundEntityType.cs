namespace Caltavex.Common.Secrets
{
    /// <summary>
    /// The kind of directory object a secret belongs to; stored by value.
    /// </summary>
    public enum BoundEntityType
    {
        /// <summary>The secret belongs to no object.</summary>
        Global = 0,
        /// <summary>A computer.</summary>
        Computer = 1,
        /// <summary>A computer.</summary>
        MACHINE = Computer,
        /// <summary>A user.</summary>
        User = 2,
        /// <summary>A user.</summary>
        USER = User,
        /// <summary>A group.</summary>
        Group = 3,
        /// <summary>A container.</summary>
        Container = 4,
        /// <summary>A directory partition.</summary>
        Partition = 5,
    }
}
