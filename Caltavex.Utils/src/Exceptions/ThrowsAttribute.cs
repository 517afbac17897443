using System;

namespace Caltavex.Utils.Exceptions
{
    /// <summary>
    /// Documents an error a member may fail with: an SOperationAbortedException code or an
    /// exception type, and when it happens.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public sealed class ThrowsAttribute : Attribute
    {
        /// <summary>
        /// The member may abort with an SOperationAbortedException of this code.
        /// </summary>
        public ThrowsAttribute(Errors error, string description = null)
        {
        }

        /// <summary>
        /// The member may throw an exception of this type.
        /// </summary>
        public ThrowsAttribute(Type exceptionType, string description = null)
        {
        }
    }
}
