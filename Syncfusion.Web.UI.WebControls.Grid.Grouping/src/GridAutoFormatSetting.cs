/*
 * Supplies the look of the grouping grid for each theme: CSS class names, expand and collapse
 * image URLs, a table-options skin and a cell appearance. Every class name is derived from the
 * settings object's Name, so each theme's style sheet must define matching classes. The three
 * subclasses change only the Skin. Each starts from its parent's result and then overrides the row
 * heights and whether the row header is shown.
 */
using System;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using System.Web.UI;
using System.Web.UI.WebControls;

using Syncfusion.Web.UI.WebControls.Tools.Common;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping
{
    internal class GridAutoFormatSettingBase : CommonAutoFormatBase
	{
		private const System.Web.UI.WebControls.GridLines c_glGridLines = System.Web.UI.WebControls.GridLines.Both;

		public GridAutoFormatSettingBase(IAutoFormat iHost):base(iHost)
		{
		}

	    /// <summary>
	    /// Image URLs come from resources embedded with the host control's type. When this is read,
	    /// the host must therefore be a GridGroupingControl placed on a Page.
	    /// </summary>
	    public virtual string CollapseButtonImgSrc
	    {
	        get
	        {
	            return this.HostControl.Page.ClientScript.GetWebResourceUrl(HostControl.GetType(), "Syncfusion.Web.UI.WebControls.Grid.Grouping.Resources.Skins.Images.col.gif");
	        }
	    }

	    public virtual string ExpandButtonImgSrc
	    {
            get
            {
                return HostControl.Page.ClientScript.GetWebResourceUrl(HostControl.GetType(), "Syncfusion.Web.UI.WebControls.Grid.Grouping.Resources.Skins.Images.exp.gif");
            }	        
	    }

	    #region Skin definition
		/// <summary>
		/// Root of every class name: "Grid" plus the format name with spaces removed. For example
		/// "Office 2003 Blue" gives "GridOffice2003Blue", and its edit caption class is
		/// "GridOffice2003BlueEditFormCaption".
		/// </summary>
		public virtual string BaseCssClass
		{
			get
			{
				return "Grid" + this.Name.Replace(" ", string.Empty);
			}
		}
		
		public virtual string EditFormCaptionCssClass
		{
			get{ return this.BaseCssClass + "EditFormCaption"; }
		}
		
		public virtual string EditFormColumnCssClass
		{
			get{ return this.BaseCssClass + "EditFormColumn"; }
		}
		
		public virtual string EditFormFieldCssClass
		{
			get{ return this.BaseCssClass + "EditFormField"; }
		}

		public virtual string ButtonBarCssClass
		{
			get{ return this.BaseCssClass + "ButtonBar"; }
		}

		public virtual string ButtonBarEditCssClass
		{
			get{ return this.BaseCssClass + "ButtonBarEdit"; }
		}

		public virtual string ExpandButtonCssClass
		{
			get{ return this.BaseCssClass + "ExpandButton"; }
		}

		public virtual string GroupDropAreaCssClass
		{
			get{ return this.BaseCssClass + "GroupDropArea"; }
		}
		#endregion

		public GridGroupingControl HostControl
		{
			get{ return this.AutoFormatControl as GridGroupingControl; }
		}

		public virtual GridTableOptionsStyleInfo Skin
		{
			get
			{
				// Starts from the library default and forces single selection in list boxes;
				// subclasses call this first and then overwrite their own values.
				GridTableOptionsStyleInfo skin = GridTableOptionsStyleInfo.Default;
				skin.ListBoxSelectionMode = Syncfusion.Web.UI.WebControls.Tools.SelectionMode.One;
				return skin;
			}
		}

		public virtual GridTableCellAppearance Appearance
		{
			get
			{
				// A new appearance is built on each read, with one class per cell kind; for
				// example alternate rows of the "Blue" format get "GridBlueAlternateRecord".
				GridTableCellAppearance tca = new GridTableCellAppearance();
				tca.RowHeaderCell.CssClass = this.BaseCssClass + "RowHeaders";
				tca.ColumnHeaderCell.CssClass = this.BaseCssClass + "ColumnHeaders";
				tca.TopLeftHeaderCell.CssClass = this.BaseCssClass + "TopLeftHeaderCell";
				tca.AnyRecordFieldCell.CssClass = this.BaseCssClass + "AnyRecord";
				tca.GroupCaptionCell.CssClass = this.BaseCssClass + "GroupCaption";
				tca.GroupCaptionPlusMinusCell.CssClass = this.BaseCssClass + "PlusMinus";
				tca.GroupIndentCell.CssClass = this.BaseCssClass + "GroupIndentCell";
				tca.RecordPreviewCell.CssClass = this.BaseCssClass + "RecordPreview";
				tca.AlternateRecordFieldCell.CssClass = this.BaseCssClass + "AlternateRecord";
				tca.AnySummaryCell.CssClass = this.BaseCssClass + "AnySummary";
				return tca;
			}
		}
    }

	internal class GridAutoFormatSetting_Simple : GridAutoFormatSettingBase
	{
		public GridAutoFormatSetting_Simple(IAutoFormat iHost):base(iHost)
		{
		}

       /// <summary>
       /// Used for the XP and Office 2003 formats: record and column header rows both have a height
       /// of 21, and the row header is shown.
       /// </summary>
       public override GridTableOptionsStyleInfo Skin
		{
			get
			{
				GridTableOptionsStyleInfo skin = base.Skin;
				
				skin.RecordRowHeight = 21;
				
				skin.ColumnHeaderRowHeight = 21;
				
				skin.ListBoxSelectionMode = Syncfusion.Web.UI.WebControls.Tools.SelectionMode.One;
				
				skin.ShowRowHeader = true;
				return skin;
			}
		}
	}

	internal class GridAutoFormatSetting_Advanced : GridAutoFormatSetting_Simple
	{
		public GridAutoFormatSetting_Advanced(IAutoFormat iHost):base(iHost)
		{
		}

       /// <summary>
       /// Used for the color-named formats. It keeps the record height of 21 but raises the column
       /// header height to 31 and hides the row header, overriding what the simple skin set.
       /// </summary>
       public override GridTableOptionsStyleInfo Skin
		{
			get
			{
				GridTableOptionsStyleInfo skin = base.Skin;
				
				skin.RecordRowHeight = 21;
				skin.ColumnHeaderRowHeight = 31;
				
				skin.ListBoxSelectionMode = Syncfusion.Web.UI.WebControls.Tools.SelectionMode.One;
				
				skin.ShowRowHeader = false;
				return skin;
			}
		}
	}
    
    internal class GridAutoFormatSetting_Vista : GridAutoFormatSetting_Simple
    {
        public GridAutoFormatSetting_Vista(IAutoFormat iHost)
            : base(iHost)
        {
        }

        /// <summary>
        /// Used for Vista and Office 2007: the same heights as the simple skin, but with the row
        /// header hidden.
        /// </summary>
        public override GridTableOptionsStyleInfo Skin
        {
            get
            {
                GridTableOptionsStyleInfo skin = base.Skin;

                skin.RecordRowHeight = 21;
                skin.ColumnHeaderRowHeight = 21;

                skin.ListBoxSelectionMode = Syncfusion.Web.UI.WebControls.Tools.SelectionMode.One;

                skin.ShowRowHeader = false;
                return skin;
            }
        }
    }
}
