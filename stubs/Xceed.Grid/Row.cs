// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the rows of a grid.

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xceed.Grid.Collections;

namespace Xceed.Grid
{
    /// <summary>
    /// The selector drawn left of a row, marking the current row.
    /// </summary>
    public class RowSelector : VisualGridElement
    {
    }

    /// <summary>
    /// A row of a grid: a header, footer, data or group row.
    /// </summary>
    public class Row : VisualGridElement, ISupportInitialize
    {
        private int height_ = -1;
        private bool? allowCellNavigation_;
        internal IList container_;
        internal Group group_;

        /// <summary>Creates a row.</summary>
        public Row()
        {
            RowSelector = new RowSelector();
            CanBeSelected = true;
        }

        /// <summary>Creates a row with the given selector.</summary>
        public Row(RowSelector rowSelector)
        {
            RowSelector = rowSelector ?? new RowSelector();
            CanBeSelected = true;
        }

        /// <summary>Creates a row like a template.</summary>
        protected Row(Row template)
            : this()
        {
            CopyEventsFrom(template);
            height_ = template.height_;
            MinHeight = template.MinHeight;
            CanBeSelected = template.CanBeSelected;
            allowCellNavigation_ = template.allowCellNavigation_;
            RowSelector.Visible = template.RowSelector.Visible;
        }

        /// <summary>Makes a new row like this one; rows made from templates come from here.</summary>
        protected virtual Row CreateInstance()
        {
            return new Row(this);
        }

        internal Row CreateInstanceInternal()
        {
            return CreateInstance();
        }

        /// <summary>The selector drawn left of the row.</summary>
        public RowSelector RowSelector { get; private set; }

        /// <summary>The grid of the row.</summary>
        public override GridControl GridControl
        {
            get { return grid_; }
        }

        /// <summary>The group the row belongs to, or null.</summary>
        public Group ParentGroup
        {
            get { return group_; }
        }

        /// <summary>The height of the row; by default it fits the font.</summary>
        public int Height
        {
            get { return Math.Max(MinHeight, height_ >= 0 ? height_ : Font.Height + 5); }
            set { height_ = value; if (GridControl != null) { GridControl.InvalidateLayout(); } }
        }

        /// <summary>The smallest height the row takes.</summary>
        public int MinHeight { get; set; }

        /// <summary>Whether the row can be selected.</summary>
        public bool CanBeSelected { get; set; }

        /// <summary>Whether cells of the row can be made current (and so edited).</summary>
        public bool AllowCellNavigation
        {
            get { return allowCellNavigation_ ?? (GridControl == null || GridControl.AllowCellNavigation); }
            set { allowCellNavigation_ = value; }
        }

        /// <summary>Whether the row is selected.</summary>
        public bool IsSelected
        {
            get { return GridControl != null && GridControl.SelectedRows.Contains(this); }
            set
            {
                if (GridControl == null || value == IsSelected)
                {
                    return;
                }
                if (value)
                {
                    GridControl.SelectedRows.Add(this);
                }
                else
                {
                    GridControl.SelectedRows.Remove(this);
                }
            }
        }

        /// <summary>Whether the row is the grid's current row.</summary>
        public bool IsCurrent
        {
            get { return GridControl != null && GridControl.CurrentRow == this; }
        }

        /// <summary>Removes the row from the grid.</summary>
        public void Remove()
        {
            if (container_ != null)
            {
                container_.Remove(this);
            }
            DataRow row = this as DataRow;
            if (row != null && row.boundRow_ != null && row.boundRow_.RowState != System.Data.DataRowState.Deleted
                && row.boundRow_.RowState != System.Data.DataRowState.Detached)
            {
                // A bound row's table row goes with it.
                row.boundRow_.Delete();
            }
        }

        /// <summary>Scrolls the grid so the row shows.</summary>
        public void BringIntoView()
        {
            if (GridControl != null)
            {
                GridControl.ScrollIntoView(this);
            }
        }

        /// <summary>The height that shows the row's content.</summary>
        public virtual int GetFittedHeight(AutoHeightMode mode)
        {
            return Math.Max(MinHeight, Font.Height + 5);
        }

        /// <summary>Starts a batch of designer settings.</summary>
        public void BeginInit()
        {
        }

        /// <summary>Ends a batch of designer settings.</summary>
        public void EndInit()
        {
        }

        internal virtual void Attach(GridControl grid, IList container)
        {
            grid_ = grid;
            container_ = container;
        }

        internal virtual void Detach()
        {
            if (grid_ != null)
            {
                grid_.RowDetached(this);
            }
            grid_ = null;
            container_ = null;
        }

        internal override Color PaintBackColor
        {
            get
            {
                if (GridControl != null && GridControl.ShowsSelection(this) && GridControl.ActiveSelectionBackColor.A != 0)
                {
                    return GridControl.ActiveSelectionBackColor;
                }
                return BackColor;
            }
        }

        internal virtual void Paint(GridPaintEventArgs e)
        {
            PaintBackground(e);
            PaintForeground(e);
            PaintBorders(e);
        }
    }

    /// <summary>
    /// A row made of one cell per column.
    /// </summary>
    public class CellRow : Row
    {
        private readonly CellList cells_;
        internal int cellsVersion_ = -1;
        internal System.Data.DataRow boundRow_;

        /// <summary>Creates a row.</summary>
        public CellRow()
        {
            cells_ = new CellList(this);
        }

        /// <summary>Creates a row with the given selector.</summary>
        public CellRow(RowSelector rowSelector)
            : base(rowSelector)
        {
            cells_ = new CellList(this);
        }

        /// <summary>Creates a row like a template, with copies of its cells.</summary>
        protected CellRow(CellRow template)
            : base(template)
        {
            cells_ = new CellList(this);
            foreach (Cell cell in template.cells_)
            {
                cells_.Add(cell.CloneForRow());
            }
        }

        /// <summary>The cells of the row, by position, field name or column.</summary>
        public CellList Cells
        {
            get
            {
                if (GridControl != null)
                {
                    GridControl.EnsureCells(this);
                }
                return cells_;
            }
        }

        internal CellList RawCells
        {
            get { return cells_; }
        }

        /// <summary>Makes the cell of a column for this row.</summary>
        protected virtual Cell CreateCell(Column parentColumn)
        {
            return new DataCell(parentColumn);
        }

        internal Cell CreateCellInternal(Column parentColumn)
        {
            return CreateCell(parentColumn);
        }

        /// <summary>Starts an edit of the row's values.</summary>
        public void BeginEdit()
        {
        }

        /// <summary>Ends an edit of the row's values; the grid sorts and repaints.</summary>
        public void EndEdit()
        {
            if (GridControl != null)
            {
                GridControl.InvalidateLayout();
            }
        }

        /// <summary>Cancels the current cell edit of the row.</summary>
        public void CancelEdit()
        {
            if (GridControl != null && GridControl.EditedCell != null && GridControl.EditedCell.ParentRow == this)
            {
                GridControl.LeaveEdit(false);
            }
        }

        internal void OnCellValueChanged(Cell cell)
        {
            RaiseSimple_("CellValueChanged", EventArgs.Empty);
            if (boundRow_ != null && cell.ParentColumn != null && boundRow_.Table.Columns.Contains(cell.ParentColumn.FieldName)
                && boundRow_.RowState != System.Data.DataRowState.Deleted)
            {
                boundRow_[cell.ParentColumn.FieldName] = cell.Value ?? DBNull.Value;
            }
            if (GridControl != null)
            {
                GridControl.CellValueChanged(cell);
            }
        }

        /// <summary>The height that shows every cell's content.</summary>
        public override int GetFittedHeight(AutoHeightMode mode)
        {
            int height = base.GetFittedHeight(mode);
            foreach (Cell cell in Cells)
            {
                if (cell.Visible)
                {
                    height = Math.Max(height, cell.GetFittedHeight(mode));
                }
            }
            return height;
        }

        internal override void Paint(GridPaintEventArgs e)
        {
            PaintBackground(e);
            GridControl grid = GridControl;
            if (grid != null)
            {
                grid.PaintCells(this, e);
            }
            PaintForeground(e);
        }
    }

    /// <summary>
    /// A row of data: one value per column.
    /// </summary>
    public class DataRow : CellRow
    {
        /// <summary>Creates a data row (or the template of the grid's data rows).</summary>
        public DataRow()
        {
        }

        /// <summary>Creates a data row like a template.</summary>
        protected DataRow(DataRow template)
            : base(template)
        {
        }

        /// <summary>Makes a data row like this one.</summary>
        protected override Row CreateInstance()
        {
            return new DataRow(this);
        }

        /// <summary>Raised when the value of one of the row's cells changes.</summary>
        public event EventHandler CellValueChanged { add { Add_("CellValueChanged", value); } remove { Remove_("CellValueChanged", value); } }

        /// <summary>Raised when the row is selected or unselected.</summary>
        public event EventHandler IsSelectedChanged { add { Add_("IsSelectedChanged", value); } remove { Remove_("IsSelectedChanged", value); } }

        internal void RaiseIsSelectedChanged()
        {
            RaiseSimple_("IsSelectedChanged", EventArgs.Empty);
        }
    }

    /// <summary>
    /// The header row showing each column's title; clicking a title sorts by it, dragging its
    /// right edge resizes the column.
    /// </summary>
    public class ColumnManagerRow : CellRow
    {
        /// <summary>Creates a column manager row.</summary>
        public ColumnManagerRow()
        {
            Init_();
        }

        /// <summary>Creates a column manager row with the given selector.</summary>
        public ColumnManagerRow(RowSelector rowSelector)
            : base(rowSelector)
        {
            Init_();
        }

        /// <summary>Creates a column manager row like a template.</summary>
        protected ColumnManagerRow(ColumnManagerRow template)
            : base(template)
        {
            AllowSort = template.AllowSort;
            AllowColumnResize = template.AllowColumnResize;
            AllowColumnReorder = template.AllowColumnReorder;
        }

        private void Init_()
        {
            AllowSort = true;
            AllowColumnResize = true;
            AllowColumnReorder = true;
            BackColor = SystemColors.Control;
        }

        /// <summary>Makes a column manager row like this one.</summary>
        protected override Row CreateInstance()
        {
            return new ColumnManagerRow(this);
        }

        /// <summary>Makes the header cell of a column.</summary>
        protected override Cell CreateCell(Column parentColumn)
        {
            return new ColumnManagerCell(parentColumn);
        }

        /// <summary>Whether clicking a title sorts by its column.</summary>
        public bool AllowSort { get; set; }

        /// <summary>Whether columns can be resized by dragging a title's edge.</summary>
        public bool AllowColumnResize { get; set; }

        /// <summary>Whether columns can be reordered by dragging their titles.</summary>
        public bool AllowColumnReorder { get; set; }

        /// <summary>Draws the header look under the titles.</summary>
        protected internal override void PaintBorders(GridPaintEventArgs e)
        {
            ControlPaint.DrawBorder3D(e.Graphics, e.DisplayRectangle, Border3DStyle.Etched, Border3DSide.Bottom);
        }
    }

    /// <summary>
    /// A row that shows one text across the grid.
    /// </summary>
    public class TextRow : Row
    {
        /// <summary>Creates an empty text row.</summary>
        public TextRow()
            : this(string.Empty)
        {
        }

        /// <summary>Creates a text row.</summary>
        public TextRow(string text)
        {
            Text = text;
        }

        /// <summary>The text the row shows.</summary>
        public string Text { get; set; }

        /// <summary>The height that shows the whole text across the grid.</summary>
        public override int GetFittedHeight(AutoHeightMode mode)
        {
            int width = GridControl != null ? GridControl.ClientSize.Width : 200;
            return Math.Max(MinHeight, TextRenderer.MeasureText(Text ?? string.Empty, Font, new Size(Math.Max(1, width - 6), int.MaxValue),
                TextFormatFlags.WordBreak).Height + 6);
        }

        /// <summary>Draws the text.</summary>
        protected internal override void PaintForeground(GridPaintEventArgs e)
        {
            Rectangle r = Rectangle.Inflate(e.DisplayRectangle, -3, -2);
            TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix
                | (HorizontalAlignment == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter
                : HorizontalAlignment == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left);
            TextRenderer.DrawText(e.Graphics, Text, Font, r, ForeColor, flags);
        }
    }

    /// <summary>
    /// The row above the column titles where grouping is shown; it shows the grouped columns.
    /// </summary>
    public class GroupByRow : Row
    {
        /// <summary>Creates the row.</summary>
        public GroupByRow()
        {
            BackColor = SystemColors.ControlDark;
        }

        /// <summary>Lists the titles of the columns the grid groups by.</summary>
        protected internal override void PaintForeground(GridPaintEventArgs e)
        {
            if (GridControl == null)
            {
                return;
            }
            System.Text.StringBuilder titles = new System.Text.StringBuilder();
            foreach (Group g in GridControl.GroupTemplates)
            {
                Column c = GridControl.Columns[g.GroupBy];
                titles.Append(titles.Length > 0 ? " > " : string.Empty).Append(c != null ? c.Title : g.GroupBy);
            }
            TextRenderer.DrawText(e.Graphics, titles.ToString(), Font, Rectangle.Inflate(e.DisplayRectangle, -4, 0), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }

    /// <summary>
    /// The header row of a group: it shows the group's title, and a click collapses or expands it.
    /// </summary>
    public class GroupManagerRow : Row
    {
        /// <summary>Creates the row.</summary>
        public GroupManagerRow()
        {
            BackColor = SystemColors.ControlLight;
        }

        /// <summary>Creates the row with the given selector.</summary>
        public GroupManagerRow(RowSelector rowSelector)
            : base(rowSelector)
        {
            BackColor = SystemColors.ControlLight;
        }

        /// <summary>Creates the row like a template.</summary>
        protected GroupManagerRow(GroupManagerRow template)
            : base(template)
        {
        }

        /// <summary>Makes a group manager row like this one.</summary>
        protected override Row CreateInstance()
        {
            return new GroupManagerRow(this);
        }

        /// <summary>Draws the expand or collapse sign and the group's title.</summary>
        protected internal override void PaintForeground(GridPaintEventArgs e)
        {
            if (ParentGroup == null)
            {
                return;
            }
            Rectangle box = new Rectangle(4, (e.DisplayRectangle.Height - 9) / 2, 9, 9);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, box);
            e.Graphics.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
            if (ParentGroup.Collapsed)
            {
                e.Graphics.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
            }
            TextRenderer.DrawText(e.Graphics, ParentGroup.Title, Font, new Rectangle(18, 0, e.DisplayRectangle.Width - 18, e.DisplayRectangle.Height),
                ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        /// <summary>Collapses or expands the group.</summary>
        protected internal override void OnClick(EventArgs e)
        {
            if (ParentGroup != null)
            {
                ParentGroup.Collapsed = !ParentGroup.Collapsed;
            }
            base.OnClick(e);
        }
    }
}
