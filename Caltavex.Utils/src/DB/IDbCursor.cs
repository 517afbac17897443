using System;
using System.Data;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Pages through the rows of a query.
    /// </summary>
    public interface IDbCursor : IDisposable
    {
        /// <summary>
        /// The cursor's unique id.
        /// </summary>
        object Id { get; }

        /// <summary>
        /// The query paged through.
        /// </summary>
        ISelect Query { get; set; }

        /// <summary>
        /// count rows of the query from row offset on; hasMoreRows tells whether rows follow.
        /// </summary>
        DataTable Fetch(ulong offset, ulong count, out bool hasMoreRows);
    }
}
