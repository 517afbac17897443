/*
 * Shows a MonitoringLevels cell as its mapped text. The mapping must be assigned before cells
 * render, and an unmapped level throws KeyNotFoundException.
 */
using Caltavex.Common.Policy;
using System.Collections.Generic;
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    public class MonitorLevelCellViewer : CellViewerManager
    {
        private IDictionary<MonitoringLevels, string> mappings_;

        public IDictionary<MonitoringLevels, string> LevelToTextMapping
        {
            set { mappings_ = value; }
        }

        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
        {
            MonitoringLevels level = (MonitoringLevels)value;
            return mappings_[level];
        }
    }
}
