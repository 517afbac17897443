using System;
using System.Collections;

namespace Caltavex.Utils
{
    /// <summary>Checks method arguments.</summary>
    public static class ArgumentGuard
    {
        /// <summary>Throws <see cref="ArgumentNullException"/> if <paramref name="value"/> is null.</summary>
        public static void NotNull(object value)
        {
            NotNull(value, null);
        }

        /// <summary>Throws <see cref="ArgumentNullException"/> if <paramref name="value"/> is null.</summary>
        public static void NotNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> if <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> if it is an empty string or collection.
        /// </summary>
        public static void NotNullOrEmpty(object value)
        {
            NotNullOrEmpty(value, null);
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> if <paramref name="value"/> is null and
        /// <see cref="ArgumentException"/> if it is an empty string or collection.
        /// </summary>
        public static void NotNullOrEmpty(object value, string name)
        {
            NotNull(value, name);
            string text = value as string;
            ICollection collection = value as ICollection;
            if ((text != null && text.Length == 0) || (collection != null && collection.Count == 0))
            {
                throw new ArgumentException("The argument is empty.", name);
            }
        }
    }
}
