/*
 * Turns stored policies and security rules into per-channel and per-application-group lookup
 * tables, and forwards plain definition and data queries to the two wrapped stores. Construction
 * builds a synthetic all-data classification, then runs ProcessPolicies. That pass resets every
 * table, loads merge info for the policies of four features, files each security rule under its
 * channel or group and classification while folding its effects into ChannelRestrictions flags,
 * and orders each rule list by override level, priority and whitelist weight. The query methods
 * then only read those tables, and GetDictionary fills the token dictionaries found during the
 * pass lazily.
 */
using System;
using System.Collections.Generic;
using Caltavex.Backend.Agent.Controller.Classifier.SearchProviders;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Policy
{
    /// <summary>
    /// Answers policy-connector queries from tables it builds itself and serves the repository
    /// interfaces by delegation. Calling ProcessPolicies again rebuilds every table from scratch,
    /// including the token dictionary registry, so dictionaries already loaded through
    /// GetDictionary are dropped and reloaded on their next request.
    /// </summary>
    public class DataCentricRepositoryUtilizer : IDataCentricPolicyRepository, IReadOnlyPolicyDataSource, IDataRepository, IDisposable, IPolicyConnector
    {
        /// <summary>
        /// Chunk size GetDictionary asks for on each repository call; a dictionary of 250000 items
        /// takes three calls (chunks 0, 1 and 2) if the repository reports more items after each of
        /// the first two.
        /// </summary>
        private const ulong MAX_CHUNK_SIZE = 100000;

        /// <summary>
        /// Source of policies, security rules and definition items; every IReadOnlyPolicyDataSource
        /// method of this class forwards to it unchanged.
        /// </summary>
        private readonly IReadOnlyPolicyDataSource repository_;
        /// <summary>
        /// Key/value store behind the IDataRepository methods, which pass their arguments straight
        /// to it.
        /// </summary>
        private readonly IDataRepository dataStorage_;
        private readonly Tracer tracer_;

        /// <summary>
        /// Synthetic classification used for any rule that names no classification, so such rules
        /// still get a list in the per-channel and per-group tables. It is built once in the
        /// constructor and kept across reprocessing.
        /// </summary>
        private ClassificationRule allDataClassification_;

        //Used for merging
        private Dictionary<string, PolicyMergingInfo> policyNameToMergeInfo_;

        /// <summary>
        /// Combined flags per channel. Every Channels value starts as Allowed only; rule processing
        /// then clears Allowed or adds other bits, and nothing sets a cleared Allowed again within
        /// one pass. The ApplicationGroup entry aggregates the rules of all application groups.
        /// </summary>
        private Dictionary<Channels, ChannelRestrictions> channelRestrictions_;
        /// <summary>
        /// Flags per application group, keyed by the group id boxed as ulong; lookups must also box
        /// a ulong, since a boxed int or a string with the same digits is a different key. Groups
        /// without any rule have no entry.
        /// </summary>
        private Dictionary<object, ChannelRestrictions> appGroupRestrictions_;

        /// <summary>
        /// Rules per channel, then per classification matched by Id through ClassificationComparer;
        /// each list is replaced by an ordered copy once all rules are filed.
        /// </summary>
        private Dictionary<Channels, Dictionary<ClassificationRule, IList<AgentDataSecurityRule>>> rulesPerChannelAndClassification_;
        /// <summary>
        /// Same layout for application groups, with an entry created on the first rule seen for a
        /// group.
        /// </summary>
        private Dictionary<object, Dictionary<ClassificationRule, IList<AgentDataSecurityRule>>> rulesPerAppGroupAndClassification_;

        /// <summary>
        /// Stays true only while every processed rule passes CheckRuleAllowed_; reset to true at
        /// each reprocessing.
        /// </summary>
        private bool allAllowed_ = true;

        //key = dictionary id, value = TokenDictionary
        private Dictionary<long, TokenDictionary> dictionaries_ = new Dictionary<long, TokenDictionary>();

        /// <summary>
        /// Set by FetchEffectivePolicies_: true when the disk store returned at least one inspector
        /// policy, false when it had to fall back to memory.
        /// </summary>
        private bool inspectorUserPoliciesExist_;
        /// <summary>
        /// Same meaning as the inspector flag, for the discovery feature.
        /// </summary>
        private bool discoveryUserPoliciesExist_;

        // state modifiers

        public DataCentricRepositoryUtilizer(IReadOnlyPolicyDataSource repository, IDataRepository dataStorage, Tracer tracer)
        {
            repository_ = repository;
            dataStorage_ = dataStorage;

            tracer_ = tracer;

            // Must run before ProcessPolicies, because rules without a classification are filed
            // under the object built here.
            InitDummyAllDataClassification_();

            // The result is ignored; a failure is only traced, so a constructed instance may hold
            // tables built only up to the failing step.
            ProcessPolicies();
        }

        public void ProcessWMICommand(int command)
        {
        }

        /// <summary>
        /// Rebuilds all tables. Returns false when any step throws, after tracing it, and keeps
        /// whatever state was built before the exception.
        /// </summary>
        public bool ProcessPolicies()
        {
            try
            {
                tracer_.Info("ProcessPolicies()");
                InitRulesDependencies_();
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
                return false;
            }

            return true;
        }

        // generic methods

        public bool InspectorUserPoliciesExist
        {
            get { return inspectorUserPoliciesExist_; }
        }

        public bool DiscoveryUserPoliciesExist
        {
            get { return discoveryUserPoliciesExist_; }
        }

        /// <summary>
        /// Returns a token dictionary registered while scanning classification predicates, loading
        /// its items from memory storage on first use. The id goes through Convert.ToInt64, so a
        /// boxed int, long or numeric string reach the same entry; an id never registered raises
        /// ArgumentException. Because emptiness marks an unloaded dictionary, one whose source has
        /// no items is queried again on every call.
        /// </summary>
        public TokenDictionary GetDictionary(object dictionaryId, long tokenRuleId)
        {
            long dictId = Convert.ToInt64(dictionaryId);

            if (!dictionaries_.ContainsKey(dictId))
            {
                throw new ArgumentException("dictionaryId does not map to an actual dictionary");
            }

            TokenDictionary dictionary = dictionaries_[dictId];

            if (dictionary.Count > 0)
            {
                return dictionary;
            }

            var itemsList = new List<DefItem>();

            bool moreItems = true;
            uint chunkNumber = 0;

            // Reads chunk 0, 1, 2 and so on until the repository clears moreItems; all chunks are
            // collected before any entry is added.
            while (moreItems)
            {
                itemsList.AddRange(repository_.GetAllDefItems(StorageType.Memory, dictId, chunkNumber++, MAX_CHUNK_SIZE, out moreItems));
            }

            foreach (DefItem item in itemsList)
            {
                // Entries are keyed by item Value, so two items with the same value leave only the
                // later one. Each entry takes the caller's tokenRuleId and the dictionary's
                // TokenPredicateId.
                dictionary[item.Value] = new TokenPatternData(item.Value, Convert.ToInt64(item.Id), item.PublicInfo, tokenRuleId, dictionary.TokenPredicateId);
            }

            return dictionary;
        }

        public void Dispose()
        {
        }

        // IPolicyConnector methods

        public bool AllAllowed()
        {
            // True when no processed rule blocks, shows a message or stamps data; also true when
            // no policies were found, since processing then stops before reading rules.
            return allAllowed_;
        }

        /// <summary>
        /// For ApplicationGroup the answer comes from the listed groups only, not from the
        /// aggregate ApplicationGroup flags; other channels read their own combined flags.
        /// </summary>
        public bool ChannelAllowed(Channels channel, object secondaryId)
        {
            if (channel == Channels.ApplicationGroup)
            {
                return CheckAllApplicationGroupsAllowed_(secondaryId);
            }

            // Every Channels value gets an entry in InitDataStructures_, so this lookup finds one
            // for any defined channel.
            return (channelRestrictions_[channel] & ChannelRestrictions.Allowed) == ChannelRestrictions.Allowed;
        }

        public bool ChannelRequiresMonitoring(Channels channel)
        {
            // Passing null makes ApplicationGroup read the aggregate flags of all groups below.
            return ChannelRequiresMonitoring(channel, null);
        }

        public bool ChannelRequiresMonitoring(Channels channel, object secondaryId)
        {
            // Unlike the sibling Requires methods, a null secondaryId for ApplicationGroup falls
            // through to the aggregate ApplicationGroup flags instead of giving false.
            if (channel == Channels.ApplicationGroup && null != secondaryId)
            {
                return CheckApplicationGroupsForRestrication_(secondaryId, ChannelRestrictions.Monitored);
            }

            return (channelRestrictions_[channel] & ChannelRestrictions.Monitored) == ChannelRestrictions.Monitored;
        }

        /// <summary>
        /// For ApplicationGroup, true when any listed group has the flag; a null secondaryId gives
        /// false.
        /// </summary>
        public bool ChannelRequiresFilePropertiesExtraction(Channels channel, object secondaryId)
        {
            if (channel == Channels.ApplicationGroup)
            {
                return CheckApplicationGroupsForRestrication_(secondaryId, ChannelRestrictions.FilePropertiesMonitored);
            }

            // Example: flags 6 (Monitored | FilePropertiesMonitored) masked with 4 give 4, so
            // true; flags 1 (Allowed only) give 0, so false.
            return (channelRestrictions_[channel] & ChannelRestrictions.FilePropertiesMonitored) == ChannelRestrictions.FilePropertiesMonitored;
        }

        public bool ChannelRequiresDataStamping(Channels channel, object secondaryId)
        {
            if (channel == Channels.ApplicationGroup)
            {
                return CheckApplicationGroupsForRestrication_(secondaryId, ChannelRestrictions.RequiresDataStamping);
            }

            return (channelRestrictions_[channel] & ChannelRestrictions.RequiresDataStamping) == ChannelRestrictions.RequiresDataStamping;
        }

        public bool ChannelRequiresEndUserMessages(Channels channel, object secondaryId)
        {
            if (channel == Channels.ApplicationGroup)
            {
                return CheckApplicationGroupsForRestrication_(secondaryId, ChannelRestrictions.EndUserMessageExists);
            }

            return (channelRestrictions_[channel] & ChannelRestrictions.EndUserMessageExists) == ChannelRestrictions.EndUserMessageExists;
        }

        public bool ChannelRequiresTokenization(Channels channel, object secondaryId)
        {
            if (channel == Channels.ApplicationGroup)
            {
                return CheckApplicationGroupsForRestrication_(secondaryId, ChannelRestrictions.TokenizationRequired);
            }

            return (channelRestrictions_[channel] & ChannelRestrictions.TokenizationRequired) == ChannelRestrictions.TokenizationRequired;
        }

        /// <summary>
        /// For ordinary channels the stored dictionary itself is returned, so callers share it and
        /// any change they make alters this instance's state; for ApplicationGroup a new merged
        /// dictionary is built on each call.
        /// </summary>
        public IDictionary<ClassificationRule, IList<AgentDataSecurityRule>> GetAllDataSecurityRulesForChannel(Channels channel, object secondaryId)
        {
            if (channel == Channels.ApplicationGroup)
            {
                return GetAllDataSecurityRulesForApplicationGroups_(secondaryId);
            }

            return rulesPerChannelAndClassification_[channel];
        }

        /// <summary>
        /// Bit flags combined per channel and per group. Allowed is the only bit that processing
        /// clears; every other bit is only ever set by rules.
        /// </summary>
        [Flags]
        private enum ChannelRestrictions : ulong
        {
            None = 0,
            Allowed = 1,
            Monitored = 2,
            FilePropertiesMonitored = 4,
            RequiresDataStamping = 8,
            EndUserMessageExists = 16,
            TokenizationRequired = 32,
        }

        // IReadOnlyPolicyDataSource methods

        public IList<PolicyDefinition> GetDefsMetadata(StorageType fromStorage, params object[] defIds)
        {
            // From here through DeleteData each method forwards its arguments to one of the
            // wrapped stores and returns its result as is.
            return repository_.GetDefsMetadata(fromStorage, defIds);
        }

        public PolicyDefinition GetDefMetadata(StorageType fromStorage, object defId)
        {
            return repository_.GetDefMetadata(fromStorage, defId);
        }

        public DefItem GetDefItem(StorageType fromStorage, object defId, object itemId)
        {
            return repository_.GetDefItem(fromStorage, defId, itemId);
        }

        public IList<DefItem> GetDefItems(StorageType fromStorage, object defId, IList<object> itemIds)
        {
            return repository_.GetDefItems(fromStorage, defId, itemIds);
        }

        public IList<DefItem> GetAllDefItems(StorageType fromStorage, object defId, uint chunkNumber, ulong chunkSize, out bool moreItems)
        {
            return repository_.GetAllDefItems(fromStorage, defId, chunkNumber, chunkSize, out moreItems);
        }

        public int GetDefValuesCount(StorageType fromStorage, object defId)
        {
            return repository_.GetDefValuesCount(fromStorage, defId);
        }

        public IList<object> CheckValueExistsInDef(StorageType fromStorage, object defId, string value, CompareModes compareMod)
        {
            return repository_.CheckValueExistsInDef(fromStorage, defId, value, compareMod);
        }

        public IList<DlpPolicy> GetPolicies(StorageType fromStorage, string securityFeature)
        {
            return repository_.GetPolicies(fromStorage, securityFeature);
        }

        public IList<DlpPolicy> GetPolicies(StorageType fromStorage, string securityFeature, bool loadBody)
        {
            return repository_.GetPolicies(fromStorage, securityFeature, loadBody);
        }

        public IList<DlpPolicy> GetPolicies(string securityFeature, out StorageType fromStorage)
        {
            return repository_.GetPolicies(securityFeature, out fromStorage);
        }

        public void StoreData(string key, string data, bool force)
        {
            dataStorage_.StoreData(key, data, force);
        }

        public string GetData(string key, bool validate)
        {
            return dataStorage_.GetData(key, validate);
        }

        public void DeleteData(string key)
        {
            dataStorage_.DeleteData(key);
        }

        // private static methods

        private static bool CheckRuleAllowed_(DataSecurityRule rule)
        {
            // A rule counts as allowing only when its action is None or Allow, it enables no data
            // stamp and it carries no message; an Allow rule with a message, hidden or not,
            // returns false.
            if ((rule.Action == SecurityActions.None || rule.Action == SecurityActions.Allow) && !CheckRuleContainsDataStamp_(rule))
            {
                return null == rule.Message;
            }

            return false;
        }

        private static bool CheckRuleContainsDataStamp_(DataSecurityRule rule)
        {
            // A stamp counts only when the stamp object exists, is enabled and has a non-empty
            // tag.
            return null != rule.DataStamp && rule.DataStamp.EnableDataStamp && !string.IsNullOrEmpty(rule.DataStamp.DataStampTag);
        }

        private static bool CheckRuleRequiresMonitoring_(AgentDataSecurityRule rule)
        {
            // Log, popup, email and remediation actions, or a Report or Alert event action,
            // require monitoring on their own.
            if (rule.Action == SecurityActions.Log || rule.Action == SecurityActions.Popup || rule.Action == SecurityActions.Email || rule.Action == SecurityActions.RemediateAction || rule.EventAction == EventActions.Report || rule.EventAction == EventActions.Alert)
            {
                return true;
            }

            // Otherwise a passive rule (None or Allow) still needs monitoring when it has a
            // message or stamps data; any other action lacking those event actions gives false.
            return (rule.Action == SecurityActions.None || rule.Action == SecurityActions.Allow) && (null != rule.Message || CheckRuleContainsDataStamp_(rule));
        }

        // private methods

        private void InitRulesDependencies_()
        {
            // Clears every table first, so a new pass never mixes with results of the previous
            // one.
            InitDataStructures_();

            // Merge info must exist before rules are filed, because ProcessSecurityRule_ skips
            // rules whose policy name is absent and SortRules_ reads it for every rule.
            FetchEffectivePolicies_();

            // With no policies, every channel stays Allowed with empty rule lists and no security
            // rules are read.
            if (policyNameToMergeInfo_.Count == 0)
            {
                return;
            }

            try
            {
                IList<AgentDataSecurityRule> securityRules = GetSecurityRules_();
                if (null != securityRules && securityRules.Count > 0)
                {
                    foreach (AgentDataSecurityRule rule in securityRules)
                    {
                        ProcessSecurityRule_(rule);
                    }
                    // Sorting runs once after all rules are filed, replacing each
                    // per-classification table with an ordered copy.
                    SortRulesForChannels_();
                    SortRulesForAppGroups_();
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to evaluate security rules");
                // Rethrown so ProcessPolicies traces it again and reports false.
                throw;
            }
        }

        private void SortRulesForAppGroups_()
        {
            if (rulesPerAppGroupAndClassification_.Count > 0)
            {
                // Keys are copied to an array first so the loop does not enumerate the dictionary
                // it is writing to.
                var keys = new object[rulesPerAppGroupAndClassification_.Count];
                rulesPerAppGroupAndClassification_.Keys.CopyTo(keys, 0);
                foreach (var key in keys)
                {
                    rulesPerAppGroupAndClassification_[key] = SortRules_(rulesPerAppGroupAndClassification_[key]);
                }
            }
        }

        private void SortRulesForChannels_()
        {
            // Every enum value has an entry from InitDataStructures_, so no key is missing here.
            foreach (Channels channel in Enum.GetValues(typeof(Channels)))
            {
                rulesPerChannelAndClassification_[channel] = SortRules_(rulesPerChannelAndClassification_[channel]);
            }
        }

        private void FetchEffectivePolicies_()
        {
            try
            {
                // All four features add to the same merge table, so a policy name appearing twice,
                // within one feature or across features, makes Dictionary.Add throw and ends
                // processing through the catch below.
                FetchEffectivePolicies_("$$$inspector", out inspectorUserPoliciesExist_);
                FetchEffectivePolicies_("$$$discovery", out discoveryUserPoliciesExist_);
                // The user-policy flags for mobile and protector are read but not kept.
                bool temp;
                FetchEffectivePolicies_("$$$mobile", out temp);
                FetchEffectivePolicies_("$$$protector", out temp);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Could not fetch policies in order to calculate rules priorities");
                throw;
            }
        }

        private void FetchEffectivePolicies_(string feature, out bool userPoliciesExist)
        {
            // Disk policies take precedence; memory policies are read only when disk has none, and
            // the feature is then marked as having no user policies.
            userPoliciesExist = true;

            // Bodies are not loaded; only name, distance, no-override flag and priority are used.
            IList<DlpPolicy> policies = repository_.GetPolicies(StorageType.Disk, feature, false);
            if (0 == policies.Count)
            {
                userPoliciesExist = false;
                policies = repository_.GetPolicies(StorageType.Memory, feature, false);
            }

            foreach (DlpPolicy policy in policies)
            {
                policyNameToMergeInfo_.Add(policy.Name, new PolicyMergingInfo(policy.Distance, policy.NoOverride, policy.Priority));
            }
        }

        private void InitDataStructures_()
        {
            policyNameToMergeInfo_ = new Dictionary<string, PolicyMergingInfo>();

            int channelsNumber = Enum.GetValues(typeof(Channels)).Length;

            allAllowed_ = true;

            appGroupRestrictions_ = new Dictionary<object, ChannelRestrictions>();
            channelRestrictions_ = new Dictionary<Channels, ChannelRestrictions>(channelsNumber);

            rulesPerChannelAndClassification_ = new Dictionary<Channels, Dictionary<ClassificationRule, IList<AgentDataSecurityRule>>>(channelsNumber);
            rulesPerAppGroupAndClassification_ = new Dictionary<object, Dictionary<ClassificationRule, IList<AgentDataSecurityRule>>>();

            foreach (Channels channel in Enum.GetValues(typeof(Channels)))
            {
                // Each channel table compares classifications by Id, so two ClassificationRule
                // objects with the same Id share one rule list.
                rulesPerChannelAndClassification_[channel] = new Dictionary<ClassificationRule, IList<AgentDataSecurityRule>>(new ClassificationComparer());

                // Start state: allowed, with no other requirement until a rule changes it.
                channelRestrictions_[channel] = ChannelRestrictions.Allowed;
            }

            // Fresh registry; token dictionaries are registered again while rules are drilled
            // down, and their items reloaded on demand.
            dictionaries_ = new Dictionary<long, TokenDictionary>();
        }

        /// <summary>
        /// Files one rule. A skipped rule changes neither the flags nor allAllowed_.
        /// </summary>
        private void ProcessSecurityRule_(AgentDataSecurityRule dRule)
        {
            //filtering unreal events.
            if (dRule.Action == SecurityActions.None)
            {
                // A rule with no action and no meaningful event action has no effect and is
                // dropped.
                if (dRule.EventAction == EventActions.NothingSpecific || dRule.EventAction == EventActions.None)
                {
                    return;
                }
            }

            // Rules whose policy was not fetched are skipped, which also keeps SortRules_ from
            // looking up a name it does not hold.
            if (!policyNameToMergeInfo_.ContainsKey(dRule.PolicyName))
            {
                tracer_.Warning("The inspected rule ({0}) refers to the policy {1} which is not available. The rule will be skipped.", dRule.Id.ToString(), dRule.PolicyName);
                return;
            }

            bool classificationFound;
            IList<ClassificationRule> classifications;
            Channels relevantChannel;
            object relevantGroupId;
            bool checksFileProperties;
            bool requiresTokenization;

            DrillDownRule_(dRule.Predicate, out classificationFound, out classifications, out relevantChannel, out relevantGroupId, out checksFileProperties, out requiresTokenization);

            if (!classificationFound)
            {
                // A rule naming no classification applies to all data, so it is filed under the
                // synthetic classification.
                classifications.Add(allDataClassification_);
            }

            bool ruleAllow = CheckRuleAllowed_(dRule);
            if (!ruleAllow)
            {
                allAllowed_ = false;
            }

            // Rules with an application group context go only to the group tables; all others go
            // to a channel. A rule with neither a channel nor a group context lands on the
            // ApplicationGroup channel entry, which is DrillDownRule_'s default.
            if (null == relevantGroupId)
            {
                ProcessChannelRule_(dRule, classifications, relevantChannel, checksFileProperties, ruleAllow, requiresTokenization);
                return;
            }

            ProcessApplicationRule_(dRule, classifications, relevantGroupId, checksFileProperties, ruleAllow, requiresTokenization);
        }

        /// <summary>
        /// Works like ProcessChannelRule_ but updates two flag sets: the group's own flags and the
        /// aggregate ApplicationGroup channel flags, which ChannelRequiresMonitoring reads when no
        /// group is given.
        /// </summary>
        private void ProcessApplicationRule_(AgentDataSecurityRule dRule, IList<ClassificationRule> classifications, object relevantGroupId, bool checksFileProperties, bool ruleAllow, bool tokenizationReqired)
        {
            Dictionary<ClassificationRule, IList<AgentDataSecurityRule>> classificationRules;
            // The group's classification table is created on its first rule, with the same
            // Id-based comparer as the channel tables.
            if (!rulesPerAppGroupAndClassification_.TryGetValue(relevantGroupId, out classificationRules))
            {
                classificationRules = new Dictionary<ClassificationRule, IList<AgentDataSecurityRule>>(new ClassificationComparer());
                rulesPerAppGroupAndClassification_.Add(relevantGroupId, classificationRules);
            }

            IList<AgentDataSecurityRule> relevantRules;
            foreach (ClassificationRule clsRule in classifications)
            {
                if (!classificationRules.TryGetValue(clsRule, out relevantRules))
                {
                    relevantRules = new List<AgentDataSecurityRule>();
                    classificationRules.Add(clsRule, relevantRules);
                }
                // The same rule object is added to one list per classification it names.
                relevantRules.Add(dRule);
            }

            ChannelRestrictions restrictions;
            if (!appGroupRestrictions_.TryGetValue(relevantGroupId, out restrictions))
            {
                // A group seen for the first time starts as Allowed only, just like a channel.
                restrictions = ChannelRestrictions.Allowed;
            }

            ChannelRestrictions classificationRestrictions = channelRestrictions_[Channels.ApplicationGroup];

            if (!ruleAllow)
            {
                // Example: a group at Allowed (1) hit by a blocking rule that logs becomes 1 & ~1
                // = 0, then 0 | 2 = 2 (Monitored); a later allowing rule cannot set Allowed back.
                restrictions &= ~ChannelRestrictions.Allowed;
                classificationRestrictions &= ~ChannelRestrictions.Allowed;
            }

            if (CheckRuleRequiresMonitoring_(dRule))
            {
                restrictions |= ChannelRestrictions.Monitored;
                classificationRestrictions |= ChannelRestrictions.Monitored;
            }

            if (checksFileProperties)
            {
                restrictions |= ChannelRestrictions.FilePropertiesMonitored;
                classificationRestrictions |= ChannelRestrictions.FilePropertiesMonitored;
            }

            if (tokenizationReqired)
            {
                restrictions |= ChannelRestrictions.TokenizationRequired;
                classificationRestrictions |= ChannelRestrictions.TokenizationRequired;
            }

            if (CheckRuleContainsDataStamp_(dRule))
            {
                restrictions |= ChannelRestrictions.RequiresDataStamping;
                classificationRestrictions |= ChannelRestrictions.RequiresDataStamping;
            }

            // A message adds the flag only when its parsed layout says to show it.
            if (null != dRule.Message && new MessageCenterLayout(dRule.Message).ShowMessage)
            {
                restrictions |= ChannelRestrictions.EndUserMessageExists;
                classificationRestrictions |= ChannelRestrictions.EndUserMessageExists;
            }

            // Both values are written back because ChannelRestrictions is a value type read into
            // locals.
            appGroupRestrictions_[relevantGroupId] = restrictions;
            channelRestrictions_[Channels.ApplicationGroup] = classificationRestrictions;
        }

        /// <summary>
        /// Files the rule under the channel and each of its classifications, then folds its effects
        /// into that channel's flags the same way as for groups.
        /// </summary>
        private void ProcessChannelRule_(AgentDataSecurityRule dRule, IList<ClassificationRule> classifications, Channels relevantChannel, bool checksFileProperties, bool ruleAllow, bool tokenizationRequired)
        {
            Dictionary<ClassificationRule, IList<AgentDataSecurityRule>> classificationRules = rulesPerChannelAndClassification_[relevantChannel];

            IList<AgentDataSecurityRule> relevantRules;
            foreach (ClassificationRule clsRule in classifications)
            {
                if (!classificationRules.TryGetValue(clsRule, out relevantRules))
                {
                    relevantRules = new List<AgentDataSecurityRule>();
                    classificationRules.Add(clsRule, relevantRules);
                }
                relevantRules.Add(dRule);
            }

            ChannelRestrictions restrictions = channelRestrictions_[relevantChannel];

            if (!ruleAllow)
            {
                restrictions &= ~ChannelRestrictions.Allowed;
            }

            if (CheckRuleRequiresMonitoring_(dRule))
            {
                restrictions |= ChannelRestrictions.Monitored;
            }

            if (checksFileProperties)
            {
                restrictions |= ChannelRestrictions.FilePropertiesMonitored;
            }

            if (CheckRuleContainsDataStamp_(dRule))
            {
                restrictions |= ChannelRestrictions.RequiresDataStamping;
            }

            if (null != dRule.Message && new MessageCenterLayout(dRule.Message).ShowMessage)
            {
                restrictions |= ChannelRestrictions.EndUserMessageExists;
            }

            if (tokenizationRequired)
            {
                restrictions |= ChannelRestrictions.TokenizationRequired;
            }

            // Written back because the flags were read into a local copy.
            channelRestrictions_[relevantChannel] = restrictions;
        }

        /// <summary>
        /// Reads the rule predicate's direct children plus one level of nested complex predicates:
        /// Tag children give classifications, a Channel context gives either a channel or an
        /// application group. When several Channel contexts appear, the last one wins. Defaults are
        /// no classification, the ApplicationGroup channel, no group and no file-property or
        /// tokenization need.
        /// </summary>
        private void DrillDownRule_(ComplexPredicate complexPredicate, out bool classificationFound, out IList<ClassificationRule> classifications, out Channels relevantChannel, out object relevantGroupId, out bool checksFileProperties, out bool tokenizationRequired)
        {
            classificationFound = false;
            checksFileProperties = false;
            tokenizationRequired = false;
            classifications = new List<ClassificationRule>();
            relevantGroupId = null;
            // This default means a rule with no channel context is filed under the
            // ApplicationGroup channel entry.
            relevantChannel = Channels.ApplicationGroup;

            foreach (BasePredicate pred in complexPredicate.Children)
            {
                if (pred.Type == PredicateTypes.Tag)
                {
                    ClassificationRule classificationRule = ((TagPredicate)pred).Rule;
                    classifications.Add(classificationRule);
                    classificationFound = true;
                    // Every classification is scanned, even once both flags are true, so that its
                    // token dictionaries are registered too.
                    GetClassificationInformationRequired_(classificationRule.Predicate,ref checksFileProperties, ref tokenizationRequired);
                }
                else if (pred.Type == PredicateTypes.Context)
                {
                    // Other context parameters at this level are ignored.
                    if (((ContextPredicate)pred).ContextParameter == "Channel")
                    {
                        // Only the first value is read. The core channel definition turns its Id
                        // into a Channels value; any other definition gives a group id parsed from
                        // the value text and boxed as ulong, matching the keys used by the lookup
                        // methods.
                        if (DlpPolicyUtils.CompareIds(((ContextPredicate)pred).ParameterValuesDefinition.Id, ReservedDefinitions.CoreChannel))
                        {
                            relevantChannel = (Channels)Convert.ToUInt64(((ContextPredicate)pred).Values[0].Id);
                        }
                        else
                        {
                            relevantGroupId = Convert.ToUInt64(((ContextPredicate)pred).Values[0].Value);
                        }
                    }
                }
                else if (pred.Type == PredicateTypes.Complex)
                {
                    ComplexPredicate complex = pred as ComplexPredicate;
                    foreach (BasePredicate clsPred in complex.Children)
                    {
                        // Scanning a nested complex stops at its first non-Tag child, so Tags
                        // after it are not collected, and a nested complex is never searched for
                        // channel contexts.
                        if (clsPred.Type != PredicateTypes.Tag)
                        {
                            break;
                        }
                        ClassificationRule classificationRule = ((TagPredicate)clsPred).Rule;
                        classifications.Add(classificationRule);
                        classificationFound = true;
                        GetClassificationInformationRequired_(classificationRule.Predicate, ref checksFileProperties, ref tokenizationRequired);
                    }
                }
            }
        }

        /// <summary>
        /// Walks a classification predicate tree depth first, through Tag and Complex children,
        /// setting the flags by ref and registering every token dictionary it meets. The flags are
        /// only ever set to true, so results from several classifications of one rule accumulate.
        /// </summary>
        private void GetClassificationInformationRequired_(ComplexPredicate classificationRulePred, ref bool filePropertiesRequired, ref bool tokenizationRequired)
        {
            foreach (BasePredicate pred in classificationRulePred.Children)
            {
                // Predicate types without a case here are ignored.
                switch (pred.Type)
                {
                    case PredicateTypes.Token:
                        {
                            // Any token predicate, even one with no dictionaries, makes
                            // tokenization required.
                            tokenizationRequired = true;
                            TokenPredicate tkPred = (TokenPredicate)pred;
                            for (int i = 0; i < tkPred.TokenRule.DictionaryCount; i++)
                            {
                                long dictId = Convert.ToInt64(tkPred.TokenRule.GetDictionary(i).Id);
                                // First registration wins: a dictionary used by several token
                                // predicates keeps the predicate id and case sensitivity of the
                                // first one seen.
                                if (!dictionaries_.ContainsKey(dictId))
                                {
                                    dictionaries_.Add(dictId, new TokenDictionary(dictId, Convert.ToInt64(((BaseDefItemStorable)tkPred).Id), IsCaseSensitive_(tkPred.TokenRule)));
                                }
                            }
                        } break;
                    case PredicateTypes.Tag:
                        {
                            TagPredicate tgPred = pred as TagPredicate;
                            GetClassificationInformationRequired_(tgPred.Rule.Predicate, ref filePropertiesRequired, ref tokenizationRequired);
                        } break;
                    case PredicateTypes.Context:
                        {
                            ContextPredicate cxPred = (ContextPredicate)pred;
                            // Only these document-property parameters require file property
                            // extraction; other context parameters leave the flag as it is.
                            if (cxPred.ContextParameter == "AuthorUserName" ||
                                cxPred.ContextParameter == "FileCompany" ||
                                cxPred.ContextParameter == "FileCreationTime" ||
                                cxPred.ContextParameter == "FileModificationTime" ||
                                cxPred.ContextParameter == "FileSubject" ||
                                cxPred.ContextParameter == "FileTemplate" ||
                                cxPred.ContextParameter == "FileTitle")
                            {
                                filePropertiesRequired = true;
                            }
                        }
                        break;
                    case PredicateTypes.Complex:
                        {
                            ComplexPredicate cmPred = pred as ComplexPredicate;
                            GetClassificationInformationRequired_(cmPred, ref filePropertiesRequired, ref tokenizationRequired);
                        } break;
                }
            }
        }

        private static bool IsCaseSensitive_(TokenizationRule tokenizationRule)
        {
            // Case sensitivity is a plain substring test for the exact text built here; any other
            // spelling or value counts as case-insensitive.
            return tokenizationRule.SearchProviderArgs.Contains("CaseSensetive" + '=' + "Y");
        }

        /// <summary>
        /// Reads rules from disk, then memory, and returns them together with disk rules first; a
        /// null result from either store counts as empty.
        /// </summary>
        private IList<AgentDataSecurityRule> GetSecurityRules_()
        {
            bool moreItems;
            // Each store is read once, as chunk 0 of up to 65535 items.
            IList<DefItem> rules = repository_.GetAllDefItems(StorageType.Disk, ReservedDefinitions.CoreSecurity, 0, 65535, out moreItems);
            IList<DefItem> memoryRules = repository_.GetAllDefItems(StorageType.Memory, ReservedDefinitions.CoreSecurity, 0, 65535, out moreItems);
            if (null == rules)
            {
                rules = new List<DefItem>();
            }

            if (null == memoryRules)
            {
                memoryRules = new List<DefItem>();
            }

            var securityRules = new List<AgentDataSecurityRule>(rules.Count + memoryRules.Count);
            foreach (DefItem policyItem in rules)
            {
                securityRules.Add(new AgentDataSecurityRule(policyItem));
            }

            foreach (DefItem policyItem in memoryRules)
            {
                securityRules.Add(new AgentDataSecurityRule(policyItem));
            }

            return securityRules;
        }

        /// <summary>
        /// Builds a new table with the same classification keys and each list ordered; the input
        /// table keeps its lists, but its rule objects get Priority and IsWhitelistRule set.
        /// </summary>
        private Dictionary<ClassificationRule, IList<AgentDataSecurityRule>> SortRules_(Dictionary<ClassificationRule, IList<AgentDataSecurityRule>> dict)
        {
            var sorted = new Dictionary<ClassificationRule, IList<AgentDataSecurityRule>>(dict.Count, new ClassificationComparer());

            foreach (ClassificationRule rule in dict.Keys)
            {
                sorted.Add(rule, SortRules_(dict[rule]));
            }

            return sorted;
        }

        /// <summary>
        /// Orders rules by override level, then priority, then whitelist weight. Example: rules of
        /// policies B (no-override, priority 1), C (distance 0, priority 9), A (distance 2,
        /// priority 5) and A2 (distance 2, priority 7) come out as B, C, A2, A.
        /// </summary>
        private IList<AgentDataSecurityRule> SortRules_(ICollection<AgentDataSecurityRule> rules)
        {
            var sorted = new List<AgentDataSecurityRule>(rules.Count);
            //Distance level = Key
            SortedDictionary<int, SortedDictionary<long, List<AgentDataSecurityRule>>> rulesPerDistance = new SortedDictionary<int, SortedDictionary<long, List<AgentDataSecurityRule>>>();
            try
            {
                //Create a list of rules that have the same distance level
                foreach (AgentDataSecurityRule rule in rules)
                {
                    // Every filed rule has an entry here, since ProcessSecurityRule_ skips rules
                    // of unknown policies.
                    PolicyMergingInfo mergeInfo = policyNameToMergeInfo_[rule.PolicyName];
                    // Writes onto the shared rule object; a rule filed under several
                    // classifications or channels gets the same values each time.
                    rule.Priority = mergeInfo.Priority;
                    rule.IsWhitelistRule = null != rule.GetBlacklistComplexPredicate();

                    int distanceLevel = mergeInfo.Distance;
                    // No-override policies go to level -1, ahead of any distance of 0 or more,
                    // because the outer dictionary sorts keys ascending.
                    if (mergeInfo.NoOverride)
                    {
                        distanceLevel = -1;
                    }

                    if (false == rulesPerDistance.ContainsKey(distanceLevel))
                    {
                        // Priorities within one level are kept in descending order by
                        // PriorityComparer.
                        rulesPerDistance.Add(distanceLevel, new SortedDictionary<long, List<AgentDataSecurityRule>>(new PriorityComparer()));
                    }
                    if (false == rulesPerDistance[distanceLevel].ContainsKey(mergeInfo.Priority))
                    {
                        rulesPerDistance[distanceLevel].Add(mergeInfo.Priority, new List<AgentDataSecurityRule>());
                    }
                    rulesPerDistance[distanceLevel][mergeInfo.Priority].Add(rule);
                }

                //Sort each list of rules and add it to the final set
                foreach (SortedDictionary<long, List<AgentDataSecurityRule>> prioritySet in rulesPerDistance.Values)
                {
                    foreach (List<AgentDataSecurityRule> ruleSet in prioritySet.Values)
                    {
                        // Selection by repeated scan: whitelist rules come first, highest Weight
                        // first with ties keeping list order; non-whitelist rules keep their order
                        // and their weights are never compared. Example: [n, w3, w7] yields w7,
                        // w3, n.
                        while (ruleSet.Count > 0)
                        {
                            //Take next rule with the highest priority / weight
                            int i = 0;
                            for (int k = 0; k < ruleSet.Count; k++)
                            {
                                // The first test lets any whitelist rule replace a non-whitelist
                                // pick; the second compares weights only between two whitelist
                                // rules.
                                if (ruleSet[k].IsWhitelistRule && !ruleSet[i].IsWhitelistRule)
                                {
                                    i = k;
                                }
                                else if (ruleSet[k].IsWhitelistRule && ruleSet[i].IsWhitelistRule && ruleSet[k].Weight > ruleSet[i].Weight)
                                {
                                    i = k;
                                }
                            }
                            sorted.Add(ruleSet[i]);
                            ruleSet.RemoveAt(i);
                        }
                    }
                }

                return sorted;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "_SortRules failed to sort security rules");
                // Any failure is traced and rethrown wrapped by
                // SOperationAbortedException.FromException, which InitRulesDependencies_ then logs
                // and rethrows.
                throw SOperationAbortedException.FromException(ex, Errors.GENERAL_OPERATION_ABORTED);
            }
        }

        /// <summary>
        /// Builds, without touching any store, a classification whose predicate is an Or holding
        /// one empty complex child, placed under the core policy classification definition and
        /// named All Data. Rules without a classification are filed under it; it is never scanned
        /// for file properties or tokens.
        /// </summary>
        private void InitDummyAllDataClassification_()
        {
            PolicyDefinition def = PolicyDefinition.CreateOfflineDefinition(false);
            def.Name = ReservedDefinitions.AllDataClassification.ToString();
            def = PolicyDefinition.CreateDefinition(def, (long)ReservedDefinitions.AllDataClassification, 1);

            ComplexPredicate complexPredicate = new ComplexPredicate(def);
            complexPredicate = new ComplexPredicate(DefItem.CreateDefItem(0, complexPredicate.ToDefItem(), def, false));

            ComplexPredicate cmPred = new ComplexPredicate(def);
            cmPred = new ComplexPredicate(DefItem.CreateDefItem(Int32.MaxValue - 1, cmPred.ToDefItem(), def, false));

            complexPredicate.Children.Add(cmPred);

            complexPredicate.Operator = PredicateOps.Or;
            def.ModificationsDescriptor = null;

            def = PolicyDefinition.CreateDefinition(def, (long)ReservedDefinitions.CorePolicyClassification, 1);
            def.Name = ReservedDefinitions.CorePolicyClassification.ToString();

            ClassificationRule rule = new ClassificationRule(def);
            rule.Predicate = complexPredicate;
            allDataClassification_ = new ClassificationRule(DefItem.CreateDefItem(0, rule.ToDefItem(), def, false));
            allDataClassification_.Name = "All Data";
            allDataClassification_.Tag = "All Data";
        }

        /// <summary>
        /// True when any listed group has every bit of restriction; null or an empty array gives
        /// false, and groups without rules are skipped. Anything other than a string array raises
        /// ArgumentException, and a non-numeric id throws from Convert.ToUInt64.
        /// </summary>
        private bool CheckApplicationGroupsForRestrication_(object secondaryId, ChannelRestrictions restriction)
        {
            if (null == secondaryId)
            {
                return false;
            }

            if (!(secondaryId is string[]))
            {
                throw new ArgumentException("secondaryId");
            }

            string[] appGroups = (string[])secondaryId;

            foreach (string groupId in appGroups)
            {
                // Converted to ulong so the boxed key matches the ones stored from DrillDownRule_.
                ulong id = Convert.ToUInt64(groupId);

                ChannelRestrictions appGroupRestriction;
                if (appGroupRestrictions_.TryGetValue(id, out appGroupRestriction) && (appGroupRestrictions_[id] & restriction) == restriction)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Allowed only if no listed group has lost its Allowed bit; groups without rules and an
        /// empty array count as allowed, while null counts as not allowed.
        /// </summary>
        private bool CheckAllApplicationGroupsAllowed_(object secondaryId)
        {
            if (null == secondaryId)
            {
                return false;
            }

            if (!(secondaryId is string[]))
            {
                throw new ArgumentException("secondaryId");
            }

            string[] appGroups = (string[])secondaryId;

            foreach (string groupId in appGroups)
            {
                ulong id = Convert.ToUInt64(groupId);

                ChannelRestrictions appGroupRestriction;
                if (appGroupRestrictions_.TryGetValue(id, out appGroupRestriction) && (appGroupRestrictions_[id] & ChannelRestrictions.Allowed) != ChannelRestrictions.Allowed)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Merges the classification tables of the listed groups into a new dictionary. Lists are
        /// joined in the order of the ids: each group's part is already sorted, but the joined list
        /// is not sorted again, and an id listed twice adds its rules twice. Null gives an empty
        /// result.
        /// </summary>
        private IDictionary<ClassificationRule, IList<AgentDataSecurityRule>> GetAllDataSecurityRulesForApplicationGroups_(object secondaryId)
        {
            var result = new Dictionary<ClassificationRule, IList<AgentDataSecurityRule>>(new ClassificationComparer());

            if (null == secondaryId)
            {
                return result;
            }

            if (!(secondaryId is string[]))
            {
                throw new ArgumentException("secondaryId");
            }

            string[] appGroups = (string[])secondaryId;

            foreach (string groupId in appGroups)
            {
                Dictionary<ClassificationRule, IList<AgentDataSecurityRule>> agDictionary;
                if (!rulesPerAppGroupAndClassification_.TryGetValue(Convert.ToUInt64(groupId), out agDictionary))
                {
                    continue;
                }
                foreach (ClassificationRule clsRule in agDictionary.Keys)
                {
                    if (!result.ContainsKey(clsRule))
                    {
                        result.Add(clsRule, new List<AgentDataSecurityRule>());
                    }

                    foreach (AgentDataSecurityRule rule in agDictionary[clsRule])
                    {
                        result[clsRule].Add(rule);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Treats classifications as equal when their Ids convert to the same Int64, so a boxed int
        /// 5 and a long 5 match; two nulls are equal and a null never equals a non-null. Hash codes
        /// use the same conversion, keeping Equals and GetHashCode consistent.
        /// </summary>
        internal class ClassificationComparer : IEqualityComparer<ClassificationRule>
        {
            public bool Equals(ClassificationRule x, ClassificationRule y)
            {
                if (null == x && null == y)
                {
                    return true;
                }

                if (null == x || null == y)
                {
                    return false;
                }

                return Convert.ToInt64(x.Id) == Convert.ToInt64(y.Id);
            }

            public int GetHashCode(ClassificationRule obj)
            {
                return ((null == obj) ? 0L : Convert.ToInt64(obj.Id)).GetHashCode();
            }
        }

        /// <summary>
        /// Reverses the natural order of long, so a SortedDictionary using it yields higher
        /// priorities first: 9 before 5 before -1.
        /// </summary>
        private class PriorityComparer : IComparer<long>
        {
            public int Compare(long x, long y)
            {
                if (x == y)
                {
                    return 0;
                }
                if (x < y)
                {
                    return 1;
                }

                return -1;
            }
        }

        /// <summary>
        /// Immutable per-policy values copied from DlpPolicy in FetchEffectivePolicies_ and read by
        /// SortRules_ to place each rule by level and priority.
        /// </summary>
        private struct PolicyMergingInfo
        {
            private readonly bool noOverride_;
            private readonly int distance_;
            private readonly long priority_;

            public PolicyMergingInfo(int distance, bool noOverride, long priority)
            {
                distance_ = distance;
                noOverride_ = noOverride;
                priority_ = priority;
            }

            public int Distance
            {
                get { return distance_; }
            }

            public bool NoOverride
            {
                get { return noOverride_; }
            }

            public long Priority
            {
                get { return priority_; }
            }
        }
    }
}
