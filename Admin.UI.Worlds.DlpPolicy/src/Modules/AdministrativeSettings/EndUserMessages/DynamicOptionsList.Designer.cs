namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    partial class DynamicOptionsList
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
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lnkAddOption = new System.Windows.Forms.LinkLabel();
            this.pnlBottomPlaceHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout
            // 
            this.gridBagLayout.ContainerControl = this;
            // 
            // lnkAddOption
            // 
            this.lnkAddOption.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkAddOption.AutoSize = true;
            this.lnkAddOption.BackColor = System.Drawing.SystemColors.Control;
            this.gridBagLayout.SetConstraints(this.lnkAddOption, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 0, 0), 0, 0, false));
            this.lnkAddOption.Location = new System.Drawing.Point(10, 10);
            this.lnkAddOption.Name = "lnkAddOption";
            this.lnkAddOption.Size = new System.Drawing.Size(58, 13);
            this.lnkAddOption.TabIndex = 0;
            this.lnkAddOption.TabStop = true;
            this.lnkAddOption.Text = "Add option";
            this.lnkAddOption.VisitedLinkColor = System.Drawing.Color.Blue;
            this.lnkAddOption.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddOption_LinkClicked);
            // 
            // pnlBottomPlaceHolder
            // 
            this.pnlBottomPlaceHolder.BackColor = System.Drawing.Color.Transparent;
            this.gridBagLayout.SetConstraints(this.pnlBottomPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomPlaceHolder.Location = new System.Drawing.Point(0, 23);
            this.pnlBottomPlaceHolder.Name = "pnlBottomPlaceHolder";
            this.pnlBottomPlaceHolder.PreferredSize = new System.Drawing.Size(100, 5);
            this.pnlBottomPlaceHolder.Size = new System.Drawing.Size(100, 5);
            this.pnlBottomPlaceHolder.TabIndex = 1;
            // 
            // DynamicOptionsList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlBottomPlaceHolder);
            this.Controls.Add(this.lnkAddOption);
            this.Name = "DynamicOptionsList";
            this.Size = new System.Drawing.Size(401, 74);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        private System.Windows.Forms.LinkLabel lnkAddOption;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlBottomPlaceHolder;

    }
}
