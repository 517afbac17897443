namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    partial class MessageOptions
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
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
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
            this.panelScrollable_ = new System.Windows.Forms.Panel();
            this.panelGridable_ = new System.Windows.Forms.Panel();
            this.picWeb_ = new System.Windows.Forms.PictureBox();
            this.picPhone_ = new System.Windows.Forms.PictureBox();
            this.picEmail_ = new System.Windows.Forms.PictureBox();
            this.picContactInfo_ = new System.Windows.Forms.PictureBox();
            this.textExplanation_ = new Xceed.Editors.WinTextBox();
            this.textEmail_ = new Xceed.Editors.WinTextBox();
            this.textPhone_ = new Xceed.Editors.WinTextBox();
            this.textWeb_ = new Xceed.Editors.WinTextBox();
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblWeb_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.lblPhone_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.lblEmail_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.lblExplanation_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.cbxDescription_ = new Caltavex.UI.Common.Controls.XP.XpCheckBox();
            this.lblTitle_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.panelScrollable_.SuspendLayout();
            this.panelGridable_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWeb_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPhone_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEmail_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picContactInfo_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textExplanation_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEmail_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textPhone_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textWeb_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            this.SuspendLayout();
            // 
            // panelScrollable_
            // 
            this.panelScrollable_.AutoScroll = true;
            this.panelScrollable_.Controls.Add(this.panelGridable_);
            this.panelScrollable_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelScrollable_.Location = new System.Drawing.Point(0, 0);
            this.panelScrollable_.Name = "panelScrollable_";
            this.panelScrollable_.Size = new System.Drawing.Size(706, 555);
            this.panelScrollable_.TabIndex = 0;
            // 
            // panelGridable_
            // 
            this.panelGridable_.Controls.Add(this.picWeb_);
            this.panelGridable_.Controls.Add(this.picPhone_);
            this.panelGridable_.Controls.Add(this.picEmail_);
            this.panelGridable_.Controls.Add(this.lblWeb_);
            this.panelGridable_.Controls.Add(this.lblPhone_);
            this.panelGridable_.Controls.Add(this.lblEmail_);
            this.panelGridable_.Controls.Add(this.lblExplanation_);
            this.panelGridable_.Controls.Add(this.cbxDescription_);
            this.panelGridable_.Controls.Add(this.lblTitle_);
            this.panelGridable_.Controls.Add(this.picContactInfo_);
            this.panelGridable_.Controls.Add(this.textExplanation_);
            this.panelGridable_.Controls.Add(this.textEmail_);
            this.panelGridable_.Controls.Add(this.textPhone_);
            this.panelGridable_.Controls.Add(this.textWeb_);
            this.panelGridable_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGridable_.Location = new System.Drawing.Point(0, 0);
            this.panelGridable_.Name = "panelGridable_";
            this.panelGridable_.Size = new System.Drawing.Size(706, 555);
            this.panelGridable_.TabIndex = 0;
            // 
            // picWeb_
            // 
            this.gblMain_.SetConstraints(this.picWeb_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.picWeb_.Location = new System.Drawing.Point(67, 166);
            this.picWeb_.Name = "picWeb_";
            this.picWeb_.Size = new System.Drawing.Size(16, 16);
            this.picWeb_.TabIndex = 10;
            this.picWeb_.TabStop = false;
            // 
            // picPhone_
            // 
            this.gblMain_.SetConstraints(this.picPhone_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.picPhone_.Location = new System.Drawing.Point(67, 138);
            this.picPhone_.Name = "picPhone_";
            this.picPhone_.Size = new System.Drawing.Size(16, 16);
            this.picPhone_.TabIndex = 9;
            this.picPhone_.TabStop = false;
            // 
            // picEmail_
            // 
            this.gblMain_.SetConstraints(this.picEmail_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.picEmail_.Location = new System.Drawing.Point(67, 108);
            this.picEmail_.Name = "picEmail_";
            this.picEmail_.Size = new System.Drawing.Size(16, 16);
            this.picEmail_.TabIndex = 8;
            this.picEmail_.TabStop = false;
            // 
            // picContactInfo_
            // 
            this.gblMain_.SetConstraints(this.picContactInfo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.picContactInfo_.Location = new System.Drawing.Point(59, 0);
            this.picContactInfo_.Name = "picContactInfo_";
            this.picContactInfo_.Size = new System.Drawing.Size(32, 32);
            this.picContactInfo_.TabIndex = 0;
            this.picContactInfo_.TabStop = false;
            // 
            // textExplanation_
            // 
            this.gblMain_.SetConstraints(this.textExplanation_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 5), 0, 0, false));
            this.textExplanation_.Controls.Add(this.textExplanation_.TextBoxArea);
            this.textExplanation_.DropDownButton = null;
            this.textExplanation_.Location = new System.Drawing.Point(294, 76);
            this.textExplanation_.Name = "textExplanation_";
            this.textExplanation_.TabIndex = 0;
            // 
            // textEmail_
            // 
            this.gblMain_.SetConstraints(this.textEmail_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.textEmail_.Controls.Add(this.textEmail_.TextBoxArea);
            this.textEmail_.DropDownButton = null;
            this.textEmail_.Location = new System.Drawing.Point(294, 106);
            this.textEmail_.Name = "textEmail_";
            this.textEmail_.TabIndex = 0;
            // 
            // textPhone_
            // 
            this.gblMain_.SetConstraints(this.textPhone_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.textPhone_.Controls.Add(this.textPhone_.TextBoxArea);
            this.textPhone_.DropDownButton = null;
            this.textPhone_.Location = new System.Drawing.Point(294, 136);
            this.textPhone_.Name = "textPhone_";
            this.textPhone_.TabIndex = 0;
            // 
            // textWeb_
            // 
            this.gblMain_.SetConstraints(this.textWeb_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 5, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.textWeb_.Controls.Add(this.textWeb_.TextBoxArea);
            this.textWeb_.DropDownButton = null;
            this.textWeb_.Location = new System.Drawing.Point(294, 166);
            this.textWeb_.Name = "textWeb_";
            this.textWeb_.TabIndex = 0;
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this.panelGridable_;
            // 
            // lblWeb_
            // 
            this.gblMain_.SetConstraints(this.lblWeb_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.lblWeb_.Location = new System.Drawing.Point(150, 166);
            this.lblWeb_.Name = "lblWeb_";
            this.lblWeb_.Size = new System.Drawing.Size(144, 14);
            this.lblWeb_.TabIndex = 6;
            // 
            // lblPhone_
            // 
            this.gblMain_.SetConstraints(this.lblPhone_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.lblPhone_.Location = new System.Drawing.Point(150, 139);
            this.lblPhone_.Name = "lblPhone_";
            this.lblPhone_.Size = new System.Drawing.Size(144, 14);
            this.lblPhone_.TabIndex = 5;
            // 
            // lblEmail_
            // 
            this.gblMain_.SetConstraints(this.lblEmail_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.lblEmail_.Location = new System.Drawing.Point(150, 109);
            this.lblEmail_.Name = "lblEmail_";
            this.lblEmail_.Size = new System.Drawing.Size(144, 14);
            this.lblEmail_.TabIndex = 4;
            // 
            // lblExplanation_
            // 
            this.gblMain_.SetConstraints(this.lblExplanation_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 5), 0, 0, false));
            this.lblExplanation_.Location = new System.Drawing.Point(0, 76);
            this.lblExplanation_.Name = "lblExplanation_";
            this.lblExplanation_.Size = new System.Drawing.Size(144, 14);
            this.lblExplanation_.TabIndex = 3;
            // 
            // cbxDescription_
            // 
            this.cbxDescription_.Checked = true;
            this.cbxDescription_.CheckState = System.Windows.Forms.CheckState.Checked;
            this.gblMain_.SetConstraints(this.cbxDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 0, 10), 0, 0, false));
            this.cbxDescription_.Location = new System.Drawing.Point(10, 42);
            this.gblMain_.SetMinimumSize(this.cbxDescription_, new System.Drawing.Size(706, 14));
            this.cbxDescription_.Name = "cbxDescription_";
            this.gblMain_.SetPreferredSize(this.cbxDescription_, new System.Drawing.Size(706, 14));
            this.cbxDescription_.Size = new System.Drawing.Size(696, 14);
            this.cbxDescription_.TabIndex = 2;
            this.cbxDescription_.Text = "Show custom info";
            this.cbxDescription_.CheckedChanged += new System.EventHandler(this.cbxDescription__CheckedChanged);
            // 
            // lblTitle_
            // 
            this.lblTitle_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblTitle_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblTitle_.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblTitle_.Location = new System.Drawing.Point(150, 4);
            this.lblTitle_.Name = "lblTitle_";
            this.lblTitle_.Size = new System.Drawing.Size(50, 24);
            this.lblTitle_.TabIndex = 1;
            this.lblTitle_.Text = "Title";
            // 
            // MessageOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelScrollable_);
            this.Name = "MessageOptions";
            this.Size = new System.Drawing.Size(706, 555);
            this.panelScrollable_.ResumeLayout(false);
            this.panelGridable_.ResumeLayout(false);
            this.panelGridable_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picWeb_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPhone_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picEmail_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picContactInfo_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textExplanation_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEmail_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textPhone_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textWeb_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelScrollable_;
        private System.Windows.Forms.Panel panelGridable_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
        private System.Windows.Forms.PictureBox picContactInfo_;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblTitle_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblPhone_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblEmail_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblExplanation_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblWeb_;
        private Xceed.Editors.WinTextBox textExplanation_;
        private Xceed.Editors.WinTextBox textEmail_;
        private Xceed.Editors.WinTextBox textPhone_;
        private Xceed.Editors.WinTextBox textWeb_;
        private System.Windows.Forms.PictureBox picPhone_;
        private System.Windows.Forms.PictureBox picEmail_;
        private System.Windows.Forms.PictureBox picWeb_;
        private Caltavex.UI.Common.Controls.XP.XpCheckBox cbxDescription_;
    }
}
