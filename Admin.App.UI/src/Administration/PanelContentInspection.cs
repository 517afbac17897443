/*
 * Provides an administration panel that turns integration with an external content inspection
 * solution on or off and loads its settings from a chosen XML file. Init copies the stored values
 * into the controls and marks the panel initialized. Validate, or the Show Details button, loads
 * the file on a worker thread and keeps the vendor name, configuration XML and translator assembly
 * and type in fields. CommitChanges writes those fields into the configuration under its
 * modification lock, also on a worker thread. While each worker runs, the UI thread polls it and
 * pumps messages, and the worker hands back any exception through a field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Caltavex.Protector.Admin.App.UI.Controls;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Help;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Config;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using System.Resources;
using System.Threading;
using System.IO;

namespace Caltavex.Protector.Admin.App.UI.Administration
{
    /// <summary>
    /// Implements IAdministrationPanel: the host calls Init first, then Validate, CommitChanges and
    /// PostCommitChanges, and reads Dirty, PageId and HelpTopic.
    /// </summary>
    public class PanelContentInspection : UserControl, IAdministrationPanel
    {
        #region Members

        /// <summary>
        /// Opened in Localize_ during construction, so every later GetString call in this class has
        /// a resource source.
        /// </summary>
        private ResourceManager resourceManager_;
        /// <summary>
        /// Both references are null until Init runs; Validate_, CommitChanges_ and the checkbox
        /// handler read them.
        /// </summary>
        private ISettingsManager settingsManager_;
        private IConfiguration configuration_;
        /// <summary>
        /// Set by ValidateThreadFunc_ on the worker thread and read by Validate_ after that thread
        /// ends; null means the file loaded without error.
        /// </summary>
        private Exception validationException_;
        /// <summary>
        /// Set by CommitChanges_ on the worker thread and rethrown by CommitChanges on the calling
        /// thread after the worker ends.
        /// </summary>
        private Exception commitChangesException_;

        /// <summary>
        /// The four validated values stay empty until a load succeeds and are reset to empty at the
        /// start of each load, so a failed load never leaves values from an earlier file.
        /// </summary>
        private string validatedCookieToUrlTranslatorAssemblyName_ = string.Empty;
        private string validatedCookieToUrlTranslatorTypeName_ = string.Empty;
        private string validatedVendorName_ = string.Empty;
        private string validatedVendorConfiguration_ = string.Empty;

        /// <summary>
        /// Stays false until Init has finished, so Dirty reports false for a panel that was never
        /// loaded.
        /// </summary>
        private bool initialized_ = false;

        private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout activateContentInspectionGrigBagLayout_;
        private LayoutCheckBox contentInspectionEnable_;
        private AutoSizeLabel configurationFilePathNote_;
        private Xceed.Editors.WinTextBox configurationFilePath_;
        private LayoutXPButton configurationPathBrowseBtn_;
        private LayoutXPButton configurationPathShowDetailsBtn_;
        private LayoutLabel vendorLabel_;
        private Xceed.Editors.WinTextBox vendorValue_;
        private LayoutLabel detailsLabel_;
        private Xceed.Editors.WinTextBox detailsValue_;
        private LayoutGroupBox activateContentInspectionGroupBox_;
        private AutoSizeLabel configurationDetailsHeader_;
        private System.ComponentModel.IContainer components;
        private AutoSizeLabel lblShadowingWarning_;
        private LayoutLabel lblNote_;
        private Panel bottomPanel_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout bottomPanelGridBagLayout_;
        private OpenFileDialog fileDialog_;

        #endregion Members

        #region Constructor

        /// <summary>
        /// Localize_ must run after InitializeComponent because it writes text into the controls
        /// that method creates.
        /// </summary>
        public PanelContentInspection()
        {
            this.InitializeComponent();
            SetBackColor_();
            this.Localize_();
        }

        #endregion Constructor

        #region Public Event Handlers

        /// <summary>
        /// Init panel.
        /// </summary>
        /// <param name="settingMgr">Reference to settings manager.</param>
        /// <param name="configuration">Reference to the configuration.</param>
        public void Init(ISettingsManager settingMgr, IConfiguration configuration)
        {
            // configuration_ must be assigned before Checked is set: setting Checked can raise the
            // CheckedChanged handler, which reads configuration_.
            this.settingsManager_ = settingMgr;
            this.configuration_ = configuration;
            // The cast throws if the stored value is not a bool. Because the value written here
            // equals the stored one, the handler never shows its deactivation prompt during Init.
            contentInspectionEnable_.Checked = (bool)configuration_["contentInspectionEnabled"];
            if (contentInspectionEnable_.Checked)
            {
                // Stored vendor values are shown only when inspection is enabled; otherwise the
                // read-only boxes keep their current text.
                vendorValue_.TextBoxArea.Text = (string)configuration_["contentInspectionVendorName"];
                detailsValue_.TextBoxArea.Text = (string)configuration_["contentInspectionVendorConfigurationXml"];
            }
            // Show Details starts disabled and becomes enabled only when a path is typed or
            // browsed while the checkbox is checked.
            this.configurationPathShowDetailsBtn_.Enabled = false;
            UpdateControlsState_();
            // Set last so that Dirty cannot report changes caused by filling the controls above.
            initialized_ = true;
        }

        /// <summary>
        /// Commit Changes if needed.
        /// </summary>
        public void CommitChanges()
        {
            // A clean panel returns at once, leaving PolicyRepublishRequired as it was.
            if (!Dirty) { return; }
            PolicyRepublishRequired = true;

            commitChangesException_ = null;
            // The write runs on a worker thread. The loop below checks it every 200 ms and calls
            // DoEvents so the window keeps processing messages until the worker ends.
            Thread t = new Thread(new ThreadStart(CommitChanges_));
            t.Start();
            while (t.IsAlive)
            {
                Thread.Sleep(200);
                Application.DoEvents();
            }
            // The path is cleared even when the commit failed. After a successful commit the
            // checkbox matches the stored flag, so Dirty becomes false.
            configurationFilePath_.TextBoxArea.Text = string.Empty;
            if (commitChangesException_ != null)
            {
                throw commitChangesException_;
            }
        }

        /// <summary>
        /// Nothing needs to be done after committing; a service restart is never needed.
        /// </summary>
        /// <param name="restartNeeded">Was there a change that involves a
        /// service restart?</param>
        public void PostCommitChanges(out bool restartNeeded)
        {
            // Always reports false, so committing this panel never asks for a service restart.
            restartNeeded = false;
        }

        /// <summary>
        /// Gets or sets PolicyRepublishRequired.
        /// </summary>
        public bool PolicyRepublishRequired { get; set; }

        /// <summary>
        /// Gets whether this panel is dirty.
        /// </summary>
        public bool Dirty
        {
            // Example: the stored flag is true, the checkbox is still checked and the path box is
            // empty, so this returns false. Typing any path, or unchecking the box, makes it
            // return true.
            get
            {
                // if Init() wasn't previously called, always return false.
                if (!initialized_) { return false; }
                // true if there is a configuration file path, or contentInspectionEnable_ has changed
                return (configurationFilePath_.TextBoxArea.Text.Length > 0 ||
                    contentInspectionEnable_.Checked !=
                    (bool)configuration_["contentInspectionEnabled"]);
            }
        }

        /// <summary>
        /// Returns the relevant Administration Page.
        /// </summary>
        public AdministrationSettingsPages PageId
        {
            // The host identifies this panel by this fixed page value.
            get { return AdministrationSettingsPages.ContentInspection; }
        }
        
        /// <summary>
        /// Validates the content inspection configuration file entered in the panel.
        /// </summary>
        /// <param name="showErrors">Out - whether the errors should be shown.</param>
        /// <param name="validationErrorStrings">Out - the validation errors.</param>
        /// <returns>bool - true if the data is valid.</returns>
        public bool Validate(out bool showErrors, out ICollection<string> validationErrorStrings)
        {
            // Passes false for updateWindow, so validating from the host never changes the vendor
            // or details boxes.
            return Validate_(false,
                out showErrors, out validationErrorStrings);            
        }      

        /// <summary>
        /// Returns the HelpTopic to display when Help is Requested.
        /// </summary>
        public string HelpTopic
        {
            get
            {
                return HelpTopics.CommonAppControls.Administration.PrefrencesPanel;
            }
        }

        #endregion Public Event Handlers

        #region Private Event Handlers

        /// <summary>
        /// Runs on the worker thread started by CommitChanges. It writes the fields filled by the
        /// last successful validation, so if no file was validated, the vendor name and
        /// configuration XML are stored as empty strings.
        /// </summary>
        private void CommitChanges_()
        {
            try
            {
                configuration_.AcquireModificationLock();
                configuration_["contentInspectionEnabled"] = contentInspectionEnable_.Checked;
                configuration_["contentInspectionVendorName"] = validatedVendorName_;
                configuration_["contentInspectionVendorConfigurationXml"] = validatedVendorConfiguration_;
                // A translator is registered only when both the assembly path and the type name
                // are non-empty; otherwise the stored translator is cleared.
                if ((validatedCookieToUrlTranslatorAssemblyName_.Length > 0) &&
                    (validatedCookieToUrlTranslatorTypeName_.Length > 0))
                {
                    FileInfo fi = new FileInfo(validatedCookieToUrlTranslatorAssemblyName_);
                    string assemblyName = fi.Name;
                    // Only the last extension is removed. Example: assembly "C:\x\Translator.dll"
                    // and type "Ns.Tr" give Name "Translator.dll", the last dot at index 10, and
                    // the stored value "Ns.Tr,Translator". A file name with no dot is kept whole.
                    int dotLocation = assemblyName.LastIndexOf('.');
                    if (dotLocation != -1)
                    {
                        assemblyName = assemblyName.Substring(0, dotLocation);
                    }
                    string typeName = validatedCookieToUrlTranslatorTypeName_ + "," + assemblyName;

                    configuration_["contentInspectionCookieToUrlTranslator"] = typeName;
                }
                else
                {
                    configuration_["contentInspectionCookieToUrlTranslator"] = string.Empty;
                }
                
                // The reload receives the full assembly path, which may be empty, and runs after
                // the configuration values above have been written.
                settingsManager_.ReloadContentInspectionCookieToUrlTranslator(validatedCookieToUrlTranslatorAssemblyName_);
            }
            catch (Exception exception)
            {
                // Stored rather than thrown, because an exception on this thread would not reach
                // the caller that is waiting in CommitChanges.
                commitChangesException_ = exception;
            }
            finally
            {
                // Release runs in finally, so the lock is released whether the writes succeed or
                // throw.
                configuration_.ReleaseModificationLock();
            }
        }

        /// <summary>
        /// updateWindow true clears the vendor and details boxes first and fills them from the
        /// loaded file on success. showError is set false only when the path check fails; every
        /// other return leaves it true.
        /// </summary>
        private bool Validate_(bool updateWindow, out bool showError, out ICollection<string> validationErrorStrings)
        {
            showError = true;
            // A disabled checkbox is always valid and returns an empty error list, whatever the
            // path box holds.
            if (!contentInspectionEnable_.Checked)
            {
                validationErrorStrings = new List<string>();
                return true;
            }

            validationErrorStrings = new List<string>();
            if (updateWindow)
            {
                vendorValue_.TextBoxArea.Text = string.Empty;
                detailsValue_.TextBoxArea.Text = string.Empty;
            }
            // With no path, the checkbox is checked here. It fails only if the stored flag is
            // false, meaning inspection is being newly enabled without a file. If inspection was
            // already enabled and no file was chosen, the stored values are accepted.
            if (configurationFilePath_.TextBoxArea.Text.Length == 0)
            {
                if (contentInspectionEnable_.Checked != (bool)configuration_["contentInspectionEnabled"])
                {
                    // no file path and the CI flag has changed.
                    validationErrorStrings.Add(LocalizationUtils.GetString(resourceManager_,
                        "PanelContentInspectionError_NoConfigurationFileIsSpecified"));
                    return false;
                }
                return true;
            }

            // When the path is refused, the method returns false with an empty error list and
            // showError false, so callers show nothing.
            bool isAllow = AdministrationUtils.IsLocalPathAllow(this.settingsManager_,
                this.configurationFilePath_.TextBoxArea.Text);

            if (isAllow == false)
            {
                showError = false;
                return false;
            }

            // this take time, do it on a new thread.
            validationException_ = null;
            // Loading the file can be slow, so it runs on a worker thread while this thread polls
            // every 200 ms and pumps messages.
            Thread t = new Thread(new ThreadStart(ValidateThreadFunc_));
            t.Start();
            while (t.IsAlive)
            {
                Thread.Sleep(200);
                Application.DoEvents();
            }
            if (validationException_ != null)
            {
                // Only three error codes are turned into messages. Any other exception, or one of
                // a different type, returns false with an empty error list.
                SOperationAbortedException operationAbortedException = 
                    validationException_ as SOperationAbortedException;
                if (operationAbortedException != null)
                {
                    if (operationAbortedException.Error == Errors.ERR_ERASURE_FILE_ACCESS_PRIVILEGES)
                    {
                        validationErrorStrings.Add(LocalizationUtils.GetString(resourceManager_,
                            "PanelContentInspectionError_NoAccessToConfigurationFile"));
                    }
                    else if (operationAbortedException.Error == Errors.ERR_ERASURE_FILE_IS_BROKEN)
                    {
                        validationErrorStrings.Add(LocalizationUtils.GetString(resourceManager_,
                            "PanelContentInspectionError_ConfigurationFileIsNotValid"));
                    }
                    else if (operationAbortedException.Error == Errors.ERR_ERASURE_FILE_IS_MISSING_COOKIE_TO_URL_FILE)
                    {
                        // The exception's Details are passed as format arguments for the localized
                        // message.
                        validationErrorStrings.Add(LocalizationUtils.GetString(resourceManager_,
                            "PanelContentInspectionError_MissingCookieToUrlFile",
                            (object[])operationAbortedException.Details));
                    }
                }
                // On failure the details boxes stay empty when updateWindow is true, because they
                // were cleared above.
                return false;
            }

            // if updateWindow, show the validated data in the controls.
            if (updateWindow)
            {
                vendorValue_.TextBoxArea.Text = validatedVendorName_;
                detailsValue_.TextBoxArea.Text = validatedVendorConfiguration_;
            }
            return true;
        }

        /// <summary>
        /// Runs on the worker thread started by Validate_. The fields are cleared first so that an
        /// exception leaves all four empty.
        /// </summary>
        private void ValidateThreadFunc_()
        {
            validatedVendorConfiguration_ = string.Empty;
            validatedVendorName_ = string.Empty;
            validatedCookieToUrlTranslatorAssemblyName_ = string.Empty;
            validatedCookieToUrlTranslatorTypeName_ = string.Empty;
            try
            {
                string vendorName, vendorConfigurationXml, cookieToUrlTranslatorAssemblyName, cookieToUrlTranslatorTypeName;
                settingsManager_.LoadContentInspectionConfiguration(configurationFilePath_.TextBoxArea.Text,
                    out vendorName, out vendorConfigurationXml, out cookieToUrlTranslatorAssemblyName, out cookieToUrlTranslatorTypeName);            
                // The fields are assigned only after LoadContentInspectionConfiguration returns
                // without throwing.
                validatedVendorConfiguration_ = vendorConfigurationXml;
                validatedVendorName_ = vendorName;
                validatedCookieToUrlTranslatorAssemblyName_ = cookieToUrlTranslatorAssemblyName;
                validatedCookieToUrlTranslatorTypeName_ = cookieToUrlTranslatorTypeName;
            }
            catch (Exception caughtException)
            {
                validationException_ = caughtException;
            }
        }

        /// <summary>
        /// Shows the help.
        /// </summary>
        private void ShowHelp_(object sender, System.EventArgs e)
        {
            // Handles the help button of the file dialog and opens the common base help topic.
            HelpInvoker helpInvoker = new HelpInvoker();
            helpInvoker.ShowHelp(Caltavex.UI.Common.HelpTopics.CommonControls.Base);
        }

        /// <summary>
        /// When the user unchecks a box whose stored flag is true, a Yes/No question is shown.
        /// Answering No sets Checked back to true, which raises this handler again; the condition
        /// is then false, so no second prompt appears.
        /// </summary>
        private void contentInspectionEnabled_CheckedChanged_(object sender, EventArgs e)
        {
            if (contentInspectionEnable_.Checked == false && (bool)configuration_["contentInspectionEnabled"] == true)
            {
                if (MessageBoxUtils.ShowYesNoQuestion(
                    LocalizationUtils.GetString(resourceManager_, "PanelContentInspection_DeactivatingText"),
                    LocalizationUtils.GetString(resourceManager_, "PanelContentInspection_DeactivatingCaption")) == DialogResult.No)
                {
                    contentInspectionEnable_.Checked = true;
                }
            }
            // Runs after any reversal above, so the controls follow the final checkbox state.
            UpdateControlsState_();
        }

        #endregion Private Event Handlers

        #region Private Methods

        /// <summary>
        /// Localizes the panel.
        /// </summary>
        private void Localize_()
        {
            // Every label text below comes from this resource set, replacing the designer defaults
            // set in InitializeComponent.
            this.resourceManager_ = LocalizationUtils.OpenResource("Admin.App.UI.Strings");
            this.activateContentInspectionGroupBox_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_activateContentInspectionGroupBox");
            this.contentInspectionEnable_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_contentInspectionEnable");
            this.configurationDetailsHeader_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_configurationDetailsHeader");
            this.configurationFilePathNote_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_configurationFilePathNote");
            this.configurationPathBrowseBtn_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_configurationPathBrowseBtn");
            this.configurationPathShowDetailsBtn_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_configurationPathShowDetailsBtn");
            this.detailsLabel_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_detailsLabel");
            this.vendorLabel_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_vendorLabel");
            this.lblNote_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_lblNote");
            this.lblShadowingWarning_.Text = LocalizationUtils.GetString(this.resourceManager_, "PanelContentInspection_lblShadowingWarning");
            
            Font = LocalizationUtils.NormalFont;

            // Gives the two buttons the same width, based on the wider localized caption.
            LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { this.configurationPathShowDetailsBtn_, this.configurationPathBrowseBtn_ });
        }

        /// <summary>
        /// Enables or disables the path, label and detail controls together with the checkbox. The
        /// Show Details button is not part of this set; the path text handler controls it.
        /// </summary>
        private void UpdateControlsState_()
        {
            if (contentInspectionEnable_.Checked)
            {
                configurationDetailsHeader_.Enabled = true;
                configurationFilePathNote_.Enabled = true;
                configurationPathBrowseBtn_.Enabled = true;
                configurationFilePath_.Enabled = true;
                detailsLabel_.Enabled = true;
                vendorLabel_.Enabled = true;
                vendorValue_.Enabled = true;
                detailsValue_.Enabled = true;                
            }
            else
            {
                configurationDetailsHeader_.Enabled = false;
                configurationFilePathNote_.Enabled = false;
                configurationPathBrowseBtn_.Enabled = false;
                configurationFilePath_.Enabled = false;
                detailsLabel_.Enabled = false;
                vendorLabel_.Enabled = false;
                vendorValue_.Enabled = false;
                detailsValue_.Enabled = false;                
            }
        }
        
        /// <summary>
        /// Show Details is enabled only when the path is non-empty and the checkbox is checked.
        /// This is checked only when the text changes, not when the checkbox changes.
        /// </summary>
        private void configurationFilePath_TextChanged_(object sender, EventArgs e)
        {
            if (configurationFilePath_.TextBoxArea.Text.Length > 0 && 
                contentInspectionEnable_.Checked)
            {
                configurationPathShowDetailsBtn_.Enabled = true;
            }
            else
            {
                configurationPathShowDetailsBtn_.Enabled = false;                
            }
            
        }
        
        /// <summary>
        /// Example: if the box holds an existing file, the dialog preselects that file and opens in
        /// the process's current directory. If it holds an existing folder, the dialog opens in
        /// that folder with no file preselected.
        /// </summary>
        private void configurationPathBrowseBtn_Click_(object sender, System.EventArgs e)
        {
            fileDialog_.FileName =
                (File.Exists(configurationFilePath_.TextBoxArea.Text)) ? 
                configurationFilePath_.TextBoxArea.Text : string.Empty;

            fileDialog_.InitialDirectory = (Directory.Exists(configurationFilePath_.TextBoxArea.Text)) ? 
                configurationFilePath_.TextBoxArea.Text : Environment.CurrentDirectory;

            fileDialog_.AddExtension = true;

            string Filter = LocalizationUtils.GetString(resourceManager_, 
                "PanelContentInspection_xmlFiles");
            
            string allFilter = LocalizationUtils.GetString(resourceManager_,
                "PanelContentInspection_allFiles");
            
            string title = LocalizationUtils.GetString(resourceManager_,
                "PanelContentInspection_BrowseDialogTitle");
            
            // Builds the standard "description|pattern" pairs: the XML filter first, then all
            // files.
            fileDialog_.Filter = Filter + " (*.xml)|*.xml" + "|" + allFilter +
                " (*.*)|*.*";

            fileDialog_.Title = title;

            // FilterIndex counts from 1, so the XML filter is selected when the dialog opens.
            fileDialog_.FilterIndex = 1;

            try
            {
                if (fileDialog_.ShowDialog(this) == DialogResult.OK)
                {
                    // The path is changed only on OK; the assignment raises the text handler,
                    // which updates Show Details.
                    configurationFilePath_.TextBoxArea.Text = fileDialog_.FileName;
                }
            }
            catch (System.Exception)
            {
                configurationFilePath_.TextBoxArea.Text = string.Empty;
                configurationPathBrowseBtn_Click_(sender, e);
            }            
        }

        /// <summary>
        /// Validate_ receives true, so the details boxes show the loaded vendor values on success.
        /// The out value named isAllow is Validate_'s showError flag.
        /// </summary>
        private void configurationPathShowDetailsBtn_Click_(object sender, EventArgs e)
        {
            ICollection<string> validationErrors;
            bool isAllow;
            if (Validate_(true, out isAllow, out validationErrors))
            {
                return;
            }
            // Nothing is shown when there are no messages, including unmapped errors, or when the
            // path check refused the file.
            if (validationErrors.Count <= 0 || isAllow == false)
            {
                return;
            }
            foreach (string str in validationErrors)
            {
                // only one error is displayed per click
                MessageBoxUtils.ShowError(str, LocalizationUtils.GetString(resourceManager_,
                    "PanelContentInspectionError_Caption"));
                break;
            }
        }
        
        /// <summary>
        /// The listed labels and the group box take the panel's current back color; this is called
        /// from the constructor and each time the back color changes.
        /// </summary>
        private void SetBackColor_()
        {
            configurationFilePathNote_.BackColor = BackColor;
            configurationDetailsHeader_.BackColor = BackColor;
            activateContentInspectionGroupBox_.BackColor = BackColor;
            detailsLabel_.BackColor = BackColor;
            vendorLabel_.BackColor = BackColor;
            contentInspectionEnable_.BackColor = BackColor;
        }

        /// <summary>
        /// The base call comes first so BackColorChanged subscribers run before the child colors
        /// are updated.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            SetBackColor_();
        }

        /// <summary>
        /// Disposes the components container, which owns the layout managers created in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and places them with grid-bag constraints: the group box in row 0
        /// and the bottom note panel in row 1 of the main layout. Handlers are wired for the
        /// buttons, the path text, the checkbox, the dialog help button, and the panel's font and
        /// back color changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.activateContentInspectionGroupBox_ = new LayoutGroupBox();
            this.detailsValue_ = new Xceed.Editors.WinTextBox();
            this.detailsLabel_ = new LayoutLabel();
            this.vendorValue_ = new Xceed.Editors.WinTextBox();
            this.vendorLabel_ = new LayoutLabel();
            this.configurationDetailsHeader_ = new AutoSizeLabel();
            this.configurationPathShowDetailsBtn_ = new LayoutXPButton();
            this.configurationPathBrowseBtn_ = new LayoutXPButton();
            this.configurationFilePath_ = new Xceed.Editors.WinTextBox();
            this.configurationFilePathNote_ = new AutoSizeLabel();
            this.contentInspectionEnable_ = new LayoutCheckBox();
            this.bottomPanel_ = new Panel();
            this.lblNote_ = new LayoutLabel();
            this.lblShadowingWarning_ = new AutoSizeLabel();
            this.activateContentInspectionGrigBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.fileDialog_ = new OpenFileDialog();
            this.gridBagLayout1_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.bottomPanelGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
            this.activateContentInspectionGroupBox_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.detailsValue_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vendorValue_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.configurationFilePath_)).BeginInit();
            this.bottomPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.activateContentInspectionGrigBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanelGridBagLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainGridBagLayout_
            // 
            this.mainGridBagLayout_.BottomMargin = 5;
            this.mainGridBagLayout_.ContainerControl = this;
            this.mainGridBagLayout_.HorzFarMargin = 5;
            this.mainGridBagLayout_.HorzNearMargin = 5;
            this.mainGridBagLayout_.TopMargin = 5;
            // 
            // activateContentInspectionGroupBox_
            // 
            this.mainGridBagLayout_.SetConstraints(this.activateContentInspectionGroupBox_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.activateContentInspectionGroupBox_.Controls.Add(this.detailsValue_);
            this.activateContentInspectionGroupBox_.Controls.Add(this.detailsLabel_);
            this.activateContentInspectionGroupBox_.Controls.Add(this.vendorValue_);
            this.activateContentInspectionGroupBox_.Controls.Add(this.vendorLabel_);
            this.activateContentInspectionGroupBox_.Controls.Add(this.configurationDetailsHeader_);
            this.activateContentInspectionGroupBox_.Controls.Add(this.configurationPathShowDetailsBtn_);
            this.activateContentInspectionGroupBox_.Controls.Add(this.configurationPathBrowseBtn_);
            this.activateContentInspectionGroupBox_.Controls.Add(this.configurationFilePath_);
            this.activateContentInspectionGroupBox_.Controls.Add(this.configurationFilePathNote_);
            this.activateContentInspectionGroupBox_.Controls.Add(this.contentInspectionEnable_);
            this.activateContentInspectionGroupBox_.Location = new System.Drawing.Point(5, 5);
            this.mainGridBagLayout_.SetMinimumSize(this.activateContentInspectionGroupBox_, new System.Drawing.Size(590, 475));
            this.activateContentInspectionGroupBox_.Name = "_activateContentInspectionGroupBox";
            this.mainGridBagLayout_.SetPreferredSize(this.activateContentInspectionGroupBox_, new System.Drawing.Size(590, 475));
            this.activateContentInspectionGroupBox_.PreferredSize = new System.Drawing.Size(590, 475);
            this.activateContentInspectionGroupBox_.Size = new System.Drawing.Size(590, 475);
            this.activateContentInspectionGroupBox_.TabIndex = 0;
            this.activateContentInspectionGroupBox_.TabStop = false;
            this.activateContentInspectionGroupBox_.Text = "Activate Content Inspection";
            // 
            // detailsValue_
            // 
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.detailsValue_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 7, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this.detailsValue_.DropDownButton = null;
            this.detailsValue_.Location = new System.Drawing.Point(89, 183);
            this.activateContentInspectionGrigBagLayout_.SetMinimumSize(this.detailsValue_, new System.Drawing.Size(320, 70));
            this.detailsValue_.Name = "_detailsValue";
            this.activateContentInspectionGrigBagLayout_.SetPreferredSize(this.detailsValue_, new System.Drawing.Size(320, 70));
            this.detailsValue_.Size = new System.Drawing.Size(372, 267);
            this.detailsValue_.TabIndex = 5;
            this.detailsValue_.TabStop = true;
            this.detailsValue_.TextBoxArea.AcceptsReturn = true;
            this.detailsValue_.TextBoxArea.AcceptsTab = true;
            this.detailsValue_.TextBoxArea.Multiline = true;
            this.detailsValue_.TextBoxArea.Name = "";
            this.detailsValue_.TextBoxArea.ReadOnly = true;
            this.detailsValue_.TextBoxArea.ScrollBars = ScrollBars.Both;
            this.detailsValue_.TextBoxArea.TabIndex = 0;
            this.detailsValue_.TextBoxArea.WordWrap = false;
            this.detailsValue_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // detailsLabel_
            // 
            this.detailsLabel_.AutoSize = true;
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.detailsLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 10, 0), 0, 0, false));
            this.detailsLabel_.Location = new System.Drawing.Point(35, 183);
            this.detailsLabel_.Name = "_detailsLabel";
            this.detailsLabel_.Size = new System.Drawing.Size(42, 13);
            this.detailsLabel_.TabIndex = 10;
            this.detailsLabel_.Text = "Details:";
            // 
            // vendorValue_
            // 
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.vendorValue_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 6, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 10), 0, 0, false));
            this.vendorValue_.DropDownButton = null;
            this.vendorValue_.Location = new System.Drawing.Point(89, 153);
            this.activateContentInspectionGrigBagLayout_.SetMinimumSize(this.vendorValue_, new System.Drawing.Size(320, 20));
            this.vendorValue_.Name = "_vendorValue";
            this.activateContentInspectionGrigBagLayout_.SetPreferredSize(this.vendorValue_, new System.Drawing.Size(320, 20));
            this.vendorValue_.Size = new System.Drawing.Size(372, 20);
            this.vendorValue_.TabIndex = 4;
            this.vendorValue_.TabStop = true;
            this.vendorValue_.TextBoxArea.Name = "";
            this.vendorValue_.TextBoxArea.ReadOnly = true;
            this.vendorValue_.TextBoxArea.TabIndex = 0;
            this.vendorValue_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // vendorLabel_
            // 
            this.vendorLabel_.AutoSize = true;
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.vendorLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 10, 10), 0, 0, false));
            this.vendorLabel_.Location = new System.Drawing.Point(35, 156);
            this.vendorLabel_.Name = "_vendorLabel";
            this.vendorLabel_.Size = new System.Drawing.Size(44, 13);
            this.vendorLabel_.TabIndex = 8;
            this.vendorLabel_.Text = "Vendor:";
            // 
            // configurationDetailsHeader_
            // 
            this.configurationDetailsHeader_.BackColor = System.Drawing.SystemColors.Control;
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.configurationDetailsHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 3, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 5, 0, 10), 0, 0, false));
            this.configurationDetailsHeader_.Cursor = Cursors.Default;
            this.configurationDetailsHeader_.Location = new System.Drawing.Point(35, 129);
            this.activateContentInspectionGrigBagLayout_.SetMinimumSize(this.configurationDetailsHeader_, new System.Drawing.Size(540, 14));
            this.configurationDetailsHeader_.Name = "_configurationDetailsHeader";
            this.activateContentInspectionGrigBagLayout_.SetPreferredSize(this.configurationDetailsHeader_, new System.Drawing.Size(540, 14));
            this.configurationDetailsHeader_.Size = new System.Drawing.Size(540, 14);
            this.configurationDetailsHeader_.TabIndex = 7;
            this.configurationDetailsHeader_.TabStop = false;
            // 
            // configurationPathShowDetailsBtn_
            // 
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.configurationPathShowDetailsBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 4, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.configurationPathShowDetailsBtn_.HGap = 15;
            this.configurationPathShowDetailsBtn_.Location = new System.Drawing.Point(471, 101);
            this.configurationPathShowDetailsBtn_.Name = "_configurationPathShowDetailsBtn";
            this.configurationPathShowDetailsBtn_.Size = new System.Drawing.Size(104, 23);
            this.configurationPathShowDetailsBtn_.TabIndex = 3;
            this.configurationPathShowDetailsBtn_.Text = "Show Details";
            this.configurationPathShowDetailsBtn_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            this.configurationPathShowDetailsBtn_.Click += new System.EventHandler(this.configurationPathShowDetailsBtn_Click_);
            // 
            // configurationPathBrowseBtn_
            // 
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.configurationPathBrowseBtn_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.configurationPathBrowseBtn_.HGap = 15;
            this.configurationPathBrowseBtn_.Location = new System.Drawing.Point(471, 68);
            this.configurationPathBrowseBtn_.Name = "_configurationPathBrowseBtn";
            this.configurationPathBrowseBtn_.Size = new System.Drawing.Size(84, 23);
            this.configurationPathBrowseBtn_.TabIndex = 2;
            this.configurationPathBrowseBtn_.Text = "Browse...";
            this.configurationPathBrowseBtn_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            this.configurationPathBrowseBtn_.Click += new System.EventHandler(this.configurationPathBrowseBtn_Click_);
            // 
            // configurationFilePath_
            // 
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.configurationFilePath_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 10, 10, 0), 0, 0, false));
            this.configurationFilePath_.DropDownButton = null;
            this.configurationFilePath_.Location = new System.Drawing.Point(35, 69);
            this.activateContentInspectionGrigBagLayout_.SetMinimumSize(this.configurationFilePath_, new System.Drawing.Size(372, 20));
            this.configurationFilePath_.Name = "_configurationFilePath";
            this.activateContentInspectionGrigBagLayout_.SetPreferredSize(this.configurationFilePath_, new System.Drawing.Size(372, 20));
            this.configurationFilePath_.Size = new System.Drawing.Size(426, 20);
            this.configurationFilePath_.TabIndex = 1;
            this.configurationFilePath_.TextBoxArea.Name = "";
            this.configurationFilePath_.TextBoxArea.TabIndex = 0;
            this.configurationFilePath_.TextBoxArea.TextChanged += new System.EventHandler(this.configurationFilePath_TextChanged_);
            this.configurationFilePath_.UIStyle = Xceed.UI.UIStyle.WindowsXP;
            // 
            // configurationFilePathNote_
            // 
            this.configurationFilePathNote_.BackColor = System.Drawing.SystemColors.Control;
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.configurationFilePathNote_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 3, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(20, 0, 0, 5), 0, 0, false));
            this.configurationFilePathNote_.Cursor = Cursors.Default;
            this.configurationFilePathNote_.Location = new System.Drawing.Point(35, 39);
            this.activateContentInspectionGrigBagLayout_.SetMinimumSize(this.configurationFilePathNote_, new System.Drawing.Size(540, 14));
            this.configurationFilePathNote_.Name = "_configurationFilePathNote";
            this.activateContentInspectionGrigBagLayout_.SetPreferredSize(this.configurationFilePathNote_, new System.Drawing.Size(540, 14));
            this.configurationFilePathNote_.Size = new System.Drawing.Size(540, 14);
            this.configurationFilePathNote_.TabIndex = 1;
            this.configurationFilePathNote_.TabStop = false;
            // 
            // contentInspectionEnable_
            // 
            this.contentInspectionEnable_.Checked = false;
            this.contentInspectionEnable_.CheckState = CheckState.Unchecked;
            this.activateContentInspectionGrigBagLayout_.SetConstraints(this.contentInspectionEnable_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.contentInspectionEnable_.HGap = 6;
            this.contentInspectionEnable_.Location = new System.Drawing.Point(15, 15);
            this.activateContentInspectionGrigBagLayout_.SetMinimumSize(this.contentInspectionEnable_, new System.Drawing.Size(560, 24));
            this.contentInspectionEnable_.Name = "_contentInspectionEnable";
            this.activateContentInspectionGrigBagLayout_.SetPreferredSize(this.contentInspectionEnable_, new System.Drawing.Size(560, 24));
            this.contentInspectionEnable_.Size = new System.Drawing.Size(560, 24);
            this.contentInspectionEnable_.TabIndex = 0;
            this.contentInspectionEnable_.Text = "Integrate with 3rd Party Content Inspection Solution";
            this.contentInspectionEnable_.CheckedChanged += new System.EventHandler(this.contentInspectionEnabled_CheckedChanged_);
            // 
            // bottomPanel_
            // 
            this.mainGridBagLayout_.SetConstraints(this.bottomPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.bottomPanel_.Controls.Add(this.lblNote_);
            this.bottomPanel_.Controls.Add(this.lblShadowingWarning_);
            this.bottomPanel_.Location = new System.Drawing.Point(5, 480);
            this.mainGridBagLayout_.SetMinimumSize(this.bottomPanel_, new System.Drawing.Size(200, 100));
            this.bottomPanel_.Name = "_bottomPanel";
            this.mainGridBagLayout_.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(200, 100));
            this.bottomPanel_.Size = new System.Drawing.Size(590, 179);
            this.bottomPanel_.TabIndex = 1;
            // 
            // lblNote_
            // 
            this.lblNote_.AutoSize = true;
            this.bottomPanelGridBagLayout_.SetConstraints(this.lblNote_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this.lblNote_.Location = new System.Drawing.Point(15, 15);
            this.lblNote_.Name = "_lblNote";
            this.lblNote_.Size = new System.Drawing.Size(38, 13);
            this.lblNote_.TabIndex = 10;
            this.lblNote_.Text = "Note:";
            this.lblNote_.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblShadowingWarning_
            // 
            this.lblShadowingWarning_.BackColor = System.Drawing.SystemColors.Control;
            this.bottomPanelGridBagLayout_.SetConstraints(this.lblShadowingWarning_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblShadowingWarning_.Cursor = Cursors.Default;
            this.lblShadowingWarning_.Location = new System.Drawing.Point(63, 15);
            this.bottomPanelGridBagLayout_.SetMinimumSize(this.lblShadowingWarning_, new System.Drawing.Size(512, 14));
            this.lblShadowingWarning_.Name = "_lblShadowingWarning";
            this.bottomPanelGridBagLayout_.SetPreferredSize(this.lblShadowingWarning_, new System.Drawing.Size(512, 14));
            this.lblShadowingWarning_.Size = new System.Drawing.Size(512, 14);
            this.lblShadowingWarning_.TabIndex = 1;
            // 
            // activateContentInspectionGrigBagLayout_
            // 
            this.activateContentInspectionGrigBagLayout_.BottomMargin = 15;
            this.activateContentInspectionGrigBagLayout_.ContainerControl = this.activateContentInspectionGroupBox_;
            this.activateContentInspectionGrigBagLayout_.HorzFarMargin = 15;
            this.activateContentInspectionGrigBagLayout_.HorzNearMargin = 15;
            this.activateContentInspectionGrigBagLayout_.TopMargin = 15;
            // 
            // fileDialog_
            // 
            this.fileDialog_.ShowHelp = true;
            this.fileDialog_.HelpRequest += new System.EventHandler(this.ShowHelp_);
            // 
            // bottomPanelGridBagLayout_
            // 
            this.bottomPanelGridBagLayout_.BottomMargin = 15;
            this.bottomPanelGridBagLayout_.ContainerControl = this.bottomPanel_;
            this.bottomPanelGridBagLayout_.HorzFarMargin = 15;
            this.bottomPanelGridBagLayout_.HorzNearMargin = 15;
            this.bottomPanelGridBagLayout_.TopMargin = 15;
            // 
            // PanelContentInspection
            // 
            this.Controls.Add(this.bottomPanel_);
            this.Controls.Add(this.activateContentInspectionGroupBox_);
            this.Name = "PanelContentInspection";
            this.Size = new System.Drawing.Size(600, 664);
            this.FontChanged += new System.EventHandler(this.PanelContentInspection_FontChanged);
            this.BackColorChanged += new System.EventHandler(this.PanelContentInspection_BackColorChanged);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
            this.activateContentInspectionGroupBox_.ResumeLayout(false);
            this.activateContentInspectionGroupBox_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.detailsValue_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.vendorValue_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.configurationFilePath_)).EndInit();
            this.bottomPanel_.ResumeLayout(false);
            this.bottomPanel_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.activateContentInspectionGrigBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanelGridBagLayout_)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each constant's value equals its own name and matches a resource key that this class
        /// passes as a literal to LocalizationUtils.GetString.
        /// </summary>
        private static class Strings
        {
            public const string PanelContentInspection_activateContentInspectionGroupBox = "PanelContentInspection_activateContentInspectionGroupBox";
            public const string PanelContentInspection_contentInspectionEnable = "PanelContentInspection_contentInspectionEnable";
            public const string PanelContentInspection_configurationFilePathNote = "PanelContentInspection_configurationFilePathNote";
            public const string PanelContentInspection_configurationPathBrowseBtn = "PanelContentInspection_configurationPathBrowseBtn";
            public const string PanelContentInspection_configurationPathShowDetailsBtn = "PanelContentInspection_configurationPathShowDetailsBtn";
            public const string PanelContentInspection_configurationDetailsHeader = "PanelContentInspection_configurationDetailsHeader";
            public const string PanelContentInspection_vendorLabel = "PanelContentInspection_vendorLabel";
            public const string PanelContentInspection_detailsLabel = "PanelContentInspection_detailsLabel";
            public const string PanelContentInspection_allFiles = "PanelContentInspection_allFiles";
            public const string PanelContentInspection_xmlFiles = "PanelContentInspection_xmlFiles";
            public const string PanelContentInspection_BrowseDialogTitle = "PanelContentInspection_BrowseDialogTitle";
            public const string PanelContentInspection_DeactivatingCaption = "PanelContentInspection_DeactivatingCaption";
            public const string PanelContentInspection_DeactivatingText = "PanelContentInspection_DeactivatingText";
            public const string PanelContentInspection_lblNote = "PanelContentInspection_lblNote";
            public const string PanelContentInspection_lblShadowingWarning = "PanelContentInspection_lblShadowingWarning";
            public const string PanelContentInspectionError_NoConfigurationFileIsSpecified = "PanelContentInspectionError_NoConfigurationFileIsSpecified";
            public const string PanelContentInspectionError_ConfigurationFileIsNotValid = "PanelContentInspectionError_ConfigurationFileIsNotValid";
            public const string PanelContentInspectionError_NoAccessToConfigurationFile = "PanelContentInspectionError_NoAccessToConfigurationFile";
            public const string PanelContentInspectionError_MissingCookieToUrlFile = "PanelContentInspectionError_MissingCookieToUrlFile";
            public const string PanelContentInspectionError_Caption = "PanelContentInspectionError_Caption";
        }
        #endregion

        /// <summary>
        /// Keeps the note label in a bold copy of the panel's current font, including the font set
        /// in Localize_.
        /// </summary>
        private void PanelContentInspection_FontChanged(object sender, EventArgs e)
        {
            lblNote_.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
        }

        /// <summary>
        /// Copies the panel's back color to the warning label, which is not among the controls
        /// updated by SetBackColor_.
        /// </summary>
        private void PanelContentInspection_BackColorChanged(object sender, EventArgs e)
        {
            lblShadowingWarning_.BackColor = base.BackColor;
        }
    }
}
