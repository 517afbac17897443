using System;
using System.Collections;

using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Config;

namespace Caltavex.Common.Policy
{
    /// <summary>Publishes and withdraws policies through their publishing chains.</summary>
    public interface IPolicyPublisher : IDisposable
    {
        /// <summary>
        /// Publishes the policy; returns the failures (sink name to message), empty on success,
        /// and gives the configuration the sinks asked to keep.
        /// </summary>
        IDictionary PublishPolicy(IConfiguration config, PolicyPublishTypes type, DlpPolicy policy, out IConfiguration generatedConfig);

        /// <summary>Withdraws the policy; returns the failures like <see cref="PublishPolicy"/>.</summary>
        IDictionary UnpublishPolicy(IConfiguration config, PolicyPublishTypes type, DlpPolicy policy, out IConfiguration generatedConfig);
    }
}
