/*
 * A Windows Forms dialog that creates or edits a context predicate matching data against a list of
 * file formats, then commits it through the policy manager. Init must run before the dialog is
 * shown: it either builds a new in-list predicate on the "DataFormat" parameter or loads an
 * existing one. The chosen formats are kept twice, as DefItems in defItems_ and as display text in
 * the list box, in the same order. Edit and Delete change both lists and raise WordCountChanged,
 * which re-evaluates the OK button. On OK, ApplyChanges_ validates the name, writes defItems_ into
 * the predicate, raises BeforeSave and replaces contextPred_ with the committed result.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
	using System;
	using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Resources;

	using Qios.DevSuite.Components;

	using Caltavex.Utils.Exceptions;
	using Caltavex.UI.Common.Utils;
	using Caltavex.Utils.Resources;
	using Caltavex.Common.InspectorEntities;
	using Caltavex.Common.Policy;
	using Caltavex.Common.Policy.Inspector;
	
	/// <summary>
	/// Rule dialog with a list of file types.
	/// </summary>
	public class FileTypesRule : System.Windows.Forms.Form, IPredicateForm, IDisposable
	{
		/// <summary>
		/// Name the rule had when Init ran, or the localized untitled string for a new rule;
		/// IsNewName_ compares against it so an unchanged name skips the uniqueness check.
		/// </summary>
		private string originalName_ = string.Empty;
		/// <summary>
		/// When true, Edit, Delete and the name/description panel are disabled and
		/// UpdateControlsState_ leaves Delete alone.
		/// </summary>
		private bool isBuiltin_;
		/// <summary>
		/// Set once the description changes and never cleared, so from then on the OK button stays
		/// enabled.
		/// </summary>
		private bool descriptionWasChanged_;
		/// <summary>
		/// Backing delegate for WordCountChanged; Init assigns wordCountChanged_ to it directly,
		/// which drops any handler added before Init.
		/// </summary>
		private EventHandler wordCountChanged;
		/// <summary>
		/// Backing delegate for BeforeSave, invoked in ApplyChanges_ just before the commit.
		/// </summary>
		private EventHandler beforeSave;

		#region Data members

		private IContainer components;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout mainGridBagLayout_;
		private Caltavex.UI.Common.Controls.Layout.AutoSizeLabel explanationLabel_;
		private BasicRuleDetails basicRuleDetails_;
		private System.Windows.Forms.ListBox listBoxFileTypes;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Panel panel2;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnDelete_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnEdit_;
		private System.Windows.Forms.Panel panel1;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnOK_;
		private Caltavex.UI.Common.Controls.Layout.LayoutXPButton btnCancel_;
		private Caltavex.UI.Common.Controls.Basic.HelpButton helpButton_;
		private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayoutBottom;
		private ContextPredicate contextPred_;

		private PolicyDefinition contextPredsDef_;
		private ResourceManager resourceManager_;
		private IPolicyManager policyMgr_;
        /// <summary>
        /// Parallel to listBoxFileTypes.Items: entry i here is the item shown at index i, which
        /// btnDelete_Click_ relies on.
        /// </summary>
        private List<DefItem> defItems_;
		private FileFormatsLocalizer localizer_;

		#endregion Data Members
        
        /// <summary>
        /// Wraps the localized format name so the list box shows it through ToString.
        /// </summary>
        private class ListBoxItem
        {
            private readonly string text_;

            public ListBoxItem(string text)
            {
                text_ = text;
            }

            public override string ToString()
            {
                return text_;
            }
        }
		/// <summary>
		/// Only builds the controls; Init supplies the policy manager, resources and predicate.
		/// </summary>
		public FileTypesRule()
		{
			InitializeComponent();
		}

		#region IPredicateForm Members
        
		/// <summary>
		/// Init the rule with the predicate.
		/// If predicate is null perform an on ad rule flow.
		/// </summary>
		/// <param name="policyMgr">Policy manager.</param>
		/// <param name="resourceManager">The resource manager.</param>
		/// <param name="contextPred">Predicate to init with.</param>
		/// <param name="additionalInfo">Additional information with the predicate.</param>
		public void Init(IPolicyManager policyMgr, ResourceManager resourceManager, BasePredicate contextPred, object additionalInfo)
		{
            localizer_ = new FileFormatsLocalizer(LocalizationUtils.CultureInfo);
            defItems_ = new List<DefItem>();
            
			policyMgr_ = policyMgr;
			resourceManager_ = resourceManager;
			// Definition metadata needed to construct a new ContextPredicate in the branch below.
			contextPredsDef_ = policyMgr_.GetDefMetadata(ReservedDefinitions.ContextPredicatesDefId);
            

			if(null == contextPred)
			{
				isBuiltin_ = false;
				contextPred_ = new ContextPredicate(contextPredsDef_);
				// A new rule matches when the DataFormat parameter is in the value list, with
				// values drawn from the file formats definition.
				contextPred_.ContextParameter = "DataFormat";
				contextPred_.CompareMode = CompareModes.InList;
				contextPred_.ParameterValuesDefinition = policyMgr_.GetDefMetadata(ReservedDefinitions.FileFormatsDefId);

				originalName_ = LocalizationUtils.GetString(resourceManager, Strings.UNTITLED);
			}
			else
			{
                isBuiltin_ = contextPred.BuiltIn;
				contextPred_ = contextPred as ContextPredicate;
				originalName_ = contextPred_.Name;
                // Fills defItems_ and the list box from the stored values, dropping any item whose
                // Id is already loaded.
                LoadSelectedFileTypes_(contextPred_.Values);
			}

			Text = LocalizationUtils.GetString(resourceManager_, Strings.TITLE, originalName_);

			if (null == contextPred_)
			{
				throw new ArgumentException("contextPred");
			}

			// Localize.
			Localize_();

			// Init. parameters.
			basicRuleDetails_.InitDetails(contextPred_.ToDefItem());

			// Init details.
			contextPred_.ConditionalOperator = ConditionalOperators.And;

			ControlUtils.AdjustButtonsWidths(btnEdit_, btnDelete_);
			ControlUtils.AdjustButtonsWidths(btnOK_, btnCancel_);

            listBoxFileTypes.SelectedIndexChanged += listBoxFileTypes_SelectedIndexChanged;

            // Runs before the built-in lines below, so for a non-built-in rule Delete starts
            // disabled until an item is selected.
            UpdateControlsState_();

			this.btnEdit_.Enabled = !isBuiltin_;
			// Delete keeps the state UpdateControlsState_ gave it only when the rule is not built
			// in.
			this.btnDelete_.Enabled = this.btnDelete_.Enabled && !isBuiltin_;
			this.basicRuleDetails_.Enabled = !isBuiltin_;

			basicRuleDetails_.OnRuleNameChanged += textboxRuleName_OnRuleNameChanged_;
			basicRuleDetails_.OnDescriptionChanged += basicRuleDetails_OnDescriptionChanged_;

			wordCountChanged = wordCountChanged_;
		}

		/// <summary>
		/// Explicit IDisposable implementation that forwards to the form's Dispose.
		/// </summary>
		void IDisposable.Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// The predicate that holds the rule content.
		/// Valid only after calling 'ShowDialog'
		/// </summary>
		public BasePredicate Predicate
		{
			get
			{
				return contextPred_;
			}
		}

		/// <summary>
		/// Sets the help topic for the help button.
		/// </summary>
		public string HelpTopic
		{
			set
			{
				helpButton_.HelpTopic = value;
			}
		}

		#endregion

        /// <summary>
        /// Validate the data in the dialog.
        /// </summary>
        /// <returns>True iff success</returns>
        private bool ValidateData_()
        {
            if (!basicRuleDetails_.ValidateChanges())
            {
                // Any failure from ValidateChanges is reported with the empty-name message.
                MessageBoxUtils.ShowInformation(this, LocalizationUtils.GetString(resourceManager_, Strings.EMPTY_NAME), Text, MessageBoxButtons.OK);
                return false;
            }

            return true;
        }

         /// <summary>
        /// Indicates if the new name is a new one or exists in the currently loaded rule.
        /// </summary>
        /// <param name="name">The name to check.</param>
        /// <returns></returns>
        private bool IsNewName_(string name)
        {
            // True for a predicate with no Id yet, or when the name differs from the one loaded;
            // renaming "A" to "B" returns true and triggers the uniqueness check.
            return null == contextPred_.Id ||
                name != originalName_;
        }

		/// <summary>
		/// Validate the inputs.
		/// Create new predicate.
		/// </summary>
		/// <returns>True iff success</returns>
		private bool ApplyChanges_()
		{
			// Init the result.
			DialogResult = DialogResult.None;
			// Validate the data.
			if (!ValidateData_())
			{
				return false;
			}

			// Check name uniqueness in the same definitions
            if (IsNewName_(basicRuleDetails_.RuleName))
            {
                // The name must be free among both context predicates and context groups.
                if (policyMgr_.IsItemNameUsed(ReservedDefinitions.ContextPredicatesDefId, basicRuleDetails_.RuleName) ||
                    policyMgr_.IsItemNameUsed(ReservedDefinitions.ContextGroupsDefId, basicRuleDetails_.RuleName))
                {
                    string message = LocalizationUtils.GetString(resourceManager_, Strings.NAME_ALREADY_USED);
                    string title = LocalizationUtils.GetString(resourceManager_, Strings.NAME_ALREADY_USED_CAPTION);
                    MessageBox.Show(this, message, title);

                    return false;
                }
            }

			/* Check if the name is a valid ALS definition name.
			 * Note that this is opposed to the predicate name validity*/
			if (!policyMgr_.IsValidDefName(basicRuleDetails_.RuleName))
			{
				string message = LocalizationUtils.GetString(resourceManager_, Strings.NAME_INVALID);
				string title = LocalizationUtils.GetString(resourceManager_, Strings.NAME_INVALID_CAPTION);
				MessageBox.Show(this, message, title);

				return false;
			}

			try
			{
                // Values is replaced wholesale by defItems_; the cast assumes the predicate stores
                // its values in a List<DefItem>.
                contextPred_.Values.Clear();
                ((List<DefItem>)contextPred_.Values).AddRange(defItems_);

				// Copy the UI changes to the predicate's properties
				basicRuleDetails_.CommitChanges(contextPred_.ToDefItem());

                if(beforeSave != null)
                {
                    // Handlers run after the UI details were committed to the predicate, so they
                    // see the new name and description.
                    beforeSave(this, EventArgs.Empty);
                }

				// Now actually commit the predicate to the policy.
				contextPred_ = new ContextPredicate(policyMgr_.CommitItemTree(contextPred_.ToDefItem(), true, true));
			}
			catch (SOperationAbortedException ex)
			{
				// Only these three errors are shown to the user and keep the dialog open; any
				// other abort is rethrown with its stack intact.
				if (Errors.PredicateNameAlreadyUsed == ex.Error)
				{
					// ALS definition name already used.
					string message = LocalizationUtils.GetString(resourceManager_, Strings.NAME_ALREADY_USED);
					MessageBox.Show(message, Text, MessageBoxButtons.OK);

					return false;
				}
				if (Errors.PredicateNameInvalid == ex.Error)
				{
					// ALS definition name invalid.
					string message = LocalizationUtils.GetString(resourceManager_, Strings.NAME_INVALID);
					MessageBox.Show(message, Text, MessageBoxButtons.OK);

					return false;
				}
				if (Errors.DefStoreInaccessibleLocation == ex.Error)
				{
					MessageBoxUtils.ShowError(resourceManager_, Errors.DefStoreInaccessibleLocation);
					return false;
				}
				throw;
			}

			return true;
		}

		/// <summary>
		/// Localize the dialog.
		/// </summary>
		private void Localize_()
		{
			// Replaces the designer placeholder texts with localized strings and applies the
			// shared font.
			btnOK_.Text = LocalizationUtils.GetString(resourceManager_, Strings.OK);
			btnCancel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.CANCEL);
			btnDelete_.Text = LocalizationUtils.GetString(resourceManager_, Strings.DELETE);
			btnEdit_.Text = LocalizationUtils.GetString(resourceManager_, Strings.EDIT);
			explanationLabel_.Text = LocalizationUtils.GetString(resourceManager_, Strings.EXPLANATION_LABEL);
			Font = LocalizationUtils.NormalFont;
		}

		#region Event Handlers

		/// <summary>
		/// The dialog closes only when ApplyChanges_ succeeds; otherwise the messages it showed
		/// leave the user in the form.
		/// </summary>
		private void btnOK_Click_(object sender, System.EventArgs e)
		{
			if(ApplyChanges_())
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		/// <summary>
		/// Closes without touching the predicate, so Predicate still returns what Init set up.
		/// </summary>
		private void btnCancel_Click_(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

        /// <summary>
        /// Handles OnAdd from the selection dialog, so items are added while it is still open; the
        /// later load after OK skips them because their Ids already exist.
        /// </summary>
        private void OnSelectionDialogAdd_(object sender, EventArgs e)
        {
            LoadSelectedFileTypes_(((FileTypeSelectionDialog)sender).SelectedTypesItems);
        }

        /// <summary>
        /// Adds each incoming item unless one with the same Id is present, checked by a linear
        /// search; with [A,B] loaded and [B,C] incoming only C is added, to both lists.
        /// </summary>
        private void LoadSelectedFileTypes_(IEnumerable<DefItem> items)
        {
            foreach (DefItem item in items)
            {
                if (null == defItems_.Find(defItem => defItem.Id.Equals(item.Id)))
                {
                    defItems_.Add(item);
                    listBoxFileTypes.Items.Add(new ListBoxItem(localizer_.LocalizeFileFormat(item.Value)));
                }
            }
        }

        private void btnDelete_Click_(object sender, EventArgs e)
        {
            if ((listBoxFileTypes.SelectedIndex >= 0) && (defItems_.Count > 0))
            {
                defItems_.RemoveAt(listBoxFileTypes.SelectedIndex);
                // The list box entry is removed after defItems_, because removing it first would
                // change SelectedIndex before the second removal read it.
                listBoxFileTypes.Items.RemoveAt(listBoxFileTypes.SelectedIndex);
                if ( wordCountChanged != null)
                {
                    wordCountChanged(this,EventArgs.Empty);
                }
            }
        }

        private void listBoxFileTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControlsState_();
        }

        /// <summary>
        /// Enables Delete only while an item is selected.
        /// </summary>
        private void UpdateControlsState_()
        {
            if (isBuiltin_)
            {
                return;
            }

            this.btnDelete_.Enabled = (null != listBoxFileTypes.SelectedItem);
        }

        /// <summary>
        /// Passes the Ids already chosen to the selection dialog; wordCountChanged is raised
        /// afterwards even if the dialog was cancelled.
        /// </summary>
        private void btnEdit_Click_(object sender, EventArgs e)
        {
            using (FileTypeSelectionDialog selectionDialog = new FileTypeSelectionDialog())
            {
                // Set the selected IDs
                object[] existingIds = new object[defItems_.Count];
                for (int i = 0; i < defItems_.Count; i++)
                {
                    existingIds[i] = defItems_[i].Id;
                }
                selectionDialog.HelpTopic = helpButton_.HelpTopic;
                selectionDialog.Init(policyMgr_, resourceManager_, existingIds);
                selectionDialog.OnAdd += OnSelectionDialogAdd_;
                if (DialogResult.OK == selectionDialog.ShowDialog(this))
                {
                    LoadSelectedFileTypes_(selectionDialog.SelectedTypesItems);
                }
            }

            if (wordCountChanged != null)
            {
                wordCountChanged(this, EventArgs.Empty);
            }
        }

		/// <summary>
		/// Raised when the condition is changed.
		/// </summary>
		public event EventHandler WordCountChanged
		{
			add
			{
				wordCountChanged += value;
			}
			remove
			{
				wordCountChanged -= value;
			}
		}

		/// <summary>
		/// Handle changes in the list of file types.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void wordCountChanged_(object sender, EventArgs e)
		{
			UpdateOkButton_();
		}

		/// <summary>
		/// Make OK button enabled if the description is changed.
		/// </summary>
		private void basicRuleDetails_OnDescriptionChanged_()
		{
			// The flag is set before the update so the description change alone enables OK.
			descriptionWasChanged_ = true;
			UpdateOkButton_();
		}
		/// <summary>
		/// Update OK button.
		/// </summary>
		/// <param name="s">Rule name.</param>
		private void textboxRuleName_OnRuleNameChanged_(string s)
		{
			UpdateOkButton_();
		}
		/// <summary>
		/// Update OK button state.
		/// </summary>
		private void UpdateOkButton_()
		{
			// OK is enabled when the list is non-empty and the name is not blank after trimming
			// spaces, or once the description changed; two items with name "  " keep it disabled
			// unless the description was edited.
			this.btnOK_.Enabled = ((listBoxFileTypes.Items.Count > 0)
				&& !basicRuleDetails_.RuleName.Trim(new char[] { ' ' }).Equals(string.Empty))
				|| descriptionWasChanged_;
		}

        /// <summary>
        /// Raised before the rule is added to the policy
        /// </summary>
        public event EventHandler BeforeSave
        {
            add
            {
                beforeSave += value;
            }
            remove
            {
                beforeSave -= value;
            }
        }

		#endregion

		#region Overridden members

		/// <summary>
		/// Releases the components container created in InitializeComponent before the base form
		/// cleans up.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && null != components)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileTypesRule));
            this.explanationLabel_ = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this.mainGridBagLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.listBoxFileTypes = new System.Windows.Forms.ListBox();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOK_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnCancel_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnEdit_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.btnDelete_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.basicRuleDetails_ = new Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl.BasicRuleDetails();
            this.gridBagLayoutBottom = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).BeginInit();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutBottom)).BeginInit();
            this.SuspendLayout();
            // 
            // explanationLabel_
            // 
            this.explanationLabel_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.explanationLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this.explanationLabel_.Location = new System.Drawing.Point(10, 76);
            this.explanationLabel_.Name = "explanationLabel_";
            this.explanationLabel_.Size = new System.Drawing.Size(93, 13);
            this.explanationLabel_.TabIndex = 12;
            this.explanationLabel_.Text = "_explanationLabel";
            this.explanationLabel_.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mainGridBagLayout_
            // 
            this.mainGridBagLayout_.BottomMargin = 10;
            this.mainGridBagLayout_.ContainerControl = this;
            this.mainGridBagLayout_.HorzFarMargin = 10;
            this.mainGridBagLayout_.HorzNearMargin = 10;
            this.mainGridBagLayout_.TopMargin = 10;
            this.mainGridBagLayout_.SetConstraints(this.listBoxFileTypes, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 3, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 5), 0, 0, false));
            this.listBoxFileTypes.FormattingEnabled = true;
            this.listBoxFileTypes.Location = new System.Drawing.Point(10, 94);
            this.mainGridBagLayout_.SetMinimumSize(this.listBoxFileTypes, new System.Drawing.Size(385, 173));
            this.listBoxFileTypes.Name = "listBoxFileTypes";
            this.mainGridBagLayout_.SetPreferredSize(this.listBoxFileTypes, new System.Drawing.Size(385, 173));
            this.listBoxFileTypes.Size = new System.Drawing.Size(450, 264);
            this.listBoxFileTypes.TabIndex = 15;
            // 
            // panelBottom
            // 
            this.mainGridBagLayout_.SetConstraints(this.panelBottom, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.panelBottom.Controls.Add(this.helpButton_);
            this.panelBottom.Controls.Add(this.panel1);
            this.panelBottom.Controls.Add(this.btnOK_);
            this.panelBottom.Controls.Add(this.btnCancel_);
            this.panelBottom.Location = new System.Drawing.Point(10, 397);
            this.mainGridBagLayout_.SetMinimumSize(this.panelBottom, new System.Drawing.Size(600, 34));
            this.panelBottom.Name = "panelBottom";
            this.mainGridBagLayout_.SetPreferredSize(this.panelBottom, new System.Drawing.Size(600, 34));
            this.panelBottom.Size = new System.Drawing.Size(450, 34);
            this.panelBottom.TabIndex = 16;
            // 
            // helpButton_
            // 
            this.gridBagLayoutBottom.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("helpButton_.Disable")));
            this.helpButton_.HelpTopic = "HelpTopics_General_Base";
            this.helpButton_.Location = new System.Drawing.Point(0, 4);
            this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("helpButton_.MouseOver")));
            this.helpButton_.Name = "helpButton_";
            this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("helpButton_.Normal")));
            this.helpButton_.Pressed = false;
            this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("helpButton_.Selected")));
            this.helpButton_.Size = new System.Drawing.Size(26, 26);
            this.helpButton_.TabIndex = 21;
            // 
            // panel1
            // 
            this.gridBagLayoutBottom.SetConstraints(this.panel1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel1.Location = new System.Drawing.Point(26, 9);
            this.gridBagLayoutBottom.SetMinimumSize(this.panel1, new System.Drawing.Size(450, 15));
            this.panel1.Name = "panel1";
            this.gridBagLayoutBottom.SetPreferredSize(this.panel1, new System.Drawing.Size(450, 15));
            this.panel1.Size = new System.Drawing.Size(249, 15);
            this.panel1.TabIndex = 19;
            // 
            // btnOK_
            // 
            this.btnOK_.AutoSize = true;
            this.gridBagLayoutBottom.SetConstraints(this.btnOK_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnOK_.Enabled = false;
            this.btnOK_.HGap = 15;
            this.btnOK_.Location = new System.Drawing.Point(275, 5);
            this.btnOK_.Name = "_btnOK";
            this.btnOK_.TabIndex = 18;
            this.btnOK_.Text = "_btnOK";
            this.btnOK_.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this.btnOK_.Click += new System.EventHandler(this.btnOK_Click_);
            // 
            // btnCancel_
            // 
            this.btnCancel_.AutoSize = true;
            this.gridBagLayoutBottom.SetConstraints(this.btnCancel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnCancel_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel_.HGap = 15;
            this.btnCancel_.Location = new System.Drawing.Point(355, 5);
            this.btnCancel_.Name = "_btnCancel";
            this.btnCancel_.Size = new System.Drawing.Size(95, 23);
            this.btnCancel_.TabIndex = 17;
            this.btnCancel_.Text = "_btnCancel";
            this.btnCancel_.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this.btnCancel_.Click += new System.EventHandler(this.btnCancel_Click_);
            // 
            // btnEdit_
            // 
            this.btnEdit_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.btnEdit_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.btnEdit_.HGap = 15;
            this.btnEdit_.Location = new System.Drawing.Point(10, 364);
            this.btnEdit_.Name = "_btnEdit";
            this.btnEdit_.Size = new System.Drawing.Size(78, 23);
            this.btnEdit_.TabIndex = 19;
            this.btnEdit_.Text = "_btnEdit";
            this.btnEdit_.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this.btnEdit_.Click += new System.EventHandler(this.btnEdit_Click_);
            // 
            // btnDelete_
            // 
            this.btnDelete_.AutoSize = true;
            this.mainGridBagLayout_.SetConstraints(this.btnDelete_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.btnDelete_.HGap = 15;
            this.btnDelete_.Location = new System.Drawing.Point(93, 364);
            this.btnDelete_.Name = "_btnDelete";
            this.btnDelete_.Size = new System.Drawing.Size(92, 23);
            this.btnDelete_.TabIndex = 20;
            this.btnDelete_.Text = "_btnDelete";
            this.btnDelete_.UIStyle = Xceed.UI.UIStyle.OfficeXP;
            this.btnDelete_.Click += new System.EventHandler(this.btnDelete_Click_);
            // 
            // panel2
            // 
            this.mainGridBagLayout_.SetConstraints(this.panel2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 3, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.panel2.Location = new System.Drawing.Point(185, 368);
            this.mainGridBagLayout_.SetMinimumSize(this.panel2, new System.Drawing.Size(450, 15));
            this.panel2.Name = "panel2";
            this.mainGridBagLayout_.SetPreferredSize(this.panel2, new System.Drawing.Size(450, 15));
            this.panel2.Size = new System.Drawing.Size(275, 15);
            this.panel2.TabIndex = 21;
            // 
            // basicRuleDetails_
            // 
            this.basicRuleDetails_.AutoSize = true;
            this.basicRuleDetails_.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.basicRuleDetails_.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.mainGridBagLayout_.SetConstraints(this.basicRuleDetails_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 3, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.North, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.basicRuleDetails_.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.basicRuleDetails_.Location = new System.Drawing.Point(10, 10);
            this.basicRuleDetails_.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.mainGridBagLayout_.SetMinimumSize(this.basicRuleDetails_, new System.Drawing.Size(466, 61));
            this.basicRuleDetails_.Name = "basicRuleDetails_";
            this.mainGridBagLayout_.SetPreferredSize(this.basicRuleDetails_, new System.Drawing.Size(466, 61));
            this.basicRuleDetails_.RuleDescription = "";
            this.basicRuleDetails_.RuleName = "";
            this.basicRuleDetails_.Size = new System.Drawing.Size(458, 70);
            this.basicRuleDetails_.TabIndex = 11;
            // 
            // gridBagLayoutBottom
            // 
            this.gridBagLayoutBottom.ContainerControl = this.panelBottom;
            // 
            // FileTypesRule
            // 
            this.AcceptButton = this.btnOK_;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(224)))), ((int)(((byte)(226)))));
            this.CancelButton = this.btnCancel_;
            this.ClientSize = new System.Drawing.Size(470, 441);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.btnDelete_);
            this.Controls.Add(this.btnEdit_);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.listBoxFileTypes);
            this.Controls.Add(this.explanationLabel_);
            this.Controls.Add(this.basicRuleDetails_);
            this.MaximizeBox = false;
            this.Name = "FileTypesRule";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "FilePropertiesTextRule";
            ((System.ComponentModel.ISupportInitialize)(this.mainGridBagLayout_)).EndInit();
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayoutBottom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Explicit IPredicateForm implementation that shows the form modally and returns its
		/// result.
		/// </summary>
		DialogResult IPredicateForm.ShowDialog()
		{
			return ShowDialog();
		}
		
		#endregion
		
		#region Strings

			/// <summary>
			/// Resource keys looked up through resourceManager_ by LocalizationUtils.
			/// </summary>
			private static class Strings
			{
				public const string TITLE = "FileTypesRule_Title";
				public const string EMPTY_NAME = "FileTypesRule_BasicRuleDetails_EmptyName";
				public const string OK = "FileTypesRule_btnOK";
				public const string DELETE = "FileTypesRule_btnDelete";
				public const string EDIT = "FileTypesRule_btnEdit";
				public const string CANCEL = "FileTypesRule_btnCancel";
				public const string EXPLANATION_LABEL = "FileTypesRule_explanationLabel";
				public const string NAME_ALREADY_USED = "FileTypesRule_NameAlreadyUsed";
				public const string NAME_ALREADY_USED_CAPTION = "FileTypesRule_NameAlreadyUsedCaption";
				public const string NAME_INVALID = "FileTypesRule_NameInvalid";
				public const string NAME_INVALID_CAPTION = "FileTypesRule_NameInvalidCaption";
				public const string UNTITLED = "UntitledStr";
			}

			#endregion //Strings
	}
}
