using System;
using System.Data;

namespace Caltavex.Common.Events
{
    /// <summary>One page of events the server read, with the cursor to read the next one.</summary>
    [Serializable]
    public class FetchResult
    {
        /// <summary>Creates the result.</summary>
        public FetchResult(object nextCursorId, bool hasMoreRows, DataTable data)
        {
            NextCursorId = nextCursorId;
            HasMoreRows = hasMoreRows;
            Data = data;
        }

        /// <summary>The cursor the next page is read with.</summary>
        public object NextCursorId { get; private set; }

        /// <summary>Whether more rows follow.</summary>
        public bool HasMoreRows { get; private set; }

        /// <summary>The rows.</summary>
        public DataTable Data { get; private set; }
    }
}
