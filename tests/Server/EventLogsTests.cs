using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Backend.Server.Events;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Queries;
using Caltavex.Tests.Host;
using Caltavex.Utils;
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
        /// The filters the console's browseLogs fields (-MODEL -CLASS -ROUTER, -FILE -DESTINATION, -OS) and
        /// the logs' "show this policy's logs" set, under the names the logs world looks them up by, are
        /// in a new query of their logs and find, in the tables the database maintenance's scripts make, the event the event
        /// writer stored, and not its neighbour.
        /// </summary>
        [Fact]
        public void TheCommandLineAndPolicyFiltersFindTheStoredEventInTheInstalledSchema()
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>
            {
                { ClientEventsProperties.DEVICE_MODEL.ToString(), Event.Attributes.ProcessingDeviceModel },
                { ClientEventsProperties.DEVICE_CLASS.ToString(), Event.Attributes.ProcessingDeviceVendor },
                { ClientEventsProperties.NETWORK_ROUTER.ToString(), Event.Attributes.ProcessingDeviceDistinctId },
                { InspectorEventsProperties.FILE_NAME1.ToString(), Event.Attributes.FileName },
                { FileEventsProperties.DEST_FILE.ToString(), Event.Attributes.DataControlDestinationDisplayName },
                { ClientEventsProperties.POLICY_NAME.ToString(), Event.Attributes.PolicyName },
                { ClientEventsProperties.OS_TYPE.ToString(), Event.Attributes.ProcessingClientOSName }
            };
            Dictionary<Event.Scopes, string[]> filters = new Dictionary<Event.Scopes, string[]>
            {
                { Event.Scopes.Device, new[] { "DEVICE_MODEL", "DEVICE_CLASS", "NETWORK_ROUTER", "OS_TYPE", "POLICY_NAME" } },
                { Event.Scopes.Data, new[] { "FILE_NAME1", "DEST_FILE", "OS_TYPE", "POLICY_NAME" } },
                { Event.Scopes.BDEP, new[] { "OS_TYPE" } },
                { Event.Scopes.Agent, new[] { "OS_TYPE", "POLICY_NAME" } }
            };
            using (InstalledServerDB server = new InstalledServerDB())
            {
                DataSourceConfig config = new DataSourceConfig(XmlUtils.Load(ManagementServerConstants.DatasourceConfigurationFile, false).DocumentElement);
                Query.DatasourceConfig = config;
                try
                {
                    DBEventWriterDataSource writer = new DBEventWriterDataSource(server.Tracer, server.Factory, config);
                    ClientEventSource source = new ClientEventSource("c1", "host1", "11", "1", AgentTypes.Standard, ClientEventSource.OSInfo.Unknown, false);
                    foreach (KeyValuePair<Event.Scopes, string[]> kind in filters)
                    {
                        foreach (int os in new[] { (int)OSNames.Windows7, (int)OSNames.WindowsXP })
                        {
                            Event ev = new Event(Event.Ids.Blocked, Event.Types.Log, kind.Key, "ann");
                            foreach (string attribute in attributes.Values)
                            {
                                ev[attribute] = attribute + os;
                            }
                            ev[Event.Attributes.ProcessingClientOSName] = os.ToString();
                            writer.WriteEvent(source, ev);
                        }

                        DataSource.Types type = Caltavex.Common.Events.EventUtils.GetClientEventSourceType(kind.Key, Event.Ids.Blocked);
                        Query query = Query.CreateOffline(type);
                        foreach (string name in kind.Value)
                        {
                            IQueryFilter filter = query.Body[name];
                            filter.Enabled = true;
                            if (filter is EnumerationFilter)
                            {
                                ((EnumerationFilter)filter).Values = new long[] { (int)OSNames.Windows7 };
                            }
                            else
                            {
                                ((TextFilter)filter).Text = attributes[name] + (int)OSNames.Windows7;
                            }
                        }
                        object cursorId;
                        bool hasMore;
                        DataTable events = new DBEventReaderDataSource(server.Tracer, server.Factory, config).Fetch(null, null, false, false, null, null,
                            null, null, query, 0, 10, new Dictionary<DataSource.Types, ulong?> { { type, null } }, null, out cursorId, out hasMore);

                        Assert.Equal((long)OSNames.Windows7, Convert.ToInt64(Assert.Single(events.Rows.Cast<DataRow>())["OSName"]));
                    }
                }
                finally
                {
                    Query.DatasourceConfig = null;
                }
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
