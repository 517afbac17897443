using Caltavex.Common.InspectorEntities;
using Caltavex.Utils;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// One item of an incident, placed in the incident's item tree by its id and its parent's id.
    /// </summary>
    public class ItemData
    {
        /// <summary>
        /// Creates the item <paramref name="iid"/> under the item <paramref name="piid"/> (-1 for
        /// the root) with its data; a null <paramref name="rawInfo"/> gives the item no data.
        /// </summary>
        public ItemData(int iid, int piid, RawInfo rawInfo)
        {
            IID = iid;
            PIID = piid;
            RawInfo = rawInfo ?? new RawInfo();
        }

        /// <summary>The item id.</summary>
        public int IID { get; private set; }

        /// <summary>The parent item id; -1 for the root.</summary>
        public int PIID { get; private set; }

        /// <summary>The item's data and text.</summary>
        public RawInfo RawInfo { get; set; }

        /// <summary>The item's data; null when it has none.</summary>
        public RawBytes Data
        {
            get { return RawInfo.Bytes; }
        }

        /// <summary>True when the item is described only by its context, without its data.</summary>
        public bool ContextOnly { get; set; }
    }
}
