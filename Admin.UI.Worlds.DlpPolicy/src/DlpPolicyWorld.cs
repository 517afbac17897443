/*
 * A Windows Forms world control for data-loss-prevention policies, with a navigation bar on the
 * left and a container on the right that shows one policy panel at a time. The constructor pulls
 * services from the common service registry, builds the controls, and creates a presentor that
 * calls back into OnShowPolicyPanel_ whenever a panel must be shown. Public [Feature] methods
 * either forward to the presentor or open modal forms built from definition items fetched through
 * the policy manager. Import is a chain of five steps: Import_ claims the importing_ flag under
 * importLock_ and shows a file dialog, a background worker runs collision checks, the UI thread
 * asks about conflicts and fills each item's settings, a second worker imports, and a completion
 * handler reports the outcome and releases the flag. One ImportJob object is passed as the
 * argument and result of both workers, so per-file state travels with it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using System.Collections.Generic;
using System.Resources;
using System.Collections;
using System.Text;
using System.IO;
using System.Xml;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform.Worlds;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Async;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Services;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.Licensing;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Trace;
using Caltavex.Utils;
using System.Drawing;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy
{
    using DlpPolicy = Caltavex.Common.Policy.DlpPolicy;

    /// <summary>
    /// Derives from BaseWorld and fills its inherited context_, name_, title_ and image fields
    /// during construction.
    /// </summary>
    public class DlpPolicyWorld : BaseWorld
    {
        #region Worlds location consts

        /// <summary>
        /// Used as both the context and the name of the world.
        /// </summary>
        public const string WORLD_NAME = "PolicyWorld";

        /// <summary>
        /// Opened through LocalizationUtils.OpenResource in Visualization_, and the resulting
        /// manager becomes resourceManager_.
        /// </summary>
        public const string RESOURCE_NAME = "Admin.UI.Worlds.DlpPolicy.Strings";

        public const string IMAGES_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.";

        /// <summary>
        /// The normal icon supplies both the idle image and the hover image.
        /// </summary>
        public const string NORMAL_ICON_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.PolicyIconNormal.gif";

        /// <summary>
        /// The selected icon is used only for the pressed image.
        /// </summary>
        public const string SELECTED_ICON_PATH = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.PolicyIconSelected.gif";

        #endregion

        #region Privates

        /// <summary>
        /// Assigned by Localize(ResourceManager), which Visualization_ calls during construction;
        /// every localized string and form in this class reads it.
        /// </summary>
        private ResourceManager resourceManager_;
        private ILicensingInfo licensingInfo_;
        private Tracer tracer_;
        /// <summary>
        /// Fetched under the key "PolicyManager" and used from both the UI thread and the import
        /// worker threads.
        /// </summary>
        private IPolicyManager policyManager_;
        /// <summary>
        /// Created in Visualization_ with navBar_ and the OnShowPolicyPanel_ callback; every panel
        /// switch goes through it.
        /// </summary>
        private DlpPolicyPresentor presentor_;
        /// <summary>
        /// Its import plug-ins are consulted twice per import, once on the worker thread while
        /// collecting collisions and once on the UI thread while preparing settings.
        /// </summary>
        private IImportPlugInFrontendFactory pluginsFactory_;
        /// <summary>
        /// Guards importing_ so that checking and setting the flag happen as one step.
        /// </summary>
        private object importLock_;
        /// <summary>
        /// True from the moment Import_ claims it until the file dialog is cancelled or
        /// ImportWorker_RunWorkerCompleted_ finishes, so a second import request made meanwhile
        /// returns at once.
        /// </summary>
        private bool importing_;
        #endregion         

		/// <summary>
		/// Owns the two layout managers created in InitializeComponent; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private GridBagLayout mainGridBagLayout_;        

        /// <summary>
        /// Holds at most one child, the panel shown now; OnShowPolicyPanel_ and the import
        /// completion handler read it as Controls[0].
        /// </summary>
        private Panel panelContainer_;
        private NavigationBar navBar_;

        /// <summary>
        /// Lays out panelContainer_ and places the current panel in its center region so it fills
        /// the container.
        /// </summary>
        private BorderLayout policyPanelBorderLayout_;

        #region Construction and Destruction

        /// <summary>
        /// The order of steps matters: services come first because Visualization_ hands
        /// licensingInfo_ to the presentor, and InitializeComponent must run before Visualization_
        /// because navBar_ is created there.
        /// </summary>
        public DlpPolicyWorld()
        {
            // Also creates the tracer, which the import workers use for logging.
            GetServices_();

            // Creates navBar_, panelContainer_ and the layout managers that Visualization_ and
            // OnShowPolicyPanel_ depend on.
            InitializeComponent();

            // Enabling Double Buffering
            ControlUtils.ReduceFlickering(this);

            context_ = WORLD_NAME;
            name_ = WORLD_NAME;

            // Assigns presentor_ before localizing, because Localize(ResourceManager) calls
            // presentor_.Localize.
            Visualization_();

            // Registers the features built from this instance with FeatureManager; the public
            // methods below carry [Feature] attributes.
            FeatureManager.AddFeatureRange(Feature.CreateFeatures(this));

            // Must be set before any import can start, since Import_ locks on it.
            importLock_ = new object();
            importing_ = false;

            // The presentor is populated here, and again by ReloadWorld_ when the Load event
            // fires.
            presentor_.Populate();
        }        

        #endregion

        #region Public Methods
        /// <summary>
        /// Refreshes only the title from resourceManager_; the overload below also hands the
        /// manager to the presentor.
        /// </summary>
        public void Localize()
        {
            title_ = LocalizationUtils.GetString(resourceManager_, Strings.PolicyWorld_Title);
        }

        /// <summary>
        /// Stores the new manager first so that the title lookup in Localize() reads from it.
        /// </summary>
        public void Localize(ResourceManager resourceMgr)
        {
            resourceManager_ =  resourceMgr;
            presentor_.Localize(resourceManager_);
            Localize();
        }

        /// <summary>
        /// Refreshes after activation so the control repaints at once.
        /// </summary>
        public override void Activate()
        {
            base.Activate();
            this.Refresh();
        }

        #endregion

        #region Public Features

        [Feature("ActivatePolicyWorld")]
        public void ActivatePolicyWorld()
        {
            Activate();
        }

        /// <summary>
        /// Each New* feature calls the presentor with its own category and a null policy object,
        /// whereas OpenDlpPolicy passes the caller's policy object through.
        /// </summary>
        [Feature("NewProtectorPolicy")]
        public void NewProtectorPolicy()
        {
            presentor_.OpenDlpPolicy(PolicyCategory.Protector, null);
        }

        [Feature("NewEncryptorPolicy")]
        public void NewEncryptorPolicy()
        {
            presentor_.OpenDlpPolicy(PolicyCategory.Encryptor, null);
        }

        [Feature("NewInspectorPolicy")]
        public void NewInspectorPolicy()
        {
            presentor_.OpenDlpPolicy(PolicyCategory.Inspector, null);
        }

        [Feature("NewDiscoveryPolicy")]
        public void NewDiscoveryPolicy()
        {
            presentor_.OpenDlpPolicy(PolicyCategory.DiscoveryPolicy, null);
        }

        [Feature("NewMobilePolicy")]
        public void NewMobilePolicy()
        {
            presentor_.OpenDlpPolicy(PolicyCategory.MobileManager, null);
        }

        [Feature("NewClassification")]
        public void NewClassification()
        {
            presentor_.OpenDlpPolicy(PolicyCategory.Classification, null);
        }

        [Feature("OpenDlpPolicy")]
        public void OpenDlpPolicy(PolicyCategory category, object policy)
        {
            presentor_.OpenDlpPolicy(category, policy);
        }

        /// <summary>
        /// Activates the world first, so it is in front before the presentor opens the panel for
        /// the category.
        /// </summary>
        [Feature("OpenDlpPanel")]
        public void OpenDlpPanel(PolicyCategory category)
        {
            Activate();
            presentor_.OpenDlpPanel(category);
        }

        /// <summary>
        /// Renames sensitivity levels in every classification rule, using the dictionary to map old
        /// names to new ones. For {"High": "Critical"}, a rule at "High" becomes "Critical" and is
        /// queued for commit, while rules at "Low" or with no level stay as they are.
        /// </summary>
        [Feature("UpdateClassificationSensitivity")]
        public  void UpdateClassificationSensitivity(Dictionary<string, string> sensitivityNames)
        {
            IList<ClassificationRule> rules = DlpPolicyUtils.GetAllClassificationRules(policyManager_);
            List<DefItem> items = new List<DefItem>();
            
            foreach (ClassificationRule cr in rules)
            {
                // The null test comes first because Dictionary.ContainsKey throws
                // ArgumentNullException on a null key.
                if (cr.SensitivityLevel != null && sensitivityNames.ContainsKey(cr.SensitivityLevel))
                {
                    // The rule object is changed in place before its DefItem is built, so
                    // ToDefItem carries the new level.
                    cr.SensitivityLevel = sensitivityNames[cr.SensitivityLevel];
                    items.Add(cr.ToDefItem());
                }
            }
            // When no rule matched, nothing is committed and the panel is not refreshed.
            if (items.Count > 0)
            {
                policyManager_.CommitItemTrees(items, true, true);
                presentor_.RefreshPanel(PolicyCategory.Classification);
            }
        }

        /// <summary>
        /// Loads a single definition item by its definition id and item id, wraps it in the
        /// predicate type given by predType, and shows the matching predicate form as a modal
        /// dialog.
        /// </summary>
        [Feature("OpenClassificationRule")]
        public void OpenClassificationRule(PredicateTypes predType, object defId, object itemId)
        {
            PolicyDefinition policyDefinition;
            // Asks for one item id and takes the first entry returned.
            DefItem defItem = policyManager_.GetDefItems(defId, new object[] { itemId }, null, false, out policyDefinition)[0];
            BasePredicate pred = null;

            switch(predType)
            {
                case PredicateTypes.Context:
                    pred = new ContextPredicate(defItem);
                    break;
                case PredicateTypes.Tag:
                    pred = new TagPredicate(defItem);
                    break;
                case PredicateTypes.Token:
                    pred = new TokenPredicate(defItem);
                    break;
            }

            // Any predicate type other than Context, Tag or Token leaves pred null, and the method
            // returns without showing anything.
            if(pred == null)
            {
                return;
            }

            object resKey;
            string helpTopic;
            // Maps the predicate to its form type, and also returns the resource key and the help
            // topic for that form.
            Type formType = PredicatesUtils.GetPredicateFormType(pred, out resKey, out helpTopic);
            if (formType != null)
            {
                // The form is created by reflection, so the form type needs a public parameterless
                // constructor and must implement IPredicateForm.
                IPredicateForm fd = (IPredicateForm)Activator.CreateInstance(formType);
                // The finally block disposes the form even if Init or ShowDialog throws.
                try
                {
                    fd.Init(policyManager_, resourceManager_, pred, resKey);
                    fd.HelpTopic = helpTopic;
                    fd.ShowDialog();
                }
                finally
                {
                    if (fd != null)
                    {
                        fd.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the fetched item in a ClassificationRule and edits it in a modal
        /// ClassificationForm, passing along the item's BuiltIn flag; the using block disposes the
        /// form.
        /// </summary>
        [Feature("OpenClassification")]
        public void OpenClassification(object defId, object itemId)
        {
            PolicyDefinition policyDefinition;
            DefItem defItem = policyManager_.GetDefItems(defId, new object[] { itemId }, null, false, out policyDefinition)[0];
            ClassificationRule classification = new ClassificationRule(defItem);

            using (ClassificationForm form = new ClassificationForm())
            {
                form.InitForm(classification, resourceManager_, defItem.BuiltIn);
                form.ShowDialog();
            }
        }
        #region INTERNAL Security Policy 2.2

        /// <summary>
        /// Resolves a data security rule to the policy it names and opens that policy's property
        /// form with one tab, whose kind depends on whether the policy has a discovery body.
        /// </summary>
        [Feature("OpenPolicyByDataSecurityRule")]
        public void OpenPolicyByDataSecurityRule(object defId, object itemId)
        {
            PolicyDefinition policyDefinition;
            DefItem defItem = policyManager_.GetDefItems(defId, new object[] { itemId }, null, false, out policyDefinition)[0];
            DataSecurityRule rule = new DataSecurityRule(defItem);
            // Looks up the policy metadata by the PolicyName stored in the rule.
            DlpPolicy dlpPolicy = this.policyManager_.GetPolicyMetadata(rule.PolicyName);

            using (PolicyPropertyForm form = new PolicyPropertyForm(PolicyCategory.Inspector))
            {
                // The form reads the policy and the resource manager from this dictionary once it
                // is assigned to Context.
                Dictionary<PolicyPropertiesContextItems, object> context = new Dictionary<PolicyPropertiesContextItems, object>();
                context.Add(PolicyPropertiesContextItems.DlpPolicy, dlpPolicy);
                context.Add(PolicyPropertiesContextItems.ResourceManager, this.resourceManager_);

                // A policy counts as a discovery policy when GetBody("$$$discovery") returns
                // something other than null; in that case it gets discovery settings and the
                // discovery help topic, and otherwise the inspector channels tab.
                bool isDiscovery = dlpPolicy.GetBody("$$$discovery") != null;
                if (!isDiscovery)
                {
                    ChannelsProperties ch = ChannelsPropertiesFactory.GetChannelsPropertiesForm("$$$inspector", resourceManager_);
                    form.PropertyTabs = new IPolicyPropertyTab[] { ch };
                    form.HelpTopic = HelpTopics.PolicyWorld.InspectorPolicy.PolicyAssociations;
                }
                else
                {
                    DiscoverySettings discSettings = new DiscoverySettings(this.resourceManager_);
                    form.PropertyTabs = new IPolicyPropertyTab[] {discSettings };
                    form.HelpTopic = HelpTopics.PolicyWorld.DiscoveryPolicy.PolicyAssociations;
                }

                form.Context = context;
                form.Localize(this.resourceManager_);
                form.ShowDialog();                
            }
        }

        /// <summary>
        /// Exposed as the "OpenPolicyByName" feature; this overload takes a policy name. When no
        /// policy has that name, nothing happens.
        /// </summary>
        [Feature("OpenPolicyByName")]
        public void OpenPolicyByDataSecurityRule(string policyName)
        {
            Caltavex.Common.Policy.Inspector.PolicyCategory policyCategory;
            DlpPolicy dlpPolicy = this.policyManager_.GetPolicyMetadata(policyName);
            if (dlpPolicy != null)
            {
                // The bodies are tested in order, Protector, then Encryptor, then Inspector as the
                // fallback, so a policy with both protector and encryptor bodies opens as
                // Protector.
                if (dlpPolicy.HasBody("$$$protector"))
                    policyCategory = Caltavex.Common.Policy.Inspector.PolicyCategory.Protector;
                else if (dlpPolicy.HasBody("$$$encryptor"))
                    policyCategory = Caltavex.Common.Policy.Inspector.PolicyCategory.Encryptor;
                else
                    policyCategory = Caltavex.Common.Policy.Inspector.PolicyCategory.Inspector;
                OpenDlpPolicy(policyCategory, dlpPolicy);
            }
        }
        #endregion

        /// <summary>
        /// The two import features differ only in the ExportImportType of the job; both go through
        /// Import_, which allows one import at a time.
        /// </summary>
        [Feature("ImportClassification")]
        public void ImportClassification()
        {
            ImportJob importJob = new ImportJob(ExportImportType.ClassificationRule);
            Import_(importJob);
        }

        [Feature("ImportPolicy")]
        public void ImportPolicy()
        {
            ImportJob importJob = new ImportJob(ExportImportType.WholePolicy);
            Import_(importJob);
        }

        /// <summary>
        /// The form is initialized, then localized, then shown modally, and the using block
        /// disposes it.
        /// </summary>
        [Feature("OpenGlobalEndUserDialogs")]
        public void OpenGlobalEndUserDialogs()
        {
            using (GlobalEndUsersDialogsForm form = new GlobalEndUsersDialogsForm(policyManager_))
            {
                form.Init();
                form.Localize(resourceManager_);
                form.ShowDialog();
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Builds a SortedList of recently saved policies from the inspector, protector and
        /// encryptor bodies, keyed by date through DateTimeComparer. Built-in policies and policies
        /// whose LastSaved equals TimingUtils.DateTimeNullValue are skipped.
        /// </summary>
        [Feature("GetRecentPolicies")]
        public SortedList GetRecentPolicies()
        {
            DateTimeComparer dateComparer = new DateTimeComparer();

            DlpPolicy[] inspectorPolicies = policyManager_.GetPoliciesMetadata("$$$inspector");
            DlpPolicy[] protectorPolicies = policyManager_.GetPoliciesMetadata("$$$protector");
            DlpPolicy[] encryptorPolicies = policyManager_.GetPoliciesMetadata("$$$encryptor");

            // The second argument only sets the list's starting capacity; the list grows as
            // needed.
            SortedList recent = new SortedList(dateComparer, inspectorPolicies.Length + inspectorPolicies.Length + encryptorPolicies.Length);
            #region Non Built In

            foreach (DlpPolicy inspectorPolicy in inspectorPolicies)
            {
                // The same filter is used for all three categories; only the category tag passed
                // to RecentlyViewedInformation differs.
                if (inspectorPolicy.LastSaved != TimingUtils.DateTimeNullValue && !inspectorPolicy.BuiltIn)
                {
                    RecentlyViewedInformation viewInfo = new RecentlyViewedInformation(((ulong)PolicyCategory.Inspector), inspectorPolicy.Name, inspectorPolicy.LastSaved, inspectorPolicy);
                    // SortedList.Add throws ArgumentException when the comparer reports a key as
                    // equal to one already present, so two entries must never compare equal under
                    // DateTimeComparer.
                    recent.Add(viewInfo.LastViewedDate, viewInfo);
                }
            }

            foreach (DlpPolicy protectorPolicy in protectorPolicies)
            {
                if (protectorPolicy.LastSaved != TimingUtils.DateTimeNullValue && !protectorPolicy.BuiltIn)
                {
                    RecentlyViewedInformation viewInfo = new RecentlyViewedInformation(((ulong)PolicyCategory.Protector), protectorPolicy.Name, protectorPolicy.LastSaved, protectorPolicy);
                    recent.Add(viewInfo.LastViewedDate, viewInfo);
                }
            }

            foreach (DlpPolicy encryptorPolicy in encryptorPolicies)
            {
                if (encryptorPolicy.LastSaved != TimingUtils.DateTimeNullValue && !encryptorPolicy.BuiltIn)
                {
                    RecentlyViewedInformation viewInfo = new RecentlyViewedInformation(((ulong)PolicyCategory.Encryptor), encryptorPolicy.Name, encryptorPolicy.LastSaved, encryptorPolicy);

                    recent.Add(viewInfo.LastViewedDate, viewInfo);
                }
            }
            #endregion
            return recent;
        }

        #endregion

        #region Services
        /// <summary>
        /// Creates the presentor, applies the font and the localized strings, and loads the world's
        /// three icons from resources embedded in this assembly.
        /// </summary>
        private void Visualization_()
        {
            // The presentor calls back into OnShowPolicyPanel_ whenever a different panel is to be
            // displayed.
            presentor_ = new
                            DlpPolicyPresentor(navBar_,
                                                licensingInfo_,
                                                new DlpPolicyPresentor.ShowDlpPolicyPanel(OnShowPolicyPanel_));                                              

            // Localizing
            Font = LocalizationUtils.NormalFont;
            // Localize also localizes the presentor, so it must run after presentor_ is assigned
            // above.
            Localize(LocalizationUtils.OpenResource(RESOURCE_NAME));

            // Visualization
            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            image_ = Image.FromStream(myAssembly.GetManifestResourceStream(NORMAL_ICON_PATH));
            imageHover_ = Image.FromStream(myAssembly.GetManifestResourceStream(NORMAL_ICON_PATH));
            imagePressed_ = Image.FromStream(myAssembly.GetManifestResourceStream(SELECTED_ICON_PATH));
        }

        /// <summary>
        /// Resolves the named registry "commonServiceRegistry" through dependency injection, then
        /// gets the policy manager and the plug-in factory by key and the licensing info by type
        /// alone.
        /// </summary>
        private void GetServices_()
        {
            IServiceRegistry commonServiceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            tracer_ = TracerFactory.GetTracer(typeof(DlpPolicyWorld));
            policyManager_ = commonServiceRegistry.GetService<IPolicyManager>("PolicyManager");
            licensingInfo_ = commonServiceRegistry.GetService<ILicensingInfo>();
            pluginsFactory_ = commonServiceRegistry.GetService<IImportPlugInFrontendFactory>("ImportPlugInFrontendFactory");
        }

        #endregion

        #region Event Handling

        #region Handling the ShowPolicyPanel event of the IPolicyManager
        /// <summary>
        /// Ignores a request for the panel already on display, so that panel is not repopulated.
        /// Otherwise it populates the new panel, replaces the container's single child with it, and
        /// centers it.
        /// </summary>
        private void OnShowPolicyPanel_(IDlpPolicyPanel policyPanel)
        {
            // The cast expects the control held in the container to implement IDlpPolicyPanel
            // itself, since PanelControl is what gets added below; any other control would throw
            // InvalidCastException.
            if(panelContainer_.Controls.Count > 0 &&
                ((IDlpPolicyPanel)panelContainer_.Controls[0]).Equals(policyPanel))
            {
                return;
            }
            policyPanel.Populate();
            // Clearing before adding keeps the container at one child, which the Controls[0] reads
            // depend on.
            panelContainer_.Controls.Clear();
            panelContainer_.Controls.Add(policyPanel.PanelControl);
            policyPanelBorderLayout_.SetPosition(policyPanel.PanelControl, BorderPosition.Center);
        }
        #endregion
        #region Handling the Import event of the IPolicyManager

        /// <summary>
        /// Shows a multi-select open dialog filtered by the job type and adds one ImportItem per
        /// chosen file. It returns false when the user cancels, and true once files have been
        /// added.
        /// </summary>
        private bool BrowseForZipPath_(ImportJob importJob)
        {
            string filter;
            string titleResKey;

            switch (importJob.Type)
            {
                case Caltavex.Common.Policy.ExportImportType.WholePolicy:
                    // The filter is completed below by putting the localized description in front;
                    // for a description "Policies" the whole filter becomes "Policies
                    // (*.spl)|*.spl".
                    filter = " (*.spl)|*.spl";
                    titleResKey = Strings.DlpPolicyWorld_OpenFileDialog_SPL_Description;
                    break;
                case Caltavex.Common.Policy.ExportImportType.ClassificationRule:
                    filter = " (*.scl)|*.scl";
                    titleResKey = Strings.DlpPolicyWorld_OpenFileDialog_SCL_Description;
                    break;
                default:
                    // Only WholePolicy and ClassificationRule are handled; any other type throws
                    // before a dialog appears.
                    throw new System.NotSupportedException("the given ExportImportType is not supported");
            }
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                string title = LocalizationUtils.GetString(resourceManager_, titleResKey);
                openFileDialog.Filter = title + filter;
                openFileDialog.Title = LocalizationUtils.GetString(resourceManager_, Strings.DlpPolicyWorld_OpenFileDialog_Title);
                openFileDialog.Multiselect = true;

                // If the chosen path is local, a warning is shown: OK accepts the path, while
                // Cancel reopens the file dialog. Cancelling the file dialog itself ends the
                // method with false.
                do
                {
                    if (openFileDialog.ShowDialog() == DialogResult.Cancel)

                        return false;
                }
                // The local-path test looks only at FileName, which is the first selected file.
                while (WinEnvUtils.IsLocalPath(openFileDialog.FileName)&&
                      MessageBox.Show(this,
                                            LocalizationUtils.GetString(resourceManager_, Strings.DlpPolicyWorld_OpenFileDialog_Error_Message),
                                            LocalizationUtils.GetString(resourceManager_, Strings.DlpPolicyWorld_OpenFileDialog_Error_Title),
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Exclamation) != DialogResult.OK);

                foreach (string fileName in openFileDialog.FileNames)
                {
                    // Paths on mapped drives are stored in UNC form, and that path is later passed
                    // to the policy manager for the import.
                    importJob.Items.Add(new ImportItem(WinEnvUtils.GetUncOfMappedDrivePath(fileName)));
                }

                return true;
            }            
        }

        /// <summary>
        /// Starts the import chain. The flag is tested and set inside one lock, so a second request
        /// made while an import is running returns without doing anything.
        /// </summary>
        private void Import_(ImportJob importJob)
        {            
            lock (importLock_)
            {
                if (importing_)
                {
                    return;
                }

                importing_ = true;
            }

            // Only the collision-check worker is started here; the rest of the chain continues in
            // its completion handler.
            if (BrowseForZipPath_(importJob))
            {
                AsyncWorker worker = new AsyncWorker(this);
                worker.DoWork += new DoWorkEventHandler(CollisionCheckWorker_DoWork_);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(CollisionCheckWorker_RunWorkerCompleted_);
                worker.RunWorkerAsync(importJob);
            }
            else
            {
                // When the dialog is cancelled there is no worker to release the flag, so it is
                // cleared here.
                lock (importLock_)
                {
                    importing_ = false;
                }
            }
        }        

        /// <summary>
        /// Runs on the worker thread and fills each item's CollisionsCheckList. A failure is stored
        /// on that item alone, so the other files are still checked.
        /// </summary>
        private void CollisionCheckWorker_DoWork_(object sender, DoWorkEventArgs e)
        {
            ImportJob importJob = e.Argument as ImportJob;
            // The job is returned as the result so that the completion handler receives the same
            // items, now carrying their check results.
            e.Result = importJob;

            foreach (ImportItem importItem in importJob.Items)
            {
                try
                {
                    CollisionsCheckList collisionsCheck = new CollisionsCheckList();

                    // Legacy policy files only give a policy name to check, while zipped exports
                    // are unpacked and inspected.
                    if (!DlpPolicyUtils.IsLegacyPolicyFile(importItem.Path))
                    {
                        collisionsCheck = ColisionCheckZippedPolicy_(importJob.Type, importItem.Path);
                    }
                    else
                    {
                        collisionsCheck = ColisionCheckLegacyPolicy_(importItem.Path);
                    }
                    // The policy manager returns the list of collisions the completion handler
                    // acts on; a non-empty collection there leads to a prompt.
                    importItem.CollisionsCheckList = policyManager_.CheckCollisions(collisionsCheck);
                }
                catch (SOperationAbortedException ex)
                {
                    importItem.Exception = ex;
                    tracer_.Error(ex, "Failed during policy import collision check");
                }
                catch (Exception ex)
                {
                    // Other exceptions are wrapped as UndefinedError, so every failed item carries
                    // an SOperationAbortedException.
                    importItem.Exception = new SOperationAbortedException(ex, Errors.UndefinedError);
                    tracer_.Error(ex, "Failed during policy import collision check");
                }
            }
        }

        /// <summary>
        /// Unpacks an export archive into a new temporary folder and collects policy names,
        /// definition names, and per-definition item names and values from the files that its
        /// descriptor lists; the plug-ins then add entries of their own.
        /// </summary>
        private CollisionsCheckList ColisionCheckZippedPolicy_(ExportImportType importType, string importedSPLPath)
        {
            CollisionsCheckList collisionsCheckList = new CollisionsCheckList();
            string tempPolicyDirPath = null;

            try
            {
                tempPolicyDirPath = PolicyExportImportUtils.ExtractZipToNewTempFolder(importedSPLPath);
                IDictionary<string, object> xPathToContent = PolicyExportImportUtils.LoadExportDescriptorFile(tempPolicyDirPath);

                string exportedItemsFilePath = null;

                // ExportedItemsFileName and ExportedDefinitionsFileNames are optional: a missing
                // key leaves the path null and its section is skipped.
                if (xPathToContent.ContainsKey("ExportedItemsFileName"))
                {
                    exportedItemsFilePath = xPathToContent["ExportedItemsFileName"] as string;
                }

                IList<string> exportedDefinitionsFilesPathes = null;

                if (xPathToContent.ContainsKey("ExportedDefinitionsFileNames"))
                {
                    exportedDefinitionsFilesPathes = xPathToContent["ExportedDefinitionsFileNames"]
                                                                                            as IList<string>;
                }

                if (importType == ExportImportType.WholePolicy)
                {
                    // For a whole-policy import, the policy file name and the built-in flag are
                    // read without a key check; the IDictionary indexer throws
                    // KeyNotFoundException if either key is missing.
                    string exportedPolicyFilePath = xPathToContent["ExportedPolicyFileName"] as string;
                    bool builtInPolcy = (bool)xPathToContent["IsBuiltInPolicy"];
                    
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, external resources referenced by the XML are not fetched
                    // while loading.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(Path.Combine(tempPolicyDirPath, exportedPolicyFilePath));
                    DlpPolicy policy = DlpPolicy.CreateOfflinePolicy(xmlDoc, builtInPolcy);

                    collisionsCheckList.GeneralCheck.PolicyNames.Add(policy.Name);
                    // Collects the name of every non-null definition in every body of the policy,
                    // alongside the policy's own name.
                    foreach (BasePolicyBody body in policy)
                    {
                        foreach (PolicyDefinition pd in body)
                        {
                            if (pd != null)
                            {
                                collisionsCheckList.GeneralCheck.DefNames.Add(pd.Name);
                            }
                        }
                    }

                }

                if (exportedDefinitionsFilesPathes != null)
                {
                    foreach (string exportedDefinitionsFilePath in exportedDefinitionsFilesPathes)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.XmlResolver = null;
                        string definitionsFilePath = Path.Combine(tempPolicyDirPath, exportedDefinitionsFilePath);
                        xmlDoc.Load(definitionsFilePath);
                        PolicyDefinition importedDefinition = PolicyDefinition.ImportDefinition(xmlDoc);
                        collisionsCheckList.GeneralCheck.DefNames.Add(importedDefinition.Name);
                    }
                }

                if (exportedItemsFilePath != null)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    string itemsFilePath = Path.Combine(tempPolicyDirPath, exportedItemsFilePath);

                    xmlDoc.Load(itemsFilePath);
                    XmlElement docElement = xmlDoc.DocumentElement;

                    // Each child element of the items file is parsed as one definition, and its
                    // added items are grouped under the definition's Id.
                    foreach (XmlNode childNode in docElement.ChildNodes)
                    {
                        PolicyDefinition importedDefinition = PolicyDefinition.ImportDefinition(childNode.OuterXml);
                        
                        // Add throws ArgumentException if two child elements share an Id.
                        collisionsCheckList.GeneralCheck.ItemNames.Add(importedDefinition.Id, new List<string>());
                        collisionsCheckList.GeneralCheck.ItemValues.Add(importedDefinition.Id, new List<string>());

                        foreach(DefItem defItem in importedDefinition.ModificationsDescriptor.AddedItems)
                        {
                            // Empty names and empty values are not added. For items ("A","1") and
                            // ("","2") under definition D, this gives ItemNames[D] = ["A"] and
                            // ItemValues[D] = ["1","2"].
                            if (defItem.Name != "")
                            {
                                collisionsCheckList.GeneralCheck.ItemNames[importedDefinition.Id].Add(defItem.Name);
                            }

                            if(defItem.Value.Length > 0)
                            {
                                collisionsCheckList.GeneralCheck.ItemValues[importedDefinition.Id].Add(defItem.Value);
                            }
                        }

                        // Empty lists are removed so that the dictionaries' Count reflects only
                        // definitions that have entries, which is what the prompt check in the
                        // completion handler tests.
                        if(collisionsCheckList.GeneralCheck.ItemNames[importedDefinition.Id].Count == 0)
                        {
                            collisionsCheckList.GeneralCheck.ItemNames.Remove(importedDefinition.Id);
                        }

                        if(collisionsCheckList.GeneralCheck.ItemValues[importedDefinition.Id].Count == 0)
                        {
                            collisionsCheckList.GeneralCheck.ItemValues.Remove(importedDefinition.Id);
                        }
                    }
                }

                /// extend collision check for special items for each inspecting plugin
                foreach (IImportPlugInFrontend plugin in pluginsFactory_.GetAllImportPlugIns())
                {
                    plugin.PrepareCollisionsCheck(collisionsCheckList, tempPolicyDirPath);
                }
            }
            finally
            {
                // The temporary folder is removed whether or not the check succeeded.
                PolicyExportImportUtils.DeleteDirectoryIfExists(tempPolicyDirPath);
            }

            return collisionsCheckList;
        }
        /// <summary>
        /// A legacy file is checked only for its policy name; the version and public key it reads
        /// are not used here.
        /// </summary>
        private CollisionsCheckList ColisionCheckLegacyPolicy_(string importedSPLPath)
        {
            CollisionsCheckList collisionsCheckList = new CollisionsCheckList();

            string version; 
            string publicKey; 
            string policyName;

            DlpPolicyUtils.ReadLegacyPolicyFields(importedSPLPath, out version, out publicKey, out policyName);
            collisionsCheckList.GeneralCheck.PolicyNames.Add(policyName);

            return collisionsCheckList;
        }

        /// <summary>
        /// Runs on the UI thread and turns collisions into user decisions. Cancelling either prompt
        /// cancels the whole file; otherwise colliding policy names are set to Overwrite, and
        /// colliding definitions, item names and item values are set to Skip. The import worker is
        /// started afterwards in every case.
        /// </summary>
        private void CollisionCheckWorker_RunWorkerCompleted_(object sender, RunWorkerCompletedEventArgs e)
        {
            // When called from another thread, the handler posts itself to the UI thread with the
            // same arguments and returns.
            if (InvokeRequired)
            {
                BeginInvoke(new RunWorkerCompletedEventHandler(CollisionCheckWorker_RunWorkerCompleted_), new object[] { sender, e});
                return;
            }

            ImportJob importJob = e.Result as ImportJob;

            foreach (ImportItem item in importJob.Items)
            {
                try
                {
                    // Items that failed the check are left untouched and are reported in the final
                    // summary.
                    if (item.Exception != null)
                    {
                        continue;
                    }

                    // Policy-name conflicts are asked about only for whole-policy imports.
                    if (importJob.Type == ExportImportType.WholePolicy &&
                        item.CollisionsCheckList.GeneralCheck.PolicyNames.Count > 0)
                    {
                        DialogResult overwriteResult = MessageBox.Show(Path.GetFileName(item.Path) + ":" + Environment.NewLine +
                                                                        LocalizationUtils.GetString(resourceManager_, Strings.ImportConflictPolicyNameText),
                                                                        LocalizationUtils.GetString(resourceManager_, Strings.ImportConflictCaption),
                                                                        MessageBoxButtons.OKCancel, 
                                                                        MessageBoxIcon.Question);

                        if (overwriteResult == DialogResult.Cancel)
                        {
                            // A cancelled item is skipped by the import worker and listed among
                            // the failed files.
                            item.Cancelled = true;
                            continue;
                        }
                        foreach (string PolicyName in item.CollisionsCheckList.GeneralCheck.PolicyNames)
                        {
                            item.SettingsMap.GeneralSettings.SetPolicyNameCollisionAction(PolicyName, ImportUIResults.Overwrite);
                        }
                    }

                    if (item.CollisionsCheckList.GeneralCheck.DefNames.Count > 0 ||
                        item.CollisionsCheckList.GeneralCheck.ItemNames.Count > 0 ||
                        item.CollisionsCheckList.GeneralCheck.ItemValues.Count > 0)
                    {
                        DialogResult overwriteResult = MessageBox.Show(Path.GetFileName(item.Path) + ":" + Environment.NewLine +
                                                                        LocalizationUtils.GetString(resourceManager_, Strings.ImportConflictDefText),
                                                                        LocalizationUtils.GetString(resourceManager_, Strings.ImportConflictCaption),
                                                                        MessageBoxButtons.OKCancel,
                                                                        MessageBoxIcon.Question);
                        if (overwriteResult == DialogResult.Cancel)
                        {
                            item.Cancelled = true;
                            continue;
                        }

                        foreach (string defName in item.CollisionsCheckList.GeneralCheck.DefNames)
                        {
                            item.SettingsMap.GeneralSettings.SetDefNameCollisionAction(defName, ImportUIResults.Skip);
                        }
                        foreach (object defId in item.CollisionsCheckList.GeneralCheck.ItemNames.Keys)
                        {
                            foreach (string itemName in item.CollisionsCheckList.GeneralCheck.ItemNames[defId])
                            {
                                item.SettingsMap.GeneralSettings.SetItemNameCollisionAction(defId, itemName, ImportUIResults.Skip);
                            }
                        }

                        foreach (object defId in item.CollisionsCheckList.GeneralCheck.ItemValues.Keys)
                        {
                            foreach (string itemValue in item.CollisionsCheckList.GeneralCheck.ItemValues[defId])
                            {
                                item.SettingsMap.GeneralSettings.SetItemValueCollisionAction(defId, itemValue, ImportUIResults.Skip);
                            }
                        }

                        // Also sets Skip as the general action for item-name collisions in the
                        // reserved groups definition.
                        item.SettingsMap.GeneralSettings.SetGeneralActionForItemNameCollision(ReservedDefinitions.GroupsId, ImportUIResults.Skip);

                        /// extend import settings for special items for each inspecting plugin				
                        foreach (IImportPlugInFrontend plugin in pluginsFactory_.GetAllImportPlugIns())
                        {
                            plugin.PrepareImportSettings(item.CollisionsCheckList, item.SettingsMap);
                        }
                    }
                }
                catch (SOperationAbortedException ex)
                {
                    tracer_.Error(ex);
                    item.Exception = ex;
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex);
                    item.Exception = new SOperationAbortedException(ex, Errors.UndefinedError);
                }
            }

            // The import worker starts even when every item failed or was cancelled; in that case
            // it imports nothing and the completion handler lists all the files.
            AsyncWorker worker = new AsyncWorker(this);
            worker.DoWork += new DoWorkEventHandler(ImportWorker_DoWork_);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ImportWorker_RunWorkerCompleted_);
            worker.RunWorkerAsync(importJob);
        }

        /// <summary>
        /// Runs on the worker thread and imports each item that was neither cancelled nor failed,
        /// as a whole policy or as definition items according to the job type, using the collision
        /// settings chosen earlier.
        /// </summary>
        private void ImportWorker_DoWork_(object sender, DoWorkEventArgs e)
        {
            ImportJob importJob = e.Argument as ImportJob;
            e.Result = importJob;

            foreach (ImportItem item in importJob.Items)
            {                
                try
                {
                    if (!item.Cancelled &&
                        item.Exception == null)
                    {
                        if (importJob.Type == ExportImportType.WholePolicy)
                        {
                            policyManager_.ImportPolicy(item.Path, item.SettingsMap);
                        }
                        else
                        {
                            policyManager_.ImportDefItem(item.Path, item.SettingsMap);
                        }
                    }
                }
                catch(SOperationAbortedException ex)
                {
                    // Errors are recorded per item, in the same way as in the collision check, so
                    // that one failed file does not stop the others.
                    tracer_.Error(ex);
                    item.Exception = ex;
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex);
                    item.Exception = new SOperationAbortedException(ex, Errors.UndefinedError);
                }
            }
        }

        /// <summary>
        /// Reports the outcome on the UI thread. If every item failed with BadLegacyPolicy, a
        /// single legacy error is shown; if any item failed or was cancelled, the file names are
        /// listed; otherwise a success message is shown and the panel on display is repopulated.
        /// </summary>
        private void ImportWorker_RunWorkerCompleted_(object sender, RunWorkerCompletedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new RunWorkerCompletedEventHandler(ImportWorker_RunWorkerCompleted_), new object[] { sender, e });
                return;
            }

            ImportJob importJob = e.Result as ImportJob;
            StringBuilder failedImportFiles = new StringBuilder();
            bool allLegacy = true;

            foreach (ImportItem item in importJob.Items)
            {
                // allLegacy stays true only if every item failed with exactly BadLegacyPolicy; one
                // successful item or one other error makes it false.
                if (item.Exception == null ||
                    item.Exception.Error != Errors.BadLegacyPolicy)
                {
                    allLegacy = false;
                }
                
                if (item.Exception != null || item.Cancelled)
                {
                    // Each failed or cancelled file adds a newline followed by its name. For a
                    // cancelled b.spl, the text becomes a line break followed by "b.spl".
                    failedImportFiles.AppendLine();
                    failedImportFiles.Append(Path.GetFileName(item.Path));                    
                }
            }

            if (allLegacy)
            {
                MessageBoxUtils.ShowError(resourceManager_, Errors.BadLegacyPolicy);
            }
            else if (failedImportFiles.Length > 0)
            {
                string ResKeyText = LocalizationUtils.GetString(resourceManager_, importJob.Type == ExportImportType.WholePolicy ? 
                                                            Strings.DlpPolicyWorld_ImportFailed_Text_Policy : 
                                                            Strings.DlpPolicyWorld_ImportFailed_Text_Classification);

                string ResKeyCaption = LocalizationUtils.GetString(resourceManager_, importJob.Type == ExportImportType.WholePolicy ? 
                                                            Strings.DlpPolicyWorld_ImportFailed_Caption_Policy : 
                                                            Strings.DlpPolicyWorld_ImportFailed_Caption_Classification);

                MessageBox.Show(string.Format(ResKeyText, failedImportFiles.ToString()),
                            ResKeyCaption,
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Error);
            }
            else
            {
                string ResKeyText = LocalizationUtils.GetString(resourceManager_, importJob.Type == ExportImportType.WholePolicy ? 
                                                                Strings.DlpPolicyWorld_ImportCompleted_Text_Policy : 
                                                                Strings.DlpPolicyWorld_ImportCompleted_Text_Classification);

                string ResKeyCaption = LocalizationUtils.GetString(resourceManager_, importJob.Type == ExportImportType.WholePolicy ?
                                                                Strings.DlpPolicyWorld_ImportCompleted_Caption_Policy :
                                                                Strings.DlpPolicyWorld_ImportCompleted_Caption_Classification);

                MessageBox.Show(ResKeyText,
                                    ResKeyCaption,
                            MessageBoxButtons.OK, 
                            MessageBoxIcon.Information);
                

                // Repopulates only after a complete success, so the panel shown picks up the
                // imported content.
                if (panelContainer_.Controls.Count > 0)
                {
                    IDlpPolicyPanel policyPanel = panelContainer_.Controls[0] as IDlpPolicyPanel;
                    policyPanel.Populate();
                }
            }
            // Ends the guard claimed in Import_, after which a new import can start.
            lock (importLock_)
            {
                importing_ = false;
            }
        }
        #endregion

        #region Owned Controls event handlers

        /// <summary>
        /// Wired to the Load event in InitializeComponent.
        /// </summary>
        private void DlpPolicyWorld_Load(object sender, System.EventArgs e)
        {
            ReloadWorld_();
        }
        /// <summary>
        /// Populates the presentor, then opens the first licensed area in fixed priority order:
        /// DataSecurity, DeviceConfiguration, Encryptor, Mobile, Discovery, and
        /// AdministrativeSettings when none is licensed. A license with only Encryptor and Mobile
        /// opens the Encryptor panel.
        /// </summary>
        private void ReloadWorld_()
        {            
            presentor_.Populate();
            if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.DataSecurity.ToString()))
            {
                presentor_.OpenDlpPanel(PolicyCategory.Inspector);
            }
            else if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.DeviceConfiguration.ToString()))
            {
                presentor_.OpenDlpPanel(PolicyCategory.Protector);
            }
            else if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Encryptor.ToString()))
            {
                presentor_.OpenDlpPanel(PolicyCategory.Encryptor);
            }
            else if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Mobile.ToString()))
            {
                presentor_.OpenDlpPanel(PolicyCategory.MobileManager);
            }
            else if (licensingInfo_.IsFeatureEnabled(ApplicationFeatures.Discovery.ToString()))
            {
                presentor_.OpenDlpPanel(PolicyCategory.DiscoveryPolicy);
            }
            else
            {
                presentor_.OpenDlpPanel(PolicyCategory.AdministrativeSettings);
            }
        }
        #endregion

        #endregion

        #region Visual Basic NAF generated code

        /// <summary>
        /// The layout managers were created with components as their container, so disposing
        /// components releases them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: navBar_ sits in grid column 0 with zero weights, and panelContainer_
        /// sits in column 1 with weights of 1, so extra width and height go to the container. The
        /// border layout runs inside the container, and the Load event is wired to
        /// DlpPolicyWorld_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.navBar_ = new Caltavex.UI.Common.Controls.Basic.NavigationBar();
            this.panelContainer_ = new System.Windows.Forms.Panel();
            this.policyPanelBorderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.policyPanelBorderLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // mainGridBagLayout_
            // 
            this.mainGridBagLayout_.ContainerControl = this;
            // 
            // navBar_
            // 
            this.navBar_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(158)))), ((int)(((byte)(158)))));
            this.mainGridBagLayout_.SetConstraints(this.navBar_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 3, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.navBar_.Location = new System.Drawing.Point(0, 0);
            this.mainGridBagLayout_.SetMinimumSize(this.navBar_, new System.Drawing.Size(150, 150));
            this.navBar_.MinimumSize = new System.Drawing.Size(150, 50);
            this.navBar_.Name = "_navBar";
            this.mainGridBagLayout_.SetPreferredSize(this.navBar_, new System.Drawing.Size(150, 604));
            this.navBar_.Size = new System.Drawing.Size(150, 606);
            this.navBar_.TabIndex = 0;
            // 
            // panelContainer_
            // 
            this.mainGridBagLayout_.SetConstraints(this.panelContainer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panelContainer_.Location = new System.Drawing.Point(150, 0);
            this.mainGridBagLayout_.SetMinimumSize(this.panelContainer_, new System.Drawing.Size(50, 50));
            this.panelContainer_.Name = "_panelContainer";
            this.mainGridBagLayout_.SetPreferredSize(this.panelContainer_, new System.Drawing.Size(50, 50));
            this.panelContainer_.Size = new System.Drawing.Size(383, 606);
            this.panelContainer_.TabIndex = 1;
            // 
            // policyPanelBorderLayout_
            // 
            this.policyPanelBorderLayout_.ContainerControl = this.panelContainer_;
            this.policyPanelBorderLayout_.HGap = 0;
            this.policyPanelBorderLayout_.VGap = 0;
            // 
            // DlpPolicyWorld
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.Controls.Add(this.panelContainer_);
            this.Controls.Add(this.navBar_);
            this.DoubleBuffered = true;
            this.Name = "DlpPolicyWorld";
            this.Size = new System.Drawing.Size(533, 606);
            this.Load += new System.EventHandler(this.DlpPolicyWorld_Load);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.policyPanelBorderLayout_)).EndInit();
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Per-file state carried through both workers: the UNC path, the check result, the chosen
        /// collision settings, and either a failure or the user's cancellation.
        /// </summary>
        private class ImportItem
        {
            public string Path;
            public CollisionsCheckList CollisionsCheckList;
            public ImportSettingsMap SettingsMap;
            public SOperationAbortedException Exception;
            public bool Cancelled;

            public ImportItem(string path)
            {
                Path = path;
                // Every new settings map starts with Skip as its default action; the completion
                // handler of the collision check then sets the specific actions.
                SettingsMap = ImportSettingsMap.CreateImportSettingsMap(ImportUIResults.Skip);
            }
        }

        /// <summary>
        /// One job is passed as the argument and result of both workers, so the items keep their
        /// state from file selection through to the final report.
        /// </summary>
        private class ImportJob
        {            
            public ExportImportType Type;
            public IList<ImportItem> Items;

            public ImportJob(ExportImportType type)
            {
                Type = type;
                Items = new List<ImportItem>();
            }
        }
        #endregion

        #region Strings
        /// <summary>
        /// Resource keys looked up through resourceManager_.
        /// </summary>
        abstract class Strings
        {
            public const string PolicyWorld_Title = "PolicyWorld_Title";
            public const string DlpPolicyWorld_OpenFileDialog_Title = "DlpPolicyWorld_OpenFileDialog_Title";
            /// <summary>
            /// The two error keys hold BaseDlpPolicyPanel_SaveFileDialog_Error_* values, so the
            /// local-path warning in BrowseForZipPath_ shows those resource strings.
            /// </summary>
            public const string DlpPolicyWorld_OpenFileDialog_Error_Title = "BaseDlpPolicyPanel_SaveFileDialog_Error_Title";
            public const string DlpPolicyWorld_OpenFileDialog_Error_Message = "BaseDlpPolicyPanel_SaveFileDialog_Error_Message";
            public const string DlpPolicyWorld_OpenFileDialog_SPL_Description = "DlpPolicyWorld_OpenFileDialog_SPL_Description";
            public const string DlpPolicyWorld_OpenFileDialog_SCL_Description = "DlpPolicyWorld_OpenFileDialog_SCL_Description";
            public const string DlpPolicyWorld_OpenFileDialog_ImportLegacyPolicy_Title = "DlpPolicyWorld_OpenFileDialog_ImportLegacyPolicy_Title";
            public const string DlpPolicyWorld_ImportLegacyPolicyFileFilter = "DlpPolicyWorld_ImportLegacyPolicyFileFilter";

            public const string DlpPolicyWorld_ImportCompleted_Text_Policy = "DlpPolicyWorld_ImportCompleted_Text_Policy";
            public const string DlpPolicyWorld_ImportCompleted_Text_Classification = "DlpPolicyWorld_ImportCompleted_Text_Classification";
            public const string DlpPolicyWorld_ImportCompleted_Caption_Policy = "DlpPolicyWorld_ImportCompleted_Caption_Policy";
            public const string DlpPolicyWorld_ImportCompleted_Caption_Classification = "DlpPolicyWorld_ImportCompleted_Caption_Classification";

            public const string DlpPolicyWorld_ImportFailed_Text_Policy = "DlpPolicyWorld_ImportFailed_Text_Policy";
            public const string DlpPolicyWorld_ImportFailed_Text_Classification = "DlpPolicyWorld_ImportFailed_Text_Classification";
            public const string DlpPolicyWorld_ImportFailed_Caption_Policy = "DlpPolicyWorld_ImportFailed_Caption_Policy";
            public const string DlpPolicyWorld_ImportFailed_Caption_Classification = "DlpPolicyWorld_ImportFailed_Caption_Classification";

            public const string ImportLegacyPolicySuccessTitle = "DlpPolicyWorld_ImportLegacyPolicySuccessTitle";
            public const string ImportLegacyPolicySuccessText = "DlpPolicyWorld_ImportLegacyPolicySuccessText";
            public const string ImportConflictCaption = "DlpPolicyWorld_ImportConflictCaption";
            public const string ImportConflictPolicyNameText = "DlpPolicyWorld_ImportConflictPolicyNameText";
            public const string ImportConflictDefText = "DlpPolicyWorld_ImportConflictDefText";
        }
        #endregion
    }
}
