using System;
using System.ComponentModel;

using System.Resources;

using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;

using Caltavex.Utils.UI.Wizard;
using Caltavex.Utils.Resources;
using static Caltavex.Common.Policy.CustomGroup;
using System.Collections;
using System.Data;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{

	/// <summary>
	/// Wizard step for choosing Wi-Fi network members; the panel is always WiFiControl.
	/// </summary>
	public class SelectWifiMembersStep : SelectMembersStep
	{
		#region Constructors
		public SelectWifiMembersStep() 
		{ 
			// Set help file to this screen
			_helpKey = "121";
		}
		#endregion Constructors
		#region Localizable Strings
		private new abstract class Strings
		{
			public const string StepDescription = "Wizard_Step2_WiFiControl_WiFiLinks_Text";
			public const string SelectWifiMembersStepName = "SelectDeviceStepText";
			protected Strings() {}
		}
		#endregion Localizable Strings

		#region IUIStep Implementation

		/// <summary>
		/// The description that is to be viewed by the user
		/// </summary>
		public override string Description 
		{
			get 
			{ 
				return LocalizationUtils.GetString(_resourceManager, Strings.StepDescription);
			} 
		}

		#endregion IUIStep Implementation


		#region IWizardStep Implementation

		/// <summary>
		/// Called to initialize the view before it is displayed.
		/// </summary>
		/// <param name="resourceManager">Manager to do description and button text localization for the step</param>
		public override void Localize(ResourceManager resourceManager)
		{
			base.Localize(resourceManager);
			base.StepName = LocalizationUtils.GetString(resourceManager, Strings.SelectWifiMembersStepName);
		}

		/// <summary>
		/// Called when <see cref="Caltavex.Utils.UI.Wizard.IWizardStep"/> is about to exit.
		/// This is the opprotunity to do any validation that's needed or persist any data
		/// entered by the user.
		/// </summary>
		/// <param name="button">Wizard button that triggered the leave</param>
		/// <returns>True to allow leave, false to not leave and stay in the step</returns>
		public override bool OnLeave(WizardButtons button)
		{
			// Only Next and Back may leave; Back returns without validating or saving.
			if (WizardButtons.Next != button && WizardButtons.Back != button)
			{
				return false;
			}
			else if (WizardButtons.Back == button)
			{
				return true;
			}

			// The configuration is saved before validation, so the summary data exists even if
			// validation throws.
			UpdateConfig();

			//Check if Wi-Fi members list can be added
			AddMembersValidator addValidator = new AddMembersValidator(SecurityPolicyPanels.WiFiControl, Group.Type, UIPolicy);
			// The validator is given the current group as well, unlike the device step.
			addValidator.CurrentGroup = Group;
			WifiNetworksDataSet wifiNetworkDataSet = DataSet as WifiNetworksDataSet;
			DataRow[] newMembers = wifiNetworkDataSet.WifiNetworks.Select(CAN_LEAVE_FILTER_EXPRESSION);

			// With no selected networks the step does not advance.
			if (newMembers.Length == 0)
				return false;

			Member[] newMemebersMemberArray = new Member[newMembers.Length];
			int i=0;
			foreach(DataRow row in newMembers)
			{
				WifiNetworksDataSet.WifiNetworksRow wifirow = (WifiNetworksDataSet.WifiNetworksRow)row;
				newMemebersMemberArray[i++] = _CreateMember(wifirow);
			}

			// The result is discarded; only an exception from the validator can block leaving.
			addValidator.ValidateWiFiFromWizard(newMemebersMemberArray);

			return base.OnLeave (button);
		}

		#endregion IWizardStep Implementation

		/// <summary>
		/// The attribute names here are the keys the validator and policy read; renaming them
		/// changes what a member matches.
		/// </summary>
		private Member _CreateMember(WifiNetworksDataSet.WifiNetworksRow row)
		{
			Member member = new Member();
			member.SetAttribute("ssid", row.SSID);
			member.SetAttribute("mac", row.MAC);
			member.SetAttribute("auth", row.AuthenticationType);
			member.SetAttribute("encrypt", row.EncryptionType);
			member.SetAttribute("type", row.WifiLinkType);
			return member;
		}

		#region Private Members -- Wi-Fi

		private static readonly string[] _NEW_MEMBERS_HIDDEN_COLUMNS = new string[]	{	
			"AlreadyInGroup", "CanBeSelected", "ComputerName", "GroupBy", "IsConnected", "IsSelected", 																														  						
			"LastUser", "PortWiz"
		};

		private static readonly string[] _NEW_MEMBERS_READONLY_COLUMNS = 
			new string[]	{	"AlreadyInGroup", "AuthenticationType", "CanBeSelected", "ComputerName", "ComputerName",
				"EncryptionType", "GroupBy", "IsConnected", "IsSelected", "LastUser", "MAC",
				"Notes", "PortWiz", "SSID", "WifiLinkType"
			};

		#endregion Private Members -- Wi-Fi

		protected override SelectMembersControl CreateSelectMembersControl ()
		{
			return new SelectWifiMembersControl();
		}

		/// <summary>
		/// Schedule updating of configuration value only between acquire/release locks
		/// </summary>
		protected override void UpdateConfig()
		{
			WifiNetworksDataSet wifiNetworkDataSet = DataSet as WifiNetworksDataSet;
			
			// Pending edits are committed so the selection filter reflects them.
			wifiNetworkDataSet.AcceptChanges();

			DataRow[] newMembers = wifiNetworkDataSet.WifiNetworks.Select(CAN_LEAVE_FILTER_EXPRESSION);            
			WifiNetworksDataSet newMembersSet = new WifiNetworksDataSet();
			newMembersSet.Merge(_GetUniqueMembers(newMembers));
			// Configuration must allow modification in a read only form
			StepConfiguration.AcquireModificationLock();
			StepConfiguration[ConfigItems.NEW_MEMBERS_DATA_SET] = newMembersSet;

			StepConfiguration[ConfigItems.NEW_MEMBERS_HIDDEN_COLUMNS_STRING_ARR] = _NEW_MEMBERS_HIDDEN_COLUMNS;
			StepConfiguration[ConfigItems.NEW_MEMBERS_READ_ONLY_COLUMNS_STRING_ARR] = _NEW_MEMBERS_READONLY_COLUMNS;

			StepConfiguration.ReleaseModificationLock();
		}

		/// <summary>
		/// Validates that there are no reduplicates in the new members.
		/// If there are reduplicates - uses only the first one, others are ignored;
		/// If there are no members - no members are returned.
		/// </summary>
		/// <param name="newMembers">The old newMembers from the wizard.</param>
		/// <returns>The unique newMembers array.</returns>
		private DataRow[] _GetUniqueMembers(DataRow[] newMembers)
		{
			if (0 == newMembers.Length) return newMembers;

			ArrayList uniqueMembers = new ArrayList();
			WifiNetworksDataSet.WifiNetworksRow wifiRow;
			foreach (DataRow row in newMembers)
			{
				wifiRow = row as WifiNetworksDataSet.WifiNetworksRow;
				if  (false == _AlreadyExists(uniqueMembers, wifiRow))
				{
					uniqueMembers.Add(wifiRow);
				}
			}

			return uniqueMembers.ToArray(typeof(DataRow)) as DataRow[];
		}

		/// <summary>
		/// Check if the given row exists in the given uniqueMembers list.
		/// </summary>
		/// <param name="uniqueMembers">list of unique members.</param>
		/// <param name="row">the row to look for.</param>
		/// <returns>true iff the row was found in the list of unique members.</returns>
		private bool _AlreadyExists(ArrayList uniqueMembers, WifiNetworksDataSet.WifiNetworksRow row)
		{
			foreach(WifiNetworksDataSet.WifiNetworksRow uniqueMember in uniqueMembers)
			{
				// Two networks count as duplicates only when all five fields match; for example,
				// the same SSID with a different MAC stays as a separate member.
				if (uniqueMember.EncryptionType == row.EncryptionType && uniqueMember.SSID == row.SSID &&
					uniqueMember.AuthenticationType == row.AuthenticationType && uniqueMember.MAC == row.MAC &&
					uniqueMember.WifiLinkType == row.WifiLinkType)
				{
					return true;
				}
			}
			return false;
		}
	}

}
