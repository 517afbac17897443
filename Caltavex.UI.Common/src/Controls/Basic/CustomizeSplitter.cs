using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A splitter that draws a grip image in its middle (VerticalImage when docked left or right,
    /// HorizontalImage when docked top or bottom) and, when allowed, collapses the control it
    /// resizes on a double click and restores it on the next one.
    /// </summary>
    public class CustomizeSplitter : Splitter
    {
        private int restoreSize_;

        /// <summary>
        /// Creates the splitter.
        /// </summary>
        public CustomizeSplitter()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>Whether a double click collapses and restores the resized control.</summary>
        public bool AllowDoubleClick { get; set; }

        /// <summary>The grip of a splitter docked top or bottom.</summary>
        public Image HorizontalImage { get; set; }

        /// <summary>The grip of a splitter docked left or right.</summary>
        public Image VerticalImage { get; set; }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            Control target = AllowDoubleClick ? FindTarget_() : null;
            if (target == null)
            {
                return;
            }
            bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
            int size = vertical ? target.Width : target.Height;
            int newSize = size > MinSize ? MinSize : Math.Max(restoreSize_, MinSize);
            restoreSize_ = size;
            if (vertical)
            {
                target.Width = newSize;
            }
            else
            {
                target.Height = newSize;
            }
            OnSplitterMoved(new SplitterEventArgs(Left, Top, Left, Top));
        }

        private Control FindTarget_()
        {
            if (Parent == null)
            {
                return null;
            }
            for (int i = Parent.Controls.GetChildIndex(this) + 1; i < Parent.Controls.Count; i++)
            {
                Control control = Parent.Controls[i];
                if (control.Visible && control.Dock == Dock)
                {
                    return control;
                }
            }
            return null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image grip = Dock == DockStyle.Left || Dock == DockStyle.Right ? VerticalImage : HorizontalImage;
            if (grip != null)
            {
                e.Graphics.DrawImage(grip, (Width - grip.Width) / 2, (Height - grip.Height) / 2, grip.Width, grip.Height);
            }
        }
    }

    /// <summary>
    /// A split container whose splitter bar draws a grip image in its middle (VerticalImage for
    /// side-by-side panels, HorizontalImage for stacked ones).
    /// </summary>
    public class CustomizeSplitterContainer : SplitContainer
    {
        /// <summary>
        /// Creates the container.
        /// </summary>
        public CustomizeSplitterContainer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Creates the container owned by the given components container (designer code).
        /// </summary>
        public CustomizeSplitterContainer(IContainer container)
            : this()
        {
            if (container != null)
            {
                container.Add(this);
            }
        }

        /// <summary>The grip of stacked panels' splitter.</summary>
        public Image HorizontalImage { get; set; }

        /// <summary>The grip of side-by-side panels' splitter.</summary>
        public Image VerticalImage { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image grip = Orientation == Orientation.Vertical ? VerticalImage : HorizontalImage;
            if (grip != null)
            {
                Rectangle bar = SplitterRectangle;
                e.Graphics.DrawImage(grip, bar.X + (bar.Width - grip.Width) / 2, bar.Y + (bar.Height - grip.Height) / 2, grip.Width, grip.Height);
            }
        }
    }
}
