/*
 * Publishes the agent's protector, encryptor and user policies into registry keys under the local
 * machine hive, then tells the port-and-device controller to read or refresh them; most of the
 * other public methods pass calls straight to that controller. ProcessPolicies runs the work on
 * its own thread with a 90-second limit. The worker hashes the policy session snapshot and
 * signature and returns early when the hash matches the one stored in the registry, unless an
 * update is forced. Otherwise it builds one shared publish configuration and applies the encryptor
 * settings. Then, under a machine-wide named mutex, it clears the stored hash, rewrites the
 * machine and user policy subkeys, and writes the new hash last. The fields forceNextUpdate_,
 * forcedCrawler_ and protectionStatus_ carry state between runs, and suspend and resume set them
 * before they republish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Repository;
using Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders;
using Caltavex.Common;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;
using Microsoft.Win32;

namespace Caltavex.Backend.Agent.Controller.Policy.Connectors
{
    /// <summary>
    /// This class implements IPolicyConnector, IProtectorPolicyConnector
    /// This class is a sort of a Facade pattern that provides methods to be called by the
    /// UI (through Remoting calls)in order to abstract the Controller code from the UI code.
    /// This means that methods in this class can be called in order to perform activities
    /// previously performed by EvidUtl.exe application.
    /// </summary>
    public class ProtectorPolicyConnector : IPolicyConnector, IProtectorPolicyConnector
    {
        public delegate void ErrorEventHandler(string errorData);
        /// <summary>
        /// Subkey name that CleanRegistrySubKeys_ keeps when it empties a policy key, together with
        /// the DLP policies subkey.
        /// </summary>
        private const string NO_MERGE_KEY = @"__NOMERGE__";
        /// <summary>
        /// The Global prefix puts the mutex in the machine-wide namespace, so processes in other
        /// sessions that open the same name are serialized with the registry rewrite done here.
        /// </summary>
        private const string SIMON_POLICY_UPDATE_MUTEX_NAME = @"Global\SimonPolicyUpdate";
        /// <summary>
        /// How long ProcessPolicies waits for its worker thread before it aborts the thread and
        /// reports failure; this includes any time spent waiting for the mutex.
        /// </summary>
        private const int POLICY_PROCESSING_TIMEOUT_MILLISECONDS =  90 * 1000;  // 90 seconds
        /// <summary>
        /// Minimum body version for each feature name. GetPoliciesForFeature_ indexes this
        /// dictionary with its feature argument, so only these three names can be passed there
        /// without a KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, int> SUPPORTED_POLICY_VERSIONS;
        /// <summary>
        /// Path relative to HKEY_LOCAL_MACHINE, used with Registry.LocalMachine.OpenSubKey and
        /// CreateSubKey, and the key that also holds the PoliciesHash value.
        /// </summary>
        private static readonly string MACHINE_POLICY_KEY_RELATIVE_PATH;
        /// <summary>
        /// Relative path that still contains the {0} placeholder, which is filled with the current
        /// user's SID.
        /// </summary>
        private static readonly string USER_POLICY_KEY_RELATIVE_PATH_FORMAT;
        /// <summary>
        /// The machine path prefixed with the root key name; it goes into the publish configuration
        /// for the publishers.
        /// </summary>
        private static readonly string MACHINE_POLICY_KEY_FULL_PATH;
        private static readonly string USER_POLICY_KEY_FULL_PATH_FORMAT;
        private readonly PolicyPublisher publisher_;
        private readonly Tracer tracer_;
        private readonly IReadOnlyPolicyDataSource policyRepository_;
        private readonly IDataRepository dataStorage_;
        private readonly IPortAndDeviceController simonController_;
        private readonly DataCentricRepositoryUtilizer repositoryUtilizer_;
        private readonly IConfiguration serviceConfig_;
        private readonly string computerName_;
        /// <summary>
        /// Written only by SuspendProtection and ResumeProtection, and read into the
        /// SuspendedBoolean item when the publish configuration is built.
        /// </summary>
        private ProtectionStatus protectionStatus_;
        /// <summary>
        /// Set by suspend and resume so that the next run skips the unchanged-hash check; cleared
        /// once a run gets past that check.
        /// </summary>
        private bool forceNextUpdate_;
        /// <summary>
        /// Written inside PublishEncryptorPolicies_, which runs after the hash check, so a value
        /// set in one run only affects the check of the following run. Its current value is also
        /// copied into ForceEncryptorCrawler.
        /// </summary>
        private bool forcedCrawler_;

        /// <summary>
        /// Builds the registry paths once. With a format of "&lt;agent
        /// key&gt;&lt;VerLatest&gt;\{0}", the machine path fills {0} with the machine subkey name
        /// and the user format keeps {0}. The same format is then prefixed with the root key name
        /// to give the full-path variants.
        /// </summary>
        static ProtectorPolicyConnector()
        {
            SUPPORTED_POLICY_VERSIONS = new Dictionary<string, int>();
            SUPPORTED_POLICY_VERSIONS.Add("$$$protector", ProtectorPolicyBody.Version);
            SUPPORTED_POLICY_VERSIONS.Add("$$$encryptor", EncryptorPolicyBody.Version);
            SUPPORTED_POLICY_VERSIONS.Add("$$$agentprotector", ProtectorAgentPolicyBody.Version);

            StringBuilder formatString = new StringBuilder();
            formatString.Append(AgentUtils.GetPortAndDevicePoliciesRegKey());
            formatString.Append(PublishConstants.RegistryKeys.VerLatest);
            // The placeholder is filled either with the machine policies subkey name or with a
            // user SID.
            formatString.Append(@"\{0}");
            string formatStringValue = formatString.ToString();
            MACHINE_POLICY_KEY_RELATIVE_PATH = String.Format(formatStringValue, PublishConstants.RegistryKeys.MachinePoliciesSubKeyName);
            USER_POLICY_KEY_RELATIVE_PATH_FORMAT = formatStringValue;

            // prepend registry root key
            formatString.Insert(0, @"\");
            // The two inserts at index 0 run in reverse order, giving
            // "HKEY_LOCAL_MACHINE\<relative path>" for both the machine path and the user format.
            formatString.Insert(0, Registry.LocalMachine.Name);
            formatStringValue = formatString.ToString();
            MACHINE_POLICY_KEY_FULL_PATH = String.Format(formatStringValue, PublishConstants.RegistryKeys.MachinePoliciesSubKeyName);
            USER_POLICY_KEY_FULL_PATH_FORMAT = formatStringValue;
        }

        /// <summary>
        /// Clones the tracer under the class name and reads ComputerName once for later hash
        /// computation. It then publishes policies immediately, so construction blocks for up to
        /// the 90-second timeout.
        /// </summary>
        public ProtectorPolicyConnector(IPortAndDeviceController simonController, IReadOnlyPolicyDataSource policyRepository, IDataRepository dataStorage, IPublishChainProvider publishChainProvider, DataCentricRepositoryUtilizer repositoryUtilizer,
                                        Tracer tracer, IConfiguration serviceConfig)
        {
            tracer_ = tracer.Clone(GetType().Name);
            publisher_ = new PolicyPublisher(tracer_, publishChainProvider);
            policyRepository_ = policyRepository;
            dataStorage_ = dataStorage;
            simonController_ = simonController;
            repositoryUtilizer_ = repositoryUtilizer;
            serviceConfig_ = serviceConfig;
            computerName_ = Convert.ToString(serviceConfig_["ComputerName"]);
            // The boolean result is discarded here; a failure shows only in the worker's trace
            // output.
            ProcessPolicies();
        }

        /// <summary>
        /// This method can be used to notify the Security Agent
        /// that the backend has updated Policies and the Security Agent
        /// need to Read them again.
        /// </summary>
        public bool ProcessPolicies()
        {
            // Added Thread because COM use STA Thread and cannot be invoked from this thread
            Thread t = new Thread(ProcessPoliciesNoThrow_);
            // ParameterizedThreadStart returns nothing, so the worker reports its outcome through
            // this shared box.
            Result result = new Result();
            t.Start(result);
            // Join returns false when the timeout expires before the worker finishes.
            bool success = t.Join(POLICY_PROCESSING_TIMEOUT_MILLISECONDS);
            if (!success)
            {
                t.Abort();
            }

            // Value starts false and the worker sets it to true only after ProcessPolicies_
            // returns. A run that times out or throws therefore reports false, and an early return
            // for an unchanged hash reports true.
            return success && result.Value;
        }

        /// <summary>
        /// Mutable holder that both the calling thread and the worker thread see for a single run.
        /// </summary>
        private class Result
        {
            public bool Value;
        }

        /// <summary>
        /// Catches every exception, because an exception left unhandled on a thread started this
        /// way would end the process instead of reaching the caller.
        /// </summary>
        private void ProcessPoliciesNoThrow_(object result)
        {
            Result output_result = (Result) result;
            try
            {
                ProcessPolicies_();
                output_result.Value = true;
            }
            catch (Exception e)
            {
                tracer_.Error(e);
                output_result.Value = false;
            }
        }

        /// <summary>
        /// The order matters: the hash check comes first, then policy selection, the publish
        /// configuration and the encryptor settings. Registry publishing runs under the mutex, and
        /// the controller is notified last.
        /// </summary>
        private void ProcessPolicies_()
        {
            tracer_.Info("ProcessPolicies started");
            // The hash is computed before any publishing and written to the registry only after
            // the machine and user policies succeed.
            string policyCollectionHash = GeneratePolicyCollectionHash_();
            // Chooses RefreshPolicy (true) or ReadPolicy (false) at the end; it stays true
            // whenever any forcing condition bypasses the hash check.
            bool crawlerUpdateRequired = true;

            tracer_.Debug("forceNextUpdate_={0}, forcedCrawler_={1}", forceNextUpdate_, forcedCrawler_);
            // Any single forcing condition skips the comparison and also keeps
            // crawlerUpdateRequired true.
            if (!forceNextUpdate_ && !forcedCrawler_ && !AgentUtils.IsOutputPolicies())
            {
                // notify Simon only if there're new policies
                crawlerUpdateRequired = false;
                // Returns an empty string when the key, the value or the read is missing; a run
                // interrupted between clearing and rewriting the hash leaves it empty.
                string registryHash = ReadPolicyCollectionHash_();
                if (registryHash == policyCollectionHash)
                {
                    tracer_.Info("Policy collection hasn't changed - aborting Simon policy update");
                    return;
                }
            }

            // Cleared as soon as the check is passed, so a later exception in this run does not
            // keep the forced state for the next run.
            forceNextUpdate_ = false;

            // Only policies that carry a $$$protector body at the supported version or newer are
            // returned.
            List<DlpPolicy> machinePolicies = GetPoliciesForFeature_(StorageType.Local, "$$$protector");
            if ((machinePolicies == null) || (machinePolicies.Count == 0))
            {
                tracer_.Warning("No protector machine policy was found! Loading default.");

                // The fallback policy text comes from data storage, so machine publishing always
                // has at least one protector policy.
                string defaultProtectorPolicy = dataStorage_.GetData("defaultProtectorPolicy", true);
                machinePolicies.Add(DlpPolicy.CreateOfflinePolicy(defaultProtectorPolicy, true));
            }

            // must be called prior to the users HDE policies publishing
            // for the administrative mode of the comle.exe to work - see #14706 / #26383
            IConfiguration publishConfig = GeneratePublishConfig_(GetPoliciesForFeature_(StorageType.Local, "$$$agentprotector")); // uses: PublishedServerConfiguration, baseAgentPolicyBody

            List<DlpPolicy> machineEncryptorPolicies = GetPoliciesForFeature_(StorageType.Local, "$$$encryptor");
            // Besides writing encryptor flags into publishConfig, this also sets the HDE security
            // action on the protector machine policies before they are published below.
            PublishEncryptorPolicies_(publishConfig, machineEncryptorPolicies, machinePolicies);

                // The mutex is created without initial ownership and WaitOne has no timeout, so
                // waiting here uses up the 90-second budget of ProcessPolicies.
                Mutex policyUpdateMutex = new Mutex(false, SIMON_POLICY_UPDATE_MUTEX_NAME);
                tracer_.Info("Waiting for ownership of the policy update mutex");
                policyUpdateMutex.WaitOne();
                tracer_.Info("Got ownership of the policy update mutex");

                // The stored hash is empty for the whole time the keys are being rewritten;
                // PoliciesHash holds the new value only once both machine and user publishing have
                // completed.
                try
                {
                    // update registry
                    // clear policies hash first to ensure there're no modifications while Simon is reading policies
                    PublishPoliciesHash_(String.Empty);

                    // Machine policies are published before user policies, because each sets the
                    // shared policyType item before its own loop.
                    PublishMachinePolicies_(publishConfig,machinePolicies);

                    List<DlpPolicy> userPolicies = GetPoliciesForFeature_(StorageType.User, "$$$protector");
                    PublishUserPolicies_(publishConfig, userPolicies);

                    // at last after the policies were published we update the hash to indicate success (if Simon will crash, we'll reread the policies from the registry)
                    PublishPoliciesHash_(policyCollectionHash);
                }
                finally
                {
                    // Released in finally, so the mutex is not left owned when publishing throws
                    // and the next run (or another process waiting on the same name) can still
                    // acquire it.
                    policyUpdateMutex.ReleaseMutex();
                    tracer_.Info("Released the policy update mutex");
                }

            // The registry and the hash are already updated at this point, so a controller that
            // has not started picks the policies up when it starts.
            if (!simonController_.Started)
            {
                // there's no point in sending ReadPolicy/RefreshPolicies request to Simon now
                // Simon will load the polices from the registry after it is started
                tracer_.Info("Simon isn't started yet, so don't send ReadPolicy message");
                return;
            }

            // RefreshPolicy is sent when the run was forced or when AgentUtils.IsOutputPolicies is
            // true; otherwise ReadPolicy is sent for a changed hash.
            SimonErrors error = crawlerUpdateRequired ? simonController_.RefreshPolicy() : simonController_.ReadPolicy();

            if (error != SimonErrors.SimonNoError)
            {
                // The exception is caught by ProcessPoliciesNoThrow_, which makes ProcessPolicies
                // return false.
                throw new Exception("Simon failed to read policies from the registry");
            }

            tracer_.Info("ProcessPolicies complete");
        }

        /// <summary>
        /// Always returns a new list, never null; it is empty when the repository returns null or
        /// when no policy passes the filters.
        /// </summary>
        private List<DlpPolicy> GetPoliciesForFeature_(StorageType storageType, string feature)
        {
            List<DlpPolicy> policies = new List<DlpPolicy>();

            IList<DlpPolicy> source_policies = policyRepository_.GetPolicies(storageType, feature);

            if (source_policies == null)
            {
                return policies;
            }

            int policyBodyVersion;
            foreach (DlpPolicy policy in source_policies)
            {
                // unless the policy has the sent feature defined, ignore it
                if (!policy.HasBody(feature))
                {
                    continue;
                }

                // The body is fetched only for its version number; the body value itself is
                // discarded.
                policy.GetBody(feature, out policyBodyVersion);
                // For example, if the supported version for the feature is 5, a body of version 4
                // is skipped with a warning and versions 5 or 6 are kept.
                if (policyBodyVersion < SUPPORTED_POLICY_VERSIONS[feature])
                {
                    tracer_.Warning("Ignoring out of date policy id={0}, body version={1}, name={2}", policy.Id, policyBodyVersion, policy.Name);
                    continue;
                }

                policies.Add(policy);
            }

            return policies;
        }

        /// <summary>
        /// Marks HDE as enabled in the publish configuration, and decides whether the encryptor
        /// crawler must be forced by comparing the revisions stored in the service configuration
        /// with the current ones. It also derives the HDE security action onto the protector
        /// policies.
        /// </summary>
        private void PublishEncryptorPolicies_(IConfiguration publishConfig, IList<DlpPolicy> encryptorMachinePolicies, IEnumerable<DlpPolicy> protectorMachinePolicies)
        {
            // Null means no revisions were recorded yet, while an empty string means the previous
            // run had no encryptor policies; the check below treats both the same.
            string previousEncryptionPoliciesHash = null;
            if (serviceConfig_.HasItem("EncryptorPolicyRevisions"))
            {
                previousEncryptionPoliciesHash = (string)serviceConfig_["EncryptorPolicyRevisions"];
            }

            // Reset on every call, so the crawler is forced only by a change found in this run.
            forcedCrawler_ = false;
            if (encryptorMachinePolicies.Count > 0)
            {
                publishConfig.AcquireModificationLock();
                // This overrides the false default that AddRegistryKeyPaths_ placed in the
                // configuration earlier in the run.
                publishConfig["hardDiskEncryptionEnabled"] = true;
                publishConfig.ReleaseModificationLock();

                if (String.IsNullOrEmpty(previousEncryptionPoliciesHash))
                {
                    forcedCrawler_ = true;
                }

                // For example, policies with revisions 7 and 3 give "3, 7, ".
                string newEncryptorRevisions = ComputeEncryptorPoliciesRevisions_(encryptorMachinePolicies);

                // Ordinal string comparison: a null or empty previous value never equals a
                // non-empty revision string, so the first run with encryptor policies always
                // stores the revisions.
                if (previousEncryptionPoliciesHash != newEncryptorRevisions)
                {
                    forcedCrawler_ = true;

                    serviceConfig_.AcquireModificationLock();
                    serviceConfig_["EncryptorPolicyRevisions"] = newEncryptorRevisions;
                    serviceConfig_.ReleaseModificationLock();
                }
            }
            else
            {
                // Clearing the stored revisions makes the next appearance of encryptor policies
                // count as new and force the crawler.
                serviceConfig_.AcquireModificationLock();
                serviceConfig_["EncryptorPolicyRevisions"] = String.Empty;
                serviceConfig_.ReleaseModificationLock();
            }

            publishConfig.AcquireModificationLock();
            // Written on every call, so a false value replaces a true one left by an earlier run.
            publishConfig["ForceEncryptorCrawler"] = forcedCrawler_;
            publishConfig.ReleaseModificationLock();

            SecurityActions securityAction = DlpPolicyUtils.GetHdeSecurityAction(encryptorMachinePolicies);
            tracer_.Info("Setting Encryptor policy to {0}, force crawler is {1}", securityAction, forcedCrawler_);
            // The security action is derived from the encryptor policies (possibly none) and
            // written into each protector machine policy before they are published.
            DlpPolicyUtils.SetProtectorHdeSecurityAction(securityAction, protectorMachinePolicies);
        }

        /// <summary>
        /// Sorting makes the string independent of the order in which the repository returned the
        /// policies. An empty list gives an empty string, which equals the value stored when no
        /// encryptor policies exist.
        /// </summary>
        private static string ComputeEncryptorPoliciesRevisions_(IList<DlpPolicy> encryptorMachinePolicies)
        {
            List<uint> revisions = new List<uint>(encryptorMachinePolicies.Count);
            foreach (DlpPolicy policy in encryptorMachinePolicies)
            {
                revisions.Add(policy.Revision);
            }

            revisions.Sort();
            StringBuilder hash = new StringBuilder();
            foreach (uint revision in revisions)
            {
                hash.AppendFormat("{0}, ", revision);
            }

            string newEncryptorRevisions = hash.ToString();
            return newEncryptorRevisions;
        }

        /// <summary>
        /// With no user SID in the service configuration, nothing is cleaned or published and the
        /// caller still goes on to write the hash.
        /// </summary>
        private void PublishUserPolicies_(IConfiguration publishConfig, ICollection<DlpPolicy> userPolicies)
        {
            string userSid = GetCurrentUserSid_();
            if (String.IsNullOrEmpty(userSid))
            {
                return;
            }

            try
            {
                // on first update a user may not have HKEY_CURRENT_USER.. this is a bug in Windows 2008, it appears even though
                // the user is already logged in.
                string keyName = String.Format(USER_POLICY_KEY_RELATIVE_PATH_FORMAT, userSid);
                // The user key is emptied even when there are no user policies, so policies that
                // were removed from the repository also disappear from the registry.
                CleanRegistrySubKeys_(keyName);

                if ((userPolicies != null) && (userPolicies.Count > 0))
                {
                    tracer_.Info("Going to process {0} user policies", userPolicies.Count);

                    // modifing the shared configuration affects all created policies
                    // their configs are created in the ProcessPolicy_ method
                    publishConfig.AcquireModificationLock();
                    // The same configuration object was set to Machine during machine publishing,
                    // so this value must be set again before the user loop.
                    publishConfig["policyType"] = PolicyTypes.User;
                    publishConfig.ReleaseModificationLock();

                    foreach (DlpPolicy userPolicy in userPolicies)
                    {
                        tracer_.Debug("Going to process policy {0}, revision {1}", userPolicy.Name, userPolicy.Revision);
                        // ProcessPolicy_ logs and swallows per-policy failures, so one bad policy
                        // does not stop the others; the catch below sees only cleaning or
                        // configuration errors.
                        ProcessPolicy_(userPolicy, publishConfig);
                    }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "failed to publish user policies");
                // Rethrowing stops the run before the new hash is written, which leaves the
                // registry hash empty and lets the next run publish again.
                throw;
            }
        }

        /// <summary>
        /// Mirrors the user path: it empties the machine key, sets policyType to Machine, then
        /// publishes each policy while tolerating per-policy failures.
        /// </summary>
        private void PublishMachinePolicies_(IConfiguration publishConfig, ICollection<DlpPolicy> protectorMachinePolicies)
        {
            try
            {
                // The PoliciesHash value lives on this key as a value, not a subkey, so deleting
                // subkeys leaves the cleared hash in place.
                CleanRegistrySubKeys_(MACHINE_POLICY_KEY_RELATIVE_PATH);

                if ((protectorMachinePolicies != null) && (protectorMachinePolicies.Count > 0))
                {
                    tracer_.Info("Going to process {0} machine policies", protectorMachinePolicies.Count);

                    // modifing the shared configuration affects all created policies
                    // their configs are created in the ProcessPolicy_ method
                    publishConfig.AcquireModificationLock();
                    publishConfig["policyType"] = PolicyTypes.Machine;
                    publishConfig.ReleaseModificationLock();

                    foreach (DlpPolicy protectorPolicy in protectorMachinePolicies)
                    {
                        tracer_.Debug("Going to process policy {0}, revision {1}", protectorPolicy.Name, protectorPolicy.Revision);
                        ProcessPolicy_(protectorPolicy, publishConfig);
                    }
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "failed to publish machine policies");
                throw;
            }
        }
        
        /// <summary>
        /// Starts from the stored PublishedServerConfiguration text, or from an empty in-memory
        /// configuration, and adds every service configuration item plus the base agent policy body
        /// and the suspension flag. It then lets three helpers add inspection, device group and
        /// registry path settings, each under its own lock.
        /// </summary>
        private IConfiguration GeneratePublishConfig_(IList<DlpPolicy> basePolicies)
        {
            IConfiguration publishedServerConfig;
            if (serviceConfig_.HasItem("PublishedServerConfiguration"))
            {
                publishedServerConfig = ConfigurationUtils.CreateFromString((string)(serviceConfig_["PublishedServerConfiguration"]));
            }
            else
            {
                publishedServerConfig = new ReadWriteMemoryConfiguration();
            }

            publishedServerConfig.AcquireModificationLock();
            try
            {
                publishedServerConfig.AddAllItems(serviceConfig_);

                if (basePolicies != null && basePolicies.Count > 0)
                {
                    // Only the first $$$agentprotector policy supplies the base body; any further
                    // policies are ignored here.
                    publishedServerConfig["baseAgentPolicyBody"] = basePolicies[0].GetBody("$$$agentprotector").ToString();
                }
                else
                {
                    publishedServerConfig["baseAgentPolicyBody"] = dataStorage_.GetData("defaultProtectorAgentPolicy", true);
                }

                // True only after a successful SuspendProtection and until a successful
                // ResumeProtection; the default status value gives false.
                publishedServerConfig["SuspendedBoolean"] = protectionStatus_ == ProtectionStatus.Suspended;
            }
            finally
            {
                publishedServerConfig.ReleaseModificationLock();
            }

            // Called after the lock is released because each helper acquires the modification lock
            // itself.
            UpdateContentInspectionConfig_(publishedServerConfig);
            AddExternalStorageGroups_(publishedServerConfig);
            AddRegistryKeyPaths_(publishedServerConfig);
            return publishedServerConfig;
        }

        private void AddRegistryKeyPaths_(IConfiguration config)
        {
            config.AcquireModificationLock();
            // The user key path is added only when a SID is known, matching PublishUserPolicies_,
            // which also skips users without a SID.
            string userSid = GetCurrentUserSid_();
            config["publishPolicyRegMachineKeyName"] = MACHINE_POLICY_KEY_FULL_PATH;
            if (!String.IsNullOrEmpty(userSid))
            {
                config["publishPolicyRegUserKeyName"] = String.Format(USER_POLICY_KEY_FULL_PATH_FORMAT, userSid);
            }

            if (!config.HasItem("hardDiskEncryptionEnabled"))
            {
                // HDE policy must always appear as an option for the HDEPublisher publisher
                // otherwise the HDEPublisher won't be created
                // but we need to disable the agent policies' HDE features unless HDE is really on
                config["hardDiskEncryptionEnabled"] = false;
            }

            config.ReleaseModificationLock();
        }

        /// <summary>
        /// For every external-storage rule, collects the PublicInfo of the first definition item
        /// referenced by each GroupName context predicate, and stores the list as
        /// ExternalStorageCustomGroups. It stores an empty list when nothing matches.
        /// </summary>
        private void AddExternalStorageGroups_(IConfiguration config)
        {
            bool exists;
            List<string> customGroups = new List<string>();
            IDictionary<ClassificationRule, IList<AgentDataSecurityRule>> deviceRulesToActions = repositoryUtilizer_.GetAllDataSecurityRulesForChannel(Channels.ExternalStorage, null);
            // User definitions are preferred when inspector user policies exist, with a fallback
            // to local storage for each lookup.
            StorageType repositoryToRefer = repositoryUtilizer_.InspectorUserPoliciesExist ? StorageType.User : StorageType.Local;
            foreach (IList<AgentDataSecurityRule> rules in deviceRulesToActions.Values)
            {
                foreach (AgentDataSecurityRule rule in rules)
                {
                    List<ContextPredicate> matchingPreds = new List<ContextPredicate>();
                    FindContextPredicate_(rule.Predicate, "GroupName", matchingPreds);
                    foreach (ContextPredicate matchingPred in matchingPreds)
                    {
                        // The exists flag is not read afterwards; only a null or empty result
                        // decides what happens next.
                        IList<DefItem> defItems = policyRepository_.GetAllDefItems(repositoryToRefer, matchingPred.ParameterValuesDefinition.Id, 0, 1, out exists);
                        // The fallback to the local repository happens only on a null result, not
                        // on an empty list.
                        if (defItems == null && repositoryToRefer == StorageType.User)
                        {
                            defItems = policyRepository_.GetAllDefItems(StorageType.Local, matchingPred.ParameterValuesDefinition.Id, 0, 1, out exists);
                        }
                        if (defItems != null && defItems.Count > 0)
                        {
                            // Groups are appended in rule order without removing duplicates, so a
                            // group referenced by two rules appears twice.
                            customGroups.Add(defItems[0].PublicInfo);
                        }
                    }
                }
            }

            config.AcquireModificationLock();
            config["ExternalStorageCustomGroups"] = customGroups;
            config.ReleaseModificationLock();
        }

        /// <summary>
        /// Depth-first walk that appends every ContextPredicate with the given parameter,
        /// descending through ComplexPredicate children at any depth.
        /// </summary>
        private static void FindContextPredicate_(BasePredicate pred, String contextParam, List<ContextPredicate> matchingPreds)
        {
            ContextPredicate ctxPred = pred as ContextPredicate;
            if (ctxPred != null && ctxPred.ContextParameter == contextParam)
            {
                matchingPreds.Add(ctxPred);
            }
            ComplexPredicate complexPred = pred as ComplexPredicate;
            if (complexPred != null)
            {
                foreach (BasePredicate pred1 in complexPred.Children)
                {
                    FindContextPredicate_(pred1, contextParam, matchingPreds);
                }
            }
        }

        /// <summary>
        /// Queries monitoring for nine channels and derives two flags from them. When external
        /// storage is allowed, it also forces the manual content-inspection propagation setting to
        /// false in globalPolicyBody.
        /// </summary>
        private void UpdateContentInspectionConfig_(IConfiguration config)
        {
            bool inspectExternalStorage = repositoryUtilizer_.ChannelRequiresMonitoring(Channels.ExternalStorage);
            tracer_.Info("External storage inspection enabled: {0}", inspectExternalStorage);

            bool inspectNetworkPrinting = repositoryUtilizer_.ChannelRequiresMonitoring(Channels.NetworkPrinting);
            tracer_.Info("Network printer inspection enabled: {0}", inspectNetworkPrinting);

            bool inspectLocalPrinting = repositoryUtilizer_.ChannelRequiresMonitoring(Channels.LocalPrinting);
            tracer_.Info("Local printer inspection enabled: {0}", inspectLocalPrinting);

            bool inspectCorporateDataTransferApplications = repositoryUtilizer_.ChannelRequiresMonitoring(Channels.CorporateDataTransferApplications);
            tracer_.Info("Application groups inspection enabled: {0}", inspectCorporateDataTransferApplications);

            bool inspectWeb = repositoryUtilizer_.ChannelRequiresMonitoring(Channels.Web);
            tracer_.Info("Web inspection enabled: {0}", inspectWeb);

            bool inspectWpd = repositoryUtilizer_.ChannelRequiresMonitoring(Channels.WPD);
            tracer_.Info("WPD inspection enabled: {0}", inspectWpd);

            bool inspectNetworkSharing = repositoryUtilizer_.ChannelRequiresMonitoring(Channels.NetworkSharing);
            tracer_.Info("Network Share inspection enabled: {0}", inspectNetworkSharing);

            bool inspectFTP = repositoryUtilizer_.ChannelRequiresMonitoring(Channels.FTP);
            tracer_.Info("FTP inspection enabled: {0}", inspectFTP);

            bool inspectEmail = repositoryUtilizer_.ChannelRequiresMonitoring(Channels.Email);
            tracer_.Info("E-Mail inspection enabled: {0}", inspectEmail);

            // Sahara inspection follows the external storage channel alone.
            bool inspectSahara = inspectExternalStorage;
            tracer_.Info("sahara inspection enabled: {0}", inspectSahara);

            // The conditional reduces to a plain OR: process filtering is on if any of the eight
            // channels other than external storage needs monitoring, including email.
            bool inspectProcesses = inspectCorporateDataTransferApplications
                                    || inspectNetworkPrinting
                                    || inspectLocalPrinting
                                    || inspectWeb
                                    || inspectWpd
                                    || inspectNetworkSharing
                                    || inspectFTP
                                    ? true : inspectEmail;
            tracer_.Info("process filtering enabled: {0}", inspectProcesses);

            config.AcquireModificationLock();
            try
            {
                config["SaharaInspectionEnabledBoolean"] = inspectSahara;
                config["ProcessFilteringEnabledBoolean"] = inspectProcesses; // if process filtering is disabled, this inspection will never be used
                // The globalPolicyBody item must already be present as a string, since it is
                // parsed, changed and written back.
                if (repositoryUtilizer_.ChannelAllowed(Channels.ExternalStorage, null))
                {
                    // if external storage is turned on, this setting is overrun by the 'Manually propagate Content Inspection configurations' (policy setting)
                    SettingsPolicyBody globalBody = new SettingsPolicyBody((string)config["globalPolicyBody"]);
                    globalBody[SettingsPolicyProperties.ContentInspectionBuiltInProperties.ManuallyApplyContentInspectionConfigs.ToString()] = false;
                    config["globalPolicyBody"] = globalBody.ToString();
                }
            }
            finally
            {
                config.ReleaseModificationLock();
            }
        }

        /// <summary>
        /// Publishes one policy as an update using the shared configuration; the published
        /// configuration it returns is not used, and failures are only traced.
        /// </summary>
        private void ProcessPolicy_(DlpPolicy policy, IConfiguration config)
        {
            try
            {
                IConfiguration publishedConfiguration;
                publisher_.PublishPolicy(config, PolicyPublishTypes.Update, policy, out publishedConfiguration);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to publish policy: {0}, revision: {1}", policy.Name, policy.Revision);
            }
        }

        /// <summary>
        /// delete subkeys, except the first one (call it NoMerge) from a given registry key (given as a path relative to LocalMachine).
        /// </summary>
        /// <param name="keyName"></param>
        private void CleanRegistrySubKeys_(string keyName)
        {
            // Subkeys are kept by name, not by position: NO_MERGE_KEY and the DLP policies subkey
            // survive and all others are deleted. A missing key returns without error, and the key
            // is opened writable and always closed.
            tracer_.Info("deleting reg key {0}\\{1}", Registry.LocalMachine.Name, keyName);
            RegistryKey policyRegKey = null;
            try
            {
                policyRegKey = Registry.LocalMachine.OpenSubKey(keyName, true);
                if (policyRegKey == null)
                {
                    return;
                }

                string[] subKeyNames = policyRegKey.GetSubKeyNames();
                foreach (string subKeyName in subKeyNames)
                {
                    if ((subKeyName != NO_MERGE_KEY) && (subKeyName != PublishConstants.RegistryKeys.DlpPoliciesSubKeyName))
                    {
                        // Passing false means a subkey that has already disappeared does not raise
                        // an exception.
                        policyRegKey.DeleteSubKey(subKeyName, false);
                    }
                }
            }
            finally
            {
                if (policyRegKey != null)
                {
                    policyRegKey.Close();
                }
            } 
        }

        /// <summary>
        /// Combines the session snapshot number with the Base64 signature, for example "12:" when
        /// there is no signature, and hashes the text. Any change in snapshot, signature, user or
        /// computer therefore produces a different value to compare with the registry.
        /// </summary>
        private string GeneratePolicyCollectionHash_()
        {
            string userId = null;
            if (serviceConfig_.HasItem("UserId"))
            {
                userId = Convert.ToString(serviceConfig_["UserId"]);
            }
            string userName = null;
            if (serviceConfig_.HasItem("UserName"))
            {
                userName = Convert.ToString(serviceConfig_["UserName"]);
            }
            int snapshot = PolicyUpdaterSessionPool.GetInstance().GetSnapshot(computerName_, userId, userName);
            byte[] signature = PolicyUpdaterSessionPool.GetInstance().GetSignature(computerName_, userId, userName);
            string dataEntity = String.Format("{0}:{1}", snapshot, signature == null ? String.Empty : Convert.ToBase64String(signature));

            return BasicCryptoUtils.ComputeHash64(dataEntity);
        }
        private string ReadPolicyCollectionHash_()
        {
            try
            {
                using (RegistryKey policiesKey = Registry.LocalMachine.OpenSubKey(MACHINE_POLICY_KEY_RELATIVE_PATH))
                {
                    if (policiesKey == null)
                    {
                        return String.Empty;
                    }

                    // A missing value yields the empty default, the same as a missing key or a
                    // failed read.
                    return (String) policiesKey.GetValue("PoliciesHash", String.Empty);
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed reading policies hash from registry");
                return String.Empty;
            }
        }

        /// <summary>
        /// CreateSubKey creates the machine key if needed. Errors are only traced, so a failure to
        /// clear or write the hash does not stop publishing.
        /// </summary>
        private void PublishPoliciesHash_(string policiesHash)
        {
            try
            {
                using (RegistryKey policiesKey = Registry.LocalMachine.CreateSubKey(MACHINE_POLICY_KEY_RELATIVE_PATH))
                {
                    if (policiesKey == null)
                    {
                        return;
                    }

                    tracer_.Info("Writing policies hash to registry: {0}", policiesHash);
                    policiesKey.SetValue("PoliciesHash", policiesHash);
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed publishing policies hash to registry");
            }
        }

        /// <summary>
        /// The SID is taken from the same UserId item that feeds the policy collection hash, and an
        /// absent item gives an empty string.
        /// </summary>
        private string GetCurrentUserSid_()
        {
            if (!serviceConfig_.HasItem("UserId"))
            {
                return String.Empty;
            }

            return Convert.ToString(serviceConfig_["UserId"]);
        }

        #region Unused Methods

        /// <summary>
        /// not used by Net Driver. was used by older Driver modes
        /// </summary>
        public void ProcessWMICommand(int command)
        {
            // Always throws for any command.
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// SendLogs is not implemented in current desktop agent
        /// </summary>
        public void SendLogs()
        {
            // The failure is traced but not reported back to the caller.
            if (simonController_.SendLogs() != SimonErrors.SimonNoError)
            {
                tracer_.Error("SendLogs failed");
            }
        }

        #endregion

        #region Auxiliary Methods

        /// <summary>
        /// Reports success only when the controller returns SimonNoError.
        /// </summary>
        public bool PerformOta(string challenge, string response)
        {
            SimonErrors res = simonController_.PerformOta(challenge, response);
            return (SimonErrors.SimonNoError == res);
        }

        /// <summary>
        /// On success this marks protection as suspended and forces a republish, so the next
        /// publish configuration carries SuspendedBoolean true. The call blocks for up to the
        /// 90-second timeout. The controller's result is returned even when republishing fails.
        /// </summary>
        public SecurityAgentErrors SuspendProtection(String password, bool admin, out long duration)
        {
            SimonErrors res = simonController_.SuspendProtection(password, admin, out duration);
            if (res == SimonErrors.SimonNoError)
            {
                protectionStatus_ = ProtectionStatus.Suspended; // update status in the UI agent

                // don't notify Simon, since we don't know if sending duplicate policies (i.e. second time) might confuse Simon
                forceNextUpdate_ = true;
                if (!ProcessPolicies())
                {
                    tracer_.Error("failed to publish a new policy to Simon after suspending protection");
                }
            }
            return res;
        }

        /// <summary>
        /// Same flow as SuspendProtection: on success it records the resumed status, forces a
        /// republish and blocks while it runs, and it returns the controller's result whatever the
        /// republish outcome.
        /// </summary>
        public SecurityAgentErrors ResumeProtection()
        {
            SimonErrors res = simonController_.ResumeProtection();
            if (res == SimonErrors.SimonNoError)
            {
                protectionStatus_ = ProtectionStatus.Resumed; // update status in the UI agent

                // don't notify Simon, since we don't know the status of the protection for sure
                forceNextUpdate_ = true;

                if (!ProcessPolicies())
                {
                    tracer_.Error("failed to publish a new policy to Simon after resuming protection");
                }
            }
            return res;
        }

        public SecurityAgentErrors ResetKeyboards(String password)
        {
            return simonController_.ResetKeyboards(password);
        }

        /// <summary>
        /// Returns null both when the controller is not started and when the controller call fails,
        /// so callers cannot tell these cases apart from the value alone.
        /// </summary>
        public IConfiguration GetInfo()
        {
            if (!simonController_.Started)
            {
                // it can make sense to send a GetInfo message to Simon prior to its start.
                tracer_.Warning("Simon isn't started yet - GetInfo will fail.");
                return null;
            }

            IConfiguration configuration;
            if (simonController_.GetInfo(out configuration) != SimonErrors.SimonNoError)
            {
                tracer_.Error("GetInfo failed");
                return null;
            }
            return configuration;
        }

        /// <summary>
        /// Passes the password to the controller unchanged and returns its result.
        /// </summary>
        public SecurityAgentErrors VerifyAdminPassword(String password)
        {
            return simonController_.VerifyAdminPassword(password);
        }

        public void SendCommand(int commandCode)
        {
            simonController_.SendCommand(commandCode);
        }

        /// <summary>
        /// The returned bool and errorCode both come directly from the controller.
        /// </summary>
        public bool OpenEncryptedVolume(string volumePath, string password, out long errorCode)
        {
            return simonController_.OpenEncryptedVolume(volumePath, password, out errorCode);
        }

        #endregion
    }
}
