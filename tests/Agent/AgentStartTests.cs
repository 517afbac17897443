using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml;

using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Server.Events;
using Caltavex.Common.Agent;
using Caltavex.Common.DataInspector;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Examples.AgentHost;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.DB;
using Caltavex.Utils.DB.SQLite;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Xunit;

namespace Caltavex.Tests.Agent
{
    /// <summary>
    /// The agent started as its host starts it, on a first-run .scc holding a rule (deny and
    /// report text copied across applications that names "falcon"): the plug-in blocks the text
    /// of the rule and allows another, and only the first raises the incident event, kept in the
    /// agent's events (no server) and read there as the server reads an agent's events.
    /// </summary>
    public class AgentStartTests
    {
        [Fact]
        public void FirstRunAgentBlocksAndReportsTheTextOfItsRule()
        {
            string folder = Path.Combine(Path.GetTempPath(), "agent-start-" + Guid.NewGuid().ToString("N"));
            string scc = Path.Combine(folder, "ClientConfig.scc");
            Directory.CreateDirectory(folder);
            string eventsKey = WriteFirstRunScc(scc);

            AppDomain domain;
            AgentService agent = Program.Start(folder, scc, null, out domain);
            try
            {
                using (Stream pipe = Program.ConnectToPlugins())
                {
                    Assert.Equal(DataControlPlugin.InspectionReturnValues.Block, Program.Inspect(pipe, Program.DefaultChannel, "the falcon flies"));
                    Assert.Equal(DataControlPlugin.InspectionReturnValues.Allow, Program.Inspect(pipe, Program.DefaultChannel, "hello world"));
                }
            }
            finally
            {
                Program.Stop(agent, domain);
            }

            Assert.Empty(Directory.GetFiles(Path.Combine(folder, "policy"), "*.scc"));
            string session = Assert.Single(Directory.GetFiles(Path.Combine(folder, "events"), "*.slg"));
            using (ClientEventsParser parser = new ClientEventsParser(CryptoUtils.GetClientEventsRsaCryptoProviderPool(1, eventsKey),
                header => Caltavex.Backend.Server.Events.EventUtils.CreateClientEventSource(header, null)))
            {
                Event incident = (Event)Assert.Single(Assert.Single(parser.Parse(File.ReadAllBytes(session))).Events);
                XmlDocument data = new XmlDocument();
                data.LoadXml(XmlUtils.XmlDecodeValue(incident[Event.Attributes.DataControlIncidentData]));
                SecurityDecision decision = IncidentInfo.Parse(data.DocumentElement).SecurityDecision;
                Assert.Equal(SecurityActions.Deny, decision.Action);
                Assert.Equal(EventActions.Report, decision.Events);
            }
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A first-run .scc as the server's SccCreators writes it (policy tables, the global
        /// settings policy with the given items too, the definitions, the keys and the version)
        /// holding the test's rule; returns the events key pair (the server keeps its private
        /// part), a new one unless given.
        /// </summary>
        internal static string WriteFirstRunScc(string path, string eventsKey = null, IDictionary<string, object> settingsItems = null)
        {
            Tracer tracer = new Tracer(new NullTraceWriter());
            PooledDBManagerFactory factory = new PooledDBManagerFactory(new SQLiteDBProvider(tracer, new DBInfo("", path, DBProviders.SQLite)));
            using (Stream schema = typeof(DBDefRepository).Assembly.GetManifestResourceStream("Caltavex.Backend.Agent.Controller.Policy.CreatePolicyTables.sql"))
            {
                factory.ExecuteDBMethod((db, qb) => db.ExecuteNonQuery(string.Format(new StreamReader(schema).ReadToEnd(), "machine")));
            }
            DBDefRepository defs = new DBDefRepository(tracer, factory);

            DlpPolicy settings = DlpPolicy.CreatePolicy(true, (ulong)ReservedPolicyIds.ReservedIds.GlobalSettingsPolicy, 1u, true);
            SettingsPolicyBody settingsBody = new SettingsPolicyBody();
            settingsBody[SettingsPolicyProperties.LoggingProperties.Email.ToString()] = true;
            settingsBody[SettingsPolicyProperties.LoggingProperties.SyslogServer.ToString()] = false;
            settingsBody[SettingsPolicyProperties.LoggingProperties.ImmediateLogsSend.ToString()] = true;
            settingsBody[SettingsPolicyProperties.LoggingProperties.EventLogBufferSizeFilter.ToString()] = 0L;
            settingsBody[SettingsPolicyProperties.ContentInspectionBuiltInProperties.MaximumTextLengthInKB.ToString()] = "512";
            settingsBody[SettingsPolicyProperties.NetworkPrintersProperties.NonSpoolingNetworkPrinterDefaultAction.ToString()] = SecurityActions.Unknown.ToString();
            foreach (KeyValuePair<string, object> item in settingsItems ?? new Dictionary<string, object>())
            {
                settingsBody[item.Key] = item.Value;
            }
            settings.SetBody(settingsBody);
            defs.CommitMachinePolicy(settings);
            DlpPolicy dlp = DlpPolicy.CreatePolicy(true, 100UL, 1u, false);
            dlp.Name = "Falcon policy";
            dlp.SetBody(new InspectorPolicyBody());
            defs.CommitMachinePolicy(dlp);

            PolicyDefinition dictionary = Definition_(ReservedDefinitions.UserDefined_TokenizationDictionaries), tokenRules = Definition_(ReservedDefinitions.TokenRulees),
                tokenPredicates = Definition_(ReservedDefinitions.PredicatesTokens), complexes = Definition_(ReservedDefinitions.ComplexPredicate),
                classifications = Definition_(ReservedDefinitions.Classification), tags = Definition_(ReservedDefinitions.TagPredicate),
                channels = Definition_(ReservedDefinitions.CoreChannel), contexts = Definition_(ReservedDefinitions.Context), rules = Definition_(ReservedDefinitions.CoreSecurity);
            dictionary.GenerateDefItem("falcon", "1", string.Empty).Id = 10UL;
            TokenizationRule keywords = new TokenizationRule(tokenRules);
            keywords.AddDictionary(dictionary);
            keywords.ToDefItem().Id = 11UL;
            TokenPredicate keywordPredicate = new TokenPredicate(tokenPredicates);
            keywordPredicate.TokenRule = keywords;
            keywordPredicate.ToDefItem().Id = 12UL;
            ComplexPredicate classificationPredicate = new ComplexPredicate(complexes);
            classificationPredicate.Operator = PredicateOps.Or;
            classificationPredicate.Children.Add(keywordPredicate);
            classificationPredicate.ToDefItem().Id = 13UL;
            ClassificationRule falcon = new ClassificationRule(classifications);
            falcon.Predicate = classificationPredicate;
            falcon.Name = "Falcon";
            falcon.ToDefItem().Id = 14UL;
            TagPredicate tag = new TagPredicate(tags);
            tag.Rule = falcon;
            tag.ToDefItem().Id = 15UL;
            ContextPredicate channel = new ContextPredicate(contexts);
            channel.ContextParameter = "Channel";
            channel.ParameterValuesDefinition = channels;
            DefItem channelItem = channels.GenerateDefItem(Program.DefaultChannel, string.Empty, string.Empty);
            channelItem.Id = (ulong)Channels.ChannelCrossApplication;
            channel.Values.Add(channelItem);
            channel.ToDefItem().Id = 1UL;
            ComplexPredicate rulePredicate = new ComplexPredicate(complexes);
            rulePredicate.Children.Add(channel);
            rulePredicate.Children.Add(tag);
            rulePredicate.ToDefItem().Id = 2UL;
            DataSecurityRule rule = new DataSecurityRule(rules);
            rule.Predicate = rulePredicate;
            rule.Action = SecurityActions.Deny;
            rule.EventAction = EventActions.Report;
            rule.MonitoringLevel = MonitoringLevels.FullData;
            rule.PolicyName = dlp.Name;
            rule.ToDefItem().Id = 3UL;
            foreach (PolicyDefinition definition in new[] { dictionary, tokenRules, tokenPredicates, complexes, classifications, tags, channels, contexts, rules })
            {
                defs.SaveDef(definition);
            }

            DBDataRepository data = new DBDataRepository(factory, tracer);
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048))
            {
                if (eventsKey != null)
                {
                    rsa.FromXmlString(eventsKey);
                }
                eventsKey = rsa.ToXmlString(true);
                data.StoreData("eventDispatcherRsaConfig", rsa.ToXmlString(false), true);
            }
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048))
            {
                data.StoreData("policyEncryptionKey", rsa.ToXmlString(true), true);
            }
            data.StoreData("policySymmetricKey", Convert.ToBase64String(BasicCryptoUtils.GenerateSymmetricKey(CryptoUtils.GetPolicySymmetricAlgorithmProvider())), true);
            data.StoreData("version", DataRepositoryConsts.SccVersion.ToString(), true);
            factory.Dispose();
            return eventsKey;
        }

        private static PolicyDefinition Definition_(ReservedDefinitions id)
        {
            PolicyDefinition definition = PolicyDefinition.CreateOfflineDefinition(true);
            definition.Id = (ulong)id;
            return definition;
        }
    }
}
