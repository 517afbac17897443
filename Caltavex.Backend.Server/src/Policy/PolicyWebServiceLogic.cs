using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Security.Cryptography;
using System.Threading;



using Caltavex.Common;
using Caltavex.Common.Authentication;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Backend.Console.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using static Caltavex.Utils.TextUtils;
using PolicyConstants = Caltavex.Common.Domain.DirectoryObject;

namespace Caltavex.Backend.Server.Policy
{
    public static partial class PolicyWebServiceLogic
    {
        #region Constants

        public static class ConfigItems
        {
            public const string Tracer = "tracer";
            public const string ConnectionsLimitInt32 = "connectionsLimit";
            public const string AgentActivator = "AgentActivator";
            public const string PolicyDataSource = "policyDataSource";
            public const string PolicyAssocDataSource = "policyAssocDataSource";
            public const string DomainObjectResolver = "domainObjectResolver";
            public const string PublishPolicyServerBoolean = "publishPolicyServer";
            public const string PoliciesSnapshotInt32 = "policiesSnapshot";
            public const string PolicyPublishChainProvider = "policyPublishChainProvider";
            public const string CacheInvalidator = "cacheInvalidator";
            public const string PublishSettingsBoolean = "publishSettings";
            public const string HardDiskEncryptionEnabledBoolean = "hardDiskEncryptionEnabled";
            public const string MachineNameTransformer = "MachineNameTransformer";
            public const string OverrideServiceBehavior = "overrideWebServiceBehavior";
            public const string AuthenticationManager = "AuthenticationManager";
        }


        private const string APP_SETTINGS_CONFIG_KEY = "PolicyWebService_IConfiguration";

        // GetMachinePolicy, GetUserPolicy V3-V4
        private const int POLICY_DISTANCE_FROM_SELF = 0;
        private const int POLICY_DISTANCE_FROM_GROUP = 1;
        private const int POLICY_DISTANCE_FROM_CONTAINER = 2;
        private const int POLICY_DISTANCE_MAX = int.MaxValue;

        private const int POLICY_METADATA_CACHE_INVALIDATE_DELAY = 3 * 1000;//3 seconds
        private const int POLICY_METADATA_CACHE_MAX_INVALIDATE_ERRORS = 10;

        #endregion

        #region Static Members

        //Multi Thread synchronization
        private static readonly object lock_;

        //General
        private static Tracer tracer_;
        private static volatile IConfiguration config_;

        //Global seat limit
        private static IDomainObjectResolver domainObjectResolver_;
        private static IAgentActivator agentActivator_;
        private static IPolicyServerDataSource associationDataSource_;
        private static IPolicyDataSource policyDataSource_;

        //Policies Caching
        private static IDictionary<uint, DlpPolicy> policyMetadataCache_;//Underlying DS = policyDataSource_
        private static IdToPoliciesCache idsToPoliciesCache_; //Underlying DS = associationDataSource_
        private static PolicyEncodingCache policyEncodingCache_;

        //CacheInvalidator configuration
        private static ICacheInvalidator cacheInvalidator_;

        //Policy Association Cache
        private static AutoResetEvent idsToPoliciesCacheInvalidatorThreadEvent_;
        private static Thread idsToPoliciesCacheInvalidatorThread_;

        //Policy Meta Data Cache
        private static AutoResetEvent policyMetadataCacheInvalidatorThreadEvent_;
        private static Thread policyMetadataCacheInvalidatorThread_;

        //Policy publishing
        private static PolicyServerPublishChain publishChain_;

        //Machine name transformation
        private static ISearchReplace nameTransformer_;

        #endregion



        #region Constructor

        static PolicyWebServiceLogic()
        {
#if DEBUG
            lock_ = new object();
#else
            lock_ = new object();
#endif
            RSACryptoServiceProvider.UseMachineKeyStore = true;
        }

        #endregion


        #region WebService API

        public static WebServiceStatus GetMachinePolicy(int clientVersion, string clientId,
            AgentTypes agentType, string computerName, string userName,
            int clientSnapshot, byte[] clientHash,
            out int serverSnapshot, out byte[] serverHash,
            out byte[] policies, out byte[] cert)
        {
            WebServiceStatus retVal = WebServiceStatus.RetryLater;

            try
            {
                if (clientVersion >= (int)AgentVersion.CONTROL_ENFORCE_3S ||
                    clientVersion == (int)AgentVersion.CONTROL_4S)
                {
                    retVal = WebServiceStatus.Failed;
                    serverSnapshot = 0;
                    serverHash = policies = cert = null;
                    return retVal;
                }

                string publishConfig;

                retVal = GetDlpMachinePolicy_(agentType, ((AgentVersion)clientVersion).ToString(), clientId,
                    computerName, clientId, userName, clientSnapshot, clientHash,
                    out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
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


        public static WebServiceStatus GetMachinePolicyAuthenticated(int clientVersion, string clientId, string clientToken,
            AgentTypes agentType, string computerName, string userName,
            int clientSnapshot, byte[] clientHash,
            out int serverSnapshot, out byte[] serverHash,
            out byte[] policies, out byte[] cert)
        {
            WebServiceStatus retVal = WebServiceStatus.RetryLater;

            try
            {
                if (clientVersion >= (int)AgentVersion.CONTROL_ENFORCE_3S)
                {
                    retVal = WebServiceStatus.Failed;
                    serverSnapshot = 0;
                    serverHash = policies = cert = null;
                    return retVal;
                }

                if (!ValidateRegistration(clientId, clientToken))
                {
                    retVal = WebServiceStatus.MachineAuthenticationFailed;
                    serverSnapshot = 0;
                    serverHash = policies = cert = null;
                    return retVal;
                }

                string publishConfig;

                retVal = GetDlpMachinePolicy_(agentType, ((AgentVersion)clientVersion).ToString(), clientId,
                    computerName, clientId, userName, clientSnapshot, clientHash,
                    out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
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


        public static WebServiceStatus GetUserPolicy(int clientVersion, string clientId,
            AgentTypes agentType, string computerName, string userId,
            int clientSnapshot, byte[] clientHash,
            out int serverSnapshot, out byte[] serverHash,
            out byte[] policies, out byte[] cert)
        {
            WebServiceStatus retVal = WebServiceStatus.RetryLater;

            try
            {
                if (clientVersion >= (int)AgentVersion.CONTROL_ENFORCE_3S ||
                    clientVersion == (int)AgentVersion.CONTROL_4S)
                {
                    retVal = WebServiceStatus.Failed;
                    serverSnapshot = 0;
                    serverHash = policies = cert = null;
                    return retVal;
                }

                string publishConfig;

                retVal = GetDlpUserPolicy_(agentType, ((AgentVersion)clientVersion).ToString(), clientId,
                    computerName, userId, userId, clientSnapshot, clientHash,
                    out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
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

        public static WebServiceStatus GetUserPolicyAuthenticated(int clientVersion, string clientId, string clientToken,
            string userId, string userToken,
            AgentTypes agentType, string computerName, string userName,
            int clientSnapshot, byte[] clientHash,
            out int serverSnapshot, out byte[] serverHash,
            out byte[] policies, out byte[] cert)
        {
            WebServiceStatus retVal = WebServiceStatus.RetryLater;

            try
            {
                if (clientVersion >= (int)AgentVersion.CONTROL_ENFORCE_3S)
                {
                    retVal = WebServiceStatus.Failed;
                    serverSnapshot = 0;
                    serverHash = policies = cert = null;
                    return retVal;
                }

                if (!ValidateRegistration(clientId, clientToken))
                {
                    retVal = WebServiceStatus.MachineAuthenticationFailed;
                    serverSnapshot = 0;
                    serverHash = policies = cert = null;
                    return retVal;
                }

                string publishConfig;

                retVal = GetDlpUserPolicy_(agentType, ((AgentVersion)clientVersion).ToString(), clientId,
                    computerName, userName, userName, clientSnapshot, clientHash,
                    out serverSnapshot, out serverHash, out policies, out cert, out publishConfig);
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
        /// V5 API
        /// </summary>
        /// <param name="agentVersion">Version of requesting agent</param>
        /// <param name="agentId">Requesting agent's Id</param>
        /// <param name="agentAuthId">Requesting agent's Auth Id</param>
        /// <param name="agentAuthToken">Requesting agent's Auth Token</param>
        /// <param name="machineName">The name of the HLP computer</param>
        /// <param name="userId">The Id of the logged in user</param>
        /// <param name="userName">The name of the logged in user</param>
        /// <param name="agentSnapshot">The snapshot of the agent</param>
        /// <param name="agentHash">The hash of the agent</param>
        /// <param name="serverSnapshot">The current snapshot of the server</param>
        /// <param name="serverHash">The hash of the server policies</param>
        /// <param name="policies">The policies (if any were changed)</param>
        /// <param name="cert">X509Certificate2 for DLP Secure Removable storage</param>
        /// <returns></returns>
        public static WebServiceStatus GetDLPMachinePolicy(AgentTypes agentType, string agentVersion,
            string agentId, string agentAuthId, string agentAuthToken,
            string machineName,
            string userId, string userName,
            int agentSnapshot, byte[] agentHash,
            out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert,out string publishConfig)
        {
            WebServiceStatus retVal = WebServiceStatus.RetryLater;

            try
            {
                string version = agentVersion == ((int)AgentVersion.CONTROL_4S).ToString() ? ((int)AgentVersion.CONTROL_ENFORCE_3S).ToString() : agentVersion;

                retVal = GetDlpMachinePolicy_(agentType, version,
                    agentId, machineName,
                    userId, userName,
                    agentSnapshot, agentHash,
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
        /// V5 API
        /// </summary>
        /// <param name="agentVersion">Version of requesting agent</param>
        /// <param name="agentId">Requesting agent's Id</param>
        /// <param name="agentAuthId">Requesting agent's Auth Id</param>
        /// <param name="agentAuthToken">Requesting agent's Auth Token</param>
        /// <param name="machineName">The name of the HLP computer</param>
        /// <param name="userId">The Id of the logged in user</param>
        /// <param name="userAuthId">The Auth Id of the logged in user</param>
        /// <param name="userAuthToken">The Auth Token of the logged in user</param>
        /// <param name="userName">The name of the logged in user</param>
        /// <param name="agentSnapshot">The snapshot of the agent</param>
        /// <param name="agentHash">The hash of the agent</param>
        /// <param name="serverSnapshot">The current snapshot of the server</param>
        /// <param name="serverHash">The hash of the server policies</param>
        /// <param name="policies">The policies (if any were changed)</param>
        /// <param name="cert">X509Certificate2 for DLP Secure Removable storage</param>
        /// <returns></returns>
        public static WebServiceStatus GetDLPUserPolicy(AgentTypes agentType, string agentVersion,
            string agentId, string agentAuthId, string agentAuthToken,
            string machineName,
            string userId, string userAuthId, string userAuthToken, string userName,
            int agentSnapshot, byte[] agentHash,
            out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
        {
            WebServiceStatus retVal = WebServiceStatus.RetryLater;

            try
            {
                string version = agentVersion == ((int)AgentVersion.CONTROL_4S).ToString() ? ((int)AgentVersion.CONTROL_ENFORCE_3S).ToString() : agentVersion;
                retVal = GetDlpUserPolicy_(agentType, version,
                    agentId, machineName,
                    userId, userName,
                    agentSnapshot, agentHash,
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


        #endregion

        #region Policy

        private static void UpdateConfig_()
        {
            if (config_ != null)
            {
                return;
            }

            lock (lock_)
            {
                if (config_ != null)
                {
                    return;
                }

                IConfiguration config = null;
                try
                {
                    config = WebServiceUtils.GetConfigurationFromAppSettings(APP_SETTINGS_CONFIG_KEY);

                    //General
                    tracer_ = (Tracer) config[ConfigItems.Tracer];

                    //Global seat limit
                    domainObjectResolver_ = (IDomainObjectResolver)config[ConfigItems.DomainObjectResolver];
                    agentActivator_ = (IAgentActivator) config[ConfigItems.AgentActivator];
                    associationDataSource_ = (IPolicyServerDataSource)config[ConfigItems.PolicyAssocDataSource];

                    //Machine name transformation
                    nameTransformer_ = (ISearchReplace)config[ConfigItems.MachineNameTransformer];

                    //Policies caching and associations caching
                    idsToPoliciesCache_ = null;
                    PopulateIdsToPoliciesCache_();

                    //Initializing the ids to policies map
                    if (idsToPoliciesCacheInvalidatorThread_ == null)
                    {
                        if (idsToPoliciesCacheInvalidatorThreadEvent_ == null)
                        {
                            idsToPoliciesCacheInvalidatorThreadEvent_ = new AutoResetEvent(false);
                        }
                        idsToPoliciesCacheInvalidatorThread_ = new Thread(InvalidateIdsToPoliciesCache_);
                        idsToPoliciesCacheInvalidatorThread_.IsBackground = true;
                        idsToPoliciesCacheInvalidatorThread_.Name = "IdToPoliciesCache Invalidator Thread";   //for debugging
                        idsToPoliciesCacheInvalidatorThread_.Start();
                    }

                    //CacheInvalidator configuration
                    cacheInvalidator_ = (ICacheInvalidator)config[ConfigItems.CacheInvalidator];
                    cacheInvalidator_.InvalidatePolicy += InvalidateCachedPolicy_;
                    cacheInvalidator_.InvalidateAllPolicies += InvalidateAllCachedPolicies_;
                    cacheInvalidator_.InvalidateAllPolicyAssociations += InvalidateAllCachedAssociations_;
                    cacheInvalidator_.InvalidatePolicyMetadata += InvalidatePolicyMetadata_;
                    cacheInvalidator_.InvalidateAllPoliciesByFeature += InvalidateAllPoliciesByFeature_;

                    //Policy meta data cache
                    policyDataSource_ = (IPolicyDataSource)config[ConfigItems.PolicyDataSource];   //CAUTION: policyDataSource_ has to initialized before the policyMetadataCache_ and PolicyPublishChain_.IPolicyDataSource is used by these members.
                    BuildPolicyMetadataCache_();

                    if (policyMetadataCacheInvalidatorThread_ == null)
                    {
                        if (policyMetadataCacheInvalidatorThreadEvent_ == null)
                        {
                            policyMetadataCacheInvalidatorThreadEvent_ = new AutoResetEvent(false);
                        }
                        policyMetadataCacheInvalidatorThread_ = new Thread(InvalidatePolicyMetadataCache_);
                        policyMetadataCacheInvalidatorThread_.IsBackground = true;
                        policyMetadataCacheInvalidatorThread_.Name = "PolicyMetadataCache Invalidator Thread";   //for debugging
                        policyMetadataCacheInvalidatorThread_.Start();
                    }

                    //Policy publishing
                    IPublishChainProvider publishChainProvider;
                    publishChainProvider = (IPublishChainProvider)config[ConfigItems.PolicyPublishChainProvider];
                    publishChain_ = new PolicyServerPublishChain(tracer_.Clone(typeof(PolicyServerPublishChain).Name), publishChainProvider, policyDataSource_);

                    //Policy encoding cache
                    policyEncodingCache_ = new PolicyEncodingCache(tracer_.Clone(typeof(PolicyEncodingCache).Name));

                    //Done
                    tracer_.Info("Successfully initialized PolicyWebServiceLogic");
                    config_ = config;
                }
                catch (Exception e)
                {
                    if (tracer_ != null)
                    {
                        tracer_.Fatal(e, "Failed to initialize PolicyWebServiceLogic");
                    }
                    if (config != null)
                    {
                        config.Dispose();
                    }
                    throw;
                }
            }
        }


        /// <summary>
        /// V3-V4 API
        /// </summary>
        /// <returns>Success, Failure or Operator error</returns>
        private static WebServiceStatus GetDlpMachinePolicy_(AgentTypes agentType, string agentVersion,
            string agentId, string machineName, string userId, string userName,
            int agentSnapshot, byte[] agentHash,
            out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
        {
            cert = null;

            var retVal = HandleDlpPolicyRequest_( agentType, agentVersion, agentId,
                machineName,	//hlp
                userId, userName,
                agentSnapshot, agentHash,
                out serverSnapshot, out serverHash, out policies, true, out publishConfig);

            return retVal;
        }


        /// <summary>
        /// V3-V4 API
        /// </summary>
        /// <returns>Success, Failure or Operator error</returns>
        private static WebServiceStatus GetDlpUserPolicy_(AgentTypes agentType, string agentVersion,
            string agentId, string machineName, string userId, string userName,
            int agentSnapshot, byte[] agentHash,
            out int serverSnapshot, out byte[] serverHash, out byte[] policies, out byte[] cert, out string publishConfig)
        {
            cert = null;

            var retVal = HandleDlpPolicyRequest_(agentType, agentVersion, agentId,
                machineName,
                userId, userName,
                agentSnapshot, agentHash,
                out serverSnapshot, out serverHash, out policies, false, out publishConfig);

            return retVal;
        }


        /// <summary>
        /// Each policy has an associated distance. The lower the distance, the higher
        /// the policy priority.
		/// 
        /// The way we compute the applied policies is by simply loading all of the policies
        /// into a map of Id by distance. If a policy (ID) already exists in the map, then we
        /// overwrite it's distance with whatever was given at this level.
        /// So machine policies override group policies, etc.
		/// 
        ///  [agent] - [policyserver]
        ///    gets policies (machine or user)
        ///    get distance 0 policies
        ///    foreach level above (including machine - distance is 1, then group - 2 distances, and so on):
        ///      load policies
        ///      add them to the priority map --> if the Id (of the policy) already found in the map, then we override it
        ///  
        /// This is all done synchronized with respect to the policies so that safety and
        /// consistency are guaranteed, i.e., it is guaranteed when building a response that
        /// a policy was not halfway through update.
		/// 
        /// If the request is for a machine policy, then the apply CID parameter is the computer
        /// distinguished name, otherwise the CID is the user's distinguished name. A null value
        /// for either one means no computer or no user respectively, in which case the corresponding
        /// policy level is discarded (can only happend for the V3 API).
        /// 
        /// </summary>
        /// <param name="agentType">The type of the agent/machine</param>
        /// <param name="agentVersionString">The version of the agent</param>
        /// <param name="agentId">Id of the agent requesting the policy</param>
        /// <param name="machineName">Relevant machine name</param>
        /// <param name="userId">User Id</param>
        /// <param name="userName">User name</param>
        /// <param name="agentSnapshot">Snapshot of the agent</param>
        /// <param name="agentHash">Hash of the agent</param>
        /// <param name="serverSnapshot">Snapshot of the server</param>
        /// <param name="serverHash">Hash of the server</param>
        /// <param name="policies">The new policy list</param>
        /// <param name="getMachinePolicy">whether a machine or a user policy is being requested</param>
        /// <param name="publishConfig">The serialized AgentConfiguration object</param>
        /// <returns>Success, Failure or Operator error</returns>
        private static WebServiceStatus HandleDlpPolicyRequest_(AgentTypes agentType,
            string agentVersionString, string agentId, string machineName,
            string userId, string userName,
            int agentSnapshot, byte[] agentHash,
            out int serverSnapshot, out byte[] serverHash, out byte[] policies,
            bool getMachinePolicy, out string publishConfig)
        {
            UpdateConfig_();

            policies = null;
            serverHash = null;
            publishConfig = null;

            // Set the current server snapshot
            serverSnapshot = (int)config_[ConfigItems.PoliciesSnapshotInt32];

            if(config_.HasItem(ConfigItems.OverrideServiceBehavior))
                return ((WebServiceStatus) config_[ConfigItems.OverrideServiceBehavior]);

            agentId = nameTransformer_.Replace(agentId);
            var machinLdapName = LdapUtils.ExtractEDirectoryTypeLessName(machineName);
            machineName = nameTransformer_.Replace(machinLdapName);

            PolicyTypes policyType;
            string principal;

            if (getMachinePolicy)
            {
                policyType = PolicyTypes.PT_MACHINE;
                principal = agentId;	//identity = machine name
            }
            else
            {
                policyType = PolicyTypes.PT_USER;
                principal = userId;	//identity = user name
            }
            string policyTypeString = policyType.ToString();

            string requestorString = string.Format("{0} ({1})", agentId, userName);

            if (agentId == null || machineName == null || policyType == PolicyTypes.PT_USER && userName == null)
            {
                tracer_.Warning("{0} policy request by {1} is denied (InvalidArgument) due to null argument",
                    policyTypeString, requestorString);

                return WebServiceStatus.InvalidArgument;
            }

            try
            {
                tracer_.Info("Handling {0} policy request by {1}", policyTypeString, requestorString);

                var agentVersion = (AgentVersion)Enum.Parse(typeof(AgentVersion), agentVersionString);
	            				
                // Verify that we don't cross the global seat limit
                if (!VerifyGlobalSeatLimit_(agentId, agentType, agentVersion, machineName))
                {
                    tracer_.Warning("{0} policy request by {1} is denied (Unlicensed) due to global seat limit violation",
                        policyTypeString, requestorString);

                    return WebServiceStatus.Unlicensed;
                }

                // Verify that the policy server is enabled.
                // This check is only performed after the check to the plm as some plm's may wish to return a seat limit
                // status and not a general failed status in such situation
                if (!IsPolicyServerEnabled_)
                {
	                tracer_.Info("{0} policy request by {1} denied (Failed) since policy web-service is disabled", policyTypeString, requestorString);
	                return WebServiceStatus.Failed;
                }

                // Verify that the snapshot has changed
                if (serverSnapshot == agentSnapshot)	//The snapshot are identical, so the policies must be identical
                {
                    tracer_.Info("Successfully handled {0} policy request by {1} (Success). Agent's policy is up to date (according to snapshot {2})",
                        policyTypeString, requestorString, serverSnapshot);

                    return WebServiceStatus.Success;
                }

                //Verify that we don't serve FIPS incompatible agents
                if (agentVersion <= AgentVersion.Ver3_5_1 && Convert.ToBoolean(config_["forceFIPSCompliance"]))
                {
                    tracer_.Info("Cannot serve policies to agents which are not FIPS compliant");
                    return WebServiceStatus.Failed;
                }

                tracer_.Info("Snapshot provided by {0} ({1}) does not match the server's ({2})",
                    requestorString, agentSnapshot, serverSnapshot);

                // Load the policies
                List<uint> policyIds;
                List<int> policyDistances;
                if (!GetIdsAndDistancesOfPoliciesAssociatedWithPrincipal_(principal, getMachinePolicy, out policyIds, out policyDistances))
                {
                    tracer_.Error("Failed to handle {0} policy request:{1} (RetryLater)", policyTypeString,
                        TraceRequestArgs_(agentType, agentVersionString, agentId, machineName, userId, userName));
                    return WebServiceStatus.RetryLater;
                }

                // Compute the policies to apply

                // Get the policies to apply
                IList policyOriginsByOrder = new ArrayList(policyIds.Count);
                IList policyIdsByOrder = new ArrayList(policyIds.Count);
                var encoder = PolicyEncoder.GetEncoder(policyEncodingCache_, publishChain_, config_, agentType, agentVersion, getMachinePolicy, policyIds.ToArray(), policyDistances.ToArray());

                ApplicationFeatures inclusionRankMask;
                policyEncodingCache_.GetPolicyData(encoder, null, policyIdsByOrder, policyOriginsByOrder, out serverHash, out inclusionRankMask);

                // Activate the features (global seat limit, etc)
                var activatedFeatures = ActivateFeatures_(agentId, agentType, agentVersion, machineName, inclusionRankMask);

                if (agentType == AgentTypes.Scout)
                    activatedFeatures |= ApplicationFeatures.ScoutDifferentialBackup | ApplicationFeatures.ScoutDriversBackup;

                // Generate the publish config
                // NOTE: Since we return a policy now (the publish config part) then we need to update the server hash!
                publishConfig = ComputePublishConfig_(encoder.PoliciesToEncode, activatedFeatures);

                // Update the hash to also store the policy enforcement distances (and activated features)
                serverHash = HashAndComputeCombinedHashes_(serverHash, (ulong) activatedFeatures);

                // If the hash is identical, there is no need to return the policies
                if (ListUtils.Equals(serverHash, agentHash))
                {
                    tracer_.Info("Successfully handled {0} policy request by {1} (Success). Agent's policy is up to date (according to policy hash)",
                                            policyTypeString, requestorString);
                    return WebServiceStatus.Success;
                }

                policies = PolicyUtils.CreatePoliciesPublishBuffer(policyOriginsByOrder, policyIdsByOrder);
                tracer_.Info("Successfully handled {0} policy request by {1} (Success). Number of applied policies is {2}",
                                        policyTypeString, requestorString, encoder.PoliciesToEncode.Count);
                return WebServiceStatus.Success;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to handle {0} policy request:{1} (RetryLater)", policyTypeString,
                    TraceRequestArgs_(agentType, agentVersionString, agentId, machineName, userId, userName));
                return WebServiceStatus.RetryLater;
            }
        }


        /// <summary>
        /// Whether the agent's id, transformed as at its registration, and its token match the
        /// machine's registration.
        /// </summary>
        internal static bool ValidateRegistration(string agentId, string agentToken)
        {
            UpdateConfig_();
            return agentId != null && ((IAuthenticationManager)config_[ConfigItems.AuthenticationManager]).ValidateRegistration(
                nameTransformer_.Replace(agentId), agentToken, AuthenticatorType.Machine);
        }

        private static string TraceRequestArgs_(AgentTypes agentType, string agentVersionString, string agentId, string machineName, string userId, string userName)
        {
            return string.Format("Agent Type: {0}, Agent Version: {1}, Agent Id: {2}, Machine Name: {3}, User Id: {4}, User Name: {5}", agentType.ToString(), agentVersionString, agentId, machineName, userId, userName);
        }

        /// <summary>
        /// Verify that the agent can be activated for the requested features, adjust features based on agent type and version.
        /// </summary>
        private static ApplicationFeatures ActivateFeatures_(string agentId, AgentTypes agentType, AgentVersion agentVersion, string machineName, ApplicationFeatures requested)
        {
	        requested = DlpPolicyUtils.AdjustPolicyFeaturesByAgentInfo(agentType, agentVersion, requested);

        	requested = DlpPolicyUtils.AdjustFeaturesToAgentCapabilities(agentType, agentVersion, requested);

            // Get the operative features based on the license
            var operative = agentActivator_.ActivateAgent(agentId, agentType, agentVersion, machineName, requested);

            // Adjust the (operative) features based on the agent version
            operative = DlpPolicyUtils.AdjustFeaturesToAgentCapabilities(agentType, agentVersion, operative);

            if ((requested & operative) != requested)
            {
                tracer_.Warning("Not all features requested by {0} {1} agent {2} were granted ({3} < {4})",
                                agentVersion, agentType, agentId, operative, requested);
            }

            return operative;
        }

        private static byte[] HashAndComputeCombinedHashes_(IEnumerable<byte> currentHash, ulong toHash)
        {
            var toHashBytes = BitConverter.GetBytes((ulong)toHash);

            var result = new List<byte>(currentHash);

            result.AddRange(toHashBytes);
            
            return result.ToArray();
        }

        private static string ComputePublishConfig_(IDictionary<uint, int> policyIdToDistance, ApplicationFeatures licensedFeatures)
        {
        	var config = new ReadWriteMemoryConfiguration();
        	config.AcquireModificationLock();

        	config_.AcquireReadLock();
        	{
        		config["clusterIdentifier"] = config_["clusterIdentifier"];
        	}
        	config_.ReleaseReadLock();


            //set the policies distances
            config["policiesDistances"] =
            	TextUtils.ConcatStrings(",", ";", policyIdToDistance.Keys.GetEnumerator(),
                                        policyIdToDistance.Values.GetEnumerator());

            //Set the app features
            config["licensedApplicationFeatures"] = licensedFeatures.ToString();

			return ConfigurationUtils.WriteToString(config);
        }

        #endregion

        #region Helper Methods

        //Configuration properties

		private static bool IsPolicyServerEnabled_
        {
            get { return (bool)config_[ConfigItems.PublishPolicyServerBoolean]; }
        }

        //Global seat limit

        private static bool VerifyGlobalSeatLimit_(string agentId, AgentTypes agentType, AgentVersion agentVersion, string machineName)
        {
            return (0x1L & (long)agentActivator_.ActivateAgent(agentId, agentType, agentVersion, machineName, ApplicationFeatures.VerifyAgentActivation)) != 0;
        }


        //Loading policies

        /// <summary>
        /// Note that a null policy ID means there is no object at that scope (for V3 API calls)
        /// </summary>
        /// <param name="policyIdToDistance"></param>
        /// <param name="policyDistance"></param>
        /// <param name="policyIds"></param>
        /// <param name="requiredPolicyOptions"></param>
        /// <param name="policyMetadataCache"></param>
        private static void AddAppliedPolicies_(IDictionary<uint, int> policyIdToDistance, int policyDistance,
            List<uint> policyIds,
            PolicyOptions requiredPolicyOptions,
            IDictionary<uint, DlpPolicy> policyMetadataCache)
        {
            DlpPolicy currentPolicyMetadata;

            // Walk all of the loaded policies and add (or change their) distances
            foreach (uint policyId in policyIds)
            {
                if (!policyMetadataCache.TryGetValue(policyId, out currentPolicyMetadata))
                {
                    tracer_.Info("PolicyId: {0} is not stored in the cache and was not added to the vector.", policyId);
                    continue;   //Ignore the policy
                }

                if (currentPolicyMetadata.Options == (PolicyOptions.Device | PolicyOptions.User) ||
                    currentPolicyMetadata.Options == requiredPolicyOptions)
                {
                    // Either add it (since we don't have it) or update its distance (if the current distance is lower)
                    if (!policyIdToDistance.ContainsKey(policyId) || policyIdToDistance[policyId] > policyDistance)
                    {
                        policyIdToDistance[policyId] = policyDistance;
                    }
                }
                else
                {
                    tracer_.Info("PolicyId: {0} whose policy options are {1} did not conform to the specified policy options {2} and was not added to the vector.",
                                policyId, currentPolicyMetadata.Options, requiredPolicyOptions);
                }
            }
        }

        private static bool GetIdsAndDistancesOfPoliciesAssociatedWithPrincipal_(string principal, bool isComputer,
            out List<uint> sortedPolicyIds, out List<int> distances)
        {
            sortedPolicyIds = null;
            distances = null;

            // Grab the references from the cache (so that they won't switch)
            IdToPoliciesCache idsToPoliciesCache = null;
            Interlocked.Exchange(ref idsToPoliciesCache, idsToPoliciesCache_);

            if (idsToPoliciesCache == null)	//This should never happen
            {
                return false;
            }

            var policyMetadataCache = GetPolicyMetadataCache_();
            if (policyMetadataCache == null)	//Insure that there's at least an empty cache: "ids to policies" contains policy IDs that are not represented by "policies metadata"
            {
                return false;
            }

            // Get the principal ids to start with
            uint principalId;
            uint[] domainObjectIds;
            uint[] domainObjectTypes;
            uint[] containerIds;
            if (isComputer)
            {
                principalId = domainObjectResolver_.GetDomainInfoForComputer(principal, out domainObjectIds, out domainObjectTypes, out containerIds);
            }
            else
            {
                principalId = domainObjectResolver_.GetDomainInfoForUser(principal, out domainObjectIds, out domainObjectTypes, out containerIds);
            }

            //Initialize the policy ids to distances dictionary
            IDictionary<uint, int> policyIdToDistance = new Dictionary<uint, int>();

            //For username "" and machine name ":" if uil.set is empty in eTrust Admin on Admin DB (Do not overwrite 
            // user/machine configuration after logging in eTrust Admin) the agent will still need to be able to download
            // the encryption related configurations.

            PolicyOptions requiredPolicyOptions = isComputer ? PolicyOptions.Device : PolicyOptions.User;

            var encryptionConfigIds = new List<uint>(2);
            encryptionConfigIds.Add((uint)PolicyContainerIds.NullGroupId);
            encryptionConfigIds.Add((uint)PolicyContainerIds.NullUserId);
            AddAppliedPolicies_(policyIdToDistance, POLICY_DISTANCE_MAX, encryptionConfigIds, requiredPolicyOptions, policyMetadataCache);

            // Collect the machine/user policies (apply to self)
            DirectoryObject.ObjectType objectType = isComputer ? DirectoryObject.ObjectType.Computer : DirectoryObject.ObjectType.User;
            var selfPoliciesValue = idsToPoliciesCache[principalId, (uint)objectType];
            if (selfPoliciesValue != null)
            {
                AddAppliedPolicies_(policyIdToDistance, POLICY_DISTANCE_FROM_SELF, selfPoliciesValue.GetPolicies(), requiredPolicyOptions, policyMetadataCache);
            }

            // Collect the groups and their policies
            tracer_.Debug("The user/computer is a member of the following groups: [{0}]",
                TextUtils.ConcatStrings(",", containerIds));

            IdToPoliciesCacheValue groupPoliciesValue;
            foreach (uint groupId in containerIds)
            {
                groupPoliciesValue = idsToPoliciesCache[groupId, (Int32)PolicyConstants.ObjectType.Group];
                if (groupPoliciesValue != null)
                {
                    AddAppliedPolicies_(policyIdToDistance, POLICY_DISTANCE_FROM_GROUP, groupPoliciesValue.GetPolicies(),
                        requiredPolicyOptions, policyMetadataCache);
                }
            }

            // ...and eventually compute the distance to any OU/Domain
            tracer_.Debug("The user/computer is a member of the following path (ids, types): [{0}], [{1}]",
                TextUtils.ConcatStrings(",", domainObjectIds),
                TextUtils.ConcatStrings(",", domainObjectTypes));

            for (int index = 0; index < domainObjectIds.Length; index++)
            {
                var containerPoliciesValue = idsToPoliciesCache[domainObjectIds[index], domainObjectTypes[index]];
                if (containerPoliciesValue != null)
                {
                    int policyDistance = POLICY_DISTANCE_FROM_CONTAINER + index;
                    AddAppliedPolicies_(policyIdToDistance, policyDistance, containerPoliciesValue.GetPolicies(),
                        requiredPolicyOptions, policyMetadataCache);
                }
            }

            // And finally convert the dictionary into two list all while sorting the data
            sortedPolicyIds = new List<uint>(policyIdToDistance.Keys);
            sortedPolicyIds.Sort();

            distances = sortedPolicyIds.ConvertAll(delegate(uint id) { return policyIdToDistance[id]; });

            return true;
        }


        [System.Diagnostics.Conditional("Debug")]
        private static void DebugPrintIds_(ICollection<uint> policyIds, string principal)
        {
            if (policyIds.Count == 0)
            {
                tracer_.Debug("0 policies are associated with: {0}", principal);
                return;
            }
            IEnumerator<uint> enumerator = policyIds.GetEnumerator();

            enumerator.MoveNext();

            var generatedIds = new System.Text.StringBuilder(enumerator.Current.ToString());

            while (enumerator.MoveNext())
            {
                generatedIds.AppendFormat(", {0}", enumerator.Current);
            }

            tracer_.Debug("The following policies are associated with {0}: {1}", principal, generatedIds.ToString());
        }



        /// <summary>
        /// 
        /// </summary>
        /// <returns>The policy metadata</returns>
        private static IDictionary<uint, DlpPolicy> GetPolicyMetadataCache_()
        {
            IDictionary<uint, DlpPolicy> policyMetadataCache = null;

            Interlocked.Exchange(ref policyMetadataCache, policyMetadataCache_);

            return policyMetadataCache;
        }

        private static void InvalidateAllPoliciesByFeature_(string[] features)
        {
            IDictionary<uint, DlpPolicy> policyMetadataCache = null;

            Interlocked.Exchange(ref policyMetadataCache, policyMetadataCache_);

            if (policyMetadataCache == null)
            {
                return;
            }

            var policies = new List<DlpPolicy>(policyMetadataCache.Values);

            // Find the policies that hold any of the affected features
            var affectedPolicies = policies.FindAll(delegate(DlpPolicy policy)
            {
                foreach (var feature in features)
                {
                    if (policy.HasBody(feature))
                        return true;
                }
                return false;
            });
            policyEncodingCache_.Invalidate(affectedPolicies.ConvertAll(delegate(DlpPolicy from) { return Convert.ToUInt32(from.Id); }));					//DS update: invalidate the encoded policies

        }

        private static void InvalidateCachedPolicy_(uint policyId)
        {
			policyEncodingCache_.Invalidate(new uint[] { policyId });					//DS update: invalidate the encoded policies
        }

        private static void InvalidateAllCachedPolicies_()
        {
			policyEncodingCache_.Invalidate();					//DS: update the encoded policies
        }

        private static void InvalidateAllCachedAssociations_()
        {
            tracer_.Info("Signalling {0}", idsToPoliciesCacheInvalidatorThread_.Name);
            if (!idsToPoliciesCacheInvalidatorThreadEvent_.Set())
            {
                tracer_.Warning("Signalling {0} failed", idsToPoliciesCacheInvalidatorThread_.Name);
            }
        }

        private static void InvalidatePolicyMetadata_()
        {
            tracer_.Info("Signalling {0}", policyMetadataCacheInvalidatorThread_.Name);
            if (!policyMetadataCacheInvalidatorThreadEvent_.Set())
            {
                tracer_.Warning("Signalling {0} failed", policyMetadataCacheInvalidatorThread_.Name);
            }
        }

        #endregion


		#region Policies Caching

		private static void PopulateIdsToPoliciesCache_()
		{
			var cache = new IdToPoliciesCache();

			DataTable associations = associationDataSource_.GetAllAssociations();

			foreach (DataRow row in associations.Rows)
			{
				cache.Add(
					Convert.ToUInt32(row["EntityId"]),
					Convert.ToUInt32(row["EntityType"]),
					Convert.ToUInt32(row["PolicyId"]));
			}

			cache.SetReadOnly();
			Interlocked.Exchange(ref idsToPoliciesCache_, cache);	//Hot swap to the new cache
		}

		private static void InvalidateIdsToPoliciesCache_()
		{
            tracer_.Info("{0} was started.", Thread.CurrentThread.Name);

			// Start polling
			while (true)
			{
				try
				{
					tracer_.Debug("{0} waits for a signal from the cache invalidator.", Thread.CurrentThread.Name);
					idsToPoliciesCacheInvalidatorThreadEvent_.WaitOne();

					tracer_.Debug("{0} will update _idsToPoliciesCache.", Thread.CurrentThread.Name);
					PopulateIdsToPoliciesCache_();

					tracer_.Debug("{0} has updated _idsToPoliciesCache.", Thread.CurrentThread.Name);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "An error happened in {0}.", Thread.CurrentThread.Name);
					// Catch any exceptions to keep the polling mechanism
				}
			}

		}

		private static void InvalidatePolicyMetadataCache_()
        {
            tracer_.Info("{0} was started.", Thread.CurrentThread.Name);

            int PolicyMetadataUpdateTriesCounter = 0;
			// Start polling
			while (true)
			{
				try
				{
					tracer_.Debug("{0} waits for a signal from the cache invalidator.", Thread.CurrentThread.Name);
					policyMetadataCacheInvalidatorThreadEvent_.WaitOne();

					tracer_.Debug("{0} will update _policyMetadataCache.", Thread.CurrentThread.Name);
					BuildPolicyMetadataCache_();
                    PolicyMetadataUpdateTriesCounter = 0;
					tracer_.Debug("{0} has updated _policyMetadataCache.", Thread.CurrentThread.Name);
				}
                catch (SOperationAbortedException exception)
                {
                    PolicyMetadataUpdateTriesCounter += 1;
                    if (exception.Error == Errors.EssentialDataSource)
                        tracer_.Error(exception, "{0} Failed to load policies metadata due to a data source error, try {1} of {2}.",
                            Thread.CurrentThread.Name, PolicyMetadataUpdateTriesCounter, POLICY_METADATA_CACHE_MAX_INVALIDATE_ERRORS);
                    else
                        tracer_.Error(exception, "{0} Failed to load policies metadata due to some internal error, try {2} of {3}: {1}",
                            Thread.CurrentThread.Name, exception.Error, PolicyMetadataUpdateTriesCounter, POLICY_METADATA_CACHE_MAX_INVALIDATE_ERRORS);
                    if (PolicyMetadataUpdateTriesCounter <= POLICY_METADATA_CACHE_MAX_INVALIDATE_ERRORS)
                        policyMetadataCacheInvalidatorThreadEvent_.Set();
                }
				catch (Exception e)
				{
                    PolicyMetadataUpdateTriesCounter += 1;
					tracer_.Error(e, "A generic exception was caught in {0} while trying to read policies metadata, try {1} of {2}.", 
                        Thread.CurrentThread.Name, PolicyMetadataUpdateTriesCounter, POLICY_METADATA_CACHE_MAX_INVALIDATE_ERRORS);
					// Catch any exceptions to keep the polling mechanism
                    if (PolicyMetadataUpdateTriesCounter <= POLICY_METADATA_CACHE_MAX_INVALIDATE_ERRORS)
                        policyMetadataCacheInvalidatorThreadEvent_.Set();
				}

                Thread.Sleep(POLICY_METADATA_CACHE_INVALIDATE_DELAY);			// sleep 3 seconds, so that consecutive invalidate policy requests won't cause endless loop always of pull of all policies - That way in the first time we at the very least offer some pause
			}
		}


		private static void BuildPolicyMetadataCache_()
		{
            DlpPolicy[] allPolicies = policyDataSource_.GetAllPolicies(string.Empty, true);
		    IDictionary<uint, DlpPolicy> cache = new Dictionary<uint, DlpPolicy>(allPolicies.Length);

			// Convert bodies to parameterized bodies
			foreach (DlpPolicy policy in allPolicies)
			{
				var parameterizedBodies = new Dictionary<BasePolicyBody, int>(policy.BodiesCount);
				foreach (BasePolicyBody body in policy)
				{
					parameterizedBodies.Add(new ParameterizedPolicyBody(body.FeatureName), body.BodyVersion);
				}

				foreach (var pair in parameterizedBodies)
				{
					policy.SetBody(pair.Key, pair.Value);
				}

				cache[Convert.ToUInt32(policy.Id)] = policy;

			}

			Interlocked.Exchange(ref policyMetadataCache_, cache);	//Hot swap to the new cache
		}

		#endregion
    }
}
