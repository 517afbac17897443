/*
 * Expands each event carrying user classification rules into one extra event per rule and records
 * each rule's outcome on the original event. Process appends a clone per rule with user scope and
 * that rule's id, name and flags. It also sorts the rule names into success, added and removed
 * lists, which are written back as comma-separated attributes. Init must run first to resolve the
 * tracer from the shared configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using Caltavex.Common.Events;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Backend.Server.Events
{
    public class UserClassificationEventProcessor : IListProcessor
    {
        public bool Process(IList elements, object info)
        {
            //copy to array since we are updatnig the original elements and want to manage a collection of fixed size.
            Event[] events = new Event[elements.Count];
            elements.CopyTo(events, 0);

            foreach (Event e in events)
            {
                // Events without the rules attribute are left unchanged and get no summary
                // attributes.
                if (e.Contains(Event.Attributes.UserClassificationRules))
                {
                    StringBuilder sbUserSuccesses = new StringBuilder();
                    StringBuilder sbUserAdded = new StringBuilder();
                    StringBuilder sbUserRemoved = new StringBuilder();
                    List<ClassificationRule.Metadata> metadata = ClassificationRule.ParseMetadata(e[Event.Attributes.UserClassificationRules]);
                    foreach (ClassificationRule.Metadata userClassificationData in metadata)
                    {
                        Event clone = e.Clone();
                        clone[Event.Attributes.Scope] = ((int)ClassificationRule.Scope.User).ToString();
                        clone[Event.Attributes.UserClassificationId] = userClassificationData.Id;
                        clone[Event.Attributes.UserClassificationName] = userClassificationData.Name;
                        // The flags are stored as the strings "1" or "0".
                        clone[Event.Attributes.UserClassificationEvaluated] = Convert.ToInt32(userClassificationData.Evaluated).ToString();
                        clone[Event.Attributes.UserClassificationAutomaticResult] = Convert.ToInt32(userClassificationData.AutoDecision).ToString();
                        clone[Event.Attributes.UserClassificationUserDecision] = Convert.ToInt32(userClassificationData.ManualDecision).ToString();
                        elements.Add(clone);

                        // Example: rule A decided yes both automatically and manually goes to
                        // successes, B decided only automatically goes to removed, and C decided
                        // only manually goes to added. A rule with neither decision is listed
                        // nowhere.
                        if (userClassificationData.AutoDecision && userClassificationData.ManualDecision)
                        {
                            sbUserSuccesses.AppendFormat(", {0}", userClassificationData.Name);
                        } else if (userClassificationData.AutoDecision)
                        {
                            sbUserRemoved.AppendFormat(", {0}", userClassificationData.Name);
                        } else if (userClassificationData.ManualDecision)
                        {
                            sbUserAdded.AppendFormat(", {0}", userClassificationData.Name);
                        }
                    }

                    TrimAndSetAttribute_(e, Event.Attributes.DataControlClassifySuccesses, sbUserSuccesses);
                    TrimAndSetAttribute_(e, Event.Attributes.DataControlClassifyAdded, sbUserAdded);
                    TrimAndSetAttribute_(e, Event.Attributes.DataControlClassifyRemoved, sbUserRemoved);
                }
            }

            // Returns true in every case, and the appended clones stay in elements.
            return true;
        }

        /// <summary>
        /// Names of the attributes read from the Init XML element.
        /// </summary>
        public abstract class InitAttributes
        {
            public const string TracerKey = "tracerKey";
        }

        private Tracer tracer_;

        /// <summary>
        /// For example, ", A, B" becomes "A, B", and an empty builder gives an empty string. The
        /// builder itself is changed in place.
        /// </summary>
        private static void TrimAndSetAttribute_(Event ev, string att, StringBuilder sb)
        {
            // remove leading ", "
            ev[att] = sb.Length == 0 ? String.Empty : sb.Remove(0, 2).ToString();
        }
        
        #region IListProcessor Members

        /// <summary>
        /// The tracerKey attribute gives the config key. A null entry throws ArgumentException, and
        /// an entry of another type fails the cast.
        /// </summary>
        public void Init(XmlElement initElement, IDictionary<string, object> config)
        {
            string s = XmlUtils.GetAttributeValue(initElement, InitAttributes.TracerKey, true);
            tracer_ = (Tracer)config[s];
            if (tracer_ == null)
            {
                throw new ArgumentException(String.Format("config[{0}] = null", s));
            }
        }

        #endregion
    }
}
