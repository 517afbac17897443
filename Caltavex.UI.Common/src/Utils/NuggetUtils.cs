using System.Collections;

using Xceed.Grid;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// Helpers of the home page's nuggets.
    /// </summary>
    public static class NuggetUtils
    {
        /// <summary>
        /// Fills the grid with the recently viewed items of the list (RecentlyViewedInformation
        /// values keyed by date), newest first: kind, name and date in the first three cells, the
        /// item in the row's Tag.
        /// </summary>
        public static void RecentViewedToXceedGrid(GridControl grid, SortedList recentlyViewed)
        {
            grid.BeginInit();
            grid.DataRows.Clear();
            for (int i = recentlyViewed.Count - 1; i >= 0; i--)
            {
                RecentlyViewedInformation information = (RecentlyViewedInformation)recentlyViewed.GetByIndex(i);
                DataRow row = grid.DataRows.AddNew();
                row.Cells[0].Value = information.Type;
                row.Cells[1].Value = information.Name;
                row.Cells[2].Value = information.LastViewedDate;
                row.Tag = information;
                row.EndEdit();
            }
            grid.EndInit();
        }
    }
}
