using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.XP
{
    /// <summary>
    /// A combo box drawn by the system, in the XP look where themes are on.
    /// </summary>
    public class XpComboBox : ComboBox
    {
    }
}
