using System.Collections.Generic;
using System.Threading;
using System.Xml;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.Trace;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// A task configured in the scheduler's XML is created by type, initialized and run on its schedule.
    /// </summary>
    public class TasksSchedulerTests
    {
        public class CountingTask : IInitializableScheduledTask
        {
            public string Name { get; private set; }
            private ManualResetEvent ran_;

            public void Init(string friendlyName, XmlElement initElement, IDictionary<string, object> config)
            {
                Name = friendlyName;
                ran_ = (ManualResetEvent)config[initElement.GetAttribute("signalKey")];
            }

            public void Execute(bool scheduled, object oldState, out object newState)
            {
                newState = (oldState == null ? 0 : (int)oldState) + 1;
                if ((int)newState == 2) ran_.Set();
            }
        }

        private class States_ : TasksScheduler.ITasksStateManager
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public void Write(string taskName, object value) { lock (Values) Values[taskName] = value; }
            public object Read(string taskName) { lock (Values) return Values.ContainsKey(taskName) ? Values[taskName] : null; }
            public void Dispose() { }
        }

        [Fact]
        public void ScheduledTaskRunsOnItsScheduleWithItsState()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(string.Format(
                "<scheduledTasks><task name='Counter' assembly='{0}' type='{1}'><init signalKey='signal'/>" +
                "<schedule type='Periodic' seconds='1'/></task></scheduledTasks>",
                typeof(CountingTask).Assembly.GetName().Name, typeof(CountingTask).FullName));
            ManualResetEvent ran = new ManualResetEvent(false);
            States_ states = new States_();
            TasksScheduler scheduler = new TasksScheduler(new Tracer(new NullTraceWriter()), doc.DocumentElement,
                (IDictionary<string, object>)new Dictionary<string, object> { { "signal", ran } });
            scheduler.TasksStateManager = states;

            scheduler.Start();
            try
            {
                // The task signals only on a run that sees the state the run before it returned.
                Assert.True(ran.WaitOne(10000));
            }
            finally
            {
                scheduler.Stop();
            }
        }
    }
}
