using System;

namespace Caltavex.Common.Domain
{
    /// <summary>What a directory or host search matches on. A flag set for the tabs a tree offers.</summary>
    [Flags]
    public enum SearchByType
    {
        None = 0,
        Tree = 1,
        Name = 2,
        User = 4,
        DNPK = 8,
        HostName = 16,
        /// <summary>The console grid's search of the checked tree paths, which the server runs as <see cref="DNPK"/>.</summary>
        All = DNPK,
        ByName = Name,
        Names = Name,
        Users = User,
        DN = DNPK
    }
}
