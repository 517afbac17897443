using System;
using System.Collections;

namespace Caltavex.Common.Domain
{
    /// <summary>A host search by host or user names, under the given containers.</summary>
    [Serializable]
    public class TextHostInfoSearchOptions : DnPkHostInfoSearchOptions
    {
        /// <summary>Searches the hosts of each of the given names (an exact match reads the first name only).</summary>
        public TextHostInfoSearchOptions(uint[] dnPks, IList names)
            : this(dnPks, names, SearchByType.HostName, HostSearchType.All, false)
        {
        }

        /// <summary>Searches hosts by names.</summary>
        public TextHostInfoSearchOptions(uint[] dnPks, IList names, SearchByType searchBy, HostSearchType hostType, bool exactMatch)
            : base(dnPks, searchBy, hostType)
        {
            SearchNames = names;
            IsExactMatch = exactMatch;
        }

        /// <summary>The names searched for.</summary>
        public IList SearchNames { get; set; }

        /// <summary>Whether a name must match in full rather than as a start.</summary>
        public bool IsExactMatch { get; set; }
    }
}
