/*
 * Five device group identifiers, each name beginning with the wizard, Models or Distinct, it
 * belongs to.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	public enum DeviceWizardGroup
	{
		ModelsWizardStorageDevices,
		ModelsWizardDeviceModels,
		DistinctWizardStorageDevices,
		DistinctWizardDistinctDevices,
		DistinctWizardDeviceModels
	}
}
