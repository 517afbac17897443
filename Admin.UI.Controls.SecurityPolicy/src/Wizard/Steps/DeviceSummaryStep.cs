using System;
using System.Resources;
using System.Windows.Forms;

using Qios.DevSuite.Components;
using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.UI.Wizard;
using Xceed.Grid;

using CustomGroup = Caltavex.Common.Policy.CustomGroup;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
	/// <summary>
	/// Summary step for the policy rule with custom storage group.
	/// </summary>
	public class DeviceSummaryStep : SummaryStep
	{

		#region Members

		/// <summary>
		/// The group.
		/// </summary>
		private CustomGroup _group;

		/// <summary>
		/// The context menu.
		/// </summary>
		private QContextMenuWrapper _contextMenu;

		/// <summary>
		/// The edit menu item
		/// </summary>
		private QMenuItem _editItem;

		/// <summary>
		/// Device Models group description.
		/// </summary>
		private string _deviceModelsDescription;

		/// <summary>
		/// Distinct devices group description.
		/// </summary>
		private string _distinctDevicesDescription;
		#endregion

		#region Constructor

		/// <summary>
		/// Creates the step, sets its help key.
		/// </summary>
		public DeviceSummaryStep()
		{
			// Both summary steps use the same help key.
			_helpKey = "122";
			_contextMenu = new QContextMenuWrapper();

			// The title stays empty until Localize sets it from the resources.
			_editItem = new QMenuItem(String.Empty, "_editItem");
			_editItem.MenuItemActivated += new QMenuEventHandler(_editItem_MenuItemActivated);
			_contextMenu.MenuItems.Add(_editItem);

			// The menu-showing handler decides whether the edit item is enabled.
			_contextMenu.MenuShowing += new QMenuCancelEventHandler(_contextMenu_MenuShowing);
			
		}
		#endregion

		#region Properties

		/// <summary>
		/// Write-only. Description returns this text for a device models group, so it must be set
		/// before the step shows one.
		/// </summary>
		public string DeviceModelsDescription
		{
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				_deviceModelsDescription = value;
			}
		}
		
		/// <summary>
		/// Write-only. Description returns this text for any group that is not a models group.
		/// </summary>
		public string DistinctDevicesDescription
		{
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				_distinctDevicesDescription = value;
			}
		}

		/// <summary>
		/// Gets or sets the group.
		/// </summary>
		public CustomGroup Group
		{
			get
			{
				return _group;
			}
			set
			{
				// Null is rejected because Description and OnEnter read the group's type without
				// checking it.
				if (value == null)
				{
					Tracer.Error("DeviceSummaryStep: It is an error to set the group to null.");
					throw new ArgumentNullException("value");
				}

				Tracer.Info("DeviceSummaryStep: Changing the group to a new group whose name is {0}.", value.Name);
				_group = value;
			}
		}

		/// <summary>
		/// Returns the description to display in the "description" part of the step.
		/// For a device models group the device models description is returned,
		/// otherwise the distinct devices description.
		/// </summary>
		public override string Description
		{
			get
			{
				// Throws if Group was never set. Returns null if the matching description setter
				// was never called.
				return this._group.Type == CustomGroup.GroupTypes.Models
					? this._deviceModelsDescription
					: this._distinctDevicesDescription;
			}
		}
		#endregion

		#region Override Methods
		/// <summary>
		/// Loads the resource manager in the base class and translates the host step name and the edit menu option.
		/// </summary>
		/// <param name="resourceManager"></param>
		public override void Localize(ResourceManager resourceManager)
		{
			base.Localize(resourceManager);

			// The step name shares its resource key with the WiFi summary step.
			StepName = LocalizationUtils.GetString(resourceManager, Strings.StorageSummaryStepName);
			_editItem.Title = LocalizationUtils.GetString(resourceManager, Strings.EditContextMenuItemText);
		}



		/// <summary>
		/// Adds the context menu to the grid and adds MouseDown and DoubleClick events for the grid cells.
		/// </summary>
		/// <param name="button">The destination button</param>
		/// <returns></returns>
		public override bool OnEnter(WizardButtons button)
		{
			base.OnEnter(button);

			// The context menu is attached to the whole grid, so a right-click on a blank area
			// also opens it. MenuShowing then disables Edit unless exactly one row is selected.
			_contextMenu.AddListener(_summaryGrid);


			// Handlers are attached to every cell of the rows that exist now. Any earlier
			// subscription is removed first, so each cell holds one handler per event.
			foreach (DataRow row in _summaryGrid.DataRows)
			{
				foreach (DataCell cell in row.Cells)
				{
					cell.DoubleClick -= new EventHandler(_DoubleClick);
					cell.MouseDown -= new MouseEventHandler(_MouseDown);
					cell.DoubleClick += new EventHandler(_DoubleClick);
					cell.MouseDown += new MouseEventHandler(_MouseDown);
				}
			}

			// The port column gets its own viewer and always comes first.
			_summaryGrid.Columns["PortWiz"].CellViewer = new PortCellViewer();
			_summaryGrid.Columns["PortWiz"].VisibleIndex = 0;

			_summaryGrid.Columns["DescriptionWiz"].VisibleIndex = 1;
			_summaryGrid.Columns["DeviceInfoWiz"].VisibleIndex = 2;
			_summaryGrid.Columns["VendorWiz"].VisibleIndex = 3;
			_summaryGrid.Columns["ModelWiz"].VisibleIndex = 4;


			// A models group hides the serial number, so Notes moves up to position 5. Distinct
			// devices show the serial number at 5 and Notes at 6.
			if (this._group.Type == CustomGroup.GroupTypes.Models)
			{
				_summaryGrid.Columns["Notes"].VisibleIndex = 5;
			}
			else
			{
				_summaryGrid.Columns["SerialNumberWiz"].VisibleIndex = 5;
				_summaryGrid.Columns["Notes"].VisibleIndex = 6;
			}


			return true;
		}


		/// <summary>
		/// On context menu showing, enables the edit menu only if a single row is selected.
		/// </summary>
		/// <param name="sender">Event source. Not used.</param>
		/// <param name="e">Event arguments. Not used.</param>
		private void _contextMenu_MenuShowing(object sender, QMenuCancelEventArgs e)
		{
			// Editing needs exactly one target row. None or several selected rows disable the
			// item.
			_editItem.Enabled = this._summaryGrid.SelectedRows.Count == 1;
		}
		#endregion

		#region Selection and MouseDown Methods

		/// <summary>
		/// Cell MouseDown event handler - clears the grid selection and selects the row containing
		/// the clicked member.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void _MouseDown(object sender, MouseEventArgs e)
		{
			// Each mouse-down keeps the selection to a single row. The edit handlers rely on this
			// when they read SelectedRows[0].
			this._summaryGrid.SelectedRows.Clear();
			DataCell cell = (DataCell)sender;
			cell.ParentRow.IsSelected = true;

		}
		#endregion

		#region Edit Notes Methods
		#region DoubleClick Handling

		/// <summary>
		/// Cell double click event handler -  edits the clicked member.
		/// </summary>
		/// <param name="sender">The source of the clicked event.</param>
		/// <param name="e">The event arguments.</param>
		private void _DoubleClick(object sender, EventArgs e)
		{
			// Uses the selected row, not the sender's row. MouseDown has already selected the
			// clicked row, so the two match.
			_EditNotes((DataRow)this._summaryGrid.SelectedRows[0]);
		}
		#endregion
		
		/// <summary>
		/// An edit notes handler - edits the member notes of the selected row.
		/// </summary>
		/// <param name="currentRow">The row which contains the member to edit the notes of.</param>
		private void _EditNotes(DataRow currentRow)
		{
			// Both branches build the member from the row and open the form in notes-only mode.
			// They differ in how the grid's Notes cell is updated afterwards.
			if (this.Group.Type == CustomGroup.GroupTypes.Models)
			{
				using (CustomGroupModelProperties modelsForm = new CustomGroupModelProperties())
				{
					modelsForm.EditOnlyNotes = true;
					modelsForm.Init(this._CreateMember(currentRow));

					modelsForm.OK_Clicked += new EventHandler(_ModelsOkClick);
					modelsForm.Cancel_Clicked += new EventHandler(_ModelsCancelClick);
					// The dialog result is ignored here, and the Notes cell is written only by
					// _ModelsOkClick.
					modelsForm.ShowDialog();
				}
			}
			else
			{
				using (CustomGroupDistinctProperties distinctForm = new CustomGroupDistinctProperties())
				{
					distinctForm.EditOnlyNotes = true;
					distinctForm.Init(this._CreateMember(currentRow));
					distinctForm.OK_Clicked += new EventHandler(_DistinctOkClick);
					distinctForm.Cancel_Clicked += new EventHandler(_DistinctCancelClicked);
					// The Notes cell is written here when the dialog returns OK, and
					// _DistinctOkClick also writes it. An OK therefore sets the same value twice.
					if (DialogResult.OK == distinctForm.ShowDialog())
					{
						currentRow.Cells["Notes"].Value = distinctForm.CustomGroupMember.GetAttribute("notes");
					}
				}
			}
		}

		/// <summary>
		/// Distinct device properties window Cancel click handler
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Not used.</param>
		void _DistinctCancelClicked(object sender, EventArgs e)
		{
			// The cast gives null if the sender is not this form type, and Close would then throw.
			CustomGroupDistinctProperties distinctForm = sender as CustomGroupDistinctProperties;

			distinctForm.Close();
		}

		/// <summary>
		/// Device model group properties window Cancel click handler
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Not used.</param>
		private void _ModelsCancelClick(object sender, EventArgs e)
		{
			CustomGroupModelProperties modelsForm = sender as CustomGroupModelProperties;

			modelsForm.Close();
		}


		/// <summary>
		/// Device model group properties window OK click handler.
		/// Closes the form and udpated the notes.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Not used.</param>
		private void _ModelsOkClick(object sender, EventArgs e)
		{
			// Assumes the selected row has not changed since the dialog opened. The dialog is
			// modal, so the grid cannot change its selection while it is shown.
			DataRow currentRow = (DataRow)this._summaryGrid.SelectedRows[0];

			CustomGroupModelProperties modelsForm = sender as CustomGroupModelProperties;

			currentRow.Cells["Notes"].Value = modelsForm.CustomGroupMember.GetAttribute("notes");

			modelsForm.Close();
		}


		/// <summary>
		/// Distinct device properties window OK click handler.
		/// Closes the form and udpated the notes.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Not used.</param>
		private void _DistinctOkClick(object sender, EventArgs e)
		{
			DataRow currentRow = (DataRow)this._summaryGrid.SelectedRows[0];

			CustomGroupDistinctProperties distinctForm = sender as CustomGroupDistinctProperties;

			currentRow.Cells["Notes"].Value = distinctForm.CustomGroupMember.GetAttribute("notes");

			distinctForm.Close();
		}


		/// <summary>
		/// Creates a member from the data in the summary grid in the current row.
		/// </summary>
		/// <param name="currentRow">The clicked cell's row.</param>
		/// <returns>The new member.</returns>
		private CustomGroup.Member _CreateMember(DataRow currentRow)
		{
			// The cell casts to string throw if a cell holds a non-string value. A null cell value
			// passes through as null.
			CustomGroup.Member newMember = new CustomGroup.Member();

			newMember.SetAttribute("deviceId", (string)currentRow.Cells["HardwareID"].Value);
			newMember.SetAttribute("port", (string)currentRow.Cells["PortWiz"].Value);
			// Read for both group types, so the grid must contain this column even when a models
			// group hides it.
			newMember.SetAttribute("serialNumber", (string)currentRow.Cells["SerialNumberWiz"].Value);
			newMember.SetAttribute("description", (string) currentRow.Cells["DescriptionWiz"].Value);
			newMember.SetAttribute("vendor", (string) currentRow.Cells["VendorWiz"].Value);
			newMember.SetAttribute("model", (string) currentRow.Cells["ModelWiz"].Value);
			newMember.SetAttribute("deviceInfo", (string)currentRow.Cells["DeviceInfoWiz"].Value);
			// Notes is copied in so the dialog opens with the current text.
			newMember.SetAttribute("notes",	(string)currentRow.Cells["Notes"].Value);

			return newMember;
		}
		#endregion

		

		
		#region Edit Menu Item Methods

		/// <summary>
		/// The edit menu item click event handler. It activates edit of notes only.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The menu event arguments.</param>
		private void _editItem_MenuItemActivated(object sender, QMenuEventArgs e)
		{
			// Reached only when MenuShowing enabled the item, which means exactly one row is
			// selected.
			this._EditNotes((DataRow)this._summaryGrid.SelectedRows[0]);
		}
		#endregion

		#region Strings

		/// <summary>
		/// Localization resource identifiers.
		/// </summary>
		public new abstract class Strings
		{
			/// <summary>
			/// Summary step name.
			/// </summary>
			public const string StorageSummaryStepName = "ConfirmDeviceStepText";
			
			/// <summary>
			/// A context menu item.
			/// </summary>
			public const string EditContextMenuItemText = "EDIT_WITH_DOTS";
		}
		#endregion
	}
}
