namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    partial class ChannelSettingsForm
    {
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblTitle_;
        private Qios.DevSuite.Components.QTabControl tabControl_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton helpButton_;
        private System.Windows.Forms.Panel pnlPush;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOK_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel_;
        private System.Windows.Forms.PictureBox picTitle_;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChannelSettingsForm));
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.tabControl_ = new Qios.DevSuite.Components.QTabControl();
            this.lblTitle_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnOK_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.pnlPush = new System.Windows.Forms.Panel();
            this.picTitle_ = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTitle_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            // 
            // tabControl_
            // 
            this.tabControl_.Appearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.Solid;
            this.tabControl_.Appearance.ShowBorderBottom = false;
            this.tabControl_.Appearance.ShowBorderLeft = false;
            this.tabControl_.Appearance.ShowBorderRight = false;
            this.tabControl_.Appearance.ShowBorders = false;
            this.tabControl_.Appearance.ShowBorderTop = false;
            this.tabControl_.ColorScheme.CurrentTheme = "LunaBlue";
            this.tabControl_.ColorScheme.InheritCurrentThemeFromGlobal = false;
            this.tabControl_.ColorScheme.TabButtonActiveBackground1.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.tabControl_.ColorScheme.TabButtonActiveBackground2.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.tabControl_.ColorScheme.TabButtonActiveBorder.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(157)))), ((int)(((byte)(169))))), false);
            this.tabControl_.ColorScheme.TabButtonHotBackground1.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.tabControl_.ColorScheme.TabButtonHotBackground2.SetColor("LunaBlue", System.Drawing.Color.White, false);
            this.tabControl_.ColorScheme.TabControlBackground1.SetColor("LunaBlue", System.Drawing.Color.Transparent, false);
            this.tabControl_.ColorScheme.TabControlBackground2.SetColor("LunaBlue", System.Drawing.Color.Transparent, false);
            this.tabControl_.ColorScheme.TabStripBorder.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(157)))), ((int)(((byte)(169))))), false);
            this.gblMain_.SetConstraints(this.tabControl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 4, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 3), 0, 0, false));
            this.tabControl_.Location = new System.Drawing.Point(5, 52);
            this.gblMain_.SetMinimumSize(this.tabControl_, new System.Drawing.Size(732, 398));
            this.tabControl_.Name = "tabControl_";
            this.tabControl_.PersistGuid = new System.Guid("50a4fb3a-2646-4b99-aab8-ee2844a0d82b");
            this.gblMain_.SetPreferredSize(this.tabControl_, new System.Drawing.Size(732, 398));
            this.tabControl_.Size = new System.Drawing.Size(624, 306);
            this.tabControl_.TabIndex = 0;
            this.tabControl_.TabStripBottomConfiguration.ButtonConfiguration.Appearance.BorderWidth = 0;
            this.tabControl_.TabStripLeftConfiguration.NavigationButtonHotAppearance.BorderWidth = 0;
            this.tabControl_.TabStripTopConfiguration.Appearance.Shape = new Qios.DevSuite.Components.QShape(Qios.DevSuite.Components.QBaseShapeType.SquareTab);
            this.tabControl_.TabStripTopConfiguration.NavigationAreaAppearance.BorderWidth = 0;
            this.tabControl_.TabStripTopConfiguration.NavigationButtonHotAppearance.BorderWidth = 0;
            this.tabControl_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorderBottom = false;
            this.tabControl_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorderLeft = false;
            this.tabControl_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorderRight = false;
            this.tabControl_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorders = false;
            this.tabControl_.TabStripTopConfiguration.NavigationButtonHotAppearance.ShowBorderTop = false;
            this.tabControl_.Text = "qTabControl1";
            // 
            // lblTitle_
            // 
            this.lblTitle_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblTitle_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 3, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 0, 5), 0, 0, false));
            this.lblTitle_.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblTitle_.Location = new System.Drawing.Point(57, 18);
            this.gblMain_.SetMinimumSize(this.lblTitle_, new System.Drawing.Size(55, 16));
            this.lblTitle_.Name = "lblTitle_";
            this.gblMain_.SetPreferredSize(this.lblTitle_, new System.Drawing.Size(55, 16));
            this.lblTitle_.Size = new System.Drawing.Size(55, 16);
            this.lblTitle_.TabIndex = 1;
            this.lblTitle_.Text = "lblTitle_";
            // 
            // helpButton_
            // 
            this.gblMain_.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 0, 5), 0, 0, false));
            this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("helpButton_.Disable")));
            this.helpButton_.HelpTopic = "HelpTopics_General_Base";
            this.helpButton_.Location = new System.Drawing.Point(5, 366);
            this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("helpButton_.MouseOver")));
            this.helpButton_.Name = "helpButton_";
            this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("helpButton_.Normal")));
            this.helpButton_.Pressed = false;
            this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("helpButton_.Selected")));
            this.helpButton_.Size = new System.Drawing.Size(26, 26);
            this.helpButton_.TabIndex = 2;
            // 
            // btnCancel_
            // 
            this.btnCancel_.AutoSize = true;
            this.gblMain_.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 5, 5), 0, 0, false));
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new System.Drawing.Point(557, 367);
            this.btnCancel_.Name = "btnCancel_";
            this.btnCancel_.Size = new System.Drawing.Size(72, 23);
            this.btnCancel_.TabIndex = 0;
            this.btnCancel_.Text = "Cancel";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // btnOK_
            // 
            this.btnOK_.AutoSize = true;
            this.gblMain_.SetConstraints(this.btnOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 5, 5), 0, 0, false));
            this.btnOK_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK_.HGap = 15;
            this.btnOK_.Location = new System.Drawing.Point(496, 367);
            this.btnOK_.Name = "btnOK_";
            this.btnOK_.Size = new System.Drawing.Size(51, 23);
            this.btnOK_.TabIndex = 3;
            this.btnOK_.Text = "OK";
            this.btnOK_.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // pnlPush
            // 
            this.gblMain_.SetConstraints(this.pnlPush, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPush.Location = new System.Drawing.Point(52, 374);
            this.gblMain_.SetMinimumSize(this.pnlPush, new System.Drawing.Size(573, 10));
            this.pnlPush.Name = "pnlPush";
            this.gblMain_.SetPreferredSize(this.pnlPush, new System.Drawing.Size(573, 10));
            this.pnlPush.Size = new System.Drawing.Size(444, 10);
            this.pnlPush.TabIndex = 4;
            // 
            // picTitle_
            // 
            this.gblMain_.SetConstraints(this.picTitle_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
            this.picTitle_.Location = new System.Drawing.Point(10, 10);
            this.picTitle_.Name = "picTitle_";
            this.picTitle_.Size = new System.Drawing.Size(32, 32);
            this.picTitle_.TabIndex = 5;
            this.picTitle_.TabStop = false;
            // 
            // ChannelSettingsForm
            // 
            this.AcceptButton = this.btnOK_;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel_;
            this.ClientSize = new System.Drawing.Size(634, 397);
            this.Controls.Add(this.picTitle_);
            this.Controls.Add(this.pnlPush);
            this.Controls.Add(this.btnOK_);
            this.Controls.Add(this.btnCancel_);
            this.Controls.Add(this.helpButton_);
            this.Controls.Add(this.lblTitle_);
            this.Controls.Add(this.tabControl_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ChannelSettingsForm";
            this.Text = "ChannelSettingsNew";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChannelSettingsNew_FormClosing);
            this.Load += new System.EventHandler(this.ChannelSettingsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTitle_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
