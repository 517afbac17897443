/*
 * Reads and writes the security action and the logging setting of a SecurityPolicyFormatter, each
 * through a matching get and set pair.
 */
using Caltavex.Common.Policy;

namespace Caltavex.Backend.Agent.Controller.Connector.ObvilixDeviceFilter.Policy
{
	public interface IPolicyMerger
	{
		SecurityActions GetSecurityAction(SecurityPolicyFormatter policy);
		EventActions GetLogging(SecurityPolicyFormatter policy);
		void SetSecurityAction(SecurityPolicyFormatter policy, SecurityActions action);
		void SetLogging(SecurityPolicyFormatter policy, EventActions action);
	}
}
