namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	partial class NameInputForm
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel1;
		private System.Windows.Forms.TextBox _txtOriginalName;
		private System.Windows.Forms.Label _lblOriginalName;
		private System.Windows.Forms.TextBox _txtNewName;
		private System.Windows.Forms.Label _lblNewName;
		private Caltavex.UI.Common.Controls.Basic.HelpButton _hlpPictureBox;


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NameInputForm));
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this._lblOriginalName = new System.Windows.Forms.Label();
			this._txtOriginalName = new System.Windows.Forms.TextBox();
			this._lblNewName = new System.Windows.Forms.Label();
			this._txtNewName = new System.Windows.Forms.TextBox();
			this._hlpPictureBox = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this._flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _btnOk
			// 
			this._btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.Location = new System.Drawing.Point(125, 111);
			this._btnOk.Name = "_btnOk";
			this._btnOk.Size = new System.Drawing.Size(75, 23);
			this._btnOk.TabIndex = 1;
			this._btnOk.Text = "&OK";
			this._btnOk.UseVisualStyleBackColor = true;
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Location = new System.Drawing.Point(206, 111);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(75, 23);
			this._btnCancel.TabIndex = 2;
			this._btnCancel.Text = "&Cancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			// 
			// _flowLayoutPanel1
			// 
			this._flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
			this._flowLayoutPanel1.Controls.Add(this._lblOriginalName);
			this._flowLayoutPanel1.Controls.Add(this._txtOriginalName);
			this._flowLayoutPanel1.Controls.Add(this._lblNewName);
			this._flowLayoutPanel1.Controls.Add(this._txtNewName);
			this._flowLayoutPanel1.Location = new System.Drawing.Point(9, 9);
			this._flowLayoutPanel1.Name = "_flowLayoutPanel1";
			this._flowLayoutPanel1.Size = new System.Drawing.Size(272, 89);
			this._flowLayoutPanel1.TabIndex = 0;
			this._flowLayoutPanel1.Resize += new System.EventHandler(this._flowLayoutPanel1_Resize);
			// 
			// _lblOriginalName
			// 
			this._lblOriginalName.AutoSize = true;
			this._lblOriginalName.Location = new System.Drawing.Point(3, 0);
			this._lblOriginalName.Name = "_lblOriginalName";
			this._lblOriginalName.Size = new System.Drawing.Size(74, 13);
			this._lblOriginalName.TabIndex = 2;
			this._lblOriginalName.Text = "Original name:";
			// 
			// _txtOriginalName
			// 
			this._txtOriginalName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._txtOriginalName.Location = new System.Drawing.Point(3, 16);
			this._txtOriginalName.Name = "_txtOriginalName";
			this._txtOriginalName.ReadOnly = true;
			this._txtOriginalName.Size = new System.Drawing.Size(269, 20);
			this._txtOriginalName.TabIndex = 3;
			// 
			// _lblNewName
			// 
			this._lblNewName.AutoSize = true;
			this._lblNewName.Location = new System.Drawing.Point(3, 42);
			this._lblNewName.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this._lblNewName.Name = "_lblNewName";
			this._lblNewName.Size = new System.Drawing.Size(61, 13);
			this._lblNewName.TabIndex = 0;
			this._lblNewName.Text = "New name:";
			// 
			// _txtNewName
			// 
			this._txtNewName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this._txtNewName.Location = new System.Drawing.Point(3, 58);
			this._txtNewName.Name = "_txtNewName";
			this._txtNewName.Size = new System.Drawing.Size(269, 20);
			this._txtNewName.TabIndex = 1;
			// 
			// _hlpPictureBox
			// 
			this._hlpPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._hlpPictureBox.Disable = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Disable")));
			this._hlpPictureBox.HelpTopic = "HelpTopics_General_Base";
			this._hlpPictureBox.Location = new System.Drawing.Point(12, 109);
			this._hlpPictureBox.MouseOver = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.MouseOver")));
			this._hlpPictureBox.Name = "_hlpPictureBox";
			this._hlpPictureBox.Normal = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Normal")));
			this._hlpPictureBox.Pressed = false;
			this._hlpPictureBox.Selected = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Selected")));
			this._hlpPictureBox.Size = new System.Drawing.Size(26, 26);
			this._hlpPictureBox.TabIndex = 3;
			this._hlpPictureBox.TabStop = false;
			// 
			// NameInputForm
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(293, 142);
			this.Controls.Add(this._hlpPictureBox);
			this.Controls.Add(this._flowLayoutPanel1);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.MaximumSize = new System.Drawing.Size(1024, 169);
			this.MinimumSize = new System.Drawing.Size(301, 169);
			this.Name = "NameInputForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "NameInputForm";
			this.Load += new System.EventHandler(this._NameInputForm_Load);
			this._flowLayoutPanel1.ResumeLayout(false);
			this._flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private abstract class Strings
		{
			public const string Cancel = "Common_Cancel";
			public const string OK = "Common_OK";
			public const string OriginalName = "NameInputForm_Original_Name";
			public const string NewName = "NameInputForm_New_Name";
		}
	}
}
