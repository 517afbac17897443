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
	/// Summary step for the policy rule with custom WiFi group.
	/// </summary>
	public class WifiSummaryStep : SummaryStep
	{
		#region Members
		/// <summary>
		/// The group to present.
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
		#endregion

		#region Constructor

		/// <summary>
		/// Creates the step, sets its help key.
		/// </summary>
		public WifiSummaryStep()
		{
			// Both summary steps use the same help key.
			_helpKey = "122";

			_contextMenu = new QContextMenuWrapper();

			// The title stays empty until Localize sets it from the resources.
			_editItem = new QMenuItem(string.Empty, "_editItem");
			_editItem.MenuItemActivated += new QMenuEventHandler(_editItem_MenuItemActivated);
			_contextMenu.MenuItems.Add(_editItem);

			_contextMenu.MenuShowing += new QMenuCancelEventHandler(_contextMenu_MenuShowing);

		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the custom group
		/// </summary>
		public CustomGroup Group
		{
			get
			{
				return _group;
			}
			set
			{
				if (value == null)
				{
					Tracer.Error("WifiSummaryStep: It is an error to set the group to null.");
					throw new ArgumentNullException("value");
				}
				Tracer.Info("WifiSummaryStep: Changing the group to a group whose name is {0}.", value.Name);
				_group = value;
			}
		}

		/// <summary>
		/// Returns the description to display in the "description" part of the step.
		/// </summary>
		public override string Description
		{
			get
			{
				// Looked up on every read from the resource manager stored by base.Localize, so
				// Localize must run first.
				return LocalizationUtils.GetString(_resourceManager, Strings.StepDescription);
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

			// The step name shares its resource key with the device summary step.
			StepName = LocalizationUtils.GetString(resourceManager, Strings.WifiSummaryStepName);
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

			// The context menu covers the whole grid. MenuShowing decides whether Edit is enabled.
			_contextMenu.AddListener(_summaryGrid);

            
			// Handlers go on the cells of the rows that exist now. Entering again replaces the
			// earlier subscriptions instead of adding duplicates.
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

			// The fixed display order is SSID, MAC, authentication, encryption, link type, then
			// Notes.
			_summaryGrid.Columns["SSID"].VisibleIndex = 0;
			_summaryGrid.Columns["MAC"].VisibleIndex = 1;
			_summaryGrid.Columns["AuthenticationType"].VisibleIndex = 2;
			_summaryGrid.Columns["EncryptionType"].VisibleIndex = 3;
			_summaryGrid.Columns["WifiLinkType"].VisibleIndex = 4;
			_summaryGrid.Columns["Notes"].VisibleIndex = 5;


			// Each enum-like column pairs a format specifier with a provider built from the
			// current resource manager, which makes the displayed text localized. The specifier
			// string is passed on to that provider.
			_summaryGrid.Columns["WifiLinkType"].FormatSpecifier = "wltp";
			_summaryGrid.Columns["WifiLinkType"].FormatProvider = new WifiLinkTypeProvider(_resourceManager);
			_summaryGrid.Columns["AuthenticationType"].FormatSpecifier = "atp";
			_summaryGrid.Columns["AuthenticationType"].FormatProvider = new AuthenticationTypeProvider(_resourceManager);
			_summaryGrid.Columns["EncryptionType"].FormatSpecifier = "etp";
			_summaryGrid.Columns["EncryptionType"].FormatProvider = new EncryptionTypeProvider(_resourceManager);

			return true;
		}

		/// <summary>
		/// On context menu showing, enables the edit menu only if a single row is selected.
		/// </summary>
		/// <param name="sender">Event source. Not used.</param>
		/// <param name="e">Event arguments. Not used.</param>
		private void _contextMenu_MenuShowing(object sender, QMenuCancelEventArgs e)
		{
			// Editing needs exactly one target row.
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
			// Each mouse-down keeps the selection to a single row, so later reads of
			// SelectedRows[0] hit the clicked row.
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
			// MouseDown on the same cell has already made the clicked row the only selection.
			_EditNotes((DataRow)this._summaryGrid.SelectedRows[0]);
		}
		#endregion

		/// <summary>
		/// An edit notes handler - edits the member notes of the selected row.
		/// </summary>
		/// <param name="currentRow">The row which contains the member to edit the notes of.</param>
		private void _EditNotes(DataRow currentRow)
		{
			using (WiFiNetworkProperties frm = new WiFiNetworkProperties())
			{
                frm.EditOnlyNotes = true;
				frm.Init(this._CreateMember(currentRow));
				frm.OK_Clicked += new EventHandler(frm_OK_Clicked);
				frm.Cancel_Clicked += new EventHandler(frm_Cancel_Clicked);
                // The dialog result is ignored. frm_OK_Clicked writes the Notes cell.
                frm.ShowDialog();
			}
		}

		/// <summary>
		/// WiFi properties window Cancel click handler
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Not used.</param>
		private void frm_Cancel_Clicked(object sender, EventArgs e)
		{
			// The cast gives null for any other sender, and Close would then throw.
			WiFiNetworkProperties frm = sender as WiFiNetworkProperties;

			frm.Close();
		}


		/// <summary>
		/// WiFi properties window OK click handler.
		/// Closes the form and udpated the notes.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Not used.</param>
		private void frm_OK_Clicked(object sender, EventArgs e)
		{
			// The dialog is modal, so the selection still points at the row being edited.
			DataRow currentRow = (DataRow)this._summaryGrid.SelectedRows[0];

			WiFiNetworkProperties frm = sender as WiFiNetworkProperties;

			currentRow.Cells["Notes"].Value = frm.CustomGroupMember.GetAttribute("notes");

			frm.Close();
		}

		/// <summary>
		/// Creates a member from the data in the summary grid in the current row.
		/// </summary>
		/// <param name="currentRow">The clicked cell's row.</param>
		/// <returns>The new member.</returns>
		private CustomGroup.Member _CreateMember(DataRow currentRow)
		{
			CustomGroup.Member newMember = new CustomGroup.Member();

			newMember.SetAttribute("ssid", (string)currentRow.Cells["SSID"].Value);
			newMember.SetAttribute("mac", (string)currentRow.Cells["MAC"].Value);
			// These casts expect string cell values. They throw if the grid stores the auth,
			// encryption or link type as another type.
			newMember.SetAttribute("auth", (string)currentRow.Cells["AuthenticationType"].Value);
			newMember.SetAttribute("encrypt", (string)currentRow.Cells["EncryptionType"].Value);
			newMember.SetAttribute("type", (string)currentRow.Cells["WifiLinkType"].Value);
			// Unlike the other cells, Notes uses ToString, so a null value throws here instead of
			// passing through.
			newMember.SetAttribute("notes", currentRow.Cells["Notes"].Value.ToString());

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
			// Reached only with exactly one row selected, as MenuShowing ensures.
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
			/// The step description.
			/// </summary>
			public const string StepDescription = "Wizard_Step3_WiFiControl_WiFiLinks_Text";

			/// <summary>
			/// Summary step name.
			/// </summary>
			public const string WifiSummaryStepName = "ConfirmDeviceStepText";

			/// <summary>
			/// A context menu item.
			/// </summary>
			public const string EditContextMenuItemText = "EDIT_WITH_DOTS";
		}
		#endregion
	}
}
