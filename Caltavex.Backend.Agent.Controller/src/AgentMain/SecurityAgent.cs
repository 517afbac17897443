/*
 * Publishes one agent object over an IPC remoting channel. Per-session message-center clients
 * register with it, receive messages, actions and configuration updates through it, and forward
 * protection requests to the protector connector. Registered clients are kept in a session-keyed
 * map guarded by lock_. Any failed remote call to a client removes that client, and when the map
 * becomes empty the channel is registered again. A cached configuration snapshot is rebuilt only
 * after a policy is applied or logs are dispatched, and a one-shot timer ends protection
 * suspensions. The constructor opens the channel, and InitOnlineMode must follow to hook events
 * and restore a pending suspension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Runtime.Remoting.Channels;
using ClientConstants = Caltavex.Common.ClientConstants;
using Microsoft.Win32;
using Caltavex.Backend.Agent.Controller.AgentMain.MessageCenter;
using Caltavex.Backend.Agent.Controller.DataInspection;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;
using Caltavex.Common;
using Caltavex.Common.Agent;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Messaging;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.UI.Common.Messaging;

namespace Caltavex.Backend.Agent.Controller.AgentMain {
    /// <summary>
    /// SecurityAgent class is given to the Security Agent clients for communication.
    /// </summary>
    public class SecurityAgent : MarshalByRefObject, ISecurityAgent, IUIProxy {
        #region Constants

        /// <summary>
        /// HKLM key read by UpdateServerConfiguration_; the value named by URL_REG_NAME is deleted
        /// once it has been copied into the service configuration.
        /// </summary>
        public const string URL_REG_LOCATION = @"SOFTWARE\Caltavex\Protector\Input\";
        public const string URL_REG_NAME = "PSUrl";

        /// <summary>
        /// Written to the temp directory by ConfigurationToFile_ on a shutdown command when the
        /// debug agent flag is set.
        /// </summary>
        private const string CONFIG_INFO_XML_FILE_NAME = "Configuration.xml";
        /// <summary>
        /// Encryption progress reported when neither the protector nor stored data supply one.
        /// </summary>
        private const string ZERO_PROGRESS_STRING = "0";

        /// <summary>
        /// Keys in dataStorage_ under which FillHardDiskEncryptionItems_ persists the last saved
        /// encryption status and progress, so they can still be reported while encryption is not
        /// enabled.
        /// </summary>
        static class DataKeys {
            public const string PREVIOUS_ENCRYPTION_STATUS = "prevEncryptionStatus";
            public const string PREVIOUS_ENCRYPTION_PROGRESS = "prevEncryptionProgress";
        }
        #endregion

        #region Members

        private IDataCentricPolicyRepository policyRepository_ = null;
        private IDataRepository dataStorage_ = null;
        private PolicyManager policyManager_ = null;
        private IProtectorPolicyConnector protectorConnector_ = null;
        private IPolicyConnector discoveryConnector_ = null;
        private EventDispatcher dispatcher_ = null;
        private IConfiguration serviceConfig_ = null;
        private DataInspector dataInspector_ = null;
        private Tracer tracer_ = null;

        /// <summary>
        /// Active user set by SetCurrentUser; UpdateUserName applies a new name only for a session
        /// whose SID equals defaultUserId_.
        /// </summary>
        private string defaultUserName_ = null;
        private string defaultUserId_ = null;

        /// <summary>
        /// One holder per user session id; registering again for a session replaces the earlier
        /// holder. Every read and write of the map happens under lock_.
        /// </summary>
        private Dictionary<uint, MessageCenterProxyHolder> messageCenterProxyMap_ =
            new Dictionary<uint, MessageCenterProxyHolder>();
        /// <summary>
        /// lock_ guards the proxy map, while configurationCachelock_ guards only the reloadConfig_
        /// flag, so invalidating the cache never waits on client calls.
        /// </summary>
        private object lock_ = new object();
        private object configurationCachelock_ = new object();

        /// <summary>
        /// Shared snapshot handed out by GetConfiguration_; every caller gets this same instance,
        /// and it is updated in place under its modification lock.
        /// </summary>
        private IConfiguration config_ = new ReadWriteMemoryConfiguration();
        /// <summary>
        /// Starts true so the first GetConfiguration_ call builds the full snapshot;
        /// UpdateConfiguration sets it again.
        /// </summary>
        private bool reloadConfig_ = true;
        /// <summary>
        /// Policy update time captured on the last full reload, reused on cached reads to compute
        /// LastConfigUpdate.
        /// </summary>
        private DateTime? lastPolicyUpdate_ = null;

        /// <summary>
        /// One-shot timer that resumes protection when a suspension ends; null when no suspension
        /// is pending.
        /// </summary>
        private Timer suspensionTimer_ = null;

        private AdminMessageManager adminMessageManager_;

        #endregion

        #region Ctor/Init

        /// <summary>
        /// Stores the collaborators, gives the admin message manager this agent's broadcast
        /// methods, and then publishes the object remotely; event subscriptions wait for
        /// InitOnlineMode.
        /// </summary>
        public SecurityAgent(
            IDataCentricPolicyRepository policyRepository,
            IDataRepository dataStorage,
            PolicyManager policyManager,
            IProtectorPolicyConnector protectorConnector,
            IPolicyConnector discoveryConnector,
            Tracer tracer,
            EventDispatcher dispatcher,
            IConfiguration config,
            DataInspector dataInspector) {

            policyRepository_ = policyRepository;
            dataStorage_ = dataStorage;
            policyManager_ = policyManager;
            protectorConnector_ = protectorConnector;
            discoveryConnector_ = discoveryConnector;
            dispatcher_ = dispatcher;
            serviceConfig_ = config;
            dataInspector_ = dataInspector;
            // The cloned tracer is named after the runtime type, so a subclass traces under its
            // own name.
            tracer_ = tracer.Clone(this.GetType().Name);

            // The delegates let the manager broadcast admin notices through
            // DisplayMessageToAllUsers and SendMessageToAllUsers; the same manager is shared with
            // the data inspector.
            adminMessageManager_ = new AdminMessageManager(new AdminMessageManager.DisplayMessageToAllUsersDelegate(DisplayMessageToAllUsers),
                                                           new AdminMessageManager.SendMessageToAllUsersDelegate(SendMessageToAllUsers),
                                                           tracer_);
            dataInspector.AdminMessageManager = adminMessageManager_;

            // Registration runs last so remote callers only reach a fully initialised object; a
            // failure is only logged, so construction still succeeds without a channel.
            RegisterRemoteSecurityAgent_();
        }

        /// <summary>
        /// Both subscribed events invalidate the cached configuration through UpdateConfiguration;
        /// InitProtectionStatus_ then restores a suspension reported by the protector.
        /// </summary>
        public void InitOnlineMode(IPolicyUpdater policyUpdater) {
            policyManager_.OnPolicyApplied += new PolicyAppliedHandler(OnPolicyApplied_);
            dispatcher_.LogsSentSuccessfully += new EventDispatcher.LogsSentSuccessfullyDelegate(dispatcher_LogsSentSuccessfully_);

            // This reads the configuration, so the first full reload of config_ happens here.
            InitProtectionStatus_();
        }

        #endregion

        #region ISecurityAgent Members

        /// <summary>
        /// Shows a message in the client of the given session and returns its reply; an
        /// unregistered session raises SA_INVALID_USER before any remote call.
        /// </summary>
        public MessageContext SendMessage(uint userSessionId, MessageContext msgContext) {
            MessageCenterProxyHolder proxyHolder;
            // Only the map lookup is locked; the remote call runs outside lock_, so a dialog
            // waiting for the user does not block registrations or other sessions.
            lock (lock_) {
                if (!messageCenterProxyMap_.TryGetValue(userSessionId, out proxyHolder)) {
                    throw new SOperationAbortedException(Errors.SA_INVALID_USER, "user session id: {0}", userSessionId);
                }
            }

            MessageContext replyContext = null;
            try {
                if (msgContext.ContainsKey(MessageContextItems.ParentWindowHandle_Int)) {
                    tracer_.Debug("{{SendMessage}} parent window handle: {0}", msgContext[MessageContextItems.ParentWindowHandle_Int]);
                } else {
                    tracer_.Debug("{{SendMessage}} parent window handle is not specified.");
                }
                
                // IsLocked flags the holder as busy during the remote call and is cleared in
                // finally on every outcome.
                proxyHolder.IsLocked = true;
                replyContext = proxyHolder.MessageCenterProxy.ShowMessage(msgContext);
                // Updated only after the client answered successfully.
                proxyHolder.LastCommunicationTime = DateTime.Now;
            }
            catch (Exception ex) {
                // A failed call is treated as a lost client: the holder is removed if its proxy id
                // still matches, the channel is re-registered if no clients remain, and the error
                // is rethrown as MESSAGE_FAILURE.
                CheckAndUnRegisterConnection_(userSessionId, proxyHolder.ProxyId);
                throw SOperationAbortedException.WithFormat(ex, Errors.MESSAGE_FAILURE,
                                                                "Failed to send message to message center proxy");
            }
            finally {
                proxyHolder.IsLocked = false;
            }

            return replyContext;
        }

        /// <summary>
        /// Session ids are copied under the lock so that registrations during the broadcast cannot
        /// break enumeration; the synchronizer calls SendMessage for each listed session.
        /// </summary>
        public MessageContext SendMessageToAllUsers(MessageContext msgContext) {
            List<uint> keys;
            lock (lock_) {
                keys = new List<uint>(messageCenterProxyMap_.Keys);
            }

            EndUserMessageSynchronizer messageSynchronizer =
                   new EndUserMessageSynchronizer(new EndUserMessageSynchronizer.SendMessageDelegate(SendMessage), tracer_);
            return messageSynchronizer.SendMessageToUsers(keys, msgContext);
        }

        /// <summary>
        /// Same lookup, busy flag and failure handling as SendMessage, but one-way with no reply.
        /// </summary>
        public void DisplayMessage(uint userSessionId, MessageContext msgContext) {
            MessageCenterProxyHolder proxyHolder;
            lock (lock_) {
                if (!messageCenterProxyMap_.TryGetValue(userSessionId, out proxyHolder)) {
                    throw new SOperationAbortedException(Errors.SA_INVALID_USER, "user session id: {0}", userSessionId);
                }
            }

            try {
                proxyHolder.IsLocked = true;
                proxyHolder.MessageCenterProxy.DisplayMessage(msgContext);
                proxyHolder.LastCommunicationTime = DateTime.Now;
            }
            catch (Exception ex) {
                CheckAndUnRegisterConnection_(userSessionId, proxyHolder.ProxyId);
                throw SOperationAbortedException.WithFormat(ex, Errors.MESSAGE_FAILURE,
                                                                "Failed to display message to message center proxy");
            }
            finally {
                proxyHolder.IsLocked = false;
            }
        }

        /// <summary>
        /// Broadcasts over a copy of the session ids; a failure for one session is logged and the
        /// loop goes on, and DisplayMessage has already removed that client.
        /// </summary>
        public void DisplayMessageToAllUsers(MessageContext msgContext){
            List<uint> keys;
            lock (lock_) {
                keys = new List<uint>(messageCenterProxyMap_.Keys);
            }

            foreach (var key in keys) {
                try {
                    DisplayMessage(key, msgContext);
                }
                catch (Exception ex) {
                    tracer_.Error(ex,"Failed to display message for session id {0}",key);
                }
            }
        }

        /// <summary>
        /// Asks the session's client to carry out a user action, with the same lookup and failure
        /// handling as SendMessage.
        /// </summary>
        public void PerformAction(uint userSessionId, SimonUserActions actionType, object[] actionParameters) {
            MessageCenterProxyHolder proxyHolder;
            lock (lock_) {
                if (!messageCenterProxyMap_.TryGetValue(userSessionId, out proxyHolder)) {
                    throw new SOperationAbortedException(Errors.SA_INVALID_USER, "user session id: {0}", userSessionId);
                }
            }

            try {
                proxyHolder.IsLocked = true;
                proxyHolder.MessageCenterProxy.PerformAction(actionType, actionParameters);
                proxyHolder.LastCommunicationTime = DateTime.Now;
            } catch (Exception ex) {
                CheckAndUnRegisterConnection_(userSessionId, proxyHolder.ProxyId);
                throw SOperationAbortedException.WithFormat(ex, Errors.MESSAGE_FAILURE,
                                                                "Failed to perform action request to message center proxy");
            } finally {
                proxyHolder.IsLocked = false;
            }
        }
        /// <summary>
        /// Like DisplayMessageToAllUsers: a copy of the ids is taken and one failing session does
        /// not stop the rest.
        /// </summary>
        public void PerformActionForAllUsers(SimonUserActions actionType, params object[] actionParameters) {
            List<uint> keys;
            lock (lock_) {
                keys = new List<uint>(messageCenterProxyMap_.Keys);
            }

            foreach (var key in keys) {
                try {
                    PerformAction(key, actionType, actionParameters);
                }
                catch (Exception ex) {
                    tracer_.Error(ex, "Failed to perform action for session id {0}", key);
                }
            }
        }

        /// <summary>
        /// Dispatches an integer server control command; codes not matched below, including
        /// crawler-parameter and stop-scan commands, go unchanged to the protector connector.
        /// </summary>
        public void SendCommand(int commandCode) {
            switch ((ClientConstants.ServerControlCommands)commandCode) {
                case ClientConstants.ServerControlCommands.WorkstationShutdown:
                    // The configuration dump on shutdown only happens when the debug agent flag is
                    // set.
                    if (AgentUtils.IsDebugSDPAgentSet()) {
                        ConfigurationToFile_();
                    }
                    break;
                case ClientConstants.ServerControlCommands.SendEvents:
                case ClientConstants.ServerControlCommands.WMISendLogs:
                    // uint.MaxValue stands for no particular session here.
                    SendLogs(uint.MaxValue);
                    break;
                case ClientConstants.ServerControlCommands.RequestUpdatePolicy:
                    // uint.MaxValue skips the session check in UpdatePolicy, so the update starts
                    // even with no clients registered.
                    UpdatePolicy(uint.MaxValue);
                    break;
                case ClientConstants.ServerControlCommands.WMIConfigServerUrl:
                    tracer_.Info("Updating Server URL following a WMI call");
                    UpdateServerConfiguration_();
                    break;
                case ClientConstants.ServerControlCommands.WMIConnectServer:
                    // This is the only command routed to the discovery connector rather than the
                    // protector.
                    discoveryConnector_.ProcessWMICommand(commandCode);
                    break;
                case ClientConstants.ServerControlCommands.WMIRefreshPolicy:
                    tracer_.Info("Send \'Refresh Policy\' to Simon");
                    protectorConnector_.SendCommand(commandCode);
                    break;
                case ClientConstants.ServerControlCommands.WMIUpdateCrawlerParameters:
                case ClientConstants.ServerControlCommands.WMIStopScan:
                default:
                    protectorConnector_.SendCommand(commandCode);
                    break;
            }
        }

        /// <summary>
        /// Marks the cached configuration stale and pushes configuration to every registered
        /// client; with updateTemplates false each client receives null instead of templates.
        /// </summary>
        public void UpdateConfiguration(bool updateTemplates) {
            try {
                lock (configurationCachelock_){
                    reloadConfig_ = true;
                }

                lock (lock_) {
                    // Templates are built once and shared by all sessions.
                    var templates = updateTemplates ? GetMessageCenterTemplates_() : null;
                    // Keys are copied into an array because a failing client is removed from the
                    // map inside the loop, which would break enumeration of the live key
                    // collection.
                    var keyArray = new uint[messageCenterProxyMap_.Count];
                    messageCenterProxyMap_.Keys.CopyTo(keyArray, 0);
                    foreach (var key in keyArray) {
                        UpdateMessageCenterConfiguration_(key, messageCenterProxyMap_[key], templates);
                    }
                }
            } catch (Exception ex) {
                // Errors are logged rather than thrown, so event callers such as OnPolicyApplied_
                // never receive an exception.
                tracer_.Error(ex);
            }
        }

        public AdminMessageManager AdminMessagesManager {
            get{ return adminMessageManager_; }
        }
        #endregion

        #region IUIProxy

        /// <summary>
        /// Records the active user for UpdateUserName checks and passes it on to the policy
        /// manager.
        /// </summary>
        public void SetCurrentUser(string userName, string userSid) {
            defaultUserName_ = userName;
            defaultUserId_ = userSid;

            policyManager_.SetCurrentUser(userName, userSid);
        }

        /// <summary>
        /// Adds or replaces the holder for the session and pushes templates to the new client while
        /// still holding lock_; if that first push fails, the holder is removed again.
        /// </summary>
        public void RegisterInServer(uint userSessionId, ISecurityAgentClient proxy, string proxyId, string userSid) {
            lock (lock_) {
                var proxyHolder = new MessageCenterProxyHolder(proxy, proxyId, userSid);
                messageCenterProxyMap_[userSessionId] = proxyHolder;
                UpdateMessageCenterConfiguration_(userSessionId, proxyHolder);
                tracer_.Info("SecurityAgentClient registered with session id {0}", userSessionId);
            }
        }

        /// <summary>
        /// Returns true and refreshes the last communication time only for the registered session
        /// with the same proxy id. For example, if session 3 is held by proxy B, a keep-alive from
        /// proxy A for session 3 returns false.
        /// </summary>
        public bool SendKeepAlive(uint userSessionId, string proxyId) {
            lock (lock_) {
                if (!messageCenterProxyMap_.ContainsKey(userSessionId)) {
                    return false;
                }

                if (messageCenterProxyMap_[userSessionId].ProxyId == proxyId) {
                    messageCenterProxyMap_[userSessionId].LastCommunicationTime = DateTime.Now;
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Removes the holder only when the proxy id matches, so an older client cannot remove the
        /// one that replaced it.
        /// </summary>
        public void UnRegisterFromServer(uint userSessionId, string proxyId) {
            lock (lock_) {
                UnregisterFromServerNoLock_(userSessionId, proxyId);
            }
        }

        public bool PerformOta(string challenge, string response) {
            return protectorConnector_.PerformOta(challenge, response);
        }

        public IConfiguration GetConfiguration(uint userSessionId) {
            return GetConfiguration_();
        }

        /// <summary>
        /// Shows the policy-update admin message first, then for a real session id refreshes its
        /// timestamp; an unknown session returns without starting the update, although the message
        /// was already shown.
        /// </summary>
        public void UpdatePolicy(uint userSessionId) {
            tracer_.Info("SecurityAgent.UpdatePolicy(sessionID={0})", userSessionId);

            adminMessageManager_.DisplayAdminMessage(AdminMessageTypes.POLICY_UPDATE);
            if (userSessionId != uint.MaxValue) {
                lock (lock_) {
                    if (!messageCenterProxyMap_.ContainsKey(userSessionId)) {
                        return;
                    }
                    
                    messageCenterProxyMap_[userSessionId].LastCommunicationTime = DateTime.Now;
                }
            }

            policyManager_.BeginUpdatePolicy();
        }

        /// <summary>
        /// The protector decides whether suspension is allowed and returns its duration; only on
        /// NO_ERROR are the local inspector suspended for that time and users notified.
        /// </summary>
        public SecurityAgentErrors SuspendProtection(uint userSessionId, string password, bool administratorSuspend, out long duration) {
            SecurityAgentErrors err = protectorConnector_.SuspendProtection(password, administratorSuspend, out duration);
            if (err == SecurityAgentErrors.NO_ERROR) {
                SuspendInspector_(duration);
                adminMessageManager_.DisplayAdminMessage(AdminMessageTypes.PROTECTION_SUSPENSION, duration);
            }
            return err;
        }

        /// <summary>
        /// Manual resume follows the same path as timer expiry, so success also cancels the pending
        /// timer.
        /// </summary>
        public SecurityAgentErrors ResumeProtection(uint userSessionId) {
            return ResumeProtection_();
        }

        /// <summary>
        /// Dispatcher events are sent first, then protector logs when a protector connector exists.
        /// </summary>
        public void SendLogs(uint userSessionId) {
            dispatcher_.SendEvents();

            if (protectorConnector_ != null) {
                protectorConnector_.SendLogs();
            }
        }

        public SecurityAgentErrors ValidateAdministrativeRights(uint userSessionId, string password) {
            return protectorConnector_.VerifyAdminPassword(password);
        }
        public SecurityAgentErrors ResetKeyboards(uint userSessionId, string password) {
            return protectorConnector_.ResetKeyboards(password);
        }

        public bool OpenEncryptedVolume(string volumePath, string password, out long errorCode) {
            return protectorConnector_.OpenEncryptedVolume(volumePath, password, out errorCode);
        }

        /// <summary>
        /// Only the session whose SID equals the active user's SID may change the reported name; an
        /// empty name falls back to defaultUserName_. If serviceConfig_ already holds that
        /// UserName, nothing is sent.
        /// </summary>
        public void UpdateUserName(uint userSessionId, string userName) {
            MessageCenterProxyHolder proxyHolder;
            lock (lock_) {
                if (!messageCenterProxyMap_.TryGetValue(userSessionId, out proxyHolder)) {
                    tracer_.Error("Got UpdateUserName command from an unknown session ID");
                    return;
                }

                //update name only for active user.
                if (defaultUserId_ == proxyHolder.UserSid) {
                    string name = defaultUserName_;
                    //if no name sent by UIClient - use local user name.
                    if(!string.IsNullOrEmpty(userName)) {
                        name = userName;
                    }

                    //skip updating the name if it not changed. this is just a WMI optimization.
                    if(serviceConfig_.HasItem("UserName")
                        && Convert.ToString(serviceConfig_["UserName"]) == name) {
                        return;
                    }

                    tracer_.Info("Updating current user name to {0}", name);
                    policyManager_.SetCurrentUser(name, defaultUserId_);
                }
                else if (!string.IsNullOrEmpty(defaultUserId_)) {
                    tracer_.Info("Skipping user name update of session {0} to '{1}' because the associated session's user id {2} does not match the active user id {3}.",
                        userSessionId, userName, proxyHolder.UserSid, defaultUserId_);
                }
            }
        }
        #endregion

        #region Utilities Private Methods

        /// <summary>
        /// Queries the protector on every call and rebuilds the policy part of config_ only when
        /// reloadConfig_ was set. Time, computer name, directory provider and protection fields are
        /// refreshed on every call, and the shared config_ is returned.
        /// </summary>
        private IConfiguration GetConfiguration_() {
            tracer_.Debug("Read Protector Config");
            IConfiguration protectorConfig = null;
            if (protectorConnector_ != null) {
                protectorConfig = protectorConnector_.GetInfo();
            }

            //lock according to configurationCachelock_
            bool needToReload = false;
            // Test-and-clear under the lock makes concurrent callers perform only one reload per
            // invalidation.
            lock (configurationCachelock_) {
                if (reloadConfig_) {
                    needToReload = true;
                    reloadConfig_ = false;
                }
            }

            if (needToReload) {
                try {
                    tracer_.Info("Reload configuration");
                    // Stored in a field so cached reads below can still combine it with the
                    // dispatch time.
                    lastPolicyUpdate_ = policyManager_.LastPolicyUpdate;

                    config_.AcquireModificationLock();

                    config_[SecurityAgentConfigKeys.LastPolicyUpdate.ToString()] = lastPolicyUpdate_;
                    config_[SecurityAgentConfigKeys.EffectivePolicies.ToString()] = GetEffectivePolicies_();
                    config_[SecurityAgentConfigKeys.RelativeServerConsolePath.ToString()] = serviceConfig_[SettingsPolicyProperties.DataTunnelProperties.RelativeServerConsolePath.ToString()];

                    config_[SecurityAgentConfigKeys.TrayIconProperties.ToString()] = serviceConfig_[SettingsPolicyProperties.TrayIconProperties.EnableTrayIcon.ToString()];

                    // config_ is never cleared, so without this item an earlier
                    // PolicyDistributionProvider value stays in place.
                    if (serviceConfig_.HasItem("PolicyDistributionProvider")) {
                        config_[SecurityAgentConfigKeys.PolicyDistributionProvider.ToString()] = serviceConfig_["PolicyDistributionProvider"];
                    }
                } catch (Exception ex) {
                    tracer_.Error(ex);
                    // reloadConfig_ is already false here, so after a failed reload later calls
                    // serve cached data until the next invalidation.
                    throw;
                } finally {
                    config_.ReleaseModificationLock();
                }
            } else {
                tracer_.Debug("Read cache configuration");
            }

            //Last events update update time needs to be asked every time
            try {
                // LastConfigUpdate is the later of the policy update and event dispatch times, or
                // whichever exists, or null; a policy at 10:00 and a dispatch at 10:05 give 10:05.
                DateTime? lastEventDispatch = dispatcher_.LastEventsDispatch;
                DateTime? actualUpdateTime = null;
                if (!lastPolicyUpdate_.HasValue && lastEventDispatch.HasValue) {
                    actualUpdateTime = lastEventDispatch;
                } else if (lastPolicyUpdate_.HasValue && !lastEventDispatch.HasValue) {
                    actualUpdateTime = lastPolicyUpdate_;
                } else if (lastPolicyUpdate_.HasValue && lastEventDispatch.HasValue) {
                    actualUpdateTime = (lastPolicyUpdate_ > lastEventDispatch) ? lastPolicyUpdate_ : lastEventDispatch;
                }

                config_.AcquireModificationLock();

                config_[SecurityAgentConfigKeys.LastConfigUpdate.ToString()] = actualUpdateTime;
                config_[SecurityAgentConfigKeys.ComputerName.ToString()] = serviceConfig_["ComputerName"];
                config_[SecurityAgentConfigKeys.DirectoryProvider.ToString()] = serviceConfig_[AgentConfigurationKeys.DirectoryProvider];

                // A missing ProtectionStatus defaults to Enabled and a missing SuspensionLeft to
                // null.
                if (protectorConfig != null) {
                    config_[SecurityAgentConfigKeys.ProtectionStatus.ToString()] = GetConfigItem_(protectorConfig, SimonController.SimonInfoConfigKeys.ProtectionStatus, ProtectionStatus.Enabled);
                    config_[SecurityAgentConfigKeys.SuspensionLeft.ToString()] = GetConfigItem_(protectorConfig, SimonController.SimonInfoConfigKeys.SuspensionLeft, null);

                    // Encryption fields are refreshed only when the protector answered.
                    FillHardDiskEncryptionItems_(config_, protectorConfig);
                }
                else {
                    //if we were not able to query simon, get the last cached config
                    string protectionStatusKey = SecurityAgentConfigKeys.ProtectionStatus.ToString();
                    // If serviceConfig_ has no cached status either, config_ keeps whatever
                    // ProtectionStatus it held before.
                    if (serviceConfig_.HasItem(protectionStatusKey)) {
                        config_[protectionStatusKey] = serviceConfig_[protectionStatusKey];

                        //don't return a false value for the suspension time if the simon isn't available
                        config_[SecurityAgentConfigKeys.SuspensionLeft.ToString()] = null;
                    }
                }
            } catch (Exception ex) {
                tracer_.Error(ex);
                throw;
            } finally {
                config_.ReleaseModificationLock();
            }

            return config_;
        }

        /// <summary>
        /// Overwrites Configuration.xml in the temp directory with a summary of the current
        /// configuration; errors are only logged.
        /// </summary>
        private void ConfigurationToFile_() {
            try {
                string filePath = Path.Combine(Path.GetTempPath(), CONFIG_INFO_XML_FILE_NAME);
                tracer_.Debug("Writing Configuration to file: {0}", filePath);

                ConfigurationSummary configurationSummary = new ConfigurationSummary(GetConfiguration_());

                using (StreamWriter writer = new StreamWriter(filePath, false)) {
                    writer.Write(configurationSummary.ToString());
                }
            } catch (Exception ex) {
                tracer_.Error(ex, "Failed to write Configuration");
            }
        }

        /// <summary>
        /// Opens the IPC server channel named "SDPAgentChannel" on the port from
        /// SecurityAgentConsts, passing the name of the World SID group, and publishes this
        /// instance as "SecurityAgent". The channel name must match the one
        /// CheckAndReRegisterChannel_ unregisters.
        /// </summary>
        private void RegisterRemoteSecurityAgent_() {
            try {
                RemotingUtils.RegisterIpcServerChannel(tracer_,
                        SecurityAgentConsts.IPCRemotingServicePort, "SDPAgentChannel",
                        2000, null,
                        Win32PrincipalUtils.GetWellKnownGroupName(WellKnownSidType.WorldSid), true);

                RemotingUtils.RegisterImmortalRemotingInstance(tracer_, this, "SecurityAgent");

                tracer_.Info("IPC Channel was registered");
            } catch (Exception ex) {
                tracer_.Error(ex, "Failed to initialize remoting channel on security agent");
            }
        }

        /// <summary>
        /// For callers outside lock_: unregistration and the channel check each take the lock
        /// separately, so another client may register in between.
        /// </summary>
        private void CheckAndUnRegisterConnection_(uint userSessionId, string proxyId) {
            UnRegisterFromServer(userSessionId, proxyId);

            lock (lock_) {
                CheckAndReRegisterChannel_();
            }
        }

        /// <summary>
        /// For callers already holding lock_, such as UpdateMessageCenterConfiguration_ run from
        /// RegisterInServer or UpdateConfiguration.
        /// </summary>
        private void CheckAndUnRegisterConnectionNoLock_(uint userSessionId, string proxyId) {
            UnregisterFromServerNoLock_(userSessionId, proxyId);

            CheckAndReRegisterChannel_();
        }

        /// <summary>
        /// Caller must hold lock_; the entry is removed only when the proxy id matches.
        /// </summary>
        private void UnregisterFromServerNoLock_(uint userSessionId, string proxyId) {
            if (messageCenterProxyMap_.ContainsKey(userSessionId) &&
                messageCenterProxyMap_[userSessionId].ProxyId == proxyId) {
                messageCenterProxyMap_.Remove(userSessionId);
                tracer_.Info("SecurityAgentClient unregistered with session id {0}", userSessionId);
            }
        }

        /// <summary>
        /// Caller must hold lock_; once the last client is gone the channel is unregistered and
        /// registered anew.
        /// </summary>
        private void CheckAndReRegisterChannel_() {
            if (messageCenterProxyMap_.Count == 0) {
                tracer_.Info("Message center proxy map is empty, re-registering self");
                RemotingUtils.UnregisterChannel("SDPAgentChannel");
                RegisterRemoteSecurityAgent_();
            }
        }

        /// <summary>
        /// For each display name, policies from remote storage are listed as Local; only when there
        /// are none are local-storage policies used and listed as Default. A feature with no remote
        /// policies and one local policy yields one Default entry.
        /// </summary>
        private IList<EffectivePolicyInfo> GetEffectivePolicies_() {
            IList<EffectivePolicyInfo> policies = new List<EffectivePolicyInfo>();

            string[] namesToDisplay = SecurityFeatures.GetAllNamesToDisplay();
            foreach (string nameToDisplay in namesToDisplay) {
                EffectivePolicyInfo.PolicyType policyType = EffectivePolicyInfo.PolicyType.Local;

                IList<DlpPolicy> policy = policyRepository_.GetPolicies(StorageType.Remote, nameToDisplay, false);
                if (policy == null || policy.Count == 0) {
                    policyType = EffectivePolicyInfo.PolicyType.Default;
                    policy = policyRepository_.GetPolicies(StorageType.Local, nameToDisplay, false);
                }

                if (policy != null && policy.Count > 0) {
                    // Skip the reserved system information policy,
                    // otherwise the agent displays garbage in the UI.
                    foreach (DlpPolicy pol in policy) {
                        // The reserved system information policy never reaches the list.
                        if (!pol.Id.CompareIds(ReservedPolicyIds.ReservedIds.SystemInformation))
                            policies.Add(new EffectivePolicyInfo(nameToDisplay, pol.Name, pol.Revision, policyType));
                    }
                }
            }

            return policies;
        }

        /// <summary>
        /// Policy application rebuilds templates as well as the cached configuration.
        /// </summary>
        private void OnPolicyApplied_() {
            UpdateConfiguration(true);
        }

        /// <summary>
        /// Successful log dispatch invalidates the cache but sends clients no templates.
        /// </summary>
        private void dispatcher_LogsSentSuccessfully_() {
            UpdateConfiguration(false);
        }

        /// <summary>
        /// Wraps each template's PublicInfo, one per line, in an opening and closing
        /// WindowTemplates tag. Remote templates are added before local ones, so a remote template
        /// wins on a duplicate id, and templates whose layout is not shown are logged and left out.
        /// </summary>
        private string GetMessageCenterTemplates_() {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<{0}>\n", WindowTemplate.Xml.WindowTemplates);

            // Don't pass template with the same name twice.
            Dictionary<string, DefItem> defItemDictionary = new Dictionary<string, DefItem>();
            AddEndUserDefItemsDefItems_(defItemDictionary, StorageType.Remote);
            AddEndUserDefItemsDefItems_(defItemDictionary, StorageType.Local);

            foreach (DefItem di in defItemDictionary.Values) {
                MessageCenterLayout layout = new MessageCenterLayout(di);
                if (layout.IsMessageShown())
                    sb.AppendFormat("{0}\n", di.PublicInfo);
                else
                    tracer_.Warning("Template {0} not sent to UI", di.Name);
            }

            sb.AppendFormat("</{0}>\n", WindowTemplate.Xml.WindowTemplates);
            return sb.ToString();
        }

        /// <summary>
        /// Get predefined end users DefItems
        /// </summary>
        private void AddEndUserDefItemsDefItems_(Dictionary<string, DefItem> templates, StorageType storageType) {
            bool hasMore;
            IList<DefItem> defItemTemplates =
                policyRepository_.GetAllDefItems(storageType, ReservedDefinitions.EndUserDefItems, 0, 1000, out hasMore);

            if (defItemTemplates == null)
                return;

            // Don't pass template with the same name twice.
            foreach (DefItem defItem in defItemTemplates) {
                WindowTemplate template = new WindowTemplate(defItem.PublicInfo);
                if (!templates.ContainsKey(template.Id))
                    templates.Add(template.Id, defItem);
            }
        }

        /// <summary>
        /// Both callers hold lock_, which is why failure uses the no-lock unregister path; config
        /// may be null when templates were not requested.
        /// </summary>
        private void UpdateMessageCenterConfiguration_(uint userSessionId, MessageCenterProxyHolder proxyHolder, string config) {
            tracer_.Debug("Message center config:\n {0}", config);
            try {
                proxyHolder.IsLocked = true;
                proxyHolder.MessageCenterProxy.ConfigurationUpdated(config);
                proxyHolder.LastCommunicationTime = DateTime.Now;
            }
            catch (Exception ex) {
                CheckAndUnRegisterConnectionNoLock_(userSessionId, proxyHolder.ProxyId);
                tracer_.Error(ex, "Failed to initialize message center proxy.");
            } finally {
                proxyHolder.IsLocked = false;
            }
        }

        /// <summary>
        /// Builds templates anew for a single client, as on first registration.
        /// </summary>
        private void UpdateMessageCenterConfiguration_(uint userSessionId, MessageCenterProxyHolder proxyHolder) {
            UpdateMessageCenterConfiguration_(userSessionId, proxyHolder, GetMessageCenterTemplates_());
        }

        /// <summary>
        /// When the protector reports encryption as enabled, its status and crawler progress are
        /// reported; otherwise previously stored values are used, defaulting to None and "0". The
        /// chosen values are always written back, so a protector status of Disabled with stored
        /// progress "42" reports "42" and stores "42" again.
        /// </summary>
        private void FillHardDiskEncryptionItems_(IConfiguration config, IConfiguration protectorConfig) {
            string status = AgentAuthenticationStatus.Disabled.ToString();
            string progress = SecurityAgent.ZERO_PROGRESS_STRING;
            string savedStatus = ClientConstants.HardDiskEncryptionStatus.None.ToString();

            string currentStatus = GetConfigItem_(protectorConfig,SimonController.SimonInfoConfigKeys.HDEncryptionStatus, null) as string;
            if (currentStatus != null) {
                // Enum.Parse throws on a name outside the enum; GetConfiguration_ logs the
                // exception and rethrows it.
                ClientConstants.HardDiskEncryptionStatus hdeStatus = (ClientConstants.HardDiskEncryptionStatus)Enum.Parse(typeof(ClientConstants.HardDiskEncryptionStatus), currentStatus);
                AgentAuthenticationStatus src = GetAgentAuthenticationStatus_(hdeStatus);
                status = src.ToString();

                if (AgentAuthenticationStatus.Enabled == src) {
                    savedStatus = hdeStatus.ToString();
                    // Progress becomes null if the protector value is not a string, and that null
                    // is then stored.
                    progress = protectorConfig[SimonController.SimonInfoConfigKeys.CrawlerProgress] as string;
                } else {
                    string previousEncryptionStatus = dataStorage_.GetData(DataKeys.PREVIOUS_ENCRYPTION_STATUS, false);
                    string previousEncryptionProgress = dataStorage_.GetData(DataKeys.PREVIOUS_ENCRYPTION_PROGRESS, false);

                    if(!string.IsNullOrEmpty(previousEncryptionStatus)) {
                        savedStatus = previousEncryptionStatus;
                    }

                    if (!string.IsNullOrEmpty(previousEncryptionProgress)) {
                        progress = previousEncryptionProgress;
                    }
                }
            }

            config[SecurityAgentConfigKeys.EncryptionStatus.ToString()] = status;
            config[SecurityAgentConfigKeys.SavedEncryptionStatus.ToString()] = savedStatus;
            config[SecurityAgentConfigKeys.EncryptionProgress.ToString()] = progress;

            dataStorage_.StoreData(DataKeys.PREVIOUS_ENCRYPTION_STATUS, savedStatus, true);
            dataStorage_.StoreData(DataKeys.PREVIOUS_ENCRYPTION_PROGRESS, progress, true);
        }

        /// <summary>
        /// Disabled maps to Disabled, Unknown to PreSystemEncrypted, and every other status to
        /// Enabled.
        /// </summary>
        private static AgentAuthenticationStatus GetAgentAuthenticationStatus_(ClientConstants.HardDiskEncryptionStatus hdeStatus) {
            if (ClientConstants.HardDiskEncryptionStatus.Disabled == hdeStatus) {
                return AgentAuthenticationStatus.Disabled;
            } else if (ClientConstants.HardDiskEncryptionStatus.Unknown == hdeStatus) {
                return AgentAuthenticationStatus.PreSystemEncrypted;
            } else {
                return AgentAuthenticationStatus.Enabled;
            }
        }

        /// <summary>
        /// The default applies only to a missing item; an item stored as null is returned as null.
        /// </summary>
        private object GetConfigItem_(IConfiguration config, string item, object defaultValue){
            if (!config.HasItem(item)){
                return defaultValue;
            }
            
            return config[item];
        }


        /// <summary>
        /// Opens the key writable because the value is deleted after use, so each registry URL is
        /// applied once. A missing key or empty value raises SERVER_URL_MISSING, which is logged
        /// here.
        /// </summary>
        private void UpdateServerConfiguration_() {
            try {
                using (RegistryKey regConfig = Registry.LocalMachine.OpenSubKey(URL_REG_LOCATION, true)) {
                    if (regConfig == null) {
                        throw new SOperationAbortedException(Errors.SERVER_URL_MISSING, String.Format("missing registry entry at {0}", URL_REG_LOCATION));
                    }

                    string registryUrl = regConfig.GetValue(URL_REG_NAME) as string;
                    if (String.IsNullOrEmpty(registryUrl)) {
                        throw new SOperationAbortedException(Errors.SERVER_URL_MISSING, "Url is missing");
                    }

                    tracer_.Info("New policy server is <{0}>", registryUrl);

                    serviceConfig_.AcquireModificationLock();
                    serviceConfig_[SettingsPolicyProperties.PolicyProperties.PolicyManagementServerUrl.ToString()] = registryUrl;
                    serviceConfig_.ReleaseModificationLock();

                    regConfig.DeleteValue(URL_REG_NAME);
                    regConfig.Close();
                }
            } catch (Exception ex) {
                tracer_.Error(ex, "Server name update failed");
            }
        }

        /// <summary>
        /// Timer callback; with no caller to report to, a failure is only logged.
        /// </summary>
        private void ResumeProtection_(object o) {
            SecurityAgentErrors err = ResumeProtection_();
            if (err != SecurityAgentErrors.NO_ERROR) {
                tracer_.Error("failed to resume protection with error: " + err);
            }
        }

        /// <summary>
        /// On success the pending timer is disposed, the inspector resumed and users notified; on
        /// failure the timer and inspector are left untouched.
        /// </summary>
        private SecurityAgentErrors ResumeProtection_() {
            SecurityAgentErrors err = protectorConnector_.ResumeProtection();
            if (err == SecurityAgentErrors.NO_ERROR) {
                if (suspensionTimer_ != null) {
                    suspensionTimer_.Dispose();
                    suspensionTimer_ = null;
                }

                dataInspector_.ResumeProtection();
                adminMessageManager_.DisplayAdminMessage(AdminMessageTypes.PROTECTION_RESUMPTION);
            }
            return err;
        }

        /// <summary>
        /// Replaces any pending timer so only the latest suspension's expiry resumes protection;
        /// duration is the due time in milliseconds, and an Infinite period makes it fire once.
        /// </summary>
        private void SuspendInspector_(long duration) {
            if (suspensionTimer_ != null) {
                suspensionTimer_.Dispose();
            }
            suspensionTimer_ = new Timer(new TimerCallback(ResumeProtection_),
                                        null,
                                        duration,
                                        Timeout.Infinite);

            dataInspector_.Suspend();
        }

        /// <summary>
        /// After a restart, a Suspended status with remaining time restarts the local timer, so
        /// inspector suspension ends when the protector's does; SuspensionLeft must be a boxed long
        /// for the cast to succeed.
        /// </summary>
        private void InitProtectionStatus_() {
            IConfiguration config = GetConfiguration_();

            string protectionOptionKey = SecurityAgentConfigKeys.ProtectionStatus.ToString();
            if (config.HasItem(protectionOptionKey)
                &&((ProtectionStatus)config[protectionOptionKey] == ProtectionStatus.Suspended)) {
                string suspentionTimeKey = SecurityAgentConfigKeys.SuspensionLeft.ToString();

                if (dataInspector_ != null && config.HasItem(suspentionTimeKey) && config[suspentionTimeKey] != null) {
                    SuspendInspector_((long)config[suspentionTimeKey]);
                }
            }
        }

        #endregion
    }
}
