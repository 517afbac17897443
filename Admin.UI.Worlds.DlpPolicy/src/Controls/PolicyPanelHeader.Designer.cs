namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    partial class PolicyPanelHeader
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PolicyPanelHeader));
            this._mainGridLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._headerPanel = new Qios.DevSuite.Components.QPanel();
            this._splitter = new System.Windows.Forms.Panel();
            this._panelNameLbl = new System.Windows.Forms.Label();
            this._module = new System.Windows.Forms.Label();
            this._icon = new System.Windows.Forms.PictureBox();
            this._headerLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._mainGridLayout)).BeginInit();
            this._headerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._icon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._headerLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainGridLayout
            // 
            this._mainGridLayout.ContainerControl = this;
            // 
            // _headerPanel
            // 
            this._headerPanel.Appearance.GradientAngle = 90;
            this._headerPanel.Appearance.GradientBlendFactor = 85;
            this._headerPanel.Appearance.GradientBlendPosition = 85;
            this._headerPanel.Appearance.MetallicOffset = 50;
            this._headerPanel.Appearance.MetallicShineIntensity = 50;
            this._headerPanel.ColorScheme.PanelBackground1.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(229)))), ((int)(((byte)(254))))), false);
            this._headerPanel.ColorScheme.PanelBackground2.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(159)))), ((int)(((byte)(167)))), ((int)(((byte)(217))))), false);
            this._mainGridLayout.SetConstraints(this._headerPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._headerPanel.Controls.Add(this._splitter);
            this._headerPanel.Controls.Add(this._panelNameLbl);
            this._headerPanel.Controls.Add(this._module);
            this._headerPanel.Controls.Add(this._icon);
            this._headerPanel.Location = new System.Drawing.Point(0, 0);
            this._mainGridLayout.SetMinimumSize(this._headerPanel, new System.Drawing.Size(578, 150));
            this._headerPanel.Name = "_headerPanel";
            this._mainGridLayout.SetPreferredSize(this._headerPanel, new System.Drawing.Size(578, 150));
            this._headerPanel.Size = new System.Drawing.Size(578, 52);
            this._headerPanel.TabIndex = 0;
            this._headerPanel.Text = "qPanel1";
            // 
            // _splitter
            // 
            this._splitter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(61)))), ((int)(((byte)(120)))));
            this._headerLayout.SetConstraints(this._splitter, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this._splitter.Location = new System.Drawing.Point(192, 12);
            this._headerLayout.SetMinimumSize(this._splitter, new System.Drawing.Size(1, 25));
            this._splitter.Name = "_splitter";
            this._headerLayout.SetPreferredSize(this._splitter, new System.Drawing.Size(1, 25));
            this._splitter.Size = new System.Drawing.Size(1, 25);
            this._splitter.TabIndex = 3;
            // 
            // _panelNameLbl
            // 
            this._panelNameLbl.AutoSize = true;
            this._panelNameLbl.BackColor = System.Drawing.Color.Transparent;
            this._headerLayout.SetConstraints(this._panelNameLbl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._panelNameLbl.Font = new System.Drawing.Font("Verdana", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this._panelNameLbl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(61)))), ((int)(((byte)(120)))));
            this._panelNameLbl.Location = new System.Drawing.Point(198, 12);
            this._panelNameLbl.Name = "_panelNameLbl";
            this._panelNameLbl.Size = new System.Drawing.Size(119, 25);
            this._panelNameLbl.TabIndex = 2;
            this._panelNameLbl.Text = "Dashboard";
            // 
            // _module
            // 
            this._module.AutoSize = true;
            this._module.BackColor = System.Drawing.Color.Transparent;
            this._headerLayout.SetConstraints(this._module, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this._module.Font = new System.Drawing.Font("Verdana", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this._module.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(61)))), ((int)(((byte)(120)))));
            this._module.Location = new System.Drawing.Point(47, 12);
            this._module.Name = "_module";
            this._module.Size = new System.Drawing.Size(140, 25);
            this._module.TabIndex = 1;
            this._module.Text = "Data Control";
            // 
            // _icon
            // 
            this._icon.BackColor = System.Drawing.Color.Transparent;
            this._headerLayout.SetConstraints(this._icon, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this._icon.Image = ((System.Drawing.Image)(resources.GetObject("_icon.Image")));
            this._icon.Location = new System.Drawing.Point(10, 9);
            this._icon.Name = "_icon";
            this._headerLayout.SetPreferredSize(this._icon, new System.Drawing.Size(32, 32));
            this._icon.Size = new System.Drawing.Size(32, 32);
            this._icon.TabIndex = 0;
            this._icon.TabStop = false;
            // 
            // _headerLayout
            // 
            this._headerLayout.BottomMargin = 5;
            this._headerLayout.ContainerControl = this._headerPanel;
            this._headerLayout.HorzFarMargin = 10;
            this._headerLayout.HorzNearMargin = 10;
            this._headerLayout.TopMargin = 5;
            // 
            // PolicyPanelHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._headerPanel);
            this.DoubleBuffered = true;
            this.Name = "PolicyPanelHeader";
            this.Size = new System.Drawing.Size(578, 50);
            this.ForeColorChanged += new System.EventHandler(this.PolicyPanelHeader_ForeColorChanged);
            ((System.ComponentModel.ISupportInitialize)(this._mainGridLayout)).EndInit();
            this._headerPanel.ResumeLayout(false);
            this._headerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._icon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._headerLayout)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridLayout;
        private Qios.DevSuite.Components.QPanel _headerPanel;
        private System.Windows.Forms.PictureBox _icon;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _headerLayout;
        private System.Windows.Forms.Label _module;
        private System.Windows.Forms.Label _panelNameLbl;
        private System.Windows.Forms.Panel _splitter;
    }
}
