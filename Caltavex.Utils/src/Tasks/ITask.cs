using System;
using System.Collections;
using System.Data;

namespace Caltavex.Utils.Tasks
{
    /// <summary>The stage of one task.</summary>
    public enum TaskStatus
    {
        Pending,
        Started,
        Succeeded,
        Failed
    }

    /// <summary>The state of a TasksHandler.</summary>
    public enum TasksHandlerStatus
    {
        Idle,
        Running,
        Done,
        Stopped,
        Aborted
    }

    /// <summary>The columns of the table GetAllTaskAsTable returns.</summary>
    public enum TasksColumnsName
    {
        Name,
        Description,
        Status,
        Details
    }

    /// <summary>
    /// One task of a TasksHandler, as the handler and the progress samplers see it.
    /// </summary>
    public interface ITask
    {
        /// <summary>The task's name (e.g. a host or policy name).</summary>
        string Name { get; }

        /// <summary>What the task does; the task handler may change it.</summary>
        string Description { get; }

        /// <summary>The outcome's details, e.g. the errors of a failed task.</summary>
        string Details { get; }

        /// <summary>The task's stage.</summary>
        TaskStatus Status { get; }
    }

    /// <summary>
    /// The arguments of a TasksHandler state change.
    /// </summary>
    [Serializable]
    public class TasksHandlerStateChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public TasksHandlerStateChangedEventArgs(TasksHandlerStatus oldState, TasksHandlerStatus newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        /// <summary>The state before the change.</summary>
        public TasksHandlerStatus OldState { get; private set; }

        /// <summary>The state after the change.</summary>
        public TasksHandlerStatus NewState { get; private set; }
    }

    /// <summary>
    /// Called when a TasksHandler changes state.
    /// </summary>
    public delegate void TasksHandlerStateChangeHandler(object taskHandler, TasksHandlerStateChangedEventArgs eventArgs);

    /// <summary>
    /// Follows the progress of a TasksHandler, possibly from another process. The Sample methods
    /// return the tasks that reached that stage since the previous call of the same method; the
    /// Get methods return all of them.
    /// </summary>
    public interface IProgressSampler
    {
        /// <summary>Raised when the handler changes state.</summary>
        event TasksHandlerStateChangeHandler OnStateChange;

        /// <summary>The handler's state.</summary>
        TasksHandlerStatus HandlerState { get; }

        /// <summary>
        /// Time since the start; tasks added, waiting, being handled, completed, succeeded and failed.
        /// </summary>
        void GetStatistics(out TimeSpan time, out int total, out int pending, out int handled, out int completed, out int succeeded, out int failed);

        /// <summary>All tasks, one row each, with the columns of TasksColumnsName.</summary>
        DataTable GetAllTaskAsTable();

        /// <summary>Tasks added since the previous call.</summary>
        IList SamplePending();

        /// <summary>Tasks started since the previous call.</summary>
        IList SampleHandled();

        /// <summary>Tasks succeeded since the previous call.</summary>
        IList SampleSucceeded();

        /// <summary>Tasks failed since the previous call.</summary>
        IList SampleFailed();

        /// <summary>All succeeded tasks.</summary>
        IList GetSucceeded();

        /// <summary>All failed tasks.</summary>
        IList GetFailed();

        /// <summary>Forgets the finished tasks.</summary>
        void ClearOldTasks();
    }
}
