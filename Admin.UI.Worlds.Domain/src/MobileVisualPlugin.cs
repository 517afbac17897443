/*
 * Adds a single MobilePolicyName column to the client grid. For hosts the callback reports as
 * served with Mobile, it lists that policy on the Products info pane under a localized title. The
 * fourth argument of that entry comes from the base SetEffectivePolicyInfo_ for UserByUser, the
 * slot where the other plugins pass an image.
 */
using Caltavex.Common;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using static Caltavex.Protector.Admin.UI.Controls.Domain.DomainGrid;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils.Resources;
using Xceed.Grid;

namespace Caltavex
{
	class MobileVisualPlugin : BasicVisualPlugin
	{

		public MobileVisualPlugin(IsServedWithFeature isServedCallback) :
			base(isServedCallback)
		{
			// The column key is registered directly in the constructor, with no separate
			// InitGridColumns_ step, and AddMainGridColumns must add the column under the same
			// key.
			AddMainGridColumn_("MobilePolicyName");
		}

		public override void AddMainGridColumns(GridControl grid, ColumnsConfig config)
		{

			AddColumn_(grid, config, "MobilePolicyName", typeof(string),
					   null, null,
					   null);

		}

		/// <summary>
		/// Nothing is added for other components, for unserved hosts, or when the policy name cell
		/// is empty.
		/// </summary>
		public override void AddInfoGridItems(ItemPropertiesGrid grid, string components, DataRow row)
		{
			if (components != ClientsPluginsManager.DefaultComponents.PRODUCTS) return;
			if (!isServedCallback_(row.Cells["HostName"].Value.ToString(),
								   System.Convert.ToInt32((row.Cells["HardwareType"].Value)),
								   ApplicationFeatures.Mobile))
			{
				return;
			}

			if (!IsNullOrEmpty_(row, "MobilePolicyName"))
			{
				// The title key literal equals MOBILE_EFFECTIVE_POLICY_TITLE. The component name
				// is looked up again on every call instead of being cached in the constructor.
				grid.Add(LocalizationUtils.GetString(resourceManager_, "ClientWorld_MobileEffectivePolicyTitle"),
						 row.Cells["MobilePolicyName"].Value.ToString(),
						 LocalizationUtils.GetString(resourceManager_, Strings.COMPONENT_NAME),
						 SetEffectivePolicyInfo_(DisplayPolicyType.UserByUser));
			}
		}

		private static class Strings
		{
			public const string COMPONENT_NAME = "ComponentNames_Mobile";
			public const string MOBILE_EFFECTIVE_POLICY_TITLE = "ClientWorld_MobileEffectivePolicyTitle";
		}
	}
}
