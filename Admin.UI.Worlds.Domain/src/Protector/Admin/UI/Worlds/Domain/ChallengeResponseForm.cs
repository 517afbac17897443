/*
 * Collects a computer name and a challenge typed or pasted as four nine-character hexadecimal
 * blocks, and checks each block with SecretUtils.ValidateBlock as it fills. Once all four blocks
 * pass and a computer name is present, the generate button raises GenerateResponse, shows the
 * returned four response blocks and enables step 3. From there the user can copy the joined
 * response to the clipboard or pass it to the SendEmail handler. Localize has to run before the
 * form loads, because OnLoad applies the size and info text it stores. The challenge boxes share
 * state through their Tag picture boxes and through _moveTo, which the KeyDown and TextChanged
 * handlers use together to step focus backwards.
 */
namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    #region Directives
    using System;
    using Caltavex.Common.Secrets;
    using Caltavex.Protector.Admin.UI.Controls.Domain;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Reflection;
    using System.Resources;
    using System.Windows.Forms;
    using Caltavex.UI.Common.Controls.Basic;
    using Caltavex.UI.Common.Controls.Layout;

    using Caltavex.Utils;
    using Caltavex.Common.Encryptor;
    using Caltavex.Common.Policy;
    using Caltavex.Utils.Exceptions;
    using Caltavex.Utils.Resources;
    using Xceed.Editors;
    #endregion

    /// <summary/>
    public partial class ChallengeResponseForm : Form
    {
        #region CONSTANTS
        /// <summary/>
        private abstract class Strings
        {
            #region CONSTANTS
            /// <summary>
            /// Resource keys resolved through LocalizationUtils.GetString against the manager given
            /// to Localize; FormWidth and FormHeight must hold integer text because Localize parses
            /// them with int.Parse.
            /// </summary>
            public const string LblComputerNameText = "ChallengeResponseForm_LblComputerNameText";
            public const string LblChallengeKeyText = "ChallengeResponseForm_LblChallengeKeyText";
            public const string LblResponseKeyText = "ChallengeResponseForm_LblResponseKeyText";

            public const string BtnGenerateResponseKeyText = "ChallengeResponseForm_BtnGenerateResponseKeyText";
            public const string BtnCopyKeyText = "ChallengeResponseForm_BtnCopyKeyText";
            public const string BtnSendEmailText = "ChallengeResponseForm_BtnSendEmailText";
            public const string BtnCloseText = "ChallengeResponseForm_BtnCloseText";

            public const string Step1GroupBoxText = "ChallengeResponseForm_Step1GroupBoxText";
            public const string Step2GroupBoxText = "ChallengeResponseForm_Step2GroupBoxText";
            public const string Step3GroupBoxText = "ChallengeResponseForm_Step3GroupBoxText";

            public const string TxtNoteInitialText = "NotesInitialText";

            public const string LblStep1InfoIncorrectKeyText = "ChallengeResponseForm_LblStep1InfoIncorrectKeyText";
            public const string LblStep1InfoPartialKeyText = "ChallengeResponseForm_LblStep1InfoPartialKeyText";
            public const string LblStep3InfoText = "ChallengeResponseCompletedInfoText";

            public const string FormWidth = "ChallengeResponseForm_FormWidth";
            public const string FormHeight = "ChallengeResponseForm_FormHeight";

            public const string OTAKeyExplanationText = "ChallengeResponseForm_OTAKeyExplanationText";
            public const string OTAKeyFormTitle = "ChallengeResponseForm_OTAKeyFormTitle";

            public const string InternalErrorTitle = "ChallengeResponseForm_InternalError_Title";
            public const string InternalErrorText = "ChallengeResponseForm_InternalError_Text";

            public const string InvalidCharsMsgTitle = "InvalidCharsMsgTitle";
            public const string InvalidCharsMsgText = "InvalidCharsMsgText";
            #endregion
        }

        /// <summary>
        /// Joins the response blocks for copying and emailing; the same character is used to split
        /// pasted challenges.
        /// </summary>
        private const string _RESPONSE_BLOCKS_SEPARATOR = "-";
        /// <summary>
        /// Number of dash-separated pieces a pasted challenge must have to be spread over the four
        /// boxes.
        /// </summary>
        private const int _REQUIRED_BLOCK_NUMBER = 4;
        #endregion

        #region STATIC FIELDS
        /// <summary>
        /// Char-array form of the separator, needed by string.Split in the paste handler.
        /// </summary>
        private static readonly char[] _RESPONSE_BLOCKS_SEPARATOR_ARR;
        #endregion
        
        #region INSTANCE FIELDS
        /// <summary>
        /// Kept from Localize so that key-press warnings and generation errors can be localized
        /// later.
        /// </summary>
        private ResourceManager _resourceManager;
        private EncryptionKeyType _keyType;
        private AgentVersion _clientVersion;
        /// <summary>
        /// Status images are shared by all form instances and loaded once in the static
        /// constructor.
        /// </summary>
        private static readonly Image _successImg;
        private static readonly Image _failureImg;
        /// <summary>
        /// Colour given to lblStep1Info whenever a block is judged invalid.
        /// </summary>
        private static readonly Color _infoLblErrColor;
        /// <summary>
        /// Captured in the constructor so that the else branch of _SetPictureBoxState can undo the
        /// error colour once a block is edited back below full length.
        /// </summary>
        private Color _lblInfoInitialForeColor;
        /// <summary>
        /// Read from resources in Localize and applied in _SetInitialFormStatus; it stays at zero
        /// width and height if Localize is never called.
        /// </summary>
        private Size _formSize;
        /// <summary>
        /// Localized placeholder put into the notes box; _GetNotes compares against it so that
        /// unchanged placeholder text is sent as empty notes.
        /// </summary>
        private string _initialNotesText;
        private string _partialKeyText;
        private string _invalidKeyText;
        private string _step3InfoText;
        /// <summary>
        /// Previous challenge box to jump to after Backspace empties a box; set by _SetMoveTo and
        /// cleared by _FocusOnMoveTo.
        /// </summary>
        private CaltavexWinTextBox _moveTo;
        #endregion

        #region EVENTS & DELEGATES
        /// <summary>
        /// Generate response button is clicked
        /// </summary>
        public event GenerateResponseHandler GenerateResponse;

        /// <summary>
        /// Send email button is clicked
        /// </summary>
        public event SendEmailHandler SendEmail; 
        #endregion
        
        #region CTORs
        /// <summary/>
        static ChallengeResponseForm()
        {
            // Must match the single character in _RESPONSE_BLOCKS_SEPARATOR so that splitting and
            // joining agree.
            _RESPONSE_BLOCKS_SEPARATOR_ARR = new[] { '-' };

            // Initialize icons
            Assembly asm = Assembly.GetExecutingAssembly();
            // The images are embedded resources named after the form's namespace, so moving the
            // class to another namespace changes the names looked up here.
            string imageName = typeof(ChallengeResponseForm).Namespace + ".Images.Valid.png";
            _successImg = Image.FromStream(asm.GetManifestResourceStream(imageName));
            imageName = typeof(ChallengeResponseForm).Namespace + ".Images.Invalid.png";
            _failureImg = Image.FromStream(asm.GetManifestResourceStream(imageName));

            // Kept in a static field so that every instance shows the same error colour.
            _infoLblErrColor = Color.FromArgb(208, 121, 31);
        }
       
        /// <summary/>
        public ChallengeResponseForm()
        {
            InitializeComponent();
            // Read after InitializeComponent so that it holds the label's designer colour and not
            // a default.
            _lblInfoInitialForeColor = lblStep1Info.ForeColor;
        } 
        #endregion

        #region PUBLIC FUNCTIONS
        /// <summary/>
        public void SetClientVersion(AgentVersion version)
        {
            // Stored only to be passed to the GenerateResponse handler together with the
            // challenge.
            _clientVersion = version;
        }

        /// <summary/>
        public void SetComputerName(string computerName)
        {
            // A non-empty name locks the field as read-only; null or empty leaves it editable so
            // that the user can type one, and typing then drives the generate button state.
            if (!string.IsNullOrEmpty(computerName))
            {
                txtComputerName.TextBoxArea.ReadOnly = true;
                txtComputerName.TextBoxArea.Text = computerName;
            }
        }

        /// <summary/>
        public void Localize(EncryptionKeyType keyType, ResourceManager resourceManager)
        {
            // Both values are reused later: the key type goes to the GenerateResponse and
            // SendEmail handlers, and the manager serves the warning and error messages.
            _resourceManager = resourceManager;
            _keyType = keyType;

            // Cached because the step 1 info label switches between these texts many times as
            // blocks are edited.
            _partialKeyText = LocalizationUtils.GetString(resourceManager, Strings.LblStep1InfoPartialKeyText);
            _invalidKeyText = LocalizationUtils.GetString(resourceManager, Strings.LblStep1InfoIncorrectKeyText);
            _step3InfoText = LocalizationUtils.GetString(resourceManager, Strings.LblStep3InfoText);
            //Localize stuff
            lblExplanation.Text = _GetExplanationText(keyType, resourceManager);
            Text = _GetFormText(keyType, resourceManager);
            lblComputerName.Text = LocalizationUtils.GetString(resourceManager, Strings.LblComputerNameText);
            lblChallengeKey.Text = LocalizationUtils.GetString(resourceManager, Strings.LblChallengeKeyText);
            lblResponeKey.Text = LocalizationUtils.GetString(resourceManager, Strings.LblResponseKeyText);
            step1GroupBox.Text = LocalizationUtils.GetString(resourceManager, Strings.Step1GroupBoxText);
            step2GroupBox.Text = LocalizationUtils.GetString(resourceManager, Strings.Step2GroupBoxText);
            step3GroupBox.Text = LocalizationUtils.GetString(resourceManager, Strings.Step3GroupBoxText);

            btnClose.Text = LocalizationUtils.GetString(resourceManager, Strings.BtnCloseText);
            btnCopyKey.Text = LocalizationUtils.GetString(resourceManager, Strings.BtnCopyKeyText);
            btnGenerateResponseKey.Text = LocalizationUtils.GetString(resourceManager, Strings.BtnGenerateResponseKeyText);
            btnSendEmail.Text = LocalizationUtils.GetString(resourceManager, Strings.BtnSendEmailText);

            // Text and cached copy are set together so that _GetNotes can tell whether the user
            // changed the placeholder.
            _initialNotesText = txtNotes.TextBoxArea.Text = LocalizationUtils.GetString(resourceManager, Strings.TxtNoteInitialText);

            //Read properties from localization
            int formWidth = int.Parse(LocalizationUtils.GetString(resourceManager, Strings.FormWidth));
            // int.Parse throws FormatException if either resource value is not a whole number, so
            // the localized resources must keep these numeric.
            int formHeight = int.Parse(LocalizationUtils.GetString(resourceManager, Strings.FormHeight));
            _formSize = new Size(formWidth, formHeight);

            // Both the Copy and Send Email buttons has the exact same width, as the one with the longest text.
            LayoutXPButton.SetButtonsWidthToMax(btnCopyKey, btnSendEmail);

            //Set help topic
            btnHelp.HelpTopic = HelpTopics.ClientsWorld.OneTimeAccess;
        } 
        #endregion

        #region PRIVATE FUNCTIONS
        /// <summary/>
        private string _GetFormText(EncryptionKeyType keyType, ResourceManager resourceManager)
        {
            // Only the one-time access key type has a localized title; any other key type leaves
            // the window caption empty.
            if (EncryptionKeyType.OneTimeAccessKey == keyType)
                return LocalizationUtils.GetString(resourceManager, Strings.OTAKeyFormTitle);
            return string.Empty;
        }

        /// <summary/>
        private string _GetExplanationText(EncryptionKeyType keyType, ResourceManager resourceManager)
        {
            // As with the title, other key types get an empty explanation label.
            if (EncryptionKeyType.OneTimeAccessKey == keyType)
                return LocalizationUtils.GetString(resourceManager, Strings.OTAKeyExplanationText);
            return string.Empty;
        }

        /// <summary/>
        protected override void OnLoad(EventArgs e)
        {
            // The initial state is applied on load, after Localize has supplied the size and
            // texts; the handlers are attached here so that designer-time text changes do not
            // trigger validation.
            base.OnLoad(e);

            _SetInitialFormStatus();
            _InitializeTextBoxes();

            // Subscribed once per load; the generate button stays disabled until
            // _SetGenerateReponseKeyButtonState enables it.
            btnGenerateResponseKey.Click += btnGenerateResponseKey_Click;
            btnCopyKey.Click += btnCopyKey_Click;
            btnSendEmail.Click += btnSendEmail_Click;
        }

        /// <summary/>
        private void btnSendEmail_Click(object sender, EventArgs e)
        {
            // Without a subscriber the click does nothing; otherwise the handler receives the key
            // type, the computer name, the notes (empty if the placeholder is unchanged) and the
            // response blocks joined by the separator.
            if (SendEmail != null)
            {
                SendEmail(_keyType, txtComputerName.TextBoxArea.Text, _GetNotes(), TextUtils.ConcatStrings(_RESPONSE_BLOCKS_SEPARATOR, _GetResponse()));
            }
        }

        private string[] _GetResponse()
        {
            // Block order 1 to 4 matches the order in which btnGenerateResponseKey_Click filled
            // them, so the joined key round-trips.
            return new[] 
                { 
                    txtResponseBlock1.TextBoxArea.Text, 
                    txtResponseBlock2.TextBoxArea.Text, 
                    txtResponseBlock3.TextBoxArea.Text, 
                    txtResponseBlock4.TextBoxArea.Text,
                }; 
        }

        /// <summary/>
        private void btnCopyKey_Click(object sender, EventArgs e)
        {
            // Save response to clipboard
            Clipboard.SetDataObject(TextUtils.ConcatStrings(_RESPONSE_BLOCKS_SEPARATOR, _GetResponse()), true);
        }

        /// <summary/>
        private void btnGenerateResponseKey_Click(object sender, EventArgs e)
        {
            // Nothing happens when no handler is subscribed, and step 3 then stays disabled.
            if (GenerateResponse != null)
            {
                string[] response = null;
                try
                {
                    // The handler must return at least four entries, because indexes 0 to 3 are
                    // read below without a length check.
                    response = GenerateResponse(_keyType, _clientVersion, txtComputerName.TextBoxArea.Text, _GetNotes(), _GetChallenge());
                }
                catch (SOperationAbortedException opAbortedEx)
                {
                    // An aborted operation gets a specific localized message built with the
                    // computer name; the response boxes and step 3 are left unchanged.
                    string errText = LocalizationUtils.GetErrorText(_resourceManager, opAbortedEx, txtComputerName.TextBoxArea.Text);
                    MessageBox.Show(errText, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                catch (Exception)
                {
                    // Any other failure shows the generic internal error text, again leaving the
                    // form as it was.
                    string errText = LocalizationUtils.GetString(_resourceManager, Strings.InternalErrorText); ;
                    MessageBox.Show(errText, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // On success the generate button is disabled, but any later edit of a challenge
                // block or of the name recomputes its state through
                // _SetGenerateReponseKeyButtonState.
                txtResponseBlock1.TextBoxArea.Text = response[0];
                txtResponseBlock2.TextBoxArea.Text = response[1];
                txtResponseBlock3.TextBoxArea.Text = response[2];
                txtResponseBlock4.TextBoxArea.Text = response[3];
                // Set step 3 to enabled
                step3GroupBox.Enabled = true;
                // Step 3 info starts hidden in _SetInitialFormStatus and is shown only once a
                // response exists.
                pbxStep3Info.Image = SystemIcons.Information.ToBitmap();
                lblStep3Info.Text = _step3InfoText;
                _ShowHideStep3InfoControls(true);
                //Disable generate button
                btnGenerateResponseKey.Enabled = false;
                //Focus on copy button
                btnCopyKey.Focus();
            }
        }

        /// <summary/>
        private string[] _GetChallenge()
        {
            // Blocks are passed to GenerateResponse in on-screen order, uppercased by the
            // key-press and paste handlers.
            List<string> challengeBlocks = new List<string> {
                        txtChallengeBlock1.TextBoxArea.Text,
                        txtChallengeBlock2.TextBoxArea.Text,
                        txtChallengeBlock3.TextBoxArea.Text,
                        txtChallengeBlock4.TextBoxArea.Text
                    };
            return challengeBlocks.ToArray();
        }

        /// <summary/>
        private string _GetNotes()
        {
            // Notes equal to the localized placeholder count as no notes, so the handlers receive
            // an empty string rather than the prompt text.
            if (txtNotes.TextBoxArea.Text != _initialNotesText)
            {
                return txtNotes.TextBoxArea.Text;
            }
            return string.Empty;
        }

        /// <summary/>
        private void _InitializeTextBoxes()
        {
            //Attach picture box to textbox tag, and attach event handler
            txtChallengeBlock1.TextBoxArea.Tag = pbxChallengeBlock1Status;
            // Each box's Tag points at its status picture box, which is how the shared TextChanged
            // and LostFocus handlers find which icon to update.
            txtChallengeBlock2.TextBoxArea.Tag = pbxChallengeBlock2Status;
            txtChallengeBlock3.TextBoxArea.Tag = pbxChallengeBlock3Status;
            txtChallengeBlock4.TextBoxArea.Tag = pbxChallengeBlock4Status;

            //Attach handler to Computer text box
            txtComputerName.TextBoxArea.TextChanged += new EventHandler(txtComputerName_TextChanged);

            // Only block 1 handles Paste, so a full dash-separated challenge pasted there is
            // spread across all four boxes.
            txtChallengeBlock1.Paste += new EventHandler(txtChallengeBlock1_Paste);
            txtChallengeBlock1.TextBoxArea.TextChanged += new EventHandler(txtBox_TextChanged);
            txtChallengeBlock1.TextBoxArea.KeyPress += new KeyPressEventHandler(TextBoxArea_KeyPress);
            txtChallengeBlock1.TextBoxArea.LostFocus += new EventHandler(TextBoxArea_LostFocus);

            // Blocks 2 to 4 also get KeyDown so that Backspace in an almost empty box moves back
            // to the previous block; block 1 has no previous block.
            txtChallengeBlock2.TextBoxArea.TextChanged += new EventHandler(txtBox_TextChanged);
            txtChallengeBlock2.TextBoxArea.KeyPress += new KeyPressEventHandler(TextBoxArea_KeyPress);
            txtChallengeBlock2.TextBoxArea.KeyDown += new KeyEventHandler(TextBoxArea_KeyDown);
            txtChallengeBlock2.TextBoxArea.LostFocus += new EventHandler(TextBoxArea_LostFocus);

            txtChallengeBlock3.TextBoxArea.TextChanged += new EventHandler(txtBox_TextChanged);
            txtChallengeBlock3.TextBoxArea.KeyPress += new KeyPressEventHandler(TextBoxArea_KeyPress);
            txtChallengeBlock3.TextBoxArea.KeyDown += new KeyEventHandler(TextBoxArea_KeyDown);
            txtChallengeBlock3.TextBoxArea.LostFocus += new EventHandler(TextBoxArea_LostFocus);

            txtChallengeBlock4.TextBoxArea.TextChanged += new EventHandler(txtBox_TextChanged);
            txtChallengeBlock4.TextBoxArea.KeyPress += new KeyPressEventHandler(TextBoxArea_KeyPress);
            txtChallengeBlock4.TextBoxArea.KeyDown += new KeyEventHandler(TextBoxArea_KeyDown);
            txtChallengeBlock4.TextBoxArea.LostFocus += new EventHandler(TextBoxArea_LostFocus);
        }

        /// <summary/>
        private void TextBoxArea_LostFocus(object sender, EventArgs e)
        {
            // Shared by all four boxes; the sender is the inner text area whose Tag holds the
            // picture box.
            TextBoxArea txtBoxArea = sender as TextBoxArea;
            _ValidateOnLostFocus(txtBoxArea);
        }

        /// <summary/>
        private void _ValidateOnLostFocus(TextBoxArea txtBoxArea)
        {
            PictureBox pictureBox = txtBoxArea.Tag as PictureBox;

            // Only a partly filled box is flagged on leaving it; an empty box is left alone, and a
            // full one was already judged by _SetPictureBoxState. With MaxLength 9, five
            // characters show the failure image.
            if (0 < txtBoxArea.TextLength && txtBoxArea.TextLength < txtBoxArea.MaxLength)
            {
                // partial key - invalid for sure
                //Set failure indication
                pictureBox.Image = _failureImg;
                lblStep1Info.ForeColor = _infoLblErrColor;
                lblStep1Info.Text = _invalidKeyText;
            }
        }

        /// <summary/>
        private void TextBoxArea_KeyDown(object sender, KeyEventArgs e)
        {
            // Works with _SetPictureBoxState: Backspace at length 1 only records the target here,
            // then the resulting TextChanged at length 0 performs the jump. For example, "A" in
            // block 3 plus Backspace sets _moveTo to block 2, the box empties and focus moves to
            // block 2.
            CaltavexTextBoxArea txtBoxArea = sender as CaltavexTextBoxArea;
            if (e.KeyCode == Keys.Back && txtBoxArea.TextLength <= 1)
            {
                // Backspace key pressed, if textbox is almost empty, start removing from
                // previous textbox area. delete characters on the move.
                _SetMoveTo(txtBoxArea);
                // A box that is already empty raises no TextChanged, so the jump has to happen
                // right away.
                if (0 == txtBoxArea.TextLength)
                {
                    _FocusOnMoveTo();
                }
            }
        }

        /// <summary/>
        private void _FocusOnMoveTo()
        {
            // Cleared after use so that later shortening edits do not keep pulling focus back.
            _moveTo.TextBoxArea.Focus();
            // reset _moveTo
            _moveTo = null;
        }

        /// <summary/>
        private void _SetMoveTo(CaltavexTextBoxArea txtBoxArea)
        {
            // Maps each of blocks 2 to 4 to the box before it; any other sender leaves _moveTo as
            // it was.
            if (ReferenceEquals(txtBoxArea, txtChallengeBlock4.TextBoxArea)) _moveTo = txtChallengeBlock3;
            if (ReferenceEquals(txtBoxArea, txtChallengeBlock3.TextBoxArea)) _moveTo = txtChallengeBlock2;
            if (ReferenceEquals(txtBoxArea, txtChallengeBlock2.TextBoxArea)) _moveTo = txtChallengeBlock1;
        }

        /// <summary/>
        private void TextBoxArea_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A rejected key shows a warning for every such keystroke, and Handled drops the
            // character.
            if (!_IsValidCharacters(e.KeyChar))
            {
                string caption = LocalizationUtils.GetString(_resourceManager, Strings.InvalidCharsMsgTitle);
                string text = LocalizationUtils.GetString(_resourceManager, Strings.InvalidCharsMsgText);
                MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Handled = true;
            }
            else
            {
                // Lowercase hex letters are replaced by uppercase before insertion, so typed
                // blocks are always stored uppercase.
                if ((e.KeyChar >= 'a') && (e.KeyChar <= 'f'))
                    e.KeyChar = Char.ToUpper(e.KeyChar);
            }
        }

        /// <summary/>
        private bool _IsValidCharacters(char key)
        {
            // Spaces, dashes and other punctuation or symbols are rejected; '-' is refused here
            // even though paste accepts it as a separator.
            if (char.IsSeparator(key) || char.IsPunctuation(key) || char.IsSymbol(key)) return false;
            if (char.IsLetterOrDigit(key))
            {
                // Among letters and digits only 0-9, A-F and a-f pass; 'g' or 'Z' returns false.
                if (key >= 'A' && key <= 'F') return true;
                if (key >= 'a' && key <= 'f') return true;
                if (key >= '0' && key <= '9') return true;
                return false;
            }
            // Characters of none of these kinds, such as Backspace and other control keys, fall
            // through as valid so that editing keys still work.
            return true;
        }

        /// <summary/>
        private void txtChallengeBlock1_Paste(object sender, EventArgs e)
        {
            // Non-text clipboard content is ignored by this handler.
            if (Clipboard.ContainsText(TextDataFormat.Text))
            {
                string keyText = Clipboard.GetText(TextDataFormat.Text);
                // Splitting on '-' decides the case: "ABC" gives one piece, "A-B" gives two,
                // "A-B-C-D" gives four.
                string[] keyBlocks = keyText.Split(_RESPONSE_BLOCKS_SEPARATOR_ARR);
                // With no separator the whole text goes into block 1; with any piece count other
                // than one or four, nothing is changed.
                if (1 == keyBlocks.Length)
                {
                    // no separators
                    txtChallengeBlock1.TextBoxArea.Text = keyBlocks[0].ToUpper();
                    return;
                }
                else if (_REQUIRED_BLOCK_NUMBER != keyBlocks.Length)
                {
                    // pasted key is in wrong format
                    return;
                }
                else
                {
                    // in proper format, divided by separators
                    txtChallengeBlock1.TextBoxArea.Text = keyBlocks[0].ToUpper();
                    // Each block is also checked as if focus had left it, so a short piece is
                    // flagged at once; setting Text also fires txtBox_TextChanged, which validates
                    // full-length pieces.
                    _ValidateOnLostFocus(txtChallengeBlock1.TextBoxArea);
                    txtChallengeBlock2.TextBoxArea.Text = keyBlocks[1].ToUpper();
                    _ValidateOnLostFocus(txtChallengeBlock2.TextBoxArea);
                    txtChallengeBlock3.TextBoxArea.Text = keyBlocks[2].ToUpper();
                    _ValidateOnLostFocus(txtChallengeBlock3.TextBoxArea);
                    txtChallengeBlock4.TextBoxArea.Text = keyBlocks[3].ToUpper();
                    _ValidateOnLostFocus(txtChallengeBlock4.TextBoxArea);
                    // The final focus and caret placement on block 4 override any focus moves made
                    // by the TextChanged handlers while the blocks were filled.
                    txtChallengeBlock4.TextBoxArea.SelectionStart = txtChallengeBlock4.TextBoxArea.TextLength;
                    txtChallengeBlock4.TextBoxArea.Focus();
                    return;
                }
            }
            return;
        }

        /// <summary/>
        private void txtComputerName_TextChanged(object sender, EventArgs e)
        {
            // Re-evaluates whether generation is allowed whenever the computer name changes while
            // its text area is enabled.
            if (txtComputerName.TextBoxArea.Enabled)
            {
                _SetGenerateReponseKeyButtonState();
            }
        }

        /// <summary/>
        private void txtBox_TextChanged(object sender, EventArgs e)
        {

            // Each edit updates that box's icon and then recomputes the generate button and step 1
            // info visibility.
            TextBoxArea txtBoxArea = sender as TextBoxArea;
            PictureBox pictureBox = txtBoxArea.Tag as PictureBox;
            _SetPictureBoxState(txtBoxArea, pictureBox);

            _SetGenerateReponseKeyButtonState();
        }

        /// <summary/>
        private void _SetPictureBoxState(TextBoxArea txtBoxArea, PictureBox pictureBox)
        {
            // A block is validated only once it reaches MaxLength (9 characters); shorter text
            // goes to the else branch.
            if (txtBoxArea.Text.Length == txtBoxArea.MaxLength)
            {
                // VALIDATE
                ChallengeValidationResult res = SecretUtils.ValidateBlock(txtBoxArea.Text);
                if (ChallengeValidationResult.Success == res)
                {
                    pictureBox.Image = _successImg;

                    // The partial-key hint stays until all four blocks validate; once they do,
                    // _SetGenerateReponseKeyButtonState hides the info controls.
                    if (!_IsChallengeCompleted()) //in case challenge is not completed
                    {
                        lblStep1Info.Text = _partialKeyText;
                    }
                    // move focus to next challenge block
                    if (ReferenceEquals(txtChallengeBlock1.TextBoxArea, txtBoxArea))
                    {
                        // Completing a valid block advances focus to the next one; block 4 has no
                        // successor and keeps focus.
                        txtChallengeBlock2.TextBoxArea.Focus();
                        return;
                    }
                    else if (ReferenceEquals(txtChallengeBlock2.TextBoxArea, txtBoxArea))
                    {
                        txtChallengeBlock3.TextBoxArea.Focus();
                        return;
                    }
                    else if (ReferenceEquals(txtChallengeBlock3.TextBoxArea, txtBoxArea))
                    {
                        txtChallengeBlock4.TextBoxArea.Focus();
                        return;
                    }
                }
                else
                {
                    //Set failure indication
                    pictureBox.Image = _failureImg;
                    // A full-length block that fails validation shows the error icon, the invalid
                    // text and the error colour.
                    lblStep1Info.Text = _invalidKeyText;
                    lblStep1Info.ForeColor = _infoLblErrColor;
                }
            }
            else
            {
                // Shortening a block clears its icon and restores the neutral hint and colour,
                // which undoes a previous failure indication.
                pictureBox.Image = null;
                lblStep1Info.Text = _partialKeyText;
                lblStep1Info.ForeColor = _lblInfoInitialForeColor;

                // This is where the Backspace sequence started in TextBoxArea_KeyDown completes,
                // moving focus to the previous block.
                if (null != _moveTo)
                {
                    _FocusOnMoveTo();
                }
            }
        }

        /// <summary/>
        private void _SetGenerateReponseKeyButtonState()
        {
            // Both conditions are needed: all four blocks validate and the computer name is
            // non-empty; the step 1 hint is visible exactly while generation is not allowed.
            btnGenerateResponseKey.Enabled = _IsChallengeCompleted() && 0 < txtComputerName.TextBoxArea.Text.Length;
            _ShowHideStep1InfoControls(!btnGenerateResponseKey.Enabled);
        }

        /// <summary/>
        private void _ShowHideStep1InfoControls(bool show)
        {
            pbxStep1Info.Visible = show;
            lblStep1Info.Visible = show;
        }

        /// <summary/>
        private bool _IsChallengeCompleted()
        {
            // All four blocks are validated again on every call, which is on every edit of any
            // block or of the computer name.
            ChallengeValidationResult res0 = SecretUtils.ValidateBlock(txtChallengeBlock1.TextBoxArea.Text);
            ChallengeValidationResult res1 = SecretUtils.ValidateBlock(txtChallengeBlock2.TextBoxArea.Text);
            ChallengeValidationResult res2 = SecretUtils.ValidateBlock(txtChallengeBlock3.TextBoxArea.Text);
            ChallengeValidationResult res3 = SecretUtils.ValidateBlock(txtChallengeBlock4.TextBoxArea.Text);
            return res0 == ChallengeValidationResult.Success
                && res1 == ChallengeValidationResult.Success
                && res2 == ChallengeValidationResult.Success
                && res3 == ChallengeValidationResult.Success;
        }

        /// <summary/>
        private void _SetInitialFormStatus()
        {
            //Set form size
            this.Size = _formSize;
            //Disable generate key button
            btnGenerateResponseKey.Enabled = false;
            //Step- 3 is disabled
            step3GroupBox.Enabled = false;
            // Relies on Localize having set _partialKeyText and _formSize before load.
            pbxStep1Info.Image = SystemIcons.Information.ToBitmap();
            lblStep1Info.Text = _partialKeyText;

            // Step 3's hint is hidden until btnGenerateResponseKey_Click shows it with a generated
            // response.
            _ShowHideStep3InfoControls(false);
        }

        /// <summary/>
        private void _ShowHideStep3InfoControls(bool show)
        {
            pbxStep3Info.Visible = show;
            lblStep3Info.Visible = show;
        }
        #endregion
    }
}
