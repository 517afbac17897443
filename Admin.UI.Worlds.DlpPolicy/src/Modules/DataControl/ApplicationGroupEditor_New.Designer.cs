namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	partial class ApplicationGroupEditor_New
	{
		/// <summary>
		/// ¨¨¨¦¨ ¨Á¨®¨°¨¨¨¬ ¨£¨Ì¨¨¨¬¨®¨¨¨¬¨§¨§ ¨ª¨Ù¨© ¨Ù¨¦¨©¨ ¨ó¨¨¨¨¬¨¨¨®¨¨ ¨¬¨ ¨¦¨¡¨¨.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// ¨¨¨¦¨ ¨Á¨®¨°¨¨¨¬ ¨Ù¨Ê¨¬¨Ù¨¨ ¨®¨§¨¦¨ Ú ¨§¨¨¨©. 
		/// </summary>
		/// <param name="disposing">true ¨¡¨ ¨¬¨ ¨¡¨®¨à¨¬¨Á¨¨§¨¨ó¨° ¨Ê¨Ì¨¨¨ ¨¡¨¨¨ ®¨§ ¨Ù¨Ê¨¬¨Ù¨¬ ®¨§¨¦¨ Ú ¨§¨¨¨©¨; ¨ª¨©¨¤¨®¨« false ¨¡¨¨¨Ò.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region ¨§¨Ò¨¢¨¤ ¨á¨¦¨¡¨¨ ¨áª¨¢¨§¨§Úȹ ״
		/// <summary>
		/// ¨á¨¦¨¡¨¨ ¨§¨§¨§ª¨§¨ Ú הקפ, ¨§¨Ê¨Ò ¨©¨Ö¨©¨Ö¨á¨¤ ¨ª¨¡¨Ñ ¨¬®ü¨á¨¦¨¢¨§¨Ò ¨¬¨°¨¦¨ Ú¨ù ¨¡¨ ¨Á¨¨¨§ ¨¦¨¦¨® ק¨¨הü¨¢¨¨ ¨§¨§¨§ª¨§¨ Ú הקפ.
		/// ¨¬¨Ñ נ¨ ¨ºקת¨©¨ Ú ¨§¨Ö¨á ª¨¢¨⨮¨§ ¨¬¨§¨©¨¦ ¨ª¨¡¨¨á ¨¦¨¡¨¨.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationGroupEditor_New));
			this.GB_Form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.lblExplaination_ = new Caltavex.UI.Common.Controls.Layout.AutoHeightLabel();
			this.panelGrids_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.gridExes_ = new Xceed.Grid.GridControl();
			this.dataRowTemplate2 = new Xceed.Grid.DataRow();
			this.columnManagerRow2 = new Xceed.Grid.ColumnManagerRow();
			this.gridApps_ = new Xceed.Grid.GridControl();
			this.dataRowTemplate1 = new Xceed.Grid.DataRow();
			this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
			this.lblExes_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.lblAppsGrid_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.panelSearch_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.btnClear_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnSearch_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.txtSearchBox_ = new Caltavex.UI.Common.Controls.XP.InputTextBox();
			this.lblSearch_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.panelTop_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.lblGroupName_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.descriptionLabel_ = new Caltavex.UI.Common.Controls.Basic.DescriptionLabel();
			this.textboxGroupName_ = new Xceed.Editors.WinTextBox();
			this.pannelApplicationSorter_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.btnAddToGroup_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.comboGroups_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
			this.dropDownButton1 = new Xceed.Editors.WinButton();
			this.labelGroupChooser_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.panelGridControlButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.dummyLabelControlButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
			this.buttonRemove_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.buttonOpen_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.buttonAdd_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.panelBottomButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.btnClose_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.btnOk_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
			this.pnlPlaceHolder_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
			this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
			this.groupByRow2 = new Xceed.Grid.GroupByRow();
			this.groupByRow1 = new Xceed.Grid.GroupByRow();
			this.gblBottom_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gblGridControlButtons_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gblAppsQuickSorter_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gblTopButtons_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gnlSearchPanel_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			this.gblGrids_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
			((System.ComponentModel.ISupportInitialize)(this.GB_Form)).BeginInit();
			this.panelGrids_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridExes_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridApps_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
			this.panelSearch_.SuspendLayout();
			this.panelTop_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textboxGroupName_)).BeginInit();
			this.pannelApplicationSorter_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboGroups_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboGroups_.DropDownControl)).BeginInit();
			this.comboGroups_.SuspendLayout();
			this.panelGridControlButtons_.SuspendLayout();
			this.panelBottomButtons_.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gblBottom_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gblGridControlButtons_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gblAppsQuickSorter_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gblTopButtons_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gnlSearchPanel_)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gblGrids_)).BeginInit();
			this.SuspendLayout();
			// 
			// GB_Form
			// 
			this.GB_Form.ContainerControl = this;
			// 
			// lblExplaination_
			// 
			this.GB_Form.SetConstraints(this.lblExplaination_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
			this.lblExplaination_.Location = new System.Drawing.Point(10, 10);
			this.GB_Form.SetMinimumSize(this.lblExplaination_, new System.Drawing.Size(813, 14));
			this.lblExplaination_.Name = "_lblExplaination";
			this.GB_Form.SetPreferredSize(this.lblExplaination_, new System.Drawing.Size(813, 14));
			this.lblExplaination_.Size = new System.Drawing.Size(813, 14);
			this.lblExplaination_.TabIndex = 13;
			this.lblExplaination_.Visible = false;
			// 
			// panelGrids_
			// 
			this.GB_Form.SetConstraints(this.panelGrids_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
			this.panelGrids_.Controls.Add(this.gridExes_);
			this.panelGrids_.Controls.Add(this.gridApps_);
			this.panelGrids_.Controls.Add(this.lblExes_);
			this.panelGrids_.Controls.Add(this.lblAppsGrid_);
			this.panelGrids_.Location = new System.Drawing.Point(10, 179);
			this.GB_Form.SetMinimumSize(this.panelGrids_, new System.Drawing.Size(813, 174));
			this.panelGrids_.Name = "_panelGrids";
			this.panelGrids_.PreferredSize = new System.Drawing.Size(813, 174);
			this.GB_Form.SetPreferredSize(this.panelGrids_, new System.Drawing.Size(813, 174));
			this.panelGrids_.Size = new System.Drawing.Size(813, 174);
			this.panelGrids_.TabIndex = 12;
			// 
			// gridExes_
			// 
			this.gblGrids_.SetConstraints(this.gridExes_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.gridExes_.DataRowTemplate = this.dataRowTemplate2;
			this.gridExes_.FixedHeaderRows.Add(this.columnManagerRow2);
			this.gridExes_.Location = new System.Drawing.Point(403, 13);
			this.gblGrids_.SetMinimumSize(this.gridExes_, new System.Drawing.Size(410, 195));
			this.gridExes_.Name = "_gridExes";
			this.gblGrids_.SetPreferredSize(this.gridExes_, new System.Drawing.Size(410, 195));
			this.gridExes_.Size = new System.Drawing.Size(410, 161);
			this.gridExes_.TabIndex = 3;
			// 
			// gridApps_
			// 
			this.gblGrids_.SetConstraints(this.gridApps_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.gridApps_.DataRowTemplate = this.dataRowTemplate1;
			this.gridApps_.FixedHeaderRows.Add(this.columnManagerRow1);
			this.gridApps_.Location = new System.Drawing.Point(0, 13);
			this.gblGrids_.SetMinimumSize(this.gridApps_, new System.Drawing.Size(403, 195));
			this.gridApps_.Name = "_gridApps";
			this.gblGrids_.SetPreferredSize(this.gridApps_, new System.Drawing.Size(403, 195));
			this.gridApps_.Size = new System.Drawing.Size(403, 161);
			this.gridApps_.TabIndex = 2;
			// 
			// lblExes_
			// 
			this.lblExes_.AutoSize = true;
			this.gblGrids_.SetConstraints(this.lblExes_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblExes_.Location = new System.Drawing.Point(574, 0);
			this.lblExes_.Name = "_lblExes";
			this.lblExes_.Size = new System.Drawing.Size(68, 13);
			this.lblExes_.TabIndex = 1;
			this.lblExes_.Text = "Executables:";
			this.lblExes_.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblAppsGrid_
			// 
			this.lblAppsGrid_.AutoSize = true;
			this.gblGrids_.SetConstraints(this.lblAppsGrid_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblAppsGrid_.Location = new System.Drawing.Point(168, 0);
			this.lblAppsGrid_.Name = "_lblAppsGrid";
			this.lblAppsGrid_.Size = new System.Drawing.Size(67, 13);
			this.lblAppsGrid_.TabIndex = 0;
			this.lblAppsGrid_.Text = "Applications:";
			this.lblAppsGrid_.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// panelSearch_
			// 
			this.GB_Form.SetConstraints(this.panelSearch_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
			this.panelSearch_.Controls.Add(this.btnClear_);
			this.panelSearch_.Controls.Add(this.btnSearch_);
			this.panelSearch_.Controls.Add(this.txtSearchBox_);
			this.panelSearch_.Controls.Add(this.lblSearch_);
			this.panelSearch_.Location = new System.Drawing.Point(10, 135);
			this.GB_Form.SetMinimumSize(this.panelSearch_, new System.Drawing.Size(813, 44));
			this.panelSearch_.Name = "_panelSearch";
			this.panelSearch_.PreferredSize = new System.Drawing.Size(813, 44);
			this.GB_Form.SetPreferredSize(this.panelSearch_, new System.Drawing.Size(813, 44));
			this.panelSearch_.Size = new System.Drawing.Size(813, 44);
			this.panelSearch_.TabIndex = 11;
			// 
			// btnClear_
			// 
			this.btnClear_.AutoSize = true;
			this.gnlSearchPanel_.SetConstraints(this.btnClear_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnClear_.HGap = 15;
			this.btnClear_.Location = new System.Drawing.Point(727, 10);
			this.btnClear_.MaximumSize = new System.Drawing.Size(95, 23);
			this.btnClear_.Name = "_btnClear";
			this.btnClear_.Size = new System.Drawing.Size(86, 23);
			this.btnClear_.TabIndex = 7;
			this.btnClear_.Text = "_btnClear";
			this.btnClear_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.btnClear_.Click += new System.EventHandler(this.btnClear_Click_);
			// 
			// btnSearch_
			// 
			this.btnSearch_.AutoSize = true;
			this.gnlSearchPanel_.SetConstraints(this.btnSearch_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnSearch_.HGap = 15;
			this.btnSearch_.Location = new System.Drawing.Point(632, 10);
			this.btnSearch_.MaximumSize = new System.Drawing.Size(95, 23);
			this.btnSearch_.Name = "_btnSearch";
			this.btnSearch_.Size = new System.Drawing.Size(95, 23);
			this.btnSearch_.TabIndex = 6;
			this.btnSearch_.Text = "_btnSearch";
			this.btnSearch_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.btnSearch_.Click += new System.EventHandler(this.btnSearch_Click_);
			// 
			// txtSearchBox_
			// 
			this.gnlSearchPanel_.SetConstraints(this.txtSearchBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.txtSearchBox_.Location = new System.Drawing.Point(57, 11);
			this.gnlSearchPanel_.SetMinimumSize(this.txtSearchBox_, new System.Drawing.Size(575, 20));
			this.txtSearchBox_.Name = "_txtSearchBox";
			this.gnlSearchPanel_.SetPreferredSize(this.txtSearchBox_, new System.Drawing.Size(575, 20));
			this.txtSearchBox_.Size = new System.Drawing.Size(575, 20);
			this.txtSearchBox_.TabIndex = 5;
			// 
			// lblSearch_
			// 
			this.lblSearch_.AutoSize = true;
			this.gnlSearchPanel_.SetConstraints(this.lblSearch_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblSearch_.Location = new System.Drawing.Point(0, 15);
			this.lblSearch_.Name = "_lblSearch";
			this.lblSearch_.Size = new System.Drawing.Size(57, 13);
			this.lblSearch_.TabIndex = 4;
			this.lblSearch_.Text = "_lblSearch";
			// 
			// panelTop_
			// 
			this.GB_Form.SetConstraints(this.panelTop_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
			this.panelTop_.Controls.Add(this.lblGroupName_);
			this.panelTop_.Controls.Add(this.descriptionLabel_);
			this.panelTop_.Controls.Add(this.textboxGroupName_);
			this.panelTop_.Location = new System.Drawing.Point(10, 44);
			this.GB_Form.SetMinimumSize(this.panelTop_, new System.Drawing.Size(813, 81));
			this.panelTop_.Name = "_panelTop";
			this.panelTop_.PreferredSize = new System.Drawing.Size(813, 81);
			this.GB_Form.SetPreferredSize(this.panelTop_, new System.Drawing.Size(813, 81));
			this.panelTop_.Size = new System.Drawing.Size(813, 81);
			this.panelTop_.TabIndex = 10;
			// 
			// lblGroupName_
			// 
			this.lblGroupName_.AutoSize = true;
			this.gblTopButtons_.SetConstraints(this.lblGroupName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.lblGroupName_.Location = new System.Drawing.Point(0, 8);
			this.lblGroupName_.Name = "_lblGroupName";
			this.lblGroupName_.Size = new System.Drawing.Size(76, 13);
			this.lblGroupName_.TabIndex = 9;
			this.lblGroupName_.Text = "[Group Name:]";
			// 
			// descriptionLabel_
			// 
			this.descriptionLabel_.AutoSize = true;
			this.descriptionLabel_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.gblTopButtons_.SetConstraints(this.descriptionLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
			this.descriptionLabel_.Description = "layoutLabelaaaaaaaaaaaaaaaaaaaaaaaaaa";
			this.descriptionLabel_.Location = new System.Drawing.Point(0, 31);
			this.descriptionLabel_.Margin = new System.Windows.Forms.Padding(0);
			this.gblTopButtons_.SetMinimumSize(this.descriptionLabel_, new System.Drawing.Size(235, 46));
			this.descriptionLabel_.Name = "_descriptionLabel";
			this.gblTopButtons_.SetPreferredSize(this.descriptionLabel_, new System.Drawing.Size(235, 46));
			this.descriptionLabel_.Size = new System.Drawing.Size(816, 49);
			this.descriptionLabel_.TabIndex = 8;
			// 
			// textboxGroupName_
			// 
			this.gblTopButtons_.SetConstraints(this.textboxGroupName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.textboxGroupName_.DropDownButton = null;
			this.textboxGroupName_.Location = new System.Drawing.Point(76, 4);
			this.gblTopButtons_.SetMinimumSize(this.textboxGroupName_, new System.Drawing.Size(737, 22));
			this.textboxGroupName_.Name = "_textboxGroupName";
			this.gblTopButtons_.SetPreferredSize(this.textboxGroupName_, new System.Drawing.Size(737, 22));
			this.textboxGroupName_.Size = new System.Drawing.Size(737, 22);
			this.textboxGroupName_.TabIndex = 5;
			this.textboxGroupName_.TextBoxArea.MaxLength = 89;
			this.textboxGroupName_.TextBoxArea.Name = "";
			this.textboxGroupName_.TextBoxArea.TabIndex = 0;
			this.textboxGroupName_.TextBoxArea.TextChanged += new System.EventHandler(this.textboxGroupName_TextBoxArea_TextChanged_);
			// 
			// pannelApplicationSorter_
			// 
			this.GB_Form.SetConstraints(this.pannelApplicationSorter_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
			this.pannelApplicationSorter_.Controls.Add(this.btnAddToGroup_);
			this.pannelApplicationSorter_.Controls.Add(this.comboGroups_);
			this.pannelApplicationSorter_.Controls.Add(this.labelGroupChooser_);
			this.pannelApplicationSorter_.Location = new System.Drawing.Point(10, 390);
			this.GB_Form.SetMinimumSize(this.pannelApplicationSorter_, new System.Drawing.Size(813, 38));
			this.pannelApplicationSorter_.Name = "_pannelApplicationSorter";
			this.pannelApplicationSorter_.PreferredSize = new System.Drawing.Size(813, 38);
			this.GB_Form.SetPreferredSize(this.pannelApplicationSorter_, new System.Drawing.Size(813, 38));
			this.pannelApplicationSorter_.Size = new System.Drawing.Size(813, 38);
			this.pannelApplicationSorter_.TabIndex = 9;
			// 
			// btnAddToGroup_
			// 
			this.btnAddToGroup_.AutoSize = true;
			this.gblAppsQuickSorter_.SetConstraints(this.btnAddToGroup_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnAddToGroup_.HGap = 15;
			this.btnAddToGroup_.Location = new System.Drawing.Point(750, 7);
			this.btnAddToGroup_.Name = "_btnAddToGroup";
			this.btnAddToGroup_.Size = new System.Drawing.Size(63, 24);
			this.btnAddToGroup_.TabIndex = 3;
			this.btnAddToGroup_.Text = "[Add]";
			this.btnAddToGroup_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.btnAddToGroup_.Click += new System.EventHandler(this.btnAddToGroup_Click_);
			// 
			// comboGroups_
			// 
			this.comboGroups_.AutosizeColumn = 0;
			this.comboGroups_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
			this.gblAppsQuickSorter_.SetConstraints(this.comboGroups_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.comboGroups_.Controls.Add(this.dropDownButton1);
			this.comboGroups_.DropDownButton = this.dropDownButton1;
			// 
			// comboGroups_.DropDownControl
			// 
			this.comboGroups_.DropDownControl.TabIndex = 0;
			this.comboGroups_.DropDownResizable = false;
			this.comboGroups_.Location = new System.Drawing.Point(159, 8);
			this.gblAppsQuickSorter_.SetMinimumSize(this.comboGroups_, new System.Drawing.Size(581, 22));
			this.comboGroups_.Name = "_comboGroups";
			this.gblAppsQuickSorter_.SetPreferredSize(this.comboGroups_, new System.Drawing.Size(581, 22));
			this.comboGroups_.Size = new System.Drawing.Size(581, 22);
			this.comboGroups_.TabIndex = 2;
			// 
			// comboGroups_.TextBoxArea
			// 
			this.comboGroups_.TextBoxArea.Name = "";
			this.comboGroups_.TextBoxArea.TabIndex = 0;
			this.comboGroups_.SelectedItemChanged += new System.EventHandler(this.comboGroups_SelectedItemChanged_);
			this.comboGroups_.Resize += new System.EventHandler(this.comboGroups_Resize_);
			// 
			// dropDownButton1
			// 
			this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
			this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
			this.dropDownButton1.CanSelect = false;
			this.dropDownButton1.CausesValidation = false;
			this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
			this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.dropDownButton1.Location = new System.Drawing.Point(561, 0);
			this.dropDownButton1.Name = "dropDownButton1";
			this.dropDownButton1.Size = new System.Drawing.Size(16, 18);
			this.dropDownButton1.TabIndex = 1;
			// 
			// labelGroupChooser_
			// 
			this.labelGroupChooser_.AutoSize = true;
			this.gblAppsQuickSorter_.SetConstraints(this.labelGroupChooser_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
			this.labelGroupChooser_.Location = new System.Drawing.Point(0, 12);
			this.labelGroupChooser_.Name = "_labelGroupChooser";
			this.labelGroupChooser_.Size = new System.Drawing.Size(149, 13);
			this.labelGroupChooser_.TabIndex = 1;
			this.labelGroupChooser_.Text = "[Add selected applications to:]";
			// 
			// panelGridControlButtons_
			// 
			this.GB_Form.SetConstraints(this.panelGridControlButtons_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
			this.panelGridControlButtons_.Controls.Add(this.dummyLabelControlButtons_);
			this.panelGridControlButtons_.Controls.Add(this.buttonRemove_);
			this.panelGridControlButtons_.Controls.Add(this.buttonOpen_);
			this.panelGridControlButtons_.Controls.Add(this.buttonAdd_);
			this.panelGridControlButtons_.Location = new System.Drawing.Point(10, 353);
			this.GB_Form.SetMinimumSize(this.panelGridControlButtons_, new System.Drawing.Size(813, 37));
			this.panelGridControlButtons_.Name = "_panelGridControlButtons";
			this.panelGridControlButtons_.PreferredSize = new System.Drawing.Size(813, 37);
			this.GB_Form.SetPreferredSize(this.panelGridControlButtons_, new System.Drawing.Size(813, 37));
			this.panelGridControlButtons_.Size = new System.Drawing.Size(813, 37);
			this.panelGridControlButtons_.TabIndex = 6;
			// 
			// dummyLabelControlButtons_
			// 
			this.dummyLabelControlButtons_.AutoSize = true;
			this.gblGridControlButtons_.SetConstraints(this.dummyLabelControlButtons_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.dummyLabelControlButtons_.Location = new System.Drawing.Point(228, 12);
			this.gblGridControlButtons_.SetMinimumSize(this.dummyLabelControlButtons_, new System.Drawing.Size(0, 13));
			this.dummyLabelControlButtons_.Name = "_dummyLabelControlButtons";
			this.gblGridControlButtons_.SetPreferredSize(this.dummyLabelControlButtons_, new System.Drawing.Size(0, 13));
			this.dummyLabelControlButtons_.Size = new System.Drawing.Size(0, 13);
			this.dummyLabelControlButtons_.TabIndex = 3;
			// 
			// buttonRemove_
			// 
			this.buttonRemove_.AutoSize = true;
			this.gblGridControlButtons_.SetConstraints(this.buttonRemove_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.buttonRemove_.HGap = 15;
			this.buttonRemove_.Location = new System.Drawing.Point(143, 7);
			this.buttonRemove_.Name = "_buttonRemove";
			this.buttonRemove_.Size = new System.Drawing.Size(85, 23);
			this.buttonRemove_.TabIndex = 2;
			this.buttonRemove_.Text = "[Remove]";
			this.buttonRemove_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.buttonRemove_.Click += new System.EventHandler(this.buttonRemove_Click_);
			// 
			// buttonOpen_
			// 
			this.buttonOpen_.AutoSize = true;
			this.gblGridControlButtons_.SetConstraints(this.buttonOpen_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.buttonOpen_.HGap = 15;
			this.buttonOpen_.Location = new System.Drawing.Point(68, 7);
			this.buttonOpen_.Name = "_buttonOpen";
			this.buttonOpen_.Size = new System.Drawing.Size(70, 23);
			this.buttonOpen_.TabIndex = 1;
			this.buttonOpen_.Text = "[Open]";
			this.buttonOpen_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.buttonOpen_.Click += new System.EventHandler(this.buttonOpen_Click_);
			// 
			// buttonAdd_
			// 
			this.buttonAdd_.AutoSize = true;
			this.gblGridControlButtons_.SetConstraints(this.buttonAdd_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.buttonAdd_.HGap = 15;
			this.buttonAdd_.Location = new System.Drawing.Point(0, 7);
			this.buttonAdd_.Name = "_buttonAdd";
			this.buttonAdd_.Size = new System.Drawing.Size(63, 23);
			this.buttonAdd_.TabIndex = 0;
			this.buttonAdd_.Text = "[Add]";
			this.buttonAdd_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.buttonAdd_.Click += new System.EventHandler(this.buttonAdd_Click_);
			// 
			// panelBottomButtons_
			// 
			this.GB_Form.SetConstraints(this.panelBottomButtons_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 4, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
			this.panelBottomButtons_.Controls.Add(this.btnClose_);
			this.panelBottomButtons_.Controls.Add(this.btnOk_);
			this.panelBottomButtons_.Controls.Add(this.pnlPlaceHolder_);
			this.panelBottomButtons_.Controls.Add(this.helpButton_);
			this.panelBottomButtons_.Location = new System.Drawing.Point(10, 428);
			this.GB_Form.SetMinimumSize(this.panelBottomButtons_, new System.Drawing.Size(813, 40));
			this.panelBottomButtons_.Name = "_panelBottomButtons";
			this.panelBottomButtons_.PreferredSize = new System.Drawing.Size(813, 40);
			this.GB_Form.SetPreferredSize(this.panelBottomButtons_, new System.Drawing.Size(813, 40));
			this.panelBottomButtons_.Size = new System.Drawing.Size(813, 40);
			this.panelBottomButtons_.TabIndex = 3;
			// 
			// btnClose_
			// 
			this.btnClose_.AutoSize = true;
			this.gblBottom_.SetConstraints(this.btnClose_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.btnClose_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose_.HGap = 15;
			this.btnClose_.Location = new System.Drawing.Point(735, 8);
			this.btnClose_.Name = "_btnClose";
			this.btnClose_.Size = new System.Drawing.Size(78, 23);
			this.btnClose_.TabIndex = 9;
			this.btnClose_.Text = "[Cancel]";
			this.btnClose_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			// 
			// btnOk_
			// 
			this.btnOk_.AutoSize = true;
			this.gblBottom_.SetConstraints(this.btnOk_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
			this.btnOk_.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk_.HGap = 15;
			this.btnOk_.Location = new System.Drawing.Point(672, 8);
			this.btnOk_.Name = "_btnOk";
			this.btnOk_.Size = new System.Drawing.Size(58, 23);
			this.btnOk_.TabIndex = 9;
			this.btnOk_.Text = "[OK]";
			this.btnOk_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
			this.btnOk_.Visible = false;
			this.btnOk_.Click += new System.EventHandler(this.btnOk_Click_);
			// 
			// pnlPlaceHolder_
			// 
			this.gblBottom_.SetConstraints(this.pnlPlaceHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.pnlPlaceHolder_.Location = new System.Drawing.Point(26, 7);
			this.gblBottom_.SetMinimumSize(this.pnlPlaceHolder_, new System.Drawing.Size(646, 26));
			this.pnlPlaceHolder_.Name = "_pnlPlaceHolder";
			this.pnlPlaceHolder_.PreferredSize = new System.Drawing.Size(646, 26);
			this.gblBottom_.SetPreferredSize(this.pnlPlaceHolder_, new System.Drawing.Size(646, 26));
			this.pnlPlaceHolder_.Size = new System.Drawing.Size(646, 26);
			this.pnlPlaceHolder_.TabIndex = 8;
			// 
			// helpButton_
			// 
			this.gblBottom_.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
			this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("_helpButton.Disable")));
			this.helpButton_.Location = new System.Drawing.Point(0, 7);
			this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_helpButton.MouseOver")));
			this.helpButton_.Name = "_helpButton";
			this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("_helpButton.Normal")));
			this.helpButton_.Pressed = false;
			this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("_helpButton.Selected")));
			this.helpButton_.Size = new System.Drawing.Size(26, 26);
			this.helpButton_.TabIndex = 7;
			// 
			// groupByRow2
			// 
			this.groupByRow2.Visible = false;
			// 
			// groupByRow1
			// 
			this.groupByRow1.Visible = false;
			// 
			// gblBottom_
			// 
			this.gblBottom_.ContainerControl = this.panelBottomButtons_;
			// 
			// gblGridControlButtons_
			// 
			this.gblGridControlButtons_.ContainerControl = this.panelGridControlButtons_;
			// 
			// gblAppsQuickSorter_
			// 
			this.gblAppsQuickSorter_.ContainerControl = this.pannelApplicationSorter_;
			// 
			// gblTopButtons_
			// 
			this.gblTopButtons_.ContainerControl = this.panelTop_;
			// 
			// gnlSearchPanel_
			// 
			this.gnlSearchPanel_.ContainerControl = this.panelSearch_;
			// 
			// gblGrids_
			// 
			this.gblGrids_.ContainerControl = this.panelGrids_;
			// 
			// ApplicationGroupEditor_New
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(223)))), ((int)(((byte)(226)))));
			this.ClientSize = new System.Drawing.Size(833, 468);
			this.Controls.Add(this.lblExplaination_);
			this.Controls.Add(this.panelGrids_);
			this.Controls.Add(this.panelSearch_);
			this.Controls.Add(this.panelTop_);
			this.Controls.Add(this.pannelApplicationSorter_);
			this.Controls.Add(this.panelGridControlButtons_);
			this.Controls.Add(this.panelBottomButtons_);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "ApplicationGroupEditor_New";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ApplicationGroupEditor";
			this.Resize += new System.EventHandler(this.ApplicationGroupEditor_New_Resize);
			((System.ComponentModel.ISupportInitialize)(this.GB_Form)).EndInit();
			this.panelGrids_.ResumeLayout(false);
			this.panelGrids_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridExes_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridApps_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
			this.panelSearch_.ResumeLayout(false);
			this.panelSearch_.PerformLayout();
			this.panelTop_.ResumeLayout(false);
			this.panelTop_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.textboxGroupName_)).EndInit();
			this.pannelApplicationSorter_.ResumeLayout(false);
			this.pannelApplicationSorter_.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboGroups_.DropDownControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboGroups_)).EndInit();
			this.comboGroups_.ResumeLayout(false);
			this.panelGridControlButtons_.ResumeLayout(false);
			this.panelGridControlButtons_.PerformLayout();
			this.panelBottomButtons_.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gblBottom_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gblGridControlButtons_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gblAppsQuickSorter_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gblTopButtons_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gnlSearchPanel_)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gblGrids_)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Form;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel panelBottomButtons_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnClose_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblBottom_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOk_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlPlaceHolder_;
		private Caltavex.UI.Common.Controls.Basic.HelpButton helpButton_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel panelGridControlButtons_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonRemove_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonOpen_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonAdd_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblGridControlButtons_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel dummyLabelControlButtons_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel pannelApplicationSorter_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelGroupChooser_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblAppsQuickSorter_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnAddToGroup_;
		private Caltavex.UI.Common.Controls.Layout.LayoutComboBox comboGroups_;
		private Xceed.Editors.WinButton dropDownButton1;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel panelTop_;
		private Caltavex.UI.Common.Controls.Basic.DescriptionLabel descriptionLabel_;
		private Xceed.Editors.WinTextBox textboxGroupName_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblTopButtons_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblGroupName_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel panelSearch_;
		private Caltavex.UI.Common.Controls.Layout.LayoutPanel panelGrids_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnClear_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gnlSearchPanel_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnSearch_;
		private Caltavex.UI.Common.Controls.XP.InputTextBox txtSearchBox_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblSearch_;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblAppsGrid_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gblGrids_;
		private Xceed.Grid.GridControl gridExes_;
		private Xceed.Grid.DataRow dataRowTemplate2;
		private Xceed.Grid.GroupByRow groupByRow2;
		private Xceed.Grid.ColumnManagerRow columnManagerRow2;
		private Xceed.Grid.GridControl gridApps_;
		private Xceed.Grid.DataRow dataRowTemplate1;
		private Xceed.Grid.GroupByRow groupByRow1;
		private Xceed.Grid.ColumnManagerRow columnManagerRow1;
		private Caltavex.UI.Common.Controls.Layout.LayoutLabel lblExes_;
		private Caltavex.UI.Common.Controls.Layout.AutoHeightLabel lblExplaination_;
	}
}
