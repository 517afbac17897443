using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// The kinds of published policy: machine or user scope, the agent platform, the publishing files
    /// (registry, initial, upgrade...) and the agent release a policy is downgraded to. The values are
    /// flags that callers combine (e.g. Machine | Windows); the agent releases take the highest bits so
    /// that a range of releases can be masked.
    /// </summary>
    [Flags]
    public enum PolicyTypes
    {
        None = 0,
        Machine = 0x1,
        PT_MACHINE = Machine,
        eEndPointPolicy = Machine,
        User = 0x2,
        PT_USER = User,
        eUserPolicy = User,
        Suspended = 0x4,
        Suspend = Suspended,
        Global = 0x8,
        Synchronized = 0x10,
        Windows = 0x20,
        WIN = Windows,
        Linux = 0x40,
        Mac = 0x80,
        Encrypted = 0x100,
        EncryptedWindows = 0x200,
        EncryptedLinux = 0x400,
        EncryptedMac = 0x800,
        EncryptedCdromWindows = 0x1000,
        EncryptedCdromLinux = 0x2000,
        EncryptedCdromMac = 0x4000,
        REG = 0x8000,
        Initial = 0x10000,
        Upgrade = 0x20000,
        Logon = Machine,
        Preboot = User,
        PrebootLogon = Logon | Preboot,
        Custom1 = 0x100000,
        Custom1Max = 0x200000,
        Version_3_SP3 = 0x800000,
        Version_3_SP4 = 0x1000000,
        Version_4 = 0x2000000,
        Version_4_SP1 = 0x4000000,
        Version_4_SP2 = 0x8000000,
        Version_4_SP3 = 0x10000000,
        Version_4_SP4 = 0x20000000,
        Version_4_SP5 = 0x40000000
    }
}
