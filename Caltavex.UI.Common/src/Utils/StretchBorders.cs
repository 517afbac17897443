namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// The borders, in pixels, of an image that keep their size when ImageStretcher stretches it;
    /// only the middle part is stretched.
    /// </summary>
    public class StretchBorders
    {
        /// <summary>
        /// Creates the borders.
        /// </summary>
        public StretchBorders(int left, int right, int bottom, int top)
        {
            Left = left;
            Right = right;
            Bottom = bottom;
            Top = top;
        }

        /// <summary>The left border.</summary>
        public int Left { get; private set; }

        /// <summary>The right border.</summary>
        public int Right { get; private set; }

        /// <summary>The bottom border.</summary>
        public int Bottom { get; private set; }

        /// <summary>The top border.</summary>
        public int Top { get; private set; }
    }
}
