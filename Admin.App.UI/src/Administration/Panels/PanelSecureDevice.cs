/*
 * Lets an administrator choose between no secure-device integration and integration through a
 * provider at a server URL, and keeps the panel in step with the provider manager service. Init
 * fetches the manager from the common service registry, localizes the labels and loads any
 * provider configuration the manager already holds, so the server box and the integration choice
 * show it. The configure dialog calls back into VlidateProviderServer_, which wraps the entered
 * URL in a configuration and passes it to ValidateProvider_; that method disconnects the current
 * provider, asks the manager for a new one and records the configuration on success.
 * providerConfigAsString_ is the state that HasProvider_, Disconnect_ and UpdateConfiguration_
 * share.
 */
namespace Caltavex.Protector.Admin.App.UI.Administration.Panels
{
	using System;
	using System.Collections.Generic;

	using Caltavex.Common.Device;
	using Caltavex.Protector.Admin.App.UI.Controls;
	using Caltavex.Utils.Config;
	using Caltavex.Utils.DependencyInjection;
	using Caltavex.Utils.Resources;
	using Caltavex.Utils.Services;
	using Caltavex.Utils.Trace;

	public class PanelSecureDevice : System.Windows.Forms.UserControl, IAdministrationPanel
	{
		#region Strings

		/// <summary>
		/// These are resource keys, not display text; Localize_ looks each one up in
		/// resourceManager_.
		/// </summary>
		private static class Strings
		{
			public const string NO_INTEGRATION = "PanelSecureDevice_noIntegrationtRadioButton";
			public const string INTEGRATION = "PanelSecureDevice_integrationRadioButton";
			public const string CONFIGURE_LAYOUT = "PanelSecureDevice_configureLayoutXPButton";
			public const string SECURE_DEVICE = "PanelSecureDevice_secureDeviceGroupBox";
			public const string SERVER = "PanelSecureDevice_serverLbl";
		}

		#endregion

		#region Members

		private readonly System.Resources.ResourceManager resourceManager_;

		private ISecureDeviceProviderManager deviceProviderManager_;

		private Tracer tracer_;
		/// <summary>
		/// Serialized configuration of the provider the panel treats as connected; empty means
		/// none. Only UpdateConfiguration_ sets it, and only a successful Disconnect_ clears it.
		/// </summary>
		private string providerConfigAsString_ = string.Empty;

		#endregion

		#region Construction

		public PanelSecureDevice()
		{
			this.InitializeComponent();

			this.resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
		}

		#endregion

		#region IAdministrationPanel interface

		/// <summary>
		/// Must run before the panel is used, because deviceProviderManager_ and tracer_ stay null
		/// until then and the dialog callback and CommitChanges both use them.
		/// </summary>
		public void Init(ISettingsManager settingMgr, Tracer tracer)
		{
			this.tracer_ = tracer;

			// Initialize the SecureDeviceProviderManager
			IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
			this.deviceProviderManager_ = serviceRegistry.GetService<ISecureDeviceProviderManager>("SecureDeviceProviderManager");
			this.Localize_();

			// Server URL:
			this.serverTextBox_.TextBoxArea.Text = string.Empty;

			// Provider:
			string providerConfiguration = this.deviceProviderManager_.GetProviderConfigurationAsString();

			// A null or empty string means no provider, so the server box stays blank and
			// providerConfigAsString_ stays empty.
			if (providerConfiguration != null && !providerConfiguration.Equals(string.Empty))
			{
				// Add to Config
				this.UpdateConfiguration_(providerConfiguration);
			}

			// Must come after UpdateConfiguration_, because HasProvider_ reads the field that call
			// sets.
			this.integrationRadioButton_.Checked = this.HasProvider_;
		}

		public AdministrationSettingsPages PageId
		{
			get { return AdministrationSettingsPages.SecureDevice; }
		}

		public bool Dirty
		{
			get { return false; }
		}

		public void CommitChanges()
		{
			// The integration case needs no work here, because ValidateProvider_ already created
			// the provider when the dialog's URL was accepted.
			if (this.noIntegrationtRadioButton_.Checked)
			{
				this.Disconnect_();
			}

			// integration commited by validate change
		}

		public void PostCommitChanges(out bool restartNeeded)
		{
			restartNeeded = false;
		}

		public bool Validate(out bool showErrors, out ICollection<string> validationErrorStrings)
		{
			validationErrorStrings = new List<string>();
			showErrors = true;

			return true;
		}

		public string HelpTopic
		{
			get { return HelpTopics.CommonAppControls.Administration.SecureDevicePanel; }
		}

		#endregion

		#region Properties
		private bool HasProvider_
		{
			get
			{
				return (this.providerConfigAsString_ != null) &&
								!this.providerConfigAsString_.Equals(string.Empty);
			}
		}
		#endregion

		#region Localization
		private void Localize_()
		{
			this.Font = LocalizationUtils.NormalFont;

			this.noIntegrationtRadioButton_.Text =
				LocalizationUtils.GetString(this.resourceManager_, Strings.NO_INTEGRATION);
			this.integrationRadioButton_.Text =
				LocalizationUtils.GetString(this.resourceManager_, Strings.INTEGRATION);
			this.configureLayoutXPButton_.Text =
				LocalizationUtils.GetString(this.resourceManager_, Strings.CONFIGURE_LAYOUT);
			this.secureDeviceGroupBox_.Text =
				LocalizationUtils.GetString(this.resourceManager_, Strings.SECURE_DEVICE);
			this.serverLbl_.Text =
				LocalizationUtils.GetString(this.resourceManager_, Strings.SERVER);
		}
		#endregion

		#region Event handlers

		private void PanelSecureDevice_Load(object sender, System.EventArgs e)
		{
			// Aligns the configure button with the radio buttons on load; the designer checks the
			// no-integration option by default.
			this.integrationRadioButton_CheckedChanged_(sender, e);
		}

		private void configureLayoutXPButton_Click_(object sender, System.EventArgs e)
		{
			// A provider is created while this dialog is open, through the callback, not at commit
			// time.
			using (Dialogs.ChangeSecureDeviceIntegrationServerDialog dialog =
				new Dialogs.ChangeSecureDeviceIntegrationServerDialog(
				this.VlidateProviderServer_, this.tracer_))
			{
				dialog.ShowDialog();
			}
		}

		private void integrationRadioButton_CheckedChanged_(object sender, EventArgs e)
		{
			this.configureLayoutXPButton_.Enabled = this.integrationRadioButton_.Checked;
		}

		/// <summary>
		/// sender is cast directly, so only the dialog may invoke this. The configuration is
		/// disposed on return, after ValidateProvider_ has stored its text through ToString.
		/// </summary>
		private bool VlidateProviderServer_(object sender, EventArgs e)
		{
			Dialogs.ChangeSecureDeviceIntegrationServerDialog dialog =
				(Dialogs.ChangeSecureDeviceIntegrationServerDialog)sender;

			using (ReadWriteMemoryConfiguration readWriteConfig =
				   new ReadWriteMemoryConfiguration())
			{
				readWriteConfig.AcquireModificationLock();
				readWriteConfig["serverUrl"] = dialog.ServerUrl;
				readWriteConfig.ReleaseModificationLock();

				return this.ValidateProvider_(readWriteConfig);
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Disconnects first, so if creation fails or throws, no provider is left connected.
		/// Exceptions from CreateProvider are logged and give false.
		/// </summary>
		private bool ValidateProvider_(IConfiguration config)
		{
			// Need to Disconnect, Find new Provider and Connect.

			this.Disconnect_();
			bool success = false;
			try
			{
				if (config != null)
				{
					// A null config skips creation and returns false.
					success = this.deviceProviderManager_.CreateProvider(config);
				}
			}
			catch (Exception ex)
			{
				this.tracer_.Error(ex, "Failed to create Provider");
			}

			if (success)
			{
				this.UpdateConfiguration_(config);
			}

			return success;
		}

		private void UpdateConfiguration_(string strConfig)
		{
			using (IConfiguration config = ConfigurationUtils.CreateFromString(strConfig))
			{

				this.UpdateConfiguration_(config);
			}
		}

		private void UpdateConfiguration_(IConfiguration config)
		{

			// A configuration without a serverUrl item changes neither the text box nor
			// providerConfigAsString_, so HasProvider_ stays as before.
			if (config.HasItem("serverUrl"))
			{
				this.serverTextBox_.TextBoxArea.Text = config["serverUrl"] as string;
				this.providerConfigAsString_ = config.ToString();
			}
		}

		private void Disconnect_()
		{
			if (!this.HasProvider_)
			{
				return;
			}

			try
			{
				this.deviceProviderManager_.RemoveExistingProvider();
				// Cleared only after removal succeeds; if RemoveExistingProvider throws, the error
				// is logged and HasProvider_ stays true.
				this.providerConfigAsString_ = string.Empty;
			}
			catch (Exception ex)
			{
				this.tracer_.Error(ex, "Failed to Disconnect");
			}
		}

		#endregion

		#region Disposal

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the GridBagLayouts and the server text box created in
			// InitializeComponent.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Components

		private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutGroupBox secureDeviceGroupBox_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout secureDeviceGroupBoxGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton noIntegrationtRadioButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutRadioButton integrationRadioButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton configureLayoutXPButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel serverLbl_;
		private Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox serverTextBox_;
		private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel instructionAutoHeightLabel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel integrationServerInfoPnl_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout integrationServerInfoPnlGridBagLayout_;
		private System.ComponentModel.IContainer components;

		#endregion

		#region InitializeComponent

		/// <summary>
		/// The group box lays out the instruction label in row 0, the radio buttons in rows 1 and 2
		/// with the configure button beside integration, and the disabled, read-only server panel
		/// in row 3. Localize_ and Init replace the designer text.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.secureDeviceGroupBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
			this.integrationServerInfoPnl_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.serverLbl_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.serverTextBox_ = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
			this.instructionAutoHeightLabel_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
			this.configureLayoutXPButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.integrationRadioButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.noIntegrationtRadioButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutRadioButton();
			this.secureDeviceGroupBoxGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.integrationServerInfoPnlGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
			this.secureDeviceGroupBox_.SuspendLayout();
			this.integrationServerInfoPnl_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.serverTextBox_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.secureDeviceGroupBoxGridBagLayout_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.integrationServerInfoPnlGridBagLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// mainGridBagLayout_
			// 
			this.mainGridBagLayout_.BottomMargin = 5;
			this.mainGridBagLayout_.ContainerControl = this;
			this.mainGridBagLayout_.HorzFarMargin = 5;
			this.mainGridBagLayout_.HorzNearMargin = 5;
			this.mainGridBagLayout_.TopMargin = 5;
			// 
			// secureDeviceGroupBox_
			// 
			this.mainGridBagLayout_.SetConstraints(this.secureDeviceGroupBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0));
			this.secureDeviceGroupBox_.Controls.Add(this.integrationServerInfoPnl_);
			this.secureDeviceGroupBox_.Controls.Add(this.instructionAutoHeightLabel_);
			this.secureDeviceGroupBox_.Controls.Add(this.configureLayoutXPButton_);
			this.secureDeviceGroupBox_.Controls.Add(this.integrationRadioButton_);
			this.secureDeviceGroupBox_.Controls.Add(this.noIntegrationtRadioButton_);
			this.secureDeviceGroupBox_.Location = new System.Drawing.Point(5, 5);
			this.mainGridBagLayout_.SetMinimumSize(this.secureDeviceGroupBox_, new System.Drawing.Size(553, 275));
			this.secureDeviceGroupBox_.Name = "_secureDeviceGroupBox";
			this.secureDeviceGroupBox_.PreferredSize = new System.Drawing.Size(553, 275);
			this.mainGridBagLayout_.SetPreferredSize(this.secureDeviceGroupBox_, new System.Drawing.Size(553, 275));
			this.secureDeviceGroupBox_.Size = new System.Drawing.Size(553, 275);
			this.secureDeviceGroupBox_.TabIndex = 0;
			this.secureDeviceGroupBox_.TabStop = false;
			this.secureDeviceGroupBox_.Text = "_secureDeviceGroupBox";
			// 
			// integrationServerInfoPnl_
			// 
			this.secureDeviceGroupBoxGridBagLayout_.SetConstraints(this.integrationServerInfoPnl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0));
			this.integrationServerInfoPnl_.Controls.Add(this.serverLbl_);
			this.integrationServerInfoPnl_.Controls.Add(this.serverTextBox_);
			this.integrationServerInfoPnl_.Location = new System.Drawing.Point(15, 114);
			this.secureDeviceGroupBoxGridBagLayout_.SetMinimumSize(this.integrationServerInfoPnl_, new System.Drawing.Size(523, 49));
			this.integrationServerInfoPnl_.Name = "_integrationServerInfoPnl";
			this.secureDeviceGroupBoxGridBagLayout_.SetPreferredSize(this.integrationServerInfoPnl_, new System.Drawing.Size(523, 49));
			this.integrationServerInfoPnl_.PreferredSize = new System.Drawing.Size(523, 49);
			this.integrationServerInfoPnl_.Size = new System.Drawing.Size(523, 49);
			this.integrationServerInfoPnl_.TabIndex = 5;
			// 
			// serverLbl_
			// 
			this.serverLbl_.AutoSize = true;
			this.integrationServerInfoPnlGridBagLayout_.SetConstraints(this.serverLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0));
			this.serverLbl_.Location = new System.Drawing.Point(0, 0);
			this.serverLbl_.Name = "_serverLbl";
			this.serverLbl_.Size = new System.Drawing.Size(57, 13);
			this.serverLbl_.TabIndex = 1;
			this.serverLbl_.Text = "Server Url:";
			// 
			// serverTextBox_
			// 
			this.integrationServerInfoPnlGridBagLayout_.SetConstraints(this.serverTextBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0));
			this.serverTextBox_.DropDownButton = null;
			this.serverTextBox_.Enabled = false;
			this.serverTextBox_.Location = new System.Drawing.Point(62, 0);
			this.integrationServerInfoPnlGridBagLayout_.SetMinimumSize(this.serverTextBox_, new System.Drawing.Size(461, 20));
			this.serverTextBox_.Name = "_serverTextBox";
			this.integrationServerInfoPnlGridBagLayout_.SetPreferredSize(this.serverTextBox_, new System.Drawing.Size(461, 20));
			this.serverTextBox_.Size = new System.Drawing.Size(461, 20);
			this.serverTextBox_.TabIndex = 4;
			this.serverTextBox_.TextBoxArea.Name = "";
			this.serverTextBox_.TextBoxArea.RawText = "http://integration-server.example";
			this.serverTextBox_.TextBoxArea.ReadOnly = true;
			this.serverTextBox_.TextBoxArea.TabIndex = 0;
			// 
			// instructionAutoHeightLabel_
			// 
			this.secureDeviceGroupBoxGridBagLayout_.SetConstraints(this.instructionAutoHeightLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0));
			this.instructionAutoHeightLabel_.Location = new System.Drawing.Point(15, 25);
			this.instructionAutoHeightLabel_.Name = "_instructionAutoHeightLabel";
			this.instructionAutoHeightLabel_.Size = new System.Drawing.Size(256, 14);
			this.instructionAutoHeightLabel_.TabIndex = 3;
			// 
			// configureLayoutXPButton_
			// 
			this.configureLayoutXPButton_.AutoSize = true;
			this.secureDeviceGroupBoxGridBagLayout_.SetConstraints(this.configureLayoutXPButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0));
			this.configureLayoutXPButton_.HGap = 15;
			this.configureLayoutXPButton_.Location = new System.Drawing.Point(202, 76);
			this.configureLayoutXPButton_.Name = "_configureLayoutXPButton";
			this.configureLayoutXPButton_.Size = new System.Drawing.Size(96, 23);
			this.configureLayoutXPButton_.TabIndex = 2;
			this.configureLayoutXPButton_.Text = "Configure...";
			this.configureLayoutXPButton_.Click += new System.EventHandler(this.configureLayoutXPButton_Click_);
			// 
			// integrationRadioButton_
			// 
			this.integrationRadioButton_.AutoSize = true;
			this.secureDeviceGroupBoxGridBagLayout_.SetConstraints(this.integrationRadioButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 15, 15), 0, 0));
			this.integrationRadioButton_.Location = new System.Drawing.Point(15, 79);
			this.integrationRadioButton_.Name = "_integrationRadioButton";
			this.integrationRadioButton_.Size = new System.Drawing.Size(172, 17);
			this.integrationRadioButton_.TabIndex = 0;
			this.integrationRadioButton_.Text = "Integrate with BlockMaster";
			this.integrationRadioButton_.UseVisualStyleBackColor = true;
			this.integrationRadioButton_.CheckedChanged += new System.EventHandler(this.integrationRadioButton_CheckedChanged_);
			// 
			// noIntegrationtRadioButton_
			// 
			this.noIntegrationtRadioButton_.AutoSize = true;
			this.noIntegrationtRadioButton_.Checked = true;
			this.secureDeviceGroupBoxGridBagLayout_.SetConstraints(this.noIntegrationtRadioButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0));
			this.noIntegrationtRadioButton_.Location = new System.Drawing.Point(15, 54);
			this.noIntegrationtRadioButton_.Name = "_noIntegrationtRadioButton";
			this.noIntegrationtRadioButton_.Size = new System.Drawing.Size(107, 17);
			this.noIntegrationtRadioButton_.TabIndex = 0;
			this.noIntegrationtRadioButton_.TabStop = true;
			this.noIntegrationtRadioButton_.Text = "No integration";
			this.noIntegrationtRadioButton_.UseVisualStyleBackColor = true;
			// 
			// secureDeviceGroupBoxGridBagLayout_
			// 
			this.secureDeviceGroupBoxGridBagLayout_.BottomMargin = 15;
			this.secureDeviceGroupBoxGridBagLayout_.ContainerControl = this.secureDeviceGroupBox_;
			this.secureDeviceGroupBoxGridBagLayout_.HorzFarMargin = 15;
			this.secureDeviceGroupBoxGridBagLayout_.HorzNearMargin = 15;
			this.secureDeviceGroupBoxGridBagLayout_.TopMargin = 25;
			// 
			// integrationServerInfoPnlGridBagLayout_
			// 
			this.integrationServerInfoPnlGridBagLayout_.ContainerControl = this.integrationServerInfoPnl_;
			// 
			// PanelSecureDevice
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.secureDeviceGroupBox_);
			this.Name = "PanelSecureDevice";
			this.Size = new System.Drawing.Size(563, 285);
			this.Load += new System.EventHandler(this.PanelSecureDevice_Load);
			((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
			this.secureDeviceGroupBox_.ResumeLayout(false);
			this.integrationServerInfoPnl_.ResumeLayout(false);
			this.integrationServerInfoPnl_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.serverTextBox_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.secureDeviceGroupBoxGridBagLayout_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.integrationServerInfoPnlGridBagLayout_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
