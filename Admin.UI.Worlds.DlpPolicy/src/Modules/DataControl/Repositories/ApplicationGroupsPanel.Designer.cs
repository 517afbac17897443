namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.Repositories
{
    partial class ApplicationGroupsPanel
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
            this._groupsGrid = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid();
            ((System.ComponentModel.ISupportInitialize) (this.toolBar_)).BeginInit();
            this.panelContainer_.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolBar_
            // 
            this.toolBar_.Size = new System.Drawing.Size(677, 27);
            // 
            // panelContainer_
            // 
            this.panelContainer_.Controls.Add(this._groupsGrid);
            this.panelContainer_.Size = new System.Drawing.Size(677, 299);
            // 
            // _groupsGrid
            // 
            this._groupsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupsGrid.Location = new System.Drawing.Point(0, 0);
            this._groupsGrid.Name = "_groupsGrid";
            this._groupsGrid.Size = new System.Drawing.Size(677, 299);
            this._groupsGrid.TabIndex = 0;
            this._groupsGrid.Title = "_gridHeader";
            this._groupsGrid.DefinitionSelectionChange += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefEventArgs>(this._groupsGrid_DefinitionSelectionChange);
            this._groupsGrid.DefinitionDoubleClick += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefEventArgs>(this._groupsGrid_DefinitionDoubleClick);
            this._groupsGrid.BeforeContextMenuShow += new System.EventHandler<Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid.PolicyDefEventArgs>(this._groupsGrid_BeforeContextMenuShow);
            // 
            // ApplicationGroupsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ApplicationGroupsPanel";
            this.Size = new System.Drawing.Size(677, 402);
            ((System.ComponentModel.ISupportInitialize) (this.toolBar_)).EndInit();
            this.panelContainer_.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyDefinitionGrid _groupsGrid;

    }
}
