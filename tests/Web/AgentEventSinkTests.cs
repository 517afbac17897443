using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Backend.Server.Events;
using Caltavex.Common.Events;
using Caltavex.Examples.AgentHost;
using Caltavex.Tests.Agent;
using Caltavex.Tests.Server;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Web
{
    /// <summary>
    /// The incident an agent raises, started by its host with the server's events key and event
    /// sink URL in its first-run settings, goes through the agent's data tunnel transmitter to
    /// the server's EventSinkDataTunnel.ashx and lands in the server's data events log; the agent
    /// then drops its copy.
    /// </summary>
    public class AgentEventSinkTests
    {
        [Fact]
        public void AgentsIncidentReachesTheDataEventsLog()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(EventSinkDataTunnel_.Start);
                string url = (string)host["eventSinkUrl"];
                string folder = Path.Combine(Path.GetTempPath(), "agent-event-sink-" + Guid.NewGuid().ToString("N"));
                string scc = Path.Combine(folder, "ClientConfig.scc");
                Directory.CreateDirectory(folder);
                host.Run(EventsKey_);
                string eventsKey = (string)host["eventsKey"];
                AgentStartTests.WriteFirstRunScc(scc, eventsKey, new Dictionary<string, object> { { "EventSinkWebServiceUrl", url } });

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
                    Assert.Equal(1L, Convert.ToInt64(db.Execute("SELECT COUNT(*) FROM dataevents WHERE EventId = " + (int)Event.Ids.DataControlReportEvents +
                        " AND PolicyName LIKE 'Falcon policy%' AND ClientHost = '" + EnvironmentUtils.GetFullComputerName() + "'").Rows[0][0]));
                    factory.ReleaseDBManager(db);
                }
                Directory.Delete(folder, true);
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
        /// The server's EventSinkDataTunnel.ashx on a local port: each request the agent posts is
        /// answered by the handler in the server's AppDomain, in the tunnel's format (the request
        /// dictionary binary serialized, and the answer). System.Web's hosting is left out: once it
        /// starts, Mono serves the web services' appSettings from an empty web configuration.
        /// </summary>
        private sealed class EventSinkDataTunnel_ : EventSinkDataTunnelWebServer
        {
            public static void Start()
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/CaltavexClient/EventSinkDataTunnel.ashx";
                free.Stop();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add(url.Substring(0, url.LastIndexOf('/') + 1));
                listener.Start();
                EventSinkDataTunnel_ handler = new EventSinkDataTunnel_();
                handler.Init_();
                new Thread(() =>
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        IDictionary<string, object> request = (IDictionary<string, object>)new BinaryFormatter().Deserialize(context.Request.InputStream);
                        new BinaryFormatter().Serialize(context.Response.OutputStream, handler.HandleRequest_(request));
                        context.Response.Close();
                    }
                }) { IsBackground = true }.Start();
                AppDomain.CurrentDomain.SetData("eventSinkUrl", url);
            }
        }
    }
}
