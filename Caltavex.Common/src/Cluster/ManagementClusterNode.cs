using System;

namespace Caltavex.Common.Cluster
{
    /// <summary>
    /// A management server of the cluster, with its web sites.
    /// </summary>
    [Serializable]
    public class ManagementClusterNode : ClusterNode
    {
        /// <summary>
        /// Creates the node of the working management server <paramref name="serverName"/>.
        /// </summary>
        public ManagementClusterNode(string serverName, int consoleSSLPort, int consoleHttpPort, int clientSSLPort, int clientHttpPort,
            string certificate, string certificateThumbPrint, string consoleInstallUrl, string consoleApplicationName,
            string clientApplicationName, string ip)
            : base(serverName, 0, 0, new ClusterNodeInfo((int)ClusterStates.Working, consoleSSLPort, consoleHttpPort, clientSSLPort,
                clientHttpPort, serverName, certificate, certificateThumbPrint, consoleInstallUrl, consoleApplicationName,
                clientApplicationName, ip))
        {
        }

        /// <summary>The certificate of the agents' web site; null without SSL.</summary>
        public string Certificate
        {
            get { return NodeInfo.Certificate; }
        }

        /// <summary>The thumbprint of <see cref="Certificate"/>.</summary>
        public string CertificateThumbPrint
        {
            get { return NodeInfo.CertificateThumbPrint; }
        }

        /// <summary>The SSL port of the agents' web site.</summary>
        public int ClientSSLPort
        {
            get { return NodeInfo.ClientSSLPort; }
        }

        /// <summary>The HTTP port of the agents' web site.</summary>
        public int ClientHTTPPort
        {
            get { return NodeInfo.ClientHTTPPort; }
        }

        /// <summary>
        /// Returns the information to store for the node.
        /// </summary>
        public ClusterNodeInfo GetInfo()
        {
            return NodeInfo;
        }

        /// <summary>
        /// Returns true when <paramref name="node"/> records the same information.
        /// </summary>
        public bool CompareInfoTo(ClusterNode node)
        {
            return node != null && node.NodeInfo != null && node.NodeInfo.ToString() == NodeInfo.ToString();
        }
    }
}
