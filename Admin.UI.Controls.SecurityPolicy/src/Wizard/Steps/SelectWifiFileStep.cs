using System;
using System.IO;
using System.Windows.Forms;
using System.Resources;

using Caltavex.Utils.Resources;
using Caltavex.Utils.UI.Wizard;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Device;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
	/// <summary>
	/// Summary description for SelectWifiFileStep.
	/// </summary>
	public class SelectWifiFileStep : SelectFileStep
	{
		#region Inner classes ===================================================

		/// <summary>
		/// Contains the string constants.
		/// </summary>
		abstract class Strings
		{
			/// <summary>
			/// Description reads this key on every call.
			/// </summary>
			public const string StepDescription = "Wizard_Step1_WiFiControl_WiFiLinks_Text";
			public const string SelectWifiFileStepName = "GetDeviceInfoStepText";
			public const string AddWiFiWizardErrorCaption = "AddWiFiWizardErrorCaption";
			public const string AddWiFiWizardErrorMessage = "AddWiFiWizardErrorMessage";
		}

		#endregion // Inner classes ===================

		#region Consts and Statics ==============================================

		/// <summary>
		/// The hidden columns.
		/// </summary>
		private static readonly string[] HIDDEN_COLUMNS_ = new string[]
			{
                "AlreadyInGroup",
				"GroupBy",
				"Notes",
				"CanBeSelected",
				"WifiLinkType"
			};

		/// <summary>
		/// Every hidden column is also listed here, so no hidden value can be edited.
		/// </summary>
		private static readonly string[] READ_ONLY_COLUMNS_ = new string[]
			{
				"AlreadyInGroup",
				"AuthenticationType",
				"CanBeSelected",
				"ComputerName",
				"EncryptionType",
				"GroupBy",
				"IsConnected",
				"LastUser",
				"MAC",
				"Notes",
				"PortWiz",
				"SSID",
				"WifiLinkType"
			};

		#endregion // Statics =============================

		#region Members =========================================================

		/// <summary>
		/// The resource manager.
		/// </summary>
		private ResourceManager resourceManager_ = null;


		/// <summary>
		/// The policy manager.
		/// </summary>
		private IPolicyManager policyManager_ = null;


		/// <summary>
		/// The group.
		/// </summary>
		private CustomGroup group_ = null;

		#endregion // Members =========================

		#region Properties ======================================================

		/// <summary>
		/// Sets the group which is to be filled.
		/// </summary>
		public CustomGroup Group
		{
			set
			{
				if (null == value)
				{
					throw new ArgumentNullException("value");
				}
				Tracer.Info("SelectWifiFileStep: Changing the group to " +
					"a new group whose name is {0}.", value.Name);

				group_ = value;
			}
		}
		
		
		/// <summary>
		/// Sets the policy manager.
		/// </summary>
		public IPolicyManager PolicyManager
		{
			set
			{
				if (null == value)
				{
					throw new ArgumentNullException("value");
				}
				policyManager_ = value;
			}
		}

		#endregion // Properties ===================

		#region Methods =========================================================

		#region Public

		/// <summary>
		/// Cache the localized strings.
		/// </summary>
		/// <param name="resourceManager">A resource manager instance.</param>
		public override void Localize(ResourceManager resourceManager)
		{
			base.Localize(resourceManager);
			resourceManager_ = resourceManager;

			base.StepName = LocalizationUtils.GetString(resourceManager, 
				Strings.SelectWifiFileStepName);

			errText_ = LocalizationUtils.GetString(resourceManager, 
				Strings.AddWiFiWizardErrorMessage);
			errCaption_ = LocalizationUtils.GetString(resourceManager, 
				Strings.AddWiFiWizardErrorCaption);
		}


		/// <summary>
		/// Gets this step's description.
		/// </summary>
		public override string Description
		{
			get 
			{ 
				// This needs resourceManager_, so Localize must run before the description is
				// asked for.
				return LocalizationUtils.GetString(resourceManager_,Strings.StepDescription);
			}
		}


		/// <summary>
		/// Called when this step is leaving/pressing back from.
		/// </summary>
		/// <param name="button">Indicates which button was pressed to leave the step.</param>
		/// <returns>Whether or not the wizard step is allowed to leave.</returns>
		public override bool OnLeave(WizardButtons button)
		{
			// Only Next imports. Back and other buttons leave without touching the configuration.
			if (WizardButtons.Next == button)
			{
				using ( AddApprovedDevicesWizardProgressForm progressForm = new AddApprovedDevicesWizardProgressForm())
				{
					// Sets the back color of the wizard's progress from to be the same one.
					progressForm.BackColor = BackColor;

					if (!File.Exists(FileName))
					{
						ShowMessageBox(MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
					SOperationAbortedException ex = null;
					
					bool started = policyManager_.StartDeviceListImportFromFile(FileName, 
						UniqueMembersChecked);
							
					long size = new FileInfo(FileName).Length;
					// The panel is always WiFiControl here. The device step uses its PanelType
					// instead.
					WifiNetworksDataSet wifi = (WifiNetworksDataSet) progressForm.Execute(
						started, size, policyManager_, SecurityPolicyPanels.WiFiControl, group_.Type, out ex);

					if (null != ex)
					{
						ShowErrorMessageBox_(ex);
						return false;
					}
					if (null == wifi)
					{
						return false;
					}
					// Rows are marked before AcceptChanges, so the flags are committed and the
					// stored data set has no pending changes.
					MarkAlreadyInGroup_(wifi.WifiNetworks);
					wifi.AcceptChanges();
					_config.AcquireModificationLock();
					_config[ConfigItems.MEMBERS_DATA_SET] = wifi;
					_config[ConfigItems.HIDDEN_COLUMNS_STRING_ARR] = HIDDEN_COLUMNS_;
					_config[ConfigItems.READ_ONLY_COLUMNS_STRING_ARR] = READ_ONLY_COLUMNS_;
					_config.ReleaseModificationLock();
				}
			}

			return true;
		}
		

		/// <summary>
		/// Resets the state of this step.
		/// </summary>
		public override void Reset()
		{
			if (StepConfiguration.HasItem(ConfigItems.MEMBERS_DATA_SET))
			{
				// The cast expects the item OnLeave stored in this step, which is a
				// WifiNetworksDataSet.
				WifiNetworksDataSet data = (WifiNetworksDataSet) StepConfiguration[ConfigItems.MEMBERS_DATA_SET];
				data.Dispose();
			}
			group_ = null;
			policyManager_ = null;

			base.Reset();
		}

		#endregion // Public

		#region Privates

		/// <summary>
		/// Shows an error message box.
		/// </summary>
		/// <param name="ex">The ex.</param>
		private void ShowErrorMessageBox_(SOperationAbortedException ex)
		{
			string text = LocalizationUtils.GetErrorText( resourceManager_, ex );
			string title = LocalizationUtils.GetErrorTitle( resourceManager_, ex );

			MessageBox.Show( text, title, MessageBoxButtons.OK, MessageBoxIcon.Error );
		}


		/// <summary>
		/// Marks the rows of already existing devices with the info as such.
		/// </summary>
		/// <param name="wifi">The wifis.</param>
		private void MarkAlreadyInGroup_(WifiNetworksDataSet.WifiNetworksDataTable wifi)
		{
			// Each imported row is compared with every group member, not selected by a filter. For
			// example, 50 rows and 20 members need up to 1000 AreEqual calls.
			foreach (WifiNetworksDataSet.WifiNetworksRow row in wifi.Rows)
			{
				CustomGroup.Member member = CreateMember_(row);
				if (IsDeviceInGroup_(member))
				{
					row["AlreadyInGroup"] = true;
				}
			}
		}

		/// <summary>
		/// The member built here exists only for the comparison and is never added to the group in
		/// this step.
		/// </summary>
		private CustomGroup.Member CreateMember_(WifiNetworksDataSet.WifiNetworksRow row)
		{
			CustomGroup.Member client = new CustomGroup.Member();
			client.SetAttribute("ssid", row.SSID);
			client.SetAttribute("mac", row.MAC);
			client.SetAttribute("auth", row.AuthenticationType);
			client.SetAttribute("encrypt", row.EncryptionType);
            client.SetAttribute("type", row.WifiLinkType);
			client.SetAttribute("port", row.PortWiz);

			return client;
		}

		/// <summary>
		/// Stops at the first equal member. An empty group returns false, so no row is marked.
		/// </summary>
		private bool IsDeviceInGroup_(CustomGroup.Member testedMember)
		{
			// Go over all the members of the group and look for 
			// a member we don't need to add to the group.
			CustomGroup.Member groupMember = null;
			for (int i = 0 ; i < group_.Size ; i++)
			{
				groupMember = group_.GetMember(i);

				if (Device.AreEqual( testedMember, groupMember ) )
				{
					return true;
				}
			}
			return false;
		}


		#endregion // Privates
		#endregion // Methods =====================
	}
}
