using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using Caltavex.Backend.Server.Events;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Login;
using Caltavex.Common.Queries;
using Caltavex.Protector.Admin.App.ManagementServer;
using Caltavex.Tests.Host;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Xml;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The server's event reader for the console hands on the data source's answer for a
    /// database without saved queries (null), which the console's logs world and home page read
    /// as "no queries".
    /// </summary>
    public class EventReaderProxyTests
    {
        private class Fake_ : RealProxy
        {
            public Fake_(Type type) : base(type)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object result = call.MethodName == "get_LicensingInfo" ? new LicensingInfo() : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void GetAllQueriesGivesNullWhenNoQueryIsSaved()
        {
            AccessRights rights = new AccessRights();
            rights.AddRights("logs", AccessRights.Rights.View);
            PrivilegedPrincipal user = new PrivilegedPrincipal(new GenericIdentity("admin"), rights, new List<uint>(), new List<uint>(), "Viewer");
            EventReaderProxy proxy = new EventReaderProxy("127.0.0.1", (IEventReader)new Fake_(typeof(IEventReader)).GetTransparentProxy(), user, null,
                (ILocalServiceUtilizer)new Fake_(typeof(ILocalServiceUtilizer)).GetTransparentProxy());

            Assert.Null(proxy.GetAllQueries(false));
        }

        [Fact]
        public void ANameSearchOfAPrincipalLimitedToAContainerGivesOnlyItsHostsLogs()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            {
                server.Execute("INSERT INTO computers (Name, DN) VALUES ('PC-SALES', 2), ('PC-BOARD', 3)");
                server.Execute("INSERT INTO dataevents (EventId, EventType, Scope, EventTimeGMT, ClientHost) VALUES " +
                    "(1, 1, 1, UTC_TIMESTAMP(), 'PC-SALES'), (1, 1, 1, UTC_TIMESTAMP(), 'PC-BOARD')");
                DataSourceConfig config = new DataSourceConfig(XmlUtils.Load(ManagementServerConstants.DatasourceConfigurationFile, false).DocumentElement);
                Query.DatasourceConfig = config;
                try
                {
                    AccessRights rights = new AccessRights();
                    rights.AddRights("logs", AccessRights.Rights.View);
                    PrivilegedPrincipal user = new PrivilegedPrincipal(new GenericIdentity("sales admin"), rights, new List<uint> { 2 }, new List<uint>(), "Viewer");
                    EventReaderProxy proxy = new EventReaderProxy("127.0.0.1", new EventReader(new DBEventReaderDataSource(server.Tracer, server.Factory, config), null, server.Factory, null),
                        user, null, (ILocalServiceUtilizer)new Fake_(typeof(ILocalServiceUtilizer)).GetTransparentProxy());

                    FetchResult logs = (FetchResult)proxy.BeginFetchByName(DirectoryObject.ObjectType.Computer, "PC-SALES, PC-BOARD", true, true, Query.Create(DataSource.Types.Data, -2), 0, 10,
                        new Dictionary<DataSource.Types, ulong?> { { DataSource.Types.Data, null } }, null).Result;
                    Assert.Equal("PC-SALES", Assert.Single(logs.Data.Select())["ClientHost"]);
                }
                finally
                {
                    Query.DatasourceConfig = null;
                }
            }
        }
    }
}
