using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.XP
{
    /// <summary>
    /// A one-line text box drawn by the system, in the XP look where themes are on.
    /// </summary>
    public class XpTextBox : TextBox
    {
    }
}
