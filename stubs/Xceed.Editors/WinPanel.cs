// Stand-in for Xceed's Windows Forms editors library (Xceed.Editors): a themed container.

using System.Windows.Forms;
using Xceed.UI;

namespace Xceed.Editors
{
    /// <summary>
    /// A container for other controls, with a visual style.
    /// </summary>
    public class WinPanel : ThemedControl
    {
        /// <summary>Creates an empty panel.</summary>
        public WinPanel()
        {
            SetStyle(ControlStyles.ContainerControl | ControlStyles.SupportsTransparentBackColor, true);
        }
    }
}
