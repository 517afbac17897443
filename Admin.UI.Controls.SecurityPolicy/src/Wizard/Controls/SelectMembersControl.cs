/*
 * A user control around an Xceed grid for picking members. Each data row has a check box in the
 * IsSelected column, and a three-state check box in that column's header selects or clears every
 * editable row. Rows whose CanBeSelected is false, or whose AlreadyInGroup is true, are made
 * read-only and are left out of the header state. The row and header ValueChanged handlers update
 * each other, guarded by two flags so that neither reacts to the other's writes, and both raise
 * SelectionChanged. DataSource expects a table with boolean IsSelected, AlreadyInGroup and
 * CanBeSelected columns. It wires the check boxes and a resize handler that divides the width
 * using the count stored by SetHiddenColumns.
 */
using System;
using System.Text;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;

using Xceed.Grid;
using Xceed.UI;
using Xceed.Editors;
using Xceed.Grid.Viewers;
using Xceed.Grid.Editors;
using Syncfusion.Windows.Forms.Tools;

using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;

namespace Caltavex.UI.Common.Controls.SecurityPolicy.Wizard.Controls
{
	/// <summary>
	/// Summary description for SelectMembersControl.
	/// </summary>
	public class SelectMembersControl : System.Windows.Forms.UserControl , IProvideLayoutInformation
	{
        /// <summary>
        /// Read-only rows and rows already in the group share this colour. Editable rows switch
        /// between SELECTED_COLOR and UNSELECTED_COLOR as their check box changes.
        /// </summary>
        protected static readonly Color READ_ONLY_COLOR = Color.FromArgb( 222, 211, 206 );
		protected static readonly Color ALREADY_IN_GROUP_COLOR = Color.FromArgb( 222, 211, 206 );

		protected static readonly Color SELECTED_COLOR = Color.FromArgb( 214, 235, 140 );
		protected static readonly Color UNSELECTED_COLOR = Color.White;

		private const int IS_SELECTED_COLUMN_WIDTH = 20;
		/// <summary>
		/// Count of visible columns recorded by SetHiddenColumns. _grid_Resize shares the remaining
		/// width among all of these except one.
		/// </summary>
		private int _visibleColumns = 0;

		public const int COLLAPSED_GROUP_HEIGHT = 22;
		public const string IS_SELECTED_COLUMN_NAME = "IsSelected";
		public const string ALREADY_IN_GROUP_COLUMN_NAME = "AlreadyInGroup";
		public const string CAN_BE_SELECTED_COLUMN_NAME = "CanBeSelected";

		/// <summary>
		/// Header cell of the IsSelected column, taken from columnManagerRow1 when DataSource is
		/// set; it is null before that.
		/// </summary>
		private CheckedColumnManagerCell _selectAllCell = null;
        public event EventHandler SelectionChanged;
		/// <summary>
		/// Re-entry guards. _handleIsSelected is cleared while a row change updates the header, and
		/// _handleSelectAll is cleared while the header updates the rows, so neither handler reacts
		/// to the other's writes.
		/// </summary>
		private bool _handleIsSelected = true;
		private bool _handleSelectAll = true;
 		/// <summary>
 		/// Height reported by PreferredSize; it stays 0 until ExpandHeight is set.
 		/// </summary>
 		private int _expandHeight = 0;

		#region hidden

		private GridBagLayout _controlLayout;
		protected Xceed.Grid.GridControl _grid;
		private CheckedColumnManagerRow columnManagerRow1;
		private Xceed.Grid.DataRow dataRowTemplate1;
        private GridBagLayout _topGridBagLayout;
		private ImageList _checkImageList;
        private ImageList _connectionImageList;

        private ToolTip _gridtoolTip;
		private ImageList _portsImageList;
		private System.ComponentModel.IContainer components;

		#endregion

		#region C'tor

		public SelectMembersControl()
		{
			InitializeComponent();
		}

		#endregion

		#region initialization

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._controlLayout = new GridBagLayout(this.components);
			this.dataRowTemplate1 = new Xceed.Grid.DataRow();
			this.columnManagerRow1 = new CheckedColumnManagerRow();
			this._topGridBagLayout = new GridBagLayout(this.components);
			this._grid = new Xceed.Grid.GridControl();
			this._checkImageList = new System.Windows.Forms.ImageList(this.components);
			this._connectionImageList = new System.Windows.Forms.ImageList(this.components);
			this._gridtoolTip = new System.Windows.Forms.ToolTip(this.components);
			this._portsImageList = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this._controlLayout)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._topGridBagLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _controlLayout
			// 
			this._controlLayout.ContainerControl = this;
			// 
			// _grid
			// 
			this._controlLayout.SetConstraints(this._grid, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._grid.DataRowTemplate = this.dataRowTemplate1;
			this._grid.FixedHeaderRows.Add(this.columnManagerRow1);
			this._grid.GridLineColor = System.Drawing.Color.Gray;
			this._grid.HideSelection = true;
			this._grid.InactiveSelectionBackColor = System.Drawing.Color.Transparent;
			this._grid.InactiveSelectionForeColor = System.Drawing.SystemColors.WindowText;
			this._grid.Location = new System.Drawing.Point(0, 0);
			this._controlLayout.SetMinimumSize(this._grid, new System.Drawing.Size(296, 80));
			this._grid.Name = "_grid";
			this._controlLayout.SetPreferredSize(this._grid, new System.Drawing.Size(296, 80));
			this._grid.RowSelectorPane.Visible = false;
			this._grid.SelectionBackColor = System.Drawing.Color.Transparent;
			this._grid.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			this._grid.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this._grid.ShowFocusRectangle = false;
			this._grid.Size = new System.Drawing.Size(728, 152);
			this._grid.TabIndex = 1;
			this._grid.UIStyle = Xceed.UI.UIStyle.XPExplorerBar;
			// 
			// _checkImageList
			// 
			this._checkImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._checkImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _connectionImageList
			// 
			this._connectionImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._connectionImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _portsImageList
			// 
			this._portsImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._portsImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// SelectMembersControl
			// 
			this.Controls.Add(this._grid);
			this.Name = "SelectMembersControl";
			this.Size = new System.Drawing.Size(728, 152);
			((System.ComponentModel.ISupportInitialize)(this._controlLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._topGridBagLayout)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		#region events handlers

		/// <summary>
		/// Sync between the data row and the relative check box
		/// and update the SelectAllCell as a consequence
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void isSelectedCell_ValueChanged( object sender, EventArgs e )
		{
			// This handler is attached only to editable rows' IsSelected cells, so its boolean
			// value picks the row colour.
			Cell senderCell = sender as Cell;
			senderCell.ParentRow.BackColor = (bool)senderCell.Value
				? SELECTED_COLOR
				: UNSELECTED_COLOR;

			// When the header is driving the change, only the colour is updated, because the
			// header already holds the state being applied.
			if ( !_handleSelectAll )
			{
				return;
			}

			// Cleared so that setting CheckState below is ignored by selectAllCell_ValueChanged.
			_handleIsSelected = false;

			bool selectAllCellValue = true;
			bool isAnySelected = false;
			bool isSelected;
			// Read-only rows are skipped. For example, with three editable rows, one checked gives
			// Indeterminate, all three checked give Checked, and none checked gives Unchecked.
			foreach (DataRow row in _grid.DataRows)
			{
				isSelected = (bool)row.Cells[ IS_SELECTED_COLUMN_NAME ].Value;

				if ( !((GridElement)row).ReadOnly )
				{
					selectAllCellValue &= isSelected;
					isAnySelected |= isSelected;
				}
			}

			if ( selectAllCellValue )
			{
				_selectAllCell.CheckState = CheckState.Checked;
			}
			else if ( isAnySelected )
			{
				_selectAllCell.CheckState = CheckState.Indeterminate;
			}
			else
			{
				_selectAllCell.CheckState = CheckState.Unchecked;
			}

			_handleIsSelected = true;

			OnSelectionChanged();
		}

		/// <summary>
		/// Sync between the SelectAllCell and all the other data rows
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void selectAllCell_ValueChanged( object sender, EventArgs e )
		{
			if ( !_handleIsSelected )
			{
				return;
			}

			// An open cell edit is ended before the rows are overwritten.
			if ( _grid.CurrentCell != null && _grid.CurrentCell.IsBeingEdited )
			{
				_grid.CurrentCell.LeaveEdit( false );
			}

			_handleSelectAll = false;

			// Read-only rows keep their value, so already-in-group rows stay checked when the
			// header is cleared. Any row handler that fires on these writes only recolours,
			// because _handleSelectAll is false.
			foreach ( DataRow dr in _grid.DataRows )
			{
				if ( !((GridElement)dr).ReadOnly )
				{
					dr.Cells[ IS_SELECTED_COLUMN_NAME ].Value = _selectAllCell.Checked;
				}
			}

			_handleSelectAll = true;

			OnSelectionChanged();
		}

		private void selectAllCell_Click( object sender, EventArgs e )
		{
			// Flips the header value; selectAllCell_ValueChanged copies _selectAllCell.Checked to
			// the rows.
			_selectAllCell.Checked = !_selectAllCell.Checked;
		}

		#endregion

		#region Protected implementation

		private void _AttachCellEditors()
		{
			WinCheckBox cellEditorControl = new Xceed.Editors.WinCheckBox();
			cellEditorControl.Size = new Size( 13, 13 );
			cellEditorControl.UIStyle = Xceed.UI.UIStyle.Office2003;
			cellEditorControl.CheckAlign = ContentAlignment.MiddleCenter;
			// cellEditorControl_CheckedChanged writes each toggle in the editor straight into the
			// grid's current cell.
			cellEditorControl.CheckedChanged += new EventHandler( cellEditorControl_CheckedChanged );
			_grid.Columns[ IS_SELECTED_COLUMN_NAME ].CellEditorManager = new Xceed.Grid.Editors.CellEditorManager(cellEditorControl, "Checked", true, true);
		}

		private void _AttachCellViewers()
		{
			WinCheckBox cellViewerControl = new Xceed.Editors.WinCheckBox();
			cellViewerControl.Size = new Size( 13, 13 );
			cellViewerControl.UIStyle = Xceed.UI.UIStyle.Office2003;
			_grid.Columns[ IS_SELECTED_COLUMN_NAME ].CellViewerManager = new Xceed.Grid.Viewers.CheckBoxViewer(cellViewerControl);

			// The header gets a separate three-state viewer so that it can show Indeterminate,
			// while row viewers stay two-state. _selectAllCell must already be set, which the
			// DataSource setter does before calling this.
			cellViewerControl = new CustomWinCheckBox();
			cellViewerControl.Size = new Size( 13, 13 );
			cellViewerControl.UIStyle = Xceed.UI.UIStyle.Office2003;
			cellViewerControl.ThreeState = true;
			_selectAllCell.CellViewerManager = new Xceed.Grid.Viewers.CheckBoxViewer(cellViewerControl);
		}

		private void _grid_Resize( object sender, EventArgs e )
		{
			// Skips an empty client area, or one narrower than the check box column.
			if ( _grid.ClientSize.IsEmpty || ( _grid.ClientSize.Width < IS_SELECTED_COLUMN_WIDTH ) )
			{
				return;
			}

			// The IsSelected column gets a fixed width of 20. The other columns share the client
			// width less COLLAPSED_GROUP_HEIGHT, divided by _visibleColumns minus one: a 728-wide
			// grid with four visible columns gives (728 - 22) / 3 = 235. Hidden columns are given
			// the same width.
			int columnWidth =  ( _grid.ClientSize.Width - COLLAPSED_GROUP_HEIGHT ) / ( _visibleColumns - 1 );
			Column isSelectedCol = _grid.Columns[ IS_SELECTED_COLUMN_NAME ];
			foreach ( Column column in _grid.Columns )
			{
				if ( isSelectedCol == column )
				{
					column.Width = IS_SELECTED_COLUMN_WIDTH;
				}
				else
				{
					column.Width = columnWidth;
				}
			}
		}

		protected void OnSelectionChanged()
		{
			if ( SelectionChanged != null )
			{
				SelectionChanged( this, EventArgs.Empty );
			}
		}

		private void _InitGrouping( ResourceManager resourceManager )
		{
			// Adds one grouping template whose only header row is a CustomGroupManagerRow built
			// from the same resources; UpdateGrouping then regroups the grid.
			Group group = new Group( "GroupBy" );
			group.SideMargin.Visible = false;
			group.HeaderRows.Clear();

			CustomGroupManagerRow groupRow = new CustomGroupManagerRow( resourceManager );
			groupRow.BackColor = Color.FromArgb( 166, 167, 169 );
			groupRow.ForeColor = Color.White;
			groupRow.Font = new Font( _grid.Font, FontStyle.Bold );
			groupRow.Height = 24;
			group.HeaderRows.Add( groupRow );

			_grid.GroupTemplates.Add( group );
			_grid.UpdateGrouping();
		}

		protected virtual void _UpdateGrouping()
		{
			// Subclasses override this. _grid_GroupingUpdated calls it whenever the grid has
			// groups, and this base version throws.
			throw new NotSupportedException( "This method must be implemented." );
		}

		private void _grid_GroupingUpdated( object sender, EventArgs e )
		{
			// Returns early when grouping produced no groups, so _UpdateGrouping is not reached in
			// that case.
			if ( _grid.Groups.Count == 0 )
			{
				return;
			}
			_UpdateGrouping();
		}
		#endregion

		#region Properties

		public int ExpandHeight
		{
			set { _expandHeight = value; } 
		}

		public bool ShowCheckBox
		{
			get { return _grid.Columns[IS_SELECTED_COLUMN_NAME].Visible; }
			set { _grid.Columns[IS_SELECTED_COLUMN_NAME].Visible = value; }
		}

		public System.Data.DataTable DataSource
		{
			set
			{
				// Binding first creates the columns and the header cells. The header cell is then
				// fetched and its state is computed from the bound values before any ValueChanged
				// handler is attached.
				_grid.DataSource = value;
                _selectAllCell = columnManagerRow1.Cells[IS_SELECTED_COLUMN_NAME] as CheckedColumnManagerCell;
                _selectAllCell.CheckState = _GetSelectAllCheckState();
				_AttachCellEditors();
				_AttachCellViewers();
				_selectAllCell.ShowCheckBox = true;
				_selectAllCell.Click += new EventHandler( selectAllCell_Click );
				_selectAllCell.ValueChanged += new EventHandler( selectAllCell_ValueChanged );

                _grid.Columns[IS_SELECTED_COLUMN_NAME].CanBeSorted = false;

				foreach ( DataRow dr in _grid.DataRows )
				{
					// Each bound row must hold boolean AlreadyInGroup, CanBeSelected and
					// IsSelected values; a null or non-boolean value throws on the cast.
					bool canAlreadyInGroup = ( bool )dr.Cells[ ALREADY_IN_GROUP_COLUMN_NAME ].Value;
					bool canBeSelected = ( bool )dr.Cells[ CAN_BE_SELECTED_COLUMN_NAME ].Value;
					bool isSelected = ( bool )dr.Cells[ IS_SELECTED_COLUMN_NAME ].Value;

                    // A false CanBeSelected takes precedence over AlreadyInGroup: such a row keeps
                    // its stored IsSelected value but becomes read-only.
                    if ( !canBeSelected )
                    {
                        dr.ReadOnly = true;
                        dr.CanBeSelected = false;
                        dr.BackColor = READ_ONLY_COLOR;
                    }
                    else if ( canAlreadyInGroup )
                    {
                        // Rows already in the group are forced to checked and locked. No handler
                        // is attached to them, so this write raises no SelectionChanged.
                        dr.Cells[ IS_SELECTED_COLUMN_NAME ].Value = true;
                        dr.BackColor = ALREADY_IN_GROUP_COLOR;
                        dr.ReadOnly = true;
                        dr.CanBeSelected = false;
                    }
					else
					{
						if ( isSelected )
						{
							dr.BackColor = SELECTED_COLOR;
						}
						else
						{
							dr.BackColor = UNSELECTED_COLOR;
						}
						// Removing the handler before adding it keeps it from being attached twice
						// to the same cell.
						dr.Cells[ IS_SELECTED_COLUMN_NAME ].ValueChanged -= new EventHandler( isSelectedCell_ValueChanged );
                        dr.Cells[ IS_SELECTED_COLUMN_NAME ].ValueChanged += new EventHandler( isSelectedCell_ValueChanged );
					}
				}

				// Column widths follow grid resizes only from this point on.
				_grid.Resize += new EventHandler( _grid_Resize );
			}
		}

        protected CheckState _GetSelectAllCheckState()
		{
			int numOfSelectableRows = 0;
			int numOfSelectedRows = 0;
			foreach ( DataRow dr in _grid.DataRows )
			{
				bool canBeSelected = (bool)dr.Cells[ CAN_BE_SELECTED_COLUMN_NAME ].Value;
				bool canAlreadyInGroup = (bool)dr.Cells[ ALREADY_IN_GROUP_COLUMN_NAME ].Value;
				if (canBeSelected && !canAlreadyInGroup)
				{
					numOfSelectableRows ++;
					
					bool isSelected = (bool)dr.Cells[ IS_SELECTED_COLUMN_NAME ].Value;
					if ( isSelected )
					{
						numOfSelectedRows ++;
					}
				}
			}

			// Examples: five rows with three selectable and all three checked give Checked; one of
			// the three checked gives Indeterminate; none checked gives Unchecked. A table with no
			// selectable rows also gives Unchecked.
			if ( numOfSelectableRows == numOfSelectedRows)
			{
				if ( numOfSelectableRows == 0 )
				{
					return CheckState.Unchecked;
				}
				return CheckState.Checked;
			}
			else if ( numOfSelectedRows == 0 )
			{
				return CheckState.Unchecked;
			}
			return CheckState.Indeterminate;
		}

		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ), Browsable( true ) ]
		public Size MinimumSize
		{
			get { return _grid.Size; }
		}
		
		[ Browsable( true ), DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		public Size PreferredSize
		{
			get
			{
				// Width is the layout's preferred width plus its horizontal margins. Height is
				// whatever ExpandHeight set, not a measured value.
				int width = _controlLayout.PreferredLayoutSize( ).Width
					+ _controlLayout.HorzFarMargin
					+ _controlLayout.HorzNearMargin;
				int height = _expandHeight;
				return new Size ( width, height );
			}
		}

		public bool HasSelectedMembers()
		{
			foreach ( DataRow dr in _grid.DataRows )
			{
				// Counts only rows the user could change. Rows already in the group are checked
				// but do not count, and neither do rows that cannot be selected.
				if ( ( bool )dr.Cells[IS_SELECTED_COLUMN_NAME].Value
					&& !( bool )dr.Cells[ ALREADY_IN_GROUP_COLUMN_NAME ].Value
					&& ( bool )dr.Cells[ CAN_BE_SELECTED_COLUMN_NAME ].Value )
				{
					return true;
				}
			}

			return false;
		}
		
		public virtual void Init()
		{
			//Apply grid management rules.
            ControlUtils.SetGridStyle(_grid, false);
			_grid.SelectionMode = SelectionMode.None;
            columnManagerRow1.BackColor = Color.FromArgb(83, 85, 82);
			columnManagerRow1.AllowColumnReorder = false;
			_grid.FixedColumnSplitter.Visible = false;
			_grid.AllowCellNavigation = true;
			_grid.SingleClickEdit = true;
			_grid.HideSelection = true;
			// Grouping changes reach _UpdateGrouping only after Init has run.
			_grid.GroupingUpdated += new EventHandler(_grid_GroupingUpdated);
		}

		public virtual void Localize( ResourceManager resourceManager )
		{
			foreach ( Column column in _grid.Columns )
			{
				// dont localize the IsSelected column because its title shouldn't be displayed.
				if ( column.FieldName == IS_SELECTED_COLUMN_NAME )
				{
					column.Title = string.Empty;
				}
				else
				{
					// Each title is looked up with the column's field name as the resource key.
					// Afterwards Localize also adds the grouping template, so each call adds
					// another one.
					column.Title = LocalizationUtils.GetString( resourceManager, column.FieldName );
				}
			}
			_InitGrouping(resourceManager);
		}

		public void SetHiddenColumns( string[] hiddenColumns )
		{
			for ( int i = 0; i < hiddenColumns.Length; i++ )
			{
				_grid.Columns[ hiddenColumns[i] ].Visible = false;
			}
			// _grid_Resize uses this count. It subtracts the array length, so each name should
			// appear only once.
			_visibleColumns = _grid.Columns.Count - hiddenColumns.Length;
		}

		public void SetReadOnlyColumns( string[] readOnlyColumns )
		{
			for ( int i = 0; i < readOnlyColumns.Length; i++ )
			{
				_grid.Columns[ readOnlyColumns[i] ].ReadOnly = true;
			}
		}

		private void cellEditorControl_CheckedChanged( object sender, EventArgs e )
		{
			WinCheckBox winCheckBox = sender as WinCheckBox;
			if (winCheckBox == null)
			{
				return;
			}
            // Copies the editor's state into the grid's current cell on every toggle, rather than
            // when editing ends.
            _grid.CurrentCell.Value = winCheckBox.Checked;
		}

		#endregion
	}
}
