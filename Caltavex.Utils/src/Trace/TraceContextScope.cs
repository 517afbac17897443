using System;
using System.Collections.Generic;

namespace Caltavex.Utils.Trace
{
    /// <summary>
    /// Adds values to the thread's trace context (<see cref="TracerFactory.ThreadContext"/>) for
    /// the scope's lifetime; disposing removes them.
    /// </summary>
    public class TraceContextScope : IDisposable
    {
        /// <summary>
        /// Creates an empty scope; values come with <see cref="Add"/>.
        /// </summary>
        public TraceContextScope()
        {
        }

        /// <summary>
        /// Creates a scope holding one value.
        /// </summary>
        public TraceContextScope(string key, object value)
        {
            Add(key, value);
        }

        /// <summary>
        /// Sets a context value until the scope ends.
        /// </summary>
        public void Add(string key, object value)
        {
            TracerFactory.ThreadContext[key] = value;
            if (!keys_.Contains(key))
            {
                keys_.Add(key);
            }
        }

        /// <summary>
        /// Removes the scope's values from the thread's context.
        /// </summary>
        public void Dispose()
        {
            foreach (string key in keys_)
            {
                TracerFactory.ThreadContext.Remove(key);
            }
            keys_.Clear();
        }

        private readonly List<string> keys_ = new List<string>();
    }
}
