using System;
using System.Collections.Generic;
using System.Threading;
using Caltavex.Utils.Trace;

namespace Caltavex.Utils.ThreadPool.PriorityThreadPool
{
    /// <summary>
    /// A pool of threads running queued work by priority: the most urgent work first, except
    /// that work waiting longer than the timeout of its priority goes ahead of everything.
    /// </summary>
    public class PriorityThreadPool
    {
        /// <summary>
        /// Tells the id given to queued work, with the work's state.
        /// </summary>
        public delegate void SetIdHandler(object state, int id);

        private sealed class Item_
        {
            public int Id;
            public WaitCallback Callback;
            public SchedulerPriority Priority;
            public object State;
            public bool SetThreadPriority;
            public DateTime Queued;
            public Thread Thread;
        }

        private readonly Tracer tracer_;
        private readonly object lock_ = new object();
        private readonly List<Item_> queue_ = new List<Item_>();
        private readonly Dictionary<int, Item_> running_ = new Dictionary<int, Item_>();
        private readonly IDictionary<SchedulerPriority, int> timeouts_;
        private readonly int minThreads_;
        private readonly int maxThreads_;
        private readonly int idleTimeout_;
        private readonly string name_;
        private int threads_;
        private int idle_;
        private int nextId_;
        private bool stopped_;

        /// <summary>
        /// Raised when work is queued, with the id TerminateWorkItem takes.
        /// </summary>
        public event SetIdHandler SetId;

        /// <summary>
        /// Creates a pool of 'minThreads' to 'maxThreads' threads; an extra thread ends after
        /// 'idleTimeoutMilliseconds' without work. 'priorityTimeouts' gives, per priority, how
        /// many milliseconds its work may wait before it goes first. Failed work is traced.
        /// </summary>
        public PriorityThreadPool(Tracer tracer, int minThreads, int maxThreads, int idleTimeoutMilliseconds, string name,
            IDictionary<SchedulerPriority, int> priorityTimeouts)
        {
            if (tracer == null) throw new ArgumentNullException("tracer");
            tracer_ = tracer;
            minThreads_ = Math.Max(0, minThreads);
            maxThreads_ = Math.Max(1, maxThreads);
            idleTimeout_ = idleTimeoutMilliseconds;
            name_ = name;
            timeouts_ = priorityTimeouts ?? new Dictionary<SchedulerPriority, int>();
        }

        /// <summary>
        /// Queues work; returns its id.
        /// </summary>
        public int QueueUserWorkItem(WaitCallback callback, SchedulerPriority priority, object state)
        {
            return QueueUserWorkItem(callback, priority, state, false);
        }

        /// <summary>
        /// Queues work; with 'setThreadPriority' the thread running it takes its priority.
        /// Returns its id.
        /// </summary>
        public int QueueUserWorkItem(WaitCallback callback, SchedulerPriority priority, object state, bool setThreadPriority)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            Item_ item;
            lock (lock_)
            {
                if (stopped_) throw new InvalidOperationException("The pool is stopped");
                item = new Item_ { Id = ++nextId_, Callback = callback, Priority = priority, State = state, SetThreadPriority = setThreadPriority, Queued = DateTime.UtcNow };
                queue_.Add(item);
                if (idle_ == 0 && threads_ < maxThreads_)
                {
                    threads_++;
                    new Thread(Work_) { IsBackground = true, Name = name_ }.Start();
                }
                Monitor.Pulse(lock_);
            }
            SetIdHandler handler = SetId;
            if (handler != null) handler(state, item.Id);
            return item.Id;
        }

        /// <summary>
        /// Removes the work from the queue, or aborts the thread running it.
        /// </summary>
        public void TerminateWorkItem(int id)
        {
            lock (lock_)
            {
                if (queue_.RemoveAll(i => i.Id == id) > 0) return;
                Item_ item;
                if (running_.TryGetValue(id, out item)) item.Thread.Abort();
            }
        }

        /// <summary>
        /// Drops the queued work; the threads end once their current work is done.
        /// </summary>
        public void Stop()
        {
            lock (lock_)
            {
                stopped_ = true;
                queue_.Clear();
                Monitor.PulseAll(lock_);
            }
        }

        private Item_ Take_()
        {
            DateTime now = DateTime.UtcNow;
            Item_ best = null;
            bool bestOverdue = false;
            foreach (Item_ item in queue_)
            {
                int timeout;
                bool overdue = timeouts_.TryGetValue(item.Priority, out timeout) && (now - item.Queued).TotalMilliseconds > timeout;
                if (best == null || (overdue && !bestOverdue) ||
                    (overdue == bestOverdue && (overdue ? item.Queued < best.Queued : item.Priority > best.Priority)))
                {
                    best = item;
                    bestOverdue = overdue;
                }
            }
            queue_.Remove(best);
            return best;
        }

        private void Work_()
        {
            while (true)
            {
                Item_ item;
                lock (lock_)
                {
                    while (queue_.Count == 0)
                    {
                        if (stopped_ || (!Wait_() && threads_ > minThreads_))
                        {
                            threads_--;
                            return;
                        }
                    }
                    item = Take_();
                    item.Thread = Thread.CurrentThread;
                    running_[item.Id] = item;
                }
                try
                {
                    Thread.CurrentThread.Priority = ThreadPriority.Normal;
                    if (item.SetThreadPriority) SchedulerUtils.SetCurrentThreadPriority(item.Priority, SchedulerIOPriority.SCHED_IOPRIO_UNKNOWN);
                    item.Callback(item.State);
                }
                catch (ThreadAbortException)
                {
                    Thread.ResetAbort();
                }
                catch (Exception e)
                {
                    // The work's own failure; the thread goes on with the next work.
                    tracer_.Error(e, "Work item {0} failed", item.Id);
                }
                finally
                {
                    lock (lock_) running_.Remove(item.Id);
                }
            }
        }

        private bool Wait_()
        {
            idle_++;
            try
            {
                return Monitor.Wait(lock_, idleTimeout_);
            }
            finally
            {
                idle_--;
            }
        }
    }
}
