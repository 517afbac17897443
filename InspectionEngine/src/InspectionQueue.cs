/*
 * Runs inspection jobs and other work items on a named PriorityThreadPool. BeginInspect sends a
 * job through the single callback given at construction, passing the job as state and using the
 * job's own Priority. AddToQueue queues any callback at an explicit priority. When the pool
 * assigns a task id, SetInspectionTaskId_ stores it on the job's InspectionStatus. Dispose stops
 * the pool.
 */
using System.Collections.Generic;
using System.Threading;
using Caltavex.Utils;
using Caltavex.Utils.ThreadPool.PriorityThreadPool;
using Caltavex.Utils.Trace;
using Caltavex.Common.DataInspector;

namespace Caltavex
{
    public class InspectionQueue : System.IDisposable
    {
        /// <summary>
        /// These per-priority values are handed to the pool by GetPriorityPoolConfig_. For example,
        /// LOWEST is 30 * 60 * 1000 = 1,800,000 and IDLE is -1.
        /// </summary>
        private const int HIGHEST_PRIORITY_TIMEOUT = 0;
        private const int ABOVE_NORMAL_PRIORITY_TIMEOUT = 0;
        private const int NORMAL_PRIORITY_TIMEOUT = 500;
        private const int BELOW_NORMAL_PRIORITY_TIMEOUT = 10000;
        private const int LOWEST_PRIORITY_TIMEOUT = 30 * 60 * 1000;
        private const int IDLE_PRIORITY_TIMEOUT = -1;

        private readonly PriorityThreadPool threadPool_;
        private readonly Tracer tracer_;
        private readonly WaitCallback callback_;

        public InspectionQueue(Tracer tracer, WaitCallback inspectionCallback, string name)
        {
            tracer_ = tracer;
            callback_ = inspectionCallback;
            // The pool gets a cloned tracer named after the queue; for example, the name "Web"
            // gives "WebThreadPool".
            threadPool_ = new PriorityThreadPool(tracer_.Clone(name + "ThreadPool"), 1, 10, 5 * 60 * 1000, name, GetPriorityPoolConfig_());
            threadPool_.SetId += SetInspectionTaskId_;
        }

        public void BeginInspect(IInspectionJob iij)
        {
            threadPool_.QueueUserWorkItem(callback_, iij.Priority, iij, true);
        }

        public void AddToQueue(WaitCallback callback, SchedulerPriority prio, object state)
        {
            threadPool_.QueueUserWorkItem(callback, prio, state, true);
        }

        public void Dispose()
        {
            threadPool_.Stop();
        }

        private static void SetInspectionTaskId_(object state, int id)
        {
            // Each state object the pool passes here must be an IInspectionJob whose Status is an
            // InspectionStatus, or these casts throw. InspectionJob meets this because its
            // constructor creates an InspectionStatus.
            IInspectionJob item = (IInspectionJob)state;
            InspectionStatus status = (InspectionStatus)item.Status;
            status.InspectionTaskId = id;
        }

        private static IDictionary<SchedulerPriority, int> GetPriorityPoolConfig_()
        {
            return new Dictionary<SchedulerPriority, int>
                       {
                           { SchedulerPriority.HIGHEST, HIGHEST_PRIORITY_TIMEOUT },
                           { SchedulerPriority.ABOVE_NORMAL, ABOVE_NORMAL_PRIORITY_TIMEOUT },
                           { SchedulerPriority.NORMAL, NORMAL_PRIORITY_TIMEOUT },
                           { SchedulerPriority.BELOW_NORMAL, BELOW_NORMAL_PRIORITY_TIMEOUT },
                           { SchedulerPriority.LOWEST, LOWEST_PRIORITY_TIMEOUT },
                           { SchedulerPriority.IDLE, IDLE_PRIORITY_TIMEOUT }
                       };
        }
    }
}
