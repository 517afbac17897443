using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A one-line label that cuts text too long for it as StringTrimming says (for a path, the
    /// middle); the whole text is its tool tip.
    /// </summary>
    public class TrimLabel : Label
    {
        private readonly ToolTip toolTip_ = new ToolTip();
        private StringTrimming stringTrimming_ = StringTrimming.EllipsisCharacter;

        /// <summary>How text too long for the label is cut.</summary>
        public StringTrimming StringTrimming
        {
            get { return stringTrimming_; }
            set { stringTrimming_ = value; Invalidate(); }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            toolTip_.SetToolTip(this, Text);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            using (Brush brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
            {
                format.Trimming = stringTrimming_;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                toolTip_.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
