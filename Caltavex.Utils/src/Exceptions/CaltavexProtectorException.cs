using System;

namespace Caltavex.Utils.Exceptions
{
    /// <summary>
    /// Base of the product's own exception types.
    /// </summary>
    [Serializable]
    public class CaltavexProtectorException : Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public CaltavexProtectorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Creates the exception with a message, wrapping the exception that caused it.
        /// </summary>
        public CaltavexProtectorException(Exception innerException, string message)
            : base(message, innerException)
        {
        }
    }
}
