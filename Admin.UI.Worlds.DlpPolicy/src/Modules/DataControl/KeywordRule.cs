using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Common.InspectorEntities;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// Edits a keyword classification rule: a token predicate over one dictionary of weighted
    /// keywords that matches when the keywords found reach the minimum total weight. A built-in
    /// rule is shown read-only.
    /// </summary>
    public class KeywordRule : Form, IPredicateForm
    {
        private enum LocalizationStrings_
        {
            Title, RuleName, DescAdd, Edit, DescTitle, DescOK, DescCancel, UntitledStr, CaseSensitive,
            MinimumTotalWeight, OK, CANCEL, InvalidRuleName, NameAlreadyExists,
        }

        private readonly TextBox textName_ = new TextBox();
        private readonly Label labelName_ = new Label();
        private readonly DescriptionLabel description_ = new DescriptionLabel();
        private readonly KeywordsEditor keywords_ = new KeywordsEditor();
        private readonly CheckBox caseSensitive_ = new CheckBox();
        private readonly Label labelWeight_ = new Label();
        private readonly NumericUpDown minWeight_ = new NumericUpDown();
        private readonly HelpButton help_ = new HelpButton();
        private readonly Button ok_ = new Button();
        private readonly Button cancel_ = new Button();
        private ResourceManager resourceMgr_;
        private IPolicyManager policyMgr_;
        private TokenPredicate tokenPred_;
        private TokenizationRule tokenRule_;
        private string originalName_;
        private bool readOnly_;

        /// <summary>Raised just before the rule is committed.</summary>
        public event EventHandler BeforeSave;

        /// <summary>Creates the form.</summary>
        public KeywordRule()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(460, 440);
            labelName_.SetBounds(12, 14, 120, 20);
            textName_.SetBounds(136, 12, 312, 20);
            description_.SetBounds(12, 40, 436, 40);
            keywords_.SetBounds(12, 86, 436, 250);
            caseSensitive_.SetBounds(12, 344, 436, 20);
            labelWeight_.SetBounds(12, 372, 200, 20);
            minWeight_.SetBounds(216, 370, 80, 20);
            help_.SetBounds(12, 406, 24, 24);
            ok_.SetBounds(292, 406, 75, 24);
            cancel_.SetBounds(373, 406, 75, 24);
            minWeight_.Minimum = 1;
            minWeight_.Maximum = 9999999;
            cancel_.DialogResult = DialogResult.Cancel;
            CancelButton = cancel_;
            ok_.Click += OK_Click_;
            textName_.TextChanged += delegate { UpdateOkButton_(); };
            keywords_.GridChanged += delegate { UpdateOkButton_(); };
            Controls.AddRange(new Control[] { labelName_, textName_, description_, keywords_, caseSensitive_, labelWeight_, minWeight_, help_, ok_, cancel_ });
        }

        /// <summary>Loads the rule to edit, or starts a new one when <paramref name="pred"/> is null.</summary>
        public void Init(IPolicyManager policyMgr, ResourceManager resource, BasePredicate pred, object additionalInfo)
        {
            policyMgr_ = policyMgr;
            resourceMgr_ = resource;
            keywords_.Init(policyMgr_, resourceMgr_);
            description_.Init(string.Empty, Text_(LocalizationStrings_.DescAdd), Text_(LocalizationStrings_.Edit),
                Text_(LocalizationStrings_.DescTitle), Text_(LocalizationStrings_.DescOK), Text_(LocalizationStrings_.DescCancel));
            labelName_.Text = Text_(LocalizationStrings_.RuleName);
            caseSensitive_.Text = Text_(LocalizationStrings_.CaseSensitive);
            labelWeight_.Text = Text_(LocalizationStrings_.MinimumTotalWeight);
            ok_.Text = Text_(LocalizationStrings_.OK);
            cancel_.Text = Text_(LocalizationStrings_.CANCEL);
            if (pred == null)
            {
                tokenRule_ = new TokenizationRule(policyMgr_.GetDefMetadata(ReservedDefinitions.TokenRulees, null));
                tokenRule_.SearchType = TokenizationRule.SearchTypes.Keywords;
                tokenRule_.SearchProviderId = (int)SearchProvidersIds.Keyword;
                tokenPred_ = new TokenPredicate(policyMgr_.GetDefMetadata(ReservedDefinitions.PredicatesTokens, null));
                tokenPred_.TokenRule = tokenRule_;
                originalName_ = Text_(LocalizationStrings_.UntitledStr);
            }
            else
            {
                if (pred.Type != PredicateTypes.Tokenization)
                {
                    throw new SOperationAbortedException(Errors.ProgrammingError, "Form was loaded with an invalid predicate (not token): {0}", pred.Id);
                }
                tokenPred_ = (TokenPredicate)pred;
                tokenRule_ = tokenPred_.TokenRule;
                originalName_ = pred.Name;
                keywords_.AttachDictionary(tokenRule_.GetDictionary(0));
                textName_.Text = tokenPred_.Name;
                description_.Description = tokenPred_.Description;
                minWeight_.Value = Math.Max(1, tokenPred_.MinWeight);
                caseSensitive_.Checked = tokenRule_.SearchProviderArgs.IndexOf(AdjacentKeywords.CASE_SENTIVE_SEARCH_PROIVDER_POSTIVE_ARGUMET) >= 0;
            }
            Text = LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, LocalizationStrings_.Title, originalName_);
            readOnly_ = pred != null && pred.BuiltIn;
            textName_.Enabled = description_.Enabled = caseSensitive_.Enabled = minWeight_.Enabled = !readOnly_;
            keywords_.ReadOnlyMode = readOnly_;
            UpdateOkButton_();
        }

        /// <summary>The rule's predicate, the committed one after OK.</summary>
        public BasePredicate Predicate
        {
            get { return tokenPred_; }
        }

        /// <summary>The help topic of the form.</summary>
        public string HelpTopic
        {
            set { help_.HelpTopic = value; }
        }

        DialogResult IPredicateForm.ShowDialog()
        {
            return ShowDialog();
        }

        private string Text_(LocalizationStrings_ key)
        {
            return LocalizationUtils.GetString<LocalizationStrings_>(resourceMgr_, key);
        }

        private void UpdateOkButton_()
        {
            ok_.Enabled = readOnly_ || (keywords_.WordCount > 0 && textName_.Text.Trim().Length > 0);
        }

        /// <summary>
        /// Checks the name (valid, unused by another rule), then writes the keywords, the weight
        /// and the case option into the rule and commits it; the dialog stays open on a refused name.
        /// </summary>
        private void OK_Click_(object sender, EventArgs e)
        {
            if (readOnly_)
            {
                Close();
                return;
            }
            string name = textName_.Text;
            if ((tokenPred_.Id == null || name != originalName_) &&
                (policyMgr_.IsItemNameUsed(ReservedDefinitions.PredicatesTokens, name) || policyMgr_.IsItemNameUsed(ReservedDefinitions.PredicatesFingerprints, name)))
            {
                MessageBoxUtils.ShowWarning(Text_(LocalizationStrings_.NameAlreadyExists), Text);
                return;
            }
            if (!policyMgr_.IsValidDefName(name))
            {
                MessageBoxUtils.ShowWarning(Text_(LocalizationStrings_.InvalidRuleName), Text);
                return;
            }
            keywords_.CommitDefinitionChanges(name);
            if (tokenRule_.DictionaryCount == 0)
            {
                tokenRule_.AddDictionary(keywords_.PolicyDef);
            }
            tokenRule_.SearchProviderArgs = caseSensitive_.Checked ? AdjacentKeywords.CASE_SENTIVE_SEARCH_PROIVDER_POSTIVE_ARGUMET : string.Empty;
            tokenPred_.MinWeight = (int)minWeight_.Value;
            tokenPred_.Name = name;
            tokenPred_.Description = description_.Description;
            if (BeforeSave != null) BeforeSave(this, EventArgs.Empty);
            tokenPred_ = new TokenPredicate(policyMgr_.CommitItemTree(tokenPred_.ToDefItem(), true, true));
            tokenRule_ = tokenPred_.TokenRule;
            keywords_.PolicyDef = tokenRule_.GetDictionary(0);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
