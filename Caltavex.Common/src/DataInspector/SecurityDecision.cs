using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// What the inspection decided for an incident.
    /// </summary>
    public class SecurityDecision
    {
        /// <summary>
        /// Creates a decision with no message, data stamp or data change.
        /// </summary>
        public SecurityDecision()
        {
            Message = string.Empty;
            DataStampTag = string.Empty;
            SensitivityLevel = new SensitivityLevel(0, string.Empty, null);
            DataModifications = new List<IDataModificationRequest>();
        }

        /// <summary>The decision a rule makes: its action, event, monitoring level and data stamp.</summary>
        public SecurityDecision(DataSecurityRule rule)
            : this(rule, rule.Action)
        {
        }

        /// <summary>The decision a rule makes, with another action.</summary>
        public SecurityDecision(DataSecurityRule rule, SecurityActions action)
            : this()
        {
            if (rule == null) throw new ArgumentNullException("rule");
            Action = action;
            Events = rule.EventAction;
            MonLevel = rule.MonitoringLevel;
            if (rule.DataStamp != null && rule.DataStamp.EnableDataStamp)
            {
                DataStampTag = rule.DataStamp.DataStampTag ?? string.Empty;
            }
        }

        /// <summary>The security action.</summary>
        public SecurityActions Action { get; set; }

        /// <summary>The event action.</summary>
        public EventActions Events { get; set; }

        /// <summary>The monitoring level (what of the data is kept).</summary>
        public MonitoringLevels MonLevel { get; set; }

        /// <summary>The sensitivity level of the data; a level with an empty name when none was set.</summary>
        public SensitivityLevel SensitivityLevel { get; set; }

        /// <summary>The message shown to the user.</summary>
        public string Message { get; set; }

        /// <summary>The tag stamped on the data; empty for none.</summary>
        public string DataStampTag { get; set; }

        /// <summary>The changes to make to the inspected data.</summary>
        public ICollection<IDataModificationRequest> DataModifications { get; private set; }

        /// <summary>
        /// The decision as &lt;securityDecision action="" description="" modifier="" level=""&gt;:
        /// the action, message, event action and monitoring level by name.
        /// </summary>
        internal XmlElement ToXml_(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("securityDecision");
            element.SetAttribute("action", Action.ToString());
            element.SetAttribute("description", Message ?? string.Empty);
            element.SetAttribute("modifier", Events.ToString());
            element.SetAttribute("level", MonLevel.ToString());
            element.SetAttribute("dataStampTag", DataStampTag ?? string.Empty);
            element.SetAttribute("sensitivityLevel", SensitivityLevel.Name);
            element.SetAttribute("sensitivityPriority", SensitivityLevel.Priority.ToString(CultureInfo.InvariantCulture));
            return element;
        }

        internal static SecurityDecision Parse_(XmlElement element)
        {
            SecurityDecision decision = new SecurityDecision();
            decision.Action = Parse_<SecurityActions>(element, "action");
            decision.Events = Parse_<EventActions>(element, "modifier");
            decision.MonLevel = Parse_<MonitoringLevels>(element, "level");
            decision.Message = element.GetAttribute("description");
            decision.DataStampTag = element.GetAttribute("dataStampTag");
            int priority;
            int.TryParse(element.GetAttribute("sensitivityPriority"), NumberStyles.Integer, CultureInfo.InvariantCulture, out priority);
            decision.SensitivityLevel = new SensitivityLevel(priority, element.GetAttribute("sensitivityLevel"), null);
            return decision;
        }

        private static T Parse_<T>(XmlElement element, string name) where T : struct
        {
            T value;
            return Enum.TryParse(element.GetAttribute(name), true, out value) ? value : default(T);
        }
    }
}
