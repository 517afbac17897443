#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;

using Caltavex.Common.Agent;
using Caltavex.Utils.DB;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Trace;

#endregion

namespace Caltavex.Backend.Agent.Controller.Policy
{
    /// <summary>
    /// DBDataRepository implements a repository containing data retrieved from the Management server.
    /// All data managed by backend is stored into a DB using data Row.
    /// </summary>
    public class DBDataRepository : IDataRepository, IDisposable
    {
        #region Private Fields & Constructor

        Caltavex.Utils.DB.IDBManagerFactory _dbMgrFactory;
        Caltavex.Utils.Trace.Tracer         _tracer;

        /// <summary>
        /// DB access lock. This lock is essential in order to protect DeleteAll call.
        /// </summary>
        private readonly object _dbAccessLock     = new object();

        private IFromClause[]   _fromDataStorage        = null;
        private IList           _dataStorageColumns     = null;


        /// <summary>
        /// Data Repository constructor 
        /// </summary>
        public DBDataRepository(Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory, Caltavex.Utils.Trace.Tracer tracer, DBDataRepository copyObj)
        {
            _dbMgrFactory = dbMgrFactory;
            _tracer       = tracer;
            _CreateTables();
            _InitQueryComponents();
            // Import the copied repository if provided
            if(copyObj != null)
            {
                // The constructor runs _CreateTables and _InitQueryComponents first, so the column
                // list and from-clause that _Import uses already exist when it runs. _Import does
                // nothing when this store already holds rows.
                _Import(copyObj);
            }
        }

        public DBDataRepository(Caltavex.Utils.DB.IDBManagerFactory dbMgrFactory, Caltavex.Utils.Trace.Tracer tracer)
            : this(dbMgrFactory, tracer, null)
        {
        }
        #endregion

        #region IDataRepository Members

        /// <summary>
        /// Delete all Data
        /// </summary>
        public void DeleteAllData()
        {
            _tracer.Debug("DeleteAllData called");
            // Every public operation takes this same lock. A DeleteAll therefore can never run
            // between another caller's check and its write.
            lock(_dbAccessLock)
            {
                DBManager dbManager = null;
                try
                {
                    // Get the DBManager
                    dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                    IQueryBuilder builder = dbManager.QueryBuilder;

                    // Form the delete query and execute   
                    IDelete deleteQry = builder.DeleteWhere("datastorage",
                        null);
                    dbManager.Delete(deleteQry);
                }
                catch(SOperationAbortedException)
                {
                    throw;
                }
                catch(Exception e)
                {
                    _tracer.Error(e, "DeleteAllData failed");
                    throw SOperationAbortedException.FromException(e, Utils.Exceptions.Errors.OperationFailed);
                }
                finally
                {
                    // Release runs on every path. _ReleaseDBManager also accepts null, which
                    // covers the case where acquiring the manager failed.
                    _ReleaseDBManager(dbManager);
                }
            }
        }

        /// <summary>
        /// Handle any operation which should be done prior to backend destruction
        /// </summary>
        public void Dispose()
        {
            if(_dbMgrFactory != null)
            {
                _dbMgrFactory.Dispose();
            }
        }
 
        /// <summary>
        /// Add or update the given key and data item to repository.
        /// The method "upserts" the given key and data - meaning it create the given key+data
        /// or overrides the data saved with the given key
        /// </summary>
        /// <param name="key">The repository item's key which the data is stored by</param>
        /// <param name="data">The data to be stored</param>
        /// <param name="force">Indicates whether we should overwrite the existing given key</param>
        public void StoreData(string key, string data, bool force)
        {
            // The data value is written to the debug trace in full, both here and on the insert,
            // update and failure paths.
            _tracer.Debug("StoreData called for key: {0} and data: {1}", key, data);
            lock(_dbAccessLock)
            {
                DBManager dbManager = null;
                try
                {
                    // Get the DBManager
                    dbManager = _dbMgrFactory.AcquireConnectedDBManager();

                    // Transaction is used to ensure an atomic operation of checking rows existence and then
                    // adding\updating the rows.
                    dbManager.StartTransaction(IsolationLevel.Serializable);

                    try
                    {
                        // We have the dbManager - build a query
                        IQueryBuilder queryBuilder = dbManager.QueryBuilder;
                        // Define condition on key
                        IPredicate conditionOnKey = PredicateUtils.CreateEqualsPredicate(queryBuilder, 
                            DataRepositoryConsts.DataTableColumns.Key.ToString(), key);

                        // Fetch the rows with key
                        ISelect qry = queryBuilder.Select(new IExpression[] 
                            { queryBuilder.FuncCount(queryBuilder.ColumnName(DataRepositoryConsts.DataTableColumns.Key.ToString()))},
                            _fromDataStorage, conditionOnKey, null, null);

                        // ExecuteScalar returns the COUNT as a provider-specific numeric type.
                        // Convert.ToInt64 turns it into a single type that can be compared with 0
                        // and 1.
                        Int64 rowsWithKey = Convert.ToInt64(dbManager.ExecuteScalar(qry));
                        _tracer.Debug("{0} matches found for key {1}", rowsWithKey, key);

                        // Three cases match our expectations:
                        // 1. No data for the given key exists (= 0) - then we do an insert
                        // 2. Single data item for the given key (= 1)
                        //    2.1. If (force == true) do an update
                        //    2.2. Otherwise - log error, throw exception
                        // 3. None of the above - error, throw exception
                        if (rowsWithKey == 0) // Insert
                        {
                            //Form the insert querybuilder and execute
                            IInsert insertQry = queryBuilder.InsertFromValues("datastorage",
                                _dataStorageColumns, new IValue[]{queryBuilder.Value(key), queryBuilder.Value(data)});
                            dbManager.Insert(insertQry);
                            _tracer.Debug("Adding the key {0} with data {1}", key, data);
                        }
                        else if (rowsWithKey == 1) // matched one row
                        {
                            // With force false, an existing key is never overwritten. The caller
                            // gets KeyExistException instead.
                            if(force)  // update
                            {
                                // Form the update querybuilder and execute
                                IUpdate updQry = queryBuilder.UpdateFromValues("datastorage",
                                    new IColumnAssignment[]
                                        { queryBuilder.ColumnAssignment(DataRepositoryConsts.DataTableColumns.Data.ToString(),
                                            queryBuilder.Value(data))}, conditionOnKey);

                                dbManager.Update(updQry);
                                _tracer.Debug("Overriding the key {0} with data {1}", key, data);
                            }
                            else // error
                            {
                                String error = String.Format("The selected key ({0}) is already used", key);
                                _tracer.Error(error);
                                throw new SOperationAbortedException(Errors.KeyExistException, error);
                            }
                        }
                        else // rowsWithKey > 1 - we shouldn't be here...
                        {
                            // More than one row for a key breaks the rule that a key is unique.
                            // The transaction is rolled back and nothing is written.
                            String error = String.Format("{0} matches found for key {1} - data source error", rowsWithKey, key);
                            _tracer.Error(error);
                            throw new SOperationAbortedException(Errors.OperationFailed, error);
                        }
                        // Commit and release the transaction
                        dbManager.Commit();
                    }
                    catch(Exception)
                    {
                        // Rollback the transaction in case of an error
                        dbManager.Rollback();
                        // The rollback happens before the rethrow, so the outer handlers only log
                        // and wrap the exception. For example, a KeyExistException reaches the
                        // caller unchanged after the rollback.
                        throw;
                    }
                }
                catch(SOperationAbortedException)
                {
                    throw;
                }
                catch(Exception e)
                {
                    _tracer.Error(e, "Failed to store key {0} with data {1}", key, data);
                    throw SOperationAbortedException.FromException(e, Errors.OperationFailed);
                }
                finally
                {
                    _ReleaseDBManager(dbManager);
                }
            }
        }

        /// <summary>
        /// Get the data associated with the requested key
        /// </summary>
        /// <param name="key">The key which the requested data is associated with</param>
        /// <param name="validate">Indicates whether we should fail if no matching key is found</param>
        /// <returns>The data object for the given key, or null if no matching item has been found.
        /// (if validate == false)</returns>
        public string GetData(string key, bool validate)
        {
            _tracer.Debug("GetData called for key: {0}", key);
            lock(_dbAccessLock)
            {
                DBManager dbManager = null;
                try
                {
                    // Get the engine
                    dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                    IQueryBuilder queryBuilder = dbManager.QueryBuilder;

                    // Build the query
                    IPredicate conditionOnKey = PredicateUtils.CreateEqualsPredicate(queryBuilder,
                        DataRepositoryConsts.DataTableColumns.Key.ToString(), key);

                    ISelect selectQry = queryBuilder.Select(_dataStorageColumns, _fromDataStorage, 
                        conditionOnKey, null, null);
                    
                    using(DataTable ds = dbManager.Select(selectQry))
                    {
                        string data = null;

                        _tracer.Debug("{0} matches found for the given key", ds.Rows.Count);

                        // No row returns null when validate is false, and throws KeyDoesNotExist
                        // when it is true. Duplicate rows always throw, whatever validate is.
                        if(ds.Rows.Count == 0)
                        {
                            if(validate)
                            {
                                // key does not exists
                                throw new SOperationAbortedException(Errors.KeyDoesNotExist);
                            }
                        }
                        else if(ds.Rows.Count == 1)
                        {
                            // we have the needed key+data in our table
                            data = Convert.ToString(ds.Rows[0][DataRepositoryConsts.DataTableColumns.Data.ToString()]);
                        }
                        else
                        {
                            _tracer.Error("{0} matches found for the key {1}", ds.Rows.Count, key);
                            throw new SOperationAbortedException(Errors.OperationFailed);
                        }

                        return data;
                    }
                }
                catch(SOperationAbortedException)
                {
                    throw;
                }
                catch(Exception e)
                {
                    _tracer.Error(e, "Failed to get data for key {0}", key);
                    throw SOperationAbortedException.FromException(e, Errors.OperationFailed);
                }
                finally
                {
                    _ReleaseDBManager(dbManager);
                }
            }
        }

        /// <summary>
        /// Deletes the specifies key and its associated data from the data repository
        /// </summary>
        /// <param name="key">The key which should be deleted</param>
        public void DeleteData(string key)
        {
            _tracer.Debug("DeleteData called for key: {0}", key);
            lock(_dbAccessLock)
            {
                DBManager dbManager = null;
                try
                {
                    // Acquire DBManager
                    dbManager =  _dbMgrFactory.AcquireConnectedDBManager();
                    IQueryBuilder queryBuilder = dbManager.QueryBuilder;
                    IPredicate conditionOnKey = PredicateUtils.CreateEqualsPredicate(queryBuilder,
                        DataRepositoryConsts.DataTableColumns.Key.ToString(), key);

                    // Deleting a key that does not exist affects no rows and raises no error.
                    IDeleteWhere deleteQry = queryBuilder.DeleteWhere("datastorage",
                        conditionOnKey);
                    dbManager.Delete(deleteQry);
                }
                catch(SOperationAbortedException)
                {
                    throw;
                }
                catch(Exception e)
                {
                    _tracer.Error(e, "DeleteData failed");
                    throw SOperationAbortedException.FromException(e, Errors.OperationFailed);
                }
                finally
                {
                    _ReleaseDBManager(dbManager);
                }
            }
        }

 
        #endregion

        #region Private Operations

        /// <summary>
        /// Create the backend's DB tables (if needed)
        /// </summary>
        private void _CreateTables()
        {
            _tracer.Debug("Creating Data Storage Table");
            DBManager dbManager = null;
            try
            {
                // Get the DBManager
                dbManager = _dbMgrFactory.AcquireConnectedDBManager();

                // Get the create data strorage table command from the SQL
                Assembly assmbly = Assembly.GetExecutingAssembly();
                string dbCreateDataStorageCommand;

                // Every manifest resource whose name contains "CreateDataStorageTable" is
                // executed. If there are no matches, no table is created and no error is raised.
                foreach (string str in assmbly.GetManifestResourceNames())
                {
                    if (str.Contains("CreateDataStorageTable"))
                    {
                        using (Stream fileStream = assmbly.GetManifestResourceStream(str))
                        {
                            using (StreamReader sr = new StreamReader(fileStream))
                            {
                                dbCreateDataStorageCommand = sr.ReadToEnd();

                                // Execute the queries - if any of the tables exist this will fail
                                dbManager.ExecuteNonQuery(dbCreateDataStorageCommand);
                                sr.Close();
                            }
                        }
                    }
                }
                _tracer.Debug("_CreateTables completed");
            }
            catch(SOperationAbortedException)
            {
                throw;
            }
            catch(Exception e)
            {
                _tracer.Error(e, "_CreateTables failed");
                throw SOperationAbortedException.FromException(e, Errors.OperationFailed);
            }
            finally
            {
                _ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Release the given DB Manager
        /// </summary>
        /// <param name="dbManager">The dbManager to release</param>
        /// <returns>true iff the dbManager was released with no exceptions</returns>
        private bool _ReleaseDBManager(DBManager dbManager)
        {
            bool success = true;
            if(dbManager == null)
            {
                return success;
            }
            try
            {
                _dbMgrFactory.ReleaseDBManager(dbManager);
            }
            catch(Exception ex)
            {
                _tracer.Error(ex, "Failed to release the specified DB manager.");
                success = false;
            }
            return success;
        }


        /// <summary>
        /// Generate & save all required query components for later use 
        /// </summary>
        private void _InitQueryComponents()
        {
            DBManager dbManager = null;
            try
            {
                // Get the DBManager
                dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                IQueryBuilder builder = dbManager.QueryBuilder;          

                // The column order here, Key then Data, must match the value order in every
                // InsertFromValues call.
                _dataStorageColumns = new IColumnName[]{builder.ColumnName(DataRepositoryConsts.DataTableColumns.Key.ToString()),
                                            builder.ColumnName(DataRepositoryConsts.DataTableColumns.Data.ToString())};

                _fromDataStorage = new IFromClause[]{builder.FromClause("datastorage")};
            }
            finally
            {
                // This releases directly through the factory, without the null guard and error
                // capture that _ReleaseDBManager adds.
                _dbMgrFactory.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Fetch a datatable of all records containing both keys and data.
        /// </summary>
        /// <returns>The created data table containing rows from the data storage table</returns>
        private DataTable _GetAllData()
        {
            _tracer.Debug("_GetAllData called");
            DBManager dbManager = null;
            try
            {
                // Get the DBManager
                dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                IQueryBuilder builder = dbManager.QueryBuilder;

                ISelect qry = builder.Select(_dataStorageColumns, _fromDataStorage, null, null, null);

                return dbManager.Select(qry);
            }
            catch(SOperationAbortedException ex)
            {
                _tracer.Error(ex, "_GetAllData failed to fetch data");
                throw ex;
            }
            catch(Exception e)
            {
                _tracer.Error(e, "_GetAllData failed");
                throw SOperationAbortedException.FromException(e, Errors.OperationFailed);
            }
            finally
            {
                _ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Check whether no data is available in the DB.
        /// </summary>
        /// <returns>Whether tables are empty</returns>
        bool _IsEmpty()
        {
            using(DataTable dt = _GetAllData())
            {
                return (dt.Rows.Count == 0) ;
            }
        }

        /// <summary>
        /// Import the copied data to the current data repository
        /// </summary>
        private void _Import(DBDataRepository copyObj)
        {
            _tracer.Debug("_Import called");

            if(!_IsEmpty())
            {
                _tracer.Warning("The current data store is already with contents - import will not take place");
                return;
            }
 
            DBManager dbManager = null;
            try
            {
                // Get the DBManager
                dbManager = _dbMgrFactory.AcquireConnectedDBManager();
                IQueryBuilder builder = dbManager.QueryBuilder;

                // Rows are read through copyObj's own factory and connection, then written row by
                // row through this repository's connection without a transaction. If a row fails,
                // the rows before it stay inserted.
                using(DataTable copyData = copyObj._GetAllData())
                {
                    // Copy the data row by row
                    foreach(DataRow row in copyData.Rows)
                    {
                        dbManager.Insert(builder.InsertFromValues("datastorage",
                            _dataStorageColumns, new IValue[]{builder.Value(Convert.ToString(row[DataRepositoryConsts.DataTableColumns.Key.ToString()])),
                                                              builder.Value(Convert.ToString(row[DataRepositoryConsts.DataTableColumns.Data.ToString()]))}));
                    }
                }
            }
            catch(SOperationAbortedException ex)
            {
                _tracer.Error(ex, "_Import failed");
                throw ex;
            }
            catch(Exception ex)
            {
                _tracer.Error(ex, "_Import failed");
                throw SOperationAbortedException.FromException(ex, Errors.OperationFailed);
            }
            finally
            {
                _ReleaseDBManager(dbManager);
            }
        }

        #endregion
    }
}
