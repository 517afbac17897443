using Caltavex.Utils.Config;

namespace Caltavex.Common.Agent.Interfaces
{
    /// <summary>
    /// The security agent as its clients see it.
    /// </summary>
    public interface ISecurityAgent
    {
        /// <summary>
        /// Registers the client of a user session so that it receives the session's messages.
        /// </summary>
        void RegisterInServer(uint userSessionId, ISecurityAgentClient proxy, string proxyId, string userSid);

        /// <summary>
        /// Removes a client registered with <see cref="RegisterInServer"/>.
        /// </summary>
        void UnRegisterFromServer(uint userSessionId, string proxyId);

        /// <summary>
        /// Returns the agent's state for the user session, keyed by the names of
        /// InspectorEntities.SecurityAgentConfigKeys.
        /// </summary>
        IConfiguration GetConfiguration(uint userSessionId);
    }
}
