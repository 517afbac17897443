/*
 * Decides, for each launched process, which inspection channels and file permissions the agent
 * applies, and drives the learning of a file whitelist for each application.
 * GetApplicationConfiguration resolves the executable and sorts it into policy application groups
 * by hash, then certificate, then installer product name. It caches the result per application and
 * process id and builds a reply from channel flags that ProcessPolicies_ recomputes on each policy
 * update. For monitored applications it keys a whitelist by hash, argument count and whether
 * another instance runs, then either attaches the stored whitelist or starts recording.
 * HandleAppLaunchFileAccess records the files accessed and HandleProcessExit ends the run, all
 * sharing the process id maps under processMappingLock_, while a scheduled task calls
 * CleanUnusedProcessesInCache.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Caltavex.Common.Events;

namespace Caltavex
{
	public class ApplicationManager : IApplicationManager
	{
		#region XML tags

		/// <summary>
		/// Element and attribute names GenerateWhiteList uses to build the FilePermissions document
		/// that ProcessProviderWhitelist_ later parses back.
		/// </summary>
		private class Xml
		{
			public static readonly string FilePermissionsTag = "FilePermissions";
			public static readonly string FilePermissionsInspectAttr = "inspect";

			public static readonly string FilePermissionTag = "FilePermission";
			public static readonly string FilePermissionOperatorAttr = "operator";
			public static readonly string FilePermissionClassAttr = "class";
			public static readonly string FilePermissionPathAttr = "path";
		}

		#endregion

		/// <summary>
		/// Written verbatim as the class attribute of every FilePermission element
		/// GenerateWhiteList emits; FILE_PERMISSION_OPERATOR_EQUALS likewise fills the operator
		/// attribute.
		/// </summary>
		private const string FILE_PERMISSION_CLASS_FILENAME = "72";
		private const string FILE_PERMISSION_OPERATOR_EQUALS = "1";

		#region private members

		private IInspectionDataSource inspectionDataSource_;
		private IReadOnlyPolicyRepository repository_;
		private Tracer tracer_;
		private IEventsDispatcher eventDispatcher_;
		private IConfiguration serviceConfig_;
		private IApplicationResolver applicationResolver_;

		/// <summary>
		/// Channel flags that ProcessPolicies_ recomputes from the inspector policy on each policy
		/// update; AddChannelsConfiguration_ reads them to pick channels, and monitorApps_ also
		/// gates the whole whitelist path.
		/// </summary>
		private bool monitorApps_;
		private bool monitorPrinters_;
		private bool monitorWeb_;
		private bool monitorWPD_;
		private bool monitorNetworkShare_;
		private bool monitorFTP_;
		/// <summary>
		/// Read from agent settings in ProcessPolicies_; when set, GetApplicationInfo_ dispatches
		/// new-application events for executables the resolver reports as seen for the first time.
		/// </summary>
		private bool resolveNewApps_;
		
		/// <summary>
		/// Stays null until the service configuration carries an application control item; while
		/// null, IsChannelMonitored_ treats every channel as monitored and
		/// GetAppConfigFilePermissions_ adds nothing.
		/// </summary>
		private ApplicationControlConfiguration appControlConfig_;

		/// <summary>
		/// Keyed by ApplicationInfo.GetUniqueName of application and process id, so one executable
		/// running as two processes gets two entries; cleared on every policy update and pruned by
		/// CleanUnusedProcessesInCache.
		/// </summary>
		private Dictionary<string, ApplicationInfo> applicationCache_;

		private IAppWhiteListProvider whitelistProvider_;
		/// <summary>
		/// Map a process id to its whitelist app id and to its executable hash for monitored
		/// launches. GetApplicationConfiguration fills them, file recording and
		/// OtherInstancesExist_ read them, and HandleProcessExit removes a process's entries, all
		/// under processMappingLock_.
		/// </summary>
		private Dictionary<int, string> appIds_ = new Dictionary<int, string>();
		private Dictionary<int, string> exeHashes_ = new Dictionary<int, string>();

		private object processMappingLock_ = new object();

        #endregion

		#region constructor

        /// <summary>
        /// The order matters: the whitelist provider and dependencies must exist before
        /// ServiceConfig_OnConfigurationChange_ runs, since no change event would load the
        /// application control configuration already present at start. AppWhitelistRunNumber
        /// becomes the provider's required run count; with zero or less its GetWhiteList never
        /// reports ready, so every monitored launch keeps recording.
        /// </summary>
        public ApplicationManager(IConfiguration serviceConfig)
        {
            serviceConfig_ = serviceConfig;

            inspectionDataSource_ = DIUtils.GetComponent<IInspectionDataSource>();
            repository_ = DIUtils.GetComponent<IReadOnlyPolicyRepository>();

            // Each policy update recomputes the channel flags and empties the application cache
            // through ProcessPolicies_.
            repository_.PolicyUpdated += PolicyUpdated_; 
            tracer_ = TracerFactory.GetTracer(typeof(ApplicationManager));

            applicationCache_ = new Dictionary<string, ApplicationInfo>();
            eventDispatcher_ = DIUtils.GetComponent<IEventsDispatcher>();
            applicationResolver_ = DIUtils.GetComponent<IApplicationResolver>();
			whitelistProvider_ = new DBAppWhiteListDataSource(tracer_, GenerateWhiteList,
				Convert.ToInt32(serviceConfig["AppWhitelistRunNumber"]));

            serviceConfig_.OnConfigurationChange += ServiceConfig_OnConfigurationChange_;
            
            
            // read config as agent is started after policy was updated
            ServiceConfig_OnConfigurationChange_();

            // schedule cache cleanup
			AddCleanupTask_();
        }

		// this should be in the dbapplicationdatasource. but that class is used by
		// another agent, which doesn't need all this mechanism, so won't happen now.
		public static string GenerateWhiteList(IEnumerable<string> filePaths)
		{
			// Builds one FilePermissions root with inspect set to False and one FilePermission
			// child per recorded path. DBAppWhiteListDataSource calls this through its delegate
			// with the filepath column of the app's recorded rows, and the returned string is
			// parsed back by ProcessProviderWhitelist_.
			XmlDocument doc = new XmlDocument();
			XmlElement permissions = doc.CreateElement(Xml.FilePermissionsTag);
			permissions.SetAttribute(Xml.FilePermissionsInspectAttr, Boolean.FalseString);
			doc.AppendChild(permissions);

			// Enumerate permitted kernel file actions for the application
			foreach (string path in filePaths)
			{
				// The directory gets a trailing separator and is joined to the file name with a
				// bar, e.g. C:\App\bin\x.dll gives C:\App\bin\|x.dll, while C:\x.dll keeps the
				// root C:\ unchanged and gives C:\|x.dll.
				string dir = Path.GetDirectoryName(path);
				if ((dir[dir.Length - 1] != Path.DirectorySeparatorChar))
				{
					dir += Path.DirectorySeparatorChar;
				}
				string dirFile = dir + "|" + Path.GetFileName(path);
				XmlElement filePermission = doc.CreateElement(Xml.FilePermissionTag);
				filePermission.SetAttribute(Xml.FilePermissionOperatorAttr, FILE_PERMISSION_OPERATOR_EQUALS);
				filePermission.SetAttribute(Xml.FilePermissionClassAttr, FILE_PERMISSION_CLASS_FILENAME);
				filePermission.SetAttribute(Xml.FilePermissionPathAttr, dirFile);
				permissions.AppendChild(filePermission);
			}

			return doc.OuterXml;
		}

		#endregion

        #region IApplicationManager Members

        /// <summary>
        /// Any failure while building the reply, including a missing context value, is traced and
        /// rethrown unchanged to the caller.
        /// </summary>
        public string GetApplicationConfiguration(Context context)
        {
            try
            {
                string applicationName = context["Application"][0];
            	string processIdString = context["ProcessIdInt32"][0];

				tracer_.Info("get application configuration for process " + processIdString);

                // Returns the cached entry or resolves and classifies the executable; only a cache
                // miss may dispatch new-application events.
                ApplicationInfo appInfo = GetApplicationInfo_(applicationName, processIdString,
                    GetUserName_(context));

                ApplicationConfigurationMessage msgConf = new ApplicationConfigurationMessage();

				// The channel list is built for every process; only the read-executable channels
				// and the whitelist below depend on the application being monitored.
				AddChannelsConfiguration_(msgConf, appInfo);

                // Launch inspection defaults to on and is turned off only when no whitelist is
                // ready yet, so a recording run is not inspected.
                msgConf.SetLaunchInspection(true);

                if (monitorApps_ && appInfo.IsMonitored)
                {
                	string exeHash = appInfo.Properties.ExeProp.ExecutableHash;
                    string cmdArgs = context["CommandLineArguments"][0];
                    int iPID = Convert.ToInt32(processIdString);

                	// The whitelist key joins hash, argument count and whether another tracked
                	// process shares the hash, e.g. hash H with two arguments and no other
                	// instance gives H_2_False. A concurrent second instance gets H_2_True and so
                	// learns a separate whitelist.
                	string appId = string.Join("_",
						new string[] { exeHash, CommandLineArgsCount_(cmdArgs).ToString(), OtherInstancesExist_(iPID, exeHash).ToString() });

					tracer_.Info("appId = " + appId);

					// The mapping is stored before the whitelist is requested, so file accesses
					// and the exit of this process find their app id even while recording.
					lock (processMappingLock_)
					{
						appIds_[iPID] = appId;
						exeHashes_[iPID] = exeHash;
					}
					string user = (string)serviceConfig_["UserId"];

					// The provider returns null until the recorded run count reaches its required
					// number, and also while the last recording it started is for this same app id
					// and has not ended.
					string whiteList = whitelistProvider_.GetWhiteList(appId, user);
					if (whiteList != null)
					{
						tracer_.Info("White list is ready");
						// Whitelist permissions are added before the application control
						// permissions below, so they come first in the message.
						msgConf.AddFilePermissions(ProcessProviderWhitelist_(whiteList));
					}
					else
					{
						tracer_.Info("White list isn't ready");
						// Starts a recording run that HandleProcessExit ends when this process
						// exits.
						whitelistProvider_.StartRecording(appId, processIdString, user);
						msgConf.SetLaunchInspection(false);
					}

					msgConf.AddFilePermissions(GetAppConfigFilePermissions_(appInfo));
                }

                string applicationConfiguration = msgConf.ToString();
				if (AgentUtils.IsDebugSDPAgentSet())
				{
					tracer_.Info("send reply message {0}", applicationConfiguration);
				}
				return applicationConfiguration;
			}
			catch (Exception x)
			{
				tracer_.Error(x);
				throw;
			}
        }

		/// <summary>
		/// Only processes given an app id in GetApplicationConfiguration end a recording; others
		/// are ignored. Ending the run updates the app in storage and triggers the provider's
		/// stale-data cleanup before both mappings for the pid are dropped.
		/// </summary>
		public void HandleProcessExit(Context context)
		{
			int processId = Convert.ToInt32(context["ProcessIdInt32"][0]);

			tracer_.Info("process " + processId + " exited");

			lock (processMappingLock_)
			if (appIds_.ContainsKey(processId))
			{
				whitelistProvider_.EndRecording(appIds_[processId], processId.ToString(),
					(string)serviceConfig_["UserId"]);

				lock (processMappingLock_)
				{ appIds_.Remove(processId); }
				exeHashes_.Remove(processId);
			}
		}

		/// <summary>
		/// Each item with a non-empty file path is recorded against the process's app id; items
		/// without data or path, and processes with no app id, record nothing. Lookup and recording
		/// share the lock, so an exit cannot drop the mapping between them.
		/// </summary>
		public void HandleAppLaunchFileAccess(Context context, IEnumerable<ItemData> dataItems)
		{
			int processId = Convert.ToInt32(context["ProcessIdInt32"][0]);
			string user = (string)serviceConfig_["UserId"];

			foreach (ItemData id in dataItems)
			{
				if (id.Data != null
					&& !string.IsNullOrEmpty(id.Data.FilePath))
				{
					string path = id.Data.FilePath;
					lock (processMappingLock_)
					{
						if (appIds_.ContainsKey(processId))
						{
							whitelistProvider_.RecordFile(appIds_[processId], user, path);
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses the same cache key and classification as GetApplicationInfo_ but never dispatches a
		/// new-application event. An executable without any application group aborts with a
		/// security error instead of updating the context; otherwise group ids, group names and
		/// installer product names are appended.
		/// </summary>
		public bool UpdateApplicationContext(Caltavex.Common.Policy.Inspector.Context contextInfo, IList<ItemData> dataItems)
        {
            bool channelEnabled = false;
            tracer_.Info("starting update applcation context");

            string applicationName = contextInfo["Application"][0];

            string processIdString =
                contextInfo["ProcessIdInt32"][0];

			string cacheName = ApplicationInfo.GetUniqueName(applicationName, processIdString);

			ApplicationInfo appInfo;
			
			if (applicationCache_.ContainsKey(cacheName))
            {
				//exe exists in cache and there're groups to  compare
                appInfo = applicationCache_[cacheName];
            }
            else
            {
				ApplicationProperties applicationProperties = applicationResolver_.Resolve(applicationName);

				appInfo = new ApplicationInfo(applicationName, processIdString, applicationProperties);

				SetApplicationData_(appInfo, GetUserName_(contextInfo));

                applicationCache_.Add(cacheName, appInfo);
            }

            
            if (appInfo.GroupIds.Count == 0)
            {
                tracer_.Error("executable {0} does not belong to any application group and has triggered an event",
					appInfo.Properties.ExeProp.FullName);

                throw new SOperationAbortedException(Errors.SECURITY_ERROR, "executable {0} does not belong to any application group and has triggered an event",
					 appInfo.Properties.ExeProp.FullName);
            }

            tracer_.Info("found {0} groups for application {1}", appInfo.GroupIds.Count, appInfo.Properties.ExeProp.FullName);

			UpdateContext_(contextInfo, appInfo);

            return channelEnabled;
        }

        /// <summary>
        /// Keys are collected first and removed afterwards because removing from the dictionary
        /// while enumerating its Values would throw.
        /// </summary>
        public void CleanUnusedProcessesInCache()
        {
            IList<string> keysToRemove = new List<string>();

            foreach (ApplicationInfo appInfo in applicationCache_.Values)
            {
                try
                {
                    // Process.GetProcessById throws ArgumentException when no process has that id,
                    // so that catch is what removes entries of exited processes; other failures
                    // leave the entry for a later run.
                    if (System.Diagnostics.Process.GetProcessById(Convert.ToInt32(appInfo.ProcessId)) == null)
                    {
                        keysToRemove.Add(appInfo.UniqueName);
                    }
                }
                catch (ArgumentException)
                {
                    keysToRemove.Add(appInfo.UniqueName);
                }
                catch
                {
                    // We don't really care about the exception, since all we want is
                    // to remove the key.
                    // In any case, the key will remain in the cache, which isn't
                    // a biggie, because of the LRU cleanup
                }
            }

            foreach (string key in keysToRemove)
            {
                applicationCache_.Remove(key);
            }
        }

        #endregion

        #region private members

        /// <summary>
        /// Uses the configured user name rather than a per-process user; failures are traced and
        /// rethrown to whoever raised the event.
        /// </summary>
        void PolicyUpdated_(object sender, PolicyRequestHandler.PolicyUpdatedEventArgs e)
        {
            try
            {
                ProcessPolicies_(Convert.ToString(serviceConfig_["UserName"]));
            }
            catch (Exception x)
            {
                tracer_.Error(x);
                throw;
            }
        }

        /// <summary>
        /// Prefers the User value carried by the context and falls back to the configured user name
        /// when the context has no such entry.
        /// </summary>
        private string GetUserName_(Context contextInfo)
        {
            string userName;

            if (contextInfo["User"] != null)
            {
                userName = contextInfo["User"][0];
            }
            else
            {
                userName = Convert.ToString(serviceConfig_["UserName"]);
            }

            return userName;
        }

        /// <summary>
        /// Classifies in three stages: exact hash lookup in the application list, then a
        /// certificate-based key, then installer product names. The first stage that yields groups
        /// sets GroupIds and IsMonitored through UpdateAppInfoFromDefItems_.
        /// </summary>
        private void SetApplicationData_(ApplicationInfo appInfo, string userName)
        {
            tracer_.Info("start _SetApplicationData");
            IList<object> exeList;

            try
            {
                exeList = repository_.CheckValueExistsInDictionary(ReservedDefinitions.ApplicationList,
					appInfo.Properties.ExeProp.ExecutableHash, CompareModes.ExactMatch);
            }
            catch (SOperationAbortedException ex)
            {
                // An unconfigured policy is only noted before rethrowing; every repository failure
                // at this stage propagates to the caller.
                if (ex.Error == Errors.PolicyNotConfigured)
                {
                    tracer_.Info("initial mode - initial policy - allowing all");
                }

                tracer_.Error(ex);
                throw;
            }

            // The hash did not "hit" anything
			if (exeList == null || exeList.Count == 0)
            {
            	// Runs only when the hash missed; without full certificate and description data
            	// the empty or null list comes back unchanged.
            	exeList = CompareByCertificate_(appInfo, exeList);
            }

            // The program was found in executable list - let's find the application assembly
			if (exeList != null && exeList.Count > 0)
            {
                tracer_.Info("checking exe list");

                IList<DefItem> defItems =
                    repository_.GetDefItems(StorageType.Any, null, ReservedDefinitions.ApplicationList, exeList);

                UpdateAppInfoFromDefItems_(appInfo, defItems, userName);
            }

            // Also reached when the list matched but only the application list entry itself came
            // back; IsMonitored is reset to false before trying installers.
            if (appInfo.GroupIds.Count == 0)
            {
                //not found by executable, trying installer description
                appInfo.IsMonitored = false;

				foreach (InstallerProperties installProps in appInfo.Properties.InstallerPropArray)
				{
	                tracer_.Info("checking applicaton if belongs to group");

					if (installProps.InstType == InstallerType.MSI ||
					    installProps.InstType == InstallerType.NonMSI)
					{
						// Each call overwrites GroupIds and IsMonitored, so the loop stops at the
						// first MSI or non-MSI installer that yields a group; other installer
						// types are skipped.
						IList<DefItem> defItems = GetBestMatchs_(installProps.ProductName);

						// The first installer whose match gives a group wins.
						UpdateAppInfoFromDefItems_(appInfo, defItems, userName);
						if (appInfo.GroupIds.Count > 0)
							break;
					}
				}
            }
        }

    	/// <summary>
    	/// Builds a key from file description, issuer and subject, e.g. FileDesc Editor IssuedBy CA
    	/// IssuedTo Vendor, and looks it up exactly; if any of the three is empty the incoming list
    	/// is returned unchanged.
    	/// </summary>
    	private IList<object> CompareByCertificate_(ApplicationInfo appInfo, IList<object> exeList)
    	{
    		tracer_.Info("Executable hash wasn't found - checking by certificate");
    		if (!string.IsNullOrEmpty(appInfo.Properties.ExeProp.FileDescription) &&
    		    !string.IsNullOrEmpty(appInfo.Properties.CertificProp.IssuedBy) &&
    		    !string.IsNullOrEmpty(appInfo.Properties.CertificProp.IssuedTo))
    		{
    			tracer_.Info("There's sufficient info to compare {0} by certificate",
    				appInfo.Properties.ExeProp.FileDescription);
				
    			exeList = repository_.CheckValueExistsInDictionary(
    				ReservedDefinitions.ApplicationList,
    				string.Format("FileDesc {0} IssuedBy {1} IssuedTo {2}",
    				appInfo.Properties.ExeProp.FileDescription,
    				appInfo.Properties.CertificProp.IssuedBy,
    				appInfo.Properties.CertificProp.IssuedTo), CompareModes.ExactMatch);
    		}
    		return exeList;
    	}

    	/// <summary>
    	/// A null list leaves appInfo untouched. Otherwise every item whose PublicInfo differs from
    	/// the application list id counts as a group, the user's inspector policy decides
    	/// monitoring for the startup channel of those groups, and GroupIds and IsMonitored are
    	/// both replaced, even by an empty list.
    	/// </summary>
    	private void UpdateAppInfoFromDefItems_(ApplicationInfo appInfo,
     		IEnumerable<Caltavex.Common.Policy.Inspector.DefItem> appDefs, string userName)
    	{
    		bool isMonitored = false;
    		if (null != appDefs)
    		{
    			IList<ulong> inspectAppGroupList = new List<ulong>();
    			ArrayList groups = new ArrayList();
    			foreach (DefItem defItem in appDefs)
    			{
    				//add only group ids to inspect; the application list itself is ignored
    				if (Convert.ToUInt64(defItem.PublicInfo) != Convert.ToUInt64((long) ReservedDefinitions.ApplicationList))
    				{
    					inspectAppGroupList.Add(Convert.ToUInt64(defItem.PublicInfo));
    					groups.Add(defItem.PublicInfo);
    				}
    			}

    			ProcessedInspectionData inspectionObject = 
					inspectionDataSource_.GetInspectionData(userName, "$$$inspector");

				// The group ids are passed as strings.
				if (inspectionObject.ChannelRequiresMonitoring(Channels.ApplicationStartup,
					   	groups.ToArray(typeof(String))))
				{
					tracer_.Info("Found application {0} requires monitoring " +
					             "based on group {1}.",
					             Path.GetFileName(appInfo.Properties.ExeProp.FullName),
					             groups[0]);
    				isMonitored = true;
    			}

    			appInfo.IsMonitored = isMonitored;
    			appInfo.GroupIds = inspectAppGroupList;

    			if (!isMonitored)
    			{
    				tracer_.Info("application does not require monitoring");
    			}
    		}
    	}

    	/// <summary>
    	/// Narrows candidates by the first word with a begin-with lookup, then keeps every
    	/// definition whose value is a case-insensitive prefix of the whole product name. E.g.
    	/// product Acrobat 6.0 Professional queries Acrobat, and definitions Acrobat and Acrobat
    	/// 6.0 are both kept while Acrobat Reader is not.
    	/// </summary>
    	private IList<Caltavex.Common.Policy.Inspector.DefItem> GetBestMatchs_(string productName)
    	{
    		IList<Caltavex.Common.Policy.Inspector.DefItem> retVal =
    			new List<Caltavex.Common.Policy.Inspector.DefItem>();

    		string[] words = productName.Trim().Split(new char[] { ' ' });

    		if (words.Length == 0)
    		{
    			tracer_.Warning("productName is empty: {0}", productName);
    			return retVal;
    		}

    		//looking for all definition-items with first word of productName in publicInfo
    		IList<object> firstWord = repository_.CheckValueExistsInDictionary(
    			ReservedDefinitions.ApplicationList, words[0], CompareModes.BeginWith);

    		// No definition begins with the first word, so an empty list is returned, which
    		// UpdateAppInfoFromDefItems_ turns into no groups and no monitoring.
    		if (firstWord.Count == 0)
    		{
    			return retVal;
    		}

    		IList<DefItem> defItems = repository_.GetDefItems(StorageType.Any,
                    null, ReservedDefinitions.ApplicationList, firstWord);

    		foreach (DefItem defItem in defItems)
    		{
    			if (productName.StartsWith(defItem.Value, StringComparison.InvariantCultureIgnoreCase))
    			{
    				// In order to prevent the following situation: product name "Acrobat 6.0 Professional",
    				// and the policy has an application "Acrobat 6.0" - in that case, we'll need to add "Professional"
    				// but if we'll just "break", "Professional" will be lost
    				retVal.Add(defItem);
    			}
    		}

    		return retVal;
    	}

    	private void ProcessPolicies_(string userName)
    	{
            tracer_.Info("Process policies");

            ProcessedInspectionData inspectionObject =
                inspectionDataSource_.GetInspectionData(userName, "$$$inspector");

			// Cached ApplicationInfo entries hold group and monitoring decisions from the old
			// policy, which is why the method ends by clearing the cache.
			monitorApps_ = inspectionObject.ChannelRequiresMonitoring(Channels.ApplicationStartup);

			// Either print channel enables print monitoring; the non-short-circuit operator
			// evaluates both checks.
			monitorPrinters_ = inspectionObject.ChannelRequiresMonitoring(Channels.LocalPrint)
							| inspectionObject.ChannelRequiresMonitoring(Channels.NetworkPrint);

			monitorWeb_ = inspectionObject.ChannelRequiresMonitoring(Channels.Http);

			monitorWPD_ = inspectionObject.ChannelRequiresMonitoring(Channels.WPDRead);

			monitorNetworkShare_ = inspectionObject.ChannelRequiresMonitoring(Channels.FileCopy);

			monitorFTP_ = inspectionObject.ChannelRequiresMonitoring(Channels.FtpSend);

			resolveNewApps_ = AgentUtils.IsResolveNewApplicationsSet();

			// if app monitoring is enabled, we need to make sure we have new app init
			if (monitorApps_)
			{
				// The resolver is initialised only when application startup is monitored.
				applicationResolver_.Init();
			}

            // Let's clear all cached application at this point, since a new policy
			// was fetched.
            applicationCache_.Clear();
        }

        /// <summary>
        /// Dispatches one new-application event per installer record, or a single event with empty
        /// installer fields when the resolver found no installer.
        /// </summary>
        private void SendNewAppEvent_(Caltavex.Common.Policy.Inspector.ApplicationProperties appProps)
        {
			if (appProps.InstallerPropArray.Count == 0)
			{
				SendNewAppEvent_(appProps, new InstallerProperties());
				return;
			}

        	foreach (InstallerProperties installProps in appProps.InstallerPropArray)
			{
				SendNewAppEvent_(appProps, installProps);
			}
		}

		/// <summary>
		/// Copies executable, certificate and installer fields into the event; the install type is
		/// sent as its numeric enum value.
		/// </summary>
		private void SendNewAppEvent_(Caltavex.Common.Policy.Inspector.ApplicationProperties appProps, InstallerProperties installerProps)
		{
            Event appResolverEvent = new Event(Event.Ids.ApplicationResolver, Event.Scopes.Application);

            appResolverEvent[Event.Attributes.ApplicationResolverFieldExeName] = appProps.ExeProp.FullName;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldExeSize] = appProps.ExeProp.Size.ToString();
            appResolverEvent[Event.Attributes.ApplicationResolverFieldExeCompanyName] = appProps.ExeProp.CompanyName;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldExeVersion] = appProps.ExeProp.ProductVersion;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldExeDescription] = appProps.ExeProp.FileDescription;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldExeInternalName] = appProps.ExeProp.InternalFileName;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldExeOriginalName] = appProps.ExeProp.OriginalFileName;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldExeHash] = appProps.ExeProp.ExecutableHash;

            appResolverEvent[Event.Attributes.ApplicationResolverFieldCertPublisher] = appProps.CertificProp.IssuedBy;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldCertIssuedTo] = appProps.CertificProp.IssuedTo;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldAppName] = installerProps.InstallerName;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldAppProductName] = installerProps.ProductName;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldAppProductCode] = installerProps.ProductCode;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldAppVersion] = installerProps.ProductVersion;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldAppManufacturer] = installerProps.Manufacturer;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldAppContact] = installerProps.ContactInformation;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldAppWebSite] = installerProps.PublisherWebsite;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldInstallType] = Convert.ToInt32(installerProps.InstType).ToString();

            eventDispatcher_.Dispatch(appResolverEvent);
		}

		/// <summary>
		/// Like SendNewAppEvent_: one hit event per installer, or one with empty installer fields
		/// when there is none.
		/// </summary>
		private void SendHitEvent_(Caltavex.Common.Policy.Inspector.ApplicationProperties appProps)
		{
			if (appProps.InstallerPropArray.Count == 0)
			{
				SendHitEvent_(appProps, new InstallerProperties());
				return;
			}
			foreach (InstallerProperties installerProperties in appProps.InstallerPropArray)
			{
				SendHitEvent_(appProps, installerProperties);
			}
		}

		/// <summary>
		/// A hit carries the hash and install type, plus the product code for MSI installers or the
		/// product name for any other type.
		/// </summary>
		private void SendHitEvent_(Caltavex.Common.Policy.Inspector.ApplicationProperties appProps,
			InstallerProperties installerProps)
    	{
            Event appResolverEvent = new Event(Event.Ids.ApplicationResolverHit, Event.Scopes.Application);
            appResolverEvent[Event.Attributes.ApplicationResolverFieldExeHash] = appProps.ExeProp.ExecutableHash;
            appResolverEvent[Event.Attributes.ApplicationResolverFieldInstallType] = Convert.ToInt32(installerProps.InstType).ToString();

            if (installerProps.InstType == InstallerType.MSI)
            {
				appResolverEvent[Event.Attributes.ApplicationResolverFieldAppProductCode] = installerProps.ProductCode;
            }
            else
            {
                appResolverEvent[Event.Attributes.ApplicationResolverFieldAppName] = installerProps.ProductName;
            }

            eventDispatcher_.Dispatch(appResolverEvent);			
        }

        /// <summary>
        /// Looks up a decision from most to least specific: executable hash, each installer's
        /// product name in order, lowercase executable file name, then the channel default; the
        /// first known decision wins. E.g. hash unknown and second installer Deny stops the search
        /// and the channel is monitored. Only an explicit Allow turns monitoring off.
        /// </summary>
        private bool IsChannelMonitored_(Caltavex.Common.Policy.Inspector.ApplicationProperties properties, ApplicationControlChannels channel)
        {
            if (appControlConfig_ == null)
            {
                // With no application control configuration, every channel counts as monitored.
                return true;
            }

            InspectionDecision channelInspectionDecision =
                appControlConfig_.GetChannelInspectionDecision(
					InstallerType.Any, properties.ExeProp.ExecutableHash, channel);

            if (channelInspectionDecision == InspectionDecision.Unknown)
            {
                foreach (InstallerProperties installProps in properties.InstallerPropArray)
				{
					channelInspectionDecision =
							appControlConfig_.GetChannelInspectionDecision(
								installProps.InstType, installProps.ProductName, channel);
					// The first installer with a known decision stops the search.
					if (channelInspectionDecision != InspectionDecision.Unknown)
					{
						break;
					}
				}
            }

            if (channelInspectionDecision == InspectionDecision.Unknown)
            {
                channelInspectionDecision =
                    appControlConfig_.GetChannelInspectionDecision(
						InstallerType.Any, Path.GetFileName(properties.FullName).ToLower(), channel);
            }

            if (channelInspectionDecision == InspectionDecision.Unknown)
            {
                channelInspectionDecision = appControlConfig_.GetDefaultChannelInspectionDecision(channel);
            }

            return (channelInspectionDecision != InspectionDecision.Allow);
        }

    	/// <summary>
    	/// Collects permissions in the same specificity order as IsChannelMonitored_, but appends
    	/// every match instead of stopping at the first, with the user's defaults last.
    	/// </summary>
    	private List<XmlNode> GetAppConfigFilePermissions_(ApplicationInfo appInfo)
        {
            List<XmlNode> configFilePermissions = new List<XmlNode>();
            if (appControlConfig_ == null)
            {
                return configFilePermissions;
            }

            string userSidString = (string)serviceConfig_["UserId"];
            string directoryPath = Path.GetDirectoryName(appInfo.Properties.ExeProp.FullName);
			// The user SID is checked before any lookup because every permission query is per
			// user.
			ArgumentGuard.NotNullOrEmpty(userSidString);

            AddAppFilePermissionsToList_(configFilePermissions, userSidString,
                directoryPath, InstallerType.Any,
				appInfo.Properties.ExeProp.ExecutableHash);

			foreach(InstallerProperties installProps in appInfo.Properties.InstallerPropArray)
			{
				AddAppFilePermissionsToList_(configFilePermissions, userSidString,
					directoryPath, installProps.InstType, installProps.ProductName);
			}

			AddAppFilePermissionsToList_(configFilePermissions, userSidString,
                directoryPath, InstallerType.Any,
				Path.GetFileName(appInfo.Properties.FullName).ToLower());

            // We want the default file permissions to appear after any
            // specific file permissions that we just added
            foreach (XmlNode fileConfig in appControlConfig_.GetDefaultFilePermissions(userSidString))
            {
                configFilePermissions.Add(fileConfig);
            }
            return configFilePermissions;
        }

        /// <summary>
        /// Appends the matching nodes for one identifier; a null result adds nothing.
        /// </summary>
        private void AddAppFilePermissionsToList_(List<XmlNode> nodeList, string userSid,
            string directoryName, InstallerType installerType, string appId)
        {
            XmlNodeList configFilePermissionsToInspect =
                appControlConfig_.GetFilePermissions(userSid, directoryName, installerType, appId);

            if (configFilePermissionsToInspect != null)
            {
                // Copy nodes to the given nodeList
                foreach (XmlNode configNode in configFilePermissionsToInspect)
                {
                    nodeList.Add(configNode);
                }
            }
        }

        /// <summary>
        /// Rebuilds the application control configuration whenever the service configuration
        /// changes and carries the item; when the item is absent, the previous configuration, or
        /// null, stays in place.
        /// </summary>
        private void ServiceConfig_OnConfigurationChange_()
        {
            if ((serviceConfig_ != null) &&
                serviceConfig_.HasItem(SettingsPolicyBody.ApplicationControlConfiguration))
            {
                string applicationControlConfiguration =
                    (string)serviceConfig_[SettingsPolicyBody.ApplicationControlConfiguration];

                appControlConfig_ = new ApplicationControlConfiguration(applicationControlConfiguration, tracer_);
            }
        }

        /// <summary>
        /// Adds one ApplicationGroupId per group and, when the group resolves, its names; lookup
        /// failures are only traced so the update still finishes. Installer product names are added
        /// for every installer whose type is not Any.
        /// </summary>
        private void UpdateContext_(Context contextInfo, ApplicationInfo appInfo)
        {
        	foreach (ulong gId in appInfo.GroupIds)
			{
        		contextInfo.AddInfo("ApplicationGroupId",
        		    gId.ToString(), false);

				//update context info with group name - for easy policy violation reports
				try
				{
					IList<object> values = repository_.CheckValueExistsInDictionary(ReservedDefinitions.ApplicationGroups,
						gId.ToString(), CompareModes.ExactMatch);
					bool bFound = false;

					if (null != values && values.Count > 0)
					{
						IList<DefItem> defItems  = repository_.GetDefItems(StorageType.Any,
							null, ReservedDefinitions.ApplicationGroups, values);

						if (null != defItems && defItems.Count > 0)
						{
							foreach (DefItem defItem in defItems)
							{
								contextInfo.AddInfo("ApplicationGroupName",
									defItem.Name, false);
								bFound = true;
							}
						}
					}
					if (!bFound)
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
				foreach (InstallerProperties installProps in appInfo.Properties.InstallerPropArray)
				{
					if (installProps.InstType != InstallerType.Any)
					{
						contextInfo.AddInfo("InstallerName",
							installProps.ProductName, false);
					}
				}
			}
        }

        /// <summary>
        /// Each channel is added only if its policy flag is on and IsChannelMonitored_ finds no
        /// Allow. The read-executable channels also need a monitored application, while print, web,
        /// portable device, share and FTP channels apply to any process.
        /// </summary>
        private void AddChannelsConfiguration_(ApplicationConfigurationMessage message, ApplicationInfo appInfo)
		{
			if (monitorApps_ && appInfo.IsMonitored)
			{
				if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.ReadReportedExecutable))
				{
					message.AddChannel(ApplicationControlChannels.ReadReportedExecutable);
				}

				if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.ReadActualExecutable))
				{
					message.AddChannel(ApplicationControlChannels.ReadActualExecutable);
				}
			}

			if (monitorPrinters_ && IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.Print))
			{
				message.AddChannel(ApplicationControlChannels.Print);
			}

			if (monitorWeb_ && IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.WebUploadDownload))
			{
				message.AddChannel(ApplicationControlChannels.WebUploadDownload);
			}

			if (monitorWPD_)
			{
				if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.WPDRead))
				{
					message.AddChannel(ApplicationControlChannels.WPDRead);
				}

				if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.WPDWrite))
				{
					message.AddChannel(ApplicationControlChannels.WPDWrite);
				}
			}

			if(monitorNetworkShare_)
			{
				if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.ReadMessage))
				{
					message.AddChannel(ApplicationControlChannels.ReadMessage);
				}

				if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.WriteMessage))
				{
					message.AddChannel(ApplicationControlChannels.WriteMessage);
				}
			}

			if(monitorFTP_)
			{
				if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.ReadFTP))
				{
					message.AddChannel(ApplicationControlChannels.ReadFTP);
				}

				if (IsChannelMonitored_(appInfo.Properties, ApplicationControlChannels.WriteFTP))
				{
					message.AddChannel(ApplicationControlChannels.WriteFTP);
				}
			}
		}

		/// <summary>
		/// Parses the generated whitelist string and returns its FilePermissions root element;
		/// malformed XML makes LoadXml throw.
		/// </summary>
		private static XmlNode ProcessProviderWhitelist_(string whitelist)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(whitelist);
			return doc.DocumentElement;
		}

		/// <summary>
		/// A cache hit returns the stored entry without resolving again or sending events. A miss
		/// resolves, classifies through SetApplicationData_, caches and only then may send
		/// new-application events, so a failing classification leaves no cache entry.
		/// </summary>
		private ApplicationInfo GetApplicationInfo_(string applicationName,
			string processIdString, string userName)
		{
			string cacheName = ApplicationInfo.GetUniqueName(applicationName, processIdString);

			if (applicationCache_.ContainsKey(cacheName))
			{
				return applicationCache_[cacheName];
			}

			// Internal caching exists already in the internals
			Caltavex.Common.Policy.Inspector.ApplicationProperties properties = applicationResolver_.Resolve(
				applicationName);

			ApplicationInfo info = new ApplicationInfo(applicationName, processIdString, properties);
			
			SetApplicationData_(info, userName);

			applicationCache_.Add(cacheName, info);

			if (properties.IsFirstTime && resolveNewApps_)
			{
				SendNewAppEvent_(properties);
			}

			return info;
		}

		/// <summary>
		/// Takes a snapshot of running processes and returns true when another pid in it has the
		/// same hash in exeHashes_; mappings for pids absent from the snapshot are never matched.
		/// </summary>
		private bool OtherInstancesExist_(int processId, string exeHash)
		{
			System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();

			lock (processMappingLock_)
			foreach (System.Diagnostics.Process p in processes)
			{
				if (p.Id != processId)
				{
					if (exeHashes_.ContainsKey(p.Id))
					{
						if (exeHashes_[p.Id] == exeHash)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Counts tokens that start at the beginning or after a space, except inside quotes; the
		/// quote toggle runs after counting, so an opening quote starts a token. E.g. a "b c" d
		/// gives 3. An empty string gives 0, and leading or repeated spaces add nothing.
		/// </summary>
		private static int CommandLineArgsCount_(string commandLineArgs)
		{
			int argCount = 0;
			bool inQuotes = false;
			bool first = true;

			foreach (char c in commandLineArgs)
			{
				bool space = (c == ' ');
				if (first && !space && !inQuotes)
				{
					argCount++;
				}

				first = space;

				if (c == '"')
				{
					inQuotes = !inQuotes;
				}
			}
			return argCount;
		}

		/// <summary>
		/// Registers the cleanup task with the scheduler using the schedule XML from the
		/// ScheduledTasks setting; invalid XML there throws from LoadXml and so from the
		/// constructor.
		/// </summary>
		private void AddCleanupTask_()
		{
			ITasksScheduler scheduler = DIUtils.GetComponent<ITasksScheduler>();
			ApplicationManagerCacheCleanUpTask cleanupTask =
				new ApplicationManagerCacheCleanUpTask(this);

			string serviceConfigScheduledTasks = (string)serviceConfig_[
				Common.Policy.SettingsPolicyProperties.ScheduledTasks.ToString()];

			XmlDocument configDocument = new XmlDocument();
			configDocument.LoadXml(serviceConfigScheduledTasks);
			Schedule schedule = new Schedule(configDocument.DocumentElement);

			scheduler.AddTask(cleanupTask);
			scheduler.AddSchedule(cleanupTask.Name, schedule);
		}
        #endregion
    }
}
