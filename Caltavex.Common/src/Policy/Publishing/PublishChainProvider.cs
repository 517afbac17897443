using System;
using System.Collections.Generic;

namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>
    /// The publishing chains registered per publishing type and body feature. The chain of a
    /// policy is the chains of its features, in the order of its bodies, each sink once.
    /// </summary>
    public class PublishChainProvider : IPublishChainProvider
    {
        private readonly Dictionary<string, IList<IPublishSink>> chains_ = new Dictionary<string, IList<IPublishSink>>();

        /// <summary>Registers the chain of a publishing type and feature.</summary>
        public void AddChain(PolicyPublishTypes type, string feature, IList<IPublishSink> sinks)
        {
            if (feature == null) throw new ArgumentNullException("feature");
            if (sinks == null) throw new ArgumentNullException("sinks");
            chains_[Key_(type, feature)] = sinks;
        }

        /// <summary>The sinks, in order, that publish the policy in the given way.</summary>
        public IList<IPublishSink> GetPublishChain(DlpPolicy policy, PolicyPublishTypes type)
        {
            if (policy == null) throw new ArgumentNullException("policy");
            List<IPublishSink> result = new List<IPublishSink>();
            foreach (string feature in policy.GetFeaturesStrings())
            {
                IList<IPublishSink> chain;
                if (chains_.TryGetValue(Key_(type, feature), out chain))
                {
                    foreach (IPublishSink sink in chain)
                    {
                        if (!result.Contains(sink))
                        {
                            result.Add(sink);
                        }
                    }
                }
            }
            return result;
        }

        private static string Key_(PolicyPublishTypes type, string feature)
        {
            return (int)type + "|" + feature;
        }
    }
}
