using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using Caltavex.Backend.Server.Reporting;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Scheduler;
using static Caltavex.Utils.TextUtils;
using Caltavex.Utils;

namespace Caltavex
{
	public static class PolicyWebServiceLogic
	{
		#region ConfigItems

		public static class ConfigItems
		{
			public const string Tracer = "tracer";
			public const string ConnectionsLimitInt32 = "connectionsLimit";
			public const string AgentActivator = "AgentActivator";
			public const string PublishPolicyServerBoolean = "publishPolicyServer";

			public const string PoliciesSnapshotInt32 = "policiesSnapshot";
			public const string MachineNameTransformer  = "MachineNameTransformer";
			public const string OverrideServiceBehavior = "overrideWebServiceBehavior";
			public const string DomainManagerDataSource = "DomainManagerDataSource";
		}

		#endregion ConfigItems

		#region Static Members

		#region Data Members
		
		private const string APP_SETTINGS_CONFIG_KEY = "PolicyWebService_IConfiguration";
		
		private const string USER_NAME_KEY = "UserName";
		private const string USER_MACHINE_KEY = "MachineName";
		private const string AGENT_ID_KEY = "AgentID";

		private static readonly object lock_ = new object();
		
		private static Tracer tracer_;
		private static volatile IConfiguration config_;
		private static IAgentActivator agentActivator_;
		private static RegexSearchReplace nameTransformer_;
		private static IDomainManagerDataSource domainManagerDataSource_;
		
		//see: http://msdn.microsoft.com/en-us/library/system.security.cryptography.rsacryptoserviceprovider.useMachineKeyStore(v=VS.100).aspx
		//If you set this property to true and do not use this parameter (CspDPropertySet), the key is
		//attached to the machine instead of the user and no prompting is done
		static PolicyWebServiceLogic()
		{
			RSACryptoServiceProvider.UseMachineKeyStore = true;
		}
		
		#endregion

		#region WebService API

		/// <summary>
		/// Request a policy for agents of 3.3, 3.4.6. See contract for full description.
		/// </summary>
		public static WebServiceStatus GetMachinePolicy(int clientVersion, string clientId, AgentTypes agentType, 
			string computerName, string userName, int clientSnapshot, byte[] clientHash, 
			out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert)
		{
			WebServiceStatus retVal = WebServiceStatus.RetryLater;

			try
			{
				if (clientVersion >= (int)AgentVersion.Version_3_3_3 || clientVersion == (int)AgentVersion.Version_3_3)
				{
					retVal = WebServiceStatus.Failed; /* Client is not supported (too old or too new) */

					serverSnapshot = 0;
					serverHash = null;
					policies = null;
					cert = null;
				}
				else
				{
					string publishConfig;
					retVal = GetDlpPolicy_(PolicyTypes.eEndPointPolicy, agentType, ((AgentVersion)clientVersion).ToString(), clientId, computerName,
						userName, REQUESTED_FEATURES_3_3_, clientSnapshot, clientHash, out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
				}
			}
			catch
			{ 
				serverSnapshot = 0;
				serverHash = null;
				policies = null;
				cert = null;
			}

			return retVal;
		}

		/// <summary>
		/// Request a policy for an agent of version 3.3. [Obsolete]
		/// </summary>
		public static WebServiceStatus GetMachinePolicyAuthenticated(int clientVersion, string clientId, string clientToken,
			AgentTypes agentType, string computerName, string userName, int clientSnapshot, byte[] clientHash,
			out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert)
		{
			WebServiceStatus retVal = WebServiceStatus.RetryLater;

			try
			{
				if (clientVersion >= (int)AgentVersion.Version_3_3_3)
				{
					retVal = WebServiceStatus.Failed; /* Client is not supported (too old or too new) */

					serverSnapshot = 0;
					serverHash = null;
					policies = null;
					cert = null;
				}
				else
				{
					string publishConfig;
					retVal = GetDlpPolicy_(PolicyTypes.eEndPointPolicy, agentType, ((AgentVersion)clientVersion).ToString(), clientId, computerName,
						userName, REQUESTED_FEATURES_3_3_, clientSnapshot, clientHash, out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
				}
			}
			catch
			{
				serverSnapshot = 0;
				serverHash = null;
				policies = null;
				cert = null;
			}

			return retVal;
		}

		/// <summary>
		/// Request a policy for agents of 3.3, 3.4.6. See contract for full description.
		/// </summary>
		public static WebServiceStatus GetUserPolicy(int clientVersion, string clientId, AgentTypes agentType, 
			string computerName, string userId, int clientSnapshot, byte[] clientHash, 
			out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert)
		{
			WebServiceStatus retVal = WebServiceStatus.RetryLater;

			try
			{
				if (clientVersion >= (int)AgentVersion.Version_3_3_3 || clientVersion == (int)AgentVersion.Version_3_3)
				{
					retVal = WebServiceStatus.Failed; /* Client is not supported (too old or too new) */

					serverSnapshot = 0;
					serverHash = null;
					policies = null;
					cert = null;
				}
				else
				{
					string publishConfig;
					retVal = GetDlpPolicy_(PolicyTypes.eUserPolicy, agentType, ((AgentVersion)clientVersion).ToString(), clientId, computerName,
						userId, REQUESTED_FEATURES_3_3_, clientSnapshot, clientHash, out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
				}
			}
			catch
			{ 
				serverSnapshot = 0;
				serverHash = null;
				policies = null;
				cert = null;
			}

			return retVal;
		}

		/// <summary>
		/// Request a policy for an agent of version 3.3. [Obsolete]
		/// </summary>
		public static WebServiceStatus GetUserPolicyAuthenticated(int clientVersion, string clientId, string clientToken, 
			string userId, string userToken, AgentTypes agentType, string computerName, string userName, int clientSnapshot, byte[] clientHash, 
			out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert)
		{
			WebServiceStatus retVal = WebServiceStatus.RetryLater;

			try
			{
				if (clientVersion >= (int)AgentVersion.Version_3_3_3)
				{
					retVal = WebServiceStatus.Failed; /* Client is not supported (too old or too new) */

					serverSnapshot = 0;
					serverHash = null;
					policies = null;
					cert = null;
				}
				else
				{
					string publishConfig;
					retVal = GetDlpPolicy_(PolicyTypes.eUserPolicy, agentType, ((AgentVersion)clientVersion).ToString(), clientId, computerName,
						userName, REQUESTED_FEATURES_3_3_, clientSnapshot, clientHash, out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
				}
			}
			catch
			{ 
				serverSnapshot = 0;
				serverHash = null;
				policies = null;
				cert = null;
			}

			return retVal;
		}

		/// <summary>
		/// Request the policy of agents of version 3.4.6 or higher.
		/// </summary>
		public static WebServiceStatus GetDLPMachinePolicy(AgentTypes agentType, string agentVersion,
			string agentId, string machineName, string userName, int agentSnapshot, byte[] agentHash, out int serverSnapshot,
			out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
		{
			WebServiceStatus retVal = WebServiceStatus.RetryLater;

			try
			{
				//Don't reject 3.3.3 agents just now
				string agentVersion2 = (agentVersion == "3") ? ((int)AgentVersion.Version_3_3_3).ToString() : agentVersion;

				retVal = GetDlpPolicy_(PolicyTypes.eEndPointPolicy, agentType, agentVersion2,
					agentId, machineName, userName, REQUESTED_FEATURES_3_4_6_, agentSnapshot, agentHash,
					out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
			}
			catch 
			{ 
				serverSnapshot = 0;
				serverHash = null;
				policies = null;
				cert = null;
				publishConfig = null;
			}
			
			return retVal;
		}

		/// <summary>
		/// Request the user-policy of agents of version 3.4.6 or higher.
		/// </summary>
		public static WebServiceStatus GetDLPUserPolicy(AgentTypes agentType, string agentVersion,
			string agentId, string machineName, string userName, int agentSnapshot, byte[] agentHash, out int serverSnapshot,
			out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
		{
			WebServiceStatus retVal = WebServiceStatus.RetryLater;

			try
			{
				//Don't reject 3.3.3 agents just now
				string agentVersion2 = (agentVersion == "3") ? ((int)AgentVersion.Version_3_3_3).ToString() : agentVersion;

				retVal = GetDlpPolicy_(PolicyTypes.eUserPolicy, agentType, agentVersion2, 
					agentId, machineName, userName, REQUESTED_FEATURES_3_4_6_, agentSnapshot, agentHash,
					out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
			}
			catch 
			{ 
				serverSnapshot = 0;
				serverHash = null;
				policies = null;
				cert = null;
				publishConfig = null;
			}
			
			return retVal;
		}

		/// <summary>
		/// The most generic web-service method to get a combined policy of agents.
		/// It allows for complete customization of request details.
		/// </summary>
		public static WebServiceStatus GetDLPPolicies(PolicyTypes policyType, AgentTypes agentType, string agentVersion,
			string endPointId, string endPointDisplayName, string userDisplayName, string[] requestedFeatures, int agentSnapshot, byte[] agentHash, out int serverSnapshot,
			out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
		{
			WebServiceStatus retVal = WebServiceStatus.RetryLater;

			try
			{
				retVal = GetDlpPolicy_(policyType, agentType, agentVersion,
					endPointId, endPointDisplayName, userDisplayName, requestedFeatures, agentSnapshot, agentHash,
					out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
			}
			catch 
			{ 
				serverSnapshot = 0;
				serverHash = null;
				policies = null;
				cert = null;
				publishConfig = null;
			}
			
			return retVal;
		}
		#endregion WebService API

		private static void UpdateConfig_()
		{
			/* First unlocked, rough check to see if all parameters are initialized */
			if (config_ != null)
			{
				return;
			}

			/* Second, more sturdy check, with locking, to see if there's work left to do, and what it is */
			lock (lock_)
			{
				IConfiguration config = null;
				try
				{
					if (config_ != null)
					{
						return;
					}

					/* Now load config to fetch Reporting */
					TracerFactory.Configure(Admin.App.ServerConstants.ManagementServerConstants.ServerConfigurationFile, true);
					config = WebServiceUtils.GetConfigurationFromAppSettings(APP_SETTINGS_CONFIG_KEY);
					tracer_ = (Tracer)config[ConfigItems.Tracer];
					agentActivator_ = (IAgentActivator)config[ConfigItems.AgentActivator];
					nameTransformer_ = (RegexSearchReplace)config[ConfigItems.MachineNameTransformer];
					domainManagerDataSource_ = (IDomainManagerDataSource)config[ConfigItems.DomainManagerDataSource];

					PolicyRequestHandler.UpdateConfiguration(config, 
						tracer_.CloneForSubComponent(typeof(PolicyRequestHandler)));

					tracer_.Info("Successfully initialized PolicyWebServiceLogic");
					config_ = config;
				}
        catch (Exception error)
        {
					if (tracer_ != null)
					{
					  tracer_.Fatal(error, "Failed to initialize PolicyWebServiceLogic");
					}

					if (config != null)
					{
						config.Dispose();
					}

					throw;
				}
			}
		}

		private static string TraceRequestArgs_(AgentTypes agentType, string agentVersionString,
				string agentId, string machineName, string userName)
		{
				return "Agent Type: " + agentType + ", Agent Version: " + agentVersionString + 
					", Agent Id: " + agentId + ", Machine Name: " + machineName + ", User Name: " + userName;
		}

		#endregion Static Members

		#region Auxiliary

		#region Data Members

		private static readonly string[] REQUESTED_FEATURES_3_4_6_ = 
			{"$$$discovery", 
			"$$$encryptor", 
			"$$$inspector", 
			"$$$protector", 
			"$$$agentprotector", 
			"$$$settings" };

		private static readonly string[] REQUESTED_FEATURES_3_3_ = 
			{"$$$encryptor",
			"$$$protector", 
			"$$$agentprotector", 
			"$$$settings" };

		#endregion Data Members

		#region Service Request Handling

		/// <summary>
		/// All requests (of any versions) are eventually handled by this method.
		/// </summary>
		private static WebServiceStatus GetDlpPolicy_(PolicyTypes policyType, AgentTypes agentType, string agentVersionString,
			string agentId, string machineName, string userName,
			string[] requestedFeatures, int agentSnapshot, byte[] agentHash, out int serverSnapshot,
			out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
		{
			using (TraceContextScope traceScope = new TraceContextScope())
			{
				traceScope.Add(USER_NAME_KEY, userName);
				traceScope.Add(USER_MACHINE_KEY, machineName);
				traceScope.Add(AGENT_ID_KEY, agentId);

				bool forUser;
				string identifier;

				cert = null;
				
				UpdateConfig_();

				/* Defaults: in case of failure */
				policies = null;
				serverHash = null;
				publishConfig = null;
				serverSnapshot = (int)config_[ConfigItems.PoliciesSnapshotInt32];

				if (config_.HasItem(ConfigItems.OverrideServiceBehavior))
				{
					return (WebServiceStatus)config_[ConfigItems.OverrideServiceBehavior];
				}
				
				/* Transform the agent and machine names */
				agentId = nameTransformer_.Replace(agentId);
				machineName = nameTransformer_.Replace(LdapUtils.ExtractEDirectoryTypeLessName(machineName));
				traceScope.Add(USER_MACHINE_KEY, machineName);
				traceScope.Add(AGENT_ID_KEY, agentId);

				string policyTypeString = policyType.ToString();
				string requestIdString = String.Format("{0} ({1})", agentId, userName);

				/* Convert policy type to internal, validate arguments */
				switch (policyType)
				{
					case PolicyTypes.eUserPolicy:
						forUser = false;
						identifier = userName;
						break;

					case PolicyTypes.eEndPointPolicy:
						forUser = true;
						identifier = agentId;
						break;

					default:
						tracer_.Warning("{0} policy request by {1} is denied (InvalidArgument) due to invalid policy type", policyTypeString, requestIdString);
						return WebServiceStatus.InvalidArgument;
				}

				if (null == agentId ||
					null == machineName ||
					(PolicyTypes.eUserPolicy == policyType && null == userName))
				{
					tracer_.Warning("{0} policy request by {1} is denied (InvalidArgument) due to null argument", policyTypeString, requestIdString);
					return WebServiceStatus.InvalidArgument;
				}
                
				try
				{
					tracer_.Info("Handling {0} policy request by {1}", policyTypeString, requestIdString);

					// Check if the policy service is enabled
					if (!IsPolicyServerEnabled_)
					{
						tracer_.Info("{0} policy request by {1} denied (Failed) since policy web-service is disabled", policyTypeString, requestIdString);
						return WebServiceStatus.Failed;
					}

					// Convert parameters from strings to enums.
					AgentVersion agentVersion = (AgentVersion)Enum.Parse(typeof(AgentVersion), agentVersionString);

					// Backward Compatibility Support for 'forceFIPSCompliance' - Caltavex 4.1 and below managements do not support FIPS - fail the request.
					if (agentVersion <= AgentVersion.Version_4_1 && Convert.ToBoolean(config_["forceFIPSCompliance"]))
					{
						tracer_.Info("Cannot serve policies to agents which are not FIPS compliant");
						return WebServiceStatus.Failed;
					}

					// Check seat limit
					if (!VerifyGlobalSeatLimit_(agentId, agentType, agentVersion, machineName))
					{
						tracer_.Warning("{0} policy request by {1} is denied (Unlicensed) due to global seat limit violation", policyTypeString, requestIdString);
						return WebServiceStatus.Unlicensed;
					}

					// Check if the given snapshot is up to date
					if (serverSnapshot == agentSnapshot)
					{
						tracer_.Info("Successfully handled {0} policy request by {1} (Success). Agent's policy is up to date (according to snapshot {2})",
							policyTypeString, requestIdString, serverSnapshot);
						return WebServiceStatus.Success;
					}
                    
					// Obtain requested policy security policy
					tracer_.Info("Snapshot provided by {0} ({1}) does not match the server's ({2})", requestIdString, agentSnapshot, serverSnapshot);
					IList<byte[]> policyBodies;
					IList<byte[]> policyBuffers;
					IList<PublishedPolicy> publishedPolicies;
					IDictionary<uint, int> policyIdToDistance;
					ApplicationFeatures featuresToApply;

					/* Obtain policy data */
					PolicyRequestHandler.GetPolicyData(identifier, forUser, agentType, agentVersion, requestedFeatures,
						out serverHash, out featuresToApply, out policyBodies, out policyBuffers, out publishedPolicies, out policyIdToDistance);

					/* Activate agent, update license information, shape policies accordingly. */
					var featuresToReturn = ActivateFeatures_(agentId, agentType, agentVersion, machineName, featuresToApply);

					/* Fix in case of Mobile Console specifically */
					if (agentType == AgentTypes.MobileConsole)
					{
						featuresToReturn |= ApplicationFeatures.FirstLayer | ApplicationFeatures.AgentProtection; 
					}

					publishConfig = ComputePublishConfig_(policyIdToDistance, featuresToReturn);

					/* HACK: add a hash of the requested features (via 64 bit) to
					 * make sure 3.1 clients get complete policies even if the serverhash is the dirty one.
					 */
					serverHash = HashAndComputeCombinedHashes_(serverHash, (ulong)featuresToReturn);
					
					/* Check if policy hash matches the given hash */
					if (ListUtils.Equals(serverHash, agentHash))
					{
						tracer_.Info("Successfully handled {0} policy request by {1} (Success). Agent's policy is up to date (according to policy hash)",
							policyTypeString, requestIdString);
						return WebServiceStatus.Success;
					}
					
					// Create buffer from policies
					policies = PolicyUtils.CreatePoliciesPublishBuffer(policyBuffers, policyBodies);
					tracer_.Info("Successfully handled {0} policy request by {1} (Success). Number of applied policies is {2}",
						policyTypeString, requestIdString, policyIdToDistance.Count);

					return WebServiceStatus.Success;
				}
				catch (Exception error)
				{
					tracer_.Error(error, "Failed to handle {0} policy request:{1} (RetryLater)", policyTypeString, TraceRequestArgs_(agentType, agentVersionString, agentId, machineName, userName));
					return WebServiceStatus.RetryLater;
				}
			}
		}

		#endregion Service Request Handling

		#region Agent Activation

		private static ApplicationFeatures ActivateFeatures_(string agentId, AgentTypes agentType, AgentVersion agentVersion,
			string machineName, ApplicationFeatures requested)
		{
			requested = DlpPolicyUtils.AdjustPolicyFeaturesByAgentInfo(agentType, agentVersion, requested);
			requested = DlpPolicyUtils.AdjustFeaturesToAgentCapabilities(agentType, agentVersion, requested);

			var granted = agentActivator_.ActivateAgent(agentId, agentType, agentVersion, machineName, requested);

			granted = DlpPolicyUtils.AdjustFeaturesToAgentCapabilities(agentType, agentVersion, granted);

			if ((requested & granted) != requested)
			{
				tracer_.Warning("Not all features requested by {0} {1} agent {2} were granted ({3} < {4})", agentVersion, agentType, agentId, granted, requested);
			}

			ApplicationFeatures ungranted = requested & (requested ^ granted);
			UpdateUngrantedFeatures_(agentId, agentType, ungranted);
			return granted;
		}

		private static void UpdateUngrantedFeatures_(string agentID, AgentTypes agentType, ApplicationFeatures ungrantedFeatures)
		{
			ApplicationFeatures currentUnlicensedFeatures = (ApplicationFeatures)((int)domainManagerDataSource_.GetClientInformation("UnlicensedFeatures", agentID));
			if (currentUnlicensedFeatures == ungrantedFeatures) 
			{
				return;
			}

			var client = new ClientInformation(agentID, agentType);
			
			if (agentType == AgentTypes.Standard || agentType == AgentTypes.MobileStandard)
			{
				client.AccessDefaultProperties();
			}
		
			client["UnlicensedFeatures"] = (int)ungrantedFeatures;
			client["EndpointStatus"] = ungrantedFeatures == ApplicationFeatures.None ? 
				(int)Caltavex.Common.Constants.AgentStatus.Paid : 
				(int)Caltavex.Common.Constants.AgentStatus.Unpaid;
			domainManagerDataSource_.UpdateClient(client);
		}

		#endregion Agent Activation

		#region Policy Utilities

		private static bool IsPolicyServerEnabled_
		{
			get
			{
				return (bool) config_[ConfigItems.PublishPolicyServerBoolean];
			}
		}

		private static bool VerifyGlobalSeatLimit_(string agentId, AgentTypes agentType, AgentVersion agentVersion, string machineName)
		{
			const ApplicationFeatures globalLicense = ApplicationFeatures.None | ApplicationFeatures.Licensing;
			var granted = agentActivator_.ActivateAgent(agentId, agentType, agentVersion, machineName, globalLicense);
			return ApplicationFeatures.None != (granted & globalLicense);

		}
		#endregion

		#region Utilities

		/// <summary>
		/// Because policy compare in new agents is done using AGENT -> SERVER,
		/// in order to check if the new agent is getting a full policy when it needs to,
		/// we need to calculate a hash over the relevant features it requested. Note that the policy
		/// serialization process is different in 3.1-3.3 clients, and there's an implicit assumption in
		/// the client side code that server side sorts the policy bodies in the same order as the agent does,
		/// e.g. by requested features.
		/// </summary>
		private static byte[] HashAndComputeCombinedHashes_(IEnumerable<byte> currentHash, ulong toHash)
		{
			var hash2 = BitConverter.GetBytes(toHash);
			var combined = new List<byte>(currentHash);
			combined.AddRange(hash2);
			return combined.ToArray();
		}

		/// <summary>
		/// On failures, returns null.
		/// </summary>
		private static string ComputePublishConfig_(IDictionary<uint, int> policyIdToDistance, ApplicationFeatures licensedFeatures)
		{
			IConfiguration installConfig = new ReadWriteMemoryConfiguration();

			installConfig.AcquireModificationLock();
			config_.AcquireReadLock();

			installConfig["clusterIdentifier"] = config_["clusterIdentifier"];

			config_.ReleaseReadLock();
			installConfig["policiesDistances"] = TextUtils.ConcatStrings(",", ";", policyIdToDistance.Keys.GetEnumerator(),
			                policyIdToDistance.Values.GetEnumerator());
            installConfig["licensedApplicationFeatures"] = licensedFeatures.ToString();

			return ConfigurationUtils.WriteToString(installConfig);
		}

		#endregion Utilities
		#endregion Auxiliary
	}
}
