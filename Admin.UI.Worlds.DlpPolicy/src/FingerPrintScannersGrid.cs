/*
 * A user control that keeps a list of folder paths in a grid and runs an asynchronous fingerprint
 * scan over them, showing each path's progress in a status column. Init loads the fingerprint
 * configuration from the DI container, builds and localizes the grid, then adds the starting rows.
 * Init must run before the control is used. Each row gets a GUID tag that is the key in two maps:
 * one from tag to path and one from tag to row. The tag-to-path map is handed to the scanner
 * as-is, so the ids in scanner callbacks are these tags. Callbacks may come from another thread
 * and are marshalled to the UI thread before rows change. When the scan completes, the signatures
 * and failed paths are kept for GetScanResult.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Resources;

using Xceed.Grid;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.Utils.DependencyInjection;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    /// <summary>
    /// Implements IProvideLayoutInformation so a layout host can ask for minimum and preferred
    /// sizes, which are computed from the grid-bag children set up in InitializeComponent.
    /// </summary>
    public class FingerPrintScannersGrid : UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
    {
        #region private Members

        ResourceManager resourceManager_;
        /// <summary>
        /// Supplies MaximumScanPaths and MaximumParallelScans; it is null until Init runs.
        /// </summary>
        FingerPrintsConfig fpConfig_;
        /// <summary>
        /// Gates only the Add and Remove buttons in RefreshButtonsStates_; scanning is allowed
        /// either way.
        /// </summary>
        bool editAllowed_;
        /// <summary>
        /// Starts empty and is replaced by the scanner's output in ReportScanCompletion_.
        /// </summary>
        IList<string> failedPaths_;
        /// <summary>
        /// Starts empty and is replaced on each completed scan; GetScanResult returns this
        /// reference directly.
        /// </summary>
        IDictionary<string, IList<string>> signatures_;
        Column pathColumn_;
        Column statusColumn_;
        /// <summary>
        /// These three stay empty until Localize_ fills them from resources.
        /// </summary>
        private string statusInterrupted_ = string.Empty;
        private string statusReady_ = string.Empty;
        private string statusStarted_ = string.Empty;
        /// <summary>
        /// Tag-to-path map. It is the collection passed to StartScan, so rows added or removed
        /// change what is scanned next.
        /// </summary>
        Dictionary<string, string> pathsById_;
        /// <summary>
        /// Resolves the tag ids that arrive in scanner callbacks back to grid rows.
        /// </summary>
        Dictionary<string, DataRow> pathIdsToRows_;
        enum ScanProgress { Ready = 0, Started =1, InProgress = 2, Interrupted = 3, Done = 4 };
        /// <summary>
        /// One status update for a row. PathId is either the DataRow itself or its string tag, and
        /// GetDataRowFromPathID_ accepts both.
        /// </summary>
        class ScanStatus
        {
            private ScanProgress progress_;
            private uint successes_;
            private uint totalFiles_;
            private object pathId_;

            /// <summary>
            /// Counts stay zero here; only InProgress and Done set and show them.
            /// </summary>
            public ScanStatus(object pathId, ScanProgress progress)
            {
                progress_ = progress;
                pathId_ = pathId;
            }

            public static ScanStatus GetReadyStatus(object id)
            {
                return new ScanStatus(id, ScanProgress.Ready);
            }
            public static ScanStatus GetStartedStatus(object id)
            {
                return new ScanStatus(id, ScanProgress.Started);
            }
            public static ScanStatus GetInterruptedStatus(object id)
            {
                return new ScanStatus(id, ScanProgress.Interrupted);
            }

            public object PathId { get { return pathId_; } set { pathId_ = value; } }
            public ScanProgress Progress { get { return progress_; } set { progress_ = value; } }
            public uint Successes { get { return successes_; } set { successes_ = value; } }
            public uint TotalFiles { get { return totalFiles_; } set { totalFiles_ = value; } }
        };
        /// <summary>
        /// Lets UpdateScanStatus_ re-invoke itself on the thread that owns the control.
        /// </summary>
        delegate void UpdateScanStatusHandler(ScanStatus status);

        /// <summary>
        /// Resource format strings that String.Format fills with Successes and then TotalFiles in
        /// UpdateRowStatus_.
        /// </summary>
        private string statusScanningFormat_;
        private string statusCompletedFormat_;

        FingerPrintScannerAsync scanner_;

        /// <summary>
        /// True from a successful scan start until an abort or completion. It makes the Scan button
        /// act as Abort.
        /// </summary>
        bool scanning_;
        #endregion

        #region Strings enum

        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString.
        /// </summary>
        private abstract class Strings
        {
            public const string PathColumn = "FingerPrintScannersGrid_PathColumn";
            public const string StatusColumn = "FingerPrintScannersGrid_StatusColumn";
            public const string Description = "FingerPrintScannersGrid_Description";
            public const string Scan = "FingerPrintScannersGrid_Scan";
            public const string Abort = "FingerPrintScannersGrid_Abort";
            public const string Add = "FingerPrintScannersGrid_Add";
            public const string Remove = "FingerPrintScannersGrid_Remove";
            public const string StatusReady = "FingerPrintScannersGrid_StatusReady";
            public const string StatusStarted = "FingerPrintScannersGrid_StatusStarted";
            public const string StatusInterrupted = "FingerPrintScannersGrid_StatusInterrupted";
            public const string StatusScanningFormat = "FingerPrintScannersGrid_StatusScanningFormat";
            public const string StatusCompletedFormat = "FingerPrintScannersGrid_StatusCompletedFormat";
            public const string NoMoreScanPathsAllowedText = "FingerPrintScannersGrid_NoMoreScanPathsAllowedText";
            public const string NoMoreScanPathsAllowedCaption = "FingerPrintScannersGrid_NoMoreScanPathsAllowedCaption";
            public const string InvalidPathTextFormat = "FingerPrintScannersGrid_InvalidPathTextFormat";
            public const string InvalidPathCaption = "FingerPrintScannersGrid_InvalidPathCaption";
            public const string FolderBrowserDesc = "FingerPrintScannersGrid_FolderBrowserDescription";
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Wires up the scanner events and creates the id maps. Columns, configuration and texts
        /// are still unset until Init is called.
        /// </summary>
        public FingerPrintScannersGrid()
        {
            InitializeComponent();

            editAllowed_ = true;
            failedPaths_ = new List<string>();
            signatures_ = new Dictionary<string, IList<string>>();

            scanner_ = new FingerPrintScannerAsync(this.Parent);
            scanner_.OnCompletion += new CompletedAllScansHandler(scanner_OnCompletion);
            scanner_.OnFileScanned += new FileScannedHandler(scanner_OnFileScanned);
            scanner_.OnPathScanned += new PathScannedHandler(scanner_OnPathScanned);
            scanner_.OnPathStarted += new PathScannedHandler(scanner_OnPathStarted_);
            pathIdsToRows_ = new Dictionary<string, DataRow>();
            pathsById_ = new Dictionary<string, string>();
        }
        #endregion

        #region public methods

        /// <summary>
        /// SetUpGrid_ must run before Localize_, because Localize_ writes the titles of the columns
        /// that SetUpGrid_ creates. AddRow_ needs both the columns and the status texts. Starting
        /// rows are added with notify false, so loading raises no OnControlModified.
        /// Case-insensitive duplicates are dropped. A null or empty list leaves the grid empty.
        /// </summary>
        public void Init(IList<string> rootPaths, bool allowEdit, ResourceManager resMgr)
        {
            //Fetch the adequate finger print configuration.
            fpConfig_ = DIUtils.GetComponent<FingerPrintsConfig>("DataFingerprintsConfig");
            resourceManager_ = resMgr;

            editAllowed_ = allowEdit;

            SetUpGrid_();
            Localize_();
            ResizeGridColumns_();

            if (rootPaths != null && rootPaths.Count > 0)
            {
                foreach (string path in rootPaths)
                {
                    AddRow_(path, false);
                }
            }

            ControlUtils.AdjustButtonsWidths(new LayoutXPButton[] { btnAdd_, btnRemove_, btnScan_ });
        }

        /// <summary>
        /// Returns live references. rootPaths is the Values view of the tag-to-path map, so it
        /// follows later adds and removes. The other two hold the last completed scan's results, or
        /// are empty before any scan.
        /// </summary>
        public IDictionary<string, IList<string>> GetScanResult(out ICollection<string> rootPaths, out ICollection<string> failedPaths)
        {
            rootPaths = pathsById_.Values;
            failedPaths = failedPaths_;
            
            return signatures_;
        }

        public event EventHandler OnControlModified;
        public event EventHandler BeforeScanStart;
        public event EventHandler OnScanCompleted;

        /// <summary>
        /// Aborts the scan if it's currently in progress.
        /// </summary>
        public void AbortScan()
        {
            // Reuses the abort branch of the Scan click handler; it does nothing when no scan is
            // running.
            if (scanning_)
                btnScan_Click_(this, EventArgs.Empty);
        }
        #endregion

        #region public properties

        /// <summary>
        /// Null until Init has run.
        /// </summary>
        public FingerPrintsConfig FingerPrintsConfiguration
        {
            get { return fpConfig_; }
        }
        #endregion

        #region IProvideLayoutInformation Members

        /// <summary>
        /// Width is the widest of three rows, each with its insets, plus the horizontal margins:
        /// label plus Scan button, the grid, and Add plus Remove. For example, a 420 grid with zero
        /// insets beats buttons of 72+95=167, giving 420 before margins. Height stacks the grid,
        /// the Scan button row and the button row; the label shares row 0 with Scan and is not
        /// added.
        /// </summary>
        Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.MinimumSize
        {
            get
            {
                Size sizeDescription = gblControl_.GetMinimumSize(lblDescription_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cns_descripton = gblControl_.GetConstraints(lblDescription_);
                Size sizeScan = gblControl_.GetMinimumSize(btnScan_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cnsScan = gblControl_.GetConstraints(btnScan_);
                Size sizeGrid = gblControl_.GetMinimumSize(gridScans_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cnsGrid = gblControl_.GetConstraints(gridScans_);
                Size sizeButtonAdd = gblControl_.GetMinimumSize(btnAdd_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cnsButtonAdd = gblControl_.GetConstraints(btnAdd_);
                Size sizeButtonRemove = gblControl_.GetMinimumSize(btnRemove_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cnsButtonRemove = gblControl_.GetConstraints(btnRemove_);

                int width = Math.Max(sizeDescription.Width + cns_descripton.Insets.Left + cns_descripton.Insets.Right
                    + sizeScan.Width + cnsScan.Insets.Left + cnsScan.Insets.Right,
                    Math.Max(sizeGrid.Width + cnsGrid.Insets.Right + cnsGrid.Insets.Left,
                    sizeButtonAdd.Width + cnsButtonAdd.Insets.Left + cnsButtonAdd.Insets.Right
                    + sizeButtonRemove.Width + cnsButtonRemove.Insets.Left + cnsButtonRemove.Insets.Right))
                    + gblControl_.HorzFarMargin + gblControl_.HorzNearMargin;

                // The minimum grid height reserves header plus two rows, whatever the row count.
                int height = GetMinimumGridHeight_()
                    + sizeScan.Height + cnsScan.Insets.Bottom + cnsScan.Insets.Top
                    + sizeButtonAdd.Height + cnsButtonAdd.Insets.Bottom + cnsButtonAdd.Insets.Top
                    + gblControl_.TopMargin + gblControl_.BottomMargin;

                return new Size(width, height);
            }
        }

        /// <summary>
        /// Same sum as MinimumSize but built from preferred sizes, with a grid height that grows
        /// with every row.
        /// </summary>
        Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.PreferredSize
        {
            get
            {
                Size sizeDescription = gblControl_.GetPreferredSize(lblDescription_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cns_descripton = gblControl_.GetConstraints(lblDescription_);
                Size sizeScan = gblControl_.GetPreferredSize(btnScan_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cnsScan = gblControl_.GetConstraints(btnScan_);
                Size sizeGrid = gblControl_.GetPreferredSize(gridScans_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cnsGrid = gblControl_.GetConstraints(gridScans_);
                Size sizeButtonAdd = gblControl_.GetPreferredSize(btnAdd_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cnsButtonAdd = gblControl_.GetConstraints(btnAdd_);
                Size sizeButtonRemove = gblControl_.GetPreferredSize(btnRemove_);
                Syncfusion.Windows.Forms.Tools.GridBagConstraints cnsButtonRemove = gblControl_.GetConstraints(btnRemove_);

                int width = Math.Max(sizeDescription.Width + cns_descripton.Insets.Left + cns_descripton.Insets.Right
                    + sizeScan.Width + cnsScan.Insets.Left + cnsScan.Insets.Right,
                    Math.Max(sizeGrid.Width + cnsGrid.Insets.Right + cnsGrid.Insets.Left,
                    sizeButtonAdd.Width + cnsButtonAdd.Insets.Left + cnsButtonAdd.Insets.Right
                    + sizeButtonRemove.Width + cnsButtonRemove.Insets.Left + cnsButtonRemove.Insets.Right))
                    + gblControl_.HorzFarMargin + gblControl_.HorzNearMargin;

                int height = GetPreferredGridHeight_()
                    + sizeScan.Height + cnsScan.Insets.Bottom + cnsScan.Insets.Top
                    + sizeButtonAdd.Height + cnsButtonAdd.Insets.Bottom + cnsButtonAdd.Insets.Top
                    + gblControl_.TopMargin + gblControl_.BottomMargin;

                return new Size(width, height);
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Must follow SetUpGrid_, since it sets the column titles.
        /// </summary>
        private void Localize_()
        {
            statusScanningFormat_ = LocalizationUtils.GetString(resourceManager_, Strings.StatusScanningFormat);
            statusCompletedFormat_ = LocalizationUtils.GetString(resourceManager_, Strings.StatusCompletedFormat);
            btnAdd_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Add);
            btnRemove_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Remove);
            btnScan_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Scan);

            lblDescription_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Description);
            pathColumn_.Title = LocalizationUtils.GetString(resourceManager_, Strings.PathColumn);
            statusColumn_.Title = LocalizationUtils.GetString(resourceManager_, Strings.StatusColumn);

            statusInterrupted_ = LocalizationUtils.GetString(resourceManager_, Strings.StatusInterrupted);
            statusReady_ = LocalizationUtils.GetString(resourceManager_, Strings.StatusReady);
            statusStarted_ = LocalizationUtils.GetString(resourceManager_, Strings.StatusStarted);
        }

        private void SetUpGrid_()
        {
            #region add columns

            // Cells are addressed by this column's FieldName throughout; the visible title is
            // overwritten in Localize_.
            pathColumn_ = new Column("Scan Path", typeof(string));
            pathColumn_.CanBeSorted = false;
            pathColumn_.ReadOnly = true;
            // The column itself does not trim; AddRow_ sets ellipsis trimming on each path cell
            // instead.
            pathColumn_.Trimming = StringTrimming.None;
            gridScans_.Columns.Add(pathColumn_);

            statusColumn_ = new Column("Scan Status", typeof(string));
            statusColumn_.CanBeSorted = false;
            statusColumn_.ReadOnly = true;
            statusColumn_.Trimming = StringTrimming.EllipsisCharacter;
            gridScans_.Columns.Add(statusColumn_);
            
            #endregion

            #region format grid

            gridScans_.Font = LocalizationUtils.NormalFont;
            ControlUtils.SetGridStyle(gridScans_);
            gridScans_.SelectionMode = SelectionMode.One;

            pathColumn_.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
            statusColumn_.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;

            gridScans_.AllowCellNavigation = true;
            gridScans_.SingleClickEdit = true;
            gridColumnManager_.AllowColumnReorder = false;

            #endregion

            // The grid is empty at this point, so Scan starts disabled.
            RefreshButtonsStates_();
        }

        private int GetMinimumGridHeight_()
        {
            // Header plus twice the first row's height. For example, a 20 header and 18 rows give
            // 56; with no rows only the header counts.
            int result = gridColumnManager_.GetFittedHeight(AutoHeightMode.Minimum);
            if (gridScans_.DataRows.Count > 0)
            {
                result += gridScans_.DataRows[0].GetFittedHeight(AutoHeightMode.Minimum) * 2;
            }
            return result;
        }

        /// <summary>
        /// Sums every row, so the preferred height grows as paths are added.
        /// </summary>
        private int GetPreferredGridHeight_()
        {
            int result = gridColumnManager_.GetFittedHeight(AutoHeightMode.Preferred);
            foreach (DataRow row in gridScans_.DataRows)
            {
                result += row.GetFittedHeight(AutoHeightMode.Preferred);
            }
            return result;
        }

        /// <summary>
        /// Adds a path unless the same path is already listed, compared in lower case: "C:\Data"
        /// and "c:\data" count as equal. A duplicate returns silently, with no event.
        /// </summary>
        private void AddRow_(string path, bool notify)
        {
            if (gridScans_.DataRows.Count > 0)
            {
                // Don't allow duplicates paths.
                string pathLower = path.ToLower();
                foreach (DataRow pastRow in gridScans_.DataRows)
                {
                    if (((string)pastRow.Cells[pathColumn_.FieldName].Value).ToLower() == pathLower)
                        return;
                }
            }

            DataRow newRow = gridScans_.DataRows.AddNew();
            newRow.Cells[pathColumn_.FieldName].Value = path;
            newRow.Cells[pathColumn_.FieldName].Trimming = StringTrimming.EllipsisCharacter;

            // The row itself is passed as the id, because its tag is not assigned and registered
            // in the maps until below.
            UpdateScanStatus_(ScanStatus.GetReadyStatus(newRow));
            newRow.Cells[statusColumn_.FieldName].Trimming = StringTrimming.EllipsisCharacter;

            // A fresh GUID per row, so a path that is removed and added again gets a new id.
            string tagID = Guid.NewGuid().ToString();
            newRow.Tag = tagID;
            newRow.EndEdit();
            ResizeGridColumns_();
            RefreshButtonsStates_();

            // Both maps are keyed by the same tag. RemoveRow_ must drop both entries to keep them
            // in step with the grid.
            pathsById_[tagID] = path;
            pathIdsToRows_[tagID] = newRow;

            if (notify && OnControlModified != null)
            {
                OnControlModified(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Unregisters the row's tag from both maps, removes the row and always raises
        /// OnControlModified.
        /// </summary>
        private void RemoveRow_(DataRow row)
        {
            pathsById_.Remove((string)row.Tag);
            pathIdsToRows_.Remove((string)row.Tag);
            row.Remove();
            RefreshButtonsStates_();

            if (OnControlModified != null)
            {
                OnControlModified(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gives the path column 60% and the status column 40% of the display width minus 5. For
        /// example, 425 gives 420, then 252 and 168. It skips before SetUpGrid_ has created the
        /// columns, since resize events can come before Init, and when the width would be negative.
        /// </summary>
        private void ResizeGridColumns_()
        {
            if (pathColumn_ == null || statusColumn_ == null)
                return;

            int width = gridScans_.DisplayRectangle.Width - 5;
            if (width < 0)
                return;

            pathColumn_.Width = (int)(width * 0.6);
            statusColumn_.Width = (int)(width * 0.4);
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Keeps the 60/40 split in step with the control's size.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeGridColumns_();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            ResizeGridColumns_();
        }

        /// <summary>
        /// Checks the current row count against MaximumScanPaths before opening the folder browser.
        /// On OK, every existing row is reset to Ready before the add, clearing results from an
        /// earlier scan. A duplicate is then rejected silently by AddRow_.
        /// </summary>
        private void btnAdd_Click_(object sender, EventArgs e)
        {
            if (gridScans_.DataRows.Count < fpConfig_.MaximumScanPaths)
            {
                using (BrowseForFolderLauncher folderBrowser = new BrowseForFolderLauncher())
                {
                    folderBrowser.Description = LocalizationUtils.GetString(resourceManager_, Strings.FolderBrowserDesc);
                    if (folderBrowser.ShowDialog(this.Parent) == DialogResult.OK)
                    {
                        ResetScanStatus_();
                        AddRow_(folderBrowser.SelectedPath, true);
                    }
                }
            }
            else
            {
                MessageBoxUtils.ShowInformation(this.Parent,
                    LocalizationUtils.GetString(resourceManager_, Strings.NoMoreScanPathsAllowedText),
                    LocalizationUtils.GetString(resourceManager_, Strings.NoMoreScanPathsAllowedCaption));
            }
        }

        /// <summary>
        /// Acts on the first selected row only; the grid allows a single selection. Remaining rows
        /// are reset to Ready afterwards.
        /// </summary>
        private void btnRemove_Click_(object sender, EventArgs e)
        {
            if (gridScans_.SelectedRows.Count > 0)
            {
                DataRow selectedRow = gridScans_.SelectedRows[0] as DataRow;

                RemoveRow_(selectedRow);
                ResetScanStatus_();
            }
        }

        /// <summary>
        /// Toggles between starting and aborting. Abort stops the scanner and marks every row
        /// Interrupted, including rows already finished. Start validates all paths first, resets
        /// statuses, switches the button text to Abort, raises BeforeScanStart and hands the
        /// tag-to-path map to the scanner.
        /// </summary>
        private void btnScan_Click_(object sender, EventArgs e)
        {
            if (scanning_)
            {
                // abort the scan
                scanner_.AbortScan();

                scanning_ = false;
                RefreshButtonsStates_();
                btnScan_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Scan);

                // set all to interrupted
                foreach (DataRow row in gridScans_.DataRows)
                {
                    // Rows are passed directly as ids, so no map lookup is needed.
                    UpdateScanStatus_(ScanStatus.GetInterruptedStatus(row));
                }
            }
            else
            {
                // first ensure that all the paths are valid
                if (!ValidatePaths_())
                    return;

                scanning_ = true;
                ResetScanStatus_();
                btnScan_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Abort);

                if (BeforeScanStart != null)
                {
                    BeforeScanStart(this, EventArgs.Empty);
                }
                // Disabled directly rather than through RefreshButtonsStates_. Scan stays enabled
                // so it can serve as Abort.
                btnAdd_.Enabled = false;
                btnRemove_.Enabled = false;

                scanner_.StartScan(pathsById_, fpConfig_.MaximumParallelScans, fpConfig_);
            }
        }

        /// <summary>
        /// Stops at the first path that fails and shows one error naming it; returns true when
        /// every path passes.
        /// </summary>
        private bool ValidatePaths_()
        {
            foreach (DataRow row in gridScans_.DataRows)
            {
                string path = Convert.ToString(row.Cells[pathColumn_.FieldName].Value);
                if (!ValidatePath_(path))
                {
                    string text = LocalizationUtils.GetString(resourceManager_, Strings.InvalidPathTextFormat, path);
                    string caption = LocalizationUtils.GetString(resourceManager_, Strings.InvalidPathCaption);
                    MessageBoxUtils.ShowError(text, caption);

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A path counts as valid when its top-level files can be listed. Any exception, such as a
        /// missing folder, denied access or a bad format, yields false.
        /// </summary>
        private bool ValidatePath_(string path)
        {
            try
            {
                Directory.GetFiles(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the Ready text into every status cell. It reads the same resource key that fills
        /// statusReady_.
        /// </summary>
        private void ResetScanStatus_()
        {
            string status = LocalizationUtils.GetString(resourceManager_, Strings.StatusReady);
            foreach (DataRow row in gridScans_.DataRows)
            {
                row.Cells[statusColumn_.FieldName].Value = status;
            }
        }

        private void gridScans_SelectedRowsChanged_(object sender, EventArgs e)
        {
            RefreshButtonsStates_();
        }

        // May be invoked by the scanning thread; UI updates are then
        // marshalled to the thread that owns the control.
        private void UpdateScanStatus_(ScanStatus status)
        {
            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so the calling scanner thread waits until the row is
                // updated.
                this.Invoke(new UpdateScanStatusHandler(UpdateScanStatus_),
                    new object[] { status });
                return;
            }

            DataRow row = GetDataRowFromPathID_(status.PathId);
            UpdateRowStatus_(row, status);
        }

        /// <summary>
        /// Matches the exact DataRow type; any other id is treated as a tag. A tag must still be in
        /// the map, or the dictionary indexer throws.
        /// </summary>
        private DataRow GetDataRowFromPathID_(object id)
        {
            DataRow row = id.GetType().Equals(typeof(DataRow))
                ? id as DataRow : pathIdsToRows_[id as string];
            return row;
        }

        /// <summary>
        /// Maps progress to display text; only InProgress and Done format counts. For example,
        /// Successes 12 and TotalFiles 40 pass (12, 40) to the format string.
        /// </summary>
        private void UpdateRowStatus_(DataRow row, ScanStatus status)
        {
            string statusStr = string.Empty;
            switch (status.Progress)
            {
                case ScanProgress.Ready:
                    statusStr = statusReady_;
                    break;
                case ScanProgress.Started:
                    statusStr = statusStarted_;
                    break;
                case ScanProgress.InProgress:
                    statusStr = String.Format(statusScanningFormat_, status.Successes, status.TotalFiles);
                    break;
                case ScanProgress.Interrupted:
                    statusStr = statusInterrupted_;
                    break;
                case ScanProgress.Done:
                    statusStr = String.Format(statusCompletedFormat_, status.Successes, status.TotalFiles);
                    break;
            }
            row.Cells[statusColumn_.FieldName].Value = statusStr;
        }

        /// <summary>
        /// Shows the Started text once the scanner begins a root path.
        /// </summary>
        void scanner_OnPathStarted_(string rootPath, string rootPathId, uint successes, uint totalFiles)
        {
            UpdateScanStatus_(ScanStatus.GetStartedStatus(rootPathId));
        }

        /// <summary>
        /// The final per-path counts go into a Done status.
        /// </summary>
        void scanner_OnPathScanned(string rootPath, string rootPathId, uint successes, uint totalFiles)
        {
            ScanStatus scanStatus = new ScanStatus(rootPathId, ScanProgress.Done);
            scanStatus.Successes = successes;
            scanStatus.TotalFiles = totalFiles;

            UpdateScanStatus_(scanStatus);
        }

        /// <summary>
        /// For in-progress updates the running file number is stored in Successes, so the scanning
        /// format shows the file position out of the total.
        /// </summary>
        void scanner_OnFileScanned(string rootPath, string rootPathId, uint fileNumber, uint totalFiles)
        {
            ScanStatus scanStatus = new ScanStatus(rootPathId, ScanProgress.InProgress);
            scanStatus.Successes = fileNumber;
            scanStatus.TotalFiles = totalFiles;

            UpdateScanStatus_(scanStatus);
        }

        /// <summary>
        /// Re-enters itself on the UI thread if needed. It then clears scanning_, which re-enables
        /// Add and Remove when editing is allowed, restores the Scan text, pulls the signatures and
        /// failed paths from the scanner, and raises OnScanCompleted.
        /// </summary>
        private void ReportScanCompletion_(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new EventHandler(ReportScanCompletion_), new object[] { sender, e });
                return;
            }

            scanning_ = false;
            RefreshButtonsStates_();
            btnScan_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Scan);

            signatures_ = scanner_.GetScanResults(out failedPaths_);
            if (OnScanCompleted != null)
            {
                OnScanCompleted(this, EventArgs.Empty);
            }

        }

        void scanner_OnCompletion(bool withErrors)
        {
            ReportScanCompletion_(this, EventArgs.Empty);
        }

        /// <summary>
        /// Scan depends only on there being rows, not on scanning_, so it stays usable as Abort.
        /// Remove also needs a selected row.
        /// </summary>
        private void RefreshButtonsStates_()
        {
            btnAdd_.Enabled = editAllowed_ && !scanning_;
            btnRemove_.Enabled = editAllowed_ && !scanning_ && gridScans_.SelectedRows.Count > 0;
            btnScan_.Enabled = gridScans_.DataRows.Count > 0;
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblControl_;
        private LayoutLabel lblDescription_;
        private LayoutXPButton btnScan_;
        private GridControl gridScans_;
        private ColumnManagerRow gridColumnManager_;
        private LayoutXPButton btnAdd_;
        private LayoutXPButton btnRemove_;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Grid-bag layout: the label spans columns 0–2 of row 0 and Scan sits in column 3. The
        /// grid spans all four columns of row 1 and takes both kinds of extra space. Add and Remove
        /// sit in columns 0 and 1 of row 2. The size properties above follow this arrangement.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblControl_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridScans_ = new GridControl();
            this.gridColumnManager_ = new ColumnManagerRow();
            this.btnRemove_ = new LayoutXPButton();
            this.btnAdd_ = new LayoutXPButton();
            this.btnScan_ = new LayoutXPButton();
            this.lblDescription_ = new LayoutLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gblControl_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridScans_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridColumnManager_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblControl_
            // 
            this.gblControl_.ContainerControl = this;
            // 
            // gridScans_
            // 
            this.gblControl_.SetConstraints(this.gridScans_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 2, 0, 0), 0, 0, false));
            this.gridScans_.FixedHeaderRows.Add(this.gridColumnManager_);
            this.gridScans_.Location = new System.Drawing.Point(0, 27);
            this.gblControl_.SetMinimumSize(this.gridScans_, new System.Drawing.Size(420, 161));
            this.gridScans_.Name = "_gridScans";
            this.gblControl_.SetPreferredSize(this.gridScans_, new System.Drawing.Size(420, 161));
            this.gridScans_.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.gridScans_.Size = new System.Drawing.Size(424, 167);
            this.gridScans_.TabIndex = 2;
            this.gridScans_.SelectedRowsChanged += new System.EventHandler(this.gridScans_SelectedRowsChanged_);
            // 
            // btnRemove_
            // 
            this.btnRemove_.AutoSize = true;
            this.gblControl_.SetConstraints(this.btnRemove_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnRemove_.HGap = 15;
            this.btnRemove_.Location = new System.Drawing.Point(72, 194);
            this.btnRemove_.Name = "_btnRemove";
            this.btnRemove_.Size = new System.Drawing.Size(95, 25);
            this.btnRemove_.TabIndex = 3;
            this.btnRemove_.Text = "RemoveTxt";
            this.btnRemove_.UIStyle = Xceed.UI.UIStyle.System;
            this.btnRemove_.Click += new System.EventHandler(this.btnRemove_Click_);
            // 
            // btnAdd_
            // 
            this.btnAdd_.AutoSize = true;
            this.gblControl_.SetConstraints(this.btnAdd_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnAdd_.HGap = 15;
            this.btnAdd_.Location = new System.Drawing.Point(0, 194);
            this.btnAdd_.Name = "_btnAdd";
            this.btnAdd_.Size = new System.Drawing.Size(72, 25);
            this.btnAdd_.TabIndex = 3;
            this.btnAdd_.Text = "AddTxt";
            this.btnAdd_.UIStyle = Xceed.UI.UIStyle.System;
            this.btnAdd_.Click += new System.EventHandler(this.btnAdd_Click_);
            // 
            // btnScan_
            // 
            this.btnScan_.AutoSize = true;
            this.gblControl_.SetConstraints(this.btnScan_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnScan_.HGap = 15;
            this.btnScan_.Location = new System.Drawing.Point(348, 0);
            this.btnScan_.Name = "_btnScan";
            this.btnScan_.Size = new System.Drawing.Size(76, 25);
            this.btnScan_.TabIndex = 1;
            this.btnScan_.Text = "scanTxt";
            this.btnScan_.UIStyle = Xceed.UI.UIStyle.System;
            this.btnScan_.Click += new System.EventHandler(this.btnScan_Click_);
            // 
            // lblDescription_
            // 
            this.lblDescription_.AutoSize = true;
            this.gblControl_.SetConstraints(this.lblDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblDescription_.Location = new System.Drawing.Point(0, 6);
            this.gblControl_.SetMinimumSize(this.lblDescription_, new System.Drawing.Size(78, 13));
            this.lblDescription_.Name = "_lblDescription";
            this.gblControl_.SetPreferredSize(this.lblDescription_, new System.Drawing.Size(78, 13));
            this.lblDescription_.Size = new System.Drawing.Size(78, 13);
            this.lblDescription_.TabIndex = 0;
            this.lblDescription_.Text = "description text";
            // 
            // FingerPrintScannersGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnRemove_);
            this.Controls.Add(this.btnAdd_);
            this.Controls.Add(this.gridScans_);
            this.Controls.Add(this.btnScan_);
            this.Controls.Add(this.lblDescription_);
            this.Name = "FingerPrintScannersGrid";
            this.Size = new System.Drawing.Size(424, 219);
            ((System.ComponentModel.ISupportInitialize)(this.gblControl_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridScans_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridColumnManager_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }

}
