using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;

namespace Caltavex.Common.Policy.Publishing
{
    /// <summary>
    /// Publishes a policy by running the sinks of its publishing chain in order on one
    /// published policy, of the policy type the configuration's "policyType" item names. A
    /// failing sink is recorded; a failing mandatory sink also stops the chain.
    /// </summary>
    public class PolicyPublisher : IPolicyPublisher
    {
        private const string PolicyTypeItem_ = "policyType";

        private readonly Tracer tracer_;
        private readonly IPublishChainProvider chainProvider_;

        /// <summary>A publisher over the chains of the provider.</summary>
        public PolicyPublisher(Tracer tracer, IPublishChainProvider chainProvider)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            if (chainProvider == null) throw new ArgumentNullException("chainProvider");
            tracer_ = tracer;
            chainProvider_ = chainProvider;
        }

        /// <summary>Publishes the policy (see <see cref="IPolicyPublisher.PublishPolicy"/>).</summary>
        public IDictionary PublishPolicy(IConfiguration config, PolicyPublishTypes type, DlpPolicy policy, out IConfiguration generatedConfig)
        {
            return Run_(config, type, policy, true, out generatedConfig);
        }

        /// <summary>Withdraws the policy (see <see cref="IPolicyPublisher.UnpublishPolicy"/>).</summary>
        public IDictionary UnpublishPolicy(IConfiguration config, PolicyPublishTypes type, DlpPolicy policy, out IConfiguration generatedConfig)
        {
            return Run_(config, type, policy, false, out generatedConfig);
        }

        /// <summary>The sinks belong to the chain provider, so there is nothing to release here.</summary>
        public void Dispose()
        {
        }

        private IDictionary Run_(IConfiguration config, PolicyPublishTypes type, DlpPolicy policy, bool publish,
            out IConfiguration generatedConfig)
        {
            if (config == null) throw new ArgumentNullException("config");
            if (policy == null) throw new ArgumentNullException("policy");
            IDictionary failures = new Hashtable();
            ReadWriteMemoryConfiguration persist = new ReadWriteMemoryConfiguration();
            generatedConfig = persist;
            ReadWriteMemoryConfiguration sharedConfig = new ReadWriteMemoryConfiguration(config);
            PolicyTypes policyType = config[PolicyTypeItem_] is PolicyTypes ? (PolicyTypes)config[PolicyTypeItem_] : PolicyTypes.None;
            Dictionary<PolicyTypes, PublishedPolicy> policies = new Dictionary<PolicyTypes, PublishedPolicy>();
            policies[policyType] = new PublishedPolicy(policy);
            foreach (IPublishSink sink in chainProvider_.GetPublishChain(policy, type))
            {
                try
                {
                    if (publish)
                    {
                        sink.Publish(sharedConfig, policy, policies, CultureInfo.CurrentCulture, persist);
                    }
                    else
                    {
                        sink.Unpublish(sharedConfig, policy, policies, persist);
                    }
                }
                catch (Exception e)
                {
                    tracer_.Warning(e, "{0} sink {1} failed for policy {2}", sink.IsMandatory ? "Mandatory publish" : "Publish",
                        sink.Name, policy.Name);
                    failures[sink.Name] = e.Message;
                    if (sink.IsMandatory)
                    {
                        break;
                    }
                }
            }
            return failures;
        }
    }
}
