// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the cells of a row.

using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;

namespace Xceed.Grid
{
    /// <summary>
    /// The value of one column in one row. It is drawn by its viewer (or as text) and edited by
    /// its editor (or a text box).
    /// </summary>
    public class Cell : VisualGridElement
    {
        private object value_;
        private string fieldName_;
        private Column column_;
        private CellViewerManager viewerManager_;
        private CellEditorManager editorManager_;
        private ICellViewer viewer_;
        private ICellEditor editor_;
        private CellEditorDisplayConditions? displayConditions_;
        private StringTrimming? trimming_;
        internal CellRow row_;
        internal bool auto_;

        /// <summary>Creates a cell to be bound to a column by Initialize.</summary>
        public Cell()
        {
        }

        /// <summary>Creates the cell of a column.</summary>
        public Cell(Column parentColumn)
        {
            column_ = parentColumn;
            fieldName_ = parentColumn == null ? null : parentColumn.FieldName;
        }

        /// <summary>Raised after the value changes.</summary>
        public event EventHandler ValueChanged { add { Add_("ValueChanged", value); } remove { Remove_("ValueChanged", value); } }

        /// <summary>Raised before the value changes; a handler may cancel the change.</summary>
        public event ValueChangingEventHandler ValueChanging { add { Add_("ValueChanging", value); } remove { Remove_("ValueChanging", value); } }

        /// <summary>Raised before an edit ends; a handler may keep the cell in edit.</summary>
        public event LeavingEditEventHandler LeavingEdit { add { Add_("LeavingEdit", value); } remove { Remove_("LeavingEdit", value); } }

        /// <summary>Raised after an edit ends.</summary>
        public event EditLeftEventHandler EditLeft { add { Add_("EditLeft", value); } remove { Remove_("EditLeft", value); } }

        /// <summary>Binds the cell to the column of a field name (designer code).</summary>
        public void Initialize(string fieldName)
        {
            fieldName_ = fieldName;
            if (row_ != null)
            {
                row_.cellsVersion_ = -1;
            }
        }

        /// <summary>Whether the cell takes its column's viewer and editor (header cells don't).</summary>
        internal virtual bool InheritsColumnLook
        {
            get { return true; }
        }

        internal string FieldName
        {
            get { return column_ != null ? column_.FieldName : fieldName_; }
        }

        /// <summary>The row of the cell.</summary>
        public CellRow ParentRow
        {
            get { return row_; }
        }

        /// <summary>The column of the cell.</summary>
        public Column ParentColumn
        {
            get
            {
                if (column_ == null && GridControl != null && fieldName_ != null)
                {
                    column_ = GridControl.Columns[fieldName_];
                }
                return column_;
            }
            internal set { column_ = value; }
        }

        /// <summary>The grid of the cell's row.</summary>
        public override GridControl GridControl
        {
            get { return row_ != null ? row_.GridControl : null; }
        }

        /// <summary>The row, whose look the cell inherits.</summary>
        public override GridElement AmbientParent
        {
            get { return row_; }
        }

        internal override HorizontalAlignment InheritedHorizontalAlignment
        {
            get
            {
                Column c = ParentColumn;
                if (c != null && c.HasOwnHorizontalAlignment && (row_ == null || !row_.HasOwnHorizontalAlignment))
                {
                    return c.HorizontalAlignment;
                }
                return base.InheritedHorizontalAlignment;
            }
        }

        internal override VerticalAlignment InheritedVerticalAlignment
        {
            get
            {
                Column c = ParentColumn;
                return c != null && c.HasOwnVerticalAlignment ? c.VerticalAlignment : base.InheritedVerticalAlignment;
            }
        }

        /// <summary>Whether the cell is shown (the column's visibility).</summary>
        public override bool Visible
        {
            get { return base.Visible && (ParentColumn == null || ParentColumn.Visible); }
            set { base.Visible = value; }
        }

        /// <summary>The value of the cell; setting it raises ValueChanging and ValueChanged.</summary>
        public object Value
        {
            get { return value_; }
            set
            {
                if (Equals(value_, value))
                {
                    return;
                }
                ValueChangingEventHandler changing = Handler_<ValueChangingEventHandler>("ValueChanging");
                if (changing != null)
                {
                    ValueChangingEventArgs e = new ValueChangingEventArgs(value);
                    changing(this, e);
                    if (e.Cancel)
                    {
                        return;
                    }
                    value = e.NewValue;
                }
                value_ = value;
                if (row_ != null)
                {
                    row_.OnCellValueChanged(this);
                }
                RaiseSimple_("ValueChanged", EventArgs.Empty);
                Invalidate();
            }
        }

        internal void SetValueSilently(object value)
        {
            value_ = value;
        }

        /// <summary>Raised when a key goes up while the cell is current.</summary>
        public event KeyEventHandler KeyUp { add { Add_("KeyUp", value); } remove { Remove_("KeyUp", value); } }

        /// <summary>Raised after the cell is painted, to draw over it.</summary>
        public event GridPaintEventHandler Paint { add { Add_("Paint", value); } remove { Remove_("Paint", value); } }

        internal void RaisePaint(GridPaintEventArgs e)
        {
            GridPaintEventHandler h = Handler_<GridPaintEventHandler>("Paint");
            if (h != null) { h(this, e); }
        }

        internal void RaiseKeyUp(KeyEventArgs e)
        {
            KeyEventHandler h = Handler_<KeyEventHandler>("KeyUp");
            if (h != null) { h(this, e); }
        }

        /// <summary>How text too long for the cell is cut; the column's by default.</summary>
        public StringTrimming Trimming
        {
            get { return trimming_ ?? (ParentColumn != null ? ParentColumn.Trimming : StringTrimming.EllipsisCharacter); }
            set { trimming_ = value; Invalidate(); }
        }

        /// <summary>Whether text wraps inside the cell.</summary>
        public bool WordWrap { get; set; }

        /// <summary>The error the cell shows in its tool tip.</summary>
        public string ErrorDescription { get; set; }

        /// <summary>The viewer that draws the cell, or null for the column's.</summary>
        public CellViewerManager CellViewerManager
        {
            get { return viewerManager_ ?? (InheritsColumnLook && ParentColumn != null ? ParentColumn.CellViewerManager : null); }
            set { viewerManager_ = value; Invalidate(); }
        }

        /// <summary>The editor that edits the cell, or null for the column's.</summary>
        public CellEditorManager CellEditorManager
        {
            get { return editorManager_ ?? (InheritsColumnLook && ParentColumn != null ? ParentColumn.CellEditorManager : null); }
            set { editorManager_ = value; }
        }

        /// <summary>The viewer that draws the cell, or null for the column's.</summary>
        public ICellViewer CellViewer
        {
            get { return viewer_ ?? viewerManager_ ?? (InheritsColumnLook && ParentColumn != null ? ParentColumn.CellViewer : null); }
            set { viewer_ = value; Invalidate(); }
        }

        /// <summary>The editor that edits the cell, or null for the column's.</summary>
        public ICellEditor CellEditor
        {
            get { return editor_ ?? editorManager_ ?? (InheritsColumnLook && ParentColumn != null ? ParentColumn.CellEditor : null); }
            set { editor_ = value; }
        }

        /// <summary>When the cell shows its editor without being edited.</summary>
        public CellEditorDisplayConditions CellEditorDisplayConditions
        {
            get { return displayConditions_ ?? (GridControl != null ? GridControl.CellEditorDisplayConditions : CellEditorDisplayConditions.None); }
            set { displayConditions_ = value; }
        }

        /// <summary>Whether the cell is being edited.</summary>
        public bool IsBeingEdited
        {
            get { return GridControl != null && GridControl.EditedCell == this; }
        }

        /// <summary>Starts editing the cell.</summary>
        public void EnterEdit()
        {
            if (GridControl != null)
            {
                GridControl.EnterEdit(this);
            }
        }

        /// <summary>Ends editing the cell, storing the edited value when commit is true.</summary>
        public void LeaveEdit(bool commit)
        {
            if (IsBeingEdited)
            {
                GridControl.LeaveEdit(commit);
            }
        }

        internal bool RaiseLeavingEdit(LeavingEditEventArgs e)
        {
            LeavingEditEventHandler h = Handler_<LeavingEditEventHandler>("LeavingEdit");
            if (h != null)
            {
                h(this, e);
            }
            return !e.Cancel;
        }

        internal void RaiseEditLeft(bool commited)
        {
            EditLeftEventHandler h = Handler_<EditLeftEventHandler>("EditLeft");
            if (h != null)
            {
                h(this, new EditLeftEventArgs(commited));
            }
        }

        /// <summary>The text the cell shows for its value.</summary>
        public virtual string GetDisplayText()
        {
            if (value_ == null || value_ is DBNull || value_ is Image)
            {
                return string.Empty;
            }
            Column c = ParentColumn;
            IFormattable f = value_ as IFormattable;
            if (f != null && c != null && (c.FormatSpecifier != null || c.FormatProvider != null))
            {
                return f.ToString(c.FormatSpecifier, c.FormatProvider ?? CultureInfo.CurrentCulture);
            }
            return Convert.ToString(value_, CultureInfo.CurrentCulture);
        }

        /// <summary>The width that shows the whole value.</summary>
        public int GetFittedWidth()
        {
            ICellViewer viewer = CellViewer;
            if (viewer != null)
            {
                return viewer.GetFittedWidth(this);
            }
            return TextRenderer.MeasureText(GetDisplayText(), Font).Width + 6;
        }

        /// <summary>The height that shows the whole value.</summary>
        public int GetFittedHeight(AutoHeightMode mode)
        {
            ICellViewer viewer = CellViewer;
            if (viewer != null)
            {
                return viewer.GetFittedHeight(this, mode);
            }
            int width = DisplayBounds.Width > 0 ? DisplayBounds.Width : (ParentColumn != null ? ParentColumn.Width : 100);
            TextFormatFlags flags = WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
            return TextRenderer.MeasureText(GetDisplayText(), Font, new Size(Math.Max(1, width - 4), int.MaxValue), flags).Height + 4;
        }

        internal override Color PaintBackColor
        {
            get
            {
                GridControl grid = GridControl;
                if (grid != null && row_ != null && grid.ShowsSelection(row_))
                {
                    Color c = grid.ActiveSelectionBackColor;
                    if (c.A != 0)
                    {
                        return c;
                    }
                }
                return HasOwnBackColor ? BackColor : Color.Transparent;
            }
        }

        internal override Color PaintForeColor
        {
            get
            {
                GridControl grid = GridControl;
                return grid != null && row_ != null && grid.ShowsSelection(row_) ? grid.ActiveSelectionForeColor : ForeColor;
            }
        }

        /// <summary>Draws the value through the cell's viewer, or as text.</summary>
        protected internal override void PaintForeground(GridPaintEventArgs e)
        {
            if (IsBeingEdited)
            {
                return;
            }
            ICellViewer viewer = CellViewer;
            if (viewer != null && viewer.PaintCellValue(e, this))
            {
                return;
            }
            if (value_ is bool)
            {
                // A Boolean value without a viewer shows as a check box, the grid's viewer of Boolean columns.
                Rectangle r = e.ClientRectangle;
                int size = Math.Min(13, Math.Min(r.Width, r.Height) - 2);
                if (size > 0)
                {
                    ControlPaint.DrawCheckBox(e.Graphics, r.Left + (r.Width - size) / 2, r.Top + (r.Height - size) / 2, size, size,
                        ButtonState.Flat | ((bool)value_ ? ButtonState.Checked : ButtonState.Normal));
                }
                return;
            }
            Image image = value_ as Image;
            PaintText(e, image != null ? string.Empty : GetDisplayText(), image);
        }

        /// <summary>Draws text, and an image before it, by the cell's alignment.</summary>
        internal void PaintText(GridPaintEventArgs e, string text, Image image)
        {
            Rectangle r = Rectangle.Inflate(e.ClientRectangle, -2, -1);
            if (image != null)
            {
                int y = r.Top + (r.Height - image.Height) / 2;
                e.Graphics.DrawImage(image, r.Left, y, image.Width, image.Height);
                r = new Rectangle(r.Left + image.Width + 2, r.Top, Math.Max(0, r.Width - image.Width - 2), r.Height);
            }
            TextFormatFlags flags = TextFormatFlags.NoPrefix | (WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine | (Trimming == StringTrimming.None ? 0 : TextFormatFlags.EndEllipsis));
            flags |= HorizontalAlignment == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter
                : HorizontalAlignment == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left;
            flags |= VerticalAlignment == VerticalAlignment.Top ? TextFormatFlags.Top
                : VerticalAlignment == VerticalAlignment.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter;
            TextRenderer.DrawText(e.Graphics, text, Font, r, PaintForeColor, flags);
        }

        /// <summary>Makes a copy of the cell for a row made from a template.</summary>
        internal virtual Cell CloneForRow()
        {
            Cell copy = (Cell)MemberwiseClone();
            copy.CopyEventsFrom(this);
            copy.row_ = null;
            return copy;
        }
    }

    /// <summary>
    /// A cell of a data row.
    /// </summary>
    public class DataCell : Cell
    {
        /// <summary>Creates a cell to be bound to a column by Initialize.</summary>
        public DataCell()
        {
        }

        /// <summary>Creates the cell of a column.</summary>
        public DataCell(Column parentColumn)
            : base(parentColumn)
        {
        }
    }

    /// <summary>
    /// A cell of the column manager row: it shows the column's title and sort order, and a click
    /// sorts the data rows by its column.
    /// </summary>
    public class ColumnManagerCell : Cell
    {
        /// <summary>Creates a cell to be bound to a column by Initialize.</summary>
        public ColumnManagerCell()
        {
        }

        /// <summary>Creates the header cell of a column.</summary>
        public ColumnManagerCell(Column parentColumn)
            : base(parentColumn)
        {
        }

        internal override bool InheritsColumnLook
        {
            get { return false; }
        }

        /// <summary>The title of the column.</summary>
        public override string GetDisplayText()
        {
            return Value != null ? Convert.ToString(Value) : ParentColumn != null ? ParentColumn.Title : string.Empty;
        }

        internal override Color PaintBackColor
        {
            get { return HasOwnBackColor || AmbientParent == null ? BackColor : AmbientParent.BackColor; }
        }

        internal override Color PaintForeColor
        {
            get { return ForeColor; }
        }

        /// <summary>Sorts by the column when the row allows it, then raises Click.</summary>
        protected internal override void OnClick(EventArgs e)
        {
            ColumnManagerRow row = ParentRow as ColumnManagerRow;
            Column column = ParentColumn;
            if (row != null && row.AllowSort && column != null && column.CanBeSorted && GridControl != null)
            {
                GridControl.SortBy(column, column.SortDirection == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending);
            }
            base.OnClick(e);
        }

        /// <summary>Draws the title and, for a sorted column, a sort arrow.</summary>
        protected internal override void PaintForeground(GridPaintEventArgs e)
        {
            ICellViewer viewer = CellViewer;
            if (viewer != null && viewer.PaintCellValue(e, this))
            {
                return;
            }
            PaintText(e, GetDisplayText(), null);
            Column column = ParentColumn;
            if (column != null && column.SortDirection != SortDirection.None)
            {
                int x = e.ClientRectangle.Right - 12, y = e.ClientRectangle.Top + e.ClientRectangle.Height / 2;
                Point[] arrow = column.SortDirection == SortDirection.Ascending
                    ? new[] { new Point(x, y + 2), new Point(x + 8, y + 2), new Point(x + 4, y - 2) }
                    : new[] { new Point(x, y - 2), new Point(x + 8, y - 2), new Point(x + 4, y + 2) };
                e.Graphics.FillPolygon(SystemBrushes.ControlDark, arrow);
            }
        }
    }
}
