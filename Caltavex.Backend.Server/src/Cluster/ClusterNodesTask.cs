using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Common.Cluster;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Cluster
{
	/// <summary>
	/// Keeps this server's entry in the ClusterNodes table: reports the node alive, drops the
	/// nodes that stopped reporting and tells when the list of active nodes changed. A node whose
	/// entry is gone (dropped by another node as inactive) asks for the server to be restarted,
	/// which writes the entry again. The state between runs is the list of active node names.
	/// </summary>
	public class ClusterNodesTask : IInitializableScheduledTask
	{
		private enum ClusterNodesTaskInitAttributes
		{
			clusterNodesTracer,
			clusterNodesDataSource,
			serverName,
			serverRole,
			restartServerHandler,
			nodesDataUpdatedHandler
		}

		private Tracer tracer_;
		private IClusterNodeDataSource nodesDataSource_;
		private string serverName_;
		private ClusterNodeRole serverRole_;
		private RestartServerHandler restartServerHandler_;
		private NodesDataUpdatedHandler nodesDataUpdatedHandler_;
		private string name_;

		#region IInitializableScheduledTask Members

		/// <summary>
		/// The task's name, as given to Init.
		/// </summary>
		public string Name
		{
			get { return name_; }
		}

		/// <summary>
		/// Each init attribute names the config key of the object of the same name.
		/// </summary>
		public void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config)
		{
			name_ = friendlyName;
			tracer_ = (Tracer)config[Key_(initElement, ClusterNodesTaskInitAttributes.clusterNodesTracer)];
			nodesDataSource_ = (IClusterNodeDataSource)config[Key_(initElement, ClusterNodesTaskInitAttributes.clusterNodesDataSource)];
			serverName_ = (string)config[Key_(initElement, ClusterNodesTaskInitAttributes.serverName)];
			serverRole_ = (ClusterNodeRole)config[Key_(initElement, ClusterNodesTaskInitAttributes.serverRole)];
			restartServerHandler_ = (RestartServerHandler)config[Key_(initElement, ClusterNodesTaskInitAttributes.restartServerHandler)];
			nodesDataUpdatedHandler_ = (NodesDataUpdatedHandler)config[Key_(initElement, ClusterNodesTaskInitAttributes.nodesDataUpdatedHandler)];
		}

		/// <summary>
		/// Runs one maintenance pass; the new state is the list of active node names.
		/// </summary>
		public void Execute(bool scheduled, object oldState, out object newState)
		{
			newState = oldState;
			try
			{
				nodesDataSource_.GetNodeData(serverName_, serverRole_);
			}
			catch (NodeNotFoundException)
			{
				tracer_.Warning("ClusterNodesTask - node '{0}' is no longer in the cluster; restarting the server", serverName_);
				restartServerHandler_();
				return;
			}

			nodesDataSource_.UpdateTimeStamp(serverName_);
			int deleted = nodesDataSource_.DeleteInactiveNodes();

			List<string> names = new List<string>();
			foreach (ClusterNode node in nodesDataSource_.GetActiveNodes())
			{
				names.Add(node.Name);
			}
			names.Sort(StringComparer.OrdinalIgnoreCase);
			newState = string.Join(";", names.ToArray());

			tracer_.Info("ClusterNodesTask - {0} active node(s), {1} inactive node(s) deleted", names.Count, deleted);
			if (deleted > 0 || (oldState != null && !newState.Equals(oldState)))
			{
				nodesDataUpdatedHandler_();
			}
		}

		#endregion

		private static string Key_(XmlElement initElement, ClusterNodesTaskInitAttributes attribute)
		{
			return XmlUtils.GetAttributeValue(initElement, attribute.ToString(), true);
		}
	}
}
