/*
 * Static helpers for the management server. They resolve the host's address and build web app and
 * service URLs from it. They prepare a client install folder by generating agent policy files and
 * copying the installer files into it. They submit console, server and client events through an
 * event processor after consulting an event policy. Other helpers derive organization and server
 * IDs from configuration values, check the current Windows identity's access, assemble the
 * encrypted secret data source and plugin manager, and read flags from the global policy. Every
 * call works only on its arguments and the configuration it is given.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Events.Actions;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Policy.Publishing;
using Caltavex.Backend.Server.Secrets;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Secrets;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Crypto;

namespace Caltavex.Protector.Admin.App.ManagementServer
{
    /// <summary>
    /// Holds only static methods and no fields, so every call is independent and callers pass in
    /// the tracer, configuration and factories themselves.
    /// </summary>
    public class ServerUtils
    {
        /// <summary>
        /// Gets the local IP of this machine
        /// </summary>
        /// <param name="computerName"></param>
        /// <param name="tracer"></param>
        /// <returns></returns>
        /// <exception cref="System.Net.Sockets.SocketException">Thrown when no network is available</exception>
        public static string GetLocalIP(Tracer tracer, String computerName)
        {
            // Both candidates start null and the loop overwrites them, so the last non-loopback
            // address of each family in the host entry wins.
            IPAddress ipAddress = null;
            IPAddress ipAddressV6 = null;
            // Resolves the given computer name through DNS; a resolution failure surfaces as the
            // SocketException documented above rather than as the empty result.
            IPHostEntry tmpHostEntry = Dns.GetHostEntry(computerName);
            foreach (var address in tmpHostEntry.AddressList)
            {
                // Loopback addresses are skipped so the returned address is one other machines can
                // reach.
                if (!IPAddress.IsLoopback(address))
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddress = address;
                    }

                    if (address.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        ipAddressV6 = address;
                    }
                }
            }

            // IPv4 is preferred: an IPv6 address is returned only when the host has no
            // non-loopback IPv4 address.
            if (ipAddress != null)
            {
                return ipAddress.ToString();
            }

            if (ipAddressV6 != null)
            {
                // The IPv6 literal is wrapped in brackets, the form a URL host needs, so the
                // result can go straight into GetWebAppUrl as the host name; for example fe80::1
                // becomes [fe80::1].
                return $"[{ipAddressV6.ToString()}]";
            }

                // When only loopback addresses exist, the method logs and returns an empty string
                // instead of throwing, so callers must handle an empty host.
                tracer.Error("Failed to obtain server IP. Web service URLs will contain a non-standard computer name");
                return String.Empty;
            }

        /// <summary>
        /// Creates a new client installation folder
        /// </summary>
        /// <param name="tracer"></param>
        /// <param name="licensingInfo"></param> 
        /// <param name="dbConfig"> </param>
        /// <param name="dbManagerFactory"> </param>
        /// <param name="installFolderPath"></param>
        /// <param name="legacyFolderName"></param>
        /// <param name="cultureInfo"></param>
        /// <param name="sccPolicyName"></param>
        /// <param name="policyRsaConfig"> </param>
        /// <param name="policySymKey"> </param>
        /// <exception cref="SOperationAbortedException">Thrown on failed access to either the target client folder or any of the relevant files</exception>
        public static void CreateClientInstallFolder(Tracer tracer, ILicensingInfo licensingInfo, IConfiguration dbConfig, IDBManagerFactory dbManagerFactory,
                                                     string installFolderPath, string legacyFolderName, CultureInfo cultureInfo, string sccPolicyName, 
                                                     string policyRsaConfig, byte[] policySymKey)
        {
            // Make sure the target folder exists
            try { FileUtils.CreateDirectoryIfNotExists(installFolderPath); }
            catch (Exception ex)
            {
                // Any failure to create the folder is logged and rethrown as a file-system-access
                // abort, so nothing below runs against a folder that may not exist.
                tracer.Warning(ex, "Failed to create target install folder '{0}'", installFolderPath);
                throw SOperationAbortedException.FromFileSystemAccess(ex, installFolderPath);
            }

            // The legacy subfolder must exist before CreateDLPAgentFiles_ writes the legacy policy
            // file into it.
            try {
                var legacyFolderPath = Path.Combine(installFolderPath, legacyFolderName);
                FileUtils.CreateDirectoryIfNotExists(legacyFolderPath);
            } 
            catch(Exception ex) {
                tracer.Warning(ex, "Failed to create target install folder '{0}'", installFolderPath);
                throw SOperationAbortedException.FromFileSystemAccess(ex, installFolderPath);
            }

			// The data source is built with the exportImportPlugIns configuration value and is
			// owned by this method, which disposes it in the finally block whether or not file
			// generation succeeds.
			DBPolicyDataSource policyDataSource = new DBPolicyDataSource(tracer.Clone(typeof(DBPolicyDataSource)), dbManagerFactory,
                dbConfig["exportImportPlugIns"] as string); 
            // Policy files are generated before installer files are copied; a failure here throws
            // out of the method and no installer files are copied.
            try {
                CreateDLPAgentFiles_(tracer, dbConfig, policyDataSource, installFolderPath, legacyFolderName, cultureInfo, licensingInfo, sccPolicyName, policyRsaConfig, policySymKey);
            } finally {
                if (policyDataSource != null) {
                    policyDataSource.Dispose();
                }
            }

            // Then, copy all client installation files
            try
            {
                // Only the top-level files of the client install directory are copied; GetFiles
                // does not recurse into subfolders.
                var clientDirectory = new DirectoryInfo(ManagementServerConstants.ClientInstallDirectory);
                foreach (var file in clientDirectory.GetFiles())
                {
                    // Existing files with the same name are overwritten, so repeating the call
                    // refreshes the folder; a failure midway leaves the files already copied in
                    // place.
                    file.CopyTo(installFolderPath + Path.DirectorySeparatorChar + file.Name, true);
                }
            }
            catch (Exception ex)
            {
                tracer.Warning(ex, "Failed to copy client installation files to target client install folder '{0}'", installFolderPath);
                // Unlike the folder-creation steps, copy failures are wrapped with the generic
                // Failed error rather than as file-system access errors.
                throw SOperationAbortedException.FromException(ex, Caltavex.Utils.Exceptions.Errors.Failed);
            }
        }

        /// <summary>
        /// Writes ClientConfig.scc into the install folder and, unless FIPS compliance is forced,
        /// LegacyClientConfig.scc into the legacy subfolder. A failure of the first file aborts
        /// with SOperationAbortedException, while a failure of the legacy file is only logged, so
        /// the install folder can end up without it.
        /// </summary>
        private static void CreateDLPAgentFiles_(Tracer tracer, IConfiguration dbConfig, IPolicyDataSource policyDataSource, string installFolderPath, 
                                                 string legacyFolderName, CultureInfo cultureInfo, ILicensingInfo licensingInfo, string sccPolicyName, 
                                                 string policyRsaConfig, byte[] policySymKey)
        {
            // GetFullPath turns the combined path into an absolute one, so the location that is
            // logged and written does not depend on a relative install folder path.
            var dlpFileName = Path.GetFullPath(Path.Combine(installFolderPath, "ClientConfig.scc"));

            if (SccCreators.CreateDlpAgentScc(dlpFileName, dbConfig, policyDataSource, cultureInfo, licensingInfo, 
                sccPolicyName, tracer))
            {
                tracer.Info("Created initial DLP agent policy seccessfully in {0}", dlpFileName);
            }
            else
            {
                tracer.Error("Failed to generate PolicyDB file '{0}'", dlpFileName);
                const Caltavex.Utils.Exceptions.Errors tmpError = Caltavex.Utils.Exceptions.Errors.Failed;
                throw new SOperationAbortedException(tmpError, "Failed to generate PolicyDB file '{0}'", dlpFileName);
            }

            // If FIPS compliant, exit here
            if (Convert.ToBoolean(dbConfig["forceFIPSCompliance"]))
            {
                tracer.Warning("FIPS compliance is enabled, no legacy SCC will be generated.");
                return;
            }

            //Generate the agent's initial policy (that will allow it to upgrade to Endpoint agent)
            dlpFileName = Path.Combine(installFolderPath, legacyFolderName);
            // The legacy file goes into the legacy subfolder that CreateClientInstallFolder
            // creates first.
            dlpFileName = Path.GetFullPath(Path.Combine(dlpFileName, "LegacyClientConfig.scc"));
            // Unlike the first file, this one also takes the policy RSA configuration and
            // symmetric key passed in by the caller.
            if (SccCreators.CreateLegacyProtectorAgentScc(tracer, licensingInfo, dbConfig, policyDataSource,
                dlpFileName, policyRsaConfig, policySymKey, cultureInfo, sccPolicyName))
            {
                tracer.Info("Created legacy SCC file seccessfully in {0}", dlpFileName);
            }
            else
            {
                // No exception here: the method returns normally and the caller goes on to copy
                // the installer files.
                tracer.Error("Failed to generate legacy SCC file '{0}'", dlpFileName);
            }
        }

        /// <summary>
        /// Gets the localized upgrade agent policy from the database config
        /// </summary>
        /// <param name="dbConfig"></param>
        /// <returns></returns>
        public static string GetUpgradeAgentPolicy(IConfiguration dbConfig)
        {
            // GetLegacyUpgradeAgentPolicy uses this localized text as the policy for the legacy
            // upgrade section.
            return (string)ConfigurationUtils.GetLocalizedItem(dbConfig, "upgradeagentpolicy");            
        }

        /// <summary>
        /// Gets the localized upgrade agent policy, for legacy distribution strategy
        /// </summary>
        /// <param name="culture"></param>
        /// <param name="dbConfig"></param>
        /// <returns></returns>
        public static string GetLegacyUpgradeAgentPolicy(CultureInfo culture, IConfiguration dbConfig)
        {
            // The upgrade section is built from the localized upgrade policy with the
            // policyRsaConfig and policySymKey configuration values; policySymKey is stored as
            // Base64 and decoded to bytes first, so a malformed value throws FormatException.
            string tmpPolicy = SccUtils.GenerateSccUpgradeSection(culture, GetUpgradeAgentPolicy(dbConfig), (String)dbConfig["policyRsaConfig"], Convert.FromBase64String((String)dbConfig["policySymKey"]));
			// The result is a newline, then the legacy SCC tag, then the section text
			// ASCII-encoded and Base64-encoded, so it can be appended to existing text as one
			// extra line.
			return Environment.NewLine + ClientConstants.LegacySCCTag + System.Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes(tmpPolicy));
		}

		/// <summary>
		/// Submits an event attributed to a console host and user; the event policy decides whether
		/// it is logged at all and with which action.
		/// </summary>
		public static void SubmitConsoleEvent(EventProcessor eventProcessor, Caltavex.Common.Events.EventPolicy eventPolicy, Event.Ids eventId, Event.Scopes eventScope, String userName, String consoleHost, String details)
		{
			//Get log / no log from the event policy
			EventActions tmpAction = eventPolicy.GetAction(eventId);
			// NoLog returns early, before any event object is built.
			if (tmpAction == EventActions.NoLog) { return; }

			//Create the event source
			ServerEventSource tmpEventSource = new ServerEventSource(consoleHost);

			//Create an event
			Event tmpEvent = new Event(eventId, tmpAction, eventScope, ServerUtils.NormalizeUserName(userName));
            tmpEvent[Event.Attributes.Details] = (details == null) ? string.Empty : details;

			//Submit the event
			try { eventProcessor.ProcessEvent(tmpEventSource, null, tmpEvent, tmpAction); }
			catch { }
		}

		/// <summary>
		/// Same flow as SubmitConsoleEvent, but the source is this machine's full computer name and
		/// the event carries an empty user name.
		/// </summary>
		public static void SubmitServerEvent(EventProcessor eventProcessor, Caltavex.Common.Events.EventPolicy eventPolicy, Event.Ids eventId, Event.Scopes eventScope, String details)
		{
			//Get log / no log from the event policy
			EventActions tmpAction = eventPolicy.GetAction(eventId);
			if (tmpAction == EventActions.NoLog) { return; }

			//Create the event source
			ServerEventSource tmpEventSource = new ServerEventSource(EnvironmentUtils.GetFullComputerName());

			//Create an event
			Event tmpEvent = new Event(eventId, tmpAction, eventScope, "");
            // Exceptions from ProcessEvent are caught and discarded here as well.
            tmpEvent[Event.Attributes.Details] = (details == null) ? string.Empty : details;

			//Submit the event
			try { eventProcessor.ProcessEvent(tmpEventSource, null, tmpEvent, tmpAction); }
			catch { }
		}

		/// <summary>
		/// Client-attributed variant: the source is a ClientEventSource built from the agent's
		/// identity, with the operating system recorded as unknown.
		/// </summary>
		public static void SubmitClientEvent(EventProcessor eventProcessor, Caltavex.Common.Events.EventPolicy eventPolicy, String clientId, String hostName, String clientVersion, String clientBuildNumber, AgentTypes agentType, Event.Ids eventId, Event.Scopes eventScope, String userName, String details)
		{
			//Get log / no log from the event policy
			EventActions tmpAction = eventPolicy.GetAction(eventId);
			// The policy action is resolved first and then also serves as the event type, through
			// the assignment to Event.Types below.
			if (tmpAction == EventActions.NoLog) { return; }

			//Get severity from action
			Event.Types tmpEventType = tmpAction;

			//Create the client event source
			ClientEventSource tmpClientEventSource = new ClientEventSource(clientId, hostName, clientVersion, clientBuildNumber, agentType, ClientEventSource.OSInfo.Unknown, true);

			//Create client event
			Event tmpEvent = new Event(eventId, tmpEventType, eventScope, NormalizeUserName(userName));
			tmpEvent[Event.Attributes.Details] = ((details == null) ? string.Empty : details);
			// Every event built here carries the minimum sequence number rather than a sequence
			// supplied by the client.
			tmpEvent[Event.Attributes.Sequence] = Event.MinSequenceNumber.ToString();

			//Submit the client event
			try { eventProcessor.ProcessEvent(tmpClientEventSource, null, tmpEvent, tmpEventType); }
			catch { }
		}

		/// <summary>
		/// Same as the policy-based overload, except that the caller supplies the action directly,
		/// so no event policy is consulted and only NoLog suppresses the event.
		/// </summary>
		public static void SubmitClientEvent(EventProcessor eventProcessor, EventActions action, String clientId, String hostName, String clientVersion, String clientBuildNumber, AgentTypes agentType, Event.Ids eventId, Event.Scopes eventScope, String userName, String details)
		{
			//Get log / no log from the event policy
			if (action == EventActions.NoLog) { return; }

			//Get severity from action
			Event.Types tmpEventType = action;

			//Create the client event source
			ClientEventSource tmpClientEventSource = new ClientEventSource(clientId, hostName, clientVersion, clientBuildNumber, agentType, ClientEventSource.OSInfo.Unknown, true);

			//Create client event
			Event tmpEvent = new Event(eventId, tmpEventType, eventScope, NormalizeUserName(userName));
			tmpEvent[Event.Attributes.Details] = ((details == null) ? string.Empty : details);
			tmpEvent[Event.Attributes.Sequence] = Event.MinSequenceNumber.ToString();

			//Submit the client event
			try { eventProcessor.ProcessEvent(tmpClientEventSource, null, tmpEvent, tmpEventType); }
			catch { }
		}
		/// <summary>
		/// Builds the event from a raw attribute map, so the event ID is known only after the
		/// attributes are copied in; the policy is consulted afterwards, and its action replaces
		/// whatever type the attributes set.
		/// </summary>
		public static void SubmitClientEvent(EventProcessor eventProcessor, Caltavex.Common.Events.EventPolicy eventPolicy, String clientId, String hostName, String clientVersion, String clientBuildNumber, AgentTypes agentType, IDictionary<string, string> eventAttributes)
		{
			// A null map is rejected before any event is created.
			if (eventAttributes == null)
			{
				throw new ArgumentNullException("clientEvent");
			}

			Event clientEvent = new Event();
			// Sequence defaults to 0 and is set before the copy loop, so an attribute with the
			// same key overrides it.
			clientEvent[Event.Attributes.Sequence] = 0.ToString();
			foreach (KeyValuePair<string, string> attribute in eventAttributes)
			{
				// Attributes are applied through the event's string indexer; the Id passed to the
				// policy below comes from these attributes.
				clientEvent[attribute.Key] = attribute.Value;
			}					

			//Get log / no log from the event policy
			EventActions tmpAction = eventPolicy.GetAction(clientEvent.Id);
			// As in the other overloads, NoLog drops the event without contacting the processor.
			if (tmpAction == EventActions.NoLog)
			{ 
				return; 
			}

			//Get severity from action
			clientEvent.Type = tmpAction;

			//Create the client event source
			ClientEventSource tmpClientEventSource = new ClientEventSource(clientId, hostName, clientVersion, clientBuildNumber, agentType, ClientEventSource.OSInfo.Unknown, true);

			//Submit the client event
			try { eventProcessor.ProcessEvent(tmpClientEventSource, null, clientEvent, tmpAction); }
			catch { }
		}

		public static string GetWebAppUrl(string hostName, string appName, int port, bool ssl)
		{
			//normalize app url
			return string.Format("http{0}://{1}:{2}/{3}/", (ssl ? "s" : string.Empty), hostName, port, appName);
		}

		public static string GetWebServiceUrl(string hostName, string appName, string serverUri, int port, bool ssl)
		{
			return GetWebAppUrl(hostName, appName, port, ssl) + serverUri;
		}

        /// <summary>
        /// Test impersonated windows user access for specific directory.
        /// </summary>
        /// <param name="directory">Directory path to check permissions for</param>
        /// <param name="accessType">Type of access to check</param>
        /// <returns>True - windows user can access file, False - windows user can't access file although it exist</returns>
        [Throws(Caltavex.Utils.Exceptions.Errors.DirectoryNotFound, "Directory could not be found")]
        public static bool TestDirectoryAccess(string directory, DirectoryAccessType accessType)
        {
            try
            {
                // The check runs against WindowsIdentity.GetCurrent, which is the impersonated
                // identity while the thread impersonates and the process identity otherwise.
                return Win32SecurityUtils.TestDirectoryAccessPermissions(directory, System.Security.Principal.WindowsIdentity.GetCurrent(), accessType);
            }
            catch (Exception e)
            {
                // Every exception, a missing directory included, is rethrown as a
                // file-system-access abort; only a completed check returns true or false.
                throw SOperationAbortedException.FromFileSystemAccess(e, directory);
            }
        }

        /// <summary>
        /// Test impersonated windows user access for specified file.
        /// </summary>
        /// <param name="file">File to check permissions for</param>
        /// <param name="accessType">Type of access to check</param>
        /// <returns>True - windows user can access file, False - windows user can't access file although it exist</returns>
        [Throws(Caltavex.Utils.Exceptions.Errors.FileNotFound, "File could not be found")]
        public static bool TestFileAccess(string file, FileAccessType accessType)
        {
            try
            {
                // Mirrors TestDirectoryAccess for a single file, with the same identity and the
                // same wrapping of exceptions.
                return Win32SecurityUtils.TestFileAccessPermissions(file, System.Security.Principal.WindowsIdentity.GetCurrent(), accessType);
            }
            catch (Exception e)
            {
                throw SOperationAbortedException.FromFileSystemAccess(e, file);
            }
        }

        /// <summary>
        /// Returns the full computer name, which the single-argument GetServerUniqueId overload
        /// uses as the server name.
        /// </summary>
        public static string GetHostName()
        {
            return EnvironmentUtils.GetFullComputerName();
        }

        /// <summary>
        /// This function returns the server unique id (with\without install time).
        /// add install time to avoid confilct between 2 differnet uninstalled servers (with the same name)
        /// </summary>
        /// <param name="dbConfig"></param>
        /// <param name="includeInstallTimeStamp"></param>
        /// <returns></returns>
        public static string GetServerUniqueId(IConfiguration dbConfig, Boolean includeInstallTimeStamp)
        {
            // Uses this machine's full computer name as the server name.
            return GetServerUniqueId(GetHostName(), dbConfig, includeInstallTimeStamp);
        }

        /// <summary>
        /// This function returns the server unique id (with\without install time).
        /// add install time to avoid confilct between 2 differnet uninstalled servers (with the same name)
        /// </summary>
        /// <param name="serverName"> </param>
        /// <param name="dbConfig"></param>
        /// <param name="includeInstallTimeStamp"></param>
        /// <returns></returns>
        public static string GetServerUniqueId(string serverName, IConfiguration dbConfig, Boolean includeInstallTimeStamp)
        {
            // The organization ID is appended in parentheses; server name S with ID AB#CD gives S
            // (AB#CD).
            string serverUniqueId = serverName + String.Format(" ({0})", GetOrganizationId(dbConfig));
            if (includeInstallTimeStamp)
            {
                // With the timestamp, the installDateTime configuration value is converted to Unix
                // time and appended after ~~~, giving S (AB#CD)~~~ followed by the seconds value;
                // the cast requires installDateTime to be stored as a DateTime.
                serverUniqueId = String.Format("{0}~~~{1}", serverUniqueId, TimingUtils.ToUnixTime((DateTime)dbConfig["installDateTime"]).ToString());
            }

            return serverUniqueId;
        }

        /// <summary>
        /// Derives an organization unique ID from the policy sym key which is generated on installation.
        /// </summary>
        /// <param name="dbConfig"></param>
        /// <returns></returns>
        public static string GetOrganizationId(IConfiguration dbConfig)
        {
            // The ID depends only on policySymKey, so servers that share the same key get the same
            // ID.
            string policySymKey = (string)dbConfig["policySymKey"];
            // The hash is cut to its first five characters and upper-cased; Substring throws if
            // the hash is shorter than five characters.
            string hash = BasicCryptoUtils.GetPasswordHash64(policySymKey).Substring(0, 5).ToUpper();
            // Any slash in that prefix is replaced with #; for example ab/cd becomes AB/CD and
            // then AB#CD.
            return hash.Replace('/', '#');
        }

		/// <summary>
		/// Passes straight through to EventExeDispatcher's default runner; nothing is checked here.
		/// </summary>
		public static void RunEventExe(string exePath, string eventBody)
		{
			//Delegate to the exe dispatcher
			EventExeDispatcher.DefaultEventExeRunner(exePath, eventBody);
		}

		/// <summary>
		/// Normalize a user name given as "DOMAIN\username" into the client format "username@DOMAIN".
		/// A user name without a domain part is returned as is.
		/// </summary>
		/// <param name="userName"></param>
		/// <returns></returns>
		public static string NormalizeUserName(string userName)
		{
			// Null maps to an empty string, so callers can store the result directly as an event
			// user name.
			if (userName == null)
				return string.Empty;
			
			string normalizedUserName = string.Empty;
			// Only the first backslash splits the name; for A\B\C the domain is A and the user
			// part is B\C, giving B\C@A.
			int tmpPos = userName.IndexOf('\\');
			if (tmpPos == -1)
			{
				normalizedUserName = userName;
			}
			else
			{
				normalizedUserName = string.Format("{0}@{1}", userName.Substring(tmpPos + 1), userName.Substring(0, tmpPos));
			}

			return normalizedUserName;
		}

      /// <summary>
        /// Generate server config for local secret plugin
        /// </summary>
        /// <param name="tracer"></param>
        /// <param name="eventsRSAConfig"></param>
        /// <param name="rsaPoolSize"></param>
        /// <returns></returns>
        public static IDictionary<string, object> GenerateSecretPluginConfig(Tracer tracer, string eventsRSAConfig, int rsaPoolSize)
        {
            // Packs the tracer, the events RSA configuration and the RSA pool size under fixed
            // keys; CreateSecretPluginManager passes a dictionary like this unchanged to
            // HDEncryptionPlugin.
            var tmpPluginConfig = new Dictionary<string, object>();

            tmpPluginConfig["tracer"] = tracer;
            tmpPluginConfig["eventsRsaConfig"] = eventsRSAConfig;
            tmpPluginConfig["rsaPoolSize"] = rsaPoolSize;

            return tmpPluginConfig;
        }

        /// <summary>
        /// Creates a secret data source instance configured to server database.
        /// </summary>
        /// <param name="tracer">Tracer for logging</param> 
        /// <param name="dbConfig">Database configuration with secerts exchange symmetric key</param>
        /// <returns></returns>
        public static ISecretDS GenerateSecretDataSource(Tracer tracer, IConfiguration dbConfig)
        {
            // The database manager factory comes from the shared pooled factory instead of one
            // supplied by the caller.
            var managerFactory = ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap() as IDBManagerFactory;

            // create DB source
            var dbEntity = new DBSecretDS(managerFactory); 

            // retrieve encryption key from db config
            var serverExchangeKey = Convert.FromBase64String(((object)dbConfig["secretsExchangeSymKey"]).ToString());
            // create encryptor
            var serverEncryptor = new DefaultSecretEncryptor(serverExchangeKey);

            // create encryption layer
            var encryptedEntity = new EncryptedSecretDS(dbEntity, serverEncryptor);            

            // The returned object is an EncryptedSecretDS wrapping the DBSecretDS store, with a
            // DefaultSecretEncryptor keyed by the Base64-decoded secretsExchangeSymKey value; a
            // malformed key string throws FormatException before the encryptor is built.
            return encryptedEntity;
        }

        /// <summary>
        /// Creates all secret managers
        /// </summary>        
        /// <param name="dataSource">Secert data source</param>
        /// <param name="pluginConfig"></param>        
        /// <returns></returns>
        public static ISecretPlugin CreateSecretPluginManager(ISecretDS dataSource, IDictionary<string, object> pluginConfig)
        {
            // A single HDEncryptionPlugin instance serves all four disk-encryption secret IDs, so
            // they share one data source and one configuration.
            var hdPlugin = new HDEncryptionPlugin(dataSource, pluginConfig);

            // we want all HD secrets to be managed by the hdPlugin (until there are others...) 
            var secretDelegator = new Dictionary<string, ISecretPlugin>();
            // The delegation map is keyed on secret ID; SecretPluginManager receives only these
            // four entries.
            secretDelegator[SecretIds.HDEncryptionMachineKey] = hdPlugin;
            secretDelegator[SecretIds.HDEncryptionResetKey] = hdPlugin;
            secretDelegator[SecretIds.HDEncryptionOTA] = hdPlugin;
            secretDelegator[SecretIds.HDEncryptionMachineKeyUpgrade] = hdPlugin;

            // all secret will be handled by the secrets managers, according to their delegetion.
            var combinedPlugin = new SecretPluginManager(secretDelegator);

            return combinedPlugin;
        }

	    /// <summary>
	    /// Reads the UseLocalUsers disk-encryption setting from the settings body of the given
	    /// policy; Convert.ToBoolean turns a null value into false.
	    /// </summary>
	    public static bool IsLocalUsersSupported(DlpPolicy settingsPolicy)
	    {
		    // The body is looked up by its fixed key and cast with as, so a body of another type
		    // yields null here.
		    var settingsBody = settingsPolicy.GetBody("$$$settings") as SettingsPolicyBody;
		    var tmpIsLocalUsersSupported = System.Convert.ToBoolean(settingsBody[SettingsPolicyProperties.HardDiskEncryptionProperties.UseLocalUsers.ToString()]);
		    return tmpIsLocalUsersSupported;
	    }

	    /// <summary>
	    /// Opens a short-lived DBPolicyDataSource, fetches the reserved global policy, and disposes
	    /// the source when the using block exits, including on exceptions; the result is the kind
	    /// of policy IsLocalUsersSupported and IsPkiEnabled read.
	    /// </summary>
	    public static DlpPolicy GetGlobalPolicy(Tracer tracer, IDBManagerFactory managerFactory, IConfiguration dbConfig)
	    {
			// The cloned tracer is tagged with DBPolicyDataSource's type, as in
			// CreateClientInstallFolder.
			Tracer tmpTracer = tracer.Clone(typeof(DBPolicyDataSource));

		    using (IPolicyDataSource tmpPolicyDataSource = new DBPolicyDataSource(tmpTracer, managerFactory, (string)dbConfig["exportImportPlugIns"]))
		    {
				return tmpPolicyDataSource.GetPolicy(ReservedPolicyIds.ReservedIds.Global, false, true);
		    }
	    }

	    /// <summary>
	    /// Same lookup as IsLocalUsersSupported, reading the UsePKI property instead.
	    /// </summary>
	    public static bool IsPkiEnabled(DlpPolicy settingsPolicy)
	    {
		    var settingsBody = settingsPolicy.GetBody("$$$settings") as SettingsPolicyBody;
		    var tmpIsPkiEnabled = System.Convert.ToBoolean(settingsBody[SettingsPolicyProperties.HardDiskEncryptionProperties.UsePKI.ToString()]);
		    return tmpIsPkiEnabled;
	    }
    }
}
