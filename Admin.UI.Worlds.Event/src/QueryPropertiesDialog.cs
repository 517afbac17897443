/*
 * A dialog for editing a query. It works on the object returned by `query.Copy()`, so it never
 * touches the caller's instance directly. `_LoadQuery` builds one list item per filter in the
 * query body and stores that filter's control in the item's `Tag`. Selecting an item moves its
 * control into the centre panel, and a control's state changes are mirrored into the item's check
 * box. Name, description and filter edits go straight into `_query` and set `_dirty`. Save, Save
 * As and Run each validate every filter before raising their event, and closing with unsaved edits
 * asks whether to save unless `Close(false)` was used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.Common.Events;
using Caltavex.Common.Queries;
using Caltavex.Protector.Admin.UI.Worlds.Events.Controls.QueryFilters;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;

namespace Caltavex.Protector.Admin.UI.Worlds.Events
{
	/// <summary>
	/// Save and Run hand subscribers the same `_query` instance the dialog keeps editing, while
	/// Save As hands out a separate copy.
	/// </summary>
	public class QueryPropertiesDialog : Form
	{
		#region Consts

		/// <summary>
		/// Lower bound for the filter list width, which `_LoadQuery` computes as max(150, column
		/// content width + `MenuItemIndentation`).
		/// </summary>
		private const int MinimumMenuWidth = 150;

		/// <summary>
		/// Left offset of the item text in owner drawing, leaving room for the filter image; it is
		/// also added to the measured column width when sizing the list.
		/// </summary>
		private const int MenuItemIndentation = 27;

		/// <summary>
		/// Row height of the filter list; Load gets this height by assigning an image list whose
		/// images are 1 pixel wide and this tall.
		/// </summary>
		private const int MenuItemHeight = 24;

		/// <summary>
		/// Used both as the left inset of the title label and as the top and left offset of
		/// whichever filter control is shown.
		/// </summary>
		private const int FilterControlMargin = 15;

		/// <summary>
		/// Offset of the filter-enabled image from the left and top of an item's bounds.
		/// </summary>
		private const int FilterImagePaddingX = 6;

		private const int FilterImagePaddingY = 4;

		#endregion

		#region Designer code

		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutMain;

		private System.ComponentModel.IContainer components;

		#endregion

        #region Events

		public event EventHandler Save;

        public event EventHandler SaveAs;

		public event EventHandler Run;

		#endregion

		#region Fields

		/// <summary>
		/// The working copy that every edit in the dialog writes into.
		/// </summary>
		private Query _query;

		private EventLocalizer _eventLocalizer;

		private System.Windows.Forms.ListView listViewMenu;

		private System.Windows.Forms.ColumnHeader Filter;

		private System.Resources.ResourceManager _resourceManager;

		private Image _imgFilterEnabled;

		/// <summary>
		/// Set by name, description and filter state changes. Saving does not clear it; only
		/// `_LoadQuery` and `ResetDirtyFlag` do.
		/// </summary>
		private bool _dirty;

		private Panel panelBottom;

		private LayoutCheckBox chkAdvanced;

		private Panel panelCenter;

		private LayoutXPButton btnRun;

		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutBottom;

		private LayoutXPButton btnClose;

		private Panel panelPlaceHolder;

		private LayoutXPButton btnSaveAs;

		private LayoutXPButton btnSave;

		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutCenter;

		private Panel panelTop;

		private Xceed.Editors.WinTextBox txtName;

		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutTop;

		private LayoutLabel lblName;

		private Label lblTitle;

		private Panel panelFilter;

		private Caltavex.UI.Common.Controls.Basic.DescriptionLabel descriptionLabel;

	    /// <summary>
	    /// Gates the unsaved-changes prompt in `FormClosing`. Load sets it to true, and
	    /// `Close(false)` sets it to false.
	    /// </summary>
	    private bool _confirmSave;

		#endregion

		/// <summary>
		/// Both arguments are required; a null for either throws before any state is set.
		/// </summary>
		public QueryPropertiesDialog(System.Resources.ResourceManager resourceManager, Query query)
		{
			if (resourceManager == null)
				throw new ArgumentNullException();
			if (query == null)
				throw new ArgumentNullException();

			_query = query.Copy();
			_eventLocalizer = new EventLocalizer(LocalizationUtils.CultureInfo);
			_resourceManager = resourceManager;

			_imgFilterEnabled = EventUiUtils.GetResourceImage("General.FilterEnabled.gif");

			InitializeComponent();
		}

	    #region Public methods

        /// <summary>
        /// Passing false closes without the save prompt even when there are unsaved edits.
        /// </summary>
        public void Close(bool confirmSave)
        {
	        _confirmSave = confirmSave;
	        Close();
        }

        public void ResetDirtyFlag()
		{
			_dirty = false;
		}

		/// <summary>
		/// Replaces the working copy and rebuilds the name box, filter list and title from it, then
		/// clears the dirty flag.
		/// </summary>
		public void SetQuery(Query query)
		{
			if (query == null)
				throw new ArgumentNullException("query");

			_query = query.Copy();

			_LoadQuery();
		}

		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
		    this.gridBagLayoutMain = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
		    this.panelCenter = new System.Windows.Forms.Panel();
		    this.lblTitle = new System.Windows.Forms.Label();
		    this.panelFilter = new System.Windows.Forms.Panel();
		    this.chkAdvanced = new Caltavex.UI.Common.Controls.Layout.LayoutCheckBox();
		    this.panelBottom = new System.Windows.Forms.Panel();
		    this.panelPlaceHolder = new System.Windows.Forms.Panel();
		    this.btnClose = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
		    this.btnSaveAs = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
		    this.btnSave = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
		    this.btnRun = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
		    this.panelTop = new System.Windows.Forms.Panel();
		    this.txtName = new Xceed.Editors.WinTextBox();
		    this.lblName = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
		    this.listViewMenu = new System.Windows.Forms.ListView();
		    this.Filter = new System.Windows.Forms.ColumnHeader();
		    this.descriptionLabel = new Caltavex.UI.Common.Controls.Basic.DescriptionLabel();
		    this.gridBagLayoutBottom = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
		    this.gridBagLayoutCenter = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
		    this.gridBagLayoutTop = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).BeginInit();
		    this.panelCenter.SuspendLayout();
		    this.panelBottom.SuspendLayout();
		    this.panelTop.SuspendLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.txtName)).BeginInit();
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutBottom)).BeginInit();
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutCenter)).BeginInit();
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutTop)).BeginInit();
		    this.SuspendLayout();
		    // 
		    // gridBagLayoutMain
		    // 
		    this.gridBagLayoutMain.BottomMargin = 10;
		    this.gridBagLayoutMain.ContainerControl = this;
		    this.gridBagLayoutMain.HorzFarMargin = 10;
		    this.gridBagLayoutMain.HorzNearMargin = 10;
		    this.gridBagLayoutMain.TopMargin = 10;
		    // 
		    // panelCenter
		    // 
		    this.panelCenter.BackColor = System.Drawing.Color.Gray;
		    this.gridBagLayoutMain.SetConstraints(this.panelCenter, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
		    this.panelCenter.Controls.Add(this.lblTitle);
		    this.panelCenter.Controls.Add(this.panelFilter);
		    this.panelCenter.Location = new System.Drawing.Point(141, 123);
		    this.gridBagLayoutMain.SetMinimumSize(this.panelCenter, new System.Drawing.Size(478, 349));
		    this.panelCenter.Name = "panelCenter";
		    this.gridBagLayoutMain.SetPreferredSize(this.panelCenter, new System.Drawing.Size(478, 349));
		    this.panelCenter.Size = new System.Drawing.Size(458, 339);
		    this.panelCenter.TabIndex = 3;
		    // 
		    // lblTitle
		    // 
		    this.gridBagLayoutCenter.SetConstraints(this.lblTitle, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.TopLeft, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(FilterControlMargin, 0, 0, 0), 0, 0, false));
		    this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
		    this.lblTitle.ForeColor = System.Drawing.Color.White;
		    this.lblTitle.Location = new System.Drawing.Point(15, 0);
		    this.gridBagLayoutCenter.SetMinimumSize(this.lblTitle, new System.Drawing.Size(427, 30));
		    this.lblTitle.Name = "lblTitle";
		    this.gridBagLayoutCenter.SetPreferredSize(this.lblTitle, new System.Drawing.Size(427, 30));
		    this.lblTitle.Size = new System.Drawing.Size(443, 30);
		    this.lblTitle.TabIndex = 2;
		    this.lblTitle.Text = "lblTitle";
		    this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		    // 
		    // panelFilter
		    // 
		    this.panelFilter.AutoScroll = true;
		    this.panelFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
		    this.gridBagLayoutCenter.SetConstraints(this.panelFilter, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(1, 0, 1, 1), 0, 0, false));
		    this.panelFilter.Location = new System.Drawing.Point(1, 30);
		    this.gridBagLayoutCenter.SetMinimumSize(this.panelFilter, new System.Drawing.Size(441, 293));
		    this.panelFilter.Name = "panelFilter";
		    this.gridBagLayoutCenter.SetPreferredSize(this.panelFilter, new System.Drawing.Size(441, 293));
		    this.panelFilter.Size = new System.Drawing.Size(456, 308);
		    this.panelFilter.TabIndex = 3;
		    // 
		    // chkAdvanced
		    // 
		    this.chkAdvanced.AutoSize = true;
		    this.chkAdvanced.Checked = false;
		    this.chkAdvanced.CheckState = System.Windows.Forms.CheckState.Unchecked;
		    this.gridBagLayoutMain.SetConstraints(this.chkAdvanced, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 15), 0, 0, false));
		    this.chkAdvanced.HGap = 6;
		    this.chkAdvanced.Location = new System.Drawing.Point(10, 472);
		    this.chkAdvanced.Name = "chkAdvanced";
		    this.chkAdvanced.PreferredSize = new System.Drawing.Size(102, 19);
		    this.chkAdvanced.Size = new System.Drawing.Size(102, 19);
		    this.chkAdvanced.TabIndex = 4;
		    this.chkAdvanced.Text = "chkAdvanced";
		    this.chkAdvanced.UIStyle = Xceed.UI.UIStyle.MicrosoftDotNet_01;
		    // 
		    // panelBottom
		    // 
		    this.gridBagLayoutMain.SetConstraints(this.panelBottom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
		    this.panelBottom.Controls.Add(this.panelPlaceHolder);
		    this.panelBottom.Controls.Add(this.btnClose);
		    this.panelBottom.Controls.Add(this.btnSaveAs);
		    this.panelBottom.Controls.Add(this.btnSave);
		    this.panelBottom.Controls.Add(this.btnRun);
		    this.panelBottom.Location = new System.Drawing.Point(10, 506);
		    this.gridBagLayoutMain.SetMinimumSize(this.panelBottom, new System.Drawing.Size(632, 72));
		    this.panelBottom.Name = "panelBottom";
		    this.gridBagLayoutMain.SetPreferredSize(this.panelBottom, new System.Drawing.Size(632, 72));
		    this.panelBottom.Size = new System.Drawing.Size(589, 72);
		    this.panelBottom.TabIndex = 5;
		    // 
		    // panelPlaceHolder
		    // 
		    this.gridBagLayoutBottom.SetConstraints(this.panelPlaceHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
		    this.panelPlaceHolder.Location = new System.Drawing.Point(78, 26);
		    this.gridBagLayoutBottom.SetMinimumSize(this.panelPlaceHolder, new System.Drawing.Size(292, 18));
		    this.panelPlaceHolder.Name = "panelPlaceHolder";
		    this.gridBagLayoutBottom.SetPreferredSize(this.panelPlaceHolder, new System.Drawing.Size(292, 18));
		    this.panelPlaceHolder.Size = new System.Drawing.Size(249, 18);
		    this.panelPlaceHolder.TabIndex = 4;
		    // 
		    // btnClose
		    // 
		    this.btnClose.AutoSize = true;
		    this.gridBagLayoutBottom.SetConstraints(this.btnClose, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
		    this.btnClose.HGap = 15;
		    this.btnClose.Location = new System.Drawing.Point(507, 24);
		    this.btnClose.Name = "btnClose";
		    this.btnClose.Size = new System.Drawing.Size(82, 23);
		    this.btnClose.TabIndex = 8;
		    this.btnClose.Text = "btnClose";
		    this.btnClose.UIStyle = Xceed.UI.UIStyle.MicrosoftDotNet_01;
		    this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
		    // 
		    // btnSaveAs
		    // 
		    this.btnSaveAs.AutoSize = true;
		    this.gridBagLayoutBottom.SetConstraints(this.btnSaveAs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
		    this.btnSaveAs.HGap = 15;
		    this.btnSaveAs.Location = new System.Drawing.Point(410, 24);
		    this.btnSaveAs.Name = "btnSaveAs";
		    this.btnSaveAs.Size = new System.Drawing.Size(92, 23);
		    this.btnSaveAs.TabIndex = 7;
		    this.btnSaveAs.Text = "btnSaveAs";
		    this.btnSaveAs.UIStyle = Xceed.UI.UIStyle.MicrosoftDotNet_01;
		    this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
		    // 
		    // btnSave
		    // 
		    this.btnSave.AutoSize = true;
		    this.gridBagLayoutBottom.SetConstraints(this.btnSave, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
		    this.btnSave.HGap = 15;
		    this.btnSave.Location = new System.Drawing.Point(327, 24);
		    this.btnSave.Name = "btnSave";
		    this.btnSave.Size = new System.Drawing.Size(78, 23);
		    this.btnSave.TabIndex = 6;
		    this.btnSave.Text = "btnSave";
		    this.btnSave.UIStyle = Xceed.UI.UIStyle.MicrosoftDotNet_01;
		    this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
		    // 
		    // btnRun
		    // 
		    this.btnRun.AutoSize = true;
		    this.gridBagLayoutBottom.SetConstraints(this.btnRun, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
		    this.btnRun.HGap = 15;
		    this.btnRun.Location = new System.Drawing.Point(0, 24);
		    this.btnRun.Name = "btnRun";
		    this.btnRun.Size = new System.Drawing.Size(73, 23);
		    this.btnRun.TabIndex = 5;
		    this.btnRun.Text = "btnRun";
		    this.btnRun.UIStyle = Xceed.UI.UIStyle.MicrosoftDotNet_01;
		    this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
		    // 
		    // panelTop
		    // 
		    this.gridBagLayoutMain.SetConstraints(this.panelTop, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
		    this.panelTop.Controls.Add(this.txtName);
		    this.panelTop.Controls.Add(this.lblName);
		    this.panelTop.Location = new System.Drawing.Point(10, 10);
		    this.gridBagLayoutMain.SetMinimumSize(this.panelTop, new System.Drawing.Size(589, 47));
		    this.panelTop.Name = "panelTop";
		    this.gridBagLayoutMain.SetPreferredSize(this.panelTop, new System.Drawing.Size(589, 47));
		    this.panelTop.Size = new System.Drawing.Size(589, 47);
		    this.panelTop.TabIndex = 6;
		    // 
		    // txtName
		    // 
		    this.gridBagLayoutTop.SetConstraints(this.txtName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
		    this.txtName.DropDownButton = null;
		    this.txtName.Location = new System.Drawing.Point(50, 13);
		    this.gridBagLayoutTop.SetMinimumSize(this.txtName, new System.Drawing.Size(546, 20));
		    this.txtName.Name = "txtName";
		    this.txtName.TextBoxArea.Name = "";
		    this.txtName.TextBoxArea.TabIndex = 0;
		    this.txtName.TextBoxArea.TextChanged += new System.EventHandler(this.txtName_TextBoxArea_TextChanged);
		    this.gridBagLayoutTop.SetPreferredSize(this.txtName, new System.Drawing.Size(546, 20));
		    this.txtName.Size = new System.Drawing.Size(539, 20);
		    this.txtName.TabIndex = 0;
		    this.txtName.UIStyle = Xceed.UI.UIStyle.MicrosoftDotNet_01;
		    // 
		    // lblName
		    // 
		    this.lblName.AutoSize = true;
		    this.gridBagLayoutTop.SetConstraints(this.lblName, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
		    this.lblName.Location = new System.Drawing.Point(0, 16);
		    this.lblName.Name = "lblName";
		    this.lblName.Size = new System.Drawing.Size(45, 13);
		    this.lblName.TabIndex = 2;
		    this.lblName.Text = "lblName";
		    // 
		    // listViewMenu
		    // 
		    this.listViewMenu.CheckBoxes = true;
		    this.listViewMenu.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Filter});
		    this.gridBagLayoutMain.SetConstraints(this.listViewMenu, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
		    this.listViewMenu.FullRowSelect = true;
		    this.listViewMenu.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		    this.listViewMenu.HideSelection = false;
		    this.listViewMenu.Location = new System.Drawing.Point(10, 123);
		    this.gridBagLayoutMain.SetMinimumSize(this.listViewMenu, new System.Drawing.Size(121, 372));
		    this.listViewMenu.MultiSelect = false;
		    this.listViewMenu.Name = "listViewMenu";
		    this.listViewMenu.OwnerDraw = true;
		    this.gridBagLayoutMain.SetPreferredSize(this.listViewMenu, new System.Drawing.Size(121, 372));
		    this.listViewMenu.ShowGroups = false;
		    this.listViewMenu.Size = new System.Drawing.Size(121, 339);
		    this.listViewMenu.TabIndex = 2;
		    this.listViewMenu.UseCompatibleStateImageBehavior = false;
		    this.listViewMenu.View = System.Windows.Forms.View.Details;
		    this.listViewMenu.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.listViewMenu_DrawItem);
		    // 
		    // Filter
		    // 
		    this.Filter.Text = "Filter";
		    // 
		    // descriptionLabel
		    // 
		    this.descriptionLabel.AutoSize = true;
		    this.descriptionLabel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		    this.gridBagLayoutMain.SetConstraints(this.descriptionLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 10), 0, 0, false));
		    this.descriptionLabel.Description = "descriptionLabel";
		    this.descriptionLabel.Location = new System.Drawing.Point(10, 67);
		    this.descriptionLabel.Margin = new System.Windows.Forms.Padding(0);
		    this.gridBagLayoutMain.SetMinimumSize(this.descriptionLabel, new System.Drawing.Size(91, 46));
		    this.descriptionLabel.Name = "descriptionLabel";
		    this.gridBagLayoutMain.SetPreferredSize(this.descriptionLabel, new System.Drawing.Size(91, 46));
		    this.descriptionLabel.Size = new System.Drawing.Size(592, 49);
		    this.descriptionLabel.TabIndex = 7;
		    // 
		    // gridBagLayoutBottom
		    // 
		    this.gridBagLayoutBottom.ContainerControl = this.panelBottom;
		    // 
		    // gridBagLayoutCenter
		    // 
		    this.gridBagLayoutCenter.ContainerControl = this.panelCenter;
		    // 
		    // gridBagLayoutTop
		    // 
		    this.gridBagLayoutTop.ContainerControl = this.panelTop;
		    // 
		    // QueryPropertiesDialog
		    // 
		    this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
		    this.ClientSize = new System.Drawing.Size(609, 588);
		    this.Controls.Add(this.descriptionLabel);
		    this.Controls.Add(this.listViewMenu);
		    this.Controls.Add(this.panelTop);
		    this.Controls.Add(this.panelBottom);
		    this.Controls.Add(this.chkAdvanced);
		    this.Controls.Add(this.panelCenter);
		    this.MaximizeBox = false;
		    this.MinimizeBox = false;
		    this.Name = "QueryPropertiesDialog";
		    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		    this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QueryPropertiesDialog_FormClosing);
		    this.Load += new System.EventHandler(this.QueryPropertiesDialog_Load);
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutMain)).EndInit();
		    this.panelCenter.ResumeLayout(false);
		    this.panelBottom.ResumeLayout(false);
		    this.panelTop.ResumeLayout(false);
		    this.panelTop.PerformLayout();
		    ((System.ComponentModel.ISupportInitialize)(this.txtName)).EndInit();
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutBottom)).EndInit();
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutCenter)).EndInit();
		    ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutTop)).EndInit();
		    this.ResumeLayout(false);
		    this.PerformLayout();

		}
		#endregion

		#region Event handlers

		/// <summary>
		/// Fixes the row height, sizes the top and bottom panels, localizes the texts, and only
		/// then loads the query.
		/// </summary>
		private void QueryPropertiesDialog_Load(object sender, EventArgs e)
		{
			listViewMenu.SmallImageList = new ImageList() { ImageSize = new Size(1, MenuItemHeight) };
			// Load resets this to true, so an earlier `Close(false)` does not carry over.
			_confirmSave = true;

			//compute dialog size
			int width, height;
			Syncfusion.Windows.Forms.Tools.GridBagConstraints constraints;

			// The panel size is the minimum size of its inner layout plus that layout's margins.
			// The same sequence is repeated below for the bottom panel.
			width = gridBagLayoutTop.MinimumLayoutSize().Width + gridBagLayoutTop.HorzFarMargin + gridBagLayoutTop.HorzNearMargin;
			height = gridBagLayoutTop.MinimumLayoutSize().Height + gridBagLayoutTop.TopMargin + gridBagLayoutTop.BottomMargin;
			constraints = gridBagLayoutMain.GetConstraints(panelTop);
			// The panel's constraints are switched off with `IsEmpty` while the panel is resized
			// and its minimum and preferred sizes are recorded, then switched back on.
			constraints.IsEmpty = true;
			gridBagLayoutMain.SetConstraints(panelTop, constraints);
            panelTop.Size = new Size(width, height);
		    gridBagLayoutMain.SetMinimumSize(panelTop, panelTop.Size);
			gridBagLayoutMain.SetPreferredSize(panelTop, panelTop.Size);
			constraints.IsEmpty = false;
			gridBagLayoutMain.SetConstraints(panelTop, constraints);

			width = gridBagLayoutBottom.MinimumLayoutSize().Width + gridBagLayoutBottom.HorzFarMargin + gridBagLayoutBottom.HorzNearMargin;
			height = gridBagLayoutBottom.MinimumLayoutSize().Height + gridBagLayoutBottom.TopMargin + gridBagLayoutBottom.BottomMargin;
			constraints = gridBagLayoutMain.GetConstraints(panelBottom);
			constraints.IsEmpty = true;
			gridBagLayoutMain.SetConstraints(panelBottom, constraints);
            panelBottom.Size = new Size(width, height);
		    gridBagLayoutMain.SetMinimumSize(panelBottom, panelBottom.Size);
			gridBagLayoutMain.SetPreferredSize(panelBottom, panelBottom.Size);
			constraints.IsEmpty = false;
			gridBagLayoutMain.SetConstraints(panelBottom, constraints);
            
			//localization
			Icon = ControlUtils.CompanyIcon;
			btnClose.Text = LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_btnClose);
			btnSaveAs.Text = LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_btnSaveAs);
			btnSave.Text = LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_btnSave);
			btnRun.Text = LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_btnRun);
			chkAdvanced.Text = LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_chkAdvanced);
			lblName.Text = LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_lblName);

			Caltavex.UI.Common.Utils.ControlUtils.AdjustButtonsWidths(btnClose, btnSaveAs, btnSave, btnRun);

		    // The advanced check box is localized but never shown.
		    chkAdvanced.Visible = false;

		    descriptionLabel.Init(_query.Description,
		        LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_descriptionLabel_Add),
		        LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_descriptionLabel_Edit),
		        LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_descriptionLabel_Title),
		        LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_descriptionLabel_Ok),
		        LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_descriptionLabel_Cancel));

		    // Subscribed after `Init`. From here on, every description change is written into
		    // `_query` and marks it dirty.
		    descriptionLabel.DescriptionChanged += descriptionLabel_DescriptionChanged;

		    _LoadQuery();
		}

		/// <summary>
		/// Clears the list and refills it from `_query.Body`. The check guard and the selection
		/// handler are detached while items are added, so neither runs until the list is complete.
		/// </summary>
		private void _LoadQuery()
		{
		    _SetDialogTitle();

		    // Setting this text fires `TextChanged`, which sets `_dirty`; that is why `_dirty` is
		    // cleared at the very end.
		    txtName.TextBoxArea.Text = _query.Name;
		    listViewMenu.Items.Clear();
		    listViewMenu.ItemCheck -= listViewMenu_ItemCheck;
		    listViewMenu.SelectedIndexChanged -= listViewMenu_SelectedIndexChanged;

		    // Only the first column carrying this label counts. The first filter on that column
		    // becomes the initial selection; if there is none, item 0 is selected.
		    var defaultFilterColumns =
		        Query.DatasourceConfig[_query.Type].GetColumnsByLabel("DefaultQueryFilter");
		    ListViewItem defaultSelectedItem = null;

		    foreach (var filter in _query.Body)
		    {
		        // Each filter gets its own control. The item's `Tag` holds it, and drawing, check
		        // syncing, selection and validation all read it back from there.
		        var control = QueryFilterControlFactory.GetControl(filter);
		        control.UiControl.Anchor = AnchorStyles.Top | AnchorStyles.Left;
		        control.UiControl.Top = FilterControlMargin;
		        control.UiControl.Left = FilterControlMargin;
		        control.StateChanged += control_StateChanged;

		        var item = new ListViewItem();
		        item.Text = _eventLocalizer.GetLocalizedColumnName(_query.Type, filter.ColumnName);
		        item.Checked = filter.Enabled;
		        item.Tag = control;
		        listViewMenu.Items.Add(item);

		        if (defaultSelectedItem == null && defaultFilterColumns.Count > 0 &&
		            filter.ColumnName == defaultFilterColumns[0].Name)
		        {
		            defaultSelectedItem = item;
		        }
		    }

		    listViewMenu.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
			// For example, content width 110 gives 110+27=137, which is raised to 150. Content
			// width 140 gives 167.
			int width = Math.Max(MinimumMenuWidth, listViewMenu.Columns[0].Width + MenuItemIndentation);
			Syncfusion.Windows.Forms.Tools.GridBagConstraints constraints;
			constraints = gridBagLayoutMain.GetConstraints(listViewMenu);
			constraints.IsEmpty = true;
			gridBagLayoutMain.SetConstraints(listViewMenu, constraints);
			listViewMenu.ClientSize = new Size(width, listViewMenu.ClientSize.Height);
			gridBagLayoutMain.SetMinimumSize(listViewMenu, listViewMenu.Size);
			gridBagLayoutMain.SetPreferredSize(listViewMenu, listViewMenu.Size);
			constraints.IsEmpty = false;
			gridBagLayoutMain.SetConstraints(listViewMenu, constraints);

			// Stretches the single column to the list's client width.
			listViewMenu.Columns[0].Width = listViewMenu.ClientSize.Width;
			listViewMenu.ItemCheck += listViewMenu_ItemCheck;
			listViewMenu.SelectedIndexChanged += listViewMenu_SelectedIndexChanged;

		    // Selection happens after the handlers are reattached, so it raises
		    // `SelectedIndexChanged`, which shows the chosen filter's control.
		    if (listViewMenu.Items.Count != 0)
		    {
		        if (defaultSelectedItem != null)
		        {
		            defaultSelectedItem.Selected = true;
		        }
		        else
		        {
		            listViewMenu.Items[0].Selected = true;
		        }
		    }
		    _dirty = false;
		}

		private void descriptionLabel_DescriptionChanged(object sender, EventArgs e)
		{
            _query.Description = descriptionLabel.Description;
		    _dirty = true;
		}
        
		/// <summary>
		/// Copies the sender's `Filter.Enabled` onto the check box of the item tagged with that
		/// control. The flag lets the change pass the `ItemCheck` guard.
		/// </summary>
		private void control_StateChanged(object sender, EventArgs e)
		{
		    IQueryFilterControl control = sender as IQueryFilterControl;
			_InternalCheckStateChange = true;
			foreach (ListViewItem item in listViewMenu.Items)
			{
				if (object.ReferenceEquals(item.Tag, control))
					item.Checked = control.Filter.Enabled;
			}
			_InternalCheckStateChange = false;
			_dirty = true;
		}

		/// <summary>
		/// True only while `control_StateChanged` updates check boxes. Any other check change is
		/// reverted.
		/// </summary>
		private bool _InternalCheckStateChange;

		/// <summary>
		/// Clicking a check box does nothing; check marks follow only the filter controls' state.
		/// </summary>
		private void listViewMenu_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			//Changing check state automaticly is forbidden
			if (!_InternalCheckStateChange)
				e.NewValue = e.CurrentValue;
		}

		/// <summary>
		/// Ignores moments when no item is selected. On a real selection, the panel is emptied and
		/// the chosen item's control is placed at the margin offset.
		/// </summary>
		private void listViewMenu_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listViewMenu.SelectedItems.Count != 1)
				return;

			IQueryFilterControl filterControl = listViewMenu.SelectedItems[0].Tag as IQueryFilterControl;
			lblTitle.Text = listViewMenu.SelectedItems[0].Text; 
			panelFilter.Controls.Clear();
			panelFilter.Controls.Add(filterControl.UiControl);
			filterControl.UiControl.Top = FilterControlMargin;
		    filterControl.UiControl.Left = FilterControlMargin;
		}

		/// <summary>
		/// With a title string T, type text X and name "Daily", the title becomes "T: [X] - Daily".
		/// </summary>
		private void _SetDialogTitle()
		{
            string text = string.Format("{0}: [{1}] - {2}",
                LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_TitleQuery),
                _eventLocalizer.ToString(_query.Type),
                _query.Name);
			Text = text;
		}

		/// <summary>
		/// Draws the text `MenuItemIndentation` pixels in and centred vertically. For example,
		/// bounds height 24 and text height 14 give a y offset of 5. The enabled image is drawn
		/// when the filter is mandatory or its item is checked.
		/// </summary>
		private void listViewMenu_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
		    RectangleF textSize = ControlUtils.MeasureDisplayStringWidth(e.Graphics, e.Item.Text, e.Item.Font);
			PointF point = new PointF(e.Bounds.X + MenuItemIndentation, e.Bounds.Y + (e.Bounds.Height - textSize.Height) / 2);
			if (e.Item.Selected)
			{
				e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), e.Bounds);
				e.Graphics.DrawString(e.Item.Text, e.Item.Font, new SolidBrush(SystemColors.HighlightText), point);
			}
			else
			{
				e.Graphics.FillRectangle(new SolidBrush(e.Item.BackColor), e.Bounds);
				e.Graphics.DrawString(e.Item.Text, e.Item.Font, new SolidBrush(e.Item.ForeColor), point);
			}

			var queryFilter = (e.Item.Tag as IQueryFilterControl).Filter;
		    if (queryFilter.Mandatory || e.Item.Checked)
		    {
		        e.Graphics.DrawImageUnscaled(_imgFilterEnabled, e.Bounds.X + FilterImagePaddingX,
		            e.Bounds.Y + FilterImagePaddingY);
		    }
		}

		private void _FireSave()
		{
			_FireSave(_query);
		}

		private void _FireSave(Query query)
		{
			if (Save != null)
			    Save(this, new QueryPropertiesDialogEventArgs(query));
		}

		/// <summary>
		/// Only the copy gets Id -1; `_query` keeps its own Id.
		/// </summary>
		private void _FireSaveAs()
		{
			Query query = _query.Copy();
			query.Id = -1;
			_FireSaveAs(query);
		}

        private void _FireSaveAs(Query query)
        {
            if (SaveAs != null)
                SaveAs(this, new QueryPropertiesDialogEventArgs(query));
        }

		/// <summary>
		/// With no Run subscriber, nothing happens at all, not even the save. A dirty query that is
		/// not offline is saved first, and an Id of -1 is replaced by -2 before Run is raised.
		/// </summary>
		private void _FireRun()
		{
			if (Run != null)
			{
			    if (_dirty && !_query.IsOffline)
					_FireSave();
				if (_query.Id == -1)
					_query.Id = -2;
				Run(this, new QueryPropertiesDialogEventArgs(_query));
			}
		}

		/// <summary>
		/// Checks filters in list order. At the first invalid one, it selects that item, which
		/// displays its control, shows the error, and returns false.
		/// </summary>
		private bool _ValidateFilters()
		{
			foreach (ListViewItem item in listViewMenu.Items)
			{
				IQueryFilterControl control = item.Tag as IQueryFilterControl;
				if (!control.IsValid)
				{
					item.Selected = true;
					MessageBoxUtils.ShowError(control.ErrorMessage,
				            LocalizationUtils.GetString(_resourceManager,
							Strings.QueryPropertiesDialog_FilterError_Caption));
					return false;
				}
			}
			return true;
		}

		private void btnRun_Click(object sender, EventArgs e)
		{
			if (!_ValidateFilters())
				return;

			_FireRun();
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			if (!_ValidateFilters())
				return;

			_FireSave();
		    // The title is refreshed here because name edits update `_query.Name` but not the
		    // title.
		    _SetDialogTitle();
		}

		private void btnSaveAs_Click(object sender, EventArgs e)
		{
			if (!_ValidateFilters())
				return;

			_FireSaveAs();
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void txtName_TextBoxArea_TextChanged(object sender, EventArgs e)
		{
			_query.Name = txtName.TextBoxArea.Text;
			_dirty = true;
		}
		
		/// <summary>
		/// Cancel keeps the dialog open. Yes validates and saves, and keeps the dialog open if
		/// validation fails. No closes without saving.
		/// </summary>
		private void QueryPropertiesDialog_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (_dirty && _confirmSave)
			{
				DialogResult result = MessageBoxUtils.ShowYesNoCancelQuestion(
					LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_ConfirmClose),
					LocalizationUtils.GetString(_resourceManager, Strings.QueryPropertiesDialog_ConfirmClose_Caption));
				if (result == DialogResult.Cancel)
					e.Cancel = true;
				else if (result == DialogResult.Yes)
				{
					if (!_ValidateFilters())
					{
						e.Cancel = true;
						return;
					}

					_FireSave();
				}
			}
		}

		#endregion

		#region Inner Types

		/// <summary>
		/// Resource keys passed to `LocalizationUtils.GetString`; each constant's value equals its
		/// own name.
		/// </summary>
		private abstract class Strings
		{
            public const string QueryPropertiesDialog_TitleQuery = "QueryPropertiesDialog_TitleQuery";
            public const string QueryPropertiesDialog_btnClose = "QueryPropertiesDialog_btnClose";
			public const string QueryPropertiesDialog_btnSaveAs = "QueryPropertiesDialog_btnSaveAs";
			public const string QueryPropertiesDialog_btnSave = "QueryPropertiesDialog_btnSave";
			public const string QueryPropertiesDialog_btnRun = "QueryPropertiesDialog_btnRun";
			public const string QueryPropertiesDialog_chkAdvanced = "QueryPropertiesDialog_chkAdvanced";
			public const string QueryPropertiesDialog_linkDescription = "QueryPropertiesDialog_linkDescription";
            public const string QueryPropertiesDialog_lblName = "QueryPropertiesDialog_lblName";
			public const string QueryPropertiesDialog_ConfirmClose = "QueryPropertiesDialog_ConfirmClose";
			public const string QueryPropertiesDialog_ConfirmClose_Caption = "QueryPropertiesDialog_ConfirmClose_Caption";
            public const string QueryPropertiesDialog_descriptionLabel_Add = "QueryPropertiesDialog_descriptionLabel_Add";
            public const string QueryPropertiesDialog_descriptionLabel_Edit = "QueryPropertiesDialog_descriptionLabel_Edit";
            public const string QueryPropertiesDialog_descriptionLabel_Title = "QueryPropertiesDialog_descriptionLabel_Title";
            public const string QueryPropertiesDialog_descriptionLabel_Ok= "QueryPropertiesDialog_descriptionLabel_Ok";
            public const string QueryPropertiesDialog_descriptionLabel_Cancel= "QueryPropertiesDialog_descriptionLabel_Cancel";
			public const string QueryPropertiesDialog_FilterError_Caption = "QueryPropertiesDialog_FilterError_Caption";
		}

		#endregion
	}
}
