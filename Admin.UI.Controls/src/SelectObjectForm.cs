/*
 * Lets the user pick directory objects from a tree or a name search and returns them as
 * DirectoryObject instances. The tree control raises ApplyButtonClicked or TreeRefreshed. The form
 * then queries the domain manager by checked path keys or by name strings. The returned DataTable
 * gets a check column and a type-image column, is bound to the grid, and its per-type counts fill
 * the status bar. In checkbox mode the result is every checked row, otherwise the one selected
 * row, and OK and Apply refuse to go on when there is none. The instance marked as a service never
 * shows itself: OpenSelectObjectForm and OpenSearchObjectForm build a fresh form, call Init after
 * construction, show it modally and read the result back.
 */
using System;
using System.Data;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Grid;
using Xceed.Grid.Editors;
using Qios.DevSuite.Components;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Gridable;
using Caltavex.UI.Common.Utils;
using Caltavex.Common.Domain;
using Caltavex.Common.Policy;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Services;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Controls.Domain;

namespace Caltavex.Protector.Admin.UI.Controls.Domain
{
	/// <summary>
	/// Marked as the SelectObjectForm service. Its ModalService methods create separate
	/// SelectObjectForm instances that share this instance's domain manager and tree logic, so the
	/// service instance itself is never displayed.
	/// </summary>
	[Service("SelectObjectForm")]
	public class SelectObjectForm : System.Windows.Forms.Form, ISelectObjectForm
	{
		/// <summary>
		/// Contains the resource keys used by this form.
		/// </summary>
		private abstract class Strings
		{
			/// <summary>
			/// Keys into the assembly's ".Strings" resource file; Localize, the button handlers and
			/// the helper methods pass the same key text as string literals.
			/// </summary>
			public const string SelectObjectForm_Title = "SelectObjectForm_Title";
			public const string SelectObjectForm_topLbl_ByName = "SelectObjectForm_topLbl_ByName";
			public const string SelectObjectForm_topLbl_ByName_No_CheckBoxes = "SelectObjectForm_topLbl_ByName_No_CheckBoxes";
			public const string SelectObjectForm_topLbl_Tree = "SelectObjectForm_topLbl_Tree";
			public const string SelectObjectForm_topLbl_Tree_No_CheckBoxes = "SelectObjectForm_topLbl_Tree_No_CheckBoxes";
			/// <summary>
			/// The cancel and OK captions reuse the shared Common_ entries instead of form-specific
			/// keys.
			/// </summary>
			public const string SelectObjectForm_cancelBtn = "Common_Cancel";
			public const string SelectObjectForm_okBtn = "Common_OK";
			public const string SelectObjectForm_applyBtn = "SelectObjectForm_applyBtn";
			public const string SelectObjectForm_tree_SearchByNameText = "SelectObjectForm_tree_SearchByNameText";
			public const string SelectObjectForm_labelRow = "SelectObjectForm_labelRow";
			public const string SelectObjectForm_columnName = "SelectObjectForm_columnName";
			public const string SelectObjectForm_columnDN = "SelectObjectForm_columnDN";
			public const string SelectObjectForm_columnDescription = "SelectObjectForm_columnDescription";
			public const string SelectObjectForm_selectObjectFormMenuCheckSelected = "SelectObjectForm_selectObjectFormMenuCheckSelected";
			public const string SelectObjectForm_selectObjectFormMenuUncheckSelected = "SelectObjectForm_selectObjectFormMenuUncheckSelected";
			public const string SelectObjectForm_No_Selection = "SelectObjectForm_No_Selection";
			/// <summary>
			/// Used as a string.Format pattern in AdjustTableValues_, with the virtual OU's
			/// extracted name as its only argument.
			/// </summary>
			public const string VirtualOUDisplayFormat = "DomainGrid_VirtualOUDisplayFormat";
		}

		// the help ids for all the differnt modes in the select objects form
		private const string SEARCH_BY_NAME_TOPIC_   = "520";
		/// <summary>
		/// Help topic ids; the static IsSearchByNameHelpTopic and IsOrgTreeHelpTopic compare a
		/// given id against them by string equality.
		/// </summary>
		private const string ORGANIZATIONAL_TREE_TOPIC_ = "521";

		private Qios.DevSuite.Components.QContextMenu selectObjectFormMenu_;
		private Qios.DevSuite.Components.QMenuItem selectObjectFormMenuCheckSelected_;
		private Qios.DevSuite.Components.QMenuItem selectObjectFormMenuUncheckSelected_;
		private System.Resources.ResourceManager resourceManager_;
		private IDomainManager domainManager_;
		private DomainTreeLogic treeLogic_;
		/// <summary>
		/// Fixed header row that carries a hint text; SetTable_ shows it only while the bound table
		/// has no rows.
		/// </summary>
		private Xceed.Grid.TextRow labelRow_;
		/// <summary>
		/// Empty table with all ten columns in Columns order. It is bound when a search has no
		/// input, and AddTableColumns_ recognises it by reference so its Check and TypeEnum columns
		/// are not added a second time.
		/// </summary>
		private System.Data.DataTable defaultTable_;
		private string nameColumnTitle_;
		private string dnColumnTitle_;
		private string descColumnTitle_;
		/// <summary>
		/// Callback taken from the most recent OpenSelectObjectForm call that supplied one;
		/// ApplyClicked_ passes it the checked objects of the form that raised Apply.
		/// </summary>
		private ApplyClickedDelegate current_;
		private System.ComponentModel.IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel topLbl_;
		private ExtendedDomainTreeControl tree_;
		private System.Windows.Forms.Panel bottomPanel_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout bottomGridBagLayout_;
		private Caltavex.UI.Common.Controls.Basic.HelpButton helpBtn_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton cancelBtn_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton applyBtn_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton okBtn_;
		private System.Windows.Forms.Panel bottomPlaceHolder_;
		private Xceed.Grid.GroupByRow groupByRow1;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private Xceed.Grid.DataRow dataRowTemplate1;
		private Xceed.Grid.GridControl grid_;
		private System.Windows.Forms.Panel mainPanel_;
		private Caltavex.UI.Common.Controls.Basic.CustomizeSplitter splitter1;
		private System.Windows.Forms.ImageList checkBoxImages_;
		private OUSearchStatusBar stbOUStatusBar;
		private System.Windows.Forms.ImageList objectTypeImages_;
		/// <summary>
		/// Copied to the tree in Init only when non-empty, so it must be set before Init is called.
		/// </summary>
		private string initialFilter_ = string.Empty;
		/// <summary>
		/// Starts true while the constructor leaves the grid in single-row selection; only the
		/// ShowCheckBoxes setter brings the grid's selection mode in line with this flag.
		/// </summary>
		private bool showCheckBoxes_ = true;

		/// <summary>
		/// Builds the controls, styles the grid, creates the context menu, localizes, and binds the
		/// empty default table. The domain manager and tree logic are only stored here; the tree is
		/// not initialized until Init runs.
		/// </summary>
		public SelectObjectForm(
			IDomainManager domainManager,
			DomainTreeLogic treeLogic
			)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Single-row selection without cell navigation is the no-checkbox mode; the
			// ShowCheckBoxes setter switches it.
			ControlUtils.SetGridStyle(grid_);
			grid_.AllowCellNavigation = false;
			grid_.SelectionMode = SelectionMode.One;

			// Added after the designer's group-by and column-manager rows, so it sits below them
			// in the fixed header.
			labelRow_ = new TextRow("_labelRow");
			grid_.FixedHeaderRows.Add(labelRow_);

			grid_.Font = LocalizationUtils.NormalFont;
			labelRow_.Font = grid_.Font;
			// The height is fitted after the font is assigned, so the row's height follows the
			// font that is actually in use.
			labelRow_.Height = labelRow_.GetFittedHeight(Xceed.Grid.AutoHeightMode.AllContent);

			helpBtn_.HelpTopic = HelpTopics.ClientsWorld.SelectDomainObject;

			//popup menu
			this.selectObjectFormMenu_ = new QContextMenu();
			this.selectObjectFormMenuCheckSelected_ = new QMenuItem("_selectObjectFormMenuCheckSelected");
			this.selectObjectFormMenuUncheckSelected_ = new QMenuItem("_selectObjectFormMenuUncheckSelected");
			this.selectObjectFormMenu_.MenuItems.Add(selectObjectFormMenuCheckSelected_);
			this.selectObjectFormMenu_.MenuItems.Add(this.selectObjectFormMenuUncheckSelected_);
			// One handler serves both items and tells them apart by reference.
			this.selectObjectFormMenu_.MenuItemActivated += new Qios.DevSuite.Components.QMenuEventHandler(selectObjectFormMenu_MenuItemActivated_);
			
			// Must run after the menu items and labelRow_ exist, because Localize sets their text.
			Localize();

			// Column order must match the Columns enum, since cells and grid columns are addressed
			// by (int)Columns values.
			defaultTable_ = new DataTable();
			defaultTable_.Columns.Add(Columns.Type.ToString(),typeof(string));
			defaultTable_.Columns.Add(Columns.PK.ToString(),typeof(uint));
			defaultTable_.Columns.Add(Columns.Name.ToString(),typeof(string));
			defaultTable_.Columns.Add(Columns.DN.ToString(),typeof(string));
			defaultTable_.Columns.Add(Columns.Description.ToString(),typeof(string));
			defaultTable_.Columns.Add(Columns.SID.ToString(),typeof(string));
			defaultTable_.Columns.Add(Columns.LevelType.ToString(),typeof(int));
			defaultTable_.Columns.Add(Columns.IsVirtual.ToString(),typeof(bool));
			defaultTable_.Columns.Add(Columns.Check.ToString(),typeof(bool));
			defaultTable_.Columns.Add(Columns.TypeEnum.ToString(),typeof(int));
			
			// The default table has no rows, so the hint row is shown and the grid starts out
			// empty with its columns already set up.
			SetTable_(defaultTable_);
			this.ActiveControl = this.tree_;

			tree_.SetFocusOnName();

			// Assigned after binding; nothing before this line queries the domain manager.
			domainManager_ = domainManager;
			treeLogic_ = treeLogic;
		}



		/// <summary>
		/// Sets the check value of every selected row to true or false, depending on which menu
		/// item was activated.
		/// </summary>
		private void selectObjectFormMenu_MenuItemActivated_(object sender, Qios.DevSuite.Components.QMenuEventArgs e)
		{
			if (e.MenuItem ==	this.selectObjectFormMenuCheckSelected_ )
			{
				foreach(Xceed.Grid.DataRow row in grid_.SelectedRows)
				{
					// Cell index 8 is Columns.Check.
					row.Cells[8].Value = true;
				}
			}
			else if (e.MenuItem ==	this.selectObjectFormMenuUncheckSelected_)
			{
				foreach(Xceed.Grid.DataRow row in grid_.SelectedRows)
				{
					row.Cells[8].Value = false;
				}
			}
		}
		/// <summary>
		/// Raised by the Apply button only when ContainsSelection_ is true.
		/// </summary>
		public event EventHandler ApplyClicked;
		/// <summary>
		/// Must be called after construction and before showing. It initializes the tree with
		/// treeLogic_, applies any initial filter, and seeds the status bar with a zero-count panel
		/// for each object type in the tree's selected filter.
		/// </summary>
		public void Init()
		{
			tree_.Initialize(treeLogic_,false);

			// An empty filter leaves the tree's own default untouched.
			if (initialFilter_ != string.Empty)
			{
				tree_.InitialFilter = initialFilter_;
			}

			stbOUStatusBar.ClearPanels();
			// Each flag test below adds at most one panel, in the order computers, users, OUs,
			// groups; SetStatusBar_ later replaces these panels with real counts.
			DirectoryObject.ObjectType currentFilter = tree_.SelectedFilter;
			{
				if((DirectoryObject.ObjectType.Computer & currentFilter) != 0)
				{
					stbOUStatusBar.AddPanel(OUSearchStatusBar.StatusBarParameters.Computers, "0");
				}
				if((DirectoryObject.ObjectType.User & currentFilter) != 0)
				{
					stbOUStatusBar.AddPanel(OUSearchStatusBar.StatusBarParameters.Users, "0");
				}
				if((DirectoryObject.ObjectType.OrganizationalUnit & currentFilter) != 0)
				{
					stbOUStatusBar.AddPanel(OUSearchStatusBar.StatusBarParameters.OUs, "0");
				}
				if((DirectoryObject.ObjectType.Group & currentFilter) != 0)
				{
					stbOUStatusBar.AddPanel(OUSearchStatusBar.StatusBarParameters.Groups, "0");
				}			
			}
			stbOUStatusBar.RefreshPanels();
		}

		/// <summary>
		/// Loads every caption from the resource file. It reads ShowCheckBoxes and the tree's
		/// active tab through SetTopLabelText_, so calling it again later refreshes the top label
		/// as well.
		/// </summary>
		private void Localize()
		{
			// The resource base name is the executing assembly's name plus ".Strings".
			resourceManager_ = LocalizationUtils.OpenResource(Assembly.GetExecutingAssembly().GetName().Name + ".Strings");

			Font = LocalizationUtils.NormalFont;
			Text = LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_Title");
			SetTopLabelText_();
			cancelBtn_.Text = LocalizationUtils.GetString(resourceManager_,"Common_Cancel");
			okBtn_.Text = LocalizationUtils.GetString(resourceManager_,"Common_OK");
			applyBtn_.Text = LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_applyBtn");
			tree_.SearchByNameText = LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_tree_SearchByNameText");
			labelRow_.Text = LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_labelRow");
			nameColumnTitle_ = LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_columnName");
			dnColumnTitle_ = LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_columnDN");
			descColumnTitle_ = LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_columnDescription");
			this.selectObjectFormMenuCheckSelected_.Title = LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_selectObjectFormMenuCheckSelected");
			this.selectObjectFormMenuUncheckSelected_.Title = LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_selectObjectFormMenuUncheckSelected");

			// Runs after the captions are set, so the shared width is based on the localized text.
			LayoutXPButton.SetButtonsWidthToMax(cancelBtn_,okBtn_,applyBtn_);
		}

		public string InitialFilter
		{
			set
			{
				initialFilter_ = value;
			}
		}
 
		/// <summary>
		/// Switches between multi-select checkbox mode and single-selection mode. It also refreshes
		/// the top label, and SetupGridColumns_ reads the stored flag on the next bind to show or
		/// hide the check column.
		/// </summary>
		public bool ShowCheckBoxes
		{
			get{ return showCheckBoxes_; }
			set
			{
				showCheckBoxes_ = value;

				// MultiExtended is also what enables the right-click check and uncheck menu in
				// grid_MouseDown_.
				if (showCheckBoxes_)
				{
					grid_.AllowCellNavigation = true;
					grid_.SelectionMode = SelectionMode.MultiExtended;
				}
				else
				{
					grid_.AllowCellNavigation = false;
					grid_.SelectionMode = SelectionMode.One;
				}
				SetTopLabelText_();
			}
		}

		public bool ShowApplyButton
		{
			get{ return applyBtn_.Visible; }
			set{ applyBtn_.Visible = value; }
		}
			
		/// <summary>
		/// Passes straight through to the tree; GetSelectObjectForm_ sets it before Init.
		/// </summary>
		public DirectoryObject.ObjectType AvailableFilters
		{
			get { return tree_.AvailableFilters; }
			set { tree_.AvailableFilters = value; }
		}

		/// <summary>
		/// Collects a DirectoryObject for every grid row whose check cell is true, in grid order,
		/// and returns an empty array when none are checked.
		/// </summary>
		[Browsable(false)]
		public DirectoryObject[] CheckedObjects
		{
			get
			{
				ArrayList checkedObjects = new ArrayList();
				foreach(Xceed.Grid.DataRow row in grid_.DataRows)
				{
					// Convert.ToBoolean turns a null cell value into false, so unset check cells
					// count as unchecked.
					if(Convert.ToBoolean(row.Cells[(int)Columns.Check].Value))
					{
						checkedObjects.Add(RowToDirectoryObject_(row));
					}
				}
				DirectoryObject[] retVal = new DirectoryObject[checkedObjects.Count];
				checkedObjects.CopyTo(retVal);
				return retVal;
			}
		}

		/// <summary>
		/// Returns the first selected row as a DirectoryObject, or null when nothing is selected or
		/// the selected row is not a data row.
		/// </summary>
		[Browsable(false)]
		public DirectoryObject SelectedObject
		{
			get
			{
				if(grid_.SelectedRows.Count > 0)
				{
					// The as-cast yields null for selected rows that are not DataRow instances.
					Xceed.Grid.DataRow row = (grid_.SelectedRows[0] as Xceed.Grid.DataRow);
					if(row!=null)
					{
						return RowToDirectoryObject_(row);
					}
				}
				return null;
			}
		}

		public static bool IsSearchByNameHelpTopic(string helpTopic)
		{
			return SEARCH_BY_NAME_TOPIC_.Equals(helpTopic);
		}

		public static bool IsOrgTreeHelpTopic(string helpTopic)
		{
			return ORGANIZATIONAL_TREE_TOPIC_.Equals(helpTopic);
		}
		
		/// <summary>
		/// Passes straight through to the tree's OverideFilter property.
		/// </summary>
		public DirectoryObject.ObjectType OverrideFilter
		{
			get
			{
				return tree_.OverideFilter;
			}
			set
			{
				tree_.OverideFilter = value;
			}
		}

		#region Cleanup
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectObjectForm));
			this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.topLbl_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.bottomPanel_ = new System.Windows.Forms.Panel();
			this.bottomPlaceHolder_ = new System.Windows.Forms.Panel();
			this.okBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.applyBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.cancelBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.helpBtn_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this.mainPanel_ = new System.Windows.Forms.Panel();
			this.grid_ = new Xceed.Grid.GridControl();
			this.dataRowTemplate1 = new Xceed.Grid.DataRow();
			this.groupByRow1 = new Xceed.Grid.GroupByRow();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			this.stbOUStatusBar = new OUSearchStatusBar();
			this.splitter1 = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
			this.tree_ = new ExtendedDomainTreeControl();
			this.bottomGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.objectTypeImages_ = new System.Windows.Forms.ImageList(this.components);
			this.checkBoxImages_ = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
			this.bottomPanel_.SuspendLayout();
			this.mainPanel_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stbOUStatusBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).BeginInit();
			this.SuspendLayout();
			// 
			// mainGridBagLayout_
			// 
			this.mainGridBagLayout_.ContainerControl = this;
			this.mainGridBagLayout_.HorzFarMargin = 10;
			this.mainGridBagLayout_.HorzNearMargin = 10;
			this.mainGridBagLayout_.TopMargin = 10;
			// 
			// topLbl_
			// 
			this.topLbl_.AutoSize = true;
			this.mainGridBagLayout_.SetConstraints(this.topLbl_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
			this.topLbl_.Location = new System.Drawing.Point(10, 10);
			this.mainGridBagLayout_.SetMinimumSize(this.topLbl_, new System.Drawing.Size(42, 13));
			this.topLbl_.Name = "_topLbl";
			this.mainGridBagLayout_.SetPreferredSize(this.topLbl_, new System.Drawing.Size(42, 13));
			this.topLbl_.Size = new System.Drawing.Size(42, 13);
			this.topLbl_.TabIndex = 3;
			this.topLbl_.Text = "_topLbl";
			// 
			// bottomPanel_
			// 
			this.mainGridBagLayout_.SetConstraints(this.bottomPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
			this.bottomPanel_.Controls.Add(this.bottomPlaceHolder_);
			this.bottomPanel_.Controls.Add(this.okBtn_);
			this.bottomPanel_.Controls.Add(this.applyBtn_);
			this.bottomPanel_.Controls.Add(this.cancelBtn_);
			this.bottomPanel_.Controls.Add(this.helpBtn_);
			this.bottomPanel_.Location = new System.Drawing.Point(10, 530);
			this.mainGridBagLayout_.SetMinimumSize(this.bottomPanel_, new System.Drawing.Size(200, 35));
			this.bottomPanel_.Name = "_bottomPanel";
			this.mainGridBagLayout_.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(200, 35));
			this.bottomPanel_.Size = new System.Drawing.Size(772, 35);
			this.bottomPanel_.TabIndex = 1;
			// 
			// bottomPlaceHolder_
			// 
			this.bottomGridBagLayout_.SetConstraints(this.bottomPlaceHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.bottomPlaceHolder_.Location = new System.Drawing.Point(26, 7);
			this.bottomGridBagLayout_.SetMinimumSize(this.bottomPlaceHolder_, new System.Drawing.Size(200, 20));
			this.bottomPlaceHolder_.Name = "_bottomPlaceHolder";
			this.bottomGridBagLayout_.SetPreferredSize(this.bottomPlaceHolder_, new System.Drawing.Size(200, 20));
			this.bottomPlaceHolder_.Size = new System.Drawing.Size(484, 20);
			this.bottomPlaceHolder_.TabIndex = 4;
			// 
			// okBtn_
			// 
			this.okBtn_.AutoSize = true;
			this.bottomGridBagLayout_.SetConstraints(this.okBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.okBtn_.HGap = 15;
			this.okBtn_.Location = new System.Drawing.Point(602, 5);
			this.okBtn_.Name = "_okBtn";
			this.okBtn_.Size = new System.Drawing.Size(72, 23);
			this.okBtn_.TabIndex = 0;
			this.okBtn_.Text = "_okBtn";
			this.okBtn_.UIStyle = Xceed.UI.UIStyle.System;
			this.okBtn_.Click += new System.EventHandler(this.okBtn_Click_);
			// 
			// applyBtn_
			// 
			this.applyBtn_.AutoSize = true;
			this.bottomGridBagLayout_.SetConstraints(this.applyBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.applyBtn_.HGap = 15;
			this.applyBtn_.Location = new System.Drawing.Point(510, 5);
			this.applyBtn_.Name = "_applyBtn";
			this.applyBtn_.Size = new System.Drawing.Size(87, 23);
			this.applyBtn_.TabIndex = 2;
			this.applyBtn_.Text = "_applyBtn";
			this.applyBtn_.UIStyle = Xceed.UI.UIStyle.System;
			this.applyBtn_.Click += new System.EventHandler(this.applyBtn_Click_);
			// 
			// cancelBtn_
			// 
			this.cancelBtn_.AutoSize = true;
			this.bottomGridBagLayout_.SetConstraints(this.cancelBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.cancelBtn_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn_.HGap = 15;
			this.cancelBtn_.Location = new System.Drawing.Point(679, 5);
			this.cancelBtn_.Name = "_cancelBtn";
			this.cancelBtn_.Size = new System.Drawing.Size(93, 23);
			this.cancelBtn_.TabIndex = 1;
			this.cancelBtn_.Text = "_cancelBtn";
			this.cancelBtn_.UIStyle = Xceed.UI.UIStyle.System;
			// 
			// helpBtn_
			// 
			this.bottomGridBagLayout_.SetConstraints(this.helpBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.helpBtn_.Disable = ((System.Drawing.Image)(resources.GetObject("_helpBtn.Disable")));
			this.helpBtn_.Location = new System.Drawing.Point(0, 4);
			this.bottomGridBagLayout_.SetMinimumSize(this.helpBtn_, new System.Drawing.Size(26, 26));
			this.helpBtn_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpBtn.MouseOver")));
			this.helpBtn_.Name = "_helpBtn";
			this.helpBtn_.Normal = ((System.Drawing.Image)(resources.GetObject("_helpBtn.Normal")));
			this.bottomGridBagLayout_.SetPreferredSize(this.helpBtn_, new System.Drawing.Size(26, 26));
			this.helpBtn_.Pressed = false;
			this.helpBtn_.Selected = ((System.Drawing.Image)(resources.GetObject("_helpBtn.Selected")));
			this.helpBtn_.Size = new System.Drawing.Size(26, 26);
			this.helpBtn_.TabIndex = 3;
			this.helpBtn_.TabStop = false;
			// 
			// mainPanel_
			// 
			this.mainGridBagLayout_.SetConstraints(this.mainPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.mainPanel_.Controls.Add(this.grid_);
			this.mainPanel_.Controls.Add(this.stbOUStatusBar);
			this.mainPanel_.Controls.Add(this.splitter1);
			this.mainPanel_.Controls.Add(this.tree_);
			this.mainPanel_.Location = new System.Drawing.Point(10, 33);
			this.mainGridBagLayout_.SetMinimumSize(this.mainPanel_, new System.Drawing.Size(200, 100));
			this.mainPanel_.Name = "_mainPanel";
			this.mainGridBagLayout_.SetPreferredSize(this.mainPanel_, new System.Drawing.Size(200, 100));
			this.mainPanel_.Size = new System.Drawing.Size(772, 492);
			this.mainPanel_.TabIndex = 0;
			// 
			// grid_
			// 
			this.grid_.AllowCellNavigation = true;
			this.grid_.DataRowTemplate = this.dataRowTemplate1;
			this.grid_.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grid_.FixedHeaderRows.Add(this.groupByRow1);
			this.grid_.FixedHeaderRows.Add(this.columnManagerRow1);
			this.grid_.Location = new System.Drawing.Point(238, 0);
			this.grid_.Name = "_grid";
			this.grid_.RowSelectorPane.Visible = false;
			this.grid_.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.grid_.SideMargin.Visible = true;
			this.grid_.SideMargin.Width = 6;
			this.grid_.SingleClickEdit = true;
			this.grid_.Size = new System.Drawing.Size(534, 470);
			this.grid_.TabIndex = 2;
			this.grid_.TabStop = false;
			this.grid_.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grid_MouseDown_);
			// 
			// groupByRow1
			// 
			this.groupByRow1.Visible = false;
			// 
			// columnManagerRow1
			// 
			this.columnManagerRow1.AllowColumnReorder = false;
			// 
			// stbOUStatusBar
			// 
			this.stbOUStatusBar.Location = new System.Drawing.Point(238, 470);
			this.stbOUStatusBar.Name = "stbOUStatusBar";
			this.stbOUStatusBar.Size = new System.Drawing.Size(534, 22);
			this.stbOUStatusBar.TabIndex = 5;
			this.stbOUStatusBar.UIStyle = Xceed.SmartUI.UIStyle.UIStyle.Office2003;
			// 
			// splitter1
			// 
			this.splitter1.HorizontalImage = null;
			this.splitter1.Location = new System.Drawing.Point(232, 0);
			this.splitter1.MinSize = 2;
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(6, 492);
			this.splitter1.TabIndex = 3;
			this.splitter1.TabStop = false;
			this.splitter1.VerticalImage = ((System.Drawing.Image)(resources.GetObject("splitter1.VerticalImage")));
			// 
			// tree_
			// 
			this.tree_.ActiveSearchType = Caltavex.Protector.Admin.UI.Controls.Domain.ExtendedDomainTreeControl.SearchType.Name;
			this.tree_.AvailableFilters = Caltavex.Common.Domain.DirectoryObject.ObjectType.Computer | Caltavex.Common.Domain.DirectoryObject.ObjectType.User | Caltavex.Common.Domain.DirectoryObject.ObjectType.Group | Caltavex.Common.Domain.DirectoryObject.ObjectType.OrganizationalUnit | Caltavex.Common.Domain.DirectoryObject.ObjectType.SecGroup | Caltavex.Common.Domain.DirectoryObject.ObjectType.InetOrgPerson;
			this.tree_.AvailableTabs = Caltavex.Common.Domain.SearchByType.ByName;
			this.tree_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
			this.tree_.CheckedPaths = new uint[0];
			this.tree_.Dock = System.Windows.Forms.DockStyle.Left;
			this.tree_.ExactMatch = false;
			this.tree_.FilterByNameText = "";
			this.tree_.GoButtonEnabled = true;
			this.tree_.Location = new System.Drawing.Point(0, 0);
			this.tree_.Name = "_tree";
			this.tree_.OverideFilter = ((Caltavex.Common.Domain.DirectoryObject.ObjectType)(127));
			this.tree_.SelectedFilter = Caltavex.Common.Domain.DirectoryObject.ObjectType.None;
			this.tree_.Size = new System.Drawing.Size(232, 492);
			this.tree_.SplitNames = true;
			this.tree_.TabIndex = 0;
			this.tree_.ActiveTabChanged += new System.EventHandler(this.tree_ActiveTabChanged_);
			this.tree_.TreeRefreshed += new System.EventHandler(this.tree_ApplyButtonClicked_);
			this.tree_.ApplyButtonClicked += new System.EventHandler(this.tree_ApplyButtonClicked_);
			this.tree_.OperationAborted += new Caltavex.Utils.Exceptions.OperationAbortedEventHandler(this.tree_OperationAborted_);
			// 
			// bottomGridBagLayout_
			// 
			this.bottomGridBagLayout_.ContainerControl = this.bottomPanel_;
			// 
			// objectTypeImages_
			// 
			this.objectTypeImages_.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_objectTypeImages.ImageStream")));
			this.objectTypeImages_.TransparentColor = System.Drawing.Color.Transparent;
			this.objectTypeImages_.Images.SetKeyName(0, "");
			this.objectTypeImages_.Images.SetKeyName(1, "");
			this.objectTypeImages_.Images.SetKeyName(2, "");
			this.objectTypeImages_.Images.SetKeyName(3, "");
			this.objectTypeImages_.Images.SetKeyName(4, "");
			this.objectTypeImages_.Images.SetKeyName(5, "");
			// 
			// checkBoxImages_
			// 
			this.checkBoxImages_.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_checkBoxImages.ImageStream")));
			this.checkBoxImages_.TransparentColor = System.Drawing.Color.Transparent;
			this.checkBoxImages_.Images.SetKeyName(0, "");
			this.checkBoxImages_.Images.SetKeyName(1, "");
			this.checkBoxImages_.Images.SetKeyName(2, "");
			this.checkBoxImages_.Images.SetKeyName(3, "");
			this.checkBoxImages_.Images.SetKeyName(4, "");
			this.checkBoxImages_.Images.SetKeyName(5, "");
			// 
			// SelectObjectForm
			// 
			this.AcceptButton = this.okBtn_;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelBtn_;
			this.ClientSize = new System.Drawing.Size(792, 565);
			this.Controls.Add(this.mainPanel_);
			this.Controls.Add(this.bottomPanel_);
			this.Controls.Add(this.topLbl_);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectObjectForm";
			this.ShowInTaskbar = false;
			this.Text = "SelectObjectForm";
			((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
			this.bottomPanel_.ResumeLayout(false);
			this.mainPanel_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grid_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stbOUStatusBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Event handlers

		/// <summary>
		/// Closes the dialog with OK only when ContainsSelection_ finds a checked row, or a
		/// selected row in single mode. Otherwise it shows an error and leaves the form open.
		/// </summary>
		private void okBtn_Click_(object sender, System.EventArgs e)
		{
			if(ContainsSelection_())
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show(this,LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_No_Selection"),
					LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_Title"),MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		private bool IsInSearchByNameTab_()
		{
			return (ExtendedDomainTreeControl.SearchType.Name ==  tree_.ActiveSearchType);
		}

		private void tree_ActiveTabChanged_(object sender, EventArgs e)
		{
			SetTopLabelText_();
		}

		private void tree_OperationAborted_(object sender, OperationAbortedEventArgs e)
		{
			HandleOperationAbortedException_(e.Exception);
		}

		/// <summary>
		/// Wired to both TreeRefreshed and ApplyButtonClicked. It runs the query that matches the
		/// tree's active tab and binds the result. On success, SetTable_ restores the cursor in its
		/// finally block; on an abort, the catch restores it.
		/// </summary>
		private void tree_ApplyButtonClicked_(object sender, EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;
				// The full-tree tab searches by the primary keys of the fully checked paths; the
				// name tab searches by the typed text. Any other tab leaves the wait cursor set.
				if(ExtendedDomainTreeControl.SearchType.FullTree == tree_.ActiveSearchType)
				{
					GetTableByDns_( tree_.FullyCheckedPaths,tree_.SelectedFilter);
				}
				else if (ExtendedDomainTreeControl.SearchType.Name == tree_.ActiveSearchType)
				{
					GetTableByNames_(tree_.FilterByNameText,tree_.ExactMatch,tree_.SelectedFilter);
				}
			}
			catch(SOperationAbortedException ex)
			{
				HandleOperationAbortedException_(ex);
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Shows the same no-selection error as OK. Otherwise it raises ApplyClicked and leaves the
		/// dialog open.
		/// </summary>
		private void applyBtn_Click_(object sender, System.EventArgs e)
		{
			if(!ContainsSelection_())
			{
				MessageBox.Show(this,LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_No_Selection"),
					LocalizationUtils.GetString(resourceManager_,"SelectObjectForm_Title"),MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if (ApplyClicked != null)
			{
				ApplyClicked(this,e);
			}
		}

		#endregion

		#region Private methods
		
		/// <summary>
		/// Maps an object type to the index stored in the TypeEnum column. The GridableImageList
		/// viewer uses that index to pick an image from objectTypeImages_. It is the inverse of
		/// IntToObjectType_; for example, Computer gives 4 and 4 maps back to Computer.
		/// </summary>
		private int ObjectTypeToInt_(DirectoryObject.ObjectType type)
		{
			switch(type)
			{
				case DirectoryObject.ObjectType.Computer:
				{
					return 4;
				}
				case DirectoryObject.ObjectType.SecGroup:
				{
					return 1;
				}
				case DirectoryObject.ObjectType.Group:
				{
					return 3;
				}
				case DirectoryObject.ObjectType.OrganizationalUnit:
				{
					return 2;
				}
				case DirectoryObject.ObjectType.User:
				{
					return 5;
				}
				case DirectoryObject.ObjectType.InetOrgPerson:
				{
					return 0;
				}
			}
			// Types not listed, including combined flags, give -1, which IntToObjectType_ maps to
			// None.
			return -1;
		}

		private DirectoryObject.ObjectType IntToObjectType_(int type)
		{
			switch(type)
			{
				case 0:
				{
					return DirectoryObject.ObjectType.InetOrgPerson;
				}
				case 1:
				{
					return DirectoryObject.ObjectType.SecGroup;
				}
				case 2:
				{
					return DirectoryObject.ObjectType.OrganizationalUnit;
				}
				case 3:
				{
					return DirectoryObject.ObjectType.Group;
				}
				case 4:
				{
					return DirectoryObject.ObjectType.Computer;
				}
				case 5:
				{
					return DirectoryObject.ObjectType.User;
				}
			}
			// Any index outside 0 to 5 maps to None.
			return DirectoryObject.ObjectType.None;
		}

		/// <summary>
		/// Rebuilds a DirectoryObject from a grid row, using its type and primary key, then copies
		/// the name, description and DN.
		/// </summary>
		private DirectoryObject RowToDirectoryObject_(Xceed.Grid.DataRow row)
		{
			// The cell value is unboxed with an int cast, which relies on AddTableColumns_ or
			// defaultTable_ having typed the TypeEnum column as int.
			DirectoryObject.ObjectType type = IntToObjectType_((int)row.Cells[(int)Columns.TypeEnum].Value);
			uint pk = Convert.ToUInt32(row.Cells[(int)Columns.PK].Value);
			string name = Convert.ToString(row.Cells[(int)Columns.Name].Value);
			string desc =  Convert.ToString(row.Cells[(int)Columns.Description].Value);
			string dn = Convert.ToString(row.Cells[(int)Columns.DN].Value);
			DirectoryObject retObject = DirectoryObject.ExistingObject(type,pk);

			retObject.Name = name;
			retObject.Description = desc;
			retObject.DistinguishedName = dn;
			// Only users get a SID copied; other object types keep whatever ExistingObject set.
			if(type == DirectoryObject.ObjectType.User)
			{
				retObject.SID = Convert.ToString(row.Cells[(int)Columns.SID].Value);
			}
			return retObject;
		}

		private delegate void SetTableDelegate_ (DataTable table);

		/// <summary>
		/// Binds a table to the grid, marshalling itself onto the UI thread with BeginInvoke when
		/// called from another thread. The grid is cleared and rebound inside BeginInit and EndInit
		/// pairs. Columns are configured after binding because the bound columns only exist then,
		/// and the finally block always resets the cursor.
		/// </summary>
		private void SetTable_(DataTable table)
		{
			// BeginInvoke returns at once, so when called off the UI thread the binding happens
			// later and the cursor reset happens on the UI thread.
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new SetTableDelegate_(SetTable_),new object[]{table});
			}
			else
			{
				try
				{
					if(table.Rows.Count == 0)
					{
						labelRow_.Visible = true;
					}
					else
					{
						labelRow_.Visible = false;
					} 
					//Grid Binding
					AddTableColumns_(table);
					// The old rows are cleared in a separate init block before the new table's
					// values are adjusted and bound.
					grid_.BeginInit();
					grid_.DataRows.Clear();
					grid_.EndInit();
					grid_.BeginInit();
					// The DN text is rewritten in the DataTable before binding, so the grid only
					// ever shows the formatted value.
					AdjustTableValues_(table);
					grid_.DataSource = table;
					grid_.EndInit();
					SetupGridColumns_();
					// Each new cell gets the grid's MouseDown handler so that right-clicks on
					// cells also open the check and uncheck menu.
					MouseEventHandler handler = new MouseEventHandler(grid_MouseDown_);
					foreach (Xceed.Grid.DataRow row in grid_.DataRows)
					{
						foreach(Cell cell in row.Cells)
						{
							cell.MouseDown += handler;
						}
					}
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}
		}

		/// <summary>
		/// Replaces the DN of rows whose DN starts with "$$$" with a localized display string. The
		/// original DN text is lost from the table, but RowToDirectoryObject_ reads the DN from
		/// this same table.
		/// </summary>
		private void AdjustTableValues_(DataTable table)
		{
			foreach(System.Data.DataRow row in table.Rows)
			{
				string dn = row[(int)Columns.DN] as string;
				if(dn.StartsWith("$$$"))
				{
					string format = LocalizationUtils.GetString(resourceManager_,"DomainGrid_VirtualOUDisplayFormat");
					// The display string is the VirtualOUDisplayFormat pattern, filled with
					// LdapUtils.ExtractName's result with its first two characters removed.
					row[(int)Columns.DN] = string.Format(format,LdapUtils.ExtractName(dn).Substring(2)); 
				}
			}
		}

		private  delegate void GetTableByNamesDelegate_ (string text,bool exactMatch,DirectoryObject.ObjectType filter);

		/// <summary>
		/// Splits the search text into strings, removes the empty ones, and queries by name. When
		/// no strings remain, it binds the empty default table with no result limit. The status bar
		/// is updated before the grid is bound.
		/// </summary>
		private void GetTableByNames_(string text,bool exactMatch,DirectoryObject.ObjectType filter)
		{
			System.Collections.IList searchStrings = new ArrayList(TextUtils.GetSearchStrings(text,tree_.SplitNames));
			int emptyStringIndex;
			// Removes one empty string per pass until IndexOf reports -1, so every occurrence is
			// dropped. For example, "a", "", "b", "" leaves "a", "b".
			while (true)
			{
				emptyStringIndex = searchStrings.IndexOf(string.Empty);
				if(-1 == emptyStringIndex)
				{
					break;
				}
				searchStrings.RemoveAt(emptyStringIndex);
			}

			int scopeObjectsSopResLimit;
			DataTable scopeObjects;
			if(searchStrings.Count > 0)
			{
				// The domain manager also reports the per-type result limit through the out
				// parameter, and SetStatusBar_ uses it to detect overflow.
				scopeObjects = domainManager_.GetAllDirectoryObjectsByNames(searchStrings,tree_.ExactMatch,filter,out scopeObjectsSopResLimit);
			}
			else
			{
				scopeObjects = defaultTable_;
				// int.MaxValue means SetStatusBar_ never shows the too-many-results warning.
				scopeObjectsSopResLimit = int.MaxValue;
			}
			SetStatusBar_(scopeObjects,filter,scopeObjectsSopResLimit);
			SetTable_(scopeObjects);
		}

		private delegate void SetStatusBarDelegate_ (DataTable table,DirectoryObject.ObjectType filter,int limit);
		/// <summary>
		/// Counts the rows of each type and either shows a warning panel, when a type's count
		/// reaches limit + 1, or shows one count panel for each type in the filter. It marshals to
		/// the UI thread like SetTable_.
		/// </summary>
		private void SetStatusBar_(DataTable table,DirectoryObject.ObjectType filter,int limit)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new SetStatusBarDelegate_(SetStatusBar_),new object[]{table,filter,limit});
			}
			else
			{
				int usersCount=0;
				int ousCount=0;
				int computersCount=0;
				int groupsCount=0;
				foreach(System.Data.DataRow row in table.Rows)
				{
					// The Type column is compared as trimmed text. Only the exact strings User,
					// OrganizationalUnit, Computer and Group are counted; other values such as
					// SecGroup add to no panel.
					switch (Convert.ToString(row["Type"]).Trim())
					{
						case "User":
						{
							usersCount++;
							break;
						}
						case "OrganizationalUnit":
						{
							ousCount++;
							break;
						}
						case "Computer":
						{
							computersCount++;
							break;
						}
						case "Group":
						{
							groupsCount++;
							break;
						}
					}
		  
					// Checked after every row, so it stops at the first overflowing type. For
					// example, with limit 100, the 101st User row clears the panels and shows the
					// warning. With int.MaxValue, limit + 1 wraps to int.MinValue in unchecked
					// arithmetic, so a count never matches.
					if(usersCount == limit+1 || computersCount == limit+1 || ousCount == limit+1 || groupsCount == limit+1)
					{
						//found too much mathces 
						stbOUStatusBar.ClearPanels();
						stbOUStatusBar.AddWarningPanel(limit,false);
						stbOUStatusBar.RefreshPanels();
						return;
					}
				}

				//found enough matches
				stbOUStatusBar.ClearPanels();
				// Only types present in the filter get a panel, even if rows of other types were
				// counted.
				if((DirectoryObject.ObjectType.Computer & filter) != 0)
				{
					stbOUStatusBar.AddPanel(OUSearchStatusBar.StatusBarParameters.Computers,computersCount.ToString());
				}
				if((DirectoryObject.ObjectType.User & filter) != 0)
				{
					stbOUStatusBar.AddPanel(OUSearchStatusBar.StatusBarParameters.Users,usersCount.ToString());
				}
				if((DirectoryObject.ObjectType.OrganizationalUnit & filter) != 0)
				{
					stbOUStatusBar.AddPanel(OUSearchStatusBar.StatusBarParameters.OUs,ousCount.ToString());
				}
				if((DirectoryObject.ObjectType.Group & filter) != 0)
				{
					stbOUStatusBar.AddPanel(OUSearchStatusBar.StatusBarParameters.Groups,groupsCount.ToString());
				}			
				stbOUStatusBar.RefreshPanels();
			}
		}

		private delegate void GetTableByDnsDelegate_ (uint [] dnPks,DirectoryObject.ObjectType filter);

		/// <summary>
		/// Queries objects under the given path keys with the filter. An empty key array binds the
		/// default table with no limit, just as an empty name search does.
		/// </summary>
		private void GetTableByDns_(uint [] dnPks,DirectoryObject.ObjectType filter)
		{
			int scopeObjectsSopResLimit;
			DataTable scopeObjects;
			if (dnPks.Length > 0)
			{
				scopeObjects = domainManager_.GetAllDirectoryObjectsByPaths(dnPks, filter, out scopeObjectsSopResLimit);
			}
			else
			{
				scopeObjects = defaultTable_;
				scopeObjectsSopResLimit = int.MaxValue;
			}
			SetStatusBar_(scopeObjects,filter,scopeObjectsSopResLimit);
			SetTable_(scopeObjects);
		}

		/// <summary>
		/// Adds the Check and TypeEnum columns to a freshly fetched table and fills them. Check
		/// starts false, and TypeEnum gets the image index parsed from each row's Type text. The
		/// new columns land at indices 8 and 9 only if the fetched table has exactly the first
		/// eight columns in Columns order.
		/// </summary>
		private void AddTableColumns_(DataTable table)
		{
			if(defaultTable_ == table )
			{
				return;
			}
			table.Columns.Add(SelectObjectForm.Columns.Check.ToString(),typeof(bool));
			table.Columns.Add(SelectObjectForm.Columns.TypeEnum.ToString(),typeof(int));
			foreach(System.Data.DataRow row in table.Rows)
			{
				row[(int)Columns.Check]=false;
				// Enum.Parse throws if a Type value is not an ObjectType name; a name that parses
				// but is not one of the six mapped types gets -1.
				row[(int)Columns.TypeEnum] = ObjectTypeToInt_((DirectoryObject.ObjectType)Enum.Parse(typeof(DirectoryObject.ObjectType),Convert.ToString(row[(int)Columns.Type])));
			}
		}

		/// <summary>
		/// Makes every column read-only, then makes only the check column editable. It sets the
		/// visible order to check, type image, name, DN and description, and hides the key, type
		/// text, SID, level and virtual columns.
		/// </summary>
		private void SetupGridColumns_()
		{
			grid_.BeginInit();
			foreach(Column col in grid_.Columns)
			{
				// To keep the property of making only the grid check boxes column not read only
				// we are making all the columns read only here.
				col.ReadOnly = true;
			}
			grid_.Columns[(int)Columns.Name].Title = nameColumnTitle_;
			grid_.Columns[(int)Columns.Name].FormatProvider = new DistinguishedNameFormatter();
			grid_.Columns[(int)Columns.DN].Title = dnColumnTitle_;
			grid_.Columns[(int)Columns.DN].FormatProvider = new DistinguishedNameFormatter();
			grid_.Columns[(int)Columns.Description].Title = descColumnTitle_;
			grid_.Columns[(int)Columns.TypeEnum].Title = string.Empty;
			grid_.Columns[(int)Columns.Check].Title = string.Empty;
			GridCheckBox checkBox = new GridCheckBox();
			checkBox.Size = new System.Drawing.Size(10,10);
			checkBox.ThreeState = false;
			checkBox.CheckAlign = ContentAlignment.MiddleCenter;
			// Re-enables editing on the check column alone, after the loop above has made all
			// columns read-only.
			grid_.Columns[(int)Columns.Check].ReadOnly = false;
			grid_.Columns[(int)Columns.Check].VisibleIndex = 0;
			grid_.Columns[(int)Columns.Check].Width = 20;
			grid_.Columns[(int)Columns.Check].CellEditor = checkBox;
			grid_.Columns[(int)Columns.Check].CanBeSorted = false;
			grid_.Columns[(int)Columns.Check].CanBeGrouped = false;
			// Blanks the check column's header cell in the column manager row so no caption
			// appears above the checkboxes.
			columnManagerRow1.Cells[(int)Columns.Check].Value = "";
			// Follows showCheckBoxes_ at bind time, so changing ShowCheckBoxes afterwards does not
			// affect the current grid until the next bind.
			grid_.Columns[(int)Columns.Check].Visible = showCheckBoxes_;

			// The type column shows an image from objectTypeImages_ at the stored index instead of
			// the number itself.
			GridableImageList imageList = new GridableImageList(false);
			imageList.Images = this.objectTypeImages_;
			grid_.Columns[(int)Columns.TypeEnum].CellViewer = imageList;
			grid_.Columns[(int)Columns.TypeEnum].Width = 20;
			grid_.Columns[(int)Columns.TypeEnum].VisibleIndex = 1;
			grid_.Columns[(int)Columns.PK].Visible = false;
			grid_.Columns[(int)Columns.Type].Visible = false;
			grid_.Columns[(int)Columns.SID].Visible = false;
			grid_.Columns[(int)Columns.LevelType].Visible = false;
			grid_.Columns[(int)Columns.IsVirtual].Visible = false;
			grid_.Columns[(int)Columns.Name].Width = 200;
			grid_.Columns[(int)Columns.Name].VisibleIndex = 2;
			grid_.Columns[(int)Columns.DN].Width = 200;
			grid_.Columns[(int)Columns.DN].VisibleIndex = 3;
			grid_.Columns[(int)Columns.Description].Width = 200;
			grid_.Columns[(int)Columns.Description].VisibleIndex = 4;
			grid_.EndInit();
		}

		/// <summary>
		/// For a cancellation it restores the cursor and rethrows the same exception to the caller.
		/// For any other error it shows a localized error box, then restores the cursor.
		/// </summary>
		private void HandleOperationAbortedException_(SOperationAbortedException ex)
		{
			if(ex.Error==Errors.OperationCancelled)
			{
				RestoreCursor_();
				throw ex;
			}
			MessageBoxUtils.ShowError(this, LocalizationUtils.GetErrorText(resourceManager_, ex, ex.Message),
				LocalizationUtils.GetErrorTitle(resourceManager_, ex, ex.Message));
			RestoreCursor_();

		}
		/// <summary>
		/// Resets the cursor, re-posting itself to the UI thread with BeginInvoke when called from
		/// another thread.
		/// </summary>
		private void RestoreCursor_()
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new MethodInvoker(RestoreCursor_));
				return;
			}
			this.Cursor = this.Cursor = Cursors.Default;	
		}
		
		/// <summary>
		/// In checkbox mode at least one row must be checked; otherwise a data row must be
		/// selected. A selected but unchecked row does not count in checkbox mode.
		/// </summary>
		private bool ContainsSelection_()
		{
			return( ((ShowCheckBoxes && this.CheckedObjects.Length > 0) ||
				   (!ShowCheckBoxes &&  null != this.SelectedObject))
				   );
		}

		/// <summary>
		/// Picks one of four resource keys, depending on checkbox mode and whether the name-search
		/// tab is active, and shows that text in the top label.
		/// </summary>
		private void SetTopLabelText_()
		{
			string format = string.Empty;
			if(ShowCheckBoxes)
			{
				format = (ExtendedDomainTreeControl.SearchType.Name == tree_.ActiveSearchType) ? 
					"SelectObjectForm_topLbl_ByName" : "SelectObjectForm_topLbl_Tree";
			}
			else
			{
				format = (ExtendedDomainTreeControl.SearchType.Name  == tree_.ActiveSearchType) ? 
					"SelectObjectForm_topLbl_ByName_No_CheckBoxes" : "SelectObjectForm_topLbl_Tree_No_CheckBoxes";
			}
			topLbl_.Text = LocalizationUtils.GetString(resourceManager_,format);
		}

		// return true if for at lease one of the selected rows is unchecked
		private bool HasUncheckedRowsSelected_()
		{
			// Stops at the first selected row whose check value is false or null.
			foreach(Xceed.Grid.DataRow row in grid_.SelectedRows)
			{
				if(!(Convert.ToBoolean(row.Cells[(int)Columns.Check].Value)))
				{
					return true;
				}
			}
			return false;
		}
		
		// return true if for at lease one of the selected rows is checked
		private bool HasCheckedRowsSelected_()
		{
			foreach(Xceed.Grid.DataRow row in grid_.SelectedRows)
			{
				if((Convert.ToBoolean(row.Cells[(int)Columns.Check].Value)))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Opens the check and uncheck menu on a right-click, but only in a multi-selection mode
		/// with at least one row selected. Each item is enabled only if it would change something.
		/// </summary>
		private void grid_MouseDown_(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Check for Right Mouse button pressed
			if(e.Button == MouseButtons.Right)
			{
				// Only the ShowCheckBoxes setter sets MultiExtended, so the menu appears only in
				// checkbox mode.
				if(grid_.SelectionMode == SelectionMode.MultiExtended ||
				   grid_.SelectionMode == SelectionMode.MultiSimple)
				{
					if(grid_.SelectedRows.Count >0)
					{
						// For example, if all the selected rows are checked, Check is disabled and
						// Uncheck is enabled.
						selectObjectFormMenuCheckSelected_.Enabled = HasUncheckedRowsSelected_();
						selectObjectFormMenuUncheckSelected_.Enabled = HasCheckedRowsSelected_();
						selectObjectFormMenu_.ShowMenu( Control.MousePosition, grid_);
					}
				}
			}
		}

		#endregion

		#region ModalService stuff
		/// <summary>
		/// Forwards the checked objects of the form that raised ApplyClicked to the stored current_
		/// callback, if both exist.
		/// </summary>
		private void ApplyClicked_(object sender, System.EventArgs args)
		{
			SelectObjectForm selectObjForm = sender as SelectObjectForm;
			if(null != selectObjForm && null != current_)
			{
				current_(selectObjForm.CheckedObjects);
			}
		}

		/// <summary>
		/// Builds a ready-to-show dialog. InitialFilter and AvailableFilters are set before Init
		/// because Init hands them to the tree. Localize runs again after Init, and ShowCheckBoxes
		/// is set last so the grid mode and top label match the requested mode.
		/// </summary>
		private SelectObjectForm GetSelectObjectForm_(bool showApplyBtn, bool showCheckBoxes,DirectoryObject.ObjectType filters, string searchText)
		{
			SelectObjectForm selectObject = new SelectObjectForm(domainManager_, treeLogic_);
			
			selectObject.InitialFilter = searchText;
			selectObject.AvailableFilters = filters;
			selectObject.Init();
			selectObject.Localize();
			selectObject.BackColor = ControlUtils.CommonBackgroundColor;
			selectObject.Icon = ControlUtils.CompanyIcon;
			selectObject.ShowApplyButton = showApplyBtn;
			selectObject.ShowCheckBoxes = showCheckBoxes;
			selectObject.StartPosition = FormStartPosition.CenterScreen;
			return selectObject;
		}

		/// <summary>
		/// Shows a new dialog modally and hands the result to OkClickedHandler. On OK the result is
		/// the checked objects, or the one selected object. On Cancel, or with no selection, the
		/// handler gets an empty array.
		/// </summary>
		public void OpenSelectObjectForm(OpenSelectObjectFormArgs args)
		{
			DirectoryObject[] selectedObjects = new DirectoryObject[0];

			// Available filters start as args.Filter and are replaced by args.AvailableFilters
			// once Init has run.
			using(SelectObjectForm selectObject = GetSelectObjectForm_(args.ShowApply, args.ShowCheckBoxes, args.Filter,String.Empty))
			{
				selectObject.AvailableFilters = args.AvailableFilters;
				// The Apply callback is connected only when the Apply button is shown and the
				// caller defined a handler.
				if(args.ShowApply && args.IsApplyClickedHandlerDefined)
				{
					current_ = args.ApplyClickedHandler;
					selectObject.ApplyClicked += new EventHandler(ApplyClicked_);
				}
				// The using block disposes the dialog once the result has been read.
				DialogResult dialogResult = selectObject.ShowDialog();
				if(DialogResult.OK == dialogResult)
				{
					if(args.ShowCheckBoxes)
					{
						selectedObjects = selectObject.CheckedObjects;
					}
					else if(null != selectObject.SelectedObject)
					{
						selectedObjects = new DirectoryObject[]{selectObject.SelectedObject};
					}
				}
				// Called whatever the dialog result, whenever a handler is given.
				if(null != args.OkClickedHandler)
				{
					args.OkClickedHandler(selectedObjects);
				}
			}
		}

		// This is a special overload to be used when the user can 
		// select only one object and he must be a Domain Technician.
		public Technician OpenSearchObjectForm(string searchText)
		{
			Technician retVal = null;
			// Single selection, no Apply button, users only, with the tree's initial filter taken
			// from searchText.
			using (SelectObjectForm selectObject = GetSelectObjectForm_(false, false, DirectoryObject.ObjectType.User,searchText))
			{
				DialogResult dialogResult = selectObject.ShowDialog();
				if(DialogResult.OK == dialogResult)
				{
					// OK is only accepted with a selected row, so SelectedObject is set here.
					// RowToDirectoryObject_ copies the SID because the row is a User.
					retVal = Technician.DomainTechnician(selectObject.SelectedObject.Name,
						selectObject.SelectedObject.SID);
				}
			}
			return retVal;
		}

		#endregion

		#region Grid Columns definitions

		/// <summary>
		/// Column positions shared by the DataTable, the grid columns and the row cells. The order
		/// matches defaultTable_, and Check and TypeEnum are the two columns appended by
		/// AddTableColumns_.
		/// </summary>
		private enum Columns:int 
		{
			Type	  = 0,
			PK        = 1,
			Name      = 2,
			DN        = 3,
			Description = 4,
			SID       = 5,
			LevelType = 6,
			IsVirtual = 7,
			/// <summary>
			/// Matches the literal index 8 used in the context-menu handler.
			/// </summary>
			Check	  = 8,
			TypeEnum  = 9
		}

		private enum CheckStateImageIndex_
		{
			Blank,
			BlankMO,
			Checked,
			CheckedMO,
			Mixed,
			MixedMO
		}

		#endregion
    }
}
