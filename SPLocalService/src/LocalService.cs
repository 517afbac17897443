/*
 * Runs a Windows service whose real start-up happens on a worker thread. That thread connects to
 * the database with retries, checks this node's assembly version against the stored server
 * version, records the node in the cluster table, and builds configuration, licensing, event
 * handling, schedulers and a remoting publisher. A broadcaster server with several clients carries
 * change notifications, and messages from other sources are copied to a cluster broadcast table.
 * Every database configuration change rebuilds derived state through
 * UpdateDBConfigDerivedConfiguration_. Public methods serve remote callers from the fields built
 * at start-up, so they assume that start-up has finished.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Collections;
using System.Text;
using System.Threading;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Runtime.Remoting;
using System.Collections.Generic;
using System.Security.Cryptography;

using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Crypto;
using Caltavex.Utils.Collections;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Async;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Common.Reporting;
using Caltavex.Common.Login;
using Caltavex.Common.Queries;
using Common = Caltavex.Common;
using Backend = Caltavex.Backend.Server;
using Caltavex.Backend.Server;
using Caltavex.Backend.Server.Domain;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server.Cluster;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Backend.Server.Secrets;
using Caltavex.Backend.Server.Events;
using Caltavex.Backend.Server.Authentication;
using Caltavex.Utils.Broadcast;
using Caltavex.Common.Authentication;
using Caltavex.Utils.Services;
using Caltavex.Utils.Remoting;
using Caltavex.Common.Mail;
using Caltavex.Utils.DB;
using Caltavex.Utils.IIS;
using Caltavex.Common.Cluster;

using Caltavex.Utils.DependencyInjection;
using Caltavex.Backend.Server.Policy;
using Caltavex.Protector.Admin.App.ManagementServer;

using RegexSearchReplace = Caltavex.Utils.TextUtils.RegexSearchReplace;

namespace Caltavex
{
    /// <summary> 
    /// Caltavex Local service.
    /// </summary>
    public class LocalService : ServiceBase, ILocalServiceUtilizer
    {
        /// <summary>
        /// Signature for ReportingLicenseChanged: whether the Reporting feature is enabled, plus
        /// the enabled feature names converted to ApplicationFeatures values.
        /// </summary>
        public delegate void ReportingLicenseChangedHandler(bool hasReportingLicense, ICollection<ApplicationFeatures> availableFeatures);

        /// <summary>
        /// Raised directly by InstallLicenseKey after a key is stored, so at least one subscriber
        /// must exist by then. CreateReportsScheduler_ subscribes the scheduled reports publisher
        /// during start-up, which lets reports follow license changes without a restart.
        /// </summary>
        public event ReportingLicenseChangedHandler ReportingLicenseChanged;

        #region Constants ///////////////////////////////////////////////////////////////////////////////////////////

        // Command line debug
        public const string CMD_LINE_DEBUG = "-debug";

        /// <summary>
        /// Folder name passed to ServerUtils.CreateClientInstallFolder for every client install
        /// folder this service creates.
        /// </summary>
        public const string LEGACY_FOLDER_NAME = "Legacy";

        public const uint	DEFAULT_SEAT_LIMIT			      = 10u;
        public const uint	DEFAULT_ENCRYPTION_SEAT_LIMIT	  = 0u;
        /// <summary>
        /// Seat limits are whole counts, while the grace values are fractions written as a percent
        /// over a float divisor. SEAT_GRACE is therefore 0.1 and ENCRYPTION_SEAT_GRACE is 0.
        /// Integer division would have turned 10 / 100 into 0.
        /// </summary>
        public const float	SEAT_GRACE						  = 10 / 100f;
        public const float	ENCRYPTION_SEAT_GRACE			  = 0 / 100f;

        /// <summary>
        /// Defaults for the broadcaster server's retry count and the delay between retries.
        /// LoadLocalService_ replaces them with broadcastMaxRetries and
        /// broadcastRetryDelayInSeconds from the localService config when those items exist. With
        /// the defaults, 5 retries and a 3 second delay are passed to MessageBroadcasterServer.
        /// </summary>
        private const int DEFAULT_BROADCAST_RETRY_DELAY_IN_SECONDS = 3;
        private const int DEFAULT_BROADCAST_MAX_RETRIES = 5;

        /// <summary>
        /// The admin executable is looked up in ManagementServerConstants.BinDirectory by
        /// OnRestartServer_ and OnStopServer_. The arguments below are joined with a single space,
        /// so restart plus silent yields the command line "-restart -silent".
        /// </summary>
        public const string CALTAVEX_PROTECTOR_ADMIN_EXE = "SPAdmin.exe";
        public const string SPADMIN_RESTART_ARGUMENT = "-restart";
        public const string SPADMIN_STOP_ARGUMENT = "-stop";
        public const string SPADMIN_SILENT_ARGUMENT = "-silent";

        #region Resource Strings

        /// <summary>
        /// Keys into the assembly's Strings resource, read by PrepareEventDetails_ to build the
        /// directory-sync event text. The format entry receives the DC name, the sync kind label
        /// and a total object count.
        /// </summary>
        private const string SYNC_EVENT_FORMAT = "Sync_Event_Format";
        private const string SYNC_INCREMENTAL_SYNC = "Sync_Incremental_Sync";
        private const string SYNC_FULL_SYNC = "Sync_Full_Sync";

        #endregion // Resource Strings
        #endregion // Constants

        #region Private Members /////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Serializes SetScheduledBackups_. That method runs at start-up and again whenever the DB
        /// admin configuration raises its change event.
        /// </summary>
        private readonly object lock_ = new object();

        // Service components list
        private readonly System.ComponentModel.Container components;

        // Global readonly configuration
        private readonly IConfiguration localServiceConfig_;

        /// <summary>
        /// Whether a broadcast failure reported by the broadcaster server restarts the server
        /// through the admin executable. It stays true unless the localService config sets
        /// restartOnBroadcastFailure.
        /// </summary>
        private bool restartOnBroadcastFailure_ = true;
        private int broadcastRetryDelayInSeconds_ = DEFAULT_BROADCAST_RETRY_DELAY_IN_SECONDS;
        private int broadcastMaxRetries_ = DEFAULT_BROADCAST_MAX_RETRIES;

        /// <summary>
        /// Cached strings resource. The first PrepareEventDetails_ call fills it through the
        /// ResourceManager_ property, and later calls reuse it.
        /// </summary>
        private ResourceManager resourceManager_;

        /// <summary>
        /// Created lazily by DBDomainDataSource_ on first use, with its own pooled factory. It is
        /// kept apart from the other domain data sources this class builds.
        /// </summary>
        private IDomainManagerDataSource domainDataSource_;
        /// <summary>
        /// licensingDataSource_ is built in LoadLocalService_ from dbConfig_. licensingInfo_ caches
        /// its last GetLicensingInfo result and is refreshed on every DB config change, or loaded
        /// on the first read of LicensingInfo.
        /// </summary>
        private ILicensingDataSource licensingDataSource_;
        private ILicensingInfo licensingInfo_;

        /// <summary>
        /// Rebuilt by RenewDomainSyncLogic_ whenever the DB config changes while impersonation
        /// credentials are valid. ExecuteDomainSync always works on whichever instance is current.
        /// </summary>
        private DomainSynchronizerLogic domainSyncLogic_;

        private readonly Tracer tracer_;
        /// <summary>
        /// Static copy of tracer_ for the static unhandled-exception handler. It is assigned just
        /// before that handler is subscribed.
        /// </summary>
        private static Tracer exceptionTracer_;

        // Impersonate the Caltavex domain user for domain access
        private WindowsUserImpersonator impersonator_;

        /// <summary>
        /// Created on the first UpdateFileRepositoryManager_ call and re-initialized from dbConfig_
        /// on each later change. The same instance is handed to the tasks scheduler as
        /// FileRepositoryManager.
        /// </summary>
        private FileShadowingRepositoryManager repositoryManager_;

        /// <summary>
        /// Last directory provider XML seen by SetDirectoryProviderConfig_. It is null until the
        /// first call, which is how the first call is told apart from a real change.
        /// </summary>
        private string directoryProviderConfig_;

        /// <summary>
        /// IIS access for localhost, used for web-site ids, ports and certificates.
        /// </summary>
        private IISProvider iisProvider_;        
        
        /// <summary>
        /// Maps a web-site id to a (thumbprint, raw certificate) pair and is filled only by
        /// GetWebSiteInfo for sites with a certificate. The capacity of 2 fits the client and
        /// console sites. Nothing in this class removes entries, so a cached certificate keeps
        /// being returned for the life of the process.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, string>> certificatesCache_;
        
        // localhost server domain ldap
        private string domainLdap_;
        
        /// <summary>
        /// Remoting singleton registered as LocalServicePublisher.rem at the end of the database
        /// part of start-up. It is built around this instance.
        /// </summary>
        private LocalServicePublisher publisher_;
        
        /// <summary>
        /// Main scheduler built by CreateTasksScheduler_. It starts only after initialization
        /// completes. It also receives the backup schedules and manual task runs.
        /// </summary>
        private TasksScheduler tasksScheduler_;

        /// <summary>
        /// Scheduler for saved report schedules. Unlike tasksScheduler_, it is already started
        /// inside CreateReportsScheduler_ during initialization.
        /// </summary>
        private ConfigBasedTasksScheduler reportsScheduler_;
        
        /// <summary>
        /// Read from the local service config and passed to every ScheduledReportsPublisher this
        /// class creates.
        /// </summary>
        private int emailWithAttachmentTimeout_;

        /// <summary>
        /// Result of the last UpdateImpersonator_ call. When it is false, the directory provider
        /// config and the domain sync logic keep their previous state.
        /// </summary>
        private bool impersonationSucceed_;

        /// <summary>
        /// Registered in the DI container as commonServiceRegistry. The licensing methods swap its
        /// LicensedDataSourceConfig entry whenever the license changes.
        /// </summary>
        private BasicServiceRegistry commonRegistry_;

        /// <summary>
        /// Factory shared by most DB work in this class. Several components instead get their own
        /// pooled factory from ServerConfigurationUtils.
        /// </summary>
        private IDBManagerFactory dbManagerFactory_;
        /// <summary>
        /// Configurations loaded during start-up. dbConfig_ drives
        /// UpdateDBConfigDerivedConfiguration_, dbAdminConfig_ drives the backup schedules, and
        /// policyConfig_ holds the policiesSnapshot counter. config_ is the localService server
        /// config section.
        /// </summary>
        private IConfiguration dbConfig_;
        private IConfiguration config_;
        private IConfiguration dbAdminConfig_;
        private IConfiguration policyConfig_;

        /// <summary>
        /// One broadcaster server with three clients. The main client carries config and state
        /// messages into ClusterBroadcastHandler_. The cluster client uses
        /// ClusterBroadcastSamplerTask.InstanceID as its source name, so the handler can recognize
        /// its messages. The definition-maintenance client is handed to scheduled tasks.
        /// </summary>
        private MessageBroadcasterServer messageBroadcasterServer_;
        private MessageBroadcasterClient messageBroadcasterClient_;
        private MessageBroadcasterClient definitionMaintenanceBroadcasterClient_;
        private MessageBroadcasterClient clusterMessageBroadcasterClient_;

        /// <summary>
        /// Data source for DB maintenance tasks. Its ClearTasksOfThisNode call runs at start-up
        /// before the maintenance manager is created from it.
        /// </summary>
        private DBMaintenanceTasksDataSource dbMaintenanceTasksDataSource_;
        private DBMaintenanceManager dbMaintenanceManager_;

        /// <summary>
        /// Event handling state that is updated in place on config changes. eventPolicy_ is reset,
        /// eventLocalizer_ gets a new culture, and serverEventActions_ is cleared and refilled
        /// rather than replaced. eventProcessor_ keeps the action list and localizer references it
        /// received when InitEventProcessor_ first ran.
        /// </summary>
        private EventPolicy eventPolicy_;
        private IList serverEventActions_;
        private Backend.Server.Events.Actions.ServerAlertActionDispatcher serverAlertActionDispatcher_;
        private EventProcessor eventProcessor_;
        private EventLocalizer eventLocalizer_;

        /// <summary>
        /// Raises IncrementSnapshot, which IncrementPolicySnapshot_ turns into a policiesSnapshot
        /// bump in policyConfig_.
        /// </summary>
        private PolicyBroadcastMessagesConverter policyMessageConverter_;

        /// <summary>
        /// Cluster tables: the node rows that describe each server, and the broadcast rows that
        /// carry messages between nodes.
        /// </summary>
        private IClusterNodeDataSource clusterDataSource_;
        private IClusterBroadcastDataSource clusterBroadcasterDataSource_;

        /// <summary>
        /// Maps a console public id to the UTC time it last called ActivateConsoles, stored as a
        /// sortable string. Every access holds activeConsolesLock_.
        /// </summary>
        private IDictionary activeConsoles_;
        private object activeConsolesLock_;
        
        /// <summary>
        /// The first three are built by InitInternalIdProcessor_ and used only by
        /// RunUpdateInternalIdProcessor. directoryProvider_ is refreshed from
        /// DirectoryProviderFactory.Provider on every DB config update and backs the authentication
        /// methods.
        /// </summary>
        private InternalIdProcessor internalIdProcessor_;
        private DBAuthenticationDataSource authenticationDS_;
        private DBDomainManagerDataSource domainDS_;
        private IDirectoryProvider directoryProvider_;

        #endregion // Private Members

        #region Constructors ////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Only prepares tracing and service settings; all real work waits for OnStart. The given
        /// config is kept until LoadLocalService_ disposes it at the end of initialization, whether
        /// or not that succeeds.
        /// </summary>
        public LocalService(IConfiguration localServiceConfig)
        {
            // Tracing is configured first, so the GetTracer call below runs against the configured
            // tracing setup.
            TracerFactory.Configure(ManagementServerConstants.ServerConfigurationFile, true);

            localServiceConfig_ = localServiceConfig;

            // set the name of this service
            ServiceName = ServiceName = "Caltavex.LocalService";

            // With AutoLog off, ServiceBase writes no start or stop entries of its own to the
            // event log. This class writes its own entries where it needs them.
            AutoLog = false;

            lock_ = new object();

            tracer_ = TracerFactory.GetTracer(typeof(LocalService));
            tracer_.Info("Initializing...");
        }

        #endregion // Constructors

        #region Private Methods /////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Entry point of the worker thread started by OnStart; externalInfo is the string[] of
        /// start arguments. The order of steps matters. The broadcaster client must exist before
        /// the DB configurations that receive it, and the connection must be proven before the
        /// version check. dbConfig_ must exist before licensing and policy work. The schedulers
        /// come only after derived configuration has prepared the impersonator and repository
        /// manager they are given.
        /// </summary>
        private void LoadLocalService_(object externalInfo)
        {
            try
            {
                // make sure the private key will be written under LocalMachine
                System.Security.Cryptography.RSACryptoServiceProvider.UseMachineKeyStore = true;

                // The result backs ServerDomainLdap. GetDomainLdap_ catches a failed extraction
                // itself and falls back to a path built from the computer name.
                domainLdap_ = GetDomainLdap_();

                ServerConfigurationUtils.ConfigureAppBranding(tracer_, Assembly.GetExecutingAssembly());

                // check for command line argument indicating service is for debugging.
                bool register = true;
                // When Main starts the service with -debug, that first argument suppresses COM
                // registration. A non string[] argument is caught below, and registration then
                // happens as the default.
                if (externalInfo != null)
                {
                    try
                    {
                        string[] external = (string[])externalInfo;
                        if (external.Length > 0)
                        {
                            if (external[0] == CMD_LINE_DEBUG)
                                register = false;
                        }
                    }
                    catch (Exception e)
                    {
                        tracer_.Warning(e, @"Error in checking COM registration, the default is to register");
                    }
                }
                if (register)
                {
                    // Registers the two native DLLs. Each failure is logged separately and does
                    // not stop start-up.
                    RegisterComDlls_();
                }

                // The port from the local config opens the publisher remoting channel before
                // anything is published on it.
                int port = (int)localServiceConfig_[ "port" ];
                ServerRemotingUtils.RegisterPublisherChannel(tracer_, port, false);
                // The localService section supplies the broadcast settings, DB connect retries,
                // sync timings and the definition cache stale span used below.
                config_ = ServerConfigurationUtils.GetServerConfig("localService");

                tracer_.Info("Successfully created local service configuration");

                // Optional overrides; when an item is missing, the constant defaults stay in
                // force.
                if (config_.HasItem("restartOnBroadcastFailure"))
                    restartOnBroadcastFailure_ = (bool) config_["restartOnBroadcastFailure"];

                if (config_.HasItem("broadcastMaxRetries"))
                    broadcastMaxRetries_ = (int) config_["broadcastMaxRetries"];

                if (config_.HasItem("broadcastRetryDelayInSeconds"))
                    broadcastRetryDelayInSeconds_ = (int) config_["broadcastRetryDelayInSeconds"];

                Tracer serverTracer = tracer_.Clone(typeof(MessageBroadcasterServer).Name);
                // BroadcastFailed is routed to messageBroadcasterServer_BroadcastFailed_. That
                // handler restarts the server when restartOnBroadcastFailure_ is set.
                messageBroadcasterServer_ = new MessageBroadcasterServer(serverTracer, new Caltavex.Utils.Remoting.ImmortalitySponsor(serverTracer), broadcastMaxRetries_, broadcastRetryDelayInSeconds_);
                messageBroadcasterServer_.BroadcastFailed += new EventHandler(messageBroadcasterServer_BroadcastFailed_);
                tracer_.Info("Successfully created message broadcaster server");

                // The source name is the literal localService plus the process id in brackets, for
                // example localService[4312]. This keeps messages from this process apart from
                // other sources on the broadcaster.
                string sourceName = string.Format("{0}[{1}]", "localService", Process.GetCurrentProcess().Id.ToString());
                messageBroadcasterClient_ = new MessageBroadcasterClient(tracer_, messageBroadcasterServer_, sourceName, new ReferenceBoundSponsor(tracer_, new WeakReference(this)));
                // Registers the configuration, license, client, access-right, cluster and
                // authentication message names with this client before its handler is attached.
                messageBroadcasterClient_.Register("dbConfigUpdated");
                messageBroadcasterClient_.Register("dbAdminConfigUpdated");
                messageBroadcasterClient_.Register("scheduledTasksStateConfigUpdated");
                messageBroadcasterClient_.Register("scheduledReportsConfigUpdated");
                messageBroadcasterClient_.Register("policyConfigUpdated");
                messageBroadcasterClient_.Register("licenseChanged");
                messageBroadcasterClient_.Register("registeredClientsFlushed");
                messageBroadcasterClient_.Register("removePrincipalAccessRight");
                messageBroadcasterClient_.Register("clusterNodesUpdated");
                messageBroadcasterClient_.Register("authenticationStatusChanged");

                // Every message seen by this client goes to ClusterBroadcastHandler_, which copies
                // messages from other sources into the cluster broadcast table.
                messageBroadcasterClient_.AddMessageBroadcastHandler(new MessageBroadcastHandler(ClusterBroadcastHandler_), false);
                tracer_.Info("Successfully created and registered message broadcaster client");

                // ClusterBroadcastHandler_ skips messages whose source name is
                // ClusterBroadcastSamplerTask.InstanceID. As a result, whatever this client
                // broadcasts is never written to the cluster broadcast table again.
                clusterMessageBroadcasterClient_ = new MessageBroadcasterClient(tracer_, messageBroadcasterServer_,
                    ClusterBroadcastSamplerTask.InstanceID, new ReferenceBoundSponsor(tracer_, new WeakReference(this)));
                
                // Separate client for scheduled definition cache maintenance, handed to the tasks
                // scheduler as MessageBroadcaster.
                definitionMaintenanceBroadcasterClient_ = new MessageBroadcasterClient(tracer_, messageBroadcasterServer_,
                    "Definitions Cache Maintenance", new ImmortalitySponsor(tracer_));
                
                tracer_.Info("Successfully created and registered cluster message broadcaster client");

                {
                    // Acquire an IDBManagerFactory
                    dbManagerFactory_ = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory().Unwrap();

                    // Connection retry loop. With dbConnectAttempts 3 and dbConnectSleep 5000, the
                    // first two failures each log and sleep 5000 ms, and the third failure ends
                    // the process with exit code 1. With 0 attempts the loop body never runs and
                    // start-up continues without a connection check.
                    int dbConnectAttempts = (int)config_["dbConnectAttempts"];
                    int dbConnectSleep = (int)config_["dbConnectSleep"];
                    bool connected = false;
                    
                    for (int i = 0; i < dbConnectAttempts && !connected; i++)
                    {
                        try
                        {
                            // Only proves that a connection can be made; the acquired manager is
                            // not kept.
                            dbManagerFactory_.AcquireConnectedDBManager();
                            connected = true;
                        }
                        catch (Exception exception)
                        {
                            if (i + 1 != dbConnectAttempts)
                            {
                                tracer_.Info(exception, string.Format("Could not connect to the db. Trying again in {0} milliseconds. (Attempt {1} of {2})",
                                    dbConnectSleep, i + 1, dbConnectAttempts));
                                Thread.Sleep(dbConnectSleep);
                            }
                            else
                            {
                                tracer_.Warning(exception, string.Format("Could not connect to the db. Service will be stopped (Failed all {0} attempts)", dbConnectAttempts));
                                // Exits the whole process instead of throwing, so the service
                                // stops even though this code runs on a worker thread.
                                Environment.Exit(1);
                            }
                        }
                    }
                    // IIS must be reachable before InitilizeNodeData_ runs, because that method
                    // reads web-site ids, ports and certificates.
                    iisProvider_ = IISInfo.GetIISProviderForLocalhost();
                    certificatesCache_ = new Dictionary<string, KeyValuePair<string, string>>(2);
                    tracer_.Info("Successfully created IIS provider");

                    clusterDataSource_ = ServerConfigurationUtils.GetClusterNodeDataSource(tracer_, dbManagerFactory_);
                    clusterBroadcasterDataSource_ = new ClusterBroadcastDataSource(
                        tracer_.Clone(typeof(ClusterBroadcastDataSource)), dbManagerFactory_,
                        ClusterUtils.ServerName, ClusterUtils.ServerRole);
                    tracer_.Info("Successfully created cluster related data sources");

                    // The version check needs the DB connection. It must pass before this node
                    // writes its data into the cluster tables.
                    IsNodeVersionValid = ValidateNodeVersion_();
                    if (!IsNodeVersionValid)
                    {
                        tracer_.Fatal("*** Aborting server due to version mismatch ***");                        
                        // Returning here still runs the finally block that disposes
                        // localServiceConfig_. It skips everything after the try statement,
                        // including the tasks scheduler start and the unhandled-exception
                        // registration.
                        return;
                    }
                    // Creates or updates this server's row in the cluster nodes table, and
                    // broadcasts clusterNodesUpdated when the row changed.
                    InitilizeNodeData_();

                    // dbConfig_ receives messageBroadcasterClient_, which is why that client is
                    // built earlier.
                    dbConfig_ = CreateDBConfig_();
                    tracer_.Info("Successfully created db configuration");

                    // Sets the culture from dbConfig_ early, so localized names such as the
                    // default policy name looked up below use it.
                    UpdateLocalizationUtils_();
                    
                    // The stored hash is checked against the DB credentials from
                    // ServerConfigurationUtils. Only when it validates is the DB user name written
                    // into dbConfig_, under the modification lock.
                    string cryptoPasswordHash = (string) dbConfig_["cryptoPasswordHash"];

                    DBInfo dbInfo = ServerConfigurationUtils.GetDBInfo();

                    if (ServerConfigurationUtils.ValidateHashedDBPassword(dbInfo, cryptoPasswordHash))
                    {
                        dbConfig_.AcquireModificationLock();
                        try
                        {
                            dbConfig_["DBUserName"] = ServerConfigurationUtils.GetDBInfo().User;
                        }
                        finally
                        {
                            // A failed release is logged rather than thrown, so it cannot replace
                            // an exception already leaving the try block.
                            try { dbConfig_.ReleaseModificationLock(); } catch (Exception ex) { tracer_.Error(ex, "Failed Release Modification Lock"); }
                        }
                        tracer_.Info("Version and hashed DB password are valid, added DBUserName field to ServerConfig DB");
                    }

                    // Creating this config also subscribes SetScheduledBackups_ to its change
                    // event.
                    dbAdminConfig_ = CreateDBAdminConfig_();
                    tracer_.Info("Successfully created db-admin configuration");

                    policyConfig_ = CreateDBPolicyConfig_();
                    tracer_.Info("Successfully created policy configuration");

                    // The string arguments name the dbConfig_ items that hold the installation,
                    // the key, the signature algorithm and the toggled features. The last argument
                    // lists the feature names that may be toggled.
                    licensingDataSource_ = new DBLicensingDataSource(dbConfig_, "licensingInstallation",
                        "licensingLicenseKey", "licensingSignatureAlgorithm", "toggledFeatures", ApplicationFeaturesFactory.GetTogglableFeatureNames());
                    try
                    {
                        // A license problem is only logged and written to the event log, and
                        // start-up continues. The throw below just sends a fingerprint that does
                        // not match this machine into that same handling.
                        ILicensingInfo licInfo = licensingDataSource_.GetLicensingInfo();

                        if (!licInfo.IsMachineFingerprintValid)
                        {
                            throw new SOperationAbortedException(Errors.E_INVALID_LICENSE_KEY, LicenseKeyStatus.MachineFingerprintInvalid);
                        }
                    }
                    catch (Exception ex)
                    {
                        tracer_.Warning(ex, "License key violation detected. Agents will not be served by this server until a valid license key is installed!");
                        WriteToLocalEventLog(EventLogEntryType.Warning, "License key violation detected. Agents will not be served by this server until a valid license key is installed!");
                    }

                    // Created without credentials here. UpdateImpersonator_ sets them from
                    // dbConfig_ once derived configuration is applied below.
                    impersonator_ = new WindowsUserImpersonator();
                    tracer_.Info("Successfully created impersonator");

                    policyMessageConverter_ = new PolicyBroadcastMessagesConverter(tracer_.Clone(typeof(PolicyBroadcastMessagesConverter)), messageBroadcasterClient_, dbConfig_);
                    // Each snapshot signal from the converter increments the policies snapshot
                    // through IncrementPolicySnapshot_.
                    policyMessageConverter_.IncrementSnapshot += new EventHandler(IncrementPolicySnapshot_);
                    tracer_.Info("Successfully created policy message manager");

                    // A separate cluster node data source instance, used only to build the
                    // maintenance tasks data source.
                    IClusterNodeDataSource dataSource = ServerConfigurationUtils.GetClusterNodeDataSource(tracer_, dbManagerFactory_);
                    dbMaintenanceTasksDataSource_ = new DBMaintenanceTasksDataSource(tracer_, "dbmaintenancetasks", dataSource, dbManagerFactory_, ServerConfigurationUtils.GetDBInfo());
                    dbMaintenanceTasksDataSource_.ClearTasksOfThisNode();
                    dbMaintenanceManager_ = DBMaintenanceManagerFactory.GetDBMaintenanceManager(tracer_, dbMaintenanceTasksDataSource_);
                    tracer_.Info("Successfully created DB maintenance manager");

                    // Needs the policies in the DB and the culture set above, because the default
                    // template is found by its localized name.
                    SetDefaultProtectorPolicyTemplate_();
                    
                    // Check if policies contain an older version format and if so convert them to newer version. 
                    PerformPolicyUpgrade_();

                    // Applied once directly, then again on every dbConfig_ change. The direct call
                    // must come before the schedulers, which receive the impersonator credentials,
                    // repository manager and directory settings it prepares.
                    UpdateDBConfigDerivedConfiguration_();
                    dbConfig_.OnConfigurationChange += new ConfigurationChangeHandler(UpdateDBConfigDerivedConfiguration_);

                    // Timeout for executable event actions, set statically before the scheduler
                    // starts.
                    Backend.Server.Events.Actions.EventExeDispatcher.ExeTimeout = TimeSpan.FromMilliseconds(ServerConfigurationUtils.EventExeActionTimeout);

                    // Creates the Task Scheduler
                    tasksScheduler_ = CreateTasksScheduler_();
                    // Backup schedules can only be added once the scheduler exists. They are
                    // one-shot schedules that tasksScheduler_TaskCompleted_ renews after each run.
                    SetScheduledBackups_();
                    tracer_.Info("Successfully created and configured the tasks scheduler");
                    
                    // Creates the Task Scheduler
                    reportsScheduler_ = CreateReportsScheduler_();
                    tracer_.Info("Successfully created and configured the reports scheduler");

                    // Publisher
                    publisher_ = new LocalServicePublisher(tracer_, this);
                    // Exposes the publisher as a remoting singleton for ILocalServicePublisher
                    // once the state it reads has been created.
                    RemotingUtils.RegisterRemotingSingleton(tracer_, "LocalServicePublisher.rem", publisher_, typeof(ILocalServicePublisher));
                }

                activeConsolesLock_ = new object();
                activeConsoles_ = new Hashtable();

                // Read here because localServiceConfig_ is disposed in the finally block below.
                emailWithAttachmentTimeout_ = (int)localServiceConfig_["emailWithAttachmentSendTimeout"];

                // Static data-source config used by Query. It is set before the data sources
                // registered below are created.
                Query.DatasourceConfig = ServerConfigurationUtils.GetDatasourceConfig();

                tracer_.Info("Initialize the Dependency Injection");
                // The container must exist before the registry is added to it under the name
                // commonServiceRegistry.
                DIUtils.InitializeContainer();

                //Creating Services Registry
                commonRegistry_ = new BasicServiceRegistry();
                DIUtils.AddDependencyInstance<IServiceRegistry>("commonServiceRegistry", commonRegistry_);

                Tracer policyDataSourceTracer = tracer_.Clone(typeof(DBPolicyDataSource).Name);
                // The policy, event reader and domain data sources registered below share one
                // pooled factory with its own tracer, separate from dbManagerFactory_.
                IDBManagerFactory policyDataSourceDbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(policyDataSourceTracer).Unwrap();

                DBPolicyDataSource policyDataSource = new DBPolicyDataSource(policyDataSourceTracer, policyDataSourceDbManagerFactory,
                    dbConfig_["exportImportPlugIns"] as string);
                commonRegistry_.RegisterService(policyDataSource);

                Tracer eventReaderDataSourceTracer = tracer_.Clone(typeof(DBEventReaderDataSource).Name);
                var eventsDataSource = new DBEventReaderDataSource(eventReaderDataSourceTracer, policyDataSourceDbManagerFactory,
                    ServerConfigurationUtils.GetDatasourceConfig());
                commonRegistry_.RegisterService(eventsDataSource);

                // SubmitServerEvent is the callback through which this data source submits server
                // events.
                var domainsDataSource = new DBDomainManagerDataSource(policyDataSourceDbManagerFactory, SubmitServerEvent, null);
                commonRegistry_.RegisterService(domainsDataSource);

                // Reading LicensingInfo loads it if it is still null. The licensed data-source
                // config registered next is the entry the licensing methods later replace.
                commonRegistry_.RegisterService(LicensingInfo);
                commonRegistry_.RegisterService(ServerConfigurationUtils.GetLicensedDatasourceConfig(LicensingInfo));

                tracer_.Info("*** Service successfully initialized ***");
            }
            catch (Exception exc)
            {
                tracer_.Fatal(exc, "Initialization failed");
                // Rethrowing after logging lets the exception leave the worker thread started by
                // OnStart. The finally block still disposes localServiceConfig_.
                throw;
            }
            finally
            {
                // The local config is only needed during initialization, and every value taken
                // from it has been copied by this point.
                localServiceConfig_.Dispose();
            }

            // Only publish after we're fully initialized.
            if (!IsNodeVersionValid)
            {
                tracer_.Warning("Node version does not match server version, server will not start");
            }
            else
            {
                tracer_.Info("Starting...");
                try
                {
                    tracer_.Info("Starting scheduled tasks");
                    // The tasks scheduler starts only after full initialization, so scheduled
                    // tasks run against fully built fields. A failed start or broadcast is logged,
                    // and the service keeps running.
                    tasksScheduler_.Start();
                    // Announces the start. ClusterBroadcastHandler_ keeps this particular message
                    // local instead of copying it for other nodes.
                    messageBroadcasterClient_.BroadcastMessage("localServiceStarted", null);
                    tracer_.Info("*** Service successfully started ***");
                }
                catch (Exception e)
                {
                    tracer_.Error(e, "Failed to broadcast {0} message", "localServiceStarted");
                }
            }

            // Registration comes last and only after a successful initialization; exceptions
            // raised earlier are handled by the catch above.
            exceptionTracer_ = tracer_;
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            exceptionTracer_.Info("Registered UnhandledException to CurrentDomain_UnhandledException");
        }

        /// <summary>
        /// One-time policy upgrade controlled by policyUpgradeRequired in dbConfig_; a missing or
        /// false flag returns at once. The optional unclassifiedDevicesSecurityAction text is
        /// compared exactly with the Block and Modify enum names, so "Block" gives Block. Any other
        /// text leaves None, and the loop below then only reads policies.
        /// </summary>
        private void PerformPolicyUpgrade_()
        {
            if (!dbConfig_.HasItem("policyUpgradeRequired") || !(bool)dbConfig_["policyUpgradeRequired"])
            {
                return;
            }
            SecurityActions unclassifiedDevicesSecurityAction = SecurityActions.None;
            if (dbConfig_.HasItem("unclassifiedDevicesSecurityAction"))
            {
                string unclassifiedDevicesSecurityActionString = (string) dbConfig_["unclassifiedDevicesSecurityAction"];
                if (unclassifiedDevicesSecurityActionString == SecurityActions.Block.ToString())
                {
                    unclassifiedDevicesSecurityAction = SecurityActions.Block;
                }
                else if (unclassifiedDevicesSecurityActionString == SecurityActions.Modify.ToString())
                {
                    unclassifiedDevicesSecurityAction = SecurityActions.Modify;
                }
                
            }

            tracer_.Info("Upgrading stored policies of older versions. This is a one-time procedure");
            // Each policy type is loaded in turn; only the $$$protector type is changed, and only
            // when an action was configured. An error for one type is logged, and the loop
            // continues with the next type and then the flag reset below.
            using (var dataSource = new DBPolicyDataSource(tracer_, dbManagerFactory_, (string) dbConfig_["exportImportPlugIns"]))
            {
                foreach (string policyType in SecurityFeatures.GetAllNames())
                {
                    try
                    {
                        //
                        // Take all policies of current type.
                        //
                        DlpPolicy[] policies = dataSource.GetAllPolicies(policyType, true);

                        // Speical treatment for Protector policy since user needs to be able 
                        // to change administration policy of unregistered devices.
                        if (unclassifiedDevicesSecurityAction != SecurityActions.None && policyType == "$$$protector")
                        {
                            PolicyUpgradeUtils.SetUnclassifiedDevicesSecurityAction(dataSource, policies, unclassifiedDevicesSecurityAction);
                        }
                    }
                    catch (Exception exc)
                    {
                        tracer_.Error(exc, "_PerformPolicyUpgrade encountered an error in attempt to upgrade policies of type: {0}.", policyType);
                    }
                }
            }

            // Only after successful upgrade reset the variables in the ServerConfig.
            if (!dbConfig_.AcquireModificationLock())
            {
                // Without the lock the flag stays set, so the upgrade runs again at the next
                // start.
                tracer_.Warning("Unable to acquire modification lock to update the Server Config with policy upgrade success.");
                return;
            }

            try
            {
                // Clears the flag and removes the one-time action setting together under the same
                // lock.
                dbConfig_["policyUpgradeRequired"] = false;
                dbConfig_.RemoveItem("unclassifiedDevicesSecurityAction");
            }
            finally
            {
                dbConfig_.ReleaseModificationLock();
            }
        }
        /// <summary>
        /// Makes sure dbConfig_ holds a default policy id. Convert.ToUInt64 turns a null value into
        /// 0, so both 0 and a missing value count as unset. The policy named by the localized
        /// AllowAllLog_Policy_Name is then looked up and its id stored. Any failure is rethrown and
        /// aborts start-up through LoadLocalService_.
        /// </summary>
        private void SetDefaultProtectorPolicyTemplate_()
        {
            // If a default policy is not set on the server (this feature was added in v3.2 - "Create new policy by copying settings"), change it to reflect the default - allow + log.
            try
            {
                ulong defaultPolicyID = Convert.ToUInt64(dbConfig_["defaultPolicyId"]);

                // Policy already set, nothing to do here.
                if (defaultPolicyID > 0)
                    return;


                tracer_.Info("Update the default protector policy template to allow + log");

                var localizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
                string defaultPolicyName = localizer.GetString("AllowAllLog_Policy_Name");

                using (var dataSource = new DBPolicyDataSource(tracer_, dbManagerFactory_, (string)dbConfig_["exportImportPlugIns"]))
                {
                    // Found by its localized name, which is why the culture must be configured
                    // before start-up reaches this method.
                    DlpPolicy defaultPolicy = dataSource.GetPolicy(defaultPolicyName, false, false);

                    defaultPolicyID = Convert.ToUInt64(defaultPolicy.Id);

                    // The id is written under the modification lock, which is released right after
                    // this single write.
                    dbConfig_.AcquireModificationLock();

                    dbConfig_["defaultPolicyId"] = defaultPolicyID;

                    dbConfig_.ReleaseModificationLock();
                }
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to update default protector policy template id");
                throw;
            }
        }
        
        /// <summary>
        /// Handles failures reported by the broadcaster server. When enabled, it writes an error
        /// entry with the branded company name as event source and asks the admin executable to
        /// restart the server. Any failure while doing so is only logged.
        /// </summary>
        private void messageBroadcasterServer_BroadcastFailed_(object sender, EventArgs e)
        {
            if (!restartOnBroadcastFailure_)
                return;

            try
            {
                string companyName = BrandingUtils.GetText("COMPANY_NAME");
                EventLog.WriteEntry(companyName, "Broadcasting error occurred, restarting server", EventLogEntryType.Error);
                tracer_.Fatal("Broadcasting error occurred, restarting server");

                OnRestartServer_();
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed restarting server");
            }
        }

        /// <summary>
        /// Static because it is attached to AppDomain.UnhandledException, and it uses
        /// exceptionTracer_, which LoadLocalService_ sets before subscribing. It only logs. If
        /// ExceptionObject is not an Exception, the cast throws and the catch logs that instead.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                exceptionTracer_.Fatal((Exception)e.ExceptionObject, "UnhandledException in local service");
            }
            catch (Exception exception)
            {
                exceptionTracer_.Error(exception, @"Error during 'CurrentDomain_UnhandledException'");
            }
        }

        #endregion // Private Methods

        #region Public Methods //////////////////////////////////////////////////////////////////////////////////////

        #region ILocalService Methods

        /// <summary>
        /// Runs the executable through ProcessUtils.RunProcessAsJob with the given timeout and
        /// arguments, and returns its integer result.
        /// </summary>
        public int RunExe(string exeFileName, TimeSpan timeout, params string[] args)
        {
            return ProcessUtils.RunProcessAsJob(exeFileName, timeout, args);
        }

        /// <summary>
        /// Overwrites an existing destination file. Failures are logged and reported as false
        /// instead of thrown.
        /// </summary>
        public bool CopyFile(string srcFileName, string dstFileName)
        {
            try
            {
                File.Copy(srcFileName, dstFileName, true);

                tracer_.Info("'{0}' file has been successfully copied to '{1}'",
                    srcFileName, dstFileName);
                return true;
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to copy '{0}' file to '{1}'",
                    srcFileName, dstFileName);
                return false;
            }
        }

        public bool DeleteFile(string fileName)
        {
            return FileUtils.Delete(fileName);
        }

        /// <summary>
        /// Writes UTF-16 text with a byte order mark (Encoding.Unicode). File.ReadAllText in
        /// ReadFile detects that mark, so text written here reads back unchanged.
        /// </summary>
        public void WriteFile(string fileName, string data)
        {
            File.WriteAllText(fileName, data, Encoding.Unicode);
        }

        public ulong GetDirectorySize(string path)
        {
            return FileUtils.GetDirectorySize(path);
        }

        public bool TestFileAccess(string file, FileAccessType accessType)
        {
            return ServerUtils.TestFileAccess(file, accessType);
        }

        public bool TestDirectoryAccess(string directory, DirectoryAccessType accessType)
        {
            return ServerUtils.TestDirectoryAccess(directory, accessType);
        }

        /// <summary>
        /// Parses the SID string; an invalid string throws, and the exception is logged and
        /// rethrown. The rule is added only when HasDirectorySecurity finds no matching entry, so
        /// repeated calls do not stack duplicate access rules.
        /// </summary>
        public void SetDirectoryAccess(string directory, string userSid, FileSystemRights rights, AccessControlType controlType)
        {
            try
            {
                var identityReference = new SecurityIdentifier(userSid);
                if (!FileUtils.HasDirectorySecurity(directory, identityReference, rights, controlType, true, true))
                {
                    FileUtils.AddDirectorySecurity(directory, identityReference, rights, controlType);
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Error reading/setting {0} {1} permissions to user {2} on {3}", controlType, rights, userSid, directory);
                throw;
            }
        }

        public ulong GetDiskFreeSpace(string path)
        {
            return FileUtils.GetDiskFreeSpace(path);
        }

        public void ReadFile(string fileName, out string data)
        {
            data = File.ReadAllText(fileName);
        }

        /// <summary>
        /// Uses serverAlertActionDispatcher_, which InitEventProcessor_ takes from the event
        /// processor's Server Alert Action Dispatcher entry.
        /// </summary>
        public void DispatchTestEventAction(EventAction eventAction)
        {
            serverAlertActionDispatcher_.DispatchTestAction(eventAction);
        }

        /// <summary>
        /// Always throws; this instance offers only the synchronous DispatchTestEventAction.
        /// </summary>
        public IAsyncOperation BeginTestEventActionDispatching(EventAction eventAction)
        {
            throw new NotImplementedException("Implemented only by the utilizer");
        }

        /// <summary>
        /// Goes through the shared event processor with the current event policy. It also serves as
        /// the callback given to the domain data sources and to scheduled report failures.
        /// </summary>
        public void SubmitServerEvent(Event.Scopes eventScope, Event.Ids eventId, string details)
        {
            ServerUtils.SubmitServerEvent(eventProcessor_, eventPolicy_, eventId, eventScope, details);
        }

        /// <summary>
        /// Same as the overload below with useGlobalPolicy false, so eventPolicy_ decides the
        /// actions.
        /// </summary>
        public void SubmitClientEvent(string clientId, string hostName,
            string clientVersion, string clientBuildNumber, AgentTypes agentType,
            Event.Ids eventId, Event.Scopes eventScope, string userName, string details)
        {
            this.SubmitClientEvent(clientId, hostName, clientVersion, clientBuildNumber,
                                   agentType, eventId, eventScope, userName, details, false);
        }

        /// <summary>
        /// With useGlobalPolicy, the actions for this event come from the Settings policy through
        /// GetClientEventAction; otherwise eventPolicy_ decides. eventId is cast to ClientEvents,
        /// whose name forms the settings key, so it must be a value of that enum for the lookup to
        /// succeed.
        /// </summary>
        public void SubmitClientEvent(string clientId, string hostName,
            string clientVersion, string clientBuildNumber, AgentTypes agentType,
            Event.Ids eventId, Event.Scopes eventScope, string userName, string details, bool useGlobalPolicy)
        {
            if (useGlobalPolicy)
            {
                EventActions eventActions = GetClientEventAction((ClientEvents)eventId);
                ServerUtils.SubmitClientEvent(eventProcessor_, eventActions, clientId, hostName, clientVersion, clientBuildNumber, agentType, eventId, eventScope, userName, details);
                return;
            }
            ServerUtils.SubmitClientEvent(eventProcessor_, eventPolicy_, clientId, hostName, clientVersion, clientBuildNumber, agentType, eventId, eventScope, userName, details);
        }

        public void SubmitClientEvent(string clientId, string hostName,
            string clientVersion, string clientBuildNumber, AgentTypes agentType, IDictionary<string, string> eventAttributes)
        {
            ServerUtils.SubmitClientEvent(eventProcessor_, eventPolicy_, clientId, hostName, clientVersion, clientBuildNumber, agentType, eventAttributes);
        }

        public void SubmitConsoleEvent(Event.Scopes eventScope, Event.Ids eventId, string userName, string consoleHost, string details)
        {
            ServerUtils.SubmitConsoleEvent(eventProcessor_, eventPolicy_, eventId, eventScope, userName, consoleHost, details);
        }

        public void RunEventExe(string exePath, string eventBody)
        {
            ServerUtils.RunEventExe(exePath, eventBody);
        }

        /// <summary>
        /// Opens a new policy data source on each call and loads the reserved Settings policy and
        /// its $$$settings body. It then reads the value stored under ClientEventsValueFormat,
        /// filled with the event's enum name. The value is unboxed as int before the cast to
        /// EventActions, so it must be stored as an int.
        /// </summary>
        public EventActions GetClientEventAction(ClientEvents clientEvent)
        {
            using (var dataSource = new DBPolicyDataSource(tracer_, dbManagerFactory_, (string)dbConfig_["exportImportPlugIns"]))
            {
                DlpPolicy settingsPolicy = dataSource.GetPolicy(ReservedPolicyIds.ReservedIds.Settings, false, true);
                var policyBody = settingsPolicy.GetBody("$$$settings") as Caltavex.Common.Policy.Inspector.SettingsPolicyBody;

                return (EventActions)(int)policyBody[String.Format(Caltavex.Common.Policy.Inspector.SettingsPolicyBody.ClientEventsValueFormat, clientEvent.ToString())];
            }
        }

        /// <summary>
        /// Static, so it can be used without an instance. Any failure while writing to the event
        /// log is swallowed.
        /// </summary>
        public static void WriteToLocalEventLog(EventLogEntryType messageType, string message)
        {
            try
            {
                EventLog.WriteEntry(GetCompanyName_(), message, messageType);
            }
            catch
            {

            }
        }

        #endregion // ILocalService Methods

        #region ILocalServicePublisher Methods

        #region Licensing

        /// <summary>
        /// Fingerprint of this machine, computed with the RSA_sha1 algorithm id that the validate
        /// and install methods also use.
        /// </summary>
        public string MachineFingerprint
        {
            get { return LicensingUtils.GetMachineFingerprint(AlgorithmId.RSA_sha1); }
        }

        /// <summary>
        /// Loads the license on first read if no config update has loaded it yet. Later reads
        /// return the cached value until UpdateLicensingInfo_ runs again.
        /// </summary>
        [Throws(Errors.E_INVALID_LICENSE_KEY, "no license is available")]
        public ILicensingInfo LicensingInfo
        {
            get
            {
                if (licensingInfo_ == null)
                {
                    UpdateLicensingInfo_();
                }
                return (licensingInfo_);
            }
        }

        /**
         * <summary>Performs validation of the signature on the input key along with the user name
         * <para>Note: Can perform operations only when the license agreement was accepted.</para></summary>
         * <returns>None</returns>
         * <param name="key">License key</param>
         * <param name="userName">Username</param>
         * <param name="email">User email address</param>
         * <exception cref="SOperationAbortedException">If: DBTool is not installed; E_ACCESS_DENIED - icense agreement was not accepted.</exception>
         * <exception cref="SOperationAbortedException">If validation fails.</exception>
         */
        [Throws(Errors.E_INVALID_LICENSE_KEY, "License is not installed or invalid")]
        public ILicensingInfo ValidateLicenseKey(string key, string userName, string email)
        {
            // Only checks the key against this machine's fingerprint, the user details, the
            // current local time and the public key in dbConfig_; nothing is stored or broadcast.
            // A failure is logged as a warning and rethrown to the caller.
            try
            {
                AlgorithmId signatureAlgorithm = AlgorithmId.RSA_sha1;

                string machineFingerprint = LicensingUtils.GetMachineFingerprint(signatureAlgorithm);

                tracer_.Info("Validating license key (userName = '{0}', email = '{1}', fingerprint = '{2}'",
                    userName, email, machineFingerprint);

                string licensingPublicKey = (string)dbConfig_["licensingPublicKey"];

                ILicensingInfo licensingInfo = LicensingUtils.GetLicensingInfoIfValid(key, DateTime.Now,
                    machineFingerprint, userName, email, licensingPublicKey, signatureAlgorithm);

                tracer_.Info("License is valid ({0})", licensingInfo.ToString());

                return (licensingInfo);
            }
            catch (Exception exc)
            {
                tracer_.Warning(exc, "Failed to validate license");
                throw;
            }
        }

        /// <summary>
        /// Stores the key through the licensing data source and then spreads the news. It
        /// broadcasts licenseChanged (a failure there is only logged), raises
        /// ReportingLicenseChanged with the Reporting flag and feature list, and puts a rebuilt
        /// licensed data-source config into commonRegistry_. licensingInfo_ itself is not refreshed
        /// here.
        /// </summary>
        [Throws(Errors.E_INVALID_LICENSE_KEY, "input license key is invalid")]
        public ILicensingInfo InstallLicenseKey(string key, string userName, string email)
        {
            string machineFingerprint = LicensingUtils.GetMachineFingerprint(AlgorithmId.RSA_sha1);
            string licensingPublicKey = (string)dbConfig_["licensingPublicKey"];

            tracer_.Info("Installing license key (userName = '{0}', email = '{1}', fingerprint = '{2}'",
                userName, email, machineFingerprint);
            ILicensingInfo licInfo = licensingDataSource_.InstallKey(key, machineFingerprint, userName, email, licensingPublicKey, AlgorithmId.RSA_sha1);

            tracer_.Info("successfully installed license key");
            try
            {
                messageBroadcasterClient_.BroadcastMessage("licenseChanged", licInfo);
            }
            catch (Exception exception)
            {
                tracer_.Error(exception, "Failed to broadcast a '{0}' message", "licenseChanged");
            }
            bool hasReportingLicense = licInfo.IsFeatureEnabled(ApplicationFeatures.Reporting.ToString());
            // The enabled feature names are converted to ApplicationFeatures values before they
            // reach subscribers.
            ReportingLicenseChanged(hasReportingLicense, ListUtils.GetEnumList<ApplicationFeatures>(licInfo.GetEnabledFeatures()));

            // The old entry is looked up by the name LicensedDataSourceConfig and unregistered
            // before the rebuilt one is registered.
            commonRegistry_.UnRegisterService(commonRegistry_.GetService<DataSourceConfig>("LicensedDataSourceConfig"));
            commonRegistry_.RegisterService(ServerConfigurationUtils.GetLicensedDatasourceConfig(licInfo));
            return (licInfo);
        }

        /// <summary>
        /// Persists the toggle, reloads licensing info, and republishes it the same way as
        /// InstallLicenseKey, except that ReportingLicenseChanged is not raised.
        /// </summary>
        public void ToggleLicensedFeature(ApplicationFeatures feature, bool enable)
        {
            licensingDataSource_.ToggleFeature(feature.ToString(), enable);

            ILicensingInfo licInfo = licensingDataSource_.GetLicensingInfo();
            try
            {
                messageBroadcasterClient_.BroadcastMessage("licenseChanged", licInfo);
            }
            catch (Exception exception)
            {
                tracer_.Error(exception, "Failed to broadcast a '{0}' message", "licenseChanged");
            }

            commonRegistry_.UnRegisterService(commonRegistry_.GetService<DataSourceConfig>("LicensedDataSourceConfig"));
            commonRegistry_.RegisterService(ServerConfigurationUtils.GetLicensedDatasourceConfig(licInfo));
        }

        #endregion // Licensing

        #region Account Management

        /// <summary>
        /// Creates a local Windows group with the given name through WinEnvUtils.
        /// </summary>
        public void CreateLocalWindowsGroup(string groupName)
        {
            WinEnvUtils.CreateLocalGroup(groupName);
        }

        /**
         * <summary>Creates new local domain user account.</summary>
         * <param name="name">Account name.</param>
         * <param name="password">Account password.</param>
         * <exception cref="SOperationAbortedException">If operation fails.</exception>
         */
        public void CreateLocalDomainUserAccount(string name, string password)
        {
            // Create the account as a local machine user
            ActiveDirectoryUtils.CreateUser(Environment.MachineName, name, password);
        }

        #endregion // Accounts management

        /// <summary>
        /// Picks the IIS site by application name: the installer service application when
        /// clientSite is true, the parent application otherwise. It then asks IIS for that site's
        /// id. Failures are logged and rethrown.
        /// </summary>
        public string GetWebSiteId(bool clientSite)
        {
            string parentApplicationName, installerServiceApplicationName, consoleApplicationName, clientApplicationName;
            ServerConfigurationUtils.GetWebAppInfo(out parentApplicationName, out installerServiceApplicationName, out consoleApplicationName, out clientApplicationName);

            string webSite = clientSite ? installerServiceApplicationName : parentApplicationName;

            try
            {
                string id = iisProvider_.GetWebSiteId(webSite);
                tracer_.Info("Server's web-site (id={0}) name is '{1}'", id, webSite);
                return (id);
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to obtain ID of web-site '{0}'", webSite);
                throw;
            }
        }

        #region Server Configuration

        /// <summary>
        /// For a site with a certificate, returns the SSL port with the certificate and thumbprint,
        /// served from certificatesCache_ after the first call. For a site without one, returns the
        /// plain port and null for both strings, and nothing is cached.
        /// </summary>
        public void GetWebSiteInfo(string webSiteId, out int port, out string certificate, out string certThumbPrint)
        {
            if (iisProvider_.IsCertificateInstalled(webSiteId))
            {
                port = iisProvider_.GetWebSiteSSLPort(webSiteId);

                if (certificatesCache_.ContainsKey(webSiteId))
                {
                    KeyValuePair<string, string> thumbprintAndRawCertificate = certificatesCache_[webSiteId];
                    certThumbPrint = thumbprintAndRawCertificate.Key;
                    certificate = thumbprintAndRawCertificate.Value;
                    return;
                }
                
                certificate = iisProvider_.GetInstalledCertificatePublicKey(webSiteId);
                certThumbPrint = iisProvider_.GetInstalledCertificateThumbprint(webSiteId);

                certificatesCache_.Add(webSiteId, new KeyValuePair<string, string>(certThumbPrint, certificate));
            }
            else
            {
                port = iisProvider_.GetWebSitePort(webSiteId);
                certificate = null;
                certThumbPrint = null;
            }
        }

        /// <summary>
        /// Uncached variant used by InitilizeNodeData_. It always reads both ports from IIS, and
        /// reads the certificate strings only when a certificate is installed; otherwise both are
        /// null.
        /// </summary>
        public void GetAllWebSiteInfo(string webSiteId, out int sslPort, out int httpPort, out string certificate, out string certThumbPrint)
        {
            if (iisProvider_.IsCertificateInstalled(webSiteId))
            {
                certificate = iisProvider_.GetInstalledCertificatePublicKey(webSiteId);
                certThumbPrint = iisProvider_.GetInstalledCertificateThumbprint(webSiteId);
            }
            else
            {
                certificate = null;
                certThumbPrint = null;
            }

            sslPort = iisProvider_.GetWebSiteSSLPort(webSiteId);
            httpPort = iisProvider_.GetWebSitePort(webSiteId);
        }

        #endregion // Server Configuration

        #region Database Operations

        /// <summary>
        /// Delegates to the DB maintenance manager; emergencyPurgePerformed comes back from it
        /// unchanged.
        /// </summary>
        public void RunAutomaticMaintenance(IDictionary<LogTables, int> tablesDepth, string databaseDataPath, int databaseFreeSpaceLimit,
                                            IConfiguration dbAdminConfig, out bool emergencyPurgePerformed)
        {
            dbMaintenanceManager_.RunAutomaticMaintenance(tablesDepth, databaseDataPath, databaseFreeSpaceLimit, dbAdminConfig, out emergencyPurgePerformed);
        }

        public void BackupKeys(string fileName, string password)
        {
            dbMaintenanceManager_.BackupKeys(fileName, password);
        }

        public void BackupLogs(string backupFileName)
        {
            dbMaintenanceManager_.BackupLogs(backupFileName);
        }

        #endregion // Database Operations

        #region System Maintenance Operations

        /// <summary>
        /// Writes the backup to a unique file in the temp folder first, then copies it to
        /// backupPath, impersonating the domain user only for non-local paths. The temporary file
        /// is always deleted. With deleteExistingBackup, the oldest file with the same extension in
        /// the target folder is removed when more than one exists: with three such files the oldest
        /// goes and two remain, while a lone new backup is kept.
        /// </summary>
        public void BackupServerSystemConfiguration(string backupPath, string filePassword, bool deleteExistingBackup)
        {
            ArgumentGuard.NotNullOrEmpty(backupPath, "backupPath");
            ArgumentGuard.NotNull(filePassword);
            try
            {
                tracer_.Info("Backing up server system configuration to '{0}'", backupPath);

                // A network path has to be validated by impersonating a domain user
                bool isLocalFile = WinEnvUtils.IsLocalPath(backupPath, out backupPath);

                // backupPath is now the path IsLocalPath returned through its out argument, and
                // every split below works on that value.
                string backupFileName = Path.GetFileName(backupPath);
                string backupFileExtension = Path.GetExtension(backupPath);
                string backupDirectory = Path.GetDirectoryName(backupPath);

                ArgumentGuard.NotNullOrEmpty(backupPath, "backupPath: file name");
                ArgumentGuard.NotNullOrEmpty(backupFileExtension, "backupPath: file extension");
                ArgumentGuard.NotNullOrEmpty(backupDirectory, "backupPath: directory");

                // Remove the dot
                backupFileExtension = backupFileExtension.Substring(1);

                // A temporary path used to store a local backup which will be converted to a binary file
                string temporaryPath = FileUtils.CreateUniqueFileName(Path.GetTempPath(), backupFileName);

                tracer_.Info("Creating temporary backup in '{0}'", temporaryPath);
                // The maintenance manager writes the local copy protected with filePassword.
                dbMaintenanceManager_.BackupSystemConfiguration(temporaryPath, filePassword);

                GC.Collect();
                GC.WaitForPendingFinalizers();

                // Covers both the copy and the old-backup deletion, so both run under the same
                // impersonation when the path is remote.
                using (impersonator_)
                {
                    try
                    {
                        // Impersonate a domain user for network path access
                        if (!isLocalFile)
                        {
                            tracer_.Info("Impersonating domain user since '{0}' is a network path", backupPath);
                            impersonator_.Impersonate();
                        }
                        // Create folder if it doesn't exist
                        if (!Directory.Exists(backupDirectory))
                        {
                            tracer_.Info("Creating backup directory '{0}'", backupDirectory);
                            Directory.CreateDirectory(backupDirectory);
                        }
                        // Move the temporary backup to its final path
                        FileUtils.CopyFile(temporaryPath, backupPath);
                    }
                    catch (Exception exc)
                    {
                        tracer_.Warning(exc, "Failed to move backup file to '{0}'", backupPath);
                        throw;
                    }
                    finally
                    {
                        // Delete local backup
                        FileUtils.Delete(temporaryPath);
                    }

                    if (deleteExistingBackup)
                    {
                        int filesCount;
                        // The extension is passed without its dot, for example bak for backup.bak.
                        // filesCount receives the number of matching files.
                        string oldestFileName = FileUtils.GetOldestFileInDirectory(backupDirectory, backupFileExtension, out filesCount);
                        if (filesCount > 1)
                        {
                            try
                            {
                                File.Delete(oldestFileName);
                                tracer_.Info("Successfully deleted old backup file '{0}'", oldestFileName);
                            }
                            catch (Exception exc)
                            {
                                tracer_.Warning(exc, "Failed to delete old backup file '{0}'", oldestFileName);
                            }
                        }
                    } // End delete current backup
                } // End backup scope

                tracer_.Info("Successfully backed up server system configuration to '{0}'", backupPath);
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to backup server configuration");
                throw;
            }
        }

        #endregion // System Maintenance Operations

        #region Console activation

        /// <summary>
        /// Marks each public id active at the current UTC time in the invariant s format
        /// (yyyy-MM-ddTHH:mm:ss); an id seen again just gets a newer time. An empty array changes
        /// nothing. A null array, like any other failure, is logged and rethrown as
        /// SOperationAbortedException with E_INTERNAL.
        /// </summary>
        public void ActivateConsoles(string[] publicIds)
        {
            try
            {
                this.tracer_.Debug("Updating list of active consoles public Ids in ActivateConsoles");
                if (publicIds == null)
                {
                    throw new ArgumentNullException("publicIds");
                }
                lock (activeConsolesLock_)
                {
                    foreach (string id in publicIds)
                    {
                        activeConsoles_[id] = DateTime.Now.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture);
                    }
                }
                this.tracer_.Debug("Finished updating in ActivateConsoles");
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed updating in ActivateConsoles");
                throw SOperationAbortedException.FromException(exc, Errors.E_INTERNAL);
            }
        }
        /// <summary>
        /// Returns the ids active within the last activatedNumberOfMinutesAgo minutes and deletes
        /// older ones. With 5 minutes at 12:00 UTC the cutoff is 11:55, so an id stamped 11:57 is
        /// returned and one stamped 11:50 is removed. Parsed stamps and the cutoff are both UTC
        /// values and are compared by ticks. An entry that fails to parse is logged, and is neither
        /// returned nor removed.
        /// </summary>
        public IDictionary GetActiveConsoles()
        {
            uint minutes = (uint)dbConfig_["activatedNumberOfMinutesAgo"];
            DateTime pruneActiveAt = DateTime.Now.ToUniversalTime().AddMinutes(-(int)minutes);

            lock (activeConsolesLock_)
            {
                // Each active id maps to itself in a new table, so callers never hold the shared
                // dictionary.
                IDictionary active = new Hashtable(activeConsoles_.Count);
                ArrayList pruneId = new ArrayList();

                foreach (string key in activeConsoles_.Keys)
                {
                    try
                    {
                        DateTime lastUpdated = DateTime.Parse(activeConsoles_[key] as string, CultureInfo.InvariantCulture);
                        if (DateTime.Compare(lastUpdated, pruneActiveAt) > 0)
                        {
                            active.Add(key, key);
                        }
                        else
                        {
                            pruneId.Add(key);
                        }
                    }
                    catch (Exception exc)
                    {
                        tracer_.Warning(exc, "Failed to read the key {0} from _activeConsoles Hash Table", key);
                    }
                }
                // Prune old values
                foreach (string key in pruneId)
                {
                    // Removal waits until after the loop because a Hashtable cannot be changed
                    // while its keys are being enumerated.
                    activeConsoles_.Remove(key);
                }

                return (active);
            }
        }
        #endregion

        #region Reporting

        /// <summary>
        /// Builds a new publisher with the current license state for each call and runs the given
        /// schedule once through it.
        /// </summary>
        public void RunScheduledReport(ReportSchedule reportSchedule)
        {
            ScheduledReportsPublisher reportsPublisher = GenerateScheduledReportsPublisher_();
            reportsPublisher.RunScheduledReport(reportSchedule);
        }

        #endregion // Reporting

        #region ERAS Integration

        /// <summary>
        /// Parses the integration XML and tests the connection using dbConfig_ values. A failed
        /// check is logged with the configured address and rethrown to the caller.
        /// </summary>
        public void ValidateERASIntegrationConfig(string configXML)
        {
            var erasConfig = new Caltavex.ErasIntegration.ErasIntegrationConfig(configXML);
            var fetcher = new Caltavex.ErasIntegration.ErasDataFetcher(dbConfig_, erasConfig);

            try
            {
                fetcher.CheckConnection();
            }
            catch (Exception e)
            {
                tracer_.Error(e, "Failed to validate ERAS server connection for {0}", erasConfig.Address);
                throw;
            }
        }

        /// <summary>
        /// Runs the scheduler's synchronizer task on a background thread and returns at once. The
        /// thread does not keep the process alive, and its errors are only logged.
        /// </summary>
        public void RunERASSync()
        {
            Thread syncThread = new Thread(delegate()
                {
                    try
                    {
                        tasksScheduler_.ExecuteTask("ERAS Synchronizer");
                    }
                    catch (Exception ex)
                    {
                        tracer_.Warning(ex, "Error manually executing ERAS synchronizer task");
                    }
                });

            syncThread.IsBackground = true;
            syncThread.Name = "ERAS Synchronizer";

            syncThread.Start();
        }

        #endregion // ERAS Integration

        #region Directory Provider

        /// <summary>
        /// Builds a provider config from the given XML and dbConfig_ and validates it; the active
        /// provider is left unchanged.
        /// </summary>
        public void ValidateDirectoryProvider(string directoryProviderConfigXml)
        {
            DirectoryProviderConfig config = ServerConfigurationUtils.GetDirectoryProviderConfig(directoryProviderConfigXml,
                dbConfig_, tracer_);
            DirectoryProviderFactory.GetProvider(config).Validate();
        }

        #endregion // Directory Provider

        /// <summary>
        /// Runs an incremental or full sync on the current domainSyncLogic_, with
        /// ExplicitDomainSyncDoneHandler_ attached only for that call. A manual sync that finds
        /// changes therefore refreshes partitions and translation regexes. Detaching with a new
        /// delegate works because delegates for the same method and target compare equal.
        /// </summary>
        public void ExecuteDomainSync(bool incremental)
        {
            if (incremental)
            {
                domainSyncLogic_.SynchronizationDone += new DomainSynchronizerDoneHandler(ExplicitDomainSyncDoneHandler_);
                domainSyncLogic_.ExecuteIncremental();
                domainSyncLogic_.SynchronizationDone -= new DomainSynchronizerDoneHandler(ExplicitDomainSyncDoneHandler_);
            }
            else
            {
                domainSyncLogic_.SynchronizationDone += new DomainSynchronizerDoneHandler(ExplicitDomainSyncDoneHandler_);
                domainSyncLogic_.Execute(false);
                domainSyncLogic_.SynchronizationDone -= new DomainSynchronizerDoneHandler(ExplicitDomainSyncDoneHandler_);
            }
        }

        /// <summary>
        /// Domain LDAP path computed once at start-up by GetDomainLdap_.
        /// </summary>
        public string ServerDomainLdap
        {
            get { return (domainLdap_); }
        }

        #region Install files and permissions

        /// <summary>
        /// Local paths are handled directly. Any other path runs under impersonation of the domain
        /// user so network shares can be reached. Any failure is logged and rethrown as
        /// SOperationAbortedException with E_INTERNAL.
        /// </summary>
        public void CreateClientInstallFolder(string installFolderPath, string policyRsaConfig, byte[] policySymKey, CultureInfo cultureInfo,
                                              string authorName, string sccPolicyName, Products product)
        {
            try
            {
                // A network path has to be converted to a UNC
                if (WinEnvUtils.IsLocalPath(installFolderPath))
                {
                    ServerUtils.CreateClientInstallFolder(tracer_, LicensingInfo, dbConfig_, dbManagerFactory_, installFolderPath, LEGACY_FOLDER_NAME, cultureInfo, sccPolicyName, policyRsaConfig, policySymKey, product);
                }
                else
                {
                    using (impersonator_)
                    {
                        impersonator_.Impersonate();
                        ServerUtils.CreateClientInstallFolder(tracer_, LicensingInfo, dbConfig_, dbManagerFactory_, installFolderPath, LEGACY_FOLDER_NAME, cultureInfo, sccPolicyName, policyRsaConfig, policySymKey, product);
                    } // End using
                }
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "CreateClientInstallFolder failed");
                throw SOperationAbortedException.FromException(exc, Errors.E_INTERNAL);
            }
        }

        #endregion // Install files and permissions

        public IMessageBroadcasterServer BroadcasterServer
        {
            get
            {
                return messageBroadcasterServer_;
            }
        }

        #region Authentication
        /// <summary>
        /// Takes args[0] as the id to remove and args[1] as the id to keep, and runs the internal
        /// id processor. The authentication update returns the type and key used to update the
        /// computer record, then internalIdChanged is broadcast. Errors are logged, with both ids
        /// when exactly two args were given, and the method always returns null.
        /// </summary>
        public object RunUpdateInternalIdProcessor(object[] args)
        {
            try
            {
                string removableId = args[0].ToString();
                string remainingId = args[1].ToString();

                string type, key;
                var ctx = new UpdateInternalIdContext(removableId, remainingId);
                internalIdProcessor_.ProcessUpdateInternalId(ctx);
                authenticationDS_.UpdateInternalId(ctx, out type, out key);
                domainDS_.UpdateComputerFromClientData(type, key);
                messageBroadcasterClient_.BroadcastMessage("internalIdChanged", null);
            }
            catch (Exception e)
            {
                String clientGUID = String.Empty;
                String computerName = String.Empty;
                if (args.Length == 2)
                {
                    clientGUID = args[0].ToString();
                    computerName = args[1].ToString();
                }

                tracer_.Error("RunUpdateInternalIdProcessor has failed. removableId: {0}, remainingId: {1}, Error: {2}", clientGUID, computerName, e.ToString());
            }
            return (null);
        }
        /// <summary>
        /// Delegates to the current directory provider, which is replaced on each DB config update.
        /// </summary>
        public bool AuthenticateUser(String userId, string password, out string username)
        {
            tracer_.Info("Run AuthenticateUser from Local Service on {0}", userId);
            return (directoryProvider_.AuthenticateUser(userId, password, out username));
        }
        public String GetMachineGuid(String machineName)
        {
            tracer_.Info("Run GetMachineGuid from Local Service on {0}", machineName);
            return (directoryProvider_.GetMachineGuid(machineName));
        }
        public String GetUsername(String userId)
        {
            tracer_.Info("Run GetUsername from Local Service on {0}", userId);
            return (directoryProvider_.GetUsername(userId));
        }
        #endregion Authentication

        #region Cluster Support

        /// <summary>
        /// Set once by LoadLocalService_ from ValidateNodeVersion_, and false until then.
        /// </summary>
        public bool IsNodeVersionValid
        {
            get;
            private set;
        }
        
        #endregion // Cluster Support

        #endregion // ILocalServicePublisher Methods

        #region Overrides Methods

        /// <summary> 
        /// Set things in motion so your service can do its work.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            // Initialization runs on a separate thread so OnStart returns to the service
            // controller promptly. The arguments reach LoadLocalService_ as its object parameter.
            Thread thread = new Thread(LoadLocalService_);
            thread.Start(args);

            tracer_.Info("LoadLocalService_ called, service started");
        }

        /// <summary> 
        /// Stop this service.
        /// </summary>
        protected override void OnStop()
        {
            tracer_.Info("Stopping Local Service - calling task scheduler to stop");
            // Either scheduler can still be null if the worker thread has not reached it yet, or
            // if start-up returned early after a version mismatch.
            if (tasksScheduler_ != null)
                tasksScheduler_.Stop();

            if (reportsScheduler_ != null)
            {
                tracer_.Info("Calling reports scheduler to stop");
                reportsScheduler_.Stop();
            }

            base.OnStop();
        }

        /// <summary>
        /// Besides the components container, unregisters both the publisher channel and the
        /// publisher client channel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                ServerRemotingUtils.UnregisterPublisherChannel(tracer_);

                ServerRemotingUtils.UnregisterPublisherClientChannel(tracer_);
            }

            base.Dispose(disposing);
        }

        #endregion // Overrides Methods
        #endregion // Public Methods

        #region Implementation //////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// The node's version must match that of the application server
        /// </summary>
        private bool ValidateNodeVersion_()
        {
            // Compares the executing assembly's full four-part version string with serverVersion
            // from an offline DB configuration; a difference in any part is a mismatch. On a
            // mismatch it writes an error event, launches the admin executable with the stop
            // argument, and returns false. The acquired DB manager is always released.
            DBManager dbManager = dbManagerFactory_.AcquireConnectedDBManager();
            try
            {
                using (IConfiguration dbConfig = (IConfiguration) ServerConfigurationUtils.GetOfflineDBServerConfiguration(tracer_, dbManager).Unwrap())
                {
                    string version = (string) dbConfig["serverVersion"];
                    string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    if (assemblyVersion != version)
                    {
                        try
                        {
                            tracer_.Fatal("Detected version mismatch ({0} != {1})", assemblyVersion, version);

                            // Announce NT and then fire SPAdmin to stop the service
                            OnStopServer_(String.Format("Server aborted due to version mismatch ({0} != {1})", assemblyVersion, version));
                        }
                        catch (Exception exception)
                        {
                            tracer_.Error(exception, "Exception thrown while attempting to stop server");
                        }

                        return (false);
                    }
                    tracer_.Info("Server version {0} validated", assemblyVersion);
                    return (true);
                }
            }
            finally
            {
                dbManagerFactory_.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Builds this node's cluster record from IIS and network data, and writes it only when it
        /// differs from the stored row. When the table has no row for this node,
        /// NodeNotFoundException leads to an insert instead. Either kind of write broadcasts
        /// clusterNodesUpdated.
        /// </summary>
        private void InitilizeNodeData_()
        {
            string serverName = ClusterUtils.ServerName;
            ClusterNodeRole serverRole = ClusterUtils.ServerRole;
            
            try
            {
                ManagementClusterNode nodeData;
                
                // A configured alternative IP takes precedence. A null or empty one falls back to
                // the address ServerUtils finds for this server name.
                string localIP = ServerConfigurationUtils.AlternativeServerIP;
                if (String.IsNullOrEmpty(localIP))
                {
                    localIP = ServerUtils.GetLocalIP(tracer_, serverName);
                }

                ClusterNode dataSourceNodeData = clusterDataSource_.GetNodeData(serverName, serverRole);
                
                string clientWebSiteId = GetWebSiteId(true);
                string consoleWebSiteId = GetWebSiteId(false);

                int consoleSSLPort, consoleHttpPort, clientSSLPort, clientHttpPort;
                string consoleCertificate, clientCertificate, consoleThumbPrint, clientThumbPrint;

                GetAllWebSiteInfo(consoleWebSiteId, out consoleSSLPort, out consoleHttpPort, out consoleCertificate, out consoleThumbPrint);
                GetAllWebSiteInfo(clientWebSiteId, out clientSSLPort, out clientHttpPort, out clientCertificate, out clientThumbPrint);
                
                string parentApplicationName, installerServiceApplicationName, consoleApplicationName, clientApplicationName;
                ServerConfigurationUtils.GetWebAppInfo(out parentApplicationName, out installerServiceApplicationName, out consoleApplicationName, out clientApplicationName);

                string consoleAppName = consoleApplicationName;
                string clientAppName = clientApplicationName;
                tracer_.Info("consoleApplicationName: {0}, clientApplicationName: {1}", consoleAppName, clientAppName);

                string consoleInstallUrlPostfix;
                // The install URL uses https with the console SSL port when the console site has a
                // certificate, and http with its plain port otherwise. It is followed by the host
                // name, the console application name and consoleInstall.aspx.
                if (consoleCertificate != null)
                {
                    consoleInstallUrlPostfix = String.Format("https://{0}:{1}/{2}/consoleInstall.aspx",
                        ServerUtils.GetHostName(), consoleSSLPort, consoleApplicationName);
                }
                else
                {
                    consoleInstallUrlPostfix = String.Format("http://{0}:{1}/{2}/consoleInstall.aspx",
                        ServerUtils.GetHostName(), consoleHttpPort, consoleApplicationName);
                }
                
                nodeData = new ManagementClusterNode(serverName, consoleSSLPort, consoleHttpPort, clientSSLPort, clientHttpPort,
                    clientCertificate, clientThumbPrint, consoleInstallUrlPostfix,
                    consoleAppName, clientAppName, localIP);

                // Only the compared info decides the write, so an unchanged node causes neither a
                // DB write nor a broadcast.
                if (!nodeData.CompareInfoTo(dataSourceNodeData))
                {
                    clusterDataSource_.UpdateNodeInfo(nodeData);
                    tracer_.Info("Updated node data in the ClusterNodes table (" + serverName + ")");
                    OnNodesDataChanged_();
                }
                else
                {
                    tracer_.Info("Validated node data in the ClusterNodes table (" + serverName + " is updated)");
                }
            }
            catch (NodeNotFoundException)
            {
                // On the insert path the IP always comes from ServerUtils. The application names
                // come from branding text, and GetWebAppInfo only supplies the name used in the
                // install URL.
                string localIP = ServerUtils.GetLocalIP(tracer_, serverName);
                
                string clientWebSiteId = GetWebSiteId(true);
                string consoleWebSiteId = GetWebSiteId(false);

                int consoleSSLPort, consoleHttpPort, clientSSLPort, clientHttpPort;
                string consoleCertificate, clientCertificate, consoleThumbPrint, clientThumbPrint;

                GetAllWebSiteInfo(clientWebSiteId, out clientSSLPort, out clientHttpPort, out clientCertificate, out clientThumbPrint);
                GetAllWebSiteInfo(consoleWebSiteId, out consoleSSLPort, out consoleHttpPort, out consoleCertificate, out consoleThumbPrint);

                string consoleAppName = BrandingUtils.BrandText(BrandingUtils.BrandingConstants.IIS_CONSOLE_APPLICATION_NAME);
                string clientAppName = BrandingUtils.BrandText(BrandingUtils.BrandingConstants.IIS_CLIENT_APPLICATION_NAME);

                string parentApplicationName, installerServiceApplicationName, consoleApplicationName, clientApplicationName;
                ServerConfigurationUtils.GetWebAppInfo(out parentApplicationName, out installerServiceApplicationName, out consoleApplicationName, out clientApplicationName);

                string consoleInstallUrlPostfix;
                if (consoleCertificate != null)
                {
                    consoleInstallUrlPostfix = String.Format("https://{0}:{1}/{2}/consoleInstall.aspx",
                        ServerUtils.GetHostName(), consoleSSLPort, consoleApplicationName);
                }
                else
                {
                    consoleInstallUrlPostfix = String.Format("http://{0}:{1}/{2}/consoleInstall.aspx",
                        ServerUtils.GetHostName(), consoleHttpPort, consoleApplicationName);
                }
                
                ManagementClusterNode nodeData = new ManagementClusterNode(serverName, consoleSSLPort, consoleHttpPort, clientSSLPort, clientHttpPort,
                    clientCertificate, clientThumbPrint, consoleInstallUrlPostfix,
                    consoleAppName, clientAppName, localIP);

                // Inserts the row with this server's role and the node's info from GetInfo.
                clusterDataSource_.InsertNode(serverName, serverRole, nodeData.GetInfo());
                tracer_.Info("Added a new node to the ClusterNodes table (" + serverName + ")");
                OnNodesDataChanged_();
            }
        }

        private void OnNodesDataChanged_()
        {
            messageBroadcasterClient_.BroadcastMessage("clusterNodesUpdated", null);
        }

        /// <summary>
        /// Copies messages seen by the main client into the cluster broadcast table so other nodes
        /// can pick them up. Messages whose source is the cluster client are skipped, and
        /// localServiceStarted and restartServer stay local. A failed write is logged, not thrown.
        /// </summary>
        private void ClusterBroadcastHandler_(IMessageBroadcaster broadcaster, string sourceName, string message, object arg)
        {
            if (sourceName == ClusterBroadcastSamplerTask.InstanceID)
                return; // sent locally

            try
            {
                if (message != "localServiceStarted" && message != "restartServer")
                    clusterBroadcasterDataSource_.RegisterClusterBroadcast(message, arg);
                else
                    tracer_.Debug("Ignored the message '" + message + "' and did not send it to other nodes");
            }
            catch (Exception exception)
            {
                tracer_.Error(exception, "Could not broadcast the message '" + message + "'");
            }
        }
        
        /// <summary>
        /// Adds one to policiesSnapshot in policyConfig_, so 41 becomes 42. If the lock cannot be
        /// taken, the number stays as it is and nothing is released. Once the lock is taken, a
        /// failed conversion or write is logged, and the lock is released in every case.
        /// </summary>
        private void IncrementPolicySnapshot_(object sender, EventArgs e)
        {
            if (!policyConfig_.AcquireModificationLock())
            {
                tracer_.Error("Failed to acquire policy configuration modification lock. Snapshot will remain (#{0}).", policyConfig_["policiesSnapshot"]);
                return;
            }

            try
            {
                tracer_.Info("Acquired policy configuration modification lock.");

                int snapshotNumber = Convert.ToInt32(policyConfig_["policiesSnapshot"]) + 1;
                policyConfig_["policiesSnapshot"] = snapshotNumber;

                tracer_.Info("Successfully incremented policies snapshot (#{0})", snapshotNumber);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to increment policies snapshot");
            }
            finally
            {
                policyConfig_.ReleaseModificationLock();

                tracer_.Info("Successfully released policy configuration modification lock.");
            }
        }

        /// <summary>
        /// Handle server configuration changes, such as directory providers, LDAP servers, etc.
        /// </summary>
        [Throws(typeof(Exception), "Failed to create the initial broadcast client")]
        private void UpdateDBConfigDerivedConfiguration_()
        {
            // Runs at start-up and on every dbConfig_ change, and the order matters. Impersonation
            // comes first, because the directory provider and domain sync logic are rebuilt only
            // with valid credentials. Localization precedes the event steps because the event
            // localizer takes LocalizationUtils.CultureInfo, and the event policy and actions
            // exist before the processor is first built from them. Failures are logged and
            // rethrown, which aborts start-up.
            try
            {
                tracer_.Info("Updating DB derived configuration...");

                // Update domain user impersonation
                UpdateImpersonator_();

                if (impersonationSucceed_)
                {
                    // Re-create the synchronization tracker and the synchronization logic
                    SetDirectoryProviderConfig_();
                    
                    RenewDomainSyncLogic_();
                }

                UpdateLocalizationUtils_();

                UpdateEventPolicy_();
                UpdateEventProcessorConfiguration_();

                UpdateFileRepositoryManager_();
                UpdateLicensingInfo_();
                UpdateAuthenticationConfiguration_();

                tracer_.Info("Successfully updated DB derived configuration");
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to update DB derived configuration");
                throw;
            }
        }

        /// <summary>
        /// Sets the process-wide culture from cultureName and notifies listeners of the default
        /// configuration change. An unknown culture name makes CultureInfo.CreateSpecificCulture
        /// throw.
        /// </summary>
        private void UpdateLocalizationUtils_()
        {
            string cultureName = (string) dbConfig_["cultureName"];
            var cultureInfo = CultureInfo.CreateSpecificCulture(cultureName);

            ServerConfigurationUtils.ConfigureLocalizationUtils(tracer_, Assembly.GetExecutingAssembly());
            LocalizationUtils.CultureInfo = cultureInfo;
            LocalizationUtils.FireDefaultConfigurationChanged();

            tracer_.Info("Successfully updated LocalizationUtils");
        }

        /// <summary>
        /// Parses the serverEventPolicy XML and either creates the policy with Log as its default
        /// action or resets the existing instance in place. If a later update fails, the error is
        /// logged and the previous policy stays. If no policy exists yet, the error is rethrown.
        /// </summary>
        [Throws(typeof(Exception), "Failed to create the initial EventPolicy")]
        private void UpdateEventPolicy_()
        {
            try
            {
                //
                // Generate the policy
                //
                string strEventPolicy = (string)dbConfig_["serverEventPolicy"];
                XmlDocument eventPolicyXmlBody = XmlUtils.LoadXml(strEventPolicy, false);

                if (eventPolicy_ == null)
                    eventPolicy_ = new EventPolicy(EventActions.Log, eventPolicyXmlBody.DocumentElement);
                else
                    eventPolicy_.Reset(eventPolicyXmlBody.DocumentElement);

                tracer_.Info("Successfully updated event policy");
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to update event policy");
                if (eventPolicy_ == null)
                {
                    // Can't handle events
                    throw;
                }
            }
        }
        /// <summary>
        /// Keeps the event localizer, the server action list and the event processor in step with
        /// dbConfig_. Each part keeps its previous state on failure and throws only when none
        /// exists yet. The action list is cleared and refilled in place under its own lock, so a
        /// processor holding that list sees the new actions without being rebuilt.
        /// </summary>
        private void UpdateEventProcessorConfiguration_()
        {
            try
            {
                // Build EventLocalizer
                if (eventLocalizer_ == null)
                    eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);
                else
                    eventLocalizer_.CultureInfo = LocalizationUtils.CultureInfo;

                tracer_.Info("Successfully updated event localizer");
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to update event loalizer");
                if (eventLocalizer_ == null)
                {
                    // Can't handle events
                    throw;
                }
            }

            // Create mail system and actions list
            try
            {
                // Create mail source list
                string mailSendersXmlList = (string) dbConfig_["mailSendersXmlList"];
                // Mail senders from mailSendersXmlList go to the action manager built from
                // eventActionManager. Only the actions it reports as server actions are kept.
                MailManager mailManager = new MailManager(mailSendersXmlList);

                // Create event actions list
                string actionsManager = (string) dbConfig_["eventActionManager"];
                EventActionManager eventsActionManager = new EventActionManager(actionsManager, mailManager);
                ICollection actionsCollection = eventsActionManager.EventActions;

                if (serverEventActions_ == null)
                    serverEventActions_ = new ArrayList(actionsCollection.Count);

                lock (serverEventActions_)
                {
                    // Refill items
                    serverEventActions_.Clear();
                    foreach (EventAction eventAction in actionsCollection)
                    {
                        if (eventsActionManager.IsServerEventAction(eventAction))
                        {
                            serverEventActions_.Add(eventAction);
                        }
                    }
                }
                tracer_.Info("Successfully updated server alert actions list");
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to update server alert actions list");
                if (serverEventActions_ == null)
                {
                    // Can't handle events
                    throw;
                }
            }

            // Initialize Event Processor
            if (eventProcessor_ == null)
            {
                // The processor is built once, on the first call, after its inputs above exist.
                // Later calls only refresh those inputs.
                InitEventProcessor_();
            }
        }

        /// <summary>
        /// Branded company name, used as the event log source.
        /// </summary>
        private static string GetCompanyName_()
        {
            return BrandingUtils.GetText("COMPANY_NAME");
        }

        /// <summary>
        /// Assembles the named arguments the processor's components take, loads the localService
        /// event processor config, and fetches the Server Alert Action Dispatcher from it. A
        /// partial load is logged as an error. An exception is logged as fatal and not rethrown,
        /// which can leave eventProcessor_ or serverAlertActionDispatcher_ unset.
        /// </summary>
        private void InitEventProcessor_()
        {
            tracer_.Info("Initializing event processor...");
            try
            {
                // The event processor and dependent objects

                Tracer eventProcessorTracer = tracer_.Clone(typeof(EventProcessor).Name);

                IEventWriterDataSource eventWriter = new DBEventWriterDataSource(eventProcessorTracer,
                    dbManagerFactory_, ServerConfigurationUtils.GetDatasourceConfig());
                
                IDomainManagerDataSource domainManagerDS =
                    new DBDomainManagerDataSource(dbManagerFactory_, SubmitServerEvent, null);

                IClientManager clientManager = new ClientManager(tracer_.Clone(typeof(IClientManager)),
                    domainManagerDS);

                Dictionary<string, object> eventProcessorArguments = new Dictionary<string, object>();
                eventProcessorArguments["Tracer"] = eventProcessorTracer;
                eventProcessorArguments["UserNameTranslator"] =
                    WebServiceUtils.GetNameTransformerFromConfiguration("userNameTranslatorConfiguration", dbConfig_);
                // SkipDirProvider is passed only when dbConfig_ contains skipDirectoryProvider.
                if (dbConfig_.HasItem("skipDirectoryProvider"))
                    eventProcessorArguments["SkipDirProvider"] =
                        Convert.ToBoolean(dbConfig_["skipDirectoryProvider"]);
                eventProcessorArguments["Impersonator"] = impersonator_;
                eventProcessorArguments["EventWriterDataSource"] = eventWriter;
                eventProcessorArguments["DbManagerFactory"] = dbManagerFactory_;
                eventProcessorArguments["EventActions"] = serverEventActions_;
                eventProcessorArguments["EventLocalizer"] = eventLocalizer_;
                eventProcessorArguments["CompanyName"] = GetCompanyName_();
                eventProcessorArguments["ProductName"] = BrandingUtils.GetText("PRODUCT_NAME");
                eventProcessorArguments["SubmitServerEventDelegate"] = new SubmitServerEventDelegate(SubmitServerEvent);
                eventProcessorArguments["ClientManager"] = clientManager;
                eventProcessorArguments["DomainManagerDataSource"] = domainManagerDS;

                XmlElement eventProcessorConfig = ServerConfigurationUtils.GetEventProcessorConfig("localService");

                eventProcessor_ = new EventProcessor(eventProcessorTracer);
                bool result = eventProcessor_.Load(eventProcessorConfig, eventProcessorArguments, "EventProcessor");
                if (result)
                {
                    tracer_.Info("Successfully initialized event processor");
                }
                else
                {
                    tracer_.Error("At least one event processor failed to initialize");
                }

                serverAlertActionDispatcher_ = (Backend.Server.Events.Actions.ServerAlertActionDispatcher)
                    eventProcessor_.GetProcessor("Server Alert Action Dispatcher");
            }
            catch (Exception exc)
            {
                tracer_.Fatal(exc, "Failed to initialize event processor");
            }
        }
        /// <summary>
        /// Builds the internal id processor only once, but takes the current provider from
        /// DirectoryProviderFactory on every call.
        /// </summary>
        private void UpdateAuthenticationConfiguration_()
        {
            if (internalIdProcessor_ == null)
            {
                InitInternalIdProcessor_();
            }

            directoryProvider_ = DirectoryProviderFactory.Provider;
        }
        /// <summary>
        /// Creates the data sources RunUpdateInternalIdProcessor needs, with authentication data
        /// keyed by AuthenticationSymKey from dbConfig_, and loads the localService internal id
        /// processor config. Failures are logged and not rethrown.
        /// </summary>
        private void InitInternalIdProcessor_()
        {
            tracer_.Info("Initializing internal id processor...");
            try
            {
                Tracer internalIdProcessorTracer = tracer_.Clone(typeof(InternalIdProcessor).Name);

                DBReportDataSource reportDS = new DBReportDataSource(tracer_, dbManagerFactory_);
                DBPolicyServerDataSource policyDS = new DBPolicyServerDataSource(tracer_, dbManagerFactory_);
                domainDS_ = new DBDomainManagerDataSource(dbManagerFactory_, SubmitServerEvent, null);
                DBSecretDS secretDS = new DBSecretDS(dbManagerFactory_);

                String authenticationKey = (String)dbConfig_["AuthenticationSymKey"];

                authenticationDS_ = new DBAuthenticationDataSource(tracer_, dbManagerFactory_, authenticationKey, AuthenticatorType.NONE);

                Dictionary<string, object> internalIdProcessorArgs = new Dictionary<string, object>();
                internalIdProcessorArgs["Tracer"] = internalIdProcessorTracer;
                internalIdProcessorArgs["ReportDataSource"] = reportDS;
                internalIdProcessorArgs["PolicyDataSource"] = policyDS;
                internalIdProcessorArgs["SecretsDataSource"] = secretDS;

                XmlElement internalIdProcessorConfig = ServerConfigurationUtils.GetInternalIdProcessorConfig("localService");

                internalIdProcessor_ = new InternalIdProcessor(internalIdProcessorTracer);

                bool result = internalIdProcessor_.Load(internalIdProcessorConfig, internalIdProcessorArgs, "UpdateIdProcessor");
                if (result)
                {
                    tracer_.Info("Successfully initialized update id processor");
                }
                else
                {
                    tracer_.Error("At least one event processor failed to initialize of internal id processor");
                }
            }
            catch (Exception exc)
            {
                tracer_.Fatal(exc, "Failed to initialize update id processor");
            }
        }

        /// <summary>
        /// Reads licensing info from the data source. A failure propagates to
        /// UpdateDBConfigDerivedConfiguration_ or to whoever read LicensingInfo.
        /// </summary>
        private void UpdateLicensingInfo_()
        {
            licensingInfo_ = licensingDataSource_.GetLicensingInfo();
            tracer_.Info("Successfully obtained license information: {0}", licensingInfo_.ToString());
        }

        /// <summary>
        /// The manager object is created only once and reused, and every call re-initializes it
        /// from dbConfig_.
        /// </summary>
        private void UpdateFileRepositoryManager_()
        {
            if (repositoryManager_ == null)
            {
                repositoryManager_ = ServerConfigurationUtils.GetFileRepositoryManager(tracer_.Clone(typeof(FileShadowingRepositoryManager).Name));
            }
            ServerConfigurationUtils.InitilizeRepositoryManager(tracer_, repositoryManager_, dbConfig_);
            tracer_.Info("Successfully updated file repository manager");
        }

        /// <summary>
        /// Pushes the directory provider config into the static ServerConfigurationUtils state and
        /// remembers the XML. Only a later change of that XML runs the domain sync task and resets
        /// report container filters. The first call, made at start-up before tasksScheduler_
        /// exists, only records the value.
        /// </summary>
        private void SetDirectoryProviderConfig_()
        {
            string directoryProviderConfig = dbConfig_["directoryProviderConfig"] as string;

            // Update the static config
            ServerConfigurationUtils.SetDirectoryProviderConfig(dbConfig_, tracer_);

            string previoudDirectoryProviderConfig = directoryProviderConfig_;
            directoryProviderConfig_ = directoryProviderConfig;

            // Only if there was a change and not an initial setting
            if (previoudDirectoryProviderConfig != null && directoryProviderConfig != previoudDirectoryProviderConfig)
            {
                ActiveDirectorySyncRequestHandler_(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reads the domain credentials from dbConfig_ and applies them to impersonator_. On
        /// failure, impersonationSucceed_ becomes false and the log names the account the service
        /// is running as instead.
        /// </summary>
        private void UpdateImpersonator_()
        {
            string domainUserName = (string)dbConfig_["domainUserName"];
            string domainUserDomain = (string)dbConfig_["domainUserDomain"];
            string domainUserPassword = (string)dbConfig_["domainUserPassword"];
            try
            {
                impersonator_.SetCredentials(domainUserName, domainUserDomain, domainUserPassword);
                impersonationSucceed_ = true;
                tracer_.Info("Successfully set impersonation credentials to '{0}\\{1}'",
                    domainUserDomain, domainUserName);
            }
            catch (Exception exc)
            {
                impersonationSucceed_ = false;
                tracer_.Error(exc, "Failed to set domain user impersonation credentials to '{0}\\{1}'. Service will access the domain as '{2}'",
                    domainUserDomain, domainUserName, WindowsIdentity.GetCurrent().Name);
            }
        }

        /// <summary>
        /// Creates a new DomainSynchronizerLogic with its own pooled factory and domain data
        /// source, with DomainSyncDoneHandler_ as completion handler. Retry and full-sync timings
        /// come from config_, along with the dead-object types to keep. doNotArchiveDeletedHosts
        /// defaults to true for every provider type except StandAlone, and dbConfig_ can override
        /// it.
        /// </summary>
        private void RenewDomainSyncLogic_()
        {
            Tracer tracer = tracer_.Clone(typeof(DBDomainManagerDataSource).Name + "(domain sync)");
            IDBManagerFactory dbManagerFactory = (IDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory(tracer).Unwrap();
            IDomainManagerDataSource domainSource = new DBDomainManagerDataSource(dbManagerFactory, SubmitServerEvent, null);

            // Calculate time span between sync retries in minutes.
            int timeBetweenSyncRetriesInMinutes = (int)config_["timeBetweenSyncRetriesInMinutes"];

            int daysBetweenFullSync = (int) config_["daysBetweenFullSync"];
            DirectoryObject.ObjectType keepDeadObjectsTypes = DirectoryObject.ObjectType.None;
            if (config_.HasItem("keepDeadObjectsTypes"))
            {
                // The type name is parsed case-insensitively; an unknown name throws from
                // Enum.Parse.
                keepDeadObjectsTypes = (DirectoryObject.ObjectType)
                                       Enum.Parse(typeof(DirectoryObject.ObjectType),
                                                  config_["keepDeadObjectsTypes"].ToString(), true);
            }

            DirectoryProviderType type = DirectoryProviderConfig.GetDirectoryProviderType((string) dbConfig_["directoryProviderConfig"]);
            bool doNotArchiveDeletedHosts = type != DirectoryProviderType.StandAlone;
            if (dbConfig_.HasItem("doNotArchiveDeletedHosts"))
                doNotArchiveDeletedHosts = Convert.ToBoolean(dbConfig_["doNotArchiveDeletedHosts"]);

            // An empty DomainSynchronizer element serves as the sync configuration.
            XmlElement syncConfig = XmlUtils.LoadXml("<DomainSynchronizer/>", false).DocumentElement;
            domainSyncLogic_ = new DomainSynchronizerLogic();
            domainSyncLogic_.Init(domainSource, 999 /* totally unlimited */, new DomainSynchronizerDoneHandler(DomainSyncDoneHandler_), syncConfig,
                timeBetweenSyncRetriesInMinutes, daysBetweenFullSync, keepDeadObjectsTypes, doNotArchiveDeletedHosts);
        }

        /// <summary>
        /// Builds the reports scheduler over the scheduled reports configuration. Its publisher
        /// turns failures into server events and follows ReportingLicenseChanged, and a cluster
        /// execution validator named Reports is set for this server's name and role. The scheduler
        /// is started before it is returned.
        /// </summary>
        private ConfigBasedTasksScheduler CreateReportsScheduler_()
        {
            Tracer reportsSchedulerTracer = tracer_.Clone("ReportScheduler");
            IDBManagerFactory dbManagerFactory = (IDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory(reportsSchedulerTracer).Unwrap();

            DBManager dbManager = dbManagerFactory.AcquireConnectedDBManager();
            IConfiguration scheduledReportsConfig = ServerConfigurationUtils.GetScheduledReportsConfiguration(reportsSchedulerTracer, dbManager, messageBroadcasterClient_);

            IScheduledTasksDataSource tasksDataSource = new ScheduledTasksDataSource(reportsSchedulerTracer.Clone(typeof(ScheduledTasksDataSource)), dbManagerFactory);

            ScheduledReportsPublisher reportsPublisher = GenerateScheduledReportsPublisher_();
            reportsPublisher.ScheduledReportFailed += reportsDispatcher_ScheduledReportFailed;
            ReportingLicenseChanged += reportsPublisher.ReportingLicenseChanged;

            ConfigBasedTasksScheduler reportsScheduler = new ConfigBasedTasksScheduler(reportsSchedulerTracer, reportsPublisher, scheduledReportsConfig);
            reportsScheduler.TaskExecutionValidator = new ClusterExecutionValidator(tasksDataSource,
                ClusterUtils.ServerName, ClusterUtils.ServerRole, "Reports", reportsSchedulerTracer);
            reportsScheduler.Start();
            return reportsScheduler;
        }

        /// <summary>
        /// Each call creates a pooled factory, a report data source and a generators factory from
        /// reportGenerators. The current Reporting flag and enabled features are passed in, so the
        /// publisher reflects the license as it was at creation.
        /// </summary>
        private ScheduledReportsPublisher GenerateScheduledReportsPublisher_()
        {
            var dbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_).Unwrap();
            var reportDataSource = new DBReportDataSource(tracer_, dbManagerFactory);
            var reportGeneratorsFactory = new Backend.Server.Reporting.ManifestReportsFactory((string) dbConfig_["reportGenerators"], tracer_);

            const string reportingAppFeatureStr = nameof(ApplicationFeatures.Reporting);
            bool hasReportingLicense = LicensingInfo.IsFeatureEnabled(reportingAppFeatureStr);
            var licInfo = LicensingInfo;
            var availableFeatures = ListUtils.GetEnumList<ApplicationFeatures>(licInfo.GetEnabledFeatures());
            var reportsPublisher = new ScheduledReportsPublisher(reportDataSource, reportGeneratorsFactory, dbManagerFactory,
                                     tracer_, emailWithAttachmentTimeout_, impersonator_, hasReportingLicense, availableFeatures);
            return reportsPublisher;
        }

        /// <summary>
        /// Turns a failed scheduled report into a ScheduledReportFailed server event carrying the
        /// exception message.
        /// </summary>
        private void reportsDispatcher_ScheduledReportFailed(object sender, ErrorEventArgs e)
        {
            SubmitServerEvent(Event.Scopes.Center, Event.Ids.ScheduledReportFailed, ExceptionUtils.GetMessage(e.GetException()));
        }

        /// <summary>
        /// Collects the named objects that scheduled tasks take from the localService scheduler
        /// config, including this instance as LocalServiceUtilizer, and adds the two backup tasks
        /// by hand. Sync settings are computed the same way as in RenewDomainSyncLogic_.
        /// TaskCompleted is hooked so each finished backup schedules its next run.
        /// </summary>
        private TasksScheduler CreateTasksScheduler_()
        {
            // Add all the tasks. The Local Service Utilizer will be used by the tasks.
            IDictionary<string, object> schedulerTasks = new Dictionary<string, object>();
            schedulerTasks["Tracer"] = tracer_;
            schedulerTasks["serverName"] = ClusterUtils.ServerName;
            schedulerTasks["serverRole"] = ClusterUtils.ServerRole;
            schedulerTasks["restartServerHandler"] = new RestartServerHandler(OnRestartServer_);
            schedulerTasks["nodesDataUpdatedHandler"] = new NodesDataUpdatedHandler(OnNodesDataChanged_);
            schedulerTasks["clusterNodesTracer"] = tracer_.Clone(typeof(ClusterNodesTask).Name);
            schedulerTasks["clusterNodesDataSource"] = clusterDataSource_;
            schedulerTasks["clusterBroadcastTracer"] = tracer_.Clone(typeof(ClusterBroadcastSamplerTask));
            schedulerTasks["clusterBroadcastDataSource"] = clusterBroadcasterDataSource_;
            schedulerTasks["clientBroadcaster"] = clusterMessageBroadcasterClient_;
            schedulerTasks["LicenseCheckerTracer"] = tracer_.Clone(typeof(LicenseChecker).Name);
            // An extra DomainManagerDataSource since there is an isolated mechanism that syncs the domain and we don't
            // want it making heavy DB traffic. Only license related activities are using this DomainManagerDataSource
            schedulerTasks["LicensingDomainDataSource"] =
                new DBDomainManagerDataSource(dbManagerFactory_, SubmitServerEvent, null);

            // Calculate time span between sync retries in minutes.
            int timeBetweenSyncRetriesInMinutes = (int)config_["timeBetweenSyncRetriesInMinutes"];

            int daysBetweenFullSync = (int) config_["daysBetweenFullSync"];
            DirectoryObject.ObjectType keepDeadObjectsTypes = DirectoryObject.ObjectType.None;
            if (config_.HasItem("keepDeadObjectsTypes"))
            {
                keepDeadObjectsTypes = (DirectoryObject.ObjectType)
                                       Enum.Parse(typeof(DirectoryObject.ObjectType),
                                                  config_["keepDeadObjectsTypes"].ToString(), true);
            }

            DirectoryProviderType type = DirectoryProviderConfig.GetDirectoryProviderType((string) dbConfig_["directoryProviderConfig"]);
            bool doNotArchiveDeletedHosts = type != DirectoryProviderType.StandAlone;
            if (dbConfig_.HasItem("doNotArchiveDeletedHosts"))
                doNotArchiveDeletedHosts = Convert.ToBoolean(dbConfig_["doNotArchiveDeletedHosts"]);

            IDomainManagerDataSource domainManagerDataSource =
                new DBDomainManagerDataSource(dbManagerFactory_, SubmitServerEvent, null);
            schedulerTasks["domainSyncTracer"] = TracerFactory.GetTracer(typeof(DomainSynchronizer));
            schedulerTasks["impersonator"] = impersonator_;
            schedulerTasks["domainSyncDataSource"] = domainManagerDataSource;
            schedulerTasks["domainSyncDoneEventHandler"] = new DomainSynchronizerDoneHandler(DomainSyncDoneHandler_);
            schedulerTasks["timeBetweenSyncRetriesInMinutes"] = timeBetweenSyncRetriesInMinutes;
            schedulerTasks["daysBetweenFullSync"] = daysBetweenFullSync;
            schedulerTasks["keepDeadObjectsTypes"] = keepDeadObjectsTypes;
            schedulerTasks["doNotArchiveDeletedHosts"] = doNotArchiveDeletedHosts;
            schedulerTasks["DBMaintenaceTaskTracer"] = tracer_.Clone(typeof(DBMaintenanceTask).Name);
            schedulerTasks["LocalServiceUtilizer"] = this;
            schedulerTasks["DBAdminConfig"] = dbAdminConfig_;
            schedulerTasks["ServerVersion"] = dbConfig_["serverVersion"];


            schedulerTasks["RepositoryInfoTableName"] = "repositoryinfo";
            schedulerTasks["DBManagerFactory"] = dbManagerFactory_;
            schedulerTasks["FileRepositoryManager"] = repositoryManager_;
            // definitionCacheStaleTimeSpan is read with TimeSpan.Parse, so it must use a form such
            // as 1.00:00:00 for one day.
            schedulerTasks["StaleTimeSpan"] = TimeSpan.Parse(config_["definitionCacheStaleTimeSpan"].ToString());
            schedulerTasks["MessageBroadcaster"] = definitionMaintenanceBroadcasterClient_;
            schedulerTasks["LicensingDS"] = licensingDataSource_;
            schedulerTasks["DBConfig"] = dbConfig_;

            TasksScheduler scheduler = ServerConfigurationUtils.CreateTasksScheduler("localService", tracer_.Clone(typeof(TasksScheduler).Name), schedulerTasks, messageBroadcasterClient_);

            scheduler.AddTask("ServerConfigurationBackuper", new ServerConfigurationBackuper(dbConfig_, dbAdminConfig_, this, tracer_));
            scheduler.AddTask("LogsBackuper", new LogsBackuper(dbConfig_, dbAdminConfig_, this, tracer_));
            scheduler.TaskCompleted += tasksScheduler_TaskCompleted_;
            return scheduler;
        }

        /// <summary>
        /// Holds lock_ while both backup schedules are rebuilt, so a DB admin config change and the
        /// start-up call cannot interleave their clear and add steps.
        /// </summary>
        private void SetScheduledBackups_()
        {
            lock (lock_)
            {
                SetServerConfigurationBackupSchedule_();
                SetLogsBackupSchedule_();
            }
        }

        /// <summary>
        /// Removes all schedules of the server configuration backup task, then adds a single run at
        /// NextBackup from systemBackupConfig when enableSystemBackup is set. Because the schedule
        /// fires once, the next run depends on tasksScheduler_TaskCompleted_ calling this method
        /// again.
        /// </summary>
        private void SetServerConfigurationBackupSchedule_()
        {
            tasksScheduler_.ClearAllSchedules("ServerConfigurationBackuper");

            bool enabled = (bool)dbAdminConfig_["enableSystemBackup"];
            if (enabled)
            {
                ScheduledBackupConfiguration scheduledBackupConfiguration = new ScheduledBackupConfiguration((string)dbAdminConfig_["systemBackupConfig"]);

                Schedule schedule = Schedule.Once(new ScheduleDate(scheduledBackupConfiguration.NextBackup),
                    new ScheduleTime(scheduledBackupConfiguration.NextBackup));
                tasksScheduler_.AddSchedule("ServerConfigurationBackuper", schedule);
            }
        }

        /// <summary>
        /// Same pattern for the logs backup task, driven by enableLogsBackup and logsBackupConfig.
        /// </summary>
        private void SetLogsBackupSchedule_()
        {
            tasksScheduler_.ClearAllSchedules("LogsBackuper");

            bool enabled = (bool)dbAdminConfig_["enableLogsBackup"];
            if (enabled)
            {
                ScheduledBackupConfiguration scheduledBackupConfiguration = new ScheduledBackupConfiguration((string)dbAdminConfig_["logsBackupConfig"]);

                Schedule schedule = Schedule.Once(new ScheduleDate(scheduledBackupConfiguration.NextBackup),
                                                  new ScheduleTime(scheduledBackupConfiguration.NextBackup));
                tasksScheduler_.AddSchedule("LogsBackuper", schedule);
            }
        }

        /// <summary>
        /// Renews only the schedule of the backup task that just finished; other task names are
        /// ignored.
        /// </summary>
        private void tasksScheduler_TaskCompleted_(string taskName)
        {
            if (taskName.Equals("ServerConfigurationBackuper"))
            {
                SetServerConfigurationBackupSchedule_();
            }
            else if (taskName.Equals("LogsBackuper"))
            {
                SetLogsBackupSchedule_();
            }
        }

        /// <summary>
        /// Each configuration gets its own DB manager plus the main broadcaster client for change
        /// notifications.
        /// </summary>
        private IConfiguration CreateDBConfig_()
        {
            DBManager dbManager = (DBManager)ServerConfigurationUtils.GetDBManager().Unwrap();
            IConfiguration dbConfig = (IConfiguration)ServerConfigurationUtils.GetDBServerConfiguration(tracer_, dbManager, messageBroadcasterClient_).Unwrap();
            return dbConfig;
        }

        private IConfiguration CreateDBAdminConfig_()
        {
            DBManager dbManager = (DBManager)ServerConfigurationUtils.GetDBManager().Unwrap();
            IConfiguration dbAdminConfig = (IConfiguration)ServerConfigurationUtils.GetDBAdminConfiguration(tracer_, dbManager, messageBroadcasterClient_).Unwrap();
            dbAdminConfig.OnConfigurationChange += new ConfigurationChangeHandler(SetScheduledBackups_);
            return dbAdminConfig;
        }

        private IConfiguration CreateDBPolicyConfig_()
        {
            DBManager dbManager = (DBManager)ServerConfigurationUtils.GetDBManager().Unwrap();
            IConfiguration config = (IConfiguration)ServerConfigurationUtils.GetPolicyConfiguration(tracer_, dbManager, messageBroadcasterClient_).Unwrap();
            return config;
        }

        /// <summary>
        /// Launches the admin executable with the restart and silent arguments in a hidden window
        /// and does not wait for it. A missing executable is only logged.
        /// </summary>
        private void OnRestartServer_()
        {
            tracer_.Info("Restarting server...");
            if (File.Exists(ManagementServerConstants.BinDirectory + "\\" + CALTAVEX_PROTECTOR_ADMIN_EXE))
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(ManagementServerConstants.BinDirectory + "\\" + CALTAVEX_PROTECTOR_ADMIN_EXE, SPADMIN_RESTART_ARGUMENT + " " + SPADMIN_SILENT_ARGUMENT);
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                Process.Start(processStartInfo);
            }
            else
            {
                tracer_.Error("Could not find the " + CALTAVEX_PROTECTOR_ADMIN_EXE + " file in order to restart the server (" + ManagementServerConstants.BinDirectory + "\\" + CALTAVEX_PROTECTOR_ADMIN_EXE + ")");
            }
        }

        /// <summary>
        /// Writes the message as an error event, ignoring event log failures. It then launches the
        /// admin executable with the stop and silent arguments, the same way OnRestartServer_ does.
        /// </summary>
        private void OnStopServer_(string message)
        {
            // Write to event Log
            try
            {
                string eventSource = BrandingUtils.GetText("COMPANY_NAME");
                EventLog.WriteEntry(eventSource, message, EventLogEntryType.Error);
            }
            catch
            {
            }

            tracer_.Info("Stoping server...");
            if (File.Exists(ManagementServerConstants.BinDirectory + "\\" + CALTAVEX_PROTECTOR_ADMIN_EXE))
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(ManagementServerConstants.BinDirectory + "\\" + CALTAVEX_PROTECTOR_ADMIN_EXE, SPADMIN_STOP_ARGUMENT + " " + SPADMIN_SILENT_ARGUMENT);
                processStartInfo.CreateNoWindow = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                Process.Start(processStartInfo);
            }
            else
            {
                tracer_.Error("Could not find the " + CALTAVEX_PROTECTOR_ADMIN_EXE + " file in order to stop the server (" + ManagementServerConstants.BinDirectory + "\\" + CALTAVEX_PROTECTOR_ADMIN_EXE + ")");
            }
        }

        /// <summary>
        /// Completion handler for scheduled and renewed domain syncs. It always submits a
        /// DirectorySync event. When changes were found, it also refreshes partitions and regexes
        /// and broadcasts domainSyncDone.
        /// </summary>
        private void DomainSyncDoneHandler_(bool changesDetected, SyncDetails details)
        {
            SubmitServerEvent(Event.Scopes.Center, Event.Ids.DirectorySync, PrepareEventDetails_(details));

            if (! changesDetected)
                return;

            ExplicitDomainSyncDoneHandler_(true, details);
            messageBroadcasterClient_.BroadcastMessage("domainSyncDone", null);
        }

        /// <summary>
        /// Does nothing when no changes were found. Partitions are rebuilt before the translation
        /// regexes.
        /// </summary>
        private void ExplicitDomainSyncDoneHandler_(bool changesDetected, SyncDetails details)
        {
            if (! changesDetected)
                return;

            UpdateDomainPartitioning_();
            UpdateTranslationRegexes_();
        }
        
        /// <summary>
        /// Builds the sync event text from the localized format: the DC name, the localized
        /// incremental or full label, and the total of computers and users. For example, 40
        /// computers and 160 users give 200.
        /// </summary>
        private string PrepareEventDetails_(SyncDetails directoryProvider)
        {
            resourceManager_ = ResourceManager_;

            string eventFormat = LocalizationUtils.GetString(resourceManager_, SYNC_EVENT_FORMAT);

            string syncType;
            if (directoryProvider.IsIncrementalSync)
            {
                syncType = LocalizationUtils.GetString(resourceManager_,
                    SYNC_INCREMENTAL_SYNC);
            }
            else
            {
                syncType = LocalizationUtils.GetString(resourceManager_,
                    SYNC_FULL_SYNC);
            }

            return String.Format(eventFormat, directoryProvider.DCName, syncType, directoryProvider.TotalComputers + directoryProvider.TotalUsers);
        }

        /// <summary>
        /// Opens the assembly's Strings resource when nothing is cached yet; PrepareEventDetails_
        /// stores the result.
        /// </summary>
        private ResourceManager ResourceManager_
        {
            get
            {
                return (resourceManager_ == null ? LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings") : resourceManager_);
            }
        }

        /// <summary>
        /// Rebuilds the Auto rule group of the user name translator from the domains in the DB. For
        /// a domain whose extracted name is NAME and domain name is DOM, the rule turns NAME\jdoe
        /// into jdoe@DOM. An existing Auto group has its rules replaced; otherwise a new group is
        /// added. The translator XML is then written back to dbConfig_ under the modification lock.
        /// </summary>
        private void UpdateTranslationRegexes_()
        {
            tracer_.Info(">> Updating domain regexes for translation guesses.");

            List<RegexSearchReplace.Rule> ruleList = new List<RegexSearchReplace.Rule>();

            foreach (DirectoryObject domain in DBDomainDataSource_.GetDomains())
            {
                tracer_.Info("Found Domain: {0}", domain.DistinguishedName);
                string search = String.Format(@"{0}\\(.*)", LdapUtils.ExtractName(domain.DistinguishedName));
                string replace = String.Format(@"$1@{0}", LdapUtils.ExtractDomainName(domain.DistinguishedName));
                ruleList.Add(new RegexSearchReplace.Rule(search, replace));
            }

            RegexSearchReplace transforms = (RegexSearchReplace)WebServiceUtils.GetNameTransformerFromConfiguration("userNameTranslatorConfiguration", dbConfig_);
            RegexSearchReplace.RuleGroup autoRuleGroup = transforms["Auto"];
            if (autoRuleGroup == null)
            {
                tracer_.Info("No 'Auto' translation group found - appending new group.");
                transforms.AddRuleGroup(new RegexSearchReplace.RuleGroup(Int32.MaxValue, ruleList, "Auto"));
            }
            else
            {
                tracer_.Info("Found existing 'Auto' translation group - updating rules.");
                autoRuleGroup.Rules.Clear();
                autoRuleGroup.Rules.AddRange(ruleList);
            }

            dbConfig_.AcquireModificationLock();
            try
            {
                dbConfig_["userNameTranslatorConfiguration"] = transforms.ToXml();
            }
            finally
            {
                dbConfig_.ReleaseModificationLock();
            }

            tracer_.Info("<< Finished updating domain regexes for translation guesses.");
        }

        /// <summary>
        /// For each partition in domainPartitionsManagerXml, replaces the allowed containers with
        /// the DB's extended set of those containers and records their parents as not allowed. The
        /// XML is then written back under the modification lock. If the lock cannot be taken, the
        /// recomputed result is dropped.
        /// </summary>
        private void UpdateDomainPartitioning_()
        {
            tracer_.Info(">> Updating domain partitions manager.");

            DomainPartitionsManager partitionsManager = new DomainPartitionsManager((string)dbConfig_["domainPartitionsManagerXml"]);

            foreach (string guid in partitionsManager.DomainPartitionsGuids)
            {
                List<uint> allowledContainers = partitionsManager.AllowedContainers(guid);
                uint[] parentOUs = DBDomainDataSource_.GetContainersParents(allowledContainers.ToArray());
                uint[] extendedOUs = DBDomainDataSource_.ExtendOUs(allowledContainers.ToArray());

                allowledContainers = new List<uint>(extendedOUs.Length);
                allowledContainers.AddRange(extendedOUs);

                List<uint> notAllowledContainers = new List<uint>(parentOUs.Length);
                notAllowledContainers.AddRange(parentOUs);

                partitionsManager.ResetContainers(guid, allowledContainers, notAllowledContainers);
            }
            if (!dbConfig_.AcquireModificationLock())
            {
                tracer_.Warning("Unable to acquire modification lock to update the domain partition manager.");
                return;
            }
            try
            {
                dbConfig_["domainPartitionsManagerXml"] = partitionsManager.ToString();
            }
            finally
            {
                dbConfig_.ReleaseModificationLock();
            }

            tracer_.Info("<< Finished updating domain partitions manager.");
        }

        /// <summary>
        /// Runs the Domain Synchronizer task now, then clears container selections in saved
        /// reports.
        /// </summary>
        private void ActiveDirectorySyncRequestHandler_(object source, EventArgs args)
        {
            tasksScheduler_.ExecuteTask("Domain Synchronizer");

            ResetReportsDomainSelections_();
        }

        /// <summary>
        /// Handles each mutable report whose filter XML has a non-empty containers element under
        /// its first common element. It empties that element, marks the report as reset, clears
        /// LastSavedBy, and saves the report under a report lock. Lock or save failures are logged
        /// per report, and the loop continues.
        /// </summary>
        private void ResetReportsDomainSelections_()
        {
            try
            {
                var dbManagerFactory = (IDBManagerFactory) ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_).Unwrap();
                IReportDataSource dataSource = new DBReportDataSource(tracer_, dbManagerFactory);
                
                // get all reports
                ProtectorReport[] reports = dataSource.GetAllReports();
                foreach (ProtectorReport report in reports)
                {
                    if (report.IsMutable)
                    {
                        XmlNodeList commonNodes = report.FilterXml.GetElementsByTagName("common");
                        if (commonNodes.Count > 0)
                        {
                            XmlNode commonNode = commonNodes[0];

                            // common->containers
                            XmlNode containersNode = commonNode.SelectSingleNode("containers");
                            if (containersNode != null && containersNode.InnerXml.Length > 0)
                            {
                                containersNode.InnerXml = string.Empty;
                                report.IsAfterReset = true;
                                report.LastSavedBy = string.Empty;

                                try
                                {
                                    object reportsLock = dataSource.AcquireReportLock(report.ID, 600);
                                    try
                                    {
                                        dataSource.SaveReport(report, reportsLock, true);
                                    }
                                    catch (Exception exc)
                                    {
                                        tracer_.Error(exc, "The report {0} ({1}) could not be reset", report.ID, report.Name);
                                    }
                                    finally
                                    {
                                        // The release runs only when a lock object was actually
                                        // returned.
                                        if (reportsLock != null)
                                        {
                                            dataSource.ReleaseReportLock(report.ID, reportsLock);
                                        }
                                    }
                                }
                                catch (Exception exc)
                                {
                                    tracer_.Error(exc, "The report {0} ({1}) could not be locked", report.ID, report.Name);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "_ResetReportsDomainSelections failed to run. No reports were reset");
            }
        }

        #region Regsitration

        /// <summary>
        /// Each native registration has its own try, so one failure does not skip the other.
        /// </summary>
        private void RegisterComDlls_()
        {
            try
            {
                DllRegisterAgentPolicyFormatter();
                tracer_.Info("Successfully registerd AgentPolicyFormatter");
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to register AgentPolicyFormatter");
            }

            try
            {
                DllRegisterMSXML4();
                tracer_.Info("Successfully registered MSXML4");
            }
            catch (Exception exc)
            {
                tracer_.Error(exc, "Failed to register MSXML4");
            }
        }

        #endregion // Regsitration

        /// <summary>
        /// Get the distinguished name of the local server's domain.
        /// </summary>
        /// <returns>A distinguished name</returns>
        private string GetDomainLdap_()
        {
            // Falls back to an LDAP path built from the full computer name when extracting the
            // domain's distinguished name throws.
            string serverDistinguishedName;
            try
            {
                serverDistinguishedName = LdapUtils.ExtractDomainLdap(EnvironmentUtils.GetFullComputerName());
                tracer_.Info("Server's domain LDAP is '{0}'", serverDistinguishedName);
            }
            catch (Exception exc)
            {
                string computerName = EnvironmentUtils.GetFullComputerName();
                serverDistinguishedName = LdapUtils.CreateLdapPathFromDomain(computerName);
                tracer_.Error(exc, "Failed to obtain domain distinguished name. Using the ldap '{0}' extracted from the domain DNS name", serverDistinguishedName);
            }

            return (serverDistinguishedName);
        }

        /// <summary>
        /// Created on first use and reused by the partitioning and translation updates.
        /// </summary>
        private IDomainManagerDataSource DBDomainDataSource_
        {
            get
            {
                if (domainDataSource_ == null)
                {
                    IDBManagerFactory dbManagerFactory = (IDBManagerFactory)ServerConfigurationUtils.GetPooledDBManagerFactory(tracer_.Clone("IDBManagerFactory")).Unwrap();
                    domainDataSource_ = new DBDomainManagerDataSource(dbManagerFactory, SubmitServerEvent, null);
                }
                return (domainDataSource_);
            }
        }

        #region DLL Imports

        #region Caltavex

        /// <summary>
        /// Both imports bind DllRegisterServer, the standard COM self-registration export, of their
        /// native DLL.
        /// </summary>
        [DllImport("agentPolicyFormatter.dll", EntryPoint = "DllRegisterServer")]
        public static extern void DllRegisterAgentPolicyFormatter();

        #region MSXML4

        [DllImport("msxml4", EntryPoint = "DllRegisterServer")]
        public static extern void DllRegisterMSXML4();

        #endregion // MSXML4

        #endregion // Caltavex

        #endregion DLL Imports

        /// <summary> 
        /// The main entry point for the process.
        /// </summary>
        [STAThread]
        public static void Main(string[] argv)
        {
            // Tracing and branding are set up before the local config is read. The same config
            // object goes to whichever instance is created.
            TracerFactory.Configure(ManagementServerConstants.ServerConfigurationFile, true);
            ServerConfigurationUtils.ConfigureAppBranding(TracerFactory.GetTracer(typeof(LocalService)), Assembly.GetExecutingAssembly());
            IConfiguration localServiceConfig = ServerConfigurationUtils.GetServerConfig("localService");

            // With -debug as the first argument, the service runs in the console: OnStart begins
            // initialization on its worker thread, Enter stops it, and the process exits with code
            // 1. Every other case hands the instance to ServiceBase.Run, which returns only after
            // the service stops.
            if (argv.Length > 0)
            {
                if (argv[0] == CMD_LINE_DEBUG)
                {
                    Console.Title = "Local Service (D)";
                    LocalService localService = new LocalService(localServiceConfig);

                    try
                    {
                        localService.OnStart(argv);
                        // Console tracing is enabled after OnStart has launched the worker thread.
                        TracerFactory.EnableConsoleTraces();
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine("LocalService initialization failed ({0})", exc.Message);
                        Console.WriteLine(exc.StackTrace);
                        Console.ReadLine();
                        Environment.Exit(1);
                    }

                    Console.WriteLine("\n*** LocalService running (hit Enter to terminate) ***");
                    Console.ReadLine();

                    Console.WriteLine("Terminating...");
                    try
                    {
                        localService.OnStop();
                        Console.WriteLine("Local Service was stopped properly");
                    }
                    catch (Exception exc)
                    {
                        Console.WriteLine("LocalService stop failed ({0})", exc.Message);
                        Console.WriteLine(exc.StackTrace);
                        Console.ReadLine();
                    }
                    TracerFactory.Shutdown();

                    Environment.Exit(1);
                }
                else
                {
                    System.ServiceProcess.ServiceBase.Run(new LocalService(localServiceConfig));
                    TracerFactory.Shutdown();
                }
            }
            else
            {
                System.ServiceProcess.ServiceBase.Run(new LocalService(localServiceConfig));
                TracerFactory.Shutdown();
            }
        }
        #endregion // Implementation
    }
}
