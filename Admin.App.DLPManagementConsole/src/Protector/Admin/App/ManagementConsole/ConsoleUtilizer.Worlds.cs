using System;
using System.IO;

using Caltavex.Backend.Console.Common;
using Caltavex.Backend.Console.Domain;
using Caltavex.Backend.Console.Events;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.App.UI;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Remoting;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;

using EventWorld = Caltavex.Protector.Admin.UI.Worlds.Events.EventWorld;
using PolicyManagerClient = Caltavex.Backend.Console.Policy.PolicyManagerClient;
using PolicyManagerErrorsAdapter = Acme.Backend.Console.Policy.PolicyManagerErrorsAdapter;
using ReportsWorld = Caltavex.Protector.Admin.UI.Worlds.Reports.ReportsWorld;

namespace Caltavex.Protector.Admin.App.ManagementConsole
{
    public static partial class ConsoleUtilizer
    {
        private const string VENDORS_FILE_ = "vendors.xml";
        private const string PLEASE_WAIT_PAGE_ = "pleasewait.htm";

        /// <summary>
        /// Initializes the console control for the session: its services, menu and worlds.
        /// </summary>
        public static InitStatus InitConsole(DLPManagementConsole console)
        {
            try
            {
                console.Init(tracer_, Connection, LocalizationUtils.NormalFont, login_);
                return InitStatus.Success;
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to initialize the console");
                MessageBoxUtils.ShowError(resourceManager_, e, ExceptionUtils.GetMessage(e));
                return InitStatus.Failed;
            }
        }

        /// <summary>
        /// Registers the policy, domain and log services of the session and the initializers the
        /// Logs and Reports worlds are built with.
        /// </summary>
        static partial void RegisterWorldServices_(IServiceRegistry registry, ISettingsManager settingsManager)
        {
            IDomainManager domainManager = new DomainManagerErrorsAdapter(Manager_<IDomainManager>(managementServer_.GetDomainManager), tracer_);
            registry.RegisterService(domainManager);
            DomainTreeLogic treeLogic = new DomainTreeLogic(domainManager, true);
            registry.RegisterService(treeLogic);
            // The directory object picker the worlds' trees and grids open (the reports' containers tree).
            registry.RegisterService(new SelectObjectForm(domainManager, treeLogic));
            registry.RegisterService(new PolicyManagerErrorsAdapter(tracer_, new PolicyManagerClient(tracer_, Manager_<IPolicyManager>(managementServer_.GetPolicyManager))));
            registry.RegisterService(new PolicyTabsCreatorFactory(settingsManager));
            registry.RegisterService<IImportPlugInFrontendFactory>(new ImportPlugInFrontendFactory());

            // A seat is served with a feature that the licence enables.
            ILicensingInfo licensingInfo = registry.GetService<ILicensingInfo>();
            DomainGrid.IsServedWithFeature isServed = delegate(string seatName, int seatType, ApplicationFeatures features)
            {
                foreach (ApplicationFeatures feature in ApplicationFeaturesFactory.GetAllFeatures())
                {
                    if ((features & feature) == feature && licensingInfo.IsFeatureEnabled(feature.ToString()))
                    {
                        return true;
                    }
                }
                return false;
            };
            registry.RegisterService<DomainGrid.IsServedWithFeature>(isServed);
            registry.RegisterService(new ClientsPluginsManager(licensingInfo, isServed));
            DIUtils.AddDependencyInstance(typeof(ApplicationsConfig).Name, new ApplicationsConfig());
            registry.RegisterService(new XmlVendorMapper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, VENDORS_FILE_)));

            IEventReader eventReader = new EventReaderErrorsAdapter(Manager_<IEventReader>(managementServer_.GetEventReader), tracer_);
            DIUtils.AddDependencyInstance<IEventReaderClientFactory>(typeof(IEventReaderClientFactory).Name, new EventReaderClientFactory(config_, eventReader));

            Connection connection = Connection;
            EventWorld.Initializer events = new EventWorld.Initializer();
            // Without a login the log views go under the local user's name.
            events.LoggedInUserName = identity_ == null ? Environment.UserName : identity_.Name;
            events.EventSinkURL = string.Format("{0}://{1}:{2}/{3}/{4}", connection.Protocol, connection.Host, connection.Port,
                BrandingUtils.BrandText(BrandingUtils.BrandingConstants.IIS_CLIENT_APPLICATION_NAME), CommonConstants.EventSinkWebServiceUri);
            DIUtils.AddDependencyInstance(typeof(EventWorld.Initializer).FullName, events);

            ReportsWorld.Initializer reports = new ReportsWorld.Initializer();
            reports.LoggedInUserName = login_;
            reports.ReceiveSendersListHandler = delegate { return settingsManager.MailSendersXmlList; };
            reports.PleaseWaitUrl = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PLEASE_WAIT_PAGE_);
            // The archive folder is on the server: the console can only ask for a full path.
            reports.ValidatePath = delegate(string path) { return Path.IsPathRooted(path); };
            DIUtils.AddDependencyInstance(typeof(ReportsWorld.Initializer).FullName, reports);
        }
    }
}
