/*
 * Exposes a provider that fetches user and machine policies plus definition data as full
 * definitions, deltas and items to flush, along with flags describing what changed.
 */
using System.Collections.Generic;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Backend.Agent.Controller.Policy.Repository;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Config;

namespace Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders
{
	public interface IPolicyUpdateProvider
	{
		ProviderReturnValues GetPoliciesAndDefinitions();
		ProviderReturnValues PostProcess();		
		IList<DlpPolicy> UserDlpPolicies { get; }
		IList<DlpPolicy> MachineDlpPolicies { get; }
		List<object> DefinitionsToFlush { get; }
		List<RawBytes> DefinitionDeltas { get; }
		List<PolicyDefinition> FullDefinitions { get; }		
		bool MachinePoliciesUpdated { get; }
		bool UserPoliciesUpdated { get; }
		bool UserPoliciesRecieved { get; }
		bool MachinePoliciesProviderChanged { get; }
		bool UserPoliciesProviderChanged { get; }
		IConfiguration PublishConfig { get; }
	}

	/// <summary>
	/// Success is 0, so a default ProviderReturnValues reads as Success, not Fail.
	/// </summary>
	public enum ProviderReturnValues { Success, DenialAtSource, Fail }
}
