using System;

using Caltavex.Common.Agent.Interfaces;

namespace Caltavex.UI.Common.Messaging
{
    /// <summary>
    /// A message shown to the user: its context, its additional data and the wait for its handling.
    /// </summary>
    [Serializable]
    public class UserMessage : Message
    {
        /// <summary>
        /// Creates a message with the given context.
        /// </summary>
        public UserMessage(MessageContext context) : base(context)
        {
        }

        /// <summary>
        /// Creates a message with the given context and additional data.
        /// </summary>
        public UserMessage(MessageContext context, object additionalData) : base(context, additionalData)
        {
        }
    }
}
