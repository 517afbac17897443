using System.Data;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Filters the rows of a table after they were read from the database.
    /// </summary>
    public interface IOfflineFilterProvider
    {
        /// <summary>
        /// The table with only the rows to keep.
        /// </summary>
        DataTable FilterTable(DataTable dt);
    }
}
