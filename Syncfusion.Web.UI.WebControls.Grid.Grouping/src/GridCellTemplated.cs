using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
	/// Provides functionality to render a cell based on a template
	/// </summary>
	public class GridCellTemplated : GridCell,INamingContainer
	{
		#region declarations
		/// <summary>
		/// These duplicate values also given to the base constructor, so they always match the base
		/// cell's grid, row and column.
		/// </summary>
		private GridGroupingControl m_ggcGrid;
		private GridRow m_grGridRow;
		private GridColumnDescriptor m_gcdDescriptor;
		#endregion

		/// <summary>
		/// Initializes a new instance of the templated cell
		/// </summary>
        public GridCellTemplated(GridGroupingControl grid, GridTableCellStyleInfo style, Syncfusion.Grouping.Element rowElem, GridColumnDescriptor gcd, Syncfusion.Windows.Forms.Grid.GridRangeInfo cellRange, GridRow gridRow, GridTable table, ITemplate template, string id)
			: base(grid, style, rowElem, gcd, cellRange, gridRow, table, template, id)
		{
			m_ggcGrid=grid;
			m_grGridRow=gridRow;
			m_gcdDescriptor=gcd;
		}

		#region public

		/// <summary>
		/// Returns the client object id
		/// </summary>
		public string ClientObjectId
		{
			get
			{
				// The id comes from the grid, so every templated cell in the grid returns the same
				// value.
				return m_ggcGrid.GetActualClientObjectIdInternal();
			}
		}

		/// <summary>
		/// Returns the column descriptor of the column being edited
		/// </summary>
		public GridColumnDescriptor ColumnDescriptor
		{
			// This hides the inherited ColumnDescriptor but returns the same descriptor passed to
			// the base.
			get{return m_gcdDescriptor;}
		}
		
		/// <summary>
		/// Returns the GridGroupingControl object
		/// </summary>
		public GridGroupingControl GridControl
		{
			get{return m_ggcGrid;}
		}
		
		/// <summary>
		/// Returns whether the current cell row is the current row of the grid
		/// </summary> 
		public bool CurrentRow
		{
			// This is a reference comparison, true only for the very GridRow instance the grid
			// holds as current.
			get{return this.GridControl.CurrentRow == this.m_grGridRow;}
		}

		/// <summary>
		/// Returns whether the current cell is in AddNewRecordRow.
		/// </summary>
		public bool IsAddNewRecordRow
		{
			// Record is set only for record, add-new and preview rows. In any other row this
			// throws on a null record.
			get{return this.m_grGridRow.Record.Kind == Syncfusion.Grouping.DisplayElementKind.AddNewRecord;}
		}

		#endregion
	}
}
