using System;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// The access to a directory that is tested.
    /// </summary>
    [Flags]
    public enum DirectoryAccessType
    {
        /// <summary>Listing the directory.</summary>
        Read = 1,
        /// <summary>Creating and deleting files in the directory.</summary>
        Write = 2,
        /// <summary>The generic write right: creating and deleting files.</summary>
        FILE_GENERIC_WRITE = Write,
        /// <summary>What the collector of agent logs needs: listing, creating and deleting files.</summary>
        NtProtectorCollectorReadWrite = Read | Write
    }
}
