/*
 * Lists reports in a four-column read-only grid (name, description, last saved, saved by) and
 * tracks one selected report. It raises OnSelectionChanged whenever the selection is set or
 * cleared, and OnReportLaunched on a cell double-click. InitControl must run before Reports is
 * assigned, since it supplies the resource manager and creates the columns that rows fill by
 * index. Assigning Reports rebuilds every row and picks a selection, and clicks on cells or on the
 * grid then move or clear it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using Caltavex.Common.Reporting;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Xceed.Grid;
using Xceed.Grid.Collections;

namespace Caltavex.Protector.Admin.UI.Worlds.Reports.Controls
{
	public class ReportsGridControl : UserControl
	{
		#region Construction

		/// <summary>
		/// Sets the Xceed license keys once for the type, before any instance builds its grid.
		/// </summary>
		static ReportsGridControl()
		{
            ControlUtils.SetXceedLicenseKeys();
		}
        
        public ReportsGridControl()
		{
			InitializeComponent();
		}

		#endregion
		#region Public properties
        /// <summary>
        /// Read only in _FillGrid, so it must be set before Reports is assigned to have any effect.
        /// The default empty string matches only a report whose name is empty.
        /// </summary>
        private string _initialSelectedReportName = "";
        public string InitialSelectedReportName
        {
            set
            {
                this._initialSelectedReportName = value;
            }
        }

		public Caltavex.Common.Reporting.ProtectorReport Report
		{
			get
			{
				return this._selectedReport;
			}
		}

		public Caltavex.Common.Reporting.ProtectorReport[] Reports
		{
			get
			{
				return this._reports;
			}
			set
			{
				this._reports = value;
				this._FillGrid();
			}
		}

		#endregion
		#region Private fields

		private const int ColumnsCount = 4;
		
		private Xceed.Grid.GridControl reportsGrid;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private ResourceManager _resManager;
		private Caltavex.Common.Reporting.ProtectorReport[] _reports;
		private Caltavex.Common.Reporting.ProtectorReport _selectedReport;
		private System.ComponentModel.Container components;

		#endregion
		#region Column properties and types

		/// <summary>
		/// Member names double as resource keys for the column headers. Their order matches the
		/// cell indexes used in _AddNewRowToGrid and _ResizeGridColumns.
		/// </summary>
		private enum GridColumns
		{
			ReportsGridControl_GridColumns_Name = 0,
			ReportsGridControl_GridColumns_Description,
			ReportsGridControl_GridColumns_Saved, 
			ReportsGridControl_GridColumns_LastSavedBy
		}

		#endregion
		#region Events

		public delegate void ReportSelectionMadeDelegate(Caltavex.Common.Reporting.ProtectorReport report);
		public event ReportSelectionMadeDelegate OnSelectionChanged;
		public event ReportSelectionMadeDelegate OnReportLaunched;

		#endregion
		#region Public methods

		/// <summary>
		/// Gives the widths of the saved and saved-by columns to name and description before hiding
		/// them. Later resizes see them hidden and use the wider two- and three-fifth shares.
		/// </summary>
		public void HideSavedColumns()
		{
			this.reportsGrid.Columns[0].Width += this.reportsGrid.Columns[2].Width;
			this.reportsGrid.Columns[1].Width += this.reportsGrid.Columns[3].Width;
			this.reportsGrid.Columns[2].Visible = false;
			this.reportsGrid.Columns[3].Visible = false;
		}

		public void InitControl(ResourceManager resManager)
		{
			this._resManager = resManager;
			ControlUtils.ReduceFlickering(this);
            ControlUtils.SetGridStyle(this.reportsGrid);

			this._AddColumnToGrid(GridColumns.ReportsGridControl_GridColumns_Name.ToString(), typeof (string));
            this._AddColumnToGrid(GridColumns.ReportsGridControl_GridColumns_Description.ToString(), typeof(string));
			this._AddColumnToGrid(GridColumns.ReportsGridControl_GridColumns_Saved.ToString(), typeof(string));
			this._AddColumnToGrid(GridColumns.ReportsGridControl_GridColumns_LastSavedBy.ToString(), typeof(string));

			// Sorting by name ascending is what makes GetSortedDataRows in _FillGrid pick the
			// alphabetically first report as the default selection.
			this.reportsGrid.Columns[0].SortDirection = Xceed.Grid.SortDirection.Ascending;

            this.reportsGrid.Font = LocalizationUtils.NormalFont;
            // Passes the grid as sender because the handler casts sender to a GridControl.
            this._ResizeGridColumns(this.reportsGrid, null);
			this.reportsGrid.SingleClickEdit = true;
			this.reportsGrid.SelectionMode = SelectionMode.One;

			// A click on the grid itself clears the selection, while clicks on cells are handled
			// per cell in _AddNewRowToGrid.
			this.reportsGrid.Click += new EventHandler(this.reportsGrid__MouseDown);
		}

		#endregion
		#region Launch event handler


		private void _FireReportLaunched()
		{
			if(this.OnReportLaunched != null)
			{
				this.OnReportLaunched(this._selectedReport);
			}
		}

		#endregion
		#region Selection event handler


		private void _FireSelectionChanged()
		{
			if(this.OnSelectionChanged != null)
			{
				this.OnSelectionChanged(this._selectedReport);
			}
		}

		#endregion
		#region Grid Helpers

		private void _AddColumnToGrid(string key, Type type)
		{
			string resource = LocalizationUtils.GetString(this._resManager, key);
            Xceed.Grid.Column column = new Xceed.Grid.Column(resource, type);
			this.reportsGrid.Columns.Add(column);
		}

		private void _RemoveSelectionFromAllRows()
		{
			// SelectedRows is copied first because clearing IsSelected changes that collection
			// while it is being enumerated.
			IList selectedRows = new ArrayList(this.reportsGrid.SelectedRows);
			foreach(Xceed.Grid.DataRow row in selectedRows)
			{
				row.IsSelected = false;
			}
		}

		private void _FillGrid()
		{
			this.reportsGrid.DataRows.Clear();
			// With no reports the grid stays empty and no selection event is raised, so
			// _selectedReport keeps its earlier value.
			if((null == this._reports) || (0 == this._reports.Length))
			{
				return;
			}
			
			bool bInitialNameExists = false;
			Xceed.Grid.DataRow dataRow = null;
			foreach(Caltavex.Common.Reporting.ProtectorReport report in this._reports)
			{
				string reportLastSaved = "";
				// A LastSaved equal to DateTimeNullValue leaves the cell empty, and any other time
				// is shown converted to local time.
				if(report.LastSaved != TimingUtils.DateTimeNullValue)
				{
				    reportLastSaved = report.LastSaved.ToLocalTime().ToString();
				}
				dataRow = this._AddNewRowToGrid(report.Name, report.Description, reportLastSaved, report.LastSavedBy);

				// Every row whose name matches the initial name is selected, and rows with other
				// names are explicitly unselected.
				if(report.Name.Equals(this._initialSelectedReportName))
				{
					bInitialNameExists = true;
					dataRow.IsSelected = true;
					this._SetCurrentReportByName(this._initialSelectedReportName);
				}
				else
				{
					dataRow.IsSelected = false;
				}
			}
			
			// When no row carries the initial name, the first row in sorted order (by name, as set
			// in InitControl) becomes the selection.
			if((this.reportsGrid.DataRows.Count > 0) && (!bInitialNameExists))
			{
				Xceed.Grid.DataRow selectFirstRow = this.reportsGrid.GetSortedDataRows(true)[0];
				selectFirstRow.IsSelected = true;
				this._SetCurrentReportByName((string)selectFirstRow.Cells[0].Value);
			}
		}

		private void _SetCurrentReportByName(string name)
		{
			// The lookup takes the first report with a matching name, and with no match the
			// selection becomes null. The selection event is raised either way.
			this._selectedReport = null;
			foreach(Caltavex.Common.Reporting.ProtectorReport report in this._reports)
			{
				if(report.Name == name)
				{
					this._selectedReport = report;
					break;
				}
			}
			this._FireSelectionChanged();
		}

		private Xceed.Grid.DataRow _AddNewRowToGrid(string reportName, string reportDescription, string reportLastSaved, string reportSavedBy)
		{
			Xceed.Grid.DataRow row = this.reportsGrid.DataRows.AddNew();
			row.BeginEdit();
			
			row.Cells[0].Value = reportName;
			row.Cells[0].ReadOnly = true;
			row.Cells[0].WordWrap = false;

		    row.Cells[1].Value = reportDescription;
            row.Cells[1].ReadOnly = true;
            
			row.Cells[2].Value = reportLastSaved;
			row.Cells[2].ReadOnly = true;
			
			row.Cells[3].Value = reportSavedBy;
			row.Cells[3].ReadOnly = true;
		    
			// Each cell, not just the row, gets click and double-click handlers, so selection and
			// launching follow a click on any cell.
			foreach(DataCell cell in row.Cells)
			{
				cell.Click += new EventHandler(this._RowReports_MouseDown);
				cell.DoubleClick += new EventHandler(this.reportsGrid_DoubleClick);
			}

			row.IsSelectedChanged += new EventHandler(this.GridRow_IsSelectedChanged);

			row.EndEdit();

			return row;
		}

		private void _RowReports_MouseDown(object sender, EventArgs e)
		{
			Xceed.Grid.DataCell cell = (Xceed.Grid.DataCell)sender;
			Xceed.Grid.CellRow relatedRow = cell.ParentRow;

			// Clears every selected row first so that only the clicked row ends up selected.
			this._RemoveSelectionFromAllRows();
			relatedRow.IsSelected = true;
		}

		private void GridRow_IsSelectedChanged(object sender, EventArgs e)
		{
			CellRow selectedRow = (CellRow)sender;
			// Only a row becoming selected updates the current report, and rows being unselected
			// are ignored. A row whose name cell does not hold a string is skipped.
			if (selectedRow.IsSelected)
			{
				string newSelectedPolicyName = selectedRow.Cells[0].Value as string;
				if(null == newSelectedPolicyName)
				{
					return;
				}

				this._SetCurrentReportByName(newSelectedPolicyName);
			}
		}

		#endregion

		#region Windows generated code

		private void InitializeComponent()
		{
			this.reportsGrid = new Xceed.Grid.GridControl();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			((System.ComponentModel.ISupportInitialize)(this.reportsGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			this.SuspendLayout();
			// 
			// reportsGrid
			// 
			this.reportsGrid.AllowCellNavigation = false;
			this.reportsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.reportsGrid.FixedHeaderRows.Add(this.columnManagerRow1);
			this.reportsGrid.Location = new System.Drawing.Point(0, 0);
			this.reportsGrid.Name = "reportsGrid";
			this.reportsGrid.ReadOnly = true;
			this.reportsGrid.SelectionMode = System.Windows.Forms.SelectionMode.One;
			this.reportsGrid.Size = new System.Drawing.Size(416, 208);
			this.reportsGrid.TabIndex = 0;
			this.reportsGrid.UIStyle = Xceed.UI.UIStyle.Whidbey;
			this.reportsGrid.Resize += new System.EventHandler(this._ResizeGridColumns);
			// 
			// ReportsGridControl
			// 
			this.Controls.Add(this.reportsGrid);
			this.Name = "ReportsGridControl";
			this.Size = new System.Drawing.Size(416, 208);
			((System.ComponentModel.ISupportInitialize)(this.reportsGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		private void _ResizeGridColumns(object sender, System.EventArgs e)
		{
			Xceed.Grid.GridControl grid = (Xceed.Grid.GridControl)sender;
            int iGridWidth = grid.ClientRectangle.Width;
		    // A grid narrower than the column count plus one pixel keeps its current widths.
		    if (iGridWidth < (this.reportsGrid.Columns.Count + 1))
		    {
		        return;
		    }
		    
            // Widths are counted in fifths of the client width. At 500 pixels each fifth is 99,
            // giving widths of 99, 198, 99 and 99; with the saved columns hidden, name gets 198
            // and description 297.
            int iColumnsWidth = iGridWidth / 5 - 1;
			// The Resize handler is wired before InitControl adds any columns, so this check
			// covers a grid with no columns yet.
			if (this.reportsGrid.Columns.Count > 0)
			{
				if(grid.Columns[2].Visible)
				{
					grid.Columns[0].Width = iColumnsWidth;
				}
				else
				{
					grid.Columns[0].Width = iColumnsWidth * 2;
				}
				if(grid.Columns[3].Visible)
				{
					grid.Columns[1].Width = iColumnsWidth *2;
				}
				else
				{
					grid.Columns[1].Width = iColumnsWidth * 3;
				}
				grid.Columns[2].Width = iColumnsWidth;
				grid.Columns[3].Width = iColumnsWidth;
			}
		}

		private void reportsGrid__MouseDown(object sender, EventArgs e)
		{
			// Clearing the selection here also raises OnSelectionChanged with null.
			this._selectedReport = null;
			this._RemoveSelectionFromAllRows();
			this._FireSelectionChanged();
		}

		private void reportsGrid_DoubleClick(object sender, EventArgs e)
		{
			// Launches whatever report is currently selected, which may be null after a click on
			// the grid itself.
			this._FireReportLaunched();
		}
	}
}
