namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// The states of an inspection job. The inspector and the data control plug-in name some
    /// states differently; those names share the state's value.
    /// </summary>
    public enum JobStatus
    {
        /// <summary>Queued, not started.</summary>
        Pending = 0,
        /// <summary>Running.</summary>
        InProgress = 1,
        /// <summary>Running (the inspector's name).</summary>
        InspectInProgress = InProgress,
        /// <summary>Paused.</summary>
        Paused = 2,
        /// <summary>The security action is decided; idle work may go on.</summary>
        SecurityDecisionReady = 3,
        /// <summary>The security action is decided (the plug-in's name).</summary>
        SecurityActionMade = SecurityDecisionReady,
        /// <summary>Done, with its decision.</summary>
        Complete = 4,
        /// <summary>Inspection done (the inspector's name of <see cref="Paused"/>, which the plug-in takes as finished).</summary>
        InspectCompleted = Paused,
        /// <summary>Cancellation asked for.</summary>
        CancelPending = 5,
        /// <summary>Cancelled.</summary>
        Canceled = 6,
        /// <summary>Stopped (the inspector's name of <see cref="Canceled"/>).</summary>
        Terminated = Canceled,
        /// <summary>Stopped by request.</summary>
        ManuallyTerminated = 7,
        /// <summary>Given up.</summary>
        Aborted = 8,
        /// <summary>Did not end in time.</summary>
        TimedOut = 9,
        /// <summary>Failed.</summary>
        Error = 10,
        /// <summary>Inspection failed.</summary>
        InspectionError = 11,
    }
}
