/*
 * Numbers the agent command kinds from one, so the default value 0 names none of them.
 */
namespace Caltavex.Backend.Agent.Controller.AgentMain.Controller
{
	public enum AgentCommandType
	{
		SendLogs = 1,
		UpdatePolicy = 2,
		Acknowledge = 3,
		AuthenticateAdmin = 4,
		SuspendProtection = 5,
		ResumeProtection = 6,
		Failure = 7,
		UpdateServerUrl = 8
	}
}
