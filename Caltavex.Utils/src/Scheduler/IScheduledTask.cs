using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Caltavex.Utils.Scheduler
{
    /// <summary>
    /// A task the TasksScheduler creates from its configuration and initializes with a plain
    /// dictionary of shared objects.
    /// </summary>
    public interface IScheduledTask
    {
        /// <summary>
        /// Initializes the task from its init element; its attributes name keys of the config
        /// dictionary that hold the objects the task uses.
        /// </summary>
        void Init(string name, XmlElement initElement, IDictionary config);

        /// <summary>
        /// Runs the task once. 'scheduled' is false for a run asked for by hand; the state is the
        /// one the previous run returned (null the first time).
        /// </summary>
        void Execute(bool scheduled, object oldState, out object newState);
    }

    /// <summary>
    /// A named scheduled task, initialized with a typed dictionary of shared objects.
    /// </summary>
    public interface IInitializableScheduledTask
    {
        /// <summary>
        /// The task's name, as given to Init.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Initializes the task from its init element; its attributes name keys of the config
        /// dictionary that hold the objects the task uses.
        /// </summary>
        void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config);

        /// <summary>
        /// Runs the task once. 'scheduled' is false for a run asked for by hand; the state is the
        /// one the previous run returned (null the first time).
        /// </summary>
        void Execute(bool scheduled, object oldState, out object newState);
    }

    /// <summary>
    /// Decides whether a task may run now on this machine (e.g. only one node of a cluster).
    /// </summary>
    public interface ITaskExecutionValidator
    {
        /// <summary>
        /// Whether the task may run; 'scheduled' is false for a run asked for by hand.
        /// </summary>
        bool CanExecute(string taskName, bool scheduled);
    }

    /// <summary>
    /// Takes tasks and their schedules.
    /// </summary>
    public interface ITasksScheduler
    {
        /// <summary>
        /// Adds a task under its own name.
        /// </summary>
        void AddTask(IInitializableScheduledTask task);

        /// <summary>
        /// Adds a schedule to the named task.
        /// </summary>
        void AddSchedule(string taskName, Schedule schedule);
    }
}
