/*
 * A user control that shows one row per client event in a three-column grid (event name, Log check
 * box, Alert check box) and turns each row's two check states into an EventActions value. AddRow
 * fills a row from a LogAlertGridRow, keeping the ClientEvents value in the row's Tag, and
 * enumerating the control rebuilds LogAlertGridRow objects from the grid in row order. The two
 * shared check-box editors keep alert implying log: checking Alert also checks Log, and unchecking
 * Log also clears Alert. Every such edit raises LogAlertChanged for the current row. Minimum and
 * preferred sizes are summed from the layout's label sizes and from row heights, and column widths
 * are recomputed on resize, font change and each added row.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Xceed.Editors;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using Caltavex.Common.Policy;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
    /// <summary>
    /// Enumerating yields a fresh LogAlertGridRow per grid row, so changing a yielded object does
    /// not change the grid.
    /// </summary>
    public class LogAlertGridControl : UserControl, IEnumerable<LogAlertGridControl.LogAlertGridRow>, IProvideLayoutInformation
    {
        /// <summary>
        /// Passed to the Column constructor; cells are later looked up through each column's
        /// FieldName.
        /// </summary>
        private const string LogColumnName_ = "Log";
        private const string AlertColumnName_ = "Alert";

        //we need these variables to avoid gradually expending the font used in all of the controls
        private Font boldFont_;

        /// <summary>
        /// The three columns stay null until SetUpGrid_ runs, which ResizeGridColumns_ checks for.
        /// </summary>
        private Column eventNameColumn_;
        private Column logColumn_;
        private Column alertColumn_;
        /// <summary>
        /// The single editor instances shared by all rows of their column; their CheckedChanged
        /// handlers drive the log/alert rule and the LogAlertChanged event.
        /// </summary>
        private WinCheckBox logEditor_;
        private WinCheckBox alertEditor_;

        private IContainer components;
        private GridControl gridLogAlert_;
        private ColumnManagerRow gridColumnManager_;
        private GridBagLayout logAlertGridLayout;
        private BorderedLayoutLabel lblAlertGridTitle;
        private AutoSizeLabel lblLogAlertGridDescription;

        /// <summary>
        /// Raised only from the check-box editors' CheckedChanged handlers, not by AddRow or Clear.
        /// </summary>
        public event LogAlertChangedEventHandler LogAlertChanged;

        public LogAlertGridControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it adds columns to the grid and header row
            // created there.
            SetUpGrid_();

            boldFont_ = new Font(Font, FontStyle.Bold);
            lblAlertGridTitle.Font = boldFont_;
        }

        public void Clear()
        {
            // Removes rows only: columns and their titles stay, and no LogAlertChanged is raised.
            gridLogAlert_.DataRows.Clear();
        }

        public string GridDescription
        {
            set { lblLogAlertGridDescription.Text = value; }
        }

        public string GridCaption
        {
            set
            {
                lblAlertGridTitle.Caption = value;
            }
        }

        public bool ShowGridCaption
        {
            get { return lblAlertGridTitle.Visible; }
            set { lblAlertGridTitle.Visible = value; }
        
        }
        //property methods of IProvideLayoutInformation  that changes anchor - changes the GridLayoutControl MinimumSize and PreferredSize
        Size IProvideLayoutInformation.MinimumSize
        {
            get
            {
                Size titleMinSize = logAlertGridLayout.GetMinimumSize(lblAlertGridTitle);
                GridBagConstraints titleConstraints = logAlertGridLayout.GetConstraints(lblAlertGridTitle);

                Size descriptionMinSize = logAlertGridLayout.GetMinimumSize(lblLogAlertGridDescription);
                GridBagConstraints descriptionConstraints = logAlertGridLayout.GetConstraints(lblLogAlertGridDescription);

                Size gridMinSize = logAlertGridLayout.GetMinimumSize(gridLogAlert_);

                // Width is the widest of the three minimum widths plus both horizontal margins,
                // e.g. title 50, description 128, grid 429 gives 429 + 2 + 2 = 433.
                int width = Math.Max(titleMinSize.Width, Math.Max(descriptionMinSize.Width, gridMinSize.Width)) + logAlertGridLayout.HorzFarMargin + logAlertGridLayout.HorzNearMargin;
                int height = GetMinimumGridHeight_() + titleMinSize.Height + titleConstraints.Insets.Bottom + descriptionMinSize.Height + descriptionConstraints.Insets.Bottom + logAlertGridLayout.TopMargin + logAlertGridLayout.BottomMargin;

                return new Size(width, height);
            }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get
            {
                Size titlePrefSize = logAlertGridLayout.GetPreferredSize(lblAlertGridTitle);
                GridBagConstraints titleConstraints = logAlertGridLayout.GetConstraints(lblAlertGridTitle);

                Size descriptionPrefSize = logAlertGridLayout.GetPreferredSize(lblLogAlertGridDescription);
                GridBagConstraints descriptionConstraints = logAlertGridLayout.GetConstraints(lblLogAlertGridDescription);

                // Width uses the grid's minimum width, as in MinimumSize, so only the labels'
                // preferred widths can make it wider.
                Size gridMinSize = logAlertGridLayout.GetMinimumSize(gridLogAlert_);

                int width = Math.Max(titlePrefSize.Width, Math.Max(descriptionPrefSize.Width, gridMinSize.Width)) + logAlertGridLayout.HorzFarMargin + logAlertGridLayout.HorzNearMargin;
                int height = GetPreferredGridHeight_() + titlePrefSize.Height + titleConstraints.Insets.Bottom + descriptionPrefSize.Height + descriptionConstraints.Insets.Bottom + logAlertGridLayout.TopMargin + logAlertGridLayout.BottomMargin;

                return new Size(width, height);
            }
        }


        // Gets minimum grid height.
        private int GetMinimumGridHeight_()
        {
            // The header height plus twice the first row's fitted height, so the minimum leaves
            // room for two rows whatever the row count. For example, a header of 20 and rows of 18
            // give 56; with no rows only the header counts.
            int height = gridColumnManager_.GetFittedHeight(AutoHeightMode.FittedText);
            if(gridLogAlert_.DataRows.Count > 0)
            {
                height +=
                    gridLogAlert_.DataRows[0].GetFittedHeight(AutoHeightMode.FittedText) * 2;
            }

            return height;
        }

		// Gets preferred grid height.
		private int GetPreferredGridHeight_()
		{
			int height = gridColumnManager_.GetFittedHeight(AutoHeightMode.FittedContent);
			// Sums every row's content-fitted height, so the preferred height grows by one row
			// height per added row.
			foreach(DataRow dataRow in gridLogAlert_.DataRows)
			{
				height += dataRow.GetFittedHeight(AutoHeightMode.FittedContent);
			}

			return height;
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);

            //we need this hack to avoid gradually expending the font used in all of the controls
            boldFont_.Dispose();
            boldFont_ = new Font(Font, FontStyle.Bold);
            lblAlertGridTitle.Font = boldFont_;

            // Column widths follow the grid's display width, which a font change can alter.
            ResizeGridColumns_();
		}

        protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
            ResizeGridColumns_();
        }

        private void ResizeGridColumns_()
        {
            // InitializeComponent sets Size, which fires OnResize before SetUpGrid_ has created
            // the columns; this guard makes that early call a no-op.
            if(alertColumn_ == null || logColumn_ == null || eventNameColumn_ == null)
            {
                return;
            }
            
            // The display width less 5 is split 80/10/10. For example, a display width of 505
            // gives 500, so the name column is 400 and Log and Alert are 50 each. The int casts
            // truncate, so a pixel or two can stay unused.
            int width = gridLogAlert_.DisplayRectangle.Width - 5;
            if(width < 0)
                return;

            eventNameColumn_.Width = (int)(width * 0.8);
            logColumn_.Width = alertColumn_.Width = (int)(width * 0.1);
        }

        private EventActions GetEventActionFromRow_(DataRow row)
        {
            // Alert takes precedence over Log, as in GetEventAction_: both unchecked yields
            // DoNotLogAndHide. Both cells are expected to hold bool values, as AddRow sets them.
            EventActions eventAction = EventActions.DoNotLogAndHide;
            bool log = (bool)row.Cells[logColumn_.FieldName].Value;
            bool alert = (bool)row.Cells[alertColumn_.FieldName].Value;

            if(alert)
            {
                eventAction = EventActions.Alert;
            }
            else if(log)
            {
                eventAction = EventActions.Log;
            }

            return eventAction;
        }

        protected virtual void OnLogAlertChanged(LogAlertChangedEventArgs e)
        {
            if(LogAlertChanged != null)
                LogAlertChanged(this, e);
        }

        private WinCheckBox CreateCheckBox_()
        {
            WinCheckBox checkBox = new WinCheckBox();
            // Viewer and editor check boxes share this style.
            checkBox.UIStyle = Xceed.UI.UIStyle.ExplorerBarBlue;
            return checkBox;
        }
        private void SetUpGrid_()
        {
            logEditor_ = CreateCheckBox_();
            logEditor_.CheckedChanged += new EventHandler(logEditor_CheckedChanged_);

            alertEditor_ = CreateCheckBox_();
            alertEditor_.CheckedChanged += new EventHandler(alertEditor_CheckedChanged_);

            eventNameColumn_ = new Column("Event Name", typeof(string));
            eventNameColumn_.CanBeSorted = false;
            eventNameColumn_.ReadOnly = true;
            gridLogAlert_.Columns.Add(eventNameColumn_);

            logColumn_ = new Column(LogColumnName_, typeof(bool));
            logColumn_.CanBeSorted = false;
            // The viewer uses its own check box, separate from the editor, and draws every cell
            // not being edited through its Checked property.
            logColumn_.CellViewerManager = new CellViewerManager(CreateCheckBox_(), "Checked");
            // Viewer and editor both use the same centering handlers, so a drawn check box and an
            // edited one sit in the same place.
            logColumn_.CellViewerManager.QueryControlBounds += new QueryViewerControlBoundsEventHandler(CellViewerManager_QueryControlBounds);
            logColumn_.CellEditorManager = new CellEditorManager(logEditor_, "Checked", true, true);
            logColumn_.CellEditorManager.QueryEditorBounds += new QueryEditorBoundsEventHandler(CellEditorManager_QueryEditorBounds);
            gridLogAlert_.Columns.Add(logColumn_);

            alertColumn_ = new Column(AlertColumnName_, typeof(bool));
            alertColumn_.CanBeSorted = false;
            alertColumn_.CellViewerManager = new CellViewerManager(CreateCheckBox_(), "Checked");
            alertColumn_.CellViewerManager.QueryControlBounds += new QueryViewerControlBoundsEventHandler(CellViewerManager_QueryControlBounds);
            alertColumn_.CellEditorManager = new CellEditorManager(alertEditor_, "Checked", true, true);
            alertColumn_.CellEditorManager.QueryEditorBounds += new QueryEditorBoundsEventHandler(CellEditorManager_QueryEditorBounds);
            gridLogAlert_.Columns.Add(alertColumn_);

            // Set crucial style.
            ControlUtils.SetGridStyle(gridLogAlert_);

            eventNameColumn_.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
            logColumn_.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
            alertColumn_.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;

            gridLogAlert_.AllowCellNavigation = true;
            // One click opens the check-box editor, so a single click toggles the value and raises
            // LogAlertChanged.
            gridLogAlert_.SingleClickEdit = true;
            gridColumnManager_.AllowColumnReorder = false;
        }

        private void CellViewerManager_QueryControlBounds(object sender, QueryViewerControlBoundsEventArgs e)
        {
            const int cellWidth = 13; // width of check box cell editor
            // Shifts only the left edge so the 13-pixel box is centered in the cell, keeping the
            // size. For example, a cell at left 400 that is 50 wide gives 400 + (50 - 13) / 2 =
            // 418.
            int newLeft = e.Bounds.Left + (e.Bounds.Size.Width - cellWidth) / 2;
            e.Bounds = new Rectangle(new Point(newLeft, e.Bounds.Location.Y), e.Bounds.Size);		
        }
        
        private void CellEditorManager_QueryEditorBounds(object sender, QueryEditorBoundsEventArgs e)
        {
            const int cellWidth = 13; // width of check box cell editor
            int newLeft = e.Bounds.Left + (e.Bounds.Size.Width - cellWidth) / 2;
            e.Bounds = new Rectangle(new Point(newLeft, e.Bounds.Location.Y), e.Bounds.Size);		
        }

        private void alertEditor_CheckedChanged_(object sender, EventArgs e)
        {
            WinCheckBox alertCheckBox = sender as WinCheckBox;
            // Acts on the grid's current row, which is the row whose cell is being edited.
            DataRow currentRow = gridLogAlert_.CurrentRow as DataRow;
            if(alertCheckBox.Checked)
            {
                // Checking Alert forces Log on; unchecking Alert leaves Log as it was. For
                // example, with Log off, checking Alert sets Log true and reports Alert.
                currentRow.Cells[logColumn_.FieldName].Value = true;
            }

            LogAlertGridRow gridRow = new LogAlertGridRow();
            gridRow.EventName = (ClientEvents)currentRow.Tag;
            gridRow.LocalizedEventName = (string)currentRow.Cells[eventNameColumn_.FieldName].Value;
            // The alert state is taken from the editor, while the log state is read from the cell
            // that may just have been set above.
            gridRow.EventAction = GetEventAction_((bool)currentRow.Cells[logColumn_.FieldName].Value, alertCheckBox.Checked);
            OnLogAlertChanged(new LogAlertChangedEventArgs(gridRow));
        }

        private void logEditor_CheckedChanged_(object sender, EventArgs e)
        {
            WinCheckBox logCheckBox = sender as WinCheckBox;
            DataRow currentRow = gridLogAlert_.CurrentRow as DataRow;
            if(!logCheckBox.Checked)
            {
                // Unchecking Log clears Alert, so the reported action becomes DoNotLogAndHide.
                // Checking Log leaves Alert unchanged, so the reported action becomes Log whenever
                // Alert is off.
                currentRow.Cells[alertColumn_.FieldName].Value = false;
            }

            LogAlertGridRow gridRow = new LogAlertGridRow();
            gridRow.EventName = (ClientEvents)currentRow.Tag;
            gridRow.LocalizedEventName = (string)currentRow.Cells[eventNameColumn_.FieldName].Value;
            gridRow.EventAction = GetEventAction_(logCheckBox.Checked, (bool)currentRow.Cells[alertColumn_.FieldName].Value);
            OnLogAlertChanged(new LogAlertChangedEventArgs(gridRow));
        }

        /// <summary>
        /// Alert wins over Log; neither set gives DoNotLogAndHide.
        /// </summary>
        private EventActions GetEventAction_(bool log, bool alert)
        {
            if(alert)
            {
                return EventActions.Alert;
            }
            else if(log)
            {
                return EventActions.Log;
            }
            else
            {
                return EventActions.DoNotLogAndHide;
            }
        }

        public void AddRow(LogAlertGridRow gridRow)
        {
            DataRow dataRow = gridLogAlert_.DataRows.AddNew();
            
            // set the tag using the english value, because this is the key for non-localized operations
            dataRow.Tag = gridRow.EventName;
            
            // set the grid values using the localized strings
            dataRow.Cells[eventNameColumn_.FieldName].Value = gridRow.LocalizedEventName;
            // Any action other than DoNotLogAndHide checks Log, and only Alert checks Alert. So
            // Log maps to (true, false) and Alert to (true, true). Any other EventActions value
            // shows as Log only and reads back as Log.
            bool log = EventActions.DoNotLogAndHide != gridRow.EventAction;
            bool alert = EventActions.Alert == gridRow.EventAction;
            dataRow.Cells[logColumn_.FieldName].Value = log;
            dataRow.Cells[alertColumn_.FieldName].Value = alert;

            // Commits the row begun by AddNew.
            dataRow.EndEdit();

            // Columns are re-split after every added row.
            ResizeGridColumns_();
        }

        public IEnumerator<LogAlertGridRow> GetEnumerator()
        {
            // Rows are read in grid order, and the action is rebuilt from the two check cells by
            // GetEventActionFromRow_.
            foreach(DataRow dataRow in gridLogAlert_.DataRows)
            {
                LogAlertGridRow gridRow = new LogAlertGridRow();
                gridRow.EventName = (ClientEvents) dataRow.Tag;
                gridRow.LocalizedEventName = ((string) dataRow.Cells[eventNameColumn_.FieldName].Value);
                gridRow.EventAction = GetEventActionFromRow_(dataRow);
                
                yield return gridRow;
            }
        }

        public void Localize(ResourceManager resourceManager)
        {
            // Only the column titles are localized; the event names come already localized through
            // AddRow.
            eventNameColumn_.Title = LocalizationUtils.GetString(resourceManager, Strings.NameColumn);
            alertColumn_.Title = LocalizationUtils.GetString(resourceManager, Strings.AlertColumn);
            logColumn_.Title = LocalizationUtils.GetString(resourceManager, Strings.LogColumn);
        }

        // Need to implement the generic version above.
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                if(components != null)
                {
                    // components owns the GridBagLayout, which was created with it in
                    // InitializeComponent.
                    components.Dispose();
                }
                boldFont_.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with its column-manager header row, the GridBagLayout and the two
        /// labels. The layout stacks the title, description and grid in cells 0, 1 and 2 of a
        /// single column. The sizes set here feed the IProvideLayoutInformation sizes.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            gridLogAlert_ = new GridControl();
            gridColumnManager_ = new ColumnManagerRow();
            logAlertGridLayout = new GridBagLayout(components);
            lblAlertGridTitle = new BorderedLayoutLabel();
            lblLogAlertGridDescription = new AutoSizeLabel();
            ((ISupportInitialize)gridLogAlert_).BeginInit();
            ((ISupportInitialize)gridColumnManager_).BeginInit();
            ((ISupportInitialize)logAlertGridLayout).BeginInit();
            SuspendLayout();
            //
            // gridLogAlert_
            //
            logAlertGridLayout.SetConstraints(gridLogAlert_, new GridBagConstraints(0, 2, 1, 1, 1, 1, AnchorTypes.West, FillType.Both, new Insets(10, 0, 10, 0), 0, 0, false));
            gridLogAlert_.FixedHeaderRows.Add(gridColumnManager_);
            gridLogAlert_.Location = new Point(12, 43);
            logAlertGridLayout.SetMinimumSize(gridLogAlert_, new Size(429, 419));
            gridLogAlert_.Name = "_gridLogAlert";
            logAlertGridLayout.SetPreferredSize(gridLogAlert_, new Size(429, 419));
            gridLogAlert_.Size = new Size(483, 396);
            gridLogAlert_.TabIndex = 0;
            gridLogAlert_.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            //
            // logAlertGridLayout
            //
            logAlertGridLayout.BottomMargin = 2;
            logAlertGridLayout.ContainerControl = this;
            logAlertGridLayout.HorzFarMargin = 2;
            logAlertGridLayout.HorzNearMargin = 2;
            //
            // lblAlertGridTitle
            //
            lblAlertGridTitle.BackColor = Color.FromArgb(135, 136, 138);
            lblAlertGridTitle.Caption = "lblAlertGridTitle";
            logAlertGridLayout.SetConstraints(lblAlertGridTitle, new GridBagConstraints(0, 0, 1, 1, 1, 0, AnchorTypes.West, FillType.Horizontal, new Insets(0, 0, 0, 5), 0, 0, false));
            lblAlertGridTitle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            lblAlertGridTitle.ForeColor = Color.White;
            lblAlertGridTitle.IsMostLeftLabel = true;
            lblAlertGridTitle.Location = new Point(2, 0);
            lblAlertGridTitle.ManualModeMinSize = new Size(50, 20);
            lblAlertGridTitle.ManualModePrefSize = new Size(50, 20);
            logAlertGridLayout.SetMinimumSize(lblAlertGridTitle, new Size(50, 20));
            lblAlertGridTitle.Name = "lblAlertGridTitle";
            lblAlertGridTitle.NorthLineVisible = true;
            logAlertGridLayout.SetPreferredSize(lblAlertGridTitle, new Size(50, 20));
            lblAlertGridTitle.Size = new Size(503, 20);
            lblAlertGridTitle.SouthLineVisible = true;
            lblAlertGridTitle.TabIndex = 1;
            lblAlertGridTitle.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lblLogAlertGridDescription
            //
            lblLogAlertGridDescription.AutoSize = true;
            logAlertGridLayout.SetConstraints(lblLogAlertGridDescription, new GridBagConstraints(0, 1, 1, 1, 0, 0, AnchorTypes.West, FillType.Horizontal, new Insets(10, 0, 10, 5), 0, 0, false));
            lblLogAlertGridDescription.Location = new Point(12, 25);
            logAlertGridLayout.SetMinimumSize(lblLogAlertGridDescription, new Size(128, 13));
            lblLogAlertGridDescription.Name = "lblLogAlertGridDescription";
            logAlertGridLayout.SetPreferredSize(lblLogAlertGridDescription, new Size(128, 13));
            lblLogAlertGridDescription.Size = new Size(128, 13);
            lblLogAlertGridDescription.TabIndex = 2;
            lblLogAlertGridDescription.Text = "lblLogAlertGridDescription";
            //
            // LogAlertGridControl
            //
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(lblLogAlertGridDescription);
            Controls.Add(lblAlertGridTitle);
            Controls.Add(gridLogAlert_);
            Name = "LogAlertGridControl";
            Size = new Size(507, 441);
            ((ISupportInitialize)gridLogAlert_).EndInit();
            ((ISupportInitialize)gridColumnManager_).EndInit();
            ((ISupportInitialize)logAlertGridLayout).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString in Localize.
        /// </summary>
        private abstract class Strings
        {
            public const string NameColumn = "LogAlertGridControl_NameColumn";
            public const string LogColumn = "LogAlertGridControl_LogColumn";
            public const string AlertColumn = "LogAlertGridControl_AlertColumn";
        }

        /// <summary>
        /// A plain data holder: EventName is the key kept in a row's Tag, LocalizedEventName the
        /// text shown, and EventAction the state of the two check boxes.
        /// </summary>
        public class LogAlertGridRow
        {
            private ClientEvents eventName_;
            private string localizedEventName_;
            private EventActions eventAction_;

            public string LocalizedEventName
            {
                get { return localizedEventName_; }
                set { localizedEventName_ = value; }
            }
            
            public ClientEvents EventName
            {
                get { return eventName_; }
                set { eventName_ = value; }
            }

            public EventActions EventAction
            {
                get { return eventAction_; }
                set { eventAction_ = value; }
            }
        }
    }

    /// <summary>
    /// Keeps a reference to the row it is given and exposes only its EventName and EventAction, not
    /// the localized name.
    /// </summary>
    public class LogAlertChangedEventArgs : EventArgs
    {
        private LogAlertGridControl.LogAlertGridRow event_;

        public LogAlertChangedEventArgs(LogAlertGridControl.LogAlertGridRow changedEvent)
        {
            event_ = changedEvent;
        }

        public ClientEvents EventName
        {
            get { return event_.EventName; }
        }

        public EventActions EventAction
        {
            get { return event_.EventAction; }
        }
    }
}
