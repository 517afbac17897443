/*
 * Shows the application items of the policy manager's application definition as a checkable list
 * and hands back the ones the user checked. A caller constructs the form, calls Init to store the
 * policy and resource managers, set the captions and fill the grid, then shows it and reads
 * GetSelectedGroups. Each row keeps the item id in its Tag and the item name in its Description
 * cell. A click on a checkbox cell flips the value of the grid's current row. ResizeGridColumns
 * runs on every grid resize and once after filling, so the checkbox column keeps a fixed width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Xceed.Grid.Viewers;
using Xceed.UI;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    /// <summary>
    /// The form keeps no selection list of its own; the checkbox cell values in _grid are the
    /// selection, and GetSelectedGroups reads them back.
    /// </summary>
    public class ApplicationGroupPicker : Form
    {
        #region Localizable strings

        /// <summary>
        /// These are resource keys, not display text.
        /// </summary>
        private abstract class Strings {
            public const string ApplicationGroupPicker_Title = "ApplicationGroupPicker_Title";
            public const string ApplicationGroupPicker_Description = "ApplicationGroupPicker_Description";
            public const string ApplicationGroupPicker_ListColumnTitle = "ApplicationGroupPicker_ListColumnTitle";
            public const string ApplicationGroupPicker_Note = "ApplicationGroupPicker_Note";
            public const string OK = "OK";
            public const string Cancel = "Cancel";
        }

        #endregion Localizable strings

        /// <summary>
        /// Both fields stay null until Init runs, and Localize and FillApplicationGroups read them.
        /// </summary>
        private ResourceManager resourceManager_;
        private IPolicyManager policyMgr_;

        /// <summary>
        /// Public, static and writable, so a new value reaches every picker at its next column
        /// resize.
        /// </summary>
        public static int checkBoxWidth_ = 30;

        public ApplicationGroupPicker()
        {
            // The designer code builds the grid with no columns; Init adds the columns and rows.
            InitializeComponent();
        }

        #region Gui initialization

        /// <summary>
        /// Lists every application, with none excluded.
        /// </summary>
        public void Init(IPolicyManager pm, ResourceManager rm)
        {
            // With an empty list the disabled-id dictionary is empty, and only the value check in
            // FillApplicationGroups drops items.
            Init(pm, rm, new List<object>());
        }

        /// <summary>
        /// Call this before showing the form. The fields are set first because Localize and
        /// FillApplicationGroups read them. Rows whose id is in disabledGroups are not listed.
        /// </summary>
        public void Init(IPolicyManager pm, ResourceManager rm, ICollection<object> disabledGroups)
        {
            resourceManager_ = rm;
            policyMgr_ = pm;

            // This replaces the font set in InitializeComponent.
            _lblTop.Font = LocalizationUtils.LargeFont;
            Localize();
            FillApplicationGroups(disabledGroups);
            // This replaces the general help topic assigned in InitializeComponent.
            _buttonHelp.HelpTopic = HelpTopics.PolicyWorld.InspectorPolicy.AddApplicationGroup;
        }

        #endregion Gui initialization

        #region Localization methods

        /// <summary>
        /// Only the buttons, the title and the top label are set here; the list column title is set
        /// once in FillApplicationGroups, so calling Localize again leaves it unchanged.
        /// </summary>
        public void Localize()
        {
            _buttonOK.Text = LocalizationUtils.GetString(resourceManager_, Strings.OK);
            _buttonCancel.Text = LocalizationUtils.GetString(resourceManager_, Strings.Cancel);
            Text = LocalizationUtils.GetString(resourceManager_, Strings.ApplicationGroupPicker_Title);
            _lblTop.Text = LocalizationUtils.GetString(resourceManager_, Strings.ApplicationGroupPicker_Description);
        }

        #endregion Localization methods

        #region Methods

        /// <summary>
        /// Maps the id of each checked row to its name. Returns an empty dictionary when nothing is
        /// checked.
        /// </summary>
        public IDictionary<object, string> GetSelectedGroups()
        {
            IDictionary<object, string> res = new Dictionary<object, string>();
            // Before Init the grid has no rows, so the loop does nothing and the result is empty.
            foreach (DataRow dr in _grid.DataRows)
            {
                // The unboxing cast relies on every row's checkbox value being set to false when
                // the row is created.
                if ((bool)dr.Cells["Editors"].Value)
                {
                    // Add throws on a repeated Tag. This dictionary uses default equality on the
                    // id objects, not PolicyIdEqualityComparer.
                    res.Add(dr.Tag, dr.Cells["Description"].Value.ToString());
                }
            }
            return res;
        }

        #endregion Methods

        /// <summary>
        /// The checkbox column stays at checkBoxWidth_ and Description takes the rest. For example,
        /// a display width of 512 gives 30 and 482.
        /// </summary>
        private void ResizeGridColumns(object sender, EventArgs e)
        {
            // Both the Resize event and the direct call from FillApplicationGroups pass _grid; a
            // sender of another type makes this cast throw.
            GridControl gc = (GridControl)sender;
            int gridWidth = gc.DisplayRectangle.Width;
            // A Resize can arrive before FillApplicationGroups adds the columns, and this check
            // skips it.
            if (_grid.Columns.Count > 0)
            {
                gc.Columns[0].Width = checkBoxWidth_;
                gc.Columns[1].Width = gridWidth - checkBoxWidth_;
            }
        }

        private void FillApplicationGroups(ICollection<object> disabledGroups)
        {
            // These column names must match the cell lookups in FillApplicationGroups and
            // GetSelectedGroups.
            Column col = new Column("Editors", typeof(bool));
            _grid.Columns.Add(col);
            Column col2 = new Column("Description", typeof(string));
            col2.Title = LocalizationUtils.GetString(resourceManager_, Strings.ApplicationGroupPicker_ListColumnTitle);
            _grid.Columns.Add(col2);
            ControlUtils.SetGridStyle(_grid);

            bool hasMoreChunks;
            UInt32 moreChunksChunkID;

            // The metadata found for the reserved application definition is what the chunk request
            // below needs.
            var definition = policyMgr_.GetDefMetadata(ReservedDefinitions.ApplicationDefinition);
            // Only the first chunk is requested, with a size of 1000 items.
            IEnumerable<DefItem> dels = policyMgr_.GetAllDefItemsFirstChunk(definition, 1000, null, out hasMoreChunks, out moreChunksChunkID);
            // The comparer decides which ids count as equal. The indexer below means duplicate ids
            // collapse into one key instead of throwing. A null collection throws here.
            Dictionary<object, bool> disabledGroupsDic = new Dictionary<object, bool>(disabledGroups.Count, new PolicyIdEqualityComparer());
            foreach (var disabledGroupId in disabledGroups)
                disabledGroupsDic[disabledGroupId] = true;

            // Each item that passes both checks becomes one row, added in the order the chunk
            // yields the items.
            foreach (DefItem di in dels)
            {
                // remove shadow inspector binary application
                if (di.Value == 1073741848ul.ToString())
                    continue;

                // Do not add disabled groups
                if (disabledGroupsDic.ContainsKey(di.Id))
                    continue;
                
                DataRow dr = _grid.DataRows.AddNew();
                dr.Cells["Editors"].ReadOnly = false;
                dr.Cells["Editors"].HorizontalAlignment = Xceed.Grid.HorizontalAlignment.Center;
                dr.Cells["Editors"].VerticalAlignment = Xceed.Grid.VerticalAlignment.Center;
                dr.Cells["Editors"].CellEditorManager = new CheckBoxEditor();
                dr.Cells["Editors"].CellViewerManager = new CheckBoxViewer();
                // The handler is attached to each row's checkbox cell, but it flips the grid's
                // current row and ignores the sender.
                dr.Cells["Editors"].Click += new EventHandler(this.ApplicationSelection_Click);
                dr.Cells["Editors"].Value = false;
                dr.Cells["Description"].Value = di.Name;
                // GetSelectedGroups uses this name as the value stored under the row's id.
                dr.Cells["Description"].ReadOnly = true;
                // GetSelectedGroups returns the Tag as the key.
                dr.Tag = di.Id;
                // This commits the new row to the grid.
                dr.EndEdit();
            }
            // This is called directly because the columns are added after the grid has its size,
            // so no Resize may follow.
            ResizeGridColumns(_grid, null);

            // This is turned on only after every row is added.
            _grid.AllowCellNavigation = true;
        }

        private void ApplicationSelection_Click(object sender, EventArgs e)
        {
            // Worked example: a row shown unchecked holds false, one click stores true and a
            // second click stores false again.
            DataRow dr = (DataRow)_grid.CurrentRow;
            // This toggles column 0 of the current row, so "Editors" must stay the first column
            // added.
            dr.Cells[0].Value = !((bool)dr.Cells[0].Value);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private Xceed.Grid.GridControl _grid;
        private Xceed.Grid.DataRow dataRowTemplate1;
        private Xceed.Grid.GroupByRow groupByRow1;
        private Xceed.Grid.ColumnManagerRow columnManagerRow1;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _subButtonsPanel;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _layoutDummyLabel;
        private Caltavex.UI.Common.Controls.Basic.HelpButton _buttonHelp;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonOK;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton _buttonCancel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Form;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_subButtons;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel _lblTop;

        /// <summary>
        /// components holds the two GridBagLayout objects. The base class disposes the child
        /// controls.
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
        /// GB_Form stacks the top label in row 0, the grid in row 1 and the button panel in row 3.
        /// The grid's vertical weight of 1 gives it all spare height. Inside the panel,
        /// GB_subButtons puts Help, the empty label, OK and Cancel in columns 0 to 3. The empty
        /// label has a horizontal weight of 1, so it takes the slack and pushes OK and Cancel to
        /// the right edge. The DialogResult set on OK and Cancel closes the form when it is shown
        /// modally.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationGroupPicker));
            this._grid = new Xceed.Grid.GridControl();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.groupByRow1 = new Xceed.Grid.GroupByRow();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.GB_Form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._lblTop = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._subButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._layoutDummyLabel = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._buttonHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._buttonOK = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._buttonCancel = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.GB_subButtons = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).BeginInit();
            this._subButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GB_subButtons)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this.GB_Form.SetConstraints(this._grid, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 10), 0, 0, false));
            this._grid.DataRowTemplate = this.dataRowTemplate1;
            this._grid.FixedHeaderRows.Add(this.groupByRow1);
            this._grid.FixedHeaderRows.Add(this.columnManagerRow1);
            this._grid.Location = new System.Drawing.Point(10, 44);
            this.GB_Form.SetMinimumSize(this._grid, new System.Drawing.Size(560, 225));
            this._grid.Name = "_grid";
            this.GB_Form.SetPreferredSize(this._grid, new System.Drawing.Size(560, 225));
            this._grid.Size = new System.Drawing.Size(512, 237);
            this._grid.TabIndex = 0;
            this._grid.Resize += new System.EventHandler(this.ResizeGridColumns);
            // 
            // groupByRow1
            // 
            this.groupByRow1.Visible = false;
            // 
            // columnManagerRow1
            // 
            this.columnManagerRow1.Visible = false;
            // 
            // GB_Form
            // 
            this.GB_Form.ContainerControl = this;
            // 
            // _lblTop
            // 
            this._lblTop.AutoSize = true;
            this.GB_Form.SetConstraints(this._lblTop, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
            this._lblTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._lblTop.Location = new System.Drawing.Point(10, 10);
            this._lblTop.Name = "_lblTop";
            this._lblTop.Size = new System.Drawing.Size(409, 24);
            this._lblTop.TabIndex = 4;
            this._lblTop.Text = "Select the application group you wish to control:";
            // 
            // _subButtonsPanel
            // 
            this.GB_Form.SetConstraints(this._subButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.South, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
            this._subButtonsPanel.Controls.Add(this._layoutDummyLabel);
            this._subButtonsPanel.Controls.Add(this._buttonHelp);
            this._subButtonsPanel.Controls.Add(this._buttonOK);
            this._subButtonsPanel.Controls.Add(this._buttonCancel);
            this._subButtonsPanel.Location = new System.Drawing.Point(10, 291);
            this.GB_Form.SetMinimumSize(this._subButtonsPanel, new System.Drawing.Size(512, 32));
            this._subButtonsPanel.Name = "_subButtonsPanel";
            this._subButtonsPanel.PreferredSize = new System.Drawing.Size(512, 32);
            this.GB_Form.SetPreferredSize(this._subButtonsPanel, new System.Drawing.Size(512, 32));
            this._subButtonsPanel.Size = new System.Drawing.Size(512, 32);
            this._subButtonsPanel.TabIndex = 3;
            this._subButtonsPanel.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // _layoutDummyLabel
            // 
            this._layoutDummyLabel.AutoSize = true;
            this.GB_subButtons.SetConstraints(this._layoutDummyLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._layoutDummyLabel.Location = new System.Drawing.Point(22, 9);
            this.GB_subButtons.SetMinimumSize(this._layoutDummyLabel, new System.Drawing.Size(0, 13));
            this._layoutDummyLabel.Name = "_layoutDummyLabel";
            this.GB_subButtons.SetPreferredSize(this._layoutDummyLabel, new System.Drawing.Size(0, 13));
            this._layoutDummyLabel.Size = new System.Drawing.Size(0, 13);
            this._layoutDummyLabel.TabIndex = 0;
            // 
            // _buttonHelp
            // 
            this.GB_subButtons.SetConstraints(this._buttonHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
            this._buttonHelp.HelpTopic = "HelpTopics_General_Base";
            this._buttonHelp.Location = new System.Drawing.Point(0, 5);
            this._buttonHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this._buttonHelp.Name = "_buttonHelp";
            this._buttonHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
            this._buttonHelp.Pressed = false;
            this._buttonHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
            this._buttonHelp.Size = new System.Drawing.Size(22, 22);
            this._buttonHelp.TabIndex = 2;
            // 
            // _buttonOK
            // 
            this._buttonOK.AutoSize = true;
            this.GB_subButtons.SetConstraints(this._buttonOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._buttonOK.HGap = 15;
            this._buttonOK.Location = new System.Drawing.Point(390, 4);
            this._buttonOK.Name = "_buttonOK";
            this._buttonOK.Size = new System.Drawing.Size(50, 24);
            this._buttonOK.TabIndex = 20;
            this._buttonOK.Text = "OK";
            this._buttonOK.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // _buttonCancel
            // 
            this._buttonCancel.AutoSize = true;
            this.GB_subButtons.SetConstraints(this._buttonCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.HGap = 15;
            this._buttonCancel.Location = new System.Drawing.Point(440, 4);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(72, 24);
            this._buttonCancel.TabIndex = 30;
            this._buttonCancel.Text = "Cancel";
            this._buttonCancel.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // GB_subButtons
            // 
            this.GB_subButtons.ContainerControl = this._subButtonsPanel;
            // 
            // ApplicationGroupPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(532, 323);
            this.Controls.Add(this._lblTop);
            this.Controls.Add(this._subButtonsPanel);
            this.Controls.Add(this._grid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "ApplicationGroupPicker";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ApplicationGroupPicker";
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).EndInit();
            this._subButtonsPanel.ResumeLayout(false);
            this._subButtonsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GB_subButtons)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
