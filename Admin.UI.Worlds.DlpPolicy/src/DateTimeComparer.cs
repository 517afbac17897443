/*
 * Sorts DateTime values newest first for sorts that take a non-generic IComparer.
 */
using System.Collections;
using System;
using System.Collections.Generic;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    class DateTimeComparer:IComparer
    {
        public DateTimeComparer()
        {
        }

        #region IComparer Members

        public int Compare(object x, object y)
        {
            // Stays 1 for equal dates or any non-DateTime argument, so no pair ever compares as
            // equal.
            int res = 1;
            if (x.GetType() == typeof(DateTime) && y.GetType() == typeof(DateTime))
            {
                // Negating puts a later x first: its CompareTo gives 1, times -1 is -1.
                if(!x.Equals(y))
                res = ((DateTime )x).CompareTo(y) * -1;    
            }

            return res;
        }

        #endregion
    }

}
