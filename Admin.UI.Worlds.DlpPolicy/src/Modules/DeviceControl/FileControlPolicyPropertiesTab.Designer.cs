namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
    partial class FileControlPolicyPropertiesTab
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gblMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.mainTabControl_ = new Qios.DevSuite.Components.QTabControl();
            this.tabRead_ = new Qios.DevSuite.Components.QTabPage();
            this.lblRead_ = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
            this.gridRead_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl();
            this.tabWrite_ = new Qios.DevSuite.Components.QTabPage();
            this.gridWrite_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl();
            this.lblWrite_ = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
            this.lblDescription_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.gblRead_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gblWrite_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainTabControl_)).BeginInit();
            this.mainTabControl_.SuspendLayout();
            this.tabRead_.SuspendLayout();
            this.tabWrite_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gblRead_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblWrite_)).BeginInit();
            this.SuspendLayout();
            // 
            // gblMain_
            // 
            this.gblMain_.ContainerControl = this;
            // 
            // mainTabControl_
            // 
            this.mainTabControl_.ActiveTabPage = this.tabRead_;
            this.mainTabControl_.ColorScheme.TabControlBorder.SetColor("Default", System.Drawing.Color.White, false);
            this.gblMain_.SetConstraints(this.mainTabControl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.mainTabControl_.Controls.Add(this.tabRead_);
            this.mainTabControl_.Controls.Add(this.tabWrite_);
            this.mainTabControl_.Cursor = System.Windows.Forms.Cursors.Default;
            this.mainTabControl_.Location = new System.Drawing.Point(0, 24);
            this.gblMain_.SetMinimumSize(this.mainTabControl_, new System.Drawing.Size(618, 548));
            this.mainTabControl_.Name = "mainTabControl_";
            this.mainTabControl_.PersistGuid = new System.Guid("efb327b1-36d2-4f52-aaca-e24239098e2a");
            this.gblMain_.SetPreferredSize(this.mainTabControl_, new System.Drawing.Size(618, 548));
            this.mainTabControl_.Size = new System.Drawing.Size(618, 538);
            this.mainTabControl_.TabIndex = 1;
            this.mainTabControl_.Text = "qTabControl1";
            // 
            // tabRead_
            // 
            this.tabRead_.ButtonOrder = 0;
            this.tabRead_.Controls.Add(this.lblRead_);
            this.tabRead_.Controls.Add(this.gridRead_);
            this.tabRead_.Location = new System.Drawing.Point(72, 27);
            this.tabRead_.Name = "tabRead_";
            this.tabRead_.PersistGuid = new System.Guid("362af2dd-bf1b-4497-a5bd-ab2e2bd9dcef");
            this.tabRead_.Size = new System.Drawing.Size(544, 509);
            this.tabRead_.Text = "ReadTab";
            // 
            // lblRead_
            // 
            this.lblRead_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.lblRead_.Caption = "Bordered Label";
            this.gblRead_.SetConstraints(this.lblRead_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 10), 0, 0, false));
            this.lblRead_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRead_.ForeColor = System.Drawing.Color.White;
            this.lblRead_.IsMostLeftLabel = false;
            this.lblRead_.Location = new System.Drawing.Point(0, 5);
            this.lblRead_.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this.lblRead_.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this.gblRead_.SetMinimumSize(this.lblRead_, new System.Drawing.Size(50, 20));
            this.lblRead_.Name = "lblRead_";
            this.lblRead_.NorthLineVisible = true;
            this.gblRead_.SetPreferredSize(this.lblRead_, new System.Drawing.Size(50, 20));
            this.lblRead_.Size = new System.Drawing.Size(544, 20);
            this.lblRead_.SouthLineVisible = true;
            this.lblRead_.TabIndex = 1;
            this.lblRead_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gridRead_
            // 
            this.gridRead_.AllowColumnResize = true;
            this.gblRead_.SetConstraints(this.gridRead_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.gridRead_.EmptyGridDescription = "";
            this.gridRead_.EnableSelection = true;
            this.gridRead_.Location = new System.Drawing.Point(10, 35);
            this.gridRead_.MaxVisibleRows = -1;
            this.gblRead_.SetMinimumSize(this.gridRead_, new System.Drawing.Size(534, 474));
            this.gridRead_.Name = "gridRead_";
            this.gblRead_.SetPreferredSize(this.gridRead_, new System.Drawing.Size(534, 474));
            this.gridRead_.ShowHeaders = true;
            this.gridRead_.Size = new System.Drawing.Size(534, 474);
            this.gridRead_.TabIndex = 0;
            // 
            // tabWrite_
            // 
            this.tabWrite_.ButtonOrder = 1;
            this.tabWrite_.Controls.Add(this.gridWrite_);
            this.tabWrite_.Controls.Add(this.lblWrite_);
            this.tabWrite_.Location = new System.Drawing.Point(0, 27);
            this.tabWrite_.Name = "tabWrite_";
            this.tabWrite_.PersistGuid = new System.Guid("8bf10ce9-4806-48d8-9cb9-e01e2302d05a");
            this.tabWrite_.Size = new System.Drawing.Size(616, 509);
            this.tabWrite_.Text = "WriteTab";
            this.tabWrite_.Activated += new System.EventHandler(this.tabWrite__Activated);
            // 
            // gridWrite_
            // 
            this.gridWrite_.AllowColumnResize = true;
            this.gblWrite_.SetConstraints(this.gridWrite_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.gridWrite_.EmptyGridDescription = "";
            this.gridWrite_.EnableSelection = true;
            this.gridWrite_.Location = new System.Drawing.Point(10, 35);
            this.gridWrite_.MaxVisibleRows = -1;
            this.gblWrite_.SetMinimumSize(this.gridWrite_, new System.Drawing.Size(606, 474));
            this.gridWrite_.Name = "gridWrite_";
            this.gblWrite_.SetPreferredSize(this.gridWrite_, new System.Drawing.Size(606, 474));
            this.gridWrite_.ShowHeaders = true;
            this.gridWrite_.Size = new System.Drawing.Size(606, 474);
            this.gridWrite_.TabIndex = 1;
            // 
            // lblWrite_
            // 
            this.lblWrite_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.lblWrite_.Caption = "Bordered Label";
            this.gblWrite_.SetConstraints(this.lblWrite_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 10), 0, 0, false));
            this.lblWrite_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWrite_.ForeColor = System.Drawing.Color.White;
            this.lblWrite_.IsMostLeftLabel = false;
            this.lblWrite_.Location = new System.Drawing.Point(0, 5);
            this.lblWrite_.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this.lblWrite_.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this.gblWrite_.SetMinimumSize(this.lblWrite_, new System.Drawing.Size(50, 20));
            this.lblWrite_.Name = "lblWrite_";
            this.lblWrite_.NorthLineVisible = true;
            this.gblWrite_.SetPreferredSize(this.lblWrite_, new System.Drawing.Size(50, 20));
            this.lblWrite_.Size = new System.Drawing.Size(616, 20);
            this.lblWrite_.SouthLineVisible = true;
            this.lblWrite_.TabIndex = 0;
            this.lblWrite_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDescription_
            // 
            this.gblMain_.SetConstraints(this.lblDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.lblDescription_.Location = new System.Drawing.Point(0, 0);
            this.gblMain_.SetMinimumSize(this.lblDescription_, new System.Drawing.Size(618, 14));
            this.lblDescription_.Name = "lblDescription_";
            this.gblMain_.SetPreferredSize(this.lblDescription_, new System.Drawing.Size(618, 14));
            this.lblDescription_.Size = new System.Drawing.Size(618, 14);
            this.lblDescription_.TabIndex = 0;
            // 
            // gblRead_
            // 
            this.gblRead_.ContainerControl = this.tabRead_;
            // 
            // gblWrite_
            // 
            this.gblWrite_.ContainerControl = this.tabWrite_;
            // 
            // FileControlPolicyPropertiesTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.Controls.Add(this.mainTabControl_);
            this.Controls.Add(this.lblDescription_);
            this.Name = "FileControlPolicyPropertiesTab";
            this.Size = new System.Drawing.Size(618, 562);
            ((System.ComponentModel.ISupportInitialize)(this.gblMain_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainTabControl_)).EndInit();
            this.mainTabControl_.ResumeLayout(false);
            this.tabRead_.ResumeLayout(false);
            this.tabWrite_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gblRead_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gblWrite_)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMain_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblDescription_;
        private Qios.DevSuite.Components.QTabControl mainTabControl_;
        private Qios.DevSuite.Components.QTabPage tabRead_;
        private Qios.DevSuite.Components.QTabPage tabWrite_;
        private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl gridRead_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblRead_;
        private Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel lblRead_;
        private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl gridWrite_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gblWrite_;
        private Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel lblWrite_;
    }
}
