/*
 * Finds numeric pattern matches in a batch of extracted items and returns one MatchedItem for each
 * distinct matched string of each pattern. Search builds one word tokenizer with a
 * NumericDFAMatcher reading from it and sets the patterns once. It then feeds each item's text
 * files, or its text when it has no files, into that tokenizer and pulls every match.
 * ScanInnerFile_ groups the matches by pattern and matched string, records each position as a
 * location, and appends the groups to the shared result list.
 */
using Caltavex.Backend.Agent.Controller.Classifier.SearchProviders;
using Caltavex.Utils;
using System;
using System.Collections.Generic;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.TextExtraction;

namespace Caltavex
{
    public class SpNumericPattern : IUnifiedSearchProvider
    {
        public IList<MatchedItem> Search(RawInfo[] arrRi, IEnumerable<IPattern> words)
        {
            List<MatchedItem> matchedItems = new List<MatchedItem>();
            // The matcher reads from this tokenizer, so each item's input is set on the tokenizer
            // rather than on the matcher. Both objects live only for this call.
            using (CBCTokenizer tokenizer = new CBCTokenizer(CBCTokenizer.TokenTypes.Word, 4096))
            {
                IMatcher matcher = new NumericDFAMatcher(tokenizer);
                matcher.SetPatterns(words);

                foreach (RawInfo ri in arrRi)
                {
                    SearchMatches_(ri, matchedItems, matcher, tokenizer);
                }
                return matchedItems;
            }
        }

        private void SearchMatches_(RawInfo ri, List<MatchedItem> matchedItems, IMatcher matcher, CBCTokenizer tokenizer)
        {
            // Text files take priority: an item with at least one text file is scanned only from
            // its files, and its in-memory text is ignored.
            if (ri.TextBytesList != null && ri.TextBytesList.Count > 0)
            {
                SearchInFiles_(ri, matchedItems, matcher, tokenizer);
                return;
            }

            if (ri.HasText)
            {
                SearchInText_(ri, matchedItems, matcher, tokenizer);
            }
        }

        private void SearchInText_(RawInfo ri, List<MatchedItem> matchedItems, IMatcher matcher, CBCTokenizer tokenizer)
        {
            string text = ri.GetText();
            if (string.IsNullOrEmpty(text)) { return; }

            tokenizer.SetTextToTokenize(text);
            // Every match found here is tagged with the id of the item's context.
            ScanInnerFile_(matcher, matchedItems, tokenizer, ri.Context.Id);
        }

        private void SearchInFiles_(RawInfo ri, List<MatchedItem> matchedItems, IMatcher matcher, CBCTokenizer tokenizer)
        {
            foreach (RawBytes item in ri.TextBytesList)
            {
                // An empty file path skips only this file; the remaining files of this item are
                // still scanned.
                if (string.IsNullOrEmpty(item.FilePath)) { continue; }

                tokenizer.SetFileToTokenize(item.FilePath, item.Encoding);
                ScanInnerFile_(matcher, matchedItems, tokenizer, ri.Context.Id);
            }
        }

        /// <summary>
        /// Grouping is per call, so the same string found in two files of one item yields two
        /// MatchedItems. For example, a pattern matching "4111" at global indexes 10 and 50 of one
        /// file gives a single MatchedItem with two locations. A match listed under two patterns
        /// gives one item for each pattern.
        /// </summary>
        private void ScanInnerFile_(IMatcher matcher, List<MatchedItem> matchedItems, CBCTokenizer tokenizer, int dataItemId)
        {
            Dictionary<IPattern, Dictionary<string, MatchedItem>> unifiedPatternsData = new Dictionary<IPattern, Dictionary<string, MatchedItem>>();

            IMatch match;
            while ((match = matcher.GetNextMatch()) != null)
            {
                string str = match.ToString();

                foreach (IPattern pattern in match.Patterns)
                {
                    TokenPatternData tpd = pattern as TokenPatternData;

                    Dictionary<string, MatchedItem> unifiedCounters;
                    if (!unifiedPatternsData.TryGetValue(pattern, out unifiedCounters))
                    {
                        unifiedCounters = new Dictionary<string, MatchedItem>();
                        unifiedPatternsData.Add(pattern, unifiedCounters);
                    }

                    MatchedItem unifiedCounter;
                    if (!unifiedCounters.TryGetValue(str, out unifiedCounter))
                    {
                        // Every pattern must be a TokenPatternData whose PublicInfo is empty (read
                        // as 0) or converts to an int.
                        unifiedCounter = new MatchedItem(tpd.ItemId, tpd.Weight, pattern, dataItemId, str, match.Length, new int[0]);
                        unifiedCounters.Add(str, unifiedCounter);
                    }
                    unifiedCounter.AddLocation(match.GlobalIndex);
                }
            }

            //Aggregate messages for each pattern.
            foreach (var maps in unifiedPatternsData.Values)
            {
                matchedItems.AddRange(maps.Values);
            }
        }
    }
}
