/*
 * Forwards every ISettingsManager member, and Dispose, to the inner manager given to the
 * constructor, and turns failures into one exception type. Almost every member wraps its call in a
 * try block whose catch passes any exception to _CreateSoaException. That helper wraps it in an
 * SOperationAbortedException, sets the member's runtime name as Context, logs it through the
 * tracer and throws it. The two obsolete publish methods forward without a try block.
 * ComputeRecoveryResponse lets an SOperationAbortedException from the inner call through
 * untouched. The only state is two readonly references set once in the constructor.
 */
using System;
using System.Collections;
using System.Reflection;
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
using Caltavex.Utils.Licensing;
using Caltavex.Utils.PasswordChecker;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Services;
using Caltavex.Utils.Tasks;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Errors=Caltavex.Utils.Exceptions.Errors;

namespace Caltavex.Protector.Admin.App.ManagementServer
{

    [Service("SettingsManager")]
    public class SettingsManagerErrorsAdapter:ISettingsManager, IDisposable
    {
        /// <summary>
        /// Every member forwards to this manager and adds no logic of its own, so results,
        /// including null or empty values, come straight from it.
        /// </summary>
        private readonly ISettingsManager _settingsManager;
        /// <summary>
        /// Receives each wrapped exception in _CreateSoaException before it is thrown; the obsolete
        /// publish methods and the rethrow path in ComputeRecoveryResponse never reach it.
        /// </summary>
        private readonly Tracer _tracer;

        public SettingsManagerErrorsAdapter(ISettingsManager settingsManager,Tracer tracer)
        {
            // Both checks are needed at construction: every member dereferences _settingsManager,
            // and every catch path calls _tracer.Error, so a null tracer would turn the first
            // failure into a NullReferenceException raised inside the error handler.
            if (settingsManager == null)
            {
                throw new ArgumentNullException("settingsManager");
            }
            if(tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }
            _settingsManager = settingsManager;
            _tracer = tracer;
        }

        public int MaxFileShadowSizeInMB
        {
            get
            {
                try
                {                    
                    return _settingsManager.MaxFileShadowSizeInMB;
                }
                catch (Exception ex)
                {
                    // Inside a property accessor, MethodBase.GetCurrentMethod() returns the
                    // accessor, so the Context recorded here is "get_MaxFileShadowSizeInMB" and
                    // not the bare property name; every property below works the same way.
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// The inner manager's array is returned as is; an empty or null result passes through
        /// because nothing is checked here.
        /// </summary>
        public string[] GetAssociatedRoles()
        {
            try
            {
                return _settingsManager.GetAssociatedRoles();
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Only the call that fetches the checker is guarded; exceptions raised later while the
        /// caller uses the returned PasswordChecker are not wrapped by this class.
        /// </summary>
        public PasswordChecker GetServerPasswordChecker()
        {
            try
            {
                return _settingsManager.GetServerPasswordChecker();
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public IPrincipal ChangeRole(string roleName)
        {
            try
            {
                // roleName is not checked here, so a null or unknown name reaches the inner
                // manager, and any exception it throws surfaces with Context "ChangeRole".
                return _settingsManager.ChangeRole(roleName);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void ExportSecrets(string fileName, string password)
        {
            try
            {
                _settingsManager.ExportSecrets(fileName, password);
            }
            catch (Exception ex)
            {
                // Only the method name is attached as context; this class puts neither fileName
                // nor password into the wrapped exception or the trace.
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public IConfiguration ServerConfig
        {
            get
            {
                try
                {
                    // The IConfiguration reference is handed back unchanged, so later reads and
                    // writes on it bypass this adapter's wrapping and logging.
                    return _settingsManager.ServerConfig;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public string MailSendersXmlList
        {
            get
            {
                try
                {
                    // The XML text is passed through without parsing or validation here.
                    return _settingsManager.MailSendersXmlList;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public DataSourceConfig DataSourceConfig
        {
            get
            {
                try
                {
                    // As with ServerConfig, failures while using the returned DataSourceConfig
                    // later are outside this try block.
                    return _settingsManager.DataSourceConfig;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }


        public string DBInfo
        {
            get
            {
                try
                {
                    return _settingsManager.DBInfo;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }


        public string ServerDomainLdap
        {
            get
            {
                try
                {
                    return _settingsManager.ServerDomainLdap;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }


        public IConfiguration DbAdminConfig
        {
            get
            {
                try
                {
                    return _settingsManager.DbAdminConfig;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
            set
            {
                try
                {
                    // Failures of the setter are traced with Context "set_DbAdminConfig" and those
                    // of the getter with "get_DbAdminConfig", so a trace shows whether a read or a
                    // write failed.
                    _settingsManager.DbAdminConfig = value;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public string ImportPlugInsManifest
        {
            get
            {
                try
                {
                    return _settingsManager.ImportPlugInsManifest;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// The silent flag and the returned dictionary pass through untouched; if the inner Commit
        /// throws, the caller receives no dictionary, and this layer does nothing to undo or report
        /// work already done.
        /// </summary>
        public IDictionary Commit(IConfiguration config, bool silent)
        {
            try
            {
                return _settingsManager.Commit(config, silent);  
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        [Obsolete("This method should not be used since currently there's no publish to reg files and the only policy affected by administration changes is the global settings policy")]
        public void PublishAllPolicies(IConfiguration publishConfig, out IProgressSampler publishProgress, out KeepAliveSponsor progressSponsor)
        {
            // There is no try block, so an exception from the inner publish reaches the caller in
            // its original type and is not logged. The out sampler and sponsor are written by the
            // inner call through the caller's own out references.
            _settingsManager.PublishAllPolicies(publishConfig, out publishProgress, out progressSponsor);
        }

        
        [Obsolete("This method should not be used since currently there's no publish to reg files and the only policy affected by administration changes is the global settings policy")]
        public void PublishPolicies(IList policies, IConfiguration publishConfig, out IProgressSampler publishProgress, out KeepAliveSponsor progressSponsor)
        {
            // Like PublishAllPolicies, this forwards without wrapping or logging, passing the same
            // IList reference on.
            _settingsManager.PublishPolicies(policies, publishConfig, out publishProgress, out progressSponsor);
        }

        public DlpPolicy[] GetAllPolicies()
        {
            try
            {
                return _settingsManager.GetAllPolicies();
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public DlpPolicy[] GetAllPolicies(string feature)
        {
            try
            {
                return _settingsManager.GetAllPolicies(feature);
            }
            catch (Exception ex)
            {
                // Both GetAllPolicies overloads record the Context "GetAllPolicies", because
                // GetCurrentMethod().Name carries no parameter list, so a trace alone does not
                // show whether the feature filter was used.
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public ClusterNode[] GetAllClusterNodes()
        {
            try
            {
                return _settingsManager.GetAllClusterNodes();
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void CreateClientInstallFolder(string installFolderPath)
        {
            try
            {
                // The path is not checked here; an empty or invalid path is left to the inner
                // manager, and its exception arrives with Context "CreateClientInstallFolder".
                _settingsManager.CreateClientInstallFolder(installFolderPath);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void ValidateDomainUserAccount(string domain, string name, string password)
        {
            try
            {
                // A normal return is the only sign of success; any exception from the inner
                // validation reaches the caller as an SOperationAbortedException.
                _settingsManager.ValidateDomainUserAccount(domain, name, password);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void CreateDomainUserAccount(string domain, string name, string password)
        {
            try
            {
                // The credentials are passed on unchanged, and none of them are added to the
                // wrapped exception or the trace.
                _settingsManager.CreateDomainUserAccount(domain, name, password);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }

        }

        public void CreateWindowsGroup(string groupName)
        {
            try
            {
                _settingsManager.CreateWindowsGroup(groupName);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Only the inner manager is disposed; this class owns nothing else to release.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _settingsManager.Dispose();
            }
            catch (Exception ex)
            {
                // A failure is wrapped and thrown out of Dispose, so inside a using block it
                // replaces any exception already leaving that block.
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void ValidateWindowsGroup(string group)
        {
            try
            {
                _settingsManager.ValidateWindowsGroup(group);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void ValidateDirectoryProvider(string directoryProviderConfigXml)
        {
            try
            {
                // The configuration XML is forwarded as text; success is signalled only by
                // returning without an exception.
                _settingsManager.ValidateDirectoryProvider(directoryProviderConfigXml);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public Guid ValidateFileRepository(string fileRepositoryConfigXml)
        {
            try
            {
                // The Guid is the inner manager's result and is returned without inspection;
                // failure is reported only by an exception, never by a special Guid value.
                return _settingsManager.ValidateFileRepository(fileRepositoryConfigXml);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public string GetClientInstallFilesFolder()
        {
            try
            {
                return _settingsManager.GetClientInstallFilesFolder();
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public string[] GetAllDomainWindowsGroups()
        {
            try
            {
                // The group names come from the inner manager unchanged; null or empty results
                // pass straight through.
                return _settingsManager.GetAllDomainWindowsGroups();
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public IAsyncOperation BeginTestEventActionDispatching(EventAction eventAction)
        {
            try
            {
                // Only failures while starting the operation are wrapped here; errors that arise
                // after the IAsyncOperation is returned are outside this try block.
                return _settingsManager.BeginTestEventActionDispatching(eventAction);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public IAsyncOperation BeginTestMailSenderDispatching(MailSender sender)
        {
            try
            {
                // Like BeginTestEventActionDispatching, only an exception thrown before the
                // IAsyncOperation is returned is wrapped and logged.
                return _settingsManager.BeginTestMailSenderDispatching(sender);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public bool TestFileAccess(string file, FileAccessType accessType)
        {
            try
            {
                // The bool is the inner manager's answer; a failure to perform the test throws an
                // SOperationAbortedException and does not return false.
                return _settingsManager.TestFileAccess(file, accessType);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public bool TestDirectoryAccess(string directory, DirectoryAccessType accessType)
        {
            try
            {
                // The same rule as TestFileAccess applies: false comes only from the inner
                // manager, and a failure throws.
                return _settingsManager.TestDirectoryAccess(directory, accessType);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }


        public ILicensingInfo LicensingInfo
        {
            get
            {
                try
                {
                    // The ILicensingInfo object is returned as is; failures in its later use are
                    // not wrapped here.
                    return _settingsManager.LicensingInfo;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }


        public string MachineFingerPrint
        {
            get
            {
                try
                {
                    return _settingsManager.MachineFingerPrint;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public ILicensingInfo ValidateLicenseKey(string key, string userName, string email)
        {
            try
            {
                // key, userName and email reach the inner manager unchanged; whatever
                // ILicensingInfo it returns is passed back without checks.
                return _settingsManager.ValidateLicenseKey(key, userName, email);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public ILicensingInfo InstallLicenseKey(string key,string userName, string email)
        {
            try
            {
                // Takes the same arguments as ValidateLicenseKey, but with its own Context
                // "InstallLicenseKey", so a trace shows which of the two calls failed.
                return _settingsManager.InstallLicenseKey(key, userName, email);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }


        public IAsyncOperation BeginBackupLogs(string backupFileName)
        {
            try
            {
                // Only errors raised while starting the backup are caught; work done after the
                // IAsyncOperation is returned is outside this try block.
                return _settingsManager.BeginBackupLogs(backupFileName);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void BackupServerSystemConfiguration(string backupFileName, string filePassword)
        {
            try
            {
                // This returns nothing to track, so only exceptions thrown before the inner call
                // returns are wrapped.
                _settingsManager.BackupServerSystemConfiguration(backupFileName, filePassword);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public EventActionManager EventActionManager
        {
            get
            {
                try
                {
                    return _settingsManager.EventActionManager;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public void SetEventActions(EventActionManager eventActionManager)
        {
            try
            {
                // The same EventActionManager reference is passed on; this class does not copy or
                // validate it.
                _settingsManager.SetEventActions(eventActionManager);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void SetServerEventActions(EventActionManager eventActionManager)
        {
            try
            {
                _settingsManager.SetServerEventActions(eventActionManager);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void SetGlobalPolicyEventActions(EventActionManager eventActionManager)
        {
            try
            {
                _settingsManager.SetGlobalPolicyEventActions(eventActionManager);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void SetClientEventActions(EventActionManager eventActionManager, object policyId)
        {
            try
            {
                // policyId is passed through as an untyped object; its type and meaning are left
                // entirely to the inner manager.
                _settingsManager.SetClientEventActions(eventActionManager, policyId);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }


        public void LoadContentInspectionConfiguration(
            string configurationFileName, out string vendorName, out string vendorConfiguartion,
            out string cookieToUrlTranslatorAssemblyName, out string cookieToUrlTranslatorTypeName)
        {
            try
            {
                // The out parameters alias the caller's variables, so if the inner call writes
                // some of them and then throws, those variables may already hold the new values
                // when the SOperationAbortedException arrives.
                _settingsManager.LoadContentInspectionConfiguration(configurationFileName, out vendorName, out vendorConfiguartion,
                                                                    out cookieToUrlTranslatorAssemblyName, out cookieToUrlTranslatorTypeName);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public void ReloadContentInspectionCookieToUrlTranslator(string cookieToUrlTranslatorAssemblyName)
        {
            try
            {
                _settingsManager.ReloadContentInspectionCookieToUrlTranslator(cookieToUrlTranslatorAssemblyName);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public string TranslateContentInspectionCookieToUrl(string cookie)
        {
            try
            {
                // The translated URL, or any null the inner manager returns, is passed back
                // unchanged.
                return _settingsManager.TranslateContentInspectionCookieToUrl(cookie);   
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public bool ContentInspectionEnabled
        {
            get
            {
                try
                {
                    // Each flag below is read fresh from the inner manager on every access;
                    // nothing is cached here.
                    return _settingsManager.ContentInspectionEnabled;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }


        public bool ContentInspectionCookieToUrlTranslationEnabled
        {
            get
            {
                try
                {
                    return _settingsManager.ContentInspectionCookieToUrlTranslationEnabled;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }


        public string ContentInspectionVendorName
        {
            get
            {
                try
                {
                    return _settingsManager.ContentInspectionVendorName;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public bool PublishPolicyServer
        {
            get
            {
                try
                {
                    return _settingsManager.PublishPolicyServer;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public bool PolicyPermissionEnabled
        {
            get
            {
                try
                {
                    return _settingsManager.PolicyPermissionEnabled;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        public bool LoggedInUserInGroup(string group)
        {
            try
            {
                // Returns the inner manager's answer; a null or unknown group name is not checked
                // here.
                return _settingsManager.LoggedInUserInGroup(group);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }
        }

        public string[] ComputeResponse(EncryptionKeyType keyType, AgentVersion clientVersion,
                                        string hostName, string note, string[] challenge)
        {
            try
            {
                // The challenge array and the other arguments are forwarded without validation,
                // and the returned response array is passed back unchanged.
                return _settingsManager.ComputeResponse(keyType,clientVersion,hostName,note, challenge);
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }        
        }

        public byte[] ComputeRecoveryResponse(byte[] challenge, string note)
        {
            try
            {
                return _settingsManager.ComputeRecoveryResponse(challenge, note);
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }        
        }

        public string[] ComputeDeviceAccessKey(string[] challenge, String notes)
        {
            try
            {
                return _settingsManager.ComputeDeviceAccessKey(challenge, notes);
            }
            catch (Exception ex)
            {
                // Unlike ComputeRecoveryResponse, an SOperationAbortedException from the inner
                // call is not exempt here and goes through _CreateSoaException like any other
                // exception.
                throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
            }        
        }

        public ApplicationFeatures FeaturesAllowingMultipleConsoles
        {
            get
            {
                try
                {
                    // The ApplicationFeatures value is read from the inner manager on each access
                    // and returned unchanged.
                    return _settingsManager.FeaturesAllowingMultipleConsoles;
                }
                catch (Exception ex)
                {
                    throw _CreateSoaException(ex, MethodBase.GetCurrentMethod().Name);
                }
            }
        }

        /// <summary>
        /// Despite its declared return type, this method never returns: it throws wrapEx itself
        /// after logging it. The throw at each call site is therefore never reached and only lets
        /// the compiler treat each catch block as ending in a throw.
        /// </summary>
        private SOperationAbortedException _CreateSoaException(Exception ex, string methodName)
        {
            // Errors.General is the error code given to every wrapped exception, whatever the
            // original failure was.
            SOperationAbortedException wrapEx = SOperationAbortedException.FromException(ex, Errors.General);
            // The name comes from GetCurrentMethod at the call site, for example "Commit" for a
            // method or "get_ServerConfig" for a property getter.
            wrapEx.Context = methodName;
            // Logging happens here, once per wrapped failure, before the caller sees the
            // exception.
            _tracer.Error(wrapEx);
            throw wrapEx;
        }
    }

}
