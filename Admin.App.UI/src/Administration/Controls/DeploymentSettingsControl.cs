/*
 * This control lets an administrator type or browse for an installation folder, validate it, and
 * ask the host to recreate its files. The constructor builds the child controls and then calls
 * Localize_, which loads captions and hooks the text box's TextChanged so that any edit sets
 * Dirty. Browsing converts a mapped-drive selection to a UNC path. ValidateFolder does the same
 * translation, checks server write access, and writes the translated path back. The recreate
 * button does no work itself; it only raises InvokeInstallationFolder for the hosting code.
 */
namespace Caltavex.Protector.Admin.App.UI.Administration.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using Caltavex.UI.Common.Controls.Layout;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.WinOS;
    using Caltavex.Common.Policy;
    using Caltavex.Protector.Admin.App.UI.Administration;
    using Syncfusion.Windows.Forms.Tools;

    /// <summary>
    /// User control for choosing and validating the client installation folder.
    /// </summary>
    public partial class DeploymentSettingsControl : UserControl, ILayoutInformation
    {
        public enum MoreInfoMode
        {
            Label,
            Link,
            None
        }
        /// <summary>
        /// The field is assigned directly, not through TextMode. Until TextMode is set, the None
        /// default does not hide the label and link that the designer leaves visible.
        /// </summary>
        private MoreInfoMode bottomTextMode_ = MoreInfoMode.None;

        /// <summary>
        /// This starts with an empty delegate, so the recreate handler can invoke the event without
        /// a null check even when nobody has subscribed.
        /// </summary>
        public event EventHandler InvokeInstallationFolder = delegate { };

        ResourceManager resourceManager_;
        #region Localization Strings
        /// <summary>
        /// These are keys into the resource set that Localize_ opens, not display text.
        /// </summary>
        private static class Strings
        {
            public const String RECREATE_BUTTON = "PanelClients_recreateBtn";
            public const String BROWSE_BUTTON = "PanelClients_browseBtn";
            public const String SHARED_FOLDER_DIALOG_DESC = "PanelClients_sharedFolderDialog_Description";
            public const String CREATE_INSTALLATION_CAPTION = "PanelClients_CreateInstallation_Caption";
            public const String INVALID_FOLDER = "PanelClients_Invalide_Folder";
        }  
        #endregion

        #region Constructor 

        public DeploymentSettingsControl()
        {
            InitializeComponent();
            // Localize_ uses the child controls, so it must run after InitializeComponent has
            // created them.
            Localize_();
        }
        #endregion

        #region Public Functions

        /// Validates the installation folder - translates mapped drives to UNC path and checks its writeable.
        /// @param settingsManager - server settings manager.        
        ///  @returns True iff the folder seems ok.
        ///
        /// In addition, changes the controls folder path if translated
        public bool ValidateFolder(ISettingsManager settingsManager)
        {
            bool valid = false;
            try
            {
                string path;
                // The out path is assigned whether or not translation succeeds.
                valid = AdministrationUtils.TranslateUNCOfMappedDrivePath(pathTextBox_.TextBoxArea.Text, out path);
                // The &= operator does not short-circuit, so the write-access check runs even when
                // translation returned false. The result is true only if both calls returned true.
                valid &= AdministrationUtils.ValidateServerWriteAccess(settingsManager, path);
                if (valid)
                {
                    pathTextBox_.TextBoxArea.Text = path;
                }
            }
            catch (Exception)
            {
                // An exception thrown by either helper is reported as an invalid folder and does
                // not reach the caller.
                valid = false;
            }
            return valid;
        }
        #endregion

        #region Public properties

        /// The installation folder path.
        public String Path
        {
            get
            {
                return pathTextBox_.TextBoxArea.Text;
            }
            set
            {
                pathTextBox_.TextBoxArea.Text = value;
                // Dirty is cleared after the assignment. A path set by code therefore counts as
                // unchanged, even if the TextChanged handler has just marked it dirty.
                Dirty = false;
            }
        }

        public String BrowseButtonText
        {
            get
            {
                return browseBtn_.Text;
            }
            set
            {
                browseBtn_.Text = value;
            }
        }

        public String RecreateButtonText
        {
            get
            {
                return recreateBtn_.Text;
            }
            set
            {
                recreateBtn_.Text = value;
            }
        }

        public String Description
        {
            get
            {
                return groupBoxDescription_.Text;
            }
            set
            {
                groupBoxDescription_.Text = value;
            }
        }

        public String MoreInfoLabel
        {
            get
            {
                return moreInfoLabelText_.Text;	
            }
            set
            {
                moreInfoLabelText_.Text = value;
            }
        }

        public String LinkText
        {
            get
            {
                return learnMoreLnk_.Text;
            }
            set
            {
                learnMoreLnk_.Text = value;
            }
        }

        public String Title
        {
            get
            {
                return deploymentSettingGroupBox_.Text;
            }
            set
            {
                deploymentSettingGroupBox_.Text = value;
            }
        }

        public String SharedFolderDialogDescription
        {
            get
            {
                return sharedFolderDialog_.Description;
            }
            set
            {
                sharedFolderDialog_.Description = value;
            }
        }
        public String LinkHelpTopic
        {
            get
            {
                return learnMoreLnk_.HelpTopic;
            }
            set
            {
                learnMoreLnk_.HelpTopic = value;
            }
        }

        /// <summary>
        /// This reads and writes the inner group box's preferred size, which the designer sets to
        /// 484 by 150.
        /// </summary>
        public System.Drawing.Size PreferredSize
        {
            get
            {
                return deploymentSettingGroupBox_.PreferredSize;
            }
            set
            {
                deploymentSettingGroupBox_.PreferredSize = value;
            }
        }

        public MoreInfoMode TextMode
        {
            get
            {
                return bottomTextMode_;
            }
            set
            {
                bottomTextMode_ = value;
                // Each mode shows at most one of the label and the link; None hides both.
                switch (bottomTextMode_)
                {
                    case MoreInfoMode.Label:
                        moreInfoLabelText_.Visible = true;
                        learnMoreLnk_.Visible = false;
                        break;
                    case MoreInfoMode.Link:
                        moreInfoLabelText_.Visible = false;
                        learnMoreLnk_.Visible = true;
                        break;
                    case MoreInfoMode.None:
                        moreInfoLabelText_.Visible = false;
                        learnMoreLnk_.Visible = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Dirty becomes true on any change to the path text. Only the Path setter clears it.
        /// </summary>
        public Boolean Dirty { get; private set; }
        #endregion

        #region Private Functions
        /// Localizes the user control
        private void Localize_()
        {
            resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            browseBtn_.Text = LocalizationUtils.GetString(resourceManager_, Strings.BROWSE_BUTTON);
            recreateBtn_.Text = LocalizationUtils.GetString(resourceManager_, Strings.RECREATE_BUTTON);            
            sharedFolderDialog_.Description = LocalizationUtils.GetString(resourceManager_, Strings.SHARED_FOLDER_DIALOG_DESC);

            // This handler is what turns user edits into Dirty = true.
            pathTextBox_.TextBoxArea.TextChanged += new EventHandler(pathTextBox_TextChanged_);
            // This runs after the localized captions are assigned, so the width is based on the
            // translated texts.
            LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { browseBtn_, recreateBtn_});
        }

        // browse clicked - open folder dialog
        private void clientBrowseBtn__Click(object sender, System.EventArgs e)
        {
            // The dialog opens at the folder currently in the text box.
            sharedFolderDialog_.SelectedPath = pathTextBox_.TextBoxArea.Text;
            if (sharedFolderDialog_.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // Only reading SelectedPath is guarded. If it throws, an error box appears and
                    // the text box keeps its old value.
                    sharedFolderDialog_.SelectedPath.ToString();
                }
                catch
                {
                    MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.INVALID_FOLDER), LocalizationUtils.GetString(resourceManager_, Strings.CREATE_INSTALLATION_CAPTION), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // A mapped-drive selection is stored in UNC form. Changing the text here also sets
                // Dirty.
                pathTextBox_.TextBoxArea.Text = WinEnvUtils.GetUncOfMappedDrivePath(sharedFolderDialog_.SelectedPath);
            }
        }

        // recreate clicked - call event - for wizard to handle
        private void ClientRecreateBtn__Click(object sender, System.EventArgs e)
        {
            // The recreate click is passed on unchanged, with this control as the sender and the
            // original event arguments.
            InvokeInstallationFolder(this, e);
        }

        private void pathTextBox_TextChanged_(object sender, System.EventArgs e)
        {
            Dirty = true;
        }
        #endregion
    }
}
