/*
 * Exposes policy-cache invalidation events that any code can raise explicitly through the matching
 * Fire method, passing a policy id or feature list where the event carries one. Each Fire method
 * checks for subscribers first, so raising an event nobody listens to does nothing.
 */
namespace Caltavex.Backend.Server.Policy
{
    public class ExplicitCacheInvalidator : ICacheInvalidator
    {
        public event InvalidatePolicyHandler InvalidatePolicy;
        public event InvalidateAllPoliciesHandler InvalidateAllPolicies;
        public event InvalidateAllPolicyAssociationsHandler InvalidateAllPolicyAssociations;
        public event InvalidatePolicyMetadataHandler InvalidatePolicyMetadata;
        public event InvalidateAllPoliciesByFeatureHandler InvalidateAllPoliciesByFeature;

        /// <summary>
        /// Handlers run synchronously on the caller's thread in subscription order; an exception
        /// thrown by one skips the remaining handlers and reaches the caller.
        /// </summary>
        public void FireInvalidatePolicy(uint policyId)
        {
            if (InvalidatePolicy != null)
            {
                InvalidatePolicy(policyId);
            }
        }

        public void FireInvalidateAllPolicies()
        {
            if (InvalidateAllPolicies != null)
            {
                InvalidateAllPolicies();
            }
        }

        public void FireInvalidateAllPoliciesByFeature(string[] features)
        {
            if (InvalidateAllPoliciesByFeature != null)
            {
                InvalidateAllPoliciesByFeature(features);
            }
        }

        public void FireInvalidateAllPolicyAssociations()
        {
            if (InvalidateAllPolicyAssociations != null)
            {
                InvalidateAllPolicyAssociations();
            }
        }

        public void FireInvalidatePolicyMetadata()
        {
            if (InvalidatePolicyMetadata != null)
            {
                InvalidatePolicyMetadata();
            }
        }
    }
}
