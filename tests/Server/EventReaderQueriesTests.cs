using System.Collections.Generic;
using Caltavex.Backend.Server.Events;
using Caltavex.Common.Queries;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>The logs world's saved queries, kept by the server's event reader.</summary>
    public class EventReaderQueriesTests
    {
        [Fact]
        public void CreatesListsAndDeletesSavedQueries()
        {
            using (IDBManagerFactory factory = ServerDB.Open(ServerDB.QueriesTable))
            {
                DBEventReaderDataSource source = new DBEventReaderDataSource(new Tracer(new NullTraceWriter()), factory,
                    new DataSourceConfig(new Dictionary<DataSource.Types, DataSource>()));
                EventReader reader = new EventReader(source, null, factory, null);
                Assert.Null(reader.GetAllQueries(false));

                Query query = Query.Create(DataSource.Types.EventsTable, -2);
                query.Name = "Blocked copies";
                query.CreatedBy = "admin";
                Query saved = reader.CreateQuery(query, false);
                Assert.True(saved.Id > 0);
                SOperationAbortedException clash = Assert.Throws<SOperationAbortedException>(() => reader.CreateQuery(query, false));
                Assert.Equal(Errors.QUERIES_NAME_EXISTS, clash.Error);

                Query[] all = reader.GetAllQueries(true);
                Assert.Equal("admin", Assert.Single(all).CreatedBy);
                reader.DeleteQuery(saved.Id);
                Assert.Null(reader.GetAllQueries(false));
            }
        }
    }
}
