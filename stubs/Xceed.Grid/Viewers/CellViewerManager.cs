// Stand-in for Xceed's Windows Forms grid library (Xceed.Grid): the viewers that draw cells.

using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace Xceed.Grid.Viewers
{
    /// <summary>Where a viewer places a cell's image.</summary>
    public enum ViewerImageAlignment { Centered, Center, LeftCenter, TopLeft, BottomLeft }

    /// <summary>
    /// Draws a cell's value: as text and image by default, or as a picture of a control whose
    /// property is set to the value.
    /// </summary>
    public class CellViewerManager : System.ComponentModel.Component, ICellViewer
    {
        private readonly string propertyName_;

        /// <summary>Raised before the control is drawn, after it took the cell's value.</summary>
        public event CellViewerEventHandler SettingControlValue;

        /// <summary>Raised to place the control in the cell.</summary>
        public event QueryViewerControlBoundsEventHandler QueryControlBounds;

        /// <summary>Raised to fit the cell's height.</summary>
        public event QueryViewerFittedHeightEventHandler QueryFittedHeight;

        /// <summary>Raised to draw the cell instead of the viewer.</summary>
        public event CellViewerPaintEventHandler Paint;

        /// <summary>Creates a viewer that draws values as text and images.</summary>
        public CellViewerManager()
        {
            ImageArea = ImageArea.Cell;
            ImageAlignment = ViewerImageAlignment.LeftCenter;
        }

        /// <summary>Creates a viewer that draws a control whose property takes the cell's value.</summary>
        public CellViewerManager(Control control, string propertyName)
            : this()
        {
            Control = control;
            propertyName_ = propertyName;
        }

        /// <summary>The control drawn in the cells, or null.</summary>
        public Control Control { get; private set; }

        /// <summary>Where the image is drawn.</summary>
        public ImageArea ImageArea { get; set; }

        /// <summary>How the image is placed.</summary>
        public ViewerImageAlignment ImageAlignment { get; set; }

        /// <summary>The text shown for a value.</summary>
        protected virtual string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
        {
            if (value == null || value is DBNull || value is Image)
            {
                return string.Empty;
            }
            IFormattable f = value as IFormattable;
            return f != null ? f.ToString(formatInfo.FormatSpecifier, formatInfo.FormatProvider ?? CultureInfo.CurrentCulture)
                : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>The image shown for a value.</summary>
        protected virtual Image GetImageCore(object value, CellImageFormatInfo formatInfo, GridElement gridElement)
        {
            return value as Image;
        }

        /// <summary>Gives the control the cell's value.</summary>
        protected virtual void SetControlValueCore(Control control, Cell cell)
        {
            PropertyInfo property = propertyName_ == null ? null : control.GetType().GetProperty(propertyName_);
            if (property != null && property.CanWrite)
            {
                property.SetValue(control, ConvertTo(cell.Value, property.PropertyType), null);
            }
        }

        /// <summary>Draws the control in the cell; the stand-in takes a picture of it.</summary>
        protected virtual void PaintControl(Graphics graphics, Control control, Rectangle bounds, Cell cell)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }
            // Its window first, so that its layout follows the new size.
            control.CreateControl();
            control.Size = bounds.Size;
            using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
            {
                DrawToBitmap_(control, bitmap, new Rectangle(Point.Empty, bounds.Size));
                graphics.DrawImage(bitmap, bounds.Location);
            }
        }

        /// <summary>Draws the control and, over it, its visible children (Mono's DrawToBitmap draws no children).</summary>
        private static void DrawToBitmap_(Control control, Bitmap bitmap, Rectangle bounds)
        {
            control.DrawToBitmap(bitmap, bounds);
            foreach (Control child in control.Controls)
            {
                if (child.Visible && child.Width > 0 && child.Height > 0)
                {
                    DrawToBitmap_(child, bitmap, new Rectangle(bounds.X + child.Left, bounds.Y + child.Top, child.Width, child.Height));
                }
            }
        }

        /// <summary>Draws the cell's value; sets handled when it did.</summary>
        protected virtual void PaintCellForeground(Cell cell, GridPaintEventArgs e, ref bool handled)
        {
            if (Control != null)
            {
                SetControlValueCore(Control, cell);
                if (SettingControlValue != null)
                {
                    SettingControlValue(this, new CellViewerEventArgs(Control, cell));
                }
                Rectangle bounds = e.ClientRectangle;
                if (QueryControlBounds != null)
                {
                    QueryViewerControlBoundsEventArgs q = new QueryViewerControlBoundsEventArgs(Control, cell, bounds);
                    QueryControlBounds(this, q);
                    bounds = q.Bounds;
                }
                if (Paint != null)
                {
                    Paint(this, new CellViewerPaintEventArgs(e, Control, cell));
                }
                else
                {
                    PaintControl(e.Graphics, Control, bounds, cell);
                }
                handled = true;
                return;
            }
            Column column = cell.ParentColumn;
            string text = NoValue_(cell) ? string.Empty : GetTextCore(cell.Value, new CellTextFormatInfo(column == null ? null : column.FormatProvider,
                column == null ? null : column.FormatSpecifier), cell);
            Image image = NoValue_(cell) ? null : GetImageCore(cell.Value, new CellImageFormatInfo(e.ClientRectangle.Size), cell);
            if (image != null && (ImageArea == ImageArea.BehindText || string.IsNullOrEmpty(text)))
            {
                Rectangle r = e.ClientRectangle;
                int x = ImageAlignment == ViewerImageAlignment.Centered || ImageAlignment == ViewerImageAlignment.Center ? (r.Width - image.Width) / 2 : r.Left + 1;
                int y = ImageAlignment == ViewerImageAlignment.TopLeft ? r.Top + 1
                    : ImageAlignment == ViewerImageAlignment.BottomLeft ? r.Bottom - image.Height - 1 : (r.Height - image.Height) / 2;
                e.Graphics.DrawImage(image, x, y, image.Width, image.Height);
                image = null;
            }
            cell.PaintText(e, text, image);
            handled = true;
        }

        /// <summary>Whether the cell holds no value: the viewer is then not asked for its text or image.</summary>
        private static bool NoValue_(Cell cell)
        {
            return cell.Value == null || cell.Value is DBNull;
        }

        /// <summary>The value converted to a type, or the type's default when it can't be.</summary>
        internal static object ConvertTo(object value, Type type)
        {
            if (value is DBNull) { value = null; }
            if (value == null || type.IsInstanceOfType(value))
            {
                return value == null && type.IsValueType ? Activator.CreateInstance(type) : value;
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            try
            {
                return type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>The height a cell needs.</summary>
        public int GetFittedHeight(Cell cell, AutoHeightMode mode)
        {
            int height;
            if (Control != null)
            {
                height = Control.Height;
            }
            else
            {
                Image image = NoValue_(cell) ? null : GetImageCore(cell.Value, new CellImageFormatInfo(Size.Empty), cell);
                string text = NoValue_(cell) ? string.Empty : GetTextCore(cell.Value, new CellTextFormatInfo(null, null), cell);
                height = Math.Max(image == null ? 0 : image.Height + 2, TextRenderer.MeasureText(text, cell.Font).Height + 4);
            }
            if (QueryFittedHeight != null)
            {
                QueryViewerFittedHeightEventArgs e = new QueryViewerFittedHeightEventArgs(Control, cell, height);
                QueryFittedHeight(this, e);
                height = e.FittedHeight;
            }
            return height;
        }

        /// <summary>The width a cell needs.</summary>
        public int GetFittedWidth(Cell cell)
        {
            if (Control != null)
            {
                return Control.Width;
            }
            Image image = NoValue_(cell) ? null : GetImageCore(cell.Value, new CellImageFormatInfo(Size.Empty), cell);
            string text = NoValue_(cell) ? string.Empty : GetTextCore(cell.Value, new CellTextFormatInfo(null, null), cell);
            return (image == null ? 0 : image.Width + 2) + TextRenderer.MeasureText(text, cell.Font).Width + 6;
        }

        /// <summary>Draws a cell's value.</summary>
        public bool PaintCellValue(GridPaintEventArgs e, Cell cell)
        {
            bool handled = false;
            PaintCellForeground(cell, e, ref handled);
            return handled;
        }

    }

    /// <summary>
    /// Draws a cell's value as an image only.
    /// </summary>
    public class ImageViewer : CellViewerManager
    {
        /// <summary>Creates the viewer.</summary>
        public ImageViewer()
        {
            ImageAlignment = ViewerImageAlignment.Centered;
        }

        /// <summary>No text: the viewer shows the image alone.</summary>
        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
        {
            return string.Empty;
        }
    }
}
