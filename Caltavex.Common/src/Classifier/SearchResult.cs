namespace Caltavex.Common.Classifier
{
    /// <summary>
    /// The matches of one search in one data item.
    /// </summary>
    public class SearchResult
    {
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
    }
}
