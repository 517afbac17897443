/*
 * Event arguments that carry a single query. The constructor sets it, and NewQuery lets a handler
 * read or replace it.
 */
using System;
using Caltavex.Common.Queries;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
    public class QueryPropertiesDialogEventArgs : EventArgs 
    {
        private Query _query;

        public QueryPropertiesDialogEventArgs(Query query) 
        {
            _query = query;
        }

        public Query NewQuery
        {
            get { return _query; }
            set { _query = value; }
        }
    }
}
