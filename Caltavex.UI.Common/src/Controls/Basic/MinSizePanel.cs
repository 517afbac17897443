using System.Drawing;
using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.Basic
{
    /// <summary>
    /// A panel whose content keeps a minimum size: when the panel is smaller, it scrolls.
    /// </summary>
    public class MinSizePanel : Panel
    {
        /// <summary>The smallest size of the content; empty for none.</summary>
        public Size MinSize
        {
            get { return AutoScrollMinSize; }
            set
            {
                AutoScrollMinSize = value;
                AutoScroll = !value.IsEmpty;
            }
        }
    }
}
