/*
 * Base for web service configurations that refresh themselves periodically. The constructor loads
 * the raw server configuration by name, sets up tracing and branding, and subscribes to the update
 * outcome events. Those events record or clear configError_ for derived classes to check. The
 * delay before the next update comes from the raw configuration when it defines one, otherwise
 * from the base class. Derived classes call SetMessageBrodcastClient_ once localServicePublisher_
 * is set and handle the registered messages in MessageBroadcastHandler_.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;

namespace Caltavex
{
    public abstract partial class WebServiceConfiguration : ReadWriteUpdatingMemoryConfiguration
    {
        protected string configName_;
        protected IConfiguration config_;
        protected Tracer tracer_;
        protected Exception configError_;
        protected ILocalServicePublisher localServicePublisher_;
        protected MessageBroadcasterClient messageBroadcasterClient_;

        /// <summary>
        /// Thirty seconds, passed by derived classes when they start updating.
        /// </summary>
        protected static readonly TimeSpan fallbackUpdateInterval_ = TimeSpan.FromSeconds(30);

        protected WebServiceConfiguration(string configName)
        {
            configName_ = configName;
            config_ = ServerConfigurationUtils.GetServerConfig(configName_);
            
            tracer_ = TracerFactory.GetTracer(typeof(WebServiceConfiguration));
            tracer_.Info("Successfully loaded raw configuration and initialized tracer");

            ServerConfigurationUtils.ConfigureAppBranding(tracer_, Assembly.GetExecutingAssembly());

            // Unhandled exceptions anywhere in the application domain are logged as fatal through
            // this tracer.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException_;
            
            OnUpdateDone += OnUpdateDone_;
            OnUpdateError += OnUpdateError_;
        }

        protected abstract string WebServiceName_ { get; }

        public override void Dispose()
        {
            if (config_ != null)
            {
                config_.Dispose();
            }

            if (messageBroadcasterClient_ != null)
            {
                messageBroadcasterClient_.Dispose();
            }

            base.Dispose();
        }

        protected virtual void CurrentDomain_UnhandledException_(object sender, UnhandledExceptionEventArgs e)
        {
            tracer_.Fatal((Exception)e.ExceptionObject, "UnhandledException");
        }
        
        protected virtual void OnUpdateDone_(TimeSpan nextUpdate, bool isFirstUpdate)
        {
            using (new TraceContextScope("WebService", WebServiceName_))
            {
                configError_ = null;
                tracer_.Debug("{0} configuration successfully updated. Next update will occur in {1} seconds", configName_, nextUpdate.TotalSeconds);
            }
        }

        protected virtual void OnUpdateError_(Exception ex, TimeSpan nextUpdate, bool isFirstUpdate)
        {
            using (new TraceContextScope("WebService", WebServiceName_))
            {
                configError_ = ex;

                tracer_.Error(ex, "{0} configuration failed. Next update will occur in {1} seconds", configName_, nextUpdate.TotalSeconds);

                // After a failed first update, the publisher client channel that a derived Update_
                // registers on its first run is unregistered again.
                if (isFirstUpdate)
                {
                    ServerRemotingUtils.UnregisterPublisherClientChannel(tracer_);
                }
            }
        }

        protected override TimeSpan TimeToNextUpdate_(bool updateSucceeded)
        {
            // For example, after a successful update with configUpdateInterval set to 60, the next
            // update comes in 60 seconds. The stored value must be an int, and a missing item
            // falls back to the base interval.
            string itemName = updateSucceeded ? "configUpdateInterval" : "noConfigUpdateInterval";

            if (config_.HasItem(itemName))
            {
                return TimeSpan.FromSeconds((int)config_[itemName]);
            }

            return base.TimeToNextUpdate_(updateSucceeded);
        }
        
        protected void SetMessageBrodcastClient_(IEnumerable<string> messages)
        {
            IMessageBroadcasterServer broadcaster = localServicePublisher_.MessageBroadcaster.Unwrap() as IMessageBroadcasterServer;

            #region MessageBroadcastClient

            // Any earlier client is disposed first, so each call leaves a single client attached
            // to the current broadcaster.
            if (messageBroadcasterClient_ != null)
            {
                messageBroadcasterClient_.Dispose();
                messageBroadcasterClient_ = null;
            }
            // The name combines the configuration name, the process id and the domain's friendly
            // name, for example authenticationWebService[4312]- followed by that friendly name.
            string name = string.Format("{0}[{1}]-{2}",configName_, Process.GetCurrentProcess().Id, AppDomain.CurrentDomain.FriendlyName);
            messageBroadcasterClient_ = new MessageBroadcasterClient(TracerFactory.GetTracer(typeof (MessageBroadcasterClient)), broadcaster, name,  new ImmortalitySponsor(tracer_));
            foreach (string message in messages)
            {
                messageBroadcasterClient_.Register(message);
            }

            // The handler is attached only after every message has been registered, and it is the
            // derived class's override.
            messageBroadcasterClient_.AddMessageBroadcastHandler(MessageBroadcastHandler_, false);
            tracer_.Info("Successfully created message broadcaster client");
            #endregion
        }
        
        protected abstract void MessageBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args);
    }
}
