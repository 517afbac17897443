using System;
using System.Collections.Generic;
using System.Data;
using Caltavex.Utils.DB.Sql;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.DB
{
    /// <summary>
    /// Pages through a query: each fetch runs the query for one page on a connection of its
    /// own, so the cursor outlives the manager that made it.
    /// </summary>
    internal sealed class DBCursor : IDbCursor
    {
        private readonly BaseDBProvider provider_;
        private readonly Tracer tracer_;

        internal DBCursor(BaseDBProvider provider, Tracer tracer)
        {
            provider_ = provider;
            tracer_ = tracer;
            Id = Guid.NewGuid().ToString();
        }

        public object Id { get; private set; }

        public ISelect Query { get; set; }

        public DataTable Fetch(ulong offset, ulong count, out bool hasMoreRows)
        {
            using (DBManager manager = new DBManager(provider_, tracer_))
            {
                List<DBParameter> parameters;
                string sql = manager.Render(Query, null, out parameters);
                // One row more than asked tells whether rows follow.
                sql += provider_.Kind == DBProviders.MSSql
                    ? string.Format(" OFFSET {0} ROWS FETCH NEXT {1} ROWS ONLY", offset, count + 1)
                    : string.Format(" LIMIT {1} OFFSET {0}", offset, count + 1);
                DataTable table = manager.Fill(sql, parameters);
                hasMoreRows = (ulong)table.Rows.Count > count;
                if (hasMoreRows)
                {
                    table.Rows.RemoveAt(table.Rows.Count - 1);
                    table.AcceptChanges();
                }
                return table;
            }
        }

        public void Dispose()
        {
        }
    }
}
