/*
 * Keeps the policy web service's configuration as a stack of layers. The first layer is an
 * in-memory local layer that this class writes. The next two are a policy configuration and a DB
 * server configuration, both loaded from the database, and the last is the base configuration. The
 * first update creates the data sources, the agent activator and the local layer. Each later
 * update that finds rebuildConfig_ set reloads the DB layer, culture and resources, rebuilds the
 * layered view and rewrites the global and base agent policy bodies. Broadcast messages either
 * mark the configuration for rebuild or invalidate caches and refresh licensing, global settings
 * and cluster data in place.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Globalization;
using System.Reflection;
using System.IO;

using Caltavex.Utils.Trace;

using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Publishing;
using Caltavex.Common.Cluster;

using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Policy.Publishing;
using Caltavex.Backend.Console.Policy;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Domain;
using Caltavex.Protector.Admin.App.ManagementServer;


namespace Caltavex
{
	public class PolicyWebServiceConfiguration : WebServiceConfiguration
	{
		/// <summary>
		/// Set by UpdateCultureInfo_ and handed to the downgrade sinks when the publish chains are
		/// built.
		/// </summary>
		private ResourceManager resourceManager_;
		/// <summary>
		/// Also marks whether the publish chains exist, since BuildLayeredConfiguration_ builds
		/// them only while this is null.
		/// </summary>
		private EncryptionSink encryptionSink_;
		/// <summary>
		/// In-memory layer created on the first update; it holds the objects and policy bodies this
		/// class stores and receives every value set through the indexer.
		/// </summary>
		private IConfiguration localConfig_;
		private IConfiguration policyConfig_;
		private IConfiguration dbConfig_;
		/// <summary>
		/// Read-only view over the local, policy, DB and base layers, replaced by each
		/// BuildLayeredConfiguration_; it is null until the first build.
		/// </summary>
		private IConfiguration layeredConfig_;
		private Tracer webServiceTracer_;
		/// <summary>
		/// Created on the first layered build and emptied, not replaced, when a domainSyncDone
		/// message arrives.
		/// </summary>
		private CachingDomainObjectResolver domainObjectResolver_;
		private PublishChainProvider chainProvider_;
		private PolicyWebServicePrePublishSink prePublish_;
		private AgentActivator agentActivator_;
		private IPolicyDataSource policyDataSource_;
		private IPolicyServerDataSource policyAssocDataSource_;
		private ExplicitCacheInvalidator cacheInvalidator_;
		private ILocalServiceUtilizer localServiceUtilizer_;
		private IDomainManagerDataSource domainManagerDataSource_;
		private AuthenticationManagerFactoryConfig authenticationMngConfig_;

		public PolicyWebServiceConfiguration()
			: base("policyWebService")
		{
			// fallbackUpdateInterval_ is a member of the base class; this constructor adds no
			// setup of its own beyond the base name and this call.
			StartUpdating(fallbackUpdateInterval_);
		}
		
		/// <summary>
		/// Start time of the local service as seen by the last update; a different value on a later
		/// update is treated as a restart.
		/// </summary>
		private DateTime localServiceStartTime_ = DateTime.MinValue;
		/// <summary>
		/// Set by a restart or a localServiceStarted message and cleared at the end of a successful
		/// Update_; while false, Update_ keeps the current configuration.
		/// </summary>
		private bool rebuildConfig_ = true;
		/// <summary>
		/// When set, Update_ fetches a new utilizer from the local service publisher before
		/// rebuilding.
		/// </summary>
		private bool renewUtilizer_ = true;
		
	    #region Base Class Overrides

		/// <summary>
		/// Reads go through the layered view, so they need a completed first build.
		/// </summary>
		public override bool HasItem(string itemName)
		{
			return layeredConfig_.HasItem(itemName);
		}

		public override object this[string itemName]
		{
			get
			{
				return layeredConfig_[itemName];
			}
			// Writes go only to the local layer, which is one of the layers the getter reads
			// through.
			set
			{
				localConfig_[itemName] = value;
			}
		}

		/// <summary>
		/// The modification lock is that of the local layer, the only layer this class writes.
		/// </summary>
		public override bool AcquireModificationLock()
		{
			return localConfig_.AcquireModificationLock();
		}

		public override void ReleaseModificationLock()
		{
			localConfig_.ReleaseModificationLock();
		}

		public override System.Collections.ICollection ItemNames
		{
			get
			{
				return layeredConfig_.ItemNames;
			}
		}

		/// <summary>
		/// Each part is checked for null because updates may not have created it; exceptions from
		/// the encryption sink are dropped so that base.Dispose still runs.
		/// </summary>
		public override void Dispose()
		{
			if (localConfig_ != null)
				localConfig_.Dispose();
			if (dbConfig_ != null)
				dbConfig_.Dispose();
			if (policyConfig_ != null)
				policyConfig_.Dispose();
			if (domainObjectResolver_ != null)
				domainObjectResolver_.Dispose();
			if (policyDataSource_ != null)
				policyDataSource_.Dispose();
			if (encryptionSink_ != null)
			{
				try { encryptionSink_.Dispose(); }
				catch {}
			}
			base.Dispose();
		}

		#endregion
		
		protected override string WebServiceName_
		{
			get
			{
				return typeof(PolicyWebService).Name;
			}
		}

		/// <summary>
		/// Order matters: the DB layer must exist before the culture is read from it, and the
		/// resource manager and DB keys must exist before BuildLayeredConfiguration_ builds the
		/// publish chains. The policy bodies are written last, under the local layer's lock.
		/// </summary>
		protected override void Update_(bool firstUpdate)
		{
			IDBManagerFactory factory = ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap() as IDBManagerFactory;

			tracer_.Info("Starting update of PolicyWebService configuration");

			if (firstUpdate)
			{
				PerformFirstUpdateInitializations_(factory);
				// The first-update initializations have just fetched a utilizer, so no renewal is
				// requested here.
				renewUtilizer_ = false;
			}

			DateTime localServiceCurrentStartTime = localServicePublisher_.StartTime;
			// On the first call the stored time is DateTime.MinValue, so any real start time
			// counts as a restart and is recorded.
			if (localServiceCurrentStartTime != localServiceStartTime_)
			{
				tracer_.Info("Detected local service restart at {0}", localServiceCurrentStartTime.ToString());
				localServiceStartTime_ = localServiceCurrentStartTime;
				//Reload everything
				rebuildConfig_ = true;
				renewUtilizer_ = true;
			}
			
			// The rebuild runs only if a restart, a localServiceStarted message or the initial
			// true value asked for one.
			if (!rebuildConfig_)
			{
				tracer_.Info("Retaining previous configuration");
				return;
			}

			// The list covers every message that MessageBroadcastHandler_ has a branch for, plus
			// dbConfigUpdated and policyConfigUpdated, which it has no branch for.
			SetMessageBrodcastClient_(new string[] {
				"localServiceStarted",
				"licenseChanged",
				"dbConfigUpdated",
				"domainSyncDone",
				"servedClientsFlushed",
				"clusterNodesUpdated",
				"policyConfigUpdated",
				"globalPolicyChanged",
				"invalidateAllPoliciesEncodings",
				"invalidateSpecificPolicyEncoding",
				"invalidatePoliciesMetadata",
				"invalidatePoliciesAssociations",
				"definitionContentsChanged" });
			
			if (renewUtilizer_)
				localServiceUtilizer_ = localServicePublisher_.Utilizer.Unwrap() as ILocalServiceUtilizer;

			SetDBConfig_();
			
			UpdateCultureInfo_();
			
			BuildLayeredConfiguration_();

			// The lock result is kept so that only a lock actually taken is released.
			bool locked = localConfig_.AcquireModificationLock();
			try
			{
				SetGlobalPolicyBody_();
				SetBaseAgentPolicy_();
			}
			finally
			{
				if (locked)
					localConfig_.ReleaseModificationLock();
			}
			// Reached only when every step succeeded; an exception leaves both flags set, so the
			// next update retries the full rebuild.
			rebuildConfig_ = false;
			renewUtilizer_ = false;
		}
		
		void SetGlobalPolicyBody_()
		{
			// Keeps only the "$$$settings" body of the reserved global policy, as text, under
			// globalPolicyBody; callers hold the local lock.
			DlpPolicy globalSettings = policyDataSource_.GetPolicy(ReservedPolicyIds.ReservedIds.GlobalPolicyId, false, true);
			localConfig_["globalPolicyBody"] = globalSettings.GetBody("$$$settings").ToString();

		}

		void SetBaseAgentPolicy_()
		{
			// Same pattern for the reserved base agent configuration policy and its
			// "$$$agentprotector" body.
			DlpPolicy baseAgentConfigPolicy = policyDataSource_.GetPolicy(ReservedPolicyIds.ReservedIds.BaseAgentConfigurationId, false, true);
			localConfig_["baseAgentPolicyBody"] = baseAgentConfigPolicy.GetBody("$$$agentprotector").ToString();
		}
		
		/// <summary>
		/// Also subscribed to DB configuration changes, so culture and resources follow each change
		/// of cultureName. CreateSpecificCulture turns a neutral name into a specific one, for
		/// example "en" into "en-US". The server assembly is loaded from the bin directory for
		/// localization before the resource manager is opened.
		/// </summary>
		void UpdateCultureInfo_()
        {
            string cultureName = (string)dbConfig_["cultureName"];
            CultureInfo cultureInfo =  CultureInfo.CreateSpecificCulture(cultureName);
            ServerConfigurationUtils.ConfigureLocalizationUtils(tracer_, Assembly.LoadFrom(Path.Combine(ManagementServerConstants.BinDirectory, "Caltavex.Backend.Server.dll")));
            LocalizationUtils.CultureInfo = cultureInfo;
            LocalizationUtils.FireDefaultConfigurationChanged();
            tracer_.Info("base name is {0}", "Backend.Server.Strings");
            resourceManager_ = LocalizationUtils.OpenResource("Backend.Server.Strings");
        }

		///<summary>This method is invoked on the first update and handles the parts of
		///the configuration that only need to updated once.
		///</summary>
		public void PerformFirstUpdateInitializations_(IDBManagerFactory factory)
		{
			// callbackPort comes from the base configuration; the publisher client channel is
			// registered before the publisher and its utilizer are fetched.
			int callbackPort = (int)config_["callbackPort"];
			ServerRemotingUtils.RegisterPublisherClientChannel(tracer_, callbackPort);
			localServicePublisher_ = ServerRemotingUtils.GetLocalServicePublisher(tracer_);
			localServiceUtilizer_ = localServicePublisher_.Utilizer.Unwrap() as ILocalServiceUtilizer;
            
			tracer_.Info("Initialized tracer and publishers successfully");

			// Separate tracer named after the web service logic, stored in the local layer under
			// "tracer".
			webServiceTracer_ = tracer_.Clone(typeof(PolicyWebServiceLogic).Name);
			
			cacheInvalidator_ = new ExplicitCacheInvalidator();
            // Created before SetAgentActivator_, which passes it to the activator together with
            // the utilizer's licensing info.
            domainManagerDataSource_ = new DBDomainManagerDataSource(factory, null);
            SetAgentActivator_();
			SetPolicyDataSource_(factory);
			SetPolicyAssocDataSource_(factory);
            // Runs last because it stores the objects built above into the new local layer.
            SetStaticLocalConfiguration_();
		}

		void SetStaticLocalConfiguration_()
		{
			// Creates the local layer; later writes through the indexer and the Set..._ methods
			// land in this object.
			localConfig_ = new ReadWriteMemoryConfiguration();
			localConfig_.AcquireModificationLock();
			try
			{
				localConfig_["tracer"] = webServiceTracer_;
				localConfig_["policyDataSource"] = policyDataSource_;
				localConfig_["policyAssocDataSource"] = policyAssocDataSource_;
				localConfig_["cacheInvalidator"] =  cacheInvalidator_;
				localConfig_["AgentActivator"] = agentActivator_;
				localConfig_["DomainManagerDataSource"] = domainManagerDataSource_;
			}
			finally
			{
				localConfig_.ReleaseModificationLock();
			}
		}
		
		void SetPolicyPublishSinkList_()
		{
			// The symmetric and RSA keys come from the DB layer, so SetDBConfig_ must have run
			// first.
			string supportedHostNames = ServerConfigurationUtils.SupportedHostNamesPattern;
			string symKey = (string)dbConfig_["policySymKey"];
			string rsaKey = (string)dbConfig_["policyRsaConfig"];

			prePublish_ = new PolicyWebServicePrePublishSink(tracer_.Clone(typeof(PolicyWebServicePrePublishSink)),
			                                                 localServiceUtilizer_,
			                                                 supportedHostNames);

			IPolicyCryptoService cryptoService = new PolicyCryptoService();
			cryptoService.SetEncryptionKey(symKey);
			cryptoService.SetSignatureKey(rsaKey);

			//in insecure mode we support legacy agents with legacy policy encryption - we encrypt policies using both regular and legacy encryption
			IPolicyCryptoService legacyCryptoService = null;
			// Convert.ToBoolean gives false for a null value, so the legacy service is added
			// unless forceFIPSCompliance is set to true.
			if (!Convert.ToBoolean(dbConfig_["forceFIPSCompliance"]))
			{
				legacyCryptoService = new LegacyPolicyCryptoService();
				legacyCryptoService.SetEncryptionKey(symKey);
				legacyCryptoService.SetSignatureKey(rsaKey);
			}

			// The same encryption sink ends all three sink lists, so every chain uses the same
			// crypto services.
			encryptionSink_ = new EncryptionSink(cryptoService, legacyCryptoService);

			// The protection list uses the downgrade sink with false and adds a translation sink;
			// the other two lists use the downgrade sink with true and a plain-text sink.
			IList<IPublishSink> pushSinks_ProtectionOperations = new List<IPublishSink>();
			pushSinks_ProtectionOperations.Add(prePublish_);
			pushSinks_ProtectionOperations.Add(new DlpDowngradeSink(policyDataSource_, resourceManager_, false));
			pushSinks_ProtectionOperations.Add(new ConfigurationSink(policyDataSource_));
			pushSinks_ProtectionOperations.Add(new TranslationSink(true));
			pushSinks_ProtectionOperations.Add(new EncodingSink(true));
			pushSinks_ProtectionOperations.Add(encryptionSink_);

			IList<IPublishSink> pushSinksAlways = new List<IPublishSink>();
			pushSinksAlways.Add(prePublish_);
			pushSinksAlways.Add(new ConfigurationSink(policyDataSource_));
			pushSinksAlways.Add(new PlainTextSink(policyDataSource_));
			pushSinksAlways.Add(new DlpDowngradeSink(policyDataSource_, resourceManager_, true));
			pushSinksAlways.Add(new EncodingSink(true));
			pushSinksAlways.Add(encryptionSink_);

			// This list has neither the pre-publish nor the configuration sink; it serves the
			// PushAlways chains of the encryptor, inspector, discovery, agent protector and mobile
			// bodies.
			IList<IPublishSink> pushSinksNever = new List<IPublishSink>();
			pushSinksNever.Add(new PlainTextSink(policyDataSource_));
			pushSinksNever.Add(new DlpDowngradeSink(policyDataSource_, resourceManager_, true));
			pushSinksNever.Add(new EncodingSink(true));
			pushSinksNever.Add(encryptionSink_);

			// Chains are keyed by publish type and body name; "$$$protector" has both a Protection
			// and a PushAlways chain, and "$$$settings" shares the PushAlways list of
			// "$$$protector".
			chainProvider_ = new PublishChainProvider();
			chainProvider_.AddChain(PolicyPublishTypes.Protection, "$$$protector", pushSinks_ProtectionOperations);
			chainProvider_.AddChain(PolicyPublishTypes.PushAlways, "$$$protector", pushSinksAlways);
			chainProvider_.AddChain(PolicyPublishTypes.PushAlways, "$$$encryptor", pushSinksNever);
			chainProvider_.AddChain(PolicyPublishTypes.PushAlways, "$$$settings", pushSinksAlways);
			chainProvider_.AddChain(PolicyPublishTypes.PushAlways, "$$$inspector", pushSinksNever);
			chainProvider_.AddChain(PolicyPublishTypes.PushAlways, "$$$discovery", pushSinksNever);
			chainProvider_.AddChain(PolicyPublishTypes.PushAlways, "$$$agentprotector", pushSinksNever);
			chainProvider_.AddChain(PolicyPublishTypes.PushAlways, "$$$mobile", pushSinksNever);

			localConfig_.AcquireModificationLock();
			localConfig_["policyPublishChainProvider"] = chainProvider_;
			localConfig_.ReleaseModificationLock();
		}

		void SetPolicyDataSource_(IDBManagerFactory factory)
		{
			// The DB manager and DB configuration here only serve to read exportImportPlugIns; no
			// broadcaster is passed, and both are disposed when the using block ends. The data
			// source keeps the pooled factory.
			using (DBManager dbManager = ServerConfigurationUtils.GetDBManager(tracer_.Clone("serverconfig " + typeof(DBManager).Name)).Unwrap() as DBManager)
			using (IConfiguration dbConfig = ServerConfigurationUtils.GetDBServerConfiguration(tracer_.Clone("serverconfig"), dbManager, null).Unwrap() as IConfiguration)
				policyDataSource_ =	new DBPolicyDataSource(tracer_.Clone(typeof(DBPolicyDataSource).Name), factory, dbConfig["exportImportPlugIns"] as string);
			tracer_.Info("Policy data source initialized successfully.");
		}

		void SetPolicyAssocDataSource_(IDBManagerFactory factory)
		{
			policyAssocDataSource_ = new DBPolicyServerDataSource(tracer_.Clone(typeof(DBPolicyServerDataSource).Name), factory);
			tracer_.Info("Association data source initialized successfully.");
		}

		void SetAgentActivator_()
		{
			// Needs localServiceUtilizer_ and domainManagerDataSource_, both set earlier in
			// PerformFirstUpdateInitializations_.
			ILicensingInfo li = localServiceUtilizer_.LicensingInfo;
            agentActivator_ = new AgentActivator(domainManagerDataSource_, li, tracer_.Clone(typeof(AgentActivator)));
			tracer_.Info("AgentActivator initialized successfully");
		}
		
		void SetDomainObjectResolver_()
		{
			// Directory provider settings come from dbConfig_, so this runs only after
			// SetDBConfig_.
			ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);
			domainObjectResolver_ = new CachingDomainObjectResolver(tracer_, domainManagerDataSource_);
			try
            {
                localConfig_.AcquireModificationLock();
                localConfig_["domainObjectResolver"] = domainObjectResolver_;
            }
            finally
            {
                localConfig_.ReleaseModificationLock();
            }				
			tracer_.Info("Domain manager initialized successfully.");
		}
		/// <summary>
		/// Handles MessageBroadcaster's messages with a specific definition.
		/// </summary>
		/// <param name="messageName">Message to handle.</param>
		/// <param name="args">Message args.</param>
		protected override void MessageBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args)
		{
			// Every exception is caught and logged, so a failing message does not reach the
			// broadcaster.
			try
			{
				if (messageName == "definitionContentsChanged")
				{
					tracer_.Info("Invalidate all definition related policies.");
					cacheInvalidator_.FireInvalidateAllPoliciesByFeature(SecurityFeatures.GetAllDefinitionRelatedFeatures());
				}
				else if (messageName == "invalidateAllPoliciesEncodings")
				{
					tracer_.Info("Invalidate all policy encodings.");
					cacheInvalidator_.FireInvalidateAllPolicies();
				}
				else if (messageName == "invalidateSpecificPolicyEncoding")
				{
					tracer_.Info("Invalidating the encoding of policy {0}.", args);
					// Convert.ToUInt32 accepts a number or a numeric string, for example "42"
					// gives policy 42; a null argument gives 0.
					cacheInvalidator_.FireInvalidatePolicy(Convert.ToUInt32(args));
				}
				else if (messageName == "invalidatePoliciesAssociations")
				{
					tracer_.Info("Invalidating all policies associations.");
					cacheInvalidator_.FireInvalidateAllPolicyAssociations();
				}
				else if (messageName == "invalidatePoliciesMetadata")
				{
					tracer_.Info("Invalidate policy metadata cache.");
					cacheInvalidator_.FireInvalidatePolicyMetadata();
				}
				else if (messageName == "globalPolicyChanged")
				{
					tracer_.Info("Global settings policy changed");
					// If the lock cannot be taken the change is dropped here; the body is
					// rewritten on the next rebuild or the next such message.
					if (!localConfig_.AcquireModificationLock())
					{
						tracer_.Warning("Global settings policy could not be updated because it was impossible to acquire the configuration modification lock.");
						return;
					}
					try
					{
						SetGlobalPolicyBody_();
					}
					finally
					{
						localConfig_.ReleaseModificationLock();
					}
				}
				else if (messageName == "clusterNodesUpdated")
				{
					//Reload cluster settings
					prePublish_.ReloadWebServiceSettings();
				}
				else if (messageName == "licenseChanged")
				{
					bool locked = false;
					
					try 
					{
						// Uses this class's own lock methods, which forward to the local layer.
						locked = AcquireModificationLock();
						
						ILicensingInfo licensingInfo = args as ILicensingInfo;
						if (licensingInfo == null)
						{
							tracer_.Warning("LicenseChanged message was sent without a licensing info in the arg. The LicensingInfo will be read from the local service.");
						}
						// A null argument makes UpdateLicensingInfo_ read the licensing info from
						// the local service instead.
						UpdateLicensingInfo_(licensingInfo);
                    } 
                    finally
                    {
                        if (locked)
                             ReleaseModificationLock();
                    }
				}
				else if (messageName == "localServiceStarted")
				{
					// Only the flags are set; the reload and the new utilizer come with the next
					// Update_.
					rebuildConfig_ = true;
					renewUtilizer_= true;
				}
				else if (messageName == "servedClientsFlushed")
				{
					tracer_.Info("Served clients flushed");
					// A null argument clears the whole activator cache; otherwise only the entry
					// named by the argument is removed, and a non-string argument is passed as a
					// null entry.
					if (agentActivator_ != null) 
						if (args == null)
							agentActivator_.DeleteCache();
						else
							agentActivator_.DeleteCacheEntries(new String[]{args as string});
				}
				else if (messageName == "domainSyncDone")
				{
					// The resolver exists only after the first layered build.
					if (domainObjectResolver_ != null)
					{
						domainObjectResolver_.ClearAllCaches();
					}
				}
			}
			catch (Exception ex)
			{
				tracer_.Error(ex, "Failed to handle broadcast message '{0}'", messageName);
			}
		}
		
		/// <summary>
		/// Needs prePublish_ and agentActivator_; BuildLayeredConfiguration_ creates the sinks
		/// before it calls this.
		/// </summary>
		void UpdateLicensingInfo_(ILicensingInfo licensingInfo)
		{
			//Retrieve licensing info this is more expensive as it rereads the license file
			if (licensingInfo == null)
				licensingInfo =  localServiceUtilizer_.LicensingInfo;
			
			prePublish_.SetLicenseInfo(licensingInfo);
			agentActivator_.UpdateLicensingInfo(licensingInfo);
		}

		void BuildLayeredConfiguration_()
		{
			tracer_.Info("Local configuration updated successfully");
			
			// The resolver and the publish chains are made once; later builds reuse them and only
			// replace the policy layer and the layered view.
			if (domainObjectResolver_ == null)
				SetDomainObjectResolver_();
			
			if (encryptionSink_ == null)
				SetPolicyPublishSinkList_();
			
			// The DB manager stays open for the lifetime of policyConfig_, which keeps using it
			// for reloads.
			DBManager dbManager = ServerConfigurationUtils.GetDBManager(tracer_.Clone("policyconfig " + typeof(DBManager).Name)).Unwrap() as DBManager;
			{
				if (policyConfig_ != null)
					policyConfig_.Dispose();
				// The previous policy layer is disposed before its replacement is fetched with the
				// broadcaster client; the new one logs each snapshot change through the handler
				// below.
				policyConfig_ = ServerConfigurationUtils.GetPolicyConfiguration(tracer_.Clone("policyconfig"), dbManager, messageBroadcasterClient_).Unwrap() as IConfiguration;
				policyConfig_.OnConfigurationChange += new ConfigurationChangeHandler(policyConfig_OnConfigurationChange_);
				tracer_.Info("Policy configuration obtained successfully.");
			}

			// Layers are passed in the order local, policy, DB, base.
			layeredConfig_ = new ReadOnlyLayeredConfiguration(localConfig_, policyConfig_, dbConfig_, config_);

			localConfig_.AcquireModificationLock();
			try
			{
				// Passing null rereads the licensing info from the local service.
				UpdateLicensingInfo_(null);
				localConfig_["MachineNameTransformer"] = WebServiceUtils.GetNameTransformerFromConfiguration("machineNameTransformerConfiguration", dbConfig_);
				// Made once, as each factory subscribes to the broadcaster for good.
				if (authenticationMngConfig_ == null)
					authenticationMngConfig_ = new AuthenticationManagerFactoryConfig(true, tracer_, dbConfig_, localServiceUtilizer_, messageBroadcasterClient_);
				localConfig_["AuthenticationManager"] = authenticationMngConfig_.GetAuthenticationManager();
			}
			finally
			{
				localConfig_.ReleaseModificationLock();
			}
		}

		///<summary>Sets the DB dependent part of the configuration (which is also the slow part)</summary>
		void SetDBConfig_()
		{
            // This DB manager is disposed here only when creating the configuration fails.
            DBManager dbManager = ServerConfigurationUtils.GetDBManager(tracer_.Clone("serverconfig " + typeof(DBManager).Name)).Unwrap() as DBManager;
            
            // The previous DB layer is disposed and cleared first, so after a failure dbConfig_ is
            // null rather than stale.
            if (dbConfig_ != null)
            {
                dbConfig_.Dispose();
                dbConfig_ = null;
            }
			
			try
            {
                dbConfig_ = ServerConfigurationUtils.GetDBServerConfiguration(tracer_.Clone("serverconfig"), dbManager, messageBroadcasterClient_).Unwrap() as IConfiguration;
		        dbConfig_.OnConfigurationChange += new ConfigurationChangeHandler(dbConfig_OnConfigurationChange_);
				// Both handlers run on each DB configuration change: directory provider settings
				// are reapplied, and culture and resources are reloaded.
				dbConfig_.OnConfigurationChange += new ConfigurationChangeHandler(UpdateCultureInfo_);
                tracer_.Info("DB configuration obtained successfully.");
			}
			catch (Exception exception)
			{
				tracer_.Error(exception, "Error creating DB configuration");
				try 
				{
					dbManager.Dispose();
				}
				catch
				{
					tracer_.Error(exception, "Error while disposing DBManager");
				}
                // Rethrown so that Update_ stops before the culture and layered steps and keeps
                // its rebuild flags set.
                throw;
            }
		}

		void dbConfig_OnConfigurationChange_()
		{
			ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);
		}
		
		void policyConfig_OnConfigurationChange_()
		{
			// Logs the policiesSnapshot value of the reloaded policy layer.
			tracer_.Info("Policy configuration changed. New snapshot is {0}", policyConfig_["policiesSnapshot"].ToString());
		}
	}
}
