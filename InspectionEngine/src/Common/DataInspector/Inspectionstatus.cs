/*
 * Holds the shared status of one inspection job, read by a waiting caller and written by the
 * inspection side. Writers change the status under `lock_` and then signal `jobStatusEvent_`;
 * `WaitForNewStatus` blocks on that event and reads the newest status. A security decision is
 * stored only when a job completes. `InspectCompletion` is raised on manual termination, on an
 * inspection error, or through `OnInspectCompletionEvent`.
 */
using System;
using System.Threading;
using Caltavex.Utils.Trace;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;

namespace Caltavex.Common.DataInspector
{
	/// <summary>
	/// Describes the status of files inspection task
	/// </summary>
	public partial class InspectionStatus : IInspectionStatus
	{
        private Exception exception_;
		private JobStatus jobStatus_;
        /// <summary>
        /// An `AutoResetEvent` wakes one waiter per `Set` and then resets. Several `Set` calls
        /// before a wait leave only one wake pending, so a waiter may skip intermediate statuses.
        /// </summary>
        private readonly AutoResetEvent  jobStatusEvent_;
        private int inspectionTaskId_;
        private SecurityDecision securityDecision_;
        private bool isSecurityActionReady_;
        private readonly Object lock_;
        private readonly string jobId_;
        public event OnInspectCompletionCallback InspectCompletion;     //We need an event per task...

		public InspectionStatus()
		{
            exception_ = null;
            lock_ = new object();
			jobStatus_ = JobStatus.Pending;
            jobStatusEvent_ = new AutoResetEvent(false);
            securityDecision_= new SecurityDecision();
            isSecurityActionReady_ = false;
            // A new GUID per instance, so each job status carries its own id.
            jobId_ = Guid.NewGuid().ToString();
		}

        #region IInspectionStatus Members

        public JobStatus WaitForNewStatus()
        {
            // Blocks until the next `Set`, then reads the status under the lock. The result is the
            // latest status, not every change in order.
            jobStatusEvent_.WaitOne();

            JobStatus retStatus;
            lock (lock_)
            {
                retStatus = jobStatus_;
            }
            return retStatus;
        }

		public void TerminateInspection(bool bRemoveRecoveryFile)
		{
            //bRemoveRecoveryFile - just ignore for now
            
            lock (lock_)
            {
                // The status is written before the event is set, so the woken waiter reads
                // `ManuallyTerminated`.
                jobStatus_ = JobStatus.ManuallyTerminated;               
            }
            jobStatusEvent_.Set();//To unlock waiting thred

            //Fire event about completion
            if (null != InspectCompletion)
                InspectCompletion(this);
		}

        public int InspectionTaskId
        {
            get { return inspectionTaskId_; }
            set { inspectionTaskId_ = value; }
        }

        public Exception GetException
        {
            get { return exception_; }
        }

        public JobStatus Status
        {
            get
            {
                JobStatus retStatus;
                lock (lock_)
                {
                    retStatus = jobStatus_;
                }
                return retStatus;
            }
        }

        public string JobId
        {
            get { return jobId_; }
        }

        public SecurityDecision Decision
        {
            get { lock (lock_) { return securityDecision_; } }
        }

        public bool IsSecurityActionReady
        {
            get { lock (lock_) { return isSecurityActionReady_; } }
        }

        #endregion

        //InspectionTask is using these properties to set depend job results...
        public void SetJobStatus(JobStatus newJobStatus, Exception e)
        {
            lock (lock_)
            {
                jobStatus_ = newJobStatus;
            }

            // Only `InspectionError` records the exception and raises `InspectCompletion` here.
            // Other statuses only wake the waiter.
            if (newJobStatus == JobStatus.InspectionError)
            {
                exception_ = e;
                
                //Fire event about completion
                if (null != InspectCompletion)
                    InspectCompletion(this);
            }
            jobStatusEvent_.Set();//To unlock waiting thread
        }

        //Used when JOB complete and got security action
        public void SetJobStatus(JobStatus newJobStatus, SecurityActions action)
        {
            SecurityDecision decision = new SecurityDecision();
            decision.Action = action;
            SetJobStatus(newJobStatus, decision);
        }

        public void SetJobStatus(JobStatus newJobStatus, SecurityDecision decision)
        {
            lock (lock_)
            {
                // The decision and ready flag change only for `Complete`, together with the status
                // under one lock, so readers never see a completed job without its decision. This
                // overload does not raise `InspectCompletion`; `OnInspectCompletionEvent` does
                // that separately.
                if (newJobStatus == JobStatus.Complete)
                {
                    securityDecision_ = decision;
                    isSecurityActionReady_ = true;
                }
                jobStatus_ = newJobStatus;
            }
            jobStatusEvent_.Set();//To unlock waiting thread
        }

        public void OnInspectCompletionEvent()
        {
            //Fire event about completion
            if (null != InspectCompletion)
                InspectCompletion(this);
        }
    }

}
