// Stand-in for Syncfusion.Shared.Base (Syncfusion Essential Studio for Windows Forms): Syncfusion.Drawing.BrushInfo.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Drawing
{
    /// <summary>
    /// Direction of a gradient fill.
    /// </summary>
    public enum GradientStyle
    {
        /// <summary>Colours run from left to right.</summary>
        Horizontal
    }

    /// <summary>
    /// Describes how an area is filled: a solid colour, or a gradient through several colours.
    /// </summary>
    public class BrushInfo
    {
        private readonly Color[] colors_;

        /// <summary>
        /// An empty fill: nothing is painted.
        /// </summary>
        public BrushInfo()
        {
            colors_ = new Color[0];
        }

        /// <summary>
        /// A solid fill.
        /// </summary>
        public BrushInfo(Color color)
        {
            colors_ = new[] { color };
        }

        /// <summary>
        /// A gradient fill through the given colours.
        /// </summary>
        public BrushInfo(GradientStyle style, Color[] colors)
        {
            colors_ = colors ?? new Color[0];
        }

        /// <summary>
        /// Fills the rectangle with this fill.
        /// </summary>
        internal void Fill(Graphics graphics, Rectangle bounds)
        {
            if (colors_.Length == 0 || bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            if (colors_.Length == 1)
            {
                using (Brush brush = new SolidBrush(colors_[0]))
                {
                    graphics.FillRectangle(brush, bounds);
                }

                return;
            }

            using (LinearGradientBrush brush = new LinearGradientBrush(bounds, colors_[0], colors_[colors_.Length - 1], LinearGradientMode.Horizontal))
            {
                ColorBlend blend = new ColorBlend(colors_.Length);
                for (int i = 0; i < colors_.Length; i++)
                {
                    blend.Colors[i] = colors_[i];
                    blend.Positions[i] = (float)i / (colors_.Length - 1);
                }

                brush.InterpolationColors = blend;
                graphics.FillRectangle(brush, bounds);
            }
        }
    }
}
