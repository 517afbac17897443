/*
 * Implements one fixed-length hexadecimal entry box with a status icon beside it, meant to be
 * chained with other blocks through Next and Prev. Keystrokes are filtered and upper-cased as
 * typed, and each text change re-derives a ChallengeStatus from the text length and a pluggable
 * validation callback. The status setter swaps the icon and raises StatusChanged. Other events
 * report backspace on an empty block, paste, rejected keys and a block filled to BlockLength.
 * BlockLength drives the text box's maximum length, the regex BlockText uses to accept values, and
 * the measured width of the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Controls.Layout;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.Protector.Admin.App.UI.Controls
{
    public partial class ChallengeBlockControl : UserControl, IProvideLayoutInformation
    {
        /// <summary>
        /// Loaded once by the static constructor; either stays null when its embedded resource is
        /// absent, so that status then shows no icon.
        /// </summary>
        private static readonly Image ValidTextImage;
        private static readonly Image InvalidTextImage;
        /// <summary>
        /// Rebuilt by the BlockLength setter; the constructor sets BlockLength before BlockText can
        /// be used, so this is never read unset.
        /// </summary>
        private Regex _matchRegex;

        /// <summary>
        /// BlockLength values below the minimum are ignored; the default of 9 is applied in
        /// InitializeTextBox.
        /// </summary>
        private const int MinimumBlockLength = 2;
        private const int DefaultBlockLength = 9;

        /// <summary>
        /// Receives the full block text only once its length equals BlockLength and returns whether
        /// it is valid.
        /// </summary>
        public delegate bool ValidateBlockCallback(string blockText);

        /// <summary>
        /// Resource names are the control's namespace plus ".Images.Valid.png" or
        /// ".Images.Invalid.png".
        /// </summary>
        static ChallengeBlockControl()
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            string imageFilename = typeof (ChallengeBlockControl).Namespace + ".Images.Valid.png";
            Stream imageStream = asm.GetManifestResourceStream(imageFilename);
            if (imageStream != null)
            {
                ValidTextImage = Image.FromStream(imageStream);
            }

            imageFilename = typeof (ChallengeBlockControl).Namespace + ".Images.Invalid.png";
            imageStream = asm.GetManifestResourceStream(imageFilename);

            if (imageStream != null)
            {
                InvalidTextImage = Image.FromStream(imageStream);
            }
        }

        /// <summary>
        /// All are raised with this control as sender and empty arguments.
        /// </summary>
        public event EventHandler InvalidCharactersEntered;
        public event EventHandler BackRequested;
        public event EventHandler Paste;
        public event EventHandler BlockEnded;
        public event EventHandler StatusChanged;

        /// <summary>
        /// The default callback is installed before InitializeTextBox, whose BlockLength assignment
        /// builds the regex and sizes the control.
        /// </summary>
        public ChallengeBlockControl()
        {
            InitializeComponent();
            SetValidationCallback(DefaultValidationCallback);
            InitializePictureBox();
            InitializeTextBox();
            ChallengeStatus = ChallengeStatus.Empty;
        }

        /// <summary>
        /// Setting the current value returns at once and raises nothing. While HideStatusImage is
        /// true the value is stored, but the icon is left alone and StatusChanged is not raised.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ChallengeStatus ChallengeStatus
        {
            get
            {
                return _challengeStatus;
            }
            set
            {
                if (_challengeStatus == value)
                {
                    return;
                }

                _challengeStatus = value;

                if (HideStatusImage)
                {
                    return;
                }

                // Empty and Partial both clear the icon; only a complete block shows Valid or
                // Invalid.
                switch (_challengeStatus)
                {
                    case ChallengeStatus.Empty:
                        _validationPictureBox.Image = null;
                        break;
                    case ChallengeStatus.Invalid:
                        _validationPictureBox.Image = InvalidTextImage;
                        break;
                    case ChallengeStatus.Valid:
                        _validationPictureBox.Image = ValidTextImage;
                        break;
                    case ChallengeStatus.Partial:
                        _validationPictureBox.Image = null;
                        break;
                    default:
                        throw new InvalidOperationException("Some of the ChallengeStatus enum values are not covered.");
                }

                if (StatusChanged != null)
                {
                    StatusChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A null callback is ignored and the previous one stays, so the callback can be replaced
        /// but never cleared.
        /// </summary>
        public void SetValidationCallback(ValidateBlockCallback validationCallback)
        {
            if (validationCallback != null)
            {
                _validationCallback = validationCallback;
            }
        }

        /// <summary>
        /// Reads back the text box's MaxLength; setting a value below 2 is silently ignored.
        /// </summary>
        public int BlockLength
        {
            get
            {
                return _txtBlock.TextBoxArea.MaxLength;
            }
            set
            {
                if (MinimumBlockLength > value)
                {
                    return;
                }

                _txtBlock.TextBoxArea.MaxLength = value;
                _matchRegex = GetMatchRegex(value);
                SetTextBoxSize();
                UpdateControlSize();
            }
        }

        /// <summary>
        /// Null, empty or non-matching values are ignored. For example, with BlockLength 9, "1a2b"
        /// is stored as "1A2B", while "12G" or ten hex digits are rejected.
        /// </summary>
        public string BlockText
        {
            get
            {
                return _txtBlock.TextBoxArea.Text;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                Match match = _matchRegex.Match(value);

                if (!match.Success)
                {
                    return;
                }

                _txtBlock.TextBoxArea.Clear();
                _txtBlock.TextBoxArea.Text = value.ToUpper();
            }
        }

        /// <summary>
        /// Turning this on clears the icon at once; turning it off shows nothing until the status
        /// next changes.
        /// </summary>
        public bool HideStatusImage
        {
            get
            {
                return _hideStatusImage;
            }
            set
            {
                _hideStatusImage = value;

                if (_hideStatusImage)
                {
                    _validationPictureBox.Image = null;
                }
            }
        }

        /// <summary>
        /// Plain links to neighbouring blocks; setting one side does not update the other.
        /// </summary>
        public ChallengeBlockControl Next
        {
            get
            {
                return _next;
            }
            set
            {
                _next = value;
            }
        }

        public ChallengeBlockControl Prev
        {
            get
            {
                return _prev;
            }
            set
            {
                _prev = value;
            }
        }

        private static Regex GetMatchRegex(int length)
        {
            // The braces of the quantifier cannot appear in a format string, so '#' and '*' stand
            // in and are replaced afterwards. For length 9 this yields ^[0-9a-fA-F]{0,9}$.
            string matchExpression = string.Format("^[0-9a-fA-F]#0,{0}*$", length);

            matchExpression = matchExpression.Replace('#', '{');
            matchExpression = matchExpression.Replace('*', '}');

            return new Regex(matchExpression, RegexOptions.Compiled);
        }

        private void InitializeTextBox()
        {
            BlockLength = DefaultBlockLength;
            _txtBlock.TextBoxArea.KeyDown += TextBoxAreaKeyDown;
            _txtBlock.TextBoxArea.TextChanged += TextBoxAreaTextChanged;
            _txtBlock.TextBoxArea.KeyPress += TextBoxAreaKeyPress;
            _txtBlock.TextBoxArea.LostFocus += TextBoxAreaLostFocus;
            _txtBlock.Paste += TxtBlockPaste;
        }

        /// <summary>
        /// Re-raises the inner box's Paste with this control as sender.
        /// </summary>
        void TxtBlockPaste(object sender, EventArgs e)
        {
            if (Paste != null)
            {
                Paste(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Backspace is reported only when the box is already empty, so deleting the last character
        /// does not also trigger it.
        /// </summary>
        private void TextBoxAreaKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == Keys.Back) &&
                (0 == _txtBlock.TextBoxArea.TextLength) &&
                (BackRequested != null))
            {
                BackRequested(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Leaving an empty block keeps its status, which the text change to empty already set to
        /// Empty.
        /// </summary>
        private void TextBoxAreaLostFocus(object sender, EventArgs e)
        {
            if (0 < _txtBlock.TextBoxArea.TextLength)
            {
                SetControlStatus();
            }
        }

        /// <summary>
        /// With BlockLength 9, 5 characters give Partial. At 9 characters the callback decides
        /// between Valid and Invalid.
        /// </summary>
        private void SetControlStatus()
        {
            if (DesignMode)
            {
                return;
            }

            if (0 == _txtBlock.TextBoxArea.TextLength)
            {
                ChallengeStatus = ChallengeStatus.Empty;
                return;
            }

            if (_txtBlock.TextBoxArea.TextLength < BlockLength)
            {
                ChallengeStatus = ChallengeStatus.Partial;
                return;
            }

            bool lengthOK = ValidTextLength();
            bool validresult = lengthOK && _validationCallback(_txtBlock.TextBoxArea.Text);
            ChallengeStatus = validresult ? ChallengeStatus.Valid : ChallengeStatus.Invalid;
        }

        /// <summary>
        /// Rejected keys are swallowed by setting Handled, and listeners are notified.
        /// </summary>
        private void TextBoxAreaKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!IsValidCharacters(e.KeyChar))
            {
                e.Handled = true;

                if (InvalidCharactersEntered != null)
                {
                    InvalidCharactersEntered(this, EventArgs.Empty);
                }

                return;
            }

            // Lower-case hex letters are replaced in the key event itself, so typed text always
            // lands upper-case.
            if ('a' <= e.KeyChar && e.KeyChar <= 'f')
            {
                e.KeyChar = Char.ToUpper(e.KeyChar);
            }
        }

        /// <summary>
        /// Separators, punctuation and symbols fail, and so do letters and digits outside 0-9, A-F
        /// and a-f; 'g' and '-' are both refused.
        /// </summary>
        private static bool IsValidCharacters(char key)
        {
            if (char.IsSeparator(key) || char.IsPunctuation(key) || char.IsSymbol(key))
            {
                return false;
            }

            if (char.IsLetterOrDigit(key))
            {
                return (('A' <= key && key <= 'F') ||
                        ('a' <= key && key <= 'f') ||
                        ('0' <= key && key <= '9'));
            }

            // Control characters, which are not punctuation characters, tested before.
            return true;
        }

        /// <summary>
        /// Accepts everything, so a control without its own callback reports every full-length
        /// block as Valid.
        /// </summary>
        protected virtual bool DefaultValidationCallback(string blockText)
        {
            // Probably should never get called.  It's to catch failures if the
            // user doesn't fill in a validation callback.
            return true;
        }

        /// <summary>
        /// Gives the icon slot the valid image's size for both minimum and preferred layout, so the
        /// icon does not shift the text box when it appears.
        /// </summary>
        private void InitializePictureBox()
        {
            _controlLayoutMgr.SetMinimumSize(_validationPictureBox, ValidTextImage.Size);
            _controlLayoutMgr.SetPreferredSize(_validationPictureBox, ValidTextImage.Size);
        }

        /// <summary>
        /// Status is updated before BlockEnded fires, so BlockEnded handlers see the final status
        /// of the full block.
        /// </summary>
        private void TextBoxAreaTextChanged(object sender, EventArgs e)
        {
            SetControlStatus();

            if (ValidTextLength() && (BlockEnded != null))
            {
                BlockEnded(this, EventArgs.Empty);
            }
        }

        private bool ValidTextLength()
        {
            return (BlockLength == _txtBlock.TextBoxArea.TextLength);
        }

        /// <summary>
        /// Layout runs first so the minimum size read afterwards reflects the new text box width.
        /// </summary>
        private void UpdateControlSize()
        {
            PerformLayout();
            Size = ((IProvideLayoutInformation)this).MinimumSize;
        }

        /// <summary>
        /// The width fits MaxLength 'A' characters drawn in the control's font; heights keep their
        /// current layout values.
        /// </summary>
        private void SetTextBoxSize()
        {
            using (Graphics graphics = CreateGraphics())
            {
                string minLengthText = new string('A', _txtBlock.TextBoxArea.MaxLength);
                Size textSize = graphics.MeasureString(minLengthText, Font).ToSize();

                Size minSize = _controlLayoutMgr.GetMinimumSize(_txtBlock);
                _controlLayoutMgr.SetMinimumSize(_txtBlock, new Size(textSize.Width, minSize.Height));

                Size prefSize = _controlLayoutMgr.GetPreferredSize(_txtBlock);
                _controlLayoutMgr.SetPreferredSize(_txtBlock, new Size(textSize.Width, prefSize.Height));
            }
        }

        #region IProvideLayoutInformation Members

        /// <summary>
        /// Both sizes come from the grid-bag layout's current constraints.
        /// </summary>
        Size IProvideLayoutInformation.MinimumSize
        {
            get
            {
                return LayoutUtils.GetMinimumLayoutSize(_controlLayoutMgr);
            }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get
            {
                return LayoutUtils.GetPreferredLayoutSize(_controlLayoutMgr);
            }
        }

        #endregion

        /// <summary>
        /// The layout manager was created inside components, so disposing components releases it as
        /// well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private ValidateBlockCallback _validationCallback;
        private ChallengeStatus _challengeStatus;
        private bool _hideStatusImage;
        private ChallengeBlockControl _next;
        private ChallengeBlockControl _prev;
    }
}
