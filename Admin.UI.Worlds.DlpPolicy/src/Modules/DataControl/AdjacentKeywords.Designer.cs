namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    partial class AdjacentKeywords
    {
        private System.ComponentModel.IContainer components = null;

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
            Syncfusion.Windows.Forms.Tools.GridBagLayout formLayout;
            Caltavex.UI.Common.Controls.Layout.LayoutPanel panelWeightControl;
            Caltavex.UI.Common.Controls.Layout.LayoutLabel labelDummyWeight;
            Caltavex.UI.Common.Controls.Layout.LayoutPanel panelTop;
            Caltavex.UI.Common.Controls.Layout.LayoutPanel panelMiddle;
            Caltavex.UI.Common.Controls.Layout.LayoutPanel subButtonsPanel;
            Caltavex.UI.Common.Controls.Layout.LayoutLabel spacerLabel;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdjacentKeywords));
            this.helpLabelDistance_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
            this.labelWhatsWeight_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
            this.upDownDistance_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.upDownMinWeight_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.labelDistance_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.labelMinWeight_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.descLabel_ = new Caltavex.UI.Common.Controls.Basic.DescriptionLabel();
            this.labelRuleDesciption_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.labelRuleName_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.textboxRuleName_ = new Xceed.Editors.WinTextBox();
            this.keywordsEditorBtm_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.KeywordsEditor();
            this.keywordsEditor_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.KeywordsEditor();
            this.chkBoxCaseSensitive_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.btnCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnOK_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            formLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            panelWeightControl = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            labelDummyWeight = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            panelTop = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            panelMiddle = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            subButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            spacerLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            Syncfusion.Windows.Forms.Tools.GridBagLayout weightLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            Syncfusion.Windows.Forms.Tools.GridBagLayout buttonsLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            Syncfusion.Windows.Forms.Tools.GridBagLayout topLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            Syncfusion.Windows.Forms.Tools.GridBagLayout middleLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(formLayout)).BeginInit();
            panelWeightControl.SuspendLayout();
            panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textboxRuleName_)).BeginInit();
            panelMiddle.SuspendLayout();
            subButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(weightLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(buttonsLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(topLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(middleLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // formLayout
            // 
            formLayout.ContainerControl = this;
            // 
            // panelWeightControl_
            // 
            formLayout.SetConstraints(panelWeightControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
            panelWeightControl.Controls.Add(labelDummyWeight);
            panelWeightControl.Controls.Add(this.helpLabelDistance_);
            panelWeightControl.Controls.Add(this.labelWhatsWeight_);
            panelWeightControl.Controls.Add(this.upDownDistance_);
            panelWeightControl.Controls.Add(this.upDownMinWeight_);
            panelWeightControl.Controls.Add(this.labelDistance_);
            panelWeightControl.Controls.Add(this.labelMinWeight_);
            panelWeightControl.Location = new System.Drawing.Point(10, 622);
            formLayout.SetMinimumSize(panelWeightControl, new System.Drawing.Size(636, 31));
            panelWeightControl.Name = "panelWeightControl_";
            formLayout.SetPreferredSize(panelWeightControl, new System.Drawing.Size(636, 31));
            panelWeightControl.PreferredSize = new System.Drawing.Size(636, 31);
            panelWeightControl.Size = new System.Drawing.Size(636, 31);
            panelWeightControl.TabIndex = 6;
            // 
            // labelDummyWeight_
            // 
            labelDummyWeight.AutoSize = true;
            weightLayout.SetConstraints(labelDummyWeight, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(6, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            labelDummyWeight.Location = new System.Drawing.Point(0, 0);
            labelDummyWeight.Name = "labelDummyWeight_";
            labelDummyWeight.Size = new System.Drawing.Size(0, 13);
            labelDummyWeight.TabIndex = 7;
            // 
            // helpLabelDistance_
            // 
            this.helpLabelDistance_.AutoSize = true;
            weightLayout.SetConstraints(this.helpLabelDistance_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.helpLabelDistance_.HelpTopic = "HelpTopics_General_Base";
            this.helpLabelDistance_.Location = new System.Drawing.Point(424, 9);
            this.helpLabelDistance_.Name = "helpLabelDistance_";
            this.helpLabelDistance_.Size = new System.Drawing.Size(91, 13);
            this.helpLabelDistance_.TabIndex = 6;
            this.helpLabelDistance_.TabStop = true;
            this.helpLabelDistance_.Text = "What's Distance?";
            this.helpLabelDistance_.Visible = false;
            // 
            // labelWhatsWeight_
            // 
            this.labelWhatsWeight_.AutoSize = true;
            weightLayout.SetConstraints(this.labelWhatsWeight_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelWhatsWeight_.HelpTopic = "HelpTopics_General_Base";
            this.labelWhatsWeight_.Location = new System.Drawing.Point(159, 9);
            this.labelWhatsWeight_.Name = "labelWhatsWeight_";
            this.labelWhatsWeight_.Size = new System.Drawing.Size(86, 13);
            this.labelWhatsWeight_.TabIndex = 6;
            this.labelWhatsWeight_.TabStop = true;
            this.labelWhatsWeight_.Text = "What's Weight ?";
            this.labelWhatsWeight_.Visible = false;
            // 
            // upDownDistance_
            // 
            this.upDownDistance_.BackColor = System.Drawing.Color.White;
            weightLayout.SetConstraints(this.upDownDistance_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.upDownDistance_.EnableUnlimited = false;
            this.upDownDistance_.Location = new System.Drawing.Point(381, 6);
            this.upDownDistance_.Max = ((long)(9999999));
            this.upDownDistance_.Min = ((long)(1));
            this.upDownDistance_.Name = "upDownDistance_";
            this.upDownDistance_.Size = new System.Drawing.Size(43, 19);
            this.upDownDistance_.TabIndex = 50;
            this.upDownDistance_.UnlimitedText = "unlimited";
            this.upDownDistance_.Value = ((long)(1));
            // 
            // upDownMinWeight_
            // 
            this.upDownMinWeight_.BackColor = System.Drawing.Color.White;
            weightLayout.SetConstraints(this.upDownMinWeight_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.upDownMinWeight_.EnableUnlimited = false;
            this.upDownMinWeight_.Location = new System.Drawing.Point(116, 6);
            this.upDownMinWeight_.Max = ((long)(9999999));
            this.upDownMinWeight_.Min = ((long)(1));
            this.upDownMinWeight_.Name = "upDownMinWeight_";
            this.upDownMinWeight_.Size = new System.Drawing.Size(43, 19);
            this.upDownMinWeight_.TabIndex = 50;
            this.upDownMinWeight_.UnlimitedText = "unlimited";
            this.upDownMinWeight_.Value = ((long)(1));
            this.upDownMinWeight_.OnValueChange += new System.EventHandler(this.upDownMinWeight_OnValueChange_);
            // 
            // labelDistance_
            // 
            this.labelDistance_.AutoSize = true;
            weightLayout.SetConstraints(this.labelDistance_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(40, 0, 0, 0), 0, 0, false));
            this.labelDistance_.Location = new System.Drawing.Point(285, 9);
            this.labelDistance_.Name = "labelDistance_";
            this.labelDistance_.Size = new System.Drawing.Size(96, 13);
            this.labelDistance_.TabIndex = 4;
            this.labelDistance_.Text = "Maximum Distance";
            // 
            // labelMinWeight_
            // 
            this.labelMinWeight_.AutoSize = true;
            weightLayout.SetConstraints(this.labelMinWeight_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelMinWeight_.Location = new System.Drawing.Point(0, 9);
            this.labelMinWeight_.Name = "labelMinWeight_";
            this.labelMinWeight_.Size = new System.Drawing.Size(116, 13);
            this.labelMinWeight_.TabIndex = 4;
            this.labelMinWeight_.Text = "Minumum Total Weight";
            // 
            // panelTop_
            // 
            formLayout.SetConstraints(panelTop, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 10, 0), 0, 0, false));
            panelTop.Controls.Add(this.descLabel_);
            panelTop.Controls.Add(this.labelRuleDesciption_);
            panelTop.Controls.Add(this.labelRuleName_);
            panelTop.Controls.Add(this.textboxRuleName_);
            panelTop.Location = new System.Drawing.Point(10, 5);
            formLayout.SetMinimumSize(panelTop, new System.Drawing.Size(636, 96));
            panelTop.Name = "panelTop_";
            panelTop.PreferredSize = new System.Drawing.Size(636, 96);
            formLayout.SetPreferredSize(panelTop, new System.Drawing.Size(636, 96));
            panelTop.Size = new System.Drawing.Size(636, 96);
            panelTop.TabIndex = 5;
            // 
            // descLabel_
            // 
            this.descLabel_.AutoSize = true;
            this.descLabel_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            topLayout.SetConstraints(this.descLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.descLabel_.Description = "Description";
            this.descLabel_.Location = new System.Drawing.Point(88, 42);
            this.descLabel_.Margin = new System.Windows.Forms.Padding(0);
            topLayout.SetMinimumSize(this.descLabel_, new System.Drawing.Size(64, 46));
            this.descLabel_.Name = "descLabel_";
            topLayout.SetPreferredSize(this.descLabel_, new System.Drawing.Size(64, 46));
            this.descLabel_.Size = new System.Drawing.Size(551, 49);
            this.descLabel_.TabIndex = 20;
            // 
            // labelRuleDesciption_
            // 
            this.labelRuleDesciption_.AutoSize = true;
            topLayout.SetConstraints(this.labelRuleDesciption_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelRuleDesciption_.Location = new System.Drawing.Point(0, 42);
            this.labelRuleDesciption_.Name = "labelRuleDesciption_";
            this.labelRuleDesciption_.Size = new System.Drawing.Size(88, 13);
            this.labelRuleDesciption_.TabIndex = 2;
            this.labelRuleDesciption_.Text = "Rule Description:";
            // 
            // labelRuleName_
            // 
            this.labelRuleName_.AutoSize = true;
            topLayout.SetConstraints(this.labelRuleName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.labelRuleName_.Location = new System.Drawing.Point(0, 8);
            this.labelRuleName_.Name = "labelRuleName_";
            this.labelRuleName_.Size = new System.Drawing.Size(63, 13);
            this.labelRuleName_.TabIndex = 1;
            this.labelRuleName_.Text = "Rule Name:";
            // 
            // textboxRuleName_
            // 
            topLayout.SetConstraints(this.textboxRuleName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.textboxRuleName_.DropDownButton = null;
            this.textboxRuleName_.Location = new System.Drawing.Point(88, 8);
            topLayout.SetMinimumSize(this.textboxRuleName_, new System.Drawing.Size(472, 24));
            this.textboxRuleName_.Name = "textboxRuleName_";
            topLayout.SetPreferredSize(this.textboxRuleName_, new System.Drawing.Size(472, 24));
            this.textboxRuleName_.Size = new System.Drawing.Size(548, 24);
            this.textboxRuleName_.TabIndex = 10;
            // 
            // textboxRuleName_.TextBoxArea
            // 
            this.textboxRuleName_.TextBoxArea.Name = "";
            this.textboxRuleName_.TextBoxArea.TabIndex = 0;
            this.textboxRuleName_.TextBoxArea.TextChanged += new System.EventHandler(this.textboxRuleName_TextBoxArea_TextChanged_);
            // 
            // panelMiddle_
            // 
            formLayout.SetConstraints(panelMiddle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
            panelMiddle.Controls.Add(this.keywordsEditorBtm_);
            panelMiddle.Controls.Add(this.keywordsEditor_);
            panelMiddle.Controls.Add(this.chkBoxCaseSensitive_);
            panelMiddle.Location = new System.Drawing.Point(10, 101);
            formLayout.SetMinimumSize(panelMiddle, new System.Drawing.Size(636, 521));
            panelMiddle.Name = "panelMiddle_";
            formLayout.SetPreferredSize(panelMiddle, new System.Drawing.Size(636, 521));
            panelMiddle.PreferredSize = new System.Drawing.Size(636, 521);
            panelMiddle.Size = new System.Drawing.Size(636, 521);
            panelMiddle.TabIndex = 4;
            // 
            // keywordsEditorBtm_
            // 
            middleLayout.SetConstraints(this.keywordsEditorBtm_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.keywordsEditorBtm_.Location = new System.Drawing.Point(0, 235);
            middleLayout.SetMinimumSize(this.keywordsEditorBtm_, new System.Drawing.Size(636, 248));
            this.keywordsEditorBtm_.Name = "keywordsEditorBtm_";
            this.keywordsEditorBtm_.PolicyDef = null;
            middleLayout.SetPreferredSize(this.keywordsEditorBtm_, new System.Drawing.Size(636, 248));
            this.keywordsEditorBtm_.ReadOnlyMode = false;
            this.keywordsEditorBtm_.Size = new System.Drawing.Size(636, 267);
            this.keywordsEditorBtm_.TabIndex = 41;
            // 
            // keywordsEditor_
            // 
            middleLayout.SetConstraints(this.keywordsEditor_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.keywordsEditor_.Location = new System.Drawing.Point(0, 0);
            middleLayout.SetMinimumSize(this.keywordsEditor_, new System.Drawing.Size(561, 216));
            this.keywordsEditor_.Name = "keywordsEditor_";
            this.keywordsEditor_.PolicyDef = null;
            middleLayout.SetPreferredSize(this.keywordsEditor_, new System.Drawing.Size(561, 216));
            this.keywordsEditor_.ReadOnlyMode = false;
            this.keywordsEditor_.Size = new System.Drawing.Size(636, 235);
            this.keywordsEditor_.TabIndex = 41;
            // 
            // chkBoxCaseSensitive_
            // 
            this.chkBoxCaseSensitive_.AutoSize = true;
            this.chkBoxCaseSensitive_.Checked = false;
            this.chkBoxCaseSensitive_.CheckState = System.Windows.Forms.CheckState.Unchecked;
            middleLayout.SetConstraints(this.chkBoxCaseSensitive_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.chkBoxCaseSensitive_.HGap = 6;
            this.chkBoxCaseSensitive_.Location = new System.Drawing.Point(0, 502);
            middleLayout.SetMinimumSize(this.chkBoxCaseSensitive_, new System.Drawing.Size(636, 19));
            this.chkBoxCaseSensitive_.Name = "chkBoxCaseSensitive_";
            middleLayout.SetPreferredSize(this.chkBoxCaseSensitive_, new System.Drawing.Size(636, 19));
            this.chkBoxCaseSensitive_.PreferredSize = new System.Drawing.Size(636, 19);
            this.chkBoxCaseSensitive_.Size = new System.Drawing.Size(636, 19);
            this.chkBoxCaseSensitive_.TabIndex = 40;
            this.chkBoxCaseSensitive_.Text = "Case Sensetive";
            // 
            // subButtonsPanel_
            // 
            formLayout.SetConstraints(subButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
            subButtonsPanel.Controls.Add(spacerLabel);
            subButtonsPanel.Controls.Add(this.btnCancel_);
            subButtonsPanel.Controls.Add(this.btnHelp_);
            subButtonsPanel.Controls.Add(this.btnOK_);
            subButtonsPanel.Location = new System.Drawing.Point(10, 653);
            formLayout.SetMinimumSize(subButtonsPanel, new System.Drawing.Size(636, 31));
            subButtonsPanel.Name = "subButtonsPanel_";
            formLayout.SetPreferredSize(subButtonsPanel, new System.Drawing.Size(636, 31));
            subButtonsPanel.PreferredSize = new System.Drawing.Size(636, 31);
            subButtonsPanel.Size = new System.Drawing.Size(636, 31);
            subButtonsPanel.TabIndex = 3;
            subButtonsPanel.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // spacerLabel_
            // 
            spacerLabel.AutoSize = true;
            buttonsLayout.SetConstraints(spacerLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            spacerLabel.Location = new System.Drawing.Point(22, 8);
            buttonsLayout.SetMinimumSize(spacerLabel, new System.Drawing.Size(0, 13));
            spacerLabel.Name = "spacerLabel_";
            buttonsLayout.SetPreferredSize(spacerLabel, new System.Drawing.Size(0, 13));
            spacerLabel.Size = new System.Drawing.Size(0, 13);
            spacerLabel.TabIndex = 9;
            // 
            // btnCancel_
            // 
            this.btnCancel_.AutoSize = true;
            buttonsLayout.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new System.Drawing.Point(564, 3);
            this.btnCancel_.Name = "btnCancel_";
            this.btnCancel_.Size = new System.Drawing.Size(72, 24);
            this.btnCancel_.TabIndex = 80;
            this.btnCancel_.Text = "Cancel";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            this.btnCancel_.Click += new System.EventHandler(this.buttonCancel_Click_);
            // 
            // btnHelp_
            // 
            buttonsLayout.SetConstraints(this.btnHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnHelp_.Disable = ((System.Drawing.Image)(resources.GetObject("btnHelp_.Disable")));
            this.btnHelp_.HelpTopic = "HelpTopics_General_Base";
            this.btnHelp_.Location = new System.Drawing.Point(0, 4);
            this.btnHelp_.MouseOver = ((System.Drawing.Image)(resources.GetObject("btnHelp_.MouseOver")));
            this.btnHelp_.Name = "btnHelp_";
            this.btnHelp_.Normal = ((System.Drawing.Image)(resources.GetObject("btnHelp_.Normal")));
            this.btnHelp_.Pressed = false;
            this.btnHelp_.Selected = ((System.Drawing.Image)(resources.GetObject("btnHelp_.Selected")));
            this.btnHelp_.Size = new System.Drawing.Size(22, 22);
            this.btnHelp_.TabIndex = 60;
            // 
            // btnOK_
            // 
            this.btnOK_.AutoSize = true;
            buttonsLayout.SetConstraints(this.btnOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnOK_.Enabled = false;
            this.btnOK_.HGap = 15;
            this.btnOK_.Location = new System.Drawing.Point(513, 3);
            this.btnOK_.Name = "btnOK_";
            this.btnOK_.Size = new System.Drawing.Size(51, 24);
            this.btnOK_.TabIndex = 90;
            this.btnOK_.Text = "OK";
            this.btnOK_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            this.btnOK_.Click += new System.EventHandler(this.buttonOK_Click_);
            // 
            // weightLayout
            // 
            weightLayout.ContainerControl = panelWeightControl;
            // 
            // buttonsLayout
            // 
            buttonsLayout.ContainerControl = subButtonsPanel;
            // 
            // topLayout
            // 
            topLayout.ContainerControl = panelTop;
            // 
            // middleLayout
            // 
            middleLayout.ContainerControl = panelMiddle;
            // 
            // AdjacentKeywords
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(223)))), ((int)(((byte)(226)))));
            this.ClientSize = new System.Drawing.Size(656, 684);
            this.Controls.Add(panelWeightControl);
            this.Controls.Add(panelTop);
            this.Controls.Add(panelMiddle);
            this.Controls.Add(subButtonsPanel);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(550, 400);
            this.Name = "PermutatedKeywords";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PermutatedKeywords";
            ((System.ComponentModel.ISupportInitialize)(formLayout)).EndInit();
            panelWeightControl.ResumeLayout(false);
            panelWeightControl.PerformLayout();
            panelTop.ResumeLayout(false);
            panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textboxRuleName_)).EndInit();
            panelMiddle.ResumeLayout(false);
            subButtonsPanel.ResumeLayout(false);
            subButtonsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(weightLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(buttonsLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(topLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(middleLayout)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOK_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelRuleDesciption_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelRuleName_;
        private Xceed.Editors.WinTextBox textboxRuleName_;
        private Caltavex.UI.Common.Controls.Basic.DescriptionLabel descLabel_;
        private Caltavex.UI.Common.Controls.Basic.HelpLink labelWhatsWeight_;
        private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox upDownMinWeight_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelMinWeight_;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox chkBoxCaseSensitive_;
        private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.KeywordsEditor keywordsEditor_;
        private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.KeywordsEditor keywordsEditorBtm_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton btnHelp_;
        private Caltavex.UI.Common.Controls.Basic.HelpLink helpLabelDistance_;
        private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox upDownDistance_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelDistance_;
    }
}
