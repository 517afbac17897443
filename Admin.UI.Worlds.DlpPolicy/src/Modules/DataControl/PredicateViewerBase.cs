/*
 * This control shows the child rules of a ComplexPredicate as grid rows, with an icon column and a
 * name column, and a header combo that chooses ALL or ANY. A predicate comes in through the
 * CurPredicate setter, and after Load _RebulidPredicateView turns it into rows through
 * _AddNewItem. The CurPredicate getter sends it back out by rewriting the same object's Children
 * and Operator from the rows and the combo. Rows can be dragged between views. Each row's Tag is a
 * PredicateBag that carries the rule and this view's screen location; DragEnter checks that
 * location, and the source removes its row when the drop reports Move. _IsLoaded separates the
 * initial fill from user edits, so only later adds and combo changes set _isDirty and raise
 * EViewIsDirty.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using Xceed.Editors;
    using Xceed.Grid;
    using Xceed.Grid.Viewers;

    using Caltavex.Common.Policy.Inspector;
    using Caltavex.UI.Common.Controls.Layout;
    using Caltavex.UI.Common.Utils;
    using Caltavex.Utils.Resources;

    /// <summary>
    /// Shows the child rules of one ComplexPredicate and the ALL/ANY choice, and keeps the two in
    /// step. If a predicate is set before Load, Init must run first, because adding rows needs the
    /// icon viewer.
    /// </summary>
    public class PredicateViewerBase : UserControl
    {
        /// <summary>
        /// Raised from _gridMain_DoubleClick, with the row or cell that was double-clicked as
        /// sender.
        /// </summary>
        public event EventHandler PredicateDoubleClick;

        /// <summary>
        /// Created in Init and set as column 0's cell viewer. Its ImageWidth and ImageHeight size
        /// column 0 and every row.
        /// </summary>
        private PredicatIconViewer _piv;
        /// <summary>
        /// Held by reference. After Load, the CurPredicate getter overwrites this same object's
        /// Children and Operator.
        /// </summary>
        private ComplexPredicate _Predicate;
        private bool _isexcludeview;
        /// <summary>
        /// True while _AddNewItem fills a row and for the whole length of a drag. While it is set,
        /// ClearSelectedRows does nothing.
        /// </summary>
        private bool _isEditing;
        private ResourceManager _resourceManager;
        /// <summary>
        /// The outside selection handler, last given through ESelectedRowsChanged. It is detached
        /// around selection and combo changes made in code, and is called directly after a drop
        /// when nothing is selected.
        /// </summary>
        public System.EventHandler eHandler;
        private bool _isDirty;
        /// <summary>
        /// Passed to Control.Invoke so the combo index is set on the thread that owns the combo.
        /// </summary>
        private SelectComboBoxIndexCallback _selectComboBoxIndex;
        private delegate void SelectComboBoxIndexCallback(int index);
        /// <summary>
        /// Set only at the end of the Load handler. Before that, setting CurPredicate just stores
        /// the predicate and rows do not mark the view dirty.
        /// </summary>
        private bool _IsLoaded;
        /// <summary>
        /// Read only by DragEnter, so that a repository rule already shown in the other view is
        /// refused here.
        /// </summary>
        private Xceed.Grid.GridControl _companionGrid;
        /// <summary>
        /// Stamped on every row's PredicateBag and compared with the incoming bag's location in
        /// DragEnter.
        /// </summary>
        private PredicateBag.PredicateScreenLocation _location;
        /// <summary>
        /// Raised with this view as sender when a row is added after Load or when a rebuild resets
        /// the flag. The combo handler raises it with the combo as sender.
        /// </summary>
        public EventHandler EViewIsDirty;

        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _pnlHeaderLayout;
        public LayoutPanel _pnlHeader;
        private LinkLabel _lblAddExclude;
        private LayoutLabel _lblHeaderRight;
        private LayoutComboBox _cmbCond;
        private Xceed.Editors.WinButton dropDownButton1;
        private LayoutLabel _lblHeaderLeft;
        private LayoutLabel _placeholder;
        private Xceed.Grid.GridControl _gridMain;
        private Xceed.Grid.Column column1;
        private Xceed.Grid.Column column2;
        private Xceed.Grid.DataRow dataRowTemplate1;
        private Xceed.Grid.DataCell celldataRowTemplate1column1;
        private Xceed.Grid.DataCell celldataRowTemplate1column2;
        private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column1;
        private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column2;

        /// <summary>
        /// Init also sets _Predicate to null, so a predicate assigned before Init is lost and must
        /// be assigned again afterwards. Removing the fixed header row leaves only data rows in the
        /// grid.
        /// </summary>
        public void Init(ResourceManager _RM, Xceed.Grid.GridControl companionGrid, PredicateBag.PredicateScreenLocation screenLocation)
        {
            _resourceManager = _RM;
            _companionGrid = companionGrid;
            _Localize();

            _selectComboBoxIndex = new SelectComboBoxIndexCallback(_SelectComboBoxIndex);

            _piv = new PredicatIconViewer();
            _Predicate = null;
            _gridMain.FixedHeaderRows.Clear();
            _gridMain.Columns[0].CellViewerManager = (CellViewerManager)_piv;
            // Column 0 is the icon width plus 5 pixels, and rows use the icon height plus 5.
            _gridMain.Columns[0].Width = _piv.ImageWidth + 5;

            _SetBehavior();
            ControlUtils.SetGridStyle(_gridMain, true);

            _location = screenLocation;
        }

        /// <summary>
        /// Only the combo and the exclude link are disabled. The grid's drag, drop and double-click
        /// handlers are left as they are.
        /// </summary>
        public bool ReadOnly
        {
            set
            {
                _cmbCond.Enabled = !(value); 
                _lblAddExclude.Enabled = !value;
            }
        }

        public ComplexPredicate CurPredicate
        {
            get
            {
                // Before Load the predicate is returned as it was set. After Load its children and
                // operator are rewritten in place from the grid rows, in row order.
                if (_IsLoaded)
                {
                    _RebulidPredicate();
                }
                return _Predicate;
            }
            set { _SetCurPredicate(value); }
        }

        public Xceed.Grid.GridControl GridControl
        {
            get { return _gridMain; }
        }

        /// <summary>
        /// The grid uses single selection, so this returns the one selected row, or null when none
        /// is selected.
        /// </summary>
        public DataRow SelectedRow
        {
            get
            {
                if (_gridMain.SelectedRows.Count > 0)
                {
                    return (DataRow)_gridMain.SelectedRows[0];
                }
                return null;
            }
        }

		public void ClearSelectedRows()
		{
			// This is skipped while a row is being added or a drag is in progress. eHandler must
			// be set, because its Invoke is detached and re-attached around the clear so the
			// outside handler does not see this change.
			if (!_isEditing)
			{
				_gridMain.SelectedRowsChanged -= eHandler.Invoke;
				_gridMain.SelectedRows.Clear();
				_gridMain.SelectedRowsChanged += eHandler.Invoke;
			}
		}

        /// <summary>
        /// Set by row adds and combo changes after Load, and cleared by each rebuild. Callers can
        /// also clear it themselves after saving.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

		public EventHandler ESelectedRowsChanged
		{
			set
			{
				// Each assignment adds another subscription to the grid event, and earlier
				// handlers stay attached.
				eHandler = value;
				_gridMain.SelectedRowsChanged += eHandler.Invoke;
			}
		}

        /// <summary>
        /// A null rule is ignored. Duplicates are not checked here, so callers can test
        /// IsItemInGrid first.
        /// </summary>
        public void AddNewPredicate(BasePredicate bp)
        {
            _AddNewItem(bp);
        }

		public bool IsExcludeView
		{
			get{return _isexcludeview;}
			set
			{
				_isexcludeview = value;
				_SetBehavior();
			}
		}

		/// <summary>
		/// Each assignment adds one more Click handler to the link.
		/// </summary>
		public EventHandler ELblExcludeClick
		{
			set{_lblAddExclude.Click += value;}
		}

		public LinkLabel LabelLinkExclude
		{
			get{return _lblAddExclude;}
		}

        public void DropDone()
        {
        }

		/// <summary>
		/// Only the rows are removed. The view is not marked dirty, and _Predicate's children
		/// change only when the getter runs after Load.
		/// </summary>
		public void ClearAll()
		{
			_gridMain.DataRows.Clear();
		}

		public bool IsEmpty()
		{
			return _gridMain.DataRows.Count == 0;
		}

        public bool IsItemInGrid(BasePredicate bp)
        {
            return PredicatesUtils.IsItemInGrid(bp, _gridMain);
        }

		/// <summary>
		/// New rows are appended at the end, so row order follows the order of adds, and that order
		/// becomes the child order in _RebulidPredicate.
		/// </summary>
		private void _AddNewItem(BasePredicate _BasePredicate)
		{
			if(_BasePredicate != null)
			{
				_isEditing = true;
				DataRow dr = _gridMain.DataRows.AddNew();
				// BeginEdit and EndEdit wrap all the row settings. The finally block makes sure
				// the edit is closed and _isEditing is reset even if a setting throws.
				dr.BeginEdit();
				try
				{
					dr.Height = _piv.ImageHeight + 5;
					// The bag records this view's location, and DragEnter in the receiving view
					// compares it with its own.
					dr.Tag = new PredicateBag(_BasePredicate, _location);
					dr.AllowDrop = true;
					// Handlers are attached to the row and to each cell, since the mouse and drag
					// events are raised by the element under the pointer.
					dr.MouseDown += new MouseEventHandler(_gridMain_MouseDown);
					dr.DragEnter += new DragEventHandler(_gridMain_DragEnter);
					dr.DragDrop += new DragEventHandler(_gridMain_DragDrop);
					dr.DoubleClick += new EventHandler(_gridMain_DoubleClick);

					dr.Cells[0].AllowDrop = true;

					dr.Cells[0].MouseDown += new MouseEventHandler(_gridMain_MouseDown);
					dr.Cells[0].MouseUp += new MouseEventHandler(_gridMain_Mouse_Up);
					dr.Cells[0].MouseMove += new MouseEventHandler(_gridMain_Mouse_Move);
					dr.Cells[0].DragEnter += new DragEventHandler(_gridMain_DragEnter);
					dr.Cells[0].DragDrop += new DragEventHandler(_gridMain_DragDrop);
					dr.Cells[0].DoubleClick += new EventHandler(_gridMain_DoubleClick);

					dr.Cells[1].AllowDrop = true;
					dr.Cells[1].MouseDown += new MouseEventHandler(_gridMain_MouseDown);
					dr.Cells[1].MouseUp += new MouseEventHandler(_gridMain_Mouse_Up);
					dr.Cells[1].MouseMove += new MouseEventHandler(_gridMain_Mouse_Move);
					dr.Cells[1].DragEnter += new DragEventHandler(_gridMain_DragEnter);
					dr.Cells[1].DragDrop += new DragEventHandler(_gridMain_DragDrop);
					dr.Cells[1].DoubleClick += new EventHandler(_gridMain_DoubleClick);

					dr.Cells[0].VerticalAlignment = Xceed.Grid.VerticalAlignment.Center;
					dr.Cells[0].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
					dr.Cells[1].VerticalAlignment = Xceed.Grid.VerticalAlignment.Center;
					dr.Cells[1].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;


					// An unnamed predicate is shown as "Unknown " plus its Type plus " Predicate".
					if(_BasePredicate.Name != "")
					{
						dr.Cells[1].Value = _BasePredicate.Name;
					}
					else
					{
						dr.Cells[1].Value = "Unknown " + _BasePredicate.Type + " Predicate";
					}
				}
				finally
				{
					dr.EndEdit();
					_isEditing = false;
				}

				// Rows added before Load are the initial fill and do not count as edits.
				if (_IsLoaded)
				{
					_isDirty = true;
					if (EViewIsDirty != null)
					{
						EViewIsDirty(this, null);
					}
				}
			}
		}


        /// <summary>
        /// Before Load the value is only stored, and the Load handler draws it later.
        /// </summary>
        private void _SetCurPredicate(ComplexPredicate obj)
        {
            _Predicate = obj;
            if (_IsLoaded)
            {
                _RebulidPredicateView();
            }
        }

        /// <summary>
        /// The grid is cleared first, so a null predicate leaves the grid empty and the combo as it
        /// was. Otherwise there is one row per child, in child order.
        /// </summary>
        private void _RebulidPredicateView()
        {
            _gridMain.DataRows.Clear();
            if(_Predicate == null)
            {
                return;
            }

            foreach (BasePredicate _item in _Predicate.Children)
            {
                _AddNewItem(_item);
            }
            // The operator is shown only when the combo has items. For example, a predicate with
            // Operator ANY selects index 1.
            if (_cmbCond.Items.Count > 0)
            {
                // Combo index 0 is ALL and index 1 is ANY, in the order _Localize adds them.
                // _RebulidPredicate reads the index back the same way.
                if (_Predicate.Operator == PredicateOps.ALL)
                {
                    _cmbCond.Invoke(_selectComboBoxIndex, 0);     //don't remove the events listeners 
                }
                else
                {
                    _cmbCond.Invoke(_selectComboBoxIndex, 1);     //don't remove the events listeners 
                }
            }
            // Any selection left over from before is dropped without calling the outside handler.
            ClearSelectedRows();

            // This reset comes after the rows and the combo are filled. Once the view is loaded,
            // _AddNewItem and the combo's own change handler both mark it dirty, so a freshly
            // shown predicate would otherwise start dirty.
            _isDirty = false;
            if (EViewIsDirty != null && _IsLoaded)
            {
                EViewIsDirty(this, EventArgs.Empty);
            }
        }

        //don't remove the events listeners 
        private void _SelectComboBoxIndex(int index)
        {
            // Detaching eHandler keeps a selection made in code from reaching the outside handler.
            // _cmbCond_SelectedIndexChanged stays attached and still runs.
            if (eHandler != null)
            {
                _cmbCond.SelectedIndexChanged -= eHandler.Invoke;
            }
            _cmbCond.SelectedIndex = index;
            if (eHandler != null)
            {
                _cmbCond.SelectedIndexChanged += eHandler.Invoke;
            }
        }

        /// <summary>
        /// The rows are treated as the source of truth. A null predicate is left as null, and an
        /// empty grid gives an empty Children list.
        /// </summary>
        private void _RebulidPredicate()
        {
            if(_Predicate == null)
            {
                return;
            }

            _Predicate.Children.Clear();
            foreach (DataRow _item in _gridMain.DataRows)
            {
                // Every row carries a PredicateBag because rows are only created through
                // _AddNewItem, which sets the Tag.
                BasePredicate _basePredicate = (_item.Tag as PredicateBag).Pred;
                _Predicate.Children.Add(_basePredicate);
            }

            // Any index other than 0, including -1 for no selection, maps to ANY.
            if (_cmbCond.SelectedIndex == 0)
            {
                _Predicate.Operator = PredicateOps.ALL;

            }
            else
            {
                _Predicate.Operator = PredicateOps.ANY;
            }
        }

        /// <summary>
        /// This builds only the designer controls. Init must follow before the control is used.
        /// </summary>
        public PredicateViewerBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Without a resource manager this returns at once, and the designer texts and combo items
        /// stay.
        /// </summary>
        private void _Localize()
        {
            if (_resourceManager == null)
            {
                return;
            }
            _lblHeaderLeft.Text = LocalizationUtils.GetString(_resourceManager, "PV_LBLLEFT");
            _lblHeaderRight.Text = LocalizationUtils.GetString(_resourceManager, "PV_LBLRIGHT");
            _lblAddExclude.Text = LocalizationUtils.GetString(_resourceManager, "PV_LBLEXCLUDE");
            // The designer's placeholder items are replaced by exactly two localized entries, ALL
            // then ANY.
            _cmbCond.Items.Clear();
            _cmbCond.Items.Add(new object[] { LocalizationUtils.GetString(_resourceManager, "PV_ALL") });
            _cmbCond.Items.Add(new object[] { LocalizationUtils.GetString(_resourceManager, "PV_ANY") });
            _cmbCond.EndInit();

        }

		/// <summary>
		/// In the exclude view both the link text and the left header change. Leaving the exclude
		/// view resets only the left header, so the link keeps whatever text it last received.
		/// </summary>
		private void _SetBehavior()
		{
			if (_isexcludeview)
			{	
				_lblAddExclude.Text = LocalizationUtils.GetString(_resourceManager, "PV_LBLEXCLUDE2");
				_lblHeaderLeft.Text = LocalizationUtils.GetString(_resourceManager, "PV_LBLLEFT2");
			}
			else
			{
				_lblHeaderLeft.Text = LocalizationUtils.GetString(_resourceManager, "PV_LBLLEFT");
			}
		}


        /// <summary>
        /// The press point, in the coordinates of the element that raised MouseDown. Point.Empty
        /// means no press is pending, as set by MouseUp and at the end of a drag.
        /// </summary>
        private System.Drawing.Point m_mouseLocation = System.Drawing.Point.Empty;


        
        /// <summary>
        /// Attached to the grid, to every row and to every cell, so a press anywhere records a
        /// start point.
        /// </summary>
        private void _gridMain_MouseDown(object sender, MouseEventArgs e)
        {
            m_mouseLocation = new Point(e.X, e.Y);                        
        }

        /// <summary>
        /// Attached only to the cells, so a drag can start only while the pointer is over a cell.
        /// An example: a press at (10,10) and a move to (14,10) starts a drag because 4 &gt; 3.
        /// </summary>
        private void _gridMain_Mouse_Move(object sender, MouseEventArgs e)
        {
            if (m_mouseLocation != Point.Empty)
            {
                if (_gridMain.SelectedRows.Count > 0)
                {
                    // A drag starts only after the pointer has moved more than 3 pixels on either
                    // axis from the press point, so a plain click still just selects.
                    if (System.Math.Abs(m_mouseLocation.X - e.X) > 3 || System.Math.Abs(m_mouseLocation.Y - e.Y) > 3)
                    {
                        if (_gridMain.SelectedRows.Count > 0)
                        {
                            // This flag stays set for the whole drag so ClearSelectedRows leaves
                            // the selection alone meanwhile.
                            _isEditing = true;
                            try
                            {
                                // When DoDragDrop returns Move, another view has accepted the
                                // rule, so the row leaves this list.
                                DragDropEffects dde = _gridMain.DoDragDrop(((GridElement)_gridMain.SelectedRows[0]).Tag, DragDropEffects.Move);
                                if (dde == DragDropEffects.Move)
                                {
                                    _gridMain.SelectedRows[0].Remove();
                                }
                            }
                            finally
                            {
                                _isEditing = false;
                                // Clearing the press point means one press starts at most one
                                // drag. Point.Empty means no press is pending.
                                m_mouseLocation = Point.Empty;
                            }
                        }
                    }
                }
            }
            
        }

        /// <summary>
        /// When the bag carries no rule, Effect is not set here. For example, a row dragged from
        /// the companion view has a location different from _location, so it gets Move; the same
        /// row dragged within this view gets None.
        /// </summary>
        private void _gridMain_DragEnter(object sender, DragEventArgs e)
        {
            BasePredicate _basePredicate = null;
            PredicateBag _bag = PredicatesUtils.ExtractPrdicateBagFromDrag(e);
            _basePredicate = _bag.Pred;
            if (_basePredicate != null)
            {
                // A rule from the repository is refused if it is already in this list or in the
                // companion list.
                if (_bag.ScreenLocation == PredicateBag.PredicateScreenLocation.Repository)
                {
                    if (PredicatesUtils.IsItemInGrid(_basePredicate, _gridMain) || PredicatesUtils.IsItemInGrid(_basePredicate, _companionGrid))
                    {
                        e.Effect = DragDropEffects.None;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.Move;
                    }
                }
                else
                {
                    // A rule from another list may move here, but a drop from this same list is
                    // refused.
                    if (_bag.ScreenLocation != _location)
                    {
                        e.Effect = DragDropEffects.Move;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
            }
        }

        /// <summary>
        /// The dropping view appends the row here, and the dragging view removes its own row once
        /// DoDragDrop returns Move. Together these move the rule rather than copy it.
        /// </summary>
        private void _gridMain_DragDrop(object sender, DragEventArgs e)
        {
            BasePredicate _basePredicate = null;

            _basePredicate = PredicatesUtils.ExtractPrdicateBagFromDrag(e).Pred;
            // A rule already in this list is ignored.
            if (_basePredicate != null && !PredicatesUtils.IsItemInGrid(_basePredicate, _gridMain))
            {
                _AddNewItem(_basePredicate);
                // Adding a row does not change the selection, so when nothing is selected the
                // outside handler is called directly to let it refresh.
                if (_gridMain.SelectedRows.Count == 0 && eHandler != null)
                {
                    eHandler(sender, EventArgs.Empty);
                }
            }
        }

        private void _lblHeaderLeft_FontChanged(object sender, EventArgs e)
        {
            
        }

		/// <summary>
		/// Wired to the grid's Resize event, so column 1 follows the control's width.
		/// </summary>
		private void _gridMain_SizeChanged(object sender, EventArgs e)
		{
			int spacing = 1;
			GridControl myGrid = this._gridMain;
			if (myGrid == null)return;
			
			Rectangle r = myGrid.DisplayRectangle;
			// Column 1 takes the remaining width, less column 0 and 1 pixel of spacing, but never
			// less than its MinWidth. For example, a 463-pixel display with column 0 at 52 gives
			// 463 - 52 - 1 = 410.
			if ((r.Width - myGrid.Columns[0].Width - spacing) > myGrid.Columns[1].MinWidth)
			{
				myGrid.Columns[1].Width = myGrid.DisplayRectangle.Width -myGrid.Columns[0].Width  - spacing;
			}	
			else
			{
				myGrid.Columns[1].Width = myGrid.Columns[1].MinWidth;
			}
		}

        /// <summary>
        /// Runs once when the control first loads. A predicate set before this point is drawn here.
        /// </summary>
        private void PredicateViewerBase_Load(object sender, EventArgs e)
        {
            // The grid is filled before _IsLoaded is set, so the first fill neither marks the view
            // dirty nor raises EViewIsDirty.
            _RebulidPredicateView();
            _IsLoaded = true;
        }

        /// <summary>
        /// After Load, a combo change made by the user or in code marks the view dirty. A rebuild
        /// then clears the flag again.
        /// </summary>
        private void _cmbCond_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selections made during the initial fill are ignored.
            if (!_IsLoaded) return;
            // The view is marked dirty only when something listens to EViewIsDirty.
            if (EViewIsDirty != null)
            {
                _isDirty = true;
                EViewIsDirty(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Every row and cell forwards its double-click here, so the sender can be either a row or
        /// a cell.
        /// </summary>
        private void _gridMain_DoubleClick(object sender, EventArgs e)
        {
            if (PredicateDoubleClick != null)
            {
                PredicateDoubleClick(sender, e);
            }
        }




        /// <summary>
        /// This records the press point exactly as _gridMain_MouseDown does.
        /// </summary>
        private void _gridMain_Mouse_Down(object sender, MouseEventArgs e)
        {
            m_mouseLocation = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Clearing the press point on release means that a later move without a new press starts
        /// no drag.
        /// </summary>
        private void _gridMain_Mouse_Up(object sender, MouseEventArgs e)
        {
            m_mouseLocation = Point.Empty;
        }

        /// <summary>
        /// This disposes the designer container, which holds the GridBagLayout, before the base
        /// control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The header panel is laid out by GridBagLayout in columns 0 to 4: the left label, the
        /// combo, the right label, a placeholder with weight 1 that takes the spare width, and the
        /// exclude link anchored east. The grid fills the area below the header. The grid's own
        /// mouse, drag and resize handlers are wired here, while the row and cell handlers are
        /// added in _AddNewItem.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._gridMain = new Xceed.Grid.GridControl();
            this.column1 = new Xceed.Grid.Column();
            this.column2 = new Xceed.Grid.Column();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.celldataRowTemplate1column1 = new Xceed.Grid.DataCell();
            this.celldataRowTemplate1column2 = new Xceed.Grid.DataCell();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.cellcolumnManagerRow1column1 = new Xceed.Grid.ColumnManagerCell();
            this.cellcolumnManagerRow1column2 = new Xceed.Grid.ColumnManagerCell();
            this._pnlHeader = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._lblAddExclude = new System.Windows.Forms.LinkLabel();
            this._lblHeaderRight = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._cmbCond = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this._lblHeaderLeft = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._placeholder = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._pnlHeaderLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._gridMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this._pnlHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._cmbCond)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cmbCond.DropDownControl)).BeginInit();
            this._cmbCond.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pnlHeaderLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _gridMain
            // 
            this._gridMain.AllowCellNavigation = false;
            this._gridMain.AllowDrop = true;
            this._gridMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._gridMain.Columns.Add(this.column1);
            this._gridMain.Columns.Add(this.column2);
            this._gridMain.DataRowTemplate = this.dataRowTemplate1;
            this._gridMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridMain.FixedHeaderRows.Add(this.columnManagerRow1);
            this._gridMain.GridLineColor = System.Drawing.Color.Transparent;
            this._gridMain.InactiveSelectionBackColor = System.Drawing.Color.Transparent;
            this._gridMain.InactiveSelectionForeColor = System.Drawing.SystemColors.WindowText;
            this._gridMain.Location = new System.Drawing.Point(0, 26);
            this._gridMain.Margin = new System.Windows.Forms.Padding(7, 0, 0, 0);
            this._gridMain.Name = "_gridMain";
            this._gridMain.ReadOnly = true;
            this._gridMain.RowSelectorPane.Visible = false;
            this._gridMain.ScrollBars = Xceed.Grid.GridScrollBars.None;
            this._gridMain.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            this._gridMain.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this._gridMain.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this._gridMain.Size = new System.Drawing.Size(463, 336);
            this._gridMain.TabIndex = 2;
            this._gridMain.TabStop = false;
            this._gridMain.Resize += new System.EventHandler(this._gridMain_SizeChanged);
            this._gridMain.MouseDown += new System.Windows.Forms.MouseEventHandler(this._gridMain_MouseDown);
            this._gridMain.DragDrop += new System.Windows.Forms.DragEventHandler(this._gridMain_DragDrop);
            this._gridMain.DragEnter += new System.Windows.Forms.DragEventHandler(this._gridMain_DragEnter);
            // 
            // column1
            // 
            this.column1.Fixed = false;
            this.column1.SortDirection = Xceed.Grid.SortDirection.None;
            this.column1.VisibleIndex = 0;
            this.column1.Width = 52;
            this.column1.Initialize("column1", typeof(string));
            // 
            // column2
            // 
            this.column2.CanBeGrouped = false;
            this.column2.CanBeSorted = true;
            this.column2.SortDirection = Xceed.Grid.SortDirection.None;
            this.column2.VisibleIndex = 1;
            this.column2.Width = 382;
            this.column2.Initialize("column2", typeof(string));
            // 
            // dataRowTemplate1
            // 
            this.dataRowTemplate1.AllowCellNavigation = false;
            this.dataRowTemplate1.CanBeSelected = true;
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column1);
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column2);
            this.celldataRowTemplate1column1.Initialize("column1");
            this.celldataRowTemplate1column2.Initialize("column2");
            // 
            // columnManagerRow1
            // 
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column1);
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column2);
            this.cellcolumnManagerRow1column1.AllowDrop = true;
            this.cellcolumnManagerRow1column1.Initialize("column1");
            this.cellcolumnManagerRow1column2.AllowDrop = true;
            this.cellcolumnManagerRow1column2.Initialize("column2");
            // 
            // _pnlHeader
            // 
            this._pnlHeader.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this._pnlHeader.Controls.Add(this._lblAddExclude);
            this._pnlHeader.Controls.Add(this._lblHeaderRight);
            this._pnlHeader.Controls.Add(this._cmbCond);
            this._pnlHeader.Controls.Add(this._lblHeaderLeft);
            this._pnlHeader.Controls.Add(this._placeholder);
            this._pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this._pnlHeader.Location = new System.Drawing.Point(0, 0);
            this._pnlHeader.Name = "_pnlHeader";
            this._pnlHeader.Padding = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this._pnlHeader.PreferredSize = new System.Drawing.Size(463, 26);
            this._pnlHeader.Size = new System.Drawing.Size(463, 26);
            this._pnlHeader.TabIndex = 1;
            // 
            // _lblAddExclude
            // 
            this._lblAddExclude.ActiveLinkColor = System.Drawing.Color.DarkGoldenrod;
            this._lblAddExclude.AutoSize = true;
            this._pnlHeaderLayout.SetConstraints(this._lblAddExclude, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 2, 5, 0), 0, 0, false));
            this._lblAddExclude.LinkColor = System.Drawing.Color.Goldenrod;
            this._lblAddExclude.Location = new System.Drawing.Point(355, 5);
            this._lblAddExclude.Name = "_lblAddExclude";
            this._lblAddExclude.Size = new System.Drawing.Size(103, 17);
            this._lblAddExclude.TabIndex = 12;
            this._lblAddExclude.TabStop = true;
            this._lblAddExclude.Text = "Add excluding rules";
            this._lblAddExclude.UseCompatibleTextRendering = true;
            this._lblAddExclude.VisitedLinkColor = System.Drawing.Color.Goldenrod;
            // 
            // _lblHeaderRight
            // 
            this._lblHeaderRight.AutoSize = true;
            this._pnlHeaderLayout.SetConstraints(this._lblHeaderRight, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._lblHeaderRight.ForeColor = System.Drawing.SystemColors.HighlightText;
            this._lblHeaderRight.Location = new System.Drawing.Point(127, 6);
            this._lblHeaderRight.Name = "_lblHeaderRight";
            this._lblHeaderRight.Size = new System.Drawing.Size(70, 13);
            this._lblHeaderRight.TabIndex = 11;
            this._lblHeaderRight.Text = "of these rules";
            // 
            // _cmbCond
            // 
            this._cmbCond.AllowFreeText = false;
            this._cmbCond.AutoSize = true;
            this._cmbCond.AutosizeColumn = 0;
            this._cmbCond.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, 0, Xceed.Editors.ColumnSortDirection.Ascending, true)});
            this._pnlHeaderLayout.SetConstraints(this._cmbCond, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(2, 0, 2, 0), 0, 0, false));
            this._cmbCond.Controls.Add(this.dropDownButton1);
            this._cmbCond.DropDownButton = this.dropDownButton1;
            this._cmbCond.DropDownControl.TabIndex = 0;
            this._cmbCond.DropDownDirection = Xceed.Editors.DropDownDirection.Down;
            this._cmbCond.DropDownResizable = false;
            this._cmbCond.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { "ALL" }));
            this._cmbCond.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { "ANY" }));
            this._cmbCond.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { "ALL" }));
            this._cmbCond.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { "ANY" }));
            this._cmbCond.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { "ALL" }));
            this._cmbCond.Items.Add(new Xceed.Editors.ComboBoxItem(new object[] { "ANY" }));
            this._cmbCond.Location = new System.Drawing.Point(80, 3);
            this._cmbCond.MaxDropDownItems = 2;
            this._cmbCond.Name = "_cmbCond";
            this._cmbCond.Size = new System.Drawing.Size(45, 20);
            this._cmbCond.TabIndex = 10;
            this._cmbCond.TextBoxArea.HideCaret = true;
            this._cmbCond.TextBoxArea.Name = "";
            this._cmbCond.TextBoxArea.ReadOnly = true;
            this._cmbCond.TextBoxArea.TabIndex = 0;
            this._cmbCond.SelectedIndexChanged += new System.EventHandler(this._cmbCond_SelectedIndexChanged);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(26, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(17, 18);
            this.dropDownButton1.TabIndex = 1;
            this.dropDownButton1.UIStyle = Xceed.UI.UIStyle.WindowsClassic;
            // 
            // _lblHeaderLeft
            // 
            this._lblHeaderLeft.AutoSize = true;
            this._pnlHeaderLayout.SetConstraints(this._lblHeaderLeft, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 0, 0), 0, 0, false));
            this._lblHeaderLeft.ForeColor = System.Drawing.SystemColors.HighlightText;
            this._lblHeaderLeft.Location = new System.Drawing.Point(5, 6);
            this._lblHeaderLeft.Name = "_lblHeaderLeft";
            this._lblHeaderLeft.Size = new System.Drawing.Size(73, 13);
            this._lblHeaderLeft.TabIndex = 9;
            this._lblHeaderLeft.Text = "Data matches";
            this._lblHeaderLeft.FontChanged += new System.EventHandler(this._lblHeaderLeft_FontChanged);
            // 
            // _placeholder
            // 
            this._placeholder.AutoSize = true;
            this._pnlHeaderLayout.SetConstraints(this._placeholder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._placeholder.ForeColor = System.Drawing.SystemColors.HighlightText;
            this._placeholder.Location = new System.Drawing.Point(197, 6);
            this._pnlHeaderLayout.SetMinimumSize(this._placeholder, new System.Drawing.Size(0, 13));
            this._placeholder.Name = "_placeholder";
            this._pnlHeaderLayout.SetPreferredSize(this._placeholder, new System.Drawing.Size(0, 13));
            this._placeholder.Size = new System.Drawing.Size(0, 13);
            this._placeholder.TabIndex = 13;
            // 
            // _pnlHeaderLayout
            // 
            this._pnlHeaderLayout.ContainerControl = this._pnlHeader;
            // 
            // PredicateViewerBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._gridMain);
            this.Controls.Add(this._pnlHeader);
            this.MinimumSize = new System.Drawing.Size(350, 0);
            this.Name = "PredicateViewerBase";
            this.Size = new System.Drawing.Size(463, 362);
            this.Load += new System.EventHandler(this.PredicateViewerBase_Load);
            ((System.ComponentModel.ISupportInitialize)(this._gridMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this._pnlHeader.ResumeLayout(false);
            this._pnlHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._cmbCond.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cmbCond)).EndInit();
            this._cmbCond.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._pnlHeaderLayout)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
