using Caltavex.Common.Policy;

namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// A message center of one user session, registered in the security agent, which shows the
    /// agent's messages to the user.
    /// </summary>
    public interface ISecurityAgentClient
    {
        /// <summary>
        /// Shows a message that waits for the user and returns the user's reply, or null when
        /// there is none.
        /// </summary>
        MessageContext ShowMessage(MessageContext msgCtx);

        /// <summary>
        /// Shows a message without waiting for the user.
        /// </summary>
        void DisplayMessage(MessageContext msgCtx);

        /// <summary>
        /// Tells the client the message center configuration changed.
        /// </summary>
        void ConfigurationUpdated(string messageCenterConfig);

        /// <summary>Asks the client to do a user action (see <see cref="SimonUserActions"/>).</summary>
        void PerformAction(SimonUserActions actionType, params object[] actionParameters);
    }
}
