namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    partial class DiscoverySettings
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
            this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblHeader_ = new System.Windows.Forms.Label();
            this.gridClassifications_ = new Xceed.Grid.GridControl();
            this.logLimitLabel1_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.logLimitLabel2_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.LogLimitUpDownBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.chkboxLogLimit_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.revisionNumber_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.buttonRescan_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.revisionLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.monitoringActionDrpDn_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton2 = new Xceed.Editors.WinButton();
            this.monitoringLevelDrpDn_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.settingsNote_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.monitoringLevelLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.monitoringActionLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.settingsLabel_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.buttonRemove_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.buttonAdd_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.helpLinkLabel_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridClassifications_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitoringActionDrpDn_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitoringActionDrpDn_.DropDownControl)).BeginInit();
            this.monitoringActionDrpDn_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.monitoringLevelDrpDn_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitoringLevelDrpDn_.DropDownControl)).BeginInit();
            this.monitoringLevelDrpDn_.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainGridBagLayout_
            // 
            this.mainGridBagLayout_.BottomMargin = 5;
            this.mainGridBagLayout_.ContainerControl = this;
            this.mainGridBagLayout_.HorzFarMargin = 5;
            this.mainGridBagLayout_.HorzNearMargin = 5;
            this.mainGridBagLayout_.TopMargin = 5;
            // 
            // lblHeader_
            // 
            this.lblHeader_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.lblHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 5, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.lblHeader_.Location = new System.Drawing.Point(5, 57);
            this.lblHeader_.Name = "_lblHeader";
            this.lblHeader_.Padding = new System.Windows.Forms.Padding(3);
            this.lblHeader_.Size = new System.Drawing.Size(64, 19);
            this.lblHeader_.TabIndex = 0;
            this.lblHeader_.Text = "_lblHeader";
            // 
            // gridClassifications_
            // 
            this.gridClassifications_.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.mainGridBagLayout_.SetConstraints(this.gridClassifications_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 6, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.gridClassifications_.Location = new System.Drawing.Point(5, 81);
            this.mainGridBagLayout_.SetMinimumSize(this.gridClassifications_, new System.Drawing.Size(429, 10));
            this.gridClassifications_.Name = "_gridClassifications";
            this.gridClassifications_.OverrideUIStyle = false;
            this.gridClassifications_.Padding = new System.Windows.Forms.Padding(3);
            this.mainGridBagLayout_.SetPreferredSize(this.gridClassifications_, new System.Drawing.Size(531, 100));
            this.gridClassifications_.Size = new System.Drawing.Size(618, 100);
            this.gridClassifications_.TabIndex = 11;
            this.gridClassifications_.SelectedRowsChanged += new System.EventHandler(this.gridClassifications_SelectedRowsChanged_);
            // 
            // logLimitLabel1_
            // 
            this.logLimitLabel1_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.logLimitLabel1_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 7, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.logLimitLabel1_.Location = new System.Drawing.Point(27, 287);
            this.logLimitLabel1_.Name = "_logLimitLabel1";
            this.logLimitLabel1_.Size = new System.Drawing.Size(80, 13);
            this.logLimitLabel1_.TabIndex = 24;
            this.logLimitLabel1_.Text = "_logLimitLabel1";
            // 
            // logLimitLabel2_
            // 
            this.logLimitLabel2_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.logLimitLabel2_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 7, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 3, 0, 0), 0, 0, false));
            this.logLimitLabel2_.Location = new System.Drawing.Point(275, 289);
            this.logLimitLabel2_.Name = "_logLimitLabel2";
            this.logLimitLabel2_.Size = new System.Drawing.Size(74, 13);
            this.logLimitLabel2_.TabIndex = 23;
            this.logLimitLabel2_.Text = "_logLimitLabel";
            // 
            // LogLimitUpDownBox_
            // 
            this.LogLimitUpDownBox_.BackColor = System.Drawing.Color.White;
            this.mainGridBagLayout_.SetConstraints(this.LogLimitUpDownBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 7, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 3, 0, 0), 0, 0, false));
            this.LogLimitUpDownBox_.EnableUnlimited = false;
            this.LogLimitUpDownBox_.Location = new System.Drawing.Point(228, 285);
            this.LogLimitUpDownBox_.Max = ((long)(9999999));
            this.LogLimitUpDownBox_.Min = ((long)(0));
            this.LogLimitUpDownBox_.Name = "_LogLimitUpDownBox";
            this.LogLimitUpDownBox_.Size = new System.Drawing.Size(42, 20);
            this.LogLimitUpDownBox_.TabIndex = 22;
            this.LogLimitUpDownBox_.UnlimitedText = "unlimited";
            this.LogLimitUpDownBox_.Value = ((long)(0));
            this.LogLimitUpDownBox_.OnValueChange += new System.EventHandler(this.LogLimitUpDownBox_OnValueChange_);
            // 
            // chkboxLogLimit_
            // 
            this.chkboxLogLimit_.Checked = false;
            this.chkboxLogLimit_.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.mainGridBagLayout_.SetConstraints(this.chkboxLogLimit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.chkboxLogLimit_.HGap = 0;
            this.chkboxLogLimit_.Location = new System.Drawing.Point(5, 282);
            this.chkboxLogLimit_.Name = "_chkboxLogLimit";
            this.chkboxLogLimit_.PreferredSize = new System.Drawing.Size(22, 24);
            this.chkboxLogLimit_.Size = new System.Drawing.Size(22, 24);
            this.chkboxLogLimit_.TabIndex = 21;
            this.chkboxLogLimit_.CheckedChanged += new System.EventHandler(this.chkboxLogLimit_CheckedChanged_);
            // 
            // revisionNumber_
            // 
            this.revisionNumber_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.revisionNumber_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 8, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.revisionNumber_.Location = new System.Drawing.Point(110, 316);
            this.revisionNumber_.Name = "_revisionNumber";
            this.revisionNumber_.Size = new System.Drawing.Size(13, 13);
            this.revisionNumber_.TabIndex = 20;
            this.revisionNumber_.Text = "0";
            // 
            // buttonRescan_
            // 
            this.buttonRescan_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.buttonRescan_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 8, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.buttonRescan_.HGap = 15;
            this.buttonRescan_.Location = new System.Drawing.Point(228, 311);
            this.buttonRescan_.Name = "_buttonRescan";
            this.buttonRescan_.Size = new System.Drawing.Size(114, 23);
            this.buttonRescan_.TabIndex = 19;
            this.buttonRescan_.Text = "_buttonRescan";
            this.buttonRescan_.Click += new System.EventHandler(this.buttonRescan_Click_);
            this.buttonRescan_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // revisionLabel_
            // 
            this.revisionLabel_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.revisionLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.revisionLabel_.Location = new System.Drawing.Point(5, 316);
            this.revisionLabel_.Name = "_revisionLabel";
            this.revisionLabel_.Size = new System.Drawing.Size(75, 13);
            this.revisionLabel_.TabIndex = 18;
            this.revisionLabel_.Text = "_revisionLabel";
            // 
            // monitoringActionDrpDn_
            // 
            this.monitoringActionDrpDn_.AllowFreeText = false;
            this.monitoringActionDrpDn_.AutosizeColumn = 0;
            this.monitoringActionDrpDn_.BackColor = System.Drawing.SystemColors.Window;
            this.monitoringActionDrpDn_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.mainGridBagLayout_.SetConstraints(this.monitoringActionDrpDn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 5, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.monitoringActionDrpDn_.Controls.Add(this.dropDownButton2);
            this.monitoringActionDrpDn_.DropDownButton = this.dropDownButton2;
            // 
            // 
            // 
            this.monitoringActionDrpDn_.DropDownControl.TabIndex = 0;
            this.monitoringActionDrpDn_.DropDownControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.monitoringActionDrpDn_.DropDownResizable = false;
            this.monitoringActionDrpDn_.Location = new System.Drawing.Point(228, 237);
            this.monitoringActionDrpDn_.Name = "_monitoringActionDrpDn";
            this.monitoringActionDrpDn_.Size = new System.Drawing.Size(136, 20);
            this.monitoringActionDrpDn_.TabIndex = 17;
            // 
            // 
            // 
            this.monitoringActionDrpDn_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.monitoringActionDrpDn_.TextBoxArea.HideCaret = true;
            this.monitoringActionDrpDn_.TextBoxArea.Name = "";
            this.monitoringActionDrpDn_.TextBoxArea.ReadOnly = true;
            this.monitoringActionDrpDn_.TextBoxArea.TabIndex = 0;
            this.monitoringActionDrpDn_.SelectedIndexChanged += new System.EventHandler(this.monitoringActionDrpDn_SelectedIndexChanged_);
            // 
            // dropDownButton2
            // 
            this.dropDownButton2.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton2.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
            this.dropDownButton2.CanSelect = false;
            this.dropDownButton2.CausesValidation = false;
            this.dropDownButton2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton2.Location = new System.Drawing.Point(116, 0);
            this.dropDownButton2.Name = "dropDownButton2";
            this.dropDownButton2.Size = new System.Drawing.Size(16, 16);
            this.dropDownButton2.TabIndex = 1;
            // 
            // monitoringLevelDrpDn_
            // 
            this.monitoringLevelDrpDn_.AllowFreeText = false;
            this.monitoringLevelDrpDn_.AutosizeColumn = 0;
            this.monitoringLevelDrpDn_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.mainGridBagLayout_.SetConstraints(this.monitoringLevelDrpDn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 6, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.monitoringLevelDrpDn_.Controls.Add(this.dropDownButton1);
            this.monitoringLevelDrpDn_.DropDownButton = this.dropDownButton1;
            // 
            // 
            // 
            this.monitoringLevelDrpDn_.DropDownControl.TabIndex = 0;
            this.monitoringLevelDrpDn_.DropDownControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.monitoringLevelDrpDn_.DropDownResizable = false;
            this.monitoringLevelDrpDn_.Location = new System.Drawing.Point(228, 262);
            this.monitoringLevelDrpDn_.Name = "_monitoringLevelDrpDn";
            this.monitoringLevelDrpDn_.Size = new System.Drawing.Size(135, 20);
            this.monitoringLevelDrpDn_.TabIndex = 16;
            // 
            // 
            // 
            this.monitoringLevelDrpDn_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.monitoringLevelDrpDn_.TextBoxArea.HideCaret = true;
            this.monitoringLevelDrpDn_.TextBoxArea.Name = "";
            this.monitoringLevelDrpDn_.TextBoxArea.ReadOnly = true;
            this.monitoringLevelDrpDn_.TextBoxArea.TabIndex = 0;
            this.monitoringLevelDrpDn_.SelectedIndexChanged += new System.EventHandler(this.monitoringLevelDrpDn_SelectedIndexChanged_);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(115, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(16, 16);
            this.dropDownButton1.TabIndex = 1;
            // 
            // settingsNote_
            // 
            this.mainGridBagLayout_.SetConstraints(this.settingsNote_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 9, 6, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.settingsNote_.Location = new System.Drawing.Point(5, 339);
            this.settingsNote_.Margin = new System.Windows.Forms.Padding(3, 15, 3, 3);
            this.settingsNote_.Name = "_settingsNote";
            this.mainGridBagLayout_.SetPreferredSize(this.settingsNote_, new System.Drawing.Size(618, 14));
            this.mainGridBagLayout_.SetMinimumSize(this.settingsNote_, new System.Drawing.Size(618, 14));
            this.settingsNote_.Size = new System.Drawing.Size(618, 14);
            this.settingsNote_.TabIndex = 15;
            this.settingsNote_.Text = "_settingsNote";
            // 
            // monitoringLevelLabel_
            // 
            this.monitoringLevelLabel_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.monitoringLevelLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.monitoringLevelLabel_.Location = new System.Drawing.Point(5, 263);
            this.monitoringLevelLabel_.Margin = new System.Windows.Forms.Padding(3);
            this.monitoringLevelLabel_.Name = "_monitoringLevelLabel";
            this.monitoringLevelLabel_.Size = new System.Drawing.Size(113, 13);
            this.monitoringLevelLabel_.TabIndex = 14;
            this.monitoringLevelLabel_.Text = "_monitoringLevelLabel";
            // 
            // monitoringActionLabel_
            // 
            this.monitoringActionLabel_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.monitoringActionLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 3, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.monitoringActionLabel_.Location = new System.Drawing.Point(5, 240);
            this.monitoringActionLabel_.Margin = new System.Windows.Forms.Padding(3);
            this.monitoringActionLabel_.Name = "_monitoringActionLabel";
            this.monitoringActionLabel_.Size = new System.Drawing.Size(117, 13);
            this.monitoringActionLabel_.TabIndex = 13;
            this.monitoringActionLabel_.Text = "_monitoringActionLabel";
            // 
            // settingsLabel_
            // 
            this.settingsLabel_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.settingsLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 5, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.settingsLabel_.Location = new System.Drawing.Point(5, 219);
            this.settingsLabel_.Margin = new System.Windows.Forms.Padding(3);
            this.settingsLabel_.Name = "_settingsLabel";
            this.settingsLabel_.Size = new System.Drawing.Size(75, 13);
            this.settingsLabel_.TabIndex = 12;
            this.settingsLabel_.Text = "_settingsLabel";
            // 
            // buttonRemove_
            // 
            this.buttonRemove_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.buttonRemove_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 10), 0, 0, false));
            this.buttonRemove_.HGap = 15;
            this.buttonRemove_.Location = new System.Drawing.Point(110, 186);
            this.buttonRemove_.Name = "_buttonRemove";
            this.buttonRemove_.Size = new System.Drawing.Size(118, 23);
            this.buttonRemove_.TabIndex = 1;
            this.buttonRemove_.Text = "_buttonRemove";
            this.buttonRemove_.Click += new System.EventHandler(this.buttonRemove_Click_);
            this.buttonRemove_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // buttonAdd_
            // 
            this.buttonAdd_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.buttonAdd_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 10, 10), 0, 0, false));
            this.buttonAdd_.HGap = 15;
            this.buttonAdd_.Location = new System.Drawing.Point(5, 186);
            this.buttonAdd_.Name = "_buttonAdd";
            this.buttonAdd_.Size = new System.Drawing.Size(95, 23);
            this.buttonAdd_.TabIndex = 0;
            this.buttonAdd_.Text = "_buttonAdd";
            this.buttonAdd_.Click += new System.EventHandler(this.buttonAdd_Click_);
            this.buttonAdd_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // helpLinkLabel_
            // 
            this.helpLinkLabel_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.helpLinkLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 8, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.helpLinkLabel_.Location = new System.Drawing.Point(403, 313);
            this.helpLinkLabel_.Name = "_helpLinkLabel";
            this.helpLinkLabel_.Size = new System.Drawing.Size(87, 13);
            this.helpLinkLabel_.TabIndex = 25;
            this.helpLinkLabel_.TabStop = true;
            this.helpLinkLabel_.Text = "What is rescan ?";
            // 
            // DiscoverySettings
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.helpLinkLabel_);
            this.Controls.Add(this.logLimitLabel1_);
            this.Controls.Add(this.logLimitLabel2_);
            this.Controls.Add(this.LogLimitUpDownBox_);
            this.Controls.Add(this.chkboxLogLimit_);
            this.Controls.Add(this.revisionNumber_);
            this.Controls.Add(this.buttonRescan_);
            this.Controls.Add(this.revisionLabel_);
            this.Controls.Add(this.monitoringActionDrpDn_);
            this.Controls.Add(this.monitoringLevelDrpDn_);
            this.Controls.Add(this.settingsNote_);
            this.Controls.Add(this.monitoringLevelLabel_);
            this.Controls.Add(this.monitoringActionLabel_);
            this.Controls.Add(this.settingsLabel_);
            this.Controls.Add(this.buttonRemove_);
            this.Controls.Add(this.buttonAdd_);
            this.Controls.Add(this.gridClassifications_);
            this.Controls.Add(this.lblHeader_);
            this.Name = "DiscoverySettings";
            this.Size = new System.Drawing.Size(628, 410);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridClassifications_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitoringActionDrpDn_.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitoringActionDrpDn_)).EndInit();
            this.monitoringActionDrpDn_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.monitoringLevelDrpDn_.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.monitoringLevelDrpDn_)).EndInit();
            this.monitoringLevelDrpDn_.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
        private System.Windows.Forms.Label lblHeader_;
        private Xceed.Grid.GridControl gridClassifications_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonRemove_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonAdd_;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel settingsLabel_;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel settingsNote_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel monitoringLevelLabel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel monitoringActionLabel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox monitoringActionDrpDn_;
        private Xceed.Editors.WinButton dropDownButton2;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox monitoringLevelDrpDn_;
        private Xceed.Editors.WinButton dropDownButton1;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonRescan_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel revisionLabel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel revisionNumber_;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox chkboxLogLimit_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel logLimitLabel2_;
        private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox LogLimitUpDownBox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel logLimitLabel1_;
        private Caltavex.UI.Common.Controls.Basic.HelpLink helpLinkLabel_;
    }
}
