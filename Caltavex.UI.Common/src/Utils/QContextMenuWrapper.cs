using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Qios.DevSuite.Components;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// A Qios context menu that opens by itself on a right click over the controls it listens
    /// to, and raises MenuShowing first so handlers can prepare the entries or cancel.
    /// </summary>
    public class QContextMenuWrapper : QContextMenu
    {
        /// <summary>Raised before the menu opens; setting Cancel keeps it closed.</summary>
        public event QMenuCancelEventHandler MenuShowing;

        /// <summary>Creates an empty menu.</summary>
        public QContextMenuWrapper()
        {
        }

        /// <summary>Creates an empty menu owned by a components container.</summary>
        public QContextMenuWrapper(IContainer container)
            : base(container)
        {
        }

        /// <summary>
        /// Opens the menu at the mouse on each right click over the control; a control added again
        /// still opens it once.
        /// </summary>
        public void AddListener(Control control)
        {
            control.MouseUp -= Control_MouseUp_;
            control.MouseUp += Control_MouseUp_;
        }

        /// <summary>
        /// Raises MenuShowing and, unless a handler cancels, shows the menu at a point of the
        /// screen.
        /// </summary>
        public new void ShowMenu(Point screenLocation)
        {
            QMenuCancelEventArgs e = new QMenuCancelEventArgs(null);
            if (MenuShowing != null)
            {
                MenuShowing(this, e);
            }
            if (!e.Cancel)
            {
                base.ShowMenu(screenLocation);
            }
        }

        private void Control_MouseUp_(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ShowMenu(Control.MousePosition);
            }
        }
    }
}
