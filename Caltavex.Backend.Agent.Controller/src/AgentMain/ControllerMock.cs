using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Utils.Config;
using Caltavex.Backend.Agent.Controller.AgentMain.MessageCenter;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
	/// <summary>
	/// Implements IPortAndDeviceController without any real service: commands report success and
	/// only the Started flag holds state.
	/// </summary>
	public class ControllerMock : IPortAndDeviceController
	{
		#region public interface implementation
		/// <summary>
		/// This event will be fired when Simon encounters a fatal error, and exits.
		/// </summary>
		public event SimonRunErrorEventHandler SimonRunError = delegate {};

		/// <summary>
		/// This event will be fired when Simon exits unexpectedly. (Exit code is nonzero)
		/// </summary>
		public event SimonExitedUnexpectedlyEventHandler SimonExitedUnexpectedly = delegate {};

		/// <summary>
		/// This event will be fired when we get a message from Simon.
		/// </summary>
		public event SimonMessageCallbackDelegate GotSimonMessage = delegate {};


		/// <summary>
		/// This event will be fired when Simon requests that the Inspector do one of the
		/// actions in <see cref="Caltavex.Common.Policy.SimonUserActions"/>.
		/// </summary>
		public event PerformUserActionDelegate PerformUserAction = delegate {};


		public void StartSimon()
		{
			// The start/stop flag is the only state here, read back through Started.
			controllerStarted_ = true;
		}

		public void StopSimon()
		{
			controllerStarted_ = false;
		}

		/// <summary>
		/// Sends one of the simple commands that do not need parameters or
		/// do not have return values.
		/// </summary>
		/// <param name="commandCode">EV_RECORD_CMD_* from global.h</param>
		/// <returns>Always true.</returns>
		public bool SendCommand(int commandCode)
		{
			// Any command code is accepted and reported as sent.
			return true;
		}


		/// <summary>
		/// Suspend Protection for a 24 hours.
		/// </summary>
		/// <param name="password">The password typed by the admin.</param>
		/// <param name="admin">true is the given password is the administrator's one. false if it is the OTP's one.</param>
		/// <param name="duration">The suspend's duration in seconds.</param>
		/// <returns></returns>
		public SimonErrors SuspendProtection(string password, bool admin, out long duration)
		{
			// 24 * 3600 = 86400 seconds; the password and admin flag are not checked, so every
			// call succeeds.
			duration = 24 * 3600; // 24h
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// Resumes protection after a local suspend.
		/// </summary>
		/// <returns>SIMON_SUCCESS</returns>
		public SimonErrors ResumeProtection()
		{
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// Verifies the Administrator Password.
		/// </summary>
		/// <param name="password">The password typed by the admin.</param>
		/// <returns></returns>
		public SimonErrors VerifyAdminPassword(string password)
		{
			// Any password, empty or null included, is reported as valid.
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// Resets persistent lockout state & password history of encrypted devices.
		/// </summary>
		/// <param name="adminPassword">The password typed by the admin.</param>
		/// <returns></returns>
		public SimonErrors ResetKeyboards(string adminPassword)
		{
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// Send logs to server
		/// </summary>
		/// <returns>SIMON_SUCCESS</returns>
		public SimonErrors SendLogs()
		{
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// tells the Simon to reread the effective policy because its settings were probably updated by the controller.
		/// </summary>
		/// <returns></returns>
		public SimonErrors RefreshPolicy()
		{
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// tells the Simon to reread the effective policy because its settings were probably updated by the controller.
		/// </summary>
		/// <returns></returns>
		public SimonErrors ReadPolicy()
		{
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// Init the offline OTP.
		/// </summary>
		/// <returns></returns>
		public SimonErrors InitOtp()
		{
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// Get the current state of the disk encryption driver, so the Inspector can send it for prompting the user.
		/// </summary>
		/// <returns></returns>
		public SimonErrors GetCIStatus()
		{
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// Unlocks offline device while in pre-os environment.
		/// </summary>
		/// <param name="challenge">The challenge for the OTP.</param>
		/// <param name="response">The OTP's response - should be zero ('\0') terminated.</param>
		/// <returns></returns>
		public SimonErrors PerformOta(string challenge, string response)
		{
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// Fetches general configuration information from the Simon.
		/// </summary>
		/// <param name="info">Output: Information available from the Simon.</param>
		/// <returns>The method itself returns error code.</returns>
		public SimonErrors GetInfo(out IConfiguration info)
		{
			// Callers get a null configuration together with a success code, so they must handle
			// null.
			info = null;
			return SimonErrors.SIMON_SUCCESS;
		}

		/// <summary>
		/// Mounts encrypted volume while in post-os environment.
		/// </summary>
		/// <param name="volumePath">Volume GUID path (without terminating '\')</param>
		/// <param name="password">Password of the volume</param>
		/// <param name="errorCode">Error code in case the method returns 'false' (according to OpenFileShareCryptoVolumeResult).</param>
		/// <returns></returns>
		public bool OpenEncryptedVolume(string volumePath, string password, out long errorCode)
		{
			// Always succeeds with error code 0, whatever the path or password.
			errorCode = 0;
			return true;
		}

		/// <value>True if we are connected to the Simon</value>
		public bool Started
		{
			get { return controllerStarted_; }
		}

        /// <value>The admin messages manager</value>
        public AdminMessageManager AdminMessagesManager
        {
			// The assigned manager is discarded, and the property has no getter.
			set {}
        }
		#endregion

		bool controllerStarted_;
	}
}
