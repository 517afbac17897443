/*
 * Defines delegate types and an event contract through which a component announces that cached
 * policy data is stale: one policy by id, all policies, all associations, metadata, or the
 * policies of given features.
 */
namespace Caltavex.Backend.Server.Policy
{
	public delegate void InvalidatePolicyHandler(uint policyId);
    public delegate void InvalidateAllPoliciesHandler();
    public delegate void InvalidateAllPolicyAssociationsHandler();
    public delegate void InvalidatePolicyMetadataHandler();
    public delegate void InvalidateAllPoliciesByFeatureHandler(string[] features);

	public interface ICacheInvalidator
	{
        event InvalidatePolicyHandler InvalidatePolicy;
        event InvalidateAllPoliciesHandler InvalidateAllPolicies;
        event InvalidateAllPolicyAssociationsHandler InvalidateAllPolicyAssociations;
        event InvalidatePolicyMetadataHandler InvalidatePolicyMetadata;
        event InvalidateAllPoliciesByFeatureHandler InvalidateAllPoliciesByFeature;
	}
}
