using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using System.Linq;
using Caltavex.Backend.Console.Common;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Console.Events;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Login;
using Caltavex.Common.Queries;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Worlds.Events;
using Caltavex.Tests.Host;
using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Config;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Xml;
using ManagementServerConstants = Caltavex.Protector.Admin.App.ManagementServer.ManagementServerConstants;
using Xunit;

namespace Caltavex.Tests.Worlds
{
    /// <summary>
    /// The logs world, built by the worlds manager from what the console registers, lists the
    /// queries the event reader has, most recently viewed first.
    /// </summary>
    public class EventWorldTests
    {
        private class Reader_ : RealProxy
        {
            private readonly Query[] queries_;

            public Reader_(Query[] queries) : base(typeof(IEventReader))
            {
                queries_ = queries;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName != "GetAllQueries")
                {
                    throw new NotSupportedException(call.MethodName);
                }
                return new ReturnMessage(queries_, null, 0, call.LogicalCallContext, call);
            }
        }

        private class Licence_ : RealProxy
        {
            public Licence_() : base(typeof(ILicensingInfo))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object result = call.MethodName == "GetEnabledFeatures" ? new List<string> { "Protector" } : (object)(call.MethodName == "IsFeatureEnabled");
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        private class Login_ : ILogin
        {
            public void Login(string userDomain, string userName, string password) { }
            public IPrincipal GetLoggedInPrincipal() { return new PrivilegedPrincipal(new GenericIdentity("admin"), new AccessRights(), new List<uint>(), new List<uint>(), "Viewer"); }
            public bool IsInRole(string roleName) { return false; }
        }

        private static Query Query_(string name, DateTime viewed)
        {
            Query query = Query.Create(DataSource.Types.ALL, 1);
            query.Name = name;
            query.LastViewedDate = viewed;
            return query;
        }

        private static bool branded_;

        /// <summary>
        /// Points the branding at a folder whose Branding.resources holds the worlds' background,
        /// written once a run, as a branding read before keeps the file open; returns the folder.
        /// </summary>
        private static string Brand_()
        {
            string brand = Path.Combine(Path.GetTempPath(), "EventWorldTests");
            Directory.CreateDirectory(brand);
            if (!branded_)
            {
                branded_ = true;
                using (ResourceWriter writer = new ResourceWriter(Path.Combine(brand, "Branding.resources")))
                {
                    MemoryStream background = new MemoryStream();
                    new Bitmap(4, 4).Save(background, ImageFormat.Png);
                    writer.AddResource("WORLDS_BACKGROUND", background.ToArray());
                }
            }
            BrandingUtils.BrandDirectory = brand;
            return brand;
        }

        [Fact]
        public void LogsWorldListsTheViewedQueriesNewestFirst()
        {
            Query[] queries = { Query_("Old", new DateTime(2020, 1, 1)), Query_("Never", TimingUtils.DateTimeNullValue), Query_("Recent", new DateTime(2021, 1, 1)) };
            string brand = Brand_();
            Query.DatasourceConfig = new DataSourceConfig(XmlUtils.LoadXml("<dataSources><dataSource type='Device' requiredFeature='Protector' index='1'>"
                + "<column name='Time' type='System.DateTime' metadata='EventTimeGMT'/></dataSource></dataSources>").DocumentElement);
            DIUtils.InitializeContainer();
            try
            {
                BasicServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService<ILicensingInfo>((ILicensingInfo)new Licence_().GetTransparentProxy());
                // The world's first window is built as its page becomes active: its domain tree waits for an organization.
                DirectoryObject root = DirectoryObject.ExistingObject(DirectoryObject.ObjectType.Root, 1);
                root.Name = "corp";
                registry.RegisterService(new DomainTreeLogic((IDomainManager)new Admin.DomainTreeTests.DomainManager_(new[] { root }).GetTransparentProxy(), true));
                File.WriteAllText(Path.Combine(brand, "vendors.xml"), "<Vendors/>");
                registry.RegisterService(new XmlVendorMapper(Path.Combine(brand, "vendors.xml")));
                DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", registry);
                DIUtils.AddDependencyInstance("AccessRightsValidator", new AccessRightsValidator(new Login_()));
                IEventReader reader = (IEventReader)new Reader_(queries).GetTransparentProxy();
                ReadWriteMemoryConfiguration config = new ReadWriteMemoryConfiguration();
                config["eventReaderUIPageSize"] = 50;
                config["eventReaderUIPageCount"] = 1;
                config["eventReaderDataSourcePageCount"] = 1;
                DIUtils.AddDependencyInstance<IEventReaderClientFactory>(typeof(IEventReaderClientFactory).Name, new EventReaderClientFactory(config, reader));
                EventWorld.Initializer initializer = new EventWorld.Initializer();
                initializer.LoggedInUserName = "admin";
                initializer.EventSinkURL = "http://127.0.0.1/EventSink.asmx";
                DIUtils.AddDependencyInstance(typeof(EventWorld.Initializer).FullName, initializer);
                XmlDocument xml = new XmlDocument();
                xml.LoadXml("<worlds><world type='Caltavex.Protector.Admin.UI.Worlds.Events.EventWorld, Admin.UI.Worlds.Event'>"
                    + "<windowConfig dataSourceType='DATA' fetchFullEventOnClick='true'/></world></worlds>");
                EventWorld world = (EventWorld)new WorldsManager(new XmlWorldsConfiguration(xml)).GetWorlds(new LicensingInfo())["EventsWorld"];
                Assert.True(Assert.Single(world.PagesControl).Value.Active);

                SortedList recent = new EventWorldFeaturesInvoker().GetRecentlyViewedQueries();

                Assert.Equal(2, recent.Count);
                Assert.Equal("Recent", ((RecentlyViewedInformation)recent.GetByIndex(0)).Name);
                Assert.Equal("Old", ((RecentlyViewedInformation)recent.GetByIndex(1)).Name);
            }
            finally
            {
                DIUtils.CloseContainer();
                BrandingUtils.BrandDirectory = null;
                Query.DatasourceConfig = null;
            }
        }

        /// <summary>
        /// A new server has, for each shipped logs data source (the hidden report links aside), one default query of its type (what
        /// a logs window selects, and Edit Query opens), with the filters a new query of it gets.
        /// </summary>
        [Fact]
        public void ANewServerHasADefaultQueryForEachDataSource()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            {
                DataSourceConfig config = new DataSourceConfig(XmlUtils.Load(ManagementServerConstants.DatasourceConfigurationFile, false).DocumentElement);
                Query[] queries = new DBEventReaderDataSource(server.Tracer, server.Factory, config).GetAllQueries(true);
                Query.DatasourceConfig = config;
                try
                {
                    foreach (DataSource source in config.Where(s => s.Visible))
                    {
                        Query query = Assert.Single(queries, q => q.Type == source.Type && q.Default);
                        Assert.False(query.Mutable);
                        Assert.Equal(Query.Create(source.Type, 0).Body.Select(f => f.ColumnName), query.Body.Select(f => f.ColumnName));
                    }
                }
                finally
                {
                    Query.DatasourceConfig = null;
                }
            }
        }

        /// <summary>An event reader of 100 events, each a row giving its number.</summary>
        private class Numbered_ : RealProxy
        {
            public Numbered_() : base(typeof(IEventReader))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName != "BeginFetchByOU")
                {
                    throw new NotSupportedException(call.MethodName);
                }
                DataTable rows = new DataTable("events");
                rows.Columns.Add("Row", typeof(int));
                for (ulong row = (ulong)call.Args[3]; row < 100 && row < (ulong)call.Args[3] + (ulong)call.Args[4]; row++)
                {
                    rows.Rows.Add((int)row);
                }
                IAsyncOperation result = new AsyncOperationRunner(args => new FetchResult(null, false, rows), null);
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>An event reader whose page of events is one row naming the query it was read for.</summary>
        private class Pages_ : RealProxy
        {
            public Pages_() : base(typeof(IEventReader))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object result;
                switch (call.MethodName)
                {
                    case "GetMaxEventIds":
                        result = new Dictionary<DataSource.Types, ulong?>();
                        break;
                    case "BeginFetchByOU":
                        DataTable page = new DataTable("events");
                        page.Columns.Add("Query");
                        page.Rows.Add(((Query)call.Args[2]).Name);
                        result = new AsyncOperationRunner(args => new FetchResult(null, false, page), null);
                        break;
                    default:
                        throw new NotSupportedException(call.MethodName);
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// A logs window's fetch (its query applied, Refresh, the "show this policy's logs" query) reads the first page anew
        /// through the console's event reader client: once the client's query changed, it shows that query's events, not
        /// the page it read before.
        /// </summary>
        [Fact]
        public void AFetchAfterTheQueryChangedShowsTheNewQuerysEvents()
        {
            ReadWriteMemoryConfiguration config = new ReadWriteMemoryConfiguration();
            config["eventReaderUIPageSize"] = 50;
            config["eventReaderUIPageCount"] = 1;
            config["eventReaderDataSourcePageCount"] = 1;
            IEventReaderClient client = new EventReaderClientFactory(config, (IEventReader)new Pages_().GetTransparentProxy()).CreateEventReaderClient();
            using (EventReaderClientNavigatorControl navigator = new EventReaderClientNavigatorControl { ReaderClient = client })
            {
                navigator.CreateControl();
                foreach (string name in new[] { "Command Line Query", "Logs of policy Heron policy" })
                {
                    client.Filter = Query.CreateOffline(DataSource.Types.Data);
                    client.Filter.Name = name;
                    bool fetched = false;
                    EventHandler done = (sender, e) => fetched = true;
                    navigator.OnAfterFetch += done;
                    navigator.Fetch();
                    for (int i = 0; i < 200 && !fetched; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                    navigator.OnAfterFetch -= done;

                    Assert.Equal(name, Assert.Single(client.Data.Rows.Cast<System.Data.DataRow>())["Query"]);
                }
            }
        }

        /// <summary>
        /// The event reader client's paging: a page asked for by number, then the one before it,
        /// show those pages' events, as does the page before a distant page jumped to.
        /// </summary>
        [Fact]
        public void PagesAskedForByNumberShowTheirEvents()
        {
            ReadWriteMemoryConfiguration config = new ReadWriteMemoryConfiguration();
            config["eventReaderUIPageSize"] = 1;
            config["eventReaderUIPageCount"] = 4;
            config["eventReaderDataSourcePageCount"] = 2;
            EventReaderClient client = new EventReaderClient(config, (IEventReader)new Numbered_().GetTransparentProxy());
            foreach (int page in new[] { 2, 1, 20, 19 })
            {
                client.GetPage(page);
                Assert.Equal(page, (int)Assert.Single(client.Data.Rows.Cast<System.Data.DataRow>())["Row"]);
            }
        }

        /// <summary>
        /// The logs world's Export: the export dialog's OK writes the shown query's events, one
        /// element each, to the file named.
        /// </summary>
        [Fact]
        public void ExportWritesTheQuerysEventsToTheFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "EventWorldTests-export.xml");
            File.Delete(file);
            Query.DatasourceConfig = new DataSourceConfig(XmlUtils.LoadXml("<dataSources><dataSource type='Data' index='1'>"
                + "<column name='Query' type='System.String' metadata='Description'/></dataSource></dataSources>").DocumentElement);
            DIUtils.InitializeContainer();
            try
            {
                DIUtils.AddDependencyInstance("AccessRightsValidator", new AccessRightsValidator(new Login_()));
                ReadWriteMemoryConfiguration config = new ReadWriteMemoryConfiguration();
                config["eventReaderUIPageSize"] = 50;
                config["eventReaderUIPageCount"] = 1;
                config["eventReaderDataSourcePageCount"] = 1;
                IEventReaderClient client = new EventReaderClientFactory(config, (IEventReader)new Pages_().GetTransparentProxy()).CreateEventReaderClient();
                client.Filter = Query.CreateOffline(DataSource.Types.Data);
                client.Filter.Name = "Heron logs";
                using (ExportQueryResultsDialog dialog = new ExportQueryResultsDialog(client, Caltavex.Utils.Trace.TracerFactory.GetTracer(typeof(EventWorldTests))))
                {
                    dialog.Show();
                    ((Xceed.Editors.WinTextBox)dialog.Controls.Find("_textBoxPath", true)[0]).TextBoxArea.Text = file;
                    ((IButtonControl)dialog.Controls.Find("_buttonOK", true)[0]).PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }
                XmlDocument written = XmlUtils.Load(file, false);
                Assert.Equal("Heron logs", ((XmlElement)written.DocumentElement.SelectSingleNode("*")).GetAttribute("Query"));
            }
            finally
            {
                DIUtils.CloseContainer();
                Query.DatasourceConfig = null;
            }
        }

        /// <summary>
        /// The incident viewer (what the full event view shows for one event): the event's
        /// general fields in the left grid, the others in the component grid.
        /// </summary>
        [Fact]
        public void IncidentViewerShowsTheEventsFields()
        {
            DataSourceConfig sources = new DataSourceConfig(XmlUtils.LoadXml("<dataSources><dataSource type='Data' index='1'>"
                + "<column name='Computer' type='System.String' metadata='ComputerName' label='IncidentInfoControl_GeneralInfo'/>"
                + "<column name='Description' type='System.String' metadata='Description'/></dataSource></dataSources>").DocumentElement);
            DIUtils.InitializeContainer();
            try
            {
                DIUtils.AddDependencyInstance("AccessRightsValidator", new AccessRightsValidator(new Login_()));
                ReadWriteMemoryConfiguration viewer = new ReadWriteMemoryConfiguration();
                viewer["IFilePuller"] = PolicyWorld.PolicyWorldTests.Fake_<Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer.IFilePuller>(call => null);
                viewer["formatsConfig"] = new Dictionary<Caltavex.Common.InspectorEntities.FileFormats, bool>();
                viewer["tempDirPath"] = Path.GetTempPath();
                viewer["EventLocalizer"] = new EventLocalizer(LocalizationUtils.CultureInfo);
                Event ev = new Event();
                ev["ComputerName"] = "PC-7";
                ev["Description"] = "Copied to USB";
                using (IncidentInfoControl control = new IncidentInfoControl())
                {
                    control.Init(viewer, sources, false, true, Caltavex.Utils.Trace.TracerFactory.GetTracer(typeof(EventWorldTests)));
                    control.SetEvent(ev, DataSource.Types.Data);
                    foreach (string[] grid in new[] { new[] { "_gridGeneralInfo", "PC-7" }, new[] { "_gridComponentInfo", "Copied to USB" } })
                    {
                        Xceed.Grid.GridControl shown = (Xceed.Grid.GridControl)control.Controls.Find(grid[0], true)[0];
                        Assert.Equal(grid[1], Assert.Single(shown.DataRows.Cast<Xceed.Grid.DataRow>()).Cells["AttributeValue"].Value);
                    }
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        [Fact]
        public void FullEventsAreFetchedOnClickOnlyForTheConfiguredSource()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<world><windowConfig dataSourceType='data' fetchFullEventOnClick='true'/></world>");
            WindowConfig config = new WindowConfig(xml.DocumentElement);

            Assert.True(config.FetchFullEventOnClick(DataSource.Types.DATA));
            Assert.False(config.FetchFullEventOnClick(DataSource.Types.DEVICE));
            xml.LoadXml("<world><windowConfig dataSourceType='DATA' fetchFullEventOnClick='yes'/></world>");
            Assert.Throws<FormatException>(() => new WindowConfig(xml.DocumentElement));
        }

        /// <summary>
        /// The logs' content inspection column: a match (sensitive content found) shows the sensitive
        /// data picture, no match the non-sensitive data one.
        /// </summary>
        [Fact]
        public void AContentMatchShowsTheSensitiveDataPicture()
        {
            EventUiUtils.ToImage(Event.ContentInspectionResults.Match).Dispose();
            System.Reflection.FieldInfo sensitive = typeof(EventUiUtils).GetField("imgContentInspectionResult_SensitiveData_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            System.Reflection.FieldInfo nonSensitive = typeof(EventUiUtils).GetField("imgContentInspectionResult_NonSensitiveData_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object[] shipped = { sensitive.GetValue(null), nonSensitive.GetValue(null) };
            // The shipped pictures are alike; pictures of two sizes tell them apart.
            sensitive.SetValue(null, new Bitmap(2, 2));
            nonSensitive.SetValue(null, new Bitmap(3, 3));
            try
            {
                Assert.Equal(new Size(2, 2), EventUiUtils.ToImage(Event.ContentInspectionResults.Match).Size);
                Assert.Equal(new Size(3, 3), EventUiUtils.ToImage(Event.ContentInspectionResults.NoMatch).Size);
            }
            finally
            {
                sensitive.SetValue(null, shipped[0]);
                nonSensitive.SetValue(null, shipped[1]);
            }
        }

        private class Window_ : Caltavex.Protector.Admin.UI.Worlds.Interfaces.BaseWindow
        {
            public bool Closing;

            protected override void WindowClosing_()
            {
                Closing = true;
            }
        }

        /// <summary>Closing a logs tab tells its window it is closing and reports the close.</summary>
        [Fact]
        public void ClosingATabTellsItsWindowAndReportsTheClose()
        {
            Brand_();
            try
            {
                using (Caltavex.Protector.Admin.UI.Worlds.Controls.MultiWindowWorld world = new Caltavex.Protector.Admin.UI.Worlds.Controls.MultiWindowWorld())
                {
                    Window_ window = new Window_();
                    int closed = 0;
                    world.OnWindowClosed += delegate { closed++; };
                    world.Close(world.AddPage("Logs", window, SystemIcons.Application));

                    Assert.True(window.Closing);
                    Assert.Equal(1, closed);
                }
            }
            finally
            {
                BrandingUtils.BrandDirectory = null;
            }
        }
    }
}
