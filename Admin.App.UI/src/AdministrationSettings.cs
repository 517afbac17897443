/*
 * Hosts a modal administration dialog: a navigation tree on the left picks which settings card the
 * card layout shows on the right. Init must run before the form is shown; it opens the resources,
 * fetches services from the shared registry, captures the publishing baseline, and initialises
 * each card with the shared server configuration. Apply runs in fixed order: validate every card,
 * snapshot the configuration, commit every card, commit the configuration on a worker thread, run
 * post-commit steps, then republish policy files and restart the console when needed. Failures
 * along that path restore the configuration from the snapshot.
 */
namespace Caltavex.Protector.Admin.App.UI
{
	using System;
    using System.Drawing;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Resources;
    using System.Threading;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    using Syncfusion.Windows.Forms.Tools;

    using Caltavex.Utils;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.Config;

    using Caltavex.UI.Common.Utils;
    using Caltavex.UI.Common.Controls.Basic;
    using Caltavex.Utils.Trace;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.DependencyInjection;
    using Caltavex.Utils.Services;
    using Caltavex.Common.Domain;
    using Caltavex.Common.Login;
    using Caltavex.Utils.Licensing;
    using Caltavex.Common;
	using Caltavex.Common.Policy;
	using Caltavex.Common.Policy.Inspector;
	using Caltavex.Utils.Crypto;

    /// <summary>
    /// Every control registered with clientAreaCardLayout_ is cast to IAdministrationPanel when
    /// validating, committing and post-committing, so any new card must implement that interface.
    /// </summary>
    public class AdministrationSettings : Form
    {
        /// <summary>
        /// Base name of the resource set opened by Localize_ and ShowPrivilegesErrorMessage; every
        /// key in Strings is looked up in it.
        /// </summary>
        public const string RESOURCE_NAME = "Admin.App.UI.Strings";
        /// <summary>
        /// Extra pixels added to each measured tree label in AddTreeNode_, so a label measured at
        /// 120 pixels counts as 130 toward the navigation panel width.
        /// </summary>
        private const int TEXT_MARGIN = 10;

        #region Fields
        private TreeViewAdv navigationTree_;
        private BorderLayout leftBorderLayout_;
        private BorderLayout mainBorderLayout_;
        private System.Windows.Forms.Panel bottomPanel_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton hlpPictureBox_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton closeBtn_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton applyBtn_;
        private GridBagLayout bottomGridBagLayout_;
        private System.Windows.Forms.Panel placeHolder_;
        private System.Windows.Forms.Panel leftPanel_;
        private System.Windows.Forms.Panel clientAreaPanel_;
        private System.ComponentModel.IContainer components;
        private CardLayout clientAreaCardLayout_;
        private Caltavex.Protector.Admin.App.UI.Administration.PanelLicensing panelLicensing_;
        private PanelClients panelClients_;
        private Caltavex.Protector.Admin.App.UI.Administration.PanelSecurity panelSecurity_;
        private Caltavex.Protector.Admin.App.UI.Administration.PanelLogsAndAlerts panelLogsAndAlerts_;
        private PanelGeneral panelGeneral_;
        private Caltavex.Protector.Admin.App.UI.Administration.PanelPreferences panelPreferences_;
        private Caltavex.Protector.Admin.App.UI.Administration.UserManagementPanel panelUserManagement_;
        private Caltavex.Protector.Admin.App.UI.Administration.PanelMaintenance panelMaintenance_;
        private Caltavex.Protector.Admin.App.UI.Administration.Panels.PanelSecureDevice panelSecureDevice_;
        private ISettingsManager settingMgr_;
        /// <summary>
        /// The configuration object handed to each panel's Init, committed by Apply_ and restored
        /// in place by RollbackConfiguration_.
        /// </summary>
        private IConfiguration configuration_;
        /// <summary>
        /// Captured at Init, given to the maintenance card, and assigned back to the settings
        /// manager after each commit in Apply_.
        /// </summary>
        private IConfiguration dbAdminConfig_;
        private IPolicyManager policyManager_;
        private ILicensingInfo licensingInfo_;
        private ResourceManager resourceManager_;
        /// <summary>
        /// Widest tree label seen so far, margin included; Init uses it once to size the left
        /// panel.
        /// </summary>
        private int maxItemWidth_;
        /// <summary>
        /// Results handed from the worker thread running Apply_ to CommitChangesToSettingsManager_,
        /// which clears both before starting the thread and reads them once it has ended.
        /// </summary>
        private IDictionary applyErrors_;
        private Exception applyException_;
        /// <summary>
        /// Baseline publishing values captured by SetPublishPoliciesInitParams_ during Init;
        /// IsRegPublishRequired_ compares the current configuration against them. They change only
        /// when Init runs again, not after an apply.
        /// </summary>
        private bool publishFolder_;
        private string publishFolderPath_;
        private bool publishPolicyMerge_;
        /// <summary>
        /// Binary-serialized copy of configuration_ taken just before each apply;
        /// FinishApplyWithRollback_ reads it and needs it to be set.
        /// </summary>
        private byte[] configurationSnapshot_;
        private string serverPort_;
        private Tracer tracer_;
        private Caltavex.Protector.Admin.App.UI.Administration.PanelContentInspection panelContentInspection_;
        private ILogin login_;
        /// <summary>
        /// True until the first Init finishes; it gates one-time work such as adding fixed tree
        /// nodes and subscribing to panel events.
        /// </summary>
        private bool firstInit_ = true;
        #endregion Fields

        /// <summary>
        /// Resource keys, not display text; the localized strings are fetched with them through
        /// LocalizationUtils and resourceManager_.
        /// </summary>
        public static class Strings
        {
            public const string AdministrationSettings = "AdministrationSettings";
			public const string AdministrationSettings_FormWidth = "AdministrationSettings_FormWidth";
			public const string AdministrationSettings_FormHeight = "AdministrationSettings_FormHeight";
            public const string AdministrationSettings_closeBtn = "AdministrationSettings_closeBtn";
            public const string AdministrationSettings_applyBtn = "AdministrationSettings_applyBtn";
			
            public const string AdministrationSettings_Pages_General = "AdministrationSettings_Pages_General";
			public const string AdministrationSettings_panelPreferences= "AdministrationSettings_panelPreferences";
			public const string AdministrationSettings_panelUserManagement= "AdministrationSettings_panelUserManagement";
			public const string  AdministrationSettings_Pages_Policies = "AdministrationSettings_Pages_Policies";
			public const string  AdministrationSettings_Pages_LogsAlerts = "AdministrationSettings_Pages_LogsAlerts";
			public const string  AdministrationSettings_Pages_Clients = "AdministrationSettings_Pages_Clients";
			public const string  AdministrationSettings_Pages_Security = "AdministrationSettings_Pages_Security";
			public const string  AdministrationSettings_Pages_Maintenance = "AdministrationSettings_Pages_Maintenance";
            public const string AdministrationSettings_Pages_SecureDevice = "AdministrationSettings_Pages_SecureDevice";
			public const string  AdministrationSettings_Pages_Licensing = "AdministrationSettings_Pages_Licensing";
			public const string  AdministrationSettings_Pages_ContentInspection = "AdministrationSettings_Pages_ContentInspection";
			
            //messages
            public const string AdministrationSettings_ApplyError = "AdministrationSettings_ApplyError";
            public const string AdministrationSettings_ApplyException = "AdministrationSettings_ApplyException";
            public const string AdministrationSettings_ApplyRepositoryException = "AdministrationSettings_ApplyRepositoryException";
            public const string AdministrationSettings_AccessDenied = "AdministrationSettings_AccessDenied";
            public const string ERROR_OAE_TITLE_AccessDenied = "ERROR_OAE_TITLE_AccessDenied";
            public const string AdministrationSettings_PanelDirtyMessage = "AdministrationSettings_PanelDirtyMessage";
            public const string AdministrationSettings_PrivilegesError = "AdministrationSettings_PrivilegesError";
            public const string AdministrationSettings_ValidationErrors = "AdministrationSettings_ValidationErrors";
            public const string AdministrationSettings_ValidationContinue = "AdministrationSettings_ValidationContinue";
            public const string AdministrationSettings_Apply_Error = "AdministrationSettings_Apply_Error";
            public const string AdministrationSettings_GeneralError = "AdministrationSettings_GeneralError";

            public const string DomainTree_NotInDomain = "DomainTree_NotInDomain";

            public const string RESTART_WARNING_TEXT = "AdministrationSettings_RestartMessageText";
            public const string RESTART_WARNING_TITLE = "AdministrationSettings_RestartMessageTitle";
        }

        public delegate void DirectoryProviderChangedHandler(DirectoryProviderType type);

        public AdministrationSettings()
        {
            InitializeComponent();

            // Assigning a font that differs from the current one runs OnFontChanged, which pushes
            // it to the tree, the bottom strip and the cards.
            Font = LocalizationUtils.NormalFont;
            Icon = ControlUtils.CompanyIcon;
        }


        #region Properties
        //To hide y-line above bottom buttons
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // This setter also runs from InitializeComponent, which assigns BackColor only
                // after every panel used below has been constructed. The extra assignments give
                // the bottom strip and the cards the same colour as the form.
                base.BackColor = value;
                bottomPanel_.BackColor = value;
				
				panelLicensing_.BackColor = value;
				panelClients_.BackColor = value;
				panelSecurity_.BackColor = value;
				panelGeneral_.BackColor = value;
				panelPreferences_.BackColor = value;
				panelUserManagement_.BackColor = value;
				panelLogsAndAlerts_.BackColor = value;
                panelContentInspection_.BackColor = value;
                panelSecureDevice_.BackColor = value;
			}
        }

        public ILogin Login
        {
            get
            {
                return login_;
            }
            set
            {
                // Init stores its login straight into login_ without this setter, so the user
                // management card receives the login only when this property is assigned.
                login_ = value;
                panelUserManagement_.Login = login_;
            }
        }
        #endregion Properties

        #region Overridden Methods
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the panels are child controls and go
            // away with the form's control tree.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Overridden Methods


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
       
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdministrationSettings));
            Syncfusion.Windows.Forms.Tools.TreeNodeAdvStyleInfo treeViewAdvStyleInfo2 = new Syncfusion.Windows.Forms.Tools.TreeNodeAdvStyleInfo();
            this.mainBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.bottomPanel_ = new System.Windows.Forms.Panel();
			this.placeHolder_ = new System.Windows.Forms.Panel();
            this.hlpPictureBox_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.closeBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.applyBtn_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.leftPanel_ = new System.Windows.Forms.Panel();
            this.navigationTree_ = new Syncfusion.Windows.Forms.Tools.TreeViewAdv();
            this.clientAreaPanel_ = new System.Windows.Forms.Panel();
            this.panelContentInspection_ = new Caltavex.Protector.Admin.App.UI.Administration.PanelContentInspection();
            this.panelLogsAndAlerts_ = new Caltavex.Protector.Admin.App.UI.Administration.PanelLogsAndAlerts();
			this.panelClients_ = new Caltavex.Protector.Admin.App.UI.PanelClients();
			this.panelSecurity_ = new Caltavex.Protector.Admin.App.UI.Administration.PanelSecurity();
			this.panelMaintenance_ = new Caltavex.Protector.Admin.App.UI.Administration.PanelMaintenance();
            this.panelLicensing_ = new Caltavex.Protector.Admin.App.UI.Administration.PanelLicensing();
            this.panelGeneral_ = new Caltavex.Protector.Admin.App.UI.PanelGeneral();
			this.panelPreferences_ = new Caltavex.Protector.Admin.App.UI.Administration.PanelPreferences();
			this.panelUserManagement_ = new Caltavex.Protector.Admin.App.UI.Administration.UserManagementPanel();
            this.bottomGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.leftBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.clientAreaCardLayout_ = new Syncfusion.Windows.Forms.Tools.CardLayout(this.components);
            this.panelSecureDevice_ = new Caltavex.Protector.Admin.App.UI.Administration.Panels.PanelSecureDevice();
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).BeginInit();
            this.bottomPanel_.SuspendLayout();
            this.leftPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navigationTree_)).BeginInit();
            this.clientAreaPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftBorderLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientAreaCardLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainBorderLayout_
            // 
            this.mainBorderLayout_.ContainerControl = this;
            this.mainBorderLayout_.HGap = 0;
            this.mainBorderLayout_.VGap = 0;
            // 
            // bottomPanel_
            // 
            this.bottomPanel_.Controls.Add(this.placeHolder_);
            this.bottomPanel_.Controls.Add(this.hlpPictureBox_);
            this.bottomPanel_.Controls.Add(this.closeBtn_);
            this.bottomPanel_.Controls.Add(this.applyBtn_);
            this.bottomPanel_.Location = new System.Drawing.Point(0, 487);
            this.bottomPanel_.Name = "_bottomPanel";
            this.mainBorderLayout_.SetPosition(this.bottomPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this.mainBorderLayout_.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(200, 48));
            this.bottomPanel_.Size = new System.Drawing.Size(666, 48);
            this.bottomPanel_.TabIndex = 1;
            // 
            // placeHolder_
            // 
            this.bottomGridBagLayout_.SetConstraints(this.placeHolder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.placeHolder_.Location = new System.Drawing.Point(276, 20);
            this.placeHolder_.Name = "_placeHolder";
            this.placeHolder_.Size = new System.Drawing.Size(16, 8);
            this.placeHolder_.TabIndex = 1;
            // 
            // hlpPictureBox_
            // 
            this.bottomGridBagLayout_.SetConstraints(this.hlpPictureBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 10, 0), 0, 0, false));
            this.hlpPictureBox_.Disable = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Disable")));
            this.hlpPictureBox_.Location = new System.Drawing.Point(10, 11);
            this.hlpPictureBox_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.MouseOver")));
            this.hlpPictureBox_.Name = "_hlpPictureBox";
            this.hlpPictureBox_.Normal = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Normal")));
            this.hlpPictureBox_.Pressed = false;
            this.hlpPictureBox_.Selected = ((System.Drawing.Image)(resources.GetObject("_hlpPictureBox.Selected")));
            this.hlpPictureBox_.Size = new System.Drawing.Size(26, 26);
            this.hlpPictureBox_.TabIndex = 0;
            this.hlpPictureBox_.TabStop = false;
            // 
            // closeBtn_
            // 
            this.closeBtn_.AutoSize = true;
            this.bottomGridBagLayout_.SetConstraints(this.closeBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(3, 0, 10, 0), 0, 0, false));
            this.closeBtn_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeBtn_.HGap = 15;
            this.closeBtn_.Location = new System.Drawing.Point(592, 12);
            this.closeBtn_.Name = "_closeBtn";
            this.closeBtn_.Size = new System.Drawing.Size(64, 23);
            this.closeBtn_.TabIndex = 1;
            this.closeBtn_.Text = "Close";
            this.closeBtn_.UIStyle = Xceed.UI.UIStyle.VisualStudioNet;
            // 
            // applyBtn_
            // 
            this.applyBtn_.AutoSize = true;
            this.bottomGridBagLayout_.SetConstraints(this.applyBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 3, 0), 0, 0, false));
            this.applyBtn_.HGap = 15;
            this.applyBtn_.Location = new System.Drawing.Point(522, 12);
            this.applyBtn_.Name = "_applyBtn";
            this.applyBtn_.Size = new System.Drawing.Size(64, 23);
            this.applyBtn_.TabIndex = 0;
            this.applyBtn_.Text = "Apply";
            this.applyBtn_.UIStyle = Xceed.UI.UIStyle.VisualStudioNet;
            this.applyBtn_.Click += new System.EventHandler(this.applyBtn_Click_);
            // 
            // leftPanel_
            // 
            this.leftPanel_.Controls.Add(this.navigationTree_);
            this.leftPanel_.Location = new System.Drawing.Point(0, 0);
            this.leftPanel_.Name = "_leftPanel";
            this.mainBorderLayout_.SetPosition(this.leftPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Left);
            this.mainBorderLayout_.SetPreferredSize(this.leftPanel_, new System.Drawing.Size(170, 100));
            this.leftPanel_.Size = new System.Drawing.Size(170, 487);
            this.leftPanel_.TabIndex = 2;
            // 
            // navigationTree_
            // 
            treeViewAdvStyleInfo2.EnsureDefaultOptionedChild = true;
            treeViewAdvStyleInfo2.ShowCheckBox = false;
            treeViewAdvStyleInfo2.ShowPlusMinus = false;
            this.navigationTree_.BaseStylePairs.AddRange(new Syncfusion.Windows.Forms.Tools.StyleNamePair[] {
            new Syncfusion.Windows.Forms.Tools.StyleNamePair("Standard", treeViewAdvStyleInfo2)});
            this.navigationTree_.FullRowSelect = true;
            this.navigationTree_.HelpTextControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.navigationTree_.HelpTextControl.Location = new System.Drawing.Point(732, 0);
            this.navigationTree_.HelpTextControl.Name = "helpText";
            this.navigationTree_.HelpTextControl.Size = new System.Drawing.Size(50, 17);
            this.navigationTree_.HelpTextControl.TabIndex = 0;
            this.navigationTree_.HelpTextControl.Text = "help text";
            this.navigationTree_.HideSelection = false;
            this.navigationTree_.ItemHeight = 25;
            this.navigationTree_.KeepDottedSelection = false;
            this.navigationTree_.Location = new System.Drawing.Point(4, 4);
            this.navigationTree_.Name = "_navigationTree";
            this.leftBorderLayout_.SetPosition(this.navigationTree_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.leftBorderLayout_.SetPreferredSize(this.navigationTree_, new System.Drawing.Size(104, 176));
            this.navigationTree_.ShowCheckBoxes = false;
            this.navigationTree_.ShowDragNodeCue = false;
            this.navigationTree_.ShowLines = false;
            this.navigationTree_.ShowPlusMinus = false;
            this.navigationTree_.ShowRootLines = false;
            this.navigationTree_.Size = new System.Drawing.Size(166, 483);
            this.navigationTree_.TabIndex = 0;
            this.navigationTree_.Text = "treeViewAdv1";
            this.navigationTree_.ToolTipControl.BackColor = System.Drawing.SystemColors.Info;
            this.navigationTree_.ToolTipControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.navigationTree_.ToolTipControl.Location = new System.Drawing.Point(642, 0);
            this.navigationTree_.ToolTipControl.Name = "toolTip";
            this.navigationTree_.ToolTipControl.Size = new System.Drawing.Size(41, 17);
            this.navigationTree_.ToolTipControl.TabIndex = 1;
            this.navigationTree_.ToolTipControl.Text = "toolTip";
            this.navigationTree_.AfterSelect += new System.EventHandler(this.navigationTree_AfterSelect_);
            this.navigationTree_.BeforeCollapse += new Syncfusion.Windows.Forms.Tools.TreeViewAdvCancelableNodeEventHandler(this.navigationTree_BeforeCollapse_);
            // 
            // clientAreaPanel_
            // 
            this.clientAreaPanel_.Controls.Add(this.panelSecureDevice_);
            this.clientAreaPanel_.Controls.Add(this.panelContentInspection_);
            this.clientAreaPanel_.Controls.Add(this.panelLogsAndAlerts_);
            this.clientAreaPanel_.Controls.Add(this.panelClients_);
            this.clientAreaPanel_.Controls.Add(this.panelSecurity_);
            this.clientAreaPanel_.Controls.Add(this.panelMaintenance_);
            this.clientAreaPanel_.Controls.Add(this.panelLicensing_);
            this.clientAreaPanel_.Controls.Add(this.panelGeneral_);
            this.clientAreaPanel_.Controls.Add(this.panelPreferences_);
            this.clientAreaPanel_.Controls.Add(this.panelUserManagement_);
            this.clientAreaPanel_.Location = new System.Drawing.Point(170, 0);
            this.clientAreaPanel_.Name = "_clientAreaPanel";
            this.mainBorderLayout_.SetPosition(this.clientAreaPanel_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.mainBorderLayout_.SetPreferredSize(this.clientAreaPanel_, new System.Drawing.Size(200, 100));
            this.clientAreaPanel_.Size = new System.Drawing.Size(496, 487);
            this.clientAreaPanel_.TabIndex = 3;
            // 
            // panelContentInspection_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelContentInspection_, "ContentInspection");
            this.panelContentInspection_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.panelContentInspection_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelContentInspection_, new System.Drawing.Size(496, 487));
            this.panelContentInspection_.Name = "_panelContentInspection";
            this.panelContentInspection_.PolicyRepublishRequired = false;
            this.clientAreaCardLayout_.SetPreferredSize(this.panelContentInspection_, new System.Drawing.Size(496, 487));
            this.panelContentInspection_.Size = new System.Drawing.Size(496, 487);
            this.panelContentInspection_.TabIndex = 4;
            // 
            // panelLogsAndAlerts_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelLogsAndAlerts_, "LogsAndAlerts");
            this.panelLogsAndAlerts_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.panelLogsAndAlerts_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelLogsAndAlerts_, new System.Drawing.Size(150, 150));
            this.panelLogsAndAlerts_.Name = "_panelLogsAndAlerts";
            this.clientAreaCardLayout_.SetPreferredSize(this.panelLogsAndAlerts_, new System.Drawing.Size(150, 150));
            this.panelLogsAndAlerts_.Size = new System.Drawing.Size(496, 487);
            this.panelLogsAndAlerts_.TabIndex = 2;
            // 
            // panelClients_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelClients_, "Clients");
            this.panelClients_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.panelClients_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelClients_, new System.Drawing.Size(150, 150));
            this.panelClients_.Name = "_panelClients";
            this.clientAreaCardLayout_.SetPreferredSize(this.panelClients_, new System.Drawing.Size(150, 150));
            this.panelClients_.Size = new System.Drawing.Size(496, 487);
            this.panelClients_.TabIndex = 3;
            // 
            // panelSecurity_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelSecurity_, "Security");
            this.panelSecurity_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.panelSecurity_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelSecurity_, new System.Drawing.Size(150, 150));
            this.panelSecurity_.Name = "_panelSecurity";
            this.clientAreaCardLayout_.SetPreferredSize(this.panelSecurity_, new System.Drawing.Size(150, 150));
            this.panelSecurity_.RepublishPolicies = false;
            this.panelSecurity_.Size = new System.Drawing.Size(496, 487);
            this.panelSecurity_.TabIndex = 3;
            // 
            // panelMaintenance_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelMaintenance_, "Maintenance");
            this.panelMaintenance_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.panelMaintenance_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelMaintenance_, new System.Drawing.Size(150, 150));
            this.panelMaintenance_.Name = "_panelMaintenance";
            this.clientAreaCardLayout_.SetPreferredSize(this.panelMaintenance_, new System.Drawing.Size(150, 150));
            this.panelMaintenance_.PublishAllNeeded = false;
            this.panelMaintenance_.Size = new System.Drawing.Size(496, 487);
            this.panelMaintenance_.TabIndex = 5;
            // 
            // panelLicensing_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelLicensing_, "Licensing");
            this.panelLicensing_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelLicensing_, new System.Drawing.Size(150, 150));
            this.panelLicensing_.Name = "_panelLicensing";
            this.clientAreaCardLayout_.SetPreferredSize(this.panelLicensing_, new System.Drawing.Size(150, 150));
            this.panelLicensing_.Size = new System.Drawing.Size(496, 487);
            this.panelLicensing_.TabIndex = 4;
            // 
            // panelGeneral_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelGeneral_, "General");
            this.panelGeneral_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.panelGeneral_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelGeneral_, new System.Drawing.Size(150, 150));
            this.panelGeneral_.Name = "_panelGeneral";
            this.clientAreaCardLayout_.SetPreferredSize(this.panelGeneral_, new System.Drawing.Size(150, 150));
            this.panelGeneral_.Size = new System.Drawing.Size(496, 487);
            this.panelGeneral_.TabIndex = 0;
            // 
            // panelPreferences_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelPreferences_, "Preferences");
            this.panelPreferences_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.panelPreferences_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelPreferences_, new System.Drawing.Size(150, 150));
            this.panelPreferences_.Name = "_panelPreferences";
            this.clientAreaCardLayout_.SetPreferredSize(this.panelPreferences_, new System.Drawing.Size(150, 150));
            this.panelPreferences_.Size = new System.Drawing.Size(496, 487);
            this.panelPreferences_.TabIndex = 5;
            // 
            // panelUserManagement_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelUserManagement_, "UserManagement");
            this.panelUserManagement_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this.panelUserManagement_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelUserManagement_, new System.Drawing.Size(150, 150));
            this.panelUserManagement_.Name = "_panelUserManagement";
            this.clientAreaCardLayout_.SetPreferredSize(this.panelUserManagement_, new System.Drawing.Size(150, 150));
            this.panelUserManagement_.Size = new System.Drawing.Size(496, 487);
            this.panelUserManagement_.TabIndex = 6;
            // 
            // bottomGridBagLayout_
            // 
            this.bottomGridBagLayout_.ContainerControl = this.bottomPanel_;
            // 
            // leftBorderLayout_
            // 
            this.leftBorderLayout_.ContainerControl = this.leftPanel_;
            this.leftBorderLayout_.HGap = 0;
            this.leftBorderLayout_.HorzNearMargin = 4;
            this.leftBorderLayout_.TopMargin = 4;
            this.leftBorderLayout_.VGap = 0;
            // 
            // clientAreaCardLayout_
            // 
            this.clientAreaCardLayout_.ContainerControl = this.clientAreaPanel_;
            this.clientAreaCardLayout_.LayoutMode = Syncfusion.Windows.Forms.Tools.CardLayoutMode.FixedSize;
            this.clientAreaCardLayout_.SelectedCard = "SecureDevice";
            // 
            // panelSecureDevice_
            // 
            this.clientAreaCardLayout_.SetCardName(this.panelSecureDevice_, "SecureDevice");
            this.panelSecureDevice_.Location = new System.Drawing.Point(0, 0);
            this.clientAreaCardLayout_.SetMinimumSize(this.panelSecureDevice_, new System.Drawing.Size(496, 487));
            this.panelSecureDevice_.Name = "_panelSecureDevice";
            this.clientAreaCardLayout_.SetPreferredSize(this.panelSecureDevice_, new System.Drawing.Size(496, 487));
            this.panelSecureDevice_.Size = new System.Drawing.Size(496, 487);
            this.panelSecureDevice_.TabIndex = 7;
            // 
            // AdministrationSettings
            // 
            this.AcceptButton = this.applyBtn_;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.CancelButton = this.closeBtn_;
            this.ClientSize = new System.Drawing.Size(666, 535);
            this.Controls.Add(this.clientAreaPanel_);
            this.Controls.Add(this.leftPanel_);
            this.Controls.Add(this.bottomPanel_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdministrationSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Administration";
            this.Load += new System.EventHandler(this.AdministrationSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.mainBorderLayout_)).EndInit();
            this.bottomPanel_.ResumeLayout(false);
            this.leftPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navigationTree_)).EndInit();
            this.clientAreaPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bottomGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftBorderLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientAreaCardLayout_)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code


        #region Private Methods

        /// <summary>
        /// Asks every card to validate, in layout order, and stops at the first one that blocks the
        /// apply, switching the tree to that page. A card that fails with listed errors lets the
        /// user choose to continue past it. A card that fails with no listed errors stops the apply
        /// without a prompt from this method.
        /// </summary>
        private bool ValidatePanels_()
        {
            ICollection<string> validateErrors;
            bool hasErrors;
            string validateMessage;
            foreach (IAdministrationPanel panel in clientAreaCardLayout_.LayoutControls)
            {
                if (!panel.Validate(out hasErrors, out validateErrors))
                {
                    if (hasErrors && validateErrors.Count > 0)
                    {
                        // The prompt is the localized header, a blank line, each error on its own
                        // line, a blank line and the continue question; with two errors that is
                        // header, blank, error one, error two, blank, question.
                        validateMessage = LocalizationUtils.GetString(
                                resourceManager_,
                                Strings.AdministrationSettings_ValidationErrors) +
                            Environment.NewLine + Environment.NewLine +
                            TextUtils.ConcatStrings(Environment.NewLine, validateErrors) +
                            Environment.NewLine + Environment.NewLine +
                            LocalizationUtils.GetString(
                                resourceManager_,
                                Strings.AdministrationSettings_ValidationContinue
                                );
                        // Only an explicit No aborts; any other answer moves on to the next card.
                        if (MessageBoxUtils.ShowYesNoQuestion(validateMessage, LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings)) != DialogResult.No)
                        {
                            continue;
                        }
                        else
                        {
                            SelectPanel(panel.PageId);
                            return false;
                        }
                    }
                    else
                    {
                        // Validate returned false without an error list to show, so the apply
                        // stops on that page with no dialog here.
                        SelectPanel(panel.PageId);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Calls CommitChanges on every card, dirty or not, and reports through hasDirtyPanels
        /// whether any card was dirty; that flag later decides whether the configuration is
        /// committed to the settings manager at all. The first exception ends the loop, so later
        /// cards are not committed, and the snapshot is restored.
        /// </summary>
        private bool CommitDirtyPanels_(out bool hasDirtyPanels)
        {
            hasDirtyPanels = false;
            string message;
            try
            {
                foreach (IAdministrationPanel panel in clientAreaCardLayout_.LayoutControls)
                {
                    if (panel.Dirty)
                    {
                        hasDirtyPanels = true;
                    }
                    panel.CommitChanges();
                }
            }
            catch (SOperationAbortedException aorx)
            {
                // Access denied gets its own fixed message; any other aborted operation shows the
                // generic apply text with the exception message filled in.
                message = aorx.Error == Errors.AccessDenied ? LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_AccessDenied)
                             : LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_ApplyException, aorx.Message);
                MessageBoxUtils.ShowError(message, Text);
                FinishApplyWithRollback_();
                return false;
            }
            catch (Exception exc)
            {

                MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_ApplyException, exc.Message), Text);
                FinishApplyWithRollback_();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Call this method after CommitChangesToSettingManager to allow every panel to execute post-commit processes.
        /// </summary>
        private void PostCommitChanges_(out bool restartNeeded)
        {
            // Only dirty cards run post-commit work. A card that throws is only traced and adds
            // nothing to restartNeeded, so one failure cannot stop the others; restartNeeded ends
            // true if any card asks for it.
            restartNeeded = false;
            bool panelRestartNeeded;
            foreach (IAdministrationPanel panel in clientAreaCardLayout_.LayoutControls)
            {
                try
                {
                    if (panel.Dirty)
                    {
                        panel.PostCommitChanges(out panelRestartNeeded);
                        restartNeeded |= panelRestartNeeded;
                    }
                }
                catch (Exception e)
                {
                    tracer_.Warning(e, "Error while post-processing panel changes commit");
                }
            }
        }

        private void PublishPolicies_(bool publishSettingsOnly, IConfiguration publishConfig)
        {
            // The progress form is shown modally with the read-write configuration, the settings
            // manager and the policy manager, and the using block disposes it once it closes.
            using (Controls.PublishPoliciesProgressForm progressForm = new Controls.PublishPoliciesProgressForm(publishConfig, settingMgr_, policyManager_))
            {
                progressForm.BackColor = this.BackColor;
                if (publishSettingsOnly)
                {
                    // SettingsOnly is only ever switched on here; otherwise the form keeps its own
                    // default.
                    progressForm.SettingsOnly = true;
                }
                progressForm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Commits the configuration only when a card was dirty, then checks whether to publish
        /// whether or not anything was committed. A restart request from post-commit still leads to
        /// the console restart even if publishing throws afterwards, because isRestartNeeded is
        /// already set by then.
        /// </summary>
        private void SaveAndPublishChanges_(bool commitPolicies)
        {
            bool isRestartNeeded = false;
            bool settingsOnly;
            try
            {
                // If CommitChangesToSettingsManager_ fails, it has already shown its error and
                // rolled back, so post-commit is skipped, but the publish check below still runs.
                if (commitPolicies && CommitChangesToSettingsManager_())
                {
                    PostCommitChanges_(out isRestartNeeded);
                }

                if (IsRegPublishRequired_(out settingsOnly))
                {
                    PublishPolicies_(settingsOnly, CreateReadWriteConfiguration_());
                }
            }
            catch (Exception exc)
            {
                // Any exception from committing, post-commit or publishing is reported here, and
                // the snapshot is restored.
                UIUtils.ShowErrorDialog(this.Text, "{0}\n{1}", LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_ApplyException), exc.Message);
                FinishApplyWithRollback_();
            }

            if (!isRestartNeeded)
            {
                return;
            }

            MessageBox.Show(
                    LocalizationUtils.GetString(resourceManager_, Strings.RESTART_WARNING_TEXT),
                    LocalizationUtils.GetString(resourceManager_, Strings.RESTART_WARNING_TITLE),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

            // The console exit service comes from the same shared registry that Init uses.
            IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            IConsoleExit consoleExit = registry.GetService<IConsoleExit>();
            consoleExit.RestartConsole();
        }


        /// <summary>
        /// Decides whether policy files must be republished and, through settingsOnly, whether only
        /// settings need it. Nothing is published when file publishing is off in the current
        /// configuration. A folder or merge change asks for a full publish. A security republish
        /// request, a domain provider change or a server port that differs from the one captured at
        /// Init asks for a settings-only publish.
        /// </summary>
        private bool IsRegPublishRequired_(out bool settingsOnly)
        {
            settingsOnly = false;
            if (!Convert.ToBoolean(configuration_["publishPolicyRegFiles"]))
            {
                return false;
            }

            // Checked first, so these changes win over the settings-only cases below and
            // settingsOnly stays false.
            if (PublishFolderChanged_() || PolicyMergingChanged_(publishPolicyMerge_))
            {
                return true;
            }

            if (panelSecurity_.RepublishPolicies ||
                panelGeneral_.DomainProviderChanged ||
                (serverPort_ != configuration_["serverPort"].ToString()))
             
            {
                // The security card's request is consumed here, so the next apply republishes for
                // security only if the card sets the flag again.
                panelSecurity_.RepublishPolicies = false;
                settingsOnly = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the whole apply with the form disabled: validate, snapshot, commit every card, then
        /// save and publish. Failed validation returns before DialogResult is set and leaves the
        /// dialog open. Once validation passes, DialogResult becomes OK even when a later step has
        /// reported its own error and rolled back. Setting DialogResult on a modally shown form
        /// closes it.
        /// </summary>
        private void applyBtn_Click_(object sender, EventArgs e)
        {
            try
            {
                SetBusy_(true);

                if (!ValidatePanels_())
                {
                    return;
                }

                // The snapshot must exist before any card commits, because every rollback path
                // restores from it.
                TakeConfigurationSnapshot_();

                bool hasDirtyPanels;
                if (CommitDirtyPanels_(out hasDirtyPanels))
                {
                    SaveAndPublishChanges_(hasDirtyPanels);
                }

                this.DialogResult = DialogResult.OK;
            }
            catch (Exception exc)
            {
                // Unexpected exceptions are only traced; the finally block still re-enables the
                // form.
                tracer_.Error(exc);
            }
            finally
            {
                SetBusy_(false);
            }
        }

        //Returns false only if error
        private bool CommitChangesToSettingsManager_()
        {
            // Cleared first so results from an earlier apply cannot be read as this one's.
            applyErrors_ = null;
            applyException_ = null;

            // Apply_ runs on a worker thread while this loop pumps messages every 200 ms with
            // Application.DoEvents, so the window keeps repainting during the commit; SetBusy_ has
            // already disabled the form, which keeps it from taking input meanwhile.
            Thread thread = new Thread(new ThreadStart(Apply_)); //so the apply wont lock the main thread

            thread.Start();
            while (thread.IsAlive)
            {
                Thread.Sleep(200);
                Application.DoEvents();
            }

            // A non-empty error dictionary from Commit is reported ahead of any captured
            // exception; only one of the two is shown.
            if (applyErrors_ != null && applyErrors_.Count > 0)
            {
                AdministrationUtils.ShowDictionaryErrorsMassege(applyErrors_, Text,
                    LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_ApplyError));
                FinishApplyWithRollback_();
                return false;
            }
            if (applyException_ != null)
            {
                // Repository and access-denied errors get dedicated messages; any other exception,
                // aborted or not, falls through to the generic dialog below.
                SOperationAbortedException aorx = applyException_ as SOperationAbortedException;
                if (aorx != null)
                {
                    if (aorx.Error == Errors.RepositoryError)
                    {
                        string ex = aorx.Message;
                        string message = LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_ApplyRepositoryException, ex);
                        MessageBoxUtils.ShowError(message, Text);
                        FinishApplyWithRollback_();
                        return false;
                    }
                    if (aorx.Error == Errors.AccessDenied)
                    {
                        string caption = LocalizationUtils.GetString(resourceManager_, Strings.ERROR_OAE_TITLE_AccessDenied);
                        string message = LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_AccessDenied);
                        MessageBoxUtils.ShowError(message, caption);
                        FinishApplyWithRollback_();
                        return false;
                    }
                }

                UIUtils.ShowErrorDialog(
                    Text,
                    "{0}\n{1}",
                    LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_ApplyException),
                    applyException_.Message
                    );
                FinishApplyWithRollback_();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Restores the copy of configuration_ taken before the commit through a BinaryFormatter
        /// round trip, so the configuration type must be serializable. If the copy is not an
        /// IConfiguration, nothing is written back. The stream is closed even when
        /// deserialization throws.
        /// </summary>
        private void FinishApplyWithRollback_()
        {
            // configurationSnapshot_ must already hold bytes; applyBtn_Click_ sets it before any
            // step that can call this method.
            MemoryStream mStream = new MemoryStream(configurationSnapshot_);
            try
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                IConfiguration oldConfig =
                    bFormatter.Deserialize(mStream) as IConfiguration;
                if (oldConfig != null)
                {
                    RollbackConfiguration_(oldConfig);
                }
            }
            finally
            {
                mStream.Close();
            }
        }

        /// <summary>
        /// Serializes the whole object graph of configuration_ with BinaryFormatter into a byte
        /// array. If that graph is not serializable, the exception ends the apply in
        /// applyBtn_Click_ before any card commits.
        /// </summary>
        private void TakeConfigurationSnapshot_()
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(mStream, configuration_);
                configurationSnapshot_ = mStream.ToArray();
            }
        }

        /// <summary>
        /// Copies every item from the restored copy back into the live configuration_ under its
        /// modification lock. If the lock is not granted, nothing is restored and no error is
        /// raised. The lock is released only when it was actually acquired, even if AddAllItems
        /// throws.
        /// </summary>
        private void RollbackConfiguration_(IConfiguration oldConfig)
        {
            bool configurationLock = false;
            try
            {
                if (configurationLock = configuration_.AcquireModificationLock())
                {
                    configuration_.AddAllItems(oldConfig);
                }
            }
            finally
            {
                if (configurationLock)
                {
                    configuration_.ReleaseModificationLock();
                }
            }
        }

        /// <summary>
        /// Builds a fresh in-memory configuration holding only the shared-folder publishing flag,
        /// which SaveAndPublishChanges_ passes to the publishing progress form; it does not depend
        /// on configuration_.
        /// </summary>
        private static IConfiguration CreateReadWriteConfiguration_()
        {
            bool identityModifyLock = false;
            IConfiguration readWriteConfiguration = new ReadWriteMemoryConfiguration();
            try
            {
                identityModifyLock = readWriteConfiguration.AcquireModificationLock();
                readWriteConfiguration["PublishingToSharedFolder"] = true;
            }
            finally
            {
                if (identityModifyLock)
                {
                    readWriteConfiguration.ReleaseModificationLock();
                }
            }
            return readWriteConfiguration;
        }

        /// <summary>
        /// Disabling the whole form blocks input for the length of the apply, including the message
        /// pumping in CommitChangesToSettingsManager_; applyBtn_Click_ always reverses it in its
        /// finally block.
        /// </summary>
        private void SetBusy_(bool isBusy)
        {
            this.Enabled = !isBusy;
            this.Cursor = isBusy ? Cursors.WaitCursor : Cursors.Default;
        }

        #endregion Private Methods


        #region Event Handling
        /// <summary>
        /// Node tags hold the page id enum, and its ToString name must match a card name given to
        /// SetCardName in InitializeComponent, such as General or Security, for the card switch and
        /// the help topic lookup to work. The help button then takes its topic from the card now
        /// shown.
        /// </summary>
        private void navigationTree_AfterSelect_(object sender, EventArgs e)
        {
            if (navigationTree_.SelectedNode.Tag != null)
            {
                clientAreaCardLayout_.SelectedCard = navigationTree_.SelectedNode.Tag.ToString();
                hlpPictureBox_.HelpTopic = ((IAdministrationPanel) clientAreaCardLayout_.GetComponentFromName(clientAreaCardLayout_.SelectedCard)).HelpTopic;
            }
        }

        /// <summary>
        /// Cancelling every collapse keeps the flat navigation list open.
        /// </summary>
        private void navigationTree_BeforeCollapse_(object sender, TreeViewAdvCancelableNodeEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// The General and Logs and Alerts cards push EventActionManager updates to each other
        /// through these two handlers, which are subscribed once in CreateGeneral_ and
        /// CreateLogAlerts_.
        /// </summary>
        private void panelGeneral_UpdateEventActionManager_(EventActionManager eventActionManager)
        {
            panelLogsAndAlerts_.EventActionManager = eventActionManager;
        }

        private void panelLogsAndAlerts_OnUpdateEventActionManager_(EventActionManager eventActionManager)
        {
            panelGeneral_.EventActionManager = eventActionManager;
        }
        #endregion Event Handling

        #region Configuration

        /// <summary>
        /// Captures the baseline at Init for IsRegPublishRequired_; the server port and target
        /// folder are kept as strings for comparison.
        /// </summary>
        private void SetPublishPoliciesInitParams_()
        {
            publishFolder_ = (bool)configuration_["publishPolicyRegFiles"];
            serverPort_ = configuration_["serverPort"].ToString();
            publishFolderPath_ = configuration_["publishPolicyRegFilesTargetFolder"].ToString();
            publishPolicyMerge_ = Convert.ToBoolean(configuration_["publishPolicyMergeEnabled"]);
        }

        /// <summary>
        /// True only when publishing is on now and either it was off at Init or the target folder
        /// differs, ignoring case. For example, D:\Out at Init and d:\out now counts as unchanged,
        /// and turning publishing off counts as no change because the first operand is false.
        /// </summary>
        private bool PublishFolderChanged_()
        {
            bool publishFolderInitial_ = (bool)configuration_["publishPolicyRegFiles"];
            string publishFoldePathInitial_ = configuration_["publishPolicyRegFilesTargetFolder"].ToString();
            
            return publishFolderInitial_ && (!publishFolder_ ||
                        string.Compare(publishFolderPath_, publishFoldePathInitial_, true) != 0);

        }

        /// <summary>
        /// A difference in either direction between the Init-time merge flag and the current one
        /// counts as a change.
        /// </summary>
        private bool PolicyMergingChanged_(bool initialPolicyMergingEnabled)
        {
            bool policyMergingEnabled = (bool)configuration_["publishPolicyMergeEnabled"];
            return !(initialPolicyMergingEnabled == policyMergingEnabled);
        }
        
        /// <summary>
        /// Body of the worker thread started by CommitChangesToSettingsManager_. It copies the mail
        /// senders list from the settings manager's server configuration into configuration_ under
        /// the modification lock, so the commit carries that value. Commit's error dictionary and
        /// any exception are stored in fields rather than thrown, because an unhandled exception on
        /// a worker thread ends the process.
        /// </summary>
        private void Apply_()
        {
            try
            {
                // Make sure internal (non-UI) configuration values are saved on the Server
                IConfiguration serverConfig = settingMgr_.ServerConfig;
                bool configurationLock = false;

                try
                {
                    if (configurationLock = configuration_.AcquireModificationLock())
                    {
                        // If the lock is not granted, the copy is skipped silently and the commit
                        // still runs.
                        configuration_["mailSendersXmlList"] = serverConfig["mailSendersXmlList"];
                    }
                }
                finally
                {
                    if (configurationLock)
                    {
                        configuration_.ReleaseModificationLock();
                    }
                }

                applyErrors_ = settingMgr_.Commit(configuration_, false);
                
                // Runs only when Commit returned without throwing.
                settingMgr_.DbAdminConfig = dbAdminConfig_;
            }
            catch (Exception exc)
            {
                applyException_ = exc;
            }
        }

        #endregion Configuration

        #region Initialization

        #region Tree

        /// <summary>
        /// Appends a node at the end of the tree, so a page's node index equals its insertion
        /// position; Init and SelectPanel rely on that position matching the page id value. Each
        /// label is measured in the tree font, and the widest result, margin included, is kept for
        /// sizing the left panel.
        /// </summary>
        private void AddTreeNode_(string text, object tag)
        {
            TreeNodeAdv childNode = new TreeNodeAdv(text);
            childNode.Tag = tag;
            
            navigationTree_.Nodes.Add(childNode);
            // Keep max width so navigation panel fits the content
            int childItemWidth = (int)ControlUtils.MeasureDisplayStringWidth(Graphics.FromHwnd(navigationTree_.Handle), childNode.Text, navigationTree_.Font).Width + TEXT_MARGIN;
            maxItemWidth_ = Math.Max(childItemWidth, maxItemWidth_);
        }

        private bool HasTreeNode_(Controls.AdministrationSettingsPages pageId)
        {
            return FindNodeIndex_(pageId) != -1;
        }

        /// <summary>
        /// Linear search that compares each tag with the boxed page id and returns -1 when no node
        /// carries it. Every node must have a tag, since Tag.Equals is called on each.
        /// </summary>
        private int FindNodeIndex_(Controls.AdministrationSettingsPages pageId)
        {
            for (int id = 0; id < navigationTree_.Nodes.Count; id++)
            {
                TreeNodeAdv tn = navigationTree_.Nodes[id];
                if (tn.Tag.Equals(pageId))
                {
                    return id;
                }
            }

            return -1;
        }

        #endregion Tree

        private void CreateGeneral_(
            IDomainManager domainManager,
            Admin.UI.Controls.Domain.Internals.DomainTreeLogic treeLogic
            )
        {
            // Nodes and event subscriptions are added only on the first Init, so a repeat Init
            // re-runs each card's initialisation without duplicating either; the same pattern
            // holds in the other Create methods.
            if (firstInit_)
            {
                AddTreeNode_(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_Pages_General), panelGeneral_.PageId);
                panelGeneral_.OnUpdateEventActionManager += panelGeneral_UpdateEventActionManager_;
            }
            panelGeneral_.Init(settingMgr_, configuration_, domainManager, treeLogic);
        }

        private void CreatePreferences_()
        {
            if (firstInit_)
            {
                AddTreeNode_(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_panelPreferences), panelPreferences_.PageId);
            }
            panelPreferences_.Init(settingMgr_, configuration_);
        }


        private void CreateUserManagment_(
            IDomainManager domainManager,
            Admin.UI.Controls.Domain.Internals.DomainTreeLogic treeLogic,
            bool isHdeEnabled)
        {
            if (firstInit_)
            {
                AddTreeNode_(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_panelUserManagement), panelUserManagement_.PageId);
            }
            panelUserManagement_.Init(settingMgr_, configuration_, domainManager, treeLogic, isHdeEnabled, tracer_);
        }

        private void CreateLogAlerts_(bool isHdeEnabled)
        {
            if (firstInit_)
            {
                AddTreeNode_(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_Pages_LogsAlerts), panelLogsAndAlerts_.PageId);
                panelLogsAndAlerts_.OnUpdateEventActionManager += panelLogsAndAlerts_OnUpdateEventActionManager_;
            }
            panelLogsAndAlerts_.Init(configuration_, settingMgr_, isHdeEnabled);
        }

        private void CreateClients_()
        {
            if (firstInit_)
            {
                AddTreeNode_(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_Pages_Clients), panelClients_.PageId);
            }
            panelClients_.Init(settingMgr_, configuration_, login_);
        }

        private void CreateSecurity_()
        {
            if (firstInit_)
            {
                AddTreeNode_(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_Pages_Security), panelSecurity_.PageId);
                
            }
            panelSecurity_.Init(configuration_, login_, tracer_);
        }

        private void CreateSecureDevice_()
        {
            // Unlike the fixed pages, this one is re-evaluated on every Init because its node
            // depends on the licence; the card is initialised only while the feature is enabled.
            if (RefreshVisibilityOfLicensedPanel_(panelSecureDevice_, ApplicationFeatures.FeatureSecureDevice, Strings.AdministrationSettings_Pages_SecureDevice))
            {
                panelSecureDevice_.Init(settingMgr_, tracer_);
            }
        }

        private void CreateMaintenance_()
        {
            if (firstInit_)
            {
                AddTreeNode_(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_Pages_Maintenance), panelMaintenance_.PageId);
            }

            panelMaintenance_.Init(settingMgr_, dbAdminConfig_, configuration_);
        }

        private void CreateLicensing_()
        {
            if (firstInit_)
            {
                AddTreeNode_(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_Pages_Licensing), panelLicensing_.PageId);
            }

            panelLicensing_.Init(settingMgr_, policyManager_, licensingInfo_);
        }
        #endregion

        /// <summary>
        /// The bottom strip, the client area and every card follow the form font, while the tree
        /// gets a bold variant of it.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            navigationTree_.Font = new Font(Font, FontStyle.Bold);
            bottomPanel_.Font = Font;
            clientAreaPanel_.Font = Font;

            panelClients_.Font = Font;
            panelSecurity_.Font = Font;
            panelGeneral_.Font = Font;
			panelPreferences_.Font = Font;
			panelUserManagement_.Font = Font;
			panelLicensing_.Font = Font;
			panelMaintenance_.Font = Font;
			panelLogsAndAlerts_.Font = Font;    
            panelContentInspection_.Font = Font;
            panelSecureDevice_.Font = Font;
		}

        private void AdministrationSettings_Load(object sender, EventArgs e)
        {
			// Form size comes from localized strings, so each translation can size the dialog.
			// resourceManager_ is set only by Init, so Init must run before the form loads;
			// Convert.ToInt32 throws if a value is not numeric.
			int width = Convert.ToInt32(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_FormWidth));
			int height = Convert.ToInt32(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_FormHeight));
			Size = new Size(width, height);
		}

        #region Policies

        /// <summary>
        /// Shows an information box when the settings policy still stores the hash of the localized
        /// default uninstall password as its current or temporary password. Evaluation licences
        /// skip the check entirely. An access-denied read is traced and ends the check quietly,
        /// while any other aborted read is rethrown to the caller.
        /// </summary>
        public static void WarnIfUsingTrialPasswords(ResourceManager resourceManager, IPolicyManager policyManager, bool isEvaluationLicense, Tracer tracer)
		{
            if (isEvaluationLicense)
            {
                // Even if we are using trial passwords, they are already active and the client won't be able to notice any difference by showing a message box.
                return;
            }

            bool permittedToRead = true;
            string currentPass = "";
            string tempPass = "";
            try
            {
                SettingsPolicyBody body = (SettingsPolicyBody)policyManager.GetReservedPolicy(ReservedPolicyIds.ReservedIds.Settings).GetBody("$$$settings");
                currentPass = Convert.ToString(body[SettingsPolicyProperties.Password.Current.ToString()]);
                tempPass = Convert.ToString(body[SettingsPolicyProperties.Password.Temporary.ToString()]);
            }
            catch (SOperationAbortedException oaex)
            {
                if (oaex.Error != Errors.AccessDenied)
                {
                    throw;
                }
                else //user doesn't have permissions to read GPS, we have no way to know password is changed
                {
                    permittedToRead = false; //warning not printed
                    tracer.Warning(oaex, "User does not have permission to read GPS");
                }
            }

            if (!permittedToRead)
            {
                return;
            }

            string defaultPassword = LocalizationUtils.GetString(resourceManager, "DefaultUninstallPassword");

            string trialDigest = BasicCryptoUtils.GetPasswordHash64(defaultPassword);

            // The default password is hashed with GetPasswordHash64 and compared by ordinal string
            // equality against both stored values; a match on either one triggers the message.
            bool currentIsTrial = tempPass.Equals(trialDigest) || currentPass.Equals(trialDigest);
                
           
            if (currentIsTrial)
            {
                // The default password itself is passed into the message text.
                MessageBox.Show(
                    LocalizationUtils.GetString(resourceManager, "ChangeUninstallPassword_Text", defaultPassword),
                    LocalizationUtils.GetString(resourceManager, "ChangeUninstallPassword_Title"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        #endregion Policies

        #region properties

        private void Localize_()
        {
            // Must run before any tree node is added, since node labels and every later message
            // read resourceManager_. Both buttons are then widened to the larger of their
            // localized widths.
            resourceManager_ = LocalizationUtils.OpenResource(RESOURCE_NAME);
            Text = LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings);
            closeBtn_.Text = LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_closeBtn);
            applyBtn_.Text = LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_applyBtn);

            Caltavex.UI.Common.Controls.Layout.LayoutXPButton.SetButtonsWidthToMax(new Caltavex.UI.Common.Controls.Layout.LayoutXPButton[] { closeBtn_, applyBtn_ });
        }

        public bool Init(ILogin login, bool showPolicyServer)
        {
            // Opens the dialog on the General page.
            return Init(login, showPolicyServer, global::Caltavex.Protector.Admin.App.UI.Controls.AdministrationSettingsPages.General);
        } 

        /// <summary>
        /// Initiazlized the Control
        /// </summary>
        /// <returns>true if initialization success fully</returns>
        public bool Init(ILogin login, bool showPolicyServer, Controls.AdministrationSettingsPages selectedPage)
        {
            bool success = true;
            try
            {
                Localize_();

                login_ = login;

                // Services come from the shared registry; configuration_, dbAdminConfig_ and
                // licensingInfo_ are taken from the settings manager and handed to the cards
                // below.
                IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
                IDomainManager domainManager = registry.GetService<IDomainManager>("DomainManager");
                policyManager_ = registry.GetService<IPolicyManager>("PolicyManager");
                settingMgr_ = registry.GetService<ISettingsManager>("SettingsManager");
                tracer_ = TracerFactory.GetTracer(typeof(AdministrationSettings));
                configuration_ = settingMgr_.ServerConfig;
                dbAdminConfig_ = settingMgr_.DbAdminConfig;
                licensingInfo_ = settingMgr_.LicensingInfo;

                Admin.UI.Controls.Domain.Internals.DomainTreeLogic treeLogic =
                    new Admin.UI.Controls.Domain.Internals.DomainTreeLogic(domainManager, false);
                // The baseline is captured here and compared against at apply time.
                SetPublishPoliciesInitParams_();

                // Each creation appends a node, and selection indexes nodes by the page id value,
                // so this order must match the page id values. The secure device page comes last
                // because its node can be removed and re-added without shifting the others.
                CreateGeneral_(domainManager, treeLogic);
                CreatePreferences_();

                CreateUserManagment_(
                    domainManager,
                    treeLogic,
                    licensingInfo_.IsFeatureEnabled(ApplicationFeatures.FeatureHardwareEncryption.ToString()));
                
                CreateLogAlerts_(licensingInfo_.IsFeatureEnabled(ApplicationFeatures.FeatureHardwareEncryption.ToString()));
                CreateClients_();
                
                CreateSecurity_();

                CreateMaintenance_();
                CreateLicensing_();
                CreateSecureDevice_();

                if (firstInit_)
                {
                    // Example: a widest label of 130 pixels gives 130 + 4 + 10 = 144 pixels, the 4
                    // being the near margin set in InitializeComponent.
                    leftPanel_.Width = maxItemWidth_ /*based on text max width*/
                              + leftBorderLayout_.HorzNearMargin /*tree up/left margins*/
                              + 10; /* tree right margin */
                }

                navigationTree_.SelectedNode = navigationTree_.Nodes[(int)selectedPage];
                hlpPictureBox_.HelpTopic = global::Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.GeneralPanel;
            }
            catch (Exception exc)
            {
                // A missing licence file is rethrown to the caller; every other failure is traced,
                // shown and turned into a false return.
                if (exc is SOperationAbortedException && (exc as SOperationAbortedException).Error.Equals(Errors.MissingLicenseFile) )
                    throw;

                tracer_.Error(exc);
                MessageBoxUtils.ShowError(String.Format(LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings_GeneralError), exc.Message), LocalizationUtils.GetString(resourceManager_, Strings.AdministrationSettings));
                success = false;
            }

            // Cleared even after a failed Init, so a later Init will not add the fixed tree nodes
            // or event subscriptions again.
            if (firstInit_)
            {
                firstInit_ = false;
            }
            return success;
        }

        /// <summary>
        /// Forwards the General card's flag, which IsRegPublishRequired_ also reads to request a
        /// settings-only publish.
        /// </summary>
        public bool DomainProviderChanged
        {
            get
            {
                return panelGeneral_.DomainProviderChanged;
            }
        }

        #endregion


        #region Static methods
        public static bool HasAdministrationPrivileges(ILogin login, Tracer tracer)
        {
            // The principal reaches ValidateAccessRights as null when it is not a
            // PrivilegedPrincipal; modify rights on administration are checked.
            PrivilegedPrincipal principal = login.GetLoggedInPrincipal() as PrivilegedPrincipal;
            return LoginUtils.ValidateAccessRights(
                tracer,
                principal,
                "administration",
                AccessRights.Rights.Modify,
                false);
        }

        public static void ShowPrivilegesErrorMessage()
        {
            // Static, so it opens its own resource manager instead of resourceManager_, which
            // exists only after Init.
            ResourceManager resourceManager = LocalizationUtils.OpenResource(RESOURCE_NAME);
            UIUtils.ShowErrorDialog(
                LocalizationUtils.GetString(resourceManager, Strings.AdministrationSettings),
                LocalizationUtils.GetString(
                resourceManager,
                    Strings.AdministrationSettings_PrivilegesError)
                );
        }
        #endregion Static methods

        #region IAdministrationSettings Members

        public void SelectPanel(Controls.AdministrationSettingsPages panelName)
        {
            // Selects by node index and so relies on node positions matching page id values; the
            // card itself is switched by navigationTree_AfterSelect_ when the tree reports the new
            // selection.
            navigationTree_.SelectedNode = navigationTree_.Nodes[(int)panelName];
        }

        #endregion

        #region Module licensing related methods

        /// <summary>
        /// This method checks if a licensed panel should be visible or not (according to panel's feature - its license). If the panel is visible, 
        /// it checks if it has its "navigation tree node" already. If no, it adds the node to the tree.
        /// If the panel is not visible, it removes its "navigation tree node if exist". The method returs whether the panel is visible or not.
        /// </summary>
        private bool RefreshVisibilityOfLicensedPanel_(IAdministrationPanel panel, ApplicationFeatures feature, string navigationTreeLocalizationKey)
        {
            Controls.AdministrationSettingsPages panelPageId = panel.PageId;
            // Show the panel
            if (licensingInfo_.IsFeatureEnabled(feature.ToString()))
            {
                if (!HasTreeNode_(panelPageId))
                {
                    AddTreeNode_(LocalizationUtils.GetString(resourceManager_, navigationTreeLocalizationKey), panelPageId);
                }
                return true;
            }
            // Hide the panel if visible
            else
            {
                if (HasTreeNode_(panelPageId))
                {
                    int nodeIdx = FindNodeIndex_(panelPageId);
                    // Licensed nodes sit after the fixed pages, so removing one leaves the indices
                    // of the fixed pages unchanged.
                    navigationTree_.Nodes.RemoveAt(nodeIdx);
                }
                return false;
            }
        }
        #endregion Module visibility
    }
}
