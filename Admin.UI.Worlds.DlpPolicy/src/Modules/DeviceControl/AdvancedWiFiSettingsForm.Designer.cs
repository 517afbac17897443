namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
	partial class AdvancedWiFiSettingsForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._gridBagLayoutMain = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._grid = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl();
			this._btnSave = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._btnCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.panelPlaceholder = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this._gridBagLayoutMain)).BeginInit();
			this.SuspendLayout();
			// 
			// _gridBagLayoutMain
			// 
			this._gridBagLayoutMain.BottomMargin = 10;
			this._gridBagLayoutMain.ContainerControl = this;
			this._gridBagLayoutMain.HorzFarMargin = 10;
			this._gridBagLayoutMain.HorzNearMargin = 10;
			this._gridBagLayoutMain.TopMargin = 10;
			// 
			// _grid
			// 
			this._gridBagLayoutMain.SetConstraints(this._grid, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this._grid.EnableSelection = true;
			this._grid.Location = new System.Drawing.Point(10, 26);
			this._grid.MaxVisibleRows = -1;
			this._gridBagLayoutMain.SetMinimumSize(this._grid, new System.Drawing.Size(479, 50));
			this._grid.Name = "_grid";
			this._gridBagLayoutMain.SetPreferredSize(this._grid, new System.Drawing.Size(479, 50));
			this._grid.SelectedRowId = null;
			this._grid.ShowHeaders = true;
			this._grid.Size = new System.Drawing.Size(479, 50);
			this._grid.TabIndex = 10;
			// 
			// _btnSave
			// 
			this._btnSave.AutoSize = true;
			this._gridBagLayoutMain.SetConstraints(this._btnSave, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this._btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnSave.HGap = 15;
			this._btnSave.Location = new System.Drawing.Point(304, 86);
			this._btnSave.Name = "_btnSave";
			this._btnSave.Size = new System.Drawing.Size(85, 23);
			this._btnSave.TabIndex = 23;
			this._btnSave.Text = "_btnSave";
			this._btnSave.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// _btnCancel
			// 
			this._btnCancel.AutoSize = true;
			this._gridBagLayoutMain.SetConstraints(this._btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.HGap = 15;
			this._btnCancel.Location = new System.Drawing.Point(394, 86);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(95, 23);
			this._btnCancel.TabIndex = 24;
			this._btnCancel.Text = "_btnCancel";
			this._btnCancel.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// panelPlaceholder
			// 
			this._gridBagLayoutMain.SetConstraints(this.panelPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panelPlaceholder.Location = new System.Drawing.Point(10, 88);
			this._gridBagLayoutMain.SetMinimumSize(this.panelPlaceholder, new System.Drawing.Size(294, 19));
			this.panelPlaceholder.Name = "panelPlaceholder";
			this._gridBagLayoutMain.SetPreferredSize(this.panelPlaceholder, new System.Drawing.Size(294, 19));
			this.panelPlaceholder.Size = new System.Drawing.Size(294, 19);
			this.panelPlaceholder.TabIndex = 25;
			// 
			// AdvancedWiFiSettingsForm
			// 
			this.AcceptButton = this._btnSave;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(499, 135);
			this.Controls.Add(this.panelPlaceholder);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnSave);
			this.Controls.Add(this._grid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AdvancedWiFiSettingsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "AdvancedWiFiSettingsForm";
			this.Load += new System.EventHandler(this.AdvancedWiFiSettingsForm_Load);
			((System.ComponentModel.ISupportInitialize)(this._gridBagLayoutMain)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private Syncfusion.Windows.Forms.Tools.GridBagLayout _gridBagLayoutMain;
		private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl _grid;
		private System.Windows.Forms.Panel panelPlaceholder;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _btnCancel;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _btnSave;
	}
}
