using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Events.Actions;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Tests.Host;
using Caltavex.Utils.Trace;
using Caltavex.Utils.WinOS;
using Xunit;

namespace Caltavex.Tests.Server
{
    /// <summary>
    /// The server's event actions: events submitted as the local service submits them run through
    /// the event processor chain of the shipped serverconfig.xml, which stores them and hands the
    /// server's alerts to each configured action (mail, syslog, SNMP trap, program, event log), each
    /// reaching a listener of the test on 127.0.0.1; the client alert dispatcher picks a policy's
    /// own actions over the global ones.
    /// </summary>
    public class EventActionsTests
    {
        private static readonly TimeSpan Wait_ = TimeSpan.FromSeconds(20);
        private readonly Tracer tracer_ = new Tracer(new NullTraceWriter());

        [Fact]
        public void AServerAlertIsStoredAndMailedALoggedEventOnlyStored()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            using (SmtpReceiver_ smtp = new SmtpReceiver_())
            {
                EventAction mail = new EventAction(1, "mail", "Email", null);
                mail.SetProperty("smtpServer", "127.0.0.1");
                mail.SetProperty("smtpServerPort", smtp.Port);
                mail.SetProperty("from", "server@caltavex.test");
                mail.SetProperty("to", "admin@caltavex.test;;audit@caltavex.test");
                Dictionary<string, object> arguments = Arguments_(mail);
                arguments["EventWriterDataSource"] = new DBEventWriterDataSource(tracer_, server.Factory, ServerConfigurationUtils.GetDatasourceConfig());
                EventProcessor processor = Chain_(arguments);

                EventPolicy policy = new EventPolicy(EventActions.Log, Xml_("<eventPolicy><event id='LicensingInfo' action='Alert'/></eventPolicy>"));
                ServerUtils.SubmitServerEvent(processor, policy, Event.Ids.ScheduledReportFailed, Event.Scopes.Center, "report failed");
                ServerUtils.SubmitServerEvent(processor, policy, Event.Ids.LicensingInfo, Event.Scopes.Server, "seats exceeded");

                string message = smtp.Message.Wait(Wait_) ? smtp.Message.Result : null;
                Assert.Contains("Subject: Server alert Licensing Info", message);
                Assert.Contains("Details: seats exceeded", message);
                Assert.Equal(new[] { "<admin@caltavex.test>", "<audit@caltavex.test>" }, smtp.Recipients.ToArray());
                Assert.Equal(2, server.Execute("SELECT * FROM serverevents").Rows.Count);
                Assert.Equal("seats exceeded", server.Execute("SELECT Details FROM serverevents WHERE EventType = 2").Rows[0][0]);
            }
        }

        [Fact]
        public void AServerAlertReachesSyslogSnmpTheProgramAndTheEventLog()
        {
            string folder = Path.Combine(Path.GetTempPath(), "caltavex-event-actions-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string program = Path.Combine(folder, "onevent.sh");
            File.WriteAllText(program, "#!/bin/sh\ncp \"$1\" \"$1.copy\" && mv \"$1.copy\" \"$(dirname \"$0\")/received\"\n");
            Process.Start("chmod", "+x " + program).WaitForExit();
            // Mono's event log writes its entries as files only when told so (none else here).
            string eventLogType = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(folder, "eventlog"));
            try
            {
                using (UdpClient syslog = Listener_())
                using (UdpClient snmp = Listener_())
                {
                    EventAction toSyslog = new EventAction(1, "syslog", "Syslog", null);
                    toSyslog.SetProperty("syslogServer", "127.0.0.1");
                    toSyslog.SetProperty("syslogServerPort", ((IPEndPoint)syslog.Client.LocalEndPoint).Port);
                    EventAction toSnmp = new EventAction(2, "snmp", "SnmpTrap", null);
                    toSnmp.SetProperty("snmpServer", "127.0.0.1");
                    toSnmp.SetProperty("snmpServerPort", ((IPEndPoint)snmp.Client.LocalEndPoint).Port);
                    EventAction run = new EventAction(3, "run", "Exe", null);
                    run.SetProperty("exePath", program);
                    EventAction eventLog = new EventAction(4, "event log", "EventLog", null);
                    eventLog.SetProperty("hostName", "localhost");
                    EventProcessor processor = Chain_(Arguments_(toSyslog, toSnmp, run, eventLog), "Server Alert Action Dispatcher");

                    ServerUtils.SubmitServerEvent(processor, new EventPolicy(EventActions.Alert, null), Event.Ids.DirectorySync, Event.Scopes.Center, "sync failed");

                    IPEndPoint from = null;
                    string line = Encoding.UTF8.GetString(syslog.Receive(ref from));
                    Assert.StartsWith("<13>server event=Directory Sync scope=Center", line);
                    Assert.EndsWith("details=sync failed", line);
                    string trap = Encoding.UTF8.GetString(snmp.Receive(ref from));
                    Assert.Contains("public", trap);
                    Assert.Contains("Server event Directory Sync (Center), time: ", trap);
                    Assert.True(WaitFor_(() => File.Exists(Path.Combine(folder, "received"))));
                    Assert.Contains("Details: sync failed", File.ReadAllText(Path.Combine(folder, "received"), Encoding.Unicode));
                    // Mono's event log creates an entry's file before it writes the entry.
                    string entries = Path.Combine(folder, "eventlog", "Application");
                    Assert.True(WaitFor_(() => Directory.Exists(entries) && Directory.GetFiles(entries).Length > 0 &&
                        File.ReadAllText(Directory.GetFiles(entries)[0]).Contains("Details: sync failed")));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", eventLogType);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AnActionThatFailsLeavesTheNextOnesRunning()
        {
            using (UdpClient syslog = Listener_())
            {
                EventAction bare = new EventAction(1, "bare program", "Exe", null);
                bare.SetProperty("exePath", "onevent.sh");
                EventAction toSyslog = new EventAction(2, "syslog", "Syslog", null);
                toSyslog.SetProperty("syslogServer", "127.0.0.1");
                toSyslog.SetProperty("syslogServerPort", ((IPEndPoint)syslog.Client.LocalEndPoint).Port);
                EventProcessor processor = Chain_(Arguments_(bare, toSyslog), "Server Alert Action Dispatcher");

                ServerUtils.SubmitServerEvent(processor, new EventPolicy(EventActions.Alert, null), Event.Ids.LicensingInfo, Event.Scopes.Server, "expired");

                IPEndPoint from = null;
                Assert.EndsWith("details=expired", Encoding.UTF8.GetString(syslog.Receive(ref from)));
            }
        }

        [Fact]
        public void TheConsolesTestOfADestinationSendsItsTestText()
        {
            using (UdpClient syslog = Listener_())
            {
                EventProcessor processor = Chain_(Arguments_(), "Server Alert Action Dispatcher");

                ((ServerAlertActionDispatcher)processor.GetProcessor("Server Alert Action Dispatcher")).DispatchTestAction(Syslog_(1, syslog));

                IPEndPoint from = null;
                Assert.Equal("<13>test of the event action 'syslog 1'", Encoding.UTF8.GetString(syslog.Receive(ref from)));
            }
        }

        [Fact]
        public void AClientAlertTakesItsPolicysActionsElseTheGlobalOnes()
        {
            using (UdpClient global = Listener_())
            using (UdpClient specific = Listener_())
            {
                Dictionary<string, object> arguments = Arguments_();
                arguments["GlobalEventActions"] = new ArrayList { Syslog_(1, global) };
                arguments["SpecificEventActions"] = new Hashtable { { "7", new ArrayList { Syslog_(2, specific) } } };
                // The event log's source, which its host sets before the chain loads.
                ClientAlertActionDispatcher.CompanyName = "Caltavex";
                EventProcessor processor = new EventProcessor(tracer_);
                Assert.True(processor.Load(Xml_("<eventProcessors><EventProcessor name='Client Alert Action Dispatcher' " +
                    "assembly='Caltavex.Backend.Server' type='Caltavex.Backend.Server.Events.Actions.ClientAlertActionDispatcher'>" +
                    "<init globalEventActionsKey='GlobalEventActions' specificEventActionsKey='SpecificEventActions' eventLocalizerKey='EventLocalizer' " +
                    "impersonatorKey='Impersonator' eventLogName='Application' eventLogShowMultiLineMessages='true' emailSendTimeout='60000' " +
                    "snmpEnterpriseOid='1.3.6.1.4.1.99999' snmpMessageOid='1.3.6.1.4.1.99999.1.1' syslogFacility='1' syslogLevel='4' />" +
                    "</EventProcessor></eventProcessors>"), arguments, "EventProcessor"));
                Event ofPolicy = new Event(Event.Ids.ClientConnectionAlive, Event.Types.Alert, Event.Scopes.Agent, "ann");
                ofPolicy[Event.Attributes.PolicyId] = "7";
                Event ofNone = new Event(Event.Ids.ClientConnectionAlive, Event.Types.Alert, Event.Scopes.Agent, "bob");

                processor.ProcessEvents(new ClientEventSource("c1", "host1", "3.4", "1", AgentTypes.StorageEncryption,
                    ClientEventSource.OSInfo.Unknown, false), null, new ArrayList { ofPolicy, ofNone }, Event.Types.Alert);

                IPEndPoint from = null;
                Assert.Contains("user=ann", Encoding.UTF8.GetString(specific.Receive(ref from)));
                Assert.Contains("user=bob", Encoding.UTF8.GetString(global.Receive(ref from)));
                specific.Client.ReceiveTimeout = 500;
                Assert.Throws<SocketException>(() => specific.Receive(ref from));
            }
        }

        /// <summary>The arguments the local service gives its event processors, with the server's actions.</summary>
        private Dictionary<string, object> Arguments_(params EventAction[] actions)
        {
            Dictionary<string, object> arguments = new Dictionary<string, object>();
            arguments["Tracer"] = tracer_;
            arguments["UserNameTranslator"] = null;
            arguments["SkipDirProvider"] = true;
            arguments["DomainManagerDataSource"] = null;
            arguments["ClientManager"] = null;
            arguments["Impersonator"] = new WindowsUserImpersonator();
            arguments["EventActions"] = new ArrayList(actions);
            arguments["EventLocalizer"] = new EventLocalizer(CultureInfo.GetCultureInfo("en-US"));
            arguments["CompanyName"] = "Caltavex";
            arguments["ProductName"] = "Caltavex Data Protection";
            return arguments;
        }

        /// <summary>The local service's chain of the shipped serverconfig.xml, or only its processors of the given names.</summary>
        private EventProcessor Chain_(Dictionary<string, object> arguments, params string[] names)
        {
            XmlElement chain = ServerConfigurationUtils.GetEventProcessorConfig("localService");
            foreach (XmlElement processor in chain.SelectNodes("EventProcessor"))
            {
                if (names.Length > 0 && Array.IndexOf(names, processor.GetAttribute("name")) < 0)
                {
                    chain.RemoveChild(processor);
                }
            }
            EventProcessor eventProcessor = new EventProcessor(tracer_);
            Assert.True(eventProcessor.Load(chain, arguments, "EventProcessor"));
            return eventProcessor;
        }

        private static EventAction Syslog_(int id, UdpClient listener)
        {
            EventAction action = new EventAction(id, "syslog " + id, "Syslog", null);
            action.SetProperty("syslogServer", "127.0.0.1");
            action.SetProperty("syslogServerPort", ((IPEndPoint)listener.Client.LocalEndPoint).Port);
            return action;
        }

        private static UdpClient Listener_()
        {
            UdpClient listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            listener.Client.ReceiveTimeout = (int)Wait_.TotalMilliseconds;
            return listener;
        }

        private static XmlElement Xml_(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            return document.DocumentElement;
        }

        private static bool WaitFor_(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow + Wait_;
            while (!condition() && DateTime.UtcNow < end)
            {
                System.Threading.Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>Takes one mail on 127.0.0.1 as an SMTP server does: its recipients and its text.</summary>
        private sealed class SmtpReceiver_ : IDisposable
        {
            private readonly TcpListener listener_ = new TcpListener(IPAddress.Loopback, 0);

            public SmtpReceiver_()
            {
                listener_.Start();
                Message = Task.Run(() => Receive_());
            }

            public int Port { get { return ((IPEndPoint)listener_.LocalEndpoint).Port; } }

            public readonly List<string> Recipients = new List<string>();

            public readonly Task<string> Message;

            private string Receive_()
            {
                using (TcpClient client = listener_.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                {
                    writer.WriteLine("220 ready");
                    StringBuilder message = new StringBuilder();
                    for (string line = reader.ReadLine(); line != null && !line.StartsWith("QUIT"); line = reader.ReadLine())
                    {
                        if (line.StartsWith("RCPT TO:"))
                        {
                            Recipients.Add(line.Substring(8).Trim());
                        }
                        if (line != "DATA")
                        {
                            writer.WriteLine("250 ok");
                            continue;
                        }
                        writer.WriteLine("354 go on");
                        for (line = reader.ReadLine(); line != null && line != "."; line = reader.ReadLine())
                        {
                            message.AppendLine(line);
                        }
                        writer.WriteLine("250 taken");
                    }
                    writer.WriteLine("221 bye");
                    return message.ToString();
                }
            }

            public void Dispose()
            {
                listener_.Stop();
            }
        }
    }
}
