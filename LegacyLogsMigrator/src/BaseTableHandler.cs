/*
 * Migrates one source log table inside one serializable transaction: it makes sure a view exists
 * for each target table, creates any missing time-depth target tables, copies rows into
 * suffix-matched target tables, and then renames the source with a "migrated_" prefix. Subclasses
 * supply tableName_, targetTables_ and the insert-from-select templates in updateStrings_, which
 * HandleTable fills in for each call. If any step fails, the transaction is rolled back and the
 * error is logged, not passed to the caller. The DB manager is released whether the steps succeed
 * or fail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Caltavex.Common.Events;
using Caltavex.Protector.Admin.App.DBMaintenance;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Backend.Server.DB;

namespace Caltavex
{
    public abstract class BaseTableHandler
    {
        #region Protected Properties

        protected const string TableNamePlaceholder = "dummyPlaceholder";
        
        /// <summary>
        /// PostHandleTable prepends this to the handled table, so "x" is renamed to "migrated_x".
        /// </summary>
        protected const string MigratedPrefix = "migrated_";

        /// <summary>
        /// Base name; HandleTable treats everything in the incoming name after this many characters
        /// as the suffix, so incoming names must be at least this long or Substring throws.
        /// </summary>
        protected string tableName_;

        /// <summary>
        /// The templates' Table and From are overwritten on each HandleTable call, so the same
        /// objects are reused across tables.
        /// </summary>
        protected ICollection<KeyValuePair<LogTables, IInsertFromSelect>> updateStrings_;

        protected ICollection<LogTables> targetTables_;

        protected IDBManagerFactory dbManagerFactory_;

        protected Tracer tracer_;

        #endregion

        #region Public Interface

        public BaseTableHandler(IDBManagerFactory managerFactory, Tracer tracer)
        {
            this.dbManagerFactory_ = managerFactory;
            this.tracer_ = tracer;
            this.updateStrings_ = new List<KeyValuePair<LogTables, IInsertFromSelect>>();
            this.targetTables_ = new List<LogTables>();
        }

        /// <summary>
        /// Runs the pre-handling, the inserts, the rename and the commit in that order. Any
        /// exception is logged, and the caller gets no signal.
        /// </summary>
        public void HandleTable(string table)
        {
            tracer_.Info("Starting to treat table {0}", table);

            DBManager manager = null;
            try
            {
                manager = dbManagerFactory_.AcquireConnectedDBManager();
                manager.StartTransaction(IsolationLevel.Serializable);

                try
                {
                    TimeDepthTableNameFormatter formatter = new TimeDepthTableNameFormatter();

                    this.PreHandleTable(manager, formatter, table);

                    foreach(KeyValuePair<LogTables, IInsertFromSelect> pair in updateStrings_)
                    {
                        // Example: with tableName_ "events" and table "events_ab3", hash is
                        // "_ab3". The insert then reads from "events_ab3" and writes to the key's
                        // enum name plus "_ab3".
                        string hash = table.Substring(tableName_.Length);

                        IInsertFromSelect updateString = pair.Value;
                        updateString.Table = manager.QueryBuilder.TableName(string.Format("{0}{1}", pair.Key.ToString(), 
                            hash));
                        updateString.Query.From = new IFromClause[] { manager.QueryBuilder.FromClause(string.Format("{0}{1}", tableName_, 
                            hash)) };
                        manager.Insert(updateString);
                    }

                    this.PostHandleTable(manager, formatter, table);

                    tracer_.Info("Finished treating table {0}", table);

                    manager.Commit();

                }
                catch (Exception)
                {
                    // Rollback runs before the rethrow so that nothing partial is committed. The
                    // outer catch logs the error and swallows it.
                    manager.Rollback();

                    throw;
                }
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }
            finally
            {
                // Runs even when acquiring the manager failed. ReleaseDBManager_ accepts null for
                // that case.
                this.ReleaseDBManager_(manager);
            }
        }

        public string TableName
        {
            get { return tableName_; }
        }

        #endregion

        #region Protected Internals

        /// <summary>
        /// The view check runs on every call. The depth setup and the table duplication are skipped
        /// when the incoming name equals tableName_ exactly.
        /// </summary>
        protected virtual void PreHandleTable(DBManager manager, TimeDepthTableNameFormatter formatter, string tableName)
        {
            foreach (LogTables table in targetTables_)
            {
                if (!manager.IsExistingTable(formatter.GetViewName(table.ToString())))
                {
                    this.CreateView_(manager, formatter, table.ToString());
                }
            }

            if (this.tableName_ == tableName) { return; }

            tracer_.Info("Started prehandling table {0}", tableName_);

            // Only the last character is parsed, so the depth is a single digit: "..._3" gives 3.
            // A non-digit makes int.Parse throw, and the transaction rolls back.
            formatter.TableDepth = int.Parse(tableName.Substring(tableName.Length - 1));
            // Depth and timestamp must be set before the loop below, because PreHandleTargetTable_
            // builds the names it checks and creates through this formatter.
            formatter.TimeStamp = DBUtils.GetTableCreationDate(tableName);

            foreach (LogTables table in targetTables_)
            {
                this.PreHandleTargetTable_(manager, formatter, table.ToString());
            }

            tracer_.Info("Finished prehandling table {0}", tableName_);
        }

        protected virtual void PostHandleTable(DBManager manager, TimeDepthTableNameFormatter formatter, string tableName)
        {
            IQueryBuilder queryBuilder = manager.QueryBuilder;
            string newTable = string.Format("{0}{1}", MigratedPrefix, tableName);

            manager.ExecuteNonQuery(queryBuilder.RenameTable(queryBuilder.TableName(tableName),
                queryBuilder.TableName(newTable)).ToString());

            tracer_.Info("Renamed table {0} to {1}", tableName, newTable);
        }

        /// <summary>
        /// Returns true for null or for a successful release, and false if the release threw. The
        /// error is logged instead of thrown, so the caller's finally block does not raise a new
        /// exception.
        /// </summary>
        protected bool ReleaseDBManager_(DBManager dbManager)
        {
            bool res = true;
            if (dbManager == null)
            {
                return res;
            }
            try
            {
                dbManagerFactory_.ReleaseDBManager(dbManager);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Failed to release the specified DB manager.");
                res = false;
            }

            return res;
        }

        /// <summary>
        /// Sets the ReleaseVersion column to "3.3" on rows of the formatted table whose
        /// TransactionItemId equals "1.1".
        /// </summary>
        protected void FixClientVersion_(DBManager manager, ITableNameFormatter formatter, LogTables table)
        {
            IQueryBuilder queryBuilder = manager.QueryBuilder;
            IUpdate query = queryBuilder.UpdateFromValues(formatter.GetFormattedTableName(table.ToString()),
                new IColumnAssignment[] { queryBuilder.ColumnAssignment(InspectorEventsProperties.ReleaseVersion.ToString(), 
                    queryBuilder.Value("3.3")) },
                PredicateUtils.CreateEqualsPredicate(queryBuilder, FileEventsProperties.TransactionItemId.ToString(), "1.1"));

            manager.Update(query);
        }

        #endregion

        #region Private Helpers

        private void CreateView_(DBManager manager, ITableNameFormatter formatter, string tableName)
        {
            tracer_.Info("Creating new view '{0}'", formatter.GetViewName(tableName));

            IList tables = manager.ShowTables(string.Format("{0}", tableName), false);

            // The view is created only when ShowTables returns at least one table. Otherwise only
            // the log line is written.
            if (tables.Count > 0)
            {
                IQueryBuilder queryBuilder = manager.QueryBuilder;

                manager.CreateView(formatter.GetViewName(tableName), tables);
            }
        }

        private void DropView_(DBManager manager, ITableNameFormatter formatter, string tableName)
        {
            tracer_.Info("Dropping view '{0}'", formatter.GetViewName(tableName));

            // Does nothing when the view does not exist, so calling it twice is harmless.
            if (!manager.IsExistingTable(formatter.GetViewName(tableName)))
            {
                return;
            }

            IQueryBuilder queryBuilder = manager.QueryBuilder;

            manager.ExecuteNonQuery(queryBuilder.DropView(queryBuilder.TableName(formatter.GetViewName(tableName))).ToString());
        }

        private void PreHandleTargetTable_(DBManager manager, ITableNameFormatter formatter, string table)
        {
            // Duplicates the table only when the formatted name is missing, so a rerun reuses
            // tables created earlier.
            if (!manager.IsExistingTable(formatter.GetFormattedTableName(table)))
            {
                tracer_.Info("Creating table {0}", formatter.GetFormattedTableName(table));
                manager.DuplicateTable(table, formatter);
            }
        }

        private string GetName_(DBManager manager, string name, string suffix)
        {
            // Plain concatenation; the manager argument is not read.
            return string.Format("{0}{1}", name, suffix);
        }

        #endregion
    }
}
