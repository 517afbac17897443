/*
 * Runs one stored report schedule as a scheduled task. Execute reads the schedule's string form
 * from the task state and acquires a connected database manager. It then loads the report and
 * checks the generator's licensed features, and if they pass, hands the generator, schedule and
 * connection to ReportingUtils. The license flag and feature list are set at construction, can be
 * replaced through ReportingLicenseChanged, and are read on every run. Failures in Execute raise
 * ScheduledReportFailed, and the database manager is released in a finally block whether the run
 * succeeds or fails.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using Caltavex.Utils.DB;
using Caltavex.Utils.Scheduler;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Common;
using Caltavex.Common.Reporting;

namespace Caltavex.Backend.Server.Reporting
{
    public class ScheduledReportsPublisher : IInitializableScheduledTask
    {
        /// <summary>
        /// Raised only from Execute, once per failed run, with the caught exception;
        /// RunScheduledReport never raises it.
        /// </summary>
        public event ErrorEventHandler ScheduledReportFailed;
        private IReportGeneratorsFactory reportGeneratorsFactory_;
        private IReportDataSource dataSource_;
        private IDBManagerFactory managerFactory_;
        private Tracer tracer_;
        /// <summary>
        /// Passed unchanged to ReportingUtils.RunScheduledReport on every run.
        /// </summary>
        private int emailTimeOut_;
        private bool hasReportingLicense_;
        private ICollection<ApplicationFeatures> availableFeatures_;
        private WindowsUserImpersonator impersonator_;
        private string name_;

        public ScheduledReportsPublisher(IReportDataSource dataSource, IReportGeneratorsFactory reportGeneratorsFactory, IDBManagerFactory managerFactory, Tracer tracer, int emailTimeOut, WindowsUserImpersonator impersonator, bool hasReportingLicense, ICollection<ApplicationFeatures> availableFeatures)
        {
            this.reportGeneratorsFactory_ = reportGeneratorsFactory;
            this.managerFactory_ = managerFactory;
            this.tracer_ = tracer;
            this.dataSource_ = dataSource;
            this.emailTimeOut_ = emailTimeOut;
            this.impersonator_ = impersonator;
            this.hasReportingLicense_ = hasReportingLicense;
            this.availableFeatures_ = availableFeatures;
        }

        #region IScheduledTask Members

        public string Name
        {
            get { return name_; }
        }

        /// <summary>
        /// newState is always the unchanged oldState, so the same schedule string is handed back
        /// for the next run. Without a reporting license the method returns silently. A non-string
        /// state aborts with E_INCONSISTENT_INTERNAL_DATA before any connection is taken.
        /// </summary>
        public void Execute(bool scheduled, object oldState, out object newState)
        {
            newState = oldState;
            if (hasReportingLicense_)
            {
                tracer_.Info("Execution of scheduled report began");
                string phsStr = oldState as string;
                if (phsStr == null)
                {
                    tracer_.Error("The input oldState could not be converted to string. Operation failed.");
                    throw new SOperationAbortedException(Errors.E_INCONSISTENT_INTERNAL_DATA);
                }
                DBManager mng = null;
                try
                {
                    mng = managerFactory_.AcquireConnectedDBManager();
                    // Rebuilds the ReportSchedule from its string form on each run.
                    ReportSchedule sched = Caltavex.Common.Reporting.ReportSchedule.GetSchedule(phsStr);
                    RunScheduledReport_(sched, mng);
                }
                catch (SOperationAbortedException saoex)
                {
                    OnScheduledReportFailed_(this, new System.IO.ErrorEventArgs(saoex));
                    // Aborted operations reach the caller after the event is raised. Any other
                    // exception is only traced, so Execute returns normally.
                    throw;
                }
                catch (Exception ex)
                {
                    OnScheduledReportFailed_(this, new System.IO.ErrorEventArgs(ex));
                    tracer_.Error(ex, "Failed to run scheduled report");
                }
                finally
                {
                    // Reached even when acquisition threw, so mng may still be null here.
                    managerFactory_.ReleaseDBManager(mng);
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs a schedule directly, skipping the reporting-license flag and the failure event. The
        /// licensed-feature check still applies, and exceptions go to the caller.
        /// </summary>
        public void RunScheduledReport(ReportSchedule reportSchedule)
        {
            DBManager mng = null;
            try
            {
                mng = managerFactory_.AcquireConnectedDBManager();
                RunScheduledReport_(reportSchedule, mng);
            }
            finally
            {
                managerFactory_.ReleaseDBManager(mng);
            }
        }

        #region IInitializableScheduledTaks Members

        /// <summary>
        /// Only the task name is kept; initElement and config are ignored.
        /// </summary>
        public void Init(string name, XmlElement initElement, IDictionary<string, object> config)
        {
            name_ = name;
        }

        #endregion

        /// <summary>
        /// Receives notification that the report license has changed.
        /// </summary>
        /// <param name="hasReportingLicense">Indicates whether the reporting license is allowed or not.</param>
        /// <param name="availableFeatures">Specifies a list of features that were purchased.</param>
        public void ReportingLicenseChanged(bool hasReportingLicense, ICollection<ApplicationFeatures> availableFeatures)
        {
            // Takes effect on the next run, since both fields are read when a report runs.
            hasReportingLicense_ = hasReportingLicense;
            availableFeatures_ = availableFeatures;
        }

        #region private methods
        /// <summary>
        /// The report is looked up by the schedule's ReportId. If its features are not licensed,
        /// the report is skipped with an error trace rather than an exception.
        /// </summary>
        private void RunScheduledReport_(ReportSchedule sched, DBManager dbMng)
        {
            object reportId = sched.ReportId;
            ProtectorReport report = dataSource_.GetReport(reportId);

            if (this.validateLicensedFeaturesReport_(report.GeneratorId))
            {
                IReportGenerator generator = reportGeneratorsFactory_.GetReportGenerator(report.GeneratorId, report.Description);

                ReportingUtils.RunScheduledReport(generator, sched, report, dbMng, tracer_, emailTimeOut_, impersonator_);
            }
            else
            {
                tracer_.Error("Report publishing of " + report.Name + " was cancelled due to licensed features violation");
            }
        }

        /// <summary>
        /// Returns true when the generator needs no features, or when any one of its
        /// comma-separated features is in availableFeatures_. For example, "A,,B" splits into "A",
        /// "" and "B"; the empty entry is skipped, and the result is true if A or B was purchased.
        /// </summary>
        private bool validateLicensedFeaturesReport_(string generatorId)
        {
            try
            {
                string features = this.reportGeneratorsFactory_.GetReportLicensedFeatures(generatorId);
                if (features.Length <= 0)
                {
                    return true; //no special features are needed
                }

                string[] arr = features.Split(new char[] { ',' });

                foreach (string feature in arr)
                {
                    if (feature.Length > 0)
                    {
                        // A name that is not an ApplicationFeatures member makes Parse throw,
                        // which the last catch wraps as E_GENERAL_ERROR.
                        ApplicationFeatures parsedFeature = (ApplicationFeatures)ApplicationFeatures.Parse(typeof(ApplicationFeatures), feature);

                        if (this.availableFeatures_.Contains(parsedFeature))
                        {
                            return true;
                        }
                    }
                }

                return false; //none of the reports features exists in the purchased license
            }
            catch (SOperationAbortedException ex1)
            {
                // E_SERVERFEATURE_NOT_LICENSED from the factory counts as allowed.
                // E_INVALID_LICENSE is rethrown as is, and any other error code is wrapped as
                // E_GENERAL_ERROR.
                if (ex1.Error == Errors.E_SERVERFEATURE_NOT_LICENSED)
                {
                    return true; //the server feature is not licensed
                }
                else if (ex1.Error == Errors.E_INVALID_LICENSE)
                {
                    throw ex1;
                }
                throw SOperationAbortedException.FromException(ex1, Errors.E_GENERAL_ERROR);
            }
            catch (Exception ex2)
            {
                throw SOperationAbortedException.FromException(ex2, Errors.E_GENERAL_ERROR);
            }
        }

        private void OnScheduledReportFailed_(object sender, ErrorEventArgs e)
        {
            // A null event means no handler is subscribed, so nothing is raised.
            if (ScheduledReportFailed != null)
            {
                ScheduledReportFailed(sender, e);
            }
        }

        /// <summary>
        /// Follows InnerException links down to the innermost exception, returning e itself when it
        /// has no inner exception.
        /// </summary>
        private Exception GetInnerException_(Exception e)
        {
            while (e.InnerException != null)
            {
                e = e.InnerException;
            }
            return e;
        }
        #endregion
    }
}
