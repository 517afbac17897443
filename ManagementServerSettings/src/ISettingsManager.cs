using System;
using System.Collections;
using System.Security.Principal;
using Caltavex.Common;
using Caltavex.Common.Cluster;
using Caltavex.Common.Encryptor;
using Caltavex.Common.Events;
using Caltavex.Common.Mail;
using Caltavex.Common.Policy;
using Caltavex.Common.Queries;
using Caltavex.Utils.Async;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.PasswordChecker;
using Caltavex.Utils.Tasks;

namespace Caltavex
{
	/// <summary>
	/// Server settings contract used by the console. Implementations are disposable and must be
	/// disposed when the console no longer needs them.
	/// </summary>
	public interface ISettingsManager : IDisposable
	{
        string[] GetAssociatedRoles();

        IPrincipal ChangeRole(string roleName);

        void ExportSecrets(string fileName, string password);
        
        string DBInfo { get; }

        IConfiguration ServerConfig { get; }

        string MailSendersXmlList { get; }

        DataSourceConfig DataSourceConfig { get; }

        /// <summary>
        /// The only settable member of this contract; the other configuration items are read-only
        /// here.
        /// </summary>
        IConfiguration DbAdminConfig { get; set; }

        string ImportPlugInsManifest { get; }
        
        /// <summary>
        /// Commits the changes in the client policy and the server's configuration.
        /// Saves all policy to the DB and publishes the changed by to the offline users.
        /// </summary>
        /// <param name="config"></param>
		IDictionary Commit(IConfiguration config, bool silent);
    
        /// <summary>
        /// Returns a password checker for the server's passwords.
        /// </summary>
        PasswordChecker GetServerPasswordChecker();
        
        /// <summary>
        /// Publish all policies and policy changes to the server's policy data source.
        /// Implies a FULL REFRESH of all clients.
        /// NOTE: this operation should take place on a non-UI thread since it
        /// may take a lot of time.
        /// </summary>
        /// <param name="publishConfig">Server publishing configuration.</param>
        /// <param name="publishProgress">Progress sampler for this publishing operation.</param>
        /// <param name="progressSponsor">Progress sampler progress sponsor.</param>
        void PublishAllPolicies(IConfiguration publishConfig, 
                                out IProgressSampler publishProgress, 
                                out KeepAliveSponsor progressSponsor);


        /// <summary>
        /// Publishes specified policy and its permissions. Returns a progress sampler and 
        /// progress sponsor.
        /// </summary>
        /// <param name="policies">List of policies to publish.</param>
        /// <param name="publishConfig">Server publishing configuration.</param>
        /// <param name="publishProgress">Progress sampler for this publishing operation.</param>
        /// <param name="progressSponsor">Progress sampler progress sponsor.</param>
        void PublishPolicies(IList policies,
                             IConfiguration publishConfig,
                             out IProgressSampler publishProgress,
                             out KeepAliveSponsor progressSponsor);

        /// <summary>
        /// The parameterless overload returns all policies; the other limits the result to the
        /// named feature.
        /// </summary>
        DlpPolicy[] GetAllPolicies();

        DlpPolicy[] GetAllPolicies(string feature);

        ClusterNode[] GetAllClusterNodes();

        ClusterNode[] GetActiveClusterNodes(ClusterNodeRole role);
        
        void CreateClientInstallFolder(string installFolderPath,
                                       Products product);
        
		/// <summary>
		/// Throws attributes declare the error codes callers can expect. Through
		/// SettingsManagerErrorsAdapter these codes reach the caller as Errors.UnexpectedResult,
		/// with the original exception inside.
		/// </summary>
		[Throws(Errors.InvalidCredentials, "Invalid user name or password")]
        void ValidateDomainUserAccount(string domain,
									   string name, 
									   string password);

		[Throws(Errors.InvalidCredentials, "Invalid user name or password")]
        [Throws(Errors.DomainUserPermissionsInsufficient, "Domain user does not have the necessary permissions to create the new account")]
        void CreateDomainUserAccount(string domain,
									 string name, 
									 string password);

        void CreateWindowsGroup(string groupName);

        [Throws(Errors.OperationFailed, "Failed to validate input name")]
        void ValidateWindowsGroup(string group);

        [Throws(Errors.ERASConnectionFailed, "Failed to connect to ERAS server")]
        void ValidateERASIntegrationConfig(string configXML);

        void RunERASSync();

        [Throws(Errors.DirectoryInvalidProvider, "Failed to connect to directory provider")]
        void ValidateDirectoryProvider(string directoryProviderConfigXml);

        /// <summary>
        /// Returns a Guid when the repository configuration validates; the contract says no more
        /// about what that identifier refers to.
        /// </summary>
        Guid ValidateFileRepository(string fileRepositoryConfigXml);

        string GetClientInstallFilesFolder();

        /// <summary>
        /// Returns an array of the names of the Windows groups currently in the
        /// current domain.
        /// </summary>
        string[] GetAllDomainWindowsGroups();
                
        /// <summary>
        /// Starts an async operation which causes the specified EventAction
        /// to be dispatched and reported back to this console.
        /// </summary>
        IAsyncOperation BeginTestEventActionDispatching(EventAction eventAction);
        
        /// <summary>
        /// Starts an async operation which causes the specified MailSender
        /// to be dispatched and reported back to this console.
        /// </summary>
        IAsyncOperation BeginTestMailSenderDispatching(MailSender sender);

        /// <summary>
        /// A missing file is reported by this error rather than by a false result; false is left
        /// for an access type that is not granted.
        /// </summary>
        [Throws(Errors.FileNotFound, "File could not be found")]
        bool TestFileAccess(string file, 
                            FileAccessType accessType);
    
        [Throws(Errors.DirectoryNotFound, "Directory could not be found")]
        bool TestDirectoryAccess(string directory, 
                                 DirectoryAccessType accessType);

        ILicensingInfo LicensingInfo { get; }

        string MachineFingerPrint { get; }

        ILicensingInfo ValidateLicenseKey(string key, string userName, string email);
        ILicensingInfo InstallLicenseKey(string key, string userName, string email);
        void ToggleLicensedFeature(ApplicationFeatures feature, bool enable);

        /// <summary>
        /// Returns at once with an async operation; the backup itself is still running when this
        /// call returns.
        /// </summary>
        [Throws(Errors.UnexpectedResult)]
        IAsyncOperation BeginBackupLogs(string backupFileName);

        [Throws(Errors.UnexpectedResult)]
        [Throws(Errors.FileNotFound, "Dump utility not found")]
        [Throws(Errors.DumpError, "Dump utility execution failed")]
        void BackupServerSystemConfiguration(string backupFileName, string filePassword);

        /// <summary>
        /// An EventActionManager with all event actions for the server and
        /// all clients.
        /// NOTE: Should not be used by UI.
        /// </summary>
        EventActionManager EventActionManager { get; }

        void SetEventActions(EventActionManager eventActionManager);
        
        void SetServerEventActions(EventActionManager eventActionManager);
        
        void SetGlobalPolicyEventActions(EventActionManager eventActionmManager);
        
        void SetClientEventActions(EventActionManager eventActionManager, object policyId);

        [Throws(Errors.ContentInspectionInvalidConfigurationFile, "Invalid content inspection configuration file")]
        [Throws(Errors.ContentInspectionInvalidAssembly, "Failed to access content inspection cookie to url translation assembly")]
        [Throws(Errors.ContentInspectionFileNotFound, "Failed to access content inspection configuration file")]
        void LoadContentInspectionConfiguration(string configurationFileName,
                                                out string vendorName,
                                                out string vendorConfiguartion,
                                                out string cookieToUrlTranslatorAssemblyName,
                                                out string cookieToUrlTranslatorTypeName);

        [Throws(Errors.ContentInspectionInvalidAssembly, "Failed to access content inspection cookie to url translation assembly")]
        void ReloadContentInspectionCookieToUrlTranslator(string cookieToUrlTranslatorAssemblyName);

        string TranslateContentInspectionCookieToUrl(string cookie);

        string ServerDomainLdap { get; }

        int MaxFileShadowSizeInMB { get; }

        bool ContentInspectionEnabled { get; }

        string ContentInspectionVendorName { get; }

        bool ContentInspectionCookieToUrlTranslationEnabled { get; }

        bool PublishPolicyServer { get; }

        bool PolicyPermissionEnabled { get; }

        bool LoggedInUserInGroup(string group);

        /// <summary>
        /// Computes a response for a challenger.
        /// </summary>
        /// <param name="keyType">The key type to compare the challenge with.</param>
        /// <param name="clientVersion">The client version to as who connected.</param>
        /// <param name="hostName">The host name corresponding to the challenge.</param>
        /// <param name="challenge">The challenge to compute a response for.</param>
        /// <returns>A human-readable response.</returns>
        string[] ComputeResponse(EncryptionKeyType keyType, AgentVersion clientVersion, string hostName, string note, string[] challenge);

        /// <summary>
        /// Binary counterpart of ComputeResponse: it takes and returns raw bytes instead of
        /// readable strings.
        /// </summary>
        byte[] ComputeRecoveryResponse(byte[] challenge, string note);
        
        /// <summary>
        /// Computes a response for a special challenge with a limited time
        /// span and the ability to use the Guest Encryption Key
        /// </summary>
        /// <param name="challenge">The computer generated challenge that the user is essentially asking for permission to use server encryption keys.</param>
        /// <param name="notes">User supplied notes obtained at the time of client install to be saved with the Access Key Request.</param>
        /// <returns>the array of strings containing next 4 days keys and their indexes.</returns>
        string[] ComputeDeviceAccessKey(string[] challenge, string notes);

        /// <summary>
        /// Set of features for which there can be multiple simultaneous consoles opened in different workstations.
        /// </summary>
        ApplicationFeatures FeaturesAllowingMultipleConsoles { get; }

        /// <summary>
        /// Unlike the other members, the adapter does not translate errors from this call.
        /// </summary>
        bool IsSeatServed(string seatName, int hardwareType, ApplicationFeatures features);
    }
}
