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
        /// <summary>The user store: the policies received from the server for the user.</summary>
        Remote = User,
        /// <summary>The user store (read before the machine store).</summary>
        Disk = User,
        /// <summary>The machine store (read when the user store holds none).</summary>
        Memory = Machine,
        /// <summary>The user store.</summary>
        Permanent = User,
        /// <summary>The machine store: the agent's built-in policies.</summary>
        Internal = Machine,
        /// <summary>The policies of the installation.</summary>
        SETUP = 7,
        /// <summary>Any store.</summary>
        Any = 8,
    }
}
