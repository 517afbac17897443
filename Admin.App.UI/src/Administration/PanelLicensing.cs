/*
 * A WinForms administration page that shows the installed license's name and email restrictions
 * and a license status grid, with buttons to replace or export the license. Init must be called
 * after construction: it stores the settings and policy managers, localizes and sizes the
 * controls, fills the labels and then initializes the grid. The update button opens a dialog that
 * calls back into ValidateOrInstallLicense_, which routes to the settings manager. On OK the
 * labels and grid refresh, and the panel reports a needed restart through Dirty and
 * PostCommitChanges. A layout event sizes the two group boxes, and export writes the current
 * license with the assembly version and machine fingerprint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Licensing;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    public class PanelLicensing : UserControl, IAdministrationPanel
    {

        public PanelLicensing()
        {
            InitializeComponent();
            // Opened after InitializeComponent and kept for the control's lifetime; Localize_, the
            // update handler and the grid all read it during and after Init.
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
        }

        #region Initialization

        public void Init(ISettingsManager settingsManager, IPolicyManager policyManager, ILicensingInfo licensingInfo)
        {
            ArgumentGuard.NotNull(settingsManager, "settingsManager");
            ArgumentGuard.NotNull(policyManager, "policyManager");
            ArgumentGuard.NotNull(licensingInfo, "licensingInfo");

            settingsManager_ = settingsManager;
            policyManager_ = policyManager;

            // Init_ must run before UpdateLicensingInfo_, because Localize_ inside it sets
            // stringNone_, which is the text shown for an empty name or email; in the other order
            // those labels would get a null placeholder.
            Init_();
            UpdateLicensingInfo_(licensingInfo);
            licenseStatusGridControl_.Init(resourceManager_, licensingInfo);
        }
        #endregion


        #region IAdministrationPanel
        /// <summary>
        /// Becomes true only after a license update is accepted in the update dialog; there are no
        /// other editable settings on this page.
        /// </summary>
        public bool Dirty
        {
            get { return restartNeeded_; }
        }

        /// <summary>
        /// Nothing is written here; any license installation goes through ValidateOrInstallLicense_
        /// while the update dialog is open.
        /// </summary>
        public void CommitChanges()
        {

        }

        public void PostCommitChanges(out bool restartNeeded)
        {
            // The page can only ask for a restart, and does so once a new license has been
            // accepted.
            restartNeeded = restartNeeded_;
        }

        public Caltavex.Protector.Admin.App.UI.Controls.AdministrationSettingsPages PageId
        {
            get { return Caltavex.Protector.Admin.App.UI.Controls.AdministrationSettingsPages.License; }
        }

        /// <summary>
        /// The page has nothing to validate, so it always succeeds with an empty error list.
        /// </summary>
        public bool Validate(out bool showErrors, out ICollection<string> validationErrorStrings)
        {
            validationErrorStrings = new List<String>();
            showErrors = true;

            return true;
        }
        #endregion


        #region Properties

        public string HelpTopic
        {
            get { return Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.LicensingPanel; }
        }
        #endregion


        #region Updating controls after changes
        /// <summary>
        /// A null or empty name or email is shown as the localized none text. The info is kept in
        /// licensingInfo_ so that a later export uses the latest license rather than the one passed
        /// to Init.
        /// </summary>
        private void UpdateLicensingInfo_(ILicensingInfo licensingInfo)
        {
            string name, email, clientId;
            licensingInfo.GetLicenseKeyRestrictions(out name, out email, out clientId);

            lblEmailValue.Text = string.IsNullOrEmpty(email) ? stringNone_ : email;
            lblNameValue.Text = string.IsNullOrEmpty(name) ? stringNone_ : name;

            licensingInfo_ = licensingInfo;
        }

        #endregion


        #region Localization

        void Localize_()
        {
            this.Font = LocalizationUtils.NormalFont;

            groupBoxLicenseInfo_.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelLicensing_groupBoxLicenseInfo);
            groupBoxLicenseDetails_.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelLicensing_groupBoxLicenseDetails);
            btnUpdate_.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelLicensing_btnUpdate);
            btnExport_.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelLicensing_btnExport);
            lblName.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelLicensing_lblName);
            lblEmail.Text = LocalizationUtils.GetString(resourceManager_, Strings.PanelLicensing_lblEmail);

            stringNone_ = LocalizationUtils.GetString(resourceManager_, Strings.PanelLicensing_None);
            // Runs after both button captions are set, since their widths depend on the localized
            // text.
            ControlUtils.AdjustButtonsWidths(btnExport_, btnUpdate_);
        }

        /// <summary>
        /// Resource keys for LocalizationUtils.GetString; each value equals its constant's name.
        /// </summary>
        private static class Strings
        {
            public const string PanelLicensing_None = "PanelLicensing_None";
            public const string PanelLicensing_lblName = "PanelLicensing_lblName";
            public const string PanelLicensing_lblEmail = "PanelLicensing_lblEmail";
            public const string PanelLicensing_groupBoxLicenseInfo = "PanelLicensing_groupBoxLicenseInfo";
            public const string PanelLicensing_btnUpdate = "PanelLicensing_btnUpdate";
            public const string PanelLicensing_groupBoxLicenseDetails = "PanelLicensing_groupBoxLicenseDetails";
            public const string PanelLicensing_btnExport = "PanelLicensing_btnExport";
        }

        #endregion


        #region Initialized by Visual Studio
        //Required designer variable.
        private System.ComponentModel.IContainer components;

        private Syncfusion.Windows.Forms.Tools.GridBagLayout GBL_Form;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout layoutPanelLicenseInfo_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnUpdate_;
        private System.Windows.Forms.GroupBox groupBoxLicenseInfo_;
        private System.Windows.Forms.GroupBox groupBoxLicenseDetails_;
        private System.Windows.Forms.Panel License_H_PH_;
        private System.Windows.Forms.Panel placeHolderPanel_;

        /// <summary>
        /// Null until Localize_ runs.
        /// </summary>
        private string stringNone_;
        private readonly ResourceManager resourceManager_;

        private ISettingsManager settingsManager_;
        private IPolicyManager policyManager_;
        private ILicensingInfo licensingInfo_;

        private System.Windows.Forms.Label lblEmailValue;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label lblNameValue;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnExport_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout layoutPanelLicenseDetails_;
        private Caltavex.Protector.Admin.App.UI.License.LicenseStatusGridControl licenseStatusGridControl_;

        /// <summary>
        /// Set only by the update handler and never cleared for the life of the panel.
        /// </summary>
        private bool restartNeeded_;
        #endregion
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.GBL_Form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.groupBoxLicenseInfo_ = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblEmailValue = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.lblNameValue = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.btnUpdate_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.groupBoxLicenseDetails_ = new System.Windows.Forms.GroupBox();
            this.btnExport_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.placeHolderPanel_ = new System.Windows.Forms.Panel();
            this.License_H_PH_ = new System.Windows.Forms.Panel();
            this.layoutPanelLicenseInfo_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.layoutPanelLicenseDetails_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.licenseStatusGridControl_ = new Caltavex.Protector.Admin.App.UI.License.LicenseStatusGridControl();
            ((System.ComponentModel.ISupportInitialize)(this.GBL_Form)).BeginInit();
            this.groupBoxLicenseInfo_.SuspendLayout();
            this.groupBoxLicenseDetails_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.layoutPanelLicenseInfo_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutPanelLicenseDetails_)).BeginInit();
            this.SuspendLayout();
            // 
            // GBL_Form
            // 
            this.GBL_Form.BottomMargin = 10;
            this.GBL_Form.ContainerControl = this;
            this.GBL_Form.HorzFarMargin = 10;
            this.GBL_Form.HorzNearMargin = 10;
            this.GBL_Form.TopMargin = 5;
            this.GBL_Form.ProvideLayoutInformation += new Syncfusion.Windows.Forms.Tools.ProvideLayoutInformationEventHandler(this.GBL_Form_ProvideLayoutInformation);
            // 
            // groupBoxLicenseInfo_
            // 
            this.GBL_Form.SetConstraints(this.groupBoxLicenseInfo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.groupBoxLicenseInfo_.Controls.Add(this.panel2);
            this.groupBoxLicenseInfo_.Controls.Add(this.panel1);
            this.groupBoxLicenseInfo_.Controls.Add(this.lblEmailValue);
            this.groupBoxLicenseInfo_.Controls.Add(this.lblEmail);
            this.groupBoxLicenseInfo_.Controls.Add(this.lblNameValue);
            this.groupBoxLicenseInfo_.Controls.Add(this.lblName);
            this.groupBoxLicenseInfo_.Controls.Add(this.btnUpdate_);
            this.groupBoxLicenseInfo_.Location = new System.Drawing.Point(10, 5);
            this.GBL_Form.SetMinimumSize(this.groupBoxLicenseInfo_, new System.Drawing.Size(547, 125));
            this.groupBoxLicenseInfo_.Name = "_groupBoxLicenseInfo";
            this.GBL_Form.SetPreferredSize(this.groupBoxLicenseInfo_, new System.Drawing.Size(547, 125));
            this.groupBoxLicenseInfo_.Size = new System.Drawing.Size(561, 125);
            this.groupBoxLicenseInfo_.TabIndex = 0;
            this.groupBoxLicenseInfo_.TabStop = false;
            this.groupBoxLicenseInfo_.Text = "_groupBoxLicenseInfo";
            // 
            // panel2
            // 
            this.layoutPanelLicenseInfo_.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 4, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel2.Location = new System.Drawing.Point(15, 57);
            this.layoutPanelLicenseInfo_.SetMinimumSize(this.panel2, new System.Drawing.Size(517, 53));
            this.panel2.Name = "panel2";
            this.layoutPanelLicenseInfo_.SetPreferredSize(this.panel2, new System.Drawing.Size(517, 53));
            this.panel2.Size = new System.Drawing.Size(531, 53);
            this.panel2.TabIndex = 6;
            // 
            // panel1
            // 
            this.layoutPanelLicenseInfo_.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(137, 43);
            this.layoutPanelLicenseInfo_.SetMinimumSize(this.panel1, new System.Drawing.Size(242, 14));
            this.panel1.Name = "panel1";
            this.layoutPanelLicenseInfo_.SetPreferredSize(this.panel1, new System.Drawing.Size(242, 14));
            this.panel1.Size = new System.Drawing.Size(313, 14);
            this.panel1.TabIndex = 5;
            // 
            // lblEmailValue
            // 
            this.lblEmailValue.AutoSize = true;
            this.layoutPanelLicenseInfo_.SetConstraints(this.lblEmailValue, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblEmailValue.Location = new System.Drawing.Point(65, 43);
            this.lblEmailValue.Name = "lblEmailValue";
            this.lblEmailValue.Size = new System.Drawing.Size(69, 13);
            this.lblEmailValue.TabIndex = 4;
            this.lblEmailValue.Text = "lblEmailValue";
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.layoutPanelLicenseInfo_.SetConstraints(this.lblEmail, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.lblEmail.Location = new System.Drawing.Point(15, 43);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(42, 13);
            this.lblEmail.TabIndex = 3;
            this.lblEmail.Text = "lblEmail";
            // 
            // lblNameValue
            // 
            this.lblNameValue.AutoSize = true;
            this.layoutPanelLicenseInfo_.SetConstraints(this.lblNameValue, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.lblNameValue.Location = new System.Drawing.Point(65, 25);
            this.lblNameValue.Name = "lblNameValue";
            this.lblNameValue.Size = new System.Drawing.Size(72, 13);
            this.lblNameValue.TabIndex = 2;
            this.lblNameValue.Text = "lblNameValue";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.layoutPanelLicenseInfo_.SetConstraints(this.lblName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this.lblName.Location = new System.Drawing.Point(15, 25);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(45, 13);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "lblName";
            // 
            // btnUpdate_
            // 
            this.btnUpdate_.AutoSize = true;
            this.layoutPanelLicenseInfo_.SetConstraints(this.btnUpdate_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 2, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomRight, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnUpdate_.HGap = 15;
            this.btnUpdate_.Location = new System.Drawing.Point(450, 34);
            this.btnUpdate_.Name = "_btnUpdate";
            this.layoutPanelLicenseInfo_.SetPreferredSize(this.btnUpdate_, new System.Drawing.Size(96, 23));
            this.btnUpdate_.Size = new System.Drawing.Size(96, 23);
            this.btnUpdate_.TabIndex = 0;
            this.btnUpdate_.Text = "_btnUpdate";
            this.btnUpdate_.UIStyle = Xceed.UI.UIStyle.VisualStudio2010;
            this.btnUpdate_.Click += new System.EventHandler(this.ButtonClicked_UpdateLicense_);
            // 
            // groupBoxLicenseDetails_
            // 
            this.GBL_Form.SetConstraints(this.groupBoxLicenseDetails_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 2), 0, 0, false));
            this.groupBoxLicenseDetails_.Controls.Add(this.licenseStatusGridControl_);
            this.groupBoxLicenseDetails_.Controls.Add(this.btnExport_);
            this.groupBoxLicenseDetails_.Location = new System.Drawing.Point(10, 132);
            this.GBL_Form.SetMinimumSize(this.groupBoxLicenseDetails_, new System.Drawing.Size(547, 300));
            this.groupBoxLicenseDetails_.Name = "_groupBoxLicenseDetails";
            this.GBL_Form.SetPreferredSize(this.groupBoxLicenseDetails_, new System.Drawing.Size(547, 300));
            this.groupBoxLicenseDetails_.Size = new System.Drawing.Size(561, 300);
            this.groupBoxLicenseDetails_.TabIndex = 0;
            this.groupBoxLicenseDetails_.TabStop = false;
            this.groupBoxLicenseDetails_.Text = "_groupBoxLicenseDetails";
            // 
            // btnExport_
            // 
            this.btnExport_.AutoSize = true;
            this.layoutPanelLicenseDetails_.SetConstraints(this.btnExport_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomRight, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnExport_.HGap = 15;
            this.btnExport_.Location = new System.Drawing.Point(454, 262);
            this.btnExport_.Name = "_btnExport";
            this.btnExport_.Size = new System.Drawing.Size(92, 23);
            this.btnExport_.TabIndex = 1;
            this.btnExport_.Text = "_btnExport";
            this.btnExport_.UIStyle = Xceed.UI.UIStyle.VisualStudio2010;
            this.btnExport_.Click += new System.EventHandler(this.btnExport_Click_);
            // 
            // placeHolderPanel_
            // 
            this.GBL_Form.SetConstraints(this.placeHolderPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.placeHolderPanel_.Location = new System.Drawing.Point(10, 434);
            this.GBL_Form.SetMinimumSize(this.placeHolderPanel_, new System.Drawing.Size(24, 24));
            this.placeHolderPanel_.Name = "_placeHolderPanel";
            this.GBL_Form.SetPreferredSize(this.placeHolderPanel_, new System.Drawing.Size(24, 24));
            this.placeHolderPanel_.Size = new System.Drawing.Size(561, 102);
            this.placeHolderPanel_.TabIndex = 2;
            // 
            // License_H_PH_
            // 
            this.License_H_PH_.Location = new System.Drawing.Point(0, 0);
            this.License_H_PH_.Name = "_License_H_PH";
            this.License_H_PH_.Size = new System.Drawing.Size(200, 100);
            this.License_H_PH_.TabIndex = 0;
            // 
            // layoutPanelLicenseInfo_
            // 
            this.layoutPanelLicenseInfo_.BottomMargin = 15;
            this.layoutPanelLicenseInfo_.ContainerControl = this.groupBoxLicenseInfo_;
            this.layoutPanelLicenseInfo_.HorzFarMargin = 15;
            this.layoutPanelLicenseInfo_.HorzNearMargin = 15;
            this.layoutPanelLicenseInfo_.TopMargin = 25;
            // 
            // layoutPanelLicenseDetails_
            // 
            this.layoutPanelLicenseDetails_.BottomMargin = 15;
            this.layoutPanelLicenseDetails_.ContainerControl = this.groupBoxLicenseDetails_;
            this.layoutPanelLicenseDetails_.HorzFarMargin = 15;
            this.layoutPanelLicenseDetails_.HorzNearMargin = 15;
            this.layoutPanelLicenseDetails_.TopMargin = 25;
            // 
            // licenseStatusGridControl_
            // 
            this.layoutPanelLicenseDetails_.SetConstraints(this.licenseStatusGridControl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.licenseStatusGridControl_.Location = new System.Drawing.Point(15, 25);
            this.licenseStatusGridControl_.Name = "_licenseStatusGridControl";
            this.licenseStatusGridControl_.Size = new System.Drawing.Size(531, 232);
            this.licenseStatusGridControl_.TabIndex = 2;
            // 
            // PanelLicensing
            // 
            this.Controls.Add(this.placeHolderPanel_);
            this.Controls.Add(this.groupBoxLicenseInfo_);
            this.Controls.Add(this.groupBoxLicenseDetails_);
            this.Name = "PanelLicensing";
            this.Size = new System.Drawing.Size(581, 546);
            ((System.ComponentModel.ISupportInitialize)(this.GBL_Form)).EndInit();
            this.groupBoxLicenseInfo_.ResumeLayout(false);
            this.groupBoxLicenseInfo_.PerformLayout();
            this.groupBoxLicenseDetails_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.layoutPanelLicenseInfo_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutPanelLicenseDetails_)).EndInit();
            this.ResumeLayout(false);

        }

        private void ButtonClicked_UpdateLicense_(object sender, System.EventArgs e)
        {
            using (UpdateLicenseForm form = new UpdateLicenseForm(ValidateOrInstallLicense_, settingsManager_.MachineFingerPrint,
                Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.UpdateLicense, TracerFactory.GetTracer(typeof(PanelLicensing))))
            {
                // Matches the dialog's background to this panel.
                form.BackColor = BackColor;
                // A cancelled or closed dialog leaves the labels, the grid and the restart flag
                // unchanged.
                if (DialogResult.OK != form.ShowDialog())
                {
                    return;
                }

                ILicensingInfo newLicense = form.NewLicense;
                // Warns about trial passwords when the new license is a trial, before the display
                // is refreshed.
                AdministrationSettings.WarnIfUsingTrialPasswords(resourceManager_, policyManager_, newLicense.IsTrialLicense, TracerFactory.GetTracer(typeof(PanelLicensing)));
                UpdateLicensingInfo_(newLicense);
                licenseStatusGridControl_.RefreshLicenseDetails(newLicense);
                restartNeeded_ = true;
            }
        }

        /// <summary>
        /// Passed to the dialog as its callback; the install flag chooses between only checking the
        /// key and actually installing it, and both return the resulting license info.
        /// </summary>
        ILicensingInfo ValidateOrInstallLicense_(string licenseKey64, string userName, string email, bool install)
        {
            if (!install)
                return settingsManager_.ValidateLicenseKey(licenseKey64, userName, email);
            else
                return settingsManager_.InstallLicenseKey(licenseKey64, userName, email);
        }

        /// <summary>
        /// The info box is sized from its inner layout plus that layout's margins. For example,
        /// with a minimum layout of 400x40, the margins of 15+15 and 25+15 give 430x80. The details
        /// box keeps its current width and a fixed height of 300. Other controls fall back to the
        /// layout's default sizing.
        /// </summary>
        private void GBL_Form_ProvideLayoutInformation(object sender, Syncfusion.Windows.Forms.Tools.ProvideLayoutInformationEventArgs e)
        {
            if (e.Control == groupBoxLicenseInfo_)
            {
                Size contentSize = layoutPanelLicenseInfo_.MinimumLayoutSize();

                contentSize.Width += layoutPanelLicenseInfo_.HorzFarMargin + layoutPanelLicenseInfo_.HorzNearMargin;
                contentSize.Height += layoutPanelLicenseInfo_.TopMargin + layoutPanelLicenseInfo_.BottomMargin;
                e.Size = contentSize;
                e.Handled = true;
            }
            else if(e.Control == groupBoxLicenseDetails_)
            {
                e.Size = new Size(groupBoxLicenseDetails_.Width, 300);
                e.Handled = true;
            }
        }

        private void Init_()
        {
            ControlUtils.ReduceFlickering(this);
            // Clears the designer sizes of the filler panels (242x14 and 517x53) so that they no
            // longer raise MinimumLayoutSize, which the layout event uses to size the info box.
            layoutPanelLicenseInfo_.SetMinimumSize(panel1, new Size());
            layoutPanelLicenseInfo_.SetPreferredSize(panel1, new Size());
            layoutPanelLicenseInfo_.SetMinimumSize(panel2, new Size());
            layoutPanelLicenseInfo_.SetPreferredSize(panel2, new Size());
            Localize_();
        }

        private void btnExport_Click_(object sender, EventArgs e)
        {
            // Exports licensingInfo_, which UpdateLicensingInfo_ keeps current, together with the
            // executing assembly's version and this machine's fingerprint.
            string fingerPrint = settingsManager_.MachineFingerPrint;
            string assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            LicenseUiUtils.ExportLicenseInformation(this.licensingInfo_, assemblyVersion, fingerPrint);
        }
    }
}
