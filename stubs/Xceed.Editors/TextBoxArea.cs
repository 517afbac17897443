// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): the text part of an editor.

using System;
using System.Windows.Forms;

namespace Xceed.Editors
{
    /// <summary>
    /// The text box inside a WinTextBoxBase; a borderless TextBox with an optional input mask.
    /// </summary>
    public class TextBoxArea : TextBox
    {
        private string mask_ = string.Empty;

        /// <summary>Raised when RawText changes.</summary>
        public event EventHandler RawTextChanged;

        /// <summary>Creates the text area.</summary>
        public TextBoxArea()
        {
            BorderStyle = BorderStyle.None;
            MaskPromptChar = '_';
        }

        /// <summary>Whether the caret stays hidden (the text is picked, not typed).</summary>
        public bool HideCaret { get; set; }

        /// <summary>Whether the whole text is selected when the area gets the focus.</summary>
        public bool SelectOnFocus { get; set; }

        /// <summary>Whether the area can take the focus (false leaves it to the editor around it).</summary>
        public new bool CanSelect
        {
            get { return base.CanSelect; }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        /// <summary>The input mask: '#' takes a digit, '?' a letter, '&amp;' any character; others are literals.</summary>
        public string Mask
        {
            get { return mask_; }
            set { mask_ = value ?? string.Empty; }
        }

        /// <summary>The character an empty mask position shows.</summary>
        public char MaskPromptChar { get; set; }

        /// <summary>The text without the mask's literals and prompts.</summary>
        public string RawText
        {
            get
            {
                if (mask_.Length == 0)
                {
                    return Text;
                }
                System.Text.StringBuilder raw = new System.Text.StringBuilder();
                for (int i = 0; i < Text.Length && i < mask_.Length; i++)
                {
                    if (IsMaskInput_(mask_[i]) && Text[i] != MaskPromptChar)
                    {
                        raw.Append(Text[i]);
                    }
                }
                return raw.ToString();
            }
            set { Text = value; }
        }

        private static bool IsMaskInput_(char c)
        {
            return c == '#' || c == '?' || c == '&';
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (RawTextChanged != null)
            {
                RawTextChanged(this, e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            int pos = SelectionStart;
            if (mask_.Length > 0 && !char.IsControl(e.KeyChar) && pos < mask_.Length)
            {
                char m = mask_[pos];
                bool ok = m == '#' ? char.IsDigit(e.KeyChar) : m == '?' ? char.IsLetter(e.KeyChar) : true;
                e.Handled = !ok;
            }
            base.OnKeyPress(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (SelectOnFocus)
            {
                SelectAll();
            }
        }
    }
}
