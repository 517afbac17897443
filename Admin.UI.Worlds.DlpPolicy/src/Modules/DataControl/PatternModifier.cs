/*
 * Edits one regex-pattern token predicate in a modal dialog. The caller constructs the form, calls
 * Init with a policy manager, a resource manager and either null (new rule) or an existing token
 * predicate, then shows it through IPredicateForm.ShowDialog. Init localizes the labels, fills the
 * verifier combo from the policy manager, and loads the single pattern item of the predicate's
 * first dictionary into the text box. On OK the name is validated, and the pattern, weight and
 * verifier are written back into the predicate. BeforeSave is then raised, the item tree is
 * committed, and Predicate returns the committed result.
 */
#region Using Directive(s)

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Xceed.Editors;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Utils;

#endregion

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	public class PatternModifier : System.Windows.Forms.Form, IPredicateForm
	{
        #region Strings

        /// <summary>
        /// Resource keys, not display text; each is resolved through LocalizationUtils.GetString
        /// against the resource manager passed to Init.
        /// </summary>
        private static class Strings
        {
            public const string PatternwWindowTitle = "PATTERN_WINDOW_TITLE";
            public const string FollowingPattern = "PATTERN_WINDOW_FollowingPattern";
            public const string RegexExplanation = "PATTERN_WINDOW_REGEX_Explanation";
            public const string MinOccurences = "PATTERN_WINDOW_MinimumTotalWeight";
            public const string PatternRuleNameAlreadyUsed = "PATTERN_WINDOW_PatternRuleNameAlreadyUsed";
            public const string PatternRuleNameAlreadyUsedCaption = "PATTERN_WINDOW_PatternRuleNameAlreadyUsedCaption";
            public const string PatternRuleNameInvalid = "PATTERN_WINDOW_PatternRuleNameInvalid";
            public const string PatternRuleNameInvalidCaption = "PATTERN_WINDOW_PatternRuleNameInvalidCaption";
            public const string Test = "Test";
            public const string OK = "OK";
            public const string CANCEL = "Cancel";
            public const string UntitledStr = "UntitledStr";
            public const string LabelAdditionalVerification = "PATTERN_WINDOW_AdditionalVerification";
            public const string AdditionalVerificationOptionNone = "PATTERN_WINDOW_AdditionalVerification_Option_None";
        }

        #endregion

        /// <summary>
        /// The predicate being edited; OK replaces it with the predicate built from the committed
        /// tree, which Predicate exposes.
        /// </summary>
        private TokenPredicate tokenPred_;
        private IPolicyManager policyMgr_;
        private ResourceManager resourceManager_;
        /// <summary>
        /// The single pattern item whose Value holds the regex text; on OK its Definition becomes
        /// the rule's only dictionary.
        /// </summary>
        private DefItem partternDefItem_;
        /// <summary>
        /// hasName_ and hasPattern_ are updated by their change handlers, and OK is enabled only
        /// while both are true.
        /// </summary>
        private bool hasName_;
        private bool hasPattern_;
        /// <summary>
        /// When set, the next FormClosing is cancelled and the flag cleared, so it vetoes exactly
        /// one close; typing in the pattern box or calling Localize clears it.
        /// </summary>
        private bool dontExit_;
        /// <summary>
        /// True for built-in predicates; Init disables the editors and OK then just closes without
        /// committing.
        /// </summary>
        private bool readOnly_;
        private string additionalVerificationOptionNone_;
        /// <summary>
        /// Maps a verifier combo index to its verifier; keys start at 1 because index 0 is the None
        /// entry.
        /// </summary>
        private Dictionary<int, TokenizationRule.TokenVerifier> verifiersNamesTable_;

        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Form;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel subButtonsPanel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonCancel_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton buttonHelp_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_BottonButtons;
        private Caltavex.UI.Common.Controls.Layout.LayoutXPButton buttonOK_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel layoutDummyLabel_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel panelCenter;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_Center;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelEnterPattern_;
        private Xceed.Editors.WinTextBox textboxPattern_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelRegexExplanation_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutTest_;
        private Caltavex.UI.Common.Controls.XP.XpButton buttonTest_;
        private Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox upDownMinWeight_;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelMinWeight_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout GB_AdditinalButtons;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelSubButtonDummy;
        private Caltavex.UI.Common.Controls.Layout.LayoutLabel labelDummyAdditionalButtons_;
        private BasicRuleDetails ruleDtls_;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel pnlAdditionalVerification;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private Caltavex.UI.Common.Controls.Layout.LayoutComboBox cmbAdditionalVerfication;
        private Xceed.Editors.WinButton dropDownButton1;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel lblAdditionalVerification;

        /// <summary>
        /// Name at load time, used for the window title and by IsNewName_ to skip the uniqueness
        /// check when the name is unchanged.
        /// </summary>
        private string originalName_ = string.Empty;

        /// <summary>
        /// Builds the controls only; Init must run before the dialog is shown, since it supplies
        /// the policy manager and resource manager.
        /// </summary>
        public PatternModifier()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Also captures the localized None text, which InitVerifiersComboBox_ reads, so this must
		/// run before the combo is filled.
		/// </summary>
		public void Localize()
		{
            dontExit_ = false;
			Font = LocalizationUtils.NormalFont;
			labelEnterPattern_.Text = LocalizationUtils.GetString(resourceManager_,Strings.FollowingPattern);
            labelRegexExplanation_.Text = LocalizationUtils.GetString(resourceManager_, Strings.RegexExplanation);
            this.labelMinWeight_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.MinOccurences);
            buttonOK_.Text = LocalizationUtils.GetString(resourceManager_, Strings.OK);
			buttonCancel_.Text = LocalizationUtils.GetString(resourceManager_,Strings.CANCEL);
            this.buttonTest_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.Test);

            this.lblAdditionalVerification.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.LabelAdditionalVerification);
            this.additionalVerificationOptionNone_ = LocalizationUtils.GetString(this.resourceManager_, Strings.AdditionalVerificationOptionNone);
        }

        void IDisposable.Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// With pred null a new rule and predicate are created and the combo starts on None.
        /// Otherwise pred must be a token predicate whose first dictionary holds exactly one item.
        /// Any other predicate type throws SOperationAbortedException, and zero or several items
        /// throw ArgumentException.
        /// </summary>
        public void Init(IPolicyManager pm, ResourceManager rm, BasePredicate pred, object AdditionalInfo)
        {
            this.resourceManager_ = rm;
            policyMgr_ = pm;
            PolicyDefinition def = null;
            this.Localize();

            // Runs after Localize so the None item gets its localized text, and before the
            // verifier lookup below, which reads verifiersNamesTable_.
            this.InitVerifiersComboBox_();
            if (pred == null) // offline mode only
            {
                readOnly_ = false;
                def = PolicyDefinition.CreateOfflineDefinition(false);
                var r = DlpPolicyUtils.CreateNewTokenizationRule(policyMgr_);
                r.SearchType = TokenizationRule.SearchTypes.SearchByDictionary;
                this.tokenPred_ = DlpPolicyUtils.CreateNewTokenPredicate(policyMgr_);
                this.tokenPred_.TokenRule = r;

                // Fresh, not yet committed pattern item; the OK handler fills its Value from the
                // text box.
                partternDefItem_ = def.GenerateDefItem(String.Empty, "1", string.Empty);
                cmbAdditionalVerfication.SelectedIndex = 0;
                this.originalName_ = LocalizationUtils.GetString(this.resourceManager_, Strings.UntitledStr);
            }
            else
            {
                if (pred.Type != PredicateTypes.Token) 
                    throw new SOperationAbortedException(Errors.UnexpectedDefinitionError, "Form was loaded with an invlid predicate (not token): {0}", pred.Id);

                readOnly_ = pred.BuiltIn;

                bool hasMore;
                uint offset;
                tokenPred_ = (TokenPredicate)pred;
                this.originalName_ = this.tokenPred_.Name;
                // Requests a chunk of 2 so a second item, if any, shows up and the single-pattern
                // check below can reject it.
                IList<DefItem> defs = policyMgr_.GetAllDefItemsFirstChunk(tokenPred_.TokenRule.GetDictionary(0).Id, 2, null, out hasMore,out offset, out def);

                if (defs.Count == 0)
                {
                    throw new ArgumentException("Empty definition is not supported");
                }
                else if (defs.Count > 1)
                {
                    throw new ArgumentException("Dialog is designed for a single pattern");
                }

                partternDefItem_ = defs[0];
                textboxPattern_.TextBoxArea.Text = partternDefItem_.Value;
                this.upDownMinWeight_.Value = this.tokenPred_.MinWeight;

                if (tokenPred_.TokenRule.TokenVerifer != null)
                {
                    // Starts at 1 to match the keys given in InitVerifiersComboBox_; the verifier
                    // is matched by DisplayNameKey, and if nothing matches the combo selection is
                    // left unchanged.
                    int selectedItemIndex = 1;
                    foreach (TokenizationRule.TokenVerifier verifierItem in this.verifiersNamesTable_.Values)
                    {
                        if (verifierItem.DisplayNameKey.Equals(tokenPred_.TokenRule.TokenVerifer.DisplayNameKey))
                        {
                            this.cmbAdditionalVerfication.SelectedIndex = selectedItemIndex;
                            break;
                        }
                        selectedItemIndex++;
                    }

                }
            }

            this.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.PatternwWindowTitle, this.originalName_);

            ruleDtls_.InitDetails(tokenPred_.ToDefItem());
            ruleDtls_.OnRuleNameChanged += new BasicRuleDetails.RuleNameChangedHandler(ruleDtls_OnRuleNameChanged_);
            // Called once directly so hasName_ reflects the loaded name before the user types
            // anything.
            ruleDtls_OnRuleNameChanged_(tokenPred_.Name);

            if (readOnly_)
            {
                ruleDtls_.Enabled = false;
                textboxPattern_.Enabled = false;
                this.upDownMinWeight_.Enabled = false;
                this.cmbAdditionalVerfication.Enabled = false;
            }
        }

        /// <summary>
        /// Set-only pass-through to the help button's topic.
        /// </summary>
        public string HelpTopic
        {
            set { buttonHelp_.HelpTopic = value; }
        }

        #region Callbacks & Event Handlers
		/// <summary>
		/// An empty name disables OK; whitespace-only names still count as present here.
		/// </summary>
		private void ruleDtls_OnRuleNameChanged_(string ruleName)
		{
			hasName_ = ruleName != String.Empty;
			buttonOK_.Enabled = hasName_ && hasPattern_;
		}

        /// <summary>
        /// Loads every tokenization verifier in pages of 100, reading the first page and then
        /// further pages by an increasing chunk index while hasMore is set. The None item adds two
        /// row heights and each verifier one, so with 3 verifiers and ItemHeight 16 the drop-down
        /// is 2*16 + 3*16 = 80 pixels high.
        /// </summary>
        private void InitVerifiersComboBox_()
        {
            bool hasMore;
            PolicyDefinition def;
            uint offset;

            List<DefItem> avaliableVerifiersDefItems = new List<DefItem>();
            IList<DefItem> defs = policyMgr_.GetAllDefItemsFirstChunk(ReservedDefinitions.ReservedAPIs_Tokenization, 100, null, out hasMore, out offset, out def);
            avaliableVerifiersDefItems.AddRange(defs);
            if (hasMore)
            {
                uint retChunkOffset = 1;
                while (hasMore)
                {
                    defs = policyMgr_.GetAllDefItems(def, 100, retChunkOffset, offset, true, null, out hasMore);
                    avaliableVerifiersDefItems.AddRange(defs);
                    retChunkOffset++;

                }
            }
            
            int dropDownHeight = 0;

            ComboBoxItem noneItem = new ComboBoxItem(new object[] { this.additionalVerificationOptionNone_ });
            this.cmbAdditionalVerfication.Items.Add(noneItem);
            dropDownHeight += 2 * this.cmbAdditionalVerfication.ItemHeight;

            this.verifiersNamesTable_ = new Dictionary<int, TokenizationRule.TokenVerifier>();
            int i = 1;
            foreach (DefItem item in avaliableVerifiersDefItems)
            {
                TokenizationRule.TokenVerifier newVerifier = new TokenizationRule.TokenVerifier(item);
                string verifierName = LocalizationUtils.GetString(this.resourceManager_, newVerifier.DisplayNameKey);

                //Item number starts from 1 due to the NONE item
                this.verifiersNamesTable_.Add(i, newVerifier);

                ComboBoxItem cbItem = new ComboBoxItem(new object[] { verifierName });
                this.cmbAdditionalVerfication.Items.Add(cbItem);
                dropDownHeight += this.cmbAdditionalVerfication.ItemHeight;
                i++;
            }

            this.cmbAdditionalVerfication.DropDownSize = new Size(this.cmbAdditionalVerfication.DropDownSize.Width, dropDownHeight);
        }

        /// <summary>
        /// A predicate without an Id has never been committed, so its name is always treated as
        /// new.
        /// </summary>
        private bool IsNewName_(string name)
        {
            return (tokenPred_.Id == null || name != this.originalName_);
        }

		/// <summary>
		/// DialogResult is reset first so the validation exits below leave the dialog open. The
		/// name must be unused among both user-defined patterns and dictionaries and must pass
		/// IsValidDefName. Only then are the rule details, pattern text, weight, regex provider and
		/// verifier written into tokenPred_. BeforeSave handlers run before the commit and can
		/// still change the predicate.
		/// </summary>
		private void buttonOK_Click_(object sender, EventArgs e)
		{
			DialogResult = DialogResult.None;
			if (readOnly_)
			{
				Close();
				return;
			}

			try
			{
				// Check if the new name is already being used (not relevant if it is the same name as BEFORE this edit).
				if (IsNewName_(ruleDtls_.RuleName))
				{
					if (policyMgr_.IsItemNameUsed(ReservedDefinitions.UserDefined_TokenizationPatterns, ruleDtls_.RuleName)
                        || policyMgr_.IsItemNameUsed(ReservedDefinitions.UserDefined_TokenizationDictionaries, ruleDtls_.RuleName))
					{
						string msg = LocalizationUtils.GetString(resourceManager_,
							Strings.PatternRuleNameAlreadyUsed);
						string caption = LocalizationUtils.GetString(resourceManager_,
							Strings.PatternRuleNameAlreadyUsedCaption);
						MessageBox.Show(this, msg, caption);

						return;
					}
				}

				// Check if the new name is a valid name for a rule.
				if (!policyMgr_.IsValidDefName(ruleDtls_.RuleName))
				{
					string msg = LocalizationUtils.GetString(resourceManager_,
						Strings.PatternRuleNameInvalid);
					string caption = LocalizationUtils.GetString(resourceManager_,
						Strings.PatternRuleNameInvalidCaption);
					MessageBox.Show(this, msg, caption);

					return;
				}

				// Set rule name & rule description.
				ruleDtls_.CommitChanges(tokenPred_.ToDefItem());
				

				// Update the properties of the actual pattern object.
				tokenPred_.TokenRule.SearchProviderArgs = TokenizationRule.CountRepeatsArg + '=' + TokenizationRule.SearchArgsYes; 
                // The text is stored unchanged; the TextChanged handler trims only when deciding
                // whether OK is enabled.
                partternDefItem_.Value = textboxPattern_.TextBoxArea.Text;
                
                // Set pattern weight
			    tokenPred_.MinWeight = (int)this.upDownMinWeight_.Value;
			    
                // Get rid of existing dictionaries that previously used.
				tokenPred_.TokenRule.ClearDictionaries();
                // The earlier dictionaries were cleared just above, so the rule ends with this
                // pattern's definition as its only dictionary.
                tokenPred_.TokenRule.AddDictionary(partternDefItem_.Definition);
				tokenPred_.TokenRule.SearchProviderId = TokenizationRule.RegexSearchProvider;
				tokenPred_.TokenRule.SearchType = TokenizationRule.SearchTypes.SearchByPattern;

                // Index 0 is None, which removes any verifier; other indices map directly to keys
                // in verifiersNamesTable_.
                if (this.cmbAdditionalVerfication.SelectedIndex > 0)
                {
                    tokenPred_.TokenRule.TokenVerifer = this.verifiersNamesTable_[this.cmbAdditionalVerfication.SelectedIndex];
                }
                else
                {
                    tokenPred_.TokenRule.TokenVerifer = null;   
                }
                
                tokenPred_.MinWeight = (int)this.upDownMinWeight_.Value;

			    if (this.BeforeSave != null)
			    {
			        this.BeforeSave(this, EventArgs.Empty);
			    }

				// Commit the pattern
				tokenPred_ = new TokenPredicate(policyMgr_.CommitItemTree(tokenPred_.ToDefItem(), true, true));
				DialogResult = DialogResult.OK;
				Close();
			}

			catch (SOperationAbortedException soae)
			{
				// The three listed errors show a message and set dontExit_; any other error is
				// rethrown to the caller.
				switch (soae.Error)
				{
					case Errors.DefinitionNameInvalidCharacters:
						MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.PatternRuleNameInvalid));
						dontExit_ = true;
						break;
					case Errors.DefinitionNameNotUnique:
                        MessageBox.Show(LocalizationUtils.GetString(resourceManager_, Strings.PatternRuleNameAlreadyUsed));
						dontExit_ = true;
						break;
                    case Errors.InvalidInputData_tokenizationPatternAndVerifyInputDataFailed:
                        MessageBoxUtils.ShowError(this.resourceManager_, Errors.InvalidInputData_tokenizationPatternAndVerifyInputDataFailed);
                        dontExit_ = true;
                        break;
					default:
						throw;
				}
			}
		}

		private void buttonCancel_Click_(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Before OK this is the loaded or newly built, uncommitted predicate; after a successful
		/// OK it is the committed one.
		/// </summary>
		public BasePredicate Predicate
		{
			get 
			{
				return tokenPred_;
			}
		}

		/// <summary>
		/// Trimmed so that a pattern of only spaces or newlines keeps OK disabled.
		/// </summary>
		private void textboxPattern_TextBoxArea_TextChanged_(object sender, EventArgs e)
		{
			hasPattern_ = textboxPattern_.TextBoxArea.Text.Trim() != String.Empty;
			buttonOK_.Enabled = hasName_ && hasPattern_;
			dontExit_ = false;
		}

		/// <summary>
		/// Consumes dontExit_: cancels this close and clears the flag so that a later close goes
		/// through.
		/// </summary>
		private void PatternModifier_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (dontExit_)
			{
				e.Cancel = true;
				dontExit_ = false;
			}
		}

        /// <summary>
        /// Raised on OK after the predicate has been updated and before CommitItemTree.
        /// </summary>
        public event EventHandler BeforeSave;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Explicit implementation so callers holding IPredicateForm open the form modally.
        /// </summary>
        DialogResult IPredicateForm.ShowDialog()
        {
            return ShowDialog();
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout built from nested grid-bag panels. Cancel carries DialogResult.Cancel
        /// and is the form's CancelButton, while OK is the AcceptButton and its click handler
        /// decides the result. The Test button is hidden and disabled, the weight box allows 1 to
        /// 9999999, and FormClosing is wired to the dontExit_ check.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PatternModifier));
            this.GB_Form = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.subButtonsPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.labelSubButtonDummy = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.buttonCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.buttonHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.buttonOK_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.layoutDummyLabel_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.panelCenter = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.pnlAdditionalVerification = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.cmbAdditionalVerfication = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.dropDownButton1 = new Xceed.Editors.WinButton();
            this.lblAdditionalVerification = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.ruleDtls_ = new BasicRuleDetails();
            this.layoutTest_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.labelDummyAdditionalButtons_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.upDownMinWeight_ = new Caltavex.UI.Common.Controls.Layout.LayoutUpDownBox();
            this.labelMinWeight_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.buttonTest_ = new Caltavex.UI.Common.Controls.XP.XpButton();
            this.labelRegexExplanation_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.textboxPattern_ = new Xceed.Editors.WinTextBox();
            this.labelEnterPattern_ = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this.GB_BottonButtons = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GB_Center = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.GB_AdditinalButtons = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).BeginInit();
            this.subButtonsPanel_.SuspendLayout();
            this.panelCenter.SuspendLayout();
            this.pnlAdditionalVerification.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAdditionalVerfication)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAdditionalVerfication.DropDownControl)).BeginInit();
            this.cmbAdditionalVerfication.SuspendLayout();
            this.layoutTest_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textboxPattern_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_BottonButtons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Center)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_AdditinalButtons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // GB_Form
            // 
            this.GB_Form.ContainerControl = this;
            // 
            // subButtonsPanel_
            // 
            this.GB_Form.SetConstraints(this.subButtonsPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 5), 0, 0, false));
            this.subButtonsPanel_.Controls.Add(this.labelSubButtonDummy);
            this.subButtonsPanel_.Controls.Add(this.buttonCancel_);
            this.subButtonsPanel_.Controls.Add(this.buttonHelp_);
            this.subButtonsPanel_.Controls.Add(this.buttonOK_);
            this.subButtonsPanel_.Controls.Add(this.layoutDummyLabel_);
            this.subButtonsPanel_.Location = new System.Drawing.Point(8, 428);
            this.GB_Form.SetMinimumSize(this.subButtonsPanel_, new System.Drawing.Size(665, 33));
            this.subButtonsPanel_.Name = "_subButtonsPanel";
            this.subButtonsPanel_.PreferredSize = new System.Drawing.Size(665, 33);
            this.GB_Form.SetPreferredSize(this.subButtonsPanel_, new System.Drawing.Size(665, 33));
            this.subButtonsPanel_.Size = new System.Drawing.Size(665, 33);
            this.subButtonsPanel_.TabIndex = 4;
            this.subButtonsPanel_.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // labelSubButtonDummy
            // 
            this.labelSubButtonDummy.AutoSize = true;
            this.GB_BottonButtons.SetConstraints(this.labelSubButtonDummy, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelSubButtonDummy.Location = new System.Drawing.Point(22, 9);
            this.GB_BottonButtons.SetMinimumSize(this.labelSubButtonDummy, new System.Drawing.Size(0, 13));
            this.labelSubButtonDummy.Name = "labelSubButtonDummy";
            this.GB_BottonButtons.SetPreferredSize(this.labelSubButtonDummy, new System.Drawing.Size(0, 13));
            this.labelSubButtonDummy.Size = new System.Drawing.Size(0, 13);
            this.labelSubButtonDummy.TabIndex = 4;
            // 
            // buttonCancel_
            // 
            this.buttonCancel_.AutoSize = true;
            this.GB_BottonButtons.SetConstraints(this.buttonCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel_.HGap = 15;
            this.buttonCancel_.Location = new System.Drawing.Point(593, 4);
            this.buttonCancel_.Name = "_buttonCancel";
            this.buttonCancel_.Size = new System.Drawing.Size(72, 24);
            this.buttonCancel_.TabIndex = 0;
            this.buttonCancel_.Text = "Cancel";
            this.buttonCancel_.UIStyle = Xceed.UI.UIStyle.System;
            this.buttonCancel_.Click += new System.EventHandler(this.buttonCancel_Click_);
            // 
            // buttonHelp_
            // 
            this.GB_BottonButtons.SetConstraints(this.buttonHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonHelp_.Disable = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Disable")));
            this.buttonHelp_.HelpTopic = "HelpTopics_General_Base";
            this.buttonHelp_.Location = new System.Drawing.Point(0, 5);
            this.buttonHelp_.MouseOver = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.MouseOver")));
            this.buttonHelp_.Name = "_buttonHelp";
            this.buttonHelp_.Normal = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Normal")));
            this.buttonHelp_.Pressed = false;
            this.buttonHelp_.Selected = ((System.Drawing.Image)(resources.GetObject("_buttonHelp.Selected")));
            this.buttonHelp_.Size = new System.Drawing.Size(22, 22);
            this.buttonHelp_.TabIndex = 2;
            // 
            // buttonOK_
            // 
            this.buttonOK_.AutoSize = true;
            this.GB_BottonButtons.SetConstraints(this.buttonOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonOK_.HGap = 15;
            this.buttonOK_.Location = new System.Drawing.Point(543, 4);
            this.buttonOK_.Name = "_buttonOK";
            this.buttonOK_.Size = new System.Drawing.Size(50, 24);
            this.buttonOK_.TabIndex = 1;
            this.buttonOK_.Text = "OK";
            this.buttonOK_.UIStyle = Xceed.UI.UIStyle.System;
            this.buttonOK_.Click += new System.EventHandler(this.buttonOK_Click_);
            // 
            // layoutDummyLabel_
            // 
            this.layoutDummyLabel_.AutoSize = true;
            this.GB_BottonButtons.SetConstraints(this.layoutDummyLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.layoutDummyLabel_.Location = new System.Drawing.Point(22, 9);
            this.GB_BottonButtons.SetMinimumSize(this.layoutDummyLabel_, new System.Drawing.Size(0, 13));
            this.layoutDummyLabel_.Name = "_layoutDummyLabel";
            this.GB_BottonButtons.SetPreferredSize(this.layoutDummyLabel_, new System.Drawing.Size(0, 13));
            this.layoutDummyLabel_.Size = new System.Drawing.Size(0, 13);
            this.layoutDummyLabel_.TabIndex = 3;
            // 
            // panelCenter
            // 
            this.GB_Form.SetConstraints(this.panelCenter, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(5, 5, 5, 0), 0, 0, false));
            this.panelCenter.Controls.Add(this.pnlAdditionalVerification);
            this.panelCenter.Controls.Add(this.ruleDtls_);
            this.panelCenter.Controls.Add(this.layoutTest_);
            this.panelCenter.Controls.Add(this.labelRegexExplanation_);
            this.panelCenter.Controls.Add(this.textboxPattern_);
            this.panelCenter.Controls.Add(this.labelEnterPattern_);
            this.panelCenter.Location = new System.Drawing.Point(5, 5);
            this.GB_Form.SetMinimumSize(this.panelCenter, new System.Drawing.Size(671, 423));
            this.panelCenter.Name = "panelCenter";
            this.panelCenter.PreferredSize = new System.Drawing.Size(671, 423);
            this.GB_Form.SetPreferredSize(this.panelCenter, new System.Drawing.Size(671, 423));
            this.panelCenter.Size = new System.Drawing.Size(671, 423);
            this.panelCenter.TabIndex = 5;
            // 
            // pnlAdditionalVerification
            // 
            this.GB_Center.SetConstraints(this.pnlAdditionalVerification, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 6, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 2), 0, 0, false));
            this.pnlAdditionalVerification.Controls.Add(this.cmbAdditionalVerfication);
            this.pnlAdditionalVerification.Controls.Add(this.lblAdditionalVerification);
            this.pnlAdditionalVerification.Location = new System.Drawing.Point(8, 322);
            this.GB_Center.SetMinimumSize(this.pnlAdditionalVerification, new System.Drawing.Size(655, 34));
            this.pnlAdditionalVerification.Name = "pnlAdditionalVerification";
            this.GB_Center.SetPreferredSize(this.pnlAdditionalVerification, new System.Drawing.Size(655, 34));
            this.pnlAdditionalVerification.PreferredSize = new System.Drawing.Size(655, 34);
            this.pnlAdditionalVerification.Size = new System.Drawing.Size(655, 34);
            this.pnlAdditionalVerification.TabIndex = 13;
            // 
            // cmbAdditionalVerfication
            // 
            this.cmbAdditionalVerfication.AllowFreeText = false;
            this.cmbAdditionalVerfication.AutosizeColumn = 0;
            this.cmbAdditionalVerfication.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.gridBagLayout1.SetConstraints(this.cmbAdditionalVerfication, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.cmbAdditionalVerfication.Controls.Add(this.dropDownButton1);
            this.cmbAdditionalVerfication.DropDownButton = this.dropDownButton1;
            this.cmbAdditionalVerfication.DropDownControl.TabIndex = 0;
            this.cmbAdditionalVerfication.DropDownResizable = false;
            this.cmbAdditionalVerfication.Location = new System.Drawing.Point(131, 7);
            this.cmbAdditionalVerfication.Name = "cmbAdditionalVerfication";
            this.cmbAdditionalVerfication.Size = new System.Drawing.Size(313, 20);
            this.cmbAdditionalVerfication.TabIndex = 1;
            this.cmbAdditionalVerfication.TextBoxArea.HideCaret = true;
            this.cmbAdditionalVerfication.TextBoxArea.Name = "";
            this.cmbAdditionalVerfication.TextBoxArea.ReadOnly = true;
            this.cmbAdditionalVerfication.TextBoxArea.TabIndex = 0;
            this.cmbAdditionalVerfication.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // dropDownButton1
            // 
            this.dropDownButton1.BackColor = System.Drawing.SystemColors.Control;
            this.dropDownButton1.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Combo, Xceed.Editors.ButtonImageType.ScrollDown);
            this.dropDownButton1.CanSelect = false;
            this.dropDownButton1.CausesValidation = false;
            this.dropDownButton1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dropDownButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.dropDownButton1.Location = new System.Drawing.Point(295, 0);
            this.dropDownButton1.Name = "dropDownButton1";
            this.dropDownButton1.Size = new System.Drawing.Size(16, 18);
            this.dropDownButton1.TabIndex = 1;
            this.dropDownButton1.UIStyle = Xceed.UI.UIStyle.System;
            // 
            // lblAdditionalVerification
            // 
            this.lblAdditionalVerification.AutoSize = true;
            this.gridBagLayout1.SetConstraints(this.lblAdditionalVerification, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 0), 0, 0, false));
            this.lblAdditionalVerification.Location = new System.Drawing.Point(0, 7);
            this.lblAdditionalVerification.Name = "lblAdditionalVerification";
            this.lblAdditionalVerification.Size = new System.Drawing.Size(111, 13);
            this.lblAdditionalVerification.TabIndex = 0;
            this.lblAdditionalVerification.Text = "Additional Verification:";
            // 
            // ruleDtls_
            // 
            this.ruleDtls_.AutoSize = true;
            this.ruleDtls_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ruleDtls_.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this.GB_Center.SetConstraints(this.ruleDtls_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(8, 8, 8, 8), 0, 0, false));
            this.ruleDtls_.Font = new System.Drawing.Font("Verdana", 8.25F);
            this.ruleDtls_.Location = new System.Drawing.Point(8, 8);
            this.ruleDtls_.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.GB_Center.SetMinimumSize(this.ruleDtls_, new System.Drawing.Size(671, 61));
            this.ruleDtls_.Name = "_ruleDtls";
            this.GB_Center.SetPreferredSize(this.ruleDtls_, new System.Drawing.Size(671, 61));
            this.ruleDtls_.RuleDescription = "";
            this.ruleDtls_.RuleName = "";
            this.ruleDtls_.Size = new System.Drawing.Size(663, 70);
            this.ruleDtls_.TabIndex = 12;
            // 
            // layoutTest_
            // 
            this.GB_Center.SetConstraints(this.layoutTest_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 7, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 15), 0, 0, false));
            this.layoutTest_.Controls.Add(this.labelDummyAdditionalButtons_);
            this.layoutTest_.Controls.Add(this.upDownMinWeight_);
            this.layoutTest_.Controls.Add(this.labelMinWeight_);
            this.layoutTest_.Controls.Add(this.buttonTest_);
            this.layoutTest_.Location = new System.Drawing.Point(8, 358);
            this.GB_Center.SetMinimumSize(this.layoutTest_, new System.Drawing.Size(655, 50));
            this.layoutTest_.Name = "_layoutTest";
            this.GB_Center.SetPreferredSize(this.layoutTest_, new System.Drawing.Size(655, 50));
            this.layoutTest_.PreferredSize = new System.Drawing.Size(655, 50);
            this.layoutTest_.Size = new System.Drawing.Size(655, 50);
            this.layoutTest_.TabIndex = 11;
            // 
            // labelDummyAdditionalButtons_
            // 
            this.labelDummyAdditionalButtons_.AutoSize = true;
            this.GB_AdditinalButtons.SetConstraints(this.labelDummyAdditionalButtons_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelDummyAdditionalButtons_.Location = new System.Drawing.Point(198, 7);
            this.GB_AdditinalButtons.SetMinimumSize(this.labelDummyAdditionalButtons_, new System.Drawing.Size(0, 13));
            this.labelDummyAdditionalButtons_.Name = "_labelDummyAdditionalButtons";
            this.GB_AdditinalButtons.SetPreferredSize(this.labelDummyAdditionalButtons_, new System.Drawing.Size(0, 13));
            this.labelDummyAdditionalButtons_.Size = new System.Drawing.Size(0, 13);
            this.labelDummyAdditionalButtons_.TabIndex = 10;
            // 
            // upDownMinWeight_
            // 
            this.upDownMinWeight_.BackColor = System.Drawing.Color.White;
            this.GB_AdditinalButtons.SetConstraints(this.upDownMinWeight_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.upDownMinWeight_.EnableUnlimited = false;
            this.upDownMinWeight_.Location = new System.Drawing.Point(157, 4);
            this.upDownMinWeight_.Max = ((long)(9999999));
            this.upDownMinWeight_.Min = ((long)(1));
            this.upDownMinWeight_.Name = "_upDownMinWeight";
            this.upDownMinWeight_.Size = new System.Drawing.Size(41, 19);
            this.upDownMinWeight_.TabIndex = 9;
            this.upDownMinWeight_.UnlimitedText = "unlimited";
            this.upDownMinWeight_.Value = ((long)(1));
            // 
            // labelMinWeight_
            // 
            this.labelMinWeight_.AutoSize = true;
            this.GB_AdditinalButtons.SetConstraints(this.labelMinWeight_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.labelMinWeight_.Location = new System.Drawing.Point(0, 7);
            this.labelMinWeight_.Name = "_labelMinWeight";
            this.labelMinWeight_.Size = new System.Drawing.Size(157, 13);
            this.labelMinWeight_.TabIndex = 8;
            this.labelMinWeight_.Text = "Minimum number of occurences";
            // 
            // buttonTest_
            // 
            this.buttonTest_.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.GB_AdditinalButtons.SetConstraints(this.buttonTest_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.buttonTest_.Enabled = false;
            this.buttonTest_.Location = new System.Drawing.Point(582, 23);
            this.buttonTest_.Name = "_buttonTest";
            this.buttonTest_.Size = new System.Drawing.Size(72, 22);
            this.buttonTest_.TabIndex = 0;
            this.buttonTest_.Text = "Test";
            this.buttonTest_.UseVisualStyleBackColor = true;
            this.buttonTest_.Visible = false;
            // 
            // labelRegexExplanation_
            // 
            this.labelRegexExplanation_.AutoSize = true;
            this.GB_Center.SetConstraints(this.labelRegexExplanation_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 20), 0, 0, false));
            this.labelRegexExplanation_.Location = new System.Drawing.Point(8, 289);
            this.GB_Center.SetMinimumSize(this.labelRegexExplanation_, new System.Drawing.Size(224, 13));
            this.labelRegexExplanation_.Name = "_labelRegexExplanation";
            this.GB_Center.SetPreferredSize(this.labelRegexExplanation_, new System.Drawing.Size(224, 13));
            this.labelRegexExplanation_.Size = new System.Drawing.Size(224, 13);
            this.labelRegexExplanation_.TabIndex = 10;
            this.labelRegexExplanation_.Text = "Explanation on REGEX. bla bla bla bla bla bla";
            // 
            // textboxPattern_
            // 
            this.GB_Center.SetConstraints(this.textboxPattern_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(8, 8, 8, 8), 0, 0, false));
            this.textboxPattern_.DropDownButton = null;
            this.textboxPattern_.Location = new System.Drawing.Point(8, 114);
            this.GB_Center.SetMinimumSize(this.textboxPattern_, new System.Drawing.Size(511, 213));
            this.textboxPattern_.Name = "_textboxPattern";
            this.GB_Center.SetPreferredSize(this.textboxPattern_, new System.Drawing.Size(511, 213));
            this.textboxPattern_.Size = new System.Drawing.Size(655, 167);
            this.textboxPattern_.TabIndex = 9;
            this.textboxPattern_.TextBoxArea.AcceptsReturn = true;
            this.textboxPattern_.TextBoxArea.Multiline = true;
            this.textboxPattern_.TextBoxArea.Name = "";
            this.textboxPattern_.TextBoxArea.TabIndex = 0;
            this.textboxPattern_.TextBoxArea.TextChanged += new System.EventHandler(this.textboxPattern_TextBoxArea_TextChanged_);
            // 
            // labelEnterPattern_
            // 
            this.labelEnterPattern_.AutoSize = true;
            this.GB_Center.SetConstraints(this.labelEnterPattern_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 2, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(8, 8, 8, 8), 0, 0, false));
            this.labelEnterPattern_.Location = new System.Drawing.Point(8, 85);
            this.GB_Center.SetMinimumSize(this.labelEnterPattern_, new System.Drawing.Size(287, 13));
            this.labelEnterPattern_.Name = "_labelEnterPattern";
            this.GB_Center.SetPreferredSize(this.labelEnterPattern_, new System.Drawing.Size(287, 13));
            this.labelEnterPattern_.Size = new System.Drawing.Size(287, 13);
            this.labelEnterPattern_.TabIndex = 8;
            this.labelEnterPattern_.Text = "Match this role with data that contains the following pattern:";
            // 
            // GB_BottonButtons
            // 
            this.GB_BottonButtons.ContainerControl = this.subButtonsPanel_;
            // 
            // GB_Center
            // 
            this.GB_Center.ContainerControl = this.panelCenter;
            // 
            // GB_AdditinalButtons
            // 
            this.GB_AdditinalButtons.ContainerControl = this.layoutTest_;
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this.pnlAdditionalVerification;
            // 
            // PatternModifier
            // 
            this.AcceptButton = this.buttonOK_;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(222, 223, 226);
            this.CancelButton = this.buttonCancel_;
            this.ClientSize = new System.Drawing.Size(681, 466);
            this.Controls.Add(this.panelCenter);
            this.Controls.Add(this.subButtonsPanel_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 150);
            this.Name = "PatternModifier";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Data Control Policy";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PatternModifier_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.GB_Form)).EndInit();
            this.subButtonsPanel_.ResumeLayout(false);
            this.subButtonsPanel_.PerformLayout();
            this.panelCenter.ResumeLayout(false);
            this.panelCenter.PerformLayout();
            this.pnlAdditionalVerification.ResumeLayout(false);
            this.pnlAdditionalVerification.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAdditionalVerfication.DropDownControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cmbAdditionalVerfication)).EndInit();
            this.cmbAdditionalVerfication.ResumeLayout(false);
            this.layoutTest_.ResumeLayout(false);
            this.layoutTest_.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textboxPattern_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_BottonButtons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_Center)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GB_AdditinalButtons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
	}
	#endregion
}
