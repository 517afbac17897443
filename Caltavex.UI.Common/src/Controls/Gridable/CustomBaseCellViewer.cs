using System.Drawing;
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace Caltavex.UI.Common.Controls.Gridable
{
    /// <summary>
    /// Base of the grid cell viewers that show a cell's value as a text of their own and,
    /// unless text only, an image: derived viewers give GetText_ and GetImage_.
    /// </summary>
    public abstract class CustomBaseCellViewer : CellViewerManager
    {
        private readonly bool textOnly_;

        /// <summary>
        /// Creates the viewer; a text-only viewer shows no image.
        /// </summary>
        protected CustomBaseCellViewer(bool textOnly)
        {
            textOnly_ = textOnly;
        }

        /// <summary>The text shown for a cell value that is neither null nor DBNull.</summary>
        protected abstract string GetText_(object cellValue);

        /// <summary>The image shown for a cell value that is neither null nor DBNull; none by default.</summary>
        protected virtual Image GetImage_(object cellValue)
        {
            return null;
        }

        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
        {
            return IsEmpty_(value) ? string.Empty : GetText_(value);
        }

        protected override Image GetImageCore(object value, CellImageFormatInfo formatInfo, GridElement gridElement)
        {
            return textOnly_ || IsEmpty_(value) ? null : GetImage_(value);
        }

        private static bool IsEmpty_(object value)
        {
            return value == null || value is System.DBNull;
        }
    }
}
