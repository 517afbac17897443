using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A label whose text wraps to its width and whose height follows its text: a new text or font
    /// fits the height, and layout managers are asked for the height the wrapped text needs.
    /// </summary>
    public class AutoSizeLabel : Label, IProvideLayoutInformation
    {
        /// <summary>The size the wrapped text needs at the label's width.</summary>
        public Size TextSize
        {
            get
            {
                int width = Math.Max(1, Width - Padding.Horizontal);
                Size text = TextRenderer.MeasureText(Text, Font, new Size(width, int.MaxValue), TextFormatFlags.WordBreak);
                return new Size(Width, text.Height + Padding.Vertical + (BorderStyle == BorderStyle.None ? 0 : 2));
            }
        }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return AutoSize ? PreferredSize : TextSize; }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return AutoSize ? PreferredSize : TextSize; }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            FitHeight_();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitHeight_();
        }

        private void FitHeight_()
        {
            if (!AutoSize && Parent != null && Dock == DockStyle.None)
            {
                int height = TextSize.Height;
                if (height != Height && (MaximumSize.Height == 0 || height <= MaximumSize.Height))
                {
                    Height = height;
                }
            }
        }
    }
}
