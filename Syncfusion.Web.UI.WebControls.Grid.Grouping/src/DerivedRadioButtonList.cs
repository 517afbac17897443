/*
 * Radio button list that, after data binding fills its items, checks the item whose value equals
 * MySelectedValue; view state is off so a selection restored from view state cannot override it.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Syncfusion.Web.UI.WebControls.Grid.Grouping;

namespace Syncfusion.Web.UI.WebControls.Grid.Grouping 
{
	[ToolboxItem(false)]
    internal class DerivedRadioButtonList : RadioButtonList
    {
        /// <summary>
        /// Null, or a value that no item has, leaves the selection as binding left it.
        /// </summary>
        public string MySelectedValue;

        public DerivedRadioButtonList()
		{
			// Very important otherwise selected item will not matter because of viewstate
			this.EnableViewState=false;
        }

		private void ParseAndSelectValue()
		{
            if (MySelectedValue != null) 
			{
                ListItem item = this.Items.FindByValue(MySelectedValue);
                if(item != null)
                    item.Selected = true;
			}
		}
		protected override void OnDataBinding(EventArgs e)
        {
			base.OnDataBinding(e);
            ParseAndSelectValue();
		}
	}
}
