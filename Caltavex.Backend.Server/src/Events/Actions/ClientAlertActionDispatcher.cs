/*
 * Filters batches of incoming events down to alerts from client sources and runs the configured
 * actions for each one. Init must run first: it reads settings and config-dictionary key names
 * from an XML element, takes the shared action lists, localizer and impersonator from that
 * dictionary, and builds one composite dispatcher over event-log, email, SNMP trap, executable and
 * syslog dispatchers. For each event, Process picks the actions for its policy ID, or the global
 * actions when there are none. Each list is copied under its own lock, and the copy is reused
 * across consecutive events. Every action goes to the composite, which routes it by action type; a
 * failing action is traced and the remaining ones still run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Xml;

using Caltavex.Common.Events;

namespace Caltavex.Backend.Server.Events.Actions {
    public class ClientAlertActionDispatcher : IListProcessor {
        /// <summary>
        /// The attributes ending in Key hold names of entries in the config dictionary passed to
        /// Init, not values; the others hold settings that Init parses directly.
        /// </summary>
        public static class InitAttributes {
            public const string GlobalEventActionsKey = "globalEventActionsKey";
            public const string SpecificEventActionsKey = "specificEventActionsKey";
            public const string EventProcessorKey = "eventProcessorKey";
            public const string EventLocalizerKey = "eventLocalizerKey";
            public const string ImpersonatorKey = "impersonatorKey";

            public const string EventLogName = "eventLogName";
            public const string EventLogShowMultiLineMessages = "eventLogShowMultiLineMessages";
            public const string EmailSendTimeout = "emailSendTimeout";
            public const string SnmpEnterpriseOid = "snmpEnterpriseOid";
            public const string SnmpMessageOid = "snmpMessageOid";
            public const string SyslogFacility = "syslogFacility";
            public const string SyslogLevel = "syslogLevel";
        }

        /// <summary>
        /// Shared through the config dictionary, so reads lock on the list itself and copy it,
        /// letting dispatch run outside the lock.
        /// </summary>
        private IList globalEventActions_;
        /// <summary>
        /// Maps a policy ID to an IList of actions; it is locked and copied the same way as the
        /// global list.
        /// </summary>
        private IDictionary specificEventActions_;

        private IEventActionDispatcher eventActionDispatcher_;
        private EventLocalizer eventLocalizer_;

        private EventEventLogDispatcher eventLogDispatcher_;

        private readonly Tracer tracer_ = TracerFactory.GetTracer(typeof(ClientAlertActionDispatcher));

        /// <summary>
        /// Kept as a field so EventExeRunner can forward to it; that property only works after Init
        /// has created this dispatcher.
        /// </summary>
        private EventExeDispatcher exeDispatcher_;

        private string productName_;
        /// <summary>
        /// Static, so every instance shares it; Init hands the value current at that moment to the
        /// event-log dispatcher, so it must be set before Init.
        /// </summary>
        private static string companyName_;

        public EventExeDispatcher.EventExeRunnerHandler EventExeRunner {
            get {
                return exeDispatcher_.EventExeRunner;
            }
            set {
                exeDispatcher_.EventExeRunner = value;
            }
        }

        /// <summary>
        /// Read once by Init and copied into the event-log, email and SNMP dispatchers, so it must
        /// be set before Init; later changes do not reach them.
        /// </summary>
        public string ProductName {
            get {
                return productName_;
            }
            set {
                productName_ = value;
            }
        }

        public static string CompanyName {
            get {
                return companyName_;
            }
            set {
                companyName_ = value;
            }
        }

        /// <summary>
        /// Returns true on every path. Empty batches, non-alert contexts and non-client sources are
        /// skipped quietly, and dispatch failures are absorbed further down.
        /// </summary>
        public bool Process(IList events, object info) {
            if (events.Count == 0) {
                return true;
            }

            // info must be an EventProcessingContext, otherwise this cast throws
            // InvalidCastException out of Process.
            EventProcessingContext processingContext = (EventProcessingContext)info;
            if (processingContext.Type != Event.Types.Alert) {
                return true;
            }

            ClientEventSource eventSource = processingContext.Source as ClientEventSource;
            if (eventSource == null) {
                return true;
            }

            DispatchEventActions_(eventSource, events);

            return true;

        }

        public void Init(XmlElement initElement, IDictionary<string, object> config) {
            string globalEventActionsKey = XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.GlobalEventActionsKey, true);
            string specificEventActionsKey = XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.SpecificEventActionsKey, true);
            string eventLocalizerKey = XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.EventLocalizerKey, true);
            string impersonatorKey = XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.ImpersonatorKey, true);

            globalEventActions_ = (IList)config[globalEventActionsKey];
            specificEventActions_ = (IDictionary)config[specificEventActionsKey];
            eventLocalizer_ = (EventLocalizer)config[eventLocalizerKey];

            Utils.WinOS.WindowsUserImpersonator impersonator = (Utils.WinOS.WindowsUserImpersonator)config[impersonatorKey];

            string eventLogName = XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.EventLogName, true);
            // bool.Parse and Int32.Parse below throw FormatException on malformed attribute text,
            // which aborts Init before any dispatcher is registered.
            bool eventLogShowMultiLineMessages = bool.Parse(XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.EventLogShowMultiLineMessages, true));
            eventLogDispatcher_ = new EventEventLogDispatcher(impersonator, eventLocalizer_, eventLogName, CompanyName, eventLogShowMultiLineMessages);

            int emailSendTimeout = Int32.Parse(XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.EmailSendTimeout, true));
            EventEmailDispatcher eventEmailDispatcher = new EventEmailDispatcher(impersonator, eventLocalizer_, emailSendTimeout);

            string snmpMessageOid = XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.SnmpMessageOid, true);
            string snmpEnterpriseOid = XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.SnmpEnterpriseOid, true);
            EventSnmpTrapDispatcher eventSnmpTrapDispatcher = new EventSnmpTrapDispatcher(eventLocalizer_, snmpEnterpriseOid, snmpMessageOid);

            exeDispatcher_ = new EventExeDispatcher(impersonator, eventLocalizer_);

            // The numbers are cast straight to the enums, and a C# enum cast accepts any int, so
            // an unlisted value is passed through as is.
            EventSyslogDispatcher.Facility syslogFacility = (EventSyslogDispatcher.Facility)int.Parse(XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.SyslogFacility, true));
            EventSyslogDispatcher.Level syslogLevel = (EventSyslogDispatcher.Level)int.Parse(XmlUtils.GetAttributeValue(initElement, ClientAlertActionDispatcher.InitAttributes.SyslogLevel, true));
            EventSyslogDispatcher syslogDispatcher = new EventSyslogDispatcher(eventLocalizer_, syslogFacility, syslogLevel);

            // Chained assignment: the same product name is copied into all three dispatchers in
            // one statement.
            eventSnmpTrapDispatcher.ProductName = eventEmailDispatcher.ProductName = eventLogDispatcher_.ProductName = this.ProductName;

            //
            // Composite
            //

            CompositeEventActionDispatcher eventActionDispatcher = new CompositeEventActionDispatcher();

            // AddDispatcher registers a dispatcher under each action type it reports, so if two of
            // these claimed the same type, the later one would win.
            eventActionDispatcher.AddDispatcher(eventLogDispatcher_);
            eventActionDispatcher.AddDispatcher(eventEmailDispatcher);
            eventActionDispatcher.AddDispatcher(eventSnmpTrapDispatcher);
            eventActionDispatcher.AddDispatcher(exeDispatcher_);
            eventActionDispatcher.AddDispatcher(syslogDispatcher);

            eventActionDispatcher_ = eventActionDispatcher;
        }

        /// <summary>
        /// Walks the batch once and caches lookups between events. For example, with policy IDs A,
        /// A, B and a missing ID: the first A locks and copies, the second A reuses that copy, B
        /// locks again, and the event without an ID is warned about and takes the global list,
        /// which is copied only once per batch.
        /// </summary>
        private void DispatchEventActions_(ClientEventSource eventSource, IList events) {
            IList globalEventActionsCopy = null;    // Consistent snapshot of global actions
            IList specificEventActionsCopy = null;  // Consistent snapshot of specific actions
            bool copiedGlobal = false;
            String lastPolicyId = null; // Policy id of last dispatched event

            foreach (Event ev in events) {
                String ruleId = ev[Event.Attributes.PolicyId];
                IList eventActions = null;

                if (ruleId != null) {
                    //
                    // Copy specific event actions
                    //
                    if (ruleId.Equals(lastPolicyId)) {
                        // When the previous lookup for this same policy found nothing, the copy is
                        // null, so this event also falls through to the global actions.
                        eventActions = specificEventActionsCopy;
                    }
                    else {
                        lock (specificEventActions_) {
                            // Cleared first so that a policy with no entry does not reuse the
                            // previous policy's list.
                            specificEventActionsCopy = null;
                            if (specificEventActions_.Contains(ruleId)) {
                                specificEventActionsCopy = new ArrayList((IList)specificEventActions_[ruleId]); // ArrayList(ICollection) overload is used for copying
                                eventActions = specificEventActionsCopy;
                            }

                            // Recorded even when the policy has no entry, so repeated events for a
                            // missing policy skip the locked lookup.
                            lastPolicyId = ruleId;
                        }
                    }
                }
                else {
                    tracer_.Warning("Client event {0} does not have a policy ID", ev.Id);
                }


                //
                // Copy global actions
                //

                if (eventActions == null) {
                    // copiedGlobal is set even when the global list was empty; later events then
                    // reuse a null copy and dispatch nothing, without locking again.
                    if (copiedGlobal) {
                        eventActions = globalEventActionsCopy;
                    }
                    else {
                        lock (globalEventActions_) {
                            if (globalEventActions_.Count > 0) {
                                globalEventActionsCopy = new ArrayList(globalEventActions_); // ArrayList(ICollection) overload is used for copying
                                eventActions = globalEventActionsCopy;
                            }
                        }

                        copiedGlobal = true;
                    }
                }


                //
                // Dispatch event actions
                //

                if (eventActions != null && eventActions.Count > 0) {
                    // Localization happens only when there is something to dispatch. Both the
                    // localized event and the original are passed on, because dispatchers receive
                    // both.
                    Event localizedEvent = eventLocalizer_.Localize(ev);
                    localizedEvent = eventLocalizer_.FormatDateTime(localizedEvent);

                    DispatchEventActions_(eventActions, eventSource, ev, localizedEvent);
                }

            }
        }

        /// <summary>
        /// Each action is dispatched in its own try block, so one failing action does not stop the
        /// rest of the list for this event.
        /// </summary>
        private void DispatchEventActions_(IList eventActions, EventSource eventSource, Event ev, Event localizedEvent) {
            foreach (EventAction eventAction in eventActions) {
                try {
                    // Derived from the event's ID on every iteration, giving the same value for
                    // each action of the event.
                    UInt16 eventId = EventUtils.GetDispatchedEventId(ev.Id);
                    eventActionDispatcher_.Dispatch(eventAction, eventId, localizedEvent, ev, eventSource);
                }
                catch (Exception e) {
                    tracer_.Warning(e, "Failed to dispatch client event action '{0}' for a '{1}' event", eventAction.Name, ev.Id);
                }
            }
        }

    }
}
