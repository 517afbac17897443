using System;

namespace Caltavex.Utils
{
    /// <summary>
    /// Hands an object to a caller, saying whether the caller may dispose of it; can cross remoting
    /// boundaries by reference.
    /// </summary>
    public class SecuredObject : MarshalByRefObject
    {
        private readonly object value_;

        /// <summary>Wraps <paramref name="value"/>.</summary>
        /// <param name="value">The object handed out.</param>
        /// <param name="canDispose">Whether the receiver owns the object and may dispose of it.</param>
        /// <param name="isShared">Whether the object is shared with other receivers.</param>
        public SecuredObject(object value, bool canDispose, bool isShared)
        {
            value_ = value;
            CanDispose = canDispose;
            IsShared = isShared;
        }

        /// <summary>Whether the receiver may dispose of the object.</summary>
        public bool CanDispose { get; private set; }

        /// <summary>Whether the object is shared with other receivers.</summary>
        public bool IsShared { get; private set; }

        /// <summary>The wrapped object.</summary>
        public object Unwrap()
        {
            return value_;
        }

        /// <summary>Keeps the remoted wrapper alive as long as the server.</summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
