// Stand-in for the native endpoint agent process (not in the sources) that loads the agent
// library (Caltavex.Backend.Agent.Controller) into its application folder and starts it: this part
// runs inside the agent's application domain and does what that process does with the library,
// in the order the library's code implies, and no more.

using System;
using System.Threading;
using System.Xml;

using Microsoft.Win32;

using Caltavex.Backend.Agent.Controller.AgentMain;
using Caltavex.Backend.Agent.Controller.AgentMain.Plugins;
using Caltavex.Backend.Agent.Controller.ApplicationManagement;
using Caltavex.Backend.Agent.Controller.Connector.Discoverer;
using Caltavex.Backend.Agent.Controller.DataInspection;
using Caltavex.Backend.Agent.Controller.Incident;
using Caltavex.Backend.Agent.Controller.Policy;
using Caltavex.Backend.Agent.Controller.Policy.Connectors;
using Caltavex.Backend.Agent.Controller.Policy.Repository;
using Caltavex.Backend.Agent.Controller.Policy.Repository.PolicyUpdaterProviders;
using Caltavex.Backend.Agent.Controller.TextExtraction;
using Caltavex.Backend.Console.Authentication;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Config;
using Caltavex.Utils.Plugins.Implementations;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;

namespace Caltavex.Examples.AgentHost
{
    /// <summary>
    /// The agent library started in the agent's application domain: first-run initialization,
    /// the modules of <see cref="ModulesInitializer"/>, the <see cref="SecurityAgent"/> in online
    /// mode, the data control plug-in registered to the plug-in manager behind its pipe.
    /// </summary>
    public class AgentService : MarshalByRefObject
    {
        /// <summary>The name of the agent's tracer (its log files).</summary>
        public const string TracerName = "DataProtectionAgent";

        private Tracer tracer_;
        private EventDispatcher dispatcher_;
        private DataControlPlugin plugin_;
        private PipeDispatcherServer pipeServer_;
        private SecurityAgent securityAgent_;
        private IEventTransmitter transmitter_;
        private bool serverUrlSet_;
        private readonly ManualResetEvent eventsSent_ = new ManualResetEvent(true);
        private readonly ManualResetEvent policyAnswered_ = new ManualResetEvent(true);

        /// <summary>
        /// Starts the agent for the logged-on user; its log goes to <paramref name="logsFolder"/>.
        /// A server address, when the host wrote one (registry PSUrl), is taken on and the policy
        /// asked of it.
        /// </summary>
        public void Start(string logsFolder, string userName, string userSid, bool serverUrlSet)
        {
            serverUrlSet_ = serverUrlSet;
            // The user's registry hive, which Windows loads at logon (the registry policy provider waits for it).
            Registry.Users.CreateSubKey(userSid).Close();
            tracer_ = AgentUtils.CreateTracer(TracerName, logsFolder);
            AgentUtils.DoFirstRunInitialization(tracer_);

            ModulesInitializer init = new ModulesInitializer(tracer_);
            init.DeleteTextExtractionFolder(DateTime.Now);
            ReadWriteDBConfiguration dbConfig = init.CreateDbConfiguration();
            DLPPolicyDataSourceDB policyDataSource = init.CreateDataSource(tracer_);
            PolicyUpdaterSessionPool.Init(policyDataSource, tracer_.Clone(typeof(PolicyUpdaterSessionPool).Name));
            DataCentricRepositoryUtilizer utilizer = new DataCentricRepositoryUtilizer(policyDataSource, policyDataSource, tracer_.Clone(typeof(DataCentricRepositoryUtilizer).Name));

            IConfiguration serviceConfig = new ReadWriteMemoryConfiguration();
            init.FillServiceConfig(utilizer, userName, userSid, dbConfig, serviceConfig);
            SettingsPolicyConnector settingsConnector = new SettingsPolicyConnector(policyDataSource, serviceConfig, tracer_.Clone(typeof(SettingsPolicyConnector).Name));
            if (serverUrlSet)
            {
                RegisterMachine_(dbConfig, serviceConfig);
            }
            init.ConfigureProxy(serviceConfig);
            PolicyManager policyManager = new PolicyManager(policyDataSource, serviceConfig, tracer_.Clone(typeof(PolicyManager).Name));
            policyManager.SetCurrentUser(userName, userSid);

            dispatcher_ = new EventDispatcher(tracer_.Clone(typeof(EventDispatcher).Name), policyDataSource, serviceConfig);
            dispatcher_.LogsSentSuccessfully += () => eventsSent_.Set();
            dispatcher_.StartOffline(init.CreateEventDispatcherInfo(tracer_, utilizer, init.CreateShadowRepository(tracer_, serviceConfig), serviceConfig));

            Caltavex.Utils.IRawBytesRepository repos = init.CreateRawBytesRepository();
            TextExtractor extractor = init.CreateAndInitTextExtractor(tracer_, utilizer, repos, new LocalDataParserHelper());
            ApplicationManager applicationManager = new ApplicationManager(utilizer, tracer_.Clone(typeof(ApplicationManager).Name), dispatcher_,
                init.CreateApplicationResolver(tracer_, 0), init.CreateWhiteListDataSource(tracer_), serviceConfig);
            DataInspector inspector = init.CreateDataInspector(tracer_, utilizer, dispatcher_, SendIncident_, Error_, UserMessage_,
                extractor, applicationManager, serviceConfig);
            ProtectorPolicyConnector protectorConnector = new ProtectorPolicyConnector(init.CreateSimonController(serviceConfig, tracer_),
                policyDataSource, policyDataSource, init.CreatePublishChainProvider(), utilizer, tracer_, serviceConfig);
            plugin_ = new DataControlPlugin(inspector, utilizer, applicationManager, tracer_, repos, serviceConfig, dispatcher_);
            init.RegisterToPluginManager(plugin_);
            DiscoveryConnector discoveryConnector = new DiscoveryConnector(tracer_, utilizer, policyDataSource, dispatcher_, plugin_);

            policyManager.Connectors.Add(utilizer);
            policyManager.Connectors.Add(settingsConnector);
            policyManager.Connectors.Add(applicationManager);
            policyManager.Connectors.Add(protectorConnector);
            policyManager.Connectors.Add(discoveryConnector);

            securityAgent_ = new SecurityAgent(utilizer, policyDataSource, policyManager, protectorConnector, discoveryConnector,
                tracer_, dispatcher_, serviceConfig, inspector);
            if (serverUrlSet)
            {
                securityAgent_.SendCommand((int)ClientConstants.ServerControlCommands.WMIConfigServerUrl);
            }

            PolicyUpdater policyUpdater = new PolicyUpdater(tracer_.Clone(typeof(PolicyUpdater).Name), serviceConfig, policyDataSource,
                init.CreatePolicyDataTunnelClientManager(null, serviceConfig), policyDataSource);
            policyManager.InitOnlineMode(policyUpdater);
            securityAgent_.InitOnlineMode(policyUpdater);
            transmitter_ = init.GetEventTransmitter(serviceConfig, null);
            dispatcher_.InitOnlineMode(transmitter_);

            pipeServer_ = init.CreatePipeServer(tracer_.Clone(typeof(PipeDispatcherServer).Name));
            pipeServer_.Start();

            if (serverUrlSet)
            {
                policyAnswered_.Reset();
                policyUpdater.UpdateCompleted += (session, bodies) => policyAnswered_.Set();
                policyUpdater.UpdateFailed += () => policyAnswered_.Set();
                securityAgent_.UpdatePolicy(uint.MaxValue);
            }
            tracer_.Info("Agent started");
        }

        /// <summary>
        /// Stops the agent: its pipe, the plug-in, the event dispatcher (waiting for the queued
        /// events) and its transmitter (ending the transfer under way). With a server, the agent first has up to <paramref name="sendTimeout"/> to send
        /// the incidents it raised and to have its policy request answered, as the running agent does within its send interval.
        /// </summary>
        public void Stop(TimeSpan sendTimeout)
        {
            if (serverUrlSet_)
            {
                WaitHandle.WaitAll(new WaitHandle[] { eventsSent_, policyAnswered_ }, sendTimeout);
            }
            pipeServer_.Stop();
            plugin_.Dispose();
            dispatcher_.StopWait();
            transmitter_.Dispose();
            tracer_.Info("Agent stopped");
        }

        /// <summary>
        /// The inspector's incident callback: an incident whose decision has an event action (that
        /// of the rule it matched) raises the incident event, carrying the incident's data; the
        /// dispatcher sends it as an alert or logs it.
        /// </summary>
        private void SendIncident_(DataInspector.AgentIncidentInfo info)
        {
            EventActions action = info.SecurityDecision.Events;
            if (action == EventActions.None || action == EventActions.Skip || action == EventActions.Undefined || action == EventActions.Unknown)
            {
                return;
            }

            Event incident = new Event(Event.Ids.DataControlReportEvents, Event.Scopes.Inspector);
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(info.ToXml(doc));
            incident[Event.Attributes.DataControlIncidentData] = XmlUtils.XmlEscape(doc.OuterXml);
            Context context = info.Incident[0].Context;
            string user = context.Contains("ActiveUser") ? context["ActiveUser"][0] : null;
            eventsSent_.Reset();
            dispatcher_.Dispatch(incident, null, action == EventActions.Alert ? EventActions.Alert : EventActions.Log, user);
        }

        /// <summary>
        /// Registers the machine with the server's authentication web service, as the native agent
        /// process did, once: at the address the settings policy publishes for it
        /// (<see cref="SettingsPolicyProperties.AuthenticationProperties.WebServiceRegisterUrl"/>),
        /// under the agent's id, version and type. The machine token it answers is kept in the
        /// agent's configuration database (agentconfig), whose items the service configuration
        /// takes over its defaults at each start (ModulesInitializer.FillServiceConfig), and set in
        /// the service configuration now: the policy updater sends it with its requests.
        /// </summary>
        private void RegisterMachine_(IConfiguration dbConfig, IConfiguration serviceConfig)
        {
            string urlItem = SettingsPolicyProperties.AuthenticationProperties.WebServiceRegisterUrl.ToString();
            string url = serviceConfig.HasItem(urlItem) ? serviceConfig[urlItem] as string : null;
            if (dbConfig.HasItem(AgentConfigurationKeys.MachineToken) || string.IsNullOrEmpty(url))
            {
                return;
            }
            try
            {
                using (AuthenticationWebServiceClient client = new AuthenticationWebServiceClient())
                {
                    client.Url = url;
                    string token, symmetricKey;
                    ClientConstants.WebServiceStatus status = (ClientConstants.WebServiceStatus)client.RegisterMachine(Convert.ToInt32(serviceConfig[AgentConfigurationKeys.AgentVersion]),
                        (string)serviceConfig[AgentConfigurationKeys.AgentId], Convert.ToInt32(serviceConfig[AgentConfigurationKeys.AgentType]), out token, out symmetricKey);
                    if (status != ClientConstants.WebServiceStatus.Success)
                    {
                        tracer_.Warning("The machine's registration answered {0}", status);
                        return;
                    }
                    dbConfig.AcquireModificationLock();
                    dbConfig[AgentConfigurationKeys.MachineToken] = token;
                    dbConfig.ReleaseModificationLock();
                    serviceConfig.AcquireModificationLock();
                    serviceConfig[AgentConfigurationKeys.MachineToken] = token;
                    serviceConfig.ReleaseModificationLock();
                    tracer_.Info("The machine is registered as {0}", serviceConfig[AgentConfigurationKeys.AgentId]);
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "The machine's registration failed");
            }
        }

        private void Error_(Exception ex)
        {
            tracer_.Error(ex, "Inspection failed");
        }

        /// <summary>No user session shows messages here: the message is traced and the incident goes on.</summary>
        private bool UserMessage_(Context context, DataInspector.AgentIncidentInfo info, string message)
        {
            tracer_.Info("End-user message: {0}", message);
            return true;
        }
    }
}
