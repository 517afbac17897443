using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A check box that tells layouts its size: with AutoSize its box and text plus HGap at each
    /// side (measured in bold when asked, so the size holds when the text turns bold),
    /// otherwise its PreferredSize, which follows the size it is given.
    /// </summary>
    public class LayoutCheckBox : WinCheckBox, ILayoutInformation
    {
        private const int BoxWidth_ = 16;
        private int hGap_;
        private bool boldSize_;
        private Size setSize_;

        /// <summary>
        /// Creates an unchecked box of the usual size.
        /// </summary>
        public LayoutCheckBox()
        {
            setSize_ = Size;
        }

        /// <summary>
        /// The space kept at each side when the box sizes itself.
        /// </summary>
        public int HGap
        {
            get { return hGap_; }
            set { hGap_ = value; AdjustSize_(); }
        }

        /// <summary>
        /// Whether the text is measured in bold when the box sizes itself.
        /// </summary>
        public bool CalculateSizeUsingBoldFont
        {
            get { return boldSize_; }
            set { boldSize_ = value; AdjustSize_(); }
        }

        /// <summary>
        /// Whether the box takes the size of its box and text.
        /// </summary>
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; AdjustSize_(); }
        }

        /// <summary>
        /// The size layouts give the box: with AutoSize the size of its box and text, otherwise
        /// the size last set here or through Size.
        /// </summary>
        public new Size PreferredSize
        {
            get { return AutoSize ? GetPreferredSize(Size.Empty) : setSize_; }
            set
            {
                setSize_ = value;
                if (Parent != null)
                {
                    Parent.PerformLayout();
                }
            }
        }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return LayoutUtils.MinimumOrPreferred(MinimumSize, PreferredSize); }
        }

        /// <summary>
        /// The size of the box and text plus HGap at each side, by a line of text plus a margin.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int width;
            if (boldSize_)
            {
                using (Font bold = new Font(Font, FontStyle.Bold))
                {
                    width = LayoutUtils.MeasureText(Text, bold).Width;
                }
            }
            else
            {
                width = LayoutUtils.MeasureText(Text, Font).Width;
            }

            return new Size(BoxWidth_ + width + 2 * hGap_, Font.Height + 6);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            setSize_ = LayoutUtils.KeepSetSize(setSize_, width, height, specified);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            AdjustSize_();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            AdjustSize_();
        }

        private void AdjustSize_()
        {
            if (AutoSize)
            {
                Size = GetPreferredSize(Size.Empty);
            }
        }
    }
}
