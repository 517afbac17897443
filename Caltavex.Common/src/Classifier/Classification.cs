using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

using Caltavex.Common.Events.Inspector;

namespace Caltavex.Common.Classifier
{
    /// <summary>
    /// A classification that applied to an incident, with the search results that made it apply.
    /// </summary>
    public class Classification
    {
        /// <summary>
        /// What a classification does to the data.
        /// </summary>
        public enum TagAction
        {
            /// <summary>The data is tagged with the classification.</summary>
            Tagged,
        }

        /// <summary>
        /// Creates an empty classification.
        /// </summary>
        public Classification()
        {
            SearchResult = new List<SearchResult>();
            PredicatesTrace = new List<BasePredicateTrace>();
        }

        /// <summary>The definition entry of the classification rule.</summary>
        public string ClassificationRuleDefEntry { get; set; }

        /// <summary>The classification name.</summary>
        public string Name { get; set; }

        /// <summary>What the classification does.</summary>
        public TagAction Action { get; set; }

        /// <summary>The tags the classification gives the data.</summary>
        public string[] Tags { get; set; }

        /// <summary>The id of the classified object; -1 for none.</summary>
        public int ClassifiedObjectId { get; set; }

        /// <summary>The search results per data item.</summary>
        public List<SearchResult> SearchResult { get; private set; }

        /// <summary>How the predicates of the classification rule evaluated.</summary>
        public List<BasePredicateTrace> PredicatesTrace { get; set; }

        internal XmlElement ToXml_(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("classification");
            element.SetAttribute("entry", ClassificationRuleDefEntry ?? string.Empty);
            element.SetAttribute("name", Name ?? string.Empty);
            element.SetAttribute("action", ((int)Action).ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("classifiedObjectId", ClassifiedObjectId.ToString(CultureInfo.InvariantCulture));
            foreach (string tag in Tags ?? new string[0])
            {
                element.AppendChild(doc.CreateElement("tag")).InnerText = tag;
            }
            foreach (SearchResult result in SearchResult)
            {
                element.AppendChild(result.ToXml_(doc));
            }
            foreach (BasePredicateTrace trace in PredicatesTrace ?? new List<BasePredicateTrace>())
            {
                element.AppendChild(trace.ToXml(doc));
            }
            return element;
        }

        internal static Classification Parse_(XmlElement element)
        {
            Classification classification = new Classification();
            classification.ClassificationRuleDefEntry = element.GetAttribute("entry");
            classification.Name = element.GetAttribute("name");
            classification.Action = (TagAction)int.Parse(element.GetAttribute("action"), CultureInfo.InvariantCulture);
            classification.ClassifiedObjectId = int.Parse(element.GetAttribute("classifiedObjectId"), CultureInfo.InvariantCulture);
            string[] tags = element.SelectNodes("tag").Cast<XmlNode>().Select(tag => tag.InnerText).ToArray();
            classification.Tags = tags.Length == 0 ? null : tags;
            foreach (XmlElement result in element.SelectNodes("searchResult"))
            {
                classification.SearchResult.Add(Classifier.SearchResult.Parse_(result));
            }
            classification.PredicatesTrace = BasePredicateTrace.ParseAll_(element);
            return classification;
        }
    }
}
