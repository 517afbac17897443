using System;
using System.Collections.Generic;

using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Remoting;

namespace Caltavex
{
    /// <summary>
    /// The update of the event sink web service's configuration (the half its file does not hold):
    /// the items EventSinkWebServiceLogic reads (tracer, event processor, authentication manager,
    /// machine name transformer; the decryptor key is read live), rebuilt when the local service
    /// restarts or the database configuration changes.
    /// </summary>
    public partial class EventSinkWebServiceConfiguration
    {
        private EventProcessor eventProcessor_ = null;
        private AuthenticationManagerFactoryConfig authenticationMngConfig_ = null;

        protected override void Update_(bool firstUpdate)
        {
            tracer_.Debug("Starting update of EventSink web-service configuraton");
            if (firstUpdate)
            {
                ServerRemotingUtils.RegisterPublisherClientChannel(tracer_, (int)config_["callbackPort"]);
                eventSinkTracer_ = tracer_.Clone(typeof(EventSinkWebServiceLogic).Name);
                eventProcessorTracer_ = tracer_.Clone(typeof(EventProcessor).Name);
                eventWriterDataSourceTracer_ = tracer_.Clone(typeof(DBEventWriterDataSource).Name);
                dbManagerFactory_ = (IDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap();
                localServicePublisher_ = ServerRemotingUtils.GetLocalServicePublisher(tracer_);
            }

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
            localServiceUtilizer_ = (ILocalServiceUtilizer)localServicePublisher_.Utilizer.Unwrap();
            SetMessageBrodcastClient_(new[] { "localServiceStarted", "dbConfigUpdated" });
            if (dbConfig_ != null)
            {
                dbConfig_.Dispose();
            }
            dbConfig_ = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_.Clone("serverconfig"),
                (DBManager)ServerConfigurationUtils.GetDBManager(tracer_.Clone("serverconfig " + typeof(DBManager).Name)).Unwrap(),
                messageBroadcasterClient_).Unwrap();
            UpdateCultureInfo_();
            UpdateImpersonator_();

            if (eventProcessor_ == null)
            {
                IDomainManagerDataSource domainManagerDS = new DBDomainManagerDataSource(dbManagerFactory_, localServiceUtilizer_.SubmitServerEvent, null);
                Dictionary<string, object> arguments = new Dictionary<string, object>();
                arguments["Tracer"] = eventProcessorTracer_;
                arguments["UserNameTranslator"] = WebServiceUtils.GetNameTransformerFromConfiguration("userNameTranslatorConfiguration", dbConfig_);
                if (dbConfig_.HasItem("skipDirectoryProvider"))
                {
                    arguments["SkipDirProvider"] = Convert.ToBoolean(dbConfig_["skipDirectoryProvider"]);
                }
                arguments["EventWriterDataSource"] = new DBEventWriterDataSource(eventWriterDataSourceTracer_, dbManagerFactory_, ServerConfigurationUtils.GetDatasourceConfig());
                arguments["DomainManagerDataSource"] = domainManagerDS;
                arguments["ClientManager"] = new ClientManager(tracer_.Clone(typeof(IClientManager)), domainManagerDS);
                // The application resolver keeps the applications the agents report.
                arguments["DBManagerFactory"] = dbManagerFactory_;
                arguments["PolicyDataSource"] = new DBPolicyDataSource(tracer_.Clone(typeof(DBPolicyDataSource).Name), dbManagerFactory_, dbConfig_["exportImportPlugIns"] as string);
                EventProcessor eventProcessor = new EventProcessor(eventProcessorTracer_);
                if (!eventProcessor.Load(ServerConfigurationUtils.GetEventProcessorConfig(configName_), arguments, "EventProcessor"))
                {
                    tracer_.Error("At least one event processor failed to initialize");
                }
                eventProcessor_ = eventProcessor;
            }
            if (authenticationMngConfig_ == null)
            {
                authenticationMngConfig_ = new AuthenticationManagerFactoryConfig(true, tracer_, dbConfig_, localServiceUtilizer_, messageBroadcasterClient_);
            }

            SetItem_("Tracer", eventSinkTracer_);
            SetItem_("EventProcessor", eventProcessor_);
            SetItem_("AuthenticationManager", authenticationMngConfig_.GetAuthenticationManager());
            SetItem_("MachineNameTransformer", WebServiceUtils.GetNameTransformerFromConfiguration("machineNameTransformerConfiguration", dbConfig_));
            rebuildConfig_ = false;
            tracer_.Info("Configuration renewal completed successfully");
        }

        private void SetItem_(string itemName, object itemData)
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
    }
}
