/*
 * Covered-range query data for a grouping table. The base grid event arguments carry the row, the
 * column and an optional range; this class adds the GridTable given by the raiser, which is read
 * back through Table.
 */
namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
    #region QueryCoveredRangeEventArgs

    public class GridTableQueryCoveredRangeEventArgs:Syncfusion.Windows.Forms.Grid.GridQueryCoveredRangeEventArgs
    {
        private GridTable table;
        public GridTableQueryCoveredRangeEventArgs( GridTable table, int rowIndex, int colIndex ) :
            base( rowIndex, colIndex )
        {
            this.table = table;
        }

        public GridTableQueryCoveredRangeEventArgs( GridTable table, int rowIndex, int colIndex, Syncfusion.Windows.Forms.Grid.GridRangeInfo range ) :
            base( rowIndex, colIndex, range )
        {
            this.table = table;
        }

        public GridTable Table
        {
            get{ return this.table; }
        }
    }
    #endregion
}
