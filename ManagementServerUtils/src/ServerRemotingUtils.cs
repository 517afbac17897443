using System;
using System.Collections;
using System.Threading;
using System.Runtime.Remoting;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Services;
using System.Runtime.Remoting.Proxies;
using System.Security;
using System.Security.Principal;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;

namespace Caltavex
{
	public abstract class ServerRemotingUtils 
	{
		public const string PublisherClientChannelName = "TcpBinaryClientChannel";
		public const string PublisherChannelName = "TcpBinaryChannel"; 

		/// <summary>
		/// Set only by the static constructor, from the config "port" value unboxed to int.
		/// </summary>
		private static int _localServicePort;
		/// <summary>
		/// Created at most once, under the lock, and the unregister methods never clear or remove
		/// it.
		/// </summary>
		private static Caltavex.Utils.Remoting.HttpAddressUpdatingTrackingHandler _addressUpdatingTrackingHandler;
		
		// Data members
		private static readonly object _syncLock = new object();
		
		// Static constructors
		static ServerRemotingUtils() { using (IConfiguration config = ServerConfigurationUtils.GetServerConfig("localService")) _localServicePort = (int)config["port"]; }

		// Public methods
		public static ILocalServicePublisher GetLocalServicePublisher(Tracer tracer)
		{
			return (ILocalServicePublisher)_GetWellKnownLocalObject(tracer, _localServicePort, "LocalServicePublisher.rem", typeof(ILocalServicePublisher));
		}

		/// <summary>
		/// registers the custom channel for the publisher
		/// </summary>
		/// <param name="tracer">tracer object</param>
		/// <param name="port">port for the channel to listen</param>
		/// <param name="updateWithObservedUri">should the channel parse the X-OriginalIp header in HTTP channels and update URIs accodingly</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.Infrastructure)]
		public static void RegisterPublisherChannel(Tracer tracer, int port, bool updateWithObservedUri)
		{
			lock (_syncLock)
			{
				// This early return means a later call with another port or updateWithObservedUri
				// changes nothing, and the tracking handler is not installed on that path.
				if (ChannelServices.GetChannel(PublisherChannelName) != null)
				{
					tracer.Info("Channel {0} is already registered!", PublisherChannelName);
					return;
				}
				IDictionary props = new Hashtable();

				props["name"] = PublisherChannelName;
				props["port"] = port;
				props["machineName"] = "localhost";
				// Binding to the loopback address means only connections from the same machine
				// reach this channel.
				props["bindTo"] = System.Net.IPAddress.Loopback.ToString();

                if (updateWithObservedUri && _addressUpdatingTrackingHandler == null)
                {
                    _addressUpdatingTrackingHandler = new Caltavex.Utils.Remoting.HttpAddressUpdatingTrackingHandler("observedIp");
                    TrackingServices.RegisterTrackingHandler(_addressUpdatingTrackingHandler);
                    tracer.Info("Successfully registered an observed IP address updater TrackingHandler");
                }

                BinaryServerFormatterSinkProvider formatterProvider = new BinaryServerFormatterSinkProvider();
				// Full lets the binary formatter deserialize types that the default Low level
				// rejects, such as object references passed by marshal-by-reference arguments.
				formatterProvider.TypeFilterLevel =  TypeFilterLevel.Full;

				Exception lastException = null;
				TcpChannel channel = null;

				// The whole retry loop runs while the lock is held, so other register or
				// unregister calls wait for up to about two minutes.
				for (int attemptsLeft = 120; attemptsLeft > 0; attemptsLeft--)
				{
					try
					{
						// If construction throws, channel stays null and the next attempt builds
						// it again; a channel that was built but failed to register is reused.
						if (channel == null)
						{
							channel = new TcpChannel(props, null, formatterProvider);
						}

						// Security is requested only when the channel implements
						// ISecurableChannel.
						ChannelServices.RegisterChannel(channel, (object)channel is ISecurableChannel); // Mono's TcpChannel is not securable
						tracer.Info("Registered publisher channel '{0}' on port {1}", PublisherChannelName, port);
						return;
					}
					catch (Exception ex)
					{
						lastException = ex;
						tracer.Warning(ex, "Failed to register publisher channel on port {0}. Retrying in 1 second...", port);
						Thread.Sleep(1000);
					}
				}

				// Reaching this line means all 120 attempts threw, so lastException holds the last
				// failure.
				throw lastException;
			}
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.Infrastructure)]
		public static void UnregisterPublisherChannel(Tracer tracer)
		{
			lock (_syncLock)
			{
				IChannel channel = ChannelServices.GetChannel(PublisherChannelName);
				if (channel != null)
				{
					ChannelServices.UnregisterChannel(channel);
					tracer.Info("Unregistered publisher channel '{0}'", PublisherChannelName);
				}
			}
		}

		/// <summary>
		/// registers the custom client channel for the publisher
		/// </summary>
		/// <param name="tracer">tracer object</param>
		/// <param name="callbackPort">port of the targeted server channel</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.Infrastructure)]
		public static void RegisterPublisherClientChannel(Tracer tracer, int callbackPort)
		{
			lock (_syncLock)
			{
				if (ChannelServices.GetChannel(PublisherClientChannelName) != null)
				{
					tracer.Info("Channel {0} is already registered!", PublisherClientChannelName);
					return;
				}

				IDictionary props = new Hashtable();

				props["name"] = PublisherClientChannelName;
				// This channel also listens on callbackPort, with both client and server
				// formatters, so it can send calls and receive callbacks. Unlike the server
				// channel, it has no retry, and any failure propagates at once.
				props["port"] = callbackPort;
				props["machineName"] = "localhost";
				props["bindTo"] = System.Net.IPAddress.Loopback.ToString();

				BinaryServerFormatterSinkProvider serverFormatter = new BinaryServerFormatterSinkProvider();
				serverFormatter.TypeFilterLevel = TypeFilterLevel.Full;
				BinaryClientFormatterSinkProvider clientFormatter = new BinaryClientFormatterSinkProvider();

				TcpChannel channel = new TcpChannel(props, clientFormatter, serverFormatter);
				ChannelServices.RegisterChannel(channel, (object)channel is ISecurableChannel); // Mono's TcpChannel is not securable
				tracer.Info("Registered client channel '{0}'", PublisherClientChannelName);
  			}
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.Infrastructure)]
		public static void UnregisterPublisherClientChannel(Tracer tracer)
		{
			lock (_syncLock)
			{
				IChannel channel = ChannelServices.GetChannel(PublisherClientChannelName);
				if (channel != null)
				{
					ChannelServices.UnregisterChannel(channel);
					tracer.Info("Unregistered publisher client channel '{0}'", PublisherClientChannelName);
				}
			}
		}
	
		// Private methods
		private static object _GetWellKnownLocalObject(Tracer tracer, int port, string objectUri, Type objectType)
		{
			// Activator.GetObject builds a proxy without contacting the server, so an unreachable
			// endpoint usually shows up only at the first method call.
			string url = string.Format("tcp://localhost:{0}/{1}", port, objectUri);
			
			try
			{
				object obj = Activator.GetObject(objectType, url);
				tracer.Debug("Obtained proxy to well-known remote object of type {0} with url '{1}'", objectType.FullName, url);
				return obj;
			}
			catch (Exception ex)
			{
				tracer.Warning(ex, "Failed to obtain proxy to well-known remote object of type {0} with url '{1}'", objectType.FullName, url);
				// The rethrow keeps the original stack trace after the warning has been logged.
				throw;
			}
		}

	}
}
