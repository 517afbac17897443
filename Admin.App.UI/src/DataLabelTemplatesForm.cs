/*
 * Edits the data-label templates kept in one serialized entry of the Global reserved policy's
 * settings body, and writes them back only when the dialog closes with OK. Initialize has to run
 * before the form is shown, because the handlers and Save_ read config_, settingsPolicy_ and
 * resourceManager_, and only Initialize and Localize_ set them. The three thumbnails show the
 * labels of the template chosen by mode and level. Clicking a thumbnail's edit button opens a
 * modal editor on that label. Mode switches and editor OKs only change config_ and enable the OK
 * button. OnClosing then calls Save_, and a failed save keeps the form open.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

using Xceed.Editors;
using Xceed.UI;

using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.Utils.Trace;

namespace Caltavex.Protector.Admin.App.UI
{
    /// <summary>
    /// Data Label templates form.
    /// </summary>
    public class DataLabelTemplatesForm : Form
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        public DataLabelTemplatesForm() : this(TracerFactory.GetTracer(typeof(DataLabelTemplatesForm))) { }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="tracer">tracer</param>
        public DataLabelTemplatesForm(Tracer tracer)
        {
            // Builds every control and wires the radio, combo and thumbnail handlers, so it has to
            // come before anything else touches the controls.
            InitializeComponent();
            
            // The tracer is used only by Save_, to log save failures.
            tracer_ = tracer;
        }

        /// <summary>
        /// Initializes the dialog.
        /// </summary>
        /// <param name="policyManager">policy manager</param>
        public void Initialize(IPolicyManager policyManager)
        {
            // Runs first because the combo's default entry at index 0 and the mode warning use
            // strings loaded here, and Save_ and the editor dialog need resourceManager_.
            Localize_();

            // Kept for the commit at the end of Save_.
            policyManager_ = policyManager;

            // The Global reserved policy is fetched once and held, and Save_ writes its body back
            // into this same object.
            settingsPolicy_ = policyManager_.GetReservedPolicy(Caltavex.Common.Policy.ReservedPolicyIds.ReservedIds.Global);
            // The cast assumes the body under SETTINGS_BODY_NAME is a SettingsPolicyBody, so any
            // other type throws InvalidCastException here. Save_ reads the body again rather than
            // keeping this reference.
            SettingsPolicyBody inspection = (SettingsPolicyBody) settingsPolicy_.GetBody(SETTINGS_BODY_NAME);
            // The whole sensitivity configuration is parsed from one serialized entry of the
            // settings body, and Save_ writes it back to that same entry with ToXml.
            config_ = new SensitivityLevelsConfig(System.Convert.ToString(inspection[CONFIG_NAME]));

            ///////////////////////////////////////////////////////////////////
            
            basicRadio_.Checked = (config_.GetMode() == SensitivityLevelsConfig.Modes.Basic);
            // The radios share a container, so checking one clears the other. Only advancedRadio_
            // has a CheckedChanged handler, and it sees both directions.
            advancedRadio_.Checked = !basicRadio_.Checked;
            // The level selector applies only to advanced mode, which keeps one template per
            // sensitivity level.
            levelsCombo_.Enabled = levelsLabel_.Enabled = advancedRadio_.Checked;

            ///////////////////////////////////////////////////////////////////

            levelsCombo_.Items.Clear();
            // Index 0 is always the default template entry, and OnSelectedSensitivityLevelChanged_
            // relies on that. Each item is a one-element row because the combo has a single
            // column.
            levelsCombo_.Items.Add(new object[] { defaultLabelLocString_ });

            // With no levels, the combo holds only the default entry, and advanced mode then has
            // nothing else to pick.
            foreach (SensitivityLevel level in config_.Levels)
            {
                // Levels follow the order of config_.Levels, and a level is later found again by
                // this name.
                levelsCombo_.Items.Add(new object[] { level.Name });
            }

            // This can raise SelectedItemChanged, which shows the basic template, the same one
            // displayed right after.
            levelsCombo_.SelectedIndex = 0; // default

            ///////////////////////////////////////////////////////////////////

            ShowTemplate_(config_.BasicTemplate);
        }

        /// <summary>
        /// Localizes the dialog.
        /// </summary>
        public void Localize_()
        {
            // Child controls that don't set their own font inherit this one.
            Font = LocalizationUtils.NormalFont;
            // The same manager is handed to the thumbnails, the editor dialogs and the error box
            // in Save_.
            resourceManager_ = LocalizationUtils.OpenResource();

            // Replaces the designer's placeholder caption.
            Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.Title);

            // Initialize uses this string as the text of combo index 0, which is why it runs
            // Localize_ first.
            defaultLabelLocString_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.DefaultLabel);

            // The edit descriptions are only stored here. OnThumbnailEditClicked_ passes the one
            // for the clicked label type to the editor.
            emailSubjectEditDesc_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailSubjectEditDesc);
            emailHeaderEditDesc_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailHeaderEditDesc);
            emailFooterEditDesc_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailFooterEditDesc);

            // The mode handler uses these two strings as the title and text of the warning shown
            // before a switch to basic.
            toBasicWarningTitle_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.ToBasicWarningTitle);
            toBasicWarningText_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.ToBasicWarningText);

            // Each label type has its own pair of radio captions for the editor, chosen in
            // OnThumbnailEditClicked_.
            emailSubjectAddLabelRadioText_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailSubjectAddLabelRadioText);
            emailSubjectDoNotAddLabelRadioText_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailSubjectDoNotAddLabelRadioText);
            emailHeaderAddLabelRadioText_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailHeaderAddLabelRadioText);
            emailHeaderDoNotAddLabelRadioText_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailHeaderDoNotAddLabelRadioText);
            emailFooterAddLabelRadioText_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailFooterAddLabelRadioText);
            emailFooterDoNotAddLabelRadioText_ = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailFooterDoNotAddLabelRadioText);

            // The designer put each control's name into its text as a placeholder, and these lines
            // replace it.
            selectModeLabel_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.SelectModeLabel);
            basicRadio_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.BasicRadioText);
            advancedRadio_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.AdvancedRadioText);
            levelsLabel_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.LevelsLabel);
            templatesPanel_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.TemplatesPanel);
            // These texts are in place before OnLoad, so the width matching there measures the
            // localized captions.
            okButton_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.OK);
            cancelButton_.Text = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.Cancel);

            // This overrides the empty topic set by the designer.
            helpButton_.HelpTopic = Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.HelpTopics.PolicyWorld.DataLabeling;

            ///////////////////////////////////////////////////////////////////

            emailSubject_.Localize(resourceManager_);
            // Each thumbnail localizes its own contents with the same resource manager.
            emailHeader_.Localize(resourceManager_);
            emailFooter_.Localize(resourceManager_);

            // These titles replace the placeholder titles set by the designer.
            emailSubject_.Title = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailSubjectTitle);
            emailHeader_.Title = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailHeaderTitle);
            emailFooter_.Title = LocalizationUtils.GetString<Strings>(resourceManager_, Strings.EmailFooterTitle);
        }

        /// <summary>
        /// Saves the policy's configuration.
        /// </summary>
        /// <returns>true if succeeds</returns>
        private bool Save_()
        {
            // Both catch blocks return false, so an error from fetching the body, serializing
            // config_ or committing never escapes to OnClosing.
            try
            {
                // The body is read back from the policy, and only the content-inspection entry is
                // replaced, so the other settings in the body are kept.
                SettingsPolicyBody inspection = (SettingsPolicyBody)settingsPolicy_.GetBody(SETTINGS_BODY_NAME);
                // config_ is serialized as a whole, so the mode and every template it holds go
                // into this one entry together.
                inspection[CONFIG_NAME] = config_.ToXml();
                // The edited body is put back under the same name, with the version value of the
                // SettingsPolicyBody type.
                settingsPolicy_.SetBody(SETTINGS_BODY_NAME, inspection, SettingsPolicyBody.Version);
                // Nothing reaches the policy store until this commit, and everything edited in the
                // dialog lives only in config_ before it.
                policyManager_.CommitReservedPolicy(settingsPolicy_);

                // True lets OnClosing finish the close.
                return true;
            }
            catch (SOperationAbortedException e)
            {
                // Only this exception type is shown to the user, and the dialog stays open.
                tracer_.Error(e, "Error while saving Data Label config to Global Settings Policy");
                // The error box uses resourceManager_, so Localize_ must have run before any save.
                MessageBoxUtils.ShowError(resourceManager_, e);
                // False makes OnClosing cancel the close.
                return false;
            }
            catch (Exception e)
            {
                // Any other failure is only traced. False still keeps the dialog open, but no
                // message is shown.
                tracer_.Error(e, "Error while saving Data Label config to Global Settings Policy");
                // The user sees the dialog stay open with no explanation, and the details are only
                // in the trace.
                return false;
            }
        }

        /// <summary>
        /// Invoked when thumbnail edit button is clicked.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">args</param>
        private void OnThumbnailEditClicked_(object sender, DataLabelThumbnail.DataLabelEventArgs e)
        {
            // Label types other than these three are ignored.
            switch (e.DataLabel.Type)
            {
                // The subject is edited as plain text, so false is passed for rich text. Header
                // and footer pass true.
                case DataLabel.Types.EmailSubject:
                    DisplayDataLabelEditorForm_(
                        emailSubjectEditDesc_,
                        emailSubjectAddLabelRadioText_,
                        emailSubjectDoNotAddLabelRadioText_,
                        false,
                        e.DataLabel);
                    break;

                // The header and the footer use their own descriptions and radio captions, but
                // they share the rich-text setting.
                case DataLabel.Types.EmailHeader:
                    DisplayDataLabelEditorForm_(emailHeaderEditDesc_,
                        emailHeaderAddLabelRadioText_,
                        emailHeaderDoNotAddLabelRadioText_,
                        true,
                        e.DataLabel);
                    break;

                case DataLabel.Types.EmailFooter:
                    DisplayDataLabelEditorForm_(emailFooterEditDesc_,
                        emailFooterAddLabelRadioText_,
                        emailFooterDoNotAddLabelRadioText_,
                        true,
                        e.DataLabel);
                    break;
            }
        }

        /// <summary>
        /// Opens a dialog for editing a data label
        /// </summary>
        /// <param name="desc">dialog desc</param>
        /// <param name="addLabelRadioText">text for radio to select add a label</param>
        /// <param name="doNotAddLabelRadioText">text for radio to select do not add a label</param>
        /// <param name="isRichText">does the label support rich text</param>
        /// <param name="label">the data label</param>
        private void DisplayDataLabelEditorForm_(
            string desc,
            string addLabelRadioText,
            string doNotAddLabelRadioText,
            bool isRichText,
            DataLabel label)
        {
            // The editor is disposed when this block ends, whatever the result.
            using (DataLabelEditorForm dialog = new DataLabelEditorForm())
            {
                // The editor takes its strings from the same manager as this form.
                dialog.Localize(resourceManager_);
                // Icon and back colour are copied so that the editor looks like its owner.
                dialog.Icon = Icon;
                dialog.BackColor = BackColor;

                // Description and radio captions are the strings chosen for the label type.
                dialog.Description = desc;
                dialog.LabelRadioText = addLabelRadioText;
                dialog.NoLabelRadioText = doNotAddLabelRadioText;

                // The editor gets the label object that the thumbnail shows, which is the one held
                // in the current template of config_.
                dialog.DataLabel = label;
                // False here makes the editor work in plain text, and this is the case for the
                // subject.
                dialog.RichText = isRichText;
                // The editor gets the placeholder tokens from the configuration being edited, not
                // from the saved policy.
                dialog.ClassificationNameToken = config_.ClassificationNameToken;
                dialog.SensitivityLevelToken = config_.SensitivityLevelToken;

                // Only OK marks the form dirty, so Cancel in the editor leaves the OK button as it
                // was.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Marks the form dirty so that OK becomes available and a close with OK saves
                    // config_.
                    SetDirty_();
                }
            }
        }

        /// <summary>
        /// On load we give the buttons the same width
        /// </summary>
        /// <param name="e">args</param>
        protected override void OnLoad(EventArgs e)
        {
            // The base call raises the Load event before the widths are matched.
            base.OnLoad(e);
            // This runs after base.OnLoad, once the localized button texts are in place, so both
            // buttons take the width of the wider text.
            LayoutXPButton.SetButtonsWidthToMax(okButton_, cancelButton_);
        }

        /// <summary>
        /// Close window handling
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Only an OK close saves. Cancel or the close box discards every change held in
            // config_.
            if (DialogResult == DialogResult.OK)
            {
                // Donot let the form close if there is an error in the setting
                if (!Save_())
                {
                    // Cancelling leaves the form open with the user's edits still in config_, so
                    // the user can press OK again or Cancel.
                    e.Cancel = true;
                }
            }

            // The base call raises the Closing event with e, so subscribers see the cancel flag
            // set above.
            base.OnClosing(e);
        }

        ///////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Switches between basic and advanced mode
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void OnAdvancedModeRadioButtonCheckedChanged_(object sender, EventArgs e)
        {
            // This is set while the radios are reverted after a declined warning, so that change
            // neither updates the mode nor enables OK.
            if (ignoreEvents_)
            {
                // Returning early also leaves the combo and label enabled states as they were.
                return;
            }

            //
            // ADVANCED -> BASIC
            //
            if (basicRadio_.Checked)
            {
                // The warning is modal and owned by this form. Only a switch towards basic shows
                // it.
                DialogResult result = MessageBox.Show(this,
                                                      toBasicWarningText_,
                                                      toBasicWarningTitle_,
                                                      MessageBoxButtons.OKCancel,
                                                      MessageBoxIcon.Warning);

                // If the warning is declined, advanced mode is restored and config_ keeps its
                // advanced mode.
                if (result != DialogResult.OK)
                {
                    // While the flag is set, the CheckedChanged raised by the next two assignments
                    // returns at once.
                    ignoreEvents_ = true; // we don't want to recurse since we change value of radio buttons
                    basicRadio_.Checked = false;
                    advancedRadio_.Checked = true;
                    // Cleared right away so that the user's next click on a radio is handled
                    // again.
                    ignoreEvents_ = false;
                    return;
                }

                // After the switch is confirmed, the default template is shown, because basic mode
                // uses that template alone.
                levelsCombo_.SelectedIndex = 0; // default
                // In basic mode the level selection no longer applies, so the default template is
                // shown even if SelectedIndex was already 0 and raised no event.
                ShowTemplate_(config_.BasicTemplate);
            }
            
            //
            // BASIC <-> ADVANCED
            //
            levelsCombo_.Enabled = advancedRadio_.Checked;
            // The label is kept in step with the combo.
            levelsLabel_.Enabled = levelsCombo_.Enabled;
            // The mode lives only in config_ until Save_ runs on OK.
            config_.SetMode(advancedRadio_.Checked ? SensitivityLevelsConfig.Modes.Advanced : SensitivityLevelsConfig.Modes.Basic);

            // Both directions end here. A switch from basic to advanced skips the warning and only
            // enables the combo, stores the mode and marks the form dirty.
            SetDirty_();
        }

        /// <summary>
        /// A level was selected in the combobox
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">arguments</param>
        private void OnSelectedSensitivityLevelChanged_(object sender, EventArgs e)
        {
            // Default
            if (levelsCombo_.SelectedIndex == 0)
            {
                // The default entry always shows the basic template, in either mode.
                ShowTemplate_(config_.BasicTemplate);
                // The return keeps the level search below from running, because index 0 has no
                // level.
                return;
            }
            
            // Levels
            string name = System.Convert.ToString(levelsCombo_.SelectedItem[0]);

            // Levels are matched by name. With duplicate names the first one wins, and with no
            // match the current display stays.
            foreach (SensitivityLevel level in config_.Levels)
            {
                // The comparison is the ordinal, case-sensitive string equality of ==.
                if (level.Name == name)
                {
                    // Like the basic template, the level's template is shown through the same
                    // three thumbnails.
                    ShowTemplate_(level.Template);
                    // Stops at the first match, so later levels with the same name are never
                    // shown.
                    break;
                }
            }
        }

        /// <summary>
        /// Display a template.
        /// </summary>
        /// <param name="template">template</param>
        private void ShowTemplate_(DataLabelTemplate template)
        {
            // The thumbnails get the template's label objects, and the editor dialog later opens
            // on these same objects.
            emailSubject_.DataLabel = template[DataLabel.Types.EmailSubject];
            // Each label type is looked up in the template by its own key. The thumbnail that is
            // assigned decides which editor strings a later edit click gets.
            emailHeader_.DataLabel = template[DataLabel.Types.EmailHeader];
            emailFooter_.DataLabel = template[DataLabel.Types.EmailFooter];
        }

        /// <summary>
        /// Enables the OK button.
        /// </summary>
        private void SetDirty_()
        {
            // OK starts disabled in the designer. Any change enables it, and nothing disables it
            // again.
            okButton_.Enabled = true;
        }

        ///////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">true to dispose</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the three GridBagLayout objects, which were created with it in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                // This disposes the layouts. The child controls are disposed by the base call.
                components.Dispose();
            }
            // The base call disposes the form and its child controls, the thumbnails and buttons
            // among them.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Auto-generated code
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataLabelTemplatesForm));
            this.selectModeLabel_ = new System.Windows.Forms.Label();
            this.basicRadio_ = new System.Windows.Forms.RadioButton();
            this.advancedRadio_ = new System.Windows.Forms.RadioButton();
            this.levelsLabel_ = new System.Windows.Forms.Label();
            this.levelsCombo_ = new Caltavex.UI.Common.Controls.Layout.LayoutComboBox();
            this.levelsComboButton_ = new Xceed.Editors.WinButton();
            this.templatesPanel_ = new System.Windows.Forms.GroupBox();
            this.emailSubject_ = new Caltavex.Protector.Admin.App.UI.DataLabelThumbnail();
            this.emailHeader_ = new Caltavex.Protector.Admin.App.UI.DataLabelThumbnail();
            this.emailFooter_ = new Caltavex.Protector.Admin.App.UI.DataLabelThumbnail();
            this.formLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.cancelButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.okButton_ = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this.bottomSeparator_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.helpButton_ = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this.templatesLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this.bottomPanel_ = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this.bottomPanelLayout_ = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.levelsCombo_)).BeginInit();
            this.levelsCombo_.SuspendLayout();
            this.templatesPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.formLayout_)).BeginInit();
            this.bottomPanel_.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.templatesLayout_)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanelLayout_)).BeginInit();
            this.SuspendLayout();
            // 
            // selectModeLabel_
            // 
            this.selectModeLabel_.AutoSize = true;
            this.formLayout_.SetConstraints(this.selectModeLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 2, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(((Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top)
                        | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom))), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.selectModeLabel_.Location = new System.Drawing.Point(15, 15);
            this.formLayout_.SetMinimumSize(this.selectModeLabel_, new System.Drawing.Size(196, 13));
            this.selectModeLabel_.Name = "selectModeLabel_";
            this.formLayout_.SetPreferredSize(this.selectModeLabel_, new System.Drawing.Size(196, 13));
            this.selectModeLabel_.Size = new System.Drawing.Size(196, 13);
            this.selectModeLabel_.TabIndex = 0;
            this.selectModeLabel_.Text = "selectModeLabel_";
            // 
            // basicRadio_
            // 
            this.basicRadio_.AutoSize = true;
            this.formLayout_.SetConstraints(this.basicRadio_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 2, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(((Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top)
                        | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom))), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(12, 0, 0, 5), 0, 0, false));
            this.basicRadio_.Location = new System.Drawing.Point(27, 33);
            this.formLayout_.SetMinimumSize(this.basicRadio_, new System.Drawing.Size(559, 17));
            this.basicRadio_.Name = "basicRadio_";
            this.formLayout_.SetPreferredSize(this.basicRadio_, new System.Drawing.Size(559, 17));
            this.basicRadio_.Size = new System.Drawing.Size(381, 17);
            this.basicRadio_.TabIndex = 1;
            this.basicRadio_.TabStop = true;
            this.basicRadio_.Text = "basicRadio_";
            this.basicRadio_.UseVisualStyleBackColor = true;
            // 
            // advancedRadio_
            // 
            this.advancedRadio_.AutoSize = true;
            this.formLayout_.SetConstraints(this.advancedRadio_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 2, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(((Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top)
                        | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom))), Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(12, 0, 0, 7), 0, 0, false));
            this.advancedRadio_.Location = new System.Drawing.Point(27, 55);
            this.formLayout_.SetMinimumSize(this.advancedRadio_, new System.Drawing.Size(559, 17));
            this.advancedRadio_.Name = "advancedRadio_";
            this.formLayout_.SetPreferredSize(this.advancedRadio_, new System.Drawing.Size(559, 17));
            this.advancedRadio_.Size = new System.Drawing.Size(384, 17);
            this.advancedRadio_.TabIndex = 2;
            this.advancedRadio_.Text = "advancedRadio_";
            this.advancedRadio_.UseVisualStyleBackColor = true;
            this.advancedRadio_.CheckedChanged += new System.EventHandler(this.OnAdvancedModeRadioButtonCheckedChanged_);
            // 
            // levelsLabel_
            // 
            this.levelsLabel_.AutoSize = true;
            this.formLayout_.SetConstraints(this.levelsLabel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(30, 0, 0, 0), 0, 0, false));
            this.levelsLabel_.Location = new System.Drawing.Point(45, 82);
            this.levelsLabel_.Name = "levelsLabel_";
            this.levelsLabel_.Size = new System.Drawing.Size(106, 13);
            this.levelsLabel_.TabIndex = 3;
            this.levelsLabel_.Text = "levelsLabel_";
            // 
            // levelsCombo_
            // 
            this.levelsCombo_.AllowFreeText = false;
            this.levelsCombo_.AutoSize = true;
            this.levelsCombo_.AutosizeColumn = 0;
            this.levelsCombo_.Columns.AddRange(new Xceed.Editors.ColumnInfo[] {
            new Xceed.Editors.ColumnInfo("Column1", typeof(string), 100, -1, Xceed.Editors.ColumnSortDirection.None, true)});
            this.formLayout_.SetConstraints(this.levelsCombo_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 3, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(5, 0, 4, 0), 0, 0, false));
            this.levelsCombo_.Controls.Add(this.levelsComboButton_);
            this.levelsCombo_.DropDownButton = this.levelsComboButton_;
            this.levelsCombo_.DropDownControl.TabIndex = 0;
            this.levelsCombo_.DropDownResizable = false;
            this.levelsCombo_.Location = new System.Drawing.Point(156, 79);
            this.formLayout_.SetMinimumSize(this.levelsCombo_, new System.Drawing.Size(342, 20));
            this.levelsCombo_.Name = "levelsCombo_";
            this.formLayout_.SetPreferredSize(this.levelsCombo_, new System.Drawing.Size(342, 20));
            this.levelsCombo_.Size = new System.Drawing.Size(342, 20);
            this.levelsCombo_.TabIndex = 4;
            this.levelsCombo_.TabStop = true;
            this.levelsCombo_.TextBoxArea.HideCaret = true;
            this.levelsCombo_.TextBoxArea.Name = "";
            this.levelsCombo_.TextBoxArea.ReadOnly = true;
            this.levelsCombo_.TextBoxArea.TabIndex = 0;
            this.levelsCombo_.UIStyle = Xceed.UI.UIStyle.MicrosoftCustom;
            this.levelsCombo_.SelectedItemChanged += new System.EventHandler(this.OnSelectedSensitivityLevelChanged_);
            // 
            // levelsComboButton_
            // 
            this.levelsComboButton_.BackColor = System.Drawing.SystemColors.Control;
            this.levelsComboButton_.ButtonType = new Xceed.Editors.ButtonType(Xceed.Editors.ButtonBackgroundImageType.Default, Xceed.Editors.ButtonImageType.ComboBoxDropDown);
            this.levelsComboButton_.CanSelect = false;
            this.levelsComboButton_.CausesValidation = false;
            this.levelsComboButton_.Dock = System.Windows.Forms.DockStyle.Right;
            this.levelsComboButton_.ForeColor = System.Drawing.SystemColors.ControlText;
            this.levelsComboButton_.Location = new System.Drawing.Point(323, 0);
            this.levelsComboButton_.Name = "levelsComboButton_";
            this.levelsComboButton_.Size = new System.Drawing.Size(17, 18);
            this.levelsComboButton_.TabIndex = 0;
            // 
            // templatesPanel_
            // 
            this.formLayout_.SetConstraints(this.templatesPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 2, 1, 1, 1, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 8, 0, 0), 0, 0, false));
            this.templatesPanel_.Controls.Add(this.emailSubject_);
            this.templatesPanel_.Controls.Add(this.emailHeader_);
            this.templatesPanel_.Controls.Add(this.emailFooter_);
            this.templatesPanel_.Location = new System.Drawing.Point(15, 107);
            this.formLayout_.SetMinimumSize(this.templatesPanel_, new System.Drawing.Size(571, 277));
            this.templatesPanel_.Name = "templatesPanel_";
            this.formLayout_.SetPreferredSize(this.templatesPanel_, new System.Drawing.Size(571, 277));
            this.templatesPanel_.Size = new System.Drawing.Size(487, 233);
            this.templatesPanel_.TabIndex = 5;
            this.templatesPanel_.TabStop = false;
            this.templatesPanel_.Text = "templatesPanel_";
            // 
            // emailSubject_
            // 
            this.emailSubject_.BackColor = System.Drawing.Color.Transparent;
            this.templatesLayout_.SetConstraints(this.emailSubject_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.emailSubject_.DataLabel = null;
            this.emailSubject_.Location = new System.Drawing.Point(20, 21);
            this.templatesLayout_.SetMinimumSize(this.emailSubject_, new System.Drawing.Size(400, 67));
            this.emailSubject_.Name = "emailSubject_";
            this.templatesLayout_.SetPreferredSize(this.emailSubject_, new System.Drawing.Size(400, 67));
            this.emailSubject_.Size = new System.Drawing.Size(447, 67);
            this.emailSubject_.TabIndex = 0;
            this.emailSubject_.Title = "emailSubject_";
            this.emailSubject_.TitleImage = ((System.Drawing.Image)(resources.GetObject("emailSubject_.TitleImage")));
            this.emailSubject_.EditClicked += new System.EventHandler<Caltavex.Protector.Admin.App.UI.DataLabelThumbnail.DataLabelEventArgs>(this.OnThumbnailEditClicked_);
            // 
            // emailHeader_
            // 
            this.emailHeader_.BackColor = System.Drawing.Color.Transparent;
            this.templatesLayout_.SetConstraints(this.emailHeader_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this.emailHeader_.DataLabel = null;
            this.emailHeader_.Location = new System.Drawing.Point(20, 93);
            this.templatesLayout_.SetMinimumSize(this.emailHeader_, new System.Drawing.Size(400, 67));
            this.emailHeader_.Name = "emailHeader_";
            this.templatesLayout_.SetPreferredSize(this.emailHeader_, new System.Drawing.Size(400, 67));
            this.emailHeader_.Size = new System.Drawing.Size(447, 67);
            this.emailHeader_.TabIndex = 1;
            this.emailHeader_.Title = "emailHeader_";
            this.emailHeader_.TitleImage = ((System.Drawing.Image)(resources.GetObject("emailHeader_.TitleImage")));
            this.emailHeader_.EditClicked += new System.EventHandler<Caltavex.Protector.Admin.App.UI.DataLabelThumbnail.DataLabelEventArgs>(this.OnThumbnailEditClicked_);
            // 
            // emailFooter_
            // 
            this.emailFooter_.BackColor = System.Drawing.Color.Transparent;
            this.templatesLayout_.SetConstraints(this.emailFooter_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.emailFooter_.DataLabel = null;
            this.emailFooter_.Location = new System.Drawing.Point(20, 165);
            this.templatesLayout_.SetMinimumSize(this.emailFooter_, new System.Drawing.Size(400, 67));
            this.emailFooter_.Name = "emailFooter_";
            this.templatesLayout_.SetPreferredSize(this.emailFooter_, new System.Drawing.Size(400, 67));
            this.emailFooter_.Size = new System.Drawing.Size(447, 67);
            this.emailFooter_.TabIndex = 2;
            this.emailFooter_.Title = "emailFooter_";
            this.emailFooter_.TitleImage = ((System.Drawing.Image)(resources.GetObject("emailFooter_.TitleImage")));
            this.emailFooter_.EditClicked += new System.EventHandler<Caltavex.Protector.Admin.App.UI.DataLabelThumbnail.DataLabelEventArgs>(this.OnThumbnailEditClicked_);
            // 
            // formLayout_
            // 
            this.formLayout_.BottomMargin = 15;
            this.formLayout_.ContainerControl = this;
            this.formLayout_.HorzFarMargin = 15;
            this.formLayout_.HorzNearMargin = 15;
            this.formLayout_.TopMargin = 15;
            // 
            // cancelButton_
            // 
            this.cancelButton_.AutoSize = true;
            this.bottomPanelLayout_.SetConstraints(this.cancelButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.cancelButton_.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton_.HGap = 15;
            this.cancelButton_.Location = new System.Drawing.Point(415, 6);
            this.cancelButton_.Name = "cancelButton_";
            this.cancelButton_.Size = new System.Drawing.Size(72, 23);
            this.cancelButton_.TabIndex = 3;
            this.cancelButton_.Text = "cancelButton_";
            this.cancelButton_.UIStyle = Xceed.UI.UIStyle.MicrosoftCustom;
            // 
            // okButton_
            // 
            this.okButton_.AutoSize = true;
            this.bottomPanelLayout_.SetConstraints(this.okButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.Right, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this.okButton_.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton_.Enabled = false;
            this.okButton_.HGap = 15;
            this.okButton_.Location = new System.Drawing.Point(364, 6);
            this.okButton_.Name = "okButton_";
            this.okButton_.Size = new System.Drawing.Size(51, 23);
            this.okButton_.TabIndex = 2;
            this.okButton_.Text = "okButton_";
            this.okButton_.UIStyle = Xceed.UI.UIStyle.MicrosoftCustom;
            // 
            // bottomSeparator_
            // 
            this.bottomPanelLayout_.SetConstraints(this.bottomSeparator_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 1, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.bottomSeparator_.Location = new System.Drawing.Point(73, 12);
            this.bottomSeparator_.Name = "bottomSeparator_";
            this.bottomSeparator_.PreferredSize = new System.Drawing.Size(243, 11);
            this.bottomSeparator_.Size = new System.Drawing.Size(243, 11);
            this.bottomSeparator_.TabIndex = 1;
            // 
            // helpButton_
            // 
            this.bottomPanelLayout_.SetConstraints(this.helpButton_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0, 0, ((Syncfusion.Windows.Forms.Tools.AnchorTypes)(((Syncfusion.Windows.Forms.Tools.AnchorTypes.Left | Syncfusion.Windows.Forms.Tools.AnchorTypes.Top)
                        | Syncfusion.Windows.Forms.Tools.AnchorTypes.Bottom))), Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 0), 0, 0, false));
            this.helpButton_.Disable = ((System.Drawing.Image)(resources.GetObject("helpButton_.Disable")));
            this.helpButton_.HelpTopic = "";
            this.helpButton_.Location = new System.Drawing.Point(0, 5);
            this.helpButton_.MouseOver = ((System.Drawing.Image)(resources.GetObject("helpButton_.MouseOver")));
            this.helpButton_.Name = "helpButton_";
            this.helpButton_.Normal = ((System.Drawing.Image)(resources.GetObject("helpButton_.Normal")));
            this.helpButton_.Pressed = false;
            this.helpButton_.Selected = ((System.Drawing.Image)(resources.GetObject("helpButton_.Selected")));
            this.helpButton_.Size = new System.Drawing.Size(26, 26);
            this.helpButton_.TabIndex = 0;
            // 
            // templatesLayout_
            // 
            this.templatesLayout_.ContainerControl = this.templatesPanel_;
            this.templatesLayout_.HorzFarMargin = 20;
            this.templatesLayout_.HorzNearMargin = 20;
            this.templatesLayout_.TopMargin = 20;
            // 
            // bottomPanel_
            // 
            this.formLayout_.SetConstraints(this.bottomPanel_, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 2, 1, 0, 0, Syncfusion.Windows.Forms.Tools.AnchorTypes.None, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 10, 0, 0), 0, 0, false));
            this.bottomPanel_.Controls.Add(this.cancelButton_);
            this.bottomPanel_.Controls.Add(this.okButton_);
            this.bottomPanel_.Controls.Add(this.bottomSeparator_);
            this.bottomPanel_.Controls.Add(this.helpButton_);
            this.bottomPanel_.Location = new System.Drawing.Point(15, 350);
            this.formLayout_.SetMinimumSize(this.bottomPanel_, new System.Drawing.Size(487, 32));
            this.bottomPanel_.Name = "bottomPanel_";
            this.bottomPanel_.PreferredSize = new System.Drawing.Size(487, 32);
            this.formLayout_.SetPreferredSize(this.bottomPanel_, new System.Drawing.Size(487, 32));
            this.bottomPanel_.Size = new System.Drawing.Size(487, 32);
            this.bottomPanel_.TabIndex = 6;
            // 
            // bottomPanelLayout_
            // 
            this.bottomPanelLayout_.ContainerControl = this.bottomPanel_;
            this.bottomPanelLayout_.TopMargin = 5;
            // 
            // DataLabelTemplatesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(517, 397);
            this.Controls.Add(this.bottomPanel_);
            this.Controls.Add(this.templatesPanel_);
            this.Controls.Add(this.levelsCombo_);
            this.Controls.Add(this.levelsLabel_);
            this.Controls.Add(this.advancedRadio_);
            this.Controls.Add(this.basicRadio_);
            this.Controls.Add(this.selectModeLabel_);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DataLabelTemplatesForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Data Labels Templates";
            ((System.ComponentModel.ISupportInitialize)(this.levelsCombo_)).EndInit();
            this.levelsCombo_.ResumeLayout(false);
            this.templatesPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.formLayout_)).EndInit();
            this.bottomPanel_.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.templatesLayout_)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanelLayout_)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Resources strings.
        /// </summary>
        private enum Strings
        {
            /// <summary>
            /// Each member names one localized string that Localize_ reads through
            /// LocalizationUtils.GetString. Title, OK and Cancel label the form and its buttons.
            /// </summary>
            Title,
            OK,
            Cancel,
            /// <summary>
            /// Text of combo index 0, the entry for the default template.
            /// </summary>
            DefaultLabel,

            /// <summary>
            /// Titles shown on the subject, header and footer thumbnails.
            /// </summary>
            EmailSubjectTitle,
            EmailHeaderTitle,
            EmailFooterTitle,

            /// <summary>
            /// Descriptions passed to the editor, one for each label type.
            /// </summary>
            EmailSubjectEditDesc,
            EmailHeaderEditDesc,
            EmailFooterEditDesc,

            /// <summary>
            /// Captions for the editor's two radios, in pairs for each label type.
            /// </summary>
            EmailSubjectAddLabelRadioText,
            EmailSubjectDoNotAddLabelRadioText,
            EmailHeaderAddLabelRadioText,
            EmailHeaderDoNotAddLabelRadioText,
            EmailFooterAddLabelRadioText,
            EmailFooterDoNotAddLabelRadioText,

            /// <summary>
            /// Title and text of the warning shown when switching from advanced to basic.
            /// </summary>
            ToBasicWarningTitle,
            ToBasicWarningText,

            /// <summary>
            /// Captions of the mode prompt, the two mode radios and the level selector label.
            /// </summary>
            SelectModeLabel,
            BasicRadioText,
            AdvancedRadioText,
            LevelsLabel,

            /// <summary>
            /// Caption of the group box that holds the three thumbnails.
            /// </summary>
            TemplatesPanel,
        }

        /// <summary>
        /// The tracer.
        /// </summary>
        private readonly Tracer tracer_;

        /// <summary>
        /// Name of the settings body in the Global Settings policy.
        /// </summary>
        private const string SETTINGS_BODY_NAME = "$$$settings";

        /// <summary>
        /// Save location in Global Settings.
        /// </summary>
        private static readonly string CONFIG_NAME = SettingsPolicyProperties.ContentInspection.SensitivityLevel.ToString();

        /// <summary>
        /// Sensitivity levels configuration.
        /// </summary>
        private SensitivityLevelsConfig config_;

        /// <summary>
        /// Policy manager.
        /// </summary>
        private IPolicyManager policyManager_;

        /// <summary>
        /// Global settings policy.
        /// </summary>
        private DlpPolicy settingsPolicy_;

        /// <summary>
        /// Resources
        /// </summary>
        private ResourceManager resourceManager_;

        ///////////////////////////////////////////////////////////////////////

        private string defaultLabelLocString_;

        ///////////////////////////////////////////////////////////////////////

        private string emailSubjectEditDesc_;
        /// <summary>
        /// The three edit descriptions are filled by Localize_ and read only by
        /// OnThumbnailEditClicked_.
        /// </summary>
        private string emailHeaderEditDesc_;
        private string emailFooterEditDesc_;

        ///////////////////////////////////////////////////////////////////////

        private string emailSubjectAddLabelRadioText_;
        /// <summary>
        /// The six radio captions are filled by Localize_ and passed to the editor in pairs, one
        /// pair for each label type.
        /// </summary>
        private string emailSubjectDoNotAddLabelRadioText_;
        private string emailHeaderAddLabelRadioText_;
        private string emailHeaderDoNotAddLabelRadioText_;
        private string emailFooterAddLabelRadioText_;
        private string emailFooterDoNotAddLabelRadioText_;

        ///////////////////////////////////////////////////////////////////////

        private string toBasicWarningTitle_;
        /// <summary>
        /// Read only by the mode handler for the warning before a switch to basic.
        /// </summary>
        private string toBasicWarningText_;

        ///////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Indicates that we should ignore events.
        /// </summary>
        private bool ignoreEvents_;
        
        ///////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        ///////////////////////////////////////////////////////////////////////

        private Label selectModeLabel_;
        /// <summary>
        /// basicRadio_ has no handler of its own. Its changes show up through advancedRadio_, which
        /// shares its container.
        /// </summary>
        private RadioButton basicRadio_;
        private RadioButton advancedRadio_;
        private Label levelsLabel_;
        /// <summary>
        /// Each item is a one-element object row, index 0 is the default template, and the text box
        /// is read-only so no free text can be typed.
        /// </summary>
        private LayoutComboBox levelsCombo_;
        /// <summary>
        /// Docked at the combo's right edge as its drop-down button.
        /// </summary>
        private WinButton levelsComboButton_;
        /// <summary>
        /// Group box that holds the three thumbnails, which templatesLayout_ arranges.
        /// </summary>
        private GroupBox templatesPanel_;

        ///////////////////////////////////////////////////////////////////////

        private Syncfusion.Windows.Forms.Tools.GridBagLayout formLayout_;
        /// <summary>
        /// formLayout_ arranges the form's own controls, and templatesLayout_ arranges the
        /// thumbnails inside templatesPanel_.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout templatesLayout_;

        ///////////////////////////////////////////////////////////////////////

        private DataLabelThumbnail emailSubject_;
        /// <summary>
        /// Each thumbnail raises EditClicked to OnThumbnailEditClicked_, and ShowTemplate_ replaces
        /// its DataLabel.
        /// </summary>
        private DataLabelThumbnail emailHeader_;
        private DataLabelThumbnail emailFooter_;
        /// <summary>
        /// Holds the help button, separator, OK and Cancel in a single row.
        /// </summary>
        private LayoutPanel bottomPanel_;
        private LayoutXPButton cancelButton_;
        /// <summary>
        /// Starts disabled in the designer and is enabled by SetDirty_. Its DialogResult is OK,
        /// which is what makes OnClosing save.
        /// </summary>
        private LayoutXPButton okButton_;
        /// <summary>
        /// A spacer that takes the free width of the row, since only it has a weight in its column.
        /// </summary>
        private LayoutPanel bottomSeparator_;
        private HelpButton helpButton_;
        /// <summary>
        /// Arranges the bottom row inside bottomPanel_, with a top margin of five.
        /// </summary>
        private Syncfusion.Windows.Forms.Tools.GridBagLayout bottomPanelLayout_;
    }
}
