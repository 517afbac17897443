// Stand-in for Syncfusion.Shared.Base (Syncfusion Essential Studio for Windows Forms): the border layout manager.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// The region of a BorderLayout a control is placed in.
    /// </summary>
    public enum BorderPosition
    {
        /// <summary>The space left between the borders.</summary>
        Center,
        /// <summary>Along the top, full width.</summary>
        North,
        /// <summary>Along the bottom, full width.</summary>
        South,
        /// <summary>Along the left, between top and bottom.</summary>
        West,
        /// <summary>Along the right, between top and bottom.</summary>
        East,
        /// <summary>Same as North.</summary>
        Top = North,
        /// <summary>Same as South.</summary>
        Bottom = South,
        /// <summary>Same as West.</summary>
        Left = West,
        /// <summary>Same as East.</summary>
        Right = East,
        /// <summary>Same as Center.</summary>
        Fill = Center
    }

    /// <summary>
    /// Lays controls out along the borders of the container at their preferred heights (top,
    /// bottom) or widths (left, right); the centre controls get the rest.
    /// </summary>
    public class BorderLayout : LayoutManager
    {
        private readonly Dictionary<Control, BorderPosition> positions_ = new Dictionary<Control, BorderPosition>();

        /// <summary>
        /// Creates a border layout.
        /// </summary>
        public BorderLayout()
        {
        }

        /// <summary>
        /// Creates a border layout owned by the given components container.
        /// </summary>
        public BorderLayout(IContainer container)
            : base(container)
        {
        }

        /// <summary>Space between the left, centre and right regions.</summary>
        public int HGap { get; set; }

        /// <summary>Space between the top, middle and bottom regions.</summary>
        public int VGap { get; set; }

        /// <summary>
        /// Places the control in the given region.
        /// </summary>
        public void SetPosition(Control control, BorderPosition position)
        {
            Register(control);
            positions_[control] = position;
            Relayout();
        }

        /// <summary>
        /// Forgets the control and its region.
        /// </summary>
        public override void RemoveLayoutComponent(Control control)
        {
            positions_.Remove(control);
            base.RemoveLayoutComponent(control);
        }

        /// <summary>
        /// Places the border controls first, top and bottom before left and right, then fills
        /// the centre.
        /// </summary>
        protected override void Arrange(Rectangle area)
        {
            int top = area.Top;
            int bottom = area.Bottom;
            int left = area.Left;
            int right = area.Right;
            foreach (BorderPosition position in new[] { BorderPosition.North, BorderPosition.South, BorderPosition.West, BorderPosition.East, BorderPosition.Center })
            {
                foreach (Control control in Controls_(position))
                {
                    Size size = GetPreferredSize(control);
                    switch (position)
                    {
                        case BorderPosition.North:
                            control.Bounds = new Rectangle(area.Left, top, area.Width, size.Height);
                            top += size.Height + VGap;
                            break;
                        case BorderPosition.South:
                            bottom -= size.Height;
                            control.Bounds = new Rectangle(area.Left, bottom, area.Width, size.Height);
                            bottom -= VGap;
                            break;
                        case BorderPosition.West:
                            control.Bounds = new Rectangle(left, top, size.Width, Math.Max(0, bottom - top));
                            left += size.Width + HGap;
                            break;
                        case BorderPosition.East:
                            right -= size.Width;
                            control.Bounds = new Rectangle(right, top, size.Width, Math.Max(0, bottom - top));
                            right -= HGap;
                            break;
                        default:
                            control.Bounds = new Rectangle(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
                            break;
                    }
                }
            }
        }

        private List<Control> Controls_(BorderPosition position)
        {
            List<Control> controls = new List<Control>();
            foreach (Control control in LayoutControls)
            {
                BorderPosition p;
                if (positions_.TryGetValue(control, out p) && p == position && IsLaidOut(control))
                {
                    controls.Add(control);
                }
            }

            return controls;
        }
    }
}
