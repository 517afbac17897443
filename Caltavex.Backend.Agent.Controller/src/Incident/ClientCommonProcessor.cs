/*
 * Stamps incident events with a security incident id, an effective policy signature and a user
 * name taken from a shared info dictionary. Init reads, from XML attributes, the dictionary keys
 * for these three values and the config key of the tracer, so it must run before Process. Process
 * then fills each of the three attributes only where an event lacks it.
 */
using System.Collections;
using System.Xml;
using Caltavex.Common.Events;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Agent.Controller.Incident
{
    public class ClientCommonProcessor : IListProcessor
    {

        #region Init

        /// <summary>
        /// Attribute names read from the init element; each attribute's value is a lookup key, not
        /// the data itself.
        /// </summary>
        public static class InitAttributes
        {
            public const string TracerKey = "tracerKey";
            public const string UserNameKey = "userNameKey";
            public const string PolicySignatureKey = "policyKey";
            public const string IdKey = "idKey";
        }

        private string policySigKey_, userNameKey_, idKey_;
        private Tracer tracer_;

        public void Init(XmlElement initElement, System.Collections.Generic.IDictionary<string, object> config)
        {
            const string nullErrTemplate = "config[{0}] = null";
            string tracerKey = XmlUtils.GetAttributeValue(initElement, InitAttributes.TracerKey, true);
            userNameKey_ = XmlUtils.GetAttributeValue(initElement, InitAttributes.UserNameKey, true);
            policySigKey_ = XmlUtils.GetAttributeValue(initElement, InitAttributes.PolicySignatureKey, true);
            idKey_ = XmlUtils.GetAttributeValue(initElement, InitAttributes.IdKey, true);
            // The config entry is cast to Tracer, so a value of another type throws
            // InvalidCastException, and a null entry is rejected with an ArgumentException that
            // names the key.
            tracer_ = (Tracer)config[tracerKey];
            if (tracer_ == null)
            {
                throw new System.ArgumentException(string.Format(nullErrTemplate, tracerKey));
            }
        }
        #endregion

        public bool Process(System.Collections.IList elements, object info)
        {
            // info must be an IDictionary whose entries at the configured keys are strings or
            // null; a null value means that attribute is not stamped.
            var dict = (IDictionary)info;
            var policy = (string)dict[policySigKey_];
            var user = (string)dict[userNameKey_];
            var id = (string)dict[idKey_];
            // Every element is cast to Event. Existing attributes are never overwritten, and the
            // trace line includes the id only when one was supplied.
            foreach (Event ev in elements)
            {
                if (!ev.Contains(Event.Attributes.SecurityIncidentIdentifier) && id != null)
                {
                    ev[Event.Attributes.SecurityIncidentIdentifier] = id;
                    tracer_.Debug("Event Type {0}, added id attribute '{1}'", ev.Id, id);
                }
                if (!ev.Contains(Event.Attributes.EffectivePolicies) && policy != null)
                {
                    ev[Event.Attributes.EffectivePolicies] = policy;
                    if (id == null)
                        tracer_.Debug("Event Type {0}, added policy signature attribute '{1}'", ev.Id, policy);
                    else
                        tracer_.Debug("Event Type {0}, Id {1}, added policy signature attribute '{2}'", ev.Id, id, policy);
                }
                if (!ev.Contains(Event.Attributes.User) && user != null)
                {
                    ev[Event.Attributes.User] = user;
                    if (id == null)
                        tracer_.Debug("Event Type {0}, added user attribute '{1}'", ev.Id, user);
                    else
                        tracer_.Debug("Event Type {0}, Id {1}, added user attribute '{2}'", ev.Id, id, user);
                }
            }
            // Always reports success; the only other outcome is an exception.
            return true;
        }
    }
}
