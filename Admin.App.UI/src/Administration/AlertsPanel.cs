/*
 * A policy editor panel that shows whether a security policy uses the global client alert
 * destinations or its own, and lists the destinations tied to the policy. The constructor reads an
 * event action manager from the settings manager and loads the radio buttons and list from it for
 * the current policy id. The Change button opens a destinations dialog whose accepted result is
 * written back to the settings manager. Save moves the policy's client event actions to a new id
 * when the policy was renamed, then stores the use-specific flag and the actions. Edits and
 * outside settings updates raise SetDirty so the host knows the panel changed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using Caltavex.Utils.Trace;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Xceed.Editors;
using Xceed.UI;
using Syncfusion.Windows.Forms;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.App.UI.Controls;

using Caltavex.Utils.Exceptions;
using Caltavex.Common.Events;

using Caltavex.Utils.Resources;


namespace Caltavex.Protector.Admin.App.UI.Administration
{
	/// <summary>
	/// Hosted as a custom policy panel, the host calls Save and ValidateContents and listens to
	/// SetDirty.
	/// </summary>
	public class AlertsPanel : System.Windows.Forms.UserControl, Caltavex.UI.Common.Controls.SecurityPolicy.CustomPanel.ICustomPanel, Caltavex.UI.Common.Controls.SecurityPolicy.IPolicyPanel
	{
		#region Members
		private Caltavex.Utils.Trace.Tracer tracer_ = TracerFactory.GetTracer(typeof(AlertsPanel));
		/// <summary>
		/// Read only when the destinations dialog opens, so hiding the link affects dialogs opened
		/// afterwards, not one already shown.
		/// </summary>
		private bool showAdministrationSettingsLink_ = true;

		public Caltavex.Utils.Trace.Tracer Tracer
		{
			get {return tracer_;}
			set {tracer_ = value;}
		}


		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private Caltavex.UI.Common.Controls.XP.XpRadioButton rb_UseGlobal_;
		private Caltavex.UI.Common.Controls.XP.XpRadioButton rb_SetSpecific_;

		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelSendClientsAlerts_;
		private Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel labelHeader_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel placeHolder_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonChange_;

		private Xceed.Editors.WinTextBox destinationListTxtBox_;
		private Caltavex.UI.Common.Controls.SecurityPolicy.InfoBarControl infoBar_;
        private Panel panel1;

		/// <summary>
		/// Must be opened before any localized text is set, since every string lookup and error box
		/// reads it.
		/// </summary>
		private System.Resources.ResourceManager resourceManager_;
		/// <summary>
		/// Replaced whenever the updater reports a new settings manager, so dialogs and Save use
		/// the latest one.
		/// </summary>
		private ISettingsManager settingsManager_;
		private EventActionManager eventActionManager_;

		private Caltavex.Common.Policy.DlpPolicy protectorPolicy_;
		private Caltavex.Common.Policy.SecurityPolicyFormatter UIPolicyFormatter_;

		private object policyID_;	// support adding new policies. when policy id is null, create a default one instead of null ...

        private Caltavex.Protector.Admin.App.UI.Controls.GoToGlobalPolicyDelegate goToGlobalPolicyDlg_;
        private GoToAdministrationDelegate goToAdministrationDlg_;

		/// <summary>
		/// Replaces the policy without touching policyID_, which lets Save later spot a new id by
		/// comparing the two.
		/// </summary>
		public DlpPolicy DlpPolicy
		{
			set
			{
				
				protectorPolicy_ = value;
				// The formatter is rebuilt from the policy's body, with defaultPolicyBody_ passed
				// as its second argument.
				UIPolicyFormatter_ = new SecurityPolicyFormatter(protectorPolicy_.GetBody("$$$protector").ToString(), defaultPolicyBody_);
			}
		}
		private SecurityPolicyFormatter defaultPolicyBody_;
        private ISettingsManagerUpdater settingsManagerUpdater_;

        public LinkLabelLinkClickedEventHandler GoToGlobalPolicySettings;
        /// <summary>
        /// Forwards info bar link clicks to the delegate given in the constructor; a click before
        /// that delegate is set, or when it is null, does nothing.
        /// </summary>
        private void GoToGlobalPolicySettings_(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (goToGlobalPolicyDlg_ != null)
                goToGlobalPolicyDlg_(sender, e);
        }

        public Caltavex.Protector.Admin.App.UI.Controls.OpenAdministrationRequestedEventHandler OnOpenAdministrationRequested;

        /// <summary>
        /// Handles the destinations dialog's request to open administration settings; the cast
        /// assumes the sender is that dialog.
        /// </summary>
        private void OnOpenAdministrationRequested_(object sender, Caltavex.Protector.Admin.App.UI.Controls.OpenAdministrationRequestedEventArgs e)
        {
            if (goToAdministrationDlg_ != null)
                goToAdministrationDlg_(sender, e);

            // if we got an updated settings manager from this action, update the destinations form.
            if (DialogResult.OK == e.Result)
            {
                AlertDestinationsForm alertDestinationsForm = sender as AlertDestinationsForm;
                alertDestinationsForm.RefreshSettingsManager(settingsManager_);
            }
        }

        private string DEFAULT_POLICY_ID = "__NEW_POLICY_ID__";


        public delegate void GoToAdministrationDelegate(object sender, OpenAdministrationRequestedEventArgs e);


        #endregion
		/// <summary>
		/// Call order matters: license keys before InitializeComponent creates the Xceed controls,
		/// the resource manager before any localized text, and the event action manager before
		/// LoadFromPolicy_. If the event action manager cannot be read, the constructor returns
		/// early, leaving the policy, delegates and updater subscription unset, and Save then does
		/// nothing.
		/// </summary>
		public AlertsPanel(ISettingsManager settingsManager,
                            DlpPolicy protectorPolicy,
                            Caltavex.Protector.Admin.App.UI.Controls.GoToGlobalPolicyDelegate goToGlobalPolicyDlg,
		                    GoToAdministrationDelegate goToAdministrationDlg,
                            Caltavex.Common.Policy.SecurityPolicyFormatter defaultPolicyBody,
		                    ISettingsManagerUpdater settingsManagerUpdater)
		{
            if (defaultPolicyBody == null)
            {
                throw new ArgumentNullException("defaultPolicyBody");
            }
            defaultPolicyBody_ = defaultPolicyBody;
			SetGridLicenseKey_();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            //
            // Set the Resource Manager
            //
            SetResourceManager_();
			
            //
            // Update the text to use the values from the resource Manager
            //
            SetLocalizedTextInLabels_();
			
			// Set info bar
            SetInfoBar_();

            // 
            // Event Action Manager 
            //
            settingsManager_ = settingsManager;
            if (!SetEventActionManager_())
            {
				// We already notified the user about the error in SetEventActionManager_()
                return;			
            }

			//Protector Policy
			protectorPolicy_ = protectorPolicy;
			policyID_ = protectorPolicy_.Id;
			if (policyID_ == null)
			{
				policyID_ = DEFAULT_POLICY_ID;
			}
			LoadFromPolicy_();

			this.BackColor = Color.White;

	        goToGlobalPolicyDlg_ = goToGlobalPolicyDlg;
            goToAdministrationDlg_ = goToAdministrationDlg;

			// Subscribed only after LoadFromPolicy_ has set the radio buttons, so the initial load
			// does not raise SetDirty.
			rb_UseGlobal_.CheckedChanged += new EventHandler(Alerts_Definitions_CheckedChanged_);

			settingsManagerUpdater_ = settingsManagerUpdater;
			// This subscription is removed in Dispose.
			settingsManagerUpdater_.SettingsManagerChanged += new SettingsManagerChangedHandler(settingsManagerUpdater_SettingsManagerChanged);   
		}

        /// <summary>
        /// The settings manager is replaced even when reading its event action manager fails; in
        /// that case the old manager and list stay and only a warning is traced. SetDirty is raised
        /// either way.
        /// </summary>
        private void settingsManagerUpdater_SettingsManagerChanged(object sender, ISettingsManager settingsManager)
		{
			tracer_.Info("Updating settings manager.");
            settingsManager_ = settingsManager;
			try
			{
				eventActionManager_ = settingsManager_.EventActionManager;
                UpdateDestinationsListInUIThread_();
				tracer_.Info("Successfully updated settings manager.");
			}
			catch (SOperationAbortedException ex)
			{
				tracer_.Warning(ex, "An error occured while reading the event action manager.");
			}
			SetDirty_();
		}

        /// <summary>
        /// The updater may call in from another thread, so the list is refreshed through Invoke
        /// when the handle belongs to a different thread.
        /// </summary>
        private void UpdateDestinationsListInUIThread_()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateDestinationsList_));
                return;
            }
            UpdateDestinationsList_();
        }

		/// <summary>
		/// Stores the panel's state under the current policy id. A SOperationAbortedException is
		/// shown to the user and swallowed, while any other exception is traced and rethrown to the
		/// caller.
		/// </summary>
		public void Save()
		{
			// Nothing was loaded when the event action manager could not be read at construction.
			if (eventActionManager_ == null)
			{
				return;
			}
            // For example, if policyID_ is "A" and the policy now has id "B", every client event
            // action of "A" is added under "B" in one pass and removed from "A" in a second, and
            // then "B" becomes the panel's id.
            if (!policyID_.Equals(protectorPolicy_.Id))
			{				
				// policy was renamed (case of Save As...)
				// move the client event actions from the old policy id to the new one.
                foreach (EventAction eventAction in eventActionManager_.EventActions)
                {
                    if (eventActionManager_.IsClientEventAction(eventAction, policyID_))
                    {
                        eventActionManager_.AddClientEventAction(eventAction, protectorPolicy_.Id);
                    }
                }

                foreach (EventAction eventAction in eventActionManager_.EventActions)
                {
                    if (eventActionManager_.IsClientEventAction(eventAction, policyID_))
                    {
                        eventActionManager_.RemoveClientEventAction(eventAction, policyID_);
                    }
                }

                policyID_ = protectorPolicy_.Id;
            }
            try
			{
				// The specific-definitions flag is set on the manager before the manager is
				// written, so both are stored together.
				eventActionManager_.SetUsageOfClientSpecificEventActions(policyID_, rb_SetSpecific_.Checked);
                settingsManager_.SetClientEventActions(eventActionManager_, policyID_);
			}
            catch (SOperationAbortedException operationAbortedException)
			{
				ShowErrorMessageBox_(operationAbortedException);
			}
            catch (Exception ex)
			{
				tracer_.Warning(ex, "An error occured while storing the client event actions.");
				throw;
			}
		}

		/// <summary>
		/// No field on this panel can be invalid, so validation always passes.
		/// </summary>
		public bool ValidateContents()
		{
			return true;
		}

        /// <summary>
        /// Takes effect at once on the info bar, unlike HideAdministrationSettingsLink.
        /// </summary>
        public void HideGlobalPolicySettingsLink()
        {
            infoBar_.HideLinkLabel();
        }

        public void HideAdministrationSettingsLink()
        {
            showAdministrationSettingsLink_ = false;
        }

        #region Overriden Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if (settingsManagerUpdater_ != null)
				{
					// Delegate removal matches by target and method, so a new delegate instance
					// removes the handler added in the constructor and the updater no longer calls
					// into this panel.
					settingsManagerUpdater_.SettingsManagerChanged -= new SettingsManagerChangedHandler(settingsManagerUpdater_SettingsManagerChanged);   
				}
			}
			base.Dispose( disposing );
		}

		#endregion
		#region methods

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.rb_UseGlobal_ = new Caltavex.UI.Common.Controls.XP.XpRadioButton();
            this.rb_SetSpecific_ = new Caltavex.UI.Common.Controls.XP.XpRadioButton();
            this.labelSendClientsAlerts_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.placeHolder_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.labelHeader_ = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
            this.buttonChange_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.destinationListTxtBox_ = new Xceed.Editors.WinTextBox();
            this.infoBar_ = new Caltavex.UI.Common.Controls.SecurityPolicy.InfoBarControl();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.destinationListTxtBox_)).BeginInit();
            this.SuspendLayout();
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this;
            this.gridBagLayout1.HorzNearMargin = 6;
            // 
            // rb_UseGlobal_
            // 
            this.gridBagLayout1.SetConstraints(this.rb_UseGlobal_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 5), 0, 0, false));
            this.rb_UseGlobal_.Location = new System.Drawing.Point(11, 105);
            this.gridBagLayout1.SetMinimumSize(this.rb_UseGlobal_, new System.Drawing.Size(219, 16));
            this.rb_UseGlobal_.Name = "_rb_UseGlobal";
            this.gridBagLayout1.SetPreferredSize(this.rb_UseGlobal_, new System.Drawing.Size(219, 16));
            this.rb_UseGlobal_.Size = new System.Drawing.Size(725, 16);
            this.rb_UseGlobal_.TabIndex = 0;
            this.rb_UseGlobal_.Text = "Use global definitions";
            // 
            // rb_SetSpecific_
            // 
            this.gridBagLayout1.SetConstraints(this.rb_SetSpecific_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.rb_SetSpecific_.Location = new System.Drawing.Point(11, 126);
            this.gridBagLayout1.SetMinimumSize(this.rb_SetSpecific_, new System.Drawing.Size(235, 16));
            this.rb_SetSpecific_.Name = "_rb_SetSpecific";
            this.gridBagLayout1.SetPreferredSize(this.rb_SetSpecific_, new System.Drawing.Size(235, 16));
            this.rb_SetSpecific_.Size = new System.Drawing.Size(725, 16);
            this.rb_SetSpecific_.TabIndex = 1;
            this.rb_SetSpecific_.Text = "Set specific definitions";
            // 
            // labelSendClientsAlerts_
            // 
            this.labelSendClientsAlerts_.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.labelSendClientsAlerts_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 3, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 15, 0, 15), 0, 0, false));
            this.labelSendClientsAlerts_.Location = new System.Drawing.Point(26, 157);
            this.gridBagLayout1.SetMinimumSize(this.labelSendClientsAlerts_, new System.Drawing.Size(279, 17));
            this.labelSendClientsAlerts_.Name = "_labelSendClientsAlerts";
            this.gridBagLayout1.SetPreferredSize(this.labelSendClientsAlerts_, new System.Drawing.Size(279, 17));
            this.labelSendClientsAlerts_.Size = new System.Drawing.Size(279, 17);
            this.labelSendClientsAlerts_.TabIndex = 39;
            this.labelSendClientsAlerts_.Text = "Send clients alerts to the following destinations:";
            // 
            // placeHolder_
            // 
            this.gridBagLayout1.SetConstraints(this.placeHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 3, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.placeHolder_.Location = new System.Drawing.Point(6, 261);
            this.gridBagLayout1.SetMinimumSize(this.placeHolder_, new System.Drawing.Size(730, 203));
            this.placeHolder_.MinimumSize = new System.Drawing.Size(730, 203);
            this.placeHolder_.Name = "_placeHolder";
            this.placeHolder_.PreferredSize = new System.Drawing.Size(730, 203);
            this.gridBagLayout1.SetPreferredSize(this.placeHolder_, new System.Drawing.Size(730, 203));
            this.placeHolder_.Size = new System.Drawing.Size(730, 203);
            this.placeHolder_.TabIndex = 40;
            // 
            // labelHeader_
            // 
            this.labelHeader_.AutoSize = false;
            this.labelHeader_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this.labelHeader_.Caption = "Alerts Definitions";
            this.gridBagLayout1.SetConstraints(this.labelHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(-6, 0, 0, 5), 0, 0, false));
            this.labelHeader_.ForeColor = System.Drawing.Color.White;
            this.labelHeader_.IsMostLeftLabel = true;
            this.labelHeader_.Location = new System.Drawing.Point(0, 80);
            this.gridBagLayout1.SetMinimumSize(this.labelHeader_, new System.Drawing.Size(736, 20));
            this.labelHeader_.Name = "_labelHeader";
            this.labelHeader_.NorthLineVisible = false;
            this.gridBagLayout1.SetPreferredSize(this.labelHeader_, new System.Drawing.Size(736, 20));
            this.labelHeader_.Size = new System.Drawing.Size(736, 20);
            this.labelHeader_.SouthLineVisible = true;
            this.labelHeader_.TabIndex = 41;
            this.labelHeader_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // buttonChange_
            // 
            this.buttonChange_.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.buttonChange_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.buttonChange_.HGap = 15;
            this.buttonChange_.Location = new System.Drawing.Point(479, 238);
            this.buttonChange_.Name = "_buttonChange";
            this.buttonChange_.Size = new System.Drawing.Size(92, 23);
            this.buttonChange_.TabIndex = 2;
            this.buttonChange_.Text = "_buttonChange";
            this.buttonChange_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.buttonChange_.Click += new System.EventHandler(this.ChangeButtonClicked_);
            // 
            // destinationListTxtBox_
            // 
            this.gridBagLayout1.SetConstraints(this.destinationListTxtBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(25, 0, 0, 0), 0, 0, false));
            this.destinationListTxtBox_.Controls.Add(((Xceed.Editors.WinTextBoxBase)(this.destinationListTxtBox_)).TextBoxArea);
            this.destinationListTxtBox_.DropDownButton = null;
            this.destinationListTxtBox_.Location = new System.Drawing.Point(31, 189);
            this.destinationListTxtBox_.Name = "_destinationListTxtBox";
            this.destinationListTxtBox_.Size = new System.Drawing.Size(438, 72);
            this.destinationListTxtBox_.TabIndex = 43;
            ((Xceed.Editors.WinTextBoxBase)(this.destinationListTxtBox_)).TextBoxArea.Multiline = true;
            ((Xceed.Editors.WinTextBoxBase)(this.destinationListTxtBox_)).TextBoxArea.Name = "";
            ((Xceed.Editors.WinTextBoxBase)(this.destinationListTxtBox_)).TextBoxArea.ReadOnly = true;
            ((Xceed.Editors.WinTextBoxBase)(this.destinationListTxtBox_)).TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            ((Xceed.Editors.WinTextBoxBase)(this.destinationListTxtBox_)).TextBoxArea.TabIndex = 0;
            this.destinationListTxtBox_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // infoBar_
            // 
            this.infoBar_.BackColor = System.Drawing.Color.White;
            this.infoBar_.BorderColor = System.Drawing.Color.White;
            this.gridBagLayout1.SetConstraints(this.infoBar_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(-6, 0, 0, 0), 0, 0, false));
            this.infoBar_.LinkClickedEventHandler = null;
            this.infoBar_.LinkText = "";
            this.infoBar_.Location = new System.Drawing.Point(0, 0);
            this.gridBagLayout1.SetMinimumSize(this.infoBar_, new System.Drawing.Size(608, 80));
            this.infoBar_.Name = "_infoBar";
            this.gridBagLayout1.SetPreferredSize(this.infoBar_, new System.Drawing.Size(608, 80));
            this.infoBar_.RestrictedPortsText = "";
            this.infoBar_.Size = new System.Drawing.Size(736, 80);
            this.infoBar_.TabIndex = 44;
            this.infoBar_.TitleText = "";
            // 
            // panel1
            // 
            this.gridBagLayout1.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 5, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.BottomRight, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(567, 245);
            this.gridBagLayout1.SetMinimumSize(this.panel1, new System.Drawing.Size(84, 16));
            this.panel1.Name = "panel1";
            this.gridBagLayout1.SetPreferredSize(this.panel1, new System.Drawing.Size(84, 16));
            this.panel1.Size = new System.Drawing.Size(169, 16);
            this.panel1.TabIndex = 45;
            // 
            // AlertsPanel
            // 
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.infoBar_);
            this.Controls.Add(this.destinationListTxtBox_);
            this.Controls.Add(this.buttonChange_);
            this.Controls.Add(this.labelHeader_);
            this.Controls.Add(this.placeHolder_);
            this.Controls.Add(this.labelSendClientsAlerts_);
            this.Controls.Add(this.rb_SetSpecific_);
            this.Controls.Add(this.rb_UseGlobal_);
            this.Name = "AlertsPanel";
            this.Size = new System.Drawing.Size(736, 464);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.destinationListTxtBox_)).EndInit();
            this.ResumeLayout(false);

		}

		/// <summary>
		/// Both the text and the title are chosen from the resources by the exception.
		/// </summary>
		private void ShowErrorMessageBox_(SOperationAbortedException ex)
		{
			string errorText = LocalizationUtils.GetErrorText(resourceManager_, ex);
			string errorTitle = LocalizationUtils.GetErrorTitle(resourceManager_, ex);
			MessageBox.Show(errorText, errorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}


		private void SetLocalizedTextInLabels_()
		{
            labelHeader_.Caption = LocalizationUtils.GetString(resourceManager_, "AlertDefinitions");
			
			//
			// Set the text from the resource manager
			//
			rb_UseGlobal_.Text = LocalizationUtils.GetString(resourceManager_, "UseGlobalDefinitions");
			rb_SetSpecific_.Text = LocalizationUtils.GetString(resourceManager_, "SetPolicySpecificDefinitions");
			labelSendClientsAlerts_.Text = LocalizationUtils.GetString(resourceManager_, "SendClientsAlerts");
			buttonChange_.Text = LocalizationUtils.GetString(resourceManager_, "Change");
		}

        /// <summary>
        /// Returns false after showing the error, so the constructor can stop before loading the
        /// policy.
        /// </summary>
        private bool SetEventActionManager_()
		{
			bool isOK = true;
            try
			{
				eventActionManager_ = settingsManager_.EventActionManager;
			}
            catch (SOperationAbortedException operationAbortedException)
			{
				ShowErrorMessageBox_(operationAbortedException);
				isOK = false;
			}
			return isOK;
		}

		/// <summary>
		/// The link handler is attached here, before the delegate it forwards to is assigned later
		/// in the constructor.
		/// </summary>
		private void SetInfoBar_()
		{			
			infoBar_.PanelType = Caltavex.UI.Common.Controls.SecurityPolicy.InfoBarControl.PanelTypes.None;
			infoBar_.TitleText = LocalizationUtils.GetString(resourceManager_, "DefinitionsApplyPorts_AlertsPanel");
			infoBar_.LinkText = LocalizationUtils.GetString(resourceManager_, "GoToGlobalPolicySettings");
            infoBar_.LinkClickedEventHandler += new LinkLabelLinkClickedEventHandler(GoToGlobalPolicySettings_);
		}

		private void SetResourceManager_()
		{
			// The resources are looked up by the running assembly's name with ".Strings" appended.
			resourceManager_ = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name+".Strings");			
		}


		/// <summary>
		/// Requires a non-null eventActionManager_ and policyID_; exactly one radio button ends up
		/// checked.
		/// </summary>
		private void LoadFromPolicy_()
		{
            bool usageOfClientSpecificEventActions = eventActionManager_.GetUsageOfClientSpecificEventActions(policyID_);
			rb_SetSpecific_.Checked = usageOfClientSpecificEventActions;
			rb_UseGlobal_.Checked = ! usageOfClientSpecificEventActions;

			EnableDisableAlertsControls_(usageOfClientSpecificEventActions);


			UpdateDestinationsList_();
		}


		/// <summary>
		/// The destination controls are usable only when the policy has its own definitions.
		/// </summary>
		private void EnableDisableAlertsControls_(bool isEnable)
		{
			destinationListTxtBox_.Enabled = isEnable;
			buttonChange_.Enabled = isEnable;
			labelSendClientsAlerts_.Enabled = isEnable;
		}

		private void Alerts_Definitions_CheckedChanged_(object sender, EventArgs e)
		{
			EnableDisableAlertsControls_(rb_SetSpecific_.Checked);
			SetDirty_();
		}

		/// <summary>
		/// The dialog works on the panel's current managers and policy id. On OK, its event action
		/// manager is written to the settings manager and adopted by the panel, then the list is
		/// rebuilt and a warning is shown if it is empty. SetDirty is raised whether or not the
		/// dialog was accepted.
		/// </summary>
		private void ChangeButtonClicked_(object sender, EventArgs e)
		{
			using (AlertDestinationsForm alertDestinationsForm = new AlertDestinationsForm(settingsManager_, eventActionManager_, policyID_))
			{
				alertDestinationsForm.OnOpenAdministrationRequested += new Caltavex.Protector.Admin.App.UI.Controls.OpenAdministrationRequestedEventHandler(OnOpenAdministrationRequested_);
				
				if (!showAdministrationSettingsLink_)
				{
					alertDestinationsForm.HideLinkText();
				}
				alertDestinationsForm.BackColor = ControlUtils.CommonBackgroundColor;
				if (DialogResult.OK == ControlUtils.ShowDialog(alertDestinationsForm, this))
				{
					settingsManager_.SetClientEventActions(alertDestinationsForm.EventActionManager, policyID_);
					eventActionManager_ = alertDestinationsForm.EventActionManager;
					UpdateDestinationsList_();
					ShowWarningIfNoAlertsExist_();
				}
				SetDirty_();
			}
		}

		/// <summary>
		/// Depends on UpdateDestinationsList_ leaving the text empty when no client event action
		/// belongs to this policy.
		/// </summary>
		private void ShowWarningIfNoAlertsExist_()
		{
			if (destinationListTxtBox_.TextBoxArea.Text.Equals(string.Empty))
			{
				string warningText = LocalizationUtils.GetString(resourceManager_, "ChangeAlertDestination_Text");
				string warningTitle = LocalizationUtils.GetString(resourceManager_, "ChangeAlertDestination_Caption");
				MessageBoxUtils.ShowWarning(warningText, warningTitle);
			}
		}

		/// <summary>
		/// Rebuilds the read-only list, one line per client event action of this policy, such as
		/// "Ops (Email)" followed by a newline. If reading fails midway, the lines already added
		/// stay and an error box is shown.
		/// </summary>
		private void UpdateDestinationsList_()
		{
			// Cleared first so that entries from an earlier manager or policy do not remain.
			destinationListTxtBox_.TextBoxArea.Text = String.Empty;	

			try
			{
				foreach (EventAction eventAction in eventActionManager_.EventActions)
				{
                    if (eventActionManager_.IsClientEventAction(eventAction, policyID_))
					{
						destinationListTxtBox_.TextBoxArea.Text += String.Format("{0} ({1}){2}",
									eventAction.Name, AlertDestinationUtils.GetLocalizedEventActionType(resourceManager_, eventAction.Type),
									Environment.NewLine);
					}
				}
			}
			catch (SOperationAbortedException operationAbortedException)
			{
				ShowErrorMessageBox_(operationAbortedException);
			}
		}

		/// <summary>
		/// Sets the license keys for the grid controls
		/// </summary>
		private void SetGridLicenseKey_()
		{
			ControlUtils.SetXceedLicenseKeys();
		}

        #endregion methods

        #region events

        /// <summary>
        /// Raised with a null sender and null arguments.
        /// </summary>
        public event Caltavex.UI.Common.Controls.SecurityPolicy.CustomPanel.SetDirtyEventHandler SetDirty;
        private void SetDirty_()
        {
            if (SetDirty != null)
                SetDirty(null, null);
        }

        #endregion events
	}
}
