using System.ComponentModel;

using Qios.DevSuite.Components;

namespace Caltavex.UI.Common.Utils
{
    /// <summary>
    /// The context menu the console's grids and trees use.
    /// </summary>
    public class QContextMenuWrapper : QContextMenu
    {
        /// <summary>Creates an empty context menu.</summary>
        public QContextMenuWrapper()
        {
        }

        /// <summary>Creates an empty context menu owned by the container.</summary>
        public QContextMenuWrapper(IContainer container)
            : base(container)
        {
        }
    }
}
