using System;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// An item the user viewed or saved lately (a policy, query or report), as a world lists it
    /// for the home page: its kind, name, date and the item itself.
    /// </summary>
    public class RecentlyViewedInformation
    {
        /// <summary>
        /// Describes a recently viewed item.
        /// </summary>
        /// <param name="type">The item's kind, e.g. a policy category or a query's data source type.</param>
        /// <param name="name">The item's name.</param>
        /// <param name="lastViewedDate">When the item was last viewed or saved.</param>
        /// <param name="internalObject">The item itself.</param>
        public RecentlyViewedInformation(ulong type, string name, DateTime lastViewedDate, object internalObject)
        {
            Type = type;
            Name = name;
            LastViewedDate = lastViewedDate;
            InternalObject = internalObject;
        }

        /// <summary>The item's kind.</summary>
        public ulong Type { get; private set; }

        /// <summary>The item's name.</summary>
        public string Name { get; private set; }

        /// <summary>When the item was last viewed or saved.</summary>
        public DateTime LastViewedDate { get; private set; }

        /// <summary>The item itself.</summary>
        public object InternalObject { get; private set; }
    }
}
