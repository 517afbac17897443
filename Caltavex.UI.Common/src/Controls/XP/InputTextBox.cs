using System.Windows.Forms;

namespace Caltavex.UI.Common.Controls.XP
{
    /// <summary>
    /// A text box for typed input.
    /// </summary>
    public class InputTextBox : TextBox
    {
    }
}
