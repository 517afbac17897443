using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A panel around one main control (a tool bar, say) that fills it between a light line
    /// at the top and a dark line at the bottom, so the control looks raised.
    /// </summary>
    public class Layout3DPanel : LayoutPanel
    {
        private Control mainControl_;
        private Color topLineColor_ = SystemColors.ControlLightLight;
        private Color bottomLineColor_ = SystemColors.ControlDark;

        /// <summary>
        /// Creates an empty panel.
        /// </summary>
        public Layout3DPanel()
        {
            Padding = new Padding(0, 1, 0, 1);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// The control shown in the panel, filling it between the lines.
        /// </summary>
        public Control MainControl
        {
            get { return mainControl_; }
            set
            {
                if (mainControl_ != null)
                {
                    Controls.Remove(mainControl_);
                }

                mainControl_ = value;
                if (mainControl_ != null)
                {
                    mainControl_.Dock = DockStyle.Fill;
                    Controls.Add(mainControl_);
                }
            }
        }

        /// <summary>
        /// The colour of the line along the top.
        /// </summary>
        public Color TopLineColor
        {
            get { return topLineColor_; }
            set { topLineColor_ = value; Invalidate(); }
        }

        /// <summary>
        /// The colour of the line along the bottom.
        /// </summary>
        public Color BottomLineColor
        {
            get { return bottomLineColor_; }
            set { bottomLineColor_ = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen top = new Pen(topLineColor_))
            using (Pen bottom = new Pen(bottomLineColor_))
            {
                e.Graphics.DrawLine(top, 0, 0, Width, 0);
                e.Graphics.DrawLine(bottom, 0, Height - 1, Width, Height - 1);
            }
        }
    }
}
