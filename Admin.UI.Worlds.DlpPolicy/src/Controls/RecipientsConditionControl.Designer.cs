namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls {
	partial class RecipientsConditionControl {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		Caltavex.UI.Common.Controls.Layout.LayoutGroupBox groupBox_;
		private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox mainCheckBox_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel totalSign_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel totalLabel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox totalUpDownBox_;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox ccUpDownBox_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel ccSign_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel ccLabel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel toLabel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel toSign_;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox bccUpDownBox_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel bccSign_;
		private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox toUpDownBox_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel bccLabel_;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecipientsConditionControl));
			this.groupBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.totalSign_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.toLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.totalLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.mainCheckBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
			this.ccLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.toSign_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.ccSign_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.bccSign_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.ccUpDownBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
			this.toUpDownBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
			this.bccLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.bccUpDownBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
			this.totalUpDownBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
			this.groupBox_.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox_
			// 
			this.groupBox_.Controls.Add(this.tableLayoutPanel1);
			this.groupBox_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox_.Location = new System.Drawing.Point(0, 0);
			this.groupBox_.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.groupBox_.Name = "groupBox_";
			this.groupBox_.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.groupBox_.PreferredSize = new System.Drawing.Size(352, 115);
			this.groupBox_.Size = new System.Drawing.Size(352, 115);
			this.groupBox_.TabIndex = 0;
			this.groupBox_.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 7;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.totalSign_, 4, 2);
			this.tableLayoutPanel1.Controls.Add(this.toLabel_, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.totalLabel_, 3, 2);
			this.tableLayoutPanel1.Controls.Add(this.mainCheckBox_, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.ccLabel_, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.toSign_, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.ccSign_, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.bccSign_, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this.ccUpDownBox_, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this.toUpDownBox_, 2, 1);
			this.tableLayoutPanel1.Controls.Add(this.bccLabel_, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.bccUpDownBox_, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this.totalUpDownBox_, 5, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 13);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(346, 99);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// totalSign_
			// 
			this.totalSign_.AutoSize = true;
			this.totalSign_.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F);
			this.totalSign_.Image = ((System.Drawing.Image)(resources.GetObject("totalSign_.Image")));
			this.totalSign_.Location = new System.Drawing.Point(286, 50);
			this.totalSign_.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
			this.totalSign_.Name = "totalSign_";
			this.totalSign_.Size = new System.Drawing.Size(16, 18);
			this.totalSign_.TabIndex = 10;
			this.totalSign_.Text = "  ";
			// 
			// toLabel_
			// 
			this.toLabel_.AutoSize = true;
			this.toLabel_.Location = new System.Drawing.Point(25, 25);
			this.toLabel_.Margin = new System.Windows.Forms.Padding(25, 5, 3, 3);
			this.toLabel_.Name = "toLabel_";
			this.toLabel_.Size = new System.Drawing.Size(29, 13);
			this.toLabel_.TabIndex = 1;
			this.toLabel_.Text = "To...";
			this.toLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// totalLabel_
			// 
			this.totalLabel_.AutoSize = true;
			this.totalLabel_.Location = new System.Drawing.Point(151, 51);
			this.totalLabel_.Margin = new System.Windows.Forms.Padding(25, 5, 3, 3);
			this.totalLabel_.Name = "totalLabel_";
			this.totalLabel_.Size = new System.Drawing.Size(129, 13);
			this.totalLabel_.TabIndex = 9;
			this.totalLabel_.Text = "Total number of recipients";
			this.totalLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// mainCheckBox_
			// 
			this.mainCheckBox_.Checked = false;
			this.mainCheckBox_.CheckState = System.Windows.Forms.CheckState.Unchecked;
			this.tableLayoutPanel1.SetColumnSpan(this.mainCheckBox_, 6);
			this.mainCheckBox_.Dock = System.Windows.Forms.DockStyle.Top;
			this.mainCheckBox_.HGap = 6;
			this.mainCheckBox_.Location = new System.Drawing.Point(3, 0);
			this.mainCheckBox_.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this.mainCheckBox_.Name = "mainCheckBox_";
			this.mainCheckBox_.PreferredSize = new System.Drawing.Size(340, 17);
			this.mainCheckBox_.Size = new System.Drawing.Size(340, 17);
			this.mainCheckBox_.TabIndex = 0;
			this.mainCheckBox_.Text = "Recipients Settings";
			this.mainCheckBox_.CheckedChanged += new System.EventHandler(this.mainCheckBox__CheckedChanged);
			// 
			// ccLabel_
			// 
			this.ccLabel_.AutoSize = true;
			this.ccLabel_.Location = new System.Drawing.Point(25, 51);
			this.ccLabel_.Margin = new System.Windows.Forms.Padding(25, 5, 3, 3);
			this.ccLabel_.Name = "ccLabel_";
			this.ccLabel_.Size = new System.Drawing.Size(29, 13);
			this.ccLabel_.TabIndex = 4;
			this.ccLabel_.Text = "Cc...";
			this.ccLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toSign_
			// 
			this.toSign_.AutoSize = true;
			this.toSign_.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.toSign_.Image = ((System.Drawing.Image)(resources.GetObject("toSign_.Image")));
			this.toSign_.Location = new System.Drawing.Point(66, 24);
			this.toSign_.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
			this.toSign_.Name = "toSign_";
			this.toSign_.Size = new System.Drawing.Size(16, 18);
			this.toSign_.TabIndex = 2;
			this.toSign_.Text = "  ";
			this.toSign_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ccSign_
			// 
			this.ccSign_.AutoSize = true;
			this.ccSign_.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.ccSign_.Image = ((System.Drawing.Image)(resources.GetObject("ccSign_.Image")));
			this.ccSign_.Location = new System.Drawing.Point(66, 50);
			this.ccSign_.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
			this.ccSign_.Name = "ccSign_";
			this.ccSign_.Size = new System.Drawing.Size(16, 18);
			this.ccSign_.TabIndex = 5;
			this.ccSign_.Text = "  ";
			this.ccSign_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// bccSign_
			// 
			this.bccSign_.AutoSize = true;
			this.bccSign_.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.bccSign_.Image = ((System.Drawing.Image)(resources.GetObject("bccSign_.Image")));
			this.bccSign_.Location = new System.Drawing.Point(66, 76);
			this.bccSign_.Margin = new System.Windows.Forms.Padding(3, 4, 3, 3);
			this.bccSign_.Name = "bccSign_";
			this.bccSign_.Size = new System.Drawing.Size(13, 15);
			this.bccSign_.TabIndex = 7;
			this.bccSign_.Text = "  ";
			this.bccSign_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// ccUpDownBox_
			// 
			this.ccUpDownBox_.BackColor = System.Drawing.Color.White;
			this.ccUpDownBox_.EnableUnlimited = false;
			this.ccUpDownBox_.Location = new System.Drawing.Point(88, 49);
			this.ccUpDownBox_.Max = ((long)(9999999));
			this.ccUpDownBox_.Min = ((long)(0));
			this.ccUpDownBox_.Name = "ccUpDownBox_";
			this.ccUpDownBox_.Size = new System.Drawing.Size(35, 20);
			this.ccUpDownBox_.TabIndex = 6;
			this.ccUpDownBox_.UnlimitedText = "unlimited";
			this.ccUpDownBox_.Value = ((long)(0));
			// 
			// toUpDownBox_
			// 
			this.toUpDownBox_.BackColor = System.Drawing.Color.White;
			this.toUpDownBox_.EnableUnlimited = false;
			this.toUpDownBox_.Location = new System.Drawing.Point(88, 23);
			this.toUpDownBox_.Max = ((long)(9999999));
			this.toUpDownBox_.Min = ((long)(0));
			this.toUpDownBox_.Name = "toUpDownBox_";
			this.toUpDownBox_.Size = new System.Drawing.Size(35, 20);
			this.toUpDownBox_.TabIndex = 3;
			this.toUpDownBox_.UnlimitedText = "unlimited";
			this.toUpDownBox_.Value = ((long)(0));
			// 
			// bccLabel_
			// 
			this.bccLabel_.AutoSize = true;
			this.bccLabel_.Location = new System.Drawing.Point(25, 77);
			this.bccLabel_.Margin = new System.Windows.Forms.Padding(25, 5, 3, 3);
			this.bccLabel_.Name = "bccLabel_";
			this.bccLabel_.Size = new System.Drawing.Size(35, 13);
			this.bccLabel_.TabIndex = 18;
			this.bccLabel_.Text = "Bcc...";
			this.bccLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// bccUpDownBox_
			// 
			this.bccUpDownBox_.BackColor = System.Drawing.Color.White;
			this.bccUpDownBox_.EnableUnlimited = false;
			this.bccUpDownBox_.Location = new System.Drawing.Point(88, 75);
			this.bccUpDownBox_.Max = ((long)(9999999));
			this.bccUpDownBox_.Min = ((long)(0));
			this.bccUpDownBox_.Name = "bccUpDownBox_";
			this.bccUpDownBox_.Size = new System.Drawing.Size(35, 20);
			this.bccUpDownBox_.TabIndex = 8;
			this.bccUpDownBox_.UnlimitedText = "unlimited";
			this.bccUpDownBox_.Value = ((long)(0));
			// 
			// totalUpDownBox_
			// 
			this.totalUpDownBox_.BackColor = System.Drawing.Color.White;
			this.totalUpDownBox_.EnableUnlimited = false;
			this.totalUpDownBox_.Location = new System.Drawing.Point(308, 49);
			this.totalUpDownBox_.Max = ((long)(9999999));
			this.totalUpDownBox_.Min = ((long)(0));
			this.totalUpDownBox_.Name = "totalUpDownBox_";
			this.totalUpDownBox_.Size = new System.Drawing.Size(35, 20);
			this.totalUpDownBox_.TabIndex = 11;
			this.totalUpDownBox_.UnlimitedText = "unlimited";
			this.totalUpDownBox_.Value = ((long)(0));
			// 
			// RecipientsConditionControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.groupBox_);
			this.MinimumSize = new System.Drawing.Size(352, 118);
			this.Name = "RecipientsConditionControl";
			this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
			this.Size = new System.Drawing.Size(352, 118);
			this.groupBox_.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

	}
}
