using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.SmartUI.Controls.ToolBar;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// The header strip of a grid: a caption on the left and a tool bar of menu items on the
    /// right.
    /// </summary>
    public class ObjectAssociationsGridHeader : UserControl
    {
        private readonly SmartToolBar toolBar_ = new SmartToolBar();
        private string caption_ = string.Empty;
        private Font captionFont_;

        /// <summary>
        /// Creates the header without menu items.
        /// </summary>
        public ObjectAssociationsGridHeader()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            toolBar_.Dock = DockStyle.Right;
            toolBar_.Width = 0;
            Controls.Add(toolBar_);
            Height = 31;
        }

        /// <summary>The caption.</summary>
        public string Caption
        {
            get { return caption_; }
            set { caption_ = value ?? string.Empty; Invalidate(); }
        }

        /// <summary>The font of the caption; the control's font when null.</summary>
        public Font CaptionFont
        {
            get { return captionFont_ ?? Font; }
            set { captionFont_ = value; Invalidate(); }
        }

        /// <summary>
        /// Adds a menu item to the tool bar.
        /// </summary>
        public void AddMenuItem(Tool tool)
        {
            toolBar_.Items.Add(tool);
            toolBar_.Width = Math.Min(Width / 2, toolBar_.Items.Count * 80);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle text = new Rectangle(4, 0, Math.Max(0, Width - toolBar_.Width - 8), Height);
            TextRenderer.DrawText(e.Graphics, caption_, CaptionFont, text, ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }
    }
}
