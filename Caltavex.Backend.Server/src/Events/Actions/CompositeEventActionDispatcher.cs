/*
 * Routes an event action to the dispatcher registered for its action type string. Each added
 * dispatcher is stored under every type it reports, and a later registration for a type replaces
 * the earlier one. Removal drops every type the given dispatcher reports, even a type now owned by
 * another dispatcher. Dispatch and Test throw ArgumentException for a type nobody registered.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using Caltavex.Common.Events;

namespace Caltavex.Backend.Server.Events.Actions {
    public class CompositeEventActionDispatcher : IEventActionDispatcher {
        IDictionary dispatchers_;

        public CompositeEventActionDispatcher() {
            // A HybridDictionary built with this constructor compares string keys
            // case-sensitively, so "Email" and "email" are different types.
            dispatchers_ = new HybridDictionary(5);
        }

        public String[] ActionTypes {
            get {
                String[] actionTypes = new String[dispatchers_.Count];
                int i = 0;
                // The order of the result follows the dictionary's key enumeration, not the order
                // in which dispatchers were added.
                foreach (String actionType in dispatchers_.Keys) {
                    actionTypes[i++] = actionType;
                }
                return actionTypes;
            }
        }

        public void Dispatch(EventAction eventAction, UInt16 eventId, Event formattedEvent, Event ev, EventSource eventSource) {
            GetDispatcher_(eventAction.Type).Dispatch(eventAction, eventId, formattedEvent, ev, eventSource);
        }

        public void Test(EventAction eventAction, UInt16 eventId) {
            GetDispatcher_(eventAction.Type).Test(eventAction, eventId);
        }

        public void AddDispatcher(IEventActionDispatcher dispatcher) {
            if (dispatcher == null) {
                throw new ArgumentNullException("dispatcher");
            }

            foreach (String actionType in dispatcher.ActionTypes) {
                dispatchers_[actionType] = dispatcher;
            }
        }

        public void RemoveDispatcher(IEventActionDispatcher dispatcher) {
            if (dispatcher == null) {
                throw new ArgumentNullException("dispatcher");
            }

            foreach (String actionType in dispatcher.ActionTypes) {
                dispatchers_.Remove(actionType);
            }
        }

        private IEventActionDispatcher GetDispatcher_(string actionType) {
            IEventActionDispatcher eventActionDispatcher = (IEventActionDispatcher)dispatchers_[actionType];
            if (eventActionDispatcher == null) {
                throw new ArgumentException(String.Format("Unsupported event action type '{0}'", actionType));
            }

            return eventActionDispatcher;
        }
    }
}
