using System;
using System.Collections;
using System.Data;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization.Formatters;

namespace Caltavex.Utils.Remoting
{
    /// <summary>
    /// Helpers for .NET remoting: channels, published objects and the credentials proxies send.
    /// </summary>
    public static class RemotingUtils
    {
        /// <summary>
        /// Makes calls through a proxy send the given credentials, or the current user's when null.
        /// Proxies over channels without credentials (TCP, IPC) are left as they are.
        /// </summary>
        public static void AssignNetworkCredentialToChannel(object proxy, NetworkCredential credential)
        {
            if (proxy == null) throw new ArgumentNullException("proxy");
            if (!RemotingServices.IsTransparentProxy(proxy)) return;
            IDictionary properties = ChannelServices.GetChannelSinkProperties(proxy);
            if (properties == null) return;
            try
            {
                properties["credentials"] = credential != null ? (ICredentials)credential : CredentialCache.DefaultCredentials;
            }
            catch (NotSupportedException)
            {
            }
            catch (NotImplementedException)
            {
            }
        }

        /// <summary>
        /// Makes the HTTP client channels, through which the objects the server at
        /// <paramref name="serverAddress"/> creates for the client are reached, send the given
        /// credentials, or the current user's when null.
        /// </summary>
        public static void AssignNetworkCredentialToCaoChannel(string serverAddress, NetworkCredential credential)
        {
            if (serverAddress == null) throw new ArgumentNullException("serverAddress");
            if (!serverAddress.StartsWith("http", StringComparison.OrdinalIgnoreCase)) return;
            foreach (IChannel channel in ChannelServices.RegisteredChannels)
            {
                IDictionary properties = channel is HttpChannel ? ((HttpChannel)channel).Properties
                    : channel is HttpClientChannel ? ((HttpClientChannel)channel).Properties : null;
                if (properties == null) continue;
                if (credential != null) properties["credentials"] = credential;
                else properties["useDefaultCredentials"] = true;
            }
        }

        /// <summary>
        /// Marks every date-time column of the table as carrying unspecified (not local) time, so
        /// the values arrive unchanged on a client in another time zone.
        /// </summary>
        public static void FixDateTimeValues(DataTable table)
        {
            if (table == null) return;
            foreach (DataColumn column in table.Columns)
            {
                if (column.DataType == typeof(DateTime) && column.DateTimeMode == DataSetDateTime.UnspecifiedLocal)
                {
                    column.DateTimeMode = DataSetDateTime.Unspecified;
                }
            }
        }

        /// <summary>
        /// Unregisters the channel of that name, if registered.
        /// </summary>
        public static void UnregisterChannel(string channelName)
        {
            IChannel channel = ChannelServices.GetChannel(channelName);
            if (channel != null) ChannelServices.UnregisterChannel(channel);
        }

        // The members below are the work of the public RegisterIpcServerChannel,
        // RegisterImmortalRemotingInstance and RegisterRemotingSingleton, which also take the
        // tracer they report to and are added with the tracing library.

        private static void RegisterIpcServerChannel_(string portName, string channelName, string authorizedGroup, bool secure)
        {
            IDictionary properties = new Hashtable();
            properties["portName"] = portName;
            properties["name"] = channelName;
            if (authorizedGroup != null) properties["authorizedGroup"] = authorizedGroup;
            properties["secure"] = secure;
            BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
            provider.TypeFilterLevel = TypeFilterLevel.Full;
            ChannelServices.RegisterChannel(new IpcServerChannel(properties, provider), secure);
        }

        private static void RegisterImmortalRemotingInstance_(MarshalByRefObject instance, string uri, Type type)
        {
            if (instance == null) throw new ArgumentNullException("instance");
            if (uri == null) RemotingServices.Marshal(instance);
            else RemotingServices.Marshal(instance, uri, type);
            ILease lease = RemotingServices.GetLifetimeService(instance) as ILease;
            if (lease != null) lease.Register(new ImmortalitySponsor());
        }
    }
}
