using System.Collections.Generic;
using System.Xml;

using Caltavex.Common.Classifier;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// An inspected incident: its items, its decision and how the decision was reached.
    /// </summary>
    public class IncidentInfo
    {
        private const string ElementName_ = "dataIncident";

        /// <summary>
        /// Creates the incident of the items <paramref name="incident"/>, whose first item is the
        /// root, inspected under <paramref name="inspectionStatus"/>.
        /// </summary>
        public IncidentInfo(IInspectionStatus inspectionStatus, List<ItemData> incident)
        {
            InspectionStatus = inspectionStatus;
            Incident = incident;
            SecurityDecision = new SecurityDecision();
            ListTriggeredRules = new List<RuleTrace>();
            ListEffectiveRules = new List<string>();
        }

        /// <summary>The status of the incident's inspection.</summary>
        public IInspectionStatus InspectionStatus { get; private set; }

        /// <summary>The incident's items.</summary>
        public List<ItemData> Incident { get; private set; }

        /// <summary>The decision.</summary>
        public SecurityDecision SecurityDecision { get; set; }

        /// <summary>The rules the incident triggered.</summary>
        public List<RuleTrace> ListTriggeredRules { get; private set; }

        /// <summary>The ids of the triggered rules that shaped the decision.</summary>
        public List<string> ListEffectiveRules { get; private set; }

        /// <summary>The classifications found; null when classification did not run.</summary>
        public ClassificationBinder Classifications { get; set; }

        /// <summary>
        /// The incident as a &lt;dataIncident&gt; element: its &lt;dataItem&gt;s, decision,
        /// triggered and effective rules and classifications (the inspection status stays out).
        /// </summary>
        public XmlElement ToXml(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(ElementName_);
            foreach (ItemData item in Incident)
            {
                element.AppendChild(item.ToXml_(doc));
            }
            element.AppendChild(SecurityDecision.ToXml_(doc));
            foreach (RuleTrace rule in ListTriggeredRules)
            {
                element.AppendChild(rule.ToXml_(doc));
            }
            foreach (string rule in ListEffectiveRules)
            {
                element.AppendChild(doc.CreateElement("effectiveRule")).InnerText = rule;
            }
            if (Classifications != null)
            {
                XmlElement classifications = (XmlElement)element.AppendChild(doc.CreateElement("classifications"));
                foreach (Classification classification in Classifications.GetClassifications())
                {
                    classifications.AppendChild(classification.ToXml_(doc));
                }
            }
            return element;
        }

        /// <summary>Reads an incident written by <see cref="ToXml"/>.</summary>
        public static IncidentInfo Parse(XmlElement element)
        {
            List<ItemData> items = new List<ItemData>();
            foreach (XmlElement item in element.SelectNodes(ItemData.ElementName))
            {
                items.Add(ItemData.Parse_(item));
            }
            IncidentInfo info = new IncidentInfo(null, items);
            XmlElement decision = element["securityDecision"];
            if (decision != null)
            {
                info.SecurityDecision = SecurityDecision.Parse_(decision);
            }
            foreach (XmlElement rule in element.SelectNodes("triggeredRule"))
            {
                info.ListTriggeredRules.Add(RuleTrace.Parse_(rule));
            }
            foreach (XmlNode rule in element.SelectNodes("effectiveRule"))
            {
                info.ListEffectiveRules.Add(rule.InnerText);
            }
            XmlElement classifications = element["classifications"];
            if (classifications != null)
            {
                info.Classifications = new ClassificationBinder();
                foreach (XmlElement classification in classifications.SelectNodes("classification"))
                {
                    info.Classifications.AddClassification(Classification.Parse_(classification));
                }
            }
            return info;
        }
    }
}
