using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Xceed.Grid;

namespace Caltavex.UI.Common.Controls.Gridable
{
    /// <summary>
    /// Shows a grid cell whose value is an index as the image of that index and, when it shows
    /// text, the string of the same index. As the cell's editor it keeps the cell from being
    /// edited, so the index can't be typed over.
    /// </summary>
    public class GridableImageList : Component, ICellViewer, ICellEditor
    {
        private const int GAP = 3;
        private readonly bool showText_;

        /// <summary>
        /// Creates the list; showText says whether the string of the index is shown beside the
        /// image.
        /// </summary>
        public GridableImageList(bool showText)
        {
            showText_ = showText;
        }

        /// <summary>The images, by index.</summary>
        public ImageList Images { get; set; }

        /// <summary>The strings, by index.</summary>
        public ArrayList Strings { get; set; }

        /// <summary>The font of the text; the cell's font when null.</summary>
        public Font TextFont { get; set; }

        /// <summary>The size the widest image and string need.</summary>
        public Size PreferredSize
        {
            get
            {
                Size image = Images != null && Images.Images.Count > 0 ? Images.ImageSize : Size.Empty;
                int textWidth = 0;
                if (showText_ && Strings != null)
                {
                    foreach (object text in Strings)
                    {
                        textWidth = Math.Max(textWidth, TextRenderer.MeasureText(Convert.ToString(text), TextFont ?? Control.DefaultFont).Width);
                    }
                }
                int height = Math.Max(image.Height, (TextFont ?? Control.DefaultFont).Height);
                return new Size(image.Width + (textWidth > 0 ? GAP + textWidth : 0), height);
            }
        }

        /// <summary>The index a cell's value stands for, or -1.</summary>
        protected static int GetIndex(Cell cell)
        {
            int index;
            return cell.Value == null || cell.Value is DBNull ||
                !int.TryParse(Convert.ToString(cell.Value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out index) ? -1 : index;
        }

        /// <summary>The text shown for a cell: the string of its index, when text is shown.</summary>
        protected virtual string GetText(Cell cell)
        {
            int index = GetIndex(cell);
            return showText_ && Strings != null && index >= 0 && index < Strings.Count ? Convert.ToString(Strings[index]) : string.Empty;
        }

        private Image GetImage_(Cell cell)
        {
            int index = GetIndex(cell);
            return Images != null && index >= 0 && index < Images.Images.Count ? Images.Images[index] : null;
        }

        /// <summary>The height of the image or text.</summary>
        public int GetFittedHeight(Cell cell, AutoHeightMode mode)
        {
            Image image = GetImage_(cell);
            return Math.Max(image == null ? 0 : image.Height, (TextFont ?? cell.Font).Height) + 2;
        }

        /// <summary>The width of the image and text.</summary>
        public int GetFittedWidth(Cell cell)
        {
            Image image = GetImage_(cell);
            string text = GetText(cell);
            return (image == null ? 0 : image.Width + GAP) + (text.Length == 0 ? 0 : TextRenderer.MeasureText(text, TextFont ?? cell.Font).Width) + 2 * GAP;
        }

        /// <summary>Draws the image and text of the cell's index.</summary>
        public bool PaintCellValue(GridPaintEventArgs e, Cell cell)
        {
            Rectangle r = e.ClientRectangle;
            int x = r.Left + GAP;
            Image image = GetImage_(cell);
            if (image != null)
            {
                e.Graphics.DrawImage(image, x, r.Top + (r.Height - image.Height) / 2, image.Width, image.Height);
                x += image.Width + GAP;
            }
            string text = GetText(cell);
            if (text.Length > 0)
            {
                TextRenderer.DrawText(e.Graphics, text, TextFont ?? cell.Font, new Rectangle(x, r.Top, Math.Max(0, r.Right - x), r.Height),
                    cell.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
            return true;
        }

        /// <summary>No edit control: the index can't be typed over, so the cell isn't edited.</summary>
        public Control ActivateControl(Cell cell)
        {
            return null;
        }

        /// <summary>The cell's value, unchanged.</summary>
        public object GetControlValue(Control control, Cell cell)
        {
            return cell.Value;
        }

        /// <summary>Nothing to undo when the display leaves the cell.</summary>
        public void DeactivateControl(Control control, Cell cell)
        {
        }
    }

    /// <summary>
    /// A GridableImageList whose text is followed, when the row's progress cell has a value, by
    /// " (progress + addition)", e.g. "Encrypting (40% done)".
    /// </summary>
    public class GridableImageListWithText : GridableImageList
    {
        private readonly string progressFieldName_;
        private readonly string addition_;

        /// <summary>
        /// Creates the list; progressFieldName names the column of the row that holds the
        /// progress, and addition is the text put after it.
        /// </summary>
        public GridableImageListWithText(bool showText, string progressFieldName, string addition)
            : base(showText)
        {
            progressFieldName_ = progressFieldName;
            addition_ = addition ?? string.Empty;
        }

        /// <summary>The string of the index followed by the row's progress, when there is one.</summary>
        protected override string GetText(Cell cell)
        {
            string text = base.GetText(cell);
            Cell progressCell = cell.ParentRow == null ? null : cell.ParentRow.Cells[progressFieldName_];
            object progress = progressCell == null ? null : progressCell.Value;
            string progressText = progress == null || progress is DBNull ? string.Empty : Convert.ToString(progress, CultureInfo.CurrentCulture);
            return text.Length == 0 || progressText.Length == 0 ? text : text + " (" + progressText + addition_ + ")";
        }
    }
}
