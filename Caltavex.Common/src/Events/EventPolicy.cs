using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Common.Policy;

namespace Caltavex.Common.Events
{
    /// <summary>
    /// What the server does with each of its events: the action of each event id listed in the
    /// policy XML <c>&lt;eventPolicy&gt;&lt;event id="ClientResetStatusSucceeded" action="Log"/&gt;...&lt;/eventPolicy&gt;</c>
    /// (ids and actions by name or number), and a default action for the others.
    /// </summary>
    public class EventPolicy
    {
        private readonly EventActions defaultAction_;
        private volatile Dictionary<Event.Ids, EventActions> actions_;

        /// <summary>A policy of the XML, with the action of the events it does not list.</summary>
        public EventPolicy(EventActions defaultAction, XmlElement policy)
        {
            defaultAction_ = defaultAction;
            Reset(policy);
        }

        /// <summary>The action of an event.</summary>
        public EventActions GetAction(Event.Ids eventId)
        {
            EventActions action;
            return actions_.TryGetValue(eventId, out action) ? action : defaultAction_;
        }

        /// <summary>Replaces the actions by those of the XML.</summary>
        public void Reset(XmlElement policy)
        {
            Dictionary<Event.Ids, EventActions> actions = new Dictionary<Event.Ids, EventActions>();
            if (policy != null)
            {
                foreach (XmlElement element in policy.SelectNodes("event"))
                {
                    actions[(Event.Ids)Enum.Parse(typeof(Event.Ids), element.GetAttribute("id"))] =
                        (EventActions)Enum.Parse(typeof(EventActions), element.GetAttribute("action"));
                }
            }
            actions_ = actions;
        }
    }
}
