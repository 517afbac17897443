/*
 * Adapts the shared member-selection grid to storage and device results. Localize adds the port
 * and connection-status viewers and orders the columns. _UpdateGrouping expands two summary groups
 * and collapses the rest. Which pair of groups counts depends on _IsStorageWizard, which inspects
 * the key of the first group.
 */
using System;
using Caltavex.Utils.Resources;
using System.Resources;
using Xceed.Grid;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	public class SelectStorageMembersControl : SelectMembersControl
	{
		public override void Localize( ResourceManager resourceManager )
		{
			// The base call runs first, so the column settings below take effect after whatever it
			// sets.
			base.Localize( resourceManager );

			//Port Wizard
			_grid.Columns["PortWiz"].Width = 20; //reduce width (defaults 200 twice the size)
			_grid.Columns["PortWiz"].CellViewer = new PortCellViewer();
						
			//IsConnected
			_grid.Columns["IsConnected"].Width = 20; //reduce width (defaults 200 twice the size)
			_grid.Columns["IsConnected"].CellViewer = new ConnectionStatusCellViewer();

			//Set Order
			_grid.Columns[IS_SELECTED_COLUMN_NAME].VisibleIndex = 0;
			_grid.Columns["PortWiz"].VisibleIndex = 1;
			_grid.Columns["DescriptionWiz"].VisibleIndex = 2;
			_grid.Columns["DeviceInfoWiz"].VisibleIndex = 3;
			_grid.Columns["VendorWiz"].VisibleIndex = 4;
			_grid.Columns["ModelWiz"].VisibleIndex = 5;
			_grid.Columns["SerialNumberWiz"].VisibleIndex = 6;
			_grid.Columns["ComputerName"].VisibleIndex = 7;
			_grid.Columns["LastUser"].VisibleIndex = 8;
			_grid.Columns["IsConnected"].VisibleIndex = 9;
		}

		/// <summary>
		/// Override to expand some groups
		/// </summary>
		protected override void _UpdateGrouping()
		{
			//Expand group if is retrieved by wizard
			if (_IsStorageWizard() == true)
			{
				// Group keys are compared by their ToString text against the enum member names.
				foreach(Group group in _grid.Groups)
					if (group.Key.ToString() == StorageWizardGroup.StorageModelsWizardStorageModels.ToString() ||
						group.Key.ToString() == StorageWizardGroup.DistinctStorageWizardDistinctStorageDevices.ToString())
						group.Expand();
					else
						group.Collapse();
			}
			else //is device wizard
			{
				foreach(Group group in _grid.Groups)
				if (group.Key.ToString() == DeviceWizardGroup.ModelsWizardDeviceModels.ToString() ||
																	group.Key.ToString() == DeviceWizardGroup.DistinctWizardDistinctDevices.ToString())
																	group.Expand();
				else
																	group.Collapse();
			}
		}

		private bool _IsStorageWizard()
		{
			bool wizardTypeStorage = false;

			try
			{
				// Enum.Parse throws ArgumentException when the first key is not a
				// StorageWizardGroup member name; that exception is caught and read as a device
				// wizard, so the method returns false.
				StorageWizardGroup swGroup = (StorageWizardGroup)(System.Enum.Parse(typeof(StorageWizardGroup),_grid.Groups[0].Key.ToString()));
				wizardTypeStorage = true;
			}
			catch(System.ArgumentException ) //wrong type - not Storage wizard
			{
			}

			return wizardTypeStorage;
		}
	}
}
