using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// Stretches background images to a size while their borders keep their size (nine-slice
    /// scaling), so rounded corners and frames do not blur.
    /// </summary>
    public static class ImageStretcher
    {
        /// <summary>
        /// Returns a new image of the size: the corners copied, the borders stretched along their
        /// side, the middle stretched both ways. No borders stretches the whole image.
        /// </summary>
        public static Image GetStretchedImage(Image image, Size size, StretchBorders borders)
        {
            Bitmap result = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height));
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                if (borders == null)
                {
                    graphics.DrawImage(image, new Rectangle(Point.Empty, result.Size));
                    return result;
                }
                int[] sourceX = { 0, borders.Left, image.Width - borders.Right, image.Width };
                int[] sourceY = { 0, borders.Top, image.Height - borders.Bottom, image.Height };
                int[] targetX = { 0, borders.Left, result.Width - borders.Right, result.Width };
                int[] targetY = { 0, borders.Top, result.Height - borders.Bottom, result.Height };
                for (int row = 0; row < 3; row++)
                {
                    for (int column = 0; column < 3; column++)
                    {
                        Rectangle source = Rectangle.FromLTRB(sourceX[column], sourceY[row], sourceX[column + 1], sourceY[row + 1]);
                        Rectangle target = Rectangle.FromLTRB(targetX[column], targetY[row], targetX[column + 1], targetY[row + 1]);
                        if (source.Width > 0 && source.Height > 0 && target.Width > 0 && target.Height > 0)
                        {
                            graphics.DrawImage(image, target, source, GraphicsUnit.Pixel);
                        }
                    }
                }
            }
            return result;
        }
    }
}
