/*
 * Shows secure devices in a grid next to a domain tree, with a details panel below the grid. The
 * constructor runs in a fixed order: it fetches services, builds a DataTable whose columns follow
 * the Columns enum and binds it to the grid, then localizes text and initializes the tree.
 * Applying or refreshing the tree asks the device manager for devices under the checked paths and
 * refills that same bound table. Selecting rows fills two property grids from the first selected
 * row. The grid's context menu sets a new status on every selected serial. A columns config
 * decides which grid columns are visible and in what order, and the field chooser dialog rewrites
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Caltavex.Common.Device;
using Caltavex.Common.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Help;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Services;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Protector.Admin.UI.Worlds.Controls;

using Worlds = Console.UI.Worlds;
using Caltavex.UI.Common.HelpTopics;

using Xceed.Grid;
using Xceed.Grid.Collections;

using Xceed.SmartUI;
using Xceed.SmartUI.Controls.ToolBar;

using System.Resources;

using DataRow = Xceed.Grid.DataRow;

namespace Console.UI.Worlds.Device
{
    /// <summary>
    /// Console world that lists secure devices for the chosen directory paths, shows the selected
    /// device's details, and changes the status of the selected devices.
    /// </summary>
    public class DeviceWorld : BaseWorld
    {
        /// <summary>
        /// Filter choices for the toolbar combo. All must stay 0 so it is the first item and the
        /// default chosen on Load. Each name also forms the resource key
        /// "Devices_deviceStatus_&lt;name&gt;".
        /// </summary>
        private enum DeviceStatus
        {
            /// <summary>
            /// Values after All run from 1 to 7 in declaration order, and the status combo lists
            /// its items in that same order.
            /// </summary>
            All = 0,
            InUse,
            Lost,
            Disabled,
            Reset,
            NotUsed,
            DisabledPending,
            ResetPending
        };

        /// <summary>
        /// Width in pixels given to the status combo after its items are added.
        /// </summary>
        private const int _DeviceStatusComboWidth = 220;
        /// <summary>
        /// Each name is used in four places: the DataTable column name, the grid field name, the
        /// name stored in the columns config, and the suffix of the resource key
        /// "Devices_deviceGridColumn_&lt;name&gt;". Member order must match the order in which
        /// _InitGrid adds the columns.
        /// </summary>
        private enum Columns
        {
            /// <summary>
            /// Starting at 0 makes each member's value equal to its DataTable column index in the
            /// row fillers, so Serial is 3 and LastUsed is 9.
            /// </summary>
            Vendor = 0,
            Vid,
            Pid,
            Serial,
            Version,
            Owner,
            Domain,
            Path,
            Status,
            LastUsed            
        }
        
        readonly object WORLD_ID = "Devices";
        /// <summary>
        /// Tree logic taken from the service registry. InitDomainComponents replaces it, and it is
        /// passed to the tree control's Initialize.
        /// </summary>
        private DomainTreeLogic _treeLogic;
        /// <summary>
        /// Every localized lookup in this class, from every instance, goes through this one
        /// manager.
        /// </summary>
        private static ResourceManager _resourceManager;
        private IDomainManager _domainMgr;
        /// <summary>
        /// Supplies device lists by path and receives the per-serial status updates sent from the
        /// grid's context menu.
        /// </summary>
        private ISecureDeviceManager _secureDeviceMgr;
        private Tracer _tracer;
        /// <summary>
        /// The single table bound to the grid. _InitGrid creates it, and _LoadGrid clears and
        /// refills it without ever replacing it.
        /// </summary>
        private DataTable _devicesData;
        /// <summary>
        /// Lists which grid fields are shown and in what order. _RefreshGridColumns and the field
        /// chooser read it, and it is rewritten when the chooser is confirmed with OK.
        /// </summary>
        private Caltavex.UI.Common.Utils.Platform.ColumnsConfig _columnsConfig;

        #region Designer Fields

        private ExtendedDomainTreeControl _domainTree;
        private Panel _leftPanel;
        private GridBagLayout _leftGridBagLayout;
        private GridBagLayout _infoGridBagLayout;
        private GridBagLayout _clientInfoGroupGridBagLayout;
        private ImageList _servingImages;
        private BorderLayout _tamperingGroupBorderLayout;
        private BorderLayout _suspentionGroupBorderLayout;
        private GridBagLayout _suspentionGroupGridBagLayout;
        private BorderLayout _clientInfoBorderLayout;
        private GridBagLayout _effectivePolicyGroupGridBagLayout;
        private GridBagLayout _machinePolicyGridBagLayout;
        private ImageList _exclamationImageList;
        private Panel _mainPanel;
        private CustomizeSplitter _verticalSplitter;
        private Panel _clientInfoPanel;
        private Panel _topClientInfoPanel;
        private Label _deviceInfoLabel;
        private LayoutPanel _gridClientInformationPanel;
        private Panel panel1;
        private Panel panel2;
        private Panel _rightPanel;
        private CustomizeSplitter _horizontalSplitter;
        private ColumnManagerRow columnManagerRow2;
        private DataRow dataRowTemplate2;
        private SmartToolBar _toolBar;
        private Tool _collectInfoToolItem;
        private MenuTool menuTool1;
        private Tool tool1;
        private SeparatorTool separatorTool1;
        private Tool _helpToolItem;
        private ImageList _policyTypeImages;
        private ImageList _suspentionImageList;
        private ToolTip _gridToolTip;
        private QContextMenuWrapper _gridQContextMenu;
        private Qios.DevSuite.Components.QMenuItem _openPolicyProtectorEffective;
        private Qios.DevSuite.Components.QMenuItem _openPolicyProtectorComputer;
        private Qios.DevSuite.Components.QMenuItem _openPolicyEncryptorEffective;
        private Qios.DevSuite.Components.QMenuItem _openPolicyEncryptorComputer;
        private Qios.DevSuite.Components.QMenuItem _openPolicyInspectorEffective;
        private Qios.DevSuite.Components.QMenuItem _openPolicyInspectorComputer;
        private Qios.DevSuite.Components.QMenuItem _disableDeviceGridMnu;
        private Qios.DevSuite.Components.QMenuItem _resetDeviceGridMnu;
        private Qios.DevSuite.Components.QMenuItem _markAsLostGridMnu;
        private ContextMenu contextMenu1;
        private QContextMenuWrapper _domainQContextMenu;
        private Qios.DevSuite.Components.QMenuItem _updatePolicyMnu;
        private Qios.DevSuite.Components.QMenuItem _initOTPMnu;
        private Qios.DevSuite.Components.QMenuItem _collectLogMnu;
        private Qios.DevSuite.Components.QMenuItem _separator3;
        private Qios.DevSuite.Components.QMenuItem _flushMnu;
        private Qios.DevSuite.Components.QMenuItem _separator4;
        private Qios.DevSuite.Components.QMenuItem _deleteMnu;
        private Qios.DevSuite.Components.QMenuItem _auditorMnu;
        private Tool _refreshToolItem;
        private SeparatorTool separatorTool3;
        private SeparatorTool separatorTool14;
        private Layout3DPanel _toolBarPanel;
        private BorderLayout _mainBorderLayout;
        private ComboBoxTool _deviceStatusCmb;
        private ImageList _encryptionImages;
        private ItemPropertiesGrid _deviceGeneralProperties;
        private ItemPropertiesGrid _deviceSpecificProperties;
        private Xceed.Grid.GridControl _devicesGrid;
        private Tool _configureViewToolItem;
        private SeparatorTool separatorTool5;
        private DataRow dataRowTemplate1;
        private ColumnManagerRow columnManagerRow1;
        private Qios.DevSuite.Components.QMenuItem _openPolicySeparator1;
        private Qios.DevSuite.Components.QMenuItem _openPolicySeparator2;
        private Qios.DevSuite.Components.QMenuItem _openPolicySeparator3;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Methods

        public DeviceWorld(IServiceRegistry serviceReg, Tracer tracer,ApplicationsConfig appsConfig)
        {
            // This is the world constructor, it initiates the GUI components, satisfy needed
            // dependencies (e.g. pass services to world).
            
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            // Reapplies the user-paint and double-buffer styles set on the line above, before any
            // child controls are created.
            UpdateStyles();
            
            // The designer controls must exist before _InitWorld runs, because _InitWorld
            // overwrites _domainTree.AvailableFilters.
            this.InitializeComponent();

            this._InitWorld(serviceReg, tracer);

            // Must run after _InitWorld, which sets _secureDeviceMgr and _columnsConfig. Must also
            // run before Localize, because _LocalizeGrid titles grid columns that exist only once
            // the table is bound here.
            _InitGrid();

            // Besides the control texts, this sets title_ from "Devices_worldTitle" and applies
            // the normal font to this control and to both context menus.
            Localize();
            // Uses the _treeLogic fetched in _InitWorld.
            _InitDomainComponents(_treeLogic);
        }


        /// <summary>
        /// Runs the base activation first, then shows the control and refreshes the info panel from
        /// the current grid selection.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            _selectWorld();
        }

        /// <summary>
        /// Runs the base deactivation, then hides the control. The grid rows and the selection stay
        /// as they are, so Activate can show them again without reloading.
        /// </summary>
        public override void Deactivate()
        {
            base.Deactivate();
            _deSelectWorld();
        }

        /// <summary>
        /// Keys beginning with "Devices_" belong to this world and keys beginning with "Common_"
        /// are shared text. The refresh tool uses one string for both its label and its tooltip.
        /// </summary>
        public void Localize()
        {
            _collectInfoToolItem.ToolTipText = LocalizationUtils.GetString(_resourceManager, "Devices_collectinfoToolItem_ToolTip");

            _refreshToolItem.Text = LocalizationUtils.GetString(_resourceManager, "Common_refresh");
            _refreshToolItem.ToolTipText = _refreshToolItem.Text;

            _configureViewToolItem.ToolTipText = LocalizationUtils.GetString(_resourceManager, "Common_ConfigureView");


            this._helpToolItem.ToolTipText = LocalizationUtils.GetString(_resourceManager, "Common_help");

            _domainTree.SearchByNameText = LocalizationUtils.GetString(_resourceManager, "Common_domainTree_SearchByNameText");


            this._deviceInfoLabel.Text = LocalizationUtils.GetString(_resourceManager, "Devices_deviceInfoLabel_Text");

            this._deviceGeneralProperties.HeaderText = LocalizationUtils.GetString(_resourceManager, "Devices_generalProperties_HeaderText");

            this._deviceSpecificProperties.HeaderText = LocalizationUtils.GetString(_resourceManager, "Devices_specificProperties_HeaderText");


            this.Font = LocalizationUtils.NormalFont;

            _gridQContextMenu.Font = LocalizationUtils.NormalFont;
            _domainQContextMenu.Font = LocalizationUtils.NormalFont;

            this._deviceInfoLabel.Font = new Font(LocalizationUtils.NormalFont.FontFamily, LocalizationUtils.NormalFont.Size, FontStyle.Bold);


            title_ = LocalizationUtils.GetString(_resourceManager, "Devices_worldTitle");
            
            // using internal private function to localize string not accsesible in designer yet

            _LocalizeDeviceStatusComboBox();
            _LocalizeGrid();
        }
        private void _LocalizeGrid()
        {
            // Hidden columns get titles too, so they already carry localized text when
            // _RefreshGridColumns makes them visible.
            foreach(Column column in _devicesGrid.Columns)
            {
                column.Title = LocalizationUtils.GetString(_resourceManager, string.Format("Devices_deviceGridColumn_{0}", column.FieldName));
            }
        }
        private void _LocalizeDeviceStatusComboBox()
        {
            _deviceStatusCmb.Text = LocalizationUtils.GetString(_resourceManager, "Devices_statusComboBox");

            // Enum.GetValues returns the eight values in ascending order, so after the first call
            // the item indexes match the values: Items[0] is All and Items[7] is ResetPending.
            Array AllComputerStatus = Enum.GetValues(typeof(DeviceStatus));

            IEnumerator emunerator = AllComputerStatus.GetEnumerator();
            // Each call appends a full set of items without clearing Items, so every Localize call
            // adds another set.
            while (emunerator.MoveNext())
            { 
                ComboBoxItem comboItem = new ComboBoxItem();
                comboItem.Tag = emunerator.Current;
                // Tag keeps the enum value. The text key takes the form
                // "Devices_deviceStatus_ResetPending".
                comboItem.Text = LocalizationUtils.GetString(_resourceManager, string.Format("Devices_deviceStatus_{0}", emunerator.Current.ToString()));

                _deviceStatusCmb.Items.Add(comboItem);
            }

            _deviceStatusCmb.Width = _DeviceStatusComboWidth;
        }

        /// <summary>
        /// Replaces the domain manager and tree logic set in _InitWorld, and reinitializes the tree
        /// with the new logic.
        /// </summary>
        public void InitDomainComponents(IDomainManager domainMgr, DomainTreeLogic treeLogic)
        {
            _domainMgr = domainMgr;
            _treeLogic = treeLogic;
            // Only the tree is reinitialized here. The grid keeps the devices from the earlier
            // paths until the next apply or refresh.
            _InitDomainComponents(treeLogic);
        }

        /// <summary>
        /// The feature name differs from the method name, so callers going through FeatureManager
        /// must use "RefreshClientWorld".
        /// </summary>
        [Feature("RefreshClientWorld")]
        public void RefreshWorld()
        {
            _RefreshWorld();
        }

        [Feature("ActivateDeviceWorld")]
        public void ActivateDeviceWorld()
        {
            Activate();
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the layouts, image lists, toolbar, tooltip and menus created with it
            // in InitializeComponent. Child controls are disposed by the base Control.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                   components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the domain tree on the left, the device grid above the details panel on the
        /// right, and the toolbar across the top. It also hooks up the events: the tree's apply and
        /// refresh events load the grid, a grid selection change updates the info panel, and the
        /// toolbar items run refresh, the field chooser and help.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceWorld));
            this._leftPanel = new System.Windows.Forms.Panel();
            this._domainTree = new Caltavex.Protector.Admin.UI.Controls.Domain.ExtendedDomainTreeControl();
            this._leftGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._infoGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._gridClientInformationPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._deviceSpecificProperties = new Caltavex.UI.Common.Controls.Basic.ItemPropertiesGrid();
            this._deviceGeneralProperties = new Caltavex.UI.Common.Controls.Basic.ItemPropertiesGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this._servingImages = new System.Windows.Forms.ImageList(this.components);
            this._tamperingGroupBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._clientInfoBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._clientInfoPanel = new System.Windows.Forms.Panel();
            this._topClientInfoPanel = new System.Windows.Forms.Panel();
            this._deviceInfoLabel = new System.Windows.Forms.Label();
            this._exclamationImageList = new System.Windows.Forms.ImageList(this.components);
            this._mainPanel = new System.Windows.Forms.Panel();
            this._rightPanel = new System.Windows.Forms.Panel();
            this._devicesGrid = new Xceed.Grid.GridControl();
            this.dataRowTemplate1 = new Xceed.Grid.DataRow();
            this.columnManagerRow1 = new Xceed.Grid.ColumnManagerRow();
            this._horizontalSplitter = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
            this._verticalSplitter = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
            this.contextMenu1 = new System.Windows.Forms.ContextMenu();
            this.dataRowTemplate2 = new Xceed.Grid.DataRow();
            this.columnManagerRow2 = new Xceed.Grid.ColumnManagerRow();
            this.separatorTool14 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this.menuTool1 = new Xceed.SmartUI.Controls.ToolBar.MenuTool("menuTool1");
            this.tool1 = new Xceed.SmartUI.Controls.ToolBar.Tool("tool1");
            this._policyTypeImages = new System.Windows.Forms.ImageList(this.components);
            this._suspentionImageList = new System.Windows.Forms.ImageList(this.components);
            this._gridToolTip = new System.Windows.Forms.ToolTip(this.components);
            this._mainBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._toolBarPanel = new Caltavex.UI.Common.Controls.Layout.Layout3DPanel();
            this._toolBar = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
            this._collectInfoToolItem = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this.separatorTool1 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this._refreshToolItem = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this.separatorTool3 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this._deviceStatusCmb = new Xceed.SmartUI.Controls.ToolBar.ComboBoxTool("_computerStatusCmb");
            this._configureViewToolItem = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this.separatorTool5 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this._helpToolItem = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this._encryptionImages = new System.Windows.Forms.ImageList(this.components);
            this._clientInfoGroupGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._effectivePolicyGroupGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._suspentionGroupBorderLayout = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this._suspentionGroupGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._machinePolicyGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._gridQContextMenu = new Caltavex.UI.Common.Utils.QContextMenuWrapper(this.components);
            this._disableDeviceGridMnu = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._markAsLostGridMnu = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._resetDeviceGridMnu = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._openPolicyProtectorEffective = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._openPolicyProtectorComputer = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._openPolicySeparator1 = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._openPolicyEncryptorEffective = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._openPolicyEncryptorComputer = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._openPolicySeparator2 = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._openPolicyInspectorEffective = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._openPolicyInspectorComputer = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._openPolicySeparator3 = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._domainQContextMenu = new Caltavex.UI.Common.Utils.QContextMenuWrapper(this.components);
            this._updatePolicyMnu = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._collectLogMnu = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._initOTPMnu = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._separator3 = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._flushMnu = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._deleteMnu = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._separator4 = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._auditorMnu = new Qios.DevSuite.Components.QMenuItem(this.components);
            this._leftPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._leftGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._infoGridBagLayout)).BeginInit();
            this._gridClientInformationPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._tamperingGroupBorderLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientInfoBorderLayout)).BeginInit();
            this._clientInfoPanel.SuspendLayout();
            this._topClientInfoPanel.SuspendLayout();
            this._mainPanel.SuspendLayout();
            this._rightPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._devicesGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._toolBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientInfoGroupGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._effectivePolicyGroupGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._suspentionGroupBorderLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._suspentionGroupGridBagLayout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._machinePolicyGridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // _leftPanel
            // 
            this._leftPanel.Controls.Add(this._domainTree);
            this._leftPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this._leftPanel.Location = new System.Drawing.Point(0, 0);
            this._leftPanel.Name = "_leftPanel";
            this._leftPanel.Size = new System.Drawing.Size(250, 529);
            this._leftPanel.TabIndex = 1;
            // 
            // _domainTree
            // 
            this._domainTree.ActiveSearchType = Caltavex.Protector.Admin.UI.Controls.Domain.ExtendedDomainTreeControl.SearchType.ByFilter;
            this._domainTree.AvailableFilters = Caltavex.Common.Domain.DirectoryObject.ObjectType.OrganizationalUnit | Caltavex.Common.Domain.DirectoryObject.ObjectType.Container | Caltavex.Common.Domain.DirectoryObject.ObjectType.Schema | Caltavex.Common.Domain.DirectoryObject.ObjectType.DefaultNamingContext | Caltavex.Common.Domain.DirectoryObject.ObjectType.Unknown | Caltavex.Common.Domain.DirectoryObject.ObjectType.Device;
            this._domainTree.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(223)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._domainTree.CheckedPaths = new uint[0];
            this._leftGridBagLayout.SetConstraints(this._domainTree, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._domainTree.Cursor = System.Windows.Forms.Cursors.Default;
            this._domainTree.ExactMatch = false;
            this._domainTree.FilterByNameText = "";
            this._domainTree.ForeColor = System.Drawing.SystemColors.ControlText;
            this._domainTree.GoButtonEnabled = true;
            this._domainTree.Location = new System.Drawing.Point(0, 0);
            this._leftGridBagLayout.SetMinimumSize(this._domainTree, new System.Drawing.Size(160, 304));
            this._domainTree.Name = "_domainTree";
            this._domainTree.OverideFilter = Caltavex.Common.Domain.DirectoryObject.ObjectType.All;
            this._leftGridBagLayout.SetPreferredSize(this._domainTree, new System.Drawing.Size(160, 304));
            this._domainTree.SelectedFilter = Caltavex.Common.Domain.DirectoryObject.ObjectType.None;
            this._domainTree.Size = new System.Drawing.Size(250, 529);
            this._domainTree.SplitNames = true;
            this._domainTree.TabIndex = 0;
            this._domainTree.OperationAborted += new Caltavex.Utils.Exceptions.OperationAbortedEventHandler(this._OperationAborted);
            this._domainTree.ShowContextMenu += new Caltavex.Protector.Admin.UI.Controls.Domain.ContextMenuHandler(this._domainTree_ShowContextMenu);
            this._domainTree.TreeRefreshed += new System.EventHandler(this._domainTree_ApplyButtonClicked);
            this._domainTree.ApplyButtonClicked += new System.EventHandler(this._domainTree_ApplyButtonClicked);
            // 
            // _leftGridBagLayout
            // 
            this._leftGridBagLayout.ContainerControl = this._leftPanel;
            // 
            // _infoGridBagLayout
            // 
            this._infoGridBagLayout.ContainerControl = this._gridClientInformationPanel;
            // 
            // _gridClientInformationPanel
            // 
            this._gridClientInformationPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._gridClientInformationPanel.Controls.Add(this._deviceSpecificProperties);
            this._gridClientInformationPanel.Controls.Add(this._deviceGeneralProperties);
            this._gridClientInformationPanel.Controls.Add(this.panel1);
            this._gridClientInformationPanel.Controls.Add(this.panel2);
            this._gridClientInformationPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._gridClientInformationPanel.Location = new System.Drawing.Point(0, 29);
            this._clientInfoBorderLayout.SetMinimumSize(this._gridClientInformationPanel, new System.Drawing.Size(632, 261));
            this._gridClientInformationPanel.Name = "_gridClientInformationPanel";
            this._clientInfoBorderLayout.SetPosition(this._gridClientInformationPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this._gridClientInformationPanel.PreferredSize = new System.Drawing.Size(632, 261);
            this._clientInfoBorderLayout.SetPreferredSize(this._gridClientInformationPanel, new System.Drawing.Size(632, 261));
            this._gridClientInformationPanel.Size = new System.Drawing.Size(632, 261);
            this._gridClientInformationPanel.TabIndex = 1;
            this._gridClientInformationPanel.UIStyle = Xceed.UI.UIStyle.VisualStudioBlue;
            this._gridClientInformationPanel.Resize += new System.EventHandler(this._gridClientInformationPanel_Resize);
            // 
            // _deviceSpecificProperties
            // 
            this._deviceSpecificProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._infoGridBagLayout.SetConstraints(this._deviceSpecificProperties, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this._deviceSpecificProperties.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this._deviceSpecificProperties.HeaderColors = ((System.Collections.Generic.IDictionary<string,System.Drawing.Color>)(resources.GetObject("_deviceSpecificProperties.HeaderColors")));
            this._deviceSpecificProperties.HeaderImages = ((System.Collections.Generic.IDictionary<string,System.Drawing.Image>)(resources.GetObject("_deviceSpecificProperties.HeaderImages")));
            this._deviceSpecificProperties.HeaderText = "_labelRow";
            this._deviceSpecificProperties.ItemNameWidth = 158;
            this._deviceSpecificProperties.Location = new System.Drawing.Point(321, 0);
            this._deviceSpecificProperties.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._deviceSpecificProperties.Name = "_deviceSpecificProperties";
            this._deviceSpecificProperties.Size = new System.Drawing.Size(405, 247);
            this._deviceSpecificProperties.StatusText = "";
            this._deviceSpecificProperties.TabIndex = 5;
            this._deviceSpecificProperties.UseGrouping = false;
            this._deviceSpecificProperties.UseImages = false;
            // 
            // _deviceGeneralProperties
            // 
            this._deviceGeneralProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._infoGridBagLayout.SetConstraints(this._deviceGeneralProperties, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 10), 0, 0, false));
            this._deviceGeneralProperties.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this._deviceGeneralProperties.HeaderColors = ((System.Collections.Generic.IDictionary<string,System.Drawing.Color>)(resources.GetObject("_deviceGeneralProperties.HeaderColors")));
            this._deviceGeneralProperties.HeaderImages = ((System.Collections.Generic.IDictionary<string,System.Drawing.Image>)(resources.GetObject("_deviceGeneralProperties.HeaderImages")));
            this._deviceGeneralProperties.HeaderText = "_labelRow";
            this._deviceGeneralProperties.ItemNameWidth = 158;
            this._deviceGeneralProperties.Location = new System.Drawing.Point(-94, 0);
            this._deviceGeneralProperties.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._deviceGeneralProperties.Name = "_deviceGeneralProperties";
            this._deviceGeneralProperties.Size = new System.Drawing.Size(405, 247);
            this._deviceGeneralProperties.StatusText = "";
            this._deviceGeneralProperties.TabIndex = 4;
            this._deviceGeneralProperties.UseGrouping = false;
            this._deviceGeneralProperties.UseImages = false;
            // 
            // panel1
            // 
            this._infoGridBagLayout.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(0, 0);
            this.panel1.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this._infoGridBagLayout.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(0, 0);
            this.panel2.TabIndex = 2;
            // 
            // _servingImages
            // 
            this._servingImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_servingImages.ImageStream")));
            this._servingImages.TransparentColor = System.Drawing.Color.Transparent;
            this._servingImages.Images.SetKeyName(0, "");
            this._servingImages.Images.SetKeyName(1, "");
            this._servingImages.Images.SetKeyName(2, "");
            // 
            // _tamperingGroupBorderLayout
            // 
            this._tamperingGroupBorderLayout.BottomMargin = 5;
            this._tamperingGroupBorderLayout.HGap = 0;
            this._tamperingGroupBorderLayout.HorzFarMargin = 5;
            this._tamperingGroupBorderLayout.TopMargin = 7;
            this._tamperingGroupBorderLayout.VGap = 0;
            // 
            // _clientInfoBorderLayout
            // 
            this._clientInfoBorderLayout.ContainerControl = this._clientInfoPanel;
            this._clientInfoBorderLayout.HGap = 0;
            this._clientInfoBorderLayout.VGap = 0;
            // 
            // _clientInfoPanel
            // 
            this._clientInfoPanel.Controls.Add(this._topClientInfoPanel);
            this._clientInfoPanel.Controls.Add(this._gridClientInformationPanel);
            this._clientInfoPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._clientInfoPanel.Location = new System.Drawing.Point(0, 239);
            this._clientInfoPanel.Name = "_clientInfoPanel";
            this._clientInfoPanel.Size = new System.Drawing.Size(632, 290);
            this._clientInfoPanel.TabIndex = 5;
            // 
            // _topClientInfoPanel
            // 
            this._topClientInfoPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._topClientInfoPanel.Controls.Add(this._deviceInfoLabel);
            this._topClientInfoPanel.Location = new System.Drawing.Point(0, 0);
            this._clientInfoBorderLayout.SetMinimumSize(this._topClientInfoPanel, new System.Drawing.Size(632, 16));
            this._topClientInfoPanel.Name = "_topClientInfoPanel";
            this._topClientInfoPanel.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this._clientInfoBorderLayout.SetPosition(this._topClientInfoPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            this._clientInfoBorderLayout.SetPreferredSize(this._topClientInfoPanel, new System.Drawing.Size(602, 29));
            this._topClientInfoPanel.Size = new System.Drawing.Size(632, 29);
            this._topClientInfoPanel.TabIndex = 2;
            // 
            // _deviceInfoLabel
            // 
            this._deviceInfoLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(171)))), ((int)(((byte)(172)))));
            this._deviceInfoLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._deviceInfoLabel.ForeColor = System.Drawing.Color.Black;
            this._deviceInfoLabel.Location = new System.Drawing.Point(10, 5);
            this._deviceInfoLabel.Name = "_deviceInfoLabel";
            this._deviceInfoLabel.Size = new System.Drawing.Size(612, 19);
            this._deviceInfoLabel.TabIndex = 0;
            this._deviceInfoLabel.Text = "Client Properties";
            this._deviceInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _exclamationImageList
            // 
            this._exclamationImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_exclamationImageList.ImageStream")));
            this._exclamationImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._exclamationImageList.Images.SetKeyName(0, "");
            // 
            // _mainPanel
            // 
            this._mainPanel.Controls.Add(this._rightPanel);
            this._mainPanel.Controls.Add(this._verticalSplitter);
            this._mainPanel.Controls.Add(this._leftPanel);
            this._mainPanel.Location = new System.Drawing.Point(0, 31);
            this._mainBorderLayout.SetMinimumSize(this._mainPanel, new System.Drawing.Size(888, 520));
            this._mainPanel.Name = "_mainPanel";
            this._mainBorderLayout.SetPosition(this._mainPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this._mainBorderLayout.SetPreferredSize(this._mainPanel, new System.Drawing.Size(888, 560));
            this._mainPanel.Size = new System.Drawing.Size(888, 529);
            this._mainPanel.TabIndex = 5;
            // 
            // _rightPanel
            // 
            this._rightPanel.Controls.Add(this._devicesGrid);
            this._rightPanel.Controls.Add(this._horizontalSplitter);
            this._rightPanel.Controls.Add(this._clientInfoPanel);
            this._rightPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rightPanel.Location = new System.Drawing.Point(256, 0);
            this._rightPanel.Name = "_rightPanel";
            this._rightPanel.Size = new System.Drawing.Size(632, 529);
            this._rightPanel.TabIndex = 6;
            // 
            // _devicesGrid
            // 
            this._devicesGrid.DataRowTemplate = this.dataRowTemplate1;
            this._devicesGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._devicesGrid.FixedHeaderRows.Add(this.columnManagerRow1);
            this._devicesGrid.Location = new System.Drawing.Point(0, 0);
            this._devicesGrid.Name = "_devicesGrid";
            this._devicesGrid.Size = new System.Drawing.Size(632, 233);
            this._devicesGrid.TabIndex = 8;
            this._devicesGrid.SelectedRowsChanged += new System.EventHandler(this._DevicesGrid_SelectedRowsChanged);
            // 
            // _horizontalSplitter
            // 
            this._horizontalSplitter.AllowDoubleClick = true;
            this._horizontalSplitter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(206)))), ((int)(((byte)(208)))));
            this._horizontalSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._horizontalSplitter.HorizontalImage = ((System.Drawing.Image)(resources.GetObject("_horizontalSplitter.HorizontalImage")));
            this._horizontalSplitter.Location = new System.Drawing.Point(0, 233);
            this._horizontalSplitter.MinSize = 2;
            this._horizontalSplitter.Name = "_horizontalSplitter";
            this._horizontalSplitter.Size = new System.Drawing.Size(632, 6);
            this._horizontalSplitter.TabIndex = 6;
            this._horizontalSplitter.TabStop = false;
            this._horizontalSplitter.VerticalImage = ((System.Drawing.Image)(resources.GetObject("_horizontalSplitter.VerticalImage")));
            // 
            // _verticalSplitter
            // 
            this._verticalSplitter.AllowDoubleClick = true;
            this._verticalSplitter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(206)))), ((int)(((byte)(208)))));
            this._verticalSplitter.HorizontalImage = ((System.Drawing.Image)(resources.GetObject("_verticalSplitter.HorizontalImage")));
            this._verticalSplitter.Location = new System.Drawing.Point(250, 0);
            this._verticalSplitter.MinSize = 2;
            this._verticalSplitter.Name = "_verticalSplitter";
            this._verticalSplitter.Size = new System.Drawing.Size(6, 529);
            this._verticalSplitter.TabIndex = 3;
            this._verticalSplitter.TabStop = false;
            this._verticalSplitter.VerticalImage = ((System.Drawing.Image)(resources.GetObject("_verticalSplitter.VerticalImage")));
            // 
            // contextMenu1
            // 
            this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
            // 
            // separatorTool14
            // 
            this.separatorTool14.Name = "separatorTool14";
            // 
            // menuTool1
            // 
            this.menuTool1.Name = "menuTool1";
            this.menuTool1.Text = "menuTool1";
            // 
            // tool1
            // 
            this.tool1.Name = "tool1";
            this.tool1.Text = "tool1";
            // 
            // _policyTypeImages
            // 
            this._policyTypeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_policyTypeImages.ImageStream")));
            this._policyTypeImages.TransparentColor = System.Drawing.Color.Transparent;
            this._policyTypeImages.Images.SetKeyName(0, "");
            this._policyTypeImages.Images.SetKeyName(1, "");
            this._policyTypeImages.Images.SetKeyName(2, "");
            // 
            // _suspentionImageList
            // 
            this._suspentionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_suspentionImageList.ImageStream")));
            this._suspentionImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._suspentionImageList.Images.SetKeyName(0, "");
            // 
            // _mainBorderLayout
            // 
            this._mainBorderLayout.ContainerControl = this;
            this._mainBorderLayout.HGap = 0;
            this._mainBorderLayout.TopMargin = 1;
            this._mainBorderLayout.VGap = 0;
            // 
            // _toolBarPanel
            // 
            this._toolBarPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._toolBarPanel.BottomLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this._toolBarPanel.Location = new System.Drawing.Point(0, 1);
            this._toolBarPanel.MainControl = this._toolBar;
            this._toolBarPanel.Name = "_toolBarPanel";
            this._mainBorderLayout.SetPosition(this._toolBarPanel, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            this._toolBarPanel.Size = new System.Drawing.Size(888, 30);
            this._toolBarPanel.TabIndex = 6;
            this._toolBarPanel.TopLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            // 
            // _toolBar
            // 
            this._toolBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this._toolBar.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this._collectInfoToolItem,
            this.separatorTool1,
            this._refreshToolItem,
            this.separatorTool3,
            this._deviceStatusCmb,
            this._configureViewToolItem,
            this.separatorTool5,
            this._helpToolItem});
            this._toolBar.Location = new System.Drawing.Point(0, 0);
            this._toolBar.Name = "_toolBar";
            this._toolBar.Size = new System.Drawing.Size(888, 26);
            this._toolBar.TabIndex = 0;
            this._toolBar.Text = "_toolBar";
            // 
            // _collectInfoToolItem
            // 
            this._collectInfoToolItem.Image = ((System.Drawing.Image)(resources.GetObject("_collectInfoToolItem.Image")));
            this._collectInfoToolItem.Name = "_collectLogToolItem";
            this._collectInfoToolItem.ToolTipText = "Retrieve last Info";
            // 
            // separatorTool1
            // 
            this.separatorTool1.Name = "separatorTool1";
            // 
            // _refreshToolItem
            // 
            this._refreshToolItem.AccessibleName = "";
            this._refreshToolItem.Image = ((System.Drawing.Image)(resources.GetObject("_refreshToolItem.Image")));
            this._refreshToolItem.Name = "_refreshToolItem";
            this._refreshToolItem.ToolTipText = "Refresh";
            this._refreshToolItem.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this._refreshToolItem_Click);
            // 
            // separatorTool3
            // 
            this.separatorTool3.Name = "separatorTool3";
            // 
            // _deviceStatusCmb
            // 
            this._deviceStatusCmb.MaxDropDownItems = 10;
            this._deviceStatusCmb.Name = "comboBoxTool1";
            this._deviceStatusCmb.Text = "_computerStatusCmb";
            // 
            // _configureViewToolItem
            // 
            this._configureViewToolItem.Image = ((System.Drawing.Image)(resources.GetObject("_configureViewToolItem.Image")));
            this._configureViewToolItem.Name = "tool2";
            this._configureViewToolItem.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this._configureViewToolItem_Click);
            // 
            // separatorTool5
            // 
            this.separatorTool5.Name = "separatorTool5";
            // 
            // _helpToolItem
            // 
            this._helpToolItem.Image = ((System.Drawing.Image)(resources.GetObject("_helpToolItem.Image")));
            this._helpToolItem.Name = "_helpToolItem";
            this._helpToolItem.ToolTipText = "Help";
            this._helpToolItem.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this._helpToolItem_Click);
            // 
            // _encryptionImages
            // 
            this._encryptionImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this._encryptionImages.ImageSize = new System.Drawing.Size(16, 16);
            this._encryptionImages.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // _suspentionGroupBorderLayout
            // 
            this._suspentionGroupBorderLayout.BottomMargin = 5;
            this._suspentionGroupBorderLayout.HGap = 0;
            this._suspentionGroupBorderLayout.HorzFarMargin = 5;
            this._suspentionGroupBorderLayout.TopMargin = 7;
            this._suspentionGroupBorderLayout.VGap = 0;
            // 
            // _gridQContextMenu
            // 
            this._gridQContextMenu.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
            this._disableDeviceGridMnu,
            this._markAsLostGridMnu,
            this._resetDeviceGridMnu});
            // 
            // _disableDeviceGridMnu
            // 
            this._disableDeviceGridMnu.Title = "Disable Device";
            this._disableDeviceGridMnu.ToolTip = "Disable Device";
            // 
            // _markAsLostGridMnu
            // 
            this._markAsLostGridMnu.Title = "Mark as lost";
            this._markAsLostGridMnu.ToolTip = "Mark as lost";
            // 
            // _resetDeviceGridMnu
            // 
            this._resetDeviceGridMnu.Title = "Factory reset device";
            this._resetDeviceGridMnu.ToolTip = "Factory reset device";
            // 
            // _openPolicyProtectorEffective
            // 
            this._openPolicyProtectorEffective.Title = "Protector Effective Policy";
            this._openPolicyProtectorEffective.ToolTip = "Protector Effective Policy";
            // 
            // _openPolicyProtectorComputer
            // 
            this._openPolicyProtectorComputer.Title = "Protector Computer Policy";
            this._openPolicyProtectorComputer.ToolTip = "Protector Computer Policy";
            // 
            // _openPolicySeparator1
            // 
            this._openPolicySeparator1.IsSeparator = true;
            // 
            // _openPolicyEncryptorEffective
            // 
            this._openPolicyEncryptorEffective.Title = "Encryptor Effective Policy";
            this._openPolicyEncryptorEffective.ToolTip = "Encryptor Effective Policy";
            // 
            // _openPolicyEncryptorComputer
            // 
            this._openPolicyEncryptorComputer.Title = "Encryptor Computer Policy";
            this._openPolicyEncryptorComputer.ToolTip = "Encryptor Computer Policy";
            // 
            // _openPolicySeparator2
            // 
            this._openPolicySeparator2.IsSeparator = true;
            // 
            // _openPolicyInspectorEffective
            // 
            this._openPolicyInspectorEffective.Title = "Inspector Effective Policy";
            this._openPolicyInspectorEffective.ToolTip = "Inspector Effective Policy";
            // 
            // _openPolicyInspectorComputer
            // 
            this._openPolicyInspectorComputer.Title = "Inspector Computer Policy";
            this._openPolicyInspectorComputer.ToolTip = "Inspector Computer Policy";
            // 
            // _openPolicySeparator3
            // 
            this._openPolicySeparator3.IsSeparator = true;
            this._openPolicySeparator3.Visible = false;
            // 
            // _domainQContextMenu
            // 
            this._domainQContextMenu.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
            this._updatePolicyMnu,
            this._collectLogMnu,
            this._initOTPMnu,
            this._separator3,
            this._flushMnu,
            this._deleteMnu,
            this._separator4,
            this._auditorMnu});
            this._domainQContextMenu.MenuItemActivated += new Qios.DevSuite.Components.QMenuEventHandler(this._domainQContextMenu_MenuItemActivated);
            this._domainQContextMenu.MenuShowing += new Qios.DevSuite.Components.QMenuCancelEventHandler(this._domainQContextMenu_MenuShowing);
            // 
            // _updatePolicyMnu
            // 
            this._updatePolicyMnu.Title = "Update policy txt";
            this._updatePolicyMnu.ToolTip = "Update policy txt";
            // 
            // _collectLogMnu
            // 
            this._collectLogMnu.Title = "Collect Log";
            this._collectLogMnu.ToolTip = "Collect Log";
            // 
            // _initOTPMnu
            // 
            this._initOTPMnu.Title = "InitOTP txt";
            this._initOTPMnu.ToolTip = "Init OTP txt";
            // 
            // _separator3
            // 
            this._separator3.IsSeparator = true;
            // 
            // _flushMnu
            // 
            this._flushMnu.Title = "Flush text";
            this._flushMnu.ToolTip = "Flush text";
            // 
            // _deleteMnu
            // 
            this._deleteMnu.Title = "Delete text";
            this._deleteMnu.ToolTip = "Delete text";
            // 
            // _separator4
            // 
            this._separator4.IsSeparator = true;
            // 
            // _auditorMnu
            // 
            this._auditorMnu.Title = "Auditor text";
            this._auditorMnu.ToolTip = "Auditor text";
            // 
            // DeviceWorld
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._toolBarPanel);
            this.Controls.Add(this._mainPanel);
            this.Name = "DeviceWorld";
            this.Size = new System.Drawing.Size(888, 560);
            this.Load += new System.EventHandler(this._DeviceWorld_Load);
            this._leftPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._leftGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._infoGridBagLayout)).EndInit();
            this._gridClientInformationPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._tamperingGroupBorderLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientInfoBorderLayout)).EndInit();
            this._clientInfoPanel.ResumeLayout(false);
            this._topClientInfoPanel.ResumeLayout(false);
            this._mainPanel.ResumeLayout(false);
            this._rightPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._devicesGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataRowTemplate2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnManagerRow2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._mainBorderLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._toolBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientInfoGroupGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._effectivePolicyGroupGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._suspentionGroupBorderLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._suspentionGroupGridBagLayout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._machinePolicyGridBagLayout)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

            #endregion

        #region Events

        /// <summary>
        /// Opens the field chooser filled from the current config. OK replaces the config with the
        /// chosen fields and updates the grid at once. Cancel leaves both unchanged.
        /// </summary>
        private void _configureViewToolItem_Click(object sender, SmartItemClickEventArgs e)
        {
            IDictionary<string, string> availableColumns;
            IDictionary<string, string> displayedColumns;

            _prepareFieldChooserFormLists(_columnsConfig, out availableColumns, out displayedColumns);

            // The restore-default callback lets the dialog refill both of its lists from the
            // embedded default XML without closing.
            FieldChooserForm fieldChooser = new FieldChooserForm(
                _restoreDefaultHandler,
                LocalizationUtils.GetString(_resourceManager, "Devices_fieldsChooserForm_Description"),
                LocalizationUtils.GetString(_resourceManager, "Devices_fieldsChooserForm_Name"));

            fieldChooser.AvailableFields = availableColumns;
            fieldChooser.DisplayedFields = displayedColumns;

            if (fieldChooser.ShowDialog() == DialogResult.OK)
            {
                // The array is sized to the number of displayed fields, and the loop below fills
                // every slot.
                Caltavex.UI.Common.Utils.Platform.ColumnConfig[] allColumnsArray = new ColumnConfig[fieldChooser.DisplayedFields.Count];

                // The order is the position in the DisplayedFields enumeration and doubles as the
                // array index. For example, displaying Serial then Owner gives Serial order 0 and
                // Owner order 1.
                int column_order = 0;
                foreach (KeyValuePair<string, string> keyValue in fieldChooser.DisplayedFields)
                {
                    Caltavex.UI.Common.Utils.Platform.ColumnConfig currColumn = new Caltavex.UI.Common.Utils.Platform.ColumnConfig(keyValue.Key, column_order);
                    allColumnsArray[column_order] = currColumn;
                    column_order++;
                }

                // Saved under WorldsName.DeviceWorld.ToString(), the same world key the config was
                // created with in _InitWorld.
                _columnsConfig.SetColumns(WorldsName.DeviceWorld.ToString(), allColumnsArray);

                // Applies the new config to the bound grid right away. Columns that were not
                // chosen are hidden.
                _RefreshGridColumns();
            }
        }

        /// <summary>
        /// Both out dictionaries map a column name to its localized title. With all ten Columns
        /// names and a config that shows Serial and Owner, available ends with eight entries and
        /// displayed with two.
        /// </summary>
        private void _prepareFieldChooserFormLists(Caltavex.UI.Common.Utils.Platform.ColumnsConfig columnsConfig, out IDictionary<string, string> availableColumns,  out IDictionary<string, string>  displayedColumns)
        {
            // Getting all available columns
            ColumnConfig[] displayedColumnsArray = columnsConfig.GetColumns();
            availableColumns = new Dictionary<string, string>();
            displayedColumns = new Dictionary<string, string>();
            // The available list starts as every Columns name. Names already in the config are
            // then moved out to the displayed list.
            string[] allPossibleColumns = Enum.GetNames(typeof(Columns));
            foreach (string columnName in allPossibleColumns)
            {
                // The keys are Columns names, so any config name that is also in Columns is found
                // and removed in the next loop.
                availableColumns.Add(columnName,LocalizationUtils.GetString(_resourceManager, string.Format("Devices_deviceGridColumn_{0}", columnName)));
            }

            // Seperating available columns to displayed and not displayed columns
            foreach (ColumnConfig column in displayedColumnsArray)
            {
                if (availableColumns.Keys.Contains(column.ColumnName))
                {
                    availableColumns.Remove(column.ColumnName);
                }
                // A config entry that is not in Columns is still listed as displayed. A name
                // repeated in the config makes Add throw ArgumentException.
                displayedColumns.Add(column.ColumnName, LocalizationUtils.GetString(_resourceManager, String.Format("Devices_deviceGridColumn_{0}", column.ColumnName)));
            }
        }

        /// <summary>
        /// Brings the grid in line with _columnsConfig, looking up each grid column by its
        /// FieldName.
        /// </summary>
        private void _RefreshGridColumns()
        {
            // BeginInit and EndInit batch the visibility changes into one update.
            _devicesGrid.BeginInit();
            foreach (Column column in _devicesGrid.Columns)
            {
                // FieldName is a Columns name such as "Serial". A null result means the config
                // does not list that column.
                ColumnConfig config = _columnsConfig.GetColumn(column.FieldName);
                // A grid column missing from the config is hidden. The rest take their config
                // order as their visible position.
                if (null == config)
                {
                    column.Visible = false;
                    continue;
                }

                // The field chooser writes orders as 0, 1, 2 and so on, so the visible columns are
                // placed left to right in the order the user chose.
                column.VisibleIndex = config.Order;
                column.Visible = true;
            }
            _devicesGrid.EndInit();
        }

        private void _restoreDefaultHandler(ref IDictionary<string, string> displayedFields, ref IDictionary<string, string> availableFields)
        {
            // Builds a config from the embedded default XML under a storage name other than the
            // "ColumnsConfigStorage" used in _InitWorld. Both lists are then refilled from it
            // through the ref parameters.
            Caltavex.UI.Common.Utils.Platform.ColumnsConfig defaultConfig = new Caltavex.UI.Common.Utils.Platform.ColumnsConfig(
                "TmpFileName",
                WorldsName.DeviceWorld.ToString(),
                _GetColumnsConfig());

            // The out arguments are passed in the opposite order to this handler's parameters, so
            // each list still lands in its matching ref.
            _prepareFieldChooserFormLists(defaultConfig, out availableFields, out displayedFields);

        }

        /// <summary>
        /// Keeps the two property grids fitted to the panel whenever the panel changes size.
        /// </summary>
        private void _gridClientInformationPanel_Resize(object sender, EventArgs e)
        {
            _ResetPropertyGridsSize();
        }

        private void _domainQContextMenu_MenuShowing(object sender, Qios.DevSuite.Components.QMenuCancelEventArgs e)
        {
            // With no selected node there is nothing to act on, so the menu is suppressed.
            if(null == _domainTree.SelectedNode)
            {
                e.Cancel = true;
                return;
            }
            // The delete item and its separator are shown only for the node whose distinguished
            // name is exactly "Not In Domain".
            if ("Not In Domain" == _domainTree.SelectedNode.DistinguishedName)
            {
                _deleteMnu.Visible = true;
                _separator4.Visible = true;
            }
            else
            {
                _deleteMnu.Visible = false;
                _separator4.Visible = false;
            }
        }

        private void _domainQContextMenu_MenuItemActivated(object sender, Qios.DevSuite.Components.QMenuEventArgs e)
        {

        }

        /// <summary>
        /// contextMenu1 has no items of its own. It is assigned to the grid in _InitGrid only so
        /// that its Popup event can open the Q context menu at the pointer.
        /// </summary>
        private void contextMenu1_Popup(object sender, EventArgs e)
        {
            // Control.MousePosition is in screen coordinates, and _GetCellAtPoint converts it to
            // grid client coordinates.
            DataCell cell = _GetCellAtPoint(Control.MousePosition);

            if (null != cell)
            {
                DataRow row = (DataRow)cell.ParentRow;

                // Right-clicking a row outside the selection makes it the only selected row, so
                // the actions apply to the row under the pointer. Right-clicking inside a
                // multi-row selection keeps that selection. Outside any data cell the selection is
                // left as it is.
                if (!row.IsSelected)
                {
                    _devicesGrid.SelectedRows.Clear();
                    _devicesGrid.SelectedRows.Add(row);
                }
            }

            // The menu opens even when no row is selected. The actions then run over an empty
            // serial list.
            _gridQContextMenu.ShowMenu(System.Windows.Forms.Control.MousePosition);
        }

   
        private void _refreshToolItem_Click(object sender, SmartItemClickEventArgs e)
        {
            _RefreshWorld();
        }

        private void _helpToolItem_Click(object sender, SmartItemClickEventArgs e)
        {
                new HelpInvoker().ShowHelp(CommonControls.Base);
        }

       
        private void _DeviceWorld_Load(object sender, EventArgs e)
        {
            // Sizes the property grids to the panel's loaded size before anything is shown.
            _ResetInfoPanel();
            // Puts focus on the tree, where paths are checked before any devices are loaded.
            _domainTree.Focus();

            // Items[0] is DeviceStatus.All, since Enum.GetValues returns values in ascending order
            // and All is 0. This relies on Localize having filled the combo in the constructor,
            // before Load.
            _deviceStatusCmb.SelectedItem = _deviceStatusCmb.Items[0];
        }

        private void _domainTree_ShowContextMenu(object sender, ContextMenuArgs e)
        {

        }

        /// <summary>
        /// Also runs after the clear-and-add in contextMenu1_Popup, so the info panel follows the
        /// row the menu will act on.
        /// </summary>
        private void _DevicesGrid_SelectedRowsChanged(object sender, EventArgs e)
        {
            if(_NoSelectedRow())
            {
                _ClearInfoPanel();
                return;
            }

            DataRow row = _GetSelectedRow();

            _UpdateInfoPanel(row);
        }

        /// <summary>
        /// Also wired to TreeRefreshed, so every tree refresh reloads the grid. When the tree
        /// reports that it needs a refresh, the grid is loaded from the currently checked paths
        /// whichever answer the user gives.
        /// </summary>
        private void _domainTree_ApplyButtonClicked(object sender, EventArgs e)
        {
            if (_domainTree.RefreshNeeded)
            {
                string msg = LocalizationUtils.GetString(_resourceManager, "Common_TreeRefreshNeeded");
                string title = LocalizationUtils.GetString(_resourceManager, "Common_TreeRefreshNeededTitle");

                // Yes refreshes the tree before loading, while No loads from the tree as it
                // stands.
                DialogResult result = MessageBoxUtils.ShowQuestion(msg, title, MessageBoxButtons.YesNo);

                if (result == DialogResult.Yes)
                {
                    _domainTree.RefreshTree();
                }
            }

            // Only SOperationAbortedException is caught here. Any other exception from the device
            // manager propagates out of this event handler.
            try
            {
                // The uint array from FullyCheckedPaths is passed unchanged to the device manager.
                _LoadGrid(_domainTree.FullyCheckedPaths);
            }
            catch (SOperationAbortedException ex)
            {
                // The message text and the title are both taken from the exception through the
                // shared resource manager.
                string sErrorMsg = LocalizationUtils.GetErrorText(_resourceManager, ex);
                string sErrorTitle = LocalizationUtils.GetErrorTitle(_resourceManager, ex);
                MessageBoxUtils.ShowError(sErrorMsg, sErrorTitle);
                return;
            }
        }
        #endregion

        #region World Selection

        private void _deSelectWorld()
        {
            // Only hides the control. No data is released, so Activate can show it again without
            // reloading.
            Visible = false;
        }

        private void _selectWorld()
        {
            Visible = true;

            // Re-shows the current selection when the world becomes active, or clears the panel if
            // nothing is selected.
            if(_NoSelectedRow())
            {
                _ClearInfoPanel();
                return;
            }

            DataRow row = _GetSelectedRow();
            _UpdateInfoPanel(row);
        }
        #endregion

        #region Privte Methods

        private void _InitWorld(IServiceRegistry serviceReg, Tracer tracer)
        {
            // _resourceManager is static, so each new instance reassigns the manager shared by all
            // of them.
            _resourceManager = LocalizationUtils.OpenResource("Console.UI.Worlds.Strings");
            // Trace output from this world is tagged with the name "DeviceWorld".
            _tracer = tracer.Clone(typeof(DeviceWorld).Name);
            // This must exist before _InitGrid calls _RefreshGridColumns. It is built from the
            // storage name, the world key and the full default XML text.
            _columnsConfig = new ColumnsConfig("ColumnsConfigStorage", WorldsName.DeviceWorld.ToString(), _GetColumnsConfig());

            // context_ and name_ both become "DeviceWorld".
            context_ = WorldsName.DeviceWorld.ToString();
            name_ = context_;

            // Overrides the wider filter set from InitializeComponent, leaving only devices
            // selectable.
            _domainTree.AvailableFilters = Caltavex.Common.Domain.DirectoryObject.ObjectType.Device;

            // Registers this instance's [Feature] methods, RefreshWorld and ActivateDeviceWorld,
            // under their attribute names.
            FeatureManager.AddFeatureRange(Caltavex.Utils.Platform.Features.Feature.CreateFeatures(this));

            // init service handler
            _domainMgr = serviceReg.GetService<IDomainManager>("DomainManager");
            // _InitGrid calls _secureDeviceMgr as soon as this method returns, so this service
            // must be available by then.
            _secureDeviceMgr = serviceReg.GetService<ISecureDeviceManager>("SecureDeviceManager");
            
            _treeLogic = serviceReg.GetService<DomainTreeLogic>("DomainTreeLogic");

            // A wrong resource name makes GetManifestResourceStream return null and
            // Image.FromStream fail. The same image serves the normal, hover and pressed states.
            image_ = Image.FromStream(
                       Assembly.GetExecutingAssembly().GetManifestResourceStream(
                                   "Console.UI.Worlds.Images.DeviceIconNormal.png")
                   );

            imageHover_ = image_;
            imagePressed_ = image_;
        }

        /// <summary>
        /// Returns the whole embedded XML as text. Both the live config and the restore-default
        /// config are built from it.
        /// </summary>
        private string _GetColumnsConfig()
        {
            // The resource name is derived from this type's namespace, giving
            // "Console.UI.Worlds.Device.DevicesColumnsConfig.xml". If the resource is renamed,
            // GetManifestResourceStream returns null and the StreamReader constructor throws
            // ArgumentNullException.
            using (Stream defualtColumnsStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(DeviceWorld).Namespace + ".DevicesColumnsConfig.xml"))
            {
                using (StreamReader sr = new StreamReader(defualtColumnsStream))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        private void _InitGrid()
        {
            // An empty path array is passed, so the first rows are whatever the manager returns
            // for no paths. Real paths are used once the tree is applied or refreshed.
            List<SecureDevice> devicesInDomain = _secureDeviceMgr.GetDevicesByPaths(new uint[]{});

            _devicesData = new DataTable("Device");

            // Columns are added in the same order as the Columns enum. The row fillers below write
            // by index, so r[0] is Vendor and r[9] is LastUsed. Adding, removing or reordering a
            // column here or in the enum must be matched in both fill loops.
            _devicesData.Columns.Add(Columns.Vendor.ToString(),typeof(string));
            _devicesData.Columns.Add(Columns.Vid.ToString(),typeof(string));
            _devicesData.Columns.Add(Columns.Pid.ToString(),typeof(string));
            _devicesData.Columns.Add(Columns.Serial.ToString(), typeof(string));
            _devicesData.Columns.Add(Columns.Version.ToString(), typeof(string));
            _devicesData.Columns.Add(Columns.Owner.ToString(), typeof(string));
            _devicesData.Columns.Add(Columns.Domain.ToString(), typeof(string));
            _devicesData.Columns.Add(Columns.Path.ToString(), typeof(string));
            _devicesData.Columns.Add(Columns.Status.ToString(), typeof(string));
            _devicesData.Columns.Add(Columns.LastUsed.ToString(), typeof(string));

            foreach (SecureDevice device in devicesInDomain)
            {
                System.Data.DataRow r=_devicesData.NewRow();
                r[0] = device.Vendor.ToString();
                r[1] = "1111";
                r[2] = "2222";
                r[3] = device.Serial;
                r[4] = device.Version;
                r[5] = device.Owner;
                r[6] = "Caltavex.com";
                r[7] = "OU1/OU2";
                // Status is stored as its ToString text, so a device with status Disabled shows
                // "Disabled".
                r[8] = device.Status.ToString();
                r[9] = device.LastUsed;

                _devicesData.Rows.Add(r);
            }



            // Marks the loaded rows as unchanged so the table carries no pending additions.
            _devicesData.AcceptChanges();

            // Binding happens after the table is filled, so the grid sees its columns and rows
            // together. Later loads refill this same table.
            _devicesGrid.DataSource = _devicesData;
            _devicesGrid.ContextMenu = contextMenu1;

            // Attached only once, because _InitGrid runs only from the constructor.
            _gridQContextMenu.MenuItemActivated +=_gridQContextMenu_MenuItemActivated;

            ControlUtils.SetGridStyle(_devicesGrid);
            // Hides the columns the config does not name and orders the rest. The DataTable itself
            // keeps all ten columns.
            _RefreshGridColumns();
        }

        private void _gridQContextMenu_MenuItemActivated(object sender, Qios.DevSuite.Components.QMenuEventArgs e)
        {
            // Items are matched by Title, so the three titles must stay distinct after
            // localization, or the earlier check wins.
            if (e.MenuItem.Title == _disableDeviceGridMnu.Title)
            {
                _DisableDevices();
                return;
            }

            if (e.MenuItem.Title == _markAsLostGridMnu.Title)
            {
                _MarkDevicesAsLost();
                return;
            }

            if (e.MenuItem.Title == _resetDeviceGridMnu.Title)
            {
                _ResetDevices();
                return;
            }
        }

        /// <summary>
        /// Sends a new device that carries only the serial and the target status. A failure is
        /// shown and traced, and yields null instead of propagating.
        /// </summary>
        private SecureDevice _UpdateDeviceBySerialNumber(string serial,SecureDevice.DeviceStatus status)
        {
            SecureDevice device = new SecureDevice();
            device.Serial = serial;
            device.Status = status;
        
            try
            {
                // The device returned by the manager is passed back to the caller, but
                // _UpdateAllSelectedDevices does not use it.
                return _secureDeviceMgr.UpdateDevice(device);
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format("Failed to update device status: {0}", e.Message));
                _tracer.Error(e);
                return null;
            }
        }

        private void _UpdateAllSelectedDevices(SecureDevice.DeviceStatus status)
        {
            string[] serials = _GetSelectedDeviceSerialNumbers();
            
            // Each serial is sent separately. Because _UpdateDeviceBySerialNumber swallows its
            // errors, one failure does not stop the rest, and each failure shows its own message
            // box.
            foreach (string serial in serials)
            {
                // The grid is not reloaded after the updates, so the Status column shows the old
                // text until the next apply or refresh.
                _UpdateDeviceBySerialNumber(serial, status);
            }
        }

        private void _ResetDevices()
        {
            _UpdateAllSelectedDevices(SecureDevice.DeviceStatus.Reset);
        }

        private void _MarkDevicesAsLost()
        {
            _UpdateAllSelectedDevices(SecureDevice.DeviceStatus.MarkAsLost);
        }

        private void _DisableDevices()
        {
            _UpdateAllSelectedDevices(SecureDevice.DeviceStatus.Disabled);
        }

        /// <summary>
        /// Returns one serial per selected row, in SelectedRows order. An empty selection gives an
        /// empty array.
        /// </summary>
        private string[] _GetSelectedDeviceSerialNumbers()
        {
            // Sized from Count, so the loop fills each slot exactly once.
            string[] devices = new string[_devicesGrid.SelectedRows.Count];

            int i = 0;

            foreach (DataRow selectedRow in _devicesGrid.SelectedRows)
            {
                // The serial is the key sent to the device manager for each selected row.
                devices[i++] = _GetStringFromCell(selectedRow, Columns.Serial.ToString());
            }

            return devices;
        }

        private string _GetStringFromCell(DataRow row, string column)
        {
            // Convert.ToString turns a null or DBNull cell into an empty string instead of
            // throwing.
            return Convert.ToString(row.Cells[column].Value);
        }

        private void _LoadGrid(uint[] ous)
        {
            // The query runs before Clear, so if it throws, the previous rows stay in the grid.
            List<SecureDevice> devicesInDomain = _secureDeviceMgr.GetDevicesByPaths(ous);


            // The same DataTable stays bound as the grid's DataSource, so clearing and refilling
            // it updates the grid without rebinding.
            _devicesData.Clear();

            foreach (SecureDevice device in devicesInDomain)
            {
                System.Data.DataRow r = _devicesData.NewRow();
                r[0] = device.Vendor.ToString();
                r[1] = "1111";
                r[2] = "2222";
                r[3] = device.Serial;
                r[4] = device.Version;
                r[5] = device.Owner;
                r[6] = "Caltavex.com";
                r[7] = "OU1/OU2";
                r[8] = device.Status.ToString();
                r[9] = device.LastUsed;

                _devicesData.Rows.Add(r);
            }

            _devicesData.AcceptChanges();
        }

        private Stream _GetDevicesDataStream()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Console.UI.Worlds.Device.devices.xml");
        }

        /// <summary>
        /// The as-cast yields null when the point is over anything other than a data cell, such as
        /// a header or empty space.
        /// </summary>
        private Xceed.Grid.DataCell _GetCellAtPoint(System.Drawing.Point p)
        {
            return (_devicesGrid.GetVisualGridElementAtPoint(_devicesGrid.PointToClient(p)) as Xceed.Grid.DataCell);
        }

        private void _ResetInfoPanel()
        {
            // May be called off the UI thread, so the call is marshalled back before touching
            // controls.
            if (InvokeRequired)
            {
                // Invoke waits until the UI thread has run the method, so the resize is done when
                // the outer call returns.
                Invoke(new MethodInvoker(_ResetInfoPanel));
                return;
            }

            _ResetPropertyGridsSize();
        }

        private void _ResetPropertyGridsSize()
        {
            int width = _gridClientInformationPanel.Width;

            // The two side-by-side grids share the width left after 30 pixels of margins. For
            // example, an 830-pixel panel gives (830 - 30) / 2 = 400 each. With the specific grid
            // hidden, the general one takes width - 20 = 810. Both grids are set to the panel
            // height minus 20.
            int ClientWidth = (width -30)/2;

            if (!_deviceSpecificProperties.Visible)
            {
                ClientWidth = width -20;
            }

            _deviceGeneralProperties.Size = new System.Drawing.Size(ClientWidth, _gridClientInformationPanel.Height - 20);
            _deviceSpecificProperties.Size = new System.Drawing.Size(ClientWidth, _gridClientInformationPanel.Height - 20);
        }

        private void _UpdateInfoPanel(DataRow row)
        {
            // Layout is held while both property grids are cleared, refilled and resized, so the
            // panel lays out once.
            _gridClientInformationPanel.SuspendLayout();

            // Cleared first, so each property grid shows only this row's values.
            _ClearInfoPanel();
            _UpdateGeneralInformation(row);
            _UpdateSpecificInformation(row);
            _ResetPropertyGridsSize();

            _gridClientInformationPanel.ResumeLayout();

            // Focus goes back to the device grid after the panel is refilled, so keyboard
            // navigation stays in the list.
            _devicesGrid.Focus();
            _devicesGrid.Select();
        }

        /// <summary>
        /// Grouping is switched off on both property grids, and images on the specific grid, along
        /// with emptying them.
        /// </summary>
        private void _ClearInfoPanel()
        {
            _deviceGeneralProperties.Clear();
            _deviceSpecificProperties.Clear();
            
            _deviceGeneralProperties.UseGrouping = false;
            _deviceSpecificProperties.UseGrouping = false;
             _deviceSpecificProperties.UseImages = false;
        }

        private void _UpdateSpecificInformation(DataRow row)
        {
            // Values are read by field name, so reordering grid columns does not change what is
            // shown here. Titles come from the localized grid columns.
            _deviceSpecificProperties.Add(_devicesGrid.Columns[Columns.Owner.ToString()].Title, row.Cells[Columns.Owner.ToString()].Value.ToString());

            _deviceSpecificProperties.Add(_devicesGrid.Columns[Columns.Domain.ToString()].Title, row.Cells[Columns.Domain.ToString()].Value.ToString());

            _deviceSpecificProperties.Add(_devicesGrid.Columns[Columns.Path.ToString()].Title, row.Cells[Columns.Path.ToString()].Value.ToString());

            _deviceSpecificProperties.Add(_devicesGrid.Columns[Columns.Status.ToString()].Title, row.Cells[Columns.Status.ToString()].Value.ToString());

            _deviceSpecificProperties.Add(_devicesGrid.Columns[Columns.LastUsed.ToString()].Title, row.Cells[Columns.LastUsed.ToString()].Value.ToString());
        }

        /// <summary>
        /// The five Columns members up to Version go to this general grid and the remaining five go
        /// to the specific grid, so all ten are shown between them.
        /// </summary>
        private void _UpdateGeneralInformation(DataRow row)
        {
            _deviceGeneralProperties.Add(_devicesGrid.Columns[Columns.Vendor.ToString()].Title, row.Cells[Columns.Vendor.ToString()].Value.ToString());

            _deviceGeneralProperties.Add(_devicesGrid.Columns[Columns.Vid.ToString()].Title, row.Cells[Columns.Vid.ToString()].Value.ToString());

            _deviceGeneralProperties.Add(_devicesGrid.Columns[Columns.Pid.ToString()].Title, row.Cells[Columns.Pid.ToString()].Value.ToString());

            _deviceGeneralProperties.Add(_devicesGrid.Columns[Columns.Serial.ToString()].Title, row.Cells[Columns.Serial.ToString()].Value.ToString());

            _deviceGeneralProperties.Add(_devicesGrid.Columns[Columns.Version.ToString()].Title, row.Cells[Columns.Version.ToString()].Value.ToString());
        }

        /// <summary>
        /// The constructor and InitDomainComponents both initialize the tree through this method.
        /// </summary>
        private void _InitDomainComponents(DomainTreeLogic treeLogic)
        {
            _domainTree.Initialize(treeLogic, false);
        }

        /// <summary>
        /// Each aborted operation reported by the tree is traced first and then handled by its
        /// error code.
        /// </summary>
        private void _OperationAborted(object sender, OperationAbortedEventArgs e)
        {
            _tracer.Error(e.Exception);

            if (e.Exception.Error == Errors.ServiceNotFound)
            {
                string strError = "AAA";
                string strTitle = "BBB";
                MessageBoxUtils.ShowError(strError, strTitle);
            }
            else if (e.Exception.Error == Errors.NoSecureObject)
            {
                // The exception is rethrown out of this event handler to whatever raised
                // OperationAborted, so the cursor reset below does not run in this case.
                throw e.Exception;
            }
            else
            {
                MessageBoxUtils.ShowError(this, LocalizationUtils.GetErrorText(_resourceManager, e.Exception), LocalizationUtils.GetErrorTitle(_resourceManager, e.Exception));
            }

            // Puts back the default cursor if a wait cursor was left on this control.
            if (Cursors.WaitCursor == this.Cursor)
                this.Cursor = Cursors.Default; 
        }
        
        #endregion

        /// <summary>
        /// Resizes the info panel, reloads the tree, then loads devices. Unlike the apply handler,
        /// it asks no question and does not catch SOperationAbortedException.
        /// </summary>
        private void _RefreshWorld()
        {
            _ResetInfoPanel();
            _domainTree.RefreshTree();
            // Loads with the tree's checked paths, as the apply button does.
            _LoadGrid(_domainTree.FullyCheckedPaths);
        }

        private bool _NoSelectedRow()
        {
            // The count test short-circuits, so SelectedRows[0] is never read from an empty
            // selection.
            return _devicesGrid.SelectedRows.Count == 0 || null == _devicesGrid.SelectedRows[0];
        }

        /// <summary>
        /// Precondition: _NoSelectedRow() is false. With several rows selected, only the first one
        /// feeds the info panel.
        /// </summary>
        private Xceed.Grid.DataRow _GetSelectedRow()
        {
            return ((DataRow)_devicesGrid.SelectedRows[0]);
        }
    }
}
