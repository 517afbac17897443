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
        All = Tree | Name | User,
        ByName = Name,
        Names = Name,
        Users = User,
        DN = DNPK
    }
}
