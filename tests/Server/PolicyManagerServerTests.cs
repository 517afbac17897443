using System.Collections;
using Acme.Backend.Console.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>The policy manager on its MariaDB policies table, as the console creates, lists and deletes policies through 041's adapter.</summary>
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
    }
}
