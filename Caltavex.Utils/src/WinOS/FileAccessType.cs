using System;

namespace Caltavex.Utils.WinOS
{
    /// <summary>
    /// The access to a file that is tested.
    /// </summary>
    [Flags]
    public enum FileAccessType
    {
        /// <summary>Opening the file for reading.</summary>
        Read = 1,
        /// <summary>Opening the file for writing.</summary>
        Write = 2
    }
}
