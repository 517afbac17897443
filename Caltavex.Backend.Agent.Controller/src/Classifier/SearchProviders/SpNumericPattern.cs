/*
 * Finds numeric pattern matches in the extracted text of a batch of items and returns one
 * MatchedItem for each distinct matched string under each pattern. Search creates a single
 * tokenizer and matcher and loads all patterns into the matcher. For every text part of every
 * item, it points the shared tokenizer at that part's file and drains the matcher. Within each
 * file, hits are grouped first by pattern and then by token text. Repeated hits of the same string
 * therefore add locations to one MatchedItem instead of creating new ones.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Caltavex.Common;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.InspectorEntities;

using Caltavex.Utils;
using Caltavex.Utils.TextExtraction;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Agent.Controller.Classifier.SearchProviders
{
    public class SpNumericPattern : IUnifiedSearchProvider
    {
        #region IUnifiedSearchProvider Members

        public IList<MatchedItem> Search(RawInfo[] arrRi, IEnumerable<IPattern> words)
        {
            List<MatchedItem> matchedItems = new List<MatchedItem>();

            const bool ignoreCase = true;

            // The tokenizer is created once for the whole batch and disposed when Search returns.
            // The matcher pulls tokens from it, so each file is bound to it through
            // SetFileToTokenize before matching.
            using (CBCTokenizer tokenizer = new CBCTokenizer(CBCTokenizer.TokenTypes.LettersFromDictionary, 4 * 1024))
            {
                // No need and cannot ignore case in matcher. 
                // Instead we will search without ignore case if ignoreCase is false, 
                // And ignore case if ignore case is true, so both scenarios will be covered.
                IMatcher matcher = new NumericDFAMatcher(tokenizer);
                // Patterns are set once, and the same matcher is reused for every file in the
                // batch.
                matcher.SetPatterns(words);

                foreach (RawInfo rawInfo in arrRi)
                {
                    SearchMatches_(rawInfo, matchedItems, matcher, tokenizer, ignoreCase);
                }

                return matchedItems;
            }
        }

        private void SearchMatches_(RawInfo ri, List<MatchedItem> matchedItems, IMatcher matcher, CBCTokenizer tokenizer, bool ignoreCase)
        {
            // Items without text parts add nothing to the result.
            if (ri.TextBytesList == null || ri.TextBytesList.Count == 0)
            {
                return;
            }

            foreach (RawBytes rb in ri.TextBytesList)
            {
                // The item's context id is stored on every MatchedItem created from this part.
                ScanInnerFile_(rb, matcher, matchedItems, tokenizer, ignoreCase, ri.Context.Id);
            }
        }

        private void ScanInnerFile_(RawBytes rb, IMatcher matcher, List<MatchedItem> matchedItems, CBCTokenizer tokenizer, bool ignoreCase, int dataItemId)
        {
            // Parts without a file path are skipped, because the tokenizer reads its input from a
            // file.
            if (string.IsNullOrEmpty(rb.FilePath))
            {
                return;
            }
            tokenizer.SetFileToTokenize(rb.FilePath, rb.Encoding);
            // This map is local to one file. The same string found in two text parts of one item
            // therefore yields two separate MatchedItems.
            Dictionary<IPattern, Dictionary<string, MatchedItem>> matches = new Dictionary<IPattern, Dictionary<string, MatchedItem>>();
            IMatch token;
            // GetNextMatch returns null once the current file is exhausted.
            while ((token = matcher.GetNextMatch()) != null)
            {
                // One token can hit several patterns, and each pattern keeps its own entry keyed
                // by the token text.
                string tokenStr = token.ToString();
                //updated Best-match map with the new token
                foreach (IPattern pattern in token.Patterns)
                {
                    // The item id and weight of a new MatchedItem are read from the pattern viewed
                    // as TokenPatternData.
                    TokenPatternData tokenPattenData = pattern as TokenPatternData;
                    Dictionary<string, MatchedItem> tokenMap;
                    if (!matches.TryGetValue(pattern, out tokenMap))
                    {
                        tokenMap = new Dictionary<string, MatchedItem>();
                        matches.Add(pattern, tokenMap);
                    }
                    MatchedItem matchedItem;
                    // Example: if "1234" hits pattern P at positions 10 and 50, the first hit
                    // creates the item. Both hits then add a location, giving one item with two
                    // locations.
                    if (!tokenMap.TryGetValue(tokenStr, out matchedItem))
                    {
                        matchedItem = new MatchedItem(tokenPattenData.ItemId, tokenPattenData.Weight, pattern, dataItemId, tokenStr, token.Length);
                        tokenMap.Add(tokenStr, matchedItem);
                    }
                    matchedItem.AddLocation(token.GlobalIndex);
                }
            }
            // Grouped items are appended to the shared result list only after the whole file has
            // been scanned.
            foreach (Dictionary<string, MatchedItem> tokenMap in matches.Values)
            {
                matchedItems.AddRange(tokenMap.Values);
            }
        }

        #endregion
    }
}
