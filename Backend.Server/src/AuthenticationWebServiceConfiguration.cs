/*
 * Supplies the authentication web service with its layered configuration, refreshed on a timer run
 * by the base class. Each Update_ checks whether the local service has restarted or a restart
 * message has arrived, and only then rebuilds. A rebuild replaces the broadcaster client,
 * recreates the database configuration, applies directory, culture and policy settings, and stores
 * the tracer, authentication manager and machine name transformer as items. A global policy change
 * message updates the manager's local-user and PKI flags without a rebuild. Item reads throw while
 * the last update's error is recorded.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Common.Authentication;
using Caltavex.Common.Policy;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Backend.Server;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
    public class AuthenticationWebServiceConfiguration : WebServiceConfiguration
    {
        /// <summary>
        /// MinValue differs from any real start time, so the first update records the actual start
        /// time.
        /// </summary>
        private DateTime localServiceStartTime_ = DateTime.MinValue;
        /// <summary>
        /// Starts true so the first update always builds. A detected restart sets it again, and it
        /// is cleared only after a build finishes without throwing.
        /// </summary>
        private bool rebuildConfig_ = true;
        private IConfiguration dbConfig_;
        private Tracer webServiceTracer_;
        private ILocalServiceUtilizer localServiceUtilizer_;
        
        /// <summary>
        /// The authentication manager configuration
        /// </summary>
        private AuthenticationManagerFactoryConfig authenticationMngConfig_;
        public AuthenticationWebServiceConfiguration() : base("authenticationWebService")
        {
            StartUpdating(fallbackUpdateInterval_);
        }

        public override object this[string itemName]
        {
            get
            {
                // The base OnUpdateError_ sets configError_ and OnUpdateDone_ clears it, so every
                // item read throws while the latest update has failed.
                if (configError_ != null)
                {
                    throw new SOperationAbortedException(configError_, Errors.ProviderFailure);
                }

                // connectionsLimit is read straight from the raw web service configuration rather
                // than from the stored items.
                if (itemName == "connectionsLimit")
                {
                    return config_["connectionsLimit"];
                }
                return base[itemName];
            }
        }

        protected override string WebServiceName_
        {
            get { return typeof(AuthenticationWebService).Name;  }
        }
        
        public override void Dispose()
        {
            // This class owns the database configuration; the base Dispose then releases the raw
            // configuration and the broadcaster client.
            if (dbConfig_ != null)
            {
                dbConfig_.Dispose();
                dbConfig_ = null;
            }
            base.Dispose();
        }
        
        protected override void Update_(bool firstUpdate)
        {
            tracer_.Debug("Starting update of Authentication web-service configuraton");
            // The channel, the service tracer and the local service publisher are set up only
            // once. If this first update fails, the base class unregisters the channel again.
            if (firstUpdate)
            {
                int callbackPort = (int)config_["callbackPort"];
                ServerRemotingUtils.RegisterPublisherClientChannel(tracer_, callbackPort);
                webServiceTracer_ = tracer_.Clone(typeof(AuthenticationWebServiceLogic).Name);
                localServicePublisher_ = ServerRemotingUtils.GetLocalServicePublisher(tracer_);
            }
            
            DateTime localServiceStartTime = localServicePublisher_.StartTime;
            // A changed start time means the local service restarted, which forces a rebuild even
            // if the localServiceStarted message never arrived.
            if (localServiceStartTime != localServiceStartTime_)
            {
                tracer_.Info("Detected local service restart at {0}", localServiceStartTime.ToString());
                localServiceStartTime_ = localServiceStartTime;
                rebuildConfig_ = true;
            }
            if (!rebuildConfig_)
            {
                tracer_.Debug("Retaining previous configuration");
                return;
            }

            // The utilizer and the broadcaster client are taken afresh on each rebuild, so they
            // refer to the local service instance that is running now.
            localServiceUtilizer_ = (ILocalServiceUtilizer)localServicePublisher_.Utilizer.Unwrap();
            SetMessageBrodcastClient_(new[] { "localServiceStarted", "dbConfigUpdated", "globalPolicyChanged" });
            
            tracer_.Info("Renewing configuration...");
            BuildLayeredConfiguration_();
           
            // Reached only when the build did not throw. After a failure the flag stays set, and
            // the next update tries again.
            rebuildConfig_ = false;
            tracer_.Info("Configuration renewal completed successfully");
        }
        
        protected override void MessageBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args)
        {
            // Only two messages are acted on. A restart just marks the configuration for rebuild
            // on the next Update_, while a policy change is applied at once.
            if (messageName == "localServiceStarted")
            {
                tracer_.Info("Detected LocalService restart");
                rebuildConfig_ = true;
                return;
            }
            if ("globalPolicyChanged" == messageName)
            {
                tracer_.Info("The authentication manager has to refresh. Updating the pki and local users flags");
                UpdateAdvancedAuthenticationProperties_();
            }
        }
        
        private void UpdateCultureInfo_()
        {
            string cultureName = (string)dbConfig_["cultureName"];
            // The culture is created before anything changes, so an unknown culture name throws
            // and leaves the current localization settings in place.
            CultureInfo tmpCultureInfo = CultureInfo.CreateSpecificCulture(cultureName);
            ServerConfigurationUtils.ConfigureLocalizationUtils(tracer_, Assembly.LoadFrom(Path.Combine(ManagementServerConstants.BinDirectory, "Caltavex.Backend.Server.dll")));

            LocalizationUtils.CultureInfo = tmpCultureInfo;
            LocalizationUtils.FireDefaultConfigurationChanged();
        }

        /// <summary>
        /// Subscribed to the database configuration's change event so that directory provider
        /// settings follow later changes.
        /// </summary>
        void dbConfig_OnConfigurationChange_()
        {
            ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);
        }

        void UpdateAdvancedAuthenticationProperties_()
        {
            tracer_.Info("DB config updated. Checking if the local user support flag changed.");

            // The manager item is stored only by BuildLayeredConfiguration_. Until then no flags
            // are touched, and this read throws while an update error is recorded.
            IAuthenticationManager authManager =
                this["AuthenticationManager"] as IAuthenticationManager;

            if (authManager == null)
            {
                tracer_.Info("The authentication manager was not initialized yet.");
                return;
            }

            using (IDBManagerFactory pooledDBManagerFactory = 
                            ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_.Clone(typeof(PooledDBManagerFactory))).Unwrap() as IDBManagerFactory)
            {
                var pGlobalPolicy = ServerUtils.GetGlobalPolicy(tracer_, pooledDBManagerFactory, dbConfig_);
                bool localUsersSupported = ServerUtils.IsLocalUsersSupported(pGlobalPolicy);
                // Each flag is written only when the global policy disagrees with the manager, and
                // every change is logged.
                if (authManager.LocalUsersSupported != localUsersSupported)
                {
                    tracer_.Info("The local user support flag has been changed from {0} to {1}",
                                 authManager.LocalUsersSupported, localUsersSupported);
                    authManager.LocalUsersSupported = localUsersSupported;
                }
                
                bool isPkiEnabled = ServerUtils.IsPkiEnabled(pGlobalPolicy);
                if (authManager.IsPkiEnabled != isPkiEnabled)
                {
                    tracer_.Info("The PKI support flag has been changed from {0} to {1}", authManager.IsPkiEnabled, isPkiEnabled);
                    authManager.IsPkiEnabled = isPkiEnabled;
                }
            }
        }
        
        private void SetConfigurationData_(string itemName, object itemData)
        {
            try
            {
                // Writes go through the base indexer setter while the modification lock is held.
                // The finally block releases the lock even if the write throws.
                AcquireModificationLock();
                this[itemName] = itemData;
            }
            finally
            {
                ReleaseModificationLock();
            }
        }
        private void BuildLayeredConfiguration_()
        {
            tracer_.Info("Local configuration updated successfully");
            // The tracer item is the clone made on the first update, named after the web service
            // logic class.
            SetConfigurationData_("Tracer", webServiceTracer_);
            DBManager dbManager = ServerConfigurationUtils.GetDBManager(tracer_.Clone("serverconfig " + typeof(DBManager).Name)).Unwrap() as DBManager;
            // The previous database configuration is released before a new one is requested, so a
            // failed request leaves dbConfig_ null.
            if (dbConfig_ != null)
            {
                dbConfig_.Dispose();
                dbConfig_ = null;
            }
            try
            {
                dbConfig_ = ServerConfigurationUtils.GetDBServerConfiguration(tracer_.Clone("serverconfig"),
                                                                                dbManager,
                                                                                messageBroadcasterClient_).Unwrap() as IConfiguration;
                // Both handlers run only on later database configuration changes, so the initial
                // directory and culture settings are applied directly below.
                dbConfig_.OnConfigurationChange += dbConfig_OnConfigurationChange_;
                dbConfig_.OnConfigurationChange += UpdateCultureInfo_;
                tracer_.Info("DB configuration obtained successfully.");
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Error creating DB configuration");
                try
                {
                    // The DBManager is disposed only on this failure path. Rethrowing lets the
                    // base class record the error, and rebuildConfig_ stays set.
                    dbManager.Dispose();
                }
                catch
                {
                    tracer_.Error(ex, "Error while disposing DBManager");
                }
                throw;
            }
            ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);

            UpdateCultureInfo_();
            // The factory configuration, the manager and its initial policy flags are set up only
            // on the first successful build. Later rebuilds keep the same manager and rely on
            // policy change messages to update its flags.
            if (authenticationMngConfig_ == null)
            {
                authenticationMngConfig_ = new AuthenticationManagerFactoryConfig(true, tracer_, dbConfig_, localServiceUtilizer_, messageBroadcasterClient_);
                var mngAuthProxy = authenticationMngConfig_.GetAuthenticationManager();
                using (IDBManagerFactory pooledDBManagerFactory =
                            ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_.Clone(typeof(PooledDBManagerFactory))).Unwrap() as IDBManagerFactory)
                {
                    var pGlobalPolicy = ServerUtils.GetGlobalPolicy(tracer_, pooledDBManagerFactory, dbConfig_);
                    bool localUsersSupported = ServerUtils.IsLocalUsersSupported(pGlobalPolicy);
                    if (mngAuthProxy.LocalUsersSupported != localUsersSupported)
                    {
                        mngAuthProxy.LocalUsersSupported = localUsersSupported;
                    }

                    bool isPkiEnabled = ServerUtils.IsPkiEnabled(pGlobalPolicy);
                    if (mngAuthProxy.IsPkiEnabled != isPkiEnabled)
                    {
                        mngAuthProxy.IsPkiEnabled = isPkiEnabled;
                    }
                }
                SetConfigurationData_("AuthenticationManager", mngAuthProxy);  
            }
            // The machine name transformer is rebuilt from the new database configuration on every
            // rebuild.
            SetConfigurationData_("MachineNameTransformer", WebServiceUtils.GetNameTransformerFromConfiguration("machineNameTransformerConfiguration", dbConfig_));
        }   
    }
}
