using System;
using System.Drawing;
using System.Windows.Forms;
using Caltavex.UI.Common.Utils;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A button drawn with one of five images: normal, mouse over, selected (held down or
    /// pressed), pressed with the mouse over, and disabled. When it can be selected, a click
    /// toggles its pressed state and calls StateChanged.
    /// </summary>
    public class FiveImagesButton : Control
    {
        private bool mouseOver_;
        private bool mouseDown_;
        private bool pressed_;
        private int leftTextMargin_;

        /// <summary>
        /// Called after a click changed the pressed state of a button that can be selected.
        /// </summary>
        public EventHandler StateChanged;

        /// <summary>
        /// Creates the button.
        /// </summary>
        public FiveImagesButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;
        }

        /// <summary>The image shown normally.</summary>
        public Image Normal { get; set; }

        /// <summary>The image shown while the mouse is over the button.</summary>
        public Image MouseOver { get; set; }

        /// <summary>The image shown while the button is held down or pressed.</summary>
        public Image Selected { get; set; }

        /// <summary>The image shown while the button is pressed and the mouse is over it.</summary>
        public Image PressedMouseOver { get; set; }

        /// <summary>The image shown while the button is disabled.</summary>
        public Image Disable { get; set; }

        /// <summary>Whether a click toggles the pressed state.</summary>
        public bool CanBeSelected { get; set; }

        /// <summary>Whether the button is pressed (stays down).</summary>
        public bool Pressed
        {
            get { return pressed_; }
            set { pressed_ = value; Invalidate(); }
        }

        /// <summary>The space left of the text.</summary>
        public int LeftTextMargin
        {
            get { return leftTextMargin_; }
            set { leftTextMargin_ = value; Invalidate(); }
        }

        /// <summary>
        /// Clicks the button as the user would.
        /// </summary>
        public void PerformClick()
        {
            if (Enabled)
            {
                OnClick(EventArgs.Empty);
            }
        }

        /// <summary>The borders kept unstretched when the image is drawn to the button's size; null stretches it whole.</summary>
        public StretchBorders StretchBorders { get; set; }

        /// <summary>The image of the current state, or null.</summary>
        protected Image CurrentImage
        {
            get
            {
                if (!Enabled)
                {
                    return Disable ?? Normal;
                }
                if (mouseDown_ || pressed_)
                {
                    return pressed_ && mouseOver_ && PressedMouseOver != null ? PressedMouseOver : Selected ?? Normal;
                }
                return mouseOver_ ? MouseOver ?? Normal : Normal;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (CanBeSelected)
            {
                Pressed = !pressed_;
            }
            base.OnClick(e);
            if (CanBeSelected && StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseOver_ = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseOver_ = false;
            mouseDown_ = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouseDown_ = e.Button == MouseButtons.Left;
            Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mouseDown_ = false;
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            Invalidate();
            base.OnEnabledChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image image = CurrentImage;
            if (image != null)
            {
                if (StretchBorders == null)
                {
                    e.Graphics.DrawImage(image, ClientRectangle);
                }
                else
                {
                    using (Image stretched = ImageStretcher.GetStretchedImage(image, ClientSize, StretchBorders))
                    {
                        e.Graphics.DrawImage(stretched, ClientRectangle);
                    }
                }
            }
            else
            {
                ButtonState state = !Enabled ? ButtonState.Inactive : mouseDown_ || pressed_ ? ButtonState.Pushed : ButtonState.Normal;
                ControlPaint.DrawButton(e.Graphics, ClientRectangle, state);
            }
            if (Text.Length > 0)
            {
                Rectangle textBounds = new Rectangle(leftTextMargin_, 0, Math.Max(0, Width - leftTextMargin_), Height);
                TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis |
                    (leftTextMargin_ > 0 ? TextFormatFlags.Left : TextFormatFlags.HorizontalCenter);
                TextRenderer.DrawText(e.Graphics, Text, Font, textBounds, Enabled ? ForeColor : SystemColors.GrayText, flags);
            }
        }
    }
}
