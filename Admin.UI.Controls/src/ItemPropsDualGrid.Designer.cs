using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Caltavex.UI.Common.Controls.Basic;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	public partial class ItemPropsDualGrid : UserControl
	{
		public ItemPropsDualGrid()
		{
			InitializeComponent();
            leftGrid_.HeaderFont = rightGrid_.HeaderFont = new Font(Caltavex.Utils.Resources.LocalizationUtils.NormalFont, FontStyle.Bold);
            leftGrid_.LinkClicked += new ItemPropertiesGrid.LinkClickedDelegate((values) =>
            {
                LinkClicked(values);
            });
            rightGrid_.LinkClicked += new ItemPropertiesGrid.LinkClickedDelegate((values) =>
            {
                LinkClicked(values);
            });
		}

		public event ItemPropertiesGrid.LinkClickedDelegate LinkClicked = new ItemPropertiesGrid.LinkClickedDelegate((values) =>
		{
		});

		public ItemPropertiesGrid LeftGrid
		{
			get { return leftGrid_; }
		}

		public ItemPropertiesGrid RightGrid
		{
			get { return rightGrid_; }
		}

		public IDictionary<string, Color> HeaderColors
		{
            get { return leftGrid_.HeaderColors; }
			set {
                leftGrid_.HeaderColors = rightGrid_.HeaderColors = value; 
            }
		}

		public IDictionary<string, Image> HeaderImages
		{
            get { return leftGrid_.HeaderImages; }
            set { leftGrid_.HeaderImages = rightGrid_.HeaderImages = value; }
		}


		public void Update(AddGridItemsDelegate addItems)
		{
			SuspendLayout();
			
			List<bool> leftSavedCollapsedState = rightGrid_.UseGrouping ? rightGrid_.GetGroupsCollapsedState() : null;
			List<bool> rightSavedCollapsedState = leftGrid_.UseGrouping ? leftGrid_.GetGroupsCollapsedState() : null;
			
			leftGrid_.Clear();
			rightGrid_.Clear();

			addItems(leftGrid_);
			addItems(rightGrid_);

			if (leftSavedCollapsedState != null) rightGrid_.SetGroupsCollapsedState(leftSavedCollapsedState);
			if (rightSavedCollapsedState != null) leftGrid_.SetGroupsCollapsedState(rightSavedCollapsedState);

			ResumeLayout();
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);

			int width = this.Width / 2 - leftGrid_.Margin.All - leftGrid_.Padding.All;
			leftGrid_.Width = rightGrid_.Width = width;
		}
		
	    public delegate void AddGridItemsDelegate(ItemPropertiesGrid grid);
	}
}
