using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using Caltavex.Common.Domain;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Xml;

namespace Caltavex.Common.Policy
{
    /// <summary>
    /// Helpers over policies: id comparison, definitions of a body, licence validation, legacy
    /// policy files, and the merging of the settings and encryption policies that apply to a
    /// client.
    /// </summary>
    public static class DlpPolicyUtils
    {
        private const string LegacyRootElement_ = "protectorPolicy";
        private const string SecurityRulesDefinition_ = "$7-^$SecRules";
        private const string FingerPrintsElement_ = "fingerPrints";
        private const string FingerPrintsPathElement_ = "path";

        #region Ids

        /// <summary>
        /// Whether two ids are the same id, whatever their boxed type (int, uint, ulong, an enum
        /// of reserved ids, or their text).
        /// </summary>
        public static bool CompareIds(this object id1, object id2)
        {
            if (id1 == null || id2 == null)
            {
                return id1 == null && id2 == null;
            }
            return Equals(NormalizeId_(id1), NormalizeId_(id2));
        }

        internal static object NormalizeId_(object id)
        {
            ulong value;
            if (id is Enum || (id is IConvertible && !(id is string)))
            {
                try
                {
                    return Convert.ToUInt64(id, CultureInfo.InvariantCulture);
                }
                catch (OverflowException)
                {
                    return Convert.ToString(id, CultureInfo.InvariantCulture);
                }
            }
            string text = Convert.ToString(id, CultureInfo.InvariantCulture);
            return UInt64.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out value) ? (object)value : text;
        }

        /// <summary>Whether the policy is new (not stored yet).</summary>
        public static bool IsNew(DlpPolicy policy)
        {
            if (policy == null) throw new ArgumentNullException("policy");
            return policy.Id == null;
        }

        #endregion

        #region Bodies and definitions

        /// <summary>
        /// The definition of the policy's body of the feature with that name (see
        /// <see cref="GetPolicyDefinition(BasePolicyBody, string, bool)"/>); null when the policy
        /// has no such body or definition.
        /// </summary>
        public static PolicyDefinition GetPolicyDefinition(this DlpPolicy policy, string feature, string definitionName)
        {
            if (policy == null) throw new ArgumentNullException("policy");
            BasePolicyBody body = policy.GetBody(feature);
            return body == null ? null : GetPolicyDefinition(body, definitionName);
        }

        /// <summary>
        /// The definition of the body with that name, shared or inline; unless
        /// <paramref name="exactName"/>, a definition whose name starts with it (definitions made
        /// for a body get a free name made from the base name). Null when there is none.
        /// </summary>
        public static PolicyDefinition GetPolicyDefinition(BasePolicyBody body, string definitionName, bool exactName = false)
        {
            if (body == null) throw new ArgumentNullException("body");
            PolicyDefinition result;
            if (body.Definitions.TryGetValue(definitionName, out result))
            {
                return result;
            }
            result = body.InlineDefinitions.Find(inline => inline.Name == definitionName);
            if (result != null || exactName)
            {
                return result;
            }
            foreach (KeyValuePair<string, PolicyDefinition> definition in body.Definitions)
            {
                if (definition.Key.StartsWith(definitionName, StringComparison.Ordinal))
                {
                    return definition.Value;
                }
            }
            return body.InlineDefinitions.Find(inline => inline.Name.StartsWith(definitionName, StringComparison.Ordinal));
        }

        /// <summary>All the current items of a definition, read in chunks.</summary>
        public static IList<DefItem> GetAllItems(object definitionId, IDefinitionManager definitionManager)
        {
            if (definitionManager == null) throw new ArgumentNullException("definitionManager");
            const ulong ChunkSize = 1000;
            bool moreItems;
            uint revision;
            PolicyDefinition definition;
            List<DefItem> result = new List<DefItem>(definitionManager.GetAllDefItemsFirstChunk(definitionId, ChunkSize, null,
                out moreItems, out revision, out definition));
            for (uint chunk = 1; moreItems; ++chunk)
            {
                result.AddRange(definitionManager.GetAllDefItems(definitionId, ChunkSize, chunk, revision, false, null,
                    out moreItems, out definition));
            }
            return result;
        }

        /// <summary>The first item of the definition with that name; null when there is none.</summary>
        public static DefItem GetItemByName(object definitionId, string name, IDefinitionManager definitionManager)
        {
            return GetAllItems(definitionId, definitionManager).FirstOrDefault(item => item.Name == name);
        }

        /// <summary>The first item of the definition with that value; null when there is none.</summary>
        public static DefItem GetItemByValue(object definitionId, string value, IDefinitionManager definitionManager)
        {
            return GetAllItems(definitionId, definitionManager).FirstOrDefault(item => item.Value == value);
        }

        /// <summary>The current state of the item a node holds; null when the node is a definition or the item is gone.</summary>
        public static DefItem GetDefItem(IDefItemNode node, IDefinitionManager definitionManager)
        {
            if (definitionManager == null) throw new ArgumentNullException("definitionManager");
            DefItem item = node as DefItem;
            if (item == null || item.Id == null || item.Definition == null)
            {
                return item;
            }
            PolicyDefinition definition;
            IList<DefItem> items = definitionManager.GetDefItems(item.Definition.Id, new List<object> { item.Id }, null, false, out definition);
            return items.Count == 0 ? null : items[0];
        }

        #endregion

        #region Licence

        /// <summary>
        /// Whether the licence allows the policy: the feature of its category and the feature of
        /// each of its bodies must be enabled. Without licence information nothing is allowed.
        /// </summary>
        public static bool ValidatePolicyLicense(this DlpPolicy policy, PolicyCategory category,
            ILicensingInfo licensingInfo, IPolicyManager policyManager)
        {
            if (policy == null) throw new ArgumentNullException("policy");
            if (licensingInfo == null)
            {
                return false;
            }
            string categoryFeature = GetCategoryFeature_(category);
            if (categoryFeature != null && !licensingInfo.IsFeatureEnabled(categoryFeature))
            {
                return false;
            }
            foreach (string feature in policy.GetFeaturesStrings())
            {
                string licensed = GetBodyFeature_(feature);
                if (licensed != null && !licensingInfo.IsFeatureEnabled(licensed))
                {
                    return false;
                }
            }
            return true;
        }

        private static string GetCategoryFeature_(PolicyCategory category)
        {
            switch (category)
            {
                case PolicyCategory.Protector:
                    return "Protector";
                case PolicyCategory.Encryptor:
                    return "Encryptor";
                case PolicyCategory.Inspector:
                case PolicyCategory.Classification:
                    return "Inspector";
                case PolicyCategory.DiscoveryPolicy:
                    return "Discovery";
                case PolicyCategory.MobileManager:
                    return "Mobile";
                default:
                    return null;
            }
        }

        private static string GetBodyFeature_(string bodyFeature)
        {
            switch (bodyFeature)
            {
                case PolicyFeatures.Protector:
                case PolicyFeatures.ProtectorAgent:
                    return "Protector";
                case PolicyFeatures.Encryptor:
                    return "Encryptor";
                case PolicyFeatures.Inspector:
                    return "Inspector";
                case PolicyFeatures.Discovery:
                    return "Discovery";
                case PolicyFeatures.Mobile:
                    return "Mobile";
                default:
                    return null;
            }
        }

        #endregion

        #region Rules and predicates of the repository

        /// <summary>The metadata of the newest revision of a definition.</summary>
        public static PolicyDefinition GetDefMetadata(this IDefinitionManager definitionManager, object defId)
        {
            if (definitionManager == null) throw new ArgumentNullException("definitionManager");
            return definitionManager.GetDefMetadata(defId, null);
        }

        /// <summary>
        /// The data security rules of the policy: the targets of the items of each of its bodies'
        /// security rules definitions. A policy not stored yet has none.
        /// </summary>
        public static IList<DataSecurityRule> GetAllPolicySecurityRules(this DlpPolicy policy, IPolicyManager policyManager)
        {
            if (policy == null) throw new ArgumentNullException("policy");
            List<DataSecurityRule> rules = new List<DataSecurityRule>();
            foreach (string feature in policy.GetFeaturesStrings())
            {
                BasePolicyBody body = policy.GetBody(feature);
                PolicyDefinition definition = body == null ? null : GetPolicyDefinition(body, SecurityRulesDefinition_);
                if (definition == null || definition.Id == null)
                {
                    continue;
                }
                foreach (DefItem item in GetAllItems(definition.Id, policyManager))
                {
                    DefItem target = new DefItemRef(item).TargetItem;
                    if (target != null)
                    {
                        rules.Add(new DataSecurityRule(target));
                    }
                }
            }
            return rules;
        }

        /// <summary>The classification rules of the repository.</summary>
        public static IList<ClassificationRule> GetAllClassificationRules(IPolicyManager policyManager)
        {
            return GetAllItems(ReservedDefinitions.Classification, policyManager).Select(item => new ClassificationRule(item)).ToList();
        }

        /// <summary>The context predicates of the repository.</summary>
        public static IList<ContextPredicate> GetAllContextPredicates(IDefinitionManager definitionManager)
        {
            return GetAllItems(ReservedDefinitions.Context, definitionManager).Select(item => new ContextPredicate(item)).ToList();
        }

        /// <summary>
        /// The named context, complex and token predicates of the repository, the editors'
        /// building blocks; token predicates (keywords, patterns, fingerprints) only when the
        /// licence enables them.
        /// </summary>
        public static IList<BasePredicate> GetAllNamedPredicates(IPolicyManager policyManager, ILicensingInfo licensingInfo)
        {
            List<BasePredicate> predicates = new List<BasePredicate>();
            predicates.AddRange(GetAllItems(ReservedDefinitions.Context, policyManager).Select(item => new ContextPredicate(item)));
            predicates.AddRange(GetAllItems(ReservedDefinitions.ComplexPredicate, policyManager).Select(item => new ComplexPredicate(item)));
            if (IsTokenRulesLicensed_(licensingInfo))
            {
                predicates.AddRange(GetAllItems(ReservedDefinitions.PredicatesTokens, policyManager).Select(item => new TokenPredicate(item)));
            }
            return predicates.FindAll(predicate => !string.IsNullOrEmpty(predicate.Name));
        }

        /// <summary>A new complex predicate in the complex predicates definition.</summary>
        public static ComplexPredicate CreateNewComplexPredicate(IPolicyManager policyManager)
        {
            return new ComplexPredicate(GetDefMetadata(policyManager, ReservedDefinitions.ComplexPredicate));
        }

        /// <summary>A new context predicate in the context predicates definition.</summary>
        public static ContextPredicate CreateNewContextPredicate(IPolicyManager policyManager)
        {
            return new ContextPredicate(GetDefMetadata(policyManager, ReservedDefinitions.Context));
        }

        /// <summary>A new tokenization rule in the tokenization rules definition.</summary>
        public static TokenizationRule CreateNewTokenizationRule(IPolicyManager policyManager)
        {
            return new TokenizationRule(GetDefMetadata(policyManager, ReservedDefinitions.TokenRulees));
        }

        /// <summary>A new token predicate in the token predicates definition.</summary>
        public static TokenPredicate CreateNewTokenPredicate(IPolicyManager policyManager)
        {
            return new TokenPredicate(GetDefMetadata(policyManager, ReservedDefinitions.PredicatesTokens));
        }

        /// <summary>A new classification rule in the classification rules definition.</summary>
        public static ClassificationRule CreateNewClassificationRule(IPolicyManager policyManager)
        {
            return new ClassificationRule(GetDefMetadata(policyManager, ReservedDefinitions.Classification));
        }

        /// <summary>A new data security rule in the data security rules definition.</summary>
        public static DataSecurityRule CreateNewDataSecurityRule(IPolicyManager policyManager)
        {
            return new DataSecurityRule(GetDefMetadata(policyManager, ReservedDefinitions.CoreSecurity));
        }

        /// <summary>The classification rules the rule's predicate names (its tag predicates, at any depth).</summary>
        public static IList<ClassificationRule> GetSecurityRuleClassifications(DataSecurityRule rule)
        {
            if (rule == null) throw new ArgumentNullException("rule");
            List<ClassificationRule> result = new List<ClassificationRule>();
            AddClassifications_(rule.Predicate, result);
            return result;
        }

        /// <summary>
        /// The channel the rule applies to; null when it names none. For an application group or
        /// a device, <paramref name="customChannel"/> is the id of the item named, otherwise null.
        /// </summary>
        public static Channels? GetSecurityRuleChannel(DataSecurityRule rule, out object customChannel)
        {
            if (rule == null) throw new ArgumentNullException("rule");
            customChannel = null;
            string relatedValue;
            Channels channel;
            try
            {
                channel = RulesUtils.GetRelatedChannel(rule, out relatedValue);
            }
            catch (ArgumentException)
            {
                return null;
            }
            if (channel == Channels.ApplicationGroup || channel == Channels.Device)
            {
                customChannel = relatedValue;
            }
            return channel;
        }

        /// <summary>The role a predicate's tag gives it; <see cref="PredicateTagValues.None"/> when it has none.</summary>
        public static PredicateTagValues GetPredicateTag(BasePredicate predicate)
        {
            if (predicate == null) throw new ArgumentNullException("predicate");
            PredicateTagValues tag;
            return Enum.TryParse(predicate.Tag, out tag) && Enum.IsDefined(typeof(PredicateTagValues), tag) ? tag : PredicateTagValues.None;
        }

        /// <summary>
        /// Whether the licence allows editing the classification rule: its keyword, pattern and
        /// fingerprint predicates need their feature. Without licence information nothing is
        /// allowed; a new rule (null) needs only the licence information.
        /// </summary>
        public static bool ValidateClassificationLicense(ClassificationRule rule, ILicensingInfo licensingInfo)
        {
            if (licensingInfo == null)
            {
                return false;
            }
            return rule == null || !HasTokenPredicate_(rule.Predicate) || IsTokenRulesLicensed_(licensingInfo);
        }

        /// <summary>
        /// The search arguments of a fingerprints rule: the fingerprinting settings and the paths
        /// of the scanned documents.
        /// </summary>
        public static string WriteSearchProviderArgsFromFingerPrintsRule(FingerPrintsConfig config, ICollection<string> filePaths)
        {
            if (config == null) throw new ArgumentNullException("config");
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(FingerPrintsElement_);
            doc.AppendChild(root);
            root.SetAttribute("maxScanPaths", config.MaximumScanPaths.ToString(CultureInfo.InvariantCulture));
            root.SetAttribute("maxParallelScans", config.MaximumParallelScans.ToString(CultureInfo.InvariantCulture));
            root.SetAttribute("minWeight", config.MinWeight.ToString(CultureInfo.InvariantCulture));
            root.SetAttribute("batchSize", config.BatchSize.ToString(CultureInfo.InvariantCulture));
            root.SetAttribute("wordsPerFingerprint", config.WordsPerFingerprint.ToString(CultureInfo.InvariantCulture));
            root.SetAttribute("samplingRate", config.SamplingRate.ToString(CultureInfo.InvariantCulture));
            if (filePaths != null)
            {
                foreach (string path in filePaths)
                {
                    XmlUtils.AddChildElement(root, doc, FingerPrintsPathElement_, path);
                }
            }
            return doc.OuterXml;
        }

        /// <summary>Reads the search arguments of a fingerprints rule (see <see cref="WriteSearchProviderArgsFromFingerPrintsRule"/>).</summary>
        public static FingerPrintsConfig ReadSearchProviderArgsFromFingerPrintsRule(TokenizationRule rule, out IList<string> filePaths)
        {
            if (rule == null) throw new ArgumentNullException("rule");
            return ReadSearchProviderArgsFromFingerPrintsRule(rule.SearchProviderArgs, out filePaths);
        }

        /// <summary>Reads the search arguments of a fingerprints rule (see <see cref="WriteSearchProviderArgsFromFingerPrintsRule"/>).</summary>
        public static FingerPrintsConfig ReadSearchProviderArgsFromFingerPrintsRule(string searchArgs, out IList<string> filePaths)
        {
            filePaths = new List<string>();
            if (string.IsNullOrEmpty(searchArgs))
            {
                return new FingerPrintsConfig();
            }
            foreach (XmlNode path in XmlUtils.LoadXml(searchArgs).DocumentElement.SelectNodes(FingerPrintsPathElement_))
            {
                filePaths.Add(path.InnerText);
            }
            return new FingerPrintsConfig(searchArgs);
        }

        private static bool IsTokenRulesLicensed_(ILicensingInfo licensingInfo)
        {
            return licensingInfo != null && licensingInfo.IsFeatureEnabled(ApplicationFeatures.DLP_ENHANCE_7_2.ToString());
        }

        private static bool HasTokenPredicate_(BasePredicate predicate)
        {
            ComplexPredicate complex = predicate as ComplexPredicate;
            return predicate is TokenPredicate || (complex != null && complex.Children.Any(HasTokenPredicate_));
        }

        private static void AddClassifications_(BasePredicate predicate, List<ClassificationRule> result)
        {
            TagPredicate tag = predicate as TagPredicate;
            if (tag != null && tag.Rule != null)
            {
                result.Add(tag.Rule);
            }
            ComplexPredicate complex = predicate as ComplexPredicate;
            if (complex != null)
            {
                foreach (BasePredicate child in complex.Children)
                {
                    AddClassifications_(child, result);
                }
            }
        }

        #endregion

        #region Features of policies and agents

        /// <summary>The licence features the bodies of a published policy need.</summary>
        public static ApplicationFeatures GetFeaturesImpliedByPublishedPolicy(DlpPolicy policy)
        {
            if (policy == null) throw new ArgumentNullException("policy");
            ApplicationFeatures features = ApplicationFeatures.None;
            foreach (string feature in policy.GetFeaturesStrings())
            {
                features |= GetLicensedFeature_(feature);
            }
            return features;
        }

        /// <summary>
        /// The features the agent enforces of those asked: an agent made for one feature
        /// (discovery, content inspection, mobile devices, storage encryption) enforces that one only.
        /// </summary>
        public static ApplicationFeatures AdjustPolicyFeaturesByAgentInfo(AgentTypes agentType, AgentVersion agentVersion, ApplicationFeatures features)
        {
            switch (agentType)
            {
                case AgentTypes.Discovery:
                    return features & ApplicationFeatures.Discovery;
                case AgentTypes.Inspector:
                    return features & ApplicationFeatures.Inspector;
                case AgentTypes.Mobile:
                case AgentTypes.MobileStandard:
                case AgentTypes.MobileClient:
                    return features & ApplicationFeatures.Mobile;
                case AgentTypes.StorageEncryption:
                    return features & (ApplicationFeatures.Encryptor | ApplicationFeatures.MediaEncryption | ApplicationFeatures.HardDiskEncryption);
                default:
                    return features;
            }
        }

        /// <summary>
        /// The features an agent of the version can enforce: agents before 5.0 (served the legacy
        /// policy format) know device control and encryption only.
        /// </summary>
        public static ApplicationFeatures AdjustFeaturesToAgentCapabilities(AgentTypes agentType, AgentVersion agentVersion, ApplicationFeatures features)
        {
            if (agentVersion < AgentVersion.v5_0)
            {
                features &= ~(ApplicationFeatures.Inspector | ApplicationFeatures.Discovery | ApplicationFeatures.Mobile |
                    ApplicationFeatures.ApplicationControl);
            }
            return features;
        }

        private static ApplicationFeatures GetLicensedFeature_(string bodyFeature)
        {
            switch (bodyFeature)
            {
                case PolicyFeatures.Protector:
                case PolicyFeatures.ProtectorAgent:
                    return ApplicationFeatures.Protector;
                case PolicyFeatures.Encryptor:
                    return ApplicationFeatures.Encryptor;
                case PolicyFeatures.Inspector:
                    return ApplicationFeatures.Inspector;
                case PolicyFeatures.Discovery:
                    return ApplicationFeatures.Discovery;
                case PolicyFeatures.Mobile:
                    return ApplicationFeatures.Mobile;
                default:
                    return ApplicationFeatures.None;
            }
        }

        #endregion

        #region Legacy policies

        /// <summary>Whether the stored metadata is that of a legacy (protectorPolicy) policy.</summary>
        public static bool IsLegacyPolicyMetadata(string policyMetadata)
        {
            try
            {
                return ReadRootName_(new StringReader(policyMetadata)) == LegacyRootElement_;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>Whether the file is a legacy policy file (an XML protectorPolicy, not a zipped export).</summary>
        public static bool IsLegacyPolicyFile(string filePath)
        {
            try
            {
                using (StreamReader reader = new StreamReader(filePath))
                {
                    return ReadRootName_(reader) == LegacyRootElement_;
                }
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a legacy policy file: its metadata (the policy XML with an empty body), its body
        /// (the inner XML of the body element) and its name.
        /// </summary>
        public static void ReadLegacyPolicyFields(string filePath, out string metadata, out string body, out string policyName)
        {
            XmlDocument doc = XmlUtils.Load(filePath, false);
            XmlElement root = doc.DocumentElement;
            if (root.Name != LegacyRootElement_)
            {
                throw new ArgumentException("Not a legacy policy file: " + filePath, "filePath");
            }
            XmlElement metadataElement = XmlUtils.GetChildElement(root, "metadata", true);
            policyName = XmlUtils.GetAttributeValue(metadataElement, "name", true);
            XmlElement bodyElement = XmlUtils.GetChildElement(root, "body", true);
            body = bodyElement.InnerXml;
            bodyElement.InnerXml = string.Empty;
            metadata = root.OuterXml;
        }

        private static string ReadRootName_(TextReader text)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(text, settings))
            {
                reader.MoveToContent();
                return reader.Name;
            }
        }

        #endregion

        #region Merging the policies of a client

        /// <summary>
        /// Orders the policies from the most general (farthest from the client in the directory)
        /// to the most specific; policies at the same distance keep their order.
        /// </summary>
        public static void SortDlpPoliciesByDistanceFromGeneralToSpecific(List<DlpPolicy> policies)
        {
            if (policies == null) throw new ArgumentNullException("policies");
            List<DlpPolicy> sorted = policies.OrderByDescending(policy => policy.Distance).ToList();
            policies.Clear();
            policies.AddRange(sorted);
        }

        /// <summary>
        /// The settings that apply: the global settings overridden, item by item, by the
        /// settings bodies of the policies in their order (general to specific).
        /// </summary>
        public static SettingsPolicyBody MergeSettingsPolicies(SettingsPolicyBody globalSettings, IEnumerable<DlpPolicy> policies)
        {
            if (globalSettings == null) throw new ArgumentNullException("globalSettings");
            if (policies == null) throw new ArgumentNullException("policies");
            SettingsPolicyBody result = new SettingsPolicyBody(globalSettings.GetLegacyBody());
            foreach (DlpPolicy policy in policies)
            {
                SettingsPolicyBody body = policy.GetBody(PolicyFeatures.Settings) as SettingsPolicyBody;
                if (body == null)
                {
                    continue;
                }
                Utils.Config.IConfiguration items = body.ToConfig();
                foreach (string name in items.ItemNames)
                {
                    result[name] = items[name];
                }
            }
            return result;
        }

        /// <summary>
        /// The hard disk encryption action of the encryption policies that apply: that of the
        /// first policy that may not be overridden, or else of the most specific (smallest
        /// distance) policy; Allow when no policy has an encryption body.
        /// </summary>
        public static SecurityActions GetHdeSecurityAction(IEnumerable<DlpPolicy> encryptorPolicies)
        {
            if (encryptorPolicies == null) throw new ArgumentNullException("encryptorPolicies");
            DlpPolicy chosen = null;
            foreach (DlpPolicy policy in encryptorPolicies)
            {
                if (!policy.HasBody(PolicyFeatures.Encryptor))
                {
                    continue;
                }
                if (policy.NoOverride)
                {
                    chosen = policy;
                    break;
                }
                if (chosen == null || policy.Distance < chosen.Distance)
                {
                    chosen = policy;
                }
            }
            if (chosen == null)
            {
                return SecurityActions.Allow;
            }
            return new SecurityPolicyFormatter(chosen.GetBody(PolicyFeatures.Encryptor).GetLegacyBody())
                .GetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.Encrypted);
        }

        /// <summary>Sets the hard disk encryption action in the device control body of each policy that has one.</summary>
        public static void SetProtectorHdeSecurityAction(SecurityActions action, IEnumerable<DlpPolicy> protectorPolicies)
        {
            if (protectorPolicies == null) throw new ArgumentNullException("protectorPolicies");
            foreach (DlpPolicy policy in protectorPolicies)
            {
                SetProtectorHdeSecurityAction(action, policy);
            }
        }

        /// <summary>Sets the hard disk encryption action in the device control body of the policy, if it has one.</summary>
        public static void SetProtectorHdeSecurityAction(SecurityActions action, DlpPolicy protectorPolicy)
        {
            if (protectorPolicy == null) throw new ArgumentNullException("protectorPolicy");
            int version;
            BasePolicyBody body = protectorPolicy.GetBody(PolicyFeatures.Protector, out version);
            if (body == null)
            {
                return;
            }
            SecurityPolicyFormatter formatter = new SecurityPolicyFormatter(body.GetLegacyBody());
            formatter.SetSecurityOfBuiltinStorageDeviceGroup(BuiltinStorageDeviceGroups.Encrypted, action);
            protectorPolicy.SetBody(PolicyFeatures.Protector,
                new ProtectorPolicyBody(formatter.ToString(), body.Definitions, body.InlineDefinitions), version);
        }

        /// <summary>
        /// The ports files may pass through under the device control policies (ports that at
        /// least one policy does not block), separated by commas, for the agent's generic file
        /// port handler.
        /// </summary>
        public static string GetFilePortsData(IEnumerable<DlpPolicy> protectorPolicies)
        {
            if (protectorPolicies == null) throw new ArgumentNullException("protectorPolicies");
            SortedSet<string> ports = new SortedSet<string>();
            foreach (DlpPolicy policy in protectorPolicies)
            {
                BasePolicyBody body = policy.GetBody(PolicyFeatures.Protector);
                if (body == null)
                {
                    continue;
                }
                SecurityPolicyFormatter formatter = new SecurityPolicyFormatter(body.GetLegacyBody());
                foreach (Ports port in Enum.GetValues(typeof(Ports)))
                {
                    if (port != Ports.Unknown && formatter.GetSecurityOfPort(port) != SecurityActions.Block)
                    {
                        ports.Add(port.ToString());
                    }
                }
            }
            return string.Join(",", ports);
        }

        #endregion

        #region Settings body items

        /// <summary>Stores a content inspection property that has no built-in name, with the XPath it applies to.</summary>
        public static void SetCustomContentInspectionProperty(SettingsPolicyBody body, string propertyName, string value, string xPath)
        {
            if (body == null) throw new ArgumentNullException("body");
            body["ContentInspection.Custom." + propertyName] = value;
            body["ContentInspection.Custom." + propertyName + ".XPath"] = xPath;
        }

        /// <summary>Stores the tray icon notification text of a source and trigger.</summary>
        public static void SetTrayIconNotificationBubbleText(SettingsPolicyBody body, TrayIconSources source,
            TrayIconTriggers trigger, string text)
        {
            if (body == null) throw new ArgumentNullException("body");
            body[TrayIconTextItem_(source, trigger)] = text;
        }

        /// <summary>The tray icon notification text of a source and trigger; null when none is set.</summary>
        public static string GetTrayIconNotificationBubbleText(SettingsPolicyBody body, TrayIconSources source,
            TrayIconTriggers trigger)
        {
            if (body == null) throw new ArgumentNullException("body");
            return body[TrayIconTextItem_(source, trigger)] as string;
        }

        /// <summary>
        /// Stores the logging restrictions in the items agents of earlier releases read: one
        /// event action field for what is restricted.
        /// </summary>
        public static void SetLegacyLoggingRestrictions(SettingsPolicyBody body, bool isEnabled, EventActions applyTo,
            TimeSpan from, TimeSpan to, int maxDelayInSeconds)
        {
            if (body == null) throw new ArgumentNullException("body");
            body["LoggingRestrictions_Enabled"] = isEnabled;
            body["LoggingRestrictions_ApplyTo"] = applyTo;
            body["LoggingRestrictions_From"] = from.Ticks;
            body["LoggingRestrictions_To"] = to.Ticks;
            body["LoggingRestrictions_MaxDelayInSeconds"] = maxDelayInSeconds;
        }

        private static string TrayIconTextItem_(TrayIconSources source, TrayIconTriggers trigger)
        {
            return "TrayIcon." + source + "." + trigger + ".NotificationBubbleText";
        }

        #endregion
    }
}
