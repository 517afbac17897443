/*
 * Partial class ClientWorld covers the clients world's properties, display formatting, menu and
 * toolbar handlers, and the external auditor launcher. Context-menu "showing" handlers enable or
 * hide items from the current tree or grid selection, access rights and license features. The
 * matching "activated" handlers send each chosen item to notification, flush, delete, virtual OU
 * or audit helpers. The auditor is found through the registry or a file dialog, and a location the
 * user picks is saved back to the registry after a successful start. Static helpers build
 * per-component icon and color maps, and a dialog loop creates or renames virtual OUs until it
 * succeeds or the user cancels.
 */
using System;
using System.IO;
using DataRow = Xceed.Grid.DataRow;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.Win32;
using FileDialog = System.Windows.Forms.FileDialog;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Help;
using Caltavex.UI.Common.Utils;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Common.Login;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Exceptions.DB;
using Caltavex.Utils.Platform.Features;


namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
	public partial class ClientWorld: BaseWorld
	{
		#region Properties

		/// <summary>
		/// Stores the flag and, once initialized_ is set, shows or hides the grid's
		/// "ContentInspectionStatus" column to match. Before initialization only the field changes
		/// and the column is left as it is.
		/// </summary>
		public bool ContentInspectionEnabled
		{
			set
			{
				contentInspectionEnabled_ = value;
				if ( initialized_ )
				{
					//added for c.i.
					((Xceed.Grid.GridElement) domainGrid_.GetColumn(domainGrid_.Grid.Columns, "ContentInspectionStatus")).Visible = 
						contentInspectionEnabled_;
				}
			}
			get
			{
				return contentInspectionEnabled_;
			}
		}
			
		/// <summary>
		/// Plain stored flag; the setter has no side effects.
		/// </summary>
		public bool ShowPolicyLinks
		{
			set
			{
				showPolicyLinks_ = value;
			}
			get
			{
				return showPolicyLinks_;
			}
		}

		/// <summary>
		/// Write-only. Values outside 0..1 throw ArgumentOutOfRangeException, and 0 is accepted but
		/// leaves the tree width unchanged. The width is this control's current width times the
		/// ratio, truncated by the int cast. For example, 801 px wide with ratio 0.3 gives 240.3,
		/// so the tree gets 240.
		/// </summary>
		public float DomainTreeInitialWidthRatio
		{
			set
			{
				if ( value < 0 || value > 1 )
				{
					throw new ArgumentOutOfRangeException("value", "DomainTreeInitialWidthRatio must be between 0 and 1");
				}

				if ( value > 0 )
				{
					domainTree_.Width = (int) (this.Width*value);
				}
			}
		}

		#endregion Properties

		#region Formatting

		/// <summary>
		/// DateTime.MinValue is treated as "no value" and shown as "-". Any other date becomes the
		/// culture's short date, a space, then the long time pattern "T".
		/// </summary>
		public static string DateTimeStringFormat ( DateTime date )
		{
			if ( date.Equals(DateTime.MinValue) )
			{
				return "-";
			}

			return string.Format("{0} {1}", date.ToShortDateString(), date.ToString("T"));
		}

		/// <summary>
		/// TimeSpan.MinValue is shown as "-". Otherwise only the largest unit that reaches one
		/// (weeks, days, hours, minutes) is shown, with a singular or plural resource string, and
		/// smaller units are dropped without rounding. For example, 0 days 5 hours 40 minutes takes
		/// the hours branch and yields "TimeSpans_Hours" with 5. Anything under a minute reaches
		/// the last branch with 0 and uses the plural minutes string. A negative span also falls
		/// through to the minutes branch.
		/// </summary>
		public static string TimeSpanStringFormat( TimeSpan time )
		{
			if ( time.Equals(TimeSpan.MinValue) )
			{
				return "-";
			}

			// Display only the first greatest unit
			if ( time.Days >= WEEK )
			{
				// Integer division truncates, so any days beyond whole weeks are not reported.
				int units = time.Days/WEEK;
				if ( 1 == units )
				{
					return LocalizationUtils.GetString(resourceManager_, "TimeSpans_Week");
				}
				else
				{
					return LocalizationUtils.GetString(resourceManager_, "TimeSpans_Weeks", units);
				}
			}
			else if ( time.Days >= 1 )
			{
				int units = time.Days;
				if ( 1 == units )
				{
					return LocalizationUtils.GetString(resourceManager_, "TimeSpans_Day");
				}
				else
				{
					return LocalizationUtils.GetString(resourceManager_, "TimeSpans_Days", units);
				}
			}
			else if ( time.Hours >= 1 )
			{
				int units = time.Hours;
				if ( 1 == units )
				{
					return LocalizationUtils.GetString(resourceManager_, "TimeSpans_Hour");
				}
				else
				{
					return LocalizationUtils.GetString(resourceManager_, "TimeSpans_Hours", units);
				}
			}
			else
			{
				int units = time.Minutes;
				if ( 1 == units )
				{
					return LocalizationUtils.GetString(resourceManager_, "TimeSpans_Minute");
				}
				else
				{
					return LocalizationUtils.GetString(resourceManager_, "TimeSpans_Minutes", units);
				}
			}
		}

		#endregion Formatting

		#region Events Handlers 

		#region domainQContextMenu_ 

		/// <summary>
		/// Cancels the menu outright when no tree node is selected. Otherwise the delete and
		/// virtual OU items are shown according to MenuInput, which combines the access-rights
		/// validator with the selected nodes. Items not assigned here keep whatever state they
		/// already had.
		/// </summary>
		private void domainQContextMenu_MenuShowing_ ( object sender, Qios.DevSuite.Components.QMenuCancelEventArgs e )
		{
			List<DirectoryObject> selectedHosts = domainTree_.SelectedNodes;
			if ( 0 == selectedHosts.Count )
			{
				e.Cancel = true;
				return;
			}

			MenuInput input = new MenuInput(accessRightsValidator_, domainTree_.SelectedNodes);

			// Handle non-aggregated actions
			deleteMnu_.Visible = input.CanDelete;
			separator4_.Visible = deleteMnu_.Visible;

			// handle VOU actions
			createVOUMnu_.Visible = input.CanCreateVOU;
			syncVOUMnu_.Visible = input.CanSyncVOU;
			renameVOUMnu_.Visible = input.CanRenameVOU;
			deleteVOUMnu_.Visible = input.CanDeleteVOU;
			// The sync item is not part of this test, so when sync is the only visible VOU item,
			// no separator is shown before it.
			separator6_.Visible = createVOUMnu_.Visible || renameVOUMnu_.Visible || deleteVOUMnu_.Visible;
		}

		/// <summary>
		/// Matches the activated item against each menu field in turn; an item that matches none of
		/// them does nothing. Bulk actions (notifications, flush, VOU delete) take every selected
		/// path. Audit, delete and rename act only on domainTree_.SelectedNode, even when several
		/// nodes are selected.
		/// </summary>
		private void domainQContextMenu_MenuItemActivated_ ( object sender, Qios.DevSuite.Components.QMenuEventArgs e )
		{

			if ( e.MenuItem == updatePolicyMnu_ )
			{
				NotifyClients_(domainTree_.SelectedPaths, ClientNotifications.UpdatePolicyNoWait);
			}
			else if ( e.MenuItem == collectLogMnu_ )
			{
				NotifyClients_(domainTree_.SelectedPaths, ClientNotifications.CollectLogs);
			}
			else if ( e.MenuItem == initOTPMnu_ )
			{
				NotifyClients_(domainTree_.SelectedPaths, ClientNotifications.GetOTP);
			}
			else if ( e.MenuItem == auditorMnu_ )
			{
				// The auditor receives "/ou " followed by the node's distinguished name as its
				// command-line filter.
				Audit(string.Format("/ou {0}", domainTree_.SelectedNode.DistinguishedName));
			}
			else if ( e.MenuItem == flushMnu_ )
			{
				FlushActiveClients_(domainTree_.SelectedPaths);
			}
			else if ( e.MenuItem == deleteMnu_ )
			{
				// Only the Id of the single SelectedNode is passed here, unlike the grid's delete,
				// which passes all selected primary keys.
				DeleteNotInDomainClients_(domainTree_.SelectedNode.Id);
			}
			else if ( e.MenuItem == createVOUMnu_ )
			{
				CreateVirtualOU_();
			}
			else if ( e.MenuItem == renameVOUMnu_ )
			{
				RenameVirtualOU_(domainTree_.SelectedNode);
			}
			else if ( e.MenuItem == deleteVOUMnu_ )
			{
				DeleteVirtualOUs_(domainTree_.SelectedPaths);
			}
			else if ( e.MenuItem == syncVOUMnu_ )
			{
				SynchronizeVirtualOUs();
			}
		}
		#endregion domainQContextMenu_

		#region gridQContextMenu_

		/// <summary>
		/// Every service item starts enabled except Discovery Rescan. An empty selection, or any
		/// selected device row, then disables all of them. The loop works out anyHost (delete
		/// allowed) and anyComputer (move to VOU allowed). A single selected row can re-enable
		/// rescan and the policy items. The key items are enabled by selection count and made
		/// visible by license feature.
		/// </summary>
		private void gridQContextMenu_MenuShowing_ ( object sender, Qios.DevSuite.Components.QMenuCancelEventArgs e )
		{
			auditorMnu_.Enabled = true;
			updatePolicyGridMnu_.Enabled = true;
			initOTPGridMnu_.Enabled = true;
			collectLogGridMnu_.Enabled = true;
			auditorGridMnu_.Enabled = true;
			discoveryRescanGridMnu_.Enabled = false;
			// Starts true only when exactly one row is selected; the checks below can clear it.
			bool grantKeyEnabled = (1 == domainGrid_.SelectedRows.Count);
			bool anyHost = true;
			bool anyComputer = true;

			// One device row inside a mixed selection disables the same items as an empty
			// selection.
			if ( 0 == domainGrid_.SelectedRows.Count || // affect all actions
				0 < domainGrid_.GetSelectedHosts(HardwareTypes.Device).Length ) // any selected device
			{
				collectLogGridMnu_.Enabled = false;
				anyHost = false;
				anyComputer = false;
				grantKeyEnabled = false;
				updatePolicyGridMnu_.Enabled = false;
				initOTPGridMnu_.Enabled = false;
				auditorGridMnu_.Enabled = false;
				gridQContextMenuPolicies_.Enabled = false;
				gridQContextMenuLogs_.Enabled = false;
				discoveryRescanGridMnu_.Enabled = false;
			}

			// Stops at the first row that disqualifies the selection. A row with a non-empty
			// Domain clears both flags. A row whose EndpointStatus is anything but NotInstalled
			// clears only anyHost, so moving to a VOU is still allowed. With no rows selected the
			// loop does not run, and both flags are already false from the block above.
			foreach ( DataRow selectionRow in domainGrid_.SelectedRows )
			{
				string domain = domainGrid_.GetStringFromCell(selectionRow, "Domain");
				if ( false == string.IsNullOrEmpty(domain) )
				{
					anyHost = false; // Not My Hosts .. don't allow service actions
					anyComputer = false; // "--" domain sites are neither zones nor components
					break; // Also break here!! We don't ever allow the mixed service actions.
				}

				EndpointStatuses epStatus = (EndpointStatuses)
                    domainGrid_.GetIntFromCell(selectionRow, "EndpointStatus");
				if ( EndpointStatuses.NotInstalled != epStatus )
				{
					anyHost = false;	// Any other state than "Not Installed" disables the service actions
					break;
				}
			}
		
			// Per-row checks apply only to a single selection; with several rows the policy items
			// keep their previous enabled state.
			if ( 1 == domainGrid_.SelectedRows.Count )
			{
				DataRow drow = domainGrid_.SelectedRows[0] as DataRow;
                EndpointStatuses epStatus = (EndpointStatuses)domainGrid_.GetIntFromCell(drow, "EndpointStatus");
				
				// Enable the "Discovery Rescan" action only if we have a configured Discovery Policy
				if ( false == string.IsNullOrEmpty(domainGrid_.GetStringFromCell(drow, "DiscoveryPolicyName")) )
				{
					discoveryRescanGridMnu_.Enabled = true;
				}

				// A host without an installed agent gets neither the OTP item nor the open-policy
				// items.
				if ( epStatus == EndpointStatuses.NotInstalled )
				{
					grantKeyEnabled = false;
					EnableGridMenuPolicies_(false);
				}
				else
				{
					EnableGridMenuPolicies_(true);
				}
			}

			// Ends true only for exactly one selected row that is not a device and whose status is
			// not NotInstalled.
			otpGridMnu_.Enabled = grantKeyEnabled;
			// Each key item is enabled by a single-row selection but shown only when its license
			// feature reports Available.
			grantDataRecoveryKey_.Enabled = (1 == domainGrid_.SelectedRows.Count);
			{
				// Hide the "data rescovery key" item based on the license
				Feature feature = FeatureManager.GetFeature("GrantDataRecoveryKey");
				grantDataRecoveryKey_.Visible = feature.Available ;
			}
			grantOneTimeAccessKey_.Enabled = (1 == domainGrid_.SelectedRows.Count);
			{
				// Hide the "one time access key" item based on the license
				Feature feature = FeatureManager.GetFeature("GrantOneTimeAccessKey");
				grantOneTimeAccessKey_.Visible = feature.Available;
				separatorHDEnc_.Visible = grantOneTimeAccessKey_.Visible; // show separator only if
                // the key action is shown...
		
				gridQContextMenuPolicies_.Enabled = (1 == domainGrid_.SelectedRows.Count);
				gridQContextMenuLogs_.Enabled = (1 == domainGrid_.SelectedRows.Count);
				// Flush is enabled when at least one selected host is active with any connection
				// or approved without a connection.
				flushGridMnu_.Enabled = domainGrid_.GetSelectedHosts(HardwareTypes.Host,
					DomainGrid.AgentCombinedStatuses.Active_Any_Conn,
					DomainGrid.AgentCombinedStatuses.Approved_NoConn).Length > 0;
				// Moving to a virtual OU also needs Modify rights on "clients", besides a
				// selection with no domain rows.
				moveToVouGridMnu_.Enabled = anyComputer && accessRightsValidator_.Validate("clients", AccessRights.Rights.Modify, false);
				deleteGridMnu_.Enabled = anyHost;

			};
		}
		
		/// <summary>
		/// Enables or disables all six open-policy items together: computer and effective policy
		/// for each of the three components.
		/// </summary>
		private void EnableGridMenuPolicies_(bool enable)
		{
			openPolicyProtectorComputer_.Enabled = enable;
			openPolicyProtectorEffective_.Enabled = enable;
			openPolicyEncryptorComputer_.Enabled = enable;
			openPolicyEncryptorEffective_.Enabled = enable;
			openPolicyInspectorComputer_.Enabled = enable;
			openPolicyInspectorEffective_.Enabled = enable;
		}

		/// <summary>
		/// Rejects selections larger than MAX_HOSTS_FOR_ACTIONS with an information box before any
		/// action runs. Host-based actions ask the grid only for HardwareTypes.Host rows, so device
		/// rows never reach the notification helpers.
		/// </summary>
		private void gridQContextMenu_MenuItemActivated_ ( object sender, Qios.DevSuite.Components.QMenuEventArgs e )
		{
			if ( domainGrid_.SelectedRows.Count > MAX_HOSTS_FOR_ACTIONS )
			{
				string tooManyHosts = LocalizationUtils.GetString(resourceManager_, "ClientWorld_MaxHostsIs", MAX_HOSTS_FOR_ACTIONS.ToString());
				string tooManyHostsTitle = LocalizationUtils.GetString(resourceManager_, "HandleClients_Title");
				MessageBoxUtils.ShowInformation(tooManyHosts, tooManyHostsTitle);
				return;
			}

			if ( e.MenuItem == updatePolicyGridMnu_ )
			{
				NotifyClients_(domainGrid_.GetSelectedHosts(
                    HardwareTypes.Host),
                    ClientNotifications.UpdatePolicyNoWait);
			}
			if ( e.MenuItem == initOTPGridMnu_ )
			{
				NotifyClients_(domainGrid_.GetSelectedHosts(
                    HardwareTypes.Host),
                    ClientNotifications.GetOTP);
				
			}
			else if ( e.MenuItem == discoveryRescanGridMnu_ )
			{
				NotifyClients_(domainGrid_.GetSelectedHosts(
                    HardwareTypes.Host),
                    ClientNotifications.DiscoveryRescan);
			}
			else if ( e.MenuItem == grantOneTimeAccessKey_ )
			{
				// Only the first selected host is used; null is passed when the selection holds no
				// host rows.
				string[] hostKeys = domainGrid_.GetSelectedHosts(
                    HardwareTypes.Host);
				GrantOneTimeAccessKey(hostKeys.Length > 0 ? hostKeys[0] : null);
			}
			else if ( e.MenuItem == grantDataRecoveryKey_ )
			{
				// SOperationAbortedException is turned into a localized error box. Any other
				// exception is not caught here and propagates to the caller.
				try
				{
					ClientsWorldFeaturesInvoker invoker = new ClientsWorldFeaturesInvoker();
					invoker.GrantDataRecoveryKey();
				}
				catch ( SOperationAbortedException exception )
				{
					string errorText = LocalizationUtils.GetErrorText(resourceManager_, exception, exception.Message);
					string errorTitle = LocalizationUtils.GetErrorTitle(resourceManager_, exception, exception.Message);
					MessageBoxUtils.ShowError(errorText, errorTitle);
				}
			}
			else if ( e.MenuItem == collectLogGridMnu_ )
			{
				NotifyClients_(domainGrid_.GetSelectedHosts(
                    HardwareTypes.Host),
                    ClientNotifications.CollectLogs);
			}
			else if ( e.MenuItem == otpGridMnu_ )
			{
				GetSuspendPasswordForSelection();
			}
			else if ( e.MenuItem == flushGridMnu_ )
			{
				// Uses the same host and status filter as the menu-enabling test, so only hosts
				// that made flush available are flushed.
				FlushActiveClients_(domainGrid_.GetSelectedHosts(
					HardwareTypes.Host,
					DomainGrid.AgentCombinedStatuses.Active_Any_Conn,
					DomainGrid.AgentCombinedStatuses.Approved_NoConn));
			}
			else if ( e.MenuItem == moveToVouGridMnu_ )
			{
				// Move and delete identify rows by primary key rather than by host name.
				MoveToVirtualOU_(domainGrid_.GetSelectedHostsPKeys());
            }
            else if (e.MenuItem == deleteGridMnu_)
			{
				DeleteNotInDomainClients_(domainGrid_.GetSelectedHostsPKeys());
			}
			else if ( e.MenuItem == auditorGridMnu_ )
			{
				// Builds "/comp name1,name2,…" by appending a comma after each name, then dropping
				// the final character. With two hosts A and B the result is "/comp A,B". With no
				// names, the trailing space of "/comp " is the character removed.
				StringBuilder auditorFilter = new StringBuilder();
				auditorFilter.Append("/comp ");
				foreach ( string hostAccountName in domainGrid_.GetSelectedHostsShortName() )
				{
					auditorFilter.Append(hostAccountName);
					auditorFilter.Append(',');
				}
				auditorFilter.Remove(auditorFilter.Length - 1, 1);

				Audit(auditorFilter.ToString());
			}
		}

		#endregion gridQContextMenu_

		/// <summary>
		/// Picks the menu from the row under the mouse and defaults to Host when the pointer is not
		/// over a cell. An unselected row under the pointer becomes the only selection, so the
		/// menu's actions apply to that row. Host rows get the computer menu; every other hardware
		/// type gets the device menu.
		/// </summary>
		private void contextMenu1_Popup ( object sender, EventArgs e )
		{
			int hardwareType = (int)HardwareTypes.Host;

			Xceed.Grid.DataCell cell = domainGrid_.GetCellAtPoint(Control.MousePosition);
			if ( null != cell )
			{
				DataRow row = (DataRow)cell.ParentRow;  

				// On popup mouse should always be over a single row
				hardwareType = domainGrid_.GetIntFromCell(row, "HardwareType");

				if ( !row.IsSelected )
				{
					domainGrid_.SelectedRows.Clear();
					domainGrid_.SelectedRows.Add(row);
				}
			}
			
			switch ( (HardwareTypes) hardwareType )
			{
				case HardwareTypes.Host:
					computerContextMenu_.ShowMenu(Control.MousePosition);
					break;
				default:
					deviceContextMenu_.ShowMenu(Control.MousePosition);
					break;
			}
		}

		/// <summary>
		/// These toolbar handlers call the world-level methods directly and add no selection or
		/// rights checks of their own.
		/// </summary>
		private void collectLogToolItem_Click_ ( object sender, Xceed.SmartUI.SmartItemClickEventArgs e )
		{
			CollectLogs();
		}

		private void otpToolItem_Click_ ( object sender, Xceed.SmartUI.SmartItemClickEventArgs e )
		{
			GetSuspendPasswordForSelection();
		}

		private void auditToolItem_Click_ ( object sender, Xceed.SmartUI.SmartItemClickEventArgs e )
		{
			AuditDevices();
		}

		private void refreshToolItem_Click_ ( object sender, Xceed.SmartUI.SmartItemClickEventArgs e )
		{
			RefreshWorld_();
		}

		private void helpToolItem_Click_ ( object sender, Xceed.SmartUI.SmartItemClickEventArgs e )
		{
			new HelpInvoker().ShowHelp(HelpTopics.ClientsWorld.WorldHelp);
		}

		/// <summary>
		/// Gives the tree focus, attaches the status bar to the grid and sets the text appended to
		/// build versions. Then it rebuilds the status-bar panels: hosts, devices and domains
		/// always, each starting at "0", plus two hard-disk encryption panels only when the
		/// security audit feature is licensed.
		/// </summary>
		private void ClientWorld_Load ( object sender, System.EventArgs e )
		{
			//Force setting the focus to remove sharing focus with HarddurockConsole... 
			domainTree_.Focus();
			domainGrid_.OUStatusBar = stbDomainBar;
			domainGrid_.AddStringToBuildVersion = LocalizationUtils.GetString(resourceManager_, "ClientWorld_BuildAddToVersion" );
			stbDomainBar.Height = 20;

			// The panel set is rebuilt from scratch rather than appended to, and RefreshPanels
			// runs only after all panels are added.
			stbDomainBar.ClearPanels();
			// Add all the default panels to the status bar
			stbDomainBar.AddPanel(OUSearchStatusBar.StatusBarParameters.Hosts, "0");
			stbDomainBar.AddPanel(OUSearchStatusBar.StatusBarParameters.Devices, "0");
			stbDomainBar.AddPanel(OUSearchStatusBar.StatusBarParameters.Domains, "0");
			// Add Security Audit stuff
			if ( licenseInfo_.IsFeatureEnabled(ApplicationFeatures.SECURITY_AUDIT.ToString()) )
			{
				stbDomainBar.AddPanel(OUSearchStatusBar.StatusBarParameters.HDEnc_ImagedHD, "0");
				stbDomainBar.AddPanel(OUSearchStatusBar.StatusBarParameters.HDEnc_NonImagedHD, "0");
			}
			stbDomainBar.RefreshPanels();
			stbDomainBar.Visible = true;
		}

		/// <summary>
		/// Shown only when the click hits a node; the event's position is in tree client
		/// coordinates and is converted to screen coordinates for the menu.
		/// </summary>
		private void domainTree_ShowContextMenu_ ( object sender, ContextMenuArgs e )
		{
			if ( null != e.Node )
			{
				domainQContextMenu_.ShowMenu(domainTree_.PointToScreen(e.MousePosition));
			}
		}

		/// <summary>
		/// Does nothing when the selection becomes empty, so the info panel keeps showing the last
		/// selected client.
		/// </summary>
		private void domainGrid_SelectedRowsChanged_ ( object sender, EventArgs e )
		{
			if ( this.NoSelectedRow_() )
				return;

			// Update Info Panel with details of new selected client.
			DataRow row = this.GetSelectedRow_();
			UpdateInfoPanel_(row);
		}

		/// <summary>
		/// The plugin manager adds its columns, as described by columnsConfig_, whenever the grid
		/// shows its columns.
		/// </summary>
		private void OnDomainGridShowColumns_ ( object sender, Xceed.Grid.GridControl grid )
		{
			pluginsMgr_.AddColumns(grid, columnsConfig_);
		}

		/// <summary>
		/// After each grid reload the plugin manager adjusts the values in the plugin columns.
		/// </summary>
		private void OnDomainGridReloaded_ ( object sender, Xceed.Grid.GridControl grid )
		{
			pluginsMgr_.AdjustValues(grid);
		}

		/// <summary>
		/// When the tree reports it is stale, the user is asked whether to refresh it. Either
		/// answer still applies the filters and reloads the grid. An aborted operation from the
		/// filter or reload steps is shown as a localized error.
		/// </summary>
		private void domainTree_ApplyButtonClicked_ ( object sender, EventArgs e )
		{
			if ( domainTree_.RefreshNeeded )
			{
				string refreshTree = LocalizationUtils.GetString(resourceManager_, "ClientWorld_TreeRefreshNeeded");
				string refreshTreeTitle = LocalizationUtils.GetString(resourceManager_, "ClientWorld_TreeRefreshNeededTitle");
				DialogResult result = MessageBoxUtils.ShowQuestion(refreshTree, refreshTreeTitle, MessageBoxButtons.YesNo);
				if ( DialogResult.Yes == result )
				{
					domainTree_.RefreshTree();
				}
			}

			try
			{
				DomainGrid.Filter hostFilter;

				// A status item with no Tag stands for the user's customized filter; every other
				// item carries its DomainGrid.Filter in Tag.
				if ( computerStatusCmb_.SelectedItem.Tag != null )
				{
					hostFilter = (DomainGrid.Filter) computerStatusCmb_.SelectedItem.Tag;
				}
				else
				{
					hostFilter = customizedFilter_;
				}

				// Both filters are assigned before Reload, so they stay in place even if the
				// reload aborts.
				domainGrid_.HostFilter = hostFilter;
				domainGrid_.PolicyTypeFilter =
					(DomainGrid.PolicyTypesFilter)policyTypesCombo_.SelectedItem.Tag;
				domainGrid_.Reload();
			}
			catch ( SOperationAbortedException exception )
			{
				string errorText = LocalizationUtils.GetErrorText(resourceManager_, exception, exception.Message);
				string errorTitle = LocalizationUtils.GetErrorTitle(resourceManager_, exception, exception.Message);
				MessageBoxUtils.ShowError(errorText, errorTitle);
			}
		}

		#endregion Events Handlers

		#region Auditor Stuff

		/// <summary>
		/// Returns an empty string when the user cancels. Callers treat length 0 as "no location"
		/// and give up. CheckFileExists makes the dialog accept only an existing file.
		/// </summary>
		private static string GetAuditorLocationFromUser_ ()
		{
			FileDialog dlg = new OpenFileDialog();
			dlg.CheckFileExists = true;
			dlg.DefaultExt = "exe";
			dlg.Filter = LocalizationUtils.GetString(resourceManager_, "ClientWorld_findAuditorFilter");
			dlg.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_findAuditor");
			if ( DialogResult.OK != dlg.ShowDialog() )
			{
				return string.Empty;
			}

			return dlg.FileName;

		}

		/// <summary>
		/// Reads AUDITOR_PATH from the auditorKey_ key under HKEY_LOCAL_MACHINE, read-only. A
		/// missing key and any exception both give an empty string, which makes the caller ask the
		/// user instead.
		/// </summary>
		private static string GetAuditorLocationFromRegistry_ ()
		{
			try
			{
				using ( RegistryKey caltavexKey = Registry.LocalMachine.OpenSubKey(auditorKey_, false) )
				{
					if ( null == caltavexKey )
					{
						return string.Empty;
					}
					return caltavexKey.GetValue(AUDITOR_PATH, string.Empty) as string;
				}
			}
			catch ( System.Exception )
			{
				return string.Empty; // will be overriden by user input
			}
		}

		/// <summary>
		/// Opens the key writable or creates it, writes the path, and always closes the key in
		/// finally. Every exception is swallowed, so a failed write, such as missing rights to
		/// HKEY_LOCAL_MACHINE, only means the user is asked again next time.
		/// </summary>
		private static void SaveAuditorLocation_ ( string auditorLocation )
		{
			RegistryKey key = null;
			try
			{
				key = Registry.LocalMachine.OpenSubKey(auditorKey_, true) ??
					Registry.LocalMachine.CreateSubKey(auditorKey_);
				if ( null != key )
				{
					key.SetValue(AUDITOR_PATH, auditorLocation);
				}
			}
			catch ( System.Exception )
			{
			}
			finally
			{
				if ( null != key )
				{
					key.Close();
				}
			}

		}
		/// <summary>
		/// StartAuditor starts the Auditor after making sure that it exists
		/// </summary>
		/// <param name="commandLIne">Parameters sent on the command line</param>
		private static void StartAuditor_ ( string commandLIne )
		{
			// Tries the registry location first and asks the user when it is empty. The process
			// starts with its working directory set to the executable's folder. If the start
			// throws, the user is asked once more and a second start is tried; a cancel or a
			// second failure returns silently.
			bool userOverride = false;
			string auditorLocation = GetAuditorLocationFromRegistry_();
			if ( 0 == auditorLocation.Length )
			{
				auditorLocation = GetAuditorLocationFromUser_();
				if ( 0 == auditorLocation.Length )
				{
					return;
				}
				userOverride = true;
			}

			ProcessStartInfo psi = new ProcessStartInfo();
			psi.Arguments = commandLIne;
			try
			{
				psi.WorkingDirectory = Path.GetDirectoryName(auditorLocation);
				psi.FileName = Path.GetFileName(auditorLocation);
				Process.Start(psi);
			}
			catch ( System.Exception )
			{
				// Maybe the info in the registry was outdated so we need to ask the user to find Auditor
				try
				{
					auditorLocation = GetAuditorLocationFromUser_();
					if ( 0 == auditorLocation.Length )
					{
						return;
					}
					userOverride = true;
					psi.WorkingDirectory = Path.GetDirectoryName(auditorLocation);
					psi.FileName = Path.GetFileName(auditorLocation);
					Process.Start(psi);
				}
				catch ( System.Exception )
				{
					return;
				}
			}

			// Reached only after a successful Process.Start; a location the user picked is saved,
			// so later launches read it from the registry.
			if ( userOverride )
			{
				SaveAuditorLocation_(auditorLocation);
			}
		}
		#endregion Auditor Stuff

		#region General impl

		/// <summary>
		/// Keys are localized component names, so lookups must use the names as displayed in the
		/// current language. Add throws ArgumentException if two resource strings resolve to the
		/// same text.
		/// </summary>
		private static IDictionary<string, Image> CreateProductsImageList_ ()
		{
			Dictionary<string, Image> imageList = new Dictionary<string, Image>();
			Assembly assembly = Assembly.GetExecutingAssembly();
			imageList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_Protector" ),
				Image.FromStream(assembly.GetManifestResourceStream("Caltavex.Protector.Admin.UI.Worlds.Domain.Images.Components_Protectror_16.ico")));
			imageList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_Encryptor" ),
				Image.FromStream(assembly.GetManifestResourceStream("Caltavex.Protector.Admin.UI.Worlds.Domain.Images.Components_Encryptor_16.ico")));
			imageList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_Inspector" ),
				Image.FromStream(assembly.GetManifestResourceStream("Caltavex.Protector.Admin.UI.Worlds.Domain.Images.Components_Inspector_16.ico")));
			imageList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_Discovery" ),
				Image.FromStream(assembly.GetManifestResourceStream("Caltavex.Protector.Admin.UI.Worlds.Domain.Images.Components_Inspector_16.ico")));
			return imageList;
		}


		/// <summary>
		/// This method creates a static dictionary containing a mapping between product (component)
		/// names and their respective colors.
		/// Only static products that cannot be changed without code modification are in the static 
		/// mapping.
		/// Later for future additinal products (such as DLP) which are not named above 
		/// (Protector, Encryptor, Inspector) the logic for assigning a color will be done synamically 
		/// according to other sttributes of the item in the grid 
		///( such as from which category the product is...).
		/// </summary>
		/// <returns> A static mapping from a product name to it's color</returns>
		private static IDictionary<string, Color> CreateProductsColorList_ ()
		{
			// Keyed by localized component names, like the image map. Inspector and Discovery
			// share one color, and Mobile and ERAS share another. Duplicate localized names would
			// make Add throw.
			Dictionary<string, Color> colorList = new Dictionary<string, Color>();
			//green
			colorList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_Protector" ), Color.FromArgb(188, 229, 188));
			//orange
			colorList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_Encryptor" ), Color.FromArgb(245, 198, 171));
			//blue
			colorList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_Inspector" ), Color.FromArgb(181, 218, 235));
			colorList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_Discovery" ), Color.FromArgb(181, 218, 235));
			colorList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_Mobile" ), Color.FromArgb(218, 151, 146));
			colorList.Add(LocalizationUtils.GetString(resourceManager_, "ComponentNames_ERAS" ), Color.FromArgb(218, 151, 146));
			return colorList;
		}

		/// <summary>
		/// Returns true only when the user answers Yes in the modal box owned by this control.
		/// </summary>
		private bool ConfirmDeleteNotInDomain_ ()
		{
			DialogResult dr = MessageBox.Show
				(
				this,
				LocalizationUtils.GetString(resourceManager_, "ClientWorld_DeleteNotInDomainClients_text"),
				LocalizationUtils.GetString(resourceManager_, "ClientWorld_Delete_Confirmation_Title"),
				MessageBoxButtons.YesNo
				);

			return DialogResult.Yes == dr;
		}

			
		/// <summary>
		/// Shows the name dialog until an operation succeeds, the user cancels, or an error that
		/// cannot be retried occurs. Rename prefills the display-formatted current name, renames by
		/// Id and updates obj.Name. Create replaces obj through the ref parameter and returns true
		/// only for a non-null result. Cancel returns false at once.
		/// </summary>
		private bool NameInputRetry_ ( bool rename, ref DirectoryObject obj )
		{
			string title = LocalizationUtils.GetString(
				resourceManager_, 
                rename ? "ClientWorld_RenameVirtualOU_title" : "ClientWorld_CreateVirtualOU_title" );
			string helpTopic = rename ? HelpTopics.ClientsWorld.RenameVirtualOU : HelpTopics.ClientsWorld.CreateVirtualOU;
			string text = LocalizationUtils.GetString(
				resourceManager_, 
                rename ? "ClientWorld_RenameVirtualOU_ErrorText" : "ClientWorld_CreateVirtualOU_ErrorText" );

			using ( NameInputForm form = new NameInputForm(title, rename, helpTopic) )
			{
				DialogResult result = DialogResult.OK;

				if ( rename )
				{
					form.OriginalName = LdapUtils.FormatForDisplay(obj.Name);
					form.NewName = form.OriginalName;
				}
				// The same form instance is shown again on each pass, so the loop repeats only
				// after a retryable error.
				do
				{
					result = form.ShowDialog();
					if ( DialogResult.Cancel == result )
					{
						return false;
					}

					try
					{
						if ( rename )
						{
							domainMgr_.RenameVirtualOU(obj.Id, form.NewName);
							obj.Name = form.NewName;
							return true;
						}
						else
						{
							obj = domainMgr_.CreateVirtualOU(form.NewName);
							return (null != obj);
						}
					}
					catch ( SOperationAbortedException exception )
					{
						string message;
						bool retry = false;

						//check if it's a duplicate name
						if ( exception.InnerException is DBExceptionDuplicateKey )
						{
							message = LocalizationUtils.GetString(resourceManager_, "ClientWorld_VirtualOU_Name_Collision");
							message = String.Format(message, form.NewName);
							retry = true;
						}
							//check if it's a name that's too long
						else if ( exception.InnerException is System.ArgumentOutOfRangeException )
						{
							message = LocalizationUtils.GetString(resourceManager_, "ClientWorld_VirtualOU_Long_Name_Error");
							// 64 is inserted into the localized message as the length limit shown
							// to the user.
							message = String.Format(message, 64);
							retry = true;
						}
							//check if it has an invalid char
						else if ( exception.InnerException is FormatException )
						{
							message = LocalizationUtils.GetString(resourceManager_, "ClientWorld_VirtualOU_Invalid_Name");
							retry = true;
						}
						else
						{
							// text is a format string whose placeholder receives the exception
							// message; this case ends the loop.
							message = String.Format(text, exception.Message);
						}

						MessageBox.Show(
							this,
							message,
							title,
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);

						if ( !retry )
						{
							result = DialogResult.Cancel;
						}
					}
					catch ( Exception exception )
					{
						MessageBox.Show(
							this,
							string.Format(text, exception.Message),
							title,
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						result = DialogResult.Cancel;
					}
				}
				while ( DialogResult.Cancel != result );
			}

			// Reached only after an error that cannot be retried; success and cancel both return
			// from inside the loop.
			return false;
		}

		#endregion General impl
	}
}
