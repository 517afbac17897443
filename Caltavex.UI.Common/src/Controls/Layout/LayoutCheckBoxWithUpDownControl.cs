using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A check box whose text (Prefix) is followed by a spin box and a Suffix on the same line,
    /// with a Note under them: "[x] Limit to [ 5 ] devices". It tells layouts the size its
    /// parts need.
    /// </summary>
    public class LayoutCheckBoxWithUpDownControl : UserControl, IProvideLayoutInformation
    {
        private readonly LayoutCheckBox checkBox_ = new LayoutCheckBox();
        private readonly LayoutUpDownBox upDown_ = new LayoutUpDownBox();
        private readonly LayoutLabel suffix_ = new LayoutLabel();
        private readonly LayoutLabel note_ = new LayoutLabel();
        private readonly GridBagLayout layout_ = new GridBagLayout();

        /// <summary>
        /// Handles Changed.
        /// </summary>
        public delegate void ChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised when the box is checked or cleared, or the number changes.
        /// </summary>
        public event ChangedEventHandler Changed;

        /// <summary>
        /// Creates the control, unchecked, holding 0.
        /// </summary>
        public LayoutCheckBoxWithUpDownControl()
        {
            checkBox_.AutoSize = true;
            upDown_.Size = new Size(50, 20);
            upDown_.AutoSize = true;
            suffix_.AutoSize = true;
            note_.AutoSize = true;
            note_.ForeColor = SystemColors.GrayText;
            layout_.ContainerControl = this;
            Add_(checkBox_, 0, 0, 1, 0, new Insets(0, 0, 3, 0));
            Add_(upDown_, 1, 0, 1, 0, new Insets(0, 0, 3, 0));
            Add_(suffix_, 2, 0, 1, 1, new Insets(0, 0, 0, 0));
            Add_(note_, 0, 1, 3, 1, new Insets(16, 3, 0, 0));
            checkBox_.CheckedChanged += Part_Changed_;
            upDown_.OnValueChange += Part_Changed_;
        }

        /// <summary>
        /// Whether the box is checked.
        /// </summary>
        public bool Checked
        {
            get { return checkBox_.Checked; }
            set { checkBox_.Checked = value; }
        }

        /// <summary>
        /// The number in the spin box.
        /// </summary>
        public long Value
        {
            get { return upDown_.Value; }
            set { upDown_.Value = value; }
        }

        /// <summary>
        /// The smallest number taken.
        /// </summary>
        public long MinValue
        {
            get { return upDown_.Min; }
            set { upDown_.Min = value; }
        }

        /// <summary>
        /// The largest number taken.
        /// </summary>
        public long MaxValue
        {
            get { return upDown_.Max; }
            set { upDown_.Max = value; }
        }

        /// <summary>
        /// Whether the number can be changed.
        /// </summary>
        public bool EnableUpDown
        {
            get { return upDown_.Enabled; }
            set { upDown_.Enabled = value; }
        }

        /// <summary>
        /// The text of the check box, before the number.
        /// </summary>
        public string Prefix
        {
            get { return checkBox_.Text; }
            set { checkBox_.Text = value; layout_.LayoutContainer(); }
        }

        /// <summary>
        /// The text after the number.
        /// </summary>
        public string Suffix
        {
            get { return suffix_.Text; }
            set { suffix_.Text = value; layout_.LayoutContainer(); }
        }

        /// <summary>
        /// The note under the line.
        /// </summary>
        public string Note
        {
            get { return note_.Text; }
            set { note_.Text = value; layout_.LayoutContainer(); }
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return LayoutUtils.GetPreferredLayoutSize(layout_); }
        }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return LayoutUtils.GetMinimumLayoutSize(layout_); }
        }

        private void Add_(Control part, int x, int y, int spanX, double weightX, Insets insets)
        {
            Controls.Add(part);
            layout_.SetConstraints(part, new GridBagConstraints(x, y, spanX, 1, weightX, 0, AnchorTypes.West, FillType.None, insets, 0, 0, false));
        }

        private void Part_Changed_(object sender, EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }
}
