using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Policy.Publishing;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Tests.Host;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// A policy published from the console is stored as published, and the policy web service
    /// publishes it from the data source for a machine; for an older agent release the downgrade
    /// sink reduces it.
    /// </summary>
    public class PublishChainTests
    {
        private static EncryptionSink EncryptionSink_()
        {
            PolicyCryptoService crypto = new PolicyCryptoService();
            crypto.SetEncryptionKey(System.Convert.ToBase64String(new byte[32]));
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            {
                crypto.SetSignatureKey(rsa.ToXmlString(true));
            }
            return new EncryptionSink(crypto, null);
        }

        [Fact]
        public void PublishedPolicyIsStoredAndServedForAMachine()
        {
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS policies", "DROP TABLE IF EXISTS publishedpolicies",
                "DROP TABLE IF EXISTS policyassociations", "DROP TABLE IF EXISTS definitionrelations",
                "CREATE TABLE policies (Id BIGINT, Revision INT, Metadata MEDIUMTEXT, BuiltIn TINYINT, Body MEDIUMTEXT, Name VARCHAR(255), " +
                "IsCheckedOut TINYINT, Archived TINYINT, Feature VARCHAR(255), PublishConfig MEDIUMTEXT, PRIMARY KEY (Id, Revision))",
                "CREATE TABLE publishedpolicies (Id BIGINT, Revision INT, Metadata MEDIUMTEXT, BuiltIn TINYINT, Body MEDIUMTEXT, PRIMARY KEY (Id, Revision))",
                "CREATE TABLE policyassociations (PolicyId BIGINT, EntityId INT, EntityType INT, EntityName VARCHAR(255))",
                "CREATE TABLE definitionrelations (Id BIGINT AUTO_INCREMENT PRIMARY KEY, ParentType INT, ParentId BIGINT, ParentContainerId BIGINT, " +
                "ParentOnlyDirectDelete TINYINT, ChildType INT, ChildId BIGINT, ChildContainerId BIGINT, ChildOnlyDirectDelete TINYINT, Name VARCHAR(255))"))
            {
                Tracer tracer = new Tracer(new NullTraceWriter());
                DBPolicyDataSource dataSource = new DBPolicyDataSource(tracer, factory, "<exportImportPlugIns/>");
                EncryptionSink encryption = EncryptionSink_();

                // The management server's chain of an inspector body (ManagementServer.CreatePublishSinkList_).
                PublishChainProvider serverChains = new PublishChainProvider();
                serverChains.AddChain(PolicyPublishTypes.Client, PolicyFeatures.Inspector,
                    new List<IPublishSink> { new PlainTextSink(dataSource), new EncodingSink(true), encryption });
                IConfiguration config = new ReadWriteMemoryConfiguration(new Hashtable { { "defaultPolicyId", 1000000002u }, { "builtinPolicySettingsName", "Settings" } });
                PolicyManagerServer manager = new PolicyManagerServer(tracer, config, dataSource,
                    new PolicyPublisher(tracer, serverChains), new DBPolicyServerDataSource(tracer, factory));

                // The reserved global settings policy supplies the settings body of every publish.
                DlpPolicy template = DlpPolicy.CreateOfflinePolicy(false);
                template.SetBody(new SettingsPolicyBody(), SettingsPolicyBody.Version);
                DlpPolicy global = manager.CreatePolicy("Global", "admin", "", template.BodiesString, PolicyOptions.Computer, new ArrayList(), false, true, true);
                DBManager db = factory.AcquireConnectedDBManager();
                IQueryBuilder qb = db.QueryBuilder;
                db.Update(qb.UpdateFromValues("policies", new ArrayList { qb.ColumnAssignment("Id", qb.Value((long)ReservedPolicyIds.ReservedIds.MaxId)) },
                    qb.BinaryPred(BinOperators.Equal, qb.ColumnName("Id"), qb.Value(global.Id))));

                template = DlpPolicy.CreateOfflinePolicy(false);
                template.SetBody(new InspectorPolicyBody(), 9);
                DlpPolicy logon = manager.CreatePolicy("Logon", "admin", "", template.BodiesString, PolicyOptions.DuringLogon, new ArrayList(), false, true, true);
                string name;
                manager.PublishPolicy(logon.Id, null, out name);

                DlpPolicy stored = dataSource.GetPublishedPolicy(db, logon.Id, logon.Revision);
                factory.ReleaseDBManager(db);
                Assert.Equal("Logon", stored.Name);
                Assert.True(stored.HasBody(PolicyFeatures.Inspector));

                // The policy web service's chain of an inspector body (PolicyWebServiceConfiguration).
                PublishChainProvider webChains = new PublishChainProvider();
                webChains.AddChain(PolicyPublishTypes.PushAlways, PolicyFeatures.Inspector, new List<IPublishSink> {
                    new PlainTextSink(dataSource), new DlpDowngradeSink(dataSource, null, true), new EncodingSink(true), encryption });
                PublishedPolicy served = new PolicyServerPublishChain(tracer, webChains, dataSource)
                    .Publish(AgentVersion.v5_1, logon.Id, PolicyPublishTypes.Cached, true, new ReadWriteMemoryConfiguration());

                Assert.NotNull(served);
                Assert.Contains("Logon", served.PlainText);
                Assert.NotNull(served.Payload);
                Assert.NotNull(served.Signature);
            }
        }

        /// <summary>
        /// The global settings policy as the database maintenance's scripts make it (its options "Complex"), published
        /// through the server's chain of a settings body and served for a machine.
        /// </summary>
        [Fact]
        public void GlobalSettingsPolicyIsPublishedAndServedForAMachine()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            {
                Tracer tracer = server.Tracer;
                DBPolicyDataSource dataSource = new DBPolicyDataSource(tracer, server.Factory, "<exportImportPlugIns/>");
                EncryptionSink encryption = EncryptionSink_();
                PublishChainProvider serverChains = new PublishChainProvider();
                PrePublishSink prePublish = new PrePublishSink(tracer, new LicensingInfo(), ServerConfigurationUtils.SupportedHostNamesPattern);
                serverChains.AddChain(PolicyPublishTypes.Client, PolicyFeatures.Settings, new List<IPublishSink> {
                    prePublish, new ConfigurationSink(dataSource), new PlainTextSink(dataSource), new DlpDowngradeSink(dataSource, null, true), new EncodingSink(true), encryption });
                // The server's configuration as the management server gives it to a console's policy manager.
                DBManager db = server.Factory.AcquireConnectedDBManager();
                IConfiguration dbConfig = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer, db, null).Unwrap();
                server.Factory.ReleaseDBManager(db);
                PolicyManagerServer manager = new PolicyManagerServer(tracer, new ReadOnlyLayeredConfiguration(
                    new ReadWriteMemoryConfiguration(new Hashtable { { "builtinPolicySettingsName", "Global Policy Settings" } }), dbConfig),
                    dataSource, new PolicyPublisher(tracer, serverChains), new DBPolicyServerDataSource(tracer, server.Factory));

                string name;
                manager.PublishPolicy(ReservedPolicyIds.ReservedIds.GlobalSettingsPolicy, null, out name);
                Assert.Equal("Global Policy Settings", name);

                PublishChainProvider webChains = new PublishChainProvider();
                ILocalServiceUtilizer service = PolicyWorld.PolicyWorldTests.Fake_<ILocalServiceUtilizer>(call => new LicensingInfo());
                webChains.AddChain(PolicyPublishTypes.PushAlways, PolicyFeatures.Settings, new List<IPublishSink> {
                    new PolicyWebServicePrePublishSink(tracer, service, ServerConfigurationUtils.SupportedHostNamesPattern), new ConfigurationSink(dataSource), new PlainTextSink(dataSource), new DlpDowngradeSink(dataSource, null, true), new EncodingSink(true), encryption });
                PublishedPolicy served = new PolicyServerPublishChain(tracer, webChains, dataSource).Publish(AgentVersion.v5_1,
                    ReservedPolicyIds.ReservedIds.GlobalSettingsPolicy, PolicyPublishTypes.Cached, true, new ReadOnlyLayeredConfiguration(new ReadWriteMemoryConfiguration(
                    new Hashtable { { "globalPolicyBody", dataSource.GetPolicy(ReservedPolicyIds.ReservedIds.GlobalPolicyId, false, true).GetBody(PolicyFeatures.Settings).ToString() } }), dbConfig));

                Assert.NotNull(served);
                Assert.Contains("UseLocalUsers", served.PlainText);
                Assert.NotNull(served.Signature);
            }
        }

        private static DefItem Rule_(PolicyDefinition rules, Channels channel)
        {
            PolicyDefinition channels = PolicyDefinition.CreateDefinition(PolicyDefinition.CreateOfflineDefinition(true), ReservedDefinitions.CoreChannel, 1u);
            ContextPredicate channelPredicate = new ContextPredicate(PolicyDefinition.CreateOfflineDefinition(false));
            channelPredicate.ContextParameter = "Channel";
            channelPredicate.ParameterValuesDefinition = channels;
            channelPredicate.Values.Add(DefItem.CreateDefItem((ulong)channel, channels.GenerateDefItem(channel.ToString(), "", ""), channels, true));
            ComplexPredicate predicate = new ComplexPredicate(PolicyDefinition.CreateOfflineDefinition(false));
            predicate.Children.Add(channelPredicate);
            DataSecurityRule rule = new DataSecurityRule(rules);
            rule.Predicate = predicate;
            rule.Action = SecurityActions.Block;
            return rule.ToDefItem();
        }

        [Fact]
        public void OlderReleaseLosesTheCloudStorageRule()
        {
            PolicyDefinition rules = PolicyDefinition.CreateDefinition(PolicyDefinition.CreateOfflineDefinition(true), ReservedDefinitions.SecurityRules, 1u);
            Rule_(rules, Channels.Email);
            Rule_(rules, Channels.CloudStorage);
            InspectorPolicyBody inspector = new InspectorPolicyBody();
            inspector.InlineDefinitions.Add(rules);
            inspector.InlineDefinitions.Add(PolicyDefinition.CreateDefinition(PolicyDefinition.CreateOfflineDefinition(true), ReservedDefinitions.ClassificationPredicates, 1u));
            DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
            policy.Name = "Mail";
            policy.SetBody(inspector, 9);

            // Release 3.4.7 agents have no cloud storage channel.
            Dictionary<PolicyTypes, PublishedPolicy> policies = new Dictionary<PolicyTypes, PublishedPolicy>();
            policies[PolicyTypes.Machine | PolicyTypes.Version_4_SP5] = new PublishedPolicy(policy);
            new DlpDowngradeSink(null, null, true).Publish(new ReadWriteMemoryConfiguration(), policy, policies,
                CultureInfo.InvariantCulture, new ReadWriteMemoryConfiguration());

            BasePolicyBody published = policies[PolicyTypes.Machine | PolicyTypes.Version_4_SP5].Policy.GetBody(PolicyFeatures.Inspector);
            PolicyDefinition kept = published.InlineDefinitions.Find(d => DlpPolicyUtils.CompareIds(d.Id, ReservedDefinitions.SecurityRules));
            DataSecurityRule rule = new DataSecurityRule(Assert.Single(kept.ModificationsDescriptor.AddedItems));
            Assert.Equal(Channels.Email, RulesUtils.GetRelatedChannel(rule));
            Assert.Equal("Mail", policies[PolicyTypes.Machine | PolicyTypes.Version_4_SP5].Policy.Name);
        }
    }
}
