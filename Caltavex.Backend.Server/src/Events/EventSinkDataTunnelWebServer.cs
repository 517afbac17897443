/*
 * HTTP data-tunnel endpoint that receives event and shadow submissions from clients. The shared
 * configuration and tracer are set up once per process through a double-checked lock. Each
 * instance's Init_ then reads the DB manager factory, repository manager and RSA provider from
 * that configuration and builds the event logic and the shadow handler. HandleRequest_ checks the
 * reserved keys and branches on transmission type. It returns a dictionary that maps each
 * submitted entry to its own status, so one failing entry does not fail the others. Missing keys
 * and unexpected exceptions produce an error dictionary instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Security.Cryptography;

using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Backend.Server;

using Caltavex.Utils;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.DataTunnel;
using Caltavex.Protector.Admin.App.ManagementServer;


namespace Caltavex.Backend.Server.Events {
    public class EventSinkDataTunnelWebServer : BaseDataTunnelHttpServer {               
        /// <summary>
        /// Name of the app-settings entry from which the shared configuration is loaded.
        /// </summary>
        private const string APP_CONFIG_KEY = "EventSinkDataTunnel_IConfiguration";
        private static readonly object LOCK = new object();
        /// <summary>
        /// Volatile so the unlocked first check in InitStaticMembers_ sees a fully published value;
        /// it is assigned only after the tracer has been read.
        /// </summary>
        private static volatile IConfiguration config_ = null;
        /// <summary>
        /// Static and assigned during static initialization; until then it is null, which the
        /// failure path checks for.
        /// </summary>
        private static Tracer tracer_ = null;

        //
        // Application initialization items
        //

        public static class InitItems {
            public const string DBManagerFactory = "dbManagerFactory";
            public const string FileRepositoryManager = "fileRepositoryManager";
            /// <summary>
            /// The value's spelling must match the entry name in the configuration, because lookups
            /// use this exact string.
            /// </summary>
            public const string EventsRsaCryptoServiceProvider = "evnetsRSAProvider";
        }              

        //
        // Architecture members and class data
        //

        EventSinkWebServiceLogic eventSinkLogic_;
        Shadows.ShadowDataHandler shadowHandler_;
        FileShadowingRepositoryManager repositoryManager_;
        RSACryptoServiceProvider eventsRSAProvider_;
        IDBManagerFactory dbManagerFactory_;

        /// <summary>
        /// Every failure path ends in a response dictionary, never an exception, so the client
        /// always receives a structured result.
        /// </summary>
        protected override IDictionary<string, object> HandleRequest_(IDictionary<string, object> requestData) {
            string clientId = null;
            IDictionary<string, object> responseData;

            try {
                if (!requestData.ContainsKey("[TransmissionType]")) {
                    responseData = CreateErrorDictionary_("Transmission Type is missing from request");
                }
                else if (!requestData.ContainsKey("[ClientId]")) {
                    responseData = CreateErrorDictionary_("ClientId is missing from request");
                }
                else {
                    TraceRequestIDictionary_(requestData);

                    // Gets client id and transmission type
                    TransimittedDataTypes transType = (TransimittedDataTypes)requestData["[TransmissionType]"];
                    clientId = ((String)requestData["[ClientId]"]);
                    // Defaults to 0 when the client sends no agent version.
                    int agentVersion = 0;
                    if (requestData.ContainsKey("[AgentVersion]")) {
                        agentVersion = (int)requestData["[AgentVersion]"];
                    }                    

                    tracer_.Info("Handling event submitted by {0}", clientId);

                    switch (transType) {
                        case TransimittedDataTypes.EventsRequest:
                            responseData = HandleEventsRequest_(clientId, agentVersion, requestData);
                            break;
                        case TransimittedDataTypes.ShadowsRequest:
                            responseData = HandleShadowsRequest_(clientId, requestData);
                            break;
                        default:
                            responseData = CreateErrorDictionary_("Unrecognized transmission type");
                            break;
                    }

                    tracer_.Info("Processed event submitted by {0}", clientId);
                }
            }
            catch (Exception e) {
                // clientId is still null here if the failure happened before it was read.
                tracer_.Error(e, "An error occurred while submitting events from client {0}", clientId);
                responseData = CreateErrorDictionary_("Server side error occurred");
            }

            return responseData;
        }

        /// <summary>
        /// Tags the thread's trace context for the request; PostProcessRequest_ removes the tag so
        /// a reused thread does not carry it into unrelated work.
        /// </summary>
        protected override void PreProcessRequest_(HttpContext context) {
            TracerFactory.ThreadContext["WebService"] = typeof(EventSinkDataTunnelWebServer).Name;
        }

        protected override void PostProcessRequest_(HttpContext context) {
            TracerFactory.ThreadContext.Remove("WebService");
        }

        
        /// <summary>
        /// Exceptions raised while tracing are swallowed so that error handling itself never
        /// throws.
        /// </summary>
        protected override void HandleError_(DataTunnelServerSession session, string errorInfo) {
            try {
                if (session.RequestData != null) {
                    TraceRequestIDictionary_(session.RequestData);
                }
                tracer_.Error("DataTunnel server for event sink session {0}, error: {1}, {2}", session.SessionUID, session.SessionError, errorInfo);
            }
            catch (Exception e) {
                tracer_.Error(e, "An error occurred while handling data tunnel error");
            }
        }

        protected override Tracer Tracer_ {
            get {
                return tracer_;
            }
        }


        // 
        // Initialization
        //
        private static void InitStaticMembers_() {
            // Fast path without the lock once initialization has succeeded.
            if (config_ != null) {
                return;
            }

            lock (LOCK) {
                // Checked again under the lock because another thread may have finished
                // initialization while this one waited.
                if (config_ != null) {
                    return;
                }

                IConfiguration config = null;
                try {
                    // Tracing is configured before the configuration is read, so errors during the
                    // read can already be logged once the tracer exists.
                    TracerFactory.Configure(ManagementServerConstants.ServerConfigurationFile, true);                    
                    TracerFactory.ThreadContext["WebService"] = typeof(EventSinkDataTunnelWebServer).Name;
                    
                    // Read config file
                    config = WebServiceUtils.GetConfigurationFromAppSettings(APP_CONFIG_KEY);

                    // Inititalize static members
                    config.AcquireReadLock();
                    // The tracer entry is read under the configuration's read lock, which is
                    // released before the tracer is used.
                    try {
                        tracer_ = (Tracer)config["tracer"];
                    }
                    finally {
                        config.ReleaseReadLock();
                    }
                    tracer_.Info("Successfully initialized Definition Dispatcher Data Tunnnel Web Server");                    
                    config_ = config;
                }
                catch (Exception e) {
                    // tracer_ is null if the failure came before the tracer was read, and then
                    // nothing is logged.
                    if (tracer_ != null) {
                        tracer_.Fatal(e, "Failed to initialize Definition Dispatcher Data Tunnnel Web Server");
                    }
                    // config_ stays null so a later call retries the whole initialization
                    // instead of finding a half-built state.
                    if (config != null) {
                        config.Dispose();
                    }
                    throw;
                }
            }
        }

        
        /// <summary>
        /// Each instance first makes sure the static state exists and then reads its own members
        /// from the shared configuration under its read lock.
        /// </summary>
        protected override void Init_() {            
            // Ensures static members are initialized
            InitStaticMembers_();

            // Initialize instancel level members
            config_.AcquireReadLock();
            try {
                // The casts throw if an entry has an unexpected type; the error is traced and
                // rethrown, so Init_ fails.
                dbManagerFactory_ = (IDBManagerFactory)config_[InitItems.DBManagerFactory];
                repositoryManager_ = (FileShadowingRepositoryManager)config_[InitItems.FileRepositoryManager];
                eventsRSAProvider_ = (RSACryptoServiceProvider)config_[InitItems.EventsRsaCryptoServiceProvider];
            }
            catch (Exception e) {
                tracer_.Error(e, "Failed to read config");
                throw;
            }
            finally {
                config_.ReleaseReadLock();
            }            

            try {
                InitDataTunnelServer_(config_, "DataTunnelServer_EventSink");
                eventSinkLogic_ = new EventSinkWebServiceLogic();
                shadowHandler_ = new Shadows.ShadowDataHandler(repositoryManager_, dbManagerFactory_, eventsRSAProvider_, config_, tracer_);
            }
            catch (Exception e) {
                tracer_.Error(e, "Failed to initialize data tunnel web server");
                throw;
            }
           
            tracer_.Info("Initialized");
        }

        /// <summary>
        /// Every key except the four reserved ones names a session whose value is RawBytes. For
        /// example, keys "log1", "alr2" and "xyz" produce statuses for a Log submission and an
        /// Alert submission, while "xyz" gets ServerError because its prefix is unknown.
        /// </summary>
        private IDictionary<string, object> HandleEventsRequest_(string clientId, int agentVersion, IEnumerable<KeyValuePair<string, object>> requestDictionary) {
            IDictionary<string, object> responseData = new Dictionary<string, object>();
            responseData.Add("[TransmissionType]", TransimittedDataTypes.EventsRequest);

            foreach (KeyValuePair<string, object> pair in requestDictionary) {
                string sessionName = pair.Key;
                if (!sessionName.Equals("[TransmissionType]") && !sessionName.Equals("[ClientId]")
                    && !sessionName.Equals("[ClientToken]") && !sessionName.Equals("[AgentVersion]")) {
                    try {
                        Event.Types type = GetSessionTypeFromName_(sessionName);
                        RawBytes content = (RawBytes)pair.Value;
                        WebServiceStatus status = eventSinkLogic_.SubmitEvents(clientId, agentVersion, content.GetBytes(), (int)type);
                        responseData.Add(sessionName, (int)status);
                    }
                    catch (Exception e) {
                        tracer_.Error(e, "Failed to process session: {0}", sessionName);
                        responseData.Add(sessionName, (int)WebServiceStatus.ServerError);
                    }
                }
            }

            TraceResponseIDictionary_(responseData, clientId);
            return responseData;
        }

        /// <summary>
        /// The prefix alone decides the type, and "log" is tested before "alr"; any other name
        /// throws, which the caller turns into a per-session ServerError.
        /// </summary>
        private static Event.Types GetSessionTypeFromName_(string name) {
            if (name.StartsWith("log")) {
                return Event.Types.Log;
            }
            else if (name.StartsWith("alr")) {
                return Event.Types.Alert;
            }
            else throw new Exception("Failed to determine Event session type from name");
        }

        /// <summary>
        /// Every key except [TransmissionType], [ClientId] and [ClientToken] is treated as a shadow
        /// UID whose value is RawBytes.
        /// </summary>
        private IDictionary<string, object> HandleShadowsRequest_(string clientId, IEnumerable<KeyValuePair<string, object>> requestDictionary) {
            IDictionary<string, object> responseData = new Dictionary<string, object>();
            responseData.Add("[TransmissionType]", TransimittedDataTypes.ShadowsRequest);

            foreach (KeyValuePair<string, object> pair in requestDictionary) {
                string sessionName = pair.Key;

                if (!sessionName.Equals("[TransmissionType]") && !sessionName.Equals("[ClientId]")
                    && !sessionName.Equals("[ClientToken]")) {
                    try {
                        tracer_.Info("Going to process shadow with uid {0}", sessionName);
                        WebServiceStatus status = shadowHandler_.HandleShadow(sessionName, (RawBytes)pair.Value);
                        tracer_.Info("Result for shadow with uid {0} is {1}", sessionName, status);
                        responseData.Add(sessionName, (int)status);
                    }
                    catch (Exception e) {
                        tracer_.Error(e, "Failed to process shadow: {0}", sessionName);
                        responseData.Add(sessionName, (int)WebServiceStatus.ServerError);
                    }
                }
            }

            TraceResponseIDictionary_(responseData, clientId);
            return responseData;
        }

        /// <summary>
        /// Unlike the per-entry statuses, which are stored as int, [Result] here holds the
        /// WebServiceStatus enum value itself.
        /// </summary>
        private static IDictionary<string, object> CreateErrorDictionary_(string message) {
            return new Dictionary<string, object>() {
				{"[Result]", WebServiceStatus.ServerError},
				{"[FailureDetails]", message}
			};
        }

        /// <summary>
        /// The token's value is never written, only whether one is present. The [TransmissionType]
        /// and [ClientId] indexers throw when those keys are missing, which HandleRequest_ rules
        /// out beforehand.
        /// </summary>
        private static void TraceRequestIDictionary_(IDictionary<string, object> dictionary) {            
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("A dictionary that was sent from client as a request:");
            builder.AppendFormat("Transmission Type: {0}", dictionary["[TransmissionType]"]);
            builder.AppendLine();
            builder.AppendFormat("ClientId: {0}", dictionary["[ClientId]"]);
            builder.AppendLine();
            // The indexer throws KeyNotFoundException when "[ClientToken]" is absent, so the key
            // is checked before the value.
            builder.AppendFormat("Client token: {0}", dictionary.ContainsKey("[ClientToken]") && dictionary["[ClientToken]"] != null ? "(hidden)" : "(none)");

            foreach (KeyValuePair<string, object> pair in dictionary) {
                if (!pair.Key.Equals("[ClientToken]") && !pair.Key.Equals("[ClientId]")
                    && !pair.Key.Equals("[TransmissionType]") && !pair.Key.Equals("[Result]")) {
                    builder.AppendLine();
                    builder.AppendFormat("Data key name: {0}", pair.Key);
                }
            }

            tracer_.Debug(builder.ToString());
        }

        private static void TraceResponseIDictionary_(IDictionary<string, object> dictionary, string clientId) {
            // Returns early when debug tracing is off, so the response text is built only when it
            // will actually be written.
            if (!tracer_.IsDebugEnabled) {
                return;
            }

            StringBuilder builder = new StringBuilder();
            builder.AppendLine("A dictionary that will be returned to client as a response:");
            builder.AppendFormat("Client id: {0}", clientId);
            builder.AppendLine();
            builder.AppendFormat("Transmission Type: {0}", dictionary["[TransmissionType]"]);            

            // Lists each entry's status next to its key; the reserved keys are left out because
            // they were already written above.
            foreach (KeyValuePair<string, object> pair in dictionary) {
                if (!pair.Key.Equals("[ClientToken]") && !pair.Key.Equals("[ClientId]")
                    && !pair.Key.Equals("[TransmissionType]")) {
                    builder.AppendLine();
                    builder.AppendFormat("Key: {0}, Result:{1}", pair.Key, pair.Value);
                }
            }

            tracer_.Debug(builder.ToString());
        }
    }
}
