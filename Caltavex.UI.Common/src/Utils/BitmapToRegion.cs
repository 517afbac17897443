using System.Drawing;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// Which pixels of a bitmap BitmapToRegion leaves out of the region.
    /// </summary>
    public enum TransparencyMode
    {
        /// <summary>The pixels of the key colour.</summary>
        ColorKeyTransparent,

        /// <summary>The pixels of the key colour and the fully transparent ones.</summary>
        Full
    }

    /// <summary>
    /// Turns a bitmap into the region of its visible pixels, for shaped controls.
    /// </summary>
    public static class BitmapToRegion
    {
        /// <summary>
        /// The region of the bitmap's pixels that the mode keeps, in bitmap coordinates.
        /// </summary>
        public static Region Convert(Bitmap bitmap, Color transparentColor, TransparencyMode mode)
        {
            Region region = new Region(Rectangle.Empty);
            int key = transparentColor.ToArgb();
            for (int y = 0; y < bitmap.Height; y++)
            {
                int start = -1;
                for (int x = 0; x <= bitmap.Width; x++)
                {
                    bool visible = false;
                    if (x < bitmap.Width)
                    {
                        Color pixel = bitmap.GetPixel(x, y);
                        visible = pixel.ToArgb() != key && (mode != TransparencyMode.Full || pixel.A != 0);
                    }
                    if (visible && start < 0)
                    {
                        start = x;
                    }
                    else if (!visible && start >= 0)
                    {
                        region.Union(new Rectangle(start, y, x - start, 1));
                        start = -1;
                    }
                }
            }
            return region;
        }
    }
}
