/*
 * Builds the objects the secret web service reads by name and keeps them current across local
 * service restarts. The constructor starts periodic updates. Each Update_ reads the local service
 * publisher's start time and rebuilds only on the first run or after a restart. A rebuild opens a
 * fresh DB configuration, then creates the authentication manager, data source, domain resolver
 * and SecretManager, disposing the earlier instances. Each item is published under the
 * modification lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;

using Caltavex; // Because of the system namespace "Caltavex" in lower case...
using Caltavex.Utils; // Because of the system namespace "Caltavex" in lower case...
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.DB;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Exceptions;
using Caltavex.Common;
using Caltavex.Common.Authentication;

using Caltavex.Backend.Console;
using Caltavex.Common.Secrets;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Domain;

namespace Caltavex
{
	public class SecretWebServiceConfiguration : WebServiceConfiguration
	{
		IConfiguration dbConfig_;
		Tracer webServiceTracer_;
		/// <summary>
		/// MinValue here, together with the true flag below, makes the first update rebuild
		/// whatever start time it reads.
		/// </summary>
		DateTime localServiceStartTime_ = DateTime.MinValue;
		bool rebuildConfig_ = true;
		ILocalServiceUtilizer localServiceUtilizer_;
		IAuthenticationManager authenticationMng_;
		Backend.Server.Secrets.SecretManager secretMgr_;
		ISecretDS secretDS_;
		Common.Domain.IDomainObjectResolver domainResolver_;
		
		public SecretWebServiceConfiguration() : base("secretWebService")
		{
			StartUpdating(fallbackUpdateInterval_);
		}

		/// <summary>
		/// The secret data source and DB configuration are disposed before the base cleanup.
		/// </summary>
		public override void Dispose()
		{
			if (secretDS_ != null)
				secretDS_.Dispose();

			if (dbConfig_ != null)
				dbConfig_.Dispose();

			base.Dispose ();
		}

		protected override string WebServiceName_ { get { return typeof(Backend.Server.Secrets.SecretWebService).Name; } }

		protected override void Update_(bool firstUpdate)
		{
			tracer_.Debug("Starting update of Secret web-service configuration");
			int callbackPort;
			// One-time setup: a callback channel on the configured port, a tracer clone for the
			// service logic, and the publisher lookup. Later updates reuse these.
			if(firstUpdate)
			{ //set one time stuff
				callbackPort = (int)config_["callbackPort"]; 
				// Register the client channel for the message broadcasting receiver
				ServerRemotingUtils.RegisterPublisherClientChannel(tracer_, callbackPort);
				webServiceTracer_ = tracer_.Clone(typeof(Backend.Server.Secrets.SecretWebServiceLogic).Name);
				localServicePublisher_ = ServerRemotingUtils.GetLocalServicePublisher(tracer_);
			}

			//While keeping the same client references, handle local service restart
			DateTime nowStartTime = localServicePublisher_.StartTime;
			// A changed start time marks the cached utilizer and configuration as stale.
			if(nowStartTime != localServiceStartTime_) // Local service has been restarted
			{
				tracer_.Info("Detected local service restart at {0}",nowStartTime.ToString());
				localServiceStartTime_ = nowStartTime;
				rebuildConfig_ = true;
			}
			if(!rebuildConfig_)
			{ //reuse previous configuration (web service is only restarted)
				tracer_.Debug("Retaining previous configuration");
				return;
			}

			//Get local service utilizer proxy
			localServiceUtilizer_ = (ILocalServiceUtilizer)localServicePublisher_.Utilizer.Unwrap();

			SetMessageBrodcastClient_(new string[] {"dbConfigUpdated"});

			tracer_.Info("Renewing configuration...");
			BuildLayeredConfiguration_();
			// Cleared only after a full rebuild, so if BuildLayeredConfiguration_ throws, the next
			// update tries again.
			rebuildConfig_ = false;
			tracer_.Info("Configuration renewal completed successfully");
		}

		/// <summary>
		/// Each item is written under the base class modification lock, which is released in a
		/// finally even if the assignment throws.
		/// </summary>
		void SetConfigurationData_(string  itemName, object itemData)
		{
			try
			{
				AcquireModificationLock();
				this[itemName] = itemData;
			}
			finally
			{
				ReleaseModificationLock();
			}
		}

		/// <summary>
		/// Reapplies directory provider settings whenever the DB configuration reports a change.
		/// </summary>
		void dbConfig_OnConfigurationChange_()
		{
			ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);
		}

		void BuildLayeredConfiguration_()
		{
			tracer_.Info("Local configuration updated successfully");
			SetConfigurationData_("Tracer", webServiceTracer_);

			DBManager factory = ServerConfigurationUtils.GetDBManager(
				tracer_.Clone("serverconfig " + typeof(DBManager).Name)).Unwrap() as DBManager;

			// The previous DB configuration is disposed before a new one replaces it.
			if (dbConfig_ != null)
			{ // We were previously instantiated
				dbConfig_.Dispose();
				dbConfig_ = null;
			}
			try
			{
				// Note: The following object is disposed on the CAOBase.Dispose
				dbConfig_ =	ServerConfigurationUtils.GetDBServerConfiguration( 
					tracer_.Clone("serverconfig"), 
					factory,
					messageBroadcasterClient_).Unwrap() as IConfiguration;

				// Use load balncer if there is a need
				dbConfig_.OnConfigurationChange += new ConfigurationChangeHandler(dbConfig_OnConfigurationChange_);

				tracer_.Info("DB configuration obtained successfully.");
			}
			catch (Exception e)
			{
				// When the DB configuration cannot be built, the new DBManager is disposed and the
				// original exception is rethrown; an error while disposing is only logged.
				tracer_.Error(e, "Error creating DB configuration");
				try
				{
					factory.Dispose();
				}
				catch{tracer_.Error(e, "Error while disposing DBManager"); }

				throw;
			}

			AuthenticationManagerFactoryConfig config = new AuthenticationManagerFactoryConfig(true, tracer_,
												dbConfig_, localServiceUtilizer_, messageBroadcasterClient_);
			authenticationMng_ = config.GetAuthenticationManager();
			tracer_.Info("Authentication Manager initialized successfully");

			SetConfigurationData_("AuthenticationManager", authenticationMng_);
			SetConfigurationData_("MachineNameTransformer", WebServiceUtils.GetNameTransformerFromConfiguration("machineNameTransformerConfiguration", dbConfig_));

			// The old data source and resolver are disposed before their replacements are built
			// from the new DB configuration.
			if(secretDS_ != null){
				secretDS_.Dispose();
				secretDS_ = null;
			}
			if(domainResolver_ != null){
				domainResolver_.Dispose();
				domainResolver_ = null;
			}

			// generate the data source
			secretDS_ = ServerUtils.GenerateSecretDataSource(tracer_, dbConfig_);
			// create the DirectoryProviders used in the domain resolvers
			ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);

			//create Computer domain resolver, to enable rights by domains
			DBDomainManagerDataSource ds = new DBDomainManagerDataSource(
				ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap() as IDBManagerFactory,null);
			domainResolver_ = new CachingDomainObjectResolver(tracer_, ds);

			// Prepare the configuration for the plugin data source.
			IDictionary<string, object> parameters = ServerUtils.GenerateSecretPluginConfig(
				tracer_,
				(string)dbConfig_["eventsRsaConfig"], // reuse this one for convenience. The key-file is compatible.
				100);

			// Find creat all exisiting plugin classes
			secretMgr_ = new Backend.Server.Secrets.SecretManager(ServerUtils.CreateSecretPluginManager(secretDS_, parameters), domainResolver_);

			tracer_.Info("Secret Manager initilized successfully");
			// Published last, after every object it depends on exists.
			SetConfigurationData_("SecretManager", secretMgr_);
		}


		/// <summary>
		/// Broadcast messages are not acted on here; DB configuration changes arrive through the
		/// OnConfigurationChange handler.
		/// </summary>
		protected override void MessageBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args)
		{
		}

	}


}
