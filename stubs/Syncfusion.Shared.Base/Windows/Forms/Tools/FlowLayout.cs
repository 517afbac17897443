// Stand-in for Syncfusion.Shared.Base (Syncfusion Essential Studio for Windows Forms): the flow layout manager.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Where a FlowLayout puts each row of controls.
    /// </summary>
    public enum FlowAlignment
    {
        /// <summary>At the left.</summary>
        Near,
        /// <summary>In the middle.</summary>
        Center,
        /// <summary>At the right.</summary>
        Far
    }

    /// <summary>
    /// Lays the container's visible controls out left to right at their preferred sizes,
    /// starting a new row when one is full.
    /// </summary>
    public class FlowLayout : LayoutManager
    {
        private const int GAP = 5;
        private FlowAlignment alignment_;

        /// <summary>
        /// Creates a flow layout.
        /// </summary>
        public FlowLayout()
        {
        }

        /// <summary>
        /// Creates a flow layout owned by the given components container.
        /// </summary>
        public FlowLayout(IContainer container)
            : base(container)
        {
        }

        /// <summary>Where each row is put.</summary>
        public FlowAlignment Alignment
        {
            get { return alignment_; }
            set { alignment_ = value; Relayout(); }
        }

        /// <summary>
        /// Places the controls row by row, each row centred on its tallest control.
        /// </summary>
        protected override void Arrange(Rectangle area)
        {
            List<Control> row = new List<Control>();
            int width = 0;
            int top = area.Top;
            foreach (Control control in ContainerControl.Controls)
            {
                if (!IsLaidOut(control))
                {
                    continue;
                }

                int controlWidth = GetPreferredSize(control).Width;
                if (row.Count > 0 && width + GAP + controlWidth > area.Width)
                {
                    top = PlaceRow_(row, width, area, top) + GAP;
                    row.Clear();
                    width = 0;
                }

                width += (row.Count > 0 ? GAP : 0) + controlWidth;
                row.Add(control);
            }

            PlaceRow_(row, width, area, top);
        }

        private int PlaceRow_(List<Control> row, int width, Rectangle area, int top)
        {
            int height = 0;
            foreach (Control control in row)
            {
                height = System.Math.Max(height, GetPreferredSize(control).Height);
            }

            int x = alignment_ == FlowAlignment.Near ? area.Left
                : alignment_ == FlowAlignment.Far ? area.Right - width
                : area.Left + (area.Width - width) / 2;
            foreach (Control control in row)
            {
                Size size = GetPreferredSize(control);
                control.Bounds = new Rectangle(x, top + (height - size.Height) / 2, size.Width, size.Height);
                x += size.Width + GAP;
            }

            return top + height;
        }
    }
}
