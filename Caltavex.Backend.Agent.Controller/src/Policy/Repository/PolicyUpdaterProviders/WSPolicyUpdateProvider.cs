using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;

using static Caltavex.Common.ClientConstants;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.DataTunnel;

namespace Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders
{
    /// <summary>
    /// Responsible for fetching policies from a DMP
    /// </summary>
    public class WSPolicyUpdateProvider : BasePolicyUpdaterProvider
    {
        #region Private members

        #region DataTunnelSessionMapper class

        /// <summary>
        /// Holds a mapping between definition identifier and the open sessions for that definition.
        /// This class is used as a central single point for accessing the DataTunnel session, thus
        /// ensure thread-synchronization issues.
        /// </summary>
        private class DataTunnelSessionMapper
        {
            /// <summary>
            /// Session identifier prefix for all definition sessions
            /// </summary>
            public static readonly string SessionIdPrefix = "dEf1n1t1on@@@";

            /// <summary>
            /// Definition id prefix for all definition sessions
            /// </summary>
            public static readonly string DefinitionIdPrefix = "DEFID@";

            /// <summary>
            /// Index prefix for all definition sessions
            /// </summary>
            public static readonly string IndexPrefix = "INDEX@";

            /// <summary>
            /// Session identifier format string for all definition sessions
            /// </summary>
            public static readonly string SessionIdFormat = SessionIdPrefix + DefinitionIdPrefix + "{0}" + IndexPrefix + "{1}";

            /// <summary>
            /// The manager may hold sessions of other kinds. Only ids that start with
            /// SessionIdPrefix are treated as definition sessions.
            /// </summary>
            private DataTunnelClientManager dataTunnelClientManager_;
            /// <summary>
            /// Lock object for synchronizing access to map
            /// </summary>
            private object lockObj;

            /// <summary>
            /// Holds a mapping between definition id and a list of open sessions.
            /// For each definition, the sessions are sorted by their generation order.
            /// </summary>
            private Dictionary<ulong, List<IDataTunnelClientSession>> sessionsMap_ = new Dictionary<ulong, List<IDataTunnelClientSession>>();
           

            /// <summary>
            /// Constructs a new instance of the DataTunnelSessionMapper class using the specified parameters.
            /// </summary>
            public DataTunnelSessionMapper(DataTunnelClientManager dataTunnelClientManager)
            {
                dataTunnelClientManager_ = dataTunnelClientManager;
                lockObj = new object();

                // The map is seeded from sessions already open in the manager, so downloads
                // started before this instance existed are found again and continued.
                FillSessions_();
            }

            /// <summary>
            /// Return all sessions for a specific definition id
            /// </summary>
            public IList<IDataTunnelClientSession> GetSessionsForDefinition(ulong defId)
            {
                // Only lockObj guards sessionsMap_. Every public member takes it, and external
                // callers use SyncObj for multi-step work.
                lock (lockObj)
                {
                    if (!sessionsMap_.ContainsKey(defId))
                    {
                        return new List<IDataTunnelClientSession>();
                    }

                    // This returns the live list held in the map, not a copy. Callers that iterate
                    // it must hold SyncObj, because CreateNewSession and the Close methods change
                    // or replace the lists.
                    return sessionsMap_[defId];
                }
            }

            /// <summary>
            /// Create a new session for the specified definition and return it.
            /// </summary>
            public IDataTunnelClientSession CreateNewSession(ulong defId, IDictionary<string, object> requestDict, string URLs)
            {
                lock (lockObj)
                {
                    if (!sessionsMap_.ContainsKey(defId))
                    {
                        sessionsMap_.Add(defId, new List<IDataTunnelClientSession>());
                    }
                    // The session is created and added while the lock is held. Otherwise two
                    // concurrent calls could compute the same next index and produce duplicate
                    // session ids.
                    IDataTunnelClientSession session = dataTunnelClientManager_.TransferData(requestDict, CalculateNewSessionId_(defId), URLs, ClientSessionPriority.Normal, TimeSpan.Zero);
                    sessionsMap_[defId].Add(session);
                    return session;
                }
            }

            /// <summary>
            /// Close each session and clear the mapping
            /// </summary>
            public void CloseAllSessions()
            {
                lock (lockObj)
                {
                    // close session of this type only
                    foreach (IDataTunnelClientSession session in dataTunnelClientManager_.GetSessions())
                    {
                        if (CheckDefinitionRelated_(session.SessionUID))
                        {
                            session.Close();
                        }
                    }
                    // Rebuilding after Clear keeps any definition session the manager still
                    // reports. If Close does not remove a session from the manager, it stays
                    // mapped.
                    sessionsMap_.Clear();
                    FillSessions_();
                }
            }

            /// <summary>
            /// Close the specified session
            /// </summary>
            public void CloseSession(IDataTunnelClientSession session)
            {
                lock (lockObj)
                {
                    session.Close();
                    // The whole map is rebuilt from the manager's live sessions rather than edited
                    // in place. This keeps the map equal to what the manager still holds, assuming
                    // a closed session no longer appears in GetSessions.
                    sessionsMap_.Clear();
                    FillSessions_();
                }
            }

            /// <summary>
            /// Close all mapped sessions, excluding those identified by the specified parameter
            /// </summary>
            public void CloseAllOtherSessions(ICollection<ulong> definitionIds)
            {
                lock (lockObj)
                {
                    ulong defId;
                    int index;
                    foreach (IDataTunnelClientSession session in dataTunnelClientManager_.GetSessions())
                    {
                        if (CheckDefinitionRelated_(session.SessionUID, out defId , out index))
                        {
                            // Sessions of definitions that are no longer requested are closed, so
                            // their partial transfers are not resumed later.
                            if (!definitionIds.Contains(defId))
                            {
                                session.Close();
                            }
                        }
                    }

                    sessionsMap_.Clear();
                    FillSessions_();
                }
            }

            /// <summary>
            /// Close all mapped sessions for the specified definition
            /// </summary>
            public void CloseSessionsForDefinition(ulong definitionId)
            {
                lock (lockObj)
                {
                    ulong defId;
                    int index;
                    foreach (IDataTunnelClientSession session in dataTunnelClientManager_.GetSessions())
                    {
                        if (CheckDefinitionRelated_(session.SessionUID, out defId , out index))
                        {
                            if (definitionId == defId)
                            {
                                session.Close();
                            }
                        }
                    }

                    sessionsMap_.Clear();
                    FillSessions_();
                }
            }

            /// <summary>
            /// Gets the synchronization object used internally in this class.
            /// </summary>
            public object SyncObj
            {
                get
                {
                    return lockObj;
                }
            }

            #region Private methods

            /// <summary>
            /// Calculates a new session ID for the specified definition
            /// </summary>
            private string CalculateNewSessionId_(ulong defId)
            {
                // With no earlier session for this definition, nextIndex stays -1 and the
                // pre-increment below yields index 0. Otherwise the last mapped session's index
                // plus one is used, e.g. last "…INDEX@2" gives "…INDEX@3". This relies on the list
                // being kept in ascending index order by FillSessions_.
                int nextIndex = -1;
                if (sessionsMap_.ContainsKey(defId) && sessionsMap_[defId].Count > 0)
                {
                    // try to get the previous one and its index
                    string lastSessionId = sessionsMap_[defId][sessionsMap_[defId].Count - 1].SessionUID;
                    ulong lastDefId;
                    CheckDefinitionRelated_(lastSessionId, out lastDefId, out nextIndex);
                }
                
                // use the next one, or the default (0) if there wasn't any
                return string.Format(SessionIdFormat, defId, ++nextIndex);

            }

            /// <summary>
            /// Fill the map data from DataTunnelManager sessions
            /// </summary>
            private void FillSessions_()
            {
                ulong defId;
                int index;
                Dictionary<ulong, SortedDictionary<int, IDataTunnelClientSession>> sessions = new Dictionary<ulong, SortedDictionary<int, IDataTunnelClientSession>>();

                // get all open definitions-related sessions
                foreach (IDataTunnelClientSession session in dataTunnelClientManager_.GetSessions())
                {
                    if (CheckDefinitionRelated_(session.SessionUID, out defId, out index))
                    {
                        if (!sessions.ContainsKey(defId))
                        {
                            sessions.Add(defId, new SortedDictionary<int, IDataTunnelClientSession>());
                        }
                        // A SortedDictionary keyed by index puts each definition's sessions in
                        // generation order, whatever order the manager returns them in. A repeated
                        // index overwrites the earlier entry instead of throwing.
                        sessions[defId][index] = session;
                    }
                }

                // sort the sessions and fill all sessions by their defId
                foreach (ulong id in sessions.Keys)
                {
                    sessionsMap_.Add(id, new List<IDataTunnelClientSession>(sessions[id].Values));
                }
            }

            /// <summary>
            /// Check if this is a definition-related session id.
            /// If so, get the definition id and its index.
            /// </summary>
            private bool CheckDefinitionRelated_(string sessionId , out ulong defId , out int index)
            {
                defId = 0;
                index = 0;
                if (!CheckDefinitionRelated_(sessionId))
                {
                    return false;
                }
                
                // Session ids look like SessionIdPrefix + "DEFID@" + defId + "INDEX@" + index, so
                // stripping both leading prefixes leaves e.g. "42INDEX@3". Splitting on
                // IndexPrefix then gives ["42", "3"]. A session that carries SessionIdPrefix but
                // does not follow this layout makes Parse throw, and that exception leaves through
                // every caller, including the constructor.
                string noPrefixSessionId = sessionId.Remove(0, SessionIdPrefix.Length + DefinitionIdPrefix.Length);
                string[] splittedId = noPrefixSessionId.Split(new string[] { IndexPrefix }, StringSplitOptions.None);
                defId = ulong.Parse(splittedId[0]);
                index = int.Parse(splittedId[1]);

                return true;
            }

            /// <summary>
            /// Only the prefix is checked here. The rest of the id is assumed to match
            /// SessionIdFormat.
            /// </summary>
            private bool CheckDefinitionRelated_(string sessionId)
            {
                return sessionId.StartsWith(SessionIdPrefix);
            }

            #endregion // Private methods

        }

        #endregion // DataTunnelSessionMapper class

        /// <summary>
        /// Client used to call the server webservices
        /// </summary>
        private PolicyWebServiceClient wsClient_;

        /// <summary>
        /// Holds a map between definition Ids to open sessions
        /// </summary>
        private DataTunnelSessionMapper sessionMapper_;

        /// <summary>
        /// Holds the urls of all configured data tunnel servers.
        /// </summary>
        private string dataTunnelUrls_;

        /// <summary>
        /// User policies as recieved from the server
        /// </summary>
        private byte[] userPolicies_;

        /// <summary>
        /// Machine policies as recieved from the server
        /// </summary>
        private byte[] machinePolicies_;

        /// <summary>
        /// Publish config for user parsed from the server data
        /// </summary>
        private string userPublishConfig_;

        /// <summary>
        /// Publish config for machine parsed from the server data
        /// </summary>
        private string machinePublishConfig_;

        /// <summary>
        /// Signals if the cluster contacted changed.
        /// </summary>
        private bool userClusterChanged_ = false;
        private bool machineClusterChanged_ = false;

        #endregion // Private members

        #region Constants

        /// <summary>
        /// Format string for the cluster stored ID key in the datastore
        /// </summary>
        static readonly string ClusterIdentifierDataStoreKeyFormat = "ClusterIdentifier{0}";
        /// <summary>
        /// Name of the cluster identifier key in the published config
        /// </summary>
        static readonly string ClusterIdentifierKey = "clusterIdentifier";

        #endregion // Constants

        #region Construction

        /// <summary>
        /// Constructs a new instance of the WSPolicyUpdateProvider class using the specified parameters.
        /// </summary>
        /// <param name="tracer">tracer to use for writing warnings</param>
        /// <param name="config">config with the provider specific settings</param>
        /// <param name="wsClient">Web-Service client to use for connecting to the DMP</param>
        /// <param name="sessionContext">session context to send to the DMP</param>
        /// <param name="dataRepository">the DataStore object for saving the ClusterId if necessary</param>
        /// <param name="clientManager">the DataTunnel clientManager</param>
        public WSPolicyUpdateProvider(Tracer tracer, IConfiguration config, PolicyWebServiceClient wsClient, PolicyUpdaterSessionContext sessionContext, IDataRepository dataRepository, DataTunnelClientManager clientManager, IReadWritePolicyDataSource policyDataSource, int policyEncryptionKeyHandle)
            : base(tracer, config, dataRepository, sessionContext, policyDataSource, policyEncryptionKeyHandle)
        {
            wsClient_ = wsClient;
            sessionMapper_ = new DataTunnelSessionMapper(clientManager);
            dataTunnelUrls_ = Convert.ToString(config_[SettingsPolicyProperties.DataTunnelProperties.DefinitionsDispatcherWebServiceUrl.ToString()]);
            wsClient_.Timeout = Convert.ToInt32(config_["PolicyUpdaterTimeOut"]);
        }

        #endregion // Construction

        #region BasePolicyUpdaterProvider implementation

        /// <summary>
        /// Fetches the user and machine policies from a DMP
        /// </summary>
        /// <returns>Operation result (fail|success|denial at source)</returns>
        protected override ProviderReturnValues GetPolicies_()
        {            
            // use a failover-safe address manager
            IServerAddressManager addressManager = new ClusteredServerAddressManager(config_[SettingsPolicyProperties.PolicyProperties.WebServiceUrl.ToString()] as string);
            ProviderReturnValues result = ProviderReturnValues.Success;

            // loop through the failover servers and try to update policies
            do
            {
                // The user and then machine policies are fetched from the same address. A Fail
                // from either step moves on to the next failover address. DenialAtSource returns
                // at once without trying other servers.
                wsClient_.Url = addressManager.CurrentAddress;

                result = GetUserPolicies_();

                if (result != ProviderReturnValues.Fail)
                {
                    if (result == ProviderReturnValues.DenialAtSource)
                    {
                        return result;
                    }

                    result = GetMachinePolicies_();

                    if (result != ProviderReturnValues.Fail)
                    {
                        if (result == ProviderReturnValues.DenialAtSource)
                        {
                            return result;
                        }
                        // Both calls succeeded against this server, so failover stops here.
                        break;
                    }
                }
            } while (addressManager.MoveNext());

            // When the loop runs out of addresses, result holds the last server's Fail.
            if (result != ProviderReturnValues.Success)
            {
                // fail completely
                tracer_.Error("Failed updating policy");
            }

            return result;
        }

        /// <summary>
        /// Each requested definition is fetched in turn. The first failure or abort stops the rest
        /// and is returned.
        /// </summary>
        protected override ProviderReturnValues GetDefinitions_(IList<ulong> requestedDefs, IDictionary<ulong, uint> existingDefs)
        {
            // Close open definition sessions for other definitions
            sessionMapper_.CloseAllOtherSessions(requestedDefs);

            // Fetch each definition
            if (requestedDefs.Count == 0)
            {
                return ProviderReturnValues.Success;
            }

            // A definition with no entry in existingDefs is requested from revision 0.
            foreach (ulong defId in requestedDefs)
            {
                uint existingRev = 0;
                if (existingDefs.ContainsKey(defId))
                {
                    existingRev = existingDefs[defId];
                }
                ProviderReturnValues result = GetDefinition_(dataTunnelUrls_, defId, existingRev);
                if (result != ProviderReturnValues.Success)
                {
                    return result;
                }

                // The abort check runs between definitions, so one that has been fetched is kept
                // in the deltas list even if the session stops before the next one.
                if (sessionPool_.ShouldAbort(sessionContext_.SessionId))
                {
                    tracer_.Info("Policy update session was aborted between fetching of definitions.");
                    return ProviderReturnValues.Fail;
                }
            }
            return ProviderReturnValues.Success;
        }

        /// <summary>
        /// Process the data fetched from the server.
        /// Fill in the settings needed and the inner lists of the DLP policies.
        /// </summary>
        /// <returns>Operation result (fail|success)</returns>
        protected override ProviderReturnValues ProcessPolicies_()
        {
            // The order matters here. CheckClusterChanged_ reads publishConfig_, which is set on
            // this line, and ParseDataTunnelURLs_ reads machineDlpPolicies_, which
            // ProcessReturningValues_ fills.
            publishConfig_ = ProcessReturningValues_();
            CheckClusterChanged_();
            ParseDataTunnelURLs_();
            return ProviderReturnValues.Success;
        }

        public override ProviderReturnValues PostProcess()
        {
            base.PostProcess();
            // After a full update, all definition sessions are closed. The cluster id is stored
            // only at this point, so a failed run leaves the saved id alone, and the change is
            // detected again next time.
            sessionMapper_.CloseAllSessions();
            SetClusterId_();
            return ProviderReturnValues.Success;
        }

        #endregion // BasePolicyUpdaterProvider implementation

        #region Public members

        /// <summary>
        /// Gets a value that specifies if the machine policies were recieved from a different DMP than the saved ones.
        /// </summary>
        public override bool MachinePoliciesProviderChanged
        {
            get { return machineClusterChanged_; }
        }
        
        /// <summary>
        /// Gets a value that specifies if the user policies were recieved from a different DMP than the saved ones.
        /// </summary>
        public override bool UserPoliciesProviderChanged
        {
            get { return userClusterChanged_; }
        }

        #endregion // Public members

        #region Private methods

        /// <summary>
        /// Fetch the publish-related config of the user and the serialized policies
        /// </summary>
        private ProviderReturnValues GetUserPolicies_()
        {
            byte[] result;
            int snapshot;
            // The signature returned alongside the user policies is received but not used here.
            byte[] unusedSignature = null;
            
            try
            {
                // The return value
                if (string.IsNullOrEmpty(sessionContext_.UserSID))
                {
                    // no user so no user policies...
                    return ProviderReturnValues.Success;
                }

                result = sessionPool_.GetSignature(computerName_, sessionContext_.UserSID, sessionContext_.UserName);
                snapshot = sessionPool_.GetSnapshot(computerName_, sessionContext_.UserSID, sessionContext_.UserName);
                
                // Call user policies
                tracer_.Info("Calling the server for user policies for user {0}. Server URL: {1}", sessionContext_.UserName , wsClient_.Url);
                
                ClientConstants.WebServiceStatus status = (ClientConstants.WebServiceStatus)wsClient_.GetDLPUserPolicy(
                    (int)agentType_,
                    ((int)agentVersion_).ToString(),
                    clientId_,
                    clientId_,
                    machineToken_,
                    computerName_,
                    sessionContext_.UserName,
                    sessionContext_.UserSID, 
                    sessionContext_.UserToken,
                    sessionContext_.UserName,
                    snapshot,
                    result,
                    out serverSnapshotForUserRequest_,
                    out serverSignatureForUserRequest_,
                    out userPolicies_,
                    out unusedSignature,
                    out userPublishConfig_
                    );
                // ProcessReturningValues_ and CheckClusterChanged_ act on the user data only when
                // this flag is set.
                userPoliciesRecieved_ = (status == ClientConstants.WebServiceStatus.Success); 
                
                if (status != ClientConstants.WebServiceStatus.Success)
                {
                    tracer_.Warning("GetDLPUserPolicy returned a result: {0}. Attempting to fetch machine policies.", status.ToString());
                    // Abort if got to here
                    if (status == ClientConstants.WebServiceStatus.DenialInSource)
                    {
                        return ProviderReturnValues.DenialAtSource;
                    }
                    return ProviderReturnValues.Fail;
                }
                tracer_.Info("Successfully received policies for user {0}", sessionContext_.UserName);
                if (sessionPool_.ShouldAbort(sessionContext_.SessionId) )
                {
                    tracer_.Info("Policy update session for user {0} was aborted after user policies were fetched.", 
                        sessionContext_.UserName);
                    return ProviderReturnValues.Fail;
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed getting user policies");
                return ProviderReturnValues.Fail;
            }
            return ProviderReturnValues.Success;
        }
        
        /// <summary>
        /// Fetch the publish-related config of the machine and the serialized policies
        /// </summary>
        private ProviderReturnValues GetMachinePolicies_()
        {
            byte[] unusedUserSignature = null;
            
            try
            {
                byte[] machineSignature = sessionPool_.GetSignature(computerName_, null, null);
                int machineSnapshot = sessionPool_.GetSnapshot(computerName_, null, null);

                // Call machine policies
                tracer_.Info("Calling the server for machine policies. Server URL: {0}",  wsClient_.Url);
                ClientConstants.WebServiceStatus status = (ClientConstants.WebServiceStatus)wsClient_.GetDLPMachinePolicy(
                    (int)agentType_, 
                    ((int)agentVersion_).ToString(), 
                    clientId_, 
                    clientId_,
                    machineToken_, 
                    computerName_, 
                    sessionContext_.UserSID, 
                    sessionContext_.UserName, 
                    machineSnapshot, 
                    machineSignature,
                    out serverSnapshotForMachineRequest_, 
                    out serverSignatureForMachineRequest_, 
                    out machinePolicies_, 
                    out unusedUserSignature, 
                    out machinePublishConfig_);
                
                if (status != ClientConstants.WebServiceStatus.Success)
                {
                    tracer_.Error("GetDLPMachinePolicy returned a result: {0}. Aborting.", status.ToString());
                    if (status == ClientConstants.WebServiceStatus.DenialInSource)
                    {
                        return ProviderReturnValues.DenialAtSource;
                    }
                    return ProviderReturnValues.Fail;
                }
                
                tracer_.Info("Successfully received policies for machine");
                if (sessionPool_.ShouldAbort(sessionContext_.SessionId))
                {
                    tracer_.Info("Policy update session for machine was aborted after machine policies were fetched.");
                    return ProviderReturnValues.Fail;
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed getting machine policies");
                return ProviderReturnValues.Fail;
            }
            return ProviderReturnValues.Success;
        }

        /// <summary>
        /// Process the publish configs and the serialized policies returned from the server.
        /// Fill up the basic settings policies and the user and machine policies.
        /// </summary>
        /// <returns>A configuration object containing the published configuration</returns>
        private IConfiguration ProcessReturningValues_()
        {            
            // Parse publish config for user policies first
            uint[] policyIds;
            int[] distances;
            ApplicationFeatures licensedFeatures;
            
            if (userPoliciesRecieved_)
            {
                // The user result is parsed first. The out arrays are then overwritten by the
                // machine parse, and only the machine config is returned as the published
                // settings.
                ParsePublishConfig_(userPublishConfig_, out policyIds, out distances, out licensedFeatures);

                userDlpPolicies_ = PrepareUpdatedPolicies_(userPolicies_, policyIds, distances, licensedFeatures);
            }
            
            // Now parse and deserialize dlp policies for machine
            IConfiguration settingsPolicyProperties = ParsePublishConfig_(machinePublishConfig_, out policyIds, out distances, out licensedFeatures);
            machineDlpPolicies_ = PrepareUpdatedPolicies_(machinePolicies_, policyIds, distances, licensedFeatures);
            
            AnalyzeUpdateResults_();
            
            return settingsPolicyProperties;
        }

        /// <summary>
        /// Parses the publish config
        /// </summary>
        /// <param name="publishConf">raw publish config to parse</param>
        /// <param name="policyIds">policy IDs parsed</param>
        /// <param name="distances">distances of the policies</param>
        /// <param name="licensedFeatures">Licensed features</param>
        /// <returns>the config parsed</returns>
        private IConfiguration ParsePublishConfig_(string publishConf, out uint[] policyIds, out int[] distances, out ApplicationFeatures licensedFeatures)
        {
            // Defaults are used when the config is empty or yields no items: no distances and only
            // BaseClient licensed. The return value is then null.
            policyIds = new uint[0];
            distances = new int[0];
            licensedFeatures = ApplicationFeatures.BaseClient;
            
            if (!string.IsNullOrEmpty(publishConf))
            {
                // Compile the configuration
                Hashtable configuration = new Hashtable();
                XmlDocument xmlConfiguration = new XmlDocument();
                xmlConfiguration.LoadXml(publishConf);
                ConfigurationUtils.FillItemsFromXml(configuration, xmlConfiguration.DocumentElement);

                if (configuration.Count > 0)
                {
                    IConfiguration publishedConfig = new ReadWriteMemoryConfiguration(configuration);

                    // Parse distances
                    string distancesString = Convert.ToString(publishedConfig["policiesDistances"]);
                    IList<string[]> parsedDistances = TextUtils.SplitString(distancesString, ",", ";");

                    // The distances string is split into rows on ";" and items on ",". Row 0 holds
                    // policy ids and row 1 the matching distances; for example "7,9;1,2" gives
                    // policy 7 a distance of 1 and policy 9 a distance of 2. When row 0 exists,
                    // row 1 must have at least as many items, or the loop throws.
                    if (parsedDistances.Count > 0)
                    {
                        policyIds = new uint[parsedDistances[0].Length];
                        distances = new int[parsedDistances[0].Length];
                        for (int i = 0; i < parsedDistances[0].Length; i++)
                        {
                            policyIds[i] = Convert.ToUInt32(parsedDistances[0][i]);
                            distances[i] = Convert.ToInt32(parsedDistances[1][i]);
                        }
                    }

                    string licensedFeaturesString = Convert.ToString(publishedConfig["licensedApplicationFeatures"]);
                    if (!string.IsNullOrEmpty(licensedFeaturesString))
                    {
                        // Enum.Parse accepts a comma-separated list of names, so a flags value
                        // made of several features can be parsed. An unknown name throws.
                        licensedFeatures = (ApplicationFeatures)Enum.Parse(typeof(ApplicationFeatures), licensedFeaturesString);
                    }

                    return publishedConfig;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses a buffer containing the published policies, sets the distance of each policy
        /// and removes the policies that require features which are not licensed.
        /// </summary>
        /// <param name="policyBuffer">the buffer to parse</param>
        /// <param name="policies">the ids of the policies that have distance information</param>
        /// <param name="distances">specific distance information for each policy.</param>
        /// <param name="licensedFeatures">the licensed features</param>
        private IList<DlpPolicy> PrepareUpdatedPolicies_(byte[] policyBuffer, uint[] policies, int[] distances, ApplicationFeatures licensedFeatures)
        {
            if (policyBuffer == null)
            {
                return null;
            }

            IList signatures, policiesBuffers;
            // Signatures and buffers are matched by position, so both lists must be the same
            // length.
            PolicyUtils.ParsePoliciesPublishBuffer(policyBuffer, out signatures, out policiesBuffers);

            Dictionary<uint, DlpPolicy> parsedPolicies = new Dictionary<uint, DlpPolicy>(policiesBuffers.Count);
            tracer_.Info("Parsing {0} received policies", policiesBuffers.Count);
            for (int i = 0; i < policiesBuffers.Count; i++)
            {
                byte[] unusedPublicKey;
                DlpPolicy dlpPolicy = ParsePolicyPayload_((byte[])policiesBuffers[i], (byte[])signatures[i], out unusedPublicKey);

                if (dlpPolicy != null)
                {
                    // Policies are keyed by id. Two buffers with the same id cause Add to throw.
                    parsedPolicies.Add(Convert.ToUInt32(dlpPolicy.Id), dlpPolicy);
                }
            }

            tracer_.Info("Adding distance information to policies");
            // Ids listed in the distances that were not received are skipped. Received policies
            // with no listed distance keep their parsed value.
            for (int i = 0; i < policies.Length; i++)
            {
                if (parsedPolicies.ContainsKey(policies[i]))
                {
                    parsedPolicies[policies[i]].Distance = distances[i];
                }
            }

            //remove policies requiring license we don't have.
            List<uint> policyIDs = new List<uint>(parsedPolicies.Keys);
            foreach (uint policyID in policyIDs)
            {                
                ApplicationFeatures requiredFeatues = DlpPolicyUtils.GetFeaturesImpliedByPublishedPolicy(parsedPolicies[policyID]);
                requiredFeatues = DlpPolicyUtils.AdjustPolicyFeaturesByAgentInfo(agentType_, agentVersion_, requiredFeatues);

                // A policy is kept only if every feature it needs is licensed. For example,
                // requiring A|B while only A is licensed removes the policy.
                if ((licensedFeatures & requiredFeatues) != requiredFeatues)
                {
                    tracer_.Info("Policy {0} is ignored because this client doesn't have the required license", policyID.ToString());
                    parsedPolicies.Remove(policyID);
                }
            }

            return new List<DlpPolicy>(parsedPolicies.Values);
        }

        /// <summary>
        /// Checks if the cluster contacted is different than the saved one
        /// Handles both machine and user policies
        /// </summary>
        private void CheckClusterChanged_()
        {
            // Both flags are reset on every run. With no cluster identifier in the config they
            // stay false, and SetClusterId_ stores nothing.
            machineClusterChanged_ = userClusterChanged_ = false;
            if (publishConfig_ == null || !publishConfig_.HasItem(ClusterIdentifierKey))
            {
                // no identifier sent, do nothing for now.
                return;
            }

            string currentIdentifier = publishConfig_[ClusterIdentifierKey] as string;
            string freshIdentifier = null;
            string userFreshIdentifier = null;

            // Machine
            freshIdentifier = dataRepository_.GetData(string.Format(ClusterIdentifierDataStoreKeyFormat, "machine"), false);
            // The machine and the user each keep their own stored identifier. A missing stored
            // value is null, and comparing it with a non-null current id counts as a change, so
            // the first identifier seen is always stored.
            machineClusterChanged_ = string.Compare(freshIdentifier, currentIdentifier) != 0;

            // User
            if (userPoliciesRecieved_)
            {
                userFreshIdentifier = dataRepository_.GetData(string.Format(ClusterIdentifierDataStoreKeyFormat, DLPPolicyDataSourceDB.GetUserTableName(sessionContext_.UserSID, sessionContext_.UserName)), false);
                userClusterChanged_ = string.Compare(userFreshIdentifier, currentIdentifier) != 0;
            }
        }

        /// <summary>
        /// Parses the settings publish config and sets the data tunnel data
        /// </summary>
        private void ParseDataTunnelURLs_()
        {
            string urls = SettingsPolicyConnector.HandleDefinitionsDispatcherUrls(machineDlpPolicies_ , tracer_);
            // The configured tunnel URLs are kept unless the machine policies provide new ones.
            if (null != urls)
            {
                dataTunnelUrls_ = urls;
            }
        }

        /// <summary>
        /// Fetch definition
        /// </summary>
        /// <param name="URLs">Available Definitions Servers</param>
        /// <param name="defId">Definition ID</param>
        /// <param name="existingRev">Revision Id</param>
        /// <returns>Operation result</returns>
        private ProviderReturnValues GetDefinition_(string URLs, ulong defId , uint existingRev)
        {
            IDictionary<string, object> requestDict = new Dictionary<string, object>();
            try
            {
                tracer_.Info("Preparing to fetch definition {0} from the following servers: {1}", defId, URLs);
                // Check open requests
                int openSessions = 0;
                // Sessions left open from earlier runs are finished first. Their last delivered
                // revision then becomes the base for the new request, so work already delivered is
                // not requested again.
                openSessions = sessionMapper_.GetSessionsForDefinition(defId).Count;
                ProviderReturnValues result;
                
                if (openSessions > 0)
                {
                    tracer_.Info("There are {0} existing sessions for definition {1}", openSessions, defId);

                    // We have open requests for this definition
                    result = HandleOpenSessions_(defId , ref existingRev);
                    if (result != ProviderReturnValues.Success)
                    {
                        tracer_.Error("There's an open session for definition {0} that didn't complete in the time limitation. Aborting", defId);
                        return result;
                    }

                    
                    if (sessionPool_.ShouldAbort(sessionContext_.SessionId))
                    {
                        tracer_.Info("Policy update session was aborted between fetching definitions.");
                        return ProviderReturnValues.Fail;
                    }
                }

                tracer_.Info("Definition Request: Calling Data Tunnel for Definition {0}", defId);

                // Create a new request for this definition
                FillRequestDictionary_(requestDict, defId, existingRev); 

                IDataTunnelClientSession session = sessionMapper_.CreateNewSession(defId , requestDict , URLs);
                result = WaitForRunningSession_(session, defId);
                if (result != ProviderReturnValues.Success)
                {
                    // Failed to complete this request
                    return result;
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to fetch definition {0}", defId);
                // Failed to initiate this request
                sessionMapper_.CloseSessionsForDefinition(defId);
                return ProviderReturnValues.Fail;
            }

            // Process the result
            if (!ProcessDefSessions_(defId))
            {
                return ProviderReturnValues.Fail;
            }

            return ProviderReturnValues.Success;
        }

        /// <summary>
        /// Generate a dictionary of the required values to be sent to the server on
        /// every definition request
        /// </summary>
        /// <param name="requestDict">Dictionary to be filled</param>
        /// <param name="requestedDefinition">id of the requested definition</param>
        /// <param name="existingRev">Existing definition revision id</param>
        private void FillRequestDictionary_(IDictionary<string, object> requestDict, ulong requestedDefinition, uint existingRev)
        {
            requestDict.Clear();
            requestDict.Add("[clientVersion]", ((int)agentVersion_).ToString());
            requestDict.Add("[clientId]", clientId_);
            requestDict.Add("[userName]", sessionContext_.UserName);
            // The value is "defId,revision", for example definition 42 at revision 5 gives "42,5".
            requestDict.Add("[existingDefinitions]", String.Format("{0}{1}{2}", requestedDefinition, ',', existingRev));
            requestDict.Add("[requiredDefinitions]", requestedDefinition.ToString());
        }

        /// <summary>
        /// Wait in line for an opened session until its finished or the timeout occurs
        /// </summary>
        /// <param name="session">The wanted open session</param>
        /// <param name="defId">Id of the definition requested by the session</param>
        /// <returns></returns>
        private ProviderReturnValues WaitForRunningSession_(IDataTunnelClientSession session , ulong defId)
        {
            // This waits up to two minutes. Any state other than Done or Error is treated as a
            // timeout.
            ClientSessionState state = session.WaitForCompletion(new TimeSpan(0 , 2 , 0));
            if (state == ClientSessionState.Error)
            {
                tracer_.Error("Failed to fetch definition {0} due to an immediate error: {1}.", defId.ToString(), session.SessionError.ToString());
                return ProviderReturnValues.Fail;
            }
            else if (state != ClientSessionState.Done)
            {
                tracer_.Error("Failed to fetch definition {0} in the defined timout configuration.", defId.ToString());
                return ProviderReturnValues.Fail;
            }
            else if (session.ResponseData == null)
            {
                tracer_.Error("Null dictionary returned from request for definition {0}", defId.ToString());
                return ProviderReturnValues.Fail;
            }
            return ProviderReturnValues.Success;
        }
        
        /// <summary>
        /// Process the definition sessions of the specified definition id
        /// </summary>
        /// <param name="defId">Id of the definition with the wanted sessions</param>
        /// <returns></returns>
        private bool ProcessDefSessions_(ulong defId)
        {

            IDictionary<string, object> responseDict;
            bool flushDefinition = false;

            // The lock is held while iterating so the session list cannot be rebuilt by another
            // thread in the middle of the loop. The calls back into the mapper work because C#
            // locks can be re-entered by the same thread.
            lock (sessionMapper_.SyncObj)
            {
                IList<IDataTunnelClientSession> sessions = sessionMapper_.GetSessionsForDefinition(defId);

                // Handle failed requests
                foreach (IDataTunnelClientSession session in sessions)
                {
                    responseDict = session.ResponseData;

                    // This assumes every mapped session has completed with response data. A null
                    // ResponseData here throws.
                    ClientConstants.WebServiceStatus result = (ClientConstants.WebServiceStatus)responseDict["[transmissionResult]"];
                    if (result != ClientConstants.WebServiceStatus.Success)
                    {
                        tracer_.Error("Failed to fetch definition {0}. Session returned result {1}",
                                        defId, result.ToString());
                        // this session can be closed. Remaining sessions will be closed too
                        sessionMapper_.CloseSessionsForDefinition(defId);
                        return false;
                    }
                    string definitionsToFlush = Convert.ToString(responseDict["[definitionsToFlush]"]);
                    flushDefinition = flushDefinition || definitionsToFlush.Length > 0;

                    int totalDeltasCount = (int)responseDict["[totalDeltasCount]"];
                    // Deltas are read in index order, and sessions are read in generation order,
                    // so definitionDeltas_ holds them oldest first.
                    for (int deltaIndex = 0; deltaIndex < totalDeltasCount; deltaIndex++)
                    {
                        definitionDeltas_.Add((RawBytes)responseDict["[orderedDelta#" + deltaIndex + "]"]);
                    }
                }
            }

            if (flushDefinition)
            {
                definitionsToFlush_.Add(defId);
            }
            
            return true;
        }

        /// <summary>
        /// Handles open session of the specified definition id
        /// </summary>
        /// <param name="defId">The definition id</param>
        /// <param name="existingRevision">Returns the last revision received from the request</param>
        private ProviderReturnValues HandleOpenSessions_(ulong defId, ref uint existingRevision)
        {
            
            IDictionary<string, object> responseDict;
            string[] revisions;
            int totalDeltas;
            ProviderReturnValues result;
                        
            // wait for last session only
            IDataTunnelClientSession lastSession = null;
            IList<IDataTunnelClientSession> sessions;
            lock (sessionMapper_.SyncObj)
            {
                sessions = sessionMapper_.GetSessionsForDefinition(defId);
                if (sessions.Count == 0)
                {
                    return ProviderReturnValues.Success;
                }
                lastSession =  sessions[sessions.Count - 1];
            }

            if (lastSession.SessionState == ClientSessionState.Error)
            {
                tracer_.Error("Existing session is in error state {0} and will be closed and ignored", lastSession.SessionError.ToString());
                // Closing rebuilds the map without the failed session. The recursive call then
                // checks the next most recent one, and the recursion ends when no sessions remain.
                sessionMapper_.CloseSession(lastSession);
                // Session in error, continue to next session
                return HandleOpenSessions_(defId , ref existingRevision);
            }
            else if (lastSession.SessionState != ClientSessionState.Done)
            {
                // This session is still running. Wait for it to complete.
                tracer_.Info("There is a running session for definition {0} - waiting for it to complete.", defId);
                result = WaitForRunningSession_(lastSession, defId);
                if (result != ProviderReturnValues.Success)
                {
                    return result;
                }
            }

            responseDict = lastSession.ResponseData;
            if (responseDict == null || (ClientConstants.WebServiceStatus)responseDict["[transmissionResult]"] != ClientConstants.WebServiceStatus.Success)
            {
                sessionMapper_.CloseSessionsForDefinition(defId);
                return ProviderReturnValues.Fail;
            }

            lock (sessionMapper_.SyncObj)
            {
                sessions = sessionMapper_.GetSessionsForDefinition(defId);
                // Now continue with the older ones
                for (int i = sessions.Count - 1; i >= 0; i--)
                {
                    responseDict = sessions[i].ResponseData;

                    // Older sessions are not waited on here, so they must already have response
                    // data, or this line throws.
                    totalDeltas = Convert.ToInt32(responseDict["[totalDeltasCount]"]);
                    if (totalDeltas > 0)
                    {
                        revisions = (Convert.ToString(responseDict["[endRevisions]"])).Split(new char[] { ',', ';' });
                        
                        // take the revid of the definition
                        existingRevision = Convert.ToUInt32(revisions[1]);
                        // no need to handle older sessions, since its reciept will
                        // inform the server to compress the details and save only the last one
                        return ProviderReturnValues.Success;
                    }
                    // all deltas of this session are empty! (shouldn't happen, but lets handle it anyway...)
                    // Continue to the next one.
                }
            }
            return ProviderReturnValues.Success;
        }

        /// <summary>
        /// Sets the cluster identifier in the data store
        /// only if the cluster has changed
        /// </summary>
        private void SetClusterId_()
        {
            if (publishConfig_ == null || !publishConfig_.HasItem(ClusterIdentifierKey))
            {
                return;
            }

            string identifier = publishConfig_[ClusterIdentifierKey] as string;

            // This writes only when a change was detected, so an unchanged identifier is never
            // rewritten.
            if (machineClusterChanged_)
            {
                dataRepository_.StoreData(string.Format(ClusterIdentifierDataStoreKeyFormat, "machine"), identifier, true);
            }

            if (userClusterChanged_)
            {
                dataRepository_.StoreData(string.Format(ClusterIdentifierDataStoreKeyFormat, DLPPolicyDataSourceDB.GetUserTableName(sessionContext_.UserSID, sessionContext_.UserName)), identifier, true);
            }
        }

        #endregion // Private methods
    }
}
