using Caltavex.Common.Queries;

namespace Caltavex.Backend.Server.Reporting
{
    public static partial class ReportingUtils
    {
        /// <summary>Enables the query's enumeration filter of the column with exactly the given values.</summary>
        public static string InitilizeEnumerationFilter(Query query, string columnName, long[] values)
        {
            return InitilizeEnumerationFilter(query, columnName, values, true);
        }
    }
}
