/*
 * Publishes a policy, given by id or as a DlpPolicy, for a client AgentVersion with a publish
 * type, machine flag and configuration, returning a PublishedPolicy.
 */
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Config;

namespace Caltavex.Backend.Server.Policy
{
    public interface IPolicyServerPublishChain
    {
        PublishedPolicy Publish(AgentVersion clientVersion, object policyId, PolicyPublishTypes type, bool machine, IConfiguration config);
        PublishedPolicy Publish(AgentVersion clientVersion, DlpPolicy policy, PolicyPublishTypes type, bool machine, IConfiguration config);
        DlpPolicy GetPolicyToPublish(object policyId);
    }
}
