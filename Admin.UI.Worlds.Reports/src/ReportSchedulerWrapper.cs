/*
 * Opens and manages one report-scheduling dialog at a time, wiring its events so the schedule can
 * be saved, the report run at once, and mail senders tested. Show stores the report, loads any
 * saved schedule to fill the dialog, subscribes the handlers and shows the dialog without
 * blocking. Closing with OK saves the schedule through the reporting manager and raises
 * OnFormClose. A lock guards the shared dialog and report references, which are cleared on close
 * or on a failed open so IsOpen turns false again. Run-now publishing happens on its own
 * foreground thread, and sender tests run on a worker thread that the UI thread polls.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Caltavex.Common.Login;
using Caltavex.Common.Reporting;
using Caltavex.Common.Mail;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.DependencyInjection;
using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Services;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
    using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;

    public class ReportSchedulerWrapper
    {
        #region Constructors

        /// <summary>
        /// Copies the login, the archive-path validator and the sender-list handler out of the
        /// initializer; Show passes the validator and handler to each dialog it builds.
        /// </summary>
        public ReportSchedulerWrapper(Tracer tracer, IReportingManager reportingManager, ResourceManager resourceManager, ReportsWorld.Initializer initializer)
        {
            _tracer = tracer;
            _login = initializer.LoggedInUserName;
            _reportingManager = reportingManager;
            _resourceManager = resourceManager;
            _validatePath = initializer.ValidatePath;
            _receiveSendersListHandler = initializer.ReceiveSendersListHandler;
            DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from the FormClosed handler only after an OK close, from its finally block, so it
        /// fires whether or not saving the schedule succeeded.
        /// </summary>
        public event GuiEmptyDelegate OnFormClose;

        #endregion
        
        #region Public Methods

        /// <summary>
        /// The report must be non-null, because its ID is read right after it is stored. The dialog
        /// is shown modelessly, so this returns before the user acts and all results arrive through
        /// the event handlers.
        /// </summary>
        public void Show(ProtectorReport rescheduledReport, Form parentForm)
        {
            try
            {
                ReportSchedule schedule;

                // Storing the report under the lock makes IsOpen return true from this point on,
                // even before the dialog exists.
                lock (_lockSched)
                {
                    _rescheduledReport = rescheduledReport;
                }

                // A null result means no schedule is stored for this report ID yet.
                schedule = _reportingManager.GetReportSchedule((object)_rescheduledReport.ID);

                // With no stored schedule, the dialog starts from the report ID alone; otherwise
                // it is built from the schedule that ReportSchedule.GetSchedule returns for the
                // stored one.
                if (schedule == null)
                {
                    _scheduleDlg = new ReportScheduleDialog((object)_rescheduledReport.ID,
                                                            _receiveSendersListHandler,
                                                            _resourceManager,
                                                            _validatePath,
                                                            rescheduledReport.ExportFormats);
                }
                else
                {
                    _scheduleDlg = new ReportScheduleDialog(ReportSchedule.GetSchedule(schedule),
                                                            _receiveSendersListHandler,
                                                            _resourceManager,
                                                            _validatePath,
                                                            rescheduledReport.ExportFormats);
                }

                _scheduleDlg.BackColor = ControlUtils.CommonBackgroundColor;
                _scheduleDlg.Icon = ControlUtils.CompanyIcon;
                _scheduleDlg.StartPosition = FormStartPosition.CenterScreen;
                _scheduleDlg.ShowInTaskbar = true;
                // Each call to Show builds a fresh dialog, so these subscriptions belong to that
                // dialog only and go away with it.
                _scheduleDlg.OnRunScheduleNow += new ReportScheduleDialog.EventRunScheduleNowHandler(_OnRunScheduleNow);
                _scheduleDlg.OnApplyMailSenders +=
                    new ReportScheduleDialog.EventApplyMailSendersHandler(_scheduleDlg_OnApplyMailSenders);
                _scheduleDlg.OnValidateMailSender +=
                    new ReportScheduleDialog.EventValidateMailSender(_scheduleDlg_OnValidateMailSender);
                _scheduleDlg.FormClosed += new FormClosedEventHandler(_scheduleDlg_FormClosed);
                // The mail properties control asks this delegate whether the logged-in user may
                // read a given resource.
                _scheduleDlg.CheckPermissions = new MailPropertiesControl.CheckPermissionsHandler(_HasPrivileges);  

                if (parentForm != null)
                {
                    // An owned form minimizes and closes with its owner and stays in front of it.
                    parentForm.AddOwnedForm(_scheduleDlg);
                }
                _scheduleDlg.Show();                
            }
            catch(SOperationAbortedException ex)
            {
                // Clearing both references under the lock lets IsOpen report false again before
                // the exception is passed on to the caller.
                lock (_lockSched)
                {
                    _scheduleDlg = null;
                    _rescheduledReport = null;
                }

                throw ex;
            }
        }

        /// <summary>
        /// True from the moment Show stores the report until the dialog closes or a failed open
        /// clears it.
        /// </summary>
        public bool IsOpen()
        {
            lock (_lockSched)
            {
                return (_rescheduledReport != null);
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// The dialog argument is not used; _PerformRunNow reads the shared field instead. Because
        /// IsBackground is false, the thread keeps the process alive until publishing ends.
        /// </summary>
        private void _OnRunScheduleNow(ReportScheduleDialog scheduleDialog)
        {
            Thread runNowThread = new Thread(new ThreadStart(_PerformRunNow));
            runNowThread.IsBackground = false;
            runNowThread.Start();
        }       

        /// <summary>
        /// Applies the edited mail manager through GeneralFeaturesInvoker and sets e.Cancel when
        /// the update is reported invalid, which tells the dialog that raised the event that the
        /// apply was rejected.
        /// </summary>
        void _scheduleDlg_OnApplyMailSenders(MailManager mailManager, CancelEventArgs e)
        {
            GeneralFeaturesInvoker invoker = new GeneralFeaturesInvoker();
            bool isValid = invoker.UpdateMailManager(mailManager);
            if (false == isValid)
            {
                e.Cancel = true;
            }
        }

        bool _scheduleDlg_OnValidateMailSender(MailSender sender, Form parent)
        {
            bool res = true;
            _senderValidationResult = false;
            // Kept in a field because the worker thread's entry method takes no arguments.
            _testMailSender = sender;
            // This blocks until the worker ends, while still pumping messages; failure message
            // boxes are shown inside DispatchTestMailSender, so only success is announced here.
            res = DispatchTestMailSender();
            if (res)
            {
                string message = LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_MailSenderValidationSucceededText);
                string caption = LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_MailSenderValidationSucceededTitle);
                // The message box is owned by the caller's form when it is visible, and by the
                // schedule dialog otherwise.
                MessageBoxUtils.ShowInformation(parent != null && parent.Visible ? parent : _scheduleDlg, message, caption);
                _senderValidationResult = true;
            }
            return res;
        }

        void _scheduleDlg_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only an OK result saves the schedule; any other result falls through to the cleanup
            // at the end.
            if (_scheduleDlg.DialogResult == DialogResult.OK)
            {
                ReportSchedule schedule = _scheduleDlg.Schedule;

                try
                {
                    _reportingManager.SetReportSchedule((object)schedule.ReportId, schedule);
                }
                catch (SOperationAbortedException ex)
                {
                    // E_PathNotFound is rethrown out of the event handler. The finally block still
                    // runs first, so OnFormClose fires and the state is cleared. Other abort
                    // errors only show a message box.
                    if (ex.Error.Equals(Errors.E_PathNotFound))
                    {
                        throw ex;
                    }
                    else
                    {
                        _ShowErrorMessageBox(ex);
                    }
                }
                finally
                {
                    GuiEmptyDelegate guiInvoker = OnFormClose;
                    if (guiInvoker != null)
                    {
                        guiInvoker();
                    }

                    lock (_lockSched)
                    {
                        _scheduleDlg = null;
                        _rescheduledReport = null;
                    }
                }
            }

            // Runs for every close that is not rethrown. For Cancel and other results it is the
            // only cleanup, so IsOpen becomes false.
            lock (_lockSched)
            {
                _scheduleDlg = null;
                _rescheduledReport = null;
            }
        }

        /// <summary>
        /// Checks the read right (RightR) on the resource for the logged-in principal. The "as"
        /// cast gives null when the principal is not a PrivilegedPrincipal, and trowExc is passed
        /// through unchanged.
        /// </summary>
        private bool _HasPrivileges(string resource, bool trowExc)
        {
            return LoginUtils.ValidateAccessRights(
                _tracer,
                _login.GetLoggedInPrincipal() as PrivilegedPrincipal,
                resource,
                AccessRights.Rights.RightR,
                trowExc);
        }

        #endregion
        
        #region Private methods

        private void _PerformRunNow()
        {
            ReportScheduleDialog scheduleDlg = null;

            bool succeeded = true;
            string message = null;

            // Takes a snapshot under the lock and gives up without reporting if the dialog has
            // already closed.
            lock (_lockSched)
            {
                if (_scheduleDlg == null)
                {
                    return;
                }

                // Publishing then runs on the local copy outside the lock, so the UI thread's
                // FormClosed handler never waits for a long publish.
                scheduleDlg = _scheduleDlg;
            }
            
            try
            {
                _reportingManager.PublishReport(scheduleDlg.Schedule);
                message = LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowSucceededText);
            }
            catch (SOperationAbortedException ex)
            {
                // A missing path is reported with the general failure text and the exception
                // message; the finally block below reports completion to the dialog if it is open.
                if (ex.Error.Equals(Errors.E_PathNotFound))
                {
                    succeeded = false;
                    message = string.Concat(LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowFailedText), Environment.NewLine, ex.Message);
                }
                else
                {
                    succeeded = false;

                    // The exception Tag holds, as flags, the publish methods that did succeed; a
                    // missing Tag or one of another type counts as none.
                    ReportPublishMethod succeededMethods = (ex.Tag is ReportPublishMethod)
                        ? (ReportPublishMethod)ex.Tag
                        : ReportPublishMethod.None;
                    // A method counts as succeeded only if the schedule also activates it.
                    // Example: mailing and archiving both activated and Tag = Mail give
                    // mailSucceeded true and archiveSucceeded false.
                    bool mailSucceeded = scheduleDlg.Schedule.MailingActivated &&
                                         (succeededMethods & ReportPublishMethod.Mail) != ReportPublishMethod.None;
                    bool archiveSucceeded = scheduleDlg.Schedule.ArchivingActivated &&
                                            (succeededMethods & ReportPublishMethod.Archive) != ReportPublishMethod.None;

                    // For E_ArchivePathNotFound, the raw exception text is replaced by localized
                    // text that names the schedule's archive path.
                    string errorMessage = (ex.Error != Errors.E_ArchivePathNotFound)
                        ? ex.Message
                        : LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowFailedPathNotFoundText, scheduleDlg.Schedule.ArchivePath);

                    if (mailSucceeded || archiveSucceeded)
                    {
                        string mailResult = LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowEmailFormat);
                        string archiveResult = LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowArchiveformat);

                        // Whichever method did not succeed gets the error text. In the example
                        // above, the mail line gets the success word and the archive line gets
                        // errorMessage.
                        if (mailSucceeded)
                        {
                            mailResult = string.Format(mailResult, LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowSuccess));
                            archiveResult = string.Format(archiveResult, errorMessage);
                        }
                        else
                        {
                            mailResult = string.Format(mailResult, errorMessage);
                            archiveResult = string.Format(archiveResult, LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowSuccess));
                        }

                        // Gives two bullet lines, "- <mail line>", a newline, then "- <archive
                        // line>", which are inserted into the partial-success text.
                        string details = string.Format("- {0}{1}- {2}", mailResult, Environment.NewLine, archiveResult);
                        message = LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowPartiallySucceededText, details);
                    }
                    else
                    {
                        message = string.Concat(LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowFailedText), Environment.NewLine, errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other exception counts as a full failure: the general failure text, then a
                // newline and the exception message.
                succeeded = false;
                message = string.Concat(LocalizationUtils.GetString(_resourceManager, Strings.ReportsWorld_RunNowFailedText), Environment.NewLine, ex.Message);
            }
            finally
            {
                lock (_lockSched)
                {
                    // The check and the call happen under the same lock, so FormClosed cannot
                    // clear the field in between; a closed, disposed or hidden dialog gets no
                    // result.
                    if (_scheduleDlg != null && false == _scheduleDlg.IsDisposed && _scheduleDlg.Visible)
                    {
                        _scheduleDlg.RunNowCompleted(succeeded, message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the test on a worker thread and polls it every 200 ms, calling Application.DoEvents
        /// so the UI keeps painting and handling input while this handler waits. It returns the
        /// result flag as the worker left it.
        /// </summary>
        private bool DispatchTestMailSender()
        {
            try
            {
                // Reset before each test so a previous test's exception or result does not carry
                // over.
                _senderValidationException = null;
                _senderValidationResult = true;
                Thread workerThread = new Thread(new ThreadStart(this._AsyncTestMailSender));

                workerThread.Start();
                while (workerThread.IsAlive)
                {
                    Thread.Sleep(200);
                    Application.DoEvents();
                }
                // The worker records the exception rather than throwing it, so its failures are
                // reported here on the UI thread.
                if (_senderValidationException != null)
                {
                    string message = String.Format("{0}{1}({2})",
                                           LocalizationUtils.GetString(_resourceManager,
                                                                       Strings.
                                                                           ReportsWorld_MailSenderValidationFailedText),
                                           Environment.NewLine, ExceptionUtils.GetMessage(_senderValidationException));


                    string caption = LocalizationUtils.GetString(_resourceManager,
                                                                 Strings.ReportsWorld_MailSenderValidationFailedTitle);

                    MessageBoxUtils.ShowError(message, caption);
                }
            }
            catch (System.Exception ex)
            {
                string message = String.Format("{0}{1}({2})",
                                           LocalizationUtils.GetString(_resourceManager,
                                                                       Strings.ReportsWorld_MailSenderValidationFailedText),
                                           Environment.NewLine, ExceptionUtils.GetMessage(ex));


                string caption = LocalizationUtils.GetString(_resourceManager,
                                                             Strings.ReportsWorld_MailSenderValidationFailedTitle);
                MessageBoxUtils.ShowError(message, caption);
                _senderValidationResult = false;
            } 

            return _senderValidationResult;
        }

        private void _AsyncTestMailSender()
        {
            try
            {
                // Validates a sender rebuilt from a deep clone of the stored sender's XML, so the
                // test works on its own object rather than the one the dialog holds.
                MailSender sender = MailSender.GetSender((XmlDocument)_testMailSender.ToXml().Clone());
                GeneralFeaturesInvoker invoker = new GeneralFeaturesInvoker();
                // ValidateMailSender returns the failure as an exception, or null on success; null
                // leaves the result flag true, as DispatchTestMailSender set it.
                _senderValidationException = invoker.ValidateMailSender(sender);

                if (_senderValidationException != null)
                {
                    _senderValidationResult = false;
                }
            }
            catch (Exception ex)
            {
                _senderValidationException = ex;
                _senderValidationResult = false;
            }
        }

        private void _ShowErrorMessageBox(SOperationAbortedException ex)
        {
            // The exception message is placed into the localized unknown-error text.
            string message = LocalizationUtils.GetString(_resourceManager, Strings.Reports_UnknownError, ex.Message);
            string caption = LocalizationUtils.GetString(_resourceManager, Strings.Reports_UnknownErrorTitle);
            MessageBoxUtils.ShowError(message, caption);
        }                

        #endregion
        #region Fields
        /// <summary>
        /// Guards _scheduleDlg and _rescheduledReport, which the UI thread and the run-now thread
        /// both read and clear.
        /// </summary>
        private object _lockSched = new object();
        private Tracer _tracer;
        private ReportsWorld.ReceiveSendersListDelegate _receiveSendersListHandler = null;       
        private ILogin _login;
        private ValidateArchivePath _validatePath = null;
        private ResourceManager _resourceManager = null;
        private IReportingManager _reportingManager = null;
        private ReportScheduleDialog _scheduleDlg = null;
        private ProtectorReport _rescheduledReport = null;
        /// <summary>
        /// This field and the two below it are shared between the UI thread and the mail-test
        /// worker: the worker writes them, and the UI thread reads them after the worker ends.
        /// </summary>
        private bool _senderValidationResult = true;
        private MailSender _testMailSender;
        private Exception _senderValidationException;
        #endregion

        #region Resources Strings

        /// <summary>
        /// Resource key names passed to LocalizationUtils.GetString; each constant's value matches
        /// its own name.
        /// </summary>
        private abstract class Strings
        {
            public const string Reports_UnknownError = "Reports_UnknownError";
            public const string Reports_UnknownErrorTitle = "Reports_UnknownErrorTitle";
            public const string ReportsWorld_RunNowSucceededText = "ReportsWorld_RunNowSucceededText";
            public const string ReportsWorld_RunNowPartiallySucceededText = "ReportsWorld_RunNowPartiallySucceededText";
            public const string ReportsWorld_MailSenderValidationSucceededText = "ReportsWorld_MailSenderValidationSucceededText";
            public const string ReportsWorld_MailSenderValidationSucceededTitle = "ReportsWorld_MailSenderValidationSucceededTitle";
            public const string ReportsWorld_MailSenderValidationFailedText = "ReportsWorld_MailSenderValidationFailedText";
            public const string ReportsWorld_MailSenderValidationFailedTitle = "ReportsWorld_MailSenderValidationFailedTitle";
            public const string ReportsWorld_RunNowArchiveformat = "ReportsWorld_RunNowArchiveformat";
            public const string ReportsWorld_RunNowSuccess = "ReportsWorld_RunNowSuccess";
            public const string ReportsWorld_RunNowEmailFormat = "ReportsWorld_RunNowEmailFormat";
            public const string ReportsWorld_RunNowFailedText = "ReportsWorld_RunNowFailedText";
            public const string ReportsWorld_RunNowFailedPathNotFoundText = "ReportsWorld_RunNowFailedPathNotFoundText";
        }

        #endregion
    }
}
