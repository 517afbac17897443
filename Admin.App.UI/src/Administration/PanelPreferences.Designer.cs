using System.Drawing;
using System.Windows.Forms;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.UI.Common.Controls.Layout;
namespace Caltavex.Protector.Admin.App.UI.Administration
{
    public partial class PanelPreferences
    {
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutMain_;
        private System.Windows.Forms.Panel pnlBottomPlaceholder_;
        private System.ComponentModel.IContainer components;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbSystemLanguage_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutSystemLanguage_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblSystemLanguage_;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox cbLanguages_;
        private Xceed.Editors.WinButton dropDownButton1;
        private System.Windows.Forms.Panel panel4;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout deafultPolicyGridBagLayout_;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox defaultPolicyGroupBox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox policiesComboBox_;
        private Xceed.Editors.WinButton winButton1;
        private System.Windows.Forms.Panel defaultPolicyPlaceHolder_;
        private System.Windows.Forms.Panel panel2;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox gbPolicySavingOptions_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutPolicySavingOptions_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblPathToStore_;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox cbxPublishToShare_;
        private Xceed.Editors.WinTextBox textBoxStorePoliciesPath_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnBrowsePathToStore_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnBrowseExePath_;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox cbxRunExeAfterPublish_;
        private Xceed.Editors.WinTextBox textBoxExePath_;
        private System.Windows.Forms.FolderBrowserDialog folderBrowser_;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox cbxServerPublish_;
        private Caltavex.UI.Common.Controls.Basic.HelpLink helpLinkPublishPolicy_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblServerPublishText_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel defaultPolicylbl_;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridBagLayoutMain_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlBottomPlaceholder_ = new System.Windows.Forms.Panel();
            this.gbSystemLanguage_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.cbLanguages_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.lblSystemLanguage_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.defaultPolicyGroupBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.policiesComboBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.winButton1 = new Xceed.Editors.WinButton();
            this.defaultPolicyPlaceHolder_ = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gbPolicySavingOptions_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.helpLinkPublishPolicy_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
            this.lblServerPublishText_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.textBoxExePath_ = new Xceed.Editors.WinTextBox();
            this.btnBrowseExePath_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.cbxRunExeAfterPublish_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.btnBrowsePathToStore_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.textBoxStorePoliciesPath_ = new Xceed.Editors.WinTextBox();
            this.lblPathToStore_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.cbxPublishToShare_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.cbxServerPublish_ = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            this.gridBagLayoutSystemLanguage_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.deafultPolicyGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayoutPolicySavingOptions_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.folderBrowser_ = new System.Windows.Forms.FolderBrowserDialog();
            this.defaultPolicylbl_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain_)).BeginInit();
            this.gbSystemLanguage_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbLanguages_)).BeginInit();
            this.cbLanguages_.SuspendLayout();
            this.defaultPolicyGroupBox_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.policiesComboBox_)).BeginInit();
            this.policiesComboBox_.SuspendLayout();
            this.gbPolicySavingOptions_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxExePath_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxStorePoliciesPath_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutSystemLanguage_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deafultPolicyGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutPolicySavingOptions_)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayoutMain_
            // 
            this.gridBagLayoutMain_.BottomMargin = 10;
            this.gridBagLayoutMain_.ContainerControl = this;
            this.gridBagLayoutMain_.HorzFarMargin = 10;
            this.gridBagLayoutMain_.HorzNearMargin = 10;
            this.gridBagLayoutMain_.SetConstraints(this.pnlBottomPlaceholder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomPlaceholder_.Location = new System.Drawing.Point(10, 351);
            this.gridBagLayoutMain_.SetMinimumSize(this.pnlBottomPlaceholder_, new System.Drawing.Size(200, 100));
            this.pnlBottomPlaceholder_.Name = "pnlBottomPlaceholder_";
            this.gridBagLayoutMain_.SetPreferredSize(this.pnlBottomPlaceholder_, new System.Drawing.Size(200, 100));
            this.pnlBottomPlaceholder_.Size = new System.Drawing.Size(200, 87);
            this.pnlBottomPlaceholder_.TabIndex = 3;
            this.gridBagLayoutMain_.TopMargin = 5;
            this.gbSystemLanguage_.Controls.Add(this.panel4);
            this.gbSystemLanguage_.Controls.Add(this.cbLanguages_);
            this.gbSystemLanguage_.Controls.Add(this.lblSystemLanguage_);
            this.gridBagLayoutMain_.SetConstraints(this.gbSystemLanguage_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.gbSystemLanguage_.Location = new System.Drawing.Point(10, 85);
            this.gridBagLayoutMain_.SetMinimumSize(this.gbSystemLanguage_, new System.Drawing.Size(436, 62));
            this.gbSystemLanguage_.Name = "gbSystemLanguage_";
            this.gbSystemLanguage_.PreferredSize = new System.Drawing.Size(436, 62);
            this.gridBagLayoutMain_.SetPreferredSize(this.gbSystemLanguage_, new System.Drawing.Size(436, 62));
            this.gbSystemLanguage_.Size = new System.Drawing.Size(436, 62);
            this.gbSystemLanguage_.TabIndex = 4;
            this.gbSystemLanguage_.TabStop = false;
            this.gbSystemLanguage_.Text = "gbSystemLanguage";
            // 
            // panel4
            // 
            this.gridBagLayoutSystemLanguage_.SetConstraints(this.panel4, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel4.Location = new System.Drawing.Point(343, 28);
            this.gridBagLayoutSystemLanguage_.SetMinimumSize(this.panel4, new System.Drawing.Size(32, 16));
            this.panel4.Name = "panel4";
            this.gridBagLayoutSystemLanguage_.SetPreferredSize(this.panel4, new System.Drawing.Size(32, 16));
            this.panel4.Size = new System.Drawing.Size(78, 16);
            this.panel4.TabIndex = 4;
            // 
            // cbLanguages_
            // 
            this.cbLanguages_.AllowFreeText = false;
            this.cbLanguages_.AutoSize = true;
            this.cbLanguages_.AutosizeColumn = 0;
            this.gridBagLayoutSystemLanguage_.SetConstraints(this.cbLanguages_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.cbLanguages_.Controls.Add(this.dropDownButton1);
            this.cbLanguages_.DisplayFormat = "";
            this.cbLanguages_.DropDownButton = this.dropDownButton1;
            this.cbLanguages_.DropDownControl.TabIndex = 0;
            this.cbLanguages_.DropDownResizable = false;
            this.cbLanguages_.Location = new System.Drawing.Point(134, 27);
            this.cbLanguages_.MaxDropDownItems = 6;
            this.cbLanguages_.Name = "cbLanguages_";
            this.cbLanguages_.Size = new System.Drawing.Size(209, 18);
            this.cbLanguages_.TabIndex = 0;
            this.cbLanguages_.TabStop = true;
            this.cbLanguages_.TextBoxArea.HideCaret = true;
            this.cbLanguages_.TextBoxArea.Name = "";
            this.cbLanguages_.TextBoxArea.ReadOnly = true;
            this.cbLanguages_.TextBoxArea.TabIndex = 0;
            this.cbLanguages_.UIStyle = Xceed.UI.UIStyle.FixedStandardGradients_Office2000;
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.ThemedBackground, Xceed.Editors.ButtonImageType.DropDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(190, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(17, 16);
            this.dropDownButton1.TabIndex = 1;
            // 
            // lblSystemLanguage_
            // 
            this.lblSystemLanguage_.AutoSize = true;
            this.gridBagLayoutSystemLanguage_.SetConstraints(this.lblSystemLanguage_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 0), 0, 0, false));
            this.lblSystemLanguage_.Location = new System.Drawing.Point(15, 29);
            this.lblSystemLanguage_.Name = "lblSystemLanguage_";
            this.lblSystemLanguage_.Size = new System.Drawing.Size(99, 13);
            this.lblSystemLanguage_.TabIndex = 2;
            this.lblSystemLanguage_.Text = "lblSystemLanguage";
            // 
            // defaultPolicyGroupBox_
            // 
            this.defaultPolicyGroupBox_.Controls.Add(this.defaultPolicylbl_);
            this.defaultPolicyGroupBox_.Controls.Add(this.policiesComboBox_);
            this.defaultPolicyGroupBox_.Controls.Add(this.defaultPolicyPlaceHolder_);
            this.defaultPolicyGroupBox_.Controls.Add(this.panel2);
            this.gridBagLayoutMain_.SetConstraints(this.defaultPolicyGroupBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.defaultPolicyGroupBox_.Location = new System.Drawing.Point(10, 5);
            this.gridBagLayoutMain_.SetMinimumSize(this.defaultPolicyGroupBox_, new System.Drawing.Size(436, 78));
            this.defaultPolicyGroupBox_.Name = "defaultPolicyGroupBox_";
            this.defaultPolicyGroupBox_.PreferredSize = new System.Drawing.Size(436, 78);
            this.gridBagLayoutMain_.SetPreferredSize(this.defaultPolicyGroupBox_, new System.Drawing.Size(436, 78));
            this.defaultPolicyGroupBox_.Size = new System.Drawing.Size(436, 78);
            this.defaultPolicyGroupBox_.TabIndex = 5;
            this.defaultPolicyGroupBox_.TabStop = false;
            this.defaultPolicyGroupBox_.Text = "Default Policy";
            // 
            // policiesComboBox_
            // 
            this.policiesComboBox_.AllowFreeText = false;
            this.policiesComboBox_.AutoSize = true;
            this.policiesComboBox_.AutosizeColumn = 0;
            this.policiesComboBox_.Controls.Add(this.winButton1);
            this.policiesComboBox_.DisplayFormat = "%Column1%";
            this.policiesComboBox_.DropDownButton = this.winButton1;
            this.policiesComboBox_.DropDownControl.TabIndex = 0;
            this.policiesComboBox_.DropDownResizable = false;
            this.policiesComboBox_.Location = new System.Drawing.Point(35, 46);
            this.policiesComboBox_.MaxDropDownItems = 5;
            this.policiesComboBox_.Name = "policiesComboBox_";
            this.policiesComboBox_.Size = new System.Drawing.Size(135, 20);
            this.policiesComboBox_.TabIndex = 1;
            this.policiesComboBox_.TabStop = true;
            this.policiesComboBox_.TextBoxArea.HideCaret = true;
            this.policiesComboBox_.TextBoxArea.Name = "";
            this.policiesComboBox_.TextBoxArea.ReadOnly = true;
            this.policiesComboBox_.TextBoxArea.TabIndex = 0;
            this.policiesComboBox_.UIStyle = Xceed.UI.UIStyle.FixedStandardGradients_Office2000;
            this.policiesComboBox_.SelectedIndexChanged += new System.EventHandler(this.policiesComboBox_SelectedIndexChanged_);
            // 
            // winButton1
            // 
            this.winButton1.BackColor = System.Drawing.SystemColors.Control;
            this.winButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.ThemedBackground, Xceed.Editors.ButtonImageType.DropDown);
            this.winButton1.CanSelect = false;
            this.winButton1.CausesValidation = false;
            this.winButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.winButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.winButton1.Location = new System.Drawing.Point(116, 0);
            this.winButton1.Name = "winButton1";
            this.winButton1.Size = new System.Drawing.Size(17, 18);
            this.winButton1.TabIndex = 1;
            // 
            // defaultPolicyPlaceHolder_
            // 
            this.defaultPolicyPlaceHolder_.Location = new System.Drawing.Point(0, 0);
            this.defaultPolicyPlaceHolder_.Name = "defaultPolicyPlaceHolder_";
            this.defaultPolicyPlaceHolder_.Size = new System.Drawing.Size(0, 0);
            this.defaultPolicyPlaceHolder_.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(0, 0);
            this.panel2.TabIndex = 2;
            // 
            // gbPolicySavingOptions_
            // 
            this.gbPolicySavingOptions_.Controls.Add(this.helpLinkPublishPolicy_);
            this.gbPolicySavingOptions_.Controls.Add(this.lblServerPublishText_);
            this.gbPolicySavingOptions_.Controls.Add(this.textBoxExePath_);
            this.gbPolicySavingOptions_.Controls.Add(this.btnBrowseExePath_);
            this.gbPolicySavingOptions_.Controls.Add(this.cbxRunExeAfterPublish_);
            this.gbPolicySavingOptions_.Controls.Add(this.btnBrowsePathToStore_);
            this.gbPolicySavingOptions_.Controls.Add(this.textBoxStorePoliciesPath_);
            this.gbPolicySavingOptions_.Controls.Add(this.lblPathToStore_);
            this.gbPolicySavingOptions_.Controls.Add(this.cbxPublishToShare_);
            this.gbPolicySavingOptions_.Controls.Add(this.cbxServerPublish_);
            this.gridBagLayoutMain_.SetConstraints(this.gbPolicySavingOptions_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.gbPolicySavingOptions_.Location = new System.Drawing.Point(10, 149);
            this.gridBagLayoutMain_.SetMinimumSize(this.gbPolicySavingOptions_, new System.Drawing.Size(436, 200));
            this.gbPolicySavingOptions_.Name = "gbPolicySavingOptions_";
            this.gbPolicySavingOptions_.PreferredSize = new System.Drawing.Size(436, 200);
            this.gridBagLayoutMain_.SetPreferredSize(this.gbPolicySavingOptions_, new System.Drawing.Size(436, 200));
            this.gbPolicySavingOptions_.Size = new System.Drawing.Size(436, 200);
            this.gbPolicySavingOptions_.TabIndex = 6;
            this.gbPolicySavingOptions_.TabStop = false;
            this.gbPolicySavingOptions_.Text = "gbPolicySavingOptions";
            // 
            // helpLinkPublishPolicy_
            // 
            this.helpLinkPublishPolicy_.AutoSize = true;
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.helpLinkPublishPolicy_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.helpLinkPublishPolicy_.HelpTopic = "HelpTopics_General_Base";
            this.helpLinkPublishPolicy_.Location = new System.Drawing.Point(35, 173);
            this.helpLinkPublishPolicy_.Name = "helpLinkPublishPolicy_";
            this.helpLinkPublishPolicy_.Size = new System.Drawing.Size(100, 13);
            this.helpLinkPublishPolicy_.TabIndex = 8;
            this.helpLinkPublishPolicy_.TabStop = true;
            this.helpLinkPublishPolicy_.Text = "savePolicyHelpLink";
            // 
            // lblServerPublishText_
            // 
            this.lblServerPublishText_.AutoSize = true;
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.lblServerPublishText_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.lblServerPublishText_.Location = new System.Drawing.Point(35, 44);
            this.lblServerPublishText_.Name = "lblServerPublishText_";
            this.lblServerPublishText_.Size = new System.Drawing.Size(103, 13);
            this.lblServerPublishText_.TabIndex = 7;
            this.lblServerPublishText_.Text = "lblServerPublishText";
            // 
            // textBoxExePath_
            // 
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.textBoxExePath_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.textBoxExePath_.DropDownButton = null;
            this.textBoxExePath_.Location = new System.Drawing.Point(35, 151);
            this.gridBagLayoutPolicySavingOptions_.SetMinimumSize(this.textBoxExePath_, new System.Drawing.Size(100, 20));
            this.textBoxExePath_.Name = "textBoxExePath_";
            this.gridBagLayoutPolicySavingOptions_.SetPreferredSize(this.textBoxExePath_, new System.Drawing.Size(100, 20));
            this.textBoxExePath_.Size = new System.Drawing.Size(292, 20);
            this.textBoxExePath_.TabIndex = 6;
            this.textBoxExePath_.TextBoxArea.Name = "";
            this.textBoxExePath_.TextBoxArea.TabIndex = 0;
            // 
            // btnBrowseExePath_
            // 
            this.btnBrowseExePath_.AutoSize = true;
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.btnBrowseExePath_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 6, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnBrowseExePath_.HGap = 15;
            this.btnBrowseExePath_.Location = new System.Drawing.Point(337, 150);
            this.btnBrowseExePath_.Name = "btnBrowseExePath_";
            this.btnBrowseExePath_.Size = new System.Drawing.Size(84, 23);
            this.btnBrowseExePath_.TabIndex = 5;
            this.btnBrowseExePath_.Text = "Browse...";
            this.btnBrowseExePath_.UIStyle = Xceed.UI.UIStyle.FixedStandardGradients_Office2000;
            this.btnBrowseExePath_.Click += new System.EventHandler(this.btnBrowseExePath__Click);
            // 
            // cbxRunExeAfterPublish_
            // 
            this.cbxRunExeAfterPublish_.AutoSize = true;
            this.cbxRunExeAfterPublish_.CalculateSizeUsingBoldFont = true;
            this.cbxRunExeAfterPublish_.Checked = false;
            this.cbxRunExeAfterPublish_.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.cbxRunExeAfterPublish_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 10, 0, 0), 0, 0, false));
            this.cbxRunExeAfterPublish_.HGap = 6;
            this.cbxRunExeAfterPublish_.Location = new System.Drawing.Point(35, 131);
            this.cbxRunExeAfterPublish_.Name = "cbxRunExeAfterPublish_";
            this.cbxRunExeAfterPublish_.PreferredSize = new System.Drawing.Size(159, 19);
            this.cbxRunExeAfterPublish_.Size = new System.Drawing.Size(159, 19);
            this.cbxRunExeAfterPublish_.TabIndex = 4;
            this.cbxRunExeAfterPublish_.Text = "cbxRunExeAfterPublish";
            this.cbxRunExeAfterPublish_.CheckedChanged += new System.EventHandler(this.cbxRunExeAfterPublish__CheckedChanged);
            // 
            // btnBrowsePathToStore_
            // 
            this.btnBrowsePathToStore_.AutoSize = true;
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.btnBrowsePathToStore_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 4, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.btnBrowsePathToStore_.HGap = 15;
            this.btnBrowsePathToStore_.Location = new System.Drawing.Point(337, 99);
            this.btnBrowsePathToStore_.Name = "btnBrowsePathToStore_";
            this.btnBrowsePathToStore_.Size = new System.Drawing.Size(84, 23);
            this.btnBrowsePathToStore_.TabIndex = 3;
            this.btnBrowsePathToStore_.Text = "Browse...";
            this.btnBrowsePathToStore_.UIStyle = Xceed.UI.UIStyle.FixedStandardGradients_Office2000;
            this.btnBrowsePathToStore_.Click += new System.EventHandler(this.btnBrowsePathToStore__Click);
            // 
            // textBoxStorePoliciesPath_
            // 
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.textBoxStorePoliciesPath_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.textBoxStorePoliciesPath_.DropDownButton = null;
            this.textBoxStorePoliciesPath_.Location = new System.Drawing.Point(35, 100);
            this.gridBagLayoutPolicySavingOptions_.SetMinimumSize(this.textBoxStorePoliciesPath_, new System.Drawing.Size(490, 20));
            this.textBoxStorePoliciesPath_.Name = "textBoxStorePoliciesPath_";
            this.gridBagLayoutPolicySavingOptions_.SetPreferredSize(this.textBoxStorePoliciesPath_, new System.Drawing.Size(490, 20));
            this.textBoxStorePoliciesPath_.Size = new System.Drawing.Size(292, 20);
            this.textBoxStorePoliciesPath_.TabIndex = 2;
            this.textBoxStorePoliciesPath_.TextBoxArea.Name = "";
            this.textBoxStorePoliciesPath_.TextBoxArea.TabIndex = 0;
            // 
            // lblPathToStore_
            // 
            this.lblPathToStore_.AutoSize = true;
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.lblPathToStore_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 0), 0, 0, false));
            this.lblPathToStore_.Location = new System.Drawing.Point(35, 86);
            this.lblPathToStore_.Name = "lblPathToStore_";
            this.lblPathToStore_.Size = new System.Drawing.Size(83, 13);
            this.lblPathToStore_.TabIndex = 1;
            this.lblPathToStore_.Text = "lblPathToStore_";
            // 
            // cbxPublishToShare_
            // 
            this.cbxPublishToShare_.AutoSize = true;
            this.cbxPublishToShare_.CalculateSizeUsingBoldFont = true;
            this.cbxPublishToShare_.Checked = false;
            this.cbxPublishToShare_.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.cbxPublishToShare_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.cbxPublishToShare_.HGap = 6;
            this.cbxPublishToShare_.Location = new System.Drawing.Point(15, 67);
            this.cbxPublishToShare_.Name = "cbxPublishToShare_";
            this.cbxPublishToShare_.PreferredSize = new System.Drawing.Size(119, 19);
            this.cbxPublishToShare_.Size = new System.Drawing.Size(119, 19);
            this.cbxPublishToShare_.TabIndex = 0;
            this.cbxPublishToShare_.Text = "PublishToShare";
            this.cbxPublishToShare_.CheckedChanged += new System.EventHandler(this.cbxPublishToShare__CheckedChanged);
            // 
            // cbxServerPublish_
            // 
            this.cbxServerPublish_.AutoSize = true;
            this.cbxServerPublish_.CalculateSizeUsingBoldFont = true;
            this.cbxServerPublish_.Checked = false;
            this.cbxServerPublish_.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.gridBagLayoutPolicySavingOptions_.SetConstraints(this.cbxServerPublish_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.cbxServerPublish_.HGap = 6;
            this.cbxServerPublish_.Location = new System.Drawing.Point(15, 25);
            this.cbxServerPublish_.Name = "cbxServerPublish_";
            this.cbxServerPublish_.PreferredSize = new System.Drawing.Size(109, 19);
            this.cbxServerPublish_.Size = new System.Drawing.Size(109, 19);
            this.cbxServerPublish_.TabIndex = 0;
            this.cbxServerPublish_.Text = "ServerPublish";
            this.cbxServerPublish_.Click += new System.EventHandler(this.cbxServerPublish__Click);
            // 
            // gridBagLayoutSystemLanguage_
            // 
            this.gridBagLayoutSystemLanguage_.BottomMargin = 15;
            this.gridBagLayoutSystemLanguage_.ContainerControl = this.gbSystemLanguage_;
            this.gridBagLayoutSystemLanguage_.HorzFarMargin = 15;
            this.gridBagLayoutSystemLanguage_.HorzNearMargin = 15;
            this.gridBagLayoutSystemLanguage_.TopMargin = 25;
            // 
            // deafultPolicyGridBagLayout_
            // 
            this.deafultPolicyGridBagLayout_.BottomMargin = 15;
            this.deafultPolicyGridBagLayout_.HorzFarMargin = 15;
            this.deafultPolicyGridBagLayout_.HorzNearMargin = 15;
            this.deafultPolicyGridBagLayout_.TopMargin = 15;
            // 
            // gridBagLayoutPolicySavingOptions_
            // 
            this.gridBagLayoutPolicySavingOptions_.BottomMargin = 15;
            this.gridBagLayoutPolicySavingOptions_.ContainerControl = this.gbPolicySavingOptions_;
            this.gridBagLayoutPolicySavingOptions_.HorzFarMargin = 15;
            this.gridBagLayoutPolicySavingOptions_.HorzNearMargin = 15;
            this.gridBagLayoutPolicySavingOptions_.TopMargin = 15;
            // 
            // defaultPolicylbl_
            // 
            this.defaultPolicylbl_.AutoSize = true;
            this.defaultPolicylbl_.Location = new System.Drawing.Point(15, 22);
            this.defaultPolicylbl_.Name = "defaultPolicylbl_";
            this.defaultPolicylbl_.Size = new System.Drawing.Size(75, 13);
            this.defaultPolicylbl_.TabIndex = 3;
            this.defaultPolicylbl_.Text = "Default Policy:";
            // 
            // PanelPreferences
            // 
            this.Controls.Add(this.gbPolicySavingOptions_);
            this.Controls.Add(this.defaultPolicyGroupBox_);
            this.Controls.Add(this.gbSystemLanguage_);
            this.Controls.Add(this.pnlBottomPlaceholder_);
            this.Name = "PanelPreferences";
            this.Size = new System.Drawing.Size(456, 448);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain_)).EndInit();
            this.gbSystemLanguage_.ResumeLayout(false);
            this.gbSystemLanguage_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbLanguages_)).EndInit();
            this.cbLanguages_.ResumeLayout(false);
            this.defaultPolicyGroupBox_.ResumeLayout(false);
            this.defaultPolicyGroupBox_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.policiesComboBox_)).EndInit();
            this.policiesComboBox_.ResumeLayout(false);
            this.gbPolicySavingOptions_.ResumeLayout(false);
            this.gbPolicySavingOptions_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxExePath_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textBoxStorePoliciesPath_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutSystemLanguage_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deafultPolicyGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutPolicySavingOptions_)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
