/*
 * Produces one of three kinds of code (recovery, reset or OTA key), chosen at construction by
 * EncryptionKeyType, which picks the visible card in panelCode_, the localized texts and the form
 * size. The user either types a hex code (recovery mode, or the manual option in reset and OTA
 * modes) or names a host (the client option). Generate sends that input to one of three
 * caller-supplied delegates and shows the returned bytes as hyphen-grouped hex in the
 * copy-password control, where Key reads them back. Text and radio events keep Generate enabled
 * only while the current input is well formed. An optional note travels with each request, and it
 * is dropped while it still equals the localized default.
 */
namespace Caltavex.Protector.Admin.App.UI 
{
    using System;
    using System.Drawing;
	using System.Resources;
    using System.Windows.Forms;
	using Caltavex.Common.Encryptor;
	using Caltavex.Utils.Exceptions;
	using Caltavex.Utils.Resources;
	using Caltavex.Utils.Trace;
	using Caltavex.Utils;
	using Caltavex.Utils.Crypto;
	using Utils = Caltavex.UI.Common.Utils;
	using System.Drawing.Printing;
	using System.Text;
	using System.Text.RegularExpressions;

    /// <summary>
    /// closeBtn_ carries DialogResult.OK, so when the form is shown with ShowDialog, closing
    /// through that button returns OK whether or not a key was generated.
    /// </summary>
    internal class EncryptionKeys : Form
    {
		private Syncfusion.Windows.Forms.Tools.BorderLayout mainBorderLayout_;
		private Panel	bottomPanel_;
		private Panel	mainPanel_;
		private Caltavex.UI.Common.Controls.Basic.HelpButton buttonHelp_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout bottomGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton closeBtn_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel upperLbl_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton generateBtn_;
		private Caltavex.UI.Common.Controls.Basic.CopyPasswordControl copyPasswordControl_;

		private System.ComponentModel.IContainer components;
		
		private ResourceManager resourceMgr_;
		private Panel panelCode_;
		private Syncfusion.Windows.Forms.Tools.CardLayout cardLayoutCode_;
		private Panel panelRecoveryKey_;
		private Xceed.Editors.WinTextBox txtRecoveryKey_;
		private Label lblRecoveryKey_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutResetKey_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutRecoveryKey_;
		private GroupBox groupBoxResetKey_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblChooseOption_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioClient_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblHostName_;
		private Xceed.Editors.WinTextBox txtHostName_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton radioManual_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblExplainResetKey_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblResetKey_;
		private Xceed.Editors.WinTextBox txtResetKey_;
		/// <summary>
		/// Fixed in the constructor and read by every mode switch in the form; a value outside the
		/// three handled cases selects no card and leaves width and height at 0 in Localize_.
		/// </summary>
		private EncryptionKeyType dialogType_;
		/// <summary>
		/// Called under the client option with the typed host name and formatted notes; a null
		/// return is treated as a refusal.
		/// </summary>
		private EncryptionKeysFormFactory.GetEncryptionSecretHandler getEncryptionSecretHandler_;
		private Xceed.Editors.WinTextBox txtNotes_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblNotes_;
		
		private readonly Caltavex.Utils.Trace.Tracer tracer_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblHostNameNote;

		/// <summary>
		/// Localized default placed in the notes box; Note compares the box against it to decide
		/// whether the user wrote anything.
		/// </summary>
		private string defaultNote_;
		/// <summary>
		/// Matches one or more hex digits and nothing else; it does not check length, so "abc"
		/// passes while "" and "12g" do not.
		/// </summary>
		private readonly Regex REGEX_BINARY_ARRAY_ = new Regex("^([a-fA-F0-9]+)$");
		/// <summary>
		/// Set through RecoveryResponseHandler and called only in recovery mode.
		/// </summary>
		private GenerateRecoveryResponseHandler recoveryResponseHandler_;
		/// <summary>
		/// Set through ChallengeResponseHandler and called only for manual entry in reset and OTA
		/// modes.
		/// </summary>
		private LegacyChallengeResponseHandler legacyChallengeResponseHandler_;

		public EncryptionKeys(
			ResourceManager resourceMgr, 
			Caltavex.UI.Common.Controls.Basic.CopyPasswordControl.EmailFormatterHandler emailFormatter, 
			EncryptionKeyType type, 
			EncryptionKeysFormFactory.GetEncryptionSecretHandler getEncryptionSecretHandler,
			Tracer tracer)
        {
			if (tracer == null)
				throw new ArgumentNullException("tracer");

            // Controls exist only after this call, so it must come before every assignment below.
            InitializeComponent();

			resourceMgr_ = resourceMgr;
			dialogType_ = type;
			copyPasswordControl_.EmailFormatter = emailFormatter;
			getEncryptionSecretHandler_ = getEncryptionSecretHandler;

			tracer_ = tracer;
			
			// Reset and OTA modes share the ResetKey card; only the texts set in Localize_ tell
			// them apart.
			switch (dialogType_)
			{
				case EncryptionKeyType.RecoveryKey:
					cardLayoutCode_.SelectedCard = "RecoveryKey";
					break;
				case EncryptionKeyType.ResetKey:
				case EncryptionKeyType.OTAKey:
					cardLayoutCode_.SelectedCard = "ResetKey";
					break;
			}

			// The designer leaves both radios unchecked, so checking the client option here
			// triggers its CheckedChanged handler, which sets the enabled states of both rows and
			// evaluates Generate.
			radioClient_.Checked = true;

			// Runs last because it reads dialogType_ to pick the mode-specific texts and the form
			// size.
			Localize_();
        }

        /// <summary>
        /// components owns the Syncfusion layout managers created in InitializeComponent, so
        /// disposing it releases them together with the form.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// Builds two cards in panelCode_: groupBoxResetKey_ named "ResetKey" and panelRecoveryKey_
        /// named "RecoveryKey". CardLayout shows only the selected card. Generate and the copy
        /// control start disabled, and the text and radio events are wired here to the state-update
        /// handlers.
        /// </summary>
        private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EncryptionKeys));
			this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.bottomPanel_ = new System.Windows.Forms.Panel();
			this.closeBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.buttonHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this.mainPanel_ = new System.Windows.Forms.Panel();
			this.panelCode_ = new System.Windows.Forms.Panel();
			this.groupBoxResetKey_ = new System.Windows.Forms.GroupBox();
			this.lblHostNameNote = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.txtResetKey_ = new Xceed.Editors.WinTextBox();
			this.lblResetKey_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblExplainResetKey_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.radioManual_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.txtHostName_ = new Xceed.Editors.WinTextBox();
			this.lblHostName_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.radioClient_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.lblChooseOption_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.panelRecoveryKey_ = new System.Windows.Forms.Panel();
			this.lblRecoveryKey_ = new System.Windows.Forms.Label();
			this.txtRecoveryKey_ = new Xceed.Editors.WinTextBox();
			this.copyPasswordControl_ = new Caltavex.UI.Common.Controls.Basic.CopyPasswordControl();
			this.generateBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.upperLbl_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
			this.lblNotes_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.txtNotes_ = new Xceed.Editors.WinTextBox();
			this.bottomGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.cardLayoutCode_ = new Syncfusion.Windows.Forms.Tools.CardLayout(this.components);
			this.gridBagLayoutResetKey_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gridBagLayoutRecoveryKey_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
			this.bottomPanel_.SuspendLayout();
			this.mainPanel_.SuspendLayout();
			this.panelCode_.SuspendLayout();
			this.groupBoxResetKey_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtResetKey_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtHostName_)).BeginInit();
			this.panelRecoveryKey_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtRecoveryKey_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txtNotes_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cardLayoutCode_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutResetKey_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutRecoveryKey_)).BeginInit();
			this.SuspendLayout();
			// 
			// mainBorderLayout_
			// 
			this.mainBorderLayout_.ContainerControl = this;
			this.mainBorderLayout_.HGap = 0;
			this.mainBorderLayout_.VGap = 0;
			// 
			// bottomPanel_
			// 
			this.bottomPanel_.Controls.Add(this.closeBtn_);
			this.bottomPanel_.Controls.Add(this.buttonHelp_);
			this.bottomPanel_.Location = new System.Drawing.Point(0, 477);
			this.bottomPanel_.Name = "bottomPanel_";
			this.mainBorderLayout_.SetPosition(this.bottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
			this.mainBorderLayout_.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(200, 40));
			this.bottomPanel_.Size = new System.Drawing.Size(440, 40);
			this.bottomPanel_.TabIndex = 1;
			// 
			// closeBtn_
			// 
			this.closeBtn_.AutoSize = true;
			this.bottomGridBagLayout_.SetConstraints(this.closeBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.closeBtn_.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.closeBtn_.HGap = 15;
			this.closeBtn_.Location = new System.Drawing.Point(342, 8);
			this.closeBtn_.Name = "closeBtn_";
			this.closeBtn_.Size = new System.Drawing.Size(87, 24);
			this.closeBtn_.TabIndex = 4;
			this.closeBtn_.Text = "_closeBtn";
			this.closeBtn_.UIStyle = Xceed.UI.UIStyle.Office2007_Blue;
			// 
			// buttonHelp_
			// 
			this.bottomGridBagLayout_.SetConstraints(this.buttonHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.buttonHelp_.Disable = ((System.Drawing.Image)(resources.GetObject("buttonHelp_.Disable")));
			this.buttonHelp_.HelpTopic = "HelpTopics_General_Base";
			this.buttonHelp_.Location = new System.Drawing.Point(10, 7);
			this.buttonHelp_.MouseOver = ((System.Drawing.Image)(resources.GetObject("buttonHelp_.MouseOver")));
			this.buttonHelp_.Name = "buttonHelp_";
			this.buttonHelp_.Normal = ((System.Drawing.Image)(resources.GetObject("buttonHelp_.Normal")));
			this.buttonHelp_.Pressed = false;
			this.buttonHelp_.Selected = ((System.Drawing.Image)(resources.GetObject("buttonHelp_.Selected")));
			this.buttonHelp_.Size = new System.Drawing.Size(30, 26);
			this.buttonHelp_.TabIndex = 5;
			// 
			// mainPanel_
			// 
			this.mainPanel_.Controls.Add(this.panelCode_);
			this.mainPanel_.Controls.Add(this.copyPasswordControl_);
			this.mainPanel_.Controls.Add(this.generateBtn_);
			this.mainPanel_.Controls.Add(this.upperLbl_);
			this.mainPanel_.Controls.Add(this.lblNotes_);
			this.mainPanel_.Controls.Add(this.txtNotes_);
			this.mainPanel_.Location = new System.Drawing.Point(0, 0);
			this.mainBorderLayout_.SetMinimumSize(this.mainPanel_, new System.Drawing.Size(440, 477));
			this.mainPanel_.Name = "mainPanel_";
			this.mainBorderLayout_.SetPosition(this.mainPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.mainBorderLayout_.SetPreferredSize(this.mainPanel_, new System.Drawing.Size(200, 100));
			this.mainPanel_.Size = new System.Drawing.Size(440, 477);
			this.mainPanel_.TabIndex = 0;
			// 
			// panelCode_
			// 
			this.mainGridBagLayout_.SetConstraints(this.panelCode_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
			this.panelCode_.Controls.Add(this.groupBoxResetKey_);
			this.panelCode_.Controls.Add(this.panelRecoveryKey_);
			this.panelCode_.Location = new System.Drawing.Point(10, 25);
			this.mainGridBagLayout_.SetMinimumSize(this.panelCode_, new System.Drawing.Size(102, 100));
			this.panelCode_.Name = "panelCode_";
			this.mainGridBagLayout_.SetPreferredSize(this.panelCode_, new System.Drawing.Size(102, 100));
			this.panelCode_.Size = new System.Drawing.Size(420, 213);
			this.panelCode_.TabIndex = 26;
			// 
			// groupBoxResetKey_
			// 
			this.cardLayoutCode_.SetCardName(this.groupBoxResetKey_, "ResetKey");
			this.groupBoxResetKey_.Controls.Add(this.lblHostNameNote);
			this.groupBoxResetKey_.Controls.Add(this.txtResetKey_);
			this.groupBoxResetKey_.Controls.Add(this.lblResetKey_);
			this.groupBoxResetKey_.Controls.Add(this.lblExplainResetKey_);
			this.groupBoxResetKey_.Controls.Add(this.radioManual_);
			this.groupBoxResetKey_.Controls.Add(this.txtHostName_);
			this.groupBoxResetKey_.Controls.Add(this.lblHostName_);
			this.groupBoxResetKey_.Controls.Add(this.radioClient_);
			this.groupBoxResetKey_.Controls.Add(this.lblChooseOption_);
			this.groupBoxResetKey_.Location = new System.Drawing.Point(0, 0);
			this.cardLayoutCode_.SetMinimumSize(this.groupBoxResetKey_, new System.Drawing.Size(200, 100));
			this.groupBoxResetKey_.Name = "groupBoxResetKey_";
			this.cardLayoutCode_.SetPreferredSize(this.groupBoxResetKey_, new System.Drawing.Size(200, 100));
			this.groupBoxResetKey_.Size = new System.Drawing.Size(420, 213);
			this.groupBoxResetKey_.TabIndex = 0;
			this.groupBoxResetKey_.TabStop = false;
			this.groupBoxResetKey_.Text = "_groupBoxResetKey";
			// 
			// lblHostNameNote
			// 
			this.gridBagLayoutResetKey_.SetConstraints(this.lblHostNameNote, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(38, 0, 0, 6), 0, 0, false));
			this.lblHostNameNote.Location = new System.Drawing.Point(81, 49);
			this.lblHostNameNote.Name = "lblHostNameNote";
			this.lblHostNameNote.Size = new System.Drawing.Size(296, 14);
			this.lblHostNameNote.TabIndex = 9;
			this.lblHostNameNote.Text = "lblHostNameNote";
			// 
			// txtResetKey_
			// 
			this.gridBagLayoutResetKey_.SetConstraints(this.txtResetKey_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.txtResetKey_.DropDownButton = null;
			this.txtResetKey_.Location = new System.Drawing.Point(161, 135);
			this.gridBagLayoutResetKey_.SetMinimumSize(this.txtResetKey_, new System.Drawing.Size(216, 61));
			this.txtResetKey_.Name = "txtResetKey_";
			this.gridBagLayoutResetKey_.SetPreferredSize(this.txtResetKey_, new System.Drawing.Size(216, 61));
			this.txtResetKey_.Size = new System.Drawing.Size(216, 61);
			this.txtResetKey_.TabIndex = 3;
			this.txtResetKey_.TabStop = true;
			this.txtResetKey_.TextBoxArea.Multiline = true;
			this.txtResetKey_.TextBoxArea.Name = "";
			this.txtResetKey_.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtResetKey_.TextBoxArea.TabIndex = 0;
			this.txtResetKey_.TextBoxArea.TextChanged += new System.EventHandler(this.txtResetKey_TextBoxArea_TextChanged_);
			this.txtResetKey_.UIStyle = Xceed.UI.UIStyle.Office2007_Blue;
			// 
			// lblResetKey_
			// 
			this.lblResetKey_.AutoSize = true;
			this.gridBagLayoutResetKey_.SetConstraints(this.lblResetKey_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(40, 0, 5, 10), 0, 0, false));
			this.lblResetKey_.Location = new System.Drawing.Point(83, 135);
			this.lblResetKey_.Name = "lblResetKey_";
			this.lblResetKey_.Size = new System.Drawing.Size(69, 13);
			this.lblResetKey_.TabIndex = 6;
			this.lblResetKey_.Text = "_lblResetKey";
			// 
			// lblExplainResetKey_
			// 
			this.gridBagLayoutResetKey_.SetConstraints(this.lblExplainResetKey_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(40, 0, 0, 10), 0, 0, false));
			this.lblExplainResetKey_.Location = new System.Drawing.Point(0, 0);
			this.gridBagLayoutResetKey_.SetMinimumSize(this.lblExplainResetKey_, new System.Drawing.Size(0, 0));
			this.lblExplainResetKey_.Name = "lblExplainResetKey_";
			this.gridBagLayoutResetKey_.SetPreferredSize(this.lblExplainResetKey_, new System.Drawing.Size(0, 0));
			this.lblExplainResetKey_.Size = new System.Drawing.Size(0, 0);
			this.lblExplainResetKey_.TabIndex = 5;
			// 
			// radioManual_
			// 
			this.radioManual_.AutoSize = true;
			this.gridBagLayoutResetKey_.SetConstraints(this.radioManual_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 10, 0, 10), 0, 0, false));
			this.radioManual_.Location = new System.Drawing.Point(63, 99);
			this.radioManual_.Name = "radioManual_";
			this.radioManual_.Size = new System.Drawing.Size(104, 16);
			this.radioManual_.TabIndex = 1;
			this.radioManual_.TabStop = true;
			this.radioManual_.Text = "_radioManual";
			this.radioManual_.CheckedChanged += new System.EventHandler(this.radioManual_CheckedChanged_);
			// 
			// txtHostName_
			// 
			this.gridBagLayoutResetKey_.SetConstraints(this.txtHostName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.txtHostName_.DropDownButton = null;
			this.txtHostName_.Location = new System.Drawing.Point(161, 69);
			this.gridBagLayoutResetKey_.SetMinimumSize(this.txtHostName_, new System.Drawing.Size(216, 20));
			this.txtHostName_.Name = "txtHostName_";
			this.gridBagLayoutResetKey_.SetPreferredSize(this.txtHostName_, new System.Drawing.Size(216, 20));
			this.txtHostName_.Size = new System.Drawing.Size(216, 20);
			this.txtHostName_.TabIndex = 2;
			this.txtHostName_.TabStop = true;
			this.txtHostName_.TextBoxArea.Name = "";
			this.txtHostName_.TextBoxArea.TabIndex = 0;
			this.txtHostName_.TextBoxArea.TextChanged += new System.EventHandler(this.txtHostName_TextBoxArea_TextChanged_);
			this.txtHostName_.UIStyle = Xceed.UI.UIStyle.Office2007_Blue;
			// 
			// lblHostName_
			// 
			this.lblHostName_.AutoSize = true;
			this.gridBagLayoutResetKey_.SetConstraints(this.lblHostName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(40, 0, 5, 0), 0, 0, false));
			this.lblHostName_.Location = new System.Drawing.Point(83, 72);
			this.lblHostName_.Name = "lblHostName_";
			this.lblHostName_.Size = new System.Drawing.Size(73, 13);
			this.lblHostName_.TabIndex = 2;
			this.lblHostName_.Text = "_lblHostName";
			// 
			// radioClient_
			// 
			this.radioClient_.AutoSize = true;
			this.gridBagLayoutResetKey_.SetConstraints(this.radioClient_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 5), 0, 0, false));
			this.radioClient_.Location = new System.Drawing.Point(63, 28);
			this.radioClient_.Name = "radioClient_";
			this.radioClient_.Size = new System.Drawing.Size(96, 16);
			this.radioClient_.TabIndex = 0;
			this.radioClient_.TabStop = true;
			this.radioClient_.Text = "_radioClient";
			this.radioClient_.CheckedChanged += new System.EventHandler(this.radioClient_CheckedChanged_);
			// 
			// lblChooseOption_
			// 
			this.gridBagLayoutResetKey_.SetConstraints(this.lblChooseOption_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.lblChooseOption_.Location = new System.Drawing.Point(0, 0);
			this.gridBagLayoutResetKey_.SetMinimumSize(this.lblChooseOption_, new System.Drawing.Size(0, 0));
			this.lblChooseOption_.Name = "lblChooseOption_";
			this.gridBagLayoutResetKey_.SetPreferredSize(this.lblChooseOption_, new System.Drawing.Size(0, 0));
			this.lblChooseOption_.Size = new System.Drawing.Size(0, 0);
			this.lblChooseOption_.TabIndex = 0;
			// 
			// panelRecoveryKey_
			// 
			this.cardLayoutCode_.SetCardName(this.panelRecoveryKey_, "RecoveryKey");
			this.panelRecoveryKey_.Controls.Add(this.lblRecoveryKey_);
			this.panelRecoveryKey_.Controls.Add(this.txtRecoveryKey_);
			this.panelRecoveryKey_.Location = new System.Drawing.Point(0, 0);
			this.cardLayoutCode_.SetMinimumSize(this.panelRecoveryKey_, new System.Drawing.Size(200, 100));
			this.panelRecoveryKey_.Name = "panelRecoveryKey_";
			this.cardLayoutCode_.SetPreferredSize(this.panelRecoveryKey_, new System.Drawing.Size(200, 100));
			this.panelRecoveryKey_.Size = new System.Drawing.Size(420, 213);
			this.panelRecoveryKey_.TabIndex = 0;
			// 
			// lblRecoveryKey_
			// 
			this.lblRecoveryKey_.AutoSize = true;
			this.gridBagLayoutRecoveryKey_.SetConstraints(this.lblRecoveryKey_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.lblRecoveryKey_.Location = new System.Drawing.Point(0, 74);
			this.lblRecoveryKey_.Name = "lblRecoveryKey_";
			this.lblRecoveryKey_.Size = new System.Drawing.Size(87, 13);
			this.lblRecoveryKey_.TabIndex = 4;
			this.lblRecoveryKey_.Text = "_lblRecoveryKey";
			this.lblRecoveryKey_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtRecoveryKey_
			// 
			this.gridBagLayoutRecoveryKey_.SetConstraints(this.txtRecoveryKey_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.txtRecoveryKey_.DropDownButton = null;
			this.txtRecoveryKey_.Location = new System.Drawing.Point(92, 74);
			this.gridBagLayoutRecoveryKey_.SetMinimumSize(this.txtRecoveryKey_, new System.Drawing.Size(374, 61));
			this.txtRecoveryKey_.Name = "txtRecoveryKey_";
			this.gridBagLayoutRecoveryKey_.SetPreferredSize(this.txtRecoveryKey_, new System.Drawing.Size(374, 61));
			this.txtRecoveryKey_.Size = new System.Drawing.Size(328, 61);
			this.txtRecoveryKey_.TabIndex = 0;
			this.txtRecoveryKey_.TabStop = true;
			this.txtRecoveryKey_.TextBoxArea.Multiline = true;
			this.txtRecoveryKey_.TextBoxArea.Name = "";
			this.txtRecoveryKey_.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtRecoveryKey_.TextBoxArea.TabIndex = 0;
			this.txtRecoveryKey_.TextBoxArea.TextChanged += new System.EventHandler(this.txtRecoveryKey_TextBoxArea_TextChanged_);
			this.txtRecoveryKey_.UIStyle = Xceed.UI.UIStyle.Office2007_Blue;
			// 
			// copyPasswordControl_
			// 
			this.copyPasswordControl_.CopyText = "Copy Password";
			this.copyPasswordControl_.Enabled = false;
			this.mainGridBagLayout_.SetConstraints(this.copyPasswordControl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 15, 0, 0), 0, 0, false));
			this.copyPasswordControl_.Location = new System.Drawing.Point(10, 363);
			this.mainGridBagLayout_.SetMinimumSize(this.copyPasswordControl_, new System.Drawing.Size(6, 104));
			this.copyPasswordControl_.Name = "copyPasswordControl_";
			this.copyPasswordControl_.Password = "";
			this.mainGridBagLayout_.SetPreferredSize(this.copyPasswordControl_, new System.Drawing.Size(6, 104));
			this.copyPasswordControl_.SendEmailText = "Send by Email";
			this.copyPasswordControl_.Size = new System.Drawing.Size(420, 104);
			this.copyPasswordControl_.TabIndex = 3;
			this.copyPasswordControl_.Title = "_copyPasswordControl";
			// 
			// generateBtn_
			// 
			this.generateBtn_.AutoSize = true;
			this.mainGridBagLayout_.SetConstraints(this.generateBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
			this.generateBtn_.Enabled = false;
			this.generateBtn_.HGap = 15;
			this.generateBtn_.Location = new System.Drawing.Point(324, 324);
			this.generateBtn_.Name = "generateBtn_";
			this.generateBtn_.Size = new System.Drawing.Size(106, 24);
			this.generateBtn_.TabIndex = 1;
			this.generateBtn_.Text = "_generateBtn";
			this.generateBtn_.UIStyle = Xceed.UI.UIStyle.Office2007_Blue;
			this.generateBtn_.Click += new System.EventHandler(this.generateBtn_Click_);
			// 
			// upperLbl_
			// 
			this.upperLbl_.BackColor = System.Drawing.SystemColors.Control;
			this.upperLbl_.Cursor = System.Windows.Forms.Cursors.Default;
			this.mainGridBagLayout_.SetConstraints(this.upperLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
			this.upperLbl_.Location = new System.Drawing.Point(0, 0);
			this.mainGridBagLayout_.SetMinimumSize(this.upperLbl_, new System.Drawing.Size(0, 0));
			this.upperLbl_.Name = "upperLbl_";
			this.mainGridBagLayout_.SetPreferredSize(this.upperLbl_, new System.Drawing.Size(0, 0));
			this.upperLbl_.Size = new System.Drawing.Size(0, 0);
			this.upperLbl_.TabIndex = 3;
			// 
			// lblNotes_
			// 
			this.lblNotes_.AutoSize = true;
			this.mainGridBagLayout_.SetConstraints(this.lblNotes_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.lblNotes_.Location = new System.Drawing.Point(10, 253);
			this.lblNotes_.Name = "lblNotes_";
			this.lblNotes_.Size = new System.Drawing.Size(51, 13);
			this.lblNotes_.TabIndex = 7;
			this.lblNotes_.Text = "_lblNotes";
			// 
			// txtNotes_
			// 
			this.mainGridBagLayout_.SetConstraints(this.txtNotes_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.txtNotes_.DropDownButton = null;
			this.txtNotes_.Location = new System.Drawing.Point(66, 253);
			this.mainGridBagLayout_.SetMinimumSize(this.txtNotes_, new System.Drawing.Size(272, 61));
			this.txtNotes_.Name = "txtNotes_";
			this.mainGridBagLayout_.SetPreferredSize(this.txtNotes_, new System.Drawing.Size(272, 61));
			this.txtNotes_.Size = new System.Drawing.Size(364, 61);
			this.txtNotes_.TabIndex = 2;
			this.txtNotes_.TabStop = true;
			this.txtNotes_.TextBoxArea.AcceptsReturn = true;
			this.txtNotes_.TextBoxArea.Multiline = true;
			this.txtNotes_.TextBoxArea.Name = "";
			this.txtNotes_.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtNotes_.TextBoxArea.SelectOnFocus = true;
			this.txtNotes_.TextBoxArea.TabIndex = 0;
			this.txtNotes_.UIStyle = Xceed.UI.UIStyle.Office2007_Blue;
			// 
			// bottomGridBagLayout_
			// 
			this.bottomGridBagLayout_.BottomMargin = 10;
			this.bottomGridBagLayout_.ContainerControl = this.bottomPanel_;
			this.bottomGridBagLayout_.HorzFarMargin = 10;
			this.bottomGridBagLayout_.HorzNearMargin = 10;
			this.bottomGridBagLayout_.TopMargin = 10;
			// 
			// mainGridBagLayout_
			// 
			this.mainGridBagLayout_.BottomMargin = 10;
			this.mainGridBagLayout_.ContainerControl = this.mainPanel_;
			this.mainGridBagLayout_.HorzFarMargin = 10;
			this.mainGridBagLayout_.HorzNearMargin = 10;
			this.mainGridBagLayout_.TopMargin = 10;
			// 
			// cardLayoutCode_
			// 
			this.cardLayoutCode_.ContainerControl = this.panelCode_;
			this.cardLayoutCode_.LayoutMode = Syncfusion.Windows.Forms.Tools.CardLayoutMode.ShowOnlyActiveCard;
			this.cardLayoutCode_.SelectedCard = "ResetKey";
			// 
			// gridBagLayoutResetKey_
			// 
			this.gridBagLayoutResetKey_.BottomMargin = 10;
			this.gridBagLayoutResetKey_.ContainerControl = this.groupBoxResetKey_;
			this.gridBagLayoutResetKey_.HorzFarMargin = 10;
			this.gridBagLayoutResetKey_.HorzNearMargin = 10;
			this.gridBagLayoutResetKey_.TopMargin = 20;
			// 
			// gridBagLayoutRecoveryKey_
			// 
			this.gridBagLayoutRecoveryKey_.BottomMargin = 10;
			this.gridBagLayoutRecoveryKey_.ContainerControl = this.panelRecoveryKey_;
			this.gridBagLayoutRecoveryKey_.TopMargin = 20;
			// 
			// EncryptionKeys
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(440, 517);
			this.Controls.Add(this.mainPanel_);
			this.Controls.Add(this.bottomPanel_);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EncryptionKeys";
			this.Text = "EncryptionKeys";
			((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
			this.bottomPanel_.ResumeLayout(false);
			this.mainPanel_.ResumeLayout(false);
			this.mainPanel_.PerformLayout();
			this.panelCode_.ResumeLayout(false);
			this.groupBoxResetKey_.ResumeLayout(false);
			this.groupBoxResetKey_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtResetKey_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtHostName_)).EndInit();
			this.panelRecoveryKey_.ResumeLayout(false);
			this.panelRecoveryKey_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txtRecoveryKey_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txtNotes_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cardLayoutCode_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutResetKey_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutRecoveryKey_)).EndInit();
			this.ResumeLayout(false);

        }
		#endregion
		
		#region Events

        /// <summary>
        /// Turns the current input into key bytes through the delegate for the current mode, then
        /// shows them formatted. Each failure path shows its own message. A null encKey after the
        /// switch ends the click with only a trace warning and leaves any earlier key in the copy
        /// control.
        /// </summary>
        private void generateBtn_Click_(object sender, System.EventArgs e)
        {
			try
			{
				string key = string.Empty;
				string hostName = null;
				byte[] encKey = null;
				switch (dialogType_)
				{
					case EncryptionKeyType.RecoveryKey:
						// Whitespace and hyphens are stripped, so a pasted grouped code such as
						// "0A1B-2C3D" decodes the same as "0A1B2C3D", the form FormatKey_
						// produces.
						string challenge = TextUtils.RemoveWhiteSpaces(txtRecoveryKey_.TextBoxArea.Text);
						challenge = TextUtils.RemoveHyphens(challenge);
						byte[] rawChallenge = HexEncoding.GetBytes(challenge);
						// A null return means the code was not accepted; the message shows here
						// and the null check after the switch then ends the click.
						encKey = recoveryResponseHandler_(rawChallenge, FormatNotes_(EncryptionKeyType.RecoveryKey));
						if (encKey == null)
						{
							Utils.MessageBoxUtils.ShowError(
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongRecoveryCode"), 
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongRecoveryCode_Title"));
						}
						break;
					case EncryptionKeyType.OTAKey:
						// The client option asks the caller's handler for the secret directly, by
						// host name.
						if (radioClient_.Checked)
						{
							// The host name is passed as typed, without trimming; FormatNotes_
							// also puts it into the notes.
							encKey = getEncryptionSecretHandler_(txtHostName_.TextBoxArea.Text, FormatNotes_(EncryptionKeyType.OTAKey));
							hostName = txtHostName_.TextBoxArea.Text;
							if (encKey == null)
							{
								Utils.MessageBoxUtils.ShowError(
									LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_FailedGrantingOTAKey"),
									LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_FailedGrantingOTAKey_Title"));
								// After a refusal, switching to the manual option enables the
								// reset-key box through UpdateControlStates_, so the user can fall
								// back to typing a code.
								radioManual_.Checked = true;
							}
						}
						else
						{
							string encKeyStr = TextUtils.RemoveWhiteSpaces(txtResetKey_.TextBoxArea.Text);
							encKeyStr = TextUtils.RemoveHyphens(encKeyStr);
							// A null result from decoding is treated as malformed input, and the
							// break skips the delegate call.
							encKey = HexEncoding.GetBytes(encKeyStr);
							if (encKey == null)
							{
								Utils.MessageBoxUtils.ShowError(
									LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongOTACode"), 
									LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongOTACode_Title"));
								break;
							}
							// hostName is still null here, because only the client branch assigns
							// it. A null result shows no message and is handled by the check after
							// the switch.
							encKey = legacyChallengeResponseHandler_(
								EncryptionKeyType.OTAKey, 
								hostName, 
								encKey, 
								FormatNotes_(EncryptionKeyType.OTAKey));
						}
						break;
					// Same flow as the OTAKey case, using the reset-key message texts.
					case EncryptionKeyType.ResetKey:
						if (radioClient_.Checked)
						{
							encKey = getEncryptionSecretHandler_(txtHostName_.TextBoxArea.Text, FormatNotes_(EncryptionKeyType.ResetKey));
							hostName = txtHostName_.TextBoxArea.Text;
							if (encKey == null)
							{
								Utils.MessageBoxUtils.ShowError(
									LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_FailedGrantingResetKey"),
									LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_FailedGrantingResetKey_Title"));
								radioManual_.Checked = true;
							}
						}
						else
						{
							string encKeyStr = TextUtils.RemoveWhiteSpaces(txtResetKey_.TextBoxArea.Text);
							encKeyStr = TextUtils.RemoveHyphens(encKeyStr);
							encKey = HexEncoding.GetBytes(encKeyStr);
							if (encKey == null)
							{
								Utils.MessageBoxUtils.ShowError(
									LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongResetCode"), 
									LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongResetCode_Title"));
								break;
							}
							encKey = legacyChallengeResponseHandler_(
								EncryptionKeyType.ResetKey, 
								hostName, 
								encKey, 
								FormatNotes_(EncryptionKeyType.ResetKey));
						}
						break;
				}

				// Reached on every failed path above, including those that have already shown a
				// message.
				if (encKey == null)
				{
					tracer_.Warning("Failed retrieving code");
					return;
				}

				// For example, bytes rendered as "0A1B2C3D" are shown as "0A1B-2C3D" and become
				// readable through Key.
				key = FormatKey_(encKey);
				copyPasswordControl_.Enabled = true;
				copyPasswordControl_.Password = key;
                return;
			}
			catch (Exception exp)
			{
				// Aborted operations are told apart by Error. A user cancel is rethrown to the
				// caller, while the next three known errors each get their own message and return
				// without tracing.
				if (exp is SOperationAbortedException)
				{
					SOperationAbortedException cancelExp = (SOperationAbortedException)exp;
					if (cancelExp.Error == Caltavex.Utils.Exceptions.Errors.CancelAdminOperationByUser)
						throw;

					if (cancelExp.Error == Caltavex.Utils.Exceptions.Errors.UnAuthorized)
					{
						string errorMessage = LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_AccessDenied");
						Utils.MessageBoxUtils.ShowError(errorMessage, this.Text);
						return;
					}

					if (cancelExp.Error == Caltavex.Utils.Exceptions.Errors.DeviceTypeNotIncludedInProtected)
					{
						string errorMessage = LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_AccessDeniedCompartment");
						Utils.MessageBoxUtils.ShowError(errorMessage, this.Text);
						return;
					}

					if (cancelExp.Error == Caltavex.Utils.Exceptions.Errors.DecryptionFailed)
					{
						string errorMessage = LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_DecryptionFailed");
						Utils.MessageBoxUtils.ShowError(errorMessage, this.Text);
						return;
					}
				}

				// Any other exception is traced and mapped to the same message that a null result
				// would give for the current mode; under the client option the dialog also
				// switches to manual entry.
				tracer_.Warning(exp, "Failed generating key");

				switch (dialogType_)
				{
					case EncryptionKeyType.RecoveryKey:
						Utils.MessageBoxUtils.ShowError(
							LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongRecoveryCode"), 
							LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongRecoveryCode_Title"));
						break;
					case EncryptionKeyType.OTAKey:
						if (radioClient_.Checked)
						{
							Utils.MessageBoxUtils.ShowError(
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_FailedGrantingOTAKey"),
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_FailedGrantingOTAKey_Title"));
							radioManual_.Checked = true;
						}
						else
						{
							Utils.MessageBoxUtils.ShowError(
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongOTACode"), 
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongOTACode_Title"));
						}
						break;
					case EncryptionKeyType.ResetKey:
						if (radioClient_.Checked)
						{
							Utils.MessageBoxUtils.ShowError(
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_FailedGrantingResetKey"),
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_FailedGrantingResetKey_Title"));
							radioManual_.Checked = true;
						}
						else
						{
							Utils.MessageBoxUtils.ShowError(
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongResetCode"), 
								LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_WrongResetCode_Title"));
						}
						break;
				}
			}
		}

		#endregion
	
		#region Private Methods
		/// <summary>
		/// For reset and OTA requests with a host name, builds "&lt;GrantedForHost text&gt;
		/// &lt;host&gt;; &lt;note&gt;". For example, host "srv1" with an untouched default note
		/// gives "&lt;text&gt; srv1; ", because Note returns empty in that case. Recovery requests,
		/// or an empty host box, get Note unchanged. The host box is read even when the manual
		/// option is selected.
		/// </summary>
		private string FormatNotes_(EncryptionKeyType keyType)
		{
			string notes = Note;
			if (keyType == EncryptionKeyType.ResetKey || keyType == EncryptionKeyType.OTAKey)
			{
				if (txtHostName_.TextBoxArea.Text.Length > 0)
				{
					notes = String.Format("{0} {1}; {2}", 
						LocalizationUtils.GetString(resourceMgr_, "EncryptionKeys_GrantedForHost"),
						txtHostName_.TextBoxArea.Text, 
						Note);
				}
			}
			return notes;
		}

		/// <summary>
		/// Renders the bytes with HexEncoding.ToString and splits the text into four-character
		/// groups joined by hyphens. For example, "0A1B2C3D" gives size 2 and "0A1B-2C3D". size
		/// uses integer division, so only whole groups of four are written.
		/// </summary>
		private string FormatKey_(byte[] codeBytes)
		{
			string codeStr = HexEncoding.ToString(codeBytes);
			StringBuilder sb = new StringBuilder();
			int size = codeStr.Length / 4;
			for (int i = 0; i < size; i++)
			{
				if (i > 0)
				{
					sb.Append('-');
				}
				sb.Append(codeStr.Substring(i * 4, 4));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Fills each visible text from resourceMgr_, stores the default note used by Note, and
		/// sizes the form from per-mode width and height resources. Those resources are parsed with
		/// Convert.ToInt32, so a non-numeric value there throws FormatException from the
		/// constructor.
		/// </summary>
		private void Localize_()
		{
			generateBtn_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_generateBtn);
			closeBtn_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_closeBtn);
			lblNotes_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_noteLabel);
			copyPasswordControl_.CopyText = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_copyBtn);
			copyPasswordControl_.SendEmailText = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_emailBtn);

			lblChooseOption_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_lblChooseOption);
			lblHostName_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_lblHostName);

			// defaultNote_ is set to the same text as the box, so Note reads empty until the user
			// edits the notes.
			defaultNote_ = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_DefaultNotes);
			txtNotes_.TextBoxArea.Text = defaultNote_;
			lblHostNameNote.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_HostNameNote);

			int width = 0;
			int height = 0;
			switch (dialogType_)
			{
				case EncryptionKeyType.RecoveryKey:
					width = Convert.ToInt32(LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_RecoveryKeyMode_Width));
					height = Convert.ToInt32(LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_RecoveryKeyMode_Height));
					break;
				case EncryptionKeyType.OTAKey:
					width = Convert.ToInt32(LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_OTAMode_Width));
					height = Convert.ToInt32(LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_OTAMode_Height));
					groupBoxResetKey_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_groupBoxResetKey_OTAKey);
					radioClient_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_radioClient_OTAKey);
					radioManual_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_radioManual_OTAKey);
					lblExplainResetKey_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_lblExplainResetKey_OTAKey);
					break;
				case EncryptionKeyType.ResetKey:
					width = Convert.ToInt32(LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_ResetKeyMode_Width));
					height = Convert.ToInt32(LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_ResetKeyMode_Height));
					groupBoxResetKey_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_groupBoxResetKey_ResetKey);
					radioClient_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_radioClient_ResetKey);
					radioManual_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_radioManual_ResetKey);
					lblExplainResetKey_.Text = LocalizationUtils.GetString(resourceMgr_, Strings.EncryptionKeys_lblExplainResetKey_ResetKey);
					break;
			}

			PerformLayout();

			// For different languages we need a larger space for the form
			Size = new Size(width, height);

			// Replaces the help topic string assigned in InitializeComponent.
			buttonHelp_.HelpTopic = Caltavex.UI.Common.HelpTopics.CommonControls.Base;
		}

		private void radioClient_CheckedChanged_(object sender, EventArgs e)
		{
			UpdateControlStates_();
		}

		private void radioManual_CheckedChanged_(object sender, EventArgs e)
		{
			UpdateControlStates_();
		}

		/// <summary>
		/// Enables the host-name row under the client option and the reset-key row under the manual
		/// option. Both radios are read rather than the sender, so either handler gives the same
		/// result. Generate is then re-evaluated, because the rule for enabling it depends on which
		/// option is checked.
		/// </summary>
		private void UpdateControlStates_()
		{
			lblHostName_.Enabled = radioClient_.Checked;
			txtHostName_.Enabled = radioClient_.Checked;
			lblHostNameNote.Enabled = radioClient_.Checked;

			lblExplainResetKey_.Enabled = radioManual_.Checked;
			lblResetKey_.Enabled = radioManual_.Checked;
			txtResetKey_.Enabled = radioManual_.Checked;

			UpdateGenerateButtonState_();
		}

		private void txtRecoveryKey_TextBoxArea_TextChanged_(object sender, EventArgs e)
		{
			UpdateGenerateButtonState_();
		}

		private void txtHostName_TextBoxArea_TextChanged_(object sender, EventArgs e)
		{
			UpdateGenerateButtonState_();
		}

		private void txtResetKey_TextBoxArea_TextChanged_(object sender, EventArgs e)
		{
			UpdateGenerateButtonState_();
		}

		/// <summary>
		/// Recovery mode needs a hex-only code after whitespace and hyphens are removed; for
		/// example, "12-ab cd" becomes "12abcd" and passes. Reset and OTA modes need either a
		/// non-empty host name under the client option or a hex-only code under the manual option.
		/// Any other dialog type leaves the button unchanged.
		/// </summary>
		private void UpdateGenerateButtonState_()
		{
			switch (dialogType_)
			{
				case EncryptionKeyType.RecoveryKey:
					generateBtn_.Enabled = REGEX_BINARY_ARRAY_.IsMatch(TextUtils.RemoveHyphens(TextUtils.RemoveWhiteSpaces(txtRecoveryKey_.TextBoxArea.Text)));
					break;
				case EncryptionKeyType.ResetKey:
				case EncryptionKeyType.OTAKey:
					generateBtn_.Enabled = (
						(radioClient_.Checked && txtHostName_.TextBoxArea.Text.Length > 0) ||
						(radioManual_.Checked && REGEX_BINARY_ARRAY_.IsMatch(TextUtils.RemoveHyphens(TextUtils.RemoveWhiteSpaces(txtResetKey_.TextBoxArea.Text))))
						);
					break;
			}
		}

		/// <summary>
		/// Works only in recovery mode. It lets both labels size to their text, takes the wider
		/// width, then fixes both labels at that width so the label columns of the two separate
		/// grids match. AutoSize must be on for measuring and off for the set width to hold.
		/// </summary>
		private void SetNotesWidth_()
		{
			if (dialogType_ == EncryptionKeyType.RecoveryKey)
			{
				lblNotes_.AutoSize = true;
				this.lblRecoveryKey_.AutoSize = true;

				int width = Math.Max(this.lblRecoveryKey_.Width, this.lblNotes_.Width);

				lblNotes_.AutoSize = false;
				this.lblRecoveryKey_.AutoSize = false;

				lblNotes_.Width = width;
				this.lblRecoveryKey_.Width = width;
			}
		}

		/// <summary>
		/// A new font changes the width of the label text, so the two label widths are matched
		/// again.
		/// </summary>
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);

			SetNotesWidth_();
		}
		#endregion

		#region Public Methods and Properties

		/// <summary>
		/// Write-only; sets the top explanatory label.
		/// </summary>
		public string TopLabel { set { upperLbl_.Text = value; } }
		
		/// <summary>
		/// Sets both key labels, because each mode shows only one of the two cards, then matches
		/// the label widths again.
		/// </summary>
		public string KeyLabel 
		{
			set 
			{ 
				lblResetKey_.Text = value;
				lblRecoveryKey_.Text = value;

				SetNotesWidth_();
			}
		}

		/// <summary>
		/// Write-only; sets the title of the copy-password control.
		/// </summary>
		public string KeyGroupTitle { set { copyPasswordControl_.Title = value; } }

		/// <summary>
		/// Returns the notes text unless it still equals the localized default, in which case it
		/// returns empty. Any edit, even trailing whitespace, makes the typed text come back as is.
		/// </summary>
		public string Note
		{
			get
			{
				if (!txtNotes_.TextBoxArea.Text.Equals(defaultNote_))
				{
					return txtNotes_.TextBoxArea.Text;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Reads the host box only in reset and OTA modes and returns empty in recovery mode.
		/// Setting it maps null to empty and writes to the same text box whose change handler
		/// re-evaluates Generate.
		/// </summary>
		public string HostName
		{
			get
			{
				if (dialogType_ == EncryptionKeyType.ResetKey || dialogType_ == EncryptionKeyType.OTAKey)
				{
					return txtHostName_.TextBoxArea.Text;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				txtHostName_.TextBoxArea.Text = value == null ? string.Empty : value;
			}
		}

		/// <summary>
		/// The hyphen-grouped key from the last successful Generate; it stays at the designer's
		/// empty value until one succeeds.
		/// </summary>
		public string Key { get { return copyPasswordControl_.Password; } }

		/// <summary>
		/// Must be set before Generate is clicked in recovery mode, because the click handler calls
		/// the delegate without a null check. The value goes through ArgumentGuard.NotNull before
		/// it is stored.
		/// </summary>
		public GenerateRecoveryResponseHandler RecoveryResponseHandler
		{
			set
			{
				ArgumentGuard.NotNull(value);
				recoveryResponseHandler_ = value;
			}
		}

		/// <summary>
		/// Must be set before manual entry is used in reset or OTA mode. The delegate receives the
		/// mode, a null host name, the decoded bytes and the formatted notes.
		/// </summary>
		public LegacyChallengeResponseHandler ChallengeResponseHandler
		{
			set
			{
				ArgumentGuard.NotNull(value);
				legacyChallengeResponseHandler_ = value;
			}
		}

		/// <summary>
		/// Passes straight through to buttonHelp_, after Localize_ has set its own default.
		/// </summary>
		public string HelpTopic 
		{
			get
			{
				return buttonHelp_.HelpTopic;
			}
			set
			{
				buttonHelp_.HelpTopic = value;
			}
		}

		private void lnkRecoveryTool_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string codeBase = Caltavex.Utils.FileUtils.ExtractDirectoryPathFromFileUri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
			string execLocation = codeBase + @"\Tools\RecoveryTool\";
			System.Diagnostics.Process.Start(execLocation);
		}
		#endregion
		
		#region Strings

		/// <summary>
		/// Resource keys whose values equal their names. Localize_ looks them up through
		/// LocalizationUtils, while the click handler uses literal strings that match several of
		/// these keys.
		/// </summary>
		public abstract class Strings
		{
			public const string EncryptionKeys_closeBtn = "EncryptionKeys_closeBtn";
			public const string EncryptionKeys_noteLabel = "EncryptionKeys_noteLabel";
			public const string EncryptionKeys_generateBtn = "EncryptionKeys_generateBtn";
			public const string EncryptionKeys_HostNameNote = "EncryptionKeys_HostNameNote";

			public const string EncryptionKeys_copyBtn = "EncryptionKeys_copyBtn";
			public const string EncryptionKeys_emailBtn = "EncryptionKeys_emailBtn";

			public const string EncryptionKeys_DecryptionFailed = "EncryptionKeys_DecryptionFailed";
			public const string EncryptionKeys_AccessDeniedCompartment = "EncryptionKeys_AccessDeniedCompartment";
			public const string EncryptionKeys_AccessDenied = "EncryptionKeys_AccessDenied";

			public const string EncryptionKeys_groupBoxResetKey_ResetKey = "EncryptionKeys_groupBoxResetKey_ResetKey";
			public const string EncryptionKeys_radioClient_ResetKey = "EncryptionKeys_radioClient_ResetKey";
			public const string EncryptionKeys_radioManual_ResetKey = "EncryptionKeys_radioManual_ResetKey";

			public const string EncryptionKeys_groupBoxResetKey_OTAKey = "EncryptionKeys_groupBoxResetKey_OTAKey";
			public const string EncryptionKeys_radioClient_OTAKey = "EncryptionKeys_radioClient_OTAKey";
			public const string EncryptionKeys_radioManual_OTAKey = "EncryptionKeys_radioManual_OTAKey";

			public const string EncryptionKeys_lblChooseOption = "EncryptionKeys_lblChooseOption";
			public const string EncryptionKeys_lblHostName = "EncryptionKeys_lblHostName";
			public const string EncryptionKeys_lblExplainResetKey_ResetKey = "EncryptionKeys_lblExplainResetKey_ResetKey";
			public const string EncryptionKeys_lblExplainResetKey_OTAKey = "EncryptionKeys_lblExplainResetKey_OTAKey";

			public const string EncryptionKeys_ResetKeyMode_Width = "EncryptionKeys_ResetKeyMode_Width";
			public const string EncryptionKeys_ResetKeyMode_Height = "EncryptionKeys_ResetKeyMode_Height";

			public const string EncryptionKeys_OTAMode_Width = "EncryptionKeys_OTAMode_Width";
			public const string EncryptionKeys_OTAMode_Height = "EncryptionKeys_OTAMode_Height";

			public const string EncryptionKeys_RecoveryKeyMode_Width = "EncryptionKeys_RecoveryKeyMode_Width";
			public const string EncryptionKeys_RecoveryKeyMode_Height = "EncryptionKeys_RecoveryKeyMode_Height";

			public const string EncryptionKeys_FailedGrantingResetKey = "EncryptionKeys_FailedGrantingResetKey";
			public const string EncryptionKeys_FailedGrantingResetKey_Title = "EncryptionKeys_FailedGrantingResetKey_Title";

			public const string EncryptionKeys_FailedGrantingOTAKey = "EncryptionKeys_FailedGrantingOTAKey";
			public const string EncryptionKeys_FailedGrantingOTAKey_Title = "EncryptionKeys_FailedGrantingOTAKey_Title";

			public const string EncryptionKeys_WrongResetCode = "EncryptionKeys_WrongResetCode";
			public const string EncryptionKeys_WrongResetCode_Title = "EncryptionKeys_WrongResetCode_Title";

			public const string EncryptionKeys_WrongRecoveryCode = "EncryptionKeys_WrongRecoveryCode";
			public const string EncryptionKeys_WrongRecoveryCode_Title = "EncryptionKeys_WrongRecoveryCode_Title";

			public const string EncryptionKeys_DefaultNotes = "EncryptionKeys_DefaultNotes";
			public const string EncryptionKeys_GrantedForHost = "EncryptionKeys_GrantedForHost";

			public const string EncryptionKeys_WrongOTACode = "EncryptionKeys_WrongOTACode";
			public const string EncryptionKeys_WrongOTACode_Title = "EncryptionKeys_WrongOTACode_Title";
		}

		#endregion
    }
}
