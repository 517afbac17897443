/*
 * Builds the shared shell for the DLP policy panels: a header, a toolbar with New and Refresh
 * buttons, and an empty container for subclass content. It also provides helpers for picking
 * export destinations. Subclasses override Open, Refresh, Populate and PanelID_, and fill the
 * title_ and category_ fields that the IDlpPolicyPanel properties return. At runtime the
 * constructor looks up the policy manager and licensing services. The export helpers take an
 * ExportJob and write a full target path into each ExportItem, or return false if the user
 * cancels.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    using System;
    using System.Collections.Generic;
    using System.Resources;
    using System.Windows.Forms;
    using System.ComponentModel;

    using Caltavex.Common.Policy;
    using Caltavex.Common.Policy.Inspector;
    using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
    using Caltavex.UI.Common.Controls.Basic;
    using Caltavex.UI.Common.Controls.Layout;
    using Caltavex.Utils.DependencyInjection;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.Licensing;
    using Caltavex.Utils.Resources;
    using Caltavex.Utils.Services;
    using Caltavex.Utils.Trace;
    using Caltavex.Utils.WinOS;

    using Xceed.SmartUI;
    using Xceed.SmartUI.Controls.ToolBar;

    /// <summary>
    /// Hosts the panel header, the toolbar and panelContainer_ in a grid-bag layout, and routes the
    /// toolbar clicks to the virtual Open and Refresh methods.
    /// </summary>
    public class BaseDlpPolicyPanel : System.Windows.Forms.UserControl, IDlpPolicyPanel
    {
        #region Strings

        /// <summary>
        /// Holds resource keys whose values equal their names; LocalizationUtils.GetString resolves
        /// them through resourceManager_ when a dialog or message box is built.
        /// </summary>
        private abstract class Strings
        {
            public const string BaseDlpPolicyPanel_SaveFileDialog_Title = "BaseDlpPolicyPanel_SaveFileDialog_Title";
            public const string BaseDlpPolicyPanel_SaveFileDialog_Error_Title = "BaseDlpPolicyPanel_SaveFileDialog_Error_Title";
            public const string BaseDlpPolicyPanel_SaveFileDialog_Error_Message = "BaseDlpPolicyPanel_SaveFileDialog_Error_Message";
            public const string BaseDlpPolicyPanel_SaveFileDialog_SPL_Files = "BaseDlpPolicyPanel_SaveFileDialog_SPL_Files";
            public const string BaseDlpPolicyPanel_SaveFileDialog_SCL_Files = "BaseDlpPolicyPanel_SaveFileDialog_SCL_Files";
            public const string BaseDlpPolicyPanel_SaveFileDialog_Invalid_Destination_Message = "BaseDlpPolicyPanel_SaveFileDialog_Invalid_Destination_Message";
            public const string BaseDlpPolicyPanel_SaveFileDialog_Invalid_Destination_Title = "BaseDlpPolicyPanel_SaveFileDialog_Invalid_Destination_Title";
        }

        /// <summary>
        /// Its members key the toolbar texts that Localize looks up through the generic
        /// LocalizationUtils.GetString overload.
        /// </summary>
        private enum LocalizationStrings
        {
            RefreshToolbarButton,
            NewToolbarButton,
        }


        #endregion
        
        #region Constructor/s & Destructor/s

        public BaseDlpPolicyPanel()
        {
            // Gives the panel a tracer even when GetServices_ is skipped in the designer; at
            // runtime GetServices_ replaces it with one named by PanelID_.
            tracer_ = TracerFactory.GetTracer(typeof(BaseDlpPolicyPanel));
            InitializeComponent();
            // Service lookups run only at runtime, so the Visual Studio designer can build the
            // control without the service registry.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                GetServices_();
            }
        }

        public BaseDlpPolicyPanel(ResourceManager resourceManager) : this()
        {
            // this() runs first, so the services are already fetched; the toolbar texts stay at
            // their designer defaults until Localize is called.
            resourceManager_ = resourceManager;
        }

        #endregion

        #region Public Methods

        #region IDlpPolicyPanel

        public virtual void Localize(ResourceManager resourceManager)
        {
            // Stores the manager because the save dialogs and message boxes read their strings
            // from resourceManager_ later, not only here.
            resourceManager_ = resourceManager;
            toolbar_new_.Text = LocalizationUtils.GetString<LocalizationStrings>(resourceManager_, LocalizationStrings.NewToolbarButton);
            toolbar_refresh_.Text = LocalizationUtils.GetString<LocalizationStrings>(resourceManager_, LocalizationStrings.RefreshToolbarButton);
        }

        /// <summary>
        /// Does nothing in the base class; subclasses load their content here.
        /// </summary>
        public virtual void Populate() 
        {
        
        }
        
        #endregion

        #region Properties
        
        public Control PanelControl
        {
            get { return this; }
        }

        public String PanelTitle
        {
            get { return title_; }
        }

        public PolicyCategory Category
        {
            get { return category_; }
        }

        public PanelHeaderAppearance PanelAppearance
        {
            get { return panelAppearance_; }
            set
            {
                panelAppearance_ = value;
                // Every assignment reinitializes the header, so setting the same appearance twice
                // repaints it twice.
                panelHeader_.Init(panelAppearance_);
            }
        }
        
        #endregion

        #endregion

        #region Protected Methods

        /// <summary>
        /// It runs from the base constructor, so an override of PanelID_ executes before the
        /// derived constructor body. Its value therefore must not depend on fields set there.
        /// </summary>
        private void GetServices_()
        {
            IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");

            tracer_ = TracerFactory.GetTracer(PanelID_);
            // The results are left in protected fields for subclasses; no null check is made on
            // the registry or the services.
            policyManager_ = serviceRegistry.GetService<IPolicyManager>("PolicyManager");

            licensingInfo_ = serviceRegistry.GetService<ILicensingInfo>();
        }

        /// <summary>
        /// Defaults to "BasePanel". Derived panels override it so their tracer gets its own name.
        /// </summary>
        protected virtual string PanelID_
        {
            get { return panelID_; }
        }

        /// <summary>
        /// One item gets a Save File dialog with a name and extension. Several items get a folder
        /// picker, and a file name is derived for each item.
        /// </summary>
        protected virtual bool BrowseForZipFilePath_(ExportJob exportJob)
        {
            if (exportJob.Items.Count == 1)
                return SelectPathForSingleExportItem_(exportJob);

            return SelectPathForMultipleExportItems_(exportJob);
        }

        private bool SelectPathForSingleExportItem_(ExportJob exportJob)
        {
            // The caller must have added at least one item; only Items[0] is used.
            ExportItem exportItem = exportJob.Items[0];

            string fileExtension;
            string filterTokenIdentifier;
            string filterExtension;
            switch (exportJob.Type)
            {
                case ExportImportType.SPL:
                    fileExtension = "spl";
                    filterTokenIdentifier = Strings.BaseDlpPolicyPanel_SaveFileDialog_SPL_Files;
                    filterExtension = " (*.spl)|*.spl";
                    break;

                case ExportImportType.SCL:
                    fileExtension = "scl";
                    filterTokenIdentifier = Strings.BaseDlpPolicyPanel_SaveFileDialog_SCL_Files;
                    filterExtension = " (*.scl)|*.scl";
                    break;

                default:
                    // Only SPL and SCL are accepted here, and the exception is thrown before any
                    // dialog is shown.
                    throw new NotSupportedException("the given ExportImportType is not supported");
            }

            using (var dialog = new SaveFileDialog())
            {
                dialog.AddExtension = true;
                dialog.CheckPathExists = true;
                dialog.DefaultExt = fileExtension;
                dialog.OverwritePrompt = true;
                dialog.FileName = exportItem.Name;
                string extensionFilter = LocalizationUtils.GetString(resourceManager_, filterTokenIdentifier);
                dialog.Filter = extensionFilter + filterExtension;
                dialog.Title = LocalizationUtils.GetString(resourceManager_, Strings.BaseDlpPolicyPanel_SaveFileDialog_Title);

                // Cancel returns false. A non-local path is accepted at once. A local path brings
                // up the warning box: OK accepts it, and Cancel reopens the save dialog.
                do
                {
                    if (dialog.ShowDialog() == DialogResult.Cancel)
                        return false;

                    string notUsedShortPath;
                    bool isLocal = WinEnvUtils.IsLocalPath(dialog.FileName, out notUsedShortPath);
                    
                    // we save the full path, even if it is not local in order 
                    // to give the not-supported exception later on, while exporting
                    exportItem.Path = notUsedShortPath;
                    if (isLocal == false)
                        return true;
                }
                while (MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.BaseDlpPolicyPanel_SaveFileDialog_Error_Message),
                                            LocalizationUtils.GetString(resourceManager_, Strings.BaseDlpPolicyPanel_SaveFileDialog_Error_Title),
                                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK);

                return true;
            }
        }

        /// <summary>
        /// The folder loop repeats until the user cancels (false), or picks an existing folder and
        /// either it is not local or they press OK on the warning. Any exception in an iteration
        /// shows the invalid-destination message and retries.
        /// </summary>
        private bool SelectPathForMultipleExportItems_(ExportJob exportJob)
        {
            string destinationPath = null;
            bool isPathLocal;

            using (var browserLauncher = new BrowseForFolderLauncher())
            {
                browserLauncher.Caption = LocalizationUtils.GetString(resourceManager_, Strings.BaseDlpPolicyPanel_SaveFileDialog_Title);

                while (true)
                {
                    try
                    {
                        if (browserLauncher.ShowDialog() == DialogResult.Cancel)
                            return false;

                        isPathLocal = WinEnvUtils.IsLocalPath(browserLauncher.SelectedPath, out destinationPath);
                        // A folder that does not exist gets the invalid-destination message and
                        // reopens the picker, before the local-path warning.
                        if (CheckDestinationDirectory_(destinationPath) == false)
                            continue;

                        if (isPathLocal == false)
                            break;

                        if (MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.BaseDlpPolicyPanel_SaveFileDialog_Error_Message),
                                                  LocalizationUtils.GetString(resourceManager_, Strings.BaseDlpPolicyPanel_SaveFileDialog_Error_Title),
                                                  MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                            break;
                    }
                    catch (Exception)
                    {
                        PresentInvalidDestinationMessage_();                    
                    }
                }
            }

            // Unlike the single-item path, any type other than SPL falls through to "scl" instead
            // of throwing.
            string fileExtension = exportJob.Type == ExportImportType.SPL ? "spl" : "scl";
            foreach (ExportItem exportItem in exportJob.Items)
            {
                // The copy counter restarts for each item. For example, a name "Rules" in folder D
                // becomes D\Rules.spl; if that exists it tries D\Rules (1).spl, then D\Rules
                // (2).spl, and so on. Only files already on disk are checked.
                exportItem.Path = ComposeFilePath_(destinationPath, exportItem.Name, fileExtension);

                // if the file already exists, we will try to compose a new name
                // by appending a number and validate again
                int copyNumber = 1;
                while (System.IO.File.Exists(exportItem.Path))
                {
                    string newFileName = exportItem.Name + " (" + copyNumber++ + ")";
                    exportItem.Path = ComposeFilePath_(destinationPath, newFileName, fileExtension);
                }
            }

            return true;
        }

        /// <summary>
        /// ChangeExtension would replace the part after the last dot, so "rules.v2" would lose
        /// ".v2". Dotted names are therefore appended to instead: "rules.v2" gives "rules.v2.scl",
        /// while "rules" gives "rules.scl". Only the file name is checked for a dot, not dirPath.
        /// </summary>
        private string ComposeFilePath_(string dirPath, string fileOrigName, string fileExtension)
        {
            if (fileOrigName.Contains(".") == false)
                return System.IO.Path.ChangeExtension(System.IO.Path.Combine(dirPath, fileOrigName), fileExtension);

            else
                return System.IO.Path.Combine(dirPath, fileOrigName) + "." + fileExtension;
        }

        /// <summary>
        /// Shows the error itself before returning false, so callers only need to retry.
        /// </summary>
        private bool CheckDestinationDirectory_(string destination)
        {
            if (System.IO.Directory.Exists(destination) == false)
            {
                PresentInvalidDestinationMessage_();
                return false;
            }

            return true;
        }

        private void PresentInvalidDestinationMessage_()
        {
            MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, Strings.BaseDlpPolicyPanel_SaveFileDialog_Invalid_Destination_Message),
                                  LocalizationUtils.GetString(resourceManager_, Strings.BaseDlpPolicyPanel_SaveFileDialog_Invalid_Destination_Title),
                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Returns true for directory-not-found, unauthorized access, and aborted operations
        /// carrying e18_AccessDenied or e31_CommonFatalError. Every other exception, including
        /// other SOperationAbortedException errors, gives false.
        /// </summary>
        protected bool AnalyzeExportException(Exception exportException)
        {
            if (exportException is System.IO.DirectoryNotFoundException ||
                exportException is System.UnauthorizedAccessException)
                return true;
            
            else if (exportException is SOperationAbortedException)
            {
                // The is check above guarantees the cast succeeds, so exopAbortedException is
                // never null here.
                SOperationAbortedException exopAbortedException = exportException as SOperationAbortedException;
                if (exopAbortedException.Error == Errors.e18_AccessDenied 
                    || exopAbortedException.Error == Errors.e31_CommonFatalError)
                    return true;
            }

            return false;  
        }

        /// <summary>
        /// Does nothing in the base class; the New button calls it with null.
        /// </summary>
        public virtual void Open(object item) {  }
        /// <summary>
        /// Overrides Control.Refresh with a no-op, so the base control is not invalidated here; the
        /// Refresh toolbar button reaches subclasses through this override.
        /// </summary>
        public override void Refresh() {  }

        private void toolbar_refresh_Click_(object sender, SmartItemClickEventArgs e)
        {
            // Virtual dispatch sends the click to the derived panel's Refresh.
            Refresh();
        }

        private void toolbar_new_Click_(object sender, SmartItemClickEventArgs e)
        {
            Open(null);
        }

        protected ResourceManager ResourceMngr
        {
            get { return resourceManager_; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the designer container is released here; the services fetched in GetServices_
            // are not disposed.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #endregion Protected Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseDlpPolicyPanel));
            this.panelContainer_ = new System.Windows.Forms.Panel();
            this.mainGridbagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.toolBarPanel_ = new Caltavex.UI.Common.Controls.Layout.Layout3DPanel();
            this.toolBar_ = new Xceed.SmartUI.Controls.ToolBar.SmartToolBar(this.components);
            this.toolbar_new_ = new Xceed.SmartUI.Controls.ToolBar.Tool("New");
            this.separatorTool1 = new Xceed.SmartUI.Controls.ToolBar.SeparatorTool();
            this.toolbar_refresh_ = new Xceed.SmartUI.Controls.ToolBar.Tool("Refresh");
            this.tool3 = new Xceed.SmartUI.Controls.ToolBar.Tool();
            this.leftToolBarBorder_ = new System.Windows.Forms.Panel();
            this.panelHeader_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyPanelHeader();
            ((System.ComponentModel.ISupportInitialize)(this.mainGridbagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolBar_)).BeginInit();
            this.SuspendLayout();
            // 
            // _panelContainer
            // 
            this.mainGridbagLayout_.SetConstraints(this.panelContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panelContainer_.Location = new System.Drawing.Point(0, 80);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainGridbagLayout_)).SetMinimumSize(this.panelContainer_, new System.Drawing.Size(344, 270));
            this.panelContainer_.Name = "_panelContainer";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainGridbagLayout_)).SetPreferredSize(this.panelContainer_, new System.Drawing.Size(344, 270));
            this.panelContainer_.Size = new System.Drawing.Size(696, 293);
            this.panelContainer_.TabIndex = 5;
            // 
            // mainGridbagLayout_
            // 
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainGridbagLayout_)).ContainerControl = this;
            // 
            // _toolBarPanel
            // 
            this.toolBarPanel_.BottomLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(103)))), ((int)(((byte)(103)))), ((int)(((byte)(103)))));
            this.mainGridbagLayout_.SetConstraints(this.toolBarPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.toolBarPanel_.Location = new System.Drawing.Point(1, 50);
            this.toolBarPanel_.MainControl = this.toolBar_;
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainGridbagLayout_)).SetMinimumSize(this.toolBarPanel_, new System.Drawing.Size(2085, 30));
            this.toolBarPanel_.Name = "_toolBarPanel";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainGridbagLayout_)).SetPreferredSize(this.toolBarPanel_, new System.Drawing.Size(2085, 30));
            this.toolBarPanel_.Size = new System.Drawing.Size(695, 30);
            this.toolBarPanel_.TabIndex = 6;
            this.toolBarPanel_.TopLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            // 
            // _toolBar
            // 
            this.toolBar_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.toolBar_.Dock = System.Windows.Forms.DockStyle.None;
            this.toolBar_.Items.AddRange(new Xceed.SmartUI.SmartItem[] {
            this.toolbar_new_,
            this.separatorTool1,
            this.toolbar_refresh_,
            this.tool3});
            this.toolBar_.Location = new System.Drawing.Point(0, 0);
            this.toolBar_.Name = "_toolBar";
            this.toolBar_.Size = new System.Drawing.Size(695, 26);
            this.toolBar_.TabIndex = 3;
            this.toolBar_.Text = "_toolBar";
            // 
            // _toolbar_new
            // 
            this.toolbar_new_.Image = ((System.Drawing.Image)(resources.GetObject("_toolbar_new.Image")));
            this.toolbar_new_.Name = "tool1";
            this.toolbar_new_.Text = "New";
            this.toolbar_new_.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolbar_new_Click_);
            // 
            // separatorTool1
            // 
            this.separatorTool1.Name = "separatorTool1";
            // 
            // _toolbar_refresh
            // 
            this.toolbar_refresh_.Image = ((System.Drawing.Image)(resources.GetObject("_toolbar_refresh.Image")));
            this.toolbar_refresh_.Name = "tool2";
            this.toolbar_refresh_.Text = "Refresh";
            this.toolbar_refresh_.Click += new Xceed.SmartUI.SmartItemClickEventHandler(this.toolbar_refresh_Click_);
            // 
            // tool3
            // 
            this.tool3.Name = "tool3";
            // 
            // _leftToolBarBorder
            // 
            this.leftToolBarBorder_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(153)))), ((int)(((byte)(157)))), ((int)(((byte)(169)))));
            this.mainGridbagLayout_.SetConstraints(this.leftToolBarBorder_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.leftToolBarBorder_.Location = new System.Drawing.Point(0, 50);
            this.leftToolBarBorder_.Name = "_leftToolBarBorder";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainGridbagLayout_)).SetPreferredSize(this.leftToolBarBorder_, new System.Drawing.Size(1, 30));
            this.leftToolBarBorder_.Size = new System.Drawing.Size(1, 30);
            this.leftToolBarBorder_.TabIndex = 8;
            // 
            // _panelHeader
            // 
            this.mainGridbagLayout_.SetConstraints(this.panelHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panelHeader_.Location = new System.Drawing.Point(0, 0);
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainGridbagLayout_)).SetMinimumSize(this.panelHeader_, new System.Drawing.Size(344, 80));
            this.panelHeader_.ModuleImage = ((System.Drawing.Image)(resources.GetObject("_panelHeader.ModuleImage")));
            this.panelHeader_.ModuleName = "Data Control";
            this.panelHeader_.Name = "_panelHeader";
            this.panelHeader_.PanelBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(226)))), ((int)(((byte)(229)))), ((int)(((byte)(254)))));
            this.panelHeader_.PanelBackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(159)))), ((int)(((byte)(167)))), ((int)(((byte)(217)))));
            this.panelHeader_.PanelName = "Dashboard";
            ((Syncfusion.Windows.Forms.Tools.LayoutManager)(this.mainGridbagLayout_)).SetPreferredSize(this.panelHeader_, new System.Drawing.Size(344, 50));
            this.panelHeader_.Size = new System.Drawing.Size(696, 50);
            this.panelHeader_.TabIndex = 7;
            // 
            // BaseDlpPolicyPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.leftToolBarBorder_);
            this.Controls.Add(this.panelHeader_);
            this.Controls.Add(this.toolBarPanel_);
            this.Controls.Add(this.panelContainer_);
            this.DoubleBuffered = true;
            this.Name = "BaseDlpPolicyPanel";
            this.Size = new System.Drawing.Size(696, 373);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridbagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolBar_)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Protected Members

        /// <summary>
        /// Starts as an empty string, so PanelTitle is never null unless a subclass sets it so.
        /// </summary>
        protected string title_ = "";

        protected Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PanelHeaderAppearance panelAppearance_;
        protected Caltavex.Utils.Licensing.ILicensingInfo licensingInfo_;
        protected Caltavex.Utils.Trace.Tracer tracer_;
        private string panelID_ = "BasePanel";
        protected Caltavex.Common.Policy.IPolicyManager policyManager_;
        protected System.Resources.ResourceManager resourceManager_;
        protected Caltavex.Common.Policy.Inspector.PolicyCategory category_;

        #endregion

        #region Nested Types

        /// <summary>
        /// Export details for one policy. Name seeds the file name, and Path is filled by the
        /// browse helpers with the full target file.
        /// </summary>
        protected class ExportItem
        {
            public ExportItem(string name, object id)
            {
                Name = name;
                Id = id;
            }

            public string Name;
            public object Id;
            public string Path;
            public Exception Exception;
        }

        /// <summary>
        /// Items decides the dialog used: exactly one item gives a save-file dialog, and any other
        /// count gives the folder picker.
        /// </summary>
        protected class ExportJob
        {
            public ExportJob(ExportImportType type)
            {
                Type = type;
                // The list starts empty; callers add items before calling BrowseForZipFilePath_.
                Items = new List<ExportItem>();
            }

            public ExportImportType Type;
            public IList<ExportItem> Items;
        }

        #endregion

        #region Designer Members

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Public, so code outside the panel can reach the toolbar directly.
        /// </summary>
        public Xceed.SmartUI.Controls.ToolBar.SmartToolBar toolBar_;
        protected System.Windows.Forms.Panel panelContainer_;
        private Caltavex.UI.Common.Controls.Layout.Layout3DPanel toolBarPanel_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridbagLayout_;
        protected Xceed.SmartUI.Controls.ToolBar.Tool toolbar_new_;
        protected Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.PolicyPanelHeader panelHeader_;
        protected System.Windows.Forms.Panel leftToolBarBorder_;
        protected Xceed.SmartUI.Controls.ToolBar.SeparatorTool separatorTool1;
        protected Xceed.SmartUI.Controls.ToolBar.Tool toolbar_refresh_;
        protected Xceed.SmartUI.Controls.ToolBar.Tool tool3;

        #endregion
    }
}
