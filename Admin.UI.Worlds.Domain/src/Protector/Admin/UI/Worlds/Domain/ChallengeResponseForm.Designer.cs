namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    partial class ChallengeResponseForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChallengeResponseForm));
            this.formLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.lblExplanation = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.step1GroupBox = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.step1InfoPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.lblStep1Info = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.pbxStep1Info = new System.Windows.Forms.PictureBox();
            this.weightPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pbxChallengeBlock4Status = new System.Windows.Forms.PictureBox();
            this.txtChallengeBlock4 = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.pbxChallengeBlock3Status = new System.Windows.Forms.PictureBox();
            this.txtChallengeBlock3 = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.pbxChallengeBlock2Status = new System.Windows.Forms.PictureBox();
            this.txtChallengeBlock2 = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.pbxChallengeBlock1Status = new System.Windows.Forms.PictureBox();
            this.txtChallengeBlock1 = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.lblChallengeKey = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblComputerName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.txtComputerName = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.step2GroupBox = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.txtNotes = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.btnGenerateResponseKey = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.step3GroupBox = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.step3InfoPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.lblStep3Info = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.pbxStep3Info = new System.Windows.Forms.PictureBox();
            this.btnSendEmail = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCopyKey = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.weightPanel2 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.txtResponseBlock4 = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.txtResponseBlock3 = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.txtResponseBlock2 = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.txtResponseBlock1 = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this.lblResponeKey = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.btnClose = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.step1Layout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.step1InfoPanelLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.step2Layout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.step3ResponseKey = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.step3InfoPanelLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.formLayout)).BeginInit();
            this.step1GroupBox.SuspendLayout();
            this.step1InfoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxStep1Info)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxChallengeBlock4Status)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChallengeBlock4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxChallengeBlock3Status)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChallengeBlock3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxChallengeBlock2Status)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChallengeBlock2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxChallengeBlock1Status)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChallengeBlock1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtComputerName)).BeginInit();
            this.step2GroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtNotes)).BeginInit();
            this.step3GroupBox.SuspendLayout();
            this.step3InfoPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbxStep3Info)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResponseBlock4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResponseBlock3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResponseBlock2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResponseBlock1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.step1Layout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.step1InfoPanelLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.step2Layout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.step3ResponseKey)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.step3InfoPanelLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // formLayout
            // 
            this.formLayout.BottomMargin = 5;
            this.formLayout.ContainerControl = this;
            this.formLayout.HorzFarMargin = 5;
            this.formLayout.HorzNearMargin = 5;
            this.formLayout.TopMargin = 5;
            // 
            // lblExplanation
            // 
            this.formLayout.SetConstraints(this.lblExplanation, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.lblExplanation.Location = new System.Drawing.Point(5, 6);
            this.formLayout.SetMinimumSize(this.lblExplanation, new System.Drawing.Size(383, 14));
            this.lblExplanation.Name = "lblExplanation";
            this.formLayout.SetPreferredSize(this.lblExplanation, new System.Drawing.Size(383, 14));
            this.lblExplanation.Size = new System.Drawing.Size(383, 14);
            this.lblExplanation.TabIndex = 0;
            this.lblExplanation.Text = "lblExplanation";
            // 
            // step1GroupBox
            // 
            this.formLayout.SetConstraints(this.step1GroupBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.step1GroupBox.Controls.Add(this.step1InfoPanel);
            this.step1GroupBox.Controls.Add(this.weightPanel1);
            this.step1GroupBox.Controls.Add(this.pbxChallengeBlock4Status);
            this.step1GroupBox.Controls.Add(this.txtChallengeBlock4);
            this.step1GroupBox.Controls.Add(this.pbxChallengeBlock3Status);
            this.step1GroupBox.Controls.Add(this.txtChallengeBlock3);
            this.step1GroupBox.Controls.Add(this.pbxChallengeBlock2Status);
            this.step1GroupBox.Controls.Add(this.txtChallengeBlock2);
            this.step1GroupBox.Controls.Add(this.pbxChallengeBlock1Status);
            this.step1GroupBox.Controls.Add(this.txtChallengeBlock1);
            this.step1GroupBox.Controls.Add(this.lblChallengeKey);
            this.step1GroupBox.Location = new System.Drawing.Point(5, 53);
            this.formLayout.SetMinimumSize(this.step1GroupBox, new System.Drawing.Size(383, 143));
            this.step1GroupBox.Name = "step1GroupBox";
            this.formLayout.SetPreferredSize(this.step1GroupBox, new System.Drawing.Size(383, 143));
            this.step1GroupBox.PreferredSize = new System.Drawing.Size(383, 143);
            this.step1GroupBox.Size = new System.Drawing.Size(383, 143);
            this.step1GroupBox.TabIndex = 1;
            this.step1GroupBox.TabStop = false;
            this.step1GroupBox.Text = "step1GroupBox";
            // 
            // step1InfoPanel
            // 
            this.step1Layout.SetConstraints(this.step1InfoPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 6, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.step1InfoPanel.Controls.Add(this.lblStep1Info);
            this.step1InfoPanel.Controls.Add(this.pbxStep1Info);
            this.step1InfoPanel.Location = new System.Drawing.Point(5, 75);
            this.step1Layout.SetMinimumSize(this.step1InfoPanel, new System.Drawing.Size(373, 63));
            this.step1InfoPanel.Name = "step1InfoPanel";
            this.step1InfoPanel.PreferredSize = new System.Drawing.Size(373, 63);
            this.step1Layout.SetPreferredSize(this.step1InfoPanel, new System.Drawing.Size(373, 63));
            this.step1InfoPanel.Size = new System.Drawing.Size(373, 63);
            this.step1InfoPanel.TabIndex = 10;
            // 
            // lblStep1Info
            // 
            this.step1InfoPanelLayout.SetConstraints(this.lblStep1Info, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblStep1Info.Location = new System.Drawing.Point(42, 14);
            this.step1InfoPanelLayout.SetMinimumSize(this.lblStep1Info, new System.Drawing.Size(326, 14));
            this.lblStep1Info.Name = "lblStep1Info";
            this.step1InfoPanelLayout.SetPreferredSize(this.lblStep1Info, new System.Drawing.Size(326, 14));
            this.lblStep1Info.Size = new System.Drawing.Size(326, 14);
            this.lblStep1Info.TabIndex = 4;
            this.lblStep1Info.Text = "lblStep1Info";
            // 
            // pbxStep1Info
            // 
            this.step1InfoPanelLayout.SetConstraints(this.pbxStep1Info, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.pbxStep1Info.Location = new System.Drawing.Point(5, 5);
            this.pbxStep1Info.Name = "pbxStep1Info";
            this.pbxStep1Info.Size = new System.Drawing.Size(32, 32);
            this.pbxStep1Info.TabIndex = 3;
            this.pbxStep1Info.TabStop = false;
            // 
            // weightPanel1
            // 
            this.step1Layout.SetConstraints(this.weightPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 2, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.weightPanel1.Location = new System.Drawing.Point(349, 42);
            this.weightPanel1.Name = "weightPanel1";
            this.weightPanel1.PreferredSize = new System.Drawing.Size(5, 5);
            this.weightPanel1.Size = new System.Drawing.Size(5, 5);
            this.weightPanel1.TabIndex = 9;
            // 
            // pbxChallengeBlock4Status
            // 
            this.step1Layout.SetConstraints(this.pbxChallengeBlock4Status, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.pbxChallengeBlock4Status.Location = new System.Drawing.Point(304, 52);
            this.pbxChallengeBlock4Status.Name = "pbxChallengeBlock4Status";
            this.pbxChallengeBlock4Status.Size = new System.Drawing.Size(16, 16);
            this.pbxChallengeBlock4Status.TabIndex = 8;
            this.pbxChallengeBlock4Status.TabStop = false;
            // 
            // txtChallengeBlock4
            // 
            this.step1Layout.SetConstraints(this.txtChallengeBlock4, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.txtChallengeBlock4.DropDownButton = null;
            this.txtChallengeBlock4.Location = new System.Drawing.Point(226, 50);
            this.txtChallengeBlock4.Name = "txtChallengeBlock4";
            this.txtChallengeBlock4.Size = new System.Drawing.Size(73, 20);
            this.txtChallengeBlock4.TabIndex = 4;
            this.txtChallengeBlock4.TextBoxArea.MaxLength = 9;
            this.txtChallengeBlock4.TextBoxArea.Name = "";
            this.txtChallengeBlock4.TextBoxArea.TabIndex = 4;
            this.txtChallengeBlock4.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // pbxChallengeBlock3Status
            // 
            this.step1Layout.SetConstraints(this.pbxChallengeBlock3Status, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.pbxChallengeBlock3Status.Location = new System.Drawing.Point(205, 52);
            this.pbxChallengeBlock3Status.Name = "pbxChallengeBlock3Status";
            this.pbxChallengeBlock3Status.Size = new System.Drawing.Size(16, 16);
            this.pbxChallengeBlock3Status.TabIndex = 6;
            this.pbxChallengeBlock3Status.TabStop = false;
            // 
            // txtChallengeBlock3
            // 
            this.step1Layout.SetConstraints(this.txtChallengeBlock3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.txtChallengeBlock3.DropDownButton = null;
            this.txtChallengeBlock3.Location = new System.Drawing.Point(127, 50);
            this.txtChallengeBlock3.Name = "txtChallengeBlock3";
            this.txtChallengeBlock3.Size = new System.Drawing.Size(73, 20);
            this.txtChallengeBlock3.TabIndex = 3;
            this.txtChallengeBlock3.TextBoxArea.MaxLength = 9;
            this.txtChallengeBlock3.TextBoxArea.Name = "";
            this.txtChallengeBlock3.TextBoxArea.TabIndex = 3;
            this.txtChallengeBlock3.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // pbxChallengeBlock2Status
            // 
            this.step1Layout.SetConstraints(this.pbxChallengeBlock2Status, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this.pbxChallengeBlock2Status.Location = new System.Drawing.Point(304, 22);
            this.pbxChallengeBlock2Status.Name = "pbxChallengeBlock2Status";
            this.pbxChallengeBlock2Status.Size = new System.Drawing.Size(16, 16);
            this.pbxChallengeBlock2Status.TabIndex = 4;
            this.pbxChallengeBlock2Status.TabStop = false;
            // 
            // txtChallengeBlock2
            // 
            this.step1Layout.SetConstraints(this.txtChallengeBlock2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this.txtChallengeBlock2.DropDownButton = null;
            this.txtChallengeBlock2.Location = new System.Drawing.Point(226, 20);
            this.txtChallengeBlock2.Name = "txtChallengeBlock2";
            this.txtChallengeBlock2.Size = new System.Drawing.Size(73, 20);
            this.txtChallengeBlock2.TabIndex = 2;
            this.txtChallengeBlock2.TextBoxArea.MaxLength = 9;
            this.txtChallengeBlock2.TextBoxArea.Name = "";
            this.txtChallengeBlock2.TextBoxArea.TabIndex = 2;
            this.txtChallengeBlock2.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // pbxChallengeBlock1Status
            // 
            this.step1Layout.SetConstraints(this.pbxChallengeBlock1Status, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this.pbxChallengeBlock1Status.ErrorImage = null;
            this.pbxChallengeBlock1Status.Location = new System.Drawing.Point(205, 22);
            this.pbxChallengeBlock1Status.Name = "pbxChallengeBlock1Status";
            this.pbxChallengeBlock1Status.Size = new System.Drawing.Size(16, 16);
            this.pbxChallengeBlock1Status.TabIndex = 2;
            this.pbxChallengeBlock1Status.TabStop = false;
            // 
            // txtChallengeBlock1
            // 
            this.step1Layout.SetConstraints(this.txtChallengeBlock1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this.txtChallengeBlock1.DropDownButton = null;
            this.txtChallengeBlock1.Location = new System.Drawing.Point(127, 20);
            this.txtChallengeBlock1.Name = "txtChallengeBlock1";
            this.txtChallengeBlock1.Size = new System.Drawing.Size(73, 20);
            this.txtChallengeBlock1.TabIndex = 1;
            this.txtChallengeBlock1.TextBoxArea.MaxLength = 9;
            this.txtChallengeBlock1.TextBoxArea.Name = "";
            this.txtChallengeBlock1.TextBoxArea.TabIndex = 1;
            this.txtChallengeBlock1.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // lblChallengeKey
            // 
            this.lblChallengeKey.AutoSize = true;
            this.step1Layout.SetConstraints(this.lblChallengeKey, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 40, 10), 0, 0, false));
            this.lblChallengeKey.Location = new System.Drawing.Point(5, 23);
            this.lblChallengeKey.Name = "lblChallengeKey";
            this.lblChallengeKey.Size = new System.Drawing.Size(82, 13);
            this.lblChallengeKey.TabIndex = 0;
            this.lblChallengeKey.Text = "lblChallengeKey";
            // 
            // lblComputerName
            // 
            this.lblComputerName.AutoSize = true;
            this.formLayout.SetConstraints(this.lblComputerName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblComputerName.Location = new System.Drawing.Point(5, 30);
            this.lblComputerName.Name = "lblComputerName";
            this.lblComputerName.Size = new System.Drawing.Size(90, 13);
            this.lblComputerName.TabIndex = 2;
            this.lblComputerName.Text = "lblComputerName";
            // 
            // txtComputerName
            // 
            this.formLayout.SetConstraints(this.txtComputerName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.txtComputerName.DropDownButton = null;
            this.txtComputerName.Location = new System.Drawing.Point(100, 27);
            this.formLayout.SetMinimumSize(this.txtComputerName, new System.Drawing.Size(300, 20));
            this.txtComputerName.Name = "txtComputerName";
            this.formLayout.SetPreferredSize(this.txtComputerName, new System.Drawing.Size(300, 20));
            this.txtComputerName.Size = new System.Drawing.Size(288, 20);
            this.txtComputerName.TabIndex = 0;
            this.txtComputerName.TextBoxArea.Name = "";
            this.txtComputerName.TextBoxArea.TabIndex = 0;
            this.txtComputerName.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // step2GroupBox
            // 
            this.formLayout.SetConstraints(this.step2GroupBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.step2GroupBox.Controls.Add(this.txtNotes);
            this.step2GroupBox.Location = new System.Drawing.Point(5, 184);
            this.formLayout.SetMinimumSize(this.step2GroupBox, new System.Drawing.Size(383, 72));
            this.step2GroupBox.Name = "step2GroupBox";
            this.formLayout.SetPreferredSize(this.step2GroupBox, new System.Drawing.Size(383, 72));
            this.step2GroupBox.PreferredSize = new System.Drawing.Size(383, 72);
            this.step2GroupBox.Size = new System.Drawing.Size(383, 72);
            this.step2GroupBox.TabIndex = 2;
            this.step2GroupBox.TabStop = false;
            this.step2GroupBox.Text = "step2GroupBox";
            // 
            // txtNotes
            // 
            this.step2Layout.SetConstraints(this.txtNotes, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.txtNotes.DropDownButton = null;
            this.txtNotes.Location = new System.Drawing.Point(10, 15);
            this.step2Layout.SetMinimumSize(this.txtNotes, new System.Drawing.Size(363, 47));
            this.txtNotes.Name = "txtNotes";
            this.step2Layout.SetPreferredSize(this.txtNotes, new System.Drawing.Size(363, 47));
            this.txtNotes.Size = new System.Drawing.Size(363, 47);
            this.txtNotes.TabIndex = 5;
            this.txtNotes.TextBoxArea.AcceptsReturn = true;
            this.txtNotes.TextBoxArea.Multiline = true;
            this.txtNotes.TextBoxArea.Name = "";
            this.txtNotes.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtNotes.TextBoxArea.SelectOnFocus = true;
            this.txtNotes.TextBoxArea.TabIndex = 5;
            this.txtNotes.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // btnGenerateResponseKey
            // 
            this.btnGenerateResponseKey.AutoSize = true;
            this.formLayout.SetConstraints(this.btnGenerateResponseKey, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnGenerateResponseKey.HGap = 15;
            this.btnGenerateResponseKey.Location = new System.Drawing.Point(215, 263);
            this.btnGenerateResponseKey.Name = "btnGenerateResponseKey";
            this.btnGenerateResponseKey.Size = new System.Drawing.Size(173, 23);
            this.btnGenerateResponseKey.TabIndex = 6;
            this.btnGenerateResponseKey.Text = "btnGenerateResponseKey";
            this.btnGenerateResponseKey.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // step3GroupBox
            // 
            this.formLayout.SetConstraints(this.step3GroupBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.step3GroupBox.Controls.Add(this.step3InfoPanel);
            this.step3GroupBox.Controls.Add(this.btnSendEmail);
            this.step3GroupBox.Controls.Add(this.btnCopyKey);
            this.step3GroupBox.Controls.Add(this.weightPanel2);
            this.step3GroupBox.Controls.Add(this.txtResponseBlock4);
            this.step3GroupBox.Controls.Add(this.txtResponseBlock3);
            this.step3GroupBox.Controls.Add(this.txtResponseBlock2);
            this.step3GroupBox.Controls.Add(this.txtResponseBlock1);
            this.step3GroupBox.Controls.Add(this.lblResponeKey);
            this.step3GroupBox.Location = new System.Drawing.Point(5, 292);
            this.formLayout.SetMinimumSize(this.step3GroupBox, new System.Drawing.Size(383, 156));
            this.step3GroupBox.Name = "step3GroupBox";
            this.formLayout.SetPreferredSize(this.step3GroupBox, new System.Drawing.Size(383, 156));
            this.step3GroupBox.PreferredSize = new System.Drawing.Size(383, 156);
            this.step3GroupBox.Size = new System.Drawing.Size(383, 156);
            this.step3GroupBox.TabIndex = 5;
            this.step3GroupBox.TabStop = false;
            this.step3GroupBox.Text = "step3GroupBox";
            // 
            // step3InfoPanel
            // 
            this.step3ResponseKey.SetConstraints(this.step3InfoPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 4, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.step3InfoPanel.Controls.Add(this.lblStep3Info);
            this.step3InfoPanel.Controls.Add(this.pbxStep3Info);
            this.step3InfoPanel.Location = new System.Drawing.Point(5, 108);
            this.step3ResponseKey.SetMinimumSize(this.step3InfoPanel, new System.Drawing.Size(373, 43));
            this.step3InfoPanel.Name = "step3InfoPanel";
            this.step3ResponseKey.SetPreferredSize(this.step3InfoPanel, new System.Drawing.Size(373, 43));
            this.step3InfoPanel.PreferredSize = new System.Drawing.Size(373, 43);
            this.step3InfoPanel.Size = new System.Drawing.Size(373, 43);
            this.step3InfoPanel.TabIndex = 10;
            // 
            // lblStep3Info
            // 
            this.step3InfoPanelLayout.SetConstraints(this.lblStep3Info, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblStep3Info.Location = new System.Drawing.Point(42, 14);
            this.step3InfoPanelLayout.SetMinimumSize(this.lblStep3Info, new System.Drawing.Size(326, 14));
            this.lblStep3Info.Name = "lblStep3Info";
            this.step3InfoPanelLayout.SetPreferredSize(this.lblStep3Info, new System.Drawing.Size(326, 14));
            this.lblStep3Info.Size = new System.Drawing.Size(326, 14);
            this.lblStep3Info.TabIndex = 5;
            this.lblStep3Info.Text = "lblStep3Info";
            // 
            // pbxStep3Info
            // 
            this.step3InfoPanelLayout.SetConstraints(this.pbxStep3Info, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.pbxStep3Info.Location = new System.Drawing.Point(5, 5);
            this.pbxStep3Info.Name = "pbxStep3Info";
            this.pbxStep3Info.Size = new System.Drawing.Size(32, 32);
            this.pbxStep3Info.TabIndex = 4;
            this.pbxStep3Info.TabStop = false;
            // 
            // btnSendEmail
            // 
            this.btnSendEmail.AutoSize = true;
            this.step3ResponseKey.SetConstraints(this.btnSendEmail, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnSendEmail.HGap = 15;
            this.btnSendEmail.Location = new System.Drawing.Point(226, 80);
            this.btnSendEmail.Name = "btnSendEmail";
            this.btnSendEmail.Size = new System.Drawing.Size(108, 23);
            this.btnSendEmail.TabIndex = 8;
            this.btnSendEmail.Text = "btnSendEmail";
            this.btnSendEmail.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // btnCopyKey
            // 
            this.btnCopyKey.AutoSize = true;
            this.step3ResponseKey.SetConstraints(this.btnCopyKey, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCopyKey.HGap = 15;
            this.btnCopyKey.Location = new System.Drawing.Point(127, 80);
            this.btnCopyKey.Name = "btnCopyKey";
            this.btnCopyKey.Size = new System.Drawing.Size(99, 23);
            this.btnCopyKey.TabIndex = 7;
            this.btnCopyKey.Text = "btnCopyKey";
            this.btnCopyKey.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // weightPanel2
            // 
            this.step3ResponseKey.SetConstraints(this.weightPanel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 3, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.weightPanel2.Location = new System.Drawing.Point(334, 57);
            this.weightPanel2.Name = "weightPanel2";
            this.weightPanel2.PreferredSize = new System.Drawing.Size(19, 8);
            this.weightPanel2.Size = new System.Drawing.Size(19, 8);
            this.weightPanel2.TabIndex = 7;
            // 
            // txtResponseBlock4
            // 
            this.step3ResponseKey.SetConstraints(this.txtResponseBlock4, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this.txtResponseBlock4.DropDownButton = null;
            this.txtResponseBlock4.Location = new System.Drawing.Point(226, 50);
            this.txtResponseBlock4.Name = "txtResponseBlock4";
            this.txtResponseBlock4.Size = new System.Drawing.Size(73, 20);
            this.txtResponseBlock4.TabIndex = 6;
            this.txtResponseBlock4.TextBoxArea.MaxLength = 9;
            this.txtResponseBlock4.TextBoxArea.Name = "";
            this.txtResponseBlock4.TextBoxArea.ReadOnly = true;
            this.txtResponseBlock4.TextBoxArea.TabIndex = 0;
            this.txtResponseBlock4.TextBoxArea.TabStop = false;
            this.txtResponseBlock4.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // txtResponseBlock3
            // 
            this.step3ResponseKey.SetConstraints(this.txtResponseBlock3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 26, 10), 0, 0, false));
            this.txtResponseBlock3.DropDownButton = null;
            this.txtResponseBlock3.Location = new System.Drawing.Point(127, 50);
            this.txtResponseBlock3.Name = "txtResponseBlock3";
            this.txtResponseBlock3.Size = new System.Drawing.Size(73, 20);
            this.txtResponseBlock3.TabIndex = 5;
            this.txtResponseBlock3.TextBoxArea.MaxLength = 9;
            this.txtResponseBlock3.TextBoxArea.Name = "";
            this.txtResponseBlock3.TextBoxArea.ReadOnly = true;
            this.txtResponseBlock3.TextBoxArea.TabIndex = 0;
            this.txtResponseBlock3.TextBoxArea.TabStop = false;
            this.txtResponseBlock3.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // txtResponseBlock2
            // 
            this.step3ResponseKey.SetConstraints(this.txtResponseBlock2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 10), 0, 0, false));
            this.txtResponseBlock2.DropDownButton = null;
            this.txtResponseBlock2.Location = new System.Drawing.Point(226, 20);
            this.txtResponseBlock2.Name = "txtResponseBlock2";
            this.txtResponseBlock2.Size = new System.Drawing.Size(73, 20);
            this.txtResponseBlock2.TabIndex = 4;
            this.txtResponseBlock2.TextBoxArea.MaxLength = 9;
            this.txtResponseBlock2.TextBoxArea.Name = "";
            this.txtResponseBlock2.TextBoxArea.ReadOnly = true;
            this.txtResponseBlock2.TextBoxArea.TabIndex = 0;
            this.txtResponseBlock2.TextBoxArea.TabStop = false;
            this.txtResponseBlock2.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // txtResponseBlock1
            // 
            this.step3ResponseKey.SetConstraints(this.txtResponseBlock1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 26, 10), 0, 0, false));
            this.txtResponseBlock1.DropDownButton = null;
            this.txtResponseBlock1.Location = new System.Drawing.Point(127, 20);
            this.txtResponseBlock1.Name = "txtResponseBlock1";
            this.txtResponseBlock1.Size = new System.Drawing.Size(73, 20);
            this.txtResponseBlock1.TabIndex = 2;
            this.txtResponseBlock1.TextBoxArea.MaxLength = 9;
            this.txtResponseBlock1.TextBoxArea.Name = "";
            this.txtResponseBlock1.TextBoxArea.ReadOnly = true;
            this.txtResponseBlock1.TextBoxArea.TabIndex = 0;
            this.txtResponseBlock1.TextBoxArea.TabStop = false;
            this.txtResponseBlock1.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // lblResponeKey
            // 
            this.lblResponeKey.AutoSize = true;
            this.step3ResponseKey.SetConstraints(this.lblResponeKey, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 44, 10), 0, 0, false));
            this.lblResponeKey.Location = new System.Drawing.Point(5, 23);
            this.lblResponeKey.Name = "lblResponeKey";
            this.lblResponeKey.Size = new System.Drawing.Size(78, 13);
            this.lblResponeKey.TabIndex = 1;
            this.lblResponeKey.Text = "lblResponeKey";
            // 
            // btnClose
            // 
            this.btnClose.AutoSize = true;
            this.formLayout.SetConstraints(this.btnClose, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.HGap = 15;
            this.btnClose.Location = new System.Drawing.Point(306, 456);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(82, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "btnClose";
            this.btnClose.UIStyle = ((Xceed.UI.UIStyle)(2));
            // 
            // btnHelp
            // 
            this.formLayout.SetConstraints(this.btnHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnHelp.Disable = ((System.Drawing.Image)(resources.GetObject("btnHelp.Disable")));
            this.btnHelp.Location = new System.Drawing.Point(5, 455);
            this.btnHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("btnHelp.MouseOver")));
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Normal = ((System.Drawing.Image)(resources.GetObject("btnHelp.Normal")));
            this.btnHelp.Pressed = false;
            this.btnHelp.Selected = ((System.Drawing.Image)(resources.GetObject("btnHelp.Selected")));
            this.btnHelp.Size = new System.Drawing.Size(30, 26);
            this.btnHelp.TabIndex = 10;
            this.btnHelp.TabStop = false;
            // 
            // step1Layout
            // 
            this.step1Layout.BottomMargin = 5;
            this.step1Layout.ContainerControl = this.step1GroupBox;
            this.step1Layout.HorzFarMargin = 5;
            this.step1Layout.HorzNearMargin = 5;
            this.step1Layout.TopMargin = 20;
            // 
            // step1InfoPanelLayout
            // 
            this.step1InfoPanelLayout.BottomMargin = 5;
            this.step1InfoPanelLayout.ContainerControl = this.step1InfoPanel;
            this.step1InfoPanelLayout.HorzFarMargin = 5;
            this.step1InfoPanelLayout.HorzNearMargin = 5;
            this.step1InfoPanelLayout.TopMargin = 5;
            // 
            // step2Layout
            // 
            this.step2Layout.BottomMargin = 10;
            this.step2Layout.ContainerControl = this.step2GroupBox;
            this.step2Layout.HorzFarMargin = 10;
            this.step2Layout.HorzNearMargin = 10;
            this.step2Layout.TopMargin = 15;
            // 
            // step3ResponseKey
            // 
            this.step3ResponseKey.BottomMargin = 5;
            this.step3ResponseKey.ContainerControl = this.step3GroupBox;
            this.step3ResponseKey.HorzFarMargin = 5;
            this.step3ResponseKey.HorzNearMargin = 5;
            this.step3ResponseKey.TopMargin = 20;
            // 
            // step3InfoPanelLayout
            // 
            this.step3InfoPanelLayout.BottomMargin = 5;
            this.step3InfoPanelLayout.ContainerControl = this.step3InfoPanel;
            this.step3InfoPanelLayout.HorzFarMargin = 5;
            this.step3InfoPanelLayout.HorzNearMargin = 5;
            this.step3InfoPanelLayout.TopMargin = 5;
            // 
            // ChallengeResponseForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(393, 507);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.step3GroupBox);
            this.Controls.Add(this.btnGenerateResponseKey);
            this.Controls.Add(this.step2GroupBox);
            this.Controls.Add(this.txtComputerName);
            this.Controls.Add(this.lblComputerName);
            this.Controls.Add(this.step1GroupBox);
            this.Controls.Add(this.lblExplanation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChallengeResponseForm";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.formLayout)).EndInit();
            this.step1GroupBox.ResumeLayout(false);
            this.step1GroupBox.PerformLayout();
            this.step1InfoPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxStep1Info)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxChallengeBlock4Status)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChallengeBlock4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxChallengeBlock3Status)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChallengeBlock3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxChallengeBlock2Status)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChallengeBlock2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbxChallengeBlock1Status)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtChallengeBlock1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtComputerName)).EndInit();
            this.step2GroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtNotes)).EndInit();
            this.step3GroupBox.ResumeLayout(false);
            this.step3GroupBox.PerformLayout();
            this.step3InfoPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbxStep3Info)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResponseBlock4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResponseBlock3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResponseBlock2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtResponseBlock1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.step1Layout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.step1InfoPanelLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.step2Layout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.step3ResponseKey)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.step3InfoPanelLayout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.GridBagLayout formLayout;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblExplanation;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox step1GroupBox;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblComputerName;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtComputerName;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox step2GroupBox;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnGenerateResponseKey;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox step3GroupBox;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnClose;
        private Caltavex.UI.Common.Controls.Basic.HelpButton btnHelp;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout step1Layout;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblChallengeKey;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtChallengeBlock1;
        private System.Windows.Forms.PictureBox pbxChallengeBlock1Status;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtChallengeBlock2;
        private System.Windows.Forms.PictureBox pbxChallengeBlock2Status;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtChallengeBlock3;
        private System.Windows.Forms.PictureBox pbxChallengeBlock3Status;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtChallengeBlock4;
        private System.Windows.Forms.PictureBox pbxChallengeBlock4Status;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel weightPanel1;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel step1InfoPanel;
        private System.Windows.Forms.PictureBox pbxStep1Info;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout step1InfoPanelLayout;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblStep1Info;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtNotes;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout step2Layout;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout step3ResponseKey;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblResponeKey;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtResponseBlock1;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtResponseBlock4;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtResponseBlock3;
        private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox txtResponseBlock2;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel weightPanel2;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCopyKey;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnSendEmail;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel step3InfoPanel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout step3InfoPanelLayout;
        private System.Windows.Forms.PictureBox pbxStep3Info;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblStep3Info;
    }
}
