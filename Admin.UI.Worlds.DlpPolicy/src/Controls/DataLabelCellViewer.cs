/*
 * Shows a DataLabeling cell as text taken from a mapping assigned from outside. When built with
 * showColumnValue false, every cell shows an empty string instead.
 */
using Caltavex.Common.Policy;
using System.Collections.Generic;
using Xceed.Grid;
using Xceed.Grid.Viewers;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    public class DataLabelCellViewer : CellViewerManager
    {
        private IDictionary<DataLabeling, string> mappings_;
        private bool showColumnValue_;

        public DataLabelCellViewer(bool showColumnValue)
        {
            this.showColumnValue_ = showColumnValue;
        }

        public IDictionary<DataLabeling, string> DataLabelToTextMapping
        {
            set { mappings_ = value; }
        }

        protected override string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
        {
            if (showColumnValue_)
            {
                DataLabeling label = (DataLabeling)value;
                // The mapping must be set before cells render. A null mapping, an unmapped label,
                // or a value that is not a DataLabeling throws.
                return mappings_[label];
            }
            return string.Empty;
        }
    }
}
