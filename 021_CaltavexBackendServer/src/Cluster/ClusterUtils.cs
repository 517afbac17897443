using System;

using Caltavex.Common.Cluster;

namespace Caltavex.Backend.Server.Cluster
{
    /// <summary>
    /// Names this server as a node of the management cluster.
    /// </summary>
    public static class ClusterUtils
    {
        /// <summary>
        /// The name this server stands under in the cluster tables: its computer name.
        /// </summary>
        public static string ServerName
        {
            get { return Environment.MachineName; }
        }

        /// <summary>
        /// The role of this server in the cluster: a management server.
        /// </summary>
        public static ClusterNodeRole ServerRole
        {
            get { return ClusterNodeRole.Management; }
        }
    }
}
