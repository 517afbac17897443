/*
 * Builds and publishes the settings the data tunnel web service reads, keeping them in step with
 * the database configuration and with restarts of the local service. The base
 * WebServiceConfiguration runs the update cycle and calls Update_. The first call registers the
 * callback channel and creates the tracer, the pooled DB manager factory and the local service
 * publisher. Every call then checks the rebuildConfig_ flag, which is set by the first update, by
 * a change in the local service start time, or by a "localServiceStarted" broadcast. A rebuild
 * recreates the DB configuration, the repository manager and the RSA provider, then writes every
 * published item under the modification lock. The indexer reads three items straight from the
 * current DB configuration.
 */
namespace Caltavex
{
	using System;
	using System.IO;
	using System.Security.Cryptography;

	using Caltavex;
	using Caltavex.Utils.Config;
	using Caltavex.Utils.Remoting;
	using Caltavex.Utils.Trace;
	using Caltavex.Utils.DB;
	using Caltavex.Utils.Async;
	using Caltavex.Utils.WinOS;
	using Caltavex.Utils.Broadcast;
	using Caltavex.Utils.Exceptions;
	using Caltavex.Backend.Server;
	using Caltavex.Common;
	using Caltavex.Common.Events;
	using Caltavex.Backend.Server.Events;
	using Caltavex.Common.Mail;
	using Caltavex.Common.Authentication;
	using Caltavex.Backend.Server.Authentication;
	using Caltavex.Utils.Resources;
	using Caltavex.Common.Secrets;
	using Caltavex.Backend.Server.Secrets;
	using Caltavex.Backend.Server.Domain;

	public class EventSinkDataTunnelConfiguration : WebServiceConfiguration
	{
        private Tracer eventSinkDataTunnelTracer_ = null;

        private IConfiguration dbConfig_ = null;
        private IDBManagerFactory dbManagerFactory_ = null;
        private FileShadowingRepositoryManager repositoryManager_ = null;
        /// <summary>
        /// Compared with the publisher's StartTime on every update. Any new value marks the
        /// configuration for a rebuild.
        /// </summary>
        private DateTime localServiceStartTime_ = DateTime.MinValue;
        private RSACryptoServiceProvider eventsCryptoProvider_ = null;
        /// <summary>
        /// Starts as true so the first update always builds. It is cleared only at the end of a
        /// successful rebuild.
        /// </summary>
        private bool rebuildConfig_ = true;


		public EventSinkDataTunnelConfiguration() :
			base("eventSinkDataTunnel")
		{
			// Starts the base class update cycle, which calls Update_. fallbackUpdateInterval_ is
			// inherited from the base class.
			base.StartUpdating(fallbackUpdateInterval_);
		}

		public override object this[string itemName]
		{
			get
			{
				// While the base class holds a configuration error, every item read throws
				// SOperationAbortedException instead of returning stale values.
				if (configError_ != null)
				{
					throw new SOperationAbortedException(configError_);
				}

				// These three items are read from dbConfig_ on each access under their database
				// names. For example, "MaxInlineBufferSize" maps to
				// "dataTunnelServerLargeDataThresholdBytes", so readers get the current database
				// value rather than the one stored during the last rebuild.
				if (itemName == "MaxInlineBufferSize")
				{
					return dbConfig_["dataTunnelServerLargeDataThresholdBytes"];
				}
                else if (itemName == "SessionCleanupTimeoutInMinutes")
                {
                   return  dbConfig_["DataTunnelSessionTimeoutMinutes"];
                }
                else if (itemName == "UseBITS")
                {
                  return  dbConfig_["UseBITS"];
                }
				else
				{
					return base[itemName];
				}
			}
		}

		//Dispose


		public override void Dispose()
		{
            // dbConfig_ is set to null after disposal, so a second Dispose does not dispose it
            // again.
            if (dbConfig_ != null)
            {
                dbConfig_.Dispose();
                dbConfig_ = null;
            }
            base.Dispose();
		}

		
		// service config callback

		protected override void Update_(bool firstUpdate)
		{
			this.tracer_.Debug("Starting update of EventSink DataTunnel configuraton");
					
			if (firstUpdate)
			{
                // work around for RSAProvider key reading bug in machine level
                RSACryptoServiceProvider.UseMachineKeyStore = true;

                // The callback channel is registered only on the first update, using the port from
                // the local configuration.
                int decryptorPort = (int)config_["callbackPort"];
                ServerRemotingUtils.RegisterPublisherClientChannel(tracer_, decryptorPort);
                // This clone is later published as the "tracer" item for the web service.
                eventSinkDataTunnelTracer_ = tracer_.Clone(typeof(EventSinkDataTunnelWebServer).Name);
                tracer_.Info("Successfully created tracers");
                this.dbManagerFactory_ = (IDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap();
                localServicePublisher_ = ServerRemotingUtils.GetLocalServicePublisher(tracer_);
                this.rebuildConfig_ = true;
			}

            // localServicePublisher_ is assigned only when firstUpdate is true, so the first call
            // must be a first update. For example, a StartTime that moves from T1 to T2 logs a
            // restart and forces a rebuild.
            DateTime localServiceStartTime = this.localServicePublisher_.StartTime;
           
            if (localServiceStartTime != this.localServiceStartTime_)
            {
                tracer_.Info("Detected local service restart at {0}", localServiceStartTime.ToString());
                this.localServiceStartTime_ = localServiceStartTime;
                this.rebuildConfig_ = true;
            }
			
            // Without a first update, a restart or a broadcast, the previously published values
            // stay in place.
            if (!this.rebuildConfig_)
			{
				this.tracer_.Debug("Retaining previous configuration");
				return;
			}

            tracer_.Info("Renewing configuration...");

            // The old DB configuration is disposed before a new one replaces it.
            if (dbConfig_ != null)
            {
                dbConfig_.Dispose();
                dbConfig_ = null;
            }
            
            DBManager dbManager = ServerConfigurationUtils.GetDBManager(tracer_.Clone("serverconfig " + typeof(DBManager).Name)).Unwrap() as DBManager;      
			this.tracer_.Info("Successfully created DB manager");

            // Subscribes to four broadcast names, but MessageBroadcastHandler_ acts only on
            // "localServiceStarted".
            SetMessageBrodcastClient_(new string[] { "localServiceStarted", "dbConfigUpdated", "licenseChanged", "servedClientsFlushed" });
            try
            {
                this.dbConfig_ = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbManager, messageBroadcasterClient_).Unwrap();
                // Whenever the DB configuration reports a change, the repository manager is set up
                // again from it.
                dbConfig_.OnConfigurationChange += new ConfigurationChangeHandler(this.UpdateFileRepositoryManager_);
                this.tracer_.Info("Successfully created DB configuration");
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

                // Rethrowing leaves rebuildConfig_ true, so the next update tries the whole
                // rebuild again.
                throw;
            }

            // A new repository manager is created on every rebuild, and
            // UpdateFileRepositoryManager_ then sets it up.
            this.repositoryManager_ = ServerConfigurationUtils.GetFileRepositoryManager(tracer_.Clone(typeof(FileShadowingRepositoryManager).Name));
            
            string rsaConfig = (string)dbConfig_["eventsRsaConfig"];

            this.eventsCryptoProvider_ = new RSACryptoServiceProvider();
            // The key pair comes from the "eventsRsaConfig" XML string and is published below as
            // "evnetsRSAProvider", with the key spelled as it is.
            this.eventsCryptoProvider_.FromXmlString(rsaConfig);

            // Called directly so the new repository manager is set up now, not only when the DB
            // configuration next changes.
            UpdateFileRepositoryManager_();

            DBDomainManagerDataSource dbDomainManagerDataSource = new DBDomainManagerDataSource(ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap() as IDBManagerFactory, null);

            // accessed by DataTunnelWebservice (in web config )
            string dataTunnelVirtualRoot = (string)config_["dataTunnelVirtualRoot"];
            // A relative root is resolved against the AppDomain's base directory. Because
            // Path.Combine returns its second argument when that argument is rooted, an absolute
            // temp or large-file repository path below is used as is rather than placed under the
            // root.
            if (!Path.IsPathRooted(dataTunnelVirtualRoot))
            {
                dataTunnelVirtualRoot = Path.Combine(System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase, dataTunnelVirtualRoot);
            }

            string baseTempReposPath = (string)config_["tempFilesRepositoryPath"];
            string tempReposPath = Path.Combine(dataTunnelVirtualRoot, baseTempReposPath);

            string baseLargeReposPath = (string)config_["largeFilesRepositoryPath"];
            string largeReposPath = Path.Combine(dataTunnelVirtualRoot, baseLargeReposPath);

            // replace the web config from service config
            this.AcquireModificationLock();
            // Every item is written while the modification lock is held. If a cast throws, the
            // finally block still releases the lock and the flag stays set for a retry.
            try
            {
                this["tracer"] = eventSinkDataTunnelTracer_;
                this["dataTunnelVirtualRoot"] = dataTunnelVirtualRoot;
                this["largeReposPath"] = largeReposPath;
                this["SessionCleanupIntervalInMinutes"] = (int)config_["pollingIntervalMinutes"];
                this["SessionCleanupTimeoutInMinutes"] = (int)dbConfig_["DataTunnelSessionTimeoutMinutes"];
                this["UseBITS"] = (bool)dbConfig_["UseBITS"];
                this["MaxInlineBufferSize"] = (int)dbConfig_["dataTunnelServerLargeDataThresholdBytes"];
                this["tempReposPath"] = tempReposPath;
                this["dbManagerFactory"] = dbManagerFactory_;
                this["fileRepositoryManager"] = repositoryManager_;
                this["evnetsRSAProvider"] = eventsCryptoProvider_;

                // The override item is published only when the local configuration has it.
                if (config_.HasItem("overrideWebServiceBehavior"))
                {
                    this["overrideWebServiceBehavior"] = config_["overrideWebServiceBehavior"];
                }


				
			}
            finally
            {
                this.ReleaseModificationLock();
            }

            // Cleared only after every item has been written, so any earlier failure leads to a
            // full rebuild on the next update.
            rebuildConfig_ = false;
            this.tracer_.Info("Configuration renewal completed successfully");
		}


        /// <summary>
        /// Used both for the first setup after a rebuild and as the dbConfig_ change handler.
        /// </summary>
        private void UpdateFileRepositoryManager_()
        {
            ServerConfigurationUtils.InitilizeRepositoryManager(tracer_, repositoryManager_, dbConfig_);
        }

        // overridables

        protected override string WebServiceName_
        {
            get
            {
                return typeof(EventSinkWebService).Name;
            }
        }

        /// <summary>
        /// Only "localServiceStarted" sets the flag, and the rebuild itself happens in the next
        /// Update_. The other subscribed messages are ignored here.
        /// </summary>
        protected override void MessageBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args)
        {
            if (messageName == "localServiceStarted")
            {
                tracer_.Info("Detected LocalService restart");
                rebuildConfig_ = true;                
            }
        }


	
	}

}
