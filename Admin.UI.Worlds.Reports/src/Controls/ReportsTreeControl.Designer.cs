namespace Caltavex.Protector.Admin.UI.Worlds.Reports.Controls
{
    partial class ReportsTreeControl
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
            this.domainTree = new Caltavex.Protector.Admin.UI.Controls.Domain.DomainTree();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._treeTitleCenterPanel = new System.Windows.Forms.Panel();
            this.lblFilterByOU = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.pnlSearch = new System.Windows.Forms.Panel();
            this.txtSearchValue = new Xceed.Editors.WinTextBox();
            this.btnSearchForm = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayout2 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this._treeTitleCenterPanel.SuspendLayout();
            this.pnlSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSearchValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).BeginInit();
            this.SuspendLayout();
            // 
            // domainTree
            // 
            this.domainTree.AllowMultiSelection = true;
            this.domainTree.BackColor = System.Drawing.SystemColors.Window;
            this.domainTree.CheckedPaths = new uint[0];
            this.gridBagLayout.SetConstraints(this.domainTree, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.domainTree.Filter = Caltavex.Common.Domain.DirectoryObject.ObjectType.OU;
            this.domainTree.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.domainTree.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(19)))), ((int)(((byte)(19)))));
            this.domainTree.Location = new System.Drawing.Point(0, 67);
            this.gridBagLayout.SetMinimumSize(this.domainTree, new System.Drawing.Size(280, 342));
            this.domainTree.Name = "domainTree";
            this.domainTree.OrganizationName = "My Company";
            this.gridBagLayout.SetPreferredSize(this.domainTree, new System.Drawing.Size(280, 342));
            this.domainTree.ShouldFilter = true;
            this.domainTree.ShowCheckBox = false;
            this.domainTree.ShowOnlyNotInDomain = false;
            this.domainTree.Size = new System.Drawing.Size(272, 533);
            this.domainTree.TabIndex = 2;
            this.gridBagLayout.ContainerControl = this;
            // 
            // _treeTitleCenterPanel
            // 
            this._treeTitleCenterPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.gridBagLayout.SetConstraints(this._treeTitleCenterPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._treeTitleCenterPanel.Controls.Add(this.lblFilterByOU);
            this._treeTitleCenterPanel.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayout.SetMinimumSize(this._treeTitleCenterPanel, new System.Drawing.Size(195, 22));
            this._treeTitleCenterPanel.Name = "_treeTitleCenterPanel";
            this.gridBagLayout.SetPreferredSize(this._treeTitleCenterPanel, new System.Drawing.Size(195, 22));
            this._treeTitleCenterPanel.Size = new System.Drawing.Size(272, 22);
            this._treeTitleCenterPanel.TabIndex = 3;
            // 
            // lblFilterByOU
            // 
            this.lblFilterByOU.AutoSize = true;
            this.gridBagLayout2.SetConstraints(this.lblFilterByOU, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblFilterByOU.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFilterByOU.ForeColor = System.Drawing.Color.White;
            this.lblFilterByOU.Location = new System.Drawing.Point(0, 4);
            this.lblFilterByOU.Name = "lblFilterByOU";
            this.lblFilterByOU.Size = new System.Drawing.Size(80, 13);
            this.lblFilterByOU.TabIndex = 8;
            this.lblFilterByOU.Text = "lblFilterByOU";
            this.lblFilterByOU.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlSearch
            // 
            this.pnlSearch.BackColor = System.Drawing.Color.White;
            this.gridBagLayout.SetConstraints(this.pnlSearch, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 1, 0, 0), 0, 0, false));
            this.pnlSearch.Controls.Add(this.txtSearchValue);
            this.pnlSearch.Controls.Add(this.btnSearchForm);
            this.pnlSearch.Location = new System.Drawing.Point(0, 24);
            this.gridBagLayout.SetMinimumSize(this.pnlSearch, new System.Drawing.Size(200, 35));
            this.pnlSearch.Name = "pnlSearch";
            this.gridBagLayout.SetPreferredSize(this.pnlSearch, new System.Drawing.Size(200, 35));
            this.pnlSearch.Size = new System.Drawing.Size(272, 35);
            this.pnlSearch.TabIndex = 4;
            // 
            // txtSearchValue
            // 
            this.gridBagLayout1.SetConstraints(this.txtSearchValue, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 6, 5, 0), 0, 0, false));
            this.txtSearchValue.DropDownButton = null;
            this.txtSearchValue.Location = new System.Drawing.Point(5, 10);
            this.gridBagLayout1.SetMinimumSize(this.txtSearchValue, new System.Drawing.Size(200, 20));
            this.txtSearchValue.Name = "txtSearchValue";
            this.gridBagLayout1.SetPreferredSize(this.txtSearchValue, new System.Drawing.Size(200, 20));
            this.txtSearchValue.Size = new System.Drawing.Size(213, 20);
            this.txtSearchValue.TabIndex = 61;
            ((Xceed.Editors.WinTextBoxBase)(this.txtSearchValue)).TextBoxArea.MaxLength = 255;
            ((Xceed.Editors.WinTextBoxBase)(this.txtSearchValue)).TextBoxArea.Name = "";
            ((Xceed.Editors.WinTextBoxBase)(this.txtSearchValue)).TextBoxArea.TabIndex = 0;
            this.txtSearchValue.UIStyle = Xceed.UI.UIStyle.Office2007_Silver;
            // 
            // btnSearchForm
            // 
            this.gridBagLayout1.SetConstraints(this.btnSearchForm, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 6, 5, 0), 0, 0, false));
            this.btnSearchForm.HGap = 15;
            this.btnSearchForm.Location = new System.Drawing.Point(223, 9);
            this.btnSearchForm.Name = "btnSearchForm";
            this.btnSearchForm.Size = new System.Drawing.Size(44, 23);
            this.btnSearchForm.TabIndex = 60;
            this.btnSearchForm.Text = "...";
            this.btnSearchForm.UIStyle = Xceed.UI.UIStyle.Office2007_Silver;
            this.btnSearchForm.Click += new System.EventHandler(this.btnSearchForm_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.White;
            this.gridBagLayout.SetConstraints(this.groupBox1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 2, 0, false));
            this.groupBox1.Location = new System.Drawing.Point(0, 59);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(0);
            this.gridBagLayout.SetMinimumSize(this.groupBox1, new System.Drawing.Size(270, 8));
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(0);
            this.gridBagLayout.SetPreferredSize(this.groupBox1, new System.Drawing.Size(270, 8));
            this.groupBox1.Size = new System.Drawing.Size(272, 8);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.White;
            this.gridBagLayout.SetConstraints(this.panel4, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel4.Location = new System.Drawing.Point(0, 22);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(272, 1);
            this.panel4.TabIndex = 11;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.gridBagLayout.SetConstraints(this.panel3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.panel3.Location = new System.Drawing.Point(0, 22);
            this.gridBagLayout.SetMinimumSize(this.panel3, new System.Drawing.Size(0, 0));
            this.panel3.Name = "panel3";
            this.gridBagLayout.SetPreferredSize(this.panel3, new System.Drawing.Size(0, 1));
            this.panel3.Size = new System.Drawing.Size(272, 1);
            this.panel3.TabIndex = 13;
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this.pnlSearch;
            // 
            // gridBagLayout2
            // 
            this.gridBagLayout2.ContainerControl = this._treeTitleCenterPanel;
            // 
            // ReportsTreeControl
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.pnlSearch);
            this.Controls.Add(this._treeTitleCenterPanel);
            this.Controls.Add(this.domainTree);
            this.Name = "ReportsTreeControl";
            this.Size = new System.Drawing.Size(272, 600);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this._treeTitleCenterPanel.ResumeLayout(false);
            this._treeTitleCenterPanel.PerformLayout();
            this.pnlSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtSearchValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        public Caltavex.Protector.Admin.UI.Controls.Domain.DomainTree domainTree;

        private Caltavex.Common.Domain.IDomainManager _domainManager;
        private Caltavex.UI.Common.Controls.Basic.ISelectObjectForm _selectObjectForm;

        private Caltavex.Protector.Admin.UI.Controls.Domain.Internals.DomainTreeLogic _domainLogic;

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        private System.Windows.Forms.Panel _treeTitleCenterPanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblFilterByOU;
        private System.Windows.Forms.Panel pnlSearch;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnSearchForm;
        private Xceed.Editors.WinTextBox txtSearchValue;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;

        #region string resources keys

        private abstract class Strings
        {
            public const string ReportsTreeControl_OrganizationalTree = "ReportsTreeControl_OrganizationalTree";
            public const string ReportsTreeControl_Search = "ReportsTreeControl_Search";
            public const string ReportsTreeControl_SearchFieldEmptyText = "ReportsTreeControl_SearchFieldEmptyText";
            public const string ReportsTreeControl_SearchFieldEmptyTitle = "ReportsTreeControl_SearchFieldEmptyTitle";
            public const string ReportsTreeControl_SearchCheckedNodesTitle = "ReportsTreeControl_SearchCheckedNodesTitle";
            public const string ReportsTreeControl_SearchCheckedNodesText = "ReportsTreeControl_SearchCheckedNodesText";
            public const string ReportsTreeControl_SearchCheckedNodeText = "ReportsTreeControl_SearchCheckedNodeText";
        }

        #endregion

        private System.Resources.ResourceManager _resourceManager;
    }
}
