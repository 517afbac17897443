using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using Xceed.Grid;
using Caltavex.Common;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Services;
using Xceed.Editors;
using Xceed.Grid.Viewers;
using Caltavex.UI.Common.Controls.Layout;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// This class holds the discovery settings UI.
    /// </summary>
    public partial class DiscoverySettings : UserControl, IPolicyPropertyTab
    {
        /// <summary>
        /// Prepare Resources strings for localization
        /// </summary>
        private abstract class Strings
        {
            /// <summary>
            /// The values are resource keys and must match the resource names exactly, including
            /// case; several differ from their constant names.
            /// </summary>
            public const string DiscoverySettingsCtrl_TabName = "DiscoverySettingsCtrl_TabName";
            public const string DiscoverySettingsCtrl_HeaderText = "DiscoverySettingsCtrl_HeaderText";
            public const string DiscoverySettingsCtrl_ButtonAdd = "DiscoverySettingsCtrl_buttonAdd";
            public const string DiscoverySettingsCtrl_ButtonRemove = "DiscoverySettingsCtrl_buttonRemove";
            public const string DiscoverySettingsCtrl_SettingsLabel = "DiscoverySettingsCtrl_SettingsLabel";
            public const string DiscoverySettingsCtrl_MonitoringLevelLabel = "DiscoverySettingsCtrl_MonitoringLevelLabel";
            public const string DiscoverySettingsCtrl_MonitoringActionLabel = "DiscoverySettingsCtrl_MonitoringActionLabel";
            public const string DiscoverySettingsCtrl_SettingsNote = "DiscoverySettingsCtrl_SettingsNote";
            public const string DiscoverySettingsCtrl_RevisionLabel = "DiscoverySettingsCtrl_RevisionLabel";
            public const string DiscoverySettingsCtrl_ButtonRescan = "DiscoverySettingsCtrl_ButtonRescan";
            public const string DiscoverySettingsCtrl_LogLimitLabel = "DiscoverySettingsCtrl_LogLimitLabel";
            public const string DiscoverySettingsCtrl_LogLimitChkBox = "DiscoverySettingsCtrl_LogLimitChkBox";
            public const string DiscoverySettingsCtrl_LogLimitValue = "DiscoverySettingsCtrl_LogLimitValue";
            public const string DiscoverySettingsCtrl_ResendQuestion = "DiscoverySettingsCtrl_ResendQuestion";
            public const string DiscoverySettingsCtrl_ResendCaption = "DiscoverySettingsCtrl_ResendCaption";
            public const string DiscoverySettingsCtrl_WhatIsRescan = "DiscoverySettingsCtrl_WhatIsRescan";
            public const string DiscoverySettingsCtrl_ClassificationNameColumn = "DiscoverySettingsCtrl_ClassificationNameColumn";
            public const string MonitorLevels_Shadow = "MonitorLevel_Shadow";
            public const string MonitorLevels_TextOnly = "MonitorLevel_TextOnly";
            public const string MonitorLevels_IncidentOnly = "MonitorLevel_IncidentOnly";
            public const string EventActions_Alert = "EventActions_Alert";
            public const string EventActions_Log = "EventActions_Log";
            public const string DiscoverySettingsCtrl_ErrorText = "DiscoverySettingsCtrl_ErrorText";
            public const string DiscoverySettingsCtrl_ErrorCaption = "DiscoverySettingsCtrl_ErrorCaption";
            public const string DiscoverySettingsCtrl_DuplicatedRule_Title = "DiscoverySettingsCtrl_DuplicatedRule_Title";
            public const string DiscoverySettingsCtrl_DuplicatedRule_Text = "DiscoverySettingsCtrl_DuplicatedRule_Text";
        }

        /// <summary>
        /// The extra height for a drop down items container
        /// </summary>
        public const int EXTRA_HEIGHT = 5;
        /// <summary>
        /// How much defItems to get from PM when reconstructing the list out of the policy XML
        /// </summary>
        private const int CHUNK_SIZE = 20;

        #region Privates
        private ResourceManager resourceManager_;
        private Caltavex.Common.Policy.DlpPolicy policy_;
        private IPolicyManager policyManager_;

        /// <summary>
        /// Classifications added in this session that are not yet written into the policy.
        /// </summary>
        private List<ClassificationRule> pendingRules_;
        private Column classificationNameColumn_;
        private ClassificationViewerManager classificationCellViewer_;
        private bool isNewPolicy_;
        private bool dataChanged_;
        private bool settingsChanged_;
        /// <summary>
        /// Set when a classification is added or removed; it makes Save offer a rescan.
        /// </summary>
        private bool needToRescanPolicy_;
        private bool revisionChanged_;
        #endregion
        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DiscoverySettings()
        {
            InitializeComponent();

            // The registry and the policy manager are looked up by name, so a missing registration
            // fails at construction.
            IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
            policyManager_ = registry.GetService<IPolicyManager>("PolicyManager");

            dataChanged_ = false;
            settingsChanged_ = false;
            needToRescanPolicy_ = false;

            pendingRules_ = new List<ClassificationRule>();
        }

        /// <summary>
        /// Constructor with resources
        /// </summary>
        /// <param name="resourceManager">a resource manager used for localization</param>
        public DiscoverySettings(ResourceManager resourceManager)
            : this()
        {
            // Localize must run before SetUpGrid_, because the column caption is read through
            // resourceManager_. Only this constructor sets up the grid; the parameterless one
            // leaves classificationNameColumn_ null, and Activated and PopulateGrid_ need it.
            Localize(resourceManager);

            SetUpGrid_();
        }
        #endregion

        #region Public members (interface implementation)

        /// <summary>
        /// Localize the control
        /// </summary>
        /// <param name="resourceManager"></param>
        public void Localize(ResourceManager resourceManager)
        {
            this.resourceManager_ = resourceManager;

            lblHeader_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_HeaderText);
            buttonAdd_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_ButtonAdd);
            buttonRemove_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_ButtonRemove);
            settingsLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_SettingsLabel);
            monitoringLevelLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_MonitoringLevelLabel);
            monitoringActionLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_MonitoringActionLabel);
            settingsNote_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_SettingsNote);            
            revisionLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_RevisionLabel);            
            buttonRescan_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_ButtonRescan);            
            logLimitLabel1_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_LogLimitChkBox);
            logLimitLabel2_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_LogLimitLabel);
            helpLinkLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_WhatIsRescan);
            chkboxLogLimit_.Text = "";
            // The default log limit comes from the resources and is parsed as a long, so a
            // non-numeric resource value throws here. GetSettings_ overwrites it only when the
            // policy limits logs.
            LogLimitUpDownBox_.Value = long.Parse(LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_LogLimitValue));

            // The order of these items defines the indexes returned by
            // GetEventAction_(EventActions).
            monitoringActionDrpDn_.Items.Add(LocalizationUtils.GetString(resourceManager_, Strings.EventActions_Log));
            monitoringActionDrpDn_.Items.Add(LocalizationUtils.GetString(resourceManager_, Strings.EventActions_Alert));
            // Sizes the list to fit its items exactly; with an item height of 16, the two actions
            // give 2 * 16 + 5 = 37 pixels.
            monitoringActionDrpDn_.DropDownControl.Height = (monitoringActionDrpDn_.Items.Count * monitoringActionDrpDn_.ItemHeight) + EXTRA_HEIGHT;
            monitoringActionDrpDn_.SelectedIndex = 0;

            // The order of these items defines the indexes returned by
            // GetMonitoringLevel_(MonitoringLevels).
            monitoringLevelDrpDn_.Items.Add(LocalizationUtils.GetString(resourceManager_, Strings.MonitorLevels_IncidentOnly));
            monitoringLevelDrpDn_.Items.Add(LocalizationUtils.GetString(resourceManager_, Strings.MonitorLevels_TextOnly));
            monitoringLevelDrpDn_.Items.Add(LocalizationUtils.GetString(resourceManager_, Strings.MonitorLevels_Shadow));
            monitoringLevelDrpDn_.DropDownControl.Height = (monitoringLevelDrpDn_.Items.Count * monitoringLevelDrpDn_.ItemHeight) + EXTRA_HEIGHT;
            monitoringLevelDrpDn_.SelectedIndex = 0;            

            // Initialize the control to be without explicit buttons 
            LayoutXPButton.SetButtonsWidthToMax(new LayoutXPButton[] { buttonRemove_, buttonAdd_ });

            helpLinkLabel_.HelpTopic = HelpTopics.PolicyWorld.DiscoveryPolicy.WhatIsRescan;
        }

        /// <summary>
        /// Enable/disable the control
        /// </summary>
        public bool Editable
        {
            // The log limit box is not toggled here; its enabled state follows the checkbox in
            // chkboxLogLimit_CheckedChanged_. The remove button is narrowed further by
            // SetRemoveButton_.
            set
            {
                // Internal controls
                buttonAdd_.Enabled = value;
                buttonRemove_.Enabled = value;
                buttonRescan_.Enabled = value;
                chkboxLogLimit_.Enabled = value;
                gridClassifications_.Enabled = value;
                monitoringActionDrpDn_.Enabled = value;
                monitoringLevelDrpDn_.Enabled = value;

            }
        }

        /// <summary>
        /// Return the object representing the Tab itself-the control
        /// </summary>
        public Control TabObject
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Get the name of the Tab
        /// </summary>
        public string TabName
        {
            get
            {
                return LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_TabName);
            }
        }

        #region Context property

        /// <summary>
        /// Give the UI control the context it needs in order to function
        /// </summary>
        public Dictionary<PolicyPropertiesContextItems, Object> Context
        {
            set
            {
                // The as cast gives null for any other type, and later members use policy_ without
                // a check, so the context must carry a DlpPolicy under this key.
                policy_ = value[PolicyPropertiesContextItems.DlpPolicy] as Caltavex.Common.Policy.DlpPolicy;
            }
        }

        #endregion

        /// <summary>
        /// BeforeSave is called once for each policy when the user wants to save the set of changes he's worked upon.
        /// BeforeSave calls are given per policy; that is, if the user modifies 3 policies, the framework will startBatchUpdate,
        /// invoke 3 UIs BeforeSave methods and then 3 UIs Save methods, and finally endBatchUpdate.
        /// If UI receives a BeforeSave with a policy it doesn't recognize, it MUST ignore it.
        /// This method should be the only method that gives UI controls the option to refuse the user's intention to save changes.
        /// If the method returns true, the framework will call the UI's Save method, pass it the policy it received in BeforeSave,
        /// and proceed to the next UI if exists.
        /// If the method returns false, the framework will cancel the save operation no matter what the other UIs think.
        /// </summary>
        /// <returns>Whether to accept the Save operation for this policy</returns>
        public bool BeforeSave()
        {
            // Captured here and read by Save, so BeforeSave must run before Save for the same
            // policy.
            isNewPolicy_ = DlpPolicyUtils.IsNew(policy_);

            bool acceptSave;
            if (gridClassifications_.DataRows.Count == 0)
            {
                MessageBoxUtils.ShowError(LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_ErrorText),
                    LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_ErrorCaption));
                acceptSave = false;
            }
            else
            {
                acceptSave = true;
            }

            // Set on every call, including when the save is refused below.
            policy_.Options = PolicyOptions.Disabled;

            return acceptSave;
        }

        /// <summary>
        /// Initialize is called once for each context.
        /// If the context is invalid for this UI, it must not return false.
        /// The implementor may do here whatever is deemed fit to acheive initialization of the view
        /// </summary>
        public void Initialize()
        {
            if (!DlpPolicyUtils.IsNew(policy_))
            {
                GetExistingClassifications_();
                GetSettings_();
            }
            else
            {
                // A new policy has no stored revision yet, so there is nothing to rescan.
                buttonRescan_.Enabled = false;
            }

            SetRemoveButton_();
            // Called directly because assigning Checked may not raise CheckedChanged when the
            // value is unchanged, which would leave the limit controls out of step with the
            // checkbox. This call also sets settingsChanged_, so Save writes the settings body
            // whenever Initialize has run.
            chkboxLogLimit_CheckedChanged_(null, null);
        }

        /// <summary>
        /// The UI has been added to its container and made visible
        /// </summary>
        public void Activated()
        {
            // Keeps the single column 10 pixels narrower than the control; at the designer size of
            // 628 the column is 618, the grid's own width.
            classificationNameColumn_.Width = this.Size.Width - 10;
        }

        /// <summary>
        /// Save is called for each policy that was previously passed to BeforeSave() which returned true.
        /// The policy instance may only be saved to persistence if it's modified.
        /// Only the UI that handles the specific policy type should save the policy; 
        /// Other UIs should ignore it and NOT throw an exception.
        /// The implementation may do whatever it wants for any given policy, including for example
        /// delete a policy or toggle an operation mode
        /// </summary>
        public void Save()
        {
            // The rescan prompt runs before the settings are written so that accepting it bumps
            // the revision and sets revisionChanged_ and settingsChanged_, which makes
            // UpdateSettings_ below store the new revision. It is asked only when classifications
            // were added or removed on an existing policy and the revision was not already raised
            // in this session.
            if (needToRescanPolicy_ && !isNewPolicy_ && !revisionChanged_)
            {
                if (MessageBoxUtils.ShowYesNoQuestion(LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_ResendQuestion),
                    LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_ResendCaption)) == DialogResult.Yes)
                {
                    buttonRescan_Click_(null, null);
                }
                else
                {
                    revisionChanged_ = false;
                }
            }

            if (dataChanged_ || isNewPolicy_)
            {
                UpdateDefItemTree_();
                // Cleared only after the grid has been written into the policy, because
                // GetClassificationsList_ merges pending rules with the policy's rules; keeping
                // them would list each saved rule twice in the duplicate check.
                pendingRules_.Clear();
            }

            if (revisionChanged_ || settingsChanged_ || isNewPolicy_)
            {
                UpdateSettings_();
            }

        }

        /// <summary>
        /// The save operation has been completed and all UIs have been given the chance to handle
        /// </summary>
        public void SaveCompleted()
        {
        }

        /// <summary>
        /// HelpTopic is the relative name of the chm file to present for this Policy Tab.
        /// </summary>
        public string HelpTopic
        {
            get
            {
                return HelpTopics.PolicyWorld.DiscoveryPolicy.DiscoverySettings;
            }
        }

        /// <summary>
        /// This tab's policy can be forced.
        /// </summary>
        public bool IsForceAllowed
        {
            get 
            { 
                return true; 
            }
        }

        #endregion

        #region Events

        #region SettingsChanged

        // Notify the designer about the change in the settings of the policy
        // This is used to show that the policy's revision was changed
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Raise settings changed event
        /// </summary>
        private void OnSettingsChanged_()
        {
            if (SettingsChanged != null)
            {
                SettingsChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #endregion

        #region Privates

        /// <summary>
        /// Sets up the column for the grid
        /// </summary>
        private void SetUpGrid_()
        {
            // Header manager
            ColumnManagerRow headerManager = new ColumnManagerRow();
            headerManager.AllowColumnReorder = false;
            headerManager.AllowSort = false;
            
            // Name column
            classificationNameColumn_ = 
                new Column(LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_ClassificationNameColumn));
            classificationCellViewer_ = new ClassificationViewerManager();
            classificationCellViewer_.ImageAlignment = ViewerImageAlignment.LeftCenter;
            classificationCellViewer_.ImageArea = Xceed.Grid.ImageArea.Cell;
            classificationNameColumn_.CellViewerManager = classificationCellViewer_;
            classificationNameColumn_.ReadOnly = true;
            classificationNameColumn_.VisibleIndex = 0;
            classificationNameColumn_.Width = this.Size.Width;
            gridClassifications_.Font = LocalizationUtils.NormalFont;
            gridClassifications_.Columns.Add(classificationNameColumn_);
            gridClassifications_.FixedHeaderRows.Add(headerManager);
            ControlUtils.SetGridStyle(gridClassifications_);
            gridClassifications_.SelectionMode = SelectionMode.One;
            gridClassifications_.AllowCellNavigation = true;
            gridClassifications_.SingleClickEdit = true;                      
        }

        /// <summary>
        /// Add a row representing a single classiciation to the grid
        /// </summary>
        /// <param name="rule">the classifiction rule</param>
        private void PopulateGrid_(ClassificationRule rule)
        {
            DataRow row = gridClassifications_.DataRows.AddNew();
            // Cell index and visible index coincide because this is the only column, set to
            // visible index 0 in SetUpGrid_.
            row.Cells[classificationNameColumn_.VisibleIndex].Value = rule.Tag;
            // The rule travels in the row's Tag; removal, the details dialog and
            // UpdateClassifications_ all read it from there.
            row.Tag = rule;
            foreach (DataCell cell in row.Cells)
            {
                // The handler is attached to every cell so a double-click anywhere on the row
                // opens the details.
                cell.DoubleClick += new EventHandler(OpenClassificationDetails_);
            }
            row.EndEdit();
        }

        private void OpenClassificationDetails_(object sender, EventArgs e)
        {            
            using (ClassificationForm detailsForm = new ClassificationForm())
            {
                // Uses the selected row rather than the clicked cell; with SelectionMode.One the
                // double-clicked row is the selected one.
                ClassificationRule ruleInGrid = (ClassificationRule)gridClassifications_.SelectedRows[0].Tag;

                detailsForm.InitForm(ruleInGrid, resourceManager_, ruleInGrid.BuiltIn);
                
                if (detailsForm.ShowDialog() == DialogResult.OK)
                {                 
                    // Only the displayed name is updated here; the rule in the row's Tag is not
                    // replaced.
                    DataRow gridRow = (DataRow)gridClassifications_.SelectedRows[0];
                    gridRow.Cells[classificationNameColumn_.VisibleIndex].Value = detailsForm.RuleName;
                }
            }
        }

        private void GetExistingClassifications_()
        {
            // Expects at least one security rule and reads the event settings from the first one
            // only.
            IList<DataSecurityRule> allRules = DlpPolicyUtils.GetAllPolicySecurityRules(policy_, policyManager_);           

            // get the event settings             
            monitoringActionDrpDn_.SelectedIndex = GetEventAction_(allRules[0].EventAction);
            monitoringLevelDrpDn_.SelectedIndex = GetMonitoringLevel_(allRules[0].MonitoringLevel);
            
            foreach (BasePredicate pred in allRules[0].Predicate.Children)
            {
                if (pred.Type == PredicateTypes.Complex)
                {
                    foreach (BasePredicate pred2 in ((ComplexPredicate)pred).Children)
                    {
                        // Every child of the nested complex predicate must be a TagPredicate; any
                        // other type throws InvalidCastException.
                        TagPredicate predAsTag = (TagPredicate)pred2;
                        // Rule record for this classification
                        PopulateGrid_(predAsTag.Rule);
                    }
                }
            }               
        }


        private List<ClassificationRule> GetClassificationsList_()
        {
            // start with pending rules and continue with the existing in the policy
            List<ClassificationRule> currentClassificattions = new List<ClassificationRule>();
            if (pendingRules_.Count != 0)
            {
                currentClassificattions.AddRange(pendingRules_);
            }

            IList<DataSecurityRule> allRules = DlpPolicyUtils.GetAllPolicySecurityRules(policy_, policyManager_);
            if (allRules == null || allRules.Count == 0)
            {
                return currentClassificattions;
            }

            // get the classifications        
            foreach (BasePredicate pred in allRules[0].Predicate.Children)
            {
                if (pred.Type == PredicateTypes.Complex)
                {
                    foreach (BasePredicate pred2 in ((ComplexPredicate)pred).Children)
                    {
                        TagPredicate predAsTag = (TagPredicate)pred2;
                        // Rule record for this classification       
                        currentClassificattions.Add(predAsTag.Rule);
                    }
                }
            }
            return currentClassificattions;
        }

        private void GetSettings_()
        {
            // Only discovery policies carry this body; anything else throws.
            if (!policy_.HasBody("$$$discovery"))
            {
                throw new ArgumentException("policy is not a discovery Policy");
            }
            DiscoveryPolicySettings policySettings = ((DiscoveryPolicyBody)policy_.GetBody("$$$discovery")).Settings;

            // get the revision from the policy
            revisionNumber_.Text = policySettings.RescanRevision.ToString();

            // get the checkbox position
            chkboxLogLimit_.Checked = policySettings.IsToLimitLogs;

            // get the logs limit
            if (policySettings.IsToLimitLogs)
            {
                // When limiting is off, the box keeps the localized default set in Localize.
                LogLimitUpDownBox_.Value = (long)policySettings.LogLimit;
            }
        }

        private void UpdateDefItemTree_()
        {
            // BeforeSave refuses a save with an empty grid, so this return is reached only if Save
            // is called without that check.
            if (gridClassifications_.DataRows.Count == 0)
            {
                return; // cannot save a policy with no predicates
            }

            PolicyDefinition policyDef = DlpPolicyUtils.GetPolicyDefinition(policy_,
                "$$$discovery",
                "$7-^$SecRules");

            DefItemRef defItemRef;
            DataSecurityRule dataSecurityRule;
           
            ComplexPredicate predicate = null;

            if (!isNewPolicy_)
            {
                bool moreToLoad;
                uint totalCounter;
                IList<DefItem> defItems = policyManager_.GetAllDefItemsFirstChunk(policyDef, CHUNK_SIZE, null, out moreToLoad, out totalCounter);

                defItemRef = new DefItemRef(defItems[0]);
                // Only the first item of the first chunk is used; it holds the single data
                // security rule of this policy.
                dataSecurityRule = new DataSecurityRule(defItemRef.TargetItem);
                if (dataSecurityRule.PolicyName != policy_.Name) // if there was a name change, sync it.
                {
                    dataSecurityRule.PolicyName = policy_.Name;
                    dataSecurityRule.ToDefItem(); // push changes to XML     
                }

                ComplexPredicate pred = dataSecurityRule.Predicate;
                // The rule's predicate is the And built for new policies below; its complex child
                // is the Or that holds the tag predicates. If several children are complex, the
                // last one wins.
                foreach (BasePredicate pred2 in pred.Children)
                {
                    if (pred2.Type == PredicateTypes.Complex)
                    {
                        predicate = (ComplexPredicate)pred2;
                    }

                }
            }
            else
            {
                // New policies get the shape And(Or(classification tags), Channel at least
                // Discovery), which GetExistingClassifications_ and the existing-policy branch
                // above expect when reading it back.
                predicate = DlpPolicyUtils.CreateNewComplexPredicate(policyManager_);
                predicate.Operator = PredicateOps.Or;


                // create the channel predicate                
                ContextPredicate channelsPredicate = DlpPolicyUtils.CreateNewContextPredicate(policyManager_);
                channelsPredicate.ContextParameter = "Channel";
                channelsPredicate.CompareMode = CompareModes.AtLeast;
                channelsPredicate.ConditionalOperator = ConditionalOperators.Equal;
                channelsPredicate.ParameterValuesDefinition = policyManager_.GetDefMetadata(ReservedDefinitions.Channels, null);
                channelsPredicate.Values.Add(GetDiscoveryChannelDefItem_());


                // wrap them in an And predicate
                ComplexPredicate overAll = DlpPolicyUtils.CreateNewComplexPredicate(policyManager_);
                overAll.Operator = PredicateOps.And;
                overAll.Children.Add(predicate);
                overAll.Children.Add(channelsPredicate);
                // Converted before it is wrapped in the rule.
                overAll.ToDefItem(); // want to ensure it will get the same ID as is predicate 


                // wrap all in a rule
                dataSecurityRule = DlpPolicyUtils.CreateNewDataSecurityRule(policyManager_);
                dataSecurityRule.Predicate = overAll;
                dataSecurityRule.PolicyName = policy_.Name;

                // create the new def item
                defItemRef = new DefItemRef(policyDef);
                defItemRef.TargetItem = dataSecurityRule.ToDefItem();// convert the rule to XML and use it as the new body.                    
            }

            // update the classifications 
            UpdateClassifications_(predicate);

            // update the monitoring level
            dataSecurityRule.MonitoringLevel = GetMonitoringLevel_(monitoringLevelDrpDn_.SelectedItem.Values[0].ToString());

            // update the event action
            dataSecurityRule.EventAction = GetEventAction_(monitoringActionDrpDn_.SelectedItem.Values[0].ToString());

            // set the security action. default is AUDIT
            dataSecurityRule.Action = SecurityActions.Audit;

            // edit the def item
            policyDef.ModificationsDescriptor.EditItem(defItemRef.ToDefItem());            
        }

        private DefItem GetDiscoveryChannelDefItem_()
        {
            IList<object> filterByValues = new List<object>();
            filterByValues.Add(Channels.Discovery);
            PolicyDefinition defs;
            IList<DefItem> discoveryChannelDefItems =
                policyManager_.GetDefItems(ReservedDefinitions.Channels, filterByValues, null, false, out defs);
            // Any count other than exactly one throws, including zero.
            if (discoveryChannelDefItems.Count != 1)
            {
                throw new Exception("two discovery channels found!");
            }
            return discoveryChannelDefItems[0];
        }

        private void UpdateClassifications_(ComplexPredicate compPred)
        {
            // Get the Classification def
            PolicyDefinition classificationDef =
                policyManager_.GetDefMetadata(ReservedDefinitions.Classifications, null);

            // remove everything               
            compPred.Children.Clear();
            // For each classification in the classification grid add create a corresponding tag predicate
            foreach (DataRow row in gridClassifications_.DataRows)
            {
                ClassificationRule classification = (ClassificationRule)row.Tag;
                TagPredicate tagPred = new TagPredicate(classificationDef);
                tagPred.Rule = classification;
                compPred.Children.Add(tagPred);
                // Called once per row; the call after the last row reflects the full list.
                compPred.ToDefItem();
            }
        }

        private void UpdateSettings_()
        {
            if (!policy_.HasBody("$$$discovery"))
            {
                throw new ArgumentException("policy is not a discovery Policy");
            }


            // A fresh settings object replaces the stored one, so any field not set here takes the
            // DiscoveryPolicySettings default. LogLimit is written only when limiting is on.
            DiscoveryPolicySettings policySettings = new DiscoveryPolicySettings();

            // update the logs limit
            if (chkboxLogLimit_.Checked)
            {
                policySettings.IsToLimitLogs = true;
                policySettings.LogLimit = LogLimitUpDownBox_.Value;
            }
            else
            {
                policySettings.IsToLimitLogs = false;
            }
            // The label holds the revision loaded by GetSettings_, or "0" from the designer for a
            // new policy; it must stay an integer string.
            policySettings.RescanRevision = Convert.ToInt32(revisionNumber_.Text);
            ((DiscoveryPolicyBody)policy_.GetBody("$$$discovery")).Settings = policySettings;


        }

        /// <summary>
        /// open the selection window
        /// </summary>
        private void buttonAdd_Click_(object sender, EventArgs e)
        {
            using (ClassificationSelectionDialog selectionDlg = new ClassificationSelectionDialog())
            {
                selectionDlg.FormClosing += new FormClosingEventHandler(SelectionDlg_FormClosing_);

                selectionDlg.Init(policy_.BuiltIn || policy_.ReadOnly, null); // all rules are available for addition
                selectionDlg.Localize(resourceManager_);
                if (selectionDlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }


                // all good, update the grid and the list of classifications
                PopulateGrid_(selectionDlg.SelectedClassification);
                dataChanged_ = true;
                needToRescanPolicy_ = true;
                pendingRules_.Add(selectionDlg.SelectedClassification);
            }
        }

        private void SelectionDlg_FormClosing_(object sender, FormClosingEventArgs e)
        {
            ClassificationSelectionDialog selectionDlg = sender as ClassificationSelectionDialog;
            // Only an OK close is checked; any other close is let through without comparing Ids.
            if (selectionDlg.DialogResult != DialogResult.OK)
            {
                return;
            }

            List<ClassificationRule> currentClassificattions = GetClassificationsList_();
            if (currentClassificattions == null)
            {
                return;
            }

            foreach (ClassificationRule classRule in currentClassificattions)
            {
                if (classRule != null && DlpPolicyUtils.CompareIds(selectionDlg.SelectedClassification.Id, classRule.Id))
                {
                    MessageBoxUtils.ShowError(selectionDlg,
                            LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_DuplicatedRule_Text),
                            LocalizationUtils.GetString(resourceManager_, Strings.DiscoverySettingsCtrl_DuplicatedRule_Title));
                    // Cancelling keeps the selection dialog open, so buttonAdd_Click_ only sees an
                    // OK result for a classification whose Id is not already pending or in the
                    // policy.
                    e.Cancel = true;
                    break;
                }
            }
        }

        /// <summary>
        /// prepare to delete a row
        /// </summary>
        private void buttonRemove_Click_(object sender, EventArgs e)
        {
            // Assumes a selected row; SetRemoveButton_ enables the button only when one exists.
            ClassificationRule rule = (ClassificationRule)gridClassifications_.SelectedRows[0].Tag;

            // Only rules added in this session are in the pending list; for a rule loaded from the
            // policy, Remove finds nothing and the list is unchanged.
            pendingRules_.Remove(rule);
            gridClassifications_.SelectedRows[0].Remove();
            dataChanged_ = true;
            needToRescanPolicy_ = true;
        }

        private void monitoringActionDrpDn_SelectedIndexChanged_(object sender, EventArgs e)
        {
            // Either drop-down change forces the def item tree to be rebuilt on Save.
            dataChanged_ = true;
        }

        private void monitoringLevelDrpDn_SelectedIndexChanged_(object sender, EventArgs e)
        {
            dataChanged_ = true;
        }

        private void buttonRescan_Click_(object sender, EventArgs e)
        {
            // For example, "3" becomes "4". The button is disabled afterwards, so the revision
            // rises by at most one per session.
            revisionNumber_.Text = string.Format("{0}", Convert.ToInt32(revisionNumber_.Text) + 1);
            settingsChanged_ = true;
            buttonRescan_.Enabled = false;
            revisionChanged_ = true;
        }

        private void chkboxLogLimit_CheckedChanged_(object sender, EventArgs e)
        {
            if (chkboxLogLimit_.Checked)
            {
                LogLimitUpDownBox_.Enabled = true;
                logLimitLabel1_.Enabled = true;
                logLimitLabel2_.Enabled = true;
            }
            else
            {
                LogLimitUpDownBox_.Enabled = false;
                logLimitLabel1_.Enabled = false;
                logLimitLabel2_.Enabled = false;
            }
            settingsChanged_ = true;

        }

        private void LogLimitUpDownBox_OnValueChange_(object sender, EventArgs e)
        {
            settingsChanged_ = true;
        }

        /// <summary>
        /// Set the remove button's enabled property
        /// </summary>
        private void SetRemoveButton_()
        {
            // Remove follows the add button, so it stays disabled when the tab is not editable
            // even if a row is selected.
            if (gridClassifications_.DataRows.Count > 0 && gridClassifications_.SelectedRows.Count > 0)
            {
                // follow the add button, which is enabled only while editing is allowed
                buttonRemove_.Enabled = buttonAdd_.Enabled;
            }
            else
            {
                buttonRemove_.Enabled = false;
            }
        }

        private void gridClassifications_SelectedRowsChanged_(object sender, EventArgs e)
        {
            SetRemoveButton_();
        }

        /// <summary>
        /// Return the suitable enum for passed string
        /// </summary>
        /// <param name="action">string was selected</param>
        /// <returns>EventAction enum</returns>
        private EventActions GetEventAction_(string action)
        {
            // Matches the selected item's display text against the same localized strings Localize
            // added, so both must use the same resource manager. Text matching neither string
            // throws.
            if (action == LocalizationUtils.GetString(resourceManager_, Strings.EventActions_Alert))
            {
                return EventActions.Alert;
            }
            else if (action == LocalizationUtils.GetString(resourceManager_, Strings.EventActions_Log))
            {
                return EventActions.Log;
            }
            else // should not be happening
            {
                throw new Exception("Illegal event action.");
            }
        }

        /// <summary>
        /// Return the drop down index for passed action
        /// </summary>
        private static int GetEventAction_(Caltavex.Common.Policy.EventActions action)
        {
            // These indexes must match the order in which Localize adds the action items: Log is 0
            // and Alert is 1.
            if ((action) == Caltavex.Common.Policy.EventActions.Log)
            {
                return 0;
            }
            else if ((action) == Caltavex.Common.Policy.EventActions.Alert)
            {
                return 1;
            }
            else
            {
                throw new Exception("Illegal event action.");
            }

        }

        /// <summary>
        /// Return the suitable enum for passed string
        /// </summary>
        /// <param name="level">string was selected</param>
        /// <returns>MonitorLevel enum</returns>
        private MonitoringLevels GetMonitoringLevel_(string level)
        {
            if (level == LocalizationUtils.GetString(resourceManager_, Strings.MonitorLevels_IncidentOnly))
            {
                return MonitoringLevels.IncidentsOnly;
            }
            else if (level == LocalizationUtils.GetString(resourceManager_, Strings.MonitorLevels_TextOnly))
            {
                return MonitoringLevels.TextOnly;
            }
            else if (level == LocalizationUtils.GetString(resourceManager_, Strings.MonitorLevels_Shadow))
            {
                return MonitoringLevels.Shadow;
            }
            else // should not be happening
            {
                throw new Exception("Illegal monitoring level");
            }
        }

        /// <summary>
        /// Return the drop down index for passed level
        /// </summary>
        private static int GetMonitoringLevel_(Caltavex.Common.Policy.MonitoringLevels level)
        {
            // These indexes must match the order in which Localize adds the level items:
            // IncidentsOnly is 0, TextOnly is 1, Shadow is 2.
            if ((level) == Caltavex.Common.Policy.MonitoringLevels.IncidentsOnly)
            {
                return 0;
            }
            else if ((level) == Caltavex.Common.Policy.MonitoringLevels.TextOnly)
            {
                return 1;
            }
            else if ((level) == Caltavex.Common.Policy.MonitoringLevels.Shadow)
            {
                return 2;
            }
            else
            {
                throw new Exception("Illegal monitoring level");
            }
        }

        #endregion
    }
}
