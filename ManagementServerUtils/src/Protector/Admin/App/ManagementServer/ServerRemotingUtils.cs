/*
 * Sets up and tears down the .NET Remoting TCP channels a management server uses to publish
 * objects and receive callbacks, and hands out proxies to the local service publisher. The local
 * service port is read once from configuration when the type is first used. The register and
 * unregister methods share one lock and find channels by fixed name, so each channel exists at
 * most once per process and repeat registration calls are no-ops. Proxy creation builds a tcp URL
 * on localhost from that port and an object URI.
 */
using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Services;
using System.Runtime.Serialization.Formatters;
using Caltavex.Utils.Config;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.App.ManagementServer
{
    public abstract class ServerRemotingUtils
    {
        #region Members

        public const string PublisherClientChannelName = "TcpBinaryClientChannel";
        public const string PublisherChannelName = "TcpBinaryChannel";

        /// <summary>
        /// Set once by the static constructor and used for every local service proxy URL.
        /// </summary>
        private static int _localServicePort;
        /// <summary>
        /// Created and registered with TrackingServices at most once per process; it is never
        /// unregistered here, even when the channel is later unregistered.
        /// </summary>
        private static HttpAddressUpdatingTrackingHandler _addressUpdatingTrackingHandler;

        /// <summary>
        /// Shared by all four register and unregister methods, so they run one at a time with
        /// respect to each other.
        /// </summary>
        private static readonly object _syncLock = new object();

        #endregion //Members

        #region Ctor

        /// <summary>
        /// Runs before the first member access; if the config lookup or the int cast throws, the
        /// type cannot be initialized.
        /// </summary>
        static ServerRemotingUtils()
        {
            using (IConfiguration tmpConfig = ServerConfigurationUtils.GetServerConfig("localService"))
            {
                _localServicePort = (int)tmpConfig["port"];
            }
        }

        #endregion //Ctor

        #region Public Methods

        public static ILocalServicePublisher GetLocalServicePublisher(Tracer tracer)
        {
            return (ILocalServicePublisher)_GetWellKnownLocalObject(tracer, _localServicePort, "LocalServicePublisher.rem", typeof(ILocalServicePublisher));
        }

        public static void RegisterPublisherChannel(Tracer tracer, int port, bool updateWithObservedUri)
        {
            lock (_syncLock)
            {
                // Returns early instead of throwing, so callers may call this repeatedly; the
                // observed-IP handler flag is not applied on this path.
                if (ChannelServices.GetChannel(PublisherChannelName) != null)
                {
                    tracer.Info("Channel {0} is already registered!", PublisherChannelName);
                    return;
                }

                IDictionary channelProperties = new Hashtable();
                channelProperties["name"] = PublisherChannelName;
                channelProperties["port"] = port;
                channelProperties["machineName"] = "localhost";
                // Binding to loopback means the channel only accepts connections from the same
                // machine.
                channelProperties["bindTo"] = System.Net.IPAddress.Loopback.ToString();

                //add handler to update http uri with observed ip
                if (updateWithObservedUri && _addressUpdatingTrackingHandler == null)
                {
                    // Registered before the channel is attempted, so it stays registered even if
                    // every channel attempt fails.
                    _addressUpdatingTrackingHandler = new HttpAddressUpdatingTrackingHandler("observedIp");
                    TrackingServices.RegisterTrackingHandler(_addressUpdatingTrackingHandler);
                    tracer.Info("Successfully registered an observed IP address updater TrackingHandler");
                }

                // Full filter level lets the binary formatter deserialize any serializable type,
                // which passing object references and delegates over remoting needs.
                var serverSinkProvider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };

                Exception registrationException = null;
                TcpChannel tcpChannel = null;
                // Up to 120 attempts one second apart, about two minutes, all while holding
                // _syncLock, so other register and unregister calls wait that long too.
                for (int attempt = 0; attempt < 120; attempt++)
                {
                    try
                    {
                        //WSE2 proxy classes (receiving SOAP attachments send in managed code) are using SoapAttachment (trust me) singleton that overrides one of the TcpServerTransportSink chains.
                        //To avoid ThreadPool starvation (hurting our scalability) we have to create the channel just once to ensure WSE2 proper initialization!
                        if (tcpChannel == null)
                        {
                            tcpChannel = new TcpChannel(channelProperties, null, serverSinkProvider);
                        }

                        ChannelServices.RegisterChannel(tcpChannel, true);
                        tracer.Info("Registered publisher channel '{0}' on port {1}", PublisherChannelName, port);
                        return;
                    }
                    catch (Exception ex)
                    {
                        registrationException = ex;
                        
                        tracer.Warning(ex, "Failed to register publisher channel on port {0}. Retrying in 1 second...", port);
                        System.Threading.Thread.Sleep(1000);
                    }
                }

                // Reached only after all attempts fail, and rethrows the last attempt's exception.
                throw registrationException;
            }
        }

        public static void UnregisterPublisherChannel(Tracer tracer)
        {
            lock (_syncLock)
            {
                var tcpPublisherChannel = ChannelServices.GetChannel(PublisherChannelName);
                if (tcpPublisherChannel != null)
                {
                    ChannelServices.UnregisterChannel(tcpPublisherChannel);
                    tracer.Info("Unregistered publisher channel '{0}'", PublisherChannelName);
                }
            }
        }

        /// <summary>
        /// Unlike the publisher channel, this one is tried once and any failure propagates to the
        /// caller.
        /// </summary>
        public static void RegisterPublisherClientChannel(Tracer tracer, int callbackPort)
        {
            lock (_syncLock)
            {
                if (ChannelServices.GetChannel(PublisherClientChannelName) != null)
                {
                    tracer.Info("Channel {0} is already registered!", PublisherClientChannelName);
                    return;
                }

                IDictionary channelProperties = new Hashtable();
                channelProperties["name"] = PublisherClientChannelName;
                // The callback port is where the server sink listens for calls coming back from
                // the remote publisher.
                channelProperties["port"] = callbackPort;
                channelProperties["machineName"] = "localhost";
                channelProperties["bindTo"] = System.Net.IPAddress.Loopback.ToString();

                var serverSinkProvider = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
                var clientSinkProvider = new BinaryClientFormatterSinkProvider();

                // Having both client and server sink providers lets the channel make outgoing
                // calls and accept callbacks on the same registration.
                IChannel tcpBinaryClientChannel = new TcpChannel(channelProperties, clientSinkProvider, serverSinkProvider);
                ChannelServices.RegisterChannel(tcpBinaryClientChannel, true);
                tracer.Info("Registered client channel '{0}'", PublisherClientChannelName);
            }
        }

        public static void UnregisterPublisherClientChannel(Tracer tracer)
        {
            lock (_syncLock)
            {
                var tcpClientChannel = ChannelServices.GetChannel(PublisherClientChannelName);
                if (tcpClientChannel != null)
                {
                    ChannelServices.UnregisterChannel(tcpClientChannel);
                    tracer.Info("Unregistered publisher client channel '{0}'", PublisherClientChannelName);
                }
            }
        }

        /// <summary>
        /// Activator.GetObject only builds a proxy, so an unreachable server usually shows up on
        /// the first call through the proxy rather than here.
        /// </summary>
        static object _GetWellKnownLocalObject(Tracer tracer, int port, string objectUri, Type objectType)
        {
            string uri = $"tcp://localhost:{port}/{objectUri}";
            try
            {
                var result = Activator.GetObject(objectType, uri);

                tracer.Debug("Obtained proxy to well-known remote object of type {0} with url '{1}'", objectType.FullName, uri);

                return result;
            }
            catch (Exception ex)
            {
                tracer.Warning(ex, "Failed to obtain proxy to well-known remote object of type {0} with url '{1}'", objectType.FullName, uri);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        #endregion //Public Methods
    }
}
