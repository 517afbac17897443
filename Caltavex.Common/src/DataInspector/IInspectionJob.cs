using Caltavex.Utils;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// One incident queued for inspection.
    /// </summary>
    public interface IInspectionJob
    {
        /// <summary>The queue priority of the job.</summary>
        SchedulerPriority Priority { get; }

        /// <summary>The status of the job's inspection.</summary>
        IInspectionStatus Status { get; }
    }
}
