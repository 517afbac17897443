/*
 * Runs the dialog that creates or edits one classification rule: its name, description,
 * sensitivity level, user-visible flag and a tree of include and exclude predicates held by
 * predicateView_. InitForm must be called before the dialog is shown. It gets the policy manager
 * from the service registry, fills the sensitivity dropdown, then builds a new rule or clones the
 * one passed in, and loads the form from that working copy. An optional side panel lists the named
 * predicates, loaded by a background worker. While that load runs, canSave_ (guarded by lock_) is
 * false, and every save path polls it and waits. The OK button validates the name, copies the
 * controls into the working rule and commits it through the policy manager, closing only when the
 * commit succeeds.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;

using Qios.DevSuite.Components;
using Xceed.Grid;
using Syncfusion.Windows.Forms.Tools;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Services;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Async;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.DependencyInjection;
using Caltavex.UI.Common.Controls.XP;
using Caltavex.Utils.Licensing;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    #region Class ClassificationDlg

    /// <summary>
    /// Edits a working copy of a ClassificationRule and commits it on OK. RuleName exposes the
    /// committed name to the caller.
    /// </summary>
    public class ClassificationForm : Form
    {
        #region Constants

        /// <summary>
        /// Embedded-resource path prefix inside the executing assembly; it is combined with the
        /// image name below to load the splitter picture.
        /// </summary>
        private const string IMAGES_FOLDER = "Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Images.Data_Control.";
        private const string VERTICAL_SPLITTER_IMAGE_NAME = "Spliter_V_update.gif";
        private const string VERTICAL_SPLITTER_IMAGE_RESOURCE = IMAGES_FOLDER + VERTICAL_SPLITTER_IMAGE_NAME;
        
        /// <summary>
        /// Lower bound, in pixels, for the sensitivity dropdown width, so a list of short level
        /// names still gets a usable popup.
        /// </summary>
        private const int MIN_COMBO_ITEM_WIDTH = 170;

        #endregion //Constants

        #region Strings

        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString; each constant's value is its own
        /// key name.
        /// </summary>
        private abstract class Strings
        {
            public const string ADD_DESC = "ADD_DESC";
            public const string EDIT_DESC = "EDIT_DESC";
            public const string Classification_Description = "Classification_Description";
            public const string ClassificationForm_InvalidNameCaption = "ClassificationForm_InvalidNameCaption";
            public const string ClassificationForm_InvalidName = "ClassificationForm_InvalidName";
            public const string ClassificationForm_NameAlreadyUsedCaption = "ClassificationForm_NameAlreadyUsedCaption";
            public const string ClassificationForm_NameAlreadyUsed = "ClassificationForm_NameAlreadyUsed";
            public const string ClassificationForm_OKFailError = "ClassificationForm_OKFailError";
            public const string ClassificationForm_Edit = "ClassificationForm_Edit";
            public const string ClassificationForm_Title = "ClassificationForm_Title";
            public const string ClassificationForm_RuleRepository = "ClassificationForm_RuleRepository";
            public const string ClassificationForm_RuleRepository_Filling = "ClassificationForm_RuleRepository_Filling";
            public const string ClassificationForm_AddRule = "ClassificationForm_AddRule";
            public const string ClassificationForm_InclusiveRulesExplanation = "ClassificationForm_InclusiveRulesExplanation";
            public const string ClassificationForm_AdvancedConditions = "ClassificationForm_AdvancedConditions";
            public const string ClassificationForm_ClassificationName = "ClassificationForm_ClassificationName";
            public const string ClassificationForm_DescriptionLabel = "ClassificationForm_DescriptionLabel";
            public const string ClassificationForm_ClassificationSensitivityLabel = "ClassificationForm_ClassificationSensitivityLabel";
            public const string ClassificationForm_LearnMoreLinkLable = "ClassificationForm_LearnMoreLinkLable";
            public const string ClassificationForm_CreateRule = "ClassificationForm_CreateRule";
            public const string ClassificationForm_OpenRepository = "ClassificationForm_OpenRepository";
            public const string ClassificationForm_CloseRepository = "ClassificationForm_CloseRepository";
            public const string ClassificationForm_Delete = "ClassificationForm_Delete";
            public const string ClassificationForm_Cancel = "ClassificationForm_Cancel";
            public const string ClassificationForm_OK = "ClassificationForm_OK";
            public const string ClassificationForm_TestClassification = "ClassificationForm_TestClassification";
            public const string ClassificationForm_IncludeRule = "ClassificationForm_IncludeRule";
            public const string ClassificationForm_ExcludeRule = "ClassificationForm_ExcludeRule";
            public const string UntitledStr = "UntitledStr";
            public const string ClassificationForm_AllowLabel = "ClassificationForm_AllowLabel";
            public const string ClassificationForm_NoneSensitivity = "ClassificationForm_NoneSensitivity";
        }

        #endregion // Strings

        #region Data members
        
        /// <summary>
        /// Assigned in InitForm from the service registry; every lookup, name check and commit goes
        /// through it, so nothing else can run before InitForm.
        /// </summary>
        private IPolicyManager policyManager_;
        /// <summary>
        /// Working rule: either freshly created or a clone of the caller's rule. OKChanges_
        /// replaces it with the object built from the commit result.
        /// </summary>
        private ClassificationRule classificationRule_;
        private ResourceManager resourceManager_;
        /// <summary>
        /// Set from InitForm's bBuiltIn; when true, the editing controls, Add Rule, Delete and OK
        /// stay disabled.
        /// </summary>
        bool viewOnly_;
        /// <summary>
        /// Guards canSave_, which the background worker and the UI-thread save paths both touch.
        /// </summary>
        private readonly object lock_;
        /// <summary>
        /// True when the side panel's predicate list is stale; DisplayRuleRepository_ reloads it on
        /// the next open.
        /// </summary>
        private bool repositoryNeedsReload_;
        /// <summary>
        /// Cached on first use by GetLicensingInfo_, which is called from the repository worker.
        /// </summary>
        private ILicensingInfo licensingInfo_;

        /// <summary>
        /// Captions for the repository toggle button, captured in Localize and swapped when the
        /// panel opens or closes.
        /// </summary>
        private string openRepText_;
        private string closeRepText_;
        /// <summary>
        /// Maps a sensitivity level's display name to its row in cmbSensitivityLevel_; row 0 is
        /// always the localized None entry.
        /// </summary>
        private Dictionary<string, int> sensitivityLavelIndexer_;

        #endregion //Private
        #region Designer Objects
        private System.ComponentModel.IContainer components;

        private LayoutPanel pnlRepository_;
        private CustomizeSplitter splMain_;
        private LayoutPanel pnlMain_;
        private PredicateReposBase predicateRepository_;
        private LayoutPanel pnlRepBottom_;
        private LayoutXPButton btnAddRule_;
        private BorderLayout pnlRepositoryLayout_;
        private LayoutPanel pnlRepUp_;
        private LayoutLabel lblRepos_;
        private LayoutLabel lblSpace_;
        private GridBagLayout pnlRepUpLayout_;
        private BorderLayout repBoderLayout_;
        private GridBagLayout pnlRepBottomLayout_;
        private LayoutPanel pnlMainTop_;
        private LayoutPanel pnlAboveViewer_;
        private LayoutPanel pnlBelowViewer_;
        private GridBagLayout pnlMainLayout_;
        private LayoutPanel pnlPredicateViwer_;
        private LayoutPanel pnlBotBottom_;
        private DescriptionLabel lblDesc_;
        private InputTextBox edtClassName_;
        private LayoutLabel lblClassDesc_;
        private LayoutLabel lblClassName_;
        private GridBagLayout pnlMainTopLayout_;
        private LayoutLabel lblDataTem_;
        private LayoutXPButton btnAdvanced_;
        private GridBagLayout pnlAboveViewerLayout_;
        private LayoutLabel lblSpace2_;
        private LayoutXPButton btnEdit_;
        private LayoutXPButton btnOpenRep_;
        private LayoutXPButton btnCreate_;
        private LayoutXPButton btnDelete_;

        private PredicateView predicateView_;
        private BorderLayout pnlPredicateLayout_;
        private GridBagLayout pnlBelowViewerLayout_;
        private LayoutLabel lblSpace3_;
        private LayoutLabel lblSpacer_;
        private LayoutXPButton btnOK_;
        private LayoutXPButton btnCancel_;
        private GridBagLayout pnlBotBottomLayout_;
        private LayoutXPButton btnTest_;
        private LayoutLabel lblSpacer2_;

        private QContextMenu qPopupMenu_;
        private QMenuItem qMenuInclude_;
        private QMenuItem qMenuExclude_;
        private QContextMenu qContextMenuAddRule_;
        private QMenuItem qMenuItemInclude_;
        private QMenuItem qMenuItemExclude_;
        private HelpButton helpButton_;
        private CheckBox cbUserVisible_;
        private LayoutLabel lblSensitivity_;
        private LayoutComboBox cmbSensitivityLevel_;
        private Xceed.Editors.WinButton dropDownButton1;
        private HelpLink helpLink_;


        #endregion //Designer Objects
        /// <summary>
        /// Name the rule had when loaded or last committed. IsNewName_ compares against it and
        /// RuleName returns it; it stays empty for a new rule until the first successful commit.
        /// </summary>
        private String originalName_ = String.Empty;
        /// <summary>
        /// False only while worker_DoWork fetches named predicates; OKChanges_ and
        /// ClassificationRule_BeforeSave wait until it is true again.
        /// </summary>
        private bool canSave_ = true;

        #region Construction & Destruction

        /// <summary>
        /// lock_ is created before InitializeComponent, so it exists before any designer-wired
        /// event can fire.
        /// </summary>
        public ClassificationForm()
        {
            this.lock_ = new object();
            InitializeComponent();
        }

        #endregion // Construction & Destruction.
        #region Public methods

        /// <summary>
        /// Applies localized captions to the controls. It also stores the open and close repository
        /// captions, which btnOpenRep_ switches between later.
        /// </summary>
        public void Localize(ResourceManager resManager)
        {
            this.btnEdit_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_Edit);
            lblRepos_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_RuleRepository);
            btnAddRule_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_AddRule);
            lblDataTem_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_InclusiveRulesExplanation);
            btnAdvanced_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_AdvancedConditions);
            lblClassName_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_ClassificationName);
            lblClassDesc_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_DescriptionLabel);
            lblSensitivity_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_ClassificationSensitivityLabel);
            helpLink_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_LearnMoreLinkLable);
            btnCreate_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_CreateRule);
            btnOpenRep_.Text = openRepText_ = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_OpenRepository);
            closeRepText_ = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_CloseRepository);
            btnDelete_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_Delete);
            btnCancel_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_Cancel);
            btnOK_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_OK);
            btnTest_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_TestClassification);
            qMenuInclude_.Title = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_IncludeRule);
            qMenuExclude_.Title = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_ExcludeRule);
            cbUserVisible_.Text = LocalizationUtils.GetString(resManager, Strings.ClassificationForm_AllowLabel);
            
            ControlUtils.AdjustButtonsWidths(new LayoutXPButton[] { btnOK_, btnCancel_ });
        }

        /// <summary>
        /// Editable overload: forwards with bBuiltIn false.
        /// </summary>
        public void InitForm(ClassificationRule rule, ResourceManager resourceMgr)
        {
            resourceManager_ = resourceMgr;

            InitForm(rule, resourceMgr, false);
        }

        /// <summary>
        /// The steps run in a fixed order. The policy manager is set before
        /// setSensitivityLevelDropdown_ reads the settings policy, the dropdown is filled before
        /// CheckClassificationRuleObject_ looks up the rule's level in sensitivityLavelIndexer_,
        /// and the working rule exists before SetClassificationObjectData_ reads it.
        /// </summary>
        public void InitForm(ClassificationRule rule, ResourceManager resourceMgr, bool bBuiltIn)
        {
            this.Font = LocalizationUtils.NormalFont;

            // The repository panel starts hidden with zero width; DisplayRuleRepository_ treats
            // width 0 as "never opened" and picks a default.
            pnlRepository_.Width = 0;
            splMain_.Width = 0;
            pnlRepository_.Visible = false;
            splMain_.Visible = false;

            Assembly assm = System.Reflection.Assembly.GetExecutingAssembly();
            splMain_.VerticalImage = System.Drawing.Image.FromStream(assm.GetManifestResourceStream(VERTICAL_SPLITTER_IMAGE_RESOURCE));

            predicateView_.OnSelectedItemChanged += new EventHandler(ViewerRowChanged_);
            predicateView_.RemoveExcludingPredicates += predicateView_RemoveExcludingPredicates_;
            predicateView_.GridPredicateDoubleClick += predicateView_DoubleClick_;
            // The registry is resolved by its DI name; the policy manager is then looked up by
            // service name and handed to the repository control.
            IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            policyManager_ = serviceRegistry.GetService<IPolicyManager>("PolicyManager");
            predicateRepository_.Init(policyManager_);
            predicateRepository_.SelectionChanged += new EventHandler(predicateRepository_SelectionChanged_);
            predicateRepository_.GridPredicateDoubleClick += predicateRepository_DoubleClick_;
            // The list has not been loaded yet, so the first open of the panel starts the
            // background load.
            repositoryNeedsReload_ = true;

            resourceManager_ = resourceMgr;

			Localize(resourceManager_);
            // Title shows the rule's name, or the localized untitled text when a new rule is being
            // created.
            this.Text = String.Format(LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_Title),
                (rule == null) ? LocalizationUtils.GetString(resourceManager_, Strings.UntitledStr) : rule.Name);

            viewOnly_ = bBuiltIn;

            this.cbUserVisible_.Enabled = !viewOnly_;
            this.cmbSensitivityLevel_.Enabled = !viewOnly_;

            // Builds the sensitivity rows and name-to-index map that
            // CheckClassificationRuleObject_ needs.
            setSensitivityLevelDropdown_();

            CheckClassificationRuleObject_(rule);
            SetClassificationObjectData_();

            // These hooks are attached only after the data is loaded, so filling the description
            // and predicate view does not raise them.
            lblDesc_.DescriptionChanged += new EventHandler(lblDesc_DescriptionChanged_);
            predicateView_.EViewIsDirty = new EventHandler(ViewGotDirty_);
            // Clears the dirty state. Setting the name text, checkbox and sensitivity index while
            // loading fires designer-wired handlers that call UpdateButtons_(true), so without
            // this OK would start enabled.
            UpdateButtons_(false);

            // Help
            helpButton_.HelpTopic = HelpTopics.PolicyWorld.Classification.ClassificationEditor;
            helpLink_.HelpTopic = HelpTopics.PolicyWorld.SettingsPolicy.DataSensitivityLink;
        }

        /// <summary>
        /// Empty for a new rule until OK commits it; afterwards, the name that was committed.
        /// </summary>
        public string RuleName
        {
            get
            {
                return (string)originalName_;
            }
        }
        #endregion //public methods

        #region private methods

        /// <summary>
        /// Looks up the licensing service on first call and reuses it afterwards.
        /// </summary>
        private ILicensingInfo GetLicensingInfo_()
        {
            if (licensingInfo_ == null)
            {
                IServiceRegistry serviceRegistry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
                licensingInfo_ = serviceRegistry.GetService<ILicensingInfo>();
            }

            return licensingInfo_;
        }

        /// <summary>
        /// Prepares the description label with its localized prompts. A rule with a null Id has
        /// never been saved, so it gets an empty description and the name box is left empty;
        /// otherwise the name and description come from the working rule.
        /// </summary>
        private void SetClassificationObjectData_()
        {
            String strAdd = LocalizationUtils.GetString(resourceManager_, Strings.ADD_DESC);
            String strEdit = LocalizationUtils.GetString(resourceManager_, Strings.EDIT_DESC);
            String strClassDesc = LocalizationUtils.GetString(resourceManager_, Strings.Classification_Description);
            String strOk = LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_OK);
            String strCancel = LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_Cancel);

            if (classificationRule_.Id == null)
            {
                lblDesc_.Init(String.Empty, strAdd, strEdit, strClassDesc, strOk, strCancel);
            }
            else
            {
                this.edtClassName_.Text = classificationRule_.Name;
                this.lblDesc_.Init(classificationRule_.Description, strAdd, strEdit, strClassDesc, strOk, strCancel);
            }
        }

        /// <summary>
        /// For a null rule, builds a new DataFiltering rule whose predicate is an empty AND node,
        /// selects the None sensitivity and disables OK until the user supplies data. For an
        /// existing rule, it loads the controls from the rule and then works on a clone, so fields
        /// the form sets do not land on the caller's object.
        /// </summary>
        private void CheckClassificationRuleObject_(ClassificationRule rule)
        {
            if (rule == null)
            {
                classificationRule_ = DlpPolicyUtils.CreateNewClassificationRule(policyManager_);
                classificationRule_.ClassificationLevel = ClassificationLevels.DataFiltering;

                classificationRule_.Predicate = DlpPolicyUtils.CreateNewComplexPredicate(policyManager_);
                classificationRule_.Predicate.Name = String.Empty;
                classificationRule_.Predicate.Operator = PredicateOps.And;
                classificationRule_.Predicate.Children.Clear();

                predicateView_.Init(policyManager_, classificationRule_.Predicate);
                this.cmbSensitivityLevel_.SelectedIndex = 0;

                this.btnOK_.Enabled = false;
            }
            else
            {
                originalName_ = rule.Name;
                this.cbUserVisible_.Checked = rule.UserVisible;
                // Maps the stored level name to a row. With configured levels "Low" and "High",
                // the map is None→0, Low→1, High→2: a rule holding "High" selects row 2, while an
                // empty or unknown name such as "Medium" falls back to row 0.
                if (!String.IsNullOrEmpty(rule.SensitivityLevel) && sensitivityLavelIndexer_.ContainsKey(rule.SensitivityLevel))
                {
                    this.cmbSensitivityLevel_.SelectedIndex = sensitivityLavelIndexer_[rule.SensitivityLevel];
                }
                else
                {
                    this.cmbSensitivityLevel_.SelectedIndex = 0;
                }

                // Clone is taken after originalName_ is recorded; the view is then bound to the
                // clone's predicate, not the caller's.
                classificationRule_ = (ClassificationRule)rule.Clone(true);

                predicateView_.Init(policyManager_, classificationRule_.Predicate);
            }
        }

        /// <summary>
        /// Rebuilds the combo: row 0 is the localized None text. Each level parsed from the
        /// settings policy's sensitivity item follows in configured order, and each row's index is
        /// recorded by name.
        /// </summary>
        private void setSensitivityLevelDropdown_()
        {
            sensitivityLavelIndexer_ = new Dictionary<string, int>();
            //default value - None
            SettingsPolicyBody settingsPolicyBody = (SettingsPolicyBody)policyManager_.GetReservedPolicy(ReservedPolicyIds.ReservedIds.SettingsPolicy).GetBody("$$$settings");
            int indexer = 0;
            String noneString = LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_NoneSensitivity);
            // Each item is a one-element object array, one value per dropdown column; OKChanges_
            // reads it back through Values[0].
            cmbSensitivityLevel_.Items.Add(new object[] { noneString });
            sensitivityLavelIndexer_.Add(noneString, indexer);

            // Without a sensitivity-level item in the settings body, only the None row exists.
            if (settingsPolicyBody.HasItem(SettingsPolicyProperties.ContentInspection.SensitivityLevel.ToString()))
            {
                SensitivityLevelsConfig sensitivityLevelsConfig = new SensitivityLevelsConfig(Convert.ToString(settingsPolicyBody[SettingsPolicyProperties.ContentInspection.SensitivityLevel.ToString()]));
                foreach (SensitivityLevel sensitivityLevel in sensitivityLevelsConfig.Levels)
                {
                    indexer++;
                    this.cmbSensitivityLevel_.Items.Add(new object[] { sensitivityLevel.Name });
                    sensitivityLavelIndexer_.Add(sensitivityLevel.Name, indexer);
                }
            }

            // Resizing runs after all rows are added, since the height depends on the item count.
            AdjustSensitivityLevelCombo_();
        }

        /// <summary>
        /// Fits the dropdown to its content: width is the larger of the fitted column width and
        /// 170, and height is item count times item height, so 4 rows of 16 pixels give 64.
        /// </summary>
        private void AdjustSensitivityLevelCombo_()
        {
            int fittedWidth = cmbSensitivityLevel_.DropDownControl.Columns[0].GetFittedWidth();
            cmbSensitivityLevel_.DropDownControl.Width = Math.Max(fittedWidth, MIN_COMBO_ITEM_WIDTH);
            cmbSensitivityLevel_.DropDownControl.Columns[0].Width = cmbSensitivityLevel_.DropDownControl.Width;
            cmbSensitivityLevel_.DropDownControl.Height = cmbSensitivityLevel_.Items.Count * cmbSensitivityLevel_.ItemHeight;
        }

        /// <summary>
        /// Disables the panel and Add Rule and shows the "filling" caption while the worker
        /// fetches. SetPredicateListToRepository_ re-enables them when the list arrives.
        /// </summary>
        private void InitPredicateRepository_()
        {
            predicateRepository_.Enabled = false;

            lblRepos_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_RuleRepository_Filling);
            this.btnAddRule_.Enabled = false;
            // DoWork may run off the UI thread; the result handler checks InvokeRequired, so it
            // works from either thread.
            AsyncWorker worker = new AsyncWorker(this);
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// Lowers canSave_ around the fetch so no commit or predicate save runs while the named
        /// predicate list is being read, then hands the list to the UI.
        /// </summary>
        private void worker_DoWork(Object sender, DoWorkEventArgs e)
        {
            lock (this.lock_)
            {
                canSave_ = false;
            }
            IList<BasePredicate> preds = DlpPolicyUtils.GetAllNamedPredicates(policyManager_, GetLicensingInfo_());
            lock (this.lock_)
            {
                canSave_ = true;
            }

            SetPredicateListToRepository_(preds);
        }

        /// <summary>
        /// Signature used to marshal SetPredicateListToRepository_ back onto the UI thread.
        /// </summary>
        private delegate void SetPredicateListHandler(IList<BasePredicate> preds);

        /// <summary>
        /// Re-posts itself to the UI thread when called from the worker. On the UI thread it does
        /// nothing if the form is closing or disposed, which covers a dialog closed before loading
        /// finished. Otherwise it installs the list, restores the caption and clears the stale
        /// flag.
        /// </summary>
        private void SetPredicateListToRepository_(IList<BasePredicate> preds)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new SetPredicateListHandler(this.SetPredicateListToRepository_), new object[] { preds });
            }
            else if (!this.IsDisposed && !this.Disposing)
            {
                predicateRepository_.PredicateList = preds;
                lblRepos_.Text = LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_RuleRepository);
                predicateRepository_.Enabled = true;
                repositoryNeedsReload_ = false;

                RefreshAddRuleButton_();
            }
        }

        /// <summary>
        /// Records the dirty flag on the view and enables OK only when all four hold: the form is
        /// editable, there are changes, the trimmed name is not blank, and either the view has a
        /// predicate or the user-visible box is checked. For example, a name of "  " trims to empty
        /// and keeps OK disabled. An empty predicate view with the box checked still allows OK.
        /// </summary>
        private void UpdateButtons_(bool dirty)
        {
            predicateView_.IsDirty = dirty;

            btnOK_.Enabled =
                (!viewOnly_) &&
                (dirty == true) &&
                (!String.IsNullOrEmpty(this.edtClassName_.Text.Trim())) &&
                ((!predicateView_.IsEmpty()) || cbUserVisible_.Checked);
        }

        /// <summary>
        /// Add Rule is enabled only when the form is editable and at least one selected repository
        /// predicate is not already in the view, so adding would change something.
        /// </summary>
        private void RefreshAddRuleButton_()
        {
            ICollection<PredicateBag> predBags = predicateRepository_.SelectedPredicateBags;
            if (predBags == null || predBags.Count == 0 || viewOnly_)
            {
                btnAddRule_.Enabled = false;
                return;
            }

            foreach (PredicateBag predBag in predBags)
            {
                if (predicateView_.IsPrediacteInGrids(predBag.Pred) == false)
                {
                    btnAddRule_.Enabled = true;
                    return;
                }
            }

            btnAddRule_.Enabled = false;
        }

        /// <summary>
        /// Runs two dialogs in turn: a picker that names the predicate form type, then an instance
        /// of that form created with a null predicate, meaning a new one. Cancelling either returns
        /// without changes. A saved predicate becomes a new named item, so the repository is
        /// reloaded now if visible or marked stale, and then it is added to the include or exclude
        /// side.
        /// </summary>
        private void CreateNewPredicate_(bool bInclude)
        {
            using (CreateClassificationRule creDlg = new CreateClassificationRule())
            {
                creDlg.Init(resourceManager_);
                if(creDlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                
                Type predicateFormType;
                Object predicateDefValue;
                string helpTopic;

                creDlg.GetNewPredicateForm(out predicateFormType, out predicateDefValue, out helpTopic);

                IPredicateForm predDlg = (IPredicateForm)Activator.CreateInstance(predicateFormType);
                predDlg.Init(policyManager_, resourceManager_, null, predicateDefValue);
                // The form's save waits on canSave_ through this handler, so it cannot run while
                // the repository is being read.
                predDlg.BeforeSave += new EventHandler(ClassificationRule_BeforeSave);
				predDlg.HelpTopic = helpTopic;
                if (predDlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                if (pnlRepository_.Visible == true)
                {
                    InitPredicateRepository_();
                }
                else
                {
                    repositoryNeedsReload_ = true;
                }

                predicateView_.AddNewPredicate(predDlg.Predicate, bInclude);
            }
        }

        /// <summary>
        /// True for a never-saved rule or when the name differs from the one loaded. The comparison
        /// is ordinal, so renaming "PCI" to "pci" counts as new and goes through the in-use check.
        /// </summary>
        private bool IsNewName_(String name)
        {
            return ((this.classificationRule_.Id == null) || (name != originalName_));
        }

        /// <summary>
        /// Validates, copies the controls into the working rule and commits it. It returns true
        /// only after a successful commit; on a validation message or a handled commit failure it
        /// returns false and the dialog stays open.
        /// </summary>
        private bool OKChanges_()
        {
            // The in-use check is skipped when an existing rule keeps its name, since the rule
            // would otherwise collide with itself.
            if (IsNewName_(this.edtClassName_.Text) && this.policyManager_.IsItemNameUsed(ReservedDefinitions.Classification, this.edtClassName_.Text))
            {
                String sMsg = LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_NameAlreadyUsed);
                String sMsgTitle = LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_NameAlreadyUsedCaption);
                MessageBox.Show(this, sMsg, sMsgTitle);
                return false;
            }

            if (this.policyManager_.IsValidDefName(this.edtClassName_.Text) == false)
            {
                String sMsg = LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_InvalidName);
                String sMsgTitle = LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_InvalidNameCaption);
                MessageBox.Show(this, sMsg, sMsgTitle);
                return false;
            }

            this.classificationRule_.Description = this.lblDesc_.Description;
            this.classificationRule_.Name = this.edtClassName_.Text;
            // Row 0 is None and stores null. Any other row stores the displayed name, e.g., row 2
            // "High" stores "High".
            classificationRule_.SensitivityLevel = this.cmbSensitivityLevel_.SelectedIndex > 0 ? this.cmbSensitivityLevel_.SelectedItem.Values[0].ToString() : null;
            this.Text = String.Format(LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_Title), this.classificationRule_.Name);
            // A view with no predicate still commits a rule, with a fresh empty complex predicate.
            if (predicateView_.CurPredicate == null)
                this.classificationRule_.Predicate = DlpPolicyUtils.CreateNewComplexPredicate(policyManager_);
            else
                this.classificationRule_.Predicate = predicateView_.CurPredicate;

            this.classificationRule_.Tag = this.classificationRule_.Name;
            this.classificationRule_.UserVisible = this.cbUserVisible_.Checked;

            #region SaveChanges
            bool returnValue = false;
            bool done = false;

            // Blocks the UI thread, checking every 500 ms, until any running repository load
            // clears canSave_.
            while (done == false)
            {
                lock (this.lock_)
                {
                    if (canSave_ == true)
                    {
                        done = true;
                    }
                }
                if (done == false)
                {
                    System.Threading.Thread.Sleep(500);
                }
            }

            // Every path inside returns, breaks or rethrows, so the body runs once.
            while (!returnValue)
            {
                try
                {
                    // The committed tree is wrapped in a new rule object, which becomes the
                    // working copy. Marking clean and updating originalName_ make a later OK
                    // compare against the saved name.
                    this.classificationRule_ = new ClassificationRule(policyManager_.CommitItemTree(this.classificationRule_.ToDefItem(), true, true));
                    UpdateButtons_(false);
                    originalName_ = this.classificationRule_.Name;
                    return true;
                }
                catch (Caltavex.Utils.Exceptions.SOperationAbortedException e)
                {
                    // Transaction failures and duplicate names are reported and return false. Any
                    // other abort reason is rethrown to the caller.
                    if (e.Error == Caltavex.Utils.Exceptions.Errors.TransactionFailed)
                    {
                        MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.ClassificationForm_OKFailError));
                        returnValue = false;
                        break;
                    }
                    else if (e.Error == Caltavex.Utils.Exceptions.Errors.PolicyDefNameAlreadyExist)
                    {
                        MessageBoxUtils.ShowError(resourceManager_, Errors.PolicyDefNameAlreadyExist);
                        returnValue = false;
                        break;
                    }
                    else
                        throw;
                }
            }
            return returnValue;
            #endregion //SaveChanges
        }

        /// <summary>
        /// Opens the editor form registered for the predicate's type on a clone of it. It returns
        /// the edited predicate on OK, and null when the user cancels or no editor type exists. The
        /// bag's own predicate is never changed here.
        /// </summary>
        private BasePredicate EditPredicate_(PredicateBag predBag)
        {
            Object predicateDefValue;
            BasePredicate pred = predBag.Pred;
            String helpTopic;

            Type predicateFormType = PredicatesUtils.GetPredicateFormType(pred, out predicateDefValue, out helpTopic);
            if (predicateFormType != null)
            {
                // Info: all edits become new
                IPredicateForm predDlg = (IPredicateForm)Activator.CreateInstance(predicateFormType);
                BasePredicate cloneNewValue = (BasePredicate)pred.Clone(true);
                predDlg.Init(policyManager_,
                    resourceManager_,
                    cloneNewValue,
                    predicateDefValue);
                predDlg.HelpTopic = helpTopic;
                predDlg.BeforeSave += new EventHandler(ClassificationRule_BeforeSave);
                if (predDlg.ShowDialog() == DialogResult.OK)
                {
                    return predDlg.Predicate;
                }
            }

            return null;
        }
        #endregion //private methods
        #region event handlers
        /// <summary>
        /// The checkbox alone can enable OK for a rule with no predicates, so a change must
        /// re-evaluate the buttons.
        /// </summary>
        private void cbUserVisible_CheckedChanged(object sender, EventArgs e)
        {
            UpdateButtons_(true);
        }

        private void lblDesc_DescriptionChanged_(Object sender, EventArgs e)
        {
            UpdateButtons_(true);
        }

        /// <summary>
        /// Raised by predicate forms before they save; blocks the calling thread, polling every 500
        /// ms, until no repository load is running.
        /// </summary>
        private void ClassificationRule_BeforeSave(Object sender, EventArgs e)
        {
            bool done = false;

            while (done == false)
            {
                lock (this.lock_)
                {
                    if (canSave_ == true)
                    {
                        done = true;
                    }
                }

                if (done == false)
                {
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        private void splMain_SplitterMoved_(Object sender, SplitterEventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Shrinks the form by the panel's width but keeps that width on the panel, so the next
        /// open restores the same size.
        /// </summary>
        private void HideRuleRepository_()
        {
            this.SuspendLayout();
            this.Width -= pnlRepository_.Width;

            pnlRepository_.Visible = false;
            splMain_.Visible = false;

            btnOpenRep_.Text = openRepText_;

            this.ResumeLayout();
        }

        /// <summary>
        /// Reloads a stale list first, then widens the form by the panel width. On the first open
        /// the width is 0 and a third of the form width is used: a 632-pixel form gets 210.
        /// </summary>
        private void DisplayRuleRepository_()
        {
            if (repositoryNeedsReload_ == true)
            {
                InitPredicateRepository_();
            }

            int w = pnlRepository_.Width;
            if (w == 0)
            {
                w = (int)Math.Ceiling((double)(this.Width / 3));
            }
            
            this.SuspendLayout();

            pnlRepository_.Visible = true;
            splMain_.Visible = true;
            this.Width += w;
            this.pnlRepository_.Width = w;

            btnOpenRep_.Text = closeRepText_;

            this.ResumeLayout();

            // If the widened form now runs past the primary screen's working area, it is
            // recentered on its parent.
            if ((Left + Width) > Screen.PrimaryScreen.WorkingArea.Width)
            {
                CenterToParent();
            }
        }

        /// <summary>
        /// The button toggles the panel; its caption is swapped inside the show and hide methods.
        /// </summary>
        private void btnOpenRep_Click_(Object sender, EventArgs e)
        {
            if (pnlRepository_.Visible == true)
            {
                HideRuleRepository_();
            }
            else
            {
                DisplayRuleRepository_();
            }

            this.Refresh();
        }

        /// <summary>
        /// Edit needs a selected row; Delete also needs an editable form. The dirty flag is passed
        /// through unchanged so selection alone does not enable OK.
        /// </summary>
        private void ViewerRowChanged_(Object sender, EventArgs e)
        {
            bool bSelected = (predicateView_.SelectedRow != null);

            btnEdit_.Enabled = bSelected;
            btnDelete_.Enabled = bSelected && !viewOnly_;

            UpdateButtons_(predicateView_.IsDirty);
            RefreshAddRuleButton_();
        }

        /// <summary>
        /// The dialog closes with OK only after a successful commit; failed validation leaves it
        /// open for correction.
        /// </summary>
        private void btnOK_Click_(Object sender, EventArgs e)
        {
            if (this.OKChanges_() == true)
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// When the exclude section is shown, a menu at the cursor lets the user pick include or
        /// exclude, and its handler creates the predicate. Otherwise a new include predicate is
        /// created directly. The form is marked dirty either way.
        /// </summary>
        private void btnCreate_Click_(Object sender, EventArgs e)
        {
            if (predicateView_.ExcludeShowing == true)
            {
                System.Drawing.Point popupMenuPoint = Cursor.Position;
                qPopupMenu_.ShowMenu(popupMenuPoint);
            }
            else
            {
                CreateNewPredicate_(true);
            }
            UpdateButtons_(true);
        }

        /// <summary>
        /// Removes rows while any remains selected; exceptions from removal are swallowed, and the
        /// form is marked dirty.
        /// </summary>
        private void btnDelete_Click_(Object sender, EventArgs e)
        {
            // Remove current row in the predicate view.
            try
            {
                while (predicateView_.SelectedRow != null)
                {
                    predicateView_.SelectedRow.Remove();
                }
            }
            catch { }
            UpdateButtons_(true);
        }

        /// <summary>
        /// Edits the selected row's predicate. On OK, the bag gets a clone of the result and the
        /// row is replaced by the edited predicate in the same viewer. Because the named predicate
        /// changed, the repository is refreshed or marked stale.
        /// </summary>
        private void btnEdit_Click_(Object sender, EventArgs e)
        {
            DataRow dr = predicateView_.SelectedRow;
            if (dr == null)
                return;

            BasePredicate pred = EditPredicate_(dr.Tag as PredicateBag);
            if (pred != null)
            {
                // Avoid self editing.
                BasePredicate cloneValue = (BasePredicate)pred.Clone(true);
                (dr.Tag as PredicateBag).Pred = cloneValue;

                // The viewer is taken before the row is removed, so the edited predicate goes back
                // into the grid it came from.
                PredicateViewerBase viewer = predicateView_.SelectedViewer;
                dr.Remove();
                viewer.AddNewPredicate(pred);
                if (this.pnlRepository_.Visible == true)
                {
                    InitPredicateRepository_();
                }
                else
                {
                    repositoryNeedsReload_ = true;
                }
            }
        }

        private void edtClassName_TextChanged_(Object sender, EventArgs e)
        {
            UpdateButtons_(true);
        }

        /// <summary>
        /// Passes the view's own dirty flag through instead of forcing true.
        /// </summary>
        private void ViewGotDirty_(Object sender, EventArgs e)
        {
            UpdateButtons_(predicateView_.IsDirty);
        }

        /// <summary>
        /// The include item adds to the include side; any other item adds to the exclude side.
        /// </summary>
        private void qPopupMenu_MenuItemActivated_(Object sender, QMenuEventArgs e)
        {
            CreateNewPredicate_(e.MenuItem == qMenuInclude_);
        }

        /// <summary>
        /// Edit and Delete start disabled until a row is selected. In view-only mode, the name,
        /// predicates, description and both repository and create buttons are locked; this relies
        /// on InitForm having set viewOnly_ before the form loads.
        /// </summary>
        private void ClassificationForm_Load(object sender, EventArgs e)
        {
            btnEdit_.Enabled = false;
            btnDelete_.Enabled = false;

            if (viewOnly_)
            {
                edtClassName_.ReadOnly = true;
                predicateView_.ReadOnly = true;
                lblDesc_.Enabled = false;
                this.btnOpenRep_.Enabled = false;
                this.btnCreate_.Enabled = false;
            }
        }

        private void predicateRepository_SelectionChanged_(Object sender, EventArgs e)
        {
            RefreshAddRuleButton_();
        }

        /// <summary>
        /// With the exclude section shown, a menu asks where to add. Otherwise every selected
        /// repository predicate not already in the view is added as an include rule, and duplicates
        /// are skipped.
        /// </summary>
        private void btnAddRule_Click_(Object sender, EventArgs e)
        {
            if (predicateView_.ExcludeShowing == true)
            {
                System.Drawing.Point popupMenuPoint = Cursor.Position;
                qContextMenuAddRule_.ShowMenu(popupMenuPoint);
                return;
            }

            ICollection<PredicateBag> predBags = predicateRepository_.SelectedPredicateBags;
            foreach (PredicateBag predBag in predBags)
            {
                if (predicateView_.IsPrediacteInGrids(predBag.Pred) == false)
                    predicateView_.AddNewPredicate(predBag.Pred, true);
            }

            RefreshAddRuleButton_();
        }

        /// <summary>
        /// Same as the direct add, but the side is chosen by the menu item.
        /// </summary>
        private void qContextMenuAddRule_MenuItemActivated(object sender, QMenuEventArgs e)
        {
            ICollection<PredicateBag> predBags = predicateRepository_.SelectedPredicateBags;
            bool bInclude = (e.MenuItem == qMenuItemInclude_);
            foreach (PredicateBag predBag in predBags)
            {
                if (predicateView_.IsPrediacteInGrids(predBag.Pred) == false)
                    predicateView_.AddNewPredicate(predBag.Pred, bInclude);
            }

            RefreshAddRuleButton_();
        }

        /// <summary>
        /// Removing excluding predicates always counts as a change, so the form is forced dirty
        /// after the view's own flag is applied.
        /// </summary>
        private void predicateView_RemoveExcludingPredicates_(object sender, EventArgs e)
        {
            ViewGotDirty_(sender, e);
            UpdateButtons_(true);
        }
        /// <summary>
        /// Double-clicking a row in the view behaves like the Edit button.
        /// </summary>
        private void predicateView_DoubleClick_(object sender, EventArgs e)
        {
            btnEdit_Click_(sender, e);
        }

        /// <summary>
        /// Edits the first selected repository predicate in place of the view. The result is not
        /// added to the view; the repository is only reloaded or marked stale so it shows the
        /// change.
        /// </summary>
        private void predicateRepository_DoubleClick_(object sender, EventArgs e)
        {
            BasePredicate pred = EditPredicate_(predicateRepository_.SelectedPredicateBags[0]);
            if (pred != null)
            {
                if (this.pnlRepository_.Visible == true)
                {
                    InitPredicateRepository_();
                }
                else
                {
                    repositoryNeedsReload_ = true;
                }
            }
        }

        /// <summary>
        /// A sensitivity change marks the form dirty.
        /// </summary>
        private void _cmbCond_SelectedIndexChanged(Object sender, EventArgs e)
        {
            UpdateButtons_(true);
        }
        #endregion //event handlers

        #region Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassificationForm));
            this.repBoderLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.qPopupMenu_ = new Qios.DevSuite.Components.QContextMenu(this.components);
            this.qMenuInclude_ = new Qios.DevSuite.Components.QMenuItem(this.components);
            this.qMenuExclude_ = new Qios.DevSuite.Components.QMenuItem(this.components);
            this.qContextMenuAddRule_ = new Qios.DevSuite.Components.QContextMenu(this.components);
            this.qMenuItemInclude_ = new Qios.DevSuite.Components.QMenuItem(this.components);
            this.qMenuItemExclude_ = new Qios.DevSuite.Components.QMenuItem(this.components);
            this.pnlMain_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pnlBotBottom_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnTest_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.lblSpacer_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.btnOK_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.lblSpacer2_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.pnlBelowViewer_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.lblSpace3_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.btnDelete_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnEdit_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnOpenRep_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCreate_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.pnlPredicateViwer_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.predicateView_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.PredicateView();
            this.pnlMainTop_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.helpLink_ = new Caltavex.UI.Common.Controls.Basic.HelpLink();
            this.cmbSensitivityLevel_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.lblSensitivity_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblDesc_ = new Caltavex.UI.Common.Controls.Basic.DescriptionLabel();
            this.edtClassName_ = new Caltavex.UI.Common.Controls.XP.InputTextBox();
            this.lblClassDesc_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblClassName_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.cbUserVisible_ = new System.Windows.Forms.CheckBox();
            this.pnlAboveViewer_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.btnAdvanced_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.lblDataTem_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblSpace2_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.splMain_ = new Caltavex.UI.Common.Controls.Basic.CustomizeSplitter();
            this.pnlRepository_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pnlRepBottom_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.btnAddRule_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.pnlRepUp_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.lblRepos_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.lblSpace_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.predicateRepository_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.PredicateReposBase();
            this.pnlRepositoryLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.pnlRepBottomLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlRepUpLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlMainLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlMainTopLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlAboveViewerLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlPredicateLayout_ = new Syncfusion.Windows.Forms.Tools.BorderLayout(this.components);
            this.pnlBelowViewerLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.pnlBotBottomLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.repBoderLayout_)).BeginInit();
            this.pnlMain_.SuspendLayout();
            this.pnlBotBottom_.SuspendLayout();
            this.pnlBelowViewer_.SuspendLayout();
            this.pnlPredicateViwer_.SuspendLayout();
            this.pnlMainTop_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSensitivityLevel_)).BeginInit();
            this.cmbSensitivityLevel_.SuspendLayout();
            this.pnlAboveViewer_.SuspendLayout();
            this.pnlRepository_.SuspendLayout();
            this.pnlRepBottom_.SuspendLayout();
            this.pnlRepUp_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlRepositoryLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlRepBottomLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlRepUpLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMainLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMainTopLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlAboveViewerLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPredicateLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBelowViewerLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBotBottomLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // repBoderLayout_
            // 
            this.repBoderLayout_.HGap = 0;
            this.repBoderLayout_.VGap = 0;
            // 
            // qPopupMenu_
            // 
            this.qPopupMenu_.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
            this.qMenuInclude_,
            this.qMenuExclude_});
            this.qPopupMenu_.MenuItemActivated += new Qios.DevSuite.Components.QMenuEventHandler(this.qPopupMenu_MenuItemActivated_);
            // 
            // qMenuInclude_
            // 
            this.qMenuInclude_.Title = "Include Rule";
            // 
            // qMenuExclude_
            // 
            this.qMenuExclude_.Title = "Exclude Rule";
            // 
            // qContextMenuAddRule_
            // 
            this.qContextMenuAddRule_.MenuItems.AddRange(new Qios.DevSuite.Components.QMenuItem[] {
            this.qMenuItemInclude_,
            this.qMenuItemExclude_});
            this.qContextMenuAddRule_.MenuItemActivated += new Qios.DevSuite.Components.QMenuEventHandler(this.qContextMenuAddRule_MenuItemActivated);
            // 
            // qMenuItemInclude_
            // 
            this.qMenuItemInclude_.Title = "As Include Rule";
            // 
            // qMenuItemExclude_
            // 
            this.qMenuItemExclude_.Title = "As Exclude Rule";
            // 
            // pnlMain_
            // 
            this.pnlMain_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(223)))), ((int)(((byte)(226)))));
            this.pnlMain_.Controls.Add(this.pnlBotBottom_);
            this.pnlMain_.Controls.Add(this.pnlBelowViewer_);
            this.pnlMain_.Controls.Add(this.pnlPredicateViwer_);
            this.pnlMain_.Controls.Add(this.pnlMainTop_);
            this.pnlMain_.Controls.Add(this.pnlAboveViewer_);
            this.pnlMain_.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain_.Location = new System.Drawing.Point(0, 0);
            this.pnlMain_.Name = "pnlMain_";
            this.pnlMain_.PreferredSize = new System.Drawing.Size(603, 533);
            this.pnlMain_.Size = new System.Drawing.Size(603, 533);
            this.pnlMain_.TabIndex = 2;
            // 
            // pnlBotBottom_
            // 
            this.pnlMainLayout_.SetConstraints(this.pnlBotBottom_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBotBottom_.Controls.Add(this.helpButton_);
            this.pnlBotBottom_.Controls.Add(this.btnTest_);
            this.pnlBotBottom_.Controls.Add(this.lblSpacer_);
            this.pnlBotBottom_.Controls.Add(this.btnOK_);
            this.pnlBotBottom_.Controls.Add(this.btnCancel_);
            this.pnlBotBottom_.Controls.Add(this.lblSpacer2_);
            this.pnlBotBottom_.Location = new System.Drawing.Point(0, 500);
            this.pnlMainLayout_.SetMinimumSize(this.pnlBotBottom_, new System.Drawing.Size(603, 33));
            this.pnlBotBottom_.Name = "pnlBotBottom_";
            this.pnlBotBottom_.PreferredSize = new System.Drawing.Size(603, 33);
            this.pnlMainLayout_.SetPreferredSize(this.pnlBotBottom_, new System.Drawing.Size(603, 33));
            this.pnlBotBottom_.Size = new System.Drawing.Size(603, 33);
            this.pnlBotBottom_.TabIndex = 6;
            // 
            // helpButton_
            // 
            this.pnlBotBottomLayout_.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 2), 0, 0, false));
            this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("helpButton_.Disable")));
            this.helpButton_.HelpTopic = "HelpTopics_General_Base";
            this.helpButton_.Location = new System.Drawing.Point(10, 5);
            this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("helpButton_.MouseOver")));
            this.helpButton_.Name = "helpButton_";
            this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("helpButton_.Normal")));
            this.helpButton_.Pressed = false;
            this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("helpButton_.Selected")));
            this.helpButton_.Size = new System.Drawing.Size(26, 26);
            this.helpButton_.TabIndex = 22;
            // 
            // btnTest_
            // 
            this.btnTest_.AutoSize = true;
            this.pnlBotBottomLayout_.SetConstraints(this.btnTest_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(2, 0, 0, 2), 0, 0, false));
            this.btnTest_.Enabled = false;
            this.btnTest_.HGap = 15;
            this.btnTest_.Location = new System.Drawing.Point(38, 6);
            this.btnTest_.Name = "btnTest_";
            this.btnTest_.Size = new System.Drawing.Size(131, 24);
            this.btnTest_.TabIndex = 12;
            this.btnTest_.Text = "Test Classification";
            this.btnTest_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnTest_.Visible = false;
            // 
            // lblSpacer_
            // 
            this.lblSpacer_.AutoSize = true;
            this.pnlBotBottomLayout_.SetConstraints(this.lblSpacer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblSpacer_.Location = new System.Drawing.Point(169, 12);
            this.pnlBotBottomLayout_.SetMinimumSize(this.lblSpacer_, new System.Drawing.Size(16, 13));
            this.lblSpacer_.Name = "lblSpacer_";
            this.pnlBotBottomLayout_.SetPreferredSize(this.lblSpacer_, new System.Drawing.Size(16, 13));
            this.lblSpacer_.Size = new System.Drawing.Size(16, 13);
            this.lblSpacer_.TabIndex = 11;
            this.lblSpacer_.Text = "   ";
            this.lblSpacer_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnOK_
            // 
            this.btnOK_.AutoSize = true;
            this.pnlBotBottomLayout_.SetConstraints(this.btnOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(2, 0, 2, 2), 0, 0, false));
            this.btnOK_.HGap = 15;
            this.btnOK_.Location = new System.Drawing.Point(468, 6);
            this.btnOK_.Name = "btnOK_";
            this.btnOK_.Size = new System.Drawing.Size(51, 24);
            this.btnOK_.TabIndex = 5;
            this.btnOK_.Text = "OK";
            this.btnOK_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnOK_.Click += new System.EventHandler(this.btnOK_Click_);
            // 
            // btnCancel_
            // 
            this.btnCancel_.AutoSize = true;
            this.pnlBotBottomLayout_.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 2), 0, 0, false));
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new System.Drawing.Point(521, 6);
            this.btnCancel_.Name = "btnCancel_";
            this.btnCancel_.Size = new System.Drawing.Size(72, 24);
            this.btnCancel_.TabIndex = 4;
            this.btnCancel_.Text = "Cancel";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // lblSpacer2_
            // 
            this.lblSpacer2_.AutoSize = true;
            this.pnlBotBottomLayout_.SetConstraints(this.lblSpacer2_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 6, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblSpacer2_.Location = new System.Drawing.Point(0, 0);
            this.pnlBotBottomLayout_.SetMinimumSize(this.lblSpacer2_, new System.Drawing.Size(16, 13));
            this.lblSpacer2_.Name = "lblSpacer2_";
            this.pnlBotBottomLayout_.SetPreferredSize(this.lblSpacer2_, new System.Drawing.Size(16, 13));
            this.lblSpacer2_.Size = new System.Drawing.Size(16, 13);
            this.lblSpacer2_.TabIndex = 13;
            this.lblSpacer2_.Text = "   ";
            this.lblSpacer2_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pnlBelowViewer_
            // 
            this.pnlMainLayout_.SetConstraints(this.pnlBelowViewer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlBelowViewer_.Controls.Add(this.lblSpace3_);
            this.pnlBelowViewer_.Controls.Add(this.btnDelete_);
            this.pnlBelowViewer_.Controls.Add(this.btnEdit_);
            this.pnlBelowViewer_.Controls.Add(this.btnOpenRep_);
            this.pnlBelowViewer_.Controls.Add(this.btnCreate_);
            this.pnlBelowViewer_.Location = new System.Drawing.Point(0, 471);
            this.pnlMainLayout_.SetMinimumSize(this.pnlBelowViewer_, new System.Drawing.Size(603, 29));
            this.pnlBelowViewer_.Name = "pnlBelowViewer_";
            this.pnlBelowViewer_.PreferredSize = new System.Drawing.Size(603, 29);
            this.pnlMainLayout_.SetPreferredSize(this.pnlBelowViewer_, new System.Drawing.Size(603, 29));
            this.pnlBelowViewer_.Size = new System.Drawing.Size(603, 29);
            this.pnlBelowViewer_.TabIndex = 5;
            // 
            // lblSpace3_
            // 
            this.lblSpace3_.AutoSize = true;
            this.pnlBelowViewerLayout_.SetConstraints(this.lblSpace3_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblSpace3_.Location = new System.Drawing.Point(257, 8);
            this.pnlBelowViewerLayout_.SetMinimumSize(this.lblSpace3_, new System.Drawing.Size(16, 13));
            this.lblSpace3_.Name = "lblSpace3_";
            this.pnlBelowViewerLayout_.SetPreferredSize(this.lblSpace3_, new System.Drawing.Size(16, 13));
            this.lblSpace3_.Size = new System.Drawing.Size(16, 13);
            this.lblSpace3_.TabIndex = 14;
            this.lblSpace3_.Text = "   ";
            this.lblSpace3_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnDelete_
            // 
            this.btnDelete_.AutoSize = true;
            this.pnlBelowViewerLayout_.SetConstraints(this.btnDelete_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnDelete_.Enabled = false;
            this.btnDelete_.HGap = 15;
            this.btnDelete_.Location = new System.Drawing.Point(178, 3);
            this.btnDelete_.Name = "btnDelete_";
            this.btnDelete_.Size = new System.Drawing.Size(79, 23);
            this.btnDelete_.TabIndex = 13;
            this.btnDelete_.Text = "Remove";
            this.btnDelete_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnDelete_.Click += new System.EventHandler(this.btnDelete_Click_);
            // 
            // btnEdit_
            // 
            this.btnEdit_.AutoSize = true;
            this.pnlBelowViewerLayout_.SetConstraints(this.btnEdit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(2, 0, 2, 0), 0, 0, false));
            this.btnEdit_.Enabled = false;
            this.btnEdit_.HGap = 15;
            this.btnEdit_.Location = new System.Drawing.Point(110, 3);
            this.btnEdit_.Name = "btnEdit_";
            this.btnEdit_.Size = new System.Drawing.Size(66, 23);
            this.btnEdit_.TabIndex = 12;
            this.btnEdit_.Text = "Edit...";
            this.btnEdit_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnEdit_.Click += new System.EventHandler(this.btnEdit_Click_);
            // 
            // btnOpenRep_
            // 
            this.btnOpenRep_.AutoSize = true;
            this.pnlBelowViewerLayout_.SetConstraints(this.btnOpenRep_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this.btnOpenRep_.HGap = 15;
            this.btnOpenRep_.Location = new System.Drawing.Point(453, 3);
            this.btnOpenRep_.Name = "btnOpenRep_";
            this.btnOpenRep_.Size = new System.Drawing.Size(140, 23);
            this.btnOpenRep_.TabIndex = 11;
            this.btnOpenRep_.Text = "Open Repository >>";
            this.btnOpenRep_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnOpenRep_.Click += new System.EventHandler(this.btnOpenRep_Click_);
            // 
            // btnCreate_
            // 
            this.btnCreate_.AutoSize = true;
            this.pnlBelowViewerLayout_.SetConstraints(this.btnCreate_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.btnCreate_.HGap = 15;
            this.btnCreate_.Location = new System.Drawing.Point(10, 3);
            this.btnCreate_.Name = "btnCreate_";
            this.btnCreate_.Size = new System.Drawing.Size(98, 23);
            this.btnCreate_.TabIndex = 10;
            this.btnCreate_.Text = "Create Rule";
            this.btnCreate_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnCreate_.Click += new System.EventHandler(this.btnCreate_Click_);
            // 
            // pnlPredicateViwer_
            // 
            this.pnlMainLayout_.SetConstraints(this.pnlPredicateViwer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlPredicateViwer_.Controls.Add(this.predicateView_);
            this.pnlPredicateViwer_.Location = new System.Drawing.Point(0, 156);
            this.pnlMainLayout_.SetMinimumSize(this.pnlPredicateViwer_, new System.Drawing.Size(603, 315));
            this.pnlPredicateViwer_.Name = "pnlPredicateViwer_";
            this.pnlPredicateViwer_.PreferredSize = new System.Drawing.Size(603, 315);
            this.pnlMainLayout_.SetPreferredSize(this.pnlPredicateViwer_, new System.Drawing.Size(603, 315));
            this.pnlPredicateViwer_.Size = new System.Drawing.Size(603, 315);
            this.pnlPredicateViwer_.TabIndex = 4;
            // 
            // predicateView_
            // 
            this.predicateView_.CurPredicate = null;
            this.predicateView_.ExcludeShowing = false;
            this.predicateView_.IsDirty = false;
            this.predicateView_.Location = new System.Drawing.Point(10, 2);
            this.pnlPredicateLayout_.SetMinimumSize(this.predicateView_, new System.Drawing.Size(499, 303));
            this.predicateView_.Name = "predicateView_";
            this.predicateView_.Padding = new System.Windows.Forms.Padding(5);
            this.pnlPredicateLayout_.SetPosition(this.predicateView_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.pnlPredicateLayout_.SetPreferredSize(this.predicateView_, new System.Drawing.Size(406, 245));
            this.predicateView_.Size = new System.Drawing.Size(583, 311);
            this.predicateView_.TabIndex = 1;
            // 
            // pnlMainTop_
            // 
            this.pnlMainLayout_.SetConstraints(this.pnlMainTop_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlMainTop_.Controls.Add(this.helpLink_);
            this.pnlMainTop_.Controls.Add(this.cmbSensitivityLevel_);
            this.pnlMainTop_.Controls.Add(this.lblSensitivity_);
            this.pnlMainTop_.Controls.Add(this.lblDesc_);
            this.pnlMainTop_.Controls.Add(this.edtClassName_);
            this.pnlMainTop_.Controls.Add(this.lblClassDesc_);
            this.pnlMainTop_.Controls.Add(this.lblClassName_);
            this.pnlMainTop_.Controls.Add(this.cbUserVisible_);
            this.pnlMainTop_.Location = new System.Drawing.Point(0, 0);
            this.pnlMainLayout_.SetMinimumSize(this.pnlMainTop_, new System.Drawing.Size(603, 126));
            this.pnlMainTop_.Name = "pnlMainTop_";
            this.pnlMainTop_.PreferredSize = new System.Drawing.Size(603, 126);
            this.pnlMainLayout_.SetPreferredSize(this.pnlMainTop_, new System.Drawing.Size(603, 126));
            this.pnlMainTop_.Size = new System.Drawing.Size(603, 126);
            this.pnlMainTop_.TabIndex = 3;
            // 
            // helpLink_
            // 
            this.helpLink_.AutoSize = true;
            this.pnlMainTopLayout_.SetConstraints(this.helpLink_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(15, 0, 0, 0), 0, 0, false));
            this.helpLink_.HelpTopic = "HelpTopics_General_Base";
            this.helpLink_.Location = new System.Drawing.Point(294, 86);
            this.helpLink_.Name = "helpLink_";
            this.helpLink_.Size = new System.Drawing.Size(165, 13);
            this.helpLink_.TabIndex = 16;
            this.helpLink_.TabStop = true;
            this.helpLink_.Text = "Learn more about data sensitivity ";
            // 
            // cmbSensitivityLevel_
            // 
            this.cmbSensitivityLevel_.AllowFreeText = false;
            this.cmbSensitivityLevel_.AutosizeColumn = 0;
            this.pnlMainTopLayout_.SetConstraints(this.cmbSensitivityLevel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            // 
            // cmbSensitivityLevel_.TextBoxArea
            // 
            this.cmbSensitivityLevel_.Controls.Add(this.dropDownButton1);
            this.cmbSensitivityLevel_.DropDownButton = this.dropDownButton1;
            this.cmbSensitivityLevel_.DropDownControl.TabIndex = 0;
            this.cmbSensitivityLevel_.DropDownDirection = Xceed.Editors.DropDownDirection.Down;
            this.cmbSensitivityLevel_.DropDownResizable = false;
            this.cmbSensitivityLevel_.Location = new System.Drawing.Point(129, 83);
            this.cmbSensitivityLevel_.MaxDropDownItems = 5;
            this.cmbSensitivityLevel_.Name = "cmbSensitivityLevel_";
            this.cmbSensitivityLevel_.Size = new System.Drawing.Size(150, 20);
            this.cmbSensitivityLevel_.TabIndex = 14;
            this.cmbSensitivityLevel_.TextBoxArea.HideCaret = true;
            this.cmbSensitivityLevel_.TextBoxArea.Name = "";
            this.cmbSensitivityLevel_.TextBoxArea.ReadOnly = true;
            this.cmbSensitivityLevel_.TextBoxArea.TabIndex = 0;
            this.cmbSensitivityLevel_.SelectedIndexChanged += new System.EventHandler(this._cmbCond_SelectedIndexChanged);
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Basic, Xceed.Editors.ButtonImageType.Arrow);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(131, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(17, 18);
            this.dropDownButton1.TabIndex = 1;
            this.dropDownButton1.UIStyle = Xceed.UI.UIStyle.Office2003;
            // 
            // lblSensitivity_
            // 
            this.lblSensitivity_.AutoSize = true;
            this.pnlMainTopLayout_.SetConstraints(this.lblSensitivity_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.lblSensitivity_.Location = new System.Drawing.Point(10, 86);
            this.lblSensitivity_.Name = "lblSensitivity_";
            this.lblSensitivity_.Size = new System.Drawing.Size(119, 13);
            this.lblSensitivity_.TabIndex = 12;
            this.lblSensitivity_.Text = "Classification sensitivity:";
            // 
            // lblDesc_
            // 
            this.lblDesc_.AutoSize = true;
            this.lblDesc_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.lblDesc_.BackColor = System.Drawing.Color.Transparent;
            this.pnlMainTopLayout_.SetConstraints(this.lblDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(2, 10, 10, 0), 0, 0, false));
            this.lblDesc_.Description = "ASSADSA";
            this.lblDesc_.Location = new System.Drawing.Point(131, 37);
            this.lblDesc_.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMainTopLayout_.SetMinimumSize(this.lblDesc_, new System.Drawing.Size(59, 46));
            this.lblDesc_.Name = "lblDesc_";
            this.pnlMainTopLayout_.SetPreferredSize(this.lblDesc_, new System.Drawing.Size(59, 46));
            this.lblDesc_.Size = new System.Drawing.Size(465, 49);
            this.lblDesc_.TabIndex = 10;
            // 
            // edtClassName_
            // 
            this.pnlMainTopLayout_.SetConstraints(this.edtClassName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 2, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(2, 0, 10, 0), 0, 0, false));
            this.edtClassName_.Location = new System.Drawing.Point(131, 7);
            this.pnlMainTopLayout_.SetMinimumSize(this.edtClassName_, new System.Drawing.Size(308, 20));
            this.edtClassName_.Name = "edtClassName_";
            this.pnlMainTopLayout_.SetPreferredSize(this.edtClassName_, new System.Drawing.Size(308, 20));
            this.edtClassName_.Size = new System.Drawing.Size(462, 20);
            this.edtClassName_.TabIndex = 9;
            this.edtClassName_.TextChanged += new System.EventHandler(this.edtClassName_TextChanged_);
            // 
            // lblClassDesc_
            // 
            this.lblClassDesc_.AutoSize = true;
            this.pnlMainTopLayout_.SetConstraints(this.lblClassDesc_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 0, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 10, 0, 0), 0, 0, false));
            this.lblClassDesc_.Location = new System.Drawing.Point(10, 37);
            this.lblClassDesc_.Name = "lblClassDesc_";
            this.lblClassDesc_.Size = new System.Drawing.Size(63, 13);
            this.lblClassDesc_.TabIndex = 8;
            this.lblClassDesc_.Text = "Description:";
            this.lblClassDesc_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblClassName_
            // 
            this.lblClassName_.AutoSize = true;
            this.pnlMainTopLayout_.SetConstraints(this.lblClassName_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Left, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.lblClassName_.Location = new System.Drawing.Point(10, 10);
            this.lblClassName_.Name = "lblClassName_";
            this.lblClassName_.Size = new System.Drawing.Size(102, 13);
            this.lblClassName_.TabIndex = 7;
            this.lblClassName_.Text = "Classification Name:";
            this.lblClassName_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cbUserVisible_
            // 
            this.cbUserVisible_.Checked = true;
            this.cbUserVisible_.CheckState = System.Windows.Forms.CheckState.Checked;
            this.pnlMainTopLayout_.SetConstraints(this.cbUserVisible_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Top, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(14, 10, 10, 0), 0, 0, false));
            this.cbUserVisible_.Location = new System.Drawing.Point(14, 113);
            this.pnlMainTopLayout_.SetMinimumSize(this.cbUserVisible_, new System.Drawing.Size(593, 17));
            this.cbUserVisible_.Name = "cbUserVisible_";
            this.pnlMainTopLayout_.SetPreferredSize(this.cbUserVisible_, new System.Drawing.Size(593, 17));
            this.cbUserVisible_.Size = new System.Drawing.Size(579, 17);
            this.cbUserVisible_.TabIndex = 11;
            this.cbUserVisible_.Text = "cbUserVisible_";
            this.cbUserVisible_.UseVisualStyleBackColor = true;
            this.cbUserVisible_.CheckedChanged += new System.EventHandler(this.cbUserVisible_CheckedChanged);
            // 
            // pnlAboveViewer_
            // 
            this.pnlMainLayout_.SetConstraints(this.pnlAboveViewer_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.pnlAboveViewer_.Controls.Add(this.btnAdvanced_);
            this.pnlAboveViewer_.Controls.Add(this.lblDataTem_);
            this.pnlAboveViewer_.Controls.Add(this.lblSpace2_);
            this.pnlAboveViewer_.Location = new System.Drawing.Point(0, 126);
            this.pnlMainLayout_.SetMinimumSize(this.pnlAboveViewer_, new System.Drawing.Size(603, 30));
            this.pnlAboveViewer_.Name = "pnlAboveViewer_";
            this.pnlAboveViewer_.PreferredSize = new System.Drawing.Size(603, 30);
            this.pnlMainLayout_.SetPreferredSize(this.pnlAboveViewer_, new System.Drawing.Size(603, 30));
            this.pnlAboveViewer_.Size = new System.Drawing.Size(603, 30);
            this.pnlAboveViewer_.TabIndex = 2;
            // 
            // btnAdvanced_
            // 
            this.btnAdvanced_.AutoSize = true;
            this.pnlAboveViewerLayout_.SetConstraints(this.btnAdvanced_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this.btnAdvanced_.Enabled = false;
            this.btnAdvanced_.HGap = 15;
            this.btnAdvanced_.Location = new System.Drawing.Point(447, 3);
            this.btnAdvanced_.Name = "btnAdvanced_";
            this.btnAdvanced_.Size = new System.Drawing.Size(146, 23);
            this.btnAdvanced_.TabIndex = 9;
            this.btnAdvanced_.Text = "Advanced Conditions";
            this.btnAdvanced_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnAdvanced_.Visible = false;
            // 
            // lblDataTem_
            // 
            this.lblDataTem_.AutoSize = true;
            this.pnlAboveViewerLayout_.SetConstraints(this.lblDataTem_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 0, 0, 0), 0, 0, false));
            this.lblDataTem_.Location = new System.Drawing.Point(10, 8);
            this.lblDataTem_.Name = "lblDataTem_";
            this.lblDataTem_.Size = new System.Drawing.Size(156, 13);
            this.lblDataTem_.TabIndex = 8;
            this.lblDataTem_.Text = "Data belongs to classification if:";
            this.lblDataTem_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSpace2_
            // 
            this.lblSpace2_.AutoSize = true;
            this.pnlAboveViewerLayout_.SetConstraints(this.lblSpace2_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Vertical, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblSpace2_.Location = new System.Drawing.Point(166, 8);
            this.pnlAboveViewerLayout_.SetMinimumSize(this.lblSpace2_, new System.Drawing.Size(16, 13));
            this.lblSpace2_.Name = "lblSpace2_";
            this.pnlAboveViewerLayout_.SetPreferredSize(this.lblSpace2_, new System.Drawing.Size(16, 13));
            this.lblSpace2_.Size = new System.Drawing.Size(16, 13);
            this.lblSpace2_.TabIndex = 10;
            this.lblSpace2_.Text = "   ";
            this.lblSpace2_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // splMain_
            // 
            this.splMain_.AllowDoubleClick = false;
            this.splMain_.Dock = System.Windows.Forms.DockStyle.Right;
            this.splMain_.HorizontalImage = null;
            this.splMain_.Location = new System.Drawing.Point(603, 0);
            this.splMain_.Name = "splMain_";
            this.splMain_.Size = new System.Drawing.Size(3, 533);
            this.splMain_.TabIndex = 1;
            this.splMain_.TabStop = false;
            this.splMain_.VerticalImage = null;
            this.splMain_.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splMain_SplitterMoved_);
            // 
            // pnlRepository_
            // 
            this.pnlRepository_.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.pnlRepository_.Controls.Add(this.pnlRepBottom_);
            this.pnlRepository_.Controls.Add(this.pnlRepUp_);
            this.pnlRepository_.Controls.Add(this.predicateRepository_);
            this.pnlRepository_.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRepository_.Location = new System.Drawing.Point(606, 0);
            this.pnlRepository_.Name = "pnlRepository_";
            this.pnlRepository_.PreferredSize = new System.Drawing.Size(10, 533);
            this.pnlRepository_.Size = new System.Drawing.Size(10, 533);
            this.pnlRepository_.TabIndex = 0;
            // 
            // pnlRepBottom_
            // 
            this.pnlRepBottom_.BackColor = System.Drawing.Color.Transparent;
            this.pnlRepBottom_.Controls.Add(this.btnAddRule_);
            this.pnlRepBottom_.Location = new System.Drawing.Point(0, 503);
            this.pnlRepBottom_.Name = "pnlRepBottom_";
            this.pnlRepositoryLayout_.SetPosition(this.pnlRepBottom_, Syncfusion.Windows.Forms.Tools.BorderPosition.Bottom);
            this.pnlRepBottom_.PreferredSize = new System.Drawing.Size(10, 30);
            this.pnlRepBottom_.Size = new System.Drawing.Size(10, 30);
            this.pnlRepBottom_.TabIndex = 8;
            // 
            // btnAddRule_
            // 
            this.btnAddRule_.AutoSize = true;
            this.pnlRepBottomLayout_.SetConstraints(this.btnAddRule_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnAddRule_.Enabled = false;
            this.btnAddRule_.HGap = 15;
            this.btnAddRule_.Location = new System.Drawing.Point(-45, 3);
            this.btnAddRule_.Name = "btnAddRule_";
            this.btnAddRule_.Size = new System.Drawing.Size(100, 23);
            this.btnAddRule_.TabIndex = 3;
            this.btnAddRule_.Text = "<< Add Rule";
            this.btnAddRule_.UIStyle = Xceed.UI.UIStyle.Office2003;
            this.btnAddRule_.Click += new System.EventHandler(this.btnAddRule_Click_);
            // 
            // pnlRepUp_
            // 
            this.pnlRepUp_.BackColor = System.Drawing.Color.Transparent;
            this.pnlRepUp_.Controls.Add(this.lblRepos_);
            this.pnlRepUp_.Controls.Add(this.lblSpace_);
            this.pnlRepUp_.Location = new System.Drawing.Point(0, 0);
            this.pnlRepUp_.Name = "pnlRepUp_";
            this.pnlRepositoryLayout_.SetPosition(this.pnlRepUp_, Syncfusion.Windows.Forms.Tools.BorderPosition.Top);
            this.pnlRepUp_.PreferredSize = new System.Drawing.Size(10, 30);
            this.pnlRepUp_.Size = new System.Drawing.Size(10, 30);
            this.pnlRepUp_.TabIndex = 7;
            // 
            // lblRepos_
            // 
            this.lblRepos_.AutoSize = true;
            this.pnlRepUpLayout_.SetConstraints(this.lblRepos_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(10, 5, 0, 0), 0, 0, false));
            this.lblRepos_.Location = new System.Drawing.Point(-31, 11);
            this.lblRepos_.Margin = new System.Windows.Forms.Padding(0);
            this.lblRepos_.Name = "lblRepos_";
            this.lblRepos_.Size = new System.Drawing.Size(82, 13);
            this.lblRepos_.TabIndex = 6;
            this.lblRepos_.Text = "Rule Repository";
            this.lblRepos_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSpace_
            // 
            this.lblSpace_.AutoSize = true;
            this.pnlRepUpLayout_.SetConstraints(this.lblSpace_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.lblSpace_.Location = new System.Drawing.Point(0, 0);
            this.pnlRepUpLayout_.SetMinimumSize(this.lblSpace_, new System.Drawing.Size(16, 13));
            this.lblSpace_.Name = "lblSpace_";
            this.pnlRepUpLayout_.SetPreferredSize(this.lblSpace_, new System.Drawing.Size(16, 13));
            this.lblSpace_.Size = new System.Drawing.Size(16, 13);
            this.lblSpace_.TabIndex = 7;
            this.lblSpace_.Text = "   ";
            this.lblSpace_.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // predicateRepository_
            // 
            this.predicateRepository_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.predicateRepository_.Location = new System.Drawing.Point(0, 30);
            this.pnlRepositoryLayout_.SetMinimumSize(this.predicateRepository_, new System.Drawing.Size(241, 365));
            this.predicateRepository_.Name = "predicateRepository_";
            this.predicateRepository_.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.pnlRepositoryLayout_.SetPosition(this.predicateRepository_, Syncfusion.Windows.Forms.Tools.BorderPosition.Center);
            this.predicateRepository_.PredicateList = null;
            this.pnlRepositoryLayout_.SetPreferredSize(this.predicateRepository_, new System.Drawing.Size(218, 366));
            this.predicateRepository_.Size = new System.Drawing.Size(10, 473);
            this.predicateRepository_.TabIndex = 6;
            // 
            // pnlRepositoryLayout_
            // 
            this.pnlRepositoryLayout_.ContainerControl = this.pnlRepository_;
            this.pnlRepositoryLayout_.HGap = 0;
            this.pnlRepositoryLayout_.VGap = 0;
            // 
            // pnlRepBottomLayout_
            // 
            this.pnlRepBottomLayout_.ContainerControl = this.pnlRepBottom_;
            // 
            // pnlRepUpLayout_
            // 
            this.pnlRepUpLayout_.ContainerControl = this.pnlRepUp_;
            // 
            // pnlMainLayout_
            // 
            this.pnlMainLayout_.ContainerControl = this.pnlMain_;
            // 
            // pnlMainTopLayout_
            // 
            this.pnlMainTopLayout_.ContainerControl = this.pnlMainTop_;
            this.pnlMainTopLayout_.TopMargin = 10;
            // 
            // pnlAboveViewerLayout_
            // 
            this.pnlAboveViewerLayout_.ContainerControl = this.pnlAboveViewer_;
            // 
            // pnlPredicateLayout_
            // 
            this.pnlPredicateLayout_.ContainerControl = this.pnlPredicateViwer_;
            this.pnlPredicateLayout_.HGap = 10;
            this.pnlPredicateLayout_.VGap = 2;
            // 
            // pnlBelowViewerLayout_
            // 
            this.pnlBelowViewerLayout_.ContainerControl = this.pnlBelowViewer_;
            // 
            // pnlBotBottomLayout_
            // 
            this.pnlBotBottomLayout_.ContainerControl = this.pnlBotBottom_;
            // 
            // ClassificationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(616, 533);
            this.Controls.Add(this.pnlMain_);
            this.Controls.Add(this.splMain_);
            this.Controls.Add(this.pnlRepository_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 300);
            this.Name = "ClassificationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Classification";
            this.Load += new System.EventHandler(this.ClassificationForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.repBoderLayout_)).EndInit();
            this.pnlMain_.ResumeLayout(false);
            this.pnlBotBottom_.ResumeLayout(false);
            this.pnlBotBottom_.PerformLayout();
            this.pnlBelowViewer_.ResumeLayout(false);
            this.pnlBelowViewer_.PerformLayout();
            this.pnlPredicateViwer_.ResumeLayout(false);
            this.pnlMainTop_.ResumeLayout(false);
            this.pnlMainTop_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbSensitivityLevel_)).EndInit();
            this.cmbSensitivityLevel_.ResumeLayout(false);
            this.pnlAboveViewer_.ResumeLayout(false);
            this.pnlAboveViewer_.PerformLayout();
            this.pnlRepository_.ResumeLayout(false);
            this.pnlRepBottom_.ResumeLayout(false);
            this.pnlRepUp_.ResumeLayout(false);
            this.pnlRepUp_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlRepositoryLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlRepBottomLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlRepUpLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMainLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlMainTopLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlAboveViewerLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPredicateLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBelowViewerLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlBotBottomLayout_)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion //Windows Form Designer generated code

        #endregion //Designer generated code
    }

    #endregion //Class ClassificationDlg
}
