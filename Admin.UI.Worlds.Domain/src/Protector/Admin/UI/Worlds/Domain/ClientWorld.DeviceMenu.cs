/*
 * Drives the device context menu of the client world's domain grid. When the menu opens, each
 * device action is enabled or disabled from per-status counts of the selected devices. When an
 * item is activated, the handler checks the selection size, asks for confirmation where needed,
 * and then calls the domain manager or sends a log-collection notice to gateway cluster nodes.
 * Status changes are filtered through a table of which current statuses each target status may
 * replace, so only matching selected device rows are updated. The file also builds info tab pages
 * holding a dual grid from a tab descriptor, and disposes the world's task window with the world.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Resources;
using System.Text;
using System.Windows.Forms;

using Xceed.Grid;
using Xceed.SmartUI;

using Qios.DevSuite.Components;

using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.Common.Cluster;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
	public partial class ClientWorld : BaseWorld
	{
		#region Events


		// Event Handlers goes here          


		private void deviceContextMenu__MenuItemActivated(object sender, QMenuEventArgs e)
		{
			// The size check runs before any branch, so every action, log collection included, is
			// refused once more than MAX_HOSTS_FOR_ACTIONS rows are selected; the message shows
			// the limit.
			if (domainGrid_.SelectedRows.Count > MAX_HOSTS_FOR_ACTIONS)
			{
				string message = LocalizationUtils.GetString(resourceManager_, "ClientWorld_MaxHostsIs", MAX_HOSTS_FOR_ACTIONS.ToString());
				string caption = LocalizationUtils.GetString(resourceManager_, "HandleClients_Title");

				MessageBoxUtils.ShowInformation(message, caption);
				return;
			}

            // Log collection goes to the cluster's gateway nodes rather than to the selected
            // devices; the selection only matters for the size limit above.
            if (e.MenuItem == this.collectDeviceLogsGridMnu_)
            {
                NotifyAllGateways_(ClientNotifications.CollectLogs);
            }
            else if (e.MenuItem == this.deleteDeviceGridMnu_) // "forget device"
            {
                string confirmMessage = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ForgetDeviceConfirmMessage");
                string confirmTitle = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ForgetDeviceTitle");

                if (!UserConfirmAction_(confirmMessage, confirmTitle))
                {
                    return;
                }

                // Only selected rows of Device hardware type are taken, so any other selected rows
                // are left out of the deletion.
                string[] hostNames = domainGrid_.GetSelectedHosts(HardwareTypes.Device);
                domainMgr_.DeleteNotInDomainClients(hostNames);
                MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "ClientWorld_ForgetDeviceCompleteMessage"),
                                confirmTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
             }
            else if (e.MenuItem == this.resetDeviceGridMnu_)
            {
                string confirmMessage = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ResetDeviceConfirmMessage");
                string confirmTitle = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ResetDeviceTitle");

                if (!UserConfirmAction_(confirmMessage, confirmTitle))
                {
                    return;
                }

                string[] hostNames = domainGrid_.GetSelectedHosts(HardwareTypes.Device);
                // Reset works by host name, like forget above, using only the selected device
                // rows.
                domainMgr_.UnserveClientsByHostNames(hostNames);
                MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "ClientWorld_ResetDeviceCompleteMessage"),
                                confirmTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // Any other item is treated as a status change; GetTargetAuthenticationStatus_
                // throws NotImplementedException for an unmapped item, so a new menu item needs
                // its own branch or a mapping there.
                AuthenticationStatus hostAuthenticationStatus = GetTargetAuthenticationStatus_(e.MenuItem);

                if (hostAuthenticationStatus == AuthenticationStatus.Locked ||
                    hostAuthenticationStatus == AuthenticationStatus.Authenticated)
                {
                    // Resource keys are built by appending the enum name, e.g. Locked gives
                    // "ClientWorld_ConfirmMessage_Locked", so each confirmed status needs matching
                    // confirm, title and complete keys.
                    string confirmMessage = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ConfirmMessage_" + hostAuthenticationStatus);
                    string confirmTitle = LocalizationUtils.GetString(resourceManager_, "ClientWorld_MessageTitle_" + hostAuthenticationStatus);

                    if (!UserConfirmAction_(confirmMessage, confirmTitle))
                    {
                        return;
                    }

                    UpdateClientsStatus_(hostAuthenticationStatus);

                    MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "ClientWorld_CompleteMessage_" + hostAuthenticationStatus),
                                    confirmTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else if (hostAuthenticationStatus == AuthenticationStatus.WhiteListed)
                {
                    // Authorizing runs without a confirmation prompt and only reports completion,
                    // reading its title from the resource key built from the status name.
                    UpdateClientsStatus_(hostAuthenticationStatus);
					MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "ClientWorld_CompleteMessage_" + hostAuthenticationStatus),
									LocalizationUtils.GetString(resourceManager_, "ClientWorld_MessageTitle_" + hostAuthenticationStatus), MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Collects the names of cluster nodes whose role is Gateway and hands them to
        /// NotifyClients_; with no gateway nodes an empty array is passed.
        /// </summary>
        private void NotifyAllGateways_(ClientNotifications message)
        {
            var gateways = new List<string>();
            ClientsWorldFeaturesInvoker clientsWorldFeaturesInvoker = new ClientsWorldFeaturesInvoker();

            var clusterNodes = clientsWorldFeaturesInvoker.GetAllClusterNodes();

            foreach (var node in clusterNodes)
            {
                if (node.Role == ClusterNodeRole.Gateway)
                {
                    gateways.Add(node.Name);
                }
            }

            NotifyClients_(gateways.ToArray(), message);
        }


        /// <summary>
        /// Only a Yes answer counts as consent; any other dialog result is treated as a refusal.
        /// </summary>
        private static bool UserConfirmAction_(string message, string caption)
		{
			DialogResult res = MessageBoxUtils.ShowQuestion(message, caption, MessageBoxButtons.YesNo);

			return res == DialogResult.Yes;
		}

		/// <summary>
		/// For each selected device row whose current status is in the allowed list for the target,
		/// the domain manager is asked to set the new status. Example: target Locked, row
		/// Authenticated is updated; a row already Locked or still New is skipped, since neither is
		/// in Locked's list.
		/// </summary>
		private void UpdateClientsStatus_(AuthenticationStatus status)
		{
			AuthenticationStatus[] availableHostStatus = GetAvailableHostStatusByStatuses_(status);

			foreach (DataRow hostRow in domainGrid_.SelectedRows)
			{
				// Rows that are not devices are skipped even if selected.
				if (domainGrid_.GetIntFromCell(hostRow, "HardwareType") != (int)HardwareTypes.Device)
				{
					continue;
				}
				AuthenticationStatus existing = (AuthenticationStatus)domainGrid_.GetIntFromCell(hostRow, "AuthenticationStatus");

				// Each allowed list has distinct entries, so a row matches at most once and is
				// updated at most once.
				foreach (AuthenticationStatus availableHostStatu in availableHostStatus)
				{
					if (availableHostStatu != existing)
					{
						continue;
					}
					string hostName = domainGrid_.GetStringFromCell(hostRow, "HostName");

					domainMgr_.UpdateDeviceStatus(hostName, status);
				}
			}
		}

		/// <summary>
		/// Maps a target status to the current statuses it may replace: WhiteListed only from
		/// NotAuthorized, Locked and Authenticated from most others but not themselves. Any target
		/// without a case throws NotImplementedException.
		/// </summary>
		private static AuthenticationStatus[] GetAvailableHostStatusByStatuses_(AuthenticationStatus status)
		{
			switch (status)
			{
				case AuthenticationStatus.WhiteListed:
					return new AuthenticationStatus[] { AuthenticationStatus.NotAuthorized };
				case AuthenticationStatus.Locked:
					return new AuthenticationStatus[] { AuthenticationStatus.Authenticated, AuthenticationStatus.WhiteListed, AuthenticationStatus.Waiting4Approval, AuthenticationStatus.NotAuthorized };
				case AuthenticationStatus.Authenticated:
					return new AuthenticationStatus[] { AuthenticationStatus.WhiteListed, AuthenticationStatus.Waiting4Approval, AuthenticationStatus.Locked, AuthenticationStatus.NotAuthorized };
				case AuthenticationStatus.New:
					return new AuthenticationStatus[] { AuthenticationStatus.Authenticated, AuthenticationStatus.WhiteListed, AuthenticationStatus.Waiting4Approval, AuthenticationStatus.Locked, AuthenticationStatus.NotAuthorized };
				default:
					throw new NotImplementedException();
			}
		}
		/// <summary>
		/// Maps the three status menu items to their target status and throws for any other item,
		/// which the activation handler relies on for its final branch.
		/// </summary>
		private AuthenticationStatus GetTargetAuthenticationStatus_(QMenuItem menuItem)
		{
			if (menuItem == lockdownDeviceGridMnu_)
			{
				return AuthenticationStatus.Locked;
			}
			else if (menuItem == approveDeviceGridMnu_)
			{
				return AuthenticationStatus.Authenticated;
			}
			else if (menuItem == authorizeDeviceGridMnu_)
			{
				return AuthenticationStatus.WhiteListed;
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		/// <summary>
		/// True only when the given status has a nonzero count and every other status counts zero.
		/// Example: {New:3, Locked:0} with New gives true; {New:3, Locked:1} gives false; {New:0}
		/// gives false. The indexer requires the status key to be present.
		/// </summary>
		private static bool CheckIfValueIsSingular_(Dictionary<DomainGrid.AgentCombinedStatuses, uint> statusDictionary, DomainGrid.AgentCombinedStatuses status)
		{
			if (statusDictionary[status] == 0)
			{
				return false;
			}
			foreach (DomainGrid.AgentCombinedStatuses statusToCheck in statusDictionary.Keys)
			{
				if ((status != statusToCheck) && (statusDictionary[statusToCheck] > 0))
				{
					return false;
				}
			}
			return true;
		}

		private void deviceContextMenu__MenuShowing(object sender, QMenuCancelEventArgs e)
		{
			//If no hosts were selected, or selection contains computers - disable all actions...
			if ((domainGrid_.SelectedRows.Count == 0) || (domainGrid_.GetSelectedHosts(HardwareTypes.Computer).Length > 0))
			{
				deleteDeviceGridMnu_.Enabled = false;
				authorizeDeviceGridMnu_.Enabled = false;
				resetDeviceGridMnu_.Enabled = false;
				lockdownDeviceGridMnu_.Enabled = false;
				approveDeviceGridMnu_.Enabled = false;
                collectDeviceLogsGridMnu_.Enabled = false;

				return;
			}
			// Counts are grouped by hardware type and then by combined status; the indexers below
			// expect the Device entry and each queried status key to exist.
			Dictionary<HardwareTypes, Dictionary<DomainGrid.AgentCombinedStatuses, uint>> selectedHosts = domainGrid_.GetSelectedHosts();
			Dictionary<DomainGrid.AgentCombinedStatuses, uint> selectedDevicesStatus = selectedHosts[HardwareTypes.Device];

            // Log collection is available for any non-empty device-only selection.
            collectDeviceLogsGridMnu_.Enabled = true;

			// Forgetting is offered only when every selected device is New.
			deleteDeviceGridMnu_.Enabled = CheckIfValueIsSingular_(selectedDevicesStatus, DomainGrid.AgentCombinedStatuses.New);
			// Authorizing is offered only when every selected device is NotAuthorized, matching
			// the single source status allowed for WhiteListed.
			authorizeDeviceGridMnu_.Enabled = CheckIfValueIsSingular_(selectedDevicesStatus, DomainGrid.AgentCombinedStatuses.NotAuthorized);
			// Reset is offered when none of the selected devices is New.
			resetDeviceGridMnu_.Enabled = (selectedDevicesStatus[DomainGrid.AgentCombinedStatuses.New] == 0);
			// Lockdown is unavailable if any selected device is New, waiting for approval or
			// whitelisted.
			lockdownDeviceGridMnu_.Enabled = (
				(selectedDevicesStatus[DomainGrid.AgentCombinedStatuses.New] == 0) &&
				(selectedDevicesStatus[DomainGrid.AgentCombinedStatuses.Waiting4Approval] == 0) &&
				(selectedDevicesStatus[DomainGrid.AgentCombinedStatuses.WhiteListed] == 0)
				);
			// Approval is unavailable if any selected device is New, Locked or whitelisted; an
			// all-NotAuthorized selection leaves it enabled.
			approveDeviceGridMnu_.Enabled = (
				(selectedDevicesStatus[DomainGrid.AgentCombinedStatuses.New] == 0) &&
				(selectedDevicesStatus[DomainGrid.AgentCombinedStatuses.Locked] == 0) &&
				(selectedDevicesStatus[DomainGrid.AgentCombinedStatuses.WhiteListed] == 0)
				);
            // When authorize is enabled, meaning all selected devices are NotAuthorized, approve
            // gets the enroll-and-approve title instead of the plain one.
            approveDeviceGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, (authorizeDeviceGridMnu_.Enabled ? "ClientWorld_EnrollAndApproveDeviceGridMnu" : "ClientWorld_approveDeviceGridMnu"));
		}

		#endregion


		#region Helpers

		/// <summary>
		/// Builds one info tab from a descriptor: a dual grid whose left and right halves take
		/// their header, tag and grouping from the descriptor, placed inside a new tab page that is
		/// added to the client info tab control.
		/// </summary>
		private void InitInfoTab_(DomainWorldTabDescriptor desc)
		{

			// dual grid
			ItemPropsDualGrid dualGrid = new ItemPropsDualGrid();
			// Layout is suspended while properties are set and resumed without an immediate layout
			// pass once configuration is done.
			dualGrid.SuspendLayout();
			dualGrid.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(224)), ((System.Byte)(226)));
			dualGrid.Dock = System.Windows.Forms.DockStyle.Fill;

			// left grid
			dualGrid.LeftGrid.HeaderText = desc.LeftGrid.Title;
			// The descriptor's component is stored in the grid's Tag, so code reading the grid
			// later can get it from there.
			dualGrid.LeftGrid.Tag = desc.LeftGrid.Component;

			dualGrid.LeftGrid.UseGrouping = desc.LeftGrid.UseGrouping;

			// right grid
			dualGrid.RightGrid.HeaderText = desc.RightGrid.Title;
			dualGrid.RightGrid.Tag = desc.RightGrid.Component;

			dualGrid.RightGrid.UseGrouping = desc.RightGrid.UseGrouping;

			dualGrid.ResumeLayout(false);

			// tab page

			QTabPage page = new QTabPage();
			page.SuspendLayout();
			// The page's button backgrounds are cleared for the normal, active and hot states and
			// the button is set not visible, so the page shows only the grid on a white
			// background.
			page.ButtonConfiguration.Appearance.BackgroundStyle = QColorStyle.None;
			page.ButtonConfiguration.AppearanceActive.BackgroundStyle = QColorStyle.None;
			page.ButtonConfiguration.AppearanceHot.BackgroundStyle = QColorStyle.None;
			page.ButtonOrder = - 1;
			page.ButtonVisible = false;
			page.ColorScheme.TabPageBackground1.SetColor("Default", System.Drawing.Color.White, false);
			page.ColorScheme.TabPageBackground2.SetColor("Default", System.Drawing.Color.White, false);
			page.Controls.Add(dualGrid);
			page.FontScope = QFontScope.Inherit;
			page.Text = desc.Title;
			page.ResumeLayout(false);

			// add tab to main tab control
			clientInfoTabCtrl_.Controls.Add(page);
		}
		#endregion
        /// <summary>
        /// The designer components container is disposed only when disposing and when it exists,
        /// and the base class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // The tasks window is the world's own; left open (hidden, as its Close leaves it)
                // it would take part in the application's exit when the console logs out.
                clientTasks_.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
