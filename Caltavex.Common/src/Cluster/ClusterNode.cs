using System;
using System.Xml;

namespace Caltavex.Common.Cluster
{
    /// <summary>
    /// A server of the cluster as the ClusterNodes table records it.
    /// </summary>
    [Serializable]
    public class ClusterNode
    {
        /// <summary>
        /// Creates the node of the table row of <paramref name="name"/>, whose Info column holds
        /// <paramref name="info"/>.
        /// </summary>
        public ClusterNode(string name, int serverId, long broadcastSequence, XmlElement info)
            : this(name, serverId, broadcastSequence, new ClusterNodeInfo(info))
        {
        }

        /// <summary>
        /// Creates the node <paramref name="name"/> with its information.
        /// </summary>
        protected ClusterNode(string name, int serverId, long broadcastSequence, ClusterNodeInfo info)
        {
            Name = name;
            ServerID = serverId;
            BroadcastSequence = broadcastSequence;
            NodeInfo = info;
            Role = ClusterNodeRole.Management;
        }

        /// <summary>The server name.</summary>
        public string Name { get; private set; }

        /// <summary>The server name.</summary>
        public string ServerName
        {
            get { return Name; }
        }

        /// <summary>The server's id in the table.</summary>
        public int ServerID { get; private set; }

        /// <summary>The last cluster broadcast the server handled.</summary>
        public long BroadcastSequence { get; private set; }

        /// <summary>What the server publishes about itself.</summary>
        public ClusterNodeInfo NodeInfo { get; private set; }

        /// <summary>The server's role.</summary>
        public ClusterNodeRole Role { get; set; }

        /// <summary>When the server last reported in.</summary>
        public DateTime Timestamp { get; set; }

        /// <summary>The server address.</summary>
        public string IP
        {
            get { return NodeInfo.IP; }
        }

        /// <summary>
        /// Returns the URL of the agents' web application: over SSL when
        /// <paramref name="secure"/> is set and the site has a certificate, addressed by IP when
        /// <paramref name="useIP"/> is set.
        /// </summary>
        public string GetClientURL(bool secure, bool useIP)
        {
            bool ssl = secure && NodeInfo.Certificate != null;
            return string.Format("{0}://{1}:{2}/{3}", ssl ? "https" : "http", useIP && !string.IsNullOrEmpty(IP) ? IP : Name,
                ssl ? NodeInfo.ClientSSLPort : NodeInfo.ClientHTTPPort, NodeInfo.ClientApplicationName);
        }
    }
}
