/*
 * Adds the Inspector columns to the main grid and fills the Products info panel for hosts served
 * with Inspector. The constructor localizes the component name once and registers the column keys.
 * When the manager builds the grid it calls AddMainGridColumns. When it fills the info panel it
 * calls AddInfoGridItems for each component. Past its two early checks, that method always adds
 * exactly three rows: effective policy, machine policy and last log submission time.
 */
using System;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using static Caltavex.Protector.Admin.UI.Controls.Domain.DomainGrid;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils.Resources;

using Xceed.Grid;

namespace Caltavex
{
	/// <summary>
	/// Shows effective policy, machine policy and last log submission time for hosts that are
	/// served with the Inspector feature.
	/// </summary>
	class InspectorVisualPlugin : BasicVisualPlugin
	{
		/// <summary>
		/// Localized once in the constructor and passed as the component argument of every info
		/// row, so all three rows are grouped under the same name.
		/// </summary>
		private readonly string componentName_;

		public InspectorVisualPlugin(IsServedWithFeature isServedCallback) :
			base(isServedCallback)
		{
			componentName_ = LocalizationUtils.GetString(resourceManager_, Strings.COMPONENT_NAME);

			InitGridColumns_();
		}

		public override void AddMainGridColumns(GridControl grid, ColumnsConfig config)
		{
			IDomainFormatter distinguishedNameFormatter = new DistinguishedNameFormatter();
			IGridableTimeFormatter lastLogSubmissionTimeFormatter = new LocalizedTimeCellViewer();
			// The content inspection column gets a localized caption but no MainGridColumns entry,
			// so the info panel never shows it.
			AddColumn_(grid, config, "ContentInspectionStatus",
				LocalizationUtils.GetString(resourceManager_, Strings.COLUMNS_CONTENT_INSPECTION),
				typeof(int), null, null,
				       null);
			AddColumn_(grid, config, "InspectorEffectivePolicyName", typeof (string),
			           null, null,
			           distinguishedNameFormatter);
			AddColumn_(grid, config, "InspectorEffectivePolicyType", typeof (int),
			           policyGridImages_, null,
			           distinguishedNameFormatter);
			AddColumn_(grid, config, "InspectorMachinePolicyName", typeof (string),
			           null, null,
			           distinguishedNameFormatter);
			AddColumn_(grid, config, "InspectorLastLogSubmissionTime", 
					typeof(string), lastLogSubmissionTimeFormatter, null, null, 120);
		}

		public override void AddInfoGridItems(ItemPropertiesGrid grid, string components, DataRow row)
		{
			// Any other component name, such as GENERAL, adds nothing here.
			if (components != ClientsPluginsManager.DefaultComponents.PRODUCTS) return;
			// HostName goes through ToString and HardwareType through Convert.ToInt32 before the
			// callback decides. When the host is not served with Inspector, the panel gets no
			// Inspector rows at all.
			if (!isServedCallback_(row.Cells["HostName"].Value.ToString(),
			                       Convert.ToInt32((row.Cells["HardwareType"].Value)), 
			                       ApplicationFeatures.Inspector))
			{
				return;
			}

			// The effective policy icon depends on the type cell. Without a type, the name is
			// still shown, but without an icon, and it is empty when the name is missing too.
			if (!IsNullOrEmpty_(row, "InspectorEffectivePolicyType"))
			{
				// The type cell is cast straight to DisplayPolicyType, and
				// SetEffectivePolicyInfo_'s result fills the image argument of grid.Add.
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.INSPECTOR_EFFECTIVE_POLICY_TITLE),
				         row.Cells["InspectorEffectivePolicyName"].Value.ToString(), componentName_, SetEffectivePolicyInfo_((DisplayPolicyType)(row.Cells["InspectorEffectivePolicyType"].Value)));
			}
			else
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.INSPECTOR_EFFECTIVE_POLICY_TITLE),
							IsNullOrEmpty_(row, "InspectorEffectivePolicyName") ? string.Empty : row.Cells["InspectorEffectivePolicyName"].Value.ToString(), componentName_);


			if (!IsNullOrEmpty_(row, "InspectorMachinePolicyName"))
			{
				// A machine policy always shows the first image of policyTypeImages_. The
				// Encryptor plugin uses the same icon for its machine policy.
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.INSPECTOR_MACHINE_POLICY_TITLE),
						 row.Cells["InspectorMachinePolicyName"].Value.ToString(), componentName_, policyTypeImages_.Images[0]);
			}
			else
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.INSPECTOR_MACHINE_POLICY_TITLE),
						string.Empty, componentName_);

			// Checked by hand instead of with IsNullOrEmpty_, so an empty time shows as an empty
			// row rather than failing in Convert.ToDateTime.
			object submissionTimeObj = row.Cells["InspectorLastLogSubmissionTime"].Value;
			if (submissionTimeObj != null && submissionTimeObj.ToString() != string.Empty)
			{
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.INSPECTOR_LAST_LOG_SUBMISSION_TIME),
						 DateTimeStringFormat_(Convert.ToDateTime(submissionTimeObj)), componentName_);
			}
			else
			{
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.INSPECTOR_LAST_LOG_SUBMISSION_TIME),
						string.Empty, componentName_);
			}
		}

		/// <summary>
		/// Only these four keys go into MainGridColumns. They must not match any other plugin's
		/// key, because GetMainGridColumns adds every plugin's keys into one dictionary and throws
		/// on a duplicate.
		/// </summary>
		private void InitGridColumns_()
		{
			AddMainGridColumn_("InspectorEffectivePolicyName");
			AddMainGridColumn_("InspectorEffectivePolicyType");
			AddMainGridColumn_("InspectorMachinePolicyName");
			AddMainGridColumn_("InspectorLastLogSubmissionTime");
		}

		/// <summary>
		/// Resource keys looked up through LocalizationUtils with the base class's resource
		/// manager.
		/// </summary>
		private static class Strings
		{
			public const string COMPONENT_NAME = "ComponentNames_Inspector";
			public const string INSPECTOR_MACHINE_POLICY_TITLE = "ClientWorld_InspectorMachinePolicyTitle";
			public const string INSPECTOR_EFFECTIVE_POLICY_TITLE = "ClientWorld_InspectorEffectivePolicyTitle";
			public const string INSPECTOR_LAST_LOG_SUBMISSION_TIME = "ClientWorld_InspectorLastLogSubmissionTime";
			public const string COLUMNS_CONTENT_INSPECTION = 
				"ClientWorld_mainGrid_Columns_ContentInspection";
		}
	}
}
