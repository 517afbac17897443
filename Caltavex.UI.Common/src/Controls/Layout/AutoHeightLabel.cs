using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A label that wraps its text at its width and takes the height the wrapped text needs,
    /// whenever its text, font or width changes; layouts get that height at the width they give
    /// it. With AutoSize it takes the width of its text on one line (at most MaximumSize's
    /// width) too.
    /// </summary>
    public class AutoHeightLabel : Label, IProvideLayoutInformation
    {
        private const TextFormatFlags WrapFlags_ = TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl;
        private bool autoSize_;
        private bool relayoutPending_;
        private int fittedWidth_;
        private Size setSize_;

        /// <summary>
        /// Creates an empty label of the usual size.
        /// </summary>
        public AutoHeightLabel()
        {
            setSize_ = Size;
        }

        /// <summary>
        /// Whether the label takes the width of its text (at most MaximumSize's width) and the
        /// height the text needs at that width.
        /// </summary>
        public override bool AutoSize
        {
            get { return autoSize_; }
            set { autoSize_ = value; AdjustSize_(); }
        }

        /// <summary>
        /// The size the label takes at the width it has: the height its text wrapped at that width needs.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            int width = proposedSize.Width > 0 ? proposedSize.Width : TextWidth_;
            return new Size(width, TextHeight_(width));
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return new Size(OwnWidth_, TextHeight_(TextWidth_)); }
        }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return LayoutUtils.MinimumOrPreferred(MinimumSize, ((IProvideLayoutInformation)this).PreferredSize); }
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
            if (Parent != null)
            {
                Parent.PerformLayout();
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            AdjustSize_();
        }

        /// <summary>
        /// When the label gets another width, takes the height its text needs at that width.
        /// A height given alone (a layout filling a cell, say) is kept.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Width != fittedWidth_)
            {
                fittedWidth_ = Width;
                FitHeight_();
            }
        }

        /// <summary>
        /// The width the label asks for: with AutoSize its text on one line (at most
        /// MaximumSize's width), otherwise the width it was given.
        /// </summary>
        private int OwnWidth_
        {
            get
            {
                if (!autoSize_)
                {
                    return setSize_.Width;
                }

                int width = LayoutUtils.MeasureText(Text, Font).Width + Frame_.Width;
                return MaximumSize.Width > 0 ? Math.Min(width, MaximumSize.Width) : width;
            }
        }

        /// <summary>
        /// The width the text is wrapped at: the label's width, or while it has next to none,
        /// the width it asks for.
        /// </summary>
        private int TextWidth_
        {
            get { return Width > Frame_.Width ? Width : OwnWidth_; }
        }

        /// <summary>
        /// The room the padding and border take across and down.
        /// </summary>
        private Size Frame_
        {
            get
            {
                int border = BorderStyle == BorderStyle.None ? 0 : 2;
                return new Size(Padding.Horizontal + border, Padding.Vertical + border);
            }
        }

        private int TextHeight_(int width)
        {
            int room = Math.Max(1, width - Frame_.Width);
            int height = string.IsNullOrEmpty(Text)
                ? Font.Height
                : TextRenderer.MeasureText(Text, Font, new Size(room, int.MaxValue), WrapFlags_).Height;
            return Math.Max(height, Font.Height) + Frame_.Height;
        }

        private void AdjustSize_()
        {
            if (autoSize_)
            {
                int width = OwnWidth_;
                Size = new Size(width, TextHeight_(width));
            }
            else
            {
                FitHeight_();
            }
        }

        /// <summary>
        /// Gives the label the height its text needs at its width; when that changes the height
        /// while a layout may be placing it, the parent lays out again once that layout is over.
        /// </summary>
        private void FitHeight_()
        {
            int height = TextHeight_(TextWidth_);
            if (Height == height)
            {
                return;
            }

            Height = height;
            if (!relayoutPending_ && IsHandleCreated && Parent != null)
            {
                relayoutPending_ = true;
                BeginInvoke((MethodInvoker)delegate
                {
                    relayoutPending_ = false;
                    if (Parent != null)
                    {
                        Parent.PerformLayout();
                    }
                });
            }
        }
    }
}
