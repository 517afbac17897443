/*
 * Lists the commands issued to Simon; the suspend and check-in calls return an int, the rest
 * return nothing.
 */
namespace Caltavex.Backend.Agent.Controller.AgentMain
{
	public interface ISimonCommands
	{
		void UpdatePolicy();
		void SendLogs();
		int OneTimeSuspend(string oneTimePassword);
		void OneTimeSuspensionResume();
		int AdminSuspend(string adminPassword);
		void AdminSuspensionResume();
		int HDEncryptionCheckIn(string pasword);
		void ResetKeyboards();
	}
}
