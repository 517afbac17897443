/*
 * Fetches DLP policies and their definitions for the machine and, when a user is known, for that
 * user, then decides whether each set changed since the last committed update.
 * GetPoliciesAndDefinitions runs three stages in order: the subclass's GetPolicies_ fills the
 * policy lists and the running snapshot and signature fields, ProcessPolicies_ compares those
 * fields with the shared PolicyUpdaterSessionPool, and GetDefinitions_ gathers the definition ids
 * the policies reference and asks the subclass to load them. PostProcess, a separate public call,
 * writes the new snapshots and signatures back to the pool and records the update time. Each
 * payload must pass an RSA signature check before it is decrypted through the security layer,
 * inflated and decoded as UTF-16 text. RegistryPolicyUpdateProvider reads these payloads from
 * chunked registry values and lowers the expected snapshot so that only the signature decides
 * whether an update happened.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Security.Cryptography;
using System.Linq;
using Microsoft.Win32;
using System.Xml;
using System.Text; 

using Caltavex.Utils.Collections;
using Caltavex.Common;
using Caltavex.Common.Agent;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Agent.Controller.SecurityLayer;

namespace Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders
{
    /// <summary>
    /// Base for policy sources; holds the fetched policies and the snapshot and signature pair that
    /// is later compared with, and committed to, the session pool.
    /// </summary>
    public abstract class BasePolicyUpdaterProvider : IPolicyUpdateProvider
    {
        /// <summary>
        /// Data repository key for the local time of the last PostProcess, written as
        /// DateTime.Now.ToString().
        /// </summary>
        private const string LastPolicyUpdateStoreKey = "LastPolicyUpdateStoreKey";
        /// <summary>
        /// Data repository key for the name of the last ProviderReturnValues outcome; it is parsed
        /// back with Enum.Parse, so it must stay a valid member name.
        /// </summary>
        private const string LastPolicyUpdateResult = "LastPolicyUpdateResult";

        /// <summary>
        /// When true, stored definitions are ignored, so every requested definition counts as new,
        /// and the stored machine policies are not used as a fallback.
        /// </summary>
        public abstract bool MachinePoliciesProviderChanged { get; }
        public abstract bool UserPoliciesProviderChanged { get; }

        protected Caltavex.Utils.Trace.Tracer tracer_;
        protected Caltavex.Utils.Config.IConfiguration config_;
        protected IDataRepository dataRepository_;
        protected PolicyUpdaterSessionContext sessionContext_;
        protected PolicyUpdaterSessionPool sessionPool_;

        protected IReadWritePolicyDataSource policyDataSource_;

        private Caltavex.Backend.Agent.Controller.SecurityLayer.ISecurityLayer secureStorage_;
        private int policyEncryptionKeyHandle_;

        protected IList<DlpPolicy> userDlpPolicies_;
        protected IList<DlpPolicy> machineDlpPolicies_;

        protected List<Object> definitionsToFlush_;
        protected List<RawBytes> definitionDeltas_;
        protected List<PolicyDefinition> fullDefinitions_;

        protected IConfiguration publishConfig_;

        protected bool userPoliciesRecieved_;

        /// <summary>
        /// Snapshot numbers from this fetch; AnalyzeUpdateResults_ and SetSnapshotsAndSignatures_
        /// compare them with the values the session pool holds for the same machine or user.
        /// </summary>
        protected int serverSnapshotForUserRequest_;
        protected int serverSnapshotForMachineRequest_;
        /// <summary>
        /// Signatures start as empty arrays, so a provider that folds hashes into them begins from
        /// a known value.
        /// </summary>
        protected byte[] serverSignatureForUserRequest_;
        protected byte[] serverSignatureForMachineRequest_;

        private bool userPoliciesUpdated_;
        private bool machinePoliciesUpdated_;

        protected string computerName_;
        protected AgentVersion agentVersion_;
        protected string clientId_;
        protected Caltavex.Common.Domain.AgentTypes agentType_;
        protected String machineToken_;

        /// <summary>
        /// The key handle is not opened here; it is stored as given and later used for SetIV and
        /// Decrypt. ApplyConfiguration_ runs before the security layer is fetched, so a missing or
        /// mistyped configuration item throws first.
        /// </summary>
        public BasePolicyUpdaterProvider(Caltavex.Utils.Trace.Tracer tracer, IConfiguration config, IDataRepository dataRepository, PolicyUpdaterSessionContext sessionContext, IReadWritePolicyDataSource policyDataSource, int policyEncryptionKeyHandle)
        {
            this.tracer_ = tracer;
            this.config_ = config;

            this.sessionContext_ = sessionContext;

            this.dataRepository_ = dataRepository;
            this.policyDataSource_ = policyDataSource;
            this.sessionPool_ = PolicyUpdaterSessionPool.GetInstance();

            this.userDlpPolicies_ = new List<DlpPolicy>();
            this.machineDlpPolicies_ = new List<DlpPolicy>();

            this.definitionsToFlush_ = new List<object>();
            this.definitionDeltas_ = new List<RawBytes>();
            this.fullDefinitions_ = new List<PolicyDefinition>();

            this.serverSignatureForMachineRequest_ = new byte[0];
            this.serverSignatureForUserRequest_ = new byte[0];

            this.ApplyConfiguration_();

            secureStorage_ = Caltavex.Backend.Agent.Controller.SecurityLayer.SecurityLayerFactory.GetInstance();
            tracer_.Debug("WSPolicyUpdater - Calling OpenKey in Secure Storage for PolicyServerSymetricKey");
            this.policyEncryptionKeyHandle_ = policyEncryptionKeyHandle;
            tracer_.Debug("WSPolicyUpdater - Called OpenKey in Secure Storage successfully");
        }

        #region public methods
        /// <summary>
        /// Run after a successful GetPoliciesAndDefinitions. It commits the snapshots and
        /// signatures to the pool, then stores the timestamp.
        /// </summary>
        public virtual ProviderReturnValues PostProcess()
        {
            this.SetSnapshotsAndSignatures_();
            this.SetLastUpdate_();

            return ProviderReturnValues.Success;
        }

        /// <summary>
        /// Stage order matters: ProcessPolicies_ needs the lists and signatures that GetPolicies_
        /// filled, and definitions are requested from those same lists. The finally block stores
        /// the last value assigned to res, which comes from the policy stages. The outcome of
        /// GetDefinitions_ is returned directly and is not assigned to res.
        /// </summary>
        public virtual ProviderReturnValues GetPoliciesAndDefinitions()
        {
            ProviderReturnValues res = ProviderReturnValues.Fail;
            try
            {

                res = this.GetPolicies_();
                // A fetch failure keeps reporting DenialAtSource while the previous stored attempt
                // was a denial. An empty stored value also reads as DenialAtSource, so a first
                // failure with no history is reported as a denial too.
                if (ProviderReturnValues.Fail == res)
                {
                    if (ProviderReturnValues.DenialAtSource == this.GetProviderLastAttempt_()) 
                    {
                        res = ProviderReturnValues.DenialAtSource;
                    }
                    else
                    {
                        res = ProviderReturnValues.Fail;
                    }
                    return res;
                }
                else if (ProviderReturnValues.DenialAtSource == res)
                {
                    return res;
                }

                res = this.ProcessPolicies_();
                if (ProviderReturnValues.Success != res)
                {
                    return res;
                }

                return this.GetDefinitions_();

            }
            catch (Exception e)
            {
                tracer_.Error(e);
                return ProviderReturnValues.Fail;
            }
            finally
            {
                this.SetProviderLastAttempt_(res);
            }
        }

        #region public properties
        public IList<DlpPolicy> UserDlpPolicies
        {
            get { return userDlpPolicies_; }
        }

        public IList<DlpPolicy> MachineDlpPolicies
        {
            get { return machineDlpPolicies_; }
        }

        public List<Object> DefinitionsToFlush
        {
            get { return definitionsToFlush_; }
        }

        public List<RawBytes> DefinitionDeltas
        {
            get { return definitionDeltas_; }
        }

        public List<PolicyDefinition> FullDefinitions
        {
            get { return fullDefinitions_; }
        }

        public bool MachinePoliciesUpdated
        {
            get { return this.machinePoliciesUpdated_; }
        }

        public bool UserPoliciesUpdated
        {
            get { return this.userPoliciesUpdated_; }
        }

        public bool UserPoliciesRecieved
        {
            get { return this.userPoliciesRecieved_; }
        }

        public IConfiguration PublishConfig
        {
            get { return this.publishConfig_; }
        }

        #endregion
        #endregion

        #region Provider specific methods
        protected abstract ProviderReturnValues GetPolicies_();

        protected virtual ProviderReturnValues ProcessPolicies_()
        {
            this.AnalyzeUpdateResults_();
            return ProviderReturnValues.Success;
        }

        /// <summary>
        /// Authenticates before doing anything else: the SHA-1 RSA signature is checked over the
        /// still-encrypted payload using the public key from the DlpPolicyAuthKey configuration
        /// item, then the payload is decrypted and inflated. The out hash is taken over the
        /// inflated plaintext, so the same policy content gives the same hash whatever IV it was
        /// encrypted with.
        /// </summary>
        protected string ParsePayload_(byte[] payload, byte[] signature, out byte[] hash)
        {
            using (RSACryptoServiceProvider policyRsa = CryptoUtils.GetPolicyRsaCryptoProvider())
            {
                policyRsa.FromXmlString(Convert.ToString(config_["DlpPolicyAuthKey"]));
                if (!BasicCryptoUtils.IsValidSHA1Signature(policyRsa, payload, signature))
                {
                    tracer_.Error("Policy failed to authenticate by policy signature");
                    throw new ArgumentException("Payload authentication failed");
                }
            }

            byte[] decryptedPolicy = DecryptPolicyPayload_(payload);
            tracer_.Info("Successfully decrypted policy");

            int outsize;
            decryptedPolicy = PolicyUtils.InflatePolicy(decryptedPolicy, out outsize);
            tracer_.Info("Successfully inflated policy");

            hash = BasicCryptoUtils.ComputeHash(decryptedPolicy);

            return Encoding.Unicode.GetString(decryptedPolicy);
        }

        /// <summary>
        /// Every failure is rethrown as SOperationAbortedException, including a policy string
        /// without an ID. The ID text must also convert to UInt32.
        /// </summary>
        protected DlpPolicy ParsePolicyPayload_(byte[] payload, byte[] signature, out byte[] hash)
        {
            try
            {
                string policyStr = this.ParsePayload_(payload, signature, out hash);

                string idStr = DlpPolicy.ParsePolicyId(policyStr);
                if (null == idStr)
                {
                    tracer_.Error("A policy arrived without an ID - skipping");
                    throw new System.ArgumentException("Policy is missing ID");
                }

                DlpPolicy policy = DlpPolicy.CreatePolicy(policyStr, Convert.ToUInt32(idStr), false);
                tracer_.Info("Successfully Created DlpPolicy {0} from the string", policy.Name);

                return policy;
            }
            catch (Exception e)
            {
                throw SOperationAbortedException.FromException(e, Errors.General, "Invalid policy payload");
            }
        }

        /// <summary>
        /// A set counts as updated only when both its snapshot and its signature differ from the
        /// pool. For example, a server snapshot of 11 against a pool snapshot of 12 with the same
        /// signature means not updated. User sets are compared only when user policies were
        /// received; otherwise userPoliciesUpdated_ keeps its previous value.
        /// </summary>
        protected void AnalyzeUpdateResults_()
        {
            bool isEqualSnapshot = this.serverSnapshotForMachineRequest_ == this.sessionPool_.GetSnapshot(this.computerName_, null, null);
            this.machinePoliciesUpdated_ = !isEqualSnapshot && !ListUtils.Equals(this.serverSignatureForMachineRequest_, this.sessionPool_.GetSignature(this.computerName_, null, null));

            if (this.userPoliciesRecieved_)
            {
                isEqualSnapshot = this.serverSnapshotForUserRequest_ == this.sessionPool_.GetSnapshot(this.computerName_, this.sessionContext_.UserSID, this.sessionContext_.UserName);
                this.userPoliciesUpdated_ = !isEqualSnapshot && !ListUtils.Equals(this.serverSignatureForUserRequest_, this.sessionPool_.GetSignature(this.computerName_, this.sessionContext_.UserSID, this.sessionContext_.UserName));
            }
        }

        /// <summary>
        /// A null or empty stored value maps to DenialAtSource; any other text that is not a member
        /// name makes Enum.Parse throw.
        /// </summary>
        protected virtual ProviderReturnValues GetProviderLastAttempt_()
        {
            string result = dataRepository_.GetData(LastPolicyUpdateResult, false);
            if (string.IsNullOrEmpty(result))
            {
                return ProviderReturnValues.DenialAtSource;
            }
            else
            {
                return (ProviderReturnValues)Enum.Parse(typeof(ProviderReturnValues), result); ;
            }
        }

        protected virtual void SetProviderLastAttempt_(ProviderReturnValues result)
        {
                dataRepository_.StoreData(LastPolicyUpdateResult, result.ToString(), true);
        }

        #endregion

        #region Definition Processing

        protected abstract ProviderReturnValues GetDefinitions_(IList<UInt64> requestedDefs, IDictionary<UInt64, UInt32> existingDefs);

        /// <summary>
        /// The session pool lock is taken only for the abort check, which runs after the requested
        /// and existing ids are gathered and before the subclass fetch. Nothing is fetched when the
        /// policies reference no definitions.
        /// </summary>
        private ProviderReturnValues GetDefinitions_()
        {
            IList<UInt64> requestedDefs = this.PrepareRequestedDefinitions_();    // ids of definitions to pull
            if (0 == requestedDefs.Count)
            {
                return ProviderReturnValues.Success;
            }

            IDictionary<UInt64, UInt32> existingDefs = this.GetExistingDefinitions_();   // ids of definitions that already exist
            lock (sessionPool_.SyncObject)
            {
                if (sessionPool_.ShouldAbort(sessionContext_.SessionId))
                {
                    tracer_.Info("Policy update session was aborted before Definitions were fetched.");
                    return ProviderReturnValues.Fail;
                }
            }
            return this.GetDefinitions_(requestedDefs, existingDefs);
        }

        /// <summary>
        /// Merges the revisions of stored machine definitions and then stored user definitions,
        /// keyed by id. If both hold the same id, the user revision overwrites the machine one. A
        /// null user list is tolerated; a null machine list is not checked.
        /// </summary>
        private IDictionary<UInt64, UInt32> GetExistingDefinitions_()
        {
            if (this.MachinePoliciesProviderChanged)
            {
                return new Dictionary<UInt64, UInt32>();
            }
            List<PolicyDefinition> existingDefMetadata = new List<PolicyDefinition>();

            existingDefMetadata.AddRange(policyDataSource_.GetDefsMetadata(StorageType.PolicyMachineRegistry));
            IList<PolicyDefinition> defs = policyDataSource_.GetDefsMetadata(StorageType.PolicyUserRegistry);
            if (defs != null)
            {
                existingDefMetadata.AddRange(defs);
            }

            Dictionary<UInt64, UInt32> existingDefs = new Dictionary<UInt64, UInt32>(existingDefMetadata.Count);

            foreach (PolicyDefinition existingDefMetadatum in existingDefMetadata)
            {
                existingDefs[Convert.ToUInt64(existingDefMetadatum.Id)] = existingDefMetadatum.Revision;
            }

            return existingDefs;
        }

        /// <summary>
        /// Machine policies are always considered; user policies only once they have been received.
        /// </summary>
        private IList<UInt64> PrepareRequestedDefinitions_()
        {
            List<DlpPolicy> policies = new List<DlpPolicy>();
            policies.AddRange(this.GetLastPolicies_(this.MachineDlpPolicies, this.MachinePoliciesUpdated, this.MachinePoliciesProviderChanged, StorageType.PolicyMachineRegistry));

            if (this.UserPoliciesRecieved)
            {
                policies.AddRange(this.GetLastPolicies_(this.UserDlpPolicies, this.UserPoliciesUpdated, this.UserPoliciesProviderChanged, StorageType.PolicyUserRegistry));
            }
            return this.PrepareRequestedDefinitions_(policies);
        }

        /// <summary>
        /// Uses the fetched list unless it is null or empty and the set was not marked updated. In
        /// that case it falls back to the policies already stored for storageType, or to an empty
        /// list when the provider changed. A set marked updated but fetched empty yields an empty
        /// list, which means no definitions are requested for it.
        /// </summary>
        private IList<DlpPolicy> GetLastPolicies_(IList<DlpPolicy> fetchedDLPPolicies, bool policiesUpdated, bool clusterChanged, StorageType storageType)
        {
            if ((null == fetchedDLPPolicies || 0 == fetchedDLPPolicies.Count) && (!policiesUpdated))
            {
                if (clusterChanged)
                {
                    return new List<DlpPolicy>();
                }
                else
                {
                    return policyDataSource_.GetPolicies(storageType, string.Empty) ?? new List<DlpPolicy>();
                }
            }
            return fetchedDLPPolicies ?? new List<DlpPolicy>();
        }

        /// <summary>
        /// Returns distinct definition ids in order of first appearance across policies and their
        /// bodies, skipping null definitions. List.Contains makes each check linear in the number
        /// of ids already collected.
        /// </summary>
        private IList<UInt64> PrepareRequestedDefinitions_(ICollection<DlpPolicy> fromPolicies)
        {
            List<UInt64> result = new List<UInt64>();
            if (null == fromPolicies || 0 == fromPolicies.Count)
            {
                return result;
            }

            foreach (DlpPolicy policy in fromPolicies)
            {
                foreach (BasePolicyBody bodies in policy)
                {
                    foreach (PolicyDefinition def in bodies)
                    {
                        if (null != def && !result.Contains(Convert.ToUInt64(def.Id)))
                        {
                            result.Add(Convert.ToUInt64(def.Id));
                        }
                    }
                }
            }

            return result;
        }

        #endregion

        #region PostProcess Implementation

        /// <summary>
        /// Each snapshot is read before it is overwritten, and a signature is stored only when the
        /// snapshot changed. For example, pool snapshot 12 and server snapshot 12 keep the old
        /// signature, while 11 replaces it. Commit runs once, after both the machine and the user
        /// entries are set.
        /// </summary>
        private void SetSnapshotsAndSignatures_()
        {
            bool isEqualSnapshot = this.serverSnapshotForMachineRequest_ == this.sessionPool_.GetSnapshot(this.computerName_, null, null);
            this.sessionPool_.SetSnapshot(this.computerName_, null, null, this.serverSnapshotForMachineRequest_);
            if (!isEqualSnapshot)
            {
                this.sessionPool_.SetSignature(this.computerName_, null, null, this.serverSignatureForMachineRequest_);
            }

            if (this.userPoliciesRecieved_)
            {
                isEqualSnapshot = this.serverSnapshotForUserRequest_ == this.sessionPool_.GetSnapshot(this.computerName_, this.sessionContext_.UserSID, this.sessionContext_.UserName);
                this.sessionPool_.SetSnapshot(this.computerName_, this.sessionContext_.UserSID, this.sessionContext_.UserName, this.serverSnapshotForUserRequest_);
                if (!isEqualSnapshot)
                {
                    this.sessionPool_.SetSignature(this.computerName_, this.sessionContext_.UserSID, this.sessionContext_.UserName, this.serverSignatureForUserRequest_);
                }
            }

            this.sessionPool_.Commit();
        }

        private void SetLastUpdate_()
        {
            dataRepository_.StoreData(LastPolicyUpdateStoreKey, DateTime.Now.ToString(), true);
        }

        #endregion

        #region Helper methods
        /// <summary>
        /// Direct casts mean AgentVersion and AgentType must already be stored with those types;
        /// Convert.ToString turns a missing string item into an empty string.
        /// </summary>
        private void ApplyConfiguration_()
        {
            this.computerName_ = Convert.ToString(config_["ComputerName"]);
            this.agentVersion_ = (AgentVersion)config_["AgentVersion"];
            this.clientId_ = Convert.ToString(config_["AgentId"]);
            this.agentType_ = (Caltavex.Common.Domain.AgentTypes)config_["AgentType"];
            this.machineToken_ = Convert.ToString(config_["MachineToken"]);
        }

        /// <summary>
        /// The IV taken from the payload must be set on the key handle before Decrypt, because the
        /// decryption takes its IV from the handle's state rather than from an argument.
        /// </summary>
        private byte[] DecryptPolicyPayload_(byte[] payload)
        {
            byte[] payloadData;
            byte[] rawDataIv;
            CryptoUtils.DecomposePolicyPayload(payload, out payloadData, out rawDataIv);

            tracer_.Debug("WSPolicyUpdater::_DecryptPolicyPayload - Calling SetIV in Secure Storage");
            secureStorage_.SetIV(policyEncryptionKeyHandle_, rawDataIv);
            tracer_.Debug("WSPolicyUpdater::_DecryptPolicyPayload - Called SetIV in Secure Storage successfully");
            tracer_.Debug("WSPolicyUpdater::_DecryptPolicyPayload - Calling Decrypt in Secure Storage");
            byte[] decryptedPayload = secureStorage_.Decrypt(policyEncryptionKeyHandle_, payloadData);
            tracer_.Debug("WSPolicyUpdater::_DecryptPolicyPayload - Called Decrypt in Secure Storage successfully");

            return decryptedPayload;
        }

        #endregion
    }

    /// <summary>
    /// Reads signed, encrypted policy and definition payloads that are stored in the local registry
    /// instead of fetching them from a server.
    /// </summary>
    public class RegistryPolicyUpdateProvider : BasePolicyUpdaterProvider
    {
        private const int USER_HIVE_WAIT_TIMEOUT_MILLISECONDS = 60000;
        private const int USER_HIVE_WAIT_INTERVAL_MILLISECONDS = 1000;

        /// <summary>
        /// Stored machine-settings policy captured at construction; it fills in when the registry
        /// holds no machine-settings policy.
        /// </summary>
        DlpPolicy globalSettingsPolicy_;

        /// <summary>
        /// Construction throws if the data source has no stored machine-settings policy.
        /// </summary>
        public RegistryPolicyUpdateProvider(Caltavex.Utils.Trace.Tracer tracer, IConfiguration config, IDataRepository dataRepository, PolicyUpdaterSessionContext sessionContext, IReadWritePolicyDataSource policyDataSource, int policyEncryptionKeyHandle)
            : base(tracer, config, dataRepository, sessionContext, policyDataSource, policyEncryptionKeyHandle)
        {
            this.SetGlobalSettingsPolicy_();
        }

        #region Provider specific methods
        /// <summary>
        /// User policies are read before machine policies. Because AddGlobalSettingsPolicy_ always
        /// leaves at least one machine policy, a single machine-settings entry with no user
        /// policies means nothing was found in the registry and is reported as Fail. Any exception,
        /// including a user hive that never loads, also ends as Fail.
        /// </summary>
        protected override ProviderReturnValues GetPolicies_()
        {
            try
            {
                this.GetUserPoliciesFromRegistry_();
                this.GetMachinePoliciesFromRegistry_();

                if (1 == machineDlpPolicies_.Count && DlpPolicyUtils.CompareIds(machineDlpPolicies_[0].Id, ReservedPolicyIds.ReservedIds.MACHINE_SETTINGS) && 0 == userDlpPolicies_.Count)
                {
                    return ProviderReturnValues.Fail; // only Machine Settings is not enough - no machine policies were found
                }
            }
            catch (Exception e)
            {
                // if any of the above fails - pull is fail
                tracer_.Error(e);
                return ProviderReturnValues.Fail;
            }
            return ProviderReturnValues.Success;
        }

        /// <summary>
        /// existingDefs is not consulted here; every requested id found in the machine or user
        /// registry payload is added to fullDefinitions_. GetUserRegKey_ is called again, so a
        /// missing hive can add another wait of up to 60 seconds.
        /// </summary>
        protected override ProviderReturnValues GetDefinitions_(IList<UInt64> requestedDefs, IDictionary<UInt64, UInt32> existingDefs)
        {
            try
            {
                // PortScan + DLP
                this.GetDefinitionsFromRegistry_(requestedDefs, Registry.LocalMachine, AgentEnvironmentUtils.AdaptPath(PublishConstants.DPSRegistryKeys.ProtectorKey));

                // Safeport + Encrypton + HW Access
                RegistryKey userKey = this.GetUserRegKey_();
                if (null != userKey)
                {
                    this.GetDefinitionsFromRegistry_(requestedDefs, userKey, AgentEnvironmentUtils.AdaptPath(PublishConstants.DPSRegistryKeys.ProtectorKey));
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e);
                return ProviderReturnValues.Fail;
            }
            return ProviderReturnValues.Success;
        }

        /// <summary>
        /// The values built into tempConfig become publishConfig_.
        /// </summary>
        protected override ProviderReturnValues ProcessPolicies_()
        {
            // The configuration is fully built under its modification lock before the
            // publishConfig_ reference is replaced, so readers of PublishConfig see either the old
            // object or a complete new one.
            this.AnalyzeUpdateResults_();

            IConfiguration tempConfig = new ReadWriteMemoryConfiguration();
            tempConfig.AcquireModificationLock();
            tempConfig["policiesDistances"] = this.GetPolicyDistances_();
            tempConfig["licensedApplicationFeatures"] = this.GetLicensedFeatures_();
            tempConfig["clusterIdentifier"] = string.Empty;
            tempConfig.ReleaseModificationLock();
            this.publishConfig_ = tempConfig;

            return ProviderReturnValues.Success;
        }

        /// <summary>
        /// Always false, so stored definitions are treated as existing and stored policies serve as
        /// the fallback in GetLastPolicies_.
        /// </summary>
        public override bool MachinePoliciesProviderChanged { get { return false; } }
        public override bool UserPoliciesProviderChanged { get { return false; } }

        /// <summary>
        /// Records nothing, so GetProviderLastAttempt_ reads whatever is already in the data
        /// repository, or DenialAtSource when nothing is there.
        /// </summary>
        protected override void SetProviderLastAttempt_(ProviderReturnValues result)
        {
        }
        #endregion

        #region DistancesString Formation

        /// <summary>
        /// Builds "id,distance;" for user policies first, then machine policies, and drops the
        /// trailing separator. For example, user policy 5 with distance 2 and machine policy 7 with
        /// distance 0 give "5,2;7,0". No policies give an empty string.
        /// </summary>
        private string GetPolicyDistances_()
        {
            StringBuilder sb = new StringBuilder();
            this.BuildPolicyDistances_(sb, this.userDlpPolicies_);
            this.BuildPolicyDistances_(sb, this.machineDlpPolicies_);
            if (0 < sb.Length)
            {
                return sb.ToString(0, sb.Length - 1);
            }
            return string.Empty;
        }

        private void BuildPolicyDistances_(StringBuilder sb, IList<DlpPolicy> policies)
        {
            foreach (DlpPolicy policy in policies)
            {
                sb.Append(policy.Id);
                sb.Append(",");
                sb.Append(policy.Distance);
                sb.Append(";");
            }
        }

        #endregion

        #region Features string

        /// <summary>
        /// A fixed feature set; it is not read from configuration or from any licence data.
        /// </summary>
        private string GetLicensedFeatures_()
        {
            ApplicationFeatures features = ApplicationFeatures.General |
                                           ApplicationFeatures.DataSecurity |
                                           ApplicationFeatures.PortScan |
                                           ApplicationFeatures.SafePort;
            return features.ToString();
        }

        #endregion

        #region Fetch policies from registry methods
        /// <summary>
        /// Keys that are missing are skipped. Hashes are folded into the machine signature in this
        /// key order, so the order affects the signature.
        /// </summary>
        private void GetMachinePoliciesFromRegistry_()
        {
            // portscan + dlp
            this.GetPolicyFromRegistry_(Registry.LocalMachine, AgentEnvironmentUtils.AdaptPath(PublishConstants.DPSRegistryKeys.ProtectorKey));

            // encryption
            this.GetPolicyFromRegistry_(Registry.LocalMachine, AgentEnvironmentUtils.AdaptPath(PublishConstants.DPSRegistryKeys.EncryptorKey));

            // global settings per user
            this.GetPolicyFromRegistry_(Registry.LocalMachine, AgentEnvironmentUtils.AdaptPath(PublishConstants.DPSRegistryKeys.SettingsKey));

            // HW Access + SafePort
            this.GetPolicyFromRegistry_(Registry.LocalMachine, AgentEnvironmentUtils.AdaptPath(PublishConstants.DPSRegistryKeys.ProtectorAgentKey));

            this.AddGlobalSettingsPolicy_();

            // this is done to make sure the the Machine Policies will be updated
            this.serverSnapshotForMachineRequest_ = this.sessionPool_.GetSnapshot(this.computerName_, null, null) - 1;
        }

        /// <summary>
        /// Without a configured user SID the method returns before userPoliciesRecieved_ is set, so
        /// every user stage is skipped for this run.
        /// </summary>
        private void GetUserPoliciesFromRegistry_()
        {
            RegistryKey userKey = this.GetUserRegKey_();
            if (null == userKey)
            {
                return;
            }

            this.GetPolicyFromRegistry_(userKey, AgentEnvironmentUtils.AdaptPath(PublishConstants.DPSRegistryKeys.ProtectorKey));

            this.GetPolicyFromRegistry_(userKey, AgentEnvironmentUtils.AdaptPath(PublishConstants.DPSRegistryKeys.SettingsKey));

            this.userPoliciesRecieved_ = true;

            // this is done to make sure the the User Policies will be updated
            this.serverSnapshotForUserRequest_ = this.sessionPool_.GetSnapshot(this.computerName_, this.sessionContext_.UserSID, this.sessionContext_.UserName) - 1;
        }

        private string GetCurrentUserSid_()
        {
            if (this.config_.HasItem("UserId"))
            {
                return Convert.ToString(this.config_["UserId"]);
            }
            return string.Empty;
        }

        /// <summary>
        /// Polls once a second for up to 60 seconds for the user's hive to appear under HKEY_USERS,
        /// then throws.
        /// </summary>
        private RegistryKey OpenUserRootKey_(string currentUserSid)
        {
            this.tracer_.Info("opening user root key: {0}\\{1}", Registry.Users.Name, currentUserSid);
            DateTime timeoutStartTime = DateTime.Now;
            RegistryKey userKey = null;

            while ((DateTime.Now - timeoutStartTime).TotalMilliseconds < USER_HIVE_WAIT_TIMEOUT_MILLISECONDS)
            {
                userKey = Registry.Users.OpenSubKey(currentUserSid);
                if (null != userKey)
                {
                    return userKey;
                }
                System.Threading.Thread.Sleep(USER_HIVE_WAIT_INTERVAL_MILLISECONDS);
            }
            throw new Exception("failed to open user root key");
        }

        private RegistryKey GetUserRegKey_()
        {
            string currentUserSid = this.GetCurrentUserSid_();
            if (string.IsNullOrEmpty(currentUserSid))
            {
                return null;
            }
            return this.OpenUserRootKey_(currentUserSid);
        }

        /// <summary>
        /// Needs PolicySize, the numbered Policy chunks, Signature and Distance; a missing
        /// PolicySize or Distance makes its cast throw. A policy goes to the machine list only when
        /// key is Registry.LocalMachine itself; any other root counts as user, and its hash is
        /// folded into the matching running signature.
        /// </summary>
        private bool GetPolicyFromRegistry_(RegistryKey key, string subKey)
        {
            using (RegistryKey regKey = key.OpenSubKey(subKey))
            {
                if (null == regKey)
                {
                    return false;
                }

                int payloadSize = (int)regKey.GetValue("PolicySize");
                byte[] policyPayload = GetPayload_(regKey, "Policy", payloadSize);
                byte[] signature = (byte[])regKey.GetValue("Signature");
                int distance = (int)regKey.GetValue("Distance");

                byte[] hash;
                DlpPolicy policy = this.ParsePolicyPayload_(policyPayload, signature, out hash);
                policy.Distance = distance;

                if (key == Registry.LocalMachine)
                {
                    this.machineDlpPolicies_.Add(policy);
                    this.serverSignatureForMachineRequest_ = ComputeCombinedHashes_(this.serverSignatureForMachineRequest_, hash);
                }
                else
                {
                    this.userDlpPolicies_.Add(policy);
                    this.serverSignatureForUserRequest_ = ComputeCombinedHashes_(this.serverSignatureForUserRequest_, hash);
                }

                return true;
            }
        }
        #endregion
        #region Fetch Definitions from registry methods

        /// <summary>
        /// Uses the same chunked layout as policies, under DefinitionsSize, Definitions1,
        /// Definitions2 and so on, with DefinitionsSignature. A missing subkey returns false and
        /// adds nothing.
        /// </summary>
        private bool GetDefinitionsFromRegistry_(IList<UInt64> requestedDefs, RegistryKey key, string subKey)
        {
            using (RegistryKey regKey = key.OpenSubKey(subKey))
            {
                if (null == regKey)
                {
                    return false;
                }

                int payloadSize = (int)regKey.GetValue("DefinitionsSize");
                byte[] definitionsPayload = GetPayload_(regKey, "Definitions", payloadSize);
                byte[] signature = (byte[])regKey.GetValue("DefinitionsSignature");

                this.ParseDefinitionsPayload_(requestedDefs, definitionsPayload, signature);
                return true;
            }
        }

        /// <summary>
        /// Chunks are named valueName1, valueName2 and so on, and chunk i is copied to offset i
        /// times the chunk length. For example, with a chunk length of 1000 and a size of 2500, i
        /// runs 0 to 2 and reads three chunks into offsets 0, 1000 and 2000.
        /// </summary>
        private static byte[] GetPayload_(RegistryKey regKey, string valueName, int size)
        {
            byte[] payload = new byte[size];
            for (int i = 0; i <= size / PublishConstants.MaxPolicyChunkLengthInBytes; ++i)
            {
                byte[] chunk = (byte[])regKey.GetValue(string.Format("{0}{1}", valueName, i + 1));
                Array.Copy(chunk, 0, payload, i * PublishConstants.MaxPolicyChunkLengthInBytes, chunk.Length);
            }
            return payload;
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Chains each new hash onto the previous combined value, starting from the empty array set
        /// in the base constructor.
        /// </summary>
        private static byte[] ComputeCombinedHashes_(byte[] prevHash, byte[] currentHash)
        {
            return BasicCryptoUtils.ComputeCombinedHash(new byte[][] { prevHash, currentHash });
        }

        /// <summary>
        /// Definitions pass the same signature, decryption and inflation path as policies. Each
        /// child of the XML root is imported as one definition, and only ids found in requestedDefs
        /// are kept. Any failure is rethrown as SOperationAbortedException.
        /// </summary>
        private void ParseDefinitionsPayload_(IList<UInt64> requestedDefs, byte[] payload, byte[] signature)
        {
            try
            {
                byte[] hash;
                string defsXml = this.ParsePayload_(payload, signature, out hash);

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the decrypted XML are
                // not fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(defsXml);

                foreach (XmlElement defXmlElem in xmlDoc.DocumentElement.ChildNodes)
                {
                    PolicyDefinition def = PolicyDefinition.ImportDefinition(defXmlElem.OuterXml);
                    if (requestedDefs.Contains(Convert.ToUInt64(def.Id)))
                    {
                        this.fullDefinitions_.Add(def);
                    }
                }
            }
            catch (Exception e)
            {
                throw SOperationAbortedException.FromException(e, Errors.General, "Invalid definitions payload");
            }

        }

        /// <summary>
        /// Adds the stored machine-settings policy only when the registry did not supply one, so
        /// the machine list always holds exactly one such entry.
        /// </summary>
        private void AddGlobalSettingsPolicy_()
        {
            if (null == GetPolicyById_(this.machineDlpPolicies_, (ulong)ReservedPolicyIds.ReservedIds.MACHINE_SETTINGS))
            {
                this.machineDlpPolicies_.Add(this.globalSettingsPolicy_);
            }
        }

        private void SetGlobalSettingsPolicy_()
        {
            IList<DlpPolicy> curMachineSettingsPolicy = policyDataSource_.GetPolicies(StorageType.PolicyMachineRegistry, "$$$settings");
            if (0 == curMachineSettingsPolicy.Count)
            {
                throw new Exception("no machine settings policy available");
            }

            this.globalSettingsPolicy_ = GetPolicyById_(curMachineSettingsPolicy, (ulong)ReservedPolicyIds.ReservedIds.MACHINE_SETTINGS);
            if (null == this.globalSettingsPolicy_)
            {
                throw new Exception("no global settings policy available");
            }
        }

        /// <summary>
        /// Linear scan that returns the first policy whose id converts to the given value, or null
        /// when none matches.
        /// </summary>
        private DlpPolicy GetPolicyById_(IList<DlpPolicy> policies, ulong id)
        {
            foreach (DlpPolicy policy in policies)
            {
                if (Convert.ToUInt64(policy.Id) == id)
                {
                    return policy;
                }
            }
            return null;
        }
        #endregion
    }
}
