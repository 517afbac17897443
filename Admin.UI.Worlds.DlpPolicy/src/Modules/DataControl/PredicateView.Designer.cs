namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	partial class PredicateView
	{
		private System.ComponentModel.IContainer components;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlMain;
		private PredicateViewerBase predicateViewerExclude;
		private Syncfusion.Windows.Forms.Tools.BorderLayout _bloMain;
		private Caltavex.UI.Common.Controls.Basic.CustomizeSplitter _mainsplitter;
		private PredicateViewerBase predicateViewerMain;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._bloMain = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._pnlMain = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.predicateViewerMain = new PredicateViewerBase();
			this._mainsplitter = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
			this.predicateViewerExclude = new PredicateViewerBase();
			((System.ComponentModel.ISupportInitialize)(this._bloMain)).BeginInit();
			this._pnlMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// _bloMain
			// 
			this._bloMain.ContainerControl = this;
			this._bloMain.HGap = 0;
			this._bloMain.VGap = 0;
			// 
			// _pnlMain
			// 
			this._pnlMain.Controls.Add(this.predicateViewerMain);
			this._pnlMain.Controls.Add(this._mainsplitter);
			this._pnlMain.Controls.Add(this.predicateViewerExclude);
			this._pnlMain.Location = new System.Drawing.Point(0, 0);
			this._pnlMain.Name = "_pnlMain";
			this._bloMain.SetPosition(this._pnlMain, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this._pnlMain.PreferredSize = new System.Drawing.Size(406, 373);
			this._pnlMain.Size = new System.Drawing.Size(406, 373);
			this._pnlMain.TabIndex = 0;
			// 
			// predicateViewerMain
			// 
			this.predicateViewerMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.predicateViewerMain.CurPredicate = null;
			this.predicateViewerMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.predicateViewerMain.IsExcludeView = false;
			this.predicateViewerMain.Location = new System.Drawing.Point(0, 0);
			this.predicateViewerMain.MinimumSize = new System.Drawing.Size(350, 2);
			this.predicateViewerMain.Name = "predicateViewerMain";
			this.predicateViewerMain.Size = new System.Drawing.Size(406, 251);
			this.predicateViewerMain.TabIndex = 11;
			// 
			// _mainsplitter
			// 
			this._mainsplitter.AllowDoubleClick = false;
			this._mainsplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._mainsplitter.HorizontalImage = null;
			this._mainsplitter.Location = new System.Drawing.Point(0, 251);
			this._mainsplitter.Name = "_mainsplitter";
			this._mainsplitter.Size = new System.Drawing.Size(406, 3);
			this._mainsplitter.TabIndex = 10;
			this._mainsplitter.TabStop = false;
			this._mainsplitter.VerticalImage = null;
			this._mainsplitter.Visible = false;
			// 
			// predicateViewerExclude
			// 
			this.predicateViewerExclude.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.predicateViewerExclude.CurPredicate = null;
			this.predicateViewerExclude.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.predicateViewerExclude.IsExcludeView = true;
			this.predicateViewerExclude.Location = new System.Drawing.Point(0, 254);
			this.predicateViewerExclude.MinimumSize = new System.Drawing.Size(350, 2);
			this.predicateViewerExclude.Name = "predicateViewerExclude";
			this.predicateViewerExclude.Size = new System.Drawing.Size(406, 119);
			this.predicateViewerExclude.TabIndex = 9;
			this.predicateViewerExclude.Visible = false;
			// 
			// PredicateView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this._pnlMain);
			this.Name = "PredicateView";
			this.Size = new System.Drawing.Size(406, 373);
			((System.ComponentModel.ISupportInitialize)(this._bloMain)).EndInit();
			this._pnlMain.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
