/*
 * Holds the event sink web service's configuration state and the helpers that rebuild parts of it
 * from the database configuration in dbConfig_. The constructor creates the impersonator and
 * starts the base class update cycle. The indexer serves the client events decryptor key from the
 * DB configuration and the connection limit from the local configuration. The helpers refresh,
 * from dbConfig_, the alert action lists, the process-wide localization culture, the impersonation
 * credentials and the file repository manager, so they need dbConfig_ to be assigned before they
 * run. The event handlers turn domain and client manager events into broadcast messages.
 * ErrorEventHandler_ decides which event processor failures stop processing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Reflection;
using System.IO.Compression;
using System.Diagnostics;
using System.Security.Principal;

using Caltavex;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.DB;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.Exceptions;
using Caltavex.Backend.Server;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Backend.Server.Events;
using Caltavex.Common.Mail;
using Caltavex.Common.Authentication;
using Caltavex.Backend.Server.Events.Actions;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using System.Security.Cryptography;

using static Caltavex.Common.Domain.DirectoryObject;
using Caltavex.Utils.Remoting;
using Caltavex.Common.Secrets;
using Caltavex.Backend.Server.Authentication;

using Caltavex.Utils.WinOS;
using Caltavex.Utils.Resources;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Xml;
using Caltavex.Common.Login;
using Caltavex.Backend.Server.Secrets;
using Caltavex.Protector.Admin.App.ManagementServer;



namespace Caltavex
{
    public partial class EventSinkWebServiceConfiguration : WebServiceConfiguration
    {
        private Tracer eventSinkTracer_ = null;
        private Tracer eventProcessorTracer_ = null;
        private Tracer eventWriterDataSourceTracer_ = null;

        private IConfiguration dbConfig_ = null;
        private WindowsUserImpersonator impersonator_ = null;
        /// <summary>
        /// Created on first use and then cleared and refilled while locked on the list itself. A
        /// reader that locks the same list sees a complete set, either the old one or the new one.
        /// </summary>
        private IList globalEventActions_ = null;
        /// <summary>
        /// Maps a resource policy id to its list of client-specific actions. It is refilled under a
        /// lock on the table, in the same way as the global list.
        /// </summary>
        private IDictionary specificEventActions_ = null;
        private EventLocalizer eventLocalizer_ = null;
        private ClientAlertActionDispatcher clientAlertActionDispatcher_ = null;
        private ILocalServiceUtilizer localServiceUtilizer_ = null;

        private IDBManagerFactory dbManagerFactory_ = null;
        private FileShadowingRepositoryManager repositoryManager_ = null;

        private IAuthenticationManager authenticationMng_ = null;   
        
        private ISecretDS secretDS_ = null;
        private SecretManager secretManager_ = null;

        private DateTime localServiceStartTime_ = DateTime.MinValue;
        /// <summary>
        /// Set again by a "localServiceStarted" broadcast in MessageBroadcastHandler_.
        /// </summary>
        private bool rebuildConfig_ = true;


        // constructors

        public EventSinkWebServiceConfiguration() :
            base("eventSinkWebService")
        {          
            // The impersonator starts with no credentials. UpdateImpersonator_ gives it
            // credentials later.
            impersonator_ = new WindowsUserImpersonator();

            base.StartUpdating(fallbackUpdateInterval_);
        }

        public override object this[string itemName]
        {
            get
            {
                // Any recorded configuration error makes every item read throw rather than return
                // a value.
                if (configError_ != null)
                {
                    throw new SOperationAbortedException(configError_);
                }

                if (itemName == "ClientEventsDecryptorKey")
                {
                    // Returns the raw "eventsRsaConfig" XML string, the same DB item the data
                    // tunnel configuration loads into its RSA provider.
                    return dbConfig_["eventsRsaConfig"];
                }
                else if (itemName == "connectionsLimit")
                {
                    return this.config_["connectionsLimit"];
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
            // Both resources are set to null after disposal, so calling Dispose again skips them.
            if (dbConfig_ != null)
            {
                dbConfig_.Dispose();
                dbConfig_ = null;
            }

            if (secretDS_ != null)
            {
                secretDS_.Dispose();
                secretDS_ = null;
            }

            base.Dispose();
        }


        private void domainManager_SeatLicenseFreed(object sender, EventArgs e)
        {
            // Broadcast with no arguments.
            messageBroadcasterClient_.BroadcastMessage("seatLicenseFreed", null);
        }

        private void domainManager_ServedClientsFlushed(object sender, EventArgs e)
        {
            // Two messages go out: "servedClientsFlushed" with no argument, then
            // "registeredClientsFlushed" with AuthenticatorType.Unknown as its argument.
            messageBroadcasterClient_.BroadcastMessage("servedClientsFlushed", null);
            messageBroadcasterClient_.BroadcastMessage("registeredClientsFlushed", AuthenticatorType.Unknown);
        }

        /// <summary>
        /// Never returns false. Errors from the two named processors, matched by exact
        /// case-sensitive name, are thrown again. Errors from any other processor return true, so
        /// processing goes on.
        /// </summary>
        private static bool ErrorEventHandler_(Exception ex, string processorFriendlyName)
        {
            if (processorFriendlyName.Equals("File Shadow Writer") ||
                processorFriendlyName.Equals("Event Writer"))
            {
                // rethrow exception in order to force-sync event processors
                throw ex;
            }

            // continue processing

            return true;
        }


        private void UpdateAlertActionDispatcherConfiguration_()
        {
            tracer_.Debug("Updating client alert action dispatcher configuration");

            // get the relevant config values
            CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture((string)dbConfig_["cultureName"]);

            // instantiate or update the event localizer according to the culture
            if (this.eventLocalizer_ == null)
            {
                // The localizer is created once. Later updates change its culture in place, so
                // holders of the existing instance keep using it.
                this.eventLocalizer_ = new EventLocalizer(cultureInfo);
            }
            else
            {
                this.eventLocalizer_.CultureInfo = cultureInfo;
            }
            
            string mailSendersXmlList = (string)dbConfig_["mailSendersXmlList"];
            MailManager mailManager = new MailManager(mailSendersXmlList);

            // get all of the actions (client-specific + global)
            string eventActionManagerXml = (string)dbConfig_["eventActionManager"];
            // The mail senders list is parsed first because EventActionManager needs the
            // MailManager to build the actions.
            EventActionManager eventActionManager = new EventActionManager(eventActionManagerXml, mailManager);

            ICollection allActions = eventActionManager.EventActions;
            ICollection resourcePolicyIds = eventActionManager.PolicyIds;

            // check and fill what is required

            if (this.globalEventActions_ == null)
            {
                this.globalEventActions_ = new ArrayList(allActions.Count);
            }

            //update global event actions list
            lock (this.globalEventActions_)
            {
                this.globalEventActions_.Clear();
                foreach (EventAction eventAction in allActions)
                {
                    // Only actions the manager marks as global policy actions go into the shared
                    // list, and the order of allActions is kept.
                    if (eventActionManager.IsGlobalPolicyEventAction(eventAction))
                    {
                        this.globalEventActions_.Add(eventAction);
                    }
                }
            }

            if (this.specificEventActions_ == null)
            {
                this.specificEventActions_ = new Hashtable(resourcePolicyIds.Count);
            }
            
            {
                //update client-specific event actions list
                lock (this.specificEventActions_)
                {
                    this.specificEventActions_.Clear();
                    foreach (object resourcePolicyId in resourcePolicyIds)
                    {
                        // Only policies that use client-specific actions get an entry. For
                        // example, with policies A and B where only A uses them, the table holds
                        // only A. A lookup for B then finds no key rather than an empty list.
                        if (eventActionManager.GetUsageOfClientSpecificEventActions(resourcePolicyId))
                        {
                            IList resourcePolicyEventActions = new ArrayList(allActions.Count);
                            foreach(EventAction eventAction in allActions)
                            {
                                // Each policy gets its own new list, holding the actions the
                                // manager assigns to that policy.
                                if (eventActionManager.IsClientEventAction(eventAction, resourcePolicyId))
                                {
                                    resourcePolicyEventActions.Add(eventAction);
                                }
                            }
                            this.specificEventActions_[resourcePolicyId] = resourcePolicyEventActions;
                        }
                    }
                }
            }
        }

        private void UpdateFileRepositoryManager_()
        {
            ServerConfigurationUtils.InitilizeRepositoryManager(tracer_, repositoryManager_, dbConfig_);
        }

        private void UpdateCultureInfo_()
        {
            string cultureName = (string)this.dbConfig_["cultureName"];
            CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(cultureName);

            // Sets up LocalizationUtils with the server assembly loaded from the bin directory
            // before the culture is changed.
            ServerConfigurationUtils.ConfigureLocalizationUtils(this.tracer_, Assembly.LoadFrom(Path.Combine(ManagementServerConstants.BinDirectory, "Caltavex.Backend.Server.dll")));
            
            LocalizationUtils.CultureInfo = cultureInfo;
            // Raised after the culture is set, so listeners read the new culture.
            LocalizationUtils.FireDefaultConfigurationChanged();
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
        /// Works the same way as in the data tunnel configuration: the flag only marks the
        /// configuration for a rebuild on the next update.
        /// </summary>
        protected override void MessageBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string messageName, object args)
        {
            if (messageName == "localServiceStarted")
            {
                tracer_.Info("Detected LocalService restart");
                rebuildConfig_ = true;                
            }
            
        }

        private void RunEventExe_(string exePath, string eventBody)
        {
            // Paths that are not local go to EventExeDispatcher.DefaultEventExeRunner. Local paths
            // are run through the local service.
            if (!WinEnvUtils.IsLocalPath(exePath))
            {
                EventExeDispatcher.DefaultEventExeRunner(exePath, eventBody);
                return;
            }

            this.localServiceUtilizer_.RunEventExe(exePath, eventBody);
        }

        private void clientManager_ClientUninstalled(string clientId)
        {
            // The uninstalled client's id is sent as the broadcast argument.
            this.messageBroadcasterClient_.BroadcastMessage("servedClientsFlushed", clientId);
        }

        private void UpdateImpersonator_()
        {
            // All three credential values are read from the current DB configuration on each call.
            string domainUserName = (string)this.dbConfig_["domainUserName"];
            string domainUserDomain = (string)this.dbConfig_["domainUserDomain"];
            string domainUserPassword = (string)this.dbConfig_["domainUserPassword"];

            try
            {
                this.impersonator_.SetCredentials(domainUserName, domainUserDomain, domainUserPassword);
                this.tracer_.Info("Successfully set impersonation credentials to '{0}\\{1}'", domainUserDomain, domainUserName);
            }
            catch (Exception ex)
            {
                // A failure is logged and swallowed. The log names the current Windows identity,
                // which the service keeps using for domain access.
                this.tracer_.Error(ex, "Failed to set domain user impersonation credentials to '{0}\\{1}'. Service will access the domain as '{2}'",
                    domainUserDomain,
                    domainUserName,
                    WindowsIdentity.GetCurrent().Name
                    );
            }
        }
    }
}
