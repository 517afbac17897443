// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): the base of the text editors.

using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.UI;

namespace Xceed.Editors
{
    /// <summary>
    /// An editor made of a TextBoxArea and, docked beside it, optional buttons such as the
    /// drop-down button; it draws its own border.
    /// </summary>
    public class WinTextBoxBase : ThemedControl, System.ComponentModel.ISupportInitialize
    {
        private readonly TextBoxArea textBoxArea_;
        private WinButton dropDownButton_;
        private EnhancedBorderStyle borderStyle_ = EnhancedBorderStyle.FixedSingle;
        private Margins textPadding_ = new Margins(0, 0, 0, 0);
        private SideButtonCollection sideButtons_;
        private WinButton defaultButton_;

        /// <summary>Creates the editor with its text area.</summary>
        public WinTextBoxBase()
            : this(new TextBoxArea())
        {
        }

        /// <summary>Creates the editor with the given text area (a derived editor's own kind).</summary>
        protected WinTextBoxBase(TextBoxArea textBoxArea)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.ContainerControl, true);
            textBoxArea_ = textBoxArea;
            textBoxArea_.Dock = DockStyle.Fill;
            textBoxArea_.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };
            Controls.Add(textBoxArea_);
            BackColor = SystemColors.Window;
            Size = new Size(100, 20);
            UpdatePadding_();
        }

        /// <summary>The text part of the editor.</summary>
        public TextBoxArea TextBoxArea
        {
            get { return textBoxArea_; }
        }

        /// <summary>The text of the editor, which is the text of its text area.</summary>
        public override string Text
        {
            get { return textBoxArea_.Text; }
            set { textBoxArea_.Text = value; }
        }

        /// <summary>Buttons docked at the right of the text.</summary>
        public SideButtonCollection SideButtons
        {
            get { return sideButtons_ ?? (sideButtons_ = new SideButtonCollection(this)); }
        }

        /// <summary>Whether the text can't be typed in.</summary>
        public bool ReadOnly
        {
            get { return textBoxArea_.ReadOnly; }
            set { textBoxArea_.ReadOnly = value; }
        }

        /// <summary>The character shown instead of each typed one, or '\0' for none.</summary>
        public char PasswordChar
        {
            get { return textBoxArea_.PasswordChar; }
            set { textBoxArea_.PasswordChar = value; }
        }

        /// <summary>Selects the whole text.</summary>
        public void SelectAll()
        {
            textBoxArea_.SelectAll();
        }

        /// <summary>Pastes the clipboard's text over the selection.</summary>
        public void Paste()
        {
            textBoxArea_.Paste();
        }

        /// <summary>The button that opens the drop-down, or null for none.</summary>
        public WinButton DropDownButton
        {
            get { return dropDownButton_; }
            set
            {
                if (dropDownButton_ != null)
                {
                    dropDownButton_.Click -= DropDownButton_Click_;
                    if (dropDownButton_ == defaultButton_ && value != defaultButton_)
                    {
                        Controls.Remove(defaultButton_);
                    }
                }
                dropDownButton_ = value;
                if (dropDownButton_ != null)
                {
                    dropDownButton_.Click += DropDownButton_Click_;
                }
            }
        }

        /// <summary>The border drawn around the editor.</summary>
        public EnhancedBorderStyle BorderStyle
        {
            get { return borderStyle_; }
            set { borderStyle_ = value; UpdatePadding_(); Invalidate(); }
        }

        /// <summary>Space kept between the border and the text.</summary>
        public Margins TextPadding
        {
            get { return textPadding_; }
            set { textPadding_ = value ?? new Margins(0, 0, 0, 0); UpdatePadding_(); }
        }

        /// <summary>Gives the editor its own drop-down button, which a designer-set one replaces.</summary>
        protected void CreateDefaultDropDownButton()
        {
            defaultButton_ = new WinButton(new ButtonType(ButtonBackgroundImageType.Combo, ButtonImageType.DropDown));
            defaultButton_.Width = 17;
            defaultButton_.Dock = DockStyle.Right;
            defaultButton_.CanSelect = false;
            Controls.Add(defaultButton_);
            DropDownButton = defaultButton_;
        }

        /// <summary>Starts a batch of designer settings.</summary>
        public virtual void BeginInit()
        {
        }

        /// <summary>Ends a batch of designer settings.</summary>
        public virtual void EndInit()
        {
        }

        /// <summary>Called when the drop-down button is clicked.</summary>
        protected virtual void OnDropDownButtonClick()
        {
        }

        private void DropDownButton_Click_(object sender, EventArgs e)
        {
            OnDropDownButtonClick();
        }

        private void UpdatePadding_()
        {
            int b = borderStyle_ == EnhancedBorderStyle.None ? 0 : 1;
            Padding = new Padding(b + textPadding_.Left, b + textPadding_.Top, b + textPadding_.Right, b + textPadding_.Bottom);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            textBoxArea_.BackColor = BackColor;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            textBoxArea_.Font = Font;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            textBoxArea_.Focus();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (borderStyle_ != EnhancedBorderStyle.None)
            {
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
    }

    /// <summary>
    /// The buttons docked at the right of an editor's text.
    /// </summary>
    public class SideButtonCollection : System.Collections.ObjectModel.Collection<WinButton>
    {
        private readonly WinTextBoxBase owner_;

        internal SideButtonCollection(WinTextBoxBase owner)
        {
            owner_ = owner;
        }

        protected override void InsertItem(int index, WinButton item)
        {
            base.InsertItem(index, item);
            item.Dock = DockStyle.Right;
            if (item.Parent != owner_)
            {
                owner_.Controls.Add(item);
            }
        }
    }

    /// <summary>
    /// A one-line or multi-line text editor.
    /// </summary>
    public class WinTextBox : WinTextBoxBase
    {
        /// <summary>Creates the editor.</summary>
        public WinTextBox()
        {
        }

        /// <summary>Creates the editor with the given text area (a derived editor's own kind).</summary>
        protected WinTextBox(TextBoxArea textBoxArea)
            : base(textBoxArea)
        {
        }
    }
}
