using System;

namespace Caltavex.Utils.Exceptions.DB
{
    /// <summary>
    /// A row with the same key already exists.
    /// </summary>
    public class DBExceptionDuplicateKey : DBException
    {
        /// <summary>A row with the same key already exists.</summary>
        public DBExceptionDuplicateKey() : base("A row with the same key already exists", null)
        {
        }

        /// <summary>A row with the same key already exists: the provider's message and error.</summary>
        public DBExceptionDuplicateKey(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
