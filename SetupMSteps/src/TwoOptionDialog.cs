/*
 * Shows a modal dialog with an icon, a description, a question and two radio options, plus OK and
 * Cancel buttons. Callers set the texts through write-only properties and read FirstOption after
 * the dialog closes. OK returns DialogResult.OK, while Cancel or Escape returns
 * DialogResult.Cancel. A BorderLayout docks the button panel at the bottom and fills the rest with
 * the main panel, and two GridBagLayouts place the controls inside each panel.
 */
using System.Drawing;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex 
{
	/// <summary>
	/// Dialog that lets the user choose one of two options.
	/// </summary>
	public class TwoOptionDialog : System.Windows.Forms.Form
	{
		#region Controls
		private Syncfusion.Windows.Forms.Tools.BorderLayout mainBorderLayout_;
		private System.Windows.Forms.Panel btnPanel_;
		private System.Windows.Forms.Panel mainPanel_;
		private System.Windows.Forms.PictureBox pictureBox1;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout btnPanelGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton okBtn_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancelBtn_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout mainPanelGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel descriptionLbl_;
		/// <summary>
		/// This zero-size placeholder sits in grid column 2 with horizontal weight 1, so it takes
		/// the spare width and keeps the content to its left.
		/// </summary>
		private System.Windows.Forms.Panel hPH_;
		/// <summary>
		/// This empty spacer sits in grid row 4 with vertical weight 1 and absorbs extra height
		/// below the second radio button.
		/// </summary>
		private System.Windows.Forms.Panel panel1;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel questionLbl_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton option1RadioBtn_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton option2RadioBtn_;
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor
		/// </summary>
		public TwoOptionDialog()   
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the resource used by this instance of TwoOptionDialog
		/// </summary>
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TwoOptionDialog));
            this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.btnPanel_ = new System.Windows.Forms.Panel();
            this.okBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.cancelBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.mainPanel_ = new System.Windows.Forms.Panel();
            this.option1RadioBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.questionLbl_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.hPH_ = new System.Windows.Forms.Panel();
            this.descriptionLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.option2RadioBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.btnPanelGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.mainPanelGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
            this.btnPanel_.SuspendLayout();
            this.mainPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPanelGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainPanelGridBagLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainBorderLayout_
            // 
            this.mainBorderLayout_.BottomMargin = 10;
            this.mainBorderLayout_.ContainerControl = this;
            this.mainBorderLayout_.HGap = 0;
            this.mainBorderLayout_.HorzFarMargin = 10;
            this.mainBorderLayout_.HorzNearMargin = 10;
            this.mainBorderLayout_.TopMargin = 10;
            this.mainBorderLayout_.VGap = 0;
            // 
            // btnPanel_
            // 
            this.btnPanel_.Controls.Add(this.okBtn_);
            this.btnPanel_.Controls.Add(this.cancelBtn_);
            this.btnPanel_.Location = new System.Drawing.Point(10, 125);
            this.btnPanel_.Name = "_btnPanel";
            this.mainBorderLayout_.SetPosition(this.btnPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this.mainBorderLayout_.SetPreferredSize(this.btnPanel_, new System.Drawing.Size(440, 32));
            this.btnPanel_.Size = new System.Drawing.Size(390, 32);
            this.btnPanel_.TabIndex = 1;
            // 
            // okBtn_
            // 
            this.okBtn_.AutoSize = true;
            this.btnPanelGridBagLayout_.SetConstraints(this.okBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.okBtn_.HGap = 15;
            this.okBtn_.Location = new System.Drawing.Point(105, 4);
            this.okBtn_.Name = "_okBtn";
            this.okBtn_.Size = new System.Drawing.Size(72, 23);
            this.okBtn_.TabIndex = 0;
            this.okBtn_.Text = "_okBtn";
            this.okBtn_.UIStyle = Xceed.UI.UIStyle.Professional;
            this.okBtn_.Click += new System.EventHandler(this.okBtn_Click_);
            // 
            // cancelBtn_
            // 
            this.cancelBtn_.AutoSize = true;
            this.btnPanelGridBagLayout_.SetConstraints(this.cancelBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
            this.cancelBtn_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn_.HGap = 15;
            this.cancelBtn_.Location = new System.Drawing.Point(187, 4);
            this.cancelBtn_.Name = "_cancelBtn";
            this.cancelBtn_.Size = new System.Drawing.Size(93, 23);
            this.cancelBtn_.TabIndex = 1;
            this.cancelBtn_.Text = "_cancelBtn";
            this.cancelBtn_.UIStyle = Xceed.UI.UIStyle.Professional;
            // 
            // mainPanel_
            // 
            this.mainPanel_.Controls.Add(this.option1RadioBtn_);
            this.mainPanel_.Controls.Add(this.questionLbl_);
            this.mainPanel_.Controls.Add(this.panel1);
            this.mainPanel_.Controls.Add(this.hPH_);
            this.mainPanel_.Controls.Add(this.descriptionLbl_);
            this.mainPanel_.Controls.Add(this.pictureBox1);
            this.mainPanel_.Controls.Add(this.option2RadioBtn_);
            this.mainPanel_.Location = new System.Drawing.Point(10, 10);
            this.mainPanel_.Name = "_mainPanel";
            this.mainBorderLayout_.SetPosition(this.mainPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Fill);
            this.mainBorderLayout_.SetPreferredSize(this.mainPanel_, new System.Drawing.Size(440, 40));
            this.mainPanel_.Size = new System.Drawing.Size(390, 115);
            this.mainPanel_.TabIndex = 0;
            // 
            // option1RadioBtn_
            // 
            this.option1RadioBtn_.AutoSize = true;
            this.option1RadioBtn_.Checked = true;
            this.mainPanelGridBagLayout_.SetConstraints(this.option1RadioBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.option1RadioBtn_.Location = new System.Drawing.Point(67, 53);
            this.mainPanelGridBagLayout_.SetMinimumSize(this.option1RadioBtn_, new System.Drawing.Size(127, 25));
            this.option1RadioBtn_.Name = "_option1RadioBtn";
            this.option1RadioBtn_.Size = new System.Drawing.Size(127, 25);
            this.option1RadioBtn_.TabIndex = 0;
            this.option1RadioBtn_.TabStop = true;
            this.option1RadioBtn_.Text = "_option1RadioBtn";
            // 
            // questionLbl_
            // 
            this.questionLbl_.AutoSize = true;
            this.mainPanelGridBagLayout_.SetConstraints(this.questionLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 3, 0, 5), 0, 0, false));
            this.questionLbl_.Location = new System.Drawing.Point(47, 35);
            this.questionLbl_.Name = "_questionLbl";
            this.questionLbl_.Size = new System.Drawing.Size(67, 13);
            this.questionLbl_.TabIndex = 4;
            this.questionLbl_.Text = "_questionLbl";
            // 
            // panel1
            // 
            this.mainPanelGridBagLayout_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(203, 105);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(24, 8);
            this.panel1.TabIndex = 3;
            // 
            // hPH_
            // 
            this.mainPanelGridBagLayout_.SetConstraints(this.hPH_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.hPH_.Location = new System.Drawing.Point(0, 0);
            this.hPH_.Name = "_hPH";
            this.hPH_.Size = new System.Drawing.Size(0, 0);
            this.hPH_.TabIndex = 2;
            // 
            // descriptionLbl_
            // 
            this.descriptionLbl_.BackColor = System.Drawing.SystemColors.Control;
            this.descriptionLbl_.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mainPanelGridBagLayout_.SetConstraints(this.descriptionLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.descriptionLbl_.Cursor = System.Windows.Forms.Cursors.Default;
            this.descriptionLbl_.Location = new System.Drawing.Point(47, 9);
            this.mainPanelGridBagLayout_.SetMinimumSize(this.descriptionLbl_, new System.Drawing.Size(337, 14));
            this.descriptionLbl_.Name = "_descriptionLbl";
            this.mainPanelGridBagLayout_.SetPreferredSize(this.descriptionLbl_, new System.Drawing.Size(337, 14));
            this.descriptionLbl_.Size = new System.Drawing.Size(337, 14);
            this.descriptionLbl_.TabIndex = 1;
            this.descriptionLbl_.TabStop = false;
            this.descriptionLbl_.Text = "_descriptionLbl";
            // 
            // pictureBox1
            // 
            this.mainPanelGridBagLayout_.SetConstraints(this.pictureBox1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 15, 0), 0, 0, false));
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // option2RadioBtn_
            // 
            this.option2RadioBtn_.AutoSize = true;
            this.mainPanelGridBagLayout_.SetConstraints(this.option2RadioBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.option2RadioBtn_.Location = new System.Drawing.Point(67, 78);
            this.mainPanelGridBagLayout_.SetMinimumSize(this.option2RadioBtn_, new System.Drawing.Size(127, 25));
            this.option2RadioBtn_.Name = "_option2RadioBtn";
            this.option2RadioBtn_.Size = new System.Drawing.Size(127, 25);
            this.option2RadioBtn_.TabIndex = 1;
            this.option2RadioBtn_.TabStop = true;
            this.option2RadioBtn_.Text = "_option2RadioBtn";
            // 
            // btnPanelGridBagLayout_
            // 
            this.btnPanelGridBagLayout_.ContainerControl = this.btnPanel_;
            // 
            // mainPanelGridBagLayout_
            // 
            this.mainPanelGridBagLayout_.ContainerControl = this.mainPanel_;
            // 
            // TwoOptionDialog
            // 
            this.AcceptButton = this.okBtn_;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.cancelBtn_;
            this.ClientSize = new System.Drawing.Size(410, 167);
            this.Controls.Add(this.btnPanel_);
            this.Controls.Add(this.mainPanel_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TwoOptionDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dynamic Title";
            this.Load += new System.EventHandler(this.TwoOptionDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
            this.btnPanel_.ResumeLayout(false);
            this.mainPanel_.ResumeLayout(false);
            this.mainPanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnPanelGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainPanelGridBagLayout_)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        private void TwoOptionDialog_Load(object sender, System.EventArgs e)
        {
            // Load runs when the form is shown, so both buttons get the width of the wider caption
            // set before showing.
            LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[]{this.okBtn_, this.cancelBtn_});
        }

        private void okBtn_Click_(object sender, System.EventArgs e)
        {
            // The designer gives OK no DialogResult, unlike Cancel, so it is set here before
            // closing.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        public string Description
        {
            set
            {
                descriptionLbl_.Text = value;
            }
        }

        public string Title
        {
            set
            {
                this.Text = value;
            }
        }

        public string Question
        {
            set
            {
                questionLbl_.Text = value;
            }
        }

        public string FirstOptionText
        {
            set
            {
                option1RadioBtn_.Text = value;
            }
        }

        public string SecondOptionText
        {
            set
            {
                option2RadioBtn_.Text = value;
            }
        }

        public string OKString
        {
            set
            {
                okBtn_.Text = value;
            }
        }

        public string CancelString
        {
            set
            {
                cancelBtn_.Text = value;
            }
        }

        /// <summary>
        /// This is the only readable property. It is true by default, because option1 starts
        /// checked.
        /// </summary>
        public bool FirstOption
        {
            get
            {
                return option1RadioBtn_.Checked;
            }

            set
            {
                option1RadioBtn_.Checked = value;
                // The second button is set to the opposite explicitly, so a false value checks
                // option 2 instead of leaving neither button checked.
                option2RadioBtn_.Checked = !option1RadioBtn_.Checked;
            }
        }

	}
}
