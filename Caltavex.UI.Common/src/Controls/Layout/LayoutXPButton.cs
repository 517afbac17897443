using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A push button drawn in the XP look that tells layouts its size: with AutoSize its text
    /// plus HGap on each side, otherwise the size it was given. It closes its form with its
    /// DialogResult and can be a form's accept or cancel button.
    /// </summary>
    public partial class LayoutXPButton : WinButton, IButtonControl, IProvideLayoutInformation
    {
        private const int DefaultHGap_ = 15;
        private static readonly Color Border_ = Color.FromArgb(0, 60, 116);
        private static readonly Color HotRim_ = Color.FromArgb(248, 179, 48);
        private static readonly Color FocusRim_ = Color.FromArgb(105, 130, 238);
        private static readonly Color Shade_ = Color.FromArgb(214, 208, 197);
        private int hGap_ = DefaultHGap_;
        private bool isDefault_;
        private bool hot_;
        private bool pressed_;
        private FlatStyle flatStyle_ = FlatStyle.Standard;
        private Size setSize_;

        /// <summary>
        /// Creates a button of the usual size.
        /// </summary>
        public LayoutXPButton()
        {
            setSize_ = Size;
        }

        /// <summary>
        /// The space kept at each side of the text when the button sizes itself.
        /// </summary>
        public int HGap
        {
            get { return hGap_; }
            set { hGap_ = value; AdjustSize_(); }
        }

        /// <summary>
        /// Whether the button takes the width of its text plus HGap on each side.
        /// </summary>
        public override bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; AdjustSize_(); }
        }

        /// <summary>
        /// The result the button gives its form when clicked.
        /// </summary>
        public DialogResult DialogResult { get; set; }

        /// <summary>
        /// Flat and Popup draw a plain flat button; the other styles the XP look.
        /// </summary>
        public FlatStyle FlatStyle
        {
            get { return flatStyle_; }
            set { flatStyle_ = value; Invalidate(); }
        }

        /// <summary>
        /// Gives every button the width of the widest one and stops them sizing themselves.
        /// </summary>
        public static void SetButtonsWidthToMax(params LayoutXPButton[] buttons)
        {
            int width = 0;
            foreach (LayoutXPButton button in buttons)
            {
                width = Math.Max(width, ((IProvideLayoutInformation)button).PreferredSize.Width);
            }

            foreach (LayoutXPButton button in buttons)
            {
                button.AutoSize = false;
                button.Width = width;
            }
        }

        /// <summary>
        /// The width a button needs for the longest of the texts in the font, with the usual
        /// gap at each side. The window is the one the buttons are shown in.
        /// </summary>
        public static int SetStringsWidthToMax(IntPtr hwnd, string[] strings, Font font)
        {
            int width = 0;
            foreach (string text in strings)
            {
                width = Math.Max(width, LayoutUtils.MeasureText(text, font).Width);
            }

            return width + 2 * DefaultHGap_;
        }

        /// <summary>
        /// The size the button takes by itself: its text plus HGap on each side, by the height
        /// of a line of text plus a border.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            Size text = LayoutUtils.MeasureText(Text, Font);
            return new Size(text.Width + 2 * hGap_, Font.Height + 10);
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return AutoSize ? GetPreferredSize(Size.Empty) : setSize_; }
        }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return LayoutUtils.MinimumOrPreferred(MinimumSize, ((IProvideLayoutInformation)this).PreferredSize); }
        }

        /// <summary>
        /// Shows the button as the form's default button, or not.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            isDefault_ = value;
            Invalidate();
        }

        /// <summary>
        /// Clicks the button when it is enabled and shown.
        /// </summary>
        public void PerformClick()
        {
            if (Enabled && Visible)
            {
                OnClick(EventArgs.Empty);
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            setSize_ = LayoutUtils.KeepSetSize(setSize_, width, height, specified);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        protected override void OnClick(EventArgs e)
        {
            Form form = FindForm();
            if (form != null && DialogResult != DialogResult.None)
            {
                // Mono closes a modal form as soon as its DialogResult is set; .NET closes it once
                // the click is handled, so a Click handler that sets None (a refused input) keeps
                // it open. Under Mono the result is held in the form's field until then.
                System.Reflection.FieldInfo result = form.Modal ? typeof(Form).GetField("dialog_result",
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance) : null;
                if (result != null)
                {
                    bool closed = false;
                    FormClosingEventHandler closing = (sender, args) => closed = !args.Cancel;
                    form.FormClosing += closing;
                    result.SetValue(form, DialogResult);
                    try
                    {
                        base.OnClick(e);
                    }
                    finally
                    {
                        form.FormClosing -= closing;
                    }
                    if (!closed && form.DialogResult != DialogResult.None)
                    {
                        form.DialogResult = form.DialogResult;
                    }
                    return;
                }
                form.DialogResult = DialogResult;
            }

            base.OnClick(e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Enter || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
            {
                PerformClick();
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Space)
            {
                PerformClick();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            AdjustSize_();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            AdjustSize_();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            hot_ = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hot_ = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed_ = e.Button == MouseButtons.Left;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed_ = false;
            base.OnMouseUp(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }

        /// <summary>
        /// Draws a text button in the XP look (or flat); glyph buttons are drawn as WinButton draws them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (ButtonType != null && ButtonType.ImageType != ButtonImageType.None && ButtonType.ImageType != ButtonImageType.Copy)
            {
                base.OnPaint(e);
                return;
            }

            Graphics g = e.Graphics;
            Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
            if (r.Width <= 0 || r.Height <= 0)
            {
                return;
            }

            bool flat = flatStyle_ == FlatStyle.Flat || flatStyle_ == FlatStyle.Popup;
            if (flat)
            {
                if (hot_ && Enabled)
                {
                    g.Clear(ControlPaint.Light(BackColor));
                }

                g.DrawRectangle(SystemPens.ControlDark, r);
            }
            else
            {
                Color light = Enabled ? Color.White : SystemColors.Control;
                Color dark = Enabled ? Shade_ : SystemColors.Control;
                using (LinearGradientBrush body = new LinearGradientBrush(r, pressed_ ? dark : light, pressed_ ? light : dark, LinearGradientMode.Vertical))
                using (GraphicsPath outline = RoundRect_(r, 3))
                using (Pen border = new Pen(Enabled ? Border_ : SystemColors.GrayText))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.FillPath(body, outline);
                    g.DrawPath(border, outline);
                    g.SmoothingMode = SmoothingMode.Default;
                }

                if (Enabled && (hot_ || Focused || isDefault_))
                {
                    using (Pen rim = new Pen(hot_ ? HotRim_ : FocusRim_, 2))
                    {
                        g.DrawRectangle(rim, 2, 2, Width - 5, Height - 5);
                    }
                }
            }

            Rectangle textBounds = ClientRectangle;
            if (pressed_)
            {
                textBounds.Offset(1, 1);
            }

            TextRenderer.DrawText(g, Text, Font, textBounds, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            if (Focused && ShowFocusCues)
            {
                ControlPaint.DrawFocusRectangle(g, Rectangle.Inflate(ClientRectangle, -4, -4));
            }
        }

        private static GraphicsPath RoundRect_(Rectangle r, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int d = radius * 2;
            path.AddArc(r.Left, r.Top, d, d, 180, 90);
            path.AddArc(r.Right - d, r.Top, d, d, 270, 90);
            path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
            path.AddArc(r.Left, r.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }

        private void AdjustSize_()
        {
            if (AutoSize)
            {
                Size = GetPreferredSize(Size.Empty);
            }
        }
    }
}
