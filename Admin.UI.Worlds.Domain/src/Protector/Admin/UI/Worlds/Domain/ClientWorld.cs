/*
 * Builds and runs the Clients world of the admin UI: a domain tree, a grid of computers and
 * devices, a tab control of client details, and toolbar combos that filter the grid by endpoint
 * status and policy type. The constructor fetches shared services from the registry, builds the
 * designer controls, wires the grid to the tree, creates filter items whose tags are DomainGrid
 * flag values, and applies the license to the grid and the tree. Picking a tagged status item
 * reuses the tree's Apply handler to refresh the grid. Activate and Deactivate show or hide the
 * world, and showing it redraws the info panel for the selected row. Localize depends on the
 * static resource manager and on clientTasks_, so both must exist before it runs.
 */
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    using Microsoft.Win32;

    using Caltavex.Common;
    using static Caltavex.Common.Domain.DirectoryObject;
    using Caltavex.Common.Encryptor;
    using Caltavex.Common.Login;
    using Caltavex.UI.Common.Controls.Basic;
    using Caltavex.UI.Common.Utils.Platform;
    using Caltavex.UI.Common.Utils.Platform.Worlds;
    using Caltavex.Utils.DependencyInjection;
    using Caltavex.Utils.Licensing;
    using Caltavex.Utils.Platform.Features;
    using Caltavex.Utils.Trace;


    using Caltavex.Common.Domain;
    using Caltavex.Protector.Admin.UI.Controls.Domain;
    using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
    using Caltavex.UI.Common.Utils;
    using Caltavex.Utils.Resources;

    using Qios.DevSuite.Components;

    using Xceed.Grid;
    using Xceed.SmartUI;
    using Xceed.SmartUI.Controls.ToolBar;



    /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/ClientWorld'/>
    public partial class ClientWorld : BaseWorld
    {
        #region Constants

        /// <summary>
        /// Prefix for manifest resource names; the trailing dot lets a file name be appended
        /// directly, as the icon loading in the constructor does with "ClientsIconNormal.gif".
        /// </summary>
        public const string IMAGES_PATH = "Caltavex.Protector.Admin.UI.Worlds.Domain.Images.";
        /// <summary>
        /// Used as both the context and the name of this world in the constructor.
        /// </summary>
        public const string WORLD_NAME = "ClientsWorld";
        /// <summary>
        /// Width in pixels applied to the status filter combo in the constructor.
        /// </summary>
        public const int COMPUTER_STATUS_COMBO_WIDTH = 270;
        public const int MAX_HOSTS_FOR_ACTIONS = 10000;
        private const string START_ELEMENT = "Clients";
        private const string ROW_ELEMENT = "Computer";
        private const string AUDITOR_PATH = "ExePath";
        /// <summary>
        /// Timestamp pattern: two-digit day, abbreviated month name, four-digit year, then hours,
        /// minutes and seconds joined by underscores, so the result has no colons or slashes and
        /// can sit inside a file name.
        /// </summary>
        private const string DATE_FORMAT = "ddMMMyyyy_HH_mm_ss";
        private const string LOG_FILE_NAME_PREFIX = "SynchronizeVirtualOU";
        private const string LOG_FILE_NAME_EXT = "log";
        private const string IMPORTED_FILES_EXT = "csv";

        #endregion Constants

        #region Private Fields

        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Fields/Field[@name="localizedSuspensionStatusViewer_"]/*'/>
        private readonly SuspensionStatusCellViewer localizedSuspensionStatusViewer_ = new SuspensionStatusCellViewer();

        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Fields/Field[@name="encryptionKeyProvider_"]/*'/>
        private readonly IEncryptionKeysProvider encryptionKeyProvider_;

        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Fields/Field[@name="showPolicyLinks_"]/*'/>
        private bool showPolicyLinks_ = true;

        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Fields/Field[@name="treeLogic_"]/*'/>
        private readonly DomainTreeLogic treeLogic_;

        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Fields/Field[@name="resourceManager_"]/*'/>
        static System.Resources.ResourceManager resourceManager_;

        /// <summary>
        /// Static, so one value is held for every ClientWorld instance in the process.
        /// </summary>
        private static string auditorKey_;
        private readonly IDomainManager domainMgr_;
        private readonly SuspendPwd otpForm_;
        private readonly Tracer tracer_;
        private readonly ClientTasks clientTasks_;
        private Color popupsBackColor_;
        private bool contentInspectionEnabled_;
        /// <summary>
        /// Readonly, so it can only be set in the constructor; it becomes true after the grid is
        /// initialised and the validator fetched, just before the license is applied.
        /// </summary>
        private readonly bool initialized_;
        private readonly ClientsPluginsManager pluginsMgr_;
        private readonly ColumnsConfig columnsConfig_;
        private readonly AccessRightsValidator accessRightsValidator_;
        private readonly ILicensingInfo licenseInfo_;
        /// <summary>
        /// Holds a DomainGrid.Filter flag value, the same type as the tags on the status combo
        /// items.
        /// </summary>
        private DomainGrid.Filter customizedFilter_;

        #endregion Private Fields

        #region Designer Fields

        private Caltavex.Protector.Admin.UI.Controls.Domain.ExtendedDomainTreeControl domainTree_;
        private System.Windows.Forms.Panel leftPanel_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout leftGridBagLayout_;
        private System.Windows.Forms.ImageList servingImages_;
        private Syncfusion.Windows.Forms.Tools.BorderLayout tamperingGroupBorderLayout_;
        private Syncfusion.Windows.Forms.Tools.BorderLayout suspentionGroupBorderLayout_;
        private System.Windows.Forms.ImageList exclamationImageList_;
        private System.Windows.Forms.Panel mainPanel_;
        private Caltavex.UI.Common.Controls.Basic.CustomizeSplitter verticalSplitter_;
        private Qios.DevSuite.Components.QTabControl clientInfoTabCtrl_;
        private Qios.DevSuite.Components.QTabPage generalInfoTab_;
        private System.Windows.Forms.Panel rightPanel_;
        private Caltavex.UI.Common.Controls.Basic.CustomizeSplitter horizontalSplitter_;
        private Xceed.Grid.ColumnManagerRow columnManagerRow2;
        private Xceed.Grid.DataRow dataRowTemplate2;
        private Xceed.SmartUI.Controls.ToolBar.SmartToolBar toolBar_;
        private Xceed.SmartUI.Controls.ToolBar.Tool collectLogToolItem_;
        private Xceed.SmartUI.Controls.ToolBar.MenuTool menuTool1;
        private Xceed.SmartUI.Controls.ToolBar.Tool otpToolItem_;
        private Xceed.SmartUI.Controls.ToolBar.Tool tool1;
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool1;
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool2;
        private Xceed.SmartUI.Controls.ToolBar.Tool helpToolItem_;
        private System.Windows.Forms.ImageList policyTypeImages_;
        private System.Windows.Forms.ToolTip gridToolTip_;
        private Caltavex.UI.Common.Utils.QContextMenuWrapper computerContextMenu_;
        private Caltavex.UI.Common.Utils.QContextMenuWrapper deviceContextMenu_;
        private Qios.DevSuite.Components.QMenuItem gridQContextMenuPolicies_;
        private Qios.DevSuite.Components.QMenuItem gridQContextMenuLogs_;
        private Qios.DevSuite.Components.QMenuItem gridQContextMenuLogsPortProtection_;
        private Qios.DevSuite.Components.QMenuItem gridQContextMenuLogsEncryption_;
        private Qios.DevSuite.Components.QMenuItem gridQContextMenuLogsDataSecurity_;
        private Qios.DevSuite.Components.QMenuItem gridQContextMenuLogsTampering_;
        private Qios.DevSuite.Components.QMenuItem openPolicyProtectorEffective_;
        private Qios.DevSuite.Components.QMenuItem openPolicyProtectorComputer_;
        private Qios.DevSuite.Components.QMenuItem openPolicyEncryptorEffective_;
        private Qios.DevSuite.Components.QMenuItem openPolicyEncryptorComputer_;
        private Qios.DevSuite.Components.QMenuItem openPolicyInspectorEffective_;
        private Qios.DevSuite.Components.QMenuItem openPolicyInspectorComputer_;
        private Qios.DevSuite.Components.QMenuItem updatePolicyGridMnu_;
        private Qios.DevSuite.Components.QMenuItem initOTPGridMnu_;
        private Qios.DevSuite.Components.QMenuItem discoveryRescanGridMnu_;
        private Qios.DevSuite.Components.QMenuItem grantOneTimeAccessKey_;
        private Qios.DevSuite.Components.QMenuItem grantDataRecoveryKey_;
        private Qios.DevSuite.Components.QMenuItem collectLogGridMnu_;
        private Qios.DevSuite.Components.QMenuItem separator1_;
        private Qios.DevSuite.Components.QMenuItem separatorHDEnc_;
        private Qios.DevSuite.Components.QMenuItem otpGridMnu_;
        private Qios.DevSuite.Components.QMenuItem separator2_;
        private Qios.DevSuite.Components.QMenuItem separator12_;
        private Qios.DevSuite.Components.QMenuItem flushGridMnu_;
        private Qios.DevSuite.Components.QMenuItem deleteGridMnu_;
        private Qios.DevSuite.Components.QMenuItem separator5_;
        private Qios.DevSuite.Components.QMenuItem auditorGridMnu_;
        private Qios.DevSuite.Components.QMenuItem authorizeDeviceGridMnu_;
        private Qios.DevSuite.Components.QMenuItem seperatorDevice1_;
        private Qios.DevSuite.Components.QMenuItem lockdownDeviceGridMnu_;
        private Qios.DevSuite.Components.QMenuItem approveDeviceGridMnu_;
        private Qios.DevSuite.Components.QMenuItem seperatorDevice2_;
        private Qios.DevSuite.Components.QMenuItem resetDeviceGridMnu_;
        private Qios.DevSuite.Components.QMenuItem deleteDeviceGridMnu_;
        private System.Windows.Forms.ContextMenu contextMenu1;
        private Caltavex.UI.Common.Utils.QContextMenuWrapper domainQContextMenu_;
        private Qios.DevSuite.Components.QMenuItem updatePolicyMnu_;
        private Qios.DevSuite.Components.QMenuItem initOTPMnu_;
        private Qios.DevSuite.Components.QMenuItem collectLogMnu_;
        private Qios.DevSuite.Components.QMenuItem separator3_;
        private Qios.DevSuite.Components.QMenuItem flushMnu_;
        private Qios.DevSuite.Components.QMenuItem separator4_;
        private Qios.DevSuite.Components.QMenuItem deleteMnu_;
        private Qios.DevSuite.Components.QMenuItem auditorMnu_;
        private Caltavex.Protector.Admin.UI.Controls.Domain.DomainGrid domainGrid_;
        private Xceed.SmartUI.Controls.ToolBar.Tool refreshToolItem_;
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool3;
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool14;
        private Caltavex.UI.Common.Controls.Layout.Layout3DPanel toolBarPanel_;
        private Syncfusion.Windows.Forms.Tools.BorderLayout mainBorderLayout_;
        private Xceed.SmartUI.Controls.ToolBar.Tool auditToolItem_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxTool computerStatusCmb_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem allEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem servedEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem blockedEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem notServedEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem ApprovedEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem LockedDownEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem PendingEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem UnlicensedEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem EncryptedEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem NotEncryptedEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem comboSeparator_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem comboSeparator1_;
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool4;
        private System.Windows.Forms.ImageList encryptionImages_;
        private Caltavex.Protector.Admin.UI.Controls.Domain.OUSearchStatusBar stbDomainBar;
        private Caltavex.Protector.Admin.UI.Controls.Domain.ItemPropsDualGrid generalInfoGrids_;
        private Xceed.SmartUI.Controls.ToolBar.Tool configureViewToolItem_;
        private Qios.DevSuite.Components.QMenuItem openPolicySeparator1_;
        private Qios.DevSuite.Components.QMenuItem openPolicySeparator2_;
        private Qios.DevSuite.Components.QMenuItem openPolicySeparator3_;
        private Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool5;
        private Qios.DevSuite.Components.QMenuItem separator6_;
        private Qios.DevSuite.Components.QMenuItem renameVOUMnu_;
        private Qios.DevSuite.Components.QMenuItem createVOUMnu_;
        private Qios.DevSuite.Components.QMenuItem deleteVOUMnu_;
        private Qios.DevSuite.Components.QMenuItem syncVOUMnu_;
        private System.ComponentModel.IContainer components;
        private Qios.DevSuite.Components.QMenuItem moveToVouGridMnu_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxTool policyTypesCombo_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem allPoliciesEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem policyTypesSeparator_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem protectorEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem encryptorEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem inspectorEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem discoveryEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem mobileEndpoints_;
        private Xceed.SmartUI.Controls.ToolBar.ComboBoxItem erasEndpoints_;
        private Qios.DevSuite.Components.QMenuItem collectDeviceLogsGridMnu_;
        private Qios.DevSuite.Components.QMenuItem seperatorDevice3_;

        #endregion Designer Fields

        #region Constructor

        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/ConstructorNoOpenSource'/>
        public ClientWorld(Caltavex.Utils.Services.IServiceRegistry serviceReg)
        {
            // Created first because the same tracer is handed to otpForm_ later in the
            // constructor.
            tracer_ = TracerFactory.GetTracer(typeof(ClientWorld));

            // Add the features that this product implements (defined in the current assembly)
            FeatureManager.AddFeatureRange(Feature.CreateFeatures(this));

            // The suspend-password form lives as long as the world; its InitOTP event is routed to
            // otpForm_InitOTP_, which sends the INIT_OTP notification for one computer.
            otpForm_ = new SuspendPwd();
            otpForm_.InitOTP +=new SuspendPwd.InitOTPDelegate(otpForm_InitOTP_);
            // Services are looked up by string key, so each key has to match the name used when
            // the service was registered or the lookup cannot find it.
            domainMgr_ = serviceReg.GetService<IDomainManager>("DomainManager");
            treeLogic_ = serviceReg.GetService<DomainTreeLogic>("DomainTreeLogic");
            pluginsMgr_ = serviceReg.GetService<ClientsPluginsManager>("pluginsManager");
            encryptionKeyProvider_ = serviceReg.GetService<IEncryptionKeysProvider>("EncryptionKeysProvider");

            // domainGrid_, domainTree_ and the other designer fields have no initialisers here, so
            // every statement below that touches them has to come after this call.
            InitializeComponent();

            domainGrid_.Tree = domainTree_;
            // The grid receives the served-with-feature check as a delegate from the registry
            // instead of computing it itself.
            domainGrid_.IsServedCallback = serviceReg.GetService<DomainGrid.IsServedWithFeature>("IsServedWithFeatureDelegate");

            // Column settings are stored under the "ColumnsConfigStorage" and "clientsWorld" keys,
            // with GetColumnsConfig_ supplying the defaults; the grid receives this object before
            // its Init call further down.
            columnsConfig_ = new ColumnsConfig(
                "ColumnsConfigStorage",
                "clientsWorld",
                GetColumnsConfig_());

            toolBarPanel_.BackColor = PopupsBackColor;
            
            // Double buffering with AllPaintingInWmPaint draws the control off screen in one pass
            // and skips separate background erasing, which cuts flicker; UpdateStyles applies the
            // new style bits.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            UpdateStyles();

            // resourceManager_ is static, so each new ClientWorld replaces it for every instance;
            // it must be opened before Localize runs below, since Localize passes it on.
            resourceManager_ = global::Caltavex.Utils.Resources.LocalizationUtils.OpenResource("Admin.UI.Worlds.Domain.Strings");
            generalInfoGrids_.LinkClicked += GridLinkClicked_;
            // The left grid is tagged "General" and the right one "Products"; only the right grid
            // groups its rows, under the product header images and colours built here.
            generalInfoGrids_.HeaderImages = CreateProductsImageList_();
            generalInfoGrids_.HeaderColors = CreateProductsColorList_();
            generalInfoGrids_.LeftGrid.Tag = "General";
            generalInfoGrids_.RightGrid.UseGrouping = true;
            generalInfoGrids_.RightGrid.Tag = "Products";
            
            // Adds one client-info tab for each tab descriptor the plugins manager returns; with
            // no descriptors only the designer's tabs remain.
            foreach (var desc in pluginsMgr_.GetTabs())
            {
                InitInfoTab_(desc);
            }

            allEndpoints_ = new ComboBoxItem();
            // The mask combines exactly the seven status bits used by the items below (1 through
            // 0x40), so "all" leaves out the encrypted (0x80) and not-encrypted (0x100) bits.
            allEndpoints_.Tag = (DomainGrid.Filter)0x7f; //1 + 2 + 4 + 8 + 0x10 + 0x20 + 0x40

            servedEndpoints_ = new ComboBoxItem();
            servedEndpoints_.Tag = (DomainGrid.Filter)2;//SERVED

            blockedEndpoints_ = new ComboBoxItem();
            blockedEndpoints_.Tag = (DomainGrid.Filter)4;//BLOCKED

            notServedEndpoints_ = new ComboBoxItem();
            notServedEndpoints_.Tag = (DomainGrid.Filter)1;//NOT_SERVED
            
            PendingEndpoints_ = new ComboBoxItem();
            PendingEndpoints_.Tag = (DomainGrid.Filter)8;//PENDING

            ApprovedEndpoints_ = new ComboBoxItem();
            ApprovedEndpoints_.Tag = (DomainGrid.Filter)0x10; //APPROVED

            LockedDownEndpoints_ = new ComboBoxItem();
            LockedDownEndpoints_.Tag = (DomainGrid.Filter)0x20; //LOCK_DOWNED

            EncryptedEndpoints_ = new ComboBoxItem();
            // The encryption filters use bits above the 0x7f status mask, so they are never part
            // of the "all endpoints" value.
            EncryptedEndpoints_.Tag = (DomainGrid.Filter)0x80;//ENCRYPTED

            NotEncryptedEndpoints_ = new ComboBoxItem();
            NotEncryptedEndpoints_.Tag = (DomainGrid.Filter)0x100;//NOT_ENCRYPTED
            
            UnlicensedEndpoints_ = new ComboBoxItem();
            UnlicensedEndpoints_.Tag = (DomainGrid.Filter)0x40;//NOT_LOOKING5
            
            comboSeparator_ = new ComboBoxItem();
            comboSeparator_.Enabled = false; // To make it unselectable

            comboSeparator1_ = new ComboBoxItem();
            comboSeparator1_.Enabled = false; // To make it unselectable

	        // Set in code from COMPUTER_STATUS_COMBO_WIDTH.
	        computerStatusCmb_.Width = COMPUTER_STATUS_COMBO_WIDTH;

            allPoliciesEndpoints_ = new ComboBoxItem();
            // 0x3F is the OR of the six policy-type bits below, from Protector (1) through Eras
            // (0x20).
            allPoliciesEndpoints_.Tag = (DomainGrid.PolicyTypesFilter)0x3F; //1 + 2 + 4 + 8 + 0x10 + 0x20 

            inspectorEndpoints_ = new ComboBoxItem();
            inspectorEndpoints_.Tag = (DomainGrid.PolicyTypesFilter)2;//Inspector

            protectorEndpoints_ = new ComboBoxItem();
            protectorEndpoints_.Tag = (DomainGrid.PolicyTypesFilter)1;//Protector

            encryptorEndpoints_ = new ComboBoxItem();
            encryptorEndpoints_.Tag = (DomainGrid.PolicyTypesFilter)4;//Encryptor

            discoveryEndpoints_ = new ComboBoxItem();
            discoveryEndpoints_.Tag = (DomainGrid.PolicyTypesFilter)8;//Discovery

            mobileEndpoints_ = new ComboBoxItem();
            mobileEndpoints_.Tag = (DomainGrid.PolicyTypesFilter)0x10;//Mobile

            erasEndpoints_ = new ComboBoxItem();
            erasEndpoints_.Tag = (DomainGrid.PolicyTypesFilter)0x20; //Eras

            policyTypesSeparator_ = new ComboBoxItem();
            policyTypesSeparator_.Enabled = false; // To make it unselectable

	        // Has to be created before Localize on the next statements, because Localize calls
	        // clientTasks_.Localize and sets its font.
	        clientTasks_ = new ClientTasks();

            Localize();

            // Register new context
            this.context_ = WORLD_NAME;
            // Context and name share WORLD_NAME, so this world is registered and looked up under
            // one string.
            this.name_ = WORLD_NAME;

            otpForm_.Tracer = tracer_;

            InitDomainComponents_(treeLogic_);

            // The tree starts with computers only; the license check below widens it when device
            // control is licensed.
            domainTree_.AvailableFilters = ObjectType.COMPUTER;

	        licenseInfo_ = serviceReg.GetService<ILicensingInfo>();

	        // The grid receives the license before the feature check, so its view follows the same
	        // license object that drives the tree filter.
	        domainGrid_.UpdateLicense(licenseInfo_);
            if (licenseInfo_.IsFeatureEnabled(ApplicationFeatures.EXTENSION_DEVICE_CONTROL.ToString()))
            {
                // With the device-control extension enabled, the tree shows endpoint devices as
                // well as computers.
                domainTree_.AvailableFilters = ObjectType.COMPUTER | ObjectType.ENDPOINT_DEVICE;
            }

            // Prepare images to use in WorldIcon component
            image_ = Image.FromStream((System.Reflection.Assembly.GetExecutingAssembly()).GetManifestResourceStream(IMAGES_PATH + "ClientsIconNormal.gif"));
            // The hover image loads the same resource as the normal image, so only the pressed
            // state shows a different icon. GetManifestResourceStream returns null for an unknown
            // name, and Image.FromStream then throws.
            imageHover_ = Image.FromStream((System.Reflection.Assembly.GetExecutingAssembly()).GetManifestResourceStream(IMAGES_PATH + "ClientsIconNormal.gif"));
            imagePressed_ = Image.FromStream((System.Reflection.Assembly.GetExecutingAssembly()).GetManifestResourceStream(IMAGES_PATH + "ClientsIconSelected.gif"));


            // Column configuration has to reach the grid before Init, which builds the grid using
            // it.
            this.domainGrid_.ColumnsConfig(this.columnsConfig_);
            this.domainGrid_.Init();

            // Fetched from the dependency-injection container by name instead of from serviceReg.
            accessRightsValidator_ = DIUtils.GetComponent<AccessRightsValidator>("AccessRightsValidator");

            initialized_ = true;

            // Runs after initialized_ becomes true, so anything it reaches sees the world as fully
            // constructed.
            UpdateLicense_(licenseInfo_);

            // Convert.ToBoolean returns false for a null string, accepts "True" or "False" in any
            // case, and throws FormatException for other text; the auditor tool and its separator
            // share the result.
            bool showAudtior = Convert.ToBoolean(BrandingUtils.GetText("ShowAuditor"));
            auditToolItem_.Visible = showAudtior;
            separatorTool4.Visible = showAudtior;
        }






        /// <summary>
        /// Wraps the single computer name in a one-element array because NotifyClients_ takes a
        /// list of hosts.
        /// </summary>
        void otpForm_InitOTP_(string computerName)
        {
            this.NotifyClients_(new string[] { computerName }, ClientNotifications.INIT_OTP);
        }
        #endregion Constructor

        #region Event Handlers

        /// <summary>
        /// Items without a Tag are skipped; the separators are created without one and are also
        /// disabled. A tagged item reruns the tree's Apply handler, so changing the status filter
        /// refreshes the grid the same way pressing Apply does, with null event arguments.
        /// </summary>
        private void computerStatusCmb_SelectedItemChanged_(object sender, EventArgs e)
        {
            if (computerStatusCmb_.SelectedItem.Tag != null)
            {
                this.domainTree_ApplyButtonClicked_(this, null);
            }
        }

        #endregion Event Handlers
        #region Public Methods

        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Method[@name="Activate"]/*'/>
        public override void Activate()
        {
            // The base activation runs before the world is made visible and its info panel
            // refreshed.
            base.Activate();
            this.selectWorld_();
        }


        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Method[@name="Deactivate"]/*'/>
        public override void Deactivate()
        {
            // The base deactivation runs before the world is hidden.
            base.Deactivate();
            this.deSelectWorld_();
        }

        #endregion Public Methods

        #region Private Methods

        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Method[@name="deSelectWorld_"]/*'/>
        private void deSelectWorld_()
        {
            // Only hides the control; the grid and its selection are kept, so selectWorld_ can
            // restore the info panel later.
            Visible = false;
        }


        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Method[@name="selectWorld_"]/*'/>
        private void selectWorld_()
        {
            // The world is shown even when no row is selected; the info panel is refreshed only
            // when a grid row is selected.
            Visible = true;
            if (this.NoSelectedRow_())
            {
                return;
            }
            var selectedRow = this.GetSelectedRow_();
            this.UpdateInfoPanel_(selectedRow);
        }

        #endregion Private Methods
        #region Public Methods

        /// <include file='ClientWorld.xml' path='ClientWorld/Code[@file="ClientWorld.cs"]/Method[@name="Localize"]/*'/>
        public void Localize()
        {
            // The font is set before clientTasks_ copies it, so the task panel gets the localized
            // normal font and not the previous one.
            this.Font = LocalizationUtils.NormalFont;
            clientTasks_.Localize();
            clientTasks_.Font = this.Font;
            // Passes the static resource manager opened in the constructor; with several
            // instances, whichever ClientWorld was constructed last supplies the strings for all
            // of them.
            this.Localize(resourceManager_);
        }

        #endregion Public Methods

    }
}
