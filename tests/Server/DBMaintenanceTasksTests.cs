using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.DB;
using Caltavex.Common.Cluster;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The database maintenance tasks the cluster's servers run: a server adding a task learns which
    /// tasks active servers run already, on MariaDB.
    /// </summary>
    public class DBMaintenanceTasksTests
    {
        [Fact]
        public void AddingATaskReportsTheTasksActiveServersRun()
        {
            using (IDBManagerFactory factory = ServerDB.Open("DROP TABLE IF EXISTS clusternodes",
                "CREATE TABLE clusternodes (ServerName VARCHAR(255), ServerID INT AUTO_INCREMENT PRIMARY KEY, " +
                "Timestamp DATETIME, BroadcastSequence BIGINT, Info TEXT)",
                "DROP TABLE IF EXISTS dbmaintenancetasks",
                "CREATE TABLE dbmaintenancetasks (Id BIGINT AUTO_INCREMENT PRIMARY KEY, TaskId INT, RunBy VARCHAR(255), " +
                "RunByRole INT, TimeStamp DATETIME, Details TEXT)"))
            {
                Tracer tracer = new Tracer(new NullTraceWriter());
                ClusterNodeDataSource nodes = new ClusterNodeDataSource(tracer, factory, 5);
                nodes.InsertNode(ClusterUtils.ServerName,
                    new ClusterNodeInfo(1, 443, 80, 8443, 8080, "alpha", "", "", "", "console", "client", "127.0.0.1"));
                DBManager db = factory.AcquireConnectedDBManager();
                DBMaintenanceTasksDataSource tasks = new DBMaintenanceTasksDataSource(tracer, "dbmaintenancetasks", nodes, factory, db.DBInfo);
                factory.ReleaseDBManager(db);

                Assert.Equal(ServiceTypes.None, tasks.AddTask(ServiceTypes.BackupLogs));
                Assert.Equal(ServiceTypes.BackupLogs, tasks.AddTask(ServiceTypes.BackupKeys));
                tasks.RemoveTask(ServiceTypes.BackupLogs);
                Assert.Equal(ServiceTypes.BackupKeys, tasks.AddTask(ServiceTypes.BackupLogs));
                tasks.ClearTasksOfThisNode();
                Assert.Equal(ServiceTypes.None, tasks.AddTask(ServiceTypes.BackupKeys));
            }
        }
    }
}
