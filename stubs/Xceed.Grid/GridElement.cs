// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the elements a grid is made of.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Xceed.Grid
{
    /// <summary>
    /// A part of a grid (row, cell) with the look it inherits from its parent unless set on it.
    /// </summary>
    public abstract class GridElement
    {
        private Color backColor_ = Color.Empty;
        private Color foreColor_ = Color.Empty;
        private Font font_;
        private bool? readOnly_;
        private HorizontalAlignment? horizontalAlignment_;
        private VerticalAlignment? verticalAlignment_;
        internal GridControl grid_;

        /// <summary>Data the program keeps with the element.</summary>
        public object Tag { get; set; }

        /// <summary>Whether the element shows.</summary>
        public abstract bool Visible { get; set; }

        /// <summary>The grid the element belongs to, or null.</summary>
        public virtual GridControl GridControl
        {
            get { return grid_; }
        }

        /// <summary>The grid the element belongs to, or null.</summary>
        public GridControl ParentGrid
        {
            get { return GridControl; }
        }

        /// <summary>The element whose look this one inherits, or null for the grid.</summary>
        public virtual GridElement AmbientParent
        {
            get { return null; }
        }

        /// <summary>The background colour, inherited unless set.</summary>
        public Color BackColor
        {
            get
            {
                if (!backColor_.IsEmpty)
                {
                    return backColor_;
                }
                return AmbientParent != null ? AmbientParent.BackColor : GridControl != null ? GridControl.BackColor : SystemColors.Window;
            }
            set { backColor_ = value; Invalidate(); }
        }

        /// <summary>The text colour, inherited unless set.</summary>
        public Color ForeColor
        {
            get
            {
                if (!foreColor_.IsEmpty)
                {
                    return foreColor_;
                }
                return AmbientParent != null ? AmbientParent.ForeColor : GridControl != null ? GridControl.ForeColor : SystemColors.WindowText;
            }
            set { foreColor_ = value; Invalidate(); }
        }

        /// <summary>The font, inherited unless set.</summary>
        public Font Font
        {
            get
            {
                if (font_ != null)
                {
                    return font_;
                }
                return AmbientParent != null ? AmbientParent.Font : GridControl != null ? GridControl.Font : Control.DefaultFont;
            }
            set { font_ = value; Invalidate(); }
        }

        /// <summary>Whether the element's values can't be edited, inherited unless set.</summary>
        public bool ReadOnly
        {
            get
            {
                if (readOnly_.HasValue)
                {
                    return readOnly_.Value;
                }
                return AmbientParent != null ? AmbientParent.ReadOnly : GridControl != null && GridControl.ReadOnly;
            }
            set { readOnly_ = value; }
        }

        /// <summary>The horizontal placement of content, inherited unless set.</summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment_ ?? InheritedHorizontalAlignment; }
            set { horizontalAlignment_ = value; Invalidate(); }
        }

        /// <summary>The vertical placement of content, inherited unless set.</summary>
        public VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment_ ?? InheritedVerticalAlignment; }
            set { verticalAlignment_ = value; Invalidate(); }
        }

        internal virtual HorizontalAlignment InheritedHorizontalAlignment
        {
            get { return AmbientParent != null ? AmbientParent.HorizontalAlignment : HorizontalAlignment.Left; }
        }

        internal virtual VerticalAlignment InheritedVerticalAlignment
        {
            get { return AmbientParent != null ? AmbientParent.VerticalAlignment : VerticalAlignment.Center; }
        }

        internal bool HasOwnHorizontalAlignment
        {
            get { return horizontalAlignment_.HasValue; }
        }

        internal bool HasOwnVerticalAlignment
        {
            get { return verticalAlignment_.HasValue; }
        }

        internal bool HasOwnBackColor
        {
            get { return !backColor_.IsEmpty; }
        }

        /// <summary>Repaints the element.</summary>
        public virtual void Invalidate()
        {
            if (GridControl != null)
            {
                GridControl.Invalidate();
            }
        }

        /// <summary>Copies the look of another element.</summary>
        internal void CopyLookFrom(GridElement template)
        {
            backColor_ = template.backColor_;
            foreColor_ = template.foreColor_;
            font_ = template.font_;
            readOnly_ = template.readOnly_;
            horizontalAlignment_ = template.horizontalAlignment_;
            verticalAlignment_ = template.verticalAlignment_;
            Tag = template.Tag;
        }
    }

    /// <summary>
    /// The widths of the lines around a cell.
    /// </summary>
    public class Borders
    {
        /// <summary>Creates borders of the given widths.</summary>
        public Borders(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>The left line width.</summary>
        public int Left { get; private set; }

        /// <summary>The top line width.</summary>
        public int Top { get; private set; }

        /// <summary>The right line width.</summary>
        public int Right { get; private set; }

        /// <summary>The bottom line width.</summary>
        public int Bottom { get; private set; }
    }

    /// <summary>
    /// A grid element that is drawn and takes the mouse and the keyboard: it raises the mouse,
    /// key and drag events of the area it covers.
    /// </summary>
    public abstract class VisualGridElement : GridElement
    {
        private Dictionary<string, Delegate> events_ = new Dictionary<string, Delegate>();
        private bool visible_ = true;

        /// <summary>Where the element was last drawn, in the grid's client coordinates.</summary>
        internal Rectangle DisplayBounds;

        /// <summary>Whether the element shows.</summary>
        public override bool Visible
        {
            get { return visible_; }
            set { visible_ = value; if (GridControl != null) { GridControl.InvalidateLayout(); } }
        }

        /// <summary>The name accessibility tools give the element.</summary>
        public string AccessibleName { get; set; }

        /// <summary>Whether the element takes dropped data.</summary>
        public bool AllowDrop { get; set; }

        /// <summary>The lines drawn around the element.</summary>
        public Borders Borders
        {
            get
            {
                int w = GridControl != null && GridControl.GridLineColor.A == 0 ? 0 : 1;
                return new Borders(0, 0, w, w);
            }
        }

        /// <summary>Raised when the element is clicked.</summary>
        public event EventHandler Click { add { Add_("Click", value); } remove { Remove_("Click", value); } }

        /// <summary>Raised when the element is double-clicked.</summary>
        public event EventHandler DoubleClick { add { Add_("DoubleClick", value); } remove { Remove_("DoubleClick", value); } }

        /// <summary>Raised when the mouse enters the element.</summary>
        public event EventHandler MouseEnter { add { Add_("MouseEnter", value); } remove { Remove_("MouseEnter", value); } }

        /// <summary>Raised when the mouse leaves the element.</summary>
        public event EventHandler MouseLeave { add { Add_("MouseLeave", value); } remove { Remove_("MouseLeave", value); } }

        /// <summary>Raised when a mouse button goes down over the element.</summary>
        public event MouseEventHandler MouseDown { add { Add_("MouseDown", value); } remove { Remove_("MouseDown", value); } }

        /// <summary>Raised when a mouse button goes up over the element.</summary>
        public event MouseEventHandler MouseUp { add { Add_("MouseUp", value); } remove { Remove_("MouseUp", value); } }

        /// <summary>Raised when the mouse moves over the element.</summary>
        public event MouseEventHandler MouseMove { add { Add_("MouseMove", value); } remove { Remove_("MouseMove", value); } }

        /// <summary>Raised when a key goes down while the element is current.</summary>
        public event KeyEventHandler KeyDown { add { Add_("KeyDown", value); } remove { Remove_("KeyDown", value); } }

        /// <summary>Raised when dragged data enters the element.</summary>
        public event DragEventHandler DragEnter { add { Add_("DragEnter", value); } remove { Remove_("DragEnter", value); } }

        /// <summary>Raised when dragged data moves over the element.</summary>
        public event DragEventHandler DragOver { add { Add_("DragOver", value); } remove { Remove_("DragOver", value); } }

        /// <summary>Raised when data is dropped on the element.</summary>
        public event DragEventHandler DragDrop { add { Add_("DragDrop", value); } remove { Remove_("DragDrop", value); } }

        internal void Add_(string key, Delegate value)
        {
            Delegate d;
            events_.TryGetValue(key, out d);
            events_[key] = Delegate.Combine(d, value);
        }

        internal void Remove_(string key, Delegate value)
        {
            Delegate d;
            if (events_.TryGetValue(key, out d))
            {
                events_[key] = Delegate.Remove(d, value);
            }
        }

        internal T Handler_<T>(string key) where T : class
        {
            Delegate d;
            return events_.TryGetValue(key, out d) ? d as T : null;
        }

        /// <summary>Gives this element the event handlers of a template, as rows made from it share them.</summary>
        internal void CopyEventsFrom(VisualGridElement template)
        {
            events_ = new Dictionary<string, Delegate>(template.events_);
            visible_ = template.visible_;
            AllowDrop = template.AllowDrop;
            CopyLookFrom(template);
        }

        /// <summary>Raises Click.</summary>
        protected internal virtual void OnClick(EventArgs e)
        {
            EventHandler h = Handler_<EventHandler>("Click");
            if (h != null) { h(this, e); }
        }

        /// <summary>Raises DoubleClick.</summary>
        protected internal virtual void OnDoubleClick(EventArgs e)
        {
            EventHandler h = Handler_<EventHandler>("DoubleClick");
            if (h != null) { h(this, e); }
        }

        internal void RaiseSimple_(string key, EventArgs e)
        {
            EventHandler h = Handler_<EventHandler>(key);
            if (h != null) { h(this, e); }
        }

        internal void RaiseMouse_(string key, MouseEventArgs e)
        {
            MouseEventHandler h = Handler_<MouseEventHandler>(key);
            if (h != null) { h(this, e); }
        }

        internal void RaiseKey_(KeyEventArgs e)
        {
            KeyEventHandler h = Handler_<KeyEventHandler>("KeyDown");
            if (h != null) { h(this, e); }
        }

        internal bool RaiseDrag_(string key, DragEventArgs e)
        {
            DragEventHandler h = Handler_<DragEventHandler>(key);
            if (h == null || !AllowDrop) { return false; }
            h(this, e);
            return true;
        }

        /// <summary>Converts a point of the element to screen coordinates.</summary>
        public Point PointToScreen(Point p)
        {
            if (GridControl == null)
            {
                return p;
            }
            return GridControl.PointToScreen(new Point(DisplayBounds.X + p.X, DisplayBounds.Y + p.Y));
        }

        /// <summary>Fills the element's background.</summary>
        protected internal virtual void PaintBackground(GridPaintEventArgs e)
        {
            Color color = PaintBackColor;
            if (color.A != 0)
            {
                using (SolidBrush brush = new SolidBrush(color))
                {
                    e.Graphics.FillRectangle(brush, e.DisplayRectangle);
                }
            }
        }

        /// <summary>Draws the element's content.</summary>
        protected internal virtual void PaintForeground(GridPaintEventArgs e)
        {
        }

        /// <summary>Draws the grid lines under and right of the element.</summary>
        protected internal virtual void PaintBorders(GridPaintEventArgs e)
        {
            if (GridControl == null || GridControl.GridLineColor.A == 0)
            {
                return;
            }
            using (Pen pen = new Pen(GridControl.GridLineColor))
            {
                Rectangle r = e.DisplayRectangle;
                e.Graphics.DrawLine(pen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                e.Graphics.DrawLine(pen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            }
        }

        /// <summary>The colour the background is filled with.</summary>
        internal virtual Color PaintBackColor
        {
            get { return BackColor; }
        }

        /// <summary>The colour the text is drawn with.</summary>
        internal virtual Color PaintForeColor
        {
            get { return ForeColor; }
        }
    }
}
