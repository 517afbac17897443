namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// Which of the agent's policy stores a read goes to. Names that callers of different
    /// versions give the same store share its value.
    /// </summary>
    public enum StorageType
    {
        /// <summary>The machine store.</summary>
        Machine = 0,
        /// <summary>The machine store.</summary>
        MACHINE = Machine,
        /// <summary>The machine store.</summary>
        Local = Machine,
        /// <summary>The machine store.</summary>
        LocalMachine = Machine,
        /// <summary>The machine store as published in the registry.</summary>
        PolicyMachineRegistry = Machine,
        /// <summary>The store of the current user.</summary>
        User = 1,
        /// <summary>The store of the current user.</summary>
        USER = User,
        /// <summary>The user store as published in the registry.</summary>
        PolicyUserRegistry = User,
        /// <summary>The policies received from the server.</summary>
        Remote = 2,
        /// <summary>The policies kept on disk.</summary>
        Disk = 3,
        /// <summary>The policies kept in memory.</summary>
        Memory = 4,
        /// <summary>The policies kept for good.</summary>
        Permanent = 5,
        /// <summary>The agent's built-in policies.</summary>
        Internal = 6,
        /// <summary>The policies of the installation.</summary>
        SETUP = 7,
        /// <summary>Any store.</summary>
        Any = 8,
    }
}
