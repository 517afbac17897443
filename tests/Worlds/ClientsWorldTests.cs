using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Backend.Server.Domain;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.App.ManagementConsole;
using Caltavex.Protector.Admin.UI.Worlds.Domain;
using Caltavex.Tests.Admin;
using Caltavex.Tests.Host;
using Caltavex.Tests.Server;
using Caltavex.UI.Common.Utils.Platform.Menus;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Worlds
{
    /// <summary>
    /// The clients world shows the organization of a new server (its built-in containers) in its
    /// tree, and the computers of the checked containers in its grid; its virtual OUs are made,
    /// renamed and deleted on the server.
    /// </summary>
    public class ClientsWorldTests
    {
        [Fact]
        public void TheBuiltInContainersMakeTheTreeAndACheckedOneListsItsComputers()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            {
                server.Execute("INSERT INTO computers (Name, DN, ClientId, Served) VALUES ('LAPTOP-7', 2, 'LAPTOP-7', 1)");
                DBDomainManagerDataSource domain = new DBDomainManagerDataSource(server.Tracer, server.Factory);
                // The level types the server's domain manager asks for.
                DirectoryObject[] organization = domain.GetOrganizationHierarchy(new uint[0], new Dictionary<LevelType, bool>
                    { { LevelType.VirtualOUs, true }, { LevelType.DomainVirtualOUs, true }, { LevelType.Mobile, true } });
                using (DomainTree tree = new DomainTree())
                {
                    tree.Filter = DirectoryObject.ObjectType.Root | DirectoryObject.ObjectType.OrganizationalUnit;
                    tree.DomainLogic = new DomainTreeLogic((IDomainManager)new DomainTreeTests.DomainManager_(organization).GetTransparentProxy(), false);
                    tree.Init();

                    Assert.Equal(4, tree.Count);
                    Assert.True(tree.SelectByPath(2));
                }

                // The grid searches the checked paths as SearchByType.All.
                DataTable hosts = domain.GetAllExtendedHostsInfo(new DnPkHostInfoSearchOptions(new uint[] { 2 }, SearchByType.All, HostSearchType.Computers), 501);
                Assert.Equal(1, hosts.Rows.Count);
                Assert.Equal("LAPTOP-7", hosts.Rows[0]["HostName"]);
            }
        }

        /// <summary>
        /// A machine as its registration leaves it (no OS, status or licence reported yet) is
        /// listed by the grid of the checked tree, a computer not yet served.
        /// </summary>
        [Fact]
        public void TheGridListsARegisteredMachineOfTheCheckedTree()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            {
                server.Execute("INSERT INTO computers (Name, DN, ClientId, AuthenticationStatus) VALUES ('PC-01', 2, 'PC-01', 4)");
                DBDomainManagerDataSource domain = new DBDomainManagerDataSource(server.Tracer, server.Factory);
                IDomainManager manager = (IDomainManager)new DomainManager_(domain).GetTransparentProxy();
                using (ExtendedDomainTreeControl tree = new ExtendedDomainTreeControl())
                using (DomainGrid grid = new DomainGrid())
                {
                    tree.Initialize(new DomainTreeLogic(manager, false), true);
                    grid.Tree = tree;
                    grid.DomainManager = manager;
                    grid.Reload();
                    // The grid queries on a pool thread and fills itself on the window's thread.
                    for (int i = 0; i < 100 && grid.DataRows.Count == 0; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(100);
                    }

                    Assert.Equal(1, grid.DataRows.Count);
                    Assert.Equal("PC-01", grid.DataRows[0].Cells["HostName"].Value);
                    Assert.Equal((int)DomainGrid.AgentCombinedStatuses.NotServed, grid.DataRows[0].Cells["Status"].Value);
                    Assert.Equal((int)HardwareTypes.Computer, grid.DataRows[0].Cells["HardwareType"].Value);
                    // Selected, it is the host the world's one-time password dialog is opened for.
                    grid.Grid.SelectedRows.Add(grid.DataRows[0]);
                    Assert.Equal(new[] { "PC-01" }, grid.GetSelectedHosts(HardwareTypes.All, DomainGrid.AgentCombinedStatuses.All));
                }
            }
        }

        /// <summary>
        /// A virtual OU made on the server comes back in the organization as a virtual OU (what the
        /// world's menu offers rename and delete for), under its new name once renamed, and is gone
        /// once deleted; a name taken is refused.
        /// </summary>
        [Fact]
        public void AVirtualOUIsCreatedRenamedAndDeleted()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            {
                DBDomainManagerDataSource domain = new DBDomainManagerDataSource(server.Tracer, server.Factory);
                uint id = domain.CreateVirtualOU("Sales").Id;
                domain.RenameVirtualOU(id, "Sales EMEA");

                DirectoryObject unit = Organization_(domain).Single(o => o.Id == id);
                Assert.True(unit.IsVirtualOU);
                Assert.Equal("Sales EMEA", unit.Name);
                // A second one of the same name is refused as a duplicate (the world asks for another name).
                Assert.ThrowsAny<DBExceptionDuplicateKey>(() => domain.CreateVirtualOU("Sales EMEA"));

                domain.DeleteVirtualOUs(new[] { id });
                Assert.DoesNotContain(Organization_(domain), o => o.Id == id);
            }
        }

        /// <summary>
        /// The world's Move To virtual OU puts the selected computers under the virtual OU chosen
        /// (where the tree lists them); a container that is no virtual OU takes none.
        /// </summary>
        [Fact]
        public void ComputersMoveIntoAVirtualOUOnly()
        {
            using (InstalledServerDB server = new InstalledServerDB())
            {
                server.Execute("INSERT INTO computers (Name, DN, ClientId, AuthenticationStatus) VALUES ('PC-01', 2, 'PC-01', 4), ('PC-02', 2, 'PC-02', 4)");
                DBDomainManagerDataSource domain = new DBDomainManagerDataSource(server.Tracer, server.Factory);
                uint unit = domain.CreateVirtualOU("Lab").Id;

                Assert.Equal(0, domain.MoveClientsIntoVirtualOU(new uint[] { 1 }, 3));
                Assert.Equal(1, domain.MoveClientsIntoVirtualOU(new uint[] { 2 }, unit));
                Assert.Equal(new[] { "2", unit.ToString() }, server.Execute("SELECT DN FROM computers ORDER BY PK").Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            }
        }

        /// <summary>The console's File menu has an item that exports the clients world's grid (its ExportClients feature).</summary>
        [Fact]
        public void TheFileMenuExportsTheClientsGrid()
        {
            XmlDocument xml = new XmlDocument();
            using (Stream config = typeof(DLPManagementConsole).Assembly.GetManifestResourceStream("Admin.App.DLPManagementConsole.MenuConfig.xml"))
            {
                xml.Load(config);
            }
            string feature = new XmlMenuConfigurationSource(xml).GetMenuItems().Single(i => i.Name == "File").Items.Single(i => i.Name == "ExportClients").Feature;

            Assert.Equal("ExportClientsGrid", typeof(ClientWorld).GetMethods().Single(m => m.GetCustomAttributes(typeof(FeatureAttribute), false)
                .Cast<FeatureAttribute>().Any(a => a.Name == feature)).Name);
        }

        /// <summary>The clients world's column chooser moves a selected displayed column up.</summary>
        [Fact]
        public void TheColumnChooserMovesAColumnUp()
        {
            using (Caltavex.Protector.Admin.UI.Worlds.Controls.FieldChooserForm chooser = new Caltavex.Protector.Admin.UI.Worlds.Controls.FieldChooserForm(null, "", ""))
            {
                chooser.AvailableFields = new Dictionary<string, string>();
                chooser.DisplayedFields = new Dictionary<string, string> { { "Name", "Name" }, { "IP", "IP" } };
                chooser.Show();
                ((ListBox)chooser.Controls.Find("_displayedFieldsList", true)[0]).SelectedIndex = 1;
                ((Caltavex.UI.Common.Controls.Layout.LayoutXPButton)chooser.Controls.Find("_moveUpButton", true)[0]).PerformClick(false);
                ((Caltavex.UI.Common.Controls.Layout.LayoutXPButton)chooser.Controls.Find("_okButton", true)[0]).PerformClick(false);

                Assert.Equal(new[] { "IP", "Name" }, chooser.DisplayedFields.Keys);
            }
        }

        /// <summary>
        /// The client tasks window shows each computer of a notification the server's notifier
        /// could not deliver as failed, with the reason its visitor gave.
        /// </summary>
        [Fact]
        public void TheTasksWindowShowsANotificationThatFailed()
        {
            ClientNotifier notifier = new ClientNotifier(TracerFactory.GetTracer(typeof(ClientNotifier)), new IHostVisitorCreator[] { new Unreachable_() });
            notifier.BeginNotificationDistribution(ClientNotifications.CollectLogs,
                new ArrayList { new WinHost("PC-01", "PC-01"), new WinHost("PC-02", "PC-02") });
            using (ClientTasks tasks = new ClientTasks())
            {
                tasks.Localize();
                tasks.UpdateTasks(notifier.GetProgress());
                Xceed.Grid.GridControl grid = (Xceed.Grid.GridControl)tasks.Controls.Find("_grid", true).Single();
                for (int i = 0; i < 100 && !grid.DataRows.Cast<Xceed.Grid.DataRow>().All(r => "unreachable".Equals(r.Cells[3].Value)); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }

                Assert.Equal(new[] { "PC-01", "PC-02" }, grid.DataRows.Cast<Xceed.Grid.DataRow>().Select(r => (string)r.Cells[0].Value).OrderBy(n => n));
                Assert.All(grid.DataRows.Cast<Xceed.Grid.DataRow>(), r => Assert.Equal("Collect logs", r.Cells[1].Value));
                // The status cell holds the index of Failed to collect logs.
                Assert.All(grid.DataRows.Cast<Xceed.Grid.DataRow>(), r => Assert.Equal(4, r.Cells[2].Value));
                Assert.All(grid.DataRows.Cast<Xceed.Grid.DataRow>(), r => Assert.Equal("unreachable", r.Cells[3].Value));
            }
        }

        /// <summary>
        /// The tasks window, closed and opened for a second notification, shows only that
        /// notification's computers, each with its own status.
        /// </summary>
        [Fact]
        public void TheTasksWindowShowsOnlyTheNextNotificationAfterClosing()
        {
            ClientNotifier notifier = new ClientNotifier(TracerFactory.GetTracer(typeof(ClientNotifier)), new IHostVisitorCreator[] { new Unreachable_() });
            using (ClientTasks tasks = new ClientTasks())
            {
                tasks.Localize();
                tasks.Show();
                Xceed.Grid.GridControl grid = (Xceed.Grid.GridControl)tasks.Controls.Find("_grid", true).Single();
                foreach (string[] hosts in new[] { new[] { "PC-01", "PC-02" }, new[] { "PC-03" } })
                {
                    if (hosts[0] == "PC-03")
                    {
                        tasks.Close();
                    }
                    notifier.BeginNotificationDistribution(ClientNotifications.CollectLogs, new ArrayList(hosts.Select(h => new WinHost(h, h)).ToArray()));
                    tasks.UpdateTasks(notifier.GetProgress());
                    for (int i = 0; i < 100 && !grid.DataRows.Cast<Xceed.Grid.DataRow>().All(r => "unreachable".Equals(r.Cells[3].Value)); i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }
                }

                Assert.Equal(new[] { "PC-03" }, grid.DataRows.Cast<Xceed.Grid.DataRow>().Select(r => (string)r.Cells[0].Value));
                Assert.Equal("unreachable", grid.DataRows[0].Cells[3].Value);
            }
        }

        /// <summary>
        /// Notify clients, computers named by the user: the server takes its clients' names, and
        /// refuses a name it doesn't know with the error the clients world answers with its
        /// "computer not found" message and the dialog again.
        /// </summary>
        [Fact]
        public void ComputersToNotifyAreValidatedAsTheConsoleExpects()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    IManagementServer server = new ManagementServer();
                    IPrincipal principal = server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1", "");
                    KeepAliveSponsor sponsor;
                    IDomainManager domain = (IDomainManager)server.GetDomainManager(principal.Identity, out sponsor).Unwrap();
                    ServerDB.Open("INSERT INTO computers (Name, AccessibleName, DN, ClientId, Served) VALUES ('PC-01', 'PC-01', 2, 'PC-01', 1), ('PC-02', 'PC-02', 2, 'PC-02', 1)");
                    domain.ValidateClients(new[] { "PC-01", "PC-02" });
                    try
                    {
                        domain.ValidateClients(new[] { "PC-01", "PC-09" });
                    }
                    catch (SOperationAbortedException e)
                    {
                        AppDomain.CurrentDomain.SetData("unknown", e.Error == Errors.UnknownComputerForNotify);
                    }
                });
                Assert.True((bool)host["unknown"]);
            }
        }

        /// <summary>
        /// Grant Suspend Password: once the client's InitOTP (the agent's call to the OTP web
        /// service) has stored its sequences, the dialog's Generate, through the console's domain
        /// manager, shows a password whose hash chain leads to the first period's hash the agent
        /// was given; a client that never initialized gets the sequence's end (re-initialise).
        /// </summary>
        [Fact]
        public void GenerateGivesAPasswordOfTheSequenceTheAgentHolds()
        {
            using (ManagementServerHost host = new ManagementServerHost())
            {
                host.Run(() =>
                {
                    ServerDB.Open("INSERT INTO computers (Name, AccessibleName, DN, ClientId, Served) VALUES ('PC-01', 'PC-01', 2, 'PC-01', 1), ('PC-02', 'PC-02', 2, 'PC-02', 1)").Dispose();
                    byte[] hash, unused;
                    int length, reInit;
                    new Caltavex.Backend.Server.OTP.OTPWebService().InitOTP("PC-01", out hash, out unused, out unused, out unused, out unused, out length, out reInit);
                    AppDomain.CurrentDomain.SetData("hash", hash);
                    IManagementServer server = new ManagementServer();
                    IPrincipal principal = server.Login(Environment.MachineName, "administrator", "Caltavex1!", "console", "en-US", "http://127.0.0.1", "");
                    KeepAliveSponsor sponsor;
                    IDomainManager domain = (IDomainManager)server.GetDomainManager(principal.Identity, out sponsor).Unwrap();
                    try
                    {
                        domain.GetNextOTP("PC-02", "", OTPTimePeriods.FifteenMinutes, 30, out unused, out length);
                    }
                    catch (SOperationAbortedException e)
                    {
                        AppDomain.CurrentDomain.SetData("uninitialized", e.Error.ToString());
                    }
                    Tracer tracer = TracerFactory.GetTracer(typeof(SuspendPwd));
                    using (SuspendPwd dialog = new SuspendPwd())
                    using (System.Windows.Forms.Timer errors = new System.Windows.Forms.Timer { Interval = 500 })
                    {
                        // An error dialog Generate shows is closed (the password stays empty).
                        errors.Tick += delegate { Application.OpenForms.Cast<Form>().Where(f => f != dialog).ToList().ForEach(f => f.Close()); };
                        errors.Start();
                        dialog.Localize(Caltavex.Utils.Resources.LocalizationUtils.OpenResource("Admin.UI.Worlds.Domain.Strings"));
                        dialog.Tracer = tracer;
                        dialog.DomainMgr = new Caltavex.Backend.Console.Domain.DomainManagerErrorsAdapter(domain, tracer);
                        dialog.HostName = "PC-01";
                        dialog.Show();
                        ((IButtonControl)dialog.Controls.Find("_generateBtn", true).Single()).PerformClick();
                        AppDomain.CurrentDomain.SetData("password", ((Caltavex.UI.Common.Controls.Basic.CopyPasswordControl)dialog.Controls.Find("_copyPasswordControl", true).Single()).Password);
                    }
                });
                Assert.Equal("ADM_OTP_Sequence_End", host["uninitialized"]);
                string password = (string)host["password"];
                // The sequence index, then the password's bytes in groups of two.
                string[] groups = password.Split('-');
                Assert.Equal(11, groups.Length);
                byte[] value = Enumerable.Range(0, 20).Select(i => Convert.ToByte(string.Concat(groups.Skip(1)).Substring(i * 2, 2), 16)).ToArray();
                byte[] agents = (byte[])host["hash"];
                using (System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create())
                {
                    for (int i = 0; i < 500 && !value.SequenceEqual(agents); i++)
                    {
                        value = sha.ComputeHash(value);
                    }
                }
                Assert.Equal(agents, value);
            }
        }

        /// <summary>
        /// The tasks window the world shows, once closed, goes with the world: the logout disposes
        /// the worlds, then exits and starts the console again, and a window left open took part in
        /// that exit (under Mono its Closing hides it again and cancels), so the console failed to start.
        /// </summary>
        [Fact]
        public void AClosedTasksWindowGoesWithTheDisposedWorld()
        {
            ClientNotifier notifier = new ClientNotifier(TracerFactory.GetTracer(typeof(ClientNotifier)), new IHostVisitorCreator[] { new Unreachable_() });
            notifier.BeginNotificationDistribution(ClientNotifications.CollectLogs, new ArrayList { new WinHost("PC-01", "PC-01") });
            World_(notifier, world =>
            {
                world.ShowClientTasks();
                Form tasks = Application.OpenForms.OfType<ClientTasks>().Single();
                tasks.Close();
                world.Dispose();

                Assert.True(tasks.IsDisposed);
                Assert.Empty(Application.OpenForms.OfType<ClientTasks>());
            });
        }

        /// <summary>
        /// Update Client Policy (all computers) ORs its request flags into one notification; the
        /// tasks window it opens names that task for each computer (it named none).
        /// </summary>
        [Fact]
        public void TheTasksWindowNamesAClientPolicyUpdate()
        {
            ClientNotifier notifier = new ClientNotifier(TracerFactory.GetTracer(typeof(ClientNotifier)), new IHostVisitorCreator[] { new Unreachable_() });
            World_(notifier, world =>
            {
                world.Localize();
                // Runs the search dialog the world shows (its default choice: all computers).
                System.Windows.Forms.Timer run = new System.Windows.Forms.Timer { Interval = 100 };
                run.Tick += (sender, e) => Application.OpenForms.OfType<SearchDialog>().ToList().ForEach(d => d.DialogResult = DialogResult.OK);
                run.Start();
                world.UpdatePolicy();
                run.Dispose();
                ClientTasks tasks = Application.OpenForms.OfType<ClientTasks>().Single();
                Xceed.Grid.GridControl grid = (Xceed.Grid.GridControl)tasks.Controls.Find("_grid", true).Single();
                for (int i = 0; i < 100 && !grid.DataRows.Cast<Xceed.Grid.DataRow>().Any(r => "unreachable".Equals(r.Cells[3].Value)); i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }

                Assert.Equal("PC-01", grid.DataRows[0].Cells[0].Value);
                Assert.Equal("Update policy", grid.DataRows[0].Cells[1].Value);
                tasks.Close();
                world.Dispose();
            });
        }

        /// <summary>
        /// Runs a clients world whose domain manager hands notifications (to PC-01) to the given
        /// notifier.
        /// </summary>
        private static void World_(ClientNotifier notifier, Action<ClientWorld> run)
        {
            DirectoryObject root = DirectoryObject.ExistingObject(DirectoryObject.ObjectType.Root, 1);
            root.Name = "corp";
            IDomainManager manager = PolicyWorld.PolicyWorldTests.Fake_<IDomainManager>(call => call.MethodName == "get_ClientNotifier" ? notifier
                : call.MethodName == "GetOrganizationHierarchy" ? new[] { root }
                : call.MethodName == "NotifyClients" ? Notify_(notifier, (ClientNotifications)call.GetArg(0)) : null);
            Caltavex.Utils.Licensing.ILicensingInfo licence = PolicyWorld.PolicyWorldTests.Fake_<Caltavex.Utils.Licensing.ILicensingInfo>(call => false);
            DomainGrid.IsServedWithFeature served = (seat, type, features) => false;
            Caltavex.Utils.Services.IServiceRegistry registry = new Caltavex.Utils.Services.BasicServiceRegistry();
            registry.RegisterService(manager);
            registry.RegisterService(licence);
            registry.RegisterService(new DomainTreeLogic(manager, false));
            registry.RegisterService(served);
            registry.RegisterService(new ClientsPluginsManager(licence, served));
            registry.RegisterService(PolicyWorld.PolicyWorldTests.Fake_<Caltavex.Common.Encryptor.IEncryptionKeysProvider>(call => null));
            string brand = Path.Combine(Path.GetTempPath(), "ClientsWorldTests");
            Directory.CreateDirectory(brand);
            using (System.Resources.ResourceWriter writer = new System.Resources.ResourceWriter(Path.Combine(brand, "Branding.resources")))
            {
                writer.AddResource("ShowAuditor", "False");
            }
            Caltavex.Utils.Resources.BrandingUtils.BrandDirectory = brand;
            Caltavex.Utils.DependencyInjection.DIUtils.InitializeContainer();
            try
            {
                Caltavex.Utils.DependencyInjection.DIUtils.AddDependencyInstance("AccessRightsValidator",
                    new Caltavex.Common.Login.AccessRightsValidator(PolicyWorld.PolicyWorldTests.Fake_<Caltavex.Common.Login.ILogin>(call => null)));
                run(new ClientWorld(registry));
            }
            finally
            {
                Caltavex.Utils.DependencyInjection.DIUtils.CloseContainer();
                Caltavex.Utils.Resources.BrandingUtils.BrandDirectory = null;
            }
        }

        private static object Notify_(ClientNotifier notifier, ClientNotifications message)
        {
            notifier.BeginNotificationDistribution(message, new ArrayList { new WinHost("PC-01", "PC-01") });
            return null;
        }

        /// <summary>A host that can't be reached (what the WMI visitor reports on this machine).</summary>
        private class Unreachable_ : IHostVisitorCreator, IHostVisitor
        {
            public IHostVisitor Create(ClientNotifications message) { return this; }
            public bool VisitWinHost(WinHost windowsHost) { return false; }
            public string Error { get { return "unreachable"; } }
        }

        private static DirectoryObject[] Organization_(DBDomainManagerDataSource domain)
        {
            return domain.GetOrganizationHierarchy(new uint[0], new Dictionary<LevelType, bool>
                { { LevelType.VirtualOUs, true }, { LevelType.DomainVirtualOUs, true }, { LevelType.Mobile, true } });
        }

        /// <summary>The console's domain manager, answered by the server's data source as its domain manager does.</summary>
        private class DomainManager_ : RealProxy
        {
            private readonly DBDomainManagerDataSource domain_;

            public DomainManager_(DBDomainManagerDataSource domain) : base(typeof(IDomainManager))
            {
                domain_ = domain;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                switch (call.MethodName)
                {
                    case "GetOrganizationHierarchy":
                        return new ReturnMessage(Organization_(domain_), new object[] { call.Args[0], new uint[0] }, 2, call.LogicalCallContext, call);
                    case "GetAllExtendedHosts":
                        return new ReturnMessage(domain_.GetAllExtendedHostsInfo((DnPkHostInfoSearchOptions)call.Args[0], 501),
                            new object[] { call.Args[0], 500 }, 2, call.LogicalCallContext, call);
                    default:
                        throw new NotSupportedException(call.MethodName);
                }
            }
        }
    }
}
