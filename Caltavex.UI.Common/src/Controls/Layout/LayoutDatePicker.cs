using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A date editor that tells layouts its size: the size it was given, with LimitWidth just
    /// the width a date in its display format needs, with AutoSize the height of one line.
    /// </summary>
    public class LayoutDatePicker : WinDatePicker, IProvideLayoutInformation
    {
        private static readonly DateTime WidestDate_ = new DateTime(2000, 12, 28, 20, 58, 58);
        private Size setSize_;

        /// <summary>
        /// Creates a date editor showing today.
        /// </summary>
        public LayoutDatePicker()
        {
            setSize_ = Size;
        }

        /// <summary>
        /// Whether layouts give the editor only the width a date in its display format needs.
        /// </summary>
        public bool LimitWidth { get; set; }

        Size IProvideLayoutInformation.PreferredSize
        {
            get
            {
                int width = setSize_.Width;
                if (LimitWidth)
                {
                    string text = WidestDate_.ToString(DisplayFormatSpecifier, CultureInfo.CurrentCulture);
                    width = LayoutUtils.MeasureText(text, Font).Width + Padding.Horizontal + 6
                        + (DropDownButton != null ? DropDownButton.Width : 0);
                }

                return new Size(width, AutoSize ? Font.Height + 7 : setSize_.Height);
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
    }
}
