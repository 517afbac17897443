/*
 * Hosts the reports management view: a toolbar over a sortable grid that lists the reports fetched
 * from the reporting manager, with open, delete, rename, export, print and schedule actions.
 * Report data flows from IReportingManager.GetAllReports into reports_, then through FillGrid_
 * into grid rows. It comes back out through selectedReport_, which clicks, keys and selection
 * events point at the chosen row. Opening windows, exporting, printing, rename notices and
 * scheduling are passed to a ReportWindowsManager, which calls RefreshGrid and BringConsoleToFront
 * back on this world. Slow server calls run on workers while the UI thread pumps messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using Caltavex.Common;
using Caltavex.Common.Login;
using Caltavex.Common.Reporting;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Worlds.Reports.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.UI.Common.Help;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;
using Xceed.Grid;
using Xceed.Grid.Collections;
using Xceed.SmartUI;
using Xceed.SmartUI.Controls;
using Xceed.SmartUI.Controls.ToolBar;
using Xceed.UI;
using Syncfusion.Windows.Forms.Tools;
using Qios.DevSuite.Components;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports
{
    /// <summary>
    /// Also acts as the IReportingErrorHandler for its own background report listing, so failures
    /// there end in this world's message boxes.
    /// </summary>
    public class ReportsWorld : BaseWorld, IReportingErrorHandler
    {
        #region Constants
        /// <summary>
        /// Resource keys rather than display text: each value goes to LocalizationUtils.GetString
        /// together with resourceManager_, so changing a value breaks the lookup unless the
        /// resource file changes with it. The two access-denied keys follow a different naming
        /// scheme from their constant names.
        /// </summary>
        private abstract class Strings
        {
            public const string Reports_UnknownError = "Reports_UnknownError";
            public const string Reports_UnknownErrorTitle = "Reports_UnknownErrorTitle";
            public const string CannotDeleteBuiltInReportText = "CannotDeleteBuiltInReportText";
            public const string CannotDeleteBuiltInReportTitle = "CannotDeleteBuiltInReportTitle";
            public const string CannotRenameBuiltInReportText = "CannotRenameBuiltInReportText";
            public const string CannotRenameBuiltInReportTitle = "CannotRenameBuiltInReportTitle";
            public const string CannotOverwriteBuiltInReportText = "CannotOverwriteBuiltInReportText";
            public const string CannotOverwriteBuiltInReportTitle = "CannotOverwriteBuiltInReportTitle";
            public const string CannotScheduleBuiltInReportText = "CannotScheduleBuiltInReportText";
            public const string CannotScheduleBuiltInReportTitle = "CannotScheduleBuiltInReportTitle";
            public const string ScheduleSummaryString = "ScheduleSummaryString";
            public const string ScheduleSettingsButtonText = "ScheduleSettingsButtonText";
            public const string DeleteConfirmationText = "DeleteConfirmationText";
            public const string DeleteConfirmationTitle = "DeleteConfirmationTitle";
            public const string YesWord = "YesWord";
            public const string NoWord = "NoWord";
            public const string Dots = "Dots";
            public const string ReportsManagementWindowTitle = "ReportsManagementWindowTitle";
            public const string ReportsGridInstructionText = "ReportsGridInstructionText";
            public const string NoRightsToModifyReportText = "NoRightsToModifyReportText";
            public const string NoRightsToModifyReportTitle = "NoRightsToModifyReportTitle";
            public const string InvalidReportNameSelectedText = "InvalidReportNameSelectedText";
            public const string InvalidReportNameSelectedTitle = "InvalidReportNameSelectedTitle";
            
            public const string ReportNoLongerExistsText = "ReportNoLongerExistsText";
            public const string ReportNoLongerExistsTitle = "ReportNoLongerExistsTitle";
            public const string OverwriteReportNameQuestionText = "OverwriteReportNameQuestionText";
            public const string OverwriteReportNameQuestionTitle = "OverwriteReportNameQuestionTitle";

            public const string ReportsWorld_Title = "ReportsWorld_Title";
            public const string ReportsWorld_ReportTypeName = "ReportsWorld_ReportTypeName";
            public const string ReportsWorld_ReportsManagementWindowHeader = "ReportsWorld_ReportsManagementWindowHeader";
            public const string ReportsWorld_OverwriteScheduledReportWarningText = "ReportsWorld_OverwriteScheduledReportWarningText";
            public const string ReportsWorld_OverwriteScheduledReportWarningTitle = "ReportsWorld_OverwriteScheduledReportWarningTitle";
            public const string ReportsWorld_AsyncCompletionEvenHandlers_ReportGenerationErrorText = "ReportsWorld_AsyncCompletionEvenHandlers_ReportGenerationErrorText";
            public const string ReportsWorld_AsyncCompletionEvenHandlers_ReportGenerationErrorTitle = "ReportsWorld_AsyncCompletionEvenHandlers_ReportGenerationErrorTitle";
            public const string ReportsWorld_AsyncCompletionEvenHandlers_ReportExportFailureText = "ReportsWorld_AsyncCompletionEvenHandlers_ReportExportFailureText";
            public const string ReportsWorld_AsyncCompletionEvenHandlers_ReportExportFailureTitle = "ReportsWorld_AsyncCompletionEvenHandlers_ReportExportFailureTitle";
            public const string ReportsWorld_AsyncCompletionEvenHandlers_GetAllReportsFailureText= "ReportsWorld_AsyncCompletionEvenHandlers_GetAllReportsFailureText";
            public const string ReportsWorld_AsyncCompletionEvenHandlers_GetAllReportsFailureTitle = "ReportsWorld_AsyncCompletionEvenHandlers_GetAllReportsFailureTitle";
            public const string ReportsWorld_RunningResetReportWarningText = "ReportsWorld_RunningResetReportWarningText";
            public const string ReportsWorld_RunningResetReportWarningTitle = "ReportsWorld_RunningResetReportWarningTitle";
            public const string AccessDenied_Text = "ERROR_OAE_TEXT_AccessDenied";
            public const string AccessDenied_Title = "ERROR_OAE_TITLE_AccessDenied";

        }

        /// <summary>
        /// Prefix of embedded manifest resource names; the constructor appends file names such as
        /// Launch_new.ico to it, and GetManifestResourceStream returns null unless the joined name
        /// matches a manifest name exactly.
        /// </summary>
        private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Reports.Images.";
        /// <summary>
        /// Used as the control's Name and as the world's context and name values set in the
        /// constructor.
        /// </summary>
        private const string WORLD_NAME = "ReportsWorld";
        /// <summary>
        /// Prefix for column header resource keys: AddColumnToGrid_ looks up this prefix plus the
        /// GridColumns member name, for example GridColumn_Name.
        /// </summary>
        private const string GRID_COLUMN = "GridColumn_";
        /// <summary>
        /// Lower bound in pixels that ReportsManagementWindow_WidthChanged enforces on the schedule
        /// column.
        /// </summary>
        private const int SCHEDULE_COLUMN_MIN_WIDTH = 120;
        private const int ColumnsCount = 5;

        /// <summary>
        /// Completion target for the background fetch of all reports. It holds either a
        /// ReportWindow or a list callback, depending on which constructor is used. Only the
        /// callback form is created in this class, so repWin_ is null whenever an error is reported
        /// from here.
        /// </summary>
        private class AsyncCompletionEvenHandlers_
        {
            private ReportWindow repWin_;
            private ReportsWorldAllReportsEventHandler callback_;
            private IReportingErrorHandler errorHandler_;
            private System.Resources.ResourceManager resMng_;

            public AsyncCompletionEvenHandlers_(ReportWindow reportWin, System.Resources.ResourceManager resourceMng, IReportingErrorHandler errorHandler)
            {
                repWin_ = reportWin;
                errorHandler_ = errorHandler;
                resMng_ = resourceMng;
            }

            public AsyncCompletionEvenHandlers_(ReportsWorldAllReportsEventHandler callback, System.Resources.ResourceManager resourceMng, IReportingErrorHandler errorHandler)
            {
                callback_ = callback;
                errorHandler_ = errorHandler;
                resMng_ = resourceMng;
            }

            /// <summary>
            /// Hands the fetched array to the callback; a Result that is not a ProtectorReport[]
            /// reaches the callback as null through the as cast. Any exception the callback throws,
            /// including one caused by a null array, is caught and passed to the error handler with
            /// ReportingOperation.GetAll.
            /// </summary>
            public void AsyncGetAllReportsDone(IAsyncOperation asyncOp)
            {
                try
                {
                    if (callback_ != null)
                    {
                        callback_(asyncOp.Result as ProtectorReport[]);
                    }
                }
                catch (System.Exception ex)
                {
                    errorHandler_.ExceptionHandler(ex, repWin_, ReportingOperation.GetAll);
                }
            }

            private abstract class Strings
            {
                public const string ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessText = "ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessText";
                public const string ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessTitle = "ReportsWorld_AsyncCompletionEvenHandlers_ReportExportSuccessTitle";
            }
        }

        /// <summary>
        /// Settings bag that the constructor passes to ReportWindowsManager. Every property starts
        /// as null, and the constructor only checks that the Initializer object itself is not null.
        /// </summary>
        public class Initializer
        {
            public ILogin LoggedInUserName
            {
                get { return this.loggedInUserName_; }
                set { this.loggedInUserName_ = value; }
            }

            public string PleaseWaitUrl
            {
                get { return this.pleaseWaitUrl_; }
                set { this.pleaseWaitUrl_ = value; }
            }

            public ValidateArchivePath ValidatePath
            {
                get { return this.ValidatePath_; }
                set { this.ValidatePath_ = value; }
            }

            public OpenSelectObjectFormDelegate OpenSelectObjectFormHandler
            {
                get { return this.openSelectObjectFormHandler_; }
                set { this.openSelectObjectFormHandler_ = value; }
            }

            public ReceiveSendersListDelegate ReceiveSendersListHandler
            {
                get { return this.receiveSendersListHandler_; }
                set { this.receiveSendersListHandler_ = value; }
            }

            private ILogin loggedInUserName_;
            private string pleaseWaitUrl_;
            private ValidateArchivePath ValidatePath_;
            private OpenSelectObjectFormDelegate openSelectObjectFormHandler_;
            private ReceiveSendersListDelegate receiveSendersListHandler_;

            public Initializer()
            {
                this.loggedInUserName_ = null;
                this.pleaseWaitUrl_ = null;
                this.ValidatePath_ = null;
                this.openSelectObjectFormHandler_ = null;
                this.receiveSendersListHandler_ = null;
            }
        }
        #endregion

        #region Public Enums
        /// <summary>
        /// Names the kind of reporting call that failed when an IReportingErrorHandler is invoked;
        /// this world passes GetAll from its background listing, and its own ExceptionHandler does
        /// not read the value.
        /// </summary>
        public enum ReportingOperation
        {
            Generate,
            Export,
            GetAll
        }
        #endregion

        #region Private Enums and Delegates
        /// <summary>
        /// Column order of the grid: InitGrid_ adds columns in this order and the rest of the class
        /// addresses cells by the matching indices 0 to 4 (0 is the name, 4 the schedule), so
        /// reordering members means updating those indices.
        /// </summary>
        private enum GridColumns
        {
            Name,
            Description,
            Saved,
            LastSavedBy,
            ScheduleTime
        }

        /// <summary>
        /// Member names double as resource keys for the toolbar captions and tooltips set in
        /// SetToolItemsText_.
        /// </summary>
        private enum ToolbarTooltipsReportWindow
        {
            TI_New,
            TI_Open,
            TI_Delete,
            TI_Print,
            TI_Refresh,
            TI_Help,
            TI_Export
        }

        /// <summary>
        /// Lets EnableGrid_ call itself again on the UI thread through Control.Invoke.
        /// </summary>
        private delegate void InvokedEnableGridDelegate(bool isEnabled);
        public delegate string ReceiveSendersListDelegate();
        /// <summary>
        /// Receives the result of the background all-reports fetch; ShowNewReportDialog_ is the
        /// only handler this class supplies.
        /// </summary>
        private delegate void ReportsWorldAllReportsEventHandler(ProtectorReport[] reports);
        #endregion

        #region ContextMenu Items
        /// <summary>
        /// Member names are resource keys for the context menu captions built in
        /// CreateContextMenuItems_.
        /// </summary>
        private enum ContextMenuReport
        {
            Open,
            Delete,
            Export,
            Print,
            Rename
        }
        /// <summary>
        /// Created lazily by DisplayContextMenu_Report_ on the first right click on a cell and null
        /// until then, which is why EnableDisableToolItems_ checks it before touching the menu
        /// items.
        /// </summary>
        private QContextMenu contextMenu_Report_;

        private QMenuItem mi_Open_;
        private QMenuItem mi_Delete_;
        private QMenuItem mi_Export_;
        private QMenuItem mi_Print_;
        private QMenuItem mi_Rename_;
        #endregion

        #region Members
        private GridBagLayout gridBagLayout1;
        private System.Windows.Forms.Panel topPanel_;
        private Layout3DPanel toolBarPanel_;
        private GridControl grid_;
        private DataRow dataRowTemplate1;
        private ColumnManagerRow columnManagerRow1;
        private Syncfusion.Windows.Forms.Tools.BorderLayout topPanelLayoutManager_;
        private Syncfusion.Windows.Forms.Tools.BorderLayout eastPanelLayoutManager_;
        private SmartToolBar toolBar_;
        private Tool ti_New_;
        private Tool ti_Open_;
        private Tool ti_Delete_;
        private SeparatorTool separatorTool1;
        private SeparatorTool separatorTool4;
        private Tool ti_Refresh_;
        private Tool ti_Help_;
        private Tool ti_Export_;
        private Tool ti_Print_;
        private SeparatorTool separatorTool2;
        private System.ComponentModel.IContainer components;
        private Tool tool1;
        /// <summary>
        /// Modal dialog for starting a new report. It is created once in the constructor and
        /// reused, and its Reports list is replaced through the OpenNewReport fetch.
        /// </summary>
        private OpenNewReportForm newReportDlg_;
        /// <summary>
        /// Server reporting service resolved from the service registry under the name
        /// ReportsManager; it supplies report lists and carries out deletes and renames.
        /// </summary>
        private IReportingManager reportingManager_;
        /// <summary>
        /// Last fetched report list, or null after a failed fetch; grid rows are built from it and
        /// name lookups search it.
        /// </summary>
        private ProtectorReport[] reports_;
        private System.Resources.ResourceManager resourceManager_;
        /// <summary>
        /// Report that the toolbar and menu act on. It is set from a grid row by name, cleared on
        /// every grid mouse press, and null when nothing is chosen, which disables the tools that
        /// need a selection.
        /// </summary>
        private ProtectorReport selectedReport_;
        /// <summary>
        /// Owns the open report windows and handles open, export, schedule and rename notices; its
        /// events call RefreshGrid and BringConsoleToFront on this world.
        /// </summary>
        private ReportWindowsManager windowsMgr_;
        /// <summary>
        /// Fixed header row with instruction text, visible only when there are no reports to list.
        /// </summary>
        private TextRow instructionRow_;
        private Tracer tracer_;
        #endregion

        /// <summary>
        /// Identity of this world, returned by WorldID.
        /// </summary>
        private readonly object WORLD_ID = "Reports";

        #region Properties

        /// <summary>
        /// Returns the selected report
        /// </summary>
        public ProtectorReport SelectedReport
        {
            get { return selectedReport_; }
        }

        /// <summary>
        /// Sets/Gets the reports array.
        /// When set, refreshes the grid with the new reports array.
        /// </summary>
        public ProtectorReport[] Reports
        {
            get
            {
                return this.reports_;
            }
            set
            {
                // Setting this ends every refresh: rows are rebuilt, the selection is restored,
                // and the refresh tool and grid that RefreshGrid disabled are enabled again.
                this.reports_ = value;
                
                this.FillGrid_();

                // When rows exist, FillGrid_ has already pointed selectedReport_ at the first
                // sorted row; this clears other selections and selects the row whose name equals
                // it. After an empty list no row matches and nothing is selected.
                FocusSelectedRow_();
                ti_Refresh_.Enabled = true;
                EnableGrid_(true);
            }
        }

        /// <summary>
        /// Activation shows the world and Deactivate hides it again; RefreshGrid only rebuilds the
        /// grid while the world is visible.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            this.SelectWorld_();
        }

        public override void Deactivate()
        {
            base.Deactivate();
            this.DeSelectWorld_();
        }

        /// <summary>
        /// The world may close only when the windows manager closes all report windows; its boolean
        /// result is returned as is.
        /// </summary>
        public override bool CanClose
        {
            get
            {
                return windowsMgr_.CloseAllReports();
            }
        }
        #endregion


        #region Implementation methods

        public void DeSelectWorld_()
        {
            this.Visible = false;
        }

        public void SelectWorld_()
        {
            this.Visible = true;
        }

        /// <summary>
        /// The world is its own content control.
        /// </summary>
        public System.Windows.Forms.Control Content
        {
            get
            {
                return this;
            }
        }

        public object WorldID
        {
            get
            {
                return this.WORLD_ID;
            }
        }

        public System.Drawing.Size MinSize
        {
            get
            {
                return ControlUtils.WOLRD_DEFAULT_MIN_SIZE;
            }
        }
        #endregion

        #region Delegate that may be called from the command line
        /// <summary>
        /// Brings the console to the front
        /// </summary>
        public void BringConsoleToFront()
        {
            // Focuses and raises both this control and its top-level window; the windows manager
            // triggers this through its BringConsoleToFront event.
            this.Focus();
            this.BringToFront();
            this.TopLevelControl.Focus();
            this.TopLevelControl.BringToFront();
        }

        /// <summary>
        /// Refreshes the reports grid.
        /// </summary>
        [Feature("RefreshReportWorld")]
        public void RefreshGrid()
        {
            // The refresh tool and the grid stay disabled until the Reports setter enables them
            // again.
            ti_Refresh_.Enabled = false;
            EnableGrid_(false);
            // start refresh background worker.
            AsyncWorker worker = new AsyncWorker(this);
            // GetReportsMetadata_ runs on the worker and writes reports_ directly; the worker
            // passes no result back.
            worker.DoWork += new DoWorkEventHandler(RefreshGridWorker_DoWork_);
            worker.RunWorkerAsync();
            // Waits in this method while pumping pending window messages every 200 ms with
            // DoEvents, so the UI keeps painting while the fetch runs.
            while (worker.IsBusy)
            {
                System.Threading.Thread.Sleep(200);
                System.Windows.Forms.Application.DoEvents();
            }
            // if world is visible, update reports.
            if (Visible && !this.IsDisposed)
            {
                // Goes through the Reports setter, which rebuilds the grid and enables the
                // controls again. When the world is hidden or disposed, reports_ still holds the
                // new list, but the grid and the refresh tool stay disabled as set above.
                this.Reports = reports_;
            }
        }

        /// <summary>
        /// Prints the selected report
        /// </summary>
        [Feature("PrintReport")]
        public void PrintReport()
        {
            FirePrintReport_();
        }

        /// <summary>
        /// Exports the selected report
        /// </summary>
        [Feature("ExportReport")]
        public void ExportReport()
        {
            FireExportReport_();
        }

        /// <summary>
        /// schedules the selected report.
        /// </summary>
        public void ScheduleReport()
        {
            // Does nothing when no report is selected; otherwise the windows manager opens
            // scheduling for the selected report, owned by the parent form.
            if (selectedReport_ != null)
            {
                windowsMgr_.ScheduleReport(SelectedReport, this.ParentForm);
            }
        }

        /// <summary>
        /// Activates the active report
        /// </summary>
        [Feature("ActivateReportWorld")]
        public void ActivateReportWorld()
        {
            Activate();
        }

        /// <summary>
        /// Builds a SortedList of reports that have been viewed, keyed by LastViewed and ordered by
        /// DateTimeComparer; each value is a RecentlyViewedInformation with index 0. Reports whose
        /// LastViewed equals TimingUtils.DateTimeNullValue are skipped, and a null or empty server
        /// list yields an empty list with the default comparer. If the comparer treats two
        /// LastViewed values as equal, SortedList.Add throws ArgumentException for the duplicate
        /// key. The server is queried on the calling thread, independently of reports_.
        /// </summary>
        [Feature("GetRecentlyViewedReports")]
        public SortedList GetRecentlyViewedReports()
        {
            SortedList sortedList = new SortedList();

            ProtectorReport[] reports = reportingManager_.GetAllReports();
            if (reports != null && reports.Length > 0)
            {
                DateTimeComparer comparer = new DateTimeComparer();
                sortedList = new SortedList(comparer, reports.Length);

                foreach (ProtectorReport report in reports)
                {
                    if (!report.LastViewed.Equals(TimingUtils.DateTimeNullValue))
                    {
                        RecentlyViewedInformation information = new RecentlyViewedInformation(0, report.Name, report.LastViewed, report);
                        sortedList.Add(report.LastViewed, information);
                    }
                }
            }

            return sortedList;
        }

        /// <summary>
        /// Opens the given report through the windows manager, whatever the grid selection is.
        /// </summary>
        [Feature("RunReport")]
        public void RunReport(ProtectorReport report)
        {
            this.windowsMgr_.OpenReport(report);
        }

        [Feature("OpenNewReport")]
        public void OpenNewReport()
        {
            // Starts the background fetch whose callback, ShowNewReportDialog_, sets the dialog's
            // list to the built-in reports; this method then shows the dialog modally without
            // waiting for that fetch. Only an OK result opens the report chosen in the dialog.
            CreateAsyncGetAllOp_(new ReportsWorldAllReportsEventHandler(this.ShowNewReportDialog_));
            if (newReportDlg_.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.windowsMgr_.OpenReport(newReportDlg_.Report);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Shows the error of a report operation that ran in the background (the list of reports
        /// for a new report).
        /// </summary>
        public void ExceptionHandler(Exception ex, ReportWindow curretReport, ReportingOperation operation)
        {
            // Converts any exception to an SOperationAbortedException and shows it; the report
            // window and operation arguments do not change the message.
            ProcessException_(SOperationAbortedException.FromException(ex));
        }

        /// <summary>
        /// Both RBAC and plain insufficient-rights errors get the localized access-denied box;
        /// every other error falls back to the generic box, which includes the exception message.
        /// </summary>
        private void ProcessException_(SOperationAbortedException ex)
        {
            // handle an authorization exception
            if (ex.Error.Equals(Errors.RBAC_INSUFFICIENT_ACCESS_RIGHTS) || ex.Error.Equals(Errors.INSUFFICIENT_ACCESS_RIGHTS))
            {
                string msg = LocalizationUtils.GetString(this.resourceManager_, Strings.AccessDenied_Text);
                string title = LocalizationUtils.GetString(this.resourceManager_, Strings.AccessDenied_Title);
                MessageBoxUtils.ShowError(msg, title);
            }
            else
            {
                ShowErrorMessageBox_(ex);
            }
        }

        /// <summary>
        /// Runs on the AsyncWorker thread started by RefreshGrid.
        /// </summary>
        void RefreshGridWorker_DoWork_(object sender, DoWorkEventArgs e)
        {
            this.GetReportsMetadata_();
        }

        /// <summary>
        /// Forwards a rename to the windows manager; cell_EditLeft calls this only after the server
        /// rename returned without error.
        /// </summary>
        private void FireRenameReport_(object reportId, string newName)
        {
            windowsMgr_.RenameReport(reportId, newName);
        }

        /// <summary>
        /// Reports flagged IsAfterReset are opened after a warning and not printed from here; other
        /// reports are opened in a new window and printed once a window is returned. A null window
        /// means opening failed and its error has already been shown.
        /// </summary>
        private void FirePrintReport_()
        {
            // if this is the report after reset, warn the user and open it for him
            if (selectedReport_.IsAfterReset)
            {
                ShowInfoMessageBox_(Strings.ReportsWorld_RunningResetReportWarningText, Strings.ReportsWorld_RunningResetReportWarningTitle);
                OpenReportInNewWindow_(selectedReport_);
            }
            else
            {
                ReportWindow window = this.OpenReportInNewWindow_(selectedReport_);
                if (window != null)
                    window.PrintReport();
            }
        }

        private void FireExportReport_()
        {
            OnExportReport_(selectedReport_);
        }

        /// <summary>
        /// Same reset rule as printing: an after-reset report is opened with a warning but not
        /// exported.
        /// </summary>
        private void OnExportReport_(ProtectorReport report)
        {
            // if this is the report after reset, warn the user and open it for him
            if (report.IsAfterReset)
            {
                ShowInfoMessageBox_(Strings.ReportsWorld_RunningResetReportWarningText, Strings.ReportsWorld_RunningResetReportWarningTitle);
                this.OpenReportInNewWindow_(report);
            }
            else
            {
                ReportWindow window = this.OpenReportInNewWindow_(report);
                if (window == null)
                    return;

                // Waits until the new window has finished loading the report before exporting,
                // pumping messages every 200 ms so its loading can progress on this thread.
                while (window.IsNavigating)
                {
                    System.Threading.Thread.Sleep(200);
                    System.Windows.Forms.Application.DoEvents();
                }

                windowsMgr_.ExportReport(window);
            }
        }

        /// <summary>
        /// Opens the report
        /// </summary>
        private ReportWindow OpenReportInNewWindow_(ProtectorReport report)
        {
            try
            {
                return windowsMgr_.OpenReport(report);
            }
            catch (SOperationAbortedException ex)
            {
                // OPERATION_CANCELED is rethrown to the caller; any other abort is shown to the
                // user and becomes a null result, which callers check before using the window.
                if (ex.Error.Equals(Errors.OPERATION_CANCELED))
                {
                    throw;
                }
                this.ProcessException_(ex);
                return null;
            }
        }

        /// <summary>
        /// Deletes the report
        /// </summary>
        /// <param name="reportId">Report's ID</param>
        private void DeleteReport_(object reportId)
        {
            try
            {
                reportingManager_.DeleteReport(reportId, true, null);
            }
            catch (SOperationAbortedException ex)
            {
                // As in OpenReportInNewWindow_, cancellation is rethrown and other failures are
                // shown; after any other failure the caller still enables and refreshes the grid.
                if (ex.Error.Equals(Errors.OPERATION_CANCELED))
                {
                    throw;
                }
                this.ProcessException_(ex);
            }
        }

        /// <summary>
        /// Finds the report and sets them as current report.
        /// </summary>
        /// <param name="name"></param>
        private void SetCurrentReportByName_(string name)
        {
            // Cleared first so that a name missing from reports_ leaves no stale selection; the
            // first report whose name matches exactly, case included, wins.
            selectedReport_ = null;

            foreach (ProtectorReport report in this.reports_)
            {
                if (report.Name == name)
                {
                    selectedReport_ = report;
                    break;
                }
            }
        }

        private void SetSelectedReport_()
        {
            // gets only single rows selections
            if (grid_.SelectedRows.Count != 1)
            {
                return;
            }

            DataRow row = grid_.SelectedRows[0] as DataRow;
            // The report is looked up by the name shown in column 0, not by ID.
            this.SetCurrentReportByName_(row.Cells[0].Value as string);
        }

        private void CreateContextMenuItems_()
        {
            mi_Open_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, ContextMenuReport.Open.ToString()));
            mi_Delete_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, ContextMenuReport.Delete.ToString()));
            mi_Print_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, ContextMenuReport.Print.ToString()));

            // The Export caption gets the localized Dots string appended; the other captions use
            // their resource text alone.
            string dots = LocalizationUtils.GetString(this.resourceManager_, Strings.Dots);
            mi_Export_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, ContextMenuReport.Export.ToString()) + dots);

            mi_Rename_ = new QMenuItem(LocalizationUtils.GetString(resourceManager_, ContextMenuReport.Rename.ToString()));
        }

        /// <summary>
        /// Menu order: Open, separator, Delete, Rename, separator, Export, Print.
        /// </summary>
        private void AddContextMenuItems_()
        {
            contextMenu_Report_.MenuItems.Add(mi_Open_);
            QMenuItem separator = CreateMenuSeparator_();
            contextMenu_Report_.MenuItems.Add(separator);
            contextMenu_Report_.MenuItems.Add(mi_Delete_);
            contextMenu_Report_.MenuItems.Add(mi_Rename_);
            QMenuItem separator2 = CreateMenuSeparator_();
            contextMenu_Report_.MenuItems.Add(separator2);
            contextMenu_Report_.MenuItems.Add(mi_Export_);
            contextMenu_Report_.MenuItems.Add(mi_Print_);
        }

        private QMenuItem CreateMenuSeparator_()
        {
            QMenuItem separator = new QMenuItem();
            // A disabled separator item cannot be activated, so MenuItemActivated_ never receives
            // it.
            separator.Enabled = false;
            separator.IsSeparator = true;
            return separator;
        }

        /// <summary>
        /// Dispatches by item identity to the same handlers the toolbar and keyboard use; Open,
        /// Delete and Rename are called with null sender and args, which those handlers do not
        /// read.
        /// </summary>
        private void MenuItemActivated_(object sender, QMenuEventArgs e)
        {
            if (e.MenuItem == mi_Open_)
            {
                Event_Open_(null, null);
            }
            else if (e.MenuItem == mi_Delete_)
            {
                this.Event_Delete_(null, null);
            }
            else if (e.MenuItem == mi_Rename_)
            {
                this.Event_Rename_(null, null);
            }
            else if (e.MenuItem == mi_Export_)
            {
                FireExportReport_();
            }
            else if (e.MenuItem == mi_Print_)
            {
                FirePrintReport_();
            }
        }

        private void DisplayContextMenu_Report_(Point position)
        {
            // create & populate context menu
            if (contextMenu_Report_ == null)
            {
                // Built only once: the wrapper gets the components container, and the activation
                // handler is attached only here, so later right clicks reuse the same menu and
                // handler.
                contextMenu_Report_ = new QContextMenuWrapper(this.components);
                CreateContextMenuItems_();
                AddContextMenuItems_();
                contextMenu_Report_.MenuItemActivated += new QMenuEventHandler(MenuItemActivated_);
            }
            // Updates the items for the current selection before every display, because the
            // selection may have changed since the menu was last shown.
            this.EnableDisableToolItems_();
            contextMenu_Report_.ShowMenu(position);
        }


        /// <summary>
        /// Sets toolbar items properties.
        /// </summary>
        private void SetToolbarProperties_()
        {
            this.SetToolItemsText_();
            this.EnableDisableToolItems_();
        }

        /// <summary>
        /// Sets tools localized texts
        /// </summary>
        private void SetToolItemsText_()
        {
            // Each tool's caption reuses its localized tooltip; Help only gets a tooltip.
            ti_New_.ToolTipText = LocalizationUtils.GetString(resourceManager_, ToolbarTooltipsReportWindow.TI_New.ToString());
            ti_New_.Text = ti_New_.ToolTipText;

            ti_Open_.ToolTipText = LocalizationUtils.GetString(resourceManager_, ToolbarTooltipsReportWindow.TI_Open.ToString());
            ti_Open_.Text = ti_Open_.ToolTipText;

            ti_Delete_.ToolTipText = LocalizationUtils.GetString(resourceManager_, ToolbarTooltipsReportWindow.TI_Delete.ToString());
            ti_Delete_.Text = ti_Delete_.ToolTipText;

            ti_Export_.ToolTipText = LocalizationUtils.GetString(resourceManager_, ToolbarTooltipsReportWindow.TI_Export.ToString());
            ti_Export_.Text = ti_Export_.ToolTipText;

            ti_Print_.ToolTipText = LocalizationUtils.GetString(resourceManager_, ToolbarTooltipsReportWindow.TI_Print.ToString());
            ti_Print_.Text = ti_Print_.ToolTipText;

            ti_Refresh_.ToolTipText = LocalizationUtils.GetString(resourceManager_, ToolbarTooltipsReportWindow.TI_Refresh.ToString());
            ti_Refresh_.Text = ti_Refresh_.ToolTipText;

            ti_Help_.ToolTipText = LocalizationUtils.GetString(this.resourceManager_, ToolbarTooltipsReportWindow.TI_Help.ToString());

            EnableDisableToolItems_();
        }

        /// <summary>
        /// Enables/disables toolbar items.
        /// </summary>
        private void EnableToolItems_(bool isEnabled)
        {
            // Blanket switch used around opening a report; unlike EnableDisableToolItems_, it
            // ignores the selection and mutability.
            ti_Delete_.Enabled = isEnabled;
            ti_Export_.Enabled = isEnabled;
            ti_Help_.Enabled = isEnabled;
            ti_New_.Enabled = isEnabled;
            ti_Open_.Enabled = isEnabled;
            ti_Print_.Enabled = isEnabled;
            ti_Refresh_.Enabled = isEnabled;
        }

        private void EnableContextMenuItems_(bool isEnabled)
        {
            mi_Open_.Enabled = isEnabled;
            mi_Delete_.Enabled = isEnabled;
            mi_Rename_.Enabled = isEnabled;
            mi_Export_.Enabled = isEnabled;
            mi_Print_.Enabled = isEnabled;
        }

        /// <summary>
        /// Enables/Disables tools according to whether there is an
        /// item selection & if this report is modifiable.
        /// </summary>
        private void EnableDisableToolItems_()
        {
            // With no selection or no data rows, the selection-based tools and every context menu
            // item are disabled. New, Refresh and Help are never changed here.
            if (selectedReport_ == null ||
                grid_.DataRows.Count < 1)
            {
                // disable tools if there is no selected report or
                // the grid is empty.
                ti_Open_.Enabled = false;
                ti_Delete_.Enabled = false;
                ti_Export_.Enabled = false;
                ti_Print_.Enabled = false;
                if (contextMenu_Report_ != null)
                {
                    this.EnableContextMenuItems_(false);
                }
            }
            else
            {
                // IsMutable separates user reports from built-in ones: only user reports can be
                // deleted or renamed, while any selected report may be opened, exported or
                // printed.
                bool isUserReport = selectedReport_.IsMutable;
                ti_Open_.Enabled = true;
                ti_Delete_.Enabled = isUserReport;
                ti_Export_.Enabled = true;
                ti_Print_.Enabled = true;

                if (contextMenu_Report_ != null)
                {
                    this.EnableContextMenuItems_(true);
                    mi_Delete_.Enabled = isUserReport;
                    mi_Rename_.Enabled = isUserReport;
                }
            }
        }

        /// <summary>
        /// Sets Item's text according to localized resources.
        /// </summary>
        /// <param name="toolItem">Item to set text</param>
        /// <param name="key">Localized key</param>
        private void SetToolItemText_(Tool toolItem, string key)
        {
            string text = LocalizationUtils.GetString(this.resourceManager_, key);
            toolItem.ToolTipText = text;
        }

        /// <summary>
        /// Inits reports grid.
        /// </summary>
        private void InitGrid_()
        {
            // Sets up the five columns in GridColumns order with localized headers and sorts by
            // name ascending. It also adds the instruction row to the header rows and wires the
            // mouse, sort and selection events. instructionRow_ must already exist, which is why
            // the constructor calls SelLocalizedText_ first.
            ControlUtils.SetGridStyle(grid_);
            grid_.AllowCellNavigation = true;

            AddColumnToGrid_(GridColumns.Name.ToString(), typeof(string));
            AddColumnToGrid_(GridColumns.Description.ToString(), typeof(string));
            AddColumnToGrid_(GridColumns.Saved.ToString(), typeof(string));
            AddColumnToGrid_(GridColumns.LastSavedBy.ToString(), typeof(string));
            // The schedule column holds ScheduleGridInfo objects, not strings, and
            // AddNewRowToGrid_ gives its cells custom viewer and editor controls.
            AddColumnToGrid_(GridColumns.ScheduleTime.ToString(), typeof(ScheduleGridInfo));

            this.grid_.Columns[0].SortDirection = SortDirection.Ascending;
            // After each sort, the selection is moved back to the row of selectedReport_.
            this.grid_.Sorted += new EventHandler(this.grid_Sorted_);

            grid_.Font = LocalizationUtils.NormalFont;
            instructionRow_.Font = grid_.Font;
            // Added after the column manager row that InitializeComponent placed, so it comes
            // after the column headers among the fixed header rows.
            grid_.FixedHeaderRows.Add(instructionRow_);
            // Passes grid_ as the sender because ResizeGridColumns_ casts its sender to
            // GridControl.
            ResizeGridColumns_(grid_, null);

            this.grid_.MouseDown += new MouseEventHandler(this.Grid_MouseDown_);
            // Single-click editing only applies to writable cells; every cell except the schedule
            // column is read-only, so a single click opens the schedule cell's editor with its
            // button.
            this.grid_.SingleClickEdit = true;

            this.grid_.SelectedRowsChanged += new EventHandler(this.grid_SelectedRowsChanged_);
            this.grid_.SelectionMode = SelectionMode.One;
        }

        private void AddColumnToGrid_(string key, System.Type type)
        {
            string text = LocalizationUtils.GetString(this.resourceManager_, GRID_COLUMN + key);
            Column col = new Column(text, type);
            grid_.Columns.Add(col);
        }

        /// <summary>
        /// Shows an error message box.
        /// </summary>
        /// <param name="ex">The exception whose message is shown</param>
        private void ShowErrorMessageBox_(SOperationAbortedException ex)
        {
            // The Reports_UnknownError resource text is fetched with the exception message as an
            // extra argument, so the message shows inside the localized text.
            string text = LocalizationUtils.GetString(this.resourceManager_, Strings.Reports_UnknownError, ex.Message);
            string title = LocalizationUtils.GetString(resourceManager_, Strings.Reports_UnknownErrorTitle);
            MessageBoxUtils.ShowError(text, title);
        }

        private void ShowErrorMessageBox_(string text, string titleKey)
        {
            string title = LocalizationUtils.GetString(this.resourceManager_, titleKey);
            MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void ShowInfoMessageBox_(string textKey, string titleKey)
        {
            string text = LocalizationUtils.GetString(resourceManager_, textKey);
            string title = LocalizationUtils.GetString(this.resourceManager_, titleKey);
            MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Gets reports metadata from the server.
        /// </summary>
        private void GetReportsMetadata_()
        {
            // Runs on the refresh worker. Cancellation is rethrown; any other abort is shown and
            // leaves reports_ null, which FillGrid_ turns into an empty grid with the instruction
            // row.
            try
            {
                reports_ = reportingManager_.GetAllReports();
            }
            catch (SOperationAbortedException ex)
            {
                if (ex.Error.Equals(Errors.OPERATION_CANCELED))
                {
                    throw;
                }
                this.ShowErrorMessageBox_(ex);
                reports_ = null;
            }
        }

        /// <summary>
        /// Fills the report from the report collection.
        /// </summary>
        private void FillGrid_()
        {
            // clear grid.
            grid_.DataRows.Clear();
            
            // if no collection exits, show the instructions row.
            if (reports_ == null
                || reports_.Length == 0)
            {
                // With no reports, the method returns here, leaving selectedReport_ and the tool
                // states as they were.
                instructionRow_.Visible = true;
                return;
            }
            else
            {
                instructionRow_.Visible = false;
            }

            ReportSchedule schedule = null;

            foreach (ProtectorReport report in reports_)
            {
                // Empty Saved text marks a report never saved, whose LastSaved equals the null
                // value; otherwise the stored time is shown in local time with the default format.
                string lastSaved = string.Empty;
                if (report.LastSaved != TimingUtils.DateTimeNullValue)
                {
                    lastSaved = report.LastSaved.ToLocalTime().ToString();
                }
                // Parsed for each report from report.Schedule; a null result is treated by
                // AddNewRowToGrid_ as unscheduled.
                schedule = ReportSchedule.GetSchedule(report.Schedule);
                AddNewRowToGrid_(report, lastSaved, schedule);
            }

            // selects the first row in sort order.
            if (grid_.DataRows.Count > 0)
            {
                // Uses the sorted view so the first row is the first by name rather than the first
                // added; selectedReport_ is then set from that row's name.
                DataRow row = grid_.GetSortedDataRows(true)[0];
                row.IsSelected = true;
                this.SetCurrentReportByName_((string) row.Cells[0].Value);
            }

            EnableDisableToolItems_();
        }

        /// <summary>
        /// Adds a new row to the reports grid.
        /// </summary>
        private void AddNewRowToGrid_(ProtectorReport report, string reportLastSaved, ReportSchedule reportSchedule)
        {
            // Every cell is filled between BeginEdit and EndEdit. Column 0 carries the report ID
            // in its Tag, which renaming and GetRowByTag_ rely on, and it stays read-only except
            // during an explicit rename.
            DataRow row = grid_.DataRows.AddNew();
            row.BeginEdit();
            row.Cells[0].Value = report.Name;
            row.Cells[0].ReadOnly = true;
            row.Cells[0].WordWrap = false;
            row.Cells[0].Tag = report.ID;
            // EditLeft sends a committed rename to the server; LeavingEdit cancels edits that left
            // the name unchanged.
            row.Cells[0].EditLeft += new EditLeftEventHandler(this.cell_EditLeft);
            row.Cells[0].LeavingEdit += new LeavingEditEventHandler(this.cell_LeavingEdit);

            row.Cells[1].Value = report.Description;
            row.Cells[1].ReadOnly = true;

            row.Cells[2].Value = reportLastSaved;
            row.Cells[2].ReadOnly = true;

            row.Cells[3].Value = report.LastSavedBy;
            row.Cells[3].ReadOnly = true;

            ScheduleGridInfo scheduleInfo = null;
            // A missing or deactivated schedule shows as NotSchedualed with interval -1; otherwise
            // the schedule's time unit and its interval cast to int are shown.
            if ((reportSchedule == null) || (!reportSchedule.ScheduleActivated))
            {
                // no schedule
                scheduleInfo = new ScheduleGridInfo(ScheduledReportsTimeUnits.NotSchedualed, -1);
            }
            else
            {
                scheduleInfo = new ScheduleGridInfo(reportSchedule.TimeUnit, (int)reportSchedule.TimeInterval);
            }

            // Every cell selects its row on click and opens the report on double click.
            foreach (DataCell cell in row.Cells)
            {
                cell.Click += new EventHandler(this.RowReports_MouseDown_);
                cell.DoubleClick += new EventHandler(this.Event_Open_);
            }            

            row.Cells[4].Value = scheduleInfo;

            /* Schedule info */
            row.Cells[4].ReadOnly = false;
            // Two LabeledButton controls are built from the same schedule info. label becomes the
            // cell editor and is the only one wired to Clicked; bLabel is the viewer used outside
            // edit mode. Both show the schedule button only for user reports and receive report.ID
            // as their last constructor argument, which lblBtn_Clicked matches through
            // GetRowByTag_.
            LabeledButton label = new LabeledButton(scheduleInfo, resourceManager_, Strings.ScheduleSummaryString, Strings.ScheduleSettingsButtonText, report.ID);
            // schedule button is only availble for user reports.
            label.ShowButton = report.IsMutable;
            LabeledButton bLabel = new LabeledButton(scheduleInfo, resourceManager_, Strings.ScheduleSummaryString, Strings.ScheduleSettingsButtonText, report.ID);
            // schedule button is only availble for user reports.
            bLabel.ShowButton = report.IsMutable;
            label.Clicked += new LabeledButton.ButtonClicked(this.lblBtn_Clicked);
            CellEditorManager manager = new CellEditorManager(label, "Info", true, true);
            CellViewerManager viewerManager = new CellViewerManager(bLabel, "Info");
            // These size callbacks keep the embedded controls 19 pixels tall whatever the row
            // height.
            manager.QueryEditorBounds += new Xceed.Grid.Editors.QueryEditorBoundsEventHandler(this.lblBtnEditor_QueryEditorBounds);
            manager.QueryFittedHeight += new Xceed.Grid.Editors.QueryEditorFittedHeightEventHandler(this.lblBtnEditor_QueryFittedHeight);
            viewerManager.QueryControlBounds += new QueryViewerControlBoundsEventHandler(this.lblBtnViewer_QueryControlBounds);
            viewerManager.QueryFittedHeight += new QueryViewerFittedHeightEventHandler(this.lblBtnViewer_QueryFittedHeight);
            row.Cells[4].CellEditorManager = manager;
            row.Cells[4].CellViewerManager = viewerManager;

            // Enter, Delete and F2 on the row map to open, delete and rename.
            row.KeyDown += new KeyEventHandler(this.RowReports_KeyDown_);
            row.EndEdit();
        }

        /// <summary>
        /// Grid cell leaving edit with no change in value
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cell_LeavingEdit(object sender, LeavingEditEventArgs e)
        {
            // Handle the LeavingEdit event of the name column cells, this will happen only for user reports since this is the only
            // ones opened for editing. If the user does not commit it will cause the old name to appear, If he does commit the 
            // LeavingEdit event will be raised before cell_EditLeft below and we will simply accept that valid rename and
            // handle it in cell_EditLeft event. Because we change(in cell_EditLeft) the cell value to be the old name ourself,
            // we should look for a "NewValue" in the event argument (the "true" new name) to check if the user changed the
            // editing of the report name.
            Cell cell = (Cell)sender;
            if (cell.Value.Equals(e.NewValue))
            {
                //the user did not make any changes
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Renames the report.
        /// </summary>
        /// <param name="reportId"></param>
        private void RenameReport_(object reportId, string newName, bool force)
        {
            reportingManager_.RenameReport(reportId, newName, force, null);
        }

        /// <summary>
        /// Called whenever grid's report name cell ends editing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cell_EditLeft(object sender, EditLeftEventArgs e)
        {
            // Runs when the name cell leaves edit; nothing happens if the edit was not committed.
            // The fallback name is the selected report's current name, and the finally block
            // always writes back whichever name applies, so a refused rename restores the old
            // text.
            Cell cell = (Cell) sender;
            string name = selectedReport_.Name;

            if (e.Commited)
            {
                try
                {
                    // update report name.
                    try
                    {
                        // First attempt is made without force; name conflicts come back as
                        // SOperationAbortedException error codes, handled below.
                        RenameReport_(cell.Tag, cell.Value as string, false);
                        FireRenameReport_(cell.Tag, cell.Value as string);
                        // sets the correct name if renaming succeeded
                        // for sorting
                        name = cell.Value as string;
                        // Updates the matching entry in reports_ so later name-based lookups find
                        // the report under its new name; the entry is matched by ID against the
                        // cell's Tag.
                        foreach (ProtectorReport report in this.reports_)
                        {
                            if (report.ID == cell.Tag)
                            {
                                report.Name = name;
                                break;
                            }
                        }
                    }
                    catch (SOperationAbortedException ex)
                    {
                        switch (ex.Error)
                        {
                            // A duplicate name is rejected with an information box and a vanished
                            // report with an error. An existing name offers to overwrite it, and
                            // missing rights or a built-in report are refused. Any other error
                            // code shows nothing and the old name is restored.
                            case Errors.RENAME_REPORT_DUPLICATED_NAME:
                                MessageBoxUtils.ShowInformation(
                                    LocalizationUtils.GetString(this.resourceManager_, Strings.InvalidReportNameSelectedText),
                                    LocalizationUtils.GetString(this.resourceManager_, Strings.InvalidReportNameSelectedTitle));
                                break;
                            case Errors.RENAME_REPORT_NONEXIST:
                                MessageBoxUtils.ShowError(
                                    LocalizationUtils.GetString(this.resourceManager_, Strings.ReportNoLongerExistsText),
                                    LocalizationUtils.GetString(this.resourceManager_, Strings.ReportNoLongerExistsTitle));
                                break;

                            case Errors.RENAME_REPORT_ALREADY_EXIST:
                                DialogResult res =
                                    MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString(this.resourceManager_, Strings.OverwriteReportNameQuestionText),
                                                                     LocalizationUtils.GetString(this.resourceManager_, Strings.OverwriteReportNameQuestionTitle));
                                if (res == DialogResult.Yes)
                                {
                                    // overwrite report name.
                                    try
                                    {
                                        // Retried with force after the user agrees to overwrite.
                                        RenameReport_(cell.Tag, cell.Value as string, true);
                                        FireRenameReport_(cell.Tag, cell.Value as string);
                                        name = cell.Value as string;
                                        // remove the overwritten row.
                                        string lowerName = name.ToLower();
                                        foreach (DataRow row in grid_.DataRows)
                                        {
                                            string rowName = row.Cells[0].Value.ToString().ToLower();
                                            if (rowName == lowerName && row.Cells[0] != cell)
                                            {
                                                grid_.DataRows.Remove(row);
                                                break;
                                            }
                                        }
                                    }
                                    catch (SOperationAbortedException excep)
                                    {
                                        // If the forced rename fails, its message is shown under
                                        // the built-in rename title and the old name stays.
                                        MessageBoxUtils.ShowWarning(excep.Message, LocalizationUtils.GetString(resourceManager_, Strings.CannotRenameBuiltInReportTitle));
                                    }
                                }
                                break;
                            case Errors.RBAC_INSUFFICIENT_ACCESS_RIGHTS:
                            case Errors.INSUFFICIENT_ACCESS_RIGHTS:
                                MessageBoxUtils.ShowError(
                                    LocalizationUtils.GetString(this.resourceManager_, Strings.NoRightsToModifyReportText),
                                    LocalizationUtils.GetString(this.resourceManager_, Strings.NoRightsToModifyReportTitle));
                                break;
                            case Errors.RENAME_REPORT_BUILTIN_REPORT:
                                MessageBoxUtils.ShowError(
                                    LocalizationUtils.GetString(this.resourceManager_, Strings.CannotRenameBuiltInReportText),
                                    LocalizationUtils.GetString(this.resourceManager_, Strings.CannotRenameBuiltInReportTitle));
                                break;
                        }
                    }                
                }
                finally
                {
                    // Always show the resulting name
                    cell.Value = name;                
                }
            }

        }

        private void lblBtnViewer_QueryFittedHeight(object sender, QueryViewerFittedHeightEventArgs e)
        {
            // The schedule viewer's fitted height is fixed at 19 pixels.
            e.FittedHeight = 19;
        }

        private void lblBtnViewer_QueryControlBounds(object sender, QueryViewerControlBoundsEventArgs e)
        {
            Row parentRow = e.Cell.ParentRow;
            Column parentCol = e.Cell.ParentColumn;
            Rectangle bounds = e.Bounds;

            // Any row height other than 19 gives the embedded viewer bounds 19 pixels high,
            // keeping the offered position and width; at exactly 19 the offered bounds pass
            // through unchanged. Example: a 25-pixel row gets a 19-pixel control at the offered
            // top.
            if (parentRow.Height > 19)
            {
                bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, 19);
            }
            else if (parentRow.Height < 19)
            {
                bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, 19);
            }
            e.Bounds = bounds;
        }

        private void lblBtnEditor_QueryFittedHeight(object sender, QueryEditorFittedHeightEventArgs e)
        {
            e.FittedHeight = 19;
        }

        private void lblBtnEditor_QueryEditorBounds(object sender, QueryEditorBoundsEventArgs e)
        {

            Row parentRow = e.Cell.ParentRow;
            Column parentCol = e.Cell.ParentColumn;
            Rectangle bounds = e.Bounds;

            // Same 19-pixel rule as the viewer bounds, applied to the editor.
            if (parentRow.Height > 19)
            {
                bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, 19);
            }
            else if (parentRow.Height < 19)
            {
                bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, 19);
            }
            e.Bounds = bounds;
        }

        /// <summary>
        /// Focuses on currently selected report
        /// </summary>
        private void FocusSelectedRow_()
        {
            // Without a current report the selection is left alone. Otherwise every selection is
            // cleared and the first row whose name equals selectedReport_.Name is selected.
            if (selectedReport_ != null)
            {
                RemoveSelectionFromAllRows_();
                foreach (DataRow dataRow in grid_.DataRows)
                {
                    if (dataRow.Cells[0].Value.Equals(selectedReport_.Name))
                    {
                        dataRow.IsSelected = true;
                        break;
                    }
                }
            }
        }

        private void RowReports_KeyDown_(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Enter:
                    this.Event_Open_();
                    break;
                case Keys.Delete:
                    this.Event_Delete_(null, null);
                    break;
                case Keys.F2:
                    // F2 acts only for user reports. The name cell is made writable just long
                    // enough to enter edit and is read-only again right after, so a click alone
                    // never opens the name for editing.
                    DataRow row = (DataRow)sender;
                    Cell cell = row.Cells[0];
                    if (this.selectedReport_ != null && this.selectedReport_.IsMutable)
                    {
                        cell.ReadOnly = false;
                        cell.EnterEdit();
                        cell.ReadOnly = true;
                    }
                    break;
            }
        }

        private void RowReports_MouseDown_(object sender, EventArgs e)
        {
            // Handles a cell Click; the args are cast to MouseEventArgs to read the button and
            // position. Rows with no string name in column 0 are ignored.
            MouseEventArgs me = (MouseEventArgs)e;
            DataCell clickedCell = (DataCell)sender;
            CellRow row = clickedCell.ParentRow;
            string reportName = row.Cells[0].Value as string;
            
            if (reportName == null)
            {
                return;
            }

            // Sets the row selection directly, and selectedReport_ then follows the clicked row's
            // name.
            RemoveSelectionFromAllRows_();
            row.IsSelected = true;
            this.SetCurrentReportByName_(reportName);
            if (me.Button == MouseButtons.Right)
            {
                // The click position is relative to the cell, so it is converted to screen
                // coordinates for the menu.
                Point point = clickedCell.PointToScreen(new Point(me.X, me.Y));
                DisplayContextMenu_Report_(point);
            }
            else
            {
                EnableDisableToolItems_();
            }
        }

        /// <summary>
        /// Called when sorting is finished for the grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_Sorted_(object sender, EventArgs e)
        {
            this.FocusSelectedRow_();
        }

        private void grid_SelectedRowsChanged_(object sender, EventArgs e)
        {
            // sets the selected report.
            SetSelectedReport_();

            EnableDisableToolItems_();
        }

        private void Grid_MouseDown_(object sender, MouseEventArgs e)
        {
            // Any press on the grid first drops the current report; a report is selected again
            // through a cell's Click handler, RowReports_MouseDown_.
            selectedReport_ = null;

            // right click
            if (e.Button == MouseButtons.Right)
            {
                // A right click only clears the row selection; tool states are updated by
                // DisplayContextMenu_Report_ when a cell shows the menu.
                RemoveSelectionFromAllRows_();
            }
            // left click
            else if (e.Button == MouseButtons.Left)
            {
                RemoveSelectionFromAllRows_();
                EnableDisableToolItems_();
            }
        }

        /// <summary>
        /// Handles the schedule button inside a row's schedule cell; tag is the report ID given to
        /// the LabeledButton. The row's name selects the report, and scheduling opens only if a
        /// report is found.
        /// </summary>
        private void lblBtn_Clicked(object tag)
        {
            DataRow row = this.GetRowByTag_(tag);

            // don't do anything if a row cannot be found.
            if (row == null)
            {
                return;
            }

            SetCurrentReportByName_(row.Cells[0].Value as string);
            if (selectedReport_ != null)
            {
                this.windowsMgr_.ScheduleReport(selectedReport_, this.ParentForm);
            }
        }

        private void RemoveSelectionFromAllRows_()
        {
            // Copied so the loop does not enumerate SelectedRows while clearing IsSelected changes
            // it.
            IList selectedRows = new ArrayList(grid_.SelectedRows);
            foreach (DataRow row in selectedRows)
            {
                row.IsSelected = false;
            }
        }

        private DataRow GetRowByTag_(object tag)
        {
            foreach (DataRow row in grid_.DataRows)
            {
                // this is a guid, so simply comparing
                // objects doesn't work. comparing byte array also doen't work.
                // comparing the string, though ineffective 
                // does work.
                if ((row.Cells[0].Tag).ToString() == tag.ToString())
                {
                    return row;
                }
            }
            return null;
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReportsWorld));
            this.gridBagLayout1 = new GridBagLayout(this.components);
            this.topPanel_ = new System.Windows.Forms.Panel();
            this.toolBarPanel_ = new Layout3DPanel();
            this.toolBar_ = new SmartToolBar(this.components);
            this.ti_New_ = new Tool();
            this.ti_Open_ = new Tool();
            this.ti_Delete_ = new Tool();
            this.separatorTool1 = new SeparatorTool();
            this.ti_Export_ = new Tool();
            this.ti_Print_ = new Tool();
            this.separatorTool4 = new SeparatorTool();
            this.ti_Refresh_ = new Tool();
            this.separatorTool2 = new SeparatorTool();
            this.ti_Help_ = new Tool();
            this.grid_ = new GridControl();
            this.dataRowTemplate1 = new DataRow();
            this.columnManagerRow1 = new ColumnManagerRow();
            this.tool1 = new Tool(0);
            this.topPanelLayoutManager_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.eastPanelLayoutManager_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            ((ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.topPanel_.SuspendLayout();
            ((ISupportInitialize)(this.toolBar_)).BeginInit();
            ((ISupportInitialize)(this.grid_)).BeginInit();
            ((ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            ((ISupportInitialize)(this.topPanelLayoutManager_)).BeginInit();
            ((ISupportInitialize)(this.eastPanelLayoutManager_)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this;
            this.gridBagLayout1.SetConstraints(this.topPanel_, new GridBagConstraints(0, 0, 1, 1, 1d, 0d, AnchorTypes.North, FillType.Horizontal, new Insets(0, 0, 0, 0), 0, 0, false));
            this.topPanel_.Controls.Add(this.toolBarPanel_);
            this.topPanel_.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayout1.SetMinimumSize(this.topPanel_, new System.Drawing.Size(200, 28));
            this.topPanel_.Name = "_topPanel";
            this.gridBagLayout1.SetPreferredSize(this.topPanel_, new System.Drawing.Size(200, 28));
            this.topPanel_.Size = new System.Drawing.Size(624, 28);
            this.topPanel_.TabIndex = 5;
            // 
            // toolBarPanel_
            // 
            this.toolBarPanel_.BottomLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.toolBarPanel_.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBarPanel_.Location = new System.Drawing.Point(0, 0);
            this.toolBarPanel_.MainControl = this.toolBar_;
            this.toolBarPanel_.Name = "_toolBarPanel";
            this.topPanelLayoutManager_.SetPosition(this.toolBarPanel_, BorderPosition.Center);
            this.toolBarPanel_.Size = new System.Drawing.Size(624, 28);
            this.toolBarPanel_.TabIndex = 3;
            this.toolBarPanel_.TopLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            // 
            // toolBar_
            // 
            this.toolBar_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.toolBar_.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBar_.Items.AddRange(new SmartItem[] {
																												this.ti_New_,
																												this.ti_Open_,
																												this.ti_Delete_,
																												this.separatorTool1,
																												this.ti_Export_,
																												this.ti_Print_,
																												this.separatorTool4,
																												this.ti_Refresh_,
																												this.separatorTool2,
																												this.ti_Help_});
            this.toolBar_.Location = new System.Drawing.Point(0, 0);
            this.toolBar_.Name = "_toolBar";
            this.toolBar_.Size = new System.Drawing.Size(624, 26);
            this.toolBar_.TabIndex = 5;
            this.toolBar_.Text = "_toolBar";
            // 
            // ti_New_
            // 
            this.ti_New_.Image = ((System.Drawing.Image)(resources.GetObject("_ti_New.Image")));
            this.ti_New_.Name = "_ti_New";
            this.ti_New_.Click += new SmartItemClickEventHandler(this.Event_NewReport_);
            // 
            // ti_Open_
            // 
            this.ti_Open_.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Open.Image")));
            this.ti_Open_.Name = "_ti_Open";
            this.ti_Open_.Click += new SmartItemClickEventHandler(this.Event_Open_);
            // 
            // ti_Delete_
            // 
            this.ti_Delete_.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Delete.Image")));
            this.ti_Delete_.Name = "_ti_Delete";
            this.ti_Delete_.Click += new SmartItemClickEventHandler(this.Event_Delete_);
            // 
            // separatorTool1
            // 
            this.separatorTool1.Name = "separatorTool1";
            // 
            // ti_Export_
            // 
            this.ti_Export_.AccessibleName = "";
            this.ti_Export_.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Export.Image")));
            this.ti_Export_.Name = "_ti_Export";
            this.ti_Export_.Click += new SmartItemClickEventHandler(this.Event_Export_);
            // 
            // ti_Print_
            // 
            this.ti_Print_.AccessibleName = "";
            this.ti_Print_.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Print.Image")));
            this.ti_Print_.Name = "_ti_Print";
            this.ti_Print_.Click += new SmartItemClickEventHandler(this.Event_Print_);
            // 
            // separatorTool4
            // 
            this.separatorTool4.Name = "separatorTool4";
            // 
            // ti_Refresh_
            // 
            this.ti_Refresh_.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Refresh.Image")));
            this.ti_Refresh_.Name = "_ti_Refresh";
            this.ti_Refresh_.Click += new SmartItemClickEventHandler(Event_Refresh_);
            // 
            // separatorTool2
            // 
            this.separatorTool2.Cursor = System.Windows.Forms.Cursors.Default;
            this.separatorTool2.Name = "separatorTool2";
            // 
            // ti_Help_
            // 
            this.ti_Help_.Image = ((System.Drawing.Image)(resources.GetObject("_ti_Help.Image")));
            this.ti_Help_.Name = "_ti_Help";
            this.ti_Help_.Click += new SmartItemClickEventHandler(this.Event_Help_);
            // 
            // grid_
            // 
            this.gridBagLayout1.SetConstraints(this.grid_, new GridBagConstraints(0, 1, 1, 1, 1d, 1d, AnchorTypes.Center, FillType.Both, new Insets(0, 0, 0, 0), 0, 0, false));
            this.grid_.DataRowTemplate = this.dataRowTemplate1;
            this.grid_.ErrorBackColor = System.Drawing.Color.Transparent;
            this.grid_.ErrorBehaviors = ErrorBehaviors.ShowImage;
            this.grid_.ErrorBlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.grid_.FixedHeaderRows.Add(this.columnManagerRow1);
            this.grid_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.grid_.Location = new System.Drawing.Point(0, 28);
            this.gridBagLayout1.SetMinimumSize(this.grid_, new System.Drawing.Size(504, 150));
            this.grid_.Name = "_grid";
            this.gridBagLayout1.SetPreferredSize(this.grid_, new System.Drawing.Size(504, 150));
            this.grid_.ScrollBars = GridScrollBars.Both;
            this.grid_.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            this.grid_.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.grid_.ShowFocusRectangle = false;
            this.grid_.Size = new System.Drawing.Size(624, 348);
            this.grid_.TabIndex = 6;
            this.grid_.UIStyle = UIStyle.Microsoft;
            this.grid_.Resize += new EventHandler(this.ResizeGridColumns_);
            // 
            // tool1
            // 
            this.tool1.ImageIndex = 0;
            this.tool1.Name = "tool1";
            // 
            // topPanelLayoutManager_
            // 
            this.topPanelLayoutManager_.ContainerControl = this.topPanel_;
            this.topPanelLayoutManager_.HGap = 0;
            this.topPanelLayoutManager_.VGap = 0;
            // 
            // eastPanelLayoutManager_
            // 
            this.eastPanelLayoutManager_.HGap = 0;
            this.eastPanelLayoutManager_.VGap = 0;
            // 
            // ReportsWorld
            // 
            this.Controls.Add(this.grid_);
            this.Controls.Add(this.topPanel_);
            this.Name = WORLD_NAME;
            this.Size = new System.Drawing.Size(624, 376);
            this.Load += new System.EventHandler(this.ReportsWorld_Load);
            ((ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.topPanel_.ResumeLayout(false);
            ((ISupportInitialize)(this.toolBar_)).EndInit();
            ((ISupportInitialize)(this.grid_)).EndInit();
            ((ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((ISupportInitialize)(this.columnManagerRow1)).EndInit();
            ((ISupportInitialize)(this.topPanelLayoutManager_)).EndInit();
            ((ISupportInitialize)(this.eastPanelLayoutManager_)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Construction and Disposing

        /// <summary>
        /// A static constructor runs before the first instance constructor, so the Xceed license
        /// keys are set before InitializeComponent creates any grid or toolbar control.
        /// </summary>
        static ReportsWorld()
        {
            // set licence keys once for the whole assembly
            ControlUtils.SetXceedLicenseKeys();
        }

        /// <summary>
        /// Order matters here: InitializeComponent creates the controls that later steps set up,
        /// and resourceManager_ must exist before any localized text is read. SelLocalizedText_
        /// must create instructionRow_ before InitGrid_ uses it.
        /// </summary>
        public ReportsWorld(Initializer initializer)
        {
            ArgumentGuard.NotNull(initializer);

            // Both the registry and the reporting manager are resolved by name.
            IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            tracer_ = TracerFactory.GetTracer(typeof(ReportsWorld));
            reportingManager_ = serviceRegistry.GetService<IReportingManager>("ReportsManager");

            this.Font = LocalizationUtils.NormalFont;
            this.InitializeComponent();

            ControlUtils.ReduceFlickering(this);

            resourceManager_ = LocalizationUtils.OpenResource(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
            

            Icon OpenSelectObjectIcon = new Icon(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGES_FOLDER + "Launch_new.ico"));
            // The windows manager receives the Initializer settings and the icon for the
            // select-object form; its RefreshGrid and BringConsoleToFront events call back into
            // this world.
            this.windowsMgr_ = new ReportWindowsManager(resourceManager_, tracer_, reportingManager_, initializer, OpenSelectObjectIcon);
            this.windowsMgr_.RefreshGrid += new GuiEmptyDelegate(this.RefreshGrid);
            this.windowsMgr_.BringConsoleToFront += new GuiEmptyDelegate(this.BringConsoleToFront);

            this.SelLocalizedText_();
            this.SetToolbarProperties_();
            this.InitGrid_();

            newReportDlg_ = new OpenNewReportForm();
            newReportDlg_.Icon = ControlUtils.CompanyIcon;
            newReportDlg_.BackColor = ControlUtils.CommonBackgroundColor;

            // The normal and hover images load the same file; the pressed image loads the selected
            // variant.
            this.image_ = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGES_FOLDER + "ReportIconNormal.gif"));
            this.imageHover_ = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGES_FOLDER + "ReportIconNormal.gif"));
            this.imagePressed_ = Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(IMAGES_FOLDER + "ReportIconSelected.gif"));

            this.context_ = ReportsWorld.WORLD_NAME;
            this.name_ = ReportsWorld.WORLD_NAME;
            this.title_ = LocalizationUtils.GetString(resourceManager_, Strings.ReportsWorld_Title);

            // Registers the features created from this instance with FeatureManager; several
            // public methods in this class carry Feature attributes that name them.
            FeatureManager.AddFeatureRange(Feature.CreateFeatures(this));
        }
        private void ReportsWorld_Load(object sender, System.EventArgs e)
        {
            // The first fetch happens on Load, after the control exists, rather than in the
            // constructor.
            this.RefreshGrid();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Built-in reports are rejected before confirmation. Without a current report nothing
        /// happens.
        /// </summary>
        private void Event_Delete_(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
        {
            // preliminary checks
            if (selectedReport_ == null)
            {
                return;
            }
            if (!selectedReport_.IsMutable)
            {
                string text = LocalizationUtils.GetString(resourceManager_, Strings.CannotDeleteBuiltInReportText, selectedReport_.Name);
                string title = LocalizationUtils.GetString(resourceManager_, Strings.CannotDeleteBuiltInReportTitle);
                MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The confirmation lists the report's name; only DialogResult.OK goes on to delete.
            DialogResult result = this.ShowDeleteConfirmationDialog_();
            if (result == DialogResult.OK)
            {
                // delete report. if required refresh list.
                this.EnableGrid_(false);
                this.DeleteReport_(this.selectedReport_.ID);
                this.EnableGrid_(true);
                this.RefreshGrid();
            }
        }

        /// <summary>
        /// Reached from the context menu, whose Rename item is disabled for built-in reports and
        /// when no report is selected; the message box here applies the built-in rule again. The
        /// name cell is then opened for editing the same way F2 does it.
        /// </summary>
        private void Event_Rename_(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
        {
            // Check if mutable
            if (!selectedReport_.IsMutable)
            {
                string text = LocalizationUtils.GetString(resourceManager_, Strings.CannotRenameBuiltInReportText, selectedReport_.Name);
                string title = LocalizationUtils.GetString(resourceManager_, Strings.CannotRenameBuiltInReportTitle);
                MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Get the selected row and enter edit mode for the name column
            if (grid_.SelectedRows.Count != 1)
            {
                return;
            }
            DataRow row = grid_.SelectedRows[0] as DataRow;
            row.Cells[0].ReadOnly = false;
            row.Cells[0].EnterEdit();
            row.Cells[0].ReadOnly = true;
        }

        private void Event_Help_(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
        {
            // Opens the reports world help topic through a help invoker.
            HelpInvoker helpInvoker = new HelpInvoker();
            helpInvoker.ShowHelp(HelpTopics.ReportsWorld.WorldHelp);
        }

        private void Event_NewReport_(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
        {
            this.OpenNewReport();
        }

        private void ShowNewReportDialog_(ProtectorReport[] reports)
        {
            // Keeps only built-in reports (IsMutable false) and copies them into a typed array for
            // the dialog; with none, the dialog gets an empty array.
            ArrayList predefReports = new ArrayList();
            // only available for predefined reports
            foreach (ProtectorReport report in reports)
            {
                if (!report.IsMutable)
                {
                    predefReports.Add(report);
                }
            }

            ProtectorReport[] builtinReps = new ProtectorReport[predefReports.Count];
            predefReports.CopyTo(builtinReps);
            newReportDlg_.Reports = builtinReps;
        }


        /// <summary>
        /// The world itself handles the listing's errors.
        /// </summary>
        private void CreateAsyncGetAllOp_(ReportsWorldAllReportsEventHandler callback)
        {
            // Wraps AsyncAllReportsFetcher_ in an operation with no arguments. On completion the
            // async manager calls AsyncGetAllReportsDone, which passes the array to callback and
            // sends any failure to this world's ExceptionHandler.
            IAsyncOperation op = new AsyncOperationRunner(new AsyncOperationRunner.AsyncOperationHandler(AsyncAllReportsFetcher_), new object[0]);
            AsyncCompletionEvenHandlers_ eventHandlers = new AsyncCompletionEvenHandlers_(callback, resourceManager_, this as IReportingErrorHandler);
            SingletonAsyncManager.Manager.NotifyOnCompletion(op, new AsyncManager.OperationCompletedHandler(eventHandlers.AsyncGetAllReportsDone));
        }

        private object AsyncAllReportsFetcher_(object[] args)
        {
            // Body of the async operation; args is empty and not read.
            return reportingManager_.GetAllReports();
        }

        /// <summary>
        /// Adapters so that toolbar clicks (SmartItemClickEventArgs) and cell double clicks
        /// (EventArgs) share one open routine.
        /// </summary>
        private void Event_Open_(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
        {
            Event_Open_();
        }

        private void Event_Open_(object sender, System.EventArgs e)
        {
            Event_Open_();
        }

        private void Event_Open_()
        {
            if (selectedReport_ != null)
            {
                // The grid and all tools are disabled while the window opens; the finally block
                // enables them again even when a cancellation is rethrown from
                // OpenReportInNewWindow_.
                this.EnableGrid_(false);
                this.EnableToolItems_(false);
                try
                {
                // if this is the report after reset, warn the user and open it for him
                if (selectedReport_.IsAfterReset)
                {
                    ShowInfoMessageBox_(Strings.ReportsWorld_RunningResetReportWarningText, Strings.ReportsWorld_RunningResetReportWarningTitle);
                }
                // Opens a report created by ProtectorReport.CreateReport from the selection and
                // its ID; after-reset reports are opened as well, after the warning.
                OpenReportInNewWindow_(ProtectorReport.CreateReport(selectedReport_, selectedReport_.ID));
                }
                finally
                {
                    this.EnableToolItems_(true);
                    this.EnableGrid_(true);
                }
            }
        }

        private void Event_Export_(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
        {
            FireExportReport_();
        }

        private void Event_Print_(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
        {
            FirePrintReport_();
        }

        private void Event_Refresh_(object sender, Xceed.SmartUI.SmartItemClickEventArgs e)
        {
            RefreshGrid();
        }

        #region Reporting Callbacks
        private void EnableGrid_(bool isEnabled)
        {
            // Moves the call to the UI thread when it comes from another thread, so callers may
            // run on a worker.
            if (this.InvokeRequired)
            {
                InvokedEnableGridDelegate del = new InvokedEnableGridDelegate(this.EnableGrid_);
                this.Invoke(del, new object[] { isEnabled });
                return;
            }
            // Shows a wait cursor while disabled; DoEvents and Refresh repaint at once so the
            // change is visible before the caller starts blocking work.
            Cursor cursor = isEnabled ? Cursors.Default : Cursors.WaitCursor;
            this.Cursor = cursor;
            this.grid_.Cursor = cursor;
            this.grid_.Enabled = isEnabled;
            Application.DoEvents();
            this.Refresh();
        }        
        #endregion
        #endregion

        /// <summary>
        /// Shows a delete confirmation dialog using a custom dialog.
        /// </summary>
        /// <returns>The dialog result</returns>
        private DialogResult ShowDeleteConfirmationDialog_()
        {
            // Builds a ListMessageBox with one entry, the selected report's name, and localized
            // yes and no labels; the result is returned for Event_Delete_ to compare with OK.
            string text = LocalizationUtils.GetString(resourceManager_, Strings.DeleteConfirmationText);
            string title = LocalizationUtils.GetString(resourceManager_, Strings.DeleteConfirmationTitle);
            string yes = LocalizationUtils.GetString(resourceManager_, Strings.YesWord);
            string no = LocalizationUtils.GetString(resourceManager_, Strings.NoWord);

            ArrayList reports = new ArrayList();
            reports.Add(selectedReport_.Name);
            DialogResult res =
                ListMessageBox.Show(title,
                                    text,
                                    reports,
                                    yes,
                                    no,
                                    ControlUtils.CommonBackgroundColor);
            return res;
        }

        /// <summary>
        /// Resizes grid columns according to the size of the grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResizeGridColumns_(object sender, System.EventArgs e)
        {
            // Splits the client width into sevenths minus 2: name and description get two units
            // each, Saved and LastSavedBy five sixths each, schedule 1.37. Example: width 700
            // gives a unit of 700/7 - 2 = 98, so 196, 196, 81, 81 and 134 (98 * 1.37 = 134.26
            // rounded), 688 in total.
            GridControl grid = (GridControl) sender;
            int width = grid.ClientRectangle.Width;            

            // Widths below the column count plus one (6 with five columns) leave the columns as
            // they are.
            if (width < grid_.Columns.Count + 1)
            {
                return;
            }

            // Integer division: the unit drops any remainder before 2 is subtracted.
            int columnOtherWidth = (width / 7) - 2;

            if (grid_.Columns.Count > 0)
            {
                //name
                grid.Columns[0].Width = columnOtherWidth * 2;

                //description 
                grid.Columns[1].Width = columnOtherWidth * 2;

                // Saved
                grid.Columns[2].Width = Convert.ToInt32(columnOtherWidth * 5 / 6);

                //last saved by
                grid.Columns[3].Width = Convert.ToInt32(columnOtherWidth * 5 / 6);

                // schedule
                // Make it the width of the remaining space
                grid.Columns[4].Width = Convert.ToInt32(columnOtherWidth * 1.37);
                // Connects width changes of the schedule column to the minimum-width check below.
                grid.Columns[4].WidthChanged += new EventHandler(this.ReportsManagementWindow_WidthChanged);
            }
        }
        /// <summary>
        /// implemented for zooming purposes...
        /// in case the last row is too small to accommodate the
        /// schedule summary string
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportsManagementWindow_WidthChanged(object sender, System.EventArgs e)
        {
            //keep at a reasonable size
            if (grid_.Columns[4].Width < ReportsWorld.SCHEDULE_COLUMN_MIN_WIDTH)
            {
                // Example: a width of 600 gives a unit of 83 and a schedule width of 114 (83 *
                // 1.37 = 113.71 rounded), which this raises to 120 when the event fires.
                grid_.Columns[4].Width = ReportsWorld.SCHEDULE_COLUMN_MIN_WIDTH;
            }
        }

        /// <summary>
        /// Sets localized texts
        /// </summary>
        private void SelLocalizedText_()
        {
            // Sets the control text and creates instructionRow_ from localized strings; InitGrid_
            // later styles that row and adds it.
            this.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.ReportsManagementWindowTitle);
            this.instructionRow_ = new TextRow(LocalizationUtils.GetString(resourceManager_, Strings.ReportsGridInstructionText));
        }    
    }
}
