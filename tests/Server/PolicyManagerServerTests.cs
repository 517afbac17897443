using System.Collections;
using System.IO;
using Acme.Backend.Console.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;
using Caltavex.Tests.Host;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The policy manager on its MariaDB policies table, as the console creates, lists and deletes
    /// policies through 041's adapter, and exports a policy to an .spl file and imports it back.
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
                IConfiguration config = new ReadWriteMemoryConfiguration(new Hashtable { { "defaultPolicyId", 1000000002u }, { "builtinPolicySettingsName", "Settings" } });
                IPolicyManager manager = new PolicyManagerErrorsAdapter(db.Tracer, new PolicyManagerServer(db.Tracer, config,
                    new DBPolicyDataSource(db.Tracer, db.Factory, "<exportImportPlugIns/>"),
                    new PolicyPublisher(db.Tracer, new PublishChainProvider()), new DBPolicyServerDataSource(db.Tracer, db.Factory)));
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

        [Fact]
        public void ReimportedPolicyKeepsTheRuleItemsAlreadyOnTheServer()
        {
            using (InstalledServerDB db = new InstalledServerDB())
            {
                IPolicyManager manager = Manager_(db, "<exportImportPlugIns/>");
                DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(false);
                policy.SetBody("$$$inspector", new InspectorPolicyBody(), InspectorPolicyBody.Version);
                policy.Name = "Finance";
                policy = manager.CreatePolicy(policy, false);
                // The channels tab's default e-mail rule: its channel condition is an item of the
                // reserved Context definition, whose values are unique.
                new DefItemRef(policy.GetPolicyDefinition("$$$inspector", "$7-^$SecRules")).TargetItem =
                    ChannelsProperties.GenerateChannelDsr(new[] { Channels.Email }, manager)[0].ToDefItem();
                manager.CommitPolicy(policy, false, true);
                string contexts = "SELECT Id, Value FROM definitionitems WHERE DefId = 1073741828 AND Last = 1";
                System.Data.DataTable before = db.Execute(contexts);
                string spl = Path.Combine(Path.GetTempPath(), "policy-" + System.Guid.NewGuid() + ".spl");
                try
                {
                    // Exported, then imported again over its name: the condition clashes by value.
                    manager.ExportPolicy(policy.Id, spl);
                    ImportSettingsMap overwrite = ImportSettingsMap.CreateImportSettingsMap(ImportUIResults.Skip);
                    overwrite.GeneralSettings.SetPolicyNameCollisionAction("Finance", ImportUIResults.Overwrite);
                    manager.ImportPolicy(spl, overwrite);
                }
                finally
                {
                    File.Delete(spl);
                }
                System.Data.DataRow after = (System.Data.DataRow)Assert.Single(db.Execute(contexts).Rows);
                Assert.Equal(before.Rows[0]["Id"], after["Id"]);
                Assert.Equal(before.Rows[0]["Value"], after["Value"]);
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
