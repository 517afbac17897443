/*
 * A modal Windows Forms dialog that edits one file-shadowing repository's network share location
 * and the account used to reach it. The caller builds it, optionally with the paths already in
 * use, sets the validation delegate and NewRepository, and then sets FileRepositoryConfiguration,
 * which loads the fields; Localize fills the captions and lays the share group out again. Every
 * text or radio change runs SetValidationAvailability_, which enables Validate and OK together.
 * The Validate button and an OK close both go through Validate_. Validate_ rejects duplicate
 * paths, writes the fields back into the caller's configuration object, and stores the Guid
 * returned by the delegate as its Id. OnClosing keeps the dialog open when that check fails or a
 * rename is declined.
 */
using System;
using System.Collections.Generic;

using System.Resources;
using System.Reflection;

using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Xceed.UI;
using Xceed.Editors;

 using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;

using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;

using Caltavex.Common.Events;

using Caltavex.Protector.Admin.App.UI.Controls;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// Edits a FileShadowingRepositoryConfiguration. Set FileRepositoryConfiguration before the
    /// dialog is shown, because the handlers and validation write into it.
    /// </summary>
    public class NetworkShareDialog : Form
    {
        /// <summary>
        /// Only the second constructor sets this; the parameterless constructor leaves it null, and
        /// a null value turns off the duplicate check in Validate_.
        /// </summary>
        private readonly IEnumerable<string> currPaths_;
        /// <summary>
        /// Set only by Localize; the rename, duplicate, success and error message boxes get their
        /// texts through it, so Localize should run before the dialog is shown.
        /// </summary>
        private ResourceManager resourceManager_;
        private FileRepositoryValidationFunction validationFunction_;
        /// <summary>
        /// The caller's own object, not a copy made here. Validate_ and the radio handler write
        /// Location, Username, Password and Id straight into it.
        /// </summary>
        private FileShadowingRepositoryConfiguration configuration_;
        /// <summary>
        /// Defaults to false, so the rename confirmation applies unless the caller sets
        /// NewRepository to true.
        /// </summary>
        private bool newRepository_;
        /// <summary>
        /// The Location held when FileRepositoryConfiguration was last set; a later edit in the box
        /// does not change it.
        /// </summary>
        private string originalLocation_;

        private Syncfusion.Windows.Forms.Tools.GridBagLayout layout_;
        private System.Windows.Forms.GroupBox shareGroupBox_;
        private System.Windows.Forms.GroupBox credentialsGroupBox_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton helpButton_;
        private System.Windows.Forms.Panel panel1_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton validateButton_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton okButton_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancelButton_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout shareLayout_;
        private System.Windows.Forms.Label shareLabel_;
        private Xceed.Editors.WinTextBox shareLocation_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton browseButton_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout credentialsLayout_;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel credentialsLabel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton useCurrentRadio_;
        private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton useSpecificRadio_;
        private System.Windows.Forms.Label userLabel_;
        private Xceed.Editors.WinTextBox userTextBox_;
        private System.Windows.Forms.Label passwordLabel_;
        private Xceed.Editors.WinTextBox passwordTextBox_;
        private System.Windows.Forms.Label domainLabel_;
        private Xceed.Editors.WinTextBox domainTextBox_;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog_;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Font and Icon are assigned after InitializeComponent so they replace the designer
        /// values.
        /// </summary>
        public NetworkShareDialog()
        {
            InitializeComponent();
            Font = LocalizationUtils.NormalFont;
            Icon = ControlUtils.CompanyIcon;
        }

        /// <summary>
        /// Delegate used for validating a share. If Guid.Empty is returned then an error must have occured.
        /// </summary>
        public delegate Guid FileRepositoryValidationFunction(FileShadowingRepositoryConfiguration share, bool showErrorOnly);

        /// <summary>
        /// Chains to the parameterless constructor, so all controls exist before the path list is
        /// stored.
        /// </summary>
        public NetworkShareDialog(IEnumerable<string> currPaths)
            : this()
        {
            // A null list turns off the duplicate-path check.
            currPaths_ = currPaths;
        }


        /// <summary>
        /// When not set, Validate_ skips the delegate and accepts any path that is not a duplicate.
        /// </summary>
        public FileRepositoryValidationFunction FileRepositoryValidation
        {
            set { validationFunction_ = value; }
        }

        /// <summary>
        /// Configration of a network share
        /// </summary>
        public FileShadowingRepositoryConfiguration FileRepositoryConfiguration
        {
            get { return configuration_; }
            // The value must not be null, because its Location is read at once; fields and radios
            // are loaded from it in the order shown.
            set
            {
                configuration_ = value;
                // Captured before any edits; ValidateBeforeExit_ compares the box against it to
                // detect a rename.
                originalLocation_ = configuration_.Location;

                shareLocation_.TextBoxArea.Text = configuration_.Location;
                // The stored Username has the form "user@domain", so the part before '@' goes here
                // and the part after it goes to the domain box; "alice@CORP" shows "alice" and
                // "CORP".
                userTextBox_.TextBoxArea.Text = !String.IsNullOrEmpty(configuration_.Username) ? configuration_.Username.Split('@')[0] : String.Empty;
                passwordTextBox_.TextBoxArea.Text = configuration_.Password;
                // Reads element 1 of the split, so a non-empty Username is expected to contain
                // '@'; with more than one '@', only the text between the first two shows here,
                // e.g. "a@b@c" gives "b".
                domainTextBox_.TextBoxArea.Text = !String.IsNullOrEmpty(configuration_.Username) ? configuration_.Username.Split('@')[1] : String.Empty;
                // Fill the text boxes before setting the radios: their CheckedChanged handler may
                // clear configuration_'s Username and Password.
                useCurrentRadio_.Checked = String.IsNullOrEmpty(configuration_.Username);
                // Only useSpecificRadio_ has a CheckedChanged handler, and it fires only when this
                // value actually changes, so the enabled state of the credential boxes is
                // refreshed only on a real change from the current state.
                useSpecificRadio_.Checked = !String.IsNullOrEmpty(configuration_.Username);
            }
        }

        /// <summary>
        /// Indicates if the configuration is for a new repository, if false then we check for renaming of an already existing repository
        /// </summary>
        public bool NewRepository
        {
            // Read only by ValidateBeforeExit_, to decide whether a changed location needs
            // confirmation.
            set { newRepository_ = value; }
        }


        /// <summary>
        /// Sets every visible caption from the given resources and keeps the manager for later
        /// message boxes. Call it after construction and before showing the dialog.
        /// </summary>
        public void Localize(ResourceManager resourceManager)
        {
            resourceManager_ = resourceManager;

            Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_Title);
            shareGroupBox_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_shareGroupBox);
            credentialsGroupBox_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_credentialsGroupBox);
            validateButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_validateButton);
            okButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_okButton);
            cancelButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_cancelButton);
            shareLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_shareLabel);
            browseButton_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_browseButton);
            credentialsLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_credentialsLabel);
            useCurrentRadio_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_useCurrentRadio);
            useSpecificRadio_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_useSpecificRadio);
            userLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_userLabel);
            passwordLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_passwordLabel);
            domainLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_domainLabel);

            // Runs after the texts are set, so the buttons match the widest localized caption.
            LayoutXPButton.SetButtonsWidthToMax(new[] { cancelButton_, okButton_, validateButton_ });

            // Lays out the share group again, since the localized label and button texts change
            // control sizes.
            shareLayout_.LayoutContainer();

            // The help button opens this topic; it does not depend on the resource manager.
            helpButton_.HelpTopic = HelpTopics.CommonAppControls.Administration.RepositoryNetworkShare;
        }

        public void Localize()
        {
            // Loads the resources named "<executing assembly name>.Strings".
            Localize(LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings"));
        }

        /// <summary>
        /// The components container owns the three GridBagLayout instances created in
        /// InitializeComponent; the base Form disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Builds three GridBagLayouts. layout_ arranges the form in three rows: the share group,
        /// the credentials group, then help, spacer panel, Validate, OK and Cancel along row 2.
        /// shareLayout_ and credentialsLayout_ arrange the inside of each group box. Validate and
        /// the credential fields start disabled with useCurrentRadio_ checked. OK and Cancel carry
        /// the DialogResult values that OnClosing later reads.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkShareDialog));
            this.layout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.shareGroupBox_ = new System.Windows.Forms.GroupBox();
            this.browseButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.shareLocation_ = new Xceed.Editors.WinTextBox();
            this.shareLabel_ = new System.Windows.Forms.Label();
            this.credentialsGroupBox_ = new System.Windows.Forms.GroupBox();
            this.domainTextBox_ = new Xceed.Editors.WinTextBox();
            this.domainLabel_ = new System.Windows.Forms.Label();
            this.passwordTextBox_ = new Xceed.Editors.WinTextBox();
            this.passwordLabel_ = new System.Windows.Forms.Label();
            this.userTextBox_ = new Xceed.Editors.WinTextBox();
            this.userLabel_ = new System.Windows.Forms.Label();
            this.useSpecificRadio_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.useCurrentRadio_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
            this.credentialsLabel_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.panel1_ = new System.Windows.Forms.Panel();
            this.validateButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.okButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.cancelButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.shareLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.credentialsLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.folderBrowserDialog_ = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.layout_)).BeginInit();
            this.shareGroupBox_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.shareLocation_)).BeginInit();
            this.credentialsGroupBox_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.domainTextBox_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextBox_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userTextBox_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.shareLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.credentialsLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // layout_
            // 
            this.layout_.BottomMargin = 5;
            this.layout_.ContainerControl = this;
            this.layout_.HorzFarMargin = 5;
            this.layout_.HorzNearMargin = 5;
            this.layout_.TopMargin = 5;
            // 
            // shareGroupBox_
            // 
            this.layout_.SetConstraints(this.shareGroupBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 5, 1, 1D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.shareGroupBox_.Controls.Add(this.browseButton_);
            this.shareGroupBox_.Controls.Add(this.shareLocation_);
            this.shareGroupBox_.Controls.Add(this.shareLabel_);
            this.shareGroupBox_.Location = new System.Drawing.Point(5, 5);
            this.layout_.SetMinimumSize(this.shareGroupBox_, new System.Drawing.Size(200, 80));
            this.shareGroupBox_.Name = "_shareGroupBox";
            this.layout_.SetPreferredSize(this.shareGroupBox_, new System.Drawing.Size(200, 80));
            this.shareGroupBox_.Size = new System.Drawing.Size(456, 80);
            this.shareGroupBox_.TabIndex = 0;
            this.shareGroupBox_.TabStop = false;
            this.shareGroupBox_.Text = "_shareGroupBox";
            // 
            // browseButton_
            // 
            this.shareLayout_.SetConstraints(this.browseButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.browseButton_.HGap = 15;
            this.browseButton_.Location = new System.Drawing.Point(338, 41);
            this.browseButton_.Name = "_browseButton";
            this.browseButton_.Size = new System.Drawing.Size(113, 23);
            this.browseButton_.TabIndex = 0;
            this.browseButton_.Text = "_browseButton";
            this.browseButton_.UIStyle = Xceed.UI.UIStyle.VS2005;
            this.browseButton_.Click += new System.EventHandler(this.browseButton_Click_);
            // 
            // shareLocation_
            // 
            this.shareLayout_.SetConstraints(this.shareLocation_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.shareLocation_.DropDownButton = null;
            this.shareLocation_.Location = new System.Drawing.Point(5, 42);
            this.shareLayout_.SetMinimumSize(this.shareLocation_, new System.Drawing.Size(216, 20));
            this.shareLocation_.Name = "_shareLocation";
            this.shareLayout_.SetPreferredSize(this.shareLocation_, new System.Drawing.Size(216, 20));
            this.shareLocation_.Size = new System.Drawing.Size(328, 20);
            this.shareLocation_.TabIndex = 1;
            this.shareLocation_.TextBoxArea.Name = "";
            this.shareLocation_.TextBoxArea.TabIndex = 0;
            this.shareLocation_.TextBoxArea.TextChanged += new System.EventHandler(this.shareLocation_TextBoxArea_TextChanged_);
            this.shareLocation_.UIStyle = Xceed.UI.UIStyle.VS2005;
            // 
            // shareLabel_
            // 
            this.shareLabel_.AutoSize = true;
            this.shareLayout_.SetConstraints(this.shareLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.shareLabel_.Location = new System.Drawing.Point(5, 20);
            this.shareLabel_.Name = "_shareLabel";
            this.shareLabel_.Size = new System.Drawing.Size(65, 13);
            this.shareLabel_.TabIndex = 0;
            this.shareLabel_.Text = "_shareLabel";
            // 
            // credentialsGroupBox_
            // 
            this.layout_.SetConstraints(this.credentialsGroupBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 5, 1, 1D, 1D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.credentialsGroupBox_.Controls.Add(this.domainTextBox_);
            this.credentialsGroupBox_.Controls.Add(this.domainLabel_);
            this.credentialsGroupBox_.Controls.Add(this.passwordTextBox_);
            this.credentialsGroupBox_.Controls.Add(this.passwordLabel_);
            this.credentialsGroupBox_.Controls.Add(this.userTextBox_);
            this.credentialsGroupBox_.Controls.Add(this.userLabel_);
            this.credentialsGroupBox_.Controls.Add(this.useSpecificRadio_);
            this.credentialsGroupBox_.Controls.Add(this.useCurrentRadio_);
            this.credentialsGroupBox_.Controls.Add(this.credentialsLabel_);
            this.credentialsGroupBox_.Location = new System.Drawing.Point(5, 90);
            this.layout_.SetMinimumSize(this.credentialsGroupBox_, new System.Drawing.Size(200, 100));
            this.credentialsGroupBox_.Name = "_credentialsGroupBox";
            this.layout_.SetPreferredSize(this.credentialsGroupBox_, new System.Drawing.Size(200, 100));
            this.credentialsGroupBox_.Size = new System.Drawing.Size(456, 201);
            this.credentialsGroupBox_.TabIndex = 1;
            this.credentialsGroupBox_.TabStop = false;
            this.credentialsGroupBox_.Text = "_credentialsGroupBox";
            // 
            // domainTextBox_
            // 
            this.credentialsLayout_.SetConstraints(this.domainTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 5), 0, 0, false));
            this.domainTextBox_.DropDownButton = null;
            this.domainTextBox_.Enabled = false;
            this.domainTextBox_.Location = new System.Drawing.Point(132, 171);
            this.domainTextBox_.Name = "_domainTextBox";
            this.domainTextBox_.Size = new System.Drawing.Size(216, 20);
            this.domainTextBox_.TabIndex = 4;
            this.domainTextBox_.TextBoxArea.Name = "";
            this.domainTextBox_.TextBoxArea.TabIndex = 0;
            this.domainTextBox_.TextBoxArea.TextChanged += new System.EventHandler(this.userTextBox_TextBoxArea_TextChanged_);
            this.domainTextBox_.UIStyle = Xceed.UI.UIStyle.VS2005;
            // 
            // domainLabel_
            // 
            this.domainLabel_.AutoSize = true;
            this.credentialsLayout_.SetConstraints(this.domainLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 5), 0, 0, false));
            this.domainLabel_.Enabled = false;
            this.domainLabel_.Location = new System.Drawing.Point(25, 173);
            this.domainLabel_.Name = "_domainLabel";
            this.domainLabel_.Size = new System.Drawing.Size(73, 13);
            this.domainLabel_.TabIndex = 7;
            this.domainLabel_.Text = "_domainLabel";
            // 
            // passwordTextBox_
            // 
            this.credentialsLayout_.SetConstraints(this.passwordTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 4, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 5), 0, 0, false));
            this.passwordTextBox_.DropDownButton = null;
            this.passwordTextBox_.Enabled = false;
            this.passwordTextBox_.Location = new System.Drawing.Point(132, 146);
            this.credentialsLayout_.SetMinimumSize(this.passwordTextBox_, new System.Drawing.Size(216, 20));
            this.passwordTextBox_.Name = "_passwordTextBox";
            this.credentialsLayout_.SetPreferredSize(this.passwordTextBox_, new System.Drawing.Size(216, 20));
            this.passwordTextBox_.Size = new System.Drawing.Size(216, 20);
            this.passwordTextBox_.TabIndex = 3;
            this.passwordTextBox_.TextBoxArea.Name = "";
            this.passwordTextBox_.TextBoxArea.PasswordChar = '*';
            this.passwordTextBox_.TextBoxArea.TabIndex = 0;
            this.passwordTextBox_.TextBoxArea.TextChanged += new System.EventHandler(this.userTextBox_TextBoxArea_TextChanged_);
            this.passwordTextBox_.UIStyle = Xceed.UI.UIStyle.VS2005;
            // 
            // passwordLabel_
            // 
            this.passwordLabel_.AutoSize = true;
            this.credentialsLayout_.SetConstraints(this.passwordLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 5), 0, 0, false));
            this.passwordLabel_.Enabled = false;
            this.passwordLabel_.Location = new System.Drawing.Point(25, 148);
            this.passwordLabel_.Name = "_passwordLabel";
            this.passwordLabel_.Size = new System.Drawing.Size(84, 13);
            this.passwordLabel_.TabIndex = 5;
            this.passwordLabel_.Text = "_passwordLabel";
            // 
            // userTextBox_
            // 
            this.credentialsLayout_.SetConstraints(this.userTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 5), 0, 0, false));
            this.userTextBox_.DropDownButton = null;
            this.userTextBox_.Enabled = false;
            this.userTextBox_.Location = new System.Drawing.Point(132, 121);
            this.userTextBox_.Name = "_userTextBox";
            this.credentialsLayout_.SetPreferredSize(this.userTextBox_, new System.Drawing.Size(216, 20));
            this.userTextBox_.Size = new System.Drawing.Size(216, 20);
            this.userTextBox_.TabIndex = 2;
            this.userTextBox_.TextBoxArea.Name = "";
            this.userTextBox_.TextBoxArea.TabIndex = 0;
            this.userTextBox_.TextBoxArea.TextChanged += new System.EventHandler(this.userTextBox_TextBoxArea_TextChanged_);
            this.userTextBox_.UIStyle = Xceed.UI.UIStyle.VS2005;
            // 
            // userLabel_
            // 
            this.userLabel_.AutoSize = true;
            this.credentialsLayout_.SetConstraints(this.userLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 5), 0, 0, false));
            this.userLabel_.Enabled = false;
            this.userLabel_.Location = new System.Drawing.Point(25, 123);
            this.userLabel_.Name = "_userLabel";
            this.userLabel_.Size = new System.Drawing.Size(59, 13);
            this.userLabel_.TabIndex = 3;
            this.userLabel_.Text = "_userLabel";
            // 
            // useSpecificRadio_
            // 
            this.useSpecificRadio_.AutoSize = true;
            this.credentialsLayout_.SetConstraints(this.useSpecificRadio_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 5), 0, 0, false));
            this.useSpecificRadio_.Location = new System.Drawing.Point(15, 96);
            this.useSpecificRadio_.Name = "_useSpecificRadio";
            this.useSpecificRadio_.Size = new System.Drawing.Size(131, 20);
            this.useSpecificRadio_.TabIndex = 1;
            this.useSpecificRadio_.Text = "_useSpecificRadio";
            this.useSpecificRadio_.CheckedChanged += new System.EventHandler(this.useSpecificRadio_CheckedChanged_);
            // 
            // useCurrentRadio_
            // 
            this.useCurrentRadio_.AutoSize = true;
            this.useCurrentRadio_.Checked = true;
            this.credentialsLayout_.SetConstraints(this.useCurrentRadio_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(7)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.useCurrentRadio_.Location = new System.Drawing.Point(15, 76);
            this.credentialsLayout_.SetMinimumSize(this.useCurrentRadio_, new System.Drawing.Size(129, 20));
            this.useCurrentRadio_.Name = "_useCurrentRadio";
            this.credentialsLayout_.SetPreferredSize(this.useCurrentRadio_, new System.Drawing.Size(129, 20));
            this.useCurrentRadio_.Size = new System.Drawing.Size(129, 20);
            this.useCurrentRadio_.TabIndex = 0;
            this.useCurrentRadio_.TabStop = true;
            this.useCurrentRadio_.Text = "_useCurrentRadio";
            // 
            // credentialsLabel_
            // 
            this.credentialsLayout_.SetConstraints(this.credentialsLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1D, 1D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 10), 0, 0, false));
            this.credentialsLabel_.Location = new System.Drawing.Point(5, 31);
            this.credentialsLayout_.SetMinimumSize(this.credentialsLabel_, new System.Drawing.Size(446, 14));
            this.credentialsLabel_.Name = "_credentialsLabel";
            this.credentialsLayout_.SetPreferredSize(this.credentialsLabel_, new System.Drawing.Size(446, 14));
            this.credentialsLabel_.Size = new System.Drawing.Size(446, 14);
            this.credentialsLabel_.TabIndex = 0;
            // 
            // helpButton_
            // 
            this.layout_.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("_helpButton.Disable")));
            this.helpButton_.Location = new System.Drawing.Point(5, 296);
            this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpButton.MouseOver")));
            this.helpButton_.Name = "_helpButton";
            this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("_helpButton.Normal")));
            this.helpButton_.Pressed = false;
            this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("_helpButton.Selected")));
            this.helpButton_.Size = new System.Drawing.Size(26, 26);
            this.helpButton_.TabIndex = 5;
            // 
            // panel1_
            // 
            this.layout_.SetConstraints(this.panel1_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 1D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1_.Location = new System.Drawing.Point(153, 306);
            this.layout_.SetMinimumSize(this.panel1_, new System.Drawing.Size(200, 5));
            this.panel1_.Name = "panel1_";
            this.layout_.SetPreferredSize(this.panel1_, new System.Drawing.Size(200, 5));
            this.panel1_.Size = new System.Drawing.Size(105, 5);
            this.panel1_.TabIndex = 3;
            // 
            // validateButton_
            // 
            this.layout_.SetConstraints(this.validateButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.validateButton_.Enabled = false;
            this.validateButton_.HGap = 15;
            this.validateButton_.Location = new System.Drawing.Point(36, 297);
            this.validateButton_.Name = "_validateButton";
            this.validateButton_.Size = new System.Drawing.Size(117, 23);
            this.validateButton_.TabIndex = 2;
            this.validateButton_.Text = "_validateButton";
            this.validateButton_.UIStyle = Xceed.UI.UIStyle.VS2005;
            this.validateButton_.Click += new System.EventHandler(this.validateButton_Click_);
            // 
            // okButton_
            // 
            this.layout_.SetConstraints(this.okButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.okButton_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton_.HGap = 15;
            this.okButton_.Location = new System.Drawing.Point(258, 297);
            this.okButton_.Name = "_okButton";
            this.okButton_.Size = new System.Drawing.Size(88, 23);
            this.okButton_.TabIndex = 3;
            this.okButton_.Text = "_okButton";
            this.okButton_.UIStyle = Xceed.UI.UIStyle.VS2005;
            // 
            // cancelButton_
            // 
            this.layout_.SetConstraints(this.cancelButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 2, 1, 1, 0D, 0D, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(0)), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.cancelButton_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton_.HGap = 15;
            this.cancelButton_.Location = new System.Drawing.Point(351, 297);
            this.cancelButton_.Name = "_cancelButton";
            this.cancelButton_.Size = new System.Drawing.Size(110, 23);
            this.cancelButton_.TabIndex = 4;
            this.cancelButton_.Text = "_cancelButton";
            this.cancelButton_.UIStyle = Xceed.UI.UIStyle.VS2005;
            // 
            // shareLayout_
            // 
            this.shareLayout_.BottomMargin = 5;
            this.shareLayout_.ContainerControl = this.shareGroupBox_;
            this.shareLayout_.HorzFarMargin = 5;
            this.shareLayout_.HorzNearMargin = 5;
            this.shareLayout_.TopMargin = 5;
            // 
            // credentialsLayout_
            // 
            this.credentialsLayout_.BottomMargin = 5;
            this.credentialsLayout_.ContainerControl = this.credentialsGroupBox_;
            this.credentialsLayout_.HorzFarMargin = 5;
            this.credentialsLayout_.HorzNearMargin = 5;
            this.credentialsLayout_.TopMargin = 5;
            // 
            // NetworkShareDialog
            // 
            this.AcceptButton = this.okButton_;
            this.CancelButton = this.cancelButton_;
            this.ClientSize = new System.Drawing.Size(466, 327);
            this.Controls.Add(this.cancelButton_);
            this.Controls.Add(this.okButton_);
            this.Controls.Add(this.validateButton_);
            this.Controls.Add(this.panel1_);
            this.Controls.Add(this.helpButton_);
            this.Controls.Add(this.credentialsGroupBox_);
            this.Controls.Add(this.shareGroupBox_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkShareDialog";
            this.ShowInTaskbar = false;
            this.Text = "NetworkShareDialog";
            ((System.ComponentModel.ISupportInitialize)(this.layout_)).EndInit();
            this.shareGroupBox_.ResumeLayout(false);
            this.shareGroupBox_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.shareLocation_)).EndInit();
            this.credentialsGroupBox_.ResumeLayout(false);
            this.credentialsGroupBox_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.domainTextBox_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextBox_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userTextBox_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.shareLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.credentialsLayout_)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Runs for every way of closing, including Cancel, Escape and the title-bar button;
        /// ValidateBeforeExit_ uses DialogResult to decide which closes are checked.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!ValidateBeforeExit_())
            {
                // Setting Cancel before the base call lets other Closing subscribers see that the
                // dialog stays open.
                e.Cancel = true;
            }

            base.OnClosing(e);
        }

        /// <summary>
        /// Returns true to let the form close. Only a close with DialogResult.OK, as set by the OK
        /// button, goes through the rename prompt and Validate_.
        /// </summary>
        private bool ValidateBeforeExit_()
        {
            // Cancel and other non-OK closes skip all validation.
            if (DialogResult != DialogResult.OK)
            {
                return true;
            }

            // A rename is confirmed only for an existing repository whose location text differs
            // exactly from the original. Answering No keeps the dialog open.
            if (!newRepository_ && (shareLocation_.TextBoxArea.Text != originalLocation_) &&
               (DialogResult.Yes != MessageBox.Show(this,
               LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_ShareRenameConfirmationText),
               LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_ShareRenameConfirmationCaption),
               MessageBoxButtons.YesNo,
               MessageBoxIcon.Warning)))
            {
                return false;
            }

            // Passing false means no success message is shown when closing.
            return Validate_(false);
        }

        /// <summary>
        /// Returns true only if the location is not already in currPaths_ and the validation
        /// delegate, when set, yields a non-empty Id.
        /// </summary>
        private bool Validate_(bool showSuccess)
        {
            // Validate there are no existing paths with the same name
            if (null != currPaths_)
            {
                // Stops at the first match, so one message box is shown for a duplicate however
                // many entries match.
                foreach (string currPath in currPaths_)
                {
                    // Comparison is case-insensitive, so "\\Srv\Share" duplicates "\\srv\share".
                    // Null entries are skipped.
                    if ((null != currPath) && (shareLocation_.TextBoxArea.Text.ToLower() == currPath.ToLower()))
                    {
                        // The typed path is passed to the Exists text as a format argument.
                        MessageBox.Show(
                            this,
                            LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_Exists_Text, shareLocation_.TextBoxArea.Text),
                            LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_Exists_Caption),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.None);
                        return false;
                    }
                }
            }

            // With no delegate set, only the duplicate check applies.
            if (null != validationFunction_)
            {
                // Only SOperationAbortedException is caught here; any other exception from the
                // delegate leaves this method uncaught.
                try
                {
                    // The form values are written into configuration_ before the delegate runs, so
                    // it sees the current input. They stay there even when validation fails.
                    configuration_.Location = shareLocation_.TextBoxArea.Text;
                    // Joined as "user@domain" to match the split in the
                    // FileRepositoryConfiguration setter; "alice" and "CORP" give "alice@CORP".
                    configuration_.Username = !useSpecificRadio_.Checked ? String.Empty : String.Format("{0}@{1}", userTextBox_.TextBoxArea.Text, domainTextBox_.TextBoxArea.Text);
                    // In current-account mode both Username and Password are stored empty, and the
                    // FileRepositoryConfiguration setter reads an empty Username back as
                    // current-account mode the next time it loads.
                    configuration_.Password = !useSpecificRadio_.Checked ? String.Empty : passwordTextBox_.TextBoxArea.Text;

                    // The returned Id is stored on the configuration; Guid.Empty means validation
                    // failed.
                    configuration_.Id = validationFunction_(configuration_, showSuccess);

                    // On failure the Guid.Empty Id stays on configuration_; the delegate is
                    // expected to have shown its own error, since no message box is shown here.
                    if (configuration_.Id.Equals(Guid.Empty))
                    {
                        return false;
                    }

                    // showSuccess is true only for the Validate button, so closing with OK never
                    // shows a success box.
                    if (showSuccess) { MessageBox.Show(this,
                        LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_ValidateSuccess_Text),
                        LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_ValidateSuccess_Caption),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.None);

                    }
                }
                catch (SOperationAbortedException)
                {
                    // An aborted validation gets a generic error box and counts as a failure.
                    MessageBox.Show(this,
                        LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_ValidateError_Text),
                        LocalizationUtils.GetString(resourceManager_, Strings.NetworkShareDialog_ValidateError_Caption),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    return false;
                }
            }

            // Reached when the delegate returned a non-empty Id, or when no delegate is set and no
            // duplicate was found.
            return true;
        }


        /// <summary>
        /// The result is ignored. A failure only shows its messages, while a success still writes
        /// the fields and the returned Id into configuration_ before the dialog closes.
        /// </summary>
        private void validateButton_Click_(object sender, EventArgs e)
        {
            Validate_(true);
        }

        private void browseButton_Click_(object sender, EventArgs e)
        {
            // Preselects the current text. The box changes only on OK, and that change updates
            // button availability through TextChanged.
            folderBrowserDialog_.SelectedPath = shareLocation_.TextBoxArea.Text;

            // Any result other than OK leaves the location text unchanged.
            if (DialogResult.OK == folderBrowserDialog_.ShowDialog())
            {
                shareLocation_.TextBoxArea.Text = folderBrowserDialog_.SelectedPath;
            }
        }

        private void useSpecificRadio_CheckedChanged_(object sender, EventArgs e)
        {
            // Selecting useCurrentRadio_ unchecks this radio in the same group box, so this
            // handler covers both radios.
            userTextBox_.Enabled = useSpecificRadio_.Checked;
            passwordTextBox_.Enabled = useSpecificRadio_.Checked;
            domainTextBox_.Enabled = useSpecificRadio_.Checked;

            userLabel_.Enabled = useSpecificRadio_.Checked;
            passwordLabel_.Enabled = useSpecificRadio_.Checked;
            domainLabel_.Enabled = useSpecificRadio_.Checked;

            // Switching back to the current account clears the stored credentials, but the text
            // boxes keep their text. configuration_ must already be set when this runs.
            if (!useSpecificRadio_.Checked)
            {
                configuration_.Username = string.Empty;
                configuration_.Password = string.Empty;
            }

            // The credentials check depends on which radio is checked, so button availability is
            // recomputed after every switch.
            SetValidationAvailability_();
        }

        private void shareLocation_TextBoxArea_TextChanged_(object sender, EventArgs e)
        {
            SetValidationAvailability_();
        }

        private void SetValidationAvailability_()
        {
            // Only an exactly empty string counts as empty, so a location of spaces still enables
            // the buttons.
            bool shareIsEmpty = shareLocation_.TextBoxArea.Text.Equals(String.Empty);

            // A specific account needs user, password and domain all non-empty; whitespace counts
            // as non-empty.
            bool credentialsAreValid = (useCurrentRadio_.Checked) || ((useSpecificRadio_.Checked) &&
                                        !userTextBox_.TextBoxArea.Text.Equals(String.Empty) && !passwordTextBox_.TextBoxArea.Text.Equals(String.Empty) &&
                                        !domainTextBox_.TextBoxArea.Text.Equals(String.Empty));

            // Example: share "\\srv\data", specific account with user "alice", password "x" and
            // domain "" gives false, so Validate and OK are both disabled.
            validateButton_.Enabled = !shareIsEmpty && credentialsAreValid;
            // OK follows the Validate button, so the dialog can be accepted only with a share and
            // usable credentials.
            okButton_.Enabled = validateButton_.Enabled;
        }

        /// <summary>
        /// Shared TextChanged handler for the user, password and domain boxes.
        /// </summary>
        private void userTextBox_TextBoxArea_TextChanged_(object sender, EventArgs e)
        {
            // A change to any one of the three boxes reruns the full check across all of them.
            SetValidationAvailability_();
        }

        /// <summary>
        /// Resource keys, each equal to its own constant name.
        /// </summary>
        private static class Strings
        {
            public const string NetworkShareDialog_Title = "NetworkShareDialog_Title";
            public const string NetworkShareDialog_shareGroupBox = "NetworkShareDialog_shareGroupBox";
            public const string NetworkShareDialog_credentialsGroupBox = "NetworkShareDialog_credentialsGroupBox";
            public const string NetworkShareDialog_validateButton = "NetworkShareDialog_validateButton";
            public const string NetworkShareDialog_okButton = "NetworkShareDialog_okButton";
            public const string NetworkShareDialog_cancelButton = "NetworkShareDialog_cancelButton";
            public const string NetworkShareDialog_shareLabel = "NetworkShareDialog_shareLabel";
            public const string NetworkShareDialog_browseButton = "NetworkShareDialog_browseButton";
            public const string NetworkShareDialog_credentialsLabel = "NetworkShareDialog_credentialsLabel";
            public const string NetworkShareDialog_useCurrentRadio = "NetworkShareDialog_useCurrentRadio";
            public const string NetworkShareDialog_useSpecificRadio = "NetworkShareDialog_useSpecificRadio";
            public const string NetworkShareDialog_userLabel = "NetworkShareDialog_userLabel";
            public const string NetworkShareDialog_passwordLabel = "NetworkShareDialog_passwordLabel";
            public const string NetworkShareDialog_domainLabel = "NetworkShareDialog_domainLabel";
            public const string NetworkShareDialog_ShareRenameConfirmationCaption = "NetworkShareDialog_ShareRenameConfirmationCaption";
            public const string NetworkShareDialog_ShareRenameConfirmationText = "NetworkShareDialog_ShareRenameConfirmationText";
            public const string NetworkShareDialog_ValidateSuccess_Caption = "NetworkShareDialog_ValidateSuccess_Caption";
            public const string NetworkShareDialog_ValidateSuccess_Text = "NetworkShareDialog_ValidateSuccess_Text";
            public const string NetworkShareDialog_ValidateError_Caption = "NetworkShareDialog_ValidateError_Caption";
            public const string NetworkShareDialog_ValidateError_Text = "NetworkShareDialog_ValidateError_Text";
            public const string NetworkShareDialog_Exists_Text = "NetworkShareDialog_Exists_Text";
            public const string NetworkShareDialog_Exists_Caption = "NetworkShareDialog_Exists_Caption";
        }

    }
}
