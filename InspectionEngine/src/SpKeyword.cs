/*
 * Finds keyword patterns in a batch of raw infos and reports one matched item for each pattern and
 * distinct matched text, carrying every location where that text occurred. Search builds one
 * tokenizer and trie matcher and loads the patterns once. Each raw info is then scanned either
 * file by file from its text-bytes list or as a single in-memory string. Both routes reset the
 * shared matcher before draining it in ScanInnerFile_, and results from all raw infos accumulate
 * in one list.
 */
using Caltavex.Backend.Agent.Controller.Classifier.SearchProviders;
namespace Caltavex
{
    using System;
    using System.Collections.Generic;

    using Caltavex.Common.Events.Inspector;
    using Caltavex.Common.InspectorEntities;

    using Caltavex.Utils;
    using Caltavex.Utils.TextExtraction;

    /// <summary>
    /// Describes keyword searching
    /// </summary>
    public class SpKeyword : IUnifiedSearchProvider
    {
        #region UnifiedSP structures

        /// <summary>
        /// Returns an empty list when there are no raw infos or nothing matches. The list outlives
        /// the tokenizer, which is disposed when the using block exits after the return value is
        /// taken.
        /// </summary>
        public IList<MatchedItem> Search(RawInfo[] arrRi, IEnumerable<IPattern> words)
        {
            List<MatchedItem> matchedItems = new List<MatchedItem>();

            const bool equalCase = true;

            using (CBCTokenizer tokenizer = new CBCTokenizer(CBCTokenizer.TokenTypes.All, 4096))
            {
                IMatcher matcher = new TrieMatcher(tokenizer, equalCase);
                matcher.SetPatterns(words);

                foreach (RawInfo ri in arrRi)
                {
                    SearchMatches_(ri, matchedItems, matcher, tokenizer);
                }

                return matchedItems;
            }
        }

        #endregion UnifiedSP structures

        #region Internal

        private void SearchMatches_(RawInfo ri, List<MatchedItem> matchedItems, IMatcher matcher, CBCTokenizer tokenizer)
        {
            // A non-empty text-bytes list takes precedence, so the in-memory text is then never
            // scanned even if HasText is true.
            if (ri.TextBytesList != null && ri.TextBytesList.Count > 0)
            {
                SearchInFiles_(ri, matchedItems, matcher, tokenizer);
                return;
            }

            if(ri.HasText)
            {
                SearchInText_(ri,matchedItems, matcher, tokenizer);
            }
        }

        private void SearchInText_(RawInfo ri, List<MatchedItem> matchedItems, IMatcher matcher, CBCTokenizer tokenizer)
        {
            string text = ri.GetText();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            matcher.SetTextToScan(text);

            ScanInnerFile_(matcher, matchedItems, tokenizer, ri.Context.Id);
        }

        private void SearchInFiles_(RawInfo ri, List<MatchedItem> matchedItems, IMatcher matcher, CBCTokenizer tokenizer)
        {
            foreach (RawBytes textBytes in ri.TextBytesList)
            {
                // Entries without a file path are skipped rather than scanned.
                if (!String.IsNullOrEmpty(textBytes.FilePath))
                {
                    matcher.SetFileToScan(textBytes.FilePath, textBytes.Encoding);
                    ScanInnerFile_(matcher, matchedItems, tokenizer, ri.Context.Id);
                }
            }
        }

        /// <summary>
        /// Scan a file's content using the given matcher and tokenizer
        /// </summary>
        /// <param name="matcher"></param>
        /// <param name="tokenizer"></param>
        /// <param name="dataItemId"></param>
        private void ScanInnerFile_(IMatcher matcher, List<MatchedItem> matchedItems, CBCTokenizer tokenizer, int dataItemId)
        {
            // data structure to summarize all the data matched inside the text using the given mather
            Dictionary<IPattern, Dictionary<string, MatchedItem>> dictMatchedItems = new Dictionary<IPattern, Dictionary<string, MatchedItem>>();

            IMatch match;
            // The matcher yields matches until it returns null, which ends the scan of the current
            // text or file.
            while ((match = matcher.GetNextMatch()) != null)
            {
                string matchValue = match.ToString();
                // One match can belong to several patterns, and each of them gets its own matched
                // item.
                foreach (IPattern pattern in match.Patterns)
                {
                    TokenPatternData tag = pattern as TokenPatternData;
                    Dictionary<string, MatchedItem> dictPatternMatchedItems;
                    if (!dictMatchedItems.TryGetValue(pattern, out dictPatternMatchedItems))
                    {
                        dictPatternMatchedItems = new Dictionary<string, MatchedItem>();
                        dictMatchedItems.Add(pattern, dictPatternMatchedItems);
                    }
                    MatchedItem matchedItem;
                    // Items are keyed by the matched text, so repeats only add locations; for
                    // example, the same token found at offsets 10 and 50 yields one item with two
                    // locations.
                    if (!dictPatternMatchedItems.TryGetValue(matchValue, out matchedItem))
                    {
                        // Patterns must be TokenPatternData with an empty (read as 0) or numeric
                        // PublicInfo; any other pattern type gives a null tag and throws here.
                        matchedItem = new MatchedItem(tag.ItemId, tag.Weight, pattern, dataItemId, matchValue, match.Length, new int[0]);
                        dictPatternMatchedItems.Add(matchValue, matchedItem);
                    }

                    // add location to matched item.
                    matchedItem.AddLocation(match.GlobalIndex);
                }
            }

            // Items are appended grouped by pattern, so one scan's output for a pattern stays
            // contiguous.
            foreach (Dictionary<string, MatchedItem> patternMatchedItems in dictMatchedItems.Values)
            {
                matchedItems.AddRange(patternMatchedItems.Values);
            }
        }
        #endregion
    }
}
