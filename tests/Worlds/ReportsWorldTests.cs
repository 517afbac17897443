using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using System.Xml;
using Caltavex.Backend.Console.Reporting;
using Caltavex.Common.Domain;
using Caltavex.Common.Reporting;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Worlds.Reports;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.Utils;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Xceed.Grid;
using Xceed.SmartUI.Controls.ToolBar;
using Xunit;

namespace Caltavex.Tests.Worlds
{
    /// <summary>
    /// The reports world's schedule dialog stores a recurring schedule that mails the report
    /// through the configured sender.
    /// </summary>
    public class ReportsWorldTests
    {
        private class Manager_ : RealProxy
        {
            public ReportSchedule Stored;
            public ProtectorReport[] Reports = new ProtectorReport[0];
            public string Page;
            public int Generated;
            public ProtectorReport Saved;
            public Exception PublishError;

            public Manager_(Type type) : base(type)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                if (call.MethodName == "SetReportSchedule")
                {
                    Stored = (ReportSchedule)call.Args[1];
                }
                else if (call.MethodName == "GetAllReports")
                {
                    return new ReturnMessage(Reports, null, 0, call.LogicalCallContext, call);
                }
                else if (call.MethodName == "GenerateReport")
                {
                    Generated++;
                    object[] args = call.Args;
                    args[5] = Page;
                    return new ReturnMessage(null, args, args.Length, call.LogicalCallContext, call);
                }
                else if (call.MethodName == "PublishReport")
                {
                    return new ReturnMessage(PublishError, call);
                }
                else if (call.MethodName == "SaveReport")
                {
                    Saved = (ProtectorReport)call.Args[0];
                    return new ReturnMessage(ProtectorReport.CreateReport(Saved, "8"), null, 0, call.LogicalCallContext, call);
                }
                else if (call.MethodName != "GetReportSchedule" && call.MethodName != "DisposeReport")
                {
                    throw new NotSupportedException(call.MethodName);
                }
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        private static T Field_<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Opens the schedule dialog of report 7 for a recurring schedule mailed to the recipients, and presses OK.</summary>
        private static ReportSchedule Schedule_(string[] recipients)
        {
            DIUtils.InitializeContainer();
            try
            {
                DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", new BasicServiceRegistry());
                Manager_ manager = new Manager_(typeof(IReportingManager));
                ReportsWorld.Initializer initializer = new ReportsWorld.Initializer();
                initializer.ReceiveSendersListHandler = delegate { return "<mailSenders><mailSender from='reports@example.com' smtpServer='127.0.0.1'/></mailSenders>"; };
                ReportSchedulerWrapper scheduler = new ReportSchedulerWrapper(TracerFactory.GetTracer(typeof(ReportsWorldTests)), (IReportingManager)manager.GetTransparentProxy(),
                    LocalizationUtils.OpenResource("Admin.UI.Worlds.Reports.Strings"), initializer);
                scheduler.Show(ProtectorReport.CreateReport("<report><metadata exportFormats='PDF'/></report>", "7"), null);
                Form dialog = Field_<Form>(scheduler, "_scheduleDlg");
                Field_<RadioButton>(dialog, "rbEvery").Checked = true;
                Field_<LayoutCheckBox>(dialog, "chkPublishByMail").Checked = true;
                MailPropertiesControl mail = Field_<MailPropertiesControl>(dialog, "mailPropertiesControl");
                mail.From = "reports@example.com";
                mail.Recipients = recipients;
                mail.MailSubject = "Weekly";

                Field_<LayoutXPButton>(dialog, "btnOk").PerformClick();
                dialog.Dispose();
                return manager.Stored;
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        [Fact]
        public void ScheduleDialogStoresAMailedRecurringSchedule()
        {
            ReportSchedule stored = Schedule_(new[] { "admin@example.com" });

            Assert.Equal("7", stored.ReportId);
            Assert.True(stored.ScheduleActivated);
            Assert.Equal("127.0.0.1", stored.Sender.SmtpServer);
            Assert.Equal(new[] { "admin@example.com" }, stored.GetAddressees());
            Assert.Equal(ReportExportFormats.PDF, stored.MailFormat);
        }

        [Fact]
        public void ScheduleDialogRefusesMailWithoutRecipients()
        {
            Assert.Null(Schedule_(new string[0]));
        }

        [Fact]
        public void RunNowWithAMissingPathEndsWithoutAnException()
        {
            DIUtils.InitializeContainer();
            try
            {
                DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", new BasicServiceRegistry());
                Manager_ manager = new Manager_(typeof(IReportingManager));
                manager.PublishError = new SOperationAbortedException(Errors.E_PathNotFound, "Archive");
                ReportsWorld.Initializer initializer = new ReportsWorld.Initializer();
                initializer.ReceiveSendersListHandler = delegate { return "<mailSenders/>"; };
                ReportSchedulerWrapper scheduler = new ReportSchedulerWrapper(TracerFactory.GetTracer(typeof(ReportsWorldTests)), (IReportingManager)manager.GetTransparentProxy(),
                    LocalizationUtils.OpenResource("Admin.UI.Worlds.Reports.Strings"), initializer);
                scheduler.Show(ProtectorReport.CreateReport("<report><metadata exportFormats='PDF'/></report>", "7"), null);
                using (Form dialog = Field_<Form>(scheduler, "_scheduleDlg"))
                {
                    // Hidden, so the result is not shown in a message box. The run-now thread runs this method.
                    dialog.Hide();
                    MethodInfo runNow = typeof(ReportSchedulerWrapper).GetMethod("_PerformRunNow", BindingFlags.NonPublic | BindingFlags.Instance);
                    Assert.Null(Record.Exception(() => runNow.Invoke(scheduler, null)));
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        [Fact]
        public void ReportsWorldListsTheStoredReports()
        {
            DIUtils.InitializeContainer();
            try
            {
                Manager_ manager = new Manager_(typeof(IReportingManager));
                manager.Reports = new[] { ProtectorReport.CreateReport("<report><metadata name='Weekly incidents'/></report>", "1") };
                BasicServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService(new ReportingManagerErrorsAdapter(TracerFactory.GetTracer(typeof(ReportsWorldTests)), (IReportingManager)manager.GetTransparentProxy()));
                registry.RegisterService<IDomainManager>((IDomainManager)new Manager_(typeof(IDomainManager)).GetTransparentProxy());
                registry.RegisterService(new DomainTreeLogic(null, true));
                DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", registry);
                DIUtils.AddDependencyInstance(typeof(ReportsWorld.Initializer).FullName, new ReportsWorld.Initializer());
                XmlDocument xml = new XmlDocument();
                xml.LoadXml("<worlds><world type='Caltavex.Protector.Admin.UI.Worlds.Reports.ReportsWorld, Admin.UI.Worlds.Reports'/></worlds>");
                IWorld world = new WorldsManager(new XmlWorldsConfiguration(xml)).GetWorlds(new LicensingInfo())["ReportsWorld"];

                using (Form form = new Form())
                {
                    form.Controls.Add(world.Control);
                    form.Show();
                    GridControl grid = Field_<GridControl>(world, "grid_");
                    Assert.Equal("Weekly incidents", Assert.Single(grid.DataRows).Cells[0].Value);
                }
            }
            finally
            {
                DIUtils.CloseContainer();
            }
        }

        /// <summary>Pumps the window messages until the condition holds (at most 20 seconds).</summary>
        private static void Wait_(Func<bool> condition)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            while (!condition() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Opens report 7 (a time frame, no containers) in a report window of the reports world,
        /// under Mono's WebBrowser with the engine stand-in, and waits until its page has loaded.
        /// </summary>
        private static void InWindow_(Action<Manager_, ReportWindow> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "pleasewait.htm"), "<html/>");
            File.WriteAllText(Path.Combine(dir, "report.html"), "<html/>");
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            DIUtils.InitializeContainer();
            try
            {
                BasicServiceRegistry registry = new BasicServiceRegistry();
                registry.RegisterService<IDomainManager>((IDomainManager)new Manager_(typeof(IDomainManager)).GetTransparentProxy());
                registry.RegisterService(new DomainTreeLogic(null, true));
                DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", registry);
                Manager_ manager = new Manager_(typeof(IReportingManager));
                manager.Page = Path.Combine(dir, "report.html");
                ReportsWorld.Initializer initializer = new ReportsWorld.Initializer();
                initializer.PleaseWaitUrl = Path.Combine(dir, "pleasewait.htm");
                ReportWindowsManager windows = new ReportWindowsManager(LocalizationUtils.OpenResource("Admin.UI.Worlds.Reports.Strings"),
                    TracerFactory.GetTracer(typeof(ReportsWorldTests)), (IReportingManager)manager.GetTransparentProxy(), initializer, null);
                ReportWindow window = windows.OpenReport(ProtectorReport.CreateReport("<report><metadata name='Weekly' generatorId='G' mutable='True' controls='TimeFrame' exportFormats='PDF'/>" +
                    "<filter><common><timeFrame type='0' between='False'><last>7,2</last></timeFrame></common><specific/></filter></report>", "7"));
                using (window)
                {
                    Wait_(() => !window.IsNavigating);
                    test(manager, window);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", null);
                DIUtils.CloseContainer();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ReportWindowRunsTheReportAndEnablesItsToolbarOnceThePageLoads()
        {
            InWindow_((manager, window) =>
            {
                Assert.True(Field_<SmartToolBar>(window, "smartToolBar1").Enabled);

                window.RefreshReport();
                Wait_(() => manager.Generated == 2 && !window.IsNavigating);
                Assert.True(Field_<SmartToolBar>(window, "smartToolBar1").Enabled);
            });
        }

        [Fact]
        public void SaveAsSavesTheReportAsANewOneUnderTheNewName()
        {
            InWindow_((manager, window) =>
            {
                Timer accept = new Timer { Interval = 100 };
                accept.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form is SaveAsReportForm)
                        {
                            accept.Stop();
                            Field_<Control>(form, "textBoxName_").Text = "Weekly copy";
                            Field_<LayoutXPButton>(form, "buttonOK_").PerformClick();
                            return;
                        }
                    }
                };
                accept.Start();
                window.SaveAsReport();
                accept.Dispose();

                Assert.Equal("Weekly copy", manager.Saved.Name);
                Assert.Null(manager.Saved.ID);
                Assert.Equal("8", window.Report.ID);
            });
        }

        [Fact]
        public void ConsoleExportWritesTheServersFileUnderTheChosenName()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(dir, "server"));
            try
            {
                // The server's export: its file takes the format's name as extension (ExportedReport.PDF).
                File.WriteAllText(Path.Combine(dir, "server", "ExportedReport.PDF"), "%PDF");
                CompressionUtils.CreateZip32(Path.Combine(dir, "export.zip"), Path.Combine(dir, "server"));
                ExportServer_ server = new ExportServer_(File.ReadAllBytes(Path.Combine(dir, "export.zip")));
                ReportingManagerClient client = new ReportingManagerClient((IReportingManager)server.GetTransparentProxy(),
                    TracerFactory.GetTracer(typeof(ReportsWorldTests)), dir, Path.Combine(dir, "Reports"));

                client.ExportReport("7", ReportExportFormats.PDF, Path.Combine(dir, "weekly.pdf"));

                Assert.Equal("%PDF", File.ReadAllText(Path.Combine(dir, "weekly.pdf")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private class ExportServer_ : RealProxy
        {
            private readonly byte[] zip_;

            public ExportServer_(byte[] zip) : base(typeof(IReportingManager))
            {
                zip_ = zip;
            }

            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                return new ReturnMessage(zip_, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
