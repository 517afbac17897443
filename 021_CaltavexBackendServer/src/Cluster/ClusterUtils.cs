using System;
using Caltavex.Common.Cluster;

namespace Caltavex.Backend.Server.Cluster
{
    /// <summary>
    /// How this server stands in the cluster: the name and role its node is stored under.
    /// </summary>
    public static class ClusterUtils
    {
        /// <summary>
        /// The name identifying this server in the cluster: the machine's name.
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
