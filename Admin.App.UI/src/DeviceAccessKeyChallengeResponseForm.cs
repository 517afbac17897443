/*
 * Runs a three-step dialog: the user types or pastes an eight-block challenge, adds optional
 * notes, and gets an eight-block response from a handler the caller supplies, which can then be
 * copied or handed to a send handler. InitializeComponent builds the controls and links the
 * challenge blocks to each other through Next and Prev. OnLoad then localizes every text and
 * attaches the block, paste and button events, so none of these handlers run before the form
 * loads. Each challenge block is given ValidationCallback and reports StatusChanged, and
 * TxtClngBlockStatusChanged folds the eight statuses into one summary that controls whether
 * Generate is enabled. A generated response fills the response blocks and enables Copy and Send,
 * and both of them join the blocks again with Separator.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Caltavex.Common.Secrets;
using Caltavex.Protector.Admin.App.UI.Controls;
using static Caltavex.Protector.Admin.App.UI.Controls.HelpTopics;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Caltavex.Utils;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.App.UI
{
    /// <summary>
    /// Dialog that takes an eight-block challenge, checks each block as it changes, and turns it
    /// into an eight-block response through a handler the caller supplies. Until
    /// SetGenerateResponseHandler and SetSendByEmailHandler are called, their buttons do nothing.
    /// </summary>
    public class DeviceAccessKeyChallengeResponseForm : Form
    {
        #region Constructor

        /// <summary>
        /// Only builds the controls here, with Generate, Copy and Send disabled and every block
        /// empty. Texts, sizes and event subscriptions come later, in OnLoad.
        /// </summary>
        public DeviceAccessKeyChallengeResponseForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Handlers

        /// <summary>
        /// The click handler reads the field on every click, so whichever handler is set when the
        /// button is pressed is the one that runs. Setting it again replaces the earlier handler.
        /// </summary>
        public void SetGenerateResponseHandler(GenerateDeviceAccessKeyHandler handler)
        {
            // Null is rejected, so a handler once set stays non-null. The null check in the click
            // handler only covers the case where this was never called.
            ArgumentGuard.NotNull(handler);
            generateResponseHandler_ = handler;
        }

        /// <summary>
        /// Like the generate handler, this is read on each click of Send, and a later call replaces
        /// the earlier handler.
        /// </summary>
        public void SetSendByEmailHandler(SendDeviceAccessKeyResponseByMailHandler handler)
        {
            // Null is rejected here as well, for the same reason as the generate handler.
            ArgumentGuard.NotNull(handler);
            sendByEmailHandler_ = handler;
        }
        #endregion

        #region Events Handlers

        /// <summary>
        /// Reports a preferred size for each of the three step group boxes, taken from that box's
        /// own inner GridBagLayout, so a box is sized to fit the controls it lays out. Any other
        /// control is left unhandled, and the layout manager then uses its own size for it.
        /// </summary>
        private void FormLayoutMgrProvideLayoutInformation(object sender, ProvideLayoutInformationEventArgs e)
        {
            if (e.Control == _step1GroupBox)
            {
                e.Size = LayoutUtils.GetPreferredLayoutSize(_step1LayourMgr);
                e.Handled = true;
            }
            else if (e.Control == _step2GroupBox)
            {
                e.Size = LayoutUtils.GetPreferredLayoutSize(_step2LayoutMgr);
                e.Handled = true;
            }
            else if (e.Control == _step3GroupBox)
            {
                e.Size = LayoutUtils.GetPreferredLayoutSize(_step3LayoutMgr);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Localize runs after base.OnLoad and before any handler is attached. The summary status
        /// and the final form size therefore depend on localized texts that are already in place.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Localize();

            // Set after Localize, which assigns the status texts this state is shown with.
            _challengeStatusSummaryControl.Status = ChallengeStatus.Uninitialized;

            // These three buttons start disabled in InitializeComponent. Clicks reach these
            // handlers only after StatusChanged or SetResponse enables them.
            _btnGenerateResponse.Click += BtnGenerateResponseClick;
            _btnSendEmail.Click += BtnSendEmailClick;
            _btnCopy.Click += BtnCopyClick;

            // Paste is attached to all eight challenge blocks, so pasting into any block fills
            // that block and the blocks that follow it.
            _txtClngBlock1.Paste        += TxtClngBlockOnPaste;
            _txtClngBlock2.Paste        += TxtClngBlockOnPaste;
            _txtClngBlock3.Paste        += TxtClngBlockOnPaste;
            _txtClngBlock4.Paste        += TxtClngBlockOnPaste;
            _txtClngBlock5.Paste        += TxtClngBlockOnPaste;
            _txtClngBlock6.Paste        += TxtClngBlockOnPaste;
            _txtClngBlock7.Paste        += TxtClngBlockOnPaste;
            _txtClngBlock8.Paste        += TxtClngBlockOnPaste;

            // Only blocks 1 to 7 are wired. Block 8 has no Next, and the handler calls
            // Next.Focus() without a null check.
            _txtClngBlock1.BlockEnded   += TxtClngBlockBlockEnded;
            _txtClngBlock2.BlockEnded   += TxtClngBlockBlockEnded;
            _txtClngBlock3.BlockEnded   += TxtClngBlockBlockEnded;
            _txtClngBlock4.BlockEnded   += TxtClngBlockBlockEnded;
            _txtClngBlock5.BlockEnded   += TxtClngBlockBlockEnded;
            _txtClngBlock6.BlockEnded   += TxtClngBlockBlockEnded;
            _txtClngBlock7.BlockEnded   += TxtClngBlockBlockEnded;

            // This starts at block 2 for the same reason: block 1 has no Prev.
            _txtClngBlock2.BackRequested += TxtClngBlockBackRequested;
            _txtClngBlock3.BackRequested += TxtClngBlockBackRequested;
            _txtClngBlock4.BackRequested += TxtClngBlockBackRequested;
            _txtClngBlock5.BackRequested += TxtClngBlockBackRequested;
            _txtClngBlock6.BackRequested += TxtClngBlockBackRequested;
            _txtClngBlock7.BackRequested += TxtClngBlockBackRequested;
            _txtClngBlock8.BackRequested += TxtClngBlockBackRequested;

            // Only the challenge blocks get a validation callback. The response blocks are
            // read-only output and get none.
            _txtClngBlock1.SetValidationCallback(ValidationCallback);
            _txtClngBlock2.SetValidationCallback(ValidationCallback);
            _txtClngBlock3.SetValidationCallback(ValidationCallback);
            _txtClngBlock4.SetValidationCallback(ValidationCallback);
            _txtClngBlock5.SetValidationCallback(ValidationCallback);
            _txtClngBlock6.SetValidationCallback(ValidationCallback);
            _txtClngBlock7.SetValidationCallback(ValidationCallback);
            _txtClngBlock8.SetValidationCallback(ValidationCallback);

            // A status change in any block recomputes the summary from all eight blocks.
            _txtClngBlock1.StatusChanged += TxtClngBlockStatusChanged;
            _txtClngBlock2.StatusChanged += TxtClngBlockStatusChanged;
            _txtClngBlock3.StatusChanged += TxtClngBlockStatusChanged;
            _txtClngBlock4.StatusChanged += TxtClngBlockStatusChanged;
            _txtClngBlock5.StatusChanged += TxtClngBlockStatusChanged;
            _txtClngBlock6.StatusChanged += TxtClngBlockStatusChanged;
            _txtClngBlock7.StatusChanged += TxtClngBlockStatusChanged;
            _txtClngBlock8.StatusChanged += TxtClngBlockStatusChanged;

            // All eight challenge blocks share one handler, so rejected input in any block shows
            // the same warning.
            _txtClngBlock1.InvalidCharactersEntered += TxtClngBlockInvalidCharactersEntered;
            _txtClngBlock2.InvalidCharactersEntered += TxtClngBlockInvalidCharactersEntered;
            _txtClngBlock3.InvalidCharactersEntered += TxtClngBlockInvalidCharactersEntered;
            _txtClngBlock4.InvalidCharactersEntered += TxtClngBlockInvalidCharactersEntered;
            _txtClngBlock5.InvalidCharactersEntered += TxtClngBlockInvalidCharactersEntered;
            _txtClngBlock6.InvalidCharactersEntered += TxtClngBlockInvalidCharactersEntered;
            _txtClngBlock7.InvalidCharactersEntered += TxtClngBlockInvalidCharactersEntered;
            _txtClngBlock8.InvalidCharactersEntered += TxtClngBlockInvalidCharactersEntered;
        }

        /// <summary>
        /// The response is sent as one string, its eight blocks joined with Separator, the same
        /// character that paste splits on. Notes that still equal the placeholder are sent as
        /// empty.
        /// </summary>
        private void BtnSendEmailClick(object sender, EventArgs e)
        {
            // With no send handler set, the click does nothing and shows no message.
            if (sendByEmailHandler_ == null)
                return;
            // For example, response blocks "A" through "H" become "A-B-C-D-E-F-G-H", with seven
            // separators between eight blocks.
            var response = TextUtils.ConcatStrings(Separator, GetResponse());
            sendByEmailHandler_(response, GetNotes());
        }

        private void BtnCopyClick(object sender, EventArgs e)
        {
            // The second argument keeps the text on the clipboard after the application exits.
            // Only SetResponse enables this button, so the blocks already hold a generated
            // response.
            Clipboard.SetDataObject(TextUtils.ConcatStrings(Separator, GetResponse()), true);
        }

        /// <summary>
        /// The challenge is read from the eight challenge blocks in order, block 1 first. The notes
        /// come through GetNotes, so an untouched placeholder is passed as an empty string.
        /// </summary>
        private void BtnGenerateResponseClick(object sender, EventArgs e)
        {
            if (generateResponseHandler_ == null)
                return;
            // Challenge and notes are read before the try block, so only exceptions from the
            // handler or from SetResponse reach the message boxes below.
            var challenge = GetChallenge();
            var notes     = GetNotes();
            try
            {
                // The handler's array goes straight to SetResponse. That method decides whether
                // the response is shown, based on the array's length.
                var response = generateResponseHandler_(challenge, notes);
                SetResponse(response);
            }
            catch (SOperationAbortedException ex)
            {
                // SOperationAbortedException carries its own localized message, and any other
                // failure shows one generic internal-error text. In both cases SetResponse is
                // skipped, so the response blocks and buttons keep their previous state.
                var errorMsg = LocalizationUtils.GetErrorText(resourceManager_, ex);
                MessageBox.Show(errorMsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception)
            {
                // Any exception other than SOperationAbortedException ends here, including one
                // thrown by SetResponse.
                var errorMsg = LocalizationUtils.GetString(resourceManager_, Strings.InternalErrorText);
                MessageBox.Show(errorMsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the handler's blocks into the read-only response controls in index order, so
        /// response[0] goes to block 1 and response[7] to block 8.
        /// </summary>
        private void SetResponse(string[] response)
        {
            // A response whose length is not NumberOfChallengeResponseBlocks is dropped silently:
            // no block, status or button changes, and no message. A null array throws here
            // instead, and the caller then shows the internal-error text.
            if (response.Length != NumberOfChallengeResponseBlocks)
                return;

            _txtRespBlock1.BlockText = response[0];
            _txtRespBlock2.BlockText = response[1];
            _txtRespBlock3.BlockText = response[2];
            _txtRespBlock4.BlockText = response[3];
            _txtRespBlock5.BlockText = response[4];
            _txtRespBlock6.BlockText = response[5];
            _txtRespBlock7.BlockText = response[6];
            _txtRespBlock8.BlockText = response[7];

            // Generate is disabled once a response is shown. TxtClngBlockStatusChanged enables it
            // again on a later status change that leaves all eight challenge blocks valid.
            _responseStatusSummaryControl.Status = ChallengeStatus.Valid;
            _btnCopy.Enabled                     = _btnSendEmail.Enabled   = true;
            _btnGenerateResponse.Enabled         = false;
        }

        /// <summary>
        /// Reads the blocks in the same order SetResponse wrote them, so joining the result gives
        /// back the response in its original order.
        /// </summary>
        private string[] GetResponse()
        {
            return new[] {   _txtRespBlock1.BlockText, _txtRespBlock2.BlockText, _txtRespBlock3.BlockText, _txtRespBlock4.BlockText,
                                                       _txtRespBlock5.BlockText, _txtRespBlock6.BlockText, _txtRespBlock7.BlockText, _txtRespBlock8.BlockText };
        }

        /// <summary>
        /// Reads the challenge by field name, block 1 to 8. The controls were added to the group
        /// box from block 8 down to block 1, so that order is not used.
        /// </summary>
        private string[] GetChallenge()
        {
            return new[] {   _txtClngBlock1.BlockText, _txtClngBlock2.BlockText, _txtClngBlock3.BlockText, _txtClngBlock4.BlockText,
                                                       _txtClngBlock5.BlockText, _txtClngBlock6.BlockText, _txtClngBlock7.BlockText, _txtClngBlock8.BlockText };
        }

        private string GetNotes()
        {
            // Text identical to the placeholder set in Localize counts as no notes and comes back
            // empty. Any other text, even whitespace, is returned as typed.
            return _txtNotes.TextBoxArea.Text != initialNotes_ ? _txtNotes.TextBoxArea.Text : string.Empty;
        }
        
        /// <summary>
        /// The warning text and title come from Localize, which OnLoad runs before this handler is
        /// attached, so both are set by the time it runs.
        /// </summary>
        private void TxtClngBlockInvalidCharactersEntered(object sender, EventArgs e)
        {
            // One modal warning is shown per event, so each rejected input waits until the box is
            // dismissed.
            MessageBox.Show(invalidCharactersErrorText_, invalidCharactersErrorTitle_, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Runs after any single block changes and checks all eight blocks again, so the summary
        /// never depends on which block raised the event.
        /// </summary>
        private void TxtClngBlockStatusChanged(object sender, EventArgs e)
        {
            // The checks run in a fixed order: all Valid wins, then any Invalid, then any Partial,
            // and otherwise Uninitialized. So one Invalid block shows Invalid even while others
            // are still Partial. For example, block 1 Invalid and block 2 Partial gives Invalid.
            // Only the all-valid branch enables Generate.
            if ( ChallengeStatus.Valid == _txtClngBlock1.ChallengeStatus &&
                 ChallengeStatus.Valid == _txtClngBlock2.ChallengeStatus &&
                 ChallengeStatus.Valid == _txtClngBlock3.ChallengeStatus &&
                 ChallengeStatus.Valid == _txtClngBlock4.ChallengeStatus &&
                 ChallengeStatus.Valid == _txtClngBlock5.ChallengeStatus &&
                 ChallengeStatus.Valid == _txtClngBlock6.ChallengeStatus &&
                 ChallengeStatus.Valid == _txtClngBlock7.ChallengeStatus &&
                 ChallengeStatus.Valid == _txtClngBlock8.ChallengeStatus )
            {
                _btnGenerateResponse.Enabled        = true;
                _challengeStatusSummaryControl.Status = ChallengeStatus.Valid;
            }
            else if (ChallengeStatus.Invalid == _txtClngBlock1.ChallengeStatus ||
                     ChallengeStatus.Invalid == _txtClngBlock2.ChallengeStatus ||
                     ChallengeStatus.Invalid == _txtClngBlock3.ChallengeStatus ||
                     ChallengeStatus.Invalid == _txtClngBlock4.ChallengeStatus ||
                     ChallengeStatus.Invalid == _txtClngBlock5.ChallengeStatus ||
                     ChallengeStatus.Invalid == _txtClngBlock6.ChallengeStatus ||
                     ChallengeStatus.Invalid == _txtClngBlock7.ChallengeStatus ||
                     ChallengeStatus.Invalid == _txtClngBlock8.ChallengeStatus)
            {
                _btnGenerateResponse.Enabled        = false;
                _challengeStatusSummaryControl.Status = ChallengeStatus.Invalid;
            }
            else if (ChallengeStatus.Partial == _txtClngBlock1.ChallengeStatus ||
                     ChallengeStatus.Partial == _txtClngBlock2.ChallengeStatus ||
                     ChallengeStatus.Partial == _txtClngBlock3.ChallengeStatus ||
                     ChallengeStatus.Partial == _txtClngBlock4.ChallengeStatus ||
                     ChallengeStatus.Partial == _txtClngBlock5.ChallengeStatus ||
                     ChallengeStatus.Partial == _txtClngBlock6.ChallengeStatus ||
                     ChallengeStatus.Partial == _txtClngBlock7.ChallengeStatus ||
                     ChallengeStatus.Partial == _txtClngBlock8.ChallengeStatus)
            {
                _btnGenerateResponse.Enabled        = false;
                _challengeStatusSummaryControl.Status = ChallengeStatus.Partial;
            }
            else
            {
                // Reached only when no block is Valid-for-all, Invalid or Partial. For example,
                // clearing every block back to its empty state shows Uninitialized and disables
                // Generate.
                _btnGenerateResponse.Enabled        = false;
                _challengeStatusSummaryControl.Status = ChallengeStatus.Uninitialized;
            }
        }

        /// <summary>
        /// Static and stateless, so one instance serves all eight challenge blocks. Each block
        /// passes its own text in.
        /// </summary>
        private static bool ValidationCallback(string block)
        {
            // A block counts as valid only when SecretUtils.ValidateBlock returns exactly Valid.
            // Every other result is treated as invalid.
            return ChallengeValidationResult.Valid == SecretUtils.ValidateBlock(block);
        }

        /// <summary>
        /// Static: it works only from the sender and its Next chain, not from form fields.
        /// </summary>
        private static void TxtClngBlockOnPaste(object sender, EventArgs e)
        {
            // Clipboard text is split on Separator and spread over the sender and the blocks after
            // it, following Next. Non-text clipboard content is ignored.
            if (!Clipboard.ContainsText(TextDataFormat.Text))
                return;
            var clipboardText = Clipboard.GetText(TextDataFormat.Text);
            // Separator is one character, so each dash in the clipboard text starts a new piece.
            var blocks        = clipboardText.Split(Separator.ToCharArray());
            var block         = sender as ChallengeBlockControl;
            if (null == block || 0 == blocks.Length)
                return;
            // A single piece, with no Separator in it, goes into the sender alone, whatever its
            // length.
            if (1 == blocks.Length)
            {
                block.BlockText = blocks[0];
                return;
            }
            // Filling stops at the last block or the last piece, whichever comes first, and pieces
            // past block 8 are dropped. For example, "A-B-C" pasted into block 7 sets block 7 to
            // "A" and block 8 to "B", and drops "C". An empty piece, as from "A--B", sets its
            // block to empty text.
            var i = 0;
            // Blocks before the sender are never touched. For example, pasting "A-B" into block 3
            // sets block 3 to "A" and block 4 to "B", and leaves blocks 1, 2 and 5 to 8 as they
            // were.
            do
            {
                block.BlockText = blocks[i++];
                block = block.Next;
            } while (null != block && i < blocks.Length);
        }

        /// <summary>
        /// Runs for blocks 2 to 8 when the block asks to move back, and moves focus to the block
        /// before it.
        /// </summary>
        private static void TxtClngBlockBackRequested(object sender, EventArgs e)
        {
            var block = sender as ChallengeBlockControl;
            if (null == block)
                return;
            // Prev comes from InitializeComponent. Block 1, whose Prev is null, is not subscribed
            // to this handler.
            block.Prev.Focus();
        }

        /// <summary>
        /// Runs for blocks 1 to 7 when a block is complete, and moves focus on to the block after
        /// it.
        /// </summary>
        private static void TxtClngBlockBlockEnded(object sender, EventArgs e)
        {
            var block = sender as ChallengeBlockControl;
            if (null == block)
                return;
            // Next comes from InitializeComponent. Block 8, whose Next is null, is not subscribed
            // to this handler.
            block.Next.Focus();
        }
        #endregion

        #region Utils

        /// <summary>
        /// Loads every visible text from the string resource, stores the texts needed later, and
        /// then sizes the form to fit them. OnLoad calls it once per load.
        /// </summary>
        private void Localize()
        {
            // The resource name passed to OpenResource is the executing assembly's name plus
            // ".Strings".
            var resourceAssembly = Assembly.GetExecutingAssembly().GetName().Name + ".Strings";
            // The resource manager is kept in a field so the error paths of
            // BtnGenerateResponseClick can look up their messages later.
            resourceManager_ = LocalizationUtils.OpenResource(resourceAssembly);


            Text                              = LocalizationUtils.GetString(resourceManager_, Strings.Title);
            _lblDescription.Text              = LocalizationUtils.GetString(resourceManager_, Strings.LblDescriptionText);
            _lblChallengeKey.Text             = LocalizationUtils.GetString(resourceManager_, Strings.LblChallengeKeyText);
            _lblResponseKey.Text              = LocalizationUtils.GetString(resourceManager_, Strings.LblResponseKeyText);
            _step1GroupBox.Text               = LocalizationUtils.GetString(resourceManager_, Strings.Step1GroupBoxText);
            _step2GroupBox.Text               = LocalizationUtils.GetString(resourceManager_, Strings.Step2GroupBoxText);
            _step3GroupBox.Text               = LocalizationUtils.GetString(resourceManager_, Strings.Step3GroupBoxText);
            _btnClose.Text                    = LocalizationUtils.GetString(resourceManager_, Strings.BtnCloseText);
            _btnCopy.Text                     = LocalizationUtils.GetString(resourceManager_, Strings.BtnCopyKeyText);
            _btnGenerateResponse.Text         = LocalizationUtils.GetString(resourceManager_, Strings.BtnGenerateResponseKeyText);
            _btnSendEmail.Text                = LocalizationUtils.GetString(resourceManager_, Strings.BtnSendEmailText);
            // The same string is kept in initialNotes_ so that GetNotes can tell the placeholder
            // apart from typed notes.
            initialNotes_                     = _txtNotes.TextBoxArea.Text = LocalizationUtils.GetString(resourceManager_, Strings.NotesInitialText);
            // These texts and settings configure the challenge summary before OnLoad gives it its
            // first status.
            _challengeStatusSummaryControl.InvalidStatusText   = LocalizationUtils.GetString(resourceManager_, Strings.InvalidChallengeCodeText);
            _challengeStatusSummaryControl.PartialStatusText   = LocalizationUtils.GetString(resourceManager_, Strings.PartialChallengeCodeText);
            _challengeStatusSummaryControl.EmptyStatusText     = LocalizationUtils.GetString(resourceManager_, Strings.PartialChallengeCodeText);
            _challengeStatusSummaryControl.InvalidStatusTextColor = InvalidChallengeForeColor;
            _challengeStatusSummaryControl.ValidStatusImage    = null;
            // The response summary is given only a Valid text, and SetResponse is the only code
            // that moves it out of its designer state, Uninitialized.
            _responseStatusSummaryControl.EmptyStatusImage     = null;
            _responseStatusSummaryControl.ValidStatusText      = LocalizationUtils.GetString(resourceManager_, Strings.ChallengeResponseCompletedInfoText);
            // Kept in fields because the warning is shown later, from
            // TxtClngBlockInvalidCharactersEntered.
            invalidCharactersErrorText_                        = LocalizationUtils.GetString(resourceManager_, Strings.InvalidCharsMsgText);
            invalidCharactersErrorTitle_                       = LocalizationUtils.GetString(resourceManager_, Strings.InvalidCharsMsgTitle);
            
            // The copy and send buttons are given the width of the wider of the two localized
            // captions.
            LayoutXPButton.SetButtonsWidthToMax(new[] { _btnCopy, _btnSendEmail });

            // Layout runs after the localized texts and button widths are set, so the size read
            // below reflects them.
            PerformLayout();


            // The form is sized from its layout manager's preferred size, replacing the size set
            // in InitializeComponent.
            Size = LayoutUtils.GetPreferredLayoutSize(_formLayoutMgr);
            // Points the help button at its topic, after layout, because the topic does not change
            // the size.
            _btnHelp.HelpTopic = CommonAppControls.DeviceWorld.GrantDeviceAccessKey;
        }

        #endregion
        #region Fields

        /// <summary>
        /// Resource keys that Localize and the error paths look up through resourceManager_. A
        /// renamed key must match the entry in the string resource.
        /// </summary>
        private static class Strings
        {
            public const string InternalErrorText                           = "DeviceAccessKeyChallengeResponseForm_InternalErrorText";
            public const string ChallengeResponseCompletedInfoText          = "ChallengeResponseCompletedInfoText";
            public const string Title                                       = "DeviceAccessKeyChallengeResponseForm_Title";
            public const string LblDescriptionText                          = "DeviceAccessKeyChallengeResponseForm_LblDescriptionText";
            public const string LblChallengeKeyText                         = "DeviceAccessKeyChallengeResponseForm_LblChallengeKeyText";
            public const string LblResponseKeyText                          = "DeviceAccessKeyChallengeResponseForm_LblResponseKeyText";
            public const string Step1GroupBoxText                           = "DeviceAccessKeyChallengeResponseForm_Step1GroupBoxText";
            public const string Step2GroupBoxText                           = "DeviceAccessKeyChallengeResponseForm_Step2GroupBoxText";
            public const string Step3GroupBoxText                           = "DeviceAccessKeyChallengeResponseForm_Step3GroupBoxText";
            public const string BtnGenerateResponseKeyText                  = "DeviceAccessKeyChallengeResponseForm_BtnGenerateResponseKeyText";
            public const string BtnCopyKeyText                              = "DeviceAccessKeyChallengeResponseForm_BtnCopyKeyText";
            public const string BtnSendEmailText                            = "DeviceAccessKeyChallengeResponseForm_BtnSendEmailText";
            public const string BtnCloseText                                = "DeviceAccessKeyChallengeResponseForm_BtnCloseText";
            public const string InvalidChallengeCodeText                    = "DeviceAccessKeyChallengeResponseForm_InvalidChallengeCodeText";
            public const string PartialChallengeCodeText                    = "DeviceAccessKeyChallengeResponseForm_PartialChallengeCodeText";
            public const string InvalidCharsMsgTitle                        = "InvalidCharsMsgTitle";
            public const string InvalidCharsMsgText                         = "InvalidCharsMsgText";
            public const string NotesInitialText = "NotesInitialText";
        }

        private const           string                             FormHelpTopic = "551";
        /// <summary>
        /// Used as the text color of the challenge summary in its invalid state.
        /// </summary>
        private static readonly Color                              InvalidChallengeForeColor = Color.FromArgb(208, 121, 31);
        /// <summary>
        /// This one character is used both to split pasted text and to join the response for copy
        /// and e-mail.
        /// </summary>
        private static readonly string                             Separator = "-";
        /// <summary>
        /// Must match the eight response block controls, since SetResponse indexes response[0] to
        /// response[7].
        /// </summary>
        private const           int                                NumberOfChallengeResponseBlocks          = 8;
        /// <summary>
        /// Set by Localize during OnLoad. Until then it is null.
        /// </summary>
        private                 ResourceManager                    resourceManager_;
        /// <summary>
        /// Null until SetGenerateResponseHandler is called. After that it cannot go back to null.
        /// </summary>
        private                 GenerateDeviceAccessKeyHandler     generateResponseHandler_;
        /// <summary>
        /// Null until SetSendByEmailHandler is called, and never null again after that.
        /// </summary>
        private                 SendDeviceAccessKeyResponseByMailHandler sendByEmailHandler_;
        /// <summary>
        /// Holds the localized notes placeholder so GetNotes can compare the typed text against it.
        /// </summary>
        private                 string                             initialNotes_;
        /// <summary>
        /// Holds the title of the invalid-character warning. Set in Localize.
        /// </summary>
        private                 string                             invalidCharactersErrorTitle_;
        /// <summary>
        /// Holds the body text of the invalid-character warning. Set in Localize.
        /// </summary>
        private                 string                             invalidCharactersErrorText_;

        #endregion

        #region Controls
        private AutoSizeLabel _lblDescription;
        private GridBagLayout _formLayoutMgr;
        private LayoutGroupBox _step1GroupBox;
        private LayoutGroupBox _step2GroupBox;
        private LayoutXPButton _btnGenerateResponse;
        private LayoutGroupBox _step3GroupBox;
        private LayoutXPButton _btnClose;
        private LayoutLabel _lblChallengeKey;
        private GridBagLayout _step1LayourMgr;
        /// <summary>
        /// The eight challenge blocks are editable, show status images and are joined through Next
        /// and Prev in InitializeComponent. Block 1 has no Prev and block 8 has no Next.
        /// </summary>
        private ChallengeBlockControl _txtClngBlock1;
        private ChallengeBlockControl _txtClngBlock4;
        private ChallengeBlockControl _txtClngBlock3;
        private ChallengeBlockControl _txtClngBlock2;
        private ChallengeBlockControl _txtClngBlock6;
        private ChallengeBlockControl _txtClngBlock5;
        private ChallengeBlockControl _txtClngBlock7;
        private ChallengeBlockControl _txtClngBlock8;
        private LayoutPanel _step1WeightPanel;
        private ChallengeStatusSummaryControl _challengeStatusSummaryControl;
        private GridBagLayout _step2LayoutMgr;
        private CaltavexWinTextBox _txtNotes;
        private LayoutLabel _lblResponseKey;
        private GridBagLayout _step3LayoutMgr;
        /// <summary>
        /// The eight response blocks are disabled, hide their status images and have no Next or
        /// Prev, so they only display what SetResponse writes.
        /// </summary>
        private ChallengeBlockControl _txtRespBlock1;
        private ChallengeBlockControl _txtRespBlock2;
        private ChallengeBlockControl _txtRespBlock3;
        private ChallengeBlockControl _txtRespBlock4;
        private ChallengeBlockControl _txtRespBlock6;
        private ChallengeBlockControl _txtRespBlock5;
        private ChallengeBlockControl _txtRespBlock7;
        private ChallengeBlockControl _txtRespBlock8;
        private LayoutPanel _step3WeightPanel;
        private LayoutXPButton _btnCopy;
        private LayoutXPButton _btnSendEmail;
        private HelpButton _btnHelp;
        private ChallengeStatusSummaryControl _responseStatusSummaryControl;
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container holds the four GridBagLayout managers and the notes text
            // box, which were created with it. The child controls are disposed by base.Dispose.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceAccessKeyChallengeResponseForm));
            this._lblDescription = new Caltavex.UI.Common.Controls.Layout.AutoSizeLabel();
            this._formLayoutMgr = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._step1GroupBox = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this._challengeStatusSummaryControl = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeStatusSummaryControl();
            this._step1WeightPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._txtClngBlock8 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtClngBlock7 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtClngBlock6 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtClngBlock5 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtClngBlock4 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtClngBlock3 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtClngBlock2 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtClngBlock1 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._lblChallengeKey = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._step2GroupBox = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this._txtNotes = new Caltavex.UI.Common.Controls.Basic.CaltavexWinTextBox(this.components);
            this._btnGenerateResponse = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._step3GroupBox = new Caltavex.UI.Common.Controls.Layout.LayoutGroupBox();
            this._btnSendEmail = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._btnCopy = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._step3WeightPanel = new Caltavex.UI.Common.Controls.Layout.LayoutPanel();
            this._txtRespBlock8 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtRespBlock7 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtRespBlock6 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtRespBlock5 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtRespBlock4 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtRespBlock3 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtRespBlock2 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._txtRespBlock1 = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeBlockControl();
            this._lblResponseKey = new Caltavex.UI.Common.Controls.Layout.LayoutLabel();
            this._btnClose = new Caltavex.UI.Common.Controls.Layout.LayoutXPButton();
            this._btnHelp = new Caltavex.UI.Common.Controls.Basic.HelpButton();
            this._step1LayourMgr = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._step2LayoutMgr = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._step3LayoutMgr = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            this._responseStatusSummaryControl = new Caltavex.Protector.Admin.App.UI.Controls.ChallengeStatusSummaryControl();
            ((System.ComponentModel.ISupportInitialize)(this._formLayoutMgr)).BeginInit();
            this._step1GroupBox.SuspendLayout();
            this._step2GroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._txtNotes)).BeginInit();
            this._step3GroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._step1LayourMgr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._step2LayoutMgr)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._step3LayoutMgr)).BeginInit();
            this.SuspendLayout();
            // 
            // _lblDescription
            // 
            this._formLayoutMgr.SetConstraints(this._lblDescription, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._lblDescription.Location = new System.Drawing.Point(5, 5);
            this._formLayoutMgr.SetMinimumSize(this._lblDescription, new System.Drawing.Size(584, 14));
            this._lblDescription.Name = "_lblDescription";
            this._formLayoutMgr.SetPreferredSize(this._lblDescription, new System.Drawing.Size(584, 14));
            this._lblDescription.Size = new System.Drawing.Size(584, 14);
            this._lblDescription.TabIndex = 0;
            this._lblDescription.Text = "_lblDescription";
            // 
            // _formLayoutMgr
            // 
            this._formLayoutMgr.BottomMargin = 5;
            this._formLayoutMgr.ContainerControl = this;
            this._formLayoutMgr.HorzFarMargin = 5;
            this._formLayoutMgr.HorzNearMargin = 5;
            this._formLayoutMgr.TopMargin = 5;
            // 
            // _step1GroupBox
            // 
            this._formLayoutMgr.SetConstraints(this._step1GroupBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 1, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._step1GroupBox.Controls.Add(this._challengeStatusSummaryControl);
            this._step1GroupBox.Controls.Add(this._step1WeightPanel);
            this._step1GroupBox.Controls.Add(this._txtClngBlock8);
            this._step1GroupBox.Controls.Add(this._txtClngBlock7);
            this._step1GroupBox.Controls.Add(this._txtClngBlock6);
            this._step1GroupBox.Controls.Add(this._txtClngBlock5);
            this._step1GroupBox.Controls.Add(this._txtClngBlock4);
            this._step1GroupBox.Controls.Add(this._txtClngBlock3);
            this._step1GroupBox.Controls.Add(this._txtClngBlock2);
            this._step1GroupBox.Controls.Add(this._txtClngBlock1);
            this._step1GroupBox.Controls.Add(this._lblChallengeKey);
            this._step1GroupBox.Location = new System.Drawing.Point(5, 24);
            this._formLayoutMgr.SetMinimumSize(this._step1GroupBox, new System.Drawing.Size(584, 163));
            this._step1GroupBox.Name = "_step1GroupBox";
            this._formLayoutMgr.SetPreferredSize(this._step1GroupBox, new System.Drawing.Size(584, 163));
            this._step1GroupBox.PreferredSize = new System.Drawing.Size(584, 163);
            this._step1GroupBox.Size = new System.Drawing.Size(584, 163);
            this._step1GroupBox.TabIndex = 1;
            this._step1GroupBox.TabStop = false;
            this._step1GroupBox.Text = "_step1GroupBox";
            // 
            // _challengeStatusSummaryControl
            // 
            this._step1LayourMgr.SetConstraints(this._challengeStatusSummaryControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 6, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this._challengeStatusSummaryControl.Location = new System.Drawing.Point(10, 98);
            this._step1LayourMgr.SetMinimumSize(this._challengeStatusSummaryControl, new System.Drawing.Size(564, 36));
            this._challengeStatusSummaryControl.Name = "_challengeStatusSummaryControl";
            this._step1LayourMgr.SetPreferredSize(this._challengeStatusSummaryControl, new System.Drawing.Size(564, 36));
            this._challengeStatusSummaryControl.Size = new System.Drawing.Size(564, 36);
            this._challengeStatusSummaryControl.Status = Caltavex.Protector.Admin.App.UI.Controls.ChallengeStatus.Uninitialized;
            this._challengeStatusSummaryControl.TabIndex = 10;
            // 
            // _step1WeightPanel
            // 
            this._step1LayourMgr.SetConstraints(this._step1WeightPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 2, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._step1WeightPanel.Location = new System.Drawing.Point(546, 54);
            this._step1WeightPanel.Name = "_step1WeightPanel";
            this._step1WeightPanel.PreferredSize = new System.Drawing.Size(13, 13);
            this._step1WeightPanel.Size = new System.Drawing.Size(13, 13);
            this._step1WeightPanel.TabIndex = 9;
            // 
            // _txtClngBlock8
            // 
            this._txtClngBlock8.BlockLength = 9;
            this._txtClngBlock8.BlockText = "";
            this._step1LayourMgr.SetConstraints(this._txtClngBlock8, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._txtClngBlock8.HideStatusImage = false;
            this._txtClngBlock8.Location = new System.Drawing.Point(429, 63);
            this._txtClngBlock8.Name = "_txtClngBlock8";
            this._txtClngBlock8.Next = null;
            this._txtClngBlock8.Prev = this._txtClngBlock7;
            this._txtClngBlock8.Size = new System.Drawing.Size(102, 30);
            this._txtClngBlock8.TabIndex = 8;
            // 
            // _txtClngBlock7
            // 
            this._txtClngBlock7.BlockLength = 9;
            this._txtClngBlock7.BlockText = "";
            this._step1LayourMgr.SetConstraints(this._txtClngBlock7, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._txtClngBlock7.HideStatusImage = false;
            this._txtClngBlock7.Location = new System.Drawing.Point(327, 63);
            this._txtClngBlock7.Name = "_txtClngBlock7";
            this._txtClngBlock7.Next = this._txtClngBlock8;
            this._txtClngBlock7.Prev = this._txtClngBlock6;
            this._txtClngBlock7.Size = new System.Drawing.Size(102, 30);
            this._txtClngBlock7.TabIndex = 7;
            // 
            // _txtClngBlock6
            // 
            this._txtClngBlock6.BlockLength = 9;
            this._txtClngBlock6.BlockText = "";
            this._step1LayourMgr.SetConstraints(this._txtClngBlock6, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._txtClngBlock6.HideStatusImage = false;
            this._txtClngBlock6.Location = new System.Drawing.Point(225, 63);
            this._txtClngBlock6.Name = "_txtClngBlock6";
            this._txtClngBlock6.Next = this._txtClngBlock7;
            this._txtClngBlock6.Prev = this._txtClngBlock5;
            this._txtClngBlock6.Size = new System.Drawing.Size(102, 30);
            this._txtClngBlock6.TabIndex = 6;
            // 
            // _txtClngBlock5
            // 
            this._txtClngBlock5.BlockLength = 9;
            this._txtClngBlock5.BlockText = "";
            this._step1LayourMgr.SetConstraints(this._txtClngBlock5, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._txtClngBlock5.HideStatusImage = false;
            this._txtClngBlock5.Location = new System.Drawing.Point(118, 63);
            this._txtClngBlock5.Name = "_txtClngBlock5";
            this._txtClngBlock5.Next = this._txtClngBlock6;
            this._txtClngBlock5.Prev = this._txtClngBlock4;
            this._txtClngBlock5.Size = new System.Drawing.Size(102, 30);
            this._txtClngBlock5.TabIndex = 5;
            // 
            // _txtClngBlock4
            // 
            this._txtClngBlock4.BlockLength = 9;
            this._txtClngBlock4.BlockText = "";
            this._step1LayourMgr.SetConstraints(this._txtClngBlock4, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._txtClngBlock4.HideStatusImage = false;
            this._txtClngBlock4.Location = new System.Drawing.Point(429, 28);
            this._txtClngBlock4.Name = "_txtClngBlock4";
            this._txtClngBlock4.Next = this._txtClngBlock5;
            this._txtClngBlock4.Prev = this._txtClngBlock3;
            this._txtClngBlock4.Size = new System.Drawing.Size(102, 30);
            this._txtClngBlock4.TabIndex = 4;
            // 
            // _txtClngBlock3
            // 
            this._txtClngBlock3.BlockLength = 9;
            this._txtClngBlock3.BlockText = "";
            this._step1LayourMgr.SetConstraints(this._txtClngBlock3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._txtClngBlock3.HideStatusImage = false;
            this._txtClngBlock3.Location = new System.Drawing.Point(327, 28);
            this._txtClngBlock3.Name = "_txtClngBlock3";
            this._txtClngBlock3.Next = this._txtClngBlock4;
            this._txtClngBlock3.Prev = this._txtClngBlock2;
            this._txtClngBlock3.Size = new System.Drawing.Size(102, 30);
            this._txtClngBlock3.TabIndex = 3;
            // 
            // _txtClngBlock2
            // 
            this._txtClngBlock2.BlockLength = 9;
            this._txtClngBlock2.BlockText = "";
            this._step1LayourMgr.SetConstraints(this._txtClngBlock2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._txtClngBlock2.HideStatusImage = false;
            this._txtClngBlock2.Location = new System.Drawing.Point(225, 28);
            this._txtClngBlock2.Name = "_txtClngBlock2";
            this._txtClngBlock2.Next = this._txtClngBlock3;
            this._txtClngBlock2.Prev = this._txtClngBlock1;
            this._txtClngBlock2.Size = new System.Drawing.Size(102, 30);
            this._txtClngBlock2.TabIndex = 2;
            // 
            // _txtClngBlock1
            // 
            this._txtClngBlock1.BlockLength = 9;
            this._txtClngBlock1.BlockText = "";
            this._step1LayourMgr.SetConstraints(this._txtClngBlock1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._txtClngBlock1.HideStatusImage = false;
            this._txtClngBlock1.Location = new System.Drawing.Point(118, 28);
            this._txtClngBlock1.Name = "_txtClngBlock1";
            this._txtClngBlock1.Next = this._txtClngBlock2;
            this._txtClngBlock1.Prev = null;
            this._txtClngBlock1.Size = new System.Drawing.Size(102, 30);
            this._txtClngBlock1.TabIndex = 1;
            // 
            // _lblChallengeKey
            // 
            this._lblChallengeKey.AutoSize = true;
            this._step1LayourMgr.SetConstraints(this._lblChallengeKey, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 5), 0, 0, false));
            this._lblChallengeKey.Location = new System.Drawing.Point(10, 36);
            this._lblChallengeKey.Name = "_lblChallengeKey";
            this._lblChallengeKey.Size = new System.Drawing.Size(88, 13);
            this._lblChallengeKey.TabIndex = 0;
            this._lblChallengeKey.Text = "_lblChallengeKey";
            // 
            // _step2GroupBox
            // 
            this._formLayoutMgr.SetConstraints(this._step2GroupBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._step2GroupBox.Controls.Add(this._txtNotes);
            this._step2GroupBox.Location = new System.Drawing.Point(5, 192);
            this._formLayoutMgr.SetMinimumSize(this._step2GroupBox, new System.Drawing.Size(584, 89));
            this._step2GroupBox.Name = "_step2GroupBox";
            this._formLayoutMgr.SetPreferredSize(this._step2GroupBox, new System.Drawing.Size(584, 89));
            this._step2GroupBox.PreferredSize = new System.Drawing.Size(584, 89);
            this._step2GroupBox.Size = new System.Drawing.Size(584, 89);
            this._step2GroupBox.TabIndex = 2;
            this._step2GroupBox.TabStop = false;
            this._step2GroupBox.Text = "_step2GroupBox";
            // 
            // _txtNotes
            // 
            this._step2LayoutMgr.SetConstraints(this._txtNotes, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 1D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._txtNotes.DropDownButton = null;
            this._txtNotes.Location = new System.Drawing.Point(10, 15);
            this._step2LayoutMgr.SetMinimumSize(this._txtNotes, new System.Drawing.Size(564, 64));
            this._txtNotes.Name = "_txtNotes";
            this._step2LayoutMgr.SetPreferredSize(this._txtNotes, new System.Drawing.Size(564, 64));
            this._txtNotes.Size = new System.Drawing.Size(564, 64);
            this._txtNotes.TabIndex = 0;
            this._txtNotes.TextBoxArea.AcceptsReturn = true;
            this._txtNotes.TextBoxArea.Multiline = true;
            this._txtNotes.TextBoxArea.Name = "";
            this._txtNotes.TextBoxArea.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._txtNotes.TextBoxArea.SelectOnFocus = true;
            this._txtNotes.TextBoxArea.TabIndex = 0;
            this._txtNotes.UIStyle = Xceed.UI.UIStyle.Office2007;
            // 
            // _btnGenerateResponse
            // 
            this._btnGenerateResponse.AutoSize = true;
            this._formLayoutMgr.SetConstraints(this._btnGenerateResponse, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._btnGenerateResponse.Enabled = false;
            this._btnGenerateResponse.HGap = 15;
            this._btnGenerateResponse.Location = new System.Drawing.Point(429, 286);
            this._btnGenerateResponse.Name = "_btnGenerateResponse";
            this._btnGenerateResponse.Size = new System.Drawing.Size(160, 24);
            this._btnGenerateResponse.TabIndex = 3;
            this._btnGenerateResponse.Text = "_btnGenerateResponse";
            // 
            // _step3GroupBox
            // 
            this._formLayoutMgr.SetConstraints(this._step3GroupBox, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 4, 1, 1, 0D, 1D, Syncfusion.Windows.Forms.Tools.AnchorTypes.NorthWest, Syncfusion.Windows.Forms.Tools.FillType.Both, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 5), 0, 0, false));
            this._step3GroupBox.Controls.Add(this._responseStatusSummaryControl);
            this._step3GroupBox.Controls.Add(this._btnSendEmail);
            this._step3GroupBox.Controls.Add(this._btnCopy);
            this._step3GroupBox.Controls.Add(this._step3WeightPanel);
            this._step3GroupBox.Controls.Add(this._txtRespBlock8);
            this._step3GroupBox.Controls.Add(this._txtRespBlock7);
            this._step3GroupBox.Controls.Add(this._txtRespBlock6);
            this._step3GroupBox.Controls.Add(this._txtRespBlock5);
            this._step3GroupBox.Controls.Add(this._txtRespBlock4);
            this._step3GroupBox.Controls.Add(this._txtRespBlock3);
            this._step3GroupBox.Controls.Add(this._txtRespBlock2);
            this._step3GroupBox.Controls.Add(this._txtRespBlock1);
            this._step3GroupBox.Controls.Add(this._lblResponseKey);
            this._step3GroupBox.Location = new System.Drawing.Point(5, 315);
            this._formLayoutMgr.SetMinimumSize(this._step3GroupBox, new System.Drawing.Size(584, 163));
            this._step3GroupBox.Name = "_step3GroupBox";
            this._formLayoutMgr.SetPreferredSize(this._step3GroupBox, new System.Drawing.Size(584, 163));
            this._step3GroupBox.PreferredSize = new System.Drawing.Size(584, 163);
            this._step3GroupBox.Size = new System.Drawing.Size(584, 163);
            this._step3GroupBox.TabIndex = 4;
            this._step3GroupBox.TabStop = false;
            this._step3GroupBox.Text = "_step3GroupBox";
            // 
            // _btnSendEmail
            // 
            this._btnSendEmail.AutoSize = true;
            this._step3LayoutMgr.SetConstraints(this._btnSendEmail, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 2, 3, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._btnSendEmail.Enabled = false;
            this._btnSendEmail.HGap = 15;
            this._btnSendEmail.Location = new System.Drawing.Point(226, 86);
            this._btnSendEmail.Name = "_btnSendEmail";
            this._btnSendEmail.Size = new System.Drawing.Size(115, 24);
            this._btnSendEmail.TabIndex = 12;
            this._btnSendEmail.Text = "_btnSendEmail";
            this._btnSendEmail.UIStyle = Xceed.UI.UIStyle.Office2007;
            // 
            // _btnCopy
            // 
            this._btnCopy.AutoSize = true;
            this._step3LayoutMgr.SetConstraints(this._btnCopy, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 2, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._btnCopy.Enabled = false;
            this._btnCopy.HGap = 15;
            this._btnCopy.Location = new System.Drawing.Point(119, 86);
            this._btnCopy.Name = "_btnCopy";
            this._btnCopy.Size = new System.Drawing.Size(85, 24);
            this._btnCopy.TabIndex = 11;
            this._btnCopy.Text = "_btnCopy";
            this._btnCopy.UIStyle = Xceed.UI.UIStyle.Office2007;
            // 
            // _step3WeightPanel
            // 
            this._step3LayoutMgr.SetConstraints(this._step3WeightPanel, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(5, 0, 1, 2, 1D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._step3WeightPanel.Location = new System.Drawing.Point(0, 0);
            this._step3WeightPanel.Name = "_step3WeightPanel";
            this._step3WeightPanel.PreferredSize = new System.Drawing.Size(0, 0);
            this._step3WeightPanel.Size = new System.Drawing.Size(0, 0);
            this._step3WeightPanel.TabIndex = 10;
            // 
            // _txtRespBlock8
            // 
            this._txtRespBlock8.BlockLength = 9;
            this._txtRespBlock8.BlockText = "";
            this._step3LayoutMgr.SetConstraints(this._txtRespBlock8, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._txtRespBlock8.Enabled = false;
            this._txtRespBlock8.HideStatusImage = true;
            this._txtRespBlock8.Location = new System.Drawing.Point(440, 51);
            this._txtRespBlock8.Name = "_txtRespBlock8";
            this._txtRespBlock8.Next = null;
            this._txtRespBlock8.Prev = null;
            this._txtRespBlock8.Size = new System.Drawing.Size(102, 30);
            this._txtRespBlock8.TabIndex = 8;
            // 
            // _txtRespBlock7
            // 
            this._txtRespBlock7.BlockLength = 9;
            this._txtRespBlock7.BlockText = "";
            this._step3LayoutMgr.SetConstraints(this._txtRespBlock7, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._txtRespBlock7.Enabled = false;
            this._txtRespBlock7.HideStatusImage = true;
            this._txtRespBlock7.Location = new System.Drawing.Point(333, 51);
            this._txtRespBlock7.Name = "_txtRespBlock7";
            this._txtRespBlock7.Next = null;
            this._txtRespBlock7.Prev = null;
            this._txtRespBlock7.Size = new System.Drawing.Size(102, 30);
            this._txtRespBlock7.TabIndex = 7;
            // 
            // _txtRespBlock6
            // 
            this._txtRespBlock6.BlockLength = 9;
            this._txtRespBlock6.BlockText = "";
            this._step3LayoutMgr.SetConstraints(this._txtRespBlock6, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._txtRespBlock6.Enabled = false;
            this._txtRespBlock6.HideStatusImage = true;
            this._txtRespBlock6.Location = new System.Drawing.Point(226, 51);
            this._txtRespBlock6.Name = "_txtRespBlock6";
            this._txtRespBlock6.Next = null;
            this._txtRespBlock6.Prev = null;
            this._txtRespBlock6.Size = new System.Drawing.Size(102, 30);
            this._txtRespBlock6.TabIndex = 6;
            // 
            // _txtRespBlock5
            // 
            this._txtRespBlock5.BlockLength = 9;
            this._txtRespBlock5.BlockText = "";
            this._step3LayoutMgr.SetConstraints(this._txtRespBlock5, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 1, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._txtRespBlock5.Enabled = false;
            this._txtRespBlock5.HideStatusImage = true;
            this._txtRespBlock5.Location = new System.Drawing.Point(119, 51);
            this._txtRespBlock5.Name = "_txtRespBlock5";
            this._txtRespBlock5.Next = null;
            this._txtRespBlock5.Prev = null;
            this._txtRespBlock5.Size = new System.Drawing.Size(102, 30);
            this._txtRespBlock5.TabIndex = 5;
            // 
            // _txtRespBlock4
            // 
            this._txtRespBlock4.BlockLength = 9;
            this._txtRespBlock4.BlockText = "";
            this._step3LayoutMgr.SetConstraints(this._txtRespBlock4, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(4, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._txtRespBlock4.Enabled = false;
            this._txtRespBlock4.HideStatusImage = true;
            this._txtRespBlock4.Location = new System.Drawing.Point(440, 16);
            this._txtRespBlock4.Name = "_txtRespBlock4";
            this._txtRespBlock4.Next = null;
            this._txtRespBlock4.Prev = null;
            this._txtRespBlock4.Size = new System.Drawing.Size(102, 30);
            this._txtRespBlock4.TabIndex = 4;
            // 
            // _txtRespBlock3
            // 
            this._txtRespBlock3.BlockLength = 9;
            this._txtRespBlock3.BlockText = "";
            this._step3LayoutMgr.SetConstraints(this._txtRespBlock3, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(3, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._txtRespBlock3.Enabled = false;
            this._txtRespBlock3.HideStatusImage = true;
            this._txtRespBlock3.Location = new System.Drawing.Point(333, 16);
            this._txtRespBlock3.Name = "_txtRespBlock3";
            this._txtRespBlock3.Next = null;
            this._txtRespBlock3.Prev = null;
            this._txtRespBlock3.Size = new System.Drawing.Size(102, 30);
            this._txtRespBlock3.TabIndex = 3;
            // 
            // _txtRespBlock2
            // 
            this._txtRespBlock2.BlockLength = 9;
            this._txtRespBlock2.BlockText = "";
            this._step3LayoutMgr.SetConstraints(this._txtRespBlock2, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(2, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._txtRespBlock2.Enabled = false;
            this._txtRespBlock2.HideStatusImage = true;
            this._txtRespBlock2.Location = new System.Drawing.Point(226, 16);
            this._txtRespBlock2.Name = "_txtRespBlock2";
            this._txtRespBlock2.Next = null;
            this._txtRespBlock2.Prev = null;
            this._txtRespBlock2.Size = new System.Drawing.Size(102, 30);
            this._txtRespBlock2.TabIndex = 2;
            // 
            // _txtRespBlock1
            // 
            this._txtRespBlock1.BlockLength = 9;
            this._txtRespBlock1.BlockText = "";
            this._step3LayoutMgr.SetConstraints(this._txtRespBlock1, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(1, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 5, 5), 0, 0, false));
            this._txtRespBlock1.Enabled = false;
            this._txtRespBlock1.HideStatusImage = true;
            this._txtRespBlock1.Location = new System.Drawing.Point(119, 16);
            this._txtRespBlock1.Name = "_txtRespBlock1";
            this._txtRespBlock1.Next = null;
            this._txtRespBlock1.Prev = null;
            this._txtRespBlock1.Size = new System.Drawing.Size(102, 30);
            this._txtRespBlock1.TabIndex = 1;
            // 
            // _lblResponseKey
            // 
            this._lblResponseKey.AutoSize = true;
            this._step3LayoutMgr.SetConstraints(this._lblResponseKey, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 0, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 20, 5), 0, 0, false));
            this._lblResponseKey.Location = new System.Drawing.Point(10, 24);
            this._lblResponseKey.Name = "_lblResponseKey";
            this._lblResponseKey.Size = new System.Drawing.Size(89, 13);
            this._lblResponseKey.TabIndex = 0;
            this._lblResponseKey.Text = "_lblResponseKey";
            // 
            // _btnClose
            // 
            this._btnClose.AutoSize = true;
            this._formLayoutMgr.SetConstraints(this._btnClose, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.East, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnClose.HGap = 15;
            this._btnClose.Location = new System.Drawing.Point(501, 484);
            this._btnClose.Name = "_btnClose";
            this._btnClose.Size = new System.Drawing.Size(88, 24);
            this._btnClose.TabIndex = 5;
            this._btnClose.Text = "_btnClose";
            // 
            // _btnHelp
            // 
            this._formLayoutMgr.SetConstraints(this._btnHelp, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 5, 1, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.West, Syncfusion.Windows.Forms.Tools.FillType.None, new Syncfusion.Windows.Forms.Tools.Insets(0, 0, 0, 0), 0, 0, false));
            this._btnHelp.Disable = ((System.Drawing.Image)(resources.GetObject("_btnHelp.Disable")));
            this._btnHelp.Location = new System.Drawing.Point(5, 483);
            this._btnHelp.MouseOver = ((System.Drawing.Image)(resources.GetObject("_btnHelp.MouseOver")));
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Normal = ((System.Drawing.Image)(resources.GetObject("_btnHelp.Normal")));
            this._btnHelp.Pressed = false;
            this._btnHelp.Selected = ((System.Drawing.Image)(resources.GetObject("_btnHelp.Selected")));
            this._btnHelp.Size = new System.Drawing.Size(30, 26);
            this._btnHelp.TabIndex = 11;
            this._btnHelp.TabStop = false;
            // 
            // _step1LayourMgr
            // 
            this._step1LayourMgr.BottomMargin = 10;
            this._step1LayourMgr.ContainerControl = this._step1GroupBox;
            this._step1LayourMgr.HorzFarMargin = 10;
            this._step1LayourMgr.HorzNearMargin = 10;
            this._step1LayourMgr.TopMargin = 10;
            // 
            // _step2LayoutMgr
            // 
            this._step2LayoutMgr.BottomMargin = 10;
            this._step2LayoutMgr.ContainerControl = this._step2GroupBox;
            this._step2LayoutMgr.HorzFarMargin = 10;
            this._step2LayoutMgr.HorzNearMargin = 10;
            this._step2LayoutMgr.TopMargin = 15;
            // 
            // _step3LayoutMgr
            // 
            this._step3LayoutMgr.BottomMargin = 10;
            this._step3LayoutMgr.ContainerControl = this._step3GroupBox;
            this._step3LayoutMgr.HorzFarMargin = 10;
            this._step3LayoutMgr.HorzNearMargin = 10;
            this._step3LayoutMgr.TopMargin = 15;
            // 
            // _responseStatusSummaryControl
            // 
            this._step3LayoutMgr.SetConstraints(this._responseStatusSummaryControl, new Syncfusion.Windows.Forms.Tools.GridBagConstraints(0, 3, 6, 1, 0D, 0D, Syncfusion.Windows.Forms.Tools.AnchorTypes.Center, Syncfusion.Windows.Forms.Tools.FillType.Horizontal, new Syncfusion.Windows.Forms.Tools.Insets(0, 5, 0, 0), 0, 0, false));
            this._responseStatusSummaryControl.Location = new System.Drawing.Point(10, 115);
            this._responseStatusSummaryControl.Name = "_responseStatusSummaryControl";
            this._responseStatusSummaryControl.Size = new System.Drawing.Size(564, 36);
            this._responseStatusSummaryControl.Status = Caltavex.Protector.Admin.App.UI.Controls.ChallengeStatus.Uninitialized;
            this._responseStatusSummaryControl.TabIndex = 13;
            // 
            // DeviceAccessKeyChallengeResponseForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this._btnClose;
            this.ClientSize = new System.Drawing.Size(594, 515);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._btnClose);
            this.Controls.Add(this._step3GroupBox);
            this.Controls.Add(this._btnGenerateResponse);
            this.Controls.Add(this._step2GroupBox);
            this.Controls.Add(this._step1GroupBox);
            this.Controls.Add(this._lblDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "DeviceAccessKeyChallengeResponseForm";
            this.ShowInTaskbar = false;
            this.Text = "DeviceAccessKeyChallengeResponseForm";
            ((System.ComponentModel.ISupportInitialize)(this._formLayoutMgr)).EndInit();
            this._step1GroupBox.ResumeLayout(false);
            this._step1GroupBox.PerformLayout();
            this._step2GroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._txtNotes)).EndInit();
            this._step3GroupBox.ResumeLayout(false);
            this._step3GroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._step1LayourMgr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._step2LayoutMgr)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._step3LayoutMgr)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
