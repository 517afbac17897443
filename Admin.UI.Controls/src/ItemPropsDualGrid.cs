/*
 * Designer half of a user control that holds two property grids, one docked left and one docked
 * right. The other half wires their link events and resizes them.
 */
using System.Windows.Forms;
using System.Drawing;
using Caltavex.UI.Common.Controls.Basic;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	public partial class ItemPropsDualGrid : UserControl
	{
		private System.ComponentModel.IContainer components;
		private Caltavex.UI.Common.Controls.Basic.ItemPropertiesGrid rightGrid_;
		private Caltavex.UI.Common.Controls.Basic.ItemPropertiesGrid leftGrid_;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets only the starting sizes. OnResize later gives both grids the same width.
		/// </summary>
		private void InitializeComponent()
		{
            this.rightGrid_ = new Caltavex.UI.Common.Controls.Basic.ItemPropertiesGrid();
            this.leftGrid_ = new Caltavex.UI.Common.Controls.Basic.ItemPropertiesGrid();
            this.SuspendLayout();
            // 
            // rightGrid_
            // 
            this.rightGrid_.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightGrid_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.rightGrid_.HeaderColors = null;
            this.rightGrid_.HeaderFont = new System.Drawing.Font("Verdana", 8.25F);
            this.rightGrid_.HeaderImages = null;
            this.rightGrid_.HeaderText = "Right Grid";
            this.rightGrid_.ItemNameWidth = 158;
            this.rightGrid_.LinkClicked = null;
            this.rightGrid_.Location = new System.Drawing.Point(348, 0);
            this.rightGrid_.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.rightGrid_.Name = "rightGrid_";
            this.rightGrid_.Padding = new System.Windows.Forms.Padding(3);
            this.rightGrid_.Size = new System.Drawing.Size(328, 318);
            this.rightGrid_.StatusText = "";
            this.rightGrid_.TabIndex = 5;
            this.rightGrid_.UseGrouping = false;
            this.rightGrid_.UseImages = false;
            // 
            // leftGrid_
            // 
            this.leftGrid_.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftGrid_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.leftGrid_.HeaderColors = null;
            this.leftGrid_.HeaderFont = new System.Drawing.Font("Verdana", 8.25F);
            this.leftGrid_.HeaderImages = null;
            this.leftGrid_.HeaderText = "Left Grid";
            this.leftGrid_.ItemNameWidth = 158;
            this.leftGrid_.LinkClicked = null;
            this.leftGrid_.Location = new System.Drawing.Point(0, 0);
            this.leftGrid_.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.leftGrid_.Name = "leftGrid_";
            this.leftGrid_.Padding = new System.Windows.Forms.Padding(3);
            this.leftGrid_.Size = new System.Drawing.Size(343, 318);
            this.leftGrid_.StatusText = "";
            this.leftGrid_.TabIndex = 4;
            this.leftGrid_.UseGrouping = false;
            this.leftGrid_.UseImages = false;
            // 
            // ItemPropsDualGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.Controls.Add(this.leftGrid_);
            this.Controls.Add(this.rightGrid_);
            this.Name = "ItemPropsDualGrid";
            this.Size = new System.Drawing.Size(676, 318);
            this.ResumeLayout(false);

		}
	}
}
