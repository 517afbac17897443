/*
 * Shows data security rules in an editable Xceed grid, one row per rule, keeping the rule object
 * in the row's Tag and showing its action, monitor action, monitor level, data label and message
 * in cells. Callers set column titles with Localize, then call Initialize to store the policy
 * manager, channel configuration, feature and message cache and to fill the rows; AddRules,
 * ReplaceRule and RemoveRule change rows later. Every row gets its own combo editors, built from
 * the options configured for the rule's channel, and SelectedValueChanged handlers keep dependent
 * cells consistent while the user picks values. Edits stay in the cells until SelectedRule,
 * GetAllRules or a double-click copies them back onto the rule objects.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Common.Messaging;
using System.Windows.Forms;
using System.Drawing;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Messaging;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Resources;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using Xceed.Editors;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
	/// <summary>
	/// Column widths are kept in fields and reapplied by OnResize, which gives the data label
	/// column whatever width is left over.
	/// </summary>
	public class SecurityRulePropsGrid : UserControl
	{
		#region Constants

		/// <summary>
		/// Keys that name the grid columns; SetUpGrid_ creates the columns with them, and every row
		/// lookup uses the same constants to reach a cell.
		/// </summary>
		private static class FieldNames
		{
			public const string CHANNEL = "ChannelName";
			public const string SECURITY_ACTION = "SecurityAction";
			public const string MONITOR_ACTION = "MonitorAction";
			public const string MONITOR_LEVEL = "MonitorLevel";
			public const string MESSAGE = "Message";
			public const string DATA_LABEL = "DataLabel";

			public const string GROUP_NAME = "GroupName";
			public const string WEIGHT = "Weight";
		}

		/// <summary>
		/// Resource keys looked up through LocalizationUtils when Localize runs outside design
		/// mode; COLUMN_CHANNEL_WIDTH must resolve to integer text because its value is passed to
		/// int.Parse.
		/// </summary>
		private static class Strings
		{
			public const string COLUMN_CHANNEL = "ChannelsPropertiesCtrl_GridColumns_Channel";
			public const string COLUMN_CHANNEL_WIDTH = "ChannelsPropertiesCtrl_GridColumns_Channel_Width";
			public const string COLUMN_SECURITY_ACTION = "ChannelsPropertiesCtrl_GridColumns_SecurityAction";
			public const string COLUMN_MONITOR_ACTION = "ChannelsPropertiesCtrl_GridColumns_MonitorAction";
			public const string COLUMN_MONITOR_LEVEL = "ChannelsPropertiesCtrl_GridColumns_MonitorLevel";
			public const string COLUMN_MESSAGE = "ChannelsPropertiesCtrl_GridColumns_Message";
			public const string COLUMN_GROUP_NAME = "ChannelsPropertiesCtrl_GridColumns_GroupName";
			public const string COLUMN_DATA_LABEL = "ChannelsPropertiesCtrl_GridColumns_DataLabel";						
		}

		/// <summary>
		/// Constant for the image size used in the security actions combo (in pixels).
		/// </summary>
		private const int COMBO_IMAGE_SIZE = 16;

		// combo constant
		private const string COMBO_CONTROL_NAME = "pictureBox";
		/// <summary>
		/// Column names of the drop-down grids inside the combos; COMBO_VALUE_COLUMN is set as
		/// ValueMember, so SelectedValue comes from that cell, and AdjustDropDownSize_ measures the
		/// COMBO_TEXT_COLUMN cells.
		/// </summary>
		private const string COMBO_TEXT_COLUMN = "Text";
		private const string COMBO_VALUE_COLUMN = "Value";
		private const string COMBO_IMAGE_COLUMN = "Image";			
		/// <summary>
		/// Lower bound for column widths: it is the start width of most columns and the floor used
		/// when the data label column takes the leftover space.
		/// </summary>
		private const int MIN_COLUMN_WIDTH = 90;			
		#endregion

		#region Members

		#region Components

		/// <summary>
		/// Disposed in Dispose only when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The single grid that fills the control; InitializeComponent creates it and hooks
		/// SelectedRowsChanged.
		/// </summary>
		private global::Xceed.Grid.GridControl grid_;

		#endregion

		#region Fields

		/// <summary>
		/// Used to format and display the channel name in its own column.
		/// </summary>
		private ChannelCellViewer channelCellViewer_;		

		/// <summary>
		/// Stores the column that is used for displaying the rule weight.
		/// </summary>
		private Column weightColumn_;

		/// <summary>
		/// Stores the column that is used for displaying the channel associated with the policy rule's context.
		/// </summary>
		private Column channelColumn_;

		/// <summary>
		/// Stores the column that is used for selecting the security actions associated with the policy rule.
		/// </summary>
		private Column securityActionColumn_;

		/// <summary>
		/// Stores the column that is used for selecting the monitor actions associated with the policy rule.
		/// </summary>
		private Column monitorActionColumn_;

		/// <summary>
		/// Stores the column that is used for selecting the monitor level actions associated with the policy rule.
		/// </summary>
		private Column monitorLevelColumn_;
		
		/// <summary>
		/// Stores the column that is used for selecting the end user messages associated with the policy rule.
		/// </summary>
		private Column messageColumn_;

		/// <summary>
		/// Stores the column that is used for selecting the data label associated with the policy rule.
		/// </summary>
		private Column dataLabelColumn_;
		
		/// <summary>
		/// Stores the column that is used for displaying the name of the group rule associated with the policy rule.
		/// </summary>
		private Column groupNameColumn_;

		/// <summary>
		/// Stores the width of the channel column.
		/// </summary>
		private int channelColumnWidth_;

		/// <summary>
		/// Stores the width of the group name, used under the destination groups channel selection.
		/// </summary>
		private int groupNameColumnWidth_;

		/// <summary>
		/// Stores the width of the security action column.
		/// </summary>
		private int securityActionColumnWidth_;

		/// <summary>
		/// Stores the width of the monitor action column.
		/// </summary>
		private int monitorActionColumnWidth_;

		/// <summary>
		/// Stores the width of the message column.
		/// </summary>
		private int msgColumnWidth_;

		/// <summary>
		/// Stores the width of the monitoring level action column.
		/// </summary>
		private int monitorLevelColumnWidth_;

		/// <summary>
		/// Indicates if the columns info fields have been populated.  Used when resizing to make sure
		/// we don't access uninitialized fields.
		/// </summary>
		private bool createdColumns_;

		/// <summary>
		/// Underlined version of this control's font (used for clickable rows).
		/// </summary>
		private Font underlineFont_;

		/// <summary>
		/// Used for displaying the message tool tips.
		/// </summary>
		private ToolTip toolTip_;

		#endregion

		#region Events

		/// <summary>
		/// Raised from CellDoubleClicked_ after the clicked row's cells have been copied back onto
		/// its rule.
		/// </summary>
		public event EventHandler<DataSecurityRuleEventArgs> RuleDoubleClicked;

		/// <summary>
		/// Forwarded from the grid's SelectedRowsChanged, passing the grid's own event arguments.
		/// </summary>
		public event EventHandler SelectionChanged;

		#endregion

		#region Other Members

		/// <summary>
		/// Stores the layout components synchronizer instance.
		/// </summary>
		LayoutComponentsSynchronizer synchronizer_;

		/// <summary>
		/// Stores the cached eum messages.
		/// </summary>
		EumMessageCache messageCache_;
		
		/// <summary>
		/// Stores the policy manager.
		/// </summary>		
		private IPolicyManager policyManager_;

		/// <summary>
		/// Stores the resource manager instance.
		/// </summary>
		private ResourceManager resourceManager_;

		/// <summary>
		/// Stores the channels configuration.
		/// </summary>
		private ChannelsConfig channelsConfig_;

		/// <summary>
		/// Stores the current feature.
		/// </summary>
		private string feature_;
      		
		#endregion

		#endregion

		/// <summary>
		/// InitializeComponent must run first, because SetUpGrid_ adds columns to the grid it
		/// creates.
		/// </summary>
		public SecurityRulePropsGrid()
		{
			InitializeComponent();
			SetUpGrid_();
		}

		/// <summary>
		/// Localize UI component.
		/// </summary>
		/// <param name="resourceManager"></param>
		public void Localize(ResourceManager resourceManager)
		{
			// Kept for later lookups: the per-cell viewer setup and the message editor read it, so
			// rows built before this call localize their option texts with whatever resource
			// manager was set at that time.
			resourceManager_ = resourceManager;

			// If design - mode is on, use English string to enable the visual editors work
			if (Site != null && Site.DesignMode)
			{
				//set empty weight column for the visualization
				weightColumn_.Title = string.Empty;
				channelColumn_.Title = "Channel";
				groupNameColumn_.Title = "Group Name";
				securityActionColumn_.Title = "Security Action";
				monitorActionColumn_.Title = "Monitor Action";
				monitorLevelColumn_.Title = "Monitor Level";
				messageColumn_.Title = "Message";
				dataLabelColumn_.Title = "Data Label";

				// Design mode uses enum member names and fixed English texts instead of resource
				// lookups.
				foreach (Channels item in Enum.GetValues(typeof(Channels)))
				{
					channelCellViewer_.AddChannelName(item, item.ToString());
				}
				// These mappings fill the column-level editors so the designer shows usable
				// drop-downs; at run time each row gets its own editor from
				// SetSecurityActionsCellViewer_ and the similar setup methods.
				Dictionary<SecurityActions, string> availableActions = new Dictionary<SecurityActions, string>();
				availableActions[SecurityActions.Allow] = "Allow";
				availableActions[SecurityActions.Block] = "Block";
				availableActions[SecurityActions.Encrypt] = "Encrypt";
				availableActions[SecurityActions.AskUser] = "Ask User";
				availableActions[SecurityActions.EncryptFile] = "Encrypt File";
				availableActions[SecurityActions.Classify] = "Classify";
				availableActions[SecurityActions.DoNothing] = "Not Configured";

				InitializeSecurityActionsDropDown_(securityActionColumn_.CellEditorManager, availableActions);

				Dictionary<EventActions, string> availableMonitorActions = new Dictionary<EventActions, string>();
				availableMonitorActions[EventActions.ActionNotDefined] = "Not Configured";
				availableMonitorActions[EventActions.Log] = "Log";
				availableMonitorActions[EventActions.Alert] = "Alert";
				availableMonitorActions[EventActions.NoRecord] = "No Record";

				InitializeMonitorActionDropDown_(monitorActionColumn_.CellEditorManager, availableMonitorActions);

				Dictionary<MonitoringLevels, string> availableMonitorLevels = new Dictionary<MonitoringLevels, string>();
				availableMonitorLevels[MonitoringLevels.NotDefined] = "Incident";
				availableMonitorLevels[MonitoringLevels.Shadow] = "Shadow & Incident";
				availableMonitorLevels[MonitoringLevels.Text] = "Text & Incident";

				InitializeMonitorLevelDropDown_(monitorLevelColumn_.CellEditorManager, availableMonitorLevels);

				Dictionary<DataLabeling, string> availableData = new Dictionary<DataLabeling, string>();
				availableData[DataLabeling.Not_Defined] = "Not Configured";
				availableData[DataLabeling.Yes] = "Data Label";
				InitializeDataLabelDropDown_(dataLabelColumn_.CellEditorManager, availableData);
				// The chained assignment sets both the column's minimum and the stored width that
				// OnResize applies.
				channelColumn_.MinWidth = channelColumnWidth_ = MIN_COLUMN_WIDTH;
			}
			else
			{
				//set empty weight column for the visualization
				weightColumn_.Title = string.Empty;
				channelColumn_.Title = LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_CHANNEL);
				securityActionColumn_.Title = LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_SECURITY_ACTION);
				monitorActionColumn_.Title = LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_MONITOR_ACTION);
				monitorLevelColumn_.Title = LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_MONITOR_LEVEL);
				messageColumn_.Title = LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_MESSAGE);
				groupNameColumn_.Title = LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_GROUP_NAME);
				dataLabelColumn_.Title = LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_DATA_LABEL);

				// At run time every Channels value gets its localized name for the channel viewer.
				foreach (Channels item in Enum.GetValues(typeof(Channels)))
				{
					channelCellViewer_.AddChannelName(item,
						LocalizationUtils.GetString<Channels>(resourceManager_, item));
				}
				// The width comes from a resource string parsed with int.Parse, which throws on
				// non-numeric text. A resource of 70 gives Math.Max(90, 70) = 90, while 140 gives
				// 140.
				channelColumn_.MinWidth = channelColumnWidth_ = 
					Math.Max(MIN_COLUMN_WIDTH, int.Parse(LocalizationUtils.GetString(resourceManager_,
						Strings.COLUMN_CHANNEL_WIDTH)));
			}
		}

		/// <summary>
		/// Stores the collaborators that row building depends on, then replaces all rows with the
		/// given rules. PopulateGrid_ reads channelsConfig_, feature_, messageCache_ and
		/// underlineFont_, so they are set before it runs.
		/// </summary>
		public void Initialize(ICollection<DataSecurityRule> rules, ICollection<Channels> channelsWithDestGroups, ILicensingInfo licensingInfo,
			LayoutComponentsSynchronizer synchronizer, IPolicyManager policyManager, ChannelsConfig channelsConfig, string feature, EumMessageCache messageCache)
		{			
			synchronizer_ = synchronizer;
			policyManager_ = policyManager;			
			channelsConfig_ = channelsConfig;
			feature_ = feature;
			messageCache_ = messageCache;

			// underlineFont_ is derived from the control's Font at this moment, and every message
			// cell built later uses it.
			toolTip_ = new ToolTip();
			// Used for clickable rows' messages
			underlineFont_ = new Font(Font, FontStyle.Underline);

			// Clearing first makes weightBase in PopulateGrid_ equal to rules.Count, so the
			// displayed weights are computed against this rule set alone.
			grid_.DataRows.Clear();
			PopulateGrid_(rules, channelsWithDestGroups, licensingInfo);
		}

		/// <summary>
		/// Reads and writes pass straight through to the grid. PopulateGrid_ reads it to lock the
		/// cells of new rows, so rows that already exist keep their own cell ReadOnly flags.
		/// </summary>
		public bool ReadOnly
		{
			get { return grid_.ReadOnly; }
			set { grid_.ReadOnly = value; }
		}

		/// <summary>
		/// True shows the group name and weight columns in place of the channel column and sorts
		/// the rows by displayed weight, ascending; false brings back the channel column and
		/// removes the sort.
		/// </summary>
		public bool UseNameColumn
		{
			get { return groupNameColumn_.Visible; }
			set
			{
				grid_.SuspendLayout();

				channelColumn_.Visible = !value;
				groupNameColumn_.Visible = value;
				weightColumn_.Visible = value;
				weightColumn_.SortDirection = value ? SortDirection.Ascending : SortDirection.None;
				grid_.ResumeLayout();
				// Widths are recomputed because OnResize counts the group name or the channel
				// width depending on which is visible, and adds the weight column width only when
				// that column is visible.
				OnResize(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Returns null when nothing is selected. Otherwise it copies the row's cell values onto
		/// the rule before returning it, so reading this property changes the rule object.
		/// </summary>
		public DataSecurityRule SelectedRule
		{
			get
			{
				if (grid_.SelectedRows.Count == 0)
				{
					return null;
				}

				// Only the first selected row is used; SetUpGrid_ sets SelectionMode.One.
				CellRow row = (CellRow)grid_.SelectedRows[0];
				DataSecurityRule rule = row.Tag as DataSecurityRule;
				if (rule != null)
				{
					UpdateRuleFromRow_(row, rule);
				}

				return rule;
			}
		}

		public int Count
		{
			get { return grid_.DataRows.Count; }
		}

		/// <summary>
		/// Removes the rows only; column widths and stored collaborators stay.
		/// </summary>
		public void Clear()
		{
			grid_.DataRows.Clear();
		}

		/// <summary>
		/// Syncs every row's cells onto its rule through UpdateRuleFromRow_ and returns the rules
		/// in grid row order; rows whose Tag is not a rule are skipped.
		/// </summary>
		public List<DataSecurityRule> GetAllRules()
		{
			List<DataSecurityRule> result = new List<DataSecurityRule>();

			foreach (DataRow row in grid_.DataRows)
			{
				DataSecurityRule rule = row.Tag as DataSecurityRule;
				if (rule != null)
				{
					UpdateRuleFromRow_(row, rule);
					result.Add(rule);
				}
			}

			return result;
		}

		/// <summary>
		/// Appends rows without clearing. Initialize must have run first, because row building uses
		/// the stored channel configuration, feature, message cache and underline font.
		/// </summary>
		public void AddRules(ICollection<DataSecurityRule> rules, ICollection<Channels> channelsWithDestGroups, ILicensingInfo licensingInfo)
		{
			PopulateGrid_(rules, channelsWithDestGroups, licensingInfo);
		}

		/// <summary>
		/// Matches by reference through FindRow_ and returns false when the rule is not in the
		/// grid.
		/// </summary>
		public bool RemoveRule(DataSecurityRule rule)
		{
			DataRow row = FindRow_(rule);
			if (row == null)
			{
				return false;
			}

			grid_.DataRows.Remove(row);
			return true;
		}

		/// <summary>
		/// Finds the row whose Tag is oldRule by reference and lets ApplyRule_ normalize newRule
		/// and retag the row with it. The channel and weight cells are not rewritten, so they keep
		/// the old rule's values.
		/// </summary>
		public bool ReplaceRule(DataSecurityRule oldRule, DataSecurityRule newRule)
		{
			foreach (DataRow row in grid_.DataRows)
			{
				DataSecurityRule compared_rule = row.Tag as DataSecurityRule;
				if (compared_rule == oldRule)
				{
					ApplyRule_(row, newRule);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The flag goes into the security action cell's Tag, the slot PopulateGrid_ fills from
		/// channelsWithDestGroups; a rule not in the grid is ignored.
		/// </summary>
		public void SetHasDestinationGroupsFlag(DataSecurityRule rule, bool hasDestGroups)
		{
			CellRow row = FindRow_(rule);
			if (row == null)
			{
				return;
			}

			row.Cells[FieldNames.SECURITY_ACTION].Tag = hasDestGroups;
		}

		/// <summary>
		/// Moves the selected rule one step and swaps it with the rule that already held the target
		/// weight. For example, a selected weight of 2 with increment becomes 3, the first other
		/// rule found with weight 3 drops to 2, and both weight cells are redrawn. If no other rule
		/// has that weight, only the selected rule changes.
		/// </summary>
		public void ChangeSelectedRuleWeight(bool increment)
		{
			if (grid_.SelectedRows.Count == 0)
			{
				return;
			}

			// Tag is cast directly, so the selected row must carry a DataSecurityRule.
			DataRow row = (DataRow)grid_.SelectedRows[0];
			DataSecurityRule rule = (DataSecurityRule)row.Tag;

			int diff = (increment ? +1 : -1);
			rule.Weight += diff;

			// The displayed weight is Count - Weight + 1, so with 4 rows a rule weight of 3 shows
			// as 2, and higher rule weights show smaller numbers.
			UpdateWeightColumnFromRule_(row, rule);

			foreach (DataRow dataRow in grid_.DataRows)
			{
				DataSecurityRule row_rule = dataRow.Tag as DataSecurityRule;
				if (row_rule != null && row_rule != rule && row_rule.Weight == rule.Weight)
				{
					row_rule.Weight -= diff;
					UpdateWeightColumnFromRule_(dataRow, row_rule);
					// Stops at the first match, so at most one other rule is shifted.
					break;
				}
			}
		}

		/// <summary>
		/// Reapplies the stored widths to the fixed columns, then gives the data label column the
		/// rest of the client width. Nothing happens until SetUpGrid_ has set createdColumns_, nor
		/// while the grid is zero pixels wide.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			if (!(createdColumns_ && (grid_.ClientSize.Width != 0)))
			{
				return;
			}

			channelColumn_.Width = channelColumnWidth_;
			securityActionColumn_.Width = securityActionColumnWidth_;
			monitorActionColumn_.Width = monitorActionColumnWidth_;
			monitorLevelColumn_.Width = monitorLevelColumnWidth_;
			groupNameColumn_.Width = groupNameColumnWidth_;

			int weightColumnWidth = (weightColumn_.Visible ? weightColumn_.Width : 0);
			int linkedColumnWidth = (channelColumn_.Visible ? channelColumnWidth_ : groupNameColumnWidth_);
			messageColumn_.Width = msgColumnWidth_;
			// Example: client width 800, channel 90, visible weight 16, security 120, monitor
			// action 90, monitor level 100, message 90 gives 800 - 506 - 5 = 289. Only the visible
			// one of the channel and group name columns is counted.
			int dataLabelWidth = grid_.ClientSize.Width
								 - (linkedColumnWidth
									+ weightColumnWidth
									+ securityActionColumnWidth_
									+ monitorActionColumnWidth_
									+ monitorLevelColumnWidth_
									+ msgColumnWidth_)
								 - 5; //width remainder (before data label)

			// When the leftover is smaller, or negative on a narrow grid, the data label column
			// still gets 90 pixels, and the columns then add up to more than the client width.
			dataLabelColumn_.Width = Math.Max(dataLabelWidth, MIN_COLUMN_WIDTH);
		}

		#region Event Handlers

		/// <summary>
		/// Forwards the grid's selection change to SelectionChanged subscribers, if there are any.
		/// </summary>
		private void SelectedRowsChanged_(object sender, EventArgs e)
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, e);
			}
		}

		#region Cell Drop-Down Related Methods

		/// <summary>
		/// Runs on every change of a row's monitor action combo. The row comes from combo.Tag, set
		/// in comboEditor_ActivatingControl_; a null Tag means the combo is not attached to a row,
		/// so nothing happens. The other columns are read from the row's cells, which hold
		/// committed values rather than the combo being edited.
		/// </summary>
		private static void MonitorActionCombo_SelectedValueChanged_(object sender, EventArgs e)
		{
			WinComboBox combo = sender as WinComboBox;
			if (combo == null || combo.Tag == null)
			{
				return;
			}

			DataRow row = (DataRow)combo.Tag;
			EventActions action = (EventActions)combo.SelectedValue;
			MonitoringLevels level = (MonitoringLevels)row.Cells[FieldNames.MONITOR_LEVEL].Value;
			SecurityActions securityAction = (SecurityActions)row.Cells[FieldNames.SECURITY_ACTION].Value;

			// Not Configured is refused while the security action is anything but DoNothing: the
			// combo is switched to Log and the handler returns.
			if ((EventActions.ActionNotDefined == action) && (securityAction != SecurityActions.DoNothing))
			{
				combo.SelectedValue = EventActions.Log;
				return;
			}
			
			// A monitor level that is already chosen is kept; only an undefined level gets a
			// default below.
			if (MonitoringLevels.NotDefined != level)
			{				
				return;
			}

			// Log or Alert gives Text, and any other action gives Incident. For example, picking
			// NoRecord while the level is undefined sets the level cell to Incident.
			row.Cells[FieldNames.MONITOR_LEVEL].Value = ((EventActions.Alert == action)
													|| (EventActions.Log == action))
				? MonitoringLevels.Text
				: MonitoringLevels.Incident;
		}

		/// <summary>
		/// Refuses an undefined monitor level while the security action is not DoNothing: the combo
		/// is reset to Incident when the row's monitor action is NoRecord and to Text otherwise.
		/// Example: action Block, monitor action Log, and the user picks the undefined level, so
		/// the combo shows Text.
		/// </summary>
		private static void MonitorLevelCombo_SelectedValueChanged_(object sender, EventArgs e)
		{
			WinComboBox combo = (WinComboBox)sender;
			if (combo.Tag == null)
			{
				return;
			}

			DataRow row = (DataRow)combo.Tag;
			EventActions action = (EventActions)row.Cells[FieldNames.MONITOR_ACTION].Value;
			MonitoringLevels level = (MonitoringLevels)combo.SelectedValue;
			SecurityActions securityAction = (SecurityActions)row.Cells[FieldNames.SECURITY_ACTION].Value;

			if ((MonitoringLevels.NotDefined == level) && (securityAction != SecurityActions.DoNothing))
			{
				combo.SelectedValue = action == EventActions.NoRecord ? MonitoringLevels.Incident : MonitoringLevels.Text;
			}
		}

        /// <summary>
        /// Runs when the security action combo changes. It updates the image beside the text,
        /// writes the new action and the row's current monitor values onto the rule, adjusts the
        /// data label cell, picks the cached message for the new action, and redraws the row
        /// through ApplyRule_.
        /// </summary>
        private void SecurityActionsCombo_SelectedValueChanged_(object sender, EventArgs e)
        {
            WinComboBox combo = sender as WinComboBox;
            if (combo == null || combo.Tag == null)
            {
                return;
            }

            // The PictureBox was added to the template combo in
            // InitializeSecurityActionsDropDown_; its image comes from the image cell of the
            // selected drop-down row.
            PictureBox pic = (PictureBox)combo.Controls[COMBO_CONTROL_NAME];
            pic.Image = combo.SelectedItem[COMBO_IMAGE_COLUMN] as Image;

            // The row's Tag holds the rule itself, so the rule changes at once, before the cell is
            // committed.
            DataRow row = (DataRow)combo.Tag;
            DataSecurityRule rule = (DataSecurityRule)row.Tag;
            rule.Action = (SecurityActions)combo.SelectedValue;
            rule.EventAction = (EventActions)row.Cells[FieldNames.MONITOR_ACTION].Value;
            rule.MonitoringLevel = (MonitoringLevels)row.Cells[FieldNames.MONITOR_LEVEL].Value;

            // The data label cell's Tag holds the bool stored by SetDataLabelCellViewer_, which is
            // true when the channel offers data labels; the cast in the else branch relies on it.
            DataCell cell = (DataCell)row.Cells[FieldNames.DATA_LABEL];
            // Force Data label to be disabled and set to not defined in block action (and in mobile feature) 
			if ((rule.Action == SecurityActions.Block) || (feature_ == "$$$mobile"))
            {				
                rule.DataLabel = DataLabeling.Not_Defined;
                cell.ReadOnly = true;
            }
            else
            {
                // Outside Block and the $$$mobile feature, the cell is editable only when the grid
                // is not read-only and the channel has labels, and the rule takes the label
                // currently in the cell.
                cell.ReadOnly = ReadOnly || !(bool)cell.Tag;
                rule.DataLabel = (DataLabeling)cell.Value;				
            }
			DefItem msg;			
			// Messages are cached per rule under the action's enum name, so switching from Block
			// back to Allow restores the message chosen earlier for Allow; with no cached entry
			// the message becomes null.
			rule.Message = messageCache_.GetRuleCache(rule).TryGetValue(rule.Action.ToString(), out msg) ? msg : null;
            // ApplyRule_ may replace the monitor values with defaults, and it rewrites all of the
            // row's rule cells, the security action cell included.
            ApplyRule_(row, rule);
        }

        #endregion

		/// <summary>
		/// Ignored when nobody subscribes to RuleDoubleClicked. Otherwise an edit in progress in
		/// the clicked cell is ended first, so its value is in the cell before UpdateRuleFromRow_
		/// copies the row onto the rule that the event carries.
		/// </summary>
		private void CellDoubleClicked_(object sender, EventArgs e)
		{
			if (RuleDoubleClicked == null)
			{
				return;
			}

			if (((DataCell)sender).IsBeingEdited)
			{
				((DataCell)sender).LeaveEdit(true);
			}

			CellRow row = ((DataCell)sender).ParentRow;
			DataSecurityRule rule = (DataSecurityRule)row.Tag;

			UpdateRuleFromRow_(row, rule);

			RuleDoubleClicked(this, new DataSecurityRuleEventArgs(rule));
		}

		/// <summary>
		/// Handles the event of clicking on a message cell.
		/// </summary>
		/// <param name="sender">
		/// The object which raised the event.
		/// </param>
		/// <param name="e">
		/// Event arguments.
		/// </param>
		private void MessageCellClicked_(object sender, EventArgs e)
		{
			// Disable editing while grid is readonly.
			if (grid_.ReadOnly)
			{
				return;
			}

			// No editor opens for rules with no action, nor for Allow rules under the $$$mobile
			// feature.
			DataRow row = (DataRow)((DataCell)sender).ParentRow;
			DataSecurityRule rule = (DataSecurityRule)row.Tag;
			if (rule.Action == SecurityActions.DoNothing)
			{
				return;
			}

			// Skip message cell for Mobile.
			if (feature_ == "$$$mobile" 
				&& rule.Action == SecurityActions.Allow)
			{
				return;
			}

			// Attempt to edit the message by opening the end-user message editor.
			using (SpecificEndUserMessageEditorFrm editor = new SpecificEndUserMessageEditorFrm(
				rule.Message,
				MessageCenterLayoutUtils.ConvertFeatureToLayoutType(feature_),
				RulesUtils.GetRelatedChannel(rule).ToString(),
				rule.Action.ToString(),
				policyManager_,
				synchronizer_))
			{
				// The editor is localized for the rule's action before it is shown, and the using
				// block disposes the form after ShowDialog returns.
				editor.Localize(resourceManager_, rule.Action);
				// If editor closed with OK, update the message cell.
				if (editor.ShowDialog() == DialogResult.OK)
				{
					row.BeginEdit();
					// The cell shows the localized text, which is the global one when the editor's
					// IsCustom is false.
					row.Cells[FieldNames.MESSAGE].Value = messageCache_.GetLocalizedString(!editor.IsCustom, editor.ShowMessage);
					// The rule keeps the custom or the global definition item depending on
					// IsCustom. The cache entry under the action name is updated too, so a later
					// change back to this action finds the message again.
					rule.Message = editor.IsCustom ? 
						editor.CustomMessageDefItem : editor.GlobalMessageDefItem;
					// Update the rule cache.
					messageCache_.GetRuleCache(rule)[rule.Action.ToString()] = rule.Message;					
					row.EndEdit();					
				}

				// Update the message cell in case the rules languages changed.
				UpdateMessageCellValues_();
			}			
		}
		#region Drop-Down Cell Editors' Event Handlers		

		/// <summary>
		/// Stores the edited cell's row in the combo's Tag so the SelectedValueChanged handlers can
		/// reach the row's other cells while the editor is shown.
		/// </summary>
		private static void comboEditor_ActivatingControl_(object sender, CellEditorEventArgs e)
		{
			e.Control.Tag = e.Cell.ParentRow;
		}

		/// <summary>
		/// Writes the final selection to the cell, then clears Tag so that any later change on this
		/// combo reaches the handlers with no row and is ignored.
		/// </summary>
		private static void comboEditor_DeactivatingControl_(object sender, CellEditorEventArgs e)
		{
			e.Cell.Value = ((WinComboBox)e.Control).SelectedValue;
			e.Control.Tag = null;
		}

		/// <summary>
		/// Converts the selected value to the column's data type; the security action column, for
		/// example, receives a SecurityActions value.
		/// </summary>
		private static void comboEditor_GettingControlValue_(object sender, GettingEditorControlValueEventArgs e)
		{
			e.CellValue = Convert.ChangeType(((WinComboBox)e.Control).SelectedValue, e.ValueDataType);
		}

		/// <summary>
		/// Selects the cell's current value in the combo. Only the security action combo has the
		/// picture box, so the image is refreshed only there.
		/// </summary>
		private static void comboEditor_SettingControlValue_(object sender, CellEditorEventArgs e)
		{
			WinComboBox combo = (WinComboBox)e.Control;
			combo.SelectedValue = e.Cell.Value;

			if (combo.Controls.ContainsKey(COMBO_CONTROL_NAME))
			{
				PictureBox pic = (PictureBox)combo.Controls[COMBO_CONTROL_NAME];
				pic.Image = combo.SelectedItem[COMBO_IMAGE_COLUMN] as Image;
			}
		}

		#endregion

		#endregion

		#region To Be Moved		

		/// <summary>
		/// Linear search by reference on the row Tag; returns null when the rule is not shown.
		/// </summary>
		private DataRow FindRow_(DataSecurityRule rule)
		{
			foreach (DataRow row in grid_.DataRows)
			{
				if (row.Tag == rule)
				{
					return row;
				}
			}

			return null;
		}

		#endregion

		#region Setup Grid

		/// <summary>
		/// Builds the eight columns once, in the display order weight, channel, group name,
		/// security action, monitor action, monitor level, message, data label, under a header row
		/// that allows neither sorting nor reordering. Viewers and editors for the action and label
		/// columns are set per cell later, in PopulateGrid_.
		/// </summary>
		private void SetUpGrid_()
		{
			ColumnManagerRow columnManager = new ColumnManagerRow();
			columnManager.AllowColumnReorder = false;
			columnManager.AllowSort = false;

			// The weight column stays hidden until UseNameColumn is set, and it is 16 to 48 pixels
			// wide.
			weightColumn_ = new Column(FieldNames.WEIGHT, typeof(int));
			weightColumn_.ReadOnly = true;
			weightColumn_.Visible = false;
			weightColumn_.VisibleIndex = 0;
			weightColumn_.MinWidth = COMBO_IMAGE_SIZE;
			weightColumn_.Width = COMBO_IMAGE_SIZE;
			weightColumn_.MaxWidth = 3 * COMBO_IMAGE_SIZE;

			// Typed as object because GetRelatedObject_ returns either a string or a device
			// definition item.
			channelColumn_ = new Column(FieldNames.CHANNEL, typeof(object));
			channelCellViewer_ = new ChannelCellViewer();
            channelCellViewer_.ImageAlignment = ViewerImageAlignment.BottomLeft;
			channelCellViewer_.ImageArea = ImageArea.BehindText;
			channelColumn_.CellViewerManager = channelCellViewer_;
			channelColumn_.ReadOnly = true;
			channelColumn_.VisibleIndex = 1;

			groupNameColumn_ = new Column(FieldNames.GROUP_NAME, typeof(string));
			groupNameColumn_.MinWidth = MIN_COLUMN_WIDTH;
			groupNameColumn_.Trimming = StringTrimming.EllipsisCharacter;
			groupNameColumn_.ReadOnly = true;
			groupNameColumn_.Visible = false;
			groupNameColumn_.VisibleIndex = 2;
			
			securityActionColumn_ = new Column(FieldNames.SECURITY_ACTION, typeof(SecurityActions));			
			securityActionColumn_.VisibleIndex = 3;

			monitorActionColumn_ = new Column(FieldNames.MONITOR_ACTION, typeof(EventActions));
			monitorActionColumn_.VisibleIndex = 4;
			monitorActionColumn_.ReadOnly = false;

			monitorLevelColumn_ = new Column(FieldNames.MONITOR_LEVEL, typeof(MonitoringLevels));
			monitorLevelColumn_.VisibleIndex = 5;
			monitorLevelColumn_.ReadOnly = false;

			messageColumn_ = new Column(FieldNames.MESSAGE, typeof(string));
			messageColumn_.Trimming = StringTrimming.EllipsisWord;
			messageColumn_.ReadOnly = true;
			messageColumn_.VisibleIndex = 6;

			dataLabelColumn_ = new Column(FieldNames.DATA_LABEL, typeof(DataLabeling));
			dataLabelColumn_.ReadOnly = false;
			dataLabelColumn_.VisibleIndex = 7;

			grid_.Columns.Add(weightColumn_);
			grid_.Columns.Add(channelColumn_);
			grid_.Columns.Add(groupNameColumn_);			
			grid_.Columns.Add(securityActionColumn_);			
			grid_.Columns.Add(monitorActionColumn_);
			grid_.Columns.Add(monitorLevelColumn_);
			grid_.Columns.Add(messageColumn_);
			grid_.Columns.Add(dataLabelColumn_);

			grid_.FixedHeaderRows.Add(columnManager);
			
			ControlUtils.SetGridStyle(grid_);			
			grid_.SelectionMode = SelectionMode.One;
			grid_.AllowCellNavigation = true;
			grid_.SingleClickEdit = true;

			// Start widths for OnResize; the security action, monitor action and monitor level
			// widths are recomputed as rows and drop-downs are built.
			channelColumnWidth_ = MIN_COLUMN_WIDTH;
			securityActionColumnWidth_ = MIN_COLUMN_WIDTH;
			monitorActionColumnWidth_ = MIN_COLUMN_WIDTH;
			msgColumnWidth_ = MIN_COLUMN_WIDTH;
			monitorLevelColumnWidth_ = MIN_COLUMN_WIDTH;
			groupNameColumnWidth_ = MIN_COLUMN_WIDTH;
			// From here on, OnResize may apply the widths.
			createdColumns_ = true;
		}

		/// <summary>
		/// Adds one row per rule at the end of the grid. Each row gets per-cell viewers and combo
		/// editors built for the rule's channel, values from the rule, event handlers, read-only
		/// flags from the grid state, and the rule itself in Tag.
		/// </summary>
		private void PopulateGrid_(ICollection<DataSecurityRule> rules, ICollection<Channels> channelsWithDestGroups, ILicensingInfo licensingInfo)
		{
			#region Fill in the grid's columns

			// Weights are shown reversed against the final row count. Example: 2 existing rows
			// plus 3 new ones give a weightBase of 5, so a new rule with weight 5 shows 1 and one
			// with weight 1 shows 5.
			int weightBase = grid_.DataRows.Count + rules.Count;
			foreach (DataSecurityRule rule in rules)
			{
				Channels relatedChannel = RulesUtils.GetRelatedChannel(rule);
				
				DataRow row = grid_.DataRows.AddNew();

				// Set the cell viewer types.
				SetSecurityActionsCellViewer_(row.Cells[FieldNames.SECURITY_ACTION], relatedChannel, licensingInfo);
				SetMonitoringActionCellViewer_(row.Cells[FieldNames.MONITOR_ACTION], relatedChannel);
				SetMonitoringLevelCellViewer_(row.Cells[FieldNames.MONITOR_LEVEL], relatedChannel);
				SetDataLabelCellViewer_(row.Cells[FieldNames.DATA_LABEL], relatedChannel);
				
				// Fill in the row data.
				row.Cells[FieldNames.WEIGHT].Value = weightBase - rule.Weight + 1;
				// The channel cell gets a device definition item for device rules and the related
				// value text otherwise.
				row.Cells[FieldNames.CHANNEL].Value = GetRelatedObject_(rule);
				row.Cells[FieldNames.GROUP_NAME].Value = GetGroupName_(rule);
				row.Cells[FieldNames.SECURITY_ACTION].Value = rule.Action;
				// Tag records whether the rule's channel is among channelsWithDestGroups;
				// SetHasDestinationGroupsFlag can change it later.
				row.Cells[FieldNames.SECURITY_ACTION].Tag = channelsWithDestGroups.Contains(relatedChannel);
				row.Cells[FieldNames.MONITOR_ACTION].Value = rule.EventAction;
				row.Cells[FieldNames.MONITOR_LEVEL].Value = rule.MonitoringLevel;
				// A null data label is shown as Not_Defined. Block rules get a locked data label
				// cell, as SecurityActionsCombo_SelectedValueChanged_ also does.
				row.Cells[FieldNames.DATA_LABEL].Value = rule.DataLabel ?? DataLabeling.Not_Defined;
				if (rule.Action == SecurityActions.Block)
				{
					row.Cells[FieldNames.DATA_LABEL].ReadOnly = true;
				}

				// Add events.
				row.Cells[FieldNames.WEIGHT].DoubleClick += CellDoubleClicked_;
				row.Cells[FieldNames.CHANNEL].DoubleClick += CellDoubleClicked_;
				row.Cells[FieldNames.GROUP_NAME].DoubleClick += CellDoubleClicked_;
				row.Cells[FieldNames.SECURITY_ACTION].DoubleClick += CellDoubleClicked_;
				row.Cells[FieldNames.MONITOR_ACTION].DoubleClick += CellDoubleClicked_;
				row.Cells[FieldNames.MONITOR_LEVEL].DoubleClick += CellDoubleClicked_;
				row.Cells[FieldNames.DATA_LABEL].DoubleClick += CellDoubleClicked_;

				// The message cell looks like a link and opens the editor on a single click, while
				// every other cell raises RuleDoubleClicked on a double-click.
				row.Cells[FieldNames.MESSAGE].ForeColor = Color.Blue;
				row.Cells[FieldNames.MESSAGE].Font = underlineFont_;
				row.Cells[FieldNames.MESSAGE].Click += MessageCellClicked_;
				// Add mouse events for message tool tip handling.
				row.Cells[FieldNames.MESSAGE].MouseEnter += SecurityRulePropsGrid_MouseEnter_;
				row.Cells[FieldNames.MESSAGE].MouseLeave += SecurityRulePropsGrid_MouseLeave_;

				// set readonly according grid state
				row.Cells[FieldNames.SECURITY_ACTION].ReadOnly = ReadOnly;
				row.Cells[FieldNames.MONITOR_ACTION].ReadOnly = ReadOnly;
				row.Cells[FieldNames.MONITOR_LEVEL].ReadOnly = ReadOnly;
                
				// The data label cell is only ever locked here, never unlocked, so a Block rule or
				// a channel without labels keeps a read-only cell.
				if (ReadOnly)
				{
					row.Cells[FieldNames.DATA_LABEL].ReadOnly = true;
				}

				// Rules without an action get no message text.
				if (rule.Action != SecurityActions.DoNothing)
				{
					row.Cells[FieldNames.MESSAGE].Value = GetLocalizedMessage_(rule);
				}

				// Tag is set last; FindRow_, SelectedRule and the handlers all find the rule
				// through it.
				row.Tag = rule;
				row.EndEdit();
			}

			#endregion

			// Fit the security action column width to its content.
			securityActionColumnWidth_ = securityActionColumn_.GetFittedWidth();
			// The width fitted over all rows becomes both the minimum and the stored width, so
			// OnResize never narrows this column below its content.
			securityActionColumn_.MinWidth = securityActionColumnWidth_;
			securityActionColumn_.Width = securityActionColumnWidth_;
		}

		/// <summary>
		/// Update rule according to modified row values
		/// </summary>
		/// <param name="row"></param>
		/// <param name="rule"></param>
		private static void UpdateRuleFromRow_(CellRow row, DataSecurityRule rule)
		{
			// Copies the four editable cells onto the rule. The message is checked only when the
			// security action changed: the message layout's securityAction entry is parsed back to
			// an enum, and a message saved for a different action is dropped.
			SecurityActions newAction = (SecurityActions)row.Cells[FieldNames.SECURITY_ACTION].Value;
			
			if (newAction != rule.Action)
			{
				// Unset the message if the new action doesn't match the action that was saved to the rule together with the message.
				rule.Action = newAction;
				if (rule.Message != null)
				{
					MessageCenterLayout messageLayout = new MessageCenterLayout(rule.Message);
					// Enum.Parse throws if the entry is not the name of a SecurityActions member.
					SecurityActions savedAction = (SecurityActions)Enum.Parse(typeof(SecurityActions), messageLayout["securityAction"]);
					if (savedAction != newAction)
					{
						rule.Message = null;						
					}
				}
			}
			// The monitor values and the data label are copied as they are, without the defaults
			// that ApplyRule_ applies.
			rule.EventAction = (EventActions)row.Cells[FieldNames.MONITOR_ACTION].Value;
			rule.MonitoringLevel = (MonitoringLevels)row.Cells[FieldNames.MONITOR_LEVEL].Value;
			rule.DataLabel = (DataLabeling)row.Cells[FieldNames.DATA_LABEL].Value;
		}

		/// <summary>
		/// Update displayed values according to modified rule values
		/// </summary>
		/// <param name="row"></param>
		/// <param name="rule"></param>
		private void ApplyRule_(DataRow row, DataSecurityRule rule)
		{
			// DoNothing clears every dependent field of the rule, so the row shows no monitoring,
			// no label and no stored message.
			if (rule.Action == SecurityActions.DoNothing)
			{
				rule.EventAction = EventActions.ActionNotDefined;
				rule.MonitoringLevel = MonitoringLevels.NotDefined;
				rule.DataLabel = DataLabeling.Not_Defined;
				rule.Message = null;
			}				
			else if ((EventActions.ActionNotDefined == rule.EventAction)
				|| (MonitoringLevels.NotDefined == rule.MonitoringLevel))
			{
				// If either monitor field is undefined, both are reset: Log plus Incident under
				// $$$mobile, Log plus Text otherwise. Example: Allow with Alert and an undefined
				// level becomes Log and Text, so the Alert choice is replaced as well.
				rule.EventAction = EventActions.Log;
                if (feature_ == "$$$mobile")
                {
                    rule.MonitoringLevel = MonitoringLevels.Incident;
                }
                else
                {
                    rule.MonitoringLevel = MonitoringLevels.Text;
                }
			}

			// BeginEdit and the EndEdit in finally group the cell writes. Tag is reassigned
			// because ReplaceRule passes a different rule from the one the row held.
			row.BeginEdit();
			try
			{
				row.Cells[FieldNames.GROUP_NAME].Value = rule.Name;
				row.Cells[FieldNames.SECURITY_ACTION].Value = rule.Action;
				row.Cells[FieldNames.MONITOR_ACTION].Value = rule.EventAction;
				row.Cells[FieldNames.MONITOR_LEVEL].Value = rule.MonitoringLevel;
				row.Cells[FieldNames.DATA_LABEL].Value = rule.DataLabel ?? DataLabeling.Not_Defined;
				row.Cells[FieldNames.MESSAGE].Value = GetLocalizedMessage_(rule);
				row.Tag = rule;
			}
			finally
			{
				row.EndEdit();
			}
		}

		/// <summary>
		/// Text for the message cell: empty for Allow rules under $$$mobile, otherwise the cache's
		/// localized string for the rule.
		/// </summary>
		private string GetLocalizedMessage_(DataSecurityRule rule)
		{
			// Return empty for mobile and messages with allow action.
			if (feature_ == "$$$mobile" 
				&& rule.Action == SecurityActions.Allow)
			{
				return string.Empty;
			}
			return messageCache_.GetLocalizedString(rule, false);
		}
		/// <summary>
		/// For rules whose related definition type is Devices, asks the policy manager for the
		/// device item matching the value and returns the first result; other rules return the
		/// related value string.
		/// </summary>
		private object GetRelatedObject_(DataSecurityRule rule)
		{
			ReservedDefinitions defType;
			string value = RulesUtils.GetRelatedValue(rule, out defType);

			if (defType == ReservedDefinitions.Devices)
			{
				PolicyDefinition definition;
				return policyManager_.GetDefItems(ReservedDefinitions.Devices, new object[] { value }, null, false, out definition)[0];
			}

			return value;
		}

		/// <summary>
		/// Name of the blacklist predicate's value definition, shown in the group name column;
		/// empty when the rule has no such predicate.
		/// </summary>
		private static string GetGroupName_(DataSecurityRule rule)
		{
			ContextPredicate parameter = RulesUtils.GetBlacklistContextPredicate(rule);
			if (parameter != null)
			{
				return parameter.ParameterValuesDefinition.Name;
			}

			return string.Empty;
		}

		/// <summary>
		/// Uses the same reversed formula as PopulateGrid_, but against the current row count, so
		/// the two agree when weightBase equalled the row count.
		/// </summary>
		private void UpdateWeightColumnFromRule_(DataRow row, DataSecurityRule rule)
		{
			row.Cells[FieldNames.WEIGHT].Value = grid_.DataRows.Count - rule.Weight + 1;
		}

		/// <summary>
		/// Rewrites every message cell from its rule; each row's Tag must hold a rule, since it is
		/// cast directly.
		/// </summary>
		private void UpdateMessageCellValues_()
		{
			// Update the messages in case the GUI language changed or the user changed the message in the editor.
			foreach (DataRow row in grid_.DataRows)
			{
				DataSecurityRule rule = (DataSecurityRule)row.Tag;
				row.Cells[FieldNames.MESSAGE].Value = GetLocalizedMessage_(rule);
			}			
		}

		#endregion

		#region Drop-Down Lists Initialization
		/// <summary>
		/// Sets the security action cell viewer for a specific column.
		/// </summary>
		/// <param name="cell">
		/// Column to assign the viewer to.
		/// </param>
		/// <param name="channel">
		/// Channel to use when looking up the available actions for it.
		/// </param>
		private void SetSecurityActionsCellViewer_(Cell cell, Channels channel, ILicensingInfo licensingInfo)
		{
			// Each cell gets its own viewer and combo, because the action list depends on the
			// rule's channel and on the feature, both looked up through channelsConfig_.
			SecurityActionCellViewer viewer = new SecurityActionCellViewer();
			Dictionary<SecurityActions, string> mappings = new Dictionary<SecurityActions, string>();
			IDictionary<SecurityActions, string> availableActions = channelsConfig_.GetSecurityActions(feature_, channel);
			// removeEncryptAction is computed once per cell from the licence; the other actions
			// pass through with text localized from their configured resource keys.
			bool removeEncryptAction = !licensingInfo.IsFeatureEnabled(ApplicationFeatures.Encryptor.ToString());
			foreach (KeyValuePair<SecurityActions,string> item in availableActions)
			{
				// Skip Encrypt action if encryption license feature is not enabled.
				if ((item.Key == SecurityActions.Encrypt) && removeEncryptAction)
				{
					continue;
				}
				mappings.Add(item.Key, LocalizationUtils.GetString(resourceManager_, item.Value));
			}				
			viewer.ActionToTextMapping = mappings;
			viewer.ImageAlignment = ViewerImageAlignment.BottomLeft;
			viewer.ImageArea = ImageArea.BehindText;
			cell.CellViewerManager = viewer;

			WinComboBox combo = new WinComboBox();
			combo.AllowFreeText = false;
			combo.UIStyle = Xceed.UI.UIStyle.VS2005;
			// MyComboBoxEditor attaches SecurityActionsCombo_SelectedValueChanged_ to every combo
			// it creates, and the editor is displayed under the InactiveCurrentCell condition.
			cell.CellEditorManager = new MyComboBoxEditor(combo, SecurityActionsCombo_SelectedValueChanged_);
			cell.CellEditorDisplayConditions = CellEditorDisplayConditions.InactiveCurrentCell;

			InitializeSecurityActionsDropDown_(cell.CellEditorManager, mappings);
		}

		/// <summary>
		/// Configures the template combo: a hidden value column, an image column and a text column,
		/// a picture box docked left that shows the chosen action's image, one drop-down row per
		/// mapping in dictionary order, a fixed drop-down size, and the four shared editor
		/// handlers.
		/// </summary>
		private void InitializeSecurityActionsDropDown_(CellEditorManager comboEditor, IDictionary<SecurityActions, string> textMappings)
		{
			WinComboBox combo = (WinComboBox)comboEditor.TemplateControl;
			GridControl grid = combo.DropDownControl;
			grid.Font = LocalizationUtils.NormalFont;

			combo.Columns.Add(new ColumnInfo(COMBO_VALUE_COLUMN, typeof(SecurityActions)));
			combo.Columns.Add(new ColumnInfo(COMBO_IMAGE_COLUMN, typeof(Image)));
			combo.Columns.Add(new ColumnInfo(COMBO_TEXT_COLUMN, typeof(string)));

			combo.ValueMember = COMBO_VALUE_COLUMN;
			combo.Columns[COMBO_VALUE_COLUMN].Visible = false;
			combo.DisplayFormat = "%Text%";

			combo.Columns[COMBO_IMAGE_COLUMN].Width = COMBO_IMAGE_SIZE + 3;
			PictureBox pic = new PictureBox();
			pic.Name = COMBO_CONTROL_NAME;
			pic.Size = new Size(COMBO_IMAGE_SIZE, COMBO_IMAGE_SIZE);
			pic.SizeMode = PictureBoxSizeMode.Normal;
			combo.Controls.Add(pic);
			pic.Dock = DockStyle.Left;
			
			foreach (SecurityActions item in textMappings.Keys)
			{
				DataRow row = grid.DataRows.AddNew();
				row.Cells[COMBO_VALUE_COLUMN].Value = item;
				row.Cells[COMBO_IMAGE_COLUMN].Value = SecurityActionCellViewer.GetImageForSecurityAction(item, false);
				row.Cells[COMBO_TEXT_COLUMN].Value = textMappings[item];
				row.EndEdit();
			}

			// Passing true adds room for the image: 16 pixels more width and one more row of
			// height.
			AdjustDropDownSize_(grid, true);

			combo.DropDownResizable = false;

			comboEditor.ActivatingControl += comboEditor_ActivatingControl_;
			comboEditor.DeactivatingControl += comboEditor_DeactivatingControl_;
			comboEditor.SettingControlValue += comboEditor_SettingControlValue_;
			comboEditor.GettingControlValue += comboEditor_GettingControlValue_;
		}

		/// <summary>
		/// Sets the monitor action cell viewer for a specific column.
		/// </summary>
		/// <param name="cell">
		/// Column to assign the viewer to.
		/// </param>
		/// <param name="channel">
		/// Channel to use when looking up the available actions for it.
		/// </param>
		private void SetMonitoringActionCellViewer_(Cell cell, Channels channel)
		{
			// Monitor actions come from channelsConfig_ for this channel and feature, with
			// localized texts.
			MonitorActionCellViewer viewer = new MonitorActionCellViewer();
			Dictionary<EventActions, string> mappings = new Dictionary<EventActions, string>();
			IDictionary<EventActions, string> availableActions = channelsConfig_.GetEventActions(feature_, channel);
			foreach (KeyValuePair<EventActions, string> item in availableActions)
			{				
				mappings.Add(item.Key, LocalizationUtils.GetString(resourceManager_, item.Value));
			}
			viewer.ActionToTextMapping = mappings;
			cell.CellViewerManager = viewer;

			WinComboBox combo = new WinComboBox();
			combo.AllowFreeText = false;
			combo.UIStyle = Xceed.UI.UIStyle.VS2005;
			cell.CellEditorManager = new MyComboBoxEditor(combo, MonitorActionCombo_SelectedValueChanged_);
			cell.CellEditorDisplayConditions = CellEditorDisplayConditions.InactiveCurrentCell;

			InitializeMonitorActionDropDown_(cell.CellEditorManager, mappings);
		}

		/// <summary>
		/// Unlike the security action drop-down, the text column comes first and the value second;
		/// the loop writes cells by index 0 and 1, so both orders must match.
		/// </summary>
		private void InitializeMonitorActionDropDown_(CellEditorManager comboEditor, IDictionary<EventActions, string> mappings)
		{
			WinComboBox combo = (WinComboBox)comboEditor.TemplateControl;
			GridControl dropdown_grid = combo.DropDownControl;
			dropdown_grid.Font = LocalizationUtils.NormalFont;

			combo.Columns.Add(new ColumnInfo(COMBO_TEXT_COLUMN, typeof(string)));
			combo.Columns.Add(new ColumnInfo(COMBO_VALUE_COLUMN, typeof(EventActions)));

			combo.ValueMember = COMBO_VALUE_COLUMN;
			combo.Columns[COMBO_VALUE_COLUMN].Visible = false;
			combo.DisplayFormat = "%Text%";

			foreach (EventActions item in mappings.Keys)
			{
				DataRow row = dropdown_grid.DataRows.AddNew();
				row.Cells[0].Value = mappings[item];
				row.Cells[1].Value = item;
				row.EndEdit();
			}

			AdjustDropDownSize_(dropdown_grid, false);			

			combo.DropDownResizable = false;

			// Resize monitor action combo box according to max item size			
			monitorActionColumnWidth_ = Math.Max(MIN_COLUMN_WIDTH, dropdown_grid.Width + combo.DropDownButton.Width) - 10;
			// The stored width is set again for each row's drop-down, so the last row built
			// decides it. Example: a drop-down of 100 plus a button of 17 gives Max(90, 117) - 10
			// = 107, while a narrow list of 60 gives Max(90, 77) - 10 = 80.
			monitorActionColumn_.MinWidth = monitorActionColumnWidth_;

			comboEditor.ActivatingControl += comboEditor_ActivatingControl_;
			comboEditor.DeactivatingControl += comboEditor_DeactivatingControl_;
			comboEditor.SettingControlValue += comboEditor_SettingControlValue_;
			comboEditor.GettingControlValue += comboEditor_GettingControlValue_;
		}

		/// <summary>
		/// Sets the monitor level cell viewer for a specific column.
		/// </summary>
		/// <param name="cell">
		/// Column to assign the viewer to.
		/// </param>
		/// <param name="channel">
		/// Channel to use when looking up the available actions for it.
		/// </param>
		private void SetMonitoringLevelCellViewer_(Cell cell, Channels channel)
		{
			// Monitor levels come from channelsConfig_ for this channel and feature, with
			// localized texts.
			MonitorLevelCellViewer viewer = new MonitorLevelCellViewer();
			Dictionary<MonitoringLevels, string> mappings = new Dictionary<MonitoringLevels, string>();
			IDictionary<MonitoringLevels, string> availableLevels = channelsConfig_.GetMonitoringLevels(feature_, channel);
			foreach (KeyValuePair<MonitoringLevels, string> item in availableLevels)
			{				
				mappings.Add(item.Key, LocalizationUtils.GetString(resourceManager_, item.Value));
			}
			viewer.LevelToTextMapping = mappings;
			cell.CellViewerManager = viewer;
			
			WinComboBox combo = new WinComboBox();
			combo.AllowFreeText = false;
			combo.UIStyle = Xceed.UI.UIStyle.VS2005;
			cell.CellEditorManager = new MyComboBoxEditor(combo, MonitorLevelCombo_SelectedValueChanged_);
			cell.CellEditorDisplayConditions = CellEditorDisplayConditions.InactiveCurrentCell;

			InitializeMonitorLevelDropDown_(cell.CellEditorManager, mappings);
		}

		/// <summary>
		/// Builds the monitor level drop-down like the monitor action one, but the stored width
		/// changes only when the new combo is wider than it, and a resize follows.
		/// </summary>
		private void InitializeMonitorLevelDropDown_(CellEditorManager comboEditor, IDictionary<MonitoringLevels, string> mappings)
		{
			WinComboBox combo = (WinComboBox)comboEditor.TemplateControl;
			GridControl dropdown_grid = combo.DropDownControl;
			dropdown_grid.Font = LocalizationUtils.NormalFont;

			combo.Columns.Add(new ColumnInfo(COMBO_TEXT_COLUMN, typeof(string)));
			combo.Columns.Add(new ColumnInfo(COMBO_VALUE_COLUMN, typeof(MonitoringLevels)));

			combo.ValueMember = COMBO_VALUE_COLUMN;
			combo.Columns[COMBO_VALUE_COLUMN].Visible = false;
			combo.DisplayFormat = "%Text%";
			
			foreach (MonitoringLevels item in mappings.Keys)
			{
				DataRow row = dropdown_grid.DataRows.AddNew();
				row.Cells[0].Value = mappings[item];
				row.Cells[1].Value = item;
				row.EndEdit();
			}

			AdjustDropDownSize_(dropdown_grid, false);
			
			combo.DropDownResizable = false;

			// Resize monitor level combo box according to max item size
			int combo_width = Math.Max(MIN_COLUMN_WIDTH, dropdown_grid.Width + combo.DropDownButton.Width);
			// Example: stored 90, drop-down 100, button 17 gives a combo_width of 117, above 90,
			// so the width becomes 107 and OnResize applies it. A later row at 110 is still above
			// 107 and sets 100.
			if (combo_width > monitorLevelColumnWidth_)
			{
				monitorLevelColumnWidth_ = combo_width - 10;
				monitorLevelColumn_.MinWidth = monitorLevelColumnWidth_;
				OnResize(EventArgs.Empty);
			}
				
			comboEditor.ActivatingControl += comboEditor_ActivatingControl_;
			comboEditor.DeactivatingControl += comboEditor_DeactivatingControl_;
			comboEditor.SettingControlValue += comboEditor_SettingControlValue_;
			comboEditor.GettingControlValue += comboEditor_GettingControlValue_;
		}

		/// <summary>
		/// Sets the data label cell viewer for a specific column.
		/// </summary>
		/// <param name="cell">
		/// Column to assign the viewer to.
		/// </param>
		/// <param name="channel">
		/// Channel to use when looking up the available data labels for it.
		/// </param>
		private void SetDataLabelCellViewer_(Cell cell, Channels channel)
		{
			// isEmpty is true when the channel offers at least one data label. It is stored in
			// cell.Tag for SecurityActionsCombo_SelectedValueChanged_, and the cell is read-only
			// when the channel offers none.
			IDictionary<DataLabeling, string> availableLabels = channelsConfig_.GetDataLabel(feature_, channel);
			bool isEmpty = availableLabels.Count > 0;
			cell.Tag = isEmpty;
			cell.ReadOnly = !isEmpty;

			DataLabelCellViewer viewer = new DataLabelCellViewer(isEmpty);

			Dictionary<DataLabeling, string> mappings = new Dictionary<DataLabeling, string>();
			foreach (KeyValuePair<DataLabeling, string> item in availableLabels)
			{
				mappings.Add(item.Key, LocalizationUtils.GetString(resourceManager_, item.Value));
			}
			viewer.DataLabelToTextMapping = mappings;
			cell.CellViewerManager = viewer;

			WinComboBox combo = new WinComboBox();
			combo.AllowFreeText = false;
			combo.UIStyle = Xceed.UI.UIStyle.VS2005;
			// A plain ComboBoxEditor: data label changes have no SelectedValueChanged handler, so
			// nothing else in the row reacts until the cell is committed.
			cell.CellEditorManager = new ComboBoxEditor(combo);
			cell.CellEditorDisplayConditions = CellEditorDisplayConditions.InactiveCurrentCell;

			InitializeDataLabelDropDown_(cell.CellEditorManager, mappings);
		}

		/// <summary>
		/// Same layout as the monitor level drop-down: a text column, then a hidden value column,
		/// filled by index.
		/// </summary>
		private static void InitializeDataLabelDropDown_(CellEditorManager comboEditor, IDictionary<DataLabeling, string> mappings)
		{
			WinComboBox combo = (WinComboBox)comboEditor.TemplateControl;
			GridControl dropdown_grid = combo.DropDownControl;
			dropdown_grid.Font = LocalizationUtils.NormalFont;

			combo.Columns.Add(new ColumnInfo(COMBO_TEXT_COLUMN, typeof(string)));
			combo.Columns.Add(new ColumnInfo(COMBO_VALUE_COLUMN, typeof(DataLabeling)));

			combo.ValueMember = COMBO_VALUE_COLUMN;
			combo.Columns[COMBO_VALUE_COLUMN].Visible = false;
			combo.DisplayFormat = "%Text%";
			
			foreach (DataLabeling item in mappings.Keys)
			{
				DataRow row = dropdown_grid.DataRows.AddNew();
				row.Cells[0].Value = mappings[item];
				row.Cells[1].Value = item;
				row.EndEdit();
			}

			AdjustDropDownSize_(dropdown_grid, false);
			
			combo.DropDownResizable = false;
			
			comboEditor.ActivatingControl += comboEditor_ActivatingControl_;
			comboEditor.DeactivatingControl += comboEditor_DeactivatingControl_;
			comboEditor.SettingControlValue += comboEditor_SettingControlValue_;
			comboEditor.GettingControlValue += comboEditor_GettingControlValue_;
		}
		
		/// <summary>
		/// Sizes a drop-down grid to its widest and tallest text cells. Example with an image:
		/// three rows, widest text 80, tallest 18 give a width of 80 + 2 + 16 = 98 and a height of
		/// (3 + 1) * 18 + 2 = 74; without an image, 82 and 56.
		/// </summary>
		private static void AdjustDropDownSize_(GridControl dropDown, bool hasImage)
		{
			// Find the widest row (cell) of the drop-down and set the drop-down's width to this size (+ margins and image).
			int maxWidth = 0;
			int maxHeight = 0;
			foreach (DataRow row in dropDown.DataRows)
			{
				Cell cell = row.Cells[COMBO_TEXT_COLUMN];
				if (maxWidth < cell.GetFittedWidth())
				{
					maxWidth = cell.GetFittedWidth();
				}
				if (maxHeight < cell.GetFittedHeight(AutoHeightMode.Word))
				{					
					maxHeight = cell.GetFittedHeight(AutoHeightMode.Word);				
				}
			}
			dropDown.Width = maxWidth + 2 + (hasImage ? COMBO_IMAGE_SIZE : 0);
			dropDown.Height = (dropDown.DataRows.Count + (hasImage ? 1 : 0)) * maxHeight  + 2;
		}

		#endregion

		#region Additional classes
		/// <summary>
		/// Used for replacing the default drop-down control (Xceed.Editors.WinComboBox) with our
		/// own.  Mainly used for attaching a handler to SelectedValueChanged.
		/// </summary>
		private class MyComboBoxEditor : Xceed.Grid.Editors.ComboBoxEditor
		{
			/// <summary>
			/// Handler attached to each combo this editor creates.
			/// </summary>
			private readonly EventHandler selectedValueChangedHandler_;

			public MyComboBoxEditor(Xceed.Editors.WinComboBox templateControl, EventHandler selectedValueChangedHandler)
				: base(templateControl)
			{
				selectedValueChangedHandler_ = selectedValueChangedHandler;
			}

			/// <summary>
			/// NewObject makes the editor call CreateControl for a new combo instead of reusing the
			/// template, which is where the handler gets attached.
			/// </summary>
			protected override Xceed.Grid.CreateControlMode CreateControlMode
			{
				get { return Xceed.Grid.CreateControlMode.NewObject; }
			}

			/// <summary>
			/// Creates the combo through the base editor and hooks the stored handler onto its
			/// SelectedValueChanged.
			/// </summary>
			protected override System.Windows.Forms.Control CreateControl()
			{
				Xceed.Editors.WinComboBox newCombo = (Xceed.Editors.WinComboBox)base.CreateControl();
				newCombo.SelectedValueChanged += selectedValueChangedHandler_;
				return newCombo;
			}
		}
		#endregion

		/// <summary>
		/// Also wired to the control itself in InitializeComponent; then sender is not a DataCell,
		/// so only the cursor is reset.
		/// </summary>
		private void SecurityRulePropsGrid_MouseLeave_(object sender, EventArgs e)
		{						
			// Restore normal cursor.
			Cursor = Cursors.Arrow;
			// Clear tool tip.
			DataCell cell = sender as DataCell;
			if (cell != null && cell.Value != null)
			{
				toolTip_.SetToolTip(grid_, String.Empty);
			}
		}

		/// <summary>
		/// For message cells with text, shows the hand cursor and puts the full message into a
		/// tooltip on the grid, since the column trims long text with an ellipsis. When the control
		/// itself raises MouseEnter, sender is not a DataCell and nothing happens.
		/// </summary>
		private void SecurityRulePropsGrid_MouseEnter_(object sender, EventArgs e)
		{
			DataCell cell = sender as DataCell;
			// Skip null cells or cells with empty text.
			if (cell == null || cell.Value == null || cell.Value.Equals(string.Empty))
			{
				return;
			}
			// Set hand cursor.
			Cursor = Cursors.Hand;
			// Update tool tip.
			toolTip_.SetToolTip(grid_, cell.Value.ToString());							
		}

		/// <summary>
		/// The tooltip and the underline font are disposed whenever Dispose runs, whatever the
		/// value of disposing; components only when disposing is true.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (toolTip_ != null)
			{
				toolTip_.Dispose();
			}
			if (underlineFont_ != null)
			{
				underlineFont_.Dispose();
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer code: creates the docked grid and hooks the selection handler and the control's
		/// own mouse handlers.
		/// </summary>
		private void InitializeComponent()
		{
            this.grid_ = new Xceed.Grid.GridControl();
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).BeginInit();
            this.SuspendLayout();
            // 
            // grid_
            // 
            this.grid_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid_.Location = new System.Drawing.Point(0, 0);
            this.grid_.Name = "grid_";
            this.grid_.Size = new System.Drawing.Size(423, 366);
            this.grid_.TabIndex = 11;
            this.grid_.SelectedRowsChanged += new System.EventHandler(this.SelectedRowsChanged_);
            // 
            // SecurityRulePropsGrid
            // 
            this.Controls.Add(this.grid_);
            this.Name = "SecurityRulePropsGrid";
            this.Size = new System.Drawing.Size(423, 366);
            this.MouseEnter += new System.EventHandler(this.SecurityRulePropsGrid_MouseEnter_);
            this.MouseLeave += new System.EventHandler(this.SecurityRulePropsGrid_MouseLeave_);
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).EndInit();
            this.ResumeLayout(false);

		}

		#region Event argument classes

		/// <summary>
		/// Carries the rule, already updated from its row, to RuleDoubleClicked subscribers.
		/// </summary>
		public class DataSecurityRuleEventArgs : EventArgs
		{
			public readonly DataSecurityRule Rule;

			public DataSecurityRuleEventArgs(DataSecurityRule rule)
			{
				Rule = rule;
			}
		}

		#endregion
	}
}
