using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ComponentModel=System.ComponentModel;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
	/// <summary>
	/// Represents the cell displayed in a ButtonBar row.
	/// </summary>
	public class GridButtonCell : GridCellBase
	{
		/// <summary>
		/// Stores the path to the file containing the image for the cell.
		/// </summary>
		protected string imgSource;

		/// <summary>
		/// Width and height go into the stored fields, not the cell's own style size.
		/// </summary>
		internal GridButtonCell( GridGroupingControl owner, ButtonBarRow row, string imgSource, Unit width, Unit height, ITemplate template, string id)
			: base(owner, row, template, id)
		{
			this.SetWidth(width);
			this.SetHeight(height);
			this.imgSource = imgSource;
		}
	}

	/// <summary>
	/// Represents a single ButtonBar item in the cell.
	/// </summary>
	public class GridButtonBarItemCell : GridButtonCell
	{
		/// <summary>
		/// Stores the type of Button Bar Item.
		/// </summary>
		[Syncfusion.Documentation.DocumentationExcludeAttribute]
		protected ButtonBarItemType barButtonType;
			
		private string text;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="GridButtonBarItemCell"/> class. 
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="barRow"></param>
		/// <param name="barButtonType"></param>
		/// <param name="imgSource"></param>
		/// <param name="text"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="template"></param>
		/// <param name="id"></param>

		internal GridButtonBarItemCell( GridGroupingControl owner, ButtonBarRow barRow, ButtonBarItemType barButtonType, string imgSource, string text, Unit width, Unit height, ITemplate template, string id)
			: base(owner, barRow, imgSource, width, height, template, id)
		{
			// The item type and text are only stored here, for templates and rendering code to
			// read.
			this.barButtonType = barButtonType;
			this.text = text;
		}

		/// <summary>
		/// Returns the <see cref="GridGroupingControl"/> control in which the <see cref="ButtonBarItem"/> is rendered.
		/// </summary>
		[ComponentModel.DescriptionAttribute("Returns the GridGroupingControl control in which the ButtonBarItem is rendered.")]
		public GridGroupingControl Owner
		{
			get
			{
				// This is the grid given to the base constructor.
				return this.grid;
			}
		}

		/// <summary>
		/// Returns a grid row containing the cell in which the <see cref="ButtonBarItem"/> should be rendered.
		/// </summary>
		[ComponentModel.DescriptionAttribute("Returns a grid row containing the cell in which the ButtonBarItem should be rendered.")]
		public ButtonBarRow Bar
		{
			get
			{
				// The row is the ButtonBarRow passed to the constructor, so this cast does not
				// yield null for cells built here.
				return this.row as ButtonBarRow;
			}
		}

		/// <summary>
		/// Returns the height of the grid cell in which the <see cref="ButtonBarItem"/> should be rendered.
		/// </summary>
		[ComponentModel.DescriptionAttribute("Returns the height of the grid cell in which the ButtonBarItem should be rendered.")]
		public Unit Height
		{
			get
			{
				// This hides the inherited WebControl Height and returns the value given at
				// construction, which can differ from the cell's rendered style height.
				return height;
			}
		}

		/// <summary>
		/// Returns the width of the grid cell in which the <see cref="ButtonBarItem"/> should be rendered.
		/// </summary>
		[ComponentModel.DescriptionAttribute("Returns the width of the grid cell in which the ButtonBarItem should be rendered.")]
		public Unit Width
		{
			get
			{
				// This hides the inherited WebControl Width and returns the stored value, not the
				// cell's style width.
				return width;
			}
		}

		/// <summary>
		/// Returns the imgSrc that was set (path to the file
		/// containing the image for the cell).
		/// </summary>
		[ComponentModel.DescriptionAttribute("Returns the file name of the image displayed in the ButtonBarItem.")]
		public string ImgSrc
		{
			get
			{
				// This returns the path exactly as given, with no resolution against the page.
				return this.imgSource;
			}
		}

		/// <summary>
		/// Gets the text of the button bar item.
		/// </summary>
		[ComponentModel.DescriptionAttribute("Gets the text of the ButtonBarItem.")]
		public string Text
		{
			get
			{
				return this.text;
			}
		}

		/// <summary>
		/// Returns the type of <see cref="ButtonBarItem"/> instantiated in the cell.
		/// </summary>
		[ComponentModel.DescriptionAttribute("Returns the type of the ButtonBarItem instantiated in the cell.")]
		public ButtonBarItemType ButtonBarItemType
		{
			get{return this.barButtonType;}
		}
	}

	/// <summary>
	/// Represents the Templated ButtonBar cell.
	/// 
	/// </summary>
	public class GridButtonBarItemCellTemplated : GridButtonBarItemCell, INamingContainer
	{
		/// <summary>
		/// This adds only INamingContainer, so controls created from the item template get ids
		/// scoped to this cell.
		/// </summary>
		internal GridButtonBarItemCellTemplated( GridGroupingControl owner, ButtonBarRow barRow, ButtonBarItemType barButtonType, string imgSource, string text, Unit width, Unit height, ITemplate template, string id)
			: base( owner,  barRow,  barButtonType, imgSource, text, width, height, template, id)
		{
		}
	}
}
