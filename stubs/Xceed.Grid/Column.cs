// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the columns of a grid.

using System;
using System.Collections;
using System.Drawing;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;

namespace Xceed.Grid
{
    /// <summary>
    /// A column of a grid: its field name, title, width, sorting, and the viewer and editor of
    /// its cells.
    /// </summary>
    public class Column : GridElement
    {
        private int width_ = 75;
        private bool visible_ = true;
        private int visibleIndex_ = -1;
        private SortDirection sortDirection_ = SortDirection.None;
        private string title_;
        private ICellViewer viewer_;
        private ICellEditor editor_;
        private CellViewerManager viewerManager_;
        private CellEditorManager editorManager_;

        /// <summary>Raised when SortDirection changes.</summary>
        public event EventHandler SortDirectionChanged;

        /// <summary>Raised when Width changes.</summary>
        public event EventHandler WidthChanged;

        /// <summary>Creates a column to be set up by Initialize.</summary>
        public Column()
        {
            CanBeSorted = true;
            CanBeGrouped = true;
            MaxWidth = int.MaxValue;
            Trimming = StringTrimming.EllipsisCharacter;
        }

        /// <summary>Creates a column of a field name, holding strings.</summary>
        public Column(string fieldName)
            : this(fieldName, typeof(string))
        {
        }

        /// <summary>Creates a column of a field name and type.</summary>
        public Column(string fieldName, Type dataType)
            : this()
        {
            Initialize(fieldName, dataType);
        }

        /// <summary>Sets the field name and type of the column.</summary>
        public void Initialize(string fieldName, Type dataType)
        {
            FieldName = fieldName;
            DataType = dataType;
        }

        /// <summary>The name cells and rows address the column by.</summary>
        public string FieldName { get; private set; }

        /// <summary>The type of the column's values.</summary>
        public Type DataType { get; private set; }

        /// <summary>The title the column manager row shows; the field name by default.</summary>
        public string Title
        {
            get { return title_ ?? FieldName; }
            set { title_ = value; Invalidate(); }
        }

        /// <summary>The position of the column in the grid's columns.</summary>
        public int Index
        {
            get { return GridControl == null ? -1 : GridControl.Columns.IndexOf(this); }
        }

        /// <summary>The position among the shown columns.</summary>
        public int VisibleIndex
        {
            get { return visibleIndex_ >= 0 ? visibleIndex_ : Math.Max(0, Index); }
            set { visibleIndex_ = value; InvalidateLayout_(); }
        }

        /// <summary>The width of the column.</summary>
        public int Width
        {
            get { return width_; }
            set
            {
                int w = Math.Min(MaxWidth, Math.Max(MinWidth, value));
                if (w == width_)
                {
                    return;
                }
                width_ = w;
                InvalidateLayout_();
                if (WidthChanged != null)
                {
                    WidthChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>The smallest width.</summary>
        public int MinWidth { get; set; }

        /// <summary>The largest width.</summary>
        public int MaxWidth { get; set; }

        /// <summary>Whether the column shows.</summary>
        public override bool Visible
        {
            get { return visible_; }
            set { visible_ = value; InvalidateLayout_(); }
        }

        /// <summary>Whether the column stays in place when the grid scrolls sideways.</summary>
        public bool Fixed { get; set; }

        /// <summary>Whether clicking the title sorts by the column.</summary>
        public bool CanBeSorted { get; set; }

        /// <summary>Whether rows can be grouped by the column.</summary>
        public bool CanBeGrouped { get; set; }

        /// <summary>How the column sorts the data rows.</summary>
        public SortDirection SortDirection
        {
            get { return sortDirection_; }
            set
            {
                SetSortDirection(value);
                if (GridControl != null)
                {
                    GridControl.ColumnSortChanged(this);
                }
            }
        }

        internal void SetSortDirection(SortDirection value)
        {
            if (sortDirection_ == value)
            {
                return;
            }
            sortDirection_ = value;
            if (SortDirectionChanged != null)
            {
                SortDirectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Compares the column's values when sorting; the values' own order by default.</summary>
        public IComparer DataComparer { get; set; }

        /// <summary>The culture or format provider the values are shown with.</summary>
        public IFormatProvider FormatProvider { get; set; }

        /// <summary>The format string the values are shown with.</summary>
        public string FormatSpecifier { get; set; }

        /// <summary>How text too long for a cell is cut.</summary>
        public StringTrimming Trimming { get; set; }

        /// <summary>The viewer that draws the column's cells.</summary>
        public CellViewerManager CellViewerManager
        {
            get { return viewerManager_; }
            set { viewerManager_ = value; Invalidate(); }
        }

        /// <summary>The editor that edits the column's cells.</summary>
        public CellEditorManager CellEditorManager
        {
            get { return editorManager_; }
            set { editorManager_ = value; }
        }

        /// <summary>The viewer that draws the column's cells.</summary>
        public ICellViewer CellViewer
        {
            get { return viewer_ ?? viewerManager_; }
            set { viewer_ = value; Invalidate(); }
        }

        /// <summary>The editor that edits the column's cells.</summary>
        public ICellEditor CellEditor
        {
            get { return editor_ ?? editorManager_; }
            set { editor_ = value; }
        }

        /// <summary>The width that shows the title and every value of the column.</summary>
        public int GetFittedWidth()
        {
            int width = System.Windows.Forms.TextRenderer.MeasureText(Title ?? string.Empty, Font).Width + 16;
            if (GridControl != null)
            {
                foreach (DataRow row in GridControl.DataRows)
                {
                    width = Math.Max(width, row.Cells[this].GetFittedWidth());
                }
            }
            return width;
        }

        private void InvalidateLayout_()
        {
            if (GridControl != null)
            {
                GridControl.InvalidateLayout();
            }
        }
    }

    /// <summary>
    /// A group of data rows sharing the value of the GroupBy column; a template in
    /// GridControl.GroupTemplates makes one group per value.
    /// </summary>
    public class Group
    {
        private bool collapsed_;
        internal GridControl grid_;

        /// <summary>Creates a group template that groups by nothing yet.</summary>
        public Group()
            : this(null)
        {
        }

        /// <summary>Creates a group template grouping by a field name.</summary>
        public Group(string groupBy)
        {
            GroupBy = groupBy;
            HeaderRows = new Collections.RowList(null);
            HeaderRows.Add(new GroupManagerRow());
            SideMargin = new SideMargin();
        }

        /// <summary>The field name the rows are grouped by.</summary>
        public string GroupBy { get; private set; }

        /// <summary>The value the rows of the group share.</summary>
        public object Key { get; internal set; }

        /// <summary>The title of the group: its key as text.</summary>
        public string Title
        {
            get { return Convert.ToString(Key); }
        }

        /// <summary>The rows shown above the group's data rows.</summary>
        public Collections.RowList HeaderRows { get; private set; }

        /// <summary>The margin shown left of the group's rows.</summary>
        public SideMargin SideMargin { get; private set; }

        /// <summary>The data rows of the group.</summary>
        public ReadOnlyDataRowList DataRows { get; internal set; }

        /// <summary>Whether the group's data rows are hidden.</summary>
        public bool Collapsed
        {
            get { return collapsed_; }
            set
            {
                collapsed_ = value;
                if (grid_ != null)
                {
                    grid_.InvalidateLayout();
                }
            }
        }

        /// <summary>Shows the group's data rows.</summary>
        public void Expand()
        {
            Collapsed = false;
        }

        /// <summary>Hides the group's data rows.</summary>
        public void Collapse()
        {
            Collapsed = true;
        }

        internal Group CreateFromTemplate(object key, GridControl grid)
        {
            Group g = new Group(GroupBy);
            g.Key = key;
            g.grid_ = grid;
            g.SideMargin.Visible = SideMargin.Visible;
            g.HeaderRows.Clear();
            foreach (Row row in HeaderRows)
            {
                Row copy = row.CreateInstanceInternal();
                copy.group_ = g;
                copy.grid_ = grid;
                g.HeaderRows.Add(copy);
            }
            return g;
        }
    }

    /// <summary>
    /// A margin drawn left of the rows (of the grid or of a group).
    /// </summary>
    public class SideMargin : VisualGridElement
    {
        /// <summary>Creates the margin.</summary>
        public SideMargin()
        {
            Width = 12;
        }

        /// <summary>The width of the margin.</summary>
        public int Width { get; set; }
    }

    /// <summary>
    /// The pane of row selectors left of the rows.
    /// </summary>
    public class RowSelectorPane : VisualGridElement
    {
        /// <summary>Creates the pane.</summary>
        public RowSelectorPane()
        {
            Width = 14;
        }

        /// <summary>The width of the pane.</summary>
        public int Width { get; set; }
    }

    /// <summary>
    /// The splitter between the fixed and scrolling columns.
    /// </summary>
    public class FixedColumnSplitter : VisualGridElement
    {
    }

    /// <summary>
    /// Colours, font and alignment to give a kind of grid element.
    /// </summary>
    public class VisualGridElementStyle
    {
        /// <summary>The background colour, or Color.Empty to leave it.</summary>
        public Color BackColor { get; set; }

        /// <summary>The text colour, or Color.Empty to leave it.</summary>
        public Color ForeColor { get; set; }

        /// <summary>The font, or null to leave it.</summary>
        public Font Font { get; set; }

        /// <summary>The horizontal alignment, or null to leave it.</summary>
        public HorizontalAlignment? HorizontalAlignment { get; set; }

        /// <summary>The vertical alignment, or null to leave it.</summary>
        public VerticalAlignment? VerticalAlignment { get; set; }

        internal void ApplyTo(GridElement element)
        {
            if (!BackColor.IsEmpty) { element.BackColor = BackColor; }
            if (!ForeColor.IsEmpty) { element.ForeColor = ForeColor; }
            if (Font != null) { element.Font = Font; }
            if (HorizontalAlignment.HasValue) { element.HorizontalAlignment = HorizontalAlignment.Value; }
            if (VerticalAlignment.HasValue) { element.VerticalAlignment = VerticalAlignment.Value; }
        }
    }

    /// <summary>
    /// Colours and font to give a grid as a whole.
    /// </summary>
    public class GridStyle : VisualGridElementStyle
    {
        /// <summary>The background of selected rows, or Color.Empty to leave it.</summary>
        public Color SelectionBackColor { get; set; }

        /// <summary>The text colour of selected rows, or Color.Empty to leave it.</summary>
        public Color SelectionForeColor { get; set; }

        /// <summary>The background of selected rows when the grid has no focus, or Color.Empty.</summary>
        public Color InactiveSelectionBackColor { get; set; }

        /// <summary>The text colour of selected rows when the grid has no focus, or Color.Empty.</summary>
        public Color InactiveSelectionForeColor { get; set; }

        /// <summary>The colour of the grid lines, or Color.Empty to leave it.</summary>
        public Color GridLineColor { get; set; }
    }

    /// <summary>
    /// A set of styles a grid takes at once through ApplyStyleSheet.
    /// </summary>
    public class StyleSheet
    {
        /// <summary>Creates an empty style sheet.</summary>
        public StyleSheet()
        {
            Grid = new GridStyle();
            ColumnManagerRow = new VisualGridElementStyle();
            DataRows = new VisualGridElementStyle();
        }

        /// <summary>The style of the grid.</summary>
        public GridStyle Grid { get; private set; }

        /// <summary>The style of the column manager rows.</summary>
        public VisualGridElementStyle ColumnManagerRow { get; private set; }

        /// <summary>The style of the data rows.</summary>
        public VisualGridElementStyle DataRows { get; private set; }
    }

    /// <summary>
    /// How a viewer should turn a value into text.
    /// </summary>
    public class CellTextFormatInfo
    {
        internal CellTextFormatInfo(IFormatProvider formatProvider, string formatSpecifier)
        {
            FormatProvider = formatProvider;
            FormatSpecifier = formatSpecifier;
        }

        /// <summary>The format provider of the column.</summary>
        public IFormatProvider FormatProvider { get; private set; }

        /// <summary>The format string of the column.</summary>
        public string FormatSpecifier { get; private set; }
    }

    /// <summary>
    /// How a viewer should size an image.
    /// </summary>
    public class CellImageFormatInfo
    {
        internal CellImageFormatInfo(Size size)
        {
            Size = size;
        }

        /// <summary>The space the image has.</summary>
        public Size Size { get; private set; }
    }

    /// <summary>
    /// Something that draws a cell's value and tells the size it needs.
    /// </summary>
    public interface ICellViewer
    {
        /// <summary>The height the cell needs.</summary>
        int GetFittedHeight(Cell cell, AutoHeightMode mode);

        /// <summary>The width the cell needs.</summary>
        int GetFittedWidth(Cell cell);

        /// <summary>Draws the cell's value; returns true when it did, false to have the grid draw the text.</summary>
        bool PaintCellValue(GridPaintEventArgs e, Cell cell);
    }

    /// <summary>
    /// Something that edits a cell's value through a control the grid places over the cell.
    /// </summary>
    public interface ICellEditor
    {
        /// <summary>The control to place over the cell, holding the cell's value.</summary>
        System.Windows.Forms.Control ActivateControl(Cell cell);

        /// <summary>The value the control holds, to store in the cell.</summary>
        object GetControlValue(System.Windows.Forms.Control control, Cell cell);

        /// <summary>Called when the edit ends and the control leaves the cell.</summary>
        void DeactivateControl(System.Windows.Forms.Control control, Cell cell);
    }
}
