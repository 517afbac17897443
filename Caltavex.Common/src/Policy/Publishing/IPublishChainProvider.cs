using System.Collections.Generic;

namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>Gives the publishing sinks that apply to a policy.</summary>
    public interface IPublishChainProvider
    {
        /// <summary>The sinks, in order, that publish the policy in the given way.</summary>
        IList<IPublishSink> GetPublishChain(DlpPolicy policy, PolicyPublishTypes type);
    }
}
