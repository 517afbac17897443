using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
    partial class ClientPasswordControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
        private LayoutXPButton btnChangeUninstallPassword_;
        private LayoutCheckBox checkBoxChangeUninstallPassword_;
        private LayoutXPButton btnChangeAdminPassword_;
        private LayoutLabel lblAdminPasswordDesc_;
        private AutoSizeLabel lblClientPasswordsDesc_;
        private LayoutPanel layoutPanel1;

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
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.btnChangeUninstallPassword_ = new LayoutXPButton();
            this.checkBoxChangeUninstallPassword_ = new LayoutCheckBox();
            this.btnChangeAdminPassword_ = new LayoutXPButton();
            this.lblAdminPasswordDesc_ = new LayoutLabel();
            this.lblClientPasswordsDesc_ = new AutoSizeLabel();
            this.layoutPanel1 = new LayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            // 
            // btnChangeUninstallPassword_
            // 
            this.btnChangeUninstallPassword_.AutoSize = true;
            this.gblMain_.SetConstraints(this.btnChangeUninstallPassword_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                1, 2, 1, 1,
                0, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnChangeUninstallPassword_.HGap = 15;
            this.btnChangeUninstallPassword_.Location = new System.Drawing.Point(226, 53);
            this.btnChangeUninstallPassword_.Name = "_btnChangeUninstallPassword";
            this.btnChangeUninstallPassword_.Size = new System.Drawing.Size(196, 24);
            this.btnChangeUninstallPassword_.TabIndex = 36;
            this.btnChangeUninstallPassword_.Text = "_btnChangeUninstallPassword";
            this.btnChangeUninstallPassword_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // checkBoxChangeUninstallPassword_
            // 
            this.checkBoxChangeUninstallPassword_.AutoSize = true;
            this.checkBoxChangeUninstallPassword_.Checked = false;
            this.checkBoxChangeUninstallPassword_.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.gblMain_.SetConstraints(this.checkBoxChangeUninstallPassword_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0, 2, 1, 1,
                0, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.Horizontal,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.checkBoxChangeUninstallPassword_.HGap = 6;
            this.checkBoxChangeUninstallPassword_.Location = new System.Drawing.Point(0, 55);
            this.checkBoxChangeUninstallPassword_.Name = "_checkBoxChangeUninstallPassword";
            this.checkBoxChangeUninstallPassword_.PreferredSize = new System.Drawing.Size(226, 19);
            this.checkBoxChangeUninstallPassword_.Size = new System.Drawing.Size(226, 19);
            this.checkBoxChangeUninstallPassword_.TabIndex = 35;
            this.checkBoxChangeUninstallPassword_.Text = "_checkBoxChangeUninstallPassword";
            this.checkBoxChangeUninstallPassword_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // btnChangeAdminPassword_
            // 
            this.btnChangeAdminPassword_.AutoSize = true;
            this.gblMain_.SetConstraints(this.btnChangeAdminPassword_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                1, 1, 1, 1,
                0, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnChangeAdminPassword_.HGap = 15;
            this.btnChangeAdminPassword_.Location = new System.Drawing.Point(226, 29);
            this.btnChangeAdminPassword_.Name = "_btnChangeAdminPassword";
            this.btnChangeAdminPassword_.Size = new System.Drawing.Size(184, 24);
            this.btnChangeAdminPassword_.TabIndex = 34;
            this.btnChangeAdminPassword_.Text = "_btnChangeAdminPassword";
            this.btnChangeAdminPassword_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // lblAdminPasswordDesc_
            // 
            this.lblAdminPasswordDesc_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblAdminPasswordDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0, 1, 1, 1,
                0, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.Horizontal,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblAdminPasswordDesc_.Location = new System.Drawing.Point(0, 34);
            this.lblAdminPasswordDesc_.Name = "_lblAdminPasswordDesc";
            this.lblAdminPasswordDesc_.Size = new System.Drawing.Size(123, 13);
            this.lblAdminPasswordDesc_.TabIndex = 33;
            this.lblAdminPasswordDesc_.Text = "_lblAdminPasswordDesc";
            // 
            // lblClientPasswordsDesc_
            // 
            this.lblClientPasswordsDesc_.AutoSize = true;
            this.gblMain_.SetConstraints(this.lblClientPasswordsDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0, 0, 3, 1,
                0, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.Horizontal,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblClientPasswordsDesc_.Location = new System.Drawing.Point(0, 16);
            this.lblClientPasswordsDesc_.Name = "_lblClientPasswordsDesc";
            this.lblClientPasswordsDesc_.Size = new System.Drawing.Size(125, 13);
            this.lblClientPasswordsDesc_.TabIndex = 32;
            this.lblClientPasswordsDesc_.Text = "_lblClientPasswordsDesc";
            // 
            // layoutPanel1
            // 
            this.gblMain_.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                2, 1, 1, 1,
                1, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.Center,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel1.Location = new System.Drawing.Point(441, 40);
            this.layoutPanel1.Name = "layoutPanel1";
            this.layoutPanel1.PreferredSize = new System.Drawing.Size(1, 1);
            this.layoutPanel1.Size = new System.Drawing.Size(1, 1);
            this.layoutPanel1.TabIndex = 37;
            // 
            // ClientPasswordControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutPanel1);
            this.Controls.Add(this.btnChangeUninstallPassword_);
            this.Controls.Add(this.checkBoxChangeUninstallPassword_);
            this.Controls.Add(this.btnChangeAdminPassword_);
            this.Controls.Add(this.lblAdminPasswordDesc_);
            this.Controls.Add(this.lblClientPasswordsDesc_);
            this.Name = "ClientPasswordControl";
            this.Size = new System.Drawing.Size(461, 94);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
