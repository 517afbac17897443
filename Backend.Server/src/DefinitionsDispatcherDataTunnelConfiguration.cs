/*
 * Keeps a timer-refreshed configuration for the definitions dispatcher data tunnel web server. The
 * base updater calls Update_, which on its first run sets up the callback channel, tracer, pooled
 * DB factory, publisher and cache invalidator. Later runs return early unless the local service
 * start time changed or a "localServiceStarted" broadcast set rebuildConfig_. A rebuild replaces
 * the broadcaster client, recreates the DB configuration, builds a policy data source and resolves
 * paths under the virtual root. It then publishes all items under the modification lock. The
 * broadcast handler passes definition changes and cache maintenance requests on to the shared
 * invalidator.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Caltavex.Backend.Server.Policy;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

namespace Caltavex
{
    /// <summary>
    /// Configuration for the definitions dispatcher data tunnel; it rebuilds on local service
    /// restarts and relays definition cache invalidations.
    /// </summary>
    public class DefinitionsDispatcherDataTunnelConfiguration : WebServiceConfiguration
    {
        /// <summary>
        /// Starts at DateTime.MinValue, so the first start time read from the publisher differs and
        /// is recorded as a restart.
        /// </summary>
        private DateTime localServiceStartTime_ = DateTime.MinValue;
        /// <summary>
        /// Set by a detected restart or a "localServiceStarted" message. It is cleared only after a
        /// full rebuild, so a rebuild that throws is tried again on the next update.
        /// </summary>
        private bool rebuildConfig_ = true;
        private Tracer definitionsDispatcherDataTunnelTracer_;
        private IDBManagerFactory dbManagerFactory_;
        private DefinitionsCacheInvalidator cacheInvalidator_;
        private ILocalServiceUtilizer localServiceUtilizer_;
        /// <summary>
        /// Replaced on every rebuild; the old one is disposed first, and Dispose releases the last
        /// one.
        /// </summary>
        private IConfiguration dbConfig_;

		public DefinitionsDispatcherDataTunnelConfiguration() 
			: base("definitionsDispatcherDataTunnel")
		{
			// Only the first update uses the fallback interval; later intervals come from
			// TimeToNextUpdate_ in the base class.
			StartUpdating(fallbackUpdateInterval_);
		}
        public override object this[string itemName]
        {
            get
            {
                if (configError_ != null)
                {
                    // configError_ is set by OnUpdateError_ and cleared by OnUpdateDone_, so reads
                    // stay blocked until an update succeeds.
                    throw new SOperationAbortedException(configError_, Errors.ProviderFailure);
                }
                // These three items are read live from the DB configuration, so they follow DB
                // changes without a rebuild; they throw if no DB configuration exists yet.
                if (itemName == "MaxInlineBufferSize")
                {
                    return dbConfig_["dataTunnelServerLargeDataThresholdBytes"];
                }
                
                if (itemName == "SessionCleanupTimeoutInMinutes")
                {
                    return dbConfig_["DataTunnelSessionTimeoutMinutes"];
                }
                if (itemName == "UseBITS")
                {
                    return dbConfig_["UseBITS"];
                }
                // All other items return the values stored by the last successful rebuild.
                return base[itemName];
            }
        }

        protected override string WebServiceName_
        {
            get { return typeof(DefinitionsDispatcherDataTunnelWebServer).Name; }
        }

        public override void Dispose()
        {
            if (dbConfig_ != null)
            {
                dbConfig_.Dispose();
                dbConfig_ = null;
            }
            // The DB configuration is released before the base disposes config_ and the
            // broadcaster client.
            base.Dispose();
        }

        protected override void Update_(bool firstUpdate)
        {
            tracer_.Debug("Starting update of Definitions Dispatcher DataTunnel configuration");
            if (firstUpdate)
            {
                // If this first update fails, OnUpdateError_ unregisters the channel again, so the
                // next first-time attempt can register it.
                int callbackPort = (int)config_["callbackPort"];
                ServerRemotingUtils.RegisterPublisherClientChannel(tracer_, callbackPort);
                definitionsDispatcherDataTunnelTracer_ = tracer_.Clone(typeof(DefinitionsDispatcherDataTunnelWebServer).Name);
                tracer_.Info("Successfully created tracers");

                // Created once and handed to every policy data source built by later rebuilds.
                dbManagerFactory_ = (IDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap();
                localServicePublisher_ = ServerRemotingUtils.GetLocalServicePublisher(tracer_);
                rebuildConfig_ = true;

                // The invalidator is created once, so the data sources registered on it stay valid
                // across rebuilds.
                cacheInvalidator_ = new DefinitionsCacheInvalidator();
            }
            
            // A changed start time means the local service restarted, so its remote objects must
            // be fetched again and everything rebuilt.
            DateTime localServiceStartTime = localServicePublisher_.StartTime;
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

            tracer_.Info("Renewing configuration...");

            // Replaced before the DB configuration is created, because that configuration is given
            // the current broadcaster client.
            SetMessageBrodcastClient_(new[] { "localServiceStarted", "definitionContentsChanged", "invalidateNonConsecutiveDeltas" });

            // The old configuration is dropped before the new one exists. If creation then fails,
            // dbConfig_ stays null and reads are blocked by configError_ until a later rebuild
            // succeeds.
            if (dbConfig_ != null)
            {
                dbConfig_.Dispose();
                dbConfig_ = null;
            }

            // Disposed here only when creating the DB configuration fails.
            DBManager dbManager =
                ServerConfigurationUtils.GetDBManager(tracer_.Clone("serverconfig " + typeof(DBManager).Name)).Unwrap() as DBManager;

            tracer_.Info("Successfully created DB manager");
            try
            {
                dbConfig_ = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(
                    tracer_,
                    dbManager,
                    messageBroadcasterClient_).Unwrap();
                tracer_.Info("Successfully created DB configuration");
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Error creating DB configuration");
                try
                {
                    dbManager.Dispose();
                }
                catch
                {
                    tracer_.Error(ex, "Error while disposing DBManager");
                }
                // Rethrown so the update counts as failed, configError_ is set and rebuildConfig_
                // stays true for the retry.
                throw;
            }

            // Fetched again on each rebuild, since a restarted local service has a new utilizer;
            // SetRootPathPermissions_ relies on it.
            localServiceUtilizer_ = (ILocalServiceUtilizer)localServicePublisher_.Utilizer.Unwrap();

            // The "as string" cast gives null when the plug-ins item is not a string.
            DBPolicyDataSource policyDataSource = new DBPolicyDataSource(tracer_.Clone(typeof(DBPolicyDataSource).Name), dbManagerFactory_, dbConfig_["exportImportPlugIns"] as string);
            tracer_.Info("Policy data source initialized successfully.");

            string rootPath = (string)config_["dataTunnelVirtualRoot"];
            // A relative root is resolved against the application base, e.g. "tunnel" under
            // "C:\App\" becomes "C:\App\tunnel".
            if (!Path.IsPathRooted(rootPath))
            {
                rootPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, rootPath);
            }

            // Failures are only logged, so the rebuild goes on even if the permissions could not
            // be set.
            SetRootPathPermissions_(rootPath);

            string tempReposPath = (string)config_["tempFilesRepositoryPath"];
            // Path.Combine returns the second path unchanged when it is rooted, so an absolute
            // repository path ignores the root.
            tempReposPath = Path.Combine(rootPath, tempReposPath);

            string largeReposPath = (string)config_["largeFilesRepositoryPath"];
            largeReposPath = Path.Combine(rootPath, largeReposPath);

            string cachedDefinitionsRootPath = (string)config_["definitionCacheRootPath"];
            cachedDefinitionsRootPath = Path.Combine(rootPath, cachedDefinitionsRootPath);

            // All items change under one lock so readers see a consistent set.
            AcquireModificationLock();
            try
            {
            this["tracer"] = definitionsDispatcherDataTunnelTracer_;
            this["dataTunnelVirtualRoot"] = rootPath;
            this["largeReposPath"] = largeReposPath;
            this["tempReposPath"] = tempReposPath;
            // The casts to int and bool throw if the stored types differ. The finally block still
            // releases the lock, and rebuildConfig_ stays set.
            this["SessionCleanupIntervalInMinutes"] = (int)config_["pollingIntervalMinutes"];
            this["SessionCleanupTimeoutInMinutes"] = (int)dbConfig_["DataTunnelSessionTimeoutMinutes"];
            this["MaxInlineBufferSize"] = (int)dbConfig_["dataTunnelServerLargeDataThresholdBytes"];
            this["UseBITS"] = (bool)dbConfig_["UseBITS"];
            this["policyDataSource"] = policyDataSource;
            // The same data source serves both policies and definition revisions.
            this["defRevsDataSource"] = policyDataSource;
            this["definitionsCacheInvalidator"] = cacheInvalidator_;
            this["cachedDefinitionsPath"] = cachedDefinitionsRootPath;
            
            // Stored as whatever object the DB configuration holds, with no cast.
            this["policySymKey"] = dbConfig_["policySymKey"];
            }
            finally
            {
                ReleaseModificationLock();
            }
            // Reached only after every item is set, so a partial rebuild never counts as done.
            rebuildConfig_ = false;
            tracer_.Info("Configuration renewal completed successfully");
        }

        protected override void MessageBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args)
        {
            if (messageName == "localServiceStarted")
            {
                tracer_.Info("Detected LocalService restart");
                rebuildConfig_ = true;
                return;
            }
            // Handled without a rebuild: every data source registered on the invalidator is told
            // to drop its cached definitions.
            if (messageName == "definitionContentsChanged")
            {
                tracer_.Info("Invalidate all definition related caches.");
                cacheInvalidator_.FireInvalidateAllDefinitions();
                return;
            }
            if (messageName == "invalidateNonConsecutiveDeltas")
            {
                tracer_.Info("Cache maintenance is going to execute.");
                // The argument must be a TimeSpan or the cast throws.
                TimeSpan cacheLivingPersiod = (TimeSpan)args;
                cacheInvalidator_.FireCacheMaintenanceNeeded(cacheLivingPersiod);
                return;
            }
        }

        private void SetRootPathPermissions_(string rootPath)
        {
            try
            {
                // Grants the identity this process runs under full control of the virtual root,
                // through the local service.
                localServiceUtilizer_.SetDirectoryAccess(
                    rootPath,
                    WindowsIdentity.GetCurrent().User.ToString(),
                    FileSystemRights.FullControl,
                    AccessControlType.Allow);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Error setting virtual root path permissions: {0}", rootPath);
            }
        }
    }
}
