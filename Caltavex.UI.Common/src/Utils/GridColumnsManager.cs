using System;
using System.Collections.Generic;

using Xceed.Grid;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// Keeps the visible columns of the grids given to it filling each grid's width: when a grid
    /// is resized, its columns are widened or narrowed in proportion.
    /// </summary>
    public class GridColumnsManager
    {
        private readonly List<GridControl> grids_ = new List<GridControl>();

        /// <summary>
        /// Starts managing the grid; when fillWidth is true its columns are fitted to its width
        /// at once.
        /// </summary>
        public void AddGrid(GridControl grid, bool fillWidth)
        {
            if (grids_.Contains(grid))
            {
                return;
            }
            grids_.Add(grid);
            grid.Resize += Grid_Resize_;
            if (fillWidth)
            {
                FillWidth_(grid);
            }
        }

        /// <summary>
        /// Stops managing the grid.
        /// </summary>
        public void RemoveGrid(GridControl grid)
        {
            grid.Resize -= Grid_Resize_;
            grids_.Remove(grid);
        }

        /// <summary>
        /// Stops managing every grid.
        /// </summary>
        public void Reset()
        {
            foreach (GridControl grid in grids_.ToArray())
            {
                RemoveGrid(grid);
            }
        }

        private void Grid_Resize_(object sender, EventArgs e)
        {
            FillWidth_((GridControl)sender);
        }

        private static void FillWidth_(GridControl grid)
        {
            List<Column> visible = new List<Column>();
            int total = 0;
            foreach (Column column in grid.Columns)
            {
                if (column.Visible && column.Width > 0)
                {
                    visible.Add(column);
                    total += column.Width;
                }
            }
            int available = grid.ClientSize.Width - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
            if (total == 0 || available <= 0)
            {
                return;
            }
            foreach (Column column in visible)
            {
                column.Width = Math.Max(1, column.Width * available / total);
            }
        }
    }
}
