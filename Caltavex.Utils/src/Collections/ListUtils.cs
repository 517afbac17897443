using System;
using System.Collections;
using System.Collections.Generic;

namespace Caltavex.Utils.Collections
{
    /// <summary>Helpers for lists and arrays.</summary>
    public static class ListUtils
    {
        /// <summary>The arrays joined into one.</summary>
        public static byte[] MergeBytes(params byte[][] arrays)
        {
            int length = 0;
            foreach (byte[] array in arrays)
            {
                length += array.Length;
            }
            byte[] merged = new byte[length];
            int offset = 0;
            foreach (byte[] array in arrays)
            {
                Buffer.BlockCopy(array, 0, merged, offset, array.Length);
                offset += array.Length;
            }
            return merged;
        }

        /// <summary>Whether two lists hold equal elements in the same order; two nulls are equal.</summary>
        public static bool Equals(IList first, IList second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }
            if (first.Count != second.Count)
            {
                return false;
            }
            for (int i = 0; i < first.Count; i++)
            {
                if (!object.Equals(first[i], second[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Whether <paramref name="list"/> holds <paramref name="value"/>.</summary>
        public static bool Contains(IEnumerable list, object value)
        {
            foreach (object item in list)
            {
                if (object.Equals(item, value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Swaps two values.</summary>
        public static void Swap<T>(ref T first, ref T second)
        {
            T temp = first;
            first = second;
            second = temp;
        }

        /// <summary>The values of enum <typeparamref name="T"/> named in <paramref name="names"/>; other names are left out.</summary>
        public static IList<T> GetEnumList<T>(IEnumerable<string> names) where T : struct
        {
            List<T> values = new List<T>();
            foreach (string name in names)
            {
                T value;
                if (Enum.TryParse(name, out value) && Enum.IsDefined(typeof(T), value))
                {
                    values.Add(value);
                }
            }
            return values;
        }
    }
}
