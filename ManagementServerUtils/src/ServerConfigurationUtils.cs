namespace Caltavex
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Text;
	using System.Drawing;
	using System.Reflection;
	using System.Diagnostics;
	using System.Globalization;
	using System.Resources;
	using System.Collections;
	using System.Collections.Generic;
	using System.Security.Cryptography;
	using System.Runtime.Remoting;
	using Common;
	using Common.Domain;
	using Common.Queries;
	using Common.Events;
	using Common.Cluster;
	using Backend.Server.Events;
	using Backend.Server.Cluster;
	using Backend.Server.Domain;
	using Protector.Admin.App.ManagementServer;
	using Utils;
	using Utils.Xml;
	using Utils.Trace;
	using Utils.DB;
	using Utils.Crypto;
	using Utils.Config;
	using Utils.Licensing;
	using Utils.WinOS;
	using Utils.Exceptions;
	using Utils.Resources;
	using Utils.Remoting;
	using Utils.Broadcast;
	using Utils.Scheduler;

	/// <summary>
	/// Use this class to obtain server application common objects instances,
	/// such as DB provider, configuration store, remoting configuration, etc.
	/// </summary>
	public abstract partial class ServerConfigurationUtils
	{
		#region Public types

		public abstract class FontItems
		{
			/// <summary>String font family name</summary>
			public const string TinyFontFamilyString = "tinyFontFamily";

			/// <summary>Float font size in points</summary>
			public const string TinyFontSizeFloat = "tinyFontSize";

			/// <summary>Bool font bold indicator</summary>
			public const string TinyFontBoldBool = "tinyFontBold";


			/// <summary>String font family name</summary>
			public const string SmallFontFamilyString = "smallFontFamily";

			/// <summary>Float font size in points</summary>
			public const string SmallFontSizeFloat = "smallFontSize";

			/// <summary>Bool font bold indicator</summary>
			public const string SmallFontBoldBool = "smallFontBold";


			/// <summary>String font family name</summary>
			public const string NormalFontFamilyString = "normalFontFamily";

			/// <summary>Float font size in points</summary>
			public const string NormalFontSizeFloat = "normalFontSize";

			/// <summary>Bool font bold indicator</summary>
			public const string NormalFontBoldBool = "normalFontBold";


			/// <summary>String font family name</summary>
			public const string LargeFontFamilyString = "largeFontFamily";

			/// <summary>Float font size in points</summary>
			public const string LargeFontSizeFloat = "largeFontSize";

			/// <summary>Bool font bold indicator</summary>
			public const string LargeFontBoldBool = "largeFontBold";


			/// <summary>String font family name</summary>
			public const string HugeFontFamilyString = "hugeFontFamily";

			/// <summary>Float font size in points</summary>
			public const string HugeFontSizeFloat = "hugeFontSize";

			/// <summary>Bool font bold indicator</summary>
			public const string HugeFontBoldBool = "hugeFontBold";
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Returns a <see cref="T:Caltavex.Utils.Remoting.KeepAliveSponsor"/>> instance according to configuration.
		/// </summary>
		/// <param name="tracer">Trace utility for operation logging.</param>
		/// <param name="config">Configuration.</param>
		/// <returns>Reference to a <see cref="T:Caltavex.Utils.Remoting.KeepAliveSponsor"/> instance.</returns>
		public static KeepAliveSponsor GetKeepAliveSponsor(Tracer tracer, IConfiguration config)
		{
            // Both values are read as whole minutes; the configuration items must hold int values,
            // or the unboxing cast throws.
            TimeSpan keepAliveTimeout = TimeSpan.FromMinutes((int)(config["keepAliveTimeout"]));
            TimeSpan keepAliveRenewal = TimeSpan.FromMinutes((int)(config["keepAliveRenewal"]));
			return new KeepAliveSponsor(tracer, keepAliveTimeout, keepAliveRenewal);
		}

		/// <summary>
		/// Returns a pooled DB manager factory according to the server configuration file.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <returns>Secured pooled DB manager factory instance.</returns>
		public static SecuredObject GetPooledDBManagerFactory(Tracer tracer)
		{
			int minPoolSize;
			int maxPoolSize;

			DBInfo dbInfo = GetDBInfo(out minPoolSize, out maxPoolSize);

			IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo, minPoolSize, maxPoolSize);

			return new SecuredObject(PooledDBManagerFactory.Instance(tracer, dbProvider), true, false);
		}

		/// <summary>
		/// Returns a pooled DB manager factory according to the server configuration file.
		/// Uses a default tracer.
		/// </summary>
		/// <returns>Secured pooled DB manager factory instance.</returns>
		public static SecuredObject GetPooledDBManagerFactory()
		{
			return GetPooledDBManagerFactory(TracerFactory.GetTracer(typeof(PooledDBManagerFactory)));
		}

		/// <summary>
		/// Returns a DB manager according to the server configuration file.
		/// Uses a default tracer.
		/// </summary>
		/// <returns>Secured DB manager instance.</returns>
		public static SecuredObject GetDBManager()
		{
			return GetDBManager(TracerFactory.GetTracer(typeof(DBManager)));
		}

		/// <summary>
		/// Returns a DB manager according to the server configuration file.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <returns>Secured DB manager instance.</returns>
		/// <exception cref="ArgumentNullException">Thrown if the tracer argument is null.</exception>
		/// <exception cref="UnsupportedDBVendorException">Thrown if the DB vendor
		/// configured does not exist.</exception>
		/// <exception cref="XmlInvalidValueException">Thrown if the DB vendor name
		/// in the configuration file is not a valid DBVendors enum value.</exception>
		public static SecuredObject GetDBManager(Tracer tracer)
		{
			if (tracer == null)
			{
				throw new ArgumentNullException("tracer");
			}

			int minPoolSize;
			int maxPoolSize;

			DBInfo dbInfo = GetDBInfo(out minPoolSize, out maxPoolSize);

			IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer, dbInfo, minPoolSize, maxPoolSize);

			DBManager manager = new DBManager(dbProvider, tracer);

			return new SecuredObject(manager, true, false);
		}

		/// <summary>
		/// Returns the DB information as defined in the server configuration file.
		/// </summary>
		/// <returns>DB information instance.</returns>
		/// <exception cref="XmlInvalidValueException">Thrown if a configured DB
		/// information value in the configuration file does not have a valid DB
		/// value, or if the file structure is invalid.</exception>
		public static DBInfo GetDBInfo()
		{
			// The DB information is parsed once and cached for the process lifetime; Refresh
			// clears only the common configuration, so changes to the DB information file need a
			// restart. The check is not locked, so concurrent first calls may each load the file,
			// and the last one assigned wins.
			if (dbInfo_ == null)
			{
				XmlDocument doc = new XmlDocument();

				doc.Load(ManagementServerConstants.DBInfoFile);

				dbInfo_ = new DBInfo(doc.DocumentElement);
			}

			return dbInfo_;
		}

		/// <summary>
		/// Returns the testing DB information.
		/// </summary>
		/// <returns>DB information instance.</returns>
		/// <exception cref="XmlInvalidValueException">Thrown if a configured
		/// DB information value in the configuration file does not have a valid
		/// DB value, or if the file structure is invalid.</exception>
		public static DBInfo GetTestingDBInfo()
		{
			XmlDocument doc = new XmlDocument();

			doc.Load(ManagementServerConstants.DBInfoTestFile);

			return new DBInfo(doc.DocumentElement);
		}

		/// <summary>
		/// Returns the DB information as defined in the server configuration file,
		/// with minimum and maximum pool sizes details.
		/// </summary>
		/// <param name="minPoolSize">Minimum pool size.</param>
		/// <param name="maxPoolSize">Maximum pool size.</param>
		/// <returns>Datasource instance.</returns>
		/// <exception cref="XmlInvalidValueException">Thrown if a configured
		/// DB information value in the configuration file does not have a valid
		/// DB value, or if the file structure is invalid.</exception>
		public static DBInfo GetDBInfo(out int minPoolSize, out int maxPoolSize)
		{
			// The pool sizes come from the common configuration on every call, while the DB
			// information itself is cached.
			minPoolSize = (int)(CommonConfig_["dbConnectionPoolMinSize"]);
			maxPoolSize = (int)(CommonConfig_["dbConnectionPoolMaxSize"]);

			return GetDBInfo();
		}

		/// <summary>
		/// Returns a <c>Caltavex.Utils.Config.ReadOnlyXmlFileBasedConfiguration</c>
		///	based on a certain configuration section in the server configuration file.
		/// </summary>
		/// <param name="configName">The configuration element name.</param>
		/// <returns>An <see cref="Caltavex.Utils.Config.IConfiguration"/> instance</returns>
		public static IConfiguration GetServerConfig(string configName)
		{
			return new ReadOnlyXmlFileBasedConfiguration(
				ManagementServerConstants.ServerConfigurationFile,
				configName);
		}

		/// <summary>
		/// Gets the datasource config from the datasource configuration file.
		/// </summary>
		/// <returns>New instance of <see cref="DataSourceConfig"/>.</returns>
		public static DataSourceConfig GetDatasourceConfig()
		{
			return new DataSourceConfig(
				// Get full datasource configuration file
				XmlUtils.Load(ManagementServerConstants.DatasourceConfigurationFile, false).DocumentElement);
		}

		/// <summary>
		/// Gets the licensed datasource config from the datasource configuration file.
		/// </summary>
		/// <param name="licensingInfo">The licensing info.</param>
		/// <returns>New instance of <see cref="DataSourceConfig"/>.</returns>
		public static DataSourceConfig GetLicensedDatasourceConfig(ILicensingInfo licensingInfo)
		{
			// The licensing info is stored in a static field and read later by IsFeatureEnabled_,
			// so this call must come before any license filtering. A later call with different
			// licensing info replaces it for all callers.
			licensingInfo_ = licensingInfo;

			return ApplyLicense_(GetDatasourceConfig());
		}

		/// <summary>
		/// Get a SecuredObject of the requested configuration. The
		/// ReadWriteDBConfiguration table used depends on the table name.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="dbManager">The DB manager to use for the Configuration
		/// get/put operations.</param>
		/// <param name="tableName">The name of the table to use in the backend
		/// database. Currently, acceptable values are "serverconfig",
		/// "policyconfig", "dbadmin", "scheduledtasksstate" and "scheduledreports".</param>
		/// <param name="configUpdateMessageBroadcaster">The server-wide
		/// configuration update to provide the configuration store instance
		/// with, enabling it to notify all connected clients of configuration
		/// updates.</param>
		/// <returns>The requested configuration.</returns>
		public static SecuredObject GetDBConfiguration(Tracer tracer,
			DBManager dbManager, string tableName,
			IMessageBroadcaster configUpdateMessageBroadcaster)
		{
			// Table names are compared exactly, with case sensitivity; any other value throws.
			if (tableName == "serverconfig")
			{
				return GetDBServerConfiguration(tracer, dbManager,
					configUpdateMessageBroadcaster);
			}
			else if (tableName == "policyconfig")
			{
				return GetPolicyConfiguration(tracer, dbManager,
					configUpdateMessageBroadcaster);
			}
			else if (tableName == "dbadmin")
			{
				return GetDBAdminConfiguration(tracer, dbManager,
					configUpdateMessageBroadcaster);
			}
			else if (tableName == "scheduledtasksstate")
			{
				// These two getters return a bare IConfiguration, so the wrapping is done here to
				// give the same SecuredObject result as the other branches.
				return new SecuredObject(GetScheduledTasksStateConfiguration(
					tracer, dbManager, configUpdateMessageBroadcaster), true, false);
			}
			else if (tableName == "scheduledreports")
			{
				return new SecuredObject(GetScheduledReportsConfiguration(
					tracer, dbManager, configUpdateMessageBroadcaster), true, false);
			}
			else
			{
				throw new ArgumentException(
					String.Format("Unknown configuration table name: '{0}'",
					tableName), tableName);
			}
		}

		/// <summary>
		/// Creates an encrypting wrapper around a DB Server Configuration to ensure that no
		/// plain passwords will ever be read from the storage, unless they were
		/// never encrypted.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="dbManager">The DB manager to use for the Configuration
		/// get/put operations.</param>
		/// <param name="configUpdateMessageBroadcaster">The broadcaster used to
		/// notify connected clients of configuration updates.</param>
		/// <returns>The encrypting configuration.</returns>
		public static SecuredObject GetDBServerConfiguration(Tracer tracer,
			DBManager dbManager, IMessageBroadcaster configUpdateMessageBroadcaster)
		{
			// The DB password, encoded as UTF-16 bytes, is the key for the encrypted entries. If
			// the DB password changes, values already encrypted with the old key can no longer be
			// read with the new one.
			byte[] secret = Encoding.Unicode.GetBytes(GetDBInfo().Password);

			return GetDBServerConfiguration(tracer, dbManager, configUpdateMessageBroadcaster, secret);
		}

		/// <summary>
		/// Creates an encrypting wrapper around a DB Server Configuration to ensure that no
		/// plain passwords will ever be read from the storage, unless they were
		/// never encrypted.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="dbManager">The DB manager to use for the Configuration
		/// get/put operations.</param>
		/// <param name="configUpdateMessageBroadcaster">The broadcaster used to
		/// notify connected clients of configuration updates.</param>
		/// <param name="secret">The encryption key.</param>
		/// <returns>The encrypting configuration.</returns>
		public static SecuredObject GetDBServerConfiguration(Tracer tracer,
			DBManager dbManager, IMessageBroadcaster configUpdateMessageBroadcaster,
			byte[] secret)
		{
			IConfiguration store = new ReadWriteDBConfiguration(tracer, dbManager,
				"serverconfig", configUpdateMessageBroadcaster, "dbConfigUpdated");

			// The key names are joined with "|", so no listed key may itself contain that
			// character. Any key added here is encrypted from then on; values stored in plain text
			// before that are still returned as they are, as the summary notes.
			string keyDelimiter = "|";
			string secretItemKeys = TextUtils.ConcatStrings(keyDelimiter,
				"directoryProviderConfig",
				"domainUserDomain",
				"domainUserName",
				"domainUserPassword",
				"eventsRsaConfig",
				"policyRsaConfig",
				"policySymKey",
				"storageInitVector256",
				"storageInitVector",
				"storageSymKey256",
				"storageSymKey",
				"AuthenticationMachineMasterKey",
				"AuthenticationUserMasterKey",
				"AuthenticationSymKey",
				"secretsExchangeSymKey",
				"cloudStorage256SymKey",
                "toggledFeatures");

			IConfiguration wrapper = new EncryptingConfiguration(store, secret, secretItemKeys);

			return new SecuredObject(wrapper, true, false);
		}

		/// <summary>
		/// Get a DB ReadWriteDBConfiguration for the policy configuration of the system.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="dbManager">The DB manager to use for the
		/// <see cref="ReadWriteDBConfiguration"/> get/put operations.</param>
		/// <param name="configUpdateMessageBroadcaster">The server-wide
		/// configuration update to provide the policy configuration
		/// with, enabling it to notify all connected clients of configuration
		/// updates.</param>
		/// <returns>The policy configuration.</returns>
		public static SecuredObject GetPolicyConfiguration(Tracer tracer,
			DBManager dbManager, IMessageBroadcaster configUpdateMessageBroadcaster)
		{
			IConfiguration policyConfig = new ReadWriteDBConfiguration(
				tracer, dbManager, "policyconfig", configUpdateMessageBroadcaster,
				"policyConfigUpdated");

			return new SecuredObject(policyConfig, true, false);
		}

		/// <summary>
		/// Get a ReadWriteDBConfiguration for the DB admin configuration of the system.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="dbManager">The DB manager to use for the
		/// <see cref="ReadWriteDBConfiguration"/> get/put operations.</param>
		/// <param name="configUpdateMessageBroadcaster">The server-wide
		/// configuration update to provide the DB admin configuration
		/// with, enabling it to notify all connected clients of configuration
		/// updates.</param>
		/// <returns>The DB admin configuration.</returns>
		public static SecuredObject GetDBAdminConfiguration(Tracer tracer,
			DBManager dbManager, IMessageBroadcaster configUpdateMessageBroadcaster)
		{
			IConfiguration dbAdminConfig = new ReadWriteDBConfiguration(tracer, dbManager,
				"dbadmin", configUpdateMessageBroadcaster, "dbAdminConfigUpdated");

			return new SecuredObject(dbAdminConfig, true, false);
		}

		/// <summary>
		/// Get a ReadWriteDBConfiguration for the Scheduled Tasks State configuration
		/// of the system.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="dbManager">The DB manager to use for the configuration
		/// get/put operations.</param>
		/// <param name="configUpdateMessageBroadcaster">The server-wide
		/// configuration update to provide the scheduled tasks state configuration
		/// with, enabling it to notify all connected clients of configuration
		/// updates.</param>
		/// <returns>The scheduled tasks state configuration.</returns>
		public static IConfiguration GetScheduledTasksStateConfiguration(Tracer tracer,
			DBManager dbManager, IMessageBroadcaster configUpdateMessageBroadcaster)
		{
			return new ReadWriteDBConfiguration(tracer, dbManager, "scheduledtasksstate",
				configUpdateMessageBroadcaster, "scheduledTasksStateConfigUpdated");
		}

		/// <summary>
		/// Get a ReadWriteDBConfiguration for the Scheduled Reports configuration
		/// of the system.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="dbManager">The DB manager to use for the configuration
		/// get/put operations.</param>
		/// <param name="configUpdateMessageBroadcaster">The server-wide
		/// configuration update to provide the scheduled reports configuration
		/// with, enabling it to notify all connected clients of configuration
		/// updates.</param>
		/// <returns>The scheduled reports configuration.</returns>
		public static IConfiguration GetScheduledReportsConfiguration(Tracer tracer,
			DBManager dbManager, IMessageBroadcaster configUpdateMessageBroadcaster)
		{
			return new ReadWriteDBConfiguration(tracer, dbManager, "scheduledreports",
				configUpdateMessageBroadcaster, "scheduledReportsConfigUpdated");
		}

		/// <summary>
		/// Creates an read memory-only wrapper around a DB Server Configuration
		/// to ensure that no plain passwords will ever be read from the storage, unless they were
		/// never encrypted.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="dbManager">The DB manager to use for the Configuration get/put
		/// operations.</param>
		/// <returns>The a ReadWriteMemoryConfiguration wrapping an EncryptingConfiguration.</returns>
		public static SecuredObject GetOfflineDBServerConfiguration(Tracer tracer,
			DBManager dbManager)
		{
			// A null broadcaster is passed, so this snapshot store sends no update notices.
			IConfiguration store = (IConfiguration)GetDBServerConfiguration(
				tracer, dbManager, null).Unwrap();

			// The values are copied into memory before the DB-backed store is disposed; the
			// returned wrapper must not depend on the disposed store.
			IConfiguration wrapper = new ReadWriteMemoryConfiguration(store);

			((IDisposable)store).Dispose();

			return new SecuredObject(wrapper, true, false);
		}

		/// <summary>
		/// Returns an XML document containing the server configuration.
		/// </summary>
		/// <returns>The server configuration XML.</returns>
		public static XmlDocument GetServerConfigXml()
		{
			XmlDocument doc = new XmlDocument();

			doc.Load(ManagementServerConstants.ServerConfigurationFile);

			return doc;
		}

		/// <summary>
		/// Returns an XML element containing the server configuration of the specified component.
		/// </summary>
		/// <param name="configName">Name of the component configuration.</param>
		/// <returns>The server configuration XML element.</returns>
		public static XmlElement GetServerComponentConfigXml(
			string configName)
		{
			XmlDocument doc = GetServerConfigXml();

			return XmlUtils.GetFirstMatchingChildXmlElement(
				doc.DocumentElement,
				"configuration",
				"name",
				configName,
				true);
		}

		/// <summary>
		/// Returns an XML element containing the server event processors configuration of the specified component.
		/// </summary>
		/// <param name="configName">Name of the component configuration.</param>
		/// <returns>The server event processors configuration XML element.</returns>
		public static XmlElement GetEventProcessorConfig(string configName)
		{
			XmlElement serverConfigXml = GetServerComponentConfigXml(configName);

			return XmlUtils.GetFirstMatchingChildXmlElement(
				serverConfigXml,
				"eventProcessors",
				true);
		}

		/// <summary>
		/// Returns an XML element containing the server internal details internal ID processors configuration.
		/// </summary>
		/// <param name="configName">Name of the component configuration.</param>
		/// <returns>The server internal details internal ID processors configuration XML element.</returns>
		public static XmlElement GetInternalIdProcessorConfig(string configName)
		{
			XmlElement serverConfigXml = GetServerComponentConfigXml(configName);

			return XmlUtils.GetFirstMatchingChildXmlElement(
				serverConfigXml,
				"internalIdProcessors",
				true);
		}

		/// <summary>
		/// Creates a <see cref="Caltavex.Utils.Scheduler.TasksScheduler"/> instance
		/// according to the "scheduledTasks" section of the given component
		/// configuration in the server configuration file.
		/// The server tasks configurations are also used.
		/// </summary>
		/// <param name="configName">Scheduler configuration name.</param>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="tasksConfig">Task configurations.</param>
		/// <param name="configUpdatedMessageBroadcaster">A message broadcaster
		/// to be used to broadcast configuration changes notification messages.</param>
		/// <returns>A Tasks Scheduler instance.</returns>
		public static TasksScheduler CreateTasksScheduler(string configName, Tracer tracer,
			IDictionary<string, object> tasksConfig,
			IMessageBroadcaster configUpdatedMessageBroadcaster)
		{
			// Get tasks scheduler configuration from server configuration file
			XmlElement schedulerConfigXml = ServerConfigurationUtils.GetTasksSchedulerConfig_(configName);

			// Create tasks scheduler
			TasksScheduler tasksScheduler =
				new TasksScheduler(tracer, schedulerConfigXml, tasksConfig);

			// Set tasks scheduler work state manager
			tasksScheduler.TasksStateManager = new DBConfigTasksStateManager_(
				tracer, configUpdatedMessageBroadcaster);

			// Get the pooled DB manager factory.
			IDBManagerFactory dbManagerFactory = (IDBManagerFactory)GetPooledDBManagerFactory().Unwrap();

            IScheduledTasksDataSource scheduledTasksDataSource = new ScheduledTasksDataSource(
                tracer.Clone(typeof(ScheduledTasksDataSource)),
                dbManagerFactory);

            // Set tasks scheduler execution validator
            var clusterHandler = new ClusterExecutionValidator(scheduledTasksDataSource, ClusterUtils.ServerName, ClusterUtils.ServerRole, "Tasks", tracer);
            // These cluster maintenance tasks are registered as local, so the validator treats
            // them as running on every node rather than on only one node of the cluster.
            clusterHandler.AddLocalTask(CLUSTER_BROADCAST_SERVICE_TASK_NAME);
            clusterHandler.AddLocalTask(CLUSTER_NODES_TASK_NAME);
            clusterHandler.AddLocalTask(CLUSTER_TASKS_CLEANER_TASK_NAME);

			tasksScheduler.TaskExecutionValidator = clusterHandler;

			return tasksScheduler;
		}
        /// <summary>
        /// These names must match the task names in the scheduler configuration, or the local
        /// registration above has no effect.
        /// </summary>
        private const string CLUSTER_NODES_TASK_NAME = "Cluster Nodes Maintenance";
        private const string CLUSTER_BROADCAST_SERVICE_TASK_NAME = "Cluster Broadcaster Service";
        private const string CLUSTER_TASKS_CLEANER_TASK_NAME = "Cluster Broadcaster Cleaner";

		/// <summary>
		/// Validates a given hashed value against the DB password.
		/// Note that the given hashed value may be computed using secure hash
		/// or an MD5. This method handles both these options.
		/// </summary>
		/// <param name="dbInfo">The DB information to test the password from.</param>
		/// <param name="hashedDBPassword">Hashed password value to check.</param>
		/// <returns>A bool indicating whether the hash is valid and equals the hashed DB password.</returns>
		public static bool ValidateHashedDBPassword(DBInfo dbInfo, string hashedDBPassword)
		{
            // Both the secure hash and the MD5 hash are accepted, so a value produced by either
            // scheme validates.
            return (CryptoUtils.GetHashedValue(dbInfo.Password) == hashedDBPassword) ||
                    (CryptoUtils.GetHashedMD5Value(dbInfo.Password) == hashedDBPassword);
		}

		/// <summary>
		/// Sets the directory provider configuration and returns the directory provider configuration.
		/// </summary>
		/// <param name="dbConfig">DB configuration.</param>
		/// <param name="tracer">Trace utility for operation logging.</param>
		/// <returns>Directory provider configuration.</returns>
		public static DirectoryProviderConfig SetDirectoryProviderConfig(IConfiguration dbConfig, Tracer tracer)
		{
			DirectoryProviderConfig directoryProviderConfig = ServerConfigurationUtils.GetDirectoryProviderConfig(dbConfig, tracer);

			DirectoryProviderFactory.SetDirectoryProviderConfig(directoryProviderConfig);

			return directoryProviderConfig;
		}

		/// <summary>
		/// Gets the directory provider configuration.
		/// </summary>
		/// <param name="dbConfig">DB configuration.</param>
		/// <param name="tracer">Trace utility for operation logging.</param>
		/// <returns>Directory provider configuration.</returns>
		public static DirectoryProviderConfig GetDirectoryProviderConfig(IConfiguration dbConfig, Tracer tracer)
		{
			// Null when the entry is missing or is not a string, and the null is passed on to the
			// directory provider config.
			string directoryProviderConfigXml = dbConfig["directoryProviderConfig"] as string;

			return ServerConfigurationUtils.GetDirectoryProviderConfig(directoryProviderConfigXml, dbConfig, tracer);
		}

		/// <summary>
		/// Gets the directory provider configuration.
		/// </summary>
		/// <param name="directoryProviderConfigXml">Text of directory provider configuration.</param>
		/// <param name="dbConfig">DB configuration.</param>
		/// <param name="tracer">Trace utility for operation logging.</param>
		/// <returns>Directory provider configuration.</returns>
		public static DirectoryProviderConfig GetDirectoryProviderConfig(string directoryProviderConfigXml, IConfiguration dbConfig, Tracer tracer)
		{
			string domainUserName = dbConfig["domainUserName"] as string;
            string domainUserDomain = dbConfig["domainUserDomain"] as string;
			string domainUserPassword = dbConfig["domainUserPassword"] as string;

			DirectoryProviderConfig dpConfig = new DirectoryProviderConfig(directoryProviderConfigXml,
				domainUserName, domainUserDomain, domainUserPassword, tracer);

			// The timeout, short-name flag and domain controller come from the common file
			// configuration, not from the DB configuration.
			dpConfig.UseShortHostNames = UseShortHostNames;
            dpConfig.QueryTimeLimit = LdapQueryTimeLimit;
            dpConfig.DomainControllerHostName = DomainControllerHostName;

			var directoryProviderFiltersConfig = GetServerConfig("directoryProvider");

			// Each search filter is optional; when absent, the DirectoryProviderConfig keeps its
			// own value. Stored values are XML-decoded before use.
			if (directoryProviderFiltersConfig.HasItem("DomainsSearchFilter"))
			{
				dpConfig.DomainsSearchFilter = XmlUtils.XmlDecodeValue(directoryProviderFiltersConfig["DomainsSearchFilter"] as string);
			}

			if (directoryProviderFiltersConfig.HasItem("ContainersSearchFilter"))
			{
				dpConfig.ContainersSearchFilter = XmlUtils.XmlDecodeValue(directoryProviderFiltersConfig["ContainersSearchFilter"] as string);
			}

			if (directoryProviderFiltersConfig.HasItem("GroupsSearchFilter"))
			{
				dpConfig.GroupsSearchFilter = XmlUtils.XmlDecodeValue(directoryProviderFiltersConfig["GroupsSearchFilter"] as string);
			}

			if (directoryProviderFiltersConfig.HasItem("ComputersSearchFilter"))
			{
				dpConfig.ComputersSearchFilter = XmlUtils.XmlDecodeValue(directoryProviderFiltersConfig["ComputersSearchFilter"] as string);
			}

			if (directoryProviderFiltersConfig.HasItem("UsersSearchFilter"))
			{
				dpConfig.UsersSearchFilter = XmlUtils.XmlDecodeValue(directoryProviderFiltersConfig["UsersSearchFilter"] as string);
			}

			return dpConfig;
		}

		/// <summary>
		/// Gets the web application information configured to reflect the site and virtual
		/// directory that the web application communicates with. Both the website/virtual directory
		/// name and the website/virtual directory name used by Windows Services are reflected.
		/// </summary>
		/// <param name="webSiteName">returns the IIS website name configured.</param>
		/// <param name="wsWebSiteName">returns the IIS website name configured to be used by services.</param>
		/// <param name="webAppName">returns the IIS virtual directory name (aka web application) configured.</param>
		/// <param name="wsWebAppName">returns the IIS virtual directory name (aka web application) configured to be used by services.</param>
		public static void GetWebAppInfo(out string webSiteName, out string wsWebSiteName, out string webAppName, out string wsWebAppName)
		{
			webSiteName = (string)CommonConfig_["webSiteName"];
			webAppName = (string)CommonConfig_["webAppName"];
			wsWebAppName = (string)CommonConfig_["wsWebAppName"];

			// When no separate services site is configured, services use the main web site name.
			if (CommonConfig_.HasItem("wsWebSiteName"))
			{
				wsWebSiteName = (string)CommonConfig_["wsWebSiteName"];
			}
			else
			{
				wsWebSiteName = webSiteName;
			}
		}

		/// Get the root path of database installation as defined in configuration.
		/// <returns>The root path of database installation as defined in configuration.</returns>
		public static string GetDatabaseInstallationPath()
		{
			string databaseInstallationPath;

			// Resolve the server binary folder
			string binDirectory = ManagementServerConstants.BinDirectory + @"\..";

			string dbInstallationPath = (string)CommonConfig_["databaseInstallationPath"];

			// A rooted path is converted to its UNC form when it sits on a mapped drive; a
			// relative path is appended to the bin parent.
			if (Path.IsPathRooted(dbInstallationPath))
			{
				databaseInstallationPath = WinEnvUtils.GetUncOfMappedDrivePath(dbInstallationPath);
			}
			else
			{
				databaseInstallationPath = String.Format("{0}{1}{2}", binDirectory, Path.DirectorySeparatorChar, dbInstallationPath);
			}

			return databaseInstallationPath;
		}

		/// <summary>
		/// Gets the full path to the database data folder.
		/// </summary>
		/// <returns>The full path to the database data folder.</returns>
		public static string GetDatabaseDataPath()
		{
			return String.Format("{0}{1}{2}", ServerConfigurationUtils.GetDatabaseInstallationPath(), Path.DirectorySeparatorChar, ManagementServerConstants.DatabaseDataFolder);
		}

		/// <summary>
		/// Gets the full path to the database bin folder.
		/// </summary>
		/// <returns>The full path to the database bin folder.</returns>
		public static string GetDatabaseBinPath()
		{
			return String.Format("{0}{1}{2}", ServerConfigurationUtils.GetDatabaseInstallationPath(), Path.DirectorySeparatorChar, ManagementServerConstants.DatabaseBinFolder);
		}

		/// <summary>
		/// Gets DB drive free disk space threshold.
		/// </summary>
		/// <returns>Free disk space in MB.</returns>
		public static int GetDBFreeDiskSpaceLimit()
		{
			return (int)(CommonConfig_["dbFreeDiskSpaceLimitMB"]);
		}

		/// <summary>
		/// Gets available cultures in localization string.
		/// </summary>
		/// <returns>Available cultures.</returns>
		public static string GetAvailableCulturesString()
		{
			return (string)(CommonConfig_["availableCultures"]);
		}

		/// <summary>
		/// Configure the LocalizationUtils to use the correct source directory/assembly for resources.
		/// </summary>
		/// <param name="tracer">The tracer to use for logging.</param>
		/// <param name="resourceAssembly">The assembly whose embedded resources to use for localization.</param>
		public static void ConfigureLocalizationUtils(Tracer tracer, Assembly resourceAssembly)
		{
			string resourceDir;
			// The setting must exist, or the cast of a missing value fails before Trim. A blank
			// value means resources come from the assembly instead of a folder.
			resourceDir = ((string)CommonConfig_["resourcesDirectory"]).Trim();

			if (resourceDir.Length > 0)
			{
				tracer.Info("Configuring LocalizationUtils to search resources in resource folder '{0}'", resourceDir);
				LocalizationUtils.ResourceDirectory = resourceDir;
			}
			else
			{
				tracer.Info("Configuring LocalizationUtils to search resources in resource assembly '{0}'", resourceAssembly.FullName);
				LocalizationUtils.ResourceAssembly = resourceAssembly;
			}
		}

		/// <summary>
		/// Configure the BrandingUtils to use the correct source directory/assembly for resources.
		/// </summary>
		/// <param name="tracer">The tracer to use for logging.</param>
		/// <param name="brandAssembly">The assembly used to load default application logo.</param>
		public static void ConfigureAppBranding(Tracer tracer, Assembly brandAssembly)
		{
			string resourceDir;
			// The same resourcesDirectory setting controls both localization and branding, so both
			// switch between folder and assembly together.
			resourceDir = ((string)CommonConfig_["resourcesDirectory"]).Trim();

			if (resourceDir.Length > 0)
			{
				tracer.Info("Configuring BrandingUtils to search resources in resource folder '{0}'", resourceDir);
				BrandingUtils.BrandDirectory = resourceDir;
			}
			else
			{
				tracer.Info("Configuring BrandingUtils to search resources in resource assembly '{0}'", brandAssembly.FullName);
				BrandingUtils.BrandAssembly = brandAssembly;
			}
		}

		/// <summary>
		/// Configure the LocalizationUtils to use the font configuration.
		/// </summary>
		/// <param name="mrg">The resource manager that stores the font configuration.</param>
		/// <param name="tracer">The tracer to use for logging.</param>
		public static void SetAppFonts(ResourceManager mrg, Tracer tracer)
		{
			tracer.Info("Setting application font");

			// All five fonts are parsed before SetFonts is called, so a single bad size, boolean
			// or family leaves every current font unchanged rather than applying a partial set.
			try
			{
				// Parse tiny fonts:
				string fntfamily = LocalizationUtils.GetString(mrg, FontItems.TinyFontFamilyString);
				// Sizes are parsed with the invariant culture, so "8.25" is read the same way on
				// any server locale.
				float fntsize = float.Parse(LocalizationUtils.GetString(mrg, FontItems.TinyFontSizeFloat), CultureInfo.InvariantCulture);
				bool fntbold = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.TinyFontBoldBool));
				Font tinyFont = CreateFont_(fntfamily, fntsize, fntbold);

				// Parse small fonts:
				fntfamily = LocalizationUtils.GetString(mrg, FontItems.SmallFontFamilyString);
				fntsize = float.Parse(LocalizationUtils.GetString(mrg, FontItems.SmallFontSizeFloat), CultureInfo.InvariantCulture);
				fntbold = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.SmallFontBoldBool));
				Font smallFont = CreateFont_(fntfamily, fntsize, fntbold);

				// Parse normal fonts:
				fntfamily = LocalizationUtils.GetString(mrg, FontItems.NormalFontFamilyString);
				fntsize = float.Parse(LocalizationUtils.GetString(mrg, FontItems.NormalFontSizeFloat), CultureInfo.InvariantCulture);
				fntbold = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.NormalFontBoldBool));
				Font normalFont = CreateFont_(fntfamily, fntsize, fntbold);

				// Parse large fonts:
				fntfamily = LocalizationUtils.GetString(mrg, FontItems.LargeFontFamilyString);
				fntsize = float.Parse(LocalizationUtils.GetString(mrg, FontItems.LargeFontSizeFloat), CultureInfo.InvariantCulture);
				fntbold = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.LargeFontBoldBool));
				Font largeFont = CreateFont_(fntfamily, fntsize, fntbold);

				// Parse huge fonts:
				fntfamily = LocalizationUtils.GetString(mrg, FontItems.HugeFontFamilyString);
				fntsize = float.Parse(LocalizationUtils.GetString(mrg, FontItems.HugeFontSizeFloat), CultureInfo.InvariantCulture);
				fntbold = bool.Parse(LocalizationUtils.GetString(mrg, FontItems.HugeFontBoldBool));
				Font hugeFont = CreateFont_(fntfamily, fntsize, fntbold);

				// Only update font if it was parsed successfully:
				LocalizationUtils.SetFonts(
					tinyFont,
					smallFont,
					normalFont,
					largeFont,
					hugeFont
					);
			}
			catch (Exception ex)
			{
				tracer.Warning(ex, "Exception caught while parsing font information. Using defaults");
			}
		}

		/// <summary>
		/// Returns a file repository management component according to the
		/// server configuration file.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <returns>Repository management instance.</returns>
		/// <exception cref="ArgumentNullException">Thrown if the tracer argument is null.</exception>
		/// <exception cref="UnsupportedDBVendorException">Thrown if the DB vendor
		/// configured does not exist.</exception>
		/// <exception cref="XmlInvalidValueException">Thrown if the DB vendor name
		/// in the configuration file is not a valid DBVendors enum value.</exception>
		public static FileShadowingRepositoryManager GetFileRepositoryManager(Tracer tracer)
		{
			if (tracer == null)
			{
				throw new ArgumentNullException("tracer");
			}

			IDBManagerFactory factory = ((IDBManagerFactory)(GetPooledDBManagerFactory(tracer).Unwrap()));

			int nodeId;

			// The data source is only needed to look up this node's id, so it is disposed before
			// the repository manager is built.
			using (ClusterNodeDataSource nodeDataSource = ServerConfigurationUtils.GetClusterNodeDataSource(tracer, factory))
			{
				// Get this server node id
				nodeId = nodeDataSource.GetNodeID(ClusterUtils.ServerName, ClusterUtils.ServerRole);
			}

			// The prefix joins a fixed "00", the cluster node id and the current process id, both
			// in hexadecimal. For example, node 10 and process 4660 give "00.A.1234". This keeps
			// shadow file names distinct between nodes and between processes on one node.
			string nodePrefix = String.Format("{0}.{1}.{2}",
				"00",
				nodeId.ToString("X"),
				Process.GetCurrentProcess().Id.ToString("X"));

			IConfiguration file = ServerConfigurationUtils.GetServerConfig("fileShadowing");

			return new FileShadowingRepositoryManager(tracer, factory, nodePrefix,
					// Resolution for a single file depth.
					(TimeUnits)(file["depthResolution"]),
					// Number of storage units to remove at a time in a low disk space situation.
					(int)(file["lowFreeSpaceUnitRemovalCount"]),
					// Path length in characters allowed in a file shadow storage path.
					(int)(file["maxPathLength"]),
					// Maximum size in bytes of a buffer used to read information.
					(int)(file["maxReadBufferInBytes"]));
		}

		/// <summary>
		/// Initializes a file repository manager according to server configuration file.
		/// </summary>
		/// <param name="tracer">Common tracing service.</param>
		/// <param name="manager">A file shadowing repository manager to initialize.</param>
		/// <param name="dbConfig">DB configuration.</param>
		public static void InitilizeRepositoryManager(Tracer tracer, FileShadowingRepositoryManager manager,
			IConfiguration dbConfig)
		{
			if (tracer == null)
			{
				throw new ArgumentNullException("tracer");
			}

			// Serializes repository initialization, since several callers may share the same
			// static setup path.
			lock (initLock_)
			{
				// The user is given in name@domain form. If either value is missing the result
				// still contains the "@", for example "user@".
				string domainUserName =
					string.Format("{0}@{1}", dbConfig["domainUserName"], dbConfig["domainUserDomain"]);
				// ToString throws if these entries are absent, so the DB configuration must hold
				// both before initialization.
				string domainUserPassword = dbConfig["domainUserPassword"].ToString();
				string fileShadowingConfigXml = dbConfig["fileShadowingConfigXml"].ToString();

				manager.Init(new FileShadowingConfiguration(fileShadowingConfigXml), domainUserName, domainUserPassword);
			}
		}

        /// <summary>
        /// Creates a cluster node data source according to the "localService" server configuration section.
        /// </summary>
        /// <param name="tracer">The tracer.</param>
        /// <param name="dbManagerFactory">The DB manager factory to use.</param>
        /// <returns>The cluster node data source.</returns>
		public static ClusterNodeDataSource GetClusterNodeDataSource(Tracer tracer, IDBManagerFactory dbManagerFactory)
		{
			IConfiguration localServiceSection = ServerConfigurationUtils.GetServerConfig("localService");

			ClusterNodeDataSource nodeDataSource = new ClusterNodeDataSource(
				tracer.Clone(typeof(ClusterNodeDataSource).Name),
				dbManagerFactory,
				Convert.ToUInt32(localServiceSection["clusterNodeInactiveMinutes"]));

			return nodeDataSource;
		}

		/// <summary>
		/// Reloads configuration on server.
		/// </summary>
		public static void Refresh()
		{
			// Only the common section is reloaded on next access; the cached DB information and
			// licensing info are kept.
			commonConfig_ = null;
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the supported client hosts pattern.
		/// </summary>
		public static string SupportedHostNamesPattern
		{
			get
			{
				return (string)(ServerConfigurationUtils.CommonConfig_["supportedHostNamesPattern"]);
			}
		}

		/// <summary>
		/// Gets the alternate IP to use.
		/// </summary>
		public static string AlternativeServerIP
		{
			get
			{
				if (!ServerConfigurationUtils.CommonConfig_.HasItem("alternativeServerIP"))
				{
					return null;
				}

				return (string) (ServerConfigurationUtils.CommonConfig_["alternativeServerIP"]);
			}
		}

        /// <summary>
        /// Gets the indicator whether the server will use short
        /// host names (without a domain) or not.
        /// </summary>
        public static bool UseShortHostNames
		{
			get
			{
				return (bool)(ServerConfigurationUtils.CommonConfig_["useShortHostNames"]);
			}
		}

		/// <summary>
		/// Gets the indicator whether the PS2 keyloggers should be ignored.
		/// </summary>
		public static bool IgnorePS2KeyLoggers
		{
			get
			{
				IConfiguration configuration = ServerConfigurationUtils.CommonConfig_;

				// A missing entry counts as false.
				return configuration.HasItem("ignorePS2KeyLoggers") && (bool) (configuration["ignorePS2KeyLoggers"]);
			}
		}

		/// <summary>
		/// Gets the server's timeout for querying LDAP.
		/// </summary>
		public static TimeSpan LdapQueryTimeLimit
		{
			get
			{
                // The stored value must be a boxed double; an int value would make this unboxing
                // cast fail.
                return TimeSpan.FromSeconds((double)(ServerConfigurationUtils.CommonConfig_["LdapQueryTimeLimitInSeconds"]));
			}
		}

		/// <summary>
		/// Gets the domain controller hostname to query LDAP from.
		/// </summary>
		public static string DomainControllerHostName
		{
			get
			{
				IConfiguration configuration = ServerConfigurationUtils.CommonConfig_;

				if (!configuration.HasItem("domainControllerHostName"))
				{
					return null;
				}

				return (string)configuration["domainControllerHostName"];
			}
		}

		/// <summary>
		/// Gets event executable actions timeout (in seconds).
		/// </summary>
		public static int EventExeActionTimeout
		{
			get
			{
				return (int)(ServerConfigurationUtils.CommonConfig_["eventExeActionTimeout"]);
			}
		}
		#endregion

		#region Private Properties
		/// <summary>Gets the common repository object.</summary>
		private static IConfiguration CommonConfig_
		{
			get
			{
				if (commonConfig_ == null)
				{
					try
					{
						commonConfig_ = GetServerConfig("common");
					}
					catch (Exception ex)
					{
						// Any load failure is rethrown as an internal error. The field stays null,
						// so the next access tries to load again.
						throw SOperationAbortedException.FromException(ex, Errors.Internal);
					}
				}

				return commonConfig_;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Returns an XML element containing the task scheduler configuration of the
		/// specified component.
		/// </summary>
		/// <param name="configName">Name of the specific component configuration.</param>
		/// <returns>Task scheduler configuration XML element.</returns>
		private static XmlElement GetTasksSchedulerConfig_(string configName)
		{
			XmlElement serverConfigXml = GetServerComponentConfigXml(configName);

			return XmlUtils.GetFirstMatchingChildXmlElement(
				serverConfigXml,
				"scheduledTasks",
				true);
		}

		/// <summary>
		/// Creates new instance of <see cref="Font"/>.
		/// </summary>
		/// <param name="family">Font family.</param>
		/// <param name="size">Font size.</param>
		/// <param name="bold">Is font bold.</param>
		/// <returns>New instance of <see cref="Font"/> object.</returns>
		private static Font CreateFont_(string family, float size, bool bold)
		{
			return new Font(family, size, bold ? FontStyle.Bold : FontStyle.Regular);
		}

		/// <summary>
		/// Creates a valid datasource config according to current license.
		/// </summary>
		/// <param name="dsConfig">Originaal datasources config.</param>
		/// <returns>Valid datasources config.</returns>
		private static DataSourceConfig ApplyLicense_(DataSourceConfig dsConfig)
		{
			IDictionary<DataSource.Types, DataSource> dataSources = new Dictionary<DataSource.Types, DataSource>();

			// Leave only datasource whose required feature is presents in license
			foreach (DataSource datasource in dsConfig)
			{
				if (IsFeatureEnabled_(datasource.RequiredFeature))
				{
					// Keyed by type, so when two definitions share a type the later one replaces
					// the earlier one.
					dataSources[datasource.Type] = ApplyLicense_(datasource);
				}
			}

			return new DataSourceConfig(dataSources);
		}

		/// <summary>
		/// Creates a valid datasource according to current license.
		/// </summary>
		/// <param name="dataSource">Original datasource.</param>
		/// <returns>Valid datasource.</returns>
		private static DataSource ApplyLicense_(DataSource dataSource)
		{
			IDictionary<string, DataSourceColumn> columns = new Dictionary<string, DataSourceColumn>();

			// Leave only columns whose required feature is presents in license
			foreach (DataSourceColumn column in dataSource)
			{
				if (IsFeatureEnabled_(column.RequiredFeature))
				{
					// Keyed by column name; a later column with the same name replaces the earlier
					// one.
					columns[column.Name] = ApplyLicense_(column);
				}
			}

			return new DataSource(dataSource.Type, dataSource.ReadTable,
				dataSource.WriteTable, dataSource.RequiredFeature, dataSource.Index,
				columns, dataSource.Visible);
		}

		/// <summary>
		/// Creates a valid datasource column according to current license.
		/// </summary>
		/// <param name="column">Original datasource column.</param>
		/// <returns>Valid datasource column.</returns>
		private static DataSourceColumn ApplyLicense_(DataSourceColumn column)
		{
			IQueryFilter filter = null;

			// Get the type to process column filter
			Type type = ReflectionUtils.GetType(column.TypeName, column.Assembly);

			// Leave only values from enumeration column which have required feature is presents in license
			if (column.HasFilter)
			{
				filter = ApplyLicense_(column.Filter, type);
			}

			return new DataSourceColumn(column.Name, column.TypeName, column.Assembly,
				column.Label, column.RequiredFeature, column.Metadata, column.PrimaryKey,
				column.Visible, filter);
		}

		/// <summary>
		/// Creates a valid query filter according to current license.
		/// </summary>
		/// <param name="filter">Original query filter.</param>
		/// <param name="type">Enumeration type.</param>
		/// <returns>Valid query filter.</returns>
		private static IQueryFilter ApplyLicense_(IQueryFilter filter, Type type)
		{
			// From all query filter types only Enumerations filter should be manipulated
			if (filter.GetType() != typeof(EnumerationFilter))
			{
				return filter;
			}

			EnumerationFilter enumFilter = (EnumerationFilter)filter;

			// Leave only values types whose required feature is presents in license
			enumFilter.Include = ApplyLicense_(enumFilter.Include, type);
			enumFilter.Exclude = ApplyLicense_(enumFilter.Exclude, type);
			enumFilter.Values = ApplyLicense_(enumFilter.Values, type);

			return enumFilter;
		}

		/// <summary>
		/// Creates a valid filter according to current license.
		/// </summary>
		/// <param name="values">Values to filter.</param>
		/// <param name="type">Enumeration type.</param>
		/// <returns>Filtered values.</returns>
		private static ICollection<long> ApplyLicense_(IEnumerable<long> values, Type type)
		{
			// A null collection stays null rather than becoming empty, so an unset Include,
			// Exclude or Values list keeps its "not set" meaning after filtering.
			if (values == null)
			{
				return null;
			}

			ICollection<long> filteredValues = new List<long>();

			// Leave only values types whose required feature is presents in license
			foreach (long value in values)
			{
				// Each stored long is turned back into a member of the column's enumeration type
				// via its decimal text. A number that is not a named member still parses, and is
				// kept because it carries no LicensingAttribute. Values whose attribute names an
				// unlicensed feature are dropped; values without the attribute always pass.
				Enum enumValue = (Enum)Enum.Parse(type, value.ToString());

				if (ReflectionUtils.IsAttributeDefined(enumValue, typeof(LicensingAttribute)))
				{
					LicensingAttribute licensingAttribute = (LicensingAttribute)ReflectionUtils.GetEnumValueAttribute(enumValue, typeof(LicensingAttribute));

					if (!IsFeatureEnabled_(licensingAttribute.Feature))
					{
						continue;
					}
				}

				filteredValues.Add(value);
			}

			return filteredValues;
		}

		/// <summary>
		/// Indicates whether feature is licensed use it.
		/// </summary>
		/// <param name="features">The feature to check whether is licnesed to use it.</param>
		/// <returns>True if the feature is licensed, else false.</returns>
		private static bool IsFeatureEnabled_(ApplicationFeatures features)
		{
			// Feature values are combined with a bitwise AND, so a data source, column or enum
			// value whose required feature holds several flags is enabled when any one of them is
			// licensed. For example, a requirement of flags 1|4 is met by a license that enables
			// only flag 4. Each enabled feature name must parse as an ApplicationFeatures member,
			// or Enum.Parse throws.
			foreach (string feature in licensingInfo_.GetEnabledFeatures())
			{
				ApplicationFeatures enabledFeature = (ApplicationFeatures)Enum.Parse(typeof(ApplicationFeatures), feature);

				if ((enabledFeature & features) != 0)
				{
					return true;
				}
			}

			return false;
		}
		#endregion

		#region Private Fields
		private static object initLock_ = new object();
		private static IConfiguration commonConfig_;
		private static DBInfo dbInfo_;
		private static ILicensingInfo licensingInfo_;
		#endregion

		#region Private types
		private class DBConfigTasksStateManager_ : TasksScheduler.ITasksStateManager, IDisposable
		{
			#region Public Constructors
			public DBConfigTasksStateManager_(Tracer tracer,
				IMessageBroadcaster configUpdatedMessageBroadcaster)
			{
				// The state store keeps a DB manager that it gets on construction, separate from
				// the pooled factory used for the cluster validator.
				DBManager dbManager = (DBManager) (ServerConfigurationUtils.GetDBManager(tracer).Unwrap());

				store_ = ServerConfigurationUtils.GetScheduledTasksStateConfiguration(
					tracer, dbManager, configUpdatedMessageBroadcaster);
			}
			#endregion

			#region TasksScheduler.ITasksStateManager Members
			public void Write(string taskName, object value)
			{
				// Writes are done under the store's modification lock and always released in the
				// finally block, even when the assignment throws.
				store_.AcquireModificationLock();
				try
				{
					store_[taskName] = value;
				}
				finally
				{
					store_.ReleaseModificationLock();
				}
			}

			public object Read(string taskName)
			{
				// A task with no saved state reads as null rather than throwing.
				if (!store_.HasItem(taskName))
				{
					return null;
				}

				return store_[taskName];
			}
			#endregion

			#region Public IDisposable Members
			public void Dispose()
			{
				// Any exception from disposal is ignored, so disposing the state manager never
				// throws.
				try
				{
					((IDisposable)store_).Dispose();
				}
				catch{}
			}
			#endregion

			#region Private Members
			private IConfiguration store_;
			#endregion
		}
		#endregion
	}
}
