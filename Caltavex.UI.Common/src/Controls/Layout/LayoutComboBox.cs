using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A multi-column combo box that tells layouts its size: the size it was given, with
    /// AutoSize the height of one line of text.
    /// </summary>
    public class LayoutComboBox : WinComboBox, IProvideLayoutInformation
    {
        private Size setSize_;

        /// <summary>
        /// Creates an empty combo box of the usual size.
        /// </summary>
        public LayoutComboBox()
        {
            setSize_ = Size;
        }

        /// <summary>
        /// Sizes the combo box's drop-down to show every item without scrolling, as wide as the
        /// combo box and its drop-down button. It must run again when the items change.
        /// </summary>
        public static void SetDropDownSize(LayoutComboBox comboBox, WinButton dropDownButton)
        {
            comboBox.DropDownControl.Size = new Size(
                comboBox.Width + dropDownButton.Width,
                comboBox.Items.Count * comboBox.ItemHeight + 5);
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return AutoSize ? new Size(setSize_.Width, Font.Height + 7) : setSize_; }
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
