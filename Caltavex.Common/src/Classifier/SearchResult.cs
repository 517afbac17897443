using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using Caltavex.Common.Events.Inspector;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Common.Classifier
{
    /// <summary>
    /// The matches of one search in one data item.
    /// </summary>
    public class SearchResult
    {
        private readonly List<MatchedItem> matchedItems_ = new List<MatchedItem>();

        /// <summary>
        /// Creates the result of the search rule <paramref name="ruleEntry"/> in the data item
        /// <paramref name="dataItemId"/>.
        /// </summary>
        public SearchResult(int dataItemId, string ruleEntry)
        {
            DataItemId = dataItemId;
            RuleEntry = ruleEntry;
        }

        /// <summary>The id of the data item searched.</summary>
        public int DataItemId { get; private set; }

        /// <summary>The definition entry of the search rule.</summary>
        public string RuleEntry { get; private set; }

        /// <summary>The kind of search.</summary>
        public TokenizationRule.SearchTypes SearchType { get; set; }

        /// <summary>The matches found.</summary>
        public IList<MatchedItem> MatchedItems
        {
            get { return matchedItems_; }
        }

        /// <summary>Adds a match.</summary>
        public void AddMatch(MatchedItem item)
        {
            matchedItems_.Add(item);
        }

        internal XmlElement ToXml_(XmlDocument doc)
        {
            XmlElement element = doc.CreateElement("searchResult");
            element.SetAttribute("dataItemId", DataItemId.ToString(CultureInfo.InvariantCulture));
            element.SetAttribute("ruleEntry", RuleEntry ?? string.Empty);
            element.SetAttribute("searchType", ((int)SearchType).ToString(CultureInfo.InvariantCulture));
            foreach (MatchedItem item in matchedItems_)
            {
                element.AppendChild(item.ToXml_(doc));
            }
            return element;
        }

        internal static SearchResult Parse_(XmlElement element)
        {
            SearchResult result = new SearchResult(int.Parse(element.GetAttribute("dataItemId"), CultureInfo.InvariantCulture),
                element.GetAttribute("ruleEntry"));
            result.SearchType = (TokenizationRule.SearchTypes)int.Parse(element.GetAttribute("searchType"), CultureInfo.InvariantCulture);
            foreach (XmlElement match in element.SelectNodes("match"))
            {
                result.AddMatch(MatchedItem.Parse_(match));
            }
            return result;
        }
    }
}
