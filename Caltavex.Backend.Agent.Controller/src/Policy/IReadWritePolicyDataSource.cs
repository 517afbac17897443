/*
 * Extends read-only policy access with committing policies from an update provider for a user SID,
 * returning a collection of strings, and with setting the current user.
 */
using System.Collections.Generic;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders;

namespace Caltavex.Backend.Agent.Controller.Policy
{
	public interface IReadWritePolicyDataSource : IReadOnlyPolicyDataSource, System.IDisposable
	{		
		ICollection<string> CommitPoliciesAndDefinitions(IPolicyUpdateProvider provider, string userSID);
		void SetCurrentUser(string userSID, string userName);
	}
}
