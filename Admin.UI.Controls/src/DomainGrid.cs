/*
 * A WinForms user control that lists domain computers and mobile devices in a grid, filtered by
 * the tree control's search and by this control's host and policy filters. Reload reads the tree's
 * active search type into search options, adds one status constraint chosen from HostFilter, and
 * starts RetrieveHostInfo_ through BeginInvoke. That method returns to the UI thread with Invoke
 * and fetches a table from DomainManager. It drops rows the feature filter rejects, fills the
 * derived columns and a combined status per row, counts statuses per hardware type, sorts by
 * status and updates the status bar. UpdateGrid_ then rebinds the grid, keeping column widths and
 * sort through GridInformation. Tree, DomainManager and the licensing info from UpdateLicense are
 * used without null checks, so they must be set before a reload.
 */
#region Using directives

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Utils.Trace;

using Xceed.Grid;
using Xceed.Grid.Collections;

using DataRow = Xceed.Grid.DataRow;

#endregion

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	public class DomainGrid : UserControl
	{
		#region Public types - Nested type: GridColumns

		/// <summary>
		/// Field names shared by the host DataTable columns and the grid columns.
		/// ProcessHostInfoRow_ writes derived values back into some of them (SHORT_NAME, OS_INFO,
		/// STATUS, SOFTWARE_VERSION and the policy type columns) before the table is bound.
		/// </summary>
		public static class GridColumns
		{
			public const string SHORT_NAME = "ShortName";
			public const string HOST_NAME = "HostName";
			public const string HOST_PKEY = "HostPKey";
			public const string STATUS = "Status";
			public const string SOFTWARE_VERSION = "SoftwareVersion";
			public const string USER_NAME = "UserName";
			public const string IP_ADDRESSES = "IPAddresses";
			public const string DOMAIN = "Domain";
			public const string LDAP_PATH = "LdapPath";
			public const string ENCRYPTION = "Encryption";
			public const string ENCRYPTION_STARTED_ON = "EncryptionStartedOn";
			public const string ENCRYPTION_COMPLETED_ON = "EncryptionCompletedOn";
			public const string ENCRYPTOR_MACHINE_POLICY_NAME = "EncryptorMachinePolicyName";
			public const string EFFECTIVE_POLICY_NAME = "EffectivePolicyName";
			public const string EFFECTIVE_POLICY_TYPE = "EffectivePolicyType";
			public const string EFFECTIVE_POLICY_LAST_UPDATED = "EffectivePolicyLastUpdate";
			public const string UPDATED_MACHINE_POLICY_NAME = "UpdatedMachinePolicyName";
			public const string MACHINE_POLICY_LAST_UPDATED = "UpdatedMachinePolicyLastUpdate";
			public const string LAST_ACTIVITY_TIME = "LastActivityTime";
			public const string LAST_LOG_SUBMISSION_TIME = "LastLogSubmissionTime";
			public const string LAST_TAMPERING_DATE = "LastTamperingDate";

			public const string CONTENT_INSPECTION = "ContentInspectionStatus";

			public const string SUSPENSION_STATUS = "SuspensionStatus";
			public const string SUSPENSION_START = "SuspensionStart";
			public const string SUSPENSION_PERIOD = "SuspensionDurationInMinutes";

			public const string INSPECTOR_EFFECTIVE_POLICY_NAME = "InspectorEffectivePolicyName";
			public const string INSPECTOR_EFFECTIVE_POLICY_TYPE = "InspectorEffectivePolicyType";
			public const string INSPECTOR_LAST_LOG_SUBMISSION_TIME = "InspectorLastLogSubmissionTime";
			public const string INSPECTOR_MACHINE_POLICY_NAME = "InspectorMachinePolicyName";

			public const string ENCRYPTION_PROGRESS = "EncryptionProgress";
			public const string SOFTWARE_BUILD_NUMBER = "SoftwareBuildNumber";
			public const string OS_INFO = "OSInfo";
			public const string OS_NAME = "OSName";
			public const string OS_SERVICE_PACK = "OSServicePack";

			public const string DISCOVERY_POLICY_NAME = "DiscoveryPolicyName";
			public const string DISCOVERY_DATE_OF_LAST_SCAN = "DiscoveryDateOfLastScan";
			public const string DISCOVERY_SCAN_REVISION = "DiscoveryScanRevision";
			public const string DISCOVERY_STATUS = "DiscoveryStatus";

			public const string SETTINGS_EFFECTIVE_POLICY_NAME = "SettingsEffectivePolicyName";
			public const string SETTINGS_MACHINE_POLICY_NAME = "SettingsMachinePolicyName";

			public const string HARDWARE_TYPE = "HardwareType";
			public const string UNLICENSED_FEATURES = "UnlicensedFeatures";
			public const string AUTHENTICATION_STATUS = "AuthenticationStatus";
			public const string ENDPOINT_STATUS = "EndpointStatus";
			public const string STATUS_CHANGED_BY = "StatusChangedBy";
			public const string STATUS_CHANGED_DATE = "StatusChangedDate";

			public const string MOBILE_POLICY_NAME = "MobilePolicyName";

			public const string ERAS_TPM = "TPM";
			public const string ERAS_TRUSTED_DRIVES_DATA = "TrustedDrivesData";
			public const string ERAS_BIT_LOCKER = "BitLocker";
		}

		#endregion

		#region Public types - Nested type: GridInformation

		/// <summary>
		/// Snapshots the first sorted column and every column width before UpdateGrid_ clears the
		/// columns, then reapplies them to whatever columns exist after rebinding. GetInfo uses
		/// Dictionary.Add, so a second GetInfo on the same instance would throw on duplicate field
		/// names. UpdateGrid_ therefore creates a fresh instance for every rebind.
		/// </summary>
		private class GridInformation //saves and restores column width and sort information
		{
			private const int MIN_WIDTH = 25;
			private const int NAME_MIN_WIDTH = 120;

			private readonly Dictionary<string, int> columnWidths_;
			private readonly GridControl grid_;

			private string sortColumnName_ = String.Empty;
			private SortDirection sortColumnDirection_ = SortDirection.None;

			public GridInformation(GridControl grid)
			{
				columnWidths_ = new Dictionary<string, int>();
				grid_ = grid;
			}

			public void GetInfo()
			{
				// Only the primary sort column is kept; further sort levels are not restored.
				if (grid_.SortedColumns.Count > 0)
				{
					sortColumnName_ = grid_.SortedColumns[0].FieldName;
					sortColumnDirection_ = grid_.SortedColumns[0].SortDirection;
				}

				foreach (Column col in grid_.Columns)
				{
					columnWidths_.Add(col.FieldName, col.Width);
				}
			}

			public void SetInfo()
			{
				// The sort is restored only if a column with the saved field name still exists
				// after the rebind; otherwise the grid keeps its default order.
				if (sortColumnName_ != String.Empty && grid_.Columns.IndexOf(sortColumnName_) != -1)
				{
					grid_.Columns[sortColumnName_].SortDirection = sortColumnDirection_;
				}

				foreach (Column col in grid_.Columns)
				{
					// The saved width is clamped to a floor, and columns with no saved width are
					// only raised to it. For example, a saved width of 10 becomes 25, a saved
					// ShortName width of 80 becomes 120, and a new column 200 wide keeps 200.
					int minWidth = (col.FieldName == GridColumns.SHORT_NAME) ? NAME_MIN_WIDTH : MIN_WIDTH;
					if (columnWidths_.TryGetValue(col.FieldName, out var width))
					{
						col.Width = Math.Max(width, minWidth);
					}
					else if (col.Width < minWidth)
					{
						col.Width = minWidth;
					}
				}
			}
		}

		#endregion

		#region Public types - Nested type: HandleExceptionDelegate

		private delegate void HandleExceptionDelegate(Exception e);

		#endregion

		#region Public types - Nested type: IsServedWithFeature

		[Service("IsServedWithFeatureDelegate")]
		public delegate bool IsServedWithFeature(string seatName, int seatType, ApplicationFeatures features);

		#endregion

		#region Public types - Nested type: RetrieveHostInfoDelegate

		private delegate void RetrieveHostInfoDelegate(DnPkHostInfoSearchOptions searchOptions);

		#endregion

		#region Public types - Nested type: Strings

		private static class Strings
		{
			public const string OS_NAME_FORMAT = "DomainGrid_OperatingSystemNameFormat";
			public const string VOU_DISPLAY_FORMAT = "DomainGrid_VirtualOUDisplayFormat";
		}

		#endregion

		#region Public types - Nested type: UpdateGridDelegate

		private delegate void UpdateGridDelegate(DataTable table);

		#endregion

		#region Delegates

		public delegate void GridEventHandler(object sender, GridControl grid);

		#endregion

		#region Events

		[Description("Occurs when the selected row is changed."), Browsable(true)]
		public event EventHandler SelectedRowsChanged = delegate { };

		[Description("Occurs when deciding which columns to display."), Browsable(true)]
		public event GridEventHandler ShowGridColumns = delegate { };

		[Description("Occurs after the grid's data has been updated/reloaded."), Browsable(true)]
		public event GridEventHandler Reloaded = delegate { };

		[Description("Occurs when an SOperationAbortedException is caught."), Browsable(true)]
		public event OperationAbortedEventHandler OperationAborted = delegate { };

		#endregion

		#region Members

		private readonly ResourceManager resourceManager_;
		private readonly EventLocalizer eventLocalizer_;

		private OUSearchStatusBar ouStatusBar_;
		private IsServedWithFeature isServedCallback_;
		/// <summary>
		/// Text placed inside the parentheses that ProcessHostInfoRow_ appends to the version.
		/// Version "5.1", build "123" and this value "Build" give "5.1 (Build 123)"; with the empty
		/// default the result is "5.1 ( 123)".
		/// </summary>
		private string addStringToBuildVersion_ = String.Empty;

		/// <summary>
		/// The grid is detached from this manager before each rebind and added back with a Reset
		/// afterwards (see UpdateGrid_).
		/// </summary>
		private readonly GridColumnsManager gridColumnsManager_ = new GridColumnsManager();

		private ILicensingInfo licensingInfo_;
		/// <summary>
		/// Fixed header text row. It is made visible only when the bound table has no rows, and its
		/// text comes from LabelRowText.
		/// </summary>
		private readonly TextRow labelRow_;

		private readonly Tracer tracer_ = TracerFactory.GetTracer (typeof (DomainGrid));

		private System.ComponentModel.IContainer components;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1_;
		private Xceed.Grid.DataRow dataRowTemplate1_;

		#endregion

		#region Types

		[Flags]
		public enum Filter
		{
			None = 0,
			NotServed = 1,
			Served = 1 << 1,
			Blocked = 1 << 2,
			Pending = 1 << 3,
			Approved = 1 << 4,
			LockedDown = 1 << 5,
			Unlicensed = 1 << 6,
			Encrypted = 1 << 7,
			NotEncrypted = 1 << 8,
			All = Encrypted -1,
		};

		/// <summary>
		/// Values are stored as ints in the STATUS column and sorted descending, so NotServed (0)
		/// sorts last and LockedDown (6) first. The members after All reuse earlier values, so
		/// Enum.GetValues returns those values twice. The dictionary setup loops assign through the
		/// indexer, which only sets the same key to 0 again.
		/// </summary>
		public enum AgentCombinedStatuses
		{
			NotServed,
			Served,
			Unlicensed,
			Blocked,
			Pending,
			Approved,
			LockedDown,
			// The device states and names of other versions.
			New,
			NotAuthorized,
			Locked,
			WhiteListed,
			Served_Unlicensed_Features,
			All,
			Served_OK = Served,
			Active_Any_Conn = Served,
			Approved_NoConn = Approved,
			Waiting4Approval = Pending,
		};
		
		#region Public types - Nested type: PolicyTypesFilter

		[Flags]
		public enum PolicyTypesFilter
		{
			None = 0,
			Protector = 1 << 0,
			Inspector = 1 << 1,
			Encryptor = 1 << 2,
			Discovery = 1 << 3,
			Mobile = 1 << 4,
			ERAS = 1 << 5,
			All = (ERAS << 1) - 1,
		}

		#endregion

		#endregion

		#region Ctor

		/// <summary>
		/// The filters default to All before InitializeComponent, so a reload before any filter is
		/// set neither narrows the status nor filters by feature.
		/// </summary>
		public DomainGrid()
		{
			HostFilter = Filter.All;
			PolicyTypeFilter = PolicyTypesFilter.All;

			InitializeComponent();

			ControlUtils.SetGridStyle(Grid);

			// String resources come from the "<executing assembly name>.Strings" resource set and
			// back the OS and virtual OU display formats.
			resourceManager_ =
				LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
			eventLocalizer_ = new EventLocalizer(LocalizationUtils.CultureInfo);

			// The label row is added after InitializeComponent, so it sits below the column
			// manager row among the fixed headers. It copies only the grid font's family and size,
			// and its height is fitted to that font.
			labelRow_ = new TextRow ("_labelRow");
			Grid.FixedHeaderRows.Add(labelRow_);
			labelRow_.Font = new Font(Grid.Font.FontFamily.Name, Grid.Font.Size);
			labelRow_.Height = labelRow_.GetFittedHeight(AutoHeightMode.Header);
			Grid.ScrollBars = GridScrollBars.None;
		}

		#endregion

		#region Public Properties

		public IsServedWithFeature IsServedCallback
		{
			set => isServedCallback_ = value;
		}

		public string AddStringToBuildVersion
		{
			set => addStringToBuildVersion_ = value;
		}

		public OUSearchStatusBar OUStatusBar
		{
			set => ouStatusBar_ = value;
		}

		public override ContextMenu ContextMenu
		{
			get => Grid.ContextMenu;
			set => Grid.ContextMenu = value;
		}

		public DataRowList DataRows
		{
			get { return Grid.DataRows; }
		}

		public SelectedRowList SelectedRows
		{
			get { return Grid.SelectedRows; }
		}

		public GridControl Grid
		{
			get;
			set;
		}

		[Browsable(true)]
		public string LabelRowText
		{
			set { labelRow_.Text = value; }
		}

		[Browsable(true)]
		public ExtendedDomainTreeControl Tree
		{
			private get;
			set;
		}

		public IDomainManager DomainManager
		{
			private get;
			set;
		}

		public ContextMenu GridContextMenu
		{
			set { Grid.ContextMenu = value; }
		}

		public Filter HostFilter
		{
			get;
			set;
		}

		public PolicyTypesFilter PolicyTypeFilter
		{
			get;
			set;
		}

		#endregion

		#region Public functions

		public string GetStringFromCell(DataRow row, string column)
		{
			// Convert.ToString returns an empty string for a DBNull cell, whereas the numeric and
			// date getters below throw InvalidCastException on DBNull. Call IsNull first when a
			// cell may be empty.
			return Convert.ToString(GetCell(row, column).Value);
		}

		public DateTime GetDateTimeFromCell(DataRow row, string column)
		{
			// DateTime.ToLocalTime treats a value of unspecified kind as UTC, so stored times are
			// shown in local time.
			return Convert.ToDateTime(GetCell(row, column).Value).ToLocalTime();
		}

		public int GetIntFromCell(DataRow row, string column)
		{
			return Convert.ToInt32(GetCell(row, column).Value);
		}

		public uint GetUIntFromCell(DataRow row, string column)
		{
			return (Convert.ToUInt32(GetCell(row, column).Value));
		}

		public bool IsNull(DataRow row, string column)
		{
			return (GetCell(row, column).Value is DBNull);
		}

		public Cell GetCell(DataRow row, string column)
		{
			// Casts the row to CellRow and looks the cell up by field name, so the column name
			// must match a GridColumns value bound to the grid.
			return ((CellRow) row).Cells[column];
		}

		public Column GetColumn(ColumnList columns, string name)
		{
			return columns[name];
		}

		public string[] GetSelectedHosts (HardwareTypes type, params AgentCombinedStatuses[] statuses )
		{
			// With no statuses, only rows of exactly the given hardware type match, because
			// GetAllSelectedHosts_ has no HardwareTypes.All wildcard. With statuses,
			// HardwareTypes.All matches every type and AgentCombinedStatuses.All matches every
			// status.
			if (statuses.Length != 0)
			{
				return GetSelectedHosts_ (type, statuses).ToArray (); 
			}

			return GetAllSelectedHosts_ (type).ToArray();
		}

		/// <summary>
		/// Builds a zeroed counter for every hardware type and status, then adds one per selected
		/// row. For example, two selected served computers and one blocked device yield
		/// [Computer][Served] = 2 and [Device][Blocked] = 1, with every other count at 0.
		/// </summary>
		public Dictionary<HardwareTypes, Dictionary<AgentCombinedStatuses, uint>> GetSelectedHosts ( )
		{
			var ret = new Dictionary<HardwareTypes, Dictionary<AgentCombinedStatuses, uint>>();
			foreach (HardwareTypes type in Enum.GetValues(typeof (HardwareTypes)))
			{
				ret[type] = new Dictionary<AgentCombinedStatuses, uint>();
				foreach (AgentCombinedStatuses status in Enum.GetValues(typeof (AgentCombinedStatuses)))
				{
					ret[type][status] = 0 ;
				}
			}

			foreach (DataRow row in Grid.SelectedRows)
			{
				// A HARDWARE_TYPE value outside the HardwareTypes enum has no entry in ret, so the
				// indexer below would throw KeyNotFoundException.
				var type = (HardwareTypes)GetIntFromCell (row, GridColumns.HARDWARE_TYPE);
				var status = (AgentCombinedStatuses)GetIntFromCell (row, GridColumns.STATUS);

				var agent = ret[type];
				++agent[status];
			}

			return ret;
		}

		public string[] GetSelectedHostsShortName()
		{
			string[] ret = new string[Grid.SelectedRows.Count];
			int i = 0;
			foreach (DataRow row in Grid.SelectedRows)
			{
				ret[i++] = GetStringFromCell(row, GridColumns.SHORT_NAME);
			}
			return ret;
		}

		public uint[] GetSelectedHostsPKeys()
		{
			uint[] ret = new uint[Grid.SelectedRows.Count];
			int i = 0;
			foreach (DataRow row in Grid.SelectedRows)
			{
				// The literal "HostPKey" is the same name as GridColumns.HOST_PKEY.
				ret[i++] = GetUIntFromCell(row, "HostPKey");
			}
			return ret;
		}

		public void Reload()
		{
			Reload_();
		}

		public void ColumnsConfig(ColumnsConfig config)
		{
		}

		public DataCell GetCellAtPoint(Point p)
		{
			return Grid.GetVisualGridElementAtPoint(Grid.PointToClient(p)) as DataCell;
		}

		public void Init()
		{
			// Binding an empty table clears the rows and columns, shows the label row and raises
			// ShowGridColumns and Reloaded, as a full reload does.
			UpdateGrid_(new DataTable());
		}

		public void UpdateLicense(ILicensingInfo licensingInfo)
		{
			licensingInfo_ = licensingInfo;
		}

		#endregion

		#region Private functions

		private List<string> GetAllSelectedHosts_(HardwareTypes type)
		{
			var hosts = new List<string>();

			foreach (DataRow row in Grid.SelectedRows)
			{
				int curType = GetIntFromCell(row, GridColumns.HARDWARE_TYPE);

				if ((HardwareTypes)curType == type)
					hosts.Add(GetStringFromCell(row, GridColumns.HOST_NAME));
			}

			return hosts;
		}

		private List<string> GetSelectedHosts_(HardwareTypes type, AgentCombinedStatuses[] statuses)
		{
			var hosts = new List<string>();

			foreach (DataRow row in Grid.SelectedRows)
			{
				int curType = GetIntFromCell(row, GridColumns.HARDWARE_TYPE);

				if ((HardwareTypes)curType == type || type == HardwareTypes.All)
				{
					var curStatus = (AgentCombinedStatuses) GetIntFromCell (row, GridColumns.STATUS);

					foreach (AgentCombinedStatuses status in statuses)
					{
						if (status == curStatus || status == AgentCombinedStatuses.All)
							hosts.Add (GetStringFromCell (row, GridColumns.HOST_NAME));
					}
				}
			}

			return hosts;
		}

		/// <summary>
		/// Turns PolicyTypeFilter bits into the feature flags that IsServedHost_ tests. For
		/// example, Protector | Mobile gives ApplicationFeatures.Protector | Mobile. Both All and
		/// None produce 0, which callers read as "do not filter by feature", so every row is kept.
		/// </summary>
		ApplicationFeatures DefineFeaturesFilter_()
		{
			ApplicationFeatures featureFilter = 0;

			if ((PolicyTypeFilter & PolicyTypesFilter.Protector) != 0)
			{
				featureFilter |= ApplicationFeatures.Protector;
			}

			if ((PolicyTypeFilter & PolicyTypesFilter.Encryptor) != 0)
			{
				featureFilter |= ApplicationFeatures.Encryptor;
			}

			if ((PolicyTypeFilter & PolicyTypesFilter.Inspector) != 0)
			{
				featureFilter |= ApplicationFeatures.Inspector;
			}

			if ((PolicyTypeFilter & PolicyTypesFilter.Discovery) != 0)
			{
				featureFilter |= ApplicationFeatures.SDD;
			}

			if ((PolicyTypeFilter & PolicyTypesFilter.Mobile) != 0)
			{
				featureFilter |= ApplicationFeatures.Mobile;
			}

			if ((PolicyTypeFilter & PolicyTypesFilter.ERAS) != 0)
			{
				featureFilter |= ApplicationFeatures.ERAS;
			}

			if (PolicyTypeFilter == PolicyTypesFilter.All)
			{
				featureFilter = 0;
			}

			return featureFilter;
		}

		/// <summary>
		/// Works on the row in place, so RetrieveHostInfo_ must call this before copying ItemArray
		/// into the filtered table. The string casts require non-null HostName and LdapPath cells.
		/// </summary>
		private void ProcessHostInfoRow_(System.Data.DataRow row)
		{
			var host = (string) row[GridColumns.HOST_NAME];
			// The short name is the text before the first dot: "pc01.corp.local" gives "pc01", and
			// a name with no dot is kept whole.
			row[GridColumns.SHORT_NAME] = host.Split(new[] {'.'})[0];

			var ldapPath = (string) row[GridColumns.LDAP_PATH];

			// A path that starts with "$$$" is shown through the localized virtual OU format. The
			// format receives the name that LdapUtils.ExtractName returns, minus its first two
			// characters.
			if (ldapPath.StartsWith("$$$"))
			{
				string format = LocalizationUtils.GetString(resourceManager_, Strings.VOU_DISPLAY_FORMAT);
				row[GridColumns.LDAP_PATH] = string.Format(format, LdapUtils.ExtractName(ldapPath).Substring(2));
			}

			// A null policy type is stored as -1. Otherwise the PolicyTypes value is replaced by
			// its DisplayPolicyType as an int, so the column holds display values after
			// processing.
			int policyType = -1;
			if (!row.IsNull(GridColumns.EFFECTIVE_POLICY_TYPE))
			{
				var enumPolicyType = (PolicyTypes) row[GridColumns.EFFECTIVE_POLICY_TYPE];
				policyType = (int) GetDisplayPolicyType_(enumPolicyType);
			}

			row[GridColumns.EFFECTIVE_POLICY_TYPE] = policyType;

			int inspectorEffectivePolicy = -1;
			if (!row.IsNull(GridColumns.INSPECTOR_EFFECTIVE_POLICY_TYPE))
			{
				var enumInspectorEffectivePolicy = (PolicyTypes)row[GridColumns.INSPECTOR_EFFECTIVE_POLICY_TYPE];
				inspectorEffectivePolicy = (int)GetDisplayPolicyType_(enumInspectorEffectivePolicy);
			}

			row[GridColumns.INSPECTOR_EFFECTIVE_POLICY_TYPE] = inspectorEffectivePolicy;

			// The build number is appended only when it is present and not empty; otherwise
			// SoftwareVersion keeps its raw value.
			if (row[GridColumns.SOFTWARE_BUILD_NUMBER] != null && row[GridColumns.SOFTWARE_BUILD_NUMBER].ToString() != string.Empty)
			{
				row[GridColumns.SOFTWARE_VERSION] = row[GridColumns.SOFTWARE_VERSION].ToString() +
							" (" + addStringToBuildVersion_ + " " + row[GridColumns.SOFTWARE_BUILD_NUMBER].ToString() + ")";
			}	
			
			row[GridColumns.OS_INFO] = FormatOSInfo_(
				(OSNames)Convert.ToInt32(row[GridColumns.OS_NAME]),
				Convert.ToInt32(row[GridColumns.OS_SERVICE_PACK]));

			// STATUS is overwritten with the combined AgentCombinedStatuses value, which the
			// counts, the sort and GetSelectedHosts all read.
			row[GridColumns.STATUS] = GetStatus_ (row);
		}

		private int GetStatus_ (System.Data.DataRow row)
		{
			// Any hardware type other than Computer is evaluated with the mobile rules.
			var hardwareType = (HardwareTypes) Convert.ToInt32 (row[GridColumns.HARDWARE_TYPE]);

			if (hardwareType == HardwareTypes.Computer)
			{
				return GetComputerStatus_(row);
			} 
			else
			{
				return GetMobileStatus_(row);
			}
		}

		/// <summary>
		/// Endpoint state wins first: NotLicensed gives Unlicensed, and Retired or NotActivated
		/// gives NotServed. The authentication status is then mapped one to one. An unmapped value
		/// throws NotImplementedException, which aborts the whole reload through the catch in
		/// RetrieveHostInfo_.
		/// </summary>
		private static int GetMobileStatus_ (System.Data.DataRow row)
		{
			var endpointStatus = (EndpointStatuses) (int) row[GridColumns.ENDPOINT_STATUS];
			if (endpointStatus == EndpointStatuses.NotLicensed) { return (int) AgentCombinedStatuses.Unlicensed; }
			if (endpointStatus == EndpointStatuses.Retired || endpointStatus == EndpointStatuses.NotActivated)
			{
				return (int) AgentCombinedStatuses.NotServed;
			}

			var authenticationStatus = (AuthenticationStatus)(int)row[GridColumns.AUTHENTICATION_STATUS];
			
			switch (authenticationStatus)
			{
				case AuthenticationStatus.NotServed:
					return (int)AgentCombinedStatuses.NotServed;
				case AuthenticationStatus.Served:
					return (int)AgentCombinedStatuses.Served;
				case AuthenticationStatus.Blocked:
					return (int)AgentCombinedStatuses.Blocked;
				case AuthenticationStatus.Pending:
					return (int)AgentCombinedStatuses.Pending;
				case AuthenticationStatus.Approved:
					return (int)AgentCombinedStatuses.Approved;
				case AuthenticationStatus.LockedDown:
					return (int)AgentCombinedStatuses.LockedDown;
				default:
					throw new NotImplementedException (authenticationStatus.ToString());
			}
		}

		/// <summary>
		/// A Blocked authentication status wins over any endpoint state. After that the endpoint
		/// state alone decides; NotActivated and any other unlisted value throw
		/// NotImplementedException, which ends the reload.
		/// </summary>
		private int GetComputerStatus_ (System.Data.DataRow row)
		{
			var authenticationStatus = (AuthenticationStatus) (int) row[GridColumns.AUTHENTICATION_STATUS];
			if (authenticationStatus == AuthenticationStatus.Blocked) { return (int) AgentCombinedStatuses.Blocked; }

			var endpointStatus = (EndpointStatuses) (int) row[GridColumns.ENDPOINT_STATUS];

			switch (endpointStatus)
			{
				case EndpointStatuses.NotLicensed:
					//	Unlicensed hosts which are ERAS-enabled are considered "Served" as they are enabled with ERAS license
					return IsServedByERAS_(row) ? 	(int) AgentCombinedStatuses.Served : 
													(int) AgentCombinedStatuses.Unlicensed;
				case EndpointStatuses.Licensed:
					return (int) AgentCombinedStatuses.Served;
				case EndpointStatuses.Retired:
					return (int) AgentCombinedStatuses.NotServed;
				default:
					throw new NotImplementedException(endpointStatus.ToString());
			}
		}

		/// <summary>
		/// Returns true only when the query returned exactly maxRows + 1 rows, which is treated as
		/// the limit being exceeded. In that case the status bar shows just the warning panel and
		/// the caller removes the extra row. With no status bar it returns false, so the caller
		/// keeps every row.
		/// </summary>
		private bool UpdateStatusBar_(int maxRows, int rowsCount, DnPkHostInfoSearchOptions searchOptions,
									  Dictionary<HardwareTypes, Dictionary<AgentCombinedStatuses, int>> hostsCount)
		{
			if (ouStatusBar_ == null)
				return false;

			ouStatusBar_.ClearPanels();
			if (rowsCount == maxRows + 1)
			{
				ouStatusBar_.AddWarningPanel(maxRows, true);
				ouStatusBar_.RefreshPanels();
				return true;
			}

			// Mobile licensing decides whether the device panels are added in the All, Served,
			// NotServed, Blocked and NotLicensed cases. The Approved, Pending and LockedDown
			// searches add a device panel regardless.
			var isMobileLicensed = licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Mobile.ToString());

			// Determining which status bar panels to present:
			var addServed = false;
			var addNotServed = false;
			var addBlocked = false;
			var addAuthorizedDevices = false;
			var addUnauthorizedDevices = false;
			if (searchOptions.SearchOption == SearchOptions.AuthenticationStatus)
			{
				switch (searchOptions.AuthenticationStatus)
				{
					case AuthenticationStatus.Served:
						addServed = true;

						if (isMobileLicensed)
						{
							addAuthorizedDevices = true;
						}

						break;
					case AuthenticationStatus.NotServed:
						addNotServed = true;

						if (isMobileLicensed)
						{
							addUnauthorizedDevices = true;
						}

						break;
					case AuthenticationStatus.Blocked:
						addBlocked = true;

						if (isMobileLicensed)
						{
							addUnauthorizedDevices = true;
						}

						break;
					case AuthenticationStatus.Approved:
						addAuthorizedDevices = true;
						break;
					case AuthenticationStatus.Pending:
					case AuthenticationStatus.LockedDown:
						addUnauthorizedDevices = true;
						break;
				}
			}
			else if (searchOptions.SearchOption == SearchOptions.All)
			{
				addServed = true;
				addNotServed = true;
				addBlocked = true;

				if (isMobileLicensed)
				{
					addAuthorizedDevices = true;
					addUnauthorizedDevices = true;
				}
			}
			else if (searchOptions.SearchOption == SearchOptions.Encrypted)
			{
				addServed = true;
				addNotServed = true;
				addBlocked = true;
			}
			else if (searchOptions.SearchOption == SearchOptions.EndpointStatus &&
					searchOptions.EndpointStatus == EndpointStatuses.NotLicensed)
			{
				addNotServed = true;

				if (isMobileLicensed)
				{
					addUnauthorizedDevices = true;
				}
			}

			// Computer panels read the computer counts only. For example, 3 Unlicensed and 2
			// NotServed computers show "5" on the unserved panel.
			if (addServed)
			{
				int count = hostsCount[HardwareTypes.Computer ][AgentCombinedStatuses.Served];
				ouStatusBar_.AddPanel(OUSearchStatusBar.StatusBarParameters.ServedHosts, count.ToString());
			}

			if (addNotServed)
			{
				int count = hostsCount[HardwareTypes.Computer ][AgentCombinedStatuses.Unlicensed] + 
					hostsCount[HardwareTypes.Computer ][AgentCombinedStatuses.NotServed];

				ouStatusBar_.AddPanel(OUSearchStatusBar.StatusBarParameters.UnservedHosts, count.ToString());
			}

			if (addBlocked)
			{
				int count = hostsCount[HardwareTypes.Computer ][AgentCombinedStatuses.Blocked];
				ouStatusBar_.AddPanel(OUSearchStatusBar.StatusBarParameters.BlockedHosts, count.ToString());
			}

			// Devices count as authorized when Served or Approved. The unauthorized panel below
			// sums the other five statuses.
			if (addAuthorizedDevices)
			{
				int count = hostsCount[HardwareTypes.Device][AgentCombinedStatuses.Served] +
					hostsCount[HardwareTypes.Device][AgentCombinedStatuses.Approved];
			
				ouStatusBar_.AddPanel(OUSearchStatusBar.StatusBarParameters.AuthorizedDevices, count.ToString());
			}

			if ( addUnauthorizedDevices )
			{
				int count = hostsCount[HardwareTypes.Device][AgentCombinedStatuses.NotServed] +
					hostsCount[HardwareTypes.Device][AgentCombinedStatuses.Blocked] +
					hostsCount [HardwareTypes.Device][AgentCombinedStatuses.Unlicensed] +
					hostsCount [HardwareTypes.Device][AgentCombinedStatuses.Pending] +
					hostsCount[HardwareTypes.Device][AgentCombinedStatuses.LockedDown];
				
				ouStatusBar_.AddPanel(OUSearchStatusBar.StatusBarParameters.UnauthorizedDevices, count.ToString());
			}

			ouStatusBar_.RefreshPanels();

			return false;
		}

		private void RetrieveHostInfo_(DnPkHostInfoSearchOptions searchOptions)
		{
			// Reload_ starts this method on a thread-pool thread, and it immediately re-enters on
			// the UI thread. The DomainManager query and the row processing therefore run on the
			// UI thread, while the pool thread waits in Invoke.
			if (InvokeRequired)
			{
				Invoke(new Internals.GuiRetrieveHostInfo(RetrieveHostInfo_), searchOptions);
			}
			else
			{
				try
				{
					int maxRows;
					DataTable table = DomainManager.GetAllExtendedHosts(searchOptions ,out maxRows);
					var featuresFilter = DefineFeaturesFilter_();
					
					// Clone copies only the schema; accepted rows are copied into it only when a
					// feature filter is active.
					DataTable newTable = table.Clone();

					var hostsCount = new Dictionary<HardwareTypes, Dictionary<AgentCombinedStatuses, int>> ();

					
					// Every type and status starts at 0, so UpdateStatusBar_ can index any pair
					// without a missing key.
					foreach (HardwareTypes type in Enum.GetValues(typeof (HardwareTypes)))
					{
						hostsCount [type] = new Dictionary <AgentCombinedStatuses, int>();
						foreach (AgentCombinedStatuses status in Enum.GetValues(typeof (AgentCombinedStatuses)))
						{
							hostsCount [type] [status] = 0;
						}
					}


					foreach (System.Data.DataRow row in table.Rows)
					{
						if (IsServedHost_ (row, featuresFilter))
						{
							ProcessHostInfoRow_ (row);

							var hardwareType = (HardwareTypes) Convert.ToInt32 (row[GridColumns.HARDWARE_TYPE]);
							var status = (AgentCombinedStatuses) Convert.ToInt32 (row[GridColumns.STATUS]);

							++hostsCount [hardwareType][status];

							// With no feature filter, IsServedHost_ accepts every row, and the
							// original table, already processed in place, is used as is.
							if (featuresFilter != 0)
							{
								newTable.Rows.Add (row.ItemArray);
							}
						}
					}

					if (featuresFilter != 0)
					{
						table = newTable;
					}

					// Sorting STATUS descending and materializing with ToTable gives a new table
					// in display order. For example, LockedDown (6) comes before Served (1), which
					// comes before NotServed (0).
					table.DefaultView.Sort = GridColumns.STATUS + " DESC";
					table = table.DefaultView.ToTable();
					
					// The counts were taken before sorting and trimming, so the status bar
					// includes the row that may be dropped below.
					var rowLimitExceeded = UpdateStatusBar_(maxRows, table.Rows.Count, searchOptions,
						hostsCount);

					if (rowLimitExceeded)
					{
						// removing warning row
						table.Rows[maxRows].Delete();
						table.AcceptChanges();
					}

					UpdateGrid_(table);
				}
				catch (Exception e)
				{
					HandleException_(e);
				}
			}
		}

		/// <summary>
		/// A host served by ERAS is kept whenever the filter includes ERAS, without consulting the
		/// callback. Otherwise the callback decides only when a filter is set and a callback
		/// exists; in all other cases the host is kept.
		/// </summary>
		private bool IsServedHost_(System.Data.DataRow row, ApplicationFeatures featuresFilter)
		{
			//	Filter computers on ERAS
			if ((featuresFilter & ApplicationFeatures.ERAS) != 0 && IsServedByERAS_ (row))
			{
				return true;
			}

			// Filter computers on legacy features
			if (featuresFilter != 0 && isServedCallback_ != null &&
				!isServedCallback_(
				Convert.ToString(row[GridColumns.HOST_NAME]),
				Convert.ToInt32(row[GridColumns.HARDWARE_TYPE]),
				featuresFilter))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns false whenever the ERAS feature is unlicensed. Otherwise any one non-null health
		/// column (TPM, trusted drives data or BitLocker) is enough.
		/// </summary>
		private bool IsServedByERAS_ (System.Data.DataRow row)
		{
			//	Check if ERAS feature is licensed
			if (! licensingInfo_.IsFeatureEnabled(ApplicationFeatures.ERAS.ToString ()))
			{
				return false;
			}

			//	ERAS is defined enabled only for computers or mobile devices that sent health-status report, i.e.
			//	have not-null health status record
			return	row[GridColumns.ERAS_TPM] != DBNull.Value ||
					row[GridColumns.ERAS_TRUSTED_DRIVES_DATA] != DBNull.Value ||
					row[GridColumns.ERAS_BIT_LOCKER] != DBNull.Value;
		}

		/// <summary>
		/// This resets the cursor and raises OperationAborted for SOperationAbortedException.
		/// Other exception types are traced and raise no event.
		/// </summary>
		private void HandleException_(Exception e)
		{
			// Exceptions come from the reload path, and resetting the cursor and raising
			// OperationAborted both need the UI thread.
			if (InvokeRequired)
			{
				Invoke(new HandleExceptionDelegate(HandleException_), e);
			}
			else
			{
				Cursor = Cursors.Default;

				var operationAbortedException = e as SOperationAbortedException;
				if (operationAbortedException != null)
					OperationAborted(this, new OperationAbortedEventArgs(operationAbortedException));
				else
					tracer_.Error(e, "Error retrieving host information for grid reload");
			}
		}

		/// <summary>
		/// Snapshots the layout, rebinds, lets ShowGridColumns handlers add or hide columns, and
		/// only then reapplies widths and sort, so the restored layout covers the final column set.
		/// Errors are traced and not rethrown. The finally block re-enables the grid and clears the
		/// wait cursor set by Reload_.
		/// </summary>
		private void UpdateGrid_(DataTable table)
		{
			if (InvokeRequired)
			{
				Invoke(new UpdateGridDelegate(UpdateGrid_), table);
			} else
			{
				Grid.Enabled = false;
				try
				{
					var info = new GridInformation(Grid);

					// The grid is detached from the columns manager before its columns are cleared
					// and rebuilt, and added back after Reset once EndInit finishes.
					gridColumnsManager_.RemoveGrid(Grid);

					// The snapshot must be taken before Columns.Clear, which discards the old
					// widths and sort.
					info.GetInfo();
					
					Grid.BeginInit();

					Grid.SelectedRows.Clear();
					Grid.Columns.Clear();
					Grid.DataSource = table;

					labelRow_.Visible = (0 == table.Rows.Count);

					ShowGridColumns(this, Grid);

					info.SetInfo();
					
					Grid.EndInit();

					gridColumnsManager_.Reset();

					gridColumnsManager_.AddGrid(Grid, true);

					Reloaded(this, Grid);
				}
				catch (Exception e)
				{
					tracer_.Error(e, "Error updating grid control with new data");
				}
				finally
				{
					Grid.Enabled = true;
					Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Turns the tree's active search into search options and starts the query asynchronously,
		/// so this method returns before the grid updates.
		/// </summary>
		private void Reload_()
		{
			if (InvokeRequired)
			{
				Invoke(new Internals.GuiEmptyDelegate(Reload_));
			}
			else
			{
				uint[] pkeys = new uint[0]; 
				// A Location search fills only pkeys, while Name and ByUser searches fill only
				// names. Any other search type leaves both empty and so ends below as an empty
				// search.
				IList names = new string[0];
				
				SearchByType searchBy = SearchByType.All;
				
				bool exactMatch = false;

				if (ExtendedDomainTreeControl.SearchType.Location == Tree.ActiveSearchType)
				{
					pkeys = Tree.FullyCheckedPaths;
				}
				else if (ExtendedDomainTreeControl.SearchType.Name == Tree.ActiveSearchType)
				{
					names =  TextUtils.GetSearchStrings (Tree.FilterByNameText, Tree.SplitNames);
					pkeys = new uint[] {};
					searchBy = SearchByType.Names;
					exactMatch = Tree.ExactMatch;
				}
				else if (ExtendedDomainTreeControl.SearchType.ByUser == Tree.ActiveSearchType)
				{
					names = TextUtils.GetSearchStrings (Tree.FilterByUsersText, Tree.SplitUserNames);
					pkeys = new uint[] {};
					searchBy = SearchByType.Users;
					exactMatch = Tree.ExactUsersMatch;
				}				

				// Copied into an ArrayList because a string[] seen as IList is fixed size and
				// RemoveAt on it would throw.
				names = new ArrayList (names);

				// Removes every empty search string, so {"a", "", "b", ""} becomes {"a", "b"}, and
				// input made only of separators leaves nothing to search.
				while (true)
				{
					var emptyNameIndex = names.IndexOf (string.Empty);
					if (-1 == emptyNameIndex) { break; }
					names.RemoveAt (emptyNameIndex);
				}

				var searchNothing = 
					pkeys.Length == 0 &&
					names.Count == 0;

				// With nothing to search, no query is sent; the grid is emptied, the label row is
				// shown and Init binds an empty table.
				if (searchNothing)
				{
					Grid.DataRows.Clear();
					labelRow_.Visible = true;
					
					Init();
					
					return;
				}

				var hostType = ObjectTypeToSearchType_(Tree.SelectedFilter);
				// Location searches send the checked path keys. Name and user searches send the
				// cleaned names with their exact-match setting and an empty key array.
				var searchOptions = (ExtendedDomainTreeControl.SearchType.Location == Tree.ActiveSearchType) ? 
										new DnPkHostInfoSearchOptions(pkeys, searchBy, hostType ) :
										new TextHostInfoSearchOptions(pkeys, names, searchBy, hostType, exactMatch);
					
				// The wait cursor is reset by UpdateGrid_'s finally block or by HandleException_.
				Cursor = Cursors.WaitCursor;

				// One status constraint is set from HostFilter. For SearchOptions.All none is set,
				// and the Get...FromFilter_ helpers are called only for the filter values
				// GetSearchOptions_ routes to them.
				switch (GetSearchOptions_())
				{
					case SearchOptions.AuthenticationStatus:
						searchOptions.AuthenticationStatus = GetAuthenticationStatusFromFilter_();
						break;
					case SearchOptions.Encrypted:
						searchOptions.EncryptionStatus = GetEncryptionStatusFromFilter_();
						break;
					case SearchOptions.EndpointStatus:
						searchOptions.EndpointStatus = GetEndpointStatusFromFilter_();
						break;
				}
				
				// BeginInvoke runs RetrieveHostInfo_ on a thread-pool thread, and that method
				// marshals back to the UI thread.
				new RetrieveHostInfoDelegate( RetrieveHostInfo_).BeginInvoke(searchOptions, null, null);  

			}
		}

		private EndpointStatuses GetEndpointStatusFromFilter_()
		{
			// Only Unlicensed is routed here by GetSearchOptions_, so only that case is mapped.
			switch (HostFilter)
			{
				case Filter.Unlicensed:
					return EndpointStatuses.NotLicensed ;
				default:
					throw new NotImplementedException (HostFilter.ToString());
			}
		}

		private EncryptionStatus GetEncryptionStatusFromFilter_()
		{
			// Reached only for Encrypted or NotEncrypted, so any value but Encrypted means
			// NotEncrypted.
			return HostFilter == Filter.Encrypted ? EncryptionStatus.Encrypted : EncryptionStatus.NotEncrypted;
		}

		private AuthenticationStatus GetAuthenticationStatusFromFilter_()
		{
			switch (HostFilter)
			{
				case Filter.NotServed:
					return AuthenticationStatus.NotServed;
				case Filter.Served:
					return AuthenticationStatus.Served;
				case Filter.Blocked:
					return AuthenticationStatus.Blocked;
				case Filter.Pending:
					return AuthenticationStatus.Pending;
				case Filter.Approved:
					return AuthenticationStatus.Approved;
				case Filter.LockedDown:
					return AuthenticationStatus.LockedDown;
				default:
					throw new NotImplementedException(HostFilter.ToString());
			}
		}

		private SearchOptions GetSearchOptions_()
		{
			// Matches whole values, not single bits. Served | Blocked (6), for instance, is not a
			// listed case and falls to the default, which searches all statuses.
			switch (HostFilter)
			{
				case Filter.NotServed:
				case Filter.Served:
				case Filter.Blocked:
				case Filter.Pending:
				case Filter.Approved:
				case Filter.LockedDown:
					return SearchOptions.AuthenticationStatus;
				case Filter.Encrypted:
				case Filter.NotEncrypted:
					return SearchOptions.Encrypted;
				case Filter.Unlicensed:
					return SearchOptions.EndpointStatus;
				// Served | NotServed is 3 and is treated the same as All.
				case Filter.Served | Filter.NotServed:
				case Filter.All:
				default:
					return SearchOptions.All;
			}
		}

		#endregion

		#region Private events

		private void grid_SelectedRowsChanged_(object sender, EventArgs e)
		{
			// Re-raises the grid's selection change with this control as the sender.
			SelectedRowsChanged(this, e);
		}

		#endregion

		#region Events

		private static DisplayPolicyType GetDisplayPolicyType_(PolicyTypes type)
		{
			// Any PolicyTypes value other than User, Machine or Suspended is shown as Unknown.
			DisplayPolicyType displayPolicyType = DisplayPolicyType.Unknown;
			switch (type)
			{
				case PolicyTypes.User:
					displayPolicyType = DisplayPolicyType.User;
					break;
				case PolicyTypes.Machine:
					displayPolicyType = DisplayPolicyType.Machine;
					break;
				case PolicyTypes.Suspended:
					displayPolicyType = DisplayPolicyType.Suspended;
					break;
			}
			return displayPolicyType;
		}

		private string FormatOSInfo_(OSNames osName, int servicePack)
		{
			var osString = eventLocalizer_.ToString(osName);

			// Service pack 0 shows only the localized OS name. Otherwise the name and pack number
			// fill the localized OS name format.
			if (servicePack == 0 )
			{
				return osString;
			}

			var format = LocalizationUtils.GetString(resourceManager_, Strings.OS_NAME_FORMAT);
			return String.Format(format, osString, servicePack.ToString());
		}

		private static HostSearchType ObjectTypeToSearchType_(DirectoryObject.ObjectType objType)
		{
			// All three bits set means All. Otherwise a User bit wins, so User | Mobile gives
			// User. Mobile without User gives Mobile, and Computer alone or no bits falls through
			// to All.
			if (( (int) objType & ( (int)DirectoryObject.ObjectType.User |(int)DirectoryObject.ObjectType.Computer |
															  (int)DirectoryObject.ObjectType.Mobile ) ) ==
							( (int)DirectoryObject.ObjectType.User |
							  (int)DirectoryObject.ObjectType.Computer | (int)DirectoryObject.ObjectType.Mobile))
			{ return HostSearchType.All; }

			if (((int)objType & (int)DirectoryObject.ObjectType.User) == (int)DirectoryObject.ObjectType.User)
			{
				return HostSearchType.User;
			}

			if (((int)objType & (int)DirectoryObject.ObjectType.Mobile) == (int)DirectoryObject.ObjectType.Mobile)
			{
				return HostSearchType.Mobile;
			}

			return HostSearchType.All;
		}

		#endregion

		#region UI methods

		protected override void Dispose(bool disposing)
		{
			// Releases the designer's component container before the base control disposes itself
			// and its child grid.
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Grid = new Xceed.Grid.GridControl();
			this.dataRowTemplate1_ = new Xceed.Grid.DataRow();
			this.columnManagerRow1_ = new Xceed.Grid.ColumnManagerRow();
			((System.ComponentModel.ISupportInitialize)(this.Grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1_)).BeginInit();
			this.SuspendLayout();
			// 
			// Grid
			// 
			this.Grid.AllowCellNavigation = false;
			this.Grid.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.Grid.DataRowTemplate = this.dataRowTemplate1_;
			this.Grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Grid.FixedHeaderRows.Add(this.columnManagerRow1_);
			this.Grid.HideSelection = false;
			this.Grid.Location = new System.Drawing.Point(0, 0);
			this.Grid.Name = "_grid";
			this.Grid.RowSelectorPane.Visible = false;
			this.Grid.Size = new System.Drawing.Size(672, 440);
			this.Grid.TabIndex = 0;
			this.Grid.SelectedRowsChanged += new System.EventHandler(this.grid_SelectedRowsChanged_);
			// 
			// columnManagerRow1_
			// 
			this.columnManagerRow1_.AllowColumnReorder = false;
			// 
			// DomainGrid
			// 
			this.Controls.Add(this.Grid);
			this.Name = "DomainGrid";
			this.Size = new System.Drawing.Size(672, 440);
			this.Font = global::Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
			((System.ComponentModel.ISupportInitialize)(this.Grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion
	}
}
