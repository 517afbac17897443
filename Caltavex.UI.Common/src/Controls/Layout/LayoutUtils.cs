using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// Sizes of grid-bag layouts, and the size rules the layout controls share.
    /// </summary>
    public static class LayoutUtils
    {
        /// <summary>
        /// The size a container needs to show the layout's controls at their preferred sizes:
        /// the grid's preferred size plus the layout's margins.
        /// </summary>
        public static Size GetPreferredLayoutSize(GridBagLayout layout)
        {
            return AddMargins_(layout, layout.PreferredLayoutSize());
        }

        /// <summary>
        /// The smallest size a container can have and still show the layout's controls at their
        /// minimum sizes: the grid's minimum size plus the layout's margins.
        /// </summary>
        public static Size GetMinimumLayoutSize(GridBagLayout layout)
        {
            return AddMargins_(layout, layout.MinimumLayoutSize());
        }

        /// <summary>
        /// The size a layout control keeps as its own after a change of its bounds: sizes set
        /// through Size, Width or Height are kept; bounds given whole (as layout managers give
        /// them) or by docking leave it unchanged.
        /// </summary>
        internal static Size KeepSetSize(Size kept, int width, int height, BoundsSpecified specified)
        {
            if (specified == BoundsSpecified.All || specified == BoundsSpecified.None)
            {
                return kept;
            }

            return new Size(
                (specified & BoundsSpecified.Width) != 0 ? width : kept.Width,
                (specified & BoundsSpecified.Height) != 0 ? height : kept.Height);
        }

        /// <summary>
        /// The minimum size a layout control reports: its MinimumSize when one is set, otherwise
        /// its preferred size.
        /// </summary>
        internal static Size MinimumOrPreferred(Size minimum, Size preferred)
        {
            return minimum.IsEmpty ? preferred : minimum;
        }

        /// <summary>
        /// The width and height the text takes in the font, on one line.
        /// </summary>
        internal static Size MeasureText(string text, Font font)
        {
            Size size = string.IsNullOrEmpty(text) ? Size.Empty : TextRenderer.MeasureText(text, font);
            return new Size(size.Width, Math.Max(size.Height, font.Height));
        }

        private static Size AddMargins_(LayoutManager layout, Size size)
        {
            return new Size(
                size.Width + layout.HorzNearMargin + layout.HorzFarMargin,
                size.Height + layout.TopMargin + layout.BottomMargin);
        }
    }
}
