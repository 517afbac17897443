using System;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// What is controlled or recorded of the files written to or read from a storage device. The values
    /// are flags: bit 0x1 is read and 0x2 is write.
    /// </summary>
    [Flags]
    public enum FileTypeControlActions
    {
        None = 0,
        Read = 0x1,
        Write = 0x2,
        Shadow = 0x4,
        Audit = 0x8,
        BlockWriteOrRename = 0x10,
        ReadOnly = 0x20,
        File = 0x40,
        FirstLayer = 0x80,
        Inherited = 0x100
    }
}
