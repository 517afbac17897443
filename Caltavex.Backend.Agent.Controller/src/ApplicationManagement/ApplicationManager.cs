/*
 * Tracks running processes by the executable they launch, decides from policy and the
 * application-control configuration which inspection channels and file permissions each process
 * gets, and runs per-process whitelist recording. On construction it subscribes to configuration
 * changes, loads the current configuration and reads the channel flags from policy.
 * GetApplicationConfiguration resolves or reuses a cached ApplicationInfo, builds the reply
 * message, and for monitored apps either applies a ready whitelist or starts recording one.
 * HandleAppLaunchFileAccess records files while a process is mapped in appIds_, and
 * HandleProcessExit ends the recording and drops the mapping. UpdateApplicationContext adds group
 * ids, group names and installer names to an incident context, using the same cache keyed by
 * application name and process id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Diagnostics;

using Caltavex.Common.Agent;
using Caltavex.Common.Agent.Interfaces;

using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;
using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.ApplicationManagement.AutomaticWhiteLists;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;

using Caltavex.Common.Events;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.DataInspector;

using Caltavex.ApplicationManagement;

namespace Caltavex.Backend.Agent.Controller.ApplicationManagement
{
    /// <summary>
    /// Acts as a policy connector, so ProcessPolicies re-reads the channel flags and empties the
    /// application cache whenever new policies arrive.
    /// </summary>
    public class ApplicationManager : IPolicyConnector
    {
        /// <summary>
        /// Attribute values copied unchanged into every entry that GenerateWhiteList produces.
        /// </summary>
        private const string FILE_PERMISSION_CLASS_FILENAME = "72";
        private const string FILE_PERMISSION_OPERATOR_EQUALS = "1";

        #region Class Fields
        private DataCentricRepositoryUtilizer policy_;
        private Tracer tracer_;
        private EventDispatcher eventDispatcher_;
        private IConfiguration serviceConfig_;
        /// <summary>
        /// Consulted only on a cache miss, to turn an application name into executable and
        /// installer properties.
        /// </summary>
        private ApplcationResolver.ApplicationResolver applicationResolver_;
        /// <summary>
        /// These flags are set only by ProcessPolicies_ and gate which channels
        /// AddChannelsConfiguration_ may add; any flag not yet set stays false.
        /// </summary>
        private bool monitorApps_;
        private bool monitorPrinters_;
        private bool monitorWeb_;
        private bool monitorWPD_;
        private bool monitorNetworkShare_;
        private bool monitorFTP_;
        /// <summary>
        /// When set, resolving an application flagged as first-time also dispatches a NEW_APP
        /// event.
        /// </summary>
        private bool resolveNewApps_;
        /// <summary>
        /// Stays null until the service configuration holds an application-control item; while
        /// null, every channel allowed by the flags is inspected and no app-specific file
        /// permissions are added.
        /// </summary>
        private ApplicationControlConfiguration appControlConfig_;
        /// <summary>
        /// Keyed by ApplicationInfo.GetUniqueName(name, processId); emptied on each policy update
        /// and pruned by CleanUnusedProcessesInCache.
        /// </summary>
        private Dictionary<string, ApplicationInfo> applicationCache_;
        /// <summary>
        /// Maps a process id to the whitelist key built in GetApplicationConfiguration; having an
        /// entry is what makes file accesses get recorded and exits end the recording.
        /// </summary>
        private Dictionary<int, string> appIds_ = new Dictionary<int, string>();
        /// <summary>
        /// Process id to executable hash, read by OtherInstancesExist_ to tell whether another
        /// running process uses the same executable.
        /// </summary>
        private Dictionary<int, string> exeHashes_ = new Dictionary<int, string>();
        private IAppWhiteListProvider whitelistProvider_;
        /// <summary>
        /// Taken when appIds_ is read in HandleAppLaunchFileAccess and when an entry is removed in
        /// HandleProcessExit.
        /// </summary>
        private object processMappingLock_ = new object();

        #endregion

        #region Constructors
        /// <summary>
        /// Order matters: the change handler is attached first, then run once so appControlConfig_
        /// reflects the current settings, then policies are read. serviceConfig must be non-null
        /// because it is dereferenced when subscribing.
        /// </summary>
        public ApplicationManager(DataCentricRepositoryUtilizer policy,
            Tracer trace, EventDispatcher dispatcher, ApplcationResolver.ApplicationResolver resolver,
            IAppWhiteListProvider whitelistProvider, IConfiguration serviceConfig
            )
        {
            serviceConfig_ = serviceConfig;
            policy_ = policy;
            tracer_ = trace;
            applicationCache_ = new Dictionary<string, ApplicationInfo>();
            eventDispatcher_ = dispatcher;
            applicationResolver_ = resolver;
            whitelistProvider_ = whitelistProvider;
            serviceConfig_.OnConfigurationChange += new ConfigurationChangeHandler(ServiceConfig_OnConfigurationChange_);
            ServiceConfig_OnConfigurationChange_();
            
            // ProcessPolicies catches and logs its own exceptions, so construction still succeeds
            // when reading policy fails.
            ProcessPolicies();
        }
        #endregion

        #region pubic methods

        /// <summary>
        /// Builds a whitelist XML string from full file paths: each file becomes one FilePermission
        /// element whose path is the directory with a trailing separator, a '|', then the file
        /// name. An empty sequence yields only the root element. Each path needs a directory part,
        /// since an empty directory name fails the last-character check.
        /// </summary>
        public static string GenerateWhiteList(IEnumerable<string> filePaths)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement rootElem = doc.CreateElement(Xml.FilePermissionsTag);
            // bool.ToString() writes "False", so the root carries inspect="False".
            rootElem.SetAttribute(Xml.FilePermissionsInspectAttr, false.ToString());
            doc.AppendChild(rootElem);

            foreach (string file in filePaths)
            {
                // make sure that dirName ends with a trailing slash
                string dirName = Path.GetDirectoryName(file);
                // GetDirectoryName drops the trailing separator except for roots, so
                // "C:\tools\a.exe" gives "C:\tools" and gets one appended, while "C:\a.exe" gives
                // "C:\" and is left alone.
                if (dirName[dirName.Length - 1] != Path.DirectorySeparatorChar)
                    dirName = dirName + Path.DirectorySeparatorChar;

                // For example "C:\tools\a.exe" becomes "C:\tools\|a.exe".
                string fullPath = dirName + "|" + Path.GetFileName(file);

                XmlElement fileElem = doc.CreateElement(Xml.FilePermissionTag);
                fileElem.SetAttribute(Xml.FilePermissionOperatorAttr, FILE_PERMISSION_OPERATOR_EQUALS);
                fileElem.SetAttribute(Xml.FilePermissionClassAttr, FILE_PERMISSION_CLASS_FILENAME);
                fileElem.SetAttribute(Xml.FilePermissionPathAttr, fullPath);
                rootElem.AppendChild(fileElem);
            }

            return doc.OuterXml;
        }

        /// <summary>
        /// Reads "Application" and "ProcessIdInt32" from the context (and "CommandLineArguments"
        /// for monitored apps) and returns the serialized configuration message. Launch inspection
        /// starts enabled and is turned off only when whitelist recording begins. Any exception is
        /// logged and rethrown unchanged.
        /// </summary>
        public string GetApplicationConfiguration(Context context)
        {
            try
            {
                string appName = context["Application"][0];
                string processIdString = context["ProcessIdInt32"][0];
                tracer_.Info("get application configuration for process " + processIdString);

                // Either a cached entry or a freshly resolved one; a fresh one may dispatch a
                // NEW_APP event.
                ApplicationInfo appInfo = GetApplicationInfo_(appName, processIdString);

                ApplicationConfigurationMessage message = new ApplicationConfigurationMessage();

                // Channels are added before the monitoring check because printer, web, WPD, share
                // and FTP channels depend only on the global flags, not on whether the app belongs
                // to a monitored group.
                AddChannelsConfiguration_(message, appInfo);

                message.SetLaunchInspection(true);

                // The whitelist path runs only when app-control is required by policy and the
                // app's groups made it monitored.
                if (monitorApps_ && appInfo.IsMonitored)
                {
                    string exeHash = appInfo.Properties.ExeProp.ExecutableHash;
                    string commandLineArgs = context["CommandLineArguments"][0];

                    // A non-numeric id throws here and is logged and rethrown by the catch below.
                    int processId = Convert.ToInt32(processIdString);

                    // The key joins hash, argument count and the instance flag; e.g. hash "ab12",
                    // arguments -a "x y" (two words) and no other instance gives "ab12_2_False".
                    // The same executable run with different argument counts or alongside another
                    // instance therefore gets a separate whitelist.
                    string appId = String.Join("_", exeHash ,
                        CommandLineArgsCount_(commandLineArgs).ToString(),
                        OtherInstancesExist_(processId, exeHash).ToString()
                        );
                    tracer_.Info("appId = " + appId);

                    // Indexer assignment, so a reused process id overwrites the old mapping
                    // instead of throwing; the hash is stored only after OtherInstancesExist_ has
                    // run.
                    appIds_[processId] = appId;
                    exeHashes_[processId] = exeHash;

                    string sid = (string)serviceConfig_["UserId"];
                    // A null result means no whitelist exists yet for this key and user.
                    string wl = whitelistProvider_.GetWhiteList(appId, sid);

                    // White list is ready
                    if (wl != null)
                    {
                        tracer_.Info("White list is ready");
                        // The provider's XML is parsed and its root element added as a
                        // file-permission node.
                        message.AddFilePermissions(ProcessProviderWhitelist_(wl));
                        
                    }
                    // white list is not ready, start recording
                    else
                    {
                        tracer_.Info("White list isn't ready");

                        // From here on, file accesses reported through HandleAppLaunchFileAccess
                        // are recorded under appId until HandleProcessExit calls EndRecording.
                        whitelistProvider_.StartRecording(appId, processIdString, sid);

                        // Launch inspection is disabled while the whitelist is still being
                        // recorded.
                        message.SetLaunchInspection(false);
                    }

                    // Configured permissions are appended whether or not a whitelist was found,
                    // after any whitelist node.
                    message.AddFilePermissions(GetAppConfigFilePermissions_(appInfo));
                }

                string reply = message.ToString();

                // The full reply is logged only when the debug agent flag is set.
                if (AgentUtils.IsDebugSDPAgentSet()) tracer_.Info("send reply message {0}", reply);

                return reply;
            }
            catch (Exception exc)
            {
                tracer_.Error(exc);
                throw;
            }
        }

        /// <summary>
        /// Ends recording for any process that has an appId_ mapping; since the mapping is stored
        /// both when a whitelist was ready and when recording started, EndRecording is called in
        /// either case. Processes without a mapping are only logged.
        /// </summary>
        public void HandleProcessExit(Context context)
        {
            int processId = Convert.ToInt32(context["ProcessIdInt32"][0]);

            tracer_.Info("process " + processId + " exited");
            
            if (appIds_.ContainsKey(processId))
            {
                whitelistProvider_.EndRecording(appIds_[processId], processId.ToString(), (string)serviceConfig_["UserId"]);
                lock(processMappingLock_)
                    appIds_.Remove(processId);
                exeHashes_.Remove(processId);
            }
        }

        /// <summary>
        /// Reports a file accessed by a process to the whitelist provider; the file comes from
        /// "IncidentSource" and accesses from unmapped processes are dropped.
        /// </summary>
        public void HandleAppLaunchFileAccess(Context context)
        {
            int processId = Convert.ToInt32(context["ProcessIdInt32"][0]);
            string fileName = context["IncidentSource"][0];
            string userSid = (string)serviceConfig_["UserId"];
            lock (processMappingLock_)
            {
                if (appIds_.ContainsKey(processId))
                {
                    whitelistProvider_.RecordFile(appIds_[processId], userSid, fileName);
                }
            }
        }

        /// <summary>
        /// Resolves the application the same way as GetApplicationInfo_ (without the NEW_APP event)
        /// and adds its groups and installers to the context. An application in no group makes it
        /// throw SOperationAbortedException instead of updating the context.
        /// </summary>
        public bool UpdateApplicationContext(Context contextInfo, IList<ItemData> dataItems)
        {
            bool eventFired = false;
            tracer_.Info("starting update applcation context");
            string appName = contextInfo["Application"][0];
            string processId = contextInfo["ProcessIdInt32"][0];

            // Same key as GetApplicationInfo_, so both paths share cache entries.
            string uniqueName = ApplicationInfo.GetUniqueName(appName, processId);

            ApplicationInfo appInfo = null;

            if (applicationCache_.ContainsKey(uniqueName))
            {
                appInfo = applicationCache_[uniqueName];
            }
            else
            {
                ApplicationProperties props = applicationResolver_.Resolve(appName);

                appInfo = new ApplicationInfo(appName, processId, props);

                SetApplicationData_(appInfo);

                applicationCache_.Add(uniqueName, appInfo);
            }

            // The check also covers cached entries, so a cached app without groups throws on every
            // call until the cache is cleared.
            if (appInfo.GroupIds.Count == 0)
            {
                tracer_.Error("executable {0} does not belong to any application group and has triggered an event", appInfo.Properties.ExeProp.FullName);
                throw new SOperationAbortedException(Errors.ERR_MONITORED_FILE_DOES_NOT_BELONG_TO_ANY_GROUP,
                    "executable {0} does not belong to any application group and has triggered an event", appInfo.Properties.ExeProp.FullName);
            }

            tracer_.Info("found {0} groups for application {1}", appInfo.GroupIds.Count, appInfo.Properties.ExeProp.FullName);

            UpdateContext_(contextInfo, appInfo);

            return eventFired;
        }

        /// <summary>
        /// Drops cache entries whose process is gone. Names are collected first because removing
        /// from the dictionary while enumerating its Values would break the enumeration.
        /// </summary>
        public void CleanUnusedProcessesInCache()
        {
            IList<string> uniqueNamesToRemove = new List<string>();
            
            foreach (ApplicationInfo appInfo in applicationCache_.Values)
            {
                try
                {
                    // GetProcessById throws ArgumentException when no process with that id is
                    // running, which is what marks the entry for removal.
                    Process p = Process.GetProcessById(Convert.ToInt32(appInfo.ProcessId));

                    if (p == null)
                    {
                        uniqueNamesToRemove.Add(appInfo.UniqueName);
                    }
                }
                catch (ArgumentException)
                {
                    uniqueNamesToRemove.Add(appInfo.UniqueName);
                }
                catch (Exception)
                {
                }
            }

            foreach (string uniqueName in uniqueNamesToRemove)
            {
                applicationCache_.Remove(uniqueName);
            }
        }

        #endregion

        #region IPolicyConnector Members

        public void ProcessWMICommand(int command)
        {
            //Agent specific commands - Not used
        }

        /// <summary>
        /// Handle all required actions to preform when <see cref="CentralPolicy"/>
        /// gets new policies.
        /// <para>
        /// Implementing classes should call this method when then wish the connector
        /// to update its data based on the incoming policies.
        /// </para>
        /// </summary>
        public bool ProcessPolicies()
        {
            // Returns false after logging if reading policy fails; flags already set before the
            // failure keep their new values.
            try
            {
                ProcessPolicies_();
            }
            catch (Exception exc)
            {
                tracer_.Error(exc);
                return false;
            }

            return true;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Sets the data for <see cref="ApplicationInfo"/> object.
        /// </summary>
        /// <param name="appInfo"></param>
        private void SetApplicationData_(ApplicationInfo appInfo)
        {
            // Assigns groups and the monitored flag. The executable hash is looked up first by
            // exact match; only if that yields no group are MSI and Installshield installers tried
            // by product name, stopping at the first installer that yields one. Lookup failures
            // are logged and rethrown, so the caller caches nothing.
            tracer_.Info("start _SetApplicationData");

            IList<object> hashDefinition;

            try
            {
                hashDefinition = policy_.CheckValueExistsInDef(
                    StorageType.SETUP,
                    ReservedDefinitions.AppControlHash,
                    appInfo.Properties.ExeProp.ExecutableHash,
                    CompareModes.EXACT_MATCH);
            }
            catch (SOperationAbortedException ex)
            {
                // A missing policy is logged as initial mode, yet the exception still propagates
                // after the error trace.
                if (ex.Error == Errors.ERR_POLICY_NOT_FOUND)
                {
                    tracer_.Info("initial mode - initial policy - allowing all");
                }

                tracer_.Error(ex);

                throw;
            }

            // was found
            if (hashDefinition != null && hashDefinition.Count > 0)
            {
                tracer_.Info("checking exe list");
                IList<DefItem> executables = policy_.GetDefItems(StorageType.SETUP, ReservedDefinitions.AppControlHash, hashDefinition);
                UpdateAppInfoFromDefItems_(appInfo, InstallerType.EXE, executables);
            }

            // if we are yet to find a group that this app belongs to, check installers
            if (appInfo.GroupIds.Count == 0)
            {
                // Reset before the installer search; UpdateAppInfoFromDefItems_ sets it again
                // whenever it receives a non-null list.
                appInfo.IsMonitored = false;

                foreach (InstallerProperties installer in appInfo.Properties.InstallerPropArray)
                {
                    tracer_.Info("checking applicaton if belongs to group");
                    IList<DefItem> installers = null;

                    InstallerType tempType = InstallerType.EXE;

                    // Installers of any other type are skipped.
                    if (installer.InstType == InstallerType.MSI || installer.InstType == InstallerType.Installshield)
                    {
                        installers = GetBestMatchs_(installer.ProductName);
                        tempType = InstallerType.Installshield;
                        UpdateAppInfoFromDefItems_(appInfo, tempType, installers);
                        if (appInfo.GroupIds.Count > 0)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Based on the provided <see cref="DefItem"/> List, this method will update the provided <see cref="ApplicationInfo"/>/
        /// </summary>
        /// <param name="appInfo"><see cref="ApplicationInfo"/> to update.</param>
        /// <param name="type">The requested <see cref="InstallerType"/>.</param>
        /// <param name="appDefs">The <see cref="DefItem"/>s that will be searched for a matching application group.</param>
        private void UpdateAppInfoFromDefItems_(ApplicationInfo appInfo, InstallerType type, IList<DefItem> appDefs)
        {
            // Replaces appInfo.GroupIds with the group ids taken from each item's PublicInfo and
            // sets IsMonitored from whether policy requires app-control monitoring for those
            // groups. A null list leaves appInfo unchanged; an empty list clears the groups and
            // marks it unmonitored.
            bool monitoredApp = false;

            if (appDefs != null)
            {
                IList<ulong> tempAppGroups = new List<ulong>();

                ArrayList tempPublicInfo = new ArrayList();

                foreach (DefItem appDef in appDefs)
                {
                    // Items whose PublicInfo equals the AppControlHash definition id are excluded.
                    // Each PublicInfo must parse as an unsigned 64-bit number, or Convert throws.
                    if (Convert.ToUInt64(appDef.PublicInfo) != Convert.ToUInt64(ReservedDefinitions.AppControlHash))
                    {
                        tempAppGroups.Add(Convert.ToUInt64(appDef.PublicInfo));
                        // The raw values are kept for the policy query; ToArray(typeof(string))
                        // below requires every one of them to be a string.
                        tempPublicInfo.Add(appDef.PublicInfo);
                    }
                }

                if (
                    policy_.ChannelRequiresMonitoring(
                        Channels.CHANNEL_APP_CONTROL,
                        tempPublicInfo.ToArray(typeof(string))
                    )
                    )
                {
                    tracer_.Info("Found application {0} requires monitoring based on group {1}.",
                        Path.GetFileName(appInfo.Properties.ExeProp.FullName),
                        tempPublicInfo[0]);

                    monitoredApp = true;
                }

                appInfo.IsMonitored = monitoredApp;

                // Replacing rather than merging is why SetApplicationData_ can test GroupIds.Count
                // after each call.
                appInfo.GroupIds = tempAppGroups;

                if (!monitoredApp)
                    tracer_.Info("application does not require monitoring");
            }
        }

        /// <summary>
        /// Finds installer definitions matching a product name in two steps: a coarse STARTS_WITH
        /// lookup on the first word, then keeping only items whose whole value is a
        /// case-insensitive prefix of the full name. For "Foo Editor Pro" the lookup uses "Foo"; a
        /// value "Foo Editor" is kept and "Foo Viewer" is dropped.
        /// </summary>
        private IList<DefItem> GetBestMatchs_(string productName)
        {
            IList<DefItem> toRet = new List<DefItem>();

            // Trimming makes element 0 the first word; empty entries from repeated inner spaces do
            // not matter since only element 0 is used.
            string[] splitedProductName = productName.Trim().Split(' ');

            if (splitedProductName.Length == 0)
            {
                tracer_.Warning("productName is empty: {0}", productName);

                return toRet;
            }

            IList<object> installerDefinitions = policy_.CheckValueExistsInDef(StorageType.SETUP, ReservedDefinitions.AppControlHash,
                                                                               splitedProductName[0],
                                                                               CompareModes.STARTS_WITH);

            if (installerDefinitions.Count == 0)
            {
                return toRet;
            }

            // get defitems
            IList<DefItem> tempInstallerDefinitions = policy_.GetDefItems(StorageType.SETUP, ReservedDefinitions.AppControlHash,
                                            installerDefinitions);
            // make sure its a full match
            foreach (DefItem di in tempInstallerDefinitions)
            {
                if (productName.StartsWith(di.Value, StringComparison.InvariantCultureIgnoreCase))
                {
                    toRet.Add(di);
                }
            }

            return toRet;
        }

        /// <summary>
        /// Processes the policies.
        /// </summary>
        private void ProcessPolicies_()
        {
            // Reloads the channel flags, initializes the resolver cache only when app control is
            // monitored, and empties the application cache so groups and monitoring are recomputed
            // under the new policy; appIds_ and exeHashes_ are left as they are.
            tracer_.Info("Process policies");
            monitorApps_ = policy_.ChannelRequiresMonitoring(Channels.CHANNEL_APP_CONTROL);
            // Non-short-circuit OR queries both printer channels; either one turns on the single
            // print channel.
            monitorPrinters_ = policy_.ChannelRequiresMonitoring(Channels.CHANNEL_LOCAL_PRINTERS) |
                policy_.ChannelRequiresMonitoring(Channels.CHANNEL_NETWORK_PRINTERS);
            monitorWeb_ = policy_.ChannelRequiresMonitoring(Channels.CHANNEL_WEB);
            monitorWPD_ = policy_.ChannelRequiresMonitoring(Channels.CHANNEL_WPD);
            monitorNetworkShare_ = policy_.ChannelRequiresMonitoring(Channels.CHANNEL_NETWORK_SHARE);
            monitorFTP_ = policy_.ChannelRequiresMonitoring(Channels.CHANNEL_FTP);

            resolveNewApps_ = AgentUtils.IsResolveNewApplicationsSet();

            if (monitorApps_)
            {
                applicationResolver_.InitializeApplicationCache();
            }

            applicationCache_.Clear();
        }

        /// <summary>
        /// Sends the NewAppEvent event.
        /// </summary>
        /// <param name="appProps">The <see cref="ApplicationProperties">App Props</see>.</param>
        private void SendNewAppEvent_(ApplicationProperties appProps)
        {
            // One event per installer, or a single event with empty installer data when there is
            // none, so the executable is always reported at least once.
            if (appProps.InstallerPropArray.Count == 0)
            {
                SendNewAppEvent_(appProps, new InstallerProperties());
                return;
            }

            foreach (InstallerProperties installerProps in appProps.InstallerPropArray)
            {
                SendNewAppEvent_(appProps, installerProps);
            }
        }

        /// <summary>
        /// Sends the NewAppEvent event.
        /// </summary>
        /// <param name="appProps">The <see cref="ApplicationProperties">App Props</see>.</param>
        private void SendNewAppEvent_(
            ApplicationProperties appProps,
            InstallerProperties installerProps)
        {
            // create 
            Event evt = new Event(Event.Ids.NEW_APP_EVENT, Event.Scopes.APPLICATION);

            // fill event attributes
            evt[Event.Attributes.ApplicationResolverFieldExeName] = appProps.ExeProp.FullName;
            evt[Event.Attributes.ApplicationResolverFieldExeSize] = appProps.ExeProp.Size.ToString();
            evt[Event.Attributes.ApplicationResolverFieldExeCompanyName] = appProps.ExeProp.CompanyName;
            evt[Event.Attributes.ApplicationResolverFieldExeVersion] = appProps.ExeProp.ProductVersion;
            evt[Event.Attributes.ApplicationResolverFieldExeDescription] = appProps.ExeProp.FileDescription;
            evt[Event.Attributes.ApplicationResolverFieldExeInternalName] = appProps.ExeProp.InternalFileName;
            evt[Event.Attributes.ApplicationResolverFieldExeOriginalName] = appProps.ExeProp.OriginalFileName;
            evt[Event.Attributes.ApplicationResolverFieldExeHash] = appProps.ExeProp.ExecutableHash;
            evt[Event.Attributes.ApplicationResolverFieldCertPublisher] = appProps.CertificProp.IssuedBy;
            evt[Event.Attributes.ApplicationResolverFieldCertIssuedTo] = appProps.CertificProp.IssuedTo;
            evt[Event.Attributes.ApplicationResolverFieldAppName] = installerProps.InstallerName;
            evt[Event.Attributes.ApplicationResolverFieldAppProductName] = installerProps.ProductName;
            evt[Event.Attributes.ApplicationResolverFieldAppProductCode] = installerProps.ProductCode;
            evt[Event.Attributes.ApplicationResolverFieldAppVersion] = installerProps.ProductVersion;
            evt[Event.Attributes.ApplicationResolverFieldAppManufacturer] = installerProps.Manufacturer;
            evt[Event.Attributes.ApplicationResolverFieldAppContact] = installerProps.ContactInformation;
            evt[Event.Attributes.ApplicationResolverFieldAppWebSite] = installerProps.PublisherWebsite;
            // The installer type is sent as its numeric enum value.
            evt[Event.Attributes.ApplicationResolverFieldInstallType] = ((int)installerProps.InstType).ToString();

            // dispatch
            eventDispatcher_.Dispatch(evt);
        }

        /// <summary>
        /// Sends the HitAppEvent event.
        /// </summary>
        /// <param name="appProps">The <see cref="ApplicationProperties">App Props</see>.</param>
        private void SendHitEvent_(ApplicationProperties appProps)
        {
            // Fans out like SendNewAppEvent_: one hit event per installer, or one with empty
            // installer data.
            if (appProps.InstallerPropArray.Count == 0)
            {
                SendHitEvent_(appProps, new InstallerProperties());
                return;
            }

            foreach (InstallerProperties installerProps in appProps.InstallerPropArray)
            {
                SendHitEvent_(appProps, installerProps);
            }
        }

        /// <summary>
        /// Sends the HitAppEvent event.
        /// </summary>
        /// <param name="appProps">The <see cref="ApplicationProperties">App Props</see>.</param>
        private void SendHitEvent_(
            ApplicationProperties appProps,
            InstallerProperties installerProps)
        {
            // create
            Event evt = new Event(Event.Ids.HIT_APP_EVENT, Event.Scopes.APPLICATION);

            // fill data - the minimal data required is exec hash and the app vendor (specific by installer type)
            evt[Event.Attributes.ApplicationResolverFieldExeHash] = appProps.ExeProp.ExecutableHash;
            evt[Event.Attributes.ApplicationResolverFieldInstallType] = ((int)installerProps.InstType).ToString();

            // MSI installers are identified by product code; Installshield and every other type by
            // product name.
            switch (installerProps.InstType)
            {
                case InstallerType.MSI:
                    evt[Event.Attributes.ApplicationResolverFieldAppProductCode] = installerProps.ProductCode;
                    break;

                case InstallerType.Installshield:
                default:
                    evt[Event.Attributes.ApplicationResolverFieldAppName] = installerProps.ProductName;
                    break;
            }

            // dispatch
            eventDispatcher_.Dispatch(evt);
        }

        /// <summary>
        /// Returns whether a channel is inspected for the application; with no configuration every
        /// channel counts as inspected. Any final decision other than DO_NOT_INSPECT, including an
        /// undefined default, counts as inspected.
        /// </summary>
        private bool IsChannelMonitored_(ApplicationProperties properties, ApplicationControlChannels channel)
        {
            if (appControlConfig_ == null)
                return true;

            InspectionDecision ret = appControlConfig_.GetChannelInspectionDecision(InstallerType.EXE, properties.ExeProp.ExecutableHash, channel);

            // Decision order is exe hash, then each installer product name, then the lower-cased
            // file name, then the channel default. The first defined answer wins. Among
            // installers, the first defined answer stops the search.
            if (ret == InspectionDecision.UNDEFINED)
            {
                foreach (InstallerProperties ip in properties.InstallerPropArray)
                {
                    ret = appControlConfig_.GetChannelInspectionDecision(ip.InstType, ip.ProductName, channel);
                    if (ret != InspectionDecision.UNDEFINED)
                        break;
                }
            }

            if (ret == InspectionDecision.UNDEFINED)
            {
                // The file name comes from properties.FullName and is lower-cased, so
                // "C:\Apps\Tool.EXE" is looked up as "tool.exe".
                ret = appControlConfig_.GetChannelInspectionDecision(InstallerType.EXE, Path.GetFileName(properties.FullName).ToLower(), channel);
            }

            if (ret == InspectionDecision.UNDEFINED)
            {
                ret = appControlConfig_.GetDefaultChannelInspectionDecision(channel);
            }

            return ret != InspectionDecision.DO_NOT_INSPECT;
        }

        /// <summary>
        /// Collects file-permission nodes using the same keys as IsChannelMonitored_ but keeps
        /// every match instead of the first: exe hash, each installer product name, lower-cased
        /// file name, then the defaults. The executable's directory is passed to each lookup.
        /// </summary>
        private List<XmlNode> GetAppConfigFilePermissions_(ApplicationInfo appInfo)
        {
            List<XmlNode> nodeList = new List<XmlNode>();

            // file permissions might be empty
            if (appControlConfig_ == null)
                return nodeList;

            string userSid = (string)serviceConfig_["UserId"];

            string directoryName = Path.GetDirectoryName(appInfo.Properties.ExeProp.FullName);

            AddAppFilePermissionsToList_(nodeList, userSid, directoryName, InstallerType.EXE, appInfo.Properties.ExeProp.ExecutableHash);

            foreach (InstallerProperties iProps in appInfo.Properties.InstallerPropArray)
            {
                AddAppFilePermissionsToList_(nodeList, userSid, directoryName, iProps.InstType, iProps.ProductName);
            }

            AddAppFilePermissionsToList_(nodeList, userSid, directoryName, InstallerType.EXE, Path.GetFileName(appInfo.Properties.FullName).ToLower());

            // append defaults
            foreach (XmlNode fileNode in appControlConfig_.GetDefaultFilePermissions())
            {
                nodeList.Add(fileNode);
            }
            
            return nodeList;
        }

        private void AddAppFilePermissionsToList_(List<XmlNode> nodeList, string userSid, string directoryName, InstallerType installerType, string appId)
        {
            // A null result adds nothing.
            XmlNodeList appNodes = appControlConfig_.GetFilePermissions(userSid, directoryName, installerType, appId);

            if (appNodes != null)
            {
                foreach (XmlNode fileNode in appNodes)
                {
                    nodeList.Add(fileNode);
                }
            }
        }

        /// <summary>
        /// Rebuilds appControlConfig_ from the configuration string each time the item is present;
        /// when the item is absent the previous configuration is kept.
        /// </summary>
        private void ServiceConfig_OnConfigurationChange_()
        {
            if (serviceConfig_ != null && serviceConfig_.HasItem(SettingsPolicyBody.ApplicationControlConfiguration))
            {
                string ac = (string)serviceConfig_[SettingsPolicyBody.ApplicationControlConfiguration];

                appControlConfig_ = new ApplicationControlConfiguration(ac, tracer_);
            }
        }

        /// <summary>
        /// For each group id adds "ApplicationGroupId" and then any names found for it as
        /// "ApplicationGroupName"; a failed lookup is logged as a warning and the remaining groups
        /// are still processed. Installers not of type EXE add "InstallerName".
        /// </summary>
        private void UpdateContext_(Context contextInfo, ApplicationInfo appInfo)
        {
            // update context with group names
            foreach (ulong groupId in appInfo.GroupIds)
            {
                // The id is added before the name lookup, so it is present even when the lookup
                // throws.
                contextInfo.AddInfo("ApplicationGroupId", groupId.ToString(), false);

                try
                {
                    IList<object> groupDefinitions = policy_.CheckValueExistsInDef(
                        StorageType.SETUP,
                        ReservedDefinitions.AppControlGroupName,
                        groupId.ToString(),
                        CompareModes.EXACT_MATCH);

                    bool nameFound = false;

                    if (groupDefinitions != null && groupDefinitions.Count > 0)
                    {
                        IList<DefItem> defItems = policy_.GetDefItems(
                            StorageType.SETUP,
                            ReservedDefinitions.AppControlGroupName,
                            groupDefinitions);

                        if (defItems != null && defItems.Count > 0)
                        {
                            foreach (DefItem defItem in defItems)
                            {
                                contextInfo.AddInfo("ApplicationGroupName", defItem.Name, false);
                                nameFound = true;
                            }
                        }
                    }

                    if (!nameFound)
                    {
                        tracer_.Error("Failed to locate application group name");
                    }
                }
                catch (Exception ex)
                {
                    tracer_.Warning(ex, "get definition item for context update");
                }
            }

            if (appInfo.Properties.InstallerPropArray != null)
            {
                foreach (InstallerProperties iProps in appInfo.Properties.InstallerPropArray)
                {
                    if (iProps.InstType != InstallerType.EXE)
                        contextInfo.AddInfo("InstallerName", iProps.ProductName, false);
                }
            }
        }

        /// <summary>
        /// Launch and file channels require app-control monitoring and a monitored app; the
        /// remaining channels depend only on their global flag and the per-app decision from
        /// IsChannelMonitored_.
        /// </summary>
        private void AddChannelsConfiguration_(ApplicationConfigurationMessage message, ApplicationInfo appInfo)
        {
            if (monitorApps_ && appInfo.IsMonitored)
            {
                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.LaunchChannel))
                {
                    message.AddChannel(ApplicationControlChannels.LaunchChannel);
                }

                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.FileChannel))
                {
                    message.AddChannel(ApplicationControlChannels.FileChannel);
                }
            }

            if (monitorPrinters_)
            {
                // local and network are handled together
                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.PrintChannel))
                {
                    message.AddChannel(ApplicationControlChannels.PrintChannel);
                }
            }

            if (monitorWeb_)
            {
                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.WebChannel))
                {
                    message.AddChannel(ApplicationControlChannels.WebChannel);
                }
            }

            if (monitorWPD_)
            {
                // WPD covers two channels, each decided separately.
                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.WPDTransferChannel))
                {
                    message.AddChannel(ApplicationControlChannels.WPDTransferChannel);
                }
                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.WPDStorageChannel))
                {
                    message.AddChannel(ApplicationControlChannels.WPDStorageChannel);
                }
            }

            if (monitorNetworkShare_)
            {
                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.NetworkShareLaunchChannel))
                {
                    message.AddChannel(ApplicationControlChannels.NetworkShareLaunchChannel);
                }
                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.NetworkShareFileChannel))
                {
                    message.AddChannel(ApplicationControlChannels.NetworkShareFileChannel);
                }
            }

            if (monitorFTP_)
            {
                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.FTPStoreChannel))
                {
                    message.AddChannel(ApplicationControlChannels.FTPStoreChannel);
                }

                if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.FTPTransferChannel))
                {
                    message.AddChannel(ApplicationControlChannels.FTPTransferChannel);
                }
            }
        }

        /// <summary>
        /// Parses provider XML and returns its root element. With XmlResolver null, external
        /// resources such as DTDs are not resolved while loading; malformed XML throws XmlException
        /// back to GetApplicationConfiguration.
        /// </summary>
        private XmlNode ProcessProviderWhitelist_(string whitelist)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(whitelist);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Returns the cached entry or resolves, classifies and caches a new one. If
        /// SetApplicationData_ throws, nothing is cached, so the next call retries.
        /// </summary>
        private ApplicationInfo GetApplicationInfo_(string applicationName, string processIdString)
        {
            string uniqueName = ApplicationInfo.GetUniqueName(applicationName, processIdString);
            if (applicationCache_.ContainsKey(uniqueName))
            {
                return applicationCache_[uniqueName];
            }
            else
            {
                ApplicationProperties props = applicationResolver_.Resolve(applicationName);

                ApplicationInfo appInfo = new ApplicationInfo(applicationName, processIdString, props);

                SetApplicationData_(appInfo);

                applicationCache_.Add(uniqueName, appInfo);

                // Only first-time applications, and only when resolving new applications is
                // enabled, produce a NEW_APP event.
                if (props.IsFirstTime && resolveNewApps_)
                {
                    SendNewAppEvent_(props);
                }

                return appInfo;
            }
        }

        /// <summary>
        /// True when any other running process has a stored hash equal to exeHash. Only ids from
        /// the current process list are checked, so stale entries for exited processes do not
        /// count.
        /// </summary>
        private bool OtherInstancesExist_(int processId, string exeHash)
        {
            Process[] processes = Process.GetProcesses();

            foreach (Process p in processes)
            {
                if (p.Id != processId
                    && exeHashes_.ContainsKey(p.Id)
                    && exeHashes_[p.Id] == exeHash)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Counts space-separated words, where text between double quotes belongs to one word. For
        /// -a "x y" it counts "-a" and the quoted word, giving 2; an empty string gives 0. Only the
        /// space character separates words, not tabs.
        /// </summary>
        private int CommandLineArgsCount_(string commandLineArgs)
        {
            int argsCount = 0;

            bool isInQoutes = false;
            bool isInSpace = true;

            foreach (char ch in commandLineArgs)
            {
                bool tmpIsInSpace = ch == ' ';

                // The check runs before the quote toggle below, so a word that starts with a quote
                // is still counted.
                if (isInSpace && !tmpIsInSpace && !isInQoutes)
                    argsCount++;

                isInSpace = tmpIsInSpace;

                if (ch == '\"')
                    isInQoutes = !isInQoutes;
            }

            return argsCount;
        }
        #endregion

        #region private types

        /// <summary>
        /// Element and attribute names used by GenerateWhiteList.
        /// </summary>
        class Xml
        {
            public static readonly string FilePermissionsTag = "FilePermissions";
            public static readonly string FilePermissionsInspectAttr = "inspect";
            public static readonly string FilePermissionTag= "FilePermission";
            public static readonly string FilePermissionOperatorAttr = "operator";
            public static readonly string FilePermissionClassAttr = "class";
            public static readonly string FilePermissionPathAttr = "path";
        }

        #endregion
    }
}
