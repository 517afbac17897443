namespace Caltavex.Protector.Admin.UI.Worlds.Events.Controls.IncidentViewer
{
    partial class DataViewCtl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataViewCtl));
            Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeNodeAdvSubItemStyleInfo treeNodeAdvSubItemStyleInfo1 = new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeNodeAdvSubItemStyleInfo();
            Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeNodeAdvStyleInfo treeNodeAdvStyleInfo1 = new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeNodeAdvStyleInfo();
            Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeColumnAdvStyleInfo treeColumnAdvStyleInfo1 = new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeColumnAdvStyleInfo();
            this.splitterDataViewBottom = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
            this.dataView_panelViewer = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pnlBottomRight = new System.Windows.Forms.Panel();
            this.pnlBottomLeft = new System.Windows.Forms.Panel();
            this.treeDataItems = new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.MultiColumnTreeView();
            this.ctxMenuFile_ = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.miSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlViewerPanelContainer = new System.Windows.Forms.Panel();
            this.gridBagDataViewCtl = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagPanelBottomLeft = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.dataView_pnlBottom = new System.Windows.Forms.Panel();
            this.gridBagPanelBottomRight = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlControlsContainer = new System.Windows.Forms.Panel();
            this.horizontalSplitter = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
            this.toolbarBtnHighlightMatches = new System.Windows.Forms.ToolStripButton();
            this.toolbarBtnOpen = new System.Windows.Forms.ToolStripButton();
            this.toolbarLblZoom = new System.Windows.Forms.ToolStripLabel();
            this.toolbarBtnFindText = new System.Windows.Forms.ToolStripButton();
            this.toolbarBtnFindNextMatch = new System.Windows.Forms.ToolStripButton();
            this.toolBarTop = new System.Windows.Forms.ToolStrip();
            this.toolbarBtnExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBarTxtFindText = new System.Windows.Forms.ToolStripTextBox();
            this.toolBarFindOptionsDropDown = new System.Windows.Forms.ToolStripSplitButton();
            this.toolbarFindOptionMatchCase = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolbarBtnResetHits = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolbarBtnOpenPolicy = new System.Windows.Forms.ToolStripButton();
            this.toolbarBtnOpenClassification = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.fileTypesImageList = new System.Windows.Forms.ImageList(this.components);
            this.gridClassificationDetails = new ClassificationDetailsGrid();
            this.pnlBottomRight.SuspendLayout();
            this.pnlBottomLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeDataItems)).BeginInit();
            this.ctxMenuFile_.SuspendLayout();
            this.pnlViewerPanelContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagDataViewCtl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagPanelBottomLeft)).BeginInit();
            this.dataView_pnlBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagPanelBottomRight)).BeginInit();
            this.pnlControlsContainer.SuspendLayout();
            this.toolBarTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitterDataViewBottom
            // 
            this.splitterDataViewBottom.AllowDoubleClick = true;
            this.splitterDataViewBottom.BackColor = System.Drawing.Color.Gainsboro;
            this.splitterDataViewBottom.HorizontalImage = null;
            this.splitterDataViewBottom.Location = new System.Drawing.Point(351, 0);
            this.splitterDataViewBottom.MinExtra = 0;
            this.splitterDataViewBottom.MinSize = 0;
            this.splitterDataViewBottom.Name = "splitterDataViewBottom";
            this.splitterDataViewBottom.Size = new System.Drawing.Size(3, 180);
            this.splitterDataViewBottom.TabIndex = 8;
            this.splitterDataViewBottom.TabStop = false;
            this.splitterDataViewBottom.VerticalImage = ((System.Drawing.Image)(resources.GetObject("splitterDataViewBottom.VerticalImage")));
            // 
            // dataView_panelViewer
            // 
            this.dataView_panelViewer.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this.gridBagDataViewCtl.SetConstraints(this.dataView_panelViewer, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(6, 6, 6, 6), 0, 0, false));
            this.dataView_panelViewer.Location = new System.Drawing.Point(6, 6);
            this.gridBagDataViewCtl.SetMinimumSize(this.dataView_panelViewer, new System.Drawing.Size(978, 0));
            this.dataView_panelViewer.Name = "dataView_panelViewer";
            this.gridBagDataViewCtl.SetPreferredSize(this.dataView_panelViewer, new System.Drawing.Size(978, 377));
            this.dataView_panelViewer.PreferredSize = new System.Drawing.Size(978, 377);
            this.dataView_panelViewer.Size = new System.Drawing.Size(978, 377);
            this.dataView_panelViewer.TabIndex = 15;
            // 
            // pnlBottomRight
            // 
            this.pnlBottomRight.Controls.Add(this.gridClassificationDetails);
            this.pnlBottomRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottomRight.Location = new System.Drawing.Point(354, 0);
            this.pnlBottomRight.Name = "pnlBottomRight";
            this.pnlBottomRight.Size = new System.Drawing.Size(636, 180);
            this.pnlBottomRight.TabIndex = 9;
            // 
            // pnlBottomLeft
            // 
            this.pnlBottomLeft.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this.pnlBottomLeft.Controls.Add(this.treeDataItems);
            this.pnlBottomLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlBottomLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlBottomLeft.Name = "pnlBottomLeft";
            this.pnlBottomLeft.Size = new System.Drawing.Size(351, 180);
            this.pnlBottomLeft.TabIndex = 7;
            // 
            // treeDataItems
            // 
            this.treeDataItems.AccelerateScrolling = Syncfusion.Windows.Forms.AccelerateScrollingBehavior.All;
            this.treeDataItems.AutoAdjustMultiLineHeight = true;
            treeColumnAdvStyleInfo1.AllowTextOverlap = true;
            this.treeDataItems.BaseStylePairs.AddRange(new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.StyleNamePair[] {
            new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.StyleNamePair("Standard - SubItem", treeNodeAdvSubItemStyleInfo1),
            new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.StyleNamePair("Standard", treeNodeAdvStyleInfo1),
            new Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.StyleNamePair("Standard - Column", treeColumnAdvStyleInfo1)});
            this.treeDataItems.ColumnsHeaderBackground = new Syncfusion.Drawing.BrushInfo(System.Drawing.SystemColors.Control);
            this.gridBagPanelBottomLeft.SetConstraints(this.treeDataItems, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(3, 3, 3, 3), 0, 0, false));
            this.treeDataItems.ContextMenuStrip = this.ctxMenuFile_;
            // 
            // 
            // 
            this.treeDataItems.HelpTextControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeDataItems.HelpTextControl.Location = new System.Drawing.Point(0, 0);
            this.treeDataItems.HelpTextControl.Name = "m_helpText";
            this.treeDataItems.HelpTextControl.Size = new System.Drawing.Size(49, 15);
            this.treeDataItems.HelpTextControl.TabIndex = 0;
            this.treeDataItems.HelpTextControl.Text = "help text";
            this.treeDataItems.Location = new System.Drawing.Point(3, 3);
            this.treeDataItems.Margin = new System.Windows.Forms.Padding(6);
            this.gridBagPanelBottomLeft.SetMinimumSize(this.treeDataItems, new System.Drawing.Size(0, 0));
            this.treeDataItems.Name = "treeDataItems";
            this.gridBagPanelBottomLeft.SetPreferredSize(this.treeDataItems, new System.Drawing.Size(345, 180));
            this.treeDataItems.SelectionMode = Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.TreeSelectionMode.MultiSelectAll;
            this.treeDataItems.Size = new System.Drawing.Size(345, 174);
            this.treeDataItems.TabIndex = 7;
            this.treeDataItems.Text = "treeDataItems";
            // 
            // 
            // 
            this.treeDataItems.ToolTipControl.BackColor = System.Drawing.SystemColors.Info;
            this.treeDataItems.ToolTipControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeDataItems.ToolTipControl.Location = new System.Drawing.Point(0, 0);
            this.treeDataItems.ToolTipControl.Name = "m_toolTip";
            this.treeDataItems.ToolTipControl.Size = new System.Drawing.Size(41, 15);
            this.treeDataItems.ToolTipControl.TabIndex = 1;
            this.treeDataItems.ToolTipControl.Text = "toolTip";
            this.treeDataItems.ShowContextMenu += new Syncfusion.Windows.Forms.ShowContextMenuEventHandler(this.treeDataItems_ShowContextMenu);
            this.treeDataItems.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.treeDataItems_MouseDoubleClick);
            // 
            // ctxMenuFile_
            // 
            this.ctxMenuFile_.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miOpen,
            this.miSaveAs});
            this.ctxMenuFile_.Name = "ctxMenuFile_";
            this.ctxMenuFile_.Size = new System.Drawing.Size(122, 48);
            // 
            // miOpen
            // 
            this.miOpen.Name = "miOpen";
            this.miOpen.Size = new System.Drawing.Size(121, 22);
            this.miOpen.Text = "Open";
            this.miOpen.Click += new System.EventHandler(this.miOpen_Click);
            // 
            // miSaveAs
            // 
            this.miSaveAs.Name = "miSaveAs";
            this.miSaveAs.Size = new System.Drawing.Size(121, 22);
            this.miSaveAs.Text = "Save as...";
            this.miSaveAs.Click += new System.EventHandler(this.miSaveAs_Click);
            // 
            // pnlViewerPanelContainer
            // 
            this.pnlViewerPanelContainer.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this.pnlViewerPanelContainer.Controls.Add(this.dataView_panelViewer);
            this.pnlViewerPanelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlViewerPanelContainer.Location = new System.Drawing.Point(0, 0);
            this.pnlViewerPanelContainer.Name = "pnlViewerPanelContainer";
            this.pnlViewerPanelContainer.Size = new System.Drawing.Size(990, 389);
            this.pnlViewerPanelContainer.TabIndex = 15;
            // 
            // gridBagDataViewCtl
            // 
            this.gridBagDataViewCtl.ContainerControl = this.pnlViewerPanelContainer;
            // 
            // gridBagPanelBottomLeft
            // 
            this.gridBagPanelBottomLeft.ContainerControl = this.pnlBottomLeft;
            // 
            // dataView_pnlBottom
            // 
            this.dataView_pnlBottom.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dataView_pnlBottom.Controls.Add(this.pnlBottomRight);
            this.dataView_pnlBottom.Controls.Add(this.splitterDataViewBottom);
            this.dataView_pnlBottom.Controls.Add(this.pnlBottomLeft);
            this.dataView_pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dataView_pnlBottom.Location = new System.Drawing.Point(0, 389);
            this.dataView_pnlBottom.Name = "dataView_pnlBottom";
            this.dataView_pnlBottom.Size = new System.Drawing.Size(990, 180);
            this.dataView_pnlBottom.TabIndex = 13;
            // 
            // gridBagPanelBottomRight
            // 
            this.gridBagPanelBottomRight.ContainerControl = this.pnlBottomRight;
            // 
            // pnlControlsContainer
            // 
            this.pnlControlsContainer.Controls.Add(this.horizontalSplitter);
            this.pnlControlsContainer.Controls.Add(this.pnlViewerPanelContainer);
            this.pnlControlsContainer.Controls.Add(this.dataView_pnlBottom);
            this.pnlControlsContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlControlsContainer.Location = new System.Drawing.Point(0, 25);
            this.pnlControlsContainer.Name = "pnlControlsContainer";
            this.pnlControlsContainer.Size = new System.Drawing.Size(990, 569);
            this.pnlControlsContainer.TabIndex = 13;
            // 
            // horizontalSplitter
            // 
            this.horizontalSplitter.AllowDoubleClick = true;
            this.horizontalSplitter.BackColor = System.Drawing.Color.Gainsboro;
            this.horizontalSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.horizontalSplitter.HorizontalImage = ((System.Drawing.Image)(resources.GetObject("horizontalSplitter.HorizontalImage")));
            this.horizontalSplitter.Location = new System.Drawing.Point(0, 384);
            this.horizontalSplitter.MinExtra = 0;
            this.horizontalSplitter.MinSize = 0;
            this.horizontalSplitter.Name = "horizontalSplitter";
            this.horizontalSplitter.Size = new System.Drawing.Size(990, 5);
            this.horizontalSplitter.TabIndex = 16;
            this.horizontalSplitter.TabStop = false;
            this.horizontalSplitter.VerticalImage = null;
            // 
            // toolbarBtnHighlightMatches
            // 
            this.toolbarBtnHighlightMatches.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarBtnHighlightMatches.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbarBtnHighlightMatches.Name = "toolbarBtnHighlightMatches";
            this.toolbarBtnHighlightMatches.Size = new System.Drawing.Size(109, 22);
            this.toolbarBtnHighlightMatches.Text = "Highlight Matches";
            this.toolbarBtnHighlightMatches.Click += new System.EventHandler(this.toolbarBtnHighlightMatches_Click);
            // 
            // toolbarBtnOpen
            // 
            this.toolbarBtnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarBtnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbarBtnOpen.Name = "toolbarBtnOpen";
            this.toolbarBtnOpen.Size = new System.Drawing.Size(40, 22);
            this.toolbarBtnOpen.Text = "Open";
            this.toolbarBtnOpen.Click += new System.EventHandler(this.toolbarBtnOpen_Click);
            // 
            // toolbarLblZoom
            // 
            this.toolbarLblZoom.Name = "toolbarLblZoom";
            this.toolbarLblZoom.Size = new System.Drawing.Size(42, 22);
            this.toolbarLblZoom.Text = "Zoom:";
            // 
            // toolbarBtnFindText
            // 
            this.toolbarBtnFindText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarBtnFindText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbarBtnFindText.Name = "toolbarBtnFindText";
            this.toolbarBtnFindText.Size = new System.Drawing.Size(59, 22);
            this.toolbarBtnFindText.Text = "Find Text";
            this.toolbarBtnFindText.Click += new System.EventHandler(this.toolbarBtnFindText_Click);
            // 
            // toolbarBtnFindNextMatch
            // 
            this.toolbarBtnFindNextMatch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarBtnFindNextMatch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbarBtnFindNextMatch.Name = "toolbarBtnFindNextMatch";
            this.toolbarBtnFindNextMatch.Size = new System.Drawing.Size(98, 22);
            this.toolbarBtnFindNextMatch.Text = "Find Next Match";
            this.toolbarBtnFindNextMatch.Click += new System.EventHandler(this.toolbarBtnFindNextMatch_Click);
            // 
            // toolBarTop
            // 
            this.toolBarTop.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this.toolBarTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolBarTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolbarBtnOpen,
            this.toolbarBtnExport,
            this.toolStripSeparator1,
            this.toolBarTxtFindText,
            this.toolBarFindOptionsDropDown,
            this.toolbarBtnFindText,
            this.toolStripSeparator4,
            this.toolbarBtnHighlightMatches,
            this.toolbarBtnResetHits,
            this.toolbarBtnFindNextMatch,
            this.toolStripSeparator2,
            this.toolbarBtnOpenPolicy,
            this.toolbarBtnOpenClassification,
            this.toolStripSeparator3,
            this.toolbarLblZoom});
            this.toolBarTop.Location = new System.Drawing.Point(0, 0);
            this.toolBarTop.Name = "toolBarTop";
            this.toolBarTop.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolBarTop.Size = new System.Drawing.Size(990, 25);
            this.toolBarTop.TabIndex = 12;
            this.toolBarTop.Text = "toolStrip";
            // 
            // toolbarBtnExport
            // 
            this.toolbarBtnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarBtnExport.Image = ((System.Drawing.Image)(resources.GetObject("toolbarBtnExport.Image")));
            this.toolbarBtnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbarBtnExport.Name = "toolbarBtnExport";
            this.toolbarBtnExport.Size = new System.Drawing.Size(60, 22);
            this.toolbarBtnExport.Text = "Save As...";
            this.toolbarBtnExport.Click += new System.EventHandler(this.toolBarBtnExport_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolBarTxtFindText
            // 
            this.toolBarTxtFindText.Name = "toolBarTxtFindText";
            this.toolBarTxtFindText.Size = new System.Drawing.Size(100, 25);
            this.toolBarTxtFindText.Enter += new System.EventHandler(this.toolBarTxtFindText_Enter);
            this.toolBarTxtFindText.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.toolBarTxtFindText_KeyPress);
            // 
            // toolBarFindOptionsDropDown
            // 
            this.toolBarFindOptionsDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.None;
            this.toolBarFindOptionsDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolbarFindOptionMatchCase});
            this.toolBarFindOptionsDropDown.Image = ((System.Drawing.Image)(resources.GetObject("toolBarFindOptionsDropDown.Image")));
            this.toolBarFindOptionsDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBarFindOptionsDropDown.Name = "toolBarFindOptionsDropDown";
            this.toolBarFindOptionsDropDown.Size = new System.Drawing.Size(16, 22);
            this.toolBarFindOptionsDropDown.Text = "toolStripSplitButton1";
            // 
            // toolbarFindOptionMatchCase
            // 
            this.toolbarFindOptionMatchCase.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this.toolbarFindOptionMatchCase.CheckOnClick = true;
            this.toolbarFindOptionMatchCase.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarFindOptionMatchCase.Name = "toolbarFindOptionMatchCase";
            this.toolbarFindOptionMatchCase.Size = new System.Drawing.Size(136, 22);
            this.toolbarFindOptionMatchCase.Text = "Match Case";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolbarBtnResetHits
            // 
            this.toolbarBtnResetHits.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarBtnResetHits.Image = ((System.Drawing.Image)(resources.GetObject("toolbarBtnResetHits.Image")));
            this.toolbarBtnResetHits.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbarBtnResetHits.Name = "toolbarBtnResetHits";
            this.toolbarBtnResetHits.Size = new System.Drawing.Size(97, 22);
            this.toolbarBtnResetHits.Text = "Reset Highlights";
            this.toolbarBtnResetHits.Click += new System.EventHandler(this.toolBarBtnResetHits_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolbarBtnOpenPolicy
            // 
            this.toolbarBtnOpenPolicy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarBtnOpenPolicy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbarBtnOpenPolicy.Name = "toolbarBtnOpenPolicy";
            this.toolbarBtnOpenPolicy.Size = new System.Drawing.Size(75, 22);
            this.toolbarBtnOpenPolicy.Text = "Open Policy";
            this.toolbarBtnOpenPolicy.Click += new System.EventHandler(this.toolbarBtnOpenPolicy_Click);
            // 
            // toolbarBtnOpenClassification
            // 
            this.toolbarBtnOpenClassification.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarBtnOpenClassification.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbarBtnOpenClassification.Name = "toolbarBtnOpenClassification";
            this.toolbarBtnOpenClassification.Size = new System.Drawing.Size(113, 22);
            this.toolbarBtnOpenClassification.Text = "Open Classification";
            this.toolbarBtnOpenClassification.Click += new System.EventHandler(this.toolbarBtnOpenClassification_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // fileTypesImageList
            // 
            this.fileTypesImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.fileTypesImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.fileTypesImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // gridClassificationDetails
            // 
            this.gridClassificationDetails.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this.gridBagPanelBottomRight.SetConstraints(this.gridClassificationDetails, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(3, 3, 3, 3), 0, 0, false));
            this.gridClassificationDetails.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gridClassificationDetails.Location = new System.Drawing.Point(3, 3);
            this.gridBagPanelBottomRight.SetMinimumSize(this.gridClassificationDetails, new System.Drawing.Size(636, 0));
            this.gridClassificationDetails.Name = "gridClassificationDetails";
            this.gridBagPanelBottomRight.SetPreferredSize(this.gridClassificationDetails, new System.Drawing.Size(636, 180));
            this.gridClassificationDetails.Size = new System.Drawing.Size(630, 174);
            this.gridClassificationDetails.TabIndex = 9;
            // 
            // DataViewCtl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this.Controls.Add(this.pnlControlsContainer);
            this.Controls.Add(this.toolBarTop);
            this.Name = "DataViewCtl";
            this.Size = new System.Drawing.Size(990, 594);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DataViewCtl_KeyDown);
            this.pnlBottomRight.ResumeLayout(false);
            this.pnlBottomLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeDataItems)).EndInit();
            this.ctxMenuFile_.ResumeLayout(false);
            this.pnlViewerPanelContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagDataViewCtl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagPanelBottomLeft)).EndInit();
            this.dataView_pnlBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagPanelBottomRight)).EndInit();
            this.pnlControlsContainer.ResumeLayout(false);
            this.toolBarTop.ResumeLayout(false);
            this.toolBarTop.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Caltavex.UI.Common.Controls.Basic.CustomizeSplitter splitterDataViewBottom;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel dataView_panelViewer;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagDataViewCtl;
        private System.Windows.Forms.Panel pnlViewerPanelContainer;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagPanelBottomRight;
        private System.Windows.Forms.Panel pnlBottomRight;
        private System.Windows.Forms.Panel pnlBottomLeft;
        private Syncfusion.Windows.Forms.Tools.MultiColumnTreeView.MultiColumnTreeView treeDataItems;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagPanelBottomLeft;
        private System.Windows.Forms.Panel dataView_pnlBottom;
        private System.Windows.Forms.Panel pnlControlsContainer;
        private Caltavex.UI.Common.Controls.Basic.CustomizeSplitter horizontalSplitter;
        private System.Windows.Forms.ToolStripButton toolbarBtnOpen;
        private System.Windows.Forms.ToolStripButton toolbarBtnHighlightMatches;
        private System.Windows.Forms.ToolStripLabel toolbarLblZoom;
        private System.Windows.Forms.ToolStripButton toolbarBtnFindText;
        private System.Windows.Forms.ToolStripButton toolbarBtnFindNextMatch;
        private System.Windows.Forms.ToolStrip toolBarTop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton toolbarBtnOpenPolicy;
        private System.Windows.Forms.ToolStripButton toolbarBtnOpenClassification;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ImageList fileTypesImageList;
        private System.Windows.Forms.ToolStripButton toolbarBtnExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripTextBox toolBarTxtFindText;
        private System.Windows.Forms.ToolStripSplitButton toolBarFindOptionsDropDown;
        private System.Windows.Forms.ToolStripMenuItem toolbarFindOptionMatchCase;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private ClassificationDetailsGrid gridClassificationDetails;
        private System.Windows.Forms.ToolStripButton toolbarBtnResetHits;
        private System.Windows.Forms.ContextMenuStrip ctxMenuFile_;
        private System.Windows.Forms.ToolStripMenuItem miOpen;
        private System.Windows.Forms.ToolStripMenuItem miSaveAs;
    }
}
