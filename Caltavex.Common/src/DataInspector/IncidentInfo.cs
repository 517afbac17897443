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
        /// The incident as a &lt;dataIncident version="1"&gt; element: its
        /// &lt;securityDecision&gt; (with the &lt;effectiveRules&gt;), its
        /// &lt;incidentClassification&gt; (classification &lt;tags&gt; and triggered
        /// &lt;securityRules&gt;) and its &lt;dataItem&gt;s. The inspection status stays out.
        /// </summary>
        public XmlElement ToXml(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement(ElementName_);
            element.SetAttribute("version", "1");
            XmlElement decision = (XmlElement)element.AppendChild(SecurityDecision.ToXml_(doc));
            XmlElement effectiveRules = (XmlElement)decision.AppendChild(doc.CreateElement("effectiveRules"));
            foreach (string rule in ListEffectiveRules)
            {
                ((XmlElement)effectiveRules.AppendChild(doc.CreateElement(RuleTrace.ElementName))).SetAttribute("id", rule);
            }
            XmlElement classification = (XmlElement)element.AppendChild(doc.CreateElement("incidentClassification"));
            XmlElement tags = (XmlElement)classification.AppendChild(doc.CreateElement("tags"));
            if (Classifications != null)
            {
                foreach (Classification tag in Classifications.GetClassifications())
                {
                    tags.AppendChild(tag.ToXml_(doc));
                }
            }
            XmlElement rules = (XmlElement)classification.AppendChild(doc.CreateElement("securityRules"));
            foreach (RuleTrace rule in ListTriggeredRules)
            {
                rules.AppendChild(rule.ToXml_(doc));
            }
            foreach (ItemData item in Incident)
            {
                element.AppendChild(item.ToXml_(doc));
            }
            return element;
        }

        /// <summary>
        /// Reads an incident written by <see cref="ToXml"/>; <see cref="Classifications"/> is
        /// null when the incident has no classification tags.
        /// </summary>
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
                foreach (XmlElement rule in decision.SelectNodes("effectiveRules/" + RuleTrace.ElementName))
                {
                    info.ListEffectiveRules.Add(rule.GetAttribute("id"));
                }
            }
            foreach (XmlElement rule in element.SelectNodes("incidentClassification/securityRules/" + RuleTrace.ElementName))
            {
                info.ListTriggeredRules.Add(RuleTrace.Parse_(rule));
            }
            XmlNodeList tags = element.SelectNodes("incidentClassification/tags/classification");
            if (tags.Count > 0)
            {
                info.Classifications = new ClassificationBinder();
                foreach (XmlElement classification in tags)
                {
                    info.Classifications.AddClassification(Classification.Parse_(classification));
                }
            }
            return info;
        }
    }
}
