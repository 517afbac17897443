using System;

namespace Caltavex.Utils.Exceptions.DB
{
    /// <summary>
    /// The database could not be reached.
    /// </summary>
    public class DBExceptionIOFailure : DBException
    {
        /// <summary>The database could not be reached.</summary>
        public DBExceptionIOFailure() : base("The database could not be reached", null)
        {
        }

        /// <summary>The database could not be reached: the provider's message and error.</summary>
        public DBExceptionIOFailure(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
