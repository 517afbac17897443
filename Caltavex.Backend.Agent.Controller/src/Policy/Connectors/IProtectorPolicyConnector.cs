/*
 * Forwards protection requests, namely suspend, resume, admin password checks, keyboard reset, OTA
 * and encrypted volume opening, returning SecurityAgentErrors codes, bools or configuration.
 */
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.Config;

namespace Caltavex.Backend.Agent.Controller.Policy.Connectors
{
	public interface IProtectorPolicyConnector
	{
		void SendLogs();
		/// <summary>
		/// duration must be set by implementations on every return path.
		/// </summary>
		SecurityAgentErrors SuspendProtection(string password, bool admin, out long duration);
		SecurityAgentErrors ResetKeyboards(string password);
		SecurityAgentErrors ResumeProtection();
		IConfiguration GetInfo();
		SecurityAgentErrors VerifyAdminPassword(string password);
		void SendCommand(int commandCode);
		bool PerformOta(string challenge, string response);
		bool OpenEncryptedVolume(string volumePath, string password, out long errorCode);
	}
}
