/*
 * Lets an administrator allow or block unmanaged mobile devices through a single two-choice radio
 * control. Initialize sets the tab title and the radio texts, LoadSettingsPolicyCore copies the
 * global policy value into the control, a radio change only marks the settings as changed, and
 * Save writes the current choice back as the UnmanagedDeviceBehavior setting.
 */
using System;

using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;

using Caltavex.Utils.Resources;

using Caltavex.Common.Policy;

using Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls;

using HelpTopics = Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.HelpTopics;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{

	public class MobileControlTab : BaseClientSettingsTab
	{
		#region Strings enum

		/// <summary>
		/// Members are used as keys for LocalizationUtils.GetString&lt;Strings&gt;, so each text
		/// shown on the tab is looked up by member.
		/// </summary>
		private enum Strings
		{
			TabTitle,
			UnmanagedMobileDevicesDesc,
			AllowRadioText,
			BlockRadioText,
			UnmanagedMobileDevicesTitle,
	
		}

		#endregion

		#region Designer variables

		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout contentsPanelLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pushupPanel_;
		private Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls.BooleanRadioControl mobileBooleanRadioControl_;

		#endregion

		#region Constructor

		public MobileControlTab()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}


		#endregion
		#region Public Methods

		public override void Initialize()
		{
			base.Initialize();
			this.tabName_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.TabTitle);

			// Block text is passed before Allow text; Load and Save both treat a control Value of
			// true as Allow and false as Block.
			mobileBooleanRadioControl_.init(LocalizationUtils.GetString<Strings>(resourceManager_, Strings.BlockRadioText),
				LocalizationUtils.GetString<Strings>(resourceManager_, Strings.AllowRadioText),
				LocalizationUtils.GetString<Strings>(resourceManager_, Strings.UnmanagedMobileDevicesTitle),
				LocalizationUtils.GetString<Strings>(resourceManager_, Strings.UnmanagedMobileDevicesDesc));

		}
		#endregion

		#region Properties

		public override string HelpTopic
		{
			get
			{
				return HelpTopics.PolicyWorld.SettingsPolicy.MobileControlTab;
			}
		}
        #endregion

		#region Panel handling code

		public override void Save()
		{
			// Maps true to Allow and false to Block. This tab has no global/specific container, so
			// the setting is always stored with the UseGlobal state.
			SecurityActions tempController = mobileBooleanRadioControl_.Value?SecurityActions.Allow : SecurityActions.Block;
			SetSetting_(SettingsPolicyProperties.ExchangeController.UnmanagedDeviceBehavior.ToString(), tempController, GlobalSpecificSettingsControl.SettingsState.UseGlobal);
		}

		#region Load code
	
		protected override void LoadSettingsPolicyCore()
		{
			base.LoadSettingsPolicyCore ();
			try
			{
				// A failed lookup or cast is caught below and only traced, leaving the control at
				// its previous value, which is the designer default of true (Allow) on a first
				// load. Any stored action other than Allow shows as false.
				SecurityActions tempController = (SecurityActions) globalSettingsPolicyBody_[SettingsPolicyProperties.ExchangeController.UnmanagedDeviceBehavior.ToString()];
				mobileBooleanRadioControl_.Value = (tempController == SecurityActions.Allow);
			}
			catch (Exception e)
			{
				tracer_.Error(e, "Error while loading UnmanagedDeviceBehavior item config");
			}
        }


        #endregion
		#region Miscellaneous overridables
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// The handler only raises OnSettingsChanged_; the chosen value is not written until
			// Save runs.
			mobileBooleanRadioControl_.CheckedChanged += CheckedChanged_;
		}

		private void CheckedChanged_(object sender, EventArgs e)
		{
			OnSettingsChanged_();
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
            Syncfusion.Windows.Forms.Tools.GridBagConstraints gridBagConstraints16 = new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false);
            System.Drawing.Size size24 = new System.Drawing.Size(622, 98);
            Syncfusion.Windows.Forms.Tools.GridBagConstraints gridBagConstraints17 = new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false);
            System.Drawing.Size size25 = new System.Drawing.Size(50, 101);
            System.Drawing.Size size26 = new System.Drawing.Size(50, 101);
            this.contentsPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pushupPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.mobileBooleanRadioControl_ = new Caltavex.Protector.Admin.App.UI.GlobalPolicy.Controls.BooleanRadioControl();
            ((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // contentsPanelLayout_
            // 
            this.contentsPanelLayout_.BottomMargin = 10;
            this.contentsPanelLayout_.ContainerControl = this;
            this.contentsPanelLayout_.HorzFarMargin = 10;
            this.contentsPanelLayout_.HorzNearMargin = 10;
            this.contentsPanelLayout_.TopMargin = 10;
            this.contentsPanelLayout_.SetConstraints(this.pushupPanel_, gridBagConstraints17);
            this.pushupPanel_.Location = new System.Drawing.Point(358, 108);
            this.contentsPanelLayout_.SetMinimumSize(this.pushupPanel_, size25);
            this.pushupPanel_.Name = "pushupPanel_";
            this.contentsPanelLayout_.SetPreferredSize(this.pushupPanel_, size26);
            this.pushupPanel_.PreferredSize = new System.Drawing.Size(50, 101);
            this.pushupPanel_.Size = new System.Drawing.Size(50, 101);
            this.pushupPanel_.TabIndex = 10;
            // 
            // mobileBooleanRadioControl_
            // 
            this.contentsPanelLayout_.SetConstraints(this.mobileBooleanRadioControl_, gridBagConstraints16);
            this.mobileBooleanRadioControl_.Location = new System.Drawing.Point(10, 10);
            this.contentsPanelLayout_.SetMinimumSize(this.mobileBooleanRadioControl_, size24);
            this.mobileBooleanRadioControl_.Name = "mobileBooleanRadioControl_";
            this.contentsPanelLayout_.SetPreferredSize(this.mobileBooleanRadioControl_, new System.Drawing.Size(622, 98));
            this.mobileBooleanRadioControl_.Size = new System.Drawing.Size(747, 98);
            this.mobileBooleanRadioControl_.TabIndex = 11;
            this.mobileBooleanRadioControl_.Value = true;
            // 
            // MobileControlTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mobileBooleanRadioControl_);
            this.Controls.Add(this.pushupPanel_);
            this.Name = "MobileControlTab";
            this.Size = new System.Drawing.Size(767, 219);
            ((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion
    }
}
