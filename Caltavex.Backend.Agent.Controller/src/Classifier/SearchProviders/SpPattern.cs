/*
 * Runs regex patterns over the text of raw items and collects one MatchedItem per regex match.
 * Search walks the items, skips any whose text is null or empty, and passes each text and pattern
 * pair to Search_, which appends to the single list that Search creates and returns.
 */
using System;
using System.Collections.Generic;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.TextExtraction;

namespace Caltavex.Backend.Agent.Controller.Classifier.SearchProviders
{
	public class SpPattern : IUnifiedSearchProvider
	{
		public IList<MatchedItem> Search(RawInfo[] arrRi, IEnumerable<IPattern> patterns)
		{
			var arrAssignmentItemStatus = new List<MatchedItem>();

            foreach (var ri in arrRi)
			{
				var textToAnalyze = ri.Text;

				if (string.IsNullOrEmpty(textToAnalyze))
					continue;

                // patterns is enumerated again for every item that has text, so it must be
                // re-enumerable.
                foreach (var pattern in patterns)
                {
                    Search_(textToAnalyze, arrAssignmentItemStatus, pattern, ri.Context.Id);
                }
			}

			return arrAssignmentItemStatus;
		}

        private void Search_(string text, List<MatchedItem> matchedItems, IPattern pattern, int dataItemId)
        {
            // pattern.Pattern is used as a .NET regex with default options, and an invalid
            // expression throws ArgumentException here.
            var regMatches = System.Text.RegularExpressions.Regex.Matches(text, pattern.Pattern);

            if (regMatches.Count == 0)
                return;

            // The cast runs only after at least one match, so a pattern that is not
            // TokenPatternData throws InvalidCastException only when its regex hits.
            var tokenData = (TokenPatternData) pattern;

            foreach (System.Text.RegularExpressions.Match m in regMatches)
            {
                // An empty PublicInfo is read as 0; any other value must convert to an int, or
                // Convert throws. Each match records a single offset and its length in the text.
                var ms = new MatchedItem(tokenData.ItemId, tokenData.Weight,
                                            (IPattern)tokenData,
                                            dataItemId,
                                             m.Value,
                                             m.Length,
                                             new[] { m.Index });

                matchedItems.Add(ms);
            }
        }
	}
}
