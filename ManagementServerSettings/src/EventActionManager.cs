using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using Caltavex.Common.Events;
using Caltavex.Common.Mail;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Xml;

using Error = Caltavex.Utils.Exceptions.Errors;

namespace Caltavex
{
    /// <summary>
    /// Encapsulates all logic (via a public API) on managing event actions from the Admin side.
    /// </summary>
    /// <remarks>
    /// "Policies" in this class' source refer to global/specific client polcies - not to the
    /// server's policy.
    /// </remarks>
    [Serializable]
    public class EventActionManager
    {
        #region Consts

        /// <summary>
        /// This key name is not read anywhere in this class.
        /// </summary>
        const string _SerializationInfo = "_eventActionManagerXmlFragment";
        /// <summary>
        /// Key for the global policy inside _policies and the client-event keys; PolicyIds filters
        /// it out, so a client policy whose id is "GLOBAL" would be indistinguishable from the
        /// global one.
        /// </summary>
        const string _GlobalPolicyId = "GLOBAL";

        #endregion

        #region Ctors & Cctor


		/// <summary>
        /// Constructs the event action manager for the <i>console UI</i>, out of the given XML fragment.<br/>
        /// This ctor assumes the object is taken out of storage, and thus do no verification
        /// on its content.
        /// </summary>
        /// <param name="eventActionManagerXmlFragment">The XML fragment to construct this event
        /// action manager root element object out of.</param>
        /// <param name="mailMng">The mail manager to extract email configuration out of.</param>
        public EventActionManager(String eventActionManagerXmlFragment, MailManager mailMng) :
            this(XmlUtils.LoadXml(eventActionManagerXmlFragment, false), mailMng)
        {
        }

        /// <summary>
        /// Constructs the event action manager for the <i>console UI</i>, out of the given XML document.
        /// </summary>
        /// <param name="eventActionManagerXml">The XML document to construct this object out of.</param>
        /// <param name="mailMng">The mail manager to extract email configuration.</param>
        public EventActionManager(XmlDocument eventActionManagerXml, MailManager mailMng)
        {
            // A null mail manager is rejected here because the console path must rewrite SMTP
            // settings of email actions; only the private server constructor passes null and skips
            // that step.
            if(null == mailMng)
            {
                throw new ArgumentException("mailMng");
            }
            _Init(eventActionManagerXml, mailMng);
        }

        /// <summary>
        /// Constructs the event action manager for the server, out of the given XML document.
        /// </summary>
        /// <param name="eventActionManagerXml">The XML document to construct this object out of.</param>
        EventActionManager(XmlDocument eventActionManagerXml)
        {
            _Init(eventActionManagerXml, null);
        }
        #endregion

        /// <summary>
        /// Constructs the old actions bean. Preserves functionality of old event action manager protocol.
        /// </summary>
        /// <param name="eventActionManagerXml">Event action manager XML fragment</param>
        /// <returns>A complete old actions manager built from the given XML</returns>
        public static EventActionManager GetOldActionMamager(String eventActionManagerXml)
        {
            // Builds through the server constructor, so email actions keep the SMTP properties
            // stored in the XML instead of having them taken from a mail manager.
            return new EventActionManager(XmlUtils.LoadXml(eventActionManagerXml, false));
        }
        #region EventActions

        /// <summary>
        /// Gets or sets the event actions definitions.
        /// </summary>
        public ICollection EventActions
        {
            get
            {
                // Returns a snapshot, so callers can add or remove actions while iterating the
                // result.
                return new ArrayList(_eventActions.Values);
            }
            set
            {
                // Replaces the whole set and raises _nextEventActionId past the new ids, but leaves
                // the server and client selections untouched, so selections keyed by ids that are
                // gone stay behind.
                _eventActions.Clear();
                foreach (EventAction ea in value)
                {
                    _nextEventActionId = Math.Max(_nextEventActionId, ea.Id + 1);
                    _eventActions[ea.Id] = ea;
                }
            }
        }

        /// <summary>
        /// Adds a new event action.
        /// </summary>
        /// <param name="name">The name of the event action to add.</param>
        /// <param name="type">The type of the event action to add.</param>
        /// <param name="details">The details of the event action to add.</param>
        public EventAction AddEventAction(string name, string type, string details)
        {
            // Ids grow from the highest id loaded plus one and are never reused within this
            // instance, even after removal.
            int id = _nextEventActionId++;
            EventAction ea = new EventAction(id, name, type, details);
            _eventActions[id] = ea;

            return ea;
        }

        /// <summary>
        /// Removes the given event action.
        /// </summary>
        /// <param name="eventAction">The event action to remove.</param>
        public void RemoveEventAction(EventAction eventAction)
        {
            // Removes only the definition; its server and client selections are not removed, and
            // IsServerEventAction then reports false because it checks the definition too.
            _eventActions.Remove(eventAction.Id);
        }
        #endregion

        #region ServerEvents

        /// <summary>
        /// Sets all event actions to be the given event actions list's ones.
        /// </summary>
        /// <param name="eventActionManager">The event action manager of which to
        /// extract the event actions out of.</param>
        public void SetServerEventActions(EventActionManager eventActionManager)
        {
            // Clears first so the server selection becomes exactly the source's selection, limited
            // to actions this manager also defines.
            _serverEventsPredicate.Clear();

            foreach (EventAction ea in eventActionManager.EventActions)
            {
                if (eventActionManager.IsServerEventAction(ea) && _eventActions.Contains(ea.Id))
                    AddServerEventAction(ea);
            }
        }

        /// <summary>
        /// Returns whether the given event action is a server event action.
        /// </summary>
        /// <param name="eventAction">The event action to check.</param>
        /// <returns>Whether the given event action is a server event action.</returns>
        public bool IsServerEventAction(EventAction eventAction)
        {
            return _eventActions.Contains(eventAction.Id) 
                && _serverEventsPredicate.Contains(eventAction.Id);
        }

        /// <summary>
        /// Adds a new server event action.
        /// </summary>
        /// <param name="eventAction">The event action to add.</param>
        public void AddServerEventAction(EventAction eventAction)
        {
            if (!_eventActions.Contains(eventAction.Id))
            {
                throw new ArgumentException("Unknown event action");
            }

            _serverEventsPredicate[eventAction.Id] = null;
        }

        /// <summary>
        /// Removes the given event action, from the server list.
        /// </summary>
        /// <param name="eventAction">The event action to remove.</param>
        public void RemoveServerEventAction(EventAction eventAction)
        {
            _serverEventsPredicate.Remove(eventAction.Id);
        }
        #endregion

        #region Global Policy


  
        /// <summary>
        /// Sets all global event actions to be of the given event action manager.
        /// </summary>
        /// <param name="eventActionManager">The event action manager of which to extract the event actions out of.</param>
        public void SetGlobalPolicyEventActions(EventActionManager eventActionManager)
        {
            // Clears this manager's global selections before copying, so the result mirrors the
            // source rather than merging with it.
            foreach (EventAction ea in this.EventActions)
            {
                this.RemoveGlobalPolicyEventAction(ea);
            }

            foreach (EventAction ea in eventActionManager.EventActions)
            {
                if (eventActionManager.IsGlobalPolicyEventAction(ea) 
                    && _eventActions.Contains(ea.Id))
                {
                    AddGlobalPolicyEventAction(ea);
                }
            }
        }

        /// <summary>
        /// Returns whether the gievn event action is a global policy event action.
        /// </summary>
        /// <param name="eventAction">The event action to check.</param>
        /// <returns>Whether the gievn event action is a global policy event action.</returns>
        public bool IsGlobalPolicyEventAction(EventAction eventAction)
        {
            return _clientEventsPredicate.Contains(
                _GetClientEventsPredicateKey(eventAction.Id, _GlobalPolicyId));
        }

        /// <summary>
        /// Adds a new global policy event action.
        /// </summary>
        /// <param name="eventAction">The event action to add.</param>
        public void AddGlobalPolicyEventAction(EventAction eventAction)
        {
            if (!_eventActions.Contains(eventAction.Id))
            {
                throw new ArgumentException("invalid event action");
            }

            // Marks the global entry in _policies so ToXml writes a clientEvents element for it;
            // false means it is not flagged as a specific policy in use.
            _policies[_GlobalPolicyId] = false;
            _clientEventsPredicate[_GetClientEventsPredicateKey(eventAction.Id,
                _GlobalPolicyId)] = null;
        }

        /// <summary>
        /// Removed the given event action, from the global policy list.
        /// </summary>
        /// <param name="eventAction">The event action to remove.</param>
        public void RemoveGlobalPolicyEventAction(EventAction eventAction)
        {
            _clientEventsPredicate.Remove(_GetClientEventsPredicateKey(eventAction.Id,
                _GlobalPolicyId));
        }
        #endregion

        #region Client Policies

        /// <summary>
        /// Sets all client specific event actions for the given policy id.
        /// </summary>
        /// <param name="eventActionManager">The event action manager of which to
        /// extract the event actions out of.</param>
        /// <param name="policyId">The relevant policy id.</param>
        public void SetClientEventActions(EventActionManager eventActionManager, object policyId)
        {
            // Policy ids are normalised to strings everywhere, so an int 5 and the string "5"
            // address the same policy and key.
            policyId = policyId.ToString();

            foreach (EventAction ea in this.EventActions)
            {
                this.RemoveClientEventAction(ea, policyId);
            }

            // Dropping the entry before copying makes the policy fall back to global event actions
            // unless the source still defines it below.
            _policies.Remove(policyId); // To revert a policy back to global event actions!

            foreach (EventAction ea in eventActionManager.EventActions)
            {
                if (eventActionManager.IsClientEventAction(ea, policyId) 
                    && _eventActions.Contains(ea.Id))
                {
                    // AddClientEventAction recreates the _policies entry as false when any action
                    // is copied; the enabled flag is restored only by the copy that follows.
                    this.AddClientEventAction(ea, policyId);
                }
            }
            // Copies the source's enabled flag so a policy enabled there stays enabled here.
            if (eventActionManager._policies.Contains(policyId))
            {
                _policies[policyId] = eventActionManager._policies[policyId];
            }
        }

        /// <summary>
        /// Returns whether the given event action is a client specific event action for the
        /// given policy id.
        /// </summary>
        /// <param name="eventAction">The event action to check.</param>
        /// <param name="policyId">The relevant policy id.</param>
        /// <returns>Whether the given event action is a client specific event action for the
        /// given policy id.</returns>
        public bool IsClientEventAction(EventAction eventAction, object policyId)
        {
            policyId = policyId.ToString();

            return _clientEventsPredicate.Contains(
                _GetClientEventsPredicateKey(eventAction.Id, policyId));
        }

        /// <summary>
        /// Adds a new client specific event action for the given policy id.
        /// </summary>
        /// <param name="eventAction">The event action to add.</param>
        /// <param name="policyId">The relevant policy id.</param>
        public void AddClientEventAction(EventAction eventAction, object policyId)
        {
            policyId = policyId.ToString();

            if (!_eventActions.Contains(eventAction.Id))
            {
                throw new ArgumentException("invalid event action");
            }

            if (!_policies.Contains(policyId))
            {
                // A new policy starts disabled; an existing one keeps its enabled flag.
                _policies[policyId] = false;
            }

            _clientEventsPredicate[_GetClientEventsPredicateKey(eventAction.Id, policyId)]
                = null;
        }

        /// <summary>
        /// Removes the given event action, from the list of client specific event actions for
        /// the given policy id.
        /// </summary>
        /// <param name="eventAction">The event action to remove.</param>
        /// <param name="policyId">The relevant policy id.</param>
        public void RemoveClientEventAction(EventAction eventAction, object policyId)
        {
            policyId = policyId.ToString();

            _clientEventsPredicate.Remove(_GetClientEventsPredicateKey(eventAction.Id, policyId));
        }

        /// <summary>
        /// Sets whether client specific event actions are in use for the given policy id,
        /// </summary>
        /// <param name="policyId">The relevant policy id.</param>
        /// <param name="useSpecificEventActions">Whether client specific event actions are in use.</param>
        public void SetUsageOfClientSpecificEventActions(object policyId,
            bool useSpecificEventActions)
        {
            policyId = policyId.ToString();

            _policies[policyId] = useSpecificEventActions;
        }

        /// <summary>
        /// Returns whether client specific event actions are in use for the given policy id.
        /// </summary>
        /// <param name="policyId">The relevant policy id.</param>
        /// <returns>Whether client specific event actions are in use for the given policy id.</returns>
        public bool GetUsageOfClientSpecificEventActions(object policyId)
        {
            policyId = policyId.ToString();

            if (!_policies.Contains(policyId))
            {
                // An unknown policy reads as not using specific event actions.
                return false;
            }
            return  (bool)_policies[policyId];
        }

        /// <summary>
        /// Deletes all client specific event actions for the given policy id.
        /// </summary>
        /// <param name="policyId">The relevant policy id.</param>
        public void DeleteClientEventActions(object policyId)
        {
            policyId = policyId.ToString();

            _policies.Remove(policyId);

            // The prefix includes the trailing "__", so deleting policy "1" matches "__1__..." but
            // not "__12__...".
            string prefix = _GetClientEventsPredicateKeyPolicyPrefix(policyId);
            // Keys are copied first because removing from a Hashtable while enumerating its live
            // key collection throws.
            ArrayList keys = new ArrayList(_clientEventsPredicate.Keys);
            foreach (string key in keys)
            {
                if (key.StartsWith(prefix))
                    _clientEventsPredicate.Remove(key);
            }
        }

        /// <summary>
        /// Gets the ids of all client specific policies defined.
        /// </summary>
        public ICollection PolicyIds
        {
            get
            {
                ArrayList policies = new ArrayList(_policies.Count);
                foreach (Object key in _policies.Keys)
                {
                    // Equals is used because keys are boxed objects; it excludes the global entry
                    // so only specific policies are listed.
                    if(!key.Equals(_GlobalPolicyId))
                    {
                        policies.Add(key);
                    }

                }
                return policies;
            }
        }
        #endregion

        #region Xml

        /// <summary>
        /// Returns a string from this event action manager.
        /// </summary>
        /// <returns>A string from this event action manager.</returns>
        public override string ToString()
        {
            return XmlUtils.ToString(ToXml().DocumentElement, true);
        }

        /// <summary>
        /// Returns an XML document from this event action manager.
        /// </summary>
        /// <returns>An XML document from this event action manager.</returns>
        public XmlDocument ToXml()
        {
            XmlDocument xdoc = new XmlDocument();
            XmlElement rootEl = xdoc.CreateElement(Xml.TagEventActionManager);
            xdoc.AppendChild(rootEl);

            // Event actions
            {
                XmlElement eventActionsEl = xdoc.CreateElement(Xml.TagEventActions);
                rootEl.AppendChild(eventActionsEl);

                foreach (EventAction ea in _eventActions.Values)
                {
                    XmlNode node = xdoc.ImportNode(ea.ToXml(), true);
                    eventActionsEl.AppendChild(node);
                }
            }

            // Server events
            {
                XmlElement serverEventsEl = xdoc.CreateElement(Xml.TagServerEvents);
                rootEl.AppendChild(serverEventsEl);

                foreach (int eventId in _serverEventsPredicate.Keys)
                {
                    _AddIdElement(serverEventsEl, eventId);
                }
            }

            // Client events
            foreach (object policyId in _policies.Keys)
            {
                XmlElement clientEventsEl = xdoc.CreateElement(Xml.TagClientEvents);
                rootEl.AppendChild(clientEventsEl);

                XmlUtils.SetAttributeValue(clientEventsEl, Xml.AtrPolicyId,
                    policyId.ToString(), false);

                // The enabled attribute is written only when true; _Init treats a missing
                // attribute as false.
                if (GetUsageOfClientSpecificEventActions(policyId))
                {
                    XmlUtils.SetAttributeValue(clientEventsEl, Xml.AtrEnabled, true.ToString(),
                        false);
                }

                foreach (EventAction ea in _eventActions.Values)
                {
                    if (IsClientEventAction(ea, policyId))
                    {
                        _AddIdElement(clientEventsEl, ea.Id);
                    }
                }
            }

            return xdoc;
        }

        #endregion

        #region Helper Method

        /// <summary>
        /// Sets this event action manager's members according to the given event action manager XML document.
        /// </summary>
        /// <param name="eventActionManagerXml">The event action manager XML document to take event actions out of.</param>
        /// <param name="mailMng">(only for Console UI event action managers) The
        /// mail manager to take email configuration out of.</param>
        void _Init(XmlDocument eventActionManagerXml, MailManager mailMng)
        {
            // Reset before loading so the next id becomes one past the highest loaded id; for ids
            // 0, 3 and 7 the next new action gets 8.
            _nextEventActionId = 0;

            XmlElement eventActionsEl = XmlUtils.GetFirstMatchingChildXmlElement(
                eventActionManagerXml.DocumentElement, Xml.TagEventActions, true);
            // Uses the literal "eventAction" tag, which must match what EventAction.ToXml emits
            // for round trips to work.
            XmlNodeList eventActionsEls = eventActionsEl.SelectNodes("eventAction");
            bool validEventAction = true;

            // Five spare slots leave room for a few added actions before the table grows.
            _eventActions = new Hashtable(eventActionsEls.Count + 5);
            foreach (XmlElement cur in eventActionsEls)
            {
                validEventAction = true;
                EventAction ea = new EventAction(cur);

                // Only the console path (non-null mail manager) refreshes SMTP details; an unknown
                // "from" sender aborts the whole load.
                if (ea.Type == "Email" && mailMng != null)
                {
                    string mailFrom = ea.GetProperty("from");
                    MailSender mailSender = mailMng.GetSender(mailFrom); 

                    if ( mailSender == null)
                    {
                        throw new SOperationAbortedException(Error.InvalidEmailSender);
                    }
                    // when taking event actions out of storage, we only need the "from" email address
                    // in order to determine which smtp settings we should use. This doesn't mean
                    // that console UI and server might have different smtp stetting per a specific mail from
                    // address. Therefore, we set all of the smtp configuration relevant properties in this
                    // email event action from mail manager's sender.

                    ea.SetProperty("smtpServer",
                        mailSender.SmtpServer);
                    ea.SetProperty("smtpServerPort",
                        mailSender.SmtpServerPort);
                    ea.SetProperty("user",
                        mailSender.UserName);
                    ea.SetProperty("password",
                        mailSender.UserPassword);
                    ea.SetProperty("auth",
                        mailSender.Authenticate.ToString());
                }

                if (validEventAction)
                {
                    int id = ea.Id;
                    // Math.Max keeps the counter correct whatever order the ids appear in the XML.
                    _nextEventActionId = Math.Max(_nextEventActionId, id + 1);
                    _eventActions[id] = ea;
                }
            }

            XmlElement serverEventsEl = XmlUtils.GetFirstMatchingChildXmlElement(
                eventActionManagerXml.DocumentElement, Xml.TagServerEvents, true);
            {
                int id;

                XmlNodeList ids = serverEventsEl.SelectNodes(Xml.TagId);
                _serverEventsPredicate = new Hashtable(_eventActions.Count);
                foreach (XmlElement cur in ids)
                {
                    id = Convert.ToInt32(cur.InnerText);
                    // Ids with no matching definition are silently dropped, here and for client
                    // events below.
                    if (_eventActions.Contains(id))
                    {
                        _serverEventsPredicate[id] = null;
                    }
                }
            }


            XmlNodeList clientEventsEls = eventActionManagerXml.DocumentElement.SelectNodes(
                Xml.TagClientEvents);
            _clientEventsPredicate = new Hashtable(clientEventsEls.Count);
            _policies = new Hashtable(clientEventsEls.Count);
            foreach (XmlElement el in clientEventsEls)
            {
                string policyId = XmlUtils.GetAttributeValue(el, Xml.AtrPolicyId, true);
                string enabled = XmlUtils.GetAttributeValue(el, Xml.AtrEnabled, false);              
                // A missing enabled attribute means false; any other text than "True" or "False"
                // makes bool.Parse throw.
                if (enabled == null)
                {
                    enabled = (false).ToString();
                }
                _policies[policyId] = bool.Parse(enabled);
                XmlNodeList ids = el.SelectNodes(Xml.TagId);
            
                foreach (XmlElement cur in ids)
                {
                    int id = Convert.ToInt32(cur.InnerText);
                    if (_eventActions.Contains(id))
                    {
                        _clientEventsPredicate[_GetClientEventsPredicateKey(id, policyId)] = null;
                    }
                }
            }// foreach
        }

        /// <summary>
        /// Sets this event action manager's members according to the given event action manager
        /// XML fragment.
        /// </summary>
        /// <param name="eventActionManagementXmlFragment">The event action manager XML fragment to
        /// take event actions out of.</param>
        /// <param name="mailMng">(only for Console UI event action managers) The
        /// mail manager to take email configuration out of.</param>
        void _Init(string eventActionManagementXmlFragment, MailManager mailMng)
        {
            _Init(XmlUtils.LoadXml(eventActionManagementXmlFragment, false), mailMng);
        }
        #endregion

        #region Helper Methods (duh)

        /// <summary>
        /// Returns the client events predicate hashtable key to access specific client (and global) 
        /// events predicate's values.
        /// </summary>
        string _GetClientEventsPredicateKey(int eventActionId, object policyId)
        {
            // Builds "__policyId__eventId__", e.g. policy 12 and action 3 give "__12__3__"; the
            // prefix helper must stay in step with this format for DeleteClientEventActions.
            return $"{ _GetClientEventsPredicateKeyPolicyPrefix(policyId) }{ eventActionId }__";
        }

        string _GetClientEventsPredicateKeyPolicyPrefix(object policyId)
        {
            return $"__{ policyId }__";
        }

        /// <summary>
        /// Appends an 'id' element, to the given parent, with the given id value.
        /// </summary>
        /// <param name="parent">The element to append the new id element to.</param>
        /// <param name="id">The id value to place in the new element.</param>
        void _AddIdElement(XmlElement parent, int id)
        {
            XmlElement idEl = parent.OwnerDocument.CreateElement(Xml.TagId);
            idEl.InnerText = id.ToString();

            parent.AppendChild(idEl);
        }

        #endregion

        #region Members

        int _nextEventActionId = 0;

        /// <summary>
        /// Holds all event actions defined in the keys.
        /// </summary>
        /// <remarks>Hashtable of (int)EventAction.Id : EventAction</remarks>
        IDictionary _eventActions = null;

        /// <summary>
        /// Indicates an event action is applicable to all server events, via it's key existing
        /// in the _serverEventsPredicate HashTable.
        /// </summary>
        /// <remarks>Hashtable of (int)EventAction.Id : null</remarks>
        IDictionary _serverEventsPredicate = null;

        /// <summary>
        /// Indicates an event action is applicable to all clent events, via it's key existing
        /// in the _clientEventsPredicate HashTable.
        /// </summary>
        /// <remarks>Hashtable of __policyId__eventId__ : null</remarks>
        IDictionary _clientEventsPredicate = null;

        /// <summary>
        /// Exists for every specific policy id on the console UI; Specific policy id values
        /// indicate whether the specific policy is in use.
        /// On the server held solely for naming-matter consistency.
        /// </summary>
        /// <remarks>Hashtable of (string)policyId : (bool)IsEnabled</remarks>
        IDictionary _policies = null;

        #endregion

		#region Xml
		
		/// <summary>
		/// Encapsulates all XML-related constant text to be only in that class.
		/// </summary>
		public abstract class Xml
		{
			// Defines class' internal XML fragment:
			/// <summary>Fragment's root tag.</summary>
			public const String TagEventActionManager   = "eventActionManager";
			
			/// <summary>Tag which encapsulates all event actions.</summary>
			public const String TagEventActions         = "eventActions";

			/// <summary>Tag which encapsulates server's selected event actions.</summary>
			public const String TagServerEvents         = "serverEvents";
			public const String TagClientEvents         = "clientEvents";
			public const String TagId                   = "id";

			// Attributes
			public const String AtrPolicyId             = "policyId";
			public const String AtrEnabled		        = "enabled";
		}
		
		#endregion
	}
}
