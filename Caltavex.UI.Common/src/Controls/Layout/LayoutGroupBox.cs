using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A group box that tells layouts its size: its PreferredSize, which follows the size it is
    /// given, and its MinimumSize when one is set.
    /// </summary>
    public class LayoutGroupBox : GroupBox, ILayoutInformation
    {
        private Size setSize_;

        /// <summary>
        /// Creates an empty group box of the usual size.
        /// </summary>
        public LayoutGroupBox()
        {
            setSize_ = Size;
        }

        /// <summary>
        /// The size layouts give the group box: the size last set here or through Size.
        /// </summary>
        public new Size PreferredSize
        {
            get { return setSize_; }
            set
            {
                setSize_ = value;
                if (Parent != null)
                {
                    Parent.PerformLayout();
                }
            }
        }

        Size IProvideLayoutInformation.MinimumSize
        {
            get { return LayoutUtils.MinimumOrPreferred(MinimumSize, setSize_); }
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            setSize_ = LayoutUtils.KeepSetSize(setSize_, width, height, specified);
            base.SetBoundsCore(x, y, width, height, specified);
        }
    }
}
