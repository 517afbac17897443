using System;
using System.Collections.Generic;
using System.Xml;

using Caltavex.Common.Events.Inspector;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// A security rule an incident triggered, as recorded in the incident.
    /// </summary>
    public class RuleTrace
    {
        internal const string ElementName = "rule";

        /// <summary>Creates an empty trace.</summary>
        public RuleTrace()
        {
            EffectivePredicates = new List<BasePredicateTrace>();
        }

        /// <summary>The rule's definition entry.</summary>
        public string RuleID { get; set; }

        /// <summary>The rule name.</summary>
        public string Name { get; set; }

        /// <summary>The rule's message to the user.</summary>
        public string Message { get; set; }

        /// <summary>What the user answered, as a serialised dictionary; null for nothing.</summary>
        public string AdditionalInfo { get; set; }

        /// <summary>The security action the rule imposes.</summary>
        public SecurityActions OverrideAction { get; set; }

        /// <summary>How the predicates of the rule that decided evaluated.</summary>
        public List<BasePredicateTrace> EffectivePredicates { get; private set; }

        /// <summary>Takes the rule's entry, name, message and action.</summary>
        public void PopulateFromRule(DataSecurityRule rule)
        {
            if (rule == null) throw new ArgumentNullException("rule");
            RuleID = rule.ToDefItem(false).Entry.ToString();
            Name = rule.Name;
            Message = rule.Message == null ? null : rule.Message.Value;
            OverrideAction = rule.Action;
        }

        internal XmlElement ToXml_(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(ElementName);
            element.SetAttribute("id", RuleID ?? string.Empty);
            element.SetAttribute("name", Name ?? string.Empty);
            element.SetAttribute("overrideAction", OverrideAction.ToString());
            if (Message != null)
            {
                element.AppendChild(doc.CreateElement("message")).InnerText = Message;
            }
            if (AdditionalInfo != null)
            {
                element.AppendChild(doc.CreateElement("additionalInfo")).InnerText = AdditionalInfo;
            }
            foreach (BasePredicateTrace trace in EffectivePredicates)
            {
                element.AppendChild(trace.ToXml(doc));
            }
            return element;
        }

        internal static RuleTrace Parse_(XmlElement element)
        {
            RuleTrace trace = new RuleTrace();
            trace.RuleID = element.GetAttribute("id");
            trace.Name = element.GetAttribute("name");
            SecurityActions action;
            Enum.TryParse(element.GetAttribute("overrideAction"), out action);
            trace.OverrideAction = action;
            XmlElement message = element["message"];
            trace.Message = message == null ? null : message.InnerText;
            XmlElement additionalInfo = element["additionalInfo"];
            trace.AdditionalInfo = additionalInfo == null ? null : additionalInfo.InnerText;
            trace.EffectivePredicates.AddRange(BasePredicateTrace.ParseAll_(element));
            return trace;
        }
    }
}
