using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Caltavex.Utils.Trace;
using Caltavex.Utils.DB;
using Caltavex.Utils;
using Caltavex.Common.Events;
using Caltavex.Protector.Admin.App.DBMaintenance;

namespace Caltavex
{
    /// <summary>
    /// This class contains the logic for migrating one type of logs - client, server
    /// or file
    /// </summary>
    /// <remarks>
    /// If we want to extract this logic so that we can use it from the reporting
    /// application, we need to copy the table handlers and this class to a new project.
    /// </remarks>
    public class TableTypeMigrator
    {
        /// <summary>
        /// Runs the migration and the version correction for each family of log tables. Each step
        /// does nothing unless its switch was enabled.
        /// </summary>
        private Tracer tracer_;                         // a tracer object
        private IDBManagerFactory dbManagerFactory_;    // the db manager factory
        private bool migrateData_;
        private bool manipulateData_;

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="managerFactory">IDBManagerFactory instance</param>
        /// <param name="tracer">Tracer instance</param>
        public TableTypeMigrator(IDBManagerFactory managerFactory, Tracer tracer, bool migrateData, bool manipulateData)
        {
            dbManagerFactory_ = managerFactory;
            tracer_ = tracer;
            migrateData_ = migrateData;
            manipulateData_ = manipulateData;
        }

        /// <summary>
        /// Handle all tables of the given type.
        /// </summary>
        /// <param name="tableHandler">BaseTableHandler instance</param>
        public  void MigrateTableType(BaseTableHandler tableHandler)
        {
            if (!migrateData_)
            {
                return;
            }

            // The table list from GetTables_ also contains the family's view, whose name comes
            // from this formatter. The view is skipped so that only the real tables are processed.
            ITableNameFormatter tableNameFormat = new TimeDepthTableNameFormatter();
            //each handler if for a different type of table - client, server or file logs
            IList tableList = GetTables_(tableHandler.TableName);

            //loop over all tables returned
            Console.WriteLine(string.Format("There are {0} tables of type {1} to process.", tableList.Count, tableHandler.TableName));
            foreach (string tableName in tableList)
            {
                // A view name match is exact; any other table whose name merely starts with the
                // base name is still processed.
                if (tableName == tableNameFormat.GetViewName(tableHandler.TableName))
                {
                    Console.WriteLine(string.Format("View table {0} skipped", tableName));
                    continue;
                }
                Console.WriteLine(string.Format("Handling logs from table {0}", tableName));
                tableHandler.HandleTable(tableName); 
            }
        }

        /// <summary>
        /// Manipulate data where needed.
        /// </summary>
        public void ManipulateData() 
        {
            if (!manipulateData_)
            {
                return;
            }

            ITableNameFormatter tableNameFormatter = new TimeDepthTableNameFormatter();
            // Version correction runs against every table of these four families, apart from each
            // family's view.
            LogTables[] tableTypes = { LogTables.FileEvents, LogTables.FileLogDetails, LogTables.ClientEvents, LogTables.InspectorEvents };

            foreach (LogTables type in tableTypes)
            {
                IList tableList = GetTables_(type.ToString());

                Console.WriteLine(String.Format("There are {0} tables of type {1} to post process.", tableList.Count, type));

                //for each table
                foreach (string tableName in tableList)
                {
                    if (tableName == tableNameFormatter.GetViewName(type.ToString()))
                    {
                        Console.WriteLine(string.Format("View table {0} skipped", tableName));
                        continue;
                    }
                    Console.WriteLine(string.Format("Manipulating logs from table {0}", tableName));
                    this.ManipulateTableData_(tableName);
                }
            }
        }

        /// <summary>
        /// Assumes table is valid
        /// </summary>
        /// <param name="table"></param>
        private void ManipulateTableData_(string table)
        {
            tracer_.Info("Starting to post treat table {0}", table);
            DBManager manager = null;
            try
            {
                manager = dbManagerFactory_.AcquireConnectedDBManager();
                // With serializable isolation, other writers to the table can be blocked until the
                // commit.
                manager.StartTransaction(IsolationLevel.Serializable);
                try
                {
                    this.FixClientVersion_(manager, table);
                    manager.Commit();
                }
                catch (Exception)
                {
                    manager.Rollback();
                    throw;
                }
            }
            catch (Exception e)
            {
                tracer_.Error(e);
            }
            finally
            {
                if (manager != null)
                {
                    try
                    {
                        // A failed release is traced but not rethrown, so it cannot hide the
                        // outcome of the update.
                        dbManagerFactory_.ReleaseDBManager(manager);
                    }
                    catch (Exception exc)
                    {
                        tracer_.Error(exc, "Failed to release the specified DB manager.");
                    }
                }
            }
        } // end of ManipulateTableData_()

        /// <summary>
        /// Sets the ClientVersion column to "3.3" on every row that matches the predicate in the
        /// given table.
        /// </summary>
        private void FixClientVersion_(DBManager manager, string table)
        {
            //change version 1.1 to 3.3
            IQueryBuilder qb = manager.QueryBuilder;
            IUpdate update = qb.UpdateFromValues(
                table,
                new IColumnAssignment[] { 
                    qb.ColumnAssignment(
                        InspectorEventsProperties.ClientVersion.ToString(),
                        qb.Value("3.3"))
                },
                PredicateUtils.CreateEqualsPredicate(
                    qb,
                    InspectorEventsProperties.ClientVersion.ToString(),
                    "1.1"));
            manager.Update(update);
        }	// end of FixClientVersion_()

        /// <summary>
        /// Get all logs tables of the given type, like clientevents, fileevents etc.
        /// </summary>
        /// <param name="tableName">the base name of the tables to retrieve</param>
        /// <returns>A list of tables of type tableName</returns>
        private IList GetTables_(string tableName)
        {
            DBManager manager = null;
            try
            {
                // Each call acquires its own pooled connection and releases it before returning.
                manager = dbManagerFactory_.AcquireConnectedDBManager();
                return manager.ShowTables(tableName, false);
            }
            catch (Exception exc)
            {
                tracer_.Error(exc);
                return null;
            }
            finally
            {
                // Release the DB manager
                if (manager != null)
                {
                    try
                    {
                        dbManagerFactory_.ReleaseDBManager(manager);
                    }
                    catch (Exception exc)
                    {
                        tracer_.Error(exc, "Failed to release the specified DB manager.");
                    }
                }
            }
        }	// end of GetTables_()
    }
}
