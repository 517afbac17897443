/*
 * Keeps a shared table recording which maintenance tasks each cluster node is running, with each
 * row identified by this node's server name and role, so a node can see what other live nodes are
 * already doing before it starts a task. Every public method first calls CreateQueries_, which
 * builds the SQL objects lazily and retries on each call until a database connection succeeds.
 * Each table operation runs under a named database lock. The lock is taken per call on a pooled
 * connection, unless AcquireExternalLock already holds it on a dedicated connection; in that case
 * the per-call lock steps are skipped until ReleaseExternalLock. AddTask, RemoveTask and
 * ClearTasksOfThisNode log failures and do not rethrow them.
 */
using System;
using System.Data;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Cluster;
using Caltavex.Backend.Server.Cluster;

namespace Caltavex.Backend.Server.DB
{
    public class DBMaintenanceTasksDataSource
    {
        /// <summary>
        /// Each member's ToString() is used as the column name in built queries and when reading
        /// DataRow fields, so member names must match the table's column names exactly.
        /// </summary>
        private enum Columns
        {
            Id,
            TaskId,
            RunBy,
            RunByRole,
            TimeStamp,
            Details
        }

        /// <summary>
        /// Names of the placeholders left in the prebuilt queries, bound to values at execution
        /// time by the DBManager calls.
        /// </summary>
        private static class SqlParameters
        {
            public const string ID = "id";
            public const string TASK_ID = "taskId";
        }

        /// <summary>
        /// Every instance and node that uses this name contends for the same database lock, which
        /// serializes all reads and writes of the tasks table.
        /// </summary>
        private const string LOCK_NAME = "DBMaintenanceTasksLock";

        // members
        private readonly string dbMaintenanceTasksTableName_;
        /// <summary>
        /// Supplies the pooled connections used for table operations and for building queries; each
        /// acquired manager is handed back through ReleaseDBManager in a finally block.
        /// </summary>
        private readonly IDBManagerFactory dbManagerFactory_;
        /// <summary>
        /// Used only to decide whether the node that wrote a row is still active, so rows left by
        /// inactive nodes are not counted as running.
        /// </summary>
        private readonly IClusterNodeDataSource clusterDataSource_;

        /// <summary>
        /// Server name and role are read once at construction and baked into the node-specific
        /// queries as literal values, so they define which rows this instance owns.
        /// </summary>
        private readonly string serverName_;
        private readonly ClusterNodeRole serverRole_;

        private readonly Tracer tracer_;

        // queries
        private IDeleteWhere clearAllTasksForNode_;
        /// <summary>
        /// All five query fields stay null until CreateQueries_ completes once with a working
        /// connection.
        /// </summary>
        private ISelect getAllRunningTasks_;
        private IInsert addTask_;
        private IDeleteWhere removeTask_;
        private ISelect getSpecificTasksForNode_;

        /// <summary>
        /// Set only at the end of a successful CreateQueries_, so a failed attempt is retried on
        /// the next public call.
        /// </summary>
        bool queriesCreated_ = false;

        /// <summary>
        /// Connection settings for the dedicated lock connection, built from the live connection's
        /// settings or, if that connection fails, from dbInfo_.
        /// </summary>
        private DBInfo externalLockDBInfo_;
        /// <summary>
        /// Non-null exactly while the external lock is held; HasExternalnLock reads this field.
        /// </summary>
        private DBManager externalLockDBManager_;
        private readonly DBInfo dbInfo_;
 
        /// <summary>
        /// Throws for a null or empty table name and for any null dependency. The constructor tries
        /// to build the queries but does not require the database to be reachable.
        /// </summary>
        public DBMaintenanceTasksDataSource(Tracer tracer, string dbMaintenanceTasksTableName, IClusterNodeDataSource clusterDataSource, IDBManagerFactory dbManagerFactory, DBInfo dbInfo)
        {
            if (String.IsNullOrEmpty(dbMaintenanceTasksTableName))
            {
                throw new ArgumentException("dbMaintenanceTasksTableName");
            }

            if (dbManagerFactory == null)
            {
                throw new ArgumentNullException("dbManagerFactory");
            }

            if (clusterDataSource == null)
            {
                throw new ArgumentNullException("clusterDataSource");
            }

            if (tracer == null)
            {
                throw new ArgumentNullException("tracer");
            }

            if (dbInfo == null)
            {
                throw new ArgumentNullException("dbInfo");
            }

 
            this.dbMaintenanceTasksTableName_ = dbMaintenanceTasksTableName;
            this.clusterDataSource_ = clusterDataSource;
            this.dbManagerFactory_ = dbManagerFactory;
            this.serverName_ = ClusterUtils.ServerName;
            this.serverRole_ = ClusterUtils.ServerRole;
            this.tracer_ = tracer;

            dbInfo_ = dbInfo;

            // If no connection can be made here, only externalLockDBInfo_ is set and building the
            // queries is retried later.
            CreateQueries_();
        }

        public void AcquireExternalLock()
        {
            // Ensures externalLockDBInfo_ exists even when the database could not be reached.
            CreateQueries_();

            // Repeated calls while the lock is held return immediately, so the lock is not taken
            // twice.
            if (HasExternalnLock)
            {
                return;
            }

            // A dedicated manager is created rather than a pooled one, so the lock stays with a
            // connection that this object controls until ReleaseExternalLock.
            this.externalLockDBManager_ = new DBManager(DBProviderFactory.GetDBProvider(this.tracer_, this.externalLockDBInfo_), this.tracer_);
            try
            {
                this.externalLockDBManager_.GetLock(LOCK_NAME);
            }
            catch (Exception e)
            {
                // On failure the manager is released, disposed and cleared before the exception is
                // rethrown, so HasExternalnLock stays false.
                this.tracer_.Error(e, "Faild to get external lock");
                try
                {
                    this.externalLockDBManager_.ReleaseLock(LOCK_NAME);
                }
                catch (Exception releaseException)
                {
                    this.tracer_.Error(releaseException, "Failed to release external lock");
                }
                this.externalLockDBManager_.Dispose();
                this.externalLockDBManager_ = null;
                throw;
            }
        }

        public void ReleaseExternalLock()
        {
            CreateQueries_();

            // Does nothing when the lock is not held. When it is, the lock is released, then the
            // connection is disposed, then the field is cleared.
            if (HasExternalnLock)
            {
                this.externalLockDBManager_.ReleaseLock(LOCK_NAME);
                this.externalLockDBManager_.Dispose();
                this.externalLockDBManager_ = null;
            }
        }

        public bool HasExternalnLock
        {
            get
            {
                return this.externalLockDBManager_ != null;
            }
        }

        public ServiceTypes AddTask(ServiceTypes type)
        {
            CreateQueries_();

            // Stays None if anything fails before the running tasks are read.
            ServiceTypes existingServices = ServiceTypes.None;
            DBManager DBManager = this.dbManagerFactory_.AcquireConnectedDBManager();
            try
            {
                // Reading the running tasks and inserting the new row happen under one lock, so
                // two nodes cannot both see the same state and insert at the same moment.
                GetInternalLock_(DBManager);
                try
                {
                    existingServices = GetRunningTasks_(DBManager);
                    // The row is inserted whatever is already running. The caller gets back the
                    // tasks that were running before this insert and can compare them with its own
                    // type.
                    DBManager.Insert(this.addTask_, new IParameter[] { DBManager.QueryBuilder.Parameter(SqlParameters.TASK_ID, (int)type) });
                }
                finally
                {
                    ReleaseInternalLock_(DBManager);
                }
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so the caller cannot tell a failure from a
                // result with nothing running.
                this.tracer_.Error(e, "Failed adding task to DB Maintenance Tasks list");
            }
            finally
            {
                this.dbManagerFactory_.ReleaseDBManager(DBManager);
            }
            return existingServices;
        }

        public void RemoveTask(ServiceTypes type)
        {
            CreateQueries_();

            DBManager DBManager = this.dbManagerFactory_.AcquireConnectedDBManager();
            try
            {
                GetInternalLock_(DBManager);
                try
                {
                    // Serializable isolation keeps the selected row from changing between the
                    // select and the delete.
                    DBManager.StartTransaction(IsolationLevel.Serializable);
                    try
                    {
                        long id;
                        using (DataTable table = DBManager.Select(this.getSpecificTasksForNode_, new IParameter[] { DBManager.QueryBuilder.Parameter(SqlParameters.TASK_ID, (int)type) }))
                        {
                            // Removing a task this node has no row for throws here. The exception
                            // triggers the rollback below and is then logged by the outer catch.
                            if (table.Rows.Count == 0)
                            {
                                throw new InvalidOperationException(string.Format("No tasks of type {0} were found", type.ToString()));
                            }
                            // Only the first matching row is deleted. If the same task type was
                            // added twice by this node, two removals are needed to clear both
                            // rows.
                            id = Convert.ToInt64(table.Rows[0][Columns.Id.ToString()]);
                        }
                        DBManager.Delete(this.removeTask_, new IParameter[] { DBManager.QueryBuilder.Parameter(SqlParameters.ID, id) });
                        DBManager.Commit();
                    }
                    catch
                    {
                        // The rollback runs before the lock release in the enclosing finally, so
                        // the lock is never freed while the transaction is open.
                        DBManager.Rollback();
                        throw;
                    }
                }
                finally
                {
                    ReleaseInternalLock_(DBManager);
                }
            }
            catch (Exception e)
            {
                this.tracer_.Error(e, "Failed removing task from DB Maintenance Tasks list");
            }
            finally
            {
                this.dbManagerFactory_.ReleaseDBManager(DBManager);
            }
        }

        public void ClearTasksOfThisNode()
        {
            CreateQueries_();

            DBManager DBManager = this.dbManagerFactory_.AcquireConnectedDBManager();
            try
            {
                GetInternalLock_(DBManager);
                try
                {
                    // Deletes every row whose RunBy and RunByRole match this node, whatever the
                    // task type.
                    DBManager.Delete(this.clearAllTasksForNode_);
                }
                finally
                {
                    ReleaseInternalLock_(DBManager);
                }
            }
            catch (Exception e)
            {
                this.tracer_.Error(e, "Failed to clear DB Maintenance Tasks list");
            }
            finally
            {
                this.dbManagerFactory_.ReleaseDBManager(DBManager);
            }

        }

        // private methods

        private void GetInternalLock_(DBManager dbMgr)
        {
            // When the external lock is held on the dedicated connection, taking it again on the
            // pooled connection is skipped.
            if (!HasExternalnLock)
            {
                dbMgr.GetLock(LOCK_NAME);
            }
        }

        private void ReleaseInternalLock_(DBManager dbMgr)
        {
            // Mirrors GetInternalLock_, so a per-call release happens only when a per-call lock
            // was taken.
            if (!HasExternalnLock)
            {
                dbMgr.ReleaseLock(LOCK_NAME);
            }
        }

        /// <summary>
        /// Builds a flag set by OR-ing the TaskId of each row written by a node that is still
        /// active. For example, active rows with TaskId 1 and 4 plus an inactive row with 2 give
        /// (ServiceTypes)5.
        /// </summary>
        private ServiceTypes GetRunningTasks_(DBManager dbManager)
        {
            ServiceTypes runningServices = ServiceTypes.None;
            try
            {
                using (DataTable table = dbManager.Select(this.getAllRunningTasks_))
                {
                    foreach (DataRow row in table.Rows)
                    {
                        if (this.clusterDataSource_.IsNodeActive(row[Columns.RunBy.ToString()].ToString(), (ClusterNodeRole)Convert.ToInt32(row[Columns.RunByRole.ToString()])))
                        {
                            runningServices |= (ServiceTypes)Convert.ToInt32(row[Columns.TaskId.ToString()]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the result may hold only the flags gathered
                // before the failure.
                this.tracer_.Error(e, "Failed getting DB Maintenance Tasks list");
            }
            return runningServices;
        }

        /// <summary>
        /// Copies every connection setting except the database name, which is set to an empty
        /// string.
        /// </summary>
        void CreateExternalLockDBInfo_(DBInfo dbInfo)
        {
            externalLockDBInfo_ = new DBInfo(dbInfo.User, dbInfo.Password, dbInfo.Domain, dbInfo.DBHost, "", dbInfo.Port, dbInfo.MaxQueryLength, dbInfo.DBProvider, dbInfo.External, dbInfo.ServiceName);
        }

        void CreateQueries_()
        {
            if (queriesCreated_)
            {
                return;
            }

            DBManager dbMgr;
            IQueryBuilder builder;
            try
            {
                // A failure here, or while copying the connection settings, is caught below, and
                // the method returns without building any queries.
                dbMgr = dbManagerFactory_.AcquireConnectedDBManager();
                builder = dbMgr.QueryBuilder;

                CreateExternalLockDBInfo_(dbMgr.DBInfo);
            }
            catch
            {
                // Falls back to the constructor's DBInfo only if no lock settings exist yet, so
                // settings taken from an earlier live connection are kept.
                queriesCreated_ = false;
                if (externalLockDBInfo_ == null )
                {
                    CreateExternalLockDBInfo_(dbInfo_);
                }
                return;
            }
            // Builds five queries. The clear query and the specific-tasks select filter on this
            // node's name and role as literal values. The running-tasks select reads all columns
            // of all rows with no filter. The remove query deletes by Id. The insert stores
            // TaskId, this node's name and role, the database's current time, and a null Details
            // value.
            try
            {
                // delete where
                IColumnName runBy = builder.ColumnName(Columns.RunBy.ToString());
                // These column objects are shared by the clear, select and insert queries built
                // below.
                IColumnName runByRole = builder.ColumnName(Columns.RunByRole.ToString());
                this.clearAllTasksForNode_ = builder.DeleteWhere(this.dbMaintenanceTasksTableName_,
                                                                builder.BinaryPred(BinOperators.And, // and
                                                                    builder.BinaryPred(BinOperators.Equals, // equals
                                                                        runBy, // servername
                                                                        builder.Value(this.serverName_)), // value
                                                                    builder.BinaryPred(BinOperators.Equals, // equals
                                                                        runByRole, // serverrole
                                                                        builder.Value((int)this.serverRole_) // value
                                                                        )
                                                                    )
                                                                );


                // select all
                this.getAllRunningTasks_ = builder.Select(
															builder.AllColumns, // all
															new IFromClause[] { builder.FromClause(this.dbMaintenanceTasksTableName_) }, // from table
															null, //where
															null, //order
															null
													  );

                // select id where runBy && runByRole && taskId
                this.getSpecificTasksForNode_ = builder.Select(new IColumnName[] { builder.ColumnName(Columns.Id.ToString()) },
                                                                new IFromClause[] { builder.FromClause(this.dbMaintenanceTasksTableName_) }, // from table
                                                                builder.BinaryPred(BinOperators.And, // and
                                                                    builder.BinaryPred(BinOperators.And, // and
                                                                        builder.BinaryPred(BinOperators.Equals, // equals
                                                                            runBy, // servername
                                                                            builder.Value(this.serverName_) // value
                                                                            ),
                                                                        builder.BinaryPred(BinOperators.Equals, // equals
                                                                            runByRole, // serverrole
                                                                            builder.Value((int)this.serverRole_) // value
                                                                        )
                                                                    ),
                                                                    builder.BinaryPred(BinOperators.Equals, // equals
                                                                            builder.ColumnName(Columns.TaskId.ToString()), // tasks
                                                                            builder.Parameter(SqlParameters.TASK_ID) // value
                                                                  )
                                                                ), //where taskId
                                                                null, //order
                                                                null
                                                         );

                // delete where id
                this.removeTask_ = builder.DeleteWhere(this.dbMaintenanceTasksTableName_,
                                                                         builder.BinaryPred(BinOperators.Equals, // equals
                                                                            builder.ColumnName(Columns.Id.ToString()), // id
                                                                            builder.Parameter(SqlParameters.ID) // value
                                                                         )
                                                                    );


                // insert values (taskId, servername, serverrole, current_timestamp, details)
                this.addTask_ = builder.InsertFromValues(this.dbMaintenanceTasksTableName_,
                                                        new IColumnName[] { builder.ColumnName(Columns.TaskId.ToString()),
                                                                        runBy,  
                                                                        runByRole,
                                                                        builder.ColumnName(Columns.TimeStamp.ToString()),
                                                                        builder.ColumnName(Columns.Details.ToString())
                                                                    },
                                                        new IExpression[] {
                                                                builder.Parameter(SqlParameters.TASK_ID),  
                                                                builder.Value(this.serverName_),
                                                                builder.Value((int)this.serverRole_),
                                                                builder.FuncNow(),
                                                                builder.Value(null)
                                                    }
                                            );
            }
            finally
            {
                // The connection used for building is returned even if building a query throws;
                // that exception then propagates, and queriesCreated_ stays false.
                dbManagerFactory_.ReleaseDBManager(dbMgr);
            }

            // Reached only when every query was built, after which later calls skip this method's
            // work.
            queriesCreated_ = true;
        }
    }
}
