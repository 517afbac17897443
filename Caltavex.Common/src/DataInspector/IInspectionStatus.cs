using System;

namespace Caltavex.Common.DataInspector
{
    /// <summary>
    /// Raised when an inspection completes, fails or is terminated.
    /// </summary>
    public delegate void OnInspectCompletionCallback(IInspectionStatus status);

    /// <summary>
    /// The progress and result of one inspection, for those who wait on it.
    /// </summary>
    public interface IInspectionStatus
    {
        /// <summary>Raised when the inspection completes, fails or is terminated.</summary>
        event OnInspectCompletionCallback InspectCompletion;

        /// <summary>Blocks until the status changes, then returns the current status.</summary>
        JobStatus WaitForNewStatus();

        /// <summary>Stops the inspection.</summary>
        void TerminateInspection(bool bRemoveRecoveryFile);

        /// <summary>The id of the task running the inspection.</summary>
        int InspectionTaskId { get; set; }

        /// <summary>The failure of an inspection that ended with an error.</summary>
        Exception GetException { get; }

        /// <summary>The current status.</summary>
        JobStatus Status { get; }

        /// <summary>The unique id of the inspection.</summary>
        string JobId { get; }

        /// <summary>The security action decided (valid when <see cref="IsSecurityActionReady"/>).</summary>
        Policy.SecurityActions SecurityAction { get; }

        /// <summary>True once the security action is decided.</summary>
        bool IsSecurityActionReady { get; }

        /// <summary>The data stamp tag the decision gives the data.</summary>
        string DataStampTag { get; }
    }
}
