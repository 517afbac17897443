/*
 * Blocks an upgrade until no other cluster node is alive. If the clusternodes table exists, it
 * reads the active nodes and drops the local machine. While any nodes remain, it shows a
 * Retry/Cancel warning listing them, sleeps a minute and checks again. Cancel aborts with an
 * SOperationAbortedException. The tracer passed to CheckAllServersAreDown is stored in a static
 * field that the private helpers also use, so that method has to run before them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Text;

using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.DB;
using Caltavex.Common.Cluster;
using Caltavex.Backend.Server.Cluster;

using Caltavex.Utils;

namespace Caltavex
{
    public class ClusterInstallationUtils
    {
        /// <summary>
        /// Passed unchanged to the ClusterNodeDataSource constructor.
        /// </summary>
        const uint DEFAULT_CLUSTER_ACTIVE = 5;
        /// <summary>
        /// Argument to GetActiveNodes for every re-check after the first; the first query uses the
        /// data source's parameterless overload instead.
        /// </summary>
        const int TRY_AGAIN_TIMEOUT_IN_MIN = 1;
        static Tracer tracer_;

        #region CheckAllServersAreDownStrings
        public class CheckAllServersAreDownStrings
        {
            public string Caption;
            public string ServersAreRunningPrefix;
            public string ServerAreRunningSuffix;
        }
        #endregion //CheckAllServersAreDownStrings

        public static void CheckAllServersAreDown(Tracer tracer, DBInfo dbInfo, CheckAllServersAreDownStrings strings)
        {
            tracer_ = tracer;

            using (DBManager dbMgr = new DBManager(DBProviderFactory.GetDBProvider(tracer_, dbInfo), tracer_))
            {
                // Without the clusternodes table there is nothing to query, so the check succeeds
                // at once. This first DBManager is disposed before the cluster data source opens
                // its own pooled provider.
                if (!dbMgr.IsExistingTable("clusternodes"))
                {
                    tracer_.Info("No Clustring table continue upgrade");
                    return;
                }
            }

            using (ClusterNodeDataSource clusterDataSource = new ClusterNodeDataSource(tracer_, 
                PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo)), DEFAULT_CLUSTER_ACTIVE))
            {
                tracer_.Info("Get all alive servers...");

                string myServerName = EnvironmentUtils.GetFullComputerName();
                List<string> liveServers = GetLiveServerList_(clusterDataSource, myServerName, true);
                // Loops until the local node is the only one reported active, or none are. The
                // only other way out is the exception thrown when the user picks Cancel.
                while (liveServers.Count > 0)
                {
                    ShowTryAgainDlg_(liveServers, strings);

                    tracer_.Info("Go to sleep for {0} minutes. List should be empty.");
                    Thread.Sleep(1000 * 60); // one minute

                    tracer_.Info("Wake up. Check list again...");
                    liveServers = GetLiveServerList_(clusterDataSource, myServerName, false);
                }
            }
        }

        private static List<string> GetLiveServerList_(IClusterNodeDataSource clusterDataSource, string myServerName, bool useDefaultTimeOut)
        {
            ClusterNode[] liveNodes = useDefaultTimeOut ? clusterDataSource.GetActiveNodes() : clusterDataSource.GetActiveNodes(TRY_AGAIN_TIMEOUT_IN_MIN);
            List<string> liveServers = new List<string>(liveNodes.Length);
            foreach (ClusterNode clusterNode in liveNodes)
            {
                // Names are compared after ToLower, so 'NODE1' and 'node1' both count as the local
                // machine and are never reported as live servers.
                if (!clusterNode.Name.ToLower().Equals(myServerName.ToLower()))
                {
                    tracer_.Info("Server {0} is still alive", clusterNode.Name);
                    liveServers.Add(clusterNode.Name);
                }
            }
            return liveServers;
        }

        private static void ShowTryAgainDlg_(IEnumerable<string> serverNames, CheckAllServersAreDownStrings strings)
        {
            StringBuilder sb = new StringBuilder(100);
            sb.Append(strings.ServersAreRunningPrefix);
            foreach (string serverName in serverNames)
            {
                sb.AppendFormat("   - {0}", serverName);
                sb.Append(Environment.NewLine);
            }
            sb.Append(strings.ServerAreRunningSuffix);

            // Retry returns normally and lets the caller sleep and query again; Cancel throws,
            // which stops the whole upgrade.
            DialogResult res = MessageBox.Show(sb.ToString(), strings.Caption, MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
            if (DialogResult.Cancel == res)
            {
                tracer_.Warning("Servers are alive upgrade was canceled");
                throw new SOperationAbortedException(Caltavex.Utils.Exceptions.Errors.InstallServersAreStillAliveInClusterMode, "Servers are alive upgrade was canceled");
            }
        }

    }
}
