/*
 * A user control that shows one setting. A bordered header sits above a grid with a single row,
 * which holds a description and an enum-valued action cell. Below the grid come an optional
 * checkbox and an optional note. A GridBagLayout stacks these in rows 0 to 3. Init has to be
 * called to fill the grid, and ShowCheckBox to show the checkbox. The grid's two columns are
 * divided 70/30 each time the control loads or is resized.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.HardDiskEncryption
{
    public class HeadredSingleSettingBox : UserControl, Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation
    {
        #region Data
        /// <summary>
        /// Null until Init runs, which is why _SetGridColumnWidth checks both columns.
        /// </summary>
        ExtendedGrdControl.Column _descriptionColumn;
        ExtendedGrdControl.Column _actionColumn;
        #endregion

        #region ctor
        public HeadredSingleSettingBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the grid inside a layout suspension. The action column takes its choices from
        /// optionInEnum, each with a localized label, and valueInGrid becomes the one row's current
        /// value. Edits are reported through cellValueChangedEvent.
        /// </summary>
        public void Init(string headerText,
                            string descriptionColumnText, string actionColumnText,
                            string descriptionRowText, string NoteText,
                            Type optionsEnum, object[] optionInEnum, string[] localizationsOfEnumValues,
                            object valueInGrid,
                            EventHandler<ExtendedGrdControl.GridEventArgs> cellValueChangedEvent)
        {
            _lblBorderedHeader.Caption = headerText;

            // Only string.Empty hides the note. Any other value, null included, is assigned as its
            // text.
            if (NoteText == string.Empty)
            {
                _lblNote.Visible = false;
            }
            else
            {
                _lblNote.Text = NoteText;
            }

            _settingGrid.SuspendLayout();
            _settingGrid.ClearData();
            _descriptionColumn = new ExtendedGrdControl.Column(descriptionColumnText, typeof(string));
            _actionColumn = new ExtendedGrdControl.Column(actionColumnText, optionsEnum, optionInEnum, localizationsOfEnumValues, null);
            _settingGrid.Columns.Add(_descriptionColumn);
            _settingGrid.Columns.Add(_actionColumn);
            _settingGrid.AddRow(0, descriptionRowText, valueInGrid);
            _settingGrid.Initialize();
            _settingGrid.CellValueChanged += cellValueChangedEvent;
            _settingGrid.ResumeLayout();
        }

        public void ShowCheckBox(string checkboxText, bool initialValue, EventHandler checkChangedEvent)
        {
            _checkboxAuxilery.Visible = true;
            _checkboxAuxilery.Text = checkboxText;
            _checkboxAuxilery.CheckState = (initialValue ? CheckState.Checked : CheckState.Unchecked);
            // The handler is subscribed after the initial state is set, so setting that state does
            // not call it.
            _checkboxAuxilery.CheckedChanged += checkChangedEvent;
        }

        /// <summary>
        /// Splits the grid width 70/30, with a 2-pixel allowance. Example: a width of 407 gives
        /// Convert.ToInt32(284.9) = 285 for the description column and 407 - 285 - 2 = 120 for the
        /// action column.
        /// </summary>
        private void _SetGridColumnWidth()
        {
            if (_descriptionColumn != null && _actionColumn != null)
            {
                _descriptionColumn.Width = System.Convert.ToInt32(_settingGrid.Width * 0.7);
                _actionColumn.Width = _settingGrid.Width - _descriptionColumn.Width - 2;
            }
        }
        #endregion

        #region Event handlers

        private void HeadredSingleSettingBox_Resize(object sender, EventArgs e)
        {
            _SetGridColumnWidth();
        }

        private void HeadredSingleSettingBox_Load(object sender, EventArgs e)
        {
            _SetGridColumnWidth();
        }

        #endregion

        #region IProvideLayoutInformation Members

        Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.MinimumSize
        {
            get
            {
                // Reports the current size as the minimum, so the layout manager won't shrink the
                // control below its present size.
                return this.Size;
            }
        }

        System.Drawing.Size Syncfusion.Windows.Forms.Tools.IProvideLayoutInformation.PreferredSize
        {
            get
            {
                // Preferred size is the inner layout's preferred size plus its horizontal margins
                // and its top and bottom margins.
                int width, height;

                Size gblPreferredSize = _gblControl.PreferredLayoutSize();
                width = gblPreferredSize.Width +
                    _gblControl.HorzFarMargin + _gblControl.HorzNearMargin;
                height = _gblControl.PreferredLayoutSize().Height +
                    _gblControl.TopMargin + _gblControl.BottomMargin;

                return new Size(width, height);
            }
        }

        #endregion

        #region Desiner settings
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _gblControl;
        private Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel _lblBorderedHeader;
        private ExtendedGrdControl _settingGrid;
        private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel _lblNote;
        private Caltavex.UI.Common.Controls.Layout.LayoutCheckBox _checkboxAuxilery;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The container holds _gblControl, which was created with it in
                // InitializeComponent.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._gblControl = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._lblNote = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
            this._lblBorderedHeader = new Caltavex.UI.Common.Controls.Basic.BorderedLayoutLabel();
            this._settingGrid = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.ExtendedGrdControl();
            this._checkboxAuxilery = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._gblControl)).BeginInit();
            this.SuspendLayout();
            // 
            // _gblControl
            // 
            this._gblControl.ContainerControl = this;
            this._gblControl.SetConstraints(this._lblNote, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 0), 0, 0, false));
            this._lblNote.Location = new System.Drawing.Point(10, 94);
            this._gblControl.SetMinimumSize(this._lblNote, new System.Drawing.Size(407, 14));
            this._lblNote.Name = "_lblNote";
            this._gblControl.SetPreferredSize(this._lblNote, new System.Drawing.Size(407, 14));
            this._lblNote.Size = new System.Drawing.Size(407, 14);
            this._lblNote.TabIndex = 3;
            // 
            // _lblBorderedHeader
            // 
            this._lblBorderedHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(135)))), ((int)(((byte)(136)))), ((int)(((byte)(138)))));
            this._lblBorderedHeader.Caption = "Bordered Label";
            this._gblControl.SetConstraints(this._lblBorderedHeader, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._lblBorderedHeader.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._lblBorderedHeader.ForeColor = System.Drawing.Color.White;
            this._lblBorderedHeader.IsMostLeftLabel = false;
            this._lblBorderedHeader.Location = new System.Drawing.Point(0, 0);
            this._lblBorderedHeader.ManualModeMinSize = new System.Drawing.Size(50, 20);
            this._lblBorderedHeader.ManualModePrefSize = new System.Drawing.Size(50, 20);
            this._gblControl.SetMinimumSize(this._lblBorderedHeader, new System.Drawing.Size(50, 20));
            this._lblBorderedHeader.Name = "_lblBorderedHeader";
            this._lblBorderedHeader.NorthLineVisible = true;
            this._gblControl.SetPreferredSize(this._lblBorderedHeader, new System.Drawing.Size(50, 20));
            this._lblBorderedHeader.Size = new System.Drawing.Size(427, 20);
            this._lblBorderedHeader.SouthLineVisible = true;
            this._lblBorderedHeader.TabIndex = 0;
            this._lblBorderedHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _settingGrid
            // 
            this._gblControl.SetConstraints(this._settingGrid, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 0), 0, 0, false));
            this._settingGrid.EmptyGridDescription = "";
            this._settingGrid.EnableSelection = true;
            this._settingGrid.Location = new System.Drawing.Point(10, 30);
            this._settingGrid.MaxVisibleRows = 2;
            this._gblControl.SetMinimumSize(this._settingGrid, new System.Drawing.Size(407, 25));
            this._settingGrid.Name = "_settingGrid";
            this._gblControl.SetPreferredSize(this._settingGrid, new System.Drawing.Size(407, 25));
            this._settingGrid.ShowHeaders = true;
            this._settingGrid.Size = new System.Drawing.Size(407, 25);
            this._settingGrid.TabIndex = 1;
            // 
            // _checkboxAuxilery
            // 
            this._checkboxAuxilery.Checked = false;
            this._checkboxAuxilery.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this._gblControl.SetConstraints(this._checkboxAuxilery, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
            this._checkboxAuxilery.HGap = 6;
            this._checkboxAuxilery.Location = new System.Drawing.Point(10, 55);
            this._checkboxAuxilery.Name = "_checkboxAuxilery";
            this._checkboxAuxilery.PreferredSize = new System.Drawing.Size(407, 24);
            this._checkboxAuxilery.Size = new System.Drawing.Size(407, 24);
            this._checkboxAuxilery.TabIndex = 4;
            this._checkboxAuxilery.Text = "Call AddCheckBox() to make visible";
            this._checkboxAuxilery.Visible = false;
            // 
            // HeadredSingleSettingBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._checkboxAuxilery);
            this.Controls.Add(this._lblNote);
            this.Controls.Add(this._settingGrid);
            this.Controls.Add(this._lblBorderedHeader);
            this.MinimumSize = new System.Drawing.Size(200, 50);
            this.Name = "HeadredSingleSettingBox";
            this.Size = new System.Drawing.Size(427, 113);
            this.Load += new System.EventHandler(this.HeadredSingleSettingBox_Load);
            this.Resize += new System.EventHandler(this.HeadredSingleSettingBox_Resize);
            ((System.ComponentModel.ISupportInitialize)(this._gblControl)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
