// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the grid control.

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Grid.Collections;
using Xceed.Grid.Editors;

namespace Xceed.Grid
{
    /// <summary>
    /// A grid that draws its header rows, data rows (sorted, optionally grouped) and footer rows,
    /// lets the user select rows, sort by a column title, resize columns and edit cells.
    /// </summary>
    public class GridControl : Control, ISupportInitialize
    {
        private readonly ColumnList columns_;
        private readonly DataRowList dataRows_;
        private readonly RowList fixedHeaderRows_;
        private readonly RowList fixedFooterRows_;
        private readonly SelectedRowList selectedRows_;
        private readonly SortedColumnList sortedColumns_;
        private readonly GroupList groupTemplates_ = new GroupList();
        private readonly GroupList groups_ = new GroupList();
        private readonly List<VisualGridElementStyle> dataRowTemplateStyles_ = new List<VisualGridElementStyle>();
        private readonly VScrollBar vScroll_ = new VScrollBar();
        private readonly HScrollBar hScroll_ = new HScrollBar();
        private DataRow dataRowTemplate_;
        private object dataSource_;
        private System.Data.DataTable boundTable_;
        private bool layoutValid_;
        private List<Row> headers_ = new List<Row>();
        private List<Row> footers_ = new List<Row>();
        private List<Row> body_ = new List<Row>();
        private List<Column> visibleColumns_ = new List<Column>();
        private int bodyHeight_;
        private int columnsWidth_;
        private int columnsVersion_;
        private Row currentRow_;
        private Cell currentCell_;
        private Row anchorRow_;
        private Cell editedCell_;
        private Control editControl_;
        private ICellEditor editor_;
        private CellEditorManager defaultEditor_;
        private Cell hoverCell_;
        private Row hoverRow_;
        private Column resizing_;
        private int resizeStartX_;
        private int resizeStartWidth_;
        private Cell clickCell_;
        private int selectionUpdates_;
        private bool selectionDirty_;
        private Column firstVisibleColumn_;
        private SelectionMode selectionMode_ = SelectionMode.MultiExtended;
        private BorderStyle borderStyle_ = BorderStyle.FixedSingle;
        private Color gridLineColor_ = SystemColors.Control;
        private GridScrollBars scrollBars_ = GridScrollBars.Both;

        /// <summary>Raised when the selected rows change.</summary>
        public event EventHandler SelectedRowsChanged;

        /// <summary>Raised when the current row changes.</summary>
        public event EventHandler CurrentRowChanged;

        /// <summary>Raised when the current cell changes.</summary>
        public event EventHandler CurrentCellChanged;

        /// <summary>Raised after the data rows are sorted again.</summary>
        public event EventHandler Sorted;

        /// <summary>Raised after UpdateGrouping has grouped the data rows.</summary>
        public event EventHandler GroupingUpdated;

        /// <summary>Raised when the first shown column changes as the grid scrolls sideways.</summary>
        public event EventHandler FirstVisibleColumnChanged;

        /// <summary>Raised before a data row is added.</summary>
        public event AddingDataRowEventHandler AddingDataRow;

        /// <summary>Creates an empty grid.</summary>
        public GridControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            columns_ = new ColumnList(this);
            dataRows_ = new DataRowList(this);
            fixedHeaderRows_ = new RowList(this);
            fixedFooterRows_ = new RowList(this);
            selectedRows_ = new SelectedRowList(this);
            sortedColumns_ = new SortedColumnList(this);
            RowSelectorPane = new RowSelectorPane();
            SideMargin = new SideMargin();
            FixedColumnSplitter = new FixedColumnSplitter();
            BackColor = SystemColors.Window;
            ForeColor = SystemColors.WindowText;
            SelectionBackColor = SystemColors.Highlight;
            SelectionForeColor = SystemColors.HighlightText;
            InactiveSelectionBackColor = SystemColors.Control;
            InactiveSelectionForeColor = SystemColors.ControlText;
            ErrorBackColor = Color.MistyRose;
            ErrorForeColor = SystemColors.WindowText;
            AllowCellNavigation = true;
            ShowFocusRectangle = true;
            AllowDrop = true;
            vScroll_.Visible = hScroll_.Visible = false;
            vScroll_.Scroll += delegate { LeaveEdit(true); Invalidate(); };
            hScroll_.Scroll += delegate { LeaveEdit(true); ScrolledSideways_(); Invalidate(); };
            Controls.Add(vScroll_);
            Controls.Add(hScroll_);
            Size = new Size(200, 150);
        }

        #region Content

        /// <summary>The columns.</summary>
        public ColumnList Columns { get { return columns_; } }

        /// <summary>The data rows, in the order they were added.</summary>
        public DataRowList DataRows { get { return dataRows_; } }

        /// <summary>The rows shown above the data rows (column manager row, text rows...).</summary>
        public RowList FixedHeaderRows { get { return fixedHeaderRows_; } }

        /// <summary>The rows shown below the data rows.</summary>
        public RowList FixedFooterRows { get { return fixedFooterRows_; } }

        /// <summary>The selected rows.</summary>
        public SelectedRowList SelectedRows { get { return selectedRows_; } }

        /// <summary>The columns the data rows are sorted by.</summary>
        public SortedColumnList SortedColumns { get { return sortedColumns_; } }

        /// <summary>The group templates the data rows are grouped by (the first one is used).</summary>
        public GroupList GroupTemplates { get { return groupTemplates_; } }

        /// <summary>The groups made by the last grouping.</summary>
        public GroupList Groups
        {
            get { EnsureLayout_(); return groups_; }
        }

        /// <summary>Styles given in turn to the data rows as they are added.</summary>
        public List<VisualGridElementStyle> DataRowTemplateStyles { get { return dataRowTemplateStyles_; } }

        /// <summary>The row new data rows are made like.</summary>
        public DataRow DataRowTemplate
        {
            get { return dataRowTemplate_; }
            set { dataRowTemplate_ = value; if (value != null) { value.grid_ = this; } }
        }

        /// <summary>A DataTable or DataView whose columns and rows the grid shows; cell edits go back to it.</summary>
        public object DataSource
        {
            get { return dataSource_; }
            set { Bind_(value); }
        }

        /// <summary>Removes every data row.</summary>
        public void Clear()
        {
            dataRows_.Clear();
        }

        /// <summary>The data rows in the order they are shown.</summary>
        public ReadOnlyDataRowList GetSortedDataRows(bool recursive)
        {
            return new ReadOnlyDataRowList(SortedDataRows_());
        }

        /// <summary>Groups the data rows again by the group templates.</summary>
        public void UpdateGrouping()
        {
            InvalidateLayout();
            EnsureLayout_();
            if (GroupingUpdated != null)
            {
                GroupingUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>Gives the grid, its column manager rows and its data row template the looks of a style sheet.</summary>
        public void ApplyStyleSheet(StyleSheet styleSheet)
        {
            GridStyle g = styleSheet.Grid;
            if (g.Font != null) { Font = g.Font; }
            if (!g.ForeColor.IsEmpty) { ForeColor = g.ForeColor; }
            if (!g.BackColor.IsEmpty) { BackColor = g.BackColor; }
            if (!g.SelectionBackColor.IsEmpty) { SelectionBackColor = g.SelectionBackColor; }
            if (!g.SelectionForeColor.IsEmpty) { SelectionForeColor = g.SelectionForeColor; }
            if (!g.InactiveSelectionBackColor.IsEmpty) { InactiveSelectionBackColor = g.InactiveSelectionBackColor; }
            if (!g.InactiveSelectionForeColor.IsEmpty) { InactiveSelectionForeColor = g.InactiveSelectionForeColor; }
            if (!g.GridLineColor.IsEmpty) { GridLineColor = g.GridLineColor; }
            foreach (Row row in fixedHeaderRows_)
            {
                if (row is ColumnManagerRow) { styleSheet.ColumnManagerRow.ApplyTo(row); }
            }
            if (dataRowTemplate_ != null) { styleSheet.DataRows.ApplyTo(dataRowTemplate_); }
            Invalidate();
        }

        #endregion

        #region Appearance and behaviour settings

        /// <summary>Whether cells can't be edited.</summary>
        public bool ReadOnly { get; set; }

        /// <summary>Whether cells can be made current (and so edited).</summary>
        public bool AllowCellNavigation { get; set; }

        /// <summary>Whether one click on a cell starts editing it.</summary>
        public bool SingleClickEdit { get; set; }

        /// <summary>When cells show their editors without being edited.</summary>
        public CellEditorDisplayConditions CellEditorDisplayConditions { get; set; }

        /// <summary>How many rows can be selected.</summary>
        public SelectionMode SelectionMode
        {
            get { return selectionMode_; }
            set { selectionMode_ = value; if (value == SelectionMode.None) { selectedRows_.Clear(); } }
        }

        /// <summary>Whether the selection is hidden while the grid has no focus.</summary>
        public bool HideSelection { get; set; }

        /// <summary>Whether the current cell is outlined.</summary>
        public bool ShowFocusRectangle { get; set; }

        /// <summary>Whether only the current cell is highlighted in a selected row.</summary>
        public bool ClipCurrentCellSelection { get; set; }

        /// <summary>Whether tree lines are drawn for groups.</summary>
        public bool ShowTreeLines { get; set; }

        /// <summary>Whether the grid keeps its own colours rather than its style's.</summary>
        public bool OverrideUIStyle { get; set; }

        /// <summary>The visual style of the grid.</summary>
        public Xceed.UI.UIStyle UIStyle { get; set; }

        /// <summary>The background of selected rows (Transparent keeps the rows' own).</summary>
        public Color SelectionBackColor { get; set; }

        /// <summary>The text colour of selected rows.</summary>
        public Color SelectionForeColor { get; set; }

        /// <summary>The background of selected rows while the grid has no focus.</summary>
        public Color InactiveSelectionBackColor { get; set; }

        /// <summary>The text colour of selected rows while the grid has no focus.</summary>
        public Color InactiveSelectionForeColor { get; set; }

        /// <summary>The background of a cell holding an invalid value.</summary>
        public Color ErrorBackColor { get; set; }

        /// <summary>The text colour of a cell holding an invalid value.</summary>
        public Color ErrorForeColor { get; set; }

        /// <summary>How invalid values are reported.</summary>
        public ErrorBehaviors ErrorBehaviors { get; set; }

        /// <summary>How the error icon blinks.</summary>
        public ErrorBlinkStyle ErrorBlinkStyle { get; set; }

        /// <summary>The colour of the lines between cells (Transparent for none).</summary>
        public Color GridLineColor
        {
            get { return gridLineColor_; }
            set { gridLineColor_ = value; Invalidate(); }
        }

        /// <summary>The border drawn around the grid.</summary>
        public BorderStyle BorderStyle
        {
            get { return borderStyle_; }
            set { borderStyle_ = value; InvalidateLayout(); }
        }

        /// <summary>Which scroll bars show when the content does not fit.</summary>
        public GridScrollBars ScrollBars
        {
            get { return scrollBars_; }
            set { scrollBars_ = value; InvalidateLayout(); }
        }

        /// <summary>The pane of row selectors left of the rows.</summary>
        public RowSelectorPane RowSelectorPane { get; private set; }

        /// <summary>The margin left of the rows.</summary>
        public SideMargin SideMargin { get; private set; }

        /// <summary>The splitter after the fixed columns.</summary>
        public FixedColumnSplitter FixedColumnSplitter { get; private set; }

        /// <summary>The first column shown at the left.</summary>
        public Column FirstVisibleColumn
        {
            get { EnsureLayout_(); return firstVisibleColumn_; }
        }

        #endregion

        #region Current row, current cell and selection

        /// <summary>The current row, or null.</summary>
        public Row CurrentRow
        {
            get { return currentRow_; }
            set { SetCurrent_(value, value is CellRow && currentCell_ != null && currentCell_.ParentColumn != null ? ((CellRow)value).Cells[currentCell_.ParentColumn] : null); }
        }

        /// <summary>The current cell, or null.</summary>
        public Cell CurrentCell
        {
            get { return currentCell_; }
            set { SetCurrent_(value != null ? value.ParentRow : currentRow_, value); }
        }

        /// <summary>The value of the current cell when its row is selected, otherwise null.</summary>
        public object SelectedValue
        {
            get { return currentCell_ != null && currentRow_ != null && currentRow_.IsSelected ? currentCell_.Value : null; }
        }

        private void SetCurrent_(Row row, Cell cell)
        {
            if (row != null && !(row is CellRow && row.AllowCellNavigation))
            {
                cell = null;
            }
            if (editedCell_ != null && editedCell_ != cell && !LeaveEdit(true))
            {
                return;
            }
            bool rowChanged = row != currentRow_, cellChanged = cell != currentCell_;
            currentRow_ = row;
            currentCell_ = cell;
            if (rowChanged && CurrentRowChanged != null)
            {
                CurrentRowChanged(this, EventArgs.Empty);
            }
            if (cellChanged && CurrentCellChanged != null)
            {
                CurrentCellChanged(this, EventArgs.Empty);
            }
            Invalidate();
        }

        internal void SelectionChanged()
        {
            if (selectionUpdates_ > 0)
            {
                selectionDirty_ = true;
                return;
            }
            Invalidate();
            if (SelectedRowsChanged != null)
            {
                SelectedRowsChanged(this, EventArgs.Empty);
            }
        }

        private void SelectRows_(IEnumerable<Row> rows, bool clear)
        {
            selectionUpdates_++;
            try
            {
                HashSet<Row> wanted = new HashSet<Row>(rows);
                if (clear)
                {
                    foreach (Row r in new List<Row>(selectedRows_))
                    {
                        if (!wanted.Contains(r))
                        {
                            selectedRows_.Remove(r);
                        }
                    }
                }
                foreach (Row r in rows)
                {
                    if (!selectedRows_.Contains(r))
                    {
                        selectedRows_.Add(r);
                    }
                }
            }
            finally
            {
                selectionUpdates_--;
            }
            if (selectionDirty_)
            {
                selectionDirty_ = false;
                SelectionChanged();
            }
        }

        internal bool ShowsSelection(Row row)
        {
            return (Focused || ContainsFocus || !HideSelection) && selectedRows_.Contains(row);
        }

        internal Color ActiveSelectionBackColor
        {
            get { return Focused || ContainsFocus ? SelectionBackColor : InactiveSelectionBackColor; }
        }

        internal Color ActiveSelectionForeColor
        {
            get { return Focused || ContainsFocus ? SelectionForeColor : InactiveSelectionForeColor; }
        }

        #endregion

        #region Rows, columns and binding (called by the collections)

        internal DataRow CreateDataRow()
        {
            if (dataRowTemplate_ != null)
            {
                EnsureCells(dataRowTemplate_);
            }
            DataRow row = dataRowTemplate_ != null ? (DataRow)dataRowTemplate_.CreateInstanceInternal() : new DataRow();
            if (dataRowTemplateStyles_.Count > 0)
            {
                dataRowTemplateStyles_[dataRows_.Count % dataRowTemplateStyles_.Count].ApplyTo(row);
            }
            return row;
        }

        internal void DataRowAdded(DataRow row)
        {
            if (AddingDataRow != null)
            {
                AddingDataRow(this, new AddingDataRowEventArgs(row));
            }
            InvalidateLayout();
        }

        internal void RowDetached(Row row)
        {
            if (selectedRows_.Contains(row))
            {
                selectedRows_.Remove(row);
            }
            if (editedCell_ != null && editedCell_.ParentRow == row)
            {
                LeaveEdit(false);
            }
            if (currentRow_ == row)
            {
                SetCurrent_(null, null);
            }
            if (anchorRow_ == row) { anchorRow_ = null; }
            if (hoverRow_ == row) { hoverRow_ = null; hoverCell_ = null; }
        }

        internal void ColumnsChanged()
        {
            columnsVersion_++;
            InvalidateLayout();
        }

        internal void ColumnSortChanged(Column column)
        {
            if (column.SortDirection == SortDirection.None)
            {
                sortedColumns_.Remove(column);
            }
            else if (!sortedColumns_.Contains(column))
            {
                sortedColumns_.Add(column);
            }
            InvalidateLayout();
            RaiseSorted_();
        }

        internal void SortBy(Column column, SortDirection direction)
        {
            LeaveEdit(true);
            foreach (Column c in new List<Column>(sortedColumns_))
            {
                if (c != column) { sortedColumns_.Remove(c); }
            }
            column.SortDirection = direction;
        }

        private void RaiseSorted_()
        {
            if (Sorted != null)
            {
                Sorted(this, EventArgs.Empty);
            }
        }

        internal void CellValueChanged(Cell cell)
        {
            if (cell.ParentRow is DataRow && (sortedColumns_.Contains(cell.ParentColumn) || groupTemplates_.Count > 0))
            {
                InvalidateLayout();
            }
            Invalidate();
        }

        /// <summary>Gives a row one cell per column, in column order.</summary>
        internal void EnsureCells(CellRow row)
        {
            if (row.cellsVersion_ == columnsVersion_)
            {
                return;
            }
            row.cellsVersion_ = columnsVersion_;
            List<Cell> existing = new List<Cell>(row.RawCells.items_);
            List<Cell> cells = new List<Cell>();
            foreach (Column column in columns_)
            {
                Cell cell = existing.Find(c => !c.auto_ && c.FieldName == column.FieldName) ?? existing.Find(c => c.FieldName == column.FieldName);
                if (cell == null)
                {
                    cell = row.CreateCellInternal(column);
                    cell.auto_ = true;
                }
                cell.row_ = row;
                cell.ParentColumn = column;
                cells.Add(cell);
            }
            // Cells not bound to a field yet (designer code binds them by Initialize after adding them) stay.
            cells.AddRange(existing.FindAll(c => c.FieldName == null));
            row.RawCells.Reorder(cells);
        }

        private void Bind_(object value)
        {
            if (boundTable_ != null)
            {
                boundTable_.RowChanged -= BoundTable_RowChanged_;
                boundTable_.RowDeleted -= BoundTable_RowChanged_;
                boundTable_.TableCleared -= BoundTable_TableCleared_;
            }
            dataSource_ = value;
            boundTable_ = value is System.Data.DataView ? ((System.Data.DataView)value).Table : value as System.Data.DataTable;
            dataRows_.Clear();
            if (boundTable_ == null)
            {
                return;
            }
            foreach (System.Data.DataColumn dc in boundTable_.Columns)
            {
                if (columns_[dc.ColumnName] == null)
                {
                    Column column = new Column(dc.ColumnName, dc.DataType);
                    column.Title = dc.Caption;
                    columns_.Add(column);
                }
            }
            foreach (System.Data.DataRow r in boundTable_.Rows)
            {
                if (r.RowState != System.Data.DataRowState.Deleted)
                {
                    AddBoundRow_(r);
                }
            }
            boundTable_.RowChanged += BoundTable_RowChanged_;
            boundTable_.RowDeleted += BoundTable_RowChanged_;
            boundTable_.TableCleared += BoundTable_TableCleared_;
        }

        internal void AddBoundRow(DataRow row)
        {
            if (boundTable_ != null && row.boundRow_ == null)
            {
                row.boundRow_ = boundTable_.NewRow();
                boundTable_.Rows.Add(row.boundRow_);
            }
        }

        private void AddBoundRow_(System.Data.DataRow r)
        {
            DataRow row = CreateDataRow();
            row.boundRow_ = r;
            dataRows_.Add(row);
            FillBoundRow_(row);
        }

        private void FillBoundRow_(DataRow row)
        {
            foreach (Cell cell in row.Cells)
            {
                if (cell.ParentColumn != null && row.boundRow_.Table.Columns.Contains(cell.ParentColumn.FieldName))
                {
                    object v = row.boundRow_[cell.ParentColumn.FieldName];
                    // A bound cell keeps the table's DBNull: the callers read Value.ToString() of a column left empty.
                    cell.SetValueSilently(v);
                }
            }
        }

        private void BoundTable_RowChanged_(object sender, System.Data.DataRowChangeEventArgs e)
        {
            DataRow row = null;
            foreach (DataRow r in dataRows_)
            {
                if (r.boundRow_ == e.Row) { row = r; break; }
            }
            if (e.Action == System.Data.DataRowAction.Delete)
            {
                if (row != null) { row.Remove(); }
            }
            else if (row == null)
            {
                AddBoundRow_(e.Row);
            }
            else
            {
                FillBoundRow_(row);
            }
            InvalidateLayout();
        }

        private void BoundTable_TableCleared_(object sender, System.Data.DataTableClearEventArgs e)
        {
            dataRows_.Clear();
            InvalidateLayout();
        }

        #endregion

        #region Layout

        /// <summary>Has the rows and columns laid out again before the next paint.</summary>
        internal void InvalidateLayout()
        {
            layoutValid_ = false;
            Invalidate();
        }

        private List<DataRow> SortedDataRows_()
        {
            List<DataRow> rows = new List<DataRow>(dataRows_.rows_);
            if (sortedColumns_.Count == 0)
            {
                return rows;
            }
            List<KeyValuePair<int, DataRow>> indexed = new List<KeyValuePair<int, DataRow>>();
            for (int i = 0; i < rows.Count; i++)
            {
                indexed.Add(new KeyValuePair<int, DataRow>(i, rows[i]));
            }
            indexed.Sort((a, b) =>
            {
                foreach (Column c in sortedColumns_)
                {
                    int r = CompareValues_(c, a.Value.Cells[c] == null ? null : a.Value.Cells[c].Value, b.Value.Cells[c] == null ? null : b.Value.Cells[c].Value);
                    if (r != 0)
                    {
                        return c.SortDirection == SortDirection.Descending ? -r : r;
                    }
                }
                return a.Key.CompareTo(b.Key);
            });
            return indexed.ConvertAll(p => p.Value);
        }

        private static int CompareValues_(Column column, object a, object b)
        {
            if (column != null && column.DataComparer != null)
            {
                return column.DataComparer.Compare(a, b);
            }
            if (a == null || a is DBNull) { return b == null || b is DBNull ? 0 : -1; }
            if (b == null || b is DBNull) { return 1; }
            try
            {
                return Comparer.Default.Compare(a, b);
            }
            catch (ArgumentException)
            {
                return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
            }
        }

        private void EnsureLayout_()
        {
            if (layoutValid_)
            {
                return;
            }
            layoutValid_ = true;
            headers_ = fixedHeaderRows_.items_.FindAll(r => r.Visible);
            footers_ = fixedFooterRows_.items_.FindAll(r => r.Visible);
            List<DataRow> sorted = SortedDataRows_();
            body_ = new List<Row>();
            if (groupTemplates_.Count > 0)
            {
                Group template = groupTemplates_[0];
                Column column = columns_[template.GroupBy];
                List<object> keys = new List<object>();
                Dictionary<object, List<DataRow>> byKey = new Dictionary<object, List<DataRow>>();
                object nullKey = new object();
                foreach (DataRow row in sorted)
                {
                    Cell cell = column == null ? null : row.Cells[column];
                    object key = cell == null || cell.Value == null ? nullKey : cell.Value;
                    if (!byKey.ContainsKey(key))
                    {
                        byKey[key] = new List<DataRow>();
                        keys.Add(key);
                    }
                    byKey[key].Add(row);
                }
                List<Group> old = new List<Group>(groups_);
                groups_.Clear();
                foreach (object key in keys)
                {
                    object k = key == nullKey ? null : key;
                    Group g = old.Find(o => Equals(o.Key, k)) ?? template.CreateFromTemplate(k, this);
                    g.DataRows = new ReadOnlyDataRowList(byKey[key]);
                    groups_.Add(g);
                    foreach (DataRow row in byKey[key]) { row.group_ = g; }
                    body_.AddRange(g.HeaderRows.items_.FindAll(r => r.Visible));
                    if (!g.Collapsed)
                    {
                        body_.AddRange(byKey[key].FindAll(r => r.Visible).ConvertAll(r => (Row)r));
                    }
                }
            }
            else
            {
                groups_.Clear();
                body_.AddRange(sorted.FindAll(r => r.Visible).ConvertAll(r => (Row)r));
            }
            bodyHeight_ = 0;
            foreach (Row row in body_) { bodyHeight_ += row.Height; }
            visibleColumns_ = columns_.items_.FindAll(c => c.Visible);
            visibleColumns_.Sort((a, b) => a.VisibleIndex != b.VisibleIndex ? a.VisibleIndex.CompareTo(b.VisibleIndex) : a.Index.CompareTo(b.Index));
            columnsWidth_ = SelectorWidth_;
            foreach (Column c in visibleColumns_) { columnsWidth_ += c.Width; }
            UpdateScrollBars_();
        }

        private int SelectorWidth_
        {
            get { return RowSelectorPane.Visible ? RowSelectorPane.Width : 0; }
        }

        private int HeadersHeight_
        {
            get { int h = 0; foreach (Row r in headers_) { h += r.Height; } return h; }
        }

        private int FootersHeight_
        {
            get { int h = 0; foreach (Row r in footers_) { h += r.Height; } return h; }
        }

        /// <summary>
        /// The area the rows are shown in: the client area less the border and the scroll bars
        /// shown (the callers fit their columns to its width, and size them again when a new row
        /// brings the vertical scroll bar).
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get { EnsureLayout_(); return ViewRectangle_; }
        }

        /// <summary>The area rows are drawn in: the client area less the border and scroll bars.</summary>
        private Rectangle ViewRectangle_
        {
            get
            {
                int b = borderStyle_ == BorderStyle.None ? 0 : 1;
                Rectangle r = Rectangle.Inflate(ClientRectangle, -b, -b);
                if (vScroll_.Visible) { r.Width -= vScroll_.Width; }
                if (hScroll_.Visible) { r.Height -= hScroll_.Height; }
                return r;
            }
        }

        private void UpdateScrollBars_()
        {
            int b = borderStyle_ == BorderStyle.None ? 0 : 1;
            Rectangle client = Rectangle.Inflate(ClientRectangle, -b, -b);
            bool vAllowed = scrollBars_ != GridScrollBars.None && scrollBars_ != GridScrollBars.Horizontal && scrollBars_ != GridScrollBars.ForcedHorizontal;
            bool hAllowed = scrollBars_ == GridScrollBars.Horizontal || scrollBars_ == GridScrollBars.Both
                || scrollBars_ == GridScrollBars.ForcedHorizontal || scrollBars_ == GridScrollBars.ForcedBoth;
            int fixedHeight = HeadersHeight_ + FootersHeight_;
            bool needV = vAllowed && (fixedHeight + bodyHeight_ > client.Height || scrollBars_ == GridScrollBars.ForcedVertical || scrollBars_ == GridScrollBars.ForcedBoth);
            bool needH = hAllowed && (columnsWidth_ > client.Width - (needV ? vScroll_.Width : 0) || scrollBars_ == GridScrollBars.ForcedHorizontal || scrollBars_ == GridScrollBars.ForcedBoth);
            if (!needV && needH && vAllowed && fixedHeight + bodyHeight_ > client.Height - hScroll_.Height)
            {
                needV = true;
            }
            vScroll_.Visible = needV;
            hScroll_.Visible = needH;
            int viewHeight = client.Height - (needH ? hScroll_.Height : 0);
            int viewWidth = client.Width - (needV ? vScroll_.Width : 0);
            vScroll_.SetBounds(client.Right - vScroll_.Width, client.Top, vScroll_.Width, viewHeight);
            hScroll_.SetBounds(client.Left, client.Bottom - hScroll_.Height, viewWidth, hScroll_.Height);
            int bodyView = Math.Max(1, viewHeight - fixedHeight);
            vScroll_.Maximum = Math.Max(0, bodyHeight_ - 1);
            vScroll_.LargeChange = bodyView;
            vScroll_.SmallChange = Math.Max(1, Font.Height + 5);
            vScroll_.Value = Math.Max(0, Math.Min(vScroll_.Value, Math.Max(0, bodyHeight_ - bodyView)));
            hScroll_.Maximum = Math.Max(0, columnsWidth_ - 1);
            hScroll_.LargeChange = Math.Max(1, viewWidth);
            hScroll_.SmallChange = 20;
            hScroll_.Value = Math.Max(0, Math.Min(hScroll_.Value, Math.Max(0, columnsWidth_ - viewWidth)));
            if (!needV) { vScroll_.Value = 0; }
            if (!needH) { hScroll_.Value = 0; }
            ScrolledSideways_();
        }

        private void ScrolledSideways_()
        {
            Column first = null;
            int x = SelectorWidth_;
            foreach (Column c in visibleColumns_)
            {
                if (x + c.Width > SelectorWidth_ + hScroll_.Value) { first = c; break; }
                x += c.Width;
            }
            if (first != firstVisibleColumn_)
            {
                firstVisibleColumn_ = first;
                if (FirstVisibleColumnChanged != null)
                {
                    FirstVisibleColumnChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Where each shown row lies, in client coordinates, header rows first.</summary>
        private IEnumerable<KeyValuePair<Row, Rectangle>> RowBounds_()
        {
            EnsureLayout_();
            Rectangle view = ViewRectangle_;
            int y = view.Top;
            foreach (Row r in headers_)
            {
                yield return new KeyValuePair<Row, Rectangle>(r, new Rectangle(view.Left, y, view.Width, r.Height));
                y += r.Height;
            }
            int bodyTop = y, bodyBottom = view.Bottom - FootersHeight_;
            y = bodyTop - vScroll_.Value;
            foreach (Row r in body_)
            {
                if (y + r.Height > bodyTop && y < bodyBottom)
                {
                    yield return new KeyValuePair<Row, Rectangle>(r, new Rectangle(view.Left, y, view.Width, r.Height));
                }
                y += r.Height;
            }
            y = bodyBottom;
            foreach (Row r in footers_)
            {
                yield return new KeyValuePair<Row, Rectangle>(r, new Rectangle(view.Left, y, view.Width, r.Height));
                y += r.Height;
            }
        }

        private Rectangle CellBounds_(Cell cell, Rectangle rowBounds)
        {
            int x = rowBounds.Left + SelectorWidth_ - hScroll_.Value;
            foreach (Column c in visibleColumns_)
            {
                if (c == cell.ParentColumn)
                {
                    return new Rectangle(x, rowBounds.Top, c.Width, rowBounds.Height);
                }
                x += c.Width;
            }
            return Rectangle.Empty;
        }

        /// <summary>Scrolls so that a row shows.</summary>
        internal void ScrollIntoView(Row row)
        {
            EnsureLayout_();
            int y = 0;
            foreach (Row r in body_)
            {
                if (r == row)
                {
                    int view = Math.Max(1, ViewRectangle_.Height - HeadersHeight_ - FootersHeight_);
                    int value = vScroll_.Value;
                    if (y < value) { value = y; }
                    else if (y + r.Height > value + view) { value = y + r.Height - view; }
                    vScroll_.Value = Math.Max(0, Math.Min(value, Math.Max(0, vScroll_.Maximum)));
                    Invalidate();
                    return;
                }
                y += r.Height;
            }
        }

        /// <summary>The cell, or else the row, at a point of the client area.</summary>
        public VisualGridElement GetVisualGridElementAtPoint(Point point)
        {
            foreach (KeyValuePair<Row, Rectangle> rb in RowBounds_())
            {
                if (!rb.Value.Contains(point))
                {
                    continue;
                }
                CellRow cellRow = rb.Key as CellRow;
                if (cellRow != null)
                {
                    foreach (Cell cell in cellRow.Cells)
                    {
                        if (cell.Visible && CellBounds_(cell, rb.Value).Contains(point))
                        {
                            cell.DisplayBounds = CellBounds_(cell, rb.Value);
                            return cell;
                        }
                    }
                }
                rb.Key.DisplayBounds = rb.Value;
                return rb.Key;
            }
            return null;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            InvalidateLayout();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            InvalidateLayout();
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            EnsureLayout_();
            Graphics g = e.Graphics;
            Rectangle view = ViewRectangle_;
            int bodyTop = view.Top + HeadersHeight_, bodyBottom = view.Bottom - FootersHeight_;
            foreach (KeyValuePair<Row, Rectangle> rb in RowBounds_())
            {
                bool inBody = !headers_.Contains(rb.Key) && !footers_.Contains(rb.Key);
                Region clip = g.Clip;
                g.IntersectClip(inBody ? Rectangle.FromLTRB(view.Left, bodyTop, view.Right, bodyBottom) : view);
                PaintRow_(g, rb.Key, rb.Value);
                g.Clip = clip;
            }
            if (borderStyle_ != BorderStyle.None)
            {
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
            if (vScroll_.Visible && hScroll_.Visible)
            {
                g.FillRectangle(SystemBrushes.Control, vScroll_.Left, hScroll_.Top, vScroll_.Width, hScroll_.Height);
            }
            base.OnPaint(e);
        }

        private void PaintRow_(Graphics g, Row row, Rectangle bounds)
        {
            row.DisplayBounds = bounds;
            System.Drawing.Drawing2D.GraphicsState state = g.Save();
            g.TranslateTransform(bounds.X, bounds.Y);
            Rectangle local = new Rectangle(0, 0, bounds.Width, bounds.Height);
            g.IntersectClip(local);
            row.Paint(new GridPaintEventArgs(g, bounds.Location, local, local, 1, false));
            if (SelectorWidth_ > 0 && row is CellRow)
            {
                Rectangle selector = new Rectangle(0, 0, SelectorWidth_, bounds.Height);
                g.FillRectangle(SystemBrushes.Control, selector);
                ControlPaint.DrawBorder3D(g, selector, Border3DStyle.RaisedInner);
                if (row == currentRow_)
                {
                    int cy = bounds.Height / 2;
                    g.FillPolygon(SystemBrushes.ControlText, new[] { new Point(4, cy - 4), new Point(4, cy + 4), new Point(8, cy) });
                }
            }
            g.Restore(state);
        }

        /// <summary>Paints the cells of a row; the graphics is at the row's top-left corner.</summary>
        internal void PaintCells(CellRow row, GridPaintEventArgs e)
        {
            EnsureCells(row);
            Graphics g = e.Graphics;
            int x = SelectorWidth_ - hScroll_.Value;
            foreach (Column column in visibleColumns_)
            {
                Cell cell = row.RawCells[column];
                int w = column.Width, h = e.DisplayRectangle.Height;
                if (cell != null && cell.Visible && x + w > 0 && x < e.DisplayRectangle.Width)
                {
                    cell.DisplayBounds = new Rectangle(row.DisplayBounds.X + x, row.DisplayBounds.Y, w, h);
                    System.Drawing.Drawing2D.GraphicsState state = g.Save();
                    g.TranslateTransform(x, 0);
                    Rectangle local = new Rectangle(0, 0, w, h);
                    g.IntersectClip(local);
                    int line = GridLineColor.A == 0 ? 0 : 1;
                    GridPaintEventArgs ce = new GridPaintEventArgs(g, cell.DisplayBounds.Location,
                        new Rectangle(0, 0, w - line, h - line), local, line, false);
                    cell.PaintBackground(ce);
                    cell.PaintForeground(ce);
                    cell.PaintBorders(ce);
                    cell.RaisePaint(ce);
                    if (cell == currentCell_ && ShowFocusRectangle && Focused && editedCell_ == null)
                    {
                        ControlPaint.DrawFocusRectangle(g, ce.ClientRectangle);
                    }
                    g.Restore(state);
                }
                x += w;
            }
        }

        #endregion

        #region Editing

        internal Cell EditedCell
        {
            get { return editedCell_; }
        }

        internal void EnterEdit(Cell cell)
        {
            if (editedCell_ == cell || cell == null || !(cell.ParentRow is DataRow) || cell.ReadOnly
                || (cell.ParentColumn != null && cell.ParentColumn.ReadOnly) || !cell.ParentRow.AllowCellNavigation)
            {
                return;
            }
            if (editedCell_ != null && !LeaveEdit(true))
            {
                return;
            }
            ScrollIntoView(cell.ParentRow);
            Rectangle bounds = Rectangle.Empty;
            foreach (KeyValuePair<Row, Rectangle> rb in RowBounds_())
            {
                if (rb.Key == cell.ParentRow)
                {
                    bounds = CellBounds_(cell, rb.Value);
                }
            }
            if (bounds.IsEmpty)
            {
                return;
            }
            if (currentCell_ != cell)
            {
                SetCurrent_(cell.ParentRow, cell);
            }
            ICellEditor editor = cell.CellEditor;
            if (editor == null)
            {
                if (defaultEditor_ == null)
                {
                    TextBox box = new TextBox();
                    box.BorderStyle = BorderStyle.None;
                    defaultEditor_ = new CellEditorManager(box, "Text", true, true);
                }
                editor = defaultEditor_;
            }
            Control control = editor.ActivateControl(cell);
            if (control == null)
            {
                return;
            }
            CellEditorManager manager = editor as CellEditorManager;
            Rectangle local = new Rectangle(0, 0, bounds.Width - 1, bounds.Height - 1);
            if (manager != null)
            {
                local = manager.QueryBounds(control, cell, local);
            }
            editedCell_ = cell;
            editControl_ = control;
            editor_ = editor;
            control.Bounds = new Rectangle(bounds.X + local.X, bounds.Y + local.Y, local.Width, local.Height);
            control.KeyDown += EditControl_KeyDown_;
            control.Leave += EditControl_Leave_;
            Controls.Add(control);
            control.BringToFront();
            control.Visible = true;
            control.Focus();
            Invalidate();
        }

        /// <summary>Ends the current edit; returns false when a LeavingEdit handler keeps it going.</summary>
        internal bool LeaveEdit(bool commit)
        {
            if (editedCell_ == null)
            {
                return true;
            }
            Cell cell = editedCell_;
            Control control = editControl_;
            object newValue = commit ? editor_.GetControlValue(control, cell) : cell.Value;
            LeavingEditEventArgs e = new LeavingEditEventArgs(newValue, commit);
            if (!cell.RaiseLeavingEdit(e))
            {
                return false;
            }
            editedCell_ = null;
            editControl_ = null;
            control.KeyDown -= EditControl_KeyDown_;
            control.Leave -= EditControl_Leave_;
            bool hadFocus = control.ContainsFocus;
            Controls.Remove(control);
            editor_.DeactivateControl(control, cell);
            if (commit)
            {
                cell.Value = ConvertValue_(e.NewValue, cell.ParentColumn == null ? null : cell.ParentColumn.DataType);
            }
            cell.RaiseEditLeft(commit);
            if (hadFocus)
            {
                Focus();
            }
            Invalidate();
            return true;
        }

        private static object ConvertValue_(object value, Type type)
        {
            if (value == null || type == null || type == typeof(object) || type.IsInstanceOfType(value))
            {
                return value;
            }
            try
            {
                if (type.IsEnum)
                {
                    return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
                }
                if (value is string && ((string)value).Length == 0 && type.IsValueType)
                {
                    return null;
                }
                return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return value;
            }
        }

        /// <summary>
        /// Hands the click that started an edit to the part of the edit control under it, as a
        /// click of its own, when the editor asks for it (a combo box opens its list).
        /// </summary>
        private void PassActivationClick_(Cell cell, Point location)
        {
            CellEditorManager manager = editor_ as CellEditorManager;
            if (editedCell_ != cell || manager == null || !manager.HandleActivationClick)
            {
                return;
            }
            Control target = editControl_;
            Point p = target.PointToClient(PointToScreen(location));
            for (Control child = target.GetChildAtPoint(p); child != null && child.Visible; child = target.GetChildAtPoint(p))
            {
                p = child.PointToClient(target.PointToScreen(p));
                target = child;
            }
            System.Reflection.MethodInfo wndProc = typeof(Control).GetMethod("WndProc",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            IntPtr point = (IntPtr)((p.Y << 16) | (p.X & 0xFFFF));
            const int WM_LBUTTONDOWN = 0x201, WM_LBUTTONUP = 0x202, MK_LBUTTON = 1;
            wndProc.Invoke(target, new object[] { Message.Create(target.Handle, WM_LBUTTONDOWN, (IntPtr)MK_LBUTTON, point) });
            wndProc.Invoke(target, new object[] { Message.Create(target.Handle, WM_LBUTTONUP, IntPtr.Zero, point) });
        }

        private void EditControl_KeyDown_(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !(sender is TextBoxBase && ((TextBoxBase)sender).Multiline))
            {
                LeaveEdit(true);
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                LeaveEdit(false);
                e.Handled = true;
            }
        }

        private void EditControl_Leave_(object sender, EventArgs e)
        {
            if (sender == editControl_)
            {
                LeaveEdit(true);
            }
        }

        #endregion

        #region Mouse and keyboard

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            LeaveEdit(true);
            VisualGridElement element = GetVisualGridElementAtPoint(e.Location);
            Cell cell = element as Cell;
            Row row = cell != null ? cell.ParentRow : element as Row;
            clickCell_ = cell;
            if (row is ColumnManagerRow && cell != null && ((ColumnManagerRow)row).AllowColumnResize
                && Math.Abs(e.X - cell.DisplayBounds.Right) <= 3)
            {
                resizing_ = cell.ParentColumn;
                resizeStartX_ = e.X;
                resizeStartWidth_ = resizing_.Width;
                clickCell_ = null;
                return;
            }
            if (row != null && !fixedHeaderRows_.Contains(row) && !fixedFooterRows_.Contains(row))
            {
                if (e.Button == MouseButtons.Left || !row.IsSelected)
                {
                    UpdateSelection_(row, ModifierKeys);
                }
                SetCurrent_(row, cell);
            }
            if (cell != null)
            {
                cell.RaiseMouse_("MouseDown", Relative_(e, cell));
            }
            if (row != null)
            {
                row.RaiseMouse_("MouseDown", Relative_(e, row));
            }
            base.OnMouseDown(e);
        }

        private void UpdateSelection_(Row row, Keys modifiers)
        {
            switch (selectionMode_)
            {
                case SelectionMode.None:
                    return;
                case SelectionMode.MultiSimple:
                    row.IsSelected = !row.IsSelected;
                    break;
                case SelectionMode.MultiExtended:
                    if ((modifiers & Keys.Control) != 0)
                    {
                        row.IsSelected = !row.IsSelected;
                    }
                    else if ((modifiers & Keys.Shift) != 0 && anchorRow_ != null && body_.Contains(anchorRow_))
                    {
                        int a = body_.IndexOf(anchorRow_), b = body_.IndexOf(row);
                        SelectRows_(body_.GetRange(Math.Min(a, b), Math.Abs(a - b) + 1), true);
                        return;
                    }
                    else
                    {
                        SelectRows_(new List<Row> { row }, true);
                    }
                    break;
                default:
                    SelectRows_(new List<Row> { row }, true);
                    break;
            }
            anchorRow_ = row;
        }

        private static MouseEventArgs Relative_(MouseEventArgs e, VisualGridElement element)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X - element.DisplayBounds.X, e.Y - element.DisplayBounds.Y, e.Delta);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            resizing_ = null;
            VisualGridElement element = GetVisualGridElementAtPoint(e.Location);
            if (element != null)
            {
                element.RaiseMouse_("MouseUp", Relative_(e, element));
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            VisualGridElement element = GetVisualGridElementAtPoint(e.Location);
            Cell cell = element as Cell;
            if (cell != null && cell == clickCell_)
            {
                cell.OnClick(Relative_(e, cell));
                if (cell.ParentRow != null)
                {
                    cell.ParentRow.OnClick(Relative_(e, cell.ParentRow));
                }
                if (SingleClickEdit && e.Button == MouseButtons.Left)
                {
                    EnterEdit(cell);
                    PassActivationClick_(cell, e.Location);
                }
            }
            else if (element is Row)
            {
                ((Row)element).OnClick(Relative_(e, element));
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            VisualGridElement element = GetVisualGridElementAtPoint(e.Location);
            Cell cell = element as Cell;
            if (cell != null)
            {
                cell.OnDoubleClick(Relative_(e, cell));
                if (cell.ParentRow != null)
                {
                    cell.ParentRow.OnDoubleClick(Relative_(e, cell.ParentRow));
                }
                if (!SingleClickEdit && e.Button == MouseButtons.Left)
                {
                    EnterEdit(cell);
                }
            }
            else if (element != null)
            {
                element.OnDoubleClick(Relative_(e, element));
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (resizing_ != null)
            {
                resizing_.Width = Math.Max(8, resizeStartWidth_ + e.X - resizeStartX_);
                return;
            }
            VisualGridElement element = GetVisualGridElementAtPoint(e.Location);
            Cell cell = element as Cell;
            Row row = cell != null ? cell.ParentRow : element as Row;
            bool onEdge = row is ColumnManagerRow && cell != null && ((ColumnManagerRow)row).AllowColumnResize && Math.Abs(e.X - cell.DisplayBounds.Right) <= 3;
            Cursor = onEdge ? Cursors.VSplit : Cursors.Default;
            SetHover_(cell, row);
            if (element != null)
            {
                element.RaiseMouse_("MouseMove", Relative_(e, element));
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            SetHover_(null, null);
            base.OnMouseLeave(e);
        }

        private void SetHover_(Cell cell, Row row)
        {
            if (hoverCell_ != cell)
            {
                if (hoverCell_ != null) { hoverCell_.RaiseSimple_("MouseLeave", EventArgs.Empty); }
                hoverCell_ = cell;
                if (cell != null) { cell.RaiseSimple_("MouseEnter", EventArgs.Empty); }
            }
            if (hoverRow_ != row)
            {
                if (hoverRow_ != null) { hoverRow_.RaiseSimple_("MouseLeave", EventArgs.Empty); }
                hoverRow_ = row;
                if (row != null) { row.RaiseSimple_("MouseEnter", EventArgs.Empty); }
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (vScroll_.Visible)
            {
                LeaveEdit(true);
                int value = vScroll_.Value - Math.Sign(e.Delta) * 3 * vScroll_.SmallChange;
                vScroll_.Value = Math.Max(0, Math.Min(value, Math.Max(0, vScroll_.Maximum - vScroll_.LargeChange + 1)));
                Invalidate();
            }
            base.OnMouseWheel(e);
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            if (!DragToElement_("DragEnter", e)) { base.OnDragEnter(e); }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            if (!DragToElement_("DragOver", e) && !DragToElement_("DragEnter", e)) { base.OnDragOver(e); }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            if (!DragToElement_("DragDrop", e)) { base.OnDragDrop(e); }
        }

        private bool DragToElement_(string key, DragEventArgs e)
        {
            VisualGridElement element = GetVisualGridElementAtPoint(PointToClient(new Point(e.X, e.Y)));
            Cell cell = element as Cell;
            return element != null && (element.RaiseDrag_(key, e) || cell != null && cell.ParentRow != null && cell.ParentRow.RaiseDrag_(key, e));
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right || key == Keys.Home
                || key == Keys.End || key == Keys.PageUp || key == Keys.PageDown || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (currentRow_ != null)
            {
                currentRow_.RaiseKey_(e);
            }
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
            if (e.Handled)
            {
                return;
            }
            EnsureLayout_();
            List<Row> rows = body_.FindAll(r => r is DataRow);
            int index = currentRow_ == null ? -1 : rows.IndexOf(currentRow_);
            int page = Math.Max(1, (ViewRectangle_.Height - HeadersHeight_) / Math.Max(1, Font.Height + 5));
            int target = index;
            switch (e.KeyCode)
            {
                case Keys.Up: target = index - 1; break;
                case Keys.Down: target = index + 1; break;
                case Keys.PageUp: target = index - page; break;
                case Keys.PageDown: target = index + page; break;
                case Keys.Home: target = 0; break;
                case Keys.End: target = rows.Count - 1; break;
                case Keys.Left:
                case Keys.Right:
                    MoveCurrentCell_(e.KeyCode == Keys.Left ? -1 : 1);
                    e.Handled = true;
                    return;
                case Keys.F2:
                case Keys.Enter:
                    if (currentCell_ != null) { EnterEdit(currentCell_); }
                    e.Handled = true;
                    return;
                case Keys.Space:
                    if (currentRow_ != null && selectionMode_ == SelectionMode.MultiSimple) { currentRow_.IsSelected = !currentRow_.IsSelected; }
                    return;
                case Keys.A:
                    if (e.Control && (selectionMode_ == SelectionMode.MultiExtended || selectionMode_ == SelectionMode.MultiSimple))
                    {
                        SelectRows_(rows, true);
                        e.Handled = true;
                    }
                    return;
                default:
                    return;
            }
            e.Handled = true;
            if (rows.Count == 0)
            {
                return;
            }
            target = Math.Max(0, Math.Min(rows.Count - 1, target));
            Row row = rows[target];
            Cell cell = currentCell_ != null && currentCell_.ParentColumn != null ? ((CellRow)row).Cells[currentCell_.ParentColumn] : null;
            if (selectionMode_ != SelectionMode.MultiSimple)
            {
                UpdateSelection_(row, e.Shift ? Keys.Shift : Keys.None);
            }
            SetCurrent_(row, cell);
            ScrollIntoView(row);
        }

        private void MoveCurrentCell_(int step)
        {
            CellRow row = currentRow_ as CellRow;
            if (row == null || !row.AllowCellNavigation || visibleColumns_.Count == 0)
            {
                return;
            }
            int index = currentCell_ == null ? -1 : visibleColumns_.IndexOf(currentCell_.ParentColumn);
            index = Math.Max(0, Math.Min(visibleColumns_.Count - 1, index + step));
            SetCurrent_(row, row.Cells[visibleColumns_[index]]);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (currentCell_ != null)
            {
                currentCell_.RaiseKeyUp(e);
            }
            base.OnKeyUp(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        #endregion

        /// <summary>Starts a batch of designer settings.</summary>
        public void BeginInit()
        {
        }

        /// <summary>Ends a batch of designer settings.</summary>
        public void EndInit()
        {
            InvalidateLayout();
        }
    }
}
