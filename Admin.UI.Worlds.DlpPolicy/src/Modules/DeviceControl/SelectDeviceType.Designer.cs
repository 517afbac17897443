namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
    partial class SelectDeviceType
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDeviceType));
            this.rbtnDeviceModel_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.rbtnMedia_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.rbtnDistinctDevice_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.formLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.btnCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnNext_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.pnlButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pnlPlaceholder_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pnlButtonsLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.formLayout_)).BeginInit();
            this.pnlButtons_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlButtonsLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // rbtnDeviceModel_
            // 
            this.rbtnDeviceModel_.AutoSize = true;
            this.rbtnDeviceModel_.Checked = true;
            this.pnlButtonsLayout_.SetConstraints(this.rbtnDeviceModel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.rbtnDeviceModel_.Location = new System.Drawing.Point(5, 12);
            this.rbtnDeviceModel_.Name = "rbtnDeviceModel_";
            this.rbtnDeviceModel_.Size = new System.Drawing.Size(104, 17);
            this.rbtnDeviceModel_.TabIndex = 0;
            this.rbtnDeviceModel_.TabStop = true;
            this.rbtnDeviceModel_.Text = "Device Model";
            this.rbtnDeviceModel_.UseVisualStyleBackColor = true;
            // 
            // rbtnMedia_
            // 
            this.rbtnMedia_.AutoSize = true;
            this.pnlButtonsLayout_.SetConstraints(this.rbtnMedia_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.rbtnMedia_.Location = new System.Drawing.Point(5, 56);
            this.rbtnMedia_.Name = "rbtnMedia_";
            this.rbtnMedia_.Size = new System.Drawing.Size(65, 17);
            this.rbtnMedia_.TabIndex = 2;
            this.rbtnMedia_.TabStop = true;
            this.rbtnMedia_.Text = "Media";
            this.rbtnMedia_.UseVisualStyleBackColor = true;
            // 
            // rbtnDistinctDevice_
            // 
            this.rbtnDistinctDevice_.AutoSize = true;
            this.pnlButtonsLayout_.SetConstraints(this.rbtnDistinctDevice_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.rbtnDistinctDevice_.Location = new System.Drawing.Point(5, 34);
            this.rbtnDistinctDevice_.Name = "rbtnDistinctDevice_";
            this.rbtnDistinctDevice_.Size = new System.Drawing.Size(111, 17);
            this.rbtnDistinctDevice_.TabIndex = 1;
            this.rbtnDistinctDevice_.TabStop = true;
            this.rbtnDistinctDevice_.Text = "Distinct Device";
            this.rbtnDistinctDevice_.UseVisualStyleBackColor = true;
            // 
            // formLayout_
            // 
            this.formLayout_.BottomMargin = 5;
            this.formLayout_.ContainerControl = this;
            this.formLayout_.HorzFarMargin = 5;
            this.formLayout_.HorzNearMargin = 5;
            this.formLayout_.TopMargin = 5;
            // 
            // btnCancel_
            // 
            this.btnCancel_.AutoSize = true;
            this.formLayout_.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new System.Drawing.Point(162, 90);
            this.btnCancel_.Name = "btnCancel_";
            this.btnCancel_.Size = new System.Drawing.Size(72, 24);
            this.btnCancel_.TabIndex = 1;
            this.btnCancel_.Text = "Cancel";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // btnNext_
            // 
            this.btnNext_.AutoSize = true;
            this.formLayout_.SetConstraints(this.btnNext_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnNext_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnNext_.HGap = 15;
            this.btnNext_.Location = new System.Drawing.Point(106, 90);
            this.btnNext_.Name = "btnNext_";
            this.btnNext_.Size = new System.Drawing.Size(51, 24);
            this.btnNext_.TabIndex = 0;
            this.btnNext_.Text = "OK";
            this.btnNext_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // pnlButtons_
            // 
            this.formLayout_.SetConstraints(this.pnlButtons_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlButtons_.Controls.Add(this.rbtnDeviceModel_);
            this.pnlButtons_.Controls.Add(this.rbtnDistinctDevice_);
            this.pnlButtons_.Controls.Add(this.rbtnMedia_);
            this.pnlButtons_.Location = new System.Drawing.Point(5, 5);
            this.formLayout_.SetMinimumSize(this.pnlButtons_, new System.Drawing.Size(229, 85));
            this.pnlButtons_.Name = "pnlButtons_";
            this.pnlButtons_.PreferredSize = new System.Drawing.Size(229, 85);
            this.formLayout_.SetPreferredSize(this.pnlButtons_, new System.Drawing.Size(229, 85));
            this.pnlButtons_.Size = new System.Drawing.Size(229, 85);
            this.pnlButtons_.TabIndex = 6;
            // 
            // pnlPlaceholder_
            // 
            this.formLayout_.SetConstraints(this.pnlPlaceholder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPlaceholder_.Location = new System.Drawing.Point(5, 90);
            this.formLayout_.SetMinimumSize(this.pnlPlaceholder_, new System.Drawing.Size(101, 23));
            this.pnlPlaceholder_.Name = "pnlPlaceholder_";
            this.pnlPlaceholder_.PreferredSize = new System.Drawing.Size(101, 23);
            this.formLayout_.SetPreferredSize(this.pnlPlaceholder_, new System.Drawing.Size(101, 23));
            this.pnlPlaceholder_.Size = new System.Drawing.Size(101, 23);
            this.pnlPlaceholder_.TabIndex = 5;
            // 
            // pnlButtonsLayout_
            // 
            this.pnlButtonsLayout_.BottomMargin = 5;
            this.pnlButtonsLayout_.ContainerControl = this.pnlButtons_;
            this.pnlButtonsLayout_.HorzFarMargin = 5;
            this.pnlButtonsLayout_.HorzNearMargin = 5;
            this.pnlButtonsLayout_.TopMargin = 5;
            // 
            // SelectDeviceType
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(239, 119);
            this.Controls.Add(this.pnlPlaceholder_);
            this.Controls.Add(this.pnlButtons_);
            this.Controls.Add(this.btnCancel_);
            this.Controls.Add(this.btnNext_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SelectDeviceType";
            this.Text = "Select Device Type";
            this.Load += new System.EventHandler(this.SelectDeviceType_Load);
            ((System.ComponentModel.ISupportInitialize)(this.formLayout_)).EndInit();
            this.pnlButtons_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlButtonsLayout_)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout formLayout_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnNext_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rbtnMedia_;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rbtnDistinctDevice_;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rbtnDeviceModel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlButtons_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout pnlButtonsLayout_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlPlaceholder_;
    }
}
