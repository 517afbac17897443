/*
 * Five storage group identifiers; names start with StorageModelsWizard or DistinctStorageWizard,
 * and each prefix has an AllOtherDevices value.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	public enum StorageWizardGroup
	{
		StorageModelsWizardStorageModels,
		StorageModelsWizardAllOtherDevices,
		DistinctStorageWizardDistinctStorageDevices,
		DistinctStorageWizardNonStorageDistinctDevices,
		DistinctStorageWizardAllOtherDevices
	}
}
