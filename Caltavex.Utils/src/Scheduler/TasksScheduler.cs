using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Xml;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.Scheduler
{
    /// <summary>
    /// Runs tasks on their schedules, each on a pool thread and never twice at a time.
    /// The configuration element holds one element per task:
    /// &lt;task name="..." assembly="..." type="..." enabled="true"&gt;&lt;init .../&gt;&lt;schedule .../&gt;...&lt;/task&gt;.
    /// The task type is created with its default constructor and initialized with the init element
    /// and the config dictionary; each schedule element is read by Schedule(XmlElement).
    /// A task's state is read from and written to the TasksStateManager around each run.
    /// </summary>
    public class TasksScheduler : ITasksScheduler, IDisposable
    {
        /// <summary>
        /// Keeps the state of each task between runs (and restarts).
        /// </summary>
        public interface ITasksStateManager : IDisposable
        {
            /// <summary>Stores the task's state.</summary>
            void Write(string taskName, object value);

            /// <summary>The task's stored state, or null.</summary>
            object Read(string taskName);
        }

        /// <summary>
        /// Called after a run of a task, whether it succeeded or not.
        /// </summary>
        public delegate void TaskCompletedHandler(string taskName);

        private sealed class Entry_
        {
            public Func<bool, object, object> Run;
            public readonly List<KeyValuePair<Schedule, DateTime>> Schedules = new List<KeyValuePair<Schedule, DateTime>>();
            public DateTime? Next;
            public bool Running;
        }

        private readonly Tracer tracer_;
        private readonly Dictionary<string, Entry_> tasks_ = new Dictionary<string, Entry_>();
        private readonly object lock_ = new object();
        private Timer timer_;

        /// <summary>
        /// Raised after each run of a task, with its name.
        /// </summary>
        public event TaskCompletedHandler TaskCompleted;

        /// <summary>
        /// Where task states are kept; without one, tasks get no state.
        /// </summary>
        public ITasksStateManager TasksStateManager { get; set; }

        /// <summary>
        /// Asked before each run whether the task may run here; without one, tasks always run.
        /// </summary>
        public ITaskExecutionValidator TaskExecutionValidator { get; set; }

        /// <summary>
        /// Creates the tasks of the configuration element, initialized with the typed dictionary;
        /// the tracer traces the tasks' runs.
        /// </summary>
        public TasksScheduler(Tracer tracer, XmlElement config, IDictionary<string, object> tasksConfig)
            : this(tracer, config, (object)tasksConfig)
        {
        }

        /// <summary>
        /// Creates the tasks of the configuration element, initialized with the plain dictionary;
        /// the tracer traces the tasks' runs.
        /// </summary>
        public TasksScheduler(Tracer tracer, XmlElement config, IDictionary tasksConfig)
            : this(tracer, config, (object)tasksConfig)
        {
        }

        /// <summary>
        /// A scheduler without tasks yet; the tracer traces the tasks' runs.
        /// </summary>
        protected TasksScheduler(Tracer tracer)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            tracer_ = tracer;
        }

        private TasksScheduler(Tracer tracer, XmlElement config, object tasksConfig)
            : this(tracer)
        {
            if (config == null) throw new ArgumentNullException("config");
            foreach (XmlNode node in config.ChildNodes)
            {
                XmlElement taskElement = node as XmlElement;
                if (taskElement == null || taskElement.GetAttribute("enabled") == "false") continue;
                string name = taskElement.GetAttribute("name");
                object task = Assembly.Load(taskElement.GetAttribute("assembly"))
                    .GetType(taskElement.GetAttribute("type"), true)
                    .GetConstructor(Type.EmptyTypes).Invoke(null);
                XmlElement init = taskElement["init"] ?? taskElement;
                IInitializableScheduledTask initializable = task as IInitializableScheduledTask;
                if (initializable != null)
                {
                    initializable.Init(name, init, tasksConfig as IDictionary<string, object> ?? ToTyped_((IDictionary)tasksConfig));
                    AddTask(name, initializable);
                }
                else
                {
                    IScheduledTask plain = (IScheduledTask)task;
                    plain.Init(name, init, tasksConfig as IDictionary ?? ToPlain_((IDictionary<string, object>)tasksConfig));
                    Add_(name, (scheduled, state) => { object newState; plain.Execute(scheduled, state, out newState); return newState; });
                }
                foreach (XmlElement scheduleElement in taskElement.GetElementsByTagName("schedule"))
                {
                    AddSchedule(name, new Schedule(scheduleElement));
                }
                tracer_.Info("Task {0} created", name);
            }
        }

        /// <summary>
        /// Adds a task under the given name (replacing a task of that name).
        /// </summary>
        public void AddTask(string name, IInitializableScheduledTask task)
        {
            if (task == null) throw new ArgumentNullException("task");
            Add_(name, (scheduled, state) => { object newState; task.Execute(scheduled, state, out newState); return newState; });
        }

        /// <summary>
        /// Adds a task under its own name.
        /// </summary>
        public void AddTask(IInitializableScheduledTask task)
        {
            if (task == null) throw new ArgumentNullException("task");
            AddTask(task.Name, task);
        }

        /// <summary>
        /// Adds a schedule to the named task; the task then also runs at the schedule's times.
        /// </summary>
        public void AddSchedule(string taskName, Schedule schedule)
        {
            if (schedule == null) throw new ArgumentNullException("schedule");
            lock (lock_)
            {
                Entry_ entry = Get_(taskName);
                DateTime now = DateTime.Now;
                entry.Schedules.Add(new KeyValuePair<Schedule, DateTime>(schedule, now));
                DateTime? next = schedule.GetNextRun(now, now);
                if (next.HasValue && (!entry.Next.HasValue || next < entry.Next)) entry.Next = next;
            }
            Wake_();
        }

        /// <summary>
        /// Removes every schedule of the named task; it then runs only when asked for.
        /// </summary>
        public void ClearAllSchedules(string taskName)
        {
            lock (lock_)
            {
                Entry_ entry = Get_(taskName);
                entry.Schedules.Clear();
                entry.Next = null;
            }
        }

        /// <summary>
        /// Runs the named task now, in the background, as a run asked for by hand.
        /// </summary>
        public void ExecuteTask(string taskName)
        {
            lock (lock_)
            {
                Run_(taskName, Get_(taskName), false);
            }
        }

        /// <summary>
        /// Starts running the tasks on their schedules.
        /// </summary>
        public void Start()
        {
            lock (lock_)
            {
                if (timer_ == null) timer_ = new Timer(delegate { Tick_(); }, null, 0, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Stops the scheduled runs; runs under way finish on their own.
        /// </summary>
        public void Stop()
        {
            lock (lock_)
            {
                if (timer_ != null) timer_.Dispose();
                timer_ = null;
            }
        }

        /// <summary>
        /// Stops the scheduler and disposes of the state manager.
        /// </summary>
        public void Dispose()
        {
            Stop();
            if (TasksStateManager != null) TasksStateManager.Dispose();
        }

        /// <summary>
        /// Removes every task; runs under way finish on their own.
        /// </summary>
        protected void RemoveAllTasks_()
        {
            lock (lock_)
            {
                tasks_.Clear();
            }
        }

        /// <summary>
        /// Adds a task (replacing one of that name) that runs the given function: it takes
        /// whether the run is scheduled and the task's stored state and returns its new state.
        /// </summary>
        protected void AddTask_(string name, Func<bool, object, object> run)
        {
            Add_(name, run);
        }

        private void Add_(string name, Func<bool, object, object> run)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A task needs a name", "name");
            lock (lock_)
            {
                Entry_ entry;
                if (!tasks_.TryGetValue(name, out entry)) tasks_[name] = entry = new Entry_();
                entry.Run = run;
            }
        }

        private Entry_ Get_(string taskName)
        {
            Entry_ entry;
            if (!tasks_.TryGetValue(taskName, out entry))
                throw new ArgumentException(string.Format("No task named '{0}'", taskName), "taskName");
            return entry;
        }

        private void Tick_()
        {
            lock (lock_)
            {
                if (timer_ == null) return;
                DateTime now = DateTime.Now;
                DateTime? earliest = null;
                foreach (KeyValuePair<string, Entry_> pair in tasks_)
                {
                    Entry_ entry = pair.Value;
                    if (entry.Next.HasValue && entry.Next <= now)
                    {
                        Run_(pair.Key, entry, true);
                        entry.Next = null;
                        foreach (KeyValuePair<Schedule, DateTime> s in entry.Schedules)
                        {
                            DateTime? next = s.Key.GetNextRun(now, s.Value);
                            if (next.HasValue && (!entry.Next.HasValue || next < entry.Next)) entry.Next = next;
                        }
                    }
                    if (entry.Next.HasValue && (!earliest.HasValue || entry.Next < earliest)) earliest = entry.Next;
                }
                // Wakes at the next run, and at least once a minute so clock changes are seen.
                double wait = earliest.HasValue ? Math.Min((earliest.Value - now).TotalMilliseconds, 60000) : 60000;
                timer_.Change((long)Math.Max(wait, 10), Timeout.Infinite);
            }
        }

        private void Wake_()
        {
            lock (lock_)
            {
                if (timer_ != null) timer_.Change(0, Timeout.Infinite);
            }
        }

        private void Run_(string name, Entry_ entry, bool scheduled)
        {
            if (entry.Running || entry.Run == null) return;
            entry.Running = true;
            System.Threading.ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    if (TaskExecutionValidator == null || TaskExecutionValidator.CanExecute(name, scheduled))
                    {
                        ITasksStateManager states = TasksStateManager;
                        object newState = entry.Run(scheduled, states != null ? states.Read(name) : null);
                        if (states != null) states.Write(name, newState);
                    }
                }
                catch (Exception e)
                {
                    // A failed run leaves the stored state as it was; the next run tries again.
                    tracer_.Error(e, "Task {0} failed", name);
                }
                finally
                {
                    lock (lock_) entry.Running = false;
                    TaskCompletedHandler completed = TaskCompleted;
                    if (completed != null) completed(name);
                }
            });
        }

        private static IDictionary ToPlain_(IDictionary<string, object> config)
        {
            Hashtable plain = new Hashtable();
            foreach (KeyValuePair<string, object> e in config) plain[e.Key] = e.Value;
            return plain;
        }

        private static IDictionary<string, object> ToTyped_(IDictionary config)
        {
            Dictionary<string, object> typed = new Dictionary<string, object>();
            foreach (DictionaryEntry e in config) typed[e.Key.ToString()] = e.Value;
            return typed;
        }
    }
}
