/*
 * Orders two non-null objects by the unsigned 32-bit number parsed from their ToString text. For
 * example, "7" is placed before "12", whereas plain string order would put "12" first.
 */
using System;
using System.Collections.Generic;

namespace Caltavex.Backend.Server.Policy
{
    internal class PolicyIdComparer : System.Collections.IComparer
    {

        /// <summary>
        /// Return values used by Compare: 0 when equal, 1 when x is greater, -1 when y is greater.
        /// </summary>
        private abstract class CompareResults
        {
            public const int XIsEqualToY = 0;
            public const int XIsGraterThanY = 1;
            public const int YIsGraterThanX = -1;
        }

        #region IComparer Members

        public int Compare(object x, object y)
        {
            // Null arguments throw instead of being ordered.
            if (x == null)
            {
                throw new ArgumentNullException("x");
            }
            else if (y == null)
            {
                throw new ArgumentNullException("y");
            }

            // Objects that are equal return 0 before any parsing.
            if (x.Equals(y))
            {
                return CompareResults.XIsEqualToY;
            }

            // Text that is not a number in the UInt32 range, such as "-1" or "abc", makes the
            // conversion throw.
            UInt32 pID_1 = System.Convert.ToUInt32(x.ToString());
            UInt32 pID_2 = System.Convert.ToUInt32(y.ToString());

            if (pID_1 > pID_2)
            {
                return CompareResults.XIsGraterThanY;
            }
            else
            {
                return CompareResults.YIsGraterThanX;
            }
        }

        #endregion
    }
}
