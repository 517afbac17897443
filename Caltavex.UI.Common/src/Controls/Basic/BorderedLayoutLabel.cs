using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A section header: a caption on a colored strip with optional lines above and below, and on
    /// the left when it is the leftmost label. In a layout it asks for the caption's size when
    /// auto-sized, and for the manual sizes otherwise.
    /// </summary>
    public class BorderedLayoutLabel : Control, IProvideLayoutInformation
    {
        private string caption_ = string.Empty;
        private ContentAlignment textAlign_ = ContentAlignment.MiddleLeft;
        private bool northLineVisible_ = true;
        private bool southLineVisible_ = true;
        private bool isMostLeftLabel_;

        /// <summary>
        /// Creates the label.
        /// </summary>
        public BorderedLayoutLabel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            ManualModeMinSize = new Size(50, 20);
            ManualModePrefSize = new Size(50, 20);
        }

        /// <summary>The text of the header.</summary>
        public string Caption
        {
            get { return caption_; }
            set { caption_ = value ?? string.Empty; Invalidate(); }
        }

        /// <summary>Where the caption is placed.</summary>
        public ContentAlignment TextAlign
        {
            get { return textAlign_; }
            set { textAlign_ = value; Invalidate(); }
        }

        /// <summary>Whether a line is drawn along the top.</summary>
        public bool NorthLineVisible
        {
            get { return northLineVisible_; }
            set { northLineVisible_ = value; Invalidate(); }
        }

        /// <summary>Whether a line is drawn along the bottom.</summary>
        public bool SouthLineVisible
        {
            get { return southLineVisible_; }
            set { southLineVisible_ = value; Invalidate(); }
        }

        /// <summary>Whether the label is the leftmost of a row, which draws a line on its left.</summary>
        public bool IsMostLeftLabel
        {
            get { return isMostLeftLabel_; }
            set { isMostLeftLabel_ = value; Invalidate(); }
        }

        /// <summary>The minimum size asked of a layout when the label is not auto-sized.</summary>
        public Size ManualModeMinSize { get; set; }

        /// <summary>The preferred size asked of a layout when the label is not auto-sized.</summary>
        public Size ManualModePrefSize { get; set; }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return AutoSize ? CaptionSize_ : ManualModeMinSize; }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return AutoSize ? CaptionSize_ : ManualModePrefSize; }
        }

        private Size CaptionSize_
        {
            get
            {
                Size text = TextRenderer.MeasureText(caption_, Font);
                return new Size(text.Width + 8, text.Height + 6);
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
            int align = (int)textAlign_;
            flags |= (align & 0x111) != 0 ? TextFormatFlags.Left : (align & 0x222) != 0 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Right;
            flags |= align < 0x10 ? TextFormatFlags.Top : align < 0x100 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Bottom;
            TextRenderer.DrawText(e.Graphics, caption_, Font, Rectangle.Inflate(ClientRectangle, -4, 0), Enabled ? ForeColor : SystemColors.GrayText, flags);
            Pen pen = SystemPens.ControlLightLight;
            if (northLineVisible_)
            {
                e.Graphics.DrawLine(pen, 0, 0, Width - 1, 0);
            }
            if (southLineVisible_)
            {
                e.Graphics.DrawLine(pen, 0, Height - 1, Width - 1, Height - 1);
            }
            if (isMostLeftLabel_)
            {
                e.Graphics.DrawLine(pen, 0, 0, 0, Height - 1);
            }
        }
    }
}
