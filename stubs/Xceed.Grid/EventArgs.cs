// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the event arguments of the grid.

using System;
using System.Drawing;

namespace Xceed.Grid
{
    /// <summary>
    /// Paints one grid element: the graphics is moved so that the element's top-left corner is 0,0.
    /// </summary>
    public class GridPaintEventArgs : EventArgs
    {
        /// <summary>Creates the arguments of a paint.</summary>
        public GridPaintEventArgs(Graphics graphics, Point clientPosition, Rectangle clientRectangle, Rectangle displayRectangle,
            int bottomBorderWidth, bool printing)
        {
            Graphics = graphics;
            ClientPosition = clientPosition;
            ClientRectangle = clientRectangle;
            DisplayRectangle = displayRectangle;
            BottomBorderWidth = bottomBorderWidth;
            Printing = printing;
        }

        /// <summary>Where to paint.</summary>
        public Graphics Graphics { get; private set; }

        /// <summary>Where the element is, in the grid's client coordinates.</summary>
        public Point ClientPosition { get; private set; }

        /// <summary>The area inside the element's borders.</summary>
        public Rectangle ClientRectangle { get; private set; }

        /// <summary>The whole area of the element.</summary>
        public Rectangle DisplayRectangle { get; private set; }

        /// <summary>The width of the grid line under the element.</summary>
        public int BottomBorderWidth { get; private set; }

        /// <summary>Whether the paint goes to a printer.</summary>
        public bool Printing { get; private set; }
    }

    /// <summary>Handles the painting of a grid element.</summary>
    public delegate void GridPaintEventHandler(object sender, GridPaintEventArgs e);

    /// <summary>
    /// Raised before a cell takes a new value; setting Cancel keeps the old one.
    /// </summary>
    public class ValueChangingEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for a change to newValue.</summary>
        public ValueChangingEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        /// <summary>The value the cell is to take.</summary>
        public object NewValue { get; set; }

        /// <summary>Whether to keep the old value.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>Handles a coming change of a cell's value.</summary>
    public delegate void ValueChangingEventHandler(object sender, ValueChangingEventArgs e);

    /// <summary>
    /// Raised before a data row is added to the grid.
    /// </summary>
    public class AddingDataRowEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for a row being added.</summary>
        public AddingDataRowEventArgs(DataRow dataRow)
        {
            DataRow = dataRow;
        }

        /// <summary>The row being added.</summary>
        public DataRow DataRow { get; private set; }
    }

    /// <summary>Handles the adding of a data row.</summary>
    public delegate void AddingDataRowEventHandler(object sender, AddingDataRowEventArgs e);

    /// <summary>
    /// Raised when an edit is about to end; setting Cancel keeps the cell in edit.
    /// </summary>
    public class LeavingEditEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for an edit that would store newValue.</summary>
        public LeavingEditEventArgs(object newValue, bool commit)
        {
            NewValue = newValue;
            Commit = commit;
        }

        /// <summary>The value the edit would store.</summary>
        public object NewValue { get; set; }

        /// <summary>Whether the edit is being committed.</summary>
        public bool Commit { get; private set; }

        /// <summary>Whether to stay in edit.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>Handles the end of an edit before it happens.</summary>
    public delegate void LeavingEditEventHandler(object sender, LeavingEditEventArgs e);

    /// <summary>
    /// Raised after an edit has ended.
    /// </summary>
    public class EditLeftEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for an ended edit.</summary>
        public EditLeftEventArgs(bool commited)
        {
            Commited = commited;
        }

        /// <summary>Whether the edited value was stored.</summary>
        public bool Commited { get; private set; }
    }

    /// <summary>Handles the end of an edit.</summary>
    public delegate void EditLeftEventHandler(object sender, EditLeftEventArgs e);
}

namespace Xceed.Grid.Editors
{
    using System.Windows.Forms;

    /// <summary>Arguments naming the control and cell of an edit.</summary>
    public class CellEditorEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public CellEditorEventArgs(Control control, Cell cell)
        {
            Control = control;
            Cell = cell;
        }

        /// <summary>The editor control.</summary>
        public Control Control { get; private set; }

        /// <summary>The cell being edited.</summary>
        public Cell Cell { get; private set; }
    }

    /// <summary>Handles an event of an editor.</summary>
    public delegate void CellEditorEventHandler(object sender, CellEditorEventArgs e);

    /// <summary>Asks for the value an editor control holds, to store in its cell.</summary>
    public class GettingEditorControlValueEventArgs : CellEditorEventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public GettingEditorControlValueEventArgs(Control control, Cell cell, Type valueDataType, object cellValue)
            : base(control, cell)
        {
            ValueDataType = valueDataType;
            CellValue = cellValue;
        }

        /// <summary>The type the cell's value has.</summary>
        public Type ValueDataType { get; private set; }

        /// <summary>The value to store in the cell.</summary>
        public object CellValue { get; set; }

        /// <summary>Whether a handler has set CellValue.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>Handles the reading of an editor's value.</summary>
    public delegate void GettingEditorControlValueEventHandler(object sender, GettingEditorControlValueEventArgs e);

    /// <summary>Asks where the editor control goes, in the cell's coordinates.</summary>
    public class QueryEditorBoundsEventArgs : CellEditorEventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public QueryEditorBoundsEventArgs(Control control, Cell cell, System.Drawing.Rectangle bounds)
            : base(control, cell)
        {
            Bounds = bounds;
        }

        /// <summary>Where the editor control goes.</summary>
        public System.Drawing.Rectangle Bounds { get; set; }
    }

    /// <summary>Handles the placing of an editor control.</summary>
    public delegate void QueryEditorBoundsEventHandler(object sender, QueryEditorBoundsEventArgs e);

    /// <summary>Asks how high a cell edited by the editor should be.</summary>
    public class QueryEditorFittedHeightEventArgs : CellEditorEventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public QueryEditorFittedHeightEventArgs(Control control, Cell cell, int fittedHeight)
            : base(control, cell)
        {
            FittedHeight = fittedHeight;
        }

        /// <summary>The height of the cell.</summary>
        public int FittedHeight { get; set; }
    }

    /// <summary>Handles the fitting of a cell's height to its editor.</summary>
    public delegate void QueryEditorFittedHeightEventHandler(object sender, QueryEditorFittedHeightEventArgs e);
}

namespace Xceed.Grid.Viewers
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>Arguments naming the control and cell a viewer shows.</summary>
    public class CellViewerEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public CellViewerEventArgs(Control control, Cell cell)
        {
            Control = control;
            Cell = cell;
        }

        /// <summary>The viewer control.</summary>
        public Control Control { get; private set; }

        /// <summary>The cell shown.</summary>
        public Cell Cell { get; private set; }
    }

    /// <summary>Handles an event of a viewer.</summary>
    public delegate void CellViewerEventHandler(object sender, CellViewerEventArgs e);

    /// <summary>Paints a cell through its viewer; a handler replaces the viewer's own painting.</summary>
    public class CellViewerPaintEventArgs : GridPaintEventArgs
    {
        /// <summary>Creates the arguments from the cell's paint arguments.</summary>
        public CellViewerPaintEventArgs(GridPaintEventArgs e, Control control, Cell cell)
            : base(e.Graphics, e.ClientPosition, e.ClientRectangle, e.DisplayRectangle, e.BottomBorderWidth, e.Printing)
        {
            Control = control;
            Cell = cell;
        }

        /// <summary>The viewer control.</summary>
        public Control Control { get; private set; }

        /// <summary>The cell painted.</summary>
        public Cell Cell { get; private set; }
    }

    /// <summary>Handles the painting of a cell by a viewer.</summary>
    public delegate void CellViewerPaintEventHandler(object sender, CellViewerPaintEventArgs e);

    /// <summary>Asks how high a cell shown by the viewer should be.</summary>
    public class QueryViewerFittedHeightEventArgs : CellViewerEventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public QueryViewerFittedHeightEventArgs(Control control, Cell cell, int fittedHeight)
            : base(control, cell)
        {
            FittedHeight = fittedHeight;
        }

        /// <summary>The height of the cell.</summary>
        public int FittedHeight { get; set; }
    }

    /// <summary>Handles the fitting of a cell's height to its viewer.</summary>
    public delegate void QueryViewerFittedHeightEventHandler(object sender, QueryViewerFittedHeightEventArgs e);

    /// <summary>Asks where the viewer control is drawn, in the cell's coordinates.</summary>
    public class QueryViewerControlBoundsEventArgs : CellViewerEventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public QueryViewerControlBoundsEventArgs(Control control, Cell cell, Rectangle bounds)
            : base(control, cell)
        {
            Bounds = bounds;
        }

        /// <summary>Where the viewer control is drawn.</summary>
        public Rectangle Bounds { get; set; }
    }

    /// <summary>Handles the placing of a viewer control.</summary>
    public delegate void QueryViewerControlBoundsEventHandler(object sender, QueryViewerControlBoundsEventArgs e);
}
