namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
	partial class EndUserMessageThumbnail
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutManager;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblDescription;
		private System.Windows.Forms.LinkLabel lnkEdit;
		private System.Windows.Forms.Label lblLinkSeperator;
		private System.Windows.Forms.LinkLabel lnkPreview;
		private System.Windows.Forms.PictureBox pictAction;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlMessage;
		private System.Windows.Forms.Label lblMessage;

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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.gridBagLayoutManager = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblDescription = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.pictAction = new System.Windows.Forms.PictureBox();
			this.lnkPreview = new System.Windows.Forms.LinkLabel();
			this.lblLinkSeperator = new System.Windows.Forms.Label();
			this.lnkEdit = new System.Windows.Forms.LinkLabel();
			this.pnlMessage = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.lblMessage = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictAction)).BeginInit();
			this.pnlMessage.SuspendLayout();
			this.SuspendLayout();
			// 
			// gridBagLayoutManager
			// 
			this.gridBagLayoutManager.ContainerControl = this;
			// 
			// lblDescription
			// 
			this.lblDescription.AutoEllipsis = true;
			this.gridBagLayoutManager.SetConstraints(this.lblDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Default, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
			this.lblDescription.Location = new System.Drawing.Point(52, 10);
			this.gridBagLayoutManager.SetMinimumSize(this.lblDescription, new System.Drawing.Size(319, 24));
			this.lblDescription.Name = "lblDescription";
			this.gridBagLayoutManager.SetPreferredSize(this.lblDescription, new System.Drawing.Size(319, 24));
			this.lblDescription.Size = new System.Drawing.Size(319, 24);
			this.lblDescription.TabIndex = 0;
			this.lblDescription.Text = "Description";
			// 
			// pictAction
			// 
			this.gridBagLayoutManager.SetConstraints(this.pictAction, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Default, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 0), 0, 0, false));
			this.pictAction.Location = new System.Drawing.Point(0, 6);
			this.pictAction.Name = "pictAction";
			this.pictAction.Size = new System.Drawing.Size(32, 32);
			this.pictAction.TabIndex = 1;
			this.pictAction.TabStop = false;
			// 
			// lnkPreview
			// 
			this.lnkPreview.AutoSize = true;
			this.gridBagLayoutManager.SetConstraints(this.lnkPreview, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(6, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
			this.lnkPreview.Location = new System.Drawing.Point(405, 20);
			this.lnkPreview.Name = "lnkPreview";
			this.lnkPreview.Size = new System.Drawing.Size(45, 13);
			this.lnkPreview.TabIndex = 2;
			this.lnkPreview.TabStop = true;
			this.lnkPreview.Text = "Preview";
			this.lnkPreview.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkPreview.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.EndUserMessageThumbnail_PreviewClicked);
			// 
			// lblLinkSeperator
			// 
			this.lblLinkSeperator.AutoSize = true;
			this.gridBagLayoutManager.SetConstraints(this.lblLinkSeperator, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
			this.lblLinkSeperator.Location = new System.Drawing.Point(396, 20);
			this.lblLinkSeperator.Name = "lblLinkSeperator";
			this.lblLinkSeperator.Size = new System.Drawing.Size(9, 13);
			this.lblLinkSeperator.TabIndex = 3;
			this.lblLinkSeperator.Text = "|";
			// 
			// lnkEdit
			// 
			this.lnkEdit.AutoSize = true;
			this.gridBagLayoutManager.SetConstraints(this.lnkEdit, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
			this.lnkEdit.Location = new System.Drawing.Point(371, 20);
			this.lnkEdit.Name = "lnkEdit";
			this.lnkEdit.Size = new System.Drawing.Size(25, 13);
			this.lnkEdit.TabIndex = 4;
			this.lnkEdit.TabStop = true;
			this.lnkEdit.Text = "Edit";
			this.lnkEdit.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lnkEdit.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.EndUserMessageThumbnail_EditClicked);
			// 
			// pnlMessage
			// 
			this.gridBagLayoutManager.SetConstraints(this.pnlMessage, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 7, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 20, 0), 0, 0, false));
			this.pnlMessage.Controls.Add(this.lblMessage);
			this.pnlMessage.Location = new System.Drawing.Point(0, 43);
			this.gridBagLayoutManager.SetMinimumSize(this.pnlMessage, new System.Drawing.Size(430, 18));
			this.pnlMessage.Name = "pnlMessage";
			this.pnlMessage.PreferredSize = new System.Drawing.Size(430, 18);
			this.gridBagLayoutManager.SetPreferredSize(this.pnlMessage, new System.Drawing.Size(430, 18));
			this.pnlMessage.Size = new System.Drawing.Size(430, 18);
			this.pnlMessage.TabIndex = 5;
			// 
			// lblMessage
			// 
			this.lblMessage.AutoEllipsis = true;
			this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblMessage.Location = new System.Drawing.Point(0, 0);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(430, 18);
			this.lblMessage.TabIndex = 0;
			this.lblMessage.Text = "Message something";
			// 
			// EndUserMessageThumbnail
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.pnlMessage);
			this.Controls.Add(this.lnkEdit);
			this.Controls.Add(this.lblLinkSeperator);
			this.Controls.Add(this.lnkPreview);
			this.Controls.Add(this.pictAction);
			this.Controls.Add(this.lblDescription);
			this.Name = "EndUserMessageThumbnail";
			this.Size = new System.Drawing.Size(450, 67);
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictAction)).EndInit();
			this.pnlMessage.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
