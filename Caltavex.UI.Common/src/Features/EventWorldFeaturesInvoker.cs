using System.Collections;

namespace Caltavex.UI.Common.Features
{
    /// <summary>
    /// Calls the features of the logs (events) world.
    /// </summary>
    public class EventWorldFeaturesInvoker : BaseFeaturesInvoker
    {
        /// <summary>
        /// The recently viewed queries, by date (feature "GetRecentlyViewedQueries").
        /// </summary>
        public SortedList GetRecentlyViewedQueries()
        {
            return (SortedList)InvokeFeature("GetRecentlyViewedQueries");
        }

        /// <summary>Opens the query of the data source type (a DataSource.Types).</summary>
        public void OpenEventQuery(object type, object query)
        {
            InvokeFeature("OpenEventQuery", type, query);
        }

        /// <summary>Opens the query with the given domain tree state.</summary>
        public void OpenEventQueryWithTree(object type, object query, object treeState)
        {
            InvokeFeature("OpenEventQueryWithTree", type, query, treeState);
        }

        /// <summary>Opens the query the query data describes.</summary>
        public void OpenEventQueryWithQueryData(object queryData)
        {
            InvokeFeature("OpenEventQueryWithQueryData", queryData);
        }
    }
}
