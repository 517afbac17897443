using System;
using System.Net;
using System.Net.Sockets;

namespace Caltavex.Utils
{
    /// <summary>TCP ports, IP addresses and host names.</summary>
    public static class PortUtils
    {
        /// <summary>A TCP port no program of this machine listens on.</summary>
        public static int GetTcpPort()
        {
            TcpListener listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            try
            {
                return ((IPEndPoint)listener.LocalEndpoint).Port;
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>Whether no program of this machine listens on the TCP port.</summary>
        public static bool IsFreePort(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Any, port);
            try
            {
                listener.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>Whether the text is an IPv4 address in dotted form (four numbers) or an IPv6 address.</summary>
        public static bool IsValidIPAddress(string text)
        {
            IPAddress address;
            return !string.IsNullOrEmpty(text) && IPAddress.TryParse(text, out address)
                && (address.AddressFamily == AddressFamily.InterNetworkV6 || text.Split('.').Length == 4);
        }

        /// <summary>Whether the text is a valid DNS host name.</summary>
        public static bool IsValidHostName(string text)
        {
            return !string.IsNullOrEmpty(text) && Uri.CheckHostName(text) == UriHostNameType.Dns;
        }

        /// <summary>The host's address, an IPv4 one when it has one.</summary>
        /// <exception cref="SocketException">The host name can't be resolved.</exception>
        public static IPAddress GetIPAddress(string hostName)
        {
            return GetIPAddress(hostName, AddressFamily.InterNetwork) ?? Dns.GetHostAddresses(hostName)[0];
        }

        /// <summary>The host's first address of the family, or null when it has none.</summary>
        /// <exception cref="SocketException">The host name can't be resolved.</exception>
        public static IPAddress GetIPAddress(string hostName, AddressFamily family)
        {
            foreach (IPAddress address in Dns.GetHostAddresses(hostName))
            {
                if (address.AddressFamily == family) return address;
            }
            return null;
        }
    }
}
