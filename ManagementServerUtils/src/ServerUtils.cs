/*
 * Static helpers for the management server that resolve its address for URLs, prepare per-product
 * client install folders, submit events, test file-system access and wire up secret handling.
 * CreateClientInstallFolder is the entry point for install preparation: it creates the target
 * folder, copies product files and, for TLM only, generates SCC files through a disposable DB
 * policy data source. The event submitters all consult an event policy first, drop events whose
 * action is Ignore, then hand a source and an event to the EventProcessor and swallow any failure.
 * Server identity combines the host name with an organization id hashed from the policySymKey
 * configuration value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;
using System.Xml.Schema;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using System.Security.Principal;
using System.Net;
using System.Net.Sockets;
using Caltavex.Utils;
using Caltavex.Utils.Xml;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.WinOS;
using Caltavex;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Events.Actions;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Policy.Publishing;
using Caltavex.Backend.Server.Secrets;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Secrets;
using Caltavex.Common;
using Caltavex.Protector.Admin.App.ManagementServer;


namespace Caltavex
{
	public partial class ServerUtils
	{
		/// <summary>
		/// Resolves computerName and formats it as the host part of a URL: IPv4 is returned bare,
		/// and IPv6 is wrapped in brackets as URL syntax requires when a port follows. Any other
		/// address family is logged and yields an empty string, so URLs built from it have no host.
		/// </summary>
		public static string GetLocalIP(Tracer tracer, string computerName)
		{
			IPAddress ipAddress = PortUtils.GetIPAddress(computerName);

			if (ipAddress.AddressFamily == AddressFamily.InterNetwork)
			{
				return ipAddress.ToString(); // Example: 10.0.0.1
			}
			else if (ipAddress.AddressFamily == AddressFamily.InterNetworkV6)
			{
				return string.Format("[{0}]", ipAddress.ToString()); // Example: [fe80::\2f/24]
			}

			tracer.Error("Failed to obtain server IP. Web service URLs will contain a non-standard computer name");
			return string.Empty;
		}

		/// <summary>
		/// Create target client deploy folder and copy executiables from client install folder
		/// and generate sccs for deployment
		/// </summary>
		/// <param name="installFolderPath">Folder to copy client deployment files to</param>
		public static void CreateClientInstallFolder(Tracer tracer, ILicensingInfo licensingInfo,
			IConfiguration dbConfig, IDBManagerFactory dbManagerFactory, string installFolderPath,
			string legacyFolderName, CultureInfo cultureInfo, string sccPolicyName, string policyRsaConfig,
			byte[] policySymKey, Common.Products product)
		{
			// Every failure, including an SOperationAbortedException raised by the helpers below,
			// is logged and rethrown as a file-system access error for installFolderPath.
			try
			{
				FileUtils.CreateDirectoryIfNotExists(installFolderPath);
				switch (product)
				{
					// The legacy subfolder must exist before CreateSCCFile_ runs, because the
					// legacy SCC is written into it; the client install files are copied only
					// after SCC generation succeeds.
					case Common.Products.TLM:
						string legacySubfolder = Path.Combine(installFolderPath, legacyFolderName);
						FileUtils.CreateDirectoryIfNotExists(legacySubfolder);
						CreateSCCFile_(tracer, licensingInfo, dbConfig, dbManagerFactory, installFolderPath, legacyFolderName, cultureInfo, sccPolicyName, policyRsaConfig, policySymKey);
						CopyFiles_(installFolderPath, ManagementServerConstants.ClientInstallDirectory, tracer);
						break;
					case Common.Products.WG:
						CopyFiles_(installFolderPath, ManagementServerConstants.GatewayInstallDirectory, tracer);
						break;
					case Common.Products.RP:
						CopyFiles_(installFolderPath, ManagementServerConstants.ReverseProxyInstallDirectory, tracer);
						break;
					// Products other than TLM, WG and RP get only the empty target folder created
					// above.
					default:
						break;
				}
				
			}
			catch (Exception ex)
			{
				tracer.Warning(ex, "Failed to create target install folder '{0}'", installFolderPath);
				throw SOperationAbortedException.FromFileSystemAccess(ex, installFolderPath);
			}
		}

		/// <summary>
		/// Copies only the top-level files of the source directory, overwriting files of the same
		/// name in the destination; subdirectories are not copied. Any failure is logged and
		/// rethrown as an unspecified operation-aborted error.
		/// </summary>
		private static void CopyFiles_(string installFolderPathDest, string installFolderPathSrc, Tracer tracer)
		{
			try
			{
				DirectoryInfo dir = new DirectoryInfo(installFolderPathSrc);
				foreach (FileInfo file in dir.GetFiles())
				{
					file.CopyTo(installFolderPathDest + Path.DirectorySeparatorChar + file.Name, true);
				}

			}
			catch (Exception ex)
			{
				tracer.Warning(ex, "Failed to copy client installation files to target client install folder '{0}'", installFolderPathDest);
				throw SOperationAbortedException.FromException(ex, Errors.OperationAbortedUnspecifiedError);
			}
		}

		private static void CreateSCCFile_(Tracer tracer, ILicensingInfo licensingInfo,
			IConfiguration dbConfig, IDBManagerFactory dbManagerFactory, string installFolderPath,
			string legacyFolderName, CultureInfo cultureInfo, string sccPolicyName, string policyRsaConfig,
			byte[] policySymKey)
		{
			// The policy data source is opened with the exportImportPlugIns configuration value
			// and disposed once both SCC files have been attempted.
			using (DBPolicyDataSource policyDS = new DBPolicyDataSource(tracer.Clone(typeof(DBPolicyDataSource)), dbManagerFactory, dbConfig["exportImportPlugIns"] as string))
			{
				CreateDLPAgentFiles_(tracer, dbConfig, policyDS, installFolderPath, legacyFolderName, cultureInfo, licensingInfo, sccPolicyName, policyRsaConfig, policySymKey);
			}
		}

        /// <summary>
        /// Writes ClientConfig.scc into installFolderPath and, unless FIPS compliance is forced,
        /// LegacyClientConfig.scc into its legacy subfolder. Failure of the main SCC aborts with an
        /// exception, while failure of the legacy SCC is only logged and the method returns
        /// normally.
        /// </summary>
        private static void CreateDLPAgentFiles_(Tracer tracer, IConfiguration dbConfig, IPolicyDataSource policyDataSource, string installFolderPath,
			string legacyFolderName, CultureInfo cultureInfo, ILicensingInfo licensingInfo,
			string sccPolicyName, string policyRsaConfig, byte[] policySymKey)
		{
			string sccPath = Path.GetFullPath(Path.Combine(installFolderPath, "ClientConfig.scc"));

			// CreateDlpAgentScc reports failure by returning false, which is turned into an
			// exception here so the caller stops before copying files.
			if (!SccCreators.CreateDlpAgentScc(sccPath, dbConfig, policyDataSource, cultureInfo, licensingInfo, sccPolicyName, tracer))
			{
				throw new SOperationAbortedException(Errors.OperationAbortedUnspecifiedError, "Failed to generate SCC file '{0}'", sccPath);
			}

            // No need to generate a Legacy SCC in FIPS mode
            if (Convert.ToBoolean(dbConfig["forceFIPSCompliance"]))
            {
                tracer.Warning("FIPS compliance is enabled, no legacy SCC will be generated.");
                return;
            }

			//Create legacy SCC
            sccPath = Path.Combine(installFolderPath, legacyFolderName);			
			// Example: installFolderPath C:\Deploy and legacyFolderName Legacy give
			// C:\Deploy\Legacy\LegacyClientConfig.scc, made absolute by GetFullPath.
			sccPath = Path.GetFullPath(Path.Combine(sccPath, "LegacyClientConfig.scc"));
			
			
			if (SccCreators.CreateLegacyProtectorAgentScc(tracer, licensingInfo, dbConfig, policyDataSource,
				sccPath, policyRsaConfig, policySymKey, cultureInfo, sccPolicyName))
			{
				tracer.Info("Created legacy SCC file seccessfully in {0}", sccPath);
			}
			else
			{
				tracer.Error("Failed to generate legacy SCC file '{0}'", sccPath);
			}
		}

        /// <summary>
        /// Reads the localized upgradeagentpolicy configuration item; the cast requires the stored
        /// item to be a string.
        /// </summary>
        public static string GetUpgradeAgentPolicy(IConfiguration dbConfig)
        {
            return (string)ConfigurationUtils.GetLocalizedItem(dbConfig, "upgradeagentpolicy");
        }

        /// <summary>
        /// Builds the legacy upgrade section from the same policy text, using the policyRsaConfig
        /// value and the base64-decoded policySymKey value. It then returns that section
        /// ASCII-encoded as base64, prefixed by a newline and the legacy SCC tag.
        /// </summary>
        public static string GetLegacyUpgradeAgentPolicy(CultureInfo culture, IConfiguration dbConfig)
        {
            string policy = SccUtils.GenerateSccUpgradeSection(culture, GetUpgradeAgentPolicy(dbConfig), (string)dbConfig["policyRsaConfig"], Convert.FromBase64String((string)dbConfig["policySymKey"]));
            return Environment.NewLine + ClientConstants.LegacySCCTag + Convert.ToBase64String(Encoding.ASCII.GetBytes(policy));
        }

        #region Event-related
		/// <summary>
		/// Submits an event raised from a console on consoleHost and attributed to the normalized
		/// user. An Ignore action from eventPolicy returns before anything is built, and any
		/// exception from processing is suppressed, so callers never learn whether the event was
		/// recorded.
		/// </summary>
		public static void SubmitConsoleEvent(EventProcessor eventProcessor, EventPolicy eventPolicy, Caltavex.Common.Events.Event.Ids eventId, Caltavex.Common.Events.Event.Scopes eventScope, string userName, string consoleHost, string details)
		{
			EventActions action = eventPolicy.GetAction(eventId);

			if (action == EventActions.Ignore)
			{
				return;
			}

			ServerEventSource eventSource = new ServerEventSource(consoleHost);
			Caltavex.Common.Events.Event eventObj = new Caltavex.Common.Events.Event(eventId, action, eventScope, NormalizeUserName(userName));

			// Null details are stored as an empty string, so the Details attribute is always set.
			eventObj[Caltavex.Common.Events.Event.Attributes.Details] = details == null ? string.Empty : details;

			try
			{
				eventProcessor.ProcessEvent(eventSource, null, eventObj, ServerEventTypeOf_(action));
			}
			catch
			{
				// Suppress any exception.
			}
		}

		/// <summary>
		/// Follows the same flow as SubmitConsoleEvent, but the source is this machine's full
		/// computer name and the event carries an empty user name.
		/// </summary>
		public static void SubmitServerEvent(EventProcessor eventProcessor, EventPolicy eventPolicy, Caltavex.Common.Events.Event.Ids eventId, Caltavex.Common.Events.Event.Scopes eventScope, string details)
		{
			EventActions action = eventPolicy.GetAction(eventId);

			if (action == EventActions.Ignore)
			{
				return;
			}

			ServerEventSource eventSource = new ServerEventSource(EnvironmentUtils.GetFullComputerName());
			Caltavex.Common.Events.Event eventObj = new Caltavex.Common.Events.Event(eventId, action, eventScope, string.Empty);

			eventObj[Caltavex.Common.Events.Event.Attributes.Details] = details == null ? string.Empty : details;

			try
			{
				eventProcessor.ProcessEvent(eventSource, null, eventObj, ServerEventTypeOf_(action));
			}
			catch
			{
				// Suppress any exception.
			}
		}

		/// <summary>
		/// Client event whose action comes from eventPolicy, with the source OS recorded as
		/// unknown. Unlike the console and server events, the type is derived with EventTypeOf_,
		/// and the Sequence attribute is set to the minimum sequence number.
		/// </summary>
		public static void SubmitClientEvent(EventProcessor eventProcessor, EventPolicy eventPolicy, string clientId, 
            string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType,
			Caltavex.Common.Events.Event.Ids eventId, Caltavex.Common.Events.Event.Scopes eventScope, string userName, string details)
		{
			EventActions action = eventPolicy.GetAction(eventId);

			if (action == EventActions.Ignore)
			{
				return;
			}

			Caltavex.Common.Events.Event.Types eventType = EventTypeOf_(action);
            ClientEventSource eventSource = new ClientEventSource(clientId, hostName, clientVersion, clientBuildNumber, agentType,
                ClientEventSource.OSInfo.Unknown, true);
			Caltavex.Common.Events.Event eventObj = new Caltavex.Common.Events.Event(eventId, eventType, eventScope, NormalizeUserName(userName));

			eventObj[Caltavex.Common.Events.Event.Attributes.Details] = details == null ? string.Empty : details;
			eventObj[Caltavex.Common.Events.Event.Attributes.Sequence] = Caltavex.Common.Events.Event.MinSequenceNumber.ToString();

			try
			{
				eventProcessor.ProcessEvent(eventSource, null, eventObj, eventType);
			}
			catch
			{
				// Suppress any exception.
			}
		}

		/// <summary>
		/// use this submitClientEvent only when the action and not the policy should be used
		/// </summary>
		public static void SubmitClientEvent(EventProcessor eventProcessor, EventActions action, string clientId,
            string hostName, string clientVersion, string clientBuildNumber, AgentTypes agentType,
			Caltavex.Common.Events.Event.Ids eventId, Caltavex.Common.Events.Event.Scopes eventScope, string userName, string details)
		{
			// The caller's action replaces the policy lookup; apart from that, the event is built
			// exactly as in the policy-based overload.
			if (action == EventActions.Ignore)
			{
				return;
			}

			Caltavex.Common.Events.Event.Types eventType = EventTypeOf_(action);
            ClientEventSource eventSource = new ClientEventSource(clientId, hostName, clientVersion, clientBuildNumber, agentType,
                ClientEventSource.OSInfo.Unknown, true);
			
			Caltavex.Common.Events.Event eventObj = new Caltavex.Common.Events.Event(eventId, eventType, eventScope, NormalizeUserName(userName));

			eventObj[Caltavex.Common.Events.Event.Attributes.Details] = details == null ? string.Empty : details;
			eventObj[Caltavex.Common.Events.Event.Attributes.Sequence] = Caltavex.Common.Events.Event.MinSequenceNumber.ToString();

			try
			{
				eventProcessor.ProcessEvent(eventSource, null, eventObj, eventType);
			}
			catch
			{
				// Suppress any exception.
			}
		}

		/// <summary>
		/// This method gets a dictionary of {Event.Attributes.X, Value} and submits one event from this info
		/// </summary>
		public static void SubmitClientEvent(EventProcessor eventProcessor, EventPolicy eventPolicy, string clientId, string hostName,
            string clientVersion, string clientBuildNumber, AgentTypes agentType, IDictionary<string, string> eventAttributes)
		{
			// Attributes are copied into a blank event first because the policy lookup reads
			// eventObj.Id from them. Any copied Sequence value is then overwritten with zero, and
			// the type is assigned only after the action is known.
			if (eventAttributes == null)
			{
				throw new ArgumentNullException("eventAttributes");
			}

			Caltavex.Common.Events.Event eventObj = new Caltavex.Common.Events.Event();

            foreach (KeyValuePair<string, string> attribute in eventAttributes)
            {
                eventObj[attribute.Key] = attribute.Value;
            }

            //Set sequence number to zero.
            eventObj[Caltavex.Common.Events.Event.Attributes.Sequence] = 0.ToString();

			//
			//Generate event metadata.
			//
			EventActions action = eventPolicy.GetAction(eventObj.Id);
			bool isEventIgnored = (action == EventActions.Ignore);
			if (isEventIgnored)
			{
				return;
			}
			
			Caltavex.Common.Events.Event.Types eventType = EventTypeOf_(action);
            ClientEventSource eventSource = new ClientEventSource(clientId, hostName, clientVersion, clientBuildNumber, agentType,
                ClientEventSource.OSInfo.Unknown, true);
			
			// The policy-derived type is set on the event and also passed to ProcessEvent.
			eventObj.Type = eventType;

			try
			{
				eventProcessor.ProcessEvent(eventSource, null, eventObj, eventType);
			}
			catch
			{
				// Suppress any exception.
			}
		}
		#endregion

		public static string GetWebAppUrl(string hostName, string appName, int port, bool ssl)
		{
			return string.Format("http{0}://{1}:{2}/{3}/", ssl ? "s" : string.Empty, hostName, port, appName);
		}

		public static string GetWebServiceUrl(string hostName, string appName, string serverUri, int port, bool ssl)
		{
			return GetWebAppUrl(hostName, appName, port, ssl) + serverUri;
		}

		/// <summary>
		/// Checks accessType permissions on the directory for the current Windows identity; any
		/// exception is rethrown as a file-system access error naming that directory.
		/// </summary>
		[Throws(Errors.DirectoryNotFound, "Directory could not be found")]
		public static bool TestDirectoryAccess(string directory, DirectoryAccessType accessType)
		{
			try
			{
				return Win32SecurityUtils.TestDirectoryAccessPermissions(directory, WindowsIdentity.GetCurrent(), accessType);
			}
			catch (Exception ex)
			{
				throw SOperationAbortedException.FromFileSystemAccess(ex, directory);
			}
		}

		/// <summary>
		/// Applies the same identity-based check to a single file, with failures rethrown as
		/// file-system access errors naming the file.
		/// </summary>
		[Throws(Errors.FileNotFound, "File could not be found")]
		public static bool TestFileAccess(string file, FileAccessType accessType)
		{
			try
			{
				return Win32SecurityUtils.TestFileAccessPermissions(file, WindowsIdentity.GetCurrent(), accessType);
			}
			catch (Exception ex)
			{
				throw SOperationAbortedException.FromFileSystemAccess(ex, file);
			}
		}

		#region Events exe running

		/// <summary>
		/// Supplies the server name used by the first GetServerUniqueId overload.
		/// </summary>
		public static string GetHostName()
		{
			return EnvironmentUtils.GetFullComputerName();
		}
		/// <summary>
		/// Gets the Server's unique Id string
		/// </summary>
		/// <param name="dbConfig">cache of the DB configuration item</param>
		/// <returns>Server's unique Id string</returns>
		public static string GetServerUniqueId(IConfiguration dbConfig, bool includeInstallTimeStamp)
		{
			return GetServerUniqueId(GetHostName(), dbConfig, includeInstallTimeStamp);
		}

		/// <summary>
		/// Gets the Server's unique Id string
		/// </summary>
		/// <param name="serverName">server computer name to include in the id string</param>
		/// <param name="dbConfig">cache of the DB configuration item</param>
		/// <returns>Server's unique Id string</returns>
		public static string GetServerUniqueId(string serverName, IConfiguration dbConfig, bool includeInstallTimeStamp)
		{
			// Example: server SRV01 with organization id ABCDE gives "SRV01 (ABCDE)". With
			// includeInstallTimeStamp, "~~~" and the installDateTime value in Unix time are
			// appended, so that value must be stored as a DateTime for the cast to succeed.
			string serverUniqueId = serverName + string.Format(" ({0})", GetOrganizationId(dbConfig));
			if (includeInstallTimeStamp)
			{
				serverUniqueId = string.Format("{0}~~~{1}", serverUniqueId, TimingUtils.ToUnixTime((DateTime)dbConfig["installDateTime"]).ToString());
			}
			return serverUniqueId;
		}

		/// <summary>
		/// Takes the first five characters of the policySymKey hash and upper-cases them; the hash
		/// must be at least five characters long or Substring throws.
		/// </summary>
		public static string GetOrganizationId(IConfiguration dbConfig)
		{
			string policySymKey = (string)dbConfig["policySymKey"];
			string id = BasicCryptoUtils.GetPasswordHash64(policySymKey).Substring(0, 5).ToUpper();
			// Replace invalid characters
			return id.Replace('/', '#'); 
		}

		public static void RunEventExe(string exePath, string eventBody)
		{
			EventExeDispatcher.DefaultEventExeRunner(exePath, eventBody);
		}
		#endregion

		public static string NormalizeUserName(string userName)
		{
			if (userName == null)
			{
				return string.Empty;
			}

			string res;
			int index = userName.IndexOf('\\');
			if (index == -1)
			{
				res = userName;
			}
			else
			{
				res = string.Format("{0}@{1}", userName.Substring(index + 1), userName.Substring(0, index));
			}
			return res;
		}

		#region Secret Plugin Configuration
		
		/// <summary>
		/// Packs the tracer, events RSA configuration and RSA pool size under fixed string keys.
		/// The key eventsRsaConfig differs in case from the parameter name, and readers find values
		/// only under these exact keys.
		/// </summary>
		public static IDictionary<string, object> GenerateSecretPluginConfig(Tracer tracer, string eventsRSAConfig, int rsaPoolSize)
		{
			Dictionary<string, object> pluginConfig = new Dictionary<string, object>();
			pluginConfig["tracer"] = tracer;
			pluginConfig["eventsRsaConfig"] = eventsRSAConfig;
			pluginConfig["rsaPoolSize"] = rsaPoolSize;
			return pluginConfig;
		}
		
		/// <summary>
		/// Layers the secret store: a DBSecretDS on the pooled DB manager factory is wrapped in an
		/// EncryptedSecretDS whose encryptor uses the base64-decoded secretsExchangeSymKey. The as
		/// cast yields null if the unwrapped factory is not an IDBManagerFactory.
		/// </summary>
		public static ISecretDS GenerateSecretDataSource(Tracer tracer, IConfiguration dbConfig)
		{
			//Create base secret data source
			IDBManagerFactory dbManagerFactory =
				ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap() as IDBManagerFactory;
			ISecretDS baseSecretDataSource = new DBSecretDS(dbManagerFactory);

			//Create encryptor
			byte[] symKey = Convert.FromBase64String(dbConfig["secretsExchangeSymKey"].ToString());
			ISecretEncryptor encryptor = new DefaultSecretEncryptor(symKey);

			//Create encrypted secret data source
			ISecretDS encryptedSecretDataSource = new EncryptedSecretDS(baseSecretDataSource, encryptor);
			return encryptedSecretDataSource;
		}
		
		/// <summary>
		/// Registers one HDEncryptionPlugin instance under the four hard-disk-encryption secret
		/// ids. That id-to-plugin map is given to a SecretPluginManager, which is returned as the
		/// single ISecretPlugin.
		/// </summary>
		public static ISecretPlugin CreateSecretPluginManager(ISecretDS dataSource,
		                                                     IDictionary<string, object> pluginConfig)
		{
			ISecretPlugin hdEncryptionPlugin = new Caltavex.Backend.Server.Secrets.HDEncryptionPlugin(dataSource, pluginConfig);
			IDictionary<string, ISecretPlugin> plugins = new Dictionary<string, ISecretPlugin>();
			plugins[SecretIds.HDEncryptionMachineKey] = hdEncryptionPlugin;
			plugins[SecretIds.HDEncryptionResetKey] = hdEncryptionPlugin;
			plugins[SecretIds.HDEncryptionOTA] = hdEncryptionPlugin;
			plugins[SecretIds.HDEncryptionMachineKeyUpgrade] = hdEncryptionPlugin;

			ISecretPlugin pluginManager = new SecretPluginManager(plugins);

			return pluginManager;
		}
		#endregion // Secret Plugin Configuration

		#region Server Encryption Plugins
		
		/// <summary>
		/// Reads the UseLocalUsers flag from the "$$$settings" body, keyed by the enum member's
		/// name. If that body is not a SettingsPolicyBody, the as cast gives null and the indexer
		/// throws a NullReferenceException.
		/// </summary>
		public static bool IsLocalUsersSupported(DlpPolicy settingsPolicy)
		{
			SettingsPolicyBody settings = settingsPolicy.GetBody("$$$settings") as SettingsPolicyBody;
            bool res = Convert.ToBoolean(settings[SettingsPolicyProperties.HardDiskEncryptionProperties.UseLocalUsers.ToString()]);
            return res;
        }
		
		/// <summary>
		/// Loads the reserved global policy, excluding deleted entries and including descriptions;
		/// the data source is disposed on return while the policy object is handed back.
		/// </summary>
		public static DlpPolicy GetGlobalPolicy(Tracer tracer, IDBManagerFactory managerFactory, IConfiguration dbConfig)
		{
            Tracer policyDSTracer = tracer.Clone(typeof(DBPolicyDataSource));

            using (IPolicyDataSource policyDS = new DBPolicyDataSource(policyDSTracer, managerFactory, (string)dbConfig["exportImportPlugIns"]))
            {
                return policyDS.GetPolicy(ReservedPolicyIds.ReservedIds.GlobalPolicy, false /*includeDeleted*/, true /*includeDescription*/);
            }
 		}

		/// <summary>
		/// Reads EnableSmartCard from the same settings body, but keyed by the enum's integer value
		/// as a string rather than by its name as in IsLocalUsersSupported.
		/// </summary>
		public static bool IsPkiEnabled(DlpPolicy settingsPolicy)
		{
			SettingsPolicyBody settings = settingsPolicy.GetBody("$$$settings") as SettingsPolicyBody;
			bool res = Convert.ToBoolean(settings[((int)SettingsPolicyProperties.EnableSmartCard).ToString()]);
			return res;
		} 
        #endregion
    }
}
