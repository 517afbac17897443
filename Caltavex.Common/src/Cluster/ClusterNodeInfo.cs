using System;
using System.Xml;

namespace Caltavex.Common.Cluster
{
    /// <summary>
    /// What a cluster server publishes about itself: its web sites and applications. It is kept
    /// as the XML text of <see cref="ToString"/>, an element &lt;nodeInfo&gt; with one attribute
    /// per value.
    /// </summary>
    [Serializable]
    public class ClusterNodeInfo
    {
        private const string ROOT_ = "nodeInfo";

        /// <summary>
        /// Creates the information of a server.
        /// </summary>
        public ClusterNodeInfo(int state, int consoleSSLPort, int consoleHttpPort, int clientSSLPort, int clientHttpPort,
            string serverName, string certificate, string certificateThumbPrint, string consoleInstallUrl,
            string consoleApplicationName, string clientApplicationName, string ip)
        {
            State = state;
            ConsoleSSLPort = consoleSSLPort;
            ConsoleHTTPPort = consoleHttpPort;
            ClientSSLPort = clientSSLPort;
            ClientHTTPPort = clientHttpPort;
            ServerName = serverName;
            Certificate = certificate;
            CertificateThumbPrint = certificateThumbPrint;
            ConsoleInstallUrl = consoleInstallUrl;
            ConsoleApplicationName = consoleApplicationName;
            ClientApplicationName = clientApplicationName;
            IP = ip;
        }

        /// <summary>
        /// Reads the information from the element <see cref="ToString"/> writes.
        /// </summary>
        public ClusterNodeInfo(XmlElement element)
            : this(Int_(element, "state"), Int_(element, "consoleSSLPort"), Int_(element, "consoleHttpPort"),
                  Int_(element, "clientSSLPort"), Int_(element, "clientHttpPort"), Str_(element, "serverName"),
                  Str_(element, "certificate"), Str_(element, "certificateThumbPrint"), Str_(element, "consoleInstallUrl"),
                  Str_(element, "consoleApplicationName"), Str_(element, "clientApplicationName"), Str_(element, "ip"))
        {
        }

        /// <summary>The server state, a <see cref="ClusterStates"/> value.</summary>
        public int State { get; private set; }
        /// <summary>The SSL port of the console web site.</summary>
        public int ConsoleSSLPort { get; private set; }
        /// <summary>The HTTP port of the console web site.</summary>
        public int ConsoleHTTPPort { get; private set; }
        /// <summary>The SSL port of the agents' web site.</summary>
        public int ClientSSLPort { get; private set; }
        /// <summary>The HTTP port of the agents' web site.</summary>
        public int ClientHTTPPort { get; private set; }
        /// <summary>The server name.</summary>
        public string ServerName { get; private set; }
        /// <summary>The certificate of the agents' web site; null without SSL.</summary>
        public string Certificate { get; private set; }
        /// <summary>The thumbprint of <see cref="Certificate"/>.</summary>
        public string CertificateThumbPrint { get; private set; }
        /// <summary>The URL the console is installed from.</summary>
        public string ConsoleInstallUrl { get; private set; }
        /// <summary>The web application of the console's services.</summary>
        public string ConsoleApplicationName { get; private set; }
        /// <summary>The web application of the agents' services.</summary>
        public string ClientApplicationName { get; private set; }
        /// <summary>The server address.</summary>
        public string IP { get; private set; }

        /// <summary>
        /// Returns the information as XML text.
        /// </summary>
        public override string ToString()
        {
            XmlElement element = new XmlDocument().CreateElement(ROOT_);
            element.SetAttribute("state", State.ToString());
            element.SetAttribute("consoleSSLPort", ConsoleSSLPort.ToString());
            element.SetAttribute("consoleHttpPort", ConsoleHTTPPort.ToString());
            element.SetAttribute("clientSSLPort", ClientSSLPort.ToString());
            element.SetAttribute("clientHttpPort", ClientHTTPPort.ToString());
            Set_(element, "serverName", ServerName);
            Set_(element, "certificate", Certificate);
            Set_(element, "certificateThumbPrint", CertificateThumbPrint);
            Set_(element, "consoleInstallUrl", ConsoleInstallUrl);
            Set_(element, "consoleApplicationName", ConsoleApplicationName);
            Set_(element, "clientApplicationName", ClientApplicationName);
            Set_(element, "ip", IP);
            return element.OuterXml;
        }

        private static void Set_(XmlElement element, string name, string value)
        {
            if (value != null)
            {
                element.SetAttribute(name, value);
            }
        }

        private static string Str_(XmlElement element, string name)
        {
            return element.HasAttribute(name) ? element.GetAttribute(name) : null;
        }

        private static int Int_(XmlElement element, string name)
        {
            string value = Str_(element, name);
            return string.IsNullOrEmpty(value) ? 0 : int.Parse(value);
        }
    }
}
