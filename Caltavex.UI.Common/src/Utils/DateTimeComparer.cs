using System;
using System.Collections;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// Orders recently viewed items by date, newest first. Equal dates (and values that are not
    /// dates) never compare equal, so a sorted list keyed by date keeps items viewed at the same time.
    /// </summary>
    public class DateTimeComparer : IComparer
    {
        /// <summary>
        /// Negative when <paramref name="x"/> is later than <paramref name="y"/>; 1 otherwise.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x is DateTime && y is DateTime && !x.Equals(y))
            {
                return -((DateTime)x).CompareTo((DateTime)y);
            }
            return 1;
        }
    }
}
