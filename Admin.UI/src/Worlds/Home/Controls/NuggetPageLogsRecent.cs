/*
 * A home-page nugget that lists recently viewed queries in an Xceed grid. The constructor runs the
 * designer setup, then creates the invoker and the icon viewer, and then calls _InitGridStyle to
 * restyle the grid. That call must come after the viewer exists, because it assigns the viewer to
 * the first column. RefreshData calls _ReloadGrid, which fetches the list from the invoker, fills
 * the grid through NuggetUtils, and hooks hover and click handlers onto each row's second cell. A
 * click opens the stored query and then calls _Navigate(-1).
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Xceed.Grid;
using Xceed.Grid.Viewers;
using Syncfusion.Windows.Forms.Tools;
using System.Reflection;
using Caltavex.UI.Common.Features;
using System.Collections;
using Caltavex.Common.Queries;
using Caltavex.UI.Common.Utils;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
	/// <summary>
	/// Summary description for NuggetPageLogsRecent.
	/// </summary>
	public class NuggetPageLogsRecent : BaseNuggetPage, IProvideLayoutInformation
	{
		#region Types, Constants and Variables
		private abstract class Strings
		{ // Localized Strings
			public static string NuggetPagePoliciesIndex_NewPolicy		= "NuggetPagePoliciesIndex_NewPolicy";
			public static string NuggetPagePoliciesIndex_OpenPolicy		= "NuggetPagePoliciesIndex_OpenPolicy";
			public static string NuggetPagePoliciesIndex_ViewPolicy		= "NuggetPagePoliciesIndex_ViewPolicy";
			public static string NuggetPagePoliciesIndex_RecentPolicies	= "NuggetPagePoliciesIndex_RecentPolicies";
		}

		#region LogsIconViewer
		/// <summary>
		/// Cell viewer that draws the same icon in every cell of its column, whatever the cell
		/// value.
		/// </summary>
		internal class LogsIconViewer : ImageViewer
		{
			#region Types, Constants and Variables
			private const string HOME_FOLDER		= @"Caltavex.Protector.Admin.UI.Worlds.Home.";
			private const string IMAGES_FOLDER		= HOME_FOLDER + @"Images.";
			private const string IMAGE_DEFAULT		= IMAGES_FOLDER + @"server_logs.gif";

			private const int		DEFAULT_HEIGHT			= 16;
			private const int		DEFAULT_WIDTH			= 16;

			/// <summary>
			/// Shared by every viewer instance, so the gif is decoded once per process.
			/// </summary>
			static private Image	_Image;

			/// <summary>
			/// Fixed at 16 by 16 and exposed read-only, so _InitGridStyle can size the icon column
			/// from it.
			/// </summary>
			private int _imageHeight						= DEFAULT_HEIGHT;
			private int _imageWidth							= DEFAULT_WIDTH;
			#endregion

			#region Public Implementation
			/// <summary>
			/// Initializes a new instance of the ImageForRowViewer class.
			/// </summary>
			public LogsIconViewer() : base()
			{
				this.ImageAlignment = (ViewerImageAlignment)32000; // cannot be set on ImageViewer, so we cast it
			}

			#endregion

			#region Static Constructor
			static LogsIconViewer()
			{
				// The static constructor runs once before the type's first use. If the resource
				// name does not resolve, loading fails and the error surfaces as a
				// TypeInitializationException when the first LogsIconViewer is created.
				_Image			= Image.FromStream(typeof(LogsIconViewer).Assembly.GetManifestResourceStream(IMAGE_DEFAULT));
			}
			#endregion

			#region Protected Overide
			/// <summary>
			/// Ignores value, formatInfo and gridElement, and returns the shared image.
			/// </summary>
			protected override Image GetImageCore(object value, CellImageFormatInfo formatInfo, GridElement gridElement)
			{
				return _Image;
			}
			#endregion

			#region Public Properties
			public int ImageHeight
			{
				get { return _imageHeight; }
			}
			public int ImageWidth
			{
				get { return _imageWidth; }
			}
			#endregion
		}
		#endregion

		private const string HOME_FOLDER		= @"Caltavex.Protector.Admin.UI.Worlds.Home.";
		private const string IMAGES_FOLDER		= HOME_FOLDER + @"Images.";

		private const string IMAGE_NEWPOLICY	= IMAGES_FOLDER + @"Launch_new.gif"; 
		private const string IMAGE_OPENPOLICY	= IMAGES_FOLDER + @"Launch_policies.gif";
		private const string IMAGE_VIEWPOLICY	= IMAGES_FOLDER + @"Update-policy-icon.gif";
		private const string IMAGE_RECENT		= IMAGES_FOLDER + @"policy_recent.gif";

		private EventWorldFeaturesInvoker _invoker				= null;
		private LogsIconViewer _piv;

		#endregion

		#region Imported GridUtils
		/// <summary>
		/// Rebuilds the grid from the invoker's SortedList. Only Cells[1] of each row gets
		/// handlers, and by the template order that is the column2 text cell, so the icon and
		/// column3 cells do not react to the mouse.
		/// </summary>
		private void		_ReloadGrid()
		{
			SortedList sl = _invoker.GetRecentlyViewedQueries();
			NuggetUtils.RecentViewedToXceedGrid(_gridMain, sl);
			foreach (DataRow dr in _gridMain.DataRows)
			{
				((VisualGridElement)(((CellRow)dr).Cells[1])).MouseEnter	+= new EventHandler(this._CellMouseEnter);
				((VisualGridElement)(((CellRow)dr).Cells[1])).MouseLeave	+= new EventHandler(this._CellMouseLeave);
				((VisualGridElement)(((CellRow)dr).Cells[1])).Click			+= new EventHandler(this._CellClick);
			}

		}

		/// <summary>
		/// Runs after InitializeComponent and overrides part of it: it drops the column-manager
		/// header row and turns selection off, replacing the designer's One. The icon column's
		/// width is ImageWidth + 5, which is 16 + 5 = 21.
		/// </summary>
		private void _InitGridStyle()
		{
			this._gridMain.FixedHeaderRows.Clear();
			this._gridMain.Columns[0].CellViewerManager = _piv;
			this._gridMain.Columns[0].Width = _piv.ImageWidth + 5;
			this._gridMain.AllowCellNavigation = false;
			this._gridMain.FixedColumnSplitter.Visible = false;
			this._gridMain.ErrorBackColor = Color.Transparent;
			this._gridMain.ErrorBehaviors = ErrorBehaviors.UseErrorColors;
			this._gridMain.ErrorBlinkStyle = ErrorBlinkStyle.NeverBlink;
			this._gridMain.RowSelectorPane.Visible = false;
			this._gridMain.SelectionMode = SelectionMode.None;
			this._gridMain.ShowFocusRectangle = false;
			this._gridMain.ClipCurrentCellSelection = false;

		}

		/// <summary>
		/// The sender is the DataCell that was clicked. Its parent row's Tag must hold a
		/// RecentlyViewedInformation, otherwise the cast throws.
		/// </summary>
		private void _CellClick(object sender, System.EventArgs e)
		{
			// launch event!
			DataCell dc = (DataCell)sender;

			DataRow dr	= (DataRow)(dc.ParentRow);
			RecentlyViewedInformation rvi = (RecentlyViewedInformation)(dr.Tag);

			// Type is cast to long first, then to DataSource.Types. InternalObject must be a
			// Query.
			_invoker.OpenEventQuery((DataSource.Types)(long)rvi.Type, (Query)rvi.InternalObject);
			// Navigation happens only after the query has been handed to the invoker.
			_Navigate(-1);

		}

		/// <summary>
		/// Hover feedback: a hand cursor and green text on the cell under the mouse.
		/// </summary>
		private void _CellMouseEnter(object sender, System.EventArgs e) 
		{
			DataCell dc = (DataCell) sender;
			this._gridMain.Cursor = Cursors.Hand;
			dc.ForeColor = System.Drawing.Color.Green;
		}
		/// <summary>
		/// Restores the default cursor and black text, undoing _CellMouseEnter.
		/// </summary>
		private void _CellMouseLeave(object sender, System.EventArgs e) 
		{
			DataCell dc = (DataCell) sender;
			this._gridMain.Cursor = Cursors.Default;
			dc.ForeColor = System.Drawing.Color.Black;
		}

		#endregion

		#region Public Implementation
		public NuggetPageLogsRecent()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			_invoker			= new EventWorldFeaturesInvoker();
			_piv				= new LogsIconViewer();
			_InitGridStyle();
		}
		#endregion

		#region Overrides
		public override void RefreshData()
		{
			// Each refresh fetches the list again and rebuilds the rows.
			_ReloadGrid();
		}

		#region Implementation of IProvideLayoutInformation
		/// <summary>
		/// The layout host receives the grid's current size, which is 200 by 190 from the designer
		/// until it is resized.
		/// </summary>
		Size IProvideLayoutInformation.PreferredSize
		{
			get { return this._gridMain.Size; }
		}
		#endregion
		#endregion

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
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
			this._layout.SetPosition(this._gridMain, Syncfusion.Windows.Forms.Tools.BorderPosition.Left);
			this._layout.SetPreferredSize(this._gridMain, new System.Drawing.Size(200, 200));
			this._gridMain.ReadOnly = true;
			this._gridMain.RowSelectorPane.Visible = false;
			this._gridMain.ScrollBars = ((Xceed.Grid.GridScrollBars)((Xceed.Grid.GridScrollBars.Horizontal | Xceed.Grid.GridScrollBars.Vertical)));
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
			this.column1.Initialize("column1", typeof(ulong));
			this.column1.SortDirection = Xceed.Grid.SortDirection.Descending;
			this.column1.VisibleIndex = 0;
			this.column1.Width = 20;
			// 
			// column2
			// 
			this.column2.CanBeGrouped = false;
			this.column2.CanBeSorted = true;
			this.column2.Initialize("column2", typeof(string));
			this.column2.SortDirection = Xceed.Grid.SortDirection.None;
			this.column2.VisibleIndex = 1;
			this.column2.Width = 93;
			// 
			// column3
			// 
			this.column3.Initialize("column3", typeof(string));
			this.column3.SortDirection = Xceed.Grid.SortDirection.None;
			this.column3.VisibleIndex = 2;
			this.column3.Width = 80;
			// 
			// dataRowTemplate1
			// 
			this.dataRowTemplate1.AllowCellNavigation = false;
			this.dataRowTemplate1.CanBeSelected = true;
			this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column1);
			this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column2);
			this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column3);
			// 
			// celldataRowTemplate1column1
			// 
			this.celldataRowTemplate1column1.Initialize("column1");
			// 
			// celldataRowTemplate1column2
			// 
			this.celldataRowTemplate1column2.Initialize("column2");
			// 
			// celldataRowTemplate1column3
			// 
			this.celldataRowTemplate1column3.Initialize("column3");
			// 
			// columnManagerRow1
			// 
			this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column1);
			this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column2);
			this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column3);
			// 
			// cellcolumnManagerRow1column1
			// 
			this.cellcolumnManagerRow1column1.AllowDrop = true;
			this.cellcolumnManagerRow1column1.Initialize("column1");
			// 
			// cellcolumnManagerRow1column2
			// 
			this.cellcolumnManagerRow1column2.AllowDrop = true;
			this.cellcolumnManagerRow1column2.Initialize("column2");
			// 
			// cellcolumnManagerRow1column3
			// 
			this.cellcolumnManagerRow1column3.Initialize("column3");
			// 
			// _layout
			// 
			this._layout.ContainerControl = this;
			this._layout.HGap = 0;
			this._layout.TopMargin = 10;
			this._layout.VGap = 0;
			// 
			// NuggetPageLogsRecent
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this._gridMain);
			this.Name = "NuggetPageLogsRecent";
			this.Size = new System.Drawing.Size(200, 200);
			((System.ComponentModel.ISupportInitialize)(this._gridMain)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._layout)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private Xceed.Grid.GridControl _gridMain;
		private Xceed.Grid.Column column1;
		private Xceed.Grid.Column column2;
		private Xceed.Grid.Column column3;
		private Xceed.Grid.DataRow dataRowTemplate1;
		private Xceed.Grid.DataCell celldataRowTemplate1column1;
		private Xceed.Grid.DataCell celldataRowTemplate1column2;
		private Xceed.Grid.DataCell celldataRowTemplate1column3;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column1;
		private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column2;
		private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column3;
		private Syncfusion.Windows.Forms.Tools.BorderLayout _layout;
	}
	#endregion
}
