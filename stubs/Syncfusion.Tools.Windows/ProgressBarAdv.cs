// Stand-in for Syncfusion.Tools.Windows (Syncfusion Essential Studio for Windows Forms): ProgressBarAdv.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// How the filled part of a ProgressBarAdv is drawn.
    /// </summary>
    public enum ProgressBarStyles
    {
        /// <summary>A gradient from GradientStartColor to GradientEndColor.</summary>
        Gradient,
        /// <summary>Blocks of SegmentWidth in the fore colour.</summary>
        Blocks
    }

    /// <summary>
    /// The text shown on a ProgressBarAdv.
    /// </summary>
    public enum ProgressBarTextStyles
    {
        /// <summary>The percentage done.</summary>
        Percentage,
        /// <summary>The text a ValueChanged handler gives.</summary>
        Custom
    }

    /// <summary>
    /// Raised when the value changes; a handler may give the text to show.
    /// </summary>
    public class ProgressBarValueChangedEventArgs : EventArgs
    {
        /// <summary>The text to show (custom text style), read when Handled is set.</summary>
        public string Text { get; set; }

        /// <summary>Set when Text holds the text to show.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Handles ValueChanged.
    /// </summary>
    public delegate void ProgressBarValueChangedEventHandler(object sender, ProgressBarValueChangedEventArgs e);

    /// <summary>
    /// A Windows Forms progress bar drawn with a gradient or blocks and a text: the percentage
    /// or a text given by the ValueChanged handler.
    /// </summary>
    public class ProgressBarAdv : ProgressBar, ISupportInitialize
    {
        private string customText_;

        /// <summary>
        /// Creates the progress bar.
        /// </summary>
        public ProgressBarAdv()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
            GradientStartColor = GradientEndColor = SystemColors.Highlight;
            BorderColor = SystemColors.ControlDark;
            FontColor = SystemColors.ControlText;
            SegmentWidth = 10;
            Border3DStyle = Border3DStyle.Flat;
        }

        /// <summary>
        /// Raised after the value changed.
        /// </summary>
        public event ProgressBarValueChangedEventHandler ValueChanged;

        /// <summary>
        /// The progress. A value below Minimum is taken as Minimum; one above Maximum throws.
        /// </summary>
        public new int Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                if (value > Maximum)
                {
                    throw new ArgumentOutOfRangeException("value", value, "Value is above Maximum.");
                }

                value = Math.Max(value, Minimum);
                if (value == base.Value)
                {
                    return;
                }

                base.Value = value;
                ProgressBarValueChangedEventArgs args = new ProgressBarValueChangedEventArgs();
                if (ValueChanged != null)
                {
                    ValueChanged(this, args);
                }

                customText_ = args.Handled ? args.Text : null;
                Invalidate();
            }
        }

        /// <summary>How the filled part is drawn.</summary>
        public ProgressBarStyles ProgressStyle { get; set; }

        /// <summary>Style used where ProgressStyle can't be drawn (kept).</summary>
        public ProgressBarStyles ProgressFallbackStyle { get; set; }

        /// <summary>The text shown.</summary>
        public ProgressBarTextStyles TextStyle { get; set; }

        /// <summary>Start colour of the gradient.</summary>
        public Color GradientStartColor { get; set; }

        /// <summary>End colour of the gradient.</summary>
        public Color GradientEndColor { get; set; }

        /// <summary>Colour of the text.</summary>
        public Color FontColor { get; set; }

        /// <summary>Colour of the border.</summary>
        public Color BorderColor { get; set; }

        /// <summary>Border style: Flat draws a single line, others a 3-D border.</summary>
        public Border3DStyle Border3DStyle { get; set; }

        /// <summary>Width of a block.</summary>
        public int SegmentWidth { get; set; }

        /// <summary>Background gradient start colour (kept).</summary>
        public Color BackGradientStartColor { get; set; }

        /// <summary>Background gradient end colour (kept).</summary>
        public Color BackGradientEndColor { get; set; }

        /// <summary>Background colours (kept).</summary>
        public Color[] BackMultipleColors { get; set; }

        /// <summary>Whether the background is drawn in segments (kept).</summary>
        public bool BackSegments { get; set; }

        /// <summary>Background tube start colour (kept).</summary>
        public Color BackTubeStartColor { get; set; }

        /// <summary>Background tube end colour (kept).</summary>
        public Color BackTubeEndColor { get; set; }

        /// <summary>Whether waiting mode is drawn by the host (kept).</summary>
        public bool CustomWaitingRender { get; set; }

        /// <summary>Image drawn over the bar (kept).</summary>
        public Image ForegroundImage { get; set; }

        /// <summary>Fill colours (kept).</summary>
        public Color[] MultipleColors { get; set; }

        /// <summary>Whether system themes are used (kept).</summary>
        public bool ThemesEnabled { get; set; }

        /// <summary>Tube start colour (kept).</summary>
        public Color TubeStartColor { get; set; }

        /// <summary>Tube end colour (kept).</summary>
        public Color TubeEndColor { get; set; }

        /// <summary>Width of the waiting gradient (kept).</summary>
        public int WaitingGradientWidth { get; set; }

        /// <summary>
        /// Part of ISupportInitialize; nothing to defer.
        /// </summary>
        public void BeginInit()
        {
        }

        /// <summary>
        /// Part of ISupportInitialize; nothing to defer.
        /// </summary>
        public void EndInit()
        {
        }

        /// <summary>
        /// Draws the background, the filled part, the text and the border.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle bounds = ClientRectangle;
            if (BackColor != Color.Transparent)
            {
                using (Brush back = new SolidBrush(BackColor))
                {
                    e.Graphics.FillRectangle(back, bounds);
                }
            }

            Rectangle inner = Rectangle.Inflate(bounds, -1, -1);
            int range = Maximum - Minimum;
            int width = range > 0 ? (int)((long)inner.Width * (base.Value - Minimum) / range) : 0;
            Rectangle done = new Rectangle(inner.X, inner.Y, width, inner.Height);
            if (width > 0 && ProgressStyle == ProgressBarStyles.Gradient)
            {
                using (Brush fill = new LinearGradientBrush(inner, GradientStartColor, GradientEndColor, LinearGradientMode.Horizontal))
                {
                    e.Graphics.FillRectangle(fill, done);
                }
            }
            else if (width > 0)
            {
                using (Brush fill = new SolidBrush(ForeColor))
                {
                    for (int x = done.X; x < done.Right; x += SegmentWidth + 2)
                    {
                        e.Graphics.FillRectangle(fill, x, done.Y, Math.Min(SegmentWidth, done.Right - x), done.Height);
                    }
                }
            }

            string text = TextStyle == ProgressBarTextStyles.Percentage
                ? (range > 0 ? (100L * (base.Value - Minimum) / range) : 0) + "%"
                : customText_;
            TextRenderer.DrawText(e.Graphics, text, Font, bounds, FontColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);

            if (Border3DStyle == Border3DStyle.Flat)
            {
                ControlPaint.DrawBorder(e.Graphics, bounds, BorderColor, ButtonBorderStyle.Solid);
            }
            else
            {
                ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle);
            }
        }
    }
}
