/*
 * Shows the recently viewed reports in a three-column grid and runs a report when its name cell is
 * clicked. The constructor builds the designer controls, creates the features invoker and the icon
 * viewer, then restyles the grid. RefreshData rebuilds the rows from the invoker's sorted list and
 * hooks hover, click and tooltip handlers onto each row's second cell. A click reads the row's
 * Tag, calls _Navigate(-1) and hands the stored report to the invoker. The first column draws one
 * shared embedded icon on every row through the nested viewer.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	using System;
	using System.Reflection;
	using System.Drawing;

	using Xceed.Grid.Viewers;

	using Caltavex.UI.Common.Utils;

	public class NuggetPageReportsRecent : BaseNuggetPage, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
	{
		#region Members

		private const string HOME_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.";
		private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";

		private const string IMAGE_NEWPOLICY = IMAGES_FOLDER + @"Launch_new.gif";
		private const string IMAGE_OPENPOLICY = IMAGES_FOLDER + @"Launch_policies.gif";
		private const string IMAGE_VIEWPOLICY = IMAGES_FOLDER + @"Update-policy-icon.gif";

		private const string IMAGE_RECENT = IMAGES_FOLDER + @"policy_recent.gif";

		private Caltavex.UI.Common.Features.ReportsWorldFeaturesInvoker	_invoker		= null;
		private ReportsIconViewer										_piv 			= null;

		private System.ComponentModel.IContainer						components;
		private Xceed.Grid.GridControl									_gridMain;
		private Xceed.Grid.Column										column1;
		private Xceed.Grid.Column										column2;
		private Xceed.Grid.Column										column3;
		private Xceed.Grid.DataRow										dataRowTemplate1;
		private Xceed.Grid.DataCell										celldataRowTemplate1column1;
		private Xceed.Grid.DataCell										celldataRowTemplate1column2;
		private Xceed.Grid.DataCell										celldataRowTemplate1column3;
		private Xceed.Grid.ColumnManagerRow								columnManagerRow1;
		private Xceed.Grid.ColumnManagerCell							cellcolumnManagerRow1column1;
		private Xceed.Grid.ColumnManagerCell							cellcolumnManagerRow1column2;
		private Xceed.Grid.ColumnManagerCell							cellcolumnManagerRow1column3;
		private Syncfusion.Windows.Forms.Tools.BorderLayout				_layout;
		private System.Windows.Forms.ToolTip							_toolTip;

		#endregion
		#region Constructors

		public NuggetPageReportsRecent()
		{
			InitializeComponent();

			_invoker = new Caltavex.UI.Common.Features.ReportsWorldFeaturesInvoker();
			// _piv must exist before _InitGridStyle runs, because that method installs it as the
			// first column's viewer and reads its width.
			_piv = new NuggetPageReportsRecent.ReportsIconViewer();

			// Runs after InitializeComponent, so these settings override the designer's:
			// SelectionMode One becomes None, and the fixed header row added there is removed.
			_InitGridStyle();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Setup

		private void _ReloadGrid()
		{
			System.Collections.SortedList recent = _invoker.GetRecentlyViewedReports();

			NuggetUtils.RecentViewedToXceedGrid(_gridMain, recent);

			// Drops tooltip text registered during earlier reloads before the new rows get their
			// handlers.
			_toolTip.RemoveAll();

			// Only the cell at index 1 is interactive; the icon column and the third column get no
			// handlers.
			foreach (Xceed.Grid.DataRow row in _gridMain.DataRows)
			{
				row.Cells[1].MouseEnter		+= new EventHandler(_CellMouseEnter);
				row.Cells[1].MouseLeave		+= new EventHandler(_CellMouseLeave);
				row.Cells[1].Click			+= new EventHandler(_CellClick);
				// A second MouseEnter handler on the same cell: the first changes cursor and
				// color, this one sets the tooltip text.
				row.Cells[1].MouseEnter		+= new EventHandler(_AddToolTip);
			}
		}

		private void _InitGridStyle()
		{
			// clean fixed rows
			_gridMain.FixedHeaderRows.Clear();

			// set icon column viewer
			_gridMain.Columns[0].CellViewerManager = _piv;
			// Width is the viewer's fixed image width plus 5 pixels of padding, e.g. 16 + 5 = 21.
			_gridMain.Columns[0].Width			   = _piv.ImageWidth + 5;

			// prevent cell navigation
			_gridMain.AllowCellNavigation = false;

			// hide splitter
			_gridMain.FixedColumnSplitter.Visible = false;
		
			// hide errors
			_gridMain.ErrorBackColor	= Color.Transparent;
			_gridMain.ErrorBehaviors	= Xceed.Grid.ErrorBehaviors.ExplicitControlCoverage;
			_gridMain.ErrorBlinkStyle	= System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			
			// don't show row selector 'begin markers'
			_gridMain.RowSelectorPane.Visible = false;

			// prevent multi row selection
			_gridMain.SelectionMode = System.Windows.Forms.SelectionMode.None;
	
			// don't show selection square
			_gridMain.ShowFocusRectangle = false;

			// don't clip current cell selection
			_gridMain.ClipCurrentCellSelection = false;
		}

		private void _AddToolTip(object sender, System.EventArgs e)
		{
			// The tooltip is set on the whole grid, so it shows the text of the last cell entered;
			// the cell's Value must be non-null for ToString to succeed.
			_toolTip.SetToolTip(_gridMain, ((Xceed.Grid.DataCell) sender).Value.ToString());
		}

		#endregion

		#region UI Handlers
		
		private void _CellClick(object sender, System.EventArgs e)
		{
			// get cell and row
			Xceed.Grid.DataCell		cell = (Xceed.Grid.DataCell) sender;
			// The row's Tag must hold a RecentlyViewedInformation whose InternalObject is a
			// ProtectorReport, otherwise these casts throw InvalidCastException.
			Xceed.Grid.DataRow		row = (Xceed.Grid.DataRow) cell.ParentRow;

			// get the recently viewed information from the row tag
			RecentlyViewedInformation rvi = (RecentlyViewedInformation) row.Tag;

			_Navigate(-1);

			_invoker.RunReport((Caltavex.Common.Reporting.ProtectorReport) rvi.InternalObject);
		}
		
		private void _CellMouseEnter(object sender, System.EventArgs e)
		{
			Xceed.Grid.DataCell cell = (Xceed.Grid.DataCell) sender;
			// Leaving the cell restores the default cursor and black text, not whatever color the
			// cell had before.
			_gridMain.Cursor			= System.Windows.Forms.Cursors.Hand;
			cell.ForeColor				= Color.Green;
		}

		private void _CellMouseLeave(object sender, System.EventArgs e)
		{
			Xceed.Grid.DataCell cell = (Xceed.Grid.DataCell) sender;
			_gridMain.Cursor			= System.Windows.Forms.Cursors.Default;
			cell.ForeColor				= Color.Black;
		}
	
		#endregion

		#region Overloaded methods

		/// <summary>
		/// The constructor loads no rows, so the grid stays empty until RefreshData is first
		/// called.
		/// </summary>
		public override void RefreshData()
		{
			_ReloadGrid();
		}
		#endregion

		#region LayoutProvider Implementation
		/// <summary>
		/// Reports the grid's current size rather than the 200 by 200 preferred size registered
		/// with the layout.
		/// </summary>
		Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.PreferredSize
		{
			get
			{
				return _gridMain.Size;
			}
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Column 1 is typed ulong and sorted ascending, which sets the row order; columns 2 and 3
		/// hold strings and are not sorted.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._gridMain = new Xceed.Grid.GridControl();
			this.column1 = new Xceed.Grid.Column();
			this.column2 = new Xceed.Grid.Column();
			this.column3 = new Xceed.Grid.Column();
			this.dataRowTemplate1 = new Xceed.Grid.DataRow();
			this.celldataRowTemplate1column1 = new Xceed.Grid.DataCell();
			this.celldataRowTemplate1column2 = new Xceed.Grid.DataCell();
			this.celldataRowTemplate1column3 = new Xceed.Grid.DataCell();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			this.cellcolumnManagerRow1column1 = new Xceed.Grid.ColumnManagerCell();
			this.cellcolumnManagerRow1column2 = new Xceed.Grid.ColumnManagerCell();
			this.cellcolumnManagerRow1column3 = new Xceed.Grid.ColumnManagerCell();
			this._layout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this._gridMain)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._layout)).BeginInit();
			this.SuspendLayout();
			// 
			// _gridMain
			// 
			this._gridMain.AllowCellNavigation = false;
			this._gridMain.AllowDrop = true;
			this._gridMain.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._gridMain.Columns.Add(this.column1);
			this._gridMain.Columns.Add(this.column2);
			this._gridMain.Columns.Add(this.column3);
			this._gridMain.DataRowTemplate = this.dataRowTemplate1;
			this._gridMain.FixedHeaderRows.Add(this.columnManagerRow1);
			this._gridMain.GridLineColor = System.Drawing.Color.Transparent;
			this._gridMain.InactiveSelectionBackColor = System.Drawing.Color.Transparent;
			this._gridMain.InactiveSelectionForeColor = System.Drawing.SystemColors.WindowText;
			this._gridMain.Location = new System.Drawing.Point(0, 10);
			this._gridMain.Margin = new System.Windows.Forms.Padding(7, 0, 0, 0);
			this._gridMain.Name = "_gridMain";
			this._layout.SetPosition(this._gridMain, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
			this._layout.SetPreferredSize(this._gridMain, new System.Drawing.Size(200, 200));
			this._gridMain.ReadOnly = true;
			this._gridMain.RowSelectorPane.Visible = false;
			this._gridMain.ScrollBars = Xceed.Grid.GridScrollBars.ForcedVertical;
			this._gridMain.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			this._gridMain.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			this._gridMain.SelectionMode = System.Windows.Forms.SelectionMode.One;
			this._gridMain.Size = new System.Drawing.Size(200, 190);
			this._gridMain.SortedColumns.AddRange(new Xceed.Grid.Column[] {
				this.column1});
			this._gridMain.TabIndex = 3;
			this._gridMain.TabStop = false;
			// 
			// column1
			// 
			this.column1.Fixed = false;
			this.column1.SortDirection = Xceed.Grid.SortDirection.Ascending;
			this.column1.VisibleIndex = 0;
			this.column1.Width = 20;
			this.column1.Initialize("column1", typeof(ulong));
			// 
			// column2
			// 
			this.column2.CanBeGrouped = false;
			this.column2.CanBeSorted = true;
			this.column2.SortDirection = Xceed.Grid.SortDirection.None;
			this.column2.VisibleIndex = 1;
			this.column2.Width = 93;
			this.column2.Initialize("column2", typeof(string));
			// 
			// column3
			// 
			this.column3.SortDirection = Xceed.Grid.SortDirection.None;
			this.column3.VisibleIndex = 2;
			this.column3.Width = 80;
			this.column3.Initialize("column3", typeof(string));
			// 
			// dataRowTemplate1
			// 
			this.dataRowTemplate1.AllowCellNavigation = false;
			this.dataRowTemplate1.CanBeSelected = true;
			this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column1);
			this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column2);
			this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column3);
			this.celldataRowTemplate1column1.Initialize("column1");
			this.celldataRowTemplate1column2.Initialize("column2");
			this.celldataRowTemplate1column3.Initialize("column3");
			// 
			// columnManagerRow1
			// 
			this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column1);
			this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column2);
			this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column3);
			this.cellcolumnManagerRow1column1.AllowDrop = true;
			this.cellcolumnManagerRow1column1.Initialize("column1");
			this.cellcolumnManagerRow1column2.AllowDrop = true;
			this.cellcolumnManagerRow1column2.Initialize("column2");
			this.cellcolumnManagerRow1column3.Initialize("column3");
			// 
			// _layout
			// 
			this._layout.ContainerControl = this;
			this._layout.HGap = 0;
			this._layout.TopMargin = 10;
			this._layout.VGap = 0;
			// 
			// NuggetPageReportsRecent
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this._gridMain);
			this.Name = "NuggetPageReportsRecent";
			this.Size = new System.Drawing.Size(200, 200);
			((System.ComponentModel.ISupportInitialize)(this._gridMain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._layout)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		#region Inner Classes

		private abstract class Strings
		{
			public static string NuggetPagePoliciesIndex_NewPolicy						= "NuggetPagePoliciesIndex_NewPolicy";
			public static string NuggetPagePoliciesIndex_OpenPolicy						= "NuggetPagePoliciesIndex_OpenPolicy";
			public static string NuggetPagePoliciesIndex_ViewPolicy						= "NuggetPagePoliciesIndex_ViewPolicy";
			public static string NuggetPagePoliciesIndex_RecentPolicies					= "NuggetPagePoliciesIndex_RecentPolicies";
		}

		#endregion

		/// <summary>
		/// Cell viewer that ignores the cell value and always returns the same centered image.
		/// </summary>
		internal class ReportsIconViewer : ImageViewer
		{
			#region Members

			private const	string			HOME_FOLDER				= "Caltavex.Protector.Admin.UI.Worlds.Home.";
			private const	string			IMAGES_FOLDER			= "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";
			private const	string			IMAGE_DEFAULT			= IMAGES_FOLDER + @"recent_reports.ico";

			private const	int				DEFAULT_HEIGHT			= 16;
			private const	int				DEFAULT_WIDTH			= 16;

			private	int						_imageHeight	= DEFAULT_HEIGHT;
			private	int						_imageWidth		= DEFAULT_WIDTH;

			/// <summary>
			/// Shared by every viewer instance; loaded once when the type is first used.
			/// </summary>
			private static	Image			_Image = null;
			#endregion

			#region Constructors

			static ReportsIconViewer()
			{
				// The icon must be embedded under exactly this resource name; otherwise the stream
				// is null, FromStream throws and the type fails to initialize.
				_Image			= System.Drawing.Image.FromStream(typeof(ReportsIconViewer).Assembly.GetManifestResourceStream(IMAGE_DEFAULT));
			}

			public ReportsIconViewer() : base()
			{
				this.ImageAlignment = ViewerImageAlignment.Center;
			}

			#endregion

			#region Overrides

			protected override System.Drawing.Image GetImageCore(object value, Xceed.Grid.CellImageFormatInfo formatInfo, Xceed.Grid.GridElement gridElement)
			{
				return _Image;
			}

			#endregion

			#region Properties

			public int ImageHeight
			{
				get
				{
					return _imageHeight;
				}
			}

			/// <summary>
			/// Fixed at 16 and never updated, so it does not reflect the loaded image's real size.
			/// </summary>
			public int ImageWidth
			{
				get
				{
					return _imageWidth;
				}
			}

			#endregion
		}
	}
}
