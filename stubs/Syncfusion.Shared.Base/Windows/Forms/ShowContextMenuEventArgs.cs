// Stand-in for Syncfusion.Shared.Base (Syncfusion Essential Studio for Windows Forms): shared control events and options.
using System.ComponentModel;
using System.Drawing;

namespace Syncfusion.Windows.Forms
{
    /// <summary>
    /// Raised before a control shows its context menu; setting Cancel keeps the menu closed.
    /// </summary>
    public class ShowContextMenuEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Creates the arguments for a menu requested at the given screen point.
        /// </summary>
        public ShowContextMenuEventArgs(Point point)
        {
            Point = point;
        }

        /// <summary>
        /// Where the menu was requested, in screen coordinates.
        /// </summary>
        public Point Point { get; private set; }
    }

    /// <summary>
    /// Handles ShowContextMenu.
    /// </summary>
    public delegate void ShowContextMenuEventHandler(object sender, ShowContextMenuEventArgs e);

    /// <summary>
    /// When scrolling speeds up while a scroll button is held.
    /// </summary>
    public enum AccelerateScrollingBehavior
    {
        /// <summary>Scrolling always speeds up.</summary>
        All
    }
}
