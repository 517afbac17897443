/*
 * A modal dialog that lists classification rules from the policy manager in a grid and lets the
 * user pick one, with a combo that filters the list to built-in, custom or all rules. The caller
 * creates it, then calls Localize (which adds the grid columns and the filter items) and Init
 * (view mode and the initial id). Localize has to run before the form loads, because Load selects
 * the first filter item that Localize added. Selecting that item fires the change handler, which
 * fills the grid. Row selection updates SelectedClassification and the name label. The details
 * button or a cell double-click opens ClassificationForm and refills the grid when it returns OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Basic;
using Xceed.Grid;
using Caltavex.Utils.Resources;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Services;
using Caltavex.Utils;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Xceed.Editors;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl {
	public class ClassificationSelectionDialog : Form {

		#region constants
		/// <summary>
		/// Padding added below the filter drop-down list. With three items it is 3 × ItemHeight + 5
		/// pixels.
		/// </summary>
		private const int EXTRA_HEIGHT_ = 5;
		/// <summary>
		/// Grid column index that gets a double width share in ResizeGridColumns_.
		/// </summary>
		private const int FILTER_COLUMN_NAME_INDEX_ = 0;
		/// <summary>
		/// Position of the hidden int enum value inside each filter item's object[] values.
		/// </summary>
		private const int FILTER_COLUMN_TAG_INDEX_ = 1;
		#endregion

		#region Strings
		/// <summary>
		/// Resource keys. The enum member names double as keys through ToString(), and their int
		/// values are what the filter combo stores and later casts back.
		/// </summary>
		abstract class Strings {
			#region ClassificationSelectionDialog
			public const string ClassificationSelectionDialog_Title = "ClassificationSelectionDialog_Title";
			public const string ClassificationSelectionDialog_OK = "ClassificationSelectionDialog_OK";
			public const string ClassificationSelectionDialog_Cancel = "ClassificationSelectionDialog_Cancel";
			public const string ClassificationSelectionDialog_showLabel = "ClassificationSelectionDialog_showLabel";
			public const string ClassificationSelectionDialog_topLabel = "ClassificationSelectionDialog_topLabel";
			public const string ClassificationSelectionDialog_selectedLabel = "ClassificationSelectionDialog_selectedLabel";
			public const string ClassificationSelectionDialog_detailsBtn = "ClassificationSelectionDialog_detailsBtn";
			public enum ClassificationSelectionGridColumns {
				ClassificationSelectionGridColumns_Name,
				ClassificationSelectionGridColumns_Type
			}

			public enum ClassificationSelectionFilter {
				ClassificationSelectionFilter_Builtin,
				ClassificationSelectionFilter_Custom,
				ClassificationSelectionFilter_All
			}
			#endregion
		}
		#endregion

		#region Vars
		IPolicyManager policyManager_;
		System.Resources.ResourceManager resource_;
		/// <summary>
		/// Set only by grid_SelectedRowsChanged_. It is not reset when the grid is cleared or
		/// refiltered, because that handler returns early when no row is selected.
		/// </summary>
		ClassificationRule selectedClassification_;
		/// <summary>
		/// Checked with DlpPolicyUtils.CompareIds on every refill of the grid, so the matching row
		/// is reselected each time.
		/// </summary>
		object initialSelectionId_;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel centerPanel_;
		private System.Windows.Forms.Panel bottomPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout bottomGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOk_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel_;
		private Caltavex.UI.Common.Controls.Basic.HelpButton helpButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlPlaceHolder1_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel topLabel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout centerGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel showLabel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutComboBox filterComboBox_;
		private Xceed.Editors.WinButton dropDownButton1;
		private System.Windows.Forms.Panel selectedPanel_;
		private Xceed.Grid.GridControl grid_;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton detailsBtn_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout selectedPanelGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel selectedLabel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel1;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
		private System.Windows.Forms.Panel selectedClassificationPanel_;
		private System.Windows.Forms.Label selectedClassificationName_;
		# endregion

		#region CTor & Dtor

		public ClassificationSelectionDialog() {
			Init_();
		}
		#endregion

		#region public
		/// <summary>
		/// Also stores the resource manager that later row and details code reads. Each call adds
		/// two more grid columns and three more filter items.
		/// </summary>
		public void Localize(ResourceManager resource) {
			resource_ = resource;
			//set title
			Text = LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionDialog_Title);

			//set buttons
			btnOk_.Text = LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionDialog_OK);
			btnCancel_.Text = LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionDialog_Cancel);

			// set labels 
			showLabel_.Text = LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionDialog_showLabel);
			topLabel_.Text = LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionDialog_topLabel);
			selectedLabel_.Text = LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionDialog_selectedLabel);
			detailsBtn_.Text = LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionDialog_detailsBtn);

			//set grid columns
			Column nameColumn = new Column(LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionGridColumns.ClassificationSelectionGridColumns_Name.ToString()));
			grid_.Columns.Add(nameColumn);
			Column typeColumn = new Column(LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionGridColumns.ClassificationSelectionGridColumns_Type.ToString()));
			grid_.Columns.Add(typeColumn);
			// The Resize event only fires on later size changes, so the new columns get their
			// widths here.
			ResizeGridColumns_(grid_, null);

			AdjustFilterCombo_();
		}

		public ClassificationRule SelectedClassification {
			get {
				return selectedClassification_;
			}
		}
		#endregion

		#region Init

		/// <summary>
		/// View mode disables the grid and the filter but leaves the details button enabled. The id
		/// takes effect on the next PopulateGrid_, so calling this before Load makes the initial
		/// row selected.
		/// </summary>
		public void Init(bool viewMode, object initialClassificationId) {
			grid_.Enabled = !viewMode;
            filterComboBox_.Enabled = !viewMode;

			initialSelectionId_ = initialClassificationId;
		    helpButton_.HelpTopic = HelpTopics.PolicyWorld.Classification.SelectClassification;
		}
		#endregion

		#region private
		private void Init_() {
			InitializeComponent();
			ControlUtils.SetGridStyle(grid_);
			columnManagerRow1.AllowColumnReorder = false;
            grid_.SelectionMode = SelectionMode.One;
		}

		/// <summary>
		/// Looked up from the shared service registry on first use and cached for later calls.
		/// </summary>
		private IPolicyManager PolicyManager_ {
			get {
				if (policyManager_ == null) {
					IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
					policyManager_ = serviceRegistry.GetService<IPolicyManager>("PolicyManager");
				}
				return policyManager_;
			}
		}

		/// <summary>
		/// Splits the grid width into Count + 1 shares, less one pixel each, and the name column
		/// takes two shares. Example: width 400 with 2 columns gives 3 shares of 133, so each share
		/// becomes 132, giving name 264 and type 132. Widths smaller than the share count return
		/// early, which avoids zero or negative widths.
		/// </summary>
		private void ResizeGridColumns_(object sender, EventArgs e) {
			int numberOfVisibleColumns = grid_.Columns.Count + 1;

			int sumOfColWidths = grid_.DisplayRectangle.Width;
			if (sumOfColWidths < numberOfVisibleColumns) {
				return;
			}
			int isEqualColWidth = sumOfColWidths / numberOfVisibleColumns;
			int isLeftColWidth = isEqualColWidth - (1);
			if (grid_.Columns.Count > 0) {
				for (int colIndex = 0; colIndex < grid_.Columns.Count; colIndex++) {
					if (colIndex.Equals(FILTER_COLUMN_NAME_INDEX_)) {
						grid_.Columns[colIndex].Width = isLeftColWidth * 2;
					}
					else {
						grid_.Columns[colIndex].Width = isLeftColWidth;
					}
				}
			}
		}

		private void AdjustFilterCombo_() {
            // Each item is {display text, int enum value}, matching the combo's visible "Value"
            // column and hidden "Object" column. "All" is added first, so Items[0] in Load selects
            // all rules.
            filterComboBox_.Items.Add(new object[] { LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_All.ToString()), (int)Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_All });
            filterComboBox_.Items.Add(new object[] { LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_Builtin.ToString()), (int)Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_Builtin });
            filterComboBox_.Items.Add(new object[] { LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_Custom.ToString()), (int)Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_Custom });
            
			// this resize code is required following a function in syncfusion in InfogridComboBoxAdv
            filterComboBox_.DropDownControl.Width = filterComboBox_.TextBoxArea.Width + filterComboBox_.TextPadding.Right;
            // The list's single visible column is made as wide as the whole drop-down.
            filterComboBox_.DropDownControl.Columns[0].Width = filterComboBox_.DropDownControl.Width;
            int height = filterComboBox_.Items.Count * filterComboBox_.ItemHeight + EXTRA_HEIGHT_;
            filterComboBox_.DropDownControl.Height = height;
		}

		private void filterComboBox_SelectedItemChanged_(object sender, EventArgs e) {
            // Reads the hidden int from the selected item and casts it back to the filter enum.
            Strings.ClassificationSelectionFilter selectedFilter = (Strings.ClassificationSelectionFilter)((object[])filterComboBox_.SelectedItem.Values)[FILTER_COLUMN_TAG_INDEX_];
			PopulateGrid_(selectedFilter);
		}

		/// <summary>
		/// Clears the grid, fetches the full rule list again on each call, and adds only the rules
		/// that pass the filter. A filter value outside the three cases adds nothing.
		/// </summary>
		private void PopulateGrid_(Strings.ClassificationSelectionFilter filter) {
			grid_.DataRows.Clear();
			IList<ClassificationRule> classifications = DlpPolicyUtils.GetAllClassificationRules(PolicyManager_);
			foreach (ClassificationRule classification in classifications) {
				switch (filter) {
					case Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_Builtin:
						if (classification.BuiltIn) {
							AddClassificationToGrid_(classification);
						}
						break;
					case Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_Custom:
						if (!classification.BuiltIn) {
							AddClassificationToGrid_(classification);
						}
						break;
					case Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_All:
						AddClassificationToGrid_(classification);
						break;
				}
			}

			// Marks matching rows selected and the rest unselected. If the initial rule was
			// filtered out, no row ends up selected.
			if (initialSelectionId_ != null) {
				foreach(DataRow dataRow in grid_.DataRows) {
					// Tag holds the rule that AddClassificationToGrid_ attached to the row.
					ClassificationRule classification = dataRow.Tag as ClassificationRule;
					if (classification != null && DlpPolicyUtils.CompareIds(initialSelectionId_, classification.Id))
					{
						// select the row
						dataRow.IsSelected = true;
					}
					else
					{
						dataRow.IsSelected = false;
					}
				}
			}
		}

		/// <summary>
		/// Cell 0 gets the rule name. Cell 1 gets the localized "built-in" or "custom" text, which
		/// uses the same keys as the filter items.
		/// </summary>
		private void AddClassificationToGrid_(ClassificationRule classification) {
			DataRow newRow = grid_.DataRows.AddNew();
			newRow.Cells[0].Value = classification.Name;
			newRow.Cells[0].WordWrap = false;
			if (classification.BuiltIn) {
                newRow.Cells[1].Value = LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_Builtin.ToString());
			}
			else {
                newRow.Cells[1].Value = LocalizationUtils.GetString(resource_, Strings.ClassificationSelectionFilter.ClassificationSelectionFilter_Custom.ToString());
			}
			newRow.Cells[1].WordWrap = false;
			// The selection handler reads the rule back from this Tag.
			newRow.Tag = classification;
			newRow.ReadOnly = true;
			// Every cell's double-click opens the details of the current selection, not of the
			// clicked cell.
			foreach (DataCell cell in newRow.Cells) {
				cell.DoubleClick += new EventHandler(OpenClassificationDetails_);
			}
			// Commits the new row to the grid.
			newRow.EndEdit();
		}

		private void grid_SelectedRowsChanged_(object sender, EventArgs e) {
			// Clearing the rows can raise this event with nothing selected. Returning here keeps
			// the previous selection.
			if (grid_.SelectedRows.Count == 0) {
				return;
			}
			// SelectionMode.One means the first selected row is the only one.
			selectedClassification_ = grid_.SelectedRows[0].Tag as ClassificationRule;
			selectedClassificationName_.Text = selectedClassification_.Name;
		}

		/// <summary>
		/// Makes OK and Cancel the same width. Setting the first filter item fires
		/// SelectedItemChanged, and that fills the grid for the first time.
		/// </summary>
		private void ClassificationSelectionDialog_Load(object sender, EventArgs e) {
			LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { btnOk_, btnCancel_ });
            filterComboBox_.SelectedItem = filterComboBox_.Items[0];
		}

		/// <summary>
		/// Shared by the details button and the cell double-clicks. It does nothing until a row has
		/// been selected.
		/// </summary>
		private void OpenClassificationDetails_(object sender, EventArgs e) {
			if (selectedClassification_ == null) {
				return;
			}
			using (ClassificationForm form_ = new ClassificationForm()) {
				form_.InitForm(selectedClassification_, resource_, selectedClassification_.BuiltIn);
				// On OK the grid is rebuilt with the current filter so changes made in the form
				// show up. The initial id is reapplied during that refill.
				if (form_.ShowDialog() == DialogResult.OK) {
					Strings.ClassificationSelectionFilter filter = (Strings.ClassificationSelectionFilter)((object[])filterComboBox_.SelectedItem.Values)[FILTER_COLUMN_TAG_INDEX_];
					PopulateGrid_(filter);
				}
			}
		}
        #endregion

        #region IDisposable Members

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					// Releases the layout managers that were created with this container.
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassificationSelectionDialog));
            this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout( this.components);
            this.bottomPanel_ = new System.Windows.Forms.Panel();
            this.pnlPlaceHolder1_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnOk_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.centerPanel_ = new System.Windows.Forms.Panel();
            this.grid_ = new Xceed.Grid.GridControl();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this.selectedPanel_ = new System.Windows.Forms.Panel();
            this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.detailsBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.selectedClassificationPanel_ = new System.Windows.Forms.Panel();
            this.selectedClassificationName_ = new System.Windows.Forms.Label();
            this.selectedLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.filterComboBox_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.showLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.topLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.bottomGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout( this.components);
            this.centerGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout( this.components);
            this.selectedPanelGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout( this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
            this.bottomPanel_.SuspendLayout();
            this.centerPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            this.selectedPanel_.SuspendLayout();
            this.selectedClassificationPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.filterComboBox_)).BeginInit();
            this.filterComboBox_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.centerGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedPanelGridBagLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainGridBagLayout_
            // 
            this.mainGridBagLayout_.BottomMargin = 5;
            this.mainGridBagLayout_.ContainerControl = this;
            this.mainGridBagLayout_.HorzFarMargin = 20;
            this.mainGridBagLayout_.HorzNearMargin = 20;
            this.mainGridBagLayout_.TopMargin = 15;
            this.mainGridBagLayout_.SetConstraints(this.bottomPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.bottomPanel_.Controls.Add(this.pnlPlaceHolder1_);
            this.bottomPanel_.Controls.Add(this.helpButton_);
            this.bottomPanel_.Controls.Add(this.btnCancel_);
            this.bottomPanel_.Controls.Add(this.btnOk_);
            this.bottomPanel_.Location = new System.Drawing.Point(20, 314);
            this.mainGridBagLayout_.SetMinimumSize(this.bottomPanel_, new System.Drawing.Size(406, 53));
            this.bottomPanel_.Name = "bottomPanel_";
            this.mainGridBagLayout_.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(406, 53));
            this.bottomPanel_.Size = new System.Drawing.Size(406, 53);
            this.bottomPanel_.TabIndex = 0;
            // 
            // pnlPlaceHolder1_
            // 
            this.bottomGridBagLayout_.SetConstraints(this.pnlPlaceHolder1_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPlaceHolder1_.Location = new System.Drawing.Point(93, 18);
            this.pnlPlaceHolder1_.Name = "pnlPlaceHolder1_";
            this.pnlPlaceHolder1_.PreferredSize = new System.Drawing.Size(72, 16);
            this.pnlPlaceHolder1_.Size = new System.Drawing.Size(72, 16);
            this.pnlPlaceHolder1_.TabIndex = 7;
            // 
            // helpButton_
            // 
            this.bottomGridBagLayout_.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("helpButton_.Disable")));
            this.helpButton_.HelpTopic = "HelpTopics_General_Base";
            this.helpButton_.Location = new System.Drawing.Point(10, 13);
            this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("helpButton_.MouseOver")));
            this.helpButton_.Name = "helpButton_";
            this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("helpButton_.Normal")));
            this.helpButton_.Pressed = false;
            this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("helpButton_.Selected")));
            this.helpButton_.Size = new System.Drawing.Size(26, 26);
            this.helpButton_.TabIndex = 6;
            // 
            // btnCancel_
            // 
            this.btnCancel_.AutoSize = true;
            this.bottomGridBagLayout_.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new System.Drawing.Point(301, 14);
            this.btnCancel_.Name = "btnCancel_";
            this.btnCancel_.Size = new System.Drawing.Size(95, 23);
            this.btnCancel_.TabIndex = 5;
            this.btnCancel_.Text = "_btnCancel";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.StandardBlue;
            // 
            // btnOk_
            // 
            this.btnOk_.AutoSize = true;
            this.bottomGridBagLayout_.SetConstraints(this.btnOk_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnOk_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk_.HGap = 15;
            this.btnOk_.Location = new System.Drawing.Point(223, 14);
            this.btnOk_.Name = "btnOk_";
            this.btnOk_.Size = new System.Drawing.Size(73, 23);
            this.btnOk_.TabIndex = 4;
            this.btnOk_.Text = "_btnOk";
            this.btnOk_.UIStyle = Xceed.UI.UIStyle.StandardBlue;
            // 
            // centerPanel_
            // 
            this.mainGridBagLayout_.SetConstraints(this.centerPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.centerPanel_.Controls.Add(this.grid_);
            this.centerPanel_.Controls.Add(this.selectedPanel_);
            this.centerPanel_.Controls.Add(this.filterComboBox_);
            this.centerPanel_.Controls.Add(this.showLabel_);
            this.centerPanel_.Controls.Add(this.topLabel_);
            this.centerPanel_.Location = new System.Drawing.Point(20, 15);
            this.mainGridBagLayout_.SetMinimumSize(this.centerPanel_, new System.Drawing.Size(406, 299));
            this.centerPanel_.Name = "centerPanel_";
            this.mainGridBagLayout_.SetPreferredSize(this.centerPanel_, new System.Drawing.Size(406, 299));
            this.centerPanel_.Size = new System.Drawing.Size(406, 299);
            this.centerPanel_.TabIndex = 1;
            // 
            // grid_
            // 
            this.centerGridBagLayout_.SetConstraints(this.grid_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.grid_.ErrorBackColor = System.Drawing.Color.Transparent;
            this.grid_.ErrorBehaviors = Xceed.Grid.ErrorBehaviors.BlockBackColor;
            this.grid_.ErrorBlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.grid_.FixedHeaderRows.Add(this.columnManagerRow1);
            this.grid_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grid_.Location = new System.Drawing.Point(0, 48);
            this.centerGridBagLayout_.SetMinimumSize(this.grid_, new System.Drawing.Size(406, 192));
            this.grid_.Name = "grid_";
            this.centerGridBagLayout_.SetPreferredSize(this.grid_, new System.Drawing.Size(406, 192));
            this.grid_.ScrollBars = Xceed.Grid.GridScrollBars.Vertical;
            this.grid_.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            this.grid_.SelectionMode = System.Windows.Forms.SelectionMode.One;
            this.grid_.ShowFocusRectangle = false;
            this.grid_.Size = new System.Drawing.Size(406, 192);
            this.grid_.TabIndex = 3;
            this.grid_.UIStyle = Xceed.UI.UIStyle.Metro;
            this.grid_.SelectedRowsChanged += new System.EventHandler(this.grid_SelectedRowsChanged_);
            this.grid_.Resize += new System.EventHandler(this.ResizeGridColumns_);
            // 
            // selectedPanel_
            // 
            this.centerGridBagLayout_.SetConstraints(this.selectedPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.ControlSize, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.selectedPanel_.Controls.Add(this.layoutPanel1);
            this.selectedPanel_.Controls.Add(this.detailsBtn_);
            this.selectedPanel_.Controls.Add(this.selectedClassificationPanel_);
            this.selectedPanel_.Controls.Add(this.selectedLabel_);
            this.selectedPanel_.Location = new System.Drawing.Point(0, 250);
            this.centerGridBagLayout_.SetMinimumSize(this.selectedPanel_, new System.Drawing.Size(406, 39));
            this.selectedPanel_.Name = "selectedPanel_";
            this.centerGridBagLayout_.SetPreferredSize(this.selectedPanel_, new System.Drawing.Size(406, 39));
            this.selectedPanel_.Size = new System.Drawing.Size(406, 39);
            this.selectedPanel_.TabIndex = 2;
            // 
            // layoutPanel1
            // 
            this.selectedPanelGridBagLayout_.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.layoutPanel1.Name = "layoutPanel1";
            this.layoutPanel1.PreferredSize = new System.Drawing.Size(0, 0);
            this.layoutPanel1.Size = new System.Drawing.Size(0, 0);
            this.layoutPanel1.TabIndex = 7;
            // 
            // detailsBtn_
            // 
            this.detailsBtn_.AutoSize = true;
            this.selectedPanelGridBagLayout_.SetConstraints(this.detailsBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.detailsBtn_.HGap = 15;
            this.detailsBtn_.Location = new System.Drawing.Point(293, 8);
            this.detailsBtn_.Name = "detailsBtn_";
            this.detailsBtn_.Size = new System.Drawing.Size(104, 23);
            this.detailsBtn_.TabIndex = 4;
            this.detailsBtn_.Text = "_detailsBtn...";
            this.detailsBtn_.UIStyle = Xceed.UI.UIStyle.StandardBlue;
            this.detailsBtn_.Click += new System.EventHandler(this.OpenClassificationDetails_);
            // 
            // selectedClassificationPanel_
            // 
            this.selectedClassificationPanel_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.selectedPanelGridBagLayout_.SetConstraints(this.selectedClassificationPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.ControlSize, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 0, 0), 0, 0, false));
            this.selectedClassificationPanel_.Controls.Add(this.selectedClassificationName_);
            this.selectedClassificationPanel_.Location = new System.Drawing.Point(89, 13);
            this.selectedClassificationPanel_.MaximumSize = new System.Drawing.Size(0, 13);
            this.selectedPanelGridBagLayout_.SetMinimumSize(this.selectedClassificationPanel_, new System.Drawing.Size(200, 13));
            this.selectedClassificationPanel_.Name = "selectedClassificationPanel_";
            this.selectedPanelGridBagLayout_.SetPreferredSize(this.selectedClassificationPanel_, new System.Drawing.Size(204, 13));
            this.selectedClassificationPanel_.Size = new System.Drawing.Size(204, 13);
            this.selectedClassificationPanel_.TabIndex = 8;
            // 
            // selectedClassificationName_
            // 
            this.selectedClassificationName_.AutoEllipsis = true;
            this.selectedClassificationName_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectedClassificationName_.Location = new System.Drawing.Point(0, 0);
            this.selectedClassificationName_.Name = "selectedClassificationName_";
            this.selectedClassificationName_.Size = new System.Drawing.Size(204, 13);
            this.selectedClassificationName_.TabIndex = 0;
            this.selectedClassificationName_.Text = "testing very long classification name that should contain ellipsis at the end";
            // 
            // selectedLabel_
            // 
            this.selectedLabel_.AutoSize = true;
            this.selectedPanelGridBagLayout_.SetConstraints(this.selectedLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.selectedLabel_.Location = new System.Drawing.Point(10, 13);
            this.selectedLabel_.Name = "selectedLabel_";
            this.selectedLabel_.Size = new System.Drawing.Size(76, 13);
            this.selectedLabel_.TabIndex = 0;
            this.selectedLabel_.Text = "selected Label";
            this.selectedLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // filterComboBox_
            // 
            this.filterComboBox_.AllowFreeText = false;
            this.filterComboBox_.AutoSize = true;
            this.filterComboBox_.AutosizeColumn = 0;
            this.filterComboBox_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Value", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true),
            new Xceed.Editors.ColumnInfo("Object", typeof(int), 100, -1, Xceed.Editors.ColumnSortDirection.None, false)});
            this.filterComboBox_.ColumnWidthAdjustment = Xceed.Editors.ColumnWidthAdjustment.AdjustList;
            this.centerGridBagLayout_.SetConstraints(this.filterComboBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.filterComboBox_.Controls.Add(this.dropDownButton1);
            this.filterComboBox_.DisplayFormat = "%Value%";
            this.filterComboBox_.DropDownButton = this.dropDownButton1;
            this.filterComboBox_.DropDownControl.TabIndex = 0;
            this.filterComboBox_.DropDownResizable = false;
            this.filterComboBox_.Font = Caltavex.Utils.Resources.LocalizationUtils.NormalFont;
            this.filterComboBox_.Location = new System.Drawing.Point(72, 23);
            this.filterComboBox_.Name = "filterComboBox_";
            this.filterComboBox_.Size = new System.Drawing.Size(95, 20);
            this.filterComboBox_.TabIndex = 1;
            this.filterComboBox_.TextBoxArea.HideCaret = true;
            this.filterComboBox_.TextBoxArea.Name = "";
            this.filterComboBox_.TextBoxArea.ReadOnly = true;
            this.filterComboBox_.TextBoxArea.TabIndex = 0;
            this.filterComboBox_.SelectedItemChanged += new System.EventHandler(this.filterComboBox_SelectedItemChanged_);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Skinned, Xceed.Editors.ButtonImageType.DropDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(76, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(17, 18);
            this.dropDownButton1.TabIndex = 1;
            // 
            // showLabel_
            // 
            this.showLabel_.AutoSize = true;
            this.centerGridBagLayout_.SetConstraints(this.showLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this.showLabel_.Location = new System.Drawing.Point(0, 26);
            this.showLabel_.Name = "showLabel_";
            this.showLabel_.Size = new System.Drawing.Size(67, 13);
            this.showLabel_.TabIndex = 0;
            this.showLabel_.Text = "_showLabel:";
            // 
            // topLabel_
            // 
            this.topLabel_.AutoSize = true;
            this.centerGridBagLayout_.SetConstraints(this.topLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
            this.topLabel_.Location = new System.Drawing.Point(0, 0);
            this.centerGridBagLayout_.SetMinimumSize(this.topLabel_, new System.Drawing.Size(263, 13));
            this.topLabel_.Name = "topLabel_";
            this.centerGridBagLayout_.SetPreferredSize(this.topLabel_, new System.Drawing.Size(263, 13));
            this.topLabel_.Size = new System.Drawing.Size(263, 13);
            this.topLabel_.TabIndex = 0;
            this.topLabel_.Text = "Select the classification of the data you wish to control";
            // 
            // bottomGridBagLayout_
            // 
            this.bottomGridBagLayout_.BottomMargin = 5;
            this.bottomGridBagLayout_.ContainerControl = this.bottomPanel_;
            this.bottomGridBagLayout_.HorzFarMargin = 10;
            this.bottomGridBagLayout_.HorzNearMargin = 10;
            this.bottomGridBagLayout_.TopMargin = 5;
            // 
            // centerGridBagLayout_
            // 
            this.centerGridBagLayout_.ContainerControl = this.centerPanel_;
            // 
            // selectedPanelGridBagLayout_
            // 
            this.selectedPanelGridBagLayout_.BottomMargin = 5;
            this.selectedPanelGridBagLayout_.ContainerControl = this.selectedPanel_;
            this.selectedPanelGridBagLayout_.HorzFarMargin = 10;
            this.selectedPanelGridBagLayout_.HorzNearMargin = 10;
            this.selectedPanelGridBagLayout_.TopMargin = 5;
            // 
            // ClassificationSelectionDialog
            // 
            this.AcceptButton = this.btnOk_;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel_;
            this.ClientSize = new System.Drawing.Size(446, 372);
            this.Controls.Add(this.centerPanel_);
            this.Controls.Add(this.bottomPanel_);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ClassificationSelectionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "ClassificationSelectionDialog";
            this.Load += new System.EventHandler(this.ClassificationSelectionDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
            this.bottomPanel_.ResumeLayout(false);
            this.centerPanel_.ResumeLayout(false);
            this.centerPanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            this.selectedPanel_.ResumeLayout(false);
            this.selectedPanel_.PerformLayout();
            this.selectedClassificationPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.filterComboBox_)).EndInit();
            this.filterComboBox_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.centerGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.selectedPanelGridBagLayout_)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
