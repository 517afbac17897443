using Caltavex.Common.Cluster;

namespace Caltavex.Backend.Server.Cluster
{
    public partial interface IClusterNodeDataSource
    {
        /// <summary>Whether the server is active in a role including the given one.</summary>
        bool IsNodeActive(string serverName, ClusterNodeRole role);

        /// <summary>Inserts the node of a server in the given role.</summary>
        ClusterNode InsertNode(string serverName, ClusterNodeRole role, ClusterNodeInfo nodeInfo);

        /// <summary>The active nodes of a role.</summary>
        ClusterNode[] GetActiveNodes(ClusterNodeRole role);
    }
}
