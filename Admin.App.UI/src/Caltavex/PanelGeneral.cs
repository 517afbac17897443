/*
 * Implements the General page of the administration settings. It shows the organization id, the
 * cluster nodes in a grid, the directory provider type and name, the service credentials, an ERAS
 * address with an enable checkbox, and an alert destination list. Init reads the configuration and
 * settings manager, fills the grid and the ERAS controls, and then clears Dirty. Later edits set
 * Dirty again; CommitChanges writes the event actions, the ERAS address and the ERAS licensed
 * feature flag, and PostCommitChanges may start an ERAS sync and reports whether a restart is
 * needed. The ERAS entry appears as an extra grid row with no Tag, and a worker thread resolves
 * its IP and writes it back through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using Xceed.Grid;
using System.Resources;
using System.Net.Sockets;

using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Trace;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Domain;
using Caltavex.Common.Cluster;
using Caltavex.Common;
using Caltavex.Utils.Licensing;
using Caltavex.UI.Common.Controls.SecurityPolicy;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Utils.Resources;
using Caltavex.ErasIntegration;
using Caltavex.Protector.Admin.App.UI.Controls;
using HelpTopics = Caltavex.Protector.Admin.App.UI.Controls.HelpTopics;
using Caltavex.Protector.Admin.App.UI.Administration;

namespace Caltavex.Protector.Admin.App.UI
{
    public partial class PanelGeneral : UserControl, IAdministrationPanel
   {

        #region Fields


        #region Form Controls Fields

        /// <summary>
        /// Underlined copy of the control font, used by the help link; SetControlsFont_ rebuilds it
        /// whenever Font changes.
        /// </summary>
        private Font linkUnderlineFont_;

        #endregion Form Controls Fields

        #region Private Fields

        /// <summary>
        /// Set by Init. Nearly every method below calls through it, so those methods need Init to
        /// have run first.
        /// </summary>
        private ISettingsManager settingsManager_;
        private Caltavex.Utils.Config.IConfiguration configuration_;
        /// <summary>
        /// Taken from the settings manager in Init. Its ERAS feature flag decides the checkbox
        /// state at load and is compared with the checkbox at commit.
        /// </summary>
        private ILicensingInfo licensingInfo_;

        /// <summary>
        /// Address parsed from the stored erasIntegration setting in InitERASConfig_. It stays null
        /// when nothing was stored or parsing failed. Validate and PostCommitChanges compare it
        /// with the text box to detect an address change.
        /// </summary>
        private string initialERASAddress_;
        /// <summary>
        /// ERAS licensed state as read in InitERASConfig_. Validate uses it to skip revalidation,
        /// and PostCommitChanges uses it to decide on a sync.
        /// </summary>
        private bool initialERASEnabled_;
        /// <summary>
        /// Localized placeholder shown in the address box while ERAS is unchecked and no address is
        /// entered. When the box is checked again, this text is treated as no address and cleared.
        /// </summary>
        private string noERASDescription_;
        /// <summary>
        /// Shared between threads: the worker in AsyncValidateErasConnection_ writes it, and the UI
        /// thread reads it after the wait loop in ValidateERASConfig_.
        /// </summary>
        private bool erasValidationResult_;
        /// <summary>
        /// Set only when CommitChanges toggles the ERAS feature; this code only ever sets it to
        /// true. PostCommitChanges reports it.
        /// </summary>
        private bool restartNeeded_;

        /// <summary>
        /// Resource set for this page's strings. The constructor opens it before Localize_ reads
        /// from it.
        /// </summary>
        private readonly ResourceManager resourceManager_;
        #endregion Private Fields

        #endregion Fields

        #region Constants and constant fields

        /// <summary>
        /// Lower bound for the Name column when OnGridServersResize_ gives it the remaining width.
        /// </summary>
        private const int MIN_COLUMN_WIDTH = 100;
        /// <summary>
        /// Separate resource set, opened on each double-click to localize the cluster node dialog.
        /// </summary>
        private const string LOCALIZATION_RESOURCE = "UI.Common.Strings";

        /// <summary>
        /// Column keys used both to create the grid columns and to index cells, so any rename must
        /// change both uses together.
        /// </summary>
        private static class Columns
        {
            public const string NAME = "Name";
            public const string TYPE = "Type";
            public const string ROLE = "Role";
            public const string IP = "IP";
            public const string LAST_HANDSHAKE = "LastHandshake";
        }
        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString. The values are lookup keys, not
        /// display text.
        /// </summary>
        private static class Strings
        {
            public const string GENERAL_GROUP = "PanelGeneral_gbGeneral";
            public const string DOMAIN_GROUP = "PanelGeneral_gbDomain";
            public const string CREDENTIALS_GROUP = "PanelGeneral_gbCredentials";
            public const string CREDENTIALS_LABEL = "PanelGeneral_lblCredentials";
            public const string EXPLAIN_CREDENTIALS = "PanelGeneral_lblExplainCredentials";
            public const string DOMAIN_NAME = "PanelGeneral_lblDomainName";
            public const string DOMAIN_NAME_ENTIRE_ORG = "PanelGeneral_lblDomainNameEntireOrganization";
            public const string DOMAIN_TYPE = "PanelGeneral_lblDomainType";
            public const string DOMAIN_TYPE_AD = "PanelGeneral_lblDomainTypeAD";
            public const string DOMAIN_TYPE_ED = "PanelGeneral_lblDomainTypeED";
            public const string DOMAIN_TYPE_UNKNOWN = "PanelGeneral_lblDomainTypeUnknown";
            public const string CHANGE_PROVIDER = "PanelGeneral_btnChangeProvider";
            public const string CHANGE_CREDENTIALS = "PanelGeneral_btnChangeCredentials";
            public const string USER_VALIDATION_FAILED = "PanelGeneral_UserValidationFailed";
            public const string USER_VALIDATION_FAILED_CAPTION = "PanelGeneral_UserValidationFailed_Caption";
            public const string USER_CREATION_FAILED = "PanelGeneral_UserCreationFailed";
            public const string USER_CREATION_FAILED_CAPTION = "PanelGeneral_UserCreationFailed_Caption";
            public const string USER_CREATION_SUCCEEDED = "PanelGeneral_UserCreationSucceeded";
            public const string USER_CREATION_SUCCEEDED_CAPTION = "PanelGeneral_UserCreationSucceeded_Caption";
            public const string SERVERS_LABEL = "PanelGeneral_lblServers";
            public const string ORGANIZATION_ID = "PanelGeneral_lblOrganizationId";
            public const string NAME_COLUMN = "PanelGeneral_gridServers_Name";
            public const string TYPE_COLUMN = "PanelGeneral_gridServers_Type";
            public const string ROLE_COLUMN = "PanelGeneral_gridServers_Role";
            public const string IP_COLUMN = "PanelGeneral_gridServers_IP";            
            public const string HANDSHAKE_COLUMN = "PanelGeneral_gridServers_LastHandshake";
            public const string MOBILE_NODE_TYPE = "PanelGeneral_gridServers_MobileNodeType";
            public const string MOBILE_NODE_ROLE = "PanelGeneral_gridServers_MobileNodeRole";
            public const string MANAGEMENT_NODE_TYPE = "PanelGeneral_gridServers_ManagementNodeType";
            public const string MANAGEMENT_NODE_ROLE = "PanelGeneral_gridServers_ManagementNodeRole";
            public const string INVALID_USER_NAME = "PanelGeneral_InvalidUserName";
            public const string NOT_LOCAL_ADMIN = "PanelGeneral_NotLocalAdmin";
            public const string DELETED_MAIL_SENDER_USED = 
                "PanelAlerts_Errors_DeletedMailSenderUsed";
            public const string ALERT_DEST_TITLE = "AlertDestinationsForm_Title";   
            public const string ALERT_DEST_REP_CAPTION = "gbAlertDestinationsRepository_Caption";   

            public const string ALERT_DEST_REP_NEW = "gbAlertDestinationsRepository_btnNewAlertDestination_Text";
            public const string ALERT_DEST_REP_EDIT = "gbAlertDestinationsRepository_btnEditAlertDestination_Text";
            public const string ALERT_DEST_REP_DELETE = "gbAlertDestinationsRepository_btnDeleteAlertDestination_Text";

            public const string VALIDATE_ERAS = "PanelGeneral_btnValidateERAS";
            public const string ERAS_GROUP = "PanelGeneral_gbERAS";
            public const string ERAS_NODE_ROLE = "PanelGeneral_gridServers_ERASNodeRole";
            public const string ERAS_NODE_TYPE = "PanelGeneral_gridServers_ERASNodeType";
            public const string ERAS_ENABLED = "PanelGeneral_cbERASEnabled";
            public const string NO_ERAS_DESCRIPTION = "PanelGeneral_NoERAS_Description";
            public const string ERAS_VALIDATION_FAILED = "PanelGeneral_ERAS_Validation_Failed";
            public const string ERAS_VALIDATION_FAILED_TITLE = "PanelGeneral_ERAS_Validation_Failed_Title";
            public const string ERAS_VALIDATION_SUCCEEDED = "PanelGeneral_ERAS_Validation_Succeeded";
            public const string ERAS_VALIDATION_SUCCEEDED_TITLE = "PanelGeneral_ERAS_Validation_Succeeded_Title";
        }
        #endregion Constants and constant fields

        private readonly Tracer tracer_ = TracerFactory.GetTracer(typeof(PanelGeneral));
        /// <summary>
        /// Columns are added before Localize_ because Localize_ indexes them by key to set their
        /// titles. Assigning Font afterwards raises OnFontChanged, which applies the font to the
        /// group boxes and rebuilds the underlined link font. The help topic set in the designer
        /// for the link is then replaced.
        /// </summary>
        public PanelGeneral()
        {
            //create the form controls
            InitializeComponent();

            ControlUtils.SetGridStyle(gridServers_);

            gridServers_.Columns.Add(new Column(Columns.NAME, typeof(string)));
            gridServers_.Columns.Add(new Column(Columns.TYPE, typeof(string)));
            gridServers_.Columns.Add(new Column(Columns.ROLE, typeof(string)));
            gridServers_.Columns.Add(new Column(Columns.IP, typeof(string)));
            gridServers_.Columns.Add(new Column(Columns.LAST_HANDSHAKE, typeof(DateTime)));
            gridServers_.Resize += OnGridServersResize_;

            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            Localize_();
            
            this.Font = LocalizationUtils.NormalFont;
            lblCredentialsText_.Font = LocalizationUtils.NormalFont;
            lblDomainNameText_.Font = LocalizationUtils.NormalFont;
            linkUnderlineFont_ = new Font(this.Font, FontStyle.Underline);
            lblExplainCredentials_.HelpTopic =
                Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.ServerCredentialsLink;
        }

        #region IAdministrationPanel Members

        /// <summary>
        /// Raised with the current EventActionManager when the alert destination list changes.
        /// Without a subscriber, the change is recorded only through Dirty.
        /// </summary>
        public event Caltavex.Protector.Admin.App.UI.UpdateEventActionManagerDelegate OnUpdateEventActionManager;

        #region Properties

        /// <summary>
        /// Set by any user edit on the page and cleared at the end of Init. CommitChanges does
        /// nothing while it is false.
        /// </summary>
        public bool Dirty { get; private set; }

        /// <summary>
        /// Indicates whether the Domain provider has been changed (disconnected from one ED and connected to another)
        /// </summary>
        public bool DomainProviderChanged { get; private set; }
        
        /// <summary>
        /// Public to write but private to read. Init fills it from the settings manager; it is then
        /// handed to the alert destination control, saved in CommitChanges and sent with
        /// OnUpdateEventActionManager.
        /// </summary>
        public EventActionManager EventActionManager { private get; set; }
        

        #endregion Properties

        /// <summary>
        /// Saves in a fixed order: the event actions, then the ERAS address, then the ERAS licensed
        /// feature flag. A DeletedAlertSender error only shows a message and lets the ERAS steps
        /// run; any other failure while saving event actions propagates. If ERAS is checked but the
        /// address is neither a valid IP address nor a host name, the method returns after the
        /// event actions, so neither the address nor the flag is written.
        /// </summary>
        public void CommitChanges()
        {
            if (!Dirty) return;

            // save the event actions
            try
            {
                settingsManager_.SetEventActions(EventActionManager);
            }
            catch (SOperationAbortedException ex)
            {
                //if error means that the mail sender settings for SMTP 
                // was deleted during the time the page was editable
                // so this settings were lost and set to default
                if (ex.Error == Errors.DeletedAlertSender)
                {
                    string message = LocalizationUtils.GetString(
                            resourceManager_ ,Strings.DELETED_MAIL_SENDER_USED);
                    string title = LocalizationUtils.GetString(resourceManager_,Strings.ALERT_DEST_TITLE);
                    MessageBoxUtils.ShowError(message, title);
                }
                else
                {
                    throw;
                }
            }
           
            #region ERAS management
            if (cbERASEnabled_.Checked && PortUtils.IsValidIPAddress(tbERASAddress_.Text) == false
                && PortUtils.IsValidHostName(tbERASAddress_.Text) == false) return;
                
            // The stored address is replaced only while ERAS is checked. Unchecking leaves the
            // previous erasIntegration value in place; the step below then only turns the feature
            // off.
            if (cbERASEnabled_.Checked)
            {
                ErasIntegrationConfig erasConfig = new ErasIntegrationConfig();
                erasConfig.Address = tbERASAddress_.Text;
                try
                {
                    // The write happens under the configuration's modification lock, which the
                    // finally block releases even if the assignment throws.
                    configuration_.AcquireModificationLock();
                    configuration_["erasIntegration"] = erasConfig.ToString();
                }
                finally
                {
                    configuration_.ReleaseModificationLock();
                }
            }

			// The licensed state is compared with the checkbox so the feature is toggled, and a
			// restart requested, only on a real change. For example, licensed false with the box
			// checked toggles the feature to true and sets restartNeeded_.
			bool enabled = licensingInfo_.IsFeatureEnabled(ApplicationFeatures.ERAS.ToString());
			if (enabled != cbERASEnabled_.Checked)
			{
				settingsManager_.ToggleLicensedFeature(ApplicationFeatures.ERAS, cbERASEnabled_.Checked);
				restartNeeded_ = true;
			}
            #endregion
        }

        /// <summary>
        /// Starts an ERAS sync when ERAS is checked and either it was not enabled at load or the
        /// address differs from the one loaded. For example, enabled at load with an unchanged
        /// address skips the sync. The restart flag comes from CommitChanges.
        /// </summary>
        public void PostCommitChanges(out bool restartNeeded)
        {
            if (initialERASEnabled_ == false || tbERASAddress_.Text != initialERASAddress_)
            {
                if (cbERASEnabled_.Checked)
                {
                    settingsManager_.RunERASSync();
                }
            }

            restartNeeded = restartNeeded_;

        }



        public AdministrationSettingsPages PageId
        {
            get { return AdministrationSettingsPages.General; }
        }

        /// <summary>
        /// Always asks for errors to be shown. An ERAS setup that was enabled at load with an
        /// unchanged address passes without contacting ERAS. Otherwise ValidateERASConfig_ decides:
        /// it passes when ERAS is unchecked, and it may block the UI while it tests the connection.
        /// On success it also adds or refreshes the ERAS grid row.
        /// </summary>
        public bool Validate(out bool showErrors, out ICollection<string> validationErrorStrings)
        {
            showErrors = true;
            validationErrorStrings = new List<string>();


            if (initialERASEnabled_ && initialERASAddress_ == tbERASAddress_.Text) return true;
            if (ValidateERASConfig_()) return true;

            validationErrorStrings.Add(LocalizationUtils.GetString(
                    resourceManager_ ,Strings.ERAS_VALIDATION_FAILED));
                return false;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null settings manager or configuration. The grid is
        /// filled before InitERASConfig_ because PopulateClusterNodesGrid_ clears all rows and
        /// would drop the ERAS row that InitERASConfig_ adds. Dirty is cleared only after
        /// InitERASConfig_, since its Text and Checked assignments run the change handlers that set
        /// Dirty.
        /// </summary>
        public void Init(ISettingsManager settingMgr,
            Utils.Config.IConfiguration configuration,
            IDomainManager domainManager,
            DomainTreeLogic treeLogic
            )
        {
            if (settingMgr == null)
            {
                throw new ArgumentNullException("settingMgr");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            settingsManager_ = settingMgr;
            configuration_ = configuration;
            licensingInfo_ = settingsManager_.LicensingInfo;

            EventActionManager = settingsManager_.EventActionManager;

            // Values are read by key and cast to string. The credentials label joins domain and
            // user with a backslash; for example, domain DOM and user svc show as DOM\svc.
            lblOrganizationIdText.Text = (string)configuration_["organizationId"];
            lblCredentialsText_.Text = (string)configuration_["domainUserDomain"] + @"\" +
                                        (string)configuration_["domainUserName"];
            SetDomainTypeAndName_();
            DomainProviderChanged = false;

            PopulateClusterNodesGrid_();

            InitERASConfig_();

            Dirty = false;

            // init the alertDestinationsControl
            alertDestinationsControl.Initialize(settingsManager_, EventActionManager);

        }
       

        public string HelpTopic
        {
            get
            {
                return HelpTopics.CommonAppControls.Administration.GeneralPanel;
            }
        }


        #endregion IAdministrationPanel

        #region Methods

        #region Private UI population methods

        /// <summary>
        /// Fills all captions from resourceManager_, then evens out the button widths in each group
        /// once their text is set, since the widths depend on the localized text. The alert
        /// destination control gets a fixed width, is resized to the server grid's client width,
        /// and is moved to the grid's left edge so the two lists line up.
        /// </summary>
        private void Localize_()
        {
            gbGeneral_.Text = LocalizationUtils.GetString(resourceManager_, Strings.GENERAL_GROUP);
            gbDomain.Text = LocalizationUtils.GetString(resourceManager_, Strings.DOMAIN_GROUP);
            gbCredentials.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.CREDENTIALS_GROUP);
            gbERAS_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ERAS_GROUP);
            lblServers.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.SERVERS_LABEL);
            lblOrganizationId.Text = LocalizationUtils.GetString(resourceManager_, Strings.ORGANIZATION_ID);

            lblCredentials.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.CREDENTIALS_LABEL);
            lblExplainCredentials_.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.EXPLAIN_CREDENTIALS);
            lblDomainName_.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.DOMAIN_NAME);
            lblDomainType_.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.DOMAIN_TYPE);
            btnChangeProvider_.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.CHANGE_PROVIDER);
            btnChangeCredentials_.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.CHANGE_CREDENTIALS);
            btnValidateERAS_.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.VALIDATE_ERAS);

            Caltavex.UI.Common.Controls.Layout.LayoutXPButton.SetButtonsWidthToMax(btnChangeProvider_, btnChangeCredentials_, btnValidateERAS_);

            cbERASEnabled_.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.ERAS_ENABLED);
            noERASDescription_ = LocalizationUtils.GetString(resourceManager_, Strings.NO_ERAS_DESCRIPTION);

            gridServers_.Columns[Columns.NAME].Title = LocalizationUtils.GetString(resourceManager_ ,Strings.NAME_COLUMN);
            gridServers_.Columns[Columns.TYPE].Title = LocalizationUtils.GetString(resourceManager_ ,Strings.TYPE_COLUMN);
            gridServers_.Columns[Columns.ROLE].Title = LocalizationUtils.GetString(resourceManager_ ,Strings.ROLE_COLUMN);
            gridServers_.Columns[Columns.IP].Title = LocalizationUtils.GetString(resourceManager_ ,Strings.IP_COLUMN);
            gridServers_.Columns[Columns.LAST_HANDSHAKE].Title = LocalizationUtils.GetString(resourceManager_, Strings.HANDSHAKE_COLUMN);


            gbAlertDestination.Text = LocalizationUtils.GetString(
                resourceManager_,Strings.ALERT_DEST_REP_CAPTION);

            
            btnNewAlertDestination.Text = LocalizationUtils.GetString(
                resourceManager_,Strings.ALERT_DEST_REP_NEW);
            btnEditAlertDestination.Text = LocalizationUtils.GetString(
                resourceManager_,Strings.ALERT_DEST_REP_EDIT);
            btnDeleteAlertDestination.Text = LocalizationUtils.GetString(
                resourceManager_,Strings.ALERT_DEST_REP_DELETE);
            Caltavex.UI.Common.Controls.Layout.LayoutXPButton.SetButtonsWidthToMax(
                btnNewAlertDestination, btnEditAlertDestination, btnDeleteAlertDestination);
            
            alertDestinationsControl.Size = new Size(
                575, alertDestinationsControl.ClientRectangle.Height);
            alertDestinationsControl.SetWidth(gridServers_.ClientRectangle.Width);
            alertDestinationsControl.Location = new Point(
                gridServers_.Location.X, alertDestinationsControl.Location.Y);
           
           
        }

        /// <summary>
        /// Rebuilds the grid from the settings manager, so any ERAS row added earlier is removed.
        /// Each row keeps its ClusterNode in the row Tag and the role enum in the Role cell's Tag.
        /// GetERASNodeRow_ relies on cluster rows having a non-null Tag, and GetHelpTopicFromRole_
        /// reads the role Tag. Every cell gets the double-click handler that opens the node dialog.
        /// </summary>
        private void PopulateClusterNodesGrid_()
        {
            gridServers_.DataRows.Clear();

            // init the grid again
            foreach (ClusterNode node in settingsManager_.GetAllClusterNodes())
            {
                string role = null;
                string type = null;
                GetRoleAndType_(node, out role, out type);

                DataRow dr = gridServers_.DataRows.AddNew();

                dr.BeginEdit();

                dr.Cells[Columns.NAME].Value = node.Name;
                dr.Cells[Columns.NAME].ErrorDescription = node.Name;
                dr.Cells[Columns.TYPE].Value = type;
                dr.Cells[Columns.ROLE].Value = role;
                dr.Cells[Columns.ROLE].Tag = node.Role;
                dr.Cells[Columns.IP].Value = node.IP;
                dr.Cells[Columns.LAST_HANDSHAKE].Value = node.Timestamp;
                dr.Tag = node;
                foreach (DataCell cell in dr.Cells)
                {
                    cell.DoubleClick += OnServerGridDoubleClick_;
                }

                dr.EndEdit();
            }
        }

        #endregion

        #region Private Event handlers
        /// <summary>
        /// Callback for the change-user dialog; returns true when the settings manager accepts the
        /// account. On failure, a non-interactive call returns false with no message. An
        /// interactive call shows a specific message for an invalid user name or a user who is not
        /// a local administrator, and a generic message with the exception text otherwise. The
        /// exact-type check sends subclasses of SOperationAbortedException to the generic message.
        /// </summary>
        private Boolean ValidateUserSettings_(string domain, string userName, string password, bool interactive, object additionalData)
        {

            try
            {
                // Potentially throws exceptions
                settingsManager_.ValidateDomainUserAccount(domain, userName, password);
            }
            catch (Exception ex)
            {
                if (false == interactive) return false;

                if (ex.GetType() == typeof(SOperationAbortedException))
                {
                    // Try to give a more specific and informative error about the cause of the failure 
                    SOperationAbortedException opException = (SOperationAbortedException)ex;
                    if (opException.Error == Errors.DomainUserNameInvalid)
                    {
                        string message = LocalizationUtils.GetString(resourceManager_ ,Strings.INVALID_USER_NAME);
                        string caption = LocalizationUtils.GetString(resourceManager_ ,Strings.USER_VALIDATION_FAILED_CAPTION);
                        MessageBoxUtils.ShowError(message, caption);
                        return false;
                    }
                    else if (opException.Error == Errors.UserNotLocalAdministrator)
                    {
                        string message = LocalizationUtils.GetString(resourceManager_,Strings.NOT_LOCAL_ADMIN);
                        string caption = LocalizationUtils.GetString(resourceManager_ ,Strings.USER_VALIDATION_FAILED_CAPTION);
                        MessageBoxUtils.ShowError(message, caption);
                        return false;
                    }
                }
                MessageBoxUtils.ShowError(LocalizationUtils.GetString(
                    resourceManager_ ,Strings.USER_VALIDATION_FAILED ,ExceptionUtils.GetMessage(ex)),
                                         LocalizationUtils.GetString(resourceManager_ ,Strings.USER_VALIDATION_FAILED_CAPTION));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Callback for the change-user dialog that creates the account and reports success or
        /// failure in a message box. The parameters arrive as user name, password, domain and are
        /// passed on as domain, user name, password. Any exception becomes an error message and a
        /// false result.
        /// </summary>
        private Boolean CreateUser_(string userName, string password, string domain)
        {
            try
            {
                // Potentially throws exceptions
                settingsManager_.CreateDomainUserAccount(domain, userName, password);
                MessageBoxUtils.ShowInformation(
                    LocalizationUtils.GetString(resourceManager_ ,Strings.USER_CREATION_SUCCEEDED),
                    LocalizationUtils.GetString(resourceManager_ ,Strings.USER_CREATION_SUCCEEDED_CAPTION));
            }
            catch (Exception ex)
            {
                MessageBoxUtils.ShowError(
                   LocalizationUtils.GetString(
                    resourceManager_ ,Strings.USER_CREATION_FAILED ,ExceptionUtils.GetMessage(ex)),
                      LocalizationUtils.GetString(resourceManager_ ,Strings.USER_CREATION_FAILED_CAPTION));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Opens the change-user dialog prefilled from the configuration, with the two callbacks
        /// above. Cancelling returns with nothing changed. On OK, the user name, domain and
        /// password are written under the modification lock, the label is refreshed from the stored
        /// values, and the page becomes dirty.
        /// </summary>
        private void OnChangeCredentialsClick_(object sender, EventArgs e)
        {
            using (Caltavex.UI.Common.Controls.SecurityPolicy.ChangeUserForm changeUserForm = new Caltavex.UI.Common.Controls.SecurityPolicy.ChangeUserForm(false))
            {
                changeUserForm.Font = this.Font;
                changeUserForm.BackColor = this.BackColor;
                changeUserForm.ValidateFunction = ValidateUserSettings_;
                changeUserForm.CreateFunction = CreateUser_;
                changeUserForm.UserName = (string)configuration_["domainUserName"];
                changeUserForm.Domain = (string)configuration_["domainUserDomain"];

                if (changeUserForm.ShowDialog(this) != DialogResult.OK) return;

                configuration_.AcquireModificationLock();
                configuration_["domainUserName"] = changeUserForm.UserName;
                configuration_["domainUserDomain"] = changeUserForm.Domain;
                configuration_["domainUserPassword"] = changeUserForm.Password;
                configuration_.ReleaseModificationLock();
            }

            lblCredentialsText_.Text = (string)configuration_["domainUserDomain"] + @"\" +
                                        (string)configuration_["domainUserName"];
            this.Dirty = true;
        }

        /// <summary>
        /// Applies the current font to the two group boxes and rebuilds the underlined link font
        /// from it; called from OnFontChanged.
        /// </summary>
        private void SetControlsFont_()
        {
            gbGeneral_.Font = this.Font;
            gbCredentials.Font = this.Font;
            linkUnderlineFont_ = new Font(this.Font, FontStyle.Underline);
            lblExplainCredentials_.Font = linkUnderlineFont_;

        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            SetControlsFont_();
        }

        /// <summary>
        /// Parses the directoryProviderXml setting, using the tracer, and hands the result to the
        /// overload below.
        /// </summary>
        private void SetDomainTypeAndName_()
        {
            DirectoryProviderConfig config = new DirectoryProviderConfig(
                (string)configuration_["directoryProviderXml"],
                tracer_);

            SetDomainTypeAndName_(config);
        }

        /// <summary>
        /// ED shows the base DN through LdapUtils.ExtractTypeLessName, and AD shows the naming
        /// context. Either falls back to the entire-organization text when that value is null or
        /// empty. None shows the unknown type with an empty name, and any other provider type
        /// leaves both labels unchanged.
        /// </summary>
        private void SetDomainTypeAndName_(DirectoryProviderConfig config)
        {
            switch (config.ProviderType)
            {
                case DirectoryProviderType.ED:

                    lblDomainTypeText_.Text = LocalizationUtils.GetString(resourceManager_,Strings.DOMAIN_TYPE_ED);                    
                    lblDomainNameText_.Text = !string.IsNullOrEmpty(config.BaseDn)
                        ? LdapUtils.ExtractTypeLessName(config.BaseDn)
                        : LocalizationUtils.GetString(resourceManager_ ,Strings.DOMAIN_NAME_ENTIRE_ORG);
                    break;

                case DirectoryProviderType.AD:

                    lblDomainTypeText_.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.DOMAIN_TYPE_AD);

                    lblDomainNameText_.Text = !string.IsNullOrEmpty(config.NamingContext)
                        ? config.NamingContext
                        : LocalizationUtils.GetString(resourceManager_ ,Strings.DOMAIN_NAME_ENTIRE_ORG);
                  
                    break;

                case DirectoryProviderType.None:

                    lblDomainTypeText_.Text = LocalizationUtils.GetString(resourceManager_ ,Strings.DOMAIN_TYPE_UNKNOWN);
                    lblDomainNameText_.Text = string.Empty;
                    break;
            }

        }

        /// <summary>
        /// The three buttons forward to the alert destination control; resulting changes come back
        /// through OnAlertDestinationsChanged_.
        /// </summary>
        private void OnNewAlertDestinationClick_(object sender, EventArgs e)
        {
            alertDestinationsControl.AddNew();
        }

        private void OnEditAlertDestinationClick_(object sender, EventArgs e)
        {
            alertDestinationsControl.Edit();

        }

        private void OnDeleteAlertDestinationClick_(object sender, EventArgs e)
        {
            alertDestinationsControl.Delete();
        }
        /// <summary>
        /// Edit and Delete follow what the control reports for the current selection.
        /// </summary>
        private void OnAlertDestinationsSelectionChanged_(object sender, AlertDestinationsControlEventArgs e)
        {
            btnEditAlertDestination.Enabled = e.CanEdit;
            btnDeleteAlertDestination.Enabled = e.CanDelete;

        }

        /// <summary>
        /// Passes the shared EventActionManager to any subscriber and marks the page dirty, so
        /// CommitChanges saves the event actions.
        /// </summary>
        private void OnAlertDestinationsChanged_(object sender, EventArgs e)
        {
            if (OnUpdateEventActionManager != null)
            {
                OnUpdateEventActionManager(EventActionManager);				
            }
            
            Dirty = true;
        }


        #region Server Grid handlers

        //handles resize of the gridServers_ in order to set the columns widths.
        private void OnGridServersResize_(object sender, EventArgs e)
        {
            // Four columns get their fitted width, and Name takes the rest less 5 pixels but never
            // less than MIN_COLUMN_WIDTH. For example, a client width of 624 with fitted widths
            // 80, 90, 100 and 130 leaves 624-400-5 = 219 for Name. At a client width of 300 the
            // difference is negative, so Name gets 100.
            gridServers_.Columns[Columns.TYPE].Width = gridServers_.Columns[Columns.TYPE].GetFittedWidth();
            gridServers_.Columns[Columns.ROLE].Width = gridServers_.Columns[Columns.ROLE].GetFittedWidth();
            gridServers_.Columns[Columns.IP].Width = gridServers_.Columns[Columns.IP].GetFittedWidth();
            gridServers_.Columns[Columns.LAST_HANDSHAKE].Width = gridServers_.Columns[Columns.LAST_HANDSHAKE].GetFittedWidth();

            gridServers_.Columns[Columns.NAME].Width = Math.Max(MIN_COLUMN_WIDTH, gridServers_.ClientRectangle.Width -
                gridServers_.Columns[Columns.TYPE].Width -
                gridServers_.Columns[Columns.ROLE].Width -
                gridServers_.Columns[Columns.IP].Width -
                gridServers_.Columns[Columns.LAST_HANDSHAKE].Width - 5);
        }

        /// <summary>
        /// Maps a node role to localized role and type strings. An unknown role is traced as a
        /// warning and both strings become empty, so the row still appears with blank cells.
        /// </summary>
        private void GetRoleAndType_(ClusterNode node, out string role, out string type)
        {
            switch (node.Role)
            {
                case ClusterNodeRole.ManagementNodeRole:
                    role = LocalizationUtils.GetString(
                        resourceManager_ ,Strings.MANAGEMENT_NODE_ROLE);
                    type = LocalizationUtils.GetString(
                        resourceManager_ ,Strings.MANAGEMENT_NODE_TYPE);
                    break;

                case ClusterNodeRole.MobileNodeRole:
                    role = LocalizationUtils.GetString(
                        resourceManager_ ,Strings.MOBILE_NODE_ROLE);
                    type = LocalizationUtils.GetString(
                        resourceManager_ ,Strings.MOBILE_NODE_TYPE);
                    break;

                default:
                    tracer_.Warning("Invalid cluster node role: {0}", node.Role.ToString());
                    role = type = String.Empty;
                    break;
            }
        }

        /// <summary>
        /// Runs the same check as Validate and reports the result in a message box; an unchecked
        /// ERAS box counts as success.
        /// </summary>
        private void OnValidateERASButtonClick_(object sender, EventArgs e)
        {
            if (ValidateERASConfig_())
            {
                MessageBox.Show(this,
                                LocalizationUtils.GetString(resourceManager_ ,Strings.ERAS_VALIDATION_SUCCEEDED),
                                LocalizationUtils.GetString(resourceManager_ ,Strings.ERAS_VALIDATION_SUCCEEDED_TITLE),
                                MessageBoxButtons.OK, MessageBoxIcon.None);
                return;
            }
            MessageBox.Show(this,
                            LocalizationUtils.GetString(resourceManager_ ,Strings.ERAS_VALIDATION_FAILED),
                            LocalizationUtils.GetString(resourceManager_ ,Strings.ERAS_VALIDATION_FAILED_TITLE),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Keeps the address box and placeholder in step with the checkbox. Unchecked with no text
        /// shows the placeholder. Checked with the placeholder clears it, which raises TextChanged.
        /// Otherwise the validate button state is recomputed directly. The grid is then rebuilt,
        /// which removes the ERAS row until a successful validation adds it back.
        /// </summary>
        private void OnERASEnabledCheckedChanged_(object sender, EventArgs e)
        {
            tbERASAddress_.Enabled = cbERASEnabled_.Checked;
            if (cbERASEnabled_.Checked == false && String.IsNullOrEmpty(tbERASAddress_.Text))
            {
                tbERASAddress_.Text = noERASDescription_;
            }
            else
            {
                if (cbERASEnabled_.Checked && tbERASAddress_.Text == noERASDescription_)
                {
                    tbERASAddress_.Text = String.Empty;
                }
                else
                {
                    OnERASAddressTextChanged_(null, EventArgs.Empty);
                }

            }

            PopulateClusterNodesGrid_();
            Dirty = true;
        }

        /// <summary>
        /// Enables the validate button only while ERAS is checked and the box has text. Any text
        /// change, including one made in code, marks the page dirty.
        /// </summary>
        private void OnERASAddressTextChanged_(object sender, EventArgs e)
        {
            btnValidateERAS_.Enabled = cbERASEnabled_.Checked && String.IsNullOrEmpty(tbERASAddress_.Text) == false;
            Dirty = true;
        }

        /// <summary>
        /// The sender is the clicked DataCell. Its row holds the ClusterNode in Tag plus the
        /// localized type and role text, which the dialog receives along with a help topic chosen
        /// from the role.
        /// </summary>
        private void OnServerGridDoubleClick_(object sender, EventArgs eventArgs)
        {
            ResourceManager rm =
                LocalizationUtils.OpenResource(LOCALIZATION_RESOURCE);
            CellRow row = ((DataCell)sender).ParentRow;
            using (ClusterNodeDialog form = new ClusterNodeDialog())
            {
                form.Init(configuration_, row.Tag as ClusterNode);
                form.Localize(rm, row.Cells[Columns.TYPE].Value as string, row.Cells[Columns.ROLE].Value as string);
                form.HelpTopic = GetHelpTopicFromRole_(row);
                form.ShowDialog();
            }           
        }

        /// <summary>
        /// Reads the role enum that PopulateClusterNodesGrid_ stored in the Role cell's Tag; only
        /// management and mobile roles have a help topic. The ERAS row never reaches here, because
        /// its cells get no double-click handler.
        /// </summary>
        private static string GetHelpTopicFromRole_(CellRow row)
        {
            ClusterNodeRole role = (ClusterNodeRole)row.Cells[Columns.ROLE].Tag;
            switch (role)
            {
                case ClusterNodeRole.ManagementNodeRole:
                    return Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.ServerComponent;
                case ClusterNodeRole.MobileNodeRole:
                    return Caltavex.Protector.Admin.App.UI.Controls.HelpTopics.CommonAppControls.Administration.GatewayMobileComponent;
                default:
                    throw new NotImplementedException(role.ToString());
            }
        }


        #endregion
        #region ERAS management
        /// <summary>
        /// Returns true at once when ERAS is unchecked. Returns false for an empty address or one
        /// that is neither an IP address nor a host name. Otherwise the connection test runs on a
        /// background thread while this thread polls it, so the caller waits but the UI keeps
        /// processing messages. On success the config gets the current UTC time as its last
        /// handshake, and the ERAS grid row is added or refreshed.
        /// </summary>
        private bool ValidateERASConfig_()
        {
            if (!cbERASEnabled_.Checked) return true;
            
            if (string.IsNullOrEmpty(tbERASAddress_.Text)) return false;
                
            if (PortUtils.IsValidIPAddress(tbERASAddress_.Text) == false
                && PortUtils.IsValidHostName(tbERASAddress_.Text) == false) return false;

            ErasIntegrationConfig erasConfig = new ErasIntegrationConfig();
            try
            {
                erasConfig.Address = tbERASAddress_.Text;
                tbERASAddress_.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
                // Reset before the worker starts; the worker only ever sets it to false.
                erasValidationResult_ = true;
                System.Threading.Thread validationThread =
                    new System.Threading.Thread(AsyncValidateErasConnection_);
                validationThread.IsBackground = true;
                validationThread.Name = "AsyncValidateErasConnection_";
                validationThread.Start(erasConfig.ToString());

                // Poll budget: 15000/50 = 300 rounds of 200 ms each, about 60 seconds of waiting.
                int timeout = 15000/50;
                while (validationThread.IsAlive)
                {
                    System.Threading.Thread.Sleep(200);
                    // Pumps pending UI messages so the window repaints during the test; other
                    // event handlers can therefore run during this wait.
                    Application.DoEvents();
                    if (--timeout == 0) break;
                }

                // The thread is aborted and counted as a failure only if it is still running when
                // the budget is used up. A thread that finishes on the last round is judged by its
                // result.
                if (validationThread.IsAlive && timeout == 0)
                {
                    validationThread.Abort();
                    return false;
                }

                if (erasValidationResult_ == false) return false;
            }
            catch
            {
                // Any exception while starting or waiting counts as a failed validation.
                return false;
            }
            finally
            {
                // Restores the cursor and re-enables the address box on every exit from the try.
                // This path only runs while ERAS is checked, when the box is enabled anyway.
                this.Cursor = Cursors.Default;
                tbERASAddress_.Enabled = true;
            }
            erasConfig.LastHandshake = DateTime.UtcNow;
            AddERASFakeClusterNode_(erasConfig);
            return true;
        }

        /// <summary>
        /// Worker body: any exception from the settings manager marks the shared result false, and
        /// success leaves it true.
        /// </summary>
        private void AsyncValidateErasConnection_(object config)
        {
            try
            {
                settingsManager_.ValidateERASIntegrationConfig(config as string);
            }
            catch
            {
                erasValidationResult_ = false;
            }
        }

        /// <summary>
        /// Shows the placeholder first, then sets the checkbox from the licensed ERAS feature and
        /// records that as the initial state. If a non-empty erasIntegration value exists, it is
        /// parsed, shown and remembered as the initial address, and the ERAS grid row is added when
        /// ERAS is enabled. A parse failure is only traced.
        /// </summary>
        private void InitERASConfig_()
        {
            tbERASAddress_.Text = noERASDescription_;
            // With ERAS licensed, checking the box here runs OnERASEnabledCheckedChanged_, which
            // swaps the placeholder for empty text and rebuilds the grid. The stored address is
            // then written over that empty text below.
            cbERASEnabled_.Checked = initialERASEnabled_ = licensingInfo_.IsFeatureEnabled(ApplicationFeatures.ERAS.ToString());
            if (!configuration_.HasItem("erasIntegration"))
            {
                return;
            }
            string erasConfigStr = (string)configuration_["erasIntegration"];
            if (String.IsNullOrEmpty(erasConfigStr))
            {
                return;
            }
            ErasIntegrationConfig erasConfig;
            try
            {
                erasConfig = new ErasIntegrationConfig(erasConfigStr);
                tbERASAddress_.Text = initialERASAddress_ = erasConfig.Address;
                if (cbERASEnabled_.Checked)
                {
                    AddERASFakeClusterNode_(erasConfig);
                }
            }
            catch (Exception ex)
            {
                tracer_.Warning(ex, "Failed parsing ERAS configuration");
                return;
            }
        }

        /// <summary>
        /// Reuses the row with a null Tag or appends a new one. The row never gets a Tag, which is
        /// how GetERASNodeRow_ finds it again. The IP cell starts empty, and a new thread resolves
        /// the address and fills it in.
        /// </summary>
        private void AddERASFakeClusterNode_(ErasIntegrationConfig erasConfig)
        {
            DataRow erasNode = GetERASNodeRow_() ?? gridServers_.DataRows.AddNew();
            
            erasNode.BeginEdit();

            erasNode.Cells[Columns.NAME].Value = erasConfig.Address;
            erasNode.Cells[Columns.NAME].ErrorDescription = erasConfig.Address;
            try
            {
                // A last handshake that cannot be converted to local time leaves the cell empty.
                erasNode.Cells[Columns.LAST_HANDSHAKE].Value = erasConfig.LastHandshake.ToLocalTime();
            }
            catch
            {
                erasNode.Cells[Columns.LAST_HANDSHAKE].Value = null;
            }
            erasNode.Cells[Columns.IP].Value = null;
            erasNode.Cells[Columns.TYPE].Value = LocalizationUtils.GetString(resourceManager_ ,Strings.ERAS_NODE_TYPE);
            erasNode.Cells[Columns.ROLE].Value = LocalizationUtils.GetString(resourceManager_ ,Strings.ERAS_NODE_ROLE);

            erasNode.EndEdit();
            
            System.Threading.Thread thread = new System.Threading.Thread(ResolveIPAddressThreadProc_);
            thread.Start(erasConfig.Address);
        }

        /// <summary>
        /// Resolves an IPv4 address for the given name on a worker thread; a null or IPAddress.None
        /// result becomes empty text. The cell is written through Invoke because the grid belongs
        /// to the UI thread. Failures, including one raised inside the invoked delegate, are only
        /// traced.
        /// </summary>
        private void ResolveIPAddressThreadProc_(object machineName)
        {
            System.Net.IPAddress ipAddress;
            try
            {
                ipAddress = PortUtils.GetIPAddress(machineName as string, AddressFamily.InterNetwork);
                string ipString;
                if (ipAddress == null || System.Net.IPAddress.None.Equals(ipAddress))
                {
                    ipString = String.Empty;
                }
                else
                {
                    ipString = ipAddress.ToString();
                }
                Invoke(new MethodInvoker(delegate()
                {
                    GetERASNodeRow_().Cells[Columns.IP].Value = ipString;
                }));
            }
            catch(Exception ex)
            {
                tracer_.Warning(ex, "Resolve IP address failed");
            }
            return;
        }

        /// <summary>
        /// The ERAS row is the first row without a Tag, since cluster rows always hold their
        /// ClusterNode there. Returns null when no such row exists.
        /// </summary>
        private DataRow GetERASNodeRow_()
        {
            foreach (DataRow row in gridServers_.DataRows)
            {
                if (row.Tag == null) return row;
            }
            return null;
        }
        /// <summary>
        /// After load, starts another IP resolution for the current address when ERAS is checked
        /// and the box has text; the result goes into the ERAS row's IP cell.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (cbERASEnabled_.Checked && string.IsNullOrEmpty(tbERASAddress_.Text) == false)
            {
                System.Threading.Thread thread = new System.Threading.Thread(ResolveIPAddressThreadProc_);
                thread.Start(tbERASAddress_.Text);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
