using System;

namespace Caltavex.Utils.Exceptions.DB
{
    /// <summary>
    /// The database already exists.
    /// </summary>
    public class DBExceptionDatabaseExist : DBException
    {
        /// <summary>The database already exists.</summary>
        public DBExceptionDatabaseExist() : base("The database already exists", null)
        {
        }

        /// <summary>The database already exists: the provider's message and error.</summary>
        public DBExceptionDatabaseExist(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
