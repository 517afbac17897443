using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Syncfusion.Web.UI.WebControls.Tools;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
	/// Contains methods used by the grid for rendering cells in a table on the client browser. 
	/// </summary>
	public class GridCellBase : TableCell
	{
		/// <summary>
		/// Stores the <see cref="GridGroupingControl"/> object for this cell.
		/// </summary>
		internal GridGroupingControl grid;

		/// <summary>
		/// Stores the <see cref="GridRow"/> object containing this cell.
		/// </summary>
		internal GridRowBase row;

		/// <summary>
		/// Stores the height of this cell.
		/// </summary>
		internal Unit height;

		/// <summary>
		/// Stores the width of this cell.
		/// </summary>
		internal Unit width;

		private ITemplate template;

		/// <summary>
		/// Initializes a new instance of the <see cref="GridCellBase"/> class. 
		/// </summary>
		/// <param name="grid"></param>
		/// <param name="row"></param>
		/// <param name="template"></param>
		/// <param name="id"></param>
		internal GridCellBase( GridGroupingControl grid, GridRowBase row, ITemplate template, string id)
		{
			this.grid = grid;
			this.row = row;
			this.template = template;
			// A templated cell without an id gets one from the row ID, "Cell" and the number of
			// controls already in the row. For example, row "r1" holding 3 controls gives
			// "r1Cell3". The cell must be built before it is added to the row, or two cells can
			// share a number.
			if (this.template != null && id == string.Empty)
				id = row.ID + "Cell" + row.Controls.Count.ToString();
			// A null or empty id leaves ID unset, so ASP.NET assigns one.
			if (id != null && id != string.Empty)
				this.ID = id;
		}

		/// <summary>
		/// Returns the <see cref="ITemplate"/> object representing the template for the cell instance.
		/// </summary>
		internal ITemplate Template
		{
			// Returns the System.Web.UI.ITemplate object representing the template for the cell instance.
			get
			{
				return template;
			}
		}

		/// <summary>
		/// Overrides the OnBubbleEvent method to catch the changes to the grid cell.
		/// </summary>
		protected override bool OnBubbleEvent(object source, EventArgs e)
		{
			// Command events from child controls are rewrapped with this cell attached. Returning
			// true stops the original event from bubbling further.
			if (e is System.Web.UI.WebControls.CommandEventArgs)
			{
				System.Web.UI.WebControls.CommandEventArgs ce = (System.Web.UI.WebControls.CommandEventArgs)e;
				CellCommandEventArgs args = new CellCommandEventArgs(this, ce);
				RaiseBubbleEvent(this, args);
				return true;
			}
			return false;
		}

		/// <summary>
		/// This only stores the value in the field; the WebControl Height of the cell is not
		/// changed.
		/// </summary>
		internal void SetHeight(Unit value)
		{
			this.height = value;
		}

		internal void SetWidth(Unit value)
		{
			this.width = value;
		}
	}
}
