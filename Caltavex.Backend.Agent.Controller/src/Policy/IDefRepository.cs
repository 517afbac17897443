/*
 * Saves policy definitions, commits a machine DlpPolicy and stores key-value strings.
 */
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Backend.Agent.Controller.Policy
{
	public interface IDefRepository
	{
		void SaveDef(PolicyDefinition def);
		void CommitMachinePolicy(DlpPolicy addedPolicy);
		void StoreData(string key, string value);
	}
}
