/*
 * Supplies the main-grid columns and the General property items for client agents. The constructor
 * loads the exclamation, hardware-type and serving-status images, then registers localized column
 * titles through InitGridColumns_. That registration must happen before AddMainGridColumns,
 * because most columns take their titles from MainGridColumns. AddMainGridColumns creates or
 * reconfigures a fixed set of columns with their viewers, format providers and widths.
 * AddInfoGridItems reads one grid row and adds labeled values, links and icons, choosing rows by
 * suspension, served status and hardware type; the nested TimeSpanCellViewer shows minute counts
 * as localized durations.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Reflection;
using System.Windows.Forms;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Protector.Admin.UI.Worlds.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Utils.Resources;

using Xceed.Grid;
using Xceed.Grid.Viewers;
using Xceed.Grid.Editors;

namespace Caltavex
{
	class CommonVisualPlugin : BasicVisualPlugin
	{
		/// <summary>
		/// Holds one image, read at EXCLAMATION_IMAGE_INDEX for the tampering link and the
		/// suspended status row.
		/// </summary>
		private readonly ImageList exclamationImageList_;
		/// <summary>
		/// Filled from embedded icons, with the computer icon at index 0 and the mobile device icon
		/// at index 1.
		/// </summary>
		private readonly ImageList hardwareTypeList_;
		private readonly GridableImageList statusGridImages_;
		private readonly GridableImageList hardwareGridImages_;

		private const int EXCLAMATION_IMAGE_INDEX = 0;
		
		/// <summary>
		/// Prefix for embedded resource names; the icon file name is appended to it.
		/// </summary>
		private const string IMAGE_RESOURCE_PATH = "Caltavex.Protector.Admin.UI.Worlds.Domain.Images.";

		/// <summary>
		/// Shows a cell holding a whole number of minutes as text produced by
		/// ClientWorld.TimeSpanStringFormat; DBNull cells show nothing and report zero size.
		/// </summary>
		class TimeSpanCellViewer : ICellViewer
		{

			#region ICellViewer Members

			public int GetFittedHeight(Cell cell, AutoHeightMode mode)
			{
				if (cell.Value is DBNull)
					return 0;

				string text = GetCellText_(cell);

				// Measures the same text that PaintCellValue draws, using a Graphics created from
				// the grid control's window handle.
				SizeF size = ControlUtils.MeasureDisplayStringWidth(System.Drawing.Graphics.FromHwnd(cell.GridControl.Handle), text, cell.Font).Size;

				return (int)size.Height;
			}

			public int GetFittedWidth(Cell cell)
			{
				if (cell.Value is DBNull)
					return 0;

				string text = GetCellText_(cell);

				SizeF size = ControlUtils.MeasureDisplayStringWidth(System.Drawing.Graphics.FromHwnd(cell.GridControl.Handle), text, cell.Font).Size;

				return (int)size.Width;
			}

			public bool PaintCellValue(GridPaintEventArgs e, Cell cell)
			{
				string text = GetCellText_(cell);

				Color textColor = cell.ParentRow.IsSelected ? cell.ParentGrid.SelectionForeColor : cell.ParentRow.ForeColor;

				e.Graphics.DrawString(text, cell.Font, new SolidBrush(textColor), 0, 0);

				return true;
			}

			#endregion

			private static string GetCellText_(Cell cell)
			{
				if (cell.Value is DBNull)
					return string.Empty;

				// The cell value is unboxed as int, so it must hold a boxed Int32 minute count;
				// for example, 90 becomes a span of 1 hour 30 minutes.
				TimeSpan time = TimeSpan.FromMinutes((int)cell.Value);
				return Caltavex.Protector.Admin.UI.Worlds.Domain.ClientWorld.TimeSpanStringFormat(time);
			}
		}

		// String consts
		private static class Strings
		{
			/// <summary>
			/// Joined with an underscore and a feature name to form the key of each localized
			/// feature label in CreateUnlicensedFeaturesField_.
			/// </summary>
			public const string FEATURE_KEY_PREFIX = "Licensing_Feature";

			public const string COLUMNS_UNLICENSED_FEATURES = "ClientWorld_mainGrid_Columns_UnlicensedFeatures";
			public const string COMPANY_NAME_TITLE = "ClientWorld_compNameTitle";
			public const string FULL_COMPANY_NAME_TITLE = "ClientWorld_fullCompNameTitle";
			public const string IP_ADDRESSES_TITLE = "ClientWorld_IPAddressesTitle";
			public const string DOMAIN_TITLE = "ClientWorld_domainTitle";
			public const string VERSION_TITLE = "ClientWorld_versionTitle";
			public const string OS_INFO_TITLE = "ClientWorld_osInfoTitle";
			public const string OU_PATH = "ClientWorld_OUPath";
			public const string USER_TITLE = "ClientWorld_userTitle";

			public const string HANDSHAKE_TITLE = "ClientWorld_handshakeTitle";
			public const string EFFECTIVE_POLICY_UPDATE_TITLE = "ClientWorld_effectivePolicyUpdateTitle";
			public const string LAST_LOG_TITLE = "ClientWorld_lastLogTitle";
			public const string SERVED_STATUS_TITLE = "ClientWorld_servedStatusTitle";
			public const string LAST_TAMPERING_TITLE = "ClientWorld_lastTamperingTitle";

			public const string SUSPENTION_STATUS_TITLE = "ClientWorld_suspentionStatusTitle";
			public const string SUSPENTION_START_TITLE = "ClientWorld_suspentionStartTitle";
			public const string SUSPENTION_PERIOD_TITLE = "ClientWorld_suspentionPeriodTitle";
			/// <summary>
			/// These two keys are values for the suspension status row; most other keys in this
			/// class are row labels.
			/// </summary>
			public const string SUSPENTION_STATUS_SUSPENDED = "ClientWorld_suspentionStatusLbl_suspended";
			public const string SUSPENTION_STATUS_ACTIVE = "ClientWorld_suspentionStatusLbl_active";
			public const string HARDWARE_TYPE_TITLE = "ClientWorld_hardwareTypeTitle";
		}


		/// <summary>
		/// The base constructor has already filled servingImages_ and resourceManager_, which the
		/// status images and column titles below rely on.
		/// </summary>
		public CommonVisualPlugin(DomainGrid.IsServedWithFeature isServedCallback) : 
			base(isServedCallback)
		{
			exclamationImageList_ = new ImageList();
			hardwareTypeList_ = new ImageList();

			ComponentResourceManager res = new ComponentResourceManager(typeof(ClientWorld));
			exclamationImageList_.ImageStream = (ImageListStreamer) res.GetObject("exclamationImageList_.ImageStream");
			exclamationImageList_.TransparentColor = System.Drawing.Color.Transparent;
			exclamationImageList_.Images.SetKeyName(0, "");
			Assembly thisExe = Assembly.GetExecutingAssembly();
			
			hardwareTypeList_.TransparentColor = System.Drawing.Color.Transparent;
			hardwareTypeList_.Images.Add("0", Image.FromStream(thisExe.GetManifestResourceStream(IMAGE_RESOURCE_PATH + "computer.ico")));
			hardwareTypeList_.Images.Add("1", Image.FromStream(thisExe.GetManifestResourceStream(IMAGE_RESOURCE_PATH + "mobile_device.ico")));

			statusGridImages_ = new GridableImageList(false);
			statusGridImages_.Images = servingImages_;

			hardwareGridImages_ = new GridableImageList(false);
			hardwareGridImages_.Images = hardwareTypeList_;

			// Runs last, because GetColumnLoc_ needs the base resource manager and
			// AddMainGridColumns needs the registered titles.
			InitGridColumns_();
		}


		#region BasicVisulPlugin Implementation

		/// <summary>
		/// Each call that passes only a name depends on a title registered in InitGridColumns_.
		/// HardwareType, SoftwareBuildNumber and UnlicensedFeatures pass their titles explicitly,
		/// and calls without a width size the column to its title.
		/// </summary>
		public override void AddMainGridColumns(GridControl grid, ColumnsConfig config)
		{
			// Applied to the name, domain, host and LDAP path columns.
			IFormatProvider dnSDormat = new DistinguishedNameFormatter();

			LocalizedTimeCellViewer timeViewer = new LocalizedTimeCellViewer();

			// An untitled icon column 5 pixels wide, with the hardware image list used as both
			// viewer and editor.
			AddColumn_(grid, config, "HardwareType", string.Empty, typeof(string), hardwareGridImages_, hardwareGridImages_, null, 5);
			AddColumn_(grid, config, "ShortName", typeof(string), null, null, dnSDormat);
			AddColumn_(grid, config, "Domain", typeof(string), null, null, dnSDormat, 130);
			AddColumn_(grid, config, "Status", typeof(int), statusGridImages_, statusGridImages_, null);
			AddColumn_(grid, config, "UserName", typeof(string), null, null, null);
			AddColumn_(grid, config, "SoftwareVersion", typeof(string), null, null, null);
			// An empty title with no width gives the measured width of an empty string plus the
			// 15-pixel padding.
			AddColumn_(grid, config, "SoftwareBuildNumber", string.Empty, typeof(string), null, null, null);
			AddColumn_(grid, config, "OSInfo", typeof(string), null, null, null);
			AddColumn_(grid, config, "HostName", typeof(string), null, null, dnSDormat);
			AddColumn_(grid, config, "IPAddresses", typeof(string), null, null, null);
			AddColumn_(grid, config, "LastActivityTime", typeof(string), timeViewer, null, null, GRID_DATE_AND_INSET_WIDTH);
			AddColumn_(grid, config, "LdapPath", typeof(string), null, null, dnSDormat, 300);
			AddColumn_(grid, config, "LastLogSubmissionTime", typeof(string), timeViewer, null, null, GRID_DATE_AND_INSET_WIDTH);
			AddColumn_(grid, config, "LastTamperingDate", typeof(string), timeViewer, null, null, GRID_DATE_AND_INSET_WIDTH);
			AddColumn_(grid, config, "SuspensionStatus", typeof(string), null, null, null);
			AddColumn_(grid, config, "SuspensionStart", typeof(string), timeViewer, null, null, GRID_DATE_AND_INSET_WIDTH);
			// Stored as minutes and shown through TimeSpanCellViewer, not the localized time
			// viewer that the other date columns share.
			AddColumn_(grid, config, "SuspensionDurationInMinutes", typeof(string), new TimeSpanCellViewer(), null, null, GRID_DATE_AND_INSET_WIDTH);
			AddColumn_(grid, config, "UnlicensedFeatures", LocalizationUtils.GetString(resourceManager_, Strings.COLUMNS_UNLICENSED_FEATURES), typeof(string), null, null, null);
			AddColumn_(grid, config, "StatusChangedBy", typeof(string), null, null, null);
			AddColumn_(grid, config, "StatusChangedDate", typeof(string), timeViewer, null, null, GRID_DATE_AND_INSET_WIDTH);
		}

		/// <summary>
		/// Fills only the General component; any other component name adds nothing. Rows are added
		/// in a fixed order, and optional values still get a row with an empty value, so the same
		/// labels appear for each agent.
		/// </summary>
		public override void AddInfoGridItems(ItemPropertiesGrid grid, string component, DataRow row)
		{
			if (component != "General")
				return;

			// Convert.ToInt32 throws on DBNull, so HardwareType and Status must hold values; the
			// text cells read below also need non-null values for ToString.
			HardwareTypes hardwareType = (HardwareTypes)Convert.ToInt32(row.Cells["HardwareType"].Value);
			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.HARDWARE_TYPE_TITLE),
				LocalizationUtils.GetString<HardwareTypes>(resourceManager_, hardwareType));	

			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.COMPANY_NAME_TITLE), row.Cells["ShortName"].Value.ToString());
			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.DOMAIN_TITLE), row.Cells["Domain"].Value.ToString());
			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.FULL_COMPANY_NAME_TITLE), row.Cells["HostName"].Value.ToString());
			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.IP_ADDRESSES_TITLE), row.Cells["IPAddresses"].Value.ToString());
			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.OU_PATH), row.Cells["LdapPath"].Value.ToString());
			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.USER_TITLE), row.Cells["UserName"].Value.ToString());
			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.VERSION_TITLE), row.Cells["SoftwareVersion"].Value.ToString());
			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.OS_INFO_TITLE), row.Cells["OSInfo"].Value.ToString());

			// The same status number is used both as an index into the serving images and as an
			// AgentCombinedStatuses value.
			Image statusImage = servingImages_.Images[Convert.ToInt32(row.Cells["Status"].Value)];
			DomainGrid.AgentCombinedStatuses status = (DomainGrid.AgentCombinedStatuses) Convert.ToInt32(row.Cells["Status"].Value);

			grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.SERVED_STATUS_TITLE), 
				LocalizationUtils.GetString<DomainGrid.AgentCombinedStatuses>(this.resourceManager_, status), statusImage);

			// DBNull.ToString() returns an empty string, so the empty-text check also sends DBNull
			// to the blank row.
			object handshakeObj = row.Cells["LastActivityTime"].Value;
			if (null != handshakeObj && handshakeObj.ToString() != string.Empty)
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.HANDSHAKE_TITLE), DateTimeStringFormat_(Convert.ToDateTime(handshakeObj)));
			else
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.HANDSHAKE_TITLE), string.Empty);

			object effectivePolicyUpdateTime = row.Cells["EffectivePolicyLastUpdate"].Value;
			if (null != effectivePolicyUpdateTime && effectivePolicyUpdateTime.ToString() != string.Empty)
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.EFFECTIVE_POLICY_UPDATE_TITLE), DateTimeStringFormat_(Convert.ToDateTime(effectivePolicyUpdateTime)));
			else
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.EFFECTIVE_POLICY_UPDATE_TITLE), string.Empty);

			// Cannot cast to 'LastLogSubmissionTime' to DateTime because it may be DBNull.
			object lastLogSubmissionTimeObj = row.Cells["LastLogSubmissionTime"].Value;
			// When present, the last log time becomes a link carrying the host name, the
			// LastRecievedLogs link type and the time parsed from the value's text.
			if (null != lastLogSubmissionTimeObj && lastLogSubmissionTimeObj.ToString() != string.Empty)
			{
				ClientWorld.LinkValues linkValues = new ClientWorld.LinkValues();
				linkValues.ClientName = row.Cells["HostName"].Value.ToString();
				linkValues.LinkType = ClientWorld.LinkTypes.LastRecievedLogs;
				linkValues.Time = DateTime.Parse(lastLogSubmissionTimeObj.ToString());
				grid.AddLink(LocalizationUtils.GetString(resourceManager_, Strings.LAST_LOG_TITLE), DateTimeStringFormat_(linkValues.Time), null, linkValues);
			}
			else
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.LAST_LOG_TITLE), string.Empty);

			// Follows the same link pattern as the log row, typed LastTamperingLogs and marked
			// with the exclamation image.
			object _lastTamperingObj = row.Cells["LastTamperingDate"].Value;
			if (null != _lastTamperingObj && _lastTamperingObj.ToString() != string.Empty)
			{
				ClientWorld.LinkValues linkValues = new ClientWorld.LinkValues();
				linkValues.ClientName = row.Cells["HostName"].Value.ToString();
				linkValues.LinkType = ClientWorld.LinkTypes.LastTamperingLogs;
				linkValues.Time = Convert.ToDateTime(_lastTamperingObj);
				grid.AddLink(LocalizationUtils.GetString(resourceManager_, Strings.LAST_TAMPERING_TITLE), DateTimeStringFormat_(linkValues.Time), exclamationImageList_.Images[EXCLAMATION_IMAGE_INDEX], linkValues);
			}
			else
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.LAST_TAMPERING_TITLE), string.Empty);

			// Suspension details are shown only when the status equals Suspended. SuspensionStart
			// and SuspensionDurationInMinutes are then converted without checks, so they must hold
			// values.
			object suspensionStatusObj = row.Cells["SuspensionStatus"].Value;
			if (null != suspensionStatusObj && suspensionStatusObj.ToString() != string.Empty &&
				Convert.ToInt32(suspensionStatusObj) == (int)ValuesAndDescriptions.SuspensionStatuses.Suspended)
			{
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.SUSPENTION_STATUS_TITLE),
					LocalizationUtils.GetString(resourceManager_, Strings.SUSPENTION_STATUS_SUSPENDED), exclamationImageList_.Images[EXCLAMATION_IMAGE_INDEX]);

				object _suspensionStart = row.Cells["SuspensionStart"].Value;

				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.SUSPENTION_START_TITLE), 
					DateTimeStringFormat_(Convert.ToDateTime(_suspensionStart)));

				object _suspensionDurationInMinutes = row.Cells["SuspensionDurationInMinutes"].Value;

				// Minutes become a span for TimeSpanStringFormat_; for example, 2880 minutes is 2
				// days and shows the plural day string with 2.
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.SUSPENTION_PERIOD_TITLE), 
					TimeSpanStringFormat_(TimeSpan.FromMinutes(Convert.ToInt32(_suspensionDurationInMinutes))));
			}
			else
			{
				// When the agent is not suspended, "active" is shown only for a Served_OK agent,
				// and the start and period rows are left empty.
				if (status == DomainGrid.AgentCombinedStatuses.Served_OK)
				{
					grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.SUSPENTION_STATUS_TITLE),
						LocalizationUtils.GetString(resourceManager_, Strings.SUSPENTION_STATUS_ACTIVE));
				}
				else
				{
					grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.SUSPENTION_STATUS_TITLE), string.Empty);
				}

				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.SUSPENTION_START_TITLE), string.Empty);
				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.SUSPENTION_PERIOD_TITLE), string.Empty);
			}

			// For this status, the UnlicensedFeatures cell is unboxed as Int32 and read as
			// ApplicationFeatures flags.
			if (status == DomainGrid.AgentCombinedStatuses.Served_Unlicensed_Features)
			{
				Int32 serverFlags = (Int32)row.Cells["UnlicensedFeatures"].Value;

				ApplicationFeatures unlicensedFeatures = (ApplicationFeatures)serverFlags;

				grid.Add(LocalizationUtils.GetString(resourceManager_, Strings.COLUMNS_UNLICENSED_FEATURES), 
					CreateUnlicensedFeaturesField_(unlicensedFeatures));
			}

			// Mobile devices get two more rows, labeled with the titles registered in
			// MainGridColumns; a DBNull change date shows as empty.
			if (hardwareType == HardwareTypes.Mobile)
			{
				grid.Add(MainGridColumns["StatusChangedBy"], row.Cells["StatusChangedBy"].Value.ToString());
				
				object statusChangedDate = row.Cells["StatusChangedDate"].Value;
				
				if (statusChangedDate is DBNull)
				{
					grid.Add(MainGridColumns["StatusChangedDate"], string.Empty);
				} 
				else
				{
					grid.Add(MainGridColumns["StatusChangedDate"], 
						DateTimeStringFormat_(Convert.ToDateTime(statusChangedDate)));
				}
			}
		}

		#endregion BasicVisulPlugin Implementation


		/// <summary>
		/// Joins the localized name of each flag name returned by FeatureFlagsToNameList, using
		/// keys of the form Licensing_Feature_ plus that name.
		/// </summary>
		private string CreateUnlicensedFeaturesField_(ApplicationFeatures features)
		{
			StringBuilder featuresBuilder = new StringBuilder();

			foreach (string strFeatureKey in DBDomainManagerDataSource.FeatureFlagsToNameList(features))
			{
				featuresBuilder.Append(LocalizationUtils.GetString(this.resourceManager_, string.Format(@"{0}_{1}", Strings.FEATURE_KEY_PREFIX, strFeatureKey)));
				featuresBuilder.Append(", ");
			}

			// Each name is followed by ", ", so the last two characters are cut: names A and B
			// build "A, B, " and return "A, B". When there are no flags, the result is an empty
			// string.
			int builderLength = featuresBuilder.Length;
			return (builderLength > 0) ? featuresBuilder.ToString(0, builderLength - 2) : featuresBuilder.ToString();
		}

		/// <summary>
		/// Registers a localized title under each column name; SoftwareBuildNumber and
		/// UnlicensedFeatures are not registered here, so AddMainGridColumns passes their titles
		/// directly.
		/// </summary>
		private void InitGridColumns_()
		{
			AddMainGridColumn_("HardwareType");
			AddMainGridColumn_("ShortName");
			AddMainGridColumn_("Domain");
			AddMainGridColumn_("Status");
			AddMainGridColumn_("UserName");
			AddMainGridColumn_("SoftwareVersion");
			AddMainGridColumn_("HostName");
			AddMainGridColumn_("IPAddresses");
			AddMainGridColumn_("OSInfo");
			AddMainGridColumn_("LastActivityTime");
			AddMainGridColumn_("LdapPath");
			AddMainGridColumn_("LastLogSubmissionTime");
			AddMainGridColumn_("LastTamperingDate");
			AddMainGridColumn_("SuspensionStatus");
			AddMainGridColumn_("SuspensionStart");
			AddMainGridColumn_("SuspensionDurationInMinutes");
			AddMainGridColumn_("StatusChangedBy");
			AddMainGridColumn_("StatusChangedDate");
		}
	}
}
