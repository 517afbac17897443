/*
 * A modal dialog for creating or editing a file fingerprint classification rule. The user enters a
 * name and description and scans files in the scanner grid. OK validates the name, turns the scan
 * results into the rule's search settings and a new dictionary definition, then commits everything
 * on a background worker. Two flags link scanning to the OK button: a pending or changed scan
 * disables OK, and a finished scan marks the results for writing. Init must be called before the
 * form is shown, because it sets the policy manager, resources, predicate and grid event hooks
 * that every other method uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils;
using Caltavex.Utils.Async;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    /// <summary>
    /// The fingerprints classification rule form which lets the user to create and edit a fingerprints rule.
    /// </summary>
    public class DataFingerPrintsClassificationRule : Form, IPredicateForm
    {
        /// <summary>
        /// Backing delegate for BeforeSave, invoked on the UI thread in btnOK__Click_ after the
        /// details are committed to the predicate and before the background save starts.
        /// </summary>
        private EventHandler beforeSave_;
        private IPolicyManager policyManager_;
        private ResourceManager resourceManager_;
        /// <summary>
        /// The predicate being edited; after a successful save DoWork_ replaces it with the
        /// predicate built from the committed item tree.
        /// </summary>
        private TokenPredicate rootPredicate_;
        /// <summary>
        /// Scan signatures keyed by file, taken from the grid on OK and written as dictionary items
        /// in DoWork_, which then clears this field.
        /// </summary>
        private IDictionary<string, IList<string>> signatures_;
        /// <summary>
        /// True when scan results must be written into the rule on save: set for a new rule and
        /// after each completed scan.
        /// </summary>
        private bool isScanResultsDirty_;
        /// <summary>
        /// True while a scan is needed or running; it keeps OK disabled until the grid reports a
        /// finished scan.
        /// </summary>
        private bool mustScanToSave_;
        private IContainer components;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _gblMainForm;
        private BasicRuleDetails ctrlBasicRuleDetails_;
        private LayoutPanel _pnlBottomButtons;
        private FingerPrintScannersGrid fingerPrintScannersGrid_;
        private LayoutXPButton btnOK_;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout _gblBottomButtons;
        private LayoutXPButton btnCancel_;
        private Caltavex.UI.Common.Controls.Basic.HelpButton btnHelp_;
        /// <summary>
        /// Cleared in Init for built-in predicates, so OK only closes the form without saving.
        /// </summary>
        private bool allowEdit_ = true;
        /// <summary>
        /// True until Init receives an existing predicate; in this mode every name is checked for
        /// duplicates.
        /// </summary>
        private bool newPredMode_ = true;
        private string initialName_ = string.Empty;
        private string initialDesc_ = string.Empty;

        public DataFingerPrintsClassificationRule()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised just before the rule is saved to the server
        /// </summary>
        public event EventHandler BeforeSave
        {
            // Lock-free subscribe: combines the handler with the current list and retries the
            // compare-exchange until no other thread replaced the field in between.
            add
            {
                EventHandler current = this.beforeSave_;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref this.beforeSave_, combined, previous);
                }
                while (current != previous);
            }
            // Lock-free unsubscribe, using the same retry loop as add.
            remove
            {
                EventHandler current = this.beforeSave_;
                EventHandler previous;
                do
                {
                    previous = current;
                    EventHandler reduced = (EventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<EventHandler>(ref this.beforeSave_, reduced, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// The root predicate
        /// </summary>
        public BasePredicate Predicate
        {
            get
            {
                return this.rootPredicate_;
            }
        }

        /// <summary>
        /// Sets the help topic.
        /// </summary>
        public string HelpTopic
        {
            // Write-only; forwards the topic to the help button.
            set
            {
                this.btnHelp_.HelpTopic = value;
            }
        }

        /// <summary>
        /// OK is enabled only when the rule has a non-empty name and no scan is pending, for
        /// example a new rule stays disabled until its first scan completes.
        /// </summary>
        private void EnableDisableOKButton_()
        {
            this.btnOK_.Enabled = ((this.ctrlBasicRuleDetails_.RuleName.Length > 0) && !this.mustScanToSave_);
        }

        private void Localize_()
        {
            // The caption is formatted with initialName_, so Init must set that field before
            // calling this.
            Text = LocalizationUtils.GetString(this.resourceManager_, Strings.FormCaption, new object[]
			{
				this.initialName_
			});
            this.btnCancel_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.Cancel, new object[0]);
            this.btnOK_.Text = LocalizationUtils.GetString(this.resourceManager_, Strings.OK, new object[0]);
            this.ctrlBasicRuleDetails_.Localize(this.resourceManager_);
        }

        private void fingerPrintScannersGrid__OnControlModified_(object sender, EventArgs e)
        {
            // Any edit in the grid makes the old results stale, so a new scan is required before
            // saving.
            this.mustScanToSave_ = true;
            EnableDisableOKButton_();
        }

        private void fingerPrintScannersGrid__OnScanCompleted_(object sender, EventArgs e)
        {
            // A finished scan clears the block on OK and marks the results to be written on the
            // next save.
            this.mustScanToSave_ = false;
            this.isScanResultsDirty_ = true;
            EnableDisableOKButton_();
        }

        private void fingerPrintScannersGrid__BeforeScanStart_(object sender, EventArgs e)
        {
            this.mustScanToSave_ = true;
            EnableDisableOKButton_();
        }

        private void btnCancel__Click_(object sender, EventArgs e)
        {
        }

        private void ctrlBasicRuleDetails__OnRuleNameChanged_(string ruleName)
        {
            EnableDisableOKButton_();
        }

        /// <summary>
        /// Validates and saves the rule; on success the form is closed by ExitForm_ once the
        /// background commit finishes.
        /// </summary>
        private void btnOK__Click_(object sender, EventArgs e)
        {
            // The OK button carries DialogResult.OK, which would close the dialog at once;
            // resetting it keeps the form open through validation and the asynchronous save.
            DialogResult = DialogResult.None;
            // A rule counts as modified when there are new scan results, the name is new, or the
            // description differs (case-sensitive comparison).
            bool isModified = this.isScanResultsDirty_ || IsNewName_(this.ctrlBasicRuleDetails_.RuleName) || string.Compare(this.ctrlBasicRuleDetails_.RuleDescription, this.initialDesc_) != 0;
            // Built-in or unchanged rules close without saving; the result is not OK, so
            // FormClosing aborts any scan.
            if (!this.allowEdit_ || !isModified)
            {
                Close();
                return;
            }
            // The name must be unused in both the compound and the dynamic rule collections, but
            // this is only checked when the name is new.
            if (IsNewName_(this.ctrlBasicRuleDetails_.RuleName) && (this.policyManager_.IsItemNameUsed(ReservedDefinitions.CompoundRules, this.ctrlBasicRuleDetails_.RuleName) || this.policyManager_.IsItemNameUsed(ReservedDefinitions.DynamicRules, this.ctrlBasicRuleDetails_.RuleName)))
            {
                string nameExistsMessage = LocalizationUtils.GetString(this.resourceManager_, Strings.NameAlreadyExists, new object[0]);
                string nameExistsCaption = LocalizationUtils.GetString(this.resourceManager_, Strings.NameAlreadyExistsCaption, new object[0]);
                MessageBox.Show(this, nameExistsMessage, nameExistsCaption);
                return;
            }
            if (!this.policyManager_.IsValidDefName(this.ctrlBasicRuleDetails_.RuleName))
            {
                string invalidNameMessage = LocalizationUtils.GetString(this.resourceManager_, Strings.InvalidRuleName, new object[0]);
                string invalidNameCaption = LocalizationUtils.GetString(this.resourceManager_, Strings.InvalidRuleNameCaption, new object[0]);
                MessageBox.Show(this, invalidNameMessage, invalidNameCaption);
                return;
            }
            try
            {
                // The form stays disabled for the whole save. It is re-enabled only when the user
                // declines the failed-files warning or an error handler runs. On success the
                // form closes instead.
                Enabled = false;
                if (this.isScanResultsDirty_)
                {
                    ICollection<string> scannedFiles;
                    ICollection<string> failedFiles;
                    // Results are read only when they changed since the last save or the rule is
                    // new.
                    this.signatures_ = this.fingerPrintScannersGrid_.GetScanResult(out scannedFiles, out failedFiles);
                    if (failedFiles.Count > 0)
                    {
                        string failedMessage = LocalizationUtils.GetString(this.resourceManager_, Strings.NotAllFilesWereSuccessfullyScanned, new object[0]);
                        StringBuilder stringBuilder = new StringBuilder(failedMessage);
                        // At most five failed paths are listed: with seven failures the first five
                        // are shown and "..." is appended on the sixth pass; with exactly five no
                        // "..." is added.
                        int remaining = 5;
                        foreach (string failedFile in failedFiles)
                        {
                            if (remaining-- <= 0)
                            {
                                stringBuilder.Append("...");
                                break;
                            }
                            stringBuilder.Append(Environment.NewLine);
                            stringBuilder.Append(failedFile);
                        }
                        string failedCaption = LocalizationUtils.GetString(this.resourceManager_, Strings.NotAllFilesWereSuccessfullyScannedCaption, new object[0]);
                        // Answering anything but Yes cancels the save and re-enables the form so
                        // the user can rescan.
                        if (MessageBox.Show(this, stringBuilder.ToString(), failedCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                        {
                            Enabled = true;
                            return;
                        }
                    }
                    // Writes the grid configuration and the successfully scanned files into the
                    // rule's search arguments, together with the provider id, search type and
                    // minimum weight.
                    this.rootPredicate_.TokenRule.SearchProviderArgs = DlpPolicyUtils.WriteSearchProviderArgsFromFingerPrintsRule(this.fingerPrintScannersGrid_.FingerPrintsConfiguration, scannedFiles);
                    this.rootPredicate_.TokenRule.SearchProviderId = 3;
                    this.rootPredicate_.TokenRule.SearchType = TokenizationRule.SearchTypes.NonHierarchicalSearch;
                    this.rootPredicate_.MinWeight = this.fingerPrintScannersGrid_.FingerPrintsConfiguration.MinWeight;
                    // A fresh offline definition with a GUID-suffixed name replaces all existing
                    // dictionaries; it has no Id yet, so DoWork_ creates it on the server.
                    PolicyDefinition policyDefinition = PolicyDefinition.CreateOfflineDefinition(false);
                    policyDefinition.Name = "FingerPrints_" + Guid.NewGuid().ToString();
                    this.rootPredicate_.TokenRule.ClearDictionaries();
                    this.rootPredicate_.TokenRule.AddDictionary(policyDefinition);
                }
                // Name and description are copied into the predicate before BeforeSave handlers
                // run, so they see the final values.
                this.ctrlBasicRuleDetails_.CommitChanges(this.rootPredicate_.ToDefItem());
                if (this.beforeSave_ != null)
                {
                    this.beforeSave_(this, EventArgs.Empty);
                }
                // HandleCommitError_ is passed to the worker constructor as its background
                // exception handler; DoWork_ performs the server calls and RunWorkerCompleted_
                // closes the form.
                AsyncWorker asyncWorker = new AsyncWorker(new AsyncWorker.BackgroundExceptionEventHandler(HandleCommitError_));
                asyncWorker.DoWork += new DoWorkEventHandler(DoWork_);
                asyncWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWorkerCompleted_);
                asyncWorker.RunWorkerAsync();
            }
            catch (SOperationAbortedException ex)
            {
                // Access-denied failures get their own message; all other failures show the
                // generic save-failed message.
                if (ex.Error == Errors.AccessDenied)
                {
                    HandleAccessDeniedError_(this, ex);
                }
                else
                {
                    HandleCommitError_(this, ex);
                }
            }
            catch (Exception ex2)
            {
                HandleCommitError_(this, ex2);
            }
        }

        /// <summary>
        /// Marshals to the UI thread with BeginInvoke when called from another thread, then shows
        /// the error and re-enables the form.
        /// </summary>
        private void HandleAccessDeniedError_(object sender, Exception ex)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(HandleAccessDeniedError_));
                return;
            }
            HandleAccessDeniedError_();
        }

        private void HandleAccessDeniedError_()
        {
            MessageBoxUtils.ShowError(this.resourceManager_, Errors.AccessDenied, new object[0]);
            Enabled = true;
        }

        /// <summary>
        /// Same thread marshalling as HandleAccessDeniedError_, used for any other failure during
        /// the save.
        /// </summary>
        private void HandleCommitError_(object sender, Exception ex)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(HandleCommitError_));
                return;
            }
            HandleCommitError_();
        }

        private void HandleCommitError_()
        {
            string message = LocalizationUtils.GetString(this.resourceManager_, Strings.FailedToSavePredicate, new object[0]);
            string caption = LocalizationUtils.GetString(this.resourceManager_, Strings.FailedToSavePredicateCaption, new object[0]);
            MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            Enabled = true;
        }

        /// <summary>
        /// On error the form stays open and nothing happens here; otherwise ExitForm_ is called on
        /// the UI thread.
        /// </summary>
        private void RunWorkerCompleted_(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ExitForm_));
                return;
            }
            ExitForm_();
        }

        /// <summary>
        /// Setting OK before closing stops FormClosing from aborting the scan and tells
        /// ShowDialog's caller the rule was saved.
        /// </summary>
        private void ExitForm_()
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Runs on the worker: it creates the dictionary on the server if needed, adds one item per
        /// signature and commits in batches, then commits the whole item tree.
        /// </summary>
        private void DoWork_(object sender, DoWorkEventArgs e)
        {
            PolicyDefinition policyDefinition = this.rootPredicate_.TokenRule.GetDictionary(0);
            // A definition without an Id exists only locally, as built in btnOK__Click_, and must
            // be created before items can be committed to it.
            if (policyDefinition.Id == null)
            {
                policyDefinition = this.policyManager_.CreateDef(policyDefinition, false);
            }
            if (this.signatures_ != null)
            {
                int batchSize = this.fingerPrintScannersGrid_.FingerPrintsConfiguration.BatchSize;
                int itemsInBatch = 0;
                foreach (KeyValuePair<string, IList<string>> signature in this.signatures_)
                {
                    // Only the first value of each signature's list is stored as the item value.
                    policyDefinition.GenerateDefItem(signature.Key, signature.Value[0], string.Empty);
                    // The counter is tested before it is incremented, so with a batch size of 2 a
                    // commit happens after the third item, and after each further three.
                    if (itemsInBatch++ >= batchSize)
                    {
                        itemsInBatch = 0;
                        policyDefinition = this.policyManager_.CommitDef(policyDefinition, true, false);
                        // Clearing the pending changes after each commit keeps the next batch from
                        // resending items already saved.
                        policyDefinition.ModificationsDescriptor.Clear();
                    }
                }
                // The committed definition returned by the server replaces the local one in the
                // rule.
                this.rootPredicate_.TokenRule.ClearDictionaries();
                this.rootPredicate_.TokenRule.AddDictionary(policyDefinition);
            }
            // The committed tree becomes the new root predicate, which the Predicate property then
            // exposes.
            this.rootPredicate_ = new TokenPredicate(this.policyManager_.CommitItemTree(this.rootPredicate_.ToDefItem(), true, true));
            this.signatures_ = null;
        }

        /// <summary>
        /// Any close without a successful save, such as Cancel, Escape or the close box, stops a
        /// running scan.
        /// </summary>
        private void DataFingerPrintsClassificationRule_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
            {
                this.fingerPrintScannersGrid_.AbortScan();
            }
        }

        /// <summary>
        /// In new-rule mode every name counts as new; when editing, only a name that differs from
        /// the original (case-sensitive) does.
        /// </summary>
        private bool IsNewName_(string name)
        {
            return this.newPredMode_ || string.Compare(name, this.initialName_) != 0;
        }

        /// <summary>
        /// Inits the form with the specified params
        /// </summary>
        /// <param name="policyMgr">The policy manager.</param>
        /// <param name="resource">The resource.</param>
        /// <param name="pred">The pred.</param>
        /// <param name="additionalInfo">The additional info.</param>
        public void Init(IPolicyManager policyMgr, ResourceManager resource, BasePredicate pred, object additionalInfo)
        {
            // Must be called before the dialog is shown: it chooses edit or create mode, wires the
            // grid and details events, and localizes the form.
            this.policyManager_ = policyMgr;
            this.resourceManager_ = resource;
            IList<string> filePaths = new List<string>();
            if (pred != null)
            {
                // Editing: built-in predicates are read-only, both flags start cleared, and the
                // previously fingerprinted file paths are read back from the rule's search
                // arguments.
                this.rootPredicate_ = (pred as TokenPredicate);
                this.allowEdit_ = !((BaseDefItemStorable)pred).BuiltIn;
                this.newPredMode_ = false;
                this.isScanResultsDirty_ = false;
                this.mustScanToSave_ = false;
                this.initialName_ = ((BaseDefItemStorable)pred).Name;
                this.initialDesc_ = ((BaseDefItemStorable)pred).Description;
                DlpPolicyUtils.ReadSearchProviderArgsFromFingerPrintsRule(this.rootPredicate_.TokenRule, out filePaths);
            }
            else
            {
                // Creating: a new token predicate and tokenization rule are built, and both flags
                // are set so that OK stays disabled until a scan completes.
                this.rootPredicate_ = DlpPolicyUtils.CreateNewTokenPredicate(this.policyManager_);
                this.rootPredicate_.TokenRule = DlpPolicyUtils.CreateNewTokenizationRule(this.policyManager_);
                this.initialName_ = LocalizationUtils.GetString(this.resourceManager_, Strings.UntitledStr, new object[0]);
                this.isScanResultsDirty_ = true;
                this.mustScanToSave_ = true;
            }
            this.fingerPrintScannersGrid_.BeforeScanStart += new EventHandler(this.fingerPrintScannersGrid__BeforeScanStart_);
            this.fingerPrintScannersGrid_.OnScanCompleted += new EventHandler(this.fingerPrintScannersGrid__OnScanCompleted_);
            this.fingerPrintScannersGrid_.OnControlModified += new EventHandler(this.fingerPrintScannersGrid__OnControlModified_);
            this.fingerPrintScannersGrid_.Init(filePaths, this.allowEdit_, this.resourceManager_);
            this.ctrlBasicRuleDetails_.OnRuleNameChanged += new BasicRuleDetails.RuleNameChangedHandler(this.ctrlBasicRuleDetails__OnRuleNameChanged_);
            this.ctrlBasicRuleDetails_.InitDetails(((BaseDefItemStorable)this.rootPredicate_).ToDefItem());
            // OK starts disabled; the name-changed and scan events re-evaluate it later.
            this.btnOK_.Enabled = false;
            Localize_();
            ControlUtils.AdjustButtonsWidths(new LayoutXPButton[]
			{
				this.btnCancel_,
				this.btnOK_
			});
        }

        /// <summary>
        /// Disposes the resources used by this instance.
        /// </summary>
        /// <param name="disposing">If <see langword="true" /> then managed resources will be explictilly disposed, otherwise only unmanaged resources will be disposed. Never call this method directly. Use <see cref="M:System.ComponentModel.Component.Dispose" /> instead.</param>
        protected override void Dispose(bool disposing)
        {
            // The layout components were created on this container in InitializeComponent and are
            // disposed with it.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out rule details in row 0, the scanner grid filling row 1, and the help, OK and
        /// Cancel buttons in row 2; Cancel is the form's CancelButton, so Escape closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(DataFingerPrintsClassificationRule));
            this._gblMainForm = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._pnlBottomButtons = new LayoutPanel();
            this.btnHelp_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.btnCancel_ = new LayoutXPButton();
            this.btnOK_ = new LayoutXPButton();
            this.fingerPrintScannersGrid_ = new FingerPrintScannersGrid();
            this.ctrlBasicRuleDetails_ = new BasicRuleDetails();
            this._gblBottomButtons = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((ISupportInitialize)this._gblMainForm).BeginInit();
            this._pnlBottomButtons.SuspendLayout();
            ((ISupportInitialize)this._gblBottomButtons).BeginInit();
            base.SuspendLayout();
            this._gblMainForm.ContainerControl = this;
            this._gblMainForm.HorzFarMargin = 5;
            this._gblMainForm.HorzNearMargin = 5;
            this._gblMainForm.TopMargin = 5;
            this._gblMainForm.SetConstraints(this._pnlBottomButtons, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0.0, 0.0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._pnlBottomButtons.Controls.Add(this.btnHelp_);
            this._pnlBottomButtons.Controls.Add(this.btnCancel_);
            this._pnlBottomButtons.Controls.Add(this.btnOK_);
            this._pnlBottomButtons.Location = new Point(5, 292);
            this._gblMainForm.SetMinimumSize(this._pnlBottomButtons, new Size(583, 38));
            this._pnlBottomButtons.Name = "_pnlBottomButtons";
            this._gblMainForm.SetPreferredSize(this._pnlBottomButtons, new Size(583, 38));
            this._pnlBottomButtons.PreferredSize = new Size(583, 38);
            this._pnlBottomButtons.Size = new Size(583, 38);
            this._pnlBottomButtons.TabIndex = 1;
            this._gblBottomButtons.SetConstraints(this.btnHelp_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0.0, 0.0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnHelp_.Disable = (Image)componentResourceManager.GetObject("_btnHelp.Disable");
            this.btnHelp_.HelpTopic = "";
            this.btnHelp_.Location = new Point(5, 5);
            this.btnHelp_.MouseOver = (Image)componentResourceManager.GetObject("_btnHelp.MouseOver");
            this.btnHelp_.Name = "_btnHelp";
            this.btnHelp_.Normal = (Image)componentResourceManager.GetObject("_btnHelp.Normal");
            this.btnHelp_.Pressed = false;
            this.btnHelp_.Selected = (Image)componentResourceManager.GetObject("_btnHelp.Selected");
            this.btnHelp_.Size = new Size(26, 27);
            this.btnHelp_.TabIndex = 1;
            this.btnCancel_.AutoSize = true;
            this._gblBottomButtons.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0.0, 0.0, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel_.DialogResult = DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new Point(495, 6);
            this.btnCancel_.Name = "_btnCancel";
            this.btnCancel_.Size = new Size(88, 25);
            this.btnCancel_.TabIndex = 0;
            this.btnCancel_.Text = "CancelTxt";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.Caltavex;
            this.btnCancel_.Click += new EventHandler(this.btnCancel__Click_);
            this.btnOK_.AutoSize = true;
            this._gblBottomButtons.SetConstraints(this.btnOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1.0, 0.0, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnOK_.DialogResult = DialogResult.OK;
            this.btnOK_.HGap = 15;
            this.btnOK_.Location = new Point(427, 6);
            this.btnOK_.Name = "_btnOK";
            this.btnOK_.Size = new Size(68, 25);
            this.btnOK_.TabIndex = 0;
            this.btnOK_.Text = "OKTxt";
            this.btnOK_.UIStyle = Xceed.UI.UIStyle.Caltavex;
            this.btnOK_.Click += new EventHandler(this.btnOK__Click_);
            this._gblMainForm.SetConstraints(this.fingerPrintScannersGrid_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1.0, 1.0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.fingerPrintScannersGrid_.Location = new Point(5, 66);
            this._gblMainForm.SetMinimumSize(this.fingerPrintScannersGrid_, new Size(420, 65));
            this.fingerPrintScannersGrid_.Name = "_fingerPrintScannersGrid";
            this._gblMainForm.SetPreferredSize(this.fingerPrintScannersGrid_, new Size(420, 65));
            this.fingerPrintScannersGrid_.Size = new Size(583, 226);
            this.fingerPrintScannersGrid_.TabIndex = 2;
            this.ctrlBasicRuleDetails_.BackColor = SystemColors.Control;
            this._gblMainForm.SetConstraints(this.ctrlBasicRuleDetails_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1.0, 0.0, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 5, 0), 0, 0, false));
            this.ctrlBasicRuleDetails_.Font = new Font("Verdana", 8.25f, FontStyle.Bold);
            this.ctrlBasicRuleDetails_.Location = new Point(10, 5);
            this.ctrlBasicRuleDetails_.Margin = new Padding(4, 3, 4, 3);
            this._gblMainForm.SetMinimumSize(this.ctrlBasicRuleDetails_, new Size(581, 61));
            this.ctrlBasicRuleDetails_.Name = "_ctrlBasicRuleDetails";
            this._gblMainForm.SetPreferredSize(this.ctrlBasicRuleDetails_, new Size(581, 61));
            this.ctrlBasicRuleDetails_.RuleDescription = "";
            this.ctrlBasicRuleDetails_.RuleName = "";
            this.ctrlBasicRuleDetails_.Size = new Size(573, 61);
            this.ctrlBasicRuleDetails_.TabIndex = 0;
            this._gblBottomButtons.BottomMargin = 5;
            this._gblBottomButtons.ContainerControl = this._pnlBottomButtons;
            this._gblBottomButtons.HorzNearMargin = 5;
            this._gblBottomButtons.TopMargin = 5;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel_;
            base.ClientSize = new Size(593, 330);
            base.Controls.Add(this.fingerPrintScannersGrid_);
            base.Controls.Add(this._pnlBottomButtons);
            base.Controls.Add(this.ctrlBasicRuleDetails_);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "DataFingerPrintsClassificationRule";
            this.ShowInTaskbar = false;
            this.Text = "DataFingerPrintsClassificationRule";
            base.FormClosing += new FormClosingEventHandler(this.DataFingerPrintsClassificationRule_FormClosing);
            ((ISupportInitialize)this._gblMainForm).EndInit();
            this._pnlBottomButtons.ResumeLayout(false);
            ((ISupportInitialize)this._gblBottomButtons).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Explicit interface implementation that forwards to Form.ShowDialog.
        /// </summary>
        System.Windows.Forms.DialogResult IPredicateForm.ShowDialog()
        {
            return ShowDialog();
        }

        /// <summary>
        /// Resource keys passed to LocalizationUtils.GetString; the class is abstract with a
        /// protected constructor, so it only holds these constants.
        /// </summary>
        private abstract class Strings
        {
            public const string UntitledStr = "UntitledStr";
            public const string FormCaption = "DataFingerPrintsClassificationRule_FormCaption";
            public const string Cancel = "DataFingerPrintsClassificationRule_Cancel";
            public const string OK = "DataFingerPrintsClassificationRule_OK";
            public const string NameAlreadyExistsCaption = "DataFingerPrintsClassificationRule_NameAlreadyExistsCaption";
            public const string NameAlreadyExists = "DataFingerPrintsClassificationRule_NameAlreadyExists";
            public const string FailedToSavePredicateCaption = "DataFingerPrintsClassificationRule_FailedToSavePredicateCaption";
            public const string FailedToSavePredicate = "DataFingerPrintsClassificationRule_FailedToSavePredicate";
            public const string NotAllFilesWereSuccessfullyScannedCaption = "DataFingerPrintsClassificationRule_NotAllFilesWereSuccessfullyScannedCaption";
            public const string NotAllFilesWereSuccessfullyScanned = "DataFingerPrintsClassificationRule_NotAllFilesWereSuccessfullyScanned";
            public const string InvalidRuleName = "DataFingerPrintsClassificationRule_InvalidRuleName";
            public const string InvalidRuleNameCaption = "DataFingerPrintsClassificationRule_InvalidRuleNameCaption";

            protected Strings()
            {
            }
        }
    }
}
