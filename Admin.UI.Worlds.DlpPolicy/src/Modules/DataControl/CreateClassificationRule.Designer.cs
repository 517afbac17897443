namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    partial class CreateClassificationRule
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateClassificationRule));
            this.GB_Form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._subButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._layoutDummyLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._buttonCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._buttonHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.layoutLabel1 = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._layoutCenter = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.layoutRadioPanels = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._pushUpPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._rbDataFingerPrint = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._labelDescription = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._comboFileProps = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this._radioPattern = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._radioFileProps = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._radioFileType = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._radioKeywords = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.GB_Center = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GB_SubButtonPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GB_RadioControls = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).BeginInit();
            this._subButtonsPanel.SuspendLayout();
            this._layoutCenter.SuspendLayout();
            this.layoutRadioPanels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._comboFileProps)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._comboFileProps.DropDownControl)).BeginInit();
            this._comboFileProps.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Center)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_SubButtonPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_RadioControls)).BeginInit();
            this.SuspendLayout();
            // 
            // GB_Form
            // 
            this.GB_Form.ContainerControl = this;
            this.GB_Form.SetConstraints(this._subButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 5), 0, 0, false));
            // 
            // _subButtonsPanel
            // 
            this._subButtonsPanel.Controls.Add(this._layoutDummyLabel);
            this._subButtonsPanel.Controls.Add(this._buttonOK);
            this._subButtonsPanel.Controls.Add(this._buttonCancel);
            this._subButtonsPanel.Controls.Add(this._buttonHelp);
            this._subButtonsPanel.Controls.Add(this.layoutLabel1);
            this._subButtonsPanel.Location = new System.Drawing.Point(5, 204);
            this.GB_Form.SetMinimumSize(this._subButtonsPanel, new System.Drawing.Size(365, 32));
            this._subButtonsPanel.Name = "_subButtonsPanel";
            this._subButtonsPanel.PreferredSize = new System.Drawing.Size(365, 32);
            this.GB_Form.SetPreferredSize(this._subButtonsPanel, new System.Drawing.Size(365, 32));
            this._subButtonsPanel.Size = new System.Drawing.Size(365, 32);
            this._subButtonsPanel.TabIndex = 6;
            this._subButtonsPanel.UIStyle = Xceed.UI.UIStyle.WindowsClassic;
            // 
            // _layoutDummyLabel
            // 
            this._layoutDummyLabel.AutoSize = true;
            this.GB_SubButtonPanel.SetConstraints(this._layoutDummyLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._layoutDummyLabel.Location = new System.Drawing.Point(0, 0);
            this._layoutDummyLabel.Name = "_layoutDummyLabel";
            this._layoutDummyLabel.Size = new System.Drawing.Size(0, 13);
            this._layoutDummyLabel.TabIndex = 9;
            // 
            // _buttonOK
            // 
            this._buttonOK.AutoSize = true;
            this.GB_SubButtonPanel.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOK.HGap = 15;
            this._buttonOK.Location = new System.Drawing.Point(243, 4);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(50, 24);
            this._buttonOK.TabIndex = 1;
            this._buttonOK.Text = "OK";
            this._buttonOK.UIStyle = Xceed.UI.UIStyle.WindowsClassic;
            // 
            // _buttonCancel
            // 
            this._buttonCancel.AutoSize = true;
            this.GB_SubButtonPanel.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.HGap = 15;
            this._buttonCancel.Location = new System.Drawing.Point(293, 4);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(72, 24);
            this._buttonCancel.TabIndex = 0;
            this._buttonCancel.Text = "Cancel";
            this._buttonCancel.UIStyle = Xceed.UI.UIStyle.WindowsClassic;
            // 
            // _buttonHelp
            // 
            this.GB_SubButtonPanel.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
            this._buttonHelp.Location = new System.Drawing.Point(0, 5);
            this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this._buttonHelp.Name = "_buttonHelp";
            this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
            this._buttonHelp.Pressed = false;
            this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
            this._buttonHelp.Size = new System.Drawing.Size(22, 22);
            this._buttonHelp.TabIndex = 6;
            // 
            // layoutLabel1
            // 
            this.layoutLabel1.AutoSize = true;
            this.layoutLabel1.Location = new System.Drawing.Point(0, 0);
            this.layoutLabel1.Name = "layoutLabel1";
            this.layoutLabel1.Size = new System.Drawing.Size(0, 13);
            this.layoutLabel1.TabIndex = 5;
            // 
            // _layoutCenter
            // 
            this.GB_Form.SetConstraints(this._layoutCenter, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._layoutCenter.Controls.Add(this.layoutRadioPanels);
            this._layoutCenter.Location = new System.Drawing.Point(0, 0);
            this.GB_Form.SetMinimumSize(this._layoutCenter, new System.Drawing.Size(375, 204));
            this._layoutCenter.Name = "_layoutCenter";
            this._layoutCenter.PreferredSize = new System.Drawing.Size(375, 204);
            this.GB_Form.SetPreferredSize(this._layoutCenter, new System.Drawing.Size(375, 204));
            this._layoutCenter.Size = new System.Drawing.Size(375, 204);
            this._layoutCenter.TabIndex = 7;
            // 
            // layoutRadioPanels
            // 
            this.GB_Center.SetConstraints(this.layoutRadioPanels, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 5, 0), 0, 0, false));
            this.layoutRadioPanels.Controls.Add(this._pushUpPanel);
            this.layoutRadioPanels.Controls.Add(this._rbDataFingerPrint);
            this.layoutRadioPanels.Controls.Add(this._labelDescription);
            this.layoutRadioPanels.Controls.Add(this._comboFileProps);
            this.layoutRadioPanels.Controls.Add(this._radioPattern);
            this.layoutRadioPanels.Controls.Add(this._radioFileProps);
            this.layoutRadioPanels.Controls.Add(this._radioFileType);
            this.layoutRadioPanels.Controls.Add(this._radioKeywords);
            this.layoutRadioPanels.Location = new System.Drawing.Point(5, 5);
            this.GB_Center.SetMinimumSize(this.layoutRadioPanels, new System.Drawing.Size(365, 199));
            this.layoutRadioPanels.Name = "layoutRadioPanels";
            this.GB_Center.SetPreferredSize(this.layoutRadioPanels, new System.Drawing.Size(365, 199));
            this.layoutRadioPanels.PreferredSize = new System.Drawing.Size(365, 199);
            this.layoutRadioPanels.Size = new System.Drawing.Size(365, 199);
            this.layoutRadioPanels.TabIndex = 0;
            // 
            // _pushUpPanel
            // 
            this.GB_RadioControls.SetConstraints(this._pushUpPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 10, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._pushUpPanel.Location = new System.Drawing.Point(79, 168);
            this._pushUpPanel.Name = "_pushUpPanel";
            this._pushUpPanel.PreferredSize = new System.Drawing.Size(39, 13);
            this._pushUpPanel.Size = new System.Drawing.Size(39, 13);
            this._pushUpPanel.TabIndex = 85;
            // 
            // _rbDataFingerPrint
            // 
            this._rbDataFingerPrint.AutoSize = true;
            this.GB_RadioControls.SetConstraints(this._rbDataFingerPrint, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 9, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._rbDataFingerPrint.Location = new System.Drawing.Point(42, 134);
            this._rbDataFingerPrint.Name = "_rbDataFingerPrint";
            this._rbDataFingerPrint.Size = new System.Drawing.Size(109, 17);
            this._rbDataFingerPrint.TabIndex = 9;
            this._rbDataFingerPrint.TabStop = true;
            this._rbDataFingerPrint.Text = "datafingerprint";
            this._rbDataFingerPrint.UseVisualStyleBackColor = true;
            this._rbDataFingerPrint.CheckedChanged += new System.EventHandler(this._rbDataFingerPrint_CheckedChanged);
            // 
            // _labelDescription
            // 
            this._labelDescription.AutoSize = true;
            this.GB_RadioControls.SetConstraints(this._labelDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 10), 0, 0, false));
            this._labelDescription.Location = new System.Drawing.Point(42, 15);
            this._labelDescription.Name = "_labelDescription";
            this._labelDescription.Size = new System.Drawing.Size(267, 13);
            this._labelDescription.TabIndex = 1;
            this._labelDescription.Text = "Select the type of classification rule you want to create:";
            // 
            // _comboFileProps
            // 
            this._comboFileProps.AutosizeColumn = 0;
            this._comboFileProps.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.GB_RadioControls.SetConstraints(this._comboFileProps, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._comboFileProps.Controls.Add(this.dropDownButton1);
            this._comboFileProps.DropDownButton = this.dropDownButton1;
            this._comboFileProps.DropDownControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._comboFileProps.DropDownControl.TabIndex = 0;
            this._comboFileProps.DropDownResizable = false;
            this._comboFileProps.Enabled = false;
            this._comboFileProps.Location = new System.Drawing.Point(155, 88);
            this._comboFileProps.MaxDropDownItems = 8;
            this._comboFileProps.Name = "_comboFileProps";
            this._comboFileProps.Size = new System.Drawing.Size(167, 20);
            this._comboFileProps.TabIndex = 70;
            this._comboFileProps.TextBoxArea.BackColor = System.Drawing.Color.White;
            this._comboFileProps.TextBoxArea.Name = "";
            this._comboFileProps.TextBoxArea.ReadOnly = true;
            this._comboFileProps.TextBoxArea.TabIndex = 0;
            this._comboFileProps.UIStyle = Xceed.UI.UIStyle.WindowsClassic;
            this._comboFileProps.SelectedItemChanged += new System.EventHandler(this._comboFileProps_SelectedItemChanged);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(149, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(16, 18);
            this.dropDownButton1.TabIndex = 2;
            // 
            // _radioPattern
            // 
            this._radioPattern.AutoSize = true;
            this.GB_RadioControls.SetConstraints(this._radioPattern, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._radioPattern.Location = new System.Drawing.Point(42, 110);
            this._radioPattern.Name = "_radioPattern";
            this._radioPattern.Size = new System.Drawing.Size(71, 24);
            this._radioPattern.TabIndex = 8;
            this._radioPattern.TabStop = true;
            this._radioPattern.Text = "Pattern";
            this._radioPattern.UseVisualStyleBackColor = true;
            this._radioPattern.CheckedChanged += new System.EventHandler(this._radioPattern_CheckedChanged);
            // 
            // _radioFileProps
            // 
            this._radioFileProps.AutoSize = true;
            this.GB_RadioControls.SetConstraints(this._radioFileProps, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._radioFileProps.Location = new System.Drawing.Point(42, 86);
            this._radioFileProps.Name = "_radioFileProps";
            this._radioFileProps.Size = new System.Drawing.Size(113, 24);
            this._radioFileProps.TabIndex = 5;
            this._radioFileProps.TabStop = true;
            this._radioFileProps.Text = "File Properties:";
            this._radioFileProps.UseVisualStyleBackColor = true;
            this._radioFileProps.CheckedChanged += new System.EventHandler(this._radioFileProps_CheckedChanged);
            // 
            // _radioFileType
            // 
            this._radioFileType.AutoSize = true;
            this.GB_RadioControls.SetConstraints(this._radioFileType, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._radioFileType.Location = new System.Drawing.Point(42, 62);
            this._radioFileType.Name = "_radioFileType";
            this._radioFileType.Size = new System.Drawing.Size(82, 24);
            this._radioFileType.TabIndex = 4;
            this._radioFileType.TabStop = true;
            this._radioFileType.Text = "File Type";
            this._radioFileType.UseVisualStyleBackColor = true;
            this._radioFileType.CheckedChanged += new System.EventHandler(this._radioFileType_CheckedChanged);
            // 
            // _radioKeywords
            // 
            this._radioKeywords.AutoSize = true;
            this.GB_RadioControls.SetConstraints(this._radioKeywords, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._radioKeywords.Location = new System.Drawing.Point(42, 38);
            this._radioKeywords.Name = "_radioKeywords";
            this._radioKeywords.Size = new System.Drawing.Size(85, 24);
            this._radioKeywords.TabIndex = 2;
            this._radioKeywords.TabStop = true;
            this._radioKeywords.Text = "Keywords";
            this._radioKeywords.UseVisualStyleBackColor = true;
            this._radioKeywords.CheckedChanged += new System.EventHandler(this._radioKeywords_CheckedChanged);
            // 
            // GB_Center
            // 
            this.GB_Center.ContainerControl = this._layoutCenter;
            // 
            // GB_SubButtonPanel
            // 
            this.GB_SubButtonPanel.ContainerControl = this._subButtonsPanel;
            // 
            // GB_RadioControls
            // 
            this.GB_RadioControls.ContainerControl = this.layoutRadioPanels;
            // 
            // CreateClassificationRule
            // 
            this.AcceptButton = this._buttonOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(223)))), ((int)(((byte)(226)))));
            this.CancelButton = this._buttonCancel;
            this.ClientSize = new System.Drawing.Size(375, 241);
            this.Controls.Add(this._layoutCenter);
            this.Controls.Add(this._subButtonsPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateClassificationRule";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create Classification Rule";
            this.Load += new System.EventHandler(this.CreateClassificationRule_Load);
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).EndInit();
            this._subButtonsPanel.ResumeLayout(false);
            this._subButtonsPanel.PerformLayout();
            this._layoutCenter.ResumeLayout(false);
            this.layoutRadioPanels.ResumeLayout(false);
            this.layoutRadioPanels.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._comboFileProps.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._comboFileProps)).EndInit();
            this._comboFileProps.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GB_Center)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_SubButtonPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_RadioControls)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Form;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _layoutCenter;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _subButtonsPanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonOK;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonCancel;
        private Caltavex.UI.Common.Controls.Basic.HelpButton _buttonHelp;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel layoutLabel1;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Center;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _layoutDummyLabel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_SubButtonPanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutRadioPanels;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _radioPattern;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _radioFileProps;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _radioFileType;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _radioKeywords;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_RadioControls;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelDescription;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox _comboFileProps;
        private Xceed.Editors.WinButton dropDownButton1;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pushUpPanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _rbDataFingerPrint;
    }
}
