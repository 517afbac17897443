/*
 * Builds and periodically renews the OTP web service's configuration items: the tracer, OTP
 * manager, DB-backed configuration, authentication manager and machine name transformer. The
 * constructor starts periodic updates. The first Update_ registers the publisher channel and
 * obtains the local service publisher, and later calls reuse them. A rebuild happens only when
 * rebuildConfig_ is set, either by a changed local service start time or by a
 * "localServiceStarted" broadcast, and it runs under the modification lock.
 */
using System;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Broadcast;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Domain;

namespace Caltavex
{
	public class OTPWebServiceConfiguration : WebServiceConfiguration
	{
		/// <summary>
		/// Cloned once on the first update and stored as the "Tracer" item on every rebuild.
		/// </summary>
		private Tracer webServiceTracer_ = null;
		/// <summary>
		/// DB configuration owned by this object; it is disposed before each replacement and in
		/// Dispose.
		/// </summary>
		private IConfiguration dbConfig_ = null;
		/// <summary>
		/// Starts at MinValue, so the first real start time read from the publisher is treated as a
		/// restart and recorded.
		/// </summary>
		private DateTime localServiceStartTime_ = DateTime.MinValue;
		/// <summary>
		/// Starts true so the first update builds everything, and is cleared only after a rebuild
		/// completes.
		/// </summary>
		private bool rebuildConfig_ = true;

		public OTPWebServiceConfiguration()
			: base("otpWebService")
		{

			//Set update upon fallback
			StartUpdating(fallbackUpdateInterval_);
		}

		public override object this[string itemName]
		{
			get
			{
				// While configError_ is set, every item lookup fails, including connectionsLimit.
				if (configError_ != null)
					throw new SOperationAbortedException(configError_, Errors.ERR_INCONSISTENT_SITE_CONFIG);

				// connectionsLimit is read straight from config_ instead of going through the base
				// indexer.
				if (itemName == "connectionsLimit")
					return config_["connectionsLimit"];
				else
					return base[itemName];
			}
		}

		public override void Dispose()
		{
			// Null if no rebuild has run, or if the last rebuild failed after the old
			// configuration was released.
			if (dbConfig_ != null)
			{	
				dbConfig_.Dispose();
			}

			base.Dispose();
		}

		protected override void Update_(bool firstUpdate)
		{
			tracer_.Info("Starting update of OTP web-service configuration");

			if (firstUpdate)
			{
				//Register publisher client (for licensingUpdated messages)
				int callbackPort = (int)config_["callbackPort"];
				ServerRemotingUtils.RegisterPublisherClientChannel(tracer_, callbackPort);

				//Get a tracer to be used for OTPWebServiceLogic
				webServiceTracer_ = tracer_.Clone(typeof(Backend.Server.OTP.OTPWebServiceLogic).Name);

				//Get LocalService publisher
				localServicePublisher_ = ServerRemotingUtils.GetLocalServicePublisher(tracer_);
			}

			// A restart is detected by comparing start times, so a rebuild happens even when no
			// broadcast arrived.
			DateTime localServiceStartTime = localServicePublisher_.StartTime;
			if (localServiceStartTime != localServiceStartTime_)
			{
				tracer_.Info("Detected local service restart at {0}", localServiceStartTime.ToString());

				localServiceStartTime_ = localServiceStartTime;
				rebuildConfig_ = true;
			}

			if (!rebuildConfig_)
			{
				tracer_.Info("Retaining previous configuration");
				return;
			}
			tracer_.Info("Renewing configuration...");
			
			///Handle arrival of broadcast messages during the following critical section
			SetMessageBrodcastClient_("licenseChanged",
				"localServiceStarted",
				"servedClientsFlushed");

			AcquireModificationLock(); //---> Start of critical section
			try
			{

			////////////////////////////////////////////////////////////
			//Update configuration
			this["Tracer"] = webServiceTracer_;
			DBDomainManagerDataSource dbDataSource = new DBDomainManagerDataSource(ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap() as IDBManagerFactory, null);
			this["OTPManager"] = new Backend.Server.Domain.OTPManager(tracer_.Clone(typeof(Backend.Server.Domain.OTPManager).Name), dbDataSource);
			ILocalServiceUtilizer localServiceUtilizer = localServicePublisher_.Utilizer.Unwrap() as ILocalServiceUtilizer;
			DBManager dbManager = ServerConfigurationUtils.GetDBManager(tracer_.Clone("serverconfig " + typeof(DBManager).Name)).Unwrap() as DBManager;
			// The old configuration is disposed and nulled first, so a failure below leaves null
			// rather than a disposed object.
			if (dbConfig_ != null)
			{
				dbConfig_.Dispose();
				dbConfig_ = null;
			}
			try
			{
				dbConfig_ = ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbManager, messageBroadcasterClient_).Unwrap() as IConfiguration;
				tracer_.Info("DB configuration obtained successfully.");
			}
			catch (Exception dbConfigErr)
			{
				tracer_.Error(dbConfigErr, "Error creating DB configuration");
				//Clean-up dbManager
				try
				{
					// The DBManager is disposed only on failure; on success it stays in use by the
					// new DB configuration.
					dbManager.Dispose();
				}
				catch
				{
					tracer_.Error(dbConfigErr, "Error while disposing DBManager");
				}
				// Rethrown after the DBManager is disposed; the modification lock taken above is
				// released by the enclosing finally block.
				throw;
			}
			ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);

			//Init. Authentication Manager
			this["AuthenticationManager"] = new AuthenticationManagerFactoryConfig(true, tracer_, dbConfig_, localServiceUtilizer, messageBroadcasterClient_).GetAuthenticationManager();

			tracer_.Info("Authentication Manager initialized successfully");

			this["MachineNameTransformer"] = WebServiceUtils.GetNameTransformerFromConfiguration("machineNameTransformerConfiguration", dbConfig_);
			
			if (config_.HasItem("overrideWebServiceBehavior"))
			{
				this["overrideWebServiceBehavior"] = config_["overrideWebServiceBehavior"];
			}
			////////////////////////////////////////////////////////////

			}
			finally
			{
				ReleaseModificationLock(); //<--- End of critical section
			}
			// Reached only when no exception escaped, so a failed rebuild leaves the flag true and
			// the next update tries again.
			rebuildConfig_ = false;

			tracer_.Info("Configuration renewal completed successfully");
		}

		protected override string WebServiceName_
		{
			get
			{
				return typeof(Backend.Server.OTP.OTPWebService).Name;
			}
		}

		protected override void MessageBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args)
		{
			// Other broadcast messages are ignored here; the next Update_ performs the actual
			// rebuild.
			if (messageName == "localServiceStarted")
			{
				tracer_.Info("Detected LocalService restart");

				rebuildConfig_ = true;
			}
		}
	}
}
