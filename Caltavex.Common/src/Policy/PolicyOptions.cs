using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The scope and options of a policy: whom it applies to (computers, users or both), whether it is
    /// mandatory (DuringLogon and PreBoot name the computers' and users' scopes as published) and how the console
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
        DuringLogon = Computer,
        PreBoot = User,
        NewPolicy = 0x20,
        DisableOrder = 0x40,
        Disabled = 0x80,
        /// <summary>
        /// The global settings policy's options (015's reserved policies, the policy upgrade): its
        /// settings are for computers and users, and the publish takes only the three scopes.
        /// </summary>
        Complex = Both
    }
}
