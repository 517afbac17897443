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

        /// <summary>
        /// Gets the ID of a node serving in a role including the given one. The nodes table keeps
        /// no role: every node there is a management node.
        /// </summary>
        /// <exception cref="NodeNotFoundException">No such node in that role.</exception>
        public static int GetNodeID(this ClusterNodeDataSource dataSource, string serverName, ClusterNodeRole role)
        {
            CheckRole_(serverName, role);
            return dataSource.GetNodeID(serverName);
        }

        /// <summary>
        /// Gets the data of a node serving in a role including the given one.
        /// </summary>
        /// <exception cref="NodeNotFoundException">No such node in that role.</exception>
        public static ClusterNode GetNodeData(this IClusterNodeDataSource dataSource, string serverName, ClusterNodeRole role)
        {
            CheckRole_(serverName, role);
            return dataSource.GetNodeData(serverName);
        }

        /// <summary>
        /// Updates the information of the given node.
        /// </summary>
        public static void UpdateNodeInfo(this IClusterNodeDataSource dataSource, ManagementClusterNode node)
        {
            dataSource.UpdateNode(node.Name, node.GetInfo());
        }

        private static void CheckRole_(string serverName, ClusterNodeRole role)
        {
            if ((ClusterNodeRole.Management & role) != role)
            {
                throw new NodeNotFoundException(serverName, "No node serves in the role " + role);
            }
        }
    }
}
