using System;
using System.Drawing;
using System.Windows.Forms;

using Caltavex.Common.Encryptor;
using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;

using Qios.DevSuite.Components;

using Xceed.SmartUI;
using Xceed.SmartUI.Controls.ToolBar;

namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    /// <summary>
    /// The clients world's controls (the domain tree on the left, the toolbar, the clients grid
    /// and the client information tabs on the right, the context menus), the links of the
    /// information panel and the one-time access key.
    /// </summary>
    public partial class ClientWorld
    {
        /// <summary>Days in a week, for the time span texts.</summary>
        private const int WEEK = 7;

        /// <summary>
        /// What a link of the information panel opens.
        /// </summary>
        public enum LinkTypes
        {
            /// <summary>The client's logs up to its last log submission.</summary>
            LastLogConnectionTime,
            /// <summary>The client's logs up to its last log submission.</summary>
            LastRecievedLogs = LastLogConnectionTime,
            /// <summary>The client's tampering events up to its last tampering.</summary>
            LastTamperingLogs
        }

        /// <summary>
        /// The value of a link of the information panel: which client, what to open and the time
        /// the logs end at.
        /// </summary>
        public class LinkValues
        {
            /// <summary>The client's host name.</summary>
            public string ClientName { get; set; }

            /// <summary>What the link opens.</summary>
            public LinkTypes LinkType { get; set; }

            /// <summary>The time the opened logs end at.</summary>
            public DateTime Time { get; set; }
        }

        private delegate void SynchronizeVirtualOUsFinishedHandler(bool foundErrors, string logFileName);

        /// <summary>
        /// Grants a one-time access key to an encrypted computer: the administrator enters the
        /// computer's challenge and gets the response from the encryption keys provider. A null or
        /// empty host name lets the administrator type it in.
        /// </summary>
        public void GrantOneTimeAccessKey(string hostName)
        {
            using (ChallengeResponseForm form = new ChallengeResponseForm())
            {
                form.Localize(EncryptionKeyType.OneTimeAccessKey, resourceManager_);
                form.SetComputerName(hostName);
                form.GenerateResponse += encryptionKeyProvider_.GenerateResponse;
                form.SendEmail += encryptionKeyProvider_.SendEmail;
                form.BackColor = PopupsBackColor;
                form.Icon = ControlUtils.CompanyIcon;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog(this);
            }
        }

        private static QMenuItem MenuItem_(params QMenuItem[] children)
        {
            QMenuItem item = new QMenuItem();
            item.MenuItems.AddRange(children);
            return item;
        }

        private static QMenuItem Separator_()
        {
            QMenuItem item = new QMenuItem();
            item.IsSeparator = true;
            return item;
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();

            // Menu items of the grid (computers and devices) and of the tree.
            updatePolicyGridMnu_ = MenuItem_();
            collectLogGridMnu_ = MenuItem_();
            initOTPGridMnu_ = MenuItem_();
            discoveryRescanGridMnu_ = MenuItem_();
            separator1_ = Separator_();
            otpGridMnu_ = MenuItem_();
            grantOneTimeAccessKey_ = MenuItem_();
            grantDataRecoveryKey_ = MenuItem_();
            separatorHDEnc_ = Separator_();
            separator12_ = Separator_();
            flushGridMnu_ = MenuItem_();
            moveToVouGridMnu_ = MenuItem_();
            deleteGridMnu_ = MenuItem_();
            separator5_ = Separator_();
            auditorGridMnu_ = MenuItem_();
            openPolicyProtectorEffective_ = MenuItem_();
            openPolicyProtectorComputer_ = MenuItem_();
            openPolicySeparator1_ = Separator_();
            openPolicyEncryptorEffective_ = MenuItem_();
            openPolicyEncryptorComputer_ = MenuItem_();
            openPolicySeparator2_ = Separator_();
            openPolicyInspectorEffective_ = MenuItem_();
            openPolicyInspectorComputer_ = MenuItem_();
            openPolicySeparator3_ = Separator_();
            gridQContextMenuPolicies_ = MenuItem_();
            gridQContextMenuLogsPortProtection_ = MenuItem_();
            gridQContextMenuLogsEncryption_ = MenuItem_();
            gridQContextMenuLogsDataSecurity_ = MenuItem_();
            gridQContextMenuLogsTampering_ = MenuItem_();
            gridQContextMenuLogs_ = MenuItem_();
            authorizeDeviceGridMnu_ = MenuItem_();
            seperatorDevice1_ = Separator_();
            lockdownDeviceGridMnu_ = MenuItem_();
            approveDeviceGridMnu_ = MenuItem_();
            seperatorDevice2_ = Separator_();
            resetDeviceGridMnu_ = MenuItem_();
            deleteDeviceGridMnu_ = MenuItem_();
            seperatorDevice3_ = Separator_();
            collectDeviceLogsGridMnu_ = MenuItem_();
            updatePolicyMnu_ = MenuItem_();
            collectLogMnu_ = MenuItem_();
            initOTPMnu_ = MenuItem_();
            separator3_ = Separator_();
            flushMnu_ = MenuItem_();
            separator6_ = Separator_();
            createVOUMnu_ = MenuItem_();
            renameVOUMnu_ = MenuItem_();
            deleteVOUMnu_ = MenuItem_();
            syncVOUMnu_ = MenuItem_();
            separator4_ = Separator_();
            deleteMnu_ = MenuItem_();
            auditorMnu_ = MenuItem_();

            // The computers' menu is filled by UpdateLicense_ from the licence.
            computerContextMenu_ = new QContextMenuWrapper(components);
            computerContextMenu_.MenuShowing += gridQContextMenu_MenuShowing_;
            computerContextMenu_.MenuItemActivated += gridQContextMenu_MenuItemActivated_;

            deviceContextMenu_ = new QContextMenuWrapper(components);
            deviceContextMenu_.MenuItems.AddRange(new QMenuItem[] { authorizeDeviceGridMnu_, seperatorDevice1_, lockdownDeviceGridMnu_,
                approveDeviceGridMnu_, seperatorDevice2_, resetDeviceGridMnu_, deleteDeviceGridMnu_, seperatorDevice3_, collectDeviceLogsGridMnu_ });
            deviceContextMenu_.MenuShowing += deviceContextMenu__MenuShowing;
            deviceContextMenu_.MenuItemActivated += deviceContextMenu__MenuItemActivated;

            domainQContextMenu_ = new QContextMenuWrapper(components);
            domainQContextMenu_.MenuItems.AddRange(new QMenuItem[] { updatePolicyMnu_, collectLogMnu_, initOTPMnu_, separator3_, flushMnu_,
                separator6_, createVOUMnu_, renameVOUMnu_, deleteVOUMnu_, syncVOUMnu_, separator4_, deleteMnu_, auditorMnu_ });
            domainQContextMenu_.MenuShowing += domainQContextMenu_MenuShowing_;
            domainQContextMenu_.MenuItemActivated += domainQContextMenu_MenuItemActivated_;

            // The grid's right click picks the computers' or the devices' menu.
            contextMenu1 = new ContextMenu();
            contextMenu1.Popup += contextMenu1_Popup;

            // Toolbar: status and policy filters, actions, view and help.
            computerStatusCmb_ = new ComboBoxTool();
            policyTypesCombo_ = new ComboBoxTool();
            collectLogToolItem_ = new Tool();
            collectLogToolItem_.Click += collectLogToolItem_Click_;
            otpToolItem_ = new Tool();
            otpToolItem_.Click += otpToolItem_Click_;
            auditToolItem_ = new Tool();
            auditToolItem_.Click += auditToolItem_Click_;
            refreshToolItem_ = new Tool();
            refreshToolItem_.Click += refreshToolItem_Click_;
            configureViewToolItem_ = new Tool();
            configureViewToolItem_.Click += configureViewToolItem_Click_;
            helpToolItem_ = new Tool();
            helpToolItem_.Click += helpToolItem_Click_;
            separatorTool1 = new SeparatorTool();
            separatorTool2 = new SeparatorTool();
            separatorTool3 = new SeparatorTool();
            separatorTool4 = new SeparatorTool();
            separatorTool5 = new SeparatorTool();
            toolBar_ = new SmartToolBar(components);
            toolBar_.Dock = DockStyle.Fill;
            toolBar_.Items.AddRange(new object[] { computerStatusCmb_, policyTypesCombo_, separatorTool1, collectLogToolItem_, otpToolItem_,
                separatorTool4, auditToolItem_, separatorTool2, refreshToolItem_, separatorTool3, configureViewToolItem_, separatorTool5, helpToolItem_ });
            toolBarPanel_ = new Layout3DPanel();
            toolBarPanel_.Dock = DockStyle.Top;
            toolBarPanel_.Height = 28;
            toolBarPanel_.Controls.Add(toolBar_);

            // Left: the domain tree.
            domainTree_ = new ExtendedDomainTreeControl();
            domainTree_.Dock = DockStyle.Fill;
            domainTree_.ApplyButtonClicked += domainTree_ApplyButtonClicked_;
            domainTree_.ShowContextMenu += domainTree_ShowContextMenu_;
            leftPanel_ = new Panel();
            leftPanel_.Dock = DockStyle.Left;
            leftPanel_.Width = 260;
            leftPanel_.Controls.Add(domainTree_);
            verticalSplitter_ = new CustomizeSplitter();
            verticalSplitter_.Dock = DockStyle.Left;

            // Right: the clients grid over the client information tabs.
            domainGrid_ = new DomainGrid();
            domainGrid_.Dock = DockStyle.Fill;
            domainGrid_.ContextMenu = contextMenu1;
            domainGrid_.SelectedRowsChanged += domainGrid_SelectedRowsChanged_;
            domainGrid_.ShowGridColumns += OnDomainGridShowColumns_;
            domainGrid_.Reloaded += OnDomainGridReloaded_;
            domainGrid_.OperationAborted += OperationAborted_;
            stbDomainBar = new OUSearchStatusBar();
            stbDomainBar.Dock = DockStyle.Bottom;
            generalInfoGrids_ = new ItemPropsDualGrid();
            generalInfoGrids_.Dock = DockStyle.Fill;
            generalInfoTab_ = new QTabPage();
            generalInfoTab_.Controls.Add(generalInfoGrids_);
            clientInfoTabCtrl_ = new QTabControl();
            clientInfoTabCtrl_.Dock = DockStyle.Bottom;
            clientInfoTabCtrl_.Height = 220;
            clientInfoTabCtrl_.Controls.Add(generalInfoTab_);
            horizontalSplitter_ = new CustomizeSplitter();
            horizontalSplitter_.Dock = DockStyle.Bottom;
            rightPanel_ = new Panel();
            rightPanel_.Dock = DockStyle.Fill;
            rightPanel_.Controls.Add(domainGrid_);
            rightPanel_.Controls.Add(stbDomainBar);
            rightPanel_.Controls.Add(horizontalSplitter_);
            rightPanel_.Controls.Add(clientInfoTabCtrl_);
            rightPanel_.Controls.Add(toolBarPanel_);

            mainPanel_ = new Panel();
            mainPanel_.Dock = DockStyle.Fill;
            mainPanel_.Controls.Add(rightPanel_);
            mainPanel_.Controls.Add(verticalSplitter_);
            mainPanel_.Controls.Add(leftPanel_);

            gridToolTip_ = new ToolTip(components);
            Controls.Add(mainPanel_);
            Name = WORLD_NAME;
            Size = new Size(900, 600);
            Load += ClientWorld_Load;
            ResumeLayout(false);
        }
    }
}
