/*
 * Manages the windows that show reports. It opens each report in its own window, limits how many
 * can be open at once, and sends each window's events (refresh, export, save, save as, schedule,
 * close, drill-down, log links) back to the reporting manager. Each window gets a fresh GUID
 * instance id when it is built. The reporting manager uses that id to generate, cancel, export and
 * dispose that window's report. Generation and export run as async operations; their completion
 * handlers in the nested handler class load the result URL or show a message, and send failures
 * back through ExceptionHandler. windowsList_ is the shared record of open windows: saves and
 * renames walk it to keep windows in step, and CloseAllReports walks it to prompt and dispose each
 * one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;

using System.Xml;

using System.Drawing;

using System.Resources;

using Caltavex.Utils.Trace;
using Caltavex.UI.Common.Utils;

using Caltavex.Common.Reporting;

using Caltavex.Utils.Resources;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;

using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Async;

using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Common.Domain;
using Caltavex.UI.Common.Features;
using Caltavex.Utils.Services;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
    /// <summary>
    /// Also acts as the IReportingErrorHandler given to its own async completion handlers, so
    /// failures from those operations come back here to be shown.
    /// </summary>
    public class ReportWindowsManager : IReportingErrorHandler
    {
        #region members

        /**
         * Constants
         */
        private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Reports.Images.";
        /// <summary>
        /// CanOpenReport_ checks windowsList_.Count against this cap. With 10 windows already open,
        /// the next open is refused with a message.
        /// </summary>
        private const int MAX_OPENDED_REPORTS = 10;

        /**
         *Events 
         */
        public event GuiEmptyDelegate BringConsoleToFront;

        /// <summary>
        /// Raised after a successful save through SaveReport_ or SaveAsReport_, and whenever the
        /// schedule dialog closes. Nothing is raised when no handler is attached.
        /// </summary>
        public event GuiEmptyDelegate RefreshGrid;


        /// <summary>
        /// Numeric suffix for drill-down report names. It starts at 1, grows by one for each
        /// drill-down for the life of this manager, and is never reused.
        /// </summary>
        private int untitledIndex_ = 1;
        
        /** 
         * Handles to external objects
         */
        private Tracer tracer_;
        private DomainTreeLogic domainTreeLogic_;
        private IDomainManager domainManager_;
        private IReportingManager reportingManager_;
        private ResourceManager resourceManager_;
        /// <summary>
        /// Owns the schedule dialog. ScheduleReport refuses to open a second one while it is open.
        /// </summary>
        private ReportSchedulerWrapper schedulerWrapper_;
        
        /// <summary>
        /// Open windows in the order they were opened. Its count enforces MAX_OPENDED_REPORTS, and
        /// saves and renames scan it to update windows showing the same report.
        /// </summary>
        private List<ReportWindow> windowsList_;

        /// <summary>
        /// openSelectObjectFormHandler_, pleaseWaitPath_ and loggedInUserName_ are copied from the
        /// initializer and passed unchanged to each new window's Init.
        /// </summary>
        private OpenSelectObjectFormDelegate openSelectObjectFormHandler_;
        private string pleaseWaitPath_;

        private Icon reportWindowIcon_;
        private Caltavex.Common.Login.ILogin loggedInUserName_;
        /// <summary>
        /// Callback type used with the list-of-all-reports completion; the handler class calls it
        /// with the array taken from the operation's result.
        /// </summary>
        delegate void ReportsWorldAllReportsEventHandler(ProtectorReport[] reports);

        #endregion//members

        #region public methods
        
        /// <summary>
        /// The two domain services are fetched by name from the common service registry rather than
        /// passed in. The scheduler wrapper is built here, and its close event is wired so that
        /// closing the schedule dialog refreshes the grid.
        /// </summary>
        public ReportWindowsManager(ResourceManager resourceManager,
                                     Caltavex.Utils.Trace.Tracer tracer,
                                     IReportingManager reportingManager,
                                     ReportsWorld.Initializer initializer,
                                     Icon reportWindowIcon)
        {
            this.tracer_ = tracer;
            this.resourceManager_ = resourceManager;
            this.reportingManager_ = reportingManager;
            this.reportWindowIcon_ = reportWindowIcon;
            this.pleaseWaitPath_ = initializer.PleaseWaitUrl;
            this.loggedInUserName_ = initializer.LoggedInUserName;

            openSelectObjectFormHandler_ = initializer.OpenSelectObjectFormHandler;

            IServiceRegistry serviceRegistry =
                DIUtils.GetComponent<IServiceRegistry>(
                "commonServiceRegistry");

            // Looked up by name. InstantiateReportWindow_ tests this and domainManager_ for null
            // before it opens a report that uses the time-range control.
            domainTreeLogic_ =
                serviceRegistry.GetService<DomainTreeLogic>("DomainTreeLogic");

            domainManager_ =
                serviceRegistry.GetService<IDomainManager>("DomainManager");

            this.windowsList_ = new List<ReportWindow>();

            this.schedulerWrapper_ = new ReportSchedulerWrapper(tracer_, reportingManager_, resourceManager_, initializer);
            this.schedulerWrapper_.OnFormClose += new GuiEmptyDelegate(schedulerWrapper_OnFormClose_);
        }

        /// <summary>
        /// Returns null when the cap is reached or the window could not be built; both cases have
        /// already shown a message. Otherwise the window is shown, tracked and its generation
        /// started, so the method returns before the report content exists.
        /// </summary>
        public ReportWindow OpenReport(ProtectorReport report)
        {
            if (!CanOpenReport_())
            {
                return null;
            }

            ReportWindow reportWindow = InstantiateReportWindow_(report);

            if (reportWindow == null)
            {
                return null;
            }

            // UI stuff 
            reportWindow.Show();

            windowsList_.Add(reportWindow);

            reportWindow.Icon = ControlUtils.CompanyIcon;
            reportWindow.Text = report.Name;
            reportWindow.HelpTopic = report.HelpTopic;

            // PageId is the window's position in the list when it opened: with two windows already
            // open it gets 2. It is not renumbered when earlier windows close.
            reportWindow.PageId = windowsList_.Count - 1;
                        
            // Asynchronous generation call
            CreateAsyncGenerationOp_(reportWindow, report);

            return reportWindow;
        }

        /// <summary>
        /// Windows are matched by comparing the string forms of the IDs. Windows showing the
        /// renamed report take the new name. Any other window whose report has the same name,
        /// ignoring case, switches to an offline report built from its report's string form.
        /// Windows whose report has no ID go straight to the name check.
        /// </summary>
        public void RenameReport(object reportId, string newName)
        {
            foreach (ReportWindow rw in windowsList_)
            {
                if (rw.Report.ID != null && rw.Report.ID.ToString() == reportId.ToString())
                {
                    rw.Report.Name = newName;
                    rw.Text = newName;
                }
                else
                {
                    if (rw.Report.Name.ToLower() == newName.ToLower())
                    {
                        // make it a new report so it wont interfere with Event Logs reports save
                        rw.Report = ProtectorReport.CreateOfflineReport(rw.Report.ToString());
                    }
                }
            }
        }

        /// <returns>false if the method failed (A problem with a report windows is displayed) 
        /// or true if all the open report windows were disposed.
        /// </returns>
        public bool CloseAllReports()
        {
            // Windows are asked in list order. The first one whose close is refused, for example
            // Cancel on the unsaved-changes prompt, stops the loop. Windows already disposed
            // before that point are removed from the list before returning.
            foreach (ReportWindow window in windowsList_)
            {
                // Brought to the front first, so the window that any unsaved-changes prompt refers
                // to is the one in view.
                window.BringToFront();
                window.Focus();

                if (!CloseReport_(window))
                {
                    // The method failed (A problem with a report windows is displayed)
                    windowsList_.RemoveAll(delegate(ReportWindow w) { return w.IsDisposed; });
                    return false;
                }
                else
                {
                    // Passing false leaves the list untouched during the foreach, because removing
                    // from a List<T> while enumerating it makes the next step throw. The list is
                    // cleared once the loop ends.
                    DisposeReport_(window, false);
                }
            }
            // Reached only when every window agreed to close, so each one has already been
            // disposed.
            windowsList_.Clear();
            return true;
        }
        #endregion//public methods

        #region private methods

        #region opening, closing, disposing a report


        /// <summary>
        /// If the domain services are missing and the report uses the time-range control, it shows
        /// an error and returns null. With missing services and no time-range control, the window
        /// is still built and receives the null services.
        /// </summary>
        private ReportWindow InstantiateReportWindow_(ProtectorReport report)
        {
            if (domainTreeLogic_ == null || domainManager_ == null)
            {
                if ((report.Controls & ReportCommonControls.TimeRange) != ReportCommonControls.None)
                {
                    ShowErrorMessageBox_(Strings.ReportsWorld_NoRightsToOpenOrganizationalTreeText, Strings.ReportsWorld_NoRightsToOpenOrganizationalTreeTitle);
                    return null;
                }
            }

            ReportWindow reportWindow = new ReportWindow();
            reportWindow.Init(GenerateInstanceId_(),
                                report,
                                domainTreeLogic_,
                                tracer_,
                                resourceManager_,
                                domainManager_,
                                pleaseWaitPath_,
                                openSelectObjectFormHandler_,
                                loggedInUserName_);

            // For reports with container selection, the contents of the containers element under
            // the first common element of the filter are replaced by the window's
            // ContainersSubTrees. A filter with no common element aborts with XMLWrongFormat, and
            // that exception propagates out of OpenReport.
            if ((report.Controls & ReportCommonControls.ContainerSelection) != ReportCommonControls.None)
            {
                XmlNodeList commonNodes = report.FilterXml.GetElementsByTagName("common");
                if (commonNodes.Count == 0)
                {
                    // The report must have a common element in its filter
                    throw new SOperationAbortedException(Errors.XMLWrongFormat, "Filter");
                }

                XmlNode commoNode = commonNodes[0];
                XmlNode oldContainers = commoNode.SelectSingleNode("containers");
                oldContainers.InnerXml = reportWindow.ContainersSubTrees;
            }

            // This manager handles every window event. Each handler receives the window itself,
            // which is how it reaches that window's report and instance id.
            reportWindow.OnCancelGeneration += new ReportWindow.ReportWindowEventHandler(repWindow_OnCancelGeneration);
            reportWindow.OnExportReport += new ReportWindow.ReportWindowEventHandler(repWindow_OnExportReport);
            reportWindow.OnRefreshReport += new ReportWindow.ReportWindowEventHandler(repWindow_OnRefreshReport);
            reportWindow.OnDrillDown += new ReportWindow.ReportDrillDownEventHandler(repWindow_OnDrillDown);
            reportWindow.OnLogLinkClicked += new ReportWindow.ReportLogLinkEventHandler(repWindow_OnLogsLink);
            reportWindow.OnSaveReport += new ReportWindow.ReportWindowSaveEventHandler(repWindow_OnSaveReport);
            reportWindow.OnSaveReportAs += new ReportWindow.ReportWindowSaveEventHandler(repWindow_OnSaveReportAs);
            reportWindow.OnScheduleReport += new ReportWindow.ReportWindowEventHandler(repWindow_OnScheduleReport);
            reportWindow.OnCloseReport += new ReportWindow.ReportWindowSaveEventHandler(repWindow_OnCloseReport);
            reportWindow.OnNewReport += new ReportWindow.ReportWindowEventHandler(repWindow_OnNewReport);
            reportWindow.PopupsBackColor = ControlUtils.CommonBackgroundColor;
            return reportWindow;
        }


        /// <summary>
        /// A window with no report yet is closed like a normal close, including any unsaved-changes
        /// prompt. Otherwise only the running generation for its instance id is cancelled, and the
        /// window stays open.
        /// </summary>
        private void repWindow_OnCancelGeneration(ReportWindow sender)
        {
            if (!sender.HasReport)
            {
                tracer_.Info("repWindow_OnCancelGeneration: Closing report");
                repWindow_OnCloseReport(sender);
            }
            else
            {
                tracer_.Info("repWindow_OnCancelGeneration: Canceling report");
                reportingManager_.CancelReport(sender.InstanceId);
            }
        }

        /// <summary>
        /// Public, so a window's export event and outside callers share one path. The offered file
        /// types come from the report's own export formats, and the chosen path is turned into a
        /// format before the export runs asynchronously.
        /// </summary>
        public void ExportReport(ReportWindow report)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = LocalizationUtils.GetString(resourceManager_,
                         Strings.ReportsWorld_ExportReportAsDialogTitle);

            //Supported exports [Extention name | Export Format]
            dialog.Filter = CreateExportDialogFilter_(report.Report.ExportFormats);

            dialog.FileName = report.Report.Name;
            dialog.OverwritePrompt = true;
            dialog.AddExtension = true;
            dialog.CheckPathExists = true;
            dialog.ValidateNames = true;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                string path = dialog.FileName;
                // A confirmed dialog with an empty file name exports nothing and shows nothing.
                if (path.Length > 0)
                {
                    path = Path.GetFullPath(path);
                    // Example: a file name ending in .Abc gives abc, which selects the enum member
                    // whose name lowercases to abc. A name with no extension gives an empty
                    // string, which matches nothing.
                    string extention = Path.GetExtension(path).Trim('.').ToLower();
                    ReportExportFormats format = 0;
                    bool formatFoundInExtention = false;
                    foreach (ReportExportFormats f in Enum.GetValues(typeof(ReportExportFormats)))
                    {
                        if (f.ToString().ToLower() == extention)
                        {
                            format = f;
                            formatFoundInExtention = true;
                            break;
                        }
                    }
                    
                    if (!formatFoundInExtention)
                    {
                        // Try the format in the file type filter.
                        format = (ReportExportFormats)dialog.FilterIndex - 1;
                        // Add extention, since the user did not specify it.
                        path = path + "." + format;
                    }

                    // Asynchronous export
                    CreateAsyncExportOp_(report, report.InstanceId, format, path); 
                }
            }
        }

        private void repWindow_OnExportReport(ReportWindow sender)
        {
            ExportReport(sender);
        }


        /// <summary>
        /// Packs the arguments into an object array that AsyncReportExporter_ reads back by
        /// position; the format travels as its name and is parsed back there. Completion goes to a
        /// handler bound to this window, which shows a success message or sends a failure to
        /// ExceptionHandler.
        /// </summary>
        private void CreateAsyncExportOp_(ReportWindow reportWin, string instanceId, ReportExportFormats format, string path)
        {
            IAsyncOperation asyncOp = new AsyncOperationRunner(
                                                        new AsyncOperationRunner.AsyncOperationHandler(AsyncReportExporter_),
                                                        new object[] { instanceId, format.ToString(), path });

            AsyncCompletionEvenHandlers_ handlers = new AsyncCompletionEvenHandlers_(reportWin, 
                                                                                    resourceManager_, 
                                                                                    this as IReportingErrorHandler);

            SingletonAsyncManager.Manager.NotifyOnCompletion(asyncOp, new AsyncManager.OperationCompletedHandler(handlers.AsyncReportExportDone));
        }
        
        /// <summary>
        /// Body of the export operation. It expects exactly three arguments in the order instance
        /// id, format name, path, and aborts with XMLWrongFormat otherwise. The format name is
        /// parsed ignoring case, and the reporting manager's export result becomes the operation's
        /// result.
        /// </summary>
        private object AsyncReportExporter_(object[] args)
        {
            if (args.Length != 3)
            {
                throw new SOperationAbortedException(Errors.XMLWrongFormat, "args was passed with wrong number of params");
            }

            string instanceId = args[0] as string;
            string format = args[1] as string;
            ReportExportFormats exportFormat = (ReportExportFormats)Enum.Parse(typeof(ReportExportFormats), format, true);

            string path = args[2] as string;

            return reportingManager_.ExportReport(instanceId, exportFormat, path); 
        }

        /// <summary>
        /// Builds a SaveFileDialog filter with one description/pattern pair per format, joined by
        /// |. For formats A and B it gives "A files (*.a)|*.A|B files (*.b)|*.B". The trailing
        /// separator is removed, and no formats gives an empty filter.
        /// </summary>
        private string CreateExportDialogFilter_(IEnumerable<string> formats)
        {
            StringBuilder filter = new StringBuilder();
            foreach (string format in formats)
            {
                filter.Append(ExportFormatToFilterString_(format));
                filter.Append("|");
            }
            if (filter.Length > 0)
            {
                filter.Remove(filter.Length - 1, 1);
            }

            return filter.ToString();
        }

        /// <summary>
        /// The description shows the pattern in lower case, while the pattern itself keeps the
        /// format's own case.
        /// </summary>
        private string ExportFormatToFilterString_(string format)
        {
            return format.ToString() + " files (*." + format.ToLower() + ")|*." + format;
        }


        /// <summary>
        /// Regenerates the window's current Report under the same instance id, using the same async
        /// path as opening.
        /// </summary>
        private void repWindow_OnRefreshReport(ReportWindow sender)
        {
            ProtectorReport currentReport = sender.Report;
            CreateAsyncGenerationOp_(sender, currentReport);
        }

        /// <summary>
        /// The drill-down opens as a new, unsaved report built from the generator and filter the
        /// window supplied. Its name is the localized untitled text plus the counter, so counter 3
        /// gives that text followed by 3. The counter advances even if OpenReport then refuses the
        /// window.
        /// </summary>
        private void repWindow_OnDrillDown(string generatorID, XmlElement filter, ReportCommonControls control)
        {
            //Create an init report from data and call OpenReport, after a name is given
            string defaultName = LocalizationUtils.GetString(resourceManager_,
                                 Strings.ReportsWorld_UntitledReportName);

            string reportName = defaultName + untitledIndex_.ToString();
            untitledIndex_++;

            ProtectorReport report = ProtectorReport.CreateOfflineReport(generatorID, control);
            report.Filter = filter.OuterXml;
            report.Name = reportName;
            report.LastViewed = DateTime.UtcNow;
            OpenReport(report);
        }

        /// <summary>
        /// The sender is treated as a ReportWindow. It is minimized and the console raised before
        /// the event query opens with the link's query type, query and state.
        /// </summary>
        void repWindow_OnLogsLink(object sender, ReportWindow.ReportLogLinkEventArgs e)
        {
            ReportWindow reportWindow = sender as ReportWindow;

            // minimize report so that the user can view the event logs
            reportWindow.WindowState = FormWindowState.Minimized;

			if (BringConsoleToFront != null)
				BringConsoleToFront();

            EventWorldFeaturesInvoker EventFeaturesInvoker = new EventWorldFeaturesInvoker();
            EventFeaturesInvoker.OpenEventQueryWithTree(e.Query.Type, e.Query, e.State);
        }

        #endregion opening, closing, disposing a report

        #region save, schedule report

        /// <summary>
        /// The result tells the window whether the save went through. False covers a missing
        /// report, a cancelled Save As and a failed commit.
        /// </summary>
        bool repWindow_OnSaveReport(ReportWindow sender)
        {
            return SaveReport_(sender);
        }

        /// <summary>
        /// A report that is not mutable, or has no ID yet, cannot be overwritten, so Save falls
        /// through to Save As. Otherwise the metadata is committed and every open window with the
        /// same ID takes the committed copy and title. Other windows with the same name, ignoring
        /// case, become offline reports, and the grid is refreshed.
        /// </summary>
        bool SaveReport_(ReportWindow reportWindow)
        {
            ProtectorReport report = reportWindow.CurrentReport;
            if (report == null)
            {
                return false;
            }

            if (!report.IsMutable || report.ID == null)
            {
                return SaveAsReport_(reportWindow);
            }
            else
            {
                // Commit changes
                ProtectorReport committedReport = CommitReportMetadata_(report);
                if (committedReport == null)
                {
                    return false;
                }

                foreach (ReportWindow rw in windowsList_)
                {
                    if (rw.Report.ID != null && rw.Report.ID.ToString() == committedReport.ID.ToString())
                    {
                        ApplyChangesToReportWindow_(rw, committedReport);
                    }
                    else
                    {
                        if (rw.Report.Name.ToLower() == committedReport.Name.ToLower())
                        {
                            // make it a new report so it wont interfere with Event Logs reports save
                            rw.Report = ProtectorReport.CreateOfflineReport(rw.Report.ToString());
                        }
                    }
                }

                if (RefreshGrid != null)
                    RefreshGrid();
            }
            return true;
        }

        /// <summary>
        /// Returns the saved report, or null on failure. Every error except CancelByUser is shown
        /// here, so callers only need to test for null. CancelByUser is rethrown to the caller
        /// without any message.
        /// </summary>
        private ProtectorReport CommitReportMetadata_(ProtectorReport report)
        {
            try 
	        {	        
                return reportingManager_.SaveReport(report, true, true, null);
            }
            catch (SOperationAbortedException sOpEx)
            {
                if (sOpEx.Error.Equals(Errors.CancelByUser))
                {
                    throw sOpEx;
                }
                else if (sOpEx.Error == Errors.ReportOperationNotAuthorized)
                {
                    // Overwriting a built-in report and using an invalid name each get their own
                    // message. Any other error uses the generic localized text for the exception.
                    ShowErrorMessageBox_(Strings.ReportsWorld_OverwriteBuiltinReportErrorText,
                                            Strings.ReportsWorld_OverwriteBuiltinReportErrorTitle);
                    
                    return null;
                }
                else if (sOpEx.Error == Errors.ReportSaveInvalidName)
                {
                    ShowErrorMessageBox_(Strings.ReportsWorld_InvalidReportNameErrorText,
                                            Strings.ReportsWorld_InvalidReportNameErrorTitle);
                    return null;
                }
                else
                {
                    ShowErrorMessageBox_(sOpEx);
                    return null;
                }
            }
        }

        /// <summary>
        /// A null report leaves the window unchanged. The window gets a new report object built
        /// from the committed one and its ID, not the committed instance itself.
        /// </summary>
        private void ApplyChangesToReportWindow_(ReportWindow sender, ProtectorReport report)
        {
            if (report == null)
            {
                return;
            }

            sender.Report = ProtectorReport.CreateReport(report, report.ID);

            sender.Text = report.Name;
        }

        bool repWindow_OnSaveReportAs(ReportWindow sender)
        {
            return SaveAsReport_(sender);
        }

        /// <summary>
        /// Returns true only after a successful commit. It returns false when there is no current
        /// report, the dialog is not confirmed, or the commit fails.
        /// </summary>
        private bool SaveAsReport_(ReportWindow reportWindow)
        {
            ProtectorReport report = reportWindow.CurrentReport;
            if (report == null)
            {
                return false;
            }
            // ShowDialog
            SaveAsReportForm dialog = null;
            dialog = new SaveAsReportForm();
            dialog.Icon = ControlUtils.CompanyIcon;
		    dialog.BackColor = ControlUtils.CommonBackgroundColor;

            // Starts as a new offline copy, without the report's ID (which its XML carries). That
            // copy is kept only when the name changed, so a new name saves as a separate report.
            ProtectorReport newReport = ProtectorReport.CreateReport(report.ToString(), null);

            dialog.InitialSelectedReportName = report.Name;
            // The dialog receives every report from the reporting manager and starts with the
            // current name selected.
            dialog.Reports = reportingManager_.GetAllReports();
            
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The comparison is exact and case-sensitive, so changing only the letter case
                // counts as a new name and saves a separate report.
                if (report.Name == dialog.ReportName)
                {
                    // no change at least as much that is important to us
                    newReport = ProtectorReport.CreateReport(report, report.ID);
                }
                else
                {
                    newReport.Name = dialog.ReportName;
                }
                // Line breaks in the description are flattened. "a\n\rb" and "a\nb" become "a b",
                // and so does "a\r\nb", because its \n turns into a space and the \r is then
                // dropped.
                StringBuilder sb = new StringBuilder(dialog.ReportDescription);
                sb.Replace("\n\r", " ");
                sb.Replace("\n", " ");
                sb.Replace("\r", "");
                newReport.Description = sb.ToString();
                ProtectorReport committedReport = CommitReportMetadata_(newReport);

                if (committedReport == null)
                {
                    return false;
                }
                
                // Only the window that asked is updated directly. The loop below detaches other
                // windows that have a different ID and the same name, ignoring case. Windows whose
                // report has no ID are left alone.
                ApplyChangesToReportWindow_(reportWindow, committedReport);

                // make sure no other report has the same name.
                foreach (ReportWindow rw in windowsList_)
                {
                    if (rw.Report.ID != null 
                        && rw.Report.ID.ToString() != committedReport.ID.ToString() 
                        && rw.Report.Name.ToLower() == committedReport.Name.ToLower())  
                    {
                        // make it a new report so it wont interfere with Event Logs reports save
                        rw.Report = ProtectorReport.CreateOfflineReport(rw.Report.ToString());
                    }
                }

                if (RefreshGrid != null)
                    RefreshGrid();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks run in a fixed order. A built-in report shows an error, a missing ID throws
        /// InvalidArgument, a reset report shows an information message, and an already open
        /// schedule dialog shows an error. Only after all pass is the dialog shown over parentForm.
        /// CancelByUser from the dialog is rethrown; other aborts are shown.
        /// </summary>
        public void ScheduleReport(ProtectorReport report, Form parentForm)
        {
            if (!report.IsMutable)
            {
                ShowErrorMessageBox_(Strings.ReportsWorld_ScheduleBuiltinReportErrorText,
                                        Strings.ReportsWorld_ScheduleBuiltinReportErrorTitle);
                return;
            }
            if (report.ID == null)
            {
                throw new SOperationAbortedException(Errors.InvalidArgument, "A new report with null ID cannot be scheduled");
            }
            if (report.IsAfterReset)
            {
                ShowInfoMessageBox_(Strings.ReportsWorld_ScheduleResetReportErrorText,
                                     Strings.ReportsWorld_ScheduleResetReportErrorTitle);
                return;
            }

            if (schedulerWrapper_.IsOpen())
            {
                ShowErrorMessageBox_(Strings.ReportsWorld_ScheduleDialogAlreadyOpenText,
                                        Strings.ReportsWorld_ScheduleDialogAlreadyOpenTitle);
                return;
            }

            try
            {
                schedulerWrapper_.Show(report, parentForm);
            }
            catch (SOperationAbortedException sOpEx)
            {
                if (sOpEx.Error.Equals(Errors.CancelByUser))
                {
                    throw sOpEx;
                }
                ShowErrorMessageBox_(sOpEx);
            }
        }

        private void repWindow_OnScheduleReport(ReportWindow sender)
        {
            // Schedules a copy of the window's report, with the window as the dialog's parent.
            ScheduleReport(ProtectorReport.CreateReport(sender.Report, sender.Report.ID), sender);
        }

        /// <summary>
        /// Refreshes the grid whenever the schedule dialog closes, however it was closed.
        /// </summary>
        private void schedulerWrapper_OnFormClose_()
        {
            if (RefreshGrid != null)
                RefreshGrid();
        }
        #endregion save, schedule report

        #region create report

        void repWindow_OnNewReport(ReportWindow sender)
        {
            /* We won't open up a new tab anymore, therefore we simply do nothing! */
        }

        #endregion create report

        #region close report

        /// <summary>
        /// If the user cancels the close or the save fails, the window stays open and tracked.
        /// Otherwise it is disposed and removed from the list. Also used when cancelling a window
        /// that has no report yet.
        /// </summary>
        private bool repWindow_OnCloseReport(ReportWindow sender)
        {
            bool closed = CloseReport_(sender);
            if (closed)
            {
                DisposeReport_(sender, true);
            }

            return closed;
        }

        /// <summary>
        /// Decides whether the window may close, without disposing it. A clean window always may. A
        /// dirty one prompts Yes/No/Cancel, with different text when it changed since the last
        /// refresh. Yes saves first and closes only if the save succeeded, No discards the changes
        /// and closes, and Cancel (also what dismissing the box returns) keeps the window open.
        /// </summary>
        private bool CloseReport_(ReportWindow reportWindow)
        {
            if (reportWindow.IsDirty)
            {
                DialogResult diag = DialogResult.Cancel;
                if (reportWindow.WasChangedSinceRefresh)
                {
                    string message2 = LocalizationUtils.GetString(resourceManager_,
                               Strings.ReportsWorld_ChangedSinceRefreshMessage);

                    string title2 = LocalizationUtils.GetString(resourceManager_,
                               Strings.ReportsWorld_UnSavedChangesTitle);

                    diag = MessageBox.Show(message2, title2, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                }
                else
                {
                    string message = LocalizationUtils.GetString(resourceManager_,
                                Strings.ReportsWorld_UnSavedChangesMessage);

                    string title = LocalizationUtils.GetString(resourceManager_,
                                Strings.ReportsWorld_UnSavedChangesTitle);
                    diag = MessageBox.Show(message, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                }
                // Yes goes through SaveReport_. For a built-in or never-saved report that opens
                // the Save As dialog, and cancelling that dialog returns false, which keeps the
                // window open.
                if (diag == DialogResult.Yes)
                {
                    if (!SaveReport_(reportWindow))
                    {
                        // The report didn't save. Perhaps the user cancelled on the dialog.
                        return false;
                    }
                }
                else if (diag == DialogResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion close report

        /// <summary>
        /// Releases the instance on the reporting manager before disposing the form. Pass false
        /// when the caller is iterating windowsList_ and will clear it itself.
        /// </summary>
        private void DisposeReport_(ReportWindow reportWindow, bool removeFromList)
        {
            if (removeFromList)
            {
                windowsList_.Remove(reportWindow);
            }

            reportingManager_.DisposeReport(reportWindow.InstanceId);
            reportWindow.Dispose();
        }

        #region report generation
        /// <summary>
        /// The report object and the window's instance id are handed to AsyncReportRunner_ by
        /// position. The completion handler then loads the resulting URL into the window.
        /// </summary>
        private void CreateAsyncGenerationOp_(ReportWindow reportWin, ProtectorReport report)
        {
            IAsyncOperation asyncOp = new AsyncOperationRunner(
                                                        new AsyncOperationRunner.AsyncOperationHandler(AsyncReportRunner_),
                                                        new object[] { report, reportWin.InstanceId });

            AsyncCompletionEvenHandlers_ handlers = new AsyncCompletionEvenHandlers_(reportWin,
                                                                                    resourceManager_,
                                                                                    this as IReportingErrorHandler);

            SingletonAsyncManager.Manager.NotifyOnCompletion(asyncOp, new AsyncManager.OperationCompletedHandler(handlers.AsyncReportGenerationDone));
        }

        /**
         * args should be an Object[2]
         * first element should be a ProtectorReport with a valid Generator ID
         * second element should be the instanceId returned at OpenReport
         * 
         * @returns: URL to access the report HTML file
         */
        private object AsyncReportRunner_(object[] args)
        {
            if (args.Length != 2)
            {
                throw new SOperationAbortedException(Errors.XMLWrongFormat, "args was passed with wrong number of params");
            }

            ProtectorReport report = args[0] as ProtectorReport;
            string generatorID = report.GeneratorId;
            string callerFilter = report.Filter;
            string reportDescription = report.Description;
            object reportId = report.ID;

            string instanceId = args[1] as string;

            string outUrl = string.Empty;
            // An aborted generation is shown here and turned into a null result. The completion
            // handler treats a null result as nothing to display, so the window stays as it was.
            try
            {
                reportingManager_.GenerateReport(generatorID, instanceId, callerFilter, reportDescription, reportId, out outUrl);
            }
            catch (SOperationAbortedException sOpEx)
            {
                ShowErrorMessageBox_(sOpEx);
                return null;
            }

            return outUrl;
        }
        #endregion report generation

        /// <summary>
        /// The limit is passed as a format argument, so the message shows the actual cap.
        /// </summary>
        private bool CanOpenReport_()
        {
            if (windowsList_.Count >= MAX_OPENDED_REPORTS)
            {
                // if max already reached, tell the user and exit
                string message = LocalizationUtils.GetString(resourceManager_,
                                            Strings.ReportsWorld_MaxReportsNumberText, MAX_OPENDED_REPORTS.ToString());

                string title = LocalizationUtils.GetString(resourceManager_,
                                            Strings.ReportsWorld_MaxReportsNumberTitle);

                MessageBoxUtils.ShowError(message, title);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns a new GUID string for each window, so two windows showing the same report still
        /// have separate instances on the reporting manager.
        /// </summary>
        private string GenerateInstanceId_()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Shows the error of a report's generation, export or listing that ran in the background.
        /// </summary>
        public void ExceptionHandler(Exception ex, ReportWindow curretReport, ReportsWorld.ReportingOperation operation)
        {
            // Any exception is converted with FromException, so its error text and title are
            // looked up like other aborts. The message depends only on the exception.
            ShowErrorMessageBox_(SOperationAbortedException.FromException(ex));
        }

        /// <summary>
        /// Text and title are resolved from the exception for the current UI culture.
        /// </summary>
        private void ShowErrorMessageBox_(SOperationAbortedException ex)
        {
            String message = LocalizationUtils.GetErrorText(resourceManager_,
                LocalizationUtils.CultureInfo, ex);
            String title = LocalizationUtils.GetErrorTitle(resourceManager_,
                LocalizationUtils.CultureInfo, ex);
            MessageBox.Show(message, title, MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        /// <summary>
        /// Both arguments are resource keys, not display text, and the text key comes first.
        /// </summary>
        private void ShowErrorMessageBox_(string textKey, string titleKey)
        {
            string title = LocalizationUtils.GetString(resourceManager_,
                                                        titleKey);
            string message = LocalizationUtils.GetString(resourceManager_,
                                                        textKey);
            MessageBox.Show(message, title, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }

        private void ShowInfoMessageBox_(string textKey, string titleKey)
        {
            string message = LocalizationUtils.GetString(resourceManager_, textKey);
            string title = LocalizationUtils.GetString(resourceManager_, titleKey);

            MessageBox.Show(message, title, MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
        }

        #endregion//private methods

        /// <summary>
        /// Resource keys for this manager's messages. Each constant's value is its own name, and
        /// LocalizationUtils looks it up when the message is shown.
        /// </summary>
        public abstract class Strings
        {

            #region open report
            public const string ReportsWorld_NoRightsToOpenOrganizationalTreeText = "ReportsWorld_NoRightsToOpenOrganizationalTreeText";
            public const string ReportsWorld_NoRightsToOpenOrganizationalTreeTitle = "ReportsWorld_NoRightsToOpenOrganizationalTreeTitle";
            #endregion open report

            #region export
            public const string ReportsWorld_ExportReportAsDialogTitle = "ReportsWorld_ExportReportAsDialogTitle";
            #endregion export

            #region new report
            public const string ReportsWorld_UntitledReportName = "ReportsWorld_UntitledReportName";
            #endregion new report

            #region report scheduling
            public const string ReportsWorld_ScheduleBuiltinReportErrorText = "ReportsWorld_ScheduleBuiltinReportErrorText";
            public const string ReportsWorld_ScheduleBuiltinReportErrorTitle = "ReportsWorld_ScheduleBuiltinReportErrorTitle";

            public const string ReportsWorld_ScheduleResetReportErrorText = "ReportsWorld_ScheduleResetReportErrorText";
            public const string ReportsWorld_ScheduleResetReportErrorTitle = "ReportsWorld_ScheduleResetReportErrorTitle";
            #endregion report scheduling

            #region save & saveAs
            public const string ReportsWorld_UnSavedChangesMessage = "ReportsWorld_UnSavedChangesMessage";
            public const string ReportsWorld_ChangedSinceRefreshMessage = "ReportsWorld_ChangedSinceRefreshMessage";
            public const string ReportsWorld_UnSavedChangesTitle = "ReportsWorld_UnSavedChangesTitle";

            public const string ReportsWorld_OverwriteBuiltinReportErrorText = "ReportsWorld_OverwriteBuiltinReportErrorText";
            public const string ReportsWorld_OverwriteBuiltinReportErrorTitle = "ReportsWorld_OverwriteBuiltinReportErrorTitle";

            public const string ReportsWorld_InvalidReportNameErrorText = "ReportsWorld_InvalidReportNameErrorText";
            public const string ReportsWorld_InvalidReportNameErrorTitle = "ReportsWorld_InvalidReportNameErrorTitle";
            #endregion save & saveAs

            public const string ReportsWorld_ScheduleDialogAlreadyOpenText = "ReportsWorld_ScheduleDialogAlreadyOpenText";
            public const string ReportsWorld_ScheduleDialogAlreadyOpenTitle = "ReportsWorld_ScheduleDialogAlreadyOpenTitle";

            public const string ReportsWorld_MaxReportsNumberText = "ReportsWorld_MaxReportsNumberText";
            public const string ReportsWorld_MaxReportsNumberTitle = "ReportsWorld_MaxReportsNumberTitle";
        }

        /// <summary>
        /// used in the async callbacks
        /// </summary>
        private class AsyncCompletionEvenHandlers_
        {
            /// <summary>
            /// Each constructor fills either repWin_ or callback_ and leaves the other null. Within
            /// this class only the window form is built.
            /// </summary>
            ReportWindow repWin_;
            ReportsWorldAllReportsEventHandler callback_;
            IReportingErrorHandler errorHandler_;
            ResourceManager resMng_; 
            
            /**
             * Handle for report specific stuff
             */
            public AsyncCompletionEvenHandlers_(ReportWindow reportWin, ResourceManager resourceMng, IReportingErrorHandler errorHandler)
            {
                this.repWin_ = reportWin;
                this.errorHandler_ = errorHandler;
                this.resMng_ = resourceMng;
            }

            /**
             * Handle general report world stuff
             */
            public AsyncCompletionEvenHandlers_(ReportsWorldAllReportsEventHandler callback, ResourceManager resourceMng, IReportingErrorHandler errorHandler)
            {
                this.callback_ = callback;
                this.errorHandler_ = errorHandler;
                this.resMng_ = resourceMng;
            }

            /**
             * When an AsyncOperation is done on Async mode then it will are called
             * to this function
             */
            public void AsyncReportGenerationDone(IAsyncOperation asyncOp)
            {
                try
                {
                    // A null or empty result means there is nothing to show, for example after
                    // AsyncReportRunner_ has already displayed an error, so the window is left
                    // alone.
                    string outputPath = asyncOp.Result as string;

                    if (outputPath == null || outputPath == string.Empty)
                        return;
                    
                    // Report window may be already closed or disposed
                    if (repWin_ != null && !repWin_.IsDisposed)
                    {
                        try
                        {
                            // These two interop exceptions are swallowed so that a window whose
                            // browser is going away does not produce an error message. Any other
                            // failure reaches the outer catch and is reported as a Generate
                            // failure.
                            repWin_.URL = outputPath;
                        }
                        catch (System.Runtime.InteropServices.InvalidComObjectException)
                        {
                            // Report web browser has been detached from parent.
                            // It throws InvalidComObjectException when navigator is accessed when it's detached from the parent.
                        }
                        catch(System.AccessViolationException)
                        {
                            // Report web browser has been detached from parent.
                            // It throws AccessViolationException when navigator is accessed when it's detached from the parent.
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorHandler_.ExceptionHandler(ex, repWin_, ReportsWorld.ReportingOperation.Generate);
                }
            }

            public void AsyncReportExportDone(IAsyncOperation asyncOp)
            {
                try
                {
                    /* result is null only in exception, but in case of
                     * aborted exportation, this method should not be called.
                     */
                    object abort = asyncOp.Result;

                    // Inside this class, Strings resolves to the nested class's own Strings, which
                    // holds the export success keys.
                    string message = LocalizationUtils.GetString(resMng_,
                           Strings.ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessText);

                    string title = LocalizationUtils.GetString(resMng_,
                                    Strings.ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessTitle);

                    MessageBoxUtils.ShowInformation(message, title); 
                }
                catch (Exception ex)
                {
                    errorHandler_.ExceptionHandler(ex, repWin_, ReportsWorld.ReportingOperation.Export);
                }
            }

            /// <summary>
            /// Used with the callback constructor; when no callback was set, the result is ignored.
            /// A result that is not a ProtectorReport array reaches the callback as null.
            /// </summary>
            public void AsyncGetAllReportsDone(IAsyncOperation asyncOp)
            {
                try
                {
                    if (callback_ != null)
                    {
                        ProtectorReport[] reports = asyncOp.Result as ProtectorReport[];
                        callback_(reports);
                    }
                }
                catch (Exception ex)
                {
                    // In the callback form repWin_ is null, so the error handler receives no
                    // window.
                    errorHandler_.ExceptionHandler(ex, repWin_, ReportsWorld.ReportingOperation.GetAll);
                }
            }

            /// <summary>
            /// Private keys for the export success message; inside the handler class they hide the
            /// outer Strings.
            /// </summary>
            private abstract class Strings
            {
                #region export
                public const string ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessText = "ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessText";
                public const string ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessTitle = "ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessTitle";
                #endregion export
            }
        }
    }
}
