/*
 * Shows a modal dialog that edits global end-user messages, with one tab per message category the
 * license enables plus an options tab. After constructing it, callers must call Init before
 * Localize: Init creates any missing data source and synchronizer, builds the tab pages, reads
 * every message-center definition from the policy manager in chunks and routes each global,
 * visible one to the tab of its layout type, then initializes every tab. Each page's Tag holds its
 * tab object, and the form finds tabs by casting that Tag. A thumbnail change or a confirmed
 * component edit re-reads all definitions and updates the tabs. OK closes the form only if the
 * options tab saves.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using Caltavex.UI.Common.Utils;
using Caltavex.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils.Licensing;
using Qios.DevSuite.Components;
using Caltavex.Utils.Services;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Resources;
using Caltavex.Common;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    /// <summary>
    /// Every tab page added here carries its tab object in Tag, and all lookups by layout type scan
    /// the pages in control order.
    /// </summary>
    public class GlobalEndUsersDialogsForm : Form
    {
        #region Private Members

        /// <summary>
        /// Set only by the two constructors that take a policy manager; every definition read goes
        /// through it.
        /// </summary>
        private IPolicyManager policyManager_;
        /// <summary>
        /// Shared by every category tab and the options tab; Init creates and loads it only when no
        /// constructor supplied one.
        /// </summary>
        private EndUserMessagesComponentsDataSource componentsDataSoruce_;
        /// <summary>
        /// Shared by all category tabs; Init builds it over the data source when it is missing.
        /// </summary>
        private LayoutComponentsSynchronizer synchronizer_;
        /// <summary>
        /// Filled by Localize; it is the only text the explanation label ever receives, whichever
        /// tab is active.
        /// </summary>
        private string tabDataControlExplanation_;
        /// <summary>
        /// Cached by GetLicensingInfo_ on first use.
        /// </summary>
        private ILicensingInfo licensingInfo_;
        /// <summary>
        /// Created in LoadAllTabs; the OK handler casts it to MessageOptions to save.
        /// </summary>
        private ITab optionsTab_;

        private System.ComponentModel.IContainer components;
        private QTabControl tabsEndUserDialogs;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOk_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton btnHelp_;
        private Caltavex.UI.Common.Controls.XP.XpButton btnEditComponents;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblTabExplanation;
        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalEndUsersDialogsForm"/> class.
        /// </summary>
        public GlobalEndUsersDialogsForm()
        {
            // Controls are created here, before any constructor assigns the collaborator fields.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalEndUsersDialogsForm"/> class.
        /// </summary>
        public GlobalEndUsersDialogsForm(IPolicyManager policyManager, EndUserMessagesComponentsDataSource dataSource, LayoutComponentsSynchronizer synchronizer)
            : this()
        {
            // Kept as given; Init creates only the pieces still null.
            this.policyManager_ = policyManager;
            this.componentsDataSoruce_ = dataSource;
            this.synchronizer_ = synchronizer;
        }
        #endregion

        #region Public
        //************************************
        // Method:    GlobalEndUsersDialogsForm
        // Returns:   
        // Qualifier: : Form(), policyManager_(policyManager)
        // Parameter: IPolicyManager policyManager
        //************************************
        public GlobalEndUsersDialogsForm(IPolicyManager policyManager)
            : this()
        {
            // Data source and synchronizer stay null here, so Init creates both.
            policyManager_ = policyManager;
        }
        //************************************
        // Method:    Init
        // Returns:   void
        //************************************
        public void Init()
        {

            // The data source must exist first, because the synchronizer and every tab are built
            // over it.
            if (this.componentsDataSoruce_ == null)
            {
                this.componentsDataSoruce_ = new EndUserMessagesComponentsDataSource(this.policyManager_);
                //Init
                componentsDataSoruce_.LoadData();
            }

            if (this.synchronizer_ == null) {
                this.synchronizer_ = new LayoutComponentsSynchronizer(this.componentsDataSoruce_);
            }

            // Pages must exist before messages are routed to them, and each tab is initialized
            // only after its messages are added.
            LoadAllTabs();


            SetAllGlobalMessages();

            InitAllTabs_();

            // Default help topic until a page is activated and sets its own topic.
            this.btnHelp_.HelpTopic = HelpTopics.PolicyWorld.EndUserMessages.DataControlTab;
        }

        //************************************
        // Method:    Localize
        // Returns:   void
        // Parameter: ResourceManager mgr
        //************************************
        public void Localize(ResourceManager mgr)
        {
            //Buttons
            Text = GetLocalizedString_(Strings.Title, mgr);
            // OK and Cancel use unprefixed keys, while the other texts go through
            // GetLocalizedString_, which adds Strings.Prefix.
            btnOk_.Text = LocalizationUtils.GetString(mgr, Strings.OK);
            btnCancel_.Text = LocalizationUtils.GetString(mgr, Strings.Cancel);
            btnEditComponents.Text = GetLocalizedString_(Strings.EditComponents, mgr);

            //Explanations
            tabDataControlExplanation_ = GetLocalizedString_(Strings.DataControlTabExplanation, mgr);
            // Pushes the new text to the label at once, since it is only set otherwise when the
            // active page changes.
            SetCurrentTabExplanation_();


            //Tabs
            foreach (QTabPage newPage in tabsEndUserDialogs.Controls)
            {
                // Every page was added by AddTab_, which stores an ITab in Tag; without Init there
                // are no pages, so no tab names are set.
                var ll = (ITab)newPage.Tag;
                ll.Localize(mgr);
                newPage.Text = ll.TabName;
            }    

            //Other
            this.Icon = ControlUtils.CompanyIcon;
        }

        /// <summary>
        /// Get Message dictionary of a tab by the specific type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string,MessageLayoutBag>> GetMessageDictionary(MessageCenterLayoutTypes type)
        {
            // Returns the first tab whose Type matches, or null when no page has that type, for
            // example when its feature is not licensed.
            foreach (QTabPage newPage in tabsEndUserDialogs.Controls)
            {
                IEndUserMessagesTab tab = (IEndUserMessagesTab)newPage.Tag;

                if (tab.Type == type)
                {
                    // Returns the dictionary exactly as the tab exposes it.
                    return ((IEndUserMessagesTab)newPage.Tag).MessagesDictionary;
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the message dictionary by the specific tab type.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="dictionary"></param>
        public void SetMessageDictionary(MessageCenterLayoutTypes type, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, MessageLayoutBag>> dictionary)
        {
            // Unlike GetMessageDictionary, this does not stop at the first match: every tab of
            // that type receives the same dictionary, and it has no effect when none matches.
            foreach (QTabPage newPage in tabsEndUserDialogs.Controls)
            {
                var tab = (IEndUserMessagesTab)newPage.Tag;

                if (tab.Type == type)
                {
                    tab.MessagesDictionary = dictionary;

                }
            }
        }
        #endregion

        /// <summary>
        /// Selects the first page of the given type; if none exists, the current page stays active.
        /// </summary>
        internal void SetInitialDisplay(MessageCenterLayoutTypes layoutType)
        {
            foreach(QTabPage tp in tabsEndUserDialogs.Controls) {
                IEndUserMessagesTab tab =(IEndUserMessagesTab)tp.Tag;
                if(tab.Type == layoutType) {
                    tabsEndUserDialogs.ActiveTabPage = tp;
                    return;
                }
            }
        }
        #region Private Methods
        //************************************
        // Method:    BtnOk_Click_
        // Returns:   void
        // Parameter: object sender
        // Parameter: EventArgs e
        //************************************
        void BtnOk_Click_(object sender, System.EventArgs e)
        {

            // The dialog stays open when Save returns false, so the user can correct the options.
            if (((MessageOptions)optionsTab_).Save())
            {
                Close();
            }
        }

        /// <summary>
        /// Adds the tab.
        /// </summary>
        /// <param name="tab">The tab.</param>
        private void AddTab_(ITab tab)
        {
            // The strip position comes from the tab's own TabControlIndex rather than from the
            // order of the AddTab_ calls.
            QTabPage newPage = GenerateTab(tab.TabControlIndex);
            newPage.Tag = tab;
            // Each activation updates the Edit Components button and the help topic for that tab.
            newPage.Activated += new System.EventHandler(newPage_Activated);
            SetNewTabLayout(newPage, tab.TabObject);
        }

        void newPage_Activated(object sender, System.EventArgs e)
        {
            // Casts to IEndUserMessagesTab to read Type and HelpTopic.
            var tab = (IEndUserMessagesTab)((QTabPage)sender).Tag;


            // Only the tab whose type is Unknown (the general tab) enables Edit Components, which
            // overrides the license-based value set in LoadAllTabs.
            this.btnEditComponents.Enabled = tab.Type == MessageCenterLayoutTypes.Unknown;

            this.btnHelp_.HelpTopic = tab.HelpTopic;
        }
        /// <summary>
        /// Generates the tab.
        /// </summary>
        /// <returns></returns>
        private QTabPage GenerateTab(int tabOrder)
        {
            QTabPage newPage = new QTabPage();
            // The page joins the tab control before it is styled, and the tab control owns it from
            // here.
            this.tabsEndUserDialogs.Controls.Add(newPage);

            newPage.Appearance.BackgroundStyle = QColorStyle.Solid;
            newPage.Appearance.ShowBorders = true;
            newPage.Appearance.ShowBorderTop = false;

            newPage.AutoScroll = true;
            newPage.ButtonOrder = tabOrder;

            //Background
            newPage.ColorScheme.TabPageBackground1.SetColor("Default", Color.WhiteSmoke, false);
            newPage.ColorScheme.TabPageBackground2.SetColor("Default", Color.WhiteSmoke, false);
            newPage.ColorScheme.TabPageBorder.SetColor("Default", System.Drawing.SystemColors.ControlDark, false);
            // Starting size only; the border layout below places the content inside it.
            newPage.Size = new System.Drawing.Size(708, 556);
            return newPage;
        }

        //************************************
        // Method:    SetNewTabLayout
        // Returns:   void
        // Parameter: QTabPage newPage
        // Parameter: Control tabObject
        //************************************
        private void SetNewTabLayout(QTabPage newPage, Control tabObject)
        {
            // Passing the form's components container means the layout is disposed along with the
            // form.
            Syncfusion.Windows.Forms.Tools.BorderLayout borderLayout1 = new Syncfusion.Windows.Forms.Tools.BorderLayout(components);
            newPage.SuspendLayout();

            // borderLayout1
            borderLayout1.BeginInit();
            // A 20-pixel margin is set at the top, bottom and both sides, with zero gaps, so the
            // content sits 20 pixels inside the page.
            borderLayout1.BottomMargin = 20;
            borderLayout1.ContainerControl = newPage;
            borderLayout1.HGap = 0;
            borderLayout1.HorzFarMargin = 20;
            borderLayout1.HorzNearMargin = 20;
            borderLayout1.TopMargin = 20;
            borderLayout1.VGap = 0;

            newPage.Controls.Add(tabObject);
            // The center position makes the tab's control fill whatever space the margins leave.
            borderLayout1.SetPosition(tabObject, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            newPage.ResumeLayout(false);
            borderLayout1.EndInit();
            this.ResumeLayout(false);
           
        }

        //************************************
        // Method:    SetAllGlobalMessages
        // Returns:   void
        //************************************
        private void SetAllGlobalMessages()
        {
            // Reads current definitions from the policy manager rather than from the data source.
            System.Collections.Generic.List<DefItem> list = GetAllMessageDefItems_();

            for (int i = 0; i < list.Count; i++)
            {
                // A message is routed only if it is global and visible and its thumbnail key is
                // not "AskUserProceed"; it goes to every page whose type equals its layout type,
                // with no break.
                MessageCenterLayout curMessage = new MessageCenterLayout(list[i]);
                //Is global and visible
                if (curMessage.IsMessageGlobal() && curMessage.Visible && EndUserMessageEditorUtils.GetThumbnailKey(curMessage) != "AskUserProceed")
                {
                    foreach (QTabPage newPage in this.tabsEndUserDialogs.Controls)
                    {
                        IEndUserMessagesTab tab = (IEndUserMessagesTab)newPage.Tag;

                        if (tab.Type == curMessage.LayoutType)
                        {
                            ((IEndUserMessagesTab)newPage.Tag).AddMessageLayout(list[i]);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Gets all message DefItems.
        /// </summary>
        /// <returns></returns>
        private System.Collections.Generic.List<DefItem> GetAllMessageDefItems_()
        {
            bool firstChunk;
            uint uiNumRecords;
            PolicyDefinition recordsDef;

            // Get 1st chunk and initialize recordsDef
            System.Collections.Generic.List<DefItem> list = new System.Collections.Generic.List<DefItem>();
            // Asks for up to 1000 records. The boolean returned through firstChunk acts as a "more
            // records remain" flag, and uiNumRecords and recordsDef are passed back on each
            // follow-up call.
            list.AddRange(this.policyManager_.GetAllDefItemsFirstChunk(ReservedDefinitions.MessageCenter,
                                                        1000, true, out firstChunk,
                                                        out uiNumRecords, out recordsDef));
            // Get remaining records
            uint uiChunkNum = 0;
            // Each call overwrites the flag, so the loop ends on the first reply that reports
            // nothing further.
            while (firstChunk)
            {
                // The first call counts as chunk 0, so follow-ups request chunk 1, then 2, and so
                // on; if the manager reports more after chunks 0 and 1, the loop fetches chunk 2
                // and then stops.
                ++uiChunkNum;
                list.AddRange(this.policyManager_.GetAllDefItems(recordsDef,
                                                1000, uiChunkNum, uiNumRecords, true, null, out firstChunk));
            }

            return list;
        }




        //************************************
        // Method:    GetLicensingInfo_
        // Returns:   Caltavex.Utils.Licensing.ILicensingInfo
        //************************************
        private ILicensingInfo GetLicensingInfo_()
        {

            // Resolved from the "commonServiceRegistry" component once, and every later call
            // reuses the cached instance.
            if (this.licensingInfo_ == null)
            {
                IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
                this.licensingInfo_ = serviceRegistry.GetService<ILicensingInfo>();
            }
            return licensingInfo_;
        }

        private static string GetLocalizedString_(string stringToGet, ResourceManager mgr)
        {
            // Builds the resource key as Prefix plus name; for example, Title yields
            // "AdministrativeSettings_GlobalEndUserDialogsForm_Title".
            return LocalizationUtils.GetString(mgr, Strings.Prefix + stringToGet);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Hands the click to the active tab, then casts that same Tag to the concrete
        /// EndUserMessagesTab to read the edit result, and refreshes every tab only when it is OK.
        /// </summary>
        private void btnEditComponents_Click_(object sender, EventArgs e)
        {
            ((IEndUserMessagesTab)tabsEndUserDialogs.ActiveTabPage.Tag).OnClick();

            if (((EndUserMessagesTab)tabsEndUserDialogs.ActiveTabPage.Tag).EditComponentsResult == System.Windows.Forms.DialogResult.OK)
            {
                RefreshTabs_();
            }
        }

        private void tabsEndUserDialogs_ActivePageChanged(object sender, QTabPageChangeEventArgs e)
        {
            // Reapplies the same explanation text on every page change.
            SetCurrentTabExplanation_();
        }
        #endregion

        //************************************
        // Method:    SetCurrentTabExplanation_
        // Returns:   void
        //************************************
        private void SetCurrentTabExplanation_()
        {
            lblTabExplanation.Text = tabDataControlExplanation_;
        }

        private void InitAllTabs_()
        {
            foreach (QTabPage newPage in tabsEndUserDialogs.Controls)
            {
                var ll = (ITab)newPage.Tag;
                // Runs after SetAllGlobalMessages in Init, so each tab starts with its messages
                // already added.
                ll.Init();
            }
        }
        //************************************
        // Method:    LoadAllTabs
        // Returns:   void
        //************************************
        private void LoadAllTabs()
        {


            //General
            this.AddTab_(MessageCenterLayoutTypes.Unknown, ApplicationFeatures.PolicyWorldEndUserMessagesGeneralTab.ToString(), HelpTopics.PolicyWorld.EndUserMessages.DataControlTab);

            //PortDeviceControlTab
            this.AddTab_(MessageCenterLayoutTypes.DeviceControl, ApplicationFeatures.PolicyWorldEndUserMessagesPortDeviceControlTab.ToString(), HelpTopics.PolicyWorld.EndUserMessages.PortProtectionTab);

            //MediaEncryptionTab
            this.AddTab_(MessageCenterLayoutTypes.MediaEncryption, ApplicationFeatures.PolicyWorldEndUserMessagesMediaEncyptionTab.ToString(), HelpTopics.PolicyWorld.EndUserMessages.MediaEncryptionTab);

            //HDEncryptionTab
            this.AddTab_(MessageCenterLayoutTypes.HardDiskEncryption, ApplicationFeatures.PolicyWorldEndUserMessagesHDEncryptionTab.ToString(), HelpTopics.PolicyWorld.EndUserMessages.HardDiskEncryptionTab);

            //MobileMessagesTab
            this.AddTab_(MessageCenterLayoutTypes.MobileMessages, ApplicationFeatures.PolicyWorldEndUserMessagesApplicationControlTab.ToString(), HelpTopics.PolicyWorld.EndUserMessages.MobileMessagesTab);

            //AdministrationTab
            this.AddTab_(MessageCenterLayoutTypes.Administration, ApplicationFeatures.CDSyncAgentApplication.ToString(), HelpTopics.PolicyWorld.EndUserMessages.AdministrationTab);
          
            //Options
            optionsTab_ = new MessageOptions(componentsDataSoruce_);
            // The options tab is added whatever the license says, unlike the category tabs, which
            // depend on their features.
            AddTab_(optionsTab_);

            //Enable the "Edit Components" button only if the data control is enabled.
            this.btnEditComponents.Enabled = this.GetLicensingInfo_().IsFeatureEnabled(ApplicationFeatures.PolicyWorldEndUserMessagesGeneralTab.ToString());
        }

        /// <summary>
        /// When the feature is off, no page of this type exists, so messages of that type are not
        /// shown, GetMessageDictionary returns null and SetMessageDictionary does nothing for it.
        /// </summary>
        private void AddTab_(MessageCenterLayoutTypes type,string feature,string helpTopic)
        {
            if (GetLicensingInfo_().IsFeatureEnabled(feature))
            {
                // Every category tab shares the form's data source, policy manager, licensing info
                // and synchronizer.
                EndUserMessagesTab tab = new EndUserMessagesTab(type, componentsDataSoruce_, policyManager_, GetLicensingInfo_(), synchronizer_);
                tab.HelpTopic = helpTopic;
                // A thumbnail change in any tab refreshes all tabs from the policy manager.
                tab.OnThumbnailChanged += new System.EventHandler(this.RefreshTabs_);
               
                AddTab_(tab);
            }

        }

        /// <summary>
        /// Refreshes the tabs.
        /// </summary>
        private void RefreshTabs_(object sender, System.EventArgs e)
        {
            // Adapts the event signature to the parameterless refresh.
            RefreshTabs_();
        }
        /// <summary>
        /// Refreshes the tabs.
        /// </summary>
        private void RefreshTabs_()
        {
            // Re-reads every definition through the same chunked query that Init uses.
            System.Collections.Generic.List<DefItem> messageDefitems = GetAllMessageDefItems_();
            for (int j = 0; j < messageDefitems.Count; j++)
            {
                // This filter checks only global and visible, with no thumbnail-key test as in
                // SetAllGlobalMessages.
                MessageCenterLayout curMessage = new MessageCenterLayout(messageDefitems[j]);
                MessageLayoutBag curBag = new MessageLayoutBag(curMessage, messageDefitems[j]);
                //Is global and visible
                if (curMessage.IsMessageGlobal() && curMessage.Visible)
                {

                    foreach (QTabPage newPage in this.tabsEndUserDialogs.Controls)
                    {
                        IEndUserMessagesTab tab = (IEndUserMessagesTab)newPage.Tag;

                        if (tab.Type == curMessage.LayoutType)
                        {
                            ((IEndUserMessagesTab)newPage.Tag).Update(curBag);
                            // Only the first page with a matching type receives the update.
                            break;
                        }
                    }
                }
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container also holds the border layouts created for each tab page, so they are
            // disposed here too.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid-bag layout puts the tab control across five columns in row 0, and places the
        /// help button, explanation label, Edit Components, OK and Cancel in columns 0 to 4 of row
        /// 1. Only the tab control and the label take up extra width.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalEndUsersDialogsForm));
            this.tabsEndUserDialogs = new QTabControl();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.btnOk_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnEditComponents = new Caltavex.UI.Common.Controls.XP.XpButton();
            this.lblTabExplanation = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            ((System.ComponentModel.ISupportInitialize)(this.tabsEndUserDialogs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // tabsEndUserDialogs
            // 
            this.tabsEndUserDialogs.Appearance.BackgroundStyle = QColorStyle.Solid;
            this.tabsEndUserDialogs.ColorScheme.TabButtonActiveBackground1.SetColor("Default", Color.WhiteSmoke, false);
            this.tabsEndUserDialogs.ColorScheme.TabButtonBackground1.SetColor("Default", Color.WhiteSmoke, false);
            this.tabsEndUserDialogs.ColorScheme.TabControlBackground1.SetColor("Default", Color.Transparent, false);
            this.tabsEndUserDialogs.ColorScheme.TabControlBackground2.SetColor("Default", Color.Transparent, false);
            this.tabsEndUserDialogs.ColorScheme.TabControlBorder.SetColor("Default", Color.FromArgb(222, 223, 226), false);
            this.tabsEndUserDialogs.Configuration.ContentAppearance.ShadeClipToShapeBounds = true;
            this.tabsEndUserDialogs.Configuration.ContentAppearance.ShadeVisible = true;
            this.gridBagLayout1.SetConstraints(this.tabsEndUserDialogs, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 5, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 10, 10), 0, 0, false));
            this.tabsEndUserDialogs.Cursor = Cursors.Default;
            this.tabsEndUserDialogs.Location = new Point(10, 10);
            this.gridBagLayout1.SetMinimumSize(this.tabsEndUserDialogs, new Size(619, 505));
            this.tabsEndUserDialogs.Name = "tabsEndUserDialogs";
            this.tabsEndUserDialogs.PersistGuid = new Guid("e6ecb751-635e-4ef7-8767-06958d6b69cb");
            this.gridBagLayout1.SetPreferredSize(this.tabsEndUserDialogs, new Size(619, 505));
            this.tabsEndUserDialogs.Size = new Size(754, 585);
            this.tabsEndUserDialogs.TabIndex = 0;
            this.tabsEndUserDialogs.TabStripTopConfiguration.Appearance.Shape = new QShape(QBaseShapeType.RoundedTabStrip);
            this.tabsEndUserDialogs.TabStripTopConfiguration.ButtonConfiguration.Appearance.BackgroundStyle = QColorStyle.Solid;
            this.tabsEndUserDialogs.TabStripTopConfiguration.ButtonConfiguration.Appearance.ShadeVisible = true;
            this.tabsEndUserDialogs.TabStripTopConfiguration.ButtonConfiguration.Appearance.Shape = new QShape(QBaseShapeType.MSVisualStudio2005Tab);
            this.tabsEndUserDialogs.ActivePageChanged += new QTabPageChangeEventHandler(this.tabsEndUserDialogs_ActivePageChanged);
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this;
            // 
            // btnOk_
            // 
            this.btnOk_.AutoSize = true;
            this.btnOk_.BackColor = SystemColors.Control;
            this.gridBagLayout1.SetConstraints(this.btnOk_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
            this.btnOk_.HGap = 15;
            this.btnOk_.Location = new Point(631, 605);
            this.btnOk_.Name = "btnOk_";
            this.btnOk_.Size = new Size(51, 23);
            this.btnOk_.TabIndex = 0;
            this.btnOk_.Text = "OK";
            this.btnOk_.UIStyle = Xceed.UI.UIStyle.System;
            this.btnOk_.Click += new System.EventHandler(this.BtnOk_Click_);
            // 
            // btnCancel_
            // 
            this.btnCancel_.AutoSize = true;
            this.btnCancel_.BackColor = SystemColors.Control;
            this.gridBagLayout1.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthEast, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new Point(692, 605);
            this.btnCancel_.Name = "btnCancel_";
            this.btnCancel_.Size = new Size(72, 23);
            this.btnCancel_.TabIndex = 0;
            this.btnCancel_.Text = "Cancel";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // btnHelp_
            // 
            this.gridBagLayout1.SetConstraints(this.btnHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.SouthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 5), 0, 0, false));
            this.btnHelp_.Disable = ((Image)(resources.GetObject("btnHelp_.Disable")));
            this.btnHelp_.HelpTopic = "HelpTopics_General_Base";
            this.btnHelp_.Location = new Point(10, 606);
            this.btnHelp_.MouseOver = ((Image)(resources.GetObject("btnHelp_.MouseOver")));
            this.btnHelp_.Name = "btnHelp_";
            this.btnHelp_.Normal = ((Image)(resources.GetObject("btnHelp_.Normal")));
            this.btnHelp_.Pressed = false;
            this.btnHelp_.Selected = ((Image)(resources.GetObject("btnHelp_.Selected")));
            this.btnHelp_.Size = new Size(22, 22);
            this.btnHelp_.TabIndex = 4;
            // 
            // btnEditComponents
            // 
            this.btnEditComponents.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.btnEditComponents, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 5), 0, 0, false));
            this.btnEditComponents.Location = new Point(496, 605);
            this.btnEditComponents.Name = "btnEditComponents";
            this.btnEditComponents.Size = new Size(125, 23);
            this.btnEditComponents.TabIndex = 6;
            this.btnEditComponents.Text = "Edit components...";
            this.btnEditComponents.UseVisualStyleBackColor = true;
            this.btnEditComponents.Click += new System.EventHandler(this.btnEditComponents_Click_);
            // 
            // lblTabExplanation
            // 
            this.lblTabExplanation.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.lblTabExplanation, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 5), 0, 0, false));
            this.lblTabExplanation.Location = new Point(42, 610);
            this.gridBagLayout1.SetMinimumSize(this.lblTabExplanation, new Size(84, 13));
            this.lblTabExplanation.Name = "lblTabExplanation";
            this.gridBagLayout1.SetPreferredSize(this.lblTabExplanation, new Size(84, 13));
            this.lblTabExplanation.Size = new Size(84, 13);
            this.lblTabExplanation.TabIndex = 7;
            this.lblTabExplanation.Text = "Tab Explanation";
            // 
            // GlobalEndUsersDialogsForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(222, 223, 226);
            this.CancelButton = this.btnCancel_;
            this.ClientSize = new Size(774, 633);
            this.Controls.Add(this.lblTabExplanation);
            this.Controls.Add(this.btnEditComponents);
            this.Controls.Add(this.btnHelp_);
            this.Controls.Add(this.btnOk_);
            this.Controls.Add(this.btnCancel_);
            this.Controls.Add(this.tabsEndUserDialogs);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GlobalEndUsersDialogsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Global End User Dialogs";
            ((System.ComponentModel.ISupportInitialize)(this.tabsEndUserDialogs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Components
        #region Types

        /// <summary>
        /// String constant references
        /// </summary>
        public abstract class Strings
        {
            //Prefix for resources
            public const string Prefix = "AdministrativeSettings_GlobalEndUserDialogsForm_";

            //Form
            /// <summary>
            /// Title
            /// </summary>
            public const string Title = "Title";
           
            /// <summary>
            /// Each key is used with Prefix through GetLocalizedString_.
            /// </summary>
            public const string GeneralTab = "GeneralTab";

            public const string DataControlTab = "DataControlTab";

            public const string PortDeviceControlTab = "PortDeviceControlTab";

            /// <summary>
            /// The constant's name and its value differ; the value is what forms the resource key.
            /// </summary>
            public const string HDEncryptionTab = "HardDiskEncryptionTab";

            public const string ApplicatinControlTab = "ApplicationControlTab";

            public const string OK = "OK";

            public const string Cancel = "Cancel";

            public const string EditComponents = "EditComponents";


            /// <summary>
            /// Keys ending in "_Explanation" name per-tab explanation texts.
            /// </summary>
            public const string ApplicatinControlTabExplanation = "ApplicationControlTab_Explanation";

            //Explanations 
            /// <summary>
            /// GeneralTabExplanation
            /// </summary>
            public const string GeneralTabExplanation = "GeneralTab_Explanation";
            /// <summary>
            /// DataControlTabExplanation
            /// </summary>
            public const string DataControlTabExplanation = "DataControlTab_Explanation";
            /// <summary>
            /// PortDeviceControlTabExplanation
            /// </summary>
            public const string PortDeviceControlTabExplanation = "PortDeviceControlTab_Explanation";
            /// <summary>
            /// HDEncryptionTabExplanation
            /// </summary>
            public const string HDEncryptionTabExplanation = "HardDiskEncryptionTab_Explanation";

            /// <summary>
            /// The members are constants read through the type name, so no instance is needed.
            /// </summary>
            protected Strings()
            {
            }
        }
        #endregion
        #endregion

    }
}
