using System;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Common.Cluster;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>The cluster's nodes table, as a server registers itself and finds the live nodes.</summary>
    public class ClusterNodeDataSourceTests
    {
        [Fact]
        public void RegistersNodesAndDropsTheSilentOnes()
        {
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS clusternodes",
                "CREATE TABLE clusternodes (ServerName VARCHAR(255), ServerID INT AUTO_INCREMENT PRIMARY KEY, " +
                "Timestamp DATETIME, BroadcastSequence BIGINT, Info TEXT)"))
            {
                ClusterNodeDataSource nodes = new ClusterNodeDataSource(new Tracer(new NullTraceWriter()), factory, 5);
                ClusterNodeInfo info = new ClusterNodeInfo(1, 443, 80, 8443, 8080, "alpha", "", "", "", "console", "client", "127.0.0.1");
                ClusterNode alpha = nodes.InsertNode("alpha", info);
                nodes.InsertNode("beta", info);
                nodes.UpdateLastBroadcastID("alpha", 7);

                Assert.Equal(alpha.ServerID, nodes.GetNodeID("alpha"));
                Assert.Throws<NodeNotFoundException>(() => nodes.GetNodeID("gamma"));
                Assert.True(nodes.IsNodeActive("beta"));
                Assert.Equal(2, nodes.GetActiveNodes().Length);
                Assert.Equal(0UL, nodes.GetMinimumBroadcastID());

                DBManager db = factory.AcquireConnectedDBManager();
                db.ExecuteNonQuery("UPDATE clusternodes SET Timestamp = NOW() - INTERVAL 1 HOUR WHERE ServerName = 'beta'");
                factory.ReleaseDBManager(db);
                Assert.Single(nodes.GetActiveNodes());
                Assert.False(nodes.IsNodeActive("beta"));
                Assert.Equal(1, nodes.DeleteInactiveNodes());
                Assert.Equal(7UL, nodes.GetMinimumBroadcastID());
                Assert.False(nodes.IsNodeActive("beta"));
            }
        }

        [Fact]
        public void AnUnreachableDatabaseGivesItsOwnError()
        {
            // Nothing listens on port 1.
            DBInfo info = new DBInfo("caltavex_test", "caltavex_test", "", "127.0.0.1", "caltavex_test", 1, 1000000,
                                     DBProviders.MySql, false, "");
            Tracer tracer = new Tracer(new NullTraceWriter());
            IDBManagerFactory factory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer, info));
            Exception error = Record.Exception(() => new ClusterNodeDataSource(tracer, factory, 5).GetActiveNodes());
            Assert.NotNull(error);
            Assert.IsNotType<NullReferenceException>(error);
        }
    }
}
