/*
 * Remote-facing facade over a LocalService. Almost every member forwards its arguments, out
 * parameters and return value unchanged to the single LocalService given at construction, so
 * behaviour, validation and exceptions come from that service. Test event-action dispatching is
 * handled differently: it is started through an AsyncOperationRunner, which is given the private
 * DispatchTestEventAction_ and the action packed in an object array. The caller gets back the
 * IAsyncOperation to track it. The publisher creates one instance per service and registers it
 * immortal, so all remote callers share it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.AccessControl;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.WinOS;

namespace Caltavex
{
	public class LocalServiceUtilizer : 
		MarshalByRefObject,
		ILocalServiceUtilizer
	{
		// members
		private readonly LocalService localService_;

		/// <summary>
		/// Rejects null so every forwarding member can dereference localService_ without further
		/// checks.
		/// </summary>
		public LocalServiceUtilizer(LocalService localService)
		{
			if (localService == null) throw new ArgumentNullException("localService");
			this.localService_ = localService;
		}

		#region ILocalServiceUtilizer members
		public void WriteFile(string fileName,
			string data)
		{
			localService_.WriteFile(fileName, data);
		}

		/// <summary>
		/// The data returned to the caller is whatever LocalService assigns to its out parameter;
		/// nothing is read in this class.
		/// </summary>
		public void ReadFile(string fileName,
			out string data)
		{
			localService_.ReadFile(fileName, out data);
		}

		public bool DeleteFile(string fileName)
		{
			return localService_.DeleteFile(fileName);
		}

		public bool CopyFile(string srcFileName,
			string dstFileName)
		{
			return localService_.CopyFile(srcFileName, dstFileName);
		}

		/// <summary>
		/// The params array is passed through as is; when a caller lists no extra arguments it
		/// arrives as an empty array.
		/// </summary>
		public int RunExe(string exeFileName,
			TimeSpan timeout,
			params string[] args)
		{
			return localService_.RunExe(exeFileName, timeout, args);
		}

		public bool TestFileAccess(string file,
			FileAccessType accessType)
		{
			return localService_.TestFileAccess(file, accessType);
		}

		public bool TestDirectoryAccess(string directory,
			DirectoryAccessType accessType)
		{
			return localService_.TestDirectoryAccess(directory, accessType);
		}

		public void SetDirectoryAccess(string directory,
			string userSid,
			FileSystemRights rights,
			AccessControlType controlType)
		{
			localService_.SetDirectoryAccess(directory, userSid, rights, controlType);
		}

		public ulong GetDirectorySize(string path)
		{
			return localService_.GetDirectorySize(path);
		}

		public ulong GetDiskFreeSpace(string path)
		{
			return localService_.GetDiskFreeSpace(path);
		}

		public void RunEventExe(string exePath,
			string eventBody)
		{
			localService_.RunEventExe(exePath, eventBody);
		}

		public IAsyncOperation BeginTestEventActionDispatching(EventAction eventAction)
		{
			try
			{
				// The action travels as element 0 of the argument array, which
				// DispatchTestEventAction_ unpacks; the dispatch goes through the runner rather
				// than being called directly here.
				return new AsyncOperationRunner(DispatchTestEventAction_, new object[] { eventAction });
			}
			catch (Exception e)
			{
				// Only failures while creating the runner are caught here; they are rethrown as an
				// aborted operation with the InternalError code and the original message.
				throw SOperationAbortedException.WithFormat(Errors.InternalError,
					"{0}", e.GetMessage());
			}
		}
		
		public delegate void AlertActionDispatcher(EventAction action);

		public void SubmitConsoleEvent(Event.Scopes eventScope,
			Event.Ids eventId,
			string userName,
			string consoleHost,
			string details)
		{
			localService_.SubmitConsoleEvent(eventScope, eventId, userName, consoleHost, details);
		}

		public void SubmitServerEvent(Event.Scopes eventScope,
			Event.Ids eventId,
			string details)
		{
			localService_.SubmitServerEvent(eventScope, eventId, details);
		}

		public void SubmitClientEvent(string clientId,
			string hostName,
			string clientVersion,
			string clientBuildNumber,
			AgentTypes agentType,
			Event.Ids eventId,
			Event.Scopes eventScope,
			string userName,
			string details)
		{
			localService_.SubmitClientEvent(clientId, hostName, clientVersion, clientBuildNumber,
				agentType, eventId, eventScope, userName, details);
		}

		/// <summary>
		/// This overload takes the event as a name/value attribute map instead of separate id,
		/// scope, user and details arguments.
		/// </summary>
		public void SubmitClientEvent(string clientId,
			string hostName,
			string clientVersion,
			string clientBuildNumber,
			AgentTypes agentType,
			IDictionary<String,String> eventAttributes)
		{
			localService_.SubmitClientEvent(clientId, hostName, clientVersion, clientBuildNumber,
				agentType, eventAttributes);
		}

		// This methods is used by sub-operations or client agents, to submit an event which
		// depends on a policy action. For example, if the security event was generated due
		// to an action on ourside, then we don't want the server to reject the event.
		public void SubmitClientEvent(string clientId,
			string hostName,
			string clientVersion,
			string clientBuildNumber,
			AgentTypes agentType,
			Event.Ids eventId,
			Event.Scopes eventScope,
			string userName,
			string details,
			bool useGlobalPolicy)
		{
			// useGlobalPolicy is forwarded unchanged; the choice it makes is taken inside
			// LocalService.
			localService_.SubmitClientEvent(clientId, hostName, clientVersion, clientBuildNumber,
				agentType, eventId, eventScope, userName, details, useGlobalPolicy);
		}

		public EventActions GetClientEventAction(ClientEvents clientEvent)
		{
			return localService_.GetClientEventAction(clientEvent);
		}

		/// <summary>
		/// Read from LocalService on every access, so nothing is cached in this class.
		/// </summary>
		public string MachineFingerprint
		{
			get
			{
				return localService_.MachineFingerprint;
			}
		}

		public ILicensingInfo LicensingInfo
		{
			get
			{
				return localService_.LicensingInfo;
			}
		}

		/// <summary>
		/// Returns whatever ILicensingInfo LocalService produces for the key, user name and email;
		/// InstallLicenseKey below has the same shape.
		/// </summary>
		public ILicensingInfo ValidateLicenseKey(string key,
			string userName,
			string email)
		{
			return localService_.ValidateLicenseKey(key, userName, email);
		}

		public ILicensingInfo InstallLicenseKey(string key,
			string userName,
			string email)
		{
			return localService_.InstallLicenseKey(key, userName, email);
		}

		public void ToggleLicensedFeature(ApplicationFeatures feature,
			bool enable)
		{
			this.localService_.ToggleLicensedFeature(feature, enable);
		}

		public void CreateLocalDomainUserAccount(string name,
			string password)
		{
			this.localService_.CreateLocalDomainUserAccount(name, password);
		}

		public void CreateLocalWindowsGroup(string groupName)
		{
			this.localService_.CreateLocalWindowsGroup(groupName);
		}

		public string GetWebSiteId(bool clientSite)
		{
			return this.localService_.GetWebSiteId(clientSite);
		}

		/// <summary>
		/// The three out values are assigned by LocalService.GetWebSiteInfo, which C# requires to
		/// set them before returning.
		/// </summary>
		public void GetWebSiteInfo(string webSiteId, 
			out Int32 port, out string certificate, 
			out string certificateThumbPrint)
		{
			this.localService_.GetWebSiteInfo(webSiteId, out port, out certificate, out certificateThumbPrint);
		}

		public void GetAllWebSiteInfo(string webSiteId, 
			out int sslPort, out int httpPort, out string certificate, 
			out string certThumbPrint)
		{
			this.localService_.GetAllWebSiteInfo(webSiteId, out sslPort, out httpPort, out certificate, out certThumbPrint);
		}

		/// <summary>
		/// emergencyPurgePerformed is filled by LocalService and passed straight back to the
		/// caller.
		/// </summary>
		public void RunAutomaticMaintenance(IDictionary<LogTables, int> tablesDepth, 
			string databaseDataPath,
			int databaseFreeSpaceLimit,
			IConfiguration dbAdminConfig,
			out bool emergencyPurgePerformed)
		{
			this.localService_.RunAutomaticMaintenance(tablesDepth, databaseDataPath, databaseFreeSpaceLimit, dbAdminConfig, out emergencyPurgePerformed);
		}

		public void BackupKeys(string fileName, 
			string password)
		{
			this.localService_.BackupKeys(fileName, password);
		}

		public void BackupLogs(string backupFileName)
		{
			this.localService_.BackupLogs(backupFileName);
		}

		public void BackupServerSystemConfiguration(String backupPath,
			string filePassword,
			bool deleteExistingBackup)
		{
			this.localService_.BackupServerSystemConfiguration(backupPath, filePassword, deleteExistingBackup);
		}

		/// <summary>
		/// The ids are forwarded unchanged; no hashing happens in this class.
		/// </summary>
		public void ActivateConsoles(string[] hashedIds)
		{
			this.localService_.ActivateConsoles(hashedIds);
		}

		public IDictionary GetActiveConsoles()
		{
			return this.localService_.GetActiveConsoles();
		}

		public void RunScheduledReport(ReportSchedule reportSchedule)
		{
			this.localService_.RunScheduledReport(reportSchedule);
		}

		public void ValidateERASIntegrationConfig(string configXML)
		{
			this.localService_.ValidateERASIntegrationConfig(configXML);
		}

		public void RunERASSync()
		{
			this.localService_.RunERASSync();
		}

		public void ValidateDirectoryProvider(string directoryProviderConfigXml)
		{
			this.localService_.ValidateDirectoryProvider(directoryProviderConfigXml);
		}

		/// <summary>
		/// incremental is forwarded as is; the difference between a full and an incremental sync is
		/// decided in LocalService.
		/// </summary>
		public void ExecuteDomainSync(bool incremental)
		{
			this.localService_.ExecuteDomainSync(incremental);
		}

		public string ServerDomainLdap
		{
			get
			{
				return this.localService_.ServerDomainLdap;
			}
		}

		public void CreateClientInstallFolder(string installFolderPath,
			string policyRsaConfig,
			byte[] policySymKey,
			CultureInfo cultureInfo,
			string authorName,
			string sccPolicyName,
			Products product)
		{
			this.localService_.CreateClientInstallFolder(installFolderPath, policyRsaConfig, policySymKey, cultureInfo, authorName, sccPolicyName, product);
		}

		/// <summary>
		/// Arguments and result are untyped objects, passed through without inspection.
		/// </summary>
		public object RunUpdateInternalIdProcessor(object[] args)
		{
			return this.localService_.RunUpdateInternalIdProcessor(args);
		}

		/// <summary>
		/// The resolved user name comes back through the out parameter alongside the boolean
		/// result.
		/// </summary>
		public bool AuthenticateUser(string userId, string password, out string username)
		{
			return this.localService_.AuthenticateUser(userId, password, out username);
		}

		public string GetMachineGuid(string machineName)
		{
			return this.localService_.GetMachineGuid(machineName);
		}

		public string GetUsername(string userId)
		{
			return this.localService_.GetUsername(userId);
		}
		#endregion
		#region Private methods

		// This method mustn't access any LocalServiceClass controls directly.
		private object DispatchTestEventAction_(object[] args)
		{
			// The as cast yields null when element 0 is not an EventAction, and that null is what
			// LocalService then receives; an empty array throws IndexOutOfRangeException here.
			this.localService_.DispatchTestEventAction(args[0] as EventAction);
			// Nothing is produced for the runner, so the operation's result is always null.
			return null;
		}
		#endregion
	}
}
