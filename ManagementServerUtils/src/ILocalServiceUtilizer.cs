/*
 * Declares the local server operations a caller can invoke, grouped by area: file and directory
 * access, event submission, licensing, local accounts, web site settings, backup, maintenance,
 * consoles, reports, directory sync, deployment packages and user authentication. Several members
 * carry Throws attributes that list the error codes and messages callers should plan for. Results
 * that need more than one value come back through out parameters rather than a return type.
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
using Caltavex.Utils.Async;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.WinOS;

namespace Caltavex
{
    /// <summary>
    /// Besides its methods, the interface exposes state only through three read-only properties:
    /// LicensingInfo, MachineFingerprint and ServerDomainLdap.
    /// </summary>
    public interface ILocalServiceUtilizer
    {
        //File
        void WriteFile(string fileName, string data);
        /// <summary>
        /// The file contents come back through the out parameter rather than a return value, so
        /// callers must supply a string variable to receive them.
        /// </summary>
        void ReadFile(string fileName, out string data);
        bool DeleteFile(string fileName);
        bool CopyFile(string srcFileName, string dstFileName);
        /// <summary>
        /// With params, callers can list arguments inline, as RunExe(path,
        /// TimeSpan.FromSeconds(30), "-a", "-b"), or pass none at all.
        /// </summary>
        int RunExe(string exeFileName, TimeSpan timeout, params string[] args);
        /// <summary>
        /// A missing file is declared as an Errors.FileNotFound error, separate from the bool
        /// result of the access test.
        /// </summary>
        [Throws(Errors.FileNotFound, "File could not be found")]
        bool TestFileAccess(string file, FileAccessType accessType);
        [Throws(Errors.DirectoryNotFound, "Directory could not be found")]
        bool TestDirectoryAccess(string directory, DirectoryAccessType accessType);
        /// <summary>
        /// The rights and control type are the standard System.Security.AccessControl types, so
        /// FileSystemRights flags pair with AccessControlType.Allow or Deny for the SID string
        /// given.
        /// </summary>
        [Throws(Errors.DirectoryNotFound, "Directory could not be found")]
        void SetDirectoryAccess(string directory, string userSid, FileSystemRights rights, AccessControlType controlType);
        /// <summary>
        /// ulong covers sizes beyond the range of int and uint, so large directories and disks fit
        /// without overflow.
        /// </summary>
        ulong GetDirectorySize(string path);
        ulong GetDiskFreeSpace(string path);

        //Event
        IAsyncOperation BeginTestEventActionDispatching(EventAction eventAction);
        void SubmitConsoleEvent(Event.Scopes eventScope, Event.Ids eventId, string userName, string consoleHost, string details);
        void SubmitServerEvent(Event.Scopes eventScope, Event.Ids eventId, string details);
        /// <summary>
        /// The first overload takes the event id, scope, user name and details as separate
        /// arguments.
        /// </summary>
        void SubmitClientEvent(string clientId, string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType, Event.Ids eventId, Event.Scopes eventScope, string userName, string details);
        /// <summary>
        /// This overload adds the useGlobalPolicy flag to the same arguments as the one above.
        /// </summary>
        void SubmitClientEvent(string clientId, string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType, Event.Ids eventId, Event.Scopes eventScope, string userName, string details, bool useGlobalPolicy);
        /// <summary>
        /// This overload passes the event as a string-keyed attribute dictionary instead of
        /// separate id, scope, user and details arguments.
        /// </summary>
        void SubmitClientEvent(string clientId, string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType, IDictionary<string, string> eventAttributes);
        void RunEventExe(string exePath, string eventBody);
        EventActions GetClientEventAction(ClientEvents clientEvent);

        //Licensing
        ILicensingInfo LicensingInfo { get; }
        /// <summary>
        /// This method and InstallLicenseKey take the same key, user name and email, and both
        /// return ILicensingInfo.
        /// </summary>
        ILicensingInfo ValidateLicenseKey(string key, string userName, string email);
        ILicensingInfo InstallLicenseKey(string key, string userName, string email);
        void ToggleLicensedFeature(ApplicationFeatures feature, bool enable);

        // Server Info
        string  MachineFingerprint { get; }

        // Server
        [Throws(Errors.InvalidUserName, "The specified username is invalid.")]
        [Throws(Errors.AccessDenied, "Access denied when trying to create new user")]
        [Throws(Errors.AlreadyExists, "The account already exists.")]
        void CreateLocalDomainUserAccount(string name, string password);
        /// <summary>
        /// Group creation declares ExternalError where user creation declares InvalidUserName; both
        /// declare AccessDenied and AlreadyExists.
        /// </summary>
        [Throws(Errors.ExternalError, "External error occured.")]
        [Throws(Errors.AccessDenied, "Access denied when trying to create new group.")]
        [Throws(Errors.AlreadyExists, "The group already exists.")]
        void CreateLocalWindowsGroup(string groupName);

        //Web
        string GetWebSiteId(bool clientSite);
        /// <summary>
        /// The port, certificate and thumbprint all come back through out parameters for a site id
        /// such as one returned by GetWebSiteId.
        /// </summary>
        void GetWebSiteInfo(string webSiteId, out int port, out string certificate, out string certificateThumbPrint);

        //Backup
        void BackupLogs(string backupFileName);
        [Throws(Errors.General, "")]
        void BackupKeys(string fileName, string password);
        void BackupServerSystemConfiguration(string backupPath, string filePassword, bool deleteExistingBackup);

        //Maintenance
        void RunAutomaticMaintenance(IDictionary<LogTables, int> tablesDepth, string databaseDataPath, Int32 databaseFreeSpaceLimit, IConfiguration dbAdminConfig, out bool emergencyPurgePerformed);
        
        //Multiple consoles
        void ActivateConsoles(string[] hashedIds);
        /// <summary>
        /// The non-generic System.Collections.IDictionary delivers keys and values as object, so
        /// callers need casts.
        /// </summary>
        System.Collections.IDictionary GetActiveConsoles();

        //Report
        void RunScheduledReport(ReportSchedule reportSchedule);

        //ERAS
        void ValidateERASIntegrationConfig(string configXML);
        void RunERASSync();

        //Directory
        void ValidateDirectoryProvider(string directoryProviderConfigXml);
        void ExecuteDomainSync(bool incremental);
        string ServerDomainLdap { get; }

        //Deployment Package
        void CreateClientInstallFolder(string installFolderPath, string policyRsaConfig, byte[] policySymKey, System.Globalization.CultureInfo cultureInfo, string authorName, string sccPolicyName, Products product);

        
        //SRU
        object RunUpdateInternalIdProcessor(object[] args);

        //Inactivity lock
        bool AuthenticateUser(string userId, string password, out string username);
        string GetMachineGuid(string machineName);
        string GetUsername(string userId);
    }

}
