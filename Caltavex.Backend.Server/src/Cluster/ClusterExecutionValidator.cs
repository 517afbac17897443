/*
 * Decides whether a scheduled task may run on this cluster node. Task names are qualified as
 * "prefix::name". Names registered as local always run. Other tasks are checked under a database
 * lock by comparing the last run date stored in the database with the date this node last saw,
 * which is kept in lastRunDates_. A node runs a task only when no other node has recorded a run
 * since its own last observation, and it then reports the run so other nodes see the new date.
 */
using System.Collections.Generic;
using System;
using Caltavex.Common.Cluster;
using Caltavex.Common.Constants;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using System.Globalization;

namespace Caltavex.Backend.Server.Cluster
{
    /// <summary>
    /// Implements the ITaskExecutionValidator used to validate whether the task should run on this server.
    /// </summary>
    public class ClusterExecutionValidator : ITaskExecutionValidator
    {
        private readonly IScheduledTasksDataSource dataSource_;
        private readonly string serverName_;
        private readonly ClusterNodeRole nodeRole_;

        // Stores the tasks which should always run on the current machine no matter what
        private readonly List<string> localTasks_ = new List<string>();
        // Stores the last run date for each task
        private readonly Dictionary<string, DateTime> lastRunDates_ = new Dictionary<string, DateTime>();

        // The prefix of tasks related to this instance (e.g. 3rdEye / DLP etc...) of the scheduler 
        private readonly string tasksPrefix_;

        // The tracer to use
        private readonly Tracer tracer_; 
	
		/// <summary>
		/// The C'tor
		/// </summary>
		/// <param name="dataSource">Used to access the scheduled tasks data source</param>
		/// <param name="nodeRole">The role of this server in the cluster (read, read/write, none)</param>
		/// <param name="serverName">The name of the current server used to identify the server in the cluster</param>
        /// <param name="tasksPrefix">The prefix of tasks related to this instance (e.g. 3rdEye / DLP etc...) of the scheduler</param>
        /// <param name="tracer">The tracer to use</param>
		public ClusterExecutionValidator(IScheduledTasksDataSource dataSource, string serverName, ClusterNodeRole nodeRole, string tasksPrefix, Tracer tracer)
		{
            tasksPrefix_ = tasksPrefix;
			dataSource_  = dataSource;
			serverName_  = serverName;
			nodeRole_    = nodeRole;
            tracer_      = tracer;
		}

	    /// <summary>
		/// Adds tasks to the list of local tasks (tasks which should run only on this machine).
		/// </summary>
		/// <param name="name"></param>
		public void AddLocalTask(string name)
		{
            // Uses the same prefix::name format as CanExecute, so the Contains check there
            // matches.
            localTasks_.Add(string.Format("{0}::{1}", tasksPrefix_, name));
		}

		/// <summary>
		/// Used to check if the requested tasks can run on this machine.
		/// </summary>
		/// <param name="taskName">The task to check</param>
		/// <param name="scheduled">Whether the task was randomly scheduler or run manually by the administrator</param>
		/// <returns>Whether the task can run on this machine</returns>
		public bool CanExecute(string taskName, bool scheduled)
		{
            taskName = String.Format("{0}::{1}", tasksPrefix_, taskName);

			// If this is a local task the answer is simple, run!
			if (localTasks_.Contains(taskName))
			{
				// Local tasks skip the lock and the database, so this path never reports them as
				// run.
				return true;
			}

			try
			{
				// Lock the task
				dataSource_.LockTask(taskName);

				// Get the last run date from the db
				DateTime dbLastRunDate = dataSource_.GetLastRunData(taskName);

				if (!lastRunDates_.ContainsKey(taskName))
				{
					// If this is the first run for the task, see if the last task wasn't run within the last 30 seconds.
					// If the last run is more than 30 seconds ago or not found at all - we run
					TimeSpan timeFromLastRun = DateTime.Now - dbLastRunDate;
					// For example, a database date 45 seconds old gives 45 > 30, so the task runs;
					// a date 10 seconds old denies it.
					if (timeFromLastRun.TotalSeconds > 30)
					{
						DateTime lastRunDate = dataSource_.ReportTaskAsRan(taskName, serverName_, nodeRole_);
						
						// Create a record for next time, so in this case a match will be positive no matter if the scheduler
						// used or not
						lastRunDates_.Add(taskName, lastRunDate);
						
						return true;
					}
					else
					{
						tracer_.Warning("The task '{0}' was already executed less than 30 seconds ago by another cluster node.", taskName);	
                        // Caching the database date means the next call runs the task only if no
                        // node has run it in the meantime.
                        lastRunDates_.Add(taskName, dbLastRunDate);
						return false;
					}
				}
				
				// A zero difference means the database still holds the date this node last
				// recorded or saw. For example, with a cached value of 10:00:00, a database value
				// of 10:00:00 lets the task run. A database value of 10:05:00 means another node
				// ran it, so the cache becomes 10:05:00 and the next call runs if the database is
				// unchanged.
				TimeSpan timeSinceLastExec = dbLastRunDate - lastRunDates_[taskName];
				if (timeSinceLastExec.Ticks == 0)
				{
					// The date returned by ReportTaskAsRan is cached, not the local clock, so the
					// next tick comparison matches what the database returns.
					lastRunDates_[taskName] = dataSource_.ReportTaskAsRan(taskName, serverName_, nodeRole_);
					return true;
				}

				tracer_.Warning("The task '{0}' was already executed by another cluster node at {1}", 
						taskName, dbLastRunDate.ToString(CultureInfo.InvariantCulture));	

				lastRunDates_[taskName] = dbLastRunDate;
				return false;
			}
			catch(Exception ex)
			{
                // Any failure, including a lock or database error, denies the run.
                tracer_.Error(ex, "Error during task execution validation");
				return false;
			}
			finally
			{
				// Runs after every path through the try, including the early returns and the error
				// case, so a lock taken here is always released.
				dataSource_.ReleaseTask(taskName);
			}
		}
    }
}
