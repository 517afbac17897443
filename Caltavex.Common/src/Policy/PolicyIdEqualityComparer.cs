using System.Collections.Generic;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Compares policy and definition ids whatever their boxed type (int, uint, ulong, string),
    /// as <see cref="DlpPolicyUtils.CompareIds"/> does.
    /// </summary>
    public class PolicyIdEqualityComparer : IEqualityComparer<object>
    {
        /// <summary>Whether the ids are the same id.</summary>
        public new bool Equals(object x, object y)
        {
            return DlpPolicyUtils.CompareIds(x, y);
        }

        /// <summary>The hash of the id's text.</summary>
        public int GetHashCode(object obj)
        {
            return obj == null ? 0 : DlpPolicyUtils.NormalizeId_(obj).GetHashCode();
        }
    }
}
