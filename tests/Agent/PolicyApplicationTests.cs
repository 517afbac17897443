using System;
using System.Collections.Generic;
using System.IO;

using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Policy;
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
    /// policies updated, the policy database commits them, and the agent reads them back by feature.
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
    }
}
