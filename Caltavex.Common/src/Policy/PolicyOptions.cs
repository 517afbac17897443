using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The scope of a policy: whom it applies to (computers, users or both; DuringLogon and PreBoot
    /// name the computers' and users' scopes as published). The other names are the scopes the
    /// panels fix for their policies. The values are flags.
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
        /// <summary>The fixed scope of an encryption policy (its panel offers users only): the pre-boot scope.</summary>
        Mandatory = User,
        DuringLogon = Computer,
        PreBoot = User,
        /// <summary>
        /// The fixed scopes the mobile and discovery panels give their policies (the publish takes
        /// only the three scopes): computers and users.
        /// </summary>
        NewPolicy = Both,
        DisableOrder = Both,
        Disabled = Both,
        /// <summary>
        /// The global settings policy's options (the database's reserved policies, the policy upgrade): its
        /// settings are for computers and users, and the publish takes only the three scopes.
        /// </summary>
        Complex = Both
    }
}
