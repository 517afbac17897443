/*
 * Shows the two built-in Wi-Fi links in a grid, one row each, with an action and a logging choice
 * per row, and sends every cell edit straight to the policy formatter taken from the Context.
 * Context must be set before the form loads, because the Load handler runs _Initialize, which
 * reads the resource manager and formatter that the setter stores. Edits reach the formatter as
 * they are made, not when Save is pressed; Save and Cancel only close the dialog with OK or
 * Cancel.
 */
using Caltavex.Common.Events;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DeviceControl
{
	public partial class AdvancedWiFiSettingsForm : Form
	{
		private const int GridWidth = 600;

		private Dictionary<PolicyPropertiesContextItems, object> _context;

		private SecurityPolicyFormatter _policyFormatter;
		private EventLocalizer _eventLocalizer;
		private ResourceManager _resourceManager;

		private string _gridColumn_PortName;
		private string _gridColumn_Action;
		private string _gridColumn_Log;

		#region Init

		public AdvancedWiFiSettingsForm()
		{
			InitializeComponent();
			_eventLocalizer = new EventLocalizer(LocalizationUtils.CultureInfo);
		}

		/// <summary>
		/// Write-only. The Dictionary indexer throws KeyNotFoundException if either key is absent,
		/// and "as" yields null if a value has another type.
		/// </summary>
		public Dictionary<PolicyPropertiesContextItems, object> Context
		{
			set
			{
				_context = value;
				_resourceManager = _context[PolicyPropertiesContextItems.ResourceManager] as ResourceManager;
				_policyFormatter = _context[PolicyPropertiesContextItems.UIPolicyFormatter] as SecurityPolicyFormatter;
			}
		}

		private void _Initialize()
		{
			Icon = ControlUtils.CompanyIcon;

			Text = LocalizationUtils.GetString(_resourceManager, Strings.AdvancedWiFiSettingsForm_Title);
			_btnCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.AdvancedWiFiSettingsForm_btnCancel);
			_btnSave.Text = LocalizationUtils.GetString(_resourceManager, Strings.AdvancedWiFiSettingsForm_btnSave);

			// Kept in fields because _grid_CellValueChanged compares e.ColumnName with these
			// localized headers to pick the setting to change, so two headers that localize to the
			// same text could not be told apart.
			_gridColumn_PortName = LocalizationUtils.GetString(_resourceManager, Strings.AdvancedWiFiSettingsForm_GridColumn_PortName);
			_gridColumn_Action = LocalizationUtils.GetString(_resourceManager, Strings.AdvancedWiFiSettingsForm_GridColumn_Action);
			_gridColumn_Log = LocalizationUtils.GetString(_resourceManager, Strings.AdvancedWiFiSettingsForm_GridColumn_Log);

			_grid.Columns.Add(new ExtendedGrdControl.Column(_gridColumn_PortName, typeof(string)));
			_grid.Columns.Add(new ExtendedGrdControl.Column(_gridColumn_Action, typeof(SecurityActions), new object[] { SecurityActions.Allow, SecurityActions.Block }, new string[] { _eventLocalizer.ToString(SecurityActions.Allow), _eventLocalizer.ToString(SecurityActions.Block) }));
			_grid.Columns.Add(new ExtendedGrdControl.Column(_gridColumn_Log, typeof(EventActions), new object[] { EventActions.None, EventActions.Local, EventActions.Central }, new string[] { _eventLocalizer.ToString(EventActions.None), _eventLocalizer.ToString(EventActions.Local), _eventLocalizer.ToString(EventActions.Central) }));

			// Each row id is the BuiltinWifiLinks value itself, which the change handler casts
			// back from e.RowId.
			_grid.AddRow(BuiltinWifiLinks.WifiPInteg, new object[] { _eventLocalizer.ToString(BuiltinWifiLinks.WifiPInteg), _policyFormatter.GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.WifiPInteg), _policyFormatter.GetLoggingOfWifiLinkActivity(BuiltinWifiLinks.WifiPInteg) });
			// For WifiPSec, a CellInfo narrows the action choices to Allow and ReadOnly, replacing
			// the column-wide Allow and Block list.
			_grid.AddRow(BuiltinWifiLinks.WifiPSec, new object[] { _eventLocalizer.ToString(BuiltinWifiLinks.WifiPSec), new ExtendedGrdControl.CellInfo(_policyFormatter.GetSecurityOfBuiltinWifiLink(BuiltinWifiLinks.WifiPSec), new object[] { SecurityActions.Allow, SecurityActions.ReadOnly }, new string[] { _eventLocalizer.ToString(SecurityActions.Allow), _eventLocalizer.ToString(SecurityActions.ReadOnly) }), _policyFormatter.GetLoggingOfWifiLinkActivity(BuiltinWifiLinks.WifiPSec) });

			ControlUtils.AdjustButtonsWidths(new LayoutXPButton[] { _btnCancel, _btnSave });

			// Zeroing the placeholder's sizes keeps it from adding to the minimum layout size
			// measured just below.
			_gridBagLayoutMain.SetMinimumSize(panelPlaceholder, new Size(0, 0));
			_gridBagLayoutMain.SetPreferredSize(panelPlaceholder, new Size(0, 0));

			Size totalSize = _gridBagLayoutMain.MinimumLayoutSize();
			// The width comes from a resource string; int.Parse throws FormatException if it is
			// not a whole number.
			int width = int.Parse(LocalizationUtils.GetString(_resourceManager, Strings.AdvancedWiFiSettingsForm_Width));
			// The height is the minimum layout height plus both margins, so a layout height of 115
			// with margins of 10 gives a client height of 135.
			ClientSize = new Size(width, totalSize.Height + _gridBagLayoutMain.TopMargin + _gridBagLayoutMain.BottomMargin);

			// The handler is attached only after Initialize, so any change events raised while the
			// grid is set up are not written to the policy.
			_grid.Initialize();
			_grid.CellValueChanged += _grid_CellValueChanged;
		}

		#endregion

		#region Handlers

		private void _grid_CellValueChanged(object sender, ExtendedGrdControl.GridEventArgs e)
		{
			// Changes in the port name column match neither branch and are ignored.
			if (e.ColumnName == _gridColumn_Action)
			{
				_policyFormatter.SetSecurityOfBuiltinWifiLink((BuiltinWifiLinks)e.RowId, (SecurityActions)e.Values[e.ColumnIndex]);
			}
			else if (e.ColumnName == _gridColumn_Log)
			{
				_policyFormatter.SetLoggingOfWifiLinkActivity((BuiltinWifiLinks)e.RowId, (EventActions)e.Values[e.ColumnIndex]);
			}
		}

		private void AdvancedWiFiSettingsForm_Load(object sender, System.EventArgs e)
		{
			_Initialize();
		}

		#endregion

		/// <summary>
		/// Resource keys for LocalizationUtils.GetString, each equal to its field name.
		/// </summary>
		private abstract class Strings
		{
			public static readonly string AdvancedWiFiSettingsForm_GridColumn_PortName = "AdvancedWiFiSettingsForm_GridColumn_PortName";
			public static readonly string AdvancedWiFiSettingsForm_GridColumn_Action = "AdvancedWiFiSettingsForm_GridColumn_Action";
			public static readonly string AdvancedWiFiSettingsForm_GridColumn_Log = "AdvancedWiFiSettingsForm_GridColumn_Log";
			
			public static readonly string AdvancedWiFiSettingsForm_Title = "AdvancedWiFiSettingsForm_Title";
			
			public static readonly string AdvancedWiFiSettingsForm_btnCancel = "AdvancedWiFiSettingsForm_btnCancel";
			public static readonly string AdvancedWiFiSettingsForm_btnSave = "AdvancedWiFiSettingsForm_btnSave";

			public static readonly string AdvancedWiFiSettingsForm_Width = "AdvancedWiFiSettingsForm_Width";
		}
	}
}
