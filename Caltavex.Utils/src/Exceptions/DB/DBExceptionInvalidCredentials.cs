using System;

namespace Caltavex.Utils.Exceptions.DB
{
    /// <summary>
    /// The database refused the login.
    /// </summary>
    public class DBExceptionInvalidCredentials : DBException
    {
        /// <summary>The database refused the login.</summary>
        public DBExceptionInvalidCredentials() : base("The database refused the login", null)
        {
        }

        /// <summary>The database refused the login: the provider's message and error.</summary>
        public DBExceptionInvalidCredentials(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
