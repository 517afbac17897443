/*
 * Has a single value, Media, the only group this enum offers.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	public enum MediaWizardGroup
	{
		Media
	}
}
