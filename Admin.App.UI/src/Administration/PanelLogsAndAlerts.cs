using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.Utils.Config;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// The Logs &amp; Alerts page of the administration settings: every alert destination the
    /// server knows (where alerts and logs are sent), with buttons to add, edit and delete them.
    /// The page shares one EventActionManager with the General page.
    /// </summary>
    public class PanelLogsAndAlerts : UserControl, IAdministrationPanel
    {
        private static class Strings
        {
            public const string TITLE = "PanelLogsAndAlerts_Title";
            public const string ADD = "PanelLogsAndAlerts_btnAdd";
            public const string EDIT = "PanelLogsAndAlerts_btnEdit";
            public const string DELETE = "PanelLogsAndAlerts_btnDelete";
        }

        private readonly GroupBox groupBox_ = new GroupBox();
        private readonly AlertDestinationsControl alertDestinations_ = new AlertDestinationsControl();
        private readonly Button addBtn_ = new Button();
        private readonly Button editBtn_ = new Button();
        private readonly Button deleteBtn_ = new Button();
        private ISettingsManager settingsManager_;
        private EventActionManager eventActionManager_;

        /// <summary>
        /// Raised when the page changed the destinations, with the manager that holds them.
        /// </summary>
        public event UpdateEventActionManagerDelegate OnUpdateEventActionManager;

        public PanelLogsAndAlerts()
        {
            ResourceManager resourceManager = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            groupBox_.Text = LocalizationUtils.GetString(resourceManager, Strings.TITLE);
            groupBox_.Dock = DockStyle.Top;
            groupBox_.Height = 260;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 34;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            foreach (Button button in new Button[] { deleteBtn_, editBtn_, addBtn_ })
            {
                button.AutoSize = true;
                buttons.Controls.Add(button);
            }
            addBtn_.Text = LocalizationUtils.GetString(resourceManager, Strings.ADD);
            editBtn_.Text = LocalizationUtils.GetString(resourceManager, Strings.EDIT);
            deleteBtn_.Text = LocalizationUtils.GetString(resourceManager, Strings.DELETE);
            editBtn_.Enabled = deleteBtn_.Enabled = false;
            addBtn_.Click += delegate { alertDestinations_.AddNew(); };
            editBtn_.Click += delegate { alertDestinations_.Edit(); };
            deleteBtn_.Click += delegate { alertDestinations_.Delete(); };

            alertDestinations_.Dock = DockStyle.Fill;
            alertDestinations_.ShowEnableDestinationColumn = false;
            alertDestinations_.AlertDestinationCategory = AlertDestinationsControl.AlertDestinationCategories.Server;
            alertDestinations_.OnSelectionChanged += alertDestinations_OnSelectionChanged_;
            alertDestinations_.OnAlertDestinationsChanged += alertDestinations_OnAlertDestinationsChanged_;

            groupBox_.Controls.Add(alertDestinations_);
            groupBox_.Controls.Add(buttons);
            Controls.Add(groupBox_);
        }

        /// <summary>
        /// The manager of the destinations; setting it (the General page changed them) shows its
        /// destinations.
        /// </summary>
        public EventActionManager EventActionManager
        {
            get { return eventActionManager_; }
            set
            {
                eventActionManager_ = value;
                if (settingsManager_ != null)
                {
                    alertDestinations_.RefreshAlertDestinations(value);
                }
            }
        }

        /// <summary>
        /// Shows the server's destinations; the page starts clean. Destinations go to the clients
        /// with or without hard disk encryption alike, so isHdeEnabled changes nothing here.
        /// </summary>
        public void Init(IConfiguration configuration, ISettingsManager settingsManager, bool isHdeEnabled)
        {
            if (settingsManager == null)
            {
                throw new ArgumentNullException("settingsManager");
            }
            settingsManager_ = settingsManager;
            eventActionManager_ = settingsManager_.EventActionManager;
            alertDestinations_.Initialize(settingsManager_, eventActionManager_);
            Dirty = false;
        }

        #region IAdministrationPanel Members

        public AdministrationSettingsPages PageId
        {
            get { return AdministrationSettingsPages.LogsAndAlerts; }
        }

        public bool Dirty { get; private set; }

        public void CommitChanges()
        {
            if (Dirty)
            {
                settingsManager_.SetEventActions(eventActionManager_);
            }
        }

        public void PostCommitChanges(out bool restartNeeded)
        {
            restartNeeded = false;
        }

        public bool Validate(out bool showErrors, out ICollection<string> validationErrorStrings)
        {
            showErrors = true;
            validationErrorStrings = new List<string>();
            return true;
        }

        public string HelpTopic
        {
            get { return HelpTopics.CommonAppControls.Administration.LogsAndAlertsPanel; }
        }

        #endregion

        private void alertDestinations_OnSelectionChanged_(object sender, AlertDestinationsControlEventArgs e)
        {
            editBtn_.Enabled = e.CanEdit;
            deleteBtn_.Enabled = e.CanDelete;
        }

        private void alertDestinations_OnAlertDestinationsChanged_(object sender, EventArgs e)
        {
            eventActionManager_ = alertDestinations_.EventActionManager;
            if (OnUpdateEventActionManager != null)
            {
                OnUpdateEventActionManager(eventActionManager_);
            }
            Dirty = true;
        }
    }
}
