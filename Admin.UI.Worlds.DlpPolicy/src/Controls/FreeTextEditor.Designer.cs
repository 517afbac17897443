namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls
{
    partial class FreeTextEditor
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelDummy;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Top;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _layoutTop;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Control;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _panelBottom;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _labelDummyBottom;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Bottom;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonDelete;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonEdit;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _layoutGrid;
        private Xceed.Grid.GridControl _grid;
        private Xceed.Grid.Column columnFreeText;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Grid;
        private Xceed.Grid.DataRow dataRowTemplate1;
        private Xceed.Grid.DataCell celldataRowTemplate1column1;
        private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        private Xceed.Grid.ColumnManagerCell cellcolumnManagerRow1column1;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonAdd;
        private Xceed.Editors.WinTextBox _texboxFreeText;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelDummy = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._panelBottom = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._labelDummyBottom = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._buttonDelete = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._buttonEdit = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._buttonAdd = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._layoutTop = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._texboxFreeText = new Xceed.Editors.WinTextBox();
            this.GB_Top = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GB_Bottom = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GB_Grid = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._layoutGrid = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._grid = new Xceed.Grid.GridControl();
            this.columnFreeText = new Xceed.Grid.Column();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.celldataRowTemplate1column1 = new Xceed.Grid.DataCell();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.cellcolumnManagerRow1column1 = new Xceed.Grid.ColumnManagerCell();
            this.GB_Control = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._panelBottom.SuspendLayout();
            this._layoutTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._texboxFreeText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Top)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Bottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Grid)).BeginInit();
            this._layoutGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Control)).BeginInit();
            this.SuspendLayout();
            // 
            // labelDummy
            // 
            this.labelDummy.AutoSize = true;
            this.GB_Top.SetConstraints(this.labelDummy, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelDummy.Location = new System.Drawing.Point(0, 0);
            this.labelDummy.Name = "labelDummy";
            this.labelDummy.Size = new System.Drawing.Size(0, 13);
            this.labelDummy.TabIndex = 2;
            // 
            // _panelBottom
            // 
            this.GB_Control.SetConstraints(this._panelBottom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._panelBottom.Controls.Add(this._labelDummyBottom);
            this._panelBottom.Controls.Add(this._buttonDelete);
            this._panelBottom.Controls.Add(this._buttonEdit);
            this._panelBottom.Location = new System.Drawing.Point(0, 287);
            this.GB_Control.SetMinimumSize(this._panelBottom, new System.Drawing.Size(562, 29));
            this._panelBottom.Name = "_panelBottom";
            this.GB_Control.SetPreferredSize(this._panelBottom, new System.Drawing.Size(562, 29));
            this._panelBottom.PreferredSize = new System.Drawing.Size(562, 29);
            this._panelBottom.Size = new System.Drawing.Size(562, 29);
            this._panelBottom.TabIndex = 5;
            // 
            // _labelDummyBottom
            // 
            this._labelDummyBottom.AutoSize = true;
            this.GB_Bottom.SetConstraints(this._labelDummyBottom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._labelDummyBottom.Location = new System.Drawing.Point(124, 8);
            this.GB_Bottom.SetMinimumSize(this._labelDummyBottom, new System.Drawing.Size(0, 13));
            this._labelDummyBottom.Name = "_labelDummyBottom";
            this.GB_Bottom.SetPreferredSize(this._labelDummyBottom, new System.Drawing.Size(0, 13));
            this._labelDummyBottom.Size = new System.Drawing.Size(0, 13);
            this._labelDummyBottom.TabIndex = 16;
            // 
            // _buttonDelete
            // 
            this._buttonDelete.AutoSize = true;
            this.GB_Bottom.SetConstraints(this._buttonDelete, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonDelete.HGap = 15;
            this._buttonDelete.Location = new System.Drawing.Point(55, 3);
            this._buttonDelete.Name = "_buttonDelete";
            this._buttonDelete.Size = new System.Drawing.Size(69, 23);
            this._buttonDelete.TabIndex = 15;
            this._buttonDelete.Text = "Delete";
            this._buttonDelete.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this._buttonDelete.Click += new System.EventHandler(this._buttonDelete_Click);
            // 
            // _buttonEdit
            // 
            this._buttonEdit.AutoSize = true;
            this.GB_Bottom.SetConstraints(this._buttonEdit, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonEdit.HGap = 15;
            this._buttonEdit.Location = new System.Drawing.Point(0, 3);
            this._buttonEdit.Name = "_buttonEdit";
            this._buttonEdit.Size = new System.Drawing.Size(55, 23);
            this._buttonEdit.TabIndex = 14;
            this._buttonEdit.Text = "Edit";
            this._buttonEdit.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this._buttonEdit.Click += new System.EventHandler(this._buttonEdit_Click);
            // 
            // _buttonAdd
            // 
            this._buttonAdd.AutoSize = true;
            this.GB_Top.SetConstraints(this._buttonAdd, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonAdd.HGap = 15;
            this._buttonAdd.Location = new System.Drawing.Point(507, 10);
            this._buttonAdd.Name = "_buttonAdd";
            this._buttonAdd.Size = new System.Drawing.Size(55, 23);
            this._buttonAdd.TabIndex = 3;
            this._buttonAdd.Text = "Add";
            this._buttonAdd.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this._buttonAdd.Click += new System.EventHandler(this._buttonAdd_Click);
            // 
            // _layoutTop
            // 
            this.GB_Control.SetConstraints(this._layoutTop, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._layoutTop.Controls.Add(this._buttonAdd);
            this._layoutTop.Controls.Add(this.labelDummy);
            this._layoutTop.Controls.Add(this._texboxFreeText);
            this._layoutTop.Location = new System.Drawing.Point(0, 0);
            this.GB_Control.SetMinimumSize(this._layoutTop, new System.Drawing.Size(562, 43));
            this._layoutTop.Name = "_layoutTop";
            this.GB_Control.SetPreferredSize(this._layoutTop, new System.Drawing.Size(562, 43));
            this._layoutTop.PreferredSize = new System.Drawing.Size(562, 43);
            this._layoutTop.Size = new System.Drawing.Size(562, 43);
            this._layoutTop.TabIndex = 4;
            // 
            // _texboxFreeText
            // 
            this.GB_Top.SetConstraints(this._texboxFreeText, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._texboxFreeText.DropDownButton = null;
            this._texboxFreeText.Location = new System.Drawing.Point(0, 10);
            this.GB_Top.SetMinimumSize(this._texboxFreeText, new System.Drawing.Size(466, 23));
            this._texboxFreeText.Name = "_texboxFreeText";
            this.GB_Top.SetPreferredSize(this._texboxFreeText, new System.Drawing.Size(466, 23));
            this._texboxFreeText.Size = new System.Drawing.Size(507, 23);

            // get the Textbox (a basic .NET Control) from WinTextboxBase 
            ((Xceed.Editors.WinTextBoxBase)(this._texboxFreeText)).TextBoxArea.Name = "";
            ((Xceed.Editors.WinTextBoxBase)(this._texboxFreeText)).TextBoxArea.TabIndex = 0;
            this._texboxFreeText.TabIndex = 0;
            this.GB_Top.ContainerControl = this._layoutTop;
            this.GB_Bottom.ContainerControl = this._panelBottom;
            this.GB_Grid.ContainerControl = this._layoutGrid;
            // 
            // _layoutGrid
            // 
            this.GB_Control.SetConstraints(this._layoutGrid, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._layoutGrid.Controls.Add(this._grid);
            this._layoutGrid.Location = new System.Drawing.Point(0, 43);
            this.GB_Control.SetMinimumSize(this._layoutGrid, new System.Drawing.Size(562, 244));
            this._layoutGrid.Name = "_layoutGrid";
            this.GB_Control.SetPreferredSize(this._layoutGrid, new System.Drawing.Size(562, 244));
            this._layoutGrid.PreferredSize = new System.Drawing.Size(562, 244);
            this._layoutGrid.Size = new System.Drawing.Size(562, 244);
            this._layoutGrid.TabIndex = 3;
            // 
            // _grid
            // 
            this._grid.AllowCellNavigation = true;
            this._grid.CellEditorDisplayConditions = ((Xceed.Grid.CellEditorDisplayConditions)(Xceed.Grid.CellEditorDisplayConditions.Always));
            this._grid.Columns.Add(this.columnFreeText);
            this.GB_Grid.SetConstraints(this._grid, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._grid.DataRowTemplate = this.dataRowTemplate1;
            this._grid.FixedHeaderRows.Add(this.columnManagerRow1);
            this._grid.Location = new System.Drawing.Point(0, 0);
            this.GB_Grid.SetMinimumSize(this._grid, new System.Drawing.Size(497, 231));
            this._grid.Name = "_grid";
            this.GB_Grid.SetPreferredSize(this._grid, new System.Drawing.Size(497, 231));
            this._grid.RowSelectorPane.Visible = false;
            this._grid.ScrollBars = Xceed.Grid.GridScrollBars.Vertical;
            this._grid.Size = new System.Drawing.Size(562, 244);
            this._grid.SortedColumns.AddRange(new Xceed.Grid.Column[] {
            this.columnFreeText});
            this._grid.TabIndex = 0;
            this._grid.Resize += new System.EventHandler(this._grid_Resize);
            // 
            // columnFreeText
            // 
            this.columnFreeText.SortDirection = Xceed.Grid.SortDirection.Ascending;
            this.columnFreeText.Title = "FreeText";
            this.columnFreeText.VisibleIndex = 0;
            this.columnFreeText.Width = 389;
            this.columnFreeText.Initialize("keyword", typeof (string));
            // 
            // dataRowTemplate1
            // 
            this.dataRowTemplate1.Cells.Add(this.celldataRowTemplate1column1);
            this.dataRowTemplate1.HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Left;
            this.dataRowTemplate1.MinHeight = 20;
            // 
            // celldataRowTemplate1column1
            // 
            this.celldataRowTemplate1column1.ValueChanged += new System.EventHandler(this.celldataRowTemplate1column1_ValueChanged);
            this.celldataRowTemplate1column1.Initialize("keyword");
            // 
            // columnManagerRow1
            // 
            this.columnManagerRow1.BackColor = System.Drawing.SystemColors.Window;
            this.columnManagerRow1.Cells.Add(this.cellcolumnManagerRow1column1);
            this.columnManagerRow1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.columnManagerRow1.RowSelector.Visible = false;
            this.columnManagerRow1.Visible = true;
            // 
            // cellcolumnManagerRow1column1
            // 
            this.cellcolumnManagerRow1column1.Initialize("keyword");
            this.GB_Control.ContainerControl = this;
            // 
            // FreeTextEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panelBottom);
            this.Controls.Add(this._layoutTop);
            this.Controls.Add(this._layoutGrid);
            this.Name = "FreeTextEditor";
            this.Size = new System.Drawing.Size(562, 316);
            this._panelBottom.ResumeLayout(false);
            this._panelBottom.PerformLayout();
            this._layoutTop.ResumeLayout(false);
            this._layoutTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._texboxFreeText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Top)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Bottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Grid)).EndInit();
            this._layoutGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Control)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
