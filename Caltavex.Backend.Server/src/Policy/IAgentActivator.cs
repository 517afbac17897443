/*
 * One call takes an agent's id, type, version, machine name and requested features, and returns an
 * ApplicationFeatures value.
 */
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Server.Policy
{
    public interface IAgentActivator
    {
        ApplicationFeatures ActivateAgent(string agentId, AgentTypes agentType, AgentVersion agentVersion, string machineName, ApplicationFeatures requestedFeatures);
    }
}
