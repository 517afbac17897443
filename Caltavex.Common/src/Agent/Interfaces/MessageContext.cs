using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// The items of one end-user message, keyed by the names in <see cref="MessageContextItems"/>.
    /// It travels by value between the agent and the message center, and a reply comes back in
    /// a context of its own.
    /// </summary>
    [Serializable]
    public class MessageContext : Dictionary<string, object>
    {
        /// <summary>
        /// Creates an empty context.
        /// </summary>
        public MessageContext()
        {
        }

        /// <summary>
        /// Rebuilds a context that crossed a process boundary.
        /// </summary>
        protected MessageContext(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
