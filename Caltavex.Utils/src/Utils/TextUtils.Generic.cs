using System.Collections.Generic;

namespace Caltavex.Utils
{
    public static partial class TextUtils
    {
        /// <summary>The items joined by <paramref name="delimiter"/>, each in its string form.</summary>
        public static string ConcatStrings<T>(string delimiter, IEnumerable<T> items)
        {
            return ConcatStrings(delimiter, (System.Collections.IEnumerable)items);
        }
    }
}
