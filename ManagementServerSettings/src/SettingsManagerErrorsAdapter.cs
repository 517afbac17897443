/*
 * Wraps another ISettingsManager so that failures reach callers as SOperationAbortedException
 * instead of arbitrary exception types. Every member forwards its arguments unchanged to the
 * wrapped instance and returns its result. In most members that call sits in a try block whose
 * catch passes the exception and the name of the running method or accessor to
 * CreateSoaException_. That helper builds the wrapped exception, records the member name in its
 * Context, logs it through the Tracer and throws it, so each failure is traced once at this layer.
 * PublishAllPolicies, PublishPolicies and IsSeatServed call through without a catch, and
 * ComputeRecoveryResponse lets an SOperationAbortedException through unchanged.
 */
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
using Caltavex.Utils.PasswordChecker;
using Caltavex.Utils.Services;
using Caltavex.Utils.Tasks;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Licensing;

namespace Caltavex
{
    /// <summary>
    /// Adapts ISettingsManager to handle all exceptions, passing them
    /// as SOperationAbortedException
    /// </summary>
    [Service("SettingsManager")]
    public class SettingsManagerErrorsAdapter : ISettingsManager
    {
        /// <summary>
        /// The wrapped implementation that every member forwards to; the constructor rejects null,
        /// so no member checks it again.
        /// </summary>
        readonly ISettingsManager settingsManager_;
        /// <summary>
        /// Receives one Error entry for each failure wrapped by CreateSoaException_; the
        /// constructor also rejects null here.
        /// </summary>
        readonly Tracer tracer_;

        /// <summary>
        /// Both dependencies are required. A null for either throws ArgumentNullException naming
        /// that parameter before any field is set, so no caller ever gets an adapter with an unset
        /// field.
        /// </summary>
        public SettingsManagerErrorsAdapter(ISettingsManager settingsManager,
                                            Tracer tracer)
        {
            if (settingsManager == null) throw new ArgumentNullException("settingsManager");
            if (tracer == null) throw new ArgumentNullException("tracer");
            settingsManager_ = settingsManager;
            tracer_ = tracer;
        }

        /// <summary>
        /// Inside a property accessor, GetCurrentMethod().Name yields the accessor's method name,
        /// not the property name. A failure here is therefore reported with Context
        /// "get_MaxFileShadowSizeInMB".
        /// </summary>
        public int MaxFileShadowSizeInMB
        {
            get
            {
                try
                {
                    // Read from the wrapped manager on every access; the adapter keeps no cached
                    // copy of the value.
                    return settingsManager_.MaxFileShadowSizeInMB;
                }
                catch (Exception ex)
                {
                    // CreateSoaException_ throws by itself, so this outer throw never runs. It
                    // only lets the catch block end without a return value, which a non-void
                    // getter requires.
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// For an ordinary method the recorded name is the method's own, so a failure here carries
        /// Context "GetAssociatedRoles".
        /// </summary>
        public string[] GetAssociatedRoles()
        {
            try
            {
                return settingsManager_.GetAssociatedRoles();
            }
            catch (Exception ex)
            {
                // The name is computed here and passed in because calling GetCurrentMethod inside
                // CreateSoaException_ would report "CreateSoaException_" for every failure.
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public PasswordChecker GetServerPasswordChecker()
        {
            try
            {
                return settingsManager_.GetServerPasswordChecker();
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The IPrincipal from the wrapped manager is returned as is; this layer applies no role
        /// logic of its own.
        /// </summary>
        public IPrincipal ChangeRole(string roleName)
        {
            try
            {
                return settingsManager_.ChangeRole(roleName);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The file name and password go straight through. When the call fails, this layer adds
        /// only the method name to the traced exception, not the arguments.
        /// </summary>
        public void ExportSecrets(string fileName, string password)
        {
            try
            {
                settingsManager_.ExportSecrets(fileName, password);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Read-only pass-through; a failed read is reported with Context "get_ServerConfig".
        /// </summary>
        public IConfiguration ServerConfig
        {
            get
            {
                try
                {
                    return settingsManager_.ServerConfig;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// The mail sender list comes back as one XML string from the wrapped manager and is
        /// returned without parsing.
        /// </summary>
        public string MailSendersXmlList
        {
            get
            {
                try
                {
                    return settingsManager_.MailSendersXmlList;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public DataSourceConfig DataSourceConfig
        {
            get
            {
                try
                {
                    return settingsManager_.DataSourceConfig;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Passed through as a plain string; no formatting or masking happens at this layer.
        /// </summary>
        public string DBInfo
        {
            get
            {
                try
                {
                    return settingsManager_.DBInfo;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public string ServerDomainLdap
        {
            get
            {
                try
                {
                    return settingsManager_.ServerDomainLdap;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Each accessor of this property has its own try/catch. A failed read is traced as
        /// "get_DbAdminConfig" and a failed write as "set_DbAdminConfig".
        /// </summary>
        public IConfiguration DbAdminConfig
        {
            get
            {
                try
                {
                    return settingsManager_.DbAdminConfig;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
            set
            {
                try
                {
                    // The assigned value is forwarded unchanged and the adapter keeps no copy, so
                    // a later read comes from the wrapped manager.
                    settingsManager_.DbAdminConfig = value;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// The manifest string is returned exactly as the wrapped manager produced it.
        /// </summary>
        public string ImportPlugInsManifest
        {
            get
            {
                try
                {
                    return settingsManager_.ImportPlugInsManifest;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// The configuration and the silent flag pass through untouched; the dictionary returned is
        /// the wrapped manager's own result.
        /// </summary>
        public IDictionary Commit(IConfiguration config, bool silent)
        {
            try
            {
                return settingsManager_.Commit(config, silent);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// This member forwards with no try/catch. An exception from the wrapped call reaches the
        /// caller in its own type and is not traced here.
        /// </summary>
        [Obsolete("This method should not be used since currently there's no publish to reg files and the only policy affected by administration changes is the global settings policy")]
        public void PublishAllPolicies(IConfiguration publishConfig, out IProgressSampler publishProgress, out KeepAliveSponsor progressSponsor)
        {
            // Both out parameters are filled by the wrapped call and go straight to the caller's
            // variables; if that call throws, the caller gets no values for them.
            settingsManager_.PublishAllPolicies(publishConfig, out publishProgress, out progressSponsor);
        }

        [Obsolete("This method should not be used since currently there's no publish to reg files and the only policy affected by administration changes is the global settings policy")]
        public void PublishPolicies(IList policies, IConfiguration publishConfig, out IProgressSampler publishProgress, out KeepAliveSponsor progressSponsor)
        {
            // Same unwrapped pass-through as PublishAllPolicies, with the policy list forwarded as
            // given.
            settingsManager_.PublishPolicies(policies, publishConfig, out publishProgress, out progressSponsor);
        }

        /// <summary>
        /// Both GetAllPolicies overloads record the same Context "GetAllPolicies", so a traced
        /// failure does not show which overload ran.
        /// </summary>
        public DlpPolicy[] GetAllPolicies()
        {
            try
            {
                return settingsManager_.GetAllPolicies();
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The feature string is forwarded as given; any filtering it implies happens in the
        /// wrapped manager.
        /// </summary>
        public DlpPolicy[] GetAllPolicies(string feature)
        {
            try
            {
                return settingsManager_.GetAllPolicies(feature);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Unlike GetActiveClusterNodes, this takes no role filter, and the adapter returns the
        /// array as received.
        /// </summary>
        public ClusterNode[] GetAllClusterNodes()
        {
            try
            {
                return settingsManager_.GetAllClusterNodes();
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The role is forwarded unchanged; which nodes count as active is decided by the wrapped
        /// manager.
        /// </summary>
        public ClusterNode[] GetActiveClusterNodes(ClusterNodeRole role)
        {
            try
            {
                return settingsManager_.GetActiveClusterNodes(role);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void CreateClientInstallFolder(string installFolderPath, Products product)
        {
            try
            {
                settingsManager_.CreateClientInstallFolder(installFolderPath, product);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Credential failures, such as the invalid-credentials case declared on the interface,
        /// also leave through CreateSoaException_. The caller receives them as
        /// SOperationAbortedException rather than in the type the wrapped manager threw.
        /// </summary>
        public void ValidateDomainUserAccount(string domain, string name, string password)
        {
            try
            {
                settingsManager_.ValidateDomainUserAccount(domain, name, password);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Creation failures, including the insufficient-permissions case declared on the
        /// interface, arrive in the same wrapped form as a bad password.
        /// </summary>
        public void CreateDomainUserAccount(string domain, string name, string password)
        {
            try
            {
                settingsManager_.CreateDomainUserAccount(domain, name, password);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void CreateWindowsGroup(string groupName)
        {
            try
            {
                settingsManager_.CreateWindowsGroup(groupName);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Disposing the wrapped manager is guarded like the other wrapped calls. A failure during
        /// Dispose is traced and rethrown wrapped, so a using block around this adapter can end
        /// with SOperationAbortedException.
        /// </summary>
        public void Dispose()
        {
            try
            {
                settingsManager_.Dispose();
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The group name is forwarded unchanged; the validation rules belong to the wrapped
        /// manager.
        /// </summary>
        public void ValidateWindowsGroup(string group)
        {
            try
            {
                settingsManager_.ValidateWindowsGroup(group);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void ValidateERASIntegrationConfig(string configXML)
        {
            try
            {
                settingsManager_.ValidateERASIntegrationConfig(configXML);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Takes no arguments and returns nothing, so the only outcome seen here is success or a
        /// wrapped exception.
        /// </summary>
        public void RunERASSync()
        {
            try
            {
                settingsManager_.RunERASSync();
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void ValidateDirectoryProvider(string directoryProviderConfigXml)
        {
            try
            {
                settingsManager_.ValidateDirectoryProvider(directoryProviderConfigXml);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The Guid returned by the wrapped validation is passed back untouched.
        /// </summary>
        public Guid ValidateFileRepository(string fileRepositoryConfigXml)
        {
            try
            {
                return settingsManager_.ValidateFileRepository(fileRepositoryConfigXml);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public string GetClientInstallFilesFolder()
        {
            try
            {
                return settingsManager_.GetClientInstallFilesFolder();
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }
        
        public string[] GetAllDomainWindowsGroups()
        {
            try
            {
                return settingsManager_.GetAllDomainWindowsGroups();
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Only exceptions raised while starting the operation pass through this catch. A failure
        /// that happens later inside the returned IAsyncOperation is outside this try block and is
        /// not converted here.
        /// </summary>
        public IAsyncOperation BeginTestEventActionDispatching(EventAction eventAction)
        {
            try
            {
                return settingsManager_.BeginTestEventActionDispatching(eventAction);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// As with BeginTestEventActionDispatching, the catch covers only starting the dispatch.
        /// </summary>
        public IAsyncOperation BeginTestMailSenderDispatching(MailSender sender)
        {
            try
            {
                return settingsManager_.BeginTestMailSenderDispatching(sender);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The boolean comes straight from the wrapped check. Any exception it throws, such as the
        /// file-not-found case declared on the interface, reaches the caller wrapped and is not
        /// turned into false.
        /// </summary>
        public bool TestFileAccess(string file, FileAccessType accessType)
        {
            try
            {
                return settingsManager_.TestFileAccess(file, accessType);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public bool TestDirectoryAccess(string directory, DirectoryAccessType accessType)
        {
            try
            {
                return settingsManager_.TestDirectoryAccess(directory, accessType);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public ILicensingInfo LicensingInfo
        {
            get
            {
                try
                {
                    return settingsManager_.LicensingInfo;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public string MachineFingerPrint
        {
            get
            {
                try
                {
                    return settingsManager_.MachineFingerPrint;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// ValidateLicenseKey and InstallLicenseKey forward the same three arguments; only the
        /// wrapped manager tells the two apart.
        /// </summary>
        public ILicensingInfo ValidateLicenseKey(string key, string userName, string email)
        {
            try
            {
                return settingsManager_.ValidateLicenseKey(key, userName, email);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public ILicensingInfo InstallLicenseKey(string key, string userName, string email)
        {
            try
            {
                return settingsManager_.InstallLicenseKey(key, userName, email);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The enable flag is forwarded as given; the adapter does not check the license itself.
        /// </summary>
        public void ToggleLicensedFeature(ApplicationFeatures feature, bool enable)
        {
            try
            {
                settingsManager_.ToggleLicensedFeature(feature, enable);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Like the other Begin methods, only a failure while starting the backup is wrapped here;
        /// failures inside the returned operation are not.
        /// </summary>
        public IAsyncOperation BeginBackupLogs(string backupFileName)
        {
            try
            {
                return settingsManager_.BeginBackupLogs(backupFileName);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The file password goes through as given, and as with ExportSecrets a failure is traced
        /// with only the method name added.
        /// </summary>
        public void BackupServerSystemConfiguration(string backupFileName, string filePassword)
        {
            try
            {
                settingsManager_.BackupServerSystemConfiguration(backupFileName, filePassword);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public EventActionManager EventActionManager
        {
            get
            {
                try
                {
                    return settingsManager_.EventActionManager;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// The four Set*EventActions methods differ only in which wrapped method they call, and
        /// each is wrapped the same way.
        /// </summary>
        public void SetEventActions(EventActionManager eventActionManager)
        {
            try
            {
                settingsManager_.SetEventActions(eventActionManager);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void SetServerEventActions(EventActionManager eventActionManager)
        {
            try
            {
                settingsManager_.SetServerEventActions(eventActionManager);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void SetGlobalPolicyEventActions(EventActionManager eventActionManager)
        {
            try
            {
                settingsManager_.SetGlobalPolicyEventActions(eventActionManager);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The untyped policyId is forwarded without any check; its meaning is left to the wrapped
        /// manager.
        /// </summary>
        public void SetClientEventActions(EventActionManager eventActionManager, object policyId)
        {
            try
            {
                settingsManager_.SetClientEventActions(eventActionManager, policyId);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The four out values are bound straight to the caller's variables through the wrapped
        /// call. When that call throws, the catch rethrows a wrapped exception and the caller
        /// receives none of them.
        /// </summary>
        public void LoadContentInspectionConfiguration(string configurationFileName,
                                                       out string vendorName,
                                                       out string vendorConfiguartion,
                                                       out string cookieToUrlTranslatorAssemblyName,
                                                       out string cookieToUrlTranslatorTypeName)
        {
            try
            {
                settingsManager_.LoadContentInspectionConfiguration(configurationFileName,
                                                                    out vendorName,
                                                                    out vendorConfiguartion,
                                                                    out cookieToUrlTranslatorAssemblyName,
                                                                    out cookieToUrlTranslatorTypeName);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public void ReloadContentInspectionCookieToUrlTranslator(string cookieToUrlTranslatorAssemblyName)
        {
            try
            {
                settingsManager_.ReloadContentInspectionCookieToUrlTranslator(cookieToUrlTranslatorAssemblyName);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The translated URL string is returned unchanged. Whether translation is on is reported
        /// separately by ContentInspectionCookieToUrlTranslationEnabled.
        /// </summary>
        public string TranslateContentInspectionCookieToUrl(string cookie)
        {
            try
            {
                return settingsManager_.TranslateContentInspectionCookieToUrl(cookie);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// The content inspection flags and vendor name are each read from the wrapped manager on
        /// every access, with no caching.
        /// </summary>
        public bool ContentInspectionEnabled
        {
            get
            {
                try
                {
                    return settingsManager_.ContentInspectionEnabled;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public bool ContentInspectionCookieToUrlTranslationEnabled
        {
            get
            {
                try
                {
                    return settingsManager_.ContentInspectionCookieToUrlTranslationEnabled;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public string ContentInspectionVendorName
        {
            get
            {
                try
                {
                    return settingsManager_.ContentInspectionVendorName;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public bool PublishPolicyServer
        {
            get
            {
                try
                {
                    return settingsManager_.PublishPolicyServer;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public bool PolicyPermissionEnabled
        {
            get
            {
                try
                {
                    return settingsManager_.PolicyPermissionEnabled;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// The membership check is done by the wrapped manager; this method only forwards the group
        /// name and returns the answer.
        /// </summary>
        public bool LoggedInUserInGroup(string group)
        {
            try
            {
                return settingsManager_.LoggedInUserInGroup(group);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// All five arguments, including the challenge array, are forwarded unchanged; the response
        /// array comes from the wrapped manager.
        /// </summary>
        public string[] ComputeResponse(Caltavex.Common.Encryptor.EncryptionKeyType keyType, AgentVersion clientVersion, string hostName, string note, string[] challenge)
        {
            try
            {
                return settingsManager_.ComputeResponse(keyType, clientVersion, hostName, note, challenge);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public byte[] ComputeRecoveryResponse(byte[] challenge, string note)
        {
            try
            {
                return settingsManager_.ComputeRecoveryResponse(challenge, note);
            }
            catch (Exception ex)
            {
                // An SOperationAbortedException from the wrapped call is rethrown with throw;.
                // That keeps the same object, with its stack trace and Context, and skips the
                // tracer here. Any other exception is wrapped as in the other members.
                if (ex is SOperationAbortedException) throw;
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        public string[] ComputeDeviceAccessKey(string[] challenge, string notes)
        {
            try
            {
                // The challenge lines and notes are forwarded as given; the string array returned
                // is the wrapped manager's.
                return settingsManager_.ComputeDeviceAccessKey(challenge, notes);
            }
            catch (Exception ex)
            {
                throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// A failure here is reported with Context "get_FeaturesAllowingMultipleConsoles".
        /// </summary>
        public ApplicationFeatures FeaturesAllowingMultipleConsoles
        {
            get
            {
                try
                {
                    return settingsManager_.FeaturesAllowingMultipleConsoles;
                }
                catch (Exception ex)
                {
                    throw CreateSoaException_(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// This member has no try/catch, so whatever the wrapped call throws reaches the caller in
        /// its own type and is not traced by this adapter.
        /// </summary>
        public bool IsSeatServed(string seatName, int hardwareType, ApplicationFeatures features)
        {
            return settingsManager_.IsSeatServed(seatName, hardwareType, features);
        }

        /// <summary>
        /// Builds the wrapped exception, stamps the failing member's name into Context, logs it
        /// once through tracer_ and then throws it. The declared return value is therefore never
        /// actually returned.
        /// </summary>
        private SOperationAbortedException CreateSoaException_(Exception ex, string methodName)
        {
            // The original exception is handed to FromException together with
            // Errors.UnexpectedResult; how the two are combined is up to that factory.
            var soaException = SOperationAbortedException.FromException(ex, Errors.UnexpectedResult);
            soaException.Context = methodName;
            // Logging happens before the throw, so the failure is traced even if a caller higher
            // up catches and discards the exception.
            tracer_.Error(soaException);
            // Because the throw happens here, the stack trace of the thrown exception starts in
            // this helper rather than in the member that called it.
            throw soaException;
        }    
    }

}
