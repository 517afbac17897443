using System;

using Caltavex.Common.Cluster;

namespace Caltavex.Backend.Server.Cluster
{
    /// <summary>
    /// Interface to the scheduled tasks data source
    /// </summary>
    public interface IScheduledTasksDataSource
    {
        /// <summary>
        /// Inserts a new task
        /// </summary>
        /// <param name="taskName">the task name</param>
        /// <param name="runBy">the node that runs the task</param>
        /// <param name="runByRole">the role of the node that runs the task</param>
        /// <returns>the stored run time</returns>
        DateTime InsertTask(string taskName, string runBy, ClusterNodeRole runByRole);

        /// <summary>
        /// Reports that a task has run
        /// </summary>
        /// <param name="taskName">the task name</param>
        /// <param name="runBy">the node that ran the task</param>
        /// <param name="runByRole">the role of the node that ran the task</param>
        /// <returns>the stored run time</returns>
        DateTime ReportTaskAsRan(string taskName, string runBy, ClusterNodeRole runByRole);

        /// <summary>
        /// Gets the last run time of a task
        /// </summary>
        /// <param name="taskName">the task name</param>
        /// <returns>the last run time</returns>
        DateTime GetLastRunData(string taskName);

        /// <summary>
        /// Locks a task
        /// </summary>
        /// <param name="taskName">the task name</param>
        void LockTask(string taskName);

        /// <summary>
        /// Releases a task lock
        /// </summary>
        /// <param name="taskName">the task name</param>
        void ReleaseTask(string taskName);
    }
}
