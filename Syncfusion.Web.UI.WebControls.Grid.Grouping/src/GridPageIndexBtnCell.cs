using System.ComponentModel;
using Syncfusion.Web.UI.WebControls.Grid.Grouping;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping 
{
	/// <summary>
	/// Represents a button on the ButtonBar of grid. The user can create a ButtonBar Items using GridPageIndexBtnCell object.
	/// </summary>
    public class GridPageIndexBtnCell : GridButtonBarItemCell
    {
		/// <summary>
		/// The page index is kept as text exactly as passed to the constructor and is never changed
		/// afterwards.
		/// </summary>
		string index;
		/// <summary>
		/// Gets the GridGroupingControl control in which the ButtonBarItem is rendered.
		/// </summary>
        [Description("Returns the GridGroupingControl control in which the ButtonBarItem is rendered.")]
		public GridGroupingControl Owner
		{
			get { return grid; }
		}

		/// <summary>
		/// Gets the height of the grid cell in which the ButtonBarItem is rendered
		/// </summary>
        [Description("Returns the height of the grid cell in which the ButtonBarItem should be rendered.")]
        public System.Web.UI.WebControls.Unit Height
		{
			get { return height; }
		}

		/// <summary>
		/// Gets the width of the grid cell in which the ButtonBarItem is rendered.
		/// </summary>
        [Description("Returns the width of the grid cell in which the ButtonBarItem should be rendered.")]
        public System.Web.UI.WebControls.Unit Width
		{
			get { return width; }
		}
		/// <summary>
		/// Gets the index of the page .
		/// </summary>
        [Description("Returns the index of the page.")]
		public string PageIndex
		{
			get { return index; }
		}

		/// <summary>
		/// Gets the type of the ButtonBarItem.
		/// </summary>
        [Description("Returns the type of the ButtonBarItem.")]
        public ButtonBarItemType ButtonBarItemType
		{
			get { return barButtonType; }
		}
		/// <summary>
		/// The base cell is always given the PageIndexes type and two empty strings. The page index
		/// itself is stored only in this class.
		/// </summary>
		internal GridPageIndexBtnCell(GridGroupingControl owner,ButtonBarRow row,
            string index, System.Web.UI.WebControls.Unit width, System.Web.UI.WebControls.Unit height, System.Web.UI.ITemplate template,
									string id) :base(owner,row,
				ButtonBarItemType.PageIndexes,"","",width,height,template,id)
		{
			this.index=index;
		}
    }
}
