using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A spin box holding a whole number between Min and Max. With EnableUnlimited, one step up
    /// from Max (or typing UnlimitedText, or nothing) gives Int64.MaxValue, shown as
    /// UnlimitedText. It tells layouts the size it was given, with AutoSize the height of one line.
    /// </summary>
    public class LayoutUpDownBox : UpDownBase, IProvideLayoutInformation
    {
        private long value_;
        private long min_;
        private long max_ = 100;
        private bool enableUnlimited_;
        private string unlimitedText_ = string.Empty;
        private Size setSize_;

        /// <summary>
        /// Raised when Value changes.
        /// </summary>
        public event EventHandler OnValueChange;

        /// <summary>
        /// Creates a box holding 0, between 0 and 100.
        /// </summary>
        public LayoutUpDownBox()
        {
            setSize_ = Size;
            UpdateEditText();
        }

        /// <summary>
        /// The smallest value taken.
        /// </summary>
        public long Min
        {
            get { return min_; }
            set { min_ = value; Value = value_; }
        }

        /// <summary>
        /// The largest value taken (apart from the unlimited value).
        /// </summary>
        public long Max
        {
            get { return max_; }
            set { max_ = value; Value = value_; }
        }

        /// <summary>
        /// Whether the box can hold the unlimited value, Int64.MaxValue.
        /// </summary>
        public bool EnableUnlimited
        {
            get { return enableUnlimited_; }
            set { enableUnlimited_ = value; Value = value_; }
        }

        /// <summary>
        /// The text shown for the unlimited value.
        /// </summary>
        public string UnlimitedText
        {
            get { return unlimitedText_; }
            set { unlimitedText_ = value ?? string.Empty; UpdateEditText(); }
        }

        /// <summary>
        /// The number held, kept between Min and Max unless it is the unlimited value. Reading
        /// it first takes in what the user typed.
        /// </summary>
        public long Value
        {
            get
            {
                if (UserEdit)
                {
                    ValidateEditText();
                }

                return value_;
            }
            set
            {
                long v = value == long.MaxValue && enableUnlimited_ ? value : Math.Min(max_, Math.Max(min_, value));
                bool changed = v != value_;
                value_ = v;
                UpdateEditText();
                if (changed && OnValueChange != null)
                {
                    OnValueChange(this, EventArgs.Empty);
                }
            }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return AutoSize ? new Size(setSize_.Width, PreferredHeight) : setSize_; }
        }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return LayoutUtils.MinimumOrPreferred(MinimumSize, ((IProvideLayoutInformation)this).PreferredSize); }
        }

        /// <summary>
        /// One step up; from Max to unlimited when that is enabled.
        /// </summary>
        public override void UpButton()
        {
            if (UserEdit)
            {
                ValidateEditText();
            }

            if (!IsUnlimited_)
            {
                Value = value_ >= max_ && enableUnlimited_ ? long.MaxValue : value_ + 1;
            }
        }

        /// <summary>
        /// One step down; from unlimited to Max.
        /// </summary>
        public override void DownButton()
        {
            if (UserEdit)
            {
                ValidateEditText();
            }

            Value = IsUnlimited_ ? max_ : value_ - 1;
        }

        protected override void UpdateEditText()
        {
            ChangingText = true;
            Text = IsUnlimited_ ? unlimitedText_ : value_.ToString(CultureInfo.CurrentCulture);
            ChangingText = false;
            UserEdit = false;
        }

        /// <summary>
        /// Takes in the typed text: a number, or the unlimited text (or nothing) when unlimited
        /// is enabled; anything else puts the held value back.
        /// </summary>
        protected override void ValidateEditText()
        {
            string text = Text.Trim();
            long v;
            if (enableUnlimited_ && (text.Length == 0 || string.Equals(text, unlimitedText_.Trim(), StringComparison.CurrentCultureIgnoreCase)))
            {
                Value = long.MaxValue;
            }
            else if (long.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out v))
            {
                Value = v;
            }
            else
            {
                UpdateEditText();
            }
        }

        /// <summary>
        /// Lets only digits (and a minus sign when Min is negative) be typed, unless the
        /// unlimited text may be typed too.
        /// </summary>
        protected override void OnTextBoxKeyPress(object source, KeyPressEventArgs e)
        {
            base.OnTextBoxKeyPress(source, e);
            if (!enableUnlimited_ && !char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && !(e.KeyChar == '-' && min_ < 0))
            {
                e.Handled = true;
            }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            setSize_ = LayoutUtils.KeepSetSize(setSize_, width, height, specified);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        private bool IsUnlimited_
        {
            get { return enableUnlimited_ && value_ == long.MaxValue; }
        }
    }
}
