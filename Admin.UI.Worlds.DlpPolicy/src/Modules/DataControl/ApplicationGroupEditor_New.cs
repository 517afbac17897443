/*
 * Shows a dialog with two grids, applications and executables, for building a new application
 * group, editing an existing one, or working on the uncategorized group's items. Init must run
 * after construction: it stores the policy and resource managers, builds the grid columns for the
 * mode, localizes the text, loads rows through RefreshData_ and sizes the columns. In the two
 * group modes, additions and removals collect in newApps_/newExes_ and removeApps_/removeExes_,
 * and ApplyGroupChanges_ turns them into id lists for the policy manager when OK is clicked. In
 * the uncategorized modes rows carry checkboxes: a parent editor reads the checked rows through
 * GetSelectedApps/GetSelectedExes, or btnAddToGroup_ moves them to the group picked in
 * comboGroups_. gridSelectionChanging_ stops the two grids' selection handlers from re-entering
 * each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

using Xceed.Grid;
using Xceed.Grid.Editors;
using Caltavex.UI.Common.Controls.XP;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	public partial class ApplicationGroupEditor_New : Form
	{
		/// <summary>
		/// Chooses which panels are visible, whether rows carry checkboxes, and which group
		/// RefreshData_ loads from.
		/// </summary>
		public enum AppGroupEditorWorkMode
		{
			/// <summary>
			/// Starts with empty grids. The first successful OK creates the group and switches
			/// workMode_ to EditGroup.
			/// </summary>
			NewGroup,

			/// <summary>
			/// Loads the group's applications and executables, and commits the net additions and
			/// removals on OK.
			/// </summary>
			EditGroup,

			/// <summary>
			/// Used by buttonAdd_ for a nested editor that lists uncategorized items with
			/// checkboxes. The caller then reads the checked rows.
			/// </summary>
			AddUncategorizedToGroup,

			/// <summary>
			/// Shows the group combo and its Add button, so checked uncategorized items can be
			/// moved into another group.
			/// </summary>
			EditUncategorizeApps
		};

		#region Section GridsColumnNames

		/// <summary>
		/// Grid column field names, which are also the keys for looking up cells. The install
		/// methods always add CheckBox first, so it sits at index 0, and checkRowMatch_ depends on
		/// that.
		/// </summary>
		private static class GridsColumnNames
		{
			#region field Checkbox

			public const string CheckBox = "CheckBox";

			#endregion

			#region field Pk

			/// <summary>
			/// Hidden int column holding the source row's key. The Remove, checkbox and filter
			/// logic match an executable's ApplicationId against this value.
			/// </summary>
			public const string Pk = "Pk";

			#endregion

			#region field Name

			public const string Name = "Name";

			#endregion

			#region field Vendor

			public const string Vendor = "Vendor";

			#endregion

			#region field Version

			public const string Version = "Version";

			#endregion

			#region field Signed

			public const string Signed = "Signed";

			#endregion

			#region field SignatureIssuedTo

			public const string SignatureIssuedTo = "SignatureIssuedTo";

			#endregion

			#region field InstallationType

			public const string InstallationType = "InstallationType";

			#endregion

			#region field WebSite

			public const string WebSite = "WebSite";

			#endregion

			#region field ApplicationId

			/// <summary>
			/// Exists only in the executables grid. It stays unset when the source row's
			/// applicationid is empty.
			/// </summary>
			public const string ApplicationId = "ApplicationId";

			#endregion
		}

		#endregion

		#region Section Strings

		/// <summary>
		/// Resource keys looked up through LocalizationUtils.GetString with resourceManager_, not
		/// display text.
		/// </summary>
		private static class Strings
		{
			#region field AddUnCategorizedTitle

			public const string AddUnCategorizedTitle = "ApplicationGroupEditor_AddUnCategorizedTitle";

			#endregion

			#region field AddDescription

			public const string AddDescription = "ApplicationGroupEditor_AddDescription";

			#endregion

			#region field EditDesc

			public const string EditDesc = "ApplicationGroupEditor_EditDescription";

			#endregion

			#region field EditDescTitle

			public const string EditDescTitle = "ApplicationGroupEditor_EditDesciptionTitle";

			#endregion

			#region field OK

			public const string OK = "OK";

			#endregion

			#region field Cancel

			public const string Cancel = "Cancel";

			#endregion

			#region field Close

			public const string Close = "Close";

			#endregion

			#region field Add

			public const string Add = "Add";

			#endregion

			#region field Open

			public const string Open = "Open";

			#endregion

			#region field Remove

			public const string Remove = "Remove";

			#endregion

			#region field ExplanationLabel

			public const string ExplanationLabel = "ApplicationGroupEditor_ExplanationLabel";

			#endregion

			#region field ApplicationsLabel

			public const string ApplicationsLabel = "ApplicationGroupEditor_ApplicationsLabel";

			#endregion

			#region field ExecutablesLabel

			public const string ExecutablesLabel = "ApplicationGroupEditor_ExecutablesLabel";

			#endregion

			#region field GroupNameLabel

			public const string GroupNameLabel = "ApplicationGroupEditor_Group";

			#endregion

			#region field AddSelecetedApplicationTo

			public const string AddSelecetedApplicationTo = "ApplicationGroupEditor_AddSelecetedApplicationTo";

			#endregion

			#region field UncategorizeApplications

			public const string UncategorizeApplications = "ApplicationGroupEditor_UncategorizeApplications";

			#endregion

			#region field InvalidDefName

			public const string InvalidDefName = "ApplicationGroupEditor_InvalidGroupName";

			#endregion

			#region field Untitled

			public const string Untitled = "UntitledStr";

			#endregion

			#region field ExistingTitle

			/// <summary>
			/// Format string whose {0} is filled with the mode-dependent title in Init.
			/// </summary>
			public const string ExistingTitle = "ApplicationGroupEditor_EditExisitingTitle";

			#endregion

			#region field ApplicationSelectionControl_LBLSearch

			public const string ApplicationSelectionControl_LBLSearch = "ApplicationSelectionControl_LBLSearch";

			#endregion

			#region field ApplicationSelectionControl_Search

			public const string ApplicationSelectionControl_Search = "ApplicationSelectionControl_Search";

			#endregion

			#region field ApplicationSelectionControl_Clear

			public const string ApplicationSelectionControl_Clear = "ApplicationSelectionControl_Clear";

			#endregion

			#region field ApplicationInfoFieldLocalizationPrefix

			/// <summary>
			/// Joined with a column name in addColumn_ to form the title key, for example
			/// "ApplicationInfoGrid_Vendor".
			/// </summary>
			public const string ApplicationInfoFieldLocalizationPrefix = "ApplicationInfoGrid_";

			#endregion

			#region field EnableNewApplicationHandling

			/// <summary>
			/// App-settings key read in Init. It decides whether the grid-control buttons and the
			/// OK button are shown.
			/// </summary>
			public const string EnableNewApplicationHandling = "EnableNewApplicationHandling";

			#endregion
		}

		#endregion

		/// <summary>
		/// Group id that RefreshData_ passes to both info queries in the two uncategorized modes.
		/// </summary>
		private const ulong UncategorizedApplicationsGroupId = 1073741848UL;

		private ResourceManager resourceManager_;
		private IPolicyManager policyMgr_;
		private AppGroupEditorWorkMode workMode_;
		/// <summary>
		/// Rows last loaded or merged for applications. Its Clone supplies the schema for selection
		/// and removal tables.
		/// </summary>
		private DataTable currentApps_;
		private DataTable currentExes_;
		/// <summary>
		/// Rows removed in this dialog, created on the first Remove. GetObjectIdList_ turns them
		/// into ids for the commit.
		/// </summary>
		private DataTable removeApps_;
		private DataTable removeExes_;
		/// <summary>
		/// Rows added through the nested editor. Removed rows whose ids also appear here cancel out
		/// in GetIdListToAdd_.
		/// </summary>
		private DataTable newApps_;
		private DataTable newExes_;
		/// <summary>
		/// True while one grid's selection handler clears the other grid's selection, so that
		/// handler does not react.
		/// </summary>
		private bool gridSelectionChanging_;
		/// <summary>
		/// Inserted into the explanation label by Localize. buttonAdd_ passes the group name here.
		/// </summary>
		private string auxString_;
		private ApplicationGroup currentGroup_;
		/// <summary>
		/// Last search text applied. Empty means no filter, and this value drives whether btnClear_
		/// is enabled.
		/// </summary>
		private string currentFilter_ = string.Empty;

		public ApplicationGroupEditor_New()
		{
			// Only builds the controls. The handlers depend on the managers and mode that Init
			// sets.
			InitializeComponent();
		}

		public void Init(IPolicyManager pm, ResourceManager rm, AppGroupEditorWorkMode workMode, ApplicationGroup group, string auxString)
		{
			bool enableNewApplicationHandling = false;
			// A missing setting leaves the flag false. Any text other than "true" or "false" makes
			// Convert.ToBoolean throw FormatException.
			string setting = ConfigurationManager.AppSettings[Strings.EnableNewApplicationHandling];
			if (setting != null)
			{
				enableNewApplicationHandling = Convert.ToBoolean(setting);
			}
			resourceManager_ = rm;
			policyMgr_ = pm;
			workMode_ = workMode;
			auxString_ = auxString;
			currentGroup_ = group;
			pannelApplicationSorter_.Visible = false;
			// Must come after workMode_ is set, because InitGrids_ uses the mode to decide whether
			// the checkbox column is visible.
			InitGrids_();
			buttonRemove_.Enabled = false;
			buttonOpen_.Enabled = false;
			panelGridControlButtons_.Visible = enableNewApplicationHandling;
			btnOk_.Visible = enableNewApplicationHandling;
			helpButton_.HelpTopic = HelpTopics.PolicyWorld.ApplicationControl.ApplicationGroupEditor;
			// In EditGroup and EditUncategorizeApps the else branch reads group.BuiltIn, so group
			// must not be null in those modes. A built-in group's name and description cannot be
			// edited.
			if (workMode == AppGroupEditorWorkMode.NewGroup || workMode == AppGroupEditorWorkMode.AddUncategorizedToGroup)
			{
				textboxGroupName_.Enabled = true;
				descriptionLabel_.Visible = true;
			}
			else
			{
				textboxGroupName_.Enabled = !group.BuiltIn;
				descriptionLabel_.Visible = !group.BuiltIn;
			}
			string title = string.Empty;
			switch (workMode)
			{
				case AppGroupEditorWorkMode.NewGroup:
				case AppGroupEditorWorkMode.EditGroup:
					if (workMode == AppGroupEditorWorkMode.EditGroup)
					{
						textboxGroupName_.TextBoxArea.Text = currentGroup_.Name;
						currentApps_ = policyMgr_.GetApplicationsInfoByGroup(currentGroup_.Id);
						currentExes_ = policyMgr_.GetExecutablesInfoByGroup(currentGroup_.Id);
						title = currentGroup_.Name;
					}
					else
					{
						title = LocalizationUtils.GetString(resourceManager_, Strings.Untitled);
					}
					break;
				case AppGroupEditorWorkMode.AddUncategorizedToGroup:
				case AppGroupEditorWorkMode.EditUncategorizeApps:
					// Both uncategorized modes hide the whole name and description area.
					pannelApplicationSorter_.Visible = false;
					panelGridControlButtons_.Visible = false;
					panelTop_.Visible = false;
					descriptionLabel_.Visible = false;
					lblGroupName_.Visible = false;
					textboxGroupName_.Visible = false;
					if (workMode == AppGroupEditorWorkMode.AddUncategorizedToGroup)
					{
						title = LocalizationUtils.GetString(resourceManager_, Strings.AddUnCategorizedTitle);
					}
					else
					{
						// The Add button stays disabled until UpdateAddToGroupButton_ finds a
						// chosen group and at least one checked row.
						btnAddToGroup_.Enabled = false;
						panelGridControlButtons_.Visible = false;
						pannelApplicationSorter_.Visible = true;
						lblExplaination_.Visible = true;
						title = LocalizationUtils.GetString(resourceManager_, Strings.UncategorizeApplications);
						PopulateGroupsCombo_();
					}
					break;
			}
			// For example, in EditGroup the group's name becomes {0} of the ExistingTitle text.
			Text = string.Format(LocalizationUtils.GetString(resourceManager_, Strings.ExistingTitle), title);
			Localize();
			// Runs after Localize so the widths are measured on the final localized text.
			LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { btnClose_, btnOk_, buttonAdd_, buttonOpen_, buttonRemove_, btnSearch_, btnClear_ });
			// Fills the grids, then calls the name handler with nulls to set the initial OK state
			// from the name and row counts, and sizes the columns last.
			RefreshData_();
			textboxGroupName_TextBoxArea_TextChanged_(null, null);
			ResizeGrids_();
		}

		public void Localize()
		{
			buttonAdd_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Add);
			buttonOpen_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Open);
			btnOk_.Text = LocalizationUtils.GetString(resourceManager_, Strings.OK);
			btnClose_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Close);
			buttonRemove_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Remove);
			// In EditUncategorizeApps this text is replaced below with the group's name.
			lblExplaination_.Text = string.Format(LocalizationUtils.GetString(resourceManager_, Strings.ExplanationLabel), auxString_);
			lblGroupName_.Text = LocalizationUtils.GetString(resourceManager_, Strings.GroupNameLabel);
			btnAddToGroup_.Text = LocalizationUtils.GetString(resourceManager_, Strings.Add);
			descriptionLabel_.Init(string.Empty,
				LocalizationUtils.GetString(resourceManager_, Strings.AddDescription),
				LocalizationUtils.GetString(resourceManager_, Strings.EditDesc),
				LocalizationUtils.GetString(resourceManager_, Strings.EditDescTitle),
				LocalizationUtils.GetString(resourceManager_, Strings.OK),
				LocalizationUtils.GetString(resourceManager_, Strings.Cancel));
			labelGroupChooser_.Text = LocalizationUtils.GetString(resourceManager_, Strings.AddSelecetedApplicationTo);
			if (workMode_ == AppGroupEditorWorkMode.EditGroup)
			{
				// Only an existing group has a description to show. New groups start from the
				// empty text given to Init.
				descriptionLabel_.Description = currentGroup_.Description;
			}
			else if (workMode_ == AppGroupEditorWorkMode.EditUncategorizeApps)
			{
				lblExplaination_.Text = currentGroup_.Name;
			}
			btnSearch_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ApplicationSelectionControl_Search);
			btnClear_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ApplicationSelectionControl_Clear);
			lblSearch_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ApplicationSelectionControl_LBLSearch);
			lblAppsGrid_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ApplicationsLabel);
			lblExes_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ExecutablesLabel);
		}

		/// <summary>
		/// Builds a table with currentApps_'s schema holding copies of the source rows for every
		/// row whose CheckBox cell is true. AddNewAppRow_ stores those source rows in each grid
		/// row's Tag. currentApps_ must be non-null.
		/// </summary>
		public DataTable GetSelectedApps()
		{
			DataTable selected = currentApps_.Clone();
			foreach (Xceed.Grid.DataRow row in gridApps_.DataRows)
			{
				if ((bool)row.Cells[GridsColumnNames.CheckBox].Value)
				{
					selected.ImportRow(row.Tag as System.Data.DataRow);
				}
			}
			return selected;
		}

		/// <summary>
		/// Same as GetSelectedApps for the executables grid, using currentExes_'s schema.
		/// </summary>
		public DataTable GetSelectedExes()
		{
			DataTable selected = currentExes_.Clone();
			foreach (Xceed.Grid.DataRow row in gridExes_.DataRows)
			{
				if ((bool)row.Cells[GridsColumnNames.CheckBox].Value)
				{
					selected.ImportRow(row.Tag as System.Data.DataRow);
				}
			}
			return selected;
		}

		/// <summary>
		/// When an application is selected, this enables Remove and Open and shows only the
		/// executables whose ApplicationId equals its Pk. For example, selecting Pk 7 hides every
		/// executable not owned by 7. The flag makes the executables handler skip its clearing of
		/// this grid when gridExes_ selection is cleared here.
		/// </summary>
		private void gridApps_SelectedRowsChanged_(object sender, EventArgs e)
		{
			if (gridSelectionChanging_)
			{
				return;
			}
			gridSelectionChanging_ = true;
			if (gridApps_.SelectedRows != null && gridApps_.SelectedRows.Count > 0)
			{
				buttonRemove_.Enabled = true;
				buttonOpen_.Enabled = true;
				Xceed.Grid.DataRow selectedRow = gridApps_.SelectedRows[0] as Xceed.Grid.DataRow;
				string appId = selectedRow.Cells[GridsColumnNames.Pk].Value.ToString();
				FilterExecutablesForApp_(appId);
				gridExes_.SelectedRows.Clear();
			}
			else
			{
				buttonRemove_.Enabled = false;
				buttonOpen_.Enabled = false;
			}
			gridSelectionChanging_ = false;
			// Runs outside the guard, so the Add button state follows every selection change.
			UpdateAddToGroupButton_();
		}

		/// <summary>
		/// Selecting an executable clears the application selection. The flag makes the
		/// applications handler return at once, so the executable filter stays as it was.
		/// </summary>
		private void gridExes_SelectedRowsChanged_(object sender, EventArgs e)
		{
			if (!gridSelectionChanging_)
			{
				gridSelectionChanging_ = true;
				gridApps_.SelectedRows.Clear();
				if (gridExes_.SelectedRows == null || gridExes_.SelectedRows.Count == 0)
				{
					buttonRemove_.Enabled = false;
					buttonOpen_.Enabled = false;
				}
				else
				{
					buttonRemove_.Enabled = true;
					buttonOpen_.Enabled = true;
				}
				gridSelectionChanging_ = false;
			}
			UpdateAddToGroupButton_();
		}

		private void buttonAdd_Click_(object sender, EventArgs e)
		{
			ApplicationGroupEditor_New editor = new ApplicationGroupEditor_New();
			// Opens a nested editor on the uncategorized items. The current group name becomes its
			// explanation text.
			editor.Init(policyMgr_, resourceManager_, AppGroupEditorWorkMode.AddUncategorizedToGroup, null, textboxGroupName_.TextBoxArea.Text);
			if (editor.ShowDialog() == DialogResult.OK)
			{
				DataTable selectedApps = editor.GetSelectedApps();
				// Checked rows join the pending additions and also the current tables. Only the
				// newly chosen rows are appended to the grids, because PopulateGrids_ adds rows
				// and does not replace them.
				if (newApps_ == null)
				{
					newApps_ = selectedApps;
				}
				else
				{
					MergeIntoDataTable_(newApps_, selectedApps);
				}
				if (currentApps_ == null)
				{
					// currentApps_ is null in NewGroup mode. A clone of newApps_ gives an empty
					// table with the same schema before merging.
					currentApps_ = newApps_.Clone();
				}
				MergeIntoDataTable_(currentApps_, selectedApps);
				DataTable selectedExes = editor.GetSelectedExes();
				if (newExes_ == null)
				{
					newExes_ = selectedExes;
				}
				else
				{
					MergeIntoDataTable_(newExes_, selectedExes);
				}
				if (currentExes_ == null)
				{
					currentExes_ = newExes_.Clone();
				}
				MergeIntoDataTable_(currentExes_, selectedExes);
				PopulateGrids_(selectedApps, selectedExes);
			}
			// Runs whether or not the nested dialog was accepted.
			TreatBtnOK_();
		}

		/// <summary>
		/// Enables OK only when the trimmed name is non-empty and either grid has a row. For
		/// example, a name of "  " disables it, while the name "Tools" with 0 apps and 2
		/// executables enables it.
		/// </summary>
		private void TreatBtnOK_()
		{
			string groupName = textboxGroupName_.TextBoxArea.Text;
			if (groupName != null && groupName.Trim() != string.Empty && gridExes_.DataRows.Count + gridApps_.DataRows.Count > 0)
			{
				btnOk_.Enabled = true;
				return;
			}
			btnOk_.Enabled = false;
		}

		private void btnOk_Click_(object sender, EventArgs e)
		{
			switch (workMode_)
			{
				case AppGroupEditorWorkMode.NewGroup:
				case AppGroupEditorWorkMode.EditGroup:
					ApplyGroupChanges_();
					// ApplyGroupChanges_ sets DialogResult to None for an invalid name, which
					// keeps the dialog open.
					if (DialogResult == DialogResult.None)
					{
						break;
					}
					Close();
					break;
			}
		}

		private void buttonRemove_Click_(object sender, EventArgs e)
		{
			// The removal tables are created on the first use, with the same schema as the current
			// tables.
			if (removeApps_ == null && currentApps_ != null)
			{
				removeApps_ = currentApps_.Clone();
			}
			if (removeExes_ == null && currentExes_ != null)
			{
				removeExes_ = currentExes_.Clone();
			}
			// When an application is selected, removing it after a Yes answer also removes every
			// executable it owns. Otherwise the single selected executable is removed.
			if (gridApps_.SelectedRows != null && gridApps_.SelectedRows.Count > 0)
			{
				Xceed.Grid.DataRow appRow = gridApps_.SelectedRows[0] as Xceed.Grid.DataRow;
				string question = string.Format("Are you sure you want to delete the {0} application?", appRow.Cells[GridsColumnNames.Name].Value.ToString());
				if (MessageBoxUtils.ShowYesNoQuestion(question, "Delete Confirmation") == DialogResult.No)
				{
					return;
				}
				object pk = appRow.Cells[GridsColumnNames.Pk].Value;
				if (pk != null)
				{
					for (int index = 0; index < gridExes_.DataRows.Count; index++)
					{
						Xceed.Grid.DataRow exeRow = gridExes_.DataRows[index];
						object appId = exeRow.Cells[GridsColumnNames.ApplicationId].Value;
						if (appId != null && appId.ToString() == pk.ToString())
						{
							removeExes_.ImportRow(exeRow.Tag as System.Data.DataRow);
							exeRow.EndEdit();
							// The post-decrement makes the loop re-check the row that shifts into
							// the freed index, so no neighbour is skipped.
							gridExes_.DataRows.RemoveAt(index--);
						}
					}
					removeApps_.ImportRow(appRow.Tag as System.Data.DataRow);
					gridApps_.DataRows.Remove(appRow);
				}
			}
			else
			{
				removeExes_.ImportRow(gridExes_.SelectedRows[0].Tag as System.Data.DataRow);
				gridExes_.SelectedRows[0].Remove();
			}
			TreatBtnOK_();
		}

		private void buttonOpen_Click_(object sender, EventArgs e)
		{
			// Executable selections clear the application selection, so with only an executable
			// selected this returns without showing anything.
			if (gridApps_.SelectedRows == null || gridApps_.SelectedRows.Count <= 0)
			{
				return;
			}
			Xceed.Grid.DataRow appRow = gridApps_.SelectedRows[0] as Xceed.Grid.DataRow;
			if (appRow != null)
			{
				ApplicationInformation information = new ApplicationInformation();
				// Passes the visible cells keyed by column title to the ApplicationInformation
				// dialog.
				IDictionary<string, string> details = DataRowToDictionary_(appRow);
				information.Init(policyMgr_, resourceManager_, details, appRow.Cells[GridsColumnNames.Name].Value.ToString());
				information.ShowDialog();
			}
		}

		/// <summary>
		/// Collects the Pk of every checked application and executable and asks the policy manager
		/// to move them into the chosen group. It then reloads, which clears and refills the
		/// uncategorized grids.
		/// </summary>
		private void btnAddToGroup_Click_(object sender, EventArgs e)
		{
			if (comboGroups_.SelectedItem == null)
			{
				return;
			}
			DataTable selectedApps = GetSelectedApps();
			DataTable selectedExes = GetSelectedExes();
			IList<object> appIds = new List<object>();
			IList<object> exeIds = new List<object>();
			if (selectedApps.Rows.Count > 0)
			{
				foreach (System.Data.DataRow row in selectedApps.Rows)
				{
					appIds.Add(row[GridsColumnNames.Pk]);
				}
			}
			if (selectedExes.Rows.Count > 0)
			{
				foreach (System.Data.DataRow row in selectedExes.Rows)
				{
					exeIds.Add(row[GridsColumnNames.Pk]);
				}
			}
			// Index 1 is the hidden Id column, because PopulateGroupsCombo_ adds Name first and Id
			// second.
			object groupId = comboGroups_.SelectedItem.Values[1];
			policyMgr_.MoveApplicationsToGroup(exeIds, appIds, groupId);
			RefreshData_();
		}

		private void comboGroups_Resize_(object sender, EventArgs e)
		{
			ResizeGroupPickCombo_();
		}

		/// <summary>
		/// Builds both selection tables on each call. The button is enabled only when a group is
		/// chosen and at least one row is checked.
		/// </summary>
		private void UpdateAddToGroupButton_()
		{
			if (comboGroups_.SelectedItem != null)
			{
				if (GetSelectedApps().Rows.Count > 0 || GetSelectedExes().Rows.Count > 0)
				{
					btnAddToGroup_.Enabled = true;
					return;
				}
			}
			btnAddToGroup_.Enabled = false;
		}

		private void comboGroups_SelectedItemChanged_(object sender, EventArgs e)
		{
			UpdateAddToGroupButton_();
		}

		/// <summary>
		/// Only the group modes have a name that gates OK.
		/// </summary>
		private void textboxGroupName_TextBoxArea_TextChanged_(object sender, EventArgs e)
		{
			switch (workMode_)
			{
				case AppGroupEditorWorkMode.NewGroup:
				case AppGroupEditorWorkMode.EditGroup:
					TreatBtnOK_();
					break;
			}
		}

		private void ApplicationGroupEditor_New_Resize(object sender, EventArgs e)
		{
			ResizeGrids_();
		}

		private void btnSearch_Click_(object sender, EventArgs e)
		{
			string filter = txtSearchBox_.Text;
			// Empty search text is ignored here. btnClear_ is the way to remove a filter.
			if (filter.Length > 0)
			{
				FilterGridsData_(filter);
			}
		}

		private void btnClear_Click_(object sender, EventArgs e)
		{
			txtSearchBox_.Text = string.Empty;
			FilterGridsData_(string.Empty);
		}

		/// <summary>
		/// The grid's current row is the one whose checkbox changed, so its stored bool is flipped.
		/// </summary>
		private void checkBox_ExeGridCheckChanged(object sender, EventArgs e)
		{
			UpdateGridCheckboxValue_(gridExes_);
		}

		/// <summary>
		/// After flipping the application's value, this copies it to every executable whose
		/// ApplicationId equals the application's Pk, so checking an application also checks its
		/// executables.
		/// </summary>
		private void checkBox_AppGridCheckChanged(object sender, EventArgs e)
		{
			UpdateGridCheckboxValue_(gridApps_);
			Xceed.Grid.DataRow appRow = gridApps_.CurrentRow as Xceed.Grid.DataRow;
			foreach (Xceed.Grid.DataRow exeRow in gridExes_.DataRows)
			{
				object appId = exeRow.Cells[GridsColumnNames.ApplicationId].Value;
				if (appId != null && appId.ToString() == appRow.Cells[GridsColumnNames.Pk].Value.ToString())
				{
					exeRow.Cells[GridsColumnNames.CheckBox].Value = appRow.Cells[GridsColumnNames.CheckBox].Value;
				}
			}
		}

		/// <summary>
		/// Pk values of every application row. Used only when creating a new group.
		/// </summary>
		private List<object> GetAllApps_()
		{
			List<object> ids = new List<object>();
			foreach (Xceed.Grid.DataRow row in gridApps_.DataRows)
			{
				ids.Add(row.Cells[GridsColumnNames.Pk].Value);
			}
			return ids;
		}

		private List<object> GetAllExes_()
		{
			List<object> ids = new List<object>();
			foreach (Xceed.Grid.DataRow row in gridExes_.DataRows)
			{
				ids.Add(row.Cells[GridsColumnNames.Pk].Value);
			}
			return ids;
		}

		/// <summary>
		/// Returns an empty list for a null or empty table.
		/// </summary>
		private static IList<object> GetObjectIdList_(DataTable table)
		{
			IList<object> ids = new List<object>();
			if (table != null && table.Rows.Count > 0)
			{
				foreach (System.Data.DataRow row in table.Rows)
				{
					ids.Add(row[GridsColumnNames.Pk]);
				}
			}
			return ids;
		}

		/// <summary>
		/// Returns the ids of selectedRows that are not in removeList, and removes from removeList
		/// the ids that are, so an add followed by a remove cancels out. For example, additions
		/// {3,5} and removals {5,9} give adds {3} and leave removals {9}. Matching uses
		/// object.Equals on the boxed values.
		/// </summary>
		private static IList<object> GetIdListToAdd_(DataTable selectedRows, ICollection<object> removeList)
		{
			IList<object> ids = new List<object>();
			if (selectedRows == null)
			{
				return ids;
			}
			foreach (System.Data.DataRow row in selectedRows.Rows)
			{
				object id = row[GridsColumnNames.Pk];
				if (removeList.Contains(id))
				{
					removeList.Remove(id);
				}
				else
				{
					ids.Add(id);
				}
			}
			return ids;
		}

		private void ApplyGroupChanges_()
		{
			string groupName = textboxGroupName_.TextBoxArea.Text;
			// An invalid name shows a message and sets DialogResult to None, so btnOk_Click_ does
			// not close the form.
			if (policyMgr_.IsValidDefName(groupName))
			{
				if (workMode_ == AppGroupEditorWorkMode.NewGroup)
				{
					List<object> apps = GetAllApps_();
					List<object> exes = GetAllExes_();
					// Creates the group from every Pk now in the grids. The mode then switches to
					// EditGroup, so a later apply commits changes to this group instead of
					// creating another one.
					currentGroup_ = policyMgr_.CreateNewApplicationGroup(apps, exes, groupName, descriptionLabel_.Description);
					workMode_ = AppGroupEditorWorkMode.EditGroup;
					return;
				}
				if (workMode_ == AppGroupEditorWorkMode.EditGroup)
				{
					currentGroup_.Name = groupName;
					currentGroup_.Description = descriptionLabel_.Description;
					IList<object> appsToRemove = GetObjectIdList_(removeApps_);
					IList<object> exesToRemove = GetObjectIdList_(removeExes_);
					IList<object> appsToAdd = GetIdListToAdd_(newApps_, appsToRemove);
					IList<object> exesToAdd = GetIdListToAdd_(newExes_, exesToRemove);
					// Commits only the net changes. The group returned by the policy manager
					// replaces currentGroup_.
					currentGroup_ = policyMgr_.CommitApplicationGroupChanges(currentGroup_, appsToAdd, appsToRemove, exesToAdd, exesToRemove);
				}
			}
			else
			{
				MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.InvalidDefName));
				DialogResult = DialogResult.None;
			}
		}

		/// <summary>
		/// EditGroup reloads its group and the uncategorized modes reload their fixed group, while
		/// NewGroup keeps the tables it already has. Only the uncategorized modes clear the grids
		/// before PopulateGrids_ appends rows.
		/// </summary>
		private void RefreshData_()
		{
			switch (workMode_)
			{
				case AppGroupEditorWorkMode.EditGroup:
					currentApps_ = policyMgr_.GetApplicationsInfoByGroup(currentGroup_.Id);
					currentExes_ = policyMgr_.GetExecutablesInfoByGroup(currentGroup_.Id);
					break;
				case AppGroupEditorWorkMode.AddUncategorizedToGroup:
				case AppGroupEditorWorkMode.EditUncategorizeApps:
					currentApps_ = policyMgr_.GetApplicationsInfoByGroup(UncategorizedApplicationsGroupId);
					currentExes_ = policyMgr_.GetExecutablesInfoByGroup(UncategorizedApplicationsGroupId);
					ClearGrids_();
					break;
				case AppGroupEditorWorkMode.NewGroup:
					break;
			}
			PopulateGrids_(currentApps_, currentExes_);
		}

		private void PopulateGroupsCombo_()
		{
			bool hasMore;
			uint totalCount;
			PolicyDefinition policyDefinition;
			// Requests the first chunk with size 1000. hasMore and totalCount are not read, so
			// only this chunk is listed.
			IList<DefItem> items = policyMgr_.GetAllDefItemsFirstChunk(ReservedDefinitions.ApplicationGroups, 1000, null, out hasMore, out totalCount, out policyDefinition);
			// Rebuilds the combo with a visible Name column and a hidden Id column. The display
			// shows the name, and free text is not accepted.
			comboGroups_.Columns.Clear();
			comboGroups_.Columns.Add(new Xceed.Editors.ColumnInfo("Name", typeof(string)));
			comboGroups_.Columns.Add(new Xceed.Editors.ColumnInfo("Id", typeof(object)));
			comboGroups_.Columns["Id"].Visible = false;
			comboGroups_.DisplayFormat = "%Name%";
			comboGroups_.TextBoxArea.ReadOnly = false;
			comboGroups_.AllowFreeText = false;
			foreach (DefItem item in items)
			{
				ApplicationGroup group = new ApplicationGroup(item);
				comboGroups_.Items.Add(new object[] { group.Name, group.Id });
			}
			ResizeGroupPickCombo_();
		}

		private void ResizeGroupPickCombo_()
		{
			// The drop-down is as wide as the text area plus its button and tall enough for every
			// item plus 5 pixels. For example, 4 items of 20 pixels give a height of 85.
			comboGroups_.DropDownControl.Width = comboGroups_.TextBoxArea.Width + comboGroups_.DropDownButton.Width;
			comboGroups_.DropDownControl.Height = comboGroups_.ItemHeight * comboGroups_.Items.Count + 5;
		}

		private void ClearGrids_()
		{
			// The selection handlers are detached while the rows are cleared, so clearing does not
			// run them, and then reattached.
			gridExes_.SelectedRowsChanged -= new EventHandler(gridExes_SelectedRowsChanged_);
			gridApps_.SelectedRowsChanged -= new EventHandler(gridApps_SelectedRowsChanged_);
			gridApps_.DataRows.Clear();
			gridExes_.DataRows.Clear();
			gridExes_.SelectedRowsChanged += new EventHandler(gridExes_SelectedRowsChanged_);
			gridApps_.SelectedRowsChanged += new EventHandler(gridApps_SelectedRowsChanged_);
		}

		private static void ResizeGridColumns_(GridControl grid)
		{
			// Space is the client width minus 30 for a visible checkbox and minus two borders.
			// Each other column gets its Tag as a percentage. For example, 410 - 30 - 2 = 378, and
			// a 20% column gets 378*20/100 = 75 by integer division. Hidden columns have a null
			// Tag, which Convert.ToInt32 turns into 0, so their width is 0.
			int width = grid.ClientRectangle.Width - (grid.Columns[GridsColumnNames.CheckBox].Visible ? 30 : 0);
			width -= SystemInformation.BorderSize.Width * 2;
			foreach (Column column in grid.Columns)
			{
				if (column.FieldName != GridsColumnNames.CheckBox)
				{
					decimal columnWidth = (decimal)(width * Convert.ToInt32(column.Tag) / 100);
					column.Width = Convert.ToInt32(Math.Floor(columnWidth));
				}
			}
		}

		/// <summary>
		/// Appends one grid row per source row. A null table is skipped.
		/// </summary>
		private void PopulateGrids_(DataTable newApps, DataTable newExes)
		{
			if (newApps != null)
			{
				foreach (System.Data.DataRow row in newApps.Rows)
				{
					AddNewAppRow_(gridApps_, row, new EventHandler(checkBox_AppGridCheckChanged));
				}
			}
			if (newExes != null)
			{
				foreach (System.Data.DataRow row in newExes.Rows)
				{
					AddNewExeRow_(gridExes_, row, new EventHandler(checkBox_ExeGridCheckChanged));
				}
			}
		}

		private void FilterExecutablesForApp_(string appId)
		{
			// An empty id hides every executable. Otherwise only the rows owned by that
			// application are shown.
			if (appId == string.Empty)
			{
				foreach (Xceed.Grid.DataRow row in gridExes_.DataRows)
				{
					row.Visible = false;
				}
			}
			else
			{
				foreach (Xceed.Grid.DataRow row in gridExes_.DataRows)
				{
					object rowAppId = row.Cells[GridsColumnNames.ApplicationId].Value;
					if (rowAppId != null && rowAppId.ToString() == appId)
					{
						row.Visible = true;
					}
					else
					{
						row.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Flips the bool in the current row's CheckBox cell, which InitCheckBoxCell_ starts at
		/// false.
		/// </summary>
		private static void UpdateGridCheckboxValue_(GridControl grid)
		{
			Xceed.Grid.DataRow row = grid.CurrentRow as Xceed.Grid.DataRow;
			if (row != null)
			{
				row.Cells[GridsColumnNames.CheckBox].Value = !(bool)row.Cells[GridsColumnNames.CheckBox].Value;
			}
		}

		/// <summary>
		/// Each row gets its own checkbox editor, and the given handler is attached to its change
		/// event.
		/// </summary>
		private static GridCheckBox CreateRowCheckBox_(EventHandler checkboxChangeEvent)
		{
			GridCheckBox checkBox = new GridCheckBox();
			checkBox.Size = new System.Drawing.Size(10, 10);
			checkBox.ThreeState = false;
			checkBox.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
			checkBox.CheckedChanged += checkboxChangeEvent;
			return checkBox;
		}

		private static void InitCheckBoxCell_(Xceed.Grid.DataRow row, GridCheckBox checkBox)
		{
			Cell cell = row.Cells[GridsColumnNames.CheckBox];
			cell.Value = false;
			cell.ReadOnly = false;
			cell.WordWrap = false;
			cell.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
			cell.VerticalAlignment = Xceed.Grid.VerticalAlignment.Center;
			cell.CellEditor = checkBox;
		}

		/// <summary>
		/// Copies the app source columns into the cells, converting pk to int. Tag keeps the source
		/// row, which GetSelectedApps and Remove import later.
		/// </summary>
		private static void AddNewAppRow_(GridControl grid, System.Data.DataRow appInfo, EventHandler checkboxChangeEvent)
		{
			Xceed.Grid.DataRow row = grid.DataRows.AddNew();
			row.BeginEdit();
			InitCheckBoxCell_(row, CreateRowCheckBox_(checkboxChangeEvent));
			row.Cells[GridsColumnNames.Pk].Value = Convert.ToInt32(appInfo["pk"]);
			row.Cells[GridsColumnNames.Name].Value = Convert.ToString(appInfo["ProductName"]);
			row.Cells[GridsColumnNames.Vendor].Value = Convert.ToString(appInfo["Manufacturer"]);
			row.Cells[GridsColumnNames.Version].Value = Convert.ToString(appInfo["ProductVersion"]);
			row.Cells[GridsColumnNames.InstallationType].Value = GetInstallerType_(Convert.ToString(appInfo["Type"]));
			row.Cells[GridsColumnNames.WebSite].Value = Convert.ToString(appInfo["Website"]);
			row.Tag = appInfo;
			row.EndEdit();
		}

		/// <summary>
		/// Enum.Parse accepts a member name or a number. It throws ArgumentException for unknown
		/// text, and any value other than the three handled ones throws an Exception.
		/// </summary>
		private static string GetInstallerType_(string type)
		{
			switch ((InstallerType)Enum.Parse(typeof(InstallerType), type))
			{
				case InstallerType.MSI:
					return "MSI";
				case InstallerType.Other:
					return "Other";
				case InstallerType.Registry:
					return "Registry";
				default:
					throw new Exception("Invalid installer type");
			}
		}

		private static void AddNewExeRow_(GridControl grid, System.Data.DataRow appInfo, EventHandler checkboxChangeEvent)
		{
			Xceed.Grid.DataRow row = grid.DataRows.AddNew();
			row.BeginEdit();
			InitCheckBoxCell_(row, CreateRowCheckBox_(checkboxChangeEvent));
			row.Cells[GridsColumnNames.Pk].Value = Convert.ToInt32(appInfo["Pk"]);
			// DBNull is not null, so the string check is the one that skips empty values. DataRow
			// lookup by name ignores case, so both spellings reach the same column.
			if (appInfo["ApplicationId"] != null && Convert.ToString(appInfo["applicationid"]) != string.Empty)
			{
				row.Cells[GridsColumnNames.ApplicationId].Value = Convert.ToInt32(appInfo["applicationid"]);
			}
			// Shows only the file name, for example "dir\\app.exe" becomes "app.exe".
			row.Cells[GridsColumnNames.Name].Value = Path.GetFileName(Convert.ToString(appInfo["Name"]));
			row.Cells[GridsColumnNames.Vendor].Value = Convert.ToString(appInfo["CompanyName"]);
			row.Cells[GridsColumnNames.Version].Value = Convert.ToString(appInfo["ProductVersion"]);
			row.Cells[GridsColumnNames.Signed].Value = SetSignedValue_(Convert.ToString(appInfo["IssuedBy"]));
			row.Cells[GridsColumnNames.SignatureIssuedTo].Value = Convert.ToString(appInfo["IssuedTo"]);
			row.Tag = appInfo;
			row.EndEdit();
		}

		/// <summary>
		/// Returns "Y" when any issuer text is present, otherwise "N".
		/// </summary>
		private static string SetSignedValue_(string issuedBy)
		{
			if (!string.IsNullOrEmpty(issuedBy))
			{
				return "Y";
			}
			return "N";
		}

		/// <summary>
		/// Records the filter so UpdateClearButton_ can enable Clear, then applies it to both
		/// grids.
		/// </summary>
		private void FilterGridsData_(string filter)
		{
			currentFilter_ = filter;
			UpdateClearButton_();
			FilterSingleGridsData_(gridApps_, filter);
			FilterSingleGridsData_(gridExes_, filter);
		}

		/// <summary>
		/// An empty filter shows every row. Otherwise a row stays visible only if it matches.
		/// </summary>
		private static void FilterSingleGridsData_(GridControl grid, string filter)
		{
			foreach (Xceed.Grid.DataRow row in grid.DataRows)
			{
				row.Visible = filter == string.Empty || checkRowMatch_(row, filter);
			}
		}

		private void UpdateClearButton_()
		{
			btnClear_.Enabled = currentFilter_ != string.Empty;
		}

		/// <summary>
		/// Does a case-insensitive substring search over the visible columns from index 1, skipping
		/// the checkbox at index 0. Hidden Pk and ApplicationId never match. For example, "tool"
		/// matches the Name "ToolBox".
		/// </summary>
		private static bool checkRowMatch_(Xceed.Grid.DataRow row, string filter)
		{
			if (filter.Length <= 0)
			{
				return false;
			}
			bool matches = false;
			string lowerFilter = filter.ToLower();
			for (int index = 1; index < row.GridControl.Columns.Count; index++)
			{
				if (row.GridControl.Columns[index].Visible)
				{
					string value = Convert.ToString(row.Cells[index].Value);
					if (value.Length > 0 && value.ToLower().Contains(lowerFilter))
					{
						matches = true;
						break;
					}
				}
			}
			return matches;
		}

		private void InitGrids_()
		{
			// Checkboxes are visible only in the uncategorized modes. The column is still added in
			// every mode, so the CheckBox cell always exists.
			bool withCheckBox = workMode_ != AppGroupEditorWorkMode.EditGroup && workMode_ != AppGroupEditorWorkMode.NewGroup;
			InstallAppGridColumns_(gridApps_, withCheckBox);
			InstallExeGridColumns_(gridExes_, withCheckBox);
			gridExes_.SelectedRowsChanged += new EventHandler(gridExes_SelectedRowsChanged_);
			gridApps_.SelectedRowsChanged += new EventHandler(gridApps_SelectedRowsChanged_);
		}

		private void ResizeGrids_()
		{
			ResizeGridColumns_(gridApps_);
			ResizeGridColumns_(gridExes_);
		}

		/// <summary>
		/// A null Tag gives these columns a width of 0 in ResizeGridColumns_, and a hidden column
		/// is skipped by checkRowMatch_.
		/// </summary>
		private static void AddHiddenColumn_(GridControl grid, string name, Type type)
		{
			Column column = new Column(name, type);
			column.Title = string.Empty;
			column.Visible = false;
			column.ReadOnly = true;
			column.Tag = null;
			grid.Columns.Add(column);
		}

		/// <summary>
		/// Fixed at 30 pixels, matching the 30 that ResizeGridColumns_ subtracts when the column is
		/// visible. Scrollbars are turned off for the grid.
		/// </summary>
		private static void AddCheckBoxColumn_(GridControl grid, bool bWithCheckBox)
		{
			grid.AllowCellNavigation = true;
			grid.ScrollBars = GridScrollBars.None;
			Column column = new Column(GridsColumnNames.CheckBox, typeof(bool));
			column.Title = string.Empty;
			column.Visible = bWithCheckBox;
			column.ReadOnly = false;
			column.Tag = null;
			column.Width = 30;
			grid.Columns.Add(column);
		}

		/// <summary>
		/// Single-click edit lets one click toggle a checkbox. Single selection matches the
		/// handlers' use of SelectedRows[0].
		/// </summary>
		private static void FinishGridSetup_(GridControl grid)
		{
			ControlUtils.SetGridStyle(grid);
			grid.SingleClickEdit = true;
			grid.AllowCellNavigation = true;
			grid.SelectionMode = System.Windows.Forms.SelectionMode.One;
		}

		/// <summary>
		/// Column order: CheckBox at 0, Pk at 1, then the visible columns, whose percentages
		/// 40+20+15+15+10 add up to 100.
		/// </summary>
		private void InstallAppGridColumns_(GridControl grid, bool bWithCheckBox)
		{
			AddCheckBoxColumn_(grid, bWithCheckBox);
			AddHiddenColumn_(grid, GridsColumnNames.Pk, typeof(int));
			addColumn_(grid, GridsColumnNames.Name, 40);
			addColumn_(grid, GridsColumnNames.Vendor, 20);
			addColumn_(grid, GridsColumnNames.Version, 15);
			addColumn_(grid, GridsColumnNames.InstallationType, 15);
			addColumn_(grid, GridsColumnNames.WebSite, 10);
			FinishGridSetup_(grid);
		}

		/// <summary>
		/// The executables grid also hides ApplicationId. Its visible percentages 20+30+15+10+25
		/// add up to 100.
		/// </summary>
		private void InstallExeGridColumns_(GridControl grid, bool bWithCheckBox)
		{
			AddCheckBoxColumn_(grid, bWithCheckBox);
			AddHiddenColumn_(grid, GridsColumnNames.Pk, typeof(int));
			AddHiddenColumn_(grid, GridsColumnNames.ApplicationId, typeof(int));
			addColumn_(grid, GridsColumnNames.Name, 20);
			addColumn_(grid, GridsColumnNames.Vendor, 30);
			addColumn_(grid, GridsColumnNames.Version, 15);
			addColumn_(grid, GridsColumnNames.Signed, 10);
			addColumn_(grid, GridsColumnNames.SignatureIssuedTo, 25);
			FinishGridSetup_(grid);
		}

		/// <summary>
		/// tag is the column's share of the width in percent. The title comes from the prefixed
		/// resource key.
		/// </summary>
		private void addColumn_(GridControl grid, string name, int tag)
		{
			Column column = new Column(name);
			column.Title = LocalizationUtils.GetString(resourceManager_, Strings.ApplicationInfoFieldLocalizationPrefix + name);
			column.Visible = true;
			column.ReadOnly = true;
			column.Tag = tag;
			grid.Columns.Add(column);
		}

		/// <summary>
		/// Keys are column titles and values are cell text for visible cells only. A repeated title
		/// keeps the last value.
		/// </summary>
		private static IDictionary<string, string> DataRowToDictionary_(Xceed.Grid.DataRow dr)
		{
			IDictionary<string, string> values = new Dictionary<string, string>();
			for (int index = 0; index < dr.Cells.Count; index++)
			{
				if (dr.Cells[index].Visible)
				{
					values[dr.GridControl.Columns[index].Title] = dr.Cells[index].Value.ToString();
				}
			}
			return values;
		}

		/// <summary>
		/// Imports copies of every source row without any duplicate check, so merging the same rows
		/// twice leaves two copies.
		/// </summary>
		private static void MergeIntoDataTable_(DataTable target, DataTable source)
		{
			foreach (System.Data.DataRow row in source.Rows)
			{
				target.ImportRow(row);
			}
		}
	}
}
