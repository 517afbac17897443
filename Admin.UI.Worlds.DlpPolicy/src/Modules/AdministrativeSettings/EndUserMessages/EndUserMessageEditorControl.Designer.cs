namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    partial class EndUserMessageEditorControl
    {
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagMain;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox grpBoxMessage;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblShowMessage;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridLayoutGrpMessage;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rdbShowMessage;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rdbDontShowMessage;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox grpBoxEditor;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblMessage;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagEditor;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblOptionalComponents;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlOptionalComponents;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagJustificationOptions;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlOptionalComopnentsPlaceHolder;
        private Caltavex.UI.Common.Controls.XP.XpCheckBox chkActionLink;
        private Caltavex.UI.Common.Controls.XP.XpCheckBox chkJustificationFreeText;
        private Caltavex.UI.Common.Controls.XP.XpCheckBox chkJustificationMultipleSelection;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox grpBoxNotReporting;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblNotReporting;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagNotReporting;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rdbReportNot;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton rdbReportAlwaysSend;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlBottomPlaceHolder;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlTextBoxHolder;
        private Xceed.Editors.WinTextBox txtMessage;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblReportingExplenation;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gridBagMain = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlBottomPlaceHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.grpBoxNotReporting = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.lblReportingExplenation = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this.rdbReportNot = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.rdbReportAlwaysSend = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.lblNotReporting = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.grpBoxEditor = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.pnlTextBoxHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.txtMessage = new Xceed.Editors.WinTextBox();
            this.pnlOptionalComponents = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.chkActionLink = new Caltavex.UI.Common.Controls.XP.XpCheckBox();
            this.chkJustificationFreeText = new Caltavex.UI.Common.Controls.XP.XpCheckBox();
            this.chkJustificationMultipleSelection = new Caltavex.UI.Common.Controls.XP.XpCheckBox();
            this.lblOptionalComponents = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.pnlOptionalComopnentsPlaceHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.lblMessage = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.grpBoxMessage = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this.rdbDontShowMessage = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.rdbShowMessage = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.lblShowMessage = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.gridLayoutGrpMessage = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagEditor = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagJustificationOptions = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagNotReporting = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagMain)).BeginInit();
            this.grpBoxNotReporting.SuspendLayout();
            this.grpBoxEditor.SuspendLayout();
            this.pnlTextBoxHolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtMessage)).BeginInit();
            this.pnlOptionalComponents.SuspendLayout();
            this.grpBoxMessage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLayoutGrpMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagJustificationOptions)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagNotReporting)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagMain
            // 
            this.gridBagMain.ContainerControl = this;
            // 
            // pnlBottomPlaceHolder
            // 
            this.gridBagMain.SetConstraints(this.pnlBottomPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBottomPlaceHolder.Location = new System.Drawing.Point(0, 0);
            this.gridBagMain.SetMinimumSize(this.pnlBottomPlaceHolder, new System.Drawing.Size(0, 0));
            this.pnlBottomPlaceHolder.Name = "pnlBottomPlaceHolder";
            this.gridBagMain.SetPreferredSize(this.pnlBottomPlaceHolder, new System.Drawing.Size(0, 0));
            this.pnlBottomPlaceHolder.PreferredSize = new System.Drawing.Size(0, 0);
            this.pnlBottomPlaceHolder.Size = new System.Drawing.Size(0, 0);
            this.pnlBottomPlaceHolder.TabIndex = 3;
            // 
            // grpBoxNotReporting
            // 
            this.gridBagMain.SetConstraints(this.grpBoxNotReporting, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 10, 0), 0, 0, false));
            this.grpBoxNotReporting.Controls.Add(this.lblReportingExplenation);
            this.grpBoxNotReporting.Controls.Add(this.rdbReportNot);
            this.grpBoxNotReporting.Controls.Add(this.rdbReportAlwaysSend);
            this.grpBoxNotReporting.Controls.Add(this.lblNotReporting);
            this.grpBoxNotReporting.Location = new System.Drawing.Point(10, 410);
            this.gridBagMain.SetMinimumSize(this.grpBoxNotReporting, new System.Drawing.Size(518, 135));
            this.grpBoxNotReporting.Name = "grpBoxNotReporting";
            this.grpBoxNotReporting.PreferredSize = new System.Drawing.Size(518, 135);
            this.gridBagMain.SetPreferredSize(this.grpBoxNotReporting, new System.Drawing.Size(518, 135));
            this.grpBoxNotReporting.Size = new System.Drawing.Size(518, 135);
            this.grpBoxNotReporting.TabIndex = 2;
            this.grpBoxNotReporting.TabStop = false;
            // 
            // lblReportingExplenation
            // 
            this.gridBagNotReporting.SetConstraints(this.lblReportingExplenation, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 2D, 2D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(24, 0, 15, 10), 0, 0, false));
            this.lblReportingExplenation.Location = new System.Drawing.Point(24, 76);
            this.gridBagNotReporting.SetMinimumSize(this.lblReportingExplenation, new System.Drawing.Size(256, 40));
            this.lblReportingExplenation.Name = "lblReportingExplenation";
            this.gridBagNotReporting.SetPreferredSize(this.lblReportingExplenation, new System.Drawing.Size(256, 40));
            this.lblReportingExplenation.Size = new System.Drawing.Size(479, 40);
            this.lblReportingExplenation.TabIndex = 3;
            // 
            // rdbReportNot
            // 
            this.rdbReportNot.AutoSize = true;
            this.gridBagNotReporting.SetConstraints(this.rdbReportNot, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 5), 0, 0, false));
            this.rdbReportNot.Location = new System.Drawing.Point(10, 52);
            this.rdbReportNot.Name = "rdbReportNot";
            this.rdbReportNot.Size = new System.Drawing.Size(188, 15);
            this.rdbReportNot.TabIndex = 2;
            this.rdbReportNot.Text = "User can choose not to report";
            this.rdbReportNot.UseVisualStyleBackColor = true;
            // 
            // rdbReportAlwaysSend
            // 
            this.rdbReportAlwaysSend.AutoSize = true;
            this.rdbReportAlwaysSend.Checked = true;
            this.gridBagNotReporting.SetConstraints(this.rdbReportAlwaysSend, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 0), 0, 0, false));
            this.rdbReportAlwaysSend.Location = new System.Drawing.Point(10, 30);
            this.rdbReportAlwaysSend.Name = "rdbReportAlwaysSend";
            this.rdbReportAlwaysSend.Size = new System.Drawing.Size(127, 17);
            this.rdbReportAlwaysSend.TabIndex = 1;
            this.rdbReportAlwaysSend.TabStop = true;
            this.rdbReportAlwaysSend.Text = "Alway send report";
            this.rdbReportAlwaysSend.UseVisualStyleBackColor = true;
            // 
            // lblNotReporting
            // 
            this.lblNotReporting.AutoSize = true;
            this.gridBagNotReporting.SetConstraints(this.lblNotReporting, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 12, 0, 0), 0, 0, false));
            this.lblNotReporting.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblNotReporting.Location = new System.Drawing.Point(10, 12);
            this.lblNotReporting.Name = "lblNotReporting";
            this.lblNotReporting.Size = new System.Drawing.Size(127, 13);
            this.lblNotReporting.TabIndex = 0;
            this.lblNotReporting.Text = "Allow Not Reporting?";
            // 
            // grpBoxEditor
            // 
            this.gridBagMain.SetConstraints(this.grpBoxEditor, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 10, 0), 0, 0, false));
            this.grpBoxEditor.Controls.Add(this.pnlTextBoxHolder);
            this.grpBoxEditor.Controls.Add(this.pnlOptionalComponents);
            this.grpBoxEditor.Controls.Add(this.lblMessage);
            this.grpBoxEditor.Location = new System.Drawing.Point(10, 103);
            this.gridBagMain.SetMinimumSize(this.grpBoxEditor, new System.Drawing.Size(518, 302));
            this.grpBoxEditor.Name = "grpBoxEditor";
            this.grpBoxEditor.PreferredSize = new System.Drawing.Size(518, 302);
            this.gridBagMain.SetPreferredSize(this.grpBoxEditor, new System.Drawing.Size(518, 302));
            this.grpBoxEditor.Size = new System.Drawing.Size(518, 302);
            this.grpBoxEditor.TabIndex = 1;
            this.grpBoxEditor.TabStop = false;
            // 
            // pnlTextBoxHolder
            // 
            this.gridBagEditor.SetConstraints(this.pnlTextBoxHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 10, 10), 0, 0, false));
            this.pnlTextBoxHolder.Controls.Add(this.txtMessage);
            this.pnlTextBoxHolder.Location = new System.Drawing.Point(10, 62);
            this.gridBagEditor.SetMinimumSize(this.pnlTextBoxHolder, new System.Drawing.Size(498, 77));
            this.pnlTextBoxHolder.Name = "pnlTextBoxHolder";
            this.gridBagEditor.SetPreferredSize(this.pnlTextBoxHolder, new System.Drawing.Size(498, 77));
            this.pnlTextBoxHolder.PreferredSize = new System.Drawing.Size(498, 77);
            this.pnlTextBoxHolder.Size = new System.Drawing.Size(498, 77);
            this.pnlTextBoxHolder.TabIndex = 5;
            // 
            // txtMessage
            // 
            this.txtMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtMessage.DropDownButton = null;
            this.txtMessage.Location = new System.Drawing.Point(0, 0);
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.Size = new System.Drawing.Size(498, 77);
            this.txtMessage.TabIndex = 0;
            this.txtMessage.TextBoxArea.MaxLength = 2048;
            this.txtMessage.TextBoxArea.Multiline = true;
            this.txtMessage.TextBoxArea.Name = "";
            this.txtMessage.TextBoxArea.TabIndex = 0;
            this.txtMessage.UIStyle = Xceed.UI.UIStyle.WindowsClassic;
            this.txtMessage.TextChanged += new System.EventHandler(this.txtMessage_TextChanged_);
            // 
            // pnlOptionalComponents
            // 
            this.gridBagEditor.SetConstraints(this.pnlOptionalComponents, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 5), 0, 0, false));
            this.pnlOptionalComponents.Controls.Add(this.chkActionLink);
            this.pnlOptionalComponents.Controls.Add(this.chkJustificationFreeText);
            this.pnlOptionalComponents.Controls.Add(this.chkJustificationMultipleSelection);
            this.pnlOptionalComponents.Controls.Add(this.lblOptionalComponents);
            this.pnlOptionalComponents.Controls.Add(this.pnlOptionalComopnentsPlaceHolder);
            this.pnlOptionalComponents.Location = new System.Drawing.Point(10, 149);
            this.gridBagEditor.SetMinimumSize(this.pnlOptionalComponents, new System.Drawing.Size(498, 119));
            this.pnlOptionalComponents.Name = "pnlOptionalComponents";
            this.gridBagEditor.SetPreferredSize(this.pnlOptionalComponents, new System.Drawing.Size(498, 119));
            this.pnlOptionalComponents.PreferredSize = new System.Drawing.Size(498, 119);
            this.pnlOptionalComponents.Size = new System.Drawing.Size(498, 119);
            this.pnlOptionalComponents.TabIndex = 3;
            // 
            // chkActionLink
            // 
            this.gridBagJustificationOptions.SetConstraints(this.chkActionLink, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.chkActionLink.Location = new System.Drawing.Point(0, 23);
            this.gridBagJustificationOptions.SetMinimumSize(this.chkActionLink, new System.Drawing.Size(498, 17));
            this.chkActionLink.Name = "chkActionLink";
            this.gridBagJustificationOptions.SetPreferredSize(this.chkActionLink, new System.Drawing.Size(498, 17));
            this.chkActionLink.Size = new System.Drawing.Size(498, 17);
            this.chkActionLink.TabIndex = 6;
            this.chkActionLink.Text = "Action link text";
            this.chkActionLink.UseVisualStyleBackColor = true;
            // 
            // chkJustificationFreeText
            // 
            this.gridBagJustificationOptions.SetConstraints(this.chkJustificationFreeText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 3, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.chkJustificationFreeText.Location = new System.Drawing.Point(0, 67);
            this.gridBagJustificationOptions.SetMinimumSize(this.chkJustificationFreeText, new System.Drawing.Size(498, 17));
            this.chkJustificationFreeText.Name = "chkJustificationFreeText";
            this.gridBagJustificationOptions.SetPreferredSize(this.chkJustificationFreeText, new System.Drawing.Size(498, 17));
            this.chkJustificationFreeText.Size = new System.Drawing.Size(498, 17);
            this.chkJustificationFreeText.TabIndex = 8;
            this.chkJustificationFreeText.Text = "Require justification for action: free text";
            this.chkJustificationFreeText.UseVisualStyleBackColor = true;
            // 
            // chkJustificationMultipleSelection
            // 
            this.gridBagJustificationOptions.SetConstraints(this.chkJustificationMultipleSelection, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 3, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.chkJustificationMultipleSelection.Location = new System.Drawing.Point(0, 45);
            this.gridBagJustificationOptions.SetMinimumSize(this.chkJustificationMultipleSelection, new System.Drawing.Size(498, 17));
            this.chkJustificationMultipleSelection.Name = "chkJustificationMultipleSelection";
            this.gridBagJustificationOptions.SetPreferredSize(this.chkJustificationMultipleSelection, new System.Drawing.Size(498, 17));
            this.chkJustificationMultipleSelection.Size = new System.Drawing.Size(498, 17);
            this.chkJustificationMultipleSelection.TabIndex = 7;
            this.chkJustificationMultipleSelection.Text = "Require justification for action: multiple selection";
            this.chkJustificationMultipleSelection.UseVisualStyleBackColor = true;
            // 
            // lblOptionalComponents
            // 
            this.lblOptionalComponents.AutoSize = true;
            this.gridBagJustificationOptions.SetConstraints(this.lblOptionalComponents, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblOptionalComponents.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblOptionalComponents.Location = new System.Drawing.Point(0, 0);
            this.lblOptionalComponents.Name = "lblOptionalComponents";
            this.lblOptionalComponents.Size = new System.Drawing.Size(130, 13);
            this.lblOptionalComponents.TabIndex = 2;
            this.lblOptionalComponents.Text = "Optional components:";
            // 
            // pnlOptionalComopnentsPlaceHolder
            // 
            this.gridBagJustificationOptions.SetConstraints(this.pnlOptionalComopnentsPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlOptionalComopnentsPlaceHolder.Location = new System.Drawing.Point(0, 0);
            this.gridBagJustificationOptions.SetMinimumSize(this.pnlOptionalComopnentsPlaceHolder, new System.Drawing.Size(0, 0));
            this.pnlOptionalComopnentsPlaceHolder.Name = "pnlOptionalComopnentsPlaceHolder";
            this.gridBagJustificationOptions.SetPreferredSize(this.pnlOptionalComopnentsPlaceHolder, new System.Drawing.Size(0, 0));
            this.pnlOptionalComopnentsPlaceHolder.PreferredSize = new System.Drawing.Size(0, 0);
            this.pnlOptionalComopnentsPlaceHolder.Size = new System.Drawing.Size(0, 0);
            this.pnlOptionalComopnentsPlaceHolder.TabIndex = 4;
            // 
            // lblMessage
            // 
            this.lblMessage.AutoSize = true;
            this.gridBagEditor.SetConstraints(this.lblMessage, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 15, 0, 0), 0, 0, false));
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblMessage.Location = new System.Drawing.Point(10, 44);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(61, 13);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "Message:";
            // 
            // grpBoxMessage
            // 
            this.gridBagMain.SetConstraints(this.grpBoxMessage, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
            this.grpBoxMessage.Controls.Add(this.rdbDontShowMessage);
            this.grpBoxMessage.Controls.Add(this.rdbShowMessage);
            this.grpBoxMessage.Controls.Add(this.lblShowMessage);
            this.grpBoxMessage.Location = new System.Drawing.Point(10, 0);
            this.gridBagMain.SetMinimumSize(this.grpBoxMessage, new System.Drawing.Size(518, 98));
            this.grpBoxMessage.Name = "grpBoxMessage";
            this.grpBoxMessage.PreferredSize = new System.Drawing.Size(518, 98);
            this.gridBagMain.SetPreferredSize(this.grpBoxMessage, new System.Drawing.Size(518, 98));
            this.grpBoxMessage.Size = new System.Drawing.Size(518, 98);
            this.grpBoxMessage.TabIndex = 0;
            this.grpBoxMessage.TabStop = false;
            // 
            // rdbDontShowMessage
            // 
            this.rdbDontShowMessage.AutoSize = true;
            this.gridLayoutGrpMessage.SetConstraints(this.rdbDontShowMessage, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 5, 0, 0), 0, 0, false));
            this.rdbDontShowMessage.Location = new System.Drawing.Point(15, 62);
            this.rdbDontShowMessage.Name = "rdbDontShowMessage";
            this.rdbDontShowMessage.Size = new System.Drawing.Size(151, 17);
            this.rdbDontShowMessage.TabIndex = 2;
            this.rdbDontShowMessage.Text = "Don't show a message";
            this.rdbDontShowMessage.UseVisualStyleBackColor = true;
            // 
            // rdbShowMessage
            // 
            this.rdbShowMessage.AutoSize = true;
            this.rdbShowMessage.Checked = true;
            this.gridLayoutGrpMessage.SetConstraints(this.rdbShowMessage, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 12, 0, 0), 0, 0, false));
            this.rdbShowMessage.Location = new System.Drawing.Point(15, 40);
            this.rdbShowMessage.Name = "rdbShowMessage";
            this.rdbShowMessage.Size = new System.Drawing.Size(185, 17);
            this.rdbShowMessage.TabIndex = 1;
            this.rdbShowMessage.TabStop = true;
            this.rdbShowMessage.Text = "Show a message to end user";
            this.rdbShowMessage.UseVisualStyleBackColor = true;
            this.rdbShowMessage.CheckedChanged += new System.EventHandler(this.rdbShowMessage_CheckedChanged_);
            // 
            // lblShowMessage
            // 
            this.lblShowMessage.AutoSize = true;
            this.gridLayoutGrpMessage.SetConstraints(this.lblShowMessage, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 15, 0, 0), 0, 0, false));
            this.lblShowMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblShowMessage.Location = new System.Drawing.Point(10, 15);
            this.lblShowMessage.Name = "lblShowMessage";
            this.lblShowMessage.Size = new System.Drawing.Size(99, 13);
            this.lblShowMessage.TabIndex = 0;
            this.lblShowMessage.Text = "Show Message?";
            // 
            // gridLayoutGrpMessage
            // 
            this.gridLayoutGrpMessage.ContainerControl = this.grpBoxMessage;
            // 
            // gridBagEditor
            // 
            this.gridBagEditor.ContainerControl = this.grpBoxEditor;
            // 
            // gridBagJustificationOptions
            // 
            this.gridBagJustificationOptions.ContainerControl = this.pnlOptionalComponents;
            // 
            // gridBagNotReporting
            // 
            this.gridBagNotReporting.ContainerControl = this.grpBoxNotReporting;
            // 
            // EndUserMessageEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlBottomPlaceHolder);
            this.Controls.Add(this.grpBoxNotReporting);
            this.Controls.Add(this.grpBoxEditor);
            this.Controls.Add(this.grpBoxMessage);
            this.Name = "EndUserMessageEditorControl";
            this.Size = new System.Drawing.Size(538, 572);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagMain)).EndInit();
            this.grpBoxNotReporting.ResumeLayout(false);
            this.grpBoxNotReporting.PerformLayout();
            this.grpBoxEditor.ResumeLayout(false);
            this.grpBoxEditor.PerformLayout();
            this.pnlTextBoxHolder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtMessage)).EndInit();
            this.pnlOptionalComponents.ResumeLayout(false);
            this.pnlOptionalComponents.PerformLayout();
            this.grpBoxMessage.ResumeLayout(false);
            this.grpBoxMessage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridLayoutGrpMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagJustificationOptions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagNotReporting)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
