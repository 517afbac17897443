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
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix |
                (stringTrimming_ == StringTrimming.EllipsisWord ? TextFormatFlags.WordEllipsis
                : stringTrimming_ == StringTrimming.None ? TextFormatFlags.Default : TextFormatFlags.EndEllipsis);
            string text = stringTrimming_ == StringTrimming.EllipsisPath ? TrimPath_(Text) : Text;
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }

        /// <summary>
        /// The path with characters before its last part replaced by "..." until it fits.
        /// </summary>
        private string TrimPath_(string path)
        {
            int last = path.LastIndexOfAny(new char[] { '\\', '/' });
            string text = path;
            for (int cut = last - 1; cut > 0 && TextRenderer.MeasureText(text, Font).Width > Width; cut--)
            {
                text = path.Substring(0, cut) + "..." + path.Substring(last);
            }
            return text;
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
