/*
 * Dialog that creates or edits an adjacency keyword predicate: a token predicate whose rule holds
 * two keyword dictionaries, a minimum total weight and a case-sensitivity flag. Callers must call
 * Init before ShowDialog, because Init supplies the policy manager and resources and loads or
 * creates the predicate. While the dialog is open, edits stay in the form's controls and the
 * editors. On OK they are copied into tokenRule_ and tokenPred_, committed through the policy
 * manager, and the committed predicate replaces the edited one. Predicate then exposes the
 * committed predicate.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Exceptions;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.UI.Common.Controls;
using Xceed.Grid;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public partial class AdjacentKeywords : Form, IPredicateForm
    {
        #region Fields
        #region Private

        /// <summary>
        /// Backing delegate for BeforeSave, raised just before the predicate tree is committed.
        /// </summary>
        private   EventHandler           m_BeforeSave                     = null;

        private   ResourceManager        resourceMgr_           = null;
        private   IPolicyManager         policyMgr_             = null;

        /// <summary>
        /// Definition metadata for token rules and token predicates, fetched once in Init and used
        /// to build new rule and predicate objects.
        /// </summary>
        private   PolicyDefinition       pdTokenRules_          = null;
        private   PolicyDefinition       pdTokenPreds_          = null;

        /// <summary>
        /// The rule and predicate being edited; after a successful commit both point at the
        /// committed objects.
        /// </summary>
        private   TokenizationRule       tokenRule_             = null;
        private   TokenPredicate         tokenPred_             = null;

        /// <summary>
        /// True until an existing predicate is loaded or a new one is first committed; selects
        /// which branch of the OK handler runs.
        /// </summary>
        private   bool                   newPredicateMode_      = true;
        /// <summary>
        /// Set for built-in predicates, which are shown with editing disabled and never committed.
        /// </summary>
        private   bool                   readOnly_              = false;
        /// <summary>
        /// Name shown in the title and compared by IsNewName_; for a new predicate it is the
        /// localized untitled string.
        /// </summary>
        string                           originalName_          = String.Empty; 
        #endregion

        /// <summary>
        /// Keys looked up through LocalizationUtils in resourceMgr_ for the dialog's texts and
        /// messages.
        /// </summary>
        private enum LocalizationStrings_
        {
           Edit,
           DescAdd,
           DescEdit,
           DescTitle,
           DescOK,
           DescCancel,
           UntitledStr,
           PermutatedKeywordsTitle,
           RuleName,
           RuleDescription,
           CaseSensitve,
           MinimumTotalWeight,
           WhatsWeight,
           OK,
           CANCEL, 
           InvalidRuleName,    
           NameAlreadyExists ,  
           InvalidRuleNameCaption, 
           NameAlreadyExistsCaption
        }

        #endregion

        /// <summary>
        /// Exact value written to SearchProviderArgs when the case-sensitive box is checked;
        /// loading treats any args containing it as case-sensitive.
        /// </summary>
        public const string CASE_SENTIVE_SEARCH_PROIVDER_POSTIVE_ARGUMET = "CaseSensetive=Y";

        #region Init

        public AdjacentKeywords()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resets the edited objects, sets up the description label and both keyword editors, then
        /// either creates an adjacency predicate (pred null) or loads pred. GridChanged is hooked
        /// only after loading, so attaching dictionaries does not run the handler. AdditinalInfo is
        /// not read.
        /// </summary>
        public void Init(IPolicyManager policyMgr, ResourceManager resourceManager, BasePredicate pred , object AdditinalInfo)
        {
            policyMgr_ = policyMgr;
            resourceMgr_ = resourceManager;

            tokenRule_ = null;
            tokenPred_ = null;
            newPredicateMode_ = true;

            descLabel_.Init(string.Empty,
               LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.DescAdd),
               LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.Edit),
               LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.DescTitle),
               LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.DescOK),
               LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.DescCancel));

            keywordsEditor_.Init(policyMgr_, resourceMgr_);
            keywordsEditorBtm_.Init(policyMgr_, resourceMgr_);

            Localize();


            //cache these as our def will be replaced in the commit operation
            pdTokenRules_ =
                policyMgr_.GetDefMetadata(ReservedDefinitions.TokenRulees, null);
            pdTokenPreds_ =
                policyMgr_.GetDefMetadata(ReservedDefinitions.PredicatesTokens, null);

            //new predicate
            if (pred == null)
            {
                // The untitled name also goes into the window title.
                CreateNewPredicate_();
                originalName_ = LocalizationUtils.GetString<LocalizationStrings_>
                    (resourceMgr_, LocalizationStrings_.UntitledStr);
            }
            //existing predicate
            else
            {
                originalName_ = pred.Name;
                // Throws if pred is not a tokenization predicate.
                LoadExistingTokenPred_(pred);
            }

            this.Text = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.PermutatedKeywordsTitle, originalName_);

            // Both editors share one handler, because the OK button depends on both word counts.
            keywordsEditor_.GridChanged += new EventHandler(keywordsEditor_GridChanged_);
            keywordsEditorBtm_.GridChanged += new EventHandler(keywordsEditor_GridChanged_);

            // Manipulate UI according to being a builtin predicate
            readOnly_ = (pred != null && pred.BuiltIn == true);
            if(readOnly_ == true)
            {
                textboxRuleName_.Enabled = false;
                descLabel_.Enabled = false;
                keywordsEditor_.ReadOnlyMode = true;
                keywordsEditorBtm_.ReadOnlyMode = true;
                chkBoxCaseSensitive_.Enabled = false;
                upDownMinWeight_.Enabled = false;
            }

            // Applied after Localize so this topic is the one the link keeps.
            labelWhatsWeight_.HelpTopic = HelpTopics.PolicyWorld.Classification.WhatIsWeight;

        }

        /// <summary>
        /// Reads resourceMgr_, so it must run after Init has stored it.
        /// </summary>
        public void Localize()
        {
            labelRuleName_.Text        = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.RuleName);
            labelRuleDesciption_.Text  = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.RuleDescription);
            chkBoxCaseSensitive_.Text  = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.CaseSensitve);
            labelMinWeight_.Text       = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.MinimumTotalWeight);
            labelWhatsWeight_.Text     = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.WhatsWeight);
            btnOK_.Text                = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.OK);
            btnCancel_.Text             = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.CANCEL);
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
        }

        DialogResult IPredicateForm.ShowDialog()
        {
            return ShowDialog();
        }

        #endregion

        #region delegates

        public event EventHandler BeforeSave
        {
            add { m_BeforeSave += value; }
            remove { m_BeforeSave -= value; }
        }

        #endregion

        #region Properties

        public string HelpTopic
        {
            set { btnHelp_.HelpTopic = value; }
        }

        /// <summary>
        /// Before OK this is the object being edited; after a successful OK it is the committed
        /// predicate.
        /// </summary>
        public BasePredicate Predicate
        {
            get { return tokenPred_; }
        }

        #endregion

        #region Default implementation

        /// <summary>
        /// Creates an empty rule with the adjacency search type and attaches it to a new predicate;
        /// dictionaries and search settings are added only on OK.
        /// </summary>
        void CreateNewPredicate_()
        {
            tokenRule_ = new TokenizationRule(pdTokenRules_);
            tokenPred_ = new TokenPredicate(pdTokenPreds_);

            tokenRule_.SearchType = TokenizationRule.SearchTypes.Adjacency;            

            tokenPred_.TokenRule = tokenRule_;

        }

        /// <summary>
        /// Dictionary 0 feeds the upper editor and dictionary 1 the lower, the same order the OK
        /// handler adds them in. Setting the name text raises TextChanged, which updates the OK
        /// button.
        /// </summary>
        void LoadExistingTokenPred_(BasePredicate pred)
        {
            if (pred.Type != PredicateTypes.Tokenization)
            {
                throw new SOperationAbortedException(Errors.ProgrammingError,
                    "Form was loaded with an invlid predicate (not token): {0}", pred.Id);
            }

            tokenPred_ = (TokenPredicate)pred;
            tokenRule_ = tokenPred_.TokenRule;

            keywordsEditor_.AttachDictionary(tokenRule_.GetDictionary(0));
            keywordsEditorBtm_.AttachDictionary(tokenRule_.GetDictionary(1));
            descLabel_.Description = tokenPred_.Description;

            textboxRuleName_.TextBoxArea.Text = tokenPred_.Name;

            upDownMinWeight_.Value = tokenPred_.MinWeight;

            // Substring search, so args such as "X;CaseSensetive=Y" also check the box; saving
            // later overwrites the whole args value.
            int indexOfFind = tokenPred_.TokenRule.SearchProviderArgs.IndexOf(CASE_SENTIVE_SEARCH_PROIVDER_POSTIVE_ARGUMET);

            if (indexOfFind >= 0)
            {
                chkBoxCaseSensitive_.Checked = true;
            }

            newPredicateMode_ = false;
        }

        #endregion

        #region Events

        private void buttonCancel_Click_(object sender, EventArgs e)
        {
            this.Close();
        }

        private void keywordsEditor_GridChanged_(object sender, EventArgs e)
        {
            UpdateOkButton_();
        }

        /// <summary>
        /// OK is enabled only when both editors hold at least one word and the name is not blank
        /// after trimming spaces. For example, a name of three spaces trims to empty, so OK stays
        /// disabled even with keywords in both lists.
        /// </summary>
        private void UpdateOkButton_()
        {
            if ((keywordsEditor_.WordCount > 0) && (keywordsEditorBtm_.WordCount > 0) && (false == textboxRuleName_.TextBoxArea.Text.Trim(' ').Equals(string.Empty)))
            {
                btnOK_.Enabled = true;
            }
            else
            {
                btnOK_.Enabled = false;
            }
        }

        void ModifyNameAndDescription_()
        {
            tokenPred_.Name = textboxRuleName_.TextBoxArea.Text;
            tokenPred_.Description = descLabel_.Description;
        }

        /// <summary>
        /// Uniqueness is rechecked for a predicate that has no Id or whose name changed. For
        /// example, an existing predicate opened as "Foo" and saved as "Foo" skips the check, while
        /// renaming it to "Bar" triggers it.
        /// </summary>
        bool IsNewName_(string name)
        {
            return (tokenPred_.Id == null) || (name != originalName_);
        }

        /// <summary>
        /// The meaty operation:
        ///     
        ///     1. Load any changes in the lists back into pred and their tokenRule items. 
        ///     2. Commit changes to PolicyManager.
        ///     3. Update references. Editing an already committed policy object
        ///        or its SubItems has no effect whatsoever
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOK_Click_(object sender, EventArgs e)
        {
            // Keeps the dialog open when validation fails and returns below; only a full commit
            // sets OK.
            this.DialogResult = DialogResult.None;

            // No actual changes if this is a builtin predicate
            if (readOnly_ == true)
            {
                // Closing a modal form while DialogResult is None ends it as Cancel, so built-in
                // predicates never report OK.
                this.Close();
                return ;
            }

            try
            {
                if (IsNewName_(textboxRuleName_.TextBoxArea.Text))
                {
                    // A name is taken if it is already used by either a token predicate or a
                    // fingerprint predicate.
                    if(policyMgr_.IsItemNameUsed(ReservedDefinitions.PredicatesTokens, textboxRuleName_.TextBoxArea.Text) ||
                        policyMgr_.IsItemNameUsed(ReservedDefinitions.PredicatesFingerprints, textboxRuleName_.TextBoxArea.Text))
                    {
                        string message = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.NameAlreadyExists);
                        string captions = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.NameAlreadyExistsCaption);
                        MessageBox.Show(this, message, captions);
                        return;
                    }
                }

                if (!policyMgr_.IsValidDefName(textboxRuleName_.TextBoxArea.Text))
                {
                    string message = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.InvalidRuleName);
                    string captions = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.InvalidRuleNameCaption);
                    MessageBox.Show(this, message, captions);
                    return;
                }


                // Editors commit their dictionaries under the rule name before the rule is updated
                // or committed.
                keywordsEditor_.CommitDefinitionChanges(textboxRuleName_.TextBoxArea.Text);
                keywordsEditorBtm_.CommitDefinitionChanges(textboxRuleName_.TextBoxArea.Text);

                               
                if (newPredicateMode_)
                {
                    // Dictionaries are added only on the first save; the order fixes indexes 0 and
                    // 1 used by loading and rebinding.
                    tokenRule_.AddDictionary(keywordsEditor_.PolicyDef);
                    tokenRule_.AddDictionary(keywordsEditorBtm_.PolicyDef);
                    tokenRule_.SearchProviderId = 4;

                    // The up-down value is a long bounded by Max 9999999, so it fits an int.
                    tokenPred_.MinWeight = Convert.ToInt32(upDownMinWeight_.Value);
                    ModifyNameAndDescription_();

                    if (chkBoxCaseSensitive_.Checked == true)
                    {
                        tokenRule_.SearchProviderArgs = CASE_SENTIVE_SEARCH_PROIVDER_POSTIVE_ARGUMET;
                    }
                    else
                    {
                        tokenRule_.SearchProviderArgs = string.Empty;
                    }

                    // A second OK on the same form would take the edit branch, which does not add
                    // the dictionaries again.
                    newPredicateMode_ = false;
                }
                else
                {
                    // Same updates as the new branch except the dictionaries and search provider
                    // id, which an existing rule already carries.
                    ModifyNameAndDescription_();

                    if (chkBoxCaseSensitive_.Checked == true)
                    {
                        tokenRule_.SearchProviderArgs = CASE_SENTIVE_SEARCH_PROIVDER_POSTIVE_ARGUMET;
                    }
                    else
                    {
                        tokenRule_.SearchProviderArgs = string.Empty;
                    }
                    tokenPred_.MinWeight = Convert.ToInt32(upDownMinWeight_.Value);
                }

                // Subscribers run after all edits are applied to tokenPred_ and before the commit.
                if (m_BeforeSave != null) m_BeforeSave(this, EventArgs.Empty);               
                // Builds a new predicate from the committed definition tree.
                tokenPred_ = new TokenPredicate(policyMgr_.CommitItemTree(tokenPred_.ToDefItem(), true, true));

                // Rebinds the rule and both editors to the committed dictionaries, so later reads
                // and edits target the committed objects.
                tokenRule_ = tokenPred_.TokenRule;
                keywordsEditor_.PolicyDef = tokenRule_.GetDictionary(0);
                keywordsEditorBtm_.PolicyDef = tokenRule_.GetDictionary(1);

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (SOperationAbortedException OpAbortedEx)
            {
                // Three known errors are shown as messages and leave the dialog open; any other
                // aborted operation propagates to the caller.
                switch (OpAbortedEx.Error)
                {
                    case Errors.InvalidDefinitionName:
                        MessageBox.Show(LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.InvalidRuleName));
                        break;
                    case Errors.DefinitionItemNameAlreadyUsed:
                        MessageBox.Show(LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.NameAlreadyExists));
                        break;

                    case Errors.WrongResult:
                        MessageBoxUtils.ShowError(resourceMgr_, Errors.WrongResult);
                        break;
                    default:
                        throw OpAbortedEx;
                }
            }                             
        }

        private void textboxRuleName_TextBoxArea_TextChanged_(object sender, EventArgs e)
        {
            UpdateOkButton_();
        }
        /// <summary>
        /// Clamps the minimum weight to the sum of both editors' total weights. For example, totals
        /// of 3 and 2 give a maximum of 5, so entering 7 resets the value to 5.
        /// </summary>
        private void upDownMinWeight_OnValueChange_(object sender, EventArgs e)
        {
            int maxPossibleWeight = keywordsEditor_.TotalWeight + keywordsEditorBtm_.TotalWeight;
            if (upDownMinWeight_.Value > maxPossibleWeight)
            {
                upDownMinWeight_.Value = maxPossibleWeight;
            }
        }

        #endregion

			}
}
