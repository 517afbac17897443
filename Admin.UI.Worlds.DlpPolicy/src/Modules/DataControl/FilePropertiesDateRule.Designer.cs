namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    partial class FilePropertiesDateRule
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
		#region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._pnlButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._helpButton = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._btnOK = new Caltavex.UI.Common.Controls.XP.XpButton();
            this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._btnCancel = new Caltavex.UI.Common.Controls.XP.XpButton();
            this._cmbLast = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this._pnlBottomHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._nudLast = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this._explanationLabel = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._pnlRightHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._basicRuleDetails = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.BasicRuleDetails();
            this._rdLast = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._rdBetween = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this._timeBetweenStart = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this._timeBetweenEnd = new Caltavex.UI.Common.Controls.Layout.LayoutTimeControl();
            this._lblAnd = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
            this._pnlButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._cmbLast)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cmbLast.DropDownControl)).BeginInit();
            this._cmbLast.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(((Xceed.Editors.ButtonBackgroundImageType)(2)), ((Xceed.Editors.ButtonImageType)(41)));
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(132, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(16, 16);
            this.dropDownButton1.TabIndex = 1;
            // 
            // _mainGridBagLayout
            // 
            this._mainGridBagLayout.ContainerControl = this;
            this._mainGridBagLayout.SetConstraints(this._pnlButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 4, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._pnlButtonsPanel.Controls.Add(this._helpButton);
            this._pnlButtonsPanel.Controls.Add(this._btnOK);
            this._pnlButtonsPanel.Controls.Add(this.layoutPanel1);
            this._pnlButtonsPanel.Controls.Add(this._btnCancel);
            this._pnlButtonsPanel.Location = new System.Drawing.Point(0, 195);
            this._mainGridBagLayout.SetMinimumSize(this._pnlButtonsPanel, new System.Drawing.Size(500, 35));
            this._pnlButtonsPanel.Name = "_pnlButtonsPanel";
            this._mainGridBagLayout.SetPreferredSize(this._pnlButtonsPanel, new System.Drawing.Size(500, 35));
            this._pnlButtonsPanel.PreferredSize = new System.Drawing.Size(500, 35);
            this._pnlButtonsPanel.Size = new System.Drawing.Size(500, 35);
            this._pnlButtonsPanel.TabIndex = 32;
            // 
            // _helpButton
            // 
            this.gridBagLayout1.SetConstraints(this._helpButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 0, 0), 0, 0, false));
            this._helpButton.Disable = null;
            this._helpButton.Location = new System.Drawing.Point(8, 4);
            this._helpButton.MouseOver = null;
            this._helpButton.Name = "_helpButton";
            this._helpButton.Normal = null;
            this._helpButton.Pressed = false;
            this._helpButton.Selected = null;
            this._helpButton.Size = new System.Drawing.Size(26, 26);
            this._helpButton.TabIndex = 13;
            // 
            // _btnOK
            // 
            this.gridBagLayout1.SetConstraints(this._btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(334, 5);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 12;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // layoutPanel1
            // 
            this.gridBagLayout1.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this.layoutPanel1.Location = new System.Drawing.Point(34, 4);
            this.gridBagLayout1.SetMinimumSize(this.layoutPanel1, new System.Drawing.Size(290, 26));
            this.layoutPanel1.Name = "layoutPanel1";
            this.layoutPanel1.PreferredSize = new System.Drawing.Size(290, 26);
            this.gridBagLayout1.SetPreferredSize(this.layoutPanel1, new System.Drawing.Size(290, 26));
            this.layoutPanel1.Size = new System.Drawing.Size(290, 26);
            this.layoutPanel1.TabIndex = 10;
            // 
            // _btnCancel
            // 
            this.gridBagLayout1.SetConstraints(this._btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 0), 0, 0, false));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(417, 5);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 0;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _cmbLast
            // 
            this._cmbLast.AutosizeColumn = 0;
            this._cmbLast.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.NotSorted, true)});
            this._mainGridBagLayout.SetConstraints(this._cmbLast, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(6, 8, 0, 0), 0, 0, false));
            this._cmbLast.Controls.Add(this.dropDownButton1);
            this._cmbLast.DropDownButton = this.dropDownButton1;
            this._cmbLast.DropDownControl.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this._cmbLast.DropDownControl.TabIndex = 0;
            this._cmbLast.DropDownResizable = false;
            this._cmbLast.Location = new System.Drawing.Point(203, 87);
            this._cmbLast.Name = "_cmbLast";
            this._cmbLast.Size = new System.Drawing.Size(152, 20);
            this._cmbLast.TabIndex = 29;
            this._cmbLast.TextBoxArea.Name = "";
            this._cmbLast.TextBoxArea.TabIndex = 0;
            // 
            // _pnlBottomHolder
            // 
            this._mainGridBagLayout.SetConstraints(this._pnlBottomHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 4, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._pnlBottomHolder.Location = new System.Drawing.Point(0, 132);
            this._mainGridBagLayout.SetMinimumSize(this._pnlBottomHolder, new System.Drawing.Size(500, 63));
            this._pnlBottomHolder.Name = "_pnlBottomHolder";
            this._mainGridBagLayout.SetPreferredSize(this._pnlBottomHolder, new System.Drawing.Size(500, 63));
            this._pnlBottomHolder.PreferredSize = new System.Drawing.Size(500, 63);
            this._pnlBottomHolder.Size = new System.Drawing.Size(500, 63);
            this._pnlBottomHolder.TabIndex = 28;
            // 
            // _nudLast
            // 
            this._nudLast.BackColor = System.Drawing.Color.White;
            this._mainGridBagLayout.SetConstraints(this._nudLast, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 8, 0, 0), 0, 0, false));
            this._nudLast.EnableUnlimited = false;
            this._nudLast.Location = new System.Drawing.Point(95, 87);
            this._nudLast.Max = ((long)(9999999));
            this._nudLast.Min = ((long)(0));
            this._nudLast.Name = "_nudLast";
            this._nudLast.Size = new System.Drawing.Size(102, 20);
            this._nudLast.TabIndex = 26;
            this._nudLast.UnlimitedText = "unlimited";
            this._nudLast.Value = ((long)(0));
            // 
            // _explanationLabel
            // 
            this._explanationLabel.AutoSize = true;
            this._mainGridBagLayout.SetConstraints(this._explanationLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 5, 0, 0), 0, 0, false));
            this._explanationLabel.Location = new System.Drawing.Point(8, 66);
            this._explanationLabel.Name = "_explanationLabel";
            this._explanationLabel.Size = new System.Drawing.Size(68, 13);
            this._explanationLabel.TabIndex = 23;
            this._explanationLabel.Text = "[Explanation]";
            this._explanationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _pnlRightHolder
            // 
            this._mainGridBagLayout.SetConstraints(this._pnlRightHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 2, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 8, 0, 0), 0, 0, false));
            this._pnlRightHolder.Location = new System.Drawing.Point(230, 87);
            this._mainGridBagLayout.SetMinimumSize(this._pnlRightHolder, new System.Drawing.Size(270, 45));
            this._pnlRightHolder.Name = "_pnlRightHolder";
            this._mainGridBagLayout.SetPreferredSize(this._pnlRightHolder, new System.Drawing.Size(270, 45));
            this._pnlRightHolder.PreferredSize = new System.Drawing.Size(270, 45);
            this._pnlRightHolder.Size = new System.Drawing.Size(270, 45);
            this._pnlRightHolder.TabIndex = 31;
            // 
            // _basicRuleDetails
            // 
            this._basicRuleDetails.AutoSize = true;
            this._basicRuleDetails.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._basicRuleDetails.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._mainGridBagLayout.SetConstraints(this._basicRuleDetails, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 0), 0, 0, false));
            this._basicRuleDetails.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this._basicRuleDetails.Location = new System.Drawing.Point(8, 0);
            this._basicRuleDetails.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._mainGridBagLayout.SetMinimumSize(this._basicRuleDetails, new System.Drawing.Size(500, 61));
            this._basicRuleDetails.Name = "_basicRuleDetails";
            this._mainGridBagLayout.SetPreferredSize(this._basicRuleDetails, new System.Drawing.Size(500, 61));
            this._basicRuleDetails.RuleDescription = "";
            this._basicRuleDetails.RuleName = "";
            this._basicRuleDetails.Size = new System.Drawing.Size(492, 70);
            this._basicRuleDetails.TabIndex = 22;
            // 
            // _rdLast
            // 
            this._rdLast.AutoSize = true;
            this._rdLast.Checked = true;
            this._mainGridBagLayout.SetConstraints(this._rdLast, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 8, 0, 0), 0, 0, false));
            this._rdLast.Location = new System.Drawing.Point(10, 88);
            this._rdLast.Name = "_rdLast";
            this._rdLast.Size = new System.Drawing.Size(58, 17);
            this._rdLast.TabIndex = 33;
            this._rdLast.TabStop = true;
            this._rdLast.Text = "Last:";
            this._rdLast.UseVisualStyleBackColor = true;
            this._rdLast.CheckedChanged += new System.EventHandler(this._rdLast_CheckedChanged);
            // 
            // _rdBetween
            // 
            this._rdBetween.AutoSize = true;
            this._mainGridBagLayout.SetConstraints(this._rdBetween, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 8, 0, 0), 0, 0, false));
            this._rdBetween.Location = new System.Drawing.Point(10, 115);
            this._rdBetween.Name = "_rdBetween";
            this._rdBetween.Size = new System.Drawing.Size(85, 17);
            this._rdBetween.TabIndex = 34;
            this._rdBetween.Text = "Between: ";
            this._rdBetween.UseVisualStyleBackColor = true;
            // 
            // _timeBetweenStart
            // 
            this._timeBetweenStart.BackColor = System.Drawing.Color.White;
            this._mainGridBagLayout.SetConstraints(this._timeBetweenStart, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._timeBetweenStart.Location = new System.Drawing.Point(95, 109);
            this._timeBetweenStart.Name = "_timeBetweenStart";
            this._timeBetweenStart.ShowSeconds = false;
            this._timeBetweenStart.Size = new System.Drawing.Size(101, 20);
            this._timeBetweenStart.TabIndex = 35;
            this._timeBetweenStart.Value = new System.DateTime(2008, 9, 22, 10, 26, 28, 451);
            // 
            // _timeBetweenEnd
            // 
            this._timeBetweenEnd.BackColor = System.Drawing.Color.White;
            this._mainGridBagLayout.SetConstraints(this._timeBetweenEnd, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._timeBetweenEnd.Location = new System.Drawing.Point(230, 109);
            this._timeBetweenEnd.Name = "_timeBetweenEnd";
            this._timeBetweenEnd.ShowSeconds = false;
            this._timeBetweenEnd.Size = new System.Drawing.Size(101, 20);
            this._timeBetweenEnd.TabIndex = 36;
            this._timeBetweenEnd.Value = new System.DateTime(2008, 9, 22, 10, 26, 28, 451);
            // 
            // _lblAnd
            // 
            this._lblAnd.AutoSize = true;
            this._mainGridBagLayout.SetConstraints(this._lblAnd, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(4, 0, 4, 0), 0, 0, false));
            this._lblAnd.Location = new System.Drawing.Point(201, 113);
            this._lblAnd.Name = "_lblAnd";
            this._lblAnd.Size = new System.Drawing.Size(25, 13);
            this._lblAnd.TabIndex = 37;
            this._lblAnd.Text = "and";
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this._pnlButtonsPanel;
            // 
            // FilePropertiesDateRule
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.ClientSize = new System.Drawing.Size(500, 230);
            this.Controls.Add(this._lblAnd);
            this.Controls.Add(this._timeBetweenEnd);
            this.Controls.Add(this._timeBetweenStart);
            this.Controls.Add(this._rdBetween);
            this.Controls.Add(this._rdLast);
            this.Controls.Add(this._pnlButtonsPanel);
            this.Controls.Add(this._cmbLast);
            this.Controls.Add(this._pnlBottomHolder);
            this.Controls.Add(this._nudLast);
            this.Controls.Add(this._explanationLabel);
            this.Controls.Add(this._pnlRightHolder);
            this.Controls.Add(this._basicRuleDetails);
            this.MaximizeBox = false;
            this.Name = "FilePropertiesDateRule";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "FilePropertiesDateRule";
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            this._pnlButtonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._cmbLast.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cmbLast)).EndInit();
            this._cmbLast.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion

        private Xceed.Editors.WinButton dropDownButton1;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _rdBetween;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton _rdLast;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlButtonsPanel;
        private Caltavex.UI.Common.Controls.Basic.HelpButton _helpButton;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private Caltavex.UI.Common.Controls.XP.XpButton _btnOK;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel1;
        private Caltavex.UI.Common.Controls.XP.XpButton _btnCancel;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox _cmbLast;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlBottomHolder;
        private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox _nudLast;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel _explanationLabel;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlRightHolder;
        private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.BasicRuleDetails _basicRuleDetails;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _lblAnd;
        private Caltavex.UI.Common.Controls.Layout.LayoutTimeControl _timeBetweenEnd;
        private Caltavex.UI.Common.Controls.Layout.LayoutTimeControl _timeBetweenStart;
	}
}
