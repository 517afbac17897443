using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using Acme.Backend.Console.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Domain;
using Caltavex.Common.Login;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.Tests.Host;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The policy manager on its MariaDB policies table, as the console creates, lists and deletes
    /// policies through the console backend's errors adapter, and exports a policy to an .spl file and imports it back
    /// (with the rule items and the application groups' executables it names, already on the server).
    /// </summary>
    public class PolicyManagerServerTests
    {
        [Fact]
        public void CreatesListsAndDeletesPolicies()
        {
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS policies", "DROP TABLE IF EXISTS policyassociations", "DROP TABLE IF EXISTS definitionrelations",
                "CREATE TABLE policies (Id BIGINT, Revision INT, Metadata MEDIUMTEXT, BuiltIn TINYINT, Body MEDIUMTEXT, Name VARCHAR(255), " +
                "IsCheckedOut TINYINT, Archived TINYINT, Feature VARCHAR(255), PublishConfig MEDIUMTEXT, PRIMARY KEY (Id, Revision))",
                "CREATE TABLE policyassociations (PolicyId BIGINT, EntityId INT, EntityType INT, EntityName VARCHAR(255))",
                "CREATE TABLE definitionrelations (Id BIGINT AUTO_INCREMENT PRIMARY KEY, ParentType INT, ParentId BIGINT, ParentContainerId BIGINT, " +
                "ParentOnlyDirectDelete TINYINT, ChildType INT, ChildId BIGINT, ChildContainerId BIGINT, ChildOnlyDirectDelete TINYINT, Name VARCHAR(255))"))
            {
                Tracer tracer = new Tracer(new NullTraceWriter());
                IConfiguration config = new ReadWriteMemoryConfiguration(new Hashtable { { "defaultPolicyId", 1000000002u }, { "builtinPolicySettingsName", "Settings" } });
                // The console reaches the server's manager through its errors adapter.
                IPolicyManager manager = new PolicyManagerErrorsAdapter(tracer, new PolicyManagerServer(tracer, config,
                    new DBPolicyDataSource(tracer, factory, "<exportImportPlugIns/>"),
                    new PolicyPublisher(tracer, new PublishChainProvider()), new DBPolicyServerDataSource(tracer, factory)));

                DlpPolicy template = DlpPolicy.CreateOfflinePolicy(false);
                template.SetBody(new SettingsPolicyBody(), SettingsPolicyBody.Version);
                string body = template.BodiesString;
                DlpPolicy sales = manager.CreatePolicy("Sales", "admin", "", body, PolicyOptions.Device, new ArrayList(), false, true, true);
                Assert.True(manager.IsPolicyNameUsed("Sales"));
                SOperationAbortedException clash = Assert.Throws<SOperationAbortedException>(
                    () => manager.CreatePolicy("Sales", "admin", "", body, PolicyOptions.Device, new ArrayList(), false, true, true));
                Assert.Equal(Errors.UnknownError, clash.Error);
                Assert.Equal("CreatePolicy", clash.Context);
                Assert.Equal(Errors.PolicyNameExists, ((SOperationAbortedException)clash.InnerException).Error);
                Assert.Equal("admin", Assert.Single(manager.GetPoliciesMetadata()).LastSavedBy);

                manager.DeletePolicy(sales);
                Assert.False(manager.IsPolicyNameUsed("Sales"));
            }
        }

        [Fact]
        public void ExportedPolicyImportsOverItsNameAsANewRevision()
        {
            using (InstalledServerDB db = new InstalledServerDB())
            {
                IPolicyManager manager = Manager_(db, "<exportImportPlugIns/>");
                DlpPolicy template = DlpPolicy.CreateOfflinePolicy(false);
                template.SetBody(new SettingsPolicyBody(), SettingsPolicyBody.Version);
                DlpPolicy usb = manager.CreatePolicy("USB Block", "admin", "", template.BodiesString, PolicyOptions.Device, new ArrayList(), false, true, true);
                string spl = Path.Combine(Path.GetTempPath(), "policy-" + System.Guid.NewGuid() + ".spl");
                try
                {
                    // The policy panel's export, then the world's import over the policy's name (the user overwrites).
                    manager.ExportPolicy(usb.Id, spl);
                    ImportSettingsMap overwrite = ImportSettingsMap.CreateImportSettingsMap(ImportUIResults.Skip);
                    overwrite.GeneralSettings.SetPolicyNameCollisionAction("USB Block", ImportUIResults.Overwrite);
                    manager.ImportPolicy(spl, overwrite);
                    DlpPolicy imported = Assert.Single(manager.GetPoliciesMetadata(), p => p.Name == "USB Block");
                    Assert.True(imported.Revision > usb.Revision);
                }
                finally
                {
                    File.Delete(spl);
                }
            }
        }

        /// <summary>
        /// A policy committed and released (as the policies order saves them) is no longer
        /// checked out.
        /// </summary>
        [Fact]
        public void PoliciesCommittedAndReleasedAreNotCheckedOut()
        {
            using (InstalledServerDB db = new InstalledServerDB())
            {
                IPolicyManager manager = Manager_(db, "<exportImportPlugIns/>");
                DlpPolicy template = DlpPolicy.CreateOfflinePolicy(false);
                template.SetBody(new SettingsPolicyBody(), SettingsPolicyBody.Version);
                DlpPolicy usb = manager.CreatePolicy("USB Block", "admin", "", template.BodiesString, PolicyOptions.Device, new ArrayList(), false, true, true);

                manager.CommitPolicies(new List<DlpPolicy> { usb }, true, false);

                System.Data.DataRow row = Assert.Single(db.Execute("SELECT Name, Archived, IsCheckedOut FROM policies").Rows.Cast<System.Data.DataRow>(),
                    r => (string)r["Name"] == "USB Block" && !System.Convert.ToBoolean(r["Archived"]));
                Assert.False(System.Convert.ToBoolean(row["IsCheckedOut"]));
            }
        }

        [Fact]
        public void ReimportedPolicyKeepsTheRuleItemsAlreadyOnTheServer()
        {
            using (InstalledServerDB db = new InstalledServerDB())
            {
                IPolicyManager manager = Manager_(db, "<exportImportPlugIns/>");
                // The channels tab's default e-mail rule: its channel condition is an item of the
                // reserved Context definition, whose values are unique.
                DataSecurityRule rule = ChannelsProperties.GenerateChannelDsr(new[] { Channels.Email }, manager)[0];
                ExportAndImportAgain_(manager, rule);
                // The imported condition is the one already there, imported over it, not a second item of its value.
                Assert.Single(db.Execute("SELECT Id FROM definitionitems WHERE DefId = 1073741828 AND Last = 1").Rows.Cast<System.Data.DataRow>());
            }
        }

        [Fact]
        public void ReimportedAppControlPolicyKeepsItsGroupsExecutable()
        {
            using (InstalledServerDB db = new InstalledServerDB())
            {
                // The schema's export/import plug-ins: the app-control one writes and reads the groups' executables.
                string plugIns = (string)db.Execute("SELECT value FROM serverconfig WHERE name = 'exportImportPlugIns'").Rows[0][0];
                IPolicyManager manager = Manager_(db, plugIns);
                new DBPolicyDataSource(db.Tracer, db.Factory, plugIns).InsertExecutableInformation(
                    new ExeProperties(@"C:\Notes\notes.exe") { ExecutableHash = "ABCDEF0123", Size = 12345 }, new CertificateProperties("notes.exe"));
                ApplicationGroup group = manager.CreateNewApplicationGroup(new List<object>(),
                    new List<object> { db.Execute("SELECT pk FROM executableinfo").Rows[0][0] }, "Editors", "");
                // The channels tab's rule of an application group (its GenerateGroupChannelRule_), blocking it.
                ContextPredicate channel = new ContextPredicate(manager.GetDefMetadata(ReservedDefinitions.ContextParameters));
                channel.ContextParameter = "Channel";
                channel.CompareMode = CompareModes.Equals;
                channel.ConditionalOperator = ConditionalOperators.Or;
                channel.ParameterValuesDefinition = manager.GetDefMetadata(ReservedDefinitions.Applications);
                channel.Values.Add(manager.GetDefItems(ReservedDefinitions.Applications, new[] { group.Id }, null, false, out PolicyDefinition _)[0]);
                ComplexPredicate predicate = new ComplexPredicate(manager.GetDefMetadata(ReservedDefinitions.PredicateOperators));
                predicate.Children.Add(channel);
                DataSecurityRule rule = new DataSecurityRule(manager.GetDefMetadata(ReservedDefinitions.DataSecurityRules));
                rule.Predicate = predicate;
                rule.Action = SecurityActions.Block;
                ExportAndImportAgain_(manager, rule);
                // The executable is imported into its group (number 1) again; its hash item is the one already there.
                System.Data.DataRow exe = (System.Data.DataRow)Assert.Single(db.Execute(
                    "SELECT GroupId FROM applicationgroups JOIN executableinfo ON Id = pk WHERE Hash = 'ABCDEF0123'").Rows);
                Assert.Equal(1L, System.Convert.ToInt64(exe[0]));
                Assert.Single(db.Execute("SELECT Id FROM definitionitems WHERE DefId = 1073741827 AND Value = 'ABCDEF0123' AND Last = 1").Rows.Cast<System.Data.DataRow>());
            }
        }

        [Fact]
        public void MessageOfAnOlderLayoutVersionIsReadUpgraded()
        {
            using (InstalledServerDB db = new InstalledServerDB())
            {
                IPolicyManager manager = Manager_(db, "<exportImportPlugIns/>");
                // A global block-with-proceed message as an older server stored it (layout version 1).
                PolicyDefinition messages = manager.GetDefMetadata(ReservedDefinitions.EndUserMessage);
                DefItem message = messages.GenerateDefItem("<metadata version=\"1\" layoutType=\"Template\" global=\"True\" " +
                    "securityAction=\"BlockWithProceed\" channel=\"Email\" />", "<window />", string.Empty);
                message.Name = "ID_BLOCK_WITH_PROCEED_EMAIL";
                manager.CommitItemTree(message, true, true);
                // Read, it is upgraded: the server looks for the channel's proceed message by its exact name.
                IList<DefItem> read = manager.GetAllDefItemsFirstChunk(ReservedDefinitions.EndUserMessage, 100, null, out bool _, out uint _, out PolicyDefinition _);
                Assert.Equal(MessageCenterLayout.CurrentVersion, new MessageCenterLayout(Assert.Single(read)).Version);
            }
        }

        [Fact]
        public void DefinitionModificationsSinceAHeldRevisionAreTheLaterOnes()
        {
            using (InstalledServerDB db = new InstalledServerDB())
            {
                IPolicyManager manager = Manager_(db, "<exportImportPlugIns/>");
                // File name tags, one committed after the other.
                manager.CommitItemTree(manager.GetDefMetadata(ReservedDefinitions.TagPredicate).GenerateDefItem("first", string.Empty, string.Empty), true, true);
                uint held = manager.GetDefMetadata(ReservedDefinitions.TagPredicate).Revision;
                manager.CommitItemTree(manager.GetDefMetadata(ReservedDefinitions.TagPredicate).GenerateDefItem("second", string.Empty, string.Empty), true, true);
                // A client that holds the first tag's revision gets the second tag alone.
                PolicyDefinition since = manager.GetDefModifications(ReservedDefinitions.TagPredicate, held, null);
                Assert.Equal("second", Assert.Single(since.ModificationsDescriptor.AddedItems).Value);
            }
        }

        [Fact]
        public void AddedAssociationsLinkEveryEntityPastOneAlreadyLinked()
        {
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS policyassociations",
                "CREATE TABLE policyassociations (PolicyId BIGINT, EntityId INT, EntityType INT, EntityName VARCHAR(255))"))
            {
                DBPolicyServerDataSource associations = new DBPolicyServerDataSource(new Tracer(new NullTraceWriter()), factory);
                associations.AddPolicyAssociations(7UL, new uint[] { 1 }, new uint[] { DirectoryObjectTypeValues.User }, new[] { "ann" });
                // The first user is linked already, so the result is false, yet the second user is linked too.
                Assert.False(associations.AddPolicyAssociations(7UL, new uint[] { 1, 2 },
                    new uint[] { DirectoryObjectTypeValues.User, DirectoryObjectTypeValues.User }, new[] { "ann", "bob" }));
                Assert.Equal(7L, System.Convert.ToInt64(Assert.Single(associations.GetAssociationsOfEntity(2, DirectoryObjectTypeValues.User))));
            }
        }

        [Fact]
        public void TheServersProxyCommitsWithTheReleaseAndForceFlagsAsAsked()
        {
            AccessRights rights = new AccessRights();
            rights.AddRights(PrivilegesValues.policies, AccessRights.Rights.Write);
            PrivilegedPrincipal admin = new PrivilegedPrincipal(new RemoteIdentity(new GenericIdentity("admin"), "127.0.0.1", "en-US"),
                rights, new List<uint>(), new List<uint>(), "Admin");
            object[] committed = null;
            IPolicyManager server = PolicyWorld.PolicyWorldTests.Fake_<IPolicyManager>(call =>
            {
                committed = call.MethodName == "CommitPolicies" ? call.Args : committed;
                return new List<DlpPolicy>();
            });
            PolicyManagerProxy proxy = new PolicyManagerProxy(new Tracer(new NullTraceWriter()),
                new ReadWriteMemoryConfiguration(new Hashtable { { "useCompartmentalizationBoolean", false }, { "publishPolicyServer", false } }),
                server, PolicyWorld.PolicyWorldTests.Fake_<ILocalServiceUtilizer>(call => null),
                admin, new WindowsUserImpersonator(), null, PolicyWorld.PolicyWorldTests.Fake_<IDomainManager>(call => null), "127.0.0.1");

            // Checked in and released, not forced over another user's checkout.
            proxy.CommitPolicies(new List<DlpPolicy> { DlpPolicy.CreateOfflinePolicy(false) }, true, false);
            Assert.Equal(new object[] { true, false }, committed.Skip(1));
        }

        /// <summary>
        /// A new data protection policy with the rule, exported, then imported again over its name
        /// (the user overwrites it; the clashing items take the dialog's default).
        /// </summary>
        private static void ExportAndImportAgain_(IPolicyManager manager, DataSecurityRule rule)
        {
            DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
            policy.SetBody("$$$inspector", new InspectorPolicyBody(), InspectorPolicyBody.Version);
            policy.Name = "Finance";
            policy = manager.CreatePolicy(policy, false);
            new DefItemRef(policy.GetPolicyDefinition("$$$inspector", "$7-^$SecRules")).TargetItem = rule.ToDefItem();
            manager.CommitPolicy(policy, false, true);
            string spl = Path.Combine(Path.GetTempPath(), "policy-" + System.Guid.NewGuid() + ".spl");
            try
            {
                manager.ExportPolicy(policy.Id, spl);
                ImportSettingsMap overwrite = ImportSettingsMap.CreateImportSettingsMap(ImportUIResults.Skip);
                overwrite.GeneralSettings.SetPolicyNameCollisionAction("Finance", ImportUIResults.Overwrite);
                manager.ImportPolicy(spl, overwrite);
            }
            finally
            {
                File.Delete(spl);
            }
        }

        private static IPolicyManager Manager_(InstalledServerDB db, string plugIns)
        {
            IConfiguration config = new ReadWriteMemoryConfiguration(new Hashtable { { "defaultPolicyId", 1000000002u }, { "builtinPolicySettingsName", "Settings" } });
            return new PolicyManagerErrorsAdapter(db.Tracer, new PolicyManagerServer(db.Tracer, config,
                new DBPolicyDataSource(db.Tracer, db.Factory, plugIns),
                new PolicyPublisher(db.Tracer, new PublishChainProvider()), new DBPolicyServerDataSource(db.Tracer, db.Factory)));
        }
    }
}
