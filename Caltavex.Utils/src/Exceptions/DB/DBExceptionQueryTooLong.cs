using System;

namespace Caltavex.Utils.Exceptions.DB
{
    /// <summary>
    /// The SQL text is longer than the database takes.
    /// </summary>
    public class DBExceptionQueryTooLong : DBException
    {
        /// <summary>The SQL text is longer than the database takes.</summary>
        public DBExceptionQueryTooLong() : base("The SQL text is longer than the database takes", null)
        {
        }

        /// <summary>The SQL text is longer than the database takes: the provider's message and error.</summary>
        public DBExceptionQueryTooLong(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
