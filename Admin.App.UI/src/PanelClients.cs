using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common;
using Caltavex.Common.Login;
using Caltavex.Protector.Admin.App.UI.Administration.Controls;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.App.UI
{
    /// <summary>
    /// The Clients page of the administration settings: the shared folder that holds the client
    /// installation files ("clientInstallFilesFolder"), and the button that recreates them there.
    /// </summary>
    public class PanelClients : UserControl, IAdministrationPanel
    {
        private static class Strings
        {
            public const string TITLE = "PanelClients_Title";
            public const string DESCRIPTION = "PanelClients_Description";
            public const string INVALID_FOLDER = "PanelClients_Invalide_Folder";
            public const string CREATE_INSTALLATION_CAPTION = "PanelClients_CreateInstallation_Caption";
            public const string CREATE_INSTALLATION_DONE = "PanelClients_CreateInstallation_Done";
            public const string CREATE_INSTALLATION_FAILED = "PanelClients_CreateInstallation_Failed";
        }

        private readonly DeploymentSettingsControl deploymentSettings_ = new DeploymentSettingsControl();
        private readonly ResourceManager resourceManager_;
        private ISettingsManager settingsManager_;
        private IConfiguration configuration_;

        public PanelClients()
        {
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            deploymentSettings_.Dock = DockStyle.Top;
            deploymentSettings_.Title = LocalizationUtils.GetString(resourceManager_, Strings.TITLE);
            deploymentSettings_.Description = LocalizationUtils.GetString(resourceManager_, Strings.DESCRIPTION);
            deploymentSettings_.InvokeInstallationFolder += deploymentSettings_InvokeInstallationFolder_;
            Controls.Add(deploymentSettings_);
        }

        /// <summary>
        /// Shows the stored folder; the page starts clean.
        /// </summary>
        public void Init(ISettingsManager settingsManager, IConfiguration configuration, ILogin login)
        {
            if (settingsManager == null)
            {
                throw new ArgumentNullException("settingsManager");
            }
            settingsManager_ = settingsManager;
            configuration_ = configuration;
            deploymentSettings_.Path = Convert.ToString(configuration_[ServerConfigItems.ClientInstallFilesFolderString]);
        }

        #region IAdministrationPanel Members

        public AdministrationSettingsPages PageId
        {
            get { return AdministrationSettingsPages.Clients; }
        }

        public bool Dirty
        {
            get { return deploymentSettings_.Dirty; }
        }

        public void CommitChanges()
        {
            if (!Dirty)
            {
                return;
            }
            try
            {
                configuration_.AcquireModificationLock();
                configuration_[ServerConfigItems.ClientInstallFilesFolderString] = deploymentSettings_.Path;
            }
            finally
            {
                configuration_.ReleaseModificationLock();
            }
        }

        public void PostCommitChanges(out bool restartNeeded)
        {
            restartNeeded = false;
        }

        /// <summary>
        /// A changed folder must be one the server can write to.
        /// </summary>
        public bool Validate(out bool showErrors, out ICollection<string> validationErrorStrings)
        {
            showErrors = true;
            validationErrorStrings = new List<string>();
            if (Dirty && !deploymentSettings_.ValidateFolder(settingsManager_))
            {
                validationErrorStrings.Add(LocalizationUtils.GetString(resourceManager_, Strings.INVALID_FOLDER));
                return false;
            }
            return true;
        }

        public string HelpTopic
        {
            get { return HelpTopics.CommonAppControls.Administration.ClientsPanel; }
        }

        #endregion

        /// <summary>
        /// Recreates the client installation files in the folder shown, once the server can write
        /// to it.
        /// </summary>
        private void deploymentSettings_InvokeInstallationFolder_(object sender, EventArgs e)
        {
            string caption = LocalizationUtils.GetString(resourceManager_, Strings.CREATE_INSTALLATION_CAPTION);
            if (!deploymentSettings_.ValidateFolder(settingsManager_))
            {
                MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.INVALID_FOLDER), caption);
                return;
            }
            Cursor = Cursors.WaitCursor;
            try
            {
                settingsManager_.CreateClientInstallFolder(deploymentSettings_.Path, Products.TLM);
                MessageBoxUtils.ShowInformation(LocalizationUtils.GetString(resourceManager_, Strings.CREATE_INSTALLATION_DONE), caption);
            }
            catch (Exception ex)
            {
                MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.CREATE_INSTALLATION_FAILED, ExceptionUtils.GetMessage(ex)), caption);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
