using System;
using System.Collections.Generic;
using System.IO;

using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;
using Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Agent
{
    /// <summary>
    /// The agent applies the policies a provider received: the provider's run marks the machine
    /// policies updated, the policy database commits them, and the agent reads them back by feature;
    /// the settings of the more specific policies win, and every rule's classification is prepared.
    /// </summary>
    public class PolicyApplicationTests
    {
        /// <summary>A provider whose transport hands over one received machine policy.</summary>
        private class ReceivedPolicyProvider : BasePolicyUpdaterProvider
        {
            private readonly DlpPolicy received_;

            public ReceivedPolicyProvider(Tracer tracer, IConfiguration config, IDataRepository data, IReadWritePolicyDataSource source, DlpPolicy received)
                : base(tracer, config, data, new PolicyUpdaterSessionContext(null, null, null), source, -1)
            {
                received_ = received;
            }

            public override bool MachinePoliciesProviderChanged { get { return false; } }
            public override bool UserPoliciesProviderChanged { get { return false; } }

            protected override ProviderReturnValues GetPolicies_()
            {
                machineDlpPolicies_.Add(received_);
                serverSignatureForMachineRequest_ = new byte[] { 1 };
                serverSnapshotForMachineRequest_ = sessionPool_.GetSnapshot(computerName_, null, null) - 1;
                return ProviderReturnValues.Success;
            }

            protected override ProviderReturnValues GetDefinitions_(IList<ulong> requestedDefs, IDictionary<ulong, uint> existingDefs)
            {
                return ProviderReturnValues.Success;
            }
        }

        [Fact]
        public void ReceivedMachinePolicyIsCommittedAndReadByFeature()
        {
            string db = Path.Combine(Path.GetTempPath(), "agent-policy-" + Guid.NewGuid().ToString("N") + ".db");
            Tracer tracer = new Tracer(new NullTraceWriter());
            PooledDBManagerFactory factory = new PooledDBManagerFactory(new SQLiteDBProvider(tracer, new DBInfo("", db, DBProviders.SQLite)));
            DBDataRepository data = new DBDataRepository(factory, tracer);
            PolicyUpdaterSessionPool.Init(data, tracer);
            DLPPolicyDataSourceDB source = DLPPolicyDataSourceDB.CreateDLPPolicyDataSourceDB(factory, data, tracer);
            DlpPolicy policy = DlpPolicy.CreatePolicy(true, 7u, 3u, false);
            policy.SetBody(new ParameterizedPolicyBody("DLP"));

            IConfiguration config = new ReadWriteMemoryConfiguration();
            config["ComputerName"] = "host1";
            config["AgentVersion"] = AgentVersion.Current;
            config["AgentType"] = Caltavex.Common.Domain.AgentTypes.Machine;
            ReceivedPolicyProvider provider = new ReceivedPolicyProvider(tracer, config, data, source, policy);
            Assert.Equal(ProviderReturnValues.Success, provider.GetPoliciesAndDefinitions());
            Assert.True(provider.MachinePoliciesUpdated);
            Assert.NotNull(source.CommitPoliciesAndDefinitions(provider, null));

            IList<DlpPolicy> stored = source.GetPolicies(StorageType.Machine, "DLP");
            Assert.Single(stored);
            Assert.Equal(7u, Convert.ToUInt32(stored[0].Id));
            Assert.True(stored[0].HasBody("DLP"));
            Assert.Empty(source.GetPolicies(StorageType.Machine, "PortScan"));
        }

        [Fact]
        public void PoliciesAreReadOnlyFromMachineOrCurrentUserStorage()
        {
            Tracer tracer = new Tracer(new NullTraceWriter());
            PooledDBManagerFactory factory = new PooledDBManagerFactory(new SQLiteDBProvider(tracer,
                new DBInfo("", Path.Combine(Path.GetTempPath(), "agent-policy-" + Guid.NewGuid().ToString("N") + ".db"), DBProviders.SQLite)));
            DLPPolicyDataSourceDB source = DLPPolicyDataSourceDB.CreateDLPPolicyDataSourceDB(factory, new DBDataRepository(factory, tracer), tracer);

            Assert.Empty(source.GetPolicies(StorageType.User, ""));
            Assert.Throws<SOperationAbortedException>(() => source.GetPolicies(StorageType.Any, ""));
        }

        private static DlpPolicy SettingsPolicy_(ulong id, int distance, string dispatcherUrl)
        {
            DlpPolicy policy = DlpPolicy.CreatePolicy(true, id, 1u, false);
            policy.Distance = distance;
            SettingsPolicyBody body = new SettingsPolicyBody();
            body[SettingsPolicyProperties.DataTunnelProperties.DefinitionsDispatcherWebServiceUrl.ToString()] = dispatcherUrl;
            policy.SetBody(body);
            return policy;
        }

        [Fact]
        public void SpecificSettingsOverrideGeneralOnes()
        {
            IList<DlpPolicy> policies = new List<DlpPolicy> {
                SettingsPolicy_((ulong)ReservedPolicyIds.ReservedIds.GlobalSettingsPolicy, 0, "global"),
                SettingsPolicy_(7UL, 0, "specific"), SettingsPolicy_(8UL, 3, "general") };

            Assert.Equal("specific", SettingsPolicyConnector.HandleDefinitionsDispatcherUrls(policies, new Tracer(new NullTraceWriter())));
        }

        /// <summary>Holds one policy and its rules, in the user (disk) store.</summary>
        private class RulesSource : IReadOnlyPolicyDataSource
        {
            public DlpPolicy Policy;
            public DefItem Rule;

            public IList<DlpPolicy> GetPolicies(StorageType fromStorage, string securityFeature, bool loadBody)
            {
                return fromStorage == StorageType.Disk && securityFeature == "$$$inspector" ? new List<DlpPolicy> { Policy } : new List<DlpPolicy>();
            }

            public IList<DefItem> GetAllDefItems(StorageType fromStorage, object defId, uint chunkNumber, ulong chunkSize, out bool moreItems)
            {
                moreItems = false;
                return fromStorage == StorageType.Disk && DlpPolicyUtils.CompareIds(defId, ReservedDefinitions.CoreSecurity) ? new List<DefItem> { Rule } : new List<DefItem>();
            }

            public IList<PolicyDefinition> GetDefsMetadata(StorageType fromStorage, params object[] defIds) { throw new NotSupportedException(); }
            public PolicyDefinition GetDefMetadata(StorageType fromStorage, object defId) { throw new NotSupportedException(); }
            public DefItem GetDefItem(StorageType fromStorage, object defId, object itemId) { throw new NotSupportedException(); }
            public IList<DefItem> GetDefItems(StorageType fromStorage, object defId, IList<object> itemIds) { throw new NotSupportedException(); }
            public int GetDefValuesCount(StorageType fromStorage, object defId) { throw new NotSupportedException(); }
            public IList<object> CheckValueExistsInDef(StorageType fromStorage, object defId, string value, CompareModes compareMod) { throw new NotSupportedException(); }
            public IList<DlpPolicy> GetPolicies(StorageType fromStorage, string securityFeature) { throw new NotSupportedException(); }
            public IList<DlpPolicy> GetPolicies(string securityFeature, out StorageType fromStorage) { throw new NotSupportedException(); }
        }

        private static PolicyDefinition Definition_(ReservedDefinitions id)
        {
            PolicyDefinition definition = PolicyDefinition.CreateOfflineDefinition(true);
            definition.Id = (ulong)id;
            return definition;
        }

        /// <summary>A classification of keywords of the dictionary, tested with the given predicates too.</summary>
        private static TagPredicate Classification_(ulong id, ulong dictionaryId, params BasePredicate[] more)
        {
            PolicyDefinition dictionary = Definition_(ReservedDefinitions.UserDefined_TokenizationDictionaries);
            dictionary.Id = dictionaryId;
            TokenizationRule keywords = new TokenizationRule(Definition_(ReservedDefinitions.TokenRulees));
            keywords.AddDictionary(dictionary);
            TokenPredicate keywordPredicate = new TokenPredicate(Definition_(ReservedDefinitions.PredicatesTokens));
            keywordPredicate.TokenRule = keywords;
            ComplexPredicate predicate = new ComplexPredicate(Definition_(ReservedDefinitions.ComplexPredicate));
            predicate.Children.Add(keywordPredicate);
            foreach (BasePredicate predicateMore in more)
            {
                predicate.Children.Add(predicateMore);
            }
            ClassificationRule classification = new ClassificationRule(Definition_(ReservedDefinitions.Classification));
            classification.Predicate = predicate;
            classification.ToDefItem().Id = id;
            TagPredicate tag = new TagPredicate(Definition_(ReservedDefinitions.TagPredicate));
            tag.Rule = classification;
            return tag;
        }

        [Fact]
        public void EveryClassificationOfARuleHasItsDictionary()
        {
            ContextPredicate title = new ContextPredicate(Definition_(ReservedDefinitions.Context));
            title.ContextParameter = "FileTitle";
            ComplexPredicate rulePredicate = new ComplexPredicate(Definition_(ReservedDefinitions.ComplexPredicate));
            rulePredicate.Children.Add(Classification_(14UL, 10UL, title));
            rulePredicate.Children.Add(Classification_(24UL, 20UL));
            DataSecurityRule rule = new DataSecurityRule(Definition_(ReservedDefinitions.CoreSecurity));
            rule.Predicate = rulePredicate;
            rule.Action = SecurityActions.Deny;
            rule.PolicyName = "P";
            RulesSource source = new RulesSource { Policy = DlpPolicy.CreatePolicy(true, 100UL, 1u, false), Rule = rule.ToDefItem() };
            source.Policy.Name = "P";

            DataCentricRepositoryUtilizer utilizer = new DataCentricRepositoryUtilizer(source, null, new Tracer(new NullTraceWriter()));

            Assert.NotNull(utilizer.GetDictionary(10UL, 0));
            Assert.NotNull(utilizer.GetDictionary(20UL, 0));
        }
    }
}
