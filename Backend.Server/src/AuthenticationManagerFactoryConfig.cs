/*
 * Holds what is needed to obtain the authentication manager and keeps its user and machine caches
 * in step through a message broadcaster. The constructor subscribes to the
 * "registeredClientsFlushed" message. When clients are unregistered, their authenticator type is
 * broadcast under that name, and a receiver reloads the matching cache. Failed machine loads are
 * reported as a client event through the local service utilizer. GetAuthenticationManager passes
 * the initialization data to AuthenticationManager.GetInstance.
 */
using System;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Common.Authentication;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex
{
    /// <summary>
    /// An authentication manager factory configuration.
    /// </summary>
    public partial class AuthenticationManagerFactoryConfig
    {
        private readonly bool createCache_;
        private readonly IConfiguration dbConfig_;
        private readonly ILocalServiceUtilizer localServiceUtilizer_;
        /// <summary>
        /// The users authentication data source
        /// </summary>
        private CachedAuthenticationDataSource usersCacheDS_;
        
        /// <summary>
        /// The machines authentication data source
        /// </summary>
        private CachedAuthenticationDataSource machinesCacheDS_;
       
        private readonly MessageBroadcasterClient messageBroadcasterClient_;
        private Tracer tracer_;
        
        public AuthenticationManagerFactoryConfig(bool createCache, Tracer tracer, IConfiguration dbConfig, ILocalServiceUtilizer localServiceUtilizer, MessageBroadcasterClient messageBroadcasterClient)
        {
            tracer_ = tracer;
            dbConfig_ = dbConfig;
            createCache_ = createCache;
            localServiceUtilizer_ = localServiceUtilizer;
            messageBroadcasterClient_ = messageBroadcasterClient;
            // Listens for the same message that authenticationMng_ClientUnregistered_ broadcasts,
            // so reloads announced by any sender reach MessageBroadcastHandler_.
            messageBroadcasterClient_.AddMessageBroadcastHandler(MessageBroadcastHandler_, false);
            messageBroadcasterClient_.Register("registeredClientsFlushed");
        }

        public IAuthenticationManager GetAuthenticationManager()
        {
            return AuthenticationManager.GetInstance(AuthenticationManagerInitilizeData);

        }

        #region EventHandlers

        /// <summary>
        /// Passes the object id for the first two arguments and empty strings for the other text
        /// fields. This raises a system-related FailedLoadMachineDataFromDB event from a discovery
        /// agent, scoped to the management console.
        /// </summary>
        void authenticationMng_AuthenticationMachineFailed_(string objectId)
        {
            localServiceUtilizer_.SubmitClientEvent(objectId,
                                                        objectId,
                                                    string.Empty,
                                                    string.Empty,
                                                    AgentTypes.Discovery,
                                                    Event.Ids.SystemRelatedEvents |
                                                    Event.Ids.FailedLoadMachineDataFromDB,
                                                    Event.Scopes.ManagementConsole,
                                                    string.Empty,
                                                    string.Empty,
                                                    true);
        }

        void authenticationMng_ClientUnregistered_(AuthenticatorType type)
        {
            // The authenticator type travels as the message argument, and MessageBroadcastHandler_
            // casts it back to decide which cache to reload.
            messageBroadcasterClient_.BroadcastMessage("registeredClientsFlushed", type);
        }
        
        void MessageBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args)
        {
            if (messageName != "registeredClientsFlushed")
            {
                return;

            }
            // Nothing is reloaded until both cache data sources are set; messages that arrive
            // before that are dropped.
            if (usersCacheDS_ != null && machinesCacheDS_ != null)
            {
                tracer_.Info("Registered clients flushed");
                try
                {
                    // A null argument reloads both caches. Otherwise the argument must be an
                    // AuthenticatorType: Users reloads the users cache, and any other value
                    // reloads the machines cache.
                    if (args != null)
                    {
                        AuthenticatorType authType = (AuthenticatorType)args; 
                        if (authType == AuthenticatorType.Users)
                        {
                            usersCacheDS_.ReloadCache();
                        }
                        else //machine
                        {
                            machinesCacheDS_.ReloadCache();
                        }
                    }
                    else
                    {
                        usersCacheDS_.ReloadCache();
                        machinesCacheDS_.ReloadCache();
                    }
                }
                catch (NullReferenceException)
                {
                    //user cache reload may fail if we got the message at the system start-up phase
                }
            }
        }
        
        #endregion EventHandlers
    }
}
