/*
 * Shows a list of BasePredicate objects in two grids inside an explorer bar, with built-in rules
 * in one and custom rules in the other, split by each predicate's BuiltIn flag. Init builds the
 * icon viewer, fonts, resources and context menus, and setting PredicateList refills both grids
 * from the list. A right click selects one row and opens a menu: Customize on the built-in grid,
 * Copy and Delete on the custom grid. Each of these commits through IPolicyManager first and then
 * updates the local list and grids. A left press drags the row's PredicateBag, a double click
 * raises GridPredicateDoubleClick, and selection changes are forwarded through SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Xceed.Grid;
using Xceed.Grid.Collections;
using Xceed.Grid.Editors;
using GridControl = Xceed.Grid.GridControl;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
   
    /// <summary>
    /// Panel with two explorer groups, built-in rules and custom rules, each holding one grid. Init
    /// must run before PredicateList is set, because the menus, icon viewer and resource manager
    /// are created there.
    /// </summary>
    public class PredicateReposBase : UserControl
    {
        #region private data
        /// <summary>
        /// Built in _Localize with only the Customize item, and shown by _grid_Click when the
        /// built-in grid has focus.
        /// </summary>
        private QContextMenu builtInGridContextMenu_;
        /// <summary>
        /// Built in _Localize with the Copy and Delete items, and shown by _grid_Click for the
        /// custom grid.
        /// </summary>
        private QContextMenu customInGridContextMenu_;
        private QMenuItem customizeMenuItem_;
        private QMenuItem deleteMenuItem_;
        private QMenuItem copyMenuItem_;
        private IContainer components;

        /// <summary>
        /// The local copy of the predicates the grids show, kept in step with them: CopyRule_ adds
        /// to it and the delete handler removes from it, each after a successful commit.
        /// </summary>
        private IList<BasePredicate> _predicateList;
        /// <summary>
        /// Set by Init and used for name checks, definition metadata and commits. It is null until
        /// Init runs.
        /// </summary>
        private IPolicyManager _policyManager;
        /// <summary>
        /// Shared by column 0 of both grids, and its ImageWidth and ImageHeight size that column
        /// and every row.
        /// </summary>
        private PredicatIconViewer _piv ;
        /// <summary>
        /// Opened in Init, and every localized title, menu text and message box text is read
        /// through it.
        /// </summary>
        private ResourceManager _resourceManager;
        #endregion private data
      
        /// <summary>
        /// Resource keys, looked up through _resourceManager in _Localize and the menu handlers.
        /// </summary>
        public abstract class Strings {
            public const string BUILTIN_REPOSITORY = "PV_REPOSBUILT";
            public const string CUSTOM_REPOSITORY = "PV_REPOSCUSTOM";
            public const string CONTEXT_ITEM_CUSTOMIZE = "PV_CONTEXT_ITEM_CUSTOMIZE";
            public const string CONTEXT_ITEM_COPY = "PV_CONTEXT_ITEM_COPY";
            public const string CONTEXT_ITEM_DELETE = "PV_CONTEXT_ITEM_DELETE";

            public const string DELETE_VERIFICATION_TEXT = "PV_DELETE_VERIFICATION_TEXT";
            public const string DELETE_VERIFICATION_TITLE = "PV_DELETE_VERIFICATION_TITLE";
            public const string DELETE_FAIL_TEXT = "PV_DELETE_FAIL_TEXT";
            public const string DELETE_FAIL_TITLE = "PV_DELETE_FAIL_TITLE";

            public const string CUSTOM_RULE_TEXT = "PV_CUSTOM_RULE_TEXT";
            public const string COPIED_RULE_TEXT = "PV_COPIED_RULE_TEXT";
        }
        #region public region
        /// <summary>
        /// Forwards the grids' SelectedRowsChanged with the grid as sender, so a subscriber can
        /// then read SelectedPredicateBags.
        /// </summary>
        public event EventHandler SelectionChanged
        {
            add { selectionChanged_ += value; }
            remove { selectionChanged_ -= value; }
        }
        /// <summary>
        /// Raised from _grid_MouseDown on a left double click, with that handler's sender and
        /// MouseEventArgs passed through.
        /// </summary>
        public event EventHandler GridPredicateDoubleClick
        {
            add { gridPredicateDoubleClick_ += value; }
            remove { gridPredicateDoubleClick_ -= value; }
        }
        

        #endregion public region
        #region contractor/intializer/destructor

        public PredicateReposBase() {
            InitializeComponent();
        }
        /// <summary>
        /// Sizes both containers the same way as _mainExplorer_Resize: the built-in group's width
        /// less 10, and the explorer height less the fixed paddings.
        /// </summary>
        public void Init(IPolicyManager policyManager ) {
            _policyManager =  policyManager;
            _qCommandControlContainer1.Width = _repoBulitIn.Width-10;
            // Explorer height minus group title 24, top padding 24, border 1 and bottom padding
            // 38. At the designer height of 431 this gives 431 - 87 = 344.
            _qCommandControlContainer1.Height = _mainExplorer.Height - 24 - 24 - 1 - 38;
            _qCommandControlContainer2.Width = _qCommandControlContainer1.Width;
            _qCommandControlContainer2.Height = _qCommandControlContainer1.Height;

            // Each call starts with a new empty list, and through _Localize it also builds new
            // menu items and menus.
            _predicateList = new List<BasePredicate>();
            _piv = new PredicatIconViewer();
            gridBuiltIn_.Font = LocalizationUtils.NormalFont;
            // Removes the header rows the designer added, so each grid shows only data rows.
            gridBuiltIn_.FixedHeaderRows.Clear();
            gridCustom_.FixedHeaderRows.Clear();
            // Column 0 draws the predicate icon, and its width is the image width plus a 5-pixel
            // margin.
            gridBuiltIn_.Columns[0].CellViewerManager = _piv;
            gridBuiltIn_.Columns[0].Width = _piv.ImageWidth + 5;
            gridCustom_.Columns[0].CellViewerManager = _piv;
            gridCustom_.Columns[0].Width = _piv.ImageWidth + 5;
            gridBuiltIn_.ShowFocusRectangle = false;
            gridCustom_.ShowFocusRectangle = false;
            // The resource base name is the executing assembly's name followed by ".Strings". It
            // must be opened before _Localize, which reads every title and menu text from it.
            _resourceManager = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");
            _Localize();
           }
        #endregion contractor/intializer/destructor
        #region properties
        /// <summary>
        /// The getter returns the live list, which CopyRule_ and the delete handler change in
        /// place.
        /// </summary>
        public IList<BasePredicate> PredicateList{
            get { return _predicateList;}
            set {
                // The previous list is emptied in place, so any other holder of that list sees it
                // empty too. A null value is allowed, and _ReBuildGrids then shows no rows.
                if (_predicateList != null && !ReferenceEquals(_predicateList, value)) {
                    _predicateList.Clear();
                }
                _predicateList = value; 
                // Layout is suspended so the explorer lays out once after all rows are added, not
                // once per row.
                _mainExplorer.SuspendLayout();
                _ReBuildGrids();
                _mainExplorer.ResumeLayout();
                }
       }

        /// <summary>
        /// Gets Selected PredicateBags (as IList<PredicateBag>) 
        /// </summary>
        public IList<PredicateBag> SelectedPredicateBags {
            get {
                // Only one group can be expanded (CanExpandMultiple is false), so the expanded
                // group's selection wins, with custom checked first. Returns null, not an empty
                // list, when nothing is selected.
                if (_reposCustom.Expanded  && gridCustom_.SelectedRows.Count > 0) {
                    return FillSelectedBags_(gridCustom_.SelectedRows);
                }
                if (_repoBulitIn.Expanded  && gridBuiltIn_.SelectedRows.Count > 0) {
                    return FillSelectedBags_(gridBuiltIn_.SelectedRows);
                }
                return null;
            }
        }
        #endregion properties
        #region resources handeling
        /// <summary>
        /// Replaces the designer titles "Built-In Rules" and "Custom Rules" with the localized
        /// ones, then builds the three menu items and the two menus.
        /// </summary>
        private void _Localize() {
            _repoBulitIn.Title = LocalizationUtils.GetString(_resourceManager, Strings.BUILTIN_REPOSITORY);			
            _reposCustom.Title = LocalizationUtils.GetString(_resourceManager, Strings.CUSTOM_REPOSITORY );

            customizeMenuItem_ = new QMenuItem(LocalizationUtils.GetString(_resourceManager, Strings.CONTEXT_ITEM_CUSTOMIZE));
            customizeMenuItem_.MenuItemActivated += CustomizeMenuItem_MenuItemActivated_;


            copyMenuItem_ = new QMenuItem(LocalizationUtils.GetString(_resourceManager, Strings.CONTEXT_ITEM_COPY));
            copyMenuItem_.MenuItemActivated += CopyMenuItem_MenuItemActivated_;

            deleteMenuItem_ = new QMenuItem(LocalizationUtils.GetString(_resourceManager, Strings.CONTEXT_ITEM_DELETE));
            deleteMenuItem_.MenuItemActivated += DeleteMenuItem_MenuItemActivated_;

            // Passing components ties the menus to this control's Dispose.
            builtInGridContextMenu_ = new QContextMenuWrapper(components);
            // The item list is cleared so each menu holds exactly the items added below.
            builtInGridContextMenu_.MenuItems.Clear();
            builtInGridContextMenu_.MenuItems.Add(customizeMenuItem_);

            customInGridContextMenu_ = new QContextMenuWrapper(components);
            customInGridContextMenu_.MenuItems.Clear();
            customInGridContextMenu_.MenuItems.Add(copyMenuItem_);
            customInGridContextMenu_.MenuItems.Add(deleteMenuItem_);
            
        }
        #endregion resources handeling
        #region context menu
        /// <summary>
        /// Deletes the custom rule on the clicked row after a Yes/No question whose default button
        /// is No. A No answer changes nothing apart from the cleared selection.
        /// </summary>
        private void DeleteMenuItem_MenuItemActivated_(object sender, QMenuEventArgs e) {
            // The bag is read before _RemoveSelectionFromAllRows. _grid_Click selects the
            // right-clicked row, so SelectedRows[0] is the row the menu was opened on.
            PredicateBag bag = gridCustom_.SelectedRows[0].Tag as PredicateBag;
            if ( bag == null ) {
                return;
            }
            // The selection is cleared before the dialog, so after either answer no row of the
            // custom grid is selected.
            _RemoveSelectionFromAllRows(gridCustom_);
            if ( MessageBox.Show(
                this,
                LocalizationUtils.GetString(_resourceManager, Strings.DELETE_VERIFICATION_TEXT ),
                LocalizationUtils.GetString(_resourceManager, Strings.DELETE_VERIFICATION_TITLE ),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes) {
                return;
            }
            BasePredicate basePredicate = bag.Pred;
            // Maps the predicate type to a definition category: Context goes to ContextDefinition,
            // Compound to CompoundDefinition, and every other type to PredicateDefintion.
            // CopyRule_ uses the same mapping.
            ReservedDefinitions reservedDefinition =( basePredicate.Type == PredicateTypes.Context) ? ReservedDefinitions.ContextDefinition :( basePredicate.Type == PredicateTypes.Compound) ? ReservedDefinitions.CompoundDefinition :ReservedDefinitions.PredicateDefintion ;
            PolicyDefinition pd = 
                _policyManager.GetDefMetadata(reservedDefinition );
            // The removal is only staged here. CommitDef persists it, and the local list and grids
            // change only after the commit returns.
            pd.ModificationsDescriptor.RemoveItem( basePredicate.ToDefItem(false));
            try {
                // If CommitDef throws, the lines after it are skipped, so the local list and grids
                // stay as they were.
                _policyManager.CommitDef( pd, true, false);
                // Removes the same object that the row's bag holds, then rebuilds both grids from
                // the shortened list.
                _predicateList.Remove( basePredicate );
                _mainExplorer.SuspendLayout();
                _ReBuildGrids();
                // _ReBuildGrids prefers the built-in group, so the custom group is re-expanded if
                // it still has rows.
                if (gridCustom_.DataRows.Count > 0) {
                    _repoBulitIn.Expanded = false;
                    _reposCustom.Expanded = true;
                }
                _mainExplorer.ResumeLayout();
            } catch (SOperationAbortedException ex) {
                // Only the "used by rules" refusal becomes a message box; every other abort is
                // rethrown.
                if (ex.Error != Errors.PredicateIsUsedByRules) {
                    throw;
                }
                MessageBox.Show(
                    this,
                    LocalizationUtils.GetString(_resourceManager, Strings.DELETE_FAIL_TEXT) ,                 
                    LocalizationUtils.GetString(_resourceManager, Strings.DELETE_FAIL_TITLE),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
        /// <summary>
        /// Copies a custom rule, using the COPIED_RULE_TEXT string as the name prefix.
        /// </summary>
        private void CopyMenuItem_MenuItemActivated_(object sender, QMenuEventArgs e) {
            CopyRule_(gridCustom_, LocalizationUtils.GetString(_resourceManager,Strings.COPIED_RULE_TEXT) );
        }

        /// <summary>
        /// Copies a built-in rule, using the CUSTOM_RULE_TEXT string as the name prefix. CopyRule_
        /// then expands the custom group.
        /// </summary>
        private void CustomizeMenuItem_MenuItemActivated_(object sender, QMenuEventArgs e) {
            CopyRule_(gridBuiltIn_, LocalizationUtils.GetString(_resourceManager,Strings.CUSTOM_RULE_TEXT) );
        }
        /// <summary>
        /// Copies the selected rule under a name that is unused in its definition category and
        /// commits it at once. With prefix P and name N it tries "PN", then "P(1) N", "P(2) N" and
        /// so on until IsItemNameUsed returns false.
        /// </summary>
        private void CopyRule_( GridControl grid, string namePrefix) {
            // The bag is read before the selection is cleared, as in the delete handler.
            PredicateBag bag = grid.SelectedRows[0].Tag as PredicateBag;
            if ( bag == null ) {
                return;
            }
            _RemoveSelectionFromAllRows(grid);
            BasePredicate basePredicate= bag.Pred;
            // The clone is renamed while the source predicate and its row stay unchanged.
            BasePredicate newBasePredicate= basePredicate.Clone(false) as BasePredicate;
            newBasePredicate.Name = namePrefix + basePredicate.Name;
            string newRuleNameFormat = namePrefix + "({0}) " + basePredicate.Name;
            object ruleType;
            // The category chosen here must match the one the committed item is stored under, or
            // the name check tests the wrong set.
            if ( basePredicate.Type == PredicateTypes.Context) {
                ruleType = ReservedDefinitions.ContextDefinition;
            }
            else if ( basePredicate.Type == PredicateTypes.Compound) {
                ruleType = ReservedDefinitions.CompoundDefinition;
            }
            else {
                ruleType = ReservedDefinitions.PredicateDefintion;
            }
            // Example with prefix "X " and name "Rule": the first try is "X Rule". If that is
            // used, the next is "X (1) Rule", because ++i makes the first number 1, then "X (2)
            // Rule".
            int i = 0;
            // The loop ends only when IsItemNameUsed returns false, and each pass asks the policy
            // manager again.
            while (_policyManager.IsItemNameUsed( ruleType , newBasePredicate.Name) ) {
                newBasePredicate.Name = string.Format(newRuleNameFormat, ++i);
            }
            // The copy is committed at once with no confirmation. If this throws, the grids and
            // list are unchanged apart from the cleared selection.
            DefItem item = 
                _policyManager.CommitItemTree(newBasePredicate.ToDefItem(), true, true);
                    // The custom group is expanded right after the commit and before the new row
                    // is added.
                    _repoBulitIn.Expanded = false;
                    _reposCustom.Expanded = true;

            // The new predicate wraps the committed DefItem, not the clone, so it carries what
            // CommitItemTree returned.
            BasePredicate predicate;
            if ( basePredicate.Type == PredicateTypes.Context) {
                predicate = new ContextPredicate(item);
            }
            else if ( basePredicate.Type == PredicateTypes.Compound) {
                predicate = new ComplexPredicate(item);
            }
            else {
                predicate = new TokenPredicate(item);
            }
            // _AddNewItem places the row by the new predicate's own BuiltIn flag, and then the
            // predicate is added to the list.
            _AddNewItem(predicate );
            _predicateList.Add(predicate );

        }

        #endregion context menu

        #region class functionality
        /// <summary>
        /// The custom container takes the built-in container's size, so both groups always match.
        /// </summary>
        private void _mainExplorer_Resize(object sender, EventArgs e) {
            _qCommandControlContainer1.Width = _repoBulitIn.Width - 10;
            _qCommandControlContainer1.Height = _mainExplorer.Height - 24 - 24 - 1 - 38; //height - grouptitle - top paddings - border - bottom explorer padding
            _qCommandControlContainer2.Width = _qCommandControlContainer1.Width;
            _qCommandControlContainer2.Height = _qCommandControlContainer1.Height;
        }
        /// <summary>
        /// Collapses both groups, refills them, then expands the first group that has rows,
        /// built-in first. When both are empty the built-in group is expanded.
        /// </summary>
        private void _ReBuildGrids() {
            // Rows are cleared first so a rebuild never leaves duplicates behind.
            gridBuiltIn_.DataRows.Clear();
            gridCustom_.DataRows.Clear();
            // Both groups are collapsed first so that, at the end, exactly one group is expanded.
            _repoBulitIn.Expanded = false;
            _reposCustom.Expanded = false;
            // A null list leaves both grids empty, so the built-in group ends up expanded.
            if (_predicateList != null ) {
                foreach ( BasePredicate basePredicate in _predicateList ) {
                    _AddNewItem(basePredicate);
                }
            }
            if ( gridBuiltIn_.DataRows.Count >0) {
                _repoBulitIn.Expanded = true;
                return;
            }
            if ( gridCustom_.DataRows.Count >0) {
                _reposCustom.Expanded = true;
                return;
            }
            _repoBulitIn.Expanded = true;
        }

        /// <summary>
        /// Null predicates are skipped. The row goes to the built-in or custom grid by BuiltIn.
        /// Every cell gets the mouse and drag handlers because clicks land on cells rather than on
        /// the grid.
        /// </summary>
        private void _AddNewItem( BasePredicate basePredicate) {
            if ( basePredicate == null ) {
                return;
            }
            GridControl grid;
            if (basePredicate.BuiltIn) {
                grid = gridBuiltIn_;
            }
            else {
                grid = gridCustom_;
            }
            // BeginEdit and EndEdit bracket all the cell changes. The row height is the image
            // height plus 5, matching the margin used for the column width.
            DataRow newRow = grid.DataRows.AddNew() ;
            newRow.BeginEdit();
            newRow.Height = _piv.ImageHeight+5; 
            // The PredicateBag in Tag is what the menu handlers, the drag start and
            // SelectedPredicateBags read back.
            newRow.Tag = new PredicateBag(basePredicate, PredicateBag.PredicateScreenLocation.Repository);
            foreach ( DataCell cell in newRow.Cells) {
                cell.AllowDrop = true;
                cell.MouseDown +=    _grid_MouseDown;
                cell.DragEnter+=    _grid_DragEnter;
                // A drop on a cell runs the same handler as DragEnter, which only sets Effect.
                cell.DragDrop += _grid_DragEnter;
                cell.Click += _grid_Click;
                cell.VerticalAlignment = Xceed.Grid.VerticalAlignment.Top;
            }
            // Only the icon cell is set to left alignment.
            newRow.Cells[0].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
            // Only the empty string gets the placeholder text; a null name is written to the cell
            // as is.
            if (basePredicate.Name != "") {
                newRow.Cells[1].Value = basePredicate.Name ;
            }
            else {
                newRow.Cells[1].Value =
                    "Unknown " + basePredicate.Type.ToString() + " Predicate";
            }
            newRow.EndEdit();
        }
        /// <summary>
        /// Shared by both grids. Column 1 fills the space left after column 0 and a 10-pixel
        /// buffer, but never drops below its MinWidth. Example for the custom grid (MinWidth 100):
        /// display width 308 with column 0 at 49 gives 308 - 49 - 10 = 249.
        /// </summary>
        private void GridBuiltIn_SizeChanged_(object sender, EventArgs e) {
            // The buffer is kept clear to the right of column 1.
            int buffer = 10;
            GridControl grid = sender as GridControl;
            if (grid == null ) {
                return;
            }
            Rectangle r = grid.DisplayRectangle;
            // When the free width exactly equals MinWidth, the else branch runs and gives the same
            // value.
            if ( r.Width - grid.Columns[0].Width - buffer > grid.Columns[1].MinWidth) {
                grid.Columns[1].Width = grid.DisplayRectangle.Width - grid.Columns[0].Width - buffer;
            }
            else {
                grid.Columns[1].Width = grid.Columns[1].MinWidth;
            }
        }
        /// <summary>
        /// Move is offered only when the dragged data yields a bag carrying a predicate.
        /// </summary>
        private void _grid_DragEnter(object sender, DragEventArgs e) {
            BasePredicate basePredicate = null;
            // The bag is read back from the drag data, which _grid_MouseDown supplies as a row's
            // Tag.
            PredicateBag p = PredicatesUtils.ExtractPrdicateBagFromDrag(e);
            basePredicate = p.Pred;
            if (basePredicate != null ) {
                e.Effect = DragDropEffects.Move ;
            }
            else {
                e.Effect = DragDropEffects.None;
            }
        }
  
        /// <summary>
        /// Acts on the focused grid rather than the sender, falling back to the custom grid. A left
        /// double click raises GridPredicateDoubleClick and returns before any drag starts. A
        /// single left press drags the first selected row's PredicateBag.
        /// </summary>
        private void _grid_MouseDown(object sender, MouseEventArgs e) {
            // When the focused grid has no selected row, the press does nothing.
            GridControl g = _GetFocusedGrid();
            if ( g.SelectedRows.Count >0) {
                if (e.Clicks == 2 && e.Button == MouseButtons.Left) {
                    if (gridPredicateDoubleClick_ != null) {
                        gridPredicateDoubleClick_( sender, e);
                    }
                    return;
                }
                if (e.Button == MouseButtons.Left ) {
                    // DoDragDrop returns only when the drag ends, so this handler waits for the
                    // drop.
                    g.DoDragDrop(g.SelectedRows[0].Tag, DragDropEffects.Move);
                }
            }
        }
        /// <summary>
        /// Wired only to cell Click, where the args are MouseEventArgs. Only the right button opens
        /// a menu. The built-in menu (Customize) or the custom menu (Copy, Delete) is chosen by
        /// which grid has focus.
        /// </summary>
        private void _grid_Click(object sender, EventArgs e) {
            // The cast holds because this handler is attached only to cell Click.
            MouseEventArgs me = (MouseEventArgs)e;

            if (me.Button != MouseButtons.Right) {
                return;
            }
            DataCell cell = (DataCell)sender;
            CellRow row = cell.ParentRow;  
            // The grid and the menu are chosen by the same focus test, so Customize always pairs
            // with the built-in grid.
            GridControl grid   = gridBuiltIn_.Focused ? gridBuiltIn_ : gridCustom_;
            QContextMenu menu = gridBuiltIn_.Focused ? builtInGridContextMenu_ : customInGridContextMenu_;
            // Selection is narrowed to the clicked row so the menu handlers, which read
            // SelectedRows[0], act on it.
            _RemoveSelectionFromAllRows(grid);
            row.IsSelected = true;
            // MousePosition is in screen coordinates, which places the menu at the cursor.
            menu.ShowMenu(Control.MousePosition);
        }
        private void _RemoveSelectionFromAllRows(GridControl grid) {
            // Works on a copy because clearing IsSelected changes SelectedRows during enumeration.
            // A row that throws is skipped so the rest still get cleared.
            System.Collections.IList list = new System.Collections.ArrayList(grid.SelectedRows);
            foreach (DataRow r in list) {
                try {
                    r.IsSelected = false;
                } catch { }
            }
        }
        /// <summary>
        /// Returns the custom grid whenever the built-in grid lacks focus, even if the custom grid
        /// lacks focus too.
        /// </summary>
        private GridControl _GetFocusedGrid() {
            if ( gridBuiltIn_.Focused ) {
                return gridBuiltIn_;
            }
            return gridCustom_;
        }

        /// <summary>
        /// Both containers take the explorer's display area less 10 pixels of width and 80 of
        /// height.
        /// </summary>
        private void _mainExplorer_SizeChanged(object sender, EventArgs e) {
            // Example: with a display area of 325 by 431, both containers become 315 by 351.
            _qCommandControlContainer1.Size =
                new Size(
                    _mainExplorer.DisplayRectangle.Width - 10,
                    _mainExplorer.DisplayRectangle.Height - 80);
            _qCommandControlContainer2.Size =
                new Size(
                    _mainExplorer.DisplayRectangle.Width - 10,
                    _mainExplorer.DisplayRectangle.Height - 80);
        }


        private void GridCustom_SelectedRowsChanged_(object sender, EventArgs e) {
            // Forwarded only while the owning group is expanded, so selection changes in a
            // collapsed grid do not reach subscribers.
            if (selectionChanged_ != null && _reposCustom.Expanded ) {
                selectionChanged_(sender, e);
            }
        }

        /// <summary>
        /// Follows the same rule as the custom handler, here for the built-in group.
        /// </summary>
        private void GridBuiltIn_SelectedRowsChanged_(object sender, EventArgs e) {
            if (selectionChanged_ != null && _repoBulitIn.Expanded ) {
                selectionChanged_(sender, e);
            }
        }

        /// <summary>
        /// Fill WraperBags
        /// </summary>
        private IList<PredicateBag> FillSelectedBags_(SelectedRowList selectedRows) {
            // One entry per selected row, in selection order. An entry is null when the row's Tag
            // is not a PredicateBag.
            List<PredicateBag> list = new List<PredicateBag>(selectedRows.Count);
            // Row is the grid's base row type, and Tag is read from each selected row.
            foreach (Row r in selectedRows) {
                list.Add(r.Tag as PredicateBag);
            }
            return list;
        }

        private void _mainExplorer_MenuShowed(object sender, QMenuEventArgs e) {
        }

        private void _mainExplorer_MenuShowing(object sender, QMenuCancelEventArgs e) {
            // Opening an explorer menu drops the selection in both grids.
            gridCustom_.SelectedRows.Clear();
            gridBuiltIn_.SelectedRows.Clear();
        }
        #endregion class functionality
        #region unique code
        /// <summary>
        /// components holds the explorer items and both context menus, so disposing this control
        /// disposes them as well.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: two explorer items, each holding one container with one read-only
        /// grid. Only one group can be expanded at a time, and column 1 sorts ascending, so rows
        /// are ordered by name. Both grids hide scroll bars, and _reposCustom starts expanded until
        /// _ReBuildGrids sets the groups.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._mainExplorer = new Qios.DevSuite.Components.QExplorerBar();
            this._qCommandControlContainer1 = new Qios.DevSuite.Components.QCommandControlContainer();
            this.gridBuiltIn_ = new Xceed.Grid.GridControl();
            this.column3 = new Xceed.Grid.Column();
            this.column4 = new Xceed.Grid.Column();
            this.dataRow1 = new Xceed.Grid.DataRow();
            this.dataCell1 = new Xceed.Grid.DataCell();
            this.dataCell2 = new Xceed.Grid.DataCell();
            this.columnManagerRow2 = new Xceed.Grid.ColumnManagerRow();
            this.columnManagerCell1 = new Xceed.Grid.ColumnManagerCell();
            this.columnManagerCell2 = new Xceed.Grid.ColumnManagerCell();
            this._qCommandControlContainer2 = new Qios.DevSuite.Components.QCommandControlContainer();
            this.gridCustom_ = new Xceed.Grid.GridControl();
            this.column5 = new Xceed.Grid.Column();
            this.column6 = new Xceed.Grid.Column();
            this.dataRow2 = new Xceed.Grid.DataRow();
            this.dataCell3 = new Xceed.Grid.DataCell();
            this.dataCell4 = new Xceed.Grid.DataCell();
            this.columnManagerRow3 = new Xceed.Grid.ColumnManagerRow();
            this.columnManagerCell3 = new Xceed.Grid.ColumnManagerCell();
            this.columnManagerCell4 = new Xceed.Grid.ColumnManagerCell();
            this._repoBulitIn = new Qios.DevSuite.Components.QExplorerItem(this.components);
            this._emptyItem2 = new Qios.DevSuite.Components.QExplorerItem(this.components);
            this._reposCustom = new Qios.DevSuite.Components.QExplorerItem(this.components);
            this._emptyItem = new Qios.DevSuite.Components.QExplorerItem(this.components);
            this.column1 = new Xceed.Grid.Column();
            this.column2 = new Xceed.Grid.Column();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.celldataRowTemplate1column1 = new Xceed.Grid.DataCell();
            this.celldataRowTemplate1column2 = new Xceed.Grid.DataCell();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.cellcolumnManagerRow1column1 = new Xceed.Grid.ColumnManagerCell();
            this.cellcolumnManagerRow1column2 = new Xceed.Grid.ColumnManagerCell();
            this._mainExplorer.SuspendLayout();
            this._qCommandControlContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBuiltIn_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow2)).BeginInit();
            this._qCommandControlContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCustom_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRow2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainExplorer
            // 
            this._mainExplorer.ChildMenuConfiguration.HotkeyVisibilityType = Qios.DevSuite.Components.QHotkeyVisibilityType.Hidden;
            this._mainExplorer.ChildMenuConfiguration.IconBackgroundVisible = false;
            this._mainExplorer.ColorScheme.DisabledTextColor.SetColor("VistaBlack", System.Drawing.Color.Transparent,false);
            this._mainExplorer.ColorScheme.ExplorerBarBackground1.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarBackground1.SetColor("LunaSilver", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarBackground1.SetColor("VistaBlack", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarBackground2.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarBackground2.SetColor("LunaSilver", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarBackground2.SetColor("VistaBlack", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarBorder.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarBorder.SetColor("LunaSilver", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarBorder.SetColor("VistaBlack", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarCheckedGroupItemBorder.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarCheckedGroupItemBorder.SetColor("LunaSilver", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarCheckedItemBorder.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarCheckedItemBorder.SetColor("LunaSilver", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarDepersonalizeImageBackground.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarDepersonalizeImageBackground.SetColor("HighContrast", System.Drawing.Color.Black,false);
            this._mainExplorer.ColorScheme.ExplorerBarDepersonalizeImageBackground.SetColor("VistaBlack", System.Drawing.Color.LightGray,false);
            this._mainExplorer.ColorScheme.ExplorerBarDepersonalizeImageForeground.SetColor("LunaBlue", System.Drawing.Color.Gray,false);
            this._mainExplorer.ColorScheme.ExplorerBarDepersonalizeImageForeground.SetColor("HighContrast", System.Drawing.SystemColors.ControlLightLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarDepersonalizeImageForeground.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarExpandedGroupItemBackground1.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarExpandedGroupItemBackground2.SetColor("Default", System.Drawing.SystemColors.ControlLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarExpandedGroupItemBackground2.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarExpandedGroupItemBackground2.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarExpandedGroupItemBorder.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarExpandedGroupItemBorder.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemBackground1.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemBackground2.SetColor("Default", System.Drawing.SystemColors.ControlLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemBackground2.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemBackground2.SetColor("LunaSilver", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemBackground2.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemBorder.SetColor("Default", System.Drawing.SystemColors.ControlLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemBorder.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemBorder.SetColor("LunaSilver", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemBorder.SetColor("VistaBlack", System.Drawing.Color.Silver,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemShade.SetColor("Default", System.Drawing.SystemColors.ControlLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemShade.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemShade.SetColor("LunaSilver", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupItemShade.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupPanelBackground1.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupPanelBackground1.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupPanelBackground2.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarGroupPanelBackground2.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarHasMoreChildItemsColor.SetColor("Default", System.Drawing.SystemColors.ControlLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarHasMoreChildItemsColor.SetColor("LunaBlue", System.Drawing.Color.Black,false);
            this._mainExplorer.ColorScheme.ExplorerBarHasMoreChildItemsColor.SetColor("VistaBlack", System.Drawing.Color.Black,false);
            this._mainExplorer.ColorScheme.ExplorerBarHotGroupItemBackground1.SetColor("VistaBlack", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarHotGroupItemBackground2.SetColor("Default", System.Drawing.SystemColors.ControlLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarHotGroupItemBackground2.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarHotGroupItemBackground2.SetColor("VistaBlack", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarHotGroupItemBorder.SetColor("Default", System.Drawing.SystemColors.ControlLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarHotGroupItemBorder.SetColor("LunaBlue", System.Drawing.Color.White,false);
            this._mainExplorer.ColorScheme.ExplorerBarHotGroupItemBorder.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarHotItemBackground1.SetColor("HighContrast", System.Drawing.SystemColors.Control,false);
            this._mainExplorer.ColorScheme.ExplorerBarPressedGroupItemBackground1.SetColor("HighContrast", System.Drawing.SystemColors.Control,false);
            this._mainExplorer.ColorScheme.ExplorerBarPressedGroupItemBackground1.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarPressedGroupItemBackground2.SetColor("Default", System.Drawing.SystemColors.ControlLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarPressedGroupItemBackground2.SetColor("HighContrast", System.Drawing.Color.DarkGray,false);
            this._mainExplorer.ColorScheme.ExplorerBarPressedGroupItemBackground2.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarPressedGroupItemBorder.SetColor("Default", System.Drawing.SystemColors.ControlLight,false);
            this._mainExplorer.ColorScheme.ExplorerBarPressedGroupItemBorder.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarSeparator.SetColor("VistaBlack", System.Drawing.Color.Empty,false);
            this._mainExplorer.ColorScheme.ExplorerBarText.SetColor("VistaBlack", System.Drawing.Color.Black,false);
            this._mainExplorer.ColorScheme.ExplorerBarTextDisabled.SetColor("VistaBlack", System.Drawing.Color.Black,false);
            this._mainExplorer.ColorScheme.ExplorerBarTextExpanded.SetColor("Default", System.Drawing.Color.Black,false);
            this._mainExplorer.ColorScheme.ExplorerBarTextExpanded.SetColor("VistaBlack", System.Drawing.Color.Black,false);
            this._mainExplorer.ColorScheme.ExplorerBarTextHot.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(93)))), ((int)(((byte)(198))))),false);
            this._mainExplorer.ColorScheme.ExplorerBarTextHot.SetColor("VistaBlack", System.Drawing.Color.Black,false);
            this._mainExplorer.ColorScheme.ExplorerBarTextPressed.SetColor("LunaBlue", System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(93)))), ((int)(((byte)(198))))),false);
            this._mainExplorer.ColorScheme.ExplorerBarTextPressed.SetColor("VistaBlack", System.Drawing.Color.Black,false);
            this._mainExplorer.Configuration.ExplorerBarPadding = new Qios.DevSuite.Components.QPadding(0, 0, 0, 0);
            this._mainExplorer.Configuration.FocusRectangleVisible = false;
            this._mainExplorer.Controls.Add(this._qCommandControlContainer1);
            this._mainExplorer.Controls.Add(this._qCommandControlContainer2);
            this._mainExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainExplorer.ExplorerItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
            this._repoBulitIn,
            this._reposCustom});
            this._mainExplorer.GroupItemConfiguration.CanExpandMultiple = false;
            this._mainExplorer.GroupItemConfiguration.ItemAppearance.BackgroundStyle = Qios.DevSuite.Components.QColorStyle.None;
            this._mainExplorer.GroupItemConfiguration.ItemRoundedCornerTopLeft = false;
            this._mainExplorer.GroupItemConfiguration.ItemRoundedCornerTopRight = false;
            this._mainExplorer.GroupItemConfiguration.ItemSpacing = 0;
            this._mainExplorer.GroupItemConfiguration.ItemStretched = true;
            this._mainExplorer.Location = new System.Drawing.Point(0, 0);
            this._mainExplorer.Name = "_mainExplorer";
            this._mainExplorer.PersistGuid = new System.Guid("84a10118-07eb-4d4e-8ea5-506747ca8cc5");
            this._mainExplorer.Size = new System.Drawing.Size(325, 431);
            this._mainExplorer.TabIndex = 0;
            this._mainExplorer.Text = "qExplorerBar1";
            this._mainExplorer.SizeChanged += new System.EventHandler(this._mainExplorer_SizeChanged);
            this._mainExplorer.MenuShowing += new Qios.DevSuite.Components.QMenuCancelEventHandler(this._mainExplorer_MenuShowing);
            this._mainExplorer.MenuShowed += new Qios.DevSuite.Components.QMenuEventHandler(this._mainExplorer_MenuShowed);
            // 
            // _qCommandControlContainer1
            // 
            this._qCommandControlContainer1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._qCommandControlContainer1.Controls.Add(this.gridBuiltIn_);
            this._qCommandControlContainer1.ForeColor = System.Drawing.Color.Transparent;
            this._qCommandControlContainer1.Name = "_qCommandControlContainer1";
            this._qCommandControlContainer1.PreferredSize = new System.Drawing.Size(308, 349);
            this._qCommandControlContainer1.Size = new System.Drawing.Size(308, 349);
            this._qCommandControlContainer1.TabIndex = 0;
            // 
            // gridBuiltIn_
            // 
            this.gridBuiltIn_.AllowCellNavigation = false;
            this.gridBuiltIn_.AllowDrop = true;
            this.gridBuiltIn_.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridBuiltIn_.Columns.Add(this.column3);
            this.gridBuiltIn_.Columns.Add(this.column4);
            this.gridBuiltIn_.DataRowTemplate = this.dataRow1;
            this.gridBuiltIn_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridBuiltIn_.FixedHeaderRows.Add(this.columnManagerRow2);
            this.gridBuiltIn_.GridLineColor = System.Drawing.Color.Transparent;
            this.gridBuiltIn_.InactiveSelectionBackColor = System.Drawing.Color.Transparent;
            this.gridBuiltIn_.InactiveSelectionForeColor = System.Drawing.SystemColors.WindowText;
            this.gridBuiltIn_.Location = new System.Drawing.Point(0, 0);
            this.gridBuiltIn_.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.gridBuiltIn_.Name = "gridBuiltIn_";
            this.gridBuiltIn_.ReadOnly = true;
            this.gridBuiltIn_.RowSelectorPane.Visible = false;
            this.gridBuiltIn_.ScrollBars = Xceed.Grid.GridScrollBars.None;
            this.gridBuiltIn_.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.gridBuiltIn_.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.gridBuiltIn_.Size = new System.Drawing.Size(308, 349);
            this.gridBuiltIn_.SortedColumns.AddRange(new Xceed.Grid.Column[] {
            this.column4});
            this.gridBuiltIn_.TabIndex = 1;
            this.gridBuiltIn_.TabStop = false;
            this.gridBuiltIn_.MouseDown += new System.Windows.Forms.MouseEventHandler(this._grid_MouseDown);
            this.gridBuiltIn_.SelectedRowsChanged += new System.EventHandler(this.GridBuiltIn_SelectedRowsChanged_);
            this.gridBuiltIn_.SizeChanged += new System.EventHandler(this.GridBuiltIn_SizeChanged_);
            this.gridBuiltIn_.DragEnter += new System.Windows.Forms.DragEventHandler(this._grid_DragEnter);
            // 
            // column3
            // 
            this.column3.Fixed = false;
            this.column3.SortDirection = Xceed.Grid.SortDirection.None;
            this.column3.VisibleIndex = 0;
            this.column3.Width = 49;
            this.column3.Initialize("column1", typeof(string));
            // 
            // column4
            // 
            this.column4.CanBeGrouped = false;
            this.column4.CanBeSorted = true;
            this.column4.SortDirection = Xceed.Grid.SortDirection.Ascending;
            this.column4.VisibleIndex = 1;
            this.column4.Width = 109;
            this.column4.Initialize("column2", typeof(string));
            // 
            // dataRow1
            // 
            this.dataRow1.AllowCellNavigation = false;
            this.dataRow1.CanBeSelected = true;
            this.dataRow1.Cells.Add(this.dataCell1);
            this.dataRow1.Cells.Add(this.dataCell2);
            // 
            // dataCell1
            // 
            this.dataCell1.Initialize("column1");
            // 
            // dataCell2
            // 
            this.dataCell2.Initialize("column2");
            // 
            // columnManagerRow2
            // 
            this.columnManagerRow2.Cells.Add(this.columnManagerCell1);
            this.columnManagerRow2.Cells.Add(this.columnManagerCell2);
            // 
            // columnManagerCell1
            // 
            this.columnManagerCell1.AllowDrop = true;
            this.columnManagerCell1.Initialize("column1");
            // 
            // columnManagerCell2
            // 
            this.columnManagerCell2.AllowDrop = true;
            this.columnManagerCell2.Initialize("column2");
            // 
            // _qCommandControlContainer2
            // 
            this._qCommandControlContainer2.Controls.Add(this.gridCustom_);
            this._qCommandControlContainer2.Name = "_qCommandControlContainer2";
            this._qCommandControlContainer2.PreferredSize = new System.Drawing.Size(195, 104);
            this._qCommandControlContainer2.Size = new System.Drawing.Size(308, 104);
            this._qCommandControlContainer2.TabIndex = 1;
            // 
            // gridCustom_
            // 
            this.gridCustom_.AllowCellNavigation = false;
            this.gridCustom_.AllowDrop = true;
            this.gridCustom_.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridCustom_.Columns.Add(this.column5);
            this.gridCustom_.Columns.Add(this.column6);
            this.gridCustom_.DataRowTemplate = this.dataRow2;
            this.gridCustom_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridCustom_.FixedHeaderRows.Add(this.columnManagerRow3);
            this.gridCustom_.GridLineColor = System.Drawing.Color.Transparent;
            this.gridCustom_.InactiveSelectionBackColor = System.Drawing.Color.Transparent;
            this.gridCustom_.InactiveSelectionForeColor = System.Drawing.SystemColors.WindowText;
            this.gridCustom_.Location = new System.Drawing.Point(0, 0);
            this.gridCustom_.Margin = new System.Windows.Forms.Padding(0, 1, 0, 1);
            this.gridCustom_.Name = "gridCustom_";
            this.gridCustom_.ReadOnly = true;
            this.gridCustom_.RowSelectorPane.Visible = false;
            this.gridCustom_.ScrollBars = Xceed.Grid.GridScrollBars.None;
            this.gridCustom_.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this.gridCustom_.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.gridCustom_.Size = new System.Drawing.Size(308, 104);
            this.gridCustom_.SortedColumns.AddRange(new Xceed.Grid.Column[] {
            this.column6});
            this.gridCustom_.TabIndex = 3;
            this.gridCustom_.TabStop = false;
            this.gridCustom_.MouseDown += new System.Windows.Forms.MouseEventHandler(this._grid_MouseDown);
            this.gridCustom_.SelectedRowsChanged += new System.EventHandler(this.GridCustom_SelectedRowsChanged_);
            this.gridCustom_.SizeChanged += new System.EventHandler(this.GridBuiltIn_SizeChanged_);
            this.gridCustom_.DragEnter += new System.Windows.Forms.DragEventHandler(this._grid_DragEnter);
            // 
            // column5
            // 
            this.column5.Fixed = false;
            this.column5.SortDirection = Xceed.Grid.SortDirection.None;
            this.column5.VisibleIndex = 0;
            this.column5.Width = 49;
            this.column5.Initialize("column1", typeof(string));
            // 
            // column6
            // 
            this.column6.CanBeGrouped = false;
            this.column6.CanBeSorted = true;
            this.column6.MinWidth = 100;
            this.column6.SortDirection = Xceed.Grid.SortDirection.Ascending;
            this.column6.VisibleIndex = 1;
            this.column6.Width = 109;
            this.column6.Initialize("column2", typeof(string));
            // 
            // dataRow2
            // 
            this.dataRow2.AllowCellNavigation = false;
            this.dataRow2.CanBeSelected = true;
            this.dataRow2.Cells.Add(this.dataCell3);
            this.dataRow2.Cells.Add(this.dataCell4);
            // 
            // dataCell3
            // 
            this.dataCell3.Initialize("column1");
            // 
            // dataCell4
            // 
            this.dataCell4.Initialize("column2");
            // 
            // columnManagerRow3
            // 
            this.columnManagerRow3.Cells.Add(this.columnManagerCell3);
            this.columnManagerRow3.Cells.Add(this.columnManagerCell4);
            // 
            // columnManagerCell3
            // 
            this.columnManagerCell3.AllowDrop = true;
            this.columnManagerCell3.Initialize("column1");
            // 
            // columnManagerCell4
            // 
            this.columnManagerCell4.AllowDrop = true;
            this.columnManagerCell4.Initialize("column2");
            // 
            // _repoBulitIn
            // 
            this._repoBulitIn.ControlStretched = true;
            this._repoBulitIn.IconColorToReplace = System.Drawing.Color.Empty;
            this._repoBulitIn.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
            this._emptyItem2});
            this._repoBulitIn.SuppressShortcutToSystem = false;
            this._repoBulitIn.Title = "Built-In Rules";
            // 
            // _emptyItem2
            // 
            this._emptyItem2.Control = this._qCommandControlContainer1;
            this._emptyItem2.ControlStretched = true;
            this._emptyItem2.IconColorToReplace = System.Drawing.Color.Empty;
            // 
            // _reposCustom
            // 
            this._reposCustom.ControlStretched = true;
            this._reposCustom.Expanded = true;
            this._reposCustom.IconColorToReplace = System.Drawing.Color.Empty;
            this._reposCustom.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
            this._emptyItem});
            this._reposCustom.SuppressShortcutToSystem = false;
            this._reposCustom.Title = "Custom Rules";
            // 
            // _emptyItem
            // 
            this._emptyItem.Control = this._qCommandControlContainer2;
            this._emptyItem.ControlStretched = true;
            this._emptyItem.IconColorToReplace = System.Drawing.Color.Empty;
            this._emptyItem.SuppressShortcutToSystem = false;
            // 
            // column1
            // 
            this.column1.Fixed = false;
            this.column1.SortDirection = Xceed.Grid.SortDirection.None;
            this.column1.VisibleIndex = 0;
            this.column1.Width = 30;
            this.column1.Initialize("column1", typeof(string));
            // 
            // column2
            // 
            this.column2.CanBeGrouped = false;
            this.column2.CanBeSorted = true;
            this.column2.SortDirection = Xceed.Grid.SortDirection.None;
            this.column2.VisibleIndex = 1;
            this.column2.Width = 120;
            this.column2.Initialize("column2", typeof(string));
            // 
            // dataRowTemplate1
            // 
            this.dataRowTemplate1.AllowCellNavigation = false;
            this.dataRowTemplate1.CanBeSelected = true;
            // 
            // cellcolumnManagerRow1column1
            // 
            this.cellcolumnManagerRow1column1.AllowDrop = true;
            // 
            // cellcolumnManagerRow1column2
            // 
            this.cellcolumnManagerRow1column2.AllowDrop = true;
            // 
            // PredicateReposBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._mainExplorer);
            this.Name = "PredicateReposBase";
            this.Size = new System.Drawing.Size(325, 431);
            this._mainExplorer.ResumeLayout(false);
            this._qCommandControlContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBuiltIn_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow2)).EndInit();
            this._qCommandControlContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridCustom_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRow2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.ResumeLayout(false);

        }
        #region checked members
        /// <summary>
        /// Fills this control. Its SizeChanged event resizes both containers through
        /// _mainExplorer_SizeChanged.
        /// </summary>
        private QExplorerBar _mainExplorer;
        /// <summary>
        /// The built-in group, whose only child item, _emptyItem2, hosts
        /// _qCommandControlContainer1.
        /// </summary>
        private QExplorerItem _repoBulitIn;
        /// <summary>
        /// The custom group, whose only child item, _emptyItem, hosts _qCommandControlContainer2.
        /// </summary>
        private QExplorerItem _reposCustom;
        private QExplorerItem _emptyItem;
        private QCommandControlContainer _qCommandControlContainer1;
        private QExplorerItem _emptyItem2;
        private QCommandControlContainer _qCommandControlContainer2;
        /// <summary>
        /// Holds rows whose predicates have BuiltIn set. Its SizeChanged event shares
        /// GridBuiltIn_SizeChanged_ with the custom grid.
        /// </summary>
        private GridControl gridBuiltIn_;
        private Column column3;
        private Column column4;
        private DataRow dataRow1;
        private DataCell dataCell1;
        private DataCell dataCell2;
        private ColumnManagerRow columnManagerRow2;
        private ColumnManagerCell columnManagerCell1;
        private ColumnManagerCell columnManagerCell2;
        /// <summary>
        /// Holds rows whose predicates have BuiltIn cleared, and is the only grid the Copy and
        /// Delete items act on.
        /// </summary>
        private GridControl gridCustom_;
        private Column column5;
        /// <summary>
        /// Its MinWidth of 100 is the floor GridBuiltIn_SizeChanged_ applies to column 1 of the
        /// custom grid.
        /// </summary>
        private Column column6;
        private DataRow dataRow2;
        private DataCell dataCell3;
        private DataCell dataCell4;
        private ColumnManagerRow columnManagerRow3;
        private ColumnManagerCell columnManagerCell3;
        private ColumnManagerCell columnManagerCell4;
        private Column column1;
        private Column column2;
        private DataRow dataRowTemplate1;
        private DataCell celldataRowTemplate1column1;
        private DataCell celldataRowTemplate1column2;
        private ColumnManagerRow columnManagerRow1;
        private ColumnManagerCell cellcolumnManagerRow1column1;
        private ColumnManagerCell cellcolumnManagerRow1column2;

        #endregion checked members
        #region members
        /// <summary>
        /// The backing delegate for SelectionChanged, invoked only from the two SelectedRowsChanged
        /// handlers.
        /// </summary>
        private EventHandler selectionChanged_ ;
        /// <summary>
        /// The backing delegate for GridPredicateDoubleClick, invoked only from _grid_MouseDown.
        /// </summary>
        private EventHandler gridPredicateDoubleClick_ ;
        #endregion members

        #endregion unique code

    }
}
