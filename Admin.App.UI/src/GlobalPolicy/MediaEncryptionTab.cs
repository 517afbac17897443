/*
 * Shows and edits four media-encryption settings of a settings policy: home use of devices, the
 * fallback for non-encrypted devices, encryption permissions and device reintroduction. Each
 * setting sits inside its own Global/Specific container. The constructor builds the controls and
 * keeps the license object. Initialize fills in localized text and decides whether the
 * reintroduction section is visible. OnLoad sets up the radio buttons and margins and then
 * attaches the change handlers. LoadSettingsPolicyCore reads each value through GetSetting_ with
 * the section's container, and every handler writes the editor's current value and that
 * container's State through SetSetting_ under the same property name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls;
using Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.SecurityPolicy.UIControls;
using Caltavex.Utils;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
	/// <summary>
	/// Settings-policy tab for media encryption. Each of the four sections pairs a Global/Specific
	/// container with an editor, and edits are written back through SetSetting_ along with the
	/// container's state.
	/// </summary>
	public class MediaEncryptionTab : BaseClientSettingsTab
	{
		/// <summary>
		/// Read only in Initialize, where it decides whether the reintroduction section is visible.
		/// </summary>
		private ILicensingInfo licensingInfo_;
		/// <summary>
		/// Designer container that owns gblMediaEncryptionPanel_, which is created with it. Dispose
		/// releases it.
		/// </summary>
		private IContainer components;
		private LayoutPanel mediaEncryptionPanel_;
		/// <summary>
		/// Grid-bag layout that puts the four containers in rows 0 to 3 and the filler panel in row
		/// 4 of mediaEncryptionPanel_. OnResize also uses its minimum size for scrolling.
		/// </summary>
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblMediaEncryptionPanel_;
		/// <summary>
		/// Each container holds one editor: homeUseOfDevicesControl_, nonEncryptedDevicesControl_,
		/// encryptionPermissions_ and deviceReintroduction_, in the same order as these fields. The
		/// container's State is stored with that editor's value.
		/// </summary>
		private GlobalSpecificSettingsControl homeUseOfDevicesContainer_;
		private HomeUseOfDevicesControl homeUseOfDevicesControl_;
		private GlobalSpecificSettingsControl nonEncryptedDevicesContainer_;
		private GlobalSpecificSettingsControl encryptionPermissionsContainer_;
		private EncryptorBooleanSettingsControl encryptionPermissions_;
		private GlobalSpecificSettingsControl deviceReintroductionContainer_;
		private EncryptorBooleanSettingsControl deviceReintroduction_;
		/// <summary>
		/// Sits in the last grid-bag row with vertical fill, vertical weight 1 and horizontal
		/// weight 0, so it takes up the spare height below the sections.
		/// </summary>
		private Panel pnlBottomFillter_;
		/// <summary>
		/// Its options come from the UnencryptedDeviceFallbackAction members, and its Value is the
		/// integer of the chosen member.
		/// </summary>
		private MultipleChoiceSettingsControl nonEncryptedDevicesControl_;

		public MediaEncryptionTab(ILicensingInfo licensingInfo)
		{
			// Checked before InitializeComponent, so a missing license object fails before any
			// controls are built.
			ArgumentGuard.NotNull(licensingInfo, "licensingInfo");
			InitializeComponent();
			// Nothing reads this until Initialize, so storing it after InitializeComponent is
			// enough.
			licensingInfo_ = licensingInfo;
		}

		public override void Initialize()
		{
			// resourceManager_, globalSettingsPolicyBody_ and GetSetting_ are inherited members
			// used by Localize_, so base.Initialize runs first.
			base.Initialize();

			// The global descriptions are built from policy values at this point.
			// LoadSettingsPolicyCore does not call Localize_, so they are not rebuilt on a later
			// load.
			Localize_();

			// Only visibility depends on the license. The reintroduction value is still loaded,
			// and it is still written when its handler fires.
			deviceReintroductionContainer_.Visible = licensingInfo_.IsFeatureEnabled(ApplicationFeatures.DeviceReintroduction.ToString());
		}

		/// <summary>
		/// Help topic for the media-encryption tab of the settings policy.
		/// </summary>
		public override string HelpTopic
		{
			get
			{
				return HelpTopics.PolicyWorld.SettingsPolicy.MediaEncryptionTab;
			}
		}

		/// <summary>
		/// Enables all four sections, including the reintroduction section while it is hidden by
		/// licensing.
		/// </summary>
		public override bool Editable
		{
			set
			{
				base.Editable = value;

				// Only the containers are switched. In WinForms a disabled parent also disables
				// its children, so the inner editors follow.
				deviceReintroductionContainer_.Enabled = value;
				encryptionPermissionsContainer_.Enabled = value;
				homeUseOfDevicesContainer_.Enabled = value;
				nonEncryptedDevicesContainer_.Enabled = value;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			// The scroll minimum follows the grid-bag minimum, so a small tab scrolls instead of
			// squeezing the sections.
			AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(gblMediaEncryptionPanel_);
		}

		protected override void OnLoad(EventArgs e)
		{
			// The handlers below are added with +=, so each run of OnLoad attaches another set.
			base.OnLoad(e);

			// The Global/Specific choice is offered only when a specific policy exists. Without
			// one, each section is pinned to GlobalSettings below.
			homeUseOfDevicesContainer_.RadioButtons = SpecificPolicyAvailable_;
			nonEncryptedDevicesContainer_.RadioButtons = SpecificPolicyAvailable_;
			encryptionPermissionsContainer_.RadioButtons = SpecificPolicyAvailable_;
			deviceReintroductionContainer_.RadioButtons = SpecificPolicyAvailable_;

			// With a specific policy, State is left as it is. The designer starts every container
			// at SpecificSettings.
			if (SpecificPolicyAvailable_)
			{
				// Indentation
				homeUseOfDevicesContainer_.WestMargin = DefaultIndentation_;
				nonEncryptedDevicesContainer_.WestMargin = DefaultIndentation_;
				encryptionPermissionsContainer_.WestMargin = DefaultIndentation_;
				deviceReintroductionContainer_.WestMargin = DefaultIndentation_;
			}
			else
			{
				// Remove the indentation and show the whole description for "Global settings"
				homeUseOfDevicesContainer_.State = GlobalSpecificSettingsControl.SettingsState.GlobalSettings;
				nonEncryptedDevicesContainer_.State = GlobalSpecificSettingsControl.SettingsState.GlobalSettings;
				encryptionPermissionsContainer_.State = GlobalSpecificSettingsControl.SettingsState.GlobalSettings;
				deviceReintroductionContainer_.State = GlobalSpecificSettingsControl.SettingsState.GlobalSettings;
			}

			// Handlers are attached only after the State assignments above, so forcing
			// GlobalSettings there writes nothing back to the policy. A change to the container
			// state and a change to the inner control's value go to the same handler, which stores
			// the current value together with the current state.
			homeUseOfDevicesContainer_.StateChanged += homeUseOfDevicesContainer_StateChanged_;
			homeUseOfDevicesControl_.StateChanged += homeUseOfDevicesContainer_StateChanged_;
			nonEncryptedDevicesContainer_.StateChanged += nonEncryptedDevicesContainer_StateChanged_;
			nonEncryptedDevicesControl_.ValueChanged += nonEncryptedDevicesContainer_StateChanged_;
			encryptionPermissionsContainer_.StateChanged += encryptionPermissionsContainer_StateChanged_;
			encryptionPermissions_.ValueChanged += encryptionPermissionsContainer_StateChanged_;
			deviceReintroductionContainer_.StateChanged += deviceReintroductionContainer_StateChanged_;
			deviceReintroduction_.ValueChanged += deviceReintroductionContainer_StateChanged_;
		}

		/// <summary>
		/// Each read passes the section's own container to GetSetting_. That is the same container
		/// whose State the matching handler sends to SetSetting_.
		/// </summary>
		protected override void LoadSettingsPolicyCore()
		{
			base.LoadSettingsPolicyCore();

			// Convert.ToBoolean turns a null setting into false. A string must be "True" or
			// "False" in any case, or it throws FormatException.
			homeUseOfDevicesControl_.AllowHomeUsage = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.MediaEncryption.AllowHomeUsage.ToString(), homeUseOfDevicesContainer_));
			// Read-only access is loaded only when home use is allowed. Otherwise both access
			// flags keep whatever the control already holds, which is false from the designer on
			// first load.
			if (homeUseOfDevicesControl_.AllowHomeUsage)
			{
				homeUseOfDevicesControl_.AllowReadOnlyAccess = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.MediaEncryption.AllowReadOnlyAccessAtHome.ToString(), homeUseOfDevicesContainer_));
				// There is no separate full-access setting. Full access is always the inverse of
				// read-only, so exactly one of the two is set when home use is allowed.
				homeUseOfDevicesControl_.AllowFullAccess = !homeUseOfDevicesControl_.AllowReadOnlyAccess;
			}
			// Read whatever the home-use value is, so the password flag keeps its stored value
			// when home use is off.
			homeUseOfDevicesControl_.RequireMediaPassword = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.MediaEncryption.RequireMediaPasswordForAccessingMediaAtHome.ToString(), homeUseOfDevicesContainer_));

			// Init must come before Value so that the stored integer matches one of the listed
			// options.
			nonEncryptedDevicesControl_.Init(GetNonEncryptedOptions_());
			// Convert.ToInt32 turns a null setting into 0. A stored value of 2 selects the option
			// whose Value is 2, the integer of the enum member given by GetNonEncryptedOptions_.
			nonEncryptedDevicesControl_.Value = Convert.ToInt32(GetSetting_(SettingsPolicyProperties.MediaEncryption.NonEncryptedDevicesFallbackAction.ToString(), nonEncryptedDevicesContainer_));

			// Null reads as false here and in the reintroduction read below, while the designer
			// default for both editors is true.
			encryptionPermissions_.Value = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.MediaEncryption.EncryptionPermissions.ToString(), encryptionPermissionsContainer_));

			deviceReintroduction_.Value = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.MediaEncryption.DeviceReintroduction.ToString(), deviceReintroductionContainer_));
		}

		/// <summary>
		/// Sets the tab name, titles, notes, true/false wording and the Global/Specific texts for
		/// every section, overwriting the designer placeholders.
		/// </summary>
		private void Localize_()
		{
			tabName_ = LocalizationUtils.GetString(resourceManager_, Strings.TabName);

			// The same two radio labels are shared by all four containers.
			var globalSetting = LocalizationUtils.GetString(resourceManager_, "SettingPolicyEditorForm_GlobalSettingsLabel");
			var specificSetting = LocalizationUtils.GetString(resourceManager_, "SettingPolicyEditorForm_SpecificSettingsLabel");

			homeUseOfDevicesContainer_.Title = LocalizationUtils.GetString(resourceManager_, Strings.HomeUseOfDeviceTitle);
			homeUseOfDevicesControl_.Localize(resourceManager_);
			// The home-use description is read through GetSetting_ with the container. The other
			// three descriptions read globalSettingsPolicyBody_ directly.
			homeUseOfDevicesContainer_.GlobalDescription = GetHomeUseGlobalDesc_();
			homeUseOfDevicesContainer_.GlobalRadioButtonText = globalSetting;
			homeUseOfDevicesContainer_.SpecificRadioButtonText = specificSetting;

			nonEncryptedDevicesContainer_.Title = LocalizationUtils.GetString(resourceManager_, Strings.NonEncryptedDevicesTitle);
			nonEncryptedDevicesControl_.Note = LocalizationUtils.GetString(resourceManager_, Strings.NonEncryptedDevicesNote);
			nonEncryptedDevicesControl_.Explanation = LocalizationUtils.GetString(resourceManager_, Strings.NonEncryptedDevicesExplanation);
			// Dispatches to the int overload because nonEncryptedDevicesControl_ is a
			// MultipleChoiceSettingsControl.
			nonEncryptedDevicesContainer_.GlobalDescription = GetLocalizedGlobalDescription_(nonEncryptedDevicesControl_, SettingsPolicyProperties.MediaEncryption.NonEncryptedDevicesFallbackAction);
			nonEncryptedDevicesContainer_.GlobalRadioButtonText = globalSetting;
			nonEncryptedDevicesContainer_.SpecificRadioButtonText = specificSetting;

			encryptionPermissionsContainer_.Title = LocalizationUtils.GetString(resourceManager_, Strings.EncryptionPermissionsTitle);
			encryptionPermissions_.TrueDescription = LocalizationUtils.GetString(resourceManager_, Strings.EncryptionPermissionsAllowUsers);
			encryptionPermissions_.FalseDescription = LocalizationUtils.GetString(resourceManager_, Strings.EncryptionPermissionsBlockUsers);
			encryptionPermissions_.Note = LocalizationUtils.GetString(resourceManager_, Strings.EncryptionPermissionsNote);
			encryptionPermissionsContainer_.GlobalDescription = GetLocalizedGlobalDescription_(encryptionPermissions_, SettingsPolicyProperties.MediaEncryption.EncryptionPermissions);
			encryptionPermissionsContainer_.GlobalRadioButtonText = globalSetting;
			encryptionPermissionsContainer_.SpecificRadioButtonText = specificSetting;

			deviceReintroductionContainer_.Title = LocalizationUtils.GetString(resourceManager_, Strings.DeviceReintroductionTitle);
			deviceReintroduction_.TrueDescription = LocalizationUtils.GetString(resourceManager_, Strings.DeviceReintroductionAllowVirusScan);
			deviceReintroduction_.FalseDescription = LocalizationUtils.GetString(resourceManager_, Strings.DeviceReintroductionBlockUsers);
			deviceReintroduction_.Note = LocalizationUtils.GetString(resourceManager_, Strings.DeviceReintroductionNote);
			deviceReintroductionContainer_.GlobalDescription = GetLocalizedGlobalDescription_(deviceReintroduction_, SettingsPolicyProperties.MediaEncryption.DeviceReintroduction);
			deviceReintroductionContainer_.GlobalRadioButtonText = globalSetting;
			deviceReintroductionContainer_.SpecificRadioButtonText = specificSetting;
		}

		/// <summary>
		/// Builds one option per enum member, in the order returned by Enum.GetValues. Value is the
		/// member's integer and the option text is looked up by the member itself. For a member
		/// named X, the description key is "NonEncryptedOptions_X_description".
		/// </summary>
		private List<MultipleChoiceSettingsControl.MultipleChoiceItem> GetNonEncryptedOptions_()
		{
			var res = new List<MultipleChoiceSettingsControl.MultipleChoiceItem>();
			// Enum.GetValues lists members in ascending order of their underlying values, so the
			// options follow the integers rather than the declaration order.
			foreach (ClientConstants.UnencryptedDeviceFallbackAction action in Enum.GetValues(typeof(ClientConstants.UnencryptedDeviceFallbackAction)))
			{
				var item = new MultipleChoiceSettingsControl.MultipleChoiceItem();
				item.Value = (int)action;
				// The option text is looked up from the enum member, while the description uses
				// the formatted key built below.
				item.Option = LocalizationUtils.GetString(resourceManager_, action);
				// This pattern matches Strings.NonEncryptedDevicesDescription, so the two must
				// change together if resource names change.
				var descriptionKey = String.Format("NonEncryptedOptions_{0}_description", action);
				item.Description = LocalizationUtils.GetString(resourceManager_, descriptionKey);
				res.Add(item);
			}
			return res;
		}

		/// <summary>
		/// Combines the three home-use settings into one description string.
		/// </summary>
		private string GetHomeUseGlobalDesc_()
		{
			// The access wording is computed before home use is checked, but it is only used when
			// home use is allowed.
			var readAccess = Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.MediaEncryption.AllowReadOnlyAccessAtHome.ToString(), homeUseOfDevicesContainer_))
								 ? LocalizationUtils.GetString(resourceManager_, Strings.ReadonlyAccess)
								 : LocalizationUtils.GetString(resourceManager_, Strings.FullAccess);
			// Example: home use true, password false and read-only true give the AllowAccessAtHome
			// text filled with the ReadonlyAccess wording. With home use false, the result is
			// DontAllowAccessAtHome whatever the other two values are.
			if (Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.MediaEncryption.AllowHomeUsage.ToString(), homeUseOfDevicesContainer_)))
			{
				if (Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.MediaEncryption.RequireMediaPasswordForAccessingMediaAtHome.ToString(), homeUseOfDevicesContainer_)))
				{
					// readAccess is passed as the format argument for the localized text.
					return LocalizationUtils.GetString(resourceManager_, Strings.AllowAccessAtHomeAndRequireMediaPassword, readAccess);
				}
				else
				{
					return LocalizationUtils.GetString(resourceManager_, Strings.AllowAccessAtHome, readAccess);
				}
			}
			else
			{
				return LocalizationUtils.GetString(resourceManager_, Strings.DontAllowAccessAtHome);
			}
		}

		private string GetLocalizedGlobalDescription_(MultipleChoiceSettingsControl control, SettingsPolicyProperties.MediaEncryption property)
		{
			// Reads the global policy body directly rather than through GetSetting_, so the
			// description shows the global value whatever the container's state. A null value
			// converts to 0 here and to false in the boolean overload.
			var val = Convert.ToInt32(globalSettingsPolicyBody_[property.ToString()]);
			return control.GetLocalizedGlobalDescription(val);
		}

		/// <summary>
		/// Used by both boolean sections, encryption permissions and device reintroduction.
		/// </summary>
		private string GetLocalizedGlobalDescription_(EncryptorBooleanSettingsControl control, SettingsPolicyProperties.MediaEncryption property)
		{
			var val = Convert.ToBoolean(globalSettingsPolicyBody_[property.ToString()]);
			return control.GetLocalizedGlobalDescription(val);
		}

		/// <summary>
		/// Any change writes all three home-use settings, including read-only access and the
		/// password flag while home use is off.
		/// </summary>
		private void homeUseOfDevicesContainer_StateChanged_(object sender, EventArgs e)
		{
			// Full access is never written. On load it is rebuilt as the inverse of read-only
			// access.
			SetSetting_(SettingsPolicyProperties.MediaEncryption.AllowHomeUsage.ToString(), homeUseOfDevicesControl_.AllowHomeUsage, homeUseOfDevicesContainer_.State);
			SetSetting_(SettingsPolicyProperties.MediaEncryption.AllowReadOnlyAccessAtHome.ToString(), homeUseOfDevicesControl_.AllowReadOnlyAccess, homeUseOfDevicesContainer_.State);
			SetSetting_(SettingsPolicyProperties.MediaEncryption.RequireMediaPasswordForAccessingMediaAtHome.ToString(), homeUseOfDevicesControl_.RequireMediaPassword, homeUseOfDevicesContainer_.State);
		}

		/// <summary>
		/// Value and State are both read when the event fires. A change of State alone therefore
		/// stores the unchanged value again under the new state.
		/// </summary>
		private void deviceReintroductionContainer_StateChanged_(object sender, EventArgs e)
		{
			SetSetting_(SettingsPolicyProperties.MediaEncryption.DeviceReintroduction.ToString(), deviceReintroduction_.Value, deviceReintroductionContainer_.State);
		}

		private void encryptionPermissionsContainer_StateChanged_(object sender, EventArgs e)
		{
			// Fires on a change of container State or of the editor's value, and writes the
			// boolean together with the current State.
			SetSetting_(SettingsPolicyProperties.MediaEncryption.EncryptionPermissions.ToString(), encryptionPermissions_.Value, encryptionPermissionsContainer_.State);
		}

		private void nonEncryptedDevicesContainer_StateChanged_(object sender, EventArgs e)
		{
			// Stores the selected option's integer, which is the enum member's value set in
			// GetNonEncryptedOptions_.
			SetSetting_(SettingsPolicyProperties.MediaEncryption.NonEncryptedDevicesFallbackAction.ToString(), nonEncryptedDevicesControl_.Value, nonEncryptedDevicesContainer_.State);
		}

		#region Component Designer generated code
		/// <summary>
		/// Disposing components also releases the grid-bag layout created with it. Child controls
		/// are disposed by the base Dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the containers and editors with placeholder text, RadioButtons on and State
		/// SpecificSettings. Localize_ and OnLoad later overwrite these. Layout is suspended while
		/// each control gets its grid-bag row and minimum size.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mediaEncryptionPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.homeUseOfDevicesContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.homeUseOfDevicesControl_ = new Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls.HomeUseOfDevicesControl();
			this.nonEncryptedDevicesContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.nonEncryptedDevicesControl_ = new Caltavex.UI.Common.Controls.SecurityPolicy.UIControls.MultipleChoiceSettingsControl();
			this.encryptionPermissionsContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.encryptionPermissions_ = new Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls.EncryptorBooleanSettingsControl();
			this.deviceReintroductionContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
			this.deviceReintroduction_ = new Caltavex.Protector.Admin.UI.Controls.SecurityPolicy.UIControls.EncryptorBooleanSettingsControl();
			this.pnlBottomFillter_ = new System.Windows.Forms.Panel();
			this.gblMediaEncryptionPanel_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.mediaEncryptionPanel_.SuspendLayout();
			this.homeUseOfDevicesContainer_.SuspendLayout();
			this.nonEncryptedDevicesContainer_.SuspendLayout();
			this.encryptionPermissionsContainer_.SuspendLayout();
			this.deviceReintroductionContainer_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gblMediaEncryptionPanel_)).BeginInit();
			this.SuspendLayout();
			// 
			// mediaEncryptionPanel_
			// 
			this.mediaEncryptionPanel_.Controls.Add(this.homeUseOfDevicesContainer_);
			this.mediaEncryptionPanel_.Controls.Add(this.nonEncryptedDevicesContainer_);
			this.mediaEncryptionPanel_.Controls.Add(this.encryptionPermissionsContainer_);
			this.mediaEncryptionPanel_.Controls.Add(this.deviceReintroductionContainer_);
			this.mediaEncryptionPanel_.Controls.Add(this.pnlBottomFillter_);
			this.mediaEncryptionPanel_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mediaEncryptionPanel_.Location = new System.Drawing.Point(0, 0);
			this.mediaEncryptionPanel_.Name = "_mediaEncryptionPanel";
			this.mediaEncryptionPanel_.PreferredSize = new System.Drawing.Size(585, 900);
			this.mediaEncryptionPanel_.Size = new System.Drawing.Size(585, 900);
			this.mediaEncryptionPanel_.TabIndex = 0;
			// 
			// homeUseOfDevicesContainer_
			// 
			this.gblMediaEncryptionPanel_.SetConstraints(this.homeUseOfDevicesContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.homeUseOfDevicesContainer_.Controls.Add(this.homeUseOfDevicesControl_);
			this.homeUseOfDevicesContainer_.Description = "";
			this.homeUseOfDevicesContainer_.DescriptionVisible = false;
			this.homeUseOfDevicesContainer_.EastMargin = 0;
			this.homeUseOfDevicesContainer_.GlobalDescription = "Global settings description";
			this.homeUseOfDevicesContainer_.GlobalRadioButtonText = "Global settings:";
			this.homeUseOfDevicesContainer_.Location = new System.Drawing.Point(0, 11);
			this.gblMediaEncryptionPanel_.SetMinimumSize(this.homeUseOfDevicesContainer_, new System.Drawing.Size(585, 188));
			this.homeUseOfDevicesContainer_.Name = "_homeUseOfDevicesContainer";
			this.homeUseOfDevicesContainer_.NorthMargin = 0;
			this.gblMediaEncryptionPanel_.SetPreferredSize(this.homeUseOfDevicesContainer_, new System.Drawing.Size(585, 188));
			this.homeUseOfDevicesContainer_.RadioButtons = true;
			this.homeUseOfDevicesContainer_.RadioButtonsOffset = 10;
			this.homeUseOfDevicesContainer_.Size = new System.Drawing.Size(585, 210);
			this.homeUseOfDevicesContainer_.SouthMargin = 0;
			this.homeUseOfDevicesContainer_.SpecificRadioButtonText = "Specific settings:";
			this.homeUseOfDevicesContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.SpecificSettings;
			this.homeUseOfDevicesContainer_.TabIndex = 1;
			this.homeUseOfDevicesContainer_.Title = "_homeUseOfDevicesContainer";
			this.homeUseOfDevicesContainer_.WestMargin = 0;
			// 
			// homeUseOfDevicesControl_
			// 
			this.homeUseOfDevicesControl_.AllowFullAccess = false;
			this.homeUseOfDevicesControl_.AllowHomeUsage = false;
			this.homeUseOfDevicesControl_.AllowReadOnlyAccess = false;
			this.homeUseOfDevicesControl_.Location = new System.Drawing.Point(10, 81);
			this.homeUseOfDevicesControl_.Name = "_homeUseOfDevicesControl";
			this.homeUseOfDevicesControl_.RequireMediaPassword = false;
			this.homeUseOfDevicesControl_.Size = new System.Drawing.Size(575, 129);
			this.homeUseOfDevicesControl_.TabIndex = 4;
			// 
			// nonEncryptedDevicesContainer_
			// 
			this.gblMediaEncryptionPanel_.SetConstraints(this.nonEncryptedDevicesContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.nonEncryptedDevicesContainer_.Controls.Add(this.nonEncryptedDevicesControl_);
			this.nonEncryptedDevicesContainer_.Description = "";
			this.nonEncryptedDevicesContainer_.DescriptionVisible = false;
			this.nonEncryptedDevicesContainer_.EastMargin = 0;
			this.nonEncryptedDevicesContainer_.GlobalDescription = "Global settings description";
			this.nonEncryptedDevicesContainer_.GlobalRadioButtonText = "Global settings:";
			this.nonEncryptedDevicesContainer_.Location = new System.Drawing.Point(0, 245);
			this.gblMediaEncryptionPanel_.SetMinimumSize(this.nonEncryptedDevicesContainer_, new System.Drawing.Size(458, 124));
			this.nonEncryptedDevicesContainer_.Name = "_nonEncryptedDevicesContainer";
			this.nonEncryptedDevicesContainer_.NorthMargin = 0;
			this.gblMediaEncryptionPanel_.SetPreferredSize(this.nonEncryptedDevicesContainer_, new System.Drawing.Size(458, 124));
			this.nonEncryptedDevicesContainer_.RadioButtons = true;
			this.nonEncryptedDevicesContainer_.RadioButtonsOffset = 10;
			this.nonEncryptedDevicesContainer_.Size = new System.Drawing.Size(585, 201);
			this.nonEncryptedDevicesContainer_.SouthMargin = 0;
			this.nonEncryptedDevicesContainer_.SpecificRadioButtonText = "Specific settings:";
			this.nonEncryptedDevicesContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.SpecificSettings;
			this.nonEncryptedDevicesContainer_.TabIndex = 1;
			this.nonEncryptedDevicesContainer_.Title = "_nonEncryptedDevicesContainer";
			this.nonEncryptedDevicesContainer_.WestMargin = 0;
			// 
			// nonEncryptedDevicesControl_
			// 
			this.nonEncryptedDevicesControl_.Indent = true;
			this.nonEncryptedDevicesControl_.Location = new System.Drawing.Point(10, 81);
			this.nonEncryptedDevicesControl_.Name = "nonEncryptedDevicesControl_";
			this.nonEncryptedDevicesControl_.ShowLink = false;
			this.nonEncryptedDevicesControl_.ShowTitle = false;
			this.nonEncryptedDevicesControl_.Size = new System.Drawing.Size(448, 43);
			this.nonEncryptedDevicesControl_.TabIndex = 4;
			this.nonEncryptedDevicesControl_.Value = ((int)(0));
			// 
			// encryptionPermissionsContainer_
			// 
			this.gblMediaEncryptionPanel_.SetConstraints(this.encryptionPermissionsContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.encryptionPermissionsContainer_.Controls.Add(this.encryptionPermissions_);
			this.encryptionPermissionsContainer_.Description = "";
			this.encryptionPermissionsContainer_.DescriptionVisible = false;
			this.encryptionPermissionsContainer_.EastMargin = 0;
			this.encryptionPermissionsContainer_.GlobalDescription = "Global settings description";
			this.encryptionPermissionsContainer_.GlobalRadioButtonText = "Global settings:";
			this.encryptionPermissionsContainer_.Location = new System.Drawing.Point(0, 397);
			this.gblMediaEncryptionPanel_.SetMinimumSize(this.encryptionPermissionsContainer_, new System.Drawing.Size(629, 154));
			this.encryptionPermissionsContainer_.Name = "_encryptionPermissionsContainer";
			this.encryptionPermissionsContainer_.NorthMargin = 0;
			this.gblMediaEncryptionPanel_.SetPreferredSize(this.encryptionPermissionsContainer_, new System.Drawing.Size(629, 154));
			this.encryptionPermissionsContainer_.RadioButtons = true;
			this.encryptionPermissionsContainer_.RadioButtonsOffset = 10;
			this.encryptionPermissionsContainer_.Size = new System.Drawing.Size(585, 176);
			this.encryptionPermissionsContainer_.SouthMargin = 0;
			this.encryptionPermissionsContainer_.SpecificRadioButtonText = "Specific settings:";
			this.encryptionPermissionsContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.SpecificSettings;
			this.encryptionPermissionsContainer_.TabIndex = 1;
			this.encryptionPermissionsContainer_.Title = "_encryptionPermissionsContainer";
			this.encryptionPermissionsContainer_.WestMargin = 0;
			// 
			// encryptionPermissions_
			// 
			this.encryptionPermissions_.FalseDescription = "_falseDescription";
			this.encryptionPermissions_.Indent = true;
			this.encryptionPermissions_.Location = new System.Drawing.Point(10, 81);
			this.encryptionPermissions_.Name = "_encryptionPermissions";
			this.encryptionPermissions_.Note = "_controlNote";
			this.encryptionPermissions_.NoteLinkText = "linkLabel1";
			this.encryptionPermissions_.RadioTextWidth = 592;
			this.encryptionPermissions_.ShowLink = false;
			this.encryptionPermissions_.ShowTitle = false;
			this.encryptionPermissions_.Size = new System.Drawing.Size(619, 73);
			this.encryptionPermissions_.TabIndex = 4;
			this.encryptionPermissions_.TrueDescription = "_trueDescription";
			this.encryptionPermissions_.Value = true;
			// 
			// deviceReintroductionContainer_
			// 
			this.gblMediaEncryptionPanel_.SetConstraints(this.deviceReintroductionContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.deviceReintroductionContainer_.Controls.Add(this.deviceReintroduction_);
			this.deviceReintroductionContainer_.Description = "";
			this.deviceReintroductionContainer_.DescriptionVisible = false;
			this.deviceReintroductionContainer_.EastMargin = 0;
			this.deviceReintroductionContainer_.GlobalDescription = "Global settings description";
			this.deviceReintroductionContainer_.GlobalRadioButtonText = "Global settings:";
			this.deviceReintroductionContainer_.Location = new System.Drawing.Point(0, 573);
			this.gblMediaEncryptionPanel_.SetMinimumSize(this.deviceReintroductionContainer_, new System.Drawing.Size(629, 154));
			this.deviceReintroductionContainer_.Name = "_deviceReintroductionContainer";
			this.deviceReintroductionContainer_.NorthMargin = 0;
			this.gblMediaEncryptionPanel_.SetPreferredSize(this.deviceReintroductionContainer_, new System.Drawing.Size(629, 154));
			this.deviceReintroductionContainer_.RadioButtons = true;
			this.deviceReintroductionContainer_.RadioButtonsOffset = 10;
			this.deviceReintroductionContainer_.Size = new System.Drawing.Size(585, 176);
			this.deviceReintroductionContainer_.SouthMargin = 0;
			this.deviceReintroductionContainer_.SpecificRadioButtonText = "Specific settings:";
			this.deviceReintroductionContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.SpecificSettings;
			this.deviceReintroductionContainer_.TabIndex = 1;
			this.deviceReintroductionContainer_.Title = "_deviceReintorductionContainer";
			this.deviceReintroductionContainer_.WestMargin = 0;
			// 
			// deviceReintroduction_
			// 
			this.deviceReintroduction_.FalseDescription = "_falseDescription";
			this.deviceReintroduction_.Indent = true;
			this.deviceReintroduction_.Location = new System.Drawing.Point(10, 81);
			this.deviceReintroduction_.Name = "_deviceReintroduction";
			this.deviceReintroduction_.Note = "_controlNote";
			this.deviceReintroduction_.NoteLinkText = "linkLabel1";
			this.deviceReintroduction_.RadioTextWidth = 592;
			this.deviceReintroduction_.ShowLink = false;
			this.deviceReintroduction_.ShowTitle = false;
			this.deviceReintroduction_.Size = new System.Drawing.Size(619, 73);
			this.deviceReintroduction_.TabIndex = 4;
			this.deviceReintroduction_.TrueDescription = "_trueDescription";
			this.deviceReintroduction_.Value = true;
			// 
			// pnlBottomFillter_
			// 
			this.gblMediaEncryptionPanel_.SetConstraints(this.pnlBottomFillter_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthEast, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlBottomFillter_.Location = new System.Drawing.Point(0, 749);
			this.gblMediaEncryptionPanel_.SetMinimumSize(this.pnlBottomFillter_, new System.Drawing.Size(585, 28));
			this.pnlBottomFillter_.Name = "_pnlBottomFillter";
			this.gblMediaEncryptionPanel_.SetPreferredSize(this.pnlBottomFillter_, new System.Drawing.Size(585, 28));
			this.pnlBottomFillter_.Size = new System.Drawing.Size(585, 28);
			this.pnlBottomFillter_.TabIndex = 2;
			// 
			// gblMediaEncryptionPanel_
			// 
			this.gblMediaEncryptionPanel_.ContainerControl = this.mediaEncryptionPanel_;
			this.gblMediaEncryptionPanel_.TopMargin = 10;
			// 
			// MediaEncryptionTab
			// 
			this.AutoScroll = true;
			this.Controls.Add(this.mediaEncryptionPanel_);
			this.Name = "MediaEncryptionTab";
			this.Size = new System.Drawing.Size(585, 900);
			this.mediaEncryptionPanel_.ResumeLayout(false);
			this.homeUseOfDevicesContainer_.ResumeLayout(false);
			this.nonEncryptedDevicesContainer_.ResumeLayout(false);
			this.encryptionPermissionsContainer_.ResumeLayout(false);
			this.deviceReintroductionContainer_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gblMediaEncryptionPanel_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Local Macros
		/// <summary>
		/// Resource keys for this tab's localized text.
		/// </summary>
		private abstract class Strings
		{
			/// <summary>
			/// Each key is passed to LocalizationUtils.GetString with resourceManager_. The class
			/// is abstract and only holds constants.
			/// </summary>
			public const string TabName = "SettingPolicyEditorForm_MediaEncryptionTab_Name";
			public const string HomeUseOfDeviceTitle = "SettingPolicyEditorForm_MediaEncryptionTab_HomeUseOfDeviceTitle";
			/// <summary>
			/// This key and AllowAccessAtHome are used with a format argument, which is the
			/// ReadonlyAccess or FullAccess text.
			/// </summary>
			public const string AllowAccessAtHomeAndRequireMediaPassword = "SettingPolicyEditorForm_MediaEncryptionTab_AllowAccessAtHomeAndRequireMediaPassword";
			public const string AllowAccessAtHome = "SettingPolicyEditorForm_MediaEncryptionTab_AllowAccessAtHome";
			public const string DontAllowAccessAtHome = "SettingPolicyEditorForm_MediaEncryptionTab_DontAllowAccessAtHome";
			/// <summary>
			/// This and ReadonlyAccess supply the access wording that GetHomeUseGlobalDesc_ inserts
			/// into the home-use description.
			/// </summary>
			public const string FullAccess = "SettingPolicyEditorForm_MediaEncryptionTab_FullAccess";
			public const string ReadonlyAccess = "SettingPolicyEditorForm_MediaEncryptionTab_ReadonlyAccess";
			public const string NonEncryptedDevicesTitle = "SettingPolicyEditorForm_MediaEncryptionTab_NonEncryptedDevicesTitle";
			public const string NonEncryptedDevicesBlockDevice = "SettingPolicyEditorForm_MediaEncryptionTab_NonEncryptedDevicesBlockDevice";
			public const string NonEncryptedDevicesNote = "SettingPolicyEditorForm_MediaEncryptionTab_NonEncryptedDevicesNote";
			public const string NonEncryptedDevicesExplanation = "SettingPolicyEditorForm_MediaEncryptionTab_NonEncryptedDevicesExplanation";
			/// <summary>
			/// A format pattern rather than a plain key: its {0} is filled with the enum member
			/// name.
			/// </summary>
			public const string NonEncryptedDevicesDescription = "NonEncryptedOptions_{0}_description";
			public const string EncryptionPermissionsTitle = "SettingPolicyEditorForm_MediaEncryptionTab_EncryptionPermissionsTitle";
			public const string EncryptionPermissionsAllowUsers = "SettingPolicyEditorForm_MediaEncryptionTab_EncryptionPermissionsAllowUsers";
			public const string EncryptionPermissionsBlockUsers = "SettingPolicyEditorForm_MediaEncryptionTab_EncryptionPermissionsBlockUsers";
			public const string EncryptionPermissionsNote = "SettingPolicyEditorForm_MediaEncryptionTab_EncryptionPermissionsNote";
			/// <summary>
			/// These reintroduction keys are still localized while the section is hidden by
			/// licensing, because Localize_ runs before visibility is set.
			/// </summary>
			public const string DeviceReintroductionTitle = "SettingPolicyEditorForm_MediaEncryptionTab_DeviceReintroductionTitle";
			public const string DeviceReintroductionAllowVirusScan = "SettingPolicyEditorForm_MediaEncryptionTab_DeviceReintroductionAllowVirusScan";
			public const string DeviceReintroductionBlockUsers = "SettingPolicyEditorForm_MediaEncryptionTab_DeviceReintroductionBlockUsers";
			public const string DeviceReintroductionNote = "SettingPolicyEditorForm_MediaEncryptionTab_DeviceReintroductionNote";
		}
		#endregion
	}
}
