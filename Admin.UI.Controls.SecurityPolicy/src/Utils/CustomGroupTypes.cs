/*
 * Lists the three kinds of custom group: approved models, distinct devices and media.
 */
namespace Caltavex.UI.Common.Controls.SecurityPolicy.Utils
{
	public enum CustomGroupTypes
	{
		ApprovedModels,
		DistinctDevices,
		Media
	}
}
