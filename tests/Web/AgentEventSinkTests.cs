using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Xml;
using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Policy;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Queries;
using Caltavex.Examples.AgentHost;
using Caltavex.Tests.Agent;
using Caltavex.Tests.Server;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DataTunnel;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Protector.Admin.App.ManagementServer;
using Xunit;

namespace Caltavex.Tests.Web
{
    /// <summary>
    /// The agent started by its host with the server's events key and the addresses of the
    /// agents' web application in its first-run settings: its machine registers through the
    /// server's AuthenticationWebService.asmx; the incident it raises goes through its data
    /// tunnel transmitter to the server's EventSinkDataTunnel.ashx and shows among the server's
    /// logs as the event reader fetches them (the agent then drops its copy). The agent's
    /// definitions data tunnel client has its definition request answered by the server's
    /// DefinitionsDispatcherDataTunnel.ashx.
    /// </summary>
    public class AgentEventSinkTests
    {
        [Fact]
        public void AgentRegistersAndItsIncidentShowsAmongTheServersLogs()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(ClientWebApplication_.Start);
                string url = (string)host["clientUrl"] + "EventSinkDataTunnel.ashx";
                string folder = Path.Combine(Path.GetTempPath(), "agent-event-sink-" + Guid.NewGuid().ToString("N"));
                string scc = Path.Combine(folder, "ClientConfig.scc");
                Directory.CreateDirectory(folder);
                host.Run(EventsKey_);
                string eventsKey = (string)host["eventsKey"];
                AgentStartTests.WriteFirstRunScc(scc, eventsKey, new Dictionary<string, object> { { "EventSinkWebServiceUrl", url },
                    { "WebServiceRegisterUrl", (string)host["clientUrl"] + "AuthenticationWebService.asmx" } });

                AppDomain domain;
                AgentService agent = Program.Start(folder, scc, url, out domain);
                try
                {
                    using (Stream pipe = Program.ConnectToPlugins())
                    {
                        Assert.Equal(DataControlPlugin.InspectionReturnValues.Block, Program.Inspect(pipe, Program.DefaultChannel, "the falcon flies"));
                    }
                }
                finally
                {
                    Program.Stop(agent, domain);
                }

                Assert.Empty(Directory.GetFiles(Path.Combine(folder, "events"), "*.slg"));
                using (IDBManagerFactory factory = ServerDB.Open())
                {
                    DBManager db = factory.AcquireConnectedDBManager();
                    Assert.Equal(1L, Convert.ToInt64(db.Execute("SELECT COUNT(*) FROM computers WHERE ClientId = '" + EnvironmentUtils.GetFullComputerName() +
                        "' AND AuthenticationToken IS NOT NULL").Rows[0][0]));
                    factory.ReleaseDBManager(db);

                    // The data logs as the logs world reads them through the server's event reader
                    // (its data source without the licence's filter: the test server is unlicensed).
                    DataSourceConfig config = new DataSourceConfig(XmlUtils.Load(ManagementServerConstants.DatasourceConfigurationFile, false).DocumentElement);
                    Query.DatasourceConfig = config;
                    try
                    {
                        EventReader reader = new EventReader(new DBEventReaderDataSource(new Tracer(new NullTraceWriter()), factory, config), null, factory, null);
                        FetchResult logs = (FetchResult)reader.BeginFetch(null, null, false, false, null, null, null, null, Query.Create(DataSource.Types.Data, -2), 0, 10,
                            new Dictionary<DataSource.Types, ulong?> { { DataSource.Types.Data, null } }, null).Result;
                        DataRow incident = Assert.Single(logs.Data.Select());
                        Assert.Equal((long)Event.Ids.DataControlReportEvents, Convert.ToInt64(incident["EventId"]));
                        // The rule's event action, Report, made it a log (an Alert rule's, an alert).
                        Assert.Equal((long)Event.Types.Log, Convert.ToInt64(incident["EventType"]));
                        Assert.StartsWith("Falcon policy", (string)incident["PolicyName"]);
                        Assert.Equal(EnvironmentUtils.GetFullComputerName(), incident["ClientHost"]);
                    }
                    finally
                    {
                        Query.DatasourceConfig = null;
                    }
                }
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DefinitionsDispatcherAnswersTheAgentsDefinitionRequest()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(ClientWebApplication_.Start);
                string folder = Path.Combine(Path.GetTempPath(), "agent-definitions-" + Guid.NewGuid().ToString("N"));
                DataTunnelClientManager client = ModulesInitializer.CreatePolicyDataTunnelClientManager(folder, new Tracer(new NullTraceWriter()), null, null);
                client.Init();
                try
                {
                    // The request the agent's policy updater makes for a definition (at the server's revision: no deltas).
                    IDataTunnelClientSession session = client.TransferData(new Dictionary<string, object> { { "[clientVersion]", "11" }, { "[clientId]", "PC-01" },
                        { "[userName]", "ann" }, { "[existingDefinitions]", (ulong)ReservedDefinitions.CoreChannel + ",0" }, { "[requiredDefinitions]", ((ulong)ReservedDefinitions.CoreChannel).ToString() } },
                        null, (string)host["clientUrl"] + "DefinitionsDispatcherDataTunnel.ashx", ClientSessionPriority.Immediate, TimeSpan.Zero);
                    Assert.Equal(ClientSessionState.Done, session.WaitForCompletion(TimeSpan.FromSeconds(60)));
                    Assert.Equal(ClientConstants.WebServiceStatus.STATUS_OK, session.ResponseData["[transmissionResult]"]);
                    Assert.Equal(0, session.ResponseData["[totalDeltasCount]"]);
                }
                finally
                {
                    client.Stop();
                }
            }
        }

        /// <summary>Keeps the server's events key, read where the server finds its database, as "eventsKey".</summary>
        private static void EventsKey_()
        {
            using (IDBManagerFactory factory = ServerDB.Open())
            {
                IConfiguration serverConfig = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(new Tracer(new NullTraceWriter()), factory.AcquireConnectedDBManager(), null).Unwrap();
                AppDomain.CurrentDomain.SetData("eventsKey", (string)serverConfig["eventsRsaConfig"]);
            }
        }

        /// <summary>
        /// The agents' web application on a local port ("clientUrl", its address ending in
        /// CaltavexClient/): each request is answered in the server's AppDomain by the handler its
        /// file names, the data tunnels in their format (the request dictionary binary serialized,
        /// and the answer), AuthenticationWebService.asmx's RegisterMachine in SOAP. System.Web's
        /// hosting is left out: once it starts, Mono serves the web services' appSettings from an
        /// empty web configuration.
        /// </summary>
        private static class ClientWebApplication_
        {
            public static void Start()
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/CaltavexClient/";
                free.Stop();
                // The definitions cache folder of the installer's DataTunnel folder.
                Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataTunnel", "Definitions"));
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add(url);
                listener.Start();
                Dictionary<string, Tunnel_> tunnels = new Dictionary<string, Tunnel_>
                {
                    { "EventSinkDataTunnel.ashx", new EventSinkDataTunnel_() },
                    { "DefinitionsDispatcherDataTunnel.ashx", new DefinitionsDispatcherDataTunnel_() }
                };
                new Thread(() =>
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        string file = Path.GetFileName(context.Request.Url.AbsolutePath);
                        if (file == "AuthenticationWebService.asmx")
                        {
                            RegisterMachine_(context);
                        }
                        else
                        {
                            IDictionary<string, object> request = (IDictionary<string, object>)new BinaryFormatter().Deserialize(context.Request.InputStream);
                            new BinaryFormatter().Serialize(context.Response.OutputStream, tunnels[file].Handle(request));
                        }
                        context.Response.Close();
                    }
                }) { IsBackground = true }.Start();
                AppDomain.CurrentDomain.SetData("clientUrl", url);
            }

            private static void RegisterMachine_(HttpListenerContext context)
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                string token, key;
                int status = new AuthenticationWebService().RegisterMachine(int.Parse(request.GetElementsByTagName("clientVersion")[0].InnerText),
                    request.GetElementsByTagName("clientId")[0].InnerText, int.Parse(request.GetElementsByTagName("clientType")[0].InnerText), out token, out key);
                byte[] answer = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                    "<RegisterMachineResponse xmlns=\"http://tempuri.org/\"><RegisterMachineResult>" + status + "</RegisterMachineResult><clientToken>" + token +
                    "</clientToken><symmetricKey>" + key + "</symmetricKey></RegisterMachineResponse></soap:Body></soap:Envelope>");
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
            }
        }

        /// <summary>A data tunnel handler, started as the application starts.</summary>
        private interface Tunnel_
        {
            IDictionary<string, object> Handle(IDictionary<string, object> request);
        }

        private sealed class EventSinkDataTunnel_ : EventSinkDataTunnelWebServer, Tunnel_
        {
            public EventSinkDataTunnel_()
            {
                Init_();
            }

            public IDictionary<string, object> Handle(IDictionary<string, object> request) => HandleRequest_(request);
        }

        private sealed class DefinitionsDispatcherDataTunnel_ : DefinitionsDispatcherDataTunnelWebServer, Tunnel_
        {
            public DefinitionsDispatcherDataTunnel_()
            {
                Init_();
            }

            public IDictionary<string, object> Handle(IDictionary<string, object> request) => HandleRequest_(request);
        }
    }
}
