/*
 * Adds Discovery columns to the client grid and Discovery entries to a host's Products info pane.
 * The constructor registers four column keys. AddInfoGridItems runs only for hosts the served
 * callback reports as running Discovery. It shows the policy name, last scan time, scan revision
 * and a localized status, where status integers are mapped through DiscoveryStatus. The last scan
 * time always gets an entry, falling back to a "not scanned" text when the cell is empty.
 */
using System;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils.Platform;

using Caltavex.Utils.Resources;

using Xceed.Grid;

using Caltavex.Protector.Admin.UI.Controls.Domain;
using static Caltavex.Protector.Admin.UI.Controls.Domain.DomainGrid;

namespace Caltavex
{
	class DiscoveryVisualPlugin : BasicVisualPlugin
	{
		/// <summary>
		/// Localized once in the constructor and used as the category of every info item this
		/// plugin adds.
		/// </summary>
		private readonly string componentName_;

		public DiscoveryVisualPlugin(IsServedWithFeature isServedCallback) :
			base(isServedCallback)
		{
			// resourceManager_ comes from the base class, whose constructor has already run at
			// this point.
			componentName_ = LocalizationUtils.GetString(resourceManager_, Strings.COMPONENT_NAME);
			InitGridColumns_();
		}

		public override void AddMainGridColumns(GridControl grid, ColumnsConfig config)
		{
			// A single formatter instance is shared by the last-scan and revision columns. The
			// policy name and status columns get none.
			IDomainFormatter distinguishedNameFormatter = new DistinguishedNameFormatter();
			AddColumn_(grid, config, "DiscoveryPolicyName", typeof (string),
			           null, null,
			           null);
			AddColumn_(grid, config, "DiscoveryDateOfLastScan", typeof (string),
			           null, null,
			           distinguishedNameFormatter);
			AddColumn_(grid, config, "DiscoveryScanRevision", typeof (int),
				   null, null,
				   distinguishedNameFormatter);
			AddColumn_(grid, config, "DiscoveryStatus", typeof (int),
				   null, null,
				   null);
			 }

		/// <summary>
		/// Nothing is added for any component other than Products, or when the callback rejects the
		/// host. The host is identified by its HostName text and its HardwareType cell converted to
		/// an int.
		/// </summary>
		public override void AddInfoGridItems(ItemPropertiesGrid grid, string component, DataRow row)
		{
			if (component != ClientsPluginsManager.DefaultComponents.PRODUCTS) return;
			if (!isServedCallback_(row.Cells["HostName"].Value.ToString(),
			                       Convert.ToInt32((row.Cells["HardwareType"].Value)), 
			                       ApplicationFeatures.Discovery))
			{
				return;
			}

			if (!IsNullOrEmpty_(row, "DiscoveryPolicyName"))
			{
				grid.Add(MainGridColumns["DiscoveryPolicyName"],
				         row.Cells["DiscoveryPolicyName"].Value.ToString(),
				         componentName_, null);
			}
			// Unlike the other three fields, the last scan time is always listed. When the cell is
			// empty, the localized not-scanned text is shown instead of a date.
			if (!IsNullOrEmpty_(row, "DiscoveryDateOfLastScan"))
			{
				grid.Add(MainGridColumns["DiscoveryDateOfLastScan"],
				         DateTimeStringFormat_(
				         	Convert.ToDateTime(row.Cells["DiscoveryDateOfLastScan"].Value)),
				         componentName_, null);
			}
			else
			{
				grid.Add(MainGridColumns["DiscoveryDateOfLastScan"],
						 LocalizationUtils.GetString(resourceManager_, Strings.DISCOVERY_NOT_SCANNED_TIME), componentName_, null);
			}
			if (!IsNullOrEmpty_(row, "DiscoveryScanRevision"))
			{
				grid.Add(MainGridColumns["DiscoveryScanRevision"],
						 row.Cells["DiscoveryScanRevision"].Value.ToString(),
						 componentName_, null);
			}
			// The cell text is parsed with int.Parse and passed to GetStatusString_. A non-numeric
			// value, or a number outside the four known statuses, throws.
			if (!IsNullOrEmpty_(row, "DiscoveryStatus"))
			{
				grid.Add(MainGridColumns["DiscoveryStatus"],
						 GetStatusString_(int.Parse(row.Cells["DiscoveryStatus"].Value.ToString())), componentName_, null);
			}
		}

		/// <summary>
		/// AddInfoGridItems looks up item titles in MainGridColumns by these same keys, so the keys
		/// here must match those used there.
		/// </summary>
		private void InitGridColumns_()
		{
			AddMainGridColumn_("DiscoveryPolicyName");
			AddMainGridColumn_("DiscoveryDateOfLastScan");
			AddMainGridColumn_("DiscoveryScanRevision");
			AddMainGridColumn_("DiscoveryStatus");
			
		}

		/// <summary>
		/// Maps a status integer to its localized text through a cast to DiscoveryStatus. Any value
		/// other than the four handled cases throws.
		/// </summary>
		private string GetStatusString_(int status)
		{
			switch ((DiscoveryStatus)status)
			{
				case DiscoveryStatus.NotScanned:
					return
						LocalizationUtils.GetString(resourceManager_, Strings.DISCOVERY_NOT_SCANNED_YET);
				case DiscoveryStatus.Scanning:
					return
						LocalizationUtils.GetString(resourceManager_, Strings.DISCOVERY_STATUS_SCANNING);
				case DiscoveryStatus.Success:
					return
						LocalizationUtils.GetString(resourceManager_, Strings.DISCOVERY_STATUS_SCANNED);
				case DiscoveryStatus.Error:
					return
						LocalizationUtils.GetString(resourceManager_, Strings.DISCOVERY_STATUS_ERROR);
				default:
					throw new Exception("Illegal discovery status");
			}
		}

		private static class Strings
		{
			public const string COMPONENT_NAME = "ComponentNames_Discovery";
			public const string DISCOVERY_NOT_SCANNED_YET = "ClientWorld_mainGrid_DiscoveryNotScannedYet";
			public const string DISCOVERY_NOT_SCANNED_TIME = "ClientWorld_mainGrid_DiscoveryNotScannedTime";
			public const string DISCOVERY_STATUS_SCANNING = "ClientWorld_mainGrid_DiscoveryStatusScanning";
			public const string DISCOVERY_STATUS_SCANNED = "ClientWorld_mainGrid_DiscoveryStatusScanned";
			public const string DISCOVERY_STATUS_ERROR = "ClientWorld_mainGrid_DiscoveryStatusError";
		}
	}
}
