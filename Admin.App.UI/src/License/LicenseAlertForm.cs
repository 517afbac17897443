/*
 * A modal dialog that explains a license problem and lets the administrator defer it, inspect the
 * license details or enter a new key. The constructor builds a LicenseViewer from the current
 * license to fill the alert text and title, localizes the controls, decides whether deferring is
 * allowed, and then collapses the details panel. Enter License Key opens UpdateLicenseForm with
 * ValidateOrInstallLicense_ as its callback. On OK, the form replaces its license, refreshes every
 * display and closes itself. The Closed handler rewrites DialogResult last, so the value the
 * caller sees depends on whether Remind me later was enabled.
 */
namespace Caltavex.Protector.Admin.App.UI.License
{
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using Caltavex.UI.Common.Controls.Layout;
    using Caltavex.UI.Common.Licensing;
    using Caltavex.UI.Common.Utils;
    using Caltavex.Utils;
    using Caltavex.Utils.Licensing;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.Trace;

    using HelpTopics = Protector.Admin.App.UI.Controls.HelpTopics;
    using Caltavex.Common.Policy;

    /// <summary>
    /// Modal alert shown for license problems; callers read DialogResult, LicensedEntered and
    /// LicensingInfo after it closes.
    /// </summary>
    public class LicenseAlertForm : Form
    {
        #region Members

        /// <summary>
        /// These are whole-window heights assigned to Height, so the title bar and borders are
        /// included. The designer's ClientSize of 519 is replaced as soon as the constructor's
        /// first toggle sets Height to 328.
        /// </summary>
        private const int FORM_HEIGHT_WITH_LICENSE_PROPERTIES = 545;
        private const int FORM_HEIGHT = 328;
        /// <summary>
        /// Public so other code can share the same number of days for the expiry-warning threshold.
        /// </summary>
        public const int EXPIRY_LIMIT = 30;

        /// <summary>
        /// border_Form_ puts centerPanel_ in the middle of the form and bottomGroupBox_ on its
        /// south edge. border_CenterPanel_ stacks licensePanel_ above buttonsPanel_, and the
        /// GridBagLayout fields place the children inside each panel.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.BorderLayout border_Form_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel centerPanel_;
        private Syncfusion.Windows.Forms.Tools.BorderLayout border_CenterPanel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox bottomGroupBox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel licensePanel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel buttonsPanel_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_ButtonsPanel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_LicensePanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelPleaseContact_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelWebsite_;
        private System.Windows.Forms.LinkLabel linkWebsite_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_bottomGroupBox;
        private System.ComponentModel.IContainer components;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelSupport_;
        private System.Windows.Forms.LinkLabel linkSupport_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonRemindMeLater_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonViewLicense_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonEnterLicenseKey_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_PanelLicenseExpires;
        private Panel panel1;

        private Tracer tracer_;
        private ResourceManager resourceManager_;
        /// <summary>
        /// This flag is true while the properties group box is expanded. Only
        /// buttonViewLicense_Click_ flips it, and ShowLicenseProperties_ reads it to pick the
        /// height and sizes.
        /// </summary>
        private bool viewLicense_;
        /// <summary>
        /// This starts as the constructor argument and is replaced by the update dialog's
        /// NewLicense after a key is accepted. The title, alerts, grid and LicensingInfo all read
        /// the current value.
        /// </summary>
        private ILicensingInfo licensingInfo_;
        private ISettingsManager settingsManager_;
        private IPolicyManager policyManager_;
        private LicenseAlerts licenseAlerts_;
        private LicenseStatusGridControl licenseStatusGridControl_;
        /// <summary>
        /// This is set only when UpdateLicenseForm returns OK and is never cleared afterward.
        /// </summary>
        private bool licenseChanged_;
        private MailLauncher mailLauncher_;

        /// <summary>
        /// These are resource keys passed to LocalizationUtils.GetString with resourceManager_.
        /// Each key carries the form-name prefix so it stays distinct inside the shared resource
        /// file.
        /// </summary>
        static class Strings_
        {
            public const string LicenseProperties           = "LicenseAlertForm_LicenseProperties";
            public const string WebsiteLink 	            = "LicenseAlertForm_WebsiteLink";
                        
            public const string SupportLink                 = "LicenseAlertForm_SupportLink";            
            public const string RemindMeLater               = "LicenseAlertForm_RemindMeLater";
            public const string ViewLicense                 = "LicenseAlertForm_ViewLicense";
            public const string EnterLicenseKey             = "LicenseAlertForm_EnterLicenseKey";   
            public const string Website                     = "LicenseAlertForm_Website";
            public const string Support                     = "LicenseAlertForm_Support";
            public const string PurchaseLicense             = "LicenseAlertForm_PurchaseLicense";
            public const string SeatCountViolation          = "LicenseAlertForm_SeatCountViolation";

            public const string MachineFingerprintViolation = "LicenseAlertForm_MachineFingerprintViolation";            
            public const string ExpiryWarning               = "LicenseAlertForm_ExpiryWarning";
            public const string Expired                     = "LicenseAlertForm_Expired";
            public const string LicenseAlert                = "LicenseAlertForm_LicenseAlert";
        }
        #endregion

        #region Constructor / Init

        /// <summary>
        /// The guards throw before any control is created. InitializeComponent must run next,
        /// because every later step touches designer controls. The grid's Init call comes before
        /// FillLicenseAlertInfo_ asks that grid to refresh.
        /// </summary>
        public LicenseAlertForm(ILicensingInfo licensingInfo, ISettingsManager settingsManager, IPolicyManager policyManager, Tracer tracer)
        {
            ArgumentGuard.NotNull(licensingInfo, "licensingInfo");
            ArgumentGuard.NotNull(settingsManager, "settingsManager");
            ArgumentGuard.NotNull(policyManager, "policyManager");
            ArgumentGuard.NotNull(tracer, "tracer");

            InitializeComponent();

            ControlUtils.ReduceFlickering(this);
            Icon = ControlUtils.CompanyIcon;

            tracer_ = tracer;
            resourceManager_ = LocalizationUtils.OpenResource();

            licensingInfo_ = licensingInfo;
            settingsManager_ = settingsManager;
            policyManager_ = policyManager;

            mailLauncher_ = new MailLauncher(tracer_, true);

            // Initial focus goes to the View License button, so pressing Enter on opening toggles
            // the details panel and does not end the dialog.
            ActiveControl = buttonViewLicense_;

            // The handler runs for every way the form ends, including a button, Escape or the
            // window's close box.
            Closed += new EventHandler(LicenseAlertForm_Closed);

            licenseStatusGridControl_.Init(resourceManager_, licensingInfo_);

            FillLicenseAlertInfo_();
            Localize_();
            // This reads the fingerprint and expiry state from licensingInfo_, so it must come
            // after that field is assigned.
            SetButtonsEnableStatus_();

            // toggling from 'true' collapses the license panel
            viewLicense_ = true;
            // The panel starts collapsed: viewLicense_ is set to true first, so this toggle flips
            // it to false, shrinks the form to FORM_HEIGHT and sets the button suffix to " >>";
            // setting it to false here would open the panel instead.
            this.buttonViewLicense_Click_(null, null);
        }
        #endregion

        #region Interface

        /// <summary>
        /// This stays false when the dialog is left through Remind me later, Escape or the close
        /// box.
        /// </summary>
        public bool LicensedEntered
        {
            get { return licenseChanged_; }
        }

        /// <summary>
        /// This is the constructor's license unless a new key was accepted, in which case it is the
        /// object returned by the update dialog.
        /// </summary>
        public ILicensingInfo LicensingInfo
        {
            get
            {
                return licensingInfo_;
            }
        }
        #endregion

        #region Utils

        /// <summary>
        /// This is evaluated only in the constructor. Entering a new key does not re-run it, so the
        /// button keeps its opening state.
        /// </summary>
        private void SetButtonsEnableStatus_()
        {
            // Remind me later is allowed only while the machine fingerprint matches and the
            // EndPointSecurity feature has not expired; otherwise the administrator has to enter a
            // new key, and the close handler turns every other exit into Cancel.
            buttonRemindMeLater_.Enabled = licensingInfo_.IsMachineFingerprintValid && !licensingInfo_.IsFeatureExpired(Caltavex.Common.ApplicationFeatures.EndPointSecurity.ToString());
        }

        private void SetLicenseAlertLabel_(LicenseViewer licenseViewer)
        {
            licenseAlerts_.Init(licenseViewer);
        }

        /// <summary>
        /// For example, if SummedViolationType holds both SeatViolation and Fingerprint, the title
        /// becomes the alert text, " - ", and the seat-count text; the fingerprint text is dropped.
        /// </summary>
        private void SetFormTitle_(LicenseViewer licenseViewer)
        {
            string preText = LocalizationUtils.GetString(resourceManager_, Strings_.LicenseAlert);

            // SummedViolationType is a flag set that can hold several violations at once, so the
            // order of these checks sets priority: Expired wins over ExpiryWarning, then
            // SeatViolation, then Fingerprint, and only the first match reaches the title.
            if ((licenseViewer.SummedViolationType & LicenseViolationType.Expired) != 0)
            {
                // Expired
                this.Text = preText + " - " + LocalizationUtils.GetString(resourceManager_, Strings_.Expired);
            }
            else if ((licenseViewer.SummedViolationType & LicenseViolationType.ExpiryWarning) != 0)
            {
                // Expiry Warning
                this.Text = preText + " - " + LocalizationUtils.GetString(resourceManager_, Strings_.ExpiryWarning);
            }
            else if ((licenseViewer.SummedViolationType & LicenseViolationType.SeatViolation) != 0)
            {
                // Seat Violation
                this.Text = preText + " - " + LocalizationUtils.GetString(resourceManager_, Strings_.SeatCountViolation);
            }
            else if ((licenseViewer.SummedViolationType & LicenseViolationType.Fingerprint) != 0)
            {
                // Fingerprint
                this.Text = preText + " - " + LocalizationUtils.GetString(resourceManager_, Strings_.MachineFingerprintViolation);
            }
            else
            {
                // When no checked bit is set, the title is just the localized alert text with no
                // dash suffix.
                this.Text = preText;
            }
        }

        /// <summary>
        /// This replaces every designer placeholder text. That includes the two link labels, whose
        /// text the link handlers later use as their targets.
        /// </summary>
        private void Localize_()
        {
            // AutoSize is turned off with a fixed 28-pixel height so the localized purchase text
            // can wrap onto two lines instead of widening the panel.
            labelPleaseContact_.AutoSize = false;
            labelPleaseContact_.Height = 28;
            labelPleaseContact_.Text = LocalizationUtils.GetString(resourceManager_, Strings_.PurchaseLicense);

            labelSupport_.Text = LocalizationUtils.GetString(resourceManager_, Strings_.Support);
            
            labelWebsite_.Text = LocalizationUtils.GetString(resourceManager_, Strings_.Website);

            buttonEnterLicenseKey_.Text = LocalizationUtils.GetString(resourceManager_, Strings_.EnterLicenseKey);
            buttonRemindMeLater_.Text   = LocalizationUtils.GetString(resourceManager_, Strings_.RemindMeLater);
            // Matches the constructor's toggle setup; the suffix is rewritten with the correct
            // arrow on every toggle.
            buttonViewLicense_.Text     = LocalizationUtils.GetString(resourceManager_, Strings_.ViewLicense) + " <<";
            linkSupport_.Text           = LocalizationUtils.GetString(resourceManager_, Strings_.SupportLink);
            linkWebsite_.Text           = LocalizationUtils.GetString(resourceManager_, Strings_.WebsiteLink);
            bottomGroupBox_.Text        = LocalizationUtils.GetString(resourceManager_, Strings_.LicenseProperties);
            // The form font is ambient in WinForms, so child controls that do not set their own
            // font inherit it.
            Font                        = LocalizationUtils.NormalFont;
        }

        /// <summary>
        /// The only caller is buttonViewLicense_Click_, which flips viewLicense_ first and wraps
        /// this call in SuspendLayout/ResumeLayout.
        /// </summary>
        private void ShowLicenseProperties_()
        {
            // make the bottom groupbox visible
            bottomGroupBox_.Visible = viewLicense_;
            // With the panel shown the form is 545 high, which fits the 214-high group box below
            // the 328-high collapsed layout.
            Height = viewLicense_ ? FORM_HEIGHT_WITH_LICENSE_PROPERTIES : FORM_HEIGHT;

            // The group box is positioned and docked South again on every toggle because shrinking
            // it to 0x0 and back otherwise leaves the border layout with a stale placement.
            bottomGroupBox_.Location = new System.Drawing.Point(10, 295);
            border_Form_.SetPosition(bottomGroupBox_, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
            bottomGroupBox_.TabIndex = 1;
            bottomGroupBox_.TabStop = false;

            // fill the license properties
            if (viewLicense_)
            {
                // Details are refreshed each time the panel opens so the grid shows the current
                // licensingInfo_, including a key entered since the last toggle.
                FillLicenseAlertInfo_();

                // The size 551x214 fits the 531x184 grid plus the group box's layout margins: 10 +
                // 531 + 10 across, and 20 + 184 + 10 down.
                bottomGroupBox_.MinimumSize = new Size(551, 214);
                bottomGroupBox_.PreferredSize = new Size(551, 214);
                bottomGroupBox_.Size = new Size(551, 214);
            }
            else
            {
                // Zero minimum and preferred sizes let the border layout give the hidden group box
                // no space in the collapsed form.
                bottomGroupBox_.MinimumSize = new Size(0, 0);
                bottomGroupBox_.PreferredSize = new Size(0, 0);
                bottomGroupBox_.Size = new Size(0, 0);
            }
        }

        /// <summary>
        /// A new LicenseViewer is built from the current licensingInfo_ on every call, so the
        /// alerts, title and grid all come from the same license snapshot.
        /// </summary>
        private void FillLicenseAlertInfo_()
        {
            LicenseViewer licenseViewer = new LicenseViewer(licensingInfo_);

            SetLicenseAlertLabel_(licenseViewer);
            SetFormTitle_(licenseViewer);

            // The grid takes licensingInfo_ directly, not the viewer, so both paths must see the
            // same field value at this point.
            licenseStatusGridControl_.RefreshLicenseDetails(licensingInfo_);
        }
        #endregion

        #region UI Events

        /// <summary>
        /// The constructor also calls this with null sender and args, which the body never reads.
        /// </summary>
        private void buttonViewLicense_Click_(object sender, System.EventArgs e)
        {
            viewLicense_ = !viewLicense_;
            // The text is rebuilt from the resource each time, so the arrow suffix is replaced and
            // never piles up: " <<" while open and " >>" while closed.
            buttonViewLicense_.Text = LocalizationUtils.GetString(resourceManager_, Strings_.ViewLicense);
            buttonViewLicense_.Text += viewLicense_ ? " <<" : " >>";
            // Layout is suspended while visibility, height and sizes change together so the form
            // is arranged once rather than after each property change.
            this.SuspendLayout();
            ShowLicenseProperties_();
            this.ResumeLayout();
        }

        private void buttonRemindMeLater_Click_(object sender, System.EventArgs e)
        {
            // Yes marks the reminder path and differs from the OK set after a new key; the
            // designer's Cancel DialogResult on this button is overwritten here, and the close
            // handler keeps Yes because it is not No.
            DialogResult = DialogResult.Yes;
        }

        /// <summary>
        /// The update dialog receives this form's callback and the settings manager's machine
        /// fingerprint. Any result other than OK changes nothing, and because this button has no
        /// DialogResult, the alert stays open.
        /// </summary>
        private void buttonEnterLicenseKey_Click_(object sender, System.EventArgs e)
        {
            UpdateLicenseForm form = new UpdateLicenseForm(ValidateOrInstallLicense_, settingsManager_.MachineFingerPrint, HelpTopics.CommonAppControls.Administration.UpdateLicense, tracer_);
            // This copies this form's background color so the child dialog matches it.
            form.BackColor = this.BackColor;

            if (form.ShowDialog() == DialogResult.OK)
            {
                // The form swaps to the license returned by the update dialog so the title, alert
                // text, grid and the trial check below reflect the new key rather than the one
                // passed to the constructor.
                licensingInfo_ = form.NewLicense;
                FillLicenseAlertInfo_();
                // Setting DialogResult closes the modal form, and LicensedEntered lets the caller
                // tell that a new key was installed.
                licenseChanged_ = true;
                DialogResult = DialogResult.OK;
                // we may want to disable the trial warning
                AdministrationSettings.WarnIfUsingTrialPasswords( resourceManager_, policyManager_,licensingInfo_.IsTrialLicense,  tracer_ );
            }
        }

        /// <summary>
        /// Passed to UpdateLicenseForm as its callback; install false only validates the key,
        /// install true also installs it through the settings manager.
        /// </summary>
        ILicensingInfo ValidateOrInstallLicense_(string licenseKey64, string userName, string email, bool install)
        {
            if (install)
            {
                return settingsManager_.InstallLicenseKey(licenseKey64, userName, email);
            }
            else
            {
                return settingsManager_.ValidateLicenseKey(licenseKey64, userName, email);
            }
        }

        private void LicenseAlertForm_Closed(object sender, System.EventArgs e)
        {
            // An enabled Remind me later means the license is still usable, so any close that is
            // not an explicit No reports OK; when that button is disabled, only a successful
            // license entry reports OK and every other close reports Cancel.
            if (buttonRemindMeLater_.Enabled)
            {
                // we MUST set a diaglogResult
                // if we don't the owner might exit because seeing 'no diaglogResult' the owner might think that
                // he's on a startup flow

                if (DialogResult != DialogResult.No)
                {
                    // For example, Remind me later sets Yes, and the close box leaves Cancel.
                    // Neither is No, so this branch reports both as OK.
                    DialogResult = DialogResult.OK;
                }
            }
            else
            {
                // With Remind me later disabled, Escape and the close box both end up as Cancel.
                // Only the OK set after a successful key entry survives.
                if (DialogResult != DialogResult.OK)
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
        }

        private void linkWebsite_LinkClicked_(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{			
			// The link text itself is the target, so changing the WebsiteLink resource also
			// changes which address is opened.
			System.Diagnostics.Process.Start(this.linkWebsite_.Text);
		}

		private void linkSupport_LinkClicked_(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            // The support link text is used as the recipient address, so the SupportLink resource
            // must hold a valid e-mail address.
            mailLauncher_.SendEMail(this.linkSupport_.Text,null,null);
        }
        #endregion

        #region Designer Generated Code

        /// <summary>
        /// This builds the control tree with the details group box visible and the designer's
        /// 571x519 client size; the constructor's toggle then hides the box and shrinks the form.
        /// Remind me later is the form's CancelButton and carries a Cancel DialogResult, which its
        /// Click handler overwrites. In the button row, View License (column 0) and the spacer
        /// panel1 (column 1) share the spare width, which pushes Enter License Key and Remind me
        /// later to the right edge.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.border_Form_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.centerPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.buttonsPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.buttonRemindMeLater_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.buttonViewLicense_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.buttonEnterLicenseKey_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.licensePanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.licenseAlerts_ = new Caltavex.Protector.Admin.App.UI.License.LicenseAlerts();
			this.linkSupport_ = new System.Windows.Forms.LinkLabel();
			this.labelSupport_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.linkWebsite_ = new System.Windows.Forms.LinkLabel();
			this.labelWebsite_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.labelPleaseContact_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.bottomGroupBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
			this.licenseStatusGridControl_ = new Caltavex.Protector.Admin.App.UI.License.LicenseStatusGridControl();
			this.border_CenterPanel_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this.GBL_ButtonsPanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_LicensePanel = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_PanelLicenseExpires = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.GBL_bottomGroupBox = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.border_Form_)).BeginInit();
			this.centerPanel_.SuspendLayout();
			this.buttonsPanel_.SuspendLayout();
			this.licensePanel_.SuspendLayout();
			this.bottomGroupBox_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.border_CenterPanel_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonsPanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_LicensePanel)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_PanelLicenseExpires)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_bottomGroupBox)).BeginInit();
			this.SuspendLayout();
			// 
			// border_Form_
			// 
			this.border_Form_.BottomMargin = 10;
			this.border_Form_.ContainerControl = this;
			this.border_Form_.HGap = 0;
			this.border_Form_.HorzFarMargin = 10;
			this.border_Form_.HorzNearMargin = 10;
			this.border_Form_.TopMargin = 10;
			this.border_Form_.VGap = 0;
			// 
			// centerPanel_
			// 
			this.centerPanel_.Controls.Add(this.buttonsPanel_);
			this.centerPanel_.Controls.Add(this.licensePanel_);
			this.centerPanel_.Location = new System.Drawing.Point(10, 10);
			this.centerPanel_.Name = "_centerPanel";
			this.border_Form_.SetPosition(this.centerPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.centerPanel_.PreferredSize = new System.Drawing.Size(551, 285);
			this.centerPanel_.Size = new System.Drawing.Size(551, 285);
			this.centerPanel_.TabIndex = 0;
			// 
			// buttonsPanel_
			// 
			this.buttonsPanel_.Controls.Add(this.panel1);
			this.buttonsPanel_.Controls.Add(this.buttonRemindMeLater_);
			this.buttonsPanel_.Controls.Add(this.buttonViewLicense_);
			this.buttonsPanel_.Controls.Add(this.buttonEnterLicenseKey_);
			this.buttonsPanel_.Location = new System.Drawing.Point(0, 237);
			this.buttonsPanel_.Name = "_buttonsPanel";
			this.border_CenterPanel_.SetPosition(this.buttonsPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
			this.buttonsPanel_.PreferredSize = new System.Drawing.Size(551, 48);
			this.buttonsPanel_.Size = new System.Drawing.Size(551, 48);
			this.buttonsPanel_.TabIndex = 1;
			// 
			// panel1
			// 
			this.GBL_ButtonsPanel.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(197, 15);
			this.GBL_ButtonsPanel.SetMinimumSize(this.panel1, new System.Drawing.Size(16, 16));
			this.panel1.Name = "panel1";
			this.GBL_ButtonsPanel.SetPreferredSize(this.panel1, new System.Drawing.Size(16, 16));
			this.panel1.Size = new System.Drawing.Size(82, 16);
			this.panel1.TabIndex = 3;
			// 
			// buttonRemindMeLater_
			// 
			this.buttonRemindMeLater_.AutoSize = true;
			this.GBL_ButtonsPanel.SetConstraints(this.buttonRemindMeLater_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 5), 0, 0, false));
			this.buttonRemindMeLater_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonRemindMeLater_.HGap = 15;
			this.buttonRemindMeLater_.Location = new System.Drawing.Point(430, 12);
			this.GBL_ButtonsPanel.SetMinimumSize(this.buttonRemindMeLater_, new System.Drawing.Size(121, 23));
			this.buttonRemindMeLater_.Name = "_buttonRemindMeLater";
			this.GBL_ButtonsPanel.SetPreferredSize(this.buttonRemindMeLater_, new System.Drawing.Size(121, 23));
			this.buttonRemindMeLater_.Size = new System.Drawing.Size(121, 23);
			this.buttonRemindMeLater_.TabIndex = 2;
			this.buttonRemindMeLater_.Text = "Remind me later";
			this.buttonRemindMeLater_.UIStyle = Xceed.UI.UIStyle.Office2007;
			this.buttonRemindMeLater_.Click += new System.EventHandler(this.buttonRemindMeLater_Click_);
			// 
			// buttonViewLicense_
			// 
			this.buttonViewLicense_.AutoSize = true;
			this.GBL_ButtonsPanel.SetConstraints(this.buttonViewLicense_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 5), 0, 0, false));
			this.buttonViewLicense_.HGap = 15;
			this.buttonViewLicense_.Location = new System.Drawing.Point(10, 12);
			this.GBL_ButtonsPanel.SetMinimumSize(this.buttonViewLicense_, new System.Drawing.Size(121, 23));
			this.buttonViewLicense_.Name = "_buttonViewLicense";
			this.GBL_ButtonsPanel.SetPreferredSize(this.buttonViewLicense_, new System.Drawing.Size(121, 23));
			this.buttonViewLicense_.Size = new System.Drawing.Size(121, 23);
			this.buttonViewLicense_.TabIndex = 0;
			this.buttonViewLicense_.Text = "View License >>";
			this.buttonViewLicense_.UIStyle = Xceed.UI.UIStyle.Office2007;
			this.buttonViewLicense_.Click += new System.EventHandler(this.buttonViewLicense_Click_);
			// 
			// buttonEnterLicenseKey_
			// 
			this.buttonEnterLicenseKey_.AutoSize = true;
			this.GBL_ButtonsPanel.SetConstraints(this.buttonEnterLicenseKey_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 5), 0, 0, false));
			this.buttonEnterLicenseKey_.HGap = 15;
			this.buttonEnterLicenseKey_.Location = new System.Drawing.Point(289, 12);
			this.GBL_ButtonsPanel.SetMinimumSize(this.buttonEnterLicenseKey_, new System.Drawing.Size(131, 23));
			this.buttonEnterLicenseKey_.Name = "_buttonEnterLicenseKey";
			this.GBL_ButtonsPanel.SetPreferredSize(this.buttonEnterLicenseKey_, new System.Drawing.Size(131, 23));
			this.buttonEnterLicenseKey_.Size = new System.Drawing.Size(131, 23);
			this.buttonEnterLicenseKey_.TabIndex = 1;
			this.buttonEnterLicenseKey_.Text = "Enter License Key";
			this.buttonEnterLicenseKey_.UIStyle = Xceed.UI.UIStyle.Office2007;
			this.buttonEnterLicenseKey_.Click += new System.EventHandler(this.buttonEnterLicenseKey_Click_);
			// 
			// licensePanel_
			// 
			this.licensePanel_.Controls.Add(this.licenseAlerts_);
			this.licensePanel_.Controls.Add(this.linkSupport_);
			this.licensePanel_.Controls.Add(this.labelSupport_);
			this.licensePanel_.Controls.Add(this.linkWebsite_);
			this.licensePanel_.Controls.Add(this.labelWebsite_);
			this.licensePanel_.Controls.Add(this.labelPleaseContact_);
			this.licensePanel_.Location = new System.Drawing.Point(0, 0);
			this.licensePanel_.Name = "_licensePanel";
			this.border_CenterPanel_.SetPosition(this.licensePanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this.licensePanel_.PreferredSize = new System.Drawing.Size(551, 237);
			this.licensePanel_.Size = new System.Drawing.Size(551, 237);
			this.licensePanel_.TabIndex = 0;
			// 
			// licenseAlerts_
			// 
			this.GBL_LicensePanel.SetConstraints(this.licenseAlerts_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(30, 10, 0, 0), 0, 0, false));
			this.licenseAlerts_.Location = new System.Drawing.Point(30, 10);
			this.GBL_LicensePanel.SetMinimumSize(this.licenseAlerts_, new System.Drawing.Size(37, 32));
			this.licenseAlerts_.Name = "_licenseAlerts";
			this.GBL_LicensePanel.SetPreferredSize(this.licenseAlerts_, new System.Drawing.Size(37, 32));
			this.licenseAlerts_.Size = new System.Drawing.Size(521, 152);
			this.licenseAlerts_.TabIndex = 9;
			this.licenseAlerts_.UsePrefix = true;
			// 
			// linkSupport_
			// 
			this.GBL_LicensePanel.SetConstraints(this.linkSupport_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.linkSupport_.Location = new System.Drawing.Point(59, 211);
			this.linkSupport_.Name = "_linkSupport";
			this.linkSupport_.Size = new System.Drawing.Size(167, 16);
			this.linkSupport_.TabIndex = 4;
			this.linkSupport_.TabStop = true;
			this.linkSupport_.Text = "support@vendor.example";
			this.linkSupport_.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSupport_LinkClicked_);
			// 
			// labelSupport_
			// 
			this.labelSupport_.AutoSize = true;
			this.GBL_LicensePanel.SetConstraints(this.labelSupport_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this.labelSupport_.Location = new System.Drawing.Point(10, 212);
			this.labelSupport_.Name = "_labelSupport";
			this.labelSupport_.Size = new System.Drawing.Size(47, 13);
			this.labelSupport_.TabIndex = 8;
			this.labelSupport_.Text = "Support:";
			// 
			// linkWebsite_
			// 
			this.GBL_LicensePanel.SetConstraints(this.linkWebsite_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.linkWebsite_.Location = new System.Drawing.Point(59, 195);
			this.linkWebsite_.Name = "_linkWebsite";
			this.linkWebsite_.Size = new System.Drawing.Size(167, 16);
			this.linkWebsite_.TabIndex = 3;
			this.linkWebsite_.TabStop = true;
			this.linkWebsite_.Text = "www.vendor.example";
			this.linkWebsite_.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkWebsite_LinkClicked_);
			// 
			// labelWebsite_
			// 
			this.labelWebsite_.AutoSize = true;
			this.GBL_LicensePanel.SetConstraints(this.labelWebsite_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
			this.labelWebsite_.Location = new System.Drawing.Point(10, 196);
			this.labelWebsite_.Name = "_labelWebsite";
			this.labelWebsite_.Size = new System.Drawing.Size(49, 13);
			this.labelWebsite_.TabIndex = 3;
			this.labelWebsite_.Text = "Website:";
			// 
			// labelPleaseContact_
			// 
			this.labelPleaseContact_.AutoSize = true;
			this.GBL_LicensePanel.SetConstraints(this.labelPleaseContact_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 0, 10), 0, 0, false));
			this.labelPleaseContact_.Location = new System.Drawing.Point(10, 172);
			this.GBL_LicensePanel.SetMinimumSize(this.labelPleaseContact_, new System.Drawing.Size(67, 13));
			this.labelPleaseContact_.Name = "_labelPleaseContact";
			this.GBL_LicensePanel.SetPreferredSize(this.labelPleaseContact_, new System.Drawing.Size(67, 13));
			this.labelPleaseContact_.Size = new System.Drawing.Size(67, 13);
			this.labelPleaseContact_.TabIndex = 2;
			this.labelPleaseContact_.Text = "layoutLabel6";
			// 
			// bottomGroupBox_
			// 
			this.bottomGroupBox_.Controls.Add(this.licenseStatusGridControl_);
			this.bottomGroupBox_.Location = new System.Drawing.Point(10, 295);
			this.bottomGroupBox_.Name = "_bottomGroupBox";
			this.border_Form_.SetPosition(this.bottomGroupBox_, Syncfusion.Windows.Forms.Tools.BorderPosition.South);
			this.bottomGroupBox_.PreferredSize = new System.Drawing.Size(551, 214);
			this.bottomGroupBox_.Size = new System.Drawing.Size(551, 214);
			this.bottomGroupBox_.TabIndex = 1;
			this.bottomGroupBox_.TabStop = false;
			this.bottomGroupBox_.Text = "License Properties";
			// 
			// licenseStatusGridControl_
			// 
			this.GBL_bottomGroupBox.SetConstraints(this.licenseStatusGridControl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.licenseStatusGridControl_.Location = new System.Drawing.Point(10, 20);
			this.GBL_bottomGroupBox.SetMinimumSize(this.licenseStatusGridControl_, new System.Drawing.Size(531, 184));
			this.licenseStatusGridControl_.Name = "_licenseStatusGridControl";
			this.GBL_bottomGroupBox.SetPreferredSize(this.licenseStatusGridControl_, new System.Drawing.Size(531, 184));
			this.licenseStatusGridControl_.Size = new System.Drawing.Size(531, 184);
			this.licenseStatusGridControl_.TabIndex = 0;
			// 
			// border_CenterPanel_
			// 
			this.border_CenterPanel_.ContainerControl = this.centerPanel_;
			this.border_CenterPanel_.HGap = 0;
			this.border_CenterPanel_.VGap = 0;
			// 
			// GBL_ButtonsPanel
			// 
			this.GBL_ButtonsPanel.ContainerControl = this.buttonsPanel_;
			// 
			// GBL_LicensePanel
			// 
			this.GBL_LicensePanel.BottomMargin = 10;
			this.GBL_LicensePanel.ContainerControl = this.licensePanel_;
			// 
			// GBL_bottomGroupBox
			// 
			this.GBL_bottomGroupBox.BottomMargin = 10;
			this.GBL_bottomGroupBox.ContainerControl = this.bottomGroupBox_;
			this.GBL_bottomGroupBox.HorzFarMargin = 10;
			this.GBL_bottomGroupBox.HorzNearMargin = 10;
			this.GBL_bottomGroupBox.TopMargin = 20;
			// 
			// LicenseAlertForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.CancelButton = this.buttonRemindMeLater_;
			this.ClientSize = new System.Drawing.Size(571, 519);
			this.Controls.Add(this.bottomGroupBox_);
			this.Controls.Add(this.centerPanel_);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseAlertForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "LicenseAlertForm";
			((System.ComponentModel.ISupportInitialize)(this.border_Form_)).EndInit();
			this.centerPanel_.ResumeLayout(false);
			this.buttonsPanel_.ResumeLayout(false);
			this.licensePanel_.ResumeLayout(false);
			this.licensePanel_.PerformLayout();
			this.bottomGroupBox_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.border_CenterPanel_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_ButtonsPanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_LicensePanel)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_PanelLicenseExpires)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.GBL_bottomGroupBox)).EndInit();
			this.ResumeLayout(false);
		}
        #endregion
    }
}
