/*
 * Finds keyword patterns in the text files behind each RawInfo and turns every hit into
 * MatchedItem records. Search builds one tokenizer and one trie matcher for all patterns and hands
 * each RawInfo to SearchMatches_. SearchMatches_ passes every text file of that RawInfo to
 * ScanInnerFile_, and all three methods share one result list that grows across files. Within a
 * single file, hits are grouped so that each pair of pattern and matched text yields one item
 * holding all of that pair's locations.
 */
namespace Caltavex.Backend.Agent.Controller.Classifier.SearchProviders
{
    /// <summary>
    /// Register with the prefix search storage as well as find the keywords in the file provided
    /// </summary>
    public class SpKeyword : IUnifiedSearchProvider
    {
        /// <summary>
        /// Scan the file for the given matchers match items
        /// match all the words at the same time
        /// use ahocorasick algorithm
        /// Build the list of MatchedItem as we go
        /// </summary>
        public System.Collections.Generic.IList<Caltavex.Common.Events.Inspector.MatchedItem> Search(Caltavex.Common.InspectorEntities.RawInfo[] arrRi, System.Collections.Generic.IEnumerable<Caltavex.Utils.TextExtraction.IPattern> words)
        {
            System.Collections.Generic.List<Caltavex.Common.Events.Inspector.MatchedItem> matchedItems = new System.Collections.Generic.List<Caltavex.Common.Events.Inspector.MatchedItem>();

            bool isAcceptAlernativeTokensAfter = true;

            // The using block disposes the tokenizer when Search leaves it, including through the
            // return inside the block. The matcher built on the tokenizer is used only within this
            // block.
            using (Caltavex.Utils.TextExtraction.CBCTokenizer tokenizer = new Caltavex.Utils.TextExtraction.CBCTokenizer(Caltavex.Utils.TextExtraction.CBCTokenizer.TokenTypes.EWD, 4096))
            {
                Caltavex.Utils.TextExtraction.IMatcher matcher = new Caltavex.Utils.TextExtraction.TrieMatcher(tokenizer, isAcceptAlernativeTokensAfter);
                // The patterns are set once, before any file is scanned, and are reused for every
                // RawInfo.
                matcher.SetPatterns(words);

                foreach (Caltavex.Common.InspectorEntities.RawInfo ri in arrRi)
                {
                    SearchMatches_(ri, matchedItems, matcher, tokenizer);
                }
                return matchedItems;            
            }
        }

        private void SearchMatches_(Caltavex.Common.InspectorEntities.RawInfo ri, System.Collections.Generic.List<Caltavex.Common.Events.Inspector.MatchedItem> matchedItems, Caltavex.Utils.TextExtraction.IMatcher matcher, Caltavex.Utils.TextExtraction.CBCTokenizer tokenizer)
        {
            // A RawInfo with no text byte entries adds nothing to the results.
            if(ri.TextBytesList == null || ri.TextBytesList.Count == 0)
                return;

            foreach(Caltavex.Utils.RawBytes rb in ri.TextBytesList)
            {
                ScanInnerFile_(rb, matcher, matchedItems, tokenizer, ri.Context.Id);
            }          
        }

        private void ScanInnerFile_(Caltavex.Utils.RawBytes rb, Caltavex.Utils.TextExtraction.IMatcher matcher, System.Collections.Generic.List<Caltavex.Common.Events.Inspector.MatchedItem> matchedItems, Caltavex.Utils.TextExtraction.CBCTokenizer tokenizer, int dataItemId)
        {
            // Entries without a file path are skipped, because the matcher is pointed at a file
            // path rather than at bytes in memory.
            if (string.IsNullOrEmpty(rb.FilePath))
                return;

            matcher.SetFileToScan(rb.FilePath, rb.Encoding);

            // Maps each pattern to its matched texts and each text to its MatchedItem for this
            // file only. The same word found again in another file therefore yields a new item.
            System.Collections.Generic.Dictionary<Caltavex.Utils.TextExtraction.IPattern, System.Collections.Generic.Dictionary<string, Caltavex.Common.Events.Inspector.MatchedItem>> localPatternToMatchedItem
                    = new System.Collections.Generic.Dictionary<Caltavex.Utils.TextExtraction.IPattern, System.Collections.Generic.Dictionary<string, Caltavex.Common.Events.Inspector.MatchedItem>>();

            Caltavex.Utils.TextExtraction.IMatch match;
            while ((match = matcher.GetNextMatch()) != null)
            {

                // The matched text is the inner key. For example, if pattern P matches "secret" at
                // offsets 10 and 50, one item is created on the first hit, and both 10 and 50 are
                // added to it as locations.
                string m = match.ToString();
                // One match can satisfy several patterns, and each of those patterns gets its own
                // entry.
                foreach (Caltavex.Utils.TextExtraction.IPattern pattern in match.Patterns)
                {
                    // Every pattern must be a TokenPatternData whose PublicInfo is empty (read as
                    // 0) or converts to an integer; otherwise creating the MatchedItem throws.
                    TokenPatternData tokenKeyword = pattern as TokenPatternData;

                    System.Collections.Generic.Dictionary<string, Caltavex.Common.Events.Inspector.MatchedItem> match2matchedItem;
                    if (!localPatternToMatchedItem.TryGetValue(pattern, out match2matchedItem))
                    {
                        match2matchedItem = new System.Collections.Generic.Dictionary<string, Caltavex.Common.Events.Inspector.MatchedItem>();
                        localPatternToMatchedItem.Add(pattern, match2matchedItem);
                    }
                    Caltavex.Common.Events.Inspector.MatchedItem mi;
                    if (!match2matchedItem.TryGetValue(m, out mi))
                    {
                        mi = new Caltavex.Common.Events.Inspector.MatchedItem(tokenKeyword.ItemId, tokenKeyword.Weight, pattern, dataItemId, m, match.Length, new int[0]);
                        match2matchedItem.Add(m, mi);
                    }
                    mi.AddLocation(match.GlobalIndex);
                }
            }

            // The items of this file are appended to the shared list only after the whole file has
            // been scanned.
            foreach (System.Collections.Generic.Dictionary<string, Caltavex.Common.Events.Inspector.MatchedItem> match2matchedItem in localPatternToMatchedItem.Values)
            {
                matchedItems.AddRange(match2matchedItem.Values);
            }
        }
    }
}
