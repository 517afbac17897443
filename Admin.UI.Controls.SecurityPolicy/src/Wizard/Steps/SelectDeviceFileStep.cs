using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Resources;

using Caltavex.Utils.Resources;
using Caltavex.Utils.UI.Wizard;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Config;
using Caltavex.UI.Common.Controls.SecurityPolicy.Utils;
using Caltavex.Common.Policy;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
	/// <summary>
	/// Summary description for SelectDeviceFileStep.
	/// </summary>
	public class SelectDeviceFileStep : SelectFileStep
	{
		#region Inner classes ===================================================

		/// <summary>
		/// Contains the string constants.
		/// </summary>
		abstract class Strings
		{
			public const string SelectStorageFileStepName = "GetDeviceInfoStepText";
			public const string AddDeviceWizardErrorCaption = "AddDeviceWizardErrorCaption";
			public const string AddDeviceWizardErrorMessage = "AddDeviceWizardErrorMessage";
		}

		#endregion // Inner classes ===================

		#region Consts and Statics ==============================================

		/// <summary>
		/// Values are placed inside single quotes, so each one must go through EscapeFilterValue_
		/// first, or a quote inside a vendor or model name would end the literal early.
		/// </summary>
		private const string MODELS_FILTER_EXPRESSION_FORMAT_ = "VendorWiz = '{0}' and ModelWiz = '{1}'";
		private const string DISTINCT_DEVICES_FILTER_EXPRESSION_FORMAT_ = "VendorWiz = '{0}' and ModelWiz = '{1}' and SerialNumberWiz = '{2}'";

		/// <summary>
		/// The hidden columns.
		/// </summary>
		private static readonly string[] HIDDEN_COLUMNS_ = new string[]
			{
				"AlreadyInGroup",
				"DistinctID",
				"GroupBy",
				"HardwareID",
				"IsStorage",
				"Notes",
				"CanBeSelected"
			};

		/// <summary>
		/// Every hidden column is also listed here. Both arrays are handed to the members step
		/// through the configuration in OnLeave.
		/// </summary>
		private static readonly string[] READ_ONLY_COLUMNS_ = new string[]
			{
				"AlreadyInGroup",
				"ComputerName",
				"DescriptionWiz",
				"DeviceInfoWiz",
				"DistinctID",
				"GroupBy",
				"HardwareID",
				"IsConnected",
				"IsStorage",
				"LastUser",
				"ModelWiz",
				"Notes",
				"PortWiz",
				"SerialNumberWiz",
				"VendorWiz",
				"CanBeSelected"
			};

		#endregion // Statics =============================

		#region Members =========================================================

		/// <summary>
		/// Description picks one of these two by the group's type. The one whose setter was never
		/// called stays null.
		/// </summary>
		private string deviceModelsDescription_ = null;
		private string distinctDevicesDescription_ = null;

		private SecurityPolicyPanels panelType_;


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
		/// Sets this step's description for when the group for this step 
		/// is a models group.
		/// </summary>
		public string DeviceModelsDescription
		{
			set
			{
				if (null == value)
				{
					throw new ArgumentNullException("value");
				}
				deviceModelsDescription_ = value;
			}
		}


		/// <summary>
		/// Sets this step's description for when the group for this step 
		/// is a distinct Devices group.
		/// </summary>
		public string DistinctDevicesDescription
		{
			set
			{
				if (null == value)
				{
					throw new ArgumentNullException("value");
				}
				distinctDevicesDescription_ = value;
			}
		}

		public SecurityPolicyPanels PanelType
		{
			set
			{
				panelType_ = value;
			}

			get
			{
				return panelType_;
			}
		}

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
				Tracer.Info("SelectDeviceFileStep: Changing the group to " +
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
				Strings.SelectStorageFileStepName);

			errText_ = LocalizationUtils.GetString(resourceManager, 
				Strings.AddDeviceWizardErrorMessage);
			errCaption_ = LocalizationUtils.GetString(resourceManager, 
				Strings.AddDeviceWizardErrorCaption);
		}


		/// <summary>
		/// Gets this step's description.
		/// </summary>
		/// <remarks>Throws an <see cref="InvalidOperationException"/> if the 
		/// <see cref="Group"/> for this step was not set. (Must be set before step
		/// is showed)</remarks>
		public override string Description
		{
			get 
			{ 
				if (null == group_)
				{
					Tracer.Error("SelectDeviceFileStep: The group data member was not set for this step.");
					throw new InvalidOperationException("Please set the group for this step before asking for this step's description.");
				}
				// Only a MODELS group gets the models text. Every other group type gets the
				// distinct devices text.
				if ( CustomGroup.GroupTypes.MODELS == group_.Type )
				{
					return deviceModelsDescription_;
				}
				else
				{
					return distinctDevicesDescription_;
				}
			}
		}


		/// <summary>
		/// Called when this step is leaving/pressing back from.
		/// </summary>
		/// <param name="button">Indicates which button was pressed to leave the step.</param>
		/// <returns>Whether or not the wizard step is allowed to leave.</returns>
		public override bool OnLeave(WizardButtons button)
		{
			// Only Next imports. Back and any other button leave at once without touching the
			// configuration.
			if (WizardButtons.Next == button)
			{
				using ( AddApprovedDevicesWizardProgressForm progressForm = new AddApprovedDevicesWizardProgressForm())
				{
					// Sets the back color of the wizard's progress from to be the same one.
					progressForm.BackColor = BackColor;

					// The file is checked before the import starts, so a missing file shows the
					// step's own error text and keeps the user on this step.
					if (!File.Exists(FileName))
					{
						ShowMessageBox(MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
					SOperationAbortedException ex = null;
					
					bool started = policyManager_.StartDeviceListImportFromFile(FileName, 
						UniqueMembersChecked);
							
					// The file length in bytes goes to the progress form together with the started
					// flag.
					long size = new FileInfo(FileName).Length;

	
					DeviceDataSet devices = (DeviceDataSet) progressForm.Execute(
						started, size, policyManager_, PanelType, group_.Type, out ex);

					// An aborted import is checked before a null result. Both keep the user on
					// this step.
					if (null != ex)
					{
						ShowErrorMessageBox_(ex);
						return false;
					}
					if (null == devices)
					{
						return false;
					}
					// Rows are marked before AcceptChanges, so the AlreadyInGroup flags are part
					// of the committed values and the data set has no pending changes when it is
					// stored.
					MarkAlreadyInGroup_(devices.Devices);
					devices.AcceptChanges();
					// The data set and its two column lists are written under one modification
					// lock.
					_config.AcquireModificationLock();
					_config[ConfigItems.MEMBERS_DATA_SET] = devices;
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
			// The data set imported on an earlier pass is disposed here. After Reset, Group and
			// PolicyManager must be set again, because Description throws without a group and
			// OnLeave calls the policy manager.
			if (StepConfiguration.HasItem(ConfigItems.MEMBERS_DATA_SET))
			{
				DeviceDataSet data = (DeviceDataSet) StepConfiguration[ConfigItems.MEMBERS_DATA_SET];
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
			// The text and title come from the exception through the resource manager cached in
			// Localize, so Localize must have run first.
			string text = LocalizationUtils.GetErrorText( resourceManager_, ex );
			string title = LocalizationUtils.GetErrorTitle( resourceManager_, ex );

			MessageBox.Show( text, title, MessageBoxButtons.OK, MessageBoxIcon.Error );
		}


		/// <summary>
		/// Marks the rows of already existing devices with the info as such.
		/// </summary>
		/// <param name="devices">The devices.</param>
		private void MarkAlreadyInGroup_(DeviceDataSet.DevicesDataTable devices)
		{
			// A MODELS member matches on vendor and model only, so every serial number of that
			// model is marked. For example, a member with vendor A and model X marks the rows
			// A/X/001 and A/X/002. A distinct-device member also needs the serial number to match.
			if (CustomGroup.GroupTypes.MODELS == group_.Type)
			{
				for (int i=0 ; i < group_.Size ; i++)
				{
					CustomGroup.Member member =	group_.GetMember(i);
					string vendor = EscapeFilterValue_(member.GetAttribute("vendor"));
					string model = EscapeFilterValue_(member.GetAttribute("model"));
					string filterExpression = 
						String.Format(MODELS_FILTER_EXPRESSION_FORMAT_, vendor, model);
					// Every matching row is marked. A member with no matching row changes nothing,
					// and an empty group marks no rows.
					DataRow[] foundRows = devices.Select(filterExpression);

					foreach (DataRow row in foundRows)
					{
						row["AlreadyInGroup"] = true;
					}
				}
			}
			else // group type is DISTINCT_DEVICES
			{
				for (int i=0 ; i < group_.Size ; i++)
				{
					CustomGroup.Member member =	group_.GetMember(i);
					string vendor = EscapeFilterValue_(member.GetAttribute("vendor"));
					string model = EscapeFilterValue_(member.GetAttribute("model"));
					string serialNumber = EscapeFilterValue_(member.GetAttribute("serialNumber"));
					string filterExpression = 
						String.Format(DISTINCT_DEVICES_FILTER_EXPRESSION_FORMAT_, vendor, model, serialNumber);
					DataRow[] foundRows = devices.Select(filterExpression);
					
					foreach (DataRow row in foundRows)
					{
						row["AlreadyInGroup"] = true;
					}
				}
			}
		}


		/// <summary>
		/// Escapes a value so it can be used inside a quoted filter expression literal.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>The escaped value.</returns>
		private static string EscapeFilterValue_(string value)
		{
			// A null value passes through unchanged. String.Format writes null as an empty string,
			// so the filter then compares against ''.
			if (null == value)
			{
				return value;
			}
			// Doubling the quote keeps it inside the literal. For example, O'Brien becomes
			// O''Brien.
			return value.Replace("'", "''");
		}


		#endregion // Privates
		#endregion // Methods =====================
	}
}
