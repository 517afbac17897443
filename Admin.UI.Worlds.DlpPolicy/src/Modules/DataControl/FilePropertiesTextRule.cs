/*
 * A Windows Forms dialog for creating, editing or viewing a file-properties text rule, which is a
 * ContextPredicate whose words are kept in a FreeTextEditor bound to a policy definition. For
 * editing, Init either builds a new predicate from the FilePropertiesContext metadata with a fresh
 * offline definition, or takes an existing one; it then localizes the form, fills the rule details
 * and the editor, and hooks change events. Changes to the rule name or the word count re-evaluate
 * the OK button. On OK, _ApplyChanges validates the name through the policy manager, commits the
 * details, raises BeforeSave, commits the item tree and replaces the held predicate with the
 * committed one, which Predicate then returns.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using Syncfusion.Windows.Forms.Tools;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	/// <summary>
	/// This form is used for defining a FilePropertiesTextRule
	/// </summary>
    public class FilePropertiesTextRule : System.Windows.Forms.Form, IPredicateForm
	{
		#region Fields

        /// <summary>
        /// Name the rule had when the dialog opened, or the localized "untitled" text for a new
        /// rule; _IsNewName compares against it.
        /// </summary>
        private string _originalName = string.Empty;
		/// <summary>
		/// True only when Init received no predicate; it decides whether built-in rules are locked
		/// and whether _policyDef is attached on save.
		/// </summary>
		private bool _isNew;
		/// <summary>
		/// For a new rule, an offline definition that the editor fills and that is attached to the
		/// predicate only in _ApplyChanges; for an existing rule, the predicate's own
		/// ParameterValuesDefinition.
		/// </summary>
		private PolicyDefinition _policyDef;
		private ContextPredicate _contextPred;
		private ResourceManager _resourceManager;
		private IPolicyManager _policyMgr;
        /// <summary>
        /// Context parameter text; it selects the resource keys for the explanation label and the
        /// editor scenario.
        /// </summary>
        private string _contextParam;

        private System.ComponentModel.IContainer components;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlButtonsPanel;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _mainGridBagLayout;
        private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel _explanationLabel;
        private BasicRuleDetails _basicRuleDetails;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel _pnlRightHolder;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout1;
        private Caltavex.UI.Common.Controls.XP.XpButton _btnOK;
        private Caltavex.UI.Common.Controls.Layout.LayoutPanel layoutPanel1;
        private Caltavex.UI.Common.Controls.XP.XpButton _btnCancel;
        private Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.FreeTextEditor _textItems;
        private Caltavex.UI.Common.Controls.Basic.HelpButton _helpButton;

		#endregion Fields

		#region Constructor

		public FilePropertiesTextRule()
		{
			// Only builds the controls; the rule fields stay unset until one of the other entry
			// points runs.
			InitializeComponent();
		}

		/// <summary>
		/// For viewing only
		/// </summary>
		public FilePropertiesTextRule(ResourceManager resourceManager, ContextPredicate contextPred)
			: this()
		{
			// The predicate is stored before _Localize runs; this path sets no policy manager and
			// only fills the name and description fields.
			_contextPred = contextPred;
			_resourceManager = resourceManager;
			_Localize();
			_basicRuleDetails.InitDetails(_contextPred.ToDefItem());
		}

		#endregion Constructor

		#region Public Methods

        /// <summary>
        /// For editing only
        /// </summary>
        /// <exception cref="ArgumentException">Is [contextPred] is not a FilePropertiesTextRule.</exception>
        public void Init(IPolicyManager policyMgr, ResourceManager resourceManager, BasePredicate contextPred, Object additionalInfo)
        {
            _policyMgr = policyMgr;
           
            // A null predicate means a new rule, so additionalInfo is required here, and its text
            // becomes the context parameter.
            if (contextPred == null)
            {
                _isNew = true;
                _contextParam = additionalInfo.ToString();
                PolicyDefinition strDef = _policyMgr.GetDefMetadata((uint)ReservedDefinitions.FilePropertiesContext, null);
                _contextPred = new ContextPredicate(strDef);
                _contextPred.ContextParameter = additionalInfo.ToString();
                // New rules use simple wildcard text matching combined with the flag to include
                // data from files that fit the rule.
                _contextPred.CompareMode = CompareModes.WildCardSimpleTextMatch | CompareModes.IncludeDataFromFilesThatFitTheRule;
                _policyDef = PolicyDefinition.CreateOfflineDefinition( false );
                _originalName = LocalizationUtils.GetString(resourceManager, Strings.UntitledStr);
            }
            else
            {
                _contextPred = contextPred as ContextPredicate;
                _contextParam = _contextPred.ContextParameter;
                _originalName = _contextPred.Name;
            }

            // Guards that a ContextPredicate is held before any control is filled from it.
            if (_contextPred == null)
            {
                throw new ArgumentException("contextPred");
            }

            _resourceManager = resourceManager;
            _Localize();
            _basicRuleDetails.InitDetails(_contextPred.ToDefItem());
            // Every time Init runs, the operator is forced to Contains and the predicate's values
            // are cleared, even for an existing rule.
            _contextPred.ConditionalOperator = ConditionalOperators.Contains;
            _contextPred.Values.Clear();

            // Only an existing rule reaches this, because the new-rule branch already created an
            // offline definition.
            if (_policyDef == null)
            {
                _policyDef = _contextPred.ParameterValuesDefinition;
            }

            // For a context parameter "Author", the key becomes "FilePropertiesRule_Author"; it
            // names the editor scenario, and its localized text goes into the title.
            string senrioName = Strings.FilePropertiesRulePrefix + _contextParam;
            _textItems.PolicyDefinition = _policyDef;
            _textItems.InitControl(_policyMgr, _resourceManager, senrioName);
            string keyWordDefItemName = LocalizationUtils.GetString(_resourceManager, senrioName);
            Text = LocalizationUtils.GetString(_resourceManager, Strings.FileProperties_Title, keyWordDefItemName, _originalName);

            // Disable controls if built in
            if (!_isNew && _contextPred.BuiltIn)
            {
                _DisableForm();
            }

            // The handlers are attached after the controls are filled, so the setup above doesn't
            // reach them; UpdateOkButton then sets the initial state.
            _textItems.WordCountChanged += _keywordsEditor_WordCountChanged;
            _basicRuleDetails.OnRuleNameChanged += _textboxRuleName_OnRuleNameChanged;

            UpdateOkButton();
        }

		#endregion Public Methods

		#region Implemented Interfaces

		#region IDisposable Members

		/// <summary>
		/// Explicit IDisposable forwards to Form.Dispose().
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Dispose();
		}

		#endregion IDisposable Members

		#region IPredicateForm Members

        public BasePredicate Predicate
        {
            get
            {
                // After a successful OK, this is the predicate rebuilt from the committed item,
                // not the one passed to Init.
                return _contextPred;
            }
        }

        /// <summary>
        /// Help topic to load when help button is clicked.
        /// </summary>
        public string HelpTopic
        {
            set
            {
                _helpButton.HelpTopic = value;
            }
        }

        /// <summary>
        /// Explicit interface member that forwards to the modal Form.ShowDialog.
        /// </summary>
        DialogResult IPredicateForm.ShowDialog()
        {
            return ShowDialog();
        }

        #endregion IPredicateForm Members

        #endregion Implemented Interfaces

        #region Private Methods

        private void _DisableForm()
        {
            _basicRuleDetails.Enabled = false;
            _textItems.Enabled = false;
            // With OK hidden, the Cancel button takes OK's localized text and becomes the only way
            // to close, returning Cancel.
            _btnCancel.Text = _btnOK.Text;
            _btnOK.Visible = false;
        }

        private bool _IsNewName( string name )
        {
            // A predicate without an Id counts as new whatever its name; a stored one is checked
            // only if its name changed.
            return _contextPred.Id == null || name != _originalName;
        }

        /// <summary>
        /// Validate data before saving
        /// </summary>
        /// <returns></returns>
        private bool _ValidateData()
        {
            if (_IsNewName(_basicRuleDetails.RuleName))
            {
				// The name must be free among both file-properties contexts and keyword
				// definitions.
				if ( _policyMgr.IsItemNameUsed( ReservedDefinitions.FilePropertiesContext, _basicRuleDetails.RuleName ) ||
					_policyMgr.IsItemNameUsed( ReservedDefinitions.KeywordsDefinition, _basicRuleDetails.RuleName ) )
				{
                    string msg = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesTextRule_NameAlreadyUsed);
                    string caption = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesTextRule_NameAlreadyUsedCaption);

                    MessageBox.Show(this, msg, caption);
                    return false;
                }
            }

            // Then the name format is checked, and last the details control runs its own check.
            if (!_policyMgr.IsValidDefName(_basicRuleDetails.RuleName))
            {
                string msg = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesTextRule_InvalidName);
                string caption = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesTextRule_InvalidNameCaption);

                MessageBox.Show(this, msg, caption);
                return false;
            }

            if (!_basicRuleDetails.ValidateChanges())
            {
                MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.BasicRuleDetails_EmptyName), this.Text, MessageBoxButtons.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Apply changes
        /// </summary>
        /// <returns>returns true if changes are valid</returns>
        private bool _ApplyChanges()
        {
            if (!this._ValidateData())
            {
                return false;
            }

            try
            {
                // The name and description are written into the predicate's item before anything
                // is committed.
                _basicRuleDetails.CommitChanges(_contextPred.ToDefItem());

                if (_isNew)
                {
                    // New rules get the editor's definition attached only here, so cancelling
                    // leaves the predicate without it.
                    _contextPred.ParameterValuesDefinition = _policyDef;
                }

                // Raised once the predicate is complete and before it is committed, so subscribers
                // see its final contents.
                if (BeforeSave != null)
                {
                    BeforeSave(this, EventArgs.Empty);
                }

                // The committed item is wrapped in a new ContextPredicate that replaces the held
                // one.
                _contextPred = new ContextPredicate(_policyMgr.CommitItemTree(_contextPred.ToDefItem(), true, true));

                return true;
            }
            catch (SOperationAbortedException opEx)
            {
                // Errors with a known code are shown as a message and keep the dialog open for
                // correction; any other abort is rethrown.
                if (opEx.Error == Errors.ERR_INSPECTOR_NEW_NAME_ALREADY_USED)
                {
                    MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesTextRule_NameAlreadyUsed), this.Text, MessageBoxButtons.OK);
                    return false;
                }

                if (opEx.Error == Errors.ERR_POLICY_NAME_IS_NOT_VALID)
                {
                    MessageBox.Show(LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesTextRule_InvalidName), this.Text, MessageBoxButtons.OK);
                    return false;
                }

                if (opEx.Error == Errors.ERR_POLICY_IN_USE)
                {
                    MessageBoxUtils.ShowError(_resourceManager, Errors.ERR_POLICY_IN_USE);
                    return false;
                }

                throw opEx;
            }
        }

        /// <summary>
        /// Localizing dialog
        /// </summary>
        private void _Localize()
        {
            // Explanation
            string explanation = "FilePropertiesTextRuleShort_" + _contextParam;
            // The explanation resource key is "FilePropertiesTextRuleShort_" plus the context
            // parameter; its text is inserted into the explanation format.
            _explanationLabel.Text = LocalizationUtils.GetString(_resourceManager, Strings.FilePropertiesTextRule_ExplanationFormat, LocalizationUtils.GetString(_resourceManager, explanation));

            // Set the rule name property label and text box fonts
            this.Font = LocalizationUtils.NormalFont;
            _basicRuleDetails.Font = LocalizationUtils.NormalFont;

            // Button text
            _btnOK.Text = LocalizationUtils.GetString(_resourceManager, Strings.OK);
            _btnCancel.Text = LocalizationUtils.GetString(_resourceManager, Strings.Cancel);
        }

        private void _keywordsEditor_WordCountChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
        }

        /// <summary>
        /// Updates ok button, disabling or enabling it.
        /// </summary>
        private bool UpdateOkButton()
        {
            // CheckValidData runs before WordCount is read.
            _textItems.CheckValidData();

            // OK is enabled only with at least one word and a name that is non-empty after
            // trimming space characters; a name of "   " disables it, while tabs are not trimmed.
            if (_textItems.WordCount > 0 && !_basicRuleDetails.RuleName.Trim(' ').Equals(string.Empty))
            {
                _btnOK.Enabled = true;
            }
            else
            {
                _btnOK.Enabled = false;
            }

            return _btnOK.Enabled;
        }

        /// <summary>
        /// Text changed event, set the ok button state
        /// </summary>
        /// <param name="s"></param>
        private void _textboxRuleName_OnRuleNameChanged(string s)
        {
            UpdateOkButton();
        }

        private void _btnOK_Click(object sender, EventArgs e)
        {
            // The dialog closes with OK only when the changes were applied; after a failure it
            // stays open.
            if (_ApplyChanges())
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        private void _btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion Private Methods

        #region Events

        /// <summary>
        /// Raised from _ApplyChanges right before the commit.
        /// </summary>
        public event EventHandler BeforeSave;

        #endregion Events

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the two GridBagLayout instances created with it.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePropertiesTextRule));
            this._pnlButtonsPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._helpButton = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._btnOK = new Caltavex.UI.Common.Controls.XP.XpButton();
            this.layoutPanel1 = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._btnCancel = new Caltavex.UI.Common.Controls.XP.XpButton();
            this._explanationLabel = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._mainGridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._pnlRightHolder = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._textItems = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Controls.FreeTextEditor();
            this._basicRuleDetails = new BasicRuleDetails();
            this.gridBagLayout1 = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._pnlButtonsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).BeginInit();
            this._pnlRightHolder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).BeginInit();
            this.SuspendLayout();
            // 
            // _pnlButtonsPanel
            // 
            this._mainGridBagLayout.SetConstraints(this._pnlButtonsPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._pnlButtonsPanel.Controls.Add(this._helpButton);
            this._pnlButtonsPanel.Controls.Add(this._btnOK);
            this._pnlButtonsPanel.Controls.Add(this.layoutPanel1);
            this._pnlButtonsPanel.Controls.Add(this._btnCancel);
            this._pnlButtonsPanel.Location = new System.Drawing.Point(0, 287);
            this._mainGridBagLayout.SetMinimumSize(this._pnlButtonsPanel, new System.Drawing.Size(503, 41));
            this._pnlButtonsPanel.Name = "_pnlButtonsPanel";
            this._pnlButtonsPanel.PreferredSize = new System.Drawing.Size(503, 41);
            this._mainGridBagLayout.SetPreferredSize(this._pnlButtonsPanel, new System.Drawing.Size(503, 41));
            this._pnlButtonsPanel.Size = new System.Drawing.Size(503, 41);
            this._pnlButtonsPanel.TabIndex = 21;
            // 
            // _helpButton
            // 
            this.gridBagLayout1.SetConstraints(this._helpButton, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 0, 0), 0, 0, false));
            this._helpButton.Disable = ((System.Drawing.Image)(resources.GetObject("helpButton_.Disable")));
            this._helpButton.HelpTopic = "HelpTopics_General_Base";
            this._helpButton.Location = new System.Drawing.Point(8, 7);
            this._helpButton.MouseOver = ((System.Drawing.Image)(resources.GetObject("helpButton_.MouseOver")));
            this._helpButton.Name = "helpButton_";
            this._helpButton.Normal = ((System.Drawing.Image)(resources.GetObject("helpButton_.Normal")));
            this._helpButton.Pressed = false;
            this._helpButton.Selected = ((System.Drawing.Image)(resources.GetObject("helpButton_.Selected")));
            this._helpButton.Size = new System.Drawing.Size(26, 26);
            this._helpButton.TabIndex = 22;
            // 
            // _btnOK
            // 
            this.gridBagLayout1.SetConstraints(this._btnOK, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._btnOK.Enabled = false;
            this._btnOK.Location = new System.Drawing.Point(337, 8);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 12;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // layoutPanel1
            // 
            this.gridBagLayout1.SetConstraints(this.layoutPanel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 10, 0), 0, 0, false));
            this.layoutPanel1.Location = new System.Drawing.Point(34, 7);
            this.gridBagLayout1.SetMinimumSize(this.layoutPanel1, new System.Drawing.Size(293, 26));
            this.layoutPanel1.Name = "layoutPanel1";
            this.layoutPanel1.PreferredSize = new System.Drawing.Size(293, 26);
            this.gridBagLayout1.SetPreferredSize(this.layoutPanel1, new System.Drawing.Size(293, 26));
            this.layoutPanel1.Size = new System.Drawing.Size(293, 26);
            this.layoutPanel1.TabIndex = 10;
            // 
            // _btnCancel
            // 
            this.gridBagLayout1.SetConstraints(this._btnCancel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 0), 0, 0, false));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(420, 8);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 0;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _explanationLabel
            // 
            this._explanationLabel.AutoSize = true;
            this._mainGridBagLayout.SetConstraints(this._explanationLabel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 4, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(8, 5, 0, 0), 0, 0, false));
            this._explanationLabel.Location = new System.Drawing.Point(8, 66);
            this._explanationLabel.Name = "_explanationLabel";
            this._explanationLabel.Size = new System.Drawing.Size(68, 13);
            this._explanationLabel.TabIndex = 12;
            this._explanationLabel.Text = "[Explanation]";
            this._explanationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _mainGridBagLayout
            // 
            this._mainGridBagLayout.ContainerControl = this;
            // 
            // _pnlRightHolder
            // 
            this._mainGridBagLayout.SetConstraints(this._pnlRightHolder, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 2, 1, 2, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(10, 8, 10, 0), 0, 0, false));
            this._pnlRightHolder.Controls.Add(this._textItems);
            this._pnlRightHolder.Location = new System.Drawing.Point(10, 87);
            this._mainGridBagLayout.SetMinimumSize(this._pnlRightHolder, new System.Drawing.Size(483, 200));
            this._pnlRightHolder.Name = "_pnlRightHolder";
            this._pnlRightHolder.PreferredSize = new System.Drawing.Size(483, 200);
            this._mainGridBagLayout.SetPreferredSize(this._pnlRightHolder, new System.Drawing.Size(483, 200));
            this._pnlRightHolder.Size = new System.Drawing.Size(483, 200);
            this._pnlRightHolder.TabIndex = 20;
            // 
            // _textItems
            // 
            this._textItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this._textItems.Location = new System.Drawing.Point(0, 0);
            this._textItems.Name = "_textItems";
            this._textItems.PolicyDefinition = null;
            this._textItems.Size = new System.Drawing.Size(483, 200);
            this._textItems.TabIndex = 22;
            // 
            // _basicRuleDetails
            // 
            this._basicRuleDetails.AutoSize = true;
            this._basicRuleDetails.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._basicRuleDetails.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this._mainGridBagLayout.SetConstraints(this._basicRuleDetails, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 4, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(8, 0, 8, 0), 0, 0, false));
            this._basicRuleDetails.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
            this._basicRuleDetails.Location = new System.Drawing.Point(8, 0);
            this._basicRuleDetails.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this._mainGridBagLayout.SetMinimumSize(this._basicRuleDetails, new System.Drawing.Size(503, 61));
            this._basicRuleDetails.Name = "_basicRuleDetails";
            this._mainGridBagLayout.SetPreferredSize(this._basicRuleDetails, new System.Drawing.Size(503, 61));
            this._basicRuleDetails.RuleDescription = "";
            this._basicRuleDetails.RuleName = "";
            this._basicRuleDetails.Size = new System.Drawing.Size(495, 70);
            this._basicRuleDetails.TabIndex = 11;
            // 
            // gridBagLayout1
            // 
            this.gridBagLayout1.ContainerControl = this._pnlButtonsPanel;
            // 
            // FilePropertiesTextRule
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(222, 224, 226);
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(503, 328);
            this.Controls.Add(this._pnlButtonsPanel);
            this.Controls.Add(this._explanationLabel);
            this.Controls.Add(this._basicRuleDetails);
            this.Controls.Add(this._pnlRightHolder);
            this.MaximizeBox = false;
            this.Name = "FilePropertiesTextRule";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FilePropertiesTextRule";
            this._pnlButtonsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._mainGridBagLayout)).EndInit();
            this._pnlRightHolder.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Windows Form Designer generated code

		#region Local Strings

		/// <summary>
		/// Resource key constants; the new modifier hides an inherited member named Strings, and
		/// abstract keeps the class from being instantiated.
		/// </summary>
		private new abstract class Strings
		{
			public const string FileProperties_Title = "FileProperties_Title";
			public const string BasicRuleDetails_EmptyName = "BasicRuleDetails_EmptyName";
            public const string FilePropertiesTextRule_ExplanationFormat = "FilePropertiesTextRule_ExplanationFormat";
            /// <summary>
            /// Prefix joined with the context parameter to form the editor scenario key in Init.
            /// </summary>
            public const string FilePropertiesRulePrefix = "FilePropertiesRule_";
			public const string UntitledStr = "UntitledStr";
            public const string FilePropertiesTextRule_NameAlreadyUsed = "FilePropertiesTextRule_NameAlreadyUsed";
            public const string FilePropertiesTextRule_NameAlreadyUsedCaption = "FilePropertiesTextRule_NameAlreadyUsedCaption";
            public const string FilePropertiesTextRule_InvalidName = "FilePropertiesTextRule_InvalidName";
            public const string FilePropertiesTextRule_InvalidNameCaption = "FilePropertiesTextRule_InvalidNameCaption";
            public const string OK = "OK";
            public const string Cancel = "Cancel";
		}

		#endregion Local Strings
    }
}
