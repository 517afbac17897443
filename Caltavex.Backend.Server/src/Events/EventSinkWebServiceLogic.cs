using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using System.Web;

using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Trace;
using Caltavex.Utils.DB;
using Caltavex.Utils.Xml;
using Caltavex.Common.Authentication;
using static Caltavex.Utils.TextUtils;

using F = Caltavex.Common.Events.Event;
using CaltavexCommon = Caltavex.Common;
using CaltavexCommonDomain = Caltavex.Common.Domain;
using CaltavexCommonEvents = Caltavex.Common.Events;
using ManagementServerEvents = Caltavex.Backend.Server.Events;
using CaltavexUtils = Caltavex.Utils;
using CaltavexUtilsExceptions = Caltavex.Utils.Exceptions;
using CaltavexCommonInspectorEntities = Caltavex.Common.InspectorEntities;
using CaltavexUtilsCollections = Caltavex.Utils.Collections;
using CaltavexUtilsXml = Caltavex.Utils.Xml;
using CaltavexUtilsCompression = Caltavex.Utils.CompressionUtils;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex.Backend.Server.Events
{
	public class EventSinkWebServiceLogic
	{
		#region constants

		public const string AppSettingsConfigurationKey = "EventSinkWebService_IConfiguration";

		private const int MAX_RSA_PROVIDER_POOL_SIZE_ = 1000;

		#endregion constants

		#region statics

		private static readonly object lock_ = new object();
				
		private static volatile IConfiguration configuration_;
		private static Tracer tracer_;
		private static RSACryptoServiceProviderPool rsaPool_;
		private static RegexSearchReplace nameTransformer_;

		#endregion statics

		#region static methods

		public EventSinkWebServiceLogic()
		{
			// Shared static state is set up once by the first instance; the check outside the lock
			// skips locking once configuration_ is set, and the check inside stops two first
			// requests from both initializing.
			if (configuration_ != null)
				return;

			lock (lock_)
			{
				if (configuration_ != null)
					return;

				IConfiguration configuration = null;
				try
				{
					// Tracing is configured before the configuration is read, so failures while
					// loading it can still be traced.
					TracerFactory.Configure(
						ManagementServerConstants.ServerConfigurationFile,
						true);

					configuration = WebServiceUtils.GetConfigurationFromAppSettings(AppSettingsConfigurationKey);
					tracer_ = (Tracer)configuration[ConfigItems.Tracer];
					nameTransformer_ = (RegexSearchReplace)configuration[ConfigItems.MachineNameTransformer];

					tracer_.Info("EventSinkWebServiceLogic initialized");

					// The pool is built last and configuration_ is set only after it. If anything
					// above throws, the catch disposes the configuration and configuration_ stays
					// null, so the next constructor call retries the whole setup instead of seeing
					// a half-initialized state.
					rsaPool_ = CryptoUtils.GetClientEventsRsaCryptoProviderPool(
						MAX_RSA_PROVIDER_POOL_SIZE_,
						(string)configuration[ConfigItems.ClientEventsDecryptorKey]);
					configuration_ = configuration;
				}
				catch
				{
					// configuration_ doubles as the "initialized" flag, so it must stay null on
					// failure. tracer_ and nameTransformer_ may keep stale values until the next
					// successful run overwrites them.
					if (configuration != null)
					{
						configuration.Dispose();
					}

					throw;
				}				
			}
		}

		static EventSinkWebServiceLogic()
		{
			// Runs before any instance exists, so every RSA provider created here, including the
			// pool, uses the machine key store rather than a user profile store.
			RSACryptoServiceProvider.UseMachineKeyStore = true;
		}

		#endregion static methods

		#region instance methods

		public static class ConfigItems
		{
			public const string Tracer					= "Tracer";
			public const string EventProcessor			= "EventProcessor";
			public const string ClientEventsDecryptorKey = "ClientEventsDecryptorKey";
			public const string ConnectionsLimitInt32	= "connectionsLimit";
			public const string AuthenticationManager	= "AuthenticationManager";
			public const string MachineNameTransformer = "MachineNameTransformer";
            public const string OverrideServiceBehavior = "overrideWebServiceBehavior";
		}

        #region Legacy Api Methods

        /// <summary>
        /// Always treated as a raw-event submission.
        /// </summary>
        public CaltavexCommon.WebServiceStatus SubmitLegacyLogs(
            string clientId,
            byte[] eventsData)
        {
            CaltavexCommon.WebServiceStatus status = SubmitEvents_(clientId, eventsData,
                F.Types.RawEvent);

			// Legacy clients get a success status instead of a manual retry failure status.
			if (status == CaltavexCommon.WebServiceStatus.ManualRetryFailure)
				status = CaltavexCommon.WebServiceStatus.Success;

			return status;
        }

        /// <summary>
        /// Always treated as an alert submission.
        /// </summary>
        public CaltavexCommon.WebServiceStatus SubmitLegacyAlerts(
            string clientId,
            byte[] eventsData)
        {
            CaltavexCommon.WebServiceStatus status = SubmitEvents_(clientId, eventsData,
                F.Types.Alert);

			// Legacy clients get a success status instead of a manual retry failure status.
			if (status == CaltavexCommon.WebServiceStatus.ManualRetryFailure)
				status = CaltavexCommon.WebServiceStatus.Success;

			return status;
        }

        public CaltavexCommon.WebServiceStatus SubmitEvents(string clientId, int clientVersion,
            byte[] eventsData, int eventType)
        {
            // Any eventType other than the Alert value, including unknown numbers, is processed as
            // raw events; clientVersion is not used.
            if (eventType == (int)F.Types.Alert)
            {
                return SubmitEvents_(clientId, eventsData, F.Types.Alert);
            }

            /*
             * At the this time, the web service doesn't differentiate between the versions
             * of the clients.
             */
            return SubmitEvents_(clientId, eventsData, F.Types.RawEvent);
        }

        /// <summary>
        /// Whether the client id, transformed as at its registration, and the token match the
        /// machine's registration.
        /// </summary>
        public bool ValidateRegistration(string clientId, string clientToken)
        {
            return ((IAuthenticationManager)configuration_[ConfigItems.AuthenticationManager]).ValidateRegistration(
                nameTransformer_.Replace(clientId), clientToken, AuthenticatorType.Machine);
        }

        #endregion Legacy Api Methods

        /// <summary>
        /// Status contract: ManualRetryFailure means the data cannot be parsed and resending will
        /// not help, AutoRetryFailure means an unexpected failure outside per-source processing,
        /// and Success is returned even if individual sources failed to process.
        /// </summary>
        private static CaltavexCommon.WebServiceStatus SubmitEvents_(
            string clientId,
            byte[] eventsData,
            F.Types submitType)
        {
            try
            {
                // When the override item is present, nothing is parsed or stored and the
                // configured value is returned as the status.
                if ( configuration_.HasItem(ConfigItems.OverrideServiceBehavior) )
                {
                    /*
                     * service is overriden from config file, returning explicability 
                     * the service response
                     */
                    return (CaltavexCommon.WebServiceStatus) configuration_[ConfigItems.OverrideServiceBehavior];
                }

                bool offline = false;

                // The id is transformed before it is compared with the console id, so the
                // transformer must map the console id to itself for offline detection to work.
                clientId = nameTransformer_.Replace(clientId);
                if (clientId.Equals(CaltavexCommonEvents.EventUtils.ConsoleClientId))
                {
                    tracer_.Info("Handling offline {0} events submitted by console",
                        submitType);

                    offline = true;
                }
                else
                {
                    tracer_.Info("Handling {0} events submitted by {1}",
                        submitType, clientId);

                    offline = false;
                }

                /*
                 * As from version 5.0.1, the client can send more than one event
                 * source. Therefore, the client ids from the headers will be verified.
                 *
                 * Parsing will also be done per client event source. In case of
                 * first parsing failure of a client event source, the whole
                 * submission progress will be stopped.
                 */

                // Parse
                List<CaltavexCommonEvents.ClientEventSource> cesList = null;
                if (offline)
                {
                    try
                    {
                        cesList = ParseClientEvents_(eventsData);
                        // A parse that yields no event sources is treated like a format failure,
                        // so the client is not asked to resend the same bytes.
                        if ( cesList.Count == 0 )
                        {
                            tracer_.Warning("Failed to parse offline {0} events submitted by console (Failed)",
                                            submitType);
                            return CaltavexCommon.WebServiceStatus.ManualRetryFailure;
                        }
                    }
                    catch ( Exception ex )
                    {
                        tracer_.Warning(ex, "Failed to parse offline {0} events data submitted by console (Failed)",
                            submitType);

                        /*
                         * The only case in which there's nothing to do is when parsing fails because
                         * of a bad encoding, bad format, etc.. This will not be solved even by
                         * another submission try. However, if we'll respond with failure (fault)
                         * then the client will resend this crap. If someone actually tampers with
                         * the data, he will be able to do what's called DOS attack (Denial Of Service).
                         * 
                         * Next prove is guarding against the data tamperring.
                         */

                        return CaltavexCommon.WebServiceStatus.ManualRetryFailure;
                    }
                }
                else
                {
                    try
                    {
                        cesList = ParseClientEvents_(eventsData);
                        if (cesList.Count == 0)
                        {
                            tracer_.Warning("Failed to parse {0} events submitted by {1} (Failed)",
                                            submitType, clientId);
                            return CaltavexCommon.WebServiceStatus.ManualRetryFailure;
                        }
                    }
                    catch (Exception ex)
                    {
                        tracer_.Warning(ex, "Failed to parse {0} events data submitted by {1} (Failed)",
                            submitType, clientId);
                        return CaltavexCommon.WebServiceStatus.ManualRetryFailure;
                    }
                }

                // Fetched once per call and shared by all event sources in this submission.
                EventProcessor eventProcessor = (EventProcessor)configuration_[ConfigItems.EventProcessor];

                /*
                 * After parsing all the events we can process them.
                 * Actual client id and version can be taken from the event source.
                 */
                foreach (CaltavexCommon.Events.ClientEventSource cev in cesList)
                {
                    try
                    {
                        tracer_.Debug("Going to process {0} submitted by {1}",
                                      submitType, cev.ClientId);

                        // The whole raw submission is passed along with the parsed events; the
                        // writers later locate shadow contents inside it by encoding offsets.
                        eventProcessor.ProcessEvents(cev, eventsData, cev.Events, submitType);
                    }
                    catch (CaltavexUtils.Exceptions.SOperationAbortedException opae)
                    {
                        tracer_.Warning(opae,
                                        "Failed to process {0} events submitted by {1} (RetryLater)", submitType, clientId);
                    }
                    catch(Exception ex)
                    {
                        tracer_.Warning(ex, "Failed to process {0} events submitted by {1} (RetryLater)",
                            submitType, clientId);
                    }
                }

                tracer_.Info("Successfully processed {0} events submitted by {1} (Success)",
                    submitType, clientId);

                return CaltavexCommon.WebServiceStatus.Success;
            }
            catch( Exception ex )
            {
                tracer_.Error(ex, "Failed to handle {0} events submitted by {1} (RetryLater)",
                    submitType, clientId);
                return CaltavexCommon.WebServiceStatus.AutoRetryFailure;
            }
        }

        private static List<CaltavexCommon.Events.ClientEventSource> ParseClientEvents_(byte[] eventsData)
        {
            List<CaltavexCommon.Events.ClientEventSource> eseList = null;
            // Each call gets its own parser but shares the static RSA pool, so concurrent requests
            // draw providers from the pool.
            using (ClientEventsParser parser = new ClientEventsParser(
                       rsaPool_, new ClientEventsParser.EventSourceCreator(CreateClientEventSource_)))
            {
				// Corrupted entries are only traced; whether parsing goes on after them is up to
				// the parser.
				parser.OnEntryParsingFailure +=
					new ClientEventsParser.EntryParsingFailureHandler(
					delegate(ClientEventsParser.EventsDataFormatException ex)
					{
						tracer_.Warning(ex, "Corrupted events data");
					}
				);

                eseList = parser.Parse(eventsData);
            }
            return eseList;
        }

        private static CaltavexCommon.Events.ClientEventSource CreateClientEventSource_(IDictionary<string, object> header)
        {
            return EventUtils.CreateClientEventSource(header, nameTransformer_);
        }

		#endregion instance methods

	}
}
