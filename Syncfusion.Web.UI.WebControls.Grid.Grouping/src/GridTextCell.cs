using System.ComponentModel;
using Syncfusion.Web.UI.WebControls.Grid.Grouping;
using Syncfusion.Documentation;


namespace Syncfusion.Web.UI.WebControls.Grid.Grouping 
{
	/// <summary>
	///  Represents a text box that you can place above grid to have your own customystation above grid.
	/// </summary>
    public class GridTextCell : GridCellBase
    {
		/// <summary>
		/// This stays null until the constructor assigns it, and remains null if null text is
		/// passed in.
		/// </summary>
		[DocumentationExcludeAttribute]
		protected string cellText=null;

		/// <summary>
		/// Gets the GridGroupingControl control in which this cell will be rendered.
		/// </summary>
        [Description("Returns the GridGroupingControl control in which this cell will be rendered.")]
        public GridGroupingControl Owner
		{
			get { return grid;}
		}
        	
		/// <summary>
		/// Gets the table row in which the text box cell will be rendered.
		/// </summary>
        [Description("Gets the table row in which the text box cell will be rendered.")]
		public GridRow Row
		{
			// This returns null when the row given to the constructor is not a GridRow.
			get { return row as GridRow; }
		}
        
		/// <summary>
		/// Gets the height of table row in which the textbox cell will be rendered.
		/// </summary>
        [Description("Gets the height of table row in which the textbox cell will be rendered.")]
        public System.Web.UI.WebControls.Unit Height
		{
			get { return height; }
		}

		/// <summary>
		/// Gets the width of table row in which the textbox cell will be rendered.
		/// </summary>
        [Description("Gets the width of table row in which the textbox cell will be rendered.")]
        public System.Web.UI.WebControls.Unit Width
		{
			get { return width; }
		}
		
		/// <summary>
		/// Gets the text which is displayed in the textbox cell.
		/// </summary>
        [Description("Gets the text which is displayed in the textbox cell.")]
        public string Text
		{
			get { return cellText; }
		}
		/// <summary>
		/// The base constructor takes no size, so width and height are applied through SetWidth and
		/// SetHeight before the text is stored.
		/// </summary>
		internal GridTextCell(GridGroupingControl owner, GridRowBase row, string text,
            System.Web.UI.WebControls.Unit width, System.Web.UI.WebControls.Unit height, System.Web.UI.ITemplate template,
									string id)
			: base(owner,row, template,id)
		{
			SetWidth(width);
            SetHeight(height);

			cellText = text;
		}

    }

}
