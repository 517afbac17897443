/*
 * Serves definitions requests over a data tunnel. A request dictionary with semicolon-separated
 * text fields is turned into calls to DefinitionsDispatcherWebServiceLogic, and the result is
 * turned back into a response dictionary. The configuration, tracer and logic are static and are
 * built once per process by InitStaticMembers_, which Init_ calls before it initializes the base
 * server with that configuration. Each request is tagged in the tracing thread context between
 * PreProcessRequest_ and PostProcessRequest_. Every failure while handling a request is turned
 * into a dictionary that holds only a failure transmission status.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

using Caltavex.Common;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DataTunnel;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy;


namespace Caltavex.Backend.Server.Policy
{
    public class DefinitionsDispatcherDataTunnelWebServer : BaseDataTunnelHttpServer
    {
        /// <summary>
        /// Serializes InitStaticMembers_ across threads.
        /// </summary>
        private static readonly object LOCK = new object();
        /// <summary>
        /// Key under which GetConfigurationFromAppSettings looks up this server's configuration.
        /// </summary>
        private const string APP_CONFIG_KEY = "DefinitionsDispatcher_IConfiguration";

        /// <summary>
        /// Configuration keys read by InitStaticMembers_ to build the logic object.
        /// </summary>
        public abstract class InitItems
        {
            public const string PolicyDataSource = "policyDataSource";
            public const string DefRevsDataSource = "defRevsDataSource";
            public const string CachedDefinitionsPath = "cachedDefinitionsPath";
            public const string DefinitionsCacheInvalidator = "definitionsCacheInvalidator";
            public const string PolicySymKey = "policySymKey";
        }

        #region Private members

        /// <summary>
        /// A non-null value marks completed initialization. It is volatile because the fast path in
        /// InitStaticMembers_ reads it outside the lock.
        /// </summary>
        private static volatile IConfiguration config_;
        private static Tracer tracer_;
        
        /// <summary>
        /// One instance is shared by all server instances and requests.
        /// </summary>
        private static DefinitionsDispatcherWebServiceLogic definitionDispatcherLogic_;

        #endregion
        #region Protected members

        /// <summary>
        /// Requires five keys, reads the existing and required definitions, asks the logic object
        /// for deltas and builds the response. Any exception, including a deleted-definition abort
        /// raised by the logic, ends in the error dictionary.
        /// </summary>
        protected override IDictionary<string, object> HandleRequest_(IDictionary<string, object> requestData)
        {
            string clientId = null;
            string existingDefsStr = null;
            string reqDefsStr = null;
            try
            {
                tracer_.Info("Began handling Definitions request - parsing request arguments.");

                // Each required key is checked separately. The first missing one is logged and
                // answered with the error dictionary.
                if (!requestData.ContainsKey("[clientId]"))
                {
                    tracer_.Error("Client Id is missing from request");
                    return CreateErrorDictionary_();
                }
                if (!requestData.ContainsKey("[userName]"))
                {
                    tracer_.Error("User name is missing from request");
                    return CreateErrorDictionary_();
                }
                if (!requestData.ContainsKey("[clientVersion]"))
                {
                    tracer_.Error("Client Version is missing from request");
                    return CreateErrorDictionary_();
                }
                if (!requestData.ContainsKey("[existingDefinitions]"))
                {
                    tracer_.Error("Existing Definitions is missing from request");
                    return CreateErrorDictionary_();
                }
                if (!requestData.ContainsKey("[requiredDefinitions]"))
                {
                    tracer_.Error("Required Definitions is missing from request");
                    return CreateErrorDictionary_();
                }

                // The values are cast to string. A value of another type throws and is handled by
                // the outer catch.
                clientId = (string)requestData["[clientId]"];
                string userName = (string)requestData["[userName]"];

                tracer_.Info("Handling Definitions request from client {0} with user {1}", clientId, userName);
                existingDefsStr = (string)requestData["[existingDefinitions]"];
                reqDefsStr = (string)requestData["[requiredDefinitions]"];

                // The existing definitions are "id,revision" pairs separated by ';'. For example,
                // "12,3;40,7;" gives {12: 3, 40: 7}, and the empty item after the trailing ';' is
                // skipped.
                Dictionary<ulong, uint> existingDefs = new Dictionary<ulong, uint>();
                string[] items = existingDefsStr.Split(new char[] { ';' });
                foreach (string item in items)
                {
                    if (item.Length > 0)
                    {
                        // A bad item is logged and dropped while parsing continues with the rest.
                        // Bad items include a missing comma, a non-numeric part, or an id that
                        // appears twice, which makes Add throw.
                        try
                        {
                            string[] item_elements = item.Split(new char[] { ',' });
                            existingDefs.Add(Convert.ToUInt64(item_elements[0]), Convert.ToUInt32(item_elements[1]));
                        }
                        catch (Exception e)
                        {
                            tracer_.Error(e,
                                 "Failed to parse an existing definition from the value: {0}", item);
                        }
                    }
                }

                // The required definitions are ids separated by ';'. For example, "12;40;" gives
                // [12, 40], while entries that fail to parse are dropped without logging and
                // duplicates are kept.
                List<ulong> reqDefs = new List<ulong>();
                {
                    string[] itemIds = reqDefsStr.Split(new char[] { ';' });
                    ulong id;
                    foreach (string curDefIdStr in itemIds)
                    {
                        if (curDefIdStr.Length > 0 && UInt64.TryParse(curDefIdStr, out id))
                        {
                            reqDefs.Add(id);
                        }
                    }
                }

                IList<ulong> defsToFlush;
                IDictionary<ulong, uint> endRevisions;
                IList<RawBytes> resultDicts = 
                    definitionDispatcherLogic_.PublishDefinitions(reqDefs, existingDefs,
                                                      out defsToFlush, out endRevisions);

                // Both fields are sent as empty strings when the logic returns nothing for them.
                string defsToFlushStr = string.Empty, endRevisionsStr = string.Empty;

                // Written in the request's own format, for example [12, 40] becomes "12;40;" with
                // a trailing ';'. The loop variable holds a definition id.
                if (defsToFlush.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (ulong ver in defsToFlush)
                    {
                        sb.Append(ver);
                        sb.Append(';');
                    }

                    defsToFlushStr = sb.ToString();
                }
                                                          
                // Written as "id,revision;" pairs, the same format as the existing definitions.
                // For example, {12: 5} becomes "12,5;".
                if (endRevisions.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (ulong ver in endRevisions.Keys)
                    {
                        sb.Append(ver);
                        sb.Append(',');
                        sb.Append(endRevisions[ver]);
                        sb.Append(';');
                    }

                    endRevisionsStr = sb.ToString();
                }

                IDictionary<string, object> response = new Dictionary<string, object>();
                response.Add("[definitionsToFlush]", defsToFlushStr);
                response.Add("[endRevisions]", endRevisionsStr);
                // The count is followed by one entry per delta, numbered in the order returned.
                // For example, three deltas give [orderedDelta#0] to [orderedDelta#2].
                response.Add("[totalDeltasCount]", resultDicts.Count);

                for (int deltaIndex = 0; deltaIndex < resultDicts.Count; deltaIndex++)
                {
                    response.Add(string.Format("[orderedDelta#{0}]", deltaIndex), resultDicts[deltaIndex]);
                }

                // The OK status is only added on this path. Every other exit returns
                // CreateErrorDictionary_.
                response.Add("[transmissionResult]", ClientConstants.WebServiceStatus.STATUS_OK);
                
                tracer_.Info("Finished handling Definitions request from client {0}", clientId);
                return response;
            }
            catch (Exception e)
            {
                // clientId and the two strings can still be null here if the failure came before
                // they were read.
                tracer_.Error(e, "An error occurred while handling definitions request from client {0} for definitions {1} with existing definitions {2}", clientId, reqDefsStr, existingDefsStr);
                return CreateErrorDictionary_();
            }
        }

        protected override void PreProcessRequest_(HttpContext context)
        {
            // The name set here is removed in PostProcessRequest_.
            TracerFactory.ThreadContext["WebService"] = typeof(DefinitionsDispatcherDataTunnelWebServer).Name;
        }

        protected override void PostProcessRequest_(HttpContext context)
        {
            TracerFactory.ThreadContext.Remove("WebService");
        }

        /// <summary>
        /// Any exception raised while logging is caught and logged, so error handling does not
        /// throw further.
        /// </summary>
        protected override void HandleError_(DataTunnelServerSession session, string errorInformation)
        {
            try
            {
                // TraceRequestData_ reads "[clientVersion]" directly. If that key is missing, the
                // exception is caught below.
                if (session.RequestData != null)
                {
                    TraceRequestData_(session.RequestData);
                }

                tracer_.Error("DataTunnel server for definition dispatcher session {0}, error: {1}, {2}",
                    session.SessionUID, session.SessionError, errorInformation);
            }
            catch (Exception e)
            {
                tracer_.Error(e, "An error occurred while handling data tunnel error");
            }
        }

        /// <summary>
        /// Returns the static tracer, which stays null until InitStaticMembers_ has read it from
        /// the configuration.
        /// </summary>
        protected override Tracer Tracer_
        {
            get
            {
                return tracer_;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Uses a double-checked lock: a volatile check outside LOCK, then a second check inside
        /// it.
        /// </summary>
        private static void InitStaticMembers_()
        {
            if (config_ != null)
            {
                ////already initialized
                return;
            }

            lock (LOCK)
            {
                IConfiguration config = null;
                try
                {
                    // Another thread may have finished initialization while this one waited for
                    // LOCK.
                    if (config_ != null)
                    {
                        ////already initialized
                        return;
                    }

                    // Tracing is configured from the server configuration file before any
                    // configuration item is read.
                    TracerFactory.Configure(Caltavex.Protector.Admin.App.ManagementServer.ManagementServerConstants.ServerConfigurationFile, true);

                    TracerFactory.ThreadContext["WebService"] = typeof(DefinitionsDispatcherDataTunnelWebServer).Name;

                    // config_ is assigned only after the logic is built, and the catch below
                    // disposes the configuration, so a failed start is retried on the next init.
                    config = WebServiceUtils.GetConfigurationFromAppSettings(APP_CONFIG_KEY);
                    // The read lock is held only while the items are pulled out. The finally block
                    // releases it even if building the logic throws.
                    config.AcquireReadLock();
                    try
                    {
                        tracer_ = (Tracer)config["tracer"];

                        // The symmetric key is stored as Base64 text. Invalid text throws
                        // FormatException, which reaches the catch below.
                        definitionDispatcherLogic_ = new DefinitionsDispatcherWebServiceLogic(
                            (IPolicyDataSource)config[InitItems.PolicyDataSource],
                            (IDefinitionToRevisionDS)config[InitItems.DefRevsDataSource],
                            (IDefinitionsCacheInvalidator)config[InitItems.DefinitionsCacheInvalidator],
                            (string)config[InitItems.CachedDefinitionsPath],
                            Convert.FromBase64String((string)config[InitItems.PolicySymKey]),
                            tracer_.Clone("DefinitionsDispatcherWebServiceLogic"));

                    }
                    finally
                    {
                        config.ReleaseReadLock();
                    }

                    tracer_.Info("Successfully initialized Definition Dispatcher Data Tunnnel Web Server");
                    // Assigned last, so other threads only skip initialization once the tracer and
                    // the logic are both set.
                    config_ = config;
                }
                catch (Exception e)
                {
                    // tracer_ is null when the failure happened before it was read from the
                    // configuration.
                    if (tracer_ != null)
                    {
                        tracer_.Fatal(e, "Failed to initialize Definition Dispatcher Data Tunnnel Web Server");
                    }

                    // config_ stays null, so the next call retries initialization instead of
                    // returning early.
                    if (config != null)
                    {
                        config.Dispose();
                    }

                    // Rethrown so that Init_ logs it and fails as well.
                    throw;
                }
            }
        }

        /// <summary>
        /// InitStaticMembers_ must run first because the base initialization receives config_,
        /// which it sets.
        /// </summary>
        protected override void Init_()
        {
            try
            {
                InitStaticMembers_();
                base.InitDataTunnelServer_(config_, "DefinitionsDispatcherDataTunnelServer");
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to properly initialize definitions dispatcher");
                throw;
            }

            tracer_.Info("Initialized");
        }

        /// <summary>
        /// The only field is the transmission failure status, with no deltas or revision fields.
        /// </summary>
        private static IDictionary<string, object> CreateErrorDictionary_()
        {
            IDictionary<string, object> returnDictionary = new Dictionary<string, object>();
            returnDictionary.Add("[transmissionResult]", ClientConstants.WebServiceStatus.STATUS_TRANSMISSION_FAILURE);
            return returnDictionary;
        }

        /// <summary>
        /// Writes only the client version, at debug level.
        /// </summary>
        private static void TraceRequestData_(IDictionary<string, object> dictionary)
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.AppendLine("A dictionary that was sent from client as a request:");
            strBuilder.AppendFormat("Client Version: {0}", dictionary["[clientVersion]"]);

            tracer_.Debug(strBuilder.ToString());
        }

        #endregion
    }
}
