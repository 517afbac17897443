// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): a themed push button.

using System.Drawing;
using System.Windows.Forms;
using Xceed.UI;

namespace Xceed.Editors
{
    /// <summary>
    /// A push button that draws its ButtonType glyph, or its text, and raises Click.
    /// </summary>
    public class WinButton : ThemedControl
    {
        private ButtonType buttonType_;
        private bool canSelect_ = true;
        private bool pressed_;

        /// <summary>Creates a plain button.</summary>
        public WinButton()
            : this(new ButtonType(ButtonBackgroundImageType.Standard, ButtonImageType.None))
        {
        }

        /// <summary>Creates a button of the given type.</summary>
        public WinButton(ButtonType buttonType)
        {
            buttonType_ = buttonType;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            Size = new Size(75, 23);
        }

        /// <summary>The background and glyph the button is drawn with.</summary>
        public ButtonType ButtonType
        {
            get { return buttonType_; }
            set { buttonType_ = value; Invalidate(); }
        }

        /// <summary>Whether the button takes the focus when clicked.</summary>
        public new bool CanSelect
        {
            get { return canSelect_ && base.CanSelect; }
            set { canSelect_ = value; SetStyle(ControlStyles.Selectable, value); }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed_ = e.Button == MouseButtons.Left;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed_ = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = ClientRectangle;
            ButtonState state = !Enabled ? ButtonState.Inactive : pressed_ ? ButtonState.Pushed : ButtonState.Normal;
            switch (buttonType_ == null ? ButtonImageType.None : buttonType_.ImageType)
            {
                case ButtonImageType.None:
                case ButtonImageType.Copy:
                    ControlPaint.DrawButton(e.Graphics, r, state);
                    TextRenderer.DrawText(e.Graphics, Text, Font, r, Enabled ? ForeColor : SystemColors.GrayText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                    break;
                case ButtonImageType.UpArrow:
                case ButtonImageType.ScrollUp:
                case ButtonImageType.SpinnerUp:
                    ControlPaint.DrawScrollButton(e.Graphics, r, ScrollButton.Up, state);
                    break;
                case ButtonImageType.ScrollLeft:
                    ControlPaint.DrawScrollButton(e.Graphics, r, ScrollButton.Left, state);
                    break;
                case ButtonImageType.ScrollRight:
                    ControlPaint.DrawScrollButton(e.Graphics, r, ScrollButton.Right, state);
                    break;
                default:
                    ControlPaint.DrawComboButton(e.Graphics, r, state);
                    break;
            }
            base.OnPaint(e);
        }
    }
}
