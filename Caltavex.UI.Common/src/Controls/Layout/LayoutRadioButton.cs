using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// An XP radio button that tells layouts its size: with AutoSize the size of its circle and
    /// text, otherwise the size it was given.
    /// </summary>
    public class LayoutRadioButton : Caltavex.UI.Common.Controls.XP.XpRadioButton, IProvideLayoutInformation
    {
        private Size setSize_;

        /// <summary>
        /// Creates an unchecked radio button of the usual size.
        /// </summary>
        public LayoutRadioButton()
        {
            setSize_ = Size;
        }

        Size IProvideLayoutInformation.PreferredSize
        {
            get { return AutoSize ? GetPreferredSize(Size.Empty) : setSize_; }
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
