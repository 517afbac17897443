/*
 * Shows one custom group as a collapsible, titled grid of devices, using either the port-based
 * simple layout or the WiFi layout, which the constructor fixes once. The constructor builds the
 * designer controls and then lets _InitGrid add three common columns plus eight layout-specific
 * ones, so each column's index equals the numeric value of its column enum member. AddDevice fills
 * one row per Member, colours it and, while check boxes are shown, attaches a GridableCheckBox to
 * the row. That box's value changes keep _checkedCounter and the header's tri-state _checkState in
 * step. A host reads PreferredSize after OnCollapsedStateChenged to lay out the new height, and
 * reads NewWizardDevices to get the checked members that are not already in a group. Localize
 * fills the connection tooltips and the not-available text that AddDevice reads, so it is called
 * first.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Grid;
using Xceed.Grid.Collections;
using Xceed.Grid.Editors;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.Common.Policy;
using static Caltavex.Common.Policy.CustomGroup;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;

namespace Caltavex.UI.Common.Controls.SecurityPolicy
{
	/// <summary>
	/// Works inside a Syncfusion layout through IProvideLayoutInformation. MinimumSize reports the
	/// current size, and PreferredSize reports the size that collapsing or ExpandHeigth last set.
	/// </summary>
	public class CustomGroupMember : System.Windows.Forms.UserControl,
		Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		/// <summary>
		/// Column indexes shared by both layouts. They must follow the order in which
		/// _AddCommonColumns adds the columns, because every cell access below uses these numbers
		/// as indexes.
		/// </summary>
		private enum CommonGridColumns
		{
			ChechBox = 0,
			Port = 1,
			Description = 2,
		}

		/// <summary>
		/// Simple-layout columns continue at 3, straight after the common ones. AlreadyInGroup = 10
		/// makes 11 columns in all.
		/// </summary>
		private enum SimpleGridColumns
		{
			DeviceInfo = 3,
			Vendor = 4,
			ProductModel = 5,
			UniqueID = 6,
			ComputerName = 7,
			LastUser = 8,
			ConnectedActive = 9,
			AlreadyInGroup = 10
		}

		/// <summary>
		/// WiFi columns reuse indexes 3 to 10. ComputerName, LastUser, ConnectedActive and
		/// AlreadyInGroup have the same numbers as in SimpleGridColumns, so index 9 is
		/// ConnectedActive in either layout.
		/// </summary>
		private enum WiFiGridColumns
		{
			Ssid = 3,
			MacAddress = 4,
			Authentication = 5,
			Encryption = 6,
			ComputerName = 7,
			LastUser = 8,
			ConnectedActive = 9,
			AlreadyInGroup = 10
		}

        /// <summary>
        /// Resource keys that Localize looks up. Each constant's value is identical to its own
        /// name.
        /// </summary>
        private abstract class Strings
        {
            public const string CustomGroupMember_grid_Columns_Port = "CustomGroupMember_grid_Columns_Port";
            public const string CustomGroupMember_grid_Columns_Description = "CustomGroupMember_grid_Columns_Description";
            public const string CustomGroupMember_grid_Columns_DeviceInfo = "CustomGroupMember_grid_Columns_DeviceInfo";
            public const string CustomGroupMember_grid_Columns_Vendor = "CustomGroupMember_grid_Columns_Vendor";
            public const string CustomGroupMember_grid_Columns_ProductModel = "CustomGroupMember_grid_Columns_ProductModel";
            public const string CustomGroupMember_grid_Columns_UniqueID = "CustomGroupMember_grid_Columns_UniqueID";
            public const string CustomGroupMember_grid_Columns_ComputerName = "CustomGroupMember_grid_Columns_ComputerName";
            public const string CustomGroupMember_grid_Columns_LastUser = "CustomGroupMember_grid_Columns_LastUser";
            public const string CustomGroupMember_grid_Columns_ConnectedActive = "CustomGroupMember_grid_Columns_ConnectedActive";
            public const string CustomGroupMember_grid_Columns_AlreadyInGroup = "CustomGroupMember_grid_Columns_AlreadyInGroup";
            public const string CustomGroupMember_grid_Columns_Ssid = "CustomGroupMember_grid_Columns_Ssid";
            public const string CustomGroupMember_grid_Columns_MacAddress = "CustomGroupMember_grid_Columns_MacAddress";
            public const string CustomGroupMember_grid_Columns_Authentication = "CustomGroupMember_grid_Columns_Authentication";
            public const string CustomGroupMember_grid_Columns_Encryption = "CustomGroupMember_grid_Columns_Encryption";
            public const string CustomGroupMember_grid_Columns_Tooltips_Connected = "CustomGroupMember_grid_Columns_Tooltips_Connected";
            public const string CustomGroupMember_grid_Columns_Tooltips_Disconnected = "CustomGroupMember_grid_Columns_Tooltips_Disconnected";
        }

		/// <summary>
		/// Positions of the port icons in _portsImageList. PortToImageIndex maps a port name to one
		/// of these, and the Port cell stores that int so its image viewer shows the matching icon.
		/// </summary>
		private enum PortImageIndexes
		{
			USB			= 0,
			FireWire	= 1,
			PCMCIA		= 2,
			Serial		= 3,
			Parallel	= 4,
			WiFi		= 5,
			IrDA		= 6,
			Bluetooth	= 7,
		}

		/// <summary>
		/// Positions in _connectionImageList. The simple layout's ConnectedActive cell holds 0 or 1
		/// to pick one of these images.
		/// </summary>
		private enum ConnectionImageIndexes
		{
			Disconnected	= 0,
			Connected		= 1
		}

		/// <summary>
		/// Positions of the header check-box images in _checkImageList. Each state has a mouse-over
		/// variant one above it (for example Mixed = 4, MixedMO = 5), so the enum value is used
		/// directly as the image index when painting.
		/// </summary>
		private enum CheckState
		{
			Blank		= 0,
			BlankMO		= 1,
			Checked		= 2,
			CheckedMO	= 3,
			Mixed		= 4,
			MixedMO		= 5
		}
		/// <summary>
		/// Equals the 22-pixel height given to the title bar panel in InitializeComponent.
		/// </summary>
		public const int COLLAPSED_GROUP_HEIGHT = 22;
		
		#region Resource strings
		/// <summary>
		/// Two entries: [0] is the connected tooltip and [1] the disconnected one. Localize fills
		/// them once.
		/// </summary>
		private string[] _connectedTooltips = null;
		#endregion
        
		/// <summary>
		/// Size.Empty means no collapse or expand has happened yet, and PreferredSize then just
		/// returns the current Size.
		/// </summary>
		private Size _preferedSize = Size.Empty;
		/// <summary>
		/// Height that expanding restores. ExpandHeigth sets it, and it is 100 until then.
		/// </summary>
		private int _expandHeight = 100; 
		private bool _collapsed;
		/// <summary>
		/// Width used only while the control has no parent; otherwise the parent's width wins.
		/// </summary>
		private int _preferedWidth = 200; 
		private bool _showCheckBox = true;
        
		/// <summary>
		/// Header check-box image state. _CheckCheckedCounter sets it and the mouse handlers switch
		/// it between plain and mouse-over variants.
		/// </summary>
		private CheckState _checkState;
		/// <summary>
		/// Rows counted as checked, including rows already in a group, which AddDevice counts up
		/// front. Comparing it with the row count yields _checkState.
		/// </summary>
		private int _checkedCounter;
		private Caltavex.Common.Policy.CustomGroup.GroupTypes _selectedGroupType;
        
		/// <summary>
		/// Text that Localize loads and that the WiFi layout puts in its ConnectedActive column.
		/// </summary>
		private string _notAvailableStr = null;
		private Syncfusion.Windows.Forms.Tools.BorderLayout _mainBorderLayout;
		private System.Windows.Forms.Panel _topPanel;
		private Xceed.Grid.GridControl _grid;
		/// <summary>
		/// Fixed header row. Its first cell is painted and handled as the select-all check box.
		/// </summary>
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private Caltavex.UI.Common.Controls.Basic.FiveImagesButton _collapseBtn;
		private Xceed.Grid.DataRow dataRowTemplate1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label _title;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout _topGridBagLayout;
		private System.Windows.Forms.ImageList _checkImageList;
		private System.Windows.Forms.ToolTip _gridtoolTip;
		private System.Windows.Forms.ImageList _portsImageList;
		private System.Windows.Forms.ImageList _connectionImageList;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Occurs when user pressed on the expend/collapse group button.
		/// </summary>
		public event System.EventHandler OnCollapsedStateChenged;
		
		/// <summary>
		/// Occurs when the group check box, within the control, has been changed
		/// </summary>
		public event System.EventHandler OnCheckboxCheckedChanged;
		
		/// <summary>
		/// Default ctor, uses the simple group type.
		/// </summary>
		public CustomGroupMember():this(Caltavex.Common.Policy.CustomGroup.GroupTypes.Simple)
		{}
	
		/// <summary>
		/// Ctor with specific selected group type.
		/// </summary>
		/// <param name="selectedGroupType">The  selected group type.</param>
		public CustomGroupMember(Caltavex.Common.Policy.CustomGroup.GroupTypes selectedGroupType)
		{
			// Must be set before _InitGrid, which reads it to choose the column set.
			_selectedGroupType = selectedGroupType;
			
			InitializeComponent();

			// Runs after InitializeComponent because it needs the header row, grid and image lists
			// created there.
			_InitGrid();

			// Collapsing and expanding go only through this handler. The Collapsed setter does not
			// touch _collapsed itself; it calls PerformClick on this button.
			_collapseBtn.StateChanged = new EventHandler(_collapseBtn_Click);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components created with this.components, such as the layouts, image lists and
			// tooltip, are released along with the container.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CustomGroupMember));
			this._mainBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._topPanel = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this._title = new System.Windows.Forms.Label();
			this._collapseBtn = new Caltavex.UI.Common.Controls.Basic.FiveImagesButton();
			this._grid = new Xceed.Grid.GridControl();
			this.dataRowTemplate1 = new Xceed.Grid.DataRow();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			this._topGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this._checkImageList = new System.Windows.Forms.ImageList(this.components);
			this._connectionImageList = new System.Windows.Forms.ImageList(this.components);
			this._gridtoolTip = new System.Windows.Forms.ToolTip(this.components);
			this._portsImageList = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).BeginInit();
			this._topPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._topGridBagLayout)).BeginInit();
			this.SuspendLayout();
			// 
			// _mainBorderLayout
			// 
			this._mainBorderLayout.ContainerControl = this;
			this._mainBorderLayout.HGap = 0;
			this._mainBorderLayout.VGap = 0;
			// 
			// _topPanel
			// 
			this._topPanel.Controls.Add(this.panel1);
			this._topPanel.Controls.Add(this._title);
			this._topPanel.Controls.Add(this._collapseBtn);
			this._topPanel.Location = new System.Drawing.Point(0, 0);
			this._topPanel.Name = "_topPanel";
			this._mainBorderLayout.SetPosition(this._topPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.North);
			this._mainBorderLayout.SetPreferredSize(this._topPanel, new System.Drawing.Size(256, 22));
			this._topPanel.Size = new System.Drawing.Size(150, 22);
			this._topPanel.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(135)), ((System.Byte)(136)), ((System.Byte)(138)));
			this._topGridBagLayout.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.panel1.Location = new System.Drawing.Point(22, 0);
			this._topGridBagLayout.SetMinimumSize(this.panel1, new System.Drawing.Size(10, 10));
			this.panel1.Name = "panel1";
			this._topGridBagLayout.SetPreferredSize(this.panel1, new System.Drawing.Size(10, 10));
			this.panel1.Size = new System.Drawing.Size(10, 23);
			this.panel1.TabIndex = 2;
			// 
			// _title
			// 
			this._title.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(135)), ((System.Byte)(136)), ((System.Byte)(138)));
			this._topGridBagLayout.SetConstraints(this._title, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._title.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this._title.ForeColor = System.Drawing.Color.White;
			this._title.Location = new System.Drawing.Point(32, 0);
			this._topGridBagLayout.SetMinimumSize(this._title, new System.Drawing.Size(100, 23));
			this._title.Name = "_title";
			this._topGridBagLayout.SetPreferredSize(this._title, new System.Drawing.Size(100, 23));
			this._title.Size = new System.Drawing.Size(696, 23);
			this._title.TabIndex = 1;
			this._title.Text = "Grid Type";
			this._title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _collapseBtn
			// 
			this._collapseBtn.CanBeSelected = true;
			this._topGridBagLayout.SetConstraints(this._collapseBtn, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this._collapseBtn.Disable = ((System.Drawing.Image)(resources.GetObject("_collapseBtn.Disable")));
			this._collapseBtn.LeftTextMargin = 0;
			this._collapseBtn.Location = new System.Drawing.Point(0, 0);
			this._collapseBtn.MouseOver = ((System.Drawing.Image)(resources.GetObject("_collapseBtn.MouseOver")));
			this._collapseBtn.Name = "_collapseBtn";
			this._collapseBtn.Normal = ((System.Drawing.Image)(resources.GetObject("_collapseBtn.Normal")));
			this._collapseBtn.Pressed = false;
			this._collapseBtn.PressedMouseOver = ((System.Drawing.Image)(resources.GetObject("_collapseBtn.PressedMouseOver")));
			this._collapseBtn.Selected = ((System.Drawing.Image)(resources.GetObject("_collapseBtn.Selected")));
			this._collapseBtn.Size = new System.Drawing.Size(22, 22);
			this._collapseBtn.StretchBorders = null;
			this._collapseBtn.TabIndex = 0;
			// 
			// _grid
			// 
			this._grid.DataRowTemplate = dataRowTemplate1;
			this._grid.FixedHeaderRows.Add(this.columnManagerRow1);
			this._grid.GridLineColor = System.Drawing.Color.Gray;
			this._grid.HideSelection = true;
			this._grid.InactiveSelectionBackColor = System.Drawing.Color.Transparent;
			this._grid.InactiveSelectionForeColor = System.Drawing.SystemColors.WindowText;
			this._grid.Location = new System.Drawing.Point(0, 22);
			this._grid.Name = "_grid";
			this._mainBorderLayout.SetPosition(this._grid, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this._mainBorderLayout.SetPreferredSize(this._grid, new System.Drawing.Size(296, 80));
			this._grid.RowSelectorPane.Visible = false;
			this._grid.SelectionBackColor = System.Drawing.Color.Transparent;
			this._grid.SelectionForeColor = System.Drawing.SystemColors.WindowText;
			this._grid.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this._grid.ShowFocusRectangle = false;
			this._grid.Size = new System.Drawing.Size(150, 128);
			this._grid.TabIndex = 1;
			this._grid.UIStyle = Xceed.UI.UIStyle.Office2003;
			this._grid.FirstVisibleColumnChanged += new System.EventHandler(this._grid_FirstVisibleColumnChanged);
			this._grid.SelectedRowsChanged += new System.EventHandler(this._grid_SelectedRowsChanged);
			// 
			// _topGridBagLayout
			// 
			this._topGridBagLayout.ContainerControl = this._topPanel;		
			// 
			// _checkImageList
			// 
			this._checkImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._checkImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_checkImageList.ImageStream")));
			this._checkImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _connectionImageList
			// 
			this._connectionImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._connectionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_connectionImageList.ImageStream")));
			this._connectionImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// _portsImageList
			// 
			this._portsImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._portsImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_portsImageList.ImageStream")));
			this._portsImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// CustomGroupMember
			// 
			this.Controls.Add(this._grid);
			this.Controls.Add(this._topPanel);
			this.Name = "CustomGroupMember";
			this.Size = new System.Drawing.Size(728, 152);
			((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).EndInit();
			this._topPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._topGridBagLayout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Delegated methods
		/// <summary>
		/// Raises OnCheckboxCheckedChanged from a thread-pool thread, which marshals back with
		/// Invoke. Listeners therefore run on the UI thread once it is free, not inside the check
		/// box's own change notification.
		/// </summary>
		private void _CheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			ThreadPool.QueueUserWorkItem(new WaitCallback(this._FireOnCheckboxCheckedChanged));
		}

		private void _TooltipCell_MouseEnter(object sender, System.EventArgs e)
		{
			// Tooltip text is the cell's Tag, which the row-filling methods set. A Tag that is not
			// a string gives a null text.
			_gridtoolTip.SetToolTip(_grid, ((DataCell)sender).Tag as string);
		}

		private void _TooltipCell_MouseLeave(object sender, System.EventArgs e)
		{
			// Clears the tooltip on leaving a cell, so the text of one cell does not linger over
			// the next.
			_gridtoolTip.RemoveAll();
		}

		/// <summary>
		/// Hovering puts the check-box cell into edit mode, so its GridableCheckBox editor is live
		/// under the mouse.
		/// </summary>
		private void CustomGroupMember_MouseEnter(object sender, EventArgs e)
		{
			Cell cell = sender as Cell;
			
			if (!cell.IsBeingEdited)
			{
				cell.EnterEdit();
			}
		}

		/// <summary>
		/// Keeps one row's colour, _checkedCounter and the header state in step with that row's
		/// check-box value, where 1 means checked and 0 means unchecked.
		/// </summary>
		private void _ChechBoxCell_ValueChanged(object sender, System.EventArgs e)
		{
			DataCell cell = (DataCell)sender;
			
			// Disabled boxes belong to rows already in a group. Their value is forced back to 1
			// and the counter is left alone, because AddDevice already counted them.
			if (!((GridableCheckBox)cell.CellEditor).IsEnabled)
			{
				cell.Value = 1;
				return;
			}
			
			DataRow dr = cell.AmbientParent as DataRow;

			// A checked row takes the grid's selection colour. Unchecking restores the colour
			// AddDevice stored in the check box's Tag.
			if ((int)cell.Value == 1)
			{
				dr.BackColor = ControlUtils.GridSelectionBackColor;
				++_checkedCounter;
			}
			else
			{
				dr.BackColor = (Color)((GridableCheckBox)cell.CellEditor).Tag;
				--_checkedCounter;
			}

			// Leaving edit mode here lets the next hover re-enter it through
			// CustomGroupMember_MouseEnter.
			if (cell.IsBeingEdited)
			{
				cell.LeaveEdit(true);
			}

			// Selection colours follow the row's new colour, so a selected row looks the same as
			// its check state.
			_SetSelectedColor(dr.BackColor);
			_CheckCheckedCounter();
			_grid.Refresh();
		}
		
		/// <summary>
		/// Derives the header state from the counter. With 5 rows, a count of 5 gives Checked, 0
		/// gives Blank and 3 gives Mixed; any mouse-over variant is dropped. The header cell is
		/// then invalidated so _CheckCell_Paint redraws it.
		/// </summary>
		private void _CheckCheckedCounter()
		{
			if (_checkedCounter == _grid.DataRows.Count)
			{
				_checkState = CheckState.Checked;
			}
			else if (_checkedCounter == 0)
			{
				_checkState = CheckState.Blank;
			}
			else
			{
				_checkState = CheckState.Mixed;
			}
			columnManagerRow1.Cells[0].Invalidate();
		}

		/// <summary>
		/// Sets the selection colours to the newly selected row's own colour, so selecting a row
		/// does not visibly recolour it.
		/// </summary>
		private void _grid_SelectedRowsChanged(object sender, System.EventArgs e)
		{
			_SetSelectedColor(_grid.SelectedRows[0].BackColor);
		}

		/// <summary>
		/// When horizontal scrolling or moving changes the first visible column, the check-box
		/// column is moved to that visible position, so it stays leftmost.
		/// </summary>
		private void _grid_FirstVisibleColumnChanged(object sender, System.EventArgs e)
		{
			if (_grid.FirstVisibleColumn != null &&
				_grid.FirstVisibleColumn != _grid.Columns[0])
			{
				_grid.Columns[0].VisibleIndex = _grid.FirstVisibleColumn.VisibleIndex;
			}
		}

		/// <summary>
		/// Draws the image for _checkState centred in the header cell and shifted one pixel left.
		/// For a 20-pixel cell and a 16-pixel image, x = (20 - 16) / 2 - 1 = 1. Nothing is drawn
		/// while ShowCheckBox is false.
		/// </summary>
		private void _CheckCell_Paint(object sender, Xceed.Grid.GridPaintEventArgs e)
		{
			if (_showCheckBox)
			{
				e.Graphics.DrawImageUnscaled(_checkImageList.Images[(int)_checkState],
					(e.DisplayRectangle.Width - _checkImageList.ImageSize.Width)/2 - 1,
					(e.DisplayRectangle.Height - _checkImageList.ImageSize.Height)/2);
			}
		}

		/// <summary>
		/// The header click sets or clears every row. BeginInit/EndInit wrap the batch and the wait
		/// cursor covers it, because each row change also runs _ChechBoxCell_ValueChanged.
		/// </summary>
		private void _CheckCell_Click(object sender, System.EventArgs e)
		{
			Cursor = Cursors.WaitCursor;
			_grid.BeginInit();
			_UpdateCheckBoxesValue();
			_grid.EndInit();
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Switches to the mouse-over image for the current state. A state that is already a
		/// mouse-over variant is left as it is.
		/// </summary>
		private void _CheckCell_MouseEnter(object sender, EventArgs e)
		{
			switch (_checkState)
			{
				case CheckState.Blank:
					_checkState = CheckState.BlankMO;
					break;

				case CheckState.Checked:
					_checkState = CheckState.CheckedMO;
					break;

				case CheckState.Mixed:
					_checkState = CheckState.MixedMO;
					break;
			}
		}

		/// <summary>
		/// Returns from the mouse-over variant to the plain state that _CheckCheckedCounter and
		/// AddDevice work with.
		/// </summary>
		private void _CheckCell_MouseLeave(object sender, EventArgs e)
		{
			switch (_checkState)
			{
				case CheckState.BlankMO:
					_checkState = CheckState.Blank;
					break;

				case CheckState.CheckedMO:
					_checkState = CheckState.Checked;
					break;

				case CheckState.MixedMO:
					_checkState = CheckState.Mixed;
					break;
			}
		}
		
		/// <summary>
		/// Toggles the group. Collapsing subtracts the grid's height; for example, a 152-pixel
		/// control with a 130-pixel grid asks for 22. Expanding uses _expandHeight rather than the
		/// earlier height. The result is only stored in _preferedSize, and the host applies it by
		/// reading PreferredSize when the event fires.
		/// </summary>
		private void _collapseBtn_Click(object sender, EventArgs e)
		{
			_collapsed = !_collapsed;
			
			int height = Height;
			
			if (_collapsed)
			{
				_grid.Visible = false;
				height = Height - _grid.Height;
			}
			else
			{
				_grid.Visible = true;
				height = _expandHeight;
			}
			_preferedSize = new Size(PreferedWidth, height);
			_FireOnCollapsedStateChenged();
		}
		#endregion
		#region Private methods
		/// <summary>
		/// Applies the shared grid style, then adds the columns in index order: the common ones
		/// first, then the layout's own.
		/// </summary>
		private void _InitGrid()
		{   
			StyleSheet gridableStyle = new StyleSheet();
			gridableStyle.ColumnManagerRow.BackColor = ControlUtils.GridColumnManagerBackColor;
			gridableStyle.ColumnManagerRow.ForeColor = ControlUtils.GridColumnManagerForeColor;
			gridableStyle.ColumnManagerRow.Font = new Font("Verdana", 8.25F, FontStyle.Bold);
			gridableStyle.ColumnManagerRow.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
			gridableStyle.Grid.Font = new Font("Verdana", 8.25F, FontStyle.Regular);
			gridableStyle.Grid.SelectionBackColor = ControlUtils.GridSelectionBackColor;
			gridableStyle.Grid.SelectionForeColor = ControlUtils.GridSelectionForeColor;
			gridableStyle.Grid.InactiveSelectionBackColor = ControlUtils.GridInactiveSelectionBackColor;
			gridableStyle.Grid.InactiveSelectionForeColor = ControlUtils.GridInactiveSelectionForeColor;
			gridableStyle.Grid.GridLineColor = ControlUtils.GridLineColor;
			gridableStyle.Grid.ForeColor = ControlUtils.GridForeColor;

			_grid.ApplyStyleSheet(gridableStyle);
			
			_AddCommonColumns();
		    int portImageStripColumnIndex=0;
			// Only the simple layout gets an image viewer on ConnectedActive, which holds 0 or 1
			// there. In the WiFi layout that column keeps plain text.
			if (_selectedGroupType == Caltavex.Common.Policy.CustomGroup.GroupTypes.WiFi)
			{
				_AddWifiColumns();
			}
			else // Simple group columns
			{
				_AddSimpleColumns();
				portImageStripColumnIndex = (int)SimpleGridColumns.ConnectedActive;
				GridableImageList gridableImageList = new GridableImageList(false);
				gridableImageList.Images = _connectionImageList;
				_grid.Columns[portImageStripColumnIndex].CellViewer = gridableImageList;
			}
			
			// Reading Handle here creates the window handle during construction. At this point the
			// Port title is still the column name, and Localize measures again after setting real
			// titles.
			_SetImageColumnsWidth();
		}

		/// <summary>
		/// Adds the columns in WiFiGridColumns order, so each one lands at the index its enum value
		/// names. All are read-only text.
		/// </summary>
		private void _AddWifiColumns()
		{
			_InitColumn(WiFiGridColumns.Ssid.ToString(), typeof(string), true);
			_InitColumn(WiFiGridColumns.MacAddress.ToString(), typeof(string), true);
			_InitColumn(WiFiGridColumns.Authentication.ToString(), typeof(string), true);
			_InitColumn(WiFiGridColumns.Encryption.ToString(), typeof(string), true);
			_InitColumn(WiFiGridColumns.ComputerName.ToString(), typeof(string), true);
			_InitColumn(WiFiGridColumns.LastUser.ToString(), typeof(string), true);
			_InitColumn(WiFiGridColumns.ConnectedActive.ToString(), typeof(string), true);
			_InitColumn(WiFiGridColumns.AlreadyInGroup.ToString(), typeof(string), true);
			
		}
		
		/// <summary>
		/// Adds the columns in SimpleGridColumns order. ConnectedActive is typed int because its
		/// viewer picks an image from _connectionImageList.
		/// </summary>
		private void _AddSimpleColumns()
		{
			_InitColumn(SimpleGridColumns.DeviceInfo.ToString(), typeof(string), true);
			_InitColumn(SimpleGridColumns.Vendor.ToString(), typeof(string), true);
			_InitColumn(SimpleGridColumns.ProductModel.ToString(), typeof(string), true);
			_InitColumn(SimpleGridColumns.UniqueID.ToString(), typeof(string), true);
			_InitColumn(SimpleGridColumns.ComputerName.ToString(), typeof(string), true);
			_InitColumn(SimpleGridColumns.LastUser.ToString(), typeof(string), true);
			_InitColumn(SimpleGridColumns.ConnectedActive.ToString(), typeof(int), true);
			_InitColumn(SimpleGridColumns.AlreadyInGroup.ToString(), typeof(string), true);
		}
		
		/// <summary>
		/// The check-box column is the only one created editable. Port is an int column holding an
		/// index into _portsImageList.
		/// </summary>
		private void _AddCommonColumns()
		{
			_InitColumn(CommonGridColumns.ChechBox.ToString(), typeof(int), false);
			_InitColumn(CommonGridColumns.Port.ToString(), typeof(int), true);
			_InitColumn(CommonGridColumns.Description.ToString(), typeof(string), true);

			GridableImageList gridableCheckBox = new GridableImageList(false);
			gridableCheckBox.Images = _portsImageList;
			_grid.Columns[(int)CommonGridColumns.Port].CellViewer = gridableCheckBox;
			// Column width is the check image width plus 4 pixels: 16 + 4 = 20.
			_grid.Columns[CommonGridColumns.ChechBox.ToString()].Width = _checkImageList.ImageSize.Width + 4;
			_grid.Columns[CommonGridColumns.ChechBox.ToString()].CanBeSorted = false;
			_grid.Columns[CommonGridColumns.ChechBox.ToString()].CanBeGrouped = false;

			// Empty header text, so only the image painted by _CheckCell_Paint shows in that cell.
			columnManagerRow1.Cells[(int)CommonGridColumns.ChechBox].Value = "";
			// Column reordering through the header is turned off for the whole grid.
			columnManagerRow1.AllowColumnReorder = false;

			_checkState = CheckState.Blank;
			
			// These handlers turn the first header cell into a select-all control: it paints the
			// state, toggles all rows on click and switches to mouse-over images.
			columnManagerRow1.Cells[(int)CommonGridColumns.ChechBox].Paint += new GridPaintEventHandler(_CheckCell_Paint);
			columnManagerRow1.Cells[(int)CommonGridColumns.ChechBox].Click += new EventHandler(this._CheckCell_Click);
			columnManagerRow1.Cells[(int)CommonGridColumns.ChechBox].MouseEnter +=	new EventHandler(_CheckCell_MouseEnter);
			columnManagerRow1.Cells[(int)CommonGridColumns.ChechBox].MouseLeave +=	new EventHandler(_CheckCell_MouseLeave);
		}

		/// <summary>
		/// The column's name is the enum member's name, so both Columns["ChechBox"] and Columns[0]
		/// reach the same column.
		/// </summary>
		private void _InitColumn(string name, Type type, bool readOnly)
		{
			Column column = new Column(name, type);
			column.ReadOnly = readOnly;
			_grid.Columns.Add(column);
		}
		
		/// <summary>
		/// Raised after _preferedSize is updated, so a handler that reads PreferredSize sees the
		/// new height.
		/// </summary>
		private void _FireOnCollapsedStateChenged()
		{
			if (OnCollapsedStateChenged != null)
			{
				OnCollapsedStateChenged(this, new EventArgs());
			}
		}

		private delegate void GuiEmptyDelegate();

		/// <summary>
		/// Has the WaitCallback signature for ThreadPool. Off the UI thread, Invoke blocks this
		/// pool thread until the parameterless overload has run on the UI thread.
		/// </summary>
		private void _FireOnCheckboxCheckedChanged(object o)
		{
			if (InvokeRequired)
			{
				Invoke(new GuiEmptyDelegate(this._FireOnCheckboxCheckedChanged));
				return;
			}
			
			_FireOnCheckboxCheckedChanged();
		}
		
		private void _FireOnCheckboxCheckedChanged()
		{
			if (OnCheckboxCheckedChanged != null)
			{
				OnCheckboxCheckedChanged(this, new EventArgs());
			}
		}
		
		/// <summary>
		/// Fills columns 3 to 10 of the simple layout. Each text cell's Tag repeats its value for
		/// the hover tooltip. Handlers are added on every call, so this runs once per new row.
		/// </summary>
		private void _AddSimpleDevice(DataRow dataRow, Member device)
		{
			dataRow.Cells[(int)SimpleGridColumns.DeviceInfo].Value = device.GetAttribute("deviceInfo");
			dataRow.Cells[(int)SimpleGridColumns.DeviceInfo].Tag = device.GetAttribute("deviceInfo");
			dataRow.Cells[(int)SimpleGridColumns.DeviceInfo].MouseEnter +=	new System.EventHandler(_TooltipCell_MouseEnter);
			dataRow.Cells[(int)SimpleGridColumns.DeviceInfo].MouseLeave +=	new System.EventHandler(_TooltipCell_MouseLeave);

			dataRow.Cells[(int)SimpleGridColumns.Vendor].Value = device.GetAttribute("vendor");
			dataRow.Cells[(int)SimpleGridColumns.Vendor].Tag = device.GetAttribute("vendor");
			dataRow.Cells[(int)SimpleGridColumns.Vendor].MouseEnter +=	new System.EventHandler(_TooltipCell_MouseEnter);
			dataRow.Cells[(int)SimpleGridColumns.Vendor].MouseLeave +=	new System.EventHandler(_TooltipCell_MouseLeave);

			dataRow.Cells[(int)SimpleGridColumns.ProductModel].Value = device.GetAttribute("model");
			dataRow.Cells[(int)SimpleGridColumns.ProductModel].Tag = device.GetAttribute("model");
			dataRow.Cells[(int)SimpleGridColumns.ProductModel].MouseEnter +=	new System.EventHandler(_TooltipCell_MouseEnter);
			dataRow.Cells[(int)SimpleGridColumns.ProductModel].MouseLeave +=	new System.EventHandler(_TooltipCell_MouseLeave);
			
			dataRow.Cells[(int)SimpleGridColumns.UniqueID].Value = device.GetAttribute("serialNumber");
			dataRow.Cells[(int)SimpleGridColumns.UniqueID].Tag = device.GetAttribute("serialNumber");
			dataRow.Cells[(int)SimpleGridColumns.UniqueID].MouseEnter +=	new System.EventHandler(_TooltipCell_MouseEnter);
			dataRow.Cells[(int)SimpleGridColumns.UniqueID].MouseLeave +=	new System.EventHandler(_TooltipCell_MouseLeave);

			// Only GroupTypes.Simple greys the UniqueID text. Other non-WiFi group types keep the
			// normal colour.
			if (_selectedGroupType == Caltavex.Common.Policy.CustomGroup.GroupTypes.Simple)
			{
				dataRow.Cells[(int)SimpleGridColumns.UniqueID].ForeColor =	SystemColors.GrayText;
			}
		
			dataRow.Cells[(int) SimpleGridColumns.ComputerName].Value = device.GetAttribute("ComputerName");
			dataRow.Cells[(int) SimpleGridColumns.ComputerName].Tag = device.GetAttribute("ComputerName");
			dataRow.Cells[(int) SimpleGridColumns.ComputerName].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int) SimpleGridColumns.ComputerName].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
			
			dataRow.Cells[(int) SimpleGridColumns.LastUser].Value = device.GetAttribute("LastUserName");
			dataRow.Cells[(int) SimpleGridColumns.LastUser].Tag = device.GetAttribute("LastUserName");
			dataRow.Cells[(int) SimpleGridColumns.LastUser].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int) SimpleGridColumns.LastUser].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);

		    // Convert.ToBoolean on text accepts "True" or "False" in any case and throws
		    // FormatException for other text. A null value gives false.
		    bool isConnected = System.Convert.ToBoolean(device.GetAttribute("Connected")); 
			dataRow.Cells[(int) SimpleGridColumns.ConnectedActive].Value = isConnected ? 1 : 0;
			// The tooltip comes from _connectedTooltips, which Localize fills.
			dataRow.Cells[(int) SimpleGridColumns.ConnectedActive].Tag = _GetConnectedTag(isConnected);
			dataRow.Cells[(int) SimpleGridColumns.ConnectedActive].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int) SimpleGridColumns.ConnectedActive].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
			
			dataRow.Cells[(int) SimpleGridColumns.AlreadyInGroup].Value = device.GetAttribute("AlreadyInGroups");
			dataRow.Cells[(int) SimpleGridColumns.AlreadyInGroup].Tag = device.GetAttribute("AlreadyInGroups");
			dataRow.Cells[(int) SimpleGridColumns.AlreadyInGroup].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int) SimpleGridColumns.AlreadyInGroup].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
		}

		/// <summary>
		/// Returns entry [0] for a connected device and [1] otherwise.
		/// </summary>
		private string _GetConnectedTag(bool connected)
		{
			if (connected)
			{
				return _connectedTooltips[0];
			}
			else
			{
				return _connectedTooltips[1];
			}
		}

		/// <summary>
		/// Fills columns 3 to 10 of the WiFi layout. No connection state is shown there;
		/// ConnectedActive gets the localized not-available text as both value and tooltip.
		/// </summary>
		private void _AddWifiDevice(DataRow dataRow, Member device)
		{
			dataRow.Cells[(int)WiFiGridColumns.Ssid].Value = device.GetAttribute("ssid");
			dataRow.Cells[(int)WiFiGridColumns.Ssid].Tag = device.GetAttribute("ssid");
			dataRow.Cells[(int)WiFiGridColumns.Ssid].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int)WiFiGridColumns.Ssid].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
			
			dataRow.Cells[(int)WiFiGridColumns.MacAddress].Value = device.GetAttribute("mac");
			dataRow.Cells[(int)WiFiGridColumns.MacAddress].Tag = device.GetAttribute("mac");
			dataRow.Cells[(int)WiFiGridColumns.MacAddress].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int)WiFiGridColumns.MacAddress].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
			
			dataRow.Cells[(int)WiFiGridColumns.Authentication].Value = device.GetAttribute("auth");
			dataRow.Cells[(int)WiFiGridColumns.Authentication].Tag = device.GetAttribute("auth");
			dataRow.Cells[(int)WiFiGridColumns.Authentication].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int)WiFiGridColumns.Authentication].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
			
			dataRow.Cells[(int)WiFiGridColumns.Encryption].Value = device.GetAttribute("encrypt");
			dataRow.Cells[(int)WiFiGridColumns.Encryption].Tag = device.GetAttribute("encrypt");
			dataRow.Cells[(int)WiFiGridColumns.Encryption].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int)WiFiGridColumns.Encryption].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
		
			dataRow.Cells[(int)WiFiGridColumns.ComputerName].Value = device.GetAttribute("ComputerName");
			dataRow.Cells[(int)WiFiGridColumns.ComputerName].Tag = device.GetAttribute("ComputerName");
			dataRow.Cells[(int)WiFiGridColumns.ComputerName].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int)WiFiGridColumns.ComputerName].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
			
			dataRow.Cells[(int)WiFiGridColumns.LastUser].Value = device.GetAttribute("LastUserName");
			dataRow.Cells[(int)WiFiGridColumns.LastUser].Tag = device.GetAttribute("LastUserName");
			dataRow.Cells[(int)WiFiGridColumns.LastUser].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int)WiFiGridColumns.LastUser].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
			
			dataRow.Cells[(int)WiFiGridColumns.ConnectedActive].Value = _notAvailableStr;
			dataRow.Cells[(int)WiFiGridColumns.ConnectedActive].Tag = _notAvailableStr;
			dataRow.Cells[(int)WiFiGridColumns.ConnectedActive].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int)WiFiGridColumns.ConnectedActive].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
			
			dataRow.Cells[(int)WiFiGridColumns.AlreadyInGroup].Value = device.GetAttribute("AlreadyInGroups");
			dataRow.Cells[(int)WiFiGridColumns.AlreadyInGroup].Tag = device.GetAttribute("AlreadyInGroups");
			dataRow.Cells[(int)WiFiGridColumns.AlreadyInGroup].MouseEnter +=	new EventHandler(this._TooltipCell_MouseEnter);
			dataRow.Cells[(int)WiFiGridColumns.AlreadyInGroup].MouseLeave +=	new EventHandler(this._TooltipCell_MouseLeave);
		}

		/// <summary>
		/// Width is the measured Port title plus 10 pixels of padding; for example, a 40-pixel
		/// title gives 50. The same width goes to the ConnectedActive column, which is index 9 in
		/// both layouts.
		/// </summary>
		private void _SetImageColumnsWidth()
		{
			string title = _grid.Columns[(int) CommonGridColumns.Port].Title;
			int width = (int) ControlUtils.MeasureDisplayStringWidth(System.Drawing.Graphics.FromHwnd(this.Handle), title, _grid.Font).Width + 10;
			
			_grid.Columns[(int) CommonGridColumns.Port].Width = width;
			
			int imageColumnsIndex = (int) SimpleGridColumns.ConnectedActive;
			if (_selectedGroupType == Caltavex.Common.Policy.CustomGroup.GroupTypes.WiFi)
			{
				imageColumnsIndex = (int) WiFiGridColumns.ConnectedActive;
			}
			
			_grid.Columns[imageColumnsIndex].Width = width;
		}

		/// <summary>
		/// A Checked header clears every row (0). A Blank or Mixed header checks every row (1).
		/// </summary>
		private void _UpdateCheckBoxesValue()
		{
			int newValue = 0;
			
			switch (_checkState)
			{
				case CheckState.Blank:
				case CheckState.BlankMO:
				case CheckState.Mixed:
				case CheckState.MixedMO:
					newValue = 1;
					break;
				
				case CheckState.Checked:
				case CheckState.CheckedMO:
					newValue = 0;
					break;
			}
			DataRowList drl = _grid.DataRows;
			Xceed.Grid.Cell cell = null;
			GridableCheckBox gridableCheckBox = null;
			int counter = 0;
			foreach (DataRow dr in drl)
			{
				counter++;
				cell = dr.Cells[(int) CommonGridColumns.ChechBox];

				// A null value marks a row added while check boxes were hidden, and such a row has
				// no GridableCheckBox to update.
				if (cell.Value == null)
				{
					continue;
				}
				
				gridableCheckBox = (GridableCheckBox) cell.CellEditor;
				// Disabled boxes belong to rows already in a group, and they stay checked.
				if (gridableCheckBox.IsEnabled)
				{
					gridableCheckBox.Checked = (newValue == 1);
					// this line is a must - as long as the check-box is not the editor of the cell
					// then the following values must be inserted manually into the cell itself
					// as long as the --gridableCheckBox-- has been checked/unchecked
					cell.Value = newValue;
				}
                // repaint screen if required
                if( counter%100 == 0)
                {
                    // Pumps messages every 100 rows; for example, 250 rows pump twice.
                    Application.DoEvents();
                }
            }
		}
		
		/// <summary>
		/// Both active and inactive selection colours are set, so the row looks the same whether or
		/// not the grid has focus.
		/// </summary>
		private void _SetSelectedColor(Color color)
		{
			_grid.SelectionBackColor = color;
			_grid.InactiveSelectionBackColor = color;
		}

		/// <summary>
		/// Builds a 10x10 check box centred in its cell. The same instance is both viewer source
		/// and editor for one row.
		/// </summary>
		private GridableCheckBox _GetCheckBox()
		{
			GridableCheckBox chk = new GridableCheckBox();
			chk.Size = new System.Drawing.Size(10, 10);
			chk.CheckAlign = ContentAlignment.MiddleCenter;
			return chk;
		}
	
		/// <summary>
		/// Enum.Parse ignores case, so "USB" gives Ports.usb and then image index 0. A name not in
		/// Ports makes Enum.Parse throw ArgumentException, and a Ports value without a case below
		/// throws the Exception in the default branch.
		/// </summary>
		private PortImageIndexes PortToImageIndex(string portName)
		{
			Ports port = (Ports) Enum.Parse(typeof(Ports), portName, true); 
			switch (port)
			{
				case Ports.usb:
					return PortImageIndexes.USB;
				case Ports.firewire:
					return PortImageIndexes.FireWire;
				case Ports.pcmcia:
					return PortImageIndexes.PCMCIA;
				case Ports.serial:
					return PortImageIndexes.Serial;
				case Ports.parallel:
					return PortImageIndexes.Parallel;
				case Ports.irda:
					return PortImageIndexes.IrDA;
				case Ports.bluetooth:
					return PortImageIndexes.Bluetooth;
				case Ports.wifi:
					return PortImageIndexes.WiFi;
				default:
					throw (new Exception("Invalid value for attribute PORT"));
			}
		}
		
		/// <summary>
		/// Background for rows that are neither already in a group nor shown as connected.
		/// </summary>
		private static Color _DeviceGroupsControlDeviceCellNotSelectedBackColor
		{
			get
			{
				return Color.White;
			}
		}
		
		/// <summary>
		/// Background for rows already in a group, whose check boxes are disabled.
		/// </summary>
		public static Color _DeviceGroupsControlDeviceCellDisabledBackColor
		{
			get
			{
				return Color.FromArgb(214, 208, 196);
			}
		}
		#endregion
		#region Public methods
		
		/// <summary>
		/// Builds a new list of the Member objects stored in row Tags whose check-box cell is 1 and
		/// whose AlreadyInGroup attribute does not start with 'T'. The list is empty while check
		/// boxes are hidden.
		/// </summary>
		public IList NewWizardDevices
		{
			get
			{
				ArrayList list = new ArrayList();
				if (_showCheckBox == true)
				{
				    Member member = null;
					foreach (DataRow dr in _grid.DataRows)
					{
						member = dr.Tag as Member;
						if ((member.GetAttribute("AlreadyInGroup")[0] != 'T') &&
							((int)dr.Cells[0].Value == 1)) //checkedItem
						{
							list.Add(member);
						}
					}
				}
				return list;
			}
		}

		public bool Collapsed
		{	
			get 
			{ 
				return _collapsed;
			}

			set
			{ 
				// Only a real change reaches the button, so setting the current value does
				// nothing.
				if (value != _collapsed)
				{
					_collapseBtn.PerformClick();
				}
			}
		}
				
		public string GroupName
		{	
			get 
			{ 
				return _title.Text;
			}
			
			set
			{ 
				_title.Text = value;
			}
		}

		/// <summary>
		/// Only rows added after this change follow the new setting, because AddDevice reads
		/// _showCheckBox when it creates a row's check box. Column 0 becomes read-only while
		/// hidden.
		/// </summary>
		public bool ShowCheckBox
		{	
			get 
			{
				return _showCheckBox;
			}

			set
			{
				_showCheckBox = value;
				_grid.Columns[0].ReadOnly = !_showCheckBox;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Stores the expanded height. It updates _preferedSize at once only while the grid is
		/// visible; while collapsed, the new value is used by the next expand in
		/// _collapseBtn_Click.
		/// </summary>
		public int ExpandHeigth
		{
			set
			{
				_expandHeight = value;
				if (_grid.Visible == true)
				{
					_preferedSize = new Size(PreferedWidth, _expandHeight);
				}
			}
		}

		public int PreferedWidth
		{
			get
			{
				// The getter overwrites the stored width with the parent's width whenever a parent
				// exists, so the setter's value only counts without a parent.
				_preferedWidth = (Parent != null)? Parent.Width : _preferedWidth;
				return _preferedWidth;
			}

			set
			{
				_preferedWidth =  value;
			}
		}

		/// <summary>
		/// Sets the titles of the active layout's columns. Connection tooltips load only on the
		/// first call, while the not-available text and the image column widths refresh on every
		/// call. Rows already added keep the tooltip texts they were given.
		/// </summary>
		public void Localize(System.Resources.ResourceManager resourceMgr)
		{
			_grid.Columns[(int)CommonGridColumns.Port].Title = LocalizationUtils.GetString(resourceMgr, Strings.CustomGroupMember_grid_Columns_Port);
			_grid.Columns[(int)CommonGridColumns.Description].Title = LocalizationUtils.GetString(resourceMgr, Strings.CustomGroupMember_grid_Columns_Description);
			if (_selectedGroupType != Caltavex.Common.Policy.CustomGroup.GroupTypes.WiFi)
			{
				_grid.Columns[(int) SimpleGridColumns.DeviceInfo].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_DeviceInfo);
				_grid.Columns[(int) SimpleGridColumns.Vendor].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_Vendor);
				_grid.Columns[(int) SimpleGridColumns.ProductModel].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_ProductModel);
				_grid.Columns[(int) SimpleGridColumns.UniqueID].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_UniqueID);
				_grid.Columns[(int) SimpleGridColumns.ComputerName].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_ComputerName);
				_grid.Columns[(int) SimpleGridColumns.LastUser].Title = LocalizationUtils.GetString(resourceMgr, Strings.CustomGroupMember_grid_Columns_LastUser);
				_grid.Columns[(int) SimpleGridColumns.ConnectedActive].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_ConnectedActive);
				_grid.Columns[(int) SimpleGridColumns.AlreadyInGroup].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_AlreadyInGroup);
			}
			else
			{
				_grid.Columns[(int) WiFiGridColumns.Ssid].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_Ssid);
				_grid.Columns[(int) WiFiGridColumns.MacAddress].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_MacAddress);
				_grid.Columns[(int) WiFiGridColumns.Authentication].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_Authentication);
				_grid.Columns[(int) WiFiGridColumns.Encryption].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_Encryption);
				_grid.Columns[(int) WiFiGridColumns.ComputerName].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_ComputerName);
				_grid.Columns[(int) WiFiGridColumns.LastUser].Title = LocalizationUtils.GetString(resourceMgr, Strings.CustomGroupMember_grid_Columns_LastUser);
				_grid.Columns[(int) WiFiGridColumns.ConnectedActive].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_ConnectedActive);
				_grid.Columns[(int) WiFiGridColumns.AlreadyInGroup].Title = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_AlreadyInGroup);
			}
					
			if (_connectedTooltips == null) 
			{
				_connectedTooltips = new string[2];
						
				_connectedTooltips[0] = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_Tooltips_Connected);
				_connectedTooltips[1] = LocalizationUtils.GetString(resourceMgr,Strings.CustomGroupMember_grid_Columns_Tooltips_Disconnected);
			}
			_notAvailableStr = LocalizationUtils.GetString(resourceMgr,"NotAvailable");
			// Titles have changed, so the Port and ConnectedActive widths are measured again from
			// the localized Port title.
			_SetImageColumnsWidth();
		}

		/// <summary>
		/// Returns how big the custom group is at the moment.
		/// </summary>		
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public Size MinimumSize
		{
			// Reports the current size as the minimum, so the layout does not shrink the control
			// below it.
			get
			{
				return Size;
			}
		}
		
		/// <summary>
		/// Returns the size the custom group would like to have, and lays out its contents accordingly.
		/// </summary>
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public Size PreferredSize
		{
			get
			{
				// Before any collapse or expand this returns the current size. After one, the
				// getter resizes the control to the parent's width and the stored height and lays
				// out both layouts before returning.
				if (_preferedSize != Size.Empty)
				{
					Size retVal = new Size( (Parent != null)? Parent.Width : _preferedWidth, _preferedSize.Height);
					Size = retVal;
					_mainBorderLayout.LayoutContainer();
					_topGridBagLayout.LayoutContainer();
					return retVal;
				}
				return Size;
			}
		}

		/// <summary>
		/// Add new device into the device grid.
		/// </summary>	
		public void AddDevice(Member device)
		{
			// Without check boxes, the group collapses when a device is added while it is
			// expanded.
			if (!ShowCheckBox && !Collapsed)
			{
				Collapsed = true;
			}
				
			// An AlreadyInGroup attribute whose first character is 'T' marks a device already in a
			// group.
			bool isInGroup = (device.GetAttribute("AlreadyInGroup")[0] == 'T');					
			// The new row stays open for editing until EndEdit below commits it to the grid.
			DataRow dataRow = _grid.DataRows.AddNew();
			dataRow.Tag = device;
				
			Color rowColor;
			// Colour priority: already in a group first, then connected (non-WiFi only) in bold
			// with a fixed highlight, then white.
			if (isInGroup == true)
			{
				rowColor = _DeviceGroupsControlDeviceCellDisabledBackColor;
			}
			else 
			{
				if ((_selectedGroupType != Caltavex.Common.Policy.CustomGroup.GroupTypes.WiFi) && 
					(device.GetAttribute("Connected")[0] == 'T'))
				{
					dataRow.Font = new Font("Verdana", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
					rowColor = Color.FromArgb(249, 255, 227);
				}
				else
				{
					rowColor = _DeviceGroupsControlDeviceCellNotSelectedBackColor;
				}
			}
			
			GridableCheckBox gridableCheckBox = null;
			// In-group rows get a disabled box with no CheckedChanged subscription, so they never
			// raise OnCheckboxCheckedChanged. The Tag keeps the row colour for
			// _ChechBoxCell_ValueChanged to restore on uncheck.
			if (_showCheckBox)
			{
				gridableCheckBox = _GetCheckBox();
				if (!isInGroup)
				{
					gridableCheckBox.CheckedChanged += new EventHandler(this._CheckBox_CheckedChanged);
				}
				else
				{
					gridableCheckBox.Enabled = false;
				}
				gridableCheckBox.Tag = rowColor;
				
				// The viewer shows the check box's Checked property, and the same control serves
				// as the cell's editor.
				dataRow.Cells[(int)CommonGridColumns.ChechBox].CellViewer = 
					new ControlViewer(gridableCheckBox, "Checked");
				dataRow.Cells[(int)CommonGridColumns.ChechBox].CellEditor = gridableCheckBox;
			
				// Starts unchecked. The ValueChanged handler is attached afterwards, so this first
				// value is not counted.
				dataRow.Cells[(int)CommonGridColumns.ChechBox].Value = 0;
				dataRow.Cells[(int)CommonGridColumns.ChechBox].VerticalAlignment = VerticalAlignment.Center;
				dataRow.Cells[(int)CommonGridColumns.ChechBox].ValueChanged += new EventHandler(this._ChechBoxCell_ValueChanged);
				dataRow.Cells[(int)CommonGridColumns.ChechBox].MouseEnter +=	new EventHandler(this.CustomGroupMember_MouseEnter);
			}
			else
			{
				// A null value marks a row without a check box, which _UpdateCheckBoxesValue
				// skips.
				dataRow.Cells[(int)CommonGridColumns.ChechBox].Value = null;
				dataRow.Cells[(int)CommonGridColumns.ChechBox].BackColor = _grid.BackColor;
			}
			
			if (_selectedGroupType != Caltavex.Common.Policy.CustomGroup.GroupTypes.WiFi)
			{
				// Non-WiFi rows map their port attribute to an icon index and keep the raw port
				// name as the tooltip. WiFi rows always get the WiFi icon (index 5) and no tooltip
				// Tag.
				dataRow.Cells[(int)CommonGridColumns.Port].Value = (int)PortToImageIndex(device.GetAttribute("port"));
				dataRow.Cells[(int)CommonGridColumns.Port].Tag = device.GetAttribute("port");
			}
			else
			{
				dataRow.Cells[(int)CommonGridColumns.Port].Value = (int)PortToImageIndex(Ports.wifi.ToString());
			}
			dataRow.Cells[(int)CommonGridColumns.Port].MouseEnter +=	new System.EventHandler(_TooltipCell_MouseEnter);
			dataRow.Cells[(int)CommonGridColumns.Port].MouseLeave +=	new System.EventHandler(_TooltipCell_MouseLeave);
			
			dataRow.Cells[(int)CommonGridColumns.Description].Value = device.GetAttribute("description");
			dataRow.Cells[(int)CommonGridColumns.Description].Tag = device.GetAttribute("description");
			dataRow.Cells[(int)CommonGridColumns.Description].MouseEnter +=	new System.EventHandler(_TooltipCell_MouseEnter);
			dataRow.Cells[(int)CommonGridColumns.Description].MouseLeave +=	new System.EventHandler(_TooltipCell_MouseLeave);

			if (_selectedGroupType != Caltavex.Common.Policy.CustomGroup.GroupTypes.WiFi)
			{
				_AddSimpleDevice(dataRow, device);
			}
			else
			{
				_AddWifiDevice(dataRow, device);
			}
				
			// Set after the cells are filled and before EndEdit commits the row.
			dataRow.BackColor = rowColor;
			dataRow.EndEdit();
			_grid.Update();
				
			if (_showCheckBox == true)
			{
				if (isInGroup)
				{
					// An in-group row counts as checked and puts the header in Mixed. Its value is
					// set to 1 after the editor is activated and disabled, and the ValueChanged
					// handler then takes the disabled path, so the row is not counted twice.
					_checkedCounter++;
					_checkState = CheckState.Mixed;
					dataRow.Cells[(int)CommonGridColumns.ChechBox].CellEditor.ActivateControl(dataRow.Cells[(int)CommonGridColumns.ChechBox]);
					gridableCheckBox.IsEnabled = false;
					gridableCheckBox.Checked = isInGroup;
					
					dataRow.Cells[(int)CommonGridColumns.ChechBox].Value = 1;
				}
			}
		}
		#endregion
	}
}
