using System;

namespace Caltavex.Utils.Exceptions
{
    /// <summary>
    /// A member was called with input it can't work on (e.g. an element lacking a required
    /// attribute).
    /// </summary>
    [Serializable]
    public class InvalidInvocationException : Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public InvalidInvocationException(string message)
            : base(message)
        {
        }
    }
}
