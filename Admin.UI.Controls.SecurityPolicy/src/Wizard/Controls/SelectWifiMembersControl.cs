/*
 * Adapts the shared member-selection grid to Wi-Fi results. Localize narrows the port and
 * connection columns, gives the port column its own viewer, orders the columns and attaches
 * formatters for the authentication and encryption types. Grouping leaves only the access point
 * group expanded.
 */
using Caltavex.Utils.Resources;
using System.Resources;
using Xceed.Grid;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	public class SelectWifiMembersControl : SelectMembersControl
	{
		public override void Localize( ResourceManager resourceManager )
		{
			base.Localize( resourceManager );

			//Port Wizard
			_grid.Columns["PortWiz"].Width = 20; //reduce width (defaults 200 twice the size)
			_grid.Columns["PortWiz"].CellViewer = new PortCellViewer();
			
			//IsConnected
			_grid.Columns["IsConnected"].Width = 20; //reduce width (defaults 200 twice the size)
			
			//Set Order
			_grid.Columns[IS_SELECTED_COLUMN_NAME].VisibleIndex = 0;
			// Index 0 stays with the selection checkbox column, and the remaining visible indexes
			// run from 1 to 8 with no gaps.
			_grid.Columns["PortWiz"].VisibleIndex = 1;
			_grid.Columns["SSID"].VisibleIndex = 2;
			_grid.Columns["MAC"].VisibleIndex = 3;
			_grid.Columns["AuthenticationType"].VisibleIndex = 4;
			_grid.Columns["EncryptionType"].VisibleIndex = 5;
			_grid.Columns["ComputerName"].VisibleIndex = 6;
			_grid.Columns["LastUser"].VisibleIndex = 7;
			_grid.Columns["IsConnected"].VisibleIndex = 8;

			//Authentiction
			_grid.Columns["AuthenticationType"].FormatSpecifier = AuthenticationTypeProvider.SPECIFIER;
			_grid.Columns["AuthenticationType"].FormatProvider = new AuthenticationTypeProvider( resourceManager );

			//Encription
			_grid.Columns["EncryptionType"].FormatSpecifier = EncryptionTypeProvider.SPECIFIER;
			_grid.Columns["EncryptionType"].FormatProvider = new EncryptionTypeProvider( resourceManager );
		}

		/// <summary>
		/// Update groups
		/// </summary>
		protected override void _UpdateGrouping()
		{
			// Keys are matched by their ToString text against WifiWizardGroup.AccessPoints; every
			// other group, whatever its key, is collapsed.
			foreach(Group group in _grid.Groups)
				if (group.Key.ToString() == WifiWizardGroup.AccessPoints.ToString())
					group.Expand();
				else
					group.Collapse();
		}
	}
}
