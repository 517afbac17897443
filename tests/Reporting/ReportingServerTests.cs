using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Caltavex.Backend.Console.Reporting;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Policy;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common;
using Caltavex.Common.Authentication;
using Caltavex.Common.Mail;
using Caltavex.Common.Queries;
using Caltavex.Common.Reporting;
using Caltavex.Tests.Host;
using Caltavex.Utils;
using Caltavex.Utils.DB;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.WinOS;
using Xunit;

namespace Caltavex.Tests.Reporting
{
    /// <summary>
    /// The reports of the installed server's manifest, run on its data by the reporting manager
    /// and by the reports scheduler, with the data sources the server registers for them.
    /// </summary>
    public class ReportingServerTests
    {
        private const string SideBar_ = "SpecificControl___customizablesb__";

        /// <summary>The device logs report of the query, showing the device columns.</summary>
        private static string Filter_(long queryId)
        {
            string specific = "<" + SideBar_ + "QueryLevel__QueryLevelPred__" + queryId + ">True</" + SideBar_ + "QueryLevel__QueryLevelPred__" + queryId + ">";
            foreach (string column in new[] { "ClientHost", "DeviceDescription", "Port" })
            {
                specific += "<" + SideBar_ + "FieldsLevel__AvailableFieldsPred__" + column + ">True</" + SideBar_ + "FieldsLevel__AvailableFieldsPred__" + column + ">";
            }
            return "<filter><common><containers/></common><specific>" + specific + "</specific><settings><queryType>Device</queryType></settings></filter>";
        }

        /// <summary>
        /// Runs the test on the installed schema holding one blocked USB drive and a device logs
        /// query, with the manifest of its configuration and the server's registry.
        /// </summary>
        private static void Run_(Action<InstalledServerDB, ManifestReportsFactory, long> test)
        {
            using (InstalledServerDB db = new InstalledServerDB())
            {
                db.Execute("INSERT INTO deviceevents (EventId, EventType, Scope, EventTimeGMT, User, ClientHost, Details, DeviceDescription, Port) " +
                    "VALUES (2, 3, 1, UTC_TIMESTAMP(), 'alice', 'pc1', 'blocked', 'Kingston DataTraveler', 'USB')");
                DataSourceConfig sources = Caltavex.ServerConfigurationUtils.GetDatasourceConfig();
                DBEventReaderDataSource events = new DBEventReaderDataSource(db.Tracer, db.Factory, sources);
                Query query = Query.Create(DataSource.Types.Device, -2);
                query.Name = "USB drives";
                long queryId = events.CreateQuery(query, false).Id;
                string manifest = Convert.ToString(db.Execute("SELECT value FROM serverconfig WHERE name = 'reportGenerators'").Rows[0][0]);

                BasicServiceRegistry registry = new BasicServiceRegistry();
                DIUtils.InitializeContainer();
                DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", registry);
                registry.RegisterService(new DBPolicyDataSource(db.Tracer, db.Factory, "<exportImportPlugIns version=\"1\"/>"));
                registry.RegisterService(events);
                registry.RegisterService(new DBDomainManagerDataSource(db.Tracer, db.Factory));
                // Behind the licence filter: the full configuration stands for the licensed one.
                registry.RegisterService(sources);
                Query.DatasourceConfig = sources;
                BrandingUtils.BrandAssembly = typeof(ManifestReportsFactory).Assembly;
                try
                {
                    test(db, new ManifestReportsFactory(manifest, db.Tracer), queryId);
                }
                finally
                {
                    BrandingUtils.BrandAssembly = null;
                    Query.DatasourceConfig = null;
                    DIUtils.CloseContainer();
                }
            }
        }

        /// <summary>The text of the files of a report zip.</summary>
        private static string Unzip_(byte[] zip)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            File.WriteAllBytes(dir + ".zip", zip);
            try
            {
                CompressionUtils.ExtractZip32(dir + ".zip", dir);
                return string.Concat(Directory.GetFiles(dir).Select(File.ReadAllText));
            }
            finally
            {
                File.Delete(dir + ".zip");
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ManifestReportRunsOnTheLogsAndExportsHtmlPdfAndXls()
        {
            Run_((db, manifest, queryId) =>
            {
                ReportingManagerServer server = new ReportingManagerServer(db.Tracer, new DBReportDataSource(db.Tracer, db.Factory),
                    manifest, db.Factory, "http://localhost/", () => null);
                string dirPath;
                string html = Unzip_(server.GenerateReport("CustomizablePortLogs", "1", Filter_(queryId), "USB", null, out dirPath));
                Assert.Contains("Device Logs Report", html);
                Assert.Contains("Kingston DataTraveler", html);
                Assert.Contains("(Kingston DataTraveler) Tj", Unzip_(server.ExportReport("1", ReportExportFormats.PDF, "usb")));
                Assert.Contains("<td", Unzip_(server.ExportReport("1", ReportExportFormats.Excel, "usb")));
                server.DisposeReport("1");
            });
        }

        /// <summary>
        /// Each built-in report of the schema (one per generator of the manifest, as the reports
        /// world's new report dialog lists them) runs with its own filter and exports PDF and XLS;
        /// the incidents and classification reports count the agents' file incidents and the users'
        /// classifications of the log views, and the accuracy report finds its classifications.
        /// </summary>
        [Fact]
        public void EachBuiltinReportRunsOnTheLogViewsAndExports()
        {
            Run_((db, manifest, queryId) =>
            {
                db.Execute("INSERT INTO computers (Name, DN) VALUES ('pc1', 2)");
                db.Execute("INSERT INTO dataevents (EventId, EventType, Scope, EventTimeGMT, User, ClientHost, FileName, FileOperation, FileType, FileSize) VALUES " +
                    "(111, 1, 26, UTC_TIMESTAMP(), 'alice', 'pc1', 'E:\\budget.xlsx', '1', '5', 204800), (108, 1, 26, UTC_TIMESTAMP(), 'bob', 'pc1', 'E:\\plan.docx', '1', '5', 51200)");
                db.Execute("INSERT INTO definitionitems (Id, DefId, Name, Description, Value, Info, Children, Action, Revision) VALUES (5001, 1073741835, 'Confidential', '', 'Confidential', " +
                    "'<defItem id=\"5001\" defId=\"1073741835\"><name>Confidential</name><value>Confidential</value></defItem>', '', 0, 0)");
                db.Execute("INSERT INTO userclassificationevents (EventId, EventType, Scope, EventTimeGMT, User, ClientHost, UserName, Channel, Added, Removed, `Add`, `Remove`, `Match`, ClassifyIventId, ClassificationId) " +
                    "VALUES (218, 1, 0, UTC_TIMESTAMP(), 'carol', 'pc1', 'carol', 1, '1', '1', 1, 1, 1, 0, '5001')");
                db.Execute("INSERT INTO deviceevents (EventId, EventType, Scope, EventTimeGMT, User, ClientHost, BuiltinGroup, Port) VALUES " +
                    "(153, 1, 19, UTC_TIMESTAMP(), 'dave', 'pc1', 1, NULL), (153, 1, 43, UTC_TIMESTAMP(), 'erin', 'pc1', NULL, '2')");
                ReportingManagerServer server = new ReportingManagerServer(db.Tracer, new DBReportDataSource(db.Tracer, db.Factory), manifest, db.Factory, "http://localhost/", () => null);
                ProtectorReport[] builtins = server.GetAllReports().Where(r => !r.IsMutable).ToArray();
                Assert.Equal(12, builtins.Length);
                foreach (ProtectorReport report in builtins)
                {
                    string dirPath;
                    Assert.Contains(report.Name, Unzip_(server.GenerateReport(report.GeneratorId, "1", report.Filter, null, null, out dirPath)));
                    Assert.Contains("Tj", Unzip_(server.ExportReport("1", ReportExportFormats.PDF, "r")));
                    Assert.Contains("<td", Unzip_(server.ExportReport("1", ReportExportFormats.Excel, "r")));
                    server.DisposeReport("1");
                }
                string html, path;
                // The containers of the agents' computers (Not In Domain) and no containers (all users).
                string filter = "<filter><common><containers>{0}</containers><timeFrame type='0' between='False'><last>7,2</last></timeFrame></common><specific/></filter>";
                html = Unzip_(server.GenerateReport("SecurityIncidentTypesFile", "2", string.Format(filter, "2"), null, null, out path));
                Assert.Contains("Blocked File Incidents by Type", html);
                Assert.Contains("200 KB", html);
                html = Unzip_(server.GenerateReport("SecurityIncidentsFilesUsersWatch", "3", string.Format(filter, "2"), null, null, out path));
                Assert.Contains("50 KB", html);
                Assert.Contains("(Not In) Tj", Unzip_(server.ExportReport("3", ReportExportFormats.PDF, "r")));
                // Blocked incidents of the side bar's Devices and Ports kinds count in the chart of their scopes.
                Assert.Contains("Organizational unit", Unzip_(server.GenerateReport("SecurityIncidentsCausers", "6", string.Format(filter, "2"), null, null, out path)));
                Assert.Contains("carol", Unzip_(server.GenerateReport("ClassifyingUsersActivity", "4", string.Format(filter, ""), null, null, out path)));
                // The accuracy of the classification chosen in the side bar, on the e-mail channel.
                string chosen = "SpecificControl___classificationAccuracySb__DataClassification__DataClassificationPred__5001";
                html = Unzip_(server.GenerateReport("DataClassificationAccuracy", "5",
                    string.Format(filter, "").Replace("<specific/>", "<specific><" + chosen + ">True</" + chosen + "></specific>"), null, null, out path));
                Assert.Contains("How often the users kept", html);
                Assert.Contains("100.0%", html);
            });
        }

        [Fact]
        public void ScheduledReportIsMailedOnlyBehindTheReportingLicence()
        {
            Run_((db, manifest, queryId) =>
            {
                DBReportDataSource reports = new DBReportDataSource(db.Tracer, db.Factory);
                ProtectorReport report = ProtectorReport.CreateOfflineReport("<report><metadata generatorId='CustomizableAllLogs' name='USB drives'/></report>");
                report.Filter = Filter_(queryId);
                object reportId = reports.InsertReport(report);

                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                try
                {
                    Task<string> mail = Task.Run(() => Receive_(listener));
                    MailSender sender = MailSender.GetSender();
                    sender.From = "reports@example.com";
                    sender.SmtpServer = "127.0.0.1";
                    sender.SmtpServerPort = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
                    ReportSchedule schedule = ReportSchedule.GetSchedule(reportId, true, DateTime.UtcNow, 1, ScheduledReportsTimeUnits.Days,
                        string.Empty, sender, ReportExportFormats.PDF, true, new[] { "admin@example.com" }, "Weekly USB", ReportExportFormats.PDF,
                        false, false, false, true);

                    // Without the reporting licence the scheduler's run sends nothing.
                    object state;
                    ScheduledReportsPublisher publisher = new ScheduledReportsPublisher(reports, manifest, db.Factory, db.Tracer, 10000,
                        new WindowsUserImpersonator(), false, new ApplicationFeatures[0]);
                    publisher.Execute(true, schedule.ToString(), out state);
                    Assert.False(mail.Wait(500));

                    publisher.RunScheduledReport(schedule);
                    Assert.True(mail.Wait(20000));
                    Assert.Contains("Subject: Weekly USB", mail.Result);
                    Assert.Contains("admin@example.com", mail.Result);
                    Assert.Contains(".PDF", mail.Result);
                    Assert.Contains("The scheduled report USB drives is attached.", mail.Result);
                }
                finally
                {
                    listener.Stop();
                }
            });
        }

        /// <summary>
        /// The console's reporting client as the console registers it for the reports world,
        /// joined to the server's reporting manager just behind the proxy's licence check: the
        /// report window's generation, export, save and schedule.
        /// </summary>
        [Fact]
        public void ConsoleClientRunsExportsSavesAndSchedulesTheReport()
        {
            Run_((db, manifest, queryId) =>
            {
                DBManager scheduleDb = db.Factory.AcquireConnectedDBManager();
                string reportsDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                ReportingManagerServer server = new ReportingManagerServer(db.Tracer, new DBReportDataSource(db.Tracer, db.Factory), manifest, db.Factory,
                    "http://localhost/", () => Caltavex.ServerConfigurationUtils.GetScheduledReportsConfiguration(db.Tracer, scheduleDb, null));
                IReportingManager console = new ReportingManagerErrorsAdapter(db.Tracer, new ReportingManagerClient(server, db.Tracer, Path.GetTempPath(), reportsDir));
                try
                {
                    ProtectorReport report = ProtectorReport.CreateOfflineReport("<report><metadata generatorId='CustomizablePortLogs' name='USB drives'/></report>");
                    report.Filter = Filter_(queryId);
                    string page;
                    Assert.Null(console.GenerateReport(report.GeneratorId, "7", report.Filter, "USB", null, out page));
                    Assert.Contains("Kingston DataTraveler", string.Concat(Directory.GetFiles(Path.GetDirectoryName(page)).Select(File.ReadAllText)));
                    string pdf = Path.Combine(reportsDir, "usb.PDF");
                    console.ExportReport("7", ReportExportFormats.PDF, pdf);
                    Assert.Contains("(Kingston DataTraveler) Tj", File.ReadAllText(pdf));

                    ProtectorReport saved = console.SaveReport(report, false, false, null);
                    Assert.Contains(console.GetAllReports(), r => r.Name == "USB drives" && r.IsMutable);
                    console.SetReportSchedule(saved.ID, ReportSchedule.GetSchedule(saved.ID, true, DateTime.UtcNow, 1, ScheduledReportsTimeUnits.Days,
                        string.Empty, MailSender.GetSender(), ReportExportFormats.PDF, true, new[] { "admin@example.com" }, "Daily USB",
                        ReportExportFormats.PDF, false, false, false, true));
                    Assert.Equal("Daily USB", console.GetReportSchedule(saved.ID).MailSubject);
                    console.DisposeReport("7");
                    Assert.False(Directory.Exists(Path.Combine(reportsDir, "7")));
                }
                finally
                {
                    db.Factory.ReleaseDBManager(scheduleDb);
                    if (Directory.Exists(reportsDir))
                    {
                        Directory.Delete(reportsDir, true);
                    }
                }
            });
        }

        /// <summary>
        /// The incident causers chart names each column by what it counts: a blocked port by its
        /// raw port, and with more kinds than columns the merged ports and devices column.
        /// </summary>
        [Fact]
        public void IncidentCausersChartNamesItsColumnsByWhatTheyCount()
        {
            Run_((db, manifest, queryId) =>
            {
                db.Execute("INSERT INTO computers (Name, DN) VALUES ('pc1', 2)");
                db.Execute("INSERT INTO deviceevents (EventId, EventType, Scope, EventTimeGMT, User, ClientHost, BuiltinGroup, Port) VALUES " +
                    "(153, 1, 43, UTC_TIMESTAMP(), 'erin', 'pc1', NULL, '2')");
                ReportingManagerServer server = new ReportingManagerServer(db.Tracer, new DBReportDataSource(db.Tracer, db.Factory), manifest, db.Factory, "http://localhost/", () => null);
                string filter = "<filter><common><containers>2</containers><timeFrame type='0' between='False'><last>7,2</last></timeFrame></common><specific/></filter>";
                string path;
                string html = Unzip_(server.GenerateReport("SecurityIncidentsCausers", "1", filter, null, null, out path));
                // The caption is the text key of the port (the strings have none for ports).
                Assert.Contains("ReportText_Port_USB", html);

                db.Execute("INSERT INTO deviceevents (EventId, EventType, Scope, EventTimeGMT, User, ClientHost, BuiltinGroup, Port) VALUES " +
                    "(153, 1, 43, UTC_TIMESTAMP(), 'erin', 'pc1', NULL, '0'), (153, 1, 43, UTC_TIMESTAMP(), 'erin', 'pc1', NULL, '1'), " +
                    "(153, 1, 19, UTC_TIMESTAMP(), 'dave', 'pc1', 1, NULL), (153, 1, 19, UTC_TIMESTAMP(), 'dave', 'pc1', 2, NULL), (153, 1, 19, UTC_TIMESTAMP(), 'dave', 'pc1', 3, NULL)");
                Assert.Contains("Ports and devices", Unzip_(server.GenerateReport("SecurityIncidentsCausers", "2", filter, null, null, out path)));
            });
        }

        /// <summary>A run whose generator fails gives its instance back, so the next run of that instance goes ahead.</summary>
        [Fact]
        public void FailedRunFreesItsInstanceForTheNextRun()
        {
            Run_((db, manifest, queryId) =>
            {
                ReportingManagerServer server = new ReportingManagerServer(db.Tracer, new DBReportDataSource(db.Tracer, db.Factory), manifest, db.Factory, "http://localhost/", () => null);
                string dirPath;
                Assert.ThrowsAny<Exception>(() => server.GenerateReport("CustomizablePortLogs", "1", "<filter/>", "USB", null, out dirPath));
                Assert.Contains("Kingston DataTraveler", Unzip_(server.GenerateReport("CustomizablePortLogs", "1", Filter_(queryId), "USB", null, out dirPath)));
                server.DisposeReport("1");
            });
        }

        /// <summary>Merging two computers rewrites the dropped id in a saved report's computers only where it stands whole.</summary>
        [Fact]
        public void MergedComputerIdIsReplacedOnlyAsAWholeIdInSavedReports()
        {
            Run_((db, manifest, queryId) =>
            {
                DBReportDataSource reports = new DBReportDataSource(db.Tracer, db.Factory);
                ProtectorReport report = ProtectorReport.CreateOfflineReport("<report><metadata generatorId='CustomizablePortLogs' name='Two computers'/></report>");
                report.Filter = "<filter><common><computers>1,11</computers></common><specific/></filter>";
                object reportId = reports.InsertReport(report);
                reports.UpdateInternalId(new UpdateInternalIdContext("1", "2"));
                Assert.Contains("<computers>2,11</computers>", reports.GetReport(reportId).Filter);
            });
        }

        /// <summary>An SMTP receiver of one message: answers each command and returns the whole dialogue.</summary>
        private static string Receive_(TcpListener listener)
        {
            using (TcpClient client = listener.AcceptTcpClient())
            using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
            using (StreamWriter writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
            {
                StringBuilder received = new StringBuilder();
                writer.WriteLine("220 test");
                bool data = false;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    received.AppendLine(line);
                    if (data)
                    {
                        if (line == ".")
                        {
                            data = false;
                            writer.WriteLine("250 queued");
                        }
                    }
                    else if (line.StartsWith("DATA"))
                    {
                        data = true;
                        writer.WriteLine("354 go on");
                    }
                    else if (line.StartsWith("QUIT"))
                    {
                        writer.WriteLine("221 bye");
                        break;
                    }
                    else
                    {
                        writer.WriteLine("250 ok");
                    }
                }
                return received.ToString();
            }
        }
    }
}
