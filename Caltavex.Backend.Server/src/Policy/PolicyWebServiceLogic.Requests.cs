using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Server.Policy
{
    public static partial class PolicyWebServiceLogic
    {
        /// <summary>
        /// The machine policy request of agents that send no authentication data: served as an
        /// authenticated request with no ids or tokens.
        /// </summary>
        public static WebServiceStatus GetDLPMachinePolicy(AgentTypes agentType, string agentVersion, string agentId,
            string machineName, string userName, int agentSnapshot, byte[] agentHash,
            out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
        {
            return GetDLPMachinePolicy(agentType, agentVersion, agentId, null, null, machineName, null, userName,
                agentSnapshot, agentHash, out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
        }

        /// <summary>
        /// The user policy request of agents that send no authentication data: served as an
        /// authenticated request with no ids or tokens.
        /// </summary>
        public static WebServiceStatus GetDLPUserPolicy(AgentTypes agentType, string agentVersion, string agentId,
            string machineName, string userName, int agentSnapshot, byte[] agentHash,
            out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
        {
            return GetDLPUserPolicy(agentType, agentVersion, agentId, null, null, machineName, null, null, null, userName,
                agentSnapshot, agentHash, out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
        }

        /// <summary>
        /// The policies of a principal: the end point's (machine) policies or its user's. Any other
        /// principal type is an invalid argument. The agent's requested features are not needed:
        /// the features served follow the agent's type, version and licence.
        /// </summary>
        public static WebServiceStatus GetDLPPolicies(PolicyTypes policyType, AgentTypes agentType, string agentVersion,
            string endPointId, string endPointDisplayName, string userDisplayName, string[] requestedFeatures,
            int agentSnapshot, byte[] agentHash,
            out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
        {
            switch (policyType)
            {
                case PolicyTypes.eEndPointPolicy:
                    return GetDLPMachinePolicy(agentType, agentVersion, endPointId, endPointDisplayName, userDisplayName,
                        agentSnapshot, agentHash, out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
                case PolicyTypes.eUserPolicy:
                    return GetDLPUserPolicy(agentType, agentVersion, endPointId, endPointDisplayName, userDisplayName,
                        agentSnapshot, agentHash, out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
                default:
                    serverSnapshot = 0;
                    serverHash = null;
                    policies = null;
                    cert = null;
                    publishConfig = null;
                    return WebServiceStatus.InvalidArgument;
            }
        }
    }
}
