using System;
using System.Windows.Forms;

// Xceed
using Xceed.Grid;

// Caltavex

using Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls;
using Caltavex.UI.Common.Controls.SecurityPolicy.Forms;
using Qios.DevSuite.Components;

using Caltavex.Utils.UI.Wizard;
using Caltavex.Utils.Resources;

using Caltavex.UI.Common.Utils;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Steps
{
	/// <summary>
	/// Summary step for media members, allowing the notes of each medium to be edited
	/// </summary>
	public class MediaSummaryStep : SummaryStep
	{
		#region Members
		/// <summary>
		/// Context menu that offers editing of the selected medium's notes.
		/// </summary>
		private QContextMenuWrapper _contextMenu;
		private QMenuItem _editItem;
		#endregion

		#region Implementation of IWizardStep

		/// <summary>
		/// Called to initialize the view before it is displayed.
		/// </summary>
		/// <param name="resourceManager">Manager to do description and button text localization for the step</param>
		public override void Localize(System.Resources.ResourceManager resourceManager)
		{
			base.Localize(resourceManager);
			base.StepName 		= LocalizationUtils.GetString(resourceManager, Strings.MediaSummaryStepName);
			this._description	= LocalizationUtils.GetString(resourceManager, Strings.MediaSummaryStepDesc);

			_editItem.Title = LocalizationUtils.GetString(resourceManager, Strings.EditContextMenuItemText);
		}

		/// <summary>
		/// Called when <see cref="Caltavex.Utils.UI.Wizard.IWizardStep"/> is about to be entered.
		/// </summary>
		/// <param name="button">
		/// Which <see cref="Caltavex.Utils.UI.Wizard.WizardButtons"/> was used to exit the 
		/// previous step (or Finish if >= Load). </param>
		/// <returns>True to allow enter, false to not enter and try to move to the next step</returns>
		public override bool OnEnter(WizardButtons button)
		{
			// The result of the base is ignored, so this step is always entered, even on Back,
			// when the grid is not rebound.
			base.OnEnter(button);
			_contextMenu.AddListener(_summaryGrid);
			// Handlers are detached before being attached on every entry, so each cell holds
			// only one of each.
			foreach(DataRow row in this._summaryGrid.DataRows)
			{
				foreach(DataCell cell in row.Cells)
				{
					cell.DoubleClick -= new EventHandler(_DoubleClick);
					cell.DoubleClick += new EventHandler(_DoubleClick);
					cell.MouseDown -= new System.Windows.Forms.MouseEventHandler(_MouseDown);
					cell.MouseDown += new System.Windows.Forms.MouseEventHandler(_MouseDown);
				}
			}
			// These columns are expected to exist in the media data set; a missing name fails
			// here.
			_summaryGrid.Columns["VolumeName"].VisibleIndex = 0;
			_summaryGrid.Columns["MediumType"].VisibleIndex = 1;
			_summaryGrid.Columns["ShortFingerprint"].VisibleIndex = 2;
			_summaryGrid.Columns["Size"].VisibleIndex = 3;
			_summaryGrid.Columns["Notes"].VisibleIndex = 4;
			return true;
		}
		#endregion

		#region Localizable strings
		public new abstract class Strings
		{
			public const string MediaSummaryStepName		= "ConfirmMediaStepText";
			public const string MediaSummaryStepDesc		= "Wizard_Step3_StorageControl_Media_Text";
			public const string EditContextMenuItemText		= "EDIT_WITH_DOTS";
			protected Strings() {}
		}
		#endregion

		#region .Ctor
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public MediaSummaryStep()
		{
			// Set help file to this screen
			_helpKey = "150";
			_contextMenu = new QContextMenuWrapper();

			_editItem           = new QMenuItem(string.Empty, "_editItem");
			_editItem.MenuItemActivated += new QMenuEventHandler(_editItem_MenuItemActivated);

			this._contextMenu.MenuItems.Add(_editItem);
			this._contextMenu.MenuShowing +=new Qios.DevSuite.Components.QMenuCancelEventHandler(_contextMenu_MenuShowing);			
		}

		#endregion

		void _contextMenu_MenuShowing(object sender, QMenuCancelEventArgs e)
		{
			// Editing is offered only when exactly one row is selected.
			_editItem.Enabled = (_summaryGrid.SelectedRows.Count == 1);
		}

		void _MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
				// Selecting the clicked row first lets the double-click and the menu act on it
				// through SelectedRows[0].
				_summaryGrid.SelectedRows.Clear();
				DataCell cell = (DataCell)sender;
				cell.ParentRow.IsSelected = true;
		}

		void _DoubleClick(object sender, EventArgs e)
		{
			// This relies on the MouseDown handler having selected a row; with none, the index
			// fails.
			_EditNotes((DataRow)_summaryGrid.SelectedRows[0]);
		}

		/// <summary>
		/// Edits notes for the current row.
		/// </summary>
		/// <param name="currentRow">The current row which we want to edit.</param>
		private void _EditNotes(DataRow currentRow)
		{
			using (MediumPropertiesForm propertiesForm = new MediumPropertiesForm())
			{
				propertiesForm.Localize();
				propertiesForm.Icon = ControlUtils.CompanyIcon;
				propertiesForm.BackColor = ControlUtils.CommonBackgroundColor;
				propertiesForm.VolumeName = currentRow.Cells["VolumeName"].Value.ToString();
				propertiesForm.Type = currentRow.Cells["MediumType"].Value.ToString();
				propertiesForm.FingerPrint = currentRow.Cells["ShortFingerprint"].Value.ToString();
				propertiesForm.MediaSize = currentRow.Cells["Size"].Value.ToString();
				propertiesForm.Notes = currentRow.Cells["Notes"].Value.ToString();
				propertiesForm.ShowInTaskbar = false;
				propertiesForm.StartPosition = FormStartPosition.CenterScreen;

				// Notes are written back only on OK; cancelling leaves the row unchanged.
				if (propertiesForm.ShowDialog(this) == DialogResult.OK)
				{
					currentRow.Cells["Notes"].Value = propertiesForm.Notes;
				}
			}
		}

		private void _editItem_MenuItemActivated(object sender, QMenuEventArgs e)
		{
			// The menu item is enabled only with a single selection, so index 0 is the row shown.
			_EditNotes((DataRow)_summaryGrid.SelectedRows[0]);
		}
	}
}
