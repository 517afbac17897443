using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	partial class ApplicationInformation
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationInformation));
            this.GB_subButtons = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._subButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._layoutDummyLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._buttonHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.GB_Form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._grid = new Xceed.Grid.GridControl();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.groupByRow1 = new Xceed.Grid.GroupByRow();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this._labelApplicationName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            ((System.ComponentModel.ISupportInitialize)(this.GB_subButtons)).BeginInit();
            this._subButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.SuspendLayout();
            // 
            // GB_subButtons
            // 
            this.GB_subButtons.ContainerControl = this._subButtonsPanel;
            // 
            // _subButtonsPanel
            // 
            this.GB_Form.SetConstraints(this._subButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
            this._subButtonsPanel.Controls.Add(this._layoutDummyLabel);
            this._subButtonsPanel.Controls.Add(this._buttonHelp);
            this._subButtonsPanel.Controls.Add(this._buttonOK);
            this._subButtonsPanel.Location = new System.Drawing.Point(10, 405);
            this.GB_Form.SetMinimumSize(this._subButtonsPanel, new System.Drawing.Size(317, 32));
            this._subButtonsPanel.Name = "_subButtonsPanel";
            this._subButtonsPanel.PreferredSize = new System.Drawing.Size(317, 32);
            this.GB_Form.SetPreferredSize(this._subButtonsPanel, new System.Drawing.Size(317, 32));
            this._subButtonsPanel.Size = new System.Drawing.Size(317, 32);
            this._subButtonsPanel.TabIndex = 4;
            this._subButtonsPanel.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // _layoutDummyLabel
            // 
            this._layoutDummyLabel.AutoSize = true;
            this.GB_subButtons.SetConstraints(this._layoutDummyLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._layoutDummyLabel.Location = new System.Drawing.Point(22, 9);
            this.GB_subButtons.SetMinimumSize(this._layoutDummyLabel, new System.Drawing.Size(0, 13));
            this._layoutDummyLabel.Name = "_layoutDummyLabel";
            this.GB_subButtons.SetPreferredSize(this._layoutDummyLabel, new System.Drawing.Size(0, 13));
            this._layoutDummyLabel.Size = new System.Drawing.Size(0, 13);
            this._layoutDummyLabel.TabIndex = 0;
            // 
            // _buttonHelp
            // 
            this.GB_subButtons.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
            this._buttonHelp.Location = new System.Drawing.Point(0, 5);
            this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this._buttonHelp.Name = "_buttonHelp";
            this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
            this._buttonHelp.Pressed = false;
            this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
            this._buttonHelp.Size = new System.Drawing.Size(22, 22);
            this._buttonHelp.TabIndex = 2;
            // 
            // _buttonOK
            // 
            this._buttonOK.AutoSize = true;
            this.GB_subButtons.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOK.HGap = 15;
            this._buttonOK.Location = new System.Drawing.Point(267, 4);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(50, 24);
            this._buttonOK.TabIndex = 20;
            this._buttonOK.Text = "OK";
            this._buttonOK.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            // 
            // GB_Form
            // 
            this.GB_Form.ContainerControl = this;
            // 
            // _grid
            // 
            this.GB_Form.SetConstraints(this._grid, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
            this._grid.DataRowTemplate = this.dataRowTemplate1;
            this._grid.FixedHeaderRows.Add(this.groupByRow1);
            this._grid.FixedHeaderRows.Add(this.columnManagerRow1);
            this._grid.Location = new System.Drawing.Point(10, 33);
            this.GB_Form.SetMinimumSize(this._grid, new System.Drawing.Size(537, 235));
            this._grid.Name = "_grid";
            this.GB_Form.SetPreferredSize(this._grid, new System.Drawing.Size(537, 235));
            this._grid.Size = new System.Drawing.Size(317, 372);
            this._grid.TabIndex = 5;
            this._grid.Resize += new System.EventHandler(this._grid_Resize);
            // 
            // groupByRow1
            // 
            this.groupByRow1.Visible = false;
            // 
            // columnManagerRow1
            // 
            this.columnManagerRow1.Visible = false;
            // 
            // _labelApplicationName
            // 
            this._labelApplicationName.AutoSize = true;
            this.GB_Form.SetConstraints(this._labelApplicationName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top | Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
            this._labelApplicationName.Location = new System.Drawing.Point(10, 10);
            this._labelApplicationName.Name = "_labelApplicationName";
            this._labelApplicationName.Size = new System.Drawing.Size(67, 13);
            this._labelApplicationName.TabIndex = 6;
            this._labelApplicationName.Text = "layoutLabel1";
            // 
            // ApplicationInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(223)))), ((int)(((byte)(226)))));
            this.ClientSize = new System.Drawing.Size(337, 437);
            this.Controls.Add(this._labelApplicationName);
            this.Controls.Add(this._grid);
            this.Controls.Add(this._subButtonsPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ApplicationInformation";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Application Information";
            ((System.ComponentModel.ISupportInitialize)(this.GB_subButtons)).EndInit();
            this._subButtonsPanel.ResumeLayout(false);
            this._subButtonsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_subButtons;
        private LayoutPanel _subButtonsPanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _layoutDummyLabel;
        private HelpButton _buttonHelp;
        private LayoutXPButton _buttonOK;

        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Form;
        private System.Resources.ResourceManager _resourceManager;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelApplicationName;
        private Xceed.Grid.GridControl _grid;
        private Xceed.Grid.DataRow dataRowTemplate1;
        private Xceed.Grid.GroupByRow groupByRow1;
        private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        private string _appName;
    }
}
