using System.Collections.Generic;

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
    }
}
