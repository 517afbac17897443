/*
 * A WinForms user control that shows rows of string values in an Xceed grid under a captioned
 * header with a menu, and reports clicks, keys and selection as events carrying the tags of the
 * selected rows. Init must run once after construction: it builds the columns, the instruction
 * row, the grid styling and the header menu, and AddNew and ClearAll then add and remove rows. The
 * instruction text row appears when the grid is initialised or cleared and hides once a row is
 * added. Columns are sized automatically to fill the grid's width until the user changes a column
 * width. Right-clicks adjust the selection, raise BeforeContextMenuShow and then pop up the
 * context menu.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Basic;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Grid;
using Xceed.SmartUI.Controls.ToolBar;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.Utils.Resources;
using Qios.DevSuite.Components;
using System.Collections.Generic;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    public class PolicyDefinitionGrid : UserControl
    {
        public PolicyDefinitionGrid()
        {
            InitializeComponent();
            ControlUtils.ReduceFlickering(this);
        }

        /// <summary>
        /// Passes a null image list, so no image column is added and every column is a text column.
        /// </summary>
        public void Init(IList<Tool> menuItems,
                         IList<string> gridHeaders,
                         int wideColumnIndex,
                         string instructionRowString)
        {
            Init(menuItems, gridHeaders, wideColumnIndex, instructionRowString, null);
        }

        /// <summary>
        /// Creates gridContextMenu_ and instructionRow_, which other members dereference, so it has
        /// to run before AddNew, ClearAll or any click. A second call would add every column again
        /// and add another instruction row to FixedHeaderRows.
        /// </summary>
        public void Init(IList<Tool> menuItems,
                         IList<string> gridHeaders,
                         int wideColumnIndex,
                         string instructionRowString,
                         GridableImageList firstColumnImageList)
        {
            gridContextMenu_ = new QContextMenuWrapper(components);
            instructionRow_ = new TextRow(instructionRowString);

            wideColumnIndex_ = wideColumnIndex;
            firstColumnHasImages_ = false;
            
            // Add image value column.
            if (firstColumnImageList != null)
            {
                // The image column goes first, so grid column 0 is the image column, and both
                // wideColumnIndex and the positions in AddNew's values count it.
                AddColumnToGrid_(" ", firstColumnImageList);
                firstColumnHasImages_ = true;
            }

            // Add value columns.
            foreach (string gridHeader in gridHeaders)
            {
                AddColumnToGrid_(gridHeader);
            }

            // The columns are added before InitGrid_ styles the grid and inserts the instruction
            // row into it.
            ShowInstructionRow_();

            InitGrid_();

            InitMenu_(menuItems);
        }

        private void InitMenu_(IEnumerable<Tool> menuItems)
        {
            // With no menu items the header keeps its designer font and gets no menu.
            if (menuItems == null)
            {
                return;
            }

            gridHeader_.CaptionFont = BoldNormalFont;

            foreach (Tool tool in menuItems)
            {
                gridHeader_.AddMenuItem(tool);
            }
        }
        public void AddNew(IList<string> values, bool selected, object tag)
        {
            AddNew(values, selected, tag, this.ForeColor);
        }
        
        /// <summary>
        /// values[i] is written to grid cell i, so values must not outnumber the columns, and with
        /// an image column values[0] lands in that column. The tag is kept on the row and is what
        /// every event hands back for it.
        /// </summary>
        public void AddNew(IList<string> values, bool selected, object tag, Color foreColor)
        {
            DataRow newRow = grid_.DataRows.AddNew();

            for ( int i = 0; i < values.Count; i++ )
            {
                newRow.Cells[i].Value = values[i];
                newRow.Cells[i].ReadOnly = false;
                newRow.Cells[i].WordWrap = false;
            }

            newRow.Tag = tag;
            foreach (DataCell newCell in newRow.Cells)
            {                
                newCell.Click += Row_MouseDown_;
                newCell.DoubleClick += Row_DoubleClick_;
            }

            newRow.KeyDown += newRow_KeyDown;

            // Commits the row started by DataRows.AddNew; selection and colour are applied after
            // the commit.
            newRow.EndEdit();

            // With the grid in single selection mode, selecting this row can raise
            // SelectedRowsChanged and so DefinitionSelectionChange.
            newRow.IsSelected = selected;

            newRow.ForeColor = foreColor;

            HideInstructionRow_();

            // Resizing on each add lets fitted widths follow the new content and the scroll bar
            // allowance follow the new total row height.
            if (!userChangedColumnWidth_)
            {
                // resize the grid columns to take all grid available space
                ResizeGridColumns_();
            }
        }

        /// <summary>
        /// Clears all data rows.
        /// </summary>
        public void ClearAll()
        {
            // Columns and the user-resized flag are kept; only the data rows go, and the
            // instruction row returns if its text is not empty.
            grid_.DataRows.Clear();
            ShowInstructionRow_();
        }

        public QContextMenu GridContextMenu
        {
            get { return gridContextMenu_; }
        }

        public string Title
        {
            get
            {
                return gridHeader_.Caption;
            }
            set
            {
                gridHeader_.Caption = value;
            }
        }

        public string InstructionRowText
        {
            get
            {                
                return instructionRow_.Text;
            }
            set
            {
                instructionRow_.Text = value;
            }
        }

        private void newRow_KeyDown(object sender, KeyEventArgs e)
        {
            FireKeyDown_(e.KeyData);
        }

        private void Row_DoubleClick_(object sender, EventArgs e)
        {
            FireDoubleClick_();
        }

        /// <summary>
        /// Hooked to each cell's Click, whose EventArgs is cast to MouseEventArgs; left clicks are
        /// left to the grid's own selection handling.
        /// </summary>
        private void Row_MouseDown_(object sender, EventArgs e)
        {
            MouseEventArgs mouseArgs = (MouseEventArgs) e;

            if (mouseArgs.Button != MouseButtons.Right)
            {
                return;
            }

            DataCell selectedCell = (DataCell)sender;
            CellRow selectedRow = selectedCell.ParentRow;

            if (!IsRowSelected_(selectedRow))
            {
                // This is a right-click on an unselected row.
                // First -> don't fire single selection to avoid double
                // loading of the right-clicked group details.
                // Second -> clear all selection and then select the right-clicked row.
                ignoreUpdate_ = true;
                RemoveSelectionFromAllRows_();
                ignoreUpdate_ = false;
                // Set after ignoreUpdate_ is cleared, so listeners get a single selection event
                // naming only the right-clicked row.
                selectedRow.IsSelected = true;
            }

            ShowContextMenu_();
        }

        /// <summary>
        /// Hooked to the grid's Click in InitGrid_.
        /// </summary>
        private void Grid_MouseDown_(object sender, EventArgs e)
        {
            MouseEventArgs mouseArgs = (MouseEventArgs) e;
            if (mouseArgs.Button != MouseButtons.Right)
            {
                return;
            }

            // The clear is silent, so listeners see one selection event afterwards instead of one
            // per deselected row.
            ignoreUpdate_ = true;

            RemoveSelectionFromAllRows_();
            ignoreUpdate_ = false;

            // Fire single selection to load clicked specification's details.
            FireSelectionChange_();

            ShowContextMenu_();
        }

        private void grid_SelectedRowsChanged_(object sender, EventArgs e)
        {
            FireSelectionChange_();
        }

        private void FireKeyDown_(Keys keyData)
        {
            if (DefinitionKeyDown != null)
            {
                DefinitionKeyDown(this, new PolicyDefKeysEventArgs(keyData, GetSelectedTags_()));
            }
        }

        /// <summary>
        /// ignoreUpdate_ suppresses the event while selection is being cleared in bulk.
        /// </summary>
        private void FireSelectionChange_()
        {
            if ((DefinitionSelectionChange != null) && !ignoreUpdate_)
            {
                DefinitionSelectionChange(this, new PolicyDefEventArgs(GetSelectedTags_()));
            }
        }

        private void FireDoubleClick_()
        {
            if (DefinitionDoubleClick != null)
            {
                DefinitionDoubleClick(this, new PolicyDefEventArgs(GetSelectedTags_()));
            }
        }

        private void FireBeforeContextMenuShow_()
        {
            if (BeforeContextMenuShow != null)
            {
                BeforeContextMenuShow(this, new PolicyDefEventArgs(GetSelectedTags_()));
            }
        }

        /// <summary>
        /// Builds a new list on each call in SelectedRows order; it is empty when nothing is
        /// selected, and null tags are included as they are.
        /// </summary>
        private IList<object> GetSelectedTags_()
        {
            IList<object> selectedRowTags = new List<object>(grid_.SelectedRows.Count);

            foreach (CellRow selectedRow in grid_.SelectedRows)
            {
                selectedRowTags.Add(selectedRow.Tag);
            }

            return selectedRowTags;
        }

        private void RemoveSelectionFromAllRows_()
        {
            // Iterates over a copy, because deselecting a row changes SelectedRows while the loop
            // runs.
            System.Collections.IList selectedRows = new System.Collections.ArrayList(grid_.SelectedRows);
            foreach (DataRow selectedRow in selectedRows)
            {
                try
                {
                    selectedRow.IsSelected = false;
                }
                catch
                {
                    // Ignore rows that fail to deselect.
                }
            }
        }

        /// <summary>
        /// Compares by reference against a copy of the selected rows.
        /// </summary>
        private bool IsRowSelected_(CellRow selectedRow)
        {
            System.Collections.IList selectedRows = new System.Collections.ArrayList(grid_.SelectedRows);
            foreach (DataRow selected in selectedRows)
            {
                if (selectedRow == selected)
                {
                    return true;
                }
            }

            return false;
        }
         
        private void InitGrid_()
        {
            ControlUtils.SetGridStyle(grid_);

            // Replaces the designer's Verdana font with the localized family and size in regular
            // style; the instruction row then copies this font.
            grid_.Font = new Font(LocalizationUtils.NormalFont.FontFamily, LocalizationUtils.NormalFont.Size, FontStyle.Regular);

            instructionRow_.Font = grid_.Font;

            // Added after the column manager row inserted in InitializeComponent.
            grid_.FixedHeaderRows.Add(instructionRow_);

            grid_.Click += Grid_MouseDown_;
        }

        private void grid_Resize(object sender, EventArgs e)
        {
            if (!userChangedColumnWidth_)
            {
                // resize the grid columns to take all grid available space
                ResizeGridColumns_();
            }
        }

        /// <summary>
        /// Fixed pixel width of the image column; it is subtracted from the width shared by the
        /// text columns.
        /// </summary>
        private const int IMAGE_COLUMN_WIDTH = 25;

        private void AddColumnToGrid_(string text)
        {
            AddColumnToGrid_(text, null);
        }

        private void AddColumnToGrid_(string text, GridableImageList imageList)
        {
            Column newColumn = new Column(text);            
            // Fires for every width change, including the ones ResizeGridColumns_ makes, which
            // duringAutomaticColumnWidthCalculation_ filters out.
            newColumn.WidthChanged += column_WidthChanged;
            grid_.Columns.Add(newColumn);
            if (imageList != null)
            {
                newColumn.CellViewer = imageList;
            }
        }

        /// <summary>
        /// Nothing here resets it, so once a user resizes a column, automatic sizing stays off for
        /// the life of the control.
        /// </summary>
        private bool userChangedColumnWidth_ = false;
        private bool duringAutomaticColumnWidthCalculation_ = false;

        private void column_WidthChanged(object sender, EventArgs e)
        {
            // If this is the result of the automatic width calculation
            // we don't want to set userChangedColumnWidth_
            if (!duringAutomaticColumnWidthCalculation_)
            {
                userChangedColumnWidth_ = true;
            }
        }

        /// <summary>
        /// With empty text the row keeps whatever visibility it already had.
        /// </summary>
        private void ShowInstructionRow_()
        {
            if (!instructionRow_.Text.Equals(string.Empty))
            {
                instructionRow_.Visible = true;
            }
        }

        private void HideInstructionRow_()
        {
            instructionRow_.Visible = false;
        }

        /// <summary>
        /// Example: client width 405 with no scroll bar, an image column plus two text columns,
        /// wide index 2: available 400, minus 25 gives 375; the share is 375/3 - 1 = 124; column 1
        /// fitted at 80 takes 80, leaving 295; column 2 gets max(124, 295) = 295.
        /// </summary>
        private void ResizeGridColumns_()
        {
            // don't do anything when the grid is too small or has no columns
            if (grid_.ClientRectangle.Width < 10 || grid_.Columns.Count <= 0)
            {
                return;
            }

            try
            {
                // Make sure that Column.WidthChanged events won't set
                // userChangedColumnWidth_ to true since this can result
                // from internal column width calculation
                duringAutomaticColumnWidthCalculation_ = true;

                // Set the resize line according to the width of the grid
                int allColumnsWidth = grid_.ClientRectangle.Width - 5;
                // When the summed row heights exceed the visible height, the vertical scroll bar's
                // width is reserved.
                if (grid_.ClientSize.Height < CalculateGridHeight_())
                {
                    allColumnsWidth -= SystemInformation.VerticalScrollBarWidth;
                }

                // If we have an image column, fix its size, and update available width
                int firstNonImageColumnIndex = 0;
                if (firstColumnHasImages_)
                {
                    firstNonImageColumnIndex = 1;

                    grid_.Columns[0].Width = IMAGE_COLUMN_WIDTH;
                    allColumnsWidth -= IMAGE_COLUMN_WIDTH;
                }

                // Calculate what the default column width for columns in which the user did not change the width manually should be
                int columnWidth = allColumnsWidth / grid_.Columns.Count - 1;
                
                // Change the width of all columns expect the wide column (it should be resized afterwards to fill the remaining space)
                for (int i = firstNonImageColumnIndex; i < grid_.Columns.Count; ++i)
                {
                    if (i != wideColumnIndex_)
                    {
                        Column col = grid_.Columns[i];
                        // A column gets the narrower of its equal share and its content-fitted
                        // width, and that width is taken from what is left.
                        col.Width = Math.Min(columnWidth, col.GetFittedWidth());
                        allColumnsWidth -= col.Width;
                    }
                }

                // Change the width of the wide column
                if ((wideColumnIndex_ >= 0) && (wideColumnIndex_ < grid_.Columns.Count))
                {
                    // The wide column takes the remaining width but never less than the share; an
                    // out-of-range index leaves no column filling the space.
                    grid_.Columns[wideColumnIndex_].Width = Math.Max(columnWidth, allColumnsWidth);
                }
            }
            finally
            {
                duringAutomaticColumnWidthCalculation_ = false;
            }
        }

        /// <summary>
        /// Sums the heights of header, data and footer rows; it is used only to decide whether a
        /// scroll bar allowance is needed.
        /// </summary>
        private int CalculateGridHeight_()
        {
            int height = 0;

            // Add the header rows heights.
            foreach (Row row in grid_.FixedHeaderRows)
            {
                height += row.Height;
            }

            // Add the data rows heights.
            foreach (Row row in grid_.DataRows)
            {
                height += row.Height;
            }

            // Add the footer rows heights.
            foreach (Row row in grid_.FixedFooterRows)
            {
                height += row.Height;
            }

            return height;
        }

        private void ShowContextMenu_()
        {
            // Raised first so handlers can adjust the menu for the selected tags before it appears
            // at the screen-coordinate mouse position.
            FireBeforeContextMenuShow_();

            gridContextMenu_.ShowMenu(MousePosition);
        }

        /// <summary>
        /// Created on first use and cached for later calls.
        /// </summary>
        private Font BoldNormalFont
        {
            get
            {
                if (boldNormalFont_ == null)
                {
                    boldNormalFont_ = new System.Drawing.Font(LocalizationUtils.NormalFont, FontStyle.Bold);
                }
                return boldNormalFont_;
            }
        }

        /// <summary>
        /// Disposes the components container created in InitializeComponent, which holds the grid
        /// bag layout and was handed to the context menu wrapper.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the header at layout row 0 and the grid at row 1 filling both directions; the
        /// grid allows one selected row at a time and gets its Resize and SelectedRowsChanged
        /// handlers here.
        /// </summary>
        private void InitializeComponent()
        {            
            this.components = new System.ComponentModel.Container();
            this.main_GridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.grid_ = new Xceed.Grid.GridControl();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.gridHeader_ = new Caltavex.UI.Common.Controls.Basic.ObjectAssociationsGridHeader();

            ((System.ComponentModel.ISupportInitialize)(this.main_GridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            this.SuspendLayout();

            // 
            // main_GridBagLayout_
            // 
            this.main_GridBagLayout_.ContainerControl = this;
            this.main_GridBagLayout_.SetConstraints(this.grid_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            // 
            // _grid
            // 
            this.grid_.ErrorBackColor = System.Drawing.Color.Transparent;
            this.grid_.ErrorBehaviors = ((Xceed.Grid.ErrorBehaviors)((Xceed.Grid.ErrorBehaviors.MaximumOneMessageBox | Xceed.Grid.ErrorBehaviors.ScrollIntoViewOnRowValidationError)));
            this.grid_.ErrorBlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.grid_.FixedHeaderRows.Add(this.columnManagerRow1);
            this.grid_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grid_.Location = new System.Drawing.Point(0, 31);
            this.main_GridBagLayout_.SetMinimumSize(this.grid_, new System.Drawing.Size(504, 334));
            this.grid_.Name = "_grid";
            this.main_GridBagLayout_.SetPreferredSize(this.grid_, new System.Drawing.Size(504, 334));
            this.grid_.ScrollBars = Xceed.Grid.GridScrollBars.None;
            this.grid_.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            this.grid_.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.grid_.ShowFocusRectangle = false;
            this.grid_.Size = new System.Drawing.Size(402, 317);
            this.grid_.TabIndex = 2;
            this.grid_.UIStyle = Xceed.UI.UIStyle.Office2007;
            this.grid_.Resize += new System.EventHandler(this.grid_Resize);
            this.grid_.SelectedRowsChanged += new System.EventHandler(this.grid_SelectedRowsChanged_);
            // 
            // _gridHeader
            // 
            this.gridHeader_.Caption = "_gridHeader";
            this.main_GridBagLayout_.SetConstraints(this.gridHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.gridHeader_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridHeader_.Location = new System.Drawing.Point(0, 0);
            this.main_GridBagLayout_.SetMinimumSize(this.gridHeader_, new System.Drawing.Size(665, 31));
            this.gridHeader_.Name = "_gridHeader";
            this.main_GridBagLayout_.SetPreferredSize(this.gridHeader_, new System.Drawing.Size(665, 31));
            this.gridHeader_.Size = new System.Drawing.Size(402, 31);
            this.gridHeader_.TabIndex = 3;

            //
            // PolicyDefinitionGrid
            //            
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.gridHeader_);
            this.Controls.Add(this.grid_);
            this.Name = "PolicyDefinitionGrid";
            this.Size = new System.Drawing.Size(402, 348);
            ((System.ComponentModel.ISupportInitialize)(this.main_GridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Each event carries the tags of the rows selected when it is raised; with single
        /// selection that list has at most one entry.
        /// </summary>
        public event EventHandler<PolicyDefEventArgs> DefinitionSelectionChange;
        public event EventHandler<PolicyDefEventArgs> BeforeContextMenuShow;
        public event EventHandler<PolicyDefKeysEventArgs> DefinitionKeyDown;
        public event EventHandler<PolicyDefEventArgs> DefinitionDoubleClick;

        /// <summary>
        /// Tags is a fresh list built for each raise, so handlers can keep or replace it.
        /// </summary>
        public class PolicyDefEventArgs : EventArgs
        {
            private IList<object> tags_;

            public PolicyDefEventArgs(IList<object> tags)
            {
                tags_ = tags;
            }

            public IList<object> Tags
            {
                get
                {
                    return tags_;
                }
                set
                {
                    tags_ = value;
                }
            }
        }

        /// <summary>
        /// Adds the pressed key combination to the selected tags.
        /// </summary>
        public class PolicyDefKeysEventArgs : PolicyDefEventArgs
        {
            private Keys keyData_;

            public PolicyDefKeysEventArgs(Keys keyData, IList<object> tags)
                :base(tags)
            {
                keyData_ = keyData;                
            }

            public Keys KeyData
            {
                get
                {
                    return keyData_;
                }
                set
                {
                    keyData_ = value;
                }
            }
        }

        private ColumnManagerRow columnManagerRow1;
        private GridControl grid_;
        private DataRow dataRowTemplate1;
        private System.ComponentModel.IContainer components;
        private GridBagLayout main_GridBagLayout_;
        private ObjectAssociationsGridHeader gridHeader_;
        private QContextMenu gridContextMenu_;
        private TextRow instructionRow_;
        /// <summary>
        /// A grid column index that counts the image column; a value outside the column range
        /// disables the fill behaviour.
        /// </summary>
        private int wideColumnIndex_;
        private bool firstColumnHasImages_;
        /// <summary>
        /// Set only while selection is cleared in bulk, to keep FireSelectionChange_ quiet.
        /// </summary>
        private bool ignoreUpdate_ = false;

        private Font boldNormalFont_;
    }
}
