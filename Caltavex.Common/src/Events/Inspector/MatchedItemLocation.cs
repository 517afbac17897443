using System;

namespace Caltavex.Common.Events.Inspector
{
    /// <summary>Where a match lies in a data item's text.</summary>
    [Serializable]
    public class MatchedItemLocation
    {
        /// <summary>Creates the location.</summary>
        public MatchedItemLocation(int location, int length)
        {
            Location = location;
            Length = length;
        }

        /// <summary>The index of the match's first character.</summary>
        public int Location { get; private set; }

        /// <summary>The match's length.</summary>
        public int Length { get; private set; }

        /// <summary>The match the location belongs to.</summary>
        public MatchedItem MatchedItem { get; internal set; }
    }
}
