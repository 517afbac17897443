using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A label that tells layouts its size: with AutoSize the size of its text, otherwise the
    /// size it was given.
    /// </summary>
    public class LayoutLabel : Label, IProvideLayoutInformation
    {
        private Size setSize_;

        /// <summary>
        /// Creates a label of the usual size.
        /// </summary>
        public LayoutLabel()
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
