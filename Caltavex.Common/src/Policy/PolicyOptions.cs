using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The scope and options of a policy: whom it applies to (computers, users or both), whether it is
    /// mandatory, when an encryptor policy applies (during logon, at preboot) and how the console
    /// treats it. The values are flags.
    /// </summary>
    [Flags]
    public enum PolicyOptions
    {
        None = 0,
        Computer = 0x1,
        Device = Computer,
        MachinesOnly = Computer,
        User = 0x2,
        Both = Computer | User,
        All = Both,
        Mandatory = 0x4,
        DuringLogon = 0x8,
        PreBoot = 0x10,
        NewPolicy = 0x20,
        DisableOrder = 0x40,
        Disabled = 0x80,
        Complex = 0x100
    }
}
