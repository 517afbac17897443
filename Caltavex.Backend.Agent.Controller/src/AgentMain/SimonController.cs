using Caltavex.Backend.Agent.Controller.AgentMain.MessageCenter;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.AgentMain
{
	/// <summary>
	/// The controller of Simon, the port and device control service. Simon can't run on this
	/// machine: starting it reports a run error, and every command fails, so no suspension,
	/// password or challenge is ever accepted.
	/// </summary>
	public class SimonController : IPortAndDeviceController
	{
		/// <summary>
		/// The items of the information Simon gives (<see cref="GetInfo"/>).
		/// </summary>
		public static class SimonInfoConfigKeys
		{
			/// <summary>Whether protection is enabled or suspended.</summary>
			public const string ProtectionStatus = "ProtectionStatus";
			/// <summary>The time left of a suspension.</summary>
			public const string SuspensionLeft = "SuspensionLeft";
			/// <summary>The hard disk encryption status.</summary>
			public const string HDEncryptionStatus = "HDEncryptionStatus";
			/// <summary>The progress of the hard disk encryption crawler.</summary>
			public const string CrawlerProgress = "CrawlerProgress";
		}

		/// <summary>The error of every command: Simon is not running.</summary>
		private const SimonErrors NOT_RUNNING_ = (SimonErrors)(-1);

		private readonly Tracer tracer_;

		/// <summary>
		/// Creates the controller for the service configuration; repeated messages within
		/// <paramref name="duplicateMessageLifeDuration"/> seconds would be shown once.
		/// </summary>
		public SimonController(IConfiguration serviceConfiguration, uint duplicateMessageLifeDuration, Tracer tracer)
		{
			tracer_ = tracer;
		}

		/// <inheritdoc/>
		public event SimonRunErrorEventHandler SimonRunError = delegate { };

		/// <inheritdoc/>
		public event SimonExitedUnexpectedlyEventHandler SimonExitedUnexpectedly = delegate { };

		/// <inheritdoc/>
		public event SimonMessageCallbackDelegate GotSimonMessage = delegate { };

		/// <inheritdoc/>
		public event PerformUserActionDelegate PerformUserAction = delegate { };

		/// <summary>Never: Simon doesn't run here.</summary>
		public bool Started
		{
			get { return false; }
		}

		/// <summary>Not read back.</summary>
		public AdminMessageManager AdminMessagesManager
		{
			set { }
		}

		/// <summary>
		/// Reports that Simon can't run.
		/// </summary>
		public void StartSimon()
		{
			tracer_.Error("Simon, the port and device control service, is not available on this machine");
			SimonRunError(this, new SimonRunErrorEventArgs("Simon is not available on this machine"));
		}

		/// <summary>Nothing runs to stop.</summary>
		public void StopSimon()
		{
		}

		/// <summary>Not sent: Simon doesn't run.</summary>
		public bool SendCommand(int commandCode)
		{
			return false;
		}

		/// <inheritdoc/>
		public SimonErrors SuspendProtection(string password, bool admin, out long duration)
		{
			duration = 0;
			return NOT_RUNNING_;
		}

		/// <inheritdoc/>
		public SimonErrors ResumeProtection() { return NOT_RUNNING_; }

		/// <inheritdoc/>
		public SimonErrors VerifyAdminPassword(string password) { return NOT_RUNNING_; }

		/// <inheritdoc/>
		public SimonErrors ResetKeyboards(string adminPassword) { return NOT_RUNNING_; }

		/// <inheritdoc/>
		public SimonErrors SendLogs() { return NOT_RUNNING_; }

		/// <inheritdoc/>
		public SimonErrors RefreshPolicy() { return NOT_RUNNING_; }

		/// <inheritdoc/>
		public SimonErrors ReadPolicy() { return NOT_RUNNING_; }

		/// <inheritdoc/>
		public SimonErrors InitOtp() { return NOT_RUNNING_; }

		/// <inheritdoc/>
		public SimonErrors GetCIStatus() { return NOT_RUNNING_; }

		/// <inheritdoc/>
		public SimonErrors PerformOta(string challenge, string response) { return NOT_RUNNING_; }

		/// <inheritdoc/>
		public SimonErrors GetInfo(out IConfiguration info)
		{
			info = null;
			return NOT_RUNNING_;
		}

		/// <inheritdoc/>
		public bool OpenEncryptedVolume(string volumePath, string password, out long errorCode)
		{
			errorCode = (long)NOT_RUNNING_;
			return false;
		}
	}
}
