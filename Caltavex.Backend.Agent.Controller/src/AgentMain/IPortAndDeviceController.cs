/*
 * Declares the control surface for the Simon component: starting and stopping it, raising events
 * for its run errors, unexpected exit and messages, and issuing suspend, resume, admin, policy,
 * log, OTP and encrypted volume requests, most of which report a SimonErrors code.
 */
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.Config;
using Caltavex.Backend.Agent.Controller.AgentMain.MessageCenter;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
	public delegate void SimonMessageCallbackDelegate(object sender, SimonMessageCallbackEventArgs args);
	public delegate void SimonRunErrorEventHandler(object sender, SimonRunErrorEventArgs args);
	public delegate void SimonExitedUnexpectedlyEventHandler(object sender, SimonExitedUnexpectedlyEventArgs args);
	public delegate void PerformUserActionDelegate(Caltavex.Common.Policy.SimonUserActions actionType,params object[] actionParameters);

	public interface IPortAndDeviceController
	{
		// Simon communication events
		event SimonRunErrorEventHandler SimonRunError;
		event SimonExitedUnexpectedlyEventHandler SimonExitedUnexpectedly;
		event SimonMessageCallbackDelegate GotSimonMessage;

		event PerformUserActionDelegate PerformUserAction;

		bool Started { get; }
		void StartSimon();
		void StopSimon();
		bool SendCommand(int commandCode);
		/// <summary>
		/// The out duration must be assigned by every implementation before it returns, even when
		/// the returned code reports a failure.
		/// </summary>
		SimonErrors SuspendProtection(string password,bool admin, out long duration);
		SimonErrors ResumeProtection();
		SimonErrors VerifyAdminPassword(string password);
		SimonErrors ResetKeyboards(string adminPassword);
		SimonErrors SendLogs();
		SimonErrors RefreshPolicy();
		SimonErrors ReadPolicy();
		SimonErrors InitOtp();
		SimonErrors GetCIStatus();
		SimonErrors PerformOta(string challenge, string response);
		SimonErrors GetInfo(out IConfiguration info);
		bool OpenEncryptedVolume(string volumePath, string password, out long errorCode);
		/// <summary>
		/// Write-only property, so the manager is handed in by the owner and cannot be read back
		/// through this interface.
		/// </summary>
		AdminMessageManager AdminMessagesManager { set; }
	}
}
