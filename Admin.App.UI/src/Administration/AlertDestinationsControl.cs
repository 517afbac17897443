/*
 * Shows an event-action manager's alert destinations in a four-column grid and lets the user tick
 * each one as enabled for a single category: client (for a policy id), server or global policy.
 * The host sets PolicyId and AlertDestinationCategory, then calls Initialize, which builds the
 * columns and adds one row per event action, storing the EventAction in the row's Tag. Ticking or
 * clearing a checkbox writes the change straight to the manager through the cell's ValueChanged
 * handler. AddNew, Edit and Delete open dialogs and raise OnAlertDestinationsChanged. Selection
 * changes raise OnSelectionChanged with flags saying whether editing or deleting applies.
 * RefreshAlertDestinations later merges a reloaded manager into the existing rows by Id.
 */
using System;
using System.Collections;
using System.Resources;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.Utils.Resources;
using Caltavex.Common.Events;
using Xceed.Grid;
using Xceed.Editors;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Basic;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
	public class AlertDestinationsControl : UserControl
	{
        /// <summary>
        /// Raised with canEdit and canDelete flags. Initialize raises it with (false, false) when
        /// no row is selected, and SelectedRowsChanged raises it on every selection change.
        /// </summary>
        public event SelectionChangedEventHandler OnSelectionChanged;
        /// <summary>
        /// Raised with null EventArgs after AddNew or Edit ends with OK, and once for each row
        /// Delete removes. Checkbox toggles change the manager without raising it.
        /// </summary>
        public event AlertDestinationsChangedEventHandler OnAlertDestinationsChanged;

        /// <summary>
        /// The static constructor runs before the first instance exists, so the grid library's
        /// license keys are set before InitializeComponent creates any grid.
        /// </summary>
        static AlertDestinationsControl()
        {
            ControlUtils.SetXceedLicenseKeys();
        }

		public AlertDestinationsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Only styling is applied here. The columns are not created until Initialize.
            ControlUtils.SetGridStyle(this.gridDestinations);
		}

        /// <summary>
        /// Passed only to the Client-category add, remove and membership calls. Set it before
        /// Initialize, because each row's checkbox state is computed when the row is added.
        /// </summary>
        public object PolicyId
        {
            get
            {
                return this.policyId_;
            }
            set
            {
                this.policyId_ = value;
            }
        }

        /// <summary>
        /// Chooses which manager methods every row's checkbox reads and writes. A value that
        /// matches no enum member hits no switch case, so rows show unchecked and toggles change
        /// nothing.
        /// </summary>
        public AlertDestinationCategories AlertDestinationCategory
        {
            get
            {
                return this.alertDestinationCategory_;
            }
            set
            {
                this.alertDestinationCategory_ = value;
            }
        }

        /// <summary>
        /// Null until Initialize. RefreshAlertDestinations replaces it.
        /// </summary>
        public EventActionManager EventActionManager
        {
            get
            {
                return eventActionManager_;
            }
        }   

        /// <summary>
        /// Rebuilds the grid from scratch, so a second call does not duplicate columns or rows. A
        /// null settingsMgr throws ArgumentException. eventActionManager is not checked and is
        /// enumerated below.
        /// </summary>
        public void Initialize(ISettingsManager settingsMgr, EventActionManager eventActionManager)
        {
            if (settingsMgr == null)
            {
                throw new ArgumentException("SettingsManager");
            }

            this.settingsManager_ = settingsMgr;
            this.resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");


            this.gridDestinations.AllowCellNavigation = true;
            this.gridDestinations.Columns.Clear();
            this.gridDestinations.DataRows.Clear();

            // The cell indexes used elsewhere follow the add order below: 0 enabled, 1 name, 2
            // type, 3 details.
            columnEnabled_ = new Column(LocalizationUtils.GetString(resourceManager_,
                Strings.AlertDestinationsControl_gridDestinations_Enabled), typeof(Boolean));
            // ShowEnableDestinationColumn may have been set before this column existed, so its
            // stored flag is applied now.
            columnEnabled_.Visible = this.showEnableDestinationColumn_;
            columnEnabled_.Title = "";

            this.columnName_ = new Column(LocalizationUtils.GetString(this.resourceManager_,
                Strings.AlertDestinationsControl_gridDestinations_Name),typeof (string));
            // Name, type and details are read-only, which leaves the checkbox as the only editable
            // cell.
            this.columnName_.ReadOnly = true;

            this.columnType_ = new Column(LocalizationUtils.GetString(this.resourceManager_,
                Strings.AlertDestinationsControl_gridDestinations_Type), typeof(string));
            this.columnType_.ReadOnly = true;

            this.columnDetails_ = new Column(LocalizationUtils.GetString(this.resourceManager_,
                Strings.AlertDestinationsControl_gridDestinations_Details), typeof(string));
            this.columnDetails_.ReadOnly = true;

            this.gridDestinations.Columns.Add(columnEnabled_);
            this.gridDestinations.Columns.Add(columnName_);
            this.gridDestinations.Columns.Add(columnType_);
            this.gridDestinations.Columns.Add(columnDetails_);

            // Needs all four column fields assigned, which is why it runs only after the columns
            // are built.
            ResizeColumns();

            WinCheckBox checkbox = new WinCheckBox();
            checkbox.Size = new Size(13, 13);
            checkbox.UIStyle = Xceed.UI.UIStyle.Office2003;
            checkbox.CheckAlign = ContentAlignment.MiddleCenter;
            // Each toggle is pushed straight into the current cell's value. That fires the row's
            // ValueChanged handler, which updates the manager.
            checkbox.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            
            this.columnEnabled_.CellEditorManager = new Xceed.Grid.Editors.CellEditorManager(checkbox, "Checked", true, true);

            this.eventActionManager_ = eventActionManager;
            // Rows appear in the manager's enumeration order.
            foreach (EventAction eventAction in this.eventActionManager_.EventActions)
            {
                this.AddEventActionToGrid(eventAction);
            }

            // Seeds the manual highlight tracking that gridDestinations_CurrentCellChanged keeps
            // up. An already selected row gets its current cell painted in selection colors.
            this.lastSelectedCell_ = gridDestinations.CurrentCell;
            if (gridDestinations.SelectedRows.Count == 0)
            {
                this.FireOnSelectionChanged(false,false);
            }
            else if (this.lastSelectedCell_ != null)
            {
                this.lastSelectedCell_.BackColor = this.gridDestinations.SelectionBackColor;
                this.lastSelectedCell_.ForeColor = this.gridDestinations.SelectionForeColor;
            }
        }

        /// <summary>
        /// Merges a freshly loaded manager into the grid by Id. Ids new to the grid get a row, Ids
        /// already shown keep their row and current checkbox state, and rows whose Id is absent
        /// from the new manager are removed. The held manager is replaced before rows are added.
        /// </summary>
        public void RefreshAlertDestinations(EventActionManager newEventActionManager)
        {
            List<int> eventActionToPreserveIds = new List<int>();
            
            // build a map of the existing event actions in the grid id->row
            Dictionary<int, DataRow> currentEventActionsInGridMap = new Dictionary<int, DataRow>();
            foreach (DataRow row in this.gridDestinations.DataRows)
            {
                // Every row's Tag is set by AddEventActionToGrid. If two rows share an Id, the
                // later row overwrites the earlier one in the map.
                EventAction eventAction = row.Tag as EventAction;
                currentEventActionsInGridMap[eventAction.Id] = row;
            }

            // AddEventActionToGrid reads eventActionManager_, so this assignment lets new rows
            // compute their checkbox state against the reloaded manager.
            this.eventActionManager_ = newEventActionManager;
            // add new event actions to the grid and document the existing event actions to preserve
            foreach (EventAction newEventAction in newEventActionManager.EventActions)
            {
                if (!currentEventActionsInGridMap.ContainsKey(newEventAction.Id))
                {
                    this.AddEventActionToGrid(newEventAction);
                }
                else
                {
                    eventActionToPreserveIds.Add(newEventAction.Id);
                    // Retagging means later edits and toggles act on the reloaded object rather
                    // than the stale one.
                    currentEventActionsInGridMap[newEventAction.Id].Tag = newEventAction;

                    // The grid's checkbox wins over the reloaded manager. For example, a row
                    // ticked under Server whose action the new manager lacks as a server action
                    // gets AddServerEventAction, so the user's unsaved tick survives the reload.
                    bool eventActionIsEnabled = (bool)currentEventActionsInGridMap[newEventAction.Id].Cells[0].Value;
                    if (eventActionIsEnabled)
                    {
                        // The static helper is given the new manager explicitly.
                        AddEventAction_(newEventActionManager, newEventAction, this.policyId_, this.alertDestinationCategory_);
                    }
                    else
                    {
                        RemoveEventAction_(newEventActionManager, newEventAction, this.policyId_, this.alertDestinationCategory_);
                    }
                }
            }

            // remove grid event actions that no longer exist in the server
            foreach (int eventActionId in currentEventActionsInGridMap.Keys)
            {
                if (!eventActionToPreserveIds.Contains(eventActionId))
                {
                    this.gridDestinations.DataRows.Remove(currentEventActionsInGridMap[eventActionId]);
                }
            }
        }

		public void AddNew()
		{
			// The placeholder Email action is created in the manager first, so the dialog edits a
			// live object. Cancel removes it again, leaving the manager as it was.
			EventAction eventAction = eventActionManager_.AddEventAction("", "Email", "");
			eventAction.SetProperty("to", "");
			eventAction.SetProperty("from", "");

			AlertDestinationPropertiesDialog eventActionDialog = new AlertDestinationPropertiesDialog(settingsManager_, eventAction);
			eventActionDialog.BackColor = this.BackColor;
			eventActionDialog.Font = LocalizationUtils.NormalFont;
			// Only this dialog receives the permissions handler. Edit does not pass it.
			eventActionDialog.CheckPermissions = checkPermissionsHandler_;

            if (eventActionDialog.ShowDialog(this) == DialogResult.OK)
            {
                // The new row's checkbox shows whatever category membership the manager reports.
                // Nothing adds the action to the current category here.
                AddEventActionToGrid(eventAction);
                FireOnAlertDestinationsChanged();
            }
            else
            {
                eventActionManager_.RemoveEventAction(eventAction);
            }
		}

		public void Edit()
		{
			// Acts on the first selected row. The dialog edits the EventAction in place, so OK
			// only needs to redraw the row's cells.
			DataRow row = GetSelectedRow();
			EventAction eventAction = (EventAction)row.Tag;

			AlertDestinationPropertiesDialog eventActionDialog = new AlertDestinationPropertiesDialog(settingsManager_, eventAction);

			eventActionDialog.BackColor = this.BackColor;
			eventActionDialog.Font = LocalizationUtils.NormalFont;

			if (eventActionDialog.ShowDialog(this) == DialogResult.OK)
			{
				UpdateEventActionInGrid(row, eventAction);
				FireOnAlertDestinationsChanged();
			}
		}

		public void Delete()
		{
			// Selected rows are copied into an array first, so removing rows does not disturb the
			// collection being looped over.
			object[] selectedRows = GetSelectedRows_();
			EventAction currentEventAction = null;

			if (ShowRemoveConfirmationMessage_(selectedRows) == DialogResult.Yes)
			{
				foreach (DataRow row in selectedRows)
				{					
					currentEventAction = row.Tag as EventAction;
					// Rows whose Tag is not an EventAction are left in the grid.
					if (currentEventAction != null)
					{
						this.eventActionManager_.RemoveEventAction(currentEventAction);
						row.Remove();
						FireOnAlertDestinationsChanged();
					}					
				}

				// Set the current selection to the first event action, if exists
                if (this.gridDestinations.DataRows.Count > 0)
                {
                    // After deleting, the first remaining row becomes selected. Nothing is
                    // selected when the grid is empty.
                    this.gridDestinations.SelectedRows.Add(this.gridDestinations.DataRows[0]);
                }
			}			
		}

        /// <summary>
        /// Can be set before Initialize. The flag is stored, and ResizeColumns returns at once
        /// while the grid has no columns.
        /// </summary>
        public bool ShowEnableDestinationColumn
        {
            get
            {
                return showEnableDestinationColumn_;
            }
            set
            {
                showEnableDestinationColumn_ = value;
                if (columnEnabled_ != null)
                {
                    columnEnabled_.Visible = value;
                }
                ResizeColumns();
            }
        }

        /// <summary>
        /// Keeps the grid's current client height and then spreads the new width across the
        /// columns.
        /// </summary>
        public void SetWidth(int width)
        {
            this.gridDestinations.Size = new System.Drawing.Size(width, this.gridDestinations.ClientRectangle.Height);
            ResizeColumns();
        }

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.gridDestinations = new Xceed.Grid.GridControl();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            ((System.ComponentModel.ISupportInitialize)(this.gridDestinations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.SuspendLayout();
            // 
            // gridDestinations
            // 
            this.gridDestinations.AllowCellNavigation = true;
            this.gridDestinations.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridDestinations.FixedHeaderRows.Add(this.columnManagerRow1);
            this.gridDestinations.Location = new System.Drawing.Point(0, 0);
            this.gridDestinations.Name = "gridDestinations";
            this.gridDestinations.ReadOnly = false;
            this.gridDestinations.RowSelectorPane.Visible = false;
            this.gridDestinations.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.gridDestinations.ShowFocusRectangle = false;
            this.gridDestinations.ShowTreeLines = false;
            this.gridDestinations.SingleClickEdit = true;
            this.gridDestinations.Size = new System.Drawing.Size(592, 208);
            this.gridDestinations.TabIndex = 0;
            this.gridDestinations.CurrentCellChanged += new System.EventHandler(this.gridDestinations_CurrentCellChanged);
            this.gridDestinations.Resize += new System.EventHandler(this.gridDestinations_Resize);
            this.gridDestinations.SelectedRowsChanged += new System.EventHandler(this.gridDestinations_SelectedRowsChanged);
            // 
            // AlertDestinationsControl
            // 
            this.Controls.Add(this.gridDestinations);
            this.Name = "AlertDestinationsControl";
            this.Size = new System.Drawing.Size(592, 208);
            this.Font = LocalizationUtils.NormalFont;
            ((System.ComponentModel.ISupportInitialize)(this.gridDestinations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void FireOnSelectionChanged(bool canEdit, bool canDelete)
        {
            if (this.OnSelectionChanged != null)
            {
                this.OnSelectionChanged(this, new AlertDestinationsControlEventArgs(canEdit, canDelete));
            }
        }

        /// <summary>
        /// Write-only. It is handed only to the dialog that AddNew opens.
        /// </summary>
        public MailPropertiesControl.CheckPermissionsHandler CheckPermissions
        {
            set
            {
                this.checkPermissionsHandler_ = value;
            }
        }

	    /// <summary>
	    /// Same dispatch as the checkbox handler, but the manager is a parameter, so
	    /// RefreshAlertDestinations can target the reloaded manager. An unmatched category does
	    /// nothing.
	    /// </summary>
	    private static void AddEventAction_(EventActionManager eventActionManager, EventAction eventAction,
	        object policyId, AlertDestinationCategories alertDestinationCategory)
        {
            switch (alertDestinationCategory)
            {
                case AlertDestinationCategories.Client:
                    eventActionManager.AddClientEventAction(eventAction, policyId);
                    break;
                case AlertDestinationCategories.Server:
                    eventActionManager.AddServerEventAction(eventAction);
                    break;
                case AlertDestinationCategories.GlobalPolicy:
                    eventActionManager.AddGlobalPolicyEventAction(eventAction);
                    break;
            }
	    }

        /// <summary>
        /// Mirror of AddEventAction_ for an unticked row. It also does nothing for an unmatched
        /// category.
        /// </summary>
        private static void RemoveEventAction_(EventActionManager eventActionManager, EventAction eventAction,
            object policyId, AlertDestinationCategories alertDestinationCategory)
        {
            switch (alertDestinationCategory)
            {
                case AlertDestinationCategories.Client:
                    eventActionManager.RemoveClientEventAction(eventAction, policyId);
                    break;
                case AlertDestinationCategories.Server:
                    eventActionManager.RemoveServerEventAction(eventAction);
                    break;
                case AlertDestinationCategories.GlobalPolicy:
                    eventActionManager.RemoveGlobalPolicyEventAction(eventAction);
                    break;
            }
        }

	    private void FireOnAlertDestinationsChanged()
        {
            if (this.OnAlertDestinationsChanged != null)
            {
                // Receivers get null rather than an EventArgs instance.
                this.OnAlertDestinationsChanged(this, null);
            }
        }

		private void gridDestinations_SelectedRowsChanged(object sender, System.EventArgs e)
		{
			// Example: two selected rows give canEdit false and canDelete true. No selection gives
			// both false.
			bool canEdit = gridDestinations.SelectedRows.Count == 1;
			bool canDelete = gridDestinations.SelectedRows.Count > 0;

			this.FireOnSelectionChanged(canEdit, canDelete);
		}

        /// <summary>
        /// Cell highlighting is painted by hand. The previous cell is restored to the grid's normal
        /// colors and the new current cell gets the selection colors.
        /// </summary>
        private void gridDestinations_CurrentCellChanged(object sender, System.EventArgs e)
        {
			// Remove the selection style from the previous cell
            if (gridDestinations.SelectedRows.Count == 0)
            {
                // With no selection, the last cell is forgotten without its colors being restored.
                lastSelectedCell_ = null;
                return;
            }
            else if (lastSelectedCell_ != null)
            {
                lastSelectedCell_.BackColor = this.gridDestinations.BackColor;
                lastSelectedCell_.ForeColor = this.gridDestinations.ForeColor;
            }

            // Highlight the new current cell
			this.lastSelectedCell_ = gridDestinations.CurrentCell;
            if (this.lastSelectedCell_ != null)
            {
                this.lastSelectedCell_.BackColor = this.gridDestinations.SelectionBackColor;
                this.lastSelectedCell_.ForeColor = this.gridDestinations.SelectionForeColor;
            }
        }

		/// <summary>
		/// Adds a row whose checkbox shows whether the action already belongs to the current
		/// category. Example: under Client with policy P, the checkbox is ticked exactly when
		/// IsClientEventAction(action, P) is true.
		/// </summary>
		private void AddEventActionToGrid(EventAction eventAction)
		{
			DataRow row = this.gridDestinations.DataRows.AddNew();

            bool isDestinationFromType = false;

            switch (this.alertDestinationCategory_)
            {
                case AlertDestinationCategories.Client:
                    isDestinationFromType = this.eventActionManager_.IsClientEventAction(eventAction, this.policyId_);
                    break;
                case AlertDestinationsControl.AlertDestinationCategories.Server:
                    isDestinationFromType = this.eventActionManager_.IsServerEventAction(eventAction);
                    break;
                case AlertDestinationCategories.GlobalPolicy:
                    isDestinationFromType = this.eventActionManager_.IsGlobalPolicyEventAction(eventAction);
                    break;
            }

			row.BeginEdit();

			row.Cells[0].Value = isDestinationFromType;
			row.Cells[1].Value = eventAction.Name;
			row.Cells[2].Value = AlertDestinationUtils.GetLocalizedEventActionType(this.resourceManager_, eventAction.Type);            
			row.Cells[3].Value = eventAction.Details;

            // Double-clicking name, type or details opens Edit. The checkbox cell is excluded, so
            // clicking it only toggles.
            row.Cells[1].DoubleClick += new EventHandler(AlertDestinationsControl_DoubleClick);
            row.Cells[2].DoubleClick += new EventHandler(AlertDestinationsControl_DoubleClick);
            row.Cells[3].DoubleClick += new EventHandler(AlertDestinationsControl_DoubleClick);

			row.Tag = eventAction;

            // Subscribed after the initial value is assigned above, so filling the row does not
            // write back to the manager.
            row.Cells[0].ValueChanged += new EventHandler(AlertDestinationsControl_ValueChanged);

			row.EndEdit();
		}

		private void checkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			WinCheckBox chkbox = sender as WinCheckBox;

			if (chkbox != null)
			{
				// Writes into the grid's current cell, which is taken to be the checkbox cell
				// being edited.
				gridDestinations.CurrentCell.Value = chkbox.Checked;
			}
		}

		/// <summary>
		/// Recomputes the same four cell values as AddEventActionToGrid but attaches no handlers,
		/// so repeated edits do not subscribe them twice.
		/// </summary>
		private void UpdateEventActionInGrid(DataRow row, EventAction eventAction)
		{
            bool isDestinationFromType = false;

            switch (this.alertDestinationCategory_)
            {
                case AlertDestinationCategories.Client:
                    isDestinationFromType = this.eventActionManager_.IsClientEventAction(eventAction, this.policyId_);
                    break;
                case AlertDestinationsControl.AlertDestinationCategories.Server:
                    isDestinationFromType = this.eventActionManager_.IsServerEventAction(eventAction);
                    break;
                case AlertDestinationCategories.GlobalPolicy:
                    isDestinationFromType = this.eventActionManager_.IsGlobalPolicyEventAction(eventAction);
                    break;
            }

			row.BeginEdit();

			row.Cells[0].Value = isDestinationFromType;
			row.Cells[1].Value = eventAction.Name;
			row.Cells[2].Value = AlertDestinationUtils.GetLocalizedEventActionType(this.resourceManager_, eventAction.Type);
			row.Cells[3].Value = eventAction.Details;

			row.EndEdit();
		}

		/// <summary>
		/// The action comes from the first selected row, not from the sender cell's own row. A
		/// ticked value adds the action to the current category and an unticked value removes it.
		/// OnAlertDestinationsChanged is not raised.
		/// </summary>
		private void AlertDestinationsControl_ValueChanged(object sender, System.EventArgs e)
		{
			Cell cell = (Cell)sender;
			DataRow row = GetSelectedRow();
			EventAction eventAction = (EventAction)row.Tag;

			if ((bool)cell.Value)
			{
                switch (alertDestinationCategory_)
                {
                    case AlertDestinationCategories.Client:
                        this.eventActionManager_.AddClientEventAction(eventAction, this.policyId_);
                        break;
                    case AlertDestinationsControl.AlertDestinationCategories.Server:
                        this.eventActionManager_.AddServerEventAction(eventAction);
                        break;
                    case AlertDestinationCategories.GlobalPolicy:
                        this.eventActionManager_.AddGlobalPolicyEventAction(eventAction);
                        break;
                }
                
			}
			else
			{
                switch (alertDestinationCategory_)
                {
                    case AlertDestinationCategories.Client:
                        this.eventActionManager_.RemoveClientEventAction(eventAction, this.policyId_);
                        break;
                    case AlertDestinationsControl.AlertDestinationCategories.Server:
                        this.eventActionManager_.RemoveServerEventAction(eventAction);
                        break;
                    case AlertDestinationCategories.GlobalPolicy:
                        this.eventActionManager_.RemoveGlobalPolicyEventAction(eventAction);
                        break;
                }
			}
		}

        private DialogResult ShowRemoveConfirmationMessage_(object[] selectedRows)
        {
            // A single row gets a message naming its action. Zero rows or several rows get the
            // generic plural message.
            if (selectedRows.Length == 1)
            {
                DataRow row = selectedRows[0] as DataRow;
                EventAction eventAction = row.Tag as EventAction;

                return MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString(resourceManager_,
                    Strings.AlertDestinationsControl_RemoveEventActionConfirm, eventAction.Name),LocalizationUtils.GetString(
                    resourceManager_, Strings.AlertDestinationsControl_RemoveEventActionConfirm_Caption));
            }
            
            return MessageBoxUtils.ShowYesNoWarning(LocalizationUtils.GetString(resourceManager_,
                Strings.AlertDestinationsControl_RemoveMoreThanOneEventActionConfirm), LocalizationUtils.GetString(
                resourceManager_, Strings.AlertDestinationsControl_RemoveEventActionConfirm_Caption));
        }

        private object[] GetSelectedRows_()
        {
            // The capacity is sized to the total row count, the most rows that can be selected.
            // The result keeps grid order.
            ArrayList selectedRows = new ArrayList(this.gridDestinations.DataRows.Count);
            
            foreach (DataRow row in this.gridDestinations.DataRows)
            {
                if (row.IsSelected)
                {
                    selectedRows.Add(row);
                }
            }

            return selectedRows.ToArray();
        }

		/// <summary>
		/// Returns the first selected row in grid order, or null when none is selected.
		/// </summary>
		private DataRow GetSelectedRow()
		{
			DataRow selectedRow = null;

			foreach (DataRow dataRow in this.gridDestinations.DataRows)
			{
				if (dataRow.IsSelected)
				{
					selectedRow = dataRow;
					break;
				}
			}

			return selectedRow;
		}

        private void gridDestinations_Resize(object sender, EventArgs e)
        {
            ResizeColumns();
        }

        private void ResizeColumns()
        {
            // Returns early before Initialize, when the column fields are still null.
            if (gridDestinations.Columns.Count == 0)
            {
                return;
            }

            // The checkbox column stays 25 pixels wide even when hidden. Its width is subtracted
            // only when the column is shown.
            this.columnEnabled_.Width = 25;
            int columnWidth;
            if (showEnableDestinationColumn_)
            {
                Rectangle rect = gridDestinations.ClientRectangle;
                // The 5-pixel margin comes off before the remainder is split three ways. Example:
                // a 600-pixel client width gives (600 - 25 - 5) / 3 = 190 with the checkbox shown,
                // and (600 - 5) / 3 = 198 with it hidden, since integer division drops the
                // remainder.
                columnWidth = (rect.Width - this.columnEnabled_.Width - 5) / 3;
            }
            else
            {
                columnWidth = (gridDestinations.ClientRectangle.Width - 5) / 3;
            }

            this.columnName_.Width = columnWidth;
            this.columnType_.Width = columnWidth;
            this.columnDetails_.Width = columnWidth;
        }

        private void AlertDestinationsControl_DoubleClick(object sender, EventArgs e)
        {
            // The cast assumes the grid passes MouseEventArgs for cell double-clicks. Only the
            // left button opens Edit.
            MouseEventArgs me = (MouseEventArgs)e;
            
            if (me.Button == MouseButtons.Left)
            {
                this.Edit();
            }
        }

        /// <summary>
        /// Resource keys, each equal to its own name, looked up in the Admin.App.UI.Strings
        /// resource.
        /// </summary>
        private class Strings
        {
            public const string AlertDestinationsControl_gridDestinations_Enabled = "AlertDestinationsControl_gridDestinations_Enabled";
            public const string AlertDestinationsControl_gridDestinations_Name = "AlertDestinationsControl_gridDestinations_Name";
            public const string AlertDestinationsControl_gridDestinations_Type = "AlertDestinationsControl_gridDestinations_Type";
            public const string AlertDestinationsControl_gridDestinations_Details = "AlertDestinationsControl_gridDestinations_Details";
            public const string AlertDestinationsControl_RemoveEventActionConfirm = "AlertDestinationsControl_RemoveEventActionConfirm";
            public const string AlertDestinationsControl_RemoveEventActionConfirm_Caption = "AlertDestinationsControl_RemoveEventActionConfirm_Caption";
            public const string AlertDestinationsControl_RemoveMoreThanOneEventActionConfirm = "AlertDestinationsControl_RemoveMoreThanOneEventActionConfirm";
        }

        /// <summary>
        /// The numeric values are explicit, so reordering the members does not change them.
        /// </summary>
        public enum AlertDestinationCategories
        {
            Client = 0,
            Server = 1,
            GlobalPolicy = 2
        }

        private class HelpTopicKeys
        {
            public const string AlertDestination = "410";
        }

        public delegate void AlertDestinationsChangedEventHandler(object sender, System.EventArgs e);
        public delegate void SelectionChangedEventHandler(object sender, AlertDestinationsControlEventArgs e);

        private Xceed.Grid.GridControl gridDestinations;
        private Xceed.Grid.ColumnManagerRow columnManagerRow1;

        private Xceed.Grid.Column columnEnabled_;
        private Xceed.Grid.Column columnName_;
        private Xceed.Grid.Column columnType_;
        private Xceed.Grid.Column columnDetails_;

        private System.ComponentModel.Container components = null;
        private System.Resources.ResourceManager resourceManager_;
        /// <summary>
        /// False by default, so the checkbox column stays hidden until a host sets
        /// ShowEnableDestinationColumn.
        /// </summary>
        private bool showEnableDestinationColumn_;
        private EventActionManager eventActionManager_;
        private ISettingsManager settingsManager_;
        /// <summary>
        /// The cell currently painted in selection colors, so the next current-cell change can
        /// restore it.
        /// </summary>
        private Xceed.Grid.Cell lastSelectedCell_;
        private AlertDestinationCategories alertDestinationCategory_;
        /// <summary>
        /// Opaque id passed through unchanged to the Client-category manager calls.
        /// </summary>
        private object policyId_;
        private MailPropertiesControl.CheckPermissionsHandler checkPermissionsHandler_;
    }

    /// <summary>
    /// Carries the selection-derived flags sent with OnSelectionChanged. Both are writable after
    /// construction.
    /// </summary>
    public class AlertDestinationsControlEventArgs : EventArgs
    {
        public AlertDestinationsControlEventArgs(bool canEdit, bool canDelete)
        {
            this.canEdit_ = canEdit;
            this.canDelete_ = canDelete;
        }

        public bool CanEdit
        {
            get
            {
                return canEdit_;
            }
            set
            {
                canEdit_ = value;
            }
        }

        public bool CanDelete
        {
            get
            {
                return canDelete_;
            }
            set
            {
                canDelete_ = value;
            }
        }

        private bool canEdit_;
        private bool canDelete_;
    }
}
