/*
 * Searches an array of RawInfo items for a set of patterns and returns the matches as a list.
 */
using System.Collections.Generic;
using Caltavex.Common.Events.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Utils.TextExtraction;

namespace Caltavex.Backend.Agent.Controller.Classifier.SearchProviders
{
	public interface IUnifiedSearchProvider
	{
		IList<MatchedItem> Search(RawInfo[] arrRi, IEnumerable<IPattern> words);
	}
}
