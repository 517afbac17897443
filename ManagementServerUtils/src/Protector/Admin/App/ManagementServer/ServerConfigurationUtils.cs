/*
 * Reads management server settings from the server XML configuration file, the DB info file and
 * database configuration tables, and builds the objects that depend on them: tracers, keep-alive
 * sponsors, DB managers and factories, DB-backed configurations, a cluster-aware task scheduler
 * and a file shadowing repository manager. Most simple settings come from the "common" section,
 * loaded lazily through _CommonConfig and cached in a static field until Refresh clears it. DB
 * connection details are read once from the DB info file and kept for the life of the process.
 * Many factory methods wrap their result in a SecuredObject, which callers Unwrap.
 * GetLicensedDatasourceConfig first stores the licensing info in a static field, then rebuilds the
 * datasource tree and drops datasources, columns and enumeration values whose required feature is
 * not enabled.
 */
namespace Caltavex.Protector.Admin.App.ManagementServer
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Diagnostics;
   using System.Drawing;
   using System.Globalization;
   using System.IO;
   using System.Reflection;
   using System.Resources;
   using System.Runtime.Remoting.Lifetime;
   using System.Text;
   using System.Xml;

   using Caltavex.Common;
   using Caltavex.Common.Events;
   using Caltavex.Common.Ipc;
   using Caltavex.Common.Queries;
   using Caltavex.Backend.Server;
   using Caltavex.Backend.Server.Cluster;
   using Caltavex.Backend.Server.Events;
   using Caltavex.Utils;
   using Caltavex.Utils.DB;
   using Caltavex.Utils.Remoting;
   using Caltavex.Utils.Config;
   using Caltavex.Utils.Broadcast;
   using Caltavex.Utils.Licensing;
   using Caltavex.Utils.Scheduler;
   using Caltavex.Utils.Resources;
   using Caltavex.Utils.Exceptions;
   using Caltavex.Utils.Trace;
   using Caltavex.Utils.WinOS;
   using Caltavex.Utils.Xml;

   /// <summary>
   /// Abstract and made only of static members, so it cannot be instantiated directly and acts as a
   /// holder of shared helpers and static caches.
   /// </summary>
   public abstract class ServerConfigurationUtils
   {
      #region fields

      /// <summary>
      /// Resource keys that SetAppFonts reads through LocalizationUtils. Each of the five sizes has
      /// a family, a size parsed as an invariant-culture float, and a bold flag parsed as a bool.
      /// </summary>
      public abstract class FontItems
      {
         public const String   TinyFontFamilyString   = "tinyFontFamily";
         public const String   TinyFontSizeFloat      = "tinyFontSize";
         public const String   TinyFontBoldBool       = "tinyFontBold";
          
         public const String   SmallFontFamilyString  = "smallFontFamily";
         public const String   SmallFontSizeFloat     = "smallFontSize";
         public const String   SmallFontBoldBool      = "smallFontBold";
          
         public const String   NormalFontFamilyString = "normalFontFamily";
         public const String   NormalFontSizeFloat    = "normalFontSize";
         public const String   NormalFontBoldBool     = "normalFontBold";
          
         public const String   LargeFontFamilyString  = "largeFontFamily";
         public const String   LargeFontSizeFloat     = "largeFontSize";
         public const String   LargeFontBoldBool      = "largeFontBold";

         public const String   HugeFontFamilyString   = "hugeFontFamily";
         public const String   HugeFontSizeFloat      = "hugeFontSize";
         public const String   HugeFontBoldBool       = "hugeFontBold";
      }

      // Cluster related Task Names
      private const String CLUSTER_NODES_TASK_NAME = "Cluster Nodes Maintenance";
      /// <summary>
      /// These task names are registered as local tasks on the cluster validator in
      /// CreateTasksScheduler.
      /// </summary>
      private const String CLUSTER_BROADCAST_SERVICE_TASK_NAME = "Cluster Broadcaster Service";
      private const String CLUSTER_TASKS_CLEANER_TASK_NAME = "Cluster Broadcaster Cleaner";

      /// <summary>
      /// Cached "common" section; null means not yet loaded. Filled by the _CommonConfig getter and
      /// reset by Refresh.
      /// </summary>
      private static IConfiguration _commonConfig;
      /// <summary>
      /// Set only by GetDBInfo on its first call. Refresh does not reset it, so the DB info file is
      /// read at most once per process.
      /// </summary>
      private static DBInfo _dbInfo;

      /// <summary>
      /// Set by GetLicensedDatasourceConfig and read by IsFeatureEnabled_. All the ApplyLicense_
      /// helpers depend on it being set first.
      /// </summary>
      private static ILicensingInfo licensingInfo_;

      #endregion

      #region properties

      /// <summary>
      /// Reads the item with no HasItem check, unlike the optional settings below, so the common
      /// section is expected to define it.
      /// </summary>
      public static string SupportedHostNamesPattern
      {
          get 
          {
              return (string) _CommonConfig["supportedHostNamesPattern"];
          }
      }

      /// <summary>
      /// Optional item: returns null when the common section does not define it.
      /// </summary>
      public static string AlternativeServerIP
      {
          get
          {
              if(!_CommonConfig.HasItem("alternativeServerIP"))
                  return null;
              return (string)_CommonConfig["alternativeServerIP"];
          }
      }
      /// <summary>
      /// The stored value is unboxed directly to bool, so it must hold a boolean.
      /// </summary>
      public static bool UseShortHostNames
      {
          get
          {
              return (bool)_CommonConfig["useShortHostNames"];
          }
      }

      /// <summary>
      /// Gets a value indicating whether ignore prior PS2 key loggers ARD
      /// </summary>
      /// <value><c>true</c> if ignore ps2 key loggers; otherwise, <c>false</c>.</value>
      public static bool IgnorePS2KeyLoggers
      {
          get
          {
              // Reads the lazy property once into a local, so the HasItem check and the read use
              // the same instance even if Refresh runs in between. A missing item means false.
              IConfiguration _commongConfig = _CommonConfig;

              if (!_commongConfig.HasItem("ignorePS2KeyLoggers"))
                  return false;

              return (bool)_commongConfig["ignorePS2KeyLoggers"];
          }
      }

      public static TimeSpan LdapQueryTimeLimit
      {
          // The boxed value is unboxed as a double, so the configuration must hold a double; a
          // boxed int would throw InvalidCastException. For example, 30.0 gives a 30-second limit.
          get { return TimeSpan.FromSeconds((double) _CommonConfig["LdapQueryTimeLimitInSeconds"]); }
      }

      /// <summary>
      /// An explicitly configured domain controller. If configured, operations that rely on being run on domain
      /// machine, will instead run under the assumption that the configured machine is a domain
      /// controller of the required domain.
      /// </summary>
      public static string DomainControllerHostName
      {
         get
         {
            // Same single-read pattern as IgnorePS2KeyLoggers; a missing item gives null, which
            // means no domain controller is configured.
            IConfiguration _commongConfig = _CommonConfig;

            if (!_commongConfig.HasItem("domainControllerHostName"))
               return null;

            return (string)_commongConfig["domainControllerHostName"];
         }
      }

      public static int EventExeActionTimeout
      {
         get { return (int) _CommonConfig["eventExeActionTimeout"]; }
      }
      #endregion

      #region constructors
      #endregion

      #region service framework initialization and configuration methods

      /// <summary>
      /// Creates an asynchronous rolling file tracer and returns it.
      /// </summary>
      public static Tracer GetAsyncRollingFileTracer(IConfiguration config)
      {
         // config is whichever section the caller passes, not necessarily the common one.
         // traceLevel is set on the returned tracer, while synchedTraceLevel goes to the factory.
         TraceLevels traceLevel       = (TraceLevels)config["traceLevel"];
         TraceLevels syncedTraceLevel = (TraceLevels)config["synchedTraceLevel"];
         String      traceFilePrefix  = (String)config["traceFilePrefix"];
         int         traceFileCount   = (int)config["traceFileCount"];
         int         traceFileMaxSize = (int)config["traceFileMaxSize"];

         // Trace files are written under TraceLogsDirectory, using the configured prefix, file
         // count and maximum size.
         Tracer result = TracerFactory.GetAsyncRollingFileTracer(
            String.Empty, ManagementServerConstants.TraceLogsDirectory, traceFilePrefix, traceFileCount,
            traceFileMaxSize, syncedTraceLevel);
         result.TraceLevel = traceLevel;
         return result;
      }

      /// <summary>
      /// Creates an asynchronous Windows Event Log tracer and returns it.
      /// </summary>
      public static Tracer GetAsyncEventLogTracer(IConfiguration config)
      {
         // Uses the same two level keys as the rolling file tracer, plus the event log name and
         // source name.
         TraceLevels traceLevel       = (TraceLevels)config["traceLevel"];
         TraceLevels syncedTraceLevel = (TraceLevels)config["synchedTraceLevel"];
         String      traceLogName     = (String)config["traceLogName"];
         String      traceSourceName  = (String)config["traceSourceName"];
         
         Tracer result = TracerFactory.GetAsyncEventLogTracer(
            String.Empty, traceLogName, traceSourceName, syncedTraceLevel);
         result.TraceLevel = traceLevel;
         return result;
      }

      /// <summary>
      /// Creates a standard-settings KeepAliveSponsor and returns it.
      /// </summary>
      public static KeepAliveSponsor GetKeepAliveSponsor(
         Tracer tracer, IConfiguration config)
      {
         // Both settings are whole minutes read as ints. For example, 10 and 5 give a 10-minute
         // timeout and a 5-minute renewal.
         TimeSpan keepAliveTimeout = TimeSpan.FromMinutes((int)config["keepAliveTimeout"]);
         TimeSpan keepAliveRenewal = TimeSpan.FromMinutes((int)config["keepAliveRenewal"]);

         return new KeepAliveSponsor(tracer, keepAliveTimeout, keepAliveRenewal);
      }

      public static SecuredObject GetPooledDBManagerFactory(Tracer tracer)
      {
         int minPoolSize, maxPoolSize;
         // GetDBInfo fills the cached _dbInfo, which is the object passed to the provider below;
         // the local dbInfo refers to the same instance. The pool sizes come from the common
         // section.
         DBInfo dbInfo = GetDBInfo(out minPoolSize, out maxPoolSize);
         IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, _dbInfo,
                                                                  minPoolSize, maxPoolSize);
         PooledDBManagerFactory managerFactory = new PooledDBManagerFactory(dbProvider);
         managerFactory.Tracer = tracer;

         // Each call builds a new provider and factory. Callers reach the factory through Unwrap.
         return new SecuredObject(managerFactory, true, false);
      }

      /// <summary>
      /// Uses a null tracer, so nothing from the provider or the factory is logged.
      /// </summary>
      public static SecuredObject GetPooledDBManagerFactory()
      {
         return GetPooledDBManagerFactory(TracerFactory.GetNullTracer());
      }

      /// <summary>
      /// Creates a DBManager and returns it.
      /// </summary>
      public static SecuredObject GetDBManager()
      {
         return GetDBManager(TracerFactory.GetNullTracer());
      }

      public static SecuredObject GetDBManager(Tracer tracer)
      {
         // Unlike the pooled-factory overload, this one rejects a null tracer before touching any
         // configuration.
         if (tracer == null)
            throw new ArgumentNullException("tracer");

         int minPoolSize, maxPoolSize;
         DBInfo dbInfo = GetDBInfo(out minPoolSize, out maxPoolSize);
         IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, _dbInfo,
                                                                  minPoolSize, maxPoolSize);
         // Each call creates a new provider and DBManager. Only the DB info behind them is shared
         // between calls.
         DBManager dbManager = new DBManager(dbProvider, tracer);

         return new SecuredObject(dbManager, true, false);
      }

      public static DBInfo GetDBInfo()
      {
         // Lazy cache. Later calls return the same DBInfo and do not reread
         // ManagementServerConstants.DBInfoFile.
         if (_dbInfo == null)
         {
            XmlDocument dbInfoDoc = new XmlDocument();

            dbInfoDoc.Load(ManagementServerConstants.DBInfoFile);

            _dbInfo = new DBInfo(dbInfoDoc.DocumentElement);
         }

         return _dbInfo;
      }

      /// <summary>Gets a DBInfo object for testing purposes.</summary>
      public static DBInfo GetTestingDBInfo()
      {
         // Always rereads the test file and never touches the cached _dbInfo.
         XmlDocument dbInfoDoc = new XmlDocument();

         dbInfoDoc.Load(ManagementServerConstants.DBInfoTestFile);

         return new DBInfo(dbInfoDoc.DocumentElement);
      }

      public static DBInfo GetDBInfo(out int minPoolSize, out int maxPoolSize)
      {
         // Pool sizes come from the common section, while the connection details come from the
         // separate DB info file.
         minPoolSize = (int) _CommonConfig["dbConnectionPoolMinSize"];
         maxPoolSize = (int) _CommonConfig["dbConnectionPoolMaxSize"];

         return GetDBInfo();
      }


      /// <summary>
      /// Returns the specified Configuration object from the management server's main configuration file.
      /// </summary>
      public static IConfiguration GetServerConfig(string configName)
      {
         // Returns a new read-only view of the named section on every call. Only the "common"
         // section is cached, through _CommonConfig.
         return new ReadOnlyXmlFileBasedConfiguration(
            ManagementServerConstants.ServerConfigurationFile, configName);
      }

      public static DataSourceConfig GetDatasourceConfig()
      {
         // Rereads the datasource configuration file on every call; nothing is cached.
         XmlDocument datasourceConfigDocument = XmlUtils.Load(ManagementServerConstants.DatasourceConfigurationFile, false);

         return new DataSourceConfig(datasourceConfigDocument.DocumentElement);
      }

      public static DataSourceConfig GetLicensedDatasourceConfig(ILicensingInfo licensingInfo)
      {
         // Overwrites the static licensing info used by all later feature checks, so the most
         // recent caller's licensing applies.
         licensingInfo_ = licensingInfo;
         return ApplyLicense_(GetDatasourceConfig());
      }

      /// <summary>
      /// Returns the specified database Configuration object
      /// </summary>
      public static SecuredObject GetDBConfiguration(
         Tracer               tracer,
         DBManager            dbManager,
         String               tableName,
         IMessageBroadcaster  configUpdateMessageBroadcaster)
      {
         // Dispatches on the exact, case-sensitive table name. The scheduled tasks state and
         // scheduled reports helpers return a bare IConfiguration, so those branches wrap it to
         // match the other three.
         if (tableName == "serverconfig")
         {
            return GetDBServerConfiguration(tracer, dbManager, configUpdateMessageBroadcaster);
         }
         else if (tableName == "policyconfig")
         {
            return GetPolicyConfiguration(tracer, dbManager, configUpdateMessageBroadcaster);
         }
         else if (tableName == "dbadmin")
         {
            return GetDBAdminConfiguration(tracer, dbManager, configUpdateMessageBroadcaster);
         }
         else if (tableName == "scheduledtasksstate")
         {
            return new SecuredObject(
               GetScheduledTasksStateConfiguration(tracer, dbManager, configUpdateMessageBroadcaster),
               true, false);
         }
         else if (tableName == "scheduledreports")
         {
            return new SecuredObject(
               GetScheduledReportsConfiguration(tracer, dbManager, configUpdateMessageBroadcaster),
               true, false);
         }
         else
         {
            // Any other name throws. The table name is also passed as the exception's
            // parameter-name argument.
            throw new ArgumentException(
               String.Format("Unknown configuration table name: '{0}'", tableName), tableName);
         }
      }

      /// <summary>
      /// Returns the specified database Configuration object
      /// </summary>
      public static SecuredObject GetDBServerConfiguration(
         Tracer               tracer,
         DBManager            dbManager,
         IMessageBroadcaster  configUpdateMessageBroadcaster)
      {
         // The secret is the UTF-16 bytes of the DB password. For example, "ab" becomes the four
         // bytes 61 00 62 00.
         return GetDBServerConfiguration(tracer, dbManager, configUpdateMessageBroadcaster,
                                         Encoding.Unicode.GetBytes(GetDBInfo().Password));
      }

      /// <summary>
      /// Returns the specified database Configuration object
      /// </summary>
      public static SecuredObject GetDBServerConfiguration(
         Tracer               tracer,
         DBManager            dbManager,
         IMessageBroadcaster  configUpdateMessageBroadcaster,
         Byte                 []secret)
      {
         // Backed by the "serverconfig" table. The broadcaster is given "dbConfigUpdated" as its
         // update message name.
         IConfiguration dbConfig = new 
            ReadWriteDBConfiguration(
               tracer, dbManager, "serverconfig",
               configUpdateMessageBroadcaster, "dbConfigUpdated");
      
         // These item names, joined with "|", form the encrypted-items argument of
         // EncryptingConfiguration. A new secret item stored in serverconfig has to be added to
         // this list.
         string encryptedItems = TextUtils.ConcatStrings("|",
            "directoryProviderConfig", "domainUserDomain", "domainUserName", "domainUserPassword", 
            "eventsRsaConfig", "policyRsaConfig", "policySymKey", "storageInitVector256",
            "storageInitVector", "storageSymKey256", "storageSymKey", "AuthenticationMachineMasterKey", "AuthenticationUserMasterKey", "AuthenticationSymKey", "secretsExchangeSymKey");
            
         // Callers only ever get the encrypting wrapper, never the raw DB configuration, so every
         // read and write goes through it.
         IConfiguration encryptingConfig =
            new EncryptingConfiguration(
               dbConfig, secret, encryptedItems);

         return new SecuredObject(encryptingConfig, true, false);
      }

      /// <summary>
      /// Returns the policy configuration object.
      /// </summary>
      public static SecuredObject GetPolicyConfiguration(
         Tracer               tracer,
         DBManager            dbManager,
         IMessageBroadcaster  configUpdateMessageBroadcaster)
      {
         // Backed by the "policyconfig" table with the "policyConfigUpdated" message name. Unlike
         // the server configuration, it has no encryption layer.
         return new SecuredObject(new 
            ReadWriteDBConfiguration(tracer, dbManager,
                                     "policyconfig",
                                     configUpdateMessageBroadcaster,
                                     "policyConfigUpdated"),
            true, false);
      }

      /// <summary>
      /// Returns the DB Admin configuration object
      /// </summary>
      public static SecuredObject GetDBAdminConfiguration(
         Tracer               tracer,
         DBManager            dbManager,
         IMessageBroadcaster  configUpdateMessageBroadcaster)
      {
         // Backed by the "dbadmin" table with the "dbAdminConfigUpdated" message name.
         return new SecuredObject(new 
            ReadWriteDBConfiguration(tracer, dbManager,
                                     "dbadmin",
                                     configUpdateMessageBroadcaster,
                                     "dbAdminConfigUpdated"),
            true, false);
      }
      
      /// <summary>
      /// Returns the scheduled tasks state configuration
      /// </summary>
      public static IConfiguration GetScheduledTasksStateConfiguration( 
         Tracer               tracer,
         DBManager            dbManager,
         IMessageBroadcaster  configUpdateMessageBroadcaster)
      {
         // Returned without a SecuredObject wrapper. GetDBConfiguration wraps it, and
         // _DBConfigTasksStateManager uses it directly.
         IConfiguration result = new ReadWriteDBConfiguration(
            tracer, dbManager, "scheduledtasksstate",
            configUpdateMessageBroadcaster, "scheduledTasksStateConfigUpdated");

         return result;
      }

      /// <summary>
      /// Returns the scheduled reports configuration object
      /// </summary>
      public static IConfiguration GetScheduledReportsConfiguration(
         Tracer               tracer,
         DBManager            dbManager,
         IMessageBroadcaster  configUpdateMessageBroadcaster)
      {
         // Also returned unwrapped; GetDBConfiguration adds the SecuredObject wrapper for the
         // "scheduledreports" name.
         IConfiguration result = new ReadWriteDBConfiguration(tracer, dbManager,
            "scheduledreports",
            configUpdateMessageBroadcaster, "scheduledReportsConfigUpdated");

         return result;
      }

      /// <summary>
      /// Returns an offline-used main server configuration.
      /// </summary>
      public static SecuredObject GetOfflineDBServerConfiguration(Tracer tracer, DBManager dbManager)
      {
         // First - get the online DB configuration
         IConfiguration onlineConfiguration =
            (IConfiguration)((SecuredObject)GetDBServerConfiguration(tracer, dbManager, null)).Unwrap();

         // Now - create an offline copy and dispose of the online object
         IConfiguration offlineConfiguration = new ReadWriteMemoryConfiguration(onlineConfiguration);
         ((IDisposable)onlineConfiguration).Dispose();

         // Only the memory configuration escapes this method. The DB-backed object it was built
         // from had a null broadcaster and has already been disposed.
         return new SecuredObject(offlineConfiguration, true, false);
      }

      /// <summary>
      /// Returns an XmlDocument object to be used for editing the entire server configuration text file.
      /// </summary>
      public static XmlDocument GetServerConfigXml()
      {
         // Loads the whole server configuration file on every call. Edits to the returned document
         // do not affect the file until the caller saves them.
         XmlDocument result = new XmlDocument();
         result.Load(ManagementServerConstants.ServerConfigurationFile);

         return result;
      }

      public static XmlElement GetServerComponentConfigXml(string configName)
      {
         XmlDocument configXml = GetServerConfigXml();

         // Picks the first "configuration" child of the root whose "name" value equals configName.
         return XmlUtils.GetFirstMatchingChildXmlElement(
            configXml.DocumentElement, "configuration", "name", configName, true);
      }

      public static XmlElement GetEventProcessorConfig(string configName)
      {
         // Navigates from the named configuration element to its "eventProcessors" child.
         XmlElement configElement = GetServerComponentConfigXml(configName);

         return XmlUtils.GetFirstMatchingChildXmlElement(configElement, "eventProcessors", true);
      }

      public static XmlElement GetInternalIdProcessorConfig(string configName)
      {
         // Navigates from the named configuration element to its "internalIdProcessors" child.
         XmlElement configElement = GetServerComponentConfigXml(configName);

         return XmlUtils.GetFirstMatchingChildXmlElement(
            configElement, "internalIdProcessors", true);
      }

      /// <summary>
      /// Returns a TasksScheduler object initialized to a specific server configuration.
      /// </summary>
      public static TasksScheduler CreateTasksScheduler(string configName, Tracer tracer,
         IDictionary tasksConfig, IMessageBroadcaster configUpdatedMessageBroadcaster)
      {
         // The schedule comes from the "scheduledTasks" child of the named configuration.
         XmlElement configElement = _GetTasksSchedulerConfig(configName);

         TasksScheduler result = new TasksScheduler(tracer, configElement, tasksConfig);
         // Task run state is saved in the "scheduledtasksstate" table. The state manager opens its
         // own DBManager for this.
         result.TasksStateManager = new _DBConfigTasksStateManager(tracer, configUpdatedMessageBroadcaster);

         // Add cluster task execution validator
         String    serverName      = ClusterUtils.ServerName;
         // A separate pooled factory, created here, backs the task assignment lookups,
         // independently of the state manager's DBManager.
         IDBManagerFactory dbManagerFactory = (IDBManagerFactory) GetPooledDBManagerFactory().Unwrap();
         IScheduledTasksDataSource taskAssignments = 
            new ScheduledTasksDataSource(tracer.Clone(typeof(ScheduledTasksDataSource)), dbManagerFactory);
         // The validator checks assignments of type "Tasks" for this server's cluster name.
         ClusterExecutionValidator validator = new ClusterExecutionValidator(taskAssignments, 
                                                                             serverName,
                                                                             "Tasks", // taskType
                                                                             tracer);
         // Exclude this server's cluster tasks from being considered by other nodes
         validator.AddLocalTask(CLUSTER_BROADCAST_SERVICE_TASK_NAME);
         validator.AddLocalTask(CLUSTER_NODES_TASK_NAME);
         validator.AddLocalTask(CLUSTER_TASKS_CLEANER_TASK_NAME);
         // With the three cluster maintenance tasks marked local, they are not subject to cluster
         // assignment, so they run on every node.
         result.TaskExecutionValidator = validator;

         return result;
      }



      /// <summary>
      /// Gets the Web site and Web applications names used on the server.
      /// </summary>
      public static void GetWebAppInfo(
         out String  webSiteName,
         out String  wsWebSiteName,
         out String  webAppName,
         out String  wsWebAppName)
      {
         // These three items are read without a check, so the common section must define them.
         webSiteName   = (String)_CommonConfig["webSiteName"];
         webAppName    = (String)_CommonConfig["webAppName"];
         wsWebAppName  = (String)_CommonConfig["wsWebAppName"];

         // Retrieve wsWebSiteName if exists, otherwise use webSiteName
         if (_CommonConfig.HasItem("wsWebSiteName"))
            wsWebSiteName = (String)_CommonConfig["wsWebSiteName"];
         else
            wsWebSiteName = webSiteName;
      }

      public static string GetDatabaseInstallationPath()
      {
         string dataBaseDirPath = null;
         // Database\Data  is in the Backend directory on the database server (also if it is actually on another 
         // machine, pointed to be the "databaseInstallationPath" record in common.config.xml
         string installationPath = ManagementServerConstants.BinDirectory + @"\..";

         // A rooted path goes through mapped-drive-to-UNC conversion. A relative path is appended
         // to BinDirectory plus "\..". For example, Bin "C:\P\Bin" and "Database" give
         // "C:\P\Bin\..\Database", left unnormalized.
         string configuredPath = (string)_CommonConfig["databaseInstallationPath"];
         // Path.IsPathRooted is also true for a path like "\db" that has no drive letter, so such
         // a value takes the conversion branch.
         if(Path.IsPathRooted(configuredPath)) // full path is given
         {
            // it is possible that the database installation path is attribute >mapped drive< to >letter<drive
            dataBaseDirPath = WinEnvUtils.GetUncOfMappedDrivePath(configuredPath);            
         }
         else
         {
            dataBaseDirPath = string.Format("{0}{1}{2}", installationPath, Path.DirectorySeparatorChar, configuredPath);
         }
         return dataBaseDirPath;
      }

      public static string GetDatabaseDataPath()
      {
         // Appends DatabaseDataFolder to the installation path with the platform separator.
         return string.Format("{0}{1}{2}", GetDatabaseInstallationPath(), Path.DirectorySeparatorChar,
            ManagementServerConstants.DatabaseDataFolder);
      }

      public static string GetDatabaseBinPath()
      {
         // Appends DatabaseBinFolder to the installation path, the same way as the data path.
         return string.Format("{0}{1}{2}", GetDatabaseInstallationPath(), 
            Path.DirectorySeparatorChar, ManagementServerConstants.DatabaseBinFolder);
      }

      /// <summary>
      /// Gets the required Database Disk Free Space Limit
      /// </summary>
      public static int GetDBFreeDiskSpaceLimit()
      {
         return (int) _CommonConfig["dbFreeDiskSpaceLimitMB"];
      }

      public static String GetAvailableCulturesString()
      {
         // Returned as stored; splitting or validating the culture list is left to callers.
         return (string) _CommonConfig["availableCultures"];
      }

      public static void ConfigureLocalizationUtils(Tracer tracer, Assembly resourceAssembly)
      {
         // Trim makes a whitespace-only value count as empty, which selects the assembly branch.
         // Only one of ResourceDirectory and ResourceAssembly is set per call.
         String resourcesDirectory = ((String) _CommonConfig["resourcesDirectory"]).Trim();
         if (resourcesDirectory.Length > 0)
         {
            tracer.Info("Configuring LocalizationUtils to search resources in resource folder '{0}'", resourcesDirectory);
            LocalizationUtils.ResourceDirectory = resourcesDirectory;
         }
         else
         {
            tracer.Info("Configuring LocalizationUtils to search resources in resource assembly '{0}'",
               resourceAssembly.FullName);
            LocalizationUtils.ResourceAssembly = resourceAssembly;
         }
      }

      public static void ConfigureAppBranding(Tracer tracer, Assembly brandAssembly)
      {
         // Same rule as ConfigureLocalizationUtils, applied to BrandingUtils and using the same
         // "resourcesDirectory" item, so both follow one setting.
         String resourcesDirectory = ((String) _CommonConfig["resourcesDirectory"]).Trim();
         if (resourcesDirectory.Length > 0)
         {
            tracer.Info("Configuring BrandingUtils to search resources in resource folder '{0}'", resourcesDirectory);
            BrandingUtils.BrandDirectory = resourcesDirectory;
         }
         else
         {
            tracer.Info("Configuring BrandingUtils to search resources in resource assembly '{0}'",
               brandAssembly.FullName);
            BrandingUtils.BrandAssembly = brandAssembly;
         }
      }

      public static void SetAppFonts(ResourceManager mrg, Tracer tracer)
      {
         // Parses five fonts in a fixed order and applies them all at once. Any failure, such as a
         // missing key, a bad number or a bad bool, jumps to the catch, so none of the five is
         // applied.
         tracer.Info("Setting application font");

         // Parse configuration items
         try
         {
            String fontFamily     = LocalizationUtils.GetString(mrg, FontItems.TinyFontFamilyString);
            // Sizes are parsed with the invariant culture, so "8.25" reads as 8.25 even under a
            // culture that uses a comma as its decimal separator.
            float  fontSize       = float.Parse(LocalizationUtils.GetString(mrg, FontItems.TinyFontSizeFloat), 
                                                CultureInfo.InvariantCulture.NumberFormat); 
            // bool.Parse accepts "True" or "false" in any letter case, but rejects values such as
            // "1" or "yes".
            bool   isFontBold     = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.TinyFontBoldBool));
            Font tinyFont         = _CreateFont(fontFamily, fontSize, isFontBold);
             
            fontFamily            = LocalizationUtils.GetString(mrg, FontItems.SmallFontFamilyString);
            fontSize              = float.Parse(LocalizationUtils.GetString(mrg, FontItems.SmallFontSizeFloat), 
                                                CultureInfo.InvariantCulture.NumberFormat); 
            isFontBold            = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.SmallFontBoldBool));
            Font smallFont        = _CreateFont(fontFamily, fontSize, isFontBold);
             
            fontFamily            = LocalizationUtils.GetString(mrg, FontItems.NormalFontFamilyString);
            fontSize              = float.Parse(LocalizationUtils.GetString(mrg, FontItems.NormalFontSizeFloat), 
                                                CultureInfo.InvariantCulture.NumberFormat); 
            isFontBold            = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.NormalFontBoldBool));
            Font normalFont   = _CreateFont(fontFamily, fontSize, isFontBold);
             
            fontFamily            = LocalizationUtils.GetString(mrg, FontItems.LargeFontFamilyString);
            fontSize              = float.Parse(LocalizationUtils.GetString(mrg, FontItems.LargeFontSizeFloat), 
                                                CultureInfo.InvariantCulture.NumberFormat); 
            isFontBold            = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.LargeFontBoldBool));
            Font largeFont        = _CreateFont(fontFamily, fontSize, isFontBold);
             
            fontFamily            = LocalizationUtils.GetString(mrg, FontItems.HugeFontFamilyString);
            fontSize              = float.Parse(LocalizationUtils.GetString(mrg, FontItems.HugeFontSizeFloat), 
                                                CultureInfo.InvariantCulture.NumberFormat); 
            isFontBold            = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.HugeFontBoldBool));
            Font hugeFont         = _CreateFont(fontFamily, fontSize, isFontBold);

            // Set application fonts
            LocalizationUtils.SetFonts(tinyFont, smallFont, normalFont, largeFont, hugeFont);
         }
         catch(Exception exc)
         {
            // The exception is only logged as a warning. The method returns normally, and
            // LocalizationUtils keeps whatever fonts it already had.
            tracer.Warning(exc, "Exception caught while parsing font information. Using defaults");
         }
      }

      public static FileShadowingRepositoryManager GetFileRepositoryManager(Tracer tracer)
      {
         if(tracer == null)
            throw new ArgumentNullException("tracer");
         // The repository manager gets its own new DBManager, which it does not share with other
         // callers.
         DBManager dbManager = (DBManager)((SecuredObject)GetDBManager(tracer)).Unwrap();
         int nodeID;
         // The node ID lookup uses a short-lived data source that the using block disposes. Here 0
         // is passed where GetClusterNodeDataSource passes the configured inactivity minutes.
         using(ClusterNodeDataSource clusterNodeDataSource =
            new ClusterNodeDataSource(tracer, (IDBManagerFactory)((SecuredObject) GetPooledDBManagerFactory()).Unwrap(), 0))
         {
            nodeID = clusterNodeDataSource.GetNodeID(ClusterUtils.ServerName);
         }
         // Builds "00.<node ID hex>.<process ID hex>". For example, node 10 in process 4660 gives
         // "00.A.1234".
         string idStringCore = String.Format("{0}.{1}.{2}", "00",
                                             nodeID.ToString("X"), Process.GetCurrentProcess().Id.ToString("X"));
         // The four settings from the "fileShadowing" section are cast directly, so each must
         // exist with the matching type.
         IConfiguration serverConfig = GetServerConfig("fileShadowing");
         FileShadowingRepositoryManager managerInstance =
            new FileShadowingRepositoryManager(tracer, dbManager, idStringCore,
                                               (TimeUnits)serverConfig["depthResolution"],
                                               (int)serverConfig["lowFreeSpaceUnitRemovalCount"],
                                               (int)serverConfig["maxPathLength"],
                                               (int)serverConfig["maxReadBufferInBytes"]);
         return managerInstance;
      }

      /// <summary>
      /// Shared lock that serializes InitilizeRepositoryManager calls across threads.
      /// </summary>
      private static object _initLock = new object();
      public static void InitilizeRepositoryManager(Tracer tracer,
         FileShadowingRepositoryManager manager,
         IConfiguration dbConfig)
      {
         if (tracer == null)
            throw new ArgumentNullException("tracer");

         lock(_initLock)
         {
            // dbConfig must provide domainUserName, domainUserDomain, domainUserPassword and
            // fileShadowingConfigXml. For example, "svc" and "corp" give "svc@corp".
            string domainUserName =
               String.Format("{0}@{1}", dbConfig["domainUserName"], dbConfig["domainUserDomain"]);
            string domainUserPassword = dbConfig["domainUserPassword"].ToString();
            string fileShadowingConfigXml = dbConfig["fileShadowingConfigXml"].ToString();

            manager.Init(new FileShadowingConfiguration(fileShadowingConfigXml), domainUserName, domainUserPassword);
         }
      }
      
      public static ClusterNodeDataSource GetClusterNodeDataSource(Tracer tracer, IDBManagerFactory dbManagerFactory)
      {
         IConfiguration serverConfig = GetServerConfig("localService");
         // Convert.ToUInt32 accepts a boxed number or a numeric string. A negative value throws
         // OverflowException.
         ClusterNodeDataSource result = new ClusterNodeDataSource(tracer.Clone(typeof(ClusterNodeDataSource).Name),
            dbManagerFactory,            
            (uint)Convert.ToUInt32(serverConfig["clusterNodeInactiveMinutes"]));

         return result;
      }
      /// <summary>
      /// Only the common section is dropped; it is reread on the next property access. The cached
      /// DB info and the licensing info are kept.
      /// </summary>
      public static void Refresh()
      {
         _commonConfig = null;
      }

      #endregion

      #region private properties

      private static IConfiguration _CommonConfig
      {
         get
         {
            // Loads the "common" section on first use. Any failure is rethrown as
            // SOperationAbortedException with the missing-config error. The field stays null, so
            // the next access tries again.
            if(_commonConfig == null)
            {
               try
               {
                  _commonConfig = ServerConfigurationUtils.GetServerConfig("common");
               }
               catch(Exception e)
               {
                  throw SOperationAbortedException.FromException(e, Errors.AppBase_ConfigFileMissing);
               }
            }
            
            return _commonConfig;
         }
      }

      #endregion

      #region private methods

      /// <summary>
      /// Returns the "scheduledTasks" child of the named configuration element, which
      /// CreateTasksScheduler passes to TasksScheduler.
      /// </summary>
      private static XmlElement _GetTasksSchedulerConfig(string configName)
      {
         XmlElement configElement = GetServerComponentConfigXml(configName);

         return XmlUtils.GetFirstMatchingChildXmlElement(
            configElement, "scheduledTasks", true);
      }

      // Parses a font object construction information
      private static Font _CreateFont(String family, float size, bool bold)
      {
         // Only bold or regular styles can be produced; any other style is out of reach of the
         // configuration.
         return new Font(family, size, bold ? FontStyle.Bold : FontStyle.Regular);
      }

      /// <summary>
      /// Internal class for reading/writing Tasks schedule state from/to database as configuration.
      /// </summary>
      private class _DBConfigTasksStateManager : TasksScheduler.ITasksStateManager, IDisposable
      {
         /// <summary>
         /// Each instance opens a DBManager and keeps the scheduled tasks state configuration built
         /// on it for its whole lifetime.
         /// </summary>
         public _DBConfigTasksStateManager(Tracer tracer, IMessageBroadcaster configUpdatedMessageBroadcaster)
         {
            DBManager dbManager = (DBManager) ((SecuredObject) ServerConfigurationUtils.GetDBManager(tracer)).Unwrap();
            _store = GetScheduledTasksStateConfiguration(tracer, dbManager, configUpdatedMessageBroadcaster);
         }

         #region IDisposable Members
         
         /// <summary>
         /// Disposes the state store and swallows any exception it throws.
         /// </summary>
         public void Dispose()
         {
            try
            {
               ((IDisposable)_store).Dispose();
            }
            catch
            {}
         }

         #endregion

         #region ITasksStateManager Members

         /// <summary>
         /// Writes under the store's modification lock. The finally block releases the lock even
         /// when the indexer setter throws.
         /// </summary>
         public void Write(String taskName, object value)
         {
            // Prevent concurrent modifications
            _store.AcquireModificationLock();
            try
            {
               _store[taskName] = value;
            }
            finally
            {
               _store.ReleaseModificationLock();
            }
         }

         /// <summary>
         /// Returns null for a task with no stored state, so a null result also covers tasks that
         /// have never run. Reads take no lock.
         /// </summary>
         public object Read(String taskName)
         {
            object result = null;

            if (_store.HasItem(taskName))
               result = _store[taskName];

            return result;
         }

         #endregion

         private IConfiguration _store;
      }

      /// <summary>
      /// args[0] must be a Tracer. Returns true with the local service broadcaster, or false with a
      /// null result after logging a warning.
      /// </summary>
      private static bool _RetryObtainingMessageBroadcaster(out object result,
         params object[] args)
      {
         Tracer tracer = (Tracer) args[0];
         try
         {
            result = ((SecuredObject) ServerRemotingUtils.GetLocalServicePublisher(tracer).MessageBroadcaster).Unwrap();
            return true;
         }
         catch(Exception e)
         {
            tracer.Warning(e, "Failed to obtain message broadcaster");
            result = null;
            return false;
         }
      }

      /// <summary>
      /// Keeps only datasources whose required feature is enabled and filters each one's columns.
      /// Results are keyed by datasource type, so a later datasource with the same type replaces an
      /// earlier one.
      /// </summary>
      private static DataSourceConfig ApplyLicense_(DataSourceConfig dsConfig)
      {
         IDictionary<DataSource.Types, DataSource> dataSources = new Dictionary<DataSource.Types, DataSource>();

         foreach (DataSource dataSource in dsConfig)
            if (IsFeatureEnabled_(dataSource.RequiredFeature))
               dataSources[dataSource.Type] = ApplyLicense_(dataSource);

         return new DataSourceConfig(dataSources);
      }

      /// <summary>
      /// Columns are keyed by name, so a duplicate name keeps the last column. All other datasource
      /// properties are carried over unchanged.
      /// </summary>
      private static DataSource ApplyLicense_(DataSource dataSource)
      {
         IDictionary<string, DataSourceColumn> columns = new Dictionary<string, DataSourceColumn>();

         foreach (DataSourceColumn column in dataSource)
            if (IsFeatureEnabled_(column.RequiredFeature))
               columns[column.Name] = ApplyLicense_(column);

         return new DataSource(dataSource.Type, dataSource.ReadTable, dataSource.WriteTable, dataSource.RequiredFeature,
                              dataSource.Index, columns, dataSource.Visible);
      }

      private static DataSourceColumn ApplyLicense_(DataSourceColumn column)
      {
         IQueryFilter filter = null;
         // The column's type is resolved even when there is no filter; it is used to parse
         // enumeration values as that enum type.
         Type         filterType = ReflectionUtils.GetType(column.TypeName, column.Assembly);

         if (column.HasFilter)
            filter = ApplyLicense_(column.Filter, filterType);

         return new DataSourceColumn(column.Name, column.TypeName, column.Assembly, column.Label, column.RequiredFeature,
                                     column.Metadata, column.PrimaryKey, column.Visible, filter);
      }

      private static IQueryFilter ApplyLicense_(IQueryFilter filter, Type type)
      {
         // Checks the exact type, so subclasses of EnumerationFilter and all other filters are
         // returned untouched.
         if (filter.GetType() != typeof(EnumerationFilter))
            return filter;

         EnumerationFilter enumerationFilter = filter as EnumerationFilter;

         // Modifies the existing filter object in place, so the lists in the unfiltered
         // configuration's filter are replaced as well.
         enumerationFilter.Include = ApplyLicense_(enumerationFilter.Include, type);
         enumerationFilter.Exclude = ApplyLicense_(enumerationFilter.Exclude, type);
         enumerationFilter.Values  = ApplyLicense_(enumerationFilter.Values, type);

         return enumerationFilter;
      }

      /// <summary>
      /// A null collection stays null. Each long is parsed as a member of the enum type. Values
      /// with no LicensingAttribute are kept; values whose attribute feature is disabled are
      /// dropped.
      /// </summary>
      private static ICollection<long> ApplyLicense_(ICollection<long> values, Type type)
      {
         if (values == null)
            return null;

         ICollection<long> enabledValues = new List<long>();

         foreach (long value in values)
         {
            // Enum.Parse is given the decimal string, so 3 maps to whichever member has the value
            // 3.
            Enum                                            enumValue = (Enum)Enum.Parse(type, value.ToString());
            Caltavex.Common.LicensingAttribute         featureAttribute;

            if (ReflectionUtils.IsAttributeDefined(enumValue, typeof (Caltavex.Common.LicensingAttribute)))
            {
               featureAttribute = (Caltavex.Common.LicensingAttribute) ReflectionUtils.GetEnumValueAttribute(enumValue, typeof (Caltavex.Common.LicensingAttribute));
               if (!IsFeatureEnabled_(featureAttribute.Feature))
                  continue;
            }

            enabledValues.Add(value);
         }

         return enabledValues;
      }

      /// <summary>
      /// Each enabled feature name is parsed to ApplicationFeatures and tested for any shared bit.
      /// For example, A|B with "B" enabled gives true. A required value of 0 never matches, and an
      /// unknown name makes Enum.Parse throw.
      /// </summary>
      private static bool IsFeatureEnabled_(ApplicationFeatures features)
      {
         foreach (string feature in licensingInfo_.GetEnabledFeatures())
         {
            ApplicationFeatures enabledFeature = (ApplicationFeatures)Enum.Parse(typeof (ApplicationFeatures), feature);
            
            if((enabledFeature & features) != 0)
               return true;
         }

         return false;
      }
      #endregion
   }
}
