namespace Caltavex.Protector.Admin.App.ManagementServer
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Security.AccessControl;

	using Caltavex.Common.Domain;
	using Caltavex.Common.Events;
	using Caltavex.Common.Policy;
	using Caltavex.Common.Reporting;
	using Caltavex.Utils.Async;
	using Caltavex.Utils.Config;
	using Caltavex.Utils.Exceptions;
	using Caltavex.Utils.Licensing;
	using Caltavex.Utils.WinOS;

	/// <summary>
	/// Contract for the local management service; each member is one operation a caller can
	/// request, so changing a signature breaks every implementer and caller together.
	/// </summary>
	public interface ILocalServiceUtilizer
	{
		void WriteFile(string fileName, string data);
		/// <summary>
		/// File contents come back through an out parameter rather than a return value, so every
		/// implementation has to assign data before returning normally.
		/// </summary>
		void ReadFile(string fileName, out string data);
		/// <summary>
		/// Failure is reported as a bool result, so callers must check it rather than rely on an
		/// exception.
		/// </summary>
		bool DeleteFile(string fileName);
		/// <summary>
		/// Like DeleteFile, the outcome is a bool the caller has to check.
		/// </summary>
		bool CopyFile(string srcFileName, string dstFileName);
		/// <summary>
		/// Arguments are passed as a params array, so a caller can list them inline or hand over a
		/// prepared array; the timeout bounds the run and an int result is reported back.
		/// </summary>
		int RunExe(string exeFileName, TimeSpan timeout, params string[] args);
		
		/// <summary>
		/// Tests read/write access to specified file
		/// </summary>
		/// <param name="file">File name (no AV paths!)</param>
		/// <param name="accessType">Principal read or write access</param>
		/// <returns>True if permission given</returns>
		/// <exception cref="SaferException"><c>FileNotFound</c> when <c>file</c> does not exists</exception>
		[Throws(Errors.FileNotFound, "File could not be found")]
		bool TestFileAccess(string file, FileAccessType accessType);

		/// <summary>
		/// Tests read/write access to specified directory
		/// </summary>
		/// <param name="directory">Directory name (no AV paths!)</param>
		/// <param name="accessType">Principal read or write access</param>
		/// <returns>True if permission given</returns>
		/// <exception cref="SaferException"><c>DirectoryNotFound</c> when <c>directory</c> does not exists</exception>
		[Throws(Errors.DirectoryNotFound, "Directory could not be found")]
		bool TestDirectoryAccess(string directory, DirectoryAccessType accessType);

		/// <summary>
		/// Set permissions for specified directory
		/// </summary>
		/// <param name="directory">Directory name (no AV paths!)</param>
		/// <param name="userSid">User Sid</param>
		/// <param name="rights">Filesystem rights</param>
		/// <param name="controlType">Allow or deny the rights</param>
		/// <exception cref="SaferException"><c>DirectoryNotFound</c> when <c>directory</c> does not exists</exception>
		[Throws(Errors.DirectoryNotFound, "Directory could not be found")]
		void SetDirectoryAccess(string directory, string userSid, FileSystemRights rights, AccessControlType controlType);

		/// <summary>
		/// Get the size of the directory (including subdirectories and files)
		/// </summary>
		/// <param name="path">Directory path</param>
		/// <returns>The size.</returns>
		ulong GetDirectorySize(string path);

		/// <summary>
		/// Get available free space for current user
		/// </summary>
		/// <param name="path">Any path</param>
		ulong GetDiskFreeSpace(string path);
		
		IAsyncOperation BeginTestEventActionDispatching(EventAction eventAction);

		/// <summary>
		/// Submits a console event.
		/// </summary>
		/// <param name="eventScope">The event scope.</param>
		/// <param name="eventId">The event id.</param>
		/// <param name="userName">Username</param>
		/// <param name="consoleHost">Console host</param>
		/// <param name="details">The details.</param>
		void SubmitConsoleEvent(Event.Scopes eventScope, Event.Ids eventId, string userName, string consoleHost, string details);

		/// <summary>
		/// Submits a server event.
		/// </summary>
		/// <param name="eventScope">The event scope.</param>
		/// <param name="eventId">The event id.</param>
		/// <param name="details">The details.</param>
		void SubmitServerEvent(Event.Scopes eventScope, Event.Ids eventId, string details);

		/// <summary>
		/// Submits a client event.
		/// </summary>
		/// <param name="clientId">The client id.</param>
		/// <param name="hostName">Name of the host.</param>
		/// <param name="clientVersion">The client version.</param>
		/// <param name="clientBuildNumber">The client build number.</param>
		/// <param name="agentType">Type of the agent.</param>
		/// <param name="eventId">The event id.</param>
		/// <param name="eventScope">The event scope.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="details">The details.</param>
		void SubmitClientEvent(string clientId, string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType, Event.Ids eventId, Event.Scopes eventScope, string userName, string details);

		/// <summary>
		/// Submits a client event.
		/// </summary>
		/// <param name="clientId">The client id.</param>
		/// <param name="hostName">Name of the host.</param>
		/// <param name="clientVersion">The client version.</param>
		/// <param name="clientBuildNumber">The client build number.</param>
		/// <param name="agentType">Type of the agent.</param>
		/// <param name="eventId">The event id.</param>
		/// <param name="eventScope">The event scope.</param>
		/// <param name="userName">Name of the user.</param>
		/// <param name="details">The details.</param>
		/// <param name="useGlobalPolicy">Submit with global policy or client specific one</param>
		void SubmitClientEvent(string clientId, string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType, Event.Ids eventId, Event.Scopes eventScope, string userName, string details, bool useGlobalPolicy);

		/// <summary>
		/// This overload takes the event as a string attribute map instead of the typed id and
		/// scope used by the overloads above, so any required keys are agreed outside this
		/// signature.
		/// </summary>
		void SubmitClientEvent(string clientId, string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType, IDictionary<string, string> eventAttributes);

		void RunEventExe(string exePath, string eventBody);

		EventActions GetClientEventAction(ClientEvents clientEvent);

		#region Licensing
		
		/// <summary>
		/// Gets the current licensing info
		/// </summary>
		ILicensingInfo LicensingInfo {
			get;
		}

		/// <summary>
		/// Attempts to validate given license key
		/// </summary>
		ILicensingInfo ValidateLicenseKey(string key, string userName, string email);

		/// <summary>
		/// Installs License Key.
		/// </summary>
		/// <param name="key">License key.</param>
		/// <param name="userName">User name.</param>
		/// <param name="email">Email.</param>
		/// <returns>Installed license</returns>
		ILicensingInfo InstallLicenseKey(string key, string userName, string email);

		/// <summary>
		/// The Machine's fingerprint used for licensing.
		/// </summary>
		string MachineFingerprint { get; }


		#endregion Licensing

		/// <summary>
		/// Creates a domain user account.
		/// </summary>
		/// <param name="name">The account's name.</param>
		/// <param name="password">The account's password.</param>
		[Throws(Errors.InvalidUserName, "The specified username is invalid.")]
		[Throws(Errors.AccessDenied, "Access denied when trying to create new user")]
		[Throws(Errors.AlreadyExists, "The account already exists.")]
		void CreateLocalDomainUserAccount(string name, string password);

		/// <summary>
		/// Creates a local windows group.
		/// </summary>
		/// <param name="groupName">Name of the group.</param>
		[Throws(Errors.External, "External error occured.")]
		[Throws(Errors.AccessDenied, "Access denied when trying to create new group.")]
		[Throws(Errors.AlreadyExists, "The group already exists.")]
		void CreateLocalWindowsGroup(string groupName);

		string GetWebSiteId(bool clientSite);
		/// <summary>
		/// All three outputs are out parameters and are only meaningful when the call returns
		/// without throwing.
		/// </summary>
		void GetWebSiteInfo(string webSiteId, out int port, out string certificate, out string certificateThumbPrint);

		void BackupLogs(string backupFileName);

		[Throws(Errors.Internal, "")]
		void BackupKeys(string fileName, string password);
		void BackupServerSystemConfiguration(string backupPath, string filePassword, bool deleteExistingBackup);		

		/// <summary>
		/// Each LogTables entry carries its own int value; the out flag tells the caller whether an
		/// emergency purge ran, and it must be assigned on every normal return.
		/// </summary>
		void RunAutomaticMaintenance(IDictionary<LogTables, int> tablesDepth, string databaseDataPath, int databaseFreeSpaceLimit, IConfiguration dbAdminConfig, out bool emergencyPurgePerformed);

		/// <summary>
		/// Ids arrive already hashed, so callers pass the hashed form rather than raw ids.
		/// </summary>
		void ActivateConsoles(string[] hashedIds);

		/// <summary>
		/// Non-generic dictionary: the key and value types of the active consoles are not fixed by
		/// this contract, so the caller casts entries itself.
		/// </summary>
		IDictionary GetActiveConsoles();

		void RunScheduledReport(ReportSchedule reportSchedule);

		void ValidateDirectoryProvider(string directoryProviderConfigXml);
		/// <summary>
		/// The flag chooses between an incremental and a full directory sync.
		/// </summary>
		void ExecuteDomainSync(bool incremental);

		string PluginsManagerURL
		{
			get;
		}

		string ServerDomainLdap
		{
			get;
		}

		/// <summary>
		/// The policy symmetric key is passed as raw bytes together with the RSA config string.
		/// </summary>
		void CreateClientInstallFolder(string installFolderPath, string policyRsaConfig, byte[] policySymKey,
			System.Globalization.CultureInfo cultureInfo, string authorName, string sccPolicyName);
		/// <summary>
		/// Arguments and result are untyped, so the caller and the implementation must agree on the
		/// count, order and types of the array items; the compiler cannot check them.
		/// </summary>
		object RunUpdateInternalIdProcessor(object[] args);

		/// <summary>
		/// The resolved username is returned through the out parameter alongside the bool result,
		/// so callers should read it only when the result is true.
		/// </summary>
		bool AuthenticateUser(string userId, string password, out string username);

		string GetMachineGuid(string machineName);

		string GetUsername(string userId);
	}
}
