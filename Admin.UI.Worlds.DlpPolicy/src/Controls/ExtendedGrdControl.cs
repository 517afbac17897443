/*
 * Wraps a grid in a user control that sets its own height to fit its rows and shows a description
 * row while it is empty. Callers define columns through ColumnList, whose ColumnAdded and
 * ColumnWidthChanged events mirror each Column into the grid, then add rows by id with AddRow,
 * passing plain values or CellInfo objects that give a cell its own choices, an empty state or a
 * click handler. Enum columns and cells get combo editors and viewers that map stored values to
 * display texts and images, and each of these goes into the components container so Dispose
 * releases it. Cell edits, selection changes, right clicks and double clicks are reported outward
 * as events that carry the row id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Grid;
using Xceed.Grid.Viewers;
using Xceed.Grid.Editors;
using Common = Caltavex.UI.Common;
using Caltavex.Utils;
using Caltavex.Utils.Resources;


namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
	/// <summary>
	/// Rows are identified by the object stored in each data row's Tag. AddRow keeps ids unique,
	/// and every lookup by id is a linear scan that compares with Equals, so its cost grows with
	/// the row count.
	/// </summary>
	public class ExtendedGrdControl : UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		#region C'tor
		public ExtendedGrdControl()
		{
			// The column list is created and its events hooked before InitializeComponent creates
			// grid_. That works because no column can be added until the constructor has returned.
			columns_ = new ColumnList();
			columns_.ColumnAdded += columns_ColumnAdded_;
			columns_.ColumnWidthChanged += columns_ColumnWidthChanged_;
			InitializeComponent();

			Caltavex.UI.Common.Utils.ControlUtils.SetGridStyle(grid_);

			grid_.AllowCellNavigation = true;
			grid_.SingleClickEdit = true;
			// Selection starts off; EnableSelection switches between no selection and single-row
			// selection.
			grid_.SelectionMode = SelectionMode.None;
			grid_.BorderStyle = BorderStyle.FixedSingle;

			emptyGridDescriptionRow_ = new TextRow();
			emptyGridDescriptionRow_.Font = LocalizationUtils.NormalFont;

			// InitializeComponent already put the column manager row into FixedHeaderRows, so the
			// description row is added after the headers. GetFittedHeight_ counts its height only
			// while it is visible.
			grid_.FixedHeaderRows.Add(emptyGridDescriptionRow_);

			// DefaultMaxVisibleRows is -1, meaning the fitted height is not capped by a row count.
			maxVisibleRows_ = DefaultMaxVisibleRows;
			internalResize_ = false;

			grid_.SelectedRowsChanged += grid_SelectedRowsChanged_;
			grid_.MouseClick += grid_MouseClick_;
			grid_.MouseWheel += grid_MouseWheel_;

			// One tooltip serves all link cells; it is set on grid_, and its text is swapped as
			// the mouse enters and leaves those cells.
			toolTip_ = new ToolTip();
		}
		#endregion

		#region Events
		/// <summary>
		/// Raised after any data cell's value changes, with the row id, the column and a snapshot
		/// of the whole row.
		/// </summary>
		public event EventHandler<GridEventArgs> CellValueChanged;
		public event EventHandler SelectionChanged;
		/// <summary>
		/// Raised on right clicks with the screen point; the handler decides what menu to show.
		/// </summary>
		public event DisplayContextMenuHandler DisplayContextMenu;
		public event RowDoubleClickedDelegate RowDoubleClicked;
		#endregion

		#region Methods
		/// <summary>
		/// Call after the columns are added and the control has its final width. It fits the height
		/// to the rows and splits the width evenly among the columns, which expects at least one
		/// column.
		/// </summary>
		public void Initialize()
		{
			AdjustLayout_(true);
			AdjustColumnsWidth_();
		}
		#endregion

		#region Properties
		public string EmptyGridDescription
		{
			get
			{
				return emptyGridDescriptionRow_.Text;
			}
			set
			{
				emptyGridDescriptionRow_.Text = value;
			}
		}

		/// <summary>
		/// Read by GetFittedHeight_ at the next layout. A negative value means no cap, and changing
		/// the value does not relayout by itself.
		/// </summary>
		public int MaxVisibleRows
		{
			get
			{
				return maxVisibleRows_;
			}
			set
			{
				maxVisibleRows_ = value;
			}
		}

		public bool EnableSelection
		{
			get
			{
				return grid_.SelectionMode != SelectionMode.None;
			}
			set
			{
				grid_.SelectionMode = value ? SelectionMode.One : SelectionMode.None;
			}
		}

		/// <summary>
		/// Not written by the designer. Reads the Tag of the first selected row, or null when none
		/// is selected; setting null clears the selection, and setting an unknown id throws
		/// ArgumentException.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SelectedRowId
		{
			get
			{
				if (grid_.SelectedRows.Count == 0)
					return null;

				return grid_.SelectedRows[0].Tag;
			}
			set
			{
				this.SelectRow_(value);
			}
		}

		/// <summary>
		/// Returns the grid row itself, or null when nothing is selected.
		/// </summary>
		public Row SelectedRow
		{
			get
			{
				if (grid_.SelectedRows.Count == 0)
					return null;

				return grid_.SelectedRows[0];
			}
		}

		public ColumnList Columns
		{
			get
			{
				return columns_;
			}
		}
		#endregion

		#region Row operations
		/// <summary>
		/// Adds a row tagged with id. The list must hold one item per column in column order, each
		/// either a value of the column's exact type or a CellInfo. Validation and the duplicate-id
		/// check both run before anything is added, so a rejected call leaves the grid unchanged.
		/// After the cells are filled, the row gets the fixed RowHeight and the control height is
		/// refitted.
		/// </summary>
		public void AddRow(object id, params object[] list)
		{
			this.ValidateParameters_(list);

			// Validate unique id
			foreach (DataRow row in grid_.DataRows)
				if (row.Tag.Equals(id))
					throw new ArgumentException("Duplicate row id");

			DataRow newRow = grid_.DataRows.AddNew();
			newRow.Tag = id;

			// Values and per-cell managers are set between BeginEdit and EndEdit, which commits
			// the new row.
			newRow.BeginEdit();
			for (int i = 0; i < list.GetLength(0); ++i)
			{
				if (list[i] is CellInfo)
				{
					CellInfo cellInfo = list[i] as CellInfo;
					newRow.Cells[i].Value = cellInfo.CellValue;

					// Set the cell to a non-editable style if the cellInfo cantains empty items
					if (cellInfo.IsEmpty)
					{
						// The viewer uses the column's own definition, so a null value matches
						// none of its values (unless that list holds null) and painting is left to
						// the grid.
						newRow.Cells[i].ReadOnly = true;
						newRow.Cells[i].CellViewerManager = new EnumCellViewer(columns_[i]);
						// Each manager created here goes into components, so Dispose releases it
						// with the control.
						components.Add(newRow.Cells[i].CellViewerManager);
					}
					else if (cellInfo.AvailableValues != null)
					{
						// A cell with its own choices gets a private Column built from the
						// column's name and type, so the Column constructor's checks apply again
						// to the cell's lists.
						Column newColumn = new Column(columns_[i].Name, columns_[i].Type, cellInfo.AvailableValues, cellInfo.DisplayValues, cellInfo.Images);
						newRow.Cells[i].CellEditorManager = new EnumCellEditor(newColumn);
						components.Add(newRow.Cells[i].CellEditorManager);

						// More than one choice gives a combo look; a single choice is painted as
						// plain text and made read-only below. For example, AvailableValues
						// holding only Low gives a read-only cell that shows its one display text.
						if (cellInfo.AvailableValues.Count > 1)
						{
							newRow.Cells[i].CellViewerManager = ComboBoxCellViewer.CreateComboBoxCellViewer(newColumn);
							components.Add(newRow.Cells[i].CellViewerManager);
						}
						else
						{
							newRow.Cells[i].CellViewerManager = new EnumCellViewer(newColumn);
							components.Add(newRow.Cells[i].CellViewerManager);
						}

						if (newColumn.Values.Count == 1)
							newRow.Cells[i].ReadOnly = true;
					}
					// A click handler turns the cell into a link: blue underlined text, plus hover
					// handlers that switch to a hand cursor and show the value as a tooltip.
					if (cellInfo.OnClick != null)
					{
						newRow.Cells[i].Click += cellInfo.OnClick;
						newRow.Cells[i].ForeColor = Color.Blue;
						newRow.Cells[i].Font = new Font(newRow.Cells[i].Font, FontStyle.Underline);
						newRow.Cells[i].MouseEnter += ExtendedGrdControl_MouseEnter;
						newRow.Cells[i].MouseLeave += ExtendedGrdControl_MouseLeave;
					}
				}
				else
				{
					newRow.Cells[i].Value = list[i];
				}
				// Every cell filled from the list reports its edits through CellValueChanged.
				newRow.Cells[i].ValueChanged += ExtendedGrdControl_ValueChanged;
			}

			// Click and DoubleClick are hooked on every cell, so right clicks can raise
			// DisplayContextMenu and double clicks report the row id.
			foreach (DataCell cell in newRow.Cells)
			{
				cell.Click += cell_Click_;
				cell.DoubleClick += cell_DoubleClick_;
			}
			newRow.EndEdit();
			// RowHeight is applied after EndEdit; GetFittedHeight_ sums these heights.
			newRow.Height = RowHeight;

			// Refits the height and hides the empty description now that a row exists.
			AdjustLayout_(true);
		}

		/// <summary>
		/// Removes the row whose Tag equals id and refits. An unknown id throws ArgumentException,
		/// and when the last row goes the empty description shows again.
		/// </summary>
		public void RemoveRow(object id)
		{
			DataRow row = null;

			foreach (DataRow cur in grid_.DataRows)
			{
				if (cur.Tag.Equals(id))
				{
					row = cur;
					break;
				}
			}

			if (row == null)
				throw new ArgumentException("unknown row id");

			row.Remove();

			AdjustLayout_(true);
		}

		public bool ShowHeaders
		{
			get
			{
				return columnManagerRow_.Visible;
			}
			set
			{
				columnManagerRow_.Visible = value;
				// The header height counts toward the fitted height only while the header is
				// visible, so toggling it refits.
				AdjustLayout_(true);
			}
		}

		public bool AllowColumnResize
		{
			get
			{
				return columnManagerRow_.AllowColumnResize;
			}
			set
			{
				columnManagerRow_.AllowColumnResize = value;
			}
		}

		/// <summary>
		/// Returns the row's current cell values keyed by each grid column's field name. An unknown
		/// id throws ArgumentException, and two columns with the same name would make
		/// Dictionary.Add throw.
		/// </summary>
		public Dictionary<string, object> GetRowValues(object rowId)
		{
			// find the row with the specified Id
			DataRow row = null;
			foreach (DataRow dataRow in grid_.DataRows)
			{
				if (dataRow.Tag.Equals(rowId))
				{
					row = dataRow;
					break;
				}
			}
			if (row == null)
				throw new ArgumentException("unknown row id");

			// build a values dictionary
			Dictionary<string, object> values = new Dictionary<string, object>(grid_.Columns.Count);
			for (int i = 0; i < grid_.Columns.Count; i++)
			{
				values.Add(grid_.Columns[i].FieldName, row.Cells[i].Value);
			}
			return values;
		}
		#endregion

		#region Extended grid operations
		/// <summary>
		/// Removes every row; the refit shrinks the control to its headers and shows the empty
		/// description.
		/// </summary>
		public void ClearData()
		{
			grid_.DataRows.Clear();
			AdjustLayout_(true);
		}
		#endregion

		#region Private members
		/// <summary>
		/// Checks a row's items against the columns before AddRow touches the grid. Types must
		/// match exactly, because GetType is compared rather than assignability. A plain enum item
		/// must be one of the column's Values. A non-empty CellInfo over an enum column needs
		/// values and display texts of equal count, images of the same count if given, no null
		/// text, and a CellValue among its choices. An empty CellInfo skips every type and value
		/// check.
		/// </summary>
		private void ValidateParameters_(object[] list)
		{
			ArgumentGuard.NotNull(list, "list");
			ArgumentGuard.NotNullOrEmpty(columns_, "Columns must be defined before adding a new row");

			// For example, three defined columns and a two-item list throw here.
			if (list.GetLength(0) != columns_.Count)
				throw new ArgumentException("Items count doesn't match columns");

			for (int i = 0; i < list.GetLength(0); ++i)
			{
				ArgumentGuard.NotNull(list[i], "param[" + i.ToString() + "]: Items cannot be null");

				if (list[i].GetType() != columns_[i].Type && !(list[i] is CellInfo))
					throw new ArgumentException("param[" + i.ToString() + "]: Incompatible item type");

				if (list[i] is CellInfo)
				{
					CellInfo cellInfo = list[i] as CellInfo;
					if (!cellInfo.IsEmpty)
					{
						if (cellInfo.CellValue.GetType() != columns_[i].Type)
							throw new ArgumentException("param[" + i.ToString() + "]: Incompatible item type");

						if (columns_[i].Type.IsEnum)
						{
							ArgumentGuard.NotNull(cellInfo.AvailableValues, "param[" + i.ToString() + "]: AvailableValues");
							ArgumentGuard.NotNull(cellInfo.DisplayValues, "param[" + i.ToString() + "]: DisplayValues");

							if (cellInfo.AvailableValues.Count != cellInfo.DisplayValues.Count)
								throw new ArgumentException("param[" + i.ToString() + "]: Uneven values and displayValues count");

							if (cellInfo.Images != null &&
								cellInfo.AvailableValues.Count != cellInfo.Images.Count)
								throw new ArgumentException("param[" + i.ToString() + "]: Uneven values and images count");

							foreach (string value in cellInfo.DisplayValues)
							{
								ArgumentGuard.NotNull(value, "param[" + i.ToString() + "]: Display value must not be null");
							}

							if (!cellInfo.AvailableValues.Contains(cellInfo.CellValue))
								throw new ArgumentException("param[" + i.ToString() + "]: Illegal value " + cellInfo.CellValue.ToString());
						}
					}
				}
				else
				{
					// For an enum column whose Values are A and B, a plain item equal to C throws
					// Illegal value C. String items need no membership check.
					if (list[i].GetType().IsEnum && !columns_[i].Values.Contains(list[i]))
						throw new ArgumentException("param[" + i.ToString() + "]: Illegal value " + list[i].ToString());
				}
			}
		}

		/// <summary>
		/// Each cell's ValueChanged event funnels here, with the changed cell as sender.
		/// </summary>
		private void ExtendedGrdControl_ValueChanged(object sender, EventArgs e)
		{
			this.FireCellValueChanged_(sender as DataCell);
		}

		// column added event received
		private void columns_ColumnAdded_(object sender, Column e)
		{
			// Mirrors the new Column into the grid under its Name, which
			// columns_ColumnWidthChanged_ later uses to find it.
			Xceed.Grid.Column newColumn = new Xceed.Grid.Column(e.Name, e.Type);
			grid_.Columns.Add(newColumn);

			// String columns are display-only. An enum column always gets a combo editor; it is
			// read-only when it offers a single value, and it shows a combo look only with more
			// than one value, otherwise its display text is painted.
			if(e.Type == typeof(string))
			{
				newColumn.ReadOnly = true;
			}
			else if (e.Type.IsEnum)
			{
				newColumn.ReadOnly = e.Values.Count == 1;

				newColumn.CellEditorManager = new EnumCellEditor(e);
				components.Add(newColumn.CellEditorManager);

				if (e.Values.Count > 1)
				{
					newColumn.CellViewerManager = ComboBoxCellViewer.CreateComboBoxCellViewer(e);
				}
				else
				{
					newColumn.CellViewerManager = new EnumCellViewer(e);
				}
				components.Add(newColumn.CellViewerManager);

			}

			// Widths are redistributed after every added column, so each addition resets grid
			// widths set before it.
			this.AdjustColumnsWidth_();
		}

		// adjust column widths to grid's width
		private void AdjustColumnsWidth_()
		{
			// Splits the grid's inner width evenly. With a grid width of 326 and a border width of
			// 1, 324 is shared: five columns get 64 each, and the remainder of 4 goes to the last
			// column, making it 68.
			int width = (grid_.Width - SystemInformation.BorderSize.Width * 2) / columns_.Count;

			foreach (Xceed.Grid.Column column in grid_.Columns)
			{
				column.Width = width;
			}

			// When the fitted height exceeds the client height, the last column is narrowed by the
			// vertical scroll bar width to leave room for the bar, instead of taking the
			// remainder.
			if (GetFittedHeight_() > grid_.ClientRectangle.Height)
				grid_.Columns[grid_.Columns.Count - 1].Width -= SystemInformation.VerticalScrollBarWidth;
			else
				grid_.Columns[grid_.Columns.Count - 1].Width += (grid_.Width - SystemInformation.BorderSize.Width * 2) % columns_.Count;
		}
		// column width changed event received
		private void columns_ColumnWidthChanged_(object sender, Column e)
		{
			// Setting a Column's Width reaches here through ColumnList; AdjustColumnsWidth_ writes
			// grid widths directly and does not update the Column objects.
			grid_.Columns[e.Name].Width = e.Width;
		}

		/// <summary>
		/// Does nothing without subscribers. Values are copied from the changed cell's row by
		/// index, one per defined column, so the event carries a snapshot of the whole row after
		/// the change.
		/// </summary>
		private void FireCellValueChanged_(Xceed.Grid.DataCell cell)
		{
			if (CellValueChanged != null)
			{
				object rowId = cell.ParentRow.Tag;
				int columnIndex = cell.ParentColumn.Index;
				string columnName = cell.ParentColumn.FieldName;
				object[] values = new object[columns_.Count];
				for (int i = 0; i < columns_.Count; ++i)
				{
					values[i] = cell.ParentRow.Cells[i].Value;
				}

				CellValueChanged(this, new GridEventArgs(rowId, columnIndex, columnName, values));
			}
		}

		// Resize event
		private void ExtendedGrdControl_Resize(object sender, EventArgs e)
		{
			// AdjustLayout_ sets this flag while it changes Height itself, so the Resize raised by
			// that change returns here instead of re-entering layout.
			if (internalResize_)
				return;

			AdjustLayout_(false); // adjust height only
		}

		/// <summary>
		/// With setGridHeight true, the control height becomes the fitted height plus one border
		/// width at the top and one at the bottom. With false, only the description row's
		/// visibility is updated. internalResize_ is cleared again on the way out.
		/// </summary>
		private void AdjustLayout_(bool setGridHeight)
		{
			internalResize_ = true;
			// The description row shows only while there are no data rows.
			emptyGridDescriptionRow_.Visible = grid_.DataRows.Count == 0;

			if (setGridHeight)
			{
				Height = GetFittedHeight_() + SystemInformation.BorderSize.Width * 2;
			}

			internalResize_ = false;
		}

		/// <summary>
		/// Sums the visible fixed header and footer rows and at most maxVisibleRows_ data rows. For
		/// example, with a 20-pixel header row, five 20-pixel data rows and a cap of 3, the result
		/// is 20 + 60 = 80.
		/// </summary>
		private int GetFittedHeight_()
		{
			int height = 0;

			foreach (Row header in grid_.FixedHeaderRows)
			{
				if (header.Visible)
					height += header.Height;
			}

			foreach (Row footer in grid_.FixedFooterRows)
			{
				if (footer.Visible)
					height += footer.Height;
			}

			// A negative cap means all rows are counted.
			int maxRows = (maxVisibleRows_ < 0) ? int.MaxValue : maxVisibleRows_;
			for (int i = 0; i < grid_.DataRows.Count && i < maxRows; ++i)
			{
				height += grid_.DataRows[i].Height;
			}

			return height;
		}

		private void grid_SelectedRowsChanged_(object sender, EventArgs e)
		{
			// Listeners get null args and read SelectedRowId or SelectedRow for the new selection.
			if (SelectionChanged != null)
				SelectionChanged(this, null);
		}

		/// <summary>
		/// Handles right clicks on the grid itself. The menu is offered only when the grid reports
		/// no selected value, and the click point is converted to screen coordinates for
		/// DisplayContextMenu. Right clicks on cells go through cell_Click_.
		/// </summary>
		private void grid_MouseClick_(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right)
				return;

			if (DisplayContextMenu == null)
				return;

			if (grid_.SelectedValue != null)
				return;

			Point position = grid_.PointToScreen(new Point(e.X, e.Y));
			DisplayContextMenu(position);
		}

		// Handle mouse wheel to scroll the container
		private void grid_MouseWheel_(object sender, MouseEventArgs e)
		{
			// Forwards wheel movement to the parent window as a posted message, so the containing
			// control can scroll.
			if (Parent != null && Parent.Handle != IntPtr.Zero)
			{
				const uint WM_MOUSEWHEEL = 0x20A;

				// WM_MOUSEWHEEL carries the wheel delta in the high word of wParam, with the
				// key-state low word left zero, and the position packed as X low and Y high in
				// lParam. A delta of 120 gives a wParam of 120 << 16 = 7864320.
				Interop.PostMessage(Parent.Handle, WM_MOUSEWHEEL,
					(IntPtr)(e.Delta << 16),
					(IntPtr)(e.X + (e.Y << 16)));
			}
		}

		/// <summary>
		/// Only right clicks matter. If the clicked cell's row is not already selected, it is made
		/// the sole selection first, so SelectedRowId names the clicked row when the menu handler
		/// runs. The event args are cast to MouseEventArgs, which assumes the grid passes mouse
		/// data with cell clicks.
		/// </summary>
		private void cell_Click_(object sender, EventArgs e)
		{
			DataCell cell = (DataCell)sender;
			CellRow row = cell.ParentRow;

			MouseEventArgs me = (MouseEventArgs)e;
			if (me.Button != MouseButtons.Right)
				return;

			if (DisplayContextMenu == null)
				return;

			if (!row.IsSelected)
			{
				grid_.SelectedRows.Clear();
				row.IsSelected = true;
			}

			Point position = cell.PointToScreen(new Point(me.X, me.Y));
			DisplayContextMenu(position);
		}

		/// <summary>
		/// Reports the id stored in the Tag of the clicked cell's row.
		/// </summary>
		private void cell_DoubleClick_(object sender, EventArgs e)
		{
			DataCell cell = (DataCell)sender;
			CellRow row = cell.ParentRow;

			if (RowDoubleClicked != null)
				RowDoubleClicked(row.Tag);
		}

		// Select a row by its ID
		void SelectRow_(object id)
		{
			// Null clears the selection. Any other id must match a row's Tag, or ArgumentException
			// is thrown before the current selection is touched.
			if (id == null)
			{
				grid_.SelectedRows.Clear();
				return;
			}

			DataRow row = null;

			foreach (DataRow cur in grid_.DataRows)
			{
				if (cur.Tag.Equals(id))
				{
					row = cur;
					break;
				}
			}

			if (row == null)
				throw new ArgumentException("unknown row id");

			// The old selection is cleared so exactly one row stays selected.
			grid_.SelectedRows.Clear();
			grid_.SelectedRows.Add(row);
		}

		/// <summary>
		/// Restores the arrow cursor and clears the tooltip text; hooked only on link cells, from
		/// AddRow.
		/// </summary>
		void ExtendedGrdControl_MouseLeave(object sender, EventArgs e)
		{
			Cursor = Cursors.Arrow;
			DataCell cell = sender as DataCell;
			if(cell != null && cell.Value != null)
				toolTip_.SetToolTip(grid_ ,String.Empty);
		}

		/// <summary>
		/// Null or empty values get neither the hand cursor nor a tooltip.
		/// </summary>
		void ExtendedGrdControl_MouseEnter(object sender, EventArgs e)
		{
			DataCell cell = sender as DataCell;
			if (cell != null && cell.Value != null && !cell.Value.Equals(String.Empty))
			{
				Cursor = Cursors.Hand;
				toolTip_.SetToolTip(grid_, cell.Value.ToString());
			}
		}
		#endregion
		
		#region IProvideLayoutInformation Members

		/// <summary>
		/// Both minimum and preferred size report the current size, so a layout manager keeps the
		/// height this control fits to its rows.
		/// </summary>
		Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.MinimumSize
		{
			get { return Size; }
		}

		Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.PreferredSize
		{
			get { return this.Size; }
		}

		#endregion

		#region Dispose
		/// <summary>
		/// Disposing components also disposes every editor and viewer manager that AddRow and
		/// columns_ColumnAdded_ added to it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Creates the grid docked to fill the control, with the column manager row as its first
		/// fixed header, and hooks Resize.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			grid_ = new Xceed.Grid.GridControl();
			columnManagerRow_ = new Xceed.Grid.ColumnManagerRow();
			((ISupportInitialize)grid_).BeginInit();
			((ISupportInitialize)columnManagerRow_).BeginInit();
			SuspendLayout();
			// 
			// grid_
			// 
			grid_.Dock = DockStyle.Fill;
			grid_.FixedHeaderRows.Add(columnManagerRow_);
			grid_.Location = new Point(0, 0);
			grid_.Name = "_grid";
			grid_.Size = new Size(326, 183);
			grid_.TabIndex = 1;
			// 
			// ExtendedGrdControl
			// 
			AutoScaleMode = AutoScaleMode.None;
			Controls.Add(grid_);
			Name = "ExtendedGrdControl";
			Size = new Size(326, 183);
			Resize += ExtendedGrdControl_Resize;
			((ISupportInitialize)grid_).EndInit();
			((ISupportInitialize)columnManagerRow_).EndInit();
			ResumeLayout(false);
		}
		#endregion

		#region Inner Classes
		/// <summary>
		/// Describes one column: a string column, or an enum column whose Values pair by index with
		/// DisplayValues and, optionally, Images. It derives from EventArgs so it can be the
		/// payload of ColumnList's events.
		/// </summary>
		public class Column : EventArgs
		{
			#region Constructor
			/// <summary>
			/// Passes no value lists, so it suits string columns; for an enum type the main
			/// constructor throws for the missing values.
			/// </summary>
			public Column(string name, Type type) : this(name, type, null, (IList<string>)null, null) { }

			/// <summary>A column with one display text (how the newer tabs give a text column).</summary>
			public Column(string name, Type type, IList<object> values, string displayValue, IList<Image> images) : this(name, type, values, new[] { displayValue }, images) { }

			/// <summary>A column of values and their display texts, without images.</summary>
			public Column(string name, Type type, IList<object> values, IList<string> displayValues) : this(name, type, values, displayValues, null) { }

			public Column(string name, Type type, IList<object> values, IList<string> displayValues, IList<Image> images)
			{
				if (string.IsNullOrEmpty(name))
					throw new ArgumentNullException("name");

				if (type == null)
					throw new ArgumentNullException("type");

				// Only string and enum columns are allowed; for example, a column of int throws
				// here.
				if (type != typeof(string) && !type.IsEnum)
					throw new ArgumentException("Invalid column type specified");

				// Enum columns need matching lists: values A and B with two display texts pass,
				// while two values with one text throw.
				if (type.IsEnum)
				{
					if (values == null)
						throw new ArgumentNullException("values");

					if (displayValues == null)
						throw new ArgumentNullException("displayValue");

					if (values.Count != displayValues.Count)
						throw new ArgumentException("Uneven values and displayValues count");

					if (images != null
						&& values.Count != images.Count)
						throw new ArgumentException("Uneven values and images count");

					foreach (string value in displayValues)
					{
						if (value == null)
							throw new ArgumentException("Display value must not be null");
					}
				}

				name_ = name;
				type_ = type;
				values_ = values;
				displayValues_ = displayValues;
				images_ = images;
				// New columns start 100 wide, but AdjustColumnsWidth_ sets grid widths without
				// reading this value.
				width_ = 100;
			}
			#endregion

			#region Events
			public event EventHandler WidthChanged;
			#endregion

			#region Public members
			private void FireWidthChanged_()
			{
				if (WidthChanged != null)
					WidthChanged(this, null);
			}

			public string Name
			{
				get
				{
					return name_;
				}
			}

			public Type Type
			{
				get
				{
					return type_;
				}
			}

			public IList<object> Values
			{
				get
				{
					return values_;
				}
			}

			public IList<string> DisplayValues
			{
				get
				{
					return displayValues_;
				}
			}

			public IList<Image> Images
			{
				get
				{
					return images_;
				}
			}

			/// <summary>
			/// Setting it raises WidthChanged, which ColumnList relays to the grid column of the
			/// same name. It fires even when the value is unchanged.
			/// </summary>
			public int Width
			{
				get
				{
					return width_;
				}
				set
				{
					width_ = value;
					FireWidthChanged_();
				}
			}
			#endregion

			#region Fields
			private string name_;
			private Type type_;
			private IList<object> values_;
			private IList<string> displayValues_;
			private IList<Image> images_;
			private int width_;
			#endregion
		}

		/// <summary>
		/// List of columns that raises ColumnAdded when Add or Insert adds an item and relays each
		/// item's width changes as ColumnWidthChanged. The control subscribes to both to keep its
		/// grid in step.
		/// </summary>
		public class ColumnList : IList<Column> 
		{
			#region Constructor
			public ColumnList()
			{
				columns_ = new System.Collections.Generic.List<Column>();
			}
			#endregion

			#region Events
			public event EventHandler<Column> ColumnAdded;
			public event EventHandler<Column> ColumnWidthChanged;
			#endregion

			#region Public members
			#region IList<> members
			public int IndexOf(Column item)
			{
				return columns_.IndexOf(item);
			}

			public void Insert(int index, Column item)
			{
				columns_.Insert(index, item);
				// ColumnAdded fires before the width subscription is made.
				FireColumnAdded_(item);
				item.WidthChanged += Column_WidthChanged;
			}

			public void RemoveAt(int index)
			{
				columns_.RemoveAt(index);
			}

			/// <summary>
			/// Finds the first column with the given name by linear scan; an unknown name throws
			/// ArgumentException.
			/// </summary>
			public Column this[string name]
			{
				get
				{
					Column column = null;
					foreach (Column item in columns_)
					{
						if(item.Name == name)
						{
							column = item;
							break;
						}
					}

					if (column == null)
						throw new ArgumentException(string.Format("Invalid column name '{0}'", name));

					return column;
				}
			}

			public Column this[int index]
			{
				get
				{
					return columns_[index];
				}
				set
				{
					columns_[index] = value;
				}
			}

			public void Add(Column item)
			{
				columns_.Add(item);
				FireColumnAdded_(item);
				item.WidthChanged += Column_WidthChanged;
			}

			public void Clear()
			{
				columns_.Clear();
			}

			public bool Contains(Column item)
			{
				return columns_.Contains(item);
			}

			public void CopyTo(Column[] array, int arrayIndex)
			{
				columns_.CopyTo(array, arrayIndex);
			}

			public int Count
			{
				get { return columns_.Count; }
			}

			public bool IsReadOnly
			{
				get { return columns_.IsReadOnly; }
			}

			public bool Remove(Column item)
			{
				return columns_.Remove(item);
			}

			public System.Collections.Generic.IEnumerator<Column> GetEnumerator()
			{
				return columns_.GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return columns_.GetEnumerator();
			}
			#endregion
			#endregion

			#region Private members
			private void FireColumnAdded_(Column column)
			{
				if (ColumnAdded != null)
					ColumnAdded(this, column);
			}

			private void FireColumnWidthChanged_(Column column)
			{
				if (ColumnWidthChanged != null)
					ColumnWidthChanged(this, column);
			}

			private void Column_WidthChanged(object sender, EventArgs e)
			{
				FireColumnWidthChanged_(sender as Column);
			}
			#endregion

			#region Fields
			IList<Column> columns_;
			#endregion
		}

		/// <summary>
		/// Immutable payload of CellValueChanged; Values is the row snapshot by column index.
		/// </summary>
		public class GridEventArgs : EventArgs
		{
			public GridEventArgs(object rowId, int columnIndex, string columnName, object[] values)
			{
				rowId_ = rowId;
				columnIndex_ = columnIndex;
				columnName_ = columnName;
				values_ = values;
			}

			#region Properties
			public object RowId
			{
				get { return rowId_; }
			}

			public object[] Values
			{
				get { return values_; }
			}

			public int ColumnIndex
			{
				get { return columnIndex_; }
			}

			public string ColumnName
			{
				get { return columnName_; }
			}
			#endregion

			#region Fields
			private readonly object rowId_;
			private readonly object[] values_;
			private readonly int columnIndex_;
			private readonly string columnName_;
			#endregion
		}

		/// <summary>
		/// Combo editor for enum values. One combo_ instance serves every cell that uses this
		/// editor, so SetControlValueCore records the cell being edited, and a selection change
		/// writes the chosen value straight into that cell.
		/// </summary>
		private class EnumCellEditor : ComboBoxEditor
		{
			#region Constructor
			public EnumCellEditor(Column column)
			{
				column_ = column;
				activeCell_ = null;
				combo_ = new Xceed.Editors.WinComboBox();
				combo_.UIStyle = Xceed.UI.UIStyle.Office2007;
				combo_.AllowFreeText = false;
				combo_.AllowDropDown = true;
				combo_.DropDownControl.Font = LocalizationUtils.NormalFont;

				// With images, a 19-wide image column comes first in each item, and a 16 by 16
				// picture box docked left shows the selected item's image.
				if (column.Images != null)
				{
					combo_.Columns.Add(new Xceed.Editors.ColumnInfo(ComboColumns.Image, typeof(Image)));
					combo_.Columns[ComboColumns.Image].Width = 19;

					PictureBox pictureBox = new PictureBox();

					pictureBox.Name = ComboPictureBoxName;
					pictureBox.Size = new Size(ComboImageSize, ComboImageSize);
					pictureBox.SizeMode = PictureBoxSizeMode.Normal;
					combo_.Controls.Add(pictureBox);
					pictureBox.Dock = DockStyle.Left;
				}

				combo_.Columns.Add(new Xceed.Editors.ColumnInfo(ComboColumns.Name, typeof(string)));
				// The name column holds the text shown, per DisplayFormat, and its width is fitted
				// from the drop-down's matching column.
				combo_.Columns[ComboColumns.Name].Width = combo_.DropDownControl.Columns[ComboColumns.Name].GetFittedWidth();

				// The value column is hidden and serves as the ValueMember, so the combo displays
				// the text and returns the enum value.
				combo_.Columns.Add(new Xceed.Editors.ColumnInfo(ComboColumns.Value, column.Type));
				combo_.Columns[ComboColumns.Value].Visible = false;
				combo_.DisplayFormat = string.Concat("%", ComboColumns.Name, "%");
				combo_.ValueMember = ComboColumns.Value;
				combo_.MaxDropDownItems = ComboMaxDropdownItems;
				combo_.Tag = column;
				combo_.BorderStyle = Xceed.Editors.EnhancedBorderStyle.None;
				combo_.TextPadding = new Xceed.Editors.Margins(1, 0, 0, 0);
				combo_.SelectedItemChanged += combo_SelectedItemChanged_;

				// Items are built by index from Values, DisplayValues and Images, so their order
				// and counts must match, as Column's constructor checks.
				for (int i = 0; i < column.Values.Count; i++)
				{
					if (column.Images != null)
						combo_.Items.Add(new object[] { column.Images[i], column.DisplayValues[i], column.Values[i] });
					else
						combo_.Items.Add(new object[] { column.DisplayValues[i], column.Values[i] });
				}

				combo_.Resize += combo_Resize_;
			}
			#endregion

			#region Private members
			private void combo_SelectedItemChanged_(object sender, EventArgs e)
			{
				// Copies the hidden value of the chosen item into the cell being edited, then
				// refreshes the picture box when the column has images.
				activeCell_.Value = combo_.SelectedItem[ComboColumns.Value];
				if (column_.Images == null)
					return;

				PictureBox thePic = combo_.Controls[ComboPictureBoxName] as PictureBox;

				thePic.Image = combo_.SelectedItem[ComboColumns.Image] as Image;
			}
			#endregion

			#region Overrode Methods
			protected override void SetControlValueCore(Control control, Cell cell)
			{
				activeCell_ = cell;
				base.SetControlValueCore(control, cell);
			}
			private abstract class ComboColumns
			{
				public static readonly string Name = "name";
				public static readonly string Value = "value";
				public static readonly string Image = "image";
			}
			#endregion

			#region Protected members
			/// <summary>
			/// SingleInstance, together with CreateControl returning the same combo_, makes the
			/// editor reuse one control.
			/// </summary>
			protected override CreateControlMode CreateControlMode
			{
				get
				{
					return CreateControlMode.SingleInstance;
				}
			}

			protected override Control CreateControl()
			{
				return combo_;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing && (combo_ != null))
				{
					combo_.Dispose();
				}

				base.Dispose(disposing);
			}

			/// <summary>
			/// Keeps the drop-down list as wide as the combo.
			/// </summary>
			private void combo_Resize_(object sender, EventArgs e)
			{
				combo_.DropDownControl.Width = combo_.Width;
			}
			#endregion

			#region Fields
			private Xceed.Editors.WinComboBox combo_;
			private Column column_;

			private Cell activeCell_;

			private const int ComboMaxDropdownItems = 5;
			private const string ComboPictureBoxName = "pictureBox";
			#endregion
		}

		/// <summary>
		/// Viewer that draws enum cells as a combo built the same way as EnumCellEditor's, without
		/// writing values back; its selection handler only updates the picture box.
		/// </summary>
		private class ComboBoxCellViewer : ComboBoxViewer
		{
			#region Constructor
			public ComboBoxCellViewer(Column column, Xceed.Editors.WinComboBox combo)
				: base(combo)
			{
				column_ = column;
				combo_ = combo;
				combo_.SelectedItemChanged += combo_SelectedItemChanged_;
			}
			#endregion

			#region Public members
			public static ComboBoxCellViewer CreateComboBoxCellViewer(Column column)
			{
				Xceed.Editors.WinComboBox combo = new Xceed.Editors.WinComboBox();
				combo.UIStyle = Xceed.UI.UIStyle.Office2007;
				combo.AllowFreeText = false;
				combo.AllowDropDown = true;

				if (column.Images != null)
				{
					combo.Columns.Add(new Xceed.Editors.ColumnInfo(ComboColumns.Image, typeof(Image)));
					combo.Columns[ComboColumns.Image].Width = 19;
					PictureBox pictureBox = new PictureBox();

					pictureBox.Name = ComboPictureBoxName;
					pictureBox.Size = new Size(ComboImageSize, ComboImageSize);
					pictureBox.SizeMode = PictureBoxSizeMode.Normal;
					combo.Controls.Add(pictureBox);
					pictureBox.Dock = DockStyle.Left;
				}

				combo.Columns.Add(new Xceed.Editors.ColumnInfo(ComboColumns.Name, typeof(string)));
				combo.Columns[ComboColumns.Name].Width = combo.DropDownControl.Columns[ComboColumns.Name].GetFittedWidth();

				combo.Columns.Add(new Xceed.Editors.ColumnInfo(ComboColumns.Value, column.Type));
				combo.Columns[ComboColumns.Value].Visible = false;
				combo.DisplayFormat = string.Concat("%", ComboColumns.Name, "%");
				combo.ValueMember = ComboColumns.Value;
				combo.MaxDropDownItems = ComboMaxDropdownItems;
				combo.Tag = column;
				combo.BorderStyle = Xceed.Editors.EnhancedBorderStyle.None;
				combo.TextPadding = new Xceed.Editors.Margins(1, 0, 0, 0);

				for (int i = 0; i < column.Values.Count; i++)
				{
					if (column.Images != null)
						combo.Items.Add(new object[] { column.Images[i], column.DisplayValues[i], column.Values[i] });
					else
						combo.Items.Add(new object[] { column.DisplayValues[i], column.Values[i] });
				}

				return new ComboBoxCellViewer(column, combo);
			}
			#endregion

			#region Private members
			private abstract class ComboColumns
			{
				public static readonly string Name = "name";
				public static readonly string Value = "value";
				public static readonly string Image = "image";
			}
			private void combo_SelectedItemChanged_(object sender, EventArgs e)
			{
				if (column_.Images == null)
					return;

				PictureBox thePic = combo_.Controls[ComboPictureBoxName] as PictureBox;

				thePic.Image = combo_.SelectedItem[ComboColumns.Image] as Image;
			}
			#endregion

			#region Protected members
			protected override void Dispose(bool disposing)
			{
				if (disposing && (combo_ != null))
				{
					combo_.Dispose();
				}

				base.Dispose(disposing);
			}
			#endregion

			#region Fields
			private Xceed.Editors.WinComboBox combo_;
			private Column column_;
			private const int ComboMaxDropdownItems = 5;
			private const string ComboPictureBoxName = "pictureBox";
			#endregion
		}

		/// <summary>
		/// Paints an enum cell as its display text, with its image first when the column has
		/// images.
		/// </summary>
		private class EnumCellViewer : CellViewerManager
		{
			#region Constructor
			public EnumCellViewer(Column column)
			{
				column_ = column;
			}
			#endregion

			#region Private members
			protected override void PaintCellForeground(Cell cell, GridPaintEventArgs e, ref bool handled)
			{
				// A value not found in Values, or a column with no Values, leaves handled false,
				// so the grid paints the cell normally.
				int index = column_.Values == null ? -1 : column_.Values.IndexOf(cell.Value);
				if (index == -1)
					return;

				if (column_.Images != null)
				{
					e.Graphics.DrawImage(column_.Images[index], 1, 1);
				}
				// Text starts at x 0, or at ComboImageSize (16) when an image drawn at (1, 1)
				// precedes it.
				e.Graphics.DrawString(column_.DisplayValues[index], cell.Font,
									  new SolidBrush(cell.ForeColor), column_.Images == null ? 0 : ComboImageSize, 1);
				handled = true;
			}
			#endregion

			#region Fields

			private Column column_;
			#endregion
		}

		/// <summary>
		/// Per-cell settings passed to AddRow in place of a plain value: the cell's own choice
		/// lists, an empty flag that makes the cell read-only, and an optional click handler that
		/// turns the cell into a link.
		/// </summary>
		public class CellInfo
		{
			#region Fields

			private IList<object> availableValues_;
			private IList<string> displayValues_;
			private IList<Image> images_;
			private Object cellValue_;
			private Boolean isEmpty_;
			private EventHandler onClick_;
			#endregion
			#region Constructors

			public CellInfo(Object cellValue, IList<object> availableValues, IList<string> displayValues, IList<Image> images)
			{
				availableValues_ = availableValues;
				displayValues_ = displayValues;
				images_ = images;
				cellValue_ = cellValue;
				isEmpty_ = false;
				onClick_ = null;
			}

			/// <summary>A non-empty cell with its own choices, without images.</summary>
			public CellInfo(Object cellValue, IList<object> availableValues, IList<string> displayValues) : this(cellValue, availableValues, displayValues, null) { }

			/// <summary>
			/// Only true is accepted; false throws InvalidOperationException. The parameterless
			/// constructor builds the same empty cell.
			/// </summary>
			public CellInfo(bool isEmpty)
				: this(null, null, null, null)
			{
				if (!isEmpty)
					throw new InvalidOperationException("For non empty cell use another C'tor");
				isEmpty_ = true;
			}

			public CellInfo()
				: this(true)
			{
			}
			#endregion

			#region Properties

			public IList<object> AvailableValues
			{
				get { return availableValues_; }
				set { availableValues_ = value; }
			}

			public IList<string> DisplayValues
			{
				get { return displayValues_; }
				set { displayValues_ = value; }
			}

			public IList<Image> Images
			{
				get { return images_; }
				set { images_ = value; }
			}

			public object CellValue
			{
				get { return cellValue_; }
				set { cellValue_ = value; }
			}

			public bool IsEmpty
			{
				get { return isEmpty_; }
				set { isEmpty_ = value; }
			}

			public EventHandler OnClick
			{
				get { return onClick_; }
				set { onClick_ = value; }
			}
			#endregion
			/// <summary>
			/// called on click
			/// </summary>
			/// <param name="cell">The cell that was clicked by the user</param>
		public delegate void OnClickDelegate(CellInfo cell);
	}
		#endregion

		#region Events
		public delegate void DisplayContextMenuHandler(Point position);
		public delegate void RowDoubleClickedDelegate(object rowId);
		#endregion

		#region Members

		/// <summary>
		/// Fixed height given to every data row added by AddRow.
		/// </summary>
		const int RowHeight = 20;
		/// <summary>
		/// Image size used by the picture boxes in the combos and as the text offset in
		/// EnumCellViewer.
		/// </summary>
		protected const int ComboImageSize = 16;
		private const int DefaultMaxVisibleRows = -1;

		ColumnList columns_;
		TextRow emptyGridDescriptionRow_;
		/// <summary>
		/// The max number of visible rows. -1 indicated infinite rows
		/// </summary>
		int maxVisibleRows_;

		/// <summary>
		/// Re-entry guard set by AdjustLayout_ while it resizes the control.
		/// </summary>
		bool internalResize_;

		ToolTip toolTip_;

		/// <summary>
		/// Holds the editors and viewers created at run time alongside the designer's own
		/// components; disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private Xceed.Grid.GridControl grid_;
		private Xceed.Grid.ColumnManagerRow columnManagerRow_;
		#endregion

	}
}
