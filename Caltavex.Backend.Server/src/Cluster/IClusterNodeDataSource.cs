using System;

using Caltavex.Utils.DB;
using Caltavex.Common.Cluster;

namespace Caltavex.Backend.Server.Cluster
{
	/// <summary>
	/// Columns in the ClusterNodes table 
	/// </summary>
	public enum NodesTablesColumns
	{
		/// <summary>
		/// The cluster node server name
		/// </summary>
		ServerName = 0, 

		/// The cluster node server ID
		ServerID,

		/// Timestamp
		Timestamp,
		
		/// Broadcast Sequence ID
		BroadcastSequence,

		/// Cluster node info
		Info
	}

	/// <summary>
	/// Data access interface for Nodes table
	/// </summary>
	public partial interface IClusterNodeDataSource : IDisposable
	{
		/// <summary>
		/// Checks if given cluster node is currently active
		/// </summary>
		/// <param name="serverName">The cluster node server name</param>
		/// <returns>true - if the node is active, false - if node not found or inactive</returns>
		bool IsNodeActive(String serverName);

		/// <summary>
		/// Gets inforamtion about a cluster node
		/// </summary>
		/// <param name="serverName">Name of cluster node server</param>
		/// <returns>Node data or null if node isn't found</returns>
		ClusterNode GetNodeData(String serverName);

		/// <summary>
		/// Gets the ID of given node
		/// </summary>
		/// <param name="serverName">Name of cluster node server</param>
		/// <returns>The ID of given node or -1 if not found</returns>
		int GetNodeID(String serverName);

		/// <summary>
		/// Gets data about all cluster nodes
		/// </summary>
		/// <returns>Information about all cluster nodes</returns>
		ClusterNode[] GetAllNodes();

		/// <summary>
		/// Gets data about all currently active cluster nodes
		/// </summary>
		/// <param name="inactiveMinutes">Time (in minutes) to difine a node as inactive</param>
		/// <returns>Information about all currently active cluster nodes</returns>
		ClusterNode[] GetActiveNodes(int inactiveMinutes);

		/// <summary>
		/// Gets data about all currently active cluster nodes
		/// </summary>
		/// <returns>Information about all currently active cluster nodes</returns>
		ClusterNode[] GetActiveNodes();
		
		/// <summary>
		/// Retrieves the minimum broadcast message id among all active cluster nodes
		/// </summary>
		/// <returns>The minimum broadcast message id</returns>
		ulong GetMinimumBroadcastID();

		/// <summary>
		/// Updates given node settings
		/// </summary>
		/// <param name="serverName">Cluster node name</param>
		/// <param name="nodeInfo">New node parameters</param>
		void UpdateNode(String serverName, ClusterNodeInfo nodeInfo);

		/// <summary>
		/// Updates node timestamp to information that it's online
		/// </summary>
		/// <param name="serverName">Node name to update</param>
		void UpdateTimeStamp(String serverName);

		/// <summary>
		/// Updates node last broadcast ID to note the last publish broadcast consumed
		/// </summary>
		/// <param name="serverName">Node name to update</param>
		/// <param name="broadcastID">The last consumed broadcast ID</param>
		void UpdateLastBroadcastID(String serverName, ulong broadcastID);

		/// <summary>
		/// Inserts a new node entity to the database
		/// </summary>
		/// <param name="serverName">Cluster node name</param>
		/// <param name="nodeInfo">Node parameters</param>
		/// <returns>The created node data</returns>
		ClusterNode InsertNode(String serverName, ClusterNodeInfo nodeInfo);
		
		/// <summary>
		/// Deletes all inactive cluster nodes
		/// </summary>
		/// <returns>Number of nodes deleted</returns>
		int DeleteInactiveNodes();

		/// <summary>
		/// Deletes all cluster nodes
		/// </summary>
		/// <returns>Number of nodes deleted</returns>
		int DeleteAllNodes();

		/// <summary>
		/// Deletes given node
		/// </summary>
		/// <param name="serverName">Name of node to delete</param>
		void DeleteNode(String serverName);
	}
}
