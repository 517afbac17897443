using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A spin editor for a time of day, in the culture's short time format, with seconds when
    /// asked. It tells layouts the size it was given; with AutoSize, the size a time needs.
    /// </summary>
    public class LayoutTimeControl : DateTimePicker, IProvideLayoutInformation
    {
        private static readonly DateTime WidestTime_ = new DateTime(2000, 1, 1, 20, 58, 58);
        private bool showSeconds_ = true;
        private Size setSize_;

        /// <summary>
        /// Handles OnValueChanged.
        /// </summary>
        public delegate void ValueChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised when Value changes.
        /// </summary>
        public new event ValueChangedEventHandler OnValueChanged;

        /// <summary>
        /// Creates an editor showing the present time.
        /// </summary>
        public LayoutTimeControl()
        {
            Format = DateTimePickerFormat.Custom;
            ShowUpDown = true;
            UpdateFormat_();
            setSize_ = Size;
            ValueChanged += delegate
            {
                if (OnValueChanged != null)
                {
                    OnValueChanged(this, EventArgs.Empty);
                }
            };
        }

        /// <summary>
        /// Whether the seconds are shown and edited.
        /// </summary>
        public bool ShowSeconds
        {
            get { return showSeconds_; }
            set { showSeconds_ = value; UpdateFormat_(); }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get
            {
                if (!AutoSize)
                {
                    return setSize_;
                }

                Size text = LayoutUtils.MeasureText(WidestTime_.ToString(CustomFormat, CultureInfo.CurrentCulture), Font);
                return new Size(text.Width + SystemInformation.VerticalScrollBarWidth + 8, PreferredHeight);
            }
        }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return LayoutUtils.MinimumOrPreferred(MinimumSize, ((IProvideLayoutInformation)this).PreferredSize); }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            setSize_ = LayoutUtils.KeepSetSize(setSize_, width, height, specified);
            base.SetBoundsCore(x, y, width, height, specified);
        }

        private void UpdateFormat_()
        {
            DateTimeFormatInfo info = CultureInfo.CurrentCulture.DateTimeFormat;
            CustomFormat = showSeconds_ ? info.LongTimePattern : info.ShortTimePattern;
        }
    }
}
