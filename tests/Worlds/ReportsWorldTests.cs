using System;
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
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Xceed.Grid;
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
                else if (call.MethodName != "GetReportSchedule")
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
    }
}
