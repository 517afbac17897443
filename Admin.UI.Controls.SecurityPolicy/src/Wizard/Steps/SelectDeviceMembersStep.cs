using System;
using System.Data;
using System.Resources;
using System.ComponentModel;
using System.Collections;

using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;

using Caltavex.Utils.UI.Wizard;
using Caltavex.Utils.Resources;
using static Caltavex.Common.Policy.CustomGroup;


namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{

	/// <summary>
	/// Wizard step for choosing device members; block-model groups dedupe on vendor and model,
	/// other groups on vendor, model and serial number.
	/// </summary>
	public class SelectDeviceMembersStep : SelectMembersStep
	{
		#region Constructors
		public SelectDeviceMembersStep() 
		{ 
			// Set help file to this screen
			_helpKey = "121";
		}
		#endregion Constructors

		#region Unique Properties
		#region Public Properties
		public string DeviceModelsDescription
		{
			set
			{ 
				if (value == null) 
				{ 
					throw new ArgumentNullException("value"); 
				} 
				_deviceModelsDescription = value;
			}
		}

		public string DistinctDevicesDescription
		{
			set
			{ 
				if (value == null) 
				{ 
					throw new ArgumentNullException("value"); 
				} 
				_distinctDevicesDescription = value;
			}
		}
		public SecurityPolicyPanels PanelType
		{
			get { return _panelType; }
			set { _panelType = value; }
		}

		#endregion Public Properties

		#region Private Properties
		#endregion Private Properties
		#endregion Unique Properties

		#region IWizardStep Implementation
		#region IWizardStep Methods

		/// <summary>
		/// Called to initialize the view before it is displayed.
		/// </summary>
		/// <param name="resourceManager">Manager to do description and button text localization for the step</param>
		public override void Localize(ResourceManager resourceManager)
		{
			base.Localize(resourceManager);
			base.StepName = LocalizationUtils.GetString(resourceManager, Strings.SelectStorageMembersStepName);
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
			// Only Next and Back may leave this step; any other button keeps the wizard here.
			if (WizardButtons.Next != button && WizardButtons.Back != button)
			{
				return false;
			}
			else if (WizardButtons.Back == button)
			{
				// Going back skips validation and leaves the configuration as it was.
				return true;
			}


			// The summary data set must be written before validation, so the next step sees the
			// deduplicated rows even if validation throws.
			UpdateConfig();

			//Check if device members list can be added
			AddMembersValidator addValidator = new AddMembersValidator(PanelType, Group.Type, UIPolicy);
			DeviceDataSet deviceDataSet = DataSet as DeviceDataSet;
			// Validation runs on all selected rows, including duplicates that UpdateConfig has
			// already dropped.
			DataRow[] newMembers = deviceDataSet.Devices.Select(CAN_LEAVE_FILTER_EXPRESSION);

			// With nothing selected the step refuses to advance.
			if (newMembers.Length == 0)
				return false;

			Member[] newMemebersMemberArray = new Member[newMembers.Length];
			int i=0;
			foreach(DataRow row in newMembers)
			{
				DeviceDataSet.DevicesRow drow = (DeviceDataSet.DevicesRow)row;
				newMemebersMemberArray[i] = new Member();
				// The instance id is set only when present; deviceId and port are always set.
				if(drow.DistinctID != null)
					newMemebersMemberArray[i].SetAttribute("deviceInstanceId", drow.DistinctID);

				newMemebersMemberArray[i].SetAttribute("deviceId", drow.HardwareID);
				newMemebersMemberArray[i].SetAttribute("port", drow.PortWiz);
				i++;
			}

			// The return value is ignored, so this call can only stop the step by throwing.
			addValidator.CheckForPartialMatchingOfDeviceMember(newMemebersMemberArray);

			return base.OnLeave (button);
		}

		#endregion IWizardStep Methods
		#endregion IWizardStep Implementation

		/// <summary>
		/// Schedule updating of configuration value only between acquire/release locks
		/// </summary>
		protected override void UpdateConfig()
		{
			DeviceDataSet deviceDataSet = DataSet as DeviceDataSet;
			
			// Committing pending edits first makes the filter see the current selection state of
			// each row.
			deviceDataSet.AcceptChanges();

			DataRow[] newMembers        = deviceDataSet.Devices.Select(CAN_LEAVE_FILTER_EXPRESSION);
			DeviceDataSet newMembersSet = new DeviceDataSet();
			// Merge copies the rows into a fresh set, so later edits in the summary do not touch
			// the selection grid.
			newMembersSet.Merge(_GetUniqueMembers(newMembers));

			// Configuration must allow modification in a read only form
			StepConfiguration.AcquireModificationLock();

			StepConfiguration[ConfigItems.NEW_MEMBERS_DATA_SET] = newMembersSet;

			// Block-model groups hide the serial number column, since their members are identified
			// without it.
			if(_group.Type == GroupTypes.BlockModel)
			{
				StepConfiguration[ConfigItems.NEW_MEMBERS_HIDDEN_COLUMNS_STRING_ARR] = _deviceModelsHiddenColumns;
				StepConfiguration[ConfigItems.NEW_MEMBERS_READ_ONLY_COLUMNS_STRING_ARR] = _deviceModelsReadOnlyColumns;
			}
			else
			{
				StepConfiguration[ConfigItems.NEW_MEMBERS_HIDDEN_COLUMNS_STRING_ARR] = _distinctDevicesHiddenColumns;
				StepConfiguration[ConfigItems.NEW_MEMBERS_READ_ONLY_COLUMNS_STRING_ARR] = _distinctDevicesReadOnlyColumns;
			}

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
			// An empty input is returned as it is, without building a new array.
			if (0 == newMembers.Length) return newMembers;

			ArrayList uniqueMembers = new ArrayList();
			DeviceDataSet.DevicesRow deviceRow;
			foreach (DataRow row in newMembers)
			{
				deviceRow = row as DeviceDataSet.DevicesRow;
				// The first row of each key wins; later duplicates are dropped, and input order is
				// kept.
				if  (false == _AlreadyExists(uniqueMembers, deviceRow))
				{
					uniqueMembers.Add(deviceRow);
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
		private bool _AlreadyExists(ArrayList uniqueMembers, DeviceDataSet.DevicesRow row)
		{
			// This is a linear scan, so deduplicating n rows costs O(n²) comparisons.
			if (this._group.Type == GroupTypes.BlockModel)
			{
				foreach(DeviceDataSet.DevicesRow uniqueMember in uniqueMembers)
				{
					if (uniqueMember.VendorWiz == row.VendorWiz && uniqueMember.ModelWiz == row.ModelWiz)
					{
						return true;
					}
				}
			}
			else
			{
				foreach(DeviceDataSet.DevicesRow uniqueMember in uniqueMembers)
				{
					// For example, two rows with equal vendor and model but serials A and B both
					// stay here, while a block-model group keeps only the first.
					if (uniqueMember.VendorWiz == row.VendorWiz && uniqueMember.ModelWiz == row.ModelWiz &&
						uniqueMember.SerialNumberWiz == row.SerialNumberWiz)
					{
						return true;
					}
				}
			}
			return false;
		}
		#region Localizable strings
		private new abstract class Strings
		{
			public const string SelectStorageMembersStepName = "SelectDeviceStepText";
			protected Strings() {}
		}
		#endregion

		#region Private Members _ Device Steps
		/// <summary>
		/// Localized string to hold the wizard step description when the grou type is for Device Family
		/// </summary>
		private string _deviceModelsDescription;

		/// <summary>
		/// Localized string to hold the wizard step description when the grou type is for Distinct Device
		/// </summary>
		private string _distinctDevicesDescription;

		private SecurityPolicyPanels _panelType;

		private static readonly string[] _distinctDevicesHiddenColumns = {"AlreadyInGroup", "DistinctID", "GroupBy","HardwareID",
															   "IsStorage", "ComputerName","IsConnected", "IsSelected", "LastUser","CanBeSelected" };

		private static readonly string[] _deviceModelsHiddenColumns = { "AlreadyInGroup", "SerialNumberWiz","DistinctID", "GroupBy", "HardwareID",
															 "IsStorage","ComputerName","IsConnected", "IsSelected", "LastUser","CanBeSelected"};

		private static readonly string[] _distinctDevicesReadOnlyColumns = { "AlreadyInGroup", "ComputerName", "DescriptionWiz", "DeviceInfoWiz", "DistinctID", 
																			   "GroupBy", "HardwareID","IsConnected", "IsStorage", "LastUser",
																			   "ModelWiz", "Notes", "PortWiz", "SerialNumberWiz", "VendorWiz"};

		private static readonly string[] _deviceModelsReadOnlyColumns = { "AlreadyInGroup", "ComputerName", "DescriptionWiz", "DeviceInfoWiz", "DistinctID", 
																			  "GroupBy", "HardwareID", "IsConnected", "IsStorage", "LastUser",
																			  "ModelWiz", "Notes", "PortWiz", "SerialNumberWiz", "VendorWiz"};

		#endregion Private Members _ Device Steps

		protected override SelectMembersControl CreateSelectMembersControl ()
		{
			return new SelectStorageMembersControl();
		}

		/// <summary>
		/// The description that is to be viewed by the use
		/// </summary>
		public override string Description 
		{
			get 
			{
				if (this._group.Type == GroupTypes.BlockModel)
					return this._deviceModelsDescription; 
				else
					return this._distinctDevicesDescription; 
			} 
		}

	}
}
