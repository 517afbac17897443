namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// The states of an inspection job.
    /// </summary>
    public enum JobStatus
    {
        /// <summary>Queued, not started.</summary>
        Pending,
        /// <summary>Running.</summary>
        InProgress,
        /// <summary>Inspection running.</summary>
        InspectInProgress,
        /// <summary>Paused.</summary>
        Paused,
        /// <summary>The security action is decided; idle work may go on.</summary>
        SecurityDecisionReady,
        /// <summary>The security action was applied.</summary>
        SecurityActionMade,
        /// <summary>Done, with its decision.</summary>
        Complete,
        /// <summary>Inspection done.</summary>
        InspectCompleted,
        /// <summary>Cancellation asked for.</summary>
        CancelPending,
        /// <summary>Cancelled.</summary>
        Canceled,
        /// <summary>Stopped.</summary>
        Terminated,
        /// <summary>Stopped by request.</summary>
        ManuallyTerminated,
        /// <summary>Given up.</summary>
        Aborted,
        /// <summary>Did not end in time.</summary>
        TimedOut,
        /// <summary>Failed.</summary>
        Error,
        /// <summary>Inspection failed.</summary>
        InspectionError,
    }
}
