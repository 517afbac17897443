/*
 * Shows each grid cell's value as its own ToString text, replacing the Xceed cell viewer's default
 * text formatting.
 */
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public class ClassificationViewerManager : CellViewerManager
    {
        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
        {
            // The format info and grid element are ignored, so grid format settings do not change
            // this text.
            return value.ToString();
        }
    }
}
