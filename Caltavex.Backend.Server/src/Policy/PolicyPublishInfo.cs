using Caltavex.Common.Policy;
using Caltavex.Utils.Config;

namespace Caltavex.Backend.Server.Policy
{
    /// <summary>What one publish task of PolicyManagerServer publishes: a policy and its publish configuration.</summary>
    internal class PolicyPublishInfo
    {
        /// <summary>The policy to publish.</summary>
        public DlpPolicy Policy { get; set; }

        /// <summary>The configuration to publish it with.</summary>
        public IConfiguration PublishConfig { get; set; }
    }
}
