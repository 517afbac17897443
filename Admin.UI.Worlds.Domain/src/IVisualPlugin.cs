/*
 * Contract for a disposable plugin that supplies a tab descriptor, a map of its main-grid columns,
 * and the columns, info-grid rows and value adjustments it adds.
 */
using System;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils.Platform;
using System.Collections.Generic;
using Xceed.Grid;

namespace Caltavex
{
    public interface IVisualPlugin : IDisposable
    {
        DomainWorldTabDescriptor GetTabDescriptor();
        Dictionary<string, string> MainGridColumns { get; }

        void AddMainGridColumns(GridControl grid, ColumnsConfig config);
        void AddInfoGridItems(ItemPropertiesGrid grid, string component, DataRow row);
        void AdjustValues(GridControl grid);
    }
}
