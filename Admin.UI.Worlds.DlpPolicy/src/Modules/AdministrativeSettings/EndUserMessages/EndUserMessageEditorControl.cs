/*
 * Binds a message layout to an editor panel for one end-user message. Init reads a display
 * configuration and the layout's window template, shows only the sections that configuration
 * allows, fills the controls and resizes the group boxes. Localize resolves label texts through
 * key overrides kept by Init, so it must run after Init. UpdateLayout writes the controls back
 * into the template and stores its string form on the layout. Edits to the show-message choice or
 * the message text raise a validity event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Caltavex.Common.Agent.Interfaces;
using Caltavex.Common.Messaging;
using Caltavex.UI.Common.Messaging;
using Caltavex.Common.Policy;
using Caltavex.UI.Common.Utils;
using Caltavex.Utils.Resources;
using System.Resources;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.AdministrativeSettings.EndUserMessages
{
    public partial class EndUserMessageEditorControl : MessageTemplateEditor
    {
        #region Strings
        /// <summary>
        /// Resource key suffixes; GetLocalizedString_ may swap a suffix for an override and then
        /// adds Prefix before lookup.
        /// </summary>
        public abstract class Strings
        {
            public const string Prefix = "AdministrativeSettings_EndUserMessageEditor_";

            public const string LabelShowMessage = "LabelShowMessage";
            public const string RdbShowMessage = "RdbShowMessage";
            public const string RdbDontShowMessage = "RdbDontShowMessage";
            public const string LabelMessage = "LabelMessage";
            public const string LabelOptionalComponents = "LabelOptionalComponents";
            public const string ChkJustificationOptions = "ChkJustificationOptions";
            public const string ChkJustificationFreeText = "ChkJustificationFreeText";
            public const string ChkActionLink = "ChkActionLink";
            public const string LabelReporting = "LabelReporting";
            public const string RdbReportSend = "RdbReportSend";
            public const string RdbReportNot = "RdbReportNot";
            public const string LabelReportExplanation = "LabelReportExplanation";
        }
        #endregion

        /// <summary>
        /// Per-layout settings: which sections are visible, plus a map from a Strings key to the
        /// key suffix to use instead.
        /// </summary>
        public class EditorDisplayConfiguration
        {
            public bool ShowMessageOptionsVisible;
            public bool JustificationFreeTextVisible;
            public bool JustificationMultiSelectionVisible;
            public bool ReportingOptionsVisible;
            public bool ActionLinkVisible;
            public Dictionary<string, string> LocalizationStrings;

            public EditorDisplayConfiguration(bool messageOptsVisible, bool justificationFreeTextVisible, bool justificationMultiSelectionVisible, bool reportingOptsVisible, bool actionLinkVisible, Dictionary<string, string> localizationStrings)
            {
                ShowMessageOptionsVisible = messageOptsVisible;
                JustificationFreeTextVisible = justificationFreeTextVisible;
                JustificationMultiSelectionVisible = justificationMultiSelectionVisible;
                ReportingOptionsVisible = reportingOptsVisible;
                ActionLinkVisible = actionLinkVisible;
                LocalizationStrings = localizationStrings;
            }
        }

        /// <summary>
        /// Set only by Init; GetLocalizedString_ calls TryGetValue on it, so localizing before Init
        /// would dereference null.
        /// </summary>
        Dictionary<string, string> localizationStrings_;

        public EndUserMessageEditorControl()
            : base()
        {
            InitializeComponent();
        }

        public override void Init(MessageCenterLayout layout)
        {
            // The configuration is chosen by layout type together with the list and thumbnail keys
            // derived from the same layout.
            EditorDisplayConfiguration editorConfig = EndUserMessageEditorUtils.GetConfigurationByThumbnailKey(layout.LayoutType, EndUserMessageEditorUtils.GetListKey(layout), EndUserMessageEditorUtils.GetThumbnailKey(layout));
            
            chkActionLink.Visible = editorConfig.ActionLinkVisible;
            chkJustificationFreeText.Visible = editorConfig.JustificationFreeTextVisible;
            chkJustificationMultipleSelection.Visible = editorConfig.JustificationMultiSelectionVisible;
            // The optional panel depends only on the two justification flags, so an action link
            // alone does not make the panel visible.
            pnlOptionalComponents.Visible = editorConfig.JustificationFreeTextVisible || editorConfig.JustificationMultiSelectionVisible;
            grpBoxNotReporting.Visible = editorConfig.ReportingOptionsVisible;
            grpBoxMessage.Visible = editorConfig.ShowMessageOptionsVisible;
            localizationStrings_ = editorConfig.LocalizationStrings;

            // Both radio buttons are set explicitly so the pair always matches the layout flag.
            rdbShowMessage.Checked = layout.ShowMessage;
            rdbDontShowMessage.Checked = !layout.ShowMessage;

            // The template must be a WindowTemplate; any other type makes this cast throw.
            WindowTemplate windowLayout = (WindowTemplate)layout.GetTemplate();
            txtMessage.TextBoxArea.Text = windowLayout.Description;

            chkActionLink.Checked = windowLayout.ActionLinkPresent;
            chkJustificationFreeText.Checked = windowLayout.JustificationFreeTextPresent;
            chkJustificationMultipleSelection.Checked = windowLayout.JustificationMultiSelectionPresent;
            rdbReportNot.Checked = windowLayout.ShowDontReportButton;
            // The explanation label appears only for the thumbnail whose key equals the name of
            // SecurityActions.WarnTheUserWithNotToReport.
            lblReportingExplenation.Visible = EndUserMessageEditorUtils.GetThumbnailKey(layout) == SecurityActions.WarnTheUserWithNotToReport.ToString();
            // Heights are recalculated last, after visibility changes, since hidden sections
            // change how tall each group needs to be.
            AdjustControlHeight_();
        }

        public override void Localize(ResourceManager mgr)
        {
            lblShowMessage.Text = GetLocalizedString_(Strings.LabelShowMessage, mgr);
            rdbShowMessage.Text = GetLocalizedString_(Strings.RdbShowMessage, mgr);
            rdbDontShowMessage.Text = GetLocalizedString_(Strings.RdbDontShowMessage, mgr);
            lblMessage.Text = GetLocalizedString_(Strings.LabelMessage, mgr);
            lblOptionalComponents.Text = GetLocalizedString_(Strings.LabelOptionalComponents, mgr);
            chkActionLink.Text = GetLocalizedString_(Strings.ChkActionLink, mgr);
            // The multiple-selection box takes its text from the ChkJustificationOptions key.
            chkJustificationMultipleSelection.Text = GetLocalizedString_(Strings.ChkJustificationOptions, mgr);
            chkJustificationFreeText.Text = GetLocalizedString_(Strings.ChkJustificationFreeText, mgr);
            lblNotReporting.Text = GetLocalizedString_(Strings.LabelReporting, mgr);
            rdbReportAlwaysSend.Text = GetLocalizedString_(Strings.RdbReportSend, mgr);
            rdbReportNot.Text = GetLocalizedString_(Strings.RdbReportNot, mgr);
            lblReportingExplenation.Text = GetLocalizedString_(Strings.LabelReportExplanation, mgr);
        }

        public override int AdjustHeight()
        {
            return AdjustControlHeight_();
        }

        /// <summary>
        /// Controls in a hidden section are not read back, so settings the admin cannot see stay as
        /// they were in the layout.
        /// </summary>
        public override void UpdateLayout(MessageCenterLayout layout, EndUserMessagesComponentsDataSource componentsDataSource)
        {
            if (grpBoxMessage.Visible)
            {
                layout.ShowMessage = rdbShowMessage.Checked;
            }
            
            // The description is always copied, even when the show-message choice is hidden or
            // off.
            WindowTemplate wt = (WindowTemplate)layout.GetTemplate();
            wt.Description = txtMessage.TextBoxArea.Text;

            if (pnlOptionalComponents.Visible)
            {
                // Each optional component follows one pattern: checked adds it from the data
                // source, unchecked removes it only if the template has it.
                if (chkJustificationMultipleSelection.Checked)
                {
                    wt.SetJustificationMultiSelection(componentsDataSource[MessageContextItems.JustificationMultiSelectionControlId],
                        componentsDataSource[MessageContextItems.JustificationMultiSelectionExplanationLabelControlId]);
                }
                else if (wt.JustificationMultiSelectionPresent)
                {
                    wt.RemoveJustificationMultiSelection();
                }

                if (chkActionLink.Checked)
                {
                    wt.SetActionLink(componentsDataSource[MessageContextItems.ActionLinkControlId]);
                }
                else if (wt.ActionLinkPresent)
                {
                    wt.RemoveActionLink();
                }

                if (chkJustificationFreeText.Checked)
                {
                    wt.SetJustificationFreeText(componentsDataSource[MessageContextItems.JustificationFreeTextControlId],
                        componentsDataSource[MessageContextItems.JustificationFreeTextExplanationLabelControlId]);
                }
                else if (wt.JustificationFreeTextPresent)
                {
                    wt.RemoveJustificationFreeText();
                }

                // Any interactive element forces a fixed-size window. Example: both justification
                // boxes unchecked, rdbReportNot checked, so the window becomes FixedSize.
                if (chkJustificationFreeText.Checked || chkJustificationMultipleSelection.Checked || rdbReportNot.Checked || wt.ManualClassificationCheckListPresent)
                {
                    wt.WindowType = WindowTemplate.MessageWindowType.FixedSize;
                }
                else
                {
                    wt.WindowType = WindowTemplate.MessageWindowType.Normal;
                }
            }
            else
            {
                // With the optional panel hidden, the justification parts are removed while an
                // action link already in the template is left alone.
                if (wt.JustificationMultiSelectionPresent)
                {
                    wt.RemoveJustificationMultiSelection();
                }

                if (wt.JustificationFreeTextPresent)
                {
                    wt.RemoveJustificationFreeText();
                }

                // Here the layout's AlwaysFixed flag takes the place of the manual classification
                // check used in the visible-panel branch.
                if (rdbReportNot.Checked || layout.AlwaysFixed)
                {
                    wt.WindowType = WindowTemplate.MessageWindowType.FixedSize;
                }
                else
                {
                    wt.WindowType = WindowTemplate.MessageWindowType.Normal;
                }
            }

            if (grpBoxNotReporting.Visible)
            {
                wt.ShowDontReportButton = rdbReportNot.Checked;
            }

            // The edited template is kept on the layout only as its string form.
            layout.Layout = wt.ToString();
        }

        /// <summary>
        /// Builds the resource name from an optionally overridden key. Example: "RdbReportNot" with
        /// no override gives "AdministrativeSettings_EndUserMessageEditor_RdbReportNot"; with an
        /// override of "X" it gives the prefix followed by "X".
        /// </summary>
        string GetLocalizedString_(string key, ResourceManager mgr)
        {
            string localizedKey;
            if (localizationStrings_.TryGetValue(key, out localizedKey))
                key = localizedKey;

            return LocalizationUtils.GetString(mgr, Strings.Prefix + key);
        }

        private void EndUserMessageEditorControl_Load_(object sender, EventArgs e)
        {
            // The client area is set to the grid's minimum layout size plus its near and far
            // margins on each axis.
            Size minSize = gridBagMain.MinimumLayoutSize();
            ClientSize = new Size(minSize.Width + gridBagMain.HorzFarMargin + gridBagMain.HorzNearMargin, minSize.Height + gridBagMain.TopMargin + gridBagMain.BottomMargin);
        }

        private void lnkCustomizeComponents_LinkClicked_(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The editor group is shrunk or grown to the minimum size its own grid layout needs.
            grpBoxEditor.Size = gridBagEditor.MinimumLayoutSize();
        }

        /// <summary>
        /// Recomputes heights inner to outer and returns the height of the whole control.
        /// </summary>
        private int AdjustControlHeight_()
        {
            // Layout is suspended so the size, preferred size and minimum size changes below apply
            // together without intermediate layout passes.
            SuspendLayout();

            // Height, preferred size and minimum size are all set to the same value so the grid
            // layout cannot resize the box again.
            int newHeight = ControlUtils.CalcaulateControlHeightWithGridBag(grpBoxNotReporting, gridBagNotReporting);
            Size newSize = new Size(grpBoxNotReporting.Width, newHeight);
            grpBoxNotReporting.Height = newHeight;
            grpBoxNotReporting.PreferredSize = newSize;
            grpBoxNotReporting.MinimumSize = newSize;

            // Both group boxes are sized before the whole control is measured, so the outer
            // calculation sees their new heights.
            newHeight = ControlUtils.CalcaulateControlHeightWithGridBag(grpBoxEditor, gridBagEditor);
            newSize = new Size(grpBoxEditor.Width, newHeight);
            grpBoxEditor.Height = newHeight;
            grpBoxEditor.PreferredSize = newSize;
            grpBoxEditor.MinimumSize = newSize;

            newHeight = ControlUtils.CalcaulateControlHeightWithGridBag(this, gridBagMain);
            newSize = new Size(this.Width, newHeight);
            // The stored minimum size and the control's MinimumSize are kept equal to the
            // calculated height.
            minimumSize_ = newSize;
            this.Height = newHeight;
            MinimumSize = newSize;

            // ResumeLayout(false) resumes without forcing an immediate layout pass.
            ResumeLayout(false);

            return newHeight;
        }

        private void rdbShowMessage_CheckedChanged_(object sender, EventArgs e)
        {
            grpBoxEditor.Enabled = rdbShowMessage.Checked;
            // The reporting group is enabled only when the show button is both enabled and
            // checked.
            grpBoxNotReporting.Enabled = rdbShowMessage.Enabled && rdbShowMessage.Checked;

            // A message is invalid only when it is to be shown and its text is null or empty;
            // choosing not to show makes any text valid.
            bool isValidMessage = !(rdbShowMessage.Checked && string.IsNullOrEmpty(txtMessage.TextBoxArea.Text));
            FireValidMessageStateChanged_(isValidMessage);
        }

        private void txtMessage_TextChanged_(object sender, EventArgs e)
        {
            // Same rule as in the show-message handler, so typing or clearing text updates
            // validity right away.
            bool isValidMessage = !(rdbShowMessage.Checked && string.IsNullOrEmpty(txtMessage.TextBoxArea.Text));
            FireValidMessageStateChanged_(isValidMessage);
        }

        private void lnkCustomizeComponents_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Forwards the link click as the editor's customize-components event.
            FireCustomizeComponentsClicked_();
        }
    }
}
