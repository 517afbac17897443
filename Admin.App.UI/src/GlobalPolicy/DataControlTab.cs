/*
 * Edits the ordered list of data sensitivity levels in a grid and writes it back into the global
 * settings policy body under one key. LoadSettingsPolicyCore parses the stored XML into a
 * SensitivityLevelsConfig and adds one row per level, along with the classification rules whose
 * level name matches that level. Add, Edit, Delete and the move buttons change the rows and keep
 * priorities running from 1 to the row count, and each name edit is checked when its cell leaves
 * edit. Deletions are recorded in sensitivityChanges_ as they happen. Save rebuilds the config
 * from the grid, stores its XML and adds renames to the same map, and SaveCompleted hands that map
 * to the invoker. BeforeSave rejects a grid that holds two rows with exactly the same name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Xceed.Grid;
using Xceed.Grid.Viewers;

using Syncfusion.Windows.Forms.Tools;

using Caltavex.Utils.Resources;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Features;

using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy;

namespace Caltavex.Protector.Admin.App.UI.GlobalPolicy
{
    /// <summary>
    /// Settings tab that edits the ordered data sensitivity levels and records renames and
    /// deletions for the classification rules that use them.
    /// </summary>
    public class DataControlTab : BaseClientSettingsTab
    {
        /// <summary>
        /// Key of this tab's XML in globalSettingsPolicyBody_.
        /// </summary>
        private static readonly string CONFIG_NAME = SettingsPolicyProperties.ContentInspection.SensitivityLevel.ToString();
        /// <summary>
        /// Validate_ compares with a strict greater-than, so a 254-character name passes and a
        /// 255-character name is rejected.
        /// </summary>
        private const int MAX_SENSITIVITY_NAME_LENGTH = 254;

        /// <summary>
        /// Keys looked up through LocalizationUtils.GetString with resourceManager_ for the
        /// captions, buttons, column titles and message box texts of this tab.
        /// </summary>
        private enum Strings
        {
            TabTitle,
            SensitivityLevelsTitle,
            SensitivityLevelsDesc,
            SensitivityLevelsDesc2,
            SensitivityLevelsLearnMore,
            SensitivityLevelsNote,

            UpButton,
            DownButton,
            AddButton,
            EditButton,
            DeleteButton,

            PriorityColumn,
            NameColumn,
            ClassificationsColumn,

            DeleteLevelTitle,
            DeleteLevelText,
            NameAlreadyExistsTitle,
            NameAlreadyExistsText,

            DefaultSensitiviyText,
            DataControlTabErrorTitle,
            DataControlTabErrorSaveText,
            ValueTooLongText,
            ValueTooLongTitle
        }

        /// <summary>
        /// Cell keys of the three grid columns, matching the names given to Column.Initialize in
        /// InitializeComponent. Only OnDeleteButtonClick_ uses them; the other methods write the
        /// same literals directly.
        /// </summary>
        private static class Columns
        {
            public const string PRIORITY = "Priority";
            public const string NAME = "Name";
            public const string CLASSIFICATIONS = "Classifications";
        }

        /// <summary>
        /// Read by GetClassificationsForSensitivityLevel_ while rows are loaded, so it holds
        /// whatever the Context setter last stored.
        /// </summary>
        private IPolicyManager policyManager_;
        /// <summary>
        /// Maps an old level name to its new name, or to null when the level was deleted.
        /// </summary>
        private readonly Dictionary<string, string> sensitivityChanges_;
        /// <summary>
        /// Parsed at load and reused at save, where Save clears and refills its Levels. It is null
        /// before a load and after a failed one.
        /// </summary>
        private SensitivityLevelsConfig originalConfig_;
        /// <summary>
        /// Localized base text for new level names, read in Initialize. OnAddButtonClick_ builds
        /// numbered variants from it.
        /// </summary>
        private string defaultSensitivityText_;
        /// <summary>
        /// Created in the constructor and used only by SaveCompleted.
        /// </summary>
        private PolicyWorldFeaturesInvoker invoker_;
        
        /// <summary>
        /// Shows the rules held in a Classifications cell as a comma-separated list of names. A
        /// non-cell or an empty or null collection shows as empty text.
        /// </summary>
        private class ClassificationsViewerManager : CellViewerManager
        {
            /// <summary>
            /// The value argument is not used; the text always comes from the Value of the cell
            /// passed as gridElement.
            /// </summary>
            protected override string GetTextCore(object value, CellTextFormatInfo formatInfo, GridElement gridElement)
            {
                var cell = gridElement as Cell;
                if (cell == null)
                {
                    return string.Empty;
                }

                var rules = cell.Value as ICollection<ClassificationRule>;
                if (rules == null || rules.Count == 0)
                {
                    return string.Empty;
                }

                var result = new StringBuilder();
                foreach (var rule in rules)
                {
                    result.AppendFormat("{0}, ", rule.Name);
                }

                if (result.Length > 0)
                {
                    // Drops the trailing ", " separator, so rules A and B display as "A, B".
                    result.Remove(result.Length - 2, 2);
                }

                return result.ToString();
            }

            public ClassificationsViewerManager()
            {
            }
        }

        /// <summary>
        /// sensitivityChanges_ and invoker_ are created here, so they exist before any load, edit
        /// or save.
        /// </summary>
        public DataControlTab() : base()
        {
            InitializeComponent();
            // Computed from the designer layout and recomputed in OnResize and OnFontChanged.
            AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);            
            sensitivityChanges_ = new Dictionary<string, string>();
            invoker_ = new PolicyWorldFeaturesInvoker();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Every caption below replaces the designer text with its localized string, so the
            // designer texts show only until Initialize runs.
            tabName_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.TabTitle);
            dataSensitivityLevelsTitle_.Caption = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.SensitivityLevelsTitle);            
            lblSensitivityLevelDesc_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.SensitivityLevelsDesc);
            lblSensitivityLevelDesc2_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.SensitivityLevelsDesc2);
            linkLearnMore_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.SensitivityLevelsLearnMore);
            lblSensitivityLevelNote_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.SensitivityLevelsNote);
            // Points the link at the data sensitivity help topic instead of the general topic set
            // in InitializeComponent.
            linkLearnMore_.HelpTopic = HelpTopics.PolicyWorld.SettingsPolicy.DataSensitivityLink;            
                        
            btnMoveUp_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.UpButton);
            btnMoveDown_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DownButton);
            btnAdd_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.AddButton);
            btnEdit_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EditButton);
            btnDelete_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DeleteButton);

            colPriority_.Title = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.PriorityColumn);            
            colName_.Title = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.NameColumn);
            colClassifications_.Title = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.ClassificationsColumn);

            // Read here rather than in the constructor because it needs resourceManager_, which
            // the statements above also use.
            defaultSensitivityText_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DefaultSensitiviyText);
        }

        public override Dictionary<PolicyPropertiesContextItems, object> Context
        {
            set
            {
                // Calls base.Context first, then reads the policy manager from the same
                // dictionary.
                base.Context = value;
                // The as-cast leaves null when the context has no policy manager.
                // GetClassificationsForSensitivityLevel_ uses this field.
                policyManager_ = value[PolicyPropertiesContextItems.PolicyManager] as IPolicyManager;
            }
        }

        public override string HelpTopic
        {
            get
            {
                return HelpTopics.PolicyWorld.SettingsPolicy.DataControlTab;
            }
        }

        public override bool Editable
        {
            set
            {
                base.Editable = value;

                // &= only ever turns these off. Their enabling depends on the selection, which
                // OnSelectedRowChanged_ sets. Add does not depend on the selection, so it is set
                // directly.
                btnMoveUp_.Enabled &= value;
                btnMoveDown_.Enabled &= value;
                btnAdd_.Enabled = value;
                btnEdit_.Enabled &= value;
                btnDelete_.Enabled &= value;
                // OnSelectedRowChanged_ reads ReadOnly as its editability flag, so later selection
                // changes also follow this value.
                levelsGrid_.ReadOnly = !value;
            }
        }

        public override bool BeforeSave()
        {
            var levels = new List<string>();
            foreach (DataRow row in levelsGrid_.DataRows)
            {
                // The name is read back from the constructed SensitivityLevel rather than straight
                // from the cell. Validate_ compares names case-insensitively during edits, while
                // this check compares them exactly.
                var level = new SensitivityLevel(GetRowPriority_(row), GetRowName_(row), row.Tag as DataLabelTemplate);
                // Exact, case-sensitive comparison over the whole list. The first repeat shows the
                // error and returns false.
                if (levels.Contains(level.Name))
                {
                    MessageBox.Show(
                        this,
                        LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DataControlTabErrorSaveText),
                        LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DataControlTabErrorTitle),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    return false;
                }

                levels.Add(level.Name);
            }

            // An empty grid passes.
            return true;
        }

        public override void Save()
        {            
            // Skips both the rebuild and the rename scan, so sensitivityChanges_ then holds only
            // deletions made in the grid.
            if (originalConfig_ == null)
            {
                base.Save();
                return;
            }

            // The config object is refilled from the grid rows before ToXml, so grid order and
            // priorities are what gets stored.
            originalConfig_.Levels.Clear();
            foreach(DataRow row in levelsGrid_.DataRows)
            { 
                originalConfig_.Levels.Add(new SensitivityLevel(
                    GetRowPriority_(row), GetRowName_(row), row.Tag as DataLabelTemplate));
            }

            // Overwrites this tab's entry in the policy body before base.Save runs.
            globalSettingsPolicyBody_[CONFIG_NAME] = originalConfig_.ToXml();

            // Runs after the levels are rebuilt and only collects renames. SaveCompleted passes
            // them to the classification rules.
            UpdateClassificationsSensitivityName_();

            base.Save();
        }

        public override void SaveCompleted()
        {
            try
            {
                // The map holds deletions recorded in OnDeleteButtonClick_ and renames added by
                // Save.
                if (sensitivityChanges_.Count > 0)
                {
                    // Nothing is sent when there are no renames or deletions. Failures are logged
                    // and not rethrown.
                    invoker_.UpdateClassificationSensitivity(sensitivityChanges_);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged through tracer_ and the save continues.
                tracer_.Error(ex, "DataControlTab - SaveCompleted Error");
            }
        }

        protected override void LoadSettingsPolicyCore()
        {
            base.LoadSettingsPolicyCore();
            
            try
            {
                // Convert.ToString gives an empty string for a null entry. Any exception from
                // parsing or from adding rows goes to the catch below.
                originalConfig_ = new SensitivityLevelsConfig(Convert.ToString(globalSettingsPolicyBody_[CONFIG_NAME]));
                foreach (var level in originalConfig_.Levels)
                {
                    // Rows are added in Levels order but shown in Priority order, because the grid
                    // sorts on colPriority_. Each row keeps the rules gathered under its loaded
                    // name, and UpdateClassificationsSensitivityName_ compares against that name
                    // later.
                    AddSensitivityLevelRow_(level.Template, level.Priority, level.Name, GetClassificationsForSensitivityLevel_(level.Name));
                }

                // Sets button state for the freshly loaded grid.
                OnSelectedRowChanged_(this, EventArgs.Empty);
            }
            catch (Exception ex) 
            {
                tracer_.Error(ex, @"Error while loading data sensitivity levels config");
                // On any load error the grid is emptied rather than left with part of the list,
                // and the stored levels are left as they are on save.
                originalConfig_ = null;
                // Also removes the rows that were added before the failure.
                levelsGrid_.DataRows.Clear();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The move buttons share one width, and Add, Edit and Delete share another.
            LayoutXPButton.SetButtonsWidthToMax(btnMoveUp_, btnMoveDown_);
            LayoutXPButton.SetButtonsWidthToMax(btnAdd_, btnEdit_, btnDelete_);

            // The header row allows no column reorder or sort, so the ascending Priority sort set
            // in InitializeComponent stays the only ordering.
            var cmr = new ColumnManagerRow();
            cmr.AllowColumnReorder = false;
            cmr.AllowSort = false;
            levelsGrid_.FixedHeaderRows.Add(cmr);

            // Replaces the default cell text with the comma-separated rule names.
            colClassifications_.CellViewerManager = new ClassificationsViewerManager();

            ControlUtils.SetGridStyle(levelsGrid_);
            // Single selection, so the handlers read only SelectedRows[0].
            levelsGrid_.SelectionMode = SelectionMode.One;
            levelsGrid_.AllowCellNavigation = true;
            // A single click puts an editable cell into edit. Only Name cells accept edits,
            // because AddSensitivityLevelRow_ makes the other two cells read-only.
            levelsGrid_.SingleClickEdit = true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);

            // Widens the Classifications column so the columns fill the grid after a resize.
            AdjustColumnWidths_();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // Font changes alter the label sizes, so the scroll minimum is recomputed here too.
            AutoScrollMinSize = LayoutUtils.GetMinimumLayoutSize(contentsPanelLayout_);
        }

        private void OnUpButtonClick_(object sender, EventArgs e)
        {
            // Guards against a click arriving with no selection.
            if (levelsGrid_.SelectedRows.Count == 0)
            {
                return;
            }

            // Moving up lowers the priority number by 1. ReorderRow_ does no bounds check and
            // relies on the button state.
            ReorderRow_((DataRow)levelsGrid_.SelectedRows[0], false);
        }

        private void OnDownButtonClick_(object sender, EventArgs e)
        {
            if (levelsGrid_.SelectedRows.Count == 0)
            {
                return;
            }

            ReorderRow_((DataRow)levelsGrid_.SelectedRows[0], true);
        }        

        private void OnAddButtonClick_(object sender, EventArgs e)
        {
            // Starts at 1, so the first numbered candidate is "(1)".
            var index = 1;
            var newValue = defaultSensitivityText_;
            // For example, with rows "T" and "T (1)" and default text T, the loop tries "T"
            // (taken), then "T (1)" (taken), then "T (2)", which is free.
            while (Exists_(newValue))
            {
                // Tries the default text, then "text (1)", "text (2)" and so on, until no row name
                // contains the candidate.
                newValue = string.Format("{0} ({1})", defaultSensitivityText_, index);
                ++index;
            }

            // Count + 1 gives the new level the largest number, which is the lowest level since 1
            // is the highest.
            var priority = levelsGrid_.DataRows.Count + 1;
            // A new level gets an empty DataLabelTemplate and no rules. Its Classifications cell
            // stays null, so the rename scan skips it.
            var row = AddSensitivityLevelRow_(new DataLabelTemplate(), priority, newValue, null);

            // The new row becomes the only selection and its Name cell enters edit, so the user
            // can type at once, and the edit goes through cell_LeavingEdit.
            levelsGrid_.SelectedRows.Clear();
            row.IsSelected = true;
            row.Cells["Name"].EnterEdit();
        }

        private void cell_LeavingEdit(object sender, LeavingEditEventArgs e)
        {
            var cell = sender as Cell;
            // Validate_ has already shown its message when it returns false.
            bool isValid = Validate_(cell, e.NewValue.ToString());
            if (!isValid)
            {
                // Restoring the cell's current value discards the rejected edit.
                e.NewValue = cell.Value;
            }
        }

        /// <summary>
        /// Checks the length first, then duplicates among the other rows. An empty name passes
        /// unless another row's name is also empty.
        /// </summary>
        private bool Validate_(Cell cell, string newValue)
        {
            // Names longer than 254 characters are rejected.
            if (newValue.Length > MAX_SENSITIVITY_NAME_LENGTH)
            {
                MessageBox.Show(
                    this, 
                    LocalizationUtils.GetString<Strings>(resourceManager_, Strings.ValueTooLongText),
                    LocalizationUtils.GetString<Strings>(resourceManager_, Strings.ValueTooLongTitle),
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Error);

                return false;
            }

            foreach (DataRow row in levelsGrid_.DataRows)
            {
                // Case-insensitive, and the edited row is skipped so confirming its own name
                // passes.
                if (row != cell.ParentRow && string.Compare(GetRowName_(row), newValue, true) == 0)
                {
                    MessageBox.Show(
                        this,
                         LocalizationUtils.GetString<Strings>(resourceManager_, Strings.NameAlreadyExistsText),
                        LocalizationUtils.GetString<Strings>(resourceManager_, Strings.NameAlreadyExistsTitle),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Used only by OnAddButtonClick_. Contains is case-sensitive, unlike the comparison in
        /// Validate_.
        /// </summary>
        private bool Exists_(string rowToCheck)
        {
            foreach (DataRow row in levelsGrid_.DataRows)
            {
                // Substring match, so a candidate also counts as taken when it appears inside a
                // longer name.
                if (GetRowName_(row).Contains(rowToCheck))
                {
                    return true;
                }                
            }

            return false;
        }

        private void OnEditButtonClick_(object sender, EventArgs e)
        {
            if (levelsGrid_.SelectedRows.Count == 0)
            {
                return;
            }

            var row = (DataRow)levelsGrid_.SelectedRows[0];
            // The edited name is validated when the cell leaves edit, the same as a name typed
            // after Add.
            row.Cells["Name"].EnterEdit();
        }

        private void OnDeleteButtonClick_(object sender, EventArgs e)
        {
            // Asks for confirmation first; the selection is read only after OK.
            var result = MessageBox.Show(
                this, 
                LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DeleteLevelText),
                LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DeleteLevelTitle),
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Warning);

            if (result != DialogResult.OK)
            {
                return;
            }

            // The button is enabled only when a row is selected, and OnSelectedRowChanged_
            // controls that state.
            var row = (CellRow)levelsGrid_.SelectedRows[0];
            // The old name maps to null to record the deletion for SaveCompleted. Name and
            // priority are read before Remove, because the row's cells are not used after it is
            // removed.
            sensitivityChanges_[row.Cells[Columns.NAME].Value.ToString()] = null;
            var priority = GetRowPriority_(row);            
            row.Remove();

            // Runs after Remove, so the removed row is no longer in DataRows and does not get
            // renumbered.
            RaisePriorities_(priority);            
            // Marks the settings as changed for the deletion itself.
            OnSettingsChanged_();
        }

        private void OnSelectedRowChanged_(object sender, EventArgs e)
        {
            // The grid's ReadOnly flag, set by the Editable setter, decides whether edit buttons
            // may be turned on.
            bool isEditable = !levelsGrid_.ReadOnly;

            if (levelsGrid_.SelectedRows.Count == 0)
            {
                // With no selection, only Edit and Delete are turned off; the move buttons keep
                // their previous state.
                btnEdit_.Enabled = btnDelete_.Enabled = false;
                return;
            }

            btnEdit_.Enabled = btnDelete_.Enabled = isEditable;

            var row = (DataRow)levelsGrid_.SelectedRows[0];
            // Up is disabled for priority 1 and Down for the last priority.
            btnMoveUp_.Enabled = ! levelsGrid_.ReadOnly && GetRowPriority_(row) > 1;
            // With three rows, a row at 1 gets only Down, a row at 3 only Up, and a row at 2 both.
            btnMoveDown_.Enabled = isEditable && GetRowPriority_(row) < levelsGrid_.DataRows.Count;
        }

        private void RaisePriorities_(int fromPriority)
        {
            // Brackets the renumbering so the sorted grid sees all changes together.
            levelsGrid_.BeginInit();

            foreach(DataRow row in levelsGrid_.DataRows)
            {
                int rowPriority = GetRowPriority_(row);
                // Rows above the removed one keep their numbers.
                if (rowPriority >= fromPriority)
                {
                    // Closes the gap left by the removed row. Deleting priority 2 from 1..4 turns
                    // 3 into 2 and 4 into 3, keeping priorities contiguous from 1.
                    row.Cells["Priority"].Value = rowPriority - 1;
                }
            }

            levelsGrid_.EndInit();
        }

        /// <summary>
        /// Swaps priorities with the neighbour: moving the row at 3 up gives it 2 and gives the row
        /// that held 2 the value 3. This relies on priorities being unique and contiguous, and on
        /// the move buttons being disabled at 1 and at the row count.
        /// </summary>
        private void ReorderRow_(CellRow row, bool moveDown)
        {
            // BeginInit/EndInit brackets the priority writes so the grid, sorted on Priority,
            // takes both changes together.
            levelsGrid_.BeginInit();

            // Moving down adds 1 because a larger number is a lower level.
            var basicDirection = moveDown ? 1 : -1;
            var requestedPriority = GetRowPriority_(row) + basicDirection;
            row.Cells["Priority"].Value = requestedPriority;

            foreach(DataRow otherRow in levelsGrid_.DataRows)
            {
                if (otherRow == row)
                {
                    continue;
                }

                var otherRowPriority = GetRowPriority_(otherRow);
                if (otherRowPriority == requestedPriority)
                {
                    // The neighbour takes the moved row's old number. The loop stops at the first
                    // match because priorities are unique.
                    otherRow.Cells["Priority"].Value = otherRowPriority - basicDirection;
                    break;
                }
            }

            levelsGrid_.EndInit();
            // The moved row is selected again, which also raises SelectedRowsChanged and refreshes
            // the button state for its new position.
            levelsGrid_.SelectedRows.Clear();
            row.IsSelected = true;
        }

        private void AdjustColumnWidths_()
        {
            // Sum of all column widths, including the current Classifications width.
            int currentWidth = 0;
            foreach (Column clmn in levelsGrid_.Columns)
            {
                currentWidth += clmn.Width;
            }

            // When the columns already fill or overflow the client width less 5, the widths are
            // left alone, so the column is never narrowed here.
            if (currentWidth >= levelsGrid_.ClientSize.Width - 5.0)
            {
                return;
            }

            // Only widens the Classifications column to fill the client width less 5 px. For
            // example, client 700 with widths 67+200+224 makes it 700-5-(491-224) = 428.
            colClassifications_.Width = levelsGrid_.ClientSize.Width - 5 - (currentWidth - colClassifications_.Width);
        }

        /// <summary>
        /// Used for ordering, button state and renumbering.
        /// </summary>
        private static int GetRowPriority_(CellRow row)
        {
            // Convert.ToInt32 turns a null cell value into 0.
            return Convert.ToInt32(row.Cells["Priority"].Value);
        }

        private static string GetRowName_(CellRow row)
        {
            // Convert.ToString turns a null cell value into an empty string.
            return Convert.ToString(row.Cells["Name"].Value);
        }

        /// <summary>
        /// The as-cast gives null for an empty cell, and the rename scan treats that as having no
        /// rules.
        /// </summary>
        private static ICollection<ClassificationRule> GetRowRules_(CellRow row)
        {
            return row.Cells["Classifications"].Value as ICollection<ClassificationRule>;
        }
        
        /// <summary>
        /// Fetches every rule on each call, so loading n levels scans the full rule list n times.
        /// </summary>
        private List<ClassificationRule> GetClassificationsForSensitivityLevel_(string levelName)
        {
            var rules = new List<ClassificationRule>();
            foreach (var rule in DlpPolicyUtils.GetAllClassificationRules(policyManager_))
            {
                // Exact, case-sensitive name match.
                if (rule.SensitivityLevel == levelName)
                {
                    rules.Add(rule);
                }
            }

            return rules;
        }

        private DataRow AddSensitivityLevelRow_(
            DataLabelTemplate template, 
            int priority, 
            string name, 
            ICollection<ClassificationRule> classifications)
        {
            // The row is filled before EndEdit commits it into the grid.
            var row = levelsGrid_.DataRows.AddNew();

            // Tag carries the DataLabelTemplate that BeforeSave and Save read back.
            row.Tag = template;
            row.Cells["Priority"].Value = priority;
            row.Cells["Name"].Value = name;
            // Null for newly added levels, which display as empty.
            row.Cells["Classifications"].Value = classifications;
            // Only the Name cell stays editable in each row.
            row.Cells["Priority"].ReadOnly = true;
            row.Cells["Classifications"].ReadOnly = true;
            // Hooked per row so every name edit goes through Validate_.
            row.Cells["Name"].LeavingEdit += cell_LeavingEdit;
            // Any later change to a cell in this row, including priority renumbering, marks the
            // settings as changed.
            row.CellValueChanged += (param0, param1) => { OnSettingsChanged_(); };
            // Commits the new row, and the grid places it by its priority.
            row.EndEdit();

            // Raised for every added row, including rows added while loading.
            OnSettingsChanged_();
            return row;
        }

        private void UpdateClassificationsSensitivityName_()
        {
            ICollection<ClassificationRule> rules;
            string sensitivityName;

            // Rows with no rules are skipped, so renaming a level that no rule uses records
            // nothing.
            foreach (CellRow row in levelsGrid_.DataRows)
            {
                rules = GetRowRules_(row);
                if (rules == null || rules.Count == 0)
                {
                    continue;
                }

                sensitivityName = GetRowName_(row);
                foreach (var rule in rules)
                {
                    if (rule.SensitivityLevel != sensitivityName)
                    {
                        // A mismatch between a rule's stored level name and the row's current name
                        // means the row was renamed, because the rules were gathered under the
                        // name the level had at load. For example, renaming "Internal" to
                        // "Private" records "Internal" -> "Private".
                        sensitivityChanges_[rule.SensitivityLevel] = sensitivityName;
                    }
                }                
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposing components also disposes contentsPanelLayout_, which was constructed with that
        /// container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contentsPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.btnDelete_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnEdit_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnAdd_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnMoveDown_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnMoveUp_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.levelsGrid_ = new Xceed.Grid.GridControl();
            this.colPriority_ = new Xceed.Grid.Column();
            this.colName_ = new Xceed.Grid.Column();
            this.colClassifications_ = new Xceed.Grid.Column();            
            this.linkLearnMore_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
            this.pushupPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.lblSensitivityLevelDesc_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.dataSensitivityLevelsTitle_ = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
            this.contentsPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.cellcolumn1 = new Xceed.Grid.DataCell();
            this.cellcolumn11 = new Xceed.Grid.DataCell();
            this.cellcolumn12 = new Xceed.Grid.DataCell();
            this.lblSensitivityLevelDesc2_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.lblSensitivityLevelNote_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.contentsPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.levelsGrid_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // contentsPanel_
            // 
            this.contentsPanel_.Controls.Add(this.lblSensitivityLevelNote_);
            this.contentsPanel_.Controls.Add(this.lblSensitivityLevelDesc2_);
            this.contentsPanel_.Controls.Add(this.btnDelete_);
            this.contentsPanel_.Controls.Add(this.btnEdit_);
            this.contentsPanel_.Controls.Add(this.btnAdd_);
            this.contentsPanel_.Controls.Add(this.btnMoveDown_);
            this.contentsPanel_.Controls.Add(this.btnMoveUp_);
            this.contentsPanel_.Controls.Add(this.levelsGrid_);
            this.contentsPanel_.Controls.Add(this.linkLearnMore_);
            this.contentsPanel_.Controls.Add(this.pushupPanel_);
            this.contentsPanel_.Controls.Add(this.lblSensitivityLevelDesc_);
            this.contentsPanel_.Controls.Add(this.dataSensitivityLevelsTitle_);
            this.contentsPanel_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contentsPanel_.Location = new System.Drawing.Point(0, 0);
            this.contentsPanel_.Name = "contentsPanel_";
            this.contentsPanel_.PreferredSize = new System.Drawing.Size(840, 300);
            this.contentsPanel_.Size = new System.Drawing.Size(840, 300);
            this.contentsPanel_.TabIndex = 0;
            // 
            // btnDelete_
            // 
            this.btnDelete_.AutoSize = true;
            this.contentsPanelLayout_.SetConstraints(this.btnDelete_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));            
            this.btnDelete_.Enabled = false;
            this.btnDelete_.HGap = 15;
            this.btnDelete_.Location = new System.Drawing.Point(126, 236);
            this.btnDelete_.Name = "btnDelete_";
            this.btnDelete_.Size = new System.Drawing.Size(69, 23);
            this.btnDelete_.TabIndex = 8;
            this.btnDelete_.Text = "Delete";
            this.btnDelete_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnDelete_.Click += new System.EventHandler(this.OnDeleteButtonClick_);
            // 
            // btnEdit_
            // 
            this.btnEdit_.AutoSize = true;
            this.contentsPanelLayout_.SetConstraints(this.btnEdit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnEdit_.Enabled = false;
            this.btnEdit_.HGap = 15;
            this.btnEdit_.Location = new System.Drawing.Point(70, 236);
            this.btnEdit_.Name = "btnEdit_";
            this.btnEdit_.Size = new System.Drawing.Size(56, 23);
            this.btnEdit_.TabIndex = 7;
            this.btnEdit_.Text = "Edit";
            this.btnEdit_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnEdit_.Click += new System.EventHandler(this.OnEditButtonClick_);
            // 
            // btnAdd_
            // 
            this.btnAdd_.AutoSize = true;
            this.contentsPanelLayout_.SetConstraints(this.btnAdd_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.btnAdd_.HGap = 15;
            this.btnAdd_.Location = new System.Drawing.Point(15, 236);
            this.btnAdd_.Name = "btnAdd_";
            this.btnAdd_.Size = new System.Drawing.Size(55, 23);
            this.btnAdd_.TabIndex = 6;
            this.btnAdd_.Text = "Add";
            this.btnAdd_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnAdd_.Click += new System.EventHandler(this.OnAddButtonClick_);
            // 
            // btnMoveDown_
            // 
            this.btnMoveDown_.AutoSize = true;
            this.contentsPanelLayout_.SetConstraints(this.btnMoveDown_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 5, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 15, 0), 0, 0, false));
            this.btnMoveDown_.Enabled = false;
            this.btnMoveDown_.HGap = 15;
            this.btnMoveDown_.Location = new System.Drawing.Point(718, 109);
            this.btnMoveDown_.Name = "btnMoveDown_";
            this.btnMoveDown_.Size = new System.Drawing.Size(97, 23);
            this.btnMoveDown_.TabIndex = 5;
            this.btnMoveDown_.Text = "Move Down";
            this.btnMoveDown_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnMoveDown_.Click += new System.EventHandler(this.OnDownButtonClick_);
            // 
            // btnMoveUp_
            // 
            this.btnMoveUp_.AutoSize = true;
            this.contentsPanelLayout_.SetConstraints(this.btnMoveUp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 15, 0), 0, 0, false));
            this.btnMoveUp_.Enabled = false;
            this.btnMoveUp_.HGap = 15;
            this.btnMoveUp_.Location = new System.Drawing.Point(725, 86);
            this.btnMoveUp_.Name = "btnMoveUp_";
            this.btnMoveUp_.Size = new System.Drawing.Size(82, 23);
            this.btnMoveUp_.TabIndex = 4;
            this.btnMoveUp_.Text = "Move Up";
            this.btnMoveUp_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnMoveUp_.Click += new System.EventHandler(this.OnUpButtonClick_);
            // 
            // levelsGrid_
            // 
            this.levelsGrid_.Columns.Add(this.colPriority_);
            this.levelsGrid_.Columns.Add(this.colName_);
            this.levelsGrid_.Columns.Add(this.colClassifications_);            

            this.contentsPanelLayout_.SetConstraints(this.levelsGrid_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 3, 2, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.levelsGrid_.Location = new System.Drawing.Point(15, 86);
            this.contentsPanelLayout_.SetMinimumSize(this.levelsGrid_, new System.Drawing.Size(200, 100));
            this.levelsGrid_.Name = "levelsGrid_";
            this.contentsPanelLayout_.SetPreferredSize(this.levelsGrid_, new System.Drawing.Size(724, 150));
            this.levelsGrid_.Size = new System.Drawing.Size(698, 150);
            this.levelsGrid_.SortedColumns.AddRange(new Xceed.Grid.Column[] {
                                                                                this.colPriority_});            
            this.levelsGrid_.TabIndex = 3;
            this.levelsGrid_.SelectedRowsChanged += new System.EventHandler(this.OnSelectedRowChanged_);
            // 
            // colPriority_
            // 
            this.colPriority_.CanBeGrouped = false;
            this.colPriority_.MinWidth = 50;
            this.colPriority_.SortDirection = Xceed.Grid.SortDirection.Ascending;
            this.colPriority_.Title = "Priority";
            this.colPriority_.VisibleIndex = 0;
            this.colPriority_.Width = 67;
            this.colPriority_.Initialize("Priority", typeof (int));
            // 
            // colName_
            // 
            this.colName_.CanBeGrouped = false;
            this.colName_.CanBeSorted = false;
            this.colName_.MinWidth = 100;
            this.colName_.VisibleIndex = 1;
            this.colName_.Width = 200;
            this.colName_.Initialize("Name", typeof (string));
            // 
            // colClassifications_            
            // 
            this.colClassifications_.CanBeGrouped = false;
            this.colClassifications_.CanBeSorted = false;
            this.colClassifications_.MinWidth = 100;
            this.colClassifications_.ReadOnly = true;
            this.colClassifications_.VisibleIndex = 2;
            this.colClassifications_.Width = 224;
            this.colClassifications_.Initialize("Classifications", typeof (ICollection<ClassificationRule>));
            // 
            // linkLearnMore_
            // 
            this.linkLearnMore_.AutoSize = true;
            this.contentsPanelLayout_.SetConstraints(this.linkLearnMore_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 5), 0, 0, false));
            this.linkLearnMore_.Cursor = System.Windows.Forms.Cursors.Hand;
            this.linkLearnMore_.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(177)));
            this.linkLearnMore_.ForeColor = System.Drawing.Color.Blue;
            this.linkLearnMore_.HelpTopic = "HelpTopics_General_Base";
            this.linkLearnMore_.Location = new System.Drawing.Point(15, 49);
            this.contentsPanelLayout_.SetMinimumSize(this.linkLearnMore_, new System.Drawing.Size(74, 13));
            this.linkLearnMore_.Name = "linkLearnMore_";
            this.contentsPanelLayout_.SetPreferredSize(this.linkLearnMore_, new System.Drawing.Size(74, 13));
            this.linkLearnMore_.Size = new System.Drawing.Size(155, 13);
            this.linkLearnMore_.TabIndex = 2;
            this.linkLearnMore_.TabStop = true;
            this.linkLearnMore_.Text = "Learn more about this subject...";
            // 
            // pushupPanel_
            // 
            this.contentsPanelLayout_.SetConstraints(this.pushupPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 8, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pushupPanel_.Location = new System.Drawing.Point(15, 283);
            this.contentsPanelLayout_.SetMinimumSize(this.pushupPanel_, new System.Drawing.Size(50, 7));
            this.pushupPanel_.Name = "pushupPanel_";
            this.contentsPanelLayout_.SetPreferredSize(this.pushupPanel_, new System.Drawing.Size(50, 7));
            this.pushupPanel_.PreferredSize = new System.Drawing.Size(50, 7);
            this.pushupPanel_.Size = new System.Drawing.Size(50, 7);
            this.pushupPanel_.TabIndex = 9;
            // 
            // lblSensitivityLevelDesc_
            // 
            this.contentsPanelLayout_.SetConstraints(this.lblSensitivityLevelDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this.lblSensitivityLevelDesc_.Location = new System.Drawing.Point(15, 35);
            this.contentsPanelLayout_.SetMinimumSize(this.lblSensitivityLevelDesc_, new System.Drawing.Size(815, 14));
            this.lblSensitivityLevelDesc_.Name = "lblSensitivityLevelDesc_";
            this.contentsPanelLayout_.SetPreferredSize(this.lblSensitivityLevelDesc_, new System.Drawing.Size(815, 14));
            this.lblSensitivityLevelDesc_.Size = new System.Drawing.Size(815, 14);
            this.lblSensitivityLevelDesc_.TabIndex = 1;
            this.lblSensitivityLevelDesc_.Text = "Data sensitivity levels can be used as data labels to mark classified information" +
                " in Data Control policies.";
            // 
            // dataSensitivityLevelsTitle_
            // 
            this.dataSensitivityLevelsTitle_.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(135)), ((System.Byte)(136)), ((System.Byte)(138)));
            this.dataSensitivityLevelsTitle_.Caption = "Data Sensitivity Levels";
            this.contentsPanelLayout_.SetConstraints(this.dataSensitivityLevelsTitle_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.dataSensitivityLevelsTitle_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.dataSensitivityLevelsTitle_.ForeColor = System.Drawing.Color.White;
            this.dataSensitivityLevelsTitle_.IsMostLeftLabel = true;
            this.dataSensitivityLevelsTitle_.Location = new System.Drawing.Point(10, 10);
            this.dataSensitivityLevelsTitle_.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this.dataSensitivityLevelsTitle_.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this.contentsPanelLayout_.SetMinimumSize(this.dataSensitivityLevelsTitle_, new System.Drawing.Size(50, 20));
            this.dataSensitivityLevelsTitle_.Name = "dataSensitivityLevelsTitle_";
            this.dataSensitivityLevelsTitle_.NorthLineVisible = true;
            this.contentsPanelLayout_.SetPreferredSize(this.dataSensitivityLevelsTitle_, new System.Drawing.Size(50, 20));
            this.dataSensitivityLevelsTitle_.Size = new System.Drawing.Size(820, 20);
            this.dataSensitivityLevelsTitle_.SouthLineVisible = true;
            this.dataSensitivityLevelsTitle_.TabIndex = 0;
            this.dataSensitivityLevelsTitle_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // contentsPanelLayout_
            // 
            this.contentsPanelLayout_.BottomMargin = 10;
            this.contentsPanelLayout_.ContainerControl = this.contentsPanel_;
            this.contentsPanelLayout_.HorzFarMargin = 10;
            this.contentsPanelLayout_.HorzNearMargin = 10;
            this.contentsPanelLayout_.TopMargin = 10;
            // 
            // cellcolumn1
            // 
            this.cellcolumn1.ReadOnly = true;
            // 
            // lblSensitivityLevelDesc2_
            // 
            this.contentsPanelLayout_.SetConstraints(this.lblSensitivityLevelDesc2_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 5), 0, 0, false));
            this.lblSensitivityLevelDesc2_.Location = new System.Drawing.Point(15, 67);
            this.contentsPanelLayout_.SetMinimumSize(this.lblSensitivityLevelDesc2_, new System.Drawing.Size(815, 14));
            this.lblSensitivityLevelDesc2_.Name = "lblSensitivityLevelDesc2_";
            this.contentsPanelLayout_.SetPreferredSize(this.lblSensitivityLevelDesc2_, new System.Drawing.Size(815, 14));
            this.lblSensitivityLevelDesc2_.Size = new System.Drawing.Size(815, 14);
            this.lblSensitivityLevelDesc2_.TabIndex = 10;
            this.lblSensitivityLevelDesc2_.Text = "Enter data sensitivity levels you wish to manage (for example ‘Internal use’ or " +
                " ‘Public Use’):";
            // 
            // lblSensitivityLevelNote_
            // 
            this.contentsPanelLayout_.SetConstraints(this.lblSensitivityLevelNote_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 0, 5), 0, 0, false));
            this.lblSensitivityLevelNote_.Location = new System.Drawing.Point(15, 264);
            this.contentsPanelLayout_.SetMinimumSize(this.lblSensitivityLevelNote_, new System.Drawing.Size(815, 14));
            this.lblSensitivityLevelNote_.Name = "lblSensitivityLevelNote_";
            this.contentsPanelLayout_.SetPreferredSize(this.lblSensitivityLevelNote_, new System.Drawing.Size(815, 14));
            this.lblSensitivityLevelNote_.Size = new System.Drawing.Size(815, 14);
            this.lblSensitivityLevelNote_.TabIndex = 11;
            this.lblSensitivityLevelNote_.Text = "Note: When there is a conflict between two or more data sensitivity levels, the " +
                "sensitivity with the highest level will be used (1 = highest level).";
            // 
            // DataControlTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;            
            this.Controls.Add(this.contentsPanel_);
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "DataControlTab";
            this.Size = new System.Drawing.Size(840, 300);
            this.contentsPanel_.ResumeLayout(false);
            this.contentsPanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.levelsGrid_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.contentsPanelLayout_)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code

        /// <summary>
        /// Container passed to the GridBagLayout constructor and disposed in Dispose.
        /// </summary>
        private IContainer components;

        private LayoutPanel contentsPanel_;
        /// <summary>
        /// Grid-bag layout of the contents panel. AutoScrollMinSize is computed from it.
        /// </summary>
        private GridBagLayout contentsPanelLayout_;
        private BorderedLayoutLabel dataSensitivityLevelsTitle_;
        private AutoSizeLabel lblSensitivityLevelDesc_;
        /// <summary>
        /// Takes the vertical weight of the layout's bottom row, which keeps the other controls at
        /// the top.
        /// </summary>
        private LayoutPanel pushupPanel_;
        private HelpLink linkLearnMore_;                
        /// <summary>
        /// Sorted ascending on colPriority_, so row order follows priority numbers rather than
        /// insertion order.
        /// </summary>
        private GridControl levelsGrid_;
        private LayoutXPButton btnMoveDown_;
        private LayoutXPButton btnMoveUp_;
        private LayoutXPButton btnDelete_;
        private LayoutXPButton btnEdit_;
        private LayoutXPButton btnAdd_;
        /// <summary>
        /// Typed as int, so priority values are compared and sorted as numbers.
        /// </summary>
        private Column colPriority_;
        private Column colName_;
        /// <summary>
        /// Typed as a collection of ClassificationRule and shown through
        /// ClassificationsViewerManager. AdjustColumnWidths_ widens it.
        /// </summary>
        private Column colClassifications_;
        private DataCell cellcolumn1;
        private DataCell cellcolumn11;
        private DataCell cellcolumn12;
        private AutoSizeLabel lblSensitivityLevelDesc2_;
        private AutoSizeLabel lblSensitivityLevelNote_;
    }
}
