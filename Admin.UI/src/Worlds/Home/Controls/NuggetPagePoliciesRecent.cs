/*
 * Shows the recently viewed policies as rows in a three-column grid, and opens a policy when its
 * name cell is clicked. The constructor builds the designer controls, creates the features invoker
 * and the icon viewer, and then restyles the grid. RefreshData rebuilds the rows from the
 * invoker's recent list through NuggetUtils.RecentViewedToXceedGrid and hooks hover and click
 * handlers onto each row's column-1 cell. The hover handlers share one grid-wide tooltip and
 * cursor, and the click handler reads the row's Tag to open that policy. A nested image viewer
 * maps the category value in column 0 to one of three icons loaded once from embedded resources.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Grid;
using Xceed.Grid.Collections;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;

namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls
{
    /// <summary>
    /// Nugget page that contains recently viewed policies.
    /// </summary>
    public class NuggetPagePoliciesRecent : BaseNuggetPage, IProvideLayoutInformation
    {
        #region folders

        /// <summary>
        /// Manifest resource names are dotted paths, so IMAGES_FOLDER is
        /// "Caltavex.Protector.Admin.UI.Worlds.Home.Images." and each image name adds its file name
        /// to it.
        /// </summary>
        private const string HOME_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.";
        private const string IMAGES_FOLDER = HOME_FOLDER + "Images.";
        
        #endregion

        #region images

        private const string IMAGE_NEWPOLICY = IMAGES_FOLDER + "Launch_new.gif";
        private const string IMAGE_OPENPOLICY = IMAGES_FOLDER + "Launch_policies.gif";
        private const string IMAGE_VIEWPOLICY = IMAGES_FOLDER + "Update-policy-icon.gif";
        private const string IMAGE_RECENT = IMAGES_FOLDER + "policy_recent.gif";
        #endregion

        #region Resources Keys

        /// <summary>
        /// Holds resource keys. The category tooltip key is this prefix plus the enum name, e.g.
        /// "NuggetPagePoliciesPolicyCategory_Protector".
        /// </summary>
        private abstract class Strings
        {
            public const string NuggetPagePolicyCategoryPrefix = "NuggetPagePoliciesPolicyCategory_";
        }
        #endregion

        #region fields

        /// <summary>
        /// Supplies the recent-policies list to _ReloadGrid and opens the clicked policy in
        /// _CellClick. It is created in the constructor, before either of those can run.
        /// </summary>
        private PolicyWorldFeaturesInvoker _invoker;
        /// <summary>
        /// The single viewer instance used for column 0. Its ImageWidth also sets that column's
        /// width in _InitGridStyle.
        /// </summary>
        private PolicyIconViewer _piv;
        #endregion

        #region designer fields

        private System.ComponentModel.IContainer components;
        private GridControl _gridMain;
        private Column column1;
        private Column column2;
        private Column column3;
        private DataRow dataRowTemplate1;
        private DataCell celldataRowTemplate1column1;
        private DataCell celldataRowTemplate1column2;
        private DataCell celldataRowTemplate1column3;
        private ColumnManagerRow columnManagerRow1;
        private ColumnManagerCell cellcolumnManagerRow1column1;
        private ColumnManagerCell cellcolumnManagerRow1column2;
        private ColumnManagerCell cellcolumnManagerRow1column3;
        private BorderLayout _layout;
        private System.Windows.Forms.ToolTip _toolTip;
        #endregion

        #region ctor

        /// <summary>
        /// The order matters: InitializeComponent must create _gridMain before _InitGridStyle
        /// touches it, and _piv must exist before it is assigned to Columns[0].
        /// </summary>
        public NuggetPagePoliciesRecent()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            _invoker = new PolicyWorldFeaturesInvoker();
            _piv = new PolicyIconViewer();
            _InitGridStyle();
        }
        #endregion

        #region private methods

        /// <summary>
        /// Rebuilds the rows from the recent-policies list and wires hover and click handlers. Only
        /// the second column (index 1) reacts to the mouse.
        /// </summary>
        private void _ReloadGrid()
        {
            // The list is fetched again on every refresh, so the grid shows the invoker's list as
            // it is at the time of the call.
            SortedList recentPolicies = _invoker.GetRecentPolicies();
            NuggetUtils.RecentViewedToXceedGrid(
                this._gridMain,
                recentPolicies);
            // The handlers go on the cells of the rows just built, so this has to run after the
            // grid is filled.
            foreach (DataRow dataRow in this._gridMain.DataRows)
            {
                ((CellRow)dataRow).Cells[1].MouseEnter += new EventHandler(_CellMouseEnter);
                ((CellRow)dataRow).Cells[1].MouseLeave += new EventHandler(_CellMouseLeave);
                ((CellRow)dataRow).Cells[1].Click += new EventHandler(_CellClick);
            }
        }

        /// <summary>
        /// Runs after InitializeComponent, so it overrides designer settings. The header row is
        /// removed and SelectionMode One becomes None.
        /// </summary>
        private void _InitGridStyle()
        {
            _gridMain.FixedHeaderRows.Clear();
            // Every value in column 0 must cast to PolicyCategory, because the viewer and
            // _CellMouseEnter both cast it.
            _gridMain.Columns[0].CellViewerManager = _piv;
            // With the default 16-pixel icon this gives a width of 21, replacing the designer's
            // 20.
            _gridMain.Columns[0].Width = _piv.ImageWidth + 5;
            // These settings turn off cell navigation, selection, the row selector and the focus
            // rectangle, so a click on a row leaves no highlight behind.
            _gridMain.AllowCellNavigation = false;
            _gridMain.FixedColumnSplitter.Visible = false;
            _gridMain.ErrorBackColor = Color.Transparent;
            _gridMain.ErrorBehaviors = ErrorBehaviors.ShowWithEditor;
            _gridMain.ErrorBlinkStyle = ErrorBlinkStyle.NeverBlink;
            _gridMain.RowSelectorPane.Visible = false;
            _gridMain.SelectionMode = SelectionMode.None;
            _gridMain.ShowFocusRectangle = false;
            _gridMain.ClipCurrentCellSelection = false;
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Expects each row's Tag to hold a RecentlyViewedInformation whose Type casts to
        /// PolicyCategory.
        /// </summary>
        private void _CellClick(object sender, EventArgs e)
        {
            // The sender is cast to DataCell without a check. The handler is attached only to
            // data-row cells in _ReloadGrid.
            DataCell currentCell = (DataCell)sender;
            DataRow currentRow = (DataRow)currentCell.ParentRow;
            RecentlyViewedInformation rvi = (RecentlyViewedInformation)currentRow.Tag;
            // A Tag that is not a RecentlyViewedInformation, or a Type that does not cast, throws
            // here inside the click event.
            _invoker.OpenDlpPolicy((PolicyCategory)rvi.Type,rvi.InternalObject);
        }

        /// <summary>
        /// Runs when the mouse enters a column-1 cell, and every change it makes is undone by
        /// _CellMouseLeave. The tooltip text is the localized string found under the
        /// category-prefixed key.
        /// </summary>
        private void _CellMouseEnter(object sender, EventArgs e)
        {
            DataCell currentCell = (DataCell)sender;
            // Reads the category from the icon cell of the same row, not from the hovered cell.
            PolicyCategory type = (PolicyCategory)currentCell.ParentRow.Cells[0].Value;
            // The tooltip belongs to the whole grid, not to one cell, so _CellMouseLeave must
            // clear it.
            _toolTip.SetToolTip(this._gridMain, LocalizationUtils.GetString(_resourceManager, Strings.NuggetPagePolicyCategoryPrefix + type.ToString()));
            // The hand cursor is set on the whole grid, so it stays until the leave handler puts
            // back Default.
            _gridMain.Cursor = Cursors.Hand;
            // Green marks the hovered link, and _CellMouseLeave sets it back to Black.
            currentCell.ForeColor = Color.Green;
        }

        /// <summary>
        /// Resets the cursor, empties the tooltip and sets the text to Black, whatever color the
        /// cell had before it was hovered.
        /// </summary>
        private void _CellMouseLeave(object sender, EventArgs e)
        {
            DataCell currentCell = (DataCell)sender;
            _gridMain.Cursor = Cursors.Default;
            _toolTip.SetToolTip(this._gridMain, String.Empty);
            currentCell.ForeColor = Color.Black;
        }
        #endregion

        #region overridden methods

        /// <summary>
        /// The page's reload entry point. Each call runs _ReloadGrid again.
        /// </summary>
        public override void RefreshData()
        {
            _ReloadGrid();
        }

        /// <summary>
        /// components owns the BorderLayout and the ToolTip, which are created with it. The grid is
        /// a child control, so the base Control disposal takes care of it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region IProvideLayoutInformation Members

        /// <summary>
        /// Reports the grid's current size (200x190 from the designer), not the page's size.
        /// </summary>
        Size IProvideLayoutInformation.PreferredSize
        {
            // This is an explicit interface implementation, so it can be reached only through an
            // IProvideLayoutInformation reference.
            get { return this._gridMain.Size; }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds three columns (icon, clickable name, extra text), one data-row template and a
        /// header row. The grid sits in the BorderLayout's center, and its Y location of 10 matches
        /// the layout's TopMargin.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._gridMain = new GridControl();
            this.column1 = new Column();
            this.column2 = new Column();
            this.column3 = new Column();
            this.dataRowTemplate1 = new DataRow();
            this.celldataRowTemplate1column1 = new DataCell();
            this.celldataRowTemplate1column2 = new DataCell();
            this.celldataRowTemplate1column3 = new DataCell();
            this.columnManagerRow1 = new ColumnManagerRow();
            this.cellcolumnManagerRow1column1 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column2 = new ColumnManagerCell();
            this.cellcolumnManagerRow1column3 = new ColumnManagerCell();
            this._layout = new BorderLayout(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((ISupportInitialize)(this._gridMain)).BeginInit();
            ((ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            ((ISupportInitialize)(this._layout)).BeginInit();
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
            this._gridMain.GridLineColor = Color.Transparent;
            this._gridMain.InactiveSelectionBackColor = Color.Transparent;
            this._gridMain.InactiveSelectionForeColor = SystemColors.WindowText;
            this._gridMain.Location = new Point(0, 10);
            this._gridMain.Margin = new System.Windows.Forms.Padding(7, 0, 0, 0);
            this._gridMain.Name = "_gridMain";
            this._layout.SetPosition(this._gridMain, BorderPosition.Center);
            this._layout.SetPreferredSize(this._gridMain, new Size(200, 200));
            this._gridMain.ReadOnly = true;
            this._gridMain.RowSelectorPane.Visible = false;
            this._gridMain.ScrollBars = GridScrollBars.ForcedVertical;
            this._gridMain.SelectionBackColor = SystemColors.Highlight;
            this._gridMain.SelectionForeColor = SystemColors.HighlightText;
            this._gridMain.SelectionMode = SelectionMode.One;
            this._gridMain.Size = new Size(200, 190);
            this._gridMain.SortedColumns.AddRange(new Column[] {
                this.column1});
            this._gridMain.TabIndex = 3;
            this._gridMain.TabStop = false;
            // 
            // column1
            // 
            this.column1.Fixed = false;
            this.column1.SortDirection = SortDirection.Ascending;
            this.column1.VisibleIndex = 0;
            this.column1.Width = 20;
            this.column1.Initialize("column1", typeof(ulong));
            // 
            // column2
            // 
            this.column2.CanBeGrouped = false;
            this.column2.CanBeSorted = true;
            this.column2.SortDirection = SortDirection.None;
            this.column2.VisibleIndex = 1;
            this.column2.Width = 93;
            this.column2.Initialize("column2", typeof(string));
            // 
            // column3
            // 
            this.column3.SortDirection = SortDirection.None;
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
            // NuggetPagePoliciesRecent
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.Controls.Add(this._gridMain);
            this.Name = "NuggetPagePoliciesRecent";
            this.Size = new Size(200, 200);
            ((ISupportInitialize)(this._gridMain)).EndInit();
            ((ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((ISupportInitialize)(this.columnManagerRow1)).EndInit();
            ((ISupportInitialize)(this._layout)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Draws one icon per policy category in the first column.
        /// </summary>
        internal class PolicyIconViewer : ImageViewer
        {
            private const string HOME_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.";
            private const string IMAGES_FOLDER = HOME_FOLDER + "Images.";

            /// <summary>
            /// One icon for each category handled in GetImageCore. The inspector image also serves
            /// the default case.
            /// </summary>
            private const string IMAGE_INSPECTOR = IMAGES_FOLDER + "Launch_new.gif";
            private const string IMAGE_PROTECTOR = IMAGES_FOLDER + "flie_logs.gif";
            private const string IMAGE_ENCRYPTOR = IMAGES_FOLDER + "server_logs.gif";
            /// <summary>
            /// Nothing changes these sizes after construction. ImageWidth drives the width of the
            /// icon column.
            /// </summary>
            private const int DEFAULT_HEIGHT = 16;
            private const int DEFAULT_WIDTH = 16;

            private static Image _ImageInspector;
            private static Image _ImageProtector;
            private static Image _ImageEncryptor;

            /// <summary>
            /// Loads each image once per type, and all instances share it. If a resource name does
            /// not match an embedded resource, the stream is null and the type initializer fails,
            /// so every later use of the type throws.
            /// </summary>
            static PolicyIconViewer()
            {
                _ImageInspector = Image.FromStream(typeof(PolicyIconViewer).Assembly.GetManifestResourceStream(IMAGE_INSPECTOR));
                _ImageProtector = Image.FromStream(typeof(PolicyIconViewer).Assembly.GetManifestResourceStream(IMAGE_PROTECTOR));
                _ImageEncryptor = Image.FromStream(typeof(PolicyIconViewer).Assembly.GetManifestResourceStream(IMAGE_ENCRYPTOR));
            }

            /// <summary>
            /// Both sizes are set only from the constants and are exposed read-only.
            /// </summary>
            private int _imageHeight = DEFAULT_HEIGHT;
            public int ImageHeight
            {
                get { return _imageHeight; }
            }

            private int _imageWidth = DEFAULT_WIDTH;
            public int ImageWidth
            {
                get { return _imageWidth; }
            }

            /// <summary>
            /// Centering places the 16-pixel icon in the 21-pixel column, with the 5 spare pixels
            /// split across its two sides.
            /// </summary>
            public PolicyIconViewer()
                : base()
            {
                this.ImageAlignment = ViewerImageAlignment.Centered;
            }

            /// <summary>
            /// The grid calls this for each column-0 cell it draws, passing that cell's value. A
            /// value that cannot be unboxed to PolicyCategory throws.
            /// </summary>
            protected override Image GetImageCore(object value, CellImageFormatInfo formatInfo, GridElement gridElement)
            {
                PolicyCategory type = (PolicyCategory)value;

                switch (type)
                {
                    case PolicyCategory.Protector:
                        {
                            return _ImageProtector;
                        }
                    case PolicyCategory.Encryptor:
                        {
                            return _ImageEncryptor;
                        }
                    case Caltavex.Common.Policy.Inspector.PolicyCategory.Inspector:
                        {
                            return _ImageInspector;
                        }
                    // Any category not listed above gets the inspector icon.
                    default:
                        {
                            return _ImageInspector;
                        }
                }
            }
        }
    }
}
