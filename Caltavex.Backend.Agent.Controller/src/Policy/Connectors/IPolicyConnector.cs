/*
 * Handles a numeric WMI command and processes policies, reporting a bool.
 */
namespace Caltavex.Backend.Agent.Controller.Policy.Connectors
{
	public interface IPolicyConnector
	{
		void ProcessWMICommand(int command);
		bool ProcessPolicies();
	}
}
