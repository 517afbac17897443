/*
 * Carries either a query array or a DataSource type value to event handlers; both stay writable
 * through properties.
 */
using System;
using Caltavex.Common.Queries;
using static Caltavex.Common.Queries.DataSource;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    public class QueryManagerDialogEventArgs : EventArgs
    {
        Query[] queries_;
        Types type_;

        /// <summary>
        /// Keeps the caller's array reference, so later changes to that array are visible to
        /// handlers.
        /// </summary>
        public QueryManagerDialogEventArgs(Query[] queries)
        {
            queries_ = queries;
        }

        public QueryManagerDialogEventArgs(Query query)
        {
            // Wraps one query in a one-element array so handlers always read Queries the same way.
            queries_ = new Query[] { query };
        }

        /// <summary>
        /// Queries is null here, so handlers must check it before use.
        /// </summary>
        public QueryManagerDialogEventArgs(Types type)
        {
            queries_ = null;
            type_ = type;
        }

        public Types Type
        {
            get { return type_; }
            set { type_ = value; }
        }

        public Query[] Queries
        {
            get { return queries_; }
            set { queries_ = value; }
        }
    }
}
