using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Xceed.Editors;
using Xceed.UI;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;

namespace Caltavex.Protector.Admin.UI.Controls.Domain.Internals
{
	internal class FindInTree : Form
	{
		private DomainTree _tree;
		private ResourceManager _resourceMgr;
		private Syncfusion.Windows.Forms.Tools.BorderLayout _mainBorderLayout;
		private System.Windows.Forms.Panel _bottomPanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _bottomGridBagLayout;
		private System.Windows.Forms.Panel _bottomPlaceHolder;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _findNextBtn;
		private System.Windows.Forms.Panel _mainPanel;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
		private System.Windows.Forms.Label _nameLabel;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _cancelBtn;
		private Xceed.Editors.WinTextBox _textToFindTxtbx;
		private System.ComponentModel.IContainer components;
		
		public FindInTree()
		{
			//
			// Required for Windows Form Designer support.
			//
			InitializeComponent();
			Icon = ControlUtils.CompanyIcon;			
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this._mainBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._bottomPanel = new System.Windows.Forms.Panel();
			this._findNextBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._bottomPlaceHolder = new System.Windows.Forms.Panel();
			this._cancelBtn = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this._mainPanel = new System.Windows.Forms.Panel();
			this._textToFindTxtbx = new Xceed.Editors.WinTextBox();
			this._nameLabel = new System.Windows.Forms.Label();
			this._bottomGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).BeginInit();
			this._bottomPanel.SuspendLayout();
			this._mainPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._textToFindTxtbx)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _mainBorderLayout
			// 
			this._mainBorderLayout.ContainerControl = this;
			this._mainBorderLayout.HGap = 0;
			this._mainBorderLayout.VGap = 0;
			// 
			// _bottomPanel
			// 
			this._bottomPanel.Controls.Add(this._findNextBtn);
			this._bottomPanel.Controls.Add(this._bottomPlaceHolder);
			this._bottomPanel.Controls.Add(this._cancelBtn);
			this._bottomPanel.Location = new System.Drawing.Point(0, 61);
			this._bottomPanel.Name = "_bottomPanel";
			this._mainBorderLayout.SetPosition(this._bottomPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this._mainBorderLayout.SetPreferredSize(this._bottomPanel, new System.Drawing.Size(200, 40));
			this._bottomPanel.Size = new System.Drawing.Size(322, 40);
			this._bottomPanel.TabIndex = 1;
			// 
			// _findNextBtn
			// 
			this._bottomGridBagLayout.SetConstraints(this._findNextBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this._findNextBtn.Enabled = false;
			this._findNextBtn.ForeColor = System.Drawing.SystemColors.ControlText;
			this._findNextBtn.HGap = 15;
			this._findNextBtn.Location = new System.Drawing.Point(145, 8);
			this._findNextBtn.Name = "_findNextBtn";
			this._findNextBtn.Size = new System.Drawing.Size(85, 23);
			this._findNextBtn.TabIndex = 3;
			this._findNextBtn.Text = "Find Next";
            this._findNextBtn.UIStyle = UIStyle.Office2003;
			this._findNextBtn.Click += new System.EventHandler(_findNextBtn_Click);
            // 
            // _bottomPlaceHolder
            // 
            this._bottomGridBagLayout.SetConstraints(this._bottomPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._bottomPlaceHolder.Location = new System.Drawing.Point(0, 0);
            this._bottomGridBagLayout.SetMinimumSize(this._bottomPlaceHolder, new System.Drawing.Size(128, 48));
            this._bottomPlaceHolder.Name = "_bottomPlaceHolder";
            this._bottomGridBagLayout.SetPreferredSize(this._bottomPlaceHolder, new System.Drawing.Size(128, 48));
            this._bottomPlaceHolder.Size = new System.Drawing.Size(145, 40);
            this._bottomPlaceHolder.TabIndex = 0;
			// 
			// _cancelBtn
			// 
			this._bottomGridBagLayout.SetConstraints(this._cancelBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 10, 0), 0, 0, false));
			this._cancelBtn.DialogResult = DialogResult.Cancel;
			this._cancelBtn.ForeColor = System.Drawing.SystemColors.ControlText;
			this._cancelBtn.HGap = 15;
			this._cancelBtn.Location = new System.Drawing.Point(240, 8);
			this._cancelBtn.Name = "_cancelBtn";
			this._cancelBtn.Size = new System.Drawing.Size(72, 23);
			this._cancelBtn.TabIndex = 4;
			this._cancelBtn.Text = "Cancel";
            this._cancelBtn.UIStyle = UIStyle.Office2003;
			this._cancelBtn.Click += new System.EventHandler(_cancelBtn_Click);
			// 
			// _mainPanel
			// 
			this._mainPanel.Controls.Add(this._textToFindTxtbx);
			this._mainPanel.Controls.Add(this._nameLabel);
			this._mainPanel.Location = new System.Drawing.Point(0, 0);
			this._mainPanel.Name = "_mainPanel";
			this._mainBorderLayout.SetPosition(this._mainPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this._mainBorderLayout.SetPreferredSize(this._mainPanel, new System.Drawing.Size(200, 100));
			this._mainPanel.Size = new System.Drawing.Size(322, 61);
			this._mainPanel.TabIndex = 0;
			// 
			// _textToFindTxtbx
			// 
			this._mainGridBagLayout.SetConstraints(this._textToFindTxtbx, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
			this._textToFindTxtbx.DropDownButton = null;
			this._textToFindTxtbx.Location = new System.Drawing.Point(102, 20);
			this._mainGridBagLayout.SetMinimumSize(this._textToFindTxtbx, new System.Drawing.Size(216, 20));
			this._textToFindTxtbx.Name = "_textToFindTxtbx";
			this._mainGridBagLayout.SetPreferredSize(this._textToFindTxtbx, new System.Drawing.Size(216, 20));
			this._textToFindTxtbx.Size = new System.Drawing.Size(210, 20);
			this._textToFindTxtbx.TabIndex = 2;

			// 
			// _textToFind_TextBoxArea
			// 
			this._textToFindTxtbx.TextBoxArea.Name = "";
			this._textToFindTxtbx.TextBoxArea.TabIndex = 0;
			this._textToFindTxtbx.TextBoxArea.TextChanged += new System.EventHandler(this._textToFindTxtbx_TextBoxArea_TextChanged);
			this._textToFindTxtbx.UIStyle = UIStyle.Office2003;
            // 
            // _nameLabel
            // 
			this._nameLabel.AutoSize = true;
			this._mainGridBagLayout.SetConstraints(this._nameLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this._nameLabel.Location = new System.Drawing.Point(10, 23);
			this._nameLabel.Name = "_nameLabel";
			this._nameLabel.Size = new System.Drawing.Size(82, 13);
			this._nameLabel.TabIndex = 0;
			this._nameLabel.Text = "Name Contains:";
			this._bottomGridBagLayout.ContainerControl = this._bottomPanel;
			this._mainGridBagLayout.ContainerControl = this._mainPanel;
			// 
			// FindInTree
			// 
			this.AcceptButton = this._findNextBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this._cancelBtn;
			this.ClientSize = new System.Drawing.Size(322, 101);
			this.Controls.Add(this._mainPanel);
			this.Controls.Add(this._bottomPanel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;			
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FindInTree";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "FindInTree";
			this.Load += new System.EventHandler(this.FindInTree_Load);
			((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).EndInit();
			this._bottomPanel.ResumeLayout(false);
			this._mainPanel.ResumeLayout(false);
			this._mainPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._textToFindTxtbx)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bottomGridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		
		private void _textToFindTxtbx_TextBoxArea_TextChanged(object sender, System.EventArgs e)
		{
			this._findNextBtn.Enabled = this._textToFindTxtbx.TextBoxArea.Text != "";
		}


		private void _findNextBtn_Click(object sender, System.EventArgs e)
		{
		}


		private void _cancelBtn_Click(object sender, System.EventArgs e)
		{
			Close();
		}


		private void OnEndOfFind(bool endOfTree)
		{
			if (endOfTree == true)
			{
				EndOfFindDialog eod = new EndOfFindDialog();
				eod.BackColor = this.BackColor;
				eod.Font = this.Font;
				if (_resourceMgr != null) 
					eod.Localize(_resourceMgr);
				eod.ShowDialog(this.Parent);
			}
		}


		public DomainTree Tree
		{
			set { _tree = value; }
		}
				

		public void Localize(ResourceManager resourceMgr)
		{
			_resourceMgr = resourceMgr;

			_cancelBtn.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceMgr, Strings.FindInTree_cancelBtn);
			_findNextBtn.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceMgr, Strings.FindInTree_findNextBtn);
			_nameLabel.Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceMgr, Strings.FindInTree_nameLabel);
			Text = Caltavex.Utils.Resources.LocalizationUtils.GetString(resourceMgr, Strings.FindInTree);

			LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { _findNextBtn, _cancelBtn });
		}


		public void Reset()
		{
			_textToFindTxtbx.TextBoxArea.Text = "";
		}
		
		private void FindInTree_Load(object sender, System.EventArgs e)
		{
			ActiveControl = _textToFindTxtbx;
		}


		private abstract class Strings
		{
			public const string FindInTree_cancelBtn = "Common_Cancel";
			public const string FindInTree_findNextBtn = "FindInTree_findNextBtn";
			public const string FindInTree_nameLabel = "FindInTree_nameLabel";
			public const string FindInTree = "FindInTree";
		}
	}
}
