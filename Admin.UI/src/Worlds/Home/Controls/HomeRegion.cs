/*
 * A user control that shows a localized title bar above a panel, and arranges "nugget" controls in
 * that panel on a grid-bag grid with thin gray lines between them. Callers run Init first, then
 * InsertNugget once per nugget with logical column and row numbers, then FinalizeLayout.
 * InsertNugget turns logical positions into grid cells by adding one column for each vertical line
 * and one row for each horizontal line placed so far. These counter fields are shared state across
 * calls, so the order of insertion matters. ClearAllNuggets and ClearSplitters empty the panel and
 * reset the line counters so a new set can be built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common;
using Caltavex.UI.Common.Controls;
using System.Drawing.Printing;
using System.Resources;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Layout;


namespace Caltavex.Protector.Admin.UI.Worlds.Home.Controls {
    /// <summary>
    /// Summary description for HomeRegion.
    /// </summary>
    public class HomeRegion : System.Windows.Forms.UserControl {

        private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.Home.Images.";

        private System.Resources.ResourceManager _resourceManager;

        private System.ComponentModel.IContainer components;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlNuggets;

        //VERTICAL - spliters are vertical lines between columns
        private int _xSplitters;

        //HORIZONTAL - spliters are horizontal lines between rows
        private int _ySplitters;
        /// <summary>
        /// Height given to each new vertical line. It starts at the nugget height and grows as a
        /// column's stacked nuggets get taller.
        /// </summary>
        private int _xSplitterSize;
        /// <summary>
        /// Width given to each new horizontal line. It is set once, to the nugget width.
        /// </summary>
        private int _ySplitterSize;

        /// <summary>
        /// Default size of a BaseNugget, read in Init. Every nugget gets this as its minimum and
        /// preferred size.
        /// </summary>
        private int _minWidth;
        private int _minHeight;

        /// <summary>
        /// Number of grid rows, counting the rows taken by horizontal lines. It stays 1 until Init
        /// runs.
        /// </summary>
        private int _nMaxRows = 1;
        /// <summary>
        /// Highest grid column a nugget has landed in. FinalizeLayout puts its spare-space column
        /// just past it.
        /// </summary>
        private int _nMaxCols = 1;
        private TaskTitle _taskTitle;

        private Syncfusion.Windows.Forms.Tools.GridBagLayout HomeRegionLayout;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _pnlNuggetsLayout;

		/// <summary>
		/// Init must run before any InsertNugget. Until then the sizes are zero, and the row span
		/// worked out from _nMaxRows is zero.
		/// </summary>
		public HomeRegion() {
            InitializeComponent();
		}


        public void Init(string _regionTitleKey, int _maxRows, ResourceManager _rm) 
        {
            _resourceManager = _rm;
            _taskTitle.Caption = LocalizationUtils.GetString(_resourceManager, _regionTitleKey);
            // Each logical row needs a nugget row, plus a line row below every row but the last,
            // which gives 2 × _maxRows. For _maxRows = 3 this is 6, so a lone nugget spans 5 rows.
            _nMaxRows = _maxRows + (_maxRows-1) + 1;

            // Two throwaway nuggets are built only to read the default height and width.
            _minHeight = new BaseNugget().Height;
            _minWidth  = new BaseNugget().Width;
        }

        public void InsertNugget(BaseNugget _nugget, int xPos, int yPos)
        {
            // A nugget in the top row spans every row but one, so a full-height vertical line can
            // sit beside it. Stacking a nugget below it later shrinks its span to 1.
            int nNuggetSpanY = _nMaxRows-1;

            // A top-row nugget that is not in the first column gets a vertical line in front of
            // it, and its grid column is moved right by the lines already placed. For logical
            // columns 0, 1 and 2, the nuggets land in grid columns 0, 2 and 4 and the lines in
            // columns 1 and 3.
            if(xPos!=0 && yPos==0)
            {
                if(_xSplitterSize == 0) 
                {
                    _xSplitterSize = _minHeight;
                }

                Panel pnlSplitter = new Panel();
                pnlSplitter.BackColor = Color.FromArgb(165,167,166);
                pnlSplitter.Size      = new Size(1, _xSplitterSize);
                xPos += _xSplitters;

                _pnlNuggetsLayout.SetMinimumSize(pnlSplitter, new Size(1, _xSplitterSize));
                _pnlNuggetsLayout.SetPreferredSize(pnlSplitter, new Size(1, _xSplitterSize));
                _pnlNuggetsLayout.SetConstraints(pnlSplitter, new GridBagConstraints(xPos, yPos, 1, nNuggetSpanY, 0d, 0d, 
                                                                                     AnchorTypes.Default, 
                                                                                     FillType.Default, 
                                                                                     new Insets(5,5,5,5), 0, 0));

                _pnlNuggets.Controls.Add(pnlSplitter);

                _xSplitters++;
                xPos++;
            } 
            
            // A nugget below the top row gets a horizontal line above it. That line's column is
            // shifted by the vertical lines so far, and its row by the horizontal lines so far.
            // For a nugget at (0,1) with no lines yet, the line goes to row 1 and the nugget to
            // row 2.
            if(yPos!=0)
            {
                if(_ySplitterSize == 0) 
                {
                    _ySplitterSize = _minWidth;
                }

                xPos += _xSplitters;
                Panel pnlSplitter = new Panel();
                pnlSplitter.BackColor = Color.FromArgb(165,167,166);
                pnlSplitter.Size      = new Size(_ySplitterSize, 1);
                yPos += _ySplitters;

                _pnlNuggetsLayout.SetMinimumSize(pnlSplitter, new Size(_ySplitterSize, 1));
                _pnlNuggetsLayout.SetPreferredSize(pnlSplitter, new Size(_ySplitterSize, 1));
                _pnlNuggetsLayout.SetConstraints(pnlSplitter, new GridBagConstraints(xPos, yPos, 1, 1, 0d, 0d, 
                                                                                     AnchorTypes.Default, 
                                                                                     FillType.Default, 
                                                                                     new Insets(5,5,5,5), 0, 0));

                _pnlNuggets.Controls.Add(pnlSplitter);
                _ySplitters++;
                yPos++;
            }

            // Set the alignment of the nugget
            _pnlNuggetsLayout.SetMinimumSize(_nugget, new Size(_minWidth, _minHeight));
            _pnlNuggetsLayout.SetPreferredSize(_nugget, new Size(_minWidth, _minHeight));
            // Anchoring at the top keeps the nugget from centering in its tall span, and the wide
            // bottom inset leaves room below it.
            _pnlNuggetsLayout.SetConstraints(_nugget, new GridBagConstraints(xPos, yPos, 1, nNuggetSpanY, 0d, 0d, 
                                                                            AnchorTypes.Top, 
                                                                            FillType.Default, 
                                                                            new Insets(5,5,26,5), 0, 0));
            
            _pnlNuggets.Controls.Add(_nugget);

            // Fix Span
            int nMaxPanelSize = 0;

            // Move all panel to fit the new panel
            if(yPos != 0)
            {
                foreach(Control objControl in _pnlNuggets.Controls) 
                {
                    GridBagConstraints conGBC = _pnlNuggetsLayout.GetConstraints(objControl);
              
                    if(conGBC.GridPosX == xPos) 
                    {
                        conGBC.CellSpanY = 1;
                        _pnlNuggetsLayout.SetConstraints(objControl, conGBC);
                        nMaxPanelSize = nMaxPanelSize + objControl.Height + 10;
                    }
                }
            }

            // If that total beats the current line height, all vertical lines are stretched to it,
            // so they match the tallest column seen so far.
            if(nMaxPanelSize > _xSplitterSize)
            {
                _xSplitterSize = nMaxPanelSize;
                _ResizeSeperators(nMaxPanelSize);
            }

            // Keeps the largest grid column, measured after the shifts above.
            if(_nMaxCols < xPos)
            {
                _nMaxCols = xPos;
            }
        }

        // Finalize the window design, must be after all nuggets are inserted
        // Mainly - fix the empty cells, spanning etc... 
        public void FinalizeLayout()
        {
            // Reads _nMaxCols and _nMaxRows, so every nugget must already be in place. A second
            // call adds a second pair of place holders.
            _InsertPlaceHolders();
        }

        // Clear a the nuggets from the page
        public void ClearAllNuggets()
        {
            // Removes the lines and place holders too. The counters stay as they are, so starting
            // over from position zero also needs ClearSplitters, and neither method resets
            // _nMaxCols.
            _pnlNuggets.Controls.Clear();
        }

        // Reset's the splitters sizes
        public void ClearSplitters()
        {
            _xSplitters = 0;
            _ySplitters = 0;
            _xSplitterSize = 0;
            _ySplitterSize = 0;
        }

        // Add panel for beautification of layout
        private void _InsertPlaceHolders()
        {
            // A transparent, disabled 10×10 panel with weight 1 goes one column past the last
            // nugget column, and another goes in a row beyond the nugget rows. Spare width and
            // height flow to these panels, so the nuggets stay packed at the top left.
            int xPos = _nMaxCols+1;
            int yPos = _nMaxRows;

            Panel pnlHorz = new Panel();
            pnlHorz.BackColor = Color.Transparent;
            pnlHorz.Size      = new Size(10, 10);
            pnlHorz.Visible   = true;
            pnlHorz.Enabled   = false;

            _pnlNuggetsLayout.SetMinimumSize(pnlHorz, new Size(10, 10));
            _pnlNuggetsLayout.SetPreferredSize(pnlHorz, new Size(10, 10));
            _pnlNuggetsLayout.SetConstraints(pnlHorz, new GridBagConstraints(xPos, 0, 1, 1, 1d, 0d, 
                                                                              AnchorTypes.Default, 
                                                                              FillType.Default, 
                                                                             new Insets(5,5,5,5), 0, 0));

            _pnlNuggets.Controls.Add(pnlHorz);

            Panel pnlVert = new Panel();
            pnlVert.BackColor = Color.Transparent;
            pnlVert.Size      = new Size(10, 10);
            pnlVert.Visible   = true;
            pnlVert.Enabled   = false;

            _pnlNuggetsLayout.SetMinimumSize(pnlVert, new Size(10, 10));
            _pnlNuggetsLayout.SetPreferredSize(pnlVert, new Size(10, 10));
            _pnlNuggetsLayout.SetConstraints(pnlVert, new GridBagConstraints(0, yPos, 1, 1, 0d, 1d, 
                                                                             AnchorTypes.Default, 
                                                                             FillType.Default, 
                                                                             new Insets(5,5,5,5), 0, 0));

            _pnlNuggets.Controls.Add(pnlVert);
        }

        // Resize all the seperators
        private void _ResizeSeperators(int nNewSize)
        {
            // Vertical lines are found as controls of exactly type Panel (subclasses fail the type
            // test) that sit in row 0 with a span over one. Place holders have a span of 1, and
            // horizontal lines sit lower. Only the preferred size changes, so the minimum size
            // stays at the height first given.
            foreach(Control objControl in _pnlNuggets.Controls) 
            {
                GridBagConstraints conGBC = _pnlNuggetsLayout.GetConstraints(objControl);
        
                if(objControl.GetType().Equals(typeof(Panel)) &&
                   conGBC.GridPosY == 0 &&
                   conGBC.CellSpanY > 1)
                {
                    _pnlNuggetsLayout.SetPreferredSize(objControl, new Size(1, nNewSize));
                }
            }
        }
        /// <summary>
        /// Row 0 of the control holds the title, stretched across. Row 1 holds the nugget panel,
        /// which fills both ways and takes all spare height. _pnlNuggetsLayout is the grid that the
        /// methods above write to.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._pnlNuggets = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.HomeRegionLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._taskTitle = new Caltavex.Protector.Admin.UI.Worlds.Home.Controls.TaskTitle();
            this._pnlNuggetsLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.HomeRegionLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pnlNuggetsLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _pnlNuggets
            // 
            this.HomeRegionLayout.SetConstraints(this._pnlNuggets, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(-1, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Default, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._pnlNuggets.Location = new System.Drawing.Point(0, 21);
            this.HomeRegionLayout.SetMinimumSize(this._pnlNuggets, new System.Drawing.Size(657, 286));
            this._pnlNuggets.Name = "_pnlNuggets";
            this.HomeRegionLayout.SetPreferredSize(this._pnlNuggets, new System.Drawing.Size(657, 286));
            this._pnlNuggets.PreferredSize = new System.Drawing.Size(657, 286);
            this._pnlNuggets.Size = new System.Drawing.Size(657, 286);
            this._pnlNuggets.TabIndex = 1;
            this.HomeRegionLayout.ContainerControl = this;
            // 
            // _taskTitle
            // 
            this._taskTitle.Caption = "Tasks";
            this._taskTitle.CaptionCursor = System.Windows.Forms.Cursors.Default;
            this.HomeRegionLayout.SetConstraints(this._taskTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(-1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Default, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._taskTitle.IsMainTitle = true;
            this._taskTitle.Location = new System.Drawing.Point(0, 0);
            this.HomeRegionLayout.SetMinimumSize(this._taskTitle, new System.Drawing.Size(672, 21));
            this._taskTitle.Name = "_taskTitle";
            this.HomeRegionLayout.SetPreferredSize(this._taskTitle, new System.Drawing.Size(672, 21));
            this._taskTitle.Size = new System.Drawing.Size(657, 21);
            this._taskTitle.TabIndex = 2;
            this._taskTitle.TitleColor = System.Drawing.Color.White;
            // 
            // _pnlNuggetsLayout
            // 
            this._pnlNuggetsLayout.BottomMargin = 5;
            this._pnlNuggetsLayout.ContainerControl = this._pnlNuggets;
            this._pnlNuggetsLayout.HorzFarMargin = 5;
            this._pnlNuggetsLayout.TopMargin = 10;
            // 
            // HomeRegion
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._taskTitle);
            this.Controls.Add(this._pnlNuggets);
            this.Name = "HomeRegion";
            this.Size = new System.Drawing.Size(657, 307);
            ((System.ComponentModel.ISupportInitialize)(this.HomeRegionLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pnlNuggetsLayout)).EndInit();
            this.ResumeLayout(false);

        }
        protected override void Dispose(bool disposing) {

            // The container owns both grid-bag layouts, since they were created with it.
            if(disposing && components != null) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
	}
}
