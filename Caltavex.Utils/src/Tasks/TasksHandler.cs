using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Threading;

namespace Caltavex.Utils.Tasks
{
    /// <summary>
    /// Runs queued tasks through one handler method on a bounded number of threads and lets
    /// callers, possibly remote ones, follow the progress.
    /// </summary>
    public class TasksHandler : MarshalByRefObject, IProgressSampler
    {
        /// <summary>
        /// Handles one task: gets its id, the task and the information it was added with; tells
        /// whether it succeeded, and may give a new description and the details of the outcome.
        /// </summary>
        public delegate void TaskHandler(int id, ITask task, object taskInfo, out bool succeeded, out string description, out string details);

        [Serializable]
        private sealed class Task_ : ITask
        {
            [NonSerialized] public object Info;
            public int Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string Details { get; set; }
            public TaskStatus Status { get; set; }
        }

        private readonly TaskHandler handler_;
        private readonly bool backgroundThreads_;
        private readonly int maxThreads_;
        private readonly int capacity_;
        private readonly float keepRatio_;
        private readonly object lock_ = new object();
        private readonly List<Task_> tasks_ = new List<Task_>();
        private readonly Queue<Task_> waiting_ = new Queue<Task_>();
        private readonly Dictionary<TaskStatus, List<ITask>> samples_ = new Dictionary<TaskStatus, List<ITask>>();
        private readonly Stopwatch watch_ = new Stopwatch();
        private TasksHandlerStatus state_ = TasksHandlerStatus.Idle;
        private bool stopWhenDone_;
        private int running_;
        private int nextId_;

        /// <summary>
        /// Raised when the handler changes state.
        /// </summary>
        public event TasksHandlerStateChangeHandler OnStateChange;

        /// <summary>
        /// Creates a handler running at most 'maxThreads' tasks at a time. It keeps the records of
        /// at most 'capacity' tasks: past that, the oldest finished ones are forgotten until
        /// 'keepRatio' of the capacity is left.
        /// </summary>
        public TasksHandler(TaskHandler handler, bool backgroundThreads, int maxThreads, int capacity, float keepRatio)
        {
            if (handler == null) throw new ArgumentNullException("handler");
            handler_ = handler;
            backgroundThreads_ = backgroundThreads;
            maxThreads_ = Math.Max(1, maxThreads);
            capacity_ = Math.Max(1, capacity);
            keepRatio_ = keepRatio;
            foreach (TaskStatus s in Enum.GetValues(typeof(TaskStatus))) samples_[s] = new List<ITask>();
        }

        /// <summary>
        /// Queues a task; it runs once the handler is started and a thread is free.
        /// </summary>
        public void AddTask(string name, string description, object taskInfo)
        {
            lock (lock_)
            {
                Task_ task = new Task_ { Id = nextId_++, Name = name, Description = description ?? string.Empty, Details = string.Empty, Info = taskInfo };
                tasks_.Add(task);
                waiting_.Enqueue(task);
                samples_[TaskStatus.Pending].Add(task);
                Trim_();
                Dispatch_();
            }
        }

        /// <summary>
        /// Starts handling; the handler is Done once no task is left.
        /// </summary>
        public void Start()
        {
            Start(true);
        }

        /// <summary>
        /// Starts handling; with 'stopWhenDone' false the handler keeps running for tasks added later.
        /// </summary>
        public void Start(bool stopWhenDone)
        {
            lock (lock_)
            {
                stopWhenDone_ = stopWhenDone;
                watch_.Start();
                SetState_(TasksHandlerStatus.Running);
                Dispatch_();
            }
        }

        /// <summary>
        /// Stops handling. With 'waitForTasks' the queued and running tasks are finished first
        /// and the handler ends Stopped; otherwise it ends Aborted at once and the queued tasks
        /// stay unhandled.
        /// </summary>
        public void Stop(bool waitForTasks)
        {
            lock (lock_)
            {
                if (waitForTasks)
                {
                    while (state_ == TasksHandlerStatus.Running && (waiting_.Count > 0 || running_ > 0)) Monitor.Wait(lock_);
                }
                SetState_(waitForTasks ? TasksHandlerStatus.Stopped : TasksHandlerStatus.Aborted);
                watch_.Stop();
            }
        }

        /// <summary>
        /// Drops the tasks not started yet.
        /// </summary>
        public void ClearAllTasks()
        {
            lock (lock_)
            {
                foreach (Task_ task in waiting_) tasks_.Remove(task);
                waiting_.Clear();
                samples_[TaskStatus.Pending].Clear();
                Monitor.PulseAll(lock_);
            }
        }

        /// <summary>The handler's state.</summary>
        public TasksHandlerStatus HandlerState
        {
            get { lock (lock_) return state_; }
        }

        /// <summary>
        /// Time since the start; tasks added, waiting, being handled, completed, succeeded and failed.
        /// </summary>
        public void GetStatistics(out TimeSpan time, out int total, out int pending, out int handled, out int completed, out int succeeded, out int failed)
        {
            lock (lock_)
            {
                time = watch_.Elapsed;
                total = tasks_.Count;
                pending = waiting_.Count;
                handled = running_;
                succeeded = tasks_.FindAll(t => t.Status == TaskStatus.Succeeded).Count;
                failed = tasks_.FindAll(t => t.Status == TaskStatus.Failed).Count;
                completed = succeeded + failed;
            }
        }

        /// <summary>All tasks, one row each.</summary>
        public DataTable GetAllTaskAsTable()
        {
            DataTable table = new DataTable("Tasks");
            table.Columns.Add(TasksColumnsName.Name.ToString(), typeof(string));
            table.Columns.Add(TasksColumnsName.Description.ToString(), typeof(string));
            table.Columns.Add(TasksColumnsName.Status.ToString(), typeof(TaskStatus));
            table.Columns.Add(TasksColumnsName.Details.ToString(), typeof(string));
            lock (lock_)
            {
                foreach (Task_ t in tasks_) table.Rows.Add(t.Name, t.Description, t.Status, t.Details);
            }
            return table;
        }

        /// <summary>Tasks added since the previous call.</summary>
        public IList SamplePending() { return Sample_(TaskStatus.Pending); }

        /// <summary>Tasks started since the previous call.</summary>
        public IList SampleHandled() { return Sample_(TaskStatus.Started); }

        /// <summary>Tasks succeeded since the previous call.</summary>
        public IList SampleSucceeded() { return Sample_(TaskStatus.Succeeded); }

        /// <summary>Tasks failed since the previous call.</summary>
        public IList SampleFailed() { return Sample_(TaskStatus.Failed); }

        /// <summary>All succeeded tasks.</summary>
        public IList GetSucceeded() { return Get_(TaskStatus.Succeeded); }

        /// <summary>All failed tasks.</summary>
        public IList GetFailed() { return Get_(TaskStatus.Failed); }

        /// <summary>Forgets the finished tasks.</summary>
        public void ClearOldTasks()
        {
            lock (lock_) tasks_.RemoveAll(t => t.Status == TaskStatus.Succeeded || t.Status == TaskStatus.Failed);
        }

        private IList Sample_(TaskStatus status)
        {
            lock (lock_)
            {
                List<ITask> sample = samples_[status];
                samples_[status] = new List<ITask>();
                // A task that has gone on since is left to the sample of its present status.
                return Copies_(sample.FindAll(t => t.Status == status));
            }
        }

        private IList Get_(TaskStatus status)
        {
            lock (lock_) return Copies_(tasks_.FindAll(t => t.Status == status).ConvertAll(t => (ITask)t));
        }

        private static IList Copies_(List<ITask> tasks)
        {
            // Copies, so what a remote caller gets does not change under it.
            ArrayList copies = new ArrayList(tasks.Count);
            foreach (Task_ t in tasks)
                copies.Add(new Task_ { Id = t.Id, Name = t.Name, Description = t.Description, Details = t.Details, Status = t.Status });
            return copies;
        }

        private void Trim_()
        {
            if (tasks_.Count <= capacity_) return;
            int keep = (int)(capacity_ * keepRatio_);
            for (int i = 0; i < tasks_.Count && tasks_.Count > keep; )
            {
                if (tasks_[i].Status == TaskStatus.Succeeded || tasks_[i].Status == TaskStatus.Failed) tasks_.RemoveAt(i);
                else i++;
            }
        }

        private void Dispatch_()
        {
            while (state_ == TasksHandlerStatus.Running && running_ < maxThreads_ && waiting_.Count > 0)
            {
                Task_ task = waiting_.Dequeue();
                running_++;
                Thread thread = new Thread(() => Run_(task));
                thread.IsBackground = backgroundThreads_;
                thread.Start();
            }
            if (state_ == TasksHandlerStatus.Running && stopWhenDone_ && running_ == 0 && waiting_.Count == 0)
            {
                SetState_(TasksHandlerStatus.Done);
                watch_.Stop();
            }
        }

        private void Run_(Task_ task)
        {
            lock (lock_)
            {
                task.Status = TaskStatus.Started;
                samples_[TaskStatus.Started].Add(task);
            }
            bool succeeded = false;
            string description = task.Description, details = string.Empty;
            try
            {
                handler_(task.Id, task, task.Info, out succeeded, out description, out details);
            }
            catch (Exception e)
            {
                succeeded = false;
                details = e.Message;
            }
            lock (lock_)
            {
                if (description != null) task.Description = description;
                task.Details = details ?? string.Empty;
                task.Status = succeeded ? TaskStatus.Succeeded : TaskStatus.Failed;
                samples_[task.Status].Add(task);
                running_--;
                Dispatch_();
                Monitor.PulseAll(lock_);
            }
        }

        private void SetState_(TasksHandlerStatus state)
        {
            if (state_ == state) return;
            TasksHandlerStatus old = state_;
            state_ = state;
            TasksHandlerStateChangeHandler handler = OnStateChange;
            if (handler != null)
            {
                System.Threading.ThreadPool.QueueUserWorkItem(delegate { handler(this, new TasksHandlerStateChangedEventArgs(old, state)); });
            }
        }
    }
}
