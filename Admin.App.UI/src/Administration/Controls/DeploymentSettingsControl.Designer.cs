namespace Caltavex.Protector.Admin.App.UI.Administration.Controls
{
    partial class DeploymentSettingsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.deploymentSettingGroupBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.learnMoreLnk_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
            this.moreInfoLabelText_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.recreateBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.browseBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.pathTextBox_ = new Xceed.Editors.WinTextBox();
            this.groupBoxDescription_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.deploymentGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.sharedFolderDialog_ = new System.Windows.Forms.FolderBrowserDialog();
            this.deploymentSettingGroupBox_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pathTextBox_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deploymentGridBagLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // deploymentSettingGroupBox_
            // 
            this.deploymentSettingGroupBox_.Controls.Add(this.learnMoreLnk_);
            this.deploymentSettingGroupBox_.Controls.Add(this.moreInfoLabelText_);
            this.deploymentSettingGroupBox_.Controls.Add(this.recreateBtn_);
            this.deploymentSettingGroupBox_.Controls.Add(this.browseBtn_);
            this.deploymentSettingGroupBox_.Controls.Add(this.pathTextBox_);
            this.deploymentSettingGroupBox_.Controls.Add(this.groupBoxDescription_);
            this.deploymentSettingGroupBox_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deploymentSettingGroupBox_.Location = new System.Drawing.Point(0, 0);
            this.deploymentSettingGroupBox_.Name = "deploymentSettingGroupBox_";
            this.deploymentSettingGroupBox_.PreferredSize = new System.Drawing.Size(484, 150);
            this.deploymentSettingGroupBox_.Size = new System.Drawing.Size(484, 150);
            this.deploymentSettingGroupBox_.TabIndex = 0;
            this.deploymentSettingGroupBox_.TabStop = false;
            this.deploymentSettingGroupBox_.Text = "deploymentSettingGroupBox";
            // 
            // learnMoreLnk_
            // 
            this.deploymentGridBagLayout_.SetConstraints(this.learnMoreLnk_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 0, 0), 0, 0, false));
            this.learnMoreLnk_.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline);
            this.learnMoreLnk_.ForeColor = System.Drawing.Color.Blue;
            this.learnMoreLnk_.HelpTopic = "HelpTopics_General_Base";
            this.learnMoreLnk_.Location = new System.Drawing.Point(10, 101);
            this.deploymentGridBagLayout_.SetMinimumSize(this.learnMoreLnk_, new System.Drawing.Size(352, 13));
            this.learnMoreLnk_.Name = "learnMoreLnk_";
            this.deploymentGridBagLayout_.SetPreferredSize(this.learnMoreLnk_, new System.Drawing.Size(352, 13));
            this.learnMoreLnk_.Size = new System.Drawing.Size(350, 13);
            this.learnMoreLnk_.TabIndex = 11;
            this.learnMoreLnk_.TabStop = true;
            this.learnMoreLnk_.Text = "Learn more about deployment";
            // 
            // moreInfoLabelText_
            // 
            this.deploymentGridBagLayout_.SetConstraints(this.moreInfoLabelText_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(8, 10, 0, 0), 0, 0, false));
            this.moreInfoLabelText_.Location = new System.Drawing.Point(8, 101);
            this.deploymentGridBagLayout_.SetMinimumSize(this.moreInfoLabelText_, new System.Drawing.Size(256, 14));
            this.moreInfoLabelText_.Name = "moreInfoLabelText_";
            this.deploymentGridBagLayout_.SetPreferredSize(this.moreInfoLabelText_, new System.Drawing.Size(256, 14));
            this.moreInfoLabelText_.Size = new System.Drawing.Size(352, 14);
            this.moreInfoLabelText_.TabIndex = 8;
            // 
            // recreateBtn_
            // 
            this.recreateBtn_.AutoSize = true;
            this.deploymentGridBagLayout_.SetConstraints(this.recreateBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 8, 0), 0, 0, false));
            this.recreateBtn_.HGap = 15;
            this.recreateBtn_.Location = new System.Drawing.Point(365, 94);
            this.recreateBtn_.Name = "recreateBtn_";
            this.recreateBtn_.Size = new System.Drawing.Size(111, 23);
            this.recreateBtn_.TabIndex = 6;
            this.recreateBtn_.Text = "Recreate Files";
            this.recreateBtn_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            this.recreateBtn_.Click += new System.EventHandler(this.ClientRecreateBtn__Click);
            // 
            // browseBtn_
            // 
            this.browseBtn_.AutoSize = true;
            this.deploymentGridBagLayout_.SetConstraints(this.browseBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 8, 0), 0, 0, false));
            this.browseBtn_.HGap = 15;
            this.browseBtn_.Location = new System.Drawing.Point(378, 66);
            this.browseBtn_.Name = "browseBtn_";
            this.browseBtn_.Size = new System.Drawing.Size(84, 23);
            this.browseBtn_.TabIndex = 4;
            this.browseBtn_.Text = "Browse...";
            this.browseBtn_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            this.browseBtn_.Click += new System.EventHandler(this.clientBrowseBtn__Click);
            // 
            // pathTextBox_
            // 
            this.deploymentGridBagLayout_.SetConstraints(this.pathTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 5, 0), 0, 0, false));
            this.pathTextBox_.DropDownButton = null;
            this.pathTextBox_.Location = new System.Drawing.Point(10, 67);
            this.deploymentGridBagLayout_.SetMinimumSize(this.pathTextBox_, new System.Drawing.Size(243, 20));
            this.pathTextBox_.Name = "pathTextBox_";
            this.deploymentGridBagLayout_.SetPreferredSize(this.pathTextBox_, new System.Drawing.Size(243, 20));
            this.pathTextBox_.Size = new System.Drawing.Size(345, 20);
            this.pathTextBox_.TabIndex = 2;
            // 
            // 
            // 
            this.pathTextBox_.TextBoxArea.Name = "";
            this.pathTextBox_.TextBoxArea.TabIndex = 0;
            this.pathTextBox_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // groupBoxDescription_
            // 
            this.deploymentGridBagLayout_.SetConstraints(this.groupBoxDescription_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 3, 10), 0, 0, false));
            this.groupBoxDescription_.Location = new System.Drawing.Point(10, 42);
            this.deploymentGridBagLayout_.SetMinimumSize(this.groupBoxDescription_, new System.Drawing.Size(256, 14));
            this.groupBoxDescription_.Name = "groupBoxDescription_";
            this.deploymentGridBagLayout_.SetPreferredSize(this.groupBoxDescription_, new System.Drawing.Size(256, 14));
            this.groupBoxDescription_.Size = new System.Drawing.Size(471, 14);
            this.groupBoxDescription_.TabIndex = 0;
            // 
            // deploymentGridBagLayout_
            // 
            this.deploymentGridBagLayout_.ContainerControl = this.deploymentSettingGroupBox_;
            // 
            // DeploymentSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.deploymentSettingGroupBox_);
            this.Name = "DeploymentSettingsControl";
            this.Size = new System.Drawing.Size(484, 150);
            this.deploymentSettingGroupBox_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pathTextBox_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deploymentGridBagLayout_)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox deploymentSettingGroupBox_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout deploymentGridBagLayout_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel groupBoxDescription_;
        private Xceed.Editors.WinTextBox pathTextBox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton browseBtn_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton recreateBtn_;
        private System.Windows.Forms.FolderBrowserDialog sharedFolderDialog_;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel moreInfoLabelText_;
        private Caltavex.UI.Common.Controls.Basic.HelpLink learnMoreLnk_;
    }
}
