using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Xceed.Editors;
using Xceed.UI;

namespace Caltavex.UI.Common.Controls.Layout
{
    /// <summary>
    /// A panel that tells layouts its size: its PreferredSize, which follows the size it is
    /// given, and its MinimumSize when one is set.
    /// </summary>
    public class LayoutPanel : Panel, ILayoutInformation
    {
        private Size setSize_;
        private UIStyle uiStyle_ = UIStyle.System;

        /// <summary>
        /// Creates an empty panel of the usual size.
        /// </summary>
        public LayoutPanel()
        {
            setSize_ = Size;
        }

        /// <summary>
        /// The size layouts give the panel: the size last set here or through Size.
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

        /// <summary>
        /// The visual style the panel is drawn in.
        /// </summary>
        public UIStyle UIStyle
        {
            get { return uiStyle_; }
            set { uiStyle_ = value; Invalidate(); }
        }

        /// <summary>
        /// Whether the panel can take the focus.
        /// </summary>
        public new bool CanSelect
        {
            get { return base.CanSelect; }
            set { SetStyle(ControlStyles.Selectable, value); }
        }

        /// <summary>
        /// The border drawn around the panel.
        /// </summary>
        public new EnhancedBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? EnhancedBorderStyle.None : EnhancedBorderStyle.FixedSingle; }
            set { base.BorderStyle = value == EnhancedBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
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
