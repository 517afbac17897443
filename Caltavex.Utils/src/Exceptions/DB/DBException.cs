using System;

namespace Caltavex.Utils.Exceptions.DB
{
    /// <summary>
    /// A database error.
    /// </summary>
    public class DBException : Exception
    {
        /// <summary>A database error.</summary>
        public DBException() : base("Database error")
        {
        }

        /// <summary>A database error with its message and the provider's error.</summary>
        public DBException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
