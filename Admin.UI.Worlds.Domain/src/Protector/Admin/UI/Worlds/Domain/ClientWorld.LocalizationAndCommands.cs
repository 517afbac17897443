/*
 * Localizes the Realtime clients world, rebuilds its menus and filter combos to match the license,
 * and exposes the user commands that the feature system invokes by name. Localize stores the
 * resource manager that the command methods later read for dialog titles, so it has to run before
 * any of those commands. UpdateLicense_ rebuilds the computer context menu, the status and
 * policy-type combos, and the policy and log submenus from the licensed features. Most commands
 * configure the domain tree's search dialog, or take a list of keys, and then pass a combined set
 * of ClientNotifications flags to NotifyClients_. PopupsBackColor pushes one color to the owned
 * popups, and each search and export dialog reads it when it opens.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;

using Xceed.SmartUI;
using Xceed.SmartUI.UIStyle;

using Qios.DevSuite.Components;

using Caltavex.Common;
using Caltavex.Common.Domain;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Files;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Utils;
using CellsFormatter = Caltavex.UI.Common.Utils.GridXMLExporter.CellsFormatter;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.UI.Common.Utils.Platform.Worlds;

using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Worlds.Controls;



namespace Caltavex.Protector.Admin.UI.Worlds.Domain {
    /// <summary>
    /// A world for viewing and managing the Realtime clients.
    /// </summary>
    public partial class ClientWorld : BaseWorld
    {
        /// <summary>
        /// Stores the resource manager in resourceManager_ for later use by UpdatePolicy,
        /// CollectLogs and ExportClientsGrid, then sets every toolbar, menu, grid and tab caption
        /// from resource keys. It also sets the world's title and fonts. It only assigns text, so
        /// it does not decide which items are shown; UpdateLicense_ makes that choice.
        /// </summary>
        public void Localize(ResourceManager resourceMgr)
        {
            resourceManager_ = resourceMgr;
            // Builds a path under Software\ from the branded company name, so the path follows the
            // branding text rather than a fixed name.
            auditorKey_ = @"Software\" + BrandingUtils.GetText("COMPANY_NAME") + @"\Auditor"; 

            computerStatusCmb_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Text");
            this.notServedEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_NotServed");
            this.servedEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Served");
            this.blockedEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Blocked");
            this.allEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_All");
            this.PendingEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Pending");
            this.ApprovedEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Approved");
            this.LockedDownEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_LockedDown");
            this.EncryptedEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Encrypted");
            this.NotEncryptedEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_NotEncrypted");
            this.UnlicensedEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Unlicensed");
            // Both combo separators take the same resource string. One sits after "All", and the
            // other sits before the encryption status entries that UpdateLicense_ adds.
            this.comboSeparator_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Separator");
            this.comboSeparator1_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Separator");

            this.policyTypesCombo_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_PolicyTypes_Text");
            // The "All" policy-type entry reuses the "All" status text, so the two combos show the
            // same wording for their unfiltered choice.
            this.allPoliciesEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_All");
            this.inspectorEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Inspector");
            this.protectorEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Protector");
            this.encryptorEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Encryptor");
            this.discoveryEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Discovery");
            this.mobileEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Mobile");
            this.erasEndpoints_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_ERAS");
            this.policyTypesSeparator_.Text = LocalizationUtils.GetString(resourceManager_, "ToolBar_ComputerStatus_Separator");
            
            collectLogToolItem_.ToolTipText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_collectLogToolItem_ToolTip");
            collectLogToolItem_.Text = LocalizationUtils.GetString(resourceManager_, "ClientWorld_collectLogToolItem_Text");
            otpToolItem_.ToolTipText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_otpToolItem_ToolTip");
            otpToolItem_.Text = LocalizationUtils.GetString(resourceManager_, "ClientWorld_otpToolItem_Text");
            refreshToolItem_.ToolTipText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_refreshToolItem_ToolTip");
            refreshToolItem_.Text = LocalizationUtils.GetString(resourceManager_, "ClientWorld_refreshToolItem_Text");
            helpToolItem_.ToolTipText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_helpToolItem_ToolTip");
            auditToolItem_.ToolTipText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_auditorToolItem_ToolTip");

            // The icon is read from an embedded manifest resource. The resource name must match
            // the assembly's default namespace plus the folder path, or the stream is null and
            // loading the image fails.
            configureViewToolItem_.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("Caltavex.Protector.Admin.UI.Worlds.Domain.Images.ic-Customize-View.ico"));
            configureViewToolItem_.ToolTipText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_configureViewToolItem_Text");
            configureViewToolItem_.ToolTipText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_configureViewToolItem_ToolTip");

            // The toolbar menus and their grid context counterparts take the same resource key, so
            // both places show the same caption for the same command.
            updatePolicyMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_updatePolicyMnu");
            updatePolicyGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_updatePolicyMnu");
            initOTPMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_initOTPMnu");
            initOTPGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_initOTPMnu");
            discoveryRescanGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_discoveryRescanGridMnu");
            grantOneTimeAccessKey_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_MiToolsEncryptionOTAKey");
            grantDataRecoveryKey_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_MiGrantDataRecoveryKey");

            createVOUMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_createVOUMnu");
            renameVOUMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_renameVOUMnu");
            deleteVOUMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_deleteVOUMnu");
            syncVOUMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_syncVOUMnu");

            // These titles are set here for every log and policy submenu item. UpdateLicense_
            // later decides which of them are actually added to the menus.
            gridQContextMenuLogs_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ViewClientLogs");
            gridQContextMenuLogsPortProtection_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ViewClientLogsPortProtection");
            gridQContextMenuLogsEncryption_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ViewClientLogsEncryption");
            gridQContextMenuLogsDataSecurity_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ViewClientLogsDataSecurity");
            gridQContextMenuLogsTampering_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_ViewClientLogsTampering");
            
            gridQContextMenuPolicies_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_OpenPolicy");
            openPolicyProtectorEffective_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_OpenPolicyProtectorEffective");
            openPolicyProtectorComputer_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_OpenPolicyProtectorComputer");
            openPolicyEncryptorEffective_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_OpenPolicyEncryptorEffective");
            openPolicyEncryptorComputer_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_OpenPolicyEncryptorComputer");
            openPolicyInspectorEffective_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_OpenPolicyInspectorEffective");
            openPolicyInspectorComputer_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_OpenPolicyInspectorComputer");

            auditorGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_auditorMnu");
            collectLogMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_collectLogMnu");
            collectLogGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_collectLogMnu");
            flushMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_flushMnu");
            deleteMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_deleteMnu");
            auditorMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_auditorMnu");

            otpGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_otpMnu");
            flushGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_flushMnu");
            moveToVouGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_moveToVouGridMnu");
            deleteGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_deleteGridMnu");

            authorizeDeviceGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_authorizeDeviceGridMnu");
            lockdownDeviceGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_lockdownDeviceGridMnu");
            resetDeviceGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_resetDeviceGridMnu");
            deleteDeviceGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_deleteDeviceGridMnu");
            collectDeviceLogsGridMnu_.Title = LocalizationUtils.GetString(resourceManager_, "ClientWorld_CollectDeviceLogs");

            string notInDomainString = LocalizationUtils.GetString(resourceManager_, "ClientWorld_notInDomain");

            domainTree_.SearchByNameText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchByNameText");
            domainTree_.SearchByUsersText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchByUserText");
            domainGrid_.LabelRowText = LocalizationUtils.GetString(resourceManager_, "ClientWorld_mainGrid_StartLbl");

            // client info tab
            generalInfoTab_.Text = LocalizationUtils.GetString(resourceManager_, "ClientWorld_clientInfoLabel");

            generalInfoGrids_.LeftGrid.HeaderText = LocalizationUtils.GetString(resourceManager_, "ClientsWorld_GeneralPropertiesHeader");
            generalInfoGrids_.RightGrid.HeaderText = LocalizationUtils.GetString(resourceManager_, "ClientsWorld_ProductsPropertiesHeader");

            // The normal font is applied to the world, the tab control and the three context menus
            // so that localized text renders in one consistent font.
            Font = LocalizationUtils.NormalFont;
            clientInfoTabCtrl_.Font = LocalizationUtils.NormalFont;
            clientInfoTabCtrl_.LocalFont = LocalizationUtils.NormalFont;
            generalInfoTab_.LocalFont = LocalizationUtils.NormalFont;
            computerContextMenu_.Font = LocalizationUtils.NormalFont;
            deviceContextMenu_.Font = LocalizationUtils.NormalFont;
            domainQContextMenu_.Font = LocalizationUtils.NormalFont;

            // The OTP form localizes itself from the same resource manager, so it follows the
            // world's language.
            otpForm_.Localize(resourceManager_);

            // The suspension viewer receives both state captions up front and can show either one
            // without looking up resources again.
            localizedSuspensionStatusViewer_.SuspensionStatusActive =       
                LocalizationUtils.GetString(resourceManager_, "ClientWorld_suspentionStatusLbl_active");
            localizedSuspensionStatusViewer_.SuspensionStatusSuspended =
                LocalizationUtils.GetString(resourceManager_, "ClientWorld_suspentionStatusLbl_suspended");

            title_ = LocalizationUtils.GetString(resourceManager_, "ClientsWorld_Title");
        }

        /// <summary>
        /// Rebuilds the license-dependent parts of the UI from six feature flags read from
        /// licensingInfo. It clears the computer context menu and both combos first, so those are
        /// filled from scratch on each call. The policy and log submenus are added to without being
        /// cleared. For example, with only Encryptor licensed, the computer menu gets the three
        /// base items, separator1, OTP, both key grants, the separators, flush, move, delete,
        /// separator5 and auditor. The status combo then shows All, the four base statuses, a
        /// separator, and Encrypted and Not Encrypted.
        /// </summary>
        void UpdateLicense_(ILicensingInfo licensingInfo)
        {
            computerStatusCmb_.Items.Clear();
            computerContextMenu_.MenuItems.Clear();
            policyTypesCombo_.Items.Clear();
            
            // Each flag is looked up by the enum member's name, so the feature names in the
            // license must match the ApplicationFeatures member names exactly.
            bool portFeatureExists = licensingInfo.IsFeatureEnabled(ApplicationFeatures.Port.ToString());
            bool encryptionFeatureExists = licensingInfo.IsFeatureEnabled(ApplicationFeatures.Encryptor.ToString());
            bool discoveryFeatureExists = licensingInfo.IsFeatureEnabled(ApplicationFeatures.Discovery.ToString());
            bool cdFeatureExists = licensingInfo.IsFeatureEnabled(ApplicationFeatures.ConfigurationData.ToString());
            bool avFeatureExists = licensingInfo.IsFeatureEnabled(ApplicationFeatures.Antivirus.ToString());
            bool encPrivate = licensingInfo.IsFeatureEnabled(ApplicationFeatures.EncryptionForPC.ToString());

            // Update policy, collect logs and init OTP come first in every license. The
            // feature-gated items are inserted after them at fixed positions.
            computerContextMenu_.MenuItems.AddRange(new QMenuItem[] {updatePolicyGridMnu_,
                                            collectLogGridMnu_, initOTPGridMnu_});

            // Discovery rescan is only offered when Discovery is licensed, and it sits between the
            // base items and the OTP group.
            if (discoveryFeatureExists)
            {
                computerContextMenu_.MenuItems.Add(discoveryRescanGridMnu_);
            }

            computerContextMenu_.MenuItems.AddRange(new QMenuItem[] { separator1_, otpGridMnu_ });
            
            // Both key grants depend on Encryptor. The same flag also drives the
            // GrantOneTimeAccessKey feature's availability and the separatorHDEnc_ visibility
            // further down.
            if (encryptionFeatureExists)
            {
                computerContextMenu_.MenuItems.AddRange(new QMenuItem[] { 
                                                                    grantOneTimeAccessKey_,
                                                                    grantDataRecoveryKey_ });
            }

			// separatorHDEnc_ is always added, but it is hidden later unless encryption is
			// licensed. That avoids a doubled separator when the key grants are absent.
			computerContextMenu_.MenuItems.AddRange(new QMenuItem[] {
                                                        separatorHDEnc_,separator12_, flushGridMnu_, 
                                                        moveToVouGridMnu_, deleteGridMnu_,
														separator5_, auditorGridMnu_});
						

            // Each licensed product contributes an "effective" and a "computer" policy entry plus
            // its own trailing separator, in the order Protector, Encryptor, Inspector.
            if (portFeatureExists)
            {
                gridQContextMenuPolicies_.MenuItems.AddRange(new QMenuItem[] { 
                                                openPolicyProtectorEffective_, 
                                                openPolicyProtectorComputer_, 
                                                openPolicySeparator1_});
            }

            if (encryptionFeatureExists)
            {
                gridQContextMenuPolicies_.MenuItems.AddRange(new QMenuItem[] { 
                                                openPolicyEncryptorEffective_, 
                                                openPolicyEncryptorComputer_, 
                                                openPolicySeparator2_});
            }

            if (cdFeatureExists)
            {
                gridQContextMenuPolicies_.MenuItems.AddRange(new QMenuItem[] { 
                                                openPolicyInspectorEffective_, 
                                                openPolicyInspectorComputer_, 
                                                openPolicySeparator3_});
            }

            // Log submenus follow the same licensing order. Tampering logs are always added,
            // whatever is licensed.
            if (portFeatureExists)
            {
                gridQContextMenuLogs_.MenuItems.Add(gridQContextMenuLogsPortProtection_);
            }

            if (encryptionFeatureExists)
            {
                gridQContextMenuLogs_.MenuItems.Add(gridQContextMenuLogsEncryption_);
            }

            if (cdFeatureExists)
            {
                gridQContextMenuLogs_.MenuItems.Add(gridQContextMenuLogsDataSecurity_);
            }

            gridQContextMenuLogs_.MenuItems.Add(gridQContextMenuLogsTampering_);
            
            // All, the separator, Served, Not Served, Blocked and Unlicensed are always listed.
            // Pending, Approved and Locked Down appear only with EncryptionForPC.
            computerStatusCmb_.Items.Add(allEndpoints_);
            computerStatusCmb_.Items.Add(comboSeparator_);
            computerStatusCmb_.Items.Add(servedEndpoints_);
            computerStatusCmb_.Items.Add(notServedEndpoints_);
            computerStatusCmb_.Items.Add(blockedEndpoints_);
            computerStatusCmb_.Items.Add(UnlicensedEndpoints_);
            if(encPrivate)
            {
                computerStatusCmb_.Items.Add(PendingEndpoints_);
                computerStatusCmb_.Items.Add(ApprovedEndpoints_);
                computerStatusCmb_.Items.Add(LockedDownEndpoints_);
            }
            // The second separator and the Encrypted and Not Encrypted entries appear only with
            // Encryptor, so the second separator never shows without those two entries.
            if(encryptionFeatureExists)
            {
                computerStatusCmb_.Items.Add(comboSeparator1_);
                computerStatusCmb_.Items.Add(EncryptedEndpoints_);
                computerStatusCmb_.Items.Add(NotEncryptedEndpoints_);
            }

            // "All" is selected by default, so the grid starts unfiltered after the combo is
            // rebuilt.
            computerStatusCmb_.SelectedItem = allEndpoints_;

            // Combines the seven status flags into customizedFilter_. The encryption state
            // filters, Encrypted and Not Encrypted, are not part of this mask.
            customizedFilter_ = DomainGrid.Filter.Served | DomainGrid.Filter.NotServed |
                                        DomainGrid.Filter.Blocked | DomainGrid.Filter.Unlicensed |
                                        DomainGrid.Filter.Pending | DomainGrid.Filter.Approved |
                                        DomainGrid.Filter.LockedDown;

            // The handler is attached after the default selection is made, so assigning "All"
            // above does not reach the filter handler through this subscription.
            computerStatusCmb_.SelectedItemChanged += new EventHandler(computerStatusCmb_SelectedItemChanged_);
           
            // The policy-type combo gets "All" and a separator, then one entry per licensed
            // product. Mobile is tied to EncryptionForPC and ERAS to Antivirus.
            policyTypesCombo_.Items.Add(allPoliciesEndpoints_);
            policyTypesCombo_.Items.Add(policyTypesSeparator_);
            if(cdFeatureExists)
            {
                policyTypesCombo_.Items.Add(inspectorEndpoints_);
            }
            if(portFeatureExists)
            {
                policyTypesCombo_.Items.Add(protectorEndpoints_);
            }
            if(encryptionFeatureExists)
            {
                policyTypesCombo_.Items.Add(encryptorEndpoints_);
            }
            if(discoveryFeatureExists)
            {
                policyTypesCombo_.Items.Add(discoveryEndpoints_);
            }
            if(encPrivate)
            {
                policyTypesCombo_.Items.Add(mobileEndpoints_);
            }
            if(avFeatureExists)
            {
                policyTypesCombo_.Items.Add(erasEndpoints_);
            }
            policyTypesCombo_.SelectedItem = allPoliciesEndpoints_;
            // Both combos are wired to the same handler, so a change in either one goes through
            // the same filtering code.
            policyTypesCombo_.SelectedItemChanged += new EventHandler(computerStatusCmb_SelectedItemChanged_);

            // Visibility mirrors the submenu additions above, so a policy entry is shown only when
            // its product is licensed.
            openPolicyProtectorEffective_.Visible = portFeatureExists;
            openPolicyProtectorComputer_.Visible = portFeatureExists;
            openPolicyEncryptorEffective_.Visible = encryptionFeatureExists;
            openPolicyEncryptorComputer_.Visible = encryptionFeatureExists;
            openPolicyInspectorEffective_.Visible = cdFeatureExists;
            openPolicyInspectorComputer_.Visible = cdFeatureExists;

            // The feature is looked up by the same name as the FeatureAttribute on
            // GrantOneTimeAccessKey. Setting Available here ties that command to the Encryptor
            // license as well as to its menu item.
            Feature   sgaf = FeatureManager.GetFeature("GrantOneTimeAccessKey");
            sgaf.Available = encryptionFeatureExists;
            separatorHDEnc_.Visible = encryptionFeatureExists;
                      
            // The domain tree's filter comboboxes are shown only when EncryptionForPC is licensed,
            // matching the extra statuses added to the status combo.
            domainTree_.ShowFilterComboboxes = encPrivate;
        }

        /// <summary>
        /// Feature-attributed entry point that opens the OTP form for the host name that
        /// GetSelectedServedHostName_ returns for the current selection.
        /// </summary>
        [Caltavex.Utils.Platform.Features.FeatureAttribute("GetSuspendPassword")]
        public void GetSuspendPasswordForSelection()
        {
            ShowOTPForm_(GetSelectedServedHostName_());
        }
        
        /// <summary>
        /// Refreshes the Clients grid
        /// </summary>
        [Caltavex.Utils.Platform.Features.FeatureAttribute("RefreshClientWorld")]
        public void RefreshWorld()
        {
            RefreshWorld_();
        }

        /// <summary>
        /// Updates the policy of selected clients
        /// </summary>
        [Caltavex.Utils.Platform.Features.FeatureAttribute("UpdatePolicy")]
        public void UpdatePolicy()
        {
            // Reuses the domain tree's search dialog so that the user picks the target clients.
            // The dialog's captions, help topic and gateway option are reset on every call because
            // other commands configure the same dialog differently.
            SearchDialog searchDlg = domainTree_.GetSearchDialog();

            searchDlg.BackColor = PopupsBackColor;

            searchDlg.Text = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_UpdatePolicy");
            searchDlg.InfoString = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_UpdatePolicy_Info");
            searchDlg.UONotesString = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_UpdatePolicy_Note");
            searchDlg.HelpTopic = HelpTopics.ClientsWorld.UpdatePolicySelection;
            // Gateway search is enabled only when EncryptionForPC is licensed, in line with the
            // statuses and filters that UpdateLicense_ shows for that feature.
            searchDlg.EnableGatewaySearch =
                licenseInfo_.IsFeatureEnabled(ApplicationFeatures.EncryptionForPC.ToString());
            // The flags are OR-ed into one value, so a single notification asks each selected
            // client to refresh its policy, AV scan, activation, encryption, discovery and mobile
            // settings together.
            NotifyClients_(searchDlg,
                ClientNotifications.ePolicyUpdateRequest |
                ClientNotifications.eAvScanPolicyUpdateRequest |
                ClientNotifications.eUpdateActivationRequest |
                ClientNotifications.eUpdateEncryptionRequest |
                ClientNotifications.eUpdateDiscoveryRequest |
                ClientNotifications.eUpdateMobileRequest
                );
        }

        /// <summary>
        /// Collects logs of selected clients
        /// </summary>
        [Caltavex.Utils.Platform.Features.FeatureAttribute("CollectLogs")]
        public void CollectLogs()
        {
            // Same dialog flow as UpdatePolicy, but with log collection captions and help topic
            // and a request for both log types.
            SearchDialog searchDlg = domainTree_.GetSearchDialog();

            searchDlg.BackColor = PopupsBackColor;

            searchDlg.Text = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_CollectLogs");
            searchDlg.InfoString = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_CollectLogs_Info");
            searchDlg.UONotesString = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_CollectLogs_Note");
            searchDlg.HelpTopic = HelpTopics.ClientsWorld.CollectLogsSelection;
            searchDlg.EnableGatewaySearch = licenseInfo_.IsFeatureEnabled(ApplicationFeatures.EncryptionForPC.ToString());
            NotifyClients_(searchDlg,
                ClientNotifications.eCollectLogsRequest |
                ClientNotifications.eCollectLogsRequestPC
                );
        }

        /// <summary>
        /// Overload that skips the search dialog and notifies the clients whose keys are in dnPks
        /// directly. It sends the same two log flags as the dialog version.
        /// </summary>
        public void CollectLogs(uint[] dnPks)
        {
            NotifyClients_(dnPks,
                ClientNotifications.eCollectLogsRequest |
                ClientNotifications.eCollectLogsRequestPC
                );
        }

        /// <summary>
        /// Opens Auditor
        /// </summary>
        [Caltavex.Utils.Platform.Features.FeatureAttribute("AuditDevices")]
        public void AuditDevices()
        {
            // Passes an empty command line, so the auditor starts without extra arguments.
            Audit(string.Empty);
        }
        /// <summary>
        /// Static, so the auditor can be started without a ClientWorld instance. It only forwards
        /// the command line to StartAuditor_.
        /// </summary>
        public static void Audit(string commandLine)
        {
            StartAuditor_(commandLine);
        }

        /// <summary>
        /// Shows progress of recent tasks that were sent to Clients
        /// </summary>
        [Caltavex.Utils.Platform.Features.FeatureAttribute("ShowClientTasks")]
        public void ShowClientTasks()
        {
            try
            {
                // Refreshes the task list from the notifier's current progress before showing it,
                // so an already open window also gets fresh data.
                clientTasks_.UpdateTasks(domainMgr_.ClientNotifier.GetProgress());

                // Show is called only when the window is hidden, and BringToFront then raises it
                // in either case.
                if (clientTasks_.Visible == false)
                {
                    clientTasks_.Show();
                }

                clientTasks_.BringToFront();
            }
            catch (SOperationAbortedException ex)
            {
                // An aborted notifier operation is wrapped and routed to OperationAborted_.
                // BeginInvoke queues it on the UI thread when ShowClientTasks runs on another
                // thread, and otherwise it is handled inline.
                OperationAbortedEventArgs opa = new OperationAbortedEventArgs(ex);

                if (InvokeRequired)
                {
                    BeginInvoke(new OperationAbortedEventHandler(OperationAborted_), new object[] { this, opa });
                }
                else
                {
                    OperationAborted_(this, opa);
                }
            }
        }
        
        /// <summary>
        /// Exports the grid to XML.
        /// </summary>
        [Caltavex.Utils.Platform.Features.FeatureAttribute("ExportClients")]
        public void ExportClientsGrid()
        {
            try
            {
                // The cells formatter delegate lets ClientsCellsFormatter_ decide how each grid
                // cell is written, while START_ELEMENT and ROW_ELEMENT name the XML root and row
                // elements.
                CellsFormatter cf = new CellsFormatter(ClientsCellsFormatter_);
                using (ExportGridForm gridExportDlg = new ExportGridForm(domainGrid_.Grid, START_ELEMENT, ROW_ELEMENT, cf))
                {
                    gridExportDlg.BackColor = PopupsBackColor;
                    // The default file name is "Clients_" followed by today's date with '_' as the
                    // separator, so exports from different days get different names.
                    gridExportDlg.DefaultFileName = "Clients_" + TimingUtils.ToDateString(System.DateTime.Now, '_');
                    gridExportDlg.Text = LocalizationUtils.GetString(resourceManager_, "ExportGridForm_Title");
                    gridExportDlg.ShowDialog();
                }
            }
            catch (System.ObjectDisposedException)
            {
            }
            catch (System.Exception ex)
            {
                tracer_.Error(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Makes this world the active world.
        /// </summary>
        [Caltavex.Utils.Platform.Features.FeatureAttribute("ActivateClientWorld")]
        public void ActivateClientWorld()
        {
            // Feature entry point that makes this world the active one through the base Activate.
            Activate();
        }

        /// <summary>
        /// Grants a one-time access key.
        /// </summary>
        [Caltavex.Utils.Platform.Features.FeatureAttribute("GrantOneTimeAccessKey")]
        public void GrantOneTimeAccessKey()
        {
            // Casting null to string picks the string overload, so the key is granted without a
            // preset target.
            GrantOneTimeAccessKey((string)null);
        }



        /// <summary>
        /// Setting the color stores it and pushes it straight to the OTP form and the client tasks
        /// window. Search and export dialogs read the stored value each time they open.
        /// </summary>
        public Color PopupsBackColor
        {
            get { return popupsBackColor_; }
            set
            {
                popupsBackColor_ = value;
                otpForm_.BackColor = value;
                clientTasks_.BackColor = value;
            }
        }
    }
}
