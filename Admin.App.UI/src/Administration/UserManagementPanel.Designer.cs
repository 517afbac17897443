namespace Caltavex.Protector.Admin.App.UI.Administration
{
    partial class UserManagementPanel
    {
        private System.ComponentModel.IContainer components;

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
            this.gridBagLayoutMain = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gbUserManagement = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.chkCompartmentalization = new System.Windows.Forms.CheckBox();
            this.btnDefineDomainPartitions = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.radioAdvancedManagement = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.lblChooseManagementMode = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.radioSimpleManagement = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.lblUserGroup = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblUserGroupText = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.btnChangeUserGroup = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnDefinePermissions = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.pnlBottomPlaceholderUserManagement = new System.Windows.Forms.Panel();
            this.pnlBottomPlaceholder = new System.Windows.Forms.Panel();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.gridBagLayoutUserManagement = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).BeginInit();
            this.gbUserManagement.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutUserManagement)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayoutMain
            // 
            this.gridBagLayoutMain.BottomMargin = 10;
            this.gridBagLayoutMain.ContainerControl = this;
            this.gridBagLayoutMain.HorzFarMargin = 10;
            this.gridBagLayoutMain.HorzNearMargin = 10;
            this.gridBagLayoutMain.TopMargin = 5;
            // 
            // gbUserManagement
            // 
            this.gridBagLayoutMain.SetConstraints(this.gbUserManagement, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.gbUserManagement.Controls.Add(this.chkCompartmentalization);
            this.gbUserManagement.Controls.Add(this.btnDefineDomainPartitions);
            this.gbUserManagement.Controls.Add(this.panel3);
            this.gbUserManagement.Controls.Add(this.radioAdvancedManagement);
            this.gbUserManagement.Controls.Add(this.lblChooseManagementMode);
            this.gbUserManagement.Controls.Add(this.radioSimpleManagement);
            this.gbUserManagement.Controls.Add(this.lblUserGroup);
            this.gbUserManagement.Controls.Add(this.lblUserGroupText);
            this.gbUserManagement.Controls.Add(this.btnChangeUserGroup);
            this.gbUserManagement.Controls.Add(this.btnDefinePermissions);
            this.gbUserManagement.Controls.Add(this.pnlBottomPlaceholderUserManagement);
            this.gbUserManagement.Location = new System.Drawing.Point(10, 5);
            this.gridBagLayoutMain.SetMinimumSize(this.gbUserManagement, new System.Drawing.Size(644, 168));
            this.gbUserManagement.Name = "gbUserManagement";
            this.gridBagLayoutMain.SetPreferredSize(this.gbUserManagement, new System.Drawing.Size(644, 168));
            this.gbUserManagement.PreferredSize = new System.Drawing.Size(644, 168);
            this.gbUserManagement.Size = new System.Drawing.Size(644, 168);
            this.gbUserManagement.TabIndex = 3;
            this.gbUserManagement.TabStop = false;
            this.gbUserManagement.Text = "gbUserManagement";
            // 
            // chkCompartmentalization
            // 
            this.gridBagLayoutUserManagement.SetConstraints(this.chkCompartmentalization, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 20, 0), 0, 0, false));
            this.chkCompartmentalization.AutoSize = true;
            this.chkCompartmentalization.Location = new System.Drawing.Point(30, 129);
            this.chkCompartmentalization.Name = "chkCompartmentalization";
            this.chkCompartmentalization.Size = new System.Drawing.Size(218, 30);
            this.chkCompartmentalization.TabIndex = 4;
            this.chkCompartmentalization.Text = "chkCompartmentalization";
            this.chkCompartmentalization.CheckedChanged += new System.EventHandler(this.chkCompartmentalization_CheckedChanged);
            // 
            // btnDefineDomainPartitions
            // 
            this.btnDefineDomainPartitions.AutoSize = true;
            this.gridBagLayoutUserManagement.SetConstraints(this.btnDefineDomainPartitions, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 3, 0, 4), 0, 0, false));
            this.btnDefineDomainPartitions.Enabled = false;
            this.btnDefineDomainPartitions.HGap = 15;
            this.btnDefineDomainPartitions.Location = new System.Drawing.Point(268, 132);
            this.btnDefineDomainPartitions.Name = "btnDefineDomainPartitions";
            this.btnDefineDomainPartitions.Size = new System.Drawing.Size(176, 23);
            this.btnDefineDomainPartitions.TabIndex = 5;
            this.btnDefineDomainPartitions.Text = "btnDefineDomainPartitions";
            this.btnDefineDomainPartitions.UIStyle = Xceed.UI.UIStyle.System;
            this.btnDefineDomainPartitions.Click += new System.EventHandler(this.btnDefineDomainPartitions_Click);
            // 
            // panel3
            // 
            this.gridBagLayoutUserManagement.SetConstraints(this.panel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
            this.panel3.Location = new System.Drawing.Point(531, 68);
            this.gridBagLayoutUserManagement.SetMinimumSize(this.panel3, new System.Drawing.Size(32, 16));
            this.panel3.Name = "panel3";
            this.gridBagLayoutUserManagement.SetPreferredSize(this.panel3, new System.Drawing.Size(32, 16));
            this.panel3.Size = new System.Drawing.Size(98, 16);
            this.panel3.TabIndex = 4;
            // 
            // radioAdvancedManagement
            // 
            this.radioAdvancedManagement.AutoSize = true;
            this.gridBagLayoutUserManagement.SetConstraints(this.radioAdvancedManagement, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 0), 0, 0, false));
            this.radioAdvancedManagement.Enabled = true;
            this.radioAdvancedManagement.Location = new System.Drawing.Point(15, 103);
            this.radioAdvancedManagement.Name = "radioAdvancedManagement";
            this.radioAdvancedManagement.Size = new System.Drawing.Size(180, 24);
            this.radioAdvancedManagement.TabIndex = 1;
            this.radioAdvancedManagement.TabStop = true;
            this.radioAdvancedManagement.Text = "radioAdvancedManagement";
            this.radioAdvancedManagement.CheckedChanged += new System.EventHandler(this.radioAdvancedManagement_CheckedChanged);
            // 
            // lblChooseManagementMode
            // 
            this.lblChooseManagementMode.AutoSize = true;
            this.gridBagLayoutUserManagement.SetConstraints(this.lblChooseManagementMode, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.lblChooseManagementMode.Location = new System.Drawing.Point(15, 23);
            this.lblChooseManagementMode.Name = "lblChooseManagementMode";
            this.lblChooseManagementMode.Size = new System.Drawing.Size(142, 13);
            this.lblChooseManagementMode.TabIndex = 0;
            this.lblChooseManagementMode.Text = "lblChooseManagementMode";
            // 
            // radioSimpleManagement
            // 
            this.radioSimpleManagement.AutoSize = true;
            this.gridBagLayoutUserManagement.SetConstraints(this.radioSimpleManagement, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.radioSimpleManagement.Location = new System.Drawing.Point(15, 44);
            this.radioSimpleManagement.Name = "radioSimpleManagement";
            this.radioSimpleManagement.Size = new System.Drawing.Size(164, 16);
            this.radioSimpleManagement.TabIndex = 0;
            this.radioSimpleManagement.TabStop = true;
            this.radioSimpleManagement.Text = "radioSimpleManagement";
            this.radioSimpleManagement.CheckedChanged += new System.EventHandler(this.radioSimpleManagement_CheckedChanged);
            // 
            // lblUserGroup
            // 
            this.lblUserGroup.AutoSize = true;
            this.gridBagLayoutUserManagement.SetConstraints(this.lblUserGroup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 20, 15), 0, 0, false));
            this.lblUserGroup.Location = new System.Drawing.Point(30, 68);
            this.lblUserGroup.Name = "lblUserGroup";
            this.lblUserGroup.Size = new System.Drawing.Size(68, 13);
            this.lblUserGroup.TabIndex = 0;
            this.lblUserGroup.Text = "lblUserGroup";
            // 
            // lblUserGroupText
            // 
            this.lblUserGroupText.AutoSize = true;
            this.gridBagLayoutUserManagement.SetConstraints(this.lblUserGroupText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 15), 0, 0, false));
            this.lblUserGroupText.Location = new System.Drawing.Point(268, 68);
            this.lblUserGroupText.Name = "lblUserGroupText";
            this.lblUserGroupText.Size = new System.Drawing.Size(89, 13);
            this.lblUserGroupText.TabIndex = 0;
            this.lblUserGroupText.Text = "lblUserGroupText";
            // 
            // btnChangeUserGroup
            // 
            this.btnChangeUserGroup.AutoSize = true;
            this.gridBagLayoutUserManagement.SetConstraints(this.btnChangeUserGroup, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
            this.btnChangeUserGroup.HGap = 15;
            this.btnChangeUserGroup.Location = new System.Drawing.Point(381, 65);
            this.btnChangeUserGroup.Name = "btnChangeUserGroup";
            this.btnChangeUserGroup.Size = new System.Drawing.Size(150, 23);
            this.btnChangeUserGroup.TabIndex = 2;
            this.btnChangeUserGroup.Text = "btnChangeUserGroup";
            this.btnChangeUserGroup.UIStyle = Xceed.UI.UIStyle.System;
            this.btnChangeUserGroup.Click += new System.EventHandler(this.btnChangeUserGroup_Click);
            // 
            // btnDefinePermissions
            // 
            this.btnDefinePermissions.AutoSize = true;
            this.gridBagLayoutUserManagement.SetConstraints(this.btnDefinePermissions, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnDefinePermissions.HGap = 15;
            this.btnDefinePermissions.Location = new System.Drawing.Point(268, 103);
            this.btnDefinePermissions.Name = "btnDefinePermissions";
            this.btnDefinePermissions.Size = new System.Drawing.Size(150, 23);
            this.btnDefinePermissions.TabIndex = 3;
            this.btnDefinePermissions.Text = "btnDefinePermissions";
            this.btnDefinePermissions.UIStyle = Xceed.UI.UIStyle.System;
            this.btnDefinePermissions.Resize += new System.EventHandler(this.btnDefinePermissions_Resize);
            this.btnDefinePermissions.Click += new System.EventHandler(this.btnDefinePermissions_Click);
            // 
            // pnlBottomPlaceholderUserManagement
            // 
            this.gridBagLayoutUserManagement.SetConstraints(this.pnlBottomPlaceholderUserManagement, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomPlaceholderUserManagement.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayoutUserManagement.SetMinimumSize(this.pnlBottomPlaceholderUserManagement, new System.Drawing.Size(72, 16));
            this.pnlBottomPlaceholderUserManagement.Name = "pnlBottomPlaceholderUserManagement";
            this.gridBagLayoutUserManagement.SetPreferredSize(this.pnlBottomPlaceholderUserManagement, new System.Drawing.Size(72, 16));
            this.pnlBottomPlaceholderUserManagement.Size = new System.Drawing.Size(0, 0);
            this.pnlBottomPlaceholderUserManagement.TabIndex = 3;
            // 
            // pnlBottomPlaceholder
            // 
            this.gridBagLayoutMain.SetConstraints(this.pnlBottomPlaceholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomPlaceholder.Location = new System.Drawing.Point(10, 175);
            this.gridBagLayoutMain.SetMinimumSize(this.pnlBottomPlaceholder, new System.Drawing.Size(200, 100));
            this.pnlBottomPlaceholder.Name = "pnlBottomPlaceholder";
            this.gridBagLayoutMain.SetPreferredSize(this.pnlBottomPlaceholder, new System.Drawing.Size(200, 100));
            this.pnlBottomPlaceholder.Size = new System.Drawing.Size(200, 439);
            this.pnlBottomPlaceholder.TabIndex = 3;
            // 
            // gridBagLayoutUserManagement
            // 
            this.gridBagLayoutUserManagement.BottomMargin = 15;
            this.gridBagLayoutUserManagement.ContainerControl = this.gbUserManagement;
            this.gridBagLayoutUserManagement.HorzFarMargin = 15;
            this.gridBagLayoutUserManagement.HorzNearMargin = 15;
            this.gridBagLayoutUserManagement.TopMargin = 25;
            // 
            // UserManagementPanel
            // 
            this.Controls.Add(this.pnlBottomPlaceholder);
            this.Controls.Add(this.gbUserManagement);
            this.Name = "UserManagementPanel";
            this.Size = new System.Drawing.Size(664, 624);
            this.Load += new System.EventHandler(this.UserManagementPanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).EndInit();
            this.gbUserManagement.ResumeLayout(false);
            this.gbUserManagement.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutUserManagement)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutMain;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbUserManagement;
        private System.Windows.Forms.Panel pnlBottomPlaceholder;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutUserManagement;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblChooseManagementMode;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioAdvancedManagement;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioSimpleManagement;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblUserGroup;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblUserGroupText;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnChangeUserGroup;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnDefinePermissions;
        private System.Windows.Forms.Panel pnlBottomPlaceholderUserManagement;
        private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        private Xceed.Grid.DataRow dataRowTemplate1;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnDefineDomainPartitions;
        private System.Windows.Forms.CheckBox chkCompartmentalization;
        private System.Windows.Forms.Panel panel3;
    }
}
