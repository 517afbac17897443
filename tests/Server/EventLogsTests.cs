using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Backend.Server.Events;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Queries;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The server's event log: an event the event writer stores (with the data source configuration the
    /// server ships) is fetched by the event reader among all logs, and a query's filters (those the
    /// shipped data sources put on a new query) narrow the fetch, on MariaDB.
    /// </summary>
    public class EventLogsTests
    {
        [Fact]
        public void AStoredServerEventIsFetchedAmongAllLogs()
        {
            DataSourceConfig config;
            Dictionary<DataSource.Types, ulong?> maxEventIds;
            List<string> sql = Tables_(out config, out maxEventIds);
            Tracer tracer = new Tracer(new NullTraceWriter());
            Query.DatasourceConfig = config;
            try
            {
                IDBManagerFactory factory = ServerDB.Open(sql.ToArray());
                Event started = new Event(Event.Ids.AdminUserLogon, EventActions.Log, Event.Scopes.Service, "ann");
                started[Event.Attributes.Details] = "logged on";
                new DBEventWriterDataSource(tracer, factory, config).WriteEvent(new ServerEventSource("server"), started);

                object cursorId;
                bool hasMore;
                DataTable events = new DBEventReaderDataSource(tracer, factory, config).Fetch(null, null, false, false, null, null,
                    null, null, Query.Create(DataSource.Types.All, -2), 0, 10, maxEventIds, null, out cursorId, out hasMore);

                DataRow row = Assert.Single(events.Rows.Cast<DataRow>());
                Assert.Equal((ulong)DataSource.Types.Server, Convert.ToUInt64(row["dataSourceType"]));
                Assert.Equal((long)Event.Ids.AdminUserLogon, Convert.ToInt64(row["EventId"]));
                Assert.Equal("ann", row["User"]);
                Assert.Equal("logged on", row["Details"]);
                Assert.Equal((long)Event.Types.Log, Convert.ToInt64(row["EventType"]));
                Assert.False(hasMore);
            }
            finally
            {
                Query.DatasourceConfig = null;
            }
        }

        [Fact]
        public void ANewQueryFiltersByTheUserAndTimeOfTheShippedDataSources()
        {
            DataSourceConfig config;
            Dictionary<DataSource.Types, ulong?> maxEventIds;
            List<string> sql = Tables_(out config, out maxEventIds);
            sql.Add("INSERT INTO deviceevents (EventId, EventType, EventTimeGMT, User) VALUES (22, 1, UTC_TIMESTAMP(), 'ann'), " +
                "(22, 1, UTC_TIMESTAMP() - INTERVAL 3 DAY, 'ann'), (22, 1, UTC_TIMESTAMP(), 'bob')");
            Query.DatasourceConfig = config;
            try
            {
                IDBManagerFactory factory = ServerDB.Open(sql.ToArray());
                Query query = Query.CreateOffline(DataSource.Types.Device);
                TextFilter user = (TextFilter)query.Body["User"];
                user.Enabled = true;
                user.Text = "ann";
                query.Body["EventTimeGMT"].Enabled = true;

                object cursorId;
                bool hasMore;
                DataTable events = new DBEventReaderDataSource(new Tracer(new NullTraceWriter()), factory, config).Fetch(null, null, false, false,
                    null, null, null, null, query, 0, 10, maxEventIds, null, out cursorId, out hasMore);

                DataRow row = Assert.Single(events.Rows.Cast<DataRow>());
                Assert.Equal("ann", row["User"]);
                Assert.True((DateTime)row["EventTimeGMT"] > DateTime.UtcNow.AddDays(-1));
            }
            finally
            {
                Query.DatasourceConfig = null;
            }
        }

        /// <summary>
        /// The shipped data source configuration (read as the server's configuration utilities read
        /// it) and the statements making each log table with the columns its data source names; a
        /// fetch from the first row records the query's last view in the saved queries table.
        /// </summary>
        private static List<string> Tables_(out DataSourceConfig config, out Dictionary<DataSource.Types, ulong?> maxEventIds)
        {
            config = new DataSourceConfig(XmlUtils.Load(ManagementServerConstants.DatasourceConfigurationFile, false).DocumentElement);
            List<string> sql = new List<string>(ServerDB.QueriesTable);
            maxEventIds = new Dictionary<DataSource.Types, ulong?>();
            foreach (DataSource.Types type in DataSource.GetContainedTypes(DataSource.Types.All))
            {
                maxEventIds[type] = null;
                sql.Add("DROP TABLE IF EXISTS " + config[type].ReadTable);
                sql.Add("CREATE TABLE " + config[type].ReadTable + " (" + string.Join(", ", config[type].Select(c => "`" + c.Name + "` " +
                    (c.PrimaryKey ? "BIGINT AUTO_INCREMENT PRIMARY KEY" : c.TypeName == "System.String" ? "VARCHAR(255)" :
                    c.TypeName == "System.DateTime" ? "DATETIME" : "BIGINT"))) + ")");
            }
            return sql;
        }
    }
}
