using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;


namespace Caltavex
{
    /// <summary>
    /// This interface provides the access to the agent activation command
    /// </summary> 
    public interface IAgentActivator
    {
        #region interface methods
        /// <summary>
        /// This method runs the agent activation command
        /// </summary>
        /// <param name="agentId">the agent (client or file encryption) ID. For a client agent, the machine name is used as the ID</param>
        /// <param name="agentType">the agent type</param>
        /// <param name="agentVersion">the agent version</param>
        /// <param name="machineName">the machine name</param>
        /// <param name="requestedFeatures">the requested application features</param>
        /// <returns>the allowed features. An agent may be allowed less features the it requested (e.g. license limitations)</returns>
        /// <remarks>
        /// The input agentId is the ID that the client machine provides when it authenticates. It may contain the user name
        /// </remarks>
        ApplicationFeatures ActivateAgent(string agentId, AgentTypes agentType, AgentVersion agentVersion, string machineName,
                                          ApplicationFeatures requestedFeatures);
        #endregion
    }
}
