/*
 * Manages one database schema version: it builds a fresh schema, upgrades an older one in place,
 * runs scheduled maintenance on the rotating log tables, and backs up logs or configuration.
 * UpgradeSchema runs a fixed sequence: SQL scripts, index creation, table renames, then merges of
 * the XML and database configuration, built-in report and policy upgrades, and finally removal of
 * unassociated built-in policies. Any failure is rethrown as SOperationAbortedException.
 * RunAutomaticMaintenance stores the admin configuration, data path and free-space limit in
 * fields, which the creation-date, max-days and quota helpers then read, so those helpers only
 * work after that call has set them. Log backups call the external dump utility and zip its
 * output, while configuration backup and restore are passed on to BackupHandler_3410.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

using Caltavex.Backend.Server.DB;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using SystemErrors = Caltavex.Utils.Exceptions.Errors;
using Caltavex.Utils.Resources;
using Caltavex.Utils.WinOS;
using Caltavex.Backend.Server.Policy;

using ManagementServerConstants = Caltavex.Protector.Admin.App.ManagementServer.ManagementServerConstants;

namespace Caltavex
{
    /// <summary>
    /// Upgrade from 3.4.7401
    /// </summary>
    public class Handler_3410 : BaseVersionHandler
    {
	#region Constants
	/// <summary>
	/// String tables used by the upgrade steps. The class is abstract so it cannot be instantiated
	/// and only serves as a holder for its constants.
	/// </summary>
	private abstract class Constants
	{
	    // DO NOT localize this!
	    public const string GlobalPolicySettingsName = "GlobalPolicySettings_Policy_Name";
	    /// <summary>
	    /// Used as the prefix of per-culture configuration keys, such as "defaultpolicy.de-DE",
	    /// which UpgradeBuiltInComponents_ removes from the server configuration.
	    /// </summary>
	    public const string DefaultPolicyName = "defaultpolicy";
	    /// <summary>
	    /// Passed as-is to ExecuteNewUpgradeScripts_ on every upgrade, whatever the provider. Each
	    /// name keeps a {0} placeholder in the form the base method receives it.
	    /// </summary>
	    public static readonly string[] NewUpgradeTablesScripts = new string[] {
		"CreateAdminEventsTable.{0}.sql",
		"CreateDeviceEventsTable.{0}.sql",
		"CreateDataEventsTable.{0}.sql",
		"CreateHdeEventsTable.{0}.sql",
		"CreateServerEventsTable.{0}.sql",
		"CreateShadowDataTable.{0}.sql",
		"CreateApplicationGroupsTable.{0}.sql",
		"CreateApplicationInfoTable.{0}.sql",
		"CreateDefinitionItemsTable.{0}.sql",
		"CreateDefinitionRelationsTable.{0}.sql",
		"CreateExecutableForApplication.{0}.sql",
		"CreateExecutableInfoTable.{0}.sql",
		"CreatePolicyDefinitionsTable.{0}.sql"
            };

	    /// <summary>
	    /// Run only when dbInfo_.External is true, after the common table scripts.
	    /// </summary>
	    public static readonly string[] MsSqlNewUpgradeTablesScripts = new string[] {
		"CreateFetchRecordsStoredProc.{0}.sql"
            };

	    /// <summary>
	    /// Wrapped in an ArrayList and given to InsertNewBuiltinReports_ at the start of
	    /// UpgradeBuiltInComponents_.
	    /// </summary>
	    public static readonly string[] NewUpgradeBuiltinReports = new string[] {
		"InspectorDataClassified",
		"CustomizablePortLogs",
		"CustomizableDataLogs",
		"CustomizableHardDiskLogs",
		"CustomizableServerLogs",
		"CustomizableAdministrativeLogs",
		"CustomizableAllLogs"
            };

	    public static readonly string[] NewUpgradeBuiltinDlpPolicies = new string[] {
		"(Built-in Data Control Policy) HIPAA Best Practices.en-US.spl",
		"(Built-in Data Control Policy) PCI DSS Best Practices.en-US.spl",
		"(Built-in Port and Device Control Agent Policy) Default Agent Policy.en-US.spl",
		"(Built-in Port and Device Control Policy) Allow All - No Logging.en-US.spl",
		"(Built-in Port and Device Control Policy) Allow All + Log.en-US.spl",
		"(Built-in Port and Device Control Policy) Block All - No Logging.en-US.spl",
		"(Built-in Port and Device Control Policy) Block All + Log.en-US.spl",
		"(Built-in Port and Device Control Policy) HIPAA Best Practice - aggressive.en-US.spl",
		"(Built-in Port and Device Control Policy) HIPAA Best Practice - standard.en-US.spl",
		"(Built-in Port and Device Control Policy) PCI DSS Best Practice.en-US.spl",
		"(Built-in Port and Device Control Policy) SOX Best Practice - Aggressive.en-US.spl",
		"(Built-in Port and Device Control Policy) SOX Best Practice - Standard.en-US.spl",
		"(Built-in Settings Policy) Global Policy Settings.en-US.spl"
            };

	    /// <summary>
	    /// Each name becomes an XPath attribute filter when the eventProcessors section is rebuilt,
	    /// so it must match a processor name in the template exactly. Processors are appended in
	    /// this order.
	    /// </summary>
	    public static readonly string[] EventProcessorsNames = new string[] {
		"Inspector Event Data Processor",
		"Event Data Processor",
		"Application Event Resolver",
		"File Shadow Writer",
		"Event Writer",
		"Domain Updater",
		"Secret Updater",
		"Client Alert Action Dispatcher",
		"Event Sequence Checker",
            };
	}
	#endregion

	#region Members
	/// <summary>
	/// Passed to the base constructor, reported by GetBackupFileVersion, and written as the first
	/// line of the version file inside a log backup.
	/// </summary>
	private const int VERSION = 3410;
	/// <summary>
	/// Set only by RunAutomaticMaintenance. GetCreationDate_, SetCreationDate_, GetMaxDays_ and
	/// IsPurgeNeeded_ dereference it, so it must be set before any of those run.
	/// </summary>
	private IConfiguration dbAdminConfig_;
	/// <summary>
	/// Directory whose size and free disk space drive the quota purge. Set only by
	/// RunAutomaticMaintenance.
	/// </summary>
	private string databaseDataPath_;
	/// <summary>
	/// Free disk space threshold in megabytes, compared directly with the megabyte free-space
	/// figure in IsPurgeNeeded_.
	/// </summary>
	private int databaseFreeSpaceLimit_;
	#endregion

	#region Constructors
	public Handler_3410()
	    : base(VERSION)
	{
	}
	#endregion

	#region Methods
	/// <summary>
	/// Always succeeds and reports this handler's own version number.
	/// </summary>
	public override bool GetBackupFileVersion(out int version)
	{
	    version = VERSION;
	    return true;
	}

	/// <summary>
	/// Creates the database schema for this version
	/// </summary>
	/// <param name="runningServices">
	/// Indicates which components of the system are currently running.
	/// </param>
	/// <param name="validateConcurrency">
	/// Specify if to validate concurrency before running the command.
	/// </param>
	/// <param name="fillRestoredItems">
	/// indicate if to fill restored items like archived policies and logs.
	/// </param>
	/// <returns>
	/// True on success, otherwise false.
	/// </returns>
	public override bool CreateSchema(ServiceTypes runningServices, bool validateConcurrency, bool fillRestoredItems)
	{
	    // Order matters: concurrency check, schema scripts, server configuration, admin
	    // configuration, policy configuration, then optional restored items.
	    tracer_.Info("Create schema of {0}", version_);
	    if(validateConcurrency)
	    {
		// The caller is identified as the installer when checking which running services conflict.
		CheckConcurrency_(ServiceTypes.Installer, runningServices);
	    }

	    VersionHandlerUtils.CreateNewSchema(dbInfo_,
		tracer_,
		GetEmbeddedScriptsName_(false),
		GetPostBuildEmbeddedScriptsName_(),
		myAssembly_);

	    // Fills the server configuration table from the XML template and adds install-time values
	    // such as culture, install time, password hash and a new cluster identifier.
	    UpdateServerConfigTable_();

	    UpdateAdminConfig_();

	    UpdatePolicyConfig_();

	    // Restored items such as archived policies and logs are filled only when the caller asks
	    // for them.
	    if(fillRestoredItems)
	    {
		FillRestoredItems_();
	    }

	    return true;
	}

	/// <summary>
	/// Try to upgrade this version to next version.
	/// </summary>
	/// <param name="runningServices">
	/// Indicates which components of the system are currently running.
	/// </param>
	/// <param name="validateConcurrency">
	/// Specify if to validate concurrency before running the command.
	/// </param>
	/// <returns>
	/// True on success, otherwise false.
	/// </returns>
	public override bool UpgradeSchema(ServiceTypes runningServices, bool validateConcurrency)
	{
	    try
	    {
		tracer_.Info("{0} UpgradeSchema.", version_.ToString());
		if(validateConcurrency)
		{
		    CheckConcurrency_(ServiceTypes.ManagementService, runningServices);
		}

		// Scripts run first so that the new tables exist before any later step reads or writes
		// them.
		ExecuteUpgradeScripts_();

		// Index creation failures are only logged, so the upgrade continues without the index.
		CreateUsersSIDIndex_();

		// change the name of ServerEvents but add 'old' prefix to due to version compatibility support
		RenameServerEventsTables_();

		// upgrade Server Config files
		//
		UpgradeServerXmlConfigFile_();
		// Copies new keys from the XML template into the database server configuration. This
		// includes exportImportPlugIns, which UpgradeBuiltInComponents_ reads later, so this call
		// must come first.
		UpgradeServerConfigTable_();

		// upgrade DB Admin config
		//
		UpgradeAdminConfig_();
    
		// Inserts new built-in reports and converts the legacy global settings policy into a
		// stored policy. It must run before the cleanup below, so the newly produced built-in
		// policies are present when unassociated ones are pruned.
		UpgradeBuiltInComponents_();

		// Remove built-in policies with no associations
		// This should be done after producing new versions of built in policies
		// so that these wont be removed if unused after the upgrade
		RemoveBuiltInPoliciesWithNoAssociations_();
	    }
	    catch(Exception exc)
	    {
		// The check compares exact types, so only SOperationAbortedException itself passes through
		// unchanged. Derived exceptions and every other exception are wrapped with
		// FAILED_TO_UPGRADE_COMPONENT, keeping the original as the inner exception.
		if(exc.GetType().Equals(typeof(SOperationAbortedException)))
		{
		    throw;
		}
		throw new SOperationAbortedException(
				exc,
				SystemErrors.FAILED_TO_UPGRADE_COMPONENT);
	    }
	    // Failures always surface as exceptions, never as a false result.
	    return true;
	}

	/// <summary>
	/// Run DB Maintenance.
	/// </summary>
	/// <param name="runningServices">
	/// Indicates which components of the system are currently running.
	/// </param>
	/// <param name="validateConcurrency">
	/// Specify if to validate concurrency before running the command.
	/// </param>
	/// <param name="tablesDepth">
	/// contain the new depth to be configured</param>
	/// <param name="databaseDataPath">
	/// if database is external the path may be - \\hostname\database_directory
	/// </param>
	/// <param name="databaseFreeSpaceLimit">
	/// Specify the database free space limit to be used.
	/// </param>
	/// <param name="dbAdminConfig">
	/// Specify db admin configuration to used.
	/// </param>
	/// <param name="emergencyPurgePerformed">
	/// Indicate if emergency purge was performed in the maintenance task.
	/// If so, indicate this task to rebuild the SQL server indexes.
	/// </param>
	/// <returns>
	/// True on success, otherwise false.
	/// </returns>
	public override bool RunAutomaticMaintenance(ServiceTypes runningServices,
						     bool validateConcurrency,
						     IDictionary<LogTables, int> tablesDepth,
						     string databaseDataPath,
						     int databaseFreeSpaceLimit,
						     IConfiguration dbAdminConfig,
						     out bool emergencyPurgePerformed)
	{
	    // The concurrency check runs before the argument checks, so a conflicting service is
	    // reported even when the arguments are null.
	    if(validateConcurrency)
	    {
		CheckConcurrency_(ServiceTypes.DBMaintenanceTask, runningServices);
	    }
	    if(databaseDataPath == null)
	    {
		throw new ArgumentNullException("databaseDataPath");
	    }
	    if(dbAdminConfig == null)
	    {
		throw new ArgumentNullException("dbAdminConfig");
	    }

	    // Stored in fields because the helper methods below read them instead of taking
	    // parameters. Each call overwrites the values from the previous run.
	    dbAdminConfig_            = dbAdminConfig;
	    databaseDataPath_         = databaseDataPath;
	    databaseFreeSpaceLimit_ = databaseFreeSpaceLimit;

	    // The factory is disposed when the block ends. Each helper acquires and releases its own
	    // connection from it.
	    using(IDBManagerFactory factory = GetDBManagerFactory_())
	    {
		// One formatter is shared by all steps. ValidateTablesDepthLimit_ changes its TableDepth
		// and TimeStamp for each rotated table, so later steps see the last values set.
		TimeDepthTableNameFormatter formatter = new TimeDepthTableNameFormatter();

		// Steps run in this order: missing merge views are recreated, tables past their configured
		// depth are rotated, log types past their maximum days lose their oldest table, and then
		// the disk quota is enforced.
		RecreateMergeTables_(factory, formatter);
		ValidateTablesDepthLimit_(factory, formatter, tablesDepth);
		ValidateDatabaseDepth_(factory, formatter, out emergencyPurgePerformed);

		// The quota check measures a local directory, so it is skipped for external databases.
		if(dbInfo_.External == false)
		{
		    bool quotaPurgePerformed;
		    ValidateDBQuotaLimit_ (factory, formatter, out quotaPurgePerformed);
		    // Combined with OR, so the result is true if either the depth purge or the quota purge
		    // deleted something.
		    emergencyPurgePerformed |= quotaPurgePerformed;
		}
	    }
	    return true;
	}

	public override bool BackupLogs(ServiceTypes runningServices,
					bool validateConcurrency,
					string fileName)
	{
	    tracer_.Info("{0} Backup Logs. file path: {1}", version_.ToString(), fileName);
	    if(validateConcurrency)
	    {
		CheckConcurrency_(ServiceTypes.ManagementService, runningServices);
	    }

	    try
	    {
		// Log backup is supported only for MySql. Every other provider gets a specific abort
		// error, which the outer catch passes through unchanged.
		if(dbInfo_.DBProvider != DBProviders.MySql)
		{
		    tracer_.Error("BackupLogs is not supported for DBProvider: {0}", dbInfo_.DBProvider.ToString());
		    throw new SOperationAbortedException(SystemErrors.BACKUP_LOGS_NOT_SUPPORTED_FOR_DB_PROVIDER);
		}

		//
		// Check if we using mapped network drive for back up in which case 
		// we will require a conversion to UNC and impersonationn
		//
		fileName = WinEnvUtils.GetUncOfMappedDrivePath(fileName);
		// The C# literal "\\\\" is two backslashes, the start of a UNC path such as \\host\share.
		if(fileName.StartsWith("\\\\") == true)
		{
		    tracer_.Info("Network path. using impersonation. file path- {0}", fileName);
		    // Impersonation starts before the using block. The impersonator is disposed when the
		    // block ends, whether the backup succeeds or throws.
		    WindowsUserImpersonator impersonator = GetDomainUserImpersonator_();
		    impersonator.Impersonate();
		    using(impersonator)
		    {
			BackupLogs_(fileName);
		    }
		}
		else
		{
		    BackupLogs_(fileName);
		}
	    }
	    catch(Exception exc)
	    {
		// Exact type check: abort exceptions pass through, and everything else is wrapped as a
		// failure to create the backup file, with the file name attached.
		if(exc.GetType().Equals(typeof(SOperationAbortedException)))
		{
		    throw;
		}
		throw new SOperationAbortedException(
				exc,
				SystemErrors.BACKUP_FAILED_TO_CREATE_BACKUP_FILE,
				fileName);
	    }
	    return true;
	}
    
	/// <summary>
	/// Backup DB configuration as an *.sfp
	/// </summary>
	/// <param name="runningServices">
	/// Indicates which components of the system are currently running.
	/// </param>
	/// <param name="fileName">
	/// Specify the target sfp file path to back up to.
	/// </param>
	/// <param name="filePassword">
	/// the password used to encrypt file. if the password is null the file will not be encrypted.
	/// </param>
	/// <param name="validateConcurrency">
	/// Specify if to validate concurrency before running the command.
	/// </param>
	/// <returns>
	/// True on success, otherwise false.
	/// </returns>
	public override bool BackupConfiguration(ServiceTypes runningServices,
						 bool validateConcurrency,
						 string fileName,
						 string filePassword)
	{
	    tracer_.Info("{0} Backup configuration. file path: {1}", version_, fileName);
	    if(validateConcurrency)
	    {
		CheckConcurrency_(ServiceTypes.AdminConsole, runningServices);
	    }

	    // All packing and encryption is done by BackupHandler_3410. A null password gives an
	    // unencrypted file, as the parameter documentation states. The admin console is the
	    // service type checked for conflicts.
	    BaseBackupHandler handler = new BackupHandler_3410(dbInfo_, tracer_);
	    return handler.Backup(version_, fileName, filePassword);
	}

	/// <summary>
	/// Restore DB configuration from an *.sfp
	/// </summary>
	/// <param name="runningServices">
	/// Indicates which components of the system are currently running.
	/// </param>
	/// <param name="fileName">
	/// Provides the path to the file from which to back up the policies.
	/// </param>
	/// <param name="filePassword">
	/// The password to be used for decrypting encrypted SPP files. 
	/// Null should be specified if the SPP file is not encrypted. 
	/// </param>
	/// <param name="validateConcurrency">
	/// Specify if to validate concurrency before running the command.
	/// </param>
	/// <returns>
	/// True on success, otherwise false.
	/// </returns>
	public override bool RestoreConfiguration(ServiceTypes runningServices,
						  bool validateConcurrency,
						  string fileName,
						  string filePassword)
	{
	    tracer_.Info("{0} Restore configuration. file path: {1}", version_.ToString(), fileName);
	    if(validateConcurrency)
	    {
		CheckConcurrency_(ServiceTypes.ManagementService, runningServices);
	    }

	    // Restore uses the same handler class as backup, so a file written by BackupConfiguration
	    // is read back with the same version number.
	    BaseBackupHandler handler = new BackupHandler_3410(dbInfo_, tracer_);
	    return handler.Restore(version_, fileName, filePassword);
	}

	protected override void ExecuteUpgradeScripts_()
	{
	    // Base scripts run first, then the new table scripts, then the external-only scripts, and
	    // the base post-upgrade scripts run last.
	    base.ExecuteUpgradeScripts_();

	    ExecuteNewUpgradeScripts_(Handler_3410.Constants.NewUpgradeTablesScripts);
	    // The stored-procedure script list is added only for external databases.
	    if (dbInfo_.External)
	    {
		ExecuteNewUpgradeScripts_(Handler_3410.Constants.MsSqlNewUpgradeTablesScripts);
	    }

	    base.ExecutePostUpgradeScripts_();
	}

	///
	/// Built-in policies become invalid when the associated built-in components are deleted.
	/// Remove all built-in policies that are not associated and are not the default policy.
	///
	private void RemoveBuiltInPoliciesWithNoAssociations_()
	{
	    // The whole cleanup is best effort. Any failure is logged as a warning and the upgrade
	    // carries on with the policies left in place.
	    try
	    {
		using(DBManager dbManager = GetDBManager_())
		{
		    // the query:
		    // DELETE FROM policies WHERE id NOT IN
		    //     (SELECT DISTINCT policyid FROM policyassociations) AND
		    //     id != (SELECT value FROM serverconfig WHERE name='defaultPolicyId') AND
		    //     name like '(Built-in%';

		    string builtInPrefix = LocalizationUtils.Localize("$$BUILT_IN_PREFIX$$", resourceManager_);

		    IQueryBuilder builder = dbManager.QueryBuilder;

		    // SELECT value FROM serverconfig WHERE name = 'defaultPolicyId')
		    //
		    ISelect queryDefaultPolicyIdSelect = builder.Select(new IColumn[] { builder.ColumnName("value") },
									    new IFromClause[] { builder.FromClause("serverconfig") },
									    builder.BinaryPred(BinOperators.Equal, builder.ColumnName("name"), builder.Value("defaultPolicyId")),
									    null, null);
		    // The default policy id is read once and embedded as a constant, not as a nested
		    // subquery in the delete.
		    DataTable dt                   = dbManager.Select(queryDefaultPolicyIdSelect);
		    // If serverconfig has no defaultPolicyId row, 0 is used. The delete then excludes only
		    // a policy whose id is 0.
		    int       defaultPolicyIdValue = 0;
		    if(dt.Rows.Count > 0)
		    {
			// Only the first row is read. The value column is converted to an integer, which
			// throws if it is not numeric; the outer catch turns that into a warning.
			defaultPolicyIdValue = Convert.ToInt32(dt.Rows[0]["value"]);
		    }

		    // SELECT value FROM serverconfig WHERE name = 'defaultPolicyId') (pre-computed value)
		    //
		    IExpression idNotEqualsToDefaultPolicyId =  builder.UnaryPred(UnOperators.Not,
										  builder.BinaryPred(BinOperators.Equal, builder.ColumnName("id"), builder.Value(defaultPolicyIdValue)));

		    // SELECT DISTINCT policyid FROM policyassociations
		    //
		    ISelect distinctPolicyAssociationsQuerySelect = builder.Select(new IExpression[] { builder.FuncDistinct(builder.ColumnName("policyid")) },
		                                                                           new IFromClause[] { builder.FromClause("policyassociations") },
											   null, null, null);

		    // policies not in the policy associations table
		    //
		    IExpression idNotInPolicyAssociationsQuerySelect =   builder.UnaryPred(UnOperators.Not,
										    builder.BinaryPred(BinOperators.In, builder.ColumnName("id"), distinctPolicyAssociationsQuerySelect));

		    // name predicate
		    //
		    IPredicate  builtInPoliciesPrefixPredicate = builder.BinaryPred(BinOperators.Like, builder.ColumnName("name"), builder.Value(builtInPrefix + '%'));

		    // combine predicates
		    //
		    IPredicate finalPredicate = builder.BinaryPred(BinOperators.And,
						    builder.BinaryPred(BinOperators.And, idNotInPolicyAssociationsQuerySelect, idNotEqualsToDefaultPolicyId),
						    builtInPoliciesPrefixPredicate);

		    IDeleteWhere builtInPoliciesNotAssociatedDelete = builder.DeleteWhere("policies", finalPredicate);

		    tracer_.Info("Run SQL: {0}", builtInPoliciesNotAssociatedDelete.ToString());
		    // Delete returns the number of affected rows, which is only logged.
		    int rows = dbManager.Delete(builtInPoliciesNotAssociatedDelete);
		    tracer_.Info("{0} policies where deleted from DB", rows);
		}
	    }
	    catch(Exception exc)
	    {
		tracer_.Warning("Error in _RemoveBuiltInPoliciesWithNoAssociations", exc);
	    }
	}

	private void RenameServerEventsTables_()
	{
	    using(DBManager dbManager = GetDBManager_())
	    {
		// Lists tables whose names contain "ServerEvents_", the rotated server event tables, with
		// false as the second ShowTables argument.
		IList tables = dbManager.ShowTables(string.Format("{0}_", LogTables.ServerEvents.ToString()), false);
		foreach(string table in tables)
		{
		    // Each table gets an "old" prefix, so ServerEvents_X becomes oldServerEvents_X. This
		    // frees the original names for the new ServerEvents layout.
		    RenameTable_(dbManager, table, string.Format("old{0}", table));
		}
	    }
	}

	private void CreateUsersSIDIndex_()
	{
	    using(DBManager dbManager = GetDBManager_())
	    {
		string queryString = null;

		tracer_.Info("Creating index in 'users' table on 'SID' column");

		// The MySQL key indexes only the first 50 characters of SID. SQL Server gets a named
		// full-column index. For any other provider queryString stays null.
		if(dbInfo_.DBProvider == DBProviders.MySql)
		{
		    queryString = string.Format("ALTER TABLE `users` ADD KEY `SID` (`SID` (50))");
		}
		else if(dbInfo_.DBProvider == DBProviders.MSSql)
		{
		    queryString = string.Format("CREATE INDEX [IX_users_SID] ON [users]([SID]);");
		}

		// An error while creating the index is logged as a warning and does not abort the upgrade.
		try
		{
		    dbManager.ExecuteNonQuery(queryString);
		}
		catch(Exception e)
		{
		    tracer_.Warning(e, "Couldn't create index");
		}
	    }
	}

	private void UpgradeServerXmlConfigFile_()
	{
	    tracer_.Info(">> UpgradeServerXmlConfigFile");

	    // Working copy path: ".bac" appended to the live file name. All edits go to this copy and
	    // it replaces the live file only after every step has succeeded.
	    string newServerConfigFile =  ManagementServerConstants.ServerConfigurationFile + @".bac";

	    // create copy of current serverconfig.xml
	    // every change to the local new version will be saved to newServerConfigFile
	    // when finished upgrade the current file
	    //
	    File.Copy(ManagementServerConstants.ServerConfigurationFile, newServerConfigFile, true);
	    XmlDocument localServerConfigFile = new XmlDocument();
	    // The working copy is loaded, so the live file stays untouched if anything below throws.
	    localServerConfigFile.Load(newServerConfigFile);

	    // replace new serverconfig.xml
	    //
		try
		{
		    // The shipped template document. Sections and items are copied from it into the local
		    // document.
		    XmlDocument newServerXmlConfigFile = GetXmlDocConfiguration_(BaseVersionHandler.Configuration.ServerXml);

		    // Common items
		    //
		    ConfigurationXmlUtils.ImportItemUnderConfiguration(tracer_, newServerXmlConfigFile, localServerConfigFile, "common", "BitsConfiguration");

		    // Four localService items are imported from the template. How an existing item is
		    // handled is left to ImportItemUnderConfiguration.
		    ConfigurationXmlUtils.ImportItemUnderConfiguration(tracer_, newServerXmlConfigFile, localServerConfigFile, "localService", "definitionCacheStaleTimeSpan");
		    ConfigurationXmlUtils.ImportItemUnderConfiguration(tracer_, newServerXmlConfigFile, localServerConfigFile, "localService", "restartOnBroadcastFailure");
		    ConfigurationXmlUtils.ImportItemUnderConfiguration(tracer_, newServerXmlConfigFile, localServerConfigFile, "localService", "broadcastRetryDelayInSeconds");
		    ConfigurationXmlUtils.ImportItemUnderConfiguration(tracer_, newServerXmlConfigFile, localServerConfigFile, "localService", "broadcastMaxRetries");

		    // Scheduled Tasks
		    //
		    tracer_.Info("Update {0} schedule task", "DB Maintenance");
		    string basePath = "/serverconfig/configuration[@name='localService']/scheduledTasks";
		    string dbMaintenancePath = basePath + string.Format("/task[@name='{0}']", "DB Maintenance");

		    // The old DB Maintenance task is read first so its retention depth can be carried over
		    // before the template version replaces it.
		    XmlNode dbMaintenance = localServerConfigFile.SelectSingleNode(dbMaintenancePath);
		    // -1 means "no depth to carry over". It stays -1 if the old task is missing or
		    // GetMaxDepth_ could not read it.
		    int     tablesDepth = -1;
		    if(dbMaintenance != null)
		    {
			tablesDepth = GetMaxDepth_(dbMaintenance);
			ConfigurationXmlUtils.RemoveNodeSection(localServerConfigFile, basePath, dbMaintenancePath);
		    }
		    // The template's DB Maintenance task is always added, even when the local file had
		    // none.
		    ConfigurationXmlUtils.AddNodeSection(newServerXmlConfigFile, dbMaintenancePath, localServerConfigFile, basePath);

		    // take depth values from old db maintenace
		    //
		    if(tablesDepth != -1)
		    {
			// Looked up again because the old node was removed and a new one inserted. Example:
			// old depths 30, 60 and 90 give tablesDepthKey 90.
			dbMaintenance = localServerConfigFile.SelectSingleNode(dbMaintenancePath);
			UpdateTablesDepth_(dbMaintenance, tablesDepth);
		    }

		    tracer_.Info("Remove {0} schdule task", "Event Delegator");
		    string eventDelegatorPath = basePath + string.Format("/task[@name='{0}']", "Event Delegator");
		    // The Event Delegator task is removed and a Definitions Cache Maintenance task is
		    // added from the template.
		    ConfigurationXmlUtils.RemoveNodeSection(localServerConfigFile, basePath, eventDelegatorPath);

		    tracer_.Info("Add {0} schedule task", "Definitions Cache Maintenance");
		    string definitionsMaintenancePath = basePath + string.Format("/task[@name='{0}']", "Definitions Cache Maintenance");
		    ConfigurationXmlUtils.AddNodeSection(newServerXmlConfigFile, definitionsMaintenancePath, localServerConfigFile, basePath);

		    // eventSinkWebService
		    // + eventProcessors section
		    //
		    tracer_.Info("Update EventSinkWebService \\ Event Processors");
		    string basePath2 = "/serverconfig/configuration[@name='eventSinkWebService']";
		    string eventProcessorsParentPath = basePath2 + @"/eventProcessors";

		    // The eventProcessors section is deleted and recreated empty, so any local processor
		    // settings are replaced by the template entries listed in EventProcessorsNames.
		    ConfigurationXmlUtils.RemoveNodeSection(localServerConfigFile, basePath2, eventProcessorsParentPath);
		    ConfigurationXmlUtils.CreateNodeSection(localServerConfigFile, basePath2, @"eventProcessors");

		    foreach (string processorName in Constants.EventProcessorsNames)
		    {
			// Format placeholders inside basePath2 itself would also be interpreted, because
			// basePath2 is concatenated into the format string.
			string eventProcssorPath = string.Format(basePath2 + @"/eventProcessors/processor[@name='{0}']", processorName);
			ConfigurationXmlUtils.AddNodeSection(newServerXmlConfigFile, eventProcssorPath, localServerConfigFile, eventProcessorsParentPath);
		    }

		    // AsyncDataTunnel Streams
		    //
		    tracer_.Info("Add {0} configuration section", "eventSinkDataTunnel");
		    // Two data tunnel configuration sections are added whole from the template.
		    ConfigurationXmlUtils.AddConfigurationSection(newServerXmlConfigFile, localServerConfigFile, "eventSinkDataTunnel");

		    // DefinitionsDispatcher DataTunnel Config
		    //
		    tracer_.Info("Add {0} configuration section", "definitionsDispatcherDataTunnel");
		    ConfigurationXmlUtils.AddConfigurationSection(newServerXmlConfigFile, localServerConfigFile, "definitionsDispatcherDataTunnel");

		    // Policy Web Service
		    //
		    ConfigurationXmlUtils.ImportItemUnderConfiguration(tracer_, newServerXmlConfigFile, localServerConfigFile, "policyWebService", "configUpdateInterval");
		    ConfigurationXmlUtils.ImportItemUnderConfiguration(tracer_, newServerXmlConfigFile, localServerConfigFile, "policyWebService", "noConfigUpdateInterval");

		    // save the config file
		    //
		    localServerConfigFile.Save(newServerConfigFile);

		    // copy local file to 'serverconfig.xml'
		    //
		    File.Copy(newServerConfigFile, ManagementServerConstants.ServerConfigurationFile, true);
		}
		catch(Exception exc)
		{
		    // let SOperationAbortedException go on
		    if (exc.GetType().Equals(typeof(SOperationAbortedException)) == true)
		    {
			// Abort exceptions pass through without the fallback below.
			throw;
		    }

		    // Fallback for any other failure: the live file is copied to ".old" and the unmodified
		    // template is written as the live file. Local customizations survive only in the
		    // ".old" copy.
		    tracer_.Error(exc);

		    // failback to copy current local file as 'Serverconfig.xml.old' and use new file
		    //
		    tracer_.Info("Failed to replace serverconfig.xml. using new config file, old file will be saved as serverconfig.xml.old");
		    // Any error in the fallback propagates to UpgradeSchema, which wraps it as a component
		    // upgrade failure.
		    try
		    {
			// A .old file that is already there is overwritten.
			File.Copy(ManagementServerConstants.ServerConfigurationFile, ManagementServerConstants.ServerConfigurationFile + @".old", true);
			XmlDocument newServerXmlConfigFile = GetXmlDocConfiguration_(BaseVersionHandler.Configuration.ServerXml);
			newServerXmlConfigFile.Save(ManagementServerConstants.ServerConfigurationFile);
		    }
		    catch
		    {
			// re-throw exception
			throw;
		    }
		}
		finally
		{
		    // The working copy is removed on every path: success, fallback or exception.
		    if(File.Exists(newServerConfigFile) == true)
		    {
			File.Delete(newServerConfigFile);
		    }
		}

	    tracer_.Info("<< UpgradeServerXmlConfigFile");
	}

	private void UpgradeServerConfigTable_()
	{
	    tracer_.Info(">> UpgradeServerConfigTable");
	    // dbServerConfig is the stored server configuration and xmlServerConfig supplies the
	    // template values. Both are disposed at the end of their blocks.
	    using(IConfiguration dbServerConfig = GetDBConfig_(BaseVersionHandler.Configuration.Server))
	    {
		using(IConfiguration xmlServerConfig = GetXmlConfiguration_(BaseVersionHandler.Configuration.Server))
		{
		    // update DB
		    //
		    dbServerConfig.AcquireModificationLock();
		    try
		    {
			// The shadowing configuration is replaced from the template only when the stored one
			// defines no repositories. Existing repositories are kept.
			FileShadowingConfiguration fileShadowingConfig = new FileShadowingConfiguration((string) dbServerConfig["fileShadowingConfigXml"]);
			if(fileShadowingConfig.GetRepositoryCount() == 0)
			{
			    tracer_.Info("No repository was found, configure FileShadowingConfigXmlString");
			    dbServerConfig["fileShadowingConfigXml"] = xmlServerConfig["fileShadowingConfigXml"];
			    VersionHandlerUtils.ConfigureShadowsRepository(tracer_, dbServerConfig);
			}

			tracer_.Info("Insert DataTunnel new configuraion");
			// The following keys are overwritten with template values whether or not they already
			// exist in the database.
			dbServerConfig["dataTunnelServerLargeDataThresholdBytes"] = xmlServerConfig["dataTunnelServerLargeDataThresholdBytes"];
			dbServerConfig["DataTunnelSessionTimeoutMinutes"]         = xmlServerConfig["DataTunnelSessionTimeoutMinutes"];
			dbServerConfig["UseBITS"]                                 = xmlServerConfig["UseBITS"];
			dbServerConfig["NonSpoolingNetworkPrinterSecurityAction"] = xmlServerConfig["NonSpoolingNetworkPrinterSecurityAction"];

			tracer_.Info("Insert content inspection new configuration");
			dbServerConfig["contentInspectionEnabled"]                   = xmlServerConfig["contentInspectionEnabled"];
			dbServerConfig["contentInspectionVendorName"]                = xmlServerConfig["contentInspectionVendorName"];
			dbServerConfig["contentInspectionVendorConfigurationXml"]    = xmlServerConfig["contentInspectionVendorConfigurationXml"];
			dbServerConfig["ContentInspectionMaxTextSizeToInspectInKB"]  = xmlServerConfig["ContentInspectionMaxTextSizeToInspectInKB"];

			tracer_.Info("Add exportImportPlugIns");
			dbServerConfig["exportImportPlugIns"] = xmlServerConfig["exportImportPlugIns"];

			tracer_.Info("Add dataFingerPrintsConfig");
			dbServerConfig["dataFingerPrintsConfig"] = xmlServerConfig["dataFingerPrintsConfig"];

			dbServerConfig["minPolicyRefreshIntervalTicks"] = xmlServerConfig["minPolicyRefreshIntervalTicks"];

			dbServerConfig["channelsConfig"]        = xmlServerConfig["channelsConfig"];

			dbServerConfig["AppControlConfig"] = xmlServerConfig["AppControlConfig"];

            tracer_.Info("Add cluster identifier");
            // A fresh random identifier is written on each upgrade. Format "N" gives 32 hex digits
            // without dashes.
            dbServerConfig["clusterIdentifier"] = Guid.NewGuid().ToString("N");;
		    }
		    finally
		    {
			dbServerConfig.ReleaseModificationLock();
		    }
		}
	    }
	}

	private void UpgradeBuiltInComponents_()
	{
	    tracer_.Info("Upgrade Builtin Reports");
	    // The new built-in reports are inserted before the policy work, outside the configuration
	    // lock.
	    ArrayList builtInReports = new ArrayList(Constants.NewUpgradeBuiltinReports);
	    InsertNewBuiltinReports_(builtInReports);

	    using(IConfiguration dbConfig =  GetDBConfig_(BaseVersionHandler.Configuration.Server))
	    {
		using(IDBManagerFactory factory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
		{
		    // The policy data source is built from the exportImportPlugIns value that
		    // UpgradeServerConfigTable_ wrote earlier in the upgrade.
		    using(DBPolicyDataSource dataSource = new DBPolicyDataSource(tracer_, factory, dbConfig["exportImportPlugIns"] as string))
		    {
			// Global Settings Policy upgrade
			// We want to upgrade and delete old keys from serverconfig in the same transaction 
			//
			dbConfig.AcquireModificationLock();
			try
			{
			    tracer_.Info("Upgrade global policy");
			    PolicyEntitiesLocalizer localizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
			    // ToString is called on both values, so a missing globalPolicyMetadata or
			    // globalPolicyBody item throws here and nothing is removed.
			    string globalPolicyMetadata = dbConfig["globalPolicyMetadata"].ToString();
			    string globalPolicyBody = dbConfig["globalPolicyBody"].ToString();
			    // Converts the legacy global settings stored in serverconfig into a policy named
			    // with the localized GlobalPolicySettingsName. The old keys are removed only after
			    // this returns.
			    PolicyUpgradeUtils.UpgradeLegacyGlobalSettingsPolicyToSP1(globalPolicyMetadata, globalPolicyBody, dataSource, localizer.GetString(Constants.GlobalPolicySettingsName));

			    tracer_.Info("The upgrade was successful, remove items from Configuration table");

			    // delete old global policy keys from serverconfig
			    dbConfig.RemoveItem("globalPolicyMetadata");
			    dbConfig.RemoveItem("globalPolicyBody");

			    // delete German & Japanies default policies
			    //
			    tracer_.Info("Remove German & Japanies default policies");
			    // Builds keys such as "defaultpolicy.de-DE" and "defaultpolicy.ja-JP", the
			    // per-culture default policy entries that are removed.
			    string deDeDefaultPolicyKey = string.Format("{0}.{1}", Constants.DefaultPolicyName, "de-DE");
			    dbConfig.RemoveItem(deDeDefaultPolicyKey);
			    string jaJpDefaultPolicyKey = string.Format("{0}.{1}", Constants.DefaultPolicyName, "ja-JP");
			    dbConfig.RemoveItem(jaJpDefaultPolicyKey);
			}
			finally
			{
			    dbConfig.ReleaseModificationLock();
			}
		    }
		}
	    }
	}

	private void UpgradeAdminConfig_()
	{
	    tracer_.Info("Upgrade DB Admin table");
	    using(IConfiguration dbAdminConfig = GetDBConfig_(BaseVersionHandler.Configuration.Administration))
	    {
		using(IConfiguration xmlAdminConfig = GetXmlConfiguration_(BaseVersionHandler.Configuration.Administration))
		{
		    // update DB
		    //
		    dbAdminConfig.AcquireModificationLock();
		    try
		    {
			try
			{
			    // Walks the template's item names. The five log creation times are reset to now,
			    // so every log type starts a fresh rotation period; other items are added only if
			    // missing, and existing values are never overwritten.
			    foreach (string itemName in xmlAdminConfig.ItemNames)
			    {
				// update Logs creation time to now
				//
				if(itemName == "dataLogsCreationTime"   ||
				   itemName == "deviceLogsCreationTime" ||
				   itemName == "hDELogsCreationTime"    ||
				   itemName == "adminLogsCreationTime"  ||
				   itemName == "serverLogsCreationTime")
				{
				    dbAdminConfig[itemName] = DateTime.Now;
				}
				// add new DBAdmin items
				//
				else if(dbAdminConfig.HasItem(itemName) == false)
				{
				    tracer_.Info("Add new item {0} to DBAdmin", itemName);
				    dbAdminConfig[itemName] = xmlAdminConfig[itemName];
				}
				// we do not upgrade the rest
				//
			    }
			}
			catch(SOperationAbortedException) 
			{
			   throw;
			}
			catch (Exception e)
			{
			    throw new SOperationAbortedException(
				    e, 
				    SystemErrors.FAILED_TO_UPGRADE_CONFIGURATION);
			}
		    }
		    finally
		    {
			dbAdminConfig.ReleaseModificationLock();
		    }
		}
	    }

	    // upgrade LogCreation max days
	    using(IConfiguration dbAdminConfig = GetDBConfig_(BaseVersionHandler.Configuration.Administration))
	    {
		dbAdminConfig.AcquireModificationLock();
		try
		{
		    // The new per-type maximum is the largest of the three old depths. Example: client 7,
		    // file 30 and server 14 give 30 for all five logs. A missing or non-int value makes
		    // the unboxing cast throw.
		    int max = Math.Max(Math.Max((int)dbAdminConfig["requiredClientDbDepth"], (int)dbAdminConfig["requiredFileDbDepth"]), (int)dbAdminConfig["requiredServerDbDepth"]);

		    tracer_.Info("Update logs max days configuraiton to {0}", max);
		    dbAdminConfig["dataLogsMaxDays"]   = max;
		    dbAdminConfig["deviceLogsMaxDays"] = max;
		    dbAdminConfig["hDELogsMaxDays"]    = max;
		    dbAdminConfig["adminLogsMaxDays"] = max;
		    dbAdminConfig["serverLogsMaxDays"] = max;

		    // remove unused items
		    //
		    dbAdminConfig.RemoveItem("requiredClientDbDepth");
		    dbAdminConfig.RemoveItem("requiredFileDbDepth");
		    dbAdminConfig.RemoveItem("requiredServerDbDepth");
		    dbAdminConfig.RemoveItem("clientLogsTableCreation");
		    dbAdminConfig.RemoveItem("fileLogsTableCreation");
		    dbAdminConfig.RemoveItem("serverLogsTableCreation");
		    dbAdminConfig.RemoveItem("configurationBackupConfig");
		    dbAdminConfig.RemoveItem("enableConfigurationBackup");
		}
		catch(Exception exc)
		{
		    // A failure here is only logged. The upgrade continues with whatever max-days values
		    // the template added.
		    tracer_.Warning(exc, "Failed to configure logs tables depth");
		}
		finally
		{
		    dbAdminConfig.ReleaseModificationLock();
		}
	    }

	}

	private void UpdateServerConfigTable_()
	{
	    try
	    {
		tracer_.Info("Update server configuration");

		using(IConfiguration dbServerConfig = GetDBConfig_(BaseVersionHandler.Configuration.Server))
		{
		    dbServerConfig.AcquireModificationLock();
		    try
		    {
			// add old DB items + new ones given as first installation
			//
			tracer_.Info("Read serverconfigdbtable.xml");
			using(IConfiguration xmlServerConfig = GetXmlConfiguration_(BaseVersionHandler.Configuration.Server))
			{
			    // For a fresh schema every template item is added to the empty table, and the
			    // install-time values are then layered on top.
			    dbServerConfig.AddAllItems(xmlServerConfig);
			}

			// we have to display them after Admins login,
			// but it will look wrong if we upgrade from one language to another later on
			//
			VersionHandlerUtils.LocalizeRoleGroupNames(dbServerConfig, resourceManager_);

			// localize pertition groups
			//
			VersionHandlerUtils.LocalizePartitionGroupNames(dbServerConfig, resourceManager_);

			// update IIS configuration
			//
			VersionHandlerUtils.UpdateCryptoKeys(tracer_, dbServerConfig);
			// Crypto keys are updated before the IIS configuration, in this order.
			VersionHandlerUtils.UpdateIISConfig(tracer_, dbServerConfig);

			// update server culture
			//
			tracer_.Info("Update initial server culture- {0}", LocalizationUtils.CultureInfo.Name);
			// The server culture is recorded from the culture active during installation.
			dbServerConfig["cultureName"] = LocalizationUtils.CultureInfo.Name;

			// update installation time
			//
			tracer_.Info("Update installation time");
			dbServerConfig["installDateTime"] = DateTime.Now;

			// save db password hash
			//
			tracer_.Info("Save db password hash");
			// Stores a hash of the database password from dbInfo_ in the server configuration.
			VersionHandlerUtils.InsertHashedPassword(dbServerConfig, dbInfo_);

			// add self discovery cluster identifier
			//
			tracer_.Info("Generating and saving cluster identifier");
			// A new cluster identifier is generated, then the shadows repository is configured.
			dbServerConfig["clusterIdentifier"] = Guid.NewGuid().ToString("N");
			VersionHandlerUtils.ConfigureShadowsRepository(tracer_, dbServerConfig);

			// insert default policy
			//
			tracer_.Info("Insert xml policies to server config table");
			// Policies are inserted last, after all other configuration values have been written.
			VersionHandlerUtils.InsertPoliciesToDatabase(tracer_, dbServerConfig);


		    }
		    finally
		    {
			dbServerConfig.ReleaseModificationLock();
		    }
		}
	    }
	    catch(SOperationAbortedException) 
	    {
	       throw;
	    }
	    catch (Exception e)
	    {
		// Failures other than abort exceptions are wrapped as configuration upgrade failures,
		// keeping the original as the inner exception.
		throw new SOperationAbortedException(
			e, 
			SystemErrors.FAILED_TO_UPGRADE_CONFIGURATION);
	    }
	}

	/// <summary>
	/// Returns the largest of the three old depth attributes under the task's init node. Example:
	/// 14, 30 and 7 give 30. A missing node, a missing attribute or a non-numeric value gives -1.
	/// </summary>
	private int GetMaxDepth_(XmlNode dbMaintenanceTask)
	{
	    try
	    {
		// we can not reach this point when the nodes don't exist
		XmlNode init = dbMaintenanceTask.SelectSingleNode("init");
		int clientsDepth = Convert.ToInt32(init.Attributes["clientLogTableDepth"].Value);
		int filesDepth   = Convert.ToInt32(init.Attributes["fileLogTableDepth"].Value);
		int serversDepth = Convert.ToInt32(init.Attributes["serverLogTableDepth"].Value);

		return Math.Max(Math.Max(clientsDepth, filesDepth), serversDepth);
	    }
	    catch(Exception exc)
	    {
		tracer_.Warning(exc, "An Exception occured during _GetMaxDepth. Init it with default value");
		return -1;
	    }
	}

	/// <summary>
	/// Writes the depth into the tablesDepthKey attribute of init. If the node or attribute is
	/// missing, the error is logged and the template's default value stays.
	/// </summary>
	private void UpdateTablesDepth_(XmlNode dbMaintenanceTask, int tablesDepth)
	{
	    try
	    {
		XmlNode init = dbMaintenanceTask.SelectSingleNode("init");
		init.Attributes["tablesDepthKey"].Value = tablesDepth.ToString();
	    }
	    catch
	    {
		tracer_.Warning("An error occured during _UpdateTablesDepth. Leave it with default value");
	    }
	}

	/// <summary>
	/// For each log type, a merge view is created only if its name, taken from the formatter, is
	/// not an existing table. Because the try wraps the whole loop, the first error stops the
	/// remaining types and is only logged.
	/// </summary>
	private void RecreateMergeTables_(IDBManagerFactory factory, ITableNameFormatter tableNameFormatter)
	{
	    DBManager dbManager = null;
	    try
	    {
		dbManager = factory.AcquireConnectedDBManager();
		foreach (LogTables table in Enum.GetValues(typeof(LogTables)))
		{
		    string mergeTableName = tableNameFormatter.GetViewName(table.ToString());
		    if (dbManager.IsExistingTable(mergeTableName) == false)
		    {
			tracer_.Info(@"Merge table '{0}' doesn't exist, creating a new one.", mergeTableName);
			CreateView_(dbManager, table, tableNameFormatter);
		    }
		}
	    }
	    catch(Exception exc)
	    {
		tracer_.Error(exc, "Recreate merge table failed");
	    }
	    finally
	    {
		// Also runs when acquisition failed and dbManager is still null; ReleaseDBManager_ then
		// does nothing.
		ReleaseDBManager_(factory, dbManager);
	    }
	}

	/// <summary>
	/// Rotates a log type once its current table reaches its configured depth in days. Example:
	/// created on day D with depth 7, the date difference is 7 days on D+7, so rotation happens. A
	/// log type missing from tablesDepth makes the indexer throw.
	/// </summary>
	private void ValidateTablesDepthLimit_(
	    IDBManagerFactory factory, 
	    TimeDepthTableNameFormatter tableNameFomatter,
	    IDictionary<LogTables, int> tablesDepth)
	{
	    foreach (LogTables table in Enum.GetValues(typeof(LogTables)))
	    {
		DateTime now = DateTime.Now;
		// Only date parts are compared, so the time of day at creation does not move the rotation
		// day.
		if(now.Date - GetCreationDate_(table).Date >= new TimeSpan(tablesDepth[table], 0, 0, 0))
		{
		    // The formatter's depth and timestamp are set before DuplicateTable_, which receives
		    // this same formatter.
		    tableNameFomatter.TableDepth = tablesDepth[table];
		    tableNameFomatter.TimeStamp  = DateTime.Now;

		    // Short-circuit: an empty table is not duplicated and only its creation date is reset.
		    // If duplication fails, the date is left unchanged and rotation is tried again on the
		    // next run.
		    if(IsTableEmpty_(factory, table) || DuplicateTable_(factory, tableNameFomatter, table))
		    {
			// The stored creation date is the same TimeStamp the formatter holds, not the earlier
			// now value.
			SetCreationDate_(table, tableNameFomatter.TimeStamp);
		    }
		}
	    }
	}

	/// <summary>
	/// Counts the rows inside a serializable transaction. Any error gives false, which sends the
	/// caller on to DuplicateTable_.
	/// </summary>
	private bool IsTableEmpty_(IDBManagerFactory factory, LogTables table)
	{
	    bool isItEmpty = false;
	    DBManager dbManager = null;

	    try
	    {
		dbManager = factory.AcquireConnectedDBManager();
		dbManager.StartTransaction(IsolationLevel.Serializable);
		try
		{
		    IQueryBuilder builder = dbManager.QueryBuilder;

		    ISelect select = builder.Select(
			    new IExpression[] { builder.FuncCount(builder.ColumnName("*"))},
			    new IFromClause[] { builder.FromClause(table.ToString())},
			    null, null, null);

		    // ExecuteScalar returns an object, which is converted to an integer; zero rows means
		    // empty.
		    int count = Convert.ToInt32(dbManager.ExecuteScalar(select));
		    isItEmpty = (count == 0);
		    dbManager.Commit();
		}
		catch(Exception)
		{
		    dbManager.Rollback();
		}
	    }
	    catch(Exception exc)
	    {
		tracer_.Error(exc, "DuplicateTable_ failed");
	    }
	    finally
	    {
		ReleaseDBManager_(factory, dbManager);
	    }
	    return isItEmpty;
	}

	/// <summary>
	/// Returns true only when DuplicateTable_ committed. A failed duplication is rolled back and
	/// returns false.
	/// </summary>
	private bool DuplicateTable_(
	    IDBManagerFactory factory, 
	    ITableNameFormatter tableNameFormatter, 
	    LogTables table)
	{
	    bool succeeded = true;
	    DBManager dbManager = null;

	    try
	    {
		dbManager = factory.AcquireConnectedDBManager();
		dbManager.StartTransaction(IsolationLevel.Serializable);
		try
		{
		    dbManager.DuplicateTable(table.ToString(), tableNameFormatter);
		    dbManager.Commit();
		}
		catch(Exception)
		{
		    dbManager.Rollback();
		    succeeded = false;
		}
	    }
	    catch(Exception exc)
	    {
		tracer_.Error(exc, "DuplicateTable_ failed");
		succeeded = false;
	    }
	    finally
	    {
		ReleaseDBManager_(factory, dbManager);
	    }
	    return succeeded;
	}

	/// <summary>
	/// A null manager is accepted, so callers can always release in finally even when acquisition
	/// threw. A release error is logged and gives false.
	/// </summary>
	private bool ReleaseDBManager_(IDBManagerFactory factory, DBManager dbManager)
	{
	    bool res = true;
	    if(dbManager == null)
	    {
		return res;
	    }
	    try
	    {
		factory.ReleaseDBManager(dbManager);
	    }
	    catch(Exception exc)
	    {
		tracer_.Error(exc, "Failed to release the specified DB manager.");
		res = false;
	    }
	    return res;
	}

	/// <summary>
	/// Maps each log type to its creation-time key in the admin configuration. DataEvents and
	/// HardDiskEvents share dataLogsCreationTime. An unmapped value gives DateTime.MinValue, which
	/// is older than any depth.
	/// </summary>
	private DateTime GetCreationDate_(LogTables table)
	{
	    switch(table)
	    {
		case LogTables.AdminEvents:
		    return (DateTime) dbAdminConfig_["adminLogsCreationTime"];
		case LogTables.ClientEvents:
		    return (DateTime) dbAdminConfig_["deviceLogsCreationTime"];
		case LogTables.FileEvents:
		    return (DateTime) dbAdminConfig_["hDELogsCreationTime"];
		case LogTables.ServerEvents:
		    return (DateTime) dbAdminConfig_["serverLogsCreationTime"];
		case LogTables.DataEvents:
		case LogTables.HardDiskEvents:
		    return (DateTime) dbAdminConfig_["dataLogsCreationTime"];
		case LogTables.UserClassificationEvent:
		    return (DateTime) dbAdminConfig_["userClassificationLogsCreationTime"];
	    }
	    return default(DateTime);
	}

	/// <summary>
	/// Writes the creation time under the modification lock. HardDiskEvents writes
	/// dataLogsCreationTime, the key shared with DataEvents in GetCreationDate_.
	/// </summary>
	private void SetCreationDate_(LogTables table, DateTime time)
	{
	    dbAdminConfig_.AcquireModificationLock();
	    switch(table)
	    {
		case LogTables.AdminEvents:
		    dbAdminConfig_["adminLogsCreationTime"] = time;
		    break;
		case LogTables.ClientEvents:
		    dbAdminConfig_["deviceLogsCreationTime"] = time;
		    break;
		case LogTables.FileEvents:
		    dbAdminConfig_["hDELogsCreationTime"] = time;
		    break;
		case LogTables.ServerEvents:
		    dbAdminConfig_["serverLogsCreationTime"] = time;
		    break;
		case LogTables.HardDiskEvents:
		    dbAdminConfig_["dataLogsCreationTime"] = time;
		    break;
		case LogTables.UserClassificationEvent:
		    dbAdminConfig_["userClassificationLogsCreationTime"] = time;
		    break;
	    }
	    dbAdminConfig_.ReleaseModificationLock();
	}

	/// <summary>
	/// Maps each log type to its maximum-days key. HardDiskEvents and DataEvents share
	/// dataLogsMaxDays, and an unmapped type gives 0.
	/// </summary>
	private int GetMaxDays_(LogTables table)
	{
	    switch(table)
	    {
		case LogTables.AdminEvents:
		    return (int) dbAdminConfig_["adminLogsMaxDays"];
		case LogTables.ClientEvents:
		    return (int) dbAdminConfig_["deviceLogsMaxDays"];
		case LogTables.FileEvents:
		    return (int) dbAdminConfig_["hDELogsMaxDays"];
		case LogTables.ServerEvents:
		    return (int) dbAdminConfig_["serverLogsMaxDays"];
		case LogTables.HardDiskEvents:
		case LogTables.DataEvents:
		    return (int) dbAdminConfig_["dataLogsMaxDays"];
		case LogTables.UserClassificationEvent:
		    return (int) dbAdminConfig_["userClassificationLogsMaxDays"];
	    }
	    return 0;
	}

	private void DropTable_(DBManager dbManager, string tableName)
	{
	    if(dbManager == null)
	    {
		throw new ArgumentNullException("dbManager");
	    }

	    IQueryBuilder builder = dbManager.QueryBuilder;
	    // The builder produces the provider's DROP TABLE statement, which is executed as text.
	    IDropTable dropTable = builder.DropTable(builder.TableName(tableName));

	    dbManager.ExecuteNonQuery(dropTable.ToString());
	}

	private void CreateView_(DBManager dbManager, LogTables table, ITableNameFormatter formatter)
	{
	    if(dbManager == null)
	    {
		throw new ArgumentNullException("dbManager");
	    }

	    tracer_.Info("Creating new merge table '{0}'", formatter.GetViewName(table.ToString()));

	    // Looks up tables by the bare log type name, without the underscore used for rotated
	    // tables. The view is created only if at least one table matches; with none, nothing
	    // happens and no error is raised.
	    IList tables = dbManager.ShowTables(string.Format("{0}", table.ToString()), false);
	    if(tables.Count > 0)
	    {
		dbManager.CreateView(formatter.GetViewName(table.ToString()), tables);
	    }
	}

	/// <summary>
	/// Each log type is checked in its own transaction. The flag is true if any type had its oldest
	/// table deleted.
	/// </summary>
	private void ValidateDatabaseDepth_(IDBManagerFactory factory, ITableNameFormatter tableNameFormatter, out bool emergencyPurgePerformed)
	{
	    emergencyPurgePerformed = false;

	    foreach (LogTables table in Enum.GetValues(typeof(LogTables)))
	    {
		emergencyPurgePerformed |= ValidateTableDepth_(factory, tableNameFormatter, table);
	    }
	}

	/// <summary>
	/// Deletes one oldest rotated table only when both the depth measured from the creation date
	/// and the summed table depth exceed the configured maximum. Example: max 30, depth 35 and sum
	/// 40 delete one table. Depth 35 with sum 28 deletes none.
	/// </summary>
	private bool ValidateTableDepth_(IDBManagerFactory factory, ITableNameFormatter tableNameFormatter, LogTables table)
	{
	    bool emergencyPurge = false;
	    DBManager dbManager = null;

	    try
	    {
		dbManager = factory.AcquireConnectedDBManager();
		dbManager.StartTransaction(IsolationLevel.Serializable);

		try
		{
		    int databaseDepth = DBUtils.GetDatabaseDepth(dbManager, table.ToString(), GetCreationDate_(table), false);
		    int allTablesDepth = DBUtils.GetTableDepthSum(dbManager, table.ToString());
		    int maxDepth = GetMaxDays_(table);

		    if(databaseDepth > maxDepth && allTablesDepth > maxDepth)
		    {
			// Uses the overload that takes a manager, so the deletion joins this method's
			// serializable transaction.
			DeleteOldestTable_(dbManager, tableNameFormatter, table);
			emergencyPurge = true;
		    }
		    dbManager.Commit();
		}
		catch(Exception)
		{
		    // A failure rolls back the whole check and the result stays false for this log type.
		    dbManager.Rollback();
		}
	    }
	    catch(Exception exc)
	    {
		tracer_.Error(exc, "ValidateTableDepth_ failed");
	    }
	    finally
	    {
		ReleaseDBManager_(factory, dbManager);
	    }
	    return emergencyPurge;
	}

	/// <summary>
	/// Runs the deletion in its own serializable transaction. Returns false when only the active
	/// table exists or when the deletion threw and was rolled back.
	/// </summary>
	private bool DeleteOldestTable_(IDBManagerFactory factory, ITableNameFormatter tableNameFormatter, LogTables table)
	{
	    bool succeeded = true;
	    DBManager dbManager = null;

	    try
	    {
		dbManager = factory.AcquireConnectedDBManager();
		dbManager.StartTransaction(IsolationLevel.Serializable);

		try
		{
		    succeeded = DeleteOldestTable_(dbManager, tableNameFormatter, table);
		    dbManager.Commit();
		}
		catch(Exception)
		{
		    dbManager.Rollback();
		    succeeded = false;
		}
	    }
	    catch(Exception exc)
	    {
		tracer_.Error(exc, "_DeleteOldestTable failed");
	    }
	    finally
	    {
		ReleaseDBManager_(factory, dbManager);
	    }
	    return succeeded;
	}

	/// <summary>
	/// Returns false, with no change, when there is no rotated table. Otherwise it drops the merge
	/// view, drops the oldest table, and rebuilds the view from the tables that remain.
	/// </summary>
	private bool DeleteOldestTable_(DBManager dbManager, ITableNameFormatter tableNameFormatter, LogTables table)
	{
	    tracer_.Info("Deleting oldest '{0}' table.", table.ToString());
	    string oldestTable = GetOldestTableName_(dbManager, table);
	    if(oldestTable == null)
	    {
		tracer_.Error("No '{0}' tables to delete, only active table exists.", table);
		return false;
	    }
	    // we have to drop the merge view, than the actual table and then re-create the dropped view, all as one transaction
	    DropView_(dbManager, tableNameFormatter.GetViewName(table.ToString()));
	    DropTable_(dbManager, oldestTable);
	    CreateView_(dbManager, table, tableNameFormatter);
	    tracer_.Info("Finished deleting '{0}' table.", table);

	    return true;
	}

	/// <summary>
	/// Looks only at names matching "Type_", the rotated tables, and takes the first one ShowTables
	/// returns as the oldest. Returns null when none exist.
	/// </summary>
	private string GetOldestTableName_(DBManager dbManager, LogTables table)
	{
	    if(dbManager == null)
	    {
		throw new ArgumentNullException("dbManager");
	    }

	    IList            tables    = dbManager.ShowTables(string.Format("{0}_", table.ToString()), false);

	    // we need to get the oldest table that is a merge table.
	    // we cannot use the number of tables since some of them (few hours log) may have been deleted
	    //
	    if(tables.Count == 0)
	    {
		return null;
	    }

	    return tables[0].ToString();
	}

	/// <summary>
	/// Deletes rounds of oldest tables while the disk limits are exceeded. The loop stops when
	/// limits are met, when no rotated table remains, or when a round deleted nothing.
	/// </summary>
	private void ValidateDBQuotaLimit_(IDBManagerFactory factory, ITableNameFormatter tableNameFormatter, out bool emergencyPurgePerformed)
	{
	    emergencyPurgePerformed = false;

	    // handle - Invalid database path
	    // database path might be SQL server on remote host \\<hostname>\dbdata
	    // in this case we can not match the RDBMS data directory
	    //
	    if (databaseDataPath_.StartsWith(@"\\") == true ||
		Directory.Exists(databaseDataPath_) == false)
	    {
		tracer_.Info("invalid database path specified: '{0}' \nAborting task.", databaseDataPath_);
		return;
	    }

	    // emergency purge should not be deemed occurred unless performed more than one series
	    //
	    bool first = true;
	    bool deletionSucceeded = true;
	    while(IsPurgeNeeded_() && CanDeleteTables_(factory) && deletionSucceeded != false)
	    {
		// Reset each round. It is set to true if at least one log type lost a table this round,
		// because results are combined with OR.
		deletionSucceeded = false;
		foreach (LogTables table in Enum.GetValues(typeof(LogTables)))
		{
		    deletionSucceeded |= DeleteOldestTable_(factory, tableNameFormatter, table);
		}
		// The flag is set after the first full round, and later rounds do not change it.
		if(first == true)
		{
		    emergencyPurgePerformed = true;
		    first = false;
		}
	    }
	}

	/// <summary>
	/// True as soon as any log type still has a rotated table. Errors give false, which ends the
	/// purge loop.
	/// </summary>
	private bool CanDeleteTables_(IDBManagerFactory factory)
	{
	    bool canDelete = false;
	    DBManager dbManager = null;

	    try
	    {
		dbManager = factory.AcquireConnectedDBManager();
		foreach (LogTables table in Enum.GetValues(typeof(LogTables)))
		{
		    if(GetOldestTableName_(dbManager, table) != null)
		    {
			canDelete = true;
			break;
		    }
		}
	    }
	    catch(Exception exc)
	    {
		tracer_.Warning(exc, "Can delete tables failed");
		canDelete = false;
	    }
	    finally
	    {
		ReleaseDBManager_(factory, dbManager);
	    }
	    return canDelete;
	}

	private bool IsPurgeNeeded_()
	{
	    bool purgeNeeded = false;
	    // Byte counts are converted to megabytes by dividing by 1048576.
	    ulong databaseSize = FileUtils.GetDirectorySize(databaseDataPath_) / (1024 * 1024);
	    ulong freeDiskSpace = FileUtils.GetDiskFreeSpace(databaseDataPath_) / (1024 * 1024);
	    // The configured quota is multiplied by 1024 so it can be compared with the megabyte size.
	    // Example: quota 10 gives 10240 MB, so a directory of 11000 MB triggers a purge.
	    ulong quotaLimit = (ulong) ((int) dbAdminConfig_["databaseQuotaLimit"]) * 1024;
	    ulong freeSpaceLimit = (ulong)databaseFreeSpaceLimit_;
	    bool automaticQuotaManagement = (bool) dbAdminConfig_["automaticQuotaManagement"];

	    // With automatic quota management on, the size limit is ignored. The free-space check
	    // below still applies in either case.
	    if(!automaticQuotaManagement && (databaseSize >= quotaLimit))
	    {
		tracer_.Info("Database size limit exceeded, current size {0}MB.", databaseSize);
		purgeNeeded = true;
	    }
	    // Example: limit 500 and 480 MB free means a purge. Equality also triggers it.
	    if(freeDiskSpace <= freeSpaceLimit)
	    {
		tracer_.Info("Disk free space limit exeeded, current free space {0}MB.", freeDiskSpace);
		purgeNeeded = true;
	    }

	    return purgeNeeded;
	}

	private void BackupLogs_(string fileName)
	{
	    // Fails early with the utility path in the error if the dump executable is missing.
	    if (File.Exists(this.DumpUtilityPath) == false)
	    {
		throw new SOperationAbortedException(SystemErrors.FAILED_TO_FIND_DUMP_UTILITY, DumpUtilityPath);
	    }

	    string tempFolder = "";

	    try
	    {
		// If getting the temp folder throws, tempFolder stays empty and the finally block finds no
		// directory to delete.
		tempFolder = DBUtils.GetTempFolder();
		Directory.CreateDirectory(tempFolder);
		tracer_.Info("Temp Folder: {0}", tempFolder);
		string backupFilePath = Path.Combine(tempFolder, DBConstants.DBDumpFileName);
		string versionFilePath = Path.Combine(tempFolder, DBConstants.VersionFileName);

		// The dump and version files are both written into the temp folder, which is then zipped
		// as a whole.
		this.CreateLogBackupFile_(backupFilePath);

		// create version file
		//
		using (IConfiguration serverConfig = GetDBConfig_(BaseVersionHandler.Configuration.Server, false))
		{
		    string serverVersion = (string)serverConfig["serverVersion"];
		    // The version file has two lines: this handler's VERSION (3410) and the serverVersion
		    // value from the server configuration.
		    File.WriteAllText(versionFilePath, string.Format("{0}{1}{2}", VERSION.ToString(), Environment.NewLine, serverVersion));
		}

		// create missing folder
		//
		string BackupFolder = Path.GetDirectoryName(fileName);
		// The target folder is created if needed, so a backup to a new folder does not fail.
		if( ! Directory.Exists( BackupFolder ))
		{
		    tracer_.Info("Create Directory- {0}",BackupFolder);
		    Directory.CreateDirectory(BackupFolder);
		}

		// zip all files
		//
		CompressionUtils.CreateZip64(fileName, tempFolder);
	    }
	    finally
	    {
		if(Directory.Exists(tempFolder))
		{
		    try
		    {
			// Cleanup errors are ignored, so a locked temp file cannot hide the result of the
			// backup.
			Directory.Delete(tempFolder, true);
		    }
		    catch
		    {
			// do not throw exception - this folder is temporary
		    }
		}
	    }
	}

	/// <summary>
	/// Builds a space-separated list of quoted table names for every log type, runs the dump
	/// utility with the connection settings, and fails on a non-zero exit code.
	/// </summary>
	private void CreateLogBackupFile_(string fileName)
	{
	    StringBuilder tablesStringBuilder = new StringBuilder();
	    List<string> tables = null;
	    DBManager dbMgr = GetDBManager_();

	    // The connection is held only while the table names are listed, and it is closed in
	    // finally.
	    dbMgr.Connect();
	    try
	    {
		foreach (LogTables logTable in Enum.GetValues(typeof(LogTables)))
		{
		    tables = GetTables_(dbMgr, logTable);
		    // Each log type adds a leading space and then its names joined by spaces, so the list
		    // starts with a space.
		    tablesStringBuilder.Append(string.Format(" {0}", TextUtils.ConcatStrings(" ", tables)));
		}
	    }
	    finally
	    {
		dbMgr.Disconnect();
	    }

	    tracer_.Info("Backup tables: {0}", tablesStringBuilder.ToString());
	    string arg = string.Format(@"-cl --skip-extended-insert -h{0} -u{1} -p{2} {3} {4} -r""{5}""", dbInfo_.DBHost, dbInfo_.User, dbInfo_.Password, dbInfo_.DBName, tablesStringBuilder, fileName);
	    // Same arguments as the real call but with the password replaced by "****", so only the
	    // masked form is traced.
	    string logArg = string.Format(@"-cl --skip-extended-insert -h{0} -u{1} -p{2} {3} {4} -r""{5}""", dbInfo_.DBHost, dbInfo_.User, "****", dbInfo_.DBName, tablesStringBuilder, fileName);
	    tracer_.Info("Executing dump utility: {0} {1}", DumpUtilityPath, logArg);
	    // Waits for the utility to finish. Any non-zero return value aborts with the code included
	    // in the message.
	    int retVal = ExecUtils.ExecuteFile(DumpUtilityPath, true, arg);
	    if(retVal != 0)
	    {
		throw new SOperationAbortedException(SystemErrors.BACKUP_PROCESS_FAILED, "{0} failed with error code {1}", DumpUtilityPath, retVal.ToString());
	    }
	    tracer_.Info("Backup ended. file name: {0}", fileName);
	}

	/// <summary>
	/// Returns the rotated tables ("Type_" pattern) followed by the first match of the bare-name
	/// lookup, each wrapped in double quotes. Example: rotated A and B plus first match C give "A",
	/// "B", "C".
	/// </summary>
	private List<string> GetTables_(DBManager dbMgr, LogTables table)
	{
	    ArrayList tables = new ArrayList(dbMgr.ShowTables(table.ToString(), true));
	    // Only the first entry of the bare-name lookup is kept. An empty result adds nothing.
	    string firstTable = tables.Count > 0 ? tables[0] as string : string.Empty;
	    tables = new ArrayList(dbMgr.ShowTables(string.Format("{0}_", table.ToString()), false));
	    // MSSQL must dump first the non-merge table
	    if (firstTable != string.Empty)
		tables.Add(firstTable);

	    List<string> result = new List<string>(tables.Count);
	    foreach (string tableName in tables)
	    {
		result.Add(string.Format("\"{0}\"", tableName));
	    }

	    return result;
	}
	#endregion
    }
}
