/*
 * Settings tab of a policy editor that shows seven hard-disk encryption settings, each wrapped in
 * a container that lets a specific policy either inherit the global value or override it.
 * Initialize fills in localized texts and shows each setting's global value as a description.
 * LoadSettingsPolicyCore then pulls the effective values into the controls. OnLoad decides which
 * containers show radio buttons or stay visible, based on whether a specific policy is being
 * edited, and only then wires value and state events. Each handler writes the changed setting back
 * into the global or specific policy body and raises OnSettingsChanged_.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
	/// <summary>
	/// resourceManager_, both policy bodies, SpecificPolicyAvailable_, DefaultIndentation_,
	/// GetSetting_, SetSetting_ and OnSettingsChanged_ are inherited, since this class does not
	/// declare them.
	/// </summary>
	public class HardDiskEncryptionTab : BaseClientSettingsTab
	{
		#region Strings enum
		/// <summary>
		/// Resource keys passed to LocalizationUtils.GetString. Each boolean setting has a True,
		/// False, Note and Title entry; only local users check-in also has a NoteLink entry.
		/// </summary>
		enum Strings
		{
			TabTitle,
			TechnicianModeTitle,

			WindowsPasswordStoreTitle,
			WindowsPasswordStoreTrue,
			WindowsPasswordStoreFalse,
			WindowsPasswordStoreNote,

			WindowsPageFileTitle,
			WindowsPageFileTrue,
			WindowsPageFileFalse,
			WindowsPageFileNote,

			HibernationTitle,
			HibernationTrue,
			HibernationFalse,
			HibernationNote,

			SupportLocalUsersCheckinTrue,
			SupportLocalUsersCheckinFalse,
			SupportLocalUsersCheckinNote,
			SupportLocalUsersCheckinNoteLink,
			SupportLocalUsersCheckinTitle,

			EnablePKITrue,
            EnablePKIFalse,
            EnablePKINote,
			EnablePKITitle,

            EnhancedAuthProtectionTrue,
            EnhancedAuthProtectionFalse,
            EnhancedAuthProtectionNote,
            EnhancedAuthProtectionTitle,
        }
		#endregion

		/// <summary>
		/// Created in InitializeComponent and passed to the GridBagLayout constructor, so disposing
		/// it in Dispose also covers the layout.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Contents Panel
		/// <summary>
		/// Fills the whole tab. contentsPanelLayout_ stacks one container per grid-bag row:
		/// technicians 0, password store 1, page file 2, enhanced authentication 3, hibernation 4,
		/// local users check-in 5, PKI 6.
		/// </summary>
		private LayoutPanel contentsPanel_;

		// Contents Panel Layout Member
		private GridBagLayout contentsPanelLayout_;

		// Contents Panel Contents
		private EditTechniciansControl technicianModeSettingsControl_;
		/// <summary>
		/// Zero-sized panel at row 18 with vertical weight 1, while every other row has weight 0.
		/// It soaks up spare height so the setting rows stay packed at the top.
		/// </summary>
		private LayoutPanel pushupPanel_;
		/// <summary>
		/// Each boolean editor is the single child control of the matching container declared
		/// below.
		/// </summary>
		private EncryptorBooleanSettingsControl windowsPasswordStore_;
		private EncryptorBooleanSettingsControl windowsPageFile_;
		private EncryptorBooleanSettingsControl hibernation_;
		private EncryptorBooleanSettingsControl supportLocalUsersCheckIn_;
		private EncryptorBooleanSettingsControl enablePKIControl_;
        private EncryptorBooleanSettingsControl enhancedAuthProtection_;
        #endregion

        /// <summary>
        /// Containers add Global/Specific radio buttons around an editor. Their State is passed to
        /// SetSetting_ together with the editor value, and the technician handler checks it
        /// directly.
        /// </summary>
        private GlobalSpecificSettingsControl windowsPageFileContainer_;

		private GlobalSpecificSettingsControl windowsPasswordStoreContainer_;

		private GlobalSpecificSettingsControl technicianModeContainer_;

		private GlobalSpecificSettingsControl enablePKIControlContainer_;

		private GlobalSpecificSettingsControl supportLocalUsersCheckInContainer_;

		private GlobalSpecificSettingsControl hibernationContainer_;

        private GlobalSpecificSettingsControl enhancedAuthProtectionContainer_;

		public HardDiskEncryptionTab()
		{
			InitializeComponent();
			// The minimum size of the stacked rows becomes the scroll area, so the tab scrolls
			// when it is shorter than its content. OnResize and OnFontChanged recompute it the
			// same way.
			AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);
		}

		#region IWorldTab Members

		public override void Initialize()
		{
			// Runs before the base class has set resourceManager_ and the policy bodies used
			// below.
			base.Initialize();

			tabName_			= LocalizationUtils.GetString(resourceManager_, Strings.TabTitle);
			// These two labels are reused for the radio buttons of every container.
			string globalText	= LocalizationUtils.GetString(resourceManager_, "SettingPolicyEditorForm_GlobalSettingsLabel");
			string specificText	= LocalizationUtils.GetString(resourceManager_, "SettingPolicyEditorForm_SpecificSettingsLabel");

			LocalizePasswordStore_(globalText, specificText);
			LocalizeWindowsPageFile_(globalText, specificText);
			LocalizeHibernation_(globalText, specificText);
			LocalizePKIControl_(globalText, specificText);
			LocalizeLocalUserCheckIn_(globalText, specificText);
            LocalizeEnhancedAuthProtection_(globalText, specificText);

			// The technicians container gets an empty global description, unlike the boolean
			// settings. Its control localizes its own texts from the resource manager.
			technicianModeContainer_.Title				= LocalizationUtils.GetString(resourceManager_, Strings.TechnicianModeTitle);
            technicianModeContainer_.GlobalDescription	= string.Empty;
			technicianModeContainer_.GlobalRadioButtonText	= globalText;
			technicianModeContainer_.SpecificRadioButtonText	= specificText;
			technicianModeSettingsControl_.Localize(resourceManager_);

            // Only this editor is given a help topic, matching the designer setting ShowLink true
            // for this editor alone.
            supportLocalUsersCheckIn_.HelpTopic = HelpTopics.PolicyWorld.SettingsPolicy.LocalUsersCheckInSupport;
		}

        /// <summary>
        /// Every LocalizeX_ method follows the same steps: fetch title, true, false and note texts;
        /// set the container title; hand the texts to the editor; then describe the current global
        /// value. An empty noteLink is passed where a setting has no link text.
        /// </summary>
        private void LocalizeEnhancedAuthProtection_(string globalSettingsText, string specificSettingsText)
        {
            // Title
            string enhancedAuthProtectionSettingTitle = LocalizationUtils.GetString(resourceManager_, Strings.EnhancedAuthProtectionTitle);

            // Body
            string titleText		= enhancedAuthProtectionSettingTitle;
            string trueText			= LocalizationUtils.GetString(resourceManager_, Strings.EnhancedAuthProtectionTrue);
            string falseText		= LocalizationUtils.GetString(resourceManager_, Strings.EnhancedAuthProtectionFalse);
            string note				= LocalizationUtils.GetString(resourceManager_, Strings.EnhancedAuthProtectionNote);
            string noteLink			= string.Empty;

            // Activate control initialization
            enhancedAuthProtectionContainer_.Title			= enhancedAuthProtectionSettingTitle;
            enhancedAuthProtection_.Font					= LocalizationUtils.NormalFont;
            // The editor's own current Value is passed back in, so re-initializing the texts keeps
            // the selection it already shows.
            enhancedAuthProtection_.Init(enhancedAuthProtection_.Value, trueText, falseText, note, noteLink, titleText);

            // Convert.ToBoolean returns false for a missing (null) entry. A string other than
            // "True" or "False" (any case) throws FormatException, and this propagates out of
            // Initialize.
            bool globalValue									= Convert.ToBoolean(globalSettingsPolicyBody_[SettingsPolicyProperties.HDEncryption.EnhancedAuthenticationProtection.ToString()]);
            // The description shows what inheriting would give. It is always read from the global
            // body, even while a specific policy is edited.
            enhancedAuthProtectionContainer_.GlobalDescription	= enhancedAuthProtection_.GetLocalizedGlobalDescription(globalValue);
            enhancedAuthProtectionContainer_.GlobalRadioButtonText	= globalSettingsText;
			enhancedAuthProtectionContainer_.SpecificRadioButtonText= specificSettingsText;

        }

		private void LocalizeLocalUserCheckIn_(string globalSettingsText, string specificSettingsText)
		{
			// Title
			string supportLocalUsersCheckInSettingTitle	=
				LocalizationUtils.GetString(resourceManager_, Strings.SupportLocalUsersCheckinTitle);

			// Body
			string titleText		= supportLocalUsersCheckInSettingTitle;
			string trueText			= LocalizationUtils.GetString(resourceManager_, Strings.SupportLocalUsersCheckinTrue);
			string falseText		= LocalizationUtils.GetString(resourceManager_, Strings.SupportLocalUsersCheckinFalse);
			string note				= LocalizationUtils.GetString(resourceManager_, Strings.SupportLocalUsersCheckinNote);
			// This is the only setting that fetches a link text; its editor is also the only one
			// with ShowLink set.
			string noteLink			= LocalizationUtils.GetString(resourceManager_, Strings.SupportLocalUsersCheckinNoteLink);

			// Activate control initialization
			supportLocalUsersCheckInContainer_.Title	= supportLocalUsersCheckInSettingTitle;
			supportLocalUsersCheckIn_.Font				= LocalizationUtils.NormalFont;
			supportLocalUsersCheckIn_.Init(supportLocalUsersCheckIn_.Value, trueText, falseText, note, noteLink, titleText);

			// The stored LockNewUsers value is passed as it is, without the negation applied to
			// the editor's Value in LoadSettingsPolicyCore.
			bool globalValue													= Convert.ToBoolean(globalSettingsPolicyBody_[SettingsPolicyProperties.HDEncryption.LockNewUsers.ToString()]);
			supportLocalUsersCheckInContainer_.GlobalDescription				= supportLocalUsersCheckIn_.GetLocalizedGlobalDescription(globalValue);
			supportLocalUsersCheckInContainer_.GlobalRadioButtonText			= globalSettingsText;
			supportLocalUsersCheckInContainer_.SpecificRadioButtonText			= specificSettingsText;
		}

		private void LocalizePKIControl_(string globalSettingsText, string specificSettingsText)
		{
			// Title
			string enablePKISettingTitle	=
				LocalizationUtils.GetString(resourceManager_, Strings.EnablePKITitle);

			// Body
			string titleText	= enablePKISettingTitle;
			string trueText		= LocalizationUtils.GetString(resourceManager_, Strings.EnablePKITrue);
			string falseText	= LocalizationUtils.GetString(resourceManager_, Strings.EnablePKIFalse);
			string note			= LocalizationUtils.GetString(resourceManager_, Strings.EnablePKINote);
			string noteLink		= string.Empty;

			// Activate control initialization
			enablePKIControlContainer_.Title			= enablePKISettingTitle;
			enablePKIControl_.Font                      = LocalizationUtils.NormalFont;
			enablePKIControl_.Init(enablePKIControl_.Value, trueText, falseText, note, noteLink, titleText);

            // The PKI editor is bound to the EnableUserLogging key, both here and in its load and
            // change handlers.
            bool globalValue                                = Convert.ToBoolean(globalSettingsPolicyBody_[SettingsPolicyProperties.HDEncryption.EnableUserLogging.ToString()]);
            enablePKIControlContainer_.GlobalDescription	= enablePKIControl_.GetLocalizedGlobalDescription(globalValue);
			enablePKIControlContainer_.GlobalRadioButtonText	= globalSettingsText;
			enablePKIControlContainer_.SpecificRadioButtonText	= specificSettingsText;
		}

		private void LocalizeHibernation_(string globalSettingsText, string specificSettingsText)
		{
			// Title
			string hibernationSettingTitle	=
				LocalizationUtils.GetString(resourceManager_, Strings.HibernationTitle);

			// Body
			string titleText	= hibernationSettingTitle;
			string trueText		= LocalizationUtils.GetString(resourceManager_, Strings.HibernationTrue);
			string falseText	= LocalizationUtils.GetString(resourceManager_, Strings.HibernationFalse);
			string note			= LocalizationUtils.GetString(resourceManager_, Strings.HibernationNote);
			string noteLink		= string.Empty;

			// Activate control initialization
			hibernationContainer_.Title		= hibernationSettingTitle;
			hibernation_.Font				= LocalizationUtils.NormalFont;
			hibernation_.Init(hibernation_.Value, trueText, falseText, note, noteLink, titleText);

			bool globalValue								= Convert.ToBoolean(globalSettingsPolicyBody_[SettingsPolicyProperties.HDEncryption.LockHibernation.ToString()]);
			hibernationContainer_.GlobalDescription			= hibernation_.GetLocalizedGlobalDescription(globalValue);
			hibernationContainer_.GlobalRadioButtonText		= globalSettingsText;
			hibernationContainer_.SpecificRadioButtonText	= specificSettingsText;
		}

		private void LocalizeWindowsPageFile_(string globalSettingsText, string specificSettingsText)
		{
			// Title
			string windowsPageFileSettingTitle	=
				LocalizationUtils.GetString(resourceManager_, Strings.WindowsPageFileTitle);

			// Body
			string titleText	= windowsPageFileSettingTitle;
			string trueText		= LocalizationUtils.GetString(resourceManager_, Strings.WindowsPageFileTrue);
			string falseText	= LocalizationUtils.GetString(resourceManager_, Strings.WindowsPageFileFalse);
			string note			= LocalizationUtils.GetString(resourceManager_, Strings.WindowsPageFileNote);
			string noteLink		= string.Empty;

			// Activate control initialization
			windowsPageFileContainer_.Title		= windowsPageFileSettingTitle;
			windowsPageFile_.Font				= LocalizationUtils.NormalFont;
			windowsPageFile_.Init(windowsPageFile_.Value, trueText, falseText, note, noteLink, titleText);

			bool globalValue									= Convert.ToBoolean(globalSettingsPolicyBody_[SettingsPolicyProperties.HDEncryption.LockWindowsPageFile.ToString()]);
			windowsPageFileContainer_.GlobalDescription			= windowsPageFile_.GetLocalizedGlobalDescription(globalValue);
			windowsPageFileContainer_.GlobalRadioButtonText		= globalSettingsText;
			windowsPageFileContainer_.SpecificRadioButtonText	= specificSettingsText;
		}

		private void LocalizePasswordStore_(string globalSettingsText, string specificSettingsText)
		{
			// Title
			string windowsPasswordSettingTitle	= LocalizationUtils.GetString(resourceManager_, Strings.WindowsPasswordStoreTitle);

			// Body
			string titleText	= windowsPasswordSettingTitle;
			string trueText		= LocalizationUtils.GetString(resourceManager_, Strings.WindowsPasswordStoreTrue);
			string falseText	= LocalizationUtils.GetString(resourceManager_, Strings.WindowsPasswordStoreFalse);
			string note			= LocalizationUtils.GetString(resourceManager_, Strings.WindowsPasswordStoreNote);
			string noteLink		= string.Empty;

			// Activate control initialization
			windowsPasswordStoreContainer_.Title	= windowsPasswordSettingTitle;
			windowsPasswordStore_.Font				= LocalizationUtils.NormalFont;
			windowsPasswordStore_.Init(windowsPasswordStore_.Value, trueText, falseText, note, noteLink, titleText);

			bool globalValue											= Convert.ToBoolean(globalSettingsPolicyBody_[SettingsPolicyProperties.HDEncryption.LockWindowsPasswordStore.ToString()]);
			windowsPasswordStoreContainer_.GlobalDescription			= windowsPasswordStore_.GetLocalizedGlobalDescription(globalValue);
			windowsPasswordStoreContainer_.GlobalRadioButtonText		= globalSettingsText;
			windowsPasswordStoreContainer_.SpecificRadioButtonText	= specificSettingsText;
		}

		public override string HelpTopic
		{
			get { return HelpTopics.PolicyWorld.SettingsPolicy.HardDiskEncryptionTab; }
		}

		/// <summary>
		/// The technician list is resolved by hand; every boolean goes through GetSetting_, which
		/// also receives the container. Local users check-in is stored as LockNewUsers, so the
		/// editor gets the negation: a stored true shows as false.
		/// </summary>
		protected override void LoadSettingsPolicyCore()
		{
			base.LoadSettingsPolicyCore();

			// Technician Mode
			SettingsPolicyBody body_ = globalSettingsPolicyBody_;
			// Without a specific policy the global body is the one edited. Container states are
			// then forced to Specific later in OnLoad.
			if (SpecificPolicyAvailable_)
			{
				// The presence of the key alone marks an override. A specific body holding an
				// empty TechniciansList still selects Specific and loads that empty list.
				if (specificSettingsPolicyBody_.HasItem(SettingsPolicyProperties.HDEncryption.TechniciansList.ToString()))
				{
					technicianModeContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
					body_ = specificSettingsPolicyBody_;
				}
				else
					technicianModeContainer_.State = GlobalSpecificSettingsControl.SettingsState.Global;
			}
			// LoadPolicy reads from whichever body was chosen above: the specific one only when it
			// overrides, otherwise the global one.
			technicianModeSettingsControl_.LoadPolicy(body_);

			// Windows Page File
			windowsPageFile_.Value = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.HDEncryption.LockWindowsPageFile.ToString(),
				windowsPageFileContainer_));

			// Windows Password Store
			windowsPasswordStore_.Value = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.HDEncryption.LockWindowsPasswordStore.ToString(),
				windowsPasswordStoreContainer_));

			// Hibernation
			hibernation_.Value = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.HDEncryption.LockHibernation.ToString(),
				hibernationContainer_));

			// Support Local User Check-In
			supportLocalUsersCheckIn_.Value = (!(Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.HDEncryption.LockNewUsers.ToString(),
				supportLocalUsersCheckInContainer_))));

			// Enable User Logging
			enablePKIControl_.Value = Convert.ToBoolean(GetSetting_(
                SettingsPolicyProperties.HDEncryption.EnableUserLogging.ToString(), 
                enablePKIControlContainer_));

			// Enable Enhanced Authentication Protection
			enhancedAuthProtection_.Value = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.HDEncryption.EnhancedAuthenticationProtection.ToString(),
				enhancedAuthProtectionContainer_));
        }

		/// <summary>
		/// Handlers are attached only at the end of this method. As a result, the State and margin
		/// changes made earlier here write nothing into either policy body.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Radio buttons appear only when a specific policy exists. When editing the global
			// policy there is nothing to inherit from.
			technicianModeContainer_.RadioButtons = SpecificPolicyAvailable_;
			supportLocalUsersCheckInContainer_.RadioButtons = SpecificPolicyAvailable_;
			enablePKIControlContainer_.RadioButtons = SpecificPolicyAvailable_;
			windowsPageFileContainer_.RadioButtons = SpecificPolicyAvailable_;
			hibernationContainer_.RadioButtons = SpecificPolicyAvailable_;
			windowsPasswordStoreContainer_.RadioButtons = SpecificPolicyAvailable_;
            enhancedAuthProtectionContainer_.RadioButtons = SpecificPolicyAvailable_;

			if (SpecificPolicyAvailable_)
			{
				// Moves content right by DefaultIndentation_ so the radio buttons fit. The two
				// containers hidden below are not indented.
				technicianModeContainer_.WestMargin = DefaultIndentation_;
				windowsPageFileContainer_.WestMargin = DefaultIndentation_;
				hibernationContainer_.WestMargin = DefaultIndentation_;
				windowsPasswordStoreContainer_.WestMargin = DefaultIndentation_;
				enhancedAuthProtectionContainer_.WestMargin = DefaultIndentation_;

				// These two settings are offered only while editing the global policy. Hiding the
				// container also makes enablePKIControl_.Visible return false, because a WinForms
				// control reports hidden when a parent is hidden.
				supportLocalUsersCheckInContainer_.Visible	= false;
				enablePKIControlContainer_.Visible			= false;
			}
			else
			{
				// In global editing every container is fixed at Specific, so each handler passes
				// Specific to SetSetting_ and the technician handler writes to the global body.
				technicianModeContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
				supportLocalUsersCheckInContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
				enablePKIControlContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
				windowsPageFileContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
				hibernationContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
				windowsPasswordStoreContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
                enhancedAuthProtectionContainer_.State = GlobalSpecificSettingsControl.SettingsState.Specific;
            }

			// Each editor's ValueChanged and its container's StateChanged share one handler.
			// Switching to Global therefore also re-runs SetSetting_ with the new state and the
			// current value.
			windowsPageFile_.ValueChanged += new EventHandler(windowsPageFile_ValueChanged_);
			windowsPageFileContainer_.StateChanged += new EventHandler(windowsPageFile_ValueChanged_);

			windowsPasswordStore_.ValueChanged += new EventHandler(windowsPasswordStore_ValueChanged_);
			windowsPasswordStoreContainer_.StateChanged += new EventHandler(windowsPasswordStore_ValueChanged_);

			hibernation_.ValueChanged += new EventHandler(hibernation_ValueChanged_);
			hibernationContainer_.StateChanged += new EventHandler(hibernation_ValueChanged_);

			supportLocalUsersCheckIn_.ValueChanged += new EventHandler(supportLocalUsersCheckIn_ValueChanged_);
			supportLocalUsersCheckInContainer_.StateChanged += new EventHandler(supportLocalUsersCheckIn_ValueChanged_);

			enablePKIControl_.ValueChanged += new EventHandler(enablePKIControl_ValueChanged_);
			enablePKIControlContainer_.StateChanged += new EventHandler(enablePKIControl_ValueChanged_);

			technicianModeSettingsControl_.ValueChanged += new EventHandler(technicianModeSettingsControl_ValueChanged_);
			technicianModeContainer_.StateChanged += new EventHandler(technicianModeSettingsControl_ValueChanged_);

            enhancedAuthProtection_.ValueChanged += new EventHandler(enhancedAuthProtection_StateChanged_);
            enhancedAuthProtectionContainer_.StateChanged += new EventHandler(enhancedAuthProtection_StateChanged_);
        }

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Keeps the scroll area in step with the layout after the size changes.
			AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			// A font change alters the layout's minimum size, so the scroll area is recomputed.
			AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);
		}
		#endregion

		/// <summary>
		/// Setter only. Disabling a container also disables its radio buttons and the editor inside
		/// it, since WinForms applies Enabled to child controls.
		/// </summary>
		public override bool Editable
		{
			set
			{
				// The base setter runs first; the containers are then switched to match.
				base.Editable = value;
				enablePKIControlContainer_.Enabled = value;
                enhancedAuthProtectionContainer_.Enabled = value;
                hibernationContainer_.Enabled = value;
				supportLocalUsersCheckInContainer_.Enabled = value;
				technicianModeContainer_.Enabled = value;
				windowsPageFileContainer_.Enabled = value;
				windowsPasswordStoreContainer_.Enabled = value;
			}
		}

		/// <summary>
		/// Three outcomes. With a specific policy in Global state, TechniciansList is removed so
		/// the specific body inherits again. In Specific state, the list is written into the
		/// specific body. Without a specific policy, the list goes into the global body.
		/// </summary>
		private void technicianModeSettingsControl_ValueChanged_(object sender, EventArgs e)
		{
			if (SpecificPolicyAvailable_)
			{
				// Removing the key is what makes LoadSettingsPolicyCore choose Global on the next
				// load, since that check tests only whether the key is present.
				if (technicianModeContainer_.State == GlobalSpecificSettingsControl.SettingsState.Global)
					specificSettingsPolicyBody_.RemoveItem(SettingsPolicyProperties.HDEncryption.TechniciansList.ToString());
				else
					technicianModeSettingsControl_.UpdatePolicy(specificSettingsPolicyBody_);
			}
			else
				technicianModeSettingsControl_.UpdatePolicy(globalSettingsPolicyBody_);

			// Raised after every path, including removal, so the editor is notified of an inherit
			// switch too.
			OnSettingsChanged_();
		}

		private void enablePKIControl_ValueChanged_(object sender, EventArgs e)
		{
            // The value is stored and reported before any warning. Dismissing the message box does
            // not undo the change.
            SetSetting_(SettingsPolicyProperties.HDEncryption.EnableUserLogging.ToString(), enablePKIControl_.Value, enablePKIControlContainer_.State);
			OnSettingsChanged_();

            // The warning appears whenever this handler runs while the editor is shown with value
            // true. This includes a radio-button state change; it never appears while the
            // container is hidden for specific policies.
            if (enablePKIControl_.Visible && enablePKIControl_.Value)
            {
                string message = LocalizationUtils.GetString(resourceManager_, "SettingsPolicy_EnableUserLoggingWarningText");
                string caption = LocalizationUtils.GetString(resourceManager_, "SettingsPolicy_EnableUserLoggingWarningCaption");
                MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
		}

		private void supportLocalUsersCheckIn_ValueChanged_(object sender, EventArgs e)
		{
			// The negation undoes the one applied on load, so an editor value of true is stored as
			// LockNewUsers false.
			SetSetting_(SettingsPolicyProperties.HDEncryption.LockNewUsers.ToString(), !supportLocalUsersCheckIn_.Value, supportLocalUsersCheckInContainer_.State);
			OnSettingsChanged_();
		}

		private void hibernation_ValueChanged_(object sender, EventArgs e)
		{
			// Same write-then-notify pattern as the other boolean handlers, keyed on
			// LockHibernation.
			SetSetting_(SettingsPolicyProperties.HDEncryption.LockHibernation.ToString(), hibernation_.Value, hibernationContainer_.State);
			OnSettingsChanged_();
		}

		private void windowsPasswordStore_ValueChanged_(object sender, EventArgs e)
		{
			// Same pattern, keyed on LockWindowsPasswordStore.
			SetSetting_(SettingsPolicyProperties.HDEncryption.LockWindowsPasswordStore.ToString(), windowsPasswordStore_.Value, windowsPasswordStoreContainer_.State);
			OnSettingsChanged_();
		}

		private void windowsPageFile_ValueChanged_(object sender, EventArgs e)
		{
			// Same pattern, keyed on LockWindowsPageFile.
			SetSetting_(SettingsPolicyProperties.HDEncryption.LockWindowsPageFile.ToString(), windowsPageFile_.Value, windowsPageFileContainer_.State);
			OnSettingsChanged_();
		}

        /// <summary>
        /// Wired to both the editor's ValueChanged and the container's StateChanged, despite its
        /// name. It follows the same write-then-notify pattern as the other boolean handlers.
        /// </summary>
        private void enhancedAuthProtection_StateChanged_(object sender, EventArgs e)
        {
            SetSetting_(
                SettingsPolicyProperties.HDEncryption.EnhancedAuthenticationProtection.ToString(),
                enhancedAuthProtection_.Value, 
                enhancedAuthProtectionContainer_.State);
            OnSettingsChanged_();
        }

        #region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose call, not when called
			// with disposing false.
			if( disposing )
			{
				// The null check covers the case where InitializeComponent never ran or failed
				// before creating the container.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.enablePKIControl_ = new Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls.EncryptorBooleanSettingsControl();
			this.contentsPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.enablePKIControlContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.supportLocalUsersCheckInContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.supportLocalUsersCheckIn_ = new Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls.EncryptorBooleanSettingsControl();
			this.hibernationContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.hibernation_ = new Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls.EncryptorBooleanSettingsControl();
			this.windowsPageFileContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.windowsPageFile_ = new Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls.EncryptorBooleanSettingsControl();
			this.windowsPasswordStoreContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.windowsPasswordStore_ = new Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls.EncryptorBooleanSettingsControl();
			this.technicianModeContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.technicianModeSettingsControl_ = new Caltavex.Protector.Admin.App.UI.GlobalPolicy.EditTechniciansControl();
			this.pushupPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.enhancedAuthProtectionContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.enhancedAuthProtection_ = new Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls.EncryptorBooleanSettingsControl();
			this.contentsPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.contentsPanel_.SuspendLayout();
			this.enablePKIControlContainer_.SuspendLayout();
			this.supportLocalUsersCheckInContainer_.SuspendLayout();
			this.hibernationContainer_.SuspendLayout();
			this.windowsPageFileContainer_.SuspendLayout();
			this.windowsPasswordStoreContainer_.SuspendLayout();
			this.technicianModeContainer_.SuspendLayout();
			this.enhancedAuthProtectionContainer_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// enablePKIControl_
			// 
			this.enablePKIControl_.FalseDescription = "Testing long description (test 2)";
			this.enablePKIControl_.Indent = false;
			this.enablePKIControl_.Location = new System.Drawing.Point(10, 81);
			this.enablePKIControl_.Name = "enablePKIControl_";
			this.enablePKIControl_.Note = "Note: Textvdv;dflk g;ef f gklm s\'fsdlkfjsdlfjsdl;fjsdlf;ksjf;lkj";
			this.enablePKIControl_.NoteLinkText = "linkLabel1";
			this.enablePKIControl_.RadioTextWidth = 617;
			this.enablePKIControl_.ShowLink = false;
			this.enablePKIControl_.ShowTitle = false;
			this.enablePKIControl_.Size = new System.Drawing.Size(632, 73);
			this.enablePKIControl_.TabIndex = 0;
			this.enablePKIControl_.TrueDescription = "Testing";
			this.enablePKIControl_.Value = true;
			// 
			// contentsPanel_
			// 
			this.contentsPanel_.Controls.Add(this.enablePKIControlContainer_);
			this.contentsPanel_.Controls.Add(this.supportLocalUsersCheckInContainer_);
			this.contentsPanel_.Controls.Add(this.hibernationContainer_);
			this.contentsPanel_.Controls.Add(this.windowsPageFileContainer_);
			this.contentsPanel_.Controls.Add(this.windowsPasswordStoreContainer_);
			this.contentsPanel_.Controls.Add(this.technicianModeContainer_);
			this.contentsPanel_.Controls.Add(this.pushupPanel_);
			this.contentsPanel_.Controls.Add(this.enhancedAuthProtectionContainer_);
			this.contentsPanel_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.contentsPanel_.Location = new System.Drawing.Point(0, 0);
			this.contentsPanel_.Name = "_contentsPanel";
			this.contentsPanel_.PreferredSize = new System.Drawing.Size(642, 1075);
			this.contentsPanel_.Size = new System.Drawing.Size(642, 1075);
			this.contentsPanel_.TabIndex = 0;
			// 
			// enablePKIControlContainer_
			// 
			this.contentsPanelLayout_.SetConstraints(this.enablePKIControlContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.enablePKIControlContainer_.Controls.Add(this.enablePKIControl_);
			this.enablePKIControlContainer_.Description = "";
			this.enablePKIControlContainer_.DescriptionVisible = false;
			this.enablePKIControlContainer_.EastMargin = 0;
			this.enablePKIControlContainer_.GlobalDescription = "Global settings description";
			this.enablePKIControlContainer_.GlobalRadioButtonText = "Global settings:";
			this.enablePKIControlContainer_.Location = new System.Drawing.Point(0, 985);
			this.contentsPanelLayout_.SetMinimumSize(this.enablePKIControlContainer_, new System.Drawing.Size(642, 154));
			this.enablePKIControlContainer_.Name = "enablePKIControlContainer_";
			this.enablePKIControlContainer_.NorthMargin = 0;
			this.contentsPanelLayout_.SetPreferredSize(this.enablePKIControlContainer_, new System.Drawing.Size(642, 154));
			this.enablePKIControlContainer_.RadioButtons = true;
			this.enablePKIControlContainer_.RadioButtonsOffset = 10;
			this.enablePKIControlContainer_.Size = new System.Drawing.Size(642, 154);
			this.enablePKIControlContainer_.SouthMargin = 0;
			this.enablePKIControlContainer_.SpecificRadioButtonText = "Specific settings:";
			this.enablePKIControlContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.Global;
			this.enablePKIControlContainer_.TabIndex = 0;
			this.enablePKIControlContainer_.Title = "_enablePKIControlTitle";
			this.enablePKIControlContainer_.WestMargin = 0;
			// 
			// supportLocalUsersCheckInContainer_
			// 
			this.contentsPanelLayout_.SetConstraints(this.supportLocalUsersCheckInContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.supportLocalUsersCheckInContainer_.Controls.Add(this.supportLocalUsersCheckIn_);
			this.supportLocalUsersCheckInContainer_.Description = "";
			this.supportLocalUsersCheckInContainer_.DescriptionVisible = false;
			this.supportLocalUsersCheckInContainer_.EastMargin = 0;
			this.supportLocalUsersCheckInContainer_.GlobalDescription = "Global settings description";
			this.supportLocalUsersCheckInContainer_.GlobalRadioButtonText = "Global settings:";
			this.supportLocalUsersCheckInContainer_.Location = new System.Drawing.Point(0, 813);
			this.contentsPanelLayout_.SetMinimumSize(this.supportLocalUsersCheckInContainer_, new System.Drawing.Size(642, 172));
			this.supportLocalUsersCheckInContainer_.Name = "supportLocalUsersCheckInContainer_";
			this.supportLocalUsersCheckInContainer_.NorthMargin = 0;
			this.contentsPanelLayout_.SetPreferredSize(this.supportLocalUsersCheckInContainer_, new System.Drawing.Size(642, 172));
			this.supportLocalUsersCheckInContainer_.RadioButtons = true;
			this.supportLocalUsersCheckInContainer_.RadioButtonsOffset = 10;
			this.supportLocalUsersCheckInContainer_.Size = new System.Drawing.Size(642, 172);
			this.supportLocalUsersCheckInContainer_.SouthMargin = 0;
			this.supportLocalUsersCheckInContainer_.SpecificRadioButtonText = "Specific settings:";
			this.supportLocalUsersCheckInContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.Global;
			this.supportLocalUsersCheckInContainer_.TabIndex = 1;
			this.supportLocalUsersCheckInContainer_.Title = "_supportLocalUsersCheckInTitle";
			this.supportLocalUsersCheckInContainer_.WestMargin = 0;
			// 
			// supportLocalUsersCheckIn_
			// 
			this.supportLocalUsersCheckIn_.FalseDescription = "Testing long description (test 2)";
			this.supportLocalUsersCheckIn_.Indent = false;
			this.supportLocalUsersCheckIn_.Location = new System.Drawing.Point(10, 81);
			this.supportLocalUsersCheckIn_.Name = "supportLocalUsersCheckIn_";
			this.supportLocalUsersCheckIn_.Note = "Note: Textvdv;dflk g;ef f gklm s\'fsdlkfjsdlfjsdl;fjsdlf;ksjf;lkj";
			this.supportLocalUsersCheckIn_.NoteLinkText = "linkLabel1";
			this.supportLocalUsersCheckIn_.RadioTextWidth = 617;
			this.supportLocalUsersCheckIn_.ShowLink = true;
			this.supportLocalUsersCheckIn_.ShowTitle = false;
			this.supportLocalUsersCheckIn_.Size = new System.Drawing.Size(632, 91);
			this.supportLocalUsersCheckIn_.TabIndex = 17;
			this.supportLocalUsersCheckIn_.TrueDescription = "Testing";
			this.supportLocalUsersCheckIn_.Value = true;
			// 
			// hibernationContainer_
			// 
			this.contentsPanelLayout_.SetConstraints(this.hibernationContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.hibernationContainer_.Controls.Add(this.hibernation_);
			this.hibernationContainer_.Description = "";
			this.hibernationContainer_.DescriptionVisible = false;
			this.hibernationContainer_.EastMargin = 0;
			this.hibernationContainer_.GlobalDescription = "Global settings description";
			this.hibernationContainer_.GlobalRadioButtonText = "Global settings:";
			this.hibernationContainer_.Location = new System.Drawing.Point(0, 659);
			this.contentsPanelLayout_.SetMinimumSize(this.hibernationContainer_, new System.Drawing.Size(642, 154));
			this.hibernationContainer_.Name = "hibernationContainer_";
			this.hibernationContainer_.NorthMargin = 0;
			this.contentsPanelLayout_.SetPreferredSize(this.hibernationContainer_, new System.Drawing.Size(642, 154));
			this.hibernationContainer_.RadioButtons = true;
			this.hibernationContainer_.RadioButtonsOffset = 10;
			this.hibernationContainer_.Size = new System.Drawing.Size(642, 154);
			this.hibernationContainer_.SouthMargin = 0;
			this.hibernationContainer_.SpecificRadioButtonText = "Specific settings:";
			this.hibernationContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.Global;
			this.hibernationContainer_.TabIndex = 2;
			this.hibernationContainer_.Title = "_hibernationTitle";
			this.hibernationContainer_.WestMargin = 0;
			// 
			// hibernation_
			// 
			this.hibernation_.FalseDescription = "Testing long description (test 2)";
			this.hibernation_.Indent = false;
			this.hibernation_.Location = new System.Drawing.Point(10, 81);
			this.hibernation_.Name = "hibernation_";
			this.hibernation_.Note = "Note: Textvdv;dflk g;ef f gklm s\'fsdlkfjsdlfjsdl;fjsdlf;ksjf;lkj";
			this.hibernation_.NoteLinkText = "linkLabel1";
			this.hibernation_.RadioTextWidth = 617;
			this.hibernation_.ShowLink = false;
			this.hibernation_.ShowTitle = false;
			this.hibernation_.Size = new System.Drawing.Size(632, 73);
			this.hibernation_.TabIndex = 16;
			this.hibernation_.TrueDescription = "Testing";
			this.hibernation_.Value = true;
			// 
			// windowsPageFileContainer_
			// 
			this.contentsPanelLayout_.SetConstraints(this.windowsPageFileContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.windowsPageFileContainer_.Controls.Add(this.windowsPageFile_);
			this.windowsPageFileContainer_.Description = "";
			this.windowsPageFileContainer_.DescriptionVisible = false;
			this.windowsPageFileContainer_.EastMargin = 0;
			this.windowsPageFileContainer_.GlobalDescription = "Global settings description";
			this.windowsPageFileContainer_.GlobalRadioButtonText = "Global settings:";
			this.windowsPageFileContainer_.Location = new System.Drawing.Point(0, 351);
			this.contentsPanelLayout_.SetMinimumSize(this.windowsPageFileContainer_, new System.Drawing.Size(642, 154));
			this.windowsPageFileContainer_.Name = "windowsPageFileContainer_";
			this.windowsPageFileContainer_.NorthMargin = 0;
			this.contentsPanelLayout_.SetPreferredSize(this.windowsPageFileContainer_, new System.Drawing.Size(642, 154));
			this.windowsPageFileContainer_.RadioButtons = true;
			this.windowsPageFileContainer_.RadioButtonsOffset = 10;
			this.windowsPageFileContainer_.Size = new System.Drawing.Size(642, 154);
			this.windowsPageFileContainer_.SouthMargin = 0;
			this.windowsPageFileContainer_.SpecificRadioButtonText = "Specific settings:";
			this.windowsPageFileContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.Global;
			this.windowsPageFileContainer_.TabIndex = 4;
			this.windowsPageFileContainer_.Title = "_windowsPageFileTitle";
			this.windowsPageFileContainer_.WestMargin = 0;
			// 
			// windowsPageFile_
			// 
			this.windowsPageFile_.FalseDescription = "Testing long description (test 2)";
			this.windowsPageFile_.Indent = false;
			this.windowsPageFile_.Location = new System.Drawing.Point(10, 81);
			this.windowsPageFile_.Name = "windowsPageFile_";
			this.windowsPageFile_.Note = "Note: Textvdv;dflk g;ef f gklm s\'fsdlkfjsdlfjsdl;fjsdlf;ksjf;lkj";
			this.windowsPageFile_.NoteLinkText = "linkLabel1";
			this.windowsPageFile_.RadioTextWidth = 617;
			this.windowsPageFile_.ShowLink = false;
			this.windowsPageFile_.ShowTitle = false;
			this.windowsPageFile_.Size = new System.Drawing.Size(632, 73);
			this.windowsPageFile_.TabIndex = 15;
			this.windowsPageFile_.TrueDescription = "Testing";
			this.windowsPageFile_.Value = true;
			// 
			// windowsPasswordStoreContainer_
			// 
			this.contentsPanelLayout_.SetConstraints(this.windowsPasswordStoreContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.windowsPasswordStoreContainer_.Controls.Add(this.windowsPasswordStore_);
			this.windowsPasswordStoreContainer_.Description = "";
			this.windowsPasswordStoreContainer_.DescriptionVisible = false;
			this.windowsPasswordStoreContainer_.EastMargin = 0;
			this.windowsPasswordStoreContainer_.GlobalDescription = "Global settings description";
			this.windowsPasswordStoreContainer_.GlobalRadioButtonText = "Global settings:";
			this.windowsPasswordStoreContainer_.Location = new System.Drawing.Point(0, 197);
			this.contentsPanelLayout_.SetMinimumSize(this.windowsPasswordStoreContainer_, new System.Drawing.Size(642, 154));
			this.windowsPasswordStoreContainer_.Name = "windowsPasswordStoreContainer_";
			this.windowsPasswordStoreContainer_.NorthMargin = 0;
			this.contentsPanelLayout_.SetPreferredSize(this.windowsPasswordStoreContainer_, new System.Drawing.Size(642, 154));
			this.windowsPasswordStoreContainer_.RadioButtons = true;
			this.windowsPasswordStoreContainer_.RadioButtonsOffset = 10;
			this.windowsPasswordStoreContainer_.Size = new System.Drawing.Size(642, 154);
			this.windowsPasswordStoreContainer_.SouthMargin = 0;
			this.windowsPasswordStoreContainer_.SpecificRadioButtonText = "Specific settings:";
			this.windowsPasswordStoreContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.Global;
			this.windowsPasswordStoreContainer_.TabIndex = 5;
			this.windowsPasswordStoreContainer_.Title = "_windowsPasswordStoreTitle";
			this.windowsPasswordStoreContainer_.WestMargin = 0;
			// 
			// windowsPasswordStore_
			// 
			this.windowsPasswordStore_.FalseDescription = "Testing long description (test 2)";
			this.windowsPasswordStore_.Indent = false;
			this.windowsPasswordStore_.Location = new System.Drawing.Point(10, 81);
			this.windowsPasswordStore_.Name = "windowsPasswordStore_";
			this.windowsPasswordStore_.Note = "Note: Textvdv;dflk g;ef f gklm s\'fsdlkfjsdlfjsdl;fjsdlf;ksjf;lkj";
			this.windowsPasswordStore_.NoteLinkText = "linkLabel1";
			this.windowsPasswordStore_.RadioTextWidth = 617;
			this.windowsPasswordStore_.ShowLink = false;
			this.windowsPasswordStore_.ShowTitle = false;
			this.windowsPasswordStore_.Size = new System.Drawing.Size(632, 73);
			this.windowsPasswordStore_.TabIndex = 14;
			this.windowsPasswordStore_.TrueDescription = "Testing";
			this.windowsPasswordStore_.Value = true;
			// 
			// technicianModeContainer_
			// 
			this.contentsPanelLayout_.SetConstraints(this.technicianModeContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.technicianModeContainer_.Controls.Add(this.technicianModeSettingsControl_);
			this.technicianModeContainer_.Description = "";
			this.technicianModeContainer_.DescriptionVisible = false;
			this.technicianModeContainer_.EastMargin = 0;
			this.technicianModeContainer_.GlobalDescription = "Global settings description";
			this.technicianModeContainer_.GlobalRadioButtonText = "Global settings:";
			this.technicianModeContainer_.Location = new System.Drawing.Point(0, -54);
			this.contentsPanelLayout_.SetMinimumSize(this.technicianModeContainer_, new System.Drawing.Size(642, 251));
			this.technicianModeContainer_.Name = "technicianModeContainer_";
			this.technicianModeContainer_.NorthMargin = 0;
			this.contentsPanelLayout_.SetPreferredSize(this.technicianModeContainer_, new System.Drawing.Size(642, 251));
			this.technicianModeContainer_.RadioButtons = true;
			this.technicianModeContainer_.RadioButtonsOffset = 10;
			this.technicianModeContainer_.Size = new System.Drawing.Size(642, 251);
			this.technicianModeContainer_.SouthMargin = 0;
			this.technicianModeContainer_.SpecificRadioButtonText = "Specific settings:";
			this.technicianModeContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.Global;
			this.technicianModeContainer_.TabIndex = 19;
			this.technicianModeContainer_.Title = "_editTechniciansTitle";
			this.technicianModeContainer_.WestMargin = 0;
			// 
			// technicianModeSettingsControl_
			// 
			this.technicianModeSettingsControl_.Location = new System.Drawing.Point(10, 81);
			this.technicianModeSettingsControl_.Name = "technicianModeSettingsControl_";
			this.technicianModeSettingsControl_.SearchButtonEnabled = true;
			this.technicianModeSettingsControl_.Size = new System.Drawing.Size(632, 170);
			this.technicianModeSettingsControl_.TabIndex = 0;
			// 
			// pushupPanel_
			// 
			this.contentsPanelLayout_.SetConstraints(this.pushupPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 18, 2, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pushupPanel_.Location = new System.Drawing.Point(0, 0);
			this.contentsPanelLayout_.SetMinimumSize(this.pushupPanel_, new System.Drawing.Size(0, 0));
			this.pushupPanel_.Name = "_pushupPanel";
			this.pushupPanel_.PreferredSize = new System.Drawing.Size(0, 0);
			this.pushupPanel_.Size = new System.Drawing.Size(0, 0);
			this.pushupPanel_.TabIndex = 7;
			// 
			// enhancedAuthProtectionContainer_
			// 
			this.contentsPanelLayout_.SetConstraints(this.enhancedAuthProtectionContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.enhancedAuthProtectionContainer_.Controls.Add(this.enhancedAuthProtection_);
			this.enhancedAuthProtectionContainer_.Description = "";
			this.enhancedAuthProtectionContainer_.DescriptionVisible = false;
			this.enhancedAuthProtectionContainer_.EastMargin = 0;
			this.enhancedAuthProtectionContainer_.GlobalDescription = "Global settings description";
			this.enhancedAuthProtectionContainer_.GlobalRadioButtonText = "Global settings:";
			this.enhancedAuthProtectionContainer_.Location = new System.Drawing.Point(0, 505);
			this.contentsPanelLayout_.SetMinimumSize(this.enhancedAuthProtectionContainer_, new System.Drawing.Size(642, 154));
			this.enhancedAuthProtectionContainer_.Name = "enhancedAuthProtectionContainer_";
			this.enhancedAuthProtectionContainer_.NorthMargin = 0;
			this.contentsPanelLayout_.SetPreferredSize(this.enhancedAuthProtectionContainer_, new System.Drawing.Size(642, 154));
			this.enhancedAuthProtectionContainer_.RadioButtons = true;
			this.enhancedAuthProtectionContainer_.RadioButtonsOffset = 10;
			this.enhancedAuthProtectionContainer_.Size = new System.Drawing.Size(642, 154);
			this.enhancedAuthProtectionContainer_.SouthMargin = 0;
			this.enhancedAuthProtectionContainer_.SpecificRadioButtonText = "Specific settings:";
			this.enhancedAuthProtectionContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.Global;
			this.enhancedAuthProtectionContainer_.TabIndex = 3;
			this.enhancedAuthProtectionContainer_.Title = "_enhancedAuthenticationContainer";
			this.enhancedAuthProtectionContainer_.WestMargin = 0;
			// 
			// enhancedAuthProtection_
			// 
			this.enhancedAuthProtection_.FalseDescription = "Testing long description (test 2)";
			this.enhancedAuthProtection_.Indent = false;
			this.enhancedAuthProtection_.Location = new System.Drawing.Point(10, 81);
			this.enhancedAuthProtection_.Name = "enhancedAuthProtection_";
			this.enhancedAuthProtection_.Note = "Note: Textvdv;dflk g;ef f gklm s\'fsdlkfjsdlfjsdl;fjsdlf;ksjf;lkj";
			this.enhancedAuthProtection_.NoteLinkText = "linkLabel1";
			this.enhancedAuthProtection_.RadioTextWidth = 617;
			this.enhancedAuthProtection_.ShowLink = false;
			this.enhancedAuthProtection_.ShowTitle = false;
			this.enhancedAuthProtection_.Size = new System.Drawing.Size(632, 73);
			this.enhancedAuthProtection_.TabIndex = 16;
			this.enhancedAuthProtection_.TrueDescription = "Testing";
			this.enhancedAuthProtection_.Value = true;
			// 
			// contentsPanelLayout_
			// 
			this.contentsPanelLayout_.ContainerControl = this.contentsPanel_;
			this.contentsPanelLayout_.TopMargin = 10;
			// 
			// HardDiskEncryptionTab
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoScroll = true;
			this.Controls.Add(this.contentsPanel_);
			this.Name = "HardDiskEncryptionTab";
			this.Size = new System.Drawing.Size(642, 1075);
			this.contentsPanel_.ResumeLayout(false);
			this.enablePKIControlContainer_.ResumeLayout(false);
			this.supportLocalUsersCheckInContainer_.ResumeLayout(false);
			this.hibernationContainer_.ResumeLayout(false);
			this.windowsPageFileContainer_.ResumeLayout(false);
			this.windowsPasswordStoreContainer_.ResumeLayout(false);
			this.technicianModeContainer_.ResumeLayout(false);
			this.enhancedAuthProtectionContainer_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
