/*
 * Shows a dialog in which the user picks file types from a grid of definitions loaded through the
 * policy manager. Init must run after construction and before the dialog is shown: it builds the
 * localized labels and columns, loads the definitions, fills one row per item and marks the
 * preselected ids. After that, selectedTypes_ is rebuilt from the grid's selected rows on every
 * selection change, and SelectedTypesItems hands out a copy of its values. Searching hides rows
 * that neither match the text nor are selected. The Add button and a double-click on any cell both
 * raise OnAdd, while OK and Cancel set the form's DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Xceed.Grid;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	public class FileTypeSelectionDialog : Form
	{
		/// <summary>
		/// Cap passed to GetAllDefItemsFirstChunk, so items past the first 1000 never get a row and
		/// can never be selected.
		/// </summary>
		private const UInt64 MAX_VALUES = 1000;

		private ResourceManager resourceManager_;
		/// <summary>
		/// Holds the current picks; Init, InitGrid_ and the SelectedRowsChanged handler all read or
		/// rewrite it.
		/// </summary>
		private Dictionary<Object, DefItem> selectedTypes_;
		private IPolicyManager policyManager_;
		private PolicyDefinition fileTypesDef_;
		private IList<DefItem> allTypes_;
		/// <summary>
		/// Maps FileCategories names to display text; Localize_ fills it and InitGrid_ reads it for
		/// the category column.
		/// </summary>
		private Dictionary<string, string> categoryLocalizedString_;
		private FileFormatsLocalizer localizer_;

		private IContainer components;
		private GridBagLayout gblForm_;
		private LayoutPanel panelBottomButtons_;
		private LayoutPanel panelGrid_;
		private LayoutPanel panelTop_;
		private LayoutLabel lblExplanation_;
		private GridBagLayout gblTopPanel_;
		private GridBagLayout gblBottom_;
		private Xceed.Editors.WinTextBox txtSearchBox_;
		private GridControl fileTypesGrid_;
		private ColumnManagerRow columnManagerRow1;
		private LayoutXPButton btnClear_;
		private LayoutXPButton btnSearch_;
		private Caltavex.UI.Common.Controls.Basic.HelpButton helpButton_;
		private LayoutXPButton btnApply_;
		private LayoutPanel pnlPlaceHolder_;
		private LayoutXPButton btnCancel_;
		private LayoutXPButton btnOk_;
	
		/// <summary>
		/// Splits PublicInfo into its category and extension parts.
		/// </summary>
		private static readonly string[] CATEGORY_EXT_SEPERATOR = new string[] { "@@" };

		/// <summary>
		/// The empty handler lets OnAdd be raised without a null check.
		/// </summary>
		public event EventHandler OnAdd = new EventHandler(delegate
		{
		});

		public FileTypeSelectionDialog()
		{
			// The grid exists only after InitializeComponent, so styling has to come after it.
			InitializeComponent();
			ControlUtils.SetGridStyle(fileTypesGrid_);
		}

		/// <summary>
		/// Must run before the dialog is shown. preSelected holds policy ids, not DefItems.
		/// </summary>
		public void Init(IPolicyManager policyManager, ResourceManager resourceManager, params Object[] preSelected)
		{
			// Must be set before Localize_ and InitGrid_, which both call it.
			localizer_ = new FileFormatsLocalizer(LocalizationUtils.CultureInfo);
			resourceManager_ = resourceManager;
			policyManager_ = policyManager;

			// Keys are policy ids compared with PolicyIdEqualityComparer. Preselected ids start
			// with a null value until InitGrid_ finds their DefItem, and any id not found in the
			// loaded list stays null. A duplicate id in preSelected makes Add throw.
			selectedTypes_ = new Dictionary<Object, DefItem>(new PolicyIdEqualityComparer());
			// A null or empty list leaves the dictionary empty, so every row starts unselected.
			if (preSelected != null && preSelected.Length > 0)
			{
				for (int i = 0; i < preSelected.Length; i++)
				{
					selectedTypes_.Add(preSelected[i], null);
				}
			}

			// Keep this order: InitGrid_ uses the category map and the three columns that
			// Localize_ creates.
			Localize_();
			InitGrid_();
		}

		/// <summary>
		/// Values can contain null for preselected ids that were not in the loaded chunk, until the
		/// user changes the selection.
		/// </summary>
		public IList<DefItem> SelectedTypesItems
		{
			get
			{
				// Returns a copy, so callers cannot change the dictionary.
				return new List<DefItem>(selectedTypes_.Values);
			}
		}

		/// <summary>
		/// Write-only; replaces the default topic set in InitializeComponent.
		/// </summary>
		public String HelpTopic
		{
			set
			{
				helpButton_.HelpTopic = value;
			}
		}

		private void Localize_()
		{
			categoryLocalizedString_ = new Dictionary<string, string>();
			FileCategories[] fileCategories = (FileCategories[])Enum.GetValues(typeof(FileCategories));
			foreach (FileCategories fileCategory in fileCategories)
			{
				// Keys are enum names, so they match the category part of PublicInfo.
				categoryLocalizedString_.Add(fileCategory.ToString(), localizer_.ToString(fileCategory));
			}

			// The Apply button gets the ADD text because its click raises OnAdd.
			btnApply_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ADD);
			btnCancel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CANCEL);
			btnClear_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CLEAR_SEARCH);
			btnOk_.Text = LocalizationUtils.GetString(resourceManager_, Strings.OK);
			btnSearch_.Text = LocalizationUtils.GetString(resourceManager_, Strings.SEARCH);
			lblExplanation_.Text = LocalizationUtils.GetString(resourceManager_, Strings.EXPLANATION);

			this.Text = LocalizationUtils.GetString(resourceManager_, Strings.TITLE);

			// The column order must match the values array built in InitGrid_ and cell indexes 0
			// to 2 used in AddTypeToGrid_ and CheckRowMatch_.
			fileTypesGrid_.Columns.Add(new Column(LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_FILE_TYPE)));
			fileTypesGrid_.Columns.Add(new Column(LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_FILE_CATEGORY)));
			fileTypesGrid_.Columns.Add(new Column(LocalizationUtils.GetString(resourceManager_, Strings.COLUMN_FILE_EXTENSION)));
		}

		void InitGrid_()
		{
			bool oValuesCutted;
			UInt32 oOriginalSize;
			// Loads only the first chunk, at most MAX_VALUES items.
			allTypes_ = policyManager_.GetAllDefItemsFirstChunk(
				ReservedDefinitions.InspectorFileType, MAX_VALUES, null,
				out oValuesCutted, out oOriginalSize, out fileTypesDef_);

			// Starts from an empty grid so that rows are not added twice.
			fileTypesGrid_.DataRows.Clear();

			foreach (DefItem item in allTypes_)
			{
				// The lookup uses PolicyIdEqualityComparer, so an id that is equal by that
				// comparer matches even when it is a different object.
				bool selected = selectedTypes_.ContainsKey(item.Id);
				if (selected)
				{
					//
					// Update with "real" Defintion
					//
					selectedTypes_.Remove(item.Id);
					// Swaps the null placeholder from Init for the loaded DefItem under the same
					// id.
					selectedTypes_.Add(item.Id, item);
				}

				string fileFormatLocalized = localizer_.LocalizeFileFormat(item.Value);
				// PublicInfo must hold "category@@extension", for example "X@@y" gives category
				// key "X" and extension "y". The category must be a FileCategories name, or the
				// lookup throws KeyNotFoundException. A missing separator makes index 1 throw.
				string[] splitPublicInfo = item.PublicInfo.Split(CATEGORY_EXT_SEPERATOR, StringSplitOptions.None);
				string fileCategoryLocalized = categoryLocalizedString_[splitPublicInfo[0]];
				AddTypeToGrid_(item, selected, new String[] { fileFormatLocalized, fileCategoryLocalized, splitPublicInfo[1] });		
			}

			// Attached only after every row and its initial IsSelected are set, so building the
			// grid does not rebuild selectedTypes_ from a half-filled grid and drop the
			// preselected ids.
			fileTypesGrid_.SelectedRowsChanged += new EventHandler(fileTypesGrid_SelectedRowsChanged_);
		}

		void FilterGrid_(String filter)
		{
			//
			// Go over all datarows, and if one matches the filter (either selected, or one of the columns
			// have a segment of the filter) keep it visible, otherwise - hide it
			//
			foreach (DataRow row in fileTypesGrid_.DataRows)
			{
				// Resets visibility first, so a row hidden by an earlier filter comes back when it
				// matches the new one.
				row.Visible = true;
				// Selected rows always stay visible, so a filter never hides a pick.
				if (!row.IsSelected && !CheckRowMatch_(row, filter))
				{
					row.Visible = false;
				}
			}
		}

		private void AddTypeToGrid_(DefItem item, bool selected, IList<String> values)
		{
			// The cell values go in first, EndEdit commits the row, and only then is IsSelected
			// applied.
			DataRow row = fileTypesGrid_.DataRows.AddNew();
			row.Cells[0].Value = values[0];
			row.Cells[0].ReadOnly = true;
			row.Cells[0].WordWrap = false;
			// Double-clicking any cell raises OnAdd, the same as the Add button.
			row.Cells[0].DoubleClick += new EventHandler(delegate(Object sender, EventArgs args)
			{
				OnAdd(this, EventArgs.Empty);
			});
			row.Cells[1].Value = values[1];
			row.Cells[1].ReadOnly = true;
			row.Cells[1].WordWrap = false;
			row.Cells[1].DoubleClick += new EventHandler(delegate(Object sender, EventArgs args)
			{
				OnAdd(this, EventArgs.Empty);
			});
			row.Cells[2].Value = values[2];
			row.Cells[2].ReadOnly = true;
			row.Cells[2].WordWrap = false;
			row.Cells[2].DoubleClick += new EventHandler(delegate(Object sender, EventArgs args)
			{
				OnAdd(this, EventArgs.Empty);
			});
			// SelectedRowsChanged casts this Tag back to read the chosen DefItem.
			row.Tag = item;
			row.EndEdit();
			row.IsSelected = selected;
		}

		private static bool CheckRowMatch_(DataRow row, String filter)
		{
			// Both sides are lowercased the same way, so the match ignores case: filter "DOC"
			// matches a cell "Word Document".
			String filterLower = filter.ToLower();
			// An empty filter matches every row, which is how Clear shows them all again.
			if (filter.Length <= 0) return true;
			bool match = false;
			// Checks the three columns added in Localize_, and stops at the first cell that
			// contains the filter.
			for (int i = 0; i < 3; i++)
			{
				String cellValue = Convert.ToString(row.Cells[i].Value);
				if (cellValue.Length > 0 && cellValue.ToLower().Contains(filterLower))
				{
					match = true;
					break;
				}
			}
			return match;
		}

		private void PerformResizeGrid_()
		{
			int panelsCount = this.fileTypesGrid_.Columns.Count + 1;
			int gridWidth = this.fileTypesGrid_.DisplayRectangle.Width;
			// Keeps panelWidth at least 1.
			if (gridWidth < panelsCount) return;
			// The first column gets two shares of columns+1. For example, 3 columns in 510 px
			// gives shares of 127, so widths are 254, 127 and 127.
			int panelWidth = gridWidth / panelsCount;
			// Guards against a grid with no columns, such as a resize before Init has added them.
			if (this.fileTypesGrid_.Columns.Count <= 0) return;
			for (int i = 0; i < this.fileTypesGrid_.Columns.Count; i++)
			{
				if (i.Equals(0))
				{
					// The first column holds the localized file type name and gets the double
					// share.
					this.fileTypesGrid_.Columns[i].Width = panelWidth * 2;
				}
				else
				{
					this.fileTypesGrid_.Columns[i].Width = panelWidth;
				}
			}
		}

		private void fileTypesGrid_Resize_(object sender, EventArgs e)
		{
			PerformResizeGrid_();
		}

		private void fileTypesGrid_SelectedRowsChanged_(object sender, EventArgs e)
		{
			//
			// Update the list of selected types according to currently selected rows
			//
			selectedTypes_.Clear();
			// Rebuilt from scratch on every change, so any ids not shown in the grid are dropped
			// here.
			foreach (DataRow row in fileTypesGrid_.SelectedRows)
			{
				// Assumes every row's Tag is the DefItem set in AddTypeToGrid_.
				DefItem item = (DefItem)row.Tag;
				selectedTypes_.Add(item.Id, item);
			}
		}

		private void FileTypeSelectionDialog_Load(object sender, EventArgs e)
		{
			// Runs on Load, after Init has put the localized texts on the buttons.
			LayoutXPButton.SetButtonsWidthToMax(btnOk_, btnApply_, btnCancel_);
			LayoutXPButton.SetButtonsWidthToMax(btnSearch_, btnClear_);

			// Gives the columns their first sizes, since Resize alone is not relied on before the
			// dialog is first shown.
			PerformResizeGrid_();
		}

		private void btnSearch_Click_(object sender, EventArgs e)
		{
			String textToSearch = txtSearchBox_.TextBoxArea.Text;
			// Empty text leaves the filter as it is. Enter also lands here, because AcceptButton
			// is btnSearch_.
			if (textToSearch.Length > 0)
			{
				FilterGrid_(textToSearch);
			}
		}

		private void btnClear_Click_(object sender, EventArgs e)
		{
			// Filtering with an empty string matches every row, so all rows show again.
			txtSearchBox_.TextBoxArea.Text = String.Empty;
			FilterGrid_(String.Empty);
		}

		private void OnAddButtonClick_(object sender, EventArgs e)
		{
			// Lets the caller act on the picks without closing the dialog; the handler can read
			// SelectedTypesItems.
			OnAdd(this, EventArgs.Empty);
		}

		protected override void Dispose(bool disposing)
		{
			// components owns the three GridBagLayout objects created with it in
			// InitializeComponent.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and three grid-bag layouts. AcceptButton is btnSearch_, so Enter
		/// runs a search instead of closing the dialog. With ControlBox off, OK, Cancel and Escape,
		/// which maps to btnCancel_, are the ways to close the dialog.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FileTypeSelectionDialog));
			this.gblForm_ = new GridBagLayout(this.components);
			this.panelTop_ = new LayoutPanel();
			this.btnClear_ = new LayoutXPButton();
			this.btnSearch_ = new LayoutXPButton();
			this.txtSearchBox_ = new Xceed.Editors.WinTextBox();
			this.lblExplanation_ = new LayoutLabel();
			this.panelGrid_ = new LayoutPanel();
			this.fileTypesGrid_ = new GridControl();
			this.columnManagerRow1 = new ColumnManagerRow();
			this.panelBottomButtons_ = new LayoutPanel();
			this.btnCancel_ = new LayoutXPButton();
			this.btnOk_ = new LayoutXPButton();
			this.btnApply_ = new LayoutXPButton();
			this.pnlPlaceHolder_ = new LayoutPanel();
			this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this.gblTopPanel_ = new GridBagLayout(this.components);
			this.gblBottom_ = new GridBagLayout(this.components);
			((ISupportInitialize)(this.gblForm_)).BeginInit();
			this.panelTop_.SuspendLayout();
			((ISupportInitialize)(this.txtSearchBox_)).BeginInit();
			this.panelGrid_.SuspendLayout();
			((ISupportInitialize)(this.fileTypesGrid_)).BeginInit();
			((ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			this.panelBottomButtons_.SuspendLayout();
			((ISupportInitialize)(this.gblTopPanel_)).BeginInit();
			((ISupportInitialize)(this.gblBottom_)).BeginInit();
			this.SuspendLayout();
			// 
			// gblForm_
			// 
			this.gblForm_.ContainerControl = this;
			// 
			// panelTop_
			// 
			this.gblForm_.SetConstraints(this.panelTop_, new GridBagConstraints(0, 0, 1, 1, 1, 0, AnchorTypes.NorthWest, FillType.Both, new Insets(20, 0, 20, 0), 0, 0, false));
			this.panelTop_.Controls.Add(this.btnClear_);
			this.panelTop_.Controls.Add(this.btnSearch_);
			this.panelTop_.Controls.Add(this.txtSearchBox_);
			this.panelTop_.Controls.Add(this.lblExplanation_);
			this.panelTop_.Location = new Point(20, 0);
			this.gblForm_.SetMinimumSize(this.panelTop_, new Size(510, 108));
			this.panelTop_.Name = "panelTop_";
			this.gblForm_.SetPreferredSize(this.panelTop_, new Size(510, 108));
			this.panelTop_.PreferredSize = new Size(510, 108);
			this.panelTop_.Size = new Size(510, 108);
			this.panelTop_.TabIndex = 0;
			// 
			// btnClear_
			// 
			this.btnClear_.AutoSize = true;
			this.gblTopPanel_.SetConstraints(this.btnClear_, new GridBagConstraints(2, 1, 1, 1, 0, 0, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			this.btnClear_.HGap = 15;
			this.btnClear_.Location = new Point(440, 57);
			this.btnClear_.Name = "btnClear_";
			this.btnClear_.Size = new Size(70, 26);
			this.btnClear_.TabIndex = 3;
			this.btnClear_.Text = "[Clear]";
			this.btnClear_.UIStyle = Xceed.UI.UIStyle.System;
			this.btnClear_.Click += new EventHandler(this.btnClear_Click_);
			// 
			// btnSearch_
			// 
			this.btnSearch_.AutoSize = true;
			this.gblTopPanel_.SetConstraints(this.btnSearch_, new GridBagConstraints(1, 1, 1, 1, 0, 0, AnchorTypes.Center, FillType.None, new Insets(0, 0, 5, 0), 0, 0, false));
			this.btnSearch_.HGap = 15;
			this.btnSearch_.Location = new Point(345, 57);
			this.btnSearch_.Name = "btnSearch_";
			this.btnSearch_.Size = new Size(90, 26);
			this.btnSearch_.TabIndex = 2;
			this.btnSearch_.Text = "[SEARCH]";
			this.btnSearch_.UIStyle = Xceed.UI.UIStyle.System;
			this.btnSearch_.Click += new EventHandler(this.btnSearch_Click_);
			// 
			// txtSearchBox_
			// 
			this.gblTopPanel_.SetConstraints(this.txtSearchBox_, new GridBagConstraints(0, 1, 1, 1, 1, 0, AnchorTypes.NorthWest, FillType.Both, new Insets(0, 5, 5, 5), 0, 0, false));
			this.txtSearchBox_.DropDownButton = null;
			this.txtSearchBox_.Location = new Point(0, 59);
			this.gblTopPanel_.SetMinimumSize(this.txtSearchBox_, new Size(340, 23));
			this.txtSearchBox_.MinimumSize = new Size(50, 23);
			this.txtSearchBox_.Name = "txtSearchBox_";
			this.gblTopPanel_.SetPreferredSize(this.txtSearchBox_, new Size(340, 23));
			this.txtSearchBox_.Size = new Size(340, 23);
			this.txtSearchBox_.TabIndex = 1;
			this.txtSearchBox_.TextBoxArea.Name = "";
			this.txtSearchBox_.TextBoxArea.TabIndex = 0;
			// 
			// lblExplanation_
			// 
			this.lblExplanation_.AutoSize = true;
			this.gblTopPanel_.SetConstraints(this.lblExplanation_, new GridBagConstraints(0, 0, 3, 1, 0, 0, AnchorTypes.NorthWest, FillType.None, new Insets(0, 10, 0, 10), 0, 0, false));
			this.lblExplanation_.Location = new Point(0, 31);
			this.lblExplanation_.Name = "lblExplanation_";
			this.lblExplanation_.Size = new Size(118, 13);
			this.lblExplanation_.TabIndex = 0;
			this.lblExplanation_.Text = "[Explanation Text Here]";
			// 
			// panelGrid_
			// 
			this.gblForm_.SetConstraints(this.panelGrid_, new GridBagConstraints(0, 1, 1, 1, 1, 1, AnchorTypes.NorthWest, FillType.Both, new Insets(20, 0, 20, 0), 0, 0, false));
			this.panelGrid_.Controls.Add(this.fileTypesGrid_);
			this.panelGrid_.Location = new Point(20, 108);
			this.gblForm_.SetMinimumSize(this.panelGrid_, new Size(510, 351));
			this.panelGrid_.Name = "panelGrid_";
			this.gblForm_.SetPreferredSize(this.panelGrid_, new Size(510, 351));
			this.panelGrid_.PreferredSize = new Size(510, 351);
			this.panelGrid_.Size = new Size(510, 351);
			this.panelGrid_.TabIndex = 1;
			// 
			// fileTypesGrid_
			// 
			this.fileTypesGrid_.Dock = DockStyle.Fill;
			this.fileTypesGrid_.ErrorBackColor = Color.Transparent;
			this.fileTypesGrid_.ErrorBehaviors = (ErrorBehaviors)256;
			this.fileTypesGrid_.ErrorBlinkStyle = ErrorBlinkStyle.NeverBlink;
			this.fileTypesGrid_.FixedHeaderRows.Add(this.columnManagerRow1);
			this.fileTypesGrid_.Font = new Font("Verdana", 8.25F);
			this.fileTypesGrid_.Location = new Point(0, 0);
			this.fileTypesGrid_.Name = "fileTypesGrid_";
			this.fileTypesGrid_.ScrollBars = (GridScrollBars)0;
			this.fileTypesGrid_.SelectionForeColor = SystemColors.WindowText;
			this.fileTypesGrid_.SelectionMode = SelectionMode.MultiExtended;
			this.fileTypesGrid_.ShowFocusRectangle = false;
			this.fileTypesGrid_.Size = new Size(510, 351);
			this.fileTypesGrid_.TabIndex = 0;
			this.fileTypesGrid_.UIStyle = Xceed.UI.UIStyle.WindowsClassic;
			this.fileTypesGrid_.Resize += new EventHandler(this.fileTypesGrid_Resize_);
			// 
			// panelBottomButtons_
			// 
			this.gblForm_.SetConstraints(this.panelBottomButtons_, new GridBagConstraints(0, 2, 1, 1, 1, 0, AnchorTypes.SouthWest, FillType.Both, new Insets(5, 0, 5, 0), 0, 0, false));
			this.panelBottomButtons_.Controls.Add(this.btnCancel_);
			this.panelBottomButtons_.Controls.Add(this.btnOk_);
			this.panelBottomButtons_.Controls.Add(this.btnApply_);
			this.panelBottomButtons_.Controls.Add(this.pnlPlaceHolder_);
			this.panelBottomButtons_.Controls.Add(this.helpButton_);
			this.panelBottomButtons_.Location = new Point(5, 459);
			this.gblForm_.SetMinimumSize(this.panelBottomButtons_, new Size(540, 38));
			this.panelBottomButtons_.Name = "panelBottomButtons_";
			this.gblForm_.SetPreferredSize(this.panelBottomButtons_, new Size(540, 38));
			this.panelBottomButtons_.PreferredSize = new Size(540, 38);
			this.panelBottomButtons_.Size = new Size(540, 38);
			this.panelBottomButtons_.TabIndex = 2;
			// 
			// btnCancel_
			// 
			this.btnCancel_.AutoSize = true;
			this.gblBottom_.SetConstraints(this.btnCancel_, new GridBagConstraints(4, 0, 1, 1, 0, 0, AnchorTypes.Center, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			this.btnCancel_.DialogResult = DialogResult.Cancel;
			this.btnCancel_.HGap = 15;
			this.btnCancel_.Location = new Point(462, 6);
			this.btnCancel_.Name = "btnCancel_";
			this.btnCancel_.Size = new Size(78, 26);
			this.btnCancel_.TabIndex = 9;
			this.btnCancel_.Text = "[Cancel]";
			this.btnCancel_.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// btnOk_
			// 
			this.btnOk_.AutoSize = true;
			this.gblBottom_.SetConstraints(this.btnOk_, new GridBagConstraints(3, 0, 1, 1, 0, 0, AnchorTypes.Center, FillType.None, new Insets(0, 0, 5, 0), 0, 0, false));
			this.btnOk_.DialogResult = DialogResult.OK;
			this.btnOk_.HGap = 15;
			this.btnOk_.Location = new Point(398, 6);
			this.btnOk_.Name = "btnOk_";
			this.btnOk_.Size = new Size(59, 26);
			this.btnOk_.TabIndex = 9;
			this.btnOk_.Text = "[OK]";
			this.btnOk_.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// btnApply_
			// 
			this.btnApply_.AutoSize = true;
			this.gblBottom_.SetConstraints(this.btnApply_, new GridBagConstraints(2, 0, 1, 1, 0, 0, AnchorTypes.Center, FillType.None, new Insets(0, 0, 5, 0), 0, 0, false));
			this.btnApply_.HGap = 15;
			this.btnApply_.Location = new Point(322, 6);
			this.btnApply_.Name = "btnApply_";
			this.btnApply_.Size = new Size(71, 26);
			this.btnApply_.TabIndex = 9;
			this.btnApply_.Text = "[Apply]";
			this.btnApply_.UIStyle = Xceed.UI.UIStyle.System;
			this.btnApply_.Click += new EventHandler(this.OnAddButtonClick_);
			// 
			// pnlPlaceHolder_
			// 
			this.gblBottom_.SetConstraints(this.pnlPlaceHolder_, new GridBagConstraints(1, 0, 1, 1, 1, 0, AnchorTypes.Center, FillType.Both, new Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlPlaceHolder_.Location = new Point(26, 6);
			this.gblBottom_.SetMinimumSize(this.pnlPlaceHolder_, new Size(296, 26));
			this.pnlPlaceHolder_.Name = "pnlPlaceHolder_";
			this.gblBottom_.SetPreferredSize(this.pnlPlaceHolder_, new Size(296, 26));
			this.pnlPlaceHolder_.PreferredSize = new Size(296, 26);
			this.pnlPlaceHolder_.Size = new Size(296, 26);
			this.pnlPlaceHolder_.TabIndex = 8;
			// 
			// helpButton_
			// 
			this.gblBottom_.SetConstraints(this.helpButton_, new GridBagConstraints(0, 0, 1, 1, 0, 0, AnchorTypes.West, FillType.None, new Insets(0, 0, 0, 0), 0, 0, false));
			this.helpButton_.Disable = ((Image)(resources.GetObject("helpButton_.Disable")));
			this.helpButton_.HelpTopic = "HelpTopics_General_Base";
			this.helpButton_.Location = new Point(0, 6);
			this.helpButton_.MouseOver = ((Image)(resources.GetObject("helpButton_.MouseOver")));
			this.helpButton_.Name = "helpButton_";
			this.helpButton_.Normal = ((Image)(resources.GetObject("helpButton_.Normal")));
			this.helpButton_.Pressed = false;
			this.helpButton_.Selected = ((Image)(resources.GetObject("helpButton_.Selected")));
			this.helpButton_.Size = new Size(26, 26);
			this.helpButton_.TabIndex = 7;
			// 
			// gblTopPanel_
			// 
			this.gblTopPanel_.ContainerControl = this.panelTop_;
			// 
			// gblBottom_
			// 
			this.gblBottom_.ContainerControl = this.panelBottomButtons_;
			// 
			// FileTypeSelectionDialog
			// 
			this.AcceptButton = this.btnSearch_;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel_;
			this.ClientSize = new Size(550, 497);
			this.ControlBox = false;
			this.Controls.Add(this.panelBottomButtons_);
			this.Controls.Add(this.panelGrid_);
			this.Controls.Add(this.panelTop_);
			this.MinimumSize = new Size(100, 100);
			this.Name = "FileTypeSelectionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "FileTypeSelectionDialog";
			this.Load += new EventHandler(this.FileTypeSelectionDialog_Load);
			((ISupportInitialize)(this.gblForm_)).EndInit();
			this.panelTop_.ResumeLayout(false);
			this.panelTop_.PerformLayout();
			((ISupportInitialize)(this.txtSearchBox_)).EndInit();
			this.panelGrid_.ResumeLayout(false);
			((ISupportInitialize)(this.fileTypesGrid_)).EndInit();
			((ISupportInitialize)(this.columnManagerRow1)).EndInit();
			this.panelBottomButtons_.ResumeLayout(false);
			((ISupportInitialize)(this.gblTopPanel_)).EndInit();
			((ISupportInitialize)(this.gblBottom_)).EndInit();
			this.ResumeLayout(false);
		}

		#region Strings
		/// <summary>
		/// Resource keys that Localize_ looks up through resourceManager_; the bracketed designer
		/// texts show until Localize_ replaces them.
		/// </summary>
		static class Strings
		{
			public const String TITLE = "FileTypeSelectionDialog_Title";

			public const String OK = "FileTypeSelectionDialog_OK";
			public const String CANCEL = "FileTypeSelectionDialog_Cancel";
			public const String EXPLANATION = "FileTypeSelectionDialog_Explanation";
			public const String SEARCH = "FileTypeSelectionDialog_Search";
			public const String CLEAR_SEARCH = "FileTypeSelectionDialog_ClearSearch";
			public const String ADD = "FileTypeSelectionDialog_Add";
			public const String COLUMN_FILE_TYPE = "FileTypeSelectionGridColumns_FileType";
			public const String COLUMN_FILE_CATEGORY = "FileTypeSelectionGridColumns_FileCategory";
			public const String COLUMN_FILE_EXTENSION = "FileTypeSelectionGridColumns_FileExtension";
		}
		#endregion
	}
}
