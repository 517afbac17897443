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
using Caltavex.Utils.Trace;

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
                properties["credentials"] = credential != null ? credential : CredentialCache.DefaultCredentials;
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

        /// <summary>
        /// Registers an IPC channel listening on the port name (binary formatter, every type
        /// allowed), reachable by every local user; calls back through it time out after
        /// <paramref name="timeout"/> milliseconds.
        /// </summary>
        public static void RegisterIpcServerChannel(Tracer tracer, string portName, string channelName, int timeout)
        {
            RegisterIpcServerChannel(tracer, portName, channelName, timeout, null, null, false);
        }

        /// <summary>
        /// Registers an IPC channel listening on the port name, through the given server sink
        /// provider (a binary formatter allowing every type when null), open to the members of the
        /// authorized group (every local user when null), secured (signed, encrypted) as asked.
        /// </summary>
        public static void RegisterIpcServerChannel(Tracer tracer, string portName, string channelName, int timeout,
                                                    IServerChannelSinkProvider serverSinkProvider, string authorizedGroup, bool secure)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            IDictionary properties = new Hashtable();
            properties["portName"] = portName;
            properties["name"] = channelName;
            properties["connectionTimeout"] = timeout;
            if (authorizedGroup != null) properties["authorizedGroup"] = authorizedGroup;
            properties["secure"] = secure;
            if (serverSinkProvider == null)
            {
                BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
                provider.TypeFilterLevel = TypeFilterLevel.Full;
                serverSinkProvider = provider;
            }
            ChannelServices.RegisterChannel(new IpcChannel(properties, null, serverSinkProvider), secure);
            tracer.Info("IPC channel {0} registered on port {1}", channelName, portName);
        }

        /// <summary>
        /// Publishes the instance under a generated URI, its lease renewed as long as the process lives.
        /// </summary>
        public static void RegisterImmortalRemotingInstance(Tracer tracer, MarshalByRefObject instance)
        {
            RegisterImmortalRemotingInstance(tracer, instance, null);
        }

        /// <summary>
        /// Publishes the instance under the URI, its lease renewed as long as the process lives.
        /// </summary>
        public static void RegisterImmortalRemotingInstance(Tracer tracer, MarshalByRefObject instance, string uri)
        {
            Publish_(tracer, instance, uri, null);
            ILease lease = RemotingServices.GetLifetimeService(instance) as ILease;
            if (lease != null) lease.Register(new ImmortalitySponsor(tracer));
        }

        /// <summary>
        /// Publishes the instance as the well-known singleton of the URI, reached as the given type.
        /// </summary>
        public static void RegisterRemotingSingleton(Tracer tracer, string uri, MarshalByRefObject instance, Type type)
        {
            Publish_(tracer, instance, uri, type);
        }

        private static void Publish_(Tracer tracer, MarshalByRefObject instance, string uri, Type type)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            if (instance == null) throw new ArgumentNullException("instance");
            ObjRef reference = uri == null ? RemotingServices.Marshal(instance) : RemotingServices.Marshal(instance, uri, type);
            tracer.Info("{0} published as {1}", instance.GetType().Name, reference.URI);
        }
    }
}
