using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls
{
    partial class BooleanRadioControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout layoutMgr_;
        private BorderedLayoutLabel title_;
        private LayoutRadioButton rdFalse_;
        private LayoutRadioButton rdTrue_;
        private AutoSizeLabel desc_;
        private LayoutPanel vPlaceholder_;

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
            this.layoutMgr_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.title_ = new BorderedLayoutLabel();
            this.rdFalse_ = new LayoutRadioButton();
            this.rdTrue_ = new LayoutRadioButton();
            this.desc_ = new AutoSizeLabel();
            this.vPlaceholder_ = new LayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.layoutMgr_)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutMgr_
            // 
            this.layoutMgr_.ContainerControl = this;
            // 
            // title_
            // 
            this.title_.BackColor = System.Drawing.Color.FromArgb(
                ((int)(((byte)(135)))),
                ((int)(((byte)(136)))),
                ((int)(((byte)(138)))));
            this.title_.Caption = "Title";
            this.layoutMgr_.SetConstraints(this.title_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0, 0, 2, 1, 1, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.Horizontal,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.title_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.title_.ForeColor = System.Drawing.Color.White;
            this.title_.IsMostLeftLabel = true;
            this.title_.Location = new System.Drawing.Point(0, 0);
            this.title_.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this.title_.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this.layoutMgr_.SetMinimumSize(this.title_, new System.Drawing.Size(50, 20));
            this.title_.Name = "title_";
            this.title_.NorthLineVisible = true;
            this.layoutMgr_.SetPreferredSize(this.title_, new System.Drawing.Size(50, 20));
            this.title_.Size = new System.Drawing.Size(899, 20);
            this.title_.SouthLineVisible = true;
            this.title_.TabIndex = 5;
            this.title_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rdFalse_
            // 
            this.rdFalse_.AutoSize = true;
            this.layoutMgr_.SetConstraints(this.rdFalse_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0, 3, 1, 1, 0, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(10, 2, 0, 0), 0, 0, false));
            this.rdFalse_.Location = new System.Drawing.Point(10, 63);
            this.layoutMgr_.SetMinimumSize(this.rdFalse_, new System.Drawing.Size(78, 17));
            this.rdFalse_.Name = "rdFalse_";
            this.layoutMgr_.SetPreferredSize(this.rdFalse_, new System.Drawing.Size(78, 17));
            this.rdFalse_.Size = new System.Drawing.Size(78, 17);
            this.rdFalse_.TabIndex = 14;
            this.rdFalse_.Text = "rdFalse_";
            this.rdFalse_.UseVisualStyleBackColor = false;
            // 
            // rdTrue_
            // 
            this.rdTrue_.AutoSize = true;
            this.rdTrue_.Checked = true;
            this.layoutMgr_.SetConstraints(this.rdTrue_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0, 2, 1, 1, 0, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(10, 3, 5, 3), 0, 0, false));
            this.rdTrue_.Location = new System.Drawing.Point(10, 42);
            this.layoutMgr_.SetMinimumSize(this.rdTrue_, new System.Drawing.Size(73, 16));
            this.rdTrue_.Name = "rdTrue_";
            this.layoutMgr_.SetPreferredSize(this.rdTrue_, new System.Drawing.Size(73, 16));
            this.rdTrue_.Size = new System.Drawing.Size(73, 16);
            this.rdTrue_.TabIndex = 19;
            this.rdTrue_.TabStop = true;
            this.rdTrue_.Text = "rdTrue_";
            this.rdTrue_.UseVisualStyleBackColor = false;
            // 
            // desc_
            // 
            this.desc_.AutoSize = true;
            this.layoutMgr_.SetConstraints(this.desc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0, 1, 2, 1,
                0, 0,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(3, 3, 5, 3), 0, 0, false));
            this.desc_.Location = new System.Drawing.Point(3, 23);
            this.layoutMgr_.SetMinimumSize(this.desc_, new System.Drawing.Size(36, 13));
            this.desc_.Name = "desc_";
            this.layoutMgr_.SetPreferredSize(this.desc_, new System.Drawing.Size(36, 13));
            this.desc_.Size = new System.Drawing.Size(36, 13);
            this.desc_.TabIndex = 22;
            this.desc_.Text = "desc_";
            this.desc_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // vPlaceholder_
            // 
            this.layoutMgr_.SetConstraints(this.vPlaceholder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(
                0, 4, 1, 1, 0, 1,
                Syncfusion.Windows.Forms.Tools.AnchorTypes.West,
                Syncfusion.Windows.Forms.Tools.FillType.None,
                new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.vPlaceholder_.Location = new System.Drawing.Point(0, 80);
            this.layoutMgr_.SetMinimumSize(this.vPlaceholder_, new System.Drawing.Size(621, 18));
            this.vPlaceholder_.Name = "vPlaceholder_";
            this.vPlaceholder_.PreferredSize = new System.Drawing.Size(621, 18);
            this.layoutMgr_.SetPreferredSize(this.vPlaceholder_, new System.Drawing.Size(621, 18));
            this.vPlaceholder_.Size = new System.Drawing.Size(621, 18);
            this.vPlaceholder_.TabIndex = 23;
            // 
            // BooleanRadioControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.vPlaceholder_);
            this.Controls.Add(this.desc_);
            this.Controls.Add(this.rdTrue_);
            this.Controls.Add(this.rdFalse_);
            this.Controls.Add(this.title_);
            this.Name = "BooleanRadioControl";
            this.Size = new System.Drawing.Size(899, 98);
            ((System.ComponentModel.ISupportInitialize)(this.layoutMgr_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
