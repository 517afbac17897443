/*
 * Handles schema version 3430 in the same way as the other version handlers: CreateSchema builds a
 * new schema, and UpgradeSchema changes an existing one. The upgrade adds an IPAddresses column to
 * four event tables, inserts the SilentMachines built-in report, and copies the client proxy
 * setting into the server configuration table. PostUpgradeSchema then renames two legacy
 * best-practice policies to their new localized names. It also rewrites the stored data of End
 * User Message definition items, replacing "$$" with "@@". Each public entry point turns any other
 * failure into an SOperationAbortedException with GeneralFailure_DB.
 */
using System;
using System.Collections;
using System.Data;

using Caltavex.Backend.Server.DB;
using Caltavex.Common;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Broadcast;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Config;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Backend.Server.Policy;

namespace Caltavex
{
    public class Handler_3430 : BaseVersionHandler
    {
        #region Constants

        /// <summary>
        /// Passed to the base constructor as version_, which is the version this handler builds or
        /// upgrades to.
        /// </summary>
        private const int Handler_Version = 3430;

        private abstract class Constants
        {
            /// <summary>
            /// Both scripts carry a %TABLE_NAME% placeholder, which ModifyEventsTables_ replaces
            /// once for each event table.
            /// </summary>
            public const string MySqlUpgradeEventsTables = @"ALTER TABLE `%TABLE_NAME%` ADD COLUMN `IPAddresses` varchar(255) default NULL;";
            public const string MsSqlUpgradeEventsTables = @"ALTER TABLE [%TABLE_NAME%] ADD [IPAddresses] [nvarchar] (255) COLLATE SQL_Latin1_General_CP1_CI_AS NULL;";

            /// <summary>
            /// This list holds the names of the built-in reports inserted during the upgrade.
            /// UpgradeReports_ copies it into an ArrayList.
            /// </summary>
            public static readonly String[] NewUpgradeBuiltinReports
						= new string[] 
                        { 
                            "SilentMachines",
                        };

            /// <summary>
            /// LegacyPoliciesNames and NewPoliciesNames are parallel: entry i of one is renamed to
            /// entry i of the other. The loop is bounded by this array's length, so
            /// NewPoliciesNames must have at least as many entries.
            /// </summary>
            public static readonly String[] LegacyPoliciesNames
						= new string[] 
                        { 
                            "HIPAABestPracticeDataControl_LegacyPolicy_Name",
                            "PCIDSSBestPracticeDataControl_LegacyPolicy_Name"
                        };

            public static readonly String[] NewPoliciesNames
						= new string[] 
                        { 
                            "HIPAABestPracticeDataControl_Policy_Name",
                            "PCIDSSBestPracticeDataControl_Policy_Name"
                        };
        }

        #endregion

        #region Ctors

        //------------------------------------------------------------------------
        /// <summary>
        /// Ctor.
        /// </summary>
        public Handler_3430()
            : base(Handler_Version)
        {
        }

        #endregion

        #region BaseVersionHandler Members

        //------------------------------------------------------------------------
        /// <summary>
        /// Retrieves the previous version that should be backup up during the backup process
        /// </summary>
        /// <returns></returns>
        public override bool GetBackupFileVersion(out int version)
        {
            // Returning false with -1 means no earlier version is offered for backup.
            version = -1;

            // not supporting backup version lower then 3140
            return false;
        }

        //------------------------------------------------------------------------
        public override bool CreateSchema(
            Caltavex.Backend.Server.DB.ServiceTypes runningServices,
            bool validateConcurrency,
            bool fillRestoredItems)
        {
            tracer_.Info("Create schema of {0}", version_);

            if (validateConcurrency)
            {
                // A new schema is checked against CentralService, while both upgrade entry points
                // check against Updater.
                CheckConcurrency_(Caltavex.Backend.Server.DB.ServiceTypes.CentralService, runningServices);
            }

            VersionHandlerUtils.CreateNewSchema(dbInfo_,
                                                tracer_,
                                                GetEmbeddedScriptsName_(false),
                                                GetPostBuildEmbeddedScriptsName_(),
                                                myAssembly_);

            UpdateServerConfigTable_(fillRestoredItems);
            UpdateAdminConfig_();
            UpdatePolicyConfig_();

            // Restored items are filled only when the caller asks for them.
            if (fillRestoredItems)
            {
                FillRestoredItems_();
            }

            return true;
        }

        //------------------------------------------------------------------------
        public override bool UpgradeSchema(
            Caltavex.Backend.Server.DB.ServiceTypes runningServices,
            bool validateConcurrency)
        {
            // Any exception that is not exactly SOperationAbortedException is wrapped in one with
            // GeneralFailure_DB.
            try
            {
                tracer_.Info("{0} UpgradeSchema.", version_.ToString());

                if (validateConcurrency)
                {
                    CheckConcurrency_(Caltavex.Backend.Server.DB.ServiceTypes.Updater, runningServices);
                }


                // The scripts run first. Later steps then add the event columns, the report and
                // the configuration item.
                ExecuteUpgradeScripts_();
                ModifyEventsTables_();
                UpgradeReports_();
                UpgradeServerConfigTable_();
            }
            catch (Exception ex)
            {
                if (ex.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    throw;
                }
                else
                {
                    throw new SOperationAbortedException(ex, Errors.GeneralFailure_DB);
                }
            }

            return true;
        }

        //------------------------------------------------------------------------
        public override bool PostUpgradeSchema(
            Caltavex.Backend.Server.DB.ServiceTypes runningServices,
            bool validateConcurrency)
        {
            try
            {
                tracer_.Info("{0} PostUpgradeSchema.", version_.ToString());

                if (validateConcurrency)
                {
                    CheckConcurrency_(Caltavex.Backend.Server.DB.ServiceTypes.Updater, runningServices);
                }

                // The arrays hold resource keys, not names. Each key is resolved with the current
                // culture before RenamePolicy_ looks it up, so the policies are matched by their
                // localized names.
                PolicyEntitiesLocalizer policyEntitiesLocalizer = new PolicyEntitiesLocalizer(LocalizationUtils.CultureInfo);
                for (int i = 0; i < Constants.LegacyPoliciesNames.Length; i++)
                {
                    RenamePolicy_(
                        policyEntitiesLocalizer.GetString(Constants.LegacyPoliciesNames[i]),
                        policyEntitiesLocalizer.GetString(Constants.NewPoliciesNames[i]));
                }

                // This runs after the renames. It catches and logs its own errors, so a failure
                // here does not abort the post-upgrade.
                UpgradeEndUserMessages_();
            }
            catch (Exception ex)
            {
                if (ex.GetType().Equals(typeof(SOperationAbortedException)))
                {
                    throw;
                }
                else
                {
                    throw new SOperationAbortedException(ex, Errors.GeneralFailure_DB);
                }
            }

            return true;
        }

        //------------------------------------------------------------------------
        private void UpgradeReports_()
        {
            tracer_.Info("Upgrade Builtin Reports");
            // The report names are copied into an ArrayList, which InsertNewBuiltinReports_ takes
            // as input.
            ArrayList allBuiltInReports = new ArrayList(Constants.NewUpgradeBuiltinReports);
            InsertNewBuiltinReports_(allBuiltInReports);
        }

        //------------------------------------------------------------------------
        private void ModifyEventsTables_()
        {
            // The provider picks the dialect. The same ALTER statement then runs once for each of
            // the four event tables.
            string upgradeTablesScript = (dbInfo_.DBProvider == DBProviders.MySql) ? Constants.MySqlUpgradeEventsTables : Constants.MsSqlUpgradeEventsTables;

            RunReplaceableScripts_(upgradeTablesScript, "%TABLE_NAME%", "adminevents");
            RunReplaceableScripts_(upgradeTablesScript, "%TABLE_NAME%", "dataevents");
            RunReplaceableScripts_(upgradeTablesScript, "%TABLE_NAME%", "deviceevents");
            RunReplaceableScripts_(upgradeTablesScript, "%TABLE_NAME%", "hdeevents");
        }

        //------------------------------------------------------------------------
        private void UpgradeServerConfigTable_()
        {
            tracer_.Info(">> UpgradeServerConfigTable");

            using (IConfiguration dbConfiguration = GetDBConfig_(BaseVersionHandler.Configuration.Server))
            using (IConfiguration xmlConfiguration = GetXmlConfiguration_(BaseVersionHandler.Configuration.Server))
            {
                // The lock is held only while the single item is copied and is released in
                // finally. The value from the XML template replaces whatever the database held.
                dbConfiguration.AcquireModificationLock();

                try
                {
                    tracer_.Info("Add client proxy configuration");
                    dbConfiguration["ClientProxyConfiguration"] = xmlConfiguration["ClientProxyConfiguration"];
                }
                finally
                {
                    dbConfiguration.ReleaseModificationLock();
                }
            }
            tracer_.Info("<< UpgradeServerConfigTable");
        }

        //------------------------------------------------------------------------
        private void RenamePolicy_(string oldName, string newName)
        {
            tracer_.Info("Rename policy name {0} to {1}", oldName, newName);

            // The policy data source is built from a pooled manager factory and from the
            // exportImportPlugIns value in the server configuration. An "as string" cast turns a
            // non-string value into null.
            using (IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
            using (IConfiguration dbConfiguration = GetDBConfig_(BaseVersionHandler.Configuration.Server))
            using (DBPolicyDataSource dbPolicyDataSource = new DBPolicyDataSource(tracer_, dbManagerFactory, dbConfiguration["exportImportPlugIns"] as string))
            {
                // Nothing happens unless a policy with the old name exists. In that case the
                // method first tries to delete any policy that already has the new name, and then
                // renames the old policy to the new name.
                if (dbPolicyDataSource.IsPolicyNameUsed(oldName))
                {
                    // Delete the temp policy added in the first run
                    try
                    {	// Best effort
                        tracer_.Info("Try to delete the new Built-in policy {0}", newName);
                        // Loading or deleting the policy with the new name may fail, for example
                        // when no such policy exists. The failure is only logged as a warning, and
                        // the rename is still attempted.
                        DlpPolicy tmpPolicy = dbPolicyDataSource.GetPolicy(newName, true /*autoFill*/, true /*integrityCheck*/);
                        dbPolicyDataSource.DeletePolicy(tmpPolicy, true /*raiseEvent*/);
                    }
                    catch (Exception e)
                    {
                        tracer_.Warning(e, "Failed deleting new policy");
                    }

                    // Rename the old policy
                    try
                    {	// Best effort
                        tracer_.Info("Try to rename the policy {0}", oldName);
                        // If the delete above failed and the new name is still taken, the method
                        // returns and the old policy keeps its name.
                        if (dbPolicyDataSource.IsPolicyNameUsed(newName))
                        {
                            tracer_.Warning("The policy name {0} is already used. Skip renaming", newName);
                            return;
                        }
                        DlpPolicy tmpPolicy = dbPolicyDataSource.GetPolicy(oldName, true /*autoFill*/, true /*integrityCheck*/);
                        tmpPolicy.Name = newName;
                        // The renamed policy is committed with the event and revision flags set to
                        // true.
                        dbPolicyDataSource.CommitPolicy(tmpPolicy, true /*raiseEvent*/, true /*increaseRevision*/);
                    }
                    catch (Exception e)
                    {
                        tracer_.Warning(e, "Failed renaming old policy");
                    }
                }
            }
        }

        //------------------------------------------------------------------------
        private void UpgradeEndUserMessages_()
        {
            using (IDBManagerFactory dbManagerFactory = PooledDBManagerFactory.Instance(DBProviderFactory.GetDBProvider(tracer_, dbInfo_)))
            {
                // The connected manager is taken from the factory and handed back to it in
                // finally. This also happens on the early return when no rows match.
                DBManager dbManager = dbManagerFactory.AcquireConnectedDBManager();
                try
                {
                    IQueryBuilder queryBuilder = dbManager.QueryBuilder;

                    // Rows are selected where DefItemType equals EndUserMessages, converted to
                    // UInt32. Only the data, name and description columns are read.
                    IPredicate inspectorPred = queryBuilder.BinaryPred(
                        BinOperators.Equals,
                        queryBuilder.ColumnName(PoliciesTablesColumns.DefItemType.ToString()),
                        queryBuilder.Value(Convert.ToUInt32(ReservedDefinitions.EndUserMessages)));

                    ISelect selectInspector = queryBuilder.Select(new IColumn[]
					{
						queryBuilder.ColumnName(PoliciesTablesColumns.InspectorInternalData.ToString()),
						queryBuilder.ColumnName(PoliciesTablesColumns.Name.ToString()),
						queryBuilder.ColumnName(PoliciesTablesColumns.Description.ToString())
					},
                        new IFromClause[] { queryBuilder.FromClause("definitionitems") },
                        inspectorPred);

                    DataTable dataTable = dbManager.Select(selectInspector);
                    if (dataTable.Rows.Count == 0)
                    {
                        return; // There are no End User Message items
                    }

                    // Each row is updated on its own. If one update throws, the catch below ends
                    // the loop, and the rows updated before it stay changed.
                    foreach (DataRow row in dataTable.Rows)
                    {
                        UpgradeDefItem_(dbManager, queryBuilder, row);
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged and not rethrown, so PostUpgradeSchema continues.
                    tracer_.Error(ex, "Failed _UpgradeEndUserMessages");
                }
                finally
                {
                    dbManagerFactory.ReleaseDBManager(dbManager);
                }

            }
        }

        //------------------------------------------------------------------------
        private static void UpgradeDefItem_(DBManager dbManager, IQueryBuilder builder, DataRow row)
        {
            // Calling ToString on a DBNull cell gives an empty string, so a null column is matched
            // and written as "".
            string newData = row[PoliciesTablesColumns.InspectorInternalData.ToString()].ToString();
            string definitionsName = row[PoliciesTablesColumns.Name.ToString()].ToString();
            string definitionsDescription = row[PoliciesTablesColumns.Description.ToString()].ToString();

            // Every "$$" is replaced with "@@". For example, "Dear $$User$$" becomes "Dear
            // @@User@@". Data with no "$$" is written back unchanged.
            newData = newData.Replace("$$" /*old*/, "@@" /*new*/);

            // The row is matched by Name, DefItemType and Description together. Rows that share
            // all three values all receive this row's rewritten data.
            IPredicate definitionsPred = builder.BinaryPred(BinOperators.And,
                                                    builder.BinaryPred(BinOperators.And,
                                                        builder.BinaryPred(BinOperators.Equals,
                                                            builder.ColumnName(PoliciesTablesColumns.Name.ToString()),
                                                            builder.Value(definitionsName)),
                                                        builder.BinaryPred(BinOperators.Equals,
                                                            builder.ColumnName(PoliciesTablesColumns.DefItemType.ToString()),
                                                            builder.Value(Convert.ToUInt32(ReservedDefinitions.EndUserMessages)))),
                                                    builder.BinaryPred(BinOperators.Equals,
                                                        builder.ColumnName(PoliciesTablesColumns.Description.ToString()),
                                                        builder.Value(definitionsDescription)));

            IUpdate updateInspectorDesc = builder.UpdateFromValues(
                "definitionitems",
                new IColumnAssignment[] { builder.ColumnAssignment(PoliciesTablesColumns.InspectorInternalData.ToString(), builder.Value(newData)) },
                definitionsPred);

            dbManager.Update(updateInspectorDesc);
        }

        #endregion
    }
}
