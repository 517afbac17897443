using System;
using System.ComponentModel;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	partial class BasicRuleDetails
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._textboxRuleName = new Xceed.Editors.WinTextBox();
            this._descriptionLabel = new Caltavex.UI.Common.Controls.Basic.DescriptionLabel();
            this._lblRuleName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._spacer = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._textboxRuleName)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainGridBagLayout
            // 
            this._mainGridBagLayout.ContainerControl = this;
            // 
            // _textboxRuleName
            // 
            this._mainGridBagLayout.SetConstraints(this._textboxRuleName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 2), 0, 0, false));
            this._textboxRuleName.DropDownButton = null;
            this._textboxRuleName.Location = new System.Drawing.Point(71, 5);
            this._mainGridBagLayout.SetMinimumSize(this._textboxRuleName, new System.Drawing.Size(455, 24));
            this._textboxRuleName.Name = "_textboxRuleName";
            this._mainGridBagLayout.SetPreferredSize(this._textboxRuleName, new System.Drawing.Size(455, 24));
            this._textboxRuleName.Size = new System.Drawing.Size(362, 24);
            this._textboxRuleName.TabIndex = 3;
            this._textboxRuleName.TextBoxArea.Name = "";
            this._textboxRuleName.TextBoxArea.TabIndex = 0;
            this._textboxRuleName.TextBoxArea.TextChanged += new System.EventHandler(this._textboxRuleName_KeyPress);
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._mainGridBagLayout.SetConstraints(this._descriptionLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._descriptionLabel.Description = "";
            this._descriptionLabel.Location = new System.Drawing.Point(0, 37);
            this._descriptionLabel.Margin = new System.Windows.Forms.Padding(0);
            this._mainGridBagLayout.SetMinimumSize(this._descriptionLabel, new System.Drawing.Size(25, 33));
            this._descriptionLabel.MinimumSize = new System.Drawing.Size(25, 13);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._mainGridBagLayout.SetPreferredSize(this._descriptionLabel, new System.Drawing.Size(25, 33));
            this._descriptionLabel.Size = new System.Drawing.Size(436, 36);
            this._descriptionLabel.TabIndex = 0;
            this._descriptionLabel.DescriptionChanged += new System.EventHandler(this._descriptionLabel_DescriptionChanged);
            // 
            // _lblRuleName
            // 
            this._lblRuleName.AutoSize = true;
            this._mainGridBagLayout.SetConstraints(this._lblRuleName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 14), 0, 0, false));
            this._lblRuleName.Location = new System.Drawing.Point(0, 10);
            this._lblRuleName.Name = "_lblRuleName";
            this._lblRuleName.Size = new System.Drawing.Size(66, 13);
            this._lblRuleName.TabIndex = 2;
            this._lblRuleName.Text = "Rule Name: ";
            this._lblRuleName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _spacer
            // 
            this._spacer.BackColor = System.Drawing.Color.Transparent;
            this._mainGridBagLayout.SetConstraints(this._spacer, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._spacer.Location = new System.Drawing.Point(0, 70);
            this._mainGridBagLayout.SetMinimumSize(this._spacer, new System.Drawing.Size(433, 11));
            this._spacer.Name = "_spacer";
            this._mainGridBagLayout.SetPreferredSize(this._spacer, new System.Drawing.Size(433, 11));
            this._spacer.PreferredSize = new System.Drawing.Size(433, 11);
            this._spacer.Size = new System.Drawing.Size(433, 11);
            this._spacer.TabIndex = 4;
            // 
            // BasicRuleDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this._descriptionLabel);
            this.Controls.Add(this._textboxRuleName);
            this.Controls.Add(this._lblRuleName);
            this.Controls.Add(this._spacer);
            this.Name = "BasicRuleDetails";
            this.Size = new System.Drawing.Size(433, 81);
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._textboxRuleName)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
		private LayoutLabel _lblRuleName;
		// mutable objects
        private Xceed.Editors.WinTextBox _textboxRuleName;
        private DescriptionLabel _descriptionLabel;
        private LayoutPanel _spacer;
	}
}
