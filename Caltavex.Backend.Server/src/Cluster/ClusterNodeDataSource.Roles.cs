using System.Collections.Generic;
using Caltavex.Common.Cluster;

namespace Caltavex.Backend.Server.Cluster
{
    public partial class ClusterNodeDataSource
    {
        /// <summary>
        /// Whether the server is active in a role including the given one. The nodes table keeps
        /// no role: every node there is a management node.
        /// </summary>
        public bool IsNodeActive(string serverName, ClusterNodeRole role)
        {
            return (ClusterNodeRole.Management & role) == role && IsNodeActive(serverName);
        }

        /// <summary>
        /// Inserts the node of a server in the given role; the nodes table keeps management
        /// nodes only.
        /// </summary>
        public ClusterNode InsertNode(string serverName, ClusterNodeRole role, ClusterNodeInfo nodeInfo)
        {
            if ((ClusterNodeRole.Management & role) != role)
            {
                throw new System.ArgumentException("The nodes table keeps management nodes only", "role");
            }
            return InsertNode(serverName, nodeInfo);
        }

        /// <summary>
        /// The active nodes of a role; the management role's nodes come as ManagementClusterNode,
        /// built from each node's information.
        /// </summary>
        public ClusterNode[] GetActiveNodes(ClusterNodeRole role)
        {
            List<ClusterNode> nodes = new List<ClusterNode>();
            foreach (ClusterNode node in GetActiveNodes())
            {
                if ((node.Role & role) != role)
                {
                    continue;
                }
                ClusterNodeInfo info = node.NodeInfo;
                nodes.Add(role != ClusterNodeRole.Management ? node : new ManagementClusterNode(node.Name, info.ConsoleSSLPort,
                    info.ConsoleHTTPPort, info.ClientSSLPort, info.ClientHTTPPort, info.Certificate, info.CertificateThumbPrint,
                    info.ConsoleInstallUrl, info.ConsoleApplicationName, info.ClientApplicationName, info.IP));
            }
            return nodes.ToArray();
        }
    }
}
