using Caltavex.Utils.Tasks;
using Xunit;

namespace Caltavex.Tests.Utils
{
    /// <summary>
    /// The progress samples of a TasksHandler, which the clients world's notification window reads
    /// (failed, succeeded, then handled) and counts a step for each finished task it gets.
    /// </summary>
    public class TasksHandlerTests
    {
        [Fact]
        public void AFinishedTaskIsSampledOnlyUnderItsEndStatus()
        {
            TasksHandler handler = new TasksHandler(Fail_, true, 2, 100, 0.5f);
            handler.AddTask("LAPTOP-7", "CollectLogs", null);
            handler.AddTask("DESK-12", "CollectLogs", null);
            handler.Start(true);
            handler.Stop(true);

            Assert.Equal(2, handler.SampleFailed().Count);
            Assert.Empty(handler.SampleSucceeded());
            Assert.Empty(handler.SampleHandled());
        }

        private static void Fail_(int id, ITask task, object info, out bool succeeded, out string description, out string details)
        {
            succeeded = false;
            description = null;
            details = "not reachable";
        }
    }
}
