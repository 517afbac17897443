using System;
using System.Collections;
using System.Data;

using Caltavex.Common.Cluster;
using Caltavex.Utils.DB;
using Caltavex.Utils.Trace;

namespace Caltavex.Backend.Server.Cluster
{
    /// <summary>
    /// The scheduledtasks table: when each scheduled task last ran and on which node. A task is
    /// locked with a named DB lock, held by one connection from LockTask to ReleaseTask.
    /// </summary>
    public class ScheduledTasksDataSource : IScheduledTasksDataSource
    {
        /// <summary>
        /// The name of the table.
        /// </summary>
        public const string TableName = "scheduledtasks";

        /// <summary>
        /// Creates the data source.
        /// </summary>
        /// <param name="tracer">The tracer.</param>
        /// <param name="factory">The DB manager factory.</param>
        public ScheduledTasksDataSource(Tracer tracer, IDBManagerFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            tracer_ = tracer;
            factory_ = factory;
        }

        /// <summary>
        /// Inserts the task as run now by the given node.
        /// </summary>
        public DateTime InsertTask(string taskName, string runBy, ClusterNodeRole runByRole)
        {
            return Write_(taskName, runBy, true);
        }

        /// <summary>
        /// Records that the given node ran the task now; a task not yet in the table is inserted.
        /// </summary>
        public DateTime ReportTaskAsRan(string taskName, string runBy, ClusterNodeRole runByRole)
        {
            return Write_(taskName, runBy, false);
        }

        /// <summary>
        /// The last run time of the task; DateTime.MinValue when it never ran.
        /// </summary>
        public DateTime GetLastRunData(string taskName)
        {
            DBManager dbManager = factory_.AcquireConnectedDBManager();
            try
            {
                IQueryBuilder qb = dbManager.QueryBuilder;
                ISelect select = qb.Select(new ArrayList { qb.ColumnName(ScheduledTasksColumns.LastRun.ToString()) },
                    new ArrayList { qb.FromClause(TableName) }, TaskPredicate_(qb));
                using (DataTable table = dbManager.Select(select, new IParameter[] { qb.Parameter("taskName", taskName) }))
                {
                    return table.Rows.Count == 0 || table.Rows[0][0] is DBNull ? DateTime.MinValue : Convert.ToDateTime(table.Rows[0][0]);
                }
            }
            finally
            {
                factory_.ReleaseDBManager(dbManager);
            }
        }

        /// <summary>
        /// Takes the task's DB lock, waiting for another node that holds it.
        /// </summary>
        public void LockTask(string taskName)
        {
            DBManager dbManager = factory_.AcquireConnectedDBManager();
            if (!dbManager.GetLock(LockName_(taskName)))
            {
                factory_.ReleaseDBManager(dbManager);
                throw new InvalidOperationException(String.Format("Failed to lock task '{0}'", taskName));
            }
            lock (locks_)
            {
                locks_[taskName] = dbManager;
            }
        }

        /// <summary>
        /// Releases the task's DB lock, if this data source holds it.
        /// </summary>
        public void ReleaseTask(string taskName)
        {
            DBManager dbManager;
            lock (locks_)
            {
                dbManager = (DBManager)locks_[taskName];
                locks_.Remove(taskName);
            }
            if (dbManager != null)
            {
                try
                {
                    dbManager.ReleaseLock(LockName_(taskName));
                }
                finally
                {
                    factory_.ReleaseDBManager(dbManager);
                }
            }
        }

        private DateTime Write_(string taskName, string runBy, bool insert)
        {
            // Whole seconds, as the table keeps them, so the time returned equals the one read later.
            DateTime now = DateTime.Now;
            now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            DBManager dbManager = factory_.AcquireConnectedDBManager();
            try
            {
                IQueryBuilder qb = dbManager.QueryBuilder;
                IParameter[] parameters = { qb.Parameter("taskName", taskName), qb.Parameter("runBy", runBy), qb.Parameter("lastRun", now) };
                int rows = 0;
                if (!insert)
                {
                    rows = dbManager.Update(qb.UpdateFromValues(TableName, new ArrayList {
                        qb.ColumnAssignment(ScheduledTasksColumns.LastRunBy.ToString(), qb.Parameter("runBy")),
                        qb.ColumnAssignment(ScheduledTasksColumns.LastRun.ToString(), qb.Parameter("lastRun")) },
                        TaskPredicate_(qb)), parameters);
                }
                if (rows == 0)
                {
                    dbManager.Insert(qb.InsertFromValues(TableName,
                        new ArrayList { qb.ColumnName(ScheduledTasksColumns.TaskName.ToString()), qb.ColumnName(ScheduledTasksColumns.LastRunBy.ToString()), qb.ColumnName(ScheduledTasksColumns.LastRun.ToString()) },
                        new ArrayList { qb.Parameter("taskName"), qb.Parameter("runBy"), qb.Parameter("lastRun") }), parameters);
                }
                tracer_.Debug("Task '{0}' ran on '{1}' at {2}", taskName, runBy, now);
                return now;
            }
            finally
            {
                factory_.ReleaseDBManager(dbManager);
            }
        }

        private static IPredicate TaskPredicate_(IQueryBuilder qb)
        {
            return qb.BinaryPred(BinOperators.Equals, qb.ColumnName(ScheduledTasksColumns.TaskName.ToString()), qb.Parameter("taskName"));
        }

        private static string LockName_(string taskName)
        {
            return "scheduledtask:" + taskName;
        }

        private readonly Tracer tracer_;
        private readonly IDBManagerFactory factory_;
        private readonly Hashtable locks_ = new Hashtable();
    }
}
