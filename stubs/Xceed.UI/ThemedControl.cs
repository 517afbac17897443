// Stand-in for Xceed's Windows Forms UI library (Xceed.UI): the base of the themed controls.

using System.Windows.Forms;

namespace Xceed.UI
{
    /// <summary>
    /// A control that carries a visual style; it repaints when the style changes.
    /// </summary>
    public class ThemedControl : Control
    {
        private UIStyle uiStyle_ = UIStyle.System;

        /// <summary>
        /// The visual style the control is drawn in.
        /// </summary>
        public virtual UIStyle UIStyle
        {
            get { return uiStyle_; }
            set { uiStyle_ = value; Invalidate(); }
        }
    }
}
