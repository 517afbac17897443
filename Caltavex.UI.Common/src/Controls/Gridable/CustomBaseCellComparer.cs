using System;
using System.Collections;

namespace Caltavex.UI.Common.Controls.Gridable
{
    /// <summary>
    /// Base of the comparers that sort a grid column: null and DBNull values come first, the
    /// others are compared by the derived class's Compare_.
    /// </summary>
    public abstract class CustomBaseCellComparer : IComparer
    {
        /// <summary>
        /// Compares two cell values.
        /// </summary>
        public int Compare(object x, object y)
        {
            bool xEmpty = x == null || x is DBNull;
            bool yEmpty = y == null || y is DBNull;
            if (xEmpty || yEmpty)
            {
                return xEmpty == yEmpty ? 0 : xEmpty ? -1 : 1;
            }
            return Compare_(x, y);
        }

        /// <summary>
        /// Compares two values that are neither null nor DBNull: negative when x precedes y,
        /// zero when they are equivalent, positive when x follows y.
        /// </summary>
        protected abstract int Compare_(object x, object y);
    }
}
