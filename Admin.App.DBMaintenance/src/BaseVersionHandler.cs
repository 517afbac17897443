/*
 * Provides the shared machinery that version-specific database maintenance handlers build on. A
 * derived handler is constructed with a schema version and must receive Init with a tracer before
 * any other call. It then reuses these helpers to run embedded SQL, copy tables to and from XML,
 * and merge configuration. Embedded scripts are found by resource-name prefixes that the
 * constructor builds from the namespace, version and DB provider. Configuration comes from
 * embedded XML resources or from DB configuration tables, and updates are merged under a
 * modification lock. Each public virtual operation here only checks concurrency against the
 * running service flags and returns false, leaving the real work to overrides.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Xml;
using Caltavex.Utils.Resources;
using Caltavex.Utils.WinOS;
using Caltavex.Backend.Server.DB;
using Caltavex.Backend.Server;
using Caltavex.Common.Events;
using Caltavex.Backend.Server.Reporting;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Common.Policy;
using Caltavex.Backend.Server.Policy;
using Caltavex.Protector.Admin.App.ManagementServer;

namespace Caltavex
{
	/// <summary>
	/// The abstract base class for version specific database maintenance handling
	/// </summary>
	public abstract class BaseVersionHandler : IVersionHandler
	{
		#region Resources

		/// <summary>
		/// Each constant's value is the same text as the constant's own name.
		/// </summary>
		internal abstract class Strings
		{
			public const string BaseVersionHandler_RoleGroup_SuperAdmin = "BaseVersionHandler_RoleGroup_SuperAdmin";
			public const string BaseVersionHandler_RoleGroup_PolicyAdmin = "BaseVersionHandler_RoleGroup_PolicyAdmin";
			public const string BaseVersionHandler_RoleGroup_LogReviewer = "BaseVersionHandler_RoleGroup_LogReviewer";
			public const string BaseVersionHandler_RoleGroup_ClientsAdmin = "BaseVersionHandler_RoleGroup_ClientsAdmin";            
			public const string BaseVersionHandler_Partition_Builtin = "BaseVersionHandler_Partition_Builtin";
		}

		#endregion // Resources

		#region configuration

		/// <summary>
		/// Selects a configuration source. GetXmlDocConfiguration_ maps Server, ServerXml,
		/// Administration and Policy to embedded XML resources. GetDBConfig_ maps Server,
		/// Administration, Policy and ScheduledReports to named DB configurations.
		/// </summary>
		internal enum Configuration
		{
			Server,
			ServerXml,
			Administration,
			Policy,
            ScheduledReports
		}

		#endregion

		#region Constants

		/// <summary>
		/// The name of the resource which holds the localized resource strings of this module
		/// </summary>
		public const string RESOURCE_NAME = "Admin.App.DBMaintenance.Strings";

		/// <summary>
		/// Full path of the mysqldump executable under the database directory, combined once per
		/// instance.
		/// </summary>
		protected readonly string DumpUtilityPath = Path.Combine(ManagementServerConstants.DatabaseDirectory,
			@"bin\mysqldump.exe");

		/// <summary>
		/// The default configuration items collection's initial capacity
		/// </summary>
		protected const int DEFAULT_CONFIGURATION_CAPACITY = 20;

		/// <summary>
		/// Folder names that become dot-separated segments of embedded resource names; the
		/// constructor appends them to the per-version prefix.
		/// </summary>
		protected const string SCRIPTS_ROOT_FOLDER = "Scripts";
		protected const string UPGRADE_FOLDER = "Upgrade";
		protected const string POST_BUILD_FOLDER = "PostBuild";
        protected const string POST_UPGRADE_FOLDER = "PostUpgrade";

		/// <summary>
		/// Embedded configuration file names; CONFIG_FILE_RESOURCE_FORMAT combines them with the
		/// module namespace to form manifest resource names.
		/// </summary>
		protected const string ADMIN_CONFIG_FILE_NAME = "adminconfigdbtable.xml";
		protected const string SERVER_CONFIG_FILE_NAME = "serverconfigdbtable.xml";
		protected const string SERVER_XML_CONFIG_FILE_NAME = "serverconfig.xml";
		protected const string POLICY_CONFIG_FILE_NAME = "policyconfigdbtable.xml";

		/// <summary>
		/// {0} is the module namespace and {1} a file name, giving for example
		/// Ns.Configuration.serverconfig.xml for SERVER_XML_CONFIG_FILE_NAME.
		/// </summary>
		protected const string CONFIG_FILE_RESOURCE_FORMAT = "{0}.Configuration.{1}";
		/// <summary>
		/// MySQL quoting with backticks; used by DropMySqlTable_.
		/// </summary>
		protected const string MYSQL_DROP_TABLE_FORMAT = "DROP TABLE `{0}`";

		/// <summary>
		/// Key that PolicyEntitiesLocalizer turns into the localized name of the default policy in
		/// SetDefaultProtectorPolicyTemplate_.
		/// </summary>
		public const string DefaultPolicyNonLocalizedName = "AllowAllLog_Policy_Name";

        #endregion

		#region Member variables

		/// <summary>
		/// The version that this handler handles
		/// </summary>
		protected int version_;

		/// <summary>
		/// The DB provider configuration info
		/// </summary>
		protected DBInfo dbInfo_;

		/// <summary>
		/// The component's tracer object
		/// </summary>
		protected Tracer tracer_;
		/// <summary>
		/// Composite formats that still hold one {0} slot for the DB provider name. The script
		/// lookups fill that slot on each call, so they always use the current provider.
		/// </summary>
		protected string defaultEmbeddedScriptPrefixFormat_;
		protected string upgradeEmbeddedScriptPrefixFormat_;
		protected string postBuildEmbeddedScriptPrefixFormat_;
        protected string postUpgradeEmbeddedScriptPrefixFormat_;
		/// <summary>
		/// Full manifest resource names of the embedded configuration files, fixed at construction.
		/// </summary>
		protected string adminConfigResourceName_;
		protected string serverConfigResourceName_;
		protected string serverXmlConfigResourceName_;
		protected string policyConfigResourceName_;

		/// <summary>
		/// The Assembly belongs to this module.
		/// </summary>
		protected Assembly myAssembly_;

		/// <summary>
		/// The module's resource manager
		/// </summary>
		protected ResourceManager resourceManager_;

		#endregion
			
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="version">The version that this handler handles</param>
		public BaseVersionHandler(int version)
		{
			// initialize members
			version_ = version;

		    // get the DB provider info
            try
            { dbInfo_ = ServerConfigurationUtils.GetDBInfo();
            }
            catch
            { dbInfo_ = new DBInfo("", "", "", "", "", 0, 0, DBProviders.MSSql, true, ""); 
            }

		    // By this point dbInfo_ holds either the server configuration's DB info or, if reading
		    // it threw for any reason, a fixed fallback with the MSSql provider. tracer_ is still
		    // null here, so that failure is not traced. This namespace is the root of every
		    // embedded resource name used below.
		    string dbMaintenanceNs = typeof (DBMaintenanceManagerFactory).Namespace;
            // The provider slot is passed in as the argument "{0}", so it survives this formatting
            // as a literal placeholder. With namespace N and version 5 this yields
            // "N.Scripts._5.{0}.", and a later string.Format with "MySql" gives
            // "N.Scripts._5.MySql.".
            defaultEmbeddedScriptPrefixFormat_ = string.Format("{0}.{1}._{2}.{3}.", dbMaintenanceNs, SCRIPTS_ROOT_FOLDER, version_, "{0}"); 
            // The subfolder formats extend the default one. Because the default is inserted as an
            // argument, its {0} stays intact: version 5 gives "N.Scripts._5.{0}.Upgrade.", and
            // likewise for PostBuild and PostUpgrade.
            upgradeEmbeddedScriptPrefixFormat_ = string.Format("{0}{1}.", defaultEmbeddedScriptPrefixFormat_, UPGRADE_FOLDER);
		    postBuildEmbeddedScriptPrefixFormat_ = string.Format("{0}{1}.", defaultEmbeddedScriptPrefixFormat_, POST_BUILD_FOLDER);
            postUpgradeEmbeddedScriptPrefixFormat_ = string.Format("{0}{1}.", defaultEmbeddedScriptPrefixFormat_, POST_UPGRADE_FOLDER);

		    adminConfigResourceName_ = string.Format(CONFIG_FILE_RESOURCE_FORMAT, dbMaintenanceNs, ADMIN_CONFIG_FILE_NAME);
		    serverConfigResourceName_ =  string.Format(CONFIG_FILE_RESOURCE_FORMAT, dbMaintenanceNs, SERVER_CONFIG_FILE_NAME);
		    serverXmlConfigResourceName_ = string.Format(CONFIG_FILE_RESOURCE_FORMAT, dbMaintenanceNs, SERVER_XML_CONFIG_FILE_NAME);
		    policyConfigResourceName_ = string.Format(CONFIG_FILE_RESOURCE_FORMAT, dbMaintenanceNs, POLICY_CONFIG_FILE_NAME);
			// The executing assembly is the one that contains this class. Every resource lookup
			// therefore reads resources embedded in this module, even when a derived handler is
			// declared in another assembly.
			myAssembly_ = Assembly.GetExecutingAssembly();
		}

		#endregion

		#region Abstract members

		/// <summary>
		/// Gets the version of the backup file
		/// </summary>
		/// <param name="version">The backup file version</param>
		public abstract bool GetBackupFileVersion(out int version);

		#endregion

		#region Protected methods
		/// <summary>
		/// Writes a DB table to xml file
		/// </summary>
		/// <param name="tableName">The table name</param>
		/// <param name="fileName">The file name</param>
		protected void TableToXmlFile_(string tableName, string fileName, ISelectFilterProvider[] filterProviders, IOfflineFilterProvider[] offlineFilterProviders)
		{
			// tracer_ is assigned only in Init, so Init must run before this method or any other
			// helper that traces.
			tracer_.Info("Save table {0} to file {1}", tableName, fileName);
			using (StreamWriter writer = new StreamWriter(fileName))
			{
				// Uses a new manager from GetDBManager_ and writes the table rows, filtered by
				// both provider sets, as XML. The using block closes the file even when writing
				// throws.
				DBUtils.WriteXml(GetDBManager_(), tableName, filterProviders, offlineFilterProviders, writer, tracer_);
			}
		}

        /// <summary>
		/// Helper method - TableFromXml_ <= for external DB ID is not an identity column
        /// </summary>
		/// <param name="tableName"> Table name</param>
		/// <param name="fileName">File name</param>
        protected void XmlFileToTable_(string tableName, string fileName)
        {
			// create db manager
			DBManager dbMgr = GetDBManager_();

		    // IDENTITY_INSERT is switched off in finally, so the table is restored to normal
		    // whether the import succeeds or fails.
		    try
		    {
                // "SET IDENTITY_INSERT ON" allows identity column insert of external DB table
                AllowIdentityInsert_(dbMgr, tableName);

                // insert elements into log table from file
                tracer_.Info("Extract file {0} to table {1}", fileName, tableName);
                // ReadXml inserts the file's rows through the same DBManager that received the SET
                // IDENTITY_INSERT statement above.
                XmlReader reader = XmlReader.Create(fileName);
				DBExportImportUtils.ReadXml(dbMgr, tableName, reader);
		    } finally
		    {
                // normalize "SET IDENTITY_INSERT OFF"
		        RemoveIdentityInsert_(dbMgr, tableName);
		    }
        }

        /// <summary>
        /// Runs only for an external DB. Errors are traced and swallowed, so a failure here, called
        /// from the finally block of XmlFileToTable_, does not replace an exception already
        /// propagating from the import.
        /// </summary>
        private void RemoveIdentityInsert_(DBManager dbMgr, string tableName)
        {
            try
            {
                if (dbInfo_.External)
                {
                    dbMgr.ExecuteNonQuery(string.Format("SET IDENTITY_INSERT [{0}] OFF", tableName));
                }
            }
            catch (Exception exp)
            {
                tracer_.Error(exp);
            }
        }

        /// <summary>
        /// Issues SET IDENTITY_INSERT with the table name in square brackets, only when dbInfo_
        /// reports an external DB. Any failure is traced and the import is still attempted.
        /// </summary>
        private void AllowIdentityInsert_(DBManager dbMgr, string tableName)
        {
            try
            {
		        tracer_.Info("_AllowIdentityInsert - External = " + dbInfo_.External);
                if (dbInfo_.External)
                {
                    dbMgr.ExecuteNonQuery(string.Format("SET IDENTITY_INSERT [{0}] ON", tableName));
                }
            }
            catch (Exception exp)
            {
                tracer_.Error(exp);
            }
        }

        /// <summary>
        /// Applies one composite-format script to every table that ShowTables returns for
        /// tablePrefix, over a single connection closed in finally. {0} receives each table name,
        /// so literal braces in the SQL must be doubled. For example, "TRUNCATE TABLE {0}" with
        /// tables log_a and log_b runs TRUNCATE TABLE log_a, then TRUNCATE TABLE log_b.
        /// </summary>
        protected void RunFormattedScripts_(string scriptFormat, string tablePrefix)
		{
            #region Preconditions

            tracer_.Info("Update tables prefix: {0} with: {1}{2}", tablePrefix, Environment.NewLine, scriptFormat);

            DBManager dbManager = GetDBManager_();
			dbManager.Connect();

			#endregion
			try
			{
				// When no table matches, nothing is executed beyond the connect and disconnect.
				IList tables = dbManager.ShowTables(tablePrefix, false);
				
				foreach (string tableName in tables)
				{
                    tracer_.Info("table name: {0}", tableName);
					// A failing statement ends the loop and propagates. Tables already processed
					// keep their changes, and the finally block still disconnects.
					dbManager.ExecuteNonQuery(string.Format(scriptFormat, tableName));
				}
			}
			finally
			{
				dbManager.Disconnect();
			}
		}

		/// <summary>
		/// Executed a general script after replacing its placeholder.
		/// </summary>
		/// <param name="script">The script.</param>
		/// <param name="placeHolder">The place holder.</param>
		/// <param name="tablePrefix">The table prefix.</param>
		protected void RunReplaceableScripts_(string script, string placeHolder, string tablePrefix)
		{
            // Same per-table loop as RunFormattedScripts_, but uses plain text replacement, so the
            // script may contain braces freely. Every occurrence of placeHolder is replaced: with
            // placeHolder "#T#", the script "UPDATE #T# SET x=0" becomes "UPDATE log_a SET x=0"
            // for table log_a.
            tracer_.Info("Update tables prefix: {0} with: {1}{2}", tablePrefix, Environment.NewLine, script);

			DBManager dbManager = GetDBManager_();
			dbManager.Connect();

			try
			{
				IList tables = dbManager.ShowTables(tablePrefix, false);

				foreach (string tableName in tables)
				{
					tracer_.Info("table name: {0}", tableName);
					dbManager.ExecuteNonQuery(script.Replace(placeHolder, tableName));
				}
			}
			finally
			{
				dbManager.Disconnect();
			}
		}
	
		/// <summary>
		/// Drops mysql table. this method generates the correct syntax
		/// </summary>
		/// <param name="tableName">Table name</param>
		protected void DropMySqlTable_(string tableName)
		{
			// Get the db manager
			DBManager dbMgr = GetDBManager_();
			// Opens its own connection for the single DROP statement and disconnects in finally,
			// even if the drop fails.
			dbMgr.Connect();

			try
			{
				// Drop table
				tracer_.Info("Delete {0}", tableName);
				dbMgr.ExecuteNonQuery(string.Format(MYSQL_DROP_TABLE_FORMAT, tableName));
			}
			finally
			{
				dbMgr.Disconnect();
			}
		}

		/// <summary>
		/// Creates and returns a domain user impersonator
		/// </summary>
		/// <returns>A new DomainUserImpersonator instance</returns>
		protected WindowsUserImpersonator GetDomainUserImpersonator_()
		{
			tracer_.Info("Create Domain User Impersonator");
			
			string userName, userDomain, password;
			// Reads the three domain-account values from the server DB configuration. The
			// configuration is disposed before the impersonator is built, so only the extracted
			// strings are used afterwards.
			using (IConfiguration config = GetDBConfig_(Configuration.Server))
			{
				userName = (string)config["domainUserName"];
				userDomain = (string)config["domainUserDomain"];
				password = (string)config["domainUserPassword"];
			}

			return new WindowsUserImpersonator(userName, userDomain, password);
		}

		/// <summary>
		/// Gets the resources matching the specified prefix and version
		/// </summary>
		/// <param name="upgradeScripts">Whether or not to get upgrade scripts</param>
		/// <returns>The resource names (relative to the current assembly)</returns>
		protected ArrayList GetEmbeddedScriptsName_(bool upgradeScripts)
		{
			// Scans every manifest resource of this module and keeps the names under this
			// version's folder for the current provider. With upgradeScripts true it keeps only
			// names under the Upgrade subfolder. With false it keeps the remaining names and
			// excludes Upgrade, PostBuild and PostUpgrade ones.
			string[] resourceNames = myAssembly_.GetManifestResourceNames();

			ArrayList result = new ArrayList(resourceNames.Length);
			// Worked example for version 5 on MySql with namespace N: prefix is
			// "N.Scripts._5.MySql." and the upgrade prefix is "N.Scripts._5.MySql.Upgrade.". So
			// "N.Scripts._5.MySql.Create.sql" goes to the non-upgrade list and
			// "N.Scripts._5.MySql.Upgrade.A.sql" to the upgrade list.
			string prefix = string.Format(defaultEmbeddedScriptPrefixFormat_, dbInfo_.DBProvider.ToString());
		    string upgradeResPrefix = string.Format(upgradeEmbeddedScriptPrefixFormat_, dbInfo_.DBProvider.ToString());
            string postBuildResPrefix = string.Format(postBuildEmbeddedScriptPrefixFormat_, dbInfo_.DBProvider.ToString());
            string postUpgradeResPrefix = string.Format(postUpgradeEmbeddedScriptPrefixFormat_, dbInfo_.DBProvider.ToString());
			
			foreach (string resourceName in resourceNames)
			{
				if (upgradeScripts)
				{
					if (resourceName.StartsWith(upgradeResPrefix) 
                        && !resourceName.StartsWith(postBuildResPrefix) && !resourceName.StartsWith(postUpgradeResPrefix))
						result.Add(resourceName);
				}
				else
				{
					if (resourceName.StartsWith(prefix) 
                        && !resourceName.StartsWith(upgradeResPrefix)
						&& !resourceName.StartsWith(postBuildResPrefix) 
                        && !resourceName.StartsWith(postUpgradeResPrefix))
						result.Add(resourceName);
				}
			}

			// Order follows GetManifestResourceNames, and ExecuteScripts_ runs the scripts in that
			// same order.
			return result;
		}

		/// <summary>
		/// Gets the scripts matching the specified script name (without file extension) with the current provider and protocol
		/// </summary>
		/// <param name="scriptName">The script name (without file extension)</param>
		/// <param name="upgrade">True for an upgrade script, False otherwise</param>
		/// <param name="postBuild">True for a post build script, False otherwise</param>
		protected string GetScript_(string scriptName, bool upgrade, bool postBuild)
		{
			// Calculate the desired prefix
			string prefix = string.Format(defaultEmbeddedScriptPrefixFormat_, dbInfo_.DBProvider.ToString());
			// postBuild is checked last, so when both flags are true the PostBuild folder wins;
			// with neither flag the script comes from the version/provider root. Example:
			// "Init.sql" with upgrade true on MSSql, version 5, namespace N resolves to
			// "N.Scripts._5.MSSql.Upgrade.Init.sql".
			string upgradeResPrefix = string.Format(upgradeEmbeddedScriptPrefixFormat_, dbInfo_.DBProvider.ToString());
			string postBuildResPrefix = string.Format(postBuildEmbeddedScriptPrefixFormat_, dbInfo_.DBProvider.ToString());
			if (upgrade)
				prefix = upgradeResPrefix;
			if (postBuild)
				prefix = postBuildResPrefix;
			
			// The composed name goes to GetResource_ unchanged, so it must match the embedded
			// resource name exactly, case included.
			return GetResource_(string.Format("{0}{1}", prefix, scriptName));
		}

		/// <summary>
		/// Gets an assembly resource as string
		/// </summary>
		/// <param name="resourceName">Resource name</param>
		/// <returns>The resource contents</returns>
		protected string GetResource_(string resourceName)
		{
			// the output query string
			string output = "";

			// get the resource stream
			Stream stream = myAssembly_.GetManifestResourceStream(resourceName);

			// open the stream reader
			using (StreamReader reader = new StreamReader(stream))
			{
				// get the query test
				output = reader.ReadToEnd();

				// Leaving the using block also disposes the reader, which closes the underlying
				// resource stream.
				reader.Close();
			}

			// Returns the whole resource as one string, decoded by StreamReader's default UTF-8
			// handling with byte-order-mark detection. If the name matched no resource, the null
			// stream makes the StreamReader constructor throw before this point.
			return output;
		}

		/// <summary>
		/// Returns an XML document based on the XMLconfiguration file in the resources
		/// </summary>
		/// <returns>The configuration table initialized with any initial values required</returns>
		internal XmlDocument GetXmlDocConfiguration_(Configuration config)
		{
		    // Maps the enum to an embedded configuration resource. ScheduledReports has no case
		    // here, so only the four listed values select a file.
		    string configurationFileName = "";
			// select the configuration file to match the requested config
			switch (config)
			{
				case Configuration.Server:
					configurationFileName = serverConfigResourceName_;
					break;
				case Configuration.ServerXml:
					configurationFileName = serverXmlConfigResourceName_;
					break;
				case Configuration.Administration:
					configurationFileName = adminConfigResourceName_;
					break;
				case Configuration.Policy:
					configurationFileName = policyConfigResourceName_;
					break;
			}

			// create the xml doc
			XmlDocument configurationFile = new XmlDocument();

			// load from resource
			configurationFile.LoadXml(GetResource_(configurationFileName));

			// Each call parses a fresh document from the resource, so a caller may change it
			// without affecting later calls.
			return configurationFile;

		}


		/// <summary>
		/// Returns an xml configuration based on the xml configuration files in the resources
		/// </summary>
		/// <returns>The configuration table initialized with any initial values required</returns>
		internal IConfiguration GetXmlConfiguration_(Configuration config)
		{
		   	// Flattens the embedded XML into an in-memory read/write configuration. The hashtable
		   	// starts at DEFAULT_CONFIGURATION_CAPACITY and grows as FillItemsFromXml adds items.
		   	XmlDocument configurationFile = GetXmlDocConfiguration_(config);
			
            Hashtable configurationItems = new Hashtable(DEFAULT_CONFIGURATION_CAPACITY);

			// read all configuration items from the file and add them to the table
			ConfigurationUtils.FillItemsFromXml(configurationItems, configurationFile.DocumentElement);

			// Writes to the returned configuration stay in memory; the embedded resource itself is
			// never changed.
			return new ReadWriteMemoryConfiguration(configurationItems);

		}

		/// <summary>
		/// Return a db manager object
		/// </summary>
		/// <returns></returns>
		protected DBManager GetDBManager_()
		{
			// Builds a new provider and DBManager from dbInfo_ on every call. Callers that need an
			// explicit connection call Connect and Disconnect themselves, as the script helpers
			// here do.
			IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer_, dbInfo_);

			return new DBManager(dbProvider, tracer_);
		}

		protected IDBManagerFactory GetDBManagerFactory_()
		{
			// Unlike GetDBManager_, this returns the factory from PooledDBManagerFactory.Instance
			// for a freshly built provider.
			IDBProvider dbProvider = DBProviderFactory.GetDBProvider(tracer_, dbInfo_);

			return PooledDBManagerFactory.Instance(dbProvider);            
		}

		/// <summary>
		/// Returns an db configuration
		/// </summary>
		/// <returns>The configuration table initialized with any initial values required</returns>
		internal IConfiguration GetDBConfig_(Configuration config)
		{
            // The one-argument form leaves UseVer30Format false on the underlying DB
            // configuration.
            return GetDBConfig_(config, false);
		}

	    internal IConfiguration GetDBConfig_(Configuration config, bool useVer30Format)
	    {
	        // Resolves the enum to a DB configuration name. ServerXml has no case here.
	        DBManager dbManager = GetDBManager_();

	        // select the configuration name to match the requested config
	        string name = "";
	        switch (config)
	        {
	            case Configuration.Server:
	                name = "serverconfig";
	                break;
	            case Configuration.Administration:
	                name = "dbadmin";
	                break;
	            case Configuration.Policy:
	                name = "policyconfig";
	                break;
	            case Configuration.ScheduledReports:
	                name = "scheduledreports";
	                break;
	        }

	        // Unwrap yields either a ReadWriteDBConfiguration directly or an
	        // EncryptingConfiguration wrapping one. In the wrapped case the format flag is set on
	        // the inner configuration but the wrapper is returned, so callers still go through
	        // encryption.
	        object o = ServerConfigurationUtils.GetDBConfiguration(tracer_, dbManager, name, null).Unwrap();
            ReadWriteDBConfiguration idbConfig = o as ReadWriteDBConfiguration;
	        IConfiguration result = idbConfig;
	        EncryptingConfiguration encConfig = o as EncryptingConfiguration;
	        if (encConfig != null)
	        {
	            idbConfig = (ReadWriteDBConfiguration) encConfig.Config;
	            result = encConfig;
	        }

            idbConfig.UseVer30Format = useVer30Format;

	        return result;
	    }

		#endregion

		#region IVersionHandler methods

		/// <summary>
		/// Renames the underlying table
		/// </summary>
		/// <param name="dbManager">The database manager to use</param>
		/// <param name="tableName">The table name</param>
		/// <param name="newTableName">The new table name</param>
		protected void RenameTable_(DBManager dbManager, string tableName, string newTableName)
		{
			// Builds provider-specific rename SQL: MySQL uses RENAME TABLE with backticks, and
			// MSSQL calls sp_rename with quoted names. The caller's manager is used without
			// connecting or disconnecting it.
			if (dbManager == null)
				throw new ArgumentNullException("dbManager");

			// this varible will hold the script for renaming the table
			string renameScript = null;

		    tracer_.Info("Renaming table '{0}' to '{1}'", tableName, newTableName);
			// check which db we are running on
			if (dbInfo_.DBProvider == DBProviders.MySql)
			{
				// create a script for renaming a MySQL table
				renameScript = string.Format("Rename Table `{0}` to `{1}`", tableName, newTableName);
			}
			else if (dbInfo_.DBProvider == DBProviders.MSSql)
			{
				// create a script for renaming a MSSQL table
				renameScript = string.Format("exec sp_rename @objname = '{0}', @newname = '{1}'", tableName, newTableName);
			}
				

			// execute the rename script
			dbManager.ExecuteNonQuery(renameScript);
		}


		/// <summary>
		/// Initializes the version handler with the specified tracer and the localized resources of the derived class
		/// </summary>		
		/// <param name="tracer">The tracer to use</param>
		public void Init(Tracer tracer)
		{
			#region Precondition

			// Must be called before other methods: the helpers trace through tracer_, and the
			// server config update localizes names through resourceManager_.
			tracer_ = tracer;

			#endregion

			// Opens the manager by this module's fixed RESOURCE_NAME, so localized role-group and
			// partition names come from this module's strings, whatever the derived class.
			resourceManager_ = LocalizationUtils.OpenResource(BaseVersionHandler.RESOURCE_NAME);
		}

		# endregion
		#region Abstract methods

        /// <summary>
        /// Rules in priority order: a running schema operation blocks everything, and the same
        /// operation cannot run twice. A schema operation needs nothing else running, and key
        /// backup and key restore exclude each other. Configuration backup, configuration restore,
        /// log backup and automatic maintenance each exclude listed partners. Any violation throws
        /// SOperationAbortedException carrying the running flags.
        /// </summary>
        protected virtual void CheckConcurrency_(ServiceTypes currentService, ServiceTypes runningServices)
        {
            tracer_.Info("Checking concurrency. running services- {0}. current service {1}.", runningServices.ToString(), currentService.ToString());
            bool errorDetected = false;
            // ServiceTypes is tested as a bit set. Example: with running = UpgradeSchema and
            // current = BackupLogs, this first test matches and the call is refused.
            if (
                ((runningServices & ServiceTypes.CreateSchema) != 0) ||
                ((runningServices & ServiceTypes.UpgradeSchema) != 0) ||
                ((runningServices & ServiceTypes.PostUpgradeSchema) != 0) ||
                ((runningServices & ServiceTypes.DeleteSchema) != 0)
                )
            {
                tracer_.Error("No operation can run in case schema is changing");
                errorDetected = true;
            }
            // Same operation can't run 2 times
            else if ((runningServices & currentService) != 0)
            {
                tracer_.Error("This operation is already running");
                errorDetected = true;
            }
            else
            {
                // Reached only when no schema operation is running and the current operation is
                // not already running. Example: running = BackupKeys with current = RestoreKeys
                // fails, while running = BackupLogs with current = BackupKeys passes, because no
                // case checks that pair.
                switch (currentService)
                {
                    case ServiceTypes.CreateSchema:
                    case ServiceTypes.DeleteSchema:
                    case ServiceTypes.UpgradeSchema:
                    case ServiceTypes.PostUpgradeSchema:
                        // Any running flag at all blocks a schema change; for example, running =
                        // BackupLogs with current = CreateSchema is refused.
                        if (runningServices != 0)
                        {
                            tracer_.Error("Can not change schema during other oprations");
                            errorDetected = true;
                        }
                        break;
                    case ServiceTypes.BackupKeys:
                        if ((runningServices & ServiceTypes.RestoreKeys) != 0)
                        {
                            tracer_.Error("Can not backup keys during restore");
                            errorDetected = true;
                        }
                        break;
                    case ServiceTypes.RestoreKeys:
                        if ((runningServices & ServiceTypes.BackupKeys) != 0)
                        {
                            tracer_.Error("Can not restore keys during backup");
                            errorDetected = true;
                        }
                        break;
                        #region Backup/Restore Configuration
                    case ServiceTypes.BackupSystemConfiguration:
                        if (
                            ((runningServices & ServiceTypes.RunAutomaticMaintenance) != 0) ||
                            ((runningServices & ServiceTypes.RestoreSystemConfiguration) != 0))
                        {
                            tracer_.Error("Can not backup Configuration during maintenance or during restore configuration");
                            errorDetected = true;
                        }
                        break;
                    case ServiceTypes.RestoreSystemConfiguration:
                        if (
                            ((runningServices & ServiceTypes.RunAutomaticMaintenance) != 0) ||
                            ((runningServices & ServiceTypes.BackupSystemConfiguration) != 0)
                            )
                        {
                            tracer_.Error("Can not restore Configuration during maintenance or during backup configuration");
                            errorDetected = true;
                        }
                        break;
                    case ServiceTypes.BackupLogs:
                        if ((runningServices & ServiceTypes.RunAutomaticMaintenance) != 0)
                        {
                            tracer_.Error("Can not backup logs during maintenance");
                            errorDetected = true;
                        }
                        break;
                    // Automatic maintenance waits for configuration backup, configuration restore
                    // and log backup, matching the reverse checks in those cases. Key backup and
                    // key restore do not block it.
                    case ServiceTypes.RunAutomaticMaintenance:
                        if ((runningServices & ServiceTypes.RestoreSystemConfiguration) != 0
                            || (runningServices & ServiceTypes.BackupLogs) != 0
                            || (runningServices & ServiceTypes.BackupSystemConfiguration) != 0
                            )
                        {
                            tracer_.Error("Can not run automatic maintenance");
                            errorDetected = true;
                        }
                        break;
                        #endregion
                }
            }
            if (errorDetected)
            {
                // Conflicts are traced as they are found, then one exception reports the refusal
                // together with the running flags.
                throw new SOperationAbortedException(Utils.Exceptions.Errors.ERR_USER_ACTION_NOT_POSSIBLE, runningServices);
            }
        }

		/// <summary>
		/// Runs all the specified scripts
		/// </summary>
		/// <param name="scriptsNames">The names of scripts to run (relative to Scripts/_{version}/{provider} folder</param>
		protected void ExecuteScripts_(ArrayList scriptsNames)
		{
			// All scripts share one connection, closed in finally even on failure. They run in
			// list order, and the first DBException stops the batch with earlier scripts already
			// applied. That exception is wrapped together with the failing resource name, while
			// other exceptions pass through unwrapped.
			DBManager dbManager = GetDBManager_();
			dbManager.Connect();

            try
            {
                foreach (string script in scriptsNames)
                {
                    tracer_.Info("Execute script- {0}", script);
                    try
                    {
                        // Each entry is a full manifest resource name, and its whole text is sent
                        // as a single non-query command.
                        dbManager.ExecuteNonQuery(GetResource_(script));
                    }
                    catch (DBException exp)
                    {
                        throw new SOperationAbortedException(exp, Errors.ERR_DB_UPGRADE_SCRIPT_FAILURE, script);
                    }
                }
            }
            finally
            {
                dbManager.Disconnect();
            }
		}

        protected ArrayList GetPostBuildEmbeddedScriptsName_()
        {
            // Collects every resource under the PostBuild subfolder of this version's
            // current-provider folder, for example names starting "N.Scripts._5.MySql.PostBuild.".
            string[] resourceNames = myAssembly_.GetManifestResourceNames();

            ArrayList result = new ArrayList(resourceNames.Length);
            string postBuildResPrefix = string.Format(postBuildEmbeddedScriptPrefixFormat_, dbInfo_.DBProvider.ToString());

			foreach (string resourceName in resourceNames)
			{				
                if (resourceName.StartsWith(postBuildResPrefix))
                    result.Add(resourceName);
			}

			return result;
		}

        /// <summary>
        /// Updates the administration configuration from the embedded configuration file
        /// </summary>
        protected virtual void UpdateAdminConfig_()
        {
            // Opens the Administration DB configuration and the embedded admin XML defaults, lets
            // VersionHandlerUtils.UpdateAdminConfig reconcile them, then disposes both.
            using (IConfiguration dbCnfg = GetDBConfig_(Configuration.Administration))
            {
                tracer_.Info("Read adminconfigdbtable.xml");
                using (IConfiguration xmlCnfg = GetXmlConfiguration_(Configuration.Administration))
                {
					VersionHandlerUtils.UpdateAdminConfig(tracer_, dbCnfg, xmlCnfg);
                }
            }
        }

        /// <summary>
        /// Updates the policy configuration from the embedded configuration file
        /// </summary>
        protected virtual void UpdatePolicyConfig_()
        {
            // Same pairing as UpdateAdminConfig_, for the Policy DB configuration and the embedded
            // policy XML defaults.
            using (IConfiguration dbCnfg = GetDBConfig_(Configuration.Policy))
            {
                tracer_.Info("Read policyconfigdbtable.xml");
                using (IConfiguration xmlCnfg = GetXmlConfiguration_(Configuration.Policy))
                {
					VersionHandlerUtils.UpdatePolicyConfig(tracer_, dbCnfg, xmlCnfg);
				}
            }
        }

		protected virtual void FillRestoredItems_()
		{
		    // Restores built-in content in a fixed order: containers first, then DLP policy
		    // elements through the server configuration, then built-in queries and reports.
		    VersionHandlerUtils.UpdateBuiltinContainers(dbInfo_, tracer_, resourceManager_);
            using (IConfiguration cnfg = GetDBConfig_(Configuration.Server))
            {
                VersionHandlerUtils.AddDLPPoliciesElements(tracer_, cnfg, dbInfo_);
            }
            VersionHandlerUtils.AddBuiltinQueries(tracer_, dbInfo_);
            VersionHandlerUtils.AddBuiltinReports(tracer_, dbInfo_);
		}

        /// <summary>
        /// Updates existing items and add missing items in the server configuration table.
        /// </summary>
        /// <param name="fillRestoredItems">The fill restored items.</param>
        protected virtual void UpdateServerConfigTable_(bool fillRestoredItems)
        {
            // Every exception except SOperationAbortedException is wrapped as
            // ERR_DB_DATA_UPDATE_FAILURE, so callers handle a single exception type.
            try
            {
                tracer_.Info("Update server configuration");

                using (IConfiguration cnfg = GetDBConfig_(Configuration.Server))
                {
                    // The modification lock is held across the whole sequence and released in
                    // finally, even if a step throws.
                    cnfg.AcquireModificationLock();

                    try
                    {
						tracer_.Info("Read serverconfigdbtable.xml");
                        
						using (IConfiguration xmlCnfg = GetXmlConfiguration_(Configuration.Server))
						{
							// Merges the embedded server defaults into the DB configuration before
							// the localization, key and policy steps below run.
							cnfg.AddAllItems(xmlCnfg);
						}						

						VersionHandlerUtils.LocalizeRoleGroupNames(cnfg, resourceManager_);

						VersionHandlerUtils.LocalizePartitionGroupNames(cnfg, resourceManager_);

						VersionHandlerUtils.UpdateCryptoKeys(tracer_, cnfg);

                        VersionHandlerUtils.UpdateIISConfig(tracer_, cnfg);

                        tracer_.Info("Update initial server culture- {0}", LocalizationUtils.CultureInfo.Name);
                        // Culture name and install time are overwritten on every call with the
                        // current LocalizationUtils culture and the local time.
                        cnfg["cultureName"] = LocalizationUtils.CultureInfo.Name;

                        tracer_.Info("Update installation time");
                        cnfg["installDateTime"] = DateTime.Now;

                        // License keys are read from the ManagementServerConstants files only when
                        // fillRestoredItems is true. A missing file throws and is reported as
                        // ERR_DB_DATA_UPDATE_FAILURE.
                        if (fillRestoredItems)
                        {
							tracer_.Info("Update license keys");

                            string publicKey = File.ReadAllText(ManagementServerConstants.LicensePublicKeyFile);
                            string licenseKey = File.ReadAllText(ManagementServerConstants.DefaultLicenseFile);
                            cnfg["licensingPublicKey"] = publicKey;
                            cnfg["licensingLicenseKey"] = licenseKey;
                            cnfg["licensingInstallation"] = DateTime.Now;

                        }

                        tracer_.Info("Save db password hash");
                        VersionHandlerUtils.InsertHashedPassword(cnfg, dbInfo_);
                        
                        tracer_.Info("Generating and saving cluster identifier");                        
						// Every call generates a new cluster identifier, 32 hex digits without
						// dashes under the "N" format, replacing any earlier value.
						cnfg["clusterIdentifier"] = Guid.NewGuid().ToString("N");

						VersionHandlerUtils.ConfigureShadowsRepository(tracer_, cnfg);

						tracer_.Info("Insert xml policies to server config table");
						VersionHandlerUtils.InsertPoliciesToDatabase(tracer_, cnfg);

                    }
                    finally
                    {
                        cnfg.ReleaseModificationLock();
                    }
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch(Exception e)
            {
                throw new SOperationAbortedException(e, Errors.ERR_DB_DATA_UPDATE_FAILURE);
            }
        }

        /// <summary>
        /// Make sure that default proteted policy template is allow + log
        /// </summary>
        protected virtual void SetDefaultProtectorPolicyTemplate_()
        {
            // Finds the default policy by its localized name in the current culture and stores
            // that policy's Id as defaultPolicyId in the server configuration.
            try
            {
                tracer_.Info("Update the default protector policy template to allow + log");

                // parse xml to get inserted policies
                PolicyEntitiesLocalizer localizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
                string defaultPolicyName = localizer.GetString(DefaultPolicyNonLocalizedName);

                using (IConfiguration cnfg = GetDBConfig_(Configuration.Server))
                {
                    using (IDBManagerFactory dbMgrFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
                    {
                        // The policy data source takes its export/import plug-in setting from the
                        // same server configuration it later updates.
                        using (DBPolicyDataSource dataSource = new DBPolicyDataSource(tracer_, dbMgrFactory, cnfg["exportImportPlugIns"] as string))
                        {
                            object defaultPolicyId = dataSource.GetPolicy(defaultPolicyName, false, false).Id;

                            // The lock surrounds only the single write of defaultPolicyId.
                            cnfg.AcquireModificationLock();
                            cnfg["defaultPolicyId"] = defaultPolicyId;
                            cnfg.ReleaseModificationLock();
                        }
                    }
                }
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception exp)
            {
                throw new SOperationAbortedException(exp, Errors.ERR_DB_DATA_UPDATE_FAILURE);
            }
        }

        protected ArrayList GetPostUpgradeEmbeddedScriptNames_()
        {
            // Same scan as GetPostBuildEmbeddedScriptsName_, but for the PostUpgrade subfolder,
            // for example "N.Scripts._5.MSSql.PostUpgrade."; ExecutePostUpgradeScripts_ runs the
            // result.
            string[] resourceNames = myAssembly_.GetManifestResourceNames();

            ArrayList result = new ArrayList(resourceNames.Length);
            string postUpgradeResPrefix = string.Format(postUpgradeEmbeddedScriptPrefixFormat_, dbInfo_.DBProvider.ToString());

            foreach (string resourceName in resourceNames)
            {
                if (resourceName.StartsWith(postUpgradeResPrefix))
                    result.Add(resourceName);
            }

            return result;
        }
        /// <summary>
		/// Upgrades the schema to the next version
		/// </summary>
		protected virtual void ExecuteUpgradeScripts_()
		{
            // Runs every Upgrade-subfolder script for this version and provider through
            // ExecuteScripts_, so the first failing script aborts the rest.
            tracer_.Info("Execute upgrade scripts");
			// on general on all versions this function will just execute all 
			// the .sql file located in the embedded resources.
		    ArrayList upgradeScripts = GetEmbeddedScriptsName_(true);

			ExecuteScripts_(upgradeScripts);
		}

        /// <summary>
        /// Executes the post upgrade scripts.
        /// </summary>
        protected virtual void ExecutePostUpgradeScripts_()
        {
            // Post-upgrade scripts follow the same one-connection, stop-at-first-failure rules as
            // the upgrade scripts.
            tracer_.Info("Execute Post Upgrade Schema scripts");
            // on general on all versions this function will just execute all 
            // the .sql file located in the embedded resources.
            ArrayList postUpgradeScripts = GetPostUpgradeEmbeddedScriptNames_();

            ExecuteScripts_(postUpgradeScripts);
        }

        /// <summary>
		/// insert new report that we ship with this version that did not exist in the
		/// previous version.
		/// </summary>
		/// <param name="generatorsIdList">The String of where to insert the new reports at.</param>
		protected virtual void InsertNewBuiltinReports_(IList generatorsIdList)
        {
            // Works in two phases. First it copies the reportGenerators setting from the embedded
            // server XML under the modification lock. Then it scans the built-in report files and
            // inserts only reports whose generatorId is in generatorsIdList. Only the second phase
            // wraps failures as ERR_DB_BUILTIN_REPORTS_UPDATE_FAILURE.
            tracer_.Info("Add built in reports");

            using (IDBManagerFactory dbMgrFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
            using (DBReportDataSource reportsDataSource = new DBReportDataSource(tracer_, dbMgrFactory))
            {
                // Update the reports generators string config parameter
                using (IConfiguration cnfg = GetDBConfig_(Configuration.Server))
                {
                    cnfg.AcquireModificationLock();
                    try
                    {
                        using (IConfiguration xmlCnfg = GetXmlConfiguration_(Configuration.Server))
                        {
                            tracer_.Info("Update 'ReportGeneratorsString' at Configuration Table");
                            // Overwrites the stored value outright rather than merging, so it
                            // matches this version's embedded default.
                            cnfg["reportGenerators"] = xmlCnfg["reportGenerators"];
                        }
                    }
                    finally
                    {
                        cnfg.ReleaseModificationLock();
                    }
                }

                // Add the new builtin reports
                try
                {
                    XmlDocument doc = null;
                    string[] reportFiles = Directory.GetFiles(ManagementServerConstants.BuiltinReportsDirectory, "*.xml");
                    // extract reports files with language suffix
                    IList localizedFiles = VersionHandlerUtils.ExtractLocalizedXmlFilesFromList(reportFiles);

                    foreach (string reportFile in localizedFiles)
                    {
                        doc = new XmlDocument();
                        doc.Load(reportFile);
                        foreach (XmlNode report in doc.DocumentElement.ChildNodes)
                        {
                            // Compares the report's metadata generatorId with the list. For
                            // example, the list {"g1"} inserts only reports whose metadata has
                            // generatorId="g1", and skips all others.
                            if (generatorsIdList.Contains(ExtractReportGeneratorId_(report)))
                            {
                                tracer_.Info("Insert new Builtin report - {0}", report.Name);
                                reportsDataSource.InsertReport(ProtectorReport.CreateOfflineReport(report.OuterXml));
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    throw new SOperationAbortedException(exp, Errors.ERR_DB_BUILTIN_REPORTS_UPDATE_FAILURE);
                }
            }
        }

        /// <summary>
        /// Reads the generatorId attribute from the report's metadata child element, passing true
        /// to both XmlUtils lookups.
        /// </summary>
        private static string ExtractReportGeneratorId_(XmlNode report)
		{
			XmlElement metadata = (XmlElement)XmlUtils.GetNode(report, "metadata", true);
			string generatorId = XmlUtils.GetAttributeValue(metadata, "generatorId", true);
			return generatorId;
		}

        /// <summary>
        /// Create all new tables which are not existed before.
        /// </summary>
        /// <param name="scriptsList"></param>
        protected void ExecuteNewUpgradeScripts_(string[] scriptsList)
        {
            // Each entry of scriptsList is a format string whose {0} receives a provider token,
            // and the result is prefixed with this version's provider folder. Example on MSSql,
            // version 5, namespace N: "T_{0}.sql" becomes "T_MsSql.sql", then
            // "N.Scripts._5.MSSql.T_MsSql.sql".
            tracer_.Info("Create new tables on Upgrade");
            // open the script
            DBManager dbMgr = GetDBManager_();
            ArrayList allScripts = new ArrayList(scriptsList);
            string allScriptsPrefix = string.Format(defaultEmbeddedScriptPrefixFormat_, dbMgr.DBInfo.DBProvider.ToString());
            // The token is spelled MsSql or MySql independently of the enum name used in the
            // prefix, and any provider other than MSSql gets MySql.
            string providerToken = (dbMgr.DBInfo.DBProvider == DBProviders.MSSql) ? "MsSql" : "MySql";

            for (int i = 0; i < allScripts.Count; i++)
            {
                string script = string.Format(allScripts[i].ToString(), providerToken);
                script = string.Format("{0}{1}", allScriptsPrefix, script);
                allScripts[i] = script;
            }

            // dbMgr here only supplies provider information; the scripts run on a separate manager
            // that ExecuteScripts_ opens and closes.
            ExecuteScripts_(allScripts);
        }

        /// <summary>
        /// Helper method - Executes the given query using the give DBManager and logs the execution before and on failure.
        /// </summary>
        /// <param name="dbManager"></param>
        /// <param name="query"></param>
        protected void ExecuteNonQuery_(DBManager dbManager, string query)
        {
            // Logs the query before running it, and on failure logs it again with the exception,
            // then rethrows with the original stack trace kept.
            tracer_.Info("Executing query: {0}", query);

            try
            {
                dbManager.ExecuteNonQuery(query);
            }
            catch(Exception exp)
            {
                tracer_.Error(exp, "Failed to run query: {0}", query);
                throw;
            }
        }

		#endregion

		#region IDBVersionHandler Members

		/// <summary>
		/// The version that this handler supports
		/// </summary>
		public int Version
		{
			get
			{
				// The constructor's version, which also appears in every script resource prefix as
				// _{version}.
				return version_;
			}
		}

		/// <summary>
		/// Base behavior shared by every operation below: when validateConcurrency is true, check
		/// this operation's flag against runningServices, which throws on conflict, then return
		/// false.
		/// </summary>
		public virtual bool BackupKeys(ServiceTypes runningServices, bool validateConcurrency, string fileName, string password)
		{
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.BackupKeys, runningServices);
            }
			return false;
		}

		public virtual bool RestoreKeys(ServiceTypes runningServices, bool validateConcurrency, string fileName, string password)
		{
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.RestoreKeys, runningServices);
            }
			return false;
		}

		public virtual bool BackupConfiguration(ServiceTypes runningServices, bool validateConcurrency, string fileName, string filePassword)
		{
		    if (validateConcurrency)
		    {
		        CheckConcurrency_(ServiceTypes.BackupSystemConfiguration, runningServices);
		    }

		    return false;
		}

        public virtual bool RestoreConfiguration(ServiceTypes runningServices, bool validateConcurrency, string fileName, string filePassword)
		{			
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.RestoreSystemConfiguration, runningServices);
            }

			return false;
		}

        public virtual bool BackupLogs(ServiceTypes runningServices, bool validateConcurrency, string fileName)
        {            
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.BackupLogs, runningServices);
            }

            return false;
        }

		public virtual bool CreateSchema(ServiceTypes runningServices, bool validateConcurrency, bool fillRestoredItems)
		{
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.CreateSchema, runningServices);
            }
			return false;
		}

        public virtual bool DeleteSchema(ServiceTypes runningServices, bool validateConcurrency)
        {
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.DeleteSchema, runningServices);
            }
            return false;
        }
        
		public virtual bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
		{
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.UpgradeSchema, runningServices);
            }
            return false;
		}

        public virtual bool PostUpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
		{
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.PostUpgradeSchema, runningServices);
            }
            return false;
		}

        /// <summary>
        /// RecreateLogViews has no case in the concurrency switch, so only a running schema
        /// operation or a second RecreateLogViews refuses it.
        /// </summary>
        public virtual bool RecreateLogViews(ServiceTypes runningServices, bool validateConcurrency)
		{
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.RecreateLogViews, runningServices);
            }

			return false;
		}

        protected virtual void DropView_(DBManager dbManager, string tableName)
        {
            if (dbManager == null)
            {
                throw new ArgumentNullException("dbManager");
            }

            // build query 
            IQueryBuilder qb = dbManager.QueryBuilder;
            // Drops the view only when IsExistingTable reports the name. The DROP VIEW text comes
            // from the manager's query builder, so quoting follows that provider.
            if (dbManager.IsExistingTable(tableName))
            {
                dbManager.ExecuteNonQuery(qb.DropView(qb.TableName(tableName)).ToString());
            }
        }

        public virtual bool RunAutomaticMaintenance(ServiceTypes runningServices, bool validateConcurrency, IDictionary<LogTables, int> tablesDepth, string databaseDataPath, int databaseFreeSpaceLimit, IConfiguration dbAdminConfig, out bool emergencyPurgePerformed)
		{
            if (validateConcurrency)
            {
                CheckConcurrency_(ServiceTypes.RunAutomaticMaintenance, runningServices);
            }
			// C# requires the out parameter to be assigned before returning; the base reports that
			// no emergency purge happened.
			emergencyPurgePerformed = false;
			return false;
		}

		#endregion
	}
}
