/*
 * Edits whether active devices may be disconnected, shown as a DisconnectingDevicesControl inside
 * a container that switches between the global and a specific setting. Initialize localizes the
 * texts and builds the global description from the global policy value. LoadSettingsPolicyCore
 * fills the checkbox through GetSetting_. OnLoad sets up the container according to
 * SpecificPolicyAvailable_ and then wires the events. From then on, every change to the checkbox
 * or to the container state is written at once through SetSetting_ and reported through
 * OnSettingsChanged_.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Caltavex.Common.Policy;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls.Layout;

using Caltavex.Utils.Resources;

using Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls;

using HelpTopics = Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.HelpTopics;
using Caltavex.UI.Common.Controls.Basic;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
	public class PortAndDeviceControlTab : BaseClientSettingsTab
	{
		#region Private Vars
        /// <summary>
        /// Resource names passed to LocalizationUtils.GetString.
        /// </summary>
        private static class Strings
        {
            public const string TAB_NAME_KEY = "SettingPolicyEditorForm_Tabs_PortAndDeviceControlTabName";
            public const string DISCONNECTING_ACTIVE_DEVICE_CAPTION = "SettingPolicyEditorForm_Tabs_DisconnectingActiveDevicesCaption";
        }

		private System.ComponentModel.IContainer components;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel contentsPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout contentsPanelLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pushupPanel_;
		private Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl disconnectingDevicesContainer_;
		private Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls.DisconnectingDevicesControl disconnectingDevicesControl_;
		#endregion

		#region Constructor

		public PortAndDeviceControlTab()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            // Turns on user painting and optimized double buffering, and UpdateStyles applies
            // them, which reduces flicker while the tab scrolls or resizes.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | 
                     ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
		}
		#endregion

		#region Panel handling code
		#region Load code
		protected override void LoadSettingsPolicyCore()
		{
			base.LoadSettingsPolicyCore();
			// Convert.ToBoolean turns the stored object into the checkbox state; a null value
			// becomes false.
			disconnectingDevicesControl_.AllowSurpriseRemoval = 
				Convert.ToBoolean(GetSetting_(SettingsPolicyProperties.PortsAndDevices.DisconnectingActiveDevices.ToString(), disconnectingDevicesContainer_));
		}
		public override void Initialize()
		{
			base.Initialize();
			this.tabName_ = LocalizationUtils.GetString(resourceManager_, Strings.TAB_NAME_KEY);

            // Localize containers with overridden global description.
            disconnectingDevicesContainer_.Title = 
                LocalizationUtils.GetString(resourceManager_, Strings.DISCONNECTING_ACTIVE_DEVICE_CAPTION);
            
            disconnectingDevicesControl_.Localize(resourceManager_);

            // Reads the global value directly, not the effective one, so the description always
            // shows what the global policy says. This requires globalSettingsPolicyBody_ to be set
            // before Initialize runs.
            bool disconnectingDevices =
                Convert.ToBoolean(globalSettingsPolicyBody_[SettingsPolicyProperties.PortsAndDevices.DisconnectingActiveDevices.ToString()]);
			disconnectingDevicesContainer_.GlobalDescription =
                DisconnectingDevicesControl.GetLocalizedGlobalDescription(resourceManager_, disconnectingDevices);
            disconnectingDevicesContainer_.GlobalRadioButtonText =
                LocalizationUtils.GetString(resourceManager_, "SettingPolicyEditorForm_GlobalSettingsLabel");
            disconnectingDevicesContainer_.SpecificRadioButtonText =
                LocalizationUtils.GetString(resourceManager_, "SettingPolicyEditorForm_SpecificSettingsLabel");
        }
        #endregion
        #region Properties
		public override string HelpTopic
		{
			get
			{
				return HelpTopics.PolicyWorld.SettingsPolicy.PortAndDeviceTab;
			}
		}
        /// <summary>
        /// Only the setter is overridden, so reads use the base getter. The container is enabled or
        /// disabled together with the tab.
        /// </summary>
        public override bool Editable
        {
            set
            {
                base.Editable = value;
                this.disconnectingDevicesContainer_.Enabled = value;
            }
        }
        #endregion
		#region Miscellaneous overridables
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
            // When a specific policy is available, the global/specific radios are shown and the
            // container is indented. Otherwise the radios are hidden and the state is forced to
            // UseSpecific, which CheckedChanged_ later passes to SetSetting_. These changes are
            // made before the handlers below are attached.
            disconnectingDevicesContainer_.RadioButtons = SpecificPolicyAvailable_;
            if(SpecificPolicyAvailable_){
                disconnectingDevicesContainer_.WestMargin = DefaultIndentation_;
            }else{
                disconnectingDevicesContainer_.State = GlobalSpecificSettingsControl.SettingsState.UseSpecific;
            }

            // The pushup panel gets the vertical weight in the grid layout, so it soaks up spare
            // height and keeps the container at the top. This replaces its designer size of 0x0
            // with 2x2.
            contentsPanelLayout_.SetMinimumSize(pushupPanel_, new Size(2, 2));
			contentsPanelLayout_.SetPreferredSize(pushupPanel_, new Size(2, 2));

            // Setting the scroll minimum to the layout's minimum size makes scrollbars appear once
            // the tab is smaller than its content. OnResize and OnFontChanged repeat this.
            AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);

			// Both events share one handler, so toggling the checkbox or switching between global
			// and specific stores the value and the state together.
			disconnectingDevicesControl_.CheckedChanged += CheckedChanged_;
			disconnectingDevicesContainer_.StateChanged += CheckedChanged_;
		}

		private void CheckedChanged_(object sender, EventArgs e)
		{
			// Stores the value on every change instead of waiting for a save step. The current
			// container state decides whether the value applies as global or specific.
			SetSetting_(SettingsPolicyProperties.PortsAndDevices.DisconnectingActiveDevices.ToString(), disconnectingDevicesControl_.AllowSurpriseRemoval, disconnectingDevicesContainer_.State);
			OnSettingsChanged_();
		}


		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
			AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);
			// Lays the container out again so its children follow the new size.
			contentsPanelLayout_.LayoutContainer();
		}
		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged (e);
			AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);
		}
		#endregion
		#endregion
		#region Disposal code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            Syncfusion.Windows.Forms.Tools.GridBagConstraints gridBagConstraints9 = new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false);
            Syncfusion.Windows.Forms.Tools.GridBagConstraints gridBagConstraints10 = new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false);
            this.contentsPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pushupPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.contentsPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.disconnectingDevicesContainer_ = new Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl();
            this.disconnectingDevicesControl_ = new Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls.DisconnectingDevicesControl();
            this.contentsPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).BeginInit();
            this.disconnectingDevicesContainer_.SuspendLayout();
            this.SuspendLayout();
            // 
            // _contentsPanel
            // 
            this.contentsPanel_.Controls.Add(this.disconnectingDevicesContainer_);
            this.contentsPanel_.Controls.Add(this.pushupPanel_);
            this.contentsPanel_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentsPanel_.Location = new System.Drawing.Point(0, 0);
            this.contentsPanel_.Name = "_contentsPanel";
            this.contentsPanel_.PreferredSize = new System.Drawing.Size(536, 169);
            this.contentsPanel_.Size = new System.Drawing.Size(536, 169);
            this.contentsPanel_.TabIndex = 0;
            // 
            // _pushupPanel
            // 
            this.contentsPanelLayout_.SetConstraints(this.pushupPanel_, gridBagConstraints9);
            this.pushupPanel_.Location = new System.Drawing.Point(0, 0);
            this.pushupPanel_.Name = "_pushupPanel";
            this.pushupPanel_.PreferredSize = new System.Drawing.Size(0, 0);
            this.pushupPanel_.Size = new System.Drawing.Size(0, 0);
            this.pushupPanel_.TabIndex = 5;
            // 
            // contentsPanelLayout_
            // 
            this.contentsPanelLayout_.ContainerControl = this.contentsPanel_;
            this.contentsPanelLayout_.TopMargin = 10;
            // 
            // disconnectingDevicesContainer_
            // 
            this.disconnectingDevicesContainer_.Controls.Add(this.disconnectingDevicesControl_);
            this.disconnectingDevicesContainer_.Description = "";
            this.disconnectingDevicesContainer_.DescriptionVisible = false;
            this.disconnectingDevicesContainer_.EastMargin = 0;
            this.disconnectingDevicesContainer_.GlobalDescription = "Global settings description";
            this.disconnectingDevicesContainer_.GlobalRadioButtonText = "Global settings:";
            this.contentsPanelLayout_.SetConstraints(this.disconnectingDevicesContainer_, gridBagConstraints10);
            this.disconnectingDevicesContainer_.Location = new System.Drawing.Point(0, 10);
            this.disconnectingDevicesContainer_.Name = "_disconnectingDevicesContainer";
            this.disconnectingDevicesContainer_.NorthMargin = 0;
            this.disconnectingDevicesContainer_.RadioButtons = true;
            this.disconnectingDevicesContainer_.RadioButtonsOffset = 10;
            this.disconnectingDevicesContainer_.Size = new System.Drawing.Size(536, 138);
            this.disconnectingDevicesContainer_.SouthMargin = 0;
            this.disconnectingDevicesContainer_.SpecificRadioButtonText = "Specific settings:";
            this.disconnectingDevicesContainer_.State = Caltavex.UI.Common.Controls.Basic.GlobalSpecificSettingsControl.SettingsState.UseGlobal;
            this.disconnectingDevicesContainer_.TabIndex = 6;
            this.disconnectingDevicesContainer_.Title = "_disconnectingDevicesTitle";
            this.disconnectingDevicesContainer_.WestMargin = 0;
            // 
            // disconnectingDevicesControl_
            // 
            this.disconnectingDevicesControl_.AllowSurpriseRemoval = false;
            this.disconnectingDevicesControl_.Location = new System.Drawing.Point(10, 81);
            this.disconnectingDevicesControl_.Name = "_disconnectingDevicesControl";
            this.disconnectingDevicesControl_.Size = new System.Drawing.Size(526, 57);
            this.disconnectingDevicesControl_.TabIndex = 7;
            // 
            // PortAndDeviceControlTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.Controls.Add(this.contentsPanel_);
            this.Name = "PortAndDeviceControlTab";
            this.Size = new System.Drawing.Size(536, 169);
            this.contentsPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).EndInit();
            this.disconnectingDevicesContainer_.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
