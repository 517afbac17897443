// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): a themed check box.

using System;
using System.Drawing;
using System.Windows.Forms;
using Xceed.UI;

namespace Xceed.Editors
{
    /// <summary>
    /// A check box that draws its box and text itself, so it can also be painted into a grid cell.
    /// </summary>
    public class WinCheckBox : ThemedControl
    {
        private const int BoxSize_ = 13;
        private CheckState checkState_ = CheckState.Unchecked;
        private ContentAlignment checkAlign_ = ContentAlignment.MiddleLeft;

        /// <summary>Raised when Checked changes.</summary>
        public event EventHandler CheckedChanged;

        /// <summary>Raised when CheckState changes.</summary>
        public event EventHandler CheckStateChanged;

        /// <summary>Creates an unchecked box.</summary>
        public WinCheckBox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.SupportsTransparentBackColor, true);
            Size = new Size(104, 24);
        }

        /// <summary>Whether a click cycles through the indeterminate state too.</summary>
        public bool ThreeState { get; set; }

        /// <summary>Where the box sits in the control.</summary>
        public ContentAlignment CheckAlign
        {
            get { return checkAlign_; }
            set { checkAlign_ = value; Invalidate(); }
        }

        /// <summary>Whether the box is checked (indeterminate counts as checked).</summary>
        public bool Checked
        {
            get { return checkState_ != CheckState.Unchecked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        /// <summary>The state of the box.</summary>
        public CheckState CheckState
        {
            get { return checkState_; }
            set
            {
                if (checkState_ == value)
                {
                    return;
                }
                bool wasChecked = Checked;
                checkState_ = value;
                Invalidate();
                if (wasChecked != Checked && CheckedChanged != null)
                {
                    CheckedChanged(this, EventArgs.Empty);
                }
                if (CheckStateChanged != null)
                {
                    CheckStateChanged(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (checkState_ == CheckState.Unchecked)
            {
                CheckState = CheckState.Checked;
            }
            else if (checkState_ == CheckState.Checked && ThreeState)
            {
                CheckState = CheckState.Indeterminate;
            }
            else
            {
                CheckState = CheckState.Unchecked;
            }
            base.OnClick(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                OnClick(EventArgs.Empty);
            }
            base.OnKeyDown(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int y = (Height - BoxSize_) / 2;
            if (checkAlign_ == ContentAlignment.TopLeft || checkAlign_ == ContentAlignment.TopCenter || checkAlign_ == ContentAlignment.TopRight)
            {
                y = 0;
            }
            else if (checkAlign_ == ContentAlignment.BottomLeft || checkAlign_ == ContentAlignment.BottomCenter || checkAlign_ == ContentAlignment.BottomRight)
            {
                y = Height - BoxSize_;
            }
            int x = 0;
            if (checkAlign_ == ContentAlignment.MiddleCenter || checkAlign_ == ContentAlignment.TopCenter || checkAlign_ == ContentAlignment.BottomCenter)
            {
                x = (Width - BoxSize_) / 2;
            }
            else if (checkAlign_ == ContentAlignment.MiddleRight || checkAlign_ == ContentAlignment.TopRight || checkAlign_ == ContentAlignment.BottomRight)
            {
                x = Width - BoxSize_;
            }
            ButtonState state = checkState_ == CheckState.Checked ? ButtonState.Checked : ButtonState.Normal;
            if (!Enabled)
            {
                state |= ButtonState.Inactive;
            }
            if (checkState_ == CheckState.Indeterminate)
            {
                ControlPaint.DrawMixedCheckBox(e.Graphics, x, y, BoxSize_, BoxSize_, ButtonState.Checked);
            }
            else
            {
                ControlPaint.DrawCheckBox(e.Graphics, x, y, BoxSize_, BoxSize_, state);
            }
            if (!string.IsNullOrEmpty(Text) && x == 0)
            {
                Rectangle textBounds = new Rectangle(BoxSize_ + 3, 0, Math.Max(0, Width - BoxSize_ - 3), Height);
                TextRenderer.DrawText(e.Graphics, Text, Font, textBounds, Enabled ? ForeColor : SystemColors.GrayText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            base.OnPaint(e);
        }
    }
}
